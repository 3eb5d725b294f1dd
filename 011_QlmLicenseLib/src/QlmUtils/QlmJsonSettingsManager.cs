/*
 * Keeps one process-wide copy of the SysTray settings, read from and written to a JSON file in a
 * folder under the user's local application data. The static constructor fixes the folder and file
 * paths once, and the lazily created instance loads the file when it is built. The Settings getter
 * reloads the file when a check, run at most every two minutes, finds a newer last-write time.
 * When no JSON file exists, fresh defaults are filled by reflection from the first legacy
 * SysTrayXmlCache.ini that yields a value, newest version folder first, and saved as JSON.
 * Loading, saving and resetting share one lock, and each save records the file's write time so the
 * manager's own writes are not reread as outside changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace QlmUtils {
    /// <summary>
    /// Manages QLM settings stored in JSON format.
    /// Thread-safe singleton per SysTray process.
    /// 
    /// Storage:
    ///   - LocalAppData\Quick License Manager\SysTray\SysTray.json
    /// </summary>
    public class QlmJsonSettingsManager
    {
        private const string ClassName = "QlmJsonSettingsManager";

        #region private static readonly variables

        /// <summary>
        /// Guards only the creation of the shared instance; all later file access is serialised by
        /// m_SyncLock instead.
        /// </summary>
        private static readonly object s_InstanceLock = new object();

        private static readonly string s_SettingsFolder;
        /// <summary>
        /// Full path of SysTray.json, which LoadSettings reads and Save overwrites.
        /// </summary>
        private static readonly string s_SettingsPath;
        /// <summary>
        /// In the shown code this path only serves as the prefix of the import log written when a
        /// legacy file is merged.
        /// </summary>
        private static readonly string s_LicensesPath;
        /// <summary>
        /// Minimum time between two disk checks made by the Settings getter, so frequent reads cost
        /// no file system calls.
        /// </summary>
        private static readonly TimeSpan s_CheckInterval = TimeSpan.FromMinutes(2);

        #endregion private static readonly variables

        #region private static variables

        private static QlmJsonSettingsManager s_Instance;

        #endregion private static variables

        #region private readonly variables

        /// <summary>
        /// Held by LoadSettings, Save and Reset. C# locks are re-entrant, so Save can be called
        /// from LoadSettings or Reset while this lock is already held.
        /// </summary>
        private readonly object m_SyncLock = new object();

        #endregion private readonly variables

        #region private variables

        private QlmJsonSettings m_Settings;
        /// <summary>
        /// Local time of the last disk check or load, compared against s_CheckInterval.
        /// </summary>
        private DateTime m_LastCheck = DateTime.MinValue;
        /// <summary>
        /// UTC last-write time of the file as last read or written by this instance. A file time
        /// later than this counts as an outside change.
        /// </summary>
        private DateTime m_LastWriteUtc = DateTime.MinValue;

        #endregion private variables

        #region Static constructor

        static QlmJsonSettingsManager()
        {
            s_InstanceLock = new object();
            s_CheckInterval = TimeSpan.FromMinutes(2);

            if (IsUtils.IsWindowsOS())
                s_SettingsFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            else
                s_SettingsFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            // The final folder is LocalAppData\Quick License Manager\SysTray; if it cannot be
            // created, the fallback below uses the temp folder instead.
            s_SettingsFolder = Path.Combine(s_SettingsFolder, "Quick License Manager", "SysTray");

            // Ensure directory exists
            if (!Directory.Exists(s_SettingsFolder))
            {
                try
                {
                    Directory.CreateDirectory(s_SettingsFolder);
                }
                catch (Exception ex)
                {
                    try
                    {
                        IsEventLog TempEventLog = IsUtils.IsApp.m_evtLog;
                        if (TempEventLog != null)
                        {
                            TempEventLog.WriteError(
                                $"CreateDirectory Error - folder - {s_SettingsFolder} - {ex.GetAppErrorMessage()}",
                                101,
                                "GarmeFen");
                        }
                    }
                    catch { }

                    // The fallback is the temp folder plus "Quick License Manager", without the
                    // SysTray subfolder, so both JSON paths built below point there.
                    s_SettingsFolder = Path.Combine(Path.GetTempPath(), "Quick License Manager");
                    Directory.CreateDirectory(s_SettingsFolder);
                }
            }

            s_SettingsPath = Path.Combine(s_SettingsFolder, "SysTray.json");
            s_LicensesPath = Path.Combine(s_SettingsFolder, "Licenses.json");
        }

        #endregion

        #region private constructor

        /// <summary>
        /// Loading in the constructor means the first Instance access already returns filled
        /// settings, or defaults when the file is missing or unreadable.
        /// </summary>
        private QlmJsonSettingsManager()
        {
            this.LoadSettings();
        }

        #endregion

        #region public static property - Instance

        /// <summary>
        /// Gets the shared thread-safe singleton instance.
        /// </summary>
        public static QlmJsonSettingsManager Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both passed the outer test from each
                // building an instance.
                if (s_Instance == null)
                {
                    lock (s_InstanceLock)
                    {
                        if (s_Instance == null)
                            s_Instance = new QlmJsonSettingsManager();
                    }
                }
                return s_Instance;
            }
        }

        #endregion public static property - Instance

        #region public property - Settings

        /// <summary>
        /// Gets the cached settings model.
        /// </summary>
        public QlmJsonSettings Settings
        {
            get
            {
                // Only a check that finds a newer file triggers a reload; otherwise the cached
                // object is returned as is.
                if (this.SettingsFileChanged())
                    this.LoadSettings();

                return m_Settings;
            }
        }

        #endregion public property - Settings

        #region public static property - SettingsFolder

        /// <summary>
        /// Gets the folder containing JSON settings.
        /// </summary>
        public static string SettingsFolder => s_SettingsFolder;

        #endregion

        #region public static property - SettingsPath

        /// <summary>
        /// Gets the full path of the SysTray JSON settings file.
        /// </summary>
        public static string SettingsPath => s_SettingsPath;

        #endregion

        #region private method - SettingsFileChanged

        private bool SettingsFileChanged()
        {
            // Example: one minute after the last check this returns false at once, without
            // touching the disk.
            if ((DateTime.Now - this.m_LastCheck) < s_CheckInterval)
                return false;

            try
            {
                // A missing file, or a file no newer than the last load or save, falls through and
                // restarts the two-minute interval. A file-system error is swallowed and treated
                // the same way.
                if ((File.Exists(s_SettingsPath)) && (File.GetLastWriteTimeUtc(s_SettingsPath) > this.m_LastWriteUtc))
                    return true;
            }
            catch { }

            // The true path above does not update the check time; LoadSettings sets it after
            // reloading.
            this.m_LastCheck = DateTime.Now;
            return false;
        }

        #endregion

        #region private method - LoadSettings

        private void LoadSettings()
        {
            lock (m_SyncLock)
            {
                try
                {
                    if (File.Exists(s_SettingsPath))
                    {
                        string asJsonString = File.ReadAllText(s_SettingsPath);
                        // A JSON literal null deserialises to null, so defaults are used in that
                        // case as well.
                        this.m_Settings = JsonSerializer.Deserialize<QlmJsonSettings>(asJsonString, GetJsonSerializerOptions()) ?? new QlmJsonSettings();
                        // Taken after the read, so the next change check compares against this
                        // file's current time.
                        this.m_LastWriteUtc = File.GetLastWriteTimeUtc(s_SettingsPath);

                        // Runs after every successful load and may rewrite the file through Save.
                        this.CheckExistingPaths();

                        LogInformation(100, IsUtils.IsAppName, $"{nameof(QlmJsonSettingsManager)} - Reload File: {s_SettingsPath}");
                    }
                    else
                    {
                        this.m_Settings = new QlmJsonSettings();
                        // Only reached when SysTray.json does not exist; a successful import is
                        // saved at once, so the next load takes the JSON branch instead.
                        if (this.ImportLegacyXmlCacheIfAvailable())
                        {
                            this.Save();
                            LogInformation(105, IsUtils.IsAppName, "Merged JSON license profile cache from legacy XML shared ini");
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogError(110, IsUtils.IsAppName, $"{nameof(QlmJsonSettingsManager)} - Reload error - {ex.GetAppErrorMessage()}");
                    // A parse or read error keeps the settings loaded before; defaults only when
                    // none were loaded yet.
                    this.m_Settings ??= new QlmJsonSettings();
                }

                // Set on every path, including errors, so a failing file is retried at most once
                // per interval through the Settings getter.
                this.m_LastCheck = DateTime.Now;
            }
        }

        #endregion

        #region public method - Save

        /// <summary>
        /// Saves current settings to disk.
        /// </summary>
        public void Save()
        {
            lock (m_SyncLock)
            {
                try
                {
                    // Updates the settings with the manage-data folder before serialising, so that
                    // value is written on every save.
                    IsUtils.IsSetSysTrayRecentFolder(this.m_Settings, QlmQlmManageUtils.GetManangeDataFolder());

                    string asJsonString = System.Text.Json.JsonSerializer.Serialize(this.m_Settings, GetJsonSerializerOptions());

                    // Overwrites the whole file with indented JSON; properties that are null are
                    // left out.
                    File.WriteAllText(s_SettingsPath, asJsonString);
                    // Recording the new write time and check time stops the Settings getter from
                    // treating this save as an outside change and reloading it.
                    this.m_LastWriteUtc = File.GetLastWriteTimeUtc(s_SettingsPath);
                    this.m_LastCheck = DateTime.Now;
                }
                catch (Exception ex)
                {
                    // Failures are only logged; callers get no exception, and the in-memory
                    // settings stay as they were.
                    LogError(115, IsUtils.IsAppName, $"{nameof(QlmJsonSettingsManager)} - Save Exception -> {ex.GetAppErrorMessage()}");
                }
            }
        }

        #endregion

        #region public method - Reload

        /// <summary>
        /// Forces immediate reload from JSON file.
        /// </summary>
        public void Reload()
        {
            // LoadSettings reads the file regardless of this value. Clearing it matters when the
            // file is missing: any file that appears later then counts as changed.
            this.m_LastWriteUtc = DateTime.MinValue;
            this.LoadSettings();
        }

        #endregion

        #region private method - CheckExistingPaths

        private void CheckExistingPaths()
        {
            // Two or more tracked paths are left alone, and so is an empty list, since only the
            // single-entry case below adds paths.
            if (this.m_Settings.m_ListArray.Count >= 2)
                return;

            int tempCount = this.m_Settings.m_ListArray.Count;
            bool changesMade = false;

            if (this.m_Settings.m_ListArray.Count == 1)
            {
                // With one entry, the manage-data folder and LocalAppData\QLM are offered as extra
                // paths; the trim below limits the result to two entries.
                QlmQlmManageUtils.AddPathToSettings(this.m_Settings, QlmQlmManageUtils.GetManangeDataFolder());
                QlmQlmManageUtils.AddPathToSettings(this.m_Settings, QlmQlmManageUtils.CombinePaths(PlatformUtils.PlatformPaths.LocalAppData, "QLM"));
                changesMade = true;
            }

            if (changesMade)
            {
                this.m_Settings.TrimToMaximum(2);
                // Saving here rewrites the file during a load; the nested Save re-enters
                // m_SyncLock held by LoadSettings.
                this.Save();

                this.LogInformation(116, IsUtils.IsAppName, $"Tracked License Paths: from {tempCount} to {2}");
            }
        }

         #endregion

        #region public method - Reset

        /// <summary>
        /// Resets the in-memory settings cache and rewrites the SysTray JSON file.
        /// </summary>
        public void Reset()
        {
            // The lock makes the swap and the following save one step for other threads using this
            // instance.
            lock (m_SyncLock)
            {
                m_Settings = new QlmJsonSettings();
                this.Save();
            }
        }

        #endregion public method - Reset

        #region private method - ImportLegacyXmlCacheIfAvailable

        /// <summary>
        /// Searches LocalAppData tree for legacy SysTrayXmlCache files and merges the newest one into the JSON cache.
        /// </summary>
        /// <returns>True when a file was merged.</returns>
        private bool ImportLegacyXmlCacheIfAvailable()
        {
            bool tempFoundAny = false;

            try
            {
                // Paths arrive newest version folder first, so the first file that merges is the
                // one kept.
                foreach (string tmpPath in this.GetLegacySharedIniPaths())
                {
                    try
                    {
                        // A file that merges nothing is skipped, and the next candidate is tried.
                        if (!this.MergeLicinifileInfoFromSharedIni(tmpPath))
                            continue;

                        tempFoundAny = true;
                        LogInformation(106, IsUtils.IsAppName, $"{nameof(QlmJsonSettingsManager)} - Found XmlCache file {tmpPath}");

                        // record the import, but never fail the merge because of it
                        try
                        {
                            // The import log sits next to Licenses.json in the settings folder and
                            // gets one timestamped line per import; its own failures are
                            // swallowed.
                            string asImportLogPath = s_LicensesPath + ".import.log";
                            File.AppendAllText(asImportLogPath, $"{DateTime.Now:yyyyMMdd-HHmmss-fff} - imported from {tmpPath}\r\n");
                        }
                        catch
                        {
                        }

                        // Stops after the first successful merge, so older legacy files never
                        // overwrite values taken from the newest one.
                        break;
                    }
                    catch (Exception ex)
                    {
                        // An error with one file is logged and the loop moves on to the next
                        // candidate.
                        LogError(107, IsUtils.IsAppName, $"{nameof(QlmJsonSettingsManager)} - Reload error - Error processing file - {tmpPath} - {ex.GetAppErrorMessage()}");
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(108, IsUtils.IsAppName, $"{nameof(QlmJsonSettingsManager)} - Reload error - {ex.GetAppErrorMessage()}");
            }

            return tempFoundAny;
        }

        #endregion

        #region private method - GetLegacySharedIniPaths

        /// <summary>
        /// Discovers legacy SysTrayXmlCache.ini files under LocalAppData, newest version folder first.
        /// </summary>
        private List<string> GetLegacySharedIniPaths()
        {
            List<string> paths = new List<string>();

            // The legacy base folder is always under LocalAppData, even when the settings folder
            // itself fell back to temp.
            string asBaseFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Quick License Manager");
            if (!Directory.Exists(asBaseFolder))
                return paths;

            try
            {
                // Only top-level folders named GarmeFen* are searched. The ini files may sit at
                // any depth beneath them.
                string[] appFolders = Directory.GetDirectories(asBaseFolder, "GarmeFen*", SearchOption.TopDirectoryOnly);

                for (int i = 0; i < appFolders.Length; i++)
                {
                    try
                    {
                        // A subfolder that cannot be read makes that whole app folder contribute
                        // nothing; the other folders are still searched.
                        string[] files = Directory.GetFiles(appFolders[i], "SysTrayXmlCache.ini", SearchOption.AllDirectories);
                        paths.AddRange(files);
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }

            var result = paths;
            // Sorts by the name of each file's parent folder: names that parse as versions go
            // first, in descending order, so "6.0" comes before "5.1".
            result.Sort((a, b) =>
            {
                try
                {
                    string ta = Path.GetFileName(Path.GetDirectoryName(a));
                    string tb = Path.GetFileName(Path.GetDirectoryName(b));

                    bool oka = Version.TryParse(ta, out Version? va);
                    bool okb = Version.TryParse(tb, out Version? vb);
                    // Swapping the operands (vb against va) gives the descending order.
                    if (oka && okb)
                        return vb.CompareTo(va);

                    // A non-version folder name ranks after the versioned ones; two of them fall
                    // back to a reverse case-insensitive text comparison.
                    if (oka != okb)
                        return oka ? -1 : 1;
                    // Example: two non-version folders "alpha" and "beta" sort as "beta" first.
                    return string.Compare(tb, ta, StringComparison.OrdinalIgnoreCase);
                }
                catch
                {
                    // Any exception in the comparison treats the pair as equal, so one odd path
                    // cannot abort the whole sort.
                    return 0;
                }
            });

            return result;
        }

        #endregion

        #region private method - MergeLicinifileInfoFromSharedIni

        /// <summary>
        /// Merges LICINIFILEINFO settings from a legacy shared ini file.
        /// </summary>
        /// <param name="iniPath">Absolute path to the SysTrayXmlCache.ini file.</param>
        /// <returns>True when at least one value was merged or imported.</returns>
        private bool MergeLicinifileInfoFromSharedIni(string iniPath)
        {
            if (!File.Exists(iniPath))
                return false;

            try
            {
                var licDoc = XDocument.Load(iniPath);
                // Only the first LICINIFILEINFO element anywhere in the document is used, at any
                // depth.
                var licElement = licDoc.Descendants("LICINIFILEINFO").FirstOrDefault();

                if (licElement == null)
                    return false;

                bool changed = false;

                // The bitwise |= below runs both merges even when the first one already reported a
                // change, so LiAppData2 is never skipped.
                var dataElement = licElement.Element("LiAppData1");
                if (dataElement != null)
                    changed |= MergeLicinifileElementIntoSettings(dataElement, this.m_Settings.LiAppData1);

                var compElement = licElement.Element("LiAppData2");
                if (compElement != null)
                    changed |= MergeLicinifileElementIntoSettings(compElement, this.m_Settings.LiAppData2);

                return changed;
            }
            catch (Exception ex)
            {
                LogError(109, IsUtils.IsAppName, $"{nameof(QlmJsonSettingsManager)} - Reload error - MergeLicinifileInfoFromSharedIni - {ex.GetAppErrorMessage()}");

                return false;
            }
        }

        #endregion

        #region private method - MergeLicinifileElementIntoSettings

        /// <summary>
        /// Merges XML element properties into matching casted object properties.
        /// </summary>
        /// <param name="xe">XML element containing property elements.</param>
        /// <param name="target">Target object (LiAppData1 or LiAppData2).</param>
        /// <returns>True when at least one property was merged.</returns>
        private bool MergeLicinifileElementIntoSettings(XElement xe, object target)
        {
            // Walks each Property child, reads its Name, nvType and nvValue, and writes a parsed
            // value to the same-named writable property of target by reflection.
            bool result = false;
            Type tempType = target.GetType();

            foreach (var prop in xe.Elements("Property"))
            {
                try
                {
                    var name = prop.Attribute("Name")?.Value;
                    var typeName = prop.Attribute("nvType")?.Value;
                    var valueElement = prop.Element("nvValue");

                    if (string.IsNullOrWhiteSpace(name) || valueElement == null)
                        continue;

                    var propPrimary = ToJsonPropertyName(name);
                    // The camelCase name is tried first, then the name as written, since
                    // GetProperty matches case by default. Example: "ShowIcon" tries "showIcon",
                    // then "ShowIcon".
                    var propInfo = tempType.GetProperty(propPrimary) ?? tempType.GetProperty(name);

                    // Names with no matching writable property are skipped without error.
                    if (propInfo == null || !propInfo.CanWrite)
                        continue;

                    object? value = null;

                    if (typeName == "ArrayOfString")
                    {
                        if (!string.Equals(valueElement.ToString(), ""))
                        {
                            var list = new List<string>();
                            // Matches on local name only, so Value elements are collected whatever
                            // XML namespace they carry.
                            foreach (var child in valueElement.Descendants().Where(x => x.Name.LocalName == "Value"))
                                list.Add(child.Value);
                            value = list;
                        }
                    }
                    else
                    {
                        // For scalar types the element's text is parsed by the target property's
                        // type; types not listed below leave value null and are skipped.
                        var xmlValue = valueElement.Value;
                        if (propInfo.PropertyType == typeof(string))
                        {
                            value = xmlValue;
                        }
                        else if (propInfo.PropertyType == typeof(bool))
                        {
                            if (bool.TryParse(xmlValue, out var b))
                                value = b;
                        }
                        else if (propInfo.PropertyType == typeof(int))
                        {
                            if (int.TryParse(xmlValue, out var i))
                                value = i;
                        }
                        else if (propInfo.PropertyType == typeof(DateTime) || propInfo.PropertyType == typeof(DateTime?))
                        {
                            // DateTime.TryParse uses the current culture, so how a date string is
                            // read depends on the machine's settings.
                            if (DateTime.TryParse(xmlValue, out var dt))
                                value = dt;
                            else if (String.IsNullOrWhiteSpace(xmlValue) && propInfo.PropertyType == typeof(DateTime?))
                                value = null;
                        }
                    }

                    // Null is never written, so a failed parse or an empty value leaves the
                    // target's existing value in place. A type mismatch in SetValue throws and is
                    // swallowed by the catch below, skipping only that property.
                    if (value != null)
                    {
                        propInfo.SetValue(target, value);
                        result = true;
                    }
                }
                catch (Exception)
                {
                }
            }

            return result;
        }

        #endregion

        #region private static method - ToJsonPropertyName

        /// <summary>
        /// Converts an XML property name to the JSON camelCase convention (first letter lowercase).
        /// </summary>
        /// <param name="name">Original XML property name.</param>
        /// <returns>Property name suitable for JSON storage.</returns>
        private static string ToJsonPropertyName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return name;

            // Only the first character changes: "LicenseKey" becomes "licenseKey". Null or
            // whitespace input is returned unchanged.
            char first = char.ToLowerInvariant(name[0]);

            return first + name.Substring(1);
        }

        #endregion

        #region private static method - JsonSerializerOptions

        /// <summary>
        /// Gets shared JSON serializer options for SysTray settings.
        /// </summary>
        private static JsonSerializerOptions GetJsonSerializerOptions()
        {
            // A new options object on each call. Trailing commas are accepted when reading, and
            // enums are written and read as their names.
            var options = new JsonSerializerOptions();
            options.WriteIndented = true;
            options.AllowTrailingCommas = true;
            options.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull;
            options.Converters.Add(new JsonStringEnumConverter());

            return options;
        }

        #endregion

        #region Logging

        /// <summary>
        /// Writes to the application event log when one exists. It does nothing when none is set,
        /// and swallows its own exceptions so logging never breaks a load or save.
        /// </summary>
        private void LogInformation(int licLogResId, string pDetailText, string pLogText)
        {
            try
            {
                IsEventLog TempEventLog = IsUtils.IsApp.m_evtLog;
                if (TempEventLog == null) return;

                TempEventLog.WriteInformation(pLogText, licLogResId, "GarmeFen");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same as LogInformation but writes an error entry; its failures are also swallowed.
        /// </summary>
        private void LogError(int licLogResId, string pDetailText, string pLogText)
        {
            try
            {
                IsEventLog TempEventLog = IsUtils.IsApp.m_evtLog;
                if (TempEventLog == null) return;

                TempEventLog.WriteError(pLogText, licLogResId, "GarmeFen");
            }
            catch
            {
            }
        }

        #endregion

    }
}
