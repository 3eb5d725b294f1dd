/*
 * Static helpers for the customer portal that read request values, write events to the license
 * database and fetch configurable server properties. Initialize builds a shared
 * QlmServerPropertyMgr, applies the request's language and then loads the logging level, so later
 * GetServerProperty and LogEvent calls see both. All state sits in static fields shared by every
 * request in the process. GetConnectionString feeds the property manager, the event-log adapter
 * and GetConnection alike.
 */
using System;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

using System.Configuration;
using System.Globalization;
using System.Threading;
using System.Data.Common;
using System.Collections.Specialized;

using QlmServerHelper;
using QlmServerUtils;
using CalneLio;
using CalneLio.EventLogDsTableAdapters;
using QlmLicenseLib;
using ZallaTra;
using IsUtils;

namespace QLMPortal.API.Helpers
{
    public class QlmCustomerSiteApp
    {
        private const string SourceName = "QlmCustomerSiteApp";

        /// <summary>
        /// Bit mask tested by LogEvent; the default 3 admits event types whose numeric value is 0,
        /// 1, 2 or 3, and Initialize replaces it with the server's customerSiteLoggingLevel.
        /// </summary>
        private static int loggingLevel = 3;

        /// <summary>
        /// Created lazily by InitServerPropertyMgr; stays null until Initialize or a
        /// GetServerProperty call first builds it.
        /// </summary>
        private static QlmServerPropertyMgr propertyMgr = null;

        private static string connectionString = string.Empty;

        public static string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value; }
        }

        public static int LoggingLevel
        {
            get { return loggingLevel; }
            set { loggingLevel = value; }
        }

        /// <summary>
        /// Builds a fresh manager over the current connection string and only assigns it to
        /// propertyMgr after InitServerProperties returns, so a failure leaves the earlier value
        /// (or null) in place; the site root it reports is discarded.
        /// </summary>
        private static void InitServerPropertyMgr()
        {
            QlmContext context = new QlmContext(GetConnectionString());
            string siteRoot = string.Empty;
            QlmServerPropertyMgr mgr = new QlmServerPropertyMgr(context, Settings.communicationEncryptionKey);
            mgr.InitServerProperties(true, out siteRoot);
            propertyMgr = mgr;
        }

        /// <summary>
        /// The property manager must exist before the logging level is read from it;
        /// InitializeCulture runs in between and so logs against the level left from any earlier
        /// call.
        /// </summary>
        public static void Initialize(HttpRequest request, ISession session)
        {
            InitServerPropertyMgr();
            InitializeCulture(request, session);
            loggingLevel = GetServerProperty("customerSite", "customerSiteLoggingLevel", Settings.loggingLevel);
        }

        /// <summary>
        /// Reads is_language from the query string, falling back to the form. CreateSpecificCulture
        /// sets the formatting culture and turns a neutral name such as fr into a specific one,
        /// while the UI culture takes the name as given; an unknown name throws out of this method.
        /// The choice is kept in the session under QlmLanguage when a session exists.
        /// </summary>
        public static void InitializeCulture(HttpRequest request, ISession session)
        {
            string text = QueryString(request: request, attribute: "is_language");
            if (!string.IsNullOrEmpty(text))
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(text);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(text);
                if (session != null)
                {
                    session.SetString("QlmLanguage", text);
                }

                LogEvent("QlmCustomerSiteApp", 5, QlmApp.EventType.Information, "InitializeCulture", "", $"Setting culture to {text}");
            }
            else
            {
                LogEvent("QlmCustomerSiteApp", 10, QlmApp.EventType.Information, "InitializeCulture", "", $"Using default culture");
            }
        }

        /// <summary>
        /// Lookup order is query string, then form body, then empty; the result is always trimmed
        /// and never null. A key repeated in the query arrives as one comma-joined string through
        /// the StringValues cast.
        /// </summary>
        public static string QueryString(HttpRequest request, string attribute)
        {
            if (request == null)
            {
                return string.Empty;
            }

            string query = (string)request.Query[attribute];
            if (query == null)
            {
                query = RequestForm(request, attribute);
            }

            if (query == null)
            {
                query = string.Empty;
            }

            return query.Trim();
        }

        public static string QueryString(HttpRequest request, NameValueCollection nvc, string attribute)
        {
            if (request == null)
            {
                return string.Empty;
            }

            string query = (string)request.Query[attribute];
            if (query == null)
            {
                query = RequestForm(request, attribute);
            }

            // RequestForm returns empty rather than null, so this emptiness check is what lets the
            // caller's collection act as the last fallback.
            if (string.IsNullOrEmpty(query) && nvc != null)
            {
                query = nvc[attribute];
            }

            if (query == null)
            {
                query = string.Empty;
            }

            return query.Trim();
        }


        /// <summary>
        /// Any failure reading the form, including a null request or a body that cannot be parsed,
        /// is swallowed and yields an empty string; requests without form content also yield empty.
        /// </summary>
        public static string RequestForm(HttpRequest request, string strField)
        {
            string result = string.Empty;
            try
            {
                if (request.HasFormContentType)
                    result = request.Form[strField];
            }
            catch
            {
                result = string.Empty;
            }

            if (result == null)
            {
                result = string.Empty;
            }

            return result.Trim();
        }

        /// <summary>
        /// Only the query string is consulted. Text Convert.ToInt32 cannot parse, such as 12abc or
        /// a number beyond int range, leaves defaultValue in place.
        /// </summary>
        public static int QueryInt(HttpRequest request, string attribute, int defaultValue)
        {
            int result = defaultValue;
            if (request == null)
            {
                return result;
            }

            string query = (string)request.Query[attribute];
            if (!string.IsNullOrEmpty(query))
            {
                try
                {
                    result = Convert.ToInt32(query);
                }
                catch
                {
                }
            }

            return result;
        }

        /// <summary>
        /// The collection is read only when the query value is missing or empty; a present but
        /// unparsable query value keeps defaultValue without trying the collection.
        /// </summary>
        public static int QueryInt(HttpRequest request, NameValueCollection nvc, string attribute, int defaultValue)
        {
            int result = defaultValue;
            if (request == null)
            {
                return result;
            }

            string query = (string)request.Query[attribute];
            if (!string.IsNullOrEmpty(query))
            {
                try
                {
                    result = Convert.ToInt32(query);
                }
                catch
                {
                }
            }
            else if (nvc != null)
            {
                try
                {
                    query = nvc[attribute];
                    if (!string.IsNullOrEmpty(query))
                    {
                        result = Convert.ToInt32(query);
                    }
                }
                catch
                {
                }
            }

            return result;
        }

        /// <summary>
        /// Convert.ToBoolean accepts only true or false in any letter case, so 1 or yes leaves
        /// defaultValue.
        /// </summary>
        public static bool QueryBool(HttpRequest request, string attribute, bool defaultValue)
        {
            bool result = defaultValue;
            if (request == null)
            {
                return result;
            }

            string query = (string)request.Query[attribute];
            if (!string.IsNullOrEmpty(query))
            {
                try
                {
                    result = Convert.ToBoolean(query);
                }
                catch
                {
                }
            }

            return result;
        }

        /// <summary>
        /// Same fallback rule as the collection overload of QueryInt: the collection is read only
        /// when the query value is absent or empty.
        /// </summary>
        public static bool QueryBool(HttpRequest request, NameValueCollection nvc, string attribute, bool defaultValue)
        {
            bool result = defaultValue;
            if (request == null)
            {
                return result;
            }

            string query = (string)request.Query[attribute];
            if (!string.IsNullOrEmpty(query))
            {
                try
                {
                    result = Convert.ToBoolean(query);
                }
                catch
                {
                }
            }
            else if (nvc != null)
            {
                query = nvc[attribute];
                if (!string.IsNullOrEmpty(query))
                {
                    try
                    {
                        result = Convert.ToBoolean(query);
                    }
                    catch
                    {
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// True when one flag set contains the other, or when both are zero. For 6 and 2, 6 &amp; 2
        /// is 2, equal to n2, so true; for 4 and 2 the AND is 0, matching neither, so false; zero
        /// against any non-zero value is false.
        /// </summary>
        public static bool CompareFlag(int n1, int n2)
        {
            if (n1 == 0 || n2 == 0)
            {
                return n1 == n2;
            }

            if ((n1 & n2) == n2 || (n1 & n2) == n1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Prefers the authenticated user name, then the client IP address, and returns empty when
        /// the context is null or neither is known.
        /// </summary>
        public static string CallingUser(HttpContext context)
        {
            string text = string.Empty;
            if (context != null)
            {
                text = context.User?.Identity?.Name ?? string.Empty;
                if (string.IsNullOrEmpty(text))
                {
                    text = context.Connection?.RemoteIpAddress?.ToString() ?? string.Empty;
                }
            }

            return text;
        }

        /// <summary>
        /// Always returns an empty string.
        /// </summary>
        public static string GetCaller()
        {
            string result = string.Empty;
            return result;
        }

        /// <summary>
        /// Same containment test as CompareFlag without its zero rule: because 0 &amp; x is 0, a
        /// zero in either argument makes this true, whereas CompareFlag(0, 5) is false.
        /// </summary>
        public static bool IsTrue(int nVal1, int nVal2)
        {
            if ((nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes one row through a new EventLogTableAdapter per call, stamped with UTC time. An
        /// event is kept only when every bit of its type value is set in LoggingLevel: with
        /// LoggingLevel 3, a type valued 2 passes (3 &amp; 2 = 2) but one valued 4 does not (3
        /// &amp; 4 = 0). Every exception, including a null details string, is swallowed so logging
        /// never reaches the caller.
        /// </summary>
        public static void LogEvent(string source, int eventID, QlmApp.EventType type, string category, string user, string details)
        {
            try
            {
                int level = (int)type;
                if ((LoggingLevel & level) != level)
                {
                    return;
                }

                EventLogTableAdapter adapter = new EventLogTableAdapter();
                ((DbConnection)adapter.Connection).ConnectionString = GetConnectionString();
                adapter.AddEvent(source, (int?)eventID, (short?)(short)type, (DateTime?)DateTime.UtcNow, category, user, details.Trim());
            }
            catch
            {
            }
        }

        /// <summary>
        /// The provider comes from the QlmLicenseServer config entry when it names one, else
        /// Settings.dbEngine, while the connection string comes from GetConnectionString, which may
        /// use another source. The connection is returned open for the caller to dispose; open
        /// failures propagate.
        /// </summary>
        public static DbConnection GetConnection()
        {
            DbConnection connection = null;
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings["QlmLicenseServer"];
            string cfgProviderName = string.Empty;
            if (settings != null)
            {
                cfgProviderName = settings.ProviderName;
            }

            if (cfgProviderName.Length > 0)
            {
                ZallaTraFactory.Initialize(cfgProviderName);
            }
            else
            {
                ZallaTraFactory.Initialize(Settings.dbEngine);
            }

            ZallaTraFactory.InitializeSyntax(Settings.sqlSyntax);
            connection = ZallaTraFactory.CreateConnection(GetConnectionString());
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Sources are tried in order: Settings.qlmConnectionString, then the config entries
        /// QlmLicenseServer, QlmSmartCopyServer and SmartCopyServer, and finally a local
        /// integrated-security default; the Format calls have no arguments, so they return their
        /// literal unchanged.
        /// </summary>
        public static string GetConnectionString()
        {
            string text = Settings.qlmConnectionString ?? string.Empty;

            if (!string.IsNullOrEmpty(text)) return text;
            ConnectionStringSettingsCollection connectionStrings = ConfigurationManager.ConnectionStrings;
            if (connectionStrings == null || connectionStrings.Count == 0)
            {
                return string.Format("Data Source=(local); Initial Catalog=QlmLicenseServer; Integrated Security=SSPI;", new object[0]);
            }

            ConnectionStringSettings settings = connectionStrings["QlmLicenseServer"];
            if (settings == null)
            {
                settings = connectionStrings["QlmSmartCopyServer"];
                if (settings == null)
                {
                    settings = connectionStrings["SmartCopyServer"];
                }
            }

            if (settings != null)
            {
                return settings.ConnectionString;
            }

            return string.Format("Data Source=(local); Initial Catalog=QlmLicenseServer; Integrated Security=SSPI;", new object[0]);
        }

        /// <summary>
        /// A missing manager is built here outside the try, so a failure to create it reaches the
        /// caller. Once it exists, an empty server value or any lookup exception returns
        /// configValue.
        /// </summary>
        public static string GetServerProperty(string category, string property, string configValue)
        {
            if (propertyMgr == null)
            {
                InitServerPropertyMgr();
            }

            try
            {
                string serverProperty = propertyMgr.GetServerProperty(string.Empty, category, property, configValue);
                if (!string.IsNullOrEmpty(serverProperty))
                {
                    return serverProperty;
                }
                return configValue;
            }
            catch
            {
                return configValue;
            }
        }

        /// <summary>
        /// Written (AuthenticationHelper calls this form): a customer-site property as the licence server holds it;
        /// empty when the server has none or cannot be reached.
        /// </summary>
        public static string GetServerProperty(QlmLicense license, string property)
        {
            // Goes through the license object and does not touch propertyMgr; the out value is
            // ignored.
            return license.GetServerPropertyEx(string.Empty, QLMPortal.QLMConstants.sm_strPropertyCategoryCustomerSite, property, out _);
        }

        /// <summary>
        /// Unlike the string overload, the manager's typed result is returned without an emptiness
        /// check; configValue is used only when the call throws.
        /// </summary>
        public static bool GetServerProperty(string category, string property, bool configValue)
        {
            if (propertyMgr == null)
            {
                InitServerPropertyMgr();
            }

            try
            {
                return propertyMgr.GetServerProperty(string.Empty, category, property, configValue);
            }
            catch
            {
                return configValue;
            }
        }

        /// <summary>
        /// Same rules as the bool overload, for integer properties such as the logging level read
        /// in Initialize.
        /// </summary>
        public static int GetServerProperty(string category, string property, int configValue)
        {
            if (propertyMgr == null)
            {
                InitServerPropertyMgr();
            }

            try
            {
                return propertyMgr.GetServerProperty(string.Empty, category, property, configValue);
            }
            catch
            {
                return configValue;
            }
        }

        /// <summary>
        /// The pattern comes from the DisplayFormat/DateFormat server property, defaulting to the
        /// literal shown; text IsDate.ParseDate rejects yields DateTime.MinValue rather than an
        /// exception.
        /// </summary>
        public static DateTime ConvertToDateTime(string strdate)
        {
            string serverProperty = GetServerProperty("DisplayFormat", "DateFormat", "mm/dd/yyyy");
            DateTime result = DateTime.MinValue;
            try
            {
                result = IsDate.ParseDate(strdate, serverProperty);
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Writes one Verbose event per form field and per query key between start and end markers,
        /// so it records nothing unless LoggingLevel holds the Verbose bits. Values of is_pwd,
        /// matched without regard to case, are written as *** instead.
        /// </summary>
        public static void LogContextData(HttpContext context)
        {
            LogEvent("QlmCustomerSiteApp", 999, QlmApp.EventType.Verbose, "LogContextData", CallingUser(context), "****** Start Context Data");
            if (context != null)
            {
                if (context.Request.HasFormContentType)
                {
                    foreach (var key in context.Request.Form.Keys)
                    {
                        string contextData;
                        if (string.Compare(key, "is_pwd", true) == 0)
                            contextData = $"{key}={"***"}";
                        else
                            contextData = $"{key}={context.Request.Form[key].ToString()}";
                        LogEvent("QlmCustomerSiteApp", 999, QlmApp.EventType.Verbose, "ContextData.Form", CallingUser(context), contextData);
                    }
                }

                string httpformdata_debug = string.Empty;

                foreach (string key in context.Request.Query.Keys)
                {
                    if (string.Compare(key, "is_pwd", true) == 0)
                    {
                        httpformdata_debug = $"{key}={"***"}";
                    }
                    else
                        httpformdata_debug = $"{key}={context.Request.Query[key].ToString()}";
                    LogEvent("QlmCustomerSiteApp", 999, QlmApp.EventType.Verbose, "ContextData.QueryString", CallingUser(context), httpformdata_debug);
                }
            }

            LogEvent("QlmCustomerSiteApp", 999, QlmApp.EventType.Verbose, "LogContextData", CallingUser(context), "****** End Context Data ***");
        }

        /// <summary>
        /// Looks the key up on the licence server; if nothing comes back it asks the server to
        /// convert it as a legacy key and returns the lookup of the converted key as is. When no
        /// conversion is found, or anything throws (logged as event 105), a blank LicenseInfo
        /// carrying only the original key is returned.
        /// </summary>
        public static ILicenseInfo GetLicenseInfo(string ak)
        {
            ILicenseInfo result = new LicenseInfo();
            try
            {
                QlmLicense license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
                license.CommunicationEncryptionKey = Settings.communicationEncryptionKey;
                license.AdminEncryptionKey = Settings.adminEncryptionKey;
                license.DefaultWebServiceUrl = Settings.webServiceUrl;
                license.Version = Settings.qlmVersion;
                result = license.GetLicenseInfo(string.Empty, ak, false, out var eventType, out var message);
                if (result == null)
                {
                    string activationKeyFromLegacyKey = license.GetActivationKeyFromLegacyKey(string.Empty, ak, out message);
                    if (!string.IsNullOrEmpty(activationKeyFromLegacyKey))
                    {
                        result = license.GetLicenseInfo(string.Empty, activationKeyFromLegacyKey, false, out  eventType, out  message);
                    }
                    else
                    {
                        result = new LicenseInfo();
                        result.ActivationKey = ak;
                    }
                }
            }
            catch (Exception ex)
            {
                LogEvent("QlmCustomerSiteApp", 105, QlmApp.EventType.Error, nameof(GetLicenseInfo), string.Empty, ex.Message);
                result = new LicenseInfo();
                result.ActivationKey = ak;
            }

            return result;
        }
    }
}
