/*
 * Reads connection strings, encryption keys and a service URL from an earlier installation's
 * config files, then writes them into the newer JSON appsettings files under the same install
 * directory. ExtractLegacySettings runs first and fills its out values from the appserver JSON
 * file, a web.config, and the monitor's appsettings.json, in that order of preference. Those
 * values are then passed to UpdateAllAppSettings, which updates each target file in turn. Every
 * file write goes through SetJsonPropertyIgnoreCase and is preceded by CreateBackup. Each step
 * reports what it did by adding text to a shared messages list rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using QlmLicenseLib;

namespace IsUtils;

public partial class IsSetupUpgrade
{
    #region 7.0 Upgrade

    /// <summary>
    /// Extracts database connection strings and encryption keys from 
    /// legacy .config (NetFx) or .json (.NET Core) files for in-place upgrade.
    /// </summary>
    /// <include file='IS_Docs.xml' path='//Method[@name="ExtractLegacySettings"]/*'/>
    public static bool ExtractLegacySettings(string mainDirectory, out string connectionString,
        out string communicationEncryptionKey, out string adminEncryptionKey, out string webServiceUrl,
        out List<string> messages)
    {
        // Resolved path of the appserver JSON file that holds the keys and the connection string.
        string webconfigPath;
        // Resolved path of the web.config, which may sit at the install root or under nflexWeb.
        string nflexWebconfigPath;


        // Every out value starts empty, so a caller gets empty strings, not null, for anything no
        // file supplied.
        connectionString = string.Empty;
        communicationEncryptionKey = string.Empty;
        adminEncryptionKey = string.Empty;
        webServiceUrl = string.Empty;
        messages = new List<string>();

        // The lowercase file name is tried first and the capitalized name only if it is missing.
        // If both are absent, the keys and the connection string stay empty and the method returns
        // false.
        webconfigPath = Path.Combine(mainDirectory, @"appserver\qlmAspWebService.json");
        if (!File.Exists(webconfigPath))
        {
            webconfigPath = Path.Combine(mainDirectory, @"appserver\QlmAspWebService.json");
        }

        if (File.Exists(webconfigPath))
        {
            messages.Add($@"Extracting license db connection strings and encryption keys from {webconfigPath}");
            // The three values are copied out only when the read succeeds. On failure they stay
            // empty and only the reason is recorded in messages.
            if (UpgradeJson.ReadJsonFile(webconfigPath, out string extractedCommunicationKey,
                    out string extractedAdminKey, out string extractedConnectionString, out string messageText))
            {
                communicationEncryptionKey = extractedCommunicationKey;
                adminEncryptionKey = extractedAdminKey;
                connectionString = extractedConnectionString;
                messages.Add($@"Extracted license db connection strings and encryption keys: {messageText}");
            }
            else
            {
                messages.Add($@"Failed to extract license db connection strings and encryption keys: {messageText}");
            }
        }

        // The install root is checked first and nflexWeb\web.config second. The relative
        // configPath is passed on together with the full path.
        string configPath = @"web.config";
        nflexWebconfigPath = Path.Combine(mainDirectory, configPath);
        if (!File.Exists(nflexWebconfigPath))
        {
            configPath = @"nflexWeb\web.config";
            nflexWebconfigPath = Path.Combine(mainDirectory, configPath);
        }

        if (File.Exists(nflexWebconfigPath))
        {
            messages.Add($@"Validating extracted key from {nflexWebconfigPath}");
            // Only the service URL is kept from this read; the other outputs are discarded, so
            // keys already taken from the JSON file are never replaced. If this read fails,
            // nothing is logged.
            if (UpgradeConfigFiles.ReadNetFxWebConfigFile(nflexWebconfigPath, configPath, out _,
                    out _, out _, out string serviceUrl, out string messageText))
            {
                if (!string.IsNullOrEmpty(serviceUrl))
                {
                    webServiceUrl = serviceUrl;
                }

                messages.Add(messageText);
            }
        }

        // The monitor's appsettings.json is a fallback, read only when web.config gave no URL.
        if (string.IsNullOrEmpty(webServiceUrl))
        {
            string appsettingsConsolePath = Path.Combine(mainDirectory, "QlmLicenseMonitorCore/appsettings.json");
            if (File.Exists(appsettingsConsolePath))
            {
                messages.Add($@"Extracting QlmServiceUrl from {appsettingsConsolePath}");
                if (UpgradeConfigFiles.ReadAppSettingsJsonFile(appsettingsConsolePath, out _,
                        out _, out _, out string serviceUrl, out string messageText))
                {
                    if (!string.IsNullOrEmpty(serviceUrl))
                    {
                        webServiceUrl = serviceUrl;
                    }

                    messages.Add(messageText);
                }
            }
        }

        if (!string.IsNullOrEmpty(webServiceUrl))
        {
            // Only a URL starting with this local prefix (case-insensitive) is rewritten, through
            // BuildNetCoreLocalServiceUrl. Any other URL is returned as found.
            if (webServiceUrl.StartsWith("http://localhost:7070/QlmAspStartup",
                    StringComparison.OrdinalIgnoreCase))
            {
                webServiceUrl = UpgradeConfigFiles.BuildNetCoreLocalServiceUrl(webServiceUrl);
                messages.Add($@"Migrated local .NET Framework service URL to .NET Core default: {webServiceUrl}");
            }
        }

        // Success needs the connection string and both keys to be non-empty. The service URL is
        // optional and does not affect the result.
        return !string.IsNullOrEmpty(connectionString) && !string.IsNullOrEmpty(communicationEncryptionKey) &&
               !string.IsNullOrEmpty(adminEncryptionKey);
    }

    /// <summary>
    /// Returns the input as it is for null, empty, or any value not starting with "User ID="
    /// (case-insensitive). An ordinary URL therefore passes straight through to
    /// MergeJsonSettingsFile.
    /// </summary>
    private static string NormalizeServiceUrl(string serviceUrl)
    {
        if (!string.IsNullOrEmpty(serviceUrl))
        {
            if (serviceUrl.StartsWith("User ID=", StringComparison.OrdinalIgnoreCase))
            {
                serviceUrl = Regex.Replace(serviceUrl, @"User ID\s*=\s*qlmuser", @"User ID=qlmadmin",
                    RegexOptions.IgnoreCase);
                serviceUrl = Regex.Replace(serviceUrl, @"Password\s*=\s*upgrade-required", @"User ID=qlmadmin",
                    RegexOptions.IgnoreCase);
            }
        }

        return serviceUrl;
    }

    /// <summary>
    /// Updates all the appsettings.production.json files so installation can occur using an existing license db
    /// with a different password and different encryption keys.
    /// </summary>
    /// <include file='IS_Docs.xml' path='//Method[@name="UpdateAllAppSettings"]/*'/>
    public static bool UpdateAllAppSettings(string mainDirectory, string connectionString, string communicationEncryptionKey,
        string adminEncryptionKey, string webServiceUrl, out List<string> messages)
    {
        // The messages list is created here and shared by every helper call, so the caller gets
        // one combined log.
        messages = new List<string>();
        // A failure in one file clears this flag but does not stop the remaining files from being
        // updated.
        bool overallResult = true;
        try
        {
            // Only the last folder name is used. For example, a mainDirectory of C:\Qlm\Prod gives
            // "Prod", so the appserver title becomes "SERVER Prod AspService".
            string directoryName = new DirectoryInfo(mainDirectory).Name;
            // The connection string is converted once, and that same value is written to every
            // file below.
            connectionString = Shared.ConvertToUserConnectionString(connectionString);
            string jsonPath = Path.Combine(mainDirectory, @"appserver\appsettings.production.json");
            string patternTitle = $@"SERVER {directoryName} AspService";
            // An empty service URL is passed for appserver, so its QlmServiceUrl and
            // InitialLicenseServerLocation are left as they are.
            if (!UpdateAppSettingsJsonFile(jsonPath, patternTitle, connectionString,
                    communicationEncryptionKey, adminEncryptionKey, string.Empty, messages))
            {
                overallResult = false;
            }

            jsonPath = Path.Combine(mainDirectory, @"nflexWeb\appsettings.Production.json");
            patternTitle = $@"SERVER {directoryName} nflexWeb";
            if (!UpdateAppSettingsJsonFile(jsonPath, patternTitle, connectionString,
                    communicationEncryptionKey, adminEncryptionKey, webServiceUrl, messages))
            {
                overallResult = false;
            }

            jsonPath = Path.Combine(mainDirectory, @"QlmLicenseMonitorCore\appsettings.json");
            patternTitle = $@"SERVER {directoryName} MonitorCore";
            if (!UpdateAppSettingsJsonFile(jsonPath, patternTitle, connectionString,
                    communicationEncryptionKey, adminEncryptionKey, webServiceUrl, messages))
            {
                overallResult = false;
            }

            // Generate a new JWT secret key if the deployed value is missing or a known
            // publicly-readable placeholder.
            if (!UpdateJwtSecretKeyIfRequired(Path.Combine(mainDirectory, @"appserver\appsettings.production.json"), messages))
            {
                overallResult = false;
            }

            // The engine file gets only derived service URLs, not keys or a connection string.
            if (!MergeJsonSettingsFile(Path.Combine(mainDirectory, @"QlmLicenseEngineCore\appsettings.Production.json"),
                    webServiceUrl, messages))
            {
                overallResult = false;
            }

            jsonPath = Path.Combine(mainDirectory, @"QlmAgentSvcCore\manual-appsettings.json");
            string agentSvcSettingsTitle = $@"SERVER {directoryName} AgentSvcCore";
            // The agent file uses the same update as the other services, with its own title.
            if (!UpdateAppSettingsJsonFile(jsonPath, agentSvcSettingsTitle, connectionString,
                    communicationEncryptionKey, adminEncryptionKey, webServiceUrl, messages))
            {
                overallResult = false;
            }

            return overallResult;
        }
        catch (Exception ex)
        {
            // Only exceptions raised directly in this method land here; the helpers catch their
            // own and return false.
            messages.Add($@"Error updating appsettings.Production.json files: {ex.Message}");
            return false;
        }
    }

    /// <summary>
    /// Updates a single appsettings.production.json file with the new connection string and encryption keys.
    /// </summary>
    /// <include file='IS_Docs.xml' path='//Method[@name="UpdateAppSettingsJsonFile"]/*'/>
    public static bool UpdateAppSettingsJsonFile(string appSettingsPath, string pathBase, string connectionString,
        string communicationEncryptionKey,
        string adminEncryptionKey, string webServiceUrl, List<string> messages)
    {
        // A missing file counts as success, so optional components that are not installed do not
        // fail the upgrade.
        if (File.Exists(appSettingsPath))
        {
            if (messages != null)
            {
                messages.Add($"Extracting QlmServiceUrl from {appSettingsPath}");
            }
        }
        else
        {
            if (messages != null)
            {
                messages.Add($"QlmServiceUrl key not present in {appSettingsPath}");
            }

            // Returns before any parse, so nothing is written or backed up for an absent file.
            return true;
        }

        try
        {
            string rawText = File.ReadAllText(appSettingsPath);
            // Comments and trailing commas are accepted when reading. The file is rewritten from
            // the parsed tree, so any comments are not kept in the written file.
            var docOptions = new JsonDocumentOptions
            {
                CommentHandling = JsonCommentHandling.Skip,
                AllowTrailingCommas = true
            };

            var root = JsonNode.Parse(rawText, null, docOptions);
            // Parse returns null only when the whole document is the JSON literal null.
            if (root == null)
            {
                if (messages != null)
                {
                    messages.Add($"Unable to parse appsettings file {appSettingsPath}");
                }

                return false;
            }

            bool changed = false;
            // The ConnectionStrings section is touched only when a connection string was given and
            // the section already exists; it is never created.
            if (!string.IsNullOrEmpty(connectionString))
            {
                var connectionStringsNode = root["ConnectionStrings"];
                if (connectionStringsNode != null)
                {
                    JsonObject? connectionStrings = connectionStringsNode.AsObject();
                    if (connectionStrings != null)
                    {
                        // The connection string is passed through DetermineConnectionSource before
                        // it is stored as LicenseDbReadWriteConnection.
                        string connectionSource = UpgradeConfigFiles.DetermineConnectionSource(connectionString);
                        if (SetJsonPropertyIgnoreCase(connectionStrings, "LicenseDbReadWriteConnection",
                                connectionSource))
                        {
                            changed = true;
                        }
                    }
                }
            }

            var appSettingsNode = root["AppSettings"];
            if (appSettingsNode != null)
            {
                var appObject = appSettingsNode.AsObject();
                if (appObject != null)
                {
                    // Each AppSettings value is written only when its argument is non-empty. An
                    // empty argument leaves the existing value in place, and a missing property is
                    // added.
                    if (!string.IsNullOrEmpty(pathBase))
                    {
                        if (SetJsonPropertyIgnoreCase(appObject, "PathBase", pathBase))
                        {
                            changed = true;
                        }
                    }

                    if (!string.IsNullOrEmpty(communicationEncryptionKey))
                    {
                        if (SetJsonPropertyIgnoreCase(appObject, "CommunicationEncryptionKey",
                                communicationEncryptionKey))
                        {
                            changed = true;
                        }
                    }

                    if (!string.IsNullOrEmpty(adminEncryptionKey))
                    {
                        if (SetJsonPropertyIgnoreCase(appObject, "AdminEncryptionKey", adminEncryptionKey))
                        {
                            changed = true;
                        }
                    }

                    if (!string.IsNullOrEmpty(webServiceUrl))
                    {
                        if (SetJsonPropertyIgnoreCase(appObject, "QlmServiceUrl", webServiceUrl))
                        {
                            changed = true;
                        }
                    }
                }
            }

            // Update InitialLicenseServerLocation when the file already has it
            if (!string.IsNullOrEmpty(webServiceUrl))
            {
                if (root["InitialLicenseServerLocation"] != null)
                {
                    try
                    {
                        var uri = new Uri(webServiceUrl);
                        string newLocation = $"{uri.Scheme}://nflex_{uri.Authority}";

                        if (SetJsonPropertyIgnoreCase(root.AsObject(), "InitialLicenseServerLocation", newLocation))
                        {
                            changed = true;
                        }
                    }
                    catch
                    {
                        // URL parsing failed — skip this field
                    }
                }
            }

            // The backup and the write happen only if some setter ran. A file where every argument
            // was empty stays untouched.
            if (changed)
            {
                string backupPath = CreateBackup(appSettingsPath);
                if (messages != null)
                {
                    messages.Add($"Backup created at {backupPath}");
                }

                // The tree is written back indented, and the whole file is replaced rather than
                // edited in place.
                JsonSerializerOptions serializerOptions = new JsonSerializerOptions { WriteIndented = true };

                string updatedJson = root.ToJsonString(serializerOptions);
                File.WriteAllText(appSettingsPath, updatedJson);

                if (messages != null)
                {
                    messages.Add($"Updated appsettings in {appSettingsPath}");
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            if (messages != null)
            {
                messages.Add($"Error updating appsettings file '{appSettingsPath}': {ex.Message}");
            }

            // Parse errors and I/O errors both end up here, and the message records the path.
            return false;
        }
    }

    /// <summary>
    /// Updates the JwtSecretKey in the production appsettings file when the deployed value
    /// is missing or matches a known publicly-readable placeholder shipped in the repository.
    /// A securely generated 384-bit key is written when needed.
    /// </summary>
    /// <returns>True if the file was processed without error; false only on a hard I/O or parse failure.</returns>
    public static bool UpdateJwtSecretKeyIfRequired(string appSettingsPath, List<string> messages)
    {
        if (!File.Exists(appSettingsPath))
        {
            // An absent file is skipped and counts as success.
            messages?.Add($"Skipping JWT key rotation — file not found: {appSettingsPath}");
            return true;
        }

        try
        {
            string rawText = File.ReadAllText(appSettingsPath);
            var docOptions = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            var root = JsonNode.Parse(rawText, null, docOptions);
            if (root == null)
            {
                messages?.Add($"Unable to parse for JWT key check — skipping: {appSettingsPath}");
                return false;
            }

            // AsObject throws if SecuritySettings is not a JSON object, and that error is caught
            // below, so the method returns false.
            var securitySettings = root["SecuritySettings"]?.AsObject();
            if (securitySettings == null)
            {
                // No SecuritySettings section — nothing to rotate
                return true;
            }

            // A JwtSecretKey that is not a JSON string makes GetValue throw, which also leads to
            // false.
            string? existingKey = securitySettings["JwtSecretKey"]?.GetValue<string>();

            // Any non-empty value other than this exact, case-sensitive placeholder is kept. A
            // missing, null or empty key, or the placeholder itself, is replaced.
            if (!string.IsNullOrEmpty(existingKey) &&
                !string.Equals(existingKey, "PleasePutYourOwnSecretHere", StringComparison.Ordinal))
            {
                // Existing key is a real secret — leave it alone
                return true;
            }

            // Generate a new 384-bit (48-byte) key encoded as URL-safe Base64
            string newKey = GenerateSecretKey();

            // The existing property name and its casing are reused if present; otherwise
            // JwtSecretKey is added to SecuritySettings.
            SetJsonPropertyIgnoreCase(securitySettings, "JwtSecretKey", newKey);

            // Back up the file before writing
            string backupPath = CreateBackup(appSettingsPath);
            messages?.Add($"Backup created at {backupPath}");

            var serializerOptions = new JsonSerializerOptions { WriteIndented = true };
            // Unlike the other updaters, this path always writes once it gets here, because a
            // replacement has just been made.
            File.WriteAllText(appSettingsPath, root.ToJsonString(serializerOptions));
            messages?.Add($"Rotated placeholder JwtSecretKey to a securely generated value in {appSettingsPath}");
            return true;
        }
        catch (Exception ex)
        {
            messages?.Add($"Error updating JwtSecretKey in '{appSettingsPath}': {ex.Message}");
            return false;
        }
    }

    /// <summary>
    /// Fills 48 random bytes from the platform's cryptographic random generator.
    /// </summary>
    private static string GenerateSecretKey()
    {
        byte[] keyBytes = new byte[48];
        using (var rng = RandomNumberGenerator.Create())
        {
            rng.GetBytes(keyBytes);
        }

        // Base64URL encoding without padding
        string base64 = Convert.ToBase64String(keyBytes);
        // 48 bytes make 16 full 3-byte groups, so Base64 gives exactly 64 characters with no '='
        // padding. The character swaps change only which symbols appear, so the key stays 64
        // characters long.
        return base64.Replace('+', '-').Replace('/', '_').TrimEnd('=');
    }

    /// <summary>
    /// Derives several endpoint URLs from one base service URL and writes them into a flat settings
    /// file.
    /// </summary>
    private static bool MergeJsonSettingsFile(string settingsPath, string serviceUrl, List<string> messages)
    {
        if (!File.Exists(settingsPath))
        {
            messages?.Add($"Skipping service URL update — file not found: {settingsPath}");
            return true;
        }

        messages?.Add($"Updating service URLs in {settingsPath}");

        try
        {
            // A null or empty service URL means there is nothing to apply, and that is reported as
            // success.
            string baseUrl = NormalizeServiceUrl(serviceUrl);
            if (string.IsNullOrEmpty(baseUrl))
            {
                messages?.Add($"No service URL to apply: {serviceUrl}");
                return true;
            }

            baseUrl = baseUrl.TrimEnd('/');
            // Default options are used here, so a file with comments or trailing commas fails to
            // parse, is caught below, and returns false.
            var root = JsonNode.Parse(File.ReadAllText(settingsPath), null, default(JsonDocumentOptions));
            if (root == null)
            {
                messages?.Add($"Unable to parse settings file {settingsPath}");
                return false;
            }

            // AsObject throws if the root is an array or a plain value, and that error is caught
            // below.
            JsonObject rootObject = root.AsObject();
            bool changed = false;

            string licenseServiceUrl = baseUrl + "/api/license";
            // The three top-level URLs are set whether or not they already exist, so missing ones
            // are added.
            if (SetJsonPropertyIgnoreCase(rootObject, "LicenseServiceUrl", licenseServiceUrl))
            {
                changed = true;
            }

            string activationServiceUrl = baseUrl + "/api/activation";
            if (SetJsonPropertyIgnoreCase(rootObject, "ActivationServiceUrl", activationServiceUrl))
            {
                changed = true;
            }

            string customerSiteUrl = baseUrl + "/customer";
            if (SetJsonPropertyIgnoreCase(rootObject, "CustomerSiteUrl", customerSiteUrl))
            {
                changed = true;
            }

            string endpointUrl = baseUrl + "/api";
            // Primary and Fallback are both set to the same /api URL, and only when an Endpoints
            // section is already present.
            var endpointsNode = rootObject["Endpoints"];
            if (endpointsNode != null)
            {
                var endpoints = endpointsNode.AsObject();
                if (endpoints != null)
                {
                    if (SetJsonPropertyIgnoreCase(endpoints, "Primary", endpointUrl))
                    {
                        changed = true;
                    }

                    if (SetJsonPropertyIgnoreCase(endpoints, "Fallback", endpointUrl))
                    {
                        changed = true;
                    }
                }
            }

            // SetJsonPropertyIgnoreCase always returns true, so once a non-empty base URL is
            // reached this block always backs up and rewrites the file.
            if (changed)
            {
                string backupPath = CreateBackup(settingsPath);
                messages?.Add($"Backup created at {backupPath}");

                var serializerOptions = new JsonSerializerOptions { WriteIndented = true };
                string updatedJson = root.ToJsonString(serializerOptions);
                File.WriteAllText(settingsPath, updatedJson);

                messages?.Add($"Updated service URLs in {settingsPath}");
            }

            return true;
        }
        catch (Exception ex)
        {
            messages?.Add($"Error updating service URLs in '{settingsPath}': {ex.Message}");
            return false;
        }
    }

    /// <summary>
    /// Keeps the casing of an existing property: if the file has licenseServiceUrl, that key is
    /// overwritten instead of adding a second LicenseServiceUrl. Returns true on every path.
    /// </summary>
    private static bool SetJsonPropertyIgnoreCase(JsonObject target, string propertyName, string value)
    {
        string? existingKey = null;
        // Only the first key that matches case-insensitively is used. The loop breaks before
        // anything is assigned, so the object is not changed while it is being enumerated.
        foreach (var pair in target)
        {
            if (string.Equals(pair.Key, propertyName, StringComparison.OrdinalIgnoreCase))
            {
                existingKey = pair.Key;
                break;
            }
        }

        var newNode = JsonValue.Create(value);

        if (existingKey != null)
        {
            target[existingKey] = newNode;
        }
        else
        {
            // When no key matches, the property is added under the exact name the caller passed.
            target[propertyName] = newNode;
        }

        return true;
    }

    #endregion
}
