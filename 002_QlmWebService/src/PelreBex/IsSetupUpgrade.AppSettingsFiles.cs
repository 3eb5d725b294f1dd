/*
 * Rewrites up to four appsettings.json files under an install root so their database connection,
 * JWT keys, service URL, hosting mode, customer folder and allowed origin match the values passed
 * in. UpdateAppSettingsFiles builds the connection string and the origin once, then passes them
 * with the other values to ApplyAppSettingsFile for each file in turn. That method parses the file
 * with Json.NET and finds sections and keys ignoring case through GetPropertyCaseInsensitive. It
 * changes a value only when it differs and writes the document back only if something changed. URL
 * and path helpers work out the DefaultCustomerFolder value used when the service is not on Azure.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace PelreBex
{
    /// <summary>
    /// Helper class for WebServiceSetup upgrade operations
    /// </summary>
    public partial class IsSetupUpgrade
    {
        /// <summary>
        /// Main method to update all appsettings.json files
        /// </summary>
        public static bool UpdateAppSettingsFiles(string rootFolder, string dbServer, string dbName, string dbUser, string dbPassword, string communicationEncryptionKey, string adminEncryptionKey, string webServiceUrl, bool azureService, string customerPortalAppUrl, out List<string> messages)
        {
            
            // Stays false unless at least one file is actually rewritten, so a run where every
            // file is missing, unchanged or fails reports false.
            bool result = false;
            // Receives exactly one message per candidate file, four in all, whatever the outcome
            // for each.
            messages = new List<string>();
            string connectionString;
            string allowedOrigins = string.Empty;
            
            // When no portal URL is given, allowedOrigins stays empty and QLMAllowedOrigins is
            // left untouched in every file.
            if (String.IsNullOrEmpty(customerPortalAppUrl) == false)
            {
                try
                {
                    Uri uri = default;
                    // A relative or malformed URL throws here; the empty catch swallows it,
                    // leaving allowedOrigins empty, as if no portal URL had been given.
                    uri = new Uri(customerPortalAppUrl);
                    // Keeps only scheme, host and any explicit port, dropping path, query and
                    // trailing slash, which is the form a browser origin takes.
                    allowedOrigins = uri.GetLeftPart(UriPartial.Authority); // scheme://host[:port]
                }
                catch {  }
            }
            

            // Build connection string from parameters
            connectionString = BuildConnectionString(dbServer, dbName, dbUser, dbPassword, azureService);
            
            // Define the list of appsettings files to process
            string[] appSettingsFiles = new string[]
            {
                System.IO.Path.Combine(rootFolder, "appsettings.json"),
                System.IO.Path.Combine(rootFolder, "AppAuthenServices", "appsettings.json"),
                System.IO.Path.Combine(rootFolder, "qlm.qwebsvc", "appsettings.json"),
                System.IO.Path.Combine(rootFolder, "qlm.adminsvc", "appsettings.json")
            };
            
            // Process each file
            foreach (string appSettingsFile in appSettingsFiles)
            {
                string message = "";
                // A failure in one file is recorded in its message and does not stop the remaining
                // files from being processed.
                if (ApplyAppSettingsFile(appSettingsFile, rootFolder, connectionString, communicationEncryptionKey, adminEncryptionKey, webServiceUrl, azureService, allowedOrigins, out message))
                {
                    // Once any file reports a change, the overall result stays true for the rest
                    // of the loop.
                    result = result | true;
                }
                // Add all messages to main log
                messages.Add(message);
            }
            
            return result;
        }
        
        /// <summary>
        /// Updates a single appsettings.json file with new values
        /// </summary>
        private static bool ApplyAppSettingsFile(string appSettingsFile, string rootFolder, string connectionString, string communicationEncryptionKey, string adminEncryptionKey, string webServiceUrl, bool azureService, string allowedOrigins, out string message)
        {
            // Each return path below sets its own message, so the caller always gets a message.
            message = string.Empty;
            // Set to true by any edit to the JSON tree; it decides both whether the file is
            // written and what is returned.
            bool bytecuoc = false;
            
            // Check if file exists
            if (!System.IO.File.Exists(appSettingsFile))
            {
                // A missing file is reported and skipped without throwing, and it counts as "not
                // changed".
                message = $"File not found: {appSettingsFile}";
                return false;
            }
            
            // Read, parse, cast and write errors all land in the catch below, which turns them
            // into a message and a false result.
            try
            {
                // Read current JSON
                string jsonContent = System.IO.File.ReadAllText(appSettingsFile);
                JObject jsonObj = JObject.Parse(jsonContent);
                
                // Update ConnectionStrings
                JProperty connectionStringsProp = GetPropertyCaseInsensitive(jsonObj, "ConnectionStrings");
                if (connectionStringsProp != null)
                {
                    // An empty connection string, produced when server or database name is
                    // missing, leaves QLMConnection as it is.
                    if (String.IsNullOrEmpty(connectionString) == false)
                    {
                        // Get QLMConnection
                        JProperty qlmConnectionProp = GetPropertyCaseInsensitive((JObject)connectionStringsProp.Value, "QLMConnection");
                        // Throws InvalidCastException if ConnectionStrings is not a JSON object;
                        // the catch then reports the file as an error. Unlike the JWT keys,
                        // QLMConnection is only replaced when it already exists and is never
                        // added.
                        if (qlmConnectionProp != null)
                        {
                            // Check if the connection string value is different from the expected one
                            if (qlmConnectionProp.Value.Value<string>()!= connectionString)
                            {
                                qlmConnectionProp.Value=connectionString;
                                bytecuoc = true;
                            }
                        }
                    }
                }
                
                // Update JWTSettings
                JProperty jwtSettingsProp = GetPropertyCaseInsensitive(jsonObj, "JWTSettings");
                if (jwtSettingsProp != null)
                {
                    // The same cast rule applies here: a non-object JWTSettings value makes the
                    // whole file fail.
                    JObject jwtSettings = (JObject)jwtSettingsProp.Value;
                    // Each key below is added with the exact name given here if no key matches
                    // ignoring case, so a missing key also counts as a change.
                    bytecuoc |= UpdatePropertyValueCaseInsensitive(jwtSettings, "QlmLicenseServerSecretKey", communicationEncryptionKey);
                    bytecuoc |= UpdatePropertyValueCaseInsensitive(jwtSettings, "Secret", adminEncryptionKey);
                    
                    // Update BaseUrl
                    bytecuoc |= UpdatePropertyValueCaseInsensitive(jwtSettings, "BaseUrl", webServiceUrl);
                    
                    // Update IsAzureService
                    bytecuoc |= UpdatePropertyValueCaseInsensitive(jwtSettings, "IsAzureService", azureService.ToString());
                    
                    // Update DefaultCustomerFolder
                    if (azureService) 
                    {
                        // On Azure the customer folder is cleared to an empty string rather than
                        // removed.
                        bytecuoc |= UpdatePropertyValueCaseInsensitive(jwtSettings, "DefaultCustomerFolder", "");
                    }
                    else
                    {
                        // For a URL ending in /customer_v20/qlm.qwebsvc this yields
                        // "customer_v20"; for one ending directly in /qlm.qwebsvc it yields an
                        // empty string.
                        string folderToSave = ExtractCustomerFolderFromUrl(webServiceUrl);
                        var rootFolderFixed = rootFolder;
                        // Takes the last path piece of the root, such as "QlmWeb" from
                        // C:\inetpub\QlmWeb. If rootFolder ends in a separator the last piece is
                        // empty, and ExtractPathAfterFolder then returns an empty string.
                        var rootFolderName =((IEnumerable<string>)(rootFolderFixed.Split(new char[] {
    System.IO.Path.DirectorySeparatorChar,
    System.IO.Path.AltDirectorySeparatorChar }))).Last();
                        // The result includes the file name, so with root C:\inetpub\QlmWeb the
                        // admin file gives "qlm.adminsvc/appsettings.json", and the top-level file
                        // gives "appsettings.json".
                        var folderAfter = ExtractPathAfterFolder(appSettingsFile, rootFolderName );
                        if (string.IsNullOrEmpty(folderToSave))
                        {
                            // If no customer folder specified, use the path after the root folder
                            folderToSave = folderAfter;
                        }
                        else
                        {
                            // Continuing the examples, this stores
                            // "customer_v20/qlm.adminsvc/appsettings.json".
                            folderToSave = $"{folderToSave}/{folderAfter}";
                        }
                         bytecuoc |= UpdatePropertyValueCaseInsensitive(jwtSettings, "DefaultCustomerFolder", folderToSave);
                    }
                }
                
                // Update QLMAllowedOrigins
                if (String.IsNullOrEmpty(allowedOrigins) == false)
                {
                    // The path comparisons are exact and case-sensitive, so the skip applies only
                    // when appSettingsFile equals qlm_svc_file or text_file character for
                    // character.
                    if (qlm_svc_file != appSettingsFile){ 
                        if (appSettingsFile != text_file)
                        {
                            // The origin is written at the top level of the document, not inside
                            // JWTSettings, and is added if absent.
                            bytecuoc |= UpdatePropertyValueCaseInsensitive(jsonObj, "QLMAllowedOrigins", allowedOrigins);
                        }
                    }
                   
                }
                
                // Save updated JSON back to file
                if (bytecuoc)
                {
                    // The whole tree is reserialized with indentation, so the original layout of
                    // the file is not kept.
                    string updatedJson = JsonConvert.SerializeObject(jsonObj, Newtonsoft.Json.Formatting.Indented);
                    System.IO.File.WriteAllText(appSettingsFile, updatedJson);
                    message = $"Updated successfully: {appSettingsFile}";
                }
                else
                {
                    message = $"No changes needed: {appSettingsFile}";
                }

            }

            catch (Exception ex)
            {
                // Any edits made in memory before the exception are discarded, because the write
                // above was not reached or did not complete.
                message = $"Error updating {appSettingsFile}: {ex.Message}";
                return false;
            }
            // True only when the file was written, which matches the "Updated successfully"
            // message.
            return bytecuoc;
        }
        
        /// <summary>
        /// Gets a JSON property by name, case-insensitive
        /// </summary>
        private static JProperty GetPropertyCaseInsensitive(JObject obj, string propertyName)
        {
            string searchName = propertyName;
            // Returns the first match in document order, so if a file holds two keys differing
            // only in case, the later one is neither read nor updated.
            return obj.Properties().FirstOrDefault(p => string.Equals(p.Name, searchName, StringComparison.OrdinalIgnoreCase));
        }
        
        /// <summary>
        /// Updates a property value if it differs from the new value
        /// Returns true if the value was changed
        /// </summary>
        private static bool UpdatePropertyValueCaseInsensitive(JObject obj, string propertyName, string newValue)
        {
            JProperty prop = GetPropertyCaseInsensitive(obj, propertyName);
            if (prop != null)
            {
                // The existing value is compared as a string, so a number 5 and a new value "5"
                // count as equal and nothing is rewritten.
                if (prop.Value.Value<string>() != newValue)
                {
                    prop.Value = newValue;
                    return true;
                }
            }
            else
            {
                // Adding a missing key is reported as a change, which causes the file to be saved.
                obj.Add(propertyName, newValue);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Updates a bool property value if it differs from the new value
        /// Returns true if the value was changed
        /// </summary>
        private static bool UpdatePropertyValueCaseInsensitiveBool(JObject obj, string propertyName, bool newValue)
        {
            JProperty prop = GetPropertyCaseInsensitive(obj, propertyName);
            if (prop != null)
            {
                // Compares after converting the existing JSON value to bool; the value is replaced
                // only when the two differ.
                if (prop.Value.Value<bool>() != newValue)
                {
                    prop.Value = newValue;
                    return true;
                }
            }
            else
            {
                obj.Add(propertyName, newValue);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Updates an int property value if it differs from the new value
        /// Returns true if the value was changed
        /// </summary>
        private static bool UpdatePropertyValueCaseInsensitiveInt(JObject obj, string propertyName, int newValue)
        {
            // Same lookup, compare and add pattern as the string version, but it compares and
            // stores an int.
            JProperty prop = GetPropertyCaseInsensitive(obj, propertyName);
            if (prop != null)
            {
                if (prop.Value.Value<int>() != newValue)
                {
                    prop.Value = newValue;
                    return true;
                }
            }
            else
            {
                obj.Add(propertyName, newValue);
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Builds a SQL Server connection string from individual parameters
        /// </summary>
        private static string BuildConnectionString(string dbServer, string dbName, string dbUser, string dbPassword, bool azureService)
        {
            // An empty result tells ApplyAppSettingsFile to leave QLMConnection alone; user and
            // password may be empty and are inserted as they are.
            if (string.IsNullOrEmpty(dbServer) || string.IsNullOrEmpty(dbName))
            {
                return string.Empty;
            }
            
            // Encryption is required only for Azure; TrustServerCertificate stays True in both
            // modes.
            string encrypt = azureService ? "True" : "False";
            // For server db1 and database Qlm, not Azure, this starts
            // "Encrypt=False;TrustServerCertificate=True;Data Source=db1;Initial Catalog=Qlm;".
            string connectionString = $"Encrypt={encrypt};TrustServerCertificate=True;Data Source={dbServer};Initial Catalog={dbName};User ID={dbUser};Password={dbPassword};";
            
            return connectionString;
        }

        /// <summary>
        /// Returns the URL segment right before the service folder, with a leading separator
        /// </summary>
        private static string ExtractUrlSegmentBeforeMarker(string webServiceUrl)
        {
            if (string.IsNullOrEmpty(webServiceUrl))
            {
                return string.Empty;
            }

            try
            {
                // Uri.Segments keeps trailing slashes, so a path /customer_v20/qlm.qwebsvc becomes
                // "/", "customer_v20/" and "qlm.qwebsvc".
                string[] segments = new Uri(webServiceUrl).Segments;

                foreach (var (segment, index) in segments.Select((s, n) => (s, n)))
                {
                    // Matches by suffix ignoring case, so any segment ending in qlm.qwebsvc counts
                    // as the service folder.
                    if (!segment.TrimEnd('/').EndsWith("qlm.qwebsvc", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    // Index 0 is the root "/", so a folder exists only when the match is at index
                    // 2 or later; the example above yields "/customer_v20".
                    return index > 1 ? "/" + segments[index - 1].TrimEnd('/') : string.Empty;
                }

                return string.Empty;
            }
            catch
            {
                // A URL that Uri cannot parse gives an empty string instead of throwing.
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Extracts customer folder from WebServiceUrl
        /// Example: http://203.0.113.10:8080/customer_v20/qlm.qwebsvc -> returns "customer_v20", or an empty string if there is no such folder
        /// </summary>
        public static string ExtractCustomerFolderFromUrl(string webServiceUrl)
        {
            if (string.IsNullOrEmpty(webServiceUrl))
            {
                return string.Empty;
            }
            
            try
            {
                // Throws for relative or malformed URLs, and the catch below then returns an empty
                // string.
                Uri uri = new Uri(webServiceUrl);
                string[] segments = uri.Segments;

                // Return the segment right before the service folder segment (if present)
                for (int i = 0; i < segments.Length; i++)
                {
                    // Only the first segment ending in qlm.qwebsvc is considered; the break below
                    // stops the search even when it yields nothing.
                    if (segments[i].TrimEnd('/').EndsWith("qlm.qwebsvc", StringComparison.OrdinalIgnoreCase))
                    {
                        // Index 0 is always the root "/", so index 1 means the service sits
                        // directly under the host and there is no customer folder.
                        if (i > 1)
                        {
                            var customerFolder = segments[i - 1].TrimEnd('/');
                            return customerFolder;
                        }
                        break;
                    }
                }

                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Extracts the part of the path after the specified root Folder.
        /// </summary>
        public static string ExtractPathAfterFolder(string filePath, string rootFolder)
        {
            if (string.IsNullOrEmpty(filePath) || string.IsNullOrEmpty(rootFolder))
                return string.Empty;

            try
            {
                // Normalize the path
                var normalized = System.IO.Path.GetFullPath(filePath);
                // GetFullPath resolves relative paths against the process's current directory, so
                // the result depends on where the process runs.
                if (string.IsNullOrEmpty(normalized)) return string.Empty;

                // Empty entries are dropped, so doubled or trailing separators create no blank
                // parts; a drive such as "C:" remains a part.
                var parts = normalized.Split(new[] { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);

                // Find the first folder matching the root folder
                int rootIndex = -1;
                // The first part matching ignoring case wins, so an earlier folder with the same
                // name as the root takes precedence.
                for (int i = 0; i < parts.Length; i++)
                {
                    if (parts[i].Equals(rootFolder, StringComparison.OrdinalIgnoreCase))
                    {
                        rootIndex = i;
                        break;
                    }
                }
                // Returns empty when the root name is not found or is the last part, since nothing
                // follows it.
                if (rootIndex < 0 || rootIndex >= parts.Length - 1)
                    return string.Empty;

                var resultParts = new List<string>();
                // Every part after the root is taken, file name included, so the result always
                // ends with the file name.
                for (int i = rootIndex + 1; i < parts.Length; i++)
                {
                    
                    resultParts.Add(parts[i]);
                }

                // Every part after the root is joined with '/'. The result is stored as
                // DefaultCustomerFolder, so changing this changes what every non-Azure file receives.
                return string.Join("/", resultParts);
            }
            catch
            {
                // Paths that GetFullPath rejects give an empty string, which then becomes the
                // DefaultCustomerFolder or its suffix.
                return string.Empty;
            }
        }
    }
}
