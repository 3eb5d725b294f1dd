/*
 * Runs a server setup: the constructor fixes the main directory and log file, and RunInstall
 * enables IIS WebSockets, then uses a marker file under the main directory to decide whether the
 * migration path runs. That path pulls settings from a legacy web.config, writes the web
 * applications' appsettings.json files and creates IIS pools. RunInstall then resolves a web
 * service URL and asks the server API to upgrade the database schema. Connection string, keys and
 * URL live in four cached fields shared by ExtractSettings, TryExtractExistingKeysFromAppSettings,
 * UpdateAppSettings and UpgradeSchema. A registry value records whether the settings migration
 * finished, and every step reports through Log.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace QlmServerInstaller;

/// <summary>
/// The public step methods can also be called without RunInstall; then the cached fields start
/// empty and each step falls back to options or files as described at that step.
/// </summary>
public class ServerInstaller
{
    /// <summary>
    /// Event log source, used by Log only when Debug is set, and by the registry helpers when a
    /// registry read or write fails.
    /// </summary>
    private const string LoggerSource = "ServerInstaller";
    private readonly InstallerOptions _options;
    /// <summary>
    /// Base for every relative path this class reads or writes.
    /// </summary>
    private readonly string _mainDir;
    /// <summary>
    /// Set once in the constructor; Log appends every line here.
    /// </summary>
    private readonly string _logFilePath;

    // Cached values that may be populated from legacy web.config files
    private string _dbConnection = string.Empty;
    /// <summary>
    /// Stays empty until filled by ExtractSettings, by an existing appsettings.json, or by key
    /// generation in UpdateAppSettings.
    /// </summary>
    private string _comSecret = string.Empty;
    private string _adminSecret = string.Empty;
    /// <summary>
    /// Read by UpgradeSchema; an empty value means no URL has been resolved yet.
    /// </summary>
    private string _webServiceUrl = string.Empty;
    /// <summary>
    /// Starts true, and RunInstall sets it to false when the marker file is missing; only
    /// RunInstall reads it.
    /// </summary>
    private bool AlreadyV20 = true;
    public ServerInstaller(InstallerOptions options)
    {
        // Options must be stored before GetMainDirectory runs, and _mainDir before _logFilePath,
        // because each value is built from the previous one.
        _options = options;
        _mainDir = GetMainDirectory();
        _logFilePath = Path.Combine(_mainDir, "qlmInstaller.log");
        
        // Ensure log directory exists
        try
        {
            // For a log path inside the main directory this gives the main directory back; null
            // falls back to _mainDir.
            var logDir = Path.GetDirectoryName(_logFilePath) ?? _mainDir;
            if (!string.IsNullOrEmpty(logDir))
            {
                // Creating an existing directory does nothing; the directory must exist for
                // File.AppendAllText in Log to succeed.
                Directory.CreateDirectory(logDir);
            }

            // Keys, connection string and password are logged here only by their length, so their
            // values stay out of this dump.
            Log("Installer options:");
            Log($"  Install = {_options.Install}");
            Log($"  Uninstall = {_options.Uninstall}");
            Log($"  EnableWebSockets = {_options.EnableWebSockets}");
            Log($"  UpgradeSchemaOnly = {_options.UpgradeSchemaOnly}");
            Log($"  CreatePoolsOnly = {_options.CreatePoolsOnly}");
            Log($"  UpdateSettingsOnly = {_options.UpdateSettingsOnly}");
            Log($"  ShowHelp = {_options.ShowHelp}");
            Log($"  Debug = {_options.Debug}");
            Log($"  MainDirectory = {_options.MainDirectory ?? "<null>"}");
            Log($"  ConnectionString Length = {(_options.ConnectionString == null ? "<null>" : _options.ConnectionString.Length.ToString())}");
            Log($"  CommunicationEncryptionKey Length = {(_options.CommunicationEncryptionKey == null ? "<null>" : _options.CommunicationEncryptionKey.Length.ToString())}");
            Log($"  AdminEncryptionKey Length = {(_options.AdminEncryptionKey == null ? "<null>" : _options.AdminEncryptionKey.Length.ToString())}");
            Log($"  WebServiceUrl = {_options.WebServiceUrl ?? "<null>"}");
            Log($"  DbServerName = {_options.DbServerName ?? "<null>"}");
            Log($"  DbPassword Length = {(_options.DbPassword == null ? "<null>" : _options.DbPassword.Length.ToString())}");
        }
        catch (Exception ex)
        {
            // Writes to Console directly instead of through Log.
            Console.WriteLine("Warning: failed to log options: " + ex.Message);
        }

        Log("Initialized. Main Directory: " + _mainDir);
        Log("Log File: " + _logFilePath);
    }

    /// <summary>
    /// A non-empty MainDirectory option wins; otherwise "..\" is appended to the executable's
    /// folder without normalizing, e.g. C:\X\Installer becomes "C:\X\Installer\..\".
    /// </summary>
    private string GetMainDirectory()
    {
        if (!string.IsNullOrEmpty(_options.MainDirectory))
            return _options.MainDirectory;

        // Default to ../ relative to where the app is running
        return Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) ?? ".", "..\\");
    }

    /// <summary>
    /// Performs a full installation or upgrade by enabling WebSockets, extracting settings, updating app settings, and upgrading the database schema.
    /// </summary>
    public bool RunInstall()
    {
        Log("Starting installation...");
        
        try
        {
            // 0. Enable WebSockets feature
            Log("Step 1: Enabling WebSockets...");
            // The result is not checked: a WebSockets failure is only logged as a warning and the
            // install continues.
            this.EnableWebSockets();

            
            // Only whether this marker exists is checked; a run that reaches the end of the
            // migration path without an exception writes it.
            var upgradeTov20TrackFilePath = Path.Combine(_mainDir, @"QlmLicenseServerNetCore\upgradeTov20.txt");
            if (!File.Exists(upgradeTov20TrackFilePath))
            {
                AlreadyV20 = false;
            }

            if (!AlreadyV20)
            {
                var licenseWebConfig = Path.Combine(_mainDir, @"QlmLicenseServer\web.config");
                // Extraction runs only when the registry value reads NotRequested (also the
                // default when the value is absent) and the legacy web.config exists;
                // UpdateAppSettings can still call ExtractSettings when no connection string is
                // known.
                if (GetUpgradeSettings() == UpgradeSettingValue.NotRequested && File.Exists(licenseWebConfig))
                {
                    // 1. Get Settings
                    Log("Step 2: Extracting settings from legacy configurations...");
                    ExtractSettings();
                }

                // 2. Update App Settings
                Log("Step 3: Updating appsettings.json files...");
                // UpdateAppSettings sets the registry value to Completed, so a later run skips the
                // extraction check above.
                UpdateAppSettings();

                // 3. Create IIS Pools
                Log("Step 4: Creating IIS Application Pools...");
                CreateIISPools();
                
            }
            else
            {
                // On this path no appsettings files are written and no pools are created.
                Log("Upgrading from v20 to v20...");
                // A v20 host runs no settings step, so the command line's URL is copied here.
                _webServiceUrl = _options.WebServiceUrl;
            }
            
            // Ensure we have a web service URL for schema upgrade: use the default local URL when
            // upgrading from an earlier version, otherwise read it from the web applications' appsettings.json.
            if (!AlreadyV20 && string.IsNullOrWhiteSpace(_webServiceUrl))
            {
                // This fixed local URL is used only on the migration path, when neither the legacy
                // settings nor the options supplied one.
                _webServiceUrl = "http://localhost/Qlm/QlmLicenseServerNetCore/api/v1/QlmApi";
            }

            if (string.IsNullOrWhiteSpace(_webServiceUrl))
            {
                // GetWebServiceUrl returns the field first, which is empty here, so it reads the
                // two appsettings.json files and may still return an empty string.
                _webServiceUrl = GetWebServiceUrl();
            }

            // 4. Upgrade Schema
            Log("Step 5: Upgrading database schema...");
            // UpgradeSchema reports problems through its return value and the log, not through
            // exceptions, so this call does not change what RunInstall returns.
            UpgradeSchema();

            // 5. Write track file for upgrade to v20
            if (!AlreadyV20)
            {
                // The text holds a local timestamp, but only the file's presence is read later.
                File.WriteAllText(upgradeTov20TrackFilePath, "Upgrade to v20 completed on " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            }

            Log("Installation completed successfully.");
            return true;
        }
        catch (Exception ex)
        {
            // Any exception from the steps above ends the run here, before the marker file is
            // written.
            Log("Installation failed: " + ex.Message, EventLogEntryType.Error);
            return false;
        }
    }


    /// <summary>
    /// Returns the web service URL, preferring the configured value and falling back to the
    /// QLM Customer Site and QLM Portal appsettings.json files when the former is not available.
    /// </summary>
    private string GetWebServiceUrl()
    {
        // A URL already held in the field, e.g. from legacy settings or options, is returned
        // without reading any file.
        if (!string.IsNullOrWhiteSpace(_webServiceUrl))
            return _webServiceUrl;

        // The customer site folder's appsettings.json is tried first and the portal's second; the
        // first non-empty URL wins.
        if (IsUtils.IsSetupUpgrade.TryExtractWebServiceUrlFromAppSettings(Path.Combine(_mainDir, @"TelbeDex\appsettings.json"), out var customerSiteUrl))
        {
            if (!string.IsNullOrEmpty(customerSiteUrl))
            {
                Log($"Extracted web service URL from customer site appsettings.json: {customerSiteUrl}");
                return customerSiteUrl;
            }
            Log("Could not determine web service URL from TelbeDex\\appsettings.json.", EventLogEntryType.Warning);
        }
        else
        {
            Log("Could not determine web service URL from TelbeDex\\appsettings.json.", EventLogEntryType.Warning);
        }

        if (IsUtils.IsSetupUpgrade.TryExtractWebServiceUrlFromAppSettings(Path.Combine(_mainDir, @"QlmPortalNetCore\appsettings.json"), out var licensePortalUrl))
        {
            if (!string.IsNullOrEmpty(licensePortalUrl))
            {
                Log($"Extracted web service URL from QLM Portal appsettings.json: {licensePortalUrl}");
                return licensePortalUrl;
            }
            Log("Could not determine web service URL from QlmPortalNetCore\\appsettings.json.", EventLogEntryType.Warning);
        }
        else
        {
            Log("Could not determine web service URL from QlmPortalNetCore\\appsettings.json.", EventLogEntryType.Warning);
        }

        // An empty result means neither file supplied a URL.
        return string.Empty;
    }

    /// <summary>
    /// Performs the uninstallation.
    /// </summary>
    public bool RunUninstall()
    {
        // No uninstall step is performed; only the start and completion messages are logged.
        Log("Starting uninstallation...");
        try
        {
            Log("Uninstallation completed.");
            return true;
        }
        catch (Exception ex)
        {
            Log("Uninstallation failed: " + ex.Message, EventLogEntryType.Error);
            return false;
        }
    }

    /// <summary>
    /// Ensures the WebSockets feature is enabled in IIS and logs any warnings or errors encountered.
    /// </summary>
    public bool EnableWebSockets()
    {
        Log("Checking WebSockets feature...");
        // EnsureWebSocketsEnabled catches its own exceptions and reports them in ErrorMessage, so
        // a failure shows up as IsInstalledAfter being false.
        var res = WebSocketInstaller.EnsureWebSocketsEnabled();
        if (res.IsInstalledAfter)
        {
            // IsInstalledBefore tells whether the feature was already on or was enabled during
            // this check.
            if (res.IsInstalledBefore)
            {
                Log("WebSockets feature was already enabled.");
            }
            else
            {
                Log("WebSockets feature has been enabled successfully.");
            }
            return true;
        }
        
        // Logged as a warning, not an error, because RunInstall continues after this step.
        Log($"Failed to enable WebSockets: {res.ErrorMessage}", EventLogEntryType.Warning);
        return false;
    }

    private void ExtractSettings()
    {
        // Legacy values are copied only when the extraction reports success; its log lines are
        // written out either way.
        if (IsUtils.IsSetupUpgrade.ExtractLegacySettings(
            _mainDir,
            out var conn,
            out var comSecret,
            out var adminSecret,
            out var webSvcUrl,
            out var logs))
        {
            _dbConnection = conn;
            _comSecret = comSecret;
            _adminSecret = adminSecret;
            _webServiceUrl = webSvcUrl;
        }

        foreach (var line in logs)
        {
            // Lines from this helper are classed by a "Warning:" prefix, compared
            // case-insensitively.
            if (line.StartsWith("Warning:", StringComparison.OrdinalIgnoreCase))
            {
                Log(line, EventLogEntryType.Warning);
            }
            else
            {
                Log(line);
            }
        }

        // OVERRIDE with Command Line Options if provided
        // This is crucial for Unattended installation where keys are passed via CLI
        if (!string.IsNullOrEmpty(_options.ConnectionString))
        {
            // A non-empty option replaces whatever the legacy files gave, e.g. both a legacy and a
            // command-line connection string leave the command-line one in place.
            _dbConnection = _options.ConnectionString;
            Log("Using connection string from command line.");
        }
        if (!string.IsNullOrEmpty(_options.CommunicationEncryptionKey))
        {
            _comSecret = _options.CommunicationEncryptionKey;
            Log("Using communication key from command line.");
        }
        if (!string.IsNullOrEmpty(_options.AdminEncryptionKey))
        {
            _adminSecret = _options.AdminEncryptionKey;
            Log("Using admin key from command line.");
        }
        if (!string.IsNullOrEmpty(_options.WebServiceUrl))
        {
            _webServiceUrl = _options.WebServiceUrl;
            Log("Using web service URL from command line.");
        }
    }

    /// <summary>
    /// Updates the appsettings.json file for each QLM web application with the discovered connection string, encryption keys, and web service URL.
    /// </summary>
    public bool UpdateAppSettings()
    {
        // The order matters: legacy values and options come first, then values from the license
        // server's existing appsettings.json fill only fields still empty, and keys are generated
        // last, so existing keys are kept rather than replaced.
        try
        {
            if (string.IsNullOrEmpty(_dbConnection))
            {
               // Reached when UpdateAppSettings is called without the earlier extraction step, or
               // when that step produced no connection string.
               ExtractSettings();
            }

            var licenseServerPath = Path.Combine(_mainDir, @"QlmLicenseServerNetCore\appsettings.json");
            TryExtractExistingKeysFromAppSettings(licenseServerPath);

            // Ensure encryption keys are not empty. Generate sensible defaults if missing so API starts.
            if (string.IsNullOrEmpty(_comSecret))
            {
                // The generated key is wrapped in braces, e.g. a generated "abc" is stored as
                // "{abc}".
                _comSecret = "{" + IsUtils.IsMiscPT.GenerateEncryptionKey() + "}";
            }
            if (string.IsNullOrEmpty(_adminSecret))
            {
                _adminSecret = "{" + IsUtils.IsMiscPT.GenerateEncryptionKey() + "}";
            }

            // Build a default connection string from DbServerName/DbPassword if none available.
            if (string.IsNullOrWhiteSpace(_dbConnection) && !string.IsNullOrWhiteSpace(_options.DbServerName))
            {
                try
                {
                    _dbConnection = $"Provider=MSOLEDBSQL;Data Source={_options.DbServerName};Initial Catalog=qlm_db;User Id=qlm_user;Password={_options.DbPassword};TrustServerCertificate=true";
                }
                catch (Exception ex)
                {
                    Log($"Failed to create connection string: {ex.Message}", EventLogEntryType.Error);
                }
            }

            // Called even when _dbConnection is still empty, which happens when no DbServerName
            // was given either.
            bool result = IsUtils.IsSetupUpgrade.UpdateAllAppSettings(_mainDir, _dbConnection,  _comSecret,  _adminSecret,  _webServiceUrl, out var logs);

            foreach (var line in logs)
            {
                // Lines from this helper are classed by an "Error" prefix without a colon.
                if (line.StartsWith("Error", StringComparison.OrdinalIgnoreCase))
                {
                    Log(line, EventLogEntryType.Error);
                }
                else
                {
                    Log(line);
                }
            }
            // Runs whenever no exception was thrown, whatever result holds.
            this.SetUpgradeSettings(UpgradeSettingValue.Completed);
            return result;
        }
        catch (Exception ex)
        {
            Log($"Failed to update app settings: {ex.Message}", EventLogEntryType.Error);
            return false;
        }
    }

    /// <summary>
    /// Fills only fields that are still empty; a missing file returns silently, and every failure
    /// is logged as a warning instead of reaching the caller.
    /// </summary>
    private void TryExtractExistingKeysFromAppSettings(string path)
    {
        if (!File.Exists(path)) return;
        try
        {
            Log("Reading appsettings.json from: " + path);
            string json = File.ReadAllText(path);
            Log($"Read appsettings.json length={json?.Length ?? 0}");

            // Comments and trailing commas are accepted so hand-edited appsettings.json files
            // still parse.
            var docOptions = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            JsonNode? root = null;
            try
            {
                root = JsonNode.Parse(json, documentOptions: docOptions);
            }
            catch (Exception parseEx)
            {
                Log($"Failed to parse appsettings.json: {parseEx.Message}", EventLogEntryType.Warning);
                // The rethrow sends parse failures to the outer catch, which logs the path and
                // skips every extraction below.
                throw;
            }
            if (root == null)
            {
                Log("Parsed JsonNode is null.", EventLogEntryType.Warning);
                return;
            }

            // AsObject throws when AppSettings is not a JSON object; the outer catch then also
            // skips the connection string lookup.
            var appSettings = root["AppSettings"]?.AsObject();
            if (appSettings == null)
            {
                Log("AppSettings section not found in appsettings.json.", EventLogEntryType.Warning);
            }
            if (appSettings != null)
            {
                try
                {
                    // Only key names are logged, never their values.
                    var keys = string.Join(", ", appSettings.Select(kv => kv.Key));
                    Log("AppSettings contains keys: " + keys);
                }
                catch
                {
                }
                if (string.IsNullOrEmpty(_comSecret))
                {
                    // GetJsonString falls back to a case-insensitive match, and a non-string value
                    // throws into the outer catch.
                    var val = GetJsonString(appSettings, "communicationEncryptionKey");
                    Log($"Existing communicationEncryptionKey length={val?.Length ?? 0}");
                    if (!string.IsNullOrEmpty(val))
                    {
                        _comSecret = val;
                        Log("communicationEncryptionKey extracted from appsettings.json");
                    }
                }

                if (string.IsNullOrEmpty(_adminSecret))
                {
                    var val = GetJsonString(appSettings, "adminEncryptionKey");
                    Log($"Existing adminEncryptionKey length={val?.Length ?? 0}");
                    if (!string.IsNullOrEmpty(val))
                    {
                        _adminSecret = val;
                        Log("adminEncryptionKey extracted from appsettings.json");
                    }
                }
            }

            if (string.IsNullOrEmpty(_dbConnection))
            {
                try
                {
                    var connStrings = root["ConnectionStrings"]?.AsObject();
                    if (connStrings != null)
                    {
                        // "Default" is read only when DefaultConnection is absent or null; a
                        // DefaultConnection of "" stops the fallback and leaves _dbConnection
                        // empty.
                        var cs = GetJsonString(connStrings, "DefaultConnection") ?? GetJsonString(connStrings, "Default");
                        Log($"Existing DefaultConnection length={cs?.Length ?? 0}");
                        if (!string.IsNullOrEmpty(cs))
                        {
                            _dbConnection = cs;
                            Log("Connection string extracted from appsettings.json");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log($"Failed to extract connection string from appsettings.json: {ex.Message}", EventLogEntryType.Warning);
                }
            }
        }
        catch (Exception ex)
        {
            // The stack trace is included because this warning covers every failure inside the
            // method.
            Log($"Failed to read encryption keys from {path}: {ex.Message}\n{ex.StackTrace}", EventLogEntryType.Warning);
        }
    }

    /// <summary>
    /// Creates or updates the dedicated IIS application pools used by the QLM web applications.
    /// </summary>
    public bool CreateIISPools()
    {
        try
        {
            // Result lines are classed by an "Error" or "Warning" prefix, compared
            // case-insensitively; any other line is logged as information.
            var ok = IsUtils.IsSetupUpgrade.CreateIISPools(string.Empty, out var logs);
            foreach (var l in logs)
            {
                if (l.StartsWith("Error", StringComparison.OrdinalIgnoreCase))
                {
                    Log(l, EventLogEntryType.Error);
                }
                else if (l.StartsWith("Warning", StringComparison.OrdinalIgnoreCase))
                {
                    Log(l, EventLogEntryType.Warning);
                }
                else
                {
                    Log(l);
                }
            }

            return ok;
        }
        catch (Exception ex)
        {
            Log($"Failed to create IIS pools: {ex.Message}", EventLogEntryType.Error);
            return false;
        }
    }

    /// <summary>
    /// Triggers a database schema upgrade through the QLM License Server administration API.
    /// </summary>
    public bool UpgradeSchema()
    {
        try
        {
            // The cached field wins, and the WebServiceUrl option is the fallback.
            var webSvcUrl = _webServiceUrl;
            // --upgrade-schema alone runs no settings step, so the command line's URL is read here.
            if (string.IsNullOrEmpty(webSvcUrl))
                webSvcUrl = _options.WebServiceUrl;
            if (string.IsNullOrEmpty(webSvcUrl))
            {
                Log("Could not determine web service URL for schema upgrade.", EventLogEntryType.Warning);
                return false;
            }

            Log("Upgrading database schema using: " + webSvcUrl);
            var admin = new QlmLicenseLib.QlmAdminLicense();
            var version = $"{QLM.Internal.LicenseCheck.QlmMajorVersion}.{QLM.Internal.LicenseCheck.QlmMinorVersion}.0.0";
            // Returns true once this call comes back, whatever result holds; only an exception
            // produces false.
            var result = admin.UpgradeDatabase(webSvcUrl, version, QlmLicenseLib.ERepairOptions.NoRepair, out var resp);
            Log("Schema upgrade result: " + result);
            // The raw response is logged only in debug mode.
            if (_options.Debug && !string.IsNullOrEmpty(resp)) Log("Schema upgrade response: " + resp);
            return true;
        }
        catch (Exception ex)
        {
            Log($"Failed to upgrade schema: {ex.Message}", EventLogEntryType.Error);
            return false;
        }
    }

    /// <summary>
    /// Writes each message to three outputs: a colored console line, a line in the log file, and in
    /// debug mode a Windows event log entry.
    /// </summary>
    private void Log(string message, EventLogEntryType type = EventLogEntryType.Information)
    {
        // The timestamp is local time, not UTC.
        string timestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        string level = type switch
        {
            EventLogEntryType.Error => "[ERROR]",
            EventLogEntryType.Warning => "[WARN]",
            _ => "[INFO]"
        };
        
        var formatted = $"{timestamp} {level} {message}";

        // Console Output with Color
        var originalColor = Console.ForegroundColor;
        Console.ForegroundColor = type switch
        {
            EventLogEntryType.Error => ConsoleColor.Red,
            EventLogEntryType.Warning => ConsoleColor.Yellow,
            _ => ConsoleColor.White
        };
        Console.WriteLine(formatted);
        // Restores the color so later console output from other code keeps its normal color.
        Console.ForegroundColor = originalColor;

        // File Output
        try
        {
            // File errors are swallowed so logging never stops a step; the console line has
            // already been written.
            File.AppendAllText(_logFilePath, formatted + Environment.NewLine);
        }
        catch
        {
            // ignore file logging errors
        }

        // Event Log Output
        if (_options.Debug)
        {
            try
            {
                // Creating an event source needs administrator rights; without them this throws
                // into the silent catch.
                if (!EventLog.SourceExists(LoggerSource))
                {
                    EventLog.CreateEventSource(LoggerSource, "Application");
                }
                // The event log entry gets the bare message, without the timestamp and level
                // prefix.
                EventLog.WriteEntry(LoggerSource, message, type);
            }
            catch
            {
                // Ignore permission errors
            }
        }
    }

    /// <summary>
    /// Reads the upgrade settings value from the registry.
    /// Values: 0=NotRequested, 1=Requested, 2=Completed
    /// </summary>
    private UpgradeSettingValue GetUpgradeSettings()
    {
        // The integer is cast without range checks, so an absent value reads as 0 (NotRequested),
        // and a stored 5 compares unequal to NotRequested, which skips legacy extraction.
        try
        {
            // Default value
            var result = (UpgradeSettingValue)IsUtils.IsRegistryKey.GetIntValue(Registry.LocalMachine, @"Software\Bratelor\Quick License Manager", "UpgradeSettings", 0);

            Log($"UpgradeFromWebConfigFiles registry key value: {result}");
            return result;
        }
        catch (Exception ex)
        {
            // Writes straight to the event log regardless of Debug, without creating the source
            // first.
            EventLog.WriteEntry(LoggerSource, "Error reading UpgradeFromWebConfigFiles registry key: " + ex.Message, EventLogEntryType.Error);
            // Returning Completed on failure makes RunInstall skip legacy extraction.
            return UpgradeSettingValue.Completed;
        }
    }

    /// <summary>
    /// Writes the upgrade settings value to the registry.
    /// Values: 0=NotRequested, 1=Requested, 2=Completed
    /// </summary>
    private void SetUpgradeSettings(UpgradeSettingValue status)
    {
        try
        {
            // Stored as the enum's integer value, e.g. Completed as 2.
            IsUtils.IsRegistryKey.SetValue(Registry.LocalMachine, @"Software\Bratelor\Quick License Manager", "UpgradeSettings", (int)status);
            Log($"UpgradeFromWebConfigFiles registry key set to: {status}");
        }
        catch (Exception ex)
        {
            // The failure is only reported, so the registry value keeps its old state and a later
            // run may extract legacy settings again.
            EventLog.WriteEntry(LoggerSource, "Error setting UpgradeFromWebConfigFiles registry key: " + ex.Message);
        }
    }

    /// <summary>
    /// Member order gives the integer values 0, 1 and 2 that are stored in the registry.
    /// </summary>
    private enum UpgradeSettingValue
    {
        NotRequested,
        Requested,
        Completed
    }

    /// <summary>
    /// An exact key match is tried first, then a case-insensitive scan where the first match wins;
    /// an exact key holding null returns null without trying other casings, and a non-string value
    /// makes GetValue throw.
    /// </summary>
    internal static string? GetJsonString(JsonObject? obj, string key)
    {
        if (obj == null) return null;
        if (obj.TryGetPropertyValue(key, out var node))
        {
            if (node == null) return null;
            return node.GetValue<string>();
        }
        // case-insensitive fallback
        foreach (var kv in obj)
        {
            if (string.Equals(kv.Key, key, StringComparison.OrdinalIgnoreCase))
            {
                return kv.Value?.GetValue<string>();
            }
        }
        return null;
    }
}
