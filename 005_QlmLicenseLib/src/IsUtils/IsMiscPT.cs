/*
 * Static helpers for a licence web application: masking secrets in connection strings, editing
 * web.config or app.config files, detecting the Windows edition and installed database providers,
 * converting strings, bytes and gzip data, reading HTTP request details, matching client IPs
 * against allow lists, and cleaning email recipient lists. The class keeps no state beyond
 * constants, so the methods can be called in any order. A few of them call each other:
 * UpdateConnectionString writes its entries through AddConnectionString, CompressData and
 * DecompressData copy through CopyTo, IsMsAccessACEProviderInstalled relies on RegistryKeyExists,
 * and IsIpInList hands CIDR entries to IpIsInRange. Config editors built on XmlDocument swallow
 * errors and report them, if at all, through a bool, while those built on ConfigurationManager
 * rethrow.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;

namespace IsUtils
{
    /// <summary>
    /// All members are static, and its only fields are constants, so no call depends on an earlier
    /// one.
    /// </summary>
    public class IsMiscPT
    {
        /// <summary>
        /// Passed to IsOS to ask whether the running Windows is a server edition; only
        /// IsWindows2012 uses it.
        /// </summary>
        private const int OS_ANYSERVER = 29;
        private const string ClassName = "IsMiscPT";
        /// <summary>
        /// The pattern is unanchored, and IsEmailAddress wraps it in \A and \z. The local part is
        /// runs of the listed characters joined by single dots. After the @ come one or more
        /// labels, each ending in a dot, then a final label that starts and ends with a letter or
        /// digit.
        /// </summary>
        private const string EMAIL_REGEX = "[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[A-Za-z0-9](?:[A-Za-z0-9-]*[A-Za-z0-9])?\\.)+[A-Za-z0-9](?:[A-Z-a-z0-9-]*[A-Za-z0-9])?";

        /// <summary>
        /// Bound to shlwapi by ordinal rather than by name; SetLastError lets
        /// Marshal.GetLastWin32Error read the error code after a call.
        /// </summary>
        [DllImport("shlwapi.dll", EntryPoint = "#437", SetLastError = true)]
        private static extern bool IsOS(int os);

        /// <summary>
        /// Indicates whether nVal1 matches with nVal2
        /// </summary>
        /// <param name="nVal1"> Variable that contain one or more flags (enum val) </param>
        /// <param name="nVal2"> Flag that is included in nVal1 or could be nVal1 </param>
        public static bool IsTrue(int nVal1, int nVal2)
        {
            // True when the AND of the two equals either argument, meaning one set of bits lies
            // inside the other. Example: 6 and 2 give 2, which equals nVal2, so true; 5 and 2 give
            // 0, so false. A zero argument always gives true, because 0 AND x is 0.
            if ((nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2)
                return true;
            return false;
        }
        /// <summary>
        /// Check if 2 flags are equal
        /// 2 flags (int) are equal if:
        /// - both of them are zero
        /// - or one of them is superset of another one ( union )
        /// - or they are equal
        /// </summary>
        public static bool CompareFlag(int n1, int n2)
        {
            // Unlike IsTrue, zero matches only zero: CompareFlag(0, 4) is false while IsTrue(0, 4)
            // is true.
            if (n1 == 0 || n2 == 0)
                return n1 == n2;
            if ((n1 & n2) == n2 || (n1 & n2) == n1)
                return true;
            return false;
        }

        /// <summary>
        /// Hide password from connection string for security
        /// i.e: "Data Source=server;Initial Catalog=db;User ID=user;Password=x" => "Data Source=server;Initial Catalog=db;User ID=user;Password=*"
        /// </summary>
        /// <param name="connectionString"></param>
        public static string HideConnectionStringPassword(string connectionString)
        {
            // Only the first "Password=" is found, and the search is case sensitive, so
            // "password=" stays visible.
            int s1 = connectionString.IndexOf("Password=");
            int s2 = 0;
            int s3 = 0;

            // When the key is missing, s2 and s3 stay 0, the masking loop never runs, and an
            // unchanged copy is returned.
            if (s1 != -1)
            {
                // position of the password start
                s2 = s1 + "Password=".Length;

                // position of the post password ";" char
                int post = connectionString.IndexOf(';', s1);
                // The value ends at the first ';' after the key, or at the end of the string.
                // Example: for "Server=s;Password=abc;X=1", s1=9, s2=18 and post=21, so s3=3 and
                // the result is "Server=s;Password=***;X=1".
                if (post != -1)
                    s3 = post - s2;
                else
                    s3 = connectionString.Length - s2;
            }

            // build the return string
            var buf = new StringBuilder(connectionString);
            // Each value character becomes one '*', so the output has the same length as the
            // input.
            for (var i = s2; i < s2 + s3; i++)
                buf[i] = '*';

            return buf.ToString();
        }

        /// <summary>
        /// Hide user, password and server from connection string for security
        /// Data Source=server;Initial Catalog=db;User ID=user;Password=x 
        /// =>  Data Source=*;Initial Catalog=db;User ID=*;Password=*
        /// </summary>
        /// <param name="connectionString"></param>
        public static string HideConnectionStringInfo(string connectionString)
        {
            // Null, empty or whitespace input is returned as is.
            if (String.IsNullOrWhiteSpace(connectionString))
                return connectionString;

            // Each key is masked only at its first case-insensitive occurrence. The key text stays
            // and only its value turns into stars.
            string[] l_Properties = new string[] { "User ID=", "Password=", "Data Source=", "Server=" };
            StringBuilder connectionStringPlaceholders = new StringBuilder(connectionString);

            for (int i = 0; i < l_Properties.Length; ++i)
            {
                string l_cont = l_Properties[i];

                // The search runs on the partly masked text, so a key that appeared inside a value
                // already masked is no longer found.
                int s1 = connectionStringPlaceholders.ToString().IndexOf(l_cont, StringComparison.OrdinalIgnoreCase);
                int s2 = 0;
                int s3 = 0;

                if (s1 != -1)
                {
                    // position of the char start
                    s2 = s1 + l_cont.Length;

                    // position of the post char ";" char
                    int post = connectionString.IndexOf(';', s1);
                    // The ';' is looked up in the original string. That works because masking
                    // keeps the length and never replaces a ';', so positions match in both
                    // strings.
                    if (post != -1)
                        s3 = post - s2;
                    else
                        s3 = connectionString.Length - s2;

                    // build the return string
                    for (var j = s2; j < s2 + s3; j++)
                        connectionStringPlaceholders[j] = '*';
                }
            }

            // Example: "Data Source=srv;User ID=u;Password=p" becomes "Data Source=***;User
            // ID=*;Password=*".
            return connectionStringPlaceholders.ToString();
        }

        /// <summary>
        /// Add Connection String to config
        /// </summary>
        /// <param name="config">Config file</param>
        public static void AddConnectionString(System.Configuration.Configuration config, string name,
                                        string connectionString, string providerName)
        {
            // Any exception is swallowed, so the caller cannot tell whether the entry was stored.
            try
            {
                ConnectionStringSettings settings =
                    new ConnectionStringSettings(name, connectionString, providerName);

                // Removing first lets Add replace an entry of the same name. The change lives only
                // in the Configuration object until the caller saves it.
                config.ConnectionStrings.ConnectionStrings.Remove(name);
                config.ConnectionStrings.ConnectionStrings.Add(settings);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Update WebService Settings in web.config file
        /// </summary>
        /// <param name="properties"> 
        ///  properties to update                          
        /// </param>
        public static bool UpdateWebServiceSettings(string configFile, Dictionary<string, string> properties)
        {
            // Set to true only after Save succeeds.
            bool modified = false;
            try
            {
                // A missing or unreadable file throws on this first read, and the catch turns that
                // into false.
                File.ReadAllText(configFile, AppEnv.DefaultCodePageEncoding);
                var doc = new XmlDocument();

                doc.Load(configFile);
                // Only setting elements under applicationSettings whose name attribute equals a
                // dictionary key are changed, and only their first value child. One matching key is
                // enough per element.
                foreach (XmlNode node in doc.SelectNodes("//applicationSettings//setting"))
                {
                    // Node attributes
                    string nameAttr = node.GetAttributeValue("name", string.Empty);

                    foreach (var item in properties)
                    {
                        if (nameAttr == item.Key)
                        {
                            // SelectSingleNode returns null for a setting with no value child. The
                            // exception that follows abandons the whole update, leaves the file
                            // unsaved and returns false.
                            node.SelectSingleNode("value").InnerText = item.Value;
                            break;
                        }
                    }
                }

                // The file is saved even when no key matched, so true means the file was written,
                // not that a setting changed.
                doc.Save(configFile);
                modified = true;
            }
            catch
            {
            }

            return modified;
        }

        /// <summary>
        /// Each dictionary key updates the value attribute of the first appSettings add element
        /// with that key, or appends a new add element when none has it. Returns true only after
        /// the file is saved, and false on any error.
        /// </summary>
        public static bool UpdateWebAppSettings(string configFile, Dictionary<string, string> properties)
        {
            var modified = false;
            try
            {
                File.ReadAllText(configFile, AppEnv.DefaultCodePageEncoding);

                var doc = new XmlDocument();
                XmlNodeList nodes;
                XmlNode node;

                doc.Load(configFile);
                nodes = doc.SelectNodes("//appSettings/add");

                foreach (var val in properties)
                {
                    // Check if Setting exist or not
                    var found = false;
                    foreach (XmlNode item in nodes)
                    {
                        // Keys are compared exactly and case sensitively.
                        if (item.GetAttributeValue("key", string.Empty) != val.Key) continue;

                        // Update Setting ( i.e id = "ARM" )
                        item.SetAttributeValue("value", val.Value);
                        found = true;
                        break;
                    }

                    if (!found)
                    {
                        // New entries go under the first appSettings element found below
                        // configuration.
                        var parent = doc.SelectSingleNode("configuration//appSettings");

                        // Add new Setting( i.e id = "ARM" ) 
                        node = doc.AddChildNode(parent, "add");
                        doc.AddAttribute(node, "key", val.Key);
                        doc.AddAttribute(node, "value", val.Value);
                    }
                }

                doc.Save(configFile);
                modified = true;
            }
            catch
            {
            }

            return modified;
        }

        /// <summary>
        /// Combines the shlwapi server-edition check with the version from Environment.OSVersion.
        /// </summary>
        public static bool IsWindows2012()
        {
            var ret = false;
            try
            {
                var os = System.Environment.OSVersion;
                // This returns true only for a server OS with version 6.2 or 6.3. Any exception
                // leaves it false.
                if (IsOS(OS_ANYSERVER) && (os.Version.Major == 6) && (os.Version.Minor == 2 || os.Version.Minor == 3))
                    ret = true;
            }
            catch
            {
            }

            return ret;
        }

        /// <summary>
        /// Looks only in HKLM\SOFTWARE\WOW6432Node, trying two spellings of that node, and opens
        /// the key read-only. Returns false without looking when OS.IsWin64 reports false. The
        /// using blocks close each opened key.
        /// </summary>
        private static bool RegistryKeyExists(string key)
        {
            if (!OS.IsWin64())
            {
                return false;
            }

            string subkey = @"SOFTWARE\WOW6432Node\" + key;
            using (var regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subkey, false))
            {
                if (regKey != null)
                    return true;
            }

            subkey = @"SOFTWARE\Wow6432Node\" + key;
            using (var regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subkey, false))
            {
                if (regKey != null)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Check if ACE Provider is installed
        /// </summary>
        public static bool IsMsAccessACEProviderInstalled()
        {
            // Providers are checked in this order, and the first one found ends the search.
            if (RegistryKeyExists(@"Classes\Microsoft.ACE.OLEDB.12.0") ||
                RegistryKeyExists(@"Classes\Microsoft.ACE.OLEDB.16.0") ||
                RegistryKeyExists(@"Classes\Microsoft.Jet.OLEDB.4.0"))
                return true;

            return false;
        }

        /// <summary>
        /// Helper function that will check wether the web.config contains the connection string
        /// </summary>
        /// <param name="webConfig"> web.config full path</param>
        public static bool ConnectionStringsExist(string webConfig)
        {
            // True only when the file loads and its first connectionStrings element has at least
            // one child node. An XML comment counts as a child too.
            var success = false;
            try
            {
                // Get web.config file name
                var doc = new XmlDocument();
                doc.Load(webConfig);

                // Get connection strings
                var csNode = doc.SelectSingleNode("//connectionStrings");
                if (csNode == null)
                {
                    return false;
                }

                // sever => data connections
                // add   => each data connection
                // LocalSqlServer = default connection for membership
                if (csNode.ChildNodes.Count > 0)
                    success = true;
            }
            catch (Exception)
            {
            }

            return success;
        }

        /// <summary>
        /// Update Connection String in web/app.config file
        /// </summary>
        public static void UpdateConnectionString(string webConfig, DbType dbType, string dbServer, string dbName,
                                           string dbUser, string dbPwd, List<string> connectionStrings,
                                           bool includeProvider, bool clearConnectionStrings)
        {
            try
            {
                // A missing file returns silently and changes nothing.
                if (!FileUtils.ExistsFile(webConfig))
                    return;

                // All three mapped names point at the same file, so with
                // ConfigurationUserLevel.None that file is both read and saved.
                var fileMap = new ExeConfigurationFileMap();
                fileMap.ExeConfigFilename = webConfig;
                fileMap.LocalUserConfigFilename = webConfig;
                fileMap.RoamingUserConfigFilename = webConfig;

                // To open configuration of the web.config
                var conf = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);

                // Remove Connection String since they exist
                if (clearConnectionStrings)
                    conf.ConnectionStrings.ConnectionStrings.Clear();

                // DbType.Upgrade matches neither branch, so only the optional clear is applied and
                // then saved.
                if (dbType == DbType.MsAccess)
                {
                    foreach (var name in connectionStrings)
                    {
                        var provider = string.Empty;
                        // The provider text is chosen by OS.IsWin64 alone.
                        if (OS.IsWin64())
                            provider = " Provider=Microsoft.ACE.OLEDB.12.0;";
                        else
                            provider = " Provider=Microsoft.Jet.OLEDB.4.0;";
                        // Every name in the list gets the same connection string.
                        // AddConnectionString replaces any entry already using that name, and
                        // Constant.APPLICATION_NAME is stored as the provider name.
                        AddConnectionString(
                            conf,
                            name,
                            string.Format("Data Source={0}{1};User ID={2};Password={3};",
                                        provider, dbServer, dbUser, dbPwd),
                            Constant.APPLICATION_NAME);
                    }

                    // AspNetSqlProvider => membership 
                    AddConnectionString(
                        conf,
                        Constant.CONFIG_CS_MEMBERSHIP,
                        "Data Source=" + string.Empty,
                        Constant.APPLICATION_NAME);
                }
                else if (dbType == DbType.SqlServer)
                {
                    foreach (var name in connectionStrings)
                    {
                        if (includeProvider)
                        {
                            AddConnectionString(
                                conf,
                                name,
                                string.Format(
                                    "Data Source={0};Initial Catalog={1};Persist Security Info=True;User ID={2};Password={3}",
                                    dbServer, dbName, dbUser, dbPwd),
                                Constant.APPLICATION_NAME);
                        }
                        else
                        {
                            AddConnectionString(
                                conf,
                                name,
                                string.Format(
                                    "Data Source={0};Initial Catalog={1};Persist Security Info=True;User ID={2};Password={3}",
                                    dbServer, dbName, dbUser, dbPwd),
                                Constant.APPLICATION_NAME);
                        }
                    }

                    // The membership entry reuses the same server, catalog and credentials.
                    AddConnectionString(
                        conf,
                        Constant.CONFIG_CS_MEMBERSHIP,
                        string.Format(
                            "Data Source={0};Initial Catalog={1};Persist Security Info=True;User ID={2};Password={3}",
                            dbServer, dbName, dbUser, dbPwd),
                        Constant.APPLICATION_NAME);
                }

                // save configuration
                conf.Save(ConfigurationSaveMode.Modified);
            }
            catch (Exception ex)
            {
                // Errors reach the caller here, unlike the XmlDocument-based editors above.
                throw ex;
            }
        }

        /// <summary>
        /// Update  Config Settings inside the Web / App Config
        /// </summary>
        /// <param name="clientSectionName">Section Name</param>
        /// <param name="properties">
        /// Key = Setting name, Value = Setting Value
        /// </param>
        public static void UpdateConfigSettings(
                    string webConfig, string clientSectionName, Dictionary<string, string> properties)
        {
            try
            {
                if (!FileUtils.ExistsFile(webConfig))
                    return;

                var fileMap = new ExeConfigurationFileMap();
                fileMap.ExeConfigFilename = webConfig;
                fileMap.LocalUserConfigFilename = webConfig;
                fileMap.RoamingUserConfigFilename = webConfig;

                // To open configuration of the web.config
                var webConfigFile = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);

                // get the main section
                var featureSettingSection = (ClientSettingsSection)webConfigFile.GetSection(clientSectionName);
                // A section that is not a ClientSettingsSection throws an InvalidCastException on
                // the cast. A null section or null properties skips the updates, but the file is
                // still saved.
                if (properties != null && featureSettingSection != null)
                {
                    foreach (var conf in properties)
                    {
                        featureSettingSection.UpdateConfigSettings(conf.Key, conf.Value);
                    }
                }

                // Modified mode writes only the items that changed.
                webConfigFile.Save(ConfigurationSaveMode.Modified);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        ///		Change compilation debug to false
        /// </summary>
        public static void UpdateCompilerVersion(string webConfigFile)
        {
            try
            {
                var xml = new XmlDocument();
                XmlNodeList nodes;

                xml.Load(webConfigFile);

                // Get main node info locate at <compilation>
                nodes = xml.SelectNodes("//compilation");
                // Every compilation element that has a debug attribute gets
                // Constant.CONFIG_VALUE_FALSE; elements without one are skipped. Any error is
                // swallowed and the file stays unsaved.
                if (nodes != null)
                {
                    foreach (XmlNode cv in nodes)
                    {
                        var attr = cv.Attributes["debug"];
                        if (attr == null)
                        {
                            continue;
                        }
                        attr.Value = Constant.CONFIG_VALUE_FALSE;
                    }
                }

                xml.Save(webConfigFile);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Changes only the in-memory section, so the caller must save its Configuration
        /// afterwards. A null section does nothing.
        /// </summary>
        public static void SaveUserSettingDefault(
                    ClientSettingsSection clientSection,
                    string settingName,
                    object settingValue)
        {
            if (clientSection == null )
                return;

            SettingElement userSetting = null;
            foreach (SettingElement setting in clientSection.Settings)
            {
                // Names are compared exactly and case sensitively, and the first match is used.
                if (setting.Name == settingName)
                {
                    userSetting = setting;
                    break;
                }
            }

            if (userSetting == null)
            {
                // A new setting gets a value element named Constant.VALUE_XML that holds
                // settingValue.ToString(). A null settingValue throws there.
                userSetting = new SettingElement(settingName, SettingsSerializeAs.String);

                XmlDocument doc = new XmlDocument();

                userSetting.Value.ValueXml = doc.CreateElement(Constant.VALUE_XML);
                userSetting.Value.ValueXml.InnerText = settingValue.ToString();

                userSetting.SerializeAs = SettingsSerializeAs.String;

                // añadimos a la coleccion de settings
                clientSection.Settings.Add(userSetting);

                return;
            }

            // update existing
            clientSection.Settings.Remove(userSetting);
            // The element is taken out of the collection before its text changes and added back
            // afterwards.
            userSetting.Value.ValueXml.InnerText = settingValue.ToString();
            clientSection.Settings.Add(userSetting);
        }

        /// <summary>
        /// Get the value of a setting from the [section] section of a web/app config file,
        /// or the default value when the setting does not exist
        /// </summary>
        public static string ConfigGetValueFromSettings(
            ClientSettingsSection section,
            string setting,
            string defaultValue)
        {
            try
            {
                // A null section or any other error returns the default. A setting with empty text
                // returns empty text, not the default.
                if (section.Settings.Get(setting) != null)
                {
                    return section.Settings.Get(setting).Value.ValueXml.InnerText;
                }
            }
            catch
            {
            }

            return defaultValue;
        }

        /// <summary>
        /// Replaces all occurrences
        /// </summary>
        public static string ReplaceString(string s, string oldValue, string newValue, StringComparison comparisonType)
        {
            int lookForFrom, oldIndex;
            StringBuilder builder;

            if (s == null)
                return null;
            // An empty oldValue would match at every position without advancing lookForFrom, so
            // the loop would never end. It returns early instead.
            if (string.IsNullOrEmpty(oldValue))
                return s;

            int oldValueLength = oldValue.Length;
            lookForFrom = 0;
            builder = new StringBuilder();

            // Matches are found left to right and never overlap. Example: "aXbxc" with "x" to "-"
            // under OrdinalIgnoreCase appends "a-", then "b-", then the tail "c", giving "a-b-c".
            while ((oldIndex = s.IndexOf(oldValue, lookForFrom, comparisonType)) >= 0)
            {
                builder.Append(s, lookForFrom, oldIndex - lookForFrom);
                builder.Append(newValue);
                lookForFrom = oldIndex + oldValueLength;
            }
            builder.Append(s, lookForFrom, s.Length - lookForFrom);

            return builder.ToString();
        }

        /// <summary>
        /// String to ByteArray
        /// </summary>
        public static byte[] GetBytes(string str)
        {
            // Copies the raw UTF-16 code units, two bytes per char in machine byte order, with no
            // text encoding; "AB" gives 4 bytes.
            byte[] bytes = new byte[str.Length * sizeof(char)];
            Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// ByteArray to String
        /// </summary>
        public static string GetString(byte[] bytes)
        {
            // Reverses GetBytes. An odd byte count makes the copy larger than the char array, so
            // BlockCopy throws.
            char[] chars = new char[bytes.Length / sizeof(char)];
            Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }

        /// <summary>
        /// Read All from GZipStream
        /// </summary>
        public static int ReadAllBytesFromStream(GZipStream stream, ref byte[] buffer)
        {
            // The buffer must already hold at least 100 bytes, because each Read asks for 100
            // bytes at the current offset. Example: with capacity 256, two reads of 100 bring
            // offset to 200, and since 300 >= 256 the buffer doubles to 512. The buffer usually
            // ends larger than the data, so the returned count is the real length.
            int totalCount = 0, offset = 0;
            int capacity = buffer.GetLength(0);

            int num;
            while ((num = stream.Read(buffer, offset, 100)) != 0)
            {
                offset += num;
                if (offset + 100 >= capacity)
                {
                    capacity = capacity * 2;
                    Array.Resize<byte>(ref buffer, capacity);
                }
                totalCount += num;
            }

            return totalCount;
        }

        /// <summary>
        /// Copies in 4096-byte chunks from the current positions until Read returns 0. Neither
        /// stream is flushed, rewound or closed.
        /// </summary>
        public static void CopyTo(Stream src, Stream dest)
        {
            byte[] bytes = new byte[4096];

            int cnt;
            while ((cnt = src.Read(bytes, 0, bytes.Length)) != 0)
            {
                dest.Write(bytes, 0, cnt);
            }
        }

        /// <summary>
        /// Compress Data by using Gzipstream.Compress
        /// </summary>
        public static byte[] CompressData(string str)
        {
            // Uses AppEnv.DefaultCodePageEncoding, which DecompressData must match for the text to
            // come back unchanged.
            using (var ms = new MemoryStream(AppEnv.DefaultCodePageEncoding.GetBytes(str)))
            using (var msCompress = new MemoryStream())
            {
                // Gzipstream.Compress
                using (var zipStream = new GZipStream(msCompress, CompressionMode.Compress))
                    CopyTo(ms, zipStream);

                // The GZipStream is disposed before ToArray so its final block and footer are
                // written. ToArray still works on the MemoryStream that GZipStream closed.
                return msCompress.ToArray();
            }
        }

        /// <summary>
        /// Decompress Data by Gzipstream.Decompress
        /// </summary>
        public static string DecompressData(byte[] bytes)
        {
            using (var msBytes = new MemoryStream(bytes))
            using (var msCompress = new MemoryStream())
            {
                // Gzipstream.Decompress
                using (var zipStream = new GZipStream(msBytes, CompressionMode.Decompress))
                    CopyTo(zipStream, msCompress);

                // Bytes that are not valid gzip data throw while CopyTo reads them.
                return AppEnv.DefaultCodePageEncoding.GetString(msCompress.ToArray());
            }
        }

        /// <summary>
        /// Returns the authenticated user name, or the remote IP when there is no name, or an empty
        /// string. Never returns null.
        /// </summary>
        public static string CallingUser(HttpContext context)
        {
            var ret = string.Empty;
            if (context != null)
            {
                var user = context.User;
                ret = (user?.Identity?.Name) ?? string.Empty;
                if (string.IsNullOrEmpty(ret))
                {
                    var addr = context.Connection;
                    ret = addr != null ? addr.RemoteIpAddress?.ToString() : null;
                    ret = ret ?? string.Empty;
                }
            }

            return ret;
        }

        /// <summary>
        /// Remove Duplicates From Csv
        /// </summary>
        public static string RemoveDuplicatesFromCsv(string csv, char[] separators, char sep)
        {
            // Splits on any of the separators and drops exact duplicates, comparing case
            // sensitively and without trimming, then joins with sep. Example: "a,b,,a" with ','
            // gives "a,b,". Empty entries also take part in the duplicate check.
            try
            {
                var seps = sep.ToString();
                var words = 
                    csv.Split(separators)
                    .ToList().Distinct().ToList().Select(a => a.ToString()).ToArray();

                csv = string.Join(seps, words);
            }
            catch
            {
                // ignored
            }

            // On any error, such as a null csv, the input is returned unchanged.
            return csv;
        }

        public static string AppendString(string source, string toAppend, string separator)
        {
            // The separator is added only when source has text; ("a","b",";") gives "a;b" and
            // ("","b",";") gives "b".
            return string.IsNullOrEmpty(source)
                       ? toAppend
                       : string.Format("{0}{1}{2}", source, separator, toAppend);
        }

        public static string GetHeaderValue(HttpContext context, string headerName)
        {
            try
            {
                // A missing header yields empty StringValues, which becomes an empty string. A
                // null context ends up in the catch.
                return context.Request.Headers[headerName].ToString();
            }
            catch
            {
                // ignored
            }

            return string.Empty;
        }

        /// <summary>
        /// The values are separate bits, but UpdateConnectionString compares with ==, so a combined
        /// value matches no branch there.
        /// </summary>
        public enum DbType
        {
            MsAccess = 1,
            SqlServer = 2,
            Upgrade = 4
        }
        
        public static string GetArgs(HttpContext context)
        {
            var args = string.Empty;
            var req = context.Request;
            var qs = req.QueryString;
            // QueryString.Value keeps the leading '?'; ConvertQueryStringToNvc strips it.
            args = qs.Value;

            return args;
        }

        public static string BuildErrorResponse(string tag, string error, string format)
        {
            var ret = error;
            try
            {
                // The format check is case sensitive, and any other format returns the error text
                // as is.
                if (format == "xml")
                {
                    // Example: tag "Act" and error "a<b" give
                    // "<Act_Response><error>a&lt;b</error></Act_Response>".
                    ret = string.Format("<{0}_Response><error>{1}</error></{0}_Response>", tag, System.Security.SecurityElement.Escape(error));
                }
                else if (format == "json")
                {
                    // The doubled braces are literal braces in string.Format. Tag "Act" gives {
                    // "Act_Response": { "error": "..." }}, with the error JSON-escaped.
                    ret = string.Format("{{ \"{0}_Response\": {{ \"error\": \"{1}\" }}}}", tag, HttpUtility.JavaScriptStringEncode(error));
                }
            }
            catch 
            {
            }
            return ret;
        }

        /// <summary>
        /// Check if this IP is in the list
        /// Format = IP1;IP2;...IPn where IPx is either an IP address or an IP address range.
        /// </summary>
        public static bool IsIpInList(string ips, string userIP)
        {
            var words = (ips.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries));
            foreach (var ip in words)
            {
                // Entries containing '/' go to IpIsInRange; every other entry must equal userIP as
                // text, ignoring case.
                if ((ip.Contains("/") && IpIsInRange(ip, userIP)) ||
                    (string.Compare(ip, userIP, true) == 0))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Check if IP is in the specified range
        /// </summary>
        public static bool IpIsInRange(string subnet, string ip)
        {
            var isInRange = false;

            try
            {
                var parts = subnet.Split('/');
                // bits is the count of host bits; a /24 prefix gives 8.
                var bits = 32 - Convert.ToInt32(parts[1]);

                // C# uses only the low five bits of an int shift count, so shifting by 32 would
                // shift by 0. The /0 case is therefore handled here and matches every address.
                if (bits == 32)
                {
                    isInRange = true;
                }
                else
                {
                    // GetAddressBytes is in network order, so reversing puts the first octet in
                    // the top byte when BitConverter reads little-endian.
                    var subnetAddress = BitConverter.ToInt32(IPAddress.Parse(parts[0]).GetAddressBytes().Reverse().ToArray(), 0);
                    var ipAddress = BitConverter.ToInt32(IPAddress.Parse(ip).GetAddressBytes().Reverse().ToArray(), 0);

                    isInRange = (subnetAddress >> bits << bits) == (ipAddress >> bits << bits);
                }
            }
            catch
            {
                // A malformed subnet, prefix or address returns false.
                return false;
            }
            return isInRange;
        }

        /// <summary>
        /// Get Enum description
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            // Returns the first DescriptionAttribute text on the enum member, or the member name
            // when it has none.
            System.ComponentModel.DescriptionAttribute[] attributes = value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false) as System.ComponentModel.DescriptionAttribute[];

            if (attributes != null && attributes.Any())
            {
                return attributes.First().Description;
            }
            return value.ToString();
        }

        /// <summary>
        /// Check if this is a valid Email Address
        /// </summary>
        public static bool IsEmailAddress(string email)
        {
            // The match is anchored, so it is true only when the whole text fits the pattern.
            return (!string.IsNullOrEmpty(email) && Regex.IsMatch(email, "\\A(?:" + EMAIL_REGEX + ")\\z"));
        }

        public static NameValueCollection ConvertQueryStringToNvc(string query)
        {
            // Strips every leading '&' and '?' before parsing, and ParseQueryString URL-decodes
            // names and values. Never returns null.
            if (!string.IsNullOrEmpty(query))
            {
                return HttpUtility.ParseQueryString(
                            query.TrimStart(new[] { '&', '?' }));
            }

            return new NameValueCollection();
        }

        public static string ConvertBytesToReadableFormat(long bytes)
        {
            string result = string.Empty;
            try
            {
                var suf = new[] {"B", "KB", "MB", "GB", "TB", "PB", "EB", "ZB"};
                if (bytes == 0)
                {
                    result = "0" + suf[0];
                }
                else
                {
                    // Each unit is 2^10 times the last, so floor(log2 / 10) picks the unit.
                    // Example: 1536 bytes gives log2 ≈ 10.58 and place 1, then 1536/1024 = 1.5, so
                    // "1.5KB".
                    int place = (int)Math.Floor(Math.Log(bytes, 2) / 10);
                    double num = Math.Round(bytes / Math.Pow(1024, place), 3);
                    // The number is formatted in the current culture, so the decimal separator can
                    // vary.
                    result = num.ToString() + suf[place];
                }
            }
            catch
            {
                // The error result has a space, "0 B", unlike the "0B" returned for zero.
                return "0 B";
            }
            return result;
        }

        /// <summary>
        /// Trim blanks
        /// </summary>
        public static string TrimAll(string val)
        {
            if (!string.IsNullOrEmpty(val))
            {
                // RemoveWhiteSpaces runs first, then CR and LF are trimmed from both ends.
                val = (val.RemoveWhiteSpaces()).Trim(new[] { '\r', '\n' });
            }

            return val;
        }

        /// <summary>
        /// Process Email Recipients by removing "localhost" entries which are not valid emails
        /// </summary>
        public static List<string> ProcessEmailRecipients(List<string> recipients)
        {
            // Drops null, empty and case-insensitive "localhost" entries and keeps order and
            // duplicates. A null list gives an empty list.
            var processed = new List<string>();
            if (recipients != null)
            {
                foreach (var rcp in recipients)
                {
                    if (!string.IsNullOrEmpty(rcp))
                    {
                        if (String.Compare(rcp, "localhost", true) == 0)
                            continue;
                        processed.Add(rcp);
                    }
                }
            }

            return processed;
        }

        public static string EscapeSingleQuotes(string input)
        {
            // Puts a backslash before each quote: "it's" becomes "it\'s".
            if (!string.IsNullOrEmpty(input))
                return input.Replace("'", @"\'");
            return input;
        }

        public static string[] SplitEmailRecipients(string recipients)
        {
            if (string.IsNullOrWhiteSpace(recipients))
                return new string[] { };

            // '<' is turned into "&lt;" before matching, and the pattern accepts either form as
            // the opening bracket.
            recipients = recipients.Replace("<", "&lt;");

            // Group 5 is the address, which may start or end with '*'. Groups 3 and 6 catch the
            // angle brackets in raw or entity form, and group 8 the trailing comma.
            string pattern = @"((\*?[\w\-\._\+]*\*?)((<|&lt;)?)(\*?[\w\-\._\+]+@[\w\-\.]+\.[\w]+\*?)((>|&gt;)?)(,?))";

            List<string> emails = new List<string>();

            var recs = Regex.Matches(recipients, pattern);

            // The defaults are cloned so that changing the comma option does not touch the shared
            // MimeKit settings.
            var parserOptions = MimeKit.ParserOptions.Default.Clone();
            parserOptions.AllowUnquotedCommasInAddresses = false;
            foreach (Match match in recs)
            {
                string mailBox = match.Groups[5].Value.Trim();
                if (!string.IsNullOrEmpty(mailBox))
                {
                    if (!string.Equals(mailBox, "localhost", StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            // Addresses that MimeKit cannot parse are skipped silently.
                            var address = MimeKit.MailboxAddress.Parse(parserOptions, mailBox);
                            emails.Add(address.ToString());
                        }
                        catch
                        {
                        }
                    }
                }
            }

            // Duplicates are removed ignoring case.
            return emails.Distinct(System.StringComparer.OrdinalIgnoreCase).ToArray();         

        }

        /// <summary>
        /// Check if a string is a null byte string
        /// </summary>
        public static bool IsNullByteString(string value)
        {
            // True only for a non-empty string whose every char is '\0': "\0\0" is true, while ""
            // and "\0a" are false.
            var found = 0;
            if (string.IsNullOrEmpty(value))
                return false;
            var buf = value;
            while (found < buf.Length)
            {
                if (buf[found] != 0)
                    return false;
                ++found;
            }

            return true;
        }
    }
}
