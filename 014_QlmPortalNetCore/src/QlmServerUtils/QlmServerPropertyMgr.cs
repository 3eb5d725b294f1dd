/*
 * Reads and writes server configuration properties held in a ServerProperties database table,
 * through three paths: an in-memory ServerPropertiesDataTable cached by InitServerProperties, a
 * fresh database query per call through GetServerPropertyDataRow, and static helpers that go
 * through a QlmLicense object to a remote service. The typed getters (string, bool, int) take a
 * fallback configValue and return it when the row is missing, empty or cannot be converted,
 * logging each outcome through WriteToEventLog, which filters events against a logging-level
 * bitmask. Password-type values are passed through IsLangResource with the key given at
 * construction when written, and through the reverse call when read. SetServerProperty finds a
 * property's type in the m_ServerProperties list, which LoadFromDb or LoadXml fill, then updates
 * the row and adds an audit-trail record if the stored value changed.
 */
using IsEventLog;
using IsShared;
using IsShared.LicAdmin;
using IsShared.VersionInfo;
using IsUtils;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QlmApp;
using QlmLicenseLib;
using QlmServerHelper;
using CalneLio;
using CalneLio.EventLogDsTableAdapters;
using CalneLio.ServerPropertiesDsTableAdapters;
using QlmUtils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;
using static CalneLio.ServerPropertiesDs;

namespace QlmServerUtils
{
    public class QlmServerPropertyMgr
    {
        /// <summary>
        /// Passed as the category argument of every WriteToEventLog call in this class, so each
        /// event row names this class as its source module.
        /// </summary>
        private const string MODULE = "QlmServerPropertyMgr";
        /// <summary>
        /// Bitmask that WriteToEventLog tests before writing each event. Init hands the current int
        /// value to QlmAuditTrailMgr at construction, so setting it later changes this class's
        /// filtering but not the value that manager received.
        /// </summary>
        public int LoggingLevel { get { return m_iLoggingLevel; } set { m_iLoggingLevel = value; } }        
        /// <summary>
        /// Filled by LoadXml or LoadFromDb and searched by FindPropery. SetServerProperty reloads
        /// it from the cached table only when it holds zero entries.
        /// </summary>
        public List<QlmServerProperty> ServerProperties { get { return m_ServerProperties; } set { m_ServerProperties = value; } }
        /// <summary>
        /// Property names treated as passwords whatever their stored type. Both IsPasswordProperty
        /// and IsNonRetrievablePasswordProperty compare against these case-insensitively.
        /// </summary>
        private static string[] m_arrNonRetrievablePasswordProperties = { "LicensePassword" };
        /// <summary>
        /// Cached copy of the whole ServerProperties table. The cached getters load it when it is
        /// null or has no rows. InitServerProperties replaces the reference as a whole rather than
        /// merging rows into it.
        /// </summary>
        public ServerPropertiesDataTable serverPropertiesDataTable;

        /// <summary>
        /// Default mask of four levels. WriteToEventLog writes an event only when every bit of its
        /// EventType value is present in this mask.
        /// </summary>
        private int m_iLoggingLevel = ILoggingLevel.INFO | ILoggingLevel.WARNING | ILoggingLevel.ERROR | ILoggingLevel.SECURITY;
        /// <summary>
        /// Key passed to IsLangResource for password values. It stays empty unless a constructor
        /// that calls Init supplies one.
        /// </summary>
        private string m_strEncKey = string.Empty;

        private QlmContext m_qlmContext;
        /// <summary>
        /// Stored by Init and later passed to WriteAuditTrail in its userIP argument position when
        /// a property change is audited.
        /// </summary>
        private string m_strCallingModule = string.Empty;
        private List<QlmServerProperty> m_ServerProperties = new List<QlmServerProperty>();

        private QlmAuditTrailMgr m_AuditTrailMgr;

        /// <summary>
        /// Stores only the context. Init is not called, so the key stays empty, m_strCallingModule
        /// stays empty and m_AuditTrailMgr is never created.
        /// </summary>
        public QlmServerPropertyMgr (QlmContext qlmContext)
        {
            m_qlmContext = qlmContext;
        }

        /// <summary>
        /// Same as the three-argument constructor with an empty caller.
        /// </summary>
        public QlmServerPropertyMgr (QlmContext qlmContext, string ek) 
        { 
            Init(ek, qlmContext, string.Empty);
        }

        public QlmServerPropertyMgr (QlmContext qlmContext, string ek, string caller)    
        { 
            Init(ek, qlmContext, caller);
        }

        /// <summary>
        /// Common initializations called from all constructors
        /// </summary>
        private void Init (string encKey, QlmContext ctx, string caller)
        {
            // Both keyed constructors route through here, so the key, context, caller and audit
            // manager are always set together.
            m_strEncKey = encKey;

            m_qlmContext = ctx;
            m_strCallingModule = caller;

            // The audit manager is built with the logging mask as it stands at this moment.
            m_AuditTrailMgr = new QlmAuditTrailMgr(ctx, m_iLoggingLevel);
        }

        /// <summary>
        /// Given a property name, encrypt it
        /// </summary>
        /// <param name="property"></param>
        /// <param name="val"></param>
        /// <param name="encKey"></param>
        /// <returns></returns>
        public static string EncryptProperty (string property, string val, string encKey)
        {
            // With an empty type only the names in m_arrNonRetrievablePasswordProperties are
            // transformed. For example, "licensepassword" matches case-insensitively and is
            // transformed, while "SmtpPassword" is returned unchanged because the empty type does
            // not start with "password".
            string propVal = val;

            if (IsPasswordProperty(property, string.Empty))
            {
                propVal = IsLangResource.GetResource(val, encKey, Encoding.UTF8);
            }

            return propVal;
        }

        /// <summary>
        /// Encrypt the property value given the proper type (e.g., 'password')
        /// </summary>
        /// <param name="property">Property name</param>
        /// <param name="val">Property value</param>
        /// <param name="type">Property type</param>
        /// <param name="encKey">Key used to encrypt</param>
        /// <returns></returns>
        public static string EncryptProperty (string property, string val, string type, string encKey)
        {
            // Also transforms any value whose type starts with "password" in any letter case, e.g.
            // "Password" or "PasswordWriteOnly", as well as the listed names. Other values are
            // returned exactly as passed.
            string propVal = val;

            if (IsPasswordProperty(property, type))
            {
                propVal = IsLangResource.GetResource(val, encKey, Encoding.UTF8);
            }

            return propVal;
        }

        /// <summary>
        /// Given a property name, decrypt it
        /// </summary>
        /// <param name="property"></param>
        /// <param name="val"></param>
        /// <param name="encKey"></param>
        /// <returns></returns>
        public static string DecryptProperty (string property, string val, string encKey)
        {
            // Mirror of the three-argument EncryptProperty: with an empty type only the listed
            // names are reversed, and everything else comes back untouched.
            string propVal = val;

            if (IsPasswordProperty(property, string.Empty))
            {
                propVal = DecryptPasswordProperty(property, val, encKey);
            }

            return propVal;
        }

        /// <summary>
        /// Decrypt the property value given the proper type (e.g., 'password');
        /// </summary>
        /// <param name="property">Property name</param>
        /// <param name="type">Property type</param>
        /// <param name="val">Property value</param>
        /// <param name="encKey">Key used to decrypt</param>
        /// <returns></returns>
        public static string DecryptProperty(string property, string type, string val, string encKey)
        {
            // The parameter order here is (property, type, val, encKey), while the matching
            // EncryptProperty takes (property, val, type, encKey). Swapping the two string
            // arguments at a call site compiles but tests the value as the type.
            string propVal = val;

            if (IsPasswordProperty(property, type))
            {
                propVal = DecryptPasswordProperty(property, val, encKey);
            }

            return propVal;
        }

        /// <summary>
        /// Reverses the IsLangResource transform with SetResource. Any exception leaves the input
        /// as the result, so a stored value that cannot be reversed with this key is returned
        /// exactly as stored.
        /// </summary>
        public static string DecryptPasswordProperty (string property, string val, string encKey)
        {
            string decVal = string.Empty;

            try
            {               
                decVal = IsLangResource.SetResource(val, encKey, Encoding.UTF8);
            }
            catch 
            {
                // Fallback on any failure: the caller receives the original stored string instead
                // of an exception.
                decVal = val;
            }
    
            return decVal;
        }

        /// <summary>
        /// Return true if we do not allow a property to be retrievable
        /// </summary>
        public static bool IsNonRetrievablePasswordProperty(string property, string type)
        {
            // An exact, case-insensitive match on "passwordwriteonly" marks the value as not
            // retrievable, whatever the property name is.
            if (type.ToLower() == "passwordwriteonly")
                return true;

            // Otherwise the listed names count as non-retrievable even when their type is not a
            // password type.
            foreach (string prop in m_arrNonRetrievablePasswordProperties)
            {
                if ((String.Compare(property, prop, true) == 0))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// A value is a password when its type starts with "password" (case-insensitive) or its
        /// name is listed. This is true of every type IsNonRetrievablePasswordProperty accepts,
        /// though not every type accepted here is non-retrievable.
        /// </summary>
        public static bool IsPasswordProperty (string property, string type)
        {
            if (type.ToLower().StartsWith("password"))
                return true;

            // Keep for backward compatibility...
            foreach (string prop in m_arrNonRetrievablePasswordProperties)
            {
                if ((String.Compare(property, prop, true) == 0))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// An empty category makes the filter match the name in any category.
        /// </summary>
        public bool ServerPropertyExists (string property)
        {
            return ServerPropertyExists(string.Empty, property);
        }

        public bool ServerPropertyExists (string category, string property)
        {
            // Calls the parameterless InitServerProperties, which always forces a reload. Each
            // existence check therefore queries the database and replaces the cached table, unlike
            // the getters, which reload only when the cache is empty.
            InitServerProperties();

            // First try to find property in the passed dataTable
            if (serverPropertiesDataTable != null && !string.IsNullOrEmpty(property))
            {
                try
                {
                    // Builds a DataTable.Select expression. For property "SmtpServer" and category
                    // "Mail" the filter becomes "PropertyName = 'SmtpServer' AND Category =
                    // 'Mail'". With an empty category the category clause is left off.
                    string filter = string.Format("PropertyName = '{0}'", property);
                    if (!string.IsNullOrEmpty(category))
                    {
                        filter += string.Format(" AND Category = '{0}'", category);
                    }
                    // Select returns DataRow[]. The cast to the typed row array relies on the rows
                    // belonging to the typed ServerPropertiesDataTable.
                    ServerPropertiesRow[] propRow = (ServerPropertiesRow[])serverPropertiesDataTable.Select(filter);

                    if (propRow.Length > 0)
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from building or running the filter is logged, and the method
                    // falls through to return false.
                    WriteToEventLog("DataTable ServerPropertyExists",
                                     6,
                                     EventType.EVENT_ERROR,
                                     MODULE,
                                     "",
                                     ex.Message);
                }
            }
            else
            {
                // Reached when the table is still null after the reload, or when the property name
                // is null or empty.
                WriteToEventLog("DataTable ServerPropertyExists",
                    141,
                    EventType.EVENT_ERROR,
                    MODULE,
                    "",
                    "No property specified.");
            }
            return false;
        }   // ServerPropertyExists        

        /// <summary>
        /// String getter without an HttpContext: the caller passes the user name that goes into the
        /// log entries.
        /// </summary>
        public string GetServerProperty(string callingUser, string category, string property, string configValue)
        {
            return GetServerPropertyEx(callingUser, category, property, configValue);
        }

        public string GetServerProperty (HttpContext context, string category, string property, string configValue)
        {
            // CallingUser supplies the identity name, or the remote IP address when the name is
            // empty, for the log entries.
            string user = CallingUser(context);
            return GetServerPropertyEx(user, category, property, configValue);
        }

        /// <summary>
        /// Return the server property using the DataTable that was previously
        /// loaded (it is loaded when empty);
        /// if the property cannot be found, we return the configValue passed in;        
        /// </summary>
        /// <param name="configValue">Return value in the case there's an error</param>
        /// <returns></returns>
        public string GetServerPropertyEx(string callingUser, string category, string property, string configValue)
        {
            string propType = null;  // to store property type;
            string retValue = configValue;

            // The cache loads only when missing or empty. Once filled, it keeps its rows until
            // InitServerProperties runs again, so a database change made later is not seen here.
            // GetServerPropertyNow reads the database on each call instead.
            if (serverPropertiesDataTable == null || serverPropertiesDataTable.Rows.Count == 0)
                InitServerProperties();

            if (serverPropertiesDataTable != null && !string.IsNullOrEmpty(property))
            {
                try
                {
                    //To handle special cases like "Access token/Refresh Token" where "/" Backslash is not handled properly due to path configuration in the web config.  
                    property = property.Replace("Backslash", "/");

                    string filter = string.Format("PropertyName = '{0}'", property);
                    if(!string.IsNullOrEmpty(category))
                    {
                        filter += string.Format(" AND Category = '{0}'", category);
                    }
                    // A DataTable.Select with the built filter. Any exception in this block is
                    // caught below.
                    ServerPropertiesRow[] propRow = (ServerPropertiesRow[])serverPropertiesDataTable.Select(filter);

                    if (propRow != null && propRow.Length > 0)
                    {
                        // Only the first matching row is used. With an empty category and the same
                        // name present in two categories, which value is returned depends on row
                        // order in the table.
                        retValue = propRow[0].PropertyValue;
                        propType = propRow[0].PropertyType;

                        // Password rows are reversed with the instance key and never written to
                        // the log. Non-password values are logged together with their names at
                        // info level.
                        if (IsPasswordProperty(property, propType))
                        {
                            retValue = DecryptPasswordProperty(property, retValue, m_strEncKey);                          
                        }
                        else
                        {
                            WriteToEventLog("DataTable GetServerProperty",
                                            271,
                                            EventType.EVENT_INFO,
                                            MODULE,
                                            callingUser,
                                            string.Format("Property '{1}' value <{0}>", retValue, property));
                        }

                        // A null or empty stored value counts as missing and returns configValue,
                        // so a property deliberately stored as an empty string still reads as the
                        // caller's default. Non-empty values are trimmed.
                        if (!string.IsNullOrEmpty(retValue))
                            retValue = retValue.Trim();
                        else
                            retValue = configValue;                   
                    }
                    else
                    {
                        // Not found is logged at the detailed level, which the default mask may
                        // filter out.
                        WriteToEventLog("DataTable GetServerProperty",
                                        148,
                                        EventType.EVENT_DETAILED,
                                        MODULE,
                                        callingUser,
                                        string.Format("Property '{0}' not found using filter <{1}>", property, filter));
                    }
                } catch (System.Exception)
                {
                    // Exceptions from filtering or reading the row end here. retValue keeps what
                    // it held at the throw, normally configValue.
                    WriteToEventLog("DataTable GetServerProperty",
                                    25,
                                    EventType.EVENT_ERROR,
                                    MODULE,
                                    callingUser,
                                    string.Format("Property '{0}' not found in category '{1}'", property, category));
                }
            }
            else
            {
                // Reached when the table is null even after the reload, or when the property name
                // is null or empty.
                WriteToEventLog("DataTable GetServerProperty",
                              23,
                              EventType.EVENT_ERROR,
                              MODULE,
                              callingUser,
                              "DataTable is not initialized.");
            }

            return retValue;
        }   // GetServerPropertyEx

        public bool GetServerProperty(HttpContext context, string category, string property, bool configValue)
        {
            string user = CallingUser(context);
            return GetServerProperty(user, category, property, configValue);
        }

        /// <summary>
        /// Return the server property using the dataTable that was previously
        /// loaded (it is loaded when empty);
        /// if the property cannot be found, we return the configValue passed in;
        /// </summary>
        /// <param name="callingUser"></param>
        /// <param name="property">Property name to retrieve from the database</param>
        /// <param name="configValue">Return value in the case there's an error</param>
        /// <returns></returns>
        public bool GetServerProperty(string callingUser, string category, string property, bool configValue)
        {
            // Unlike the string version, this does not check for an empty property name and does
            // not replace "Backslash". A null name throws on Trim inside the try and ends in the
            // catch, returning configValue.
            bool retValue = configValue;

            if (serverPropertiesDataTable == null || serverPropertiesDataTable.Rows.Count == 0)
                InitServerProperties();

            if (serverPropertiesDataTable != null)
            {
                try
                {
                    // Both name and category are trimmed before going into the filter. For
                    // example, " AllowGuests " looks up "AllowGuests".
                    string filter = string.Format("PropertyName = '{0}'", property.Trim());
                    if (!string.IsNullOrEmpty(category))
                    {
                        filter += string.Format(" AND Category = '{0}'", category.Trim());
                    }
                    ServerPropertiesRow[] propRow = (ServerPropertiesRow[])serverPropertiesDataTable.Select(filter);

                    if (propRow.Length > 0)
                    {
                        // Convert.ToBoolean accepts "True" or "False" in any case, with
                        // surrounding whitespace. Text such as "1" or "yes" throws
                        // FormatException, which the catch below turns into a logged error and a
                        // return of configValue.
                        retValue = Convert.ToBoolean(propRow[0].PropertyValue);

                        WriteToEventLog("DataTable GetServerProperty",
                                        27,
                                        EventType.EVENT_INFO,
                                        MODULE,
                                        callingUser,
                                        string.Format("Property '{1}' value <{0}>", retValue, property));
                    }
                    else
                    {
                        // A missing property is logged at the detailed level and returns
                        // configValue.
                        WriteToEventLog("DataTable GetServerProperty",
                                        31,
                                        EventType.EVENT_DETAILED,
                                        MODULE,
                                        callingUser,
                                        string.Format("Property '{0}' not found using filter <{1}>", property, filter));
                    }
                }
                catch (System.Exception ex)
                {
                    WriteToEventLog("DataTable GetServerProperty",
                                    32,
                                    EventType.EVENT_ERROR,
                                    MODULE,
                                    callingUser,
                                    ex.Message);
                }
            }
            else
            {
                WriteToEventLog("DataTable GetServerProperty",
                              33,
                              EventType.EVENT_ERROR,
                              MODULE,
                              callingUser,
                              "DataTable is not initialized.");
            }

            return retValue;
        }   // GetServerProperty

        public int GetServerProperty (HttpContext context, string category, string property, int configValue)
        {
            string user = CallingUser(context);
            return GetServerProperty(user, category, property, configValue);
        }

        /// <summary>
        /// Return the server property using the server property dataTable that was previously
        /// loaded (it is loaded when empty);
        /// if the property cannot be found, we return the configValue passed in;
        /// </summary>
        /// <param name="property"></param>
        /// <param name="configValue"></param>
        /// <returns></returns>
        public int GetServerProperty(string callingUser, string category, string property, int configValue)
        {
            // Same lookup as the bool version. The cache loads when empty, names are trimmed, and
            // the first matching row wins.
            int retValue = configValue;

            if (serverPropertiesDataTable == null || serverPropertiesDataTable.Rows.Count == 0)
                InitServerProperties();

            if (serverPropertiesDataTable != null)
            {
                try
                {
                    string filter = string.Format("PropertyName = '{0}'", property.Trim());
                    if (!string.IsNullOrEmpty(category))
                    {
                        filter += string.Format(" AND Category = '{0}'", category.Trim());
                    }
                    ServerPropertiesRow[] propRow = (ServerPropertiesRow[])serverPropertiesDataTable.Select(filter);

                    if (propRow.Length > 0)
                    {
                        // Convert.ToInt32 parses with the current culture. "42" gives 42, while
                        // "4.2" or "abc" throws FormatException and "99999999999" throws
                        // OverflowException. Both are caught below, and configValue is returned.
                        retValue = Convert.ToInt32(propRow[0].PropertyValue);

                        WriteToEventLog("DataTable GetServerProperty",
                                        34,
                                        EventType.EVENT_INFO,
                                        MODULE,
                                        callingUser,
                                        string.Format("Property '{0}' value <{1}>", property, retValue));
                    }
                    else
                    {
                        // Unlike the bool version, a missing int property is logged as an error
                        // rather than at the detailed level.
                        WriteToEventLog("DataTable GetServerProperty",
                                        21,
                                        EventType.EVENT_ERROR,
                                        MODULE,
                                        callingUser,
                                        string.Format("Property '{0}' not found using filter <{1}>", property, filter));
                    }
                }
                catch (System.Exception ex)
                {
                    WriteToEventLog("DataTable GetServerProperty",
                                    35,
                                    EventType.EVENT_ERROR,
                                    MODULE,
                                    callingUser,
                                    ex.Message);
                }
            }
            else
            {
                WriteToEventLog("DataTable GetServerProperty",
                              43,
                              EventType.EVENT_ERROR,
                              MODULE,
                              callingUser,
                              "DataTable is not initialized.");
            }

            return retValue;
        }   // GetServerProperty

        /// <summary>
        /// Private convenience overload that resolves the calling user from the request before the
        /// database lookup.
        /// </summary>
        private ServerPropertiesRow GetServerPropertyDataRow(HttpContext context, string category, string property)
        {
            string user = CallingUser(context);
            return GetServerPropertyDataRow(user, category, property);
        }

        /// <summary>
        /// Return the server property from the database;
        /// </summary>
        /// <param name="callingUser"></param>
        /// <param name="property">Property name to retrieve from the database</param>
        /// <returns></returns>
        private ServerPropertiesRow? GetServerPropertyDataRow(string callingUser, string category, string property)
        {
            // Queries the database directly with a new adapter on each call and never touches the
            // cached table. A null or empty name returns null without logging anything.
            if (!string.IsNullOrEmpty(property))
            {           
                try
                {
                    // Same Backslash-to-"/" substitution as GetServerPropertyEx, applied after
                    // trimming the name.
                    property = property.Trim().Replace("Backslash", "/");  // To deal with properties wiht a '/' in the name
                    ServerPropertiesTableAdapter adapter = new ServerPropertiesTableAdapter();

                    // The adapter's connection string is replaced only when the context has a
                    // non-empty one. Otherwise the adapter keeps whatever connection it was built
                    // with.
                    if (m_qlmContext != null && !string.IsNullOrEmpty(m_qlmContext.ConnectionString))
                        adapter.Connection.ConnectionString = m_qlmContext.ConnectionString;

                    // This empty table is immediately replaced by the table the adapter query
                    // returns.
                    ServerPropertiesDataTable tbl = new ServerPropertiesDataTable();
                    // Without a category, the adapter's GetValue query gets only the name. With
                    // one, GetValueEx also gets the trimmed category.
                    if (string.IsNullOrEmpty(category)) {
                        tbl = adapter.GetValue(property);
                    }                       
                    else {
                        tbl = adapter.GetValueEx(property, category.Trim());
                    }

                    DataRowCollection coll = tbl.Rows;
                    if (coll != null && coll.Count > 0)
                    {
                        // The first returned row is used when several rows come back.
                        return (ServerPropertiesRow)coll[0];
                    }
                }
                catch (System.Exception)
                {
                    // A database failure is logged and returns null, the same result as a missing
                    // row, so callers cannot tell the two apart.
                    WriteToEventLog("DataBase GetServerProperty",
                                    252,
                                    EventType.EVENT_ERROR,
                                    MODULE,
                                    callingUser,
                                    string.Format("Property '{0}' not found in category '{1}'", property, category));
                }
            }
            return null;
        }

        public string GetServerPropertyNow (HttpContext context, string category, string property, string configValue)
        {
            string user = CallingUser(context);
            return GetServerPropertyNow(user, category, property, configValue);
        }

        /// <summary>
        /// Always get the server property directly from the database
        /// </summary>
        /// <param name="callingUser"></param>
        /// <param name="property"></param>        
        /// <param name="configValue"></param>
        /// <returns></returns>
        public string GetServerPropertyNow(string callingUser, string category, string property, string configValue)
        {
            // String variant of the direct database read. It decrypts, trims and falls back
            // exactly as GetServerPropertyEx does, but reads a fresh row.
            string propType = null;  // to store property type;
            string retValue = configValue;

            // Reloads the cached table when it is empty, even though the lookup below goes to the
            // database. As a result, calling this also fills serverPropertiesDataTable.
            if (serverPropertiesDataTable == null || serverPropertiesDataTable.Rows.Count == 0)
                InitServerProperties();

            if (!string.IsNullOrEmpty(property))
            {
                try
                {
                    // Returns null both when the row is missing and when the query fails. The else
                    // branch below handles both cases.
                    ServerPropertiesRow? propRow = GetServerPropertyDataRow(callingUser, category, property);

                    if (propRow != null)
                    {
                        retValue = propRow.PropertyValue;
                        propType = propRow.PropertyType;

                        if (IsPasswordProperty(property, propType))
                        {
                            retValue = DecryptPasswordProperty(property, retValue, m_strEncKey);

                        } else
                        {
                            // Only non-password values reach this log entry. It records the value
                            // and the property name at info level.
                            WriteToEventLog("DataBase GetServerProperty Now",
                                    438,
                                    EventType.EVENT_INFO,
                                    MODULE,
                                    callingUser,
                                    string.Format("Sensitive property <{0}> has a proeprty type '{1}', not 'Password'", retValue, property));
                        }

                        // As in the cached read, an empty stored value gives configValue, and
                        // anything else is trimmed.
                        if (!string.IsNullOrEmpty(retValue))
                            retValue = retValue.Trim();
                        else
                            retValue = configValue;
                    }
                    else
                    {
                        WriteToEventLog("DataBase GetServerProperty",
                                        175,
                                        EventType.EVENT_INFO,
                                        MODULE,
                                        callingUser,
                                        string.Format("Property '{0}' not found", property));
                    }
                } catch (System.Exception)
                {
                    WriteToEventLog("DataBase GetServerProperty",
                                    252,
                                    EventType.EVENT_ERROR,
                                    MODULE,
                                    callingUser,
                                    string.Format("Property '{0}' not found in category '{1}'", property, category));
                }
            }
            else
            {
                // Reached only when the property name is null or empty. The database was never
                // queried in this case.
                WriteToEventLog("DataBase GetServerProperty",
                              13,
                              EventType.EVENT_INFO,
                              MODULE,
                              callingUser,
                              "DataBase is not initialized.");
            }

            return retValue;
        }   // GetServerPropertyNow

        public bool GetServerPropertyNow (HttpContext context, string category, string property, bool configValue)
        {
            string user = CallingUser(context);
            return GetServerPropertyNow(user, category, property, configValue);
        }

        /// <summary>
        /// Always get the server property directly from the database
        /// </summary>
        /// <param name="callingUser"></param>
        /// <param name="property"></param>        
        /// <param name="configValue"></param>
        /// <returns></returns>
        public bool GetServerPropertyNow(string callingUser, string category, string property, bool configValue)
        {
            // Bool variant of the direct read. It does not load or read the cached table at all.
            bool retValue = configValue;

            if (!string.IsNullOrEmpty(property))
            {
                try
                {
                    ServerPropertiesRow? propRow = GetServerPropertyDataRow(callingUser, category, property);

                    if (propRow != null)
                    {
                        // Text other than "true" or "false" throws here and is caught below, so
                        // configValue is returned.
                        retValue = Convert.ToBoolean(propRow.PropertyValue);                        
                    }                        
                    else {
                        WriteToEventLog("GetServerPropertyNow",
                                      28,
                                      EventType.EVENT_ERROR,
                                      MODULE,
                                      callingUser,
                                      "Property <" + property + "> not found in category <" + category);

                        // After a miss, these checks log whether the lookup ran without a context
                        // or without a connection string, in which case the adapter used its
                        // built-in connection.
                        if (m_qlmContext == null)
                        {
                            WriteToEventLog("GetServerPropertyNow",
                                      188,
                                      EventType.EVENT_ERROR,
                                      MODULE,
                                      callingUser,
                                      "QlmContext not initialized when called");
                        }
                        else 
                            if (string.IsNullOrEmpty(m_qlmContext.ConnectionString))
                            {
                                WriteToEventLog("GetServerPropertyNow",
                                      550,
                                      EventType.EVENT_ERROR,
                                      MODULE,
                                      callingUser,
                                      "QlmContext initialized without a connection string");
                            }
                    }
                }
                catch (System.Exception)
                {
                    WriteToEventLog("DataBase GetServerProperty",
                                    30,
                                    EventType.EVENT_ERROR,
                                    MODULE,
                                    callingUser,
                                    string.Format("Property <{0}> Category <{1}> not found", property, category));
                }
            }
            else
            {
                WriteToEventLog("DataBase GetServerProperty",
                              38,
                              EventType.EVENT_ERROR,
                              MODULE,
                              callingUser,
                              "DataBase is not initialized.");
            }

            return retValue;
        }   // GetServerPropertyNow

        public int GetServerPropertyNow(HttpContext context, string category, string property, int configValue)
        {
            string user = CallingUser(context);
            return GetServerPropertyNow(user, category, property, configValue);
        }

        /// <summary>
        /// Always get the server property directly from the database
        /// </summary>
        /// <param name="callingUser"></param>
        /// <param name="property"></param>        
        /// <param name="configValue"></param>
        /// <returns></returns>
        public int GetServerPropertyNow(string callingUser, string category, string property, int configValue)
        {
            // Int variant of the direct read. A missing row or a failed conversion both return
            // configValue.
            int retValue = configValue;

            if (!string.IsNullOrEmpty(property))
            {
                try
                {
                    ServerPropertiesRow? propRow = GetServerPropertyDataRow(callingUser, category, property);

                    if (propRow != null)
                    {
                        // Same parsing rules as the cached int getter. Out-of-range or non-numeric
                        // text throws and is caught below.
                        retValue = Convert.ToInt32(propRow.PropertyValue);
                    }
                    else
                    { 
                        WriteToEventLog("DataBase GetServerProperty",
                                        44,
                                        EventType.EVENT_ERROR,
                                        MODULE,
                                        callingUser,
                                        string.Format("Property '{0}' not found", property));
                    }
                }
                catch (System.Exception)
                {
                    WriteToEventLog("DataBase GetServerProperty",
                                    49,
                                    EventType.EVENT_ERROR,
                                    MODULE,
                                    callingUser,
                                    string.Format("Property <{0}> Category <{1}> not found", property, category));
                }
            }
            else
            {
                // Reached only for a null or empty property name.
                WriteToEventLog("DataBase GetServerProperty",
                              641,
                              EventType.EVENT_ERROR,
                              MODULE,
                              callingUser,
                              "DataBase is not initialized.");
            }

            return retValue;
        }   // GetServerPropertyNow

        public void InitServerProperties()
        {
            // Always forces a reload and discards the status message, so callers of this overload
            // cannot see why a load failed.
            string statusMessage = string.Empty;
            InitServerProperties(true, out statusMessage);
        }   // InitServerProperties               

        /// <summary>
        /// 1/ Get server properties from central database
        /// 2/ Place them into an local dataTable
        /// </summary>
        /// <returns></returns>
        public bool InitServerProperties(bool forceRefresh, out string statusMessage)
        {
            bool success = true;
            statusMessage = string.Empty;

            // With forceRefresh false nothing is loaded and true is returned, so success here does
            // not mean the table exists.
            if (forceRefresh)
            {
                try
                {
                    // A new adapter per load. The context's connection string is applied only when
                    // present.
                    ServerPropertiesTableAdapter adapter = new ServerPropertiesTableAdapter();
                    if (m_qlmContext != null)
                    {
                        if (!string.IsNullOrEmpty(m_qlmContext.ConnectionString))
                            adapter.Connection.ConnectionString = m_qlmContext.ConnectionString;
                    }

                    // The whole table is replaced. If GetData throws, the assignment never
                    // happens, and any previously cached table stays in place.
                    serverPropertiesDataTable = adapter.GetData();

                    WriteToEventLog("Init Server Properties",
                        12,
                        EventType.EVENT_INFO,
                        MODULE,
                        string.Empty,
                        string.Format("No. of initialized server properties {0}.", serverPropertiesDataTable.Rows.Count));
                }
                catch (System.Exception exc)
                {
                    // The exception text is returned to the caller. The stack trace goes to a
                    // second log event after success is cleared.
                    statusMessage = exc.Message;

                    WriteToEventLog("Init Server Properties",
                        41,
                        EventType.EVENT_ERROR,
                        MODULE,
                        string.Empty,
                        exc.Message);

                    success = false;

                    WriteToEventLog("Init Server Properties",
                        42,
                        EventType.EVENT_ERROR,
                        MODULE,
                        string.Empty,
                        exc.StackTrace);
                }
            }

            return success;
        }   // InitServerProperties               

        /// <summary>
        /// 1/ Get server properties from an XML file
        /// 2/ Place them into an internal collection
        /// </summary>
        /// <returns></returns>
        public bool LoadXml(string xmlContent, out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;

            // Any earlier contents are discarded first. A document that fails to parse therefore
            // leaves the list empty rather than holding the previous properties.
            m_ServerProperties.Clear();

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver=null; // Prevents XML External Entity Injection: the XmlDocument will not resolve entities
                doc.LoadXml(xmlContent);

                // Each node selected by QlmServerProperties.XMLPATH_TOP that has attributes
                // becomes one property. Absent attributes default to an empty string.
                XmlNodeList serverPropertiesNodes = doc.SelectNodes(QlmServerProperties.XMLPATH_TOP);
                foreach (XmlNode node in serverPropertiesNodes)
                {
                    try
                    {
                        if (node.Attributes != null)
                        {
                            QlmServerProperty prop = new QlmServerProperty();
                            prop.Value = IsUtils.IsXmlUtils.GetStringAttribute(node, QlmServerProperty.ATTR_VALUE, "");
                            prop.Type = IsUtils.IsXmlUtils.GetStringAttribute(node, QlmServerProperty.ATTR_TYPE, "");
                            prop.Name = IsUtils.IsXmlUtils.GetStringAttribute(node, QlmServerProperty.ATTR_NAME, "");
                            prop.Category = IsUtils.IsXmlUtils.GetStringAttribute(node, QlmServerProperty.ATTR_CATEGORY, "");
                            m_ServerProperties.Add(prop);
                        }
                    }
                    catch (Exception exc)
                    {
                        // A failing node only appends its message. The loop continues with the
                        // next node, and the messages are joined without a separator.
                        errorMessage += exc.Message;
                    }
                }
                // True even when some nodes failed, so callers must also check errorMessage to see
                // partial failures.
                success = true;
            }
            catch (Exception e)
            {
                errorMessage += e.Message;
            }
            return success;
        }   // LoadXml               

        /// <summary>
        /// Searches across all categories, because the empty category matches any.
        /// </summary>
        public QlmServerProperty FindPropery (string name)
        {
            return FindPropery(string.Empty, name);
        }

        public QlmServerProperty FindPropery(string category, string name)
        {
            QlmServerProperty prop = null;

            // Linear scan that returns the first match, or null. Name and category compare
            // case-insensitively, so category "" with name "smtpserver" finds "SmtpServer" in
            // category "Mail".
            foreach (QlmServerProperty property in m_ServerProperties)
            {                
                if (string.IsNullOrEmpty(category) || (String.Compare(property.Category, category, true) == 0))
                {
                    if ((String.Compare(property.Name, name, true) == 0))
                    {
                        prop = property;
                        break;
                    }
                }
            }

            return prop;
        }

        /// <summary>
        /// 1/ Get server properties from the config database
        /// 2/ Place them into an internal collection
        /// </summary>
        /// <returns></returns>
        public bool LoadFromDb(out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;

            // Cleared before loading, so a failed load leaves the list empty.
            m_ServerProperties.Clear();

            try
            {
                // Loads only when the table is null. A non-null but empty table is not reloaded
                // here, unlike in the cached getters.
                if (serverPropertiesDataTable == null)
                    InitServerProperties();

                if (serverPropertiesDataTable != null)
                {
                    // Each row's four columns are copied as strings. DBNull.ToString() yields an
                    // empty string, so null columns become "".
                    foreach (DataRow row in serverPropertiesDataTable.Rows)
                    {
                        try { 
                            QlmServerProperty property = new QlmServerProperty();

                            property.Category = row["Category"].ToString();
                            property.Name = row["PropertyName"].ToString();
                            property.Type = row["PropertyType"].ToString();
                            property.Value = row["PropertyValue"].ToString();

                            m_ServerProperties.Add(property);
                        }
                        catch (System.Exception exc)
                        {
                            // A failing row only appends its message, and the remaining rows are
                            // still copied.
                            errorMessage += exc.Message;
                        }
                    }
                }
                // Success is set even if the table stayed null, in which case the list is simply
                // left empty.
                success = true;
            }
            catch (Exception exc)
            {
                errorMessage += exc.Message;
            }

            return success;
        }   // LoadFromDb               

        /// <summary>
        /// Writes one row through a new EventLogTableAdapter on each call. Every exception is
        /// swallowed, so a logging failure never reaches the getter or setter that called it.
        /// </summary>
        private void WriteToEventLog(string source, int eventID, EventType eventType, string category, string user, string details)
        {
            try
            {
                int curEventType = (int)eventType;
                EventLogTableAdapter adapter = new EventLogTableAdapter();

                if (m_qlmContext != null)
                {
                    if (!string.IsNullOrEmpty(m_qlmContext.ConnectionString))
                    {
                        adapter.Connection.ConnectionString = m_qlmContext.ConnectionString;
                    }
                }

                // The check passes only when every bit of the event type is present in the mask.
                // An event type whose bits are only partly present is dropped.
                if ((m_iLoggingLevel & curEventType) == curEventType)
                {
                    // Stored with a UTC timestamp and the details trimmed. The EventType is passed
                    // both as the event id column's neighbour value and cast to short.
                    adapter.AddEvent(source, 
                                    eventID,
                                    (short)eventType,
                                    DateTime.UtcNow,
                                    category,
                                    user,
                                    details.Trim());
                }
            } catch
            {
            }
        }

        /// <summary>
        /// Returns the authenticated identity name. If that is null or empty, it falls back to the
        /// connection's remote IP address. With no context or no user, the result is an empty
        /// string.
        /// </summary>
        private string CallingUser (HttpContext context)
        {
            string callingUser = string.Empty;

            if (context != null)
            {
                if (context.User != null)
                {
                    if (context.User.Identity != null)
                    {
                        callingUser = context.User.Identity.Name;
                        if (string.IsNullOrEmpty (callingUser))
                        {
                            try
                            {
                                // Any failure while reading the connection feature, such as a
                                // missing remote address, is swallowed. callingUser then keeps the
                                // identity name value it already had.
                                var feature = context.Features.Get<IHttpConnectionFeature>();
                                if (feature != null)
                                {
                                    callingUser = feature.RemoteIpAddress.ToString();
                                }
                            }
                            catch
                            {

                            }
                        }
                    }
                }
            }

            return callingUser;
        }

        /// <summary>
        /// Main function to read/set central configuration variables (on a per-server basis)
        /// </summary>
        /// <param name="category"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool SetServerProperty(string category, string name, string value, out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;

            try
            {
                // The list is reloaded from the cached table only when empty. A list filled
                // earlier by LoadXml is searched as it stands.
                if (ServerProperties.Count == 0)
                {
                    if (!LoadFromDb(out errorMessage))
                        return false;
                }

                // Only properties already in the list can be set. An unknown name returns false
                // with an empty errorMessage, and no row is written.
                QlmServerProperty prop = FindPropery(category, name);
                if (prop != null)
                {
                    // The value is transformed when the name is listed or the type found in the
                    // list starts with "password". The list's type, not the database's, decides
                    // this.
                    string propVal = EncryptProperty(name, value, prop.Type, m_strEncKey);

                    ServerPropertiesTableAdapter adapter = new ServerPropertiesTableAdapter();
                    if (m_qlmContext != null)
                    {
                        if (!string.IsNullOrEmpty(m_qlmContext.ConnectionString))
                        {
                            adapter.Connection.ConnectionString = m_qlmContext.ConnectionString;
                        }
                    }

                    int rowsAffected = 0;
                    // Reads the stored value from the database before the update, through the same
                    // adapter and connection, so the audit record compares against the real stored
                    // value rather than the list entry.
                    var oldValue = GetValueOfServerProperty (adapter, category, name);
                    // Without a category, SetValue is given only the new value and the name. With
                    // one, SetValueEx also receives the category.
                    if (string.IsNullOrEmpty(category))
                    {
                        rowsAffected = adapter.SetValue(propVal, name);
                    }
                    else
                    {
                        rowsAffected = adapter.SetValueEx(propVal, name, category);
                    }

                    if (rowsAffected > 0)
                    {
                        // Ordinal, case-sensitive comparison of stored forms. Setting "Timeout"
                        // from "10" to "10" writes no audit record. From "10" to "20" it records
                        // "Modified <Timeout>, old=10 --> new=20".
                        if (String.Compare(oldValue, propVal, false) != 0)
                        {
                            string text = string.Empty;
                            // Password changes are audited by name only, so neither the old nor
                            // the new stored value appears in the audit text.
                            if (QlmServerPropertyMgr.IsPasswordProperty(name, prop.Type))
                            {
                                text = string.Format("Modified <{0}> value", name);
                            } else
                            {
                                text = string.Format("Modified <{0}>, old={1} --> new={2}", name, oldValue.ToString(), propVal);
                            }
                            // m_strCallingModule is what fills the audit record's userIP argument.
                            WriteAuditTrail(text, m_strCallingModule, QlmAuditTrailMgr.EAuditTrailIdentifier.ChangeConfigVariables);
                        }
                    }

                    // Success means the update reported at least one affected row, whether or not
                    // the value changed.
                    success = rowsAffected > 0;
                }
            }
            catch (Exception)
            {
                // This is not an error per se, the caller might be checking if properties exist and this function is declared public;
            }

            return success;
        }   // SetServerProperty

        /// <summary>
        /// Main function to read/set central configuration variables (on a per-server basis), via the QLM Service
        /// </summary>
        /// <param name="value">Dynamic type due to the fact that we serialize via JSON and we don't know what type it really is to begin with, user needs to castAs() when receiving var back.
        /// It can be 'string','int','bool' for now
        /// </param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool SetServerProperty(QlmLicense license, string property, object value, out string errorMessage)
        {
            // Same as the category overload with an empty category, so the first row whose name
            // matches in any category is changed.
            return SetServerProperty(license, string.Empty, property, value, out errorMessage);
        }

        /// <summary>
        /// Asks the service for properties matching the filter and returns the first table's rows.
        /// It returns null on a rejected response, zero rows, a missing table or any exception,
        /// which is written to the application event log.
        /// </summary>
        public static DataRowCollection GetServerProperties(QlmLicense license, string filter)
        {
            try
            {
                string response = string.Empty;
                QlmLicenseLib.ILicenseInfo li = new QlmLicenseLib.LicenseInfo();
                string errorMessage = string.Empty;

                string dataSetXml = string.Empty;

                license.GetServerProperties(string.Empty, filter, ref dataSetXml, out response);

                errorMessage = string.Empty;
                // The parse error text is discarded. Only the true or false result decides whether
                // the XML is read.
                if (license.ParseResults(response, ref li, ref errorMessage))
                {
                    System.Data.DataSet ds = QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(dataSetXml);
                    // Tables[0] is read without checking the table count. A data set with no
                    // tables throws, ends in the catch and returns null.
                    if (ds != null && ds.Tables[0].Rows.Count > 0)
                    {
                        return ds.Tables[0].Rows;
                    }                    
                }                
            }
            catch (Exception e)
            {
                IsUtils.IsApp.m_evtLog.WriteException(e, "GetServerProperties", 13, IsShared.VersionInfo.AssemblyInfo.VersionFull.ToString());
            }

            return null;
        }   

        /// <summary>
        /// Main function to read/set central configuration variables (on a per-server basis), via the QLM Service
        /// </summary>
        /// <param name="value">Dynamic type due to the fact that we serialize via JSON and we don't know what type it really is to begin with, user needs to castAs() when receiving var back.
        /// It can be 'string','int','bool' for now
        /// </param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool SetServerProperty(QlmLicense license, string category, string property, object value, out string errorMessage)
        {
            // Downloads the complete property set, changes one row in memory and uploads the whole
            // set back in one call. The result is whatever UploadServerProperties reports.
            bool success = false;
            errorMessage = string.Empty;

            string serverResponse = string.Empty;
            string dataSetXml = string.Empty;

            // An empty filter requests every property, because the upload below sends the full
            // set.
            license.GetServerProperties(string.Empty, string.Empty, ref dataSetXml, out serverResponse);

            QlmLicenseLib.ILicenseInfo li;
            // VerifyResults parses the response into a fresh LicenseInfo. Any failure yields the
            // same generic message.
            if (VerifyResults(license, serverResponse, out li))
            {
                System.Data.DataSet ds = QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(dataSetXml);
                if (ds != null)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        System.Data.DataRowCollection rows = ds.Tables[0].Rows;
                        if (rows != null)
                        {
                            // Names and categories compare with ==, so matching here is
                            // case-sensitive, unlike FindPropery. Only the first match is changed.
                            foreach (System.Data.DataRow row in rows)
                            {
                                string proppp = row["PropertyName"].ToString();

                                if (!string.IsNullOrEmpty(category))
                                {
                                    string cat = row["Category"].ToString();
                                    if (category != cat)
                                        continue;
                                }

                                // If no row matches, the loop ends without any change, yet the
                                // unchanged set is still uploaded and success reflects that
                                // upload.
                                if (property == proppp)
                                {
                                    Console.WriteLine(property);
                                    // The value object is stored as given in the PropertyValue
                                    // column. No password transform is applied on this path.
                                    row["PropertyValue"] = value;
                                    break;
                                }
                            }
                        }

                        // Rebuilds the data set into the fragment format the upload expects.
                        string cleanDataSetXml = CleanDataSetXml(ds);
                        success = license.UploadServerProperties(string.Empty, cleanDataSetXml, out errorMessage);
                    } 
                    else
                    {
                        errorMessage = "Cannot get server properties in order to modify specific property";
                    }
                }
                else
                {
                    errorMessage = "Dataset is null";
                }
            }
            else
            {
                errorMessage = "Cannot get server properties in order to modify specific property";
            }

            return success;
        }

        /// <summary>
        /// Emits one "Ds" element with one attribute per row, named after PropertyName and set to
        /// PropertyValue. The category is not written, so rows that share a name in different
        /// categories produce attributes with the same name.
        /// </summary>
        private static string CleanDataSetXml(DataSet ds)
        {
            DataRowCollection rows = ds.Tables[0].Rows;
            QlmLicenseLib.IsXmlArgument xmlArgument = new QlmLicenseLib.IsXmlArgument();

            if (rows != null)
            {
                xmlArgument.AddFullElement("Ds");

                foreach (System.Data.DataRow row in rows)
                {
                    try
                    {
                        string val = row["PropertyValue"].ToString();
                        string propName = row["PropertyName"].ToString();

                        // A "/" in a name becomes "\". For example, "Access token/Refresh Token"
                        // is sent as "Access token\Refresh Token".
                        propName = propName.Replace(@"/", @"\");

                        xmlArgument.AddAttribute(propName, val);
                    } catch
                    {

                    }
                }

                xmlArgument.EndFullElement();
            }

            // A null row collection yields an empty fragment, because no element was opened.
            return xmlArgument.GetStringFragment();
        }

        /// <summary>
        /// Delegates to the license object. Its error message is discarded, so callers only get the
        /// returned string.
        /// </summary>
        public static string GetServerProperty(QlmLicense license, string category, string property)
        {
            string retVal = string.Empty;

            string errorMessage = string.Empty;
            retVal = license.GetServerPropertyEx(string.Empty, category, property, out errorMessage);

            return retVal;
        }

        /// <summary>
        /// Unpack the response from the server and assign it to the license object
        /// </summary>
        /// <returns></returns>
        public static bool VerifyResults(QlmLicense license, string response, out QlmLicenseLib.ILicenseInfo li)
        {
           // A fresh LicenseInfo is passed by reference so ParseResults can fill it for the
           // caller. The parse error text is dropped.
           li    = new QlmLicenseLib.LicenseInfo();
           string errorMessage = string.Empty;
           return license.ParseResults (response, ref li, ref errorMessage);           
        }

        internal void WriteAuditTrail(string message, string userIP, QlmAuditTrailMgr.EAuditTrailIdentifier identifier)
        {
            try
            {
                // The enum member name becomes the event type text with underscores turned into
                // spaces. A member named A_B would give "A B", while ChangeConfigVariables has no
                // underscore and stays as it is.
                string eventType = identifier.ToString().Replace('_', ' ');

                // Make a new entry in table for audit trail certification reporting
                m_AuditTrailMgr.AddAuditTrailRecord((int)identifier,
                                                    eventType,
                                                    message,
                                                    userIP);

            } catch (Exception exc)
            {
                // Audit failures, including a missing audit manager, are only written to the event
                // log and never reach the caller.
                this.WriteToEventLog("Add Audit Trail",
                              1206,
                              EventType.EVENT_ERROR,
                              MODULE,
                              string.Empty,
                              exc.Message);
            }
        }

        /// <summary>
        /// Returns the first matching row's value as a string, or an empty string when no row
        /// matches. Without a category, GetValue looks up by name alone.
        /// </summary>
        public static string GetValueOfServerProperty(ServerPropertiesTableAdapter ta, string category, string name)
        {
            object value = null;
            ServerPropertiesDataTable dataTable;
            if (string.IsNullOrEmpty(category))
            {
                dataTable = ta.GetValue(name);
            }
            else
            {
                dataTable = ta.GetValueEx(name, category);
            }
            if (dataTable.Rows.Count > 0)
            {
                value = ((ServerPropertiesRow)dataTable.Rows[0]).PropertyValue;
            }
            return value != null ? value.ToString() : string.Empty;
        }
    }   // QlmServerPropertyMgr
}
