/*
 * Upgrades installation and configuration files by editing them in place. It can rewrite version
 * text on matching lines of a text file (keeping a timestamped backup), read a version back out of
 * such a line, point the first script tag of an HTML page at a new URL, fill missing URL keys in a
 * JSON settings file, and copy selected web.config values into an appsettings JSON file. The
 * methods share no state; each one loads its file, edits it in memory and writes it back only when
 * its own conditions hold. The migration method sets an IsCustomized flag after writing, so a
 * later run returns early and leaves the file alone.
 */
using HtmlAgilityPack;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace IsUtils
{
    public partial class IsSetupUpgrade
    {
        private static void UpdateVersionLines(string chm, Version fromVersion, string HashLine, string VersionLine) {
            string HashFrom;
            string HashTo;
            string HashLine1;
            string HashLine2;
            string targetFile = HashLine.ToLower();
            Version toVersion = new Version(VersionLine);

            if (File.Exists(chm)) {
                // Each output line gets Environment.NewLine appended, so the rewritten file always
                // ends with a newline and uses the platform line ending, whatever the original
                // used.
                string[] lines = File.ReadAllLines(chm);
                string newChm = string.Empty;
                if(lines != null)
                {
                    foreach (string line in lines)
                    {
                        if(line.ToLower().Equals(targetFile))
                        {
                            HashFrom = string.Format(ResourceStrings.GetMessage(59395), fromVersion.Major, fromVersion.Minor);
                            HashTo = string.Format(ResourceStrings.GetMessage(59395), toVersion.Major, toVersion.Minor);
                            string updatedLine = line.Replace(HashFrom, HashTo);

                            HashLine1 = string.Format(ResourceStrings.GetMessage(40148), fromVersion.Major, fromVersion.Minor, fromVersion.Build, fromVersion.Revision);
                            HashLine2 = string.Format(ResourceStrings.GetMessage(40148), toVersion.Major, toVersion.Minor, toVersion.Build, toVersion.Revision);
                            updatedLine = updatedLine.Replace(HashLine1, HashLine2);

                            newChm = newChm + updatedLine + Environment.NewLine;
                        }
                        else
                        {
                            newChm = newChm + line + Environment.NewLine;
                        }
                    }

                    //Keep a copy of the original file
                    string backupFile = Path.Combine(Path.GetDirectoryName(chm), string.Concat(ResourceStrings.GetMessage(40178), DateTime.Now.Ticks.ToString()));
                    File.Copy(chm, backupFile);

                    //Record update to chm
                    File.WriteAllText(chm, newChm);
                }
            }   
        }
       
        /// <summary>
        /// Returns the version found on the first line that matches targetLookup (ignoring case)
        /// and contains searchToken. The version text runs from just after the token to the next
        /// delimiter. For example, with a token of length 2 found at index 5 and the delimiter at
        /// 12, the substring starts at 7 with length 5. Returns null when the file is missing or no
        /// line yields text.
        /// </summary>
        private static Version ReadVersionFromLines(string chm, string targetLookup, string searchToken) {
            Version returnValue = null;
            int index;
            int offset;
            
            string targetFile = targetLookup.ToLower();
            string toVersion=string.Empty;

            if (File.Exists(chm)) {
                string[] lines = File.ReadAllLines(chm);
                if(lines != null)
                {
                    foreach (string line in lines)
                    {
                        if(line.ToLower().Equals(targetFile))
                        {
                            index = line.IndexOf(searchToken, 0);
                            if (index == -1)
                            {
                                continue;
                            }

                            // When the delimiter is absent, offset is -1, the computed length is
                            // negative, and Substring throws.
                            offset = line.IndexOf(ResourceStrings.GetMessage(40608), index + 1);
                            toVersion = line.Substring(index + searchToken.Length, offset - index - searchToken.Length);

                            // If the token is followed directly by the delimiter, the text is
                            // empty, this line is skipped and the search goes on. Text that is not
                            // a valid version makes the Version constructor throw.
                            if(!string.IsNullOrEmpty(toVersion))
                            {
                                returnValue = new Version(toVersion);
                                break;
                            }
                        }
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Only the first script element in document order is used. The file is saved only when
        /// that element has a src attribute, so a page without one stays unchanged on disk.
        /// </summary>
        public static void UpdateCustomerPortalIndexFile(string indexFile, string baseUrl)
        {
            HtmlDocument indexPage;
            HtmlNode bodyNode;
            bool updated=false;

            indexPage = new HtmlDocument();
            indexPage.Load(indexFile);
            bodyNode = indexPage.DocumentNode
                    .Descendants("script")
                    .FirstOrDefault();

            if(bodyNode != null)
            {
                HtmlAttribute srcAttr = bodyNode.Attributes["src"];
                if(srcAttr != null)
                {
                    srcAttr.Value = baseUrl;
                    updated=true;
                }
            }
            if(updated) {
                indexPage.Save(indexFile);
            }
        }

        /// <summary>
        /// Adds the two URLs only when their keys are absent, so existing values are never
        /// overwritten.
        /// </summary>
        public static void UpdateCustomerPortalAppSettings(string filename, string licenseServerUrl)
        {
            if(!File.Exists(filename)) {
                throw new FileNotFoundException(ResourceStrings.GetMessage(39001), filename);
            }

            string baseAddress = licenseServerUrl.ToLower().Replace("http:\\/\\/", "https:\\/\\/");
            string customersUrl = string.Concat(baseAddress, "/Customers");
            string customerPortalUrl = string.Concat(baseAddress, "/CustomerPortal");

            JObject appSettingsJson = JObject.Parse(File.ReadAllText(filename));
           
            bool updated = false;
            
            // Keys containing dots or colons are taken as literal top-level property names, not as
            // paths into nested objects.
            if(appSettingsJson["IDPServer.authority"] == null)
            {
                //Set url
                appSettingsJson["IDPServer.authority"] = JToken.FromObject(customersUrl);
                updated=true;
            }

            if(appSettingsJson["MqttSettings:BaseUrl"] == null)
            {
                //Set url
                appSettingsJson["MqttSettings:BaseUrl"] = JToken.FromObject(customerPortalUrl);
                updated=true;
            }

            if(updated){
                //Save the modified Json file
                File.WriteAllText(filename, appSettingsJson.ToString(Newtonsoft.Json.Formatting.Indented));

                // The trace message reports the outcome by adding a suffix to the file name; no
                // such file is created.
                Trace.WriteLine(string.Concat(filename, ".modified.json"));
            } else {
                Trace.WriteLine(string.Concat(filename, ".No.modified.json"));
            }      
        }

        private static string ReplaceCaseInsensitive(string url)
        {
            if(url.IndexOf("://", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                url = Regex.Replace(url, "://", "/", RegexOptions.IgnoreCase);
            }
            return url;
        }

        /// <summary>
        /// Returns true only when a value changed and the JSON file was written. The message is set
        /// on every path to explain the result. Missing files, malformed XML or JSON, and failed
        /// casts or conversions all end in false, with the failures caught below.
        /// </summary>
        public static bool MigrateWebConfigToAppSettings(string webConfigFile, string appSettingsFile, ref string message)
        {
            bool updated = false;

            if(!File.Exists(webConfigFile)) {
                message = string.Concat("Specified webConfigFile parameter is invalid path(", webConfigFile, "), file does not exist.");
                return false;
            }
            if(!File.Exists(appSettingsFile)) {
                message = string.Concat("Specified appSettingsFile parameter's file (", appSettingsFile, "), file does not exist.");
                return false;
            }

            try {
                //Load the web.config XML file
                XmlDocument webConfigXml = new XmlDocument();
                webConfigXml.Load(webConfigFile);

                //Load the appsettings.json file into a JObject
                JObject appSettingsJson = JObject.Parse(File.ReadAllText(appSettingsFile));

                // Creating the section first keeps the cast below from receiving null. If the
                // section is not an object, the cast throws and the catch block handles it.
                if(appSettingsJson["applicationSettings"] == null)
                {
                    appSettingsJson["applicationSettings"] = new JObject();
                }
                JObject applicationSettings = (JObject)appSettingsJson["applicationSettings"];

                //Skip customizations if already customized
                if(applicationSettings["IsCustomized"] != null)
                {
                    // Value<bool> throws on a value that is not boolean, which ends in the catch
                    // block.
                    if(applicationSettings["IsCustomized"].Value<bool>())
                    {
                        message = string.Concat("Migration skipped - IsCustomized:true - File:", appSettingsFile, ResourceStrings.GetMessage(45090));
                        return false;
                    }
                }

                if(appSettingsJson["brandingSettings"] == null)
                {
                    appSettingsJson["brandingSettings"] = new JObject();
                }
                JObject brandingSettings = (JObject)appSettingsJson["brandingSettings"];

                //a. Add AppSettings
                var appSettingsAdded = webConfigXml.SelectSingleNode("connectionStrings/add[@name='AppSettings']");
                string connectionStringAdded=string.Empty;
                bool boolValue = false;
                if (appSettingsAdded != null)
                {
                    string[] keyArray = new
                    string[] { "LogDirectory",
                                "UploadDirectory",
                                "DownloadFileExpiry",
                                "LogLevel",
                                "datasource",
                                "database" };
                    // EnableLogging is set as soon as the AppSettings element exists, before any
                    // key is read, and can by itself count as a change.
                    updated |= JsonPropertyAdder.SetIfDifferentAndNotEmpty(applicationSettings, "EnableLogging", "true");
                    foreach (var key in keyArray)
                    {
                        connectionStringAdded = GetNodeValue(appSettingsAdded, key);
                        if (!string.IsNullOrEmpty(connectionStringAdded))
                        {
                            // Maps each web.config key to its JSON property name.
                            string propertyName = MapLegacyValue(key);
                            if (key == "DownloadFileExpiry")
                            {
                                // Only text that bool.TryParse accepts (true or false in any
                                // letter case) is carried over; anything else for this key is
                                // skipped.
                                if (bool.TryParse(connectionStringAdded, out boolValue))
                                {
                                    updated |= JsonIntPropertyAdder.SetIfDifferent(applicationSettings, propertyName, boolValue);
                                }
                            }
                            else
                            {
                                updated |= JsonPropertyAdder.SetIfDifferentAndNotEmpty(applicationSettings, propertyName, connectionStringAdded);
                            }
                        }
                    }
                }

                var settingsSection = webConfigXml.SelectSingleNode(ResourceStrings.GetMessage(48991));
                if (settingsSection != null)
                {
                    var appendixAdded = settingsSection.SelectSingleNode("appSettings/add[@key='Qlm-Migration-PreviousLogDirectory']");

                    if (appendixAdded != null)
                    {
                        XmlAttribute valueAttribute = appendixAdded.Attributes["value"];
                        var valueAdded = valueAttribute == null ? null : valueAttribute.Value;
                        if(!string.IsNullOrEmpty(valueAdded)){
                            valueAdded = ReplaceCaseInsensitive(valueAdded);
                            updated |= JsonPropertyAdder.SetIfDifferentAndNotEmpty(brandingSettings, "customTopBarLinksHighlightColor", valueAdded);
                        }
                    }
                }

                //Check if anything to write and write if required
                if (updated)
                {
                    //Set the IsCustomized flag to indicate customization
                    appSettingsJson["applicationSettings"]["IsCustomized"] = JToken.FromObject(true);

                    // The whole document is reserialized with indentation, so the original
                    // formatting is not kept.
                    File.WriteAllText(appSettingsFile, appSettingsJson.ToString(Newtonsoft.Json.Formatting.Indented));

                    //Record event
                    message = $"Successfully migrated web.config at {webConfigFile} to {appSettingsFile} Kindly delete old file(s) and specify env variable(s) update.";
                } else {
                    //Record event
                    message = "Skipped customizations.";
                }
            }
            catch (Exception ex) {
                message = string.Concat("Migration failed with exception: ", ex.Message);
                return false;
            }
            return updated;
        }

        /// <summary>
        /// Returns the element's inner text rather than any value attribute, or null when no such
        /// element exists. An add element carrying only attributes yields an empty string, which
        /// the caller skips.
        /// </summary>
        private static string GetNodeValue(XmlNode root, string appendix)
        {
            var node = root.SelectSingleNode(string.Concat("appSettings/add[@key='", appendix, "']"));
            return node == null ? null : node.InnerText;
        }
        
        /// <summary>
        /// Uses ordinal, case-sensitive equality against resource strings. Two entries map to a
        /// different name, four map to themselves, and any other value is returned unchanged.
        /// </summary>
        private static string MapLegacyValue(string value)
        {
            if (value == ResourceStrings.GetMessage(41827))
            {
                return ResourceStrings.GetMessage(43542);
            }
            if (value == ResourceStrings.GetMessage(41870))
            {
                return ResourceStrings.GetMessage(43588);
            }
            if (value == ResourceStrings.GetMessage(41873))
            {
                return ResourceStrings.GetMessage(41873);
            }
            if (value == ResourceStrings.GetMessage(41903))
            {
                return ResourceStrings.GetMessage(41903);
            }
            if (value == ResourceStrings.GetMessage(41951))
            {
                return ResourceStrings.GetMessage(41951);
            }
            if (value == ResourceStrings.GetMessage(44036))
            {
                return ResourceStrings.GetMessage(44036);
            }
            return value;
        }
    }
}
