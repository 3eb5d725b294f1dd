/*
 * Applies upgrade changes to an installed web server's files. It rewrites a version string on
 * matching web.config lines after backing the file up, and reads a version back out of web.config.
 * It also points the first script element of a portal index page at a base URL and adds two
 * missing URL settings to a portal JSON settings file. Finally, it moves a fixed set of
 * appSettings keys and the first connection string from web.config into a JSON settings file, and
 * a "Migrated" flag under "MigratedSettings" blocks a second migration. Each file is read whole,
 * changed in memory and written back in one call.
 */
using HtmlAgilityPack;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace IsUtils
{
    /// <summary>
    /// Custom SetupFramework actions related to upgrading an InstallSite web server installation.
    /// </summary>
    public partial class IsSetupUpgrade
    {
        // Updates the DevExpress version setting in an existing web.config from the current DevExpress version to the latest DevExpress version
        private static void UpdateDevExpressVersionInWebConfig(string webConfigFile, Version currentDxVersion, string _devExpressIdentifier3, string latestDevExpressVersion)
        {
            string new_short_version = null, new_setting = null, current_full_version = null, new_full_version = null;

            // The key is lowercased here and each line is lowercased before the test, so matching
            // lines are found regardless of case; the version replacements below are
            // case-sensitive, though.
            string key = _devExpressIdentifier3.ToLower();
            // Parsed before the file check, so a malformed version string throws even when the
            // web.config does not exist.
            Version new_value = Version.Parse(latestDevExpressVersion);

            // A missing file is not an error: the method returns without backing up or writing
            // anything.
            if (File.Exists(webConfigFile))
            {
                // Read web.config file.
                string[] configlines = File.ReadAllLines(webConfigFile);
                // The whole file is rebuilt here, and every line, the last included, gets
                // Environment.NewLine appended, so the rewritten file always ends with a line
                // break.
                string configcontents = string.Empty;
                if (configlines != null)
                {
                    foreach (string configline in configlines)
                    {
                        if (configline.ToLower().Contains(key))
                        {
                            // Current and new short forms come from the same format resource using
                            // only Major and Minor, so only text exactly equal to the current form
                            // is swapped; a matching line without it keeps that part unchanged.
                            string current_short_version = string.Format(StringTable.GetResourceString(167086), currentDxVersion.Major, currentDxVersion.Minor);
                            new_short_version = string.Format(StringTable.GetResourceString(167086), new_value.Major, new_value.Minor);
                            new_setting = configline.Replace(current_short_version, new_short_version);

                            // The four-part form is replaced on the line already updated for the
                            // short form, so both spellings of the version can be moved on the
                            // same line.
                            current_full_version = string.Format(StringTable.GetResourceString(167042), currentDxVersion.Major, currentDxVersion.Minor, currentDxVersion.Build, currentDxVersion.Revision);
                            new_full_version = string.Format(StringTable.GetResourceString(167042), new_value.Major, new_value.Minor, new_value.Build, new_value.Revision);
                            new_setting = new_setting.Replace(current_full_version, new_full_version);

                            // Update web.config
                            configcontents = configcontents + new_setting + Environment.NewLine;
                        }
                        else
                        {
                            // Lines that do not contain the key are copied unchanged.
                            configcontents = configcontents + configline + Environment.NewLine;
                        }
                    }

                    // Back up the existing file.
                    string backupFile = Path.Combine(Path.GetDirectoryName(webConfigFile), StringTable.GetResourceString(176937) + DateTime.Now.Ticks.ToString());
                    // The backup name ends in the current tick count, so repeated runs create
                    // separate backups. The copy happens before the write, so if it throws the
                    // original file is left as it was. A backup and rewrite happen even when no
                    // line matched.
                    File.Copy(webConfigFile, backupFile);

                    // Replace the file.
                    File.WriteAllText(webConfigFile, configcontents);
                }
            }
        }

        /// <summary>
        /// Returns the version found on the first line that contains the first identifier (any
        /// case) and has text between the second identifier and the next double quote; returns null
        /// if the file is missing or no such line yields text.
        /// </summary>
        private static Version FindDevExpressVersion(string webConfigFile, string _devExpressIdentifier1, string _devExpressIdentifier2)
        {
            int lindex = -1;
            int eqindex = -1;
            string new_version;
            Version current_version = null;

            string key = _devExpressIdentifier1.ToLower();
            if (File.Exists(webConfigFile))
            {
                // Read web.config file.
                string[] configlines = File.ReadAllLines(webConfigFile);

                if (configlines != null)
                {
                    foreach (string configline in configlines)
                    {
                        if (configline.ToLower().Contains(key))
                        {
                            // Unlike the key test, this search is case-sensitive, so the second
                            // identifier must appear with exactly this casing.
                            lindex = configline.IndexOf(_devExpressIdentifier2);

                            if (lindex != -1)
                            {
                                eqindex = configline.IndexOf("\"", lindex + 1);
                                // The version is the text between the end of the identifier and
                                // the quote. For example, identifier length 3 at index 10 and a
                                // quote at index 20 give start 13 and length 7. If no quote
                                // follows, the computed length is negative and Substring throws.
                                new_version = configline.Substring(lindex + _devExpressIdentifier2.Length, eqindex - lindex - _devExpressIdentifier2.Length);

                                // An empty value does not end the search; later lines are still
                                // tried. Non-version text makes Version.Parse throw, and nothing
                                // here catches it.
                                if (!String.IsNullOrEmpty(new_version))
                                {
                                    current_version = Version.Parse(new_version);
                                    // Stops at the first parsed version, so later matching lines
                                    // are ignored.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return current_version;
        }

        /// <summary>
        /// Sets the given base URL on the first matching node of the customer portal index file
        /// and saves the file if it was updated.
        /// </summary>
        /// <param name="indexFile">The customerportal/index.html file to be updated.</param>
        public static void UpdateCustomerPortalIndexFile(string indexFile, string baseUrl)
        {
            HtmlDocument doc;
            HtmlNode node;

            bool updated = false;

            doc = new HtmlDocument();
            doc.Load(indexFile);

            // HtmlAgilityPack returns null rather than an empty collection when no element
            // matches, hence the null-conditional. Only the first script element in document order
            // is examined.
            node = doc.DocumentNode.SelectNodes("//script")?.FirstOrDefault();

            if (node != null)
            {
                // Only an existing attribute is changed; if the first script element lacks it,
                // nothing is added and the file is not saved.
                HtmlAttribute attribute = node.Attributes[StringTable.GetResourceString(176321)];
                if (attribute != null)
                {
                    attribute.Value = baseUrl;

                    updated = true;
                }
            }

            if (updated)
            {
                doc.Save(indexFile);
            }
        }

        /// <summary>
        /// Updates the given customer portal appsettings file adding the license server url settings that are missing.
        /// If any updates are made, the file is resaved.
        /// </summary>
        /// <param name="filename">The fully qualilfied path/filename to the appsettings file to be updated.</param>
        public static void UpdateCustomerPortalAppSettings(string filename, string licenseServerUrl)
        {
            JObject jsonSettingsObject;
            bool isUpdated = false;

            if (!File.Exists(filename))
            {
                throw new FileNotFoundException("Cannot update/save customerportal appsettings file which does not exist.", filename);
            }

            // The URL is lowercased before the substitution, so the replacement matches whatever
            // the input's case was, and both derived settings are entirely lowercase.
            string licenseServerUrlNew = licenseServerUrl.ToLower().Replace(StringTable.GetResourceString(178173), StringTable.GetResourceString(178140));
            string licenseServerUrlCreatePortalIssue = licenseServerUrlNew + StringTable.GetResourceString(178091);
            string licenseServerUrlCreatePortalIssue2 = licenseServerUrlNew + StringTable.GetResourceString(178368);

            // Create the json object from the json file items.
            jsonSettingsObject = JObject.Parse(File.ReadAllText(filename));

            // Add the first url setting if it does not exist.
            if (jsonSettingsObject[StringTable.GetResourceString(180064)] == null)
            {
                // Existing settings are never overwritten. A key present with an explicit JSON
                // null is a JValue, not a C# null, so it also counts as present.
                jsonSettingsObject[StringTable.GetResourceString(180064)] = JToken.FromObject(licenseServerUrlCreatePortalIssue);
                isUpdated = true;
            }

            // Add the second url setting if it does not exist.
            if (jsonSettingsObject[StringTable.GetResourceString(180009)] == null)
            {
                jsonSettingsObject[StringTable.GetResourceString(180009)] = JToken.FromObject(licenseServerUrlCreatePortalIssue2);
                isUpdated = true;
            }

            // If anything was updated/included.
            if (isUpdated)
            {
                // Write the updated json settings file.
                File.WriteAllText(filename, jsonSettingsObject.ToString(Newtonsoft.Json.Formatting.Indented));
                // The file is rewritten only when at least one key was added, and the log records
                // either outcome.
                Logger.TraceOutputLine(filename + " saved successfully.");
            }
            else
            {
                Logger.TraceOutputLine(filename + " does not require updating.");
            }
        }

        /// <summary>
        /// Removes every case-insensitive occurrence of the fragment together with its leading ";
        /// ". For example, "Server=x; Integrated Security=SSPI; Database=y" becomes "Server=x;
        /// Database=y". The same setting without that exact prefix, such as at the start of the
        /// string, is kept.
        /// </summary>
        private static string StripConnectionStringEntry(string connectionString)
        {
            if (connectionString.IndexOf("; Integrated Security=SSPI", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                connectionString = Regex.Replace(connectionString, "; Integrated Security=SSPI", "", RegexOptions.IgnoreCase);
            }
            return connectionString;
        }

        /// <summary>
        /// Returns true only after the appsettings file has been written. The message is set on
        /// every return path, success or failure, so callers can always show it.
        /// </summary>
        public static bool MigrateWebConfigToAppSettings(string webConfigFile, string appSettingsFile, ref string message)
        {
            bool result = false;

            if (!File.Exists(webConfigFile))
            {
                message = "Cannot find web.config '" + webConfigFile + "'; unable to update application settings at this time.";
                return false;
            }

            if (!File.Exists(appSettingsFile))
            {
                message = "Cannot find appsettingsfile named '" + appSettingsFile + "'; unable to update application settings at this time.";
                return false;
            }

            try
            {
                XmlDocument webConfigXmlDoc = new XmlDocument();
                JObject jsonSettingsObject;
                JObject jsonMigratedSettingsObject;
                JObject jsonAppSettingObject;

                // Load the Xml doc for web.config.
                webConfigXmlDoc.Load(webConfigFile);

                // Create the json object from the json appsettings file items.
                jsonSettingsObject = JObject.Parse(File.ReadAllText(appSettingsFile));

                // Missing sections are added only in memory here; they reach the disk only if
                // something is migrated and the file is saved.
                if (jsonSettingsObject["MigratedSettings"] == null)
                {
                    jsonSettingsObject.Add("MigratedSettings", JToken.FromObject(new { }));
                }

                // A "MigratedSettings" value that is not a JSON object makes this cast throw, and
                // the catch below turns that into a false result.
                jsonMigratedSettingsObject = (JObject)jsonSettingsObject["MigratedSettings"];

                // The migration is a one-time migration.
                if ((jsonMigratedSettingsObject["Migrated"] != null) && (jsonMigratedSettingsObject["Migrated"].Value<bool>() == true))
                {
                    // Once the flag is true, the method refuses to run again and leaves the file
                    // untouched.
                    message = "ATTENTION:  There is a mismatch in migration flag in appsettings file named '" + appSettingsFile + "'.  If this is an upgrade of iSite, please contact support.";

                    return false;
                }

                if (jsonSettingsObject["ReportWebForm"] == null)
                {
                    jsonSettingsObject.Add("ReportWebForm", JToken.FromObject(new
                    {
                    }));
                }

                // This section receives the connection string, while the listed appSettings keys
                // go under "MigratedSettings".
                jsonAppSettingObject = (JObject)jsonSettingsObject["ReportWebForm"];

                // See if any of the web.config settings exist in web.config.
                XmlNode appSettingNode = webConfigXmlDoc.SelectSingleNode("//appSettings");

                if (appSettingNode != null)
                {
                    var list = new[] { "AAAreaName", "AboutItemID", "AHURLAndPhone", "DashboardBody", "DashboardHeader", "DashboardTitle"
                    };
                    // This call runs before the loop whether or not web.config has any listed key,
                    // and its return is OR-ed into result like the others.
                    result |= UpdatePropertyValueCaseInsensitive(jsonMigratedSettingsObject, "ButtonCloseReleaseNotesToID", "");

                    foreach (string webConfigSettingName in list)
                    {
                        string iSiteSettingName;
                        string webConfigSettingValue;

                        webConfigSettingValue = GetSettingValue(appSettingNode, webConfigSettingName);
                        // Missing or empty web.config values are skipped, so they never replace a
                        // value already in the JSON.
                        if (String.IsNullOrEmpty(webConfigSettingValue))
                        {
                            continue;
                        }

                        iSiteSettingName = MapWebConfigSettingName(webConfigSettingName);

                        if (webConfigSettingName == "AHURLAndPhone")
                        {
                            bool value;
                            // This setting is stored as a JSON boolean; text bool.TryParse
                            // rejects, such as "1" or "yes", skips it instead of failing the
                            // migration.
                            if (!bool.TryParse(webConfigSettingValue, out value))
                            {
                                continue;
                            }

                            result |= UpdatePropertyValueCaseInsensitiveBool(jsonMigratedSettingsObject, iSiteSettingName, value);

                            continue;
                        }

                        // Now, either update the property value that already exists, or add the property
                        // if it doesn't exist (including the setting).
                        result |= UpdatePropertyValueCaseInsensitive(jsonMigratedSettingsObject, iSiteSettingName, webConfigSettingValue);
                    }
                }

                appSettingNode = webConfigXmlDoc.SelectSingleNode("//connectionStrings");

                if (appSettingNode != null)
                {
                    // Only the first add child is migrated; further connection strings are
                    // ignored.
                    XmlNode connectionStringAdd = appSettingNode.SelectSingleNode("add");

                    if (connectionStringAdd != null)
                    {
                        XmlAttribute connectionStringAttribute = connectionStringAdd.Attributes["connectionString"];

                        string connectionString = connectionStringAttribute?.Value;

                        // A missing connectionString attribute gives null through the
                        // null-conditional and is skipped like an empty value.
                        if (!string.IsNullOrEmpty(connectionString))
                        {
                            connectionString = StripConnectionStringEntry(connectionString);

                            result |= UpdatePropertyValueCaseInsensitive(jsonAppSettingObject, "ConnectionString", connectionString);
                        }
                    }
                }

                // The flag is set and the file written only when something changed. Otherwise the
                // file stays untouched and false is returned, so a later run can still migrate.
                if (result)
                {
                    // Update the migrated property
                    jsonMigratedSettingsObject["Migrated"] = JToken.FromObject(true);

                    // Write the updated json appsettings file.
                    File.WriteAllText(appSettingsFile, jsonSettingsObject.ToString(Newtonsoft.Json.Formatting.Indented));

                    message = StringTable.GetResourceString(187334) + webConfigFile + StringTable.GetResourceString(187297) + appSettingsFile + StringTable.GetResourceString(187270);
                }
                else
                {
                    message = StringTable.GetResourceString(188058);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any failure while loading, parsing, casting or writing ends here as false, with
                // the full exception text in the message.
                message = "An exception occured while attempting to update web.config to appsettings file: " + ex.ToString();
                return false;
            }

            return result;
        }

        private static string GetSettingValue(XmlNode settingsNode, string settingName)
        {
            // An XPath starting with "//" searches from the document root, not just under
            // settingsNode, so the first add element with this key anywhere in web.config is used.
            XmlNode webConfigSettingNode = settingsNode.SelectSingleNode("//add[@key='" + settingName + "']");

            if (webConfigSettingNode == null)
            {
                return null;
            }

            // The setting is read from the element's value attribute, so an element without one
            // gives null or an empty string, which the caller skips like a missing key.
            return webConfigSettingNode.Attributes?["value"]?.Value;
        }

        /// <summary>
        /// Only these two names are renamed; any other name is returned unchanged.
        /// </summary>
        private static string MapWebConfigSettingName(string webConfigSettingName)
        {
            if (webConfigSettingName == "Domain")
                webConfigSettingName = "SiteHost";
            else if (webConfigSettingName == "SendEmailTo_FromMemberPortal")
                webConfigSettingName = "SendEmailTo";
            return webConfigSettingName;
        }
    }
}
