/*
 * Edits installation configuration files in place. Version helpers scan a text file line by line
 * for lines that contain a search text, ignoring case. One reads a version that sits between a
 * property marker and "-->". The other rewrites major.minor and four-part version strings and
 * keeps a timestamped copy of the original. Customer Portal helpers set the canonical link href in
 * an HTML page and add missing URL entries to a JSON settings file. A further helper copies
 * archiver settings from an XML config into that JSON, then sets Archiver.Enabled so that a later
 * run stops early.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace IsUtils;

/// <summary>
/// Internal utility for upgrading QLM Server and Customer Portal during installation.
/// </summary>
public partial class IsSetupUpgrade
{
    
    static void UpdateFileVersionEntries(string fileName, Version version, string searchText, string newVersionText)
    {
        string destText = null, replaced = null, fullText = null, destFullText = null;

        string searchLc = searchText.ToLower();
        // Version.Parse throws on malformed text before the file check, so a bad newVersionText
        // throws even when the file does not exist.
        Version newVersion = Version.Parse(newVersionText);

        if (!File.Exists(fileName))
            return;

        string[] lines = File.ReadAllLines(fileName);
        string newText = string.Empty;

        if (lines == null)
            return;

        foreach (string line in lines)
        {
            // Lines are matched ignoring case, but the Replace calls below are case-sensitive.
            if (!line.ToLower().Contains(searchLc))
            {
                // Every line is rejoined with Environment.NewLine, so the rewritten file ends with
                // a newline and uses the platform's line endings.
                newText += line + Environment.NewLine;
                continue;
            }
            
            string text = String.Format("Assembly-Version: {0}.{1}", version.Major, version.Minor);
            destText = String.Format("Assembly-Version: {0}.{1}", newVersion.Major, newVersion.Minor);
            replaced = line.Replace(text, destText);

            fullText = String.Format("{0}.{1}.{2}.{3}", version.Major, version.Minor, version.Build, version.Revision);
            destFullText = String.Format("{0}.{1}.{2}.{3}", newVersion.Major, newVersion.Minor, newVersion.Build, newVersion.Revision);
            replaced = replaced.Replace(fullText, destFullText);
            
            newText += replaced + Environment.NewLine;
        }

        // Keep a copy of the original file, then write the new text
        string backupFile = Path.Combine(Path.GetDirectoryName(fileName), "backup_" + DateTime.Now.Ticks.ToString());
        // The copy is made before the write so the original content survives if the write fails.
        // The name uses the current tick count, and File.Copy throws if that name already exists.
        File.Copy(fileName, backupFile);
        File.WriteAllText(fileName, newText);
    }

    /// <summary>
    /// Returns the version from the first matching line that yields a non-empty value, or null if
    /// the file is missing or nothing matches.
    /// </summary>
    static Version FindVersionInLines(string fileName, string searchText, string prop)
    {
        Version version = null;
        string value = null;
        string searchLc = searchText.ToLower();

        if (!File.Exists(fileName))
            return version;

        string[] lines = File.ReadAllLines(fileName);

        if (lines == null)
            return version;

        foreach (string line in lines)
        {
            if (!line.ToLower().Contains(searchLc))
                continue;

            // Unlike searchText, prop is located case-sensitively.
            int indexOfAppBlockStart = line.IndexOf(prop, 0);

            if (indexOfAppBlockStart == -1)
                continue;

            int indexOfAppBlockEnd = line.IndexOf("-->", indexOfAppBlockStart + 1);

            if (indexOfAppBlockEnd == -1)
                continue;
            
            value = line.Substring(indexOfAppBlockStart + prop.Length, indexOfAppBlockEnd - indexOfAppBlockStart - prop.Length);
            
            if (String.IsNullOrEmpty(value))
                continue;
            
            // Version.Parse throws on text that is not a version, and nothing here catches that
            // exception.
            version = Version.Parse(value);
            break;
        }

        return version;
    }

    /// <summary>
    /// Update the canonical link of the Customer Portal index file with the new base URL.
    /// 
    ///    &lt;link rel="canonical" id="canonical" href="http://localhost:20382" /&gt;
    /// 
    /// </summary>
    public static void UpdateCustomerPortalIndexFile(string indexFile, string baseUrl)
    {
        bool updated = false;

        var doc = new HtmlAgilityPack.HtmlDocument();
        doc.Load(indexFile);

        // SelectNodes returns null when nothing matches, hence the null-conditional before
        // FirstOrDefault.
        var el = doc.DocumentNode.SelectNodes("//link[@rel='canonical']")?.FirstOrDefault();
        
        if (el != null)
        {
            // Set 'href'
            var attrib = el.Attributes["href"];

            if (attrib != null)
            {
                attrib.Value = baseUrl;
                updated = true;
            }
        }

        // The file is saved only when a canonical link with an href exists, so a page without one
        // is left untouched.
        if (updated)
            doc.Save(indexFile);
    }
    
    /// <summary>
    /// Update appSettings.json with new License Server URL. Used by Customer Portal.
    /// </summary>
    public static void UpdateCustomerPortalAppSettings(string filename, string licenseServerUrl)
    {
        if (!File.Exists(filename))
            throw new FileNotFoundException("File was not found:", filename);

        string normalized = licenseServerUrl.ToLower().Replace("http://+:", "http://localhost:");
        string serverUrl = normalized + "/api";
        string licUrl = normalized + "/lic";

        var root = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(filename));

        bool changed = false;

        // Existing keys are never overwritten; only missing ones are added.
        if (root["ServerUrl"] == null)
        {
            root["ServerUrl"] = JValue.CreateString(serverUrl);
            changed = true;
        }
     
        if (root["LicenseServerUrl"] == null)
        {
            root["LicenseServerUrl"] = JValue.CreateString(licUrl);
            changed = true;
        }

        if (changed)
        {
            // Overwrite
            File.WriteAllText(filename, root.ToString(Newtonsoft.Json.Formatting.Indented));
            ErrorLogger2.Write(filename + " was updated with new license server URL.");
        }
        else
        {
            ErrorLogger2.Write(filename + " did not require additional configuration.");
        }

    }

    static string ReplaceIgnoreCaseSegment(string value)
    {
        if (value.IndexOf("http://+:", StringComparison.OrdinalIgnoreCase) >= 0)
            value = Regex.Replace(value, Regex.Escape("http://+:"), "http://localhost:", RegexOptions.IgnoreCase);

        return value;
    }

    /// <summary>
    /// Migrate QLM Server's Web.config to Customer Portal's appSettings.json. 
    /// </summary>
    public static bool MigrateWebConfigToAppSettings(string webConfigFile, string appSettingsFile, ref string message)
    {
        // Returns true only when settings were written. It returns false with a message when a
        // file is missing, the settings were already migrated, nothing was found, or an exception
        // occurred.
        bool updated = false;

        if (!File.Exists(webConfigFile))
        {
            message = $"{webConfigFile} file was not found in current directory.";
            return false;
        }

        if (!File.Exists(appSettingsFile))
        {
            message = $"{appSettingsFile} file was not found in current directory.";
            return false;
        }

        // QLM Server settings
        var xmlDoc = new System.Xml.XmlDocument();

        try
        {
            xmlDoc.Load(webConfigFile);
            
            // Archiver config - read settings from Customer Portal appSettings.json
            Newtonsoft.Json.Linq.JObject root = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(appSettingsFile));

            if (root["Archiver"] == null)
                root["Archiver"] = new JObject();

            Newtonsoft.Json.Linq.JObject obj = (Newtonsoft.Json.Linq.JObject)root["Archiver"];

            // An Enabled value of true is the marker set after a successful migration, so a rerun
            // stops here without writing.
            if (obj["Enabled"] != null && obj["Enabled"].Value<bool>())
            {
                message = $"File {appSettingsFile} archiver configuration has already been migrated.";
                return false;    
            }

            if (root["OfflineAccess"] == null)
                root["OfflineAccess"] = new JObject();
            
            Newtonsoft.Json.Linq.JObject webFiles = (Newtonsoft.Json.Linq.JObject)root["OfflineAccess"];
            // Values are read from child elements of the first WebFilesPath element.
            var webFilesNode = xmlDoc.SelectSingleNode("//WebFilesPath");

            if (webFilesNode != null)
            {
                string[] props = new string[] { 
                    "AccountType",
                    "PublishFolder", "DestFolder",
                    "Document", "UrlPart", "VirtualDirectory" 
                };

                // FileFormat "xml" is recorded whenever WebFilesPath exists, even if none of the
                // listed children have values.
                updated |= CopyProperty(obj, "FileFormat", "xml");

                for (int i = 0; i < props.Length; i++)
                {
                    var key = props[i];
                    var sourceValue = GetChildNodeText(webFilesNode, key);

                    if (string.IsNullOrEmpty(sourceValue))
                        continue;

                    string name = ReplaceIgnoreCaseSegment(key);

                    // DestFolder is copied only when its text parses as a boolean ("true" or
                    // "false", any case); other text is skipped.
                    if (key.Contains("DestFolder"))
                    {
                        if (bool.TryParse(sourceValue, out bool flag))
                            updated |= CopyProperty(obj, name, flag);
                    }
                    else
                        updated |= CopyProperty(obj, name, sourceValue);
                }
            }

            // Credentials are looked up under the same WebFilesPath element.
            var host = xmlDoc.SelectSingleNode("//WebFilesPath");

            if (host != null)
            {
                var credentials = host.SelectSingleNode("Credentials");

                if (credentials != null)
                {
                    var attr = credentials.Attributes["accessKey"];

                    String key = attr == null ? null : attr.Value;

                    if (!string.IsNullOrEmpty(key))
                    {
                        // The accessKey attribute goes through XmlSettings.Unprotect before it is
                        // stored as AccessToken in the OfflineAccess object, not in Archiver.
                        key = XmlSettings.Unprotect(key);
                        updated |= CopyProperty(webFiles, "AccessToken", key);
                    }
                }
            }
            
            if (updated)
            {
                // Enabled is set only when something changed, and the whole document is then
                // rewritten with indentation.
                root["Archiver"]["Enabled"] = true;
                File.WriteAllText(appSettingsFile, root.ToString(Newtonsoft.Json.Formatting.Indented));
                message = $"Archiver settings were migrated from {webConfigFile} to {appSettingsFile}.";
            }
            else
            {
                message = "No archiver settings were found to migrate.";
            }
        }
        catch (Exception ex)
        {
            // Any failure while loading the XML, parsing the JSON, or casting Archiver or
            // OfflineAccess to an object ends up here.
            message = $"ERROR: {ex.Message}";
            return false;
        }
    
        return updated;
    }

    /// <summary>
    /// The name is used as a relative XPath, so this returns the inner text of the first child
    /// element with that name, or null when there is none.
    /// </summary>
    static string GetChildNodeText(System.Xml.XmlNode page, string name)
    {
        var node = page.SelectSingleNode($"{name}");

        if (node == null)
            return null;

        return node.InnerText;
    }

    /// <summary>
    /// The checks run in order with case-sensitive Contains, so the first marker found wins:
    /// "ApiKeyBasicAuth" gives "Api Key". Only the first two results add a space, and a value with
    /// no marker is returned unchanged.
    /// </summary>
    static string NormalizeEditionName(string value)
    {
        if (value.Contains("ApiKey"))
            return "Api Key";

        if (value.Contains("BasicAuth"))
            return "Basic Auth";

        if (value.Contains("BearerToken"))
            return "BearerToken";

        if (value.Contains("WindowsAuth"))
            return "WindowsAuth";

        if (value.Contains("OAuthBearer"))
            return "OAuthBearer";

        if (value.Contains("ClientCertificate"))
            return "ClientCertificate";
        
        return value;
    }
}
