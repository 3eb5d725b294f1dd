/*
 * Recovers a connection string, two encryption keys and a web-service URL from a portal's legacy
 * configuration files, and writes such values back into its config files and JSON settings files.
 * ExtractLegacySettings probes a fixed series of files under the main directory and keeps the
 * first non-blank results. UpdateAllAppSettings pushes the values into several config files in
 * turn and folds each step's result into one success flag. The JSON updaters share one pattern:
 * parse the file, change properties through SetJsonPropertyValue, then rewrite the whole file with
 * indented output when a change flag is set. The update methods catch exceptions, report them as
 * messages and return false.
 */
using System.Globalization;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace IsUtils;
public partial class IsSetupUpgrade
{
    /// <summary>
    /// Extracts common settings from known source files in a packaged WebApiPortal distribution.
    /// </summary>
    /// <param name="mainDirectory">Root folder containing source configuration files.</param>
    /// <param name="connectionString">Resolved connection string.</param>
    /// <param name="communicationEncryptionKey">Resolved license-service encryption key.</param>
    /// <param name="adminEncryptionKey">Resolved admin encryption key.</param>
    /// <param name="webServiceUrl">Resolved web service URL.</param>
    /// <param name="messages">Trace and diagnostic messages.</param>
    /// <returns><c>true</c> when the connection string and both keys are found; otherwise <c>false</c>.</returns>
    public static bool ExtractLegacySettings(string mainDirectory, out string connectionString, out string communicationEncryptionKey, out string adminEncryptionKey, out string webServiceUrl, out List<string> messages)
    {
        // Every out value starts empty rather than null, so a caller sees empty strings for
        // anything no file supplies, and the blank checks at the end rely on this.
        connectionString = string.Empty;
        communicationEncryptionKey = string.Empty;
        adminEncryptionKey = string.Empty;
        webServiceUrl = string.Empty;
        messages = [];

        string filePath = "";
        // Settings.config at the root is tried first; only when it is absent is a second name
        // tried, and that file is read only if it exists.
        filePath = Utils.BuildPath(mainDirectory, "Settings.config");
        if (!File.Exists(filePath))
        {
            filePath = Utils.BuildPath(mainDirectory, StringTable.Resolve(91568));
        }
        if (File.Exists(filePath))
        {
            messages.Add(string.Format(CultureInfo.InvariantCulture, "Found Settings.config at {0}", filePath));
            string commKey, adminKey, connStr, message;
            // A failed parse is logged with its message but leaves the out values empty, so the
            // method will return false unless nothing else is required.
            if (GetKeyValuesFromSettingsConfig(filePath, out commKey, out adminKey, out connStr, out message))
            {
                communicationEncryptionKey = commKey;
                adminEncryptionKey = adminKey;
                connectionString = connStr;
                messages.Add(string.Concat(StringTable.Resolve(91626), message));
            }
            else
            {
                messages.Add(string.Concat(StringTable.Resolve(91590), message));
            }
        }

        string legacyAPIsUrl;
        // The purchase-licenses config may sit under either of two names, and each name is paired
        // with its own URL text for the parser, so the path and that text are always chosen
        // together.
        filePath = Utils.BuildPath(mainDirectory, StringTable.Resolve(91165));
        if (File.Exists(filePath))
        {
            legacyAPIsUrl = StringTable.Resolve(91178);
        }
        else
        {
            filePath = Utils.BuildPath(mainDirectory, StringTable.Resolve(91255));
            legacyAPIsUrl = StringTable.Resolve(91221);
        }
        if (File.Exists(filePath))
        {
            messages.Add(string.Format(CultureInfo.InvariantCulture, "Found purchase-licenses config at {0}", filePath));
            string commKey;
            string adminKey;
            string connStr;
            string legacyUrl;
            string message;
            // Only the URL from this file is kept; the keys and connection string returned here do
            // not overwrite those taken from Settings.config.
            if (GetKeyValuesFromPurchaseLicensesConfig(filePath, legacyAPIsUrl, out commKey, out adminKey, out connStr, out legacyUrl, out message))
            {
                if (!string.IsNullOrWhiteSpace(legacyUrl))
                    webServiceUrl = legacyUrl;
                messages.Add(message);
            }
        }

        // The executable config is a fallback, read only when neither purchase-licenses file
        // produced a non-blank URL.
        if (string.IsNullOrWhiteSpace(webServiceUrl))
        {
            filePath = Utils.BuildPath(mainDirectory, StringTable.Resolve(91267));
            if (File.Exists(filePath))
            {
                messages.Add(string.Format(CultureInfo.InvariantCulture, "Found windows-services executables config at {0}", filePath));
                string commKey;
                string adminKey;
                string connStr;
                string legacyUrl;
                string message;
                if (GetKeyValuesFromExecutableConfig(filePath, out commKey, out adminKey, out connStr, out legacyUrl, out message))
                {
                    if (!string.IsNullOrWhiteSpace(legacyUrl))
                        webServiceUrl = legacyUrl;
                    messages.Add(message);
                }
            }
        }

        if (!string.IsNullOrWhiteSpace(webServiceUrl))
        {
            // When the URL contains a marker text, ignoring case, it is passed through
            // Utils.RemoveLastSegment and the result is logged; other URLs are kept as found.
            if (webServiceUrl.Contains(StringTable.Resolve(91333), StringComparison.OrdinalIgnoreCase))
            {
                webServiceUrl = IsUtils.Utils.RemoveLastSegment(webServiceUrl);
                messages.Add(string.Format(CultureInfo.InvariantCulture, "webServiceUrl extracted = {0}", webServiceUrl));
            }
        }

        // The result depends only on the connection string and both keys; a blank web-service URL
        // does not by itself make this false.
        if (!string.IsNullOrWhiteSpace(connectionString) &&
            !string.IsNullOrWhiteSpace(communicationEncryptionKey) &&
            !string.IsNullOrWhiteSpace(adminEncryptionKey))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Applies pattern replacements to a value when it contains a known marker.
    /// </summary>
    /// <param name="value">Input value.</param>
    /// <returns>Sanitized value.</returns>
    private static string SanitizeServiceUrl(string value)
    {
        // Blank input comes back unchanged; otherwise both regex replacements run only when the
        // marker text appears, ignoring case, and both use the same replacement text.
        if (!string.IsNullOrWhiteSpace(value))
        {
            if (value.Contains(StringTable.Resolve(91705), StringComparison.OrdinalIgnoreCase))
            {
                value = Regex.Replace(value, StringTable.Resolve(91673), StringTable.Resolve(91775), RegexOptions.IgnoreCase);
                value = Regex.Replace(value, StringTable.Resolve(91729), StringTable.Resolve(91775), RegexOptions.IgnoreCase);
            }
        }
        return value;
    }

    /// <summary>
    /// Updates all secret/connection values across supported settings live-locations.
    /// </summary>
    /// <param name="mainDirectory">Root folder containing portal files.</param>
    /// <param name="connectionString">Connection string to apply.</param>
    /// <param name="communicationEncryptionKey">Communication encryption key to apply.</param>
    /// <param name="adminEncryptionKey">Admin encryption key to apply.</param>
    /// <param name="webServiceUrl">Web service URL to apply.</param>
    /// <param name="messages">Trace and diagnostic messages.</param>
    /// <returns><c>true</c> when all matching file updates succeed; otherwise <c>false</c>.</returns>
    public static bool UpdateAllAppSettings(string mainDirectory, string connectionString, string communicationEncryptionKey, string adminEncryptionKey, string webServiceUrl, out List<string> messages)
    {
        // ok starts true and is cleared by any failing step, but later steps still run, so every
        // file is attempted and the messages show each outcome.
        messages = [];
        bool ok = true;

        try
        {
            // The trimmed manifest name is spliced between fixed prefix and suffix texts to form
            // each file's key path below.
            string manifestFullFileName = Utils.GetManifestResourceFileName(mainDirectory);
            manifestFullFileName = manifestFullFileName.Trim();
            // The connection string goes through SanitizeServiceUrl once, so every file below
            // receives the same adjusted value.
            connectionString = SanitizeServiceUrl(connectionString);

            // LMService.config is the only file here that is given an empty web-service URL
            // instead of the caller's value.
            string filePath = Utils.BuildPath(mainDirectory, @"AspQlmLicenseService\LMService.config");
            string newKeyPath = string.Concat(StringTable.Resolve(91795), manifestFullFileName, StringTable.Resolve(91793));
            if (!UpdateSingleKeySingleVal(filePath, newKeyPath, connectionString, communicationEncryptionKey, adminEncryptionKey, string.Empty, messages))
                ok = false;

            filePath = Utils.BuildPath(mainDirectory, @"WebServices\Web.config");
            newKeyPath = string.Concat(StringTable.Resolve(91795), manifestFullFileName, StringTable.Resolve(91870));
            if (!UpdateSingleKeySingleVal(filePath, newKeyPath, connectionString, communicationEncryptionKey, adminEncryptionKey, webServiceUrl, messages))
                ok = false;

            filePath = Utils.BuildPath(mainDirectory, @"WebServices\ConnectionStrings.config");
            newKeyPath = string.Concat(StringTable.Resolve(91795), manifestFullFileName, StringTable.Resolve(90379));
            if (!UpdateSingleKeySingleVal(filePath, newKeyPath, connectionString, communicationEncryptionKey, adminEncryptionKey, webServiceUrl, messages))
                ok = false;
            // ConnectionStringsRemove runs on the same file only after the key update above, and
            // its failure also clears ok.
            if (!ConnectionStringsRemove(filePath, messages))
                ok = false;

            // config.js receives only the web-service URL, none of the keys or the connection
            // string.
            if (!ConfigJsApiUpdateSingleKeySingleVal(Utils.BuildPath(mainDirectory, @"WebServices\config.js"), webServiceUrl, messages))
                ok = false;

            filePath = Utils.BuildPath(mainDirectory, @"Admin\Web.config");
            newKeyPath = string.Concat(StringTable.Resolve(91795), manifestFullFileName, StringTable.Resolve(90612));
            if (!UpdateSingleKeySingleVal(filePath, newKeyPath, connectionString, communicationEncryptionKey, adminEncryptionKey, webServiceUrl, messages))
                ok = false;

            return ok;
        }
        catch (Exception ex)
        {
            // An exception stops the sequence where it occurred; files already written by earlier
            // steps are left as they are.
            messages.Add(string.Format(CultureInfo.InvariantCulture, "Update app settings failed. Error = {0}", Trace.GetExceptionMessage(ex)));
            return false;
        }
    }

    /// <summary>
    /// Updates <c>ConnectionStrings</c> and supported web-service keys in an <c>appsettings.json</c> file.
    /// </summary>
    /// <param name="appSettingsPath">Path to the appsettings file.</param>
    /// <param name="pathBase">
    /// The value to store under <c>QlmLicenseServices:WebApiPath</c>; skipped when empty.
    /// </param>
    /// <param name="connectionString">The connection string to store (encrypted) under <c>ConnectionStrings:QlmLicense</c>.</param>
    /// <param name="communicationEncryptionKey">The value to store under <c>QlmLicenseServices:KeyComms</c>.</param>
    /// <param name="adminEncryptionKey">The value to store under <c>QlmLicenseServices:KeyAdmin</c>.</param>
    /// <param name="webServiceUrl">The value to store under <c>QlmLicenseServices:WebServiceUrl</c>.</param>
    /// <param name="messages">Diagnostic collection.</param>
    /// <returns>True if the file exists and was successfully updated (or no target file); false on error.</returns>
    public static bool UpdateAppSettingsJsonFile(string appSettingsPath, string? pathBase, string connectionString, string communicationEncryptionKey, string adminEncryptionKey, string webServiceUrl, List<string>? messages)
    {
        // A missing file counts as success, with a note added, so this can be called for settings
        // files that may not exist.
        if (!File.Exists(appSettingsPath))
        {
            if (messages is not null)
            {
                messages.Add(string.Concat(StringTable.Resolve(90925), appSettingsPath));
            }
            return true;
        }

        if (messages is not null)
        {
            messages.Add(string.Concat(StringTable.Resolve(90895), appSettingsPath));
        }

        try
        {
            string text = Utils.ReadAllText(appSettingsPath);

            // Trailing commas and comments are accepted on read, but skipped comments are not part
            // of the node tree, so they do not appear in the rewritten file.
            var docOptions = new JsonDocumentOptions
            {
                AllowTrailingCommas = true,
                CommentHandling = JsonCommentHandling.Skip
            };

            JsonNode? root = JsonNode.Parse(text, default, docOptions);
            // JsonNode.Parse returns null when the whole document is the JSON literal null; that
            // is treated as a failure.
            if (root is null)
            {
                if (messages is not null)
                {
                    messages.Add(string.Concat(StringTable.Resolve(90884), appSettingsPath));
                }
                return false;
            }

            bool changed = false;

            // ── ConnectionStrings section ─────────────────────────────────────────
            if (!string.IsNullOrWhiteSpace(connectionString))
            {
                // AsObject throws if ConnectionStrings holds something other than an object; the
                // outer catch then turns that into a false result.
                var connStringsNode = root["ConnectionStrings"];
                JsonObject? connStrings = connStringsNode?.AsObject();

                // When the ConnectionStrings section is absent the connection string is not
                // written; the section is never created here.
                if (connStrings is not null)
                {
                    // Only the connection string is stored encrypted, as the Base64 text from
                    // EncryptSecretToBase64AesGcm; the keys and URLs below are stored as given.
                    string encryptedConnectionString = IsUtils.Utils.EncryptSecretToBase64AesGcm(connectionString);
                    // SetJsonPropertyValue always returns true, so changed becomes true whenever a
                    // non-blank value reaches an existing section, even if it equals the stored
                    // value, and the file is then rewritten.
                    if (SetJsonPropertyValue(connStrings, "QlmLicense", encryptedConnectionString))
                    {
                        changed = true;
                    }
                }
            }

            // ── QlmLicenseServices section ────────────────────────────────────────
            var qlmServicesNode = root["QlmLicenseServices"];
            JsonObject? qlmServices = qlmServicesNode?.AsObject();

            // Each of the four QlmLicenseServices values is set only when its input is non-blank,
            // so a blank input leaves the existing value in place; an absent section means none
            // are set.
            if (qlmServices is not null)
            {
                if (!string.IsNullOrWhiteSpace(pathBase))
                {
                    if (SetJsonPropertyValue(qlmServices, "WebApiPath", pathBase!))
                    {
                        changed = true;
                    }
                }

                if (!string.IsNullOrWhiteSpace(communicationEncryptionKey))
                {
                    if (SetJsonPropertyValue(qlmServices, "KeyComms", communicationEncryptionKey!))
                    {
                        changed = true;
                    }
                }

                if (!string.IsNullOrWhiteSpace(adminEncryptionKey))
                {
                    if (SetJsonPropertyValue(qlmServices, "KeyAdmin", adminEncryptionKey!))
                    {
                        changed = true;
                    }
                }

                if (!string.IsNullOrWhiteSpace(webServiceUrl))
                {
                    if (SetJsonPropertyValue(qlmServices, "WebServiceUrl", webServiceUrl!))
                    {
                        changed = true;
                    }
                }
            }

            // ── QlmWebFeed section ────────────────────────────────────────
            if (!string.IsNullOrWhiteSpace(webServiceUrl))
            {
                var qlmWebFeedNode = root["QlmWebFeed"];
                // QlmWebFeed is replaced only when it already exists, by a single string: the
                // URL's scheme, authority and port, a fixed separator, then the text from
                // BuildPublicFeedUrl. This replaces whatever the node held before.
                if (qlmWebFeedNode is not null)
                {
                    // A malformed URL makes the Uri constructor throw; that is caught here so the
                    // other changes are still written.
                    try
                    {
                        var uri = new Uri(webServiceUrl);
                        var v = Utils.SchemeAuthorityAndPort(uri) + StringTable.Resolve(90674) + Utils.BuildPublicFeedUrl(uri);
                        if (SetJsonPropertyValue(root.AsObject(), "QlmWebFeed", v))
                        {
                            changed = true;
                        }
                    }
                    catch { /* ignore — invalid URL */ }
                }
            }

            // ── Write ONLY if something was changed ───────────────────────────────
            if (changed)
            {
                // The name from GetBackupFileName is only reported in a message in this method.
                string bkFile = Utils.GetBackupFileName(appSettingsPath);
                if (messages is not null)
                {
                    messages.Add(string.Concat(StringTable.Resolve(90649), bkFile));
                }

                var options = new JsonSerializerOptions { WriteIndented = true };
                // The whole tree is serialised again with indentation, so the file's original
                // layout is not kept.
                string updatedJson = root.ToJsonString(options);

                Utils.WriteAllText(appSettingsPath, updatedJson);

                if (messages is not null)
                {
                    messages.Add(string.Concat(StringTable.Resolve(90743), appSettingsPath));
                }
            }
            // True is returned whether or not anything was written.
            return true;
        }
        catch (Exception ex)
        {
            if (messages is not null)
            {
                messages.Add($"[IsSetupUpgrade] UpdateAppSettingsJsonFile ERROR for '{appSettingsPath}': {Trace.GetExceptionMessage(ex)}");
            }
            return false;
        }
    }

    /// <summary>
    /// Writes a fresh random Jwt:SecretKey when the current one is blank or equals the literal
    /// placeholder text; a missing file, a missing Jwt section or any other key leaves the file
    /// untouched and returns true.
    /// </summary>
    public static bool UpdateJwtSecretKeyIfRequired(string appSettingsPath, List<string>? messages)
    {
        if (!File.Exists(appSettingsPath))
        {
            if (messages is not null)
            {
                messages.Add(string.Concat(StringTable.Resolve(97732), appSettingsPath));
            }
            return true;
        }

        try
        {
            string text = Utils.ReadAllText(appSettingsPath);

            JsonDocumentOptions docOptions = new()
            {
                AllowTrailingCommas = true,
                CommentHandling = JsonCommentHandling.Skip
            };

            JsonNode? root = JsonNode.Parse(text, default, docOptions);
            if (root is null)
            {
                if (messages is not null)
                {
                    messages.Add(string.Concat(StringTable.Resolve(97280), appSettingsPath));
                }
                return false;
            }
            // AsObject throws if Jwt is not an object, which the catch reports as false.
            JsonObject? jwtSection = root["Jwt"]?.AsObject();
            if (jwtSection is null)
            {
                return true;
            }
            var secretKeyNode = jwtSection["SecretKey"];
            // GetValue<string> throws when SecretKey is not a JSON string, for example a number,
            // which the catch reports as false.
            string? secretKey = secretKeyNode?.GetValue<string>();
            // The comparison is ordinal, so the placeholder is recognised only in its exact case.
            if (string.IsNullOrWhiteSpace(secretKey) || string.Equals(secretKey, "YOUR_JWT_SECRET_KEY_HERE", StringComparison.Ordinal))
            {
                string newSecretKey = GenerateUrlSafeSecret();

                // The new key only changes the in-memory tree; it reaches disk through the rewrite
                // below.
                SetJsonPropertyValue(jwtSection, "SecretKey", newSecretKey);

                string bkFile = Utils.GetBackupFileName(appSettingsPath);
                if (messages is not null)
                {
                    messages.Add(string.Concat(StringTable.Resolve(97496), bkFile));
                }

                var options = new JsonSerializerOptions { WriteIndented = true };
                string updatedJson = root.ToJsonString(options);

                Utils.WriteAllText(appSettingsPath, updatedJson);

                if (messages is not null)
                {
                    messages.Add(string.Concat(StringTable.Resolve(97485), appSettingsPath));
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            if (messages is not null)
            {
                messages.Add(string.Format(CultureInfo.InvariantCulture, "[IsSetupUpgrade] UpdateJwtSecretKeyIfRequired ERROR for '{0}': {1}", appSettingsPath, Trace.GetExceptionMessage(ex)));
            }
            return false;
        }
    }

    /// <summary>
    /// Generates a random URL-safe secret.
    /// </summary>
    /// <returns>Base64-like URL-safe random key string.</returns>
    private static string GenerateUrlSafeSecret()
    {
        // Generate a cryptographically strong random key (Base64 URL-safe, no padding)
        var bytes = new byte[48]; // 384 bits
        using (var rng = RandomNumberGenerator.Create())
        {
            rng.GetBytes(bytes);
        }
        // 48 bytes encode to exactly 64 Base64 characters with no padding, because 48 is a
        // multiple of 3, so the result is always 64 characters drawn from letters, digits, '-' and
        // '_'.
        var base64 = Convert.ToBase64String(bytes);
        // Make it URL-safe: replace + / with - _ and trim =
        return base64.Replace('+', '-').Replace('/', '_').TrimEnd('=');
    }

    /// <summary>
    /// Updates URL-based values in a JSON settings file from the authority of a source URL.
    /// </summary>
    /// <param name="settingsPath">Full path to the JSON settings file.</param>
    /// <param name="sourceUrl">URL that supplies the base address.</param>
    /// <param name="messages">Diagnostic collection.</param>
    /// <returns><c>true</c> when nothing needs doing or the file was written; <c>false</c> on error.</returns>
    private static bool UpdateSettingsFromSource(string settingsPath, string sourceUrl, List<string>? messages)
    {
        // A missing settings file counts as success, with a note, matching the other JSON
        // updaters.
        if (!File.Exists(settingsPath))
        {
            if (messages is not null)
            {
                messages.Add(string.Concat(StringTable.Resolve(98256), settingsPath));
            }
            return true;
        }

        if (messages is not null)
        {
            messages.Add(string.Concat(StringTable.Resolve(97830), settingsPath));
        }

        try
        {
            // When AuthorityResolver yields a blank base address nothing is changed and the result
            // is still true.
            string baseUrl = AuthorityResolver.Resolve(sourceUrl);
            if (string.IsNullOrWhiteSpace(baseUrl))
            {
                if (messages is not null)
                {
                    messages.Add(string.Concat(StringTable.Resolve(97918), sourceUrl));
                }
                return true;
            }
            baseUrl = baseUrl.TrimEnd('/');

            // Unlike the appsettings readers, this parse uses default options, so comments or
            // trailing commas make it throw and the method return false.
            JsonNode? root = JsonNode.Parse(Utils.ReadAllText(settingsPath));
            if (root is null)
            {
                if (messages is not null)
                {
                    messages.Add(string.Concat(StringTable.Resolve(97868), settingsPath));
                }
                return false;
            }

            // AsObject throws if the root is an array or a scalar, which the catch reports as
            // false.
            JsonObject settings = root.AsObject();
            bool modified = false;

            string firstValue = string.Concat(baseUrl, StringTable.Resolve(97955));
            // Each of the three top-level properties gets the base address plus its own suffix;
            // SetJsonPropertyValue adds a property that is absent, so all three exist afterwards.
            if (SetJsonPropertyValue(settings, StringTable.Resolve(98009), firstValue))
            {
                modified = true;
            }

            string secondValue = string.Concat(baseUrl, StringTable.Resolve(97993));
            if (SetJsonPropertyValue(settings, StringTable.Resolve(96584), secondValue))
            {
                modified = true;
            }

            string thirdValue = string.Concat(baseUrl, StringTable.Resolve(96691));
            if (SetJsonPropertyValue(settings, StringTable.Resolve(96317), thirdValue))
            {
                modified = true;
            }

            string sectionValue = string.Concat(baseUrl, StringTable.Resolve(96295));
            // Two properties inside a nested section both receive the same value; the section
            // itself is not created when absent.
            JsonNode? sectionNode = settings[StringTable.Resolve(96363)];
            if (sectionNode is not null)
            {
                // AsObject throws for a non-object section, so such a file ends in the catch with
                // false.
                JsonObject? section = sectionNode.AsObject();
                if (section is not null)
                {
                    if (SetJsonPropertyValue(section, StringTable.Resolve(96356), sectionValue))
                    {
                        modified = true;
                    }
                    if (SetJsonPropertyValue(section, StringTable.Resolve(96333), sectionValue))
                    {
                        modified = true;
                    }
                }
            }

            // Because SetJsonPropertyValue always returns true and three properties are always set
            // above, modified is true by this point and the file is rewritten on every run that
            // gets here.
            if (modified)
            {
                string bkFile = Utils.GetBackupFileName(settingsPath);
                if (messages is not null)
                {
                    messages.Add(string.Concat(StringTable.Resolve(96427), bkFile));
                }

                var options = new JsonSerializerOptions { WriteIndented = true };
                string updatedJson = root.ToJsonString(options);

                Utils.WriteAllText(settingsPath, updatedJson);

                if (messages is not null)
                {
                    messages.Add(string.Concat(StringTable.Resolve(96408), settingsPath));
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            if (messages is not null)
            {
                messages.Add(string.Concat(StringTable.Resolve(96385), settingsPath, StringTable.Resolve(96501), Trace.GetExceptionMessage(ex)));
            }
            return false;
        }
    }

    /// <summary>
    /// Sets a property value, reusing the casing of an existing key matched case-insensitively.
    /// </summary>
    /// <param name="json">Object to update.</param>
    /// <param name="propertyName">Property name to set.</param>
    /// <param name="value">Value to store.</param>
    /// <returns>Always <c>true</c>.</returns>
    private static bool SetJsonPropertyValue(JsonObject json, string propertyName, string value)
    {
        // A linear, case-insensitive scan finds the first key matching the name, so an existing
        // spelling is reused; for example, setting "KeyComms" when the file holds "keycomms"
        // updates "keycomms" instead of adding a second property.
        string? existingKey = null;
        foreach (var kvp in json)
        {
            if (string.Equals(kvp.Key, propertyName, StringComparison.OrdinalIgnoreCase))
            {
                existingKey = kvp.Key;
                break;
            }
        }

        JsonValue? newValue = JsonValue.Create(value);
        if (existingKey is not null)
        {
            json[existingKey] = newValue;
        }
        else
        {
            // With no match, the property is added under the spelling the caller passed.
            json[propertyName] = newValue;
        }
        // The result is always true, so callers' change flags record that a set was made, not that
        // the stored value differed.
        return true;
    }
}
