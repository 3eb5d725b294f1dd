/*
 * Copies settings from a legacy XML web.config into an appsettings.json file, for three kinds of
 * site: the portal, the customer site and the customer portal API. Each public method checks that
 * both files exist, loads the XML and the JSON, and stops if its target JSON section already has
 * Enabled set to true. It then looks up web.config appSettings keys through fixed maps from XML
 * key to JSON property name, and parses some values as bool or int. It copies the passphrase or
 * connection-string entries that apply to that site. Results from the update helpers are OR-ed
 * into one flag, and the JSON is rewritten with Enabled set to true only when that flag ends up
 * true. Every outcome is reported through the ref message.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace PelreBex
{
    public partial class IsSetupUpgrade
    {
        /// <summary>
        /// Migrates portal settings into the IQSOffice and CryptAes sections. Returns true only
        /// when something changed and the file was written; otherwise returns false and explains
        /// why in message.
        /// </summary>
        public static bool MigratePortalWebConfigToAppSettings(string webConfigFile, string appSettingsFile, ref string message)
        {
            // Collects the OR of every update helper's result, so a single change anywhere is
            // enough to trigger the write at the end.
            bool appSettingsChanged = false;
            // Both files must exist before anything is parsed, because the method edits the
            // existing JSON rather than creating a new file.
            if (!File.Exists(webConfigFile))
            {
                message = string.Format("missing web.config: {0}.", webConfigFile);
                return false;
            }
            if (!File.Exists(appSettingsFile))
            {
                message = string.Format("missing appsettings.json: {0}.", appSettingsFile);
                return false;
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                JObject appSettingsObject = null;
                doc.Load(webConfigFile);
                // The cast assumes the JSON root is an object; an array root or invalid JSON
                // throws, and the catch below turns that into an error message.
                appSettingsObject = (JObject)JsonConvert.DeserializeObject(File.ReadAllText(appSettingsFile));
                // Creates the section when it is missing, so the cast on the next line and the
                // later property writes always have an object to work on.
                if (appSettingsObject["IQSOffice"] == null)
                    appSettingsObject["IQSOffice"] = new JObject();
                JObject iqsoffice = (JObject)appSettingsObject["IQSOffice"];
                // Enabled is set to true after every successful write, so a second run stops here
                // and does not overwrite settings. A value that cannot convert to bool throws and
                // is reported by the catch.
                if (iqsoffice["Enabled"] != null && (bool)iqsoffice["Enabled"])
                {
                    message = string.Format("IQSOffice section is already enabled in target appsettings.json {0}.", appSettingsFile);
                    return false;
                }
                // CryptAes is created up front, even if web.config has no mailCrypt passphrase, so
                // the object exists for the update below.
                if (appSettingsObject["CryptAes"] == null)
                    appSettingsObject["CryptAes"] = new JObject();
                JObject cryptAes = (JObject)appSettingsObject["CryptAes"];

                // The XPath is relative to the document node, so it matches only an appSettings
                // element directly under the root configuration element.
                XmlNode appSettingsNode = doc.SelectSingleNode("configuration/appSettings");
                if (appSettingsNode != null)
                {
                    // Each key is a web.config appSettings key and each value is the JSON property
                    // it becomes, e.g. web.config "cryptmail" becomes IQSOffice:CryptEmail.
                    Dictionary<string, string> iqsofficeMap = new()
                    {
                        {"cryptmail", "CryptEmail"},
                        {"ecgwam", "WamEmail"},
                        {"IQSDefPrinter", "IQSDefPrinter"},
                        {"IQSGuid", "IQSGuid"},
                        {"winword", "winword"},
                    };

                    foreach (KeyValuePair<string, string> kvp in iqsofficeMap)
                    {
                        // Only the ecgwam value goes through NormalizeWebServiceUrl before being
                        // stored as WamEmail; every other key is copied as read.
                        string value = kvp.Key.ToLower() == "ecgwam" ? NormalizeWebServiceUrl(ReadAppSettingValue(appSettingsNode, kvp.Key)) : ReadAppSettingValue(appSettingsNode, kvp.Key);
                        // Keys that are missing, have no value attribute, or hold an empty string
                        // are skipped, so they never blank out an existing JSON value.
                        if (string.IsNullOrEmpty(value))
                            continue;
                        appSettingsChanged |= UpdatePropertyValueCaseInsensitive(iqsoffice, kvp.Value, value);
                    }
                }

                XmlNode cryptConfigSectionNode = doc.SelectSingleNode("configuration/cryptConfigSection");
                if (cryptConfigSectionNode != null)
                {
                    XmlNode mailCryptNode = cryptConfigSectionNode.SelectSingleNode("mailCrypt");
                    if (mailCryptNode != null)
                    {
                        // The attribute is read directly, so a mailCrypt element without
                        // passPhrase gives null, and the value is then skipped.
                        XmlAttribute passPhraseAttribute = mailCryptNode.Attributes["passPhrase"];
                        string passPhrase = passPhraseAttribute == null ? null : passPhraseAttribute.Value;
                        if (!string.IsNullOrEmpty(passPhrase))
                        {
                            // The passphrase goes into CryptAes:PassPhrase, not IQSOffice, but it
                            // still counts towards the change flag that enables IQSOffice.
                            appSettingsChanged |= UpdatePropertyValueCaseInsensitive(cryptAes, "PassPhrase", passPhrase);
                        }
                    }
                }

                if (appSettingsChanged)
                {
                    // Enabled is set only on the path that writes the file, which is what blocks a
                    // later run at the Enabled check above.
                    iqsoffice["Enabled"] = true;
                    // The whole object is written back indented, including any sections that were
                    // created empty above.
                    File.WriteAllText(appSettingsFile, appSettingsObject.ToString(Newtonsoft.Json.Formatting.Indented));
                    message = $"Migrated settings from {webConfigFile} to {appSettingsFile} successfully.";
                }
                else
                {
                    // No file is written on this path and the method returns false, even though no
                    // error occurred.
                    message = "web.config does not contain an IQSOffice configuration";
                }

            }
            catch (Exception err)
            {
                // Any exception from loading, parsing, casting or writing ends up here. If the
                // write itself failed, the file may be partly written.
                message = string.Format("MigrateToAppSettings error {0}", ExceptionFormatter.GetExceptionText(err));
                return false;
            }
            return appSettingsChanged;
        }

        /// <summary>
        /// Migrates customer-site settings into QLMLINQIIS and ConnectionStrings.
        /// includeConnectionSettings adds the API server and database login keys to the string map.
        /// Return value and message follow the same rules as the portal migration.
        /// </summary>
        public static bool MigrateCustomerSiteWebConfigToAppSettings(string webConfigFile, string appSettingsFile, bool includeConnectionSettings, ref string message)
        {
            bool appSettingsChanged = false;
            if (!File.Exists(webConfigFile))
            {
                message = string.Format("missing web.config: {0}.", webConfigFile);
                return false;
            }
            if (!File.Exists(appSettingsFile))
            {
                message = string.Format("missing appsettings.json: {0}.", appSettingsFile);
                return false;
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                JObject appSettingsObject = null;
                doc.Load(webConfigFile);
                // Parsed as a JObject, so the later section lookups use the JSON root's property
                // names.
                appSettingsObject = (JObject)JsonConvert.DeserializeObject(File.ReadAllText(appSettingsFile));
                if (appSettingsObject["QLMLINQIIS"] == null)
                    appSettingsObject["QLMLINQIIS"] = new JObject();
                JObject qlmlinqiis = (JObject)appSettingsObject["QLMLINQIIS"];
                // Same guard as the portal migration, but applied to QLMLINQIIS: once a run has
                // enabled it, later runs return false here.
                if (qlmlinqiis["Enabled"] != null && (bool)qlmlinqiis["Enabled"])
                {
                    message = string.Format("QLMLINQIIS section is already enabled in target appsettings.json {0}, skipping migration", appSettingsFile);
                    return false;
                }
                if (appSettingsObject["ConnectionStrings"] == null)
                    appSettingsObject["ConnectionStrings"] = new JObject();
                JObject connectionStrings = (JObject)appSettingsObject["ConnectionStrings"];

                XmlNode appSettingsNode = doc.SelectSingleNode("configuration/appSettings");
                if (appSettingsNode != null)
                {
                    Dictionary<string, string> qlmlinqiisMap = new()
                    {
                        { "apiSecretKey", "apiSecretKey" },
                        { "custchecksite", "custchecksite" },
                        { "connectionManagementStudio", "connectionManagementStudio" },
                        { "btLogoText", "btLogoText" },
                        { "btLogoAddr1", "btLogoAddr1" },
                        { "btLogoAddr2", "btLogoAddr2" },
                        { "btLogoTel", "btLogoTel" },
                        { "btLogoUrl", "btLogoUrl" },
                        { "btUrl", "btUrl" },
                        { "authBtUrl", "authBtUrl" },
                        { "authCookieDomain", "authCookieDomain" },
                        { "authCookiePath", "authCookiePath" },
                        { "authCookieSecure", "authCookieSecure" },
                        { "sessionState", "sessionState" },
                        { "webServiceUrl", "webServiceUrl" },
                    };
                    // These keys are added only on request. Several are renamed, e.g.
                    // connectionServer_Name becomes DataSource and connectionDB_Name becomes
                    // InitialCatalog.
                    if (includeConnectionSettings)
                    {
                        qlmlinqiisMap.Add("ApiServer", "ApiServer");
                        qlmlinqiisMap.Add("connectionServer_Name", "DataSource");
                        qlmlinqiisMap.Add("connectionDB_Name", "InitialCatalog");
                        qlmlinqiisMap.Add("connectionUser_ID", "UserID");
                        qlmlinqiisMap.Add("connectionUser_Pwd", "connectionUser_Pwd");
                    }

                    // Keys whose web.config values are copied into QLMLINQIIS as JSON booleans
                    // rather than strings.
                    Dictionary<string, string> boolMap = new()
                    {
                        { "showbaccwarning", "showbaccwarning" },
                        { "logsql", "logsql" },
                        { "logasp", "logasp" },
                        { "overidecompanyinfo", "overidecompanyinfo" },
                        { "SigImageT", "SigImageT" },
                        { "CIABRegBaccWith", "CIABRegBaccWith" },
                        { "CIABRegBacc", "CIABRegBacc" },
                        { "CIABScannedBoxPrintForm", "CIABScannedBoxPrintForm" },
                        { "CIABScannedBoxPrintPouch", "CIABScannedBoxPrintPouch" },
                        { "CIABScannedPouchPrintLabel", "CIABScannedPouchPrintLabel" },
                        { "CIABScannedPouchPrintForm", "CIABScannedPouchPrintForm" },
                        { "CIABAppendBoxData", "CIABAppendBoxData" },
                        { "CIABCreateBox", "CIABCreateBox" },
                        { "CIABStdInvoke", "CIABStdInvoke" },
                        { "PrinterH", "PrinterH" },
                        { "SigImageRA", "SigImageRA" },
                        { "CIABaccSign", "CIABaccSign" },
                        { "CIABSigners", "CIABSigners" },
                        { "CIABStds", "CIABStds" },
                        { "CIABItarsRegistrar", "CIABItarsRegistrar" },
                        { "CIABItarsCounterSign", "CIABItarsCounterSign" },
                        { "CIABItarsSigner", "CIABItarsSigner" },
                        { "CIABDomDataLabels", "CIABDomDataLabels" },
                        { "CIABCapMontage", "CIABCapMontage" },
                        { "CIABFollowRef", "CIABFollowRef" },
                        { "CIABUrlBaccInt", "CIABUrlBaccInt" },
                    };

                    // Keys whose values are stored as JSON integers, e.g. a value of "20" becomes
                    // the number 20.
                    Dictionary<string, string> intMap = new()
                    {
                        { "CIABBaccSessionTimeout", "CIABBaccSessionTimeout" },
                        { "CIABSessionTimeout", "CIABSessionTimeout" },
                        { "CIABScannedReprint", "CIABScannedReprint" },
                        { "CIABRepriningTxns", "CIABRepriningTxns" },
                    };

                    foreach (KeyValuePair<string, string> kvp in qlmlinqiisMap)
                    {
                        // Uses GetSettingValue rather than ReadAppSettingValue. Only
                        // webServiceUrl, compared in lower case, is normalised first.
                        string value = kvp.Key.ToLower() == "webserviceurl" ? NormalizeWebServiceUrl(GetSettingValue(appSettingsNode, kvp.Key)) : GetSettingValue(appSettingsNode, kvp.Key);
                        if (string.IsNullOrEmpty(value))
                            continue;
                        appSettingsChanged |= UpdatePropertyValueCaseInsensitive(qlmlinqiis, kvp.Value, value);
                    }

                    foreach (KeyValuePair<string, string> kvp in boolMap)
                    {
                        string value = GetSettingValue(appSettingsNode, kvp.Key);
                        if (string.IsNullOrEmpty(value))
                            continue;
                        // bool.TryParse accepts "true" or "false" in any letter case; anything
                        // else, such as "1" or "yes", fails and the key is skipped without a
                        // change.
                        if (bool.TryParse(value, out bool boolValue))
                        {
                            appSettingsChanged |= UpdatePropertyValueCaseInsensitiveBool(qlmlinqiis, kvp.Value, boolValue);
                        }
                    }

                    foreach (KeyValuePair<string, string> kvp in intMap)
                    {
                        string value = GetSettingValue(appSettingsNode, kvp.Key);
                        if (string.IsNullOrEmpty(value))
                            continue;
                        // Values that are not whole numbers within the int range fail to parse and
                        // are skipped, e.g. "abc" or "1.5".
                        if (int.TryParse(value, out int intValue))
                        {
                            appSettingsChanged |= UpdatePropertyValueCaseInsensitiveInt(qlmlinqiis, kvp.Value, intValue);
                        }
                    }

                    // Runs after the string map loop, so it is the last write to
                    // QLMLINQIIS:ApiServer. It stores a fixed value whatever web.config holds, and
                    // its result also feeds the change flag.
                    appSettingsChanged |= UpdatePropertyValueCaseInsensitive(qlmlinqiis, "ApiServer", "ApiEcgWam");
                }

                XmlNode connectionStringsNode = doc.SelectSingleNode("configuration/connectionStrings");
                if (connectionStringsNode != null)
                {
                    // Prefers the named QlmLicenseLibrary entry and falls back to
                    // DefaultConnection. Only the first entry found is used.
                    XmlNode defaultNode = connectionStringsNode.SelectSingleNode("add[@name='QlmLicenseLibrary.Rsx.Default']");
                    if (defaultNode == null)
                        defaultNode = connectionStringsNode.SelectSingleNode("add[@name='DefaultConnection']");
                    if (defaultNode != null)
                    {
                        XmlAttribute connectionStringAttribute = defaultNode.Attributes["connectionString"];
                        string connectionString = connectionStringAttribute == null ? null : connectionStringAttribute.Value;
                        if (!string.IsNullOrEmpty(connectionString))
                        {
                            // The connection string passes through StripConnectionStringEntry
                            // before it is stored as ConnectionStrings:initialconnectionstring.
                            connectionString = StripConnectionStringEntry(connectionString);
                            appSettingsChanged |= UpdatePropertyValueCaseInsensitive(connectionStrings, "initialconnectionstring", connectionString);
                        }
                    }
                }

                // The write and the Enabled flag depend on any change from appSettings or
                // connectionStrings, so a connection string alone is enough to enable QLMLINQIIS.
                if (appSettingsChanged)
                {
                    qlmlinqiis["Enabled"] = true;
                    File.WriteAllText(appSettingsFile, appSettingsObject.ToString(Newtonsoft.Json.Formatting.Indented));
                    message = $"Migrated settings from {webConfigFile} to {appSettingsFile} successfully.";
                }
                else
                {
                    // Reached when every lookup was empty or unparsable and every update helper
                    // reported no change. Nothing is written and false is returned.
                    message = "web.config does not contain an QLMLINQIIS configuration";
                }

            }
            catch (Exception err)
            {
                message = string.Format("MigrateToAppSettings error {0}", ExceptionFormatter.GetExceptionText(err));
                return false;
            }
            return appSettingsChanged;
        }

        /// <summary>
        /// Migrates customer-portal API settings. It uses ReadAppSettingValue for lookups, writes
        /// WebServiceUrl at the JSON root, and reads connectionStrings only when
        /// includeConnectionSettings is true.
        /// </summary>
        public static bool MigrateCustomerPortalApiWebConfigToAppSettings(string webConfigFile, string appSettingsFile, bool includeConnectionSettings, ref string message)
        {
            bool appSettingsChanged = false;
            if (!File.Exists(webConfigFile))
            {
                message = string.Format("missing web.config: {0}.", webConfigFile);
                return false;
            }
            if (!File.Exists(appSettingsFile))
            {
                message = string.Format("missing appsettings.json: {0}.", appSettingsFile);
                return false;
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                JObject appSettingsObject = null;
                doc.Load(webConfigFile);
                appSettingsObject = (JObject)JsonConvert.DeserializeObject(File.ReadAllText(appSettingsFile));
                if (appSettingsObject["QLMLINQIIS"] == null)
                    appSettingsObject["QLMLINQIIS"] = new JObject();
                JObject qlmlinqiis = (JObject)appSettingsObject["QLMLINQIIS"];
                if (qlmlinqiis["Enabled"] != null && (bool)qlmlinqiis["Enabled"])
                {
                    message = string.Format("QLMLINQIIS section is already enabled in target appsettings.json {0}, skipping migration", appSettingsFile);
                    return false;
                }
                if (appSettingsObject["ConnectionStrings"] == null)
                    appSettingsObject["ConnectionStrings"] = new JObject();
                JObject connectionStrings = (JObject)appSettingsObject["ConnectionStrings"];

                XmlNode appSettingsNode = doc.SelectSingleNode("configuration/appSettings");
                if (appSettingsNode != null)
                {
                    // WebServiceUrl and WebName are always copied. The connection keys below are
                    // added only when requested.
                    Dictionary<string, string> qlmlinqiisMap = new()
                    {
                        {"WebServiceUrl", "WebServiceUrl"},
                        {"WebName", "WebName"},
                    };
                    // connectionServer_Name, connectionDB_Name and connectionUser_ID are renamed
                    // to DataSource, InitialCatalog and UserID. The other keys keep their names.
                    if (includeConnectionSettings)
                    {
                        qlmlinqiisMap.Add("initialconnectionstring", "initialconnectionstring");
                        qlmlinqiisMap.Add("connectionServer_Name", "DataSource");
                        qlmlinqiisMap.Add("connectionDB_Name", "InitialCatalog");
                        qlmlinqiisMap.Add("connectionUser_ID", "UserID");
                        qlmlinqiisMap.Add("connectionUser_Pwd", "connectionUser_Pwd");
                        qlmlinqiisMap.Add("connectionDB_Provider", "connectionDB_Provider");
                    }

                    // connectionTimeout is stored as a JSON integer if it parses, e.g. "30"
                    // becomes 30.
                    Dictionary<string, string> intMap = new()
                    {
                        { "connectionTimeout", "connectionTimeout" },
                    };

                    // Values here must parse with bool.TryParse, or they are skipped.
                    Dictionary<string, string> boolMap = new()
                    {
                        { "connectionTrusted_Connection", "connectionTrusted_Connection" },
                        { "connectionAllowSelectDB", "connectionAllowSelectDB" },
                    };

                    foreach (KeyValuePair<string, string> kvp in qlmlinqiisMap)
                    {
                        string value = kvp.Key.ToLower() == "webserviceurl" ? NormalizeWebServiceUrl(ReadAppSettingValue(appSettingsNode, kvp.Key)) : ReadAppSettingValue(appSettingsNode, kvp.Key);
                        if (string.IsNullOrEmpty(value))
                            continue;
                        // The exact-case key WebServiceUrl goes to the root object instead of
                        // QLMLINQIIS. Every other key lands in the section.
                        if (kvp.Key == "WebServiceUrl")
                            appSettingsChanged |= UpdatePropertyValueCaseInsensitive(appSettingsObject, kvp.Value, value);
                        else
                            appSettingsChanged |= UpdatePropertyValueCaseInsensitive(qlmlinqiis, kvp.Value, value);
                    }

                    foreach (KeyValuePair<string, string> kvp in intMap)
                    {
                        string value = ReadAppSettingValue(appSettingsNode, kvp.Key);
                        if (string.IsNullOrEmpty(value))
                            continue;
                        if (int.TryParse(value, out int intValue))
                        {
                            appSettingsChanged |= UpdatePropertyValueCaseInsensitiveInt(qlmlinqiis, kvp.Value, intValue);
                        }
                    }

                    foreach (KeyValuePair<string, string> kvp in boolMap)
                    {
                        string value = ReadAppSettingValue(appSettingsNode, kvp.Key);
                        if (string.IsNullOrEmpty(value))
                            continue;
                        if (bool.TryParse(value, out bool boolValue))
                        {
                            appSettingsChanged |= UpdatePropertyValueCaseInsensitiveBool(qlmlinqiis, kvp.Value, boolValue);
                        }
                    }

                    // Runs after the loops, so it is the last write to
                    // QLMLINQIIS:initialconnectionstring. It stores a fixed value, and the real
                    // connection string is kept separately under ConnectionStrings below.
                    appSettingsChanged |= UpdatePropertyValueCaseInsensitive(qlmlinqiis, "initialconnectionstring", "Quick");
                }

                // Unlike the customer-site migration, the connectionStrings element is read only
                // when includeConnectionSettings is true.
                if (includeConnectionSettings)
                {
                    XmlNode connectionStringsNode = doc.SelectSingleNode("configuration/connectionStrings");
                    if (connectionStringsNode != null)
                    {
                        // The lookups go from the most specific entry name to LocalSqlServer, and
                        // the first match wins.
                        XmlNode defaultNode = connectionStringsNode.SelectSingleNode("add[@name='QlmLicenseLibrary.Rsx.Default']");
                        if (defaultNode == null)
                            defaultNode = connectionStringsNode.SelectSingleNode("add[@name='QlmLicenseLibrary.Rsx.Default']");
                        if (defaultNode == null)
                            defaultNode = connectionStringsNode.SelectSingleNode("add[@name='DefaultConnection']");
                        if (defaultNode == null)
                            defaultNode = connectionStringsNode.SelectSingleNode("add[@name='LocalSqlServer']");
                        if (defaultNode != null)
                        {
                            XmlAttribute connectionStringAttribute = defaultNode.Attributes["connectionString"];
                            string connectionString = connectionStringAttribute == null ? null : connectionStringAttribute.Value;
                            if (!string.IsNullOrEmpty(connectionString))
                            {
                                // This copy is not passed through StripConnectionStringEntry and
                                // is stored exactly as it appears in web.config.
                                appSettingsChanged |= UpdatePropertyValueCaseInsensitive(connectionStrings, "initialconnectionstring", connectionString);
                            }
                        }
                    }
                }

                // Same finish as the other migrations: Enabled is set to true and the file is
                // written only when something changed.
                if (appSettingsChanged)
                {
                    qlmlinqiis["Enabled"] = true;
                    File.WriteAllText(appSettingsFile, appSettingsObject.ToString(Newtonsoft.Json.Formatting.Indented));
                    message = $"Migrated settings from {webConfigFile} to {appSettingsFile} successfully.";
                }
                else
                {
                    message = "web.config does not contain an QLMLINQIIS configuration";
                }

            }
            catch (Exception err)
            {
                message = string.Format("MigrateToAppSettings error {0}", ExceptionFormatter.GetExceptionText(err));
                return false;
            }
            return appSettingsChanged;
        }

        /// <summary>
        /// Returns the value attribute of the add element whose key matches, or null when the
        /// element or attribute is absent. Callers treat null and empty the same and skip the key.
        /// </summary>
        private static string ReadAppSettingValue(XmlNode appSettingsNode, string key)
        {
            // The key is placed inside an XPath attribute test, so the match is exact and
            // case-sensitive. For example, "WebName" finds <add key="WebName" value="x"/> and
            // returns "x", but "webname" does not.
            XmlNode entryNode = appSettingsNode.SelectSingleNode(string.Format("add[@key='{0}']", key));
            // A missing key gives null rather than throwing, so absent settings just leave the
            // JSON unchanged.
            if (entryNode == null)
                return null;
            XmlAttribute valueAttribute = entryNode.Attributes["value"];
            if (valueAttribute == null)
                return null;
            // An empty value attribute comes back as an empty string, which callers skip like a
            // missing key.
            return valueAttribute.Value;
        }
    }
}
