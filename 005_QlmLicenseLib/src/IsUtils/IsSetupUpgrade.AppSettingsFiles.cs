/*
 * Rewrites the database, server and customer-portal settings in four AppSettings.json files under
 * a root folder. UpdateAppSettingsFiles builds the JSON connection string and the portal host
 * once, then hands them to UpdateJsonConfigFile for each file. That method parses the file, edits
 * it through SetStringProperty and the case-insensitive FindPropertyByName, and writes it back
 * only when a value changed. The URL helpers derive QlmClientWebServiceUrl from two pieces: the
 * folder in front of "api" in the web service URL, and the settings file's path below the root
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IsUtils
{
    public partial class IsSetupUpgrade
    {
        /// <summary>
        /// Returns true if at least one file was rewritten. messages gets exactly one entry per
        /// file, in array order, including entries for missing files and errors.
        /// </summary>
        public static bool UpdateAppSettingsFiles(string rootFolder, string dbServer, string dbName, string dbUser, string dbPassword, string communicationEncryptionKey, string adminEncryptionKey, string webServiceUrl, bool azureService, string customerPortalAppUrl, out List<string> messages)
        {
            bool flag = false;
            string connectionString = BuildDatabaseConnectionString(dbServer, dbName, dbUser, dbPassword, azureService);
            string host = string.Empty;
            messages = new List<string>();
            if (!string.IsNullOrEmpty(customerPortalAppUrl))
            {
                try
                {
                    // GetLeftPart(Authority) keeps only the scheme, host and port and drops the
                    // path and query. An unparsable URL is swallowed and host stays empty, so no
                    // CustomerPortalAppUrl is written anywhere.
                    host = new Uri(customerPortalAppUrl).GetLeftPart(UriPartial.Authority);
                }
                catch
                {
                }
            }
            string[] jsonFiles = new string[]
            {
                Path.Combine(rootFolder, "QlmLicensePortalWs","AppSettings.json"),
                Path.Combine(rootFolder, "QlmAdmin","AppSettings.json"),
                Path.Combine(rootFolder, "QlmLicense","AppSettings.json"),
                Path.Combine(rootFolder, "asp.net/QlmLicenseCustomerServices","appsettings.json")
            };
            // Every file is attempted, and the results are OR-ed. A missing or failing file
            // therefore does not hide an update made to another file.
            for (int i = 0; i < jsonFiles.Length; i++)
            {
                string msg;
                bool result = UpdateJsonConfigFile(jsonFiles[i], rootFolder, connectionString, communicationEncryptionKey, adminEncryptionKey, webServiceUrl, azureService, host, out msg);
                messages.Add(msg);
                flag |= result;
            }
            return flag;
        }

        /// <summary>
        /// Returns true only when the file was rewritten. The customerPortalAppUrl parameter
        /// receives the host computed by the caller, not the full URL.
        /// </summary>
        private static bool UpdateJsonConfigFile(string jsonPath, string rootFolder, 
            string connectionString, string communicationEncryptionKey, 
            string adminEncryptionKey, string webServiceUrl, bool azureService, string customerPortalAppUrl, out string outMsg)
        {
            outMsg = string.Empty;
            bool result = false;
            if (!File.Exists(jsonPath))
            {
                outMsg = "File not found: " + jsonPath;
                return false;
            }
            try
            {
                JObject root = JObject.Parse(File.ReadAllText(jsonPath));

                // ConnectionString is only replaced when it already exists under Storage; unlike
                // the Server keys, it is never added. An empty connection string skips this step.
                // If Storage is not an object, the cast throws and the catch below reports an
                // error.
                JProperty storageSection = FindPropertyByName(root, "Storage");
                if (storageSection != null && !string.IsNullOrEmpty(connectionString))
                {
                    JProperty connectionStringProperty = FindPropertyByName((JObject)storageSection.Value, "ConnectionString");
                    if (connectionStringProperty != null && connectionStringProperty.Value.Value<string>() != connectionString)
                    {
                        connectionStringProperty.Value = new JValue(connectionString);
                        result = true;
                    }
                }

                JProperty serverSection = FindPropertyByName(root, "Server");
                if (serverSection != null)
                {
                    JObject serverObject = (JObject)serverSection.Value;
                    // Missing Server keys are added. AzureService is stored as the string "True"
                    // or "False" from bool.ToString, not as a JSON boolean.
                    result |= SetStringProperty(serverObject, "CommunicationEncryptionKey", communicationEncryptionKey);
                    result |= SetStringProperty(serverObject, "AdminEncryptionKey", adminEncryptionKey);
                    result |= SetStringProperty(serverObject, "WebServiceUrl", webServiceUrl);
                    result |= SetStringProperty(serverObject, "AzureService", azureService.ToString());

                    if (azureService)
                    {
                        // For Azure the client URL is cleared to an empty string rather than
                        // removed.
                        result |= SetStringProperty(serverObject, "QlmClientWebServiceUrl", "");
                    }
                    else
                    {
                        // Example: the web service path "/qlm/api/" gives "/qlm". Root folder
                        // "C:\Sites\Root\" gives the name "Root". The file
                        // "C:\Sites\Root\QlmAdmin\AppSettings.json" gives "/QlmAdmin", so the
                        // result is "/qlm/QlmAdmin".
                        string webServiceFolder = ExtractWebServiceFolder(webServiceUrl);
                        // Trimming the trailing separator first keeps GetFileName from returning
                        // an empty string for a path like "C:\Sites\Root\".
                        string rootFolderName = Path.GetFileName(rootFolder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
                        string serviceUrl = ExtractPathAfterFolder(jsonPath, rootFolderName);
                        string clientWebServiceUrl = string.IsNullOrEmpty(webServiceFolder) ? serviceUrl : string.Format("{0}{1}", webServiceFolder, serviceUrl);
                        result |= SetStringProperty(serverObject, "QlmClientWebServiceUrl", clientWebServiceUrl);
                    }
                }
                if (string.IsNullOrEmpty(customerPortalAppUrl) == false)
                {
                    // Both checks are case-sensitive substring matches on the full path. The key
                    // is added at the top level of the document, not under Server.
                    if (jsonPath.Contains("QlmAdmin"))
                    {
                        if (jsonPath.Contains("AppSettings.json"))
                        {
                            result |= SetStringProperty(root, "CustomerPortalAppUrl", customerPortalAppUrl);
                        }
                    }
                }

                if (result)
                {
                    // The whole file is rewritten with indented formatting, so the original layout
                    // is not preserved.
                    File.WriteAllText(jsonPath, root.ToString(Newtonsoft.Json.Formatting.Indented));
                    outMsg = "Updated file: " + jsonPath;
                }
                else
                {
                    outMsg = "No value updated in file: " + jsonPath;
                }
            }
            catch (Exception ex)
            {
                // Parse, cast and IO errors all end here with false. Because writing is the last
                // step, a file that fails before the write is left unchanged.
                outMsg = "Error updating file " + jsonPath + ": " + ex.Message;
                return false;
            }
            return result;
        }

        private static JProperty FindPropertyByName(JObject obj, string propertyName)
        {
            // Returns the first property whose name matches ignoring case, or null if none does.
            return obj.Properties().FirstOrDefault(p => StringComparer.OrdinalIgnoreCase.Equals(p.Name, propertyName));
        }

        /// <summary>
        /// Returns true when the value was replaced or the property was added. A missing property
        /// is appended to the end of the given object. An existing value is converted with
        /// Value&lt;string&gt;() before it is compared.
        /// </summary>
        private static bool SetStringProperty(JObject root, string propertyName, string newValue)
        {
            JProperty prop = FindPropertyByName(root, propertyName);
            if (prop != null)
            {
                if (prop.Value.Value<string>() != newValue)
                {
                    prop.Value = new JValue(newValue);
                    return true;
                }
            }
            else
            {
                root.Add(propertyName, new JValue(newValue));
                return true;
            }
            return false;
        }
        /// <summary>
        /// Same replace-or-add pattern as SetStringProperty, comparing after converting the
        /// existing value with Value&lt;bool&gt;().
        /// </summary>
        private static bool SetBooleanProperty(JObject root, string propertyName, bool newValue)
        {
            JProperty prop = FindPropertyByName(root, propertyName);
            if (prop != null)
            {
                if (prop.Value.Value<bool>() != newValue)
                {
                    prop.Value = new JValue(newValue);
                    return true;
                }
            }
            else
            {
                root.Add(propertyName, new JValue(newValue));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same replace-or-add pattern, comparing after converting the existing value with
        /// Value&lt;int&gt;().
        /// </summary>
        private static bool SetIntegerProperty(JObject root, string propertyName, int newValue)
        {
            JProperty prop = FindPropertyByName(root, propertyName);
            if (prop != null)
            {
                if (prop.Value.Value<int>() != newValue)
                {
                    prop.Value = new JValue(newValue);
                    return true;
                }
            }
            else
            {
                root.Add(propertyName, new JValue(newValue));
                return true;
            }
            return false;
        }

        private static string BuildDatabaseConnectionString(string dbServer, string dbName, string dbUser, string dbPassword, bool azureService)
        {
            // An empty server or database name yields an empty string, which makes
            // UpdateJsonConfigFile leave Storage untouched.
            if (string.IsNullOrEmpty(dbServer) || string.IsNullOrEmpty(dbName))
            {
                return string.Empty;
            }
            string provider = azureService ? "Azure" : "SqlServer";
            // The result is a JSON object written as a string, and it becomes the ConnectionString
            // value. The provider is "Azure" when azureService is set and "SqlServer" otherwise.
            return "{\"Provider\":\"" + provider + "\",\"DataSource\":\"" + dbServer + "\",\"InitialCatalog\":\"" + dbName + "\",\"UserId\":\"" + dbUser + "\",\"Password\":\"" + dbPassword + "\"}";
        }

        /// <summary>
        /// Uri.Segments for the path "/qlm/api/" is "/", "qlm/", "api/". The first "api" is at
        /// index 2, so the method returns "/qlm". If "api" sits directly under the root (index 1),
        /// the i &gt; 1 test fails and the result is empty. Only the first "api" segment is
        /// considered, and an unparsable URL also returns empty.
        /// </summary>
        private static string ExtractWebServiceFolder(string webServiceUrl)
        {
            if (string.IsNullOrEmpty(webServiceUrl))
            {
                return string.Empty;
            }
            try
            {
                string[] parts = new Uri(webServiceUrl).Segments;

                for (int i = 0; i < parts.Length; i++)
                {
                    if (string.Equals(parts[i].TrimEnd('/'), "api", StringComparison.OrdinalIgnoreCase))
                    {
                        if (i > 1)
                        {
                            string folder = parts[i - 1].TrimEnd('/');
                            return "/" + folder;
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
        /// Uses the same segment search as ExtractWebServiceFolder but returns the folder without a
        /// leading slash, for example "qlm" for "/qlm/api/".
        /// </summary>
        public static string ExtractCustomerFolderFromUrl(string webServiceUrl)
        {
            if (string.IsNullOrEmpty(webServiceUrl))
            {
                return string.Empty;
            }
            try
            {
                string[] parts = new Uri(webServiceUrl).Segments;

                for (int i = 0; i < parts.Length; i++)
                {
                    if (string.Equals(parts[i].TrimEnd('/'), "api", StringComparison.OrdinalIgnoreCase))
                    {
                        if (i > 1)
                        {
                            string folder = parts[i - 1].TrimEnd('/');
                            return folder;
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
        /// Splits the file's directory into its parts and finds the first part equal to rootFolder,
        /// ignoring case. The parts after it are joined with "/". Example:
        /// "C:\Sites\Root\asp.net\QlmLicenseCustomerServices\appsettings.json" with "Root" gives
        /// "/asp.net/QlmLicenseCustomerServices".
        /// </summary>
        public static string ExtractPathAfterFolder(string filePath, string rootFolder)
        {
            if (string.IsNullOrEmpty(filePath) || string.IsNullOrEmpty(rootFolder))
            {
                return string.Empty;
            }
            try
            {
                string directory = Path.GetDirectoryName(filePath);
                if (string.IsNullOrEmpty(directory))
                {
                    return string.Empty;
                }
                string[] parts = directory.Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
                int folderIndex = -1;
                for (int i = 0; i < parts.Length; i++)
                {
                    if (string.Equals(parts[i], rootFolder, StringComparison.OrdinalIgnoreCase))
                    {
                        folderIndex = i;
                        break;
                    }
                }
                // If the root folder is not found, or it is the file's own directory, the result
                // falls back to "/" plus that directory's last name.
                if (folderIndex < 0 || folderIndex >= parts.Length - 1)
                {
                    return "/" + Path.GetFileName(directory);
                }
                List<string> builtParts = new List<string>();
                for (int i = folderIndex + 1; i < parts.Length; i++)
                {
                    builtParts.Add(parts[i]);
                }
                return "/" + string.Join("/", builtParts);
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
