/*
 * Copies settings from a legacy XML Web.config into an existing appSettings.json, with one public
 * method for each kind of site: a basic portal, a customer site and a customer portal API. Each
 * method follows the same path: check that both files exist, load the XML and parse the JSON, make
 * sure the CONNECTION_STRINGS and ORACLE_SETTINGS sections exist, and stop if CONNECTION_STRINGS
 * already holds a true Migrated flag. It then copies the selected values into the in-memory
 * JObject. A local result flag is ORed with the return of each property add, and only when it ends
 * true is Migrated set and the whole JSON rewritten; otherwise the file is left untouched. Each
 * method reports its outcome through the ref message, and GetConfigValue offers a separate lookup
 * of an element's Value attribute.
 */
namespace IsUtils
{
    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.IO;
    using System.Text.Json;
    using System.Xml;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public partial class IsSetupUpgrade
    {
        /// <summary>
        /// Migrates basic settings from a portal Web.config file into appSettings.json.
        /// </summary>
        /// <param name="webConfigFile">The Web.config file path to read from.</param>
        /// <param name="appSettingsFile">The appSettings.json file path to update.</param>
        /// <param name="message">The status or error message.</param>
        /// <returns>True when the migration succeeds; otherwise false.</returns>
        public static bool MigratePortalWebConfigToAppSettings(string webConfigFile, string appSettingsFile, ref string message)
        {
            // result turns true once any AddPropertyValue call reports true, and it decides both
            // the return value and whether appSettings.json is rewritten at the end.
            bool result = false;

            // Both existence checks run before any parsing, so a missing file gives false and a
            // message naming the path, with nothing read or written.
            if (!File.Exists(webConfigFile))
            {
                message = $"The Web.config file '{webConfigFile}' does not exist.";

                return false;
            }

            if (!File.Exists(appSettingsFile))
            {
                message = $"The appSettings file '{appSettingsFile}' does not exist.";

                return false;
            }

            try
            {
                // The XML is loaded into a new document and the JSON into a JObject held in
                // memory; every change below edits that JObject, and disk is touched only by the
                // final write.
                XmlDocument webConfig = IsXml.GetDocument();
                IsXml.LoadFile(webConfig, webConfigFile);

                JObject appSettings = JsonHelper.ToJObject(IsFile.OpenText(appSettingsFile));

                // The section is created when absent, so the Migrated check and the later
                // DefaultConnection add always have an object to work on.
                if (JsonHelper.GetJObject(appSettings, JsonSectionName.CONNECTION_STRINGS) == null)
                {
                    JsonHelper.AddProperty(appSettings, JsonSectionName.CONNECTION_STRINGS, JsonHelper.CreateObject());
                }

                JObject connectionStrings = JsonHelper.GetJObject(appSettings, JsonSectionName.CONNECTION_STRINGS);

                // This is the guard against a second run: Migrated is written into this same
                // section after a successful migration, so calling again on that file stops here
                // with false and leaves it as it is.
                if (JsonHelper.GetBooleanValue(connectionStrings, "Migrated") == true)
                {
                    message = $"The appSettings file '{appSettingsFile}' has already been migrated by this process.";

                    return false;
                }

                // Values from the Settings element go into this section, so it is created up
                // front, just like the connection-strings section.
                if (JsonHelper.GetJObject(appSettings, JsonSectionName.ORACLE_SETTINGS) == null)
                {
                    JsonHelper.AddProperty(appSettings, JsonSectionName.ORACLE_SETTINGS, JsonHelper.CreateObject());
                }

                JObject oracleSettings = JsonHelper.GetJObject(appSettings, JsonSectionName.ORACLE_SETTINGS);
                // Only the first Settings element found is read; without one this block is
                // skipped, and only the SqlConnectionString lookup below can still set result.
                XmlNode settingsNode = IsXml.SelectSingleNode(webConfig, "//Settings");

                if (settingsNode != null)
                {
                    // Keys are element names in Settings, and values are the property names
                    // written into ORACLE_SETTINGS; most are kept as they are, but two lose their
                    // prefix, e.g. OracleItemCode is written as ItemCode.
                    Dictionary<string, string> keyMap = new()
                    {
                        { "ConnectionString", "ConnectionString" },
                        { "OracleProviderPath", "OracleProviderPath" },
                        { "OracleDLLSource", "OracleDLLSource" },
                        { "OracleTNSSource", "OracleTNSSource" },
                        { "OracleTNSNode", "OracleTNSNode" },
                        { "OracleItemCode", "ItemCode" },
                        { "OracleScyCode", "ScyCode" }
                    };

                    foreach (KeyValuePair<string, string> entry in keyMap)
                    {
                        string value = null;

                        // ConnectionString is kept Base64-encoded in the Settings node, so it is
                        // decoded before being copied; every other key is copied as read.
                        if (entry.Key.Equals("ConnectionString"))
                        {
                            value = Base64Utility.ToDecode(IsXml.GetNodeValue(settingsNode, entry.Key));
                        }
                        else
                        {
                            value = IsXml.GetNodeValue(settingsNode, entry.Key);
                        }

                        // Missing or blank values are skipped, so they add no empty property and
                        // do not count toward result.
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            result |= JsonHelper.AddPropertyValue(oracleSettings, entry.Value, value);
                        }
                    }
                }

                // This is a second, separate source. The Value attribute of a SqlConnectionString
                // element becomes DefaultConnection in the connection-strings section, copied
                // without decoding, while the Settings ConnectionString above goes to
                // ORACLE_SETTINGS.
                XmlNode connectionNode = IsXml.SelectSingleNode(webConfig, "//ConnectionString");

                if (connectionNode != null)
                {
                    XmlNode sqlConnectionNode = IsXml.SelectSingleNode(connectionNode, "//SqlConnectionString");
                    string connectionString = null;

                    if (sqlConnectionNode != null)
                    {
                        XmlAttribute valueAttribute = IsXml.GetAttribute(IsXml.GetAttributes(sqlConnectionNode), "Value");

                        // A node without a Value attribute gives null here, and the blank check
                        // then skips it.
                        connectionString = valueAttribute?.Value;

                        if (!string.IsNullOrWhiteSpace(connectionString))
                        {
                            result |= JsonHelper.AddPropertyValue(connectionStrings, DbConnectionStringKeys.DEFAULT_CONNECTION, connectionString);
                        }
                    }
                }

                // Migrated is added to the in-memory object before it is serialized, so it reaches
                // disk in the same write as the copied values. When nothing was copied, no flag is
                // set and the file is not rewritten, so a later run can still try.
                if (result == true)
                {
                    JsonHelper.AddProperty(connectionStrings, "Migrated", JsonHelper.CreateValue(true));
                    // The file is replaced by the indented serialization of the JObject, so its
                    // earlier layout is not kept.
                    File.WriteAllText(appSettingsFile, JsonHelper.ToString(appSettings, Newtonsoft.Json.Formatting.Indented));
                    message = $"Upgrade of file: {webConfigFile} to file: {appSettingsFile} completed successfully.";
                }
                else
                {
                    message = "No legacy settings were found to migrate.";
                }
            }
            catch (Exception ex)
            {
                // Any exception from loading, parsing, decoding or writing ends here. The message
                // combines the general migration error text with the exception's message, and
                // false is returned even if result had already become true.
                message = $"{ApplicationErrorText.MIGRATION_GENERAL_ERROR}: {EventLogWriter.RetrieveExceptionMessage(ex)}";

                return false;
            }

            // Reaching this line means no exception occurred: true after a successful write, false
            // when no setting was found.
            return result;
        }

        /// <summary>
        /// Migrates legacy customer portal settings from Web.config into appSettings.json.
        /// </summary>
        /// <param name="webConfigFile">The Web.config file path to read from.</param>
        /// <param name="appSettingsFile">The appSettings.json file path to update.</param>
        /// <param name="includeConnectionSettings">Specifies whether database connection settings should be migrated.</param>
        /// <param name="message">The status or error message.</param>
        /// <returns>True when the migration succeeds; otherwise false.</returns>
        public static bool MigrateCustomerSiteWebConfigToAppSettings(string webConfigFile, string appSettingsFile, bool includeConnectionSettings, ref string message)
        {
            // As in the portal migration, result collects the outcome of each property add and
            // gates both the Migrated flag and the file write.
            bool result = false;

            // Same precondition checks as the portal method: both paths must exist before any file
            // is opened.
            if (!File.Exists(webConfigFile))
            {
                message = $"The Web.config file '{webConfigFile}' does not exist.";

                return false;
            }

            if (!File.Exists(appSettingsFile))
            {
                message = $"The appSettings file '{appSettingsFile}' does not exist.";

                return false;
            }

            try
            {
                XmlDocument webConfig = IsXml.GetDocument();
                IsXml.LoadFile(webConfig, webConfigFile);

                JObject appSettings = JsonHelper.ToJObject(IsFile.OpenText(appSettingsFile));

                // The setup of the two sections and the Migrated guard match the portal method, so
                // a file already migrated by any of the three methods is refused here.
                if (JsonHelper.GetJObject(appSettings, JsonSectionName.CONNECTION_STRINGS) == null)
                {
                    JsonHelper.AddProperty(appSettings, JsonSectionName.CONNECTION_STRINGS, JsonHelper.CreateObject());
                }

                JObject connectionStrings = JsonHelper.GetJObject(appSettings, JsonSectionName.CONNECTION_STRINGS);

                if (JsonHelper.GetBooleanValue(connectionStrings, "Migrated") == true)
                {
                    message = $"The appSettings file '{appSettingsFile}' has already been migrated by this process.";

                    return false;
                }

                if (JsonHelper.GetJObject(appSettings, JsonSectionName.ORACLE_SETTINGS) == null)
                {
                    JsonHelper.AddProperty(appSettings, JsonSectionName.ORACLE_SETTINGS, JsonHelper.CreateObject());
                }

                JObject oracleSettings = JsonHelper.GetJObject(appSettings, JsonSectionName.ORACLE_SETTINGS);
                // Only the first Settings element is read; without one, only the DataAccess and
                // connection-string blocks can set result.
                XmlNode settingsNode = IsXml.SelectSingleNode(webConfig, "//Settings");

                if (settingsNode != null)
                {
                    // This map extends the portal list with password, support, display, menu and
                    // item-count keys, and several are renamed on the way, e.g. OracleUserPW is
                    // written as OracleDatabasePassword and ApplicationUserPW as
                    // ApplicationUserPassword.
                    Dictionary<string, string> keyMap = new()
                {
                    { "OracleProviderPath", "OracleProviderPath" },
                    { "OracleDLLSource", "OracleDLLSource" },
                    { "OracleTNSSource", "OracleTNSSource" },
                    { "OracleTNSNode", "OracleTNSNode" },
                    { "OracleItemCode", "ItemCode" },
                    { "OracleScyCode", "ScyCode" },
                    { "OracleUserPW", "OracleDatabasePassword" },
                    { "ApplicationUserPW", "ApplicationUserPassword" },
                    { "SqlApplicationUserPW", "SqlApplicationUserPassword" },
                    { "SupportEmailList", "SupportEmailList" },
                    { "DisplayVersion", "DisplayVersion" },
                    { "ExpandedMenuPath", "ExpandedMenuPath" },
                    { "ImageApplication", "ImageApplication" },
                    { "MenuApplication", "MenuApplication" },
                    { "NumberOfContactItems", "NumberOfContactItems" },
                    { "NumberOfHelpItems", "NumberOfHelpItems" },
                    { "NumberOfNewsItems", "NumberOfNewsItems" },
                    { "NumberOfProductItems", "NumberOfProductItems" },
                    { "NumberOfQuestionItems", "NumberOfQuestionItems" },
                    { "NumberOfSubscribeItems", "NumberOfSubscribeItems" }
                };

                    // These entries are added only when includeConnectionSettings is true.
                    if (includeConnectionSettings)
                    {
                        // Add throws on a key that is already present, which the catch below would
                        // turn into a general error; none of these five keys is in the base map,
                        // so the adds succeed.
                        keyMap.Add("ConnectionString", "ConnectionString");
                        keyMap.Add("OracleDatabaseUser", "OracleDatabaseUser");
                        keyMap.Add("OracleApplicationUID", "OracleApplicationUID");
                        keyMap.Add("SQLApplicationUID", "SQLApplicationUID");
                        keyMap.Add("ApplicationUserUID", "ApplicationUserUID");
                        keyMap.Add("ClientUserUID", "ClientUserUID");
                        keyMap.TryAdd("OracleUserPW", "OracleUserPassword");
                        keyMap.TryAdd("ApplicationUserPW", "ApplicationUserCHKey");
                        keyMap.TryAdd("SqlApplicationUserPW", "SqlApplicationUserPassword");
                        keyMap.TryAdd("SupportEmailList", "SupportEmailList");
                    }

                    foreach (KeyValuePair<string, string> entry in keyMap)
                    {
                        string value = null;

                        // ConnectionString is Base64-decoded as in the portal path,
                        // ApplicationUserPW is passed through
                        // EncryptionKeyManager.UpdateEncryptionKey before it is stored, and every
                        // other value is copied as read.
                        if (entry.Key.Equals("ConnectionString"))
                        {
                            value = Base64Utility.ToDecode(IsXml.GetNodeValue(settingsNode, entry.Key));
                        }
                        else
                        {
                            if (entry.Key.Equals("ApplicationUserPW"))
                            {
                                value = EncryptionKeyManager.UpdateEncryptionKey(IsXml.GetNodeValue(settingsNode, entry.Key));
                            }
                            else
                            {
                                value = IsXml.GetNodeValue(settingsNode, entry.Key);
                            }
                        }

                        // Blank or missing values are skipped, so a Settings node holding only
                        // empty elements leaves result unchanged.
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            result |= JsonHelper.AddPropertyValue(oracleSettings, entry.Value, value);
                        }
                    }
                }

                // DataAccess holds numeric settings, which are written into ORACLE_SETTINGS as
                // integers rather than strings.
                XmlNode dataNode = IsXml.SelectSingleNode(webConfig, "//DataAccess");

                if (dataNode != null)
                {
                    Dictionary<string, string> keyMap = new()
                {
                    { "OraclePackage", "OraclePackage" },
                    { "SqlSchema", "SqlSchema" },
                    { "MaxArrayFetchRows", "MaxArrayFetchRows" },
                    { "MaxArrayFetchLength", "MaxArrayFetchLength" },
                    { "LongFetchSize", "LongFetchSize" }
                };

                    foreach (KeyValuePair<string, string> entry in keyMap)
                    {
                        string value = IsXml.GetNodeValue(dataNode, entry.Key);

                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            // A value that is present must parse as an int: "500" is stored as
                            // 500, but "5k" makes the method return false at once. Nothing has
                            // been written to disk yet, and the message keeps the value the caller
                            // passed in.
                            if (!int.TryParse(value, out int numberValue))
                            {
                                return false;
                            }
                            else
                            {
                                result |= JsonHelper.AddPropertyValue(oracleSettings, entry.Value, numberValue);
                            }
                        }
                    }
                    // ApplicationType is set to ASP.NET whenever a DataAccess node exists, even
                    // one with no usable values, and its return is ORed into result like any other
                    // add.
                    result |= JsonHelper.AddPropertyValue(oracleSettings, "ApplicationType", "ASP.NET");
                }

                // The connection element is looked for in a fixed order: SqlConnectionString, then
                // OleDb, AdoNet and Odbc. The first one found is used even if its Value is blank,
                // and in that case the later kinds are not tried.
                XmlNode connectionNode = IsXml.SelectSingleNode(webConfig, "//ConnectionString");

                if (connectionNode != null)
                {
                    XmlNode sqlConnectionNode = IsXml.SelectSingleNode(connectionNode, "//SqlConnectionString");

                    if (sqlConnectionNode == null)
                    {
                        sqlConnectionNode = IsXml.SelectSingleNode(connectionNode, "//OleDbConnectionString");
                    }

                    if (sqlConnectionNode == null)
                    {
                        sqlConnectionNode = IsXml.SelectSingleNode(connectionNode, "//AdoNetConnectionString");
                    }

                    if (sqlConnectionNode == null)
                    {
                        sqlConnectionNode = IsXml.SelectSingleNode(connectionNode, "//OdbcConnectionString");
                    }

                    if (sqlConnectionNode != null)
                    {
                        XmlAttribute valueAttribute = IsXml.GetAttribute(IsXml.GetAttributes(sqlConnectionNode), "Value");
                        string connectionString = valueAttribute?.Value;

                        if (!string.IsNullOrWhiteSpace(connectionString))
                        {
                            // Unlike the portal path, the attribute value passes through
                            // UpdateEncryptionKey before it is stored as DefaultConnection.
                            connectionString = EncryptionKeyManager.UpdateEncryptionKey(connectionString);
                            result |= JsonHelper.AddPropertyValue(connectionStrings, DbConnectionStringKeys.DEFAULT_CONNECTION, connectionString);
                        }
                    }
                }

                // The same commit step as the portal method: Migrated is set in memory and then
                // written with everything else in one call.
                if (result == true)
                {
                    JsonHelper.AddProperty(connectionStrings, "Migrated", JsonHelper.CreateValue(true));
                    File.WriteAllText(appSettingsFile, JsonHelper.ToString(appSettings, Newtonsoft.Json.Formatting.Indented));
                    message = $"Upgrade of file: {webConfigFile} to file: {appSettingsFile} completed successfully.";
                }
                else
                {
                    message = "No legacy settings were found to migrate.";
                }
            }
            catch (Exception ex)
            {
                // Besides XML and JSON errors, a throwing UpdateEncryptionKey or Base64 decode
                // also lands here and gives false with the general error text.
                message = $"{ApplicationErrorText.MIGRATION_GENERAL_ERROR}: {EventLogWriter.RetrieveExceptionMessage(ex)}";

                return false;
            }

            return result;
        }

        /// <summary>
        /// Migrates legacy customer portal API settings from Web.config into appSettings.json.
        /// </summary>
        /// <param name="webConfigFile">The Web.config file path to read from.</param>
        /// <param name="appSettingsFile">The appSettings.json file path to update.</param>
        /// <param name="includeConnectionSettings">Specifies whether database connection settings should be migrated.</param>
        /// <param name="message">The status or error message.</param>
        /// <returns>True when the migration succeeds; otherwise false.</returns>
        public static bool MigrateCustomerPortalApiWebConfigToAppSettings(string webConfigFile, string appSettingsFile, bool includeConnectionSettings, ref string message)
        {
            // result follows the same rule as in the other two migrations: any successful add
            // makes it true.
            bool result = false;

            if (!File.Exists(webConfigFile))
            {
                message = $"The Web.config file '{webConfigFile}' does not exist.";

                return false;
            }

            if (!File.Exists(appSettingsFile))
            {
                message = $"The appSettings file '{appSettingsFile}' does not exist.";

                return false;
            }

            try
            {
                XmlDocument webConfig = IsXml.GetDocument();
                IsXml.LoadFile(webConfig, webConfigFile);

                // Loading, section creation and the Migrated guard match the other two methods, so
                // the same already-migrated check applies.
                JObject appSettings = JsonHelper.ToJObject(IsFile.OpenText(appSettingsFile));

                if (JsonHelper.GetJObject(appSettings, JsonSectionName.CONNECTION_STRINGS) == null)
                {
                    JsonHelper.AddProperty(appSettings, JsonSectionName.CONNECTION_STRINGS, JsonHelper.CreateObject());
                }

                JObject connectionStrings = JsonHelper.GetJObject(appSettings, JsonSectionName.CONNECTION_STRINGS);

                if (JsonHelper.GetBooleanValue(connectionStrings, "Migrated") == true)
                {
                    message = $"The appSettings file '{appSettingsFile}' has already been migrated by this process.";

                    return false;
                }

                if (JsonHelper.GetJObject(appSettings, JsonSectionName.ORACLE_SETTINGS) == null)
                {
                    JsonHelper.AddProperty(appSettings, JsonSectionName.ORACLE_SETTINGS, JsonHelper.CreateObject());
                }

                JObject oracleSettings = JsonHelper.GetJObject(appSettings, JsonSectionName.ORACLE_SETTINGS);
                // All three maps below read from this first Settings element; without it, only the
                // connectionStrings lookup further down can set result.
                XmlNode settingsNode = IsXml.SelectSingleNode(webConfig, "//Settings");

                if (settingsNode != null)
                {
                    // Entries whose key and value match go into ORACLE_SETTINGS, and renamed ones
                    // go to the root of appSettings. So OracleUserPW stays in ORACLE_SETTINGS,
                    // while ApplicationUserPW is written at the top level as ApplicationUserCHKey.
                    Dictionary<string, string> keyMap = new()
                {
                    { "OracleUserPW", "OracleUserPW" },
                    { "ApplicationUserPW", "ApplicationUserCHKey" }
                };

                    if (includeConnectionSettings == true)
                    {
                        // ConnectionString maps to itself, so with connection settings on, the
                        // decoded value lands in ORACLE_SETTINGS, not in the connection-strings
                        // section.
                        keyMap.Add("ConnectionString", "ConnectionString");
                    }

                    // stringMap values are copied into ORACLE_SETTINGS unchanged, with no decoding
                    // and no key update.
                    Dictionary<string, string> stringMap = new()
                {
                    { "OracleDatabaseUser", "OracleDatabaseUser" },
                    { "ApplicationType", "ApplicationType" }
                };

                    // numberMap values must parse as an int and are stored as numbers, e.g. "42"
                    // becomes 42.
                    Dictionary<string, string> numberMap = new()
                {
                    { "OracleApplicationUID", "OracleApplicationUID" },
                    { "SQLApplicationUID", "SQLApplicationUID" },
                    { "ApplicationUserUID", "ApplicationUserUID" }
                };

                    foreach (KeyValuePair<string, string> entry in keyMap)
                    {
                        string value = null;

                        if (entry.Key.Equals("ConnectionString"))
                        {
                            value = Base64Utility.ToDecode(IsXml.GetNodeValue(settingsNode, entry.Key));
                        }
                        else
                        {
                            if (entry.Key.Equals("ApplicationUserPW"))
                            {
                                value = EncryptionKeyManager.UpdateEncryptionKey(IsXml.GetNodeValue(settingsNode, entry.Key));
                            }
                            else
                            {
                                value = IsXml.GetNodeValue(settingsNode, entry.Key);
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            // Where a value is written depends only on whether key and value are
                            // equal, so renaming an entry in keyMap also moves it between
                            // ORACLE_SETTINGS and the root.
                            if (entry.Key.Equals(entry.Value))
                            {
                                result |= JsonHelper.AddPropertyValue(oracleSettings, entry.Value, value);
                            }
                            else
                            {
                                result |= JsonHelper.AddPropertyValue(appSettings, entry.Value, value);
                            }
                        }
                    }
                    foreach (KeyValuePair<string, string> entry in stringMap)
                    {
                        string value = IsXml.GetNodeValue(settingsNode, entry.Key);

                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            result |= JsonHelper.AddPropertyValue(oracleSettings, entry.Value, value);
                        };
                    }
                    foreach (KeyValuePair<string, string> entry in numberMap)
                    {
                        string value = IsXml.GetNodeValue(settingsNode, entry.Key);

                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            // A non-integer such as "4.2" returns false before any write, and the
                            // message is left as the caller passed it; any string values added
                            // earlier stay only in memory.
                            if (!int.TryParse(value, out int numberValue))
                            {
                                return false;
                            }
                            else
                            {
                                result |= JsonHelper.AddPropertyValue(oracleSettings, entry.Value, numberValue);
                            };
                        }
                    }
                }

                if (includeConnectionSettings == true)
                {
                    // The connection string is read here only when includeConnectionSettings is
                    // true, and only from the standard connectionStrings section, not from the
                    // Settings node. An XPath starting with "//" searches the whole document, so
                    // these lookups are not limited to the node passed in.
                    XmlNode sectionNode = IsXml.SelectSingleNode(webConfig, "//configuration");
                    // The camelCase section name is tried first and the all-lowercase spelling
                    // only as a fallback, because XML names match case-sensitively.
                    XmlNode dbSectionNode = IsXml.SelectSingleNode(sectionNode, "//connectionStrings");

                    if (dbSectionNode == null)
                    {
                        dbSectionNode = IsXml.SelectSingleNode(sectionNode, "//connectionstrings");
                    }

                    if (dbSectionNode != null)
                    {
                        // The element is taken in order: ApplicationDatabase, then the first add
                        // element, then Application. Here the connectionString attribute is read,
                        // not Value as in the Settings-based lookups.
                        XmlNode connectionNode = IsXml.SelectSingleNode(dbSectionNode, "//ApplicationDatabase") ?? IsXml.SelectSingleNode(dbSectionNode, "//add");

                        if (connectionNode == null)
                        {
                            connectionNode = IsXml.SelectSingleNode(dbSectionNode, "//Application");
                        }

                        if (connectionNode != null)
                        {
                            XmlAttribute valueAttribute = IsXml.GetAttribute(IsXml.GetAttributes(connectionNode), "connectionString");
                            string connectionString = valueAttribute?.Value;

                            if (!string.IsNullOrWhiteSpace(connectionString))
                            {
                                // As in the customer site method, the value passes through
                                // UpdateEncryptionKey and is then stored as DefaultConnection.
                                connectionString = EncryptionKeyManager.UpdateEncryptionKey(connectionString);
                                result |= JsonHelper.AddPropertyValue(connectionStrings, DbConnectionStringKeys.DEFAULT_CONNECTION, connectionString);
                            }
                        }
                    }
                }

                // The same commit step as the other methods: Migrated and all copied values reach
                // disk in one write, or nothing is written.
                if (result == true)
                {
                    JsonHelper.AddProperty(connectionStrings, "Migrated", JsonHelper.CreateValue(true));
                    File.WriteAllText(appSettingsFile, JsonHelper.ToString(appSettings, Newtonsoft.Json.Formatting.Indented));
                    message = $"Upgrade of file: {webConfigFile} to file: {appSettingsFile} completed successfully.";
                }
                else
                {
                    message = "No legacy settings were found to migrate.";
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a key update or a write error, gives false with the
                // general migration error text.
                message = $"{ApplicationErrorText.MIGRATION_GENERAL_ERROR}: {EventLogWriter.RetrieveExceptionMessage(ex)}";

                return false;
            }

            // True only after the JSON was rewritten, false when nothing was found to copy.
            return result;
        }

        /// <summary>
        /// Reads an XML node value and returns null when the node or value do not exist.
        /// </summary>
        /// <param name="settingsNode">The XML node that contains the setting.</param>
        /// <param name="elementName">The XML element name to read.</param>
        /// <returns>The setting value or null when the setting is missing.</returns>
        private static string GetConfigValue(XmlNode settingsNode, string elementName)
        {
            // The element name is placed after // in the XPath expression, so it has to be a plain
            // XML element name; path or predicate syntax in it would change the query.
            XmlNode valueNode = IsXml.SelectSingleNode(settingsNode, $"//{elementName}");

            if (valueNode == null)
            {
                return null;
            }

            // Only the Value attribute is read, the same attribute name the SqlConnectionString
            // lookups in the migrations use; element text is ignored.
            XmlAttribute valueAttribute = IsXml.GetAttribute(IsXml.GetAttributes(valueNode), "Value");

            return valueAttribute?.Value;
        }
    }
}
