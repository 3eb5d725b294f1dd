using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using Microsoft.AspNetCore.Http;
using Microsoft.Win32;
using MimeKit;

namespace PelreBex
{
    /// <summary>
    /// Class that contain methods and helpers
    /// </summary>
    public class IsMiscPT
    {
        /// <summary>
        /// Database Type
        /// </summary>
        public enum DbType
        {
            /// <summary>
            /// ms access database
            /// </summary>
            MsAccess = 1,

            /// <summary>
            /// sql server database
            /// </summary>
            SqlServer = 2,

            /// <summary>
            /// upgrade
            /// </summary>
            Upgrade = 4
        }

        private enum StatusCode
        {
            Code0 = 0,
            Code1 = 1,
            Code2 = 2,
            Code3 = 3,
            Code4 = 4,
            Code5 = 5,
            Code6 = 6,
            Code7 = 7
        }

        #region Structure

        private const int OsAnyServer = 0x1D;
        private const string ClassName = "IsMiscPT";
        private const string EmailRegex = @"[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[A-Za-z0-9](?:[A-Za-z0-9-]*[A-Za-z0-9])?\.)+[A-Za-z0-9](?:[A-Z-a-z0-9-]*[A-Za-z0-9])?";

        #endregion

        #region Win32-Dll

        [DllImport("shlwapi.dll", EntryPoint = "#437", SetLastError = true)]
        private static extern bool IsOS(int os);
        #endregion

        #region IsTrue

        /// <summary>
        /// Determines whether [is true] [the specified n value1].
        /// </summary>
        /// <param name="nVal1">The n value1.</param>
        /// <param name="nVal2">The n value2.</param>
        /// <returns></returns>
        public static bool IsTrue(int nVal1, int nVal2)
        {
            // True when the bits of one value are all contained in the other, in either direction.
            // For 5 and 4, 5 & 4 = 4, which equals nVal2, so the result is true. A zero on either
            // side always gives true, because 0 & x = 0.
            if ((nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2)
                return true;

            return false;
        }

        #endregion

        #region CompareFlag

        /// <summary>
        /// Compares the flag.
        /// </summary>
        /// <param name="n1">The n1.</param>
        /// <param name="n2">The n2.</param>
        /// <returns></returns>
        public static bool CompareFlag(int n1, int n2)
        {
            // validations
            if (n1 == 0 || n2 == 0)
            {
                // Unlike IsTrue, zero only matches zero, so a zero flag is never treated as
                // contained in a non-zero one.
                return n1 == n2;
            }

            // Containment in either direction. For 6 and 2 the result is true (6 & 2 = 2); for 6
            // and 1 it is false (6 & 1 = 0).
            if ((n1 & n2) == n2 || (n1 & n2) == n1)
                return true;

            return false;
        }

        #endregion

        #region HideConnectionStringPassword

        /// <summary>
        /// hide password into database connection string if it exist
        /// </summary>
        /// <param name="connectionString">database connection string</param>
        /// <returns>a database connection string without password value</returns>
        public static string HideConnectionStringPassword(string connectionString)
        {
            string sArgName = null;
            int nArgStartIndex = -1;
            int nArgEndIndex = -1;
            int nArgLength = 0;
            sArgName = "Password=";

            // Only the first "Password=" is found, and case is ignored. A null connectionString
            // throws here.
            int index = connectionString.IndexOf(sArgName, StringComparison.OrdinalIgnoreCase);
            if (index == -1)
            {
                return connectionString;
            }

            // The value ends at the next ';'. With no ';' it runs to the end of the string.
            nArgEndIndex = connectionString.IndexOf(';', index);
            if (nArgEndIndex == -1)
            {
                nArgStartIndex = index + sArgName.Length;
                nArgLength = connectionString.Length - nArgStartIndex;
            }
            else
            {
                nArgStartIndex = index + sArgName.Length;
                nArgLength = nArgEndIndex - nArgStartIndex;
            }

            StringBuilder sb = new StringBuilder(connectionString);
            // Each character is replaced in place, so the length and the other arguments stay the
            // same. "Password=abc;" becomes "Password=***;".
            for (int ii = nArgStartIndex; ii < nArgStartIndex + nArgLength; ii++)
            {
                sb[ii] = '*';
            }
            return sb.ToString();
        }

        #endregion

        #region HideConnectionStringInfo

        /// <summary>
        /// hide password into database connection string if it exist
        /// </summary>
        /// <param name="connectionString">database connection string</param>
        /// <returns>a database connection string without password value</returns>
        public static string HideConnectionStringInfo(string connectionString)
        {
            int index = -1;
            string sSecret = null;
            int nArgStartIndex = -1;
            int nArgEndIndex = -1;
            int nArgLength = 0;
            if (string.IsNullOrEmpty(connectionString))
            {
                return connectionString;
            }
            // The keys are matched literally, so "User Id=" matches only with exactly one space
            // before "Id".
            string[] arrValidArgs = new string[]
                {
                    "Password=",
                    "Pwd=",
                    "User Id=",
                    "uid="
                };

            StringBuilder sb = new StringBuilder(connectionString);
            string[] validArgs = arrValidArgs;
            // Each key masks only its first occurrence.
            for (int nArg = 0; nArg < validArgs.Length; nArg++)
            {
                sSecret = validArgs[nArg];
                // The search runs on the partly masked text. Masking never changes the length, so
                // the indexes from earlier keys stay valid.
                index = sb.ToString().IndexOf(sSecret, StringComparison.OrdinalIgnoreCase);
                if (index == -1)
                {
                    continue;
                }
                nArgStartIndex = index + sSecret.Length;
                nArgEndIndex = sb.ToString().IndexOf(';', nArgStartIndex);
                if (nArgEndIndex == -1)
                {
                    nArgLength = sb.Length - nArgStartIndex;
                }
                else
                {
                    nArgLength = nArgEndIndex - nArgStartIndex;
                }
                for (int i = nArgStartIndex; i < nArgStartIndex + nArgLength; i++)
                {
                    sb[i] = '*';
                }
            }
            return sb.ToString();
        }

        #endregion

        #region AddConnectionString

        /// <summary>
        /// Adds the connection string to web.config or app.config
        /// </summary>
        /// <param name="config">The config.</param>
        /// <param name="name">The name.</param>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="providerName">Name of the provider.</param>
        public static void AddConnectionString(Configuration config, string name, string connectionString, string providerName)
        {
            // An entry with the same name is replaced. Any failure is swallowed, so the caller
            // cannot tell whether the entry was added.
            try
            {
                ConnectionStringSettings csSettings = new ConnectionStringSettings(name, connectionString, providerName);
                // add it to connection strings section
                config.ConnectionStrings.ConnectionStrings.Remove(name);
                config.ConnectionStrings.ConnectionStrings.Add(csSettings);
            }
            catch
            {
            }
        }

        #endregion

        #region UpdateWebServiceSettings

        /// <summary>
        /// Update web services endpoints
        /// </summary>
        /// <param name="configFile">Config File Path</param>
        /// <param name="properties">The properties</param>
        /// <returns>Returns a <see cref="bool"/> indicating success or failure</returns>
        public static bool UpdateWebServiceSettings(string configFile, Dictionary<string, string> properties)
        {
            bool flag = false;
            try
            {
                File.ReadAllText(configFile, Encoding.UTF7);
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(configFile);
                // Every element in the document is scanned. Only those whose "contract" attribute
                // equals a key (ordinal, case-sensitive) are changed.
                XmlNodeList clientEndpoints = xmlDoc.SelectNodes("//*");
                foreach (XmlNode clientEndpoint in clientEndpoints)
                {
                    string name = clientEndpoint.Attributes?["contract"]?.Value ?? string.Empty;
                    foreach (KeyValuePair<string, string> pair in properties)
                    {
                        if (string.Equals(name, pair.Key))
                        {
                            // The "address" attribute of a matching element is set, or added if absent.
                            ((XmlElement)clientEndpoint).SetAttribute("address", pair.Value);
                            break;
                        }
                    }
                }
                // Saving is reached only when no exception occurred, so a failed run leaves the
                // file untouched.
                xmlDoc.Save(configFile);
                flag = true;
            }
            catch
            {
            }
            return flag;
        }

        #endregion

        #region UpdateWebAppSettings

        /// <summary>
        /// Updates the web application settings.
        /// </summary>
        /// <param name="configFile">The configuration file.</param>
        /// <param name="properties">The properties.</param>
        public static bool UpdateWebAppSettings(string configFile, Dictionary<string, string> properties)
        {
            XmlDocument xmlDoc = null;
            bool @return = false;
            try
            {
                File.ReadAllText(configFile, Encoding.UTF7);
                xmlDoc = new XmlDocument();
                xmlDoc.Load(configFile);
                // Only "add" entries directly under configuration/appSettings are considered.
                XmlNodeList appKeys = xmlDoc.SelectNodes("configuration/appSettings/add");
                foreach (KeyValuePair<string, string> pair in properties)
                {
                    bool toSave = false;
                    foreach (XmlNode si in appKeys)
                    {
                        string key = si.Attributes?["key"]?.Value ?? string.Empty;
                        // The key match is ordinal and case-sensitive, and only the first matching
                        // entry is updated.
                        if (!string.Equals(key, pair.Key))
                            continue;
                        ((XmlElement)si).SetAttribute("value", pair.Value);
                        toSave = true;
                        break;
                    }
                    // A key with no existing entry is appended as a new "add" element.
                    if (toSave == false)
                    {
                        // If the appSettings section is absent, this is null and AppendChild
                        // throws. The method then returns false without saving.
                        XmlNode appSetting = xmlDoc.SelectSingleNode("configuration/appSettings");
                        XmlElement xmlElement = xmlDoc.CreateElement("add");
                        xmlElement.SetAttribute("key", pair.Key);
                        xmlElement.SetAttribute("value", pair.Value);
                        appSetting.AppendChild(xmlElement);
                    }
                }
                xmlDoc.Save(configFile);
                @return = true;
            }
            catch
            {
            }
            return @return;
        }

        #endregion

        #region IsWindows2012

        /// <summary>
        /// Determines whether this instance is windows2012.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance is windows2012; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsWindows2012()
        {
            bool flag = false;
            try
            {
                OperatingSystem os = Environment.OSVersion;
                // True only for a server OS with version 6.2.
                if (IsOS(OsAnyServer) && os.Version.Major == 6 && os.Version.Minor == 2)
                {
                    flag = true;
                }
            }
            catch
            {
                return false;
            }
            return flag;
        }

        #endregion

        #region IsMsAccessACEProviderInstalled

        private static bool CheckRegistryKey(string prefix)
        {
            // A 32-bit OS returns false without reading the registry.
            if (Environment.Is64BitOperatingSystem == false)
            {
                return false;
            }
            // The prefix is inserted between "SOFTWARE" and the provider key. Version 12.0 is
            // checked before 16.0.
            var registryPath = Path.Combine("SOFTWARE", prefix, @"Microsoft.ACE.OLEDB\12.0");
            // The key counts only if it exists and has a non-empty CacheLocation value.
            if (!string.IsNullOrEmpty(Registry.LocalMachine.OpenSubKey(registryPath)?.GetValue("CacheLocation")?.ToString()))
            {
                return true;
            }

            registryPath = Path.Combine("SOFTWARE", prefix, @"Microsoft.ACE.OLEDB\16.0");
            if (!string.IsNullOrEmpty(Registry.LocalMachine.OpenSubKey(registryPath)?.GetValue("CacheLocation")?.ToString()))
            {
                return true;
            }
            return false;
        }

        private static bool IsProviderInstalled(string providerName)
        {
            // The provider counts as installed when its ProgID key exists under HKEY_CLASSES_ROOT.
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(providerName))
            {
                return key != null;
            }
        }

        /// <summary>
        /// Determines whether [is microsoft access ace provider installed].
        /// </summary>
        /// <returns></returns>
        public static bool IsMsAccessACEProviderInstalled()
        {
            // True when any one of the three providers is registered.
            if (!(!IsProviderInstalled("Microsoft.ACE.OLEDB.16.0") && !IsProviderInstalled("Microsoft.ACE.OLEDB.12.0") && !IsProviderInstalled("Microsoft.Jet.OLEDB.4.0")))
                return true;
            return false;
        }

        #endregion

        #region ConnectionStringsExist

        /// <summary>
        /// Determines whether [connection strings exist] [the specified web config].
        /// </summary>
        /// <param name="webConfig">The web config.</param>
        /// <returns>
        ///   <c>true</c> if [connection strings exist] [the specified web config]; otherwise, <c>false</c>.
        /// </returns>
        public static bool ConnectionStringsExist(string webConfig)
        {
            bool flag = false;
            try
            {
                XmlDocument xmld = new XmlDocument();
                xmld.Load(webConfig);
                XmlNode connectionStringsNode = xmld.SelectSingleNode("configuration/connectionStrings");
                if (connectionStringsNode == null)
                {
                    return flag;
                }
                // Any child node counts, including comments or a clear element.
                if (connectionStringsNode.ChildNodes.Count <= 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                // A missing or malformed file gives false instead of an error.
                return false;
            }
        }

        #endregion

        #region UpdateConnectionString

        /// <summary>
        /// Updates the connection strings.
        /// </summary>
        /// <param name="webConfig">The web configuration.</param>
        /// <param name="dbType">Type of the database.</param>
        /// <param name="dbServer">The database server.</param>
        /// <param name="dbName">Name of the database.</param>
        /// <param name="dbUser">The database user.</param>
        /// <param name="dbPwd">The database password.</param>
        /// <param name="connectionStrings">The connection strings.</param>
        public static void UpdateConnectionString(string webConfig, DbType dbType, string dbServer, string dbName, string dbUser, string dbPwd, List<string> connectionStrings, bool includeProvider, bool clearConnectionStrings)
        {
            Configuration config = null;
            try
            {
                // A missing file returns silently and nothing is created.
                if (File.Exists(webConfig) == false)
                    return;

                // All three file maps point to the same file, so with ConfigurationUserLevel.None
                // the edits land in webConfig.
                ExeConfigurationFileMap map = new ExeConfigurationFileMap();
                map.ExeConfigFilename = webConfig;
                map.LocalUserConfigFilename = webConfig;
                map.RoamingUserConfigFilename = webConfig;
                config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);

                // Clearing must happen before the adds. Otherwise an existing name is replaced by
                // AddConnectionString and other old entries stay.
                if (clearConnectionStrings == true)
                {
                    config.ConnectionStrings.ConnectionStrings.Clear();
                }
                if (dbType == DbType.MsAccess)
                {
                    foreach (string cs in connectionStrings)
                    {
                        // The provider follows the bitness of the running process, not of the OS.
                        string provider = Environment.Is64BitProcess ? "Microsoft.ACE.OLEDB.16.0" : "Microsoft.Jet.OLEDB.4.0";
                        AddConnectionString(config, cs, $"Provider={provider};Data Source={dbServer};User ID={dbUser};Password={dbPwd};", "System.Data.OleDb");
                    }

                    // An entry with this fixed name and an empty connection string is always added
                    // for Access.
                    AddConnectionString(config, "LicenseServerDbProviderName", string.Format("{0}", string.Empty), "System.Data.SqlClient");
                }
                else if (dbType == DbType.SqlServer)
                {
                    foreach (string cs in connectionStrings)
                    {
                        if (includeProvider)
                        {
                            AddConnectionString(config, cs, $"Data Source={dbServer};Initial Catalog={dbName};User ID={dbUser};Password={dbPwd};", "System.Data.OleDb");
                        }
                        else
                        {
                            AddConnectionString(config, cs, $"Data Source={dbServer};Initial Catalog={dbName};User ID={dbUser};Password={dbPwd};", "System.Data.OleDb");
                        }
                    }
                    // The fixed-name entry holds the same SQL Server connection string under the
                    // System.Data.SqlClient provider.
                    AddConnectionString(config, "LicenseServerDbProviderName", $"Data Source={dbServer};Initial Catalog={dbName};User ID={dbUser};Password={dbPwd};", "System.Data.SqlClient");
                }
                // Modified mode writes only the sections that changed.
                config.Save(ConfigurationSaveMode.Modified);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        #endregion

        #region UpdateConfigSettings

        /// <summary>
        /// Updates the configuration settings.
        /// </summary>
        /// <param name="webConfig">The web configuration.</param>
        /// <param name="clientSectionName">Name of the client section.</param>
        /// <param name="properties">The properties.</param>
        public static void UpdateConfigSettings(string webConfig, string clientSectionName, Dictionary<string, string> properties)
        {
            Configuration config = null;
            ClientSettingsSection clientSection = null;

            try
            {
                if (File.Exists(webConfig) == false)
                    return;

                ExeConfigurationFileMap map = new ExeConfigurationFileMap();
                map.ExeConfigFilename = webConfig;
                map.LocalUserConfigFilename = webConfig;
                map.RoamingUserConfigFilename = webConfig;
                config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);

                if (properties != null)
                {
                    // A section of another type makes this cast throw. An absent section yields
                    // null: no settings are written, but the file is still saved.
                    clientSection = (ClientSettingsSection)config.GetSection(clientSectionName);
                    if (clientSection != null)
                    {
                        foreach (KeyValuePair<string, string> pair in properties)
                        {
                            SaveUserSettingDefault(clientSection, pair.Key, pair.Value);
                        }
                    }
                }
                config.Save(ConfigurationSaveMode.Modified);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region UpdateCompilerVersion

        /// <summary>
        /// Updates compiler version
        /// </summary>
        /// <param name="webConfigFile">Web config path</param>
        public static void UpdateCompilerVersion(string webConfigFile)
        {
            try
            {
                XmlDocument configDoc = new XmlDocument();
                XmlNodeList compilers = null;
                configDoc.Load(webConfigFile);
                compilers = configDoc.SelectNodes("/configuration/system.codedom/compilers/compiler");
                if (compilers != null)
                {
                    foreach (XmlNode node in compilers)
                    {
                        // This looks up the value attribute of the CompilerVersion provider option.
                        XmlAttribute attribute = node.SelectSingleNode("providerOption[@name='CompilerVersion']/@value") as XmlAttribute;
                        if (attribute != null)
                        {
                            string value = "v4.0";
                            attribute.Value = value;
                        }
                    }
                }
                // The document is saved even when nothing changed. Load or save failures are
                // swallowed.
                configDoc.Save(webConfigFile);
            }
            catch
            {
            }
        }

        #endregion

        #region SaveUserSettingDefault

        /// <summary>
        /// Saves the user setting default.
        /// </summary>
        /// <param name="clientSection">The client section.</param>
        /// <param name="settingName">Name of the setting.</param>
        /// <param name="settingValue">The setting value.</param>
        public static void SaveUserSettingDefault(ClientSettingsSection clientSection, string settingName, object settingValue)
        {
            XmlDocument xmlDoc = null;
            // A null section is ignored.
            if (object.ReferenceEquals(clientSection, null) == true)
            {
                return;
            }
            SettingElement settingElement = null;

            foreach (SettingElement element in clientSection.Settings)
            {
                if (string.Equals(element.Name, settingName) == true)
                {
                    settingElement = element;
                    break;
                }
            }
            if ((object.ReferenceEquals(settingElement, null)) == true)
            {
                // A new setting is stored as a String setting.
                settingElement = new SettingElement(settingName, SettingsSerializeAs.String);

                // save in default section
                settingElement.Value = new SettingValueElement();
                xmlDoc = new XmlDocument();
                settingElement.Value.ValueXml = xmlDoc.CreateElement("value");
                // InnerText escapes markup in the value. A null settingValue throws in either
                // branch.
                settingElement.Value.ValueXml.InnerText = settingValue.ToString();
            }
            else
            {
                // The element is removed and added again, so an updated setting moves to the end
                // of the collection. Its value goes through InnerText, which escapes markup.
                clientSection.Settings.Remove(settingElement);
                settingElement.Value.ValueXml.InnerText = settingValue.ToString();
            }
            clientSection.Settings.Add(settingElement);
        }

        #endregion

        #region ConfigGetValueFromSettings

        /// <summary>
        /// config get value from settings
        /// </summary>
        /// <param name="section">config section</param>
        /// <param name="setting">setting name</param>
        /// <param name="defaultValue">default value</param>
        /// <returns>a string with setting value</returns>
        public static string ConfigGetValueFromSettings(ClientSettingsSection section, string setting, string defaultValue)
        {
            try
            {
                // Any failure, including a null section, falls through to defaultValue.
                if ((object.ReferenceEquals(section.Settings.Get(setting), null)) == false)
                {
                    return section.Settings.Get(setting).Value.ValueXml.InnerText;
                }
            }
            catch { }
            return defaultValue;
        }

        #endregion

        #region ReplaceString

        /// <summary>
        /// Replaces the string and ignore case.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="comparisonType">Type of the comparison.</param>
        /// <returns></returns>
        public static string ReplaceString(string s, string oldValue, string newValue, StringComparison comparisonType)
        {
            if (((s == null)) == true)
                return null;

            if ((string.IsNullOrEmpty(oldValue)) == true)
                return s;

            int previousIndex = 0;
            int oldValLen = oldValue.Length;
            int index = 0;

            StringBuilder sb = new StringBuilder();

            index = s.IndexOf(oldValue, comparisonType);
            // The search resumes after each replaced span, so inserted text is never searched
            // again and overlapping matches are not replaced. ReplaceString("aaa", "aa", "b",
            // Ordinal) gives "ba".
            for (; index >= 0; index = s.IndexOf(oldValue, previousIndex, comparisonType))
            {
                sb.Append(s, previousIndex, (index - previousIndex));
                sb.Append(newValue);
                previousIndex = index + oldValLen;
            }

            // This appends the tail after the last match, or the whole string when nothing
            // matched.
            sb.Append(s, previousIndex, s.Length - previousIndex);

            return sb.ToString();
        }

        #endregion

        #region GetBytes

        /// <summary>
        /// Gets the bytes.
        /// </summary>
        /// <param name="str">The string.</param>
        /// <returns></returns>
        public static byte[] GetBytes(string str)
        {
            // Raw UTF-16 code units are copied in machine byte order, two bytes per char: "AB"
            // gives 4 bytes. No encoding is applied.
            byte[] bytes = new byte[str.Length * sizeof(char)];
            Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// Gets the string.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <returns>The string</returns>
        public static string GetString(byte[] bytes)
        {
            // This is the inverse of GetBytes and only round-trips bytes produced by it.
            char[] chars = new char[bytes.Length / sizeof(char)];
            Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }
        #endregion

        #region ReadAllBytesFromStream

        /// <summary>
        /// Reads all bytes from stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="buffer">The buffer.</param>
        /// <returns>The size of data readed</returns>
        public static int ReadAllBytesFromStream(GZipStream stream, ref byte[] buffer)
        {
            int n;
            int t = 0;
            int len = buffer.GetLength(0);
            // Reads up to 100 bytes at a time at offset t. The buffer must hold at least 100 bytes
            // to start, or the first read throws.
            while ((n = stream.Read(buffer, t, 100)) != 0)
            {
                t += n;

                // The buffer is doubled when fewer than 100 free bytes remain, so the next
                // 100-byte read always fits. With len 256 and t 200, 300 >= 256, so the buffer
                // grows to 512.
                if (t + 100 >= len)
                {
                    len *= 2;
                    Array.Resize(ref buffer, len);
                }
            }
            // This is the number of valid bytes. The buffer is usually larger than this.
            return t;
        }

        #endregion

        #region CopyTo

        /// <summary>
        /// Copies to an stream.
        /// </summary>
        /// <param name="src">The source.</param>
        /// <param name="dest">The destiny.</param>
        public static void CopyTo(Stream src, Stream dest)
        {
            byte[] bytes = new byte[4096];

            int cnt;

            // Copies until Read returns 0. dest is neither flushed nor rewound here.
            while ((cnt = src.Read(bytes, 0, bytes.Length)) != 0)
            {
                dest.Write(bytes, 0, cnt);
            }
        }

        #endregion

        #region CompressData

        /// <summary>
        /// Compresses a string into a buffer of bytes
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static byte[] CompressData(string str)
        {
            // CompressData and DecompressData must use the same encoding, or the text will not
            // round-trip.
            using (MemoryStream inputStream = new MemoryStream(Encoding.UTF7.GetBytes(str)))
            {
                using (MemoryStream outputStream = new MemoryStream())
                {
                    // The gzip stream must be disposed before ToArray so the trailer is written.
                    // ToArray still works after the MemoryStream is closed.
                    using (GZipStream gStream = new GZipStream(outputStream, CompressionMode.Compress))
                    {
                        CopyTo(inputStream, gStream);
                    }
                    return outputStream.ToArray();
                }
            }
        }
        #endregion

        #region DecompressData

        /// <summary>
        /// Decompresses buffer of bytes
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <returns></returns>
        public static string DecompressData(byte[] bytes)
        {
            using (MemoryStream inputStream = new MemoryStream(bytes))
            {
                using (MemoryStream outputStream = new MemoryStream())
                {
                    using (GZipStream gStream = new GZipStream(inputStream, CompressionMode.Decompress))
                    {
                        CopyTo(gStream, outputStream);
                    }
                    // Decoding uses the same encoding as CompressData.
                    return Encoding.UTF7.GetString(outputStream.ToArray());
                }
            }
        }
        #endregion

        #region CallingUser

        /// <summary>
        /// Calling user
        /// </summary>
        /// <returns>A string containing calling user name</returns>
        public static string CallingUser(HttpContext context)
        {
            string sCalling = string.Empty;
            if ((object.ReferenceEquals(context, null)) == false)
            {
                // The authenticated name is preferred. The remote IP is the fallback, then an
                // empty string.
                sCalling = context.User?.Identity?.Name ?? string.Empty;
                if (string.IsNullOrEmpty(sCalling) == true)
                {
                    sCalling = context.Connection?.RemoteIpAddress?.ToString() ?? string.Empty;
                }
            }
            return sCalling;
        }
        #endregion

        #region RemoveDuplicatesFromCsv

        /// <summary>
        /// Removes the duplicates from CSV.
        /// </summary>
        /// <param name="csv">The CSV.</param>
        /// <param name="separators">Strings that delimits the list</param>
        /// <returns>A comma separated list with no duplicated values</returns>
        public static string RemoveDuplicatesFromCsv(string csv, char[] separators, char sep)
        {
            try
            {
                // Distinct is case-sensitive and keeps the first occurrence in order. Empty items
                // between adjacent separators collapse into one empty entry. A null csv throws,
                // the catch swallows it, and null is returned.
                List<string> values = csv.Split(separators).ToList().Distinct().ToList();
                string separator = sep.ToString();
                csv = string.Join(separator, values.Select(value => value.ToString()).ToArray());
            }
            catch
            {
            }
            return csv;
        }

        #endregion

        #region AppendString

        /// <summary>
        /// Concatenates a csv based list of tokens and a string (entity) which is not null or empty
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="toAppend">To append.</param>
        /// <param name="separator">The separator.</param>
        /// <returns>A concatenated string</returns>
        public static string AppendString(string source, string toAppend, string separator)
        {
            // A null or empty source returns toAppend unchanged, even if toAppend is null.
            if (string.IsNullOrEmpty(source) == true)
                return toAppend;
            return string.Concat(source, separator, toAppend);
        }

        #endregion

        #region GetHeaderValue

        /// <summary>
        /// Get the specified header value from the HttpRequest object.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="headerName">The header name.</param>
        /// <returns></returns>
        public static string GetHeaderValue(HttpContext context, string headerName)
        {
            try
            {
                // A missing header gives an empty value, so the result is "". A null context ends
                // in the catch and also gives "".
                return context.Request.Headers[headerName].ToString();
            }
            catch
            {
            }
            return string.Empty;
        }
        #endregion

        #region GetArgs

        /// <summary>
        /// Gets the arguments.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public static string GetArgs(HttpContext context)
        {
            QueryString qsVals = context.Request.QueryString;
            // A non-empty query string includes its leading "?".
            return qsVals.ToString();
        }

        #endregion

        #region BuildErrorResponse

        /// <summary>
        /// builds a error response
        /// </summary>
        /// <param name="tag">XML tag name</param>
        /// <param name="error">error message</param>
        /// <param name="format">the format of the response (json, xml, soap)</param>
        /// <returns>the error response string</returns>
        public static string BuildErrorResponse(string tag, string error, string format)
        {
            string errorBuilder = error;
            try
            {
                // Formats other than "json" and "xml", such as "soap", return the error text
                // unchanged. The comparison is case-sensitive.
                if (string.Equals(format, "json"))
                {
                    errorBuilder = string.Concat("{\"Result\":{\"", tag, "\":\"", error, "\"}}");
                }
                else if (string.Equals(format, "xml"))
                {
                    errorBuilder = string.Concat("<Result><", tag, ">", error, "</", tag, "></Result>");
                }
            }
            catch { }
            return errorBuilder;
        }
        #endregion

        #region IsIpInList

        /// <summary>
        /// checks if the specified origin ip (param origin) is allowed inside the ip range defined in the parameter ips
        /// </summary>
        /// <param name="ips">list of valid ips, running from host ips to network ips (separated by ; or ,)</param>
        /// <param name="userIP">The sender machine ip address to validate against allowed ips</param>
        /// <returns>boolean value indicating if the sender machine is allowed to call server process</returns>
        public static bool IsIpInList(string ips, string userIP)
        {
            string[] arrHosts = null;
            string hiLit;
            char[] chrsSep = [';', ','];
            // Empty entries, for example from ";;", are dropped.
            arrHosts = ips.Split(chrsSep, StringSplitOptions.RemoveEmptyEntries);

            for (int nHost = 0; nHost < arrHosts.Length; nHost++)
            {
                hiLit = arrHosts[nHost];

                // check if the IP is in network, otherwise check for a host address
                if (hiLit.Contains("/") && IpIsInRange(hiLit, userIP) || string.Compare(hiLit, userIP, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region IpIsInRange

        /// <summary>
        /// Ips if in range.
        /// </summary>
        /// <param name="subnet">The subnet.</param>
        /// <param name="ip">The ip.</param>
        /// <returns></returns>
        public static bool IpIsInRange(string subnet, string ip)
        {
            int shiftBits = 0;
            bool result = false;
            try
            {
                string[] arrSubnet = subnet.Split('/', StringSplitOptions.None);
                // borrowed is the number of host bits: /24 gives 8.
                int borrowed = shiftBits = 32 - int.Parse(arrSubnet[1]);
                // A /0 prefix matches every address. It is handled apart because C# masks an int
                // shift count to 0–31, so a shift by 32 would clear nothing.
                if ((borrowed) == 32)
                {
                    result = true;
                }
                else
                {
                    int ipaddr = BitConverter.ToInt32(IPAddress.Parse(arrSubnet[0]).GetAddressBytes().Reverse().ToArray(), 0) >> borrowed << borrowed;
                    int uip = BitConverter.ToInt32(IPAddress.Parse(ip).GetAddressBytes().Reverse().ToArray(), 0) >> borrowed << borrowed;
                    result = ((ipaddr) == (uip));
                }
            }
            catch
            {
                // A missing prefix, a non-numeric prefix or an unparsable address all return
                // false.
                return false;
            }
            return result;
        }
        #endregion

        #region GetEnumDescription
        /// <summary>
        /// Gets the enum description.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static string GetEnumDescription(Enum value)
        {
            // The first DescriptionAttribute on the enum field is returned; without one, the
            // member name is used.
            DescriptionAttribute[] attributes = value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];

            if ((attributes != null) && (attributes.Any()))
            {
                return attributes.First().Description;
            }

            return value.ToString();
        }
        #endregion

        #region IsEmailAddress

        /// <summary>
        /// Determines whether [is email address] [the specified email].
        /// </summary>
        /// <param name="email">The email.</param>
        /// <returns>
        ///   <c>true</c> if [is email address] [the specified email]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsEmailAddress(string email)
        {
            return !string.IsNullOrEmpty(email) && Regex.IsMatch(email, @"\A(?:" + EmailRegex + @")\z");
        }

        #endregion

        #region ConvertQueryStringToNvc

        /// <summary>
        /// Convert a QueryString to a NameValueCollection Object.
        /// </summary>
        /// <param name="query">Entire query string, with or without the leading "?"</param>
        /// <returns>NameValueCollection object</returns>
        public static NameValueCollection ConvertQueryStringToNvc(string query)
        {
            if ((string.IsNullOrEmpty(query)) == false)
            {
                // Leading '?' and '&' are stripped before parsing. The values come back
                // URL-decoded.
                return HttpUtility.ParseQueryString(query.TrimStart(new char[] { '&', '?' }));
            }

            return new NameValueCollection();
        }

        #endregion

        #region ConvertBytesToReadableFormat
        /// <summary>
        /// Get bytes in readible format
        /// </summary>
        /// <param name="bytes">bytes value</param>
        /// <returns>readible value</returns>
        public static string ConvertBytesToReadableFormat(Int64 bytes)
        {
            try
            {
                string[] lily = { "Bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB" };
                string longLine;
                int lili;
                // Zero returns "0" with no unit.
                if (bytes == 0)
                {
                    longLine = "0";
                }
                else
                {
                    // The unit index is floor(log2(bytes) / 10). For 1536, log2 is about 10.58,
                    // giving index 1 and 1536 / 1024 = 1.5 KB.
                    lili = (int)Math.Floor(Math.Log(bytes, 2d) / 10d);
                    double value = bytes / Math.Pow(1024d, lili);
                    // The result is rounded to three decimals.
                    value = Math.Round(value, 3);
                    longLine = string.Concat(value.ToString(), " ", lily[lili]);
                }
                return longLine;
            }
            catch { return "0.00 Bytes"; }
        }
        #endregion

        #region TrimAll
        /// <summary>
        /// Trim
        /// </summary>
        /// <param name="val">value</param>
        /// <returns></returns>
        public static string TrimAll(string val)
        {
            if (false == string.IsNullOrEmpty(val))
                val = val.Trim().TrimEnd(new char[] { '\r', '\n' });
            return val;
        }
        #endregion

        /// <summary>
        /// Null or empty entries and "anonymous" (any case) are dropped. Order and duplicates are
        /// kept, and a null list gives an empty list.
        /// </summary>
        public static List<string> ProcessEmailRecipients(List<string> recipients)
        {
            List<string> list = new List<string>();

            if (object.ReferenceEquals(recipients, null) == false)
            {
                foreach (string email in recipients)
                {
                    if (string.IsNullOrEmpty(email) == false)
                    {
                        if (string.Compare(email, "anonymous", true) != 0)
                        {
                            list.Add(email);
                        }
                    }
                }
            }

            return list;
        }

        public static string EscapeSingleQuotes(string input)
        {
            if (string.IsNullOrEmpty(input) == false)
            {
                // Every quote is doubled, so "it's" becomes "it''s".
                return input.Replace("'", "''");
            }
            return input;
        }

        #region SplitEmailRecipients

        /// <summary>
        /// Splits the email recipients.
        /// </summary>
        /// <param name="recipients">Una lista de correos separados con ";" o "," o vbCrLf.</param>
        /// <returns></returns>
        public static string[] SplitEmailRecipients(string recipients)
        {
            if (string.IsNullOrWhiteSpace(recipients) == true)
                return new string[0];

            // Commas are turned into semicolons so only one list separator remains.
            recipients = Regex.Replace(recipients, ",", ";");

            List<string> list = new List<string>();
            string regex = @"([^<>;,\s]*)[,;\n\r]?";

            MatchCollection matchCollection = Regex.Matches(recipients, regex);

            ParserOptions parser = ParserOptions.Default.Clone();
            // An address without a domain fails to parse and is dropped.
            parser.AllowAddressesWithoutDomain = false;

            foreach (Match match in matchCollection)
            {
                string eml = match.Groups[1].Value.Trim();
                if (string.IsNullOrEmpty(eml) == false)
                {
                    // Tokens that start with "mailto:" are skipped, not stripped.
                    if (eml.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase) == false)
                    {
                        try
                        {
                            // Anything that fails to parse is dropped without notice.
                            MailboxAddress mb = MailboxAddress.Parse(parser, eml);
                            list.Add(mb.ToString());
                        }
                        catch { }
                    }
                }
            }
            // Duplicates are removed ignoring case, and the first spelling is kept.
            return list.Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
        }
        #endregion

        #region IsNullByteString

        /// <summary>
        /// Determines whether [is null byte string] [the specified value].
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        ///   <c>true</c> if [is null byte string] [the specified value]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsNullByteString(string value)
        {
            // Null or empty returns false.
            if (string.IsNullOrEmpty(value))
                return false;
            string val = value;
            for (int i = 0; i < val.Length; i++)
            {
                if (val[i] != '\0')
                    return false;
            }
            // True only when every character is '\0'.
            return true;
        }

        #endregion
    }
}
