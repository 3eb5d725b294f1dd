/*
 * Reads and writes named server properties, each with a category, type and value, kept in a
 * database table reached through typed table adapters, and also loads them from XML or exchanges
 * them through a QlmLicenseLib.QlmLicense. Reads come in two styles: the GetServerProperty and
 * GetServerPropertyEx overloads filter a cached table filled by InitServerProperties, while the
 * GetServerPropertyNow overloads query the database for one row on every call. Both styles return
 * the caller's configValue when nothing usable is found. A property whose name is in
 * m_passwordProperties, or whose type marks it as a password, is encrypted on write and decrypted
 * on read with m_encryptionKey. Writes go through SetServerProperty, which fills the in-memory
 * list when it is empty, updates the row and records an audit entry when the stored text changes,
 * while LogActivity writes diagnostic rows only for event types whose bits are set in the logging
 * level.
 */
using System;
using System.Collections.Generic;

namespace QlmServerUtils
{
    /// <summary>
    /// An instance holds a database context, an encryption key, a caller tag, a logging level, a
    /// cached table and an in-memory list; the static members need no instance and work either on
    /// plain values or through a QlmLicenseLib.QlmLicense object.
    /// </summary>
    public class QlmServerPropertyMgr
    {
        const string C_CLASSNAME = "QlmServerPropertyMgr";
        /// <summary>
        /// Cached copy of every row returned by the adapter's GetData. It is null until
        /// InitServerProperties first succeeds, is replaced as a whole on each forced refresh, and
        /// keeps its previous contents when a refresh fails. The cached getters filter it with
        /// DataTable.Select; the GetServerPropertyNow overloads go to the database instead, and
        /// LoadFromDb copies it into m_serverProperties.
        /// </summary>
        public CalneLio.ServerPropertiesDs.ServerPropertiesDataTable serverPropertiesDataTable = null;
        // holds the application databse access context (if any)
        private QlmServerHelper.QlmContext m_qlmContext = null;

        /// <summary>
        /// Built only in InitMgr, so with the single-argument constructor it stays null; Audit then
        /// throws inside its own try and logs the exception message instead of recording the audit
        /// entry.
        /// </summary>
        private QlmAuditTrailMgr m_auditTrialMgr;

        /// <summary>
        /// Filled by LoadXml or LoadFromDb, each of which clears it first; SetServerProperty
        /// reloads it from the table only when it is empty and then searches it with FindPropery to
        /// learn a property's type.
        /// </summary>
        public List<QlmServerProperty> ServerProperties
        {
            get { return m_serverProperties; }
            set { m_serverProperties = value; }
        }



        /// <summary>
        /// Bit mask that LogActivity tests against the numeric value of each QlmApp.EventType. The
        /// audit trail manager receives the value held when InitMgr runs, and an int is passed by
        /// value, so setting this property afterwards changes only this class's own logging.
        /// </summary>
        public int LoggingLevel
        {
            get { return m_loggingLevel; } set { m_loggingLevel = value; }
        }

        /// <summary>
        /// With the default 3, LogActivity writes an entry only when the event type's numeric value
        /// uses no bits other than bits 0 and 1; which event types those are is decided by
        /// QlmApp.EventType.
        /// </summary>
        private int m_loggingLevel = 3;

        /// <summary>
        /// Key passed to the encrypt and decrypt helpers for password properties; the
        /// single-argument constructor leaves it as string.Empty.
        /// </summary>
        private string m_encryptionKey = string.Empty;
        /// <summary>
        /// Stored by InitMgr and passed by SetServerProperty as the user argument of every audit
        /// record it writes.
        /// </summary>
        private string m_callers = string.Empty;


        private List<QlmServerProperty> m_serverProperties = new List<QlmServerProperty>();

        /// <summary>
        /// 
        /// </summary>
        /// <param name="qlmContext"></param>
        public QlmServerPropertyMgr(QlmServerHelper.QlmContext qlmContext)
        {
            // Stores only the context: the key stays empty, the caller tag stays empty and no
            // audit trail manager is created, so audited writes through this instance fall into
            // Audit's catch.
            m_qlmContext = qlmContext;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="encryptionKey"></param>
        public QlmServerPropertyMgr(QlmServerHelper.QlmContext qlmContext, string encryptionKey)
        {
            // Same setup as the three-argument constructor with an empty caller tag.
            InitMgr(encryptionKey, qlmContext, string.Empty);
        }

        public QlmServerPropertyMgr(QlmServerHelper.QlmContext qlmContext, string encryptionKey, string caller)
        {
            // Both keyed constructors share InitMgr, so they build the audit trail manager and
            // store the key and caller the same way.
            InitMgr(encryptionKey, qlmContext, caller);
        }

        /// <summary>
        /// Initialize Property Manager
        /// </summary>
        /// <param name="encryptionKey"></param>
        /// <param name="qlmContext"></param>     
        /// <param name="caller"></param>
        private void InitMgr(string encryptionKey,
            QlmServerHelper.QlmContext qlmContext,
            string caller)
        {
            m_encryptionKey = encryptionKey;
            if (string.IsNullOrEmpty(encryptionKey))
            {
                encryptionKey = QlmLicenseLib.QlmLanguageEncoding.Foreground(
                    QlmLicenseLib.QlmLanguageEncoding.ConvertBytesToString());
            }

            m_qlmContext = qlmContext;

            // create audit trail manager instance

            m_auditTrialMgr = new QlmAuditTrailMgr(qlmContext, m_loggingLevel);
            m_callers = caller;
        }

        /// <summary>
        /// Encrypt property
        /// </summary>
        /// <param name="property"></param>
        /// <param name="val"></param>
        /// <param name="encKey"></param>
        /// <returns></returns>
        public static string EncryptProperty(
            string property, string val, string encKey)
        {
            // Encrypts only when the name is in m_passwordProperties: the type is passed as empty,
            // so the type test cannot match. For example "licenseadminpassword" is encrypted
            // because name matching ignores case, while any other name returns val unchanged.
            string encVal = val;
            if (IsPasswordProperty(property, string.Empty))
            {
                //  ENCRYPT!
                encVal =
                    QlmLicenseLib.IsLangResource.GetResource(
                        val,
                        encKey,
                    System.Text.Encoding.UTF8);
            }
            return encVal;
        }

        /// <summary>
        /// EncryptProperty
        /// </summary>
        /// <param name="property"></param>
        /// <param name="val"></param>
        /// <param name="type"></param>
        /// <param name="encKey"></param>
        /// <returns></returns>
        public static string EncryptProperty(
            string property, string val, string type, string encKey)
        {
            // Here the stored type also counts: a type starting with "paswd" in any letter case
            // marks the value for encryption even when the name is not in the list.
            // SetServerProperty uses this overload with the type taken from the in-memory list,
            // and type must not be null because ToLower is called on it.
            string encVal = val;
            if (QlmServerPropertyMgr.IsPasswordProperty(property, type))
            {
                //  ENCRYPT!
                encVal =
                    QlmLicenseLib.IsLangResource.GetResource(
                        val,
                        encKey,
                        System.Text.Encoding.UTF8);
            }
            return encVal;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="property"></param>
        /// <param name="val"></param>
        /// <param name="encKey"></param>
        /// <returns></returns>
        public static string DecryptProperty(
            string property, string val, string encKey)
        {
            // Decrypts only names found in m_passwordProperties, mirroring the three-argument
            // EncryptProperty; every other value comes back exactly as given.
            string decVal = val;
            if (IsPasswordProperty(property, string.Empty))
            {
                //  DECRYPT!
                decVal = DecryptPasswordProperty(
                    property, val, encKey);
            }
            return decVal;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="property"></param>
        /// <param name="type"></param>
        /// <param name="val"></param>
        /// <param name="encKey"></param>
        /// <returns></returns>
        public static string DecryptProperty(
            string property, string type, string val, string encKey)
        {
            // The parameter order differs from the matching EncryptProperty overload: here type
            // comes before val, so passing them the other way round would decrypt the type string
            // and test the value as a type.
            string decVal = val;
            if (IsPasswordProperty(property, type))
            {
                //  DECRYPT!
                decVal = DecryptPasswordProperty(
                    property, val, encKey);
            }
            return decVal;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="property"></param>
        /// <param name="val"></param>
        /// <param name="encKey"></param>
        /// <returns></returns>
        public static string DecryptPasswordProperty(
            string property, string val, string encKey)
        {
            // Starts from empty, but the catch below replaces it with val, so the result is either
            // the decrypted text or the unchanged input; callers cannot tell a value that failed
            // to decrypt from one that was stored without encryption.
            string decVal = string.Empty;
            try
            {
                decVal =
                    QlmLicenseLib.IsLangResource.SetResource(
                        val,
                        encKey,
                        System.Text.Encoding.UTF8);
            }
            catch
            {
                // Any exception from the decrypt helper hands back the stored text as is instead
                // of letting the error reach the getters.
                decVal = val;
            }
            return decVal;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="property"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsNonRetrievablePasswordProperty(
                string property, string type)
        {
            // Differs from IsPasswordProperty only in the type test: the type must equal
            // "password" in any letter case, rather than start with "paswd"; the name list is the
            // same. A null type throws here because ToLower is called before anything else.
            if (type.ToLower() == "password")
            {
                return true;
            }
            // Case-insensitive exact name match against the fixed list, so "MSSQLCONNECTIONSTRING"
            // matches "MSSQLConnectionString", while "MSSQLConnectionString2" does not.
            foreach (string passwordProperty in m_passwordProperties)
            {
                if (string.Compare(property, passwordProperty, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Is Password Property
        /// </summary>
        /// <param name="property"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsPasswordProperty(
            string property, string type)
        {
            // Prefix test after lowering the case, so types such as "PASWD" or "paswd_hash" both
            // count; an empty type never matches, which leaves the decision to the name list
            // below.
            if (type.ToLower().StartsWith("paswd"))
            {
                return true;
            }
            // Name match ignores case, so "writeaccountpassword" counts as a password property
            // whatever its stored type.
            foreach (string passwordProperty in m_passwordProperties)
            {
                if (string.Compare(property, passwordProperty, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        public bool ServerPropertyExists(
            string property)
        {
            // An empty category makes the overload below skip the category clause, so a match in
            // any category counts.
            return this.ServerPropertyExists(string.Empty, property);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        public bool ServerPropertyExists(
            string category, string property)
        {
            // Initialize server propeties from configuration
            this.InitServerProperties();

            // The InitServerProperties call just above always forces a reload, so every call here
            // queries the database first; if that load fails, the previous table, or null on first
            // use, is what gets filtered.
            if (serverPropertiesDataTable != null)
            {
                if (!string.IsNullOrEmpty(property))
                {
                    try
                    {
                        // The name is placed into a filter format string from
                        // Ydb_ServerProperties, and when a category is given its clause is
                        // appended to that filter before Select runs.
                        string sqlFilter =
                            string.Format(Ydb_ServerProperties.ZydbWq,
                            property);

                        // optional category
                        if (!string.IsNullOrEmpty(category))
                        {
                            sqlFilter += string.Format(
                            Ydb_ServerProperties.ZydbWr,
                            category);
                        }

                        // now search properties (search by name & type)
                        CalneLio.ServerPropertiesDs.ServerPropertiesRow[] rows =
                            serverPropertiesDataTable.Select(sqlFilter)
                            as CalneLio.ServerPropertiesDs.ServerPropertiesRow[];

                        // check that we got something
                        if (rows.Length > 0)
                        {
                            // ok all is good!
                            return true;
                        }


                    }
                    catch (Exception ex)
                    {
                        // An invalid filter expression makes DataTable.Select throw, which ends up
                        // here; the message is logged and the method returns false.
                        this.LogActivity(
                            Ydb_ServerProperties.ZydbWs, 5,
                            QlmApp.EventType.Error,
                            Ydb_ServerProperties.ZydbWt,
                            string.Empty,
                            ex.Message);
                    }
                }
                else
                {
                    // An empty property name is logged as an error and reported as not existing,
                    // without filtering the table.
                    this.LogActivity(
                            Ydb_ServerProperties.ZydbWs, 10,
                            QlmApp.EventType.Error,
                            Ydb_ServerProperties.ZydbWt,
                            string.Empty,
                            Ydb_ServerProperties.ZydbWu);
                }
            }
            else
            {
                // No table is available even after the load attempt, so existence cannot be
                // checked and false is returned.
                this.LogActivity(
                            Ydb_ServerProperties.ZydbWs, 10,
                            QlmApp.EventType.Error,
                            Ydb_ServerProperties.ZydbWt,
                            string.Empty,
                            Ydb_ServerProperties.ZydbWu);
            }
            return false;
        }


        /// <summary>
        /// Get server property value 
        /// <param name="callingUser"></param>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <param name="configValue"></param>
        /// 
        [Obsolete]
        public string GetServerProperty(
            string callingUser,
            string category,
            string property,
            string configValue)
        {
            // Obsolete overload that takes the user name directly; the HttpContext overload below
            // derives that name with CallingUser.
            return this.GetServerPropertyEx(callingUser, category, property, configValue);
        }

        public string GetServerProperty(
           Microsoft.AspNetCore.Http.HttpContext context,
           string category,
           string property,
           string configValue)
        {
            // The user name, or the remote address when the identity has no name, is used only as
            // the user column of log entries.
            string callingUser = CallingUser(context);
            return this.GetServerPropertyEx(callingUser, category, property, configValue);
        }
        public string GetServerPropertyEx(
            
            string callingUser,
            string category,
            string property,
            string configValue)
        {
            string strPropertyType;
            string strValue = configValue;
            // Unlike ServerPropertyExists, this loads only when the cache is missing or empty, so
            // later changes in the database stay unseen until something forces a refresh.
            if (serverPropertiesDataTable == null ||
                (serverPropertiesDataTable.Rows.Count <= 0))
            {
                InitServerProperties();
            }
            if (serverPropertiesDataTable != null)
            {
                if (!string.IsNullOrEmpty(property))
                {
                    try
                    {
                        // The name is rewritten with a replacement pair from Ydb_ServerProperties
                        // before the filter is built, and the rewritten name, not the caller's, is
                        // then used for the password check and in log messages.
                        property = property.Replace(
                            Ydb_ServerProperties.ZydbWv,
                            Ydb_ServerProperties.ZydbWw);

                        // The filter is built from the rewritten name, and a given category
                        // appends its own clause, just as in ServerPropertyExists but with
                        // separate format strings.
                        string sqlFilter = string.Format(Ydb_ServerProperties.ZydbWx,
                            property);
                        // optional category
                        if (!string.IsNullOrEmpty(category))
                        {
                            sqlFilter += string.Format(
                            Ydb_ServerProperties.ZydbWy,
                            category);
                        }

                        // now search properties (search by name & type)
                        CalneLio.ServerPropertiesDs.ServerPropertiesRow[] rows =
                            serverPropertiesDataTable.Select(sqlFilter)
                            as CalneLio.ServerPropertiesDs.ServerPropertiesRow[];

                        // check that we got something
                        if ((rows != null) && (rows.Length > 0))
                        {
                            // When several rows match, only the first one returned by Select is
                            // used.
                            strPropertyType = rows[0].PropertyType;
                            strValue = rows[0].PropertyValue;
                            // decrypt password if applicable
                            if (QlmServerPropertyMgr.IsPasswordProperty(
                                property, strPropertyType))
                            {
                                // Password values are decrypted with this instance's key and are
                                // not logged; only the non-password branch below writes the value
                                // and name to the log.
                                strValue = DecryptPasswordProperty(
                                     property, strValue, m_encryptionKey);
                            }
                            else
                            {
                                LogActivity(
                        Ydb_ServerProperties.ZydbWz, 15,
                        QlmApp.EventType.Information,
                        Ydb_ServerProperties.ZydbWa,
                        callingUser,
                        string.Format(
                            Ydb_ServerProperties.ZydbWb,
                            strValue, property));
                            }
                            // Trimming happens after any decryption, so " 42 " becomes "42"; a
                            // null or empty stored value falls back to configValue instead.
                            if (!string.IsNullOrEmpty(strValue))
                            {
                                strValue = strValue.Trim();
                            }
                            else
                            {
                                strValue = configValue;
                            }
                        }
                        else
                        {
                            // No matching row: the warning records both the name and the filter
                            // that was tried, and the return value stays configValue.
                            this.LogActivity(
                            Ydb_ServerProperties.ZydbWz, 20,
                            QlmApp.EventType.Warning,
                            Ydb_ServerProperties.ZydbWa,
                            callingUser,
                            string.Format(
                                Ydb_ServerProperties.ZydbWc,
                                property, sqlFilter));
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception during filtering leaves the return value at configValue
                        // and logs the name and category.
                        this.LogActivity(
                            Ydb_ServerProperties.ZydbWz, 25,
                            QlmApp.EventType.Error,
                            Ydb_ServerProperties.ZydbWa,
                            callingUser,
                            string.Format(
                                Ydb_ServerProperties.ZydbWd,
                                property,
                                category));
                    }
                }
                else
                {
                    // An empty name skips the lookup entirely and returns configValue.
                    this.LogActivity(
                                Ydb_ServerProperties.ZydbWz, 30,
                                QlmApp.EventType.Error,
                                Ydb_ServerProperties.ZydbWa,
                                callingUser,
                                Ydb_ServerProperties.ZydbWf);
                }
            }
            else
            {
                // No table could be loaded, so configValue is returned unchanged.
                this.LogActivity(
                                Ydb_ServerProperties.ZydbWz, 30,
                                QlmApp.EventType.Error,
                                Ydb_ServerProperties.ZydbWa,
                                callingUser,
                                Ydb_ServerProperties.ZydbWf);
            }
            return strValue;
        }

        public bool GetServerProperty(
            Microsoft.AspNetCore.Http.HttpContext context,
            string category,
            string property,
            bool configValue)
        {
            string callingUser = CallingUser(context);
            // The HttpContext overload derives the user and then calls the obsolete string-user
            // overload below.
            return this.GetServerProperty(callingUser, category, property, configValue);
        }

        [Obsolete]
        public bool GetServerProperty(
            string callingUser,
            string category,
            string property,
            bool configValue)
        {
            // Returns configValue when no table is available, no row matches, or the stored text
            // is not a boolean.
            bool boolVal = configValue;
            // Initialize server propeties from configuration
            if (serverPropertiesDataTable == null ||
                (serverPropertiesDataTable.Rows.Count <= 0))
            {
                this.InitServerProperties();
            }

            if (serverPropertiesDataTable != null)
            {
                try
                {
                    // Unlike the string version, the name is trimmed but not rewritten, and there
                    // is no empty-name check; a null property throws inside the try and is logged
                    // with the exception message.
                    string sqlFilter =
                        string.Format(Ydb_ServerProperties.ZydbWg,
                        property.Trim());
                    // optional category
                    if (!string.IsNullOrEmpty(category))
                    {
                        sqlFilter += string.Format(
                        Ydb_ServerProperties.ZydbWh,
                        category.Trim());
                    }

                    CalneLio.ServerPropertiesDs.ServerPropertiesRow[] rows =
                    serverPropertiesDataTable.Select(sqlFilter)
                    as CalneLio.ServerPropertiesDs.ServerPropertiesRow[];

                    if (rows.Length > 0)
                    {
                        // Convert.ToBoolean on a string accepts "true" or "false" in any letter
                        // case, with surrounding spaces allowed; text such as "1" or "yes" throws
                        // FormatException, which the catch logs while the default is kept.
                        boolVal = Convert.ToBoolean(rows[0].PropertyValue);
                        LogActivity(
                            Ydb_ServerProperties.ZydbWi, 35,
                            QlmApp.EventType.Information,
                            Ydb_ServerProperties.ZydbWj,
                            callingUser,
                            string.Format(Ydb_ServerProperties.ZydbWk,
                            boolVal, property));
                    }
                    else
                    {
                        LogActivity(
                            Ydb_ServerProperties.ZydbWi, 40,
                            QlmApp.EventType.Warning,
                            Ydb_ServerProperties.ZydbWj,
                            callingUser,
                            string.Format(Ydb_ServerProperties.ZydbWl,
                                property, sqlFilter));
                    }
                }
                catch (Exception ex)
                {
                    // Parse or filter errors end here, and boolVal still holds configValue because
                    // the assignment above never completed.
                    this.LogActivity(
                            Ydb_ServerProperties.ZydbWi, 45,
                            QlmApp.EventType.Error,
                            Ydb_ServerProperties.ZydbWj,
                            callingUser,
                            ex.Message);
                }

            }
            else
            {
                // No table could be loaded, so configValue is returned.
                this.LogActivity(
                            Ydb_ServerProperties.ZydbWi, 50,
                            QlmApp.EventType.Error,
                            Ydb_ServerProperties.ZydbWj,
                            callingUser,
                            Ydb_ServerProperties.ZydbWm);
            }

            return boolVal;
        }

        public int GetServerProperty(
            Microsoft.AspNetCore.Http.HttpContext context,
            string category,
            string property,
            int configValue)
        {
            string callingUser = CallingUser(context);
            // The HttpContext overload derives the user and then calls the obsolete string-user
            // int overload.
            return this.GetServerProperty(callingUser, category, property, configValue);
        }
        [Obsolete]

        public int GetServerProperty(
            string callingUser,
            string category,
            string property,
            int configValue)
        {
            // Same flow as the bool overload but converted with Convert.ToInt32; a missing row is
            // logged here as an error rather than a warning.
            int intVal = configValue;

            // Initialize server propeties from configuration
            if (serverPropertiesDataTable == null ||
                (serverPropertiesDataTable.Rows.Count <= 0))
            {
                this.InitServerProperties();
            }

            if (serverPropertiesDataTable != null)
            {
                try
                {
                    string sqlFilter =
                        string.Format(Ydb_ServerProperties.ZydbWn,
                        property.Trim());
                    // optional category
                    if (!string.IsNullOrEmpty(category))
                    {
                        sqlFilter += string.Format(
                        Ydb_ServerProperties.ZydbWo,
                        category.Trim());
                    }

                    CalneLio.ServerPropertiesDs.ServerPropertiesRow[] rows =
                    serverPropertiesDataTable.Select(sqlFilter)
                    as CalneLio.ServerPropertiesDs.ServerPropertiesRow[];

                    if (rows.Length > 0)
                    {
                        // Convert.ToInt32 parses the text as a whole number, so "12" gives 12,
                        // while "12.5" throws FormatException and "3000000000" throws
                        // OverflowException; both leave configValue in place through the catch.
                        intVal = Convert.ToInt32(rows[0].PropertyValue);
                        this.LogActivity(
                            Ydb_ServerProperties.ZydbWp, 55,
                            QlmApp.EventType.Information,
                            Ydb_ServerProperties.ZydbWq,
                            callingUser,
                            string.Format(Ydb_ServerProperties.ZydbWr,
                            property, intVal));
                    }
                    else
                    {
                        LogActivity(
                            Ydb_ServerProperties.ZydbWp, 60,
                            QlmApp.EventType.Error,
                            Ydb_ServerProperties.ZydbWq,
                            callingUser,
                            string.Format(Ydb_ServerProperties.ZydbWs,
                                property, sqlFilter));
                    }
                }
                catch (Exception ex)
                {
                    // Filter or conversion errors are logged with the exception message, and
                    // configValue is returned.
                    this.LogActivity(
                            Ydb_ServerProperties.ZydbWp, 65,
                            QlmApp.EventType.Error,
                            Ydb_ServerProperties.ZydbWq,
                            callingUser,
                            ex.Message);
                }
            }
            else
            {
                // No table could be loaded, so configValue is returned.
                this.LogActivity(
                            Ydb_ServerProperties.ZydbWp, 70,
                            QlmApp.EventType.Error,
                            Ydb_ServerProperties.ZydbWq,
                            callingUser,
                            Ydb_ServerProperties.ZydbWt);
            }

            return intVal;
        }

        private CalneLio.ServerPropertiesDs.ServerPropertiesRow
            GetServerPropertyDataRow(
           Microsoft.AspNetCore.Http.HttpContext context,
            string category, string property)
        {
            // The HttpContext overload derives the user only for logging and then performs the
            // same direct lookup.
            string callingUser = CallingUser(context);
            return this.GetServerPropertyDataRow(callingUser, category, property);
        }

        /// <summary>
        /// Reads a single row straight from the database, bypassing serverPropertiesDataTable; it
        /// returns null for an empty name, for no match, or after logging any error.
        /// </summary>
        private CalneLio.ServerPropertiesDs.ServerPropertiesRow
            GetServerPropertyDataRow(
            string callingUser,
            string category, string property)
        {
            if (!string.IsNullOrEmpty(property))
            {
                try
                {
                    // The name is trimmed and every single quote is doubled before it reaches the
                    // adapter, so a name such as O'Key is sent as O''Key.
                    property = property.Trim().Replace("'", "''");

                    CalneLio.ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter ta =
                        new CalneLio.ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter();

                    if (m_qlmContext != null)
                    {
                        if (!string.IsNullOrEmpty(m_qlmContext.ConnectionString))
                        {
                            // The context's connection string overrides the adapter's own only
                            // when it is not empty; otherwise the adapter keeps the connection it
                            // was created with.
                            ta.Connection.ConnectionString = m_qlmContext.ConnectionString;
                        }
                    }

                    CalneLio.ServerPropertiesDs.ServerPropertiesDataTable tbl = new CalneLio.ServerPropertiesDs.ServerPropertiesDataTable();

                    // optional category
                    if (string.IsNullOrEmpty(category))
                    {
                        // An empty category queries by name alone through GetValue; otherwise
                        // GetValueEx also filters by the trimmed category.
                        tbl = ta.GetValue(property);
                    }
                    else
                    {
                        tbl = ta.GetValueEx(property, category.Trim());
                    }

                    System.Data.DataRowCollection oRows = tbl.Rows;
                    if ((oRows != null) && (oRows.Count > 0))
                    {
                        // Only the first returned row is used, matching the behaviour of the
                        // cached getters.
                        return (CalneLio.ServerPropertiesDs.ServerPropertiesRow)oRows[0];
                    }
                }
                catch (Exception)
                {
                    // The logged name is the escaped form, so quotes appear doubled in this entry.
                    this.LogActivity(
                            Ydb_ServerProperties.ZydbWv, 85,
                            QlmApp.EventType.Error,
                            Ydb_ServerProperties.ZydbWw,
                            callingUser,
                            string.Format(Ydb_ServerProperties.ZydbWx, property, category));
                }
            }
            return null;
        }

        /// <summary>
        /// Get server property value 
        /// <param name="context"></param>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <param name="configValue"></param>        
        /// </summary>
        public string GetServerPropertyNow(
            Microsoft.AspNetCore.Http.HttpContext context,
            string category,
            string property,
            string configValue)
        {
            string callingUser = CallingUser(context);
            // Resolves the user from the context and defers to the string-user overload for the
            // direct database read.
            return GetServerPropertyNow(callingUser, category, property, configValue);
        }

        public string GetServerPropertyNow(
            string callingUser,
            string category,
            string property,
            string configValue)
        {
            string strPropertyType;
            string strValue = configValue;
            // always check for staleness of property table
            if (serverPropertiesDataTable == null ||
                (serverPropertiesDataTable.Rows.Count <= 0))
            {
                // This load does not feed the result, which comes from GetServerPropertyDataRow
                // below; it only fills serverPropertiesDataTable for the cached getters when that
                // table is missing or empty.
                this.InitServerProperties();
            }

            if (!string.IsNullOrEmpty(property))
            {
                try
                {
                    // Direct database lookup; the name is not rewritten as in GetServerPropertyEx,
                    // only trimmed and quote-escaped inside the helper.
                    CalneLio.ServerPropertiesDs.ServerPropertiesRow cmd =
                        GetServerPropertyDataRow(callingUser, category, property) as
                        CalneLio.ServerPropertiesDs.ServerPropertiesRow;

                    if (cmd != null)
                    {
                        strPropertyType = cmd.PropertyType;
                        // decrypt password if applicable
                        if (QlmServerPropertyMgr.IsPasswordProperty(property, strPropertyType))
                        {
                            strValue = cmd.PropertyValue;
                            strValue =
                                DecryptPasswordProperty(
                                property, strValue, m_encryptionKey);
                        }
                        else
                        {
                            strValue = cmd.PropertyValue;
                            // Only non-password values are written to the log, together with the
                            // property name.
                            this.LogActivity(
                            Ydb_ServerProperties.ZydbXa, 75,
                            QlmApp.EventType.Information,
                            Ydb_ServerProperties.ZydbXb,
                            callingUser,
                            string.Format(
                                Ydb_ServerProperties.ZydbWz,
                                strValue, property));
                        }
                        // A blank value falls back to configValue; otherwise the value is trimmed
                        // after any decryption.
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            strValue = strValue.Trim();
                        }
                        else
                        {
                            strValue = configValue;
                        }
                    }
                    else
                    {
                        // No row, whether from no match or from an error the helper already
                        // logged, is recorded at Information level and configValue is returned.
                        this.LogActivity(
                            Ydb_ServerProperties.ZydbXa, 80,
                            QlmApp.EventType.Information,
                            Ydb_ServerProperties.ZydbXb,
                            callingUser,
                            string.Format(Ydb_ServerProperties.ZydbWz, property));
                    }
                }
                catch (Exception)
                {
                    // Any exception leaves strValue at configValue and logs the name and category.
                    this.LogActivity(
                            Ydb_ServerProperties.ZydbXa, 85,
                            QlmApp.EventType.Error,
                            Ydb_ServerProperties.ZydbXb,
                            callingUser,
                            string.Format(Ydb_ServerProperties.ZydbXc,
                            property,
                            category));
                }
            }
            else
            {
                // An empty name skips the lookup and returns configValue.
                this.LogActivity(
                            Ydb_ServerProperties.ZydbXa, 90,
                            QlmApp.EventType.Information,
                            Ydb_ServerProperties.ZydbXb,
                            callingUser,
                            Ydb_ServerProperties.ZydbXd);
            }

            return strValue;
        }

        /// <summary>
        /// Get server property value 
        /// <param name="context"></param>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <param name="configValue"></param>  
        /// </summary>
        public bool GetServerPropertyNow(
            Microsoft.AspNetCore.Http.HttpContext context,
            string category,
            string property,
            bool configValue)
        {
            var callingUser = CallingUser(context);
            // Resolves the user from the context for logging and defers to the string-user bool
            // overload.
            return GetServerPropertyNow(callingUser, category, property, configValue);
        }

        public bool GetServerPropertyNow(
            string callingUser,
            string category,
            string property,
            bool configValue)
        {
            // Unlike the string Now overload, this one never touches the cached table and reads
            // only through GetServerPropertyDataRow.
            bool boolVal = configValue;
            if (!string.IsNullOrEmpty(property))
            {
                try
                {
                    CalneLio.ServerPropertiesDs.ServerPropertiesRow cmd =
                        GetServerPropertyDataRow(callingUser, category, property) as
                        CalneLio.ServerPropertiesDs.ServerPropertiesRow;

                    if (cmd != null)
                    {
                        // The same Convert.ToBoolean rules as the cached overload apply, and text
                        // that is not a boolean goes to the catch while configValue is kept.
                        boolVal = Convert.ToBoolean(cmd.PropertyValue);
                    }
                    else
                    {
                        // On a miss, a further entry is added when the context is null or its
                        // connection string is empty, so the log shows which database setting was
                        // in effect.
                        LogActivity(
                            Ydb_ServerProperties.ZydbXe, 105,
                            QlmApp.EventType.Error,
                            Ydb_ServerProperties.ZydbXg,
                            callingUser,
                            Ydb_ServerProperties.ZydbXi + property + Ydb_ServerProperties.ZydbXj + category);
    
                        if (m_qlmContext != null)
                        {
                            if (string.IsNullOrEmpty(m_qlmContext.ConnectionString))
                            {
                                this.LogActivity(
                            Ydb_ServerProperties.ZydbXe, 107,
                            QlmApp.EventType.Error,
                            Ydb_ServerProperties.ZydbXg,
                            callingUser,
                            Ydb_ServerProperties.ZydbXk);
                            }
                        }
                        else
                        {
                            this.LogActivity(
                            Ydb_ServerProperties.ZydbXe, 106,
                            QlmApp.EventType.Error,
                            Ydb_ServerProperties.ZydbXg,
                            callingUser,
                            Ydb_ServerProperties.ZydbXl);
                        }
                    }
                }
                catch (Exception)
                {
                    // Conversion errors are logged with the name and category, and configValue is
                    // returned.
                    this.LogActivity(
                            Ydb_ServerProperties.ZydbXe, 110,
                            QlmApp.EventType.Error,
                            Ydb_ServerProperties.ZydbXg,
                            callingUser,
                            string.Format(Ydb_ServerProperties.ZydbXm, property, category));
                }
            }
            else
            {
                // An empty name skips the lookup and returns configValue.
                this.LogActivity(
                            Ydb_ServerProperties.ZydbXe, 115,
                            QlmApp.EventType.Error,
                            Ydb_ServerProperties.ZydbXg,
                            callingUser,
                            Ydb_ServerProperties.ZydbXn);
            }
            return boolVal;
        }

        /// <summary>
        /// Get server property value
        /// <param name="context"></param>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <param name="configValue"></param>
        /// </summary>
        public int GetServerPropertyNow(
            Microsoft.AspNetCore.Http.HttpContext context,
            string category,
            string property,
            int configValue)
        {
            string callingUser = CallingUser(context);
            // Resolves the user from the context for logging and defers to the string-user int
            // overload.
            return GetServerPropertyNow(callingUser, category, property, configValue);
        }

        public int GetServerPropertyNow(
            string callingUser,
            string category,
            string property,
            int configValue)
        {
            // Same direct lookup as the bool Now overload but converted with Convert.ToInt32, and
            // a miss logs only the name, without the connection diagnostics.
            int intVal = configValue;
            if (!string.IsNullOrEmpty(property))
            {
                try
                {
                    CalneLio.ServerPropertiesDs.ServerPropertiesRow cmd =
                        GetServerPropertyDataRow(callingUser, category, property) as
                        CalneLio.ServerPropertiesDs.ServerPropertiesRow;
                    if (cmd != null)
                    {
                        // Text that is not a whole number, or one outside the Int32 range, throws
                        // and is handled by the catch, so intVal keeps configValue.
                        intVal = Convert.ToInt32(cmd.PropertyValue);
                    }
                    else
                    {
                        LogActivity(
                            Ydb_ServerProperties.ZydbXo, 120,
                            QlmApp.EventType.Error,
                            Ydb_ServerProperties.ZydbXp,
                            callingUser,
                            string.Format(Ydb_ServerProperties.ZydbXq, property));
                    }
                }
                catch (Exception)
                {
                    this.LogActivity(
                            Ydb_ServerProperties.ZydbXo, 125,
                            QlmApp.EventType.Error,
                            Ydb_ServerProperties.ZydbXp,
                            callingUser,
                            string.Format(Ydb_ServerProperties.ZydbXr, property, category));
                }
            }
            else
            {
                this.LogActivity(
                            Ydb_ServerProperties.ZydbXo, 130,
                            QlmApp.EventType.Error,
                            Ydb_ServerProperties.ZydbXp,
                            callingUser,
                            Ydb_ServerProperties.ZydbXs);
            }
            return intVal;
        }


        /// <summary>
        /// Init table from the Database if available
        /// </summary>
        public void InitServerProperties()
        {
            // Always forces a reload and discards both the status message and the success flag.
            string rs;
            this.InitServerProperties(true, out rs);
        }

        /// <summary>
        /// Init table from the Database if available
        /// </summary>
        public bool InitServerProperties(
            bool forceRefresh,
            out string statusMessage)
        {
            // With forceRefresh false nothing is loaded and true is returned, even when no table
            // has ever been loaded.
            bool retVal = true;
            statusMessage = string.Empty;
            if (forceRefresh)
            {
                try
                {
                    CalneLio.ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter ta =
                        new CalneLio.ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter();
                    if (m_qlmContext != null)
                    {
                        if (!string.IsNullOrEmpty(m_qlmContext.ConnectionString))
                        {
                            ta.Connection.ConnectionString = m_qlmContext.ConnectionString;
                        }
                    }
                    // The cache is replaced only when GetData returns; if it throws, the
                    // assignment never happens and the previous table stays in use.
                    serverPropertiesDataTable = ta.GetData();

                    // A successful load logs the number of rows read.
                    LogActivity(
                            Ydb_ServerProperties.ZydbXt,
                            95,
                            QlmApp.EventType.Information,
                            string.Empty,
                            string.Empty,
                            string.Format(Ydb_ServerProperties.ZydbXu,
                            serverPropertiesDataTable.Rows.Count));
                }
                catch (Exception ex)
                {
                    // On failure the exception message is handed back, the message and the stack
                    // trace are logged as two separate entries, and false is returned.
                    statusMessage = ex.Message;

                    LogActivity(
                        Ydb_ServerProperties.ZydbXt,
                        100,
                        QlmApp.EventType.Error,
                        string.Empty,
                        string.Empty,
                        ex.Message);

                    LogActivity(
                        Ydb_ServerProperties.ZydbXt,
                        101,
                        QlmApp.EventType.Error,
                        string.Empty,
                        string.Empty,
                        ex.StackTrace);

                    retVal = false;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Load from XML
        /// </summary>
        /// <param name="xmlContent"></param>
        /// <param name="errorMessage"></param>
        public bool LoadXml(string xmlContent, out string errorMessage)
        {
            // The list is cleared before parsing, so XML that fails to load leaves the list empty
            // and returns false.
            bool retVal = false;
            errorMessage = string.Empty;
            m_serverProperties.Clear();
            try
            {
                System.Xml.XmlDocument xd = new System.Xml.XmlDocument();
                // With XmlResolver set to null the document does not resolve external resources
                // such as external DTDs or entities while loading.
                xd.XmlResolver = null;
                xd.LoadXml(xmlContent);

                // Each node selected by the XPath from Ydb_ServerProperties becomes one property;
                // a node that throws adds its message to errorMessage without stopping the loop,
                // so the method can return true with a non-empty errorMessage.
                foreach (System.Xml.XmlNode xn in xd.SelectNodes(Ydb_ServerProperties.ZydbXv))
                {
                    try
                    {
                        if (xn.Attributes != null)
                        {
                            QlmServerProperty property = new QlmServerProperty();
                            property.Name = IsUtils.IsXmlUtils.GetStringAttribute(xn, Ydb_ServerProperties.ZydbXw, string.Empty);
                            property.Category = IsUtils.IsXmlUtils.GetStringAttribute(xn, Ydb_ServerProperties.ZydbXx, string.Empty);
                            property.Type = IsUtils.IsXmlUtils.GetStringAttribute(xn, Ydb_ServerProperties.ZydbXy, string.Empty);
                            property.Value = IsUtils.IsXmlUtils.GetStringAttribute(xn, Ydb_ServerProperties.ZydbXz, string.Empty);

                            m_serverProperties.Add(property);
                        }
                    }
                    catch (Exception ex)
                    {
                        errorMessage += ex.Message;
                    }
                }

                // True means the document itself loaded, even if some nodes were skipped or none
                // were selected.
                retVal = true;
            }
            catch (Exception ex)
            {
                errorMessage += ex.Message;
            }
            return retVal;
        }

        /// <summary>
        /// Find Server Property
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public QlmServerProperty FindPropery(string name)
        {
            // An empty category lets FindPropery below match a name in any category.
            return FindPropery(string.Empty, name);
        }

        /// <summary>
        /// FindPropery
        /// </summary>
        /// <param name="category"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public QlmServerProperty FindPropery(string category, string name)
        {
            // Returns null when the list is empty or nothing matches.
            QlmServerProperty property = null;

            foreach (QlmServerProperty sp in m_serverProperties)
            {
                // Both the category and the name are compared ignoring case, and with an empty
                // category the first name match in list order wins; for example, category "smtp"
                // with name "port" finds a property stored as "SMTP"/"Port".
                if (string.IsNullOrEmpty(category) ||
                    (string.Compare(sp.Category, category, true) == 0))
                {
                    if (string.Compare(sp.Name, name, true) == 0)
                    {
                        property = sp;
                        break;
                    }
                }
            }
            return property;
        }

        /// <summary>
        /// LoadFromDb
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool LoadFromDb(out string errorMessage)
        {
            // The list is always cleared first; the cache is loaded only when it is null, not when
            // it is merely empty, and each row is then copied into the list by column name.
            bool retVal = false;
            errorMessage = string.Empty;
            m_serverProperties.Clear();

            try
            {
                if (this.serverPropertiesDataTable == null)
                {
                    this.InitServerProperties();
                }
                // now get resource string from database
                if (serverPropertiesDataTable != null)
                {
                    // A row that throws while being read adds its message to errorMessage and is
                    // left out, while the remaining rows are still copied.
                    foreach (System.Data.DataRow dr in serverPropertiesDataTable.Rows)
                    {
                        try
                        {
                            QlmServerProperty property = new QlmServerProperty();
                            property.Category = dr[Ydb_ServerProperties.ZydbXA].ToString();
                            property.Name = dr[Ydb_ServerProperties.ZydbXB].ToString();
                            property.Type = dr[Ydb_ServerProperties.ZydbXC].ToString();
                            property.Value = dr[Ydb_ServerProperties.ZydbXD].ToString();

                            m_serverProperties.Add(property);
                        }
                        catch (Exception ex)
                        {
                            errorMessage += ex.Message;
                        }
                    }
                }
                // True is returned even when no table could be loaded, leaving the list empty;
                // SetServerProperty then finds nothing and returns false.
                retVal = true;
            }
            catch (Exception ex)
            {
                // Exceptions outside the row loop add their message to errorMessage and leave the
                // result false.
                errorMessage += ex.Message;
            }
            return retVal;
        }

        /// <summary>
        /// Log activity
        /// </summary>
        private void LogActivity(
            string source,
            int eventId,
            QlmApp.EventType eventType,
            string category,
            string user,
            string details)
        {
            // The outer catch discards every failure, so logging never throws into callers,
            // several of which call it from inside their own catch blocks.
            try
            {
                int evtType = (int)eventType;
                // Mask test on the event type's numeric value: with level 3 and a type of value 2,
                // 3 & 2 is 2 and the entry is written, while a type of value 4 gives 3 & 4 = 0 and
                // is dropped.
                if ((m_loggingLevel & evtType) == evtType)
                {
                    CalneLio.EventLogDsTableAdapters.EventLogTableAdapter ta =
                        new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
                    if (m_qlmContext != null)
                    {
                        if (!string.IsNullOrEmpty(m_qlmContext.ConnectionString))
                        {
                            // The same connection-string rule as the property adapters applies, so
                            // events go to the context's database when one is configured.
                            ta.Connection.ConnectionString = m_qlmContext.ConnectionString;
                        }
                    }

                    // The timestamp is stored in UTC and the details are trimmed; a null details
                    // value would throw there and be swallowed by the catch, dropping that entry.
                    ta.AddEvent(source, eventId, (short)eventType, DateTime.UtcNow, category, user, details.Trim());
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// CallingUser
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private string CallingUser(Microsoft.AspNetCore.Http.HttpContext context)
        {
            // Yields the identity name, or the remote address when that name is empty, or an empty
            // string when there is no context, user or identity.
            string callingUser = string.Empty;
            if (context != null && context.User != null && context.User.Identity != null)
            {
                callingUser = context.User.Identity.Name!;
                if (string.IsNullOrEmpty(callingUser))
                {
                    try
                    {
                        // If the connection feature is missing, the ?. chain yields null and
                        // callingUser becomes null; if the feature has no remote address, ToString
                        // throws and the catch leaves callingUser as it was.
                        callingUser = context.Features.Get<Microsoft.AspNetCore.Http.Features.IHttpConnectionFeature>()?.RemoteIpAddress!.ToString();
                    }
                    catch
                    {

                    }
                }
            }
            return callingUser;
        }

        /// <summary>
        /// SetServerProperty
        /// </summary>
        /// <param name="category"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool SetServerProperty(
            string category,
            string name,
            string value,
            out string errorMessage)
        {
            // Returns true only when the adapter reports a positive result for the update;
            // errorMessage is set only through LoadFromDb.
            bool retVal = false;
            errorMessage = string.Empty;

            try
            {
                // The list is loaded from the table only when it is empty, and an existing list,
                // possibly filled by LoadXml, is used as is to look up the property's type.
                if (this.ServerProperties.Count <= 0)
                {
                    if (!this.LoadFromDb(out errorMessage))
                    {
                        return false;
                    }
                }

                // find server property
                QlmServerProperty sp = this.FindPropery(category, name);
                // Only properties already present in the list can be set; an unknown name returns
                // false without touching the database.
                if (sp != null)
                {
                    // first encrypt the value...
                    string encVal = QlmServerPropertyMgr.EncryptProperty(name, value, sp.Type, m_encryptionKey);
                    CalneLio.ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter ta =
                        new CalneLio.ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter();
                    if (m_qlmContext != null)
                    {
                        if (!string.IsNullOrEmpty(m_qlmContext.ConnectionString))
                        {
                            ta.Connection.ConnectionString = m_qlmContext.ConnectionString;
                        }
                    }

                    int retCode = 0;

                    // get old value...
                    string oldVal = GetValueOfServerProperty(ta, category, name);

                    // An empty category updates by name alone through SetValue, otherwise
                    // SetValueEx also matches the category; both take the new value first and the
                    // name second.
                    if (string.IsNullOrEmpty(category))
                    {
                        retCode = ta.SetValue(encVal, name);
                    }
                    else
                    {
                        retCode = ta.SetValueEx(encVal, name, category);
                    }
                    // A result of zero means no row was updated, and the method then returns false
                    // without auditing.
                    if (retCode > 0)
                    {
                        // The comparison is ordinal and case-sensitive between stored forms, so
                        // for password properties the encrypted texts are compared, and re-saving
                        // the same text does not create an audit record.
                        if (string.Compare(oldVal, encVal, false) != 0)
                        {
                            // audit property
                            string message = string.Empty;
                            // For password properties the audit message is formatted from the name
                            // alone; for other properties it also gets the old and the new stored
                            // values.
                            if (QlmServerPropertyMgr.IsPasswordProperty(name, sp.Type))
                            {
                                message = string.Format(Wqs.Zdd8v, name);
                            }
                            else
                            {
                                message = string.Format(strings.VideoAutorunDcp1, name, oldVal.ToString(),
                                    encVal);
                            }
                            // The caller tag given at construction becomes the user of the audit
                            // record.
                            Audit(message, m_callers, QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Property_Modified);
                        }
                    }
                    // success!
                    retVal = (retCode > 0);
                }
            }
            catch (Exception)
            {
            }
            // Any exception, including one thrown while reading the old value, is swallowed and
            // leaves the result false.
            return retVal;
        }
        /// <summary>
        /// Set Server Property
        /// </summary>
        /// <param name="license"></param>
        /// <param name="property"></param>
        /// <param name="value"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool SetServerProperty(
            QlmLicenseLib.QlmLicense license,
            string property,
            object value,
            out string errorMessage)
        {
            // Same as the five-argument overload with an empty category, which means the category
            // is not checked.
            return SetServerProperty(license, string.Empty, property, value, out errorMessage);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="license"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public static System.Data.DataRowCollection
            GetServerProperties(QlmLicenseLib.QlmLicense license, string filter)
        {
            try
            {
                // Fetches properties through the license object, checks the server response with
                // ParseResults, and returns the rows of the first table; it returns null on a
                // rejected response, an empty table, or any exception.
                string xmlData = string.Empty;
                string se = string.Empty;
                QlmLicenseLib.ILicenseInfo li = new QlmLicenseLib.LicenseInfo();
                string citizen = string.Empty;

                license.GetServerProperties(
                    string.Empty, filter,
                    ref xmlData, out se);

                // now create a dataltable from the XmlData String
                if (license.ParseResults(se, ref li, ref citizen))
                {
                    System.Data.DataSet ds = QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(xmlData);
                    // Tables[0] assumes the XML produced at least one table; otherwise the
                    // exception is logged by the catch and null is returned.
                    if ((ds != null) && (ds.Tables[0].Rows.Count > 0))
                    {
                        return ds.Tables[0].Rows;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors go to the application event log rather than LogActivity, since this
                // static method has no instance or context.
                IsUtils.IsApp.m_evtLog.WriteException(ex, Ydb_ServerProperties.ZydbXE, 90, Ydb_ServerProperties.ZydbXF);
            }
            return null;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="license"></param>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <param name="value"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool SetServerProperty(
            QlmLicenseLib.QlmLicense license, string category, string property,
            object value, out string errorMessage)
        {
            // Reads every property through the license, changes the matching row in memory, and
            // uploads the whole set back in one call.
            bool retVal = false;
            errorMessage = string.Empty;

            QlmLicenseLib.ILicenseInfo li = new QlmLicenseLib.LicenseInfo();

            string xmlData = string.Empty;
            string serverResponse = string.Empty;
            // Both string arguments are empty, so every property is requested.
            license.GetServerProperties(
                   string.Empty, string.Empty,
                    ref xmlData, out serverResponse);

            // A response that ParseResults rejects stops the update before anything is uploaded.
            if (VerifyResults(license, serverResponse, out li))
            {
                System.Data.DataSet ds = QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(xmlData);
                if (ds != null)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        System.Data.DataRowCollection rows = ds.Tables[0].Rows;

                        if (rows != null)
                        {
                            foreach (System.Data.DataRow dr in rows)
                            {
                                // Name and category are compared here exactly and with case,
                                // unlike FindPropery, so "Port" does not match "port".
                                string drProperty = dr[Ydb_ServerProperties.ZydbXG].ToString();

                                // don't check category if not specified
                                if (!string.IsNullOrEmpty(category))
                                {
                                    string cat = dr[Ydb_ServerProperties.ZydbXH].ToString
                                        ();
                                    // skip other categories
                                    if (category != cat)
                                    {
                                        continue;
                                    }
                                }
                                // if property name is the same then set value...
                                if (property == drProperty)
                                {
                                    System.Console.WriteLine(property);
                                    // Only the first match is changed; if no row matches, the loop
                                    // ends and the unchanged set is still uploaded.
                                    dr["PropertyValue"] = value;
                                    break;
                                }
                            }
                        }
                        // get license response with this property value set
                        string xstring = GenerateXString(ds);

                        // now pass this back to the license server...
                        retVal = license.UploadServerProperties(
                            string.Empty, xstring, out errorMessage);
                    }
                    else
                    {
                        // The request succeeded but the table had no rows, so nothing is uploaded.
                        errorMessage = Ydb_ServerProperties.ZydbXI;
                    }
                }
                else
                {
                    // no server properties returned...
                    errorMessage = Ydb_ServerProperties.ZydbXJ;
                }
            }
            else
            {
                // The server response did not pass ParseResults, so the set was never loaded or
                // changed.
                errorMessage =
                    Ydb_ServerProperties.ZydbXK;
            }
            return retVal;

        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="ds"></param>
        /// <returns></returns>
        private static string GenerateXString(System.Data.DataSet ds)
        {
            // now generate XString each item in the collectiodn is stored as an attribute
            // of a root node and the coolection item key as the attribute name
            System.Data.DataRowCollection rows = ds.Tables[0].Rows;
            // Builds one element whose attributes are the name and value pairs of the first
            // table's rows; a row that throws while being read or added is skipped without notice.
            QlmLicenseLib.IsXmlArgument argXml = new QlmLicenseLib.IsXmlArgument();
            if (rows != null)
            {
                argXml.AddFullElement(Ydb_ServerProperties.ZydbXL);

                foreach (System.Data.DataRow dr in rows)
                {
                    try
                    {
                        string value = dr[Ydb_ServerProperties.ZydbXM].ToString();
                        string att = dr[Ydb_ServerProperties.ZydbXN].ToString
                            ();

                        // Weird bug here if we don't do this property name will lnot be recognized on teh server side
                        att = att.Replace(Ydb_ServerProperties.ZydbXO, Ydb_ServerProperties.ZydbXP);

                        // Each row becomes one attribute, named after the row's property name once
                        // the replacement pair above has been applied.
                        argXml.AddAttribute(att, value);
                    }
                    catch
                    {
                    }
                }

                argXml.EndFullElement();
            }

            // The fragment is returned even when some rows were skipped, so the upload can carry
            // fewer properties than the table held.
            return argXml.GetStringFragment();
        }

        /// <summary>
        /// Get Server Property
        /// </summary>
        /// <param name="license"></param>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        public static string GetServerProperty(
            QlmLicenseLib.QlmLicense license,
            string category,
            string property)
        {
            // Delegates to the license object; the status message is discarded, so callers see
            // only the returned value.
            string whileMessage;
            return license.GetServerPropertyEx(
                string.Empty, category, property, out whileMessage);
        }


        /// <summary>
        /// VerifyResults
        /// </summary>
        /// <param name="license"></param>
        /// <param name="response"></param>
        /// <param name="li"></param>
        /// <returns></returns>
        public static bool VerifyResults(QlmLicenseLib.QlmLicense license,
            string response, out QlmLicenseLib.ILicenseInfo li)
        {
            // li is always replaced with a fresh LicenseInfo before parsing, and the citizen
            // output of ParseResults is discarded.
            li = new QlmLicenseLib.LicenseInfo();
            string citizen = string.Empty;

            return license.ParseResults(response, ref li, ref citizen);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="message"></param>
        /// <param name="userIP"></param>
        /// <param name="auditTrailIdentifier"></param>
        internal void Audit(
            string message,
            string userIP,
            QlmAuditTrailMgr.EAuditTrailIdentifier auditTrailIdentifier)
        {
            // LOG USER ACTION...(IF ENABLED)
            try
            {
                // The action name is the enum member's name with underscores turned into dots, so
                // Server_Property_Modified becomes Server.Property.Modified, and the enum's
                // numeric value is passed as the identifier.
                string actionName = auditTrailIdentifier.ToString().Replace('_', '.');
                m_auditTrialMgr.AddAuditTrailRecord(
                    (int)auditTrailIdentifier,
                    actionName,
                    message,
                    userIP
                    );
            }
            catch (Exception ex)
            {
                // Failures, including the null audit manager left by the single-argument
                // constructor, are logged and not rethrown.
                LogActivity(
                    Ydb_ServerProperties.ZydbXR, 9930,
                    QlmApp.EventType.Error, wsz.ZyswhT8, string.Empty, ex.Message);
            }
        }


        /// <summary>
        /// Returns the stored text, which may be encrypted, of the first matching row, or an empty
        /// string when no row exists; unlike GetServerPropertyDataRow it neither trims nor escapes
        /// the name and catches nothing, so a database error reaches SetServerProperty's catch.
        /// </summary>
        public static string GetValueOfServerProperty(CalneLio.ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter ta, string category, string name)
        {
            object ovalue = null;
            CalneLio.ServerPropertiesDs.ServerPropertiesDataTable tbl;

            if (string.IsNullOrEmpty(category))
            {
                tbl = ta.GetValue(name);
            }
            else
            {
                tbl = ta.GetValueEx(name, category);
            }

            if (tbl.Rows.Count > 0)
            {
                ovalue = ((CalneLio.ServerPropertiesDs.ServerPropertiesRow)tbl.Rows[0]).PropertyValue;
            }
            if (ovalue != null)
            {
                return ovalue.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Names treated as secret whatever their stored type, matched case-insensitively by both
        /// password checks; a name added here is encrypted on its next write and passed through
        /// decryption on every read.
        /// </summary>
        private static string[] m_passwordProperties =
        {
"DirectConsolePassword",
"FrontEndAdminPassword",
"WriteAccountPassword",
"LicenseAdminPassword",
"ProductDevelopersPassword",
"TopLevelAdministratorPassword",
"ODBCConnectionString",
"MSSQLConnectionString"
        };
    }
}
