/*
 * Rewrites configuration files in place during an upgrade. One pair of methods finds a version
 * number on the first marked line of a config text file, and its partner swaps one version for
 * another on every line that contains an identifier. UpdateCustomerPortalIndexFile sets the base
 * href of an HTML page, and UpdateCustomerPortalAppSettings adds missing URL keys to a JSON
 * settings file. MigrateWebConfigToAppSettings copies selected web.config values into
 * appsettings.json through GetSettingValue, MapSettingName and ReplaceInvariantCaseInsensitive,
 * and writes the file only when an update call reports a change.
 */
using System;
using System.Linq;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Xml;
using HtmlAgilityPack;

namespace PelreBex
{
    public partial class IsSetupUpgrade
    {
        /// <summary>
        /// Works line by line on plain text, not as XML: only lines whose lowercased text contains
        /// the lowercased identifier are edited, and all other lines are copied unchanged.
        /// </summary>
        private static void UpdateReportingDllVersionHardcode(string webConfigFile, Version currentDxVersion, string _devExpressIdentifier3, string latestDevExpressVersion)
        {
            string pattVersionNew = "", rowNew = "", pattVersionCurrent2 = "", pattVersionNew2 = "";
            string sLatestAssemblyNamePatt = _devExpressIdentifier3.ToLower();
            // Parsing happens before the file check, so a malformed version string throws even
            // when the file is absent.
            Version devExpressVersionNew = new Version(latestDevExpressVersion);
            if (!File.Exists(webConfigFile)) return;
            var lines = File.ReadAllLines(webConfigFile);
            if (lines == null) return;
            var newLines = string.Empty;
            foreach (var line in lines)
            {
                if (line.ToLower().Contains(sLatestAssemblyNamePatt))
                {
                    string pattVersionCurrent = string.Format("{0}.{1}", currentDxVersion.Major, currentDxVersion.Minor);
					pattVersionNew = string.Format("{0}.{1}", devExpressVersionNew.Major, devExpressVersionNew.Minor);	

					// The four-part swap runs first, so the full version is rewritten whole; the
					// two-part major.minor replace then only hits text the first pass left
					// untouched.
					rowNew=line;
                    pattVersionCurrent2 = string.Format("{0}.{1}.{2}.{3}", currentDxVersion.Major, currentDxVersion.Minor,currentDxVersion.Build,currentDxVersion.Revision);

					pattVersionNew2 = string.Format("{0}.{1}.{2}.{3}", devExpressVersionNew.Major, devExpressVersionNew.Minor,devExpressVersionNew.Build,devExpressVersionNew.Revision);

                    rowNew = rowNew.Replace(pattVersionCurrent2, pattVersionNew2).Replace(pattVersionCurrent, pattVersionNew);
                    // Every output line, including the last, gets Environment.NewLine, so the
                    // rewritten file ends with a line break.
                    newLines += rowNew + Environment.NewLine;
                }
                else
                {
                    newLines += line + Environment.NewLine;
                }
            }
            // The backup sits beside the original and is named "web" plus the current tick count;
            // it is copied before the overwrite, so the old content survives the rewrite.
            string oldFileNameBU = Path.Combine(Path.GetDirectoryName(webConfigFile), "web" + DateTime.Now.Ticks.ToString());
            File.Copy(webConfigFile, oldFileNameBU);
            File.WriteAllText(webConfigFile, newLines);
        }
        /// <summary>
        /// Returns the version found on the first line that contains identifier1 (compared
        /// lowercased) and also carries identifier2 followed later by a comma; returns null if the
        /// file is absent or no such line exists.
        /// </summary>
        private static Version CurrentReportingDllVersionHardcode(string webConfigFile, string _devExpressIdentifier1, string _devExpressIdentifier2)
        {
            int versionEnd;
            string sDxVersion="";
            Version devExpressVersionCurrent = null;
            string sLatestAssemblyNamePatt = _devExpressIdentifier1.ToLower();
            if (!File.Exists(webConfigFile)) return devExpressVersionCurrent;
            var lines = File.ReadAllLines(webConfigFile);
            if (lines == null) return devExpressVersionCurrent;
            foreach (var line in lines)
            {
                if (line.ToLower().Contains(sLatestAssemblyNamePatt))
                {
                    // Unlike the lowercase match above, this search uses the line's original
                    // casing, so the marker must match case exactly.
                    int versionStart = line.IndexOf(_devExpressIdentifier2, 0);
                    if (versionStart == -1) continue;
                    versionEnd = line.IndexOf(",", versionStart + 1);
                    sDxVersion = line.Substring(versionStart + _devExpressIdentifier2.Length, versionEnd - versionStart - _devExpressIdentifier2.Length);
                    if (string.IsNullOrEmpty(sDxVersion)) continue;
                    devExpressVersionCurrent = new Version(sDxVersion);
                    // The first usable line wins; later matching lines are not read.
                    break;
                }
            }
            return devExpressVersionCurrent;
        }
        public static void UpdateCustomerPortalIndexFile(string indexFile, string baseUrl)
        {
            HtmlDocument doc = null;
            HtmlNode baseNode = null;
            bool changed = false;
            doc = new HtmlDocument();
            doc.Load(indexFile);
            // SelectNodes returns null when nothing matches, hence the null-conditional; only the
            // first base element in the document is used.
            baseNode = doc.DocumentNode.SelectNodes("//base")?.FirstOrDefault();
            if (baseNode != null)
            {
                var attr = baseNode.Attributes["href"];
                // A base element without an href attribute is left alone, and nothing is added.
                if (attr != null)
                {
                    attr.Value = baseUrl;
                    changed = true;
                }
            }
            // The page is saved only when href was set, so an index without a usable base element
            // is never rewritten.
            if (changed)
            {
                doc.Save(indexFile);
            }
        }
        public static void UpdateCustomerPortalAppSettings(string filename, string licenseServerUrl)
        {
            // Fails fast with the path in the exception instead of letting the JSON read fail.
            if (!File.Exists(filename))
            {
                throw new FileNotFoundException("Appsetting file not found", filename);
            }
            string baseUrl = licenseServerUrl.ToLower().Replace("http://", string.Empty);
            string sAuthApiBaseUrl = baseUrl + "/CustPortalAPI";
            string sAuthCustPortalSO = baseUrl + "/CustomerPortalSO";
            var json = JObject.Parse(File.ReadAllText(filename));
            bool changed = false;
            // Only absent keys are filled; an existing value is never overwritten, so running this
            // twice changes nothing the second time.
            if (json["AuthApiBaseUrl"] == null)
            {
                json["AuthApiBaseUrl"] = sAuthApiBaseUrl;
                changed = true;
            }
            if (json["CustomerPortalServerBaseURL"] == null)
            {
                json["CustomerPortalServerBaseURL"] = sAuthCustPortalSO;
                changed = true;
            }
            if (changed)
            {
                File.WriteAllText(filename, json.ToString(Newtonsoft.Json.Formatting.Indented));
                Console.WriteLine(filename + " AppSettings file Updated.");
            } else
            {
                Console.WriteLine(filename + " AppSettings file Update not required");
            }
        }
		        /// <summary>
		        /// The IndexOf check skips the regex when the provider name is absent; the replace
		        /// itself matches in any casing, so "system.data.sqlclient" also becomes
		        /// "Microsoft.Data.SqlClient".
		        /// </summary>
		        private static string ReplaceInvariantCaseInsensitive(string connectionString)
        {
            if (connectionString.IndexOf("System.Data.SqlClient", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                connectionString =System.Text.RegularExpressions.Regex.Replace(connectionString, "System.Data.SqlClient", "Microsoft.Data.SqlClient", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
            return connectionString;
        }
        public static bool MigrateWebConfigToAppSettings(string webConfigFile, string appSettingsFile, ref string message)
        {
            // The local flag shares the method's name and gathers, by OR, whether any update call
            // reported a change; it is also the return value.
            bool MigrateWebConfigToAppSettings = false;
            if (!File.Exists(webConfigFile))
            {
                message = "Web.config file not found in " + webConfigFile;
                return false;
            }
            if (!File.Exists(appSettingsFile))
            {
                message = "appsettings.json file not found in " + appSettingsFile;
                return false;
            }
            try
            {
                XmlDocument webConfigXml = new XmlDocument();
                webConfigXml.Load(webConfigFile);
                var json = JObject.Parse(File.ReadAllText(appSettingsFile));
                if (json["IsSettings"] == null)
                {
                    json["IsSettings"] = new JObject();
                }
                JObject IsSettings = (JObject)json["IsSettings"];
                // A stored true flag stops the migration before anything is read from web.config;
                // a value that cannot convert to bool throws and ends in the catch below.
                if (IsSettings["IsMigrationDone"]!=null)
                {
                    if (IsSettings["IsMigrationDone"].Value<bool>())
                    {
                        message = "APP migration already done in" + appSettingsFile + ",";
                        return false;
                    }
                }
                if (json["QlmAdminSettings"] == null)
                {
                    json["QlmAdminSettings"] = new JObject();
                }
                JObject QlmAdminSettings = (JObject)json["QlmAdminSettings"];
                // Only value elements under setting children of this section are migrated, and
                // only the six names listed below.
                XmlNode IsSettingsNode = webConfigXml.SelectSingleNode("/configuration/applicationSettings/QlmNetApi.My.MySettings");
                if (IsSettingsNode != null)
                {
                    string[] commonSettings =  {
                        "QlmAdminUserPassword",
                        "StartASAPLaunchMode",
                        "SmtpMailReportingModuleOn",
                        "ReportingToolUpdateOn",
                        "QlmAdminUserEmail",
                        "QlmAdminUserName"
                    };
                    
                    MigrateWebConfigToAppSettings |= UpdatePropertyValueCaseInsensitive(IsSettings, "IsMigrationDone", "false");
                    foreach (string settingName in commonSettings)
                    {
                        string settingValue = GetSettingValue(IsSettingsNode, settingName);
                        
                        if (!string.IsNullOrEmpty(settingValue))
                        {
                            string newSettingName = MapSettingName(settingName);
                            // This setting is stored as a JSON bool; a value that does not parse
                            // as bool is skipped, and nothing is written for it.
                            if (settingName== "SmtpMailReportingModuleOn")
                            {
                                bool parsedBool;
                                if(bool.TryParse(settingValue, out parsedBool))
                                {
                                    MigrateWebConfigToAppSettings |= UpdatePropertyValueCaseInsensitiveBool(IsSettings, newSettingName, parsedBool);
                                }
                            } else
                            {
                                MigrateWebConfigToAppSettings |= UpdatePropertyValueCaseInsensitive(IsSettings, newSettingName, settingValue);
                            }
                        }
                    }
                }
                XmlNode IsDataServicesSettingsNode = webConfigXml.SelectSingleNode("/configuration/applicationSettings/IsNetDataService.My.MySettings"); ;
                if (IsDataServicesSettingsNode != null)
                {
                    // The XPath begins with "/", so it is evaluated from the document root: it
                    // takes the first add element under connectionStrings. The data-service
                    // section only has to exist.
                    XmlNode IsConnectionStringsNode= IsDataServicesSettingsNode.SelectSingleNode("/configuration/connectionStrings/add");
                    if (IsConnectionStringsNode != null)
                    {
                        string webConfigConnectionString=null;
                        XmlAttribute connectionStringAttr = IsConnectionStringsNode.Attributes["connectionString"];
                        if (connectionStringAttr != null)
                        {
                            webConfigConnectionString = connectionStringAttr.Value;
                        }
                        if (!string.IsNullOrEmpty(webConfigConnectionString))
                        {
                            webConfigConnectionString=ReplaceInvariantCaseInsensitive(webConfigConnectionString);
                            MigrateWebConfigToAppSettings |= UpdatePropertyValueCaseInsensitive(QlmAdminSettings, "ConnectionString", webConfigConnectionString);
                        }
                    }
                }
                // The file is written only when some update reported a change, so a run with
                // nothing to migrate leaves appsettings.json untouched.
                if (MigrateWebConfigToAppSettings)
                {
                    IsSettings["IsMigrationDone"] = true;
                    File.WriteAllText(appSettingsFile, json.ToString(Newtonsoft.Json.Formatting.Indented));
                    message = "Old web.config in " + webConfigFile + " has been migrated into new appsettings.json " + appSettingsFile + ",";
                } else
                {
                    message = " inizialization done";
                }
            }
            catch (Exception ex)
            {
                message = "Error during migration: " + ex.Message;
                return false;
            }
            return MigrateWebConfigToAppSettings;
        }

        private static string GetSettingValue(XmlNode settingsNode, string settingName)
        {
            // The path is relative to the section node, so only its direct setting children are
            // searched; a missing setting yields null, which the caller skips.
            XmlNode settingNode = settingsNode.SelectSingleNode($"setting[@name='{settingName}']/value");
            return settingNode?.InnerText;
        }

        /// <summary>
        /// Only two names change: "QlmAdminUserPassword" becomes "Password", and
        /// "SmtpMailReportingModuleOn" becomes "SMTPMailReportingModuleOn". All other names,
        /// including unknown ones, come back unchanged.
        /// </summary>
        private static string MapSettingName(string webConfigSettingName)
        {
            switch (webConfigSettingName)
            {
                default:
                    return webConfigSettingName;
                case "QlmAdminUserPassword":
                    return "Password";
                case "SmtpMailReportingModuleOn":
                    return "SMTPMailReportingModuleOn";
                case "StartASAPLaunchMode":
                    return "StartASAPLaunchMode";
                case "ReportingToolUpdateOn":
                    return "ReportingToolUpdateOn";
                case "QlmAdminUserEmail":
                    return "QlmAdminUserEmail";
                case "QlmAdminUserName":
                    return "QlmAdminUserName";
            }
        }
    }
}
