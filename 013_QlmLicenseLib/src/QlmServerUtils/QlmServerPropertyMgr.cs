using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using QlmAdminLib;
using QlmApp;
using CalneLio.EventLogDsTableAdapters;
using CalneLio.ServerPropertiesDsTableAdapters;
using QlmLicenseLib;
using Microsoft.AspNetCore.Http;
using QlmServerHelper;
using static IsUtils.IsApp;

namespace QlmServerUtils
{
    // =========================================================================
    /// <summary>
    /// This class handles the filter server properties.
    /// </summary>
    // =========================================================================
    public class QlmServerPropertyMgr
    {
        // Logging
        private const string CLASS_NAME = "QlmServerPropertyMgr";
        public int LoggingLevel { get => loggingLevel; set => loggingLevel = value; }
        private int loggingLevel = 3;
        private string key = string.Empty;         // magic key for encryption
        private string caller = string.Empty;        // the caller for audit trail entires
        /// <summary>
        /// Property names here are treated as passwords whatever their stored type. Comparison is
        /// case-insensitive.
        /// </summary>
        private static string[] passwordProperties = { "LicServer.Password" };

        // DBs and services
        public CalneLio.ServerPropertiesDs.ServerPropertiesDataTable serverPropertiesDataTable;
        // in-memory table for server properties
        private QlmContext qlmContext;
        private QlmAuditTrailMgr qlmAuditTrailMgr;
        public List<QlmServerProperty> ServerProperties { get => serverProperties; set => serverProperties = value; }
        private List<QlmServerProperty> serverProperties = new List<QlmServerProperty>();

        // =====================================================================
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="qlmContext"></param>
        // =====================================================================
        public QlmServerPropertyMgr(QlmContext qlmContext)
        {
            this.qlmContext = qlmContext;
        }

        // =========================================================================
        /// <summary>
        /// Overloaded constructor that initalizes the properties. It is recommended 
        /// to call this constructor during startup.
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="ek">For encryption</param>
        // =========================================================================
        public QlmServerPropertyMgr(QlmContext qlmContext, string ek)
        {
            // This constructor and the three-argument one are the only paths that run Init. A
            // manager built with the context-only constructor leaves key and caller empty and
            // qlmAuditTrailMgr null, so WriteAuditTrail's call would throw and only log an error.
            Init(ek, qlmContext, string.Empty);
        }

        // =========================================================================
        /// <summary>
        /// Initiialize qlm server property manager.
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="ek"></param>
        /// <param name="caller"></param>
        // =========================================================================
        public QlmServerPropertyMgr(QlmContext qlmContext, string ek, string caller)
        {
            Init(ek, qlmContext, caller);
        }

        // =========================================================================
        /// <summary>
        /// Initializes the key, the context and the audit trail manager. Call this 
        /// routine prior to any operations as it initializes key 
        /// private objects used by various operations.
        /// </summary>
        /// <param name="key">Key for encrypting and decrypting values.</param>
        /// <param name="qlmContext">QLM context</param>
        /// <param name="caller">The caller for audit trail entries.</param>
        // =========================================================================
        private void Init(string key, QlmContext qlmContext, string caller)
        {
            this.key = key;
            // An empty or null key falls back to a site key derived from key material, so
            // encryption and decryption always have a non-empty key. Values encrypted with an
            // explicit key can only be read back by a manager built with that same key.
            if (string.IsNullOrEmpty(key))
                this.key = KeyMaterialConverter.ToSiteKey(KeyMaterialProvider2.GetKeyMaterial());
            this.qlmContext = qlmContext;
            this.caller = caller;
            // The audit trail manager takes the logging level at construction time. Changing
            // LoggingLevel later does not reach it.
            qlmAuditTrailMgr = new QlmAuditTrailMgr(qlmContext, LoggingLevel);
            return;
        }

        // =========================================================================
        /// <summary>
        /// Encrypts a property's value before being stored in the database.
        /// </summary>
        /// <param name="property">Property's name.</param>
        /// <param name="val">Property's value.</param>
        /// <param name="encKey">Encryption key.</param>
        /// <returns>Encrypted property value.</returns>
        // =========================================================================
        public static string EncryptProperty(string property, string val, string encKey)
        {
            string ret = val;
            // Encrypt password properties
            if (IsPasswordProperty(property, string.Empty) == true)
                ret = Crypto.SecureEncrypt(val, encKey, Crypto.KEY_QUICFC);
            return ret;
        }

        // =========================================================================
        /// <summary>
        /// Encrypts a property's value before being stored in the database.
        /// </summary>
        /// <param name="property">Property's name.</param>
        /// <param name="type">Property's type.</param>
        /// <param name="val">Property's value.</param>
        /// <param name="encKey">Encryption key.</param>
        /// <returns>Encrypted property value.</returns>
        // =========================================================================
        public static string EncryptProperty(string property, string val, string type, string encKey)
        {
            string ret = val;
            // Encrypt password properties
            if (IsPasswordProperty(property, type) == true)
                ret = Crypto.SecureEncrypt(val, encKey, Crypto.KEY_QUICFC);
            return ret;
        }

        // =========================================================================
        /// <summary>
        /// Decrypts a property's value read from the database.
        /// </summary>
        /// <param name="property">Property's name.</param>
        /// <param name="val">Property's value.</param>
        /// <param name="encKey">Encryption key.</param>
        /// <returns>Decrypted property value.</returns>
        // =========================================================================
        public static string DecryptProperty(string property, string val, string encKey)
        {
            string ret = val;
            // Decrypt password properties
            if (IsPasswordProperty(property, string.Empty) == true)
                ret = QlmServerHelper.QlmPasswordPropertyHelper.DecryptValue(property, val, encKey);
            return ret;
        }

        // =========================================================================
        /// <summary>
        /// Decrypts a property's value read from the database.
        /// </summary>
        /// <param name="property">Property's name.</param>
        /// <param name="type">Property's type.</param>
        /// <param name="val">Property's value.</param>
        /// <param name="encKey">Encryption key.</param>
        /// <returns>Decrypted property value.</returns>
        // =========================================================================
        public static string DecryptProperty(string property, string type, string val, string encKey)
        {
            string ret = val;
            // Decrypt password properties
            if (IsPasswordProperty(property, type) == true)
                ret = QlmServerHelper.QlmPasswordPropertyHelper.DecryptValue(property, val, encKey);
            return ret;
        }

        // =========================================================================
        /// <summary>
        /// Decrypts a password property's value. If the value cannot be decrypted,
        /// the given value is returned.
        /// </summary>
        /// <param name="property">Property, as in PropertyName.</param>
        /// <param name="val">The value.</param>
        /// <param name="encKey">Encryption key.</param>
        /// <returns></returns>
        // =========================================================================
        // =========================================================================
        public static string DecryptPasswordProperty(string property, string val, string encKey)
        {
            // When decryption throws, for example on a value stored in plain text, the input is
            // returned unchanged. A plain-text password therefore still reads back as itself.
            string ret = string.Empty;
            try
            {
                ret = Crypto.SecureDecrypt(val, encKey, Crypto.KEY_QUICFC);
            }
            catch (Exception)
            {
                ret = val;
            }

            return ret;
        }

        // =========================================================================
        /// <summary>
        /// FTests whether server property is a password property and it cannot be 
        /// retrieved by External Password Manager.
        /// Since the password does not have a salt, it cannot be always determined
        /// correctly. If the type is internal, then the property name's plugin
        /// should appropriately used properties. If the type is other property
        /// names are is specfied. If both the property and the type are other, the
        /// routiune returns false, assuming that the property or the type are
        /// passwords.
        /// </summary>
        /// <param name="property"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        // =========================================================================
        public static bool IsNonRetrievablePasswordProperty(string property, string type)
        {
            // This uses Contains on the lowercased type, so any type that includes the internal
            // password marker counts. IsPasswordProperty uses Equals and matches only the exact
            // marker. A type such as "xinternal" is therefore non-retrievable here, yet not a
            // password there.
            if (type.ToLower().Contains(QlmPasswordPropertyHelper.PASSWORD_PROPERTY_TYPE_INTERNAL) == true)
                return true;

            for (int i = 0; i < passwordProperties.Length; i++)
            {
                // A null property compares as not equal to any listed name, so it falls through to
                // false.
                if (string.Compare(property, passwordProperties[i], true) == 0)
                    return true;
            }
            return false;
        }

        // =========================================================================
        /// <summary>
        /// Tests whether server property is a password property.
        /// Since the password does not have a salt, it cannot be always determined
        /// correctly. If the type is internal, then the property name's plugin
        /// should appropriately used properties. If the type is other property
        /// names are is specfied. If both the property and the type are other, the
        /// routiune returns false, assuming that the property or the type are
        /// passwords.
        /// </summary>
        /// <param name="property"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        // =========================================================================
        public static bool IsPasswordProperty(string property, string type)
        {
            // The type is lowercased before comparison, so the stored type's case does not matter.
            // A null type throws here, so callers pass string.Empty rather than null.
            if (type.ToLower().Equals(QlmPasswordPropertyHelper.PASSWORD_PROPERTY_TYPE_INTERNAL) == true)
                return true;

            for (int i = 0; i < passwordProperties.Length; i++)
            {
                if (string.Compare(property, passwordProperties[i], true) == 0)
                    return true;
            }
            return false;
        }

        // =========================================================================
        /// <summary>
        /// Checks wheter a server property exists in the database.
        /// </summary>
        /// <param name="property">property's name</param>
        // =========================================================================
        public bool ServerPropertyExists(string property)
        {
            return ServerPropertyExists(string.Empty, property);
        }
        // =========================================================================
        /// <summary>
        /// Checks wheter a server property exists in the database.
        /// </summary>
        /// <param name="category">property's category</param>
        /// <param name="property">property's name</param>
        // =========================================================================
        public bool ServerPropertyExists(string category, string property)
        {
            // This reloads the whole table from the database on every call, unlike the getters,
            // which reload only when the cache is empty.
            InitServerProperties();
            if (serverPropertiesDataTable != null && property != null && property.Length > 0)
            {
                try
                {
                    // Name and category are quote-escaped for the Select filter. An empty category
                    // matches every category.
                    string where = "Name='" + property.Replace("'", "''") + "'";
                    if (string.IsNullOrEmpty(category) == false)
                        where += (" AND Category='" + category.Replace("'", "''") + "'");
                    if (serverPropertiesDataTable.Select(where).Length > 0)
                        return true;
                }
                catch (Exception ee)
                {
                    EventLogging(CLASS_NAME + ".ServerPropertiesExist", 5, EventType.Error, EVENT_SOURCE_SERVER, String.Empty, QlmExceptionMgr.GetExceptionMessage(ee));
                }
            }
            else
            {
                EventLogging(CLASS_NAME + ".ServerPropertiesExist", 10, EventType.Error, EVENT_SOURCE_SERVER, String.Empty, "Parameter missing!");
            }
            return false;
        }

        // =========================================================================
        /// <summary>
        /// Returns the property's value. If the property does not exist, the
        /// given property's value is returned; in essence this method returns
        /// a default value if the property does not exist. Returns a decrypted value.
        /// </summary>
        /// <param name="callingUser"></param>
        /// <param name="category">Category of interest.</param>
        /// <param name="property">Property's name (case sensitive!)</param>
        /// <param name="configValue">Default value of the property.</param>
        /// <returns>The value of a server property</returns>
        // =========================================================================
        public string GetServerProperty(string callingUser, string category, string property, string configValue)
        {
            return GetServerPropertyEx(callingUser, category, property, configValue);
        }

        // =========================================================================
        /// <summary>
        /// Returns the property's value. If the property does not exist, the
        /// given property's value is returned; in essence this method returns
        /// a default value if the property does not exist. Returns a decrypted value.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <param name="configValue"></param>
        /// <returns></returns>
        // =========================================================================
        public string GetServerProperty(HttpContext context, string category, string property, string configValue)
        {
            string callingUser = GetCallingUser(context);
            return GetServerPropertyEx(callingUser, category, property, configValue);
        }

        // =========================================================================
        /// <summary>
        /// SGeneric method to pull a sever property's value and decrypt it.
        /// Returns a decrypted value.
        /// </summary>
        /// <param name="callingUser"></param>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <param name="configValue"></param>
        /// <returns></returns>
        // =========================================================================
        public string GetServerPropertyEx(string callingUser, string category, 
            string property, string configValue)
        {
            string type = string.Empty;
            string ret = configValue;
            // The cached table is loaded only on first use or when it is empty. Values changed in
            // the database afterwards are not seen until InitServerProperties runs again; use
            // GetServerPropertyNow for a fresh read.
            if (serverPropertiesDataTable == null || serverPropertiesDataTable.Rows.Count == 0)
                InitServerProperties();
            if (serverPropertiesDataTable != null && property != null && property.Length > 0)
            {
                try
                {
                    // Single quotes are doubled because the name is built into a DataTable.Select
                    // filter expression. For example, O'Neil becomes Name='O''Neil'. The escaped
                    // name is also what is later passed to IsPasswordProperty and DecryptValue.
                    property = property.Replace("'", "''");  // Escape quote
                    string where = "Name='" + property + "'";
                    if (string.IsNullOrEmpty(category) == false)
                        where += (" AND Category='" + category.Replace("'", "''") + "'");

                    // Search existing for an row that matches name
                    CalneLio.ServerPropertiesDs.ServerPropertiesRow[] rows =
                        (CalneLio.ServerPropertiesDs.ServerPropertiesRow[])serverPropertiesDataTable.Select(where);
                    // When several rows match, for example when no category is given and the name
                    // exists in two categories, the first row returned by Select wins.
                    if (rows != null && rows.Length > 0)
                    {
                        // Reset the value as found
                        ret = rows[0].Value;
                        type = rows[0].Type;
                        // Password values are decrypted and never written to the event log. Only
                        // non-password values are logged in clear.
                        if (IsPasswordProperty(property, type) == true)
                            ret = QlmServerHelper.QlmPasswordPropertyHelper.DecryptValue(property, ret, key);
                        else
                            EventLogging(CLASS_NAME + ".GetServerProperty", 15, EventType.Information, EVENT_SOURCE_SERVER, callingUser, "Get property, " + property + ", with a value of " + ret + ".");

                        // A stored value that is null or empty falls back to the default. Any
                        // other value is trimmed, so "  5 " reads as "5".
                        if (string.IsNullOrEmpty(ret) == false)
                            ret = ret.Trim();   // it is possible to store empty string as a setting't
                        else
                            ret = configValue;  // default value
                    }
                    else
                    {
                        // A missing property is only logged. The default given by the caller is
                        // returned.
                        EventLogging(CLASS_NAME + ".GetServerProperty", 20, EventType.Warning, EVENT_SOURCE_SERVER, callingUser, "*WARNING* Property, " + property + ", does not exists in the Server Properties table (" + where + ")!");
                    }

                }
                catch (Exception)
                {
                    // Any failure, including a bad filter expression, is logged and the default is
                    // returned, so callers never see an exception from a lookup.
                    EventLogging(CLASS_NAME + ".GetServerProperty", 25, EventType.Error, EVENT_SOURCE_SERVER, callingUser, "Property=" + property + ", Category=" + category);
                }
            }
            else
            {
                EventLogging(CLASS_NAME + ".GetServerProperty", 30, EventType.Error, EVENT_SOURCE_SERVER, callingUser, "Property name cannot be null !");
            }
            return ret;
        }

        // =========================================================================
        /// <summary>
        /// Returns a bool value of a property.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <param name="configValue"></param>
        /// <returns></returns>
        // =========================================================================
        public bool GetServerProperty(HttpContext context, string category, string property, bool configValue)
        {
            string callingUser = GetCallingUser(context);
            return GetServerProperty(callingUser, category, property, configValue);
        }

        // =========================================================================
        /// <summary>
        /// Returns a bool value of a property.
        /// </summary>
        /// <param name="callingUser"></param>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <param name="configValue"></param>
        /// <returns></returns>
        // =========================================================================
        public bool GetServerProperty(string callingUser, string category, string property, bool configValue)
        {
            bool ret = configValue;
            if (serverPropertiesDataTable == null || serverPropertiesDataTable.Rows.Count == 0)
                InitServerProperties();
            if (serverPropertiesDataTable != null)
            {
                try
                {
                    // Name and category are trimmed and then quote-escaped. A null property throws
                    // here and is caught below, so the default is returned.
                    string where = "Name='" + property.Trim().Replace("'", "''") + "'";
                    if (string.IsNullOrEmpty(category) == false )
                        where += (" AND Category='" + category.Trim().Replace("'", "''") + "'");

                    // Search existing for a row in the database
                    CalneLio.ServerPropertiesDs.ServerPropertiesRow[] rows =
                    (CalneLio.ServerPropertiesDs.ServerPropertiesRow[])serverPropertiesDataTable.Select(where);
                    if (rows.Length > 0)
                    {
                        // Convert.ToBoolean accepts only "True" or "False", in any case. Any other
                        // text, such as "1" or "yes", throws and the default is kept.
                        ret = Convert.ToBoolean(rows[0].Value);
                        EventLogging(CLASS_NAME + ".GetServerProperty", 35, EventType.Information, EVENT_SOURCE_SERVER, callingUser, "Property's ,, "+ property + "," + "value is," + ret);
                    }
                    else
                    {
                        EventLogging(CLASS_NAME + ".GetServerProperty", 40, EventType.Warning, EVENT_SOURCE_SERVER, callingUser, "*WARNING* Property, " + property + ", does not exists in the Service Properties table (" + where + ")!");
                    }
                }
                catch (Exception ee)
                {
                    EventLogging(CLASS_NAME + ".GetServerProperty", 45, EventType.Error, EVENT_SOURCE_SERVER, callingUser, QlmExceptionMgr.GetExceptionMessage(ee));
                }
            }
            else
            {
                EventLogging(CLASS_NAME + ".GetServerProperty", 50, EventType.Error, EVENT_SOURCE_SERVER, callingUser, "Server properties table missing!");
            }

            return ret;
        }

        // =========================================================================
        /// <summary>
        /// Returns the integer value of a server property.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <param name="configValue"></param>
        /// <returns></returns>
        // =========================================================================
        public int GetServerProperty(HttpContext context, string category, string property, int configValue)
        {
            string callingUser = GetCallingUser(context);
            return GetServerProperty(callingUser, category, property, configValue);
        }

        // =========================================================================
        /// <summary>
        /// Returns the integer value of a server property.
        /// </summary>
        /// <param name="callingUser"></param>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <param name="configValue"></param>
        /// <returns></returns>
        // =========================================================================
        public int GetServerProperty(string callingUser, string category, string property, int configValue)
        {
            int ret = configValue;
            if (serverPropertiesDataTable == null || serverPropertiesDataTable.Rows.Count == 0)
                InitServerProperties();
            if (serverPropertiesDataTable != null)
            {
                try
                {
                    string where = "Name='" + property.Trim().Replace("'", "''") + "'";
                    if (string.IsNullOrEmpty(category) == false)
                        where += (" AND Category='" + category.Trim().Replace("'", "''") + "'");

                    // Search existing for a row in the database
                    CalneLio.ServerPropertiesDs.ServerPropertiesRow[] rows =
                    (CalneLio.ServerPropertiesDs.ServerPropertiesRow[])serverPropertiesDataTable.Select(where);
                    if (rows.Length > 0)
                    {
                        // Convert.ToInt32 accepts only whole numbers. A value such as "3.5" or an
                        // out-of-range number throws, is logged, and leaves the default.
                        ret = Convert.ToInt32(rows[0].Value);
                        EventLogging(CLASS_NAME + ".GetServerProperty", 55, EventType.Information, EVENT_SOURCE_SERVER, callingUser, "Property " + property + ", has a value of " + ret);
                    }
                    else
                    {
                        EventLogging(CLASS_NAME + ".GetServerProperty", 60, EventType.Error, EVENT_SOURCE_SERVER, callingUser, "*WARNING* Property " + property + ", does not exists in the Service Properties table (" + where + ")!");
                    }
                }
                catch (Exception ee)
                {
                    EventLogging(CLASS_NAME + ".GetServerProperty", 65, EventType.Error, EVENT_SOURCE_SERVER, callingUser, QlmExceptionMgr.GetExceptionMessage(ee));
                }
            }
            else
            {
                EventLogging(CLASS_NAME + ".GetServerProperty", 70, EventType.Error, EVENT_SOURCE_SERVER, callingUser, "Server properties table missing!");
            }

            return ret;
        }

        // ============================================================================================
        /// <summary>
        /// This routine will retrieve the table adapter row for a given category and property.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        // ============================================================================================
        private CalneLio.ServerPropertiesDs.ServerPropertiesRow GetTableAdapterRow(HttpContext context, string category, string property)
        {
            string callingUser = GetCallingUser(context);
            return GetTableAdapterRow(callingUser, category, property);
        }

        // ============================================================================================
        /// <summary>
        /// Reads a server property's row directly from the database.
        /// </summary>
        /// <param name="callingUser">Calling user.</param>
        /// <param name="category">Category of interest.</param>
        /// <param name="property">Property's name.</param>
        /// <returns>Returns a server property table adapter row.</returns>
        // ============================================================================================
        private CalneLio.ServerPropertiesDs.ServerPropertiesRow GetTableAdapterRow(string callingUser, string category, string property)
        {
            // This bypasses the cached table and queries the database directly, so it reflects
            // writes made by other processes.
            CalneLio.ServerPropertiesDs.ServerPropertiesDataTable serverPropertiesDataTable = null;
            if (string.IsNullOrEmpty(property) == false)
            {
                try
                {
                    property = property.Trim().Replace("'", "''");  // Escape quote
                    CalneLio.ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter serverPropertiesTA = new CalneLio.ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter();
                    // Without a usable context connection string, the adapter keeps its built-in
                    // connection string.
                    if (qlmContext != null && string.IsNullOrEmpty(qlmContext.GetConnectionString()) == false)
                        serverPropertiesTA.Connection.ConnectionString = qlmContext.GetConnectionString();
                    serverPropertiesDataTable = new CalneLio.ServerPropertiesDs.ServerPropertiesDataTable();
                    if (string.IsNullOrEmpty(category))
                    {
                        serverPropertiesDataTable = serverPropertiesTA.GetDataByName(property);
                    }
                    else
                    {
                        serverPropertiesDataTable = serverPropertiesTA.GetDataByCategoryName(property, category.Trim());
                    }
                    DataRowCollection rows = serverPropertiesDataTable.Rows;
                    // Only the first matching row is returned. Null means not found, an empty
                    // name, or a query that failed and was logged.
                    if (rows != null && rows.Count > 0)
                        return (CalneLio.ServerPropertiesDs.ServerPropertiesRow)rows[0];
                }
                catch (Exception)
                {
                    EventLogging(CLASS_NAME + ".GetTableAdapterRow", 85, EventType.Error, EVENT_SOURCE_SERVER, callingUser, "Property=" + property + ", Category=" + category);
                }
            }
            return null;
        }

        // ============================================================================
        /// <summary>
        /// Gets the server property's most recent value, overriding the cache.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <param name="configValue"></param>
        /// <returns></returns>
        // ============================================================================
        public string GetServerPropertyNow(HttpContext context, string category, string property, string configValue)
        {
            string callingUser = GetCallingUser(context);
            return GetServerPropertyNow(callingUser, category, property, configValue);
        }

        // =========================================================================
        /// <summary>
        /// Gets the server property's most recent value, overriding the cache.
        /// </summary>
        /// <param name="callingUser"></param>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <param name="configValue"></param>
        /// <returns></returns>
        // =========================================================================
        public string GetServerPropertyNow(string callingUser, string category, string property, string configValue)
        {
            string type = string.Empty;
            // This reload only refreshes the cache. The value itself is still read directly by
            // GetTableAdapterRow.
            if (serverPropertiesDataTable == null || serverPropertiesDataTable.Rows.Count == 0)
                InitServerProperties();
            string ret = configValue;
            if (string.IsNullOrEmpty(property) == false)
            {
                try
                {
                    CalneLio.ServerPropertiesDs.ServerPropertiesRow row =
                        GetTableAdapterRow(callingUser, category, property);
                    if (row != null)
                    {
                        ret = row.Value;
                        type = row.Type;
                        // The raw property name, not the quote-escaped one, is used here, which
                        // differs from the cached getter.
                        if (IsPasswordProperty(property, type) == true)
                            ret = QlmServerHelper.QlmPasswordPropertyHelper.DecryptValue(property, ret, key);
                        else
                            EventLogging(CLASS_NAME + ".GetServerPropertyNow", 75, EventType.Information, EVENT_SOURCE_SERVER,
                                callingUser, "Get property, " + property + ", with a value of " + ret + ".");
                        if (string.IsNullOrEmpty(ret) == false)
                            ret = ret.Trim();   // it is possible to store empty string as a setting't
                        else
                            ret = configValue;  // default value
                    }
                    else
                    {
                        EventLogging(CLASS_NAME + ".GetServerPropertyNow", 80, EventType.Information, EVENT_SOURCE_SERVER, callingUser, "*ERROR* Property is not found, name=" + property);
                    }
                }
                catch (Exception)
                {
                    EventLogging(CLASS_NAME + ".GetServerPropertyNow", 85, EventType.Error, EVENT_SOURCE_SERVER, callingUser, "Property=" + property + ", Category=" + category);
                }
            }
            else
            {
                EventLogging(CLASS_NAME + ".GetServerPropertyNow", 90, EventType.Information, EVENT_SOURCE_SERVER, callingUser, "Null property name or server properties' installation database!");
            }

            return ret;
        }

        // =========================================================================
        /// <summary>
        /// Gets the server property's most recent value, overriding the cache.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <param name="configValue"></param>
        /// <returns></returns>
        // =========================================================================
        public bool GetServerPropertyNow(HttpContext context, string category, string property, bool configValue)
        {
            string callingUser = GetCallingUser(context);
            return GetServerPropertyNow(callingUser, category, property, configValue);
        }

        // =========================================================================
        /// <summary>
        /// Gets the server property's most recent value, overriding the cache.
        /// </summary>
        /// <param name="callingUser"></param>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <param name="configValue"></param>
        /// <returns></returns>
        // =========================================================================
        public bool GetServerPropertyNow(string callingUser, string category, string property, bool configValue)
        {
            // Unlike the string overload, this one does not refresh the cache and does not
            // decrypt. Password-typed values are converted as stored.
            bool ret = configValue;
            if (string.IsNullOrEmpty(property) == false)
            {
                try
                {
                    CalneLio.ServerPropertiesDs.ServerPropertiesRow row =
                        GetTableAdapterRow(callingUser, category, property);
                    if (row != null)
                    {
                        ret = Convert.ToBoolean(row.Value);
                    }
                    else
                    {
                        EventLogging(CLASS_NAME + ".GetServerPropertyNow", 105, EventType.Error, EVENT_SOURCE_SERVER,
                            callingUser, "*ERROR* Property, "+property+", is not found in the server properties table for the category, " 
                            + category);
                        // These checks only add detail to the log about why the lookup found
                        // nothing.
                        if (qlmContext == null)
                            EventLogging(CLASS_NAME + ".GetServerPropertyNow", 106, EventType.Error, EVENT_SOURCE_SERVER, callingUser, "*ERROR* Database context undefined!");
                        else if (String.IsNullOrEmpty(qlmContext.GetConnectionString()))
                            EventLogging(CLASS_NAME + ".GetServerPropertyNow", 107, EventType.Error, EVENT_SOURCE_SERVER, callingUser, "*ERROR* Database connection undefined!");
                    }
                }
                catch (Exception)
                {
                    EventLogging(CLASS_NAME + ".GetServerPropertyNow", 110, EventType.Error, EVENT_SOURCE_SERVER, callingUser, "Property= " + property + ", Category=" + category);
                }
            }
            else
            {
                EventLogging(CLASS_NAME + ".GetServerPropertyNow", 115, EventType.Error, EVENT_SOURCE_SERVER, callingUser, "Property name or installation database is null!");
            }

            return ret;
        }

        // =========================================================================
        /// <summary>
        /// Gets the server property's most recent value, overriding the cache.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <param name="configValue"></param>
        /// <returns></returns>
        // =========================================================================
        public int GetServerPropertyNow(HttpContext context, string category, string property, int configValue)
        {
            string callingUser = GetCallingUser(context);
            return GetServerPropertyNow(callingUser, category, property, configValue);
        }

        // =========================================================================
        /// <summary>
        /// Gets the server property's most recent value, overriding the cache.
        /// </summary>
        /// <param name="callingUser"></param>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <param name="configValue"></param>
        /// <returns></returns>
        // =========================================================================
        public int GetServerPropertyNow(string callingUser, string category, string property, int configValue)
        {
            // As with the bool overload, no cache refresh and no decryption take place. A failed
            // conversion is logged and the default is returned.
            int ret = configValue;
            if (string.IsNullOrEmpty(property) == false)
            {
                try
                {
                    CalneLio.ServerPropertiesDs.ServerPropertiesRow row =
                        GetTableAdapterRow(callingUser, category, property);
                    if (row != null)
                        ret = Convert.ToInt32(row.Value);
                    else
                        EventLogging(CLASS_NAME + ".GetServerPropertyNow", 120, EventType.Error, EVENT_SOURCE_SERVER, callingUser, "Property " + property + ", is not found in the server properties table!");
                }
                catch (Exception)
                {
                    EventLogging(CLASS_NAME + ".GetServerPropertyNow", 125, EventType.Error, EVENT_SOURCE_SERVER, callingUser, "Property= " + property + ", Category=" + category);
                }
            }
            else
            {
                EventLogging(CLASS_NAME + ".GetServerPropertyNow", 130, EventType.Error, EVENT_SOURCE_SERVER, callingUser, "*ERROR* Add property to server properties from the database!");
            }
            return ret;
        }

        // =========================================================================
        /// <summary>
        /// Loads the Server Properties from the server properties' database.
        /// </summary>
        // =========================================================================
        public void InitServerProperties()
        {
            InitServerProperties(true, out string statusMessage);
        }

        // =========================================================================
        /// <summary>
        /// Loads the Server Propertiess from the database when the parameter, 
        /// forceRefresh, is set.
        /// </summary>
        // =========================================================================
        public bool InitServerProperties(bool forceRefresh, out string statusMessage)
        {
            bool ret = true;
            statusMessage = string.Empty;
            // When forceRefresh is false, nothing happens and true is returned, so true does not
            // mean a load took place.
            if (forceRefresh != false)
            {
                try
                {
                    CalneLio.ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter
                        serverPropertiesTA = new CalneLio.ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter();
                    if (qlmContext != null && string.IsNullOrEmpty(qlmContext.GetConnectionString()) == false)
                        serverPropertiesTA.Connection.ConnectionString = qlmContext.GetConnectionString();
                    // GetData replaces the table reference rather than merging rows. Rows held
                    // from the previous table stay detached from the new one.
                    serverPropertiesDataTable = serverPropertiesTA.GetData();
                    EventLogging(CLASS_NAME + ".InitServerProperties", 95, EventType.Information, EVENT_SOURCE_SERVER, String.Empty, String.Format("{0} server properties loaded.", serverPropertiesDataTable.Rows.Count));

                }
                catch (Exception ee)
                {
                    // On failure, the previous table, which may be null, is left in place, and the
                    // message is returned to the caller.
                    statusMessage = QlmExceptionMgr.GetExceptionMessage(ee);
                    ret = false;
                    EventLogging(CLASS_NAME + ".InitServerProperties", 100, EventType.Error, EVENT_SOURCE_SERVER, String.Empty, statusMessage);
                    EventLogging(CLASS_NAME + ".InitServerProperties", 101, EventType.Error, EVENT_SOURCE_SERVER, String.Empty, ee.StackTrace);
                }
            }
            return ret;
        }

        // =========================================================================
        /// <summary>
        /// Loads server properties from an XML string.
        /// </summary>
        /// <param name="xmlContent">XML formatted server properties.</param>
        /// <param name="errorMessage">Returns error message.</param>
        /// <returns>Returns true on success or false on failure.</returns>
        // =========================================================================
        public bool LoadXml(string xmlContent, out string errorMessage)
        {
            bool ret = false;
            errorMessage = string.Empty;
            // The list is cleared before parsing, so a parse failure leaves it empty rather than
            // keeping the old contents.
            serverProperties.Clear();
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // A null resolver stops external entities and DTDs from being fetched while the
                // string is parsed.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(xmlContent);
                // Only Server_Property elements directly under a Server_Properties root are read.
                // Any other root yields an empty list, which still counts as success.
                IEnumerator ienum = xmlDoc.SelectNodes("/Server_Properties/Server_Property").GetEnumerator();
                while (ienum.MoveNext())
                {
                    XmlNode node = (XmlNode)ienum.Current;
                    try
                    {
                        // Nodes with no children are skipped silently. Missing elements default to
                        // empty strings.
                        if (node.FirstChild != null)
                        {
                            // Create a server property from an XML node
                            QlmServerProperty serverProp = new QlmServerProperty();
                            serverProp.Name = XmlUtils.GetFirstElementValueByName(node, QlmServerProperty.ELEMENT_NAME, String.Empty);
                            serverProp.Type = XmlUtils.GetFirstElementValueByName(node, QlmServerProperty.ELEMENT_TYPE, String.Empty);
                            serverProp.Category = XmlUtils.GetFirstElementValueByName(node, QlmServerProperty.ELEMENT_CATEGORY, String.Empty);
                            serverProp.Value = XmlUtils.GetFirstElementValueByName(node, QlmServerProperty.ELEMENT_VALUE, String.Empty);
                            serverProperties.Add(serverProp);
                        }
                    }
                    catch (Exception ee)
                    {
                        // An error on one node is appended and parsing continues, so the method
                        // can return true with a non-empty errorMessage.
                        errorMessage += QlmExceptionMgr.GetExceptionMessage(ee);
                    }
                }
                // Success means the document parsed. Individual node failures are reported only
                // through errorMessage.
                ret = true;
            }
            catch (Exception ee)
            {
                errorMessage += QlmExceptionMgr.GetExceptionMessage(ee);
            }
            return ret;
        }

        // =========================================================================
        /// <summary>
        /// Finds a property in the internal property list.
        /// </summary>
        /// <param name="name">Property name.</param>
        /// <returns>Returns the property if it exists or null otherwise.</returns>
        // =========================================================================
        public QlmServerProperty FindPropery(string name)
        {
            return FindPropery(string.Empty, name);
        }

        // =========================================================================
        /// <summary>
        /// Finds a property in the internal property list.
        /// </summary>
        /// <param name="category"></param>
        /// <param name="name">Property name.</param>
        /// <returns>Returns the property if it exists or null otherwise.</returns>
        // =========================================================================
        public QlmServerProperty FindPropery(string category, string name)
        {
            QlmServerProperty ret = null;
            foreach (QlmServerProperty prop in serverProperties)
            {
                // An empty category matches any category. Otherwise both category and name are
                // compared case-insensitively, although the database lookups use the exact
                // strings. The first match in list order is returned.
                if ((string.IsNullOrEmpty(category) == true || string.Compare(prop.Category, category, true) == 0) &&
                    string.Compare(prop.Name, name, true) == 0)
                {
                    ret = prop;
                    break;
                }
            }
             return ret;
        }

        // =========================================================================
        /// <summary>
        /// Loads server properties from the server properties table.
        /// </summary>
        /// <param name="errorMessage">Returns error message.</param>
        /// <returns>Returns true on success or false on failure.</returns>
        // =========================================================================
        public bool LoadFromDb(out string errorMessage)
        {
            bool ret = false;
            errorMessage = string.Empty;
            // The list is cleared first, so on failure it is left empty.
            serverProperties.Clear();
            try
            {
                // The cache is loaded only when absent. An existing table, even an out-of-date
                // one, is copied as it is.
                if (this.serverPropertiesDataTable == null)
                    InitServerProperties();
                if (this.serverPropertiesDataTable != null)
                {
                    foreach (DataRow node in serverPropertiesDataTable.Rows)
                    {
                        try
                        {
                            // Create a server property from a data row
                            QlmServerProperty serverProp = new QlmServerProperty();
                            // The column names come from the same element-name constants used for
                            // XML, so the table's column names must match those constants.
                            serverProp.Name = node[QlmServerProperty.ELEMENT_NAME].ToString();
                            serverProp.Type = node[QlmServerProperty.ELEMENT_TYPE].ToString();
                            serverProp.Category = node[QlmServerProperty.ELEMENT_CATEGORY].ToString();
                            serverProp.Value = node[QlmServerProperty.ELEMENT_VALUE].ToString();
                            serverProperties.Add(serverProp);
                        }
                        catch (Exception ee)
                        {
                            errorMessage += QlmExceptionMgr.GetExceptionMessage(ee);
                        }
                    }

                }
                ret = true;
            }
            catch (Exception ee)
            {
                errorMessage += QlmExceptionMgr.GetExceptionMessage(ee);
            }
            return ret;
        }

        // =========================================================================
        /// <summary>
        /// Logging routine.
        /// </summary>
        /// <param name="function"></param>
        /// <param name="code"></param>
        /// <param name="type"></param>
        /// <param name="application"></param>
        /// <param name="callingUser"></param>
        /// <param name="message"></param>
        // =========================================================================
        void EventLogging(string function, int code, EventType type, string application, string callingUser, string message)
        {
            try
            {
                // Any failure while logging is swallowed by the empty catch below, so logging can
                // never break the caller, and a failing event log gives no sign at all.
                int verbosity = (int)type;
                // The type's integer value is used as a bit mask against loggingLevel, so an entry
                // is written only when every bit of that type is set in the level. With the
                // default level of 3, a type whose value is 4 is never written, while types whose
                // bits fall inside 3 are.
                if ((loggingLevel & verbosity) == verbosity)
                {
                    // Create a logger
                    CalneLio.EventLogDsTableAdapters.EventLogTableAdapter eventLogTA = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
                    if (qlmContext != null && string.IsNullOrEmpty(qlmContext.GetConnectionString()) == false)
                        eventLogTA.Connection.ConnectionString = qlmContext.GetConnectionString();
                    eventLogTA.Insert(function, code, (short)type, DateTime.Now,
                        application, callingUser, message.Trim());
                }
            }
            catch { }
        }

        // =========================================================================
        /// <summary>
        /// Returns the calling user's name or, if the user has no name, the 
        /// client's IP address.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        // =========================================================================
        private string GetCallingUser(HttpContext context)
        {
            string ret = string.Empty;
            if (context != null)
            {
                if (context.User != null)
                {
                    if (context.User.Identity != null)
                    {
                        // A null context, user or identity yields an empty string, so log entries
                        // then carry no user.
                        ret = context.User.Identity.Name;
                        if (string.IsNullOrEmpty(ret) == true)
                        {
                            try
                            {
                                Microsoft.AspNetCore.Http.Features.IHttpConnectionFeature connection = context.Features.Get<Microsoft.AspNetCore.Http.Features.IHttpConnectionFeature>();
                                // When the user has no name, the remote IP is used. Any failure,
                                // such as a missing address, leaves the value null or empty rather
                                // than throwing.
                                ret = connection?.RemoteIpAddress.ToString();
                            }
                            catch { }
                        }
                    }
                }
            }
            return ret;
        }

        // =========================================================================
        /// <summary>
        /// Saves a server property to the server properties table.
        /// </summary>
        /// <param name="category"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        // =========================================================================
        public bool SetServerProperty(string category, string name, string value, out string errorMessage)
        {
            string oldValueStr;
            CalneLio.ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter serverPropertiesTA;
            bool ret = false;
            errorMessage = String.Empty;
            try
            {
                // The property list is loaded lazily. When it is already filled, possibly from
                // LoadXml, that list decides whether the property exists and what type it has.
                if (ServerProperties.Count == 0)
                {
                    if (LoadFromDb(out errorMessage) == false)
                        return false;
                }

                QlmServerProperty property = FindPropery(category, name);
                // A property absent from the list is never inserted. The method returns false with
                // an empty errorMessage.
                if (property != null)
                {
                    serverPropertiesTA = new CalneLio.ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter();
                    if (qlmContext != null && string.IsNullOrEmpty(qlmContext.GetConnectionString()) == false)
                        serverPropertiesTA.Connection.ConnectionString = qlmContext.GetConnectionString();
                    // The type from the list decides encryption, so a password-typed property is
                    // stored encrypted with this manager's key.
                    string encryptedNewValue = EncryptProperty(name, value, property.Type, key);
                    int rowAffected = 0;
                    // The old value is read before the update so that the audit trail can compare
                    // it with the new one.
                    oldValueStr = GetValueOfServerProperty(serverPropertiesTA, category, name);
                    if (string.IsNullOrEmpty(category))
                        rowAffected = serverPropertiesTA.UpdateQueryByName(encryptedNewValue, name);
                    else
                        rowAffected = serverPropertiesTA.UpdateQueryByCategoryName(encryptedNewValue, name, category);

                    if (rowAffected > 0)
                    {
                        // Add it to the audit trail
                        if (string.Compare(oldValueStr, encryptedNewValue, false) != 0)
                        {
                            string specifics = string.Empty;
                            // For password properties, only the fact of a change is recorded, not
                            // the values.
                            if (IsPasswordProperty(name, property.Type) == true)
                                specifics = String.Format("Password changed for {0}.", name);
                            else
                                specifics = String.Format("{0} changed from {1} to {2}.", name, oldValueStr, encryptedNewValue);
                            WriteAuditTrail(specifics, caller, QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Property_Modified);
                        }
                    }
                    // Exceptions from the lookup or the update are logged, and false is
                    // returned with the exception message in errorMessage.
                    ret = rowAffected > 0;
                }
            }
            catch (Exception ee)
            {
                errorMessage = QlmExceptionMgr.GetExceptionMessage(ee);
                EventLogging(CLASS_NAME + ".SetServerProperty", 135, EventType.Error, EVENT_SOURCE_SERVER, caller, errorMessage);
            }
            return ret;
        }

        // =========================================================================
        /// <summary>
        /// Sets a server property with a given type.
        /// </summary>
        /// <param name="license"></param>
        /// <param name="property"></param>
        /// <param name="value"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        // =========================================================================
        public static bool SetServerProperty(QlmLicense license, string property, object value, out string errorMessage)
        {
            return SetServerProperty(license, String.Empty, property, value, out errorMessage);
        }

        // =========================================================================
        /// <summary>
        /// Returns a datarow collection with a filter string in XML format.
        /// </summary>
        /// <param name="license"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        // =========================================================================
        public static DataRowCollection GetServerProperties(QlmLicense license, string filter)
        {
            string xmlStr = string.Empty;
            string responseStr = string.Empty;
            ILicenseInfo lic = null;
            string signature = null;
            try
            {
                // get the xml
                xmlStr = string.Empty;
                responseStr = string.Empty;
                license.GetServerProperties(string.Empty, filter, out xmlStr, out responseStr);
                // load the object
                lic = new CLicenseInfo();
                signature = string.Empty;
                // The XML is used only if the signed response verifies. Otherwise null is
                // returned, the same as for an empty result.
                if (Lib.ConfigurationLicenseVerification(license, responseStr, out lic, out signature))
                {
                    // Fill dataset
                    DataSet ds = Lib.GetXMLDataSet(xmlStr);
                    // Null covers no rows, failed verification and errors alike. Callers cannot
                    // tell these apart.
                    if (ds != null && ds.Tables[0].Rows.Count > 0)
                        return ds.Tables[0].Rows;
                }
            }
            catch (Exception ee)
            {
                Lib.ExceptionHandler(IsUtils.IsApp.m_evtLog, ee, "QlmServerPropertyMgr.GetServerProperties", 90, EVENT_SOURCE_SERVER);
            }

            return null;
        }

        // =========================================================================
        /// <summary>
        /// Sets a server property to the lastest server version.
        /// </summary>
        /// <param name="license"></param>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <param name="value"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        // =========================================================================
        public static bool SetServerProperty(QlmLicense license, string category, string property, object value, out string errorMessage)
        {
            bool ret = false;
            string xmlStr = string.Empty;
            errorMessage = string.Empty;
            string responseStr = string.Empty;
            ILicenseInfo lic = null;

            // get the xml
            xmlStr = string.Empty;
            lic = new CLicenseInfo();
            // All properties are fetched, then one is changed and the full set is written back.
            license.GetServerProperties(string.Empty, string.Empty, out xmlStr, out responseStr);
            // load the object
            if (QlmServerPropertyMgr.VerifyResults(license, responseStr, out lic) == true)
            {
                DataSet ds = Lib.GetXMLDataSet(xmlStr);
                if (ds != null)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        DataRowCollection rows = ds.Tables[0].Rows;
                        if (rows != null)
                        {
                            foreach (DataRow row in rows)
                            {
                                string name = row["Name"].ToString();
                                // A non-empty category skips rows from other categories, using the
                                // library's equality check.
                                if (!String.IsNullOrEmpty(category) && 
                                    !Lib.IsStringValueEqual(category, row["Category"].ToString()))
                                    continue;
                                // The match tests whether the given property text equals the
                                // row's name. The first such row in table order is changed, and
                                // the loop stops.
                                if (String.Equals(property, name))
                                {
                                    Lib.DebugPrintln(property);
                                    Lib.SetValueString(row, "Value", value);
                                    break;
                                }
                            }
                        }

                        // change the xml
                        xmlStr = SaveXmlWithoutBOM(ds);
                        ret = license.SetServerProperties(string.Empty, xmlStr, out errorMessage);
                    }
                    else
                    {
                        errorMessage = "Unable to parse server property file.";
                    }
                }
                else
                {
                    errorMessage = "Server properties are null!";
                }
            }
            else
            {
                errorMessage = "Unable to parse response from server.";
            }

            return ret;
        }

        // =========================================================================
        /// <summary>
        /// Converts the server properties of a dataset to XML.
        /// </summary>
        /// <param name="ds"></param>
        /// <returns></returns>
        // =========================================================================
        static private string SaveXmlWithoutBOM(DataSet ds)
        {
            string xml = string.Empty;
            DataRowCollection rows = ds.Tables[0].Rows;
            // Only name and value are emitted for each row. Category and type are not carried into
            // the XML.
            IsXmlArgument xmlArg = new IsXmlArgumentClass();
            if (rows != null)
            {
                xmlArg.CreateEx("Server_Properties");
                IEnumerator ienum = rows.GetEnumerator();
                while (ienum.MoveNext())
                {
                    DataRow row = (DataRow)ienum.Current;
                    try
                    {
                        string value = row["Value"].ToString();
                        string name = row["Name"].ToString();
                        xmlArg.AddRow(name, value);
                    }
                    catch
                    {
                    }
                }
                xmlArg.EmitRowsEx();
            }
            xml = xmlArg.Close();
            return xml;
        }

        // =========================================================================
        /// <summary>
        /// Returns the value of a server property through the license.
        /// </summary>
        /// <param name="license"></param>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        // =========================================================================
        public static string GetServerProperty(QlmLicense license, string category, string property)
        {
            string ret = string.Empty;
            // The value comes from the license client's call, and the out value is discarded.
            return license.GetServerProperty(String.Empty, category, property, out ret);
        }

        // =========================================================================
        /// <summary>
        /// Verifies a server response.
        /// </summary>
        /// <param name="license"></param>
        /// <param name="response"></param>
        /// <param name="li"></param>
        /// <returns></returns>
        // =========================================================================
        public static bool VerifyResults(QlmLicense license, string response, out ILicenseInfo li)
        {
            li = new CLicenseInfo();
            string responseCacheStr = String.Empty;
            // The response cache string is discarded; only the verification result and the license
            // info are kept.
            return Lib.ConfigurationLicenseVerification(license, response, out li, out responseCacheStr);

        }

        // =========================================================================
        /// <summary>
        /// Adds an entry to the audit trail.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="actor"></param>
        /// <param name="trigger"></param>
        // =========================================================================
        internal void WriteAuditTrail(string action, string actor, QlmAuditTrailMgr.EAuditTrailIdentifier trigger)
        {
            try
            {
                // Underscores in the enum name become dots, so Server_Property_Modified is
                // recorded as Server.Property.Modified.
                string triggerDescription = trigger.ToString().Replace('_', '.');
                qlmAuditTrailMgr.AddAuditTrailEntry((int)trigger, triggerDescription, action, actor);
            }
            catch (Exception ee)
            {
                EventLogging(CLASS_NAME + ".TriggerAuditTrail", 9930, EventType.Error, EVENT_SOURCE_SERVER, String.Empty,
                        QlmExceptionMgr.GetExceptionMessage(ee));

            }

            return;
        }
        // =========================================================================
        /// <summary>
        /// Returns the value of a server property.
        /// </summary>
        /// <param name="ta"></param>
        /// <param name="category"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        // =========================================================================
        public static string GetValueOfServerProperty(ServerPropertiesTableAdapter ta, 
            string category, string name)
        {
            object val = null;
            CalneLio.ServerPropertiesDs.ServerPropertiesDataTable t;
            if (string.IsNullOrEmpty(category))
                t = ta.GetDataByName(name);
            else
                t = ta.GetDataByCategoryName(name, category);
            // Only the first matching row is read. A missing row or a null value yields an empty
            // string.
            if (t.Rows.Count > 0)
                val = ((CalneLio.ServerPropertiesDs.ServerPropertiesRow)t.Rows[0]).Value;
            if (val != null)
                return val.ToString();
            return string.Empty;
        }
    }
}
