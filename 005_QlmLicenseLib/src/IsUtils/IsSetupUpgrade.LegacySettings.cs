/*
 * Carries settings from an older installation's XML configuration files into the newer .exe.config
 * and JSON appsettings files. ExtractLegacySettings gathers a connection string, two encryption
 * keys and a web service URL from up to three legacy files. UpdateAllAppSettings then writes those
 * values into several executable configs through IntegrationScripts. The JSON updaters edit a
 * parsed node tree through SetJsonPropertyValue, back up the file with UpgradeUtilities.BackupFile
 * and only then overwrite it. Each method reports progress into a shared messages list. A missing
 * target file counts as success, while unparsable JSON or an exception returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace IsUtils
{
    public partial class IsSetupUpgrade
    {
        /// <summary>
        /// Reads the legacy values from files in mainDirectory and returns true only when the
        /// connection string and both keys were found; the URL is optional and does not affect the
        /// result.
        /// </summary>
        public static bool ExtractLegacySettings(string mainDirectory, out string connectionString, out string communicationEncryptionKey, out string adminEncryptionKey, out string webServiceUrl, out List<string> messages)
        {
            string _DbConnectionFilePath;
            string _IsapiDllFilePath;
            // Every out value starts as an empty string, so on any failure callers get empty
            // strings rather than nulls.
            connectionString = string.Empty;
            communicationEncryptionKey = string.Empty;
            adminEncryptionKey = string.Empty;
            webServiceUrl = string.Empty;
            messages = new List<string>();
            // The .xml file is preferred, and the .config name is tried only when the .xml file is
            // absent.
            _DbConnectionFilePath = Path.Combine(mainDirectory, "DatabaseAccess.xml");
            if (!File.Exists(_DbConnectionFilePath))
            {
                _DbConnectionFilePath = Path.Combine(mainDirectory, "DatabaseAccess.config");
            }
            if (File.Exists(_DbConnectionFilePath))
            {
                messages.Add($"Extracting legacy settings from {_DbConnectionFilePath}");
                // When this read fails, the connection string and both keys stay empty, and the
                // method will return false whatever the later steps find.
                if (XmlUtility.GetApplicationSettings(_DbConnectionFilePath, out string legacyCommEncryptionKey, out string legacyAdminEncryptionKey, out string legacyConnectionString, out string errMsg))
                {
                    communicationEncryptionKey = legacyCommEncryptionKey;
                    adminEncryptionKey = legacyAdminEncryptionKey;
                    connectionString = legacyConnectionString;
                    messages.Add($"Successfully read settings from file {errMsg}");
                }
                else
                {
                    messages.Add($"Could not read file {errMsg}");
                }
            }

            // The section name is paired with the file that is found. If only
            // QlmXmlDataAccessService.dll.config exists, the section switches to the Qlm... name
            // along with the file.
            string _LansatoSolutionsWebConfig = "Lansato.BizProcess.CorrespondenceLogging.Services";
            _IsapiDllFilePath = Path.Combine(mainDirectory, "QlmXmlDataAccessService.config");
            if (!File.Exists(_IsapiDllFilePath))
            {
                _IsapiDllFilePath = Path.Combine(mainDirectory, "QlmXmlDataAccessService.dll.config");
                _LansatoSolutionsWebConfig = "Qlm.BizProcess.CorrespondenceLogging.Services.QlmDataAccess";
            }
            if (File.Exists(_IsapiDllFilePath))
            {
                messages.Add($"Extracting legacy settings from {_IsapiDllFilePath}");
                // Only the URL is kept from this read. The connection string and keys returned
                // here are discarded, so the DatabaseAccess file is the sole source for them.
                if (XmlUtility.GetApplicationSettings(_IsapiDllFilePath, _LansatoSolutionsWebConfig, out string sectionConnectionString, out string sectionCommEncryptionKey, out string sectionAdminEncryptionKey, out string legacyWebServiceUrl, out string errMsg))
                {
                    if (!String.IsNullOrEmpty(legacyWebServiceUrl))
                    {
                        webServiceUrl = legacyWebServiceUrl;
                    }
                    messages.Add(errMsg);
                }
            }

            // QlmConfigUtility.exe.config is consulted only as a fallback when neither earlier
            // file produced a URL.
            if (String.IsNullOrEmpty(webServiceUrl))
            {
                _IsapiDllFilePath = Path.Combine(mainDirectory, "QlmConfigUtility.exe.config");
                if (File.Exists(_IsapiDllFilePath))
                {
                    messages.Add($"Extracting legacy settings from {_IsapiDllFilePath}");
                    if (XmlUtility.GetApplicationSettings(_IsapiDllFilePath, out string utilityAdminEncryptionKey, out string utilityCommEncryptionKey, out string utilityConnectionString, out string utilityWebServiceUrl, out string errMsg))
                    {
                        if (!String.IsNullOrEmpty(utilityWebServiceUrl))
                        {
                            webServiceUrl = utilityWebServiceUrl;
                        }
                        messages.Add(errMsg);
                    }
                }
            }

            // Normalization runs only for URLs ending in one of the two service names; any other
            // URL is returned exactly as read.
            if (!String.IsNullOrEmpty(webServiceUrl))
            {
                if (webServiceUrl.EndsWith("Lansato.BizProcess.CorrespondenceLogging.Services", StringComparison.OrdinalIgnoreCase) || webServiceUrl.EndsWith("Qlm.BizProcess.CorrespondenceLogging.Services.QlmDataAccess", StringComparison.OrdinalIgnoreCase))
                {
                    webServiceUrl = NormalizeServiceUrl(webServiceUrl);
                    messages.Add($"Using web service URL {webServiceUrl}");
                }
            }

            return !String.IsNullOrEmpty(connectionString) && !String.IsNullOrEmpty(communicationEncryptionKey) && ! String.IsNullOrEmpty(adminEncryptionKey); 
        }

        /// <summary>
        /// Rewrites a URL whose last segment is either service name so that it ends in the
        /// Lansato... name followed by "/./". A URL ending in neither name, or a null or empty one,
        /// comes back unchanged.
        /// </summary>
        private static string NormalizeServiceUrl(string webServiceUrl)
        {
            if (!string.IsNullOrEmpty(webServiceUrl) && (webServiceUrl.EndsWith("Lansato.BizProcess.CorrespondenceLogging.Services", StringComparison.OrdinalIgnoreCase) || webServiceUrl.EndsWith("Qlm.BizProcess.CorrespondenceLogging.Services.QlmDataAccess", StringComparison.OrdinalIgnoreCase)))
            {
                webServiceUrl = System.Text.RegularExpressions.Regex.Replace(webServiceUrl, "Lansato.BizProcess.CorrespondenceLogging.Services/*", "Lansato.BizProcess.CorrespondenceLogging.Services/./", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                webServiceUrl = System.Text.RegularExpressions.Regex.Replace(webServiceUrl, "Qlm.BizProcess.CorrespondenceLogging.Services.QlmDataAccess/*", "Lansato.BizProcess.CorrespondenceLogging.Services/./", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }

            return webServiceUrl;
        }

        /// <summary>
        /// Pushes the extracted values into each executable's config in a fixed order. It returns
        /// false if any single update fails or an exception stops the run.
        /// </summary>
        public static bool UpdateAllAppSettings(string mainDirectory, string connectionString, string communicationEncryptionKey, string adminEncryptionKey, string webServiceUrl, out List<string> messages)
        {
            bool _Success = true;
            string _AppSettingsFilePath;
            string _AppSettingsSectionTagPath;
            messages = new List<string>();
            try
            {
                // The last folder name of mainDirectory is used as the section tag for every file
                // below.
                string _AppSettingsSectionTagName = new DirectoryInfo(mainDirectory).Name;

                // The connection string is decrypted once here, so every config file below
                // receives the decrypted value.
                connectionString = ConnectionString.Decrypt(connectionString);
                _AppSettingsFilePath = Path.Combine(mainDirectory, "SendGmailCalendarEvent.exe.config");
                _AppSettingsSectionTagPath = string.Concat("configuration", _AppSettingsSectionTagName, "appSettings");
                // A failed file only clears _Success; the later files are still attempted. An
                // exception, by contrast, skips every remaining file.
                if (!Qlm.BizProcess.CorrespondenceLogging.Lib.IntegrationScripts.UpdateAppSettings(_AppSettingsFilePath, _AppSettingsSectionTagPath, connectionString, communicationEncryptionKey, adminEncryptionKey, string.Empty, messages))
                {
                    _Success = false;
                }

                _AppSettingsFilePath = Path.Combine(mainDirectory, "SendGenericEmail.exe.config");
                _AppSettingsSectionTagPath = string.Concat("configuration", _AppSettingsSectionTagName, "appSettings");
                if (!Qlm.BizProcess.CorrespondenceLogging.Lib.IntegrationScripts.UpdateAppSettings(_AppSettingsFilePath, _AppSettingsSectionTagPath, connectionString, communicationEncryptionKey, adminEncryptionKey, webServiceUrl, messages))
                {
                    _Success = false;
                }

                _AppSettingsFilePath = Path.Combine(mainDirectory, "QlmService.exe.config");
                _AppSettingsSectionTagPath = string.Concat("configuration", _AppSettingsSectionTagName, "appSettings");
                if (!Qlm.BizProcess.CorrespondenceLogging.Lib.IntegrationScripts.UpdateAppSettings(_AppSettingsFilePath, _AppSettingsSectionTagPath, connectionString, communicationEncryptionKey, adminEncryptionKey, webServiceUrl, messages))
                {
                    _Success = false;
                }

                // _AppSettingsFilePath still holds the QlmService.exe.config path set in the
                // previous step.
                if (!Qlm.BizProcess.CorrespondenceLogging.Lib.IntegrationScripts.UpdateSmtpAddin(_AppSettingsFilePath, messages))
                {
                    _Success = false;
                }
                // The SMTP server and port update targets SendGmailCalendarEvent.exe.config again,
                // this time with the web service URL. The earlier app-settings write to that file
                // received an empty URL.
                if (!Qlm.BizProcess.CorrespondenceLogging.Lib.IntegrationScripts.UpdateSmtpServerAndPort(Path.Combine(mainDirectory, "SendGmailCalendarEvent.exe.config"), webServiceUrl, messages))
                {
                    _Success = false;
                }

                _AppSettingsFilePath = Path.Combine(mainDirectory, "SendOAuthEmail.exe.config");
                _AppSettingsSectionTagPath = string.Concat("configuration", _AppSettingsSectionTagName, "appSettings");
                if (!Qlm.BizProcess.CorrespondenceLogging.Lib.IntegrationScripts.UpdateAppSettings(_AppSettingsFilePath, _AppSettingsSectionTagPath, connectionString, communicationEncryptionKey, adminEncryptionKey, webServiceUrl, messages))
                {
                    _Success = false;
                }

            }
            catch (Exception _Exception)
            {
                messages.Add($"An unexpected error was encountered {_Exception.GetAllMessages()}");
                _Success = false;
            }
            return _Success;
        }

        /// <summary>
        /// Updates known keys in an appsettings JSON file, skipping any value passed as null or
        /// empty. The messages argument may be null.
        /// </summary>
        public static bool UpdateAppSettingsJsonFile(string appSettingsPath, string pathBase, string connectionString, string communicationEncryptionKey, string adminEncryptionKey, string webServiceUrl, List<string> messages)
        {
            // A missing file is treated as nothing to do and reported as success.
            if (!File.Exists(appSettingsPath))
            {
                if (messages != null)
                {
                    messages.Add($"Will not update {appSettingsPath}");
                }
                return true;
            }
            if (messages != null)
            {
                messages.Add($"Updating {appSettingsPath}");
            }
            try
            {
                string _JsonText = File.ReadAllText(appSettingsPath);
                // Comments and trailing commas are accepted on read, but the node tree does not
                // keep comments, so they are dropped when the file is rewritten.
                var _Options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
                var _Node = JsonNode.Parse(_JsonText, nodeOptions: null, _Options);
                // JsonNode.Parse returns null when the whole file is the literal null.
                if (_Node == null)
                {
                    if (messages != null)
                    {
                        messages.Add($"No valid Json structure in {appSettingsPath}");
                    }
                    return false;
                }

                bool _WasModified = false;
                if (!string.IsNullOrEmpty(connectionString))
                {
                    // If the root is not an object, or ConnectionStrings is not an object, the
                    // indexer or AsObject throws, and the catch below returns false.
                    JsonNode? _ConnectionStrings = _Node["ConnectionStrings"]; ;
                    JsonObject? _ConnectionStringSection = _ConnectionStrings == null ? null : _ConnectionStrings.AsObject();
                    if (_ConnectionStringSection != null)
                    {
                        // The value is stored encrypted, the reverse of the Decrypt step in
                        // UpdateAllAppSettings.
                        string encryptedConnectionString = ConnectionString.Encrypt(connectionString);
                        if (SetJsonPropertyValue(_ConnectionStringSection, "DefaultConnection", encryptedConnectionString))
                        {
                            _WasModified = true;
                        }
                    }
                }

                JsonNode? _Settings = _Node["Settings"]; ;
                JsonObject? _SettingsSection = _Settings == null ? null : _Settings.AsObject();
                // When there is no Settings section, all four of its keys are silently skipped.
                if (_SettingsSection != null)
                {
                    if (!string.IsNullOrEmpty(pathBase))
                    {
                        if (SetJsonPropertyValue(_SettingsSection, "PathBase", pathBase))
                        {
                            _WasModified = true;
                        }
                    }
                    if (!string.IsNullOrEmpty(communicationEncryptionKey))
                    {
                        if (SetJsonPropertyValue(_SettingsSection, "CommunicationEncryptionKey", communicationEncryptionKey))
                        {
                            _WasModified = true;
                        }
                    }
                    if (!string.IsNullOrEmpty(adminEncryptionKey))
                    {
                        if (SetJsonPropertyValue(_SettingsSection, "AdministratorEncryptionKey", adminEncryptionKey))
                        {
                            _WasModified = true;
                        }
                    }
                    if (!string.IsNullOrEmpty(webServiceUrl))
                    {
                        if (SetJsonPropertyValue(_SettingsSection, "WebServiceURL", webServiceUrl))
                        {
                            _WasModified = true;
                        }
                    }
                }

                // GoogleAuthentication is written only when that property already exists, and the
                // whole property is replaced by a plain string.
                if (!string.IsNullOrEmpty(webServiceUrl))
                {
                    if (_Node["GoogleAuthentication"] != null)
                    {
                        try
                        {
                            var _Uri = new Uri(webServiceUrl);
                            string _Url = $"{_Uri.Scheme}://{_Uri.Authority}";
                            if (SetJsonPropertyValue(_Node.AsObject(), "GoogleAuthentication", _Url))
                            {
                                _WasModified = true;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                // SetJsonPropertyValue always returns true, so any attempted set triggers a backup
                // and a rewrite, even when the stored value was already the same.
                if (_WasModified)
                {
                    // The backup is taken before the overwrite, so it holds the file as it was on
                    // disk.
                    string _BackupAppSettingsPath = UpgradeUtilities.BackupFile(appSettingsPath);
                    if (messages != null)
                    {
                        messages.Add($"Created backup {_BackupAppSettingsPath}");
                    }
                    JsonSerializerOptions _SerializerOptions = new JsonSerializerOptions { WriteIndented = true };
                    var _JsonContent = _Node.ToJsonString(_SerializerOptions);
                    File.WriteAllText(appSettingsPath, _JsonContent);
                    if (messages != null)
                    {
                        messages.Add($"Updated {appSettingsPath}");
                    }
                }
                return true;
            }
            catch (Exception _Exception)
            {
                if (messages != null)
                {
                    messages.Add($"Error updating '{appSettingsPath}': {_Exception.GetAllMessages()}");
                }
                return false;
            }
        }

        /// <summary>
        /// Ensures the Authentication section has a usable SecretKey and replaces it with a random
        /// value when required. A file without an Authentication section is left alone and reported
        /// as success.
        /// </summary>
        public static bool UpdateJwtSecretKeyIfRequired(string appSettingsPath, List<string> messages)
        {
            if (!File.Exists(appSettingsPath))
            {
                if (messages != null)
                {
                    messages.Add($"Will not update {appSettingsPath}");
                }
                return true;
            }

            try
            {
                string _JsonText = File.ReadAllText(appSettingsPath);
                var _Options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
                var _Node = JsonNode.Parse(_JsonText, nodeOptions: null, _Options);
                if (_Node == null)
                {
                    if (messages != null)
                    {
                        messages.Add($"No valid Json structure in {appSettingsPath}");
                    }
                    return false;
                }

                // If the root or the Authentication value is not a JSON object, AsObject throws,
                // and the catch returns false.
                JsonNode? _AuthenticationSection = _Node.AsObject()["Authentication"]; ;
                JsonObject? _JwtBearerSection = _AuthenticationSection == null ? null : _AuthenticationSection.AsObject();
                if (_JwtBearerSection == null)
                {
                    return true;
                }

                JsonNode? _SecretKeyNode = _JwtBearerSection["SecretKey"]; ;
                // GetValue<string> throws when SecretKey is a number or any other non-string,
                // which sends control to the catch.
                string? _SecretKey = _SecretKeyNode == null ? null : _SecretKeyNode.GetValue<string>();
                // An existing key is kept unless it is blank or exactly equal, case-sensitively,
                // to the placeholder text.
                if (!string.IsNullOrWhiteSpace(_SecretKey) && !string.Equals(_SecretKey, "Replace-With-32+Char-Random-Secret", StringComparison.Ordinal))
                {
                    return true;
                }

                string _ReplacementSecretKey = GenerateRandomKey();
                // The key is changed only in memory here. The backup that follows still copies the
                // unmodified file from disk.
                SetJsonPropertyValue(_JwtBearerSection, "SecretKey", _ReplacementSecretKey);
                string _BackupAppSettingsPath = UpgradeUtilities.BackupFile(appSettingsPath);
                if (messages != null)
                {
                    messages.Add($"Created backup {_BackupAppSettingsPath}");
                }
                var _SerializerOptions = new JsonSerializerOptions { WriteIndented = true };
                var _JsonContent = _Node.ToJsonString(_SerializerOptions);
                File.WriteAllText(appSettingsPath, _JsonContent);
                if (messages != null)
                {
                    messages.Add($"Updated {appSettingsPath}");
                }
                return true;
            }
            catch (Exception _Exception)
            {
                if (messages != null)
                {
                    messages.Add($"Error updating '{appSettingsPath}': {_Exception.GetAllMessages()}");
                }
                return false;
            }
        }

        /// <summary>
        /// Produces a URL-safe key from 48 cryptographically random bytes.
        /// </summary>
        private static string GenerateRandomKey()
        {
            byte[] _Bytes = new byte[48];
            using (var _RandomNumberGenerator = RandomNumberGenerator.Create())
            {
                _RandomNumberGenerator.GetBytes(_Bytes);
            }
            // 48 bytes encode to exactly 64 Base64 characters with no padding, so TrimEnd finds
            // nothing to remove. Swapping "+" and "/" for "-" and "_" gives the URL-safe alphabet.
            return Convert.ToBase64String(_Bytes)
                .Replace('+', '-')
                .Replace('/', '_')
                .TrimEnd('=');
        }

        /// <summary>
        /// Derives JWT issuer, audience and authority values from the web service URL's base and
        /// writes them into an appsettings file.
        /// </summary>
        private static bool ApplyJwtIssuerSettings(string appSettingsPath, string webServiceUrl, List<string> messages)
        {
            if (!File.Exists(appSettingsPath))
            {
                if (messages != null)
                {
                    messages.Add($"Will not update {appSettingsPath}");
                }
                return true;
            }
            if (messages != null)
            {
                messages.Add($"Updating {appSettingsPath}");
            }

            try
            {
                // When GetBaseUrl yields nothing, the file is left untouched and success is
                // returned.
                string _BaseUrl = GetBaseUrl(webServiceUrl);
                if (string.IsNullOrEmpty(_BaseUrl))
                {
                    if (messages != null)
                    {
                        messages.Add($"No base URL could be determined from {webServiceUrl}");
                    }
                    return true;
                }
                _BaseUrl = _BaseUrl.TrimEnd('/');

                // Unlike the other readers, this parse uses default options, so comments or
                // trailing commas throw, and the method returns false from the catch.
                var _Node = JsonNode.Parse(File.ReadAllText(appSettingsPath), nodeOptions: null, default(JsonDocumentOptions));
                if (_Node == null)
                {
                    if (messages != null)
                    {
                        messages.Add($"No valid Json structure in {appSettingsPath}");
                    }
                    return false;
                }

                JsonObject _RootObject = _Node.AsObject();
                bool _WasModified = false;

                // The three top-level Jwt* keys are created when they are missing, so they are
                // always written.
                string _Issuer = _BaseUrl + "/issuer";
                if (SetJsonPropertyValue(_RootObject, "JwtIssuer", _Issuer))
                {
                    _WasModified = true;
                }

                string _Audience = _BaseUrl + "/audience";
                if (SetJsonPropertyValue(_RootObject, "JwtAudience", _Audience))
                {
                    _WasModified = true;
                }

                string _Authority = _BaseUrl + "/authority";
                if (SetJsonPropertyValue(_RootObject, "JwtAuthority", _Authority))
                {
                    _WasModified = true;
                }

                // ValidIssuer and ValidAudience both get the base URL with one trailing slash, and
                // only when a Jwt section already exists.
                string _ValidUrl = _BaseUrl + "/";
                JsonNode? _JwtNode = _RootObject["Jwt"];
                if (_JwtNode != null)
                {
                    JsonObject? _JwtSection = _JwtNode.AsObject();
                    if (_JwtSection != null)
                    {
                        if (SetJsonPropertyValue(_JwtSection, "ValidIssuer", _ValidUrl))
                        {
                            _WasModified = true;
                        }
                        if (SetJsonPropertyValue(_JwtSection, "ValidAudience", _ValidUrl))
                        {
                            _WasModified = true;
                        }
                    }
                }

                if (_WasModified)
                {
                    string _BackupAppSettingsPath = UpgradeUtilities.BackupFile(appSettingsPath);
                    if (messages != null)
                    {
                        messages.Add($"Created backup {_BackupAppSettingsPath}");
                    }
                    var _SerializerOptions = new JsonSerializerOptions { WriteIndented = true };
                    var _JsonContent = _Node.ToJsonString(_SerializerOptions);
                    File.WriteAllText(appSettingsPath, _JsonContent);
                    if (messages != null)
                    {
                        messages.Add($"Updated {appSettingsPath}");
                    }
                }
                return true;
            }
            catch (Exception _Exception)
            {
                if (messages != null)
                {
                    messages.Add($"Error updating '{appSettingsPath}': {_Exception.GetAllMessages()}");
                }
                return false;
            }
        }

        /// <summary>
        /// Sets a string property on the object and returns true every time.
        /// </summary>
        private static bool SetJsonPropertyValue(JsonObject jsonObject, string propertyName, string propertyValue)
        {
            string? _ExistingPropertyName = null;
            var _PropertyValue = JsonValue.Create(propertyValue);
            // Names are matched case-insensitively and the first match wins, so an existing
            // "webserviceurl" keeps its spelling and only its value changes.
            foreach (var m_KeyValuePair in jsonObject)
            {
                if (string.Equals(m_KeyValuePair.Key, propertyName, StringComparison.OrdinalIgnoreCase))
                {
                    _ExistingPropertyName = m_KeyValuePair.Key;
                    break;
                }
            }
            if (_ExistingPropertyName != null)
            {
                jsonObject[_ExistingPropertyName] = _PropertyValue;
            }
            else
            {
                // With no match, the property is added under the caller's spelling at the end of
                // the object.
                jsonObject[propertyName] = _PropertyValue;
            }
            return true;
        }
    }
}
