/*
 * Reads upgrade values from legacy configuration files under a main directory and writes them into
 * newer JSON settings files. ExtractLegacySettings checks fixed relative paths in a set order. It
 * gathers a connection string, two encryption keys and a web service URL, and logs each step in a
 * message list. UpdateAllAppSettings then takes those values and rewrites each site's
 * appsettings.json, the lic_admin JWT secret and the admin UI settings file. Every JSON edit goes
 * through JsonNode with case-insensitive key matching, and a timestamped backup is made before any
 * file is overwritten. A missing target file counts as success, while exceptions become messages
 * and a false result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace PelreBex
{
    /// <summary>
    /// Provides centralized upgrade-data extraction and settings persistence logic for services.
    /// </summary>
    public partial class IsSetupUpgrade
    {
        /// <summary>
        /// Extracts Portal database and web service settings from legacy 10.9 web.config files.
        /// </summary>
        /// <param name="mainDirectory">Application main directory selected by the user.</param>
        /// <param name="connectionString">Uncrypted new Portal.API database connection string.</param>
        /// <param name="communicationEncryptionKey">Extracted crypted communication encryption key.</param>
        /// <param name="adminEncryptionKey">Extracted crypted administration encryption key.</param>
        /// <param name="webServiceUrl">Extracted web service URL, if available.</param>
        /// <param name="messages">Diagnostic messages collected during extraction.</param>
        /// <returns>True when all required Portal upgrade values could be extracted; otherwise, false.</returns>
        public static bool ExtractLegacySettings(string mainDirectory, out string connectionString, out string communicationEncryptionKey, out string adminEncryptionKey, out string webServiceUrl, out List<string> messages)
        {
            // Holds the candidate server config path. Every out value starts as an empty string,
            // so callers never receive null even when no source file exists.
            string QlmServerSettings = null;
            connectionString = string.Empty;
            communicationEncryptionKey = string.Empty;
            messages = new List<string>();
            adminEncryptionKey = string.Empty;
            webServiceUrl = string.Empty;
            // Current upgrade flow: server
            QlmServerSettings = Path.Combine(mainDirectory, "qlmserverservice.exe.config");
            // qlmserverservice.exe.config is preferred, and web.config is tried only when it is
            // absent. When neither file exists, the connection string and both keys stay empty and
            // the method ends up returning false.
            if (!File.Exists(QlmServerSettings))
            {
                QlmServerSettings = Path.Combine(mainDirectory, "web.config");
            }
            if (File.Exists(QlmServerSettings))
            {
                messages.Add("Trying to extract Portal data from " + QlmServerSettings);
                // Only on success are the three values copied out. On failure they stay empty, and
                // the helper's message is logged with a failure prefix.
                if (ExtractQlmSettingsFromWebConfig(
                    QlmServerSettings,
                    out string extractedCommunicationKey,
                    out string extractedAdminKey,
                    out string extractedConnectionString,
                    out string messageServer))
                {
                    communicationEncryptionKey = extractedCommunicationKey;
                    adminEncryptionKey = extractedAdminKey;
                    connectionString = extractedConnectionString;
                    messages.Add("Qlm Server settings extracted successfully: " + messageServer);
                }
                else
                {
                    messages.Add("Portal settings extraction failed: " + messageServer);
                }
            }
            // This label is passed to the helper together with the path. It is changed in step
            // with the path below, so the helper's message names the source that was actually
            // read.
            string webConfigSource = "CustMgmtSettings.xml";
            string webConfigPath = Path.Combine(mainDirectory, "customersite", "app", "CustMgmtSettings.xml");
            // Try admin settings alternative
            if (!File.Exists(webConfigPath))
            {
                // This second candidate is used only when the customersite/app file is missing. If
                // neither file exists, this source adds no message at all.
                webConfigPath = Path.Combine(mainDirectory, "customersite", "qlm302_license_server", "CustMgmtSettings.xml");
                webConfigSource = "qlmserviceadmin shared settings";
            }
            if (File.Exists(webConfigPath))
            {
                messages.Add("Trying to extract Portal data from " + webConfigPath);
                // Only the service URL is taken from this source. When the helper reports failure,
                // nothing is logged here, unlike the server branch above.
                if (ExtractQlmSettingsFromCustomerSiteWebConfig(webConfigPath, webConfigSource, out _,    // extracted Portal connection string - not used by this flow
                    out _,   
                    out _,// extracted encrypted communication key - not used by this flow
                    out string serviceUrl, 
                    out string message))
                {
                    // A successful extraction that yields an empty URL leaves webServiceUrl empty,
                    // so the Portal.API fallback below still runs.
                    if (!string.IsNullOrEmpty(serviceUrl))
                    {
                        webServiceUrl = serviceUrl;
                    }
                    messages.Add(message);
                }
            }
            // Fallback source only for Web Service URL
            if (string.IsNullOrEmpty(webServiceUrl))
            {
                // This fallback is consulted only when the customer-site sources produced no URL.
                // Its keys and connection string are discarded, so it can never change the return
                // value.
                string fallbackWebConfigPath = Path.Combine(mainDirectory, "QlmPortal.API", "web.config");
                if (File.Exists(fallbackWebConfigPath))
                {
                    messages.Add("Trying to extract Portal data from " + fallbackWebConfigPath);
                    if (ExtractQlmSettingsFromPortalWebConfig(
                        fallbackWebConfigPath,
                        out _,       // extracted encrypted communication key - not used by this flow
                        out _  ,     // extracted encrypted administration key - not used by this flow
                        out _,       // extracted Portal connection string - not used by this flow
                        out string fallbackWebServiceUrl,
                        out string fallbackMessage))
                    {
                        if (!string.IsNullOrEmpty(fallbackWebServiceUrl))
                        {
                            webServiceUrl = fallbackWebServiceUrl;
                        }
                        messages.Add(fallbackMessage);
                    }
                }
            }
            if (!string.IsNullOrEmpty(webServiceUrl))
            {
                // The suffix test ignores case, so a value such as ".../QLMSERVICEUI" is converted
                // as well.
                if (webServiceUrl.EndsWith("qlmserviceui", StringComparison.OrdinalIgnoreCase))
                {
                    webServiceUrl = ConvertQlmServerUiToWebServiceUrl(webServiceUrl);
                    messages.Add("Converted server UI value to Web Service URL: " + webServiceUrl);
                }
            }
            // The result depends only on the connection string and the two keys. The URL is
            // optional, so true can come back with an empty webServiceUrl, and a false result is
            // explained only through messages.
            if (!string.IsNullOrEmpty(connectionString) && !string.IsNullOrEmpty(communicationEncryptionKey) && !string.IsNullOrEmpty(adminEncryptionKey))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Maps a URL ending in the server UI segment to the admin segment. Any other input is
        /// returned unchanged, including null or empty input.
        /// </summary>
        private static string ConvertQlmServerUiToWebServiceUrl(string webServiceUrl)
        {
            // Server UI endpoint must become the admin endpoint
            if (!string.IsNullOrEmpty(webServiceUrl) && webServiceUrl.EndsWith("qlmserviceui", StringComparison.OrdinalIgnoreCase))
            {
                webServiceUrl = Regex.Replace(webServiceUrl, @"/qlmserviceui$", "/qlmserviceadmin", RegexOptions.IgnoreCase);
                webServiceUrl = Regex.Replace(webServiceUrl, @":\d{2,5}/qlmserviceui$", "/qlmserviceadmin", RegexOptions.IgnoreCase);
            }
            return webServiceUrl;
        }
        /// <summary>
        /// Updates all application configuration files with upgrade-related settings.
        /// </summary>
        /// <param name="mainDirectory">Application main directory.</param>
        /// <param name="connectionString">New Portal.API database connection string.</param>
        /// <param name="communicationEncryptionKey">Communication encryption key.</param>
        /// <param name="adminEncryptionKey">Administration encryption key.</param>
        /// <param name="webServiceUrl">Extracted web service URL.</param>
        /// <param name="messages">Diagnostic messages collected during updating.</param>
        /// <returns>True when all target files were updated; otherwise, false.</returns>
        public static bool UpdateAllAppSettings(string mainDirectory, string connectionString, string communicationEncryptionKey, string adminEncryptionKey, string webServiceUrl, out List<string> messages)
        {
            // The message list is created before the try block, so the catch can still report into
            // it.
            messages = new List<string>();
            // Failures are accumulated rather than returned early. Every target is attempted even
            // after an earlier one fails.
            bool ok = true;

            try
            {
                // Taken from the last segment of mainDirectory. For example,
                // "C:\inetpub\wwwroot\Qlm" gives "Qlm", and so a path base of
                // "/Qlm/QlmPortal.API".
                string rootFolderName = new DirectoryInfo(mainDirectory).Name;
                // Portal.API's new web.config connection string must not be encrypted in appsettings.json
                connectionString = sqlDecryptor(connectionString);
                // Update QlmPortal.API appsettings.json
                string appSettingsPath = Path.Combine(mainDirectory, "QlmPortal.API", "appsettings.json");
                string pathBase = "/" + rootFolderName + "/QlmPortal.API";
                // Portal.API receives an empty URL, so its QlmAdminWebServiceUrl and EmailSettings
                // entries are left as they are. The three sites below receive the extracted URL.
                if (!UpdateAppSettingsJsonFile(appSettingsPath, pathBase, connectionString, communicationEncryptionKey, adminEncryptionKey, string.Empty, messages))
                {
                    ok = false;
                }
                // Update Admin Website appsettings.json
                string adminAppSettingsPath = Path.Combine(mainDirectory, "admin", "appsettings.json");
                pathBase = "/" + rootFolderName + "/admin";
                if (!UpdateAppSettingsJsonFile(adminAppSettingsPath, pathBase, connectionString, communicationEncryptionKey, adminEncryptionKey, webServiceUrl, messages))
                {
                    ok = false;
                }
                // Update License Admin Website appsettings.json
                string licAdminAppSettingsPath = Path.Combine(mainDirectory, "lic_admin", "appsettings.json");
                pathBase = "/" + rootFolderName + "/lic_admin";
                if (!UpdateAppSettingsJsonFile(licAdminAppSettingsPath, pathBase, connectionString, communicationEncryptionKey, adminEncryptionKey, webServiceUrl, messages))
                {
                    ok = false;
                }
                // The JWT check runs on the lic_admin file after its regular update, so it reads
                // the file as already rewritten.
                if (!UpdateJwtSecretKeyIfRequired(licAdminAppSettingsPath, messages))
                {
                    ok = false;
                }
                // The UI settings file gets its StatusService endpoints from the same web service
                // URL that the appsettings files receive.
                if (!UpdateAdminWebServiceUrlIfRequired(Path.Combine(mainDirectory, "admin", "QlmServerConfigUISettings.json"), webServiceUrl, messages))
                {
                    ok = false;
                }
                // Update QlmLicenseWebsite appsettings.json
                string qlmLicenseWebsiteAppSettingsPath = Path.Combine(mainDirectory, "QlmLicenseWebsite", "appsettings.json");
                pathBase = "/" + rootFolderName + "/QlmLicenseWebsite";
                if (!UpdateAppSettingsJsonFile(qlmLicenseWebsiteAppSettingsPath, pathBase, connectionString, communicationEncryptionKey, adminEncryptionKey, webServiceUrl, messages))
                {
                    ok = false;
                }

                // True only when every step returned true. Skipped missing files also count as
                // true.
                return ok;
            }
            catch (Exception e)
            {
                // Catches exceptions raised outside the per-file helpers, for example from
                // DirectoryInfo with an invalid path or from sqlDecryptor. Those happen before any
                // file is written.
                messages.Add("Error updating app settings: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Updates a single JSON application settings file.
        /// </summary>
        /// <param name="appSettingsPath">Full path of the application settings file.</param>
        /// <param name="pathBase">Base path used by IIS or reverse proxy routing.</param>
        /// <param name="connectionString">Database connection string.</param>
        /// <param name="communicationEncryptionKey">Communication encryption key.</param>
        /// <param name="adminEncryptionKey">Administration encryption key.</param>
        /// <param name="webServiceUrl">Web service URL.</param>
        /// <param name="messages">Diagnostic messages collected during updating.</param>
        /// <returns>True when update succeeds or target file does not exist; otherwise, false.</returns>
        public static bool UpdateAppSettingsJsonFile(string appSettingsPath, string pathBase, string connectionString, string communicationEncryptionKey, string adminEncryptionKey, string webServiceUrl, List<string> messages)
        {
            // A missing file is treated as success, so an absent site folder does not fail the
            // whole upgrade.
            if (!File.Exists(appSettingsPath))
            {
                // The messages argument may be null, so every Add in this method is guarded.
                if (messages != null)
                {
                    messages.Add("Skipping update. File not found: " + appSettingsPath);
                }
                return true;
            }
            if (messages != null)
            {
                messages.Add("Updating file: " + appSettingsPath);
            }
            try
            {
                string json = File.ReadAllText(appSettingsPath);
                // Comments and trailing commas are tolerated on read. Skipped comments are not
                // kept, so a rewritten file loses them.
                JsonDocumentOptions parseOptions = new JsonDocumentOptions
                {
                    CommentHandling = JsonCommentHandling.Skip,
                    AllowTrailingCommas = true
                };
                JsonNode rootNode = JsonNode.Parse(json, documentOptions: parseOptions);
                // JsonNode.Parse returns null when the whole document is the literal null.
                if (rootNode == null)
                {
                    if (messages != null)
                    {
                        messages.Add("Could not read JSON settings from file: " + appSettingsPath);
                    }
                    return false;
                }
                bool hasChanges = false;
                // An empty input skips its key, leaving whatever value the file already holds. The
                // same rule applies to every value below.
                if (!string.IsNullOrEmpty(connectionString))
                {
                    // The section name is matched case-sensitively by the indexer. If the section
                    // is not an object, AsObject throws, and the catch below reports it.
                    JsonObject connectionStrings = rootNode["ConnectionStrings"]?.AsObject();
                    if (connectionStrings != null)
                    {
                        // The value written is the result of NormalizeSqlServerHostName, not the
                        // raw connection string.
                        string normalizedConnectionString = NormalizeSqlServerHostName(connectionString);

                        // SetJsonValueIgnoreCase always returns true. hasChanges therefore means
                        // "a value was written", even when it equals the old one.
                        if (SetJsonValueIgnoreCase(connectionStrings, "QlmConnStr", normalizedConnectionString))
                        {
                            hasChanges = true;
                        }
                    }
                }
                // Only a root key spelled exactly "configuration" is found. Without it, PathBase,
                // both keys and the URL are silently skipped.
                JsonObject configuration = rootNode["configuration"]?.AsObject();
                if (configuration != null)
                {
                    if (!string.IsNullOrEmpty(pathBase))
                    {
                        if (SetJsonValueIgnoreCase(configuration, "PathBase", pathBase))
                        {
                            hasChanges = true;
                        }
                    }
                    if (!string.IsNullOrEmpty(communicationEncryptionKey))
                    {
                        if (SetJsonValueIgnoreCase(configuration, "QlmCommunicationsEncryptionKey", communicationEncryptionKey))
                        {
                            hasChanges = true;
                        }
                    }                    
                    if (!string.IsNullOrEmpty(adminEncryptionKey))
                    {
                        if (SetJsonValueIgnoreCase(configuration, "QlmAdminEncryptionKey", adminEncryptionKey))
                        {
                            hasChanges = true;
                        }
                    }
                    if (!string.IsNullOrEmpty(webServiceUrl))
                    {
                        if (SetJsonValueIgnoreCase(configuration, "QlmAdminWebServiceUrl", webServiceUrl))
                        {
                            hasChanges = true;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(webServiceUrl))
                {
                    // The root-level EmailSettings entry itself is set to a string holding the
                    // scheme and authority of the URL. Whatever that entry held before is
                    // replaced.
                    if (rootNode["EmailSettings"] != null)
                    {
                        try
                        {
                            Uri uri = new Uri(webServiceUrl);
                            string emailSiteUrl = uri.Scheme + "://" + uri.Authority;

                            if (SetJsonValueIgnoreCase(rootNode.AsObject(), "EmailSettings", emailSiteUrl))
                            {
                                hasChanges = true;
                            }
                        }
                        catch
                        {
                            // ignore invalid webServiceUrl
                        }
                    }
                }
                if (hasChanges)
                {
                    // The backup is taken before the write, so the original text survives if the
                    // write fails partway.
                    string backupPath = MakeIsTimeStampedBackupCopy(appSettingsPath);
                    if (messages != null)
                    {
                        messages.Add("Backup of original file created: " + backupPath);
                    }
                    JsonSerializerOptions writeOptions = new JsonSerializerOptions
                    {
                        WriteIndented = true
                    };
                    string updatedJson = rootNode.ToJsonString(writeOptions);
                    // The indented output replaces the whole file. Formatting and any comments
                    // from the original are not preserved.
                    File.WriteAllText(appSettingsPath, updatedJson);
                    if (messages != null)
                    {
                        messages.Add("File updated: " + appSettingsPath);
                    }
                }
                // Returned even when nothing was written, because an unchanged file is not an
                // error.
                return true;
            }
            catch (Exception e)
            {
                if (messages != null)
                {
                    messages.Add("Error updating file " + appSettingsPath + ": " + e.Message);
                }
                return false;
            }
        }
        /// <summary>
        /// Gives the settings file a generated JWT secret when JwtSettings.SecretKey is missing,
        /// blank or equal to "QlmDefaultSecretKey". A missing file, a missing JwtSettings section
        /// or an existing custom key all return true without writing anything.
        /// </summary>
        public static bool UpdateJwtSecretKeyIfRequired(string appSettingsPath, List<string> messages)
        {
            string updatedJsonContent = null;

            if (!File.Exists(appSettingsPath))
            {
                if (messages != null)
                {
                    messages.Add("Skipping JsonSettings update. File not found: " + appSettingsPath);
                }
                return true;
            }
            try
            {
                string json = File.ReadAllText(appSettingsPath);
                JsonDocumentOptions parseOptions = new JsonDocumentOptions
                {
                    CommentHandling = JsonCommentHandling.Skip,
                    AllowTrailingCommas = true
                };
                JsonNode rootNode = JsonNode.Parse(json, documentOptions: parseOptions);
                if (rootNode == null)
                {
                     if (messages != null)
                    {
                        messages.Add("Could not read JSON settings from file: " + appSettingsPath);
                    }
                    return false;
                }
                // AsObject throws when the root is an array or a scalar, and the catch reports
                // that as a failed update.
                JsonObject rootObject = rootNode.AsObject();
                // JwtSettings section
                JsonNode jwtSettingsNode = FindJsonNodeIgnoreCase(rootObject, "JwtSettings");
                JsonObject jwtSettings = jwtSettingsNode?.AsObject();
                if (jwtSettings == null)
                {
                    return true;
                }
                JsonNode secretKeyNode = FindJsonNodeIgnoreCase(jwtSettings, "SecretKey");
                // GetValue<string> throws when SecretKey holds a number, an object or an array, so
                // such a file ends in the catch and returns false.
                string currentSecretKey = secretKeyNode?.GetValue<string>();
                // Keep an existing secret key unless it is empty or the default one
                if (!string.IsNullOrWhiteSpace(currentSecretKey) && !string.Equals(currentSecretKey, "QlmDefaultSecretKey", StringComparison.Ordinal))
                {
                    return true;
                }
                // Generate new random key
                string generatedKey = GenerateUrlSafeSecretKey();
                SetJsonValueIgnoreCase(jwtSettings, "SecretKey", generatedKey);
                // Create backup of file before set new changes
                string backupPath = MakeIsTimeStampedBackupCopy(appSettingsPath);
                if (messages != null)
                {
                    messages.Add("Backup of original file created: " + backupPath);
                }
                JsonSerializerOptions writeOptions = new JsonSerializerOptions
                {
                    WriteIndented = true
                };

                updatedJsonContent = rootNode.ToJsonString(writeOptions);
                File.WriteAllText(appSettingsPath, updatedJsonContent);
                if (messages != null)
                {
                    messages.Add("File updated: " + appSettingsPath);
                }
                return true;
            }
            catch (Exception e)
            {
                if (messages != null)
                {
                    messages.Add("Error updating file " + appSettingsPath + ": " + e.Message);
                }
                return false;
            }
        }
        /// <summary>
        /// 48 random bytes encode to exactly 64 Base64 characters with no padding, because 48 is
        /// divisible by 3. Replacing '+' and '/' gives the URL-safe alphabet.
        /// </summary>
        private static string GenerateUrlSafeSecretKey()
        {
            byte[] randomBytes = new byte[48];
            using (System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                rng.GetBytes(randomBytes);
            }
            return Convert.ToBase64String(randomBytes).Replace('+', '-').Replace('/', '_').TrimEnd('=');
        }
        /// <summary>
        /// Updates admin web service URL inside QlmServerConfigUISettings.json.
        /// </summary>
        /// <param name="qlmServerConfigUiSettingsPath">Full path of QlmServerConfigUISettings.json file.</param>
        /// <param name="webServiceUrl">Extracted web service URL to write into key.</param>
        /// <param name="messages">Diagnostic messages collected during updating.</param>
        /// <returns>True when update succeeds or update is not required; otherwise, false.</returns>
        private static bool UpdateAdminWebServiceUrlIfRequired(string qlmServerConfigUiSettingsPath, string webServiceUrl, List<string> messages)
        {
            // A missing UI settings file is treated as success, just as in the appsettings
            // updates.
            if (!File.Exists(qlmServerConfigUiSettingsPath))
            {
                if (messages != null)
                {
                    messages.Add("Skipping update. File not found: " + qlmServerConfigUiSettingsPath);
                }
                return true;
            }
            if (messages != null)
            {
                messages.Add("Updating file: " + qlmServerConfigUiSettingsPath);
            }
            try
            {
                // An empty base URL is treated as nothing to update and returns true, so an
                // upgrade with no extracted URL does not fail here.
                string baseUrl = ExtractBaseUrlFromWebServiceUrl(webServiceUrl);
                if (string.IsNullOrEmpty(baseUrl))
                {
                    if (messages != null)
                    {
                        messages.Add("Could not extract base URL from web service URL: " + webServiceUrl);
                    }
                    return true;
                }
                baseUrl = baseUrl.TrimEnd('/');
                string json = File.ReadAllText(qlmServerConfigUiSettingsPath);
                // Parsed with default options, unlike the appsettings files. Comments or trailing
                // commas here raise an exception, which is caught below and returns false.
                JsonNode rootNode = JsonNode.Parse(json);
                if (rootNode == null)
                {
                    if (messages != null)
                    {
                        messages.Add("Could not read JSON settings from file: " + qlmServerConfigUiSettingsPath);
                    }
                    return false;
                }
                JsonObject rootObject = rootNode.AsObject();
                bool hasChanges = false;
                string webServiceQueryUrl = baseUrl + "/StatusService.asmx/StatusLongQueryString";
                // The three top-level endpoint keys are added when they are absent, because the
                // setter creates a key that does not exist yet.
                if (SetJsonValueIgnoreCase(rootObject, "WebServiceUrl", webServiceQueryUrl))
                {
                    hasChanges = true;
                }
                string trialWebServiceUrl = baseUrl + "/StatusService.asmx/CreateTrialSoft";
                if (SetJsonValueIgnoreCase(rootObject, "TrialWebServiceUrl", trialWebServiceUrl))
                {
                    hasChanges = true;
                }
                string statusServicePublicKeyCheckUrl = baseUrl + "/StatusService.asmx/GetStatusServicePublicKey";
                if (SetJsonValueIgnoreCase(rootObject, "StatusServicePublicKeyCheckUrl", statusServicePublicKeyCheckUrl))
                {
                    hasChanges = true;
                }
                // The WSDL form is written to both Url and CustomUrl.
                string webServiceBaseUrl = baseUrl + "/StatusService.asmx?wsdl";
                JsonNode webServiceNode = FindJsonNodeIgnoreCase(rootObject, "WebService");
                // The WebService section is updated only when it already exists, and is never
                // created.
                if (webServiceNode != null)
                {
                    JsonObject webService = webServiceNode.AsObject();
                    if (webService != null)
                    {
                        if (SetJsonValueIgnoreCase(webService, "Url", webServiceBaseUrl))
                        {
                            hasChanges = true;
                        }
                        if (SetJsonValueIgnoreCase(webService, "CustomUrl", webServiceBaseUrl))
                        {
                            hasChanges = true;
                        }
                    }
                }
                // As in the appsettings update, the backup and rewrite happen whenever any key was
                // set, which is always the case once this point is reached.
                if (hasChanges)
                {
                    string backupPath = MakeIsTimeStampedBackupCopy(qlmServerConfigUiSettingsPath);
                    if (messages != null)
                    {
                        messages.Add("Backup of original file created: " + backupPath);
                    }
                    JsonSerializerOptions writeOptions = new JsonSerializerOptions
                    {
                        WriteIndented = true
                    };
                    string updatedJson = rootNode.ToJsonString(writeOptions);
                    File.WriteAllText(qlmServerConfigUiSettingsPath, updatedJson);
                    if (messages != null)
                    {
                        messages.Add("File updated: " + qlmServerConfigUiSettingsPath);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                if (messages != null)
                {
                    messages.Add("Error updating file " + qlmServerConfigUiSettingsPath + ": " + e.Message);
                }
                return false;
            }
        }
        /// <summary>
        /// Writes a string under the first key that matches keyName ignoring case, keeping that
        /// key's original spelling. For example, an existing "pathbase" is updated rather than a
        /// second "PathBase" being added. With no match, the key is added using keyName's casing.
        /// </summary>
        private static bool SetJsonValueIgnoreCase(JsonObject jsonObject, string keyName, string value)
        {
            string existingKeyName = null;
            foreach (KeyValuePair<string, JsonNode> item in jsonObject)
            {
                if (string.Equals(item.Key, keyName, StringComparison.OrdinalIgnoreCase))
                {
                    existingKeyName = item.Key;
                    break;
                }
            }
            // JsonValue.Create returns null for a null string, so a null value would store JSON
            // null. Callers check for empty values before calling.
            JsonValue jsonValue = JsonValue.Create(value);
            if (existingKeyName != null)
            {
                // Only the first case-insensitive match is replaced. Another key that differs only
                // in case keeps its old value.
                jsonObject[existingKeyName] = jsonValue;
            }
            else
            {
                jsonObject[keyName] = jsonValue;
            }
            // Always true, whether or not the stored value actually changed.
            return true;
        }
    }
    }
