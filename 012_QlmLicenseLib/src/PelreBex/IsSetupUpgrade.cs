/*
 * Pushes database, key and URL settings from a setup upgrade into four fixed JSON config files
 * under a root folder, and reports one status line per file. Each file is parsed into a Newtonsoft
 * JObject. Properties are looked up by name without regard to case, and a value is written only
 * when it is missing or differs. The file is rewritten, indented, only if something changed. Path
 * and URL helpers derive the AppSettingsPath value from the file's location and the web service
 * URL.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelreBex
{
    /// <summary>
    /// Handles updating appSettings.json and WpfAppSettings.json configuration files during setup upgrade.
    /// Updates database connection, URLs, encryption keys, and other settings.
    /// </summary>
    public partial class IsSetupUpgrade
    {
        public static bool UpdateAppSettingsFiles(
            string rootFolder, string dbServer, string dbName, string dbUser,
            string dbPassword, string communicationEncryptionKey, string adminEncryptionKey,
            string webServiceUrl, bool azureService,
            string customerPortalAppUrl, out System.Collections.Generic.List<string> messages)
        {
            // Combined with |= below, so the result is true as soon as any one file was rewritten,
            // not only when all were.
            bool allUpdated = false;
            // An empty result, when the server or database name is missing, makes each file keep
            // its existing connection string.
            string connectionString = BuildConnectionLogLine(dbServer, dbName, dbUser, dbPassword, azureService);
            messages = new System.Collections.Generic.List<string>();

            string portalUrl = "";
            if (!string.IsNullOrEmpty(customerPortalAppUrl))
            {
                try { portalUrl = new Uri(customerPortalAppUrl).GetLeftPart(System.UriPartial.Authority); }
                catch { }
            }
            string[] configFiles = [Path.Combine(rootFolder, "QlmLicenseWeb/appSettings.json"), Path.Combine(rootFolder, "QlmCustomerPortal/appSettings.json"), Path.Combine(rootFolder, "QlmAdminPortal/appSettings.json"), Path.Combine(rootFolder, "WpfAppSettings.json")];
            for (var i = 0; i < configFiles.Length; i++)
            {
                // A status is added for every file, even a missing or failing one, so messages
                // lines up with configFiles by index.
                allUpdated |= UpdateAppSettingsJson(configFiles[i], rootFolder, connectionString, 
                    communicationEncryptionKey, adminEncryptionKey, webServiceUrl, azureService, portalUrl, out var status);
                messages.Add(status);
            }
                
            return allUpdated;
        }

        private static bool UpdateAppSettingsJson(
            string filePath, string rootFolder, string connectionString,
            string communicationEncryptionKey, string adminEncryptionKey,
            string webServiceUrl, bool azureService, string customerPortalUrl,
            out string status)
        {
            status = string.Empty;
            bool changed = false;
            // A missing file is reported in status and counts as unchanged rather than as an
            // error.
            if (!System.IO.File.Exists(filePath))
            {    
                status = $"Configuration file not found: {filePath}";
                return false;
            }
                
            try
            {
                // A JSON parse error, or a section that is not an object (the casts below), is
                // caught at the end and reported as an error for this file only.
                var configJson = JObject.Parse(System.IO.File.ReadAllText(filePath));
                var connectionStringSection = FindJsonProperty(configJson, "connectionStringSection");
                // The connection string lives one level down, as
                // connectionStringSection.ConnectionStrings, and is replaced only if it differs
                // from the built one.
                if (connectionStringSection != null && !string.IsNullOrEmpty(connectionString))
                {
                    var connectionStringSectionObj = FindJsonProperty((JObject)connectionStringSection.Value, "ConnectionStrings");
                    if (connectionStringSectionObj != null && 
                        connectionStringSectionObj.Value.Value<string>() != connectionString)
                    {
                        connectionStringSectionObj.Value = (JToken)connectionString;
                        changed = true;
                    }
                }
                var urlsSection = FindJsonProperty(configJson, "urlsSection");
                if (urlsSection != null)
                {
                    var urls = (JObject)urlsSection.Value;
                    changed |= UpsertStringProperty(urls, "CommunicationEncryptionKey", communicationEncryptionKey);
                    changed |= UpsertStringProperty(urls, "adminEncryptionKey", adminEncryptionKey);
                    changed |= UpsertStringProperty(urls, "webServiceUrl", webServiceUrl);
                    // Stored as the text "True" or "False", not as a JSON boolean.
                    changed |= UpsertStringProperty(urls, "azureService", azureService.ToString());

                    // An Azure install clears AppSettingsPath. Otherwise it is rebuilt from the
                    // file's path below the root folder.
                    if (azureService)
                    {
                        changed |= UpsertStringProperty(urls, "AppSettingsPath", "");
                    }
                    else
                    {
                        var webServiceFolder = ExtractParentSegment(webServiceUrl);
                        // Trailing separators are trimmed so GetFileName returns the last folder
                        // name, e.g. "C:\Apps\Qlm\" gives "Qlm" rather than an empty string.
                        var rootFolderName = Path.GetFileName(rootFolder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
                        var extractPath = ExtractPathAfterFolder(filePath, rootFolderName);

                        // When the web service URL yields a folder segment, that segment (with its
                        // resolved prefix) goes in front of the ", a, b" style path from
                        // ExtractPathAfterFolder.
                        extractPath = string.IsNullOrEmpty(webServiceFolder) ? extractPath :
                                        string.Concat(StringTable.Resolve(92502), webServiceFolder, extractPath);
                        changed |= UpsertStringProperty(urls, "AppSettingsPath", extractPath);
                    }
                }

                // Only files whose path contains both resolved markers get the portal URL, written
                // at the top level of the document.
                if (!string.IsNullOrEmpty(customerPortalUrl) &&
                    filePath.Contains(StringTable.Resolve(92604)) &&
                    filePath.Contains(StringTable.Resolve(92561)))
                {
                    changed |= UpsertStringProperty(configJson, StringTable.Resolve(92546), customerPortalUrl);
                }

                // Unchanged files are not touched on disk, which keeps their original formatting.
                if (changed)
                {
                    File.WriteAllText(filePath, configJson.ToString(Newtonsoft.Json.Formatting.Indented));
                    status = $"File updated: {filePath}";
                }
                else status = $"No updated required : {filePath}";
            }
            catch (System.Exception ex)
            {
                // Changes already made in memory are discarded, because nothing is written after
                // an exception.
                status = $"Error updating {filePath}: {ex.Message}";
                return false;
            }
            return changed;
        }

        /// <summary>
        /// Finds a property in JObject with case-insensitive comparison.
        /// </summary>
        private static Newtonsoft.Json.Linq.JProperty FindJsonProperty(Newtonsoft.Json.Linq.JObject jsonObject, string propertyName)
        {
            // Only direct properties are searched. The first match wins, and null means absent.
            return jsonObject.Properties().FirstOrDefault(p => 
                string.Equals(p.Name, propertyName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns true when the property was added or its string value replaced, false when it
        /// already held the same text.
        /// </summary>
        private static bool UpsertStringProperty(Newtonsoft.Json.Linq.JObject jsonObject, string propertyName, string value)
        {
            var property = FindJsonProperty(jsonObject, propertyName);
            if (property != null)
            {
                if (property.Value.Value<string>() != value)
                { 
                    property.Value = (JToken)value;
                    return true;     
                }
            }
            else
            {
                jsonObject[propertyName] = value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Follows the same add-or-replace pattern with a typed comparison, returning true whenever
        /// the value is written.
        /// </summary>
        private static bool UpsertBoolProperty(Newtonsoft.Json.Linq.JObject jsonObject, string propertyName, bool value)
        {
            var property = FindJsonProperty(jsonObject, propertyName);
            if (property != null) 
            { 
                if (property.Value.Value<bool>().Equals(value)) return false;
                property.Value = (JToken)value;
            } 
            else jsonObject[propertyName] = value;
            return true;
        }

        private static bool UpsertIntProperty(Newtonsoft.Json.Linq.JObject jsonObject, string propertyName, int value)
        {
            var property = FindJsonProperty(jsonObject, propertyName);
            if (property != null)
            { 
                if (property.Value.Value<int>().Equals(value)) return false;
                property.Value = (JToken)value;
            } 
            else jsonObject[propertyName] = value;
            return true;
        }

        private static string BuildConnectionLogLine(string dbServer, string dbName, 
            string dbUser, string dbPassword, bool azureService)
        {
            // Both server and database name are required. User and password may be empty and are
            // inserted as they are.
            if (string.IsNullOrEmpty(dbServer) || string.IsNullOrEmpty(dbName)) return string.Empty;

            // Integrated Security is "True" for a non-Azure install and "False" for Azure, e.g. a
            // local install gives "Integrated Security=True;Data Source=srv;Initial
            // Catalog=db;..." followed by the resolved suffix.
            string securityInfo = !azureService ? "True" : "False";
            string sqlConnectionString = $"Integrated Security={securityInfo};Data Source={dbServer};Initial Catalog={dbName};User ID={dbUser};Password={dbPassword}{StringTable.Resolve(92367)}";

            return sqlConnectionString;
        }

        /// <summary>
        /// Finds the first URL segment equal, ignoring case, to a resolved table entry and returns
        /// the segment before it, with a resolved prefix.
        /// </summary>
        private static string ExtractParentSegment(string webServiceUrl)
        {
            if (string.IsNullOrEmpty(webServiceUrl))
                return string.Empty;

            try
            {
                var segments = new Uri(webServiceUrl).Segments;
                for (var i = 0; i < segments.Length; i++)
                {
                    var trimmedSegment = segments[i].Trim('/');
                    if (string.Equals(trimmedSegment, StringTable.Resolve(93020), StringComparison.OrdinalIgnoreCase))
                    {
                        // i > 1 skips the root "/" segment, so a match right after the host yields
                        // an empty string.
                        if (i > 1)
                        {
                            return StringTable.Resolve(92913) + segments[i - 1].Trim('/');
                        }
                        break;
                    }
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the folders and file name after the first segment equal to rootFolder, as ", a,
        /// b". E.g. "C:\Apps\Qlm\QlmAdminPortal\appSettings.json" with "Qlm" gives ",
        /// QlmAdminPortal, appSettings.json".
        /// </summary>
        public static string ExtractPathAfterFolder(string filePath, string rootFolder)
        {
            if (string.IsNullOrEmpty(filePath) || string.IsNullOrEmpty(rootFolder))
                return string.Empty;

            try
            {
                var fullPath = Path.GetFullPath(filePath);
                if (string.IsNullOrEmpty(fullPath)) return string.Empty;
                // Empty entries are dropped, so doubled or trailing separators do not produce
                // blank segments.
                string[] segments = fullPath.Split([Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar], StringSplitOptions.RemoveEmptyEntries);

                int rootIndex = -1;
                for (int i = 0; i < segments.Length; i++)
                {
                    if (segments[i].Equals(rootFolder, StringComparison.OrdinalIgnoreCase))
                    {
                        rootIndex = i;
                        break;
                    }
                }
                // If the root folder is not found, or is the last segment, the fallback below
                // returns just ", " plus the file name.
                if (rootIndex >= 0 && rootIndex < segments.Length - 1)
                {
                    List<string> paths = [];
                    for (int i = rootIndex + 1; i < segments.Length; i++) paths.Add(segments[i]);

                    return $", {string.Join(", ", paths)}";
                }

                return $", {Path.GetFileName(fullPath)}";
            }
            catch
            {
                // An invalid path gives an empty string, which leaves AppSettingsPath empty unless
                // a web service folder is prepended.
                return string.Empty;
            }
        }

        public static string ExtractCustomerFolderFromUrl(string webServiceUrl)
        {
            if (string.IsNullOrEmpty(webServiceUrl))
                return string.Empty;

            try
            {
                var uri = new Uri(webServiceUrl);
                var segments = uri.Segments;
                for (var i = 0; i < segments.Length; i++)
                {
                    var trimmedSegment = segments[i].Trim('/');
                    if (trimmedSegment.Equals("wcf", StringComparison.OrdinalIgnoreCase))
                    {
                        // A "wcf" segment directly after the host (i == 1) has no folder before
                        // it, so the loop stops and returns empty.
                        if (i > 1)
                        {
                            return segments[i - 1].Trim('/');
                        }
                        break;
                    }
                }
            }
            catch
            {
                // Fallback if URL is somehow malformed or not absolute
            }
            
            // Reached when the URL has no "wcf" segment, no folder before it, or fails to parse as
            // an absolute URI.
            return string.Empty;
        }
     }
}
