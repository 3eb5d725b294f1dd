/*
 * Upgrades on-disk configuration for a license server install and its customer portal. Plain-text
 * settings files are rewritten so that lines under an old install folder point at a new version,
 * or scanned to read the version back out of such a line. The portal's index page and JSON
 * settings get their stylesheet link and service endpoints filled in. Legacy web.config
 * appSettings and SMTP cache values are copied into an appsettings JSON document. Each updater
 * writes only when it has changed something, and reports the outcome through its return value, a
 * message or marker files.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using HtmlAgilityPack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QLM_Common;
using QlmServerUtils;

namespace PelreBex
{
    public partial class IsSetupUpgrade
    {
        static void ApplyVersionToFile(string appSettingsFile, Version oldLicenseServerVersion,
            string oldLicenseServerFolderName, string newLicenseServerVersionText)
        {
            string pathToLicenseServer = null;
            string oldPath = oldLicenseServerFolderName.ToLower();
            // The new version text must parse as a Version; otherwise this throws before the file
            // is touched.
            Version newLicenseServerVersion = new Version(newLicenseServerVersionText);
            if (File.Exists(appSettingsFile))
            {
                string[] lines = File.ReadAllLines(appSettingsFile);
                string fixedText = string.Empty;
                if (lines != null)
                {
                    foreach (string line in lines)
                    {
                        if (line.ToLower().StartsWith(oldPath))
                        {
                            pathToLicenseServer = $@"{line.Replace($@"\{oldLicenseServerVersion.Major}.{oldLicenseServerVersion.Minor}.", $@"\{newLicenseServerVersion.Major}.{newLicenseServerVersion.Minor}.")}";
                            pathToLicenseServer = pathToLicenseServer.Replace($@"{oldLicenseServerVersion.Major}.{oldLicenseServerVersion.Minor}.{oldLicenseServerVersion.Build}.{oldLicenseServerVersion.Revision}", $@"{newLicenseServerVersion.Major}.{newLicenseServerVersion.Minor}.{newLicenseServerVersion.Build}.{newLicenseServerVersion.Revision}");
                            fixedText += $@"{pathToLicenseServer}{Environment.NewLine}";
                        }
                        else
                        {
                            fixedText += $@"{line}{Environment.NewLine}";
                        }
                    }
                    // The original is moved to "backup.<ticks>" in the same folder before the new
                    // text is written, so a failed write still leaves the old content on disk.
                    string appSettingsBackupFilename = Path.Combine(Path.GetDirectoryName(appSettingsFile), @"backup." + DateTime.Now.Ticks.ToString());
                    File.Move(appSettingsFile, appSettingsBackupFilename);
                    // An empty file gives an empty lines array, which is rewritten as an empty
                    // file after the backup.
                    File.WriteAllText(appSettingsFile, fixedText);
                }
            }
        }

        static Version FindVersionInFile(string appSettingsFile, string path, string marker)
        {
            int pathPos1, pathPos2;
            Version version = null;
            string oldPath = path.ToLower();
            if (File.Exists(appSettingsFile))
            {
                string[] lines = File.ReadAllLines(appSettingsFile);
                if (lines != null)
                {
                    foreach (string line in lines)
                    {
                        if (line.ToLower().StartsWith(oldPath))
                        {
                            pathPos1 = line.IndexOf(marker, 0);
                            if (pathPos1 == -1)
                            {
                                continue;
                            }
                            // The search starts one character past the marker's start, so the
                            // marker should not contain a backslash after its first character, and
                            // the version must be followed by a backslash on that line.
                            pathPos2 = line.IndexOf(@"\", pathPos1 + 1);
                            string pathVersion = line.Substring(pathPos1 + marker.Length, pathPos2 - pathPos1 - marker.Length);
                            if (!string.IsNullOrEmpty(pathVersion))
                            {
                                // Non-numeric text between marker and backslash makes the Version
                                // constructor throw.
                                version = new Version(pathVersion);
                                break;
                            }
                        }
                    }
                }
            }
            return version;
        }

        /// <summary>
        /// Points the first text/css link's href at the given URL and saves the page only when that
        /// attribute existed.
        /// </summary>
        public static void UpdateCustomerPortalIndexFile(string indexFile, string baseUrl)
        {
            bool changed = false;
            HtmlDocument doc;
            doc = new HtmlDocument();

            doc.Load(indexFile);
            // First() throws when the node set is empty, so the page is expected to contain at
            // least one such link.
            HtmlNode stylesheetNode = doc.DocumentNode.SelectNodes("//link[@type='text/css']").First();
            if (stylesheetNode != null)
            {
                HtmlAttribute attr = stylesheetNode.Attributes["href"];
                if (attr != null)
                {
                    attr.Value = baseUrl;
                    changed = true;
                }
            }
            if (changed)
            {
                doc.Save(indexFile);
            }
        }

        /// <summary>
        /// Adds ApiAccess and ApplicationKey entries derived from the license server URL, but only
        /// when they are missing; existing values are kept.
        /// </summary>
        public static void UpdateCustomerPortalAppSettings(string filename, string licenseServerUrl)
        {
            bool changed = false;
            if (!File.Exists(filename))
            {
                throw new FileNotFoundException("The file parameter is required for the UpdateAppSettingsAllowApiAcces method", filename);
            }
            // The whole URL is lowercased before the admin segment is swapped. For example, a path
            // ending "/LicenseServerAdmin/" becomes "/licenseserver/", and ApiAccess then ends
            // "/licenseserver/LicenseServerAdminService.asmx". The URL is expected to end with a
            // slash, because the file names are appended directly.
            string servicePath = licenseServerUrl.ToLower().Replace("/licenseserveradmin", "/licenseserver");
            string serviceUrl = servicePath + "LicenseServerAdminService.asmx";
            string applicationKey = servicePath + "queryresult.aspx";

            JObject root = JObject.Parse(File.ReadAllText(filename));
            if (root[$@"ApiAccess"] == null)
            {
                root["ApiAccess"] = serviceUrl;
                changed = true;
            }
            if (root[$@"ApplicationKey"] == null)
            {
                root["ApplicationKey"] = applicationKey;
                changed = true;
            }
            if (changed)
            {
                File.WriteAllText(filename, root.ToString(Newtonsoft.Json.Formatting.Indented));
                // A file name with a ".touch" or ".nochange" suffix is passed to the touch helper,
                // which records whether this run wrote the settings.
                UtilsServer.FileTouch(filename + ".touch");
            }
            else
            {
                UtilsServer.FileTouch(filename + ".nochange");
            }
        }

        static string ReplaceSubstringIgnoreCase(string a)
        {
            if (a.IndexOf(@"0", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                a = Regex.Replace(a, @"0", @"0", RegexOptions.IgnoreCase);
            }
            return a;
        }

        /// <summary>
        /// Copies selected web.config settings into the app settings JSON. It returns true only
        /// when something changed and the file was rewritten. Missing files or any exception give
        /// false, with the reason in message.
        /// </summary>
        public static bool MigrateWebConfigToAppSettings(string webConfigFile, string appSettingsFile, ref string message)
        {
            if (!File.Exists(webConfigFile))
            {
                message = $@"The web config file parameter {webConfigFile} is required for the method";
                return false;
            }
            if (!File.Exists(appSettingsFile))
            {
                message = $@"The app settings file parameter {appSettingsFile} is required for the method";
                return false;
            }
            bool changed = false;
            try
            {                
                // Load web config
                XmlDocument wc = new XmlDocument();
                wc.Load(webConfigFile);
                // Load app setting
                JObject appSettings = JObject.Parse(File.ReadAllText(appSettingsFile));

                if (appSettings[@"RecordsNotChanged"] == null)
                {
                    appSettings["RecordsNotChanged"] = new JObject();
                }
                // The ApiAccess flag in RecordsNotChanged acts as a guard. Once a migration has
                // written the file, that flag is true, so a later call returns false here without
                // reading web.config again.
                JObject recordNotChanged = (JObject)appSettings[@"RecordsNotChanged"];
                if (recordNotChanged[@"ApiAccess"] != null)
                {
                    if (recordNotChanged[@"ApiAccess"].Value<bool>())
                    {
                        message = $@"The app settings file {appSettingsFile} indicates that API access is disabled, and the LicenseServer has not been configured - this means that the license server upgrade ignored the web.config file, and the version file has not been upgraded so that this upgrade process will iterate.";
                        return false;
                    }
                }
                if (appSettings[@"Identity"] == null)
                {
                    appSettings["Identity"] = new JObject();
                }
                JObject identity = (JObject)appSettings[@"Identity"];
                
                // Add web.config settings to appSetting.json
                XmlNode root = wc.SelectSingleNode(@"/configuration");
                if (root != null)
                {
                    string[] filters = new string[]
                    {
                        @"application.cloud.licenseserverurl",
                        @"application.cloud.applicationkey",
                        @"application.support.email",
                        @"application.support.sendgridapikey",
                        @"application.license.islicensed",
                        @"application.license.clientid"
                    };
                    // Every SetPropertyValue result is OR-ed into changed, so one real update is
                    // enough to trigger the final write.
                    changed |= AspHelper.SetPropertyValue(recordNotChanged, @"DomainStyle", @"None");
                    foreach (string filter in filters)
                    {
                        // Filters with no value or an empty value in web.config are skipped,
                        // leaving any existing JSON entry untouched.
                        string value = GetChildNodeText(root, filter);
                        if (!string.IsNullOrEmpty(value))
                        {
                            bool valueBool = false;
                            string newKey = CopyWebConfigToAppSettingsFileKeyName(filter);
                            // For this key the value is stored only if it parses as a bool; other
                            // text is dropped without an error.
                            if (filter.Contains(@"application.support.email"))
                            {
                                if (bool.TryParse(value, out valueBool))
                                {
                                    changed |= AspHelper.SetPropertyValue(recordNotChanged, newKey, valueBool);
                                }
                            }
                            else
                            {
                                changed |= AspHelper.SetPropertyValue(recordNotChanged, newKey, value);
                            }

                        }
                    }
                }

                // check for caching            
                XmlNode smtp = wc.SelectSingleNode(@"system.net/mailSettings/smtp");
                if (smtp != null)
                {
                    XmlNode cache = smtp.SelectSingleNode(@"cache");
                    string cacheLocation = null;
                    if (cache != null)
                    {
                        XmlAttribute cacheLocationAttr = cache.Attributes[@"location"];
                        cacheLocation = cacheLocationAttr == null ? null : cacheLocationAttr.Value;
                        if (!string.IsNullOrEmpty(cacheLocation))
                        {
                            // The cache location is converted by the path helper before it is
                            // stored under Identity.
                            cacheLocation = CopyWebConfigToAppSettingsFileWindowsPath(cacheLocation);
                            changed |= AspHelper.SetPropertyValue(identity, @"SmtpCache", cacheLocation);
                        }
                    }
                }
                // If changed, write the output file.
                if (changed)
                {
                    // Setting the guard flag here, before serializing, is what makes a second run
                    // stop at the earlier check.
                    recordNotChanged[@"ApiAccess"] = true;
                    File.WriteAllText(appSettingsFile, JsonConvert.SerializeObject(appSettings, Newtonsoft.Json.Formatting.Indented));
                    message = $@"The web config file {webConfigFile} was migrated to {appSettingsFile}";
                }
                else
                {
                    message = @"The web config and app settings did not require migration";
                }                
            }
            catch (Exception err)
            {
                // Nothing is written when an exception is thrown before the write, so the JSON
                // file keeps its previous content.
                message = $@"Error attempting to migrate - {QlmException.FormatExceptionMessage(err)}";
                return false;
            }
            return changed;
        }

        /// <summary>
        /// Looks up the value attribute of appSettings/add under the given node, matching the key
        /// exactly, since XPath comparison is case-sensitive. It returns null when absent.
        /// </summary>
        static string GetChildNodeText(XmlNode parent,
            string key)
        {
            // The key is inserted into the XPath inside single quotes, so a key containing a quote
            // would break the expression; the callers pass fixed lowercase names.
            XmlNode node = parent.SelectSingleNode(@"appSettings/add[@key='" + key + @"']/@value");
            return node == null ? null : node.InnerText;
        }

        /// <summary>
        /// Maps platform descriptions to short platform names by case-sensitive substring tests and
        /// returns unrecognised text unchanged.
        /// </summary>
        static string NormalizePlatformName(string platform)
        {
            if (platform.Contains(@"Any CPU"))
            {
                return @"AnyCPU";
            }
            if (platform.Contains(@"Itanium"))
            {
                return @"IA64";
            }
            if (platform.Contains(@"x86"))
            {
                return @"x86";
            }
            if (platform.Contains(@"x64"))
            {
                return @"x64";
            }
            // ARM64 is tested before ARM because "ARM" is a substring of "ARM64"; swapping them
            // would turn "ARM64" into "ARM".
            if (platform.Contains(@"ARM64"))
            {
                return @"ARM64";
            }
            if (platform.Contains(@"ARM"))
            {
                return @"ARM";
            }
            return platform;
        }
    }
}
