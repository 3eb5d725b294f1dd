/*
 * Stores and reads named server settings kept in a ServerProperties database table. It does this
 * through a cached DataTable, a list of QlmServerProperty objects and direct table-adapter
 * queries. The GetServerProperty overloads filter the cached table, refilling it through
 * InitServerProperties when it is null or empty. The GetServerPropertyNow overloads query the
 * database for each call. Both fall back to the caller's configValue on a miss or a failure, and
 * string reads decrypt values that IsPasswordProperty marks as passwords using the instance key.
 * SetServerProperty needs ServerProperties filled (it calls LoadFromDb when the list is empty),
 * updates only existing rows and writes an audit entry when the stored text changes, while the
 * static QlmLicense overloads instead round-trip an XML DataSet; diagnostics go through LogEvent,
 * gated by the LoggingLevel bit mask.
 */
#pragma warning disable CS0659, CS0661

#region using directives

using System;
using System.Web;
using System.Data;
using System.Collections.Generic;
using System.Xml;
using System.Text;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;

using QlmDataAccessLib;
using QlmLicenseLib;
using QlmLicenseLib.Ext;
using QlmRootUtils;

using CalneLio.ServerPropertiesDsTableAdapters;
using static CalneLio.ServerPropertiesDs;
using CalneLio.EventLogDsTableAdapters;

using QlmServerHelper;

#endregion using directives

namespace QlmServerUtils
{
    public partial class QlmServerPropertyMgr
    {
        #region Private Data Members

#pragma warning disable CS0649
#pragma warning restore         

        const string m_tag = "QlmServerPropertyMgr";
        /// <summary>
        /// Bit mask checked in LogEvent: an event is written only when every bit of its EventType
        /// value is set here. With the default 3, types valued 1, 2 or 3 pass and a type valued 4
        /// does not. The value is also handed to the audit trail manager when it is built, so later
        /// changes reach LogEvent but not that manager.
        /// </summary>
        private int m_loggingLevel = 3;

        /// <summary>
        /// Key used to encrypt and decrypt password properties; it stays empty with the
        /// single-argument constructor, so decryption then runs with an empty key.
        /// </summary>
        private string m_encKey = string.Empty;

        /// <summary>
        /// Passed as the acting object of audit entries; all three constructors leave it empty.
        /// </summary>
        private string m_appName = string.Empty;

        /// <summary>
        /// List filled by LoadXml or LoadFromDb and searched by FindPropery; SetServerProperty
        /// loads it from the database only when it has no entries.
        /// </summary>
        private List<QlmServerProperty> m_serverProperties = new();

        /// <summary>
        /// Cached copy of the whole ServerProperties table, replaced on each InitServerProperties
        /// refresh; the cached getters and ServerPropertyExists filter this table instead of
        /// querying.
        /// </summary>
        public ServerPropertiesDataTable serverPropertiesDataTable;

        /// <summary>
        /// Supplies the connection string; when it is null or its connection string is empty, every
        /// table adapter keeps its own default connection.
        /// </summary>
        private QlmServerHelper.QlmContext m_qlmContext;
        /// <summary>
        /// Created only by InitializeServerPropertyObject, so after the single-argument constructor
        /// it stays null and WriteAuditTrail ends in its catch branch instead of adding an entry.
        /// </summary>
        private QlmAuditTrailMgr m_auditTrailMgr;

        #endregion Private Data Members

        #region Constructors
        /// <summary>
        /// Sets only the context, leaving the encryption key empty and no audit trail manager.
        /// </summary>
        public QlmServerPropertyMgr(QlmServerHelper.QlmContext qlmContext)
        {
            m_qlmContext = qlmContext;
        }

        public QlmServerPropertyMgr(QlmServerHelper.QlmContext qlmContext, string ek)
        {
            InitializeServerPropertyObject(ek, qlmContext, string.Empty);
        }

        public QlmServerPropertyMgr(QlmServerHelper.QlmContext qlmContext, string ek, string caller)
        {
            InitializeServerPropertyObject(ek, qlmContext, string.Empty);
        }

        /// <summary>
        /// Shared setup for the keyed constructors; the audit trail manager is built here with the
        /// logging level current at construction time.
        /// </summary>
        private void InitializeServerPropertyObject(string key, QlmServerHelper.QlmContext qlmContext, string appName)
        {
            m_encKey = key;

            m_qlmContext = qlmContext;

            m_appName = appName;

            m_auditTrailMgr = new QlmAuditTrailMgr(qlmContext, m_loggingLevel);
        }
        #endregion Constructors

        #region Methods

        #region Public Static Methods

        #region Property Encryption

        /// <summary>
        /// Encrypts val as UTF-8 text only when the property name matches an entry of
        /// s_passwordTypes (the type is passed empty, so only the name check can succeed); any
        /// other value is returned unchanged.
        /// </summary>
        public static string EncryptProperty(string property, string val, string encKey)
        {
            string val2 = val;

            if (IsPasswordProperty(property, string.Empty))
                val2 = EncryptionUtils.Encrypt(val, encKey, Encoding.UTF8);

            return val2;
        }

        /// <summary>
        /// Same as the three-argument overload, but the property's type can also mark it as a
        /// password, through the substring test in IsPasswordProperty.
        /// </summary>
        public static string EncryptProperty(string property, string val, string type, string encKey)
        {
            string val2 = val;

            if (IsPasswordProperty(property, type))
                val2 = EncryptionUtils.Encrypt(val, encKey, Encoding.UTF8);

            return val2;
        }

        /// <summary>
        /// Counterpart of the first EncryptProperty, deciding by name only; a value that fails to
        /// decrypt comes back unchanged.
        /// </summary>
        public static string DecryptProperty(string property, string val, string encKey)
        {
            string val2 = val;

            if (IsPasswordProperty(property, string.Empty))
                val2 = DecryptPasswordProperty(property, val, encKey);

            return val2;
        }

        /// <summary>
        /// Argument order here is (property, type, val, encKey), whereas the matching
        /// EncryptProperty takes (property, val, type, encKey); swapping them would pass the value
        /// as the type.
        /// </summary>
        public static string DecryptProperty(string property, string type, string val, string encKey)
        {
            string val2 = val;

            if (IsPasswordProperty(property, type))
                val2 = DecryptPasswordProperty(property, val, encKey);

            return val2;
        }

        /// <summary>
        /// Any exception from decryption, for example on a value that was stored in plain text,
        /// returns the input unchanged, so callers cannot tell a failed decrypt from a plain stored
        /// value.
        /// </summary>
        public static string DecryptPasswordProperty(string property, string val, string encKey)
        {
            string val2 = string.Empty;
            try
            {
                val2 = EncryptionUtils.Decrypt(val, encKey, Encoding.UTF8);
            }
            catch
            {
                val2 = val;
            }

            return val2;
        }

        /// <summary>
        /// True when the lower-cased type equals one resource string exactly, or when the name
        /// matches any s_passwordTypes entry ignoring case. IsPasswordProperty instead uses a
        /// substring test on the type; a null type throws here.
        /// </summary>
        public static bool IsNonRetrievablePasswordProperty(string property, string type)
        {
            if (type.ToLower() == ResourceStrings.GetMessage(16227))
                return true;

            string[] nonRetrievablePasswordTypes = s_passwordTypes;
            foreach (string typeItem in nonRetrievablePasswordTypes)
            {
                if (string.Compare(property, typeItem, true) == 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The type test is a substring match on the lower-cased type, so any type containing the
        /// resource text counts; the name test is a case-insensitive exact match against
        /// s_passwordTypes. A null type throws NullReferenceException.
        /// </summary>
        public static bool IsPasswordProperty(string property, string type)
        {
            if (type.ToLower().Contains(ResourceStrings.GetMessage(16259)))
                return true;

            string[] nonRetrievablePasswordTypes = s_passwordTypes;
            foreach (string typeItem in nonRetrievablePasswordTypes)
            {
                if (string.Compare(property, typeItem, true) == 0)
                    return true;
            }

            return false;
        }

        #endregion Property Encryption        

        /// <summary>
        /// Looks the name up without restricting the category.
        /// </summary>
        public bool ServerPropertyExists(string property)
        {
            return ServerPropertyExists(string.Empty, property);
        }

        /// <summary>
        /// Forces a full table reload on every call, then filters with DataTable.Select. Single
        /// quotes are doubled, so a name O'Brien becomes Property = 'O''Brien'. Returns false for
        /// an empty name, a null table, no match or a filter error; the last two are logged.
        /// </summary>
        public bool ServerPropertyExists(string category, string property)
        {
            InitServerProperties();
            if (serverPropertiesDataTable != null && !string.IsNullOrEmpty(property))
            {
                try
                {
                    string sqlFilter =
                        string.Format("Property = '{0}'", property.Replace("'", "''"));

                    if (!string.IsNullOrEmpty(category))
                        sqlFilter = string.Format("{0} AND Category = '{1}'", sqlFilter, category.Replace("'", "''"));

                    if (serverPropertiesDataTable.Select(sqlFilter).Length != 0)
                        return true;
                }
                catch (Exception ex)
                {
                    LogEvent(ResourceStrings.GetMessage(14553), 5, QlmApp.EventType.Error, "ServerPropertyExists",
                        string.Empty, ex.ToString());
                }
            }
            else
            {
                LogEvent(ResourceStrings.GetMessage(14553), 10, QlmApp.EventType.Error, "ServerPropertyExists",
                    string.Empty, ResourceStrings.GetMessage(14617));
            }

            return false;
        }

        /// <summary>
        /// Delegates to GetServerPropertyEx, which reads from the cached table.
        /// </summary>
        public string GetServerProperty(string callingUser, string category, string property, string configValue)
        {
            return GetServerPropertyEx(callingUser, category, property, configValue);
        }

        /// <summary>
        /// Returns the database property of the given key from the ServerProperty database table. If not found, 
        /// returns the configValue. If found and piroperty is encrypted, 
        /// the property is decrypted using the encryption key before returning.
        /// </summary>
        public string GetServerProperty(HttpContext context, string category, string property, string configValue)
        {
            // The calling user recorded in log entries is the client's remote IP address, or empty
            // when none is available.
            string callingUser = GetClientInfostring(context);
            return GetServerProperty(callingUser, category, property, configValue);
        }

        /// <summary>
        /// Reloads the cache only when it is null or has no rows, then takes the first row matching
        /// the name, and the category when given. A password value is decrypted with m_encKey and
        /// the result is HTML-decoded. An empty result, a miss or an exception returns configValue.
        /// </summary>
        public string GetServerPropertyEx(string callingUser, string category, string property, string configValue)
        {
            // make sure we have something
            string val = configValue;

            if (this.serverPropertiesDataTable == null ||
                this.serverPropertiesDataTable.Rows.Count == 0)
            {
                InitServerProperties();
            }

            if (this.serverPropertiesDataTable != null)
            {
                if (!string.IsNullOrEmpty(property))
                {
                    try
                    {
                        // The name is reassigned in escaped form, so the IsPasswordProperty and
                        // DecryptPasswordProperty calls below see the quote-doubled name.
                        property = property.Replace("'", "''");
                        string sqlFilter = string.Format("Property = '{0}'", property);

                        if (!string.IsNullOrEmpty(category))
                            sqlFilter = string.Format("{0} AND Category = '{1}'", sqlFilter, category.Replace("'", "''"));

                        ServerPropertiesRow[] serverPropertiesRow =
                            (ServerPropertiesRow[])this.serverPropertiesDataTable.Select(sqlFilter);

                        // When several rows match, only the first in table order is used.
                        if (serverPropertiesRow != null && serverPropertiesRow.Length > 0)
                        {
                            string propValue = serverPropertiesRow[0].Value;
                            string propType = serverPropertiesRow[0].Type;

                            val = propValue;

                            bool skipEncDecrypt = false;
                            if (!IsPasswordProperty(property, propType)) skipEncDecrypt = true;

                            if (!skipEncDecrypt)
                                val = QlmServerPropertyMgr.DecryptPasswordProperty(property, val, m_encKey);
                            else
                            {
                                LogEvent(ResourceStrings.GetMessage(14999), 15, QlmApp.EventType.Information, "GetServerProperty",
                                    callingUser,
                                    string.Format("Decrpyt ignored for prop [{0}]", val, property));
                            }

                            // HTML entities are decoded, for example a&amp;b becomes a&b; an empty
                            // value falls back to configValue.
                            if (!string.IsNullOrEmpty(val))
                                val = HttpUtility.HtmlDecode(val);
                            else
                                val = configValue;
                        }
                        else
                        {
                            LogEvent(ResourceStrings.GetMessage(14999), 20, QlmApp.EventType.Warning, "GetServerProperty",
                                callingUser, string.Format("{0} not found in {1}, returning configValue.",
                                    property, sqlFilter));
                        }
                    }
                    catch (Exception)
                    {
                        LogEvent(ResourceStrings.GetMessage(14999), 25, QlmApp.EventType.Error, "GetServerProperty",
                            callingUser, string.Format("{0} or {1} not found, returning configValue.",
                                property, category));
                    }

                    // Only a non-empty name returns here; an empty name or a null table falls
                    // through to the error log below and returns configValue.
                    return val;
                }
            }

            LogEvent(ResourceStrings.GetMessage(14999), 30, QlmApp.EventType.Error, "GetServerProperty",
                callingUser, ResourceStrings.GetMessage(12137));

            return val;
        }

        public bool GetServerProperty(HttpContext context, string category, string property, bool configValue)
        {
            string callingUser = GetClientInfostring(context);
            return GetServerProperty(callingUser, category, property, configValue);
        }

        /// <summary>
        /// Unlike the string overload, the name and category are HTML-decoded before quote
        /// doubling. A null name gives the filter Property = '', which matches nothing unless a row
        /// has an empty name.
        /// </summary>
        public bool GetServerProperty(string callingUser, string category, string property, bool configValue)
        {
            // make sure we have something
            bool val = configValue;

            if (this.serverPropertiesDataTable == null ||
                this.serverPropertiesDataTable.Rows.Count == 0)
            {
                InitServerProperties();
            }

            if (this.serverPropertiesDataTable != null)
            {
                try
                {
                    string sqlFilter =
                        string.Format("Property = '{0}'", HttpUtility.HtmlDecode(property)?.Replace("'", "''"));

                    if (!string.IsNullOrEmpty(category))
                        sqlFilter = string.Format("{0} AND Category = '{1}'", sqlFilter, HttpUtility.HtmlDecode(category)?.Replace("'", "''"));

                    ServerPropertiesRow[] serverPropertiesRow =
                        (ServerPropertiesRow[])this.serverPropertiesDataTable.Select(sqlFilter);

                    if (serverPropertiesRow.Length > 0)
                    {
                        string propValue = serverPropertiesRow[0].Value;

                        // Convert.ToBoolean accepts "True" or "false" in any letter case; text
                        // such as "1" or "yes" throws FormatException, and the catch leaves
                        // configValue as the result.
                        val = Convert.ToBoolean(propValue);

                        LogEvent(ResourceStrings.GetMessage(54698), 35, QlmApp.EventType.Information, "GetServerProperty", callingUser,
                            string.Format("{0} returning [{1}].", val, property));
                    }
                    else
                    {
                        LogEvent(ResourceStrings.GetMessage(54698), 40, QlmApp.EventType.Warning, "GetServerProperty", callingUser,
                            string.Format("{0} not found in {1}, returning configValue.", property, sqlFilter));
                    }
                }
                catch (Exception ex)
                {
                    LogEvent(ResourceStrings.GetMessage(54698), 45, QlmApp.EventType.Error, "GetServerProperty", callingUser,
                        ex.ToString());
                }
            }
            else
            {
                LogEvent(ResourceStrings.GetMessage(54698), 50, QlmApp.EventType.Error, "GetServerProperty", callingUser,
                    ResourceStrings.GetMessage(54893));
            }

            return val;
        }

        public int GetServerProperty(HttpContext context, string category, string property, int configValue)
        {
            string callingUser = GetClientInfostring(context);
            return GetServerProperty(callingUser, category, property, configValue);
        }

        /// <summary>
        /// Same lookup as the bool overload, but the value is parsed as an int. "42" gives 42,
        /// while "4.2", "abc" or a number beyond Int32 throw, so the catch logs the error and
        /// configValue is returned.
        /// </summary>
        public int GetServerProperty(string callingUser, string category, string property, int configValue)
        {
            // make sure we have something
            int val = configValue;

            if (this.serverPropertiesDataTable == null ||
                this.serverPropertiesDataTable.Rows.Count == 0)
            {
                InitServerProperties();
            }

            if (this.serverPropertiesDataTable != null)
            {
                try
                {
                    string sqlFilter =
                        String.Format("Property = '{0}'", HttpUtility.HtmlDecode(property)?.Replace("'", "''"));

                    if (!string.IsNullOrEmpty(category))
                        sqlFilter = string.Format("{0} AND Category = '{1}'", sqlFilter, HttpUtility.HtmlDecode(category)?.Replace("'", "''"));

                    ServerPropertiesRow[] serverPropertiesRow =
                        (ServerPropertiesRow[])this.serverPropertiesDataTable.Select(sqlFilter);

                    if (serverPropertiesRow.Length > 0)
                    {
                        string propValue = serverPropertiesRow[0].Value;

                        val = Convert.ToInt32(propValue);

                        LogEvent(ResourceStrings.GetMessage(56637), 55, QlmApp.EventType.Information, "GetServerProperty", callingUser,
                            string.Format("{0} returning [{1}].", property, val));
                    }
                    else
                    {
                        LogEvent(ResourceStrings.GetMessage(56637), 60, QlmApp.EventType.Error, "GetServerProperty", callingUser,
                            string.Format("{0} not found in {1}, returning configValue.", property, sqlFilter));
                    }
                }
                catch (Exception ex)
                {
                    LogEvent(ResourceStrings.GetMessage(56637), 65, QlmApp.EventType.Error, "GetServerProperty", callingUser,
                        ex.ToString());
                }
            }
            else
            {
                LogEvent(ResourceStrings.GetMessage(56637), 70, QlmApp.EventType.Error, "GetServerProperty", callingUser,
                    ResourceStrings.GetMessage(55800));
            }

            return val;
        }

        /// <summary>
        /// Queries the database directly through a new adapter on each call and returns the first
        /// matching row, or null on a miss, an empty name or any exception. The name is
        /// HTML-decoded and quote-doubled before being passed as a query argument, and the category
        /// is only HTML-decoded.
        /// </summary>
        private ServerPropertiesRow GetServerProperty(string callingUser, string category, string property)
        {
            // make sure we have something
            ServerPropertiesRow row = null;
            if (!string.IsNullOrEmpty(property))
            {
                try
                {
                    property = HttpUtility.HtmlDecode(property).Replace("'", "''");
                    ServerPropertiesTableAdapter ta = new();

                    if (m_qlmContext != null &&
                        !string.IsNullOrEmpty(m_qlmContext.ConnectionString))
                    {
                        ta.Connection.ConnectionString = m_qlmContext.ConnectionString;
                    }

                    ServerPropertiesDataTable serverProperties;

                    if (string.IsNullOrEmpty(category))
                    {
                        serverProperties = ta.GetDataByProperty(property);
                    }
                    else
                    {
                        // The adapter method takes the property first and the category second.
                        serverProperties = ta.GetDataByCategoryAndProperty(property, HttpUtility.HtmlDecode(category));
                    }

                    if (serverProperties.Rows.Count > 0)
                    {
                        row = (ServerPropertiesRow)serverProperties.Rows[0];
                    }
                }
                catch (Exception)
                {
                    LogEvent(ResourceStrings.GetMessage(55967), 85, QlmApp.EventType.Error, "GetServerProperty", callingUser,
                        string.Format("[{0}]-[{1}]", property, category));
                }
            }

            return row;
        }

        /// <summary>
        /// Returns the database property of the given key from the ServerProperty database table. If not found, 
        /// returns the configValue. If found and piroperty is encrypted, 
        /// the property is decrypted using the encryption key before returning. No caching is done, database is always
        /// contacted and property is fetched.
        /// </summary>
        public string GetServerPropertyNow(HttpContext context, string category, string property, string configValue)
        {
            string callingUser = GetClientInfostring(context);
            return GetServerPropertyNow(callingUser, category, property, configValue);
        }

        /// <summary>
        /// The value always comes from the direct database query, yet the cache is still refilled
        /// here when it is empty. The decrypt, HTML-decode and empty-to-configValue rules match
        /// GetServerPropertyEx.
        /// </summary>
        public string GetServerPropertyNow(string callingUser, string category, string property, string configValue)
        {
            string val = configValue;

            if (this.serverPropertiesDataTable == null ||
                this.serverPropertiesDataTable.Rows.Count == 0)
            {
                InitServerProperties();
            }

            if (!string.IsNullOrEmpty(property))
            {
                try
                {
                    ServerPropertiesRow row = GetServerProperty(callingUser, category, property);
                    if (row != null)
                    {
                        string propType = row.Type;
                        string propValue = row.Value;

                        // decrypt this puppy if it is an encrypted property ...
                        val = propValue;

                        bool skipEncDecrypt = false;
                        if (!IsPasswordProperty(property, propType)) skipEncDecrypt = true;

                        if (!skipEncDecrypt)
                            val = QlmServerPropertyMgr.DecryptPasswordProperty(property, val, m_encKey);
                        else
                        {
                            LogEvent(ResourceStrings.GetMessage(56154), 75, QlmApp.EventType.Information, "GetServerPropertyNow",
                                callingUser,
                                string.Format("Decrpyt ignored for prop [{0}]", val, property));
                        }

                        if (!string.IsNullOrEmpty(val))
                            val = HttpUtility.HtmlDecode(val);
                        else
                            val = configValue;
                    }
                    else
                    {
                        LogEvent(ResourceStrings.GetMessage(56154), 80, QlmApp.EventType.Information, "GetServerPropertyNow",
                            callingUser, string.Format("Key [{0}] not found.", property));
                    }
                }
                catch (Exception)
                {
                    LogEvent(ResourceStrings.GetMessage(56154), 85, QlmApp.EventType.Error, "GetServerPropertyNow",
                        callingUser, string.Format(ResourceStrings.GetMessage(50212), property, category));
                }
            }
            else
            {
                LogEvent(ResourceStrings.GetMessage(56154), 90, QlmApp.EventType.Information, "GetServerPropertyNow",
                    callingUser, ResourceStrings.GetMessage(50277));
            }

            return val;
        }

        public bool GetServerPropertyNow(HttpContext context, string category, string property, bool configValue)
        {
            string callingUser = GetClientInfostring(context);
            return GetServerPropertyNow(callingUser, category, property, configValue);
        }

        /// <summary>
        /// Does not touch the cached table. Any value Convert.ToBoolean rejects is caught, and
        /// configValue is returned.
        /// </summary>
        public bool GetServerPropertyNow(string callingUser, string category, string property, bool configValue)
        {
            // make sure we have something
            bool val = configValue;

            if (!string.IsNullOrEmpty(property))
            {
                try
                {
                    ServerPropertiesRow row = GetServerProperty(callingUser, category, property);
                    if (row != null)
                    {
                        string propValue = row.Value;

                        val = Convert.ToBoolean(propValue);
                    }
                    else
                    {
                        LogEvent(ResourceStrings.GetMessage(50471), 105, QlmApp.EventType.Error, "GetServerProperty", callingUser,
                            string.Concat(ResourceStrings.GetMessage(52342), property, ResourceStrings.GetMessage(52503), category));

                        // On a miss, logs whether the context or its connection string is absent,
                        // since either makes the adapter use its default connection.
                        if (m_qlmContext == null)
                        {
                            LogEvent(ResourceStrings.GetMessage(50471), 106, QlmApp.EventType.Error, "GetServerProperty", callingUser,
                                ResourceStrings.GetMessage(52516));
                        }
                        else if (string.IsNullOrEmpty(m_qlmContext.ConnectionString))
                        {
                            LogEvent(ResourceStrings.GetMessage(50471), 107, QlmApp.EventType.Error, "GetServerProperty", callingUser,
                                ResourceStrings.GetMessage(52553));
                        }
                    }
                }
                catch (Exception)
                {
                    LogEvent(ResourceStrings.GetMessage(50471), 110, QlmApp.EventType.Error, "GetServerProperty", callingUser,
                        string.Format(ResourceStrings.GetMessage(52600), property, category));
                }
            }
            else
            {
                LogEvent(ResourceStrings.GetMessage(50471), 115, QlmApp.EventType.Error, "GetServerProperty", callingUser,
                    ResourceStrings.GetMessage(52646));
            }

            return val;
        }

        public int GetServerPropertyNow(HttpContext context, string category, string property, int configValue)
        {
            string callingUser = GetClientInfostring(context);
            return GetServerPropertyNow(callingUser, category, property, configValue);
        }

        /// <summary>
        /// Like the bool overload but parsed with Convert.ToInt32; a miss, an empty name or a parse
        /// failure returns configValue and logs an error.
        /// </summary>
        public int GetServerPropertyNow(string callingUser, string category, string property, int configValue)
        {
            // make sure we have something
            int val = configValue;

            if (!string.IsNullOrEmpty(property))
            {
                try
                {
                    ServerPropertiesRow row = GetServerProperty(callingUser, category, property);
                    if (row != null)
                    {
                        string propValue = row.Value;

                        val = Convert.ToInt32(propValue);
                    }
                    else
                    {
                        LogEvent(ResourceStrings.GetMessage(52845), 120, QlmApp.EventType.Error, "GetServerProperty", callingUser,
                            string.Format("Key [{0}] not found.", property));
                    }
                }
                catch (Exception)
                {
                    LogEvent(ResourceStrings.GetMessage(52845), 125, QlmApp.EventType.Error, "GetServerProperty", callingUser,
                        string.Format(ResourceStrings.GetMessage(51233), property, category));
                }
            }
            else
            {
                LogEvent(ResourceStrings.GetMessage(52845), 130, QlmApp.EventType.Error, "GetServerProperty", callingUser,
                    ResourceStrings.GetMessage(51311));
            }

            return val;
        }

        /// <summary>
        /// Always forces a reload and discards the status, so failures are visible only in the
        /// event log.
        /// </summary>
        public void InitServerProperties()
        {
            string statusMessage;
            InitServerProperties(true, out statusMessage);
        }

        /// <summary>
        /// With forceRefresh false nothing runs and true is returned. On a failed load the
        /// assignment never happens, so the previous table, possibly null, stays in place, and the
        /// full exception text is returned in statusMessage.
        /// </summary>
        public bool InitServerProperties(bool forceRefresh, out string statusMessage)
        {
            bool status = true;
            statusMessage = string.Empty;

            if (forceRefresh)
            {
                try
                {
                    ServerPropertiesTableAdapter ta = new();
                    if (m_qlmContext != null &&
                         !string.IsNullOrEmpty(m_qlmContext.ConnectionString))
                    {
                        ta.Connection.ConnectionString = m_qlmContext.ConnectionString;
                    }

                    this.serverPropertiesDataTable = ta.GetData();
                    LogEvent(ResourceStrings.GetMessage(51358), 95, QlmApp.EventType.Information, "InitServerProperties", string.Empty,
                        string.Format("Server property table refreshed with [{0}] records", this.serverPropertiesDataTable.Rows.Count));
                }
                catch (Exception ex)
                {
                    statusMessage = ex.ToString();

                    LogEvent(ResourceStrings.GetMessage(51358), 100, QlmApp.EventType.Error, "InitServerProperties", string.Empty,
                        ex.ToString());

                    LogEvent(ResourceStrings.GetMessage(51358), 101, QlmApp.EventType.Error, "InitServerProperties", string.Empty,
                        ex.Message);

                    status = false;
                }
            }

            return status;
        }

        /// <summary>
        /// Clears ServerProperties before parsing, so even a document that fails to load leaves the
        /// list empty. XmlResolver is set to null so external resources referenced by the document
        /// are not fetched. Each ServerProperty element at any depth becomes one entry, and missing
        /// attributes become empty strings. Per-node errors are appended to errorMessage but still
        /// return true; only a document-level failure returns false.
        /// </summary>
        public bool LoadXml(string xmlContent, out string errorMessage)
        {
            bool result = false;

            errorMessage = string.Empty;

            ServerProperties.Clear();
            try
            {
                XmlDocument xmlDoc = new();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(xmlContent);
                XmlNodeList nodeList = xmlDoc.SelectNodes("//ServerProperty");

                foreach (XmlNode node in nodeList)
                {
                    try
                    {
                        if (node.Attributes != null)
                        {
                            QlmServerProperty property = new();

                            property.Category = QlmLicense.GetAttributeValue(node, "Category", "");
                            property.Name = QlmLicense.GetAttributeValue(node, "Name", "");

                            // The XML attribute is named Value, but it is stored in the Data
                            // member.
                            property.Data = QlmLicense.GetAttributeValue(node, "Value", "");

                            property.Type = QlmLicense.GetAttributeValue(node, "Type", "");

                            ServerProperties.Add(property);
                        }
                    }
                    catch (Exception ex)
                    {
                        errorMessage = string.Format("{0}{1}", errorMessage, ex.ToString());
                    }
                }

                result = true;
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("{0}{1}", errorMessage, ex.ToString());
            }

            return result;
        }

        public QlmServerProperty FindPropery(string name)
        {
            return FindPropery(string.Empty, name);
        }

        /// <summary>
        /// An empty category matches any category; names and categories compare ignoring case; the
        /// first match in list order wins, and null is returned when none match.
        /// </summary>
        public QlmServerProperty FindPropery(string category, string name)
        {
            QlmServerProperty result = null;
            foreach (QlmServerProperty property in ServerProperties)
            {
                if ((
                        string.IsNullOrEmpty(category) ||
                        (string.Compare(property.Category, category, true) == 0)
                    ) &&
                    (
                        (string.Compare(property.Name, name, true) == 0)
                    ))
                {
                    result = property;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Loads the table only when it is null, not when it is empty, unlike the getters. Each row
        /// is copied into a QlmServerProperty; Convert.ToString turns DBNull into an empty string.
        /// True is returned even when the table is still null after a failed load, leaving the list
        /// empty.
        /// </summary>
        public bool LoadFromDb(out string errorMessage)
        {
            bool result = false;

            errorMessage = string.Empty;

            ServerProperties.Clear();
            try
            {
                if (this.serverPropertiesDataTable == null)
                    InitServerProperties();
                if (this.serverPropertiesDataTable != null)
                {
                    foreach (DataRow row in serverPropertiesDataTable.Rows)
                    {
                        try
                        {
                            QlmServerProperty property = new();

                            property.Category = Convert.ToString(row["Category"]);
                            property.Name = Convert.ToString(row["Property"]);

                            property.Data = Convert.ToString(row["Value"]);
                            property.Type = Convert.ToString(row["Type"]);

                            ServerProperties.Add(property);
                        }
                        catch (Exception ex)
                        {
                            errorMessage = string.Format("{0}{1}", errorMessage, ex.ToString());
                        }
                    }
                }

                result = true;
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("{0}{1}", errorMessage, ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Skips the insert when the event type's bits are not all in the mask: with level 3 and a
        /// type valued 4, 3 &amp; 4 is 0. Rows use local time and an HTML-decoded message. Every
        /// failure is swallowed, so logging never throws into the calling method.
        /// </summary>
        private void LogEvent(string source, int eventCode, QlmApp.EventType eventType, string caller, string callingUser, string message)
        {
            EventLogTableAdapter ta;

            try
            {
                int eventTypeValue = (int)eventType;
                if ((m_loggingLevel & eventTypeValue) == eventTypeValue)
                {
                    ta = new();

                    if (m_qlmContext != null &&
                        !string.IsNullOrEmpty(m_qlmContext.ConnectionString))
                    {
                        ta.Connection.ConnectionString = m_qlmContext.ConnectionString;
                    }
                    ta.Insert(
                        source,
                        eventCode,
                        (short)eventType,
                        DateTime.Now,
                        caller,
                        callingUser,
                        HttpUtility.HtmlDecode(message));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns empty for a null context or a missing remote address. The connection feature is
        /// tried only when the address text is empty, and that fallback yields null when the
        /// feature is absent.
        /// </summary>
        private string GetClientInfostring(HttpContext context)
        {
            string clientInfo = string.Empty;

            if (context is not null &&
                context.Connection is not null &&
                context.Connection.RemoteIpAddress is not null)
            {
                clientInfo = context.Connection.RemoteIpAddress.ToString();

                if (string.IsNullOrEmpty(clientInfo))
                {
                    try
                    {
                        IHttpConnectionFeature connectionFeature = context.Features.Get<IHttpConnectionFeature>();
                        clientInfo = connectionFeature == null ? null : Convert.ToString(connectionFeature.RemoteIpAddress);
                    }
                    catch
                    {
                    }
                }
            }

            return clientInfo;
        }

        /// <summary>
        /// Updates an existing row only; names not found in ServerProperties return false without
        /// inserting. Any exception returns false with its message in errorMessage.
        /// </summary>
        public bool SetServerProperty(string category, string name, string value, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;

            try
            {
                // The list is loaded only when empty, so after the first load, database changes
                // made elsewhere are not seen by FindPropery here.
                if (ServerProperties.Count == 0)
                {
                    if (!LoadFromDb(out errorMessage))
                        return false;
                }


                QlmServerProperty serverProperty = FindPropery(category, name);
                if (serverProperty != null)
                {
                    ServerPropertiesTableAdapter ta = new();

                    if (m_qlmContext != null &&
                        !string.IsNullOrEmpty(m_qlmContext.ConnectionString))
                    {
                        ta.Connection.ConnectionString = m_qlmContext.ConnectionString;
                    }

                    // Quotes are doubled before encryption, so the text written and later compared
                    // is the quote-doubled form, encrypted when the name or type marks it as a
                    // password.
                    string valueTemp = EncryptProperty(name, value.Replace("'", "''"), serverProperty.Type, m_encKey);

                    int num = 0;
                    // The stored value is read before the update so the audit check below can
                    // compare old and new text.
                    string prevValue = GetValueOfServerProperty(ta, category, name);
                    if (!string.IsNullOrEmpty(category))
                    {
                        num = ta.UpdateQueryByPropertyAndCategory(valueTemp, name, category);
                    }
                    else
                    {
                        num = ta.UpdateQueryByProperty(valueTemp, name);
                    }

                    // An audit entry is written only when at least one row changed and the stored
                    // text differs; for password properties the message carries only the name, not
                    // the values.
                    if (num > 0 && prevValue.CompareTo(valueTemp) != 0)
                    {
                        string message = string.Empty;
                        if (QlmServerPropertyMgr.IsPasswordProperty(name, serverProperty.Type))
                            message = string.Format(ResourceStrings.GetMessage(64534), name);
                        else
                            message = string.Format(ResourceStrings.GetMessage(64707), name, Convert.ToString(prevValue), valueTemp);

                        WriteAuditTrail(message, m_appName,
                            QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Property_Modified);
                    }

                    result = num > 0;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Static form that goes through the license's server exchange instead of the local table
        /// adapter, with no category filter.
        /// </summary>
        public static bool SetServerProperty(QlmLicense license, string property, object value, out string errorMessage)
        {
            return SetServerProperty(license, string.Empty, property, value, out errorMessage);
        }

        /// <summary>
        /// Fills xml and response through results, verifies the response, then parses xml into a
        /// DataSet. The first table's rows are returned, or null when verification fails, the table
        /// is empty or an exception is logged.
        /// </summary>
        public static DataRowCollection GetServerProperties(QlmLicense license, string filter)
        {
            try
            {
                string xml = string.Empty;
                string response = string.Empty;
                ILicenseInfo licInfo = LicenseInfoFactory.CreateLicenseInfo();
                string errorMessage = string.Empty;

                results(license, string.Empty, filter, ref xml, ref response);
                if (VerifyResults(license, response, out licInfo, out errorMessage))
                {
                    DataSet ds = myXmlReadSchema(xml);
                    if (ds != null &&
                        ds.Tables[0].Rows.Count > 0)
                        return ds.Tables[0].Rows;
                }
            }
            catch (Exception ex)
            {
                LogException(IsUtils.IsApp.m_evtLog, ex, ResourceStrings.GetMessage(65051), 90, ResourceStrings.GetMessage(65071));
            }

            return null;
        }

        /// <summary>
        /// Fetches the full property set, sets the value column on the first row whose name
        /// matches, and on its category when one is given (case-sensitive), then sends the whole
        /// set back through SetServerProperties. When nothing matches, the unchanged set is still
        /// sent. Each earlier failure stage sets its own errorMessage and returns false.
        /// </summary>
        public static bool SetServerProperty(QlmLicense license, string category, string property, object value, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;

            string xml = string.Empty;
            ILicenseInfo licInfo = LicenseInfoFactory.CreateLicenseInfo();
            string response = null;

            results(license, string.Empty, string.Empty, ref xml, ref response);

            bool success = VerifyResults(license, response, out licInfo);

            if (success)
            {
                DataSet ds = myXmlReadSchema(xml);
                if (ds != null)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        DataRowCollection rows = ds.Tables[0].Rows;
                        if (rows != null)
                        {
                            foreach (DataRow row in rows)
                            {
                                string name = Convert.ToString(row[ResourceStrings.GetMessage(65228)]);
                                if (!string.IsNullOrEmpty(category))
                                {
                                    string categoryDb = Convert.ToString(row[ResourceStrings.GetMessage(58606)]);
                                    if (category != categoryDb)
                                        continue;
                                }

                                if (property == name)
                                {
                                    // Writes the matched property name to the console.
                                    Console.WriteLine(property);
                                    row[ResourceStrings.GetMessage(58686)] = value;

                                    break;
                                }
                            }
                        }

                        string resultsXml = myWriteToString(ds);
                        result = SetServerProperties(
                            license, string.Empty, resultsXml, out errorMessage);
                    }
                    else
                    {
                        errorMessage = ResourceStrings.GetMessage(58695);
                    }
                }
                else
                {
                    errorMessage = ResourceStrings.GetMessage(58744);
                }
            }
            else
            {
                errorMessage = ResourceStrings.GetMessage(58786);
            }

            return result;
        }

        /// <summary>
        /// Builds one element holding one argument per row, named from a column with a
        /// resource-string substitution applied and valued from another column. Rows whose
        /// conversion throws are skipped silently.
        /// </summary>
        private static string myWriteToString(DataSet ds)
        {
            DataRowCollection rows = ds.Tables[0].Rows;
            IsXmlArgument xmlArgument = new();

            if (rows != null)
            {
                xmlArgument.BeginElement(ResourceStrings.GetMessage(59074));
                foreach (DataRow row in rows)
                {
                    try
                    {
                        string value = Convert.ToString(row[ResourceStrings.GetMessage(59091)]);
                        string name = Convert.ToString(row[ResourceStrings.GetMessage(57782)]);
                        name = name.Replace(ResourceStrings.GetMessage(57746), ResourceStrings.GetMessage(57789));
                        xmlArgument.AddArgument(name, value);
                    }
                    catch
                    {
                    }
                }
                xmlArgument.EndElement();
            }

            return xmlArgument.ToString();
        }

        /// <summary>
        /// Passes an empty second argument and discards the out value returned with the result.
        /// </summary>
        public static string GetServerProperty(
            QlmLicense license, string category, string property)
        {
            string properties = string.Empty;
            return GetServerProperty(license, string.Empty, category, property, out properties);
        }

        /// <summary>
        /// Discards the error message from the four-argument overload and returns only the
        /// verification flag.
        /// </summary>
        public static bool VerifyResults(
            QlmLicense license, string response, out ILicenseInfo li)
        {
            li = LicenseInfoFactory.CreateLicenseInfo();
            string errorMessage = string.Empty;
            return VerifyResults(license, response, out li, out errorMessage);
        }

        /// <summary>
        /// The identifier's enum name, with underscores turned to dots (Server_Property_Modified
        /// becomes Server.Property.Modified), is passed alongside its integer value. Any failure,
        /// including a missing audit trail manager, is logged with code 9930 and not rethrown.
        /// </summary>
        internal void WriteAuditTrail(string inActor, string inActingObject,
            QlmAuditTrailMgr.EAuditTrailIdentifier inAuditTrailId)
        {
            try
            {
                string strTmp = inAuditTrailId.ToString().Replace('_', '.');
                m_auditTrailMgr.AddEntry((int)inAuditTrailId, strTmp,
                    inActor, inActingObject);
            }
            catch (Exception ex)
            {
                LogEvent(ResourceStrings.GetMessage(57996), 9930, QlmApp.EventType.Error, "GetServerProperty", string.Empty,
                    ex.ToString());
            }
        }

        /// <summary>
        /// Returns the first matching row's Value as a string, or empty when no row matches. The
        /// name is passed as given, without the HTML decoding or quote doubling used elsewhere.
        /// </summary>
        public static string GetValueOfServerProperty(
                ServerPropertiesTableAdapter ta, string category, string name)
        {
            object val = null;

            ServerPropertiesDataTable dt;
            if (!string.IsNullOrEmpty(category))
            {
                dt = ta.GetDataByCategoryAndProperty(name, category);
            }
            else
            {
                dt = ta.GetDataByProperty(name);
            }
            if (dt.Rows.Count > 0)
                val = ((ServerPropertiesRow)dt.Rows[0]).Value;
            if (val != null)
                return Convert.ToString(val);
            else
                return string.Empty;
        }

        #endregion Public Static Methods

        #endregion Methods

        #region Properties

        /// <summary>
        /// Assigning null makes LoadXml and LoadFromDb throw to their caller, since their Clear
        /// call runs outside the try.
        /// </summary>
        public List<QlmServerProperty> ServerProperties
        {
            get { return m_serverProperties; }
            set { m_serverProperties = value; }
        }

        /// <summary>
        /// Changes take effect in LogEvent immediately but not in an audit trail manager that
        /// already exists.
        /// </summary>
        public int LoggingLevel
        {
            get { return m_loggingLevel; }
            set { m_loggingLevel = value; }
        }

        #endregion Properties

        #region Private Static Data Members

        /// <summary>
        /// Property names always treated as passwords, compared ignoring case by IsPasswordProperty
        /// and IsNonRetrievablePasswordProperty; it holds one entry.
        /// </summary>
        private static string[] s_passwordTypes =
            {
                    ResourceStrings.GetMessage(58039)
            };

        #endregion Private Static Data Members
    }
}
