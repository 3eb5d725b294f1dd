using System.Xml.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Reflection;
using System.Globalization;
using IsUtils;
using static LibCore.DumpUtils;

namespace QlmUtils
{
    /// <summary>
    /// Singleton manager for QLMLicenseSvcEx.json configuration file.
    /// Manages all application settings in JSON format with import from the dashboard XML user settings.
    /// </summary>
    public class QlmJsonSettingsManager
    {
        private const string MODULE = nameof(QlmJsonSettingsManager);

        // Singleton implementation
        private static QlmJsonSettingsManager? _instance;
        private static readonly object _lock = new();

        // Static initialization
        static QlmJsonSettingsManager()
        {
            _lock = new object();
            RELOAD_IF_CHANGED_INTERVAL = TimeSpan.FromSeconds(2);

            // Initialize SettingsFolder
            bool isWindows = IsOs.IsWindows();
            string appdata = isWindows 
                ? Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                : Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            SettingsFolder = Path.Combine(appdata, "Quick-License-Manager", "QlmLicenseSvcEx");
            if (!Directory.Exists(SettingsFolder))
            {
                try
                {
                    Directory.CreateDirectory(SettingsFolder);
                }
                catch (Exception ex)
                {
                    try
                    {
                        // Logging runs inside its own try because the event log may not be set up
                        // yet this early. A logging failure must not stop the fallback below.
                        var evtLog = IsUtils.IsApp.m_evtLog;
                        if (evtLog != null)
                            DumpMessage(evtLog, $"SettingsFolder={SettingsFolder}, Message={DumpException(ex)}", 101, "QlmJsonSettingsManager.QlmJsonSettingsManager");
                    }
                    catch { }

                    // Falls back to a "qls" folder under the program folder. This second
                    // CreateDirectory is not guarded, so a failure here makes the static
                    // constructor throw and leaves the type unusable.
                    SettingsFolder = Path.Combine(Hlp.GetCurrentProgramFolder(), "qls");
                    Directory.CreateDirectory(SettingsFolder);
                }
            }

            // Set derived paths
            SettingsPath = Path.Combine(SettingsFolder, "QLMLicenseSvcEx.json");
            LogFolder = Path.Combine(SettingsFolder, "logs");
        }

        // Instance fields
        private readonly object _fileLock = new();
        private DateTime _lastReload = DateTime.MinValue;
        private DateTime _lastModified = DateTime.MinValue;
        private QlmJsonSettings _settings = null!;

        private static readonly TimeSpan RELOAD_IF_CHANGED_INTERVAL;

        // Private constructor
        private QlmJsonSettingsManager()
        {
            LoadSettings();
        }

        /// <summary>
        /// Gets the singleton instance of QlmJsonSettingsManager.
        /// </summary>
        public static QlmJsonSettingsManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        // Double-checked locking. The outer null test skips the lock once the
                        // instance exists, and ??= inside the lock ensures only one instance is
                        // constructed.
                        _instance ??= new QlmJsonSettingsManager();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Returns the current JSON settings object.
        /// Reloads the settings first if the file has changed.
        /// </summary>
        public QlmJsonSettings Settings
        {
            get
            {
                // Settings can be replaced by a reload between two reads. Callers holding the
                // returned object keep the old instance, and edits made to it are lost if a reload
                // happens before Save.
                if (ShouldReload())
                {
                    LoadSettings();
                }

                return _settings;
            }
        }

        /// <summary>
        /// SettingsFolder: Gets the settings folder path (under the local application data folder).
        /// </summary>
        public static string SettingsFolder { get; }

        /// <summary>
        /// SettingsPath: Gets the settings file path (QLMLicenseSvcEx.json in the settings folder).
        /// </summary>
        public static string SettingsPath { get; }

        /// <summary>
        /// LogFolder: the "logs" folder inside the settings folder.
        /// </summary>
        private static readonly string LogFolder;

        /// <summary>
        /// Determines if settings should be reloaded based on file modification time and elapsed time since last reload.
        /// </summary>
        private bool ShouldReload()
        {
            // Check if enough time has passed since last reload
            if (DateTime.Now - _lastReload < RELOAD_IF_CHANGED_INTERVAL)
                return false;

            try
            {
                if (File.Exists(SettingsPath))
                {
                    var fileInfo = new FileInfo(SettingsPath);
                    // Compares for inequality, not "newer than", so a file restored with an older
                    // timestamp still triggers a reload. _lastReload is not updated on this path;
                    // LoadSettings sets it.
                    if (fileInfo.LastWriteTime != _lastModified)
                        return true;
                }
            }
            catch
            {
                // If file access failed, don't reload (file is being written)
            }

            // The 2-second throttle restarts only when no change was seen, including when the file
            // is missing or unreadable. A missing file therefore never triggers a reload by
            // itself, and the last loaded settings stay in use.
            _lastReload = DateTime.Now;
            return false;
        }

        /// <summary>
        /// Loads settings from the JSON file or creates new settings if file doesn't exist.
        /// </summary>
        private void LoadSettings()
        {
            lock (_fileLock)
            {
                try
                {
                    if (File.Exists(SettingsPath))
                    {
                        string json = File.ReadAllText(SettingsPath);
                        _settings = JsonSerializer.Deserialize<QlmJsonSettings>(json, GetJsonOptions()) ?? new QlmJsonSettings();
                        _lastModified = new FileInfo(SettingsPath).LastWriteTime;
                        // Runs inside LoadSettings while _fileLock is held. The Save it calls
                        // re-enters the same lock, which is allowed because C# lock is reentrant
                        // on the same thread.
                        ValidateConfigurationVersion();
                        LogInfo(100, MODULE, $"Loaded settings from: {SettingsPath}");
                    }
                    else
                    {
                        _settings = new QlmJsonSettings();
                        // Only on first run, when no JSON file exists. The file is written only if
                        // the import applied at least one setting. Otherwise the defaults live
                        // only in memory, and each later reload retries the import until some
                        // dashboard file yields a value or Save is called.
                        if (ImportConfigFromDashboardSettings())
                        {
                            SaveSettings();
                            LogInfo(105, MODULE, "Created new settings file");
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogError(110, MODULE, $"Failed to load settings: {DumpException(ex)}");
                    _settings ??= new QlmJsonSettings();
                }

                _lastReload = DateTime.Now;
            }
        }

        /// <summary>
        /// Saves current settings to the JSON file.
        /// </summary>
        private void SaveSettings()
        {
            Save();
        }

        /// <summary>
        /// Saves current settings to the JSON file with UTF-8 encoding (no BOM) and proper indentation.
        /// </summary>
        public void Save()
        {
            string json = default!;

            lock (_fileLock)
            {
                try
                {
                    // Stamps the current machine name on every save, so the file always records
                    // the last machine that wrote it.
                    _settings.MachineName = Environment.MachineName;
                    json = JsonSerializer.Serialize(_settings, GetJsonOptions())!;
                    // UTF8Encoding(false) writes no byte order mark. WriteAllText replaces the
                    // whole file; it is not an atomic swap, which is why a reader may briefly see
                    // a partial file.
                    File.WriteAllText(SettingsPath, json, new UTF8Encoding(false));
                    // The timestamp is recorded right after writing, so this process's own save
                    // does not look like an outside change and cause a reload.
                    _lastModified = new FileInfo(SettingsPath).LastWriteTime;
                    _lastReload = DateTime.Now;
                }
                catch (Exception ex)
                {
                    // Errors are logged and swallowed. Callers cannot tell whether a save
                    // succeeded.
                    LogError(115, MODULE, $"Failed to save settings: {DumpException(ex)}");
                }
            }
        }

        /// <summary>
        /// Forces immediate reload of settings from disk.
        /// </summary>
        public void Reload()
        {
            // Clearing the timestamp only matters for the next ShouldReload comparison.
            // LoadSettings reads the file unconditionally, so the reload itself does not depend on
            // it.
            _lastModified = DateTime.MinValue;
            LoadSettings();
        }

        /// <summary>
        /// Validates configuration version and performs migration if needed.
        /// </summary>
        private void ValidateConfigurationVersion()
        {
            int currentVersion = _settings.ConfigurationVersion;

            // Already at target version
            if (currentVersion >= 2)
                return;

            bool performedMigration = false;

            int oldVersion = _settings.ConfigurationVersion;

            // v1 → v2 migration
            if (_settings.ConfigurationVersion == 1)
            {
                // Moving from v1 to v2 clears both the plain and the encrypted admin password, so
                // after the upgrade the dashboard admin password must be set again.
                _settings.Dashboard.AdminPassword = "";
                _settings.Dashboard.AdminPasswordEncrypted = "";
                performedMigration = true;
            }

            // Save if any migration was performed
            if (performedMigration)
            {
                _settings.ConfigurationVersion = 2;
                Save();
                LogInfo(116, MODULE,
                    $"Configuration migrated from v{oldVersion} to v{2}");
            }
        }

        /// <summary>
        /// Resets settings to default values and saves them.
        /// </summary>
        public void Reset()
        {
            // Holding the lock across construction and Save keeps a concurrent load from replacing
            // the defaults before they are written.
            lock (_fileLock)
            {
                // Create new default settings
                _settings = new QlmJsonSettings();
                Save();
            }
        }

        /// <summary>
        /// Imports configuration from the first dashboard user settings file that provides any setting.
        /// </summary>
        /// <returns>True if config was imported, false otherwise</returns>
        private bool ImportConfigFromDashboardSettings()
        {
            bool imported = false;

            try
            {
                foreach (string configFilePath in GetDashboardConfigFiles())
                {
                    try
                    {
                        if (ImportConfigFromDashboardConfigFile(configFilePath))
                        {
                            imported = true;

                            LogInfo(106, MODULE, $"Imported configuration from dashboard settings file: {configFilePath}");
                            try
                            {
                                // Requires the logs folder to exist. If it does not, AppendAllText
                                // throws, the empty catch swallows it, and the import is still
                                // counted.
                                string importLogPath = LogFolder + "/settings-import.log";
                                File.AppendAllText(importLogPath, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} - imported from {configFilePath}\r\n");
                            }
                            catch { }

                            // Stops at the first file that provides any setting. Combined with the
                            // newest-first sort, only the newest usable dashboard version is
                            // imported.
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError(107, MODULE, "Failed to import config from " + configFilePath + ": " + DumpException(ex));
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(108, MODULE, $"Failed to import dashboard settings: {DumpException(ex)}");
            }

            return imported;
        }

        /// <summary>
        /// Gets the list of dashboard user settings files with full paths, newest version first.
        /// </summary>
        private List<string> GetDashboardConfigFiles()
        {
            var configFiles = new List<string>();
            var dashboardSettingsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Quick-License-Manager");

            if (!Directory.Exists(dashboardSettingsFolder))
                return configFiles;

            try
            {
                // The wildcard matches every folder whose name starts with this prefix, so
                // differently suffixed dashboard folders all contribute candidates.
                string[] candidateFolders = Directory.GetDirectories(dashboardSettingsFolder, "QlmLicenseSvcExDashboard*", SearchOption.TopDirectoryOnly);

                for (int i = 0; i < candidateFolders.Length; i++)
                {
                    var candidateFolder = candidateFolders[i];
                    try
                    {
                        // Get all settings files from this folder
                        string[] files = Directory.GetFiles(candidateFolder, "user.config", SearchOption.AllDirectories);
                        configFiles.AddRange(files);
                    }
                    catch
                    {
                        // Ignore errors for individual folders
                    }
                }
            }
            catch
            {
                // Ignore general errors
            }

            // Sort by the version folder name, newest first
            configFiles.Sort((a, b) =>
            {
                try
                {
                    string folderA = Path.GetFileName(Path.GetDirectoryName(a)!);
                    string folderB = Path.GetFileName(Path.GetDirectoryName(b)!);
                    bool okA = Version.TryParse(folderA, out Version? versionA);
                    bool okB = Version.TryParse(folderB, out Version? versionB);
                    if (okA && okB)
                        return versionB.CompareTo(versionA);
                    // A folder that is not a version ranks after the versioned ones.
                    if (okA != okB)
                        return okA ? -1 : 1;
                    return string.Compare(folderB, folderA, StringComparison.OrdinalIgnoreCase);
                }
                catch
                {
                    return 0;
                }
            });

            return configFiles;
        }

        /// <summary>
        /// Imports configuration from a dashboard user settings file.
        /// </summary>
        /// <returns>True if any setting was imported, false otherwise</returns>
        private bool ImportConfigFromDashboardConfigFile(string configFilePath)
        {
            if (!File.Exists(configFilePath))
                return false;

            try
            {
                XElement? userSettings = XDocument.Load(configFilePath).Descendants("userSettings").FirstOrDefault();
                if (userSettings == null)
                    return false;

                bool imported = false;

                XElement? dashboardSection = userSettings.Element("QlmLicenseSvcExDashboard.Properties.Settings");
                if (dashboardSection != null)
                    imported |= ApplySettings(dashboardSection, _settings.Dashboard);

                // A file counts as imported if either section applied a value; |= keeps the result
                // of both.
                XElement? telemetrySection = userSettings.Element("QlmLicenseSvcExDashboard.Properties.XusTelemetry");
                if (telemetrySection != null)
                    imported |= ApplySettings(telemetrySection, _settings.XusTelemetry);

                return imported;
            }
            catch (Exception ex)
            {
                LogError(109, MODULE, $"Failed to import config from dashboard settings file: {DumpException(ex)}");
                return false;
            }
        }

        /// <summary>
        /// Applies the setting entries of a settings section to the matching writable properties of the target.
        /// </summary>
        private bool ApplySettings(XElement section, object target)
        {
            bool bVal;
            int intVal;
            DateTime dateVal;

            bool applied = false;
            Type targetType = target.GetType();

            foreach (XElement setting in section.Elements("setting"))
            {
                try
                {
                    string? settingName = setting.Attribute("name")?.Value;
                    string? serializeAs = setting.Attribute("serializeAs")?.Value;
                    XElement? valueElement = setting.Element("value");
                    if (String.IsNullOrEmpty(settingName) || valueElement == null)
                        continue;

                    // Determine if a corresponding property exists (PascalCase or exact name)
                    PropertyInfo? pi = targetType.GetProperty(ToPascalCase(settingName));
                    if (pi == null)
                        pi = targetType.GetProperty(settingName);
                    if (pi == null || !pi.CanWrite)
                        continue;

                    object? value = null;

                    // Special handling for collections of string
                    if (serializeAs == "Xml")
                    {
                        // Only string arrays are handled for Xml-serialized values. Any other Xml
                        // value leaves value null, so the property keeps its default.
                        if (valueElement.ToString().Contains("ArrayOfString", StringComparison.OrdinalIgnoreCase))
                        {
                            var items = new List<string>();
                            // Matches on local name, which ignores XML namespaces on the string
                            // elements.
                            foreach (XElement item in valueElement.Descendants().Where(e => e.Name.LocalName == "string"))
                            {
                                items.Add(item.Value);
                            }
                            // A List<string> is assigned directly. If the property's type is not
                            // compatible, SetValue throws, and the per-setting catch skips that
                            // entry.
                            value = items;
                        }
                    }
                    else
                    {
                        string rawValue = valueElement.Value;

                        if (pi.PropertyType == typeof(string))
                        {
                            value = rawValue;
                        }
                        else if (pi.PropertyType == typeof(bool))
                        {
                            if (Boolean.TryParse(rawValue, out bVal))
                            {
                                value = bVal;
                            }
                        }
                        else if (pi.PropertyType == typeof(int))
                        {
                            if (Int32.TryParse(rawValue, out intVal))
                            {
                                value = intVal;
                            }
                        }
                        else if (pi.PropertyType == typeof(DateTime) || pi.PropertyType == typeof(DateTime?))
                        {
                            // Parses using the invariant culture, matching how the dashboard
                            // settings are written.
                            if (DateTime.TryParse(rawValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateVal))
                            {
                                value = dateVal;
                            }
                            else
                            {
                                if (String.IsNullOrEmpty(rawValue))
                                {
                                    if (pi.PropertyType == typeof(DateTime?))
                                    {
                                        // fallback to null
                                        value = null;
                                    }
                                }
                            }
                        }
                    }

                    // A null value is never written. Unparsable or empty input therefore leaves
                    // the existing default in place, even for nullable dates.
                    if (value != null)
                    {
                        pi.SetValue(target, value);
                        applied = true;
                    }
                }
                catch (Exception)
                {
                    // Ignore settings that cannot be applied
                }
            }

            return applied;
        }

        /// <summary>
        /// Converts the first character of a setting name to upper case.
        /// </summary>
        private static string ToPascalCase(string name)
        {
            if (String.IsNullOrEmpty(name))
                return name;

            // Upper-cases only the first character, ignoring the current culture: "isEnabled" becomes
            // "IsEnabled". Nothing else in the name changes.
            return char.ToUpperInvariant(name[0]) + name.Substring(1);
        }

        /// <summary>
        /// JSON options: indented output, case-insensitive property names, nulls omitted, enums as strings.
        /// </summary>
        private static JsonSerializerOptions GetJsonOptions()
        {
            var options = new JsonSerializerOptions();
            options.WriteIndented = true;
            // Case-insensitive matching lets keys read correctly whatever their casing. With nulls
            // omitted on write, a null property is absent from the file and gets the class default
            // when read back.
            options.PropertyNameCaseInsensitive = true;
            options.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull;
            // Enums are written by name rather than number, and names are also accepted on read.
            options.Converters.Add(new JsonStringEnumConverter());
            return options;
        }

        /// <summary>
        /// Writes an error or warning entry to the application event log.
        /// </summary>
        private void LogError(int eventId, string module, string message)
        {
            try
            {
                var evtLog = IsUtils.IsApp.m_evtLog;
                if (evtLog != null)
                    DumpError(evtLog, message, eventId, "QlmJsonSettingsManager.LogError");
            }
            catch { }
        }

        /// <summary>
        /// Writes an information entry to the application event log.
        /// </summary>
        private void LogInfo(int eventId, string module, string message)
        {
            try
            {
                var evtLog = IsUtils.IsApp.m_evtLog;
                if (evtLog != null)
                    DumpMessage(evtLog, message, eventId, "QlmJsonSettingsManager.LogInfo");
            }
            catch { }
        }
    }
}
