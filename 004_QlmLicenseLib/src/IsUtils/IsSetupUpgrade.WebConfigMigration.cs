/*
 * Copies selected settings out of a legacy web.config into an existing appsettings.json for three
 * separate sites: a portal, a customer site and a customer portal API. Each public method checks
 * that both files exist, loads the XML, parses the JSON into a JObject tree and creates any
 * missing target sections. It then reads values from the first appSettings element and from SMTP
 * or data-provider nodes, passes them to shared update helpers and ORs their boolean results into
 * a changed flag. Only when something changed does a method stamp an Update flag into one section
 * and rewrite the JSON file, and that flag makes later runs stop early.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IsUtils
{
    /// <summary>
    /// Upgrade utilities for migrating web.config settings to appsettings.json.
    /// </summary>
    public partial class IsSetupUpgrade
    {
        /// <summary>
        /// Migrates QLM Portal settings from web.config to appsettings.json.
        /// </summary>
        /// <param name="webConfigFile">Path to the existing web.config file.</param>
        /// <param name="appSettingsFile">Path to the new appsettings.json file.</param>
        /// <param name="message">Output message indicating success or failure.</param>
        /// <returns>True if settings were migrated; otherwise false.</returns>
        public static bool MigratePortalWebConfigToAppSettings(string webConfigFile, string appSettingsFile, ref string message)
        {
            // Collects the boolean results of every update call. It is also the return value, so
            // true means at least one update call reported true and the file was rewritten.
            bool changed = false;

            // Both files must already exist. This method never creates appsettings.json, it only
            // edits one in place, and a missing file is reported through message with a false
            // return rather than an exception.
            if (!File.Exists(webConfigFile))
            {
                message = "Cannot find web.config file to migrate: " + webConfigFile;
                return false;
            }

            if (!File.Exists(appSettingsFile))
            {
                message = "Cannot find the app settings file at: " + appSettingsFile;
                return false;
            }

            // Every failure from here on is caught below, turned into a message and reported as
            // false: malformed XML, malformed JSON, a target section that is not a JSON object, or
            // an I/O error. Callers get false both for errors and for "nothing to do", so they
            // must read message to tell them apart.
            try
            {
                XmlDocument cfgXml = new XmlDocument();
                cfgXml.Load(webConfigFile);

                // The JSON is read only after the XML has loaded, so a malformed web.config fails
                // before appsettings.json is touched.
                string json = File.ReadAllText(appSettingsFile);
                JObject appSettings = JObject.Parse(json);

                // A missing section is created in memory only. It reaches disk just if some value
                // later changes and the file is rewritten.
                if (appSettings["QlmPortalSettings"] == null)
                {
                    appSettings["QlmPortalSettings"] = new JObject();
                }

                // The cast throws InvalidCastException if the existing QlmPortalSettings value is
                // a string, array or other non-object token, and that ends in the catch block.
                JObject qlmPortalSettings = (JObject)appSettings["QlmPortalSettings"];
                // Guard against repeat runs: an Update value of true, written by an earlier
                // successful run, makes this run return false without touching the file. An absent
                // key or a false value lets migration go ahead.
                if (qlmPortalSettings["Update"] != null && qlmPortalSettings["Update"].Value<bool>() == true)
                {
                    message = $"The {appSettingsFile} appsettings.json file has already been updated. Nothing to do.";
                    return false;
                }

                if (appSettings["QlmPortalMessages"] == null)
                {
                    appSettings["QlmPortalMessages"] = new JObject();
                }

                JObject qlmPortalMessages = (JObject)appSettings["QlmPortalMessages"];

                // The descendant axis picks the first appSettings element anywhere in the
                // document, in document order. If there is none, the key loop is skipped and only
                // the SMTP host can still change anything.
                XmlNode? webConfigAppSettings = cfgXml.SelectSingleNode("//appSettings");
                if (webConfigAppSettings != null)
                {
                    // Each entry pairs the web.config key (Key) with the JSON property name it is
                    // written to (Value); here every pair uses the same name.
                    Dictionary<string, string> settingMappingPortal = new Dictionary<string, string>
                    {
                        { "PrivacyPolicyDocFile", "PrivacyPolicyDocFile" },
                        { "SMTPServerEmailAdmAddress", "SMTPServerEmailAdmAddress"},
                        { "QAWS_ServerDomainURL", "QAWS_ServerDomainURL" },                        
                        { "QLM_DataPath", "QLM_DataPath" },
                        { "QlmLicenseServer_LicenseServices", "QlmLicenseServer_LicenseServices" }
                    };

                    foreach (var kvp in settingMappingPortal)
                    {
                        // Lowercasing lets the comparison below match whatever casing the mapping
                        // key has.
                        string checkKey = kvp.Key.ToLower();
                        string valueToMigrate = string.Empty;

                        // Only the QAWS_ServerDomainURL value passes through ensureIsQlmPath
                        // before being written; every other key is copied as read.
                        if (checkKey == "qaws_serverdomainurl")
                        {
                            valueToMigrate = ensureIsQlmPath(getApplicationSetting(webConfigAppSettings, kvp.Key));
                        }
                        else
                        {
                            valueToMigrate = getApplicationSetting(webConfigAppSettings, kvp.Key);
                        }
                        // A key that is absent, has no value attribute or has an empty value
                        // yields null or empty and is skipped, so this loop never calls the
                        // updater with nothing.
                        if (string.IsNullOrEmpty(valueToMigrate) == false)
                        {
                            // The |= keeps changed true once any update reports true: false | true
                            // gives true, and a later false leaves it true.
                            changed |= UpdatePropertyValueCaseInsensitive(qlmPortalSettings, kvp.Value, valueToMigrate);
                        }
                    }
                }

                // The SMTP host comes from the host attribute of the network child of the first
                // system.net/mailSettings/smtp element. It is written as Host under
                // QlmPortalMessages, not under QlmPortalSettings.
                XmlNode? systemNetMail = cfgXml.SelectSingleNode("//system.net/mailSettings/smtp");
                if (systemNetMail != null)
                {
                    // Only the network child is checked here; there is no fallback to a from
                    // element as in the customer site method.
                    XmlNode? networkNode = systemNetMail.SelectSingleNode("network");
                    if (networkNode != null)
                    {
                        XmlAttribute? hostAttribute = networkNode.Attributes["host"];
                        // A missing host attribute gives null, which the check below treats the
                        // same as an empty host.
                        string? hostValue = hostAttribute == null ? null : hostAttribute.Value;
                        if (string.IsNullOrEmpty(hostValue) == false)
                        {
                            changed |= UpdatePropertyValueCaseInsensitive(qlmPortalMessages, "Host", hostValue);
                        }
                    }
                }

                // Nothing is written when no update reported a change, so the file keeps its
                // contents and Update stays unset, letting a later run try again.
                if (changed)
                {
                    // Setting Update before serialising puts the flag into the same write, so the
                    // guard above stops the next run.
                    qlmPortalSettings["Update"] = true;

                    // The whole JObject tree is serialised with indentation and replaces the
                    // file's entire contents, including sections this method never touched.
                    File.WriteAllText(appSettingsFile, ((JToken)appSettings).ToString(Newtonsoft.Json.Formatting.Indented));
                    message = $"QLM Portal settings from: {webConfigFile} successfully migrated to the new appsettings.json file: {appSettingsFile}";
                }
                else
                {
                    message = "No QLM Portal settings were migrated to the new appsettings.json file. While no values are required, it may not have been updated.";
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is kept. The file is left as it was unless the
                // exception came from the write itself.
                message = "Failed to migrate QLM Portal settings to appsettings.json. Error: " + ex.Message;
                return false;
            }

            // Reached on success and on the "nothing migrated" path; in both cases message has
            // already been set.
            return changed;
        }

        /// <summary>
        /// Migrates customer site messages settings from web.config to appsettings.json.
        /// </summary>
        /// <param name="webConfigFile">Path to the existing web.config file.</param>
        /// <param name="appSettingsFile">Path to the new appsettings.json file.</param>
        /// <param name="includeConnectionSettings">Whether to include SQL connection settings.</param>
        /// <param name="message">Output message indicating success or failure.</param>
        /// <returns>True if settings were migrated; otherwise false.</returns>
        public static bool MigrateCustomerSiteWebConfigToAppSettings(string webConfigFile, string appSettingsFile, bool includeConnectionSettings, ref string message)
        {
            // Follows the same load, guard, update and write sequence as the portal method. The
            // differences are which sections receive values and the extra typed bool and int
            // passes.
            bool changed = false;

            if (!File.Exists(webConfigFile))
            {
                message = "Cannot find QLM Customer Site web.config file to migrate: " + webConfigFile;
                return false;
            }

            if (!File.Exists(appSettingsFile))
            {
                message = "Cannot find QLM Customer Site app settings file to migrate to: " + appSettingsFile;
                return false;
            }

            try
            {
                XmlDocument cfgXml = new XmlDocument();
                cfgXml.Load(webConfigFile);

                string json = File.ReadAllText(appSettingsFile);
                JObject appSettings = JObject.Parse(json);

                // The Update guard for this site lives in QlmCustomerhSiteMessages, the section
                // that also receives the string, bool and int settings. The name is used exactly
                // as spelled here for both lookup and creation.
                if (appSettings["QlmCustomerhSiteMessages"] == null)
                {
                    appSettings["QlmCustomerhSiteMessages"] = new JObject();
                }

                JObject qlmCustomerSiteMessages = (JObject)appSettings["QlmCustomerhSiteMessages"];
                if (qlmCustomerSiteMessages["Update"] != null && qlmCustomerSiteMessages["Update"].Value<bool>() == true)
                {
                    message = $"The {appSettingsFile} appsettings.json file has already been updated. Nothing to do.";
                    return false;
                }

                // QlmCustomerSiteSettings receives only SMTPServerEmailAdmAddress, from the mail
                // settings further down.
                if (appSettings["QlmCustomerSiteSettings"] == null)
                {
                    appSettings["QlmCustomerSiteSettings"] = new JObject();
                }

                JObject qlmCustomerSiteSettings = (JObject)appSettings["QlmCustomerSiteSettings"];

                XmlNode? webConfigAppSettings = cfgXml.SelectSingleNode("//appSettings");
                if (webConfigAppSettings != null)
                {
                    // String-valued keys; their values are written as read, without parsing.
                    Dictionary<string, string> settingMappingCustomer = new Dictionary<string, string>
                    {
                        { "QlmLicenseServer_LicenseServices", "QlmLicenseServer_LicenseServices" },
                        { "RedemptionPIN", "RedemptionPIN" },
                        { "ContactAdmin_Message", "ContactAdmin_Message" },
                        { "ContactOurSales_Sales_Phone", "ContactOurSales_Sales_Phone" },
                        { "ContactOurSales_Email_Sales", "ContactOurSales_Email_Sales" },
                        { "ContactOurSales_Email_Technical", "ContactOurSales_Email_Technical" },
                        { "ContactOurSales_URL", "ContactOurSales_URL" },
                        { "NoOrdersFound_Message", "NoOrdersFound_Message" }
                    };

                    // Flags parsed with bool.TryParse, which accepts "true" or "false" in any
                    // case, e.g. "True" becomes true. Values such as "1" or "yes" fail to parse
                    // and are skipped.
                    Dictionary<string, string> settingMappingCustomerBool = new Dictionary<string, string>
                    {
                        { "AllowBTBRedeem", "AllowBTBRedeem" },
                        { "AllowBTBTransfer", "AllowBTBTransfer" },
                        { "AllowBTBGenerate", "AllowBTBGenerate" },
                        { "AllowBTBGenerateBulk", "AllowBTBGenerateBulk" }
                    };

                    // Integer keys parsed with int.TryParse: "25" becomes 25, while "25.5", text
                    // or a number outside the Int32 range fails and is skipped, leaving the JSON
                    // value as it was.
                    Dictionary<string, string> settingMappingCustomerInt = new Dictionary<string, string>
                    {
                        { "BTBRedeem_MaxKeysToRedeem", "BTBRedeem_MaxKeysToRedeem" }
                    };

                    // Connection and cache keys are added only on request. Dictionary.Add throws
                    // on a duplicate key, which would end in the catch block; none of these names
                    // repeats an initial entry.
                    if (includeConnectionSettings)
                    {
                        settingMappingCustomer.Add("ConnectionStrings_QlmLicenseWebADO", "ConnectionStrings_QlmLicenseWebADO");
                        settingMappingCustomer.Add("ConnectionStrings_QlmLicenseWebEntities", "ConnectionStrings_QlmLicenseWebEntities");
                        settingMappingCustomer.Add("QlmLicenseEntities", "QlmLicenseEntities");
                        settingMappingCustomer.Add("QlmLicenseEntities_ADO", "QlmLicenseEntities_ADO");
                        settingMappingCustomer.Add("ProviderName", "ProviderName");
                        settingMappingCustomer.Add("ADO_ConnectionString", "ADO_ConnectionString");
                        settingMappingCustomer.Add("Data_This_Is_An_Access_Database", "Data_This_Is_An_Access_Database");
                        settingMappingCustomer.Add("Data_Path", "Data_Path");
                        settingMappingCustomer.Add("Cache_UseSQL_Caching", "Cache_UseSQL_Caching");
                        settingMappingCustomer.Add("CacheTableDependency_TablesToSubscribeTo", "CacheTableDependency_TablesToSubscribeTo");
                        settingMappingCustomer.Add("Cache_SQLCachingAgeInMinutes", "Cache_SQLCachingAgeInMinutes");
                        settingMappingCustomer.Add("Cache_UseAppCaching", "Cache_UseAppCaching");
                        settingMappingCustomer.Add("EncryptionIterationCount", "EncryptionIterationCount");
                        settingMappingCustomer.Add("EncryptionKeySize", "EncryptionKeySize");
                    }
                    // Each value is looked up through getAppSettingValue and, when non-empty,
                    // written into QlmCustomerhSiteMessages under the mapped name.
                    foreach (var kvp in settingMappingCustomer)
                    {
                        string checkKey = kvp.Key.ToLower();
                        string valueToMigrate = string.Empty;

                        if (checkKey == "quicklicmgr_customer_redirect")
                        {
                            valueToMigrate = ensureIsQlmPath(getAppSettingValue(webConfigAppSettings, kvp.Key));
                        }
                        else
                        {
                            valueToMigrate = getAppSettingValue(webConfigAppSettings, kvp.Key);
                        }
                        if (string.IsNullOrEmpty(valueToMigrate) == false)
                        {
                            changed |= UpdatePropertyValueCaseInsensitive(qlmCustomerSiteMessages, kvp.Value, valueToMigrate);
                        }
                    }

                    // Boolean pass: a value is written only if it parses, so an unparseable flag
                    // leaves any existing JSON value in place.
                    foreach (var kvp in settingMappingCustomerBool)
                    {
                        string valueToMigrate = getAppSettingValue(webConfigAppSettings, kvp.Key);
                        if (string.IsNullOrEmpty(valueToMigrate) == false)
                        {
                            bool valueToMigrateBool;
                            if (bool.TryParse(valueToMigrate, out valueToMigrateBool))
                            {
                                changed |= UpdatePropertyValueCaseInsensitiveBool(qlmCustomerSiteMessages, kvp.Value, valueToMigrateBool);
                            }
                        }
                    }

                    // Integer pass over the single BTBRedeem_MaxKeysToRedeem entry, with the same
                    // parse-or-skip rule.
                    foreach (var kvp in settingMappingCustomerInt)
                    {
                        string valueToMigrate = getAppSettingValue(webConfigAppSettings, kvp.Key);
                        if (string.IsNullOrEmpty(valueToMigrate) == false)
                        {
                            int valueToMigrateInt;
                            if (int.TryParse(valueToMigrate, out valueToMigrateInt))
                            {
                                changed |= UpdatePropertyValueCaseInsensitiveInt(qlmCustomerSiteMessages, kvp.Value, valueToMigrateInt);
                            }
                        }
                    }

                    // Runs whenever an appSettings element exists, whatever
                    // includeConnectionSettings is and whatever web.config holds. It passes the
                    // fixed string QlmLicenseEntities_ADO as the
                    // ConnectionStrings_QlmLicenseWebADO value.
                    changed |= UpdatePropertyValueCaseInsensitive(qlmCustomerSiteMessages, "ConnectionStrings_QlmLicenseWebADO", "QlmLicenseEntities_ADO");
                }

                XmlNode? systemNetMail = cfgXml.SelectSingleNode("//system.net/mailSettings/smtp");
                if (systemNetMail != null)
                {
                    XmlNode? networkNode = systemNetMail.SelectSingleNode("network");
                    // When the smtp element has no network child, the from child is tried instead,
                    // and its host attribute is read the same way.
                    if (networkNode == null)
                    {
                        networkNode = systemNetMail.SelectSingleNode("from");
                    }
                    if (networkNode != null)
                    {
                        XmlAttribute? hostAttribute = networkNode.Attributes["host"];
                        string? hostValue = hostAttribute == null ? null : hostAttribute.Value;
                        if (string.IsNullOrEmpty(hostValue) == false)
                        {
                            // The host string passes through stripEmailAddress before being
                            // written as SMTPServerEmailAdmAddress in QlmCustomerSiteSettings.
                            hostValue = stripEmailAddress(hostValue);
                            changed |= UpdatePropertyValueCaseInsensitive(qlmCustomerSiteSettings, "SMTPServerEmailAdmAddress", hostValue);
                        }
                    }
                }

                if (changed)
                {
                    // The flag goes into QlmCustomerhSiteMessages, the same section the guard
                    // above reads.
                    qlmCustomerSiteMessages["Update"] = true;

                    File.WriteAllText(appSettingsFile, ((JToken)appSettings).ToString(Newtonsoft.Json.Formatting.Indented));
                    message = $"QLM Customer Site settings from web.config file: {webConfigFile} was successfully migrated to the new appsettings.json file: {appSettingsFile}";
                }
                else
                {
                    message = $"No QLM Customer Site settings were migrated from web.config file: {webConfigFile} to the new appsettings.json file.";
                }
            }
            catch (Exception ex)
            {
                message = "Failed to migrate QLM Customer Site messages settings to appsettings.json. Error: " + ex.Message;
                return false;
            }

            return changed;
        }

        /// <summary>
        /// Migrates QLM Customer Portal API settings from web.config to appsettings.json.
        /// </summary>
        /// <param name="webConfigFile">Path to the existing web.config file.</param>
        /// <param name="appSettingsFile">Path to the new appsettings.json file.</param>
        /// <param name="includeConnectionSettings">Whether to include SQL connection settings.</param>
        /// <param name="message">Output message indicating success or failure.</param>
        /// <returns>True if settings were migrated; otherwise false.</returns>
        public static bool MigrateCustomerPortalApiWebConfigToAppSettings(string webConfigFile, string appSettingsFile, bool includeConnectionSettings, ref string message)
        {
            // Same sequence again for the customer portal API. Values are split across the root
            // object, QlmCustomerPortalApiSettings and AppSettings.
            bool changed = false;

            if (!File.Exists(webConfigFile))
            {
                message = "Cannot find QLM Customer Portal Api web.config file to migrate: " + webConfigFile;
                return false;
            }

            if (!File.Exists(appSettingsFile))
            {
                message = "Cannot find QLM Customer Portal Api app settings file to migrate to: " + appSettingsFile;
                return false;
            }

            try
            {
                XmlDocument cfgXml = new XmlDocument();
                cfgXml.Load(webConfigFile);

                string json = File.ReadAllText(appSettingsFile);
                JObject appSettings = JObject.Parse(json);

                if (appSettings["QlmCustomerPortalApiSettings"] == null)
                {
                    appSettings["QlmCustomerPortalApiSettings"] = new JObject();
                }

                // qlmCustomerSiteSettings refers to the QlmCustomerPortalApiSettings section,
                // which holds the Update guard and receives most migrated values.
                JObject qlmCustomerSiteSettings = (JObject)appSettings["QlmCustomerPortalApiSettings"];
                if (qlmCustomerSiteSettings["Update"] != null && qlmCustomerSiteSettings["Update"].Value<bool>() == true)
                {
                    message = $"The {appSettingsFile} appsettings.json file has already been updated. Nothing to do.";
                    return false;
                }

                // AppSettings is the target only for SqlClientAssembly, taken from system.data
                // further down.
                if (appSettings["AppSettings"] == null)
                {
                    appSettings["AppSettings"] = new JObject();
                }

                JObject appSettingsCustomerPortalApi = (JObject)appSettings["AppSettings"];

                // Lookups in this method go through getApplicationSetting, the XPath helper at the
                // end of this class.
                XmlNode? customerPortalAppSettings = cfgXml.SelectSingleNode("//appSettings");
                if (customerPortalAppSettings != null)
                {
                    Dictionary<string, string> customerPortalSettingMapping = new Dictionary<string, string>
                    {
                        { "QLM_DataPath", "QLM_DataPath" },
                        { "ContactInfo", "ContactInfo" },
                        { "ContactInfoShadowEdit", "ContactInfoShadowEdit" },
                    };

                    Dictionary<string, string> customerPortalSettingMappingBool = new Dictionary<string, string>
                    {
                        { "AllowBTBRedeem", "AllowBTBRedeem" },
                        { "AllowBTBTransfer", "AllowBTBTransfer" },
                        { "AllowBTBGenerate", "AllowBTBGenerate" },
                        { "AllowBTBGenerateBulk", "AllowBTBGenerateBulk" }
                    };

                    // With includeConnectionSettings, seven connection and cache keys join the
                    // string pass. None duplicates an existing entry, so Add does not throw.
                    if (includeConnectionSettings)
                    {
                        customerPortalSettingMapping.Add("ADO_ConnectionString", "ADO_ConnectionString");
                        customerPortalSettingMapping.Add("ConnectionStrings_QlmLicenseWebADO", "ConnectionStrings_QlmLicenseWebADO");
                        customerPortalSettingMapping.Add("ConnectionStrings_QlmLicenseWebEntities", "ConnectionStrings_QlmLicenseWebEntities");
                        customerPortalSettingMapping.Add("Cache_UseSQL_Caching", "Cache_UseSQL_Caching");
                        customerPortalSettingMapping.Add("CacheTableDependency_TablesToSubscribeTo", "CacheTableDependency_TablesToSubscribeTo");
                        customerPortalSettingMapping.Add("Cache_SQLCachingAgeInMinutes", "Cache_SQLCachingAgeInMinutes");
                        customerPortalSettingMapping.Add("Cache_UseAppCaching", "Cache_UseAppCaching");
                    }
                    foreach (var kvp in customerPortalSettingMapping)
                    {
                        string checkKey = kvp.Key.ToLower();
                        string valueToMigrate = string.Empty;

                        if (checkKey == "quicklicmgr_customer_redirect")
                        {
                            valueToMigrate = ensureIsQlmPath(getApplicationSetting(customerPortalAppSettings, kvp.Key));
                        }
                        else
                        {
                            valueToMigrate = getApplicationSetting(customerPortalAppSettings, kvp.Key);
                        }
                        if (string.IsNullOrEmpty(valueToMigrate) == false)
                        {
                            // QLM_DataPath is the one string written at the root of
                            // appsettings.json rather than into a section. The comparison with the
                            // mapping key is exact and case-sensitive.
                            if (kvp.Key == "QLM_DataPath")
                            {
                                changed |= UpdatePropertyValueCaseInsensitive(appSettings, kvp.Value, valueToMigrate);
                            }
                            else
                            {
                                changed |= UpdatePropertyValueCaseInsensitive(qlmCustomerSiteSettings, kvp.Value, valueToMigrate);
                            }
                        }
                    }

                    // DatabaseType is parsed as an integer, e.g. "2" is written as the number 2. A
                    // non-integer value is skipped here and handled by the fallback after the bool
                    // pass.
                    Dictionary<string, string> customerPortalSettingMappingDatabaseTypeInt = new Dictionary<string, string>
                    {
                        { "DatabaseType", "DatabaseType" },
                    };
                    foreach (var kvp in customerPortalSettingMappingDatabaseTypeInt)
                    {
                        string valueToMigrate = getApplicationSetting(customerPortalAppSettings, kvp.Key);
                        if (string.IsNullOrEmpty(valueToMigrate) == false)
                        {
                            int valueToMigrateInt;
                            if (int.TryParse(valueToMigrate, out valueToMigrateInt))
                            {
                                changed |= UpdatePropertyValueCaseInsensitiveInt(qlmCustomerSiteSettings, kvp.Value, valueToMigrateInt);
                            }
                        }
                    }

                    // The same four BTB flags as the customer site, written into
                    // QlmCustomerPortalApiSettings with the same parse-or-skip rule.
                    foreach (var kvp in customerPortalSettingMappingBool)
                    {
                        string valueToMigrate = getApplicationSetting(customerPortalAppSettings, kvp.Key);
                        if (string.IsNullOrEmpty(valueToMigrate) == false)
                        {
                            bool valueToMigrateBool;
                            if (bool.TryParse(valueToMigrate, out valueToMigrateBool))
                            {
                                changed |= UpdatePropertyValueCaseInsensitiveBool(qlmCustomerSiteSettings, kvp.Value, valueToMigrateBool);
                            }
                        }
                    }

                    // This runs after the loops above whenever appSettings exists. When web.config
                    // has no integer DatabaseType, it passes the string "0" through the string updater.
                    if (!int.TryParse(getApplicationSetting(customerPortalAppSettings, "DatabaseType"), out _))
                        changed |= UpdatePropertyValueCaseInsensitive(qlmCustomerSiteSettings, "DatabaseType", "0");
                }

                // This block runs even when web.config has no appSettings element, so
                // SqlClientAssembly can be the only value migrated.
                if (includeConnectionSettings)
                {
                    XmlNode? system_Data = cfgXml.SelectSingleNode("//system.data");
                    if (system_Data != null)
                    {
                        // The provider factory node is looked up as a direct child of the first
                        // system.data element. It tries DefaultConnectionFactory, then
                        // SQLConnectionFactory, then ADOHelperDefaultFactory, and the first one
                        // found wins.
                        XmlNode? defaultConnectionFactoryNode = system_Data.SelectSingleNode("DefaultConnectionFactory");
                        if (defaultConnectionFactoryNode == null)
                        {
                            defaultConnectionFactoryNode = system_Data.SelectSingleNode("DefaultConnectionFactory");
                        }
                        if (defaultConnectionFactoryNode == null)
                        {
                            defaultConnectionFactoryNode = system_Data.SelectSingleNode("SQLConnectionFactory");
                        }
                        if (defaultConnectionFactoryNode == null)
                        {
                            defaultConnectionFactoryNode = system_Data.SelectSingleNode("ADOHelperDefaultFactory");
                        }
                        if (defaultConnectionFactoryNode != null)
                        {
                            // Its type attribute is copied unchanged as SqlClientAssembly under
                            // AppSettings; a missing or empty attribute writes nothing.
                            XmlAttribute? assemblyAttribute = defaultConnectionFactoryNode.Attributes["type"];
                            string? assemblyValue = assemblyAttribute == null ? null : assemblyAttribute.Value;
                            if (string.IsNullOrEmpty(assemblyValue) == false)
                            {
                                changed |= UpdatePropertyValueCaseInsensitive(appSettingsCustomerPortalApi, "SqlClientAssembly", assemblyValue);
                            }
                        }
                    }
                }

                if (changed)
                {
                    // Update is stamped into QlmCustomerPortalApiSettings, the same section the
                    // guard near the start checks.
                    qlmCustomerSiteSettings["Update"] = true;

                    File.WriteAllText(appSettingsFile, ((JToken)appSettings).ToString(Newtonsoft.Json.Formatting.Indented));
                    message = $"QLM Customer Site settings from web.config file: {webConfigFile} was successfully migrated to the new appsettings.json file: {appSettingsFile}";
                }
                else
                {
                    message = $"No QLM Customer Site settings were migrated from web.config file: {webConfigFile} to the new appsettings.json file.";
                }
            }
            catch (Exception ex)
            {
                message = "Failed to migrate Customer Portal settings to appsettings.json. Error: " + ex.Message;
                return false;
            }

            return changed;
        }

        /// <summary>
        /// Returns the value attribute of the add element whose key matches, or null when that
        /// element or attribute is absent. Callers treat null like an empty string through
        /// string.IsNullOrEmpty.
        /// </summary>
        static string getApplicationSetting(XmlNode appSettingsNode, string key)
        {
            // Only direct add children of the given node are searched, and the XPath attribute
            // comparison is case-sensitive, so key='qlm_datapath' would not match QLM_DataPath.
            // The key sits inside single quotes, so each key passed in is a fixed name without an
            // apostrophe. If several add elements match, the first in document order is used.
            XmlNode? node = appSettingsNode.SelectSingleNode("add[@key='" + key + "']");
            if (node == null)
            {
                return null;
            }
            XmlAttribute? attr = node.Attributes["value"];
            if (attr == null)
            {
                return null;
            }
            // An add element with value="" returns an empty string, which callers skip just like a
            // missing key.
            return attr.Value;
        }
    }
}
