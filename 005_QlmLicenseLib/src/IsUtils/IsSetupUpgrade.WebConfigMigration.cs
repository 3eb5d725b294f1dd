/*
 * Copies settings from an ASP.NET web.config XML file into an existing appsettings.json, with one
 * public migration each for the Portal, the Customer Site and the Customer Portal API. Each
 * migration checks that both files exist, loads the XML, parses the JSON and makes sure the
 * QlmLicenseServer and RemoteLicenseManagerSettings objects exist. It then reads named appSettings
 * children and notification or connection entries, writes them through JAppSettings.SetNestedValue
 * and ORs each result into one changed flag. Only when something changed is IsServicesEnabled set
 * to true and the JSON rewritten indented, and a file that already has that flag set to true is
 * refused, so each file is migrated once. Every path assigns message, and any exception becomes a
 * false result carrying its text.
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
    /// Migra Portal web.config a appsettings.json.
    /// </summary>
    public static bool MigratePortalWebConfigToAppSettings(string webConfigFile, string appSettingsFile, ref string message)
    {
        // Both files must already exist, because the migration edits an appsettings.json in place
        // and never creates one. Each early exit names the missing path in message and returns
        // false.
        if (!File.Exists(webConfigFile))
        {
            message = $"No existe {webConfigFile}";
            return false;
        }

        if (!File.Exists(appSettingsFile))
        {
            message = $"No existe {appSettingsFile}";
            return false;
        }

        // changed collects the result of every SetNestedValue call. It decides whether the JSON is
        // written and is also the return value, so a run that finds nothing to copy returns false
        // with a message and leaves the file untouched.
        bool changed = false;

        try
        {
            XmlDocument xml = new XmlDocument();
            // Loading the XML and parsing the JSON happen inside the try, so a malformed
            // web.config or appsettings.json ends in the catch below instead of reaching the
            // caller.
            xml.Load(webConfigFile);

            JObject root = JObject.Parse(File.ReadAllText(appSettingsFile));

            // A missing QlmLicenseServer section is created empty so the values below have a place
            // to go. If the key exists but holds something other than an object, the as cast
            // yields null and the next access throws into the catch.
            if (root["QlmLicenseServer"] == null)
                root["QlmLicenseServer"] = new JObject();

            JObject manager = root["QlmLicenseServer"] as JObject;

            // IsServicesEnabled is set to true only after a successful migration, so finding it
            // true means this file was already migrated, and the method stops before reading
            // anything. Value<bool> converts the stored token, so a value that cannot be read as a
            // boolean throws and is reported through the catch.
            if (manager["IsServicesEnabled"] != null &&
                manager["IsServicesEnabled"].Value<bool>())
            {
                message = $"El archivo {appSettingsFile} no esta actualizado para Invoice Service, y no se encontro en la raiz el item 'IsServicesEnabled': true";
                return false;
            }

            // RemoteLicenseManagerSettings is prepared the same way, because the notification mail
            // address is written under it.
            if (root["RemoteLicenseManagerSettings"] == null)
                root["RemoteLicenseManagerSettings"] = new JObject();

            JObject rem = root["RemoteLicenseManagerSettings"] as JObject;

            XmlNode appSettingsNode = xml.SelectSingleNode("appSettings");

            if (appSettingsNode != null)
            {
                // Each entry maps a web.config appSettings key to a JSON property under
                // QlmLicenseServer. Assigning through the indexer overwrites a repeated key
                // instead of throwing, so if two constants were equal the later mapping would win.
                // SessionTimeout and PortalName get fixed JSON names, and the other keys keep
                // their web.config name.
                Dictionary<string, string> managerKeys = [];
                managerKeys[JAppSettings.ConfigKeySessionTimeout] = "SessionTimeout";
                managerKeys[JAppSettings.ConfigKeyPortalName] = "PortalName";
                managerKeys[JAppSettings.ConfigKeyPortalSubtitle] = JAppSettings.ConfigKeyPortalSubtitle;
                managerKeys[JAppSettings.ConfigKeyBackColor] = JAppSettings.ConfigKeyBackColor;
                managerKeys[JAppSettings.ConfigKeyForecolor] = JAppSettings.ConfigKeyForecolor;

                foreach (var key in managerKeys)
                {
                    string value;
                    // The foreground color is the only key passed through ColorInBothWays before
                    // storing. Both sides are lowercased, so the key match ignores letter case.
                    if (key.Key.ToLower() == JAppSettings.ConfigKeyForecolor.ToLower())
                        value = JAppSettings.ColorInBothWays(JAppSettings.GetChildNodeText(appSettingsNode, key.Key));
                    else
                        value = JAppSettings.GetChildNodeText(appSettingsNode, key.Key);

                    // Empty or absent values are skipped, so an existing JSON value is never
                    // replaced by an empty string. Every value here, including the session
                    // timeout, is stored as text, while the Customer Site migration stores the
                    // timeout as an integer.
                    if (!string.IsNullOrEmpty(value))
                        changed |= JAppSettings.SetNestedValue(manager, key.Value, value);
                }
            }

            // The mail address comes from the MailAddress attribute of the NotificationSettings
            // child of an AzureQlmManager element. If any of the three is missing, nothing is
            // copied and changed is left as it was. In this migration the address is stored as
            // read, without EnsureEncrypted.
            XmlNode customConfigNode = xml.SelectSingleNode("AzureQlmManager");

            if (customConfigNode != null)
            {
                XmlNode notificationNode = customConfigNode.SelectSingleNode("NotificationSettings");

                if (notificationNode != null)
                {
                    XmlAttribute mailAttribute = notificationNode.Attributes["MailAddress"];

                    string mailAddress = mailAttribute != null ? mailAttribute.Value : null;
                    if (!string.IsNullOrEmpty(mailAddress))
                        changed |= JAppSettings.SetNestedValue(rem, "RemoteLicenseManagerSettings.MailAddress", mailAddress);
                }
            }

            // The flag is stamped only when at least one value was set, so a run that copied
            // nothing can be repeated later. It is set before serializing so it goes out in the
            // same write, and the file is written once, after all values are in place.
            if (changed)
            {
                manager["IsServicesEnabled"] = new JValue(true);
                File.WriteAllText(appSettingsFile, root.ToString(Newtonsoft.Json.Formatting.Indented));
                message = $"Se migro la configuracion de {webConfigFile} a {appSettingsFile}.";
            }
            else
            {
                message = "No se detectaron secciones de Invoice Service";
            }
        }
        catch (Exception ex)
        {
            // Exceptions from loading, parsing, reading values or writing the file are reported
            // here. Writing is the last step, so a failure before it leaves appsettings.json as it
            // was.
            message = "Error al migrar Portal web.config: " + ex.Message;
            return false;
        }

        return changed;
    }

    /// <summary>
    /// Migra Customer Site web.config a appsettings.json.
    /// </summary>
    public static bool MigrateCustomerSiteWebConfigToAppSettings(string webConfigFile, string appSettingsFile, bool includeConnectionSettings, ref string message)
    {
        // The checks are the same as in the Portal migration: both paths must exist, and message
        // names the one that does not.
        if (!File.Exists(webConfigFile))
        {
            message = $"No existe {webConfigFile}";
            return false;
        }

        if (!File.Exists(appSettingsFile))
        {
            message = $"No existe {appSettingsFile}";
            return false;
        }

        bool changed = false;

        try
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(webConfigFile);

            JObject root = JObject.Parse(File.ReadAllText(appSettingsFile));

            if (root["QlmLicenseServer"] == null)
                root["QlmLicenseServer"] = new JObject();

            // Customer Site values go into the same QlmLicenseServer section, held here as
            // aspService. The already-migrated guard below works exactly as in the Portal
            // migration.
            JObject aspService = root["QlmLicenseServer"] as JObject;

            if (aspService["IsServicesEnabled"] != null &&
                aspService["IsServicesEnabled"].Value<bool>())
            {
                message = $"El archivo {appSettingsFile} no esta actualizado para Invoice Service, y no se encontro en la raiz el item 'IsServicesEnabled': true";
                return false;
            }

            if (root["RemoteLicenseManagerSettings"] == null)
                root["RemoteLicenseManagerSettings"] = new JObject();

            JObject rem = root["RemoteLicenseManagerSettings"] as JObject;

            XmlNode appSettingsNode = xml.SelectSingleNode("appSettings");

            if (appSettingsNode != null)
            {
                // These are text settings copied under the same name. Each value is stored as the
                // string read from web.config, so numeric-looking entries such as the timeout or
                // the requests per second stay strings in the JSON.
                Dictionary<string, string> aspKeys = new()
                {
                    [JAppSettings.ConfigKeyMaxRequestPerSecond] = JAppSettings.ConfigKeyMaxRequestPerSecond,
                    [JAppSettings.ConfigKeyTimeoutInMsecs] = JAppSettings.ConfigKeyTimeoutInMsecs,
                    [JAppSettings.ConfigKeyWebApiAddress] = JAppSettings.ConfigKeyWebApiAddress,
                    [JAppSettings.ConfigKeyWcfAdress] = JAppSettings.ConfigKeyWcfAdress,
                    [JAppSettings.ConfigKeyPortalAddress] = JAppSettings.ConfigKeyPortalAddress,
                    [JAppSettings.ConfigKeyServerUploadFileTimeout] = JAppSettings.ConfigKeyServerUploadFileTimeout,
                    [JAppSettings.ConfigKeyUserNameForDocumentAccess] = JAppSettings.ConfigKeyUserNameForDocumentAccess,
                    [JAppSettings.ConfigKeyPublicDocumentsPath] = JAppSettings.ConfigKeyPublicDocumentsPath,
                    [JAppSettings.ConfigKeyUserNameForGuideAccess] = JAppSettings.ConfigKeyUserNameForGuideAccess,
                    [JAppSettings.ConfigKeyProspectTableInWorkflow] = JAppSettings.ConfigKeyProspectTableInWorkflow,
                    [JAppSettings.ConfigKeyProspectTableIdFieldName] = JAppSettings.ConfigKeyProspectTableIdFieldName,
                    [JAppSettings.ConfigKeySearchPhrase] = JAppSettings.ConfigKeySearchPhrase,
                    [JAppSettings.ConfigKeyDefaultECommerceData] = JAppSettings.ConfigKeyDefaultECommerceData,
                    [JAppSettings.ConfigKeyProductCategories] = JAppSettings.ConfigKeyProductCategories,
                    [JAppSettings.ConfigKeyProductSubcategories] = JAppSettings.ConfigKeyProductSubcategories
                };

                // With includeConnectionSettings, the test-mode flag and the database connection
                // keys are added. The Task server, database and user keys from web.config are
                // stored under the Qlm JSON names, while the password keeps its own key name.
                if (includeConnectionSettings)
                {
                    aspKeys[JAppSettings.ConfigKeyAspTestMode] = JAppSettings.ConfigKeyAspTestMode;
                    aspKeys[JAppSettings.ConfigKeyTaskServer] = JAppSettings.ConfigKeyQlmServer;
                    aspKeys[JAppSettings.ConfigKeyTaskDatabase] = JAppSettings.ConfigKeyQlmDatabase;
                    aspKeys[JAppSettings.ConfigKeyTaskUser] = JAppSettings.ConfigKeyQlmUser;
                    aspKeys[JAppSettings.ConfigKeyTaskPassword] = JAppSettings.ConfigKeyTaskPassword;
                }

                // These flags are converted to JSON booleans before storing, so appsettings.json
                // holds true or false rather than text.
                Dictionary<string, string> managerBooleans = new()
                {
                    [JAppSettings.ConfigKeyUserSelfAuthetication] = JAppSettings.ConfigKeyUserSelfAuthetication,
                    [JAppSettings.ConfigKeyAllowAnonymousAccess] = JAppSettings.ConfigKeyAllowAnonymousAccess,
                    [JAppSettings.ConfigKeyUseSSLTransaction] = JAppSettings.ConfigKeyUseSSLTransaction,
                    [JAppSettings.ConfigKeyWebApiStrict] = JAppSettings.ConfigKeyWebApiStrict,
                    [JAppSettings.ConfigKeyAllowDownloadDocument] = JAppSettings.ConfigKeyAllowDownloadDocument,
                    [JAppSettings.ConfigKeyAllowUploadDocument] = JAppSettings.ConfigKeyAllowUploadDocument,
                    [JAppSettings.ConfigKeyAllowImportCustomers] = JAppSettings.ConfigKeyAllowImportCustomers,
                    [JAppSettings.ConfigKeyAllowDownloadGuides] = JAppSettings.ConfigKeyAllowDownloadGuides,
                    [JAppSettings.ConfigKeyImportProspectsFromWorkflow] = JAppSettings.ConfigKeyImportProspectsFromWorkflow,
                    [JAppSettings.ConfigKeyEShopPayPal] = JAppSettings.ConfigKeyEShopPayPal,
                    [JAppSettings.ConfigKeyPayPalSandbox] = JAppSettings.ConfigKeyPayPalSandbox,
                    [JAppSettings.ConfigKeyShowTermsOnSignUp] = JAppSettings.ConfigKeyShowTermsOnSignUp,
                    [JAppSettings.ConfigKeyPayAndDownload] = JAppSettings.ConfigKeyPayAndDownload,
                    [JAppSettings.ConfigKeyEnforceApprovalTax] = JAppSettings.ConfigKeyEnforceApprovalTax,
                    [JAppSettings.ConfigKeyPayPalTestMode] = JAppSettings.ConfigKeyPayPalTestMode,
                    [JAppSettings.ConfigKeyShowLicenseProductsOnly] = JAppSettings.ConfigKeyShowLicenseProductsOnly,
                    [JAppSettings.ConfigKeyAllowMonthlyYearlyStatistics] = JAppSettings.ConfigKeyAllowMonthlyYearlyStatistics,
                    [JAppSettings.ConfigKeyPartner] = JAppSettings.ConfigKeyPartner,
                    [JAppSettings.ConfigKeyEnterprise] = JAppSettings.ConfigKeyEnterprise,
                    [JAppSettings.ConfigKeyUpgraded] = JAppSettings.ConfigKeyUpgraded,
                    [JAppSettings.ConfigKeyMultilanguage] = JAppSettings.ConfigKeyMultilanguage,
                    [JAppSettings.ConfigKeyImportFromLms] = JAppSettings.ConfigKeyImportFromLms,
                    [JAppSettings.ConfigKeyInactiveEmails] = JAppSettings.ConfigKeyInactiveEmails,
                    [JAppSettings.ConfigKeyDefaultFreeTrial] = JAppSettings.ConfigKeyDefaultFreeTrial,
                    [JAppSettings.ConfigKeyLicenseAdvertisement] = JAppSettings.ConfigKeyLicenseAdvertisement,
                    [JAppSettings.ConfigKeyDefaultProductLicense] = JAppSettings.ConfigKeyDefaultProductLicense
                };

                // These settings are stored as JSON integers, and in this migration the session
                // timeout is one of them rather than a text key.
                Dictionary<string, string> managerIntegers = new()
                {
                    [JAppSettings.ConfigKeyFrecuencyReminderEmails] = JAppSettings.ConfigKeyFrecuencyReminderEmails,
                    [JAppSettings.ConfigKeySessionTimeout] = JAppSettings.ConfigKeySessionTimeout,
                    [JAppSettings.ConfigKeyServerAdminPoolSize] = JAppSettings.ConfigKeyServerAdminPoolSize,
                    [JAppSettings.ConfigKeyQlmPoolSize] = JAppSettings.ConfigKeyQlmPoolSize
                };

                // Text values are read here through IService.GetChildNodeText, while the Portal
                // and Customer Portal API migrations call JAppSettings.GetChildNodeText. Empty
                // results are skipped as before.
                foreach (var key in aspKeys)
                {
                    string value;
                    if (key.Key.ToLower() == JAppSettings.ConfigKeyForecolor.ToLower())
                        value = JAppSettings.ColorInBothWays(IService.GetChildNodeText(appSettingsNode, key.Key));
                    else
                        value = IService.GetChildNodeText(appSettingsNode, key.Key);

                    if (!string.IsNullOrEmpty(value))
                        changed |= JAppSettings.SetNestedValue(aspService, key.Value, value);
                }

                // bool.TryParse accepts true or false in any letter case, so a web.config value of
                // "True" is stored as true. A value of "1", "yes" or an empty value is skipped and
                // leaves any existing JSON value alone.
                foreach (var key in managerBooleans)
                {
                    string text = IService.GetChildNodeText(appSettingsNode, key.Key);
                    if (string.IsNullOrEmpty(text) || !bool.TryParse(text, out bool value))
                        continue;

                    changed |= JAppSettings.SetNestedValue(aspService, key.Value, value);
                }

                // An integer such as "20" is stored as 20. A value of "20.5", "20 min" or a number
                // beyond the int range fails TryParse, and the key is skipped.
                foreach (var key in managerIntegers)
                {
                    string text = IService.GetChildNodeText(appSettingsNode, key.Key);
                    if (string.IsNullOrEmpty(text) || !int.TryParse(text, out int value))
                        continue;

                    changed |= JAppSettings.SetNestedValue(aspService, key.Value, value);
                }

                // This runs after the copy loops whenever an appSettings node was found. It writes
                // the test-mode value as the text "false", replacing any value that
                // includeConnectionSettings copied from web.config, and its result is ORed into
                // changed like the others.
                changed |= JAppSettings.SetNestedValue(aspService, JAppSettings.ConfigKeyAspTestMode, "false");
            }

            // The notification section is looked up under the element named by
            // ConfigKeyPortalApiCustomSettings. The QlmManager child name is tried first and the
            // Portal API child name second, so either layout is accepted.
            XmlNode customConfigNode = xml.SelectSingleNode(JAppSettings.ConfigKeyPortalApiCustomSettings);
            if (customConfigNode != null)
            {
                XmlNode notificationNode = customConfigNode.SelectSingleNode(JAppSettings.ConfigKeyQlmManagerNotificationSettings);
                if (notificationNode == null)
                    notificationNode = customConfigNode.SelectSingleNode(IService.ConfigKeyPortalApiNotificationSettings);

                if (notificationNode != null)
                {
                    XmlAttribute mailAttribute = notificationNode.Attributes[JAppSettings.AttributeNameMailAddress];

                    string mailAddress = mailAttribute != null ? mailAttribute.Value : null;
                    if (!string.IsNullOrEmpty(mailAddress))
                    {
                        // Unlike in the Portal migration, the address is passed through
                        // EnsureEncrypted before it is stored.
                        mailAddress = JAppSettings.EnsureEncrypted(mailAddress);
                        changed |= JAppSettings.SetNestedValue(rem, "RemoteLicenseManagerSettings.MailAddress", mailAddress);
                    }
                }
            }

            // The finishing step matches the Portal migration: IsServicesEnabled is stamped and
            // the file rewritten only when changed is true.
            if (changed)
            {
                aspService["IsServicesEnabled"] = new JValue(true);
                File.WriteAllText(appSettingsFile, root.ToString(Newtonsoft.Json.Formatting.Indented));
                message = $"Se migro la configuracion de {webConfigFile} a {appSettingsFile}.";
            }
            else
            {
                message = "No se detectaron secciones de Invoice Service";
            }

            return changed;
        }
        catch (Exception ex)
        {
            // An exception ends the migration here with false. The JSON file is written only at
            // the end of the try, so an earlier failure leaves it unchanged.
            message = $"Error al migrar Customer Site web.config: " + ex.Message;
            return false;
        }
    }

    /// <summary>
    /// Migra Customer Portal API web.config a appsettings.json.
    /// </summary>
    public static bool MigrateCustomerPortalApiWebConfigToAppSettings(string webConfigFile, string appSettingsFile, bool includeConnectionSettings, ref string message)
    {
        // The Customer Portal API migration uses the same file checks, section setup and
        // already-migrated guard as the two migrations above.
        if (!File.Exists(webConfigFile))
        {
            message = $"No existe {webConfigFile}";
            return false;
        }

        if (!File.Exists(appSettingsFile))
        {
            message = $"No existe {appSettingsFile}";
            return false;
        }

        bool changed = false;

        try
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(webConfigFile);

            JObject root = JObject.Parse(File.ReadAllText(appSettingsFile));

            if (root["QlmLicenseServer"] == null)
                root["QlmLicenseServer"] = new JObject();

            JObject aspService = root["QlmLicenseServer"] as JObject;

            if (aspService["IsServicesEnabled"] != null &&
                aspService["IsServicesEnabled"].Value<bool>())
            {
                message = $"El archivo {appSettingsFile} no esta actualizado para Invoice Service, y no se encontro en la raiz el item 'IsServicesEnabled': true";
                return false;
            }

            if (root["RemoteLicenseManagerSettings"] == null)
                root["RemoteLicenseManagerSettings"] = new JObject();

            JObject rem = root["RemoteLicenseManagerSettings"] as JObject;

            XmlNode appSettingsNode = xml.SelectSingleNode("appSettings");

            if (appSettingsNode != null)
            {
                // By default only the Web API and portal addresses are copied as text. The
                // connection keys are added when includeConnectionSettings is true, including the
                // provider key, which the Customer Site migration does not copy.
                Dictionary<string, string> aspKeys = new()
                {
                    [JAppSettings.ConfigKeyWebApiAddress] = JAppSettings.ConfigKeyWebApiAddress,
                    [JAppSettings.ConfigKeyPortalAddress] = JAppSettings.ConfigKeyPortalAddress
                };

                if (includeConnectionSettings)
                {
                    aspKeys[JAppSettings.ConfigKeyAspTestMode] = JAppSettings.ConfigKeyAspTestMode;
                    aspKeys[JAppSettings.ConfigKeyTaskServer] = JAppSettings.ConfigKeyQlmServer;
                    aspKeys[JAppSettings.ConfigKeyTaskDatabase] = JAppSettings.ConfigKeyQlmDatabase;
                    aspKeys[JAppSettings.ConfigKeyTaskUser] = JAppSettings.ConfigKeyQlmUser;
                    aspKeys[JAppSettings.ConfigKeyTaskPassword] = JAppSettings.ConfigKeyTaskPassword;
                    aspKeys[JAppSettings.ConfigKeyTaskProvider] = JAppSettings.ConfigKeyTaskProvider;
                }

                // The pool size is the only setting stored as a JSON integer for this site.
                Dictionary<string, string> managerIntegers = new()
                {
                    [JAppSettings.ConfigKeyTaskPoolSize] = JAppSettings.ConfigKeyTaskPoolSize
                };

                // Only the two access flags are copied as booleans for this site, with the same
                // TryParse rules as the Customer Site migration.
                Dictionary<string, string> managerBooleans = new()
                {
                    [JAppSettings.ConfigKeyUserSelfAuthetication] = JAppSettings.ConfigKeyUserSelfAuthetication,
                    [JAppSettings.ConfigKeyAllowAnonymousAccess] = JAppSettings.ConfigKeyAllowAnonymousAccess
                };

                foreach (var key in aspKeys)
                {
                    string value;
                    if (key.Key.ToLower() == JAppSettings.ConfigKeyForecolor.ToLower())
                        value = JAppSettings.ColorInBothWays(JAppSettings.GetChildNodeText(appSettingsNode, key.Key));
                    else
                        value = JAppSettings.GetChildNodeText(appSettingsNode, key.Key);

                    // The Web API address is written through the root object rather than
                    // QlmLicenseServer, so its key path is resolved from the top of
                    // appsettings.json. Every other text value goes under QlmLicenseServer.
                    if (!string.IsNullOrEmpty(value))
                        changed |= key.Key == JAppSettings.ConfigKeyWebApiAddress ? JAppSettings.SetNestedValue(root, key.Value, value) : JAppSettings.SetNestedValue(aspService, key.Value, value);
                }

                foreach (var key in managerIntegers)
                {
                    string text = JAppSettings.GetChildNodeText(appSettingsNode, key.Key);
                    if (string.IsNullOrEmpty(text) || !int.TryParse(text, out int value))
                        continue;

                    changed |= JAppSettings.SetNestedValue(aspService, key.Value, value);
                }

                foreach (var key in managerBooleans)
                {
                    string text = JAppSettings.GetChildNodeText(appSettingsNode, key.Key);
                    if (string.IsNullOrEmpty(text) || !bool.TryParse(text, out bool value))
                        continue;

                    changed |= JAppSettings.SetNestedValue(aspService, key.Value, value);
                }

                // As in the Customer Site migration, the test-mode value is written as the text
                // "false" after the loops, replacing any value copied from web.config.
                changed |= JAppSettings.SetNestedValue(aspService, JAppSettings.ConfigKeyAspTestMode, "false");
            }

            // The connection entry is read only when includeConnectionSettings is true, whether or
            // not an appSettings node was found.
            if (includeConnectionSettings)
            {
                XmlNode connectionStringsNode = xml.SelectSingleNode(JAppSettings.ConnectionStringsSection);
                if (connectionStringsNode != null)
                {
                    // Candidate child selectors are tried in order, and the first node found wins.
                    // Later selectors run only while nothing has matched.
                    XmlNode connectionNode = connectionStringsNode.SelectSingleNode(JAppSettings.InvoiceConnectionStrings);
                    if (connectionNode == null)
                        connectionNode = connectionStringsNode.SelectSingleNode(JAppSettings.InvoiceConnectionStrings);
                    if (connectionNode == null)
                        connectionNode = connectionStringsNode.SelectSingleNode(JAppSettings.InvoiceCustomConnectionStrings);
                    if (connectionNode == null)
                        connectionNode = connectionStringsNode.SelectSingleNode(JAppSettings.InvoiceConnectionStringsQlmKey);

                    if (connectionNode != null)
                    {
                        // The value copied is the entry's Name attribute, stored as QlmManagerCon
                        // under RemoteLicenseManagerSettings. An entry without that attribute, or
                        // with an empty one, copies nothing and leaves changed as it was.
                        XmlAttribute connectionNameAttribute = connectionNode.Attributes[JAppSettings.AttributeNameName];

                        string connectionValue = connectionNameAttribute != null ? connectionNameAttribute.Value : null;
                        if (!string.IsNullOrEmpty(connectionValue))
                            changed |= JAppSettings.SetNestedValue(rem, "RemoteLicenseManagerSettings.QlmManagerCon", connectionValue);
                    }
                }
            }

            // As in the other two migrations, IsServicesEnabled is stamped and the file rewritten
            // only when changed is true.
            if (changed)
            {
                aspService["IsServicesEnabled"] = new JValue(true);
                File.WriteAllText(appSettingsFile, root.ToString(Newtonsoft.Json.Formatting.Indented));
                message = $"Se migro la configuracion de {webConfigFile} a {appSettingsFile}.";
            }
            else
            {
                message = "No se detectaron secciones de Invoice Service";
            }

            return changed;
        }
        catch (Exception ex)
        {
            // Any exception, including one from the final file write, is reported with false and
            // the exception text.
            message = $"Error al migrar Customer Portal API web.config: " + ex.Message;
            return false;
        }
    }

    /// <summary>
    /// Returns the Name attribute value of the first child matched by childName. It returns null
    /// when no child matches or the matched child has no such attribute. parent must not be null,
    /// and childName is used as an XPath expression exactly as given.
    /// </summary>
    private static string GetChildAttributeValue(XmlNode parent, string childName)
    {
        XmlNode child = parent.SelectSingleNode($"{childName}");
        if (child == null)
            return null;

        XmlAttribute attribute = child.Attributes[JAppSettings.AttributeNameName];

        if (attribute == null)
            return null;

        return attribute.Value;
    }
}
