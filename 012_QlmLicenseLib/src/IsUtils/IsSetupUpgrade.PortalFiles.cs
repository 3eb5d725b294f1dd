/*
 * Helpers for the upgrade process that rewrite configuration files in place. One pair of helpers
 * works line by line on a web.config: it finds lines containing a tag (case-insensitive), then
 * either swaps old version strings for new ones or reads a version out of the first matching line.
 * Other helpers edit JSON or HTML through a parsed document and write it back only when something
 * changed. The web.config migration reads appSettings entries and one section type through XPath,
 * renames the keys, copies them into the API's JSON settings, and records a completion flag so
 * that a later run returns early.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using HtmlAgilityPack;
using LicenseServer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QlmAspService;

namespace IsUtils
{
    public partial class IsSetupUpgrade
    {
        /// <summary>
        /// Rewrites the version strings on every line of webConfig that contains versionTag, then
        /// saves the whole file after making a backup copy. Nothing happens if the file is missing.
        /// Because Version.Parse runs first, a malformed upgradeVersion throws before the file is
        /// read or written.
        /// </summary>
        private static void ApplyUpgrade(string webConfig, Version appVersion, string versionTag,
            string upgradeVersion)
        {
            var serverUrlTag = versionTag.ToLower();
            // If upgradeVersion has only two parts, such as "7.1", Build and Revision are -1, and
            // the full-version format below is filled with -1.
            var newVersion = Version.Parse(upgradeVersion);
            if (File.Exists(webConfig))
            {
                var lines = File.ReadAllLines(webConfig);
                var configXml = string.Empty;
                if (lines != null)
                {
                    foreach (var line in lines)
                    {
                        // Both sides are lowercased, so matching the tag ignores case. Lines
                        // without the tag are copied unchanged, and each kept line ends with
                        // Environment.NewLine.
                        if (!line.ToLower().Contains(serverUrlTag))
                        {
                            configXml = string.Concat(configXml, line, Environment.NewLine);
                            continue;
                        }

                        var oldShortVersion = string.Format(StringTable.Resolve(80173), appVersion.Major,
                            appVersion.Minor);
                        var newShortVersion = string.Format(StringTable.Resolve(80173), newVersion.Major,
                            newVersion.Minor);
                        var updatedLine = line.Replace(oldShortVersion, newShortVersion);
                        var oldFullVersion = string.Format(StringTable.Resolve(80152), appVersion.Major,
                            appVersion.Minor, appVersion.Build, appVersion.Revision);
                        var newFullVersion = string.Format(StringTable.Resolve(80152), newVersion.Major,
                            newVersion.Minor, newVersion.Build, newVersion.Revision);
                        updatedLine = updatedLine.Replace(oldFullVersion, newFullVersion);
                        configXml = string.Concat(configXml, updatedLine, Environment.NewLine);
                    }
                }

                // The backup sits next to the original, and its name ends in the current tick
                // count, so backups from repeated runs get different names. The copy comes before
                // the write, so the old content survives if the write fails.
                var backupDir = Path.GetDirectoryName(webConfig);
                var dt = DateTime.Now;
                var key = dt.Ticks.ToString();
                var backupFile = Path.Combine(backupDir, string.Concat("Web_old_", key));
                File.Copy(webConfig, backupFile);
                File.WriteAllText(webConfig, configXml);
            }
        }

        /// <summary>
        /// Returns the version found between versionPrefix and the closing marker on the first line
        /// that contains serverUrlTag (case-insensitive) and has text between the two. Returns null
        /// if the file is missing or no line qualifies. Version.Parse throws if the extracted text
        /// is not a valid version.
        /// </summary>
        private static Version FindVersionInFiles(string webConfig, string serverUrlTag, string versionPrefix)
        {
            var searchTag = serverUrlTag.ToLower();
            Version version = null;
            if (File.Exists(webConfig))
            {
                var lines = File.ReadAllLines(webConfig);
                if (lines != null)
                {
                    foreach (var line in lines)
                    {
                        if (!line.ToLower().Contains(searchTag))
                        {
                            continue;
                        }

                        // The end marker is searched from start + 1, not from the end of the
                        // prefix, so a marker inside the prefix itself would be found first; if no
                        // marker follows, the line is skipped.
                        var start = line.IndexOf(versionPrefix, 0);
                        if (start == -1)
                        {
                            continue;
                        }

                        var end = line.IndexOf(StringTable.Resolve(80334), start + 1);
                        if (end == -1)
                        {
                            continue;
                        }

                        // The text starts just after the prefix. Its length is the gap from the
                        // end of the prefix to the marker. If the prefix runs directly into the
                        // marker, the text is empty, and the search continues with the next line.
                        var versionText = line.Substring(start + versionPrefix.Length,
                            end - start - versionPrefix.Length);
                        if (!string.IsNullOrEmpty(versionText))
                        {
                            version = Version.Parse(versionText);
                            break;
                        }
                    }
                }
            }

            return version;
        }

        /// <summary>
        /// Sets the base URL attribute on the head node of the customer portal index file.
        /// </summary>
        /// <param name="indexFile">The index file to update.</param>
        /// <param name="baseUrl">The base URL to set.</param>
        public static void UpdateCustomerPortalIndexFile(string indexFile, string baseUrl)
        {
            var htmlDoc = new HtmlDocument();
            HtmlNode headNode = null;
            bool hdrUpdated = false;
            // Get the document
            htmlDoc.Load(indexFile);

            // Get the head node
            headNode = htmlDoc.DocumentNode.Descendants(Resources.HmlNode_Head).FirstOrDefault();
            if (headNode != null)
            {
                // Get the base attribute
                var baseNode = headNode.Attributes[Resources.HtmlAttribute_Base];
                // If the attribute is absent, it is not created. hdrUpdated stays false, and the
                // file is left untouched.
                if (baseNode != null)
                {
                    baseNode.Value = baseUrl;
                    hdrUpdated = true;
                }
            }

            // Save
            if (hdrUpdated)
            {
                htmlDoc.Save(indexFile);
            }
        }

        /// <summary>
        /// Updates the application settings of the License Customer Portal application file (appsettings.json).
        /// </summary>
        /// <param name="filename">The appsettings.json file to update.</param>
        /// <param name="licenseServerUrl">License Web Service URL</param>
        /// <exception cref="FileNotFoundException">If file not found then this exception is thrown</exception>
        public static void UpdateCustomerPortalAppSettings(string filename, string licenseServerUrl)
        {
            // The check happens before parsing. JObject.Parse below still throws on malformed
            // JSON, and that exception is not caught here.
            if (!File.Exists(filename))
            {
                throw new FileNotFoundException(Resources.Exception_MissingCustomerPortalSettingsFile_Message,
                    filename);
            }

            bool updated = false;
            var configFile = File.ReadAllText(filename);
            JObject jsAppSettings = JObject.Parse(configFile);
            var serverUrlLabel = Resources.LicenseCustomerPortalSettings_ServerUrlLabel;
            var issueUrlLabel = Resources.LicenseCustomerPortalSettings_CompanyApiUrlLabel;
            // The URL is lowercased before the service suffix is replaced, so a suffix with
            // uppercase letters in the resource would not match.
            string serverUrl = licenseServerUrl.ToLower().Replace(Resources.LicenseWeb_WebServiceUrlSuffix,
                Resources.LicenseWeb_CompanyPortalUrlSuffix);
            // Only keys that are absent are added. Existing values are never overwritten, so
            // running this again on an already updated file changes nothing.
            if (jsAppSettings[serverUrlLabel] == null)
            {
                jsAppSettings[serverUrlLabel] =
                    JValue.CreateString(string.Concat(serverUrl, StringTable.Resolve(79440)));
                updated = true;
            }

            var licenseApiUrl = string.Concat(serverUrl, StringTable.Resolve(79615));
            if (jsAppSettings[issueUrlLabel] == null)
            {
                jsAppSettings[issueUrlLabel] = JValue.CreateString(licenseApiUrl);
                updated = true;
            }

            // Either way, a marker file is touched next to the settings file. Its suffix differs
            // depending on whether the JSON was rewritten, which records the outcome on disk.
            if (updated)
            {
                File.WriteAllText(filename, jsAppSettings.ToString(Newtonsoft.Json.Formatting.Indented));
                IOFile.TouchFile(string.Concat(filename, StringTable.Resolve(78181)));
            }
            else
            {
                IOFile.TouchFile(string.Concat(filename, StringTable.Resolve(78146)));
            }
        }

        private static string NormalizeLegacyPath(string input)
        {
            // The pattern resource is first tested against the input, so the regex replace only
            // runs when the pattern matches.
            if (Regex.IsMatch(input, Resources.Regex_ValuePathOptionalTail, RegexOptions.IgnoreCase))
            {
                input = Regex.Replace(input, Resources.Regex_ValuePathOptionalTail, Resources.Regex_ValuePathTail,
                    RegexOptions.IgnoreCase);
            }

            return input;
        }

        /// <summary>
        /// Migrates license manager web.config content include appSettings to the License Api Service appsettings.json.
        /// </summary>
        /// <param name="webConfigFile">The web.config full path filename to read.</param>
        /// <param name="appSettingsFile">The license-api-appsettings.json to udpate with missing values.</param>
        /// <param name="message">Message text to return.</param>
        /// <returns>Returns true if the migrate was run; Otherwise false.</returns>
        public static bool MigrateWebConfigToAppSettings(string webConfigFile, string appSettingsFile,
            ref string message)
        {
            // updated collects, through bitwise OR, every TryCopyElement result. A single true is
            // enough to cause the write and to set the completion flag.
            var updated = false;
            if (!File.Exists(webConfigFile))
            {
                message = Resources.Update_FileNotFound_Message.Replace(@"{file}", webConfigFile)
                    .Replace(@"{task}", Resources.Upgrade_MigrateWebConfig_TaskTitle);
                return false;
            }

            if (!File.Exists(appSettingsFile))
            {
                message = Resources.Update_FileNotFound_Message.Replace(@"{file}", appSettingsFile)
                    .Replace(@"{task}", Resources.Upgrade_MigrateWebConfig_TaskTitle);
                return false;
            }

            try
            {
                // Open the appsettings.json file
                var configFile = File.ReadAllText(appSettingsFile);
                JObject jsAppSettings = JObject.Parse(configFile);
                // Missing sections are created as empty objects so that the casts below succeed.
                // If a section exists but is not an object, the cast throws, and the catch below
                // turns that into a false return.
                if (jsAppSettings[Resources.ApplicationSettings_SectionLabel] == null)
                {
                    jsAppSettings[Resources.ApplicationSettings_SectionLabel] = new JObject();
                }

                var applicationSettings = (JObject)jsAppSettings[Resources.ApplicationSettings_SectionLabel];
                // A completion flag set to true means an earlier run finished, so the method
                // reports this and returns false without reading web.config. A flag set to false
                // lets the migration run again.
                if (applicationSettings[Resources.ApplicationSettings_MigrateWebConfigCompleteTag] != null)
                {
                    if (applicationSettings[Resources.ApplicationSettings_MigrateWebConfigCompleteTag]
                        .Value<bool>())
                    {
                        message = Resources.ApplicationSettings_MigrateWebConfigComplete_Message.Replace(@"{file}",
                            appSettingsFile);
                        return false;
                    }
                }

                if (jsAppSettings[Resources.LicenseApiSettings_SectionLabel] == null)
                {
                    jsAppSettings[Resources.LicenseApiSettings_SectionLabel] = new JObject();
                }

                var licenseApiSettings = (JObject)jsAppSettings[Resources.LicenseApiSettings_SectionLabel];
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(webConfigFile);
                var appSettingsNode = xmlDoc.SelectSingleNode(@"//appSettings");
                if (appSettingsNode != null)
                {
                    string[] appSettingKeys =
                    {
                        Resources.WebConfig_WebConfigKeyEmailConfiguration,
                        Resources.WebConfig_WebConfigKeyFileShareConfiguration,
                        Resources.WebConfig_WebConfigKeyActiveMqConfiguration,
                        Resources.WebConfig_WebConfigKeyDefaultConnection,
                        Resources.WebConfig_WebConfigKeyNinjectConfiguration,
                        Resources.WebConfig_WebConfigKeyRabbitMqConfiguration
                    };
                    // The completion tag is offered to TryCopyElement with its default value
                    // before any key is copied. Its result also counts toward updated.
                    updated |= TryCopyElement(applicationSettings,
                        Resources.ApplicationSettings_MigrateWebConfigCompleteTag,
                        Resources.ApplicationSettings_MigrateWebConfigCompleteDefault);
                    for (var i = 0; i < appSettingKeys.Length; i++)
                    {
                        var appSettingKey = appSettingKeys[i];
                        string keyValue = null;
                        // The XPath is relative to this appSettings node, so only add elements
                        // within it are searched, and the first matching add element wins.
                        keyValue = GetChildNodeText(appSettingsNode, appSettingKey);
                        if (!string.IsNullOrEmpty(keyValue))
                        {
                            var updateSettingKey = MapFeatureName(appSettingKey);
                            // The default-connection value is copied only if it parses as an
                            // absolute URI, and it is stored as the Uri's string form rather than
                            // the raw text. Values that are not URIs are silently skipped. The
                            // comparison is ordinal and case-sensitive.
                            if (Resources.WebConfig_WebConfigKeyDefaultConnection.Equals(appSettingKey))
                            {
                                if (Uri.TryCreate(keyValue, UriKind.Absolute, out Uri oResult))
                                {
                                    updated |= TryCopyElement(licenseApiSettings, updateSettingKey,
                                        oResult.ToString());
                                }
                            }
                            else
                            {
                                updated |= TryCopyElement(licenseApiSettings, updateSettingKey, keyValue);
                            }
                        }
                    }
                }

                // Only the first sectionGroup in the document is used, and only its first section
                // child. Its type attribute is transformed and then stored under the forward-type
                // tag.
                var sectionGroup = xmlDoc.SelectSingleNode(@"//sectionGroup");
                if (sectionGroup != null)
                {
                    var forwarderGroup = sectionGroup.SelectSingleNode(@"section");
                    if (forwarderGroup != null)
                    {
                        var xAttr = forwarderGroup.Attributes[Resources.XmlAttribute_Type];
                        var attrValue = xAttr?.InnerText;
                        if (!string.IsNullOrEmpty(attrValue))
                        {
                            attrValue = TransformQlmTypeName(attrValue);
                            updated |= TryCopyElement(licenseApiSettings,
                                Resources.ApplicationSettings_QlmForwardTypeTag,
                                attrValue);
                        }
                    }
                }

                // The flag is set to true only when something changed, so a run that copied
                // nothing leaves the file as it was and returns false with a plain message.
                if (updated)
                {
                    applicationSettings[Resources.ApplicationSettings_MigrateWebConfigCompleteTag] = new JValue(true);
                    File.WriteAllText(appSettingsFile,
                        jsAppSettings.ToString(Newtonsoft.Json.Formatting.Indented));
                }
                else
                {
                    message = @"No migrate updates were made";
                    return updated;
                }
            }
            catch (Exception e)
            {
                // Any failure inside the try, including XML load, JSON parse and cast errors,
                // becomes a false return with the formatted exception text in message.
                message = $@"Migrate web.config exception thrown: {e.GetFormattedMessage()}";
                return false;
            }

            // This point is reached only after a successful write, so the success message goes
            // with a true return.
            message = Resources.ApplicationSettings_MigrateWebConfigUpdateSuccess_Message.Replace(@"{config}",
                webConfigFile).Replace(@"{appSettings}", appSettingsFile);
            return updated;
        }

        /// <summary>
        /// Finds the first add element, at any depth below appSettingsNode, whose key attribute
        /// equals settingKey. Returns that element's inner text, or null when there is no match.
        /// </summary>
        private static string GetChildNodeText(XmlNode appSettingsNode, string settingKey)
        {
            var node = appSettingsNode.SelectSingleNode($@".//add[@key='{settingKey}']");
            return node?.InnerText;
        }

        /// <summary>
        /// Maps a web.config key to the matching key label in the license API settings using
        /// ordinal, case-sensitive comparison. Any key not listed is returned unchanged, so it is
        /// copied under its original name.
        /// </summary>
        private static string MapFeatureName(string settingKey)
        {
            if (string.Equals(settingKey, Resources.WebConfig_WebConfigKeyActiveMqConfiguration))
            {
                return Resources.LicenseApi_ActiveMqKeyLabel;
            }

            if (string.Equals(settingKey, Resources.WebConfig_WebConfigKeyDefaultConnection))
            {
                return Resources.LicenseApi_DefaultConnectionKeyLabel;
            }

            if (string.Equals(settingKey, Resources.WebConfig_WebConfigKeyEmailConfiguration))
            {
                return Resources.LicenseApi_EmailKeyLabel;
            }

            if (string.Equals(settingKey, Resources.WebConfig_WebConfigKeyFileShareConfiguration))
            {
                return Resources.LicenseApi_FileShareKeyLabel;
            }

            if (string.Equals(settingKey, Resources.WebConfig_WebConfigKeyNinjectConfiguration))
            {
                return Resources.LicenseApi_NinjectKeyLabel;
            }

            if (string.Equals(settingKey, Resources.WebConfig_WebConfigKeyRabbitMqConfiguration))
            {
                return Resources.LicenseApi_RabbitMqKeyLabel;
            }

            return settingKey;
        }
    }
}
