/*
 * Static helpers that read settings from _config, log events, format dates for SQL and open
 * database connections. Every GetServer* lookup funnels into GetServerPropertyMgr. That method
 * keeps one QlmServerPropertyMgr in Global under a lock and reloads it when
 * Global.RefreshServerProperties is set or its table is empty. The date formatters get their cast
 * format through that path and log each conversion through WriteEventLog, which opens a QlmContext
 * on every call. _config must be assigned before these helpers run.
 */
using System;
using System.Data.Common;
using System.Globalization;
using SOAP.Model;

using QlmWebService.Model;
using ZallaTra;
using IsUtils;
using QlmLicenseLib;
using Microsoft.Extensions.Options;
using QlmServerHelper;
using QlmServerUtils;


namespace QlmWebService
{
    public class QlmWebServiceHelper
    {
        const string aspSource = "QlmWebServiceHelper";


        /// <summary>
        /// DbEngine and GetConnectionString return an empty string when this is null; the
        /// formatters and CreateDbConnection read _config.Value directly.
        /// </summary>
        public static IOptions<QlmWebServiceSettings> _config;

        /// <summary>
        /// Lets only one request at a time build or reload Global.serverPropertyMgr.
        /// </summary>
        private static readonly object serverPropertyLock = new object();

       
        /// <summary>
        /// Returns true for any envelope, null included.
        /// </summary>
        internal static bool IsEnvelopeValid(SOAPRequestEnvelope soapRequest)
        {
            return true;
        }


        /// <summary>
        /// If the lookup throws, it logs event 9840 and returns the resource name itself; if
        /// GetString returns null without throwing, that null is returned.
        /// </summary>
        internal static String LocalizeResource(String resourceName)
        {
            try
            {
                return (Resources.Manager.GetString(resourceName, CultureInfo.CurrentUICulture));
            }
            catch (Exception ex)
            {
                WriteEventLog("Exception in Resource File", 9840, QlmEventType.Error, "GetMessage", string.Empty,
                    string.Format("Exception while retrieving resource: {0} in {1}, {2}", resourceName, CultureInfo.CurrentUICulture.Name, Utils.GetExceptionDetails(ex)));
            }
            return (resourceName);
        }

        /// <summary>
        /// Writes an event only when every bit of its type is set in the configured LoggingLevel.
        /// For example, level 7 with type 4 gives 7 &amp; 4 = 4, so the event is written; level 3
        /// with type 4 gives 0, so it is skipped. All exceptions are swallowed, including one from
        /// a null _config, so logging never throws to callers.
        /// </summary>
        internal static void WriteEventLog(string source, int eventID, QlmEventType evtType, string category, string user, string details)
        {
            try
            {
                QlmContext serverDb;

                // A new context is created on every call, before the level check, so events that
                // are filtered out still construct one.
                serverDb = new QlmContext(GetConnectionString());

                int qlmEvtType = (int)evtType;

                if ((_config.Value.LoggingLevel & qlmEvtType) != qlmEvtType)
                    return;
                if (string.IsNullOrEmpty(user))
                    user = GetCurrentUserName();

                QlmDbUtils.LogEvent(serverDb, source, _config.Value.LoggingLevel, eventID, evtType, category, user, details);

            }
            catch { };
        }

        /// <summary>
        /// Has the same signature as WriteEventLog but does nothing, so pointing a call here
        /// silences that log site.
        /// </summary>
        internal static void WriteEventLogDisabled(string source, int eventID, QlmEventType evtType, string category, string user, string details)
        {
        }


        /// <summary>
        /// The setter discards its value, so assignments leave Global.loggingLevel unchanged.
        /// </summary>
        public static int LoggingLevel
        {
            get { return Global.loggingLevel; } set { return; }
        }

        internal static string GetCurrentUserName() { return string.Empty; }

        /// <summary>
        /// Formats DateTime.Now, in local time, with the "S" pattern of a format object that
        /// SetCastConvert sets up from the server property "{0}", with SqlDateFormat passed as its
        /// config value.
        /// </summary>
        internal static string GetCurrentDateText()
        {
            DateTimeFormatInfo fmt = CultureInfo.InvariantCulture.DateTimeFormat;
            DateTime dtToday;
            string castStr = GetServerProperty("{0}", _config.Value.SqlDateFormat);

            fmt.SetCastConvert(castStr);
            dtToday = DateTime.Now;

            return dtToday.ToString(@"S", fmt);
        }


        internal static string FormatSqlDate(DateTime dt)
        {
            if (dt == DateTime.MinValue)
                dt = IsDate.MinSqlValue;

            string dtStr = dt.ToString();

            string castStr = GetServerProperty("{0}", _config.Value.SqlDateFormat);

            DateTimeFormatInfo dbFmt = CultureInfo.InvariantCulture.DateTimeFormat;
            dbFmt.SetCastConvert(castStr);

            // ToLocalTime shifts Utc and Unspecified values: 12:00 Utc in a UTC+2 zone becomes
            // 14:00 before formatting, while a Local value stays unchanged.
            DateTime dbDate = dt.ToLocalTime();
            string sqlDate = dbDate.ToString(@"S", dbFmt);

            WriteEventLog(aspSource, 950, QlmEventType.Verbose, "GetSqlDateTimeStr",
                                    string.Empty, string.Format("DateTimeStr({0}): {1} ({2})", dtStr, sqlDate, castStr));

            return sqlDate;
        }

        /// <summary>
        /// Follows the same steps as FormatSqlDate but uses the SqlDateTimeFormat setting and event
        /// 951; the log shows the value after the MinValue substitution.
        /// </summary>
        internal static string FormatSqlDateTime(DateTime dt)
        {
            if (dt == DateTime.MinValue)
                dt = IsDate.MinSqlValue;

            string castStr = GetServerProperty("{0}", _config.Value.SqlDateTimeFormat);

            DateTimeFormatInfo dbFmt = CultureInfo.InvariantCulture.DateTimeFormat;
            dbFmt.SetCastConvert(castStr);

            DateTime dbDate = dt.ToLocalTime();
            string sqlDateTime = dbDate.ToString(@"S", dbFmt);

            WriteEventLog(aspSource, 951, QlmEventType.Verbose, "GetSqlDateStr",
                                    string.Empty, string.Format("GetSqlDateStr: {0} -> {1} ({2})", dt.ToString(), sqlDateTime, castStr));

            return sqlDateTime;
        }

        /// <summary>
        /// On the first call the manager is null, so it is built and the flag is set to true. The
        /// cache check is then skipped, and InitServerProperties(true) and LoadFromDb run before
        /// the flag drops to false. Later calls return the cached manager while the flag stays
        /// false and its table has rows; a null or empty table causes a reload on every call. The
        /// messages returned in outMsg are ignored.
        /// </summary>
        internal static QlmServerPropertyMgr GetServerPropertyMgr()
        {
            QlmContext serverDb;
            string outMsg;

            lock (serverPropertyLock)
            {
            if (Global.serverPropertyMgr == null)
            {
                serverDb = new QlmContext(GetConnectionString());
                Global.serverPropertyMgr = new QlmServerPropertyMgr(serverDb, _config.Value.CommunicationEncryptionKey);
                Global.RefreshServerProperties = true;
            }

            if (!Global.RefreshServerProperties && Global.serverPropertyMgr.serverPropertiesDataTable != null)
            {
                if (Global.serverPropertyMgr.serverPropertiesDataTable.Count > 0)
                    return Global.serverPropertyMgr;
            }

            Global.serverPropertyMgr.InitServerProperties(Global.RefreshServerProperties, out outMsg);
            Global.serverPropertyMgr.LoadFromDb(out outMsg);
            Global.RefreshServerProperties = false;

            return Global.serverPropertyMgr;
            }
        }

        /// <summary>
        /// These three use the empty category; the overloads differ only in the type of the config
        /// value, which picks the matching GetServerPropertyNow overload.
        /// </summary>
        internal static string GetServerProperty(string property, string configValue)
        {
            return GetServerPropertyInCategory(string.Empty, property, configValue);
        }


        internal static Boolean GetServerFlag(string property, Boolean configValue)
        {
            return GetServerFlagInCategory(string.Empty, property, configValue);
        }

        internal static int GetServerNumber(string property, int configValue)
        {
            return GetServerNumberInCategory(string.Empty, property, configValue);
        }

        internal static string GetServerPropertyInCategory(string category, string property, string configValue)
        {
            return GetServerPropertyMgr().GetServerPropertyNow(GetCurrentUserName(), category, property, configValue);
        }


        internal static Boolean GetServerFlagInCategory(string category, string property, Boolean configValue)
        {
            return GetServerPropertyMgr().GetServerPropertyNow(GetCurrentUserName(), category, property, configValue);
        }

        internal static int GetServerNumberInCategory(string category, string property, int configValue)
        {
            return GetServerPropertyMgr().GetServerPropertyNow(GetCurrentUserName(), category, property, configValue);
        }

        internal static string DbEngine
        {
            get
            {
                if (_config != null)
                    return _config.Value.DbEngine;

                return string.Empty;
            }
        }

        /// <summary>
        /// Returns an empty string when _config is unset; that empty string then reaches QlmContext
        /// or CreateConnection.
        /// </summary>
        internal static string GetConnectionString()
        {
            if (_config != null)
                return _config.Value.ConnectionString;

            return string.Empty;
        }

        /// <summary>
        /// Returns an opened connection or null, and the caller owns and disposes any non-null
        /// result. The provider is ProviderName when that is non-empty, otherwise DbEngine. A null
        /// ProviderName throws, the exception is caught and logged, and null comes back.
        /// </summary>
        internal static DbConnection CreateDbConnection()
        {
            DbConnection conn = null;

            try
            {
                string ProviderName = _config.Value.ProviderName;

                if (ProviderName.Length <= 0)
                    ZallaTraFactory.Initialize(_config.Value.DbEngine);
                else
                    ZallaTraFactory.Initialize(ProviderName);

                ZallaTraFactory.InitializeSyntax(GetServerProperty("SqlSyntax", _config.Value.SqlSyntax));

                string connString = GetConnectionString();

                conn = ZallaTraFactory.CreateConnection(connString);

                // A null from the factory is logged as event 1205 and returned as null without an
                // exception.
                if (conn != null)
                    conn.Open();
                else
                    WriteEventLog(aspSource, 1205, QlmEventType.Error, "GetServerConnection", string.Empty, 
                        "Connection is not empty in QlmOrgProductMgr.");
            }
            catch (Exception ex)
            {
                WriteEventLog(aspSource, 1195, QlmEventType.Error, "GetServerConnection", string.Empty, Utils.GetExceptionDetails(ex));
                // Disposes a connection that was created but failed to open, so it is not leaked.
                if (conn != null)
                {
                    conn.Dispose();
                    conn = null;
                }
            }


            return conn;
        }
    }
}
