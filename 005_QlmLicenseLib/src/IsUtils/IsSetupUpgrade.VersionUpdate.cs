/*
 * Rewrites configuration files during a setup upgrade. Lines that mention the license server URL
 * get their version text swapped, and a version can be read back out of such lines. A customer
 * portal HTML head attribute and an appsettings JSON file receive URL values. Settings from an XML
 * web.config are copied into a JSON appsettings file. The migration runs
 * MigrateWebConfigToAppSettings, which calls GetChildNodeValue and NormalizeFrameworkName for each
 * appSettings item and StripCaseInsensitiveSegment for the serial keys path, and then writes an
 * "updated" flag that stops a second run.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

using Newtonsoft.Json.Linq;

using HtmlAgilityPack;

using Formatting = Newtonsoft.Json.Formatting;

namespace IsUtils
{
    public partial class IsSetupUpgrade
    {
        /// <summary>
        /// Rewrites filePath so that each line containing baseUrl (compared case-insensitively) has
        /// the short and full forms of fromVersion replaced by those of toVersionText; other lines
        /// are copied unchanged. Version.Parse throws on text that is not a version, and it does so
        /// before the file is touched. A missing file is left alone.
        /// </summary>
        private static void ApplyVersionUpdate(string filePath, Version fromVersion, string baseUrl, string toVersionText)
        {
            string serverUrl = baseUrl.ToLower();
            Version toVersion = Version.Parse(toVersionText);

            if (File.Exists(filePath))
            {
                var lines = File.ReadAllLines(filePath);
                string newContent = string.Empty;

                if (lines is not null)
                {
                    foreach (var line in lines)
                    {
                        if (line.ToLower().Contains(serverUrl))
                        {
                            // Old and new text are built from the same resource format strings, so
                            // a line changes only where the old text appears exactly.
                            // String.Replace is case-sensitive and replaces every occurrence.
                            string fromShortVersion = string.Format(ResourceStrings.GetString(12539), fromVersion.Major, fromVersion.Minor);
                            string toShortVersion = string.Format(ResourceStrings.GetString(12539), toVersion.Major, toVersion.Minor);
                            string updatedLine = line.Replace(fromShortVersion, toShortVersion);

                            string fromFullVersion = string.Format(ResourceStrings.GetString(12800), fromVersion.Major, fromVersion.Minor, fromVersion.Build, fromVersion.Revision);
                            string toFullVersion = string.Format(ResourceStrings.GetString(12800), toVersion.Major, toVersion.Minor, toVersion.Build, toVersion.Revision);
                            updatedLine = updatedLine.Replace(fromFullVersion, toFullVersion);

                            // Every line, including the last, is ended with Environment.NewLine,
                            // so the rewritten file gains a trailing line break and uses the
                            // platform's line endings whatever the original used.
                            newContent = newContent + updatedLine + Environment.NewLine;
                        }
                        else
                        {
                            newContent = newContent + line + Environment.NewLine;
                        }
                    }

                    // The original is moved, not copied, to a file named "api_" plus the current
                    // tick count in the same folder before the new text is written. An empty
                    // source file is still backed up and rewritten this way.
                    string folder = Path.GetDirectoryName(filePath);
                    string backupFilePath = Path.Combine(folder, "api_" + DateTime.Now.Ticks.ToString());
                    File.Move(filePath, backupFilePath);
                    File.WriteAllText(filePath, newContent);
                }
            }
        }

        private static Version? FindVersionInFiles(string filePath, string baseUrl, string marker)
        {
            int pos;
            int end;
            string result = string.Empty;
            Version? ver = null;
            string serverUrl = baseUrl.ToLower();

            if (File.Exists(filePath))
            {
                var lines = File.ReadAllLines(filePath);
                if (lines is not null)
                {
                    foreach (var line in lines)
                    {
                        if (line.ToLower().Contains(serverUrl))
                        {
                            pos = line.IndexOf(marker, 0);
                            if (pos >= 0)
                            {
                                end = line.IndexOf("\\", pos + 1);
                                if (end < 0)
                                {
                                    continue;
                                }
                                // The version text runs from just after the marker up to the next
                                // backslash; a marker with no backslash after it leaves end at -1,
                                // and that line is skipped.
                                result = line.Substring(pos + marker.Length, end - pos - marker.Length);
                                if (!string.IsNullOrEmpty(result))
                                {
                                    ver = Version.Parse(result);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return ver;
        }

        /// <summary>
        /// Sets the limitedSearchFeatureResults attribute of the first head element to baseUrl and
        /// saves the file. When the head has no such attribute, nothing is added and the file is
        /// not saved. First() throws if the document has no head element.
        /// </summary>
        public static void UpdateCustomerPortalIndexFile(string indexFile, string baseUrl)
        {
            HtmlDocument doc;
            HtmlNode? headNode = null;
            bool updated = false;

            doc = new HtmlDocument();
            doc.Load(indexFile);

            headNode = doc.DocumentNode.Descendants("head").First();

            if (headNode is not null)
            {
                HtmlAttribute limitedSearchFeatureResultsAttr = headNode.Attributes["limitedSearchFeatureResults"];

                if (limitedSearchFeatureResultsAttr is not null)
                {
                    limitedSearchFeatureResultsAttr.Value = baseUrl;
                    updated = true;
                }
            }

            if (updated)
            {
                doc.Save(indexFile);
            }
        }

        /// <summary>
        /// Adds baseUrl and apiBaseUrl entries derived from licenseServerUrl when they are absent.
        /// Keys already present are kept, even when they hold other values.
        /// </summary>
        public static void UpdateCustomerPortalAppSettings(string filename, string licenseServerUrl)
        {
            JObject jsonObject;
            bool updated;

            if (!File.Exists(filename))
            {
                throw new FileNotFoundException("File not found.", filename);
            }

            string baseUrl = licenseServerUrl.ToLower().Replace("customerportal/api/", string.Empty);
            string customerPortalBaseUrl = $"{baseUrl}customerportal/";
            string customerPortalApiBaseUrl = $"{baseUrl}customerportal/api/";

            jsonObject = JObject.Parse(File.ReadAllText(filename));

            updated = false;

            if (jsonObject["baseUrl"] is null)
            {
                jsonObject["baseUrl"] = new JValue(customerPortalBaseUrl);
                updated = true;
            }

            if (jsonObject["apiBaseUrl"] is null)
            {
                jsonObject["apiBaseUrl"] = new JValue(customerPortalApiBaseUrl);
                updated = true;
            }

            // The file is rewritten with indentation only when a key was added. Either way, a log
            // line made of the file name plus a resource message records the outcome.
            if (updated)
            {
                File.WriteAllText(filename, jsonObject.ToString(Formatting.Indented));
                ErrorLogger.Log(filename + ResourceStrings.GetString(7740));
                return;
            }

            ErrorLogger.Log(filename + ResourceStrings.GetString(6611));
        }

        /// <summary>
        /// Replaces every occurrence of onlinelicense, in any casing, with LicenseOnline; for
        /// example, C:\Keys\OnlineLicense\k.xml becomes C:\Keys\LicenseOnline\k.xml. Names without
        /// that text come back unchanged.
        /// </summary>
        private static string StripCaseInsensitiveSegment(string filename)
        {
            if (filename.IndexOf("onlinelicense", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                filename = Regex.Replace(filename, "onlinelicense", "LicenseOnline", RegexOptions.IgnoreCase);
            }
            return filename;
        }

        /// <summary>
        /// Copies file settings from web.config into the QlmLicenseGroupAppSettings section, and
        /// the serial keys path into a second section, creating either section when missing.
        /// Returns true only when at least one SetItem call reported a change and the file was
        /// written. Missing files, an exception or an earlier migration give false, with message
        /// saying why.
        /// </summary>
        public static bool MigrateWebConfigToAppSettings(string webConfigFile, string appSettingsFile, ref string message)
        {
            XmlDocument? doc = null;
            JObject? appSettings = null, appSettingsSection, optionsSection;
            XmlNode? appBlock, dataBankOptionsNode;
            bool dirty = false;

            const string SectionName = "QlmLicenseGroupAppSettings";

            if (!File.Exists(webConfigFile))
            {
                message = $"File not found: \"{webConfigFile}\"";
                return false;
            }

            if (!File.Exists(appSettingsFile))
            {
                message = $"File not found: \"{appSettingsFile}\"";
                return false;
            }

            try
            {
                doc = new XmlDocument();

                doc.Load(webConfigFile);

                appSettings = JObject.Parse(File.ReadAllText(appSettingsFile));

                if (appSettings[SectionName] is null)
                {
                    appSettings[SectionName] = new JObject();
                }

                appSettingsSection = (JObject)appSettings[SectionName];

                // A true "updated" flag marks a file as already migrated; a false or absent flag
                // lets migration run again.
                if (appSettingsSection["updated"] is not null)
                {
                    if (appSettingsSection["updated"].Value<bool>())
                    {
                        message = $"File \"{appSettingsFile}\" has already been updated.";
                        return false;
                    }
                }

                if (appSettings[ResourceStrings.GetString(5603)] is null)
                {
                    appSettings[ResourceStrings.GetString(5603)] = new JObject();
                }

                optionsSection = (JObject)appSettings[ResourceStrings.GetString(5603)];

                appBlock = doc.SelectSingleNode("/configuration/appSettings");

                if (appBlock is not null)
                {
                    string? value, name;
                    // Each name is looked up as a top-level configuration element with a file
                    // child, not inside appSettings (see GetChildNodeValue).
                    string[] items = { "fileLocations", "useWindowsRegistryForFileLocations", "useWowAppRoot", "distPath", "tempApp", "wowAppRoot" };

                    // This fixed parameter list is set whenever the appSettings block exists, and
                    // its SetItem result counts toward dirty like the others.
                    dirty |= JsonObjectUtils.SetItem(appSettingsSection, "GenerateActionLogReportParams", "E7D1488D,18F801C7,1CAAB9C9,3F27E6BE");

                    foreach (var item in items)
                    {
                        name = NormalizeFrameworkName(item);

                        value = GetChildNodeValue(appBlock, item);
                        if (!string.IsNullOrEmpty(value))
                        {
                            // useWowAppRoot is stored as a JSON boolean. A value that
                            // bool.TryParse rejects is skipped rather than stored as text, and
                            // empty values of any item are skipped.
                            if (string.Equals(item, "useWowAppRoot", StringComparison.OrdinalIgnoreCase))
                            {
                                if (bool.TryParse(value, out var bVal))
                                {
                                    dirty |= JsonObjectUtils.SetItem(appSettingsSection, name, bVal);
                                }
                            }
                            else
                            {
                                dirty |= JsonObjectUtils.SetItem(appSettingsSection, name, value);
                            }
                        }
                    }
                }

                dataBankOptionsNode = doc.SelectSingleNode("/configuration/DataBankOptions");
                if (dataBankOptionsNode is not null)
                {
                    var serialKeysPath = dataBankOptionsNode.SelectSingleNode("SerialKeysPath");
                    if (serialKeysPath is not null)
                    {
                        // The attribute name comes from a resource string. A missing attribute or
                        // an empty value leaves the serial keys path out.
                        XmlAttribute? serialKeysPathAttr = serialKeysPath.Attributes[ResourceStrings.GetString(60771)];
                        string? value = serialKeysPathAttr is null ? null : serialKeysPathAttr.Value;
                        if (!string.IsNullOrEmpty(value))
                        {
                            value = StripCaseInsensitiveSegment(value);
                            dirty |= JsonObjectUtils.SetItem(optionsSection, "serialKeysPath", value);
                        }
                    }
                }

                // The updated flag is set only in the same write that stores migrated values, so a
                // run that changed nothing can be retried later.
                if (dirty)
                {
                    appSettingsSection["updated"] = new JValue(true);
                    File.WriteAllText(appSettingsFile, appSettings.ToString(Formatting.Indented));
                    message = $"{ResourceStrings.GetString(60692)}{webConfigFile}{ResourceStrings.GetString(60731)}{appSettingsFile}{ResourceStrings.GetString(60551)}";
                }
                else
                {
                    // No change means SetItem counted nothing for either section; this is reported
                    // as an invalid web.config and the method returns false.
                    message = "Invalid web.config file.";
                }
            }
            catch (Exception ex)
            {
                message = $"Exception; {ex.Message}";
                return false;
            }

            return dirty;
        }

        /// <summary>
        /// The XPath is absolute, so node only supplies the owning document. The query reads
        /// /configuration/{section}/file wherever node sits, returning the inner text of the first
        /// match, or null when there is none.
        /// </summary>
        private static string? GetChildNodeValue(XmlNode node, string section)
        {
            var sectionNode = node.SelectSingleNode($"/configuration/{section}/file");
            if (sectionNode is null)
            {
                return null;
            }

            return sectionNode.InnerText;
        }

        /// <summary>
        /// Maps a config item name to the spelling stored in JSON by matching it case-insensitively
        /// against resource strings. The first two matches return a different resource string. The
        /// rest return the matched resource string itself, so only casing can change. Unmatched
        /// names pass through as given.
        /// </summary>
        private static string NormalizeFrameworkName(string name)
        {
            if (string.Equals(name, ResourceStrings.GetString(60267), StringComparison.OrdinalIgnoreCase))
            {
                return ResourceStrings.GetString(65171);
            }

            if (string.Equals(name, ResourceStrings.GetString(64669), StringComparison.OrdinalIgnoreCase))
            {
                return ResourceStrings.GetString(63788);
            }

            if (string.Equals(name, ResourceStrings.GetString(64695), StringComparison.OrdinalIgnoreCase))
            {
                return ResourceStrings.GetString(64695);
            }

            if (string.Equals(name, ResourceStrings.GetString(64581), StringComparison.OrdinalIgnoreCase))
            {
                return ResourceStrings.GetString(64581);
            }

            if (string.Equals(name, ResourceStrings.GetString(64627), StringComparison.OrdinalIgnoreCase))
            {
                return ResourceStrings.GetString(64627);
            }

            if (string.Equals(name, ResourceStrings.GetString(65410), StringComparison.OrdinalIgnoreCase))
            {
                return ResourceStrings.GetString(65410);
            }

            return name;
        }
    }
}
