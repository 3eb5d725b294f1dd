/*
 * Keeps one process-wide copy of the portal settings, stored as a JSON file under the common
 * application data folder, and reloads it when the file's write time moves forward. The static
 * constructor fixes the folder and paths, the lazily created instance loads once when it is built,
 * and the Settings getter looks at the disk at most once every two seconds. When no JSON file
 * exists yet, values are imported from the newest legacy XML .exe.config file found under
 * versioned folders, then saved as JSON. Loading, saving and resetting share one instance lock,
 * and migration after a load may write the file back. Log entries go to an event log only when one
 * is present, and logging errors are swallowed.
 */
using IsUtils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Xml.Linq;

namespace QlmUtils
{
    public partial class QlmJsonSettingsManager
    {
        /// <summary>
        /// Passed as the source name on every event log entry written by the two logging helpers.
        /// </summary>
        private const string sClass = "QlmJsonSettingsManager";

        /// <summary>
        /// Created on the first read of Instance under _lock, and the double null check means the
        /// lock is taken only until it is set.
        /// </summary>
        private static QlmJsonSettingsManager _instance;
        private static readonly object _lock = new object();
        private static readonly string _settingsFolder;
        private static readonly string _settingsPath;
        private static readonly string _lockPath;

        /// <summary>
        /// Serializes LoadSettings, Save and Reset on one instance, so a read and a write of the
        /// file do not interleave. Monitor locks are reentrant, which lets Reset, migration and
        /// legacy import call Save while already holding it.
        /// </summary>
        private readonly object _fileLock = new object();
        private QlmJsonSettings _settings;
        /// <summary>
        /// Local time of the last disk check or load, and ShouldReload skips touching the disk for
        /// two seconds after it.
        /// </summary>
        private DateTime _lastCheck = DateTime.MinValue;
        /// <summary>
        /// UTC write time of the file as last loaded or saved, and a later write time on disk
        /// triggers a reload.
        /// </summary>
        private DateTime _lastModified = DateTime.MinValue;
        private static readonly TimeSpan _cacheTimeout = TimeSpan.FromSeconds(2);

        static QlmJsonSettingsManager()
        {
            // Determine the appropriate folder based on context
            _settingsFolder = Environment.UserInteractive
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Constants.QlmDirectory, Constants.PortalDirectory)
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Constants.QlmDirectory, Constants.PortalDirectory);
            // Create directory if it doesn't exist
            if (!Directory.Exists(_settingsFolder))
            {
                try
                {
                    Directory.CreateDirectory(_settingsFolder);
                }
                catch (Exception ex)
                {
                    try
                    {
                        // The event log may not exist yet while the type is initialized, so it is
                        // checked for null and any logging failure is swallowed so the fallback
                        // below still runs.
                        var log = IsApp.m_evtLog;
                        if (log != null)
                        {
                            log.WriteError($"Unable to create folder {_settingsFolder}. {ex.Message}", 44, "QlmJsonSettingsManager.QlmJsonSettingsManager Failed to create the folder");
                        }
                    }
                    catch
                    {
                    }
                    // Fallback to a safe location
                    _settingsFolder = Path.Combine(Path.GetTempPath(), Constants.PortalGlobalSettingsFileName);
                    Directory.CreateDirectory(_settingsFolder);
                }
            }

            // Built from whichever folder ended up in _settingsFolder, the normal one or the
            // temp-path fallback.
            _settingsPath = Path.Combine(_settingsFolder, Constants.PortalGlobalSettingsFileName);
            _lockPath = Path.Combine(_settingsFolder, Constants.PortalGlobalSettingsFileName);
        }

        // Singleton instance
        public static QlmJsonSettingsManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new QlmJsonSettingsManager();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Private, so the only instance comes from Instance, and the first load runs inside the
        /// double-checked lock, so the first caller pays for reading the file or importing legacy
        /// settings.
        /// </summary>
        private QlmJsonSettingsManager()
        {
            LoadSettings();
        }

        /// <summary>
        /// A reload replaces the object in _settings with a new one, so a reference kept from an
        /// earlier read keeps the old values.
        /// </summary>
        public QlmJsonSettings Settings
        {
            get
            {
                if (ShouldReload())
                {
                    LoadSettings();
                }
                return _settings;
            }
        }

        public static string SettingsFolder => _settingsFolder;
        public static string SettingsPath => _settingsPath;

        /// <summary>
        /// Returns true only when at least two seconds have passed since _lastCheck and the file's
        /// UTC write time is later than _lastModified. For example, after a check at 10:00:00, a
        /// read at 10:00:01 returns false without touching the disk, and a read at 10:00:03 after
        /// the file was rewritten returns true.
        /// </summary>
        private bool ShouldReload()
        {
            if (DateTime.Now - _lastCheck < _cacheTimeout)
            {
                return false;
            }

            try
            {
                // A missing file never triggers a reload, so the settings in memory stay in use.
                if (File.Exists(_settingsPath))
                {
                    var currentModified = File.GetLastWriteTimeUtc(_settingsPath);
                    if (currentModified > _lastModified)
                    {
                        return true;
                    }
                }
            }
            catch
            {
                // Ignore file check errors
            }

            // Only the no-reload path stamps the time here, because on the reload path
            // LoadSettings stamps it after loading.
            _lastCheck = DateTime.Now;
            return false;
        }

        private void LoadSettings()
        {
            lock (_fileLock)
            {
                try
                {
                    if (File.Exists(_settingsPath))
                    {
                        var json = ReadSettingsFile(_settingsPath, 3);
                        // A file whose whole content is the JSON literal null deserializes to null
                        // and is replaced by defaults.
                        _settings = JsonSerializer.Deserialize<QlmJsonSettings>(json, GetJsonOptions()) ?? new QlmJsonSettings();
                        _lastModified = File.GetLastWriteTimeUtc(_settingsPath);
                        // Check for max version number to handle updates
                        MigrateSettings();
                        LogEventInformation(1007, "LoadSettings", "QLM settings loaded from " + _settingsPath);
                    }
                    else
                    {
                        // Initialize with defaults and check for legacy settings
                        _settings = new QlmJsonSettings();
                        // The JSON file is written only when something was imported, so with
                        // nothing imported the defaults stay in memory only and a later Reload
                        // searches the legacy files again.
                        if (LoadLegacySettings())
                        {
                            Save();
                            LogEventInformation(1008, "LoadSettings", $"Migrated");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The settings loaded before stay in use; defaults only when none were loaded yet.
                    LogEventError(1009, "LoadSettings", $"Error loading QLM settings 1 : {ex.Message}");
                    _settings ??= new QlmJsonSettings();
                }
                _lastCheck = DateTime.Now;
            }
        }

        /// <summary>
        /// Stamps LastModified in UTC before serializing, so the saved JSON carries the time of
        /// this save. On failure the error is logged and the changes stay in memory only.
        /// </summary>
        public void Save()
        {
            lock (_fileLock)
            {
                try
                {
                    _settings.LastModified = DateTime.UtcNow;
                    var json = JsonSerializer.Serialize(_settings, GetJsonOptions());
                    WriteSettingsFile(_settingsPath, json, 3);
                    // Recording the file's own new write time stops ShouldReload from treating
                    // this save as an outside change.
                    _lastModified = File.GetLastWriteTimeUtc(_settingsPath);
                    _lastCheck = DateTime.Now;
                }
                catch (Exception ex)
                {
                    LogEventError(1010, "Save", $"Error saving QLM settings : {ex.Message}");
                }
            }
        }

        public void Reload()
        {
            // When the file is missing, LoadSettings leaves this at MinValue, so a file that
            // appears later is picked up by the first check after the two-second wait.
            _lastModified = DateTime.MinValue; // Force reload
            LoadSettings();
        }

        /// <summary>
        /// Only version 1 is changed: palette and theme are set to the defaults, the version
        /// becomes 2 and the file is saved. A version below 2 other than 1 leaves hasChanges false,
        /// so nothing is saved and the version stays. For example, a file with SettingsVersion 1 is
        /// rewritten as version 2, and its next load returns at the first check.
        /// </summary>
        private void MigrateSettings()
        {
            if (_settings.SettingsVersion >= 2)
            {
                return;
            }

            var hasChanges = false;
            var oldVersion = _settings.SettingsVersion;

            // Add default values for new settings
            if (_settings.SettingsVersion == 1)
            {
                // Overwrites whatever palette and theme the file held, not only empty values.
                _settings.QlmApp.ColorPalette = Constants.DefaultPaletteName;
                _settings.QlmApp.ColorTheme = Constants.DefautThemeColor;
                hasChanges = true;
            }
            // Update version and save
            if (hasChanges)
            {
                _settings.SettingsVersion = 2;
                Save();
                LogEventInformation(1012, "MigrateSettings", $"Migrated settings from version {oldVersion} to {2}");
            }
        }

        /// <summary>
        /// Replaces every setting with defaults and writes them out at once, and references kept
        /// from earlier reads still hold the old values.
        /// </summary>
        public void Reset()
        {
            lock (_fileLock)
            {
                _settings = new QlmJsonSettings();
                Save();
            }
        }

        /// <summary>
        /// Walks the legacy config files newest first and stops at the first one that sets at least
        /// one value, while a file that fails or sets nothing moves the search to the next. Values
        /// go straight into _settings, which LoadSettings has just set to defaults.
        /// </summary>
        private bool LoadLegacySettings()
        {
            var importedSomething = false;
            try
            {
                var configFilesSortedDescending = GetAllVersionConfigSorted();

                foreach (var configPath in configFilesSortedDescending)
                {
                    try
                    {
                        if (TryLoadFromConfigFile(configPath))
                        {
                            importedSomething = true;
                            // Log which file we loaded from
                            LogEventInformation(1011, "LoadLegacySettings", $"QLM settings loaded from {configPath}");

                            try
                            {
                                // string.Concat rather than Path.Combine, so Constants.LogFilename
                                // is appended directly to the path text. A failure writing this
                                // trace line is ignored and does not stop the import.
                                var logFile = string.Concat(_lockPath, Constants.LogFilename);
                                File.AppendAllText(logFile, $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] LOADED from: {configPath}\r\n");
                            }
                            catch { }
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogEventError(1016, "LoadLegacySettings", $"Failed to load legacy settings from {configPath}: {ex.Message}");
                    }
                }
            }
            catch (Exception ex)
            {
                LogEventError(1013, "LoadLegacySettings", $"Failed to load legacy settings: {ex.Message}");
            }
            return importedSomething;
        }
        /// <summary>
        /// Collects every *.exe.config file at any depth below folders matching 1.1.*.* in a fixed
        /// subfolder of common application data, then orders them newest first. Returns an empty
        /// list when that subfolder is missing, and folders that cannot be listed are skipped.
        /// </summary>
        private List<string> GetAllVersionConfigSorted()
        {
            var configPaths = new List<string>();
            var localAppFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ZenvoTor");

            if (!Directory.Exists(localAppFolder))
            {
                return configPaths;
            }

            try
            {
                // Get all version directories
                var versionDirs = Directory.GetDirectories(localAppFolder, "1.1.*.*");
                for (var i = 0; i < versionDirs.Length; i++)
                {
                    // Look for config files
                    try
                    {
                        var exeConfigFiles = Directory.GetFiles(versionDirs[i], "*.exe.config", SearchOption.AllDirectories);
                        configPaths.AddRange(exeConfigFiles);
                    }
                    catch { }
                }
            }
            catch { }
            // Sort by version (newest first) by using the folder version
            configPaths.Sort((a, b) =>
            {
                try
                {
                    // The version is the name of the file's immediate parent folder; for files in
                    // deeper subfolders it is not a version, and such files rank after versioned ones.
                    var versionA = Path.GetFileName(Path.GetDirectoryName(a)); // e.g., "1.1.27.0"
                    var versionB = Path.GetFileName(Path.GetDirectoryName(b));

                    // Use System.Version comparison
                    var okA = Version.TryParse(versionA, out Version verA);
                    var okB = Version.TryParse(versionB, out Version verB);
                    if (okA && okB)
                    {
                        return verB.CompareTo(verA); // Descending
                    }
                    if (okA != okB)
                    {
                        // Exactly one parent parsed as a version, and that file sorts first.
                        return okA ? -1 : 1;
                    }

                    // Fallback to string comparison
                    return string.Compare(versionB, versionA, StringComparison.Ordinal);
                }
                catch
                {
                    return 0;
                }
            });
            return configPaths;
        }

        /// <summary>
        /// Uses the first configSection element anywhere in the document and reads its direct
        /// QlmApp and QlmWeb children. Returns true if either section set at least one property,
        /// and XML or I/O errors are logged and give false.
        /// </summary>
        private bool TryLoadFromConfigFile(string configPath)
        {
            if (!File.Exists(configPath))
            {
                return false;
            }

            try
            {
                var doc = XDocument.Load(configPath);

                // Combined query for QLM sections
                var configSection = doc.Descendants("configSection").FirstOrDefault();
                if (configSection is null)
                {
                    return false;
                }

                var loadedFromConfig = false;

                // Load QlmApp section
                var qlmAppSection = configSection.Element("QlmApp");
                if (qlmAppSection != null)
                {
                    // The |= keeps the result true once either section has set a value.
                    loadedFromConfig |= LoadFromSection(qlmAppSection, _settings.QlmApp);
                }
                // Load QlmWeb section
                var qlmWebSection = configSection.Element("QlmWeb");
                if (qlmWebSection != null)
                {
                    loadedFromConfig |= LoadFromSection(qlmWebSection, _settings.QlmWeb);
                }
                return loadedFromConfig;
            }
            catch (Exception ex)
            {
                LogEventError(1014, "TryLoadFromConfigFile", $"Failed to load settings from: {ex.Message}");
            }

            return false;
        }

        /// <summary>
        /// Maps each item element, with its property and type attributes and a value child, onto a
        /// public writable property of the target by reflection. It tries the name with its first
        /// letter upper-cased, then the name as written, so colorTheme finds ColorTheme. An
        /// unparsable value, an unsupported property type or any exception for one item leaves that
        /// property unchanged and moves on. Returns true when at least one property was set.
        /// </summary>
        private bool LoadFromSection(XElement section, object targetSettings)
        {
            var loadedSomething = false;
            var targetType = targetSettings.GetType();

            foreach (var item in section.Elements("item"))
            {
                try
                {
                    var property = item.Attribute("property")?.Value;
                    var type = item.Attribute("type")?.Value;
                    var valueElement = item.Element("value");

                    if (string.IsNullOrEmpty(property) || valueElement == null)
                    {
                        continue;
                    }

                    // Property names start with an upper-case letter
                    var mappedProperty = UppercaseFirst(property);
                    var prop = targetType.GetProperty(mappedProperty);

                    if (prop == null)
                    {
                        // Try original property name if mapping failed
                        prop = targetType.GetProperty(property);
                    }

                    if (prop == null || !prop.CanWrite)
                    {
                        continue;
                    }

                    // Parse the value based on its type
                    object parsedValue = null;

                    // Only ArrayList items that contain int elements are handled, and other
                    // ArrayList items are skipped. Their text is collected as strings, so int
                    // elements holding 3 and 7 give the list "3","7". SetValue then needs a
                    // property that accepts a List<string>, or the catch below skips the item.
                    if (type == "ArrayList")
                    {
                        // ToString includes the element's markup, so this finds an int tag at any
                        // depth inside the value.
                        var integers = valueElement.ToString().Contains("<int>"); // List type
                        if (integers == true)
                        {
                            var hashSet = new List<string>();
                            foreach (var element in valueElement.Descendants().Where(e => e.Name.LocalName == "int"))
                            {
                                hashSet.Add(element.Value);
                            }
                            parsedValue = hashSet;
                        }
                    }
                    else
                    {
                        // Value joins the text of all descendants of the value element.
                        var stringValue = valueElement.Value;
                        if (prop.PropertyType == typeof(string))
                        {
                            parsedValue = stringValue;
                        }
                        else if (prop.PropertyType == typeof(bool))
                        {
                            if (bool.TryParse(stringValue, out var boolValue))
                            {
                                parsedValue = boolValue;
                            }
                        }
                        else if (prop.PropertyType == typeof(int))
                        {
                            if (int.TryParse(stringValue, out var intValue))
                            {
                                parsedValue = intValue;
                            }
                        }
                        else if (prop.PropertyType == typeof(DateTime) ||
                                prop.PropertyType == typeof(DateTime?))
                        {
                            // DateTime.TryParse uses the current culture, so the same text can
                            // parse differently on machines with different culture settings.
                            if (DateTime.TryParse(stringValue, out var dateValue))
                            {
                                parsedValue = dateValue;
                            }
                            else if (string.IsNullOrEmpty(stringValue) && prop.PropertyType == typeof(DateTime?))
                            {
                                parsedValue = null;
                            } // For nullable DateTime, empty string means null
                        }
                    }
                    // Only parsed values are written, and a null leaves the property at its
                    // current value without counting as loaded.
                    if (parsedValue != null)
                    {
                        prop.SetValue(targetSettings, parsedValue);
                        loadedSomething = true;
                    }
                }
                catch (Exception)
                {
                }
            }

            return loadedSomething;
        }
        /// <summary>
        /// For example, "colorTheme" becomes "ColorTheme", and a null or empty name comes back
        /// unchanged.
        /// </summary>
        private static string UppercaseFirst(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }

            // char.ToUpperInvariant ignores the current culture.
            var firstChar = char.ToUpperInvariant(name[0]);
            return firstChar + name.Substring(1);
        }
        /// <summary>
        /// Built fresh on each call. Names match case-insensitively when reading, null properties
        /// are omitted when writing, and enums are written and read as their names.
        /// </summary>
        private static JsonSerializerOptions GetJsonOptions()
        {
            return new JsonSerializerOptions
            {
                WriteIndented = true,
                PropertyNameCaseInsensitive = true,
                DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                Converters = {
                    new System.Text.Json.Serialization.JsonStringEnumConverter()
                }
            };
        }

        /// <summary>
        /// Does nothing when IsApp.m_evtLog is null and swallows logging exceptions, so logging
        /// never interrupts a load or a save.
        /// </summary>
        private void LogEventInformation(int eventId, string method, string message)
        {
            try
            {
                var log = IsApp.m_evtLog;
                if (log == null)
                {
                    return;
                }
                log.WriteInformation($"{message}", eventId, sClass);
            }
            catch { }
        }
        /// <summary>
        /// Same null check and exception swallowing as LogEventInformation, writing an error entry
        /// instead of an information entry.
        /// </summary>
        private void LogEventError(int eventId, string method, string message)
        {
            try
            {
                var log = IsApp.m_evtLog;
                if (log == null)
                {
                    return;
                }
                log.WriteError($"{message}", eventId, sClass);
            }
            catch { }
        }
    }
}
