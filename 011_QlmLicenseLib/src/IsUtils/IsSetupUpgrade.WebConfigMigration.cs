/*
 * Copies settings from an XML Web.config into a JSON appsettings file, with one static method per
 * kind of site. Each method checks that both files exist, loads the XML and parses the JSON, and
 * refuses a JSON file whose AppSettings object already has the portal flag set true. It then reads
 * `add` key/value entries and a log-folder attribute from the XML and writes them into the
 * AppSettings or CompanyServer objects through JsonHelpers.SetJsonValue. The bools those writes
 * return are OR-ed into one flag, and only when it ends true is the portal flag set and the whole
 * tree rewritten over the original file. The ref message is assigned on every path, and every
 * failure, including a caught exception, returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IsUtils;

public partial class IsSetupUpgrade
{
    /// <summary>
    /// Migrates five remote-portal entries and the log folder. Entries are read through
    /// IsSetup.GetAppSetting with dotted key names rather than through ReadChildAttributeValue.
    /// Returns true only when at least one write reported true and the JSON file was rewritten.
    /// </summary>
    public static bool MigratePortalWebConfigToAppSettings(string webConfigFile, string appSettingsFile, ref string message)
    {
        // Both existence checks run before any parsing, so a missing file yields a specific
        // message instead of an exception from Load or ReadAllText.
        if (!File.Exists(webConfigFile))
        {
            message = string.Format("Configuration file '{0}' not found.{1}Open the Web.Config file for Customer Portal version 6.", webConfigFile, Environment.NewLine);
            return false;
        }

        if (!File.Exists(appSettingsFile))
        {
            message = string.Format("Configuration file '{0}' not found.{1}This file is installed with Customer Portal version 10 or later.", appSettingsFile, Environment.NewLine);
            return false;
        }

        // Accumulates the bool returned by each SetJsonValue call. A single true keeps it true,
        // and it decides both whether the file is written and what the method returns.
        bool isUpdated = false;

        // Any exception in this block is turned into a message and a false result. This covers
        // unreadable XML, a JSON root that is not an object, an AppSettings or CompanyServer value
        // that fails the JObject cast, and a dictionary initializer meeting a repeated key.
        // Nothing is written unless every earlier step succeeded.
        try
        {
            XmlDocument xmlDoc = new();
            xmlDoc.Load(webConfigFile);

            // The whole file is parsed into one tree, so keys this method never touches are
            // carried through unchanged into the rewrite at the end.
            JObject joSysTrayConfig = JObject.Parse(File.ReadAllText(appSettingsFile));
            // A missing AppSettings object is created so the cast below and the later writes have
            // a target. An existing value that is not an object makes the cast throw into the
            // catch.
            if (joSysTrayConfig[CJsonConfigSettings.AppSettings] == null)
                joSysTrayConfig[CJsonConfigSettings.AppSettings] = new JObject();

            var joAppSettings = (JObject)joSysTrayConfig[CJsonConfigSettings.AppSettings]!;
            // Guards against re-running. A successful migration sets this flag to true, so a
            // second call on the same file stops here with false. A value that Value<bool>()
            // cannot convert throws into the catch, while a false or absent flag lets migration
            // continue.
            if (joAppSettings[CJsonConfigSettings.IsPortal] != null && joAppSettings[CJsonConfigSettings.IsPortal]!.Value<bool>())
            {
                message = string.Format("Configuration file '{0}' is for a Customer Portal, not for the administration tray.", appSettingsFile);
                return false;
            }

            // CompanyServer is created on demand for the same reason as AppSettings. In this
            // method it only receives the log folder.
            if (joSysTrayConfig[CJsonConfigSettings.CompanyServer] == null)
                joSysTrayConfig[CJsonConfigSettings.CompanyServer] = new JObject();

            var joCompanyServer = (JObject)joSysTrayConfig[CJsonConfigSettings.CompanyServer]!;

            // The '//' path finds the first appSettings element at any depth, in document order.
            // When there is none, the key loop is skipped and only the log folder can still be
            // migrated.
            XmlNode? appSettings = xmlDoc.SelectSingleNode("//appSettings");
            if (appSettings != null)
            {
                // Each pair is JSON property name to XML key. The loop copies each value that is
                // present and non-empty.
                Dictionary<string, string> appSetMap = new()
                {
                    { CJsonConfigSettings.AzureFunctionUri, "Server.Provider.RemotePortal.AzureFunctionUri" },
                    { CJsonConfigSettings.AzureFunctionKey, "Server.Provider.RemotePortal.AzureFunctionKey" },
                    { CJsonConfigSettings.AzureDatabaseProxyUri, "Server.Provider.RemotePortal.AzureDatabaseProxyUri" },
                    { CJsonConfigSettings.AzureDatabaseProxyKey, "Server.Provider.RemotePortal.AzureDatabaseProxyKey" },
                    { CJsonConfigSettings.WebToCaseToken, "Server.Provider.RemotePortal.WebToCaseToken" }
                };

                foreach (var appSetting  in appSetMap)
                {
                    // Missing or empty entries are skipped, so an existing JSON value is not
                    // replaced by an empty one here.
                    string value = IsSetup.GetAppSetting(appSettings, appSetting.Value);
                    if (!string.IsNullOrEmpty(value))
                    {
                        // Only the web-to-case token goes through QlmAuthentication.DecryptText;
                        // the other four values are stored as read. This method matches it by JSON
                        // key, while the later methods match by XML key name.
                        if (appSetting.Key == CJsonConfigSettings.WebToCaseToken)
                            value = QlmAuthentication.DecryptText(value);

                        isUpdated |= JsonHelpers.SetJsonValue(joAppSettings, appSetting.Key, value);
                    }
                }
            }

            // The log folder comes from the folder attribute of an AspServiceAccount child of the
            // first urlLogMonitor element. This method tries no other element name and stores the
            // attribute exactly as read.
            XmlNode? urlLogMonitor = xmlDoc.SelectSingleNode("//urlLogMonitor");
            if(urlLogMonitor != null)
            {
                XmlNode? aspServiceAccount = urlLogMonitor.SelectSingleNode("AspServiceAccount");
                if(aspServiceAccount != null)
                {
                    // Attributes is non-null for an element node. The indexer returns null when
                    // folder is absent, which the next line maps to an empty string, so nothing is
                    // stored.
                    XmlAttribute? logFolder = aspServiceAccount.Attributes!["folder"];
                    string logFilename = logFolder == null ? string.Empty : logFolder.Value!;
                    if(!string.IsNullOrEmpty(logFilename))
                        isUpdated |= JsonHelpers.SetJsonValue(joCompanyServer, "AspLogsFolder", logFilename);
                }
            }

            // When no write reported an update, the JSON file is left untouched and only the
            // message is set.
            if (isUpdated)
            {
                // Set after the migrated values and kept out of the update flag, so it marks the
                // file for the guard above without causing a write on its own.
                JsonHelpers.SetJsonValue(joAppSettings, CJsonConfigSettings.IsPortal, true);

                // Serializes the whole tree with indentation and replaces the file's entire
                // contents in one call.
                File.WriteAllText(appSettingsFile, JsonConvert.SerializeObject(joSysTrayConfig, Newtonsoft.Json.Formatting.Indented));

                message = $"Configuration settings were migrated from '{webConfigFile}' to '{appSettingsFile}'.";
            }
            else
                message = "Configuration file section 'appSettings' was not found.";
        }
        catch (Exception ex)
        {
            // ToAltMessage supplies the exception text. False is returned whichever step failed.
            message = string.Format("An error occurred while migrating configuration settings from the Web.Config file.{0}Error message: {1}", Environment.NewLine, ex.ToAltMessage());
            return false;
        }

        return isUpdated;
    }

    /// <summary>
    /// Follows the same check, parse, guard and write sequence as the portal method, but for a
    /// customer site. Entries are read through ReadChildAttributeValue, and the plugin port is
    /// migrated as well. When includeConnectionSettings is true, database, login, display and
    /// product-page settings also go into CompanyServer.
    /// </summary>
    public static bool MigrateCustomerSiteWebConfigToAppSettings(string webConfigFile, string appSettingsFile, bool includeConnectionSettings, ref string message)
    {
        if (!File.Exists(webConfigFile))
        {
            message = string.Format("Configuration file '{0}' not found.{1}Open the Web.Config file for Customer Portal version 6.", webConfigFile, Environment.NewLine);
            return false;
        }

        if (!File.Exists(appSettingsFile))
        {
            message = string.Format("Configuration file '{0}' not found.{1}This file is installed with Customer Portal version 10 or later.", appSettingsFile, Environment.NewLine);
            return false;
        }

        bool isUpdated = false;

        try
        {
            XmlDocument xmlDoc = new();
            xmlDoc.Load(webConfigFile);

            JObject joSysTrayConfig = JObject.Parse(File.ReadAllText(appSettingsFile));
            if (joSysTrayConfig[CJsonConfigSettings.AppSettings] == null)
                joSysTrayConfig[CJsonConfigSettings.AppSettings] = new JObject();

            var joAppSettings = (JObject)joSysTrayConfig[CJsonConfigSettings.AppSettings]!;
            if (joAppSettings[CJsonConfigSettings.IsPortal] != null && joAppSettings[CJsonConfigSettings.IsPortal]!.Value<bool>())
            {
                message = string.Format("Configuration file '{0}' is for a Customer Portal, not for the administration tray.", appSettingsFile);
                return false;
            }

            if (joSysTrayConfig[CJsonConfigSettings.CompanyServer] == null)
                joSysTrayConfig[CJsonConfigSettings.CompanyServer] = new JObject();

            var joComServer = (JObject)joSysTrayConfig[CJsonConfigSettings.CompanyServer]!;

            XmlNode? appSettings = xmlDoc.SelectSingleNode("//appSettings");
            if (appSettings != null)
            {
                // Nineteen pairs of JSON property name and XML key, all written under AppSettings.
                // Every value is stored as the string read from XML, including the statistics
                // flags and port.
                Dictionary<string, string> strAppSetMap = new()
                {
                    { CJsonConfigSettings.AzureFunctionUri, "azureFunctionUri" },
                    { CJsonConfigSettings.AzureFunctionKey, "azureFunctionKey" },
                    { CJsonConfigSettings.AzureStoreUri, "azureStoreUrl" },
                    { CJsonConfigSettings.EnableQlmStats, "enableQlmStats" },
                    { CJsonConfigSettings.EnableQpsStats, "enableQpsStats" },
                    { CJsonConfigSettings.QlmStatisticsPath, "qlmStatisticsPath" },
                    { CJsonConfigSettings.QlmStatisticsFqdn, "qlmStatisticsFqdn" },
                    { CJsonConfigSettings.QlmStatisticsPort, "qlmStatisticsPort" },
                    { CJsonConfigSettings.AzureDatabaseProxyUri, "azureDatabaseProxyUri" },
                    { CJsonConfigSettings.AzureDatabaseProxyKey, "azureDatabaseProxyKey" },
                    { CJsonConfigSettings.UseWebApiForDatabaseConnections, "useWebApiForDatabaseConnections" },
                    { CJsonConfigSettings.AzureApiUri, "azureApiUri" },
                    { CJsonConfigSettings.AzureApiKey, "azureApiKey" },
                    { CJsonConfigSettings.WebToCaseToken, "webToCaseToken" },
                    { CJsonConfigSettings.StripePublishableKey, "stripePublishableKey" },
                    { CJsonConfigSettings.StripeApiKey, "stripeAPIKey" },
                    { CJsonConfigSettings.PayPalClientId, "payPalClientId" },
                    { CJsonConfigSettings.PayPalSecret, "payPalSecret" },
                    { CJsonConfigSettings.PagesPath, "default.PortalPagesPath" }
                };

                foreach (var strAppSetting in strAppSetMap)
                {
                    // ReadChildAttributeValue uses the plain XML key. It returns null for a
                    // missing entry, which the next check treats like an empty string.
                    string value = ReadChildAttributeValue(appSettings, strAppSetting.Value);
                    if (!string.IsNullOrEmpty(value))
                    {
                        // Only the web-to-case token is decrypted, matched here by its XML key
                        // name.
                        if (strAppSetting.Value == "webToCaseToken")
                            value = QlmAuthentication.DecryptText(value);

                        isUpdated |= JsonHelpers.SetJsonValue(joAppSettings, strAppSetting.Key, value);
                    }
                }

                // pluginPortNumber is stored in CompanyServer as a uint rather than a string, and
                // only when JsonHelpers.TryParseUint accepts it. Otherwise HttpPort keeps whatever
                // it held.
                uint portNo = 0;
                if (JsonHelpers.TryParseUint(ReadChildAttributeValue(appSettings, "pluginPortNumber"), out portNo))
                    isUpdated |= JsonHelpers.SetJsonValue(joComServer, CJsonConfigSettings.HttpPort, portNo);

                // Runs whenever an appSettings element exists, whatever the XML holds, and its
                // result also feeds the update flag.
                isUpdated |= JsonHelpers.SetJsonValue(joAppSettings, CJsonConfigSettings.UseSslForIis, false);
            }

            // Connection settings are read from the same appSettings node found above. Most land
            // directly in CompanyServer, and product-page entries are gathered into a nested
            // object.
            if (includeConnectionSettings)
            {
                // Pairs of JSON property name, written under CompanyServer, and XML key. Values
                // are stored as strings except for the four the loop below converts.
                Dictionary<string, string> conn1StrAppSetMap = new()
                {
                    { CJsonConfigSettings.UserDatabaseType, "userDbServerType" },
                    { CJsonConfigSettings.UserDatabase, "userDatabase" },
                    { CJsonConfigSettings.UserDatabaseServer, "userDbServer" },
                    { CJsonConfigSettings.UserDatabaseUserId, "userDbUserName" },
                    { CJsonConfigSettings.UserDatabaseUserPassword, "userDbUserPassword" },
                    { CJsonConfigSettings.IsUserDatabasePasswordSecure, "isUserDbUserPasswordSecure" },
                    { CJsonConfigSettings.IsUserDatabaseSecurityEnabled, "isUserDbSecurityEnabled" },
                    { CJsonConfigSettings.RetainPasswordInUserDatabase, "retainPasswordUserDb" },
                    { CJsonConfigSettings.IsUserAuthenticationEnabled, "isUserAuthenticationEnabled" },
                    { CJsonConfigSettings.IsIntegratedAuthentication, "isUserAuthenticationEnabled" },
                    { CJsonConfigSettings.UserLoginType, "userLoginType" },
                    { CJsonConfigSettings.PasswordEncryptType, "userPasswordType" },
                    { CJsonConfigSettings.CompanyDatabaseType, "serverType" },
                    { CJsonConfigSettings.CompanyDatabase, "database" },
                    { CJsonConfigSettings.CompanyDatabaseServer, "server" },
                    { CJsonConfigSettings.CompanyDatabaseUserId, "user_name" },
                    { CJsonConfigSettings.CompanyDatabaseUserPassword, "user_password" },
                    { CJsonConfigSettings.IsIntegratedSecurity, "isDbIntegratedSecurityEnabled" },
                    { CJsonConfigSettings.IsSecurityEnabled, "isDbSecurityEnabled" },
                    { CJsonConfigSettings.IsProUser, "isProUser" },
                    { CJsonConfigSettings.IsPasswordSecure, "isPasswordSecure" },
                    { CJsonConfigSettings.RetainPasswordInConfigFile, "retainPasswordInConfigFile" },
                    { CJsonConfigSettings.WebLoginFormat, "webLoginFormat" },
                    { CJsonConfigSettings.SupportEmailSignature, "supportEmailSignature" },
                    { CJsonConfigSettings.CommandTimeoutSeconds, "commandTimeoutSeconds" },
                    { CJsonConfigSettings.IsPayByCreditCardSelected, "is_pay_by_credit_card_selected" },
                    { CJsonConfigSettings.IsPayByPayPalSelected, "is_pay_by_paypal_selected" },
                    { CJsonConfigSettings.AuthenticationFunctionName, "authenticationFunctionName" },
                    { CJsonConfigSettings.UserAuthenticationDatabaseType, "userAuthenticationServerType" },
                    { CJsonConfigSettings.UserAuthenticationDatabaseServer, "userAuthenticationServer" },
                    { CJsonConfigSettings.UserAuthenticationDatabase, "userAuthenticationDatabase" },
                    { CJsonConfigSettings.UserAuthenticationUserId, "userAuthenticationUserName" },
                    { CJsonConfigSettings.UserAuthenticationUserPassword, "userAuthenticationUserPassword" },
                    { CJsonConfigSettings.ShowEnglishSupport, "showEnglishSupport" },
                    { CJsonConfigSettings.ShowEnglishNewCase, "showEnglishNewCase" },
                    { CJsonConfigSettings.ShowLocalizedCaution, "showLocalizedCaution" },
                    { CJsonConfigSettings.ShowEnglishLogin, "showEnglishLogin" },
                    { CJsonConfigSettings.ShowLogInLogOut, "showLogInLogOut" },
                    { CJsonConfigSettings.ShowForgotYourPassword, "showForgotYourPassword" },
                    { CJsonConfigSettings.ShowNewUserRegistration, "showNewUserRegistration" },
                    { CJsonConfigSettings.ShowOfflineNotification, "showOfflineNotification" },
                    { CJsonConfigSettings.ShowOnlineStatus, "showOnlineStatus" },
                    { CJsonConfigSettings.EnableRemoteDesktopConnection, "enableRemoteDesktopConnection" },
                    { CJsonConfigSettings.UseAlternativeContactButton, "useAlternativeContactButton" },
                    { CJsonConfigSettings.UseEmailAddressAsLogin, "useEmailAddressAsLogin" },
                    { CJsonConfigSettings.UseStrongPasswords, "useStrongPasswords" },
                    { CJsonConfigSettings.AssignNewContactsAsPrimary, "assignNewContactsAsPrimary" },
                    { CJsonConfigSettings.AcceptAttachmentFiles, "acceptAttachmentFiles" },
                    { CJsonConfigSettings.AcceptBinaryFiles, "acceptBinaryFiles" },
                    { CJsonConfigSettings.ApplicationTitle, "applicationTitle" },
                    { CJsonConfigSettings.ApplicationLogoFile, "applicationLogoFile" },
                    { CJsonConfigSettings.CustomLogoWebSite, "customLogoWebSite" },
                    { CJsonConfigSettings.ProductCatalogName, "productCatalogName" },
                    { CJsonConfigSettings.MaxImageFileSize, "maxImageFileSize" }
                };

                foreach (var strAppSetting in conn1StrAppSetMap)
                {
                    string value = ReadChildAttributeValue(appSettings, strAppSetting.Value);
                    if (!string.IsNullOrEmpty(value))
                    {
                        // These four keys hold flag values and are passed through IsValueTrue
                        // before storing; every other value in this map is copied as read.
                        if (strAppSetting.Value == "retainPasswordUserDb" || strAppSetting.Value == "retainPasswordInConfigFile" || strAppSetting.Value == "useEmailAddressAsLogin" || strAppSetting.Value == "useStrongPasswords")
                            value = IsValueTrue(value);

                        // Unlike the first map, these values go to CompanyServer rather than
                        // AppSettings.
                        isUpdated |= JsonHelpers.SetJsonValue(joComServer, strAppSetting.Key, value);
                    }
                }

                // Collects the entries of the next two maps in a new object, so nothing is
                // attached to CompanyServer unless at least one entry is found.
                JObject joProductPages = new JObject();

                // This page map and the map below both fill joProductPages. They are walked in
                // separate loops but land in the same object.
                Dictionary<string, string> conn2StrAppSetMap = new()
                {
                    { CJsonConfigSettings.CustomPageFolder, "customPageFolder" },
                    { CJsonConfigSettings.DescriptionPage, "descriptionPage" },
                    { CJsonConfigSettings.PriceSchedulePage, "priceSchedulePage" },
                    { CJsonConfigSettings.FeatureListPage, "featureListPage" },
                    { CJsonConfigSettings.SpecificationsPage, "specificationsPage" },
                    { CJsonConfigSettings.ReleaseNotesPage, "releaseNotesPage" },
                    { CJsonConfigSettings.OtherInformationPage, "otherInformationPage" },
                    { CJsonConfigSettings.ImageListPage, "imageListPage" },
                    { CJsonConfigSettings.DownloadInformationPage, "downloadInformationPage" }
                };

                Dictionary<string, string> conn3StrAppSetMap = new()
                {
                    { CJsonConfigSettings.FriendlyProduct, "friendlyProduct" },
                    { CJsonConfigSettings.SupportsQuotes, "supportsQuotes" },
                    { CJsonConfigSettings.SupportsPayments, "supportsPayments" },
                    { CJsonConfigSettings.CanDownloadFiles, "canDownloadFiles" }
                };

                foreach (var strAppSetting in conn2StrAppSetMap)
                {
                    string value = ReadChildAttributeValue(appSettings, strAppSetting.Value);
                    if (!string.IsNullOrEmpty(value))
                        isUpdated |= JsonHelpers.SetJsonValue(joProductPages, strAppSetting.Key, value);
                }

                foreach (var strAppSetting in conn3StrAppSetMap)
                {
                    string value = ReadChildAttributeValue(appSettings, strAppSetting.Value);
                    if (!string.IsNullOrEmpty(value))
                        isUpdated |= JsonHelpers.SetJsonValue(joProductPages, strAppSetting.Key, value);
                }

                // With zero entries, ProductPages is not written at all. Otherwise the collected
                // object is passed to SetJsonValue under CompanyServer. The writes into the
                // detached object above have already counted toward the update flag.
                if (joProductPages.Count > 0)
                    isUpdated |= JsonHelpers.SetJsonValue(joComServer, CJsonConfigSettings.ProductPages, joProductPages);
            }

            // Unlike the connection settings, the log folder is read whether or not
            // includeConnectionSettings is true.
            XmlNode? urlLogMonitor = xmlDoc.SelectSingleNode("//urlLogMonitor");
            if (urlLogMonitor != null)
            {
                // The first element found wins. An AspServiceAccount with no folder attribute
                // still prevents the fall back to AspLogonAccount.
                XmlNode? aspServiceAccount = urlLogMonitor.SelectSingleNode("AspServiceAccount")
                    ?? urlLogMonitor.SelectSingleNode("AspLogonAccount");

                if (aspServiceAccount != null)
                {
                    XmlAttribute? logFolder = aspServiceAccount.Attributes?["folder"];
                    string logFilename = logFolder == null ? string.Empty : logFolder.Value!;
                    if (!string.IsNullOrEmpty(logFilename))
                    {
                        // Unlike the portal method, the folder value is passed through
                        // UnProtectString before it is stored.
                        logFilename = UnProtectString(logFilename);
                        isUpdated |= JsonHelpers.SetJsonValue(joComServer, "AspLogsFolder", logFilename);
                    }
                }
            }

            if (isUpdated)
            {
                JsonHelpers.SetJsonValue(joAppSettings, CJsonConfigSettings.IsPortal, true);

                // Because the portal flag is now true in the saved file, calling any of these
                // methods again on it stops at the guard.
                File.WriteAllText(appSettingsFile, JsonConvert.SerializeObject(joSysTrayConfig, Newtonsoft.Json.Formatting.Indented));

                message = $"Configuration settings were migrated from '{webConfigFile}' to '{appSettingsFile}'.";
            }
            else
                message = "Configuration file section 'appSettings' was not found.";
        }
        catch (Exception ex)
        {
            message = string.Format("An error occurred while migrating configuration settings from the Web.Config file.{0}Error message: {1}", Environment.NewLine, ex.ToAltMessage());
            return false;
        }

        return isUpdated;
    }

    /// <summary>
    /// Follows the same sequence for the customer portal API. Database and API settings go to
    /// AppSettings and the plugin port to CompanyServer. Only with includeConnectionSettings are
    /// user-database settings, a LoginSchemaApi object and the log folder migrated.
    /// </summary>
    public static bool MigrateCustomerPortalApiWebConfigToAppSettings(string webConfigFile, string appSettingsFile, bool includeConnectionSettings, ref string message)
    {
        if (!File.Exists(webConfigFile))
        {
            message = string.Format("Configuration file '{0}' not found.{1}Open the Web.Config file for Customer Portal version 6.", webConfigFile, Environment.NewLine);
            return false;
        }

        if (!File.Exists(appSettingsFile))
        {
            message = string.Format("Configuration file '{0}' not found.{1}This file is installed with Customer Portal version 10 or later.", appSettingsFile, Environment.NewLine);
            return false;
        }

        bool isUpdated = false;

        try
        {
            XmlDocument xmlDoc = new();
            xmlDoc.Load(webConfigFile);

            JObject joSysTrayConfig = JObject.Parse(File.ReadAllText(appSettingsFile));
            if (joSysTrayConfig[CJsonConfigSettings.AppSettings] == null)
                joSysTrayConfig[CJsonConfigSettings.AppSettings] = new JObject();

            var joAppSettings = (JObject)joSysTrayConfig[CJsonConfigSettings.AppSettings]!;
            // Same portal-flag guard as in the other two methods: a file already marked true is
            // refused before anything is read from the XML.
            if (joAppSettings[CJsonConfigSettings.IsPortal] != null && joAppSettings[CJsonConfigSettings.IsPortal]!.Value<bool>())
            {
                message = string.Format("Configuration file '{0}' is for a Customer Portal, not for the administration tray.", appSettingsFile);
                return false;
            }

            if (joSysTrayConfig[CJsonConfigSettings.CompanyServer] == null)
                joSysTrayConfig[CJsonConfigSettings.CompanyServer] = new JObject();

            var joCompanyServer = (JObject)joSysTrayConfig[CJsonConfigSettings.CompanyServer]!;

            XmlNode? appSettings = xmlDoc.SelectSingleNode("//appSettings");
            if (appSettings != null)
            {
                // Values are stored under AppSettings as the strings read; nothing in this map is
                // decrypted or converted.
                Dictionary<string, string> strAppSetMap = new()
                {
                    { CJsonConfigSettings.ApiDatabaseType, "serverType" },
                    { CJsonConfigSettings.ApiDatabase, "database" },
                    { CJsonConfigSettings.ApiDatabaseServer, "server" },
                    { CJsonConfigSettings.ApiDatabaseSchema, "schema" },
                    { CJsonConfigSettings.ApiDatabaseUserId, "user_name" },
                    { CJsonConfigSettings.ApiDatabaseUserPassword, "user_password" },
                    { CJsonConfigSettings.IsIntegratedSecurity, "isDbIntegratedSecurityEnabled" },
                    { CJsonConfigSettings.IsSecurityEnabled, "isDbSecurityEnabled" },
                    { CJsonConfigSettings.CommandTimeoutSeconds, "commandTimeoutSeconds" },
                    { CJsonConfigSettings.ApiAuthenticationFunction, "apiAuthenticationFunction" },
                    { CJsonConfigSettings.CaseSelectApiMappingsTable, "caseSelectApiMappingsTable" },
                };

                foreach (var strAppSetting in strAppSetMap)
                {
                    string value = ReadChildAttributeValue(appSettings, strAppSetting.Value);
                    if (!string.IsNullOrEmpty(value))
                        isUpdated |= JsonHelpers.SetJsonValue(joAppSettings, strAppSetting.Key, value);
                }

                // As in the customer site method, the port is stored as a number only after a
                // successful parse.
                uint @uint;
                if (JsonHelpers.TryParseUint(ReadChildAttributeValue(appSettings, "pluginPortNumber"), out @uint))
                    isUpdated |= JsonHelpers.SetJsonValue(joCompanyServer, CJsonConfigSettings.HttpPort, @uint);

                // Set unconditionally whenever appSettings exists. A useSslForIis entry found by
                // the connection block below is written under CompanyServer, not over this value.
                isUpdated |= JsonHelpers.SetJsonValue(joAppSettings, CJsonConfigSettings.UseSslForIis, false);
            }

            if (includeConnectionSettings)
            {
                // These values are written to CompanyServer. isUserAuthenticationEnabled also
                // appears in the next map, so its value is stored both here and inside
                // LoginSchemaApi.
                Dictionary<string, string> conn1StrAppSetMap = new()
                {
                    { CJsonConfigSettings.UserDatabaseType, "userDbServerType" },
                    { CJsonConfigSettings.UserDatabase, "userDatabase" },
                    { CJsonConfigSettings.UserDatabaseServer, "userDbServer" },
                    { CJsonConfigSettings.UserDatabaseUserId, "userDbUserName" },
                    { CJsonConfigSettings.UserDatabaseUserPassword, "userDbUserPassword" },
                    { CJsonConfigSettings.RetainPasswordInUserDatabase, "retainPasswordUserDb" },
                    { CJsonConfigSettings.IsUserDatabasePasswordSecure, "isUserDbUserPasswordSecure" },
                    { CJsonConfigSettings.IsUserDatabaseSecurityEnabled, "isUserDbSecurityEnabled" },
                    { CJsonConfigSettings.IsUserAuthenticationEnabled, "isUserAuthenticationEnabled" },
                    { CJsonConfigSettings.UserLoginType, "userLoginType" },
                    { CJsonConfigSettings.PasswordEncryptType, "userPasswordType" },
                    { CJsonConfigSettings.UseSslForIis, "useSslForIis" },
                };

                // Every value in this map goes into the LoginSchemaApi object under AppSettings,
                // not into CompanyServer.
                Dictionary<string, string> conn2StrAppSetMap = new()
                {
                    { CJsonConfigSettings.IsUserAuthenticationEnabled, "isUserAuthenticationEnabled" },
                    { CJsonConfigSettings.AuthenticationFunctionName, "authenticationFunctionName" },
                    { CJsonConfigSettings.UserAuthenticationDatabaseType, "userAuthenticationServerType" },
                    { CJsonConfigSettings.UserAuthenticationDatabaseServer, "userAuthenticationServer" },
                    { CJsonConfigSettings.UserAuthenticationDatabase, "userAuthenticationDatabase" },
                    { CJsonConfigSettings.UserAuthenticationUserId, "userAuthenticationUserName" },
                    { CJsonConfigSettings.UserAuthenticationUserPassword, "userAuthenticationUserPassword" },
                    { CJsonConfigSettings.LoginSchemaTablename, "loginSchemaTablename" },
                    { CJsonConfigSettings.LoginSchemaFieldUsername, "loginSchemaFieldUsername" },
                    { CJsonConfigSettings.LoginSchemaFieldPassword, "loginSchemaFieldPassword" },
                    { CJsonConfigSettings.LoginSchemaFieldRegcode, "loginSchemaFieldRegcode" },
                };

                foreach (var strAppSetting in conn1StrAppSetMap)
                {
                    string value = ReadChildAttributeValue(appSettings, strAppSetting.Value);
                    if (!string.IsNullOrEmpty(value))
                    {
                        // retainPasswordUserDb and useSslForIis are passed through IsValueTrue;
                        // the rest are copied as read.
                        if (strAppSetting.Value == "retainPasswordUserDb" || strAppSetting.Value == "useSslForIis")
                            value = IsValueTrue(value);

                        isUpdated |= JsonHelpers.SetJsonValue(joCompanyServer, strAppSetting.Key, value);
                    }
                }

                // Created on demand so the cast inside the loop has an object to write to. An
                // existing value that is not an object makes that cast throw into the catch.
                if (joAppSettings[CJsonConfigSettings.LoginSchemaApi] == null)
                    joAppSettings[CJsonConfigSettings.LoginSchemaApi] = new JObject();

                foreach (var strAppSetting in conn2StrAppSetMap)
                {
                    string value = ReadChildAttributeValue(appSettings, strAppSetting.Value);
                    if (!string.IsNullOrEmpty(value))
                        isUpdated |= JsonHelpers.SetJsonValue((JObject)joAppSettings[CJsonConfigSettings.LoginSchemaApi]!, strAppSetting.Key, value);
                }

                // Written on every run that includes connection settings, and its result counts
                // toward the update flag.
                isUpdated |= JsonHelpers.SetJsonValue(joAppSettings, CJsonConfigSettings.IsPortalApiConfigured, false);

                // In this method the log folder is migrated only when includeConnectionSettings is
                // true.
                XmlNode? urlLogMonitor = xmlDoc.SelectSingleNode("//urlLogMonitor");
                if (urlLogMonitor != null)
                {
                    // Four element names are tried in order: AspLogonAccount, AspServiceAccount,
                    // AspWebFormsServiceAccount, then AspWebFormsAdminAccount. The first one
                    // present is used even if it lacks a folder attribute.
                    XmlNode? aspLogonAccount = urlLogMonitor.SelectSingleNode("AspLogonAccount");
                    if (aspLogonAccount == null)
                    {
                        aspLogonAccount = urlLogMonitor.SelectSingleNode("AspServiceAccount");
                    }

                    if (aspLogonAccount == null)
                    {
                        aspLogonAccount = urlLogMonitor.SelectSingleNode("AspWebFormsServiceAccount");
                    }

                    if (aspLogonAccount == null)
                    {
                        aspLogonAccount = urlLogMonitor.SelectSingleNode("AspWebFormsAdminAccount");
                    }

                    if (aspLogonAccount != null)
                    {
                        XmlAttribute? logFolder = aspLogonAccount.Attributes?["folder"];
                        string logFilename = logFolder == null ? string.Empty : logFolder.Value!;
                        if (!string.IsNullOrEmpty(logFilename))
                        {
                            // The folder is passed through UnProtectString before storing, as in
                            // the customer site method.
                            logFilename = UnProtectString(logFilename);
                            isUpdated |= JsonHelpers.SetJsonValue(joCompanyServer, "AspLogsFolder", logFilename);
                        }
                    }
                }
            }

            if (isUpdated)
            {
                JsonHelpers.SetJsonValue(joAppSettings, CJsonConfigSettings.IsPortal, true);
                File.WriteAllText(appSettingsFile, JsonConvert.SerializeObject(joSysTrayConfig, Newtonsoft.Json.Formatting.Indented));
                message = $"Configuration settings were migrated from '{webConfigFile}' to '{appSettingsFile}'.";
            }
            else
                message = "Configuration file section 'appSettings' was not found.";
        }
        catch (Exception ex)
        {
            message = string.Format("An error occurred while migrating configuration settings from the Web.Config file.{0}Error message: {1}", Environment.NewLine, ex.ToAltMessage());
            return false;
        }

        // True means at least one write reported true and the file was rewritten without an
        // exception.
        return isUpdated;
    }

    /// <summary>
    /// Returns the value attribute of the first direct child `add` element whose key attribute
    /// equals the given key. It returns null when no such child or no value attribute exists, and
    /// an empty string when the attribute is empty. Callers treat null and empty alike through
    /// string.IsNullOrEmpty.
    /// </summary>
    private static string? ReadChildAttributeValue(XmlNode appSettings, string key)
    {
        // The relative path only searches direct children of the given node, and XPath string
        // comparison is case-sensitive. For example, an entry keyed "PluginPortNumber" is not
        // found by a lookup for "pluginPortNumber".
        XmlNode? node = appSettings.SelectSingleNode($"add[@key='{key}']");
        if (node == null)
            return null;

        // Attributes is non-null because the path matches only element nodes. The name indexer
        // yields null when value is absent.
        XmlAttribute? attribute = node.Attributes!["value"];
        if (attribute == null)
            return null;

        return attribute.Value;
    }
}
