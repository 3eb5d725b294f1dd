/*
 * Copies settings from a legacy XML web.config into an existing appsettings.json, one public
 * method per kind of site: the portal, the customer site and the customer portal API. Each method
 * checks that both files exist, loads the XML, parses the JSON and makes sure the sections it
 * writes to exist in memory. If the PortalInfo.UseTokenBasedAuthentication flag is already true,
 * it stops. Otherwise it copies mapped appSettings entries, and optionally a connection string,
 * into JSON sections. The JSON file is overwritten only when at least one helper call reported a
 * change; the methods share only the private GetSettingValue lookup.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Collections.Generic;

namespace IsUtils
{
    public partial class IsSetupUpgrade
    {
        /// <summary>
        /// Returns true only when something was migrated and the file was rewritten. It returns
        /// false for a missing file, a set flag, nothing to migrate or any exception, and the
        /// message says which case occurred.
        /// </summary>
        public static bool MigratePortalWebConfigToAppSettings(string webConfigFile, string appSettingsFile, ref string message)
        {
            // Both existence checks run outside the try, so a missing file gives a specific
            // message instead of the generic failure text.
            if (!File.Exists(webConfigFile))
            {
                message = $"Source configuration file '{webConfigFile}' not found.";
                return false;
            }

            if (!File.Exists(appSettingsFile))
            {
                message = $"Target configuration file '{appSettingsFile}' not found.";
                return false;
            }

            // Each helper call's boolean result is ORed into this flag. A single true is enough to
            // trigger the write and the true return value.
            bool updated = false;
            try
            {
                // XmlDocument.Load and JObject.Parse both throw on malformed input. The catch
                // below turns that into a false return and an error message.
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(webConfigFile);

                var appSettings = JObject.Parse(File.ReadAllText(appSettingsFile));
                // The section is created only in the in-memory object. If nothing ends up
                // migrated, the file on disk stays as it was.
                if (appSettings[nameof(PortalInfo)] == null)
                {
                    appSettings[nameof(PortalInfo)] = new JObject();
                }

                // If PortalInfo exists but is not a JSON object, this cast throws
                // InvalidCastException, which the catch branch reports.
                var portalInfo = (JObject)appSettings[nameof(PortalInfo)];
                // The value must be present and convert to true for the method to stop here.
                // Stopping returns false without writing anything. A value that cannot convert to
                // bool throws inside the try and becomes a failure message.
                if (portalInfo[nameof(PortalInfo.UseTokenBasedAuthentication)] != null && (bool)portalInfo[nameof(PortalInfo.UseTokenBasedAuthentication)])
                {
                    message = $"Portal '{appSettingsFile}' uses legacy authentication. Please manually migrate it to the JWT token based authentication.";
                    return false;
                }

                // The connection string found below goes into this separate section, not into
                // PortalInfo.
                if (appSettings["GroupManagementClientInfo"] == null)
                {
                    appSettings["GroupManagementClientInfo"] = new JObject();
                }

                var groupMgmtClientInfo = (JObject)appSettings["GroupManagementClientInfo"];
                // With no appSettings element, the key mapping is skipped entirely and only the
                // connection string can cause an update.
                XmlNode appSettingsNode = xmlDoc.SelectSingleNode("configuration/appSettings");
                if (appSettingsNode != null)
                {
                    // The left side is the web.config key and the right side is the JSON property
                    // name. Only AuthPermissKeyUrl is renamed, to ProductKeyUrl; the other four
                    // keep their names.
                    Dictionary<string, string> mapping = new Dictionary<string, string>
                    {
                        { "AuthPermissKeyUrl", "ProductKeyUrl" },
                        { "AuthenticationTokenValidity", "AuthenticationTokenValidity" },
                        { "AuthenticationSigningKey", "AuthenticationSigningKey" },
                        { "AuthenticationAudienceValidate", "AuthenticationAudienceValidate" },
                        { "AuthenticationAudienceKey", "AuthenticationAudienceKey" }
                    };

                    foreach (var kvp in mapping)
                    {
                        string value = GetSettingValue(appSettingsNode, kvp.Key);
                        // Missing or whitespace-only web.config entries are skipped, so a blank
                        // legacy value never overwrites an existing JSON value.
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            // All five values are stored as strings, with no numeric or boolean
                            // parsing, unlike the typed loops in the other two methods.
                            updated |= AddUpdateJsonSetting(portalInfo, kvp.Value, value);
                        }
                    }
                }

                XmlNode connectionStringNode = xmlDoc.SelectSingleNode("configuration/connectionStrings");
                if (connectionStringNode != null)
                {
                    // Only the entry named QlmManager1 is considered here. Its text is copied as
                    // it appears in web.config, with no decryption step.
                    XmlNode addNode = connectionStringNode.SelectSingleNode("add[@name='QlmManager1']");
                    if (addNode != null)
                    {
                        XmlAttribute connStrAttr = addNode.Attributes["connectionString"];
                        // A missing connectionString attribute becomes null and is then skipped by
                        // the whitespace check.
                        string connectionString = connStrAttr != null ? connStrAttr.Value : null;
                        if (!string.IsNullOrWhiteSpace(connectionString))
                        {
                            updated |= AddUpdateJsonSetting(groupMgmtClientInfo, "ManagerConnectionString", connectionString);
                        }
                    }
                }

                if (updated)
                {
                    // The flag is set to JSON true just before saving, so the next run of this
                    // method stops at the flag check above.
                    portalInfo[nameof(PortalInfo.UseTokenBasedAuthentication)] = new JValue(true);

                    // The whole document is serialized with indentation and replaces the target
                    // file's contents in one write.
                    File.WriteAllText(appSettingsFile, appSettings.ToString(Newtonsoft.Json.Formatting.Indented));
                    message = $"The configuration from '{webConfigFile}' is migrated to '{appSettingsFile}'. Please review the file after the migration";
                }
                else
                {
                    // Nothing is written in this branch and the method returns false, the same
                    // result as a failure; only the message tells the two apart.
                    message = "Nothing to migrate";
                }
            }
            catch (Exception ex)
            {
                // The exception text comes from Tool.MyGetExceptionMessage. Any partial in-memory
                // changes are discarded because no write happened.
                message = $"Migration of portal configuration file is failed. Error: {Tool.MyGetExceptionMessage(ex)}";
                return false;
            }

            return updated;
        }

        /// <summary>
        /// Has the same flow and return rules as the portal method, with two differences: values
        /// are parsed by type, and includeConnectionSettings decides whether a connection string is
        /// copied at all.
        /// </summary>
        public static bool MigrateCustomerSiteWebConfigToAppSettings(string webConfigFile, string appSettingsFile, bool includeConnectionSettings, ref string message)
        {
            if (!File.Exists(webConfigFile))
            {
                message = $"Source configuration file '{webConfigFile}' not found.";
                return false;
            }

            if (!File.Exists(appSettingsFile))
            {
                message = $"Target configuration file '{appSettingsFile}' not found.";
                return false;
            }

            bool updated = false;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(webConfigFile);

                var appSettings = JObject.Parse(File.ReadAllText(appSettingsFile));
                if (appSettings[nameof(PortalInfo)] == null)
                {
                    appSettings[nameof(PortalInfo)] = new JObject();
                }

                var portalInfo = (JObject)appSettings[nameof(PortalInfo)];
                if (portalInfo[nameof(PortalInfo.UseTokenBasedAuthentication)] != null && (bool)portalInfo[nameof(PortalInfo.UseTokenBasedAuthentication)])
                {
                    message = $"Your site '{appSettingsFile}' uses the legacy authentication. Please manually migrate it to the JWT token based authentication";
                    return false;
                }

                // Only the decrypted connection string goes into the WebSite section. Every other
                // customer-site setting below goes into PortalInfo.
                if (appSettings[nameof(WebSite)] == null)
                {
                    appSettings[nameof(WebSite)] = new JObject();
                }

                var webSiteInfo = (JObject)appSettings[nameof(WebSite)];
                XmlNode appSettingsNode = xmlDoc.SelectSingleNode("configuration/appSettings");
                if (appSettingsNode != null)
                {
                    // ExternalLoginUrl is the only key renamed, to ExternalLoginUserUrl. Every
                    // other key keeps its web.config name as the JSON property name.
                    Dictionary<string, string> stringKeys = new Dictionary<string, string>
                    {
                        { "ProcessingPageTemplate", "ProcessingPageTemplate" },
                        { "PortalUrl", "PortalUrl" },
                        { "LandingPageUrl", "LandingPageUrl" },
                        { "ExternalLoginUrl", "ExternalLoginUserUrl" },
                        { "CheckOutExternalLoginUrl", "CheckOutExternalLoginUrl" },
                        { "RenewSubscriptionUrl", "RenewSubscriptionUrl" },
                        { "BuyingCatalogUrl", "BuyingCatalogUrl" },
                        { "DefaultReportsPageUrl", "DefaultReportsPageUrl" },
                        { "DefaultChartsPageUrl", "DefaultChartsPageUrl" },
                            {
                                "ConsolidatedReportsPageUrl",
                                "ConsolidatedReportsPageUrl"
                            },
                            { "ChartWidth", "ChartWidth" },
                            { "ChartHeight", "ChartHeight" },
                            { "NuGetKey", "NuGetKey" },
                            { "GoogleApiKey", "GoogleApiKey" },
                            { "MicrosoftGraphTenant", "MicrosoftGraphTenant" },
                            { "MicrosoftGraphClientID", "MicrosoftGraphClientID" },
                        { "ValueCannotBeNegativeMessageInCart", "ValueCannotBeNegativeMessageInCart" },
                        { "ValueIsRequiredMessageInCart", "ValueIsRequiredMessageInCart" },
                        { "InvalidValueErrorMessageInCart", "InvalidValueErrorMessageInCart" },
                        { "ValueIsRequiredErrorMessageInCart", "ValueIsRequiredErrorMessageInCart" },
                        { "MaximumQuantityPerLineItemMessage", "MaximumQuantityPerLineItemMessage" },
                        { "QlmManagerWebServiceUrl", "QlmManagerWebServiceUrl" }
                    };

                    foreach (var kvp in stringKeys)
                    {
                        string value = GetSettingValue(appSettingsNode, kvp.Key);
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            updated |= AddUpdateJsonSetting(portalInfo, kvp.Value, value);
                        }
                    }

                    // For these keys the value must parse as an int. For example,
                    // MaxApiKeyTrialDays="30" is stored as the number 30, while "30 days" fails
                    // int.TryParse and is skipped without an error.
                    Dictionary<string, string> intKeys = new Dictionary<string, string>
                    {
                        { "MaxApiKeyTrialDays", "MaxApiKeyTrialDays" },
                        { "PricingPlanType", "PricingPlanType" },
                        { "DecimalSeparator", "DecimalSeparator" },
                        { "GeneratedKeyKeyIdLength", "GeneratedKeyKeyIdLength" },
                        { "PendingCheckoutItemsWaitOptionPeriodInMinutes", "PendingCheckoutItemsWaitOptionPeriodInMinutes" },
                        { "WebsiteUsageType", "WebsiteUsageType" },
                        { "SubscriptionExpiryNotificationPeriodInDays", "SubscriptionExpiryNotificationPeriodInDays" },
                        { "ActivationFailedAttemptsAllowedBeforeCaptcha", "ActivationFailedAttemptsAllowedBeforeCaptcha" },
                        { "SearchKeyPhraseMinLength", "SearchKeyPhraseMinLength" }
                    };

                    foreach (var kvp in intKeys)
                    {
                        string value = GetSettingValue(appSettingsNode, kvp.Key);
                        // int.TryParse uses the current culture's number rules. A value with a
                        // fraction, such as "2.5", is rejected.
                        if (!string.IsNullOrWhiteSpace(value) && int.TryParse(value, out int intValue))
                        {
                            updated |= AddUpdateIntSetting(portalInfo, kvp.Value, intValue);
                        }
                    }

                    // For these keys the value must parse with bool.TryParse. It accepts "true" or
                    // "false" in any letter case, such as "True", but not "1" or "yes"; anything
                    // else is skipped.
                    Dictionary<string, string> boolKeys = new Dictionary<string, string>
                    {
                        { "CompanyNameIsMandatory", "CompanyNameIsMandatory" },
                        { "EmailAddressOptional", "EmailAddressOptional" },
                        { "CheckoutCompanyNameOptional", "CheckoutCompanyNameOptional" },
                        { "CartRequestFormDisplayOption", "CartRequestFormDisplayOption" },
                        { "CheckoutRequestFormDisplayOption", "CheckoutRequestFormDisplayOption" },
                        { "UseMinimalCheckoutForm", "UseMinimalCheckoutForm" },
                        { "AllowAnonymousAccessToDownloadAreaAndSupport", "AllowAnonymousAccessToDownloadAreaAndSupport" },
                        { "PasswordOptional", "PasswordOptional" },
                        { "ShowContactUsPageLink", "ShowContactUsPageLink" },
                        { "SaveCartToDBfromSearch", "SaveCartToDBfromSearch" },
                        { "AddInformativeMessageOnOrderIndicatingFromWhichIPAddressTheOrderWasPlaced", "AddInformativeMessageOnOrderIndicatingFromWhichIPAddressTheOrderWasPlaced" },
                        { "ShowQtyAddedPopup", "ShowQtyAddedPopup" }
                    };

                    foreach (var kvp in boolKeys)
                    {
                        string value = GetSettingValue(appSettingsNode, kvp.Key);
                        if (!string.IsNullOrWhiteSpace(value) && bool.TryParse(value, out bool boolValue))
                        {
                            updated |= AddUpdateBooleanSetting(portalInfo, kvp.Value, boolValue);
                        }
                    }

                    // This call stores the property name itself as a string value. Whenever
                    // updated is true, that value is then replaced by JSON true just before the
                    // save.
                    updated |= AddUpdateJsonSetting(portalInfo, nameof(PortalInfo.UseTokenBasedAuthentication), nameof(PortalInfo.UseTokenBasedAuthentication));
                }

                XmlNode connectionStringNode = xmlDoc.SelectSingleNode("configuration/connectionStrings");
                // Connection strings are read only when the caller asks for them. Without that,
                // the WebSite section created above is saved empty if anything else changed.
                if (includeConnectionSettings && connectionStringNode != null)
                {
                    // An entry named QlmManager is preferred. QlmManager2 is used only when
                    // QlmManager is absent.
                    XmlNode addNode = connectionStringNode.SelectSingleNode("add[@name='QlmManager']");
                    if (addNode == null)
                    {
                        addNode = connectionStringNode.SelectSingleNode("add[@name='QlmManager2']");
                    }

                    if (addNode != null)
                    {
                        XmlAttribute connStrAttr = addNode.Attributes["connectionString"];
                        string connectionString = connStrAttr != null ? connStrAttr.Value : null;
                        if (!string.IsNullOrWhiteSpace(connectionString))
                        {
                            // The stored text is passed through
                            // QlmReferenceDbCrypt.DecryptConnectionString before it is copied. The
                            // portal API method copies its connection string without this step.
                            connectionString = QlmReferenceDbCrypt.DecryptConnectionString(connectionString);
                            updated |= AddUpdateJsonSetting(webSiteInfo, nameof(WebSite.ManagerConnectionString), connectionString);
                        }
                    }
                }

                // If all lookups found nothing, the file is left untouched even though sections
                // were added in memory.
                if (updated)
                {
                    portalInfo[nameof(PortalInfo.UseTokenBasedAuthentication)] = new JValue(true);
                    File.WriteAllText(appSettingsFile, appSettings.ToString(Newtonsoft.Json.Formatting.Indented));
                    message = $"The configuration from '{webConfigFile}' is migrated to '{appSettingsFile}'. Please review the file after the migration";
                }
                else
                {
                    message = "Nothing to migrate";
                }
            }
            catch (Exception ex)
            {
                // The error message names the website configuration, so callers can tell which
                // migration failed.
                message = $"Migration of website configuration file is failed. Error: {Tool.MyGetExceptionMessage(ex)}";
                return false;
            }

            // The result is the accumulated updated flag, so a call with an empty or absent
            // appSettings element and no connection string returns false.
            return updated;
        }

        /// <summary>
        /// Follows the same pattern as the other two methods, but the signing key goes to the root
        /// of the JSON document rather than into a section.
        /// </summary>
        public static bool MigrateCustomerPortalApiWebConfigToAppSettings(string webConfigFile, string appSettingsFile, bool includeConnectionSettings, ref string message)
        {
            if (!File.Exists(webConfigFile))
            {
                message = $"Source configuration file '{webConfigFile}' not found.";
                return false;
            }

            if (!File.Exists(appSettingsFile))
            {
                message = $"Target configuration file '{appSettingsFile}' not found.";
                return false;
            }

            bool updated = false;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(webConfigFile);

                var appSettings = JObject.Parse(File.ReadAllText(appSettingsFile));
                if (appSettings[nameof(PortalInfo)] == null)
                {
                    appSettings[nameof(PortalInfo)] = new JObject();
                }

                var portalInfo = (JObject)appSettings[nameof(PortalInfo)];
                // Uses the same stop condition as the other two methods: if the flag is already
                // true, nothing is read from web.config and nothing is written.
                if (portalInfo[nameof(PortalInfo.UseTokenBasedAuthentication)] != null && (bool)portalInfo[nameof(PortalInfo.UseTokenBasedAuthentication)])
                {
                    message = $"Your portal '{appSettingsFile}' uses the legacy authentication. Please manually migrate it to the JWT token based authentication";
                    return false;
                }

                // This method stores its connection string in the same section the portal method
                // uses, not in WebSite.
                if (appSettings["GroupManagementClientInfo"] == null)
                {
                    appSettings["GroupManagementClientInfo"] = new JObject();
                }

                var groupMgmtClientInfo = (JObject)appSettings["GroupManagementClientInfo"];
                XmlNode appSettingsNode = xmlDoc.SelectSingleNode("configuration/appSettings");
                if (appSettingsNode != null)
                {
                    Dictionary<string, string> stringKeys = new Dictionary<string, string>
                    {
                        { "AuthenticationSigningKey", "AuthenticationSigningKey" },
                        { "ConnectorClientId", "ConnectorClientId" }
                    };

                    foreach (var kvp in stringKeys)
                    {
                        string value = GetSettingValue(appSettingsNode, kvp.Key);
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            // Only AuthenticationSigningKey matches this check, so it is written
                            // as a top-level property of the JSON document. ConnectorClientId goes
                            // into PortalInfo.
                            if (kvp.Key.Contains("AuthenticationSigningKey"))
                            {
                                updated |= AddUpdateJsonSetting(appSettings, kvp.Value, value);
                            }
                            else
                            {
                                updated |= AddUpdateJsonSetting(portalInfo, kvp.Value, value);
                            }
                        }
                    }

                    Dictionary<string, string> intKeys = new Dictionary<string, string>
                    {
                        { "AuthenticationTokenValidity", "AuthenticationTokenValidity" },
                        { "DigitalProductManagement", "DigitalProductManagement" },
                        { "RequestTimeoutInSeconds", "RequestTimeoutInSeconds" }
                    };

                    foreach (var kvp in intKeys)
                    {
                        string value = GetSettingValue(appSettingsNode, kvp.Key);
                        // AuthenticationTokenValidity, DigitalProductManagement and
                        // RequestTimeoutInSeconds are stored as JSON numbers only when they parse
                        // as ints; otherwise they are skipped.
                        if (!string.IsNullOrWhiteSpace(value) && int.TryParse(value, out int intValue))
                        {
                            updated |= AddUpdateIntSetting(portalInfo, kvp.Value, intValue);
                        }
                    }

                    Dictionary<string, string> boolKeys = new Dictionary<string, string>
                    {
                        { "AuthenticationAudienceValidate", "AuthenticationAudienceValidate" },
                        { "CopySubscriptionsToPortal", "CopySubscriptionsToPortal" }
                    };

                    foreach (var kvp in boolKeys)
                    {
                        string value = GetSettingValue(appSettingsNode, kvp.Key);
                        // AuthenticationAudienceValidate and CopySubscriptionsToPortal must be
                        // literal true or false text to be migrated.
                        if (!string.IsNullOrWhiteSpace(value) && bool.TryParse(value, out bool boolValue))
                        {
                            updated |= AddUpdateBooleanSetting(portalInfo, kvp.Value, boolValue);
                        }
                    }

                    // As in the customer site method, the property name is written as a string
                    // here and is replaced by JSON true if the file is saved.
                    updated |= AddUpdateJsonSetting(portalInfo, nameof(PortalInfo.UseTokenBasedAuthentication), nameof(PortalInfo.UseTokenBasedAuthentication));
                }

                // The connection strings element is looked up only when the caller opts in, so
                // without opt-in it is never read.
                if (includeConnectionSettings)
                {
                    XmlNode connectionStringNode = xmlDoc.SelectSingleNode("configuration/connectionStrings");
                    if (connectionStringNode != null)
                    {
                        // The lookup order is QlmManager2, then QlmManager, then QlmManager1; the
                        // first entry found wins.
                        XmlNode addNode = connectionStringNode.SelectSingleNode("add[@name='QlmManager2']");
                        if (addNode == null)
                        {
                            addNode = connectionStringNode.SelectSingleNode("add[@name='QlmManager2']");
                        }
                        if (addNode == null)
                        {
                            addNode = connectionStringNode.SelectSingleNode("add[@name='QlmManager']");
                        }
                        if (addNode == null)
                        {
                            addNode = connectionStringNode.SelectSingleNode("add[@name='QlmManager1']");
                        }

                        if (addNode != null)
                        {
                            XmlAttribute connStrAttr = addNode.Attributes["connectionString"];
                            string connectionString = connStrAttr != null ? connStrAttr.Value : null;
                            if (!string.IsNullOrWhiteSpace(connectionString))
                            {
                                // The value is copied as it appears in web.config, under the
                                // ManagerConnectionString property in the group management
                                // section.
                                updated |= AddUpdateJsonSetting(groupMgmtClientInfo, nameof(PortalInfo.ManagerConnectionString), connectionString);
                            }
                        }
                    }
                }

                // Uses the same save rule as the other two methods: the flag set to true, an
                // indented rewrite and a review reminder in the message.
                if (updated)
                {
                    portalInfo[nameof(PortalInfo.UseTokenBasedAuthentication)] = new JValue(true);
                    File.WriteAllText(appSettingsFile, appSettings.ToString(Newtonsoft.Json.Formatting.Indented));
                    message = $"The configuration from '{webConfigFile}' is migrated to '{appSettingsFile}'. Please review the file after the migration";
                }
                else
                {
                    message = "Nothing to migrate";
                }
            }
            catch (Exception ex)
            {
                // Any exception from loading, parsing, casting or writing ends up here and makes
                // the method return false.
                message = $"Migration of program portal configuration file is failed. Error: {Tool.MyGetExceptionMessage(ex)}";
                return false;
            }

            return updated;
        }

        /// <summary>
        /// Looks up a child element of the form add key="..." value="..." under the given
        /// appSettings node and returns its value text, or null.
        /// </summary>
        private static string GetSettingValue(XmlNode node, string key)
        {
            // The key is placed inside single quotes in the XPath expression, so it must not
            // contain an apostrophe. The keys passed in this file are fixed literals without one.
            // When several entries share a key, SelectSingleNode returns the first in document
            // order.
            XmlNode item = node.SelectSingleNode($"add[@key='{key}']");
            // Callers treat null the same as a blank value and skip the setting.
            if (item == null) return null;
            // An add element without a value attribute also yields null, so a key alone is never
            // migrated.
            XmlAttribute attr = item.Attributes["value"];
            return attr != null ? attr.Value : null;
        }
    }
}
