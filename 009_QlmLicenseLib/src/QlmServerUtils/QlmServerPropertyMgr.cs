/*
 * Reads and writes named, categorized server settings that live in a database table, and also sets
 * them through a license object. The plain getters filter an in-memory DataTable that
 * InitServerProperties fills from the table adapter. The "Now" getters instead query the database
 * on each call through GetRecordFromTable. Password-type values go through EncryptProperty when
 * written and DecryptPasswordProperty when read, using the key given to the constructor.
 * SetServerProperty needs the property to be present in the ServerProperties list, which LoadXml
 * or LoadFromDb fill, and it records changed values in the audit trail; most failures are logged
 * through LogEvent and answered with the caller's fallback value or false.
 */
namespace QlmServerUtils
{
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Http.Features;
    using System;
    using System.Collections;
    using System.Data;
    using System.Diagnostics;
	using System.Text;
    using System.Xml;
    using IsUtils;
    using QlmApp;
    using QlmLicenseLib;
    using QlmLicenseLib.Models;
    using QlmServerHelper;
    using CalneLio;
    using CalneLio.ServerPropertiesDsTableAdapters;
    using System.Collections.Generic;
    /// <summary>
    /// Each instance keeps two separate stores: serverPropertiesDataTable, used by the cached
    /// getters and ServerPropertyExists, and the ServerProperties list, used by FindPropery and
    /// SetServerProperty. Only LoadFromDb copies one into the other.
    /// </summary>
    public class QlmServerPropertyMgr 
	{
        /// <summary>
        /// Module name that every LogEvent call in this class writes with its event.
        /// </summary>
        private const string SERVER_PROPERTIES_MANAGER = "QlmServerPropertyMgr";
        /// <summary>
        /// Bit mask tested in LogEvent. Its value is also handed to the audit trail manager when
        /// that is created, so changing LoggingLevel later affects only LogEvent.
        /// </summary>
        private int m_loggingLevel = 3;
		/// <summary>
		/// Key used to encrypt and decrypt password-type values; it stays empty when the
		/// context-only constructor is used.
		/// </summary>
		private string m_encryptionKey = string.Empty;
		/// <summary>
		/// Caller name written into audit trail records by SetServerProperty; it is empty unless
		/// the three-argument constructor is used.
		/// </summary>
		private string m_callingModule = string.Empty;
        private List<QlmServerProperty> m_serverProperties = new List<QlmServerProperty>();
        /// <summary>
        /// Filled by LoadXml or LoadFromDb; SetServerProperty reloads it from the database only
        /// when it is empty.
        /// </summary>
        public List<QlmServerProperty> ServerProperties
        {
            get { return m_serverProperties; }
            set { m_serverProperties = value; }
        }
        public int LoggingLevel
        {
            get { return m_loggingLevel; }
            set { m_loggingLevel = value; }
        }
        /// <summary>
        /// Cached copy of the whole database table. It is null until InitServerProperties succeeds
        /// and is replaced wholesale on each successful refresh.
        /// </summary>
        public ServerPropertiesDs.ServerPropertiesDataTable serverPropertiesDataTable;
	    QlmContext m_qlmContext = null;
        QlmAuditTrailMgr m_AuditTrailMgr = null;

		/// <summary>
		/// Sets only the context and the audit trail manager; the encryption key and calling module
		/// keep their empty defaults.
		/// </summary>
		public QlmServerPropertyMgr(QlmContext qlmContext)
		{
			this.m_qlmContext = qlmContext;
			this.m_AuditTrailMgr = new QlmAuditTrailMgr(qlmContext, m_loggingLevel);
		}

		//Constructor
		public QlmServerPropertyMgr(QlmContext qlmContext, string ek) 
		{
			Init(ek, qlmContext, string.Empty);
		}

		//Constructor
		public QlmServerPropertyMgr(QlmContext qlmContext, string ek, string caller) 
		{
			Init(ek, qlmContext, caller);
		}

        /// <summary>
        /// Shared by the keyed constructors. It stores the key, context and caller, and creates the
        /// audit trail manager with the logging level current at that moment.
        /// </summary>
        private void Init(string encyptionKey, QlmContext qlmContext, string caller)
        {
            m_encryptionKey = encyptionKey;
            if (string.IsNullOrEmpty(encyptionKey))
            {
                encyptionKey = EncryptionKeyProvider.Encrypt(EncryptionKeyProvider.GetQlmProgramPath());
            }
            this.m_qlmContext = qlmContext;
            this.m_callingModule = caller;
            this.m_AuditTrailMgr = new QlmAuditTrailMgr(qlmContext, m_loggingLevel);
        }
        // Static functions

        /// <summary>
        /// Encrypts a property if it is determined by name comparison to be a sensitive data type.
        /// </summary>
        /// <param name="property">The name of the property.</param>
        /// <param name="val">Value to encrypt.</param>
        /// <param name="encKey">The key to use in encrypting the value, if needed.</param>
        /// <returns>Either the encrypted value or the value as it was, if no encryption is needed.</returns>
        public static string EncryptProperty(string property, string val, string encKey)
        {
            string ret = val;
            // This overload passes an empty type, so only names listed in passwordProperties,
            // compared ignoring case, are transformed; any other value is returned unchanged.
            if (IsPasswordProperty(property, string.Empty))
            {
                ret = QlmLicenseLib.IsLangResource.GetResource(val, encKey, Encoding.UTF8);
            }
            return ret;
        }

        /// <summary>
        /// Also treats any property whose type starts with "password" as sensitive. The parameter
        /// order is value before type, the reverse of the four-argument DecryptProperty.
        /// </summary>
        public static string EncryptProperty(string property, string val, string type, string encKey)
        {
            string ret = val;
            if (IsPasswordProperty(property, type))
            {
                ret = QlmLicenseLib.IsLangResource.GetResource(val, encKey, Encoding.UTF8);
            }
            return ret;
        }

        /// <summary>
        /// Decypts a property.
        /// </summary>
        /// <param name="property">The name of the property.</param>
        /// <param name="val">Value to decrypt.</param>
        /// <param name="encKey">The key to use in encrypting the value, if needed.</param>
        /// <returns>Either the decrypted value.</returns>
        public static string DecryptProperty(string property, string val, string encKey)
        {
            string ret = val;
            // Values of non-password properties are returned as given. Password ones go through
            // DecryptPasswordProperty, which hands back the input when it fails.
            if (IsPasswordProperty(property, string.Empty))
            {
                ret = DecryptPasswordProperty(property, val, encKey);
            }
            return ret;
        }

        /// <summary>
        /// Takes type before value, unlike the four-argument EncryptProperty; passing them swapped
        /// would test the value as if it were a type.
        /// </summary>
        public static string DecryptProperty(string property, string type, string val, string encKey)
        {
            string ret = val;
            if (IsPasswordProperty(property, type))
            {
                ret = DecryptPasswordProperty(property, val, encKey);
            }
            return ret;
        }

        /// <summary>
        /// Runs the stored value through IsLangResource.SetResource with the key. If that throws,
        /// the input is returned unchanged, so callers cannot tell a failed decryption from a value
        /// that was returned as stored.
        /// </summary>
        public static string DecryptPasswordProperty(string property, string val, string encKey)
        {
            string ret = string.Empty;
            try
            {
                ret = QlmLicenseLib.IsLangResource.SetResource(val, encKey, Encoding.UTF8);
            }
            catch
            {
                ret = val;
            }
            return ret;
        }

        /// <summary>
        /// Property names treated as sensitive whatever their type; they are matched ignoring case.
        /// </summary>
        private static string[] passwordProperties = { "smtpPassword" };

        /// <summary>
        /// Stricter than IsPasswordProperty: the type must equal "password" ignoring case, so a
        /// type such as "passwordX" is not matched here but is matched there. A null type throws,
        /// since ToLower is called on it.
        /// </summary>
        public static bool IsNonRetrievablePasswordProperty(string property, string type)
        {
            if (type.ToLower() == "password")
                return true;
            foreach (string p in passwordProperties)
            {
                if (string.Compare(property, p, true) == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Compares the passed in property name to a hard coded list of names of properties to be encrypted.
        /// </summary>
        /// <param name="property">The property name.</param>
        /// <returns>True if the property name is in the hard coded list of property names.
        /// False, otherwise.</returns>
        public static bool IsPasswordProperty(string property, string type)
        {
            // Any type starting with "password" in any case counts, for example "Password" or
            // "passwordHash". Otherwise the name decides, so "SMTPPASSWORD" with type "string"
            // returns true. The type must not be null.
            if (type.ToLower().StartsWith("password"))
                return true;
            foreach (string p in passwordProperties)
            {
                if (string.Compare(property, p, true) == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Check if the server property exists
        /// </summary>
        /// <param name="property">The property name.</param>
        /// <returns>True if the property name has been defined
        /// False, if not.</returns>
        public bool ServerPropertyExists(string property)
        {
            
            // An empty category makes the filter match the name in any category.
            return ServerPropertyExists(string.Empty, property);
        }

        /// <summary>
        /// Check if the server property exists
        /// </summary>
        /// <param name="property">The property name.</param>
        /// <returns>True if the property name has been defined
        /// False, if not.</returns>
        public bool ServerPropertyExists(string category, string property)
        {
            // Reloads the whole table from the database on every call, unlike the getters, which
            // reload only when the cache is null or empty. A failed reload keeps any earlier
            // cache.
            InitServerProperties();
            if (serverPropertiesDataTable != null && !string.IsNullOrEmpty(property))
            {
                try
                {
                    // Single quotes are doubled because DataTable.Select takes an expression with
                    // quoted literals: a name a'b becomes PropertyName='a''b'. Unlike
                    // GetServerPropertyEx, spaces in the name are not replaced with underscores
                    // here.
                    string Filter = string.Format(" PropertyName='{0}' ", property.Replace("'", "''"));
                    if (!string.IsNullOrEmpty(category))
                    {
                        Filter += string.Format(" And PropertyCategory='{0}' ", category.Replace("'", "''"));
                    }
                    ServerPropertiesDs.ServerPropertiesRow[] attrRows = (ServerPropertiesDs.ServerPropertiesRow[])serverPropertiesDataTable.Select(Filter);
                    if (attrRows.Length > 0)
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and reported as not found.
                    LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 5, EventType.Error, "GetServerProperty", string.Empty, ex.Message);
                }
            }
            else
            {
                LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 10, EventType.Error, "GetServerProperty", string.Empty, "serverPropertiesDataTable failed to be initialized.");
            }
            return false;
        }


		/// <summary>
		/// Gets a value for a property.
		/// </summary>
		/// <param name="property">A value to the specified property.</param>
        /// <param name="configValue">A value to use when the property was not found.</param>
		/// <returns>A value to the specified property. </returns>
		public string GetServerProperty(string callingUser, string category, string property, string configValue) 
		{
            // Only a pass-through; the string lookup itself is done in GetServerPropertyEx.
            return GetServerPropertyEx(callingUser, category, property, configValue);
		}

        /// <summary>
        /// The user taken from the context only labels log entries; it does not change the lookup.
        /// The same holds for every HttpContext overload below.
        /// </summary>
        public string GetServerProperty(HttpContext context, string category, string property, string configValue)
        {
            string user = GetUserFromContext(context);
            return GetServerPropertyEx(user, category, property, configValue);
        }        

		/// <summary>
		/// Gets a value for a property.
		/// </summary>
		/// <param name="property">A value to the specified property.</param>
        /// <param name="configValue">A value to use when the property wasn't found.</param>
		/// <returns>A value to the specified property. </returns>
		public string GetServerPropertyEx(string callingUser, string category, string property, string configValue) 
		{
			// configValue is returned whenever the property is missing, its stored value is empty,
			// or the lookup throws.
			string ret = configValue;
			// The cache is loaded only when it is null or has no rows, so later database changes
			// are not seen until InitServerProperties runs again.
			if (serverPropertiesDataTable == null || serverPropertiesDataTable.Rows.Count == 0) 
			{
				InitServerProperties();
			}
			if (serverPropertiesDataTable != null && !string.IsNullOrEmpty(property)) 
			{
				try 
				{
					// Spaces become underscores before matching, so "smtp server" looks up
					// smtp_server. The bool and int overloads only trim instead.
					property = property.Replace(" ", "_");
					string Filter = string.Format(" PropertyName='{0}' ", property.Replace("'", "''"));
					if (!string.IsNullOrEmpty(category)) 
					{
						Filter += string.Format(" And PropertyCategory='{0}' ", category.Replace("'", "''"));
					}
					ServerPropertiesDs.ServerPropertiesRow[] attrRows = (ServerPropertiesDs.ServerPropertiesRow[])serverPropertiesDataTable.Select(Filter);
					if (attrRows != null && attrRows.Length > 0)
					{
						// When several rows match, as can happen with an empty category, the first
						// row returned by Select is used.
						ret = attrRows[0].PropertyValue;
						string attrType = attrRows[0].PropertyType;
						// Password values are decrypted and, unlike other values, are not written
						// to the information log.
						if (IsPasswordProperty(property, attrType))
						{
							ret = DecryptPasswordProperty(property, ret, this.m_encryptionKey);
						}
						else
						{
							LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 15, EventType.Information, "GetServerProperty", callingUser, string.Format("Found value {0} for property {1}", ret, property));
						}
						// An empty result, including an empty decrypted value, falls back to
						// configValue; any other value is trimmed.
						if (!string.IsNullOrEmpty(ret))
						{
							ret = ret.Trim();
						}
                        else
                        {
                            ret = configValue;
                        }
					}
					else 
					{
						LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 20, EventType.Warning, "GetServerProperty", callingUser, string.Format("No value found for property {0}, Filter={1}", property, Filter));
					}
				}
				catch (Exception)
				{
                    // Logged with the property and category only, not the exception text.
                    LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 25, EventType.Error, "GetServerProperty", callingUser, string.Format("Exception getting value for server property {0}, category={1}", property, category));
				}
			}
			else 
			{
                // Reached when the cache could not be loaded, and also when the property name is
                // null or empty.
                LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 30, EventType.Error, "GetServerProperty", callingUser, "ServerProperties table is null");
			}
			return ret;
		}

        public bool GetServerProperty(HttpContext context, string category, string property, bool configValue)
        {
            string user = GetUserFromContext(context);
            return this.GetServerProperty(user, category, property, configValue);
        }


		/// <summary>
		/// Gets a value for a boolean property.
		/// </summary>
		/// <param name="callingUser">The user making the call.</param>
		/// <param name="category">The category.</param>
		/// <param name="property">A value to the specified boolean property.</param>
        /// <param name="configValue">A value to use when the property wasn't found.</param>
		/// <returns>A value to the specified property. </returns>
		public bool GetServerProperty(string callingUser, string category, string property, bool configValue) 
		{
			// A missing row, a failed load, or a value that Convert.ToBoolean rejects all leave
			// configValue as the result.
			bool ret = configValue;
			if (serverPropertiesDataTable == null || serverPropertiesDataTable.Rows.Count == 0) 
			{
				InitServerProperties();
			}
			if (serverPropertiesDataTable != null) 
			{
				try 
				{
					// The property is trimmed but inner spaces are kept. A null property throws
					// here, and that exception is caught below.
					string Filter = string.Format("PropertyName='{0}'", property.Trim().Replace("'", "''"));
					if (!string.IsNullOrEmpty(category)) 
					{
						Filter += string.Format(" And PropertyCategory='{0}' ", category.Trim().Replace("'", "''"));
					}
					ServerPropertiesDs.ServerPropertiesRow[] attrRows = (ServerPropertiesDs.ServerPropertiesRow[])serverPropertiesDataTable.Select(Filter);
					if (attrRows.Length > 0) 
					{
						// Convert.ToBoolean accepts "True" or "False" in any case. A value such as
						// "1" or "yes" throws a FormatException, which is logged and leaves
						// configValue.
						ret = Convert.ToBoolean(attrRows[0].PropertyValue);
						LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 35, EventType.Information, "GetServerProperty", callingUser, string.Format("Found value {0} for property {1}", ret, property));
					}
					else 
					{
						LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 40, EventType.Warning, "GetServerProperty", callingUser, string.Format("No value found for property {0}, Filter={1}", property, Filter));
					}
				}
				catch (Exception ex)
				{
					LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 45, EventType.Error, "GetServerProperty", callingUser, ex.Message);
				}
			}
			else 
			{
				LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 50, EventType.Error, "GetServerProperty", callingUser, "ServerProperties table is null");
			}
			return ret;
		}

        public int GetServerProperty(HttpContext context, string category, string property, int configValue)
        {
            string user = GetUserFromContext(context);
            return this.GetServerProperty(user, category, property, configValue);
        }
		/// <summary>
		/// Gets a value for a integer property.
		/// </summary>
		/// <param name="callingUser">The user making the call.</param>
		/// <param name="category">The category.</param>
		/// <param name="property">A value to the specified property.</param>
        /// <param name="configValue">A value to use when the property wasn't found.</param>
		/// <returns>A value to the specified property. </returns>
		public int GetServerProperty(string callingUser, string category, string property, int configValue) 
		{
			// Same flow as the bool overload, with integer conversion.
			int ret = configValue;
			if (serverPropertiesDataTable == null || serverPropertiesDataTable.Rows.Count == 0) 
			{
				InitServerProperties();
			}
			if (serverPropertiesDataTable != null) 
			{
				try 
				{
					string Filter = string.Format("PropertyName='{0}'", property.Trim().Replace("'", "''"));
					if (!string.IsNullOrEmpty(category)) 
					{
						Filter += string.Format(" And PropertyCategory='{0}' ", category.Trim().Replace("'", "''"));
					}
					ServerPropertiesDs.ServerPropertiesRow[] attrRows = (ServerPropertiesDs.ServerPropertiesRow[])serverPropertiesDataTable.Select(Filter);
					if (attrRows.Length > 0) 
					{
						// Convert.ToInt32 turns "42" into 42. Non-numeric text, or a number
						// outside the Int32 range, throws; this is caught and configValue is kept.
						ret = Convert.ToInt32(attrRows[0].PropertyValue);
						LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 55, EventType.Information, "GetServerProperty", callingUser, string.Format("Got property: {0}, value: {1}", property, ret));
					}
					else 
					{
						LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 60, EventType.Error, "GetServerProperty", callingUser, string.Format("No value found for property {0}, Filter={1}", property, Filter));
					}
				}
				catch (Exception ex)
				{
					LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 65, EventType.Error, "GetServerProperty", callingUser, ex.Message);
				}
			}
			else 
			{
				LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 70, EventType.Error, "GetServerProperty", callingUser, "ServerProperties table is null");
			}
			return ret;
		}
        /// <summary>
        /// Resolves the caller for logging, then defers to the string overload.
        /// </summary>
        private ServerPropertiesDs.ServerPropertiesRow GetRecordFromTable(HttpContext context, string category, string property)
        {
            string user = GetUserFromContext(context);
            return GetRecordFromTable(user, category, property);
        }       

        /// <summary>
        /// Bypasses the cache and queries the database with a fresh adapter. It returns the first
        /// row the query gives, or null when the name is empty, nothing matches, or the query
        /// throws.
        /// </summary>
        private ServerPropertiesDs.ServerPropertiesRow GetRecordFromTable(string callingUser, string category, string property)
        {
            if (!string.IsNullOrEmpty(property))
            {
                try
                {
                    // The name is trimmed and spaces become underscores, so callers of the Now
                    // getters may pass "smtp server".
                    property = property.Trim().Replace(" ", "_");
                    ServerPropertiesTableAdapter ta = new ServerPropertiesTableAdapter();
                    // Without a context connection string, the adapter keeps whatever connection
                    // string it was created with.
                    if (this.m_qlmContext != null && !string.IsNullOrEmpty(this.m_qlmContext.ConnectionString))
                        ta.Connection.ConnectionString = this.m_qlmContext.ConnectionString;
                    ServerPropertiesDs.ServerPropertiesDataTable attrTable = new ServerPropertiesDs.ServerPropertiesDataTable();
                    // GetValue looks up by name alone; GetValueEx looks up by name and trimmed
                    // category.
                    if (string.IsNullOrEmpty(category))
                    {
                        attrTable = ta.GetValue(property);
                    }
                    else
                    {
                        attrTable = ta.GetValueEx(property, category.Trim());
                    }
                    DataRowCollection rows = attrTable.Rows;
                    if (rows != null && rows.Count > 0)
                    {
                        ServerPropertiesDs.ServerPropertiesRow rec = (ServerPropertiesDs.ServerPropertiesRow)rows[0];
                        return rec;
                    }
                }
                catch (Exception)
                {
                    // An exception is logged and turned into a null result, the same as a missing
                    // row, so callers cannot tell them apart.
                    LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 85, EventType.Error, "GetServerProperty", callingUser, string.Format("Exception getting value for server property {0}, category={1}", property, category));
                }
            }
            return null;
        }

        /// <summary>
        /// Gets a value for a property.
        /// </summary>
        /// <param name="callingUser">Calling user.</param>
        /// <param name="category">Property category.</param>
        /// <param name="property">A value to the specified property.</param>
        /// <returns>A value to the specified property. </returns>
        public string GetServerPropertyNow(HttpContext context, string category, string property, string configValue)
        {
            string user = GetUserFromContext(context);
            return GetServerPropertyNow(user, category, property, configValue);
        }
 
        /// <summary>
        /// Gets a value for a property.
        /// </summary>
        /// <param name="callingUser">Calling user.</param>
        /// <param name="category">Property category.</param>
        /// <param name="property">A value to the specified property.</param>
        /// <returns>A value to the specified property. </returns>
        public string GetServerPropertyNow(string callingUser, string category, string property, string configValue)
        {
			string ret = configValue;
			// Refreshes the cache when it is empty, although the value returned below is read
			// straight from the database.
			if (serverPropertiesDataTable == null || serverPropertiesDataTable.Rows.Count == 0)
			{
				InitServerProperties();
			}
			if (!string.IsNullOrEmpty(property))
			{
				try
				{
                    // Reads the current database row, so changes made since the cache was loaded
                    // are seen.
                    ServerPropertiesDs.ServerPropertiesRow rec = GetRecordFromTable(callingUser, category, property);
                    if (rec != null)
					{
						ret = rec.PropertyValue;
						string attrType = rec.PropertyType;
						// As in GetServerPropertyEx, password values are decrypted and kept out of
						// the log, and an empty result falls back to configValue.
						if (IsPasswordProperty(property, attrType))
						{
                            ret = DecryptPasswordProperty(property, ret, this.m_encryptionKey);
						}
						else
						{
							LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 75, EventType.Information, "GetServerProperty", callingUser, string.Format("Found value {0} for property {1}", ret, property));
						}
						if (!string.IsNullOrEmpty(ret))
						{
							ret = ret.Trim();
						}
                        else
                        {
                            ret = configValue;
                        }
					}
					else
					{
						LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 80, EventType.Information, "GetServerProperty", callingUser, string.Format("No value found for property {0}", property));
					}
				}
				catch (Exception)
				{
					LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 85, EventType.Error, "GetServerProperty", callingUser, string.Format("Exception getting value for server property {0}, category={1}", property, category));
				}
			}
			else
			{
				// Reached only when property is null or empty.
				LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 90, EventType.Information, "GetServerProperty", callingUser, "ServerProperties table is null");
			}
			return ret;
        }

        public bool GetServerPropertyNow(HttpContext context, string category, string property, bool configValue)
        {
            string user = GetUserFromContext(context);
            return GetServerPropertyNow(user, category, property, configValue);
        }       

        /// <summary>
        /// Gets a value for a boolean property.
        /// </summary>
        /// <param name="callingUser">Calling user.</param>
        /// <param name="category">Property category.</param>
		/// <param name="property">A value to the specified boolean property.</param>
        /// <param name="configValue">A value to use when the property wasn't found.</param>
		/// <returns>A value to the specified property. </returns>
		public bool GetServerPropertyNow(string callingUser, string category, string property, bool configValue) 
		{
			// Unlike the string Now getter, this overload never loads or reads the cache.
			bool ret = configValue;
			if (!string.IsNullOrEmpty(property))
			{
				try
				{
                    ServerPropertiesDs.ServerPropertiesRow rec = GetRecordFromTable(callingUser, category, property);
                    if (rec != null)
                    {
                        // The same Convert.ToBoolean rules as the cached getter apply: text other
                        // than "True" or "False" throws and leaves configValue.
                        ret = Convert.ToBoolean(rec.PropertyValue);
                    }
                    else
                    {
                        LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 105, EventType.Error, "GetServerProperty", callingUser, "No value found for property: " + property + ", category: " + category);
                        // These extra entries help tell a missing row apart from a missing
                        // connection setting, since GetRecordFromTable then uses the adapter's own
                        // connection string.
                        if (this.m_qlmContext == null)
                        {
                            LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 106, EventType.Error, "GetServerProperty", callingUser, "QlmContext was null.");
                        }
                        else if (string.IsNullOrEmpty(this.m_qlmContext.ConnectionString))
                        {
                            LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 107, EventType.Error, "GetServerProperty", callingUser, "QlmContext.ConnectionString was null or empty.");
                        }
                    }
				}
				catch (Exception)
				{
					LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 110, EventType.Error, "GetServerProperty", callingUser, string.Format("Exception getting value for server property {0}, category={1}", property, category));
				}
			}
			else
			{
				LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 115, EventType.Error, "GetServerProperty", callingUser, "property is null.");
			}
			return ret;
        }

        public int GetServerPropertyNow(HttpContext context, string category, string property, int configValue)
        {
            string user = GetUserFromContext(context);
            return GetServerPropertyNow(user, category, property, configValue);
        }       

        /// <summary>
        /// Gets a value for a integer property.
        /// </summary>
        /// <param name="callingUser">Calling user.</param>
		/// <param name="property">A value to the specified property.</param>
        /// <param name="configValue">A value to use when the property wasn't found.</param>
		/// <returns>A value to the specified property. </returns>
		public int GetServerPropertyNow(string callingUser, string category, string property, int configValue) 
		{
			int ret = configValue;
			if (!string.IsNullOrEmpty(property))
			{
				try
				{
                    ServerPropertiesDs.ServerPropertiesRow rec = GetRecordFromTable(callingUser, category, property);
                    if (rec != null)
                    {
                        // The Convert.ToInt32 rules apply; a failure is caught and configValue is
                        // kept.
                        ret = Convert.ToInt32(rec.PropertyValue);
					}
					else
					{
						LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 120, EventType.Error, "GetServerProperty", callingUser, string.Format("No value found for property {0}", property));
					}
				}
				catch (Exception)
				{
					LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 125, EventType.Error, "GetServerProperty", callingUser, string.Format("Exception getting value for server property {0}, category={1}", property, category));
				}
			}
			else
			{
				LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 130, EventType.Error, "GetServerProperty", callingUser, "property table is null.");
			}
			return ret;
        }

		/// <summary>
		/// Loads the internal dataTable with all server properties.
		/// </summary>
		public void InitServerProperties() 
		{
            string statusMessage = string.Empty;
			InitServerProperties(true, out statusMessage);
		}

        /// <summary>
        /// With forceRefresh false, nothing is loaded and true is returned. On failure the previous
        /// table, if any, is kept, and statusMessage carries the exception text.
        /// </summary>
        public bool InitServerProperties(bool forceRefresh, out string statusMessage)
        {
            bool ret = true;
            statusMessage = string.Empty;
            if (forceRefresh)
            {
                try
                {
                    ServerPropertiesTableAdapter ta = new ServerPropertiesTableAdapter();
                    if (this.m_qlmContext != null && !string.IsNullOrEmpty(this.m_qlmContext.ConnectionString))
                        ta.Connection.ConnectionString = this.m_qlmContext.ConnectionString;
                    // Replaces the cache with every row the adapter returns; the cached getters
                    // then filter this copy in memory.
                    serverPropertiesDataTable = ta.GetData();
                    LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 95, EventType.Information, "InitServerProperties", string.Empty, string.Format("InitServerProperties done. Loaded {0} properties", serverPropertiesDataTable.Rows.Count));
                }
                catch (Exception ex)
                {
                    statusMessage = ex.Message;
                    ret = false;
                    LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 100, EventType.Error, "InitServerProperties", string.Empty, ex.Message);
                    LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 101, EventType.Error, "InitServerProperties", string.Empty, ex.StackTrace);
                }
            }
            return ret;
        }


		/// <summary>
		/// Loads the server properties from xml content.
		/// </summary>
        /// <param name="xmlContent">Xml content</param>
        /// <param name="errorMessage">Output the error message if has exception.</param>
        /// <returns>Returns true if load completed, false on exception.</returns>
        public bool LoadXml(string xmlContent, out string errorMessage)
        {
            bool ret = false;
            errorMessage = string.Empty;
            // Cleared first, so when the XML cannot be parsed the list ends up empty and false is
            // returned.
            this.m_serverProperties.Clear();
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                // With no resolver, external resources referenced by the document, such as DTDs or
                // external entities, are not fetched.
                xmlDocument.XmlResolver = null;
                xmlDocument.LoadXml(xmlContent);

                // Expects a root ServerProperties element with Property children; other paths are
                // ignored. An absent attribute becomes an empty string, so <Property name="x"/>
                // leaves Category, Value and Type empty.
                XmlNodeList nodeList = xmlDocument.SelectNodes("ServerProperties/Property");
                foreach (XmlNode resourceNode in nodeList)
                {
                    try
                    {
                        if (resourceNode.Attributes != null)
                        {
                            QlmServerProperty prop = new QlmServerProperty();
                            prop.Category = IsUtils.IsXmlUtils.GetStringAttribute(resourceNode, "category", "");
                            prop.Name = IsUtils.IsXmlUtils.GetStringAttribute(resourceNode, "name", "");
                            prop.Value = IsUtils.IsXmlUtils.GetStringAttribute(resourceNode, "val", "");
                            prop.Type = IsUtils.IsXmlUtils.GetStringAttribute(resourceNode, "type", "");
                            this.m_serverProperties.Add(prop);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A node that throws is skipped and its message appended, but the method
                        // still returns true.
                        errorMessage = errorMessage + ex.Message;
                    }
                }
                ret = true;
            }
            catch (Exception ex)
            {
                errorMessage = errorMessage + ex.Message;
            }
            return ret;
        }

        public QlmServerProperty FindPropery(string name)
        {
            return FindPropery(string.Empty, name);
        }

        /// <summary>
        /// Matching ignores case, and an empty category matches any category. The first matching
        /// entry in list order wins, and null is returned when nothing matches.
        /// </summary>
        public QlmServerProperty FindPropery(string category, string name)
        {
            QlmServerProperty ret = null;
            foreach (QlmServerProperty prop in this.m_serverProperties)
            {
                if (string.IsNullOrEmpty(category) || String.Compare(prop.Category, category, true) == 0)
                {
                    if (String.Compare(prop.Name, name, true) == 0)
                    {
                        ret = prop;
                        break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
		/// Loads ServerProperties from database
		/// </summary>
        /// <param name="errorMessage">Output the error message if has exception.</param>
        /// <returns>Returns true if load completed, false on exception.</returns>
        public bool LoadFromDb(out string errorMessage)
        {
            bool ret = false;
            errorMessage = string.Empty;
            this.m_serverProperties.Clear();
            try
            {
                // The cache is loaded only when it was never loaded; an existing cache, even an
                // old one, is copied as it stands.
                if (serverPropertiesDataTable == null)
                {
                    InitServerProperties();
                }

                // If loading fails, the table stays null, no entries are added and true is still
                // returned.
                if (serverPropertiesDataTable != null)
                {
                    foreach (DataRow dr in serverPropertiesDataTable.Rows)
                    {
                        try
                        {
                            QlmServerProperty prop = new QlmServerProperty();
                            // Column values are copied as stored, with no decryption.
                            prop.Category = dr["PropertyCategory"].ToString();
                            prop.Name = dr["PropertyName"].ToString();
                            prop.Value = dr["PropertyValue"].ToString();
                            prop.Type = dr["PropertyType"].ToString();
                            this.m_serverProperties.Add(prop);
                        }
                        catch (Exception ex)
                        {
                            errorMessage = errorMessage + ex.Message;
                        }
                    }
                }
                ret = true;
            }
            catch (Exception ex)
            {
                errorMessage = errorMessage + ex.Message;
            }
            return ret;
        }

        /// <summary>
		/// Writes an event to the event log when the logging level allows it.
		/// </summary>
		private void LogEvent(string callerModule, int lineNumber, EventType eventType, string func, string callingUser, string msg) 
		{
            try
            {
                // The event type value is treated as a bit mask, and an event is written only when
                // all its bits are set in m_loggingLevel. With the default level 3, a type whose
                // value is 1 or 2 would be written and one whose value is 4 would not.
                int prioInt = (int)eventType;
                //Log only if the proper logging level has been set.
                if ((m_loggingLevel & prioInt) == prioInt)
                {
                    CalneLio.EventLogDsTableAdapters.EventLogTableAdapter ta = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
                    if (this.m_qlmContext != null && !string.IsNullOrEmpty(this.m_qlmContext.ConnectionString))
                        ta.Connection.ConnectionString = this.m_qlmContext.ConnectionString;
                    // Written with a UTC timestamp. Any failure here, including a database error,
                    // is swallowed by the empty catch, so logging does not throw into the caller.
                    ta.AddEvent(callerModule, lineNumber, (short) eventType, DateTime.UtcNow, func, callingUser, msg.Trim());
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the identity name, or the remote IP address when that name is empty. It returns
        /// empty when there is no context, user or identity, and can return null when no connection
        /// feature is present.
        /// </summary>
        private string GetUserFromContext(HttpContext context)
        {
            string user = string.Empty;
            if (context != null && context.User != null && context.User.Identity != null)
            {
                user = context.User.Identity.Name;
                if (string.IsNullOrEmpty(user))
                {
                    //Use IP
                    try
                    {
                        user = context.Features.Get<IHttpConnectionFeature>()?.RemoteIpAddress.ToString();
                    }
                    catch
                    {
                    }
                }
            }
            return user;
        }

        /// <summary>
		/// Sets the QLM server property.
		/// </summary>
		/// <param name="property">The property to be set.</param>
		/// <param name="value">The property value.</param>
        /// <returns>True, if set was successful. False, otherwise.</returns>
		public bool SetServerProperty(string category, string name, string value, out string errorMessage)
		{
			bool ret = false;
            errorMessage = string.Empty;
            try
            {
                // The list is loaded from the database only when empty, so an earlier LoadXml
                // result is used as it stands for the type lookup.
                if (this.ServerProperties.Count == 0)
                {
                    if (LoadFromDb(out errorMessage) == false)
                        return false;
                }

                QlmServerProperty prop = FindPropery(category, name); // This is needed to get the type of the Server property

                // If the property is not in the list, nothing is written and false is returned
                // with an empty errorMessage.
                if (prop != null)
                {
                    // Only password-type values are transformed; other values are stored as given.
                    string encryptedValue = EncryptProperty(name, value, prop.Type, m_encryptionKey);

                    ServerPropertiesTableAdapter ta = new ServerPropertiesTableAdapter();
                    if (this.m_qlmContext != null && !string.IsNullOrEmpty(this.m_qlmContext.ConnectionString))
                        ta.Connection.ConnectionString = this.m_qlmContext.ConnectionString;
                    int numUpdated = 0;

                    // Read before the update, in its stored form, so the comparison below is
                    // between stored values.
                    string oldValue = GetValueOfServerProperty(ta, category, name);
                    // SetValue updates by name and SetValueEx by name and category; the returned
                    // row count decides success.
                    if (string.IsNullOrEmpty(category))
                    {
                        numUpdated = ta.SetValue(encryptedValue, name);
                    }
                    else
                    {
                        numUpdated = ta.SetValueEx(encryptedValue, name, category);
                    }
                    if (numUpdated > 0)
                    {
                        // Log Audit Trail
                        if (string.Compare(oldValue, encryptedValue, false) != 0)
                        {
                            string desc = string.Empty;
                            if (IsPasswordProperty(name, prop.Type))
                            {
                                desc = String.Format("Updated password server property {0}. ", name);
                            }
                            else
                            {
                                desc = String.Format("Updated server property {0}: Old Value = {1}, New Value = {2}", name, oldValue.ToString(), encryptedValue);
                            }
                            LogAuditTrail(desc, this.m_callingModule, QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Property_Modified);
                        }
                    }
                    // The cache and the ServerProperties list keep their old values; the Now
                    // getters read the new value from the database.
                    ret = numUpdated > 0;
                }

            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 135, EventType.Error, "SetServerProperty", string.Empty, ex.Message);
            }
            return ret;
		}

		//Sets the value of the specified server property.
		//Static function.
		public static bool SetServerProperty(QlmLicenseLib.QlmLicense license, string property, object value, out string errorMessage)
		{
			// Category-less form of the license-based setter below.
			return SetServerProperty(license, string.Empty, property, value, out errorMessage);
		}

         /// <summary>
         /// Asks the server through the license for properties matching filter, checks the response
         /// with ParseResults, and returns the rows of the first table. It returns null on a failed
         /// check, an empty or missing result, or any exception.
         /// </summary>
         public static DataRowCollection GetServerProperties(
            QlmLicense license, string filter) 
        {
            try
            {
                string propstring = string.Empty;
                string response = string.Empty;
                license.GetServerProperties(string.Empty, filter, ref propstring, out response);

                ILicenseInfo li = new LicenseInfo();
                string s = string.Empty;
                if (license.ParseResults(response, ref li, ref s))
                {
                    DataSet ds = QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(propstring);
                    if (ds != null)
                    {
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            return ds.Tables[0].Rows;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                IsUtils.IsApp.m_evtLog.WriteException(e, "GetServerProperties", 90, "QlmServerPropertyMgr");
            }

            return null;
        }

        /// <summary>
		/// Set the server property.
		/// </summary>
		/// <param name="license">A valid license.</param>
		/// <param name="category">Category the property will be in.</param>
		/// <param name="property">The property to be set or created.</param>
		/// <param name="value">The value to be assigned.</param>
        /// <param name="errorMessage">Output the error message if the function failed..</param>
        /// <returns>True, if property was set. False, if property only validated.</returns>
		public static bool SetServerProperty(QlmLicense license, string category, string property, object value, out string errorMessage) 
		{
			errorMessage = string.Empty;
			bool ret = false;
			string xmlResponse = string.Empty;
            ILicenseInfo li = new LicenseInfo();
			string ss;
			// Fetches every property, because the whole set is uploaded again after the change.
			license.GetServerProperties(string.Empty, string.Empty, ref xmlResponse, out ss);
            // ParseResults must accept the server response before the returned XML is used.
            if (VerifyResults(license, ss, out li))
            {
			    DataSet ds = QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(xmlResponse);
			    if (ds != null) 
			    {
				    if (ds.Tables[0].Rows.Count > 0) 
				    {
					    DataRowCollection rows = (DataRowCollection)ds.Tables[0].Rows;
					    if (rows != null)
					    {
						    foreach(DataRow row in rows)
						    {
							    // Name and category are matched exactly and case-sensitively,
							    // unlike FindPropery.
							    string propertyName = row["PropertyName"].ToString();
							    if (!string.IsNullOrEmpty(category)) 
							    {
								    string propertyCategory = row["PropertyCategory"].ToString();
								    if (category != propertyCategory) 
								    {
									    continue;
								    }
							    }
							    if (property == propertyName)
							    {
								    Console.WriteLine(property);
								    // Only the first matching row is changed. If no row matches,
								    // the unchanged set is still uploaded.
								    row["PropertyValue"] = value;
								    break;
							    }
						    }
					    }
					    // Whatever UploadServerProperties returns becomes the result of this
					    // method.
					    string newPropsXml = GetXmlStr(ds);
					    ret = license.UploadServerProperties(string.Empty, newPropsXml, out errorMessage);
				    }
				    else 
				    {
					    errorMessage = "The server properties are empty.";
				    }
			    }
			    else 
			    {
				    errorMessage = "Could not retrieve the server properties from the server.";
			    }
            }
            else
            {
                errorMessage = "Could not get the server properties from the server.";
            }
            return ret;
		}
		
		/// <summary>
		/// Serializes the rows as one licenseArguments element with one attribute per property,
		/// name=value. Categories are not written, and spaces in names become underscores, so "max
		/// users" becomes max_users. A row that throws is skipped.
		/// </summary>
		private static string GetXmlStr(DataSet ds) 
		{
			DataRowCollection rows = (DataRowCollection)ds.Tables[0].Rows;
			QlmLicenseLib.IsXmlArgument xmlArgs = new IsXmlArgument();
			if (rows != null) 
			{
                System.Collections.Hashtable customProps = new System.Collections.Hashtable();
				xmlArgs.AddFullElement("licenseArguments");
				foreach(DataRow row in rows)
				{
					try 
					{
						string propertyValue = row["PropertyValue"].ToString();
						string propertyCategory = row["PropertyCategory"].ToString();
						string propertyName = row["PropertyName"].ToString();
						propertyName = propertyName.Replace(" ", "_");
						xmlArgs.AddAttribute(propertyName, propertyValue);
						if (string.Compare(propertyCategory, "custom", true)==0) 
						{
                            try
                            {
                                customProps.Add(propertyName, propertyValue);
                            }
                            catch (Exception)
                            {

                            }
						}
					}
					catch 
					{
					}
				}
				xmlArgs.EndFullElement();
			}
			return xmlArgs.GetStringFragment();
		}

		/// <summary>
		/// Generic method which gets one or more properties.
		/// </summary>
		/// <param name="license">A valid license.</param>
		/// <param name="category">The category.</param>
		/// <param name="server_property">A global server property.</param>
		/// <returns>The attribute results.</returns>
		public static string GetServerProperty(QlmLicenseLib.QlmLicense license, string category, string property)
		{
			string response;
			// The server response text is discarded; only the value from GetServerPropertyEx
			// reaches the caller.
			return license.GetServerPropertyEx(string.Empty, category, property, out response);
		}
        /// <summary>
        /// Parses the response into a fresh LicenseInfo returned through li; the extra string
        /// output of ParseResults is discarded.
        /// </summary>
        public static bool VerifyResults(QlmLicense license, string response, out ILicenseInfo li)
        {
            li = new LicenseInfo();
            string s = string.Empty;
            return license.ParseResults(response, ref li, ref s);
        }

        #region Server property AuditTrail

        /// <summary>
        /// The enum name becomes the identifier text with underscores turned into dots, so
        /// Server_Property_Modified becomes "Server.Property.Modified", and the enum's numeric
        /// value is passed alongside it. Failures are logged, not thrown.
        /// </summary>
        internal void LogAuditTrail(string desc, string callerModule, QlmAuditTrailMgr.EAuditTrailIdentifier atIdentifier)
        {
            try
            {
                string strIdentifier = atIdentifier.ToString().Replace('_', '.');
                this.m_AuditTrailMgr.AddAuditTrailRecord((int)atIdentifier, strIdentifier, desc, callerModule);
            }
            catch (Exception e)
            {
                LogEvent(QlmServerPropertyMgr.SERVER_PROPERTIES_MANAGER, 9930, EventType.Error, "LogToAuditTrail", string.Empty, e.Message);
            }
        }
        #endregion

        /// <summary>
        /// Reads straight from the database through the given adapter, using the first matching
        /// row. It returns the stored value as text, or an empty string when no row matches;
        /// adapter exceptions reach the caller.
        /// </summary>
        public static string GetValueOfServerProperty(ServerPropertiesTableAdapter ta, string category, string name)
        {
            Object value = null;

            ServerPropertiesDs.ServerPropertiesDataTable attrTable;
            if (string.IsNullOrEmpty(category))
            {
                attrTable = ta.GetValue(name);
            }
            else
            {
                attrTable = ta.GetValueEx(name, category);
            }
            if (attrTable.Rows.Count > 0)
            {
                ServerPropertiesDs.ServerPropertiesRow serverPropertyRow = (ServerPropertiesDs.ServerPropertiesRow)attrTable.Rows[0];
                value = serverPropertyRow.PropertyValue;
            }
            if (value != null)
            {
                return value.ToString();
            }
            return string.Empty;
        }
    }
}
