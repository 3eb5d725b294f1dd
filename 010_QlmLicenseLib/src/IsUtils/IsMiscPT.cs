/*
 * Static helpers for a hosted web application's setup and request handling: they edit
 * configuration files, mask credentials in connection strings, probe the registry and OS version,
 * compress text, and parse addresses, query strings and recipient lists. Configuration edits come
 * in two styles. Some load the file as raw XML and save it back; others open it through the
 * configuration API, with every file-map slot pointed at the same file. UpdateConfigSettings
 * routes each property through SaveUserSettingDefault, and UpdateConnectionString relies on
 * AddConnectionString and, for Access, on the registry probe that picks an OLE DB provider.
 * IsIpInList hands subnet checks to IpIsInRange, and both email helpers share one address pattern.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using Microsoft.Win32;
using System.Configuration;
using System.Xml.Serialization;
using System.Web.Configuration;
using System.Xml;
using System.Security.Principal;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;
using System.Text.Json.Serialization;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Collections.Specialized;
using HtmlAgilityPack;
using MimeKit;

namespace IsUtils
{
    public class IsMiscPT
    {
        #region "Enums"

        /// <summary>
        /// The values are distinct bits, but UpdateConnectionString compares with ==, so a combined
        /// value such as SqlServer | Upgrade takes neither database branch.
        /// </summary>
        public enum DbType
        {
            MsAccess = 0x1,
            SqlServer = 0x2,
            Upgrade = 0x4
        }

        private enum ConfigMode
        {
            Level0 = 0,
            Level1 = 1,
            Level2 = 2,
            Level3 = 3,
            Level4 = 4,
            Level5 = 5,
            Level6 = 6,
            Level7 = 7
        }

        #endregion

        #region "Variables"

        [DllImport("shlwapi.dll", EntryPoint = "#437", SetLastError = true)]
        private static extern bool IsOS(int os);

        private const int RESULT_OK = 29;
        private const string sThis = "IsMiscPT";
        /// <summary>
        /// Shared address pattern: IsEmailAddress anchors it to the whole input, while
        /// SplitEmailRecipients searches for it anywhere inside a longer string.
        /// </summary>
        private const string sEmailPattern = @"[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[A-Za-z0-9](?:[A-Za-z0-9-]*[A-Za-z0-9])?\.)+[A-Za-z0-9](?:[A-Z-a-z0-9-]*[A-Za-z0-9])?";

        #endregion

        #region "Functions / Methods"



        public IsMiscPT() { }



        /// <summary>
        /// True when the set bits of one argument are all contained in the other. Because 0 &amp; x
        /// is 0, a zero argument always counts as contained, so IsTrue(0, 5) is true; CompareFlag
        /// differs from this only in the zero case.
        /// </summary>
        public static bool IsTrue(int nVal1, int nVal2)
        {
            if (((nVal1 & nVal2) == nVal1) || ((nVal1 & nVal2) == nVal2)) return true;
            return false;
        }

        public static bool CompareFlag(int n1, int n2)
        {
            // A zero on either side matches only another zero; without this test the subset check
            // below would accept zero against any flag.
            if ((n1 == 0) || (n2 == 0)) return (n1 == n2);

            // Example: n1 = 3, n2 = 1 gives 3 & 1 = 1, which equals n2, so true; n1 = 2, n2 = 1
            // gives 0, which matches neither, so false.
            if (((n1 & n2) == n2) || ((n1 & n2) == n1))
                return true;

            return false;
        }

        /// <summary>
        /// Masks the value after the first case-sensitive "Password=" up to the next ';' or the end
        /// of the string, keeping its length, so "Server=s;Password=abc;" becomes
        /// "Server=s;Password=***;". A string without that exact key is returned unchanged; a null
        /// argument throws.
        /// </summary>
        public static string HideConnectionStringPassword(string connectionString)
        {
            int nPos = -1;
            int nStart = 0;
            int nLen = 0;

            string sPwd = "Password=";
            string sRes;

            if ((nPos = connectionString.IndexOf(sPwd)) == -1)
                return connectionString;

            int nPos2 = connectionString.IndexOf(';', nPos);

            nStart = nPos + sPwd.Length;

            if (nPos2 == -1)
                nLen = connectionString.Length - nStart;
            else
                nLen = (nPos2 - nStart);

            StringBuilder sb = new StringBuilder(connectionString);
            // Each Replace call covers a range of one character, so it overwrites exactly position
            // i with '*'.
            for (int i = nStart; i < nStart + nLen; i++)
                sb.Replace(sb[i], '*', i, 1);

            sRes = sb.ToString();
            sb = null;

            return sRes;
        }

        /// <summary>
        /// Masks the values of password, user id, uid and pwd, each found case-insensitively at its
        /// first occurrence only. The mask starts right after the key name, so the '=' and any
        /// spaces are hidden too: "User ID=sa;" becomes "User ID***;". Null or empty input comes
        /// back as is.
        /// </summary>
        public static string HideConnectionStringInfo(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
                return connectionString;

            string[] saIgnoreItems = new string[] { "password", "user id", "uid", "pwd" };

            string sItem = "";
            int nPos;
            int nStart;
            int nPos2;
            int nLen;

            StringBuilder sb = new StringBuilder(connectionString);
            for (int i = 0; i < saIgnoreItems.Length; i++)
            {
                sItem = saIgnoreItems[i];
                // The search runs on the current builder text, so values masked for earlier keys
                // are already starred; a key name is matched even when it sits inside a longer
                // word.
                if ((nPos = sb.ToString().IndexOf(sItem, StringComparison.OrdinalIgnoreCase)) != -1)
                {
                    nStart = nPos + sItem.Length;
                    nPos2 = sb.ToString().IndexOf(';', nStart);

                    if (nPos2 == -1)
                        nLen = sb.Length - nStart;
                    else
                        nLen = (nPos2 - nStart);

                    for (int j = nStart; j < nStart + nLen; j++)
                        sb.Replace(sb[j], '*', j, 1);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Any exception from building or adding the entry is swallowed, so the caller cannot tell
        /// whether the entry was added. Nothing is saved here; the caller must save the
        /// configuration.
        /// </summary>
        public static void AddConnectionString(
            Configuration config,
            String name,
            String connectionString,
            String providerName)
        {
            try
            {
                ConnectionStringSettings connStringSetting =
                      new ConnectionStringSettings(name, connectionString, providerName);

                config.ConnectionStrings.ConnectionStrings.Add(connStringSetting);
            }
            catch { }
        }

        /// <summary>
        /// Sets the value child of each setting under applicationSettings whose name attribute
        /// equals a key in properties. Keys with no matching setting are ignored, whereas
        /// UpdateWebAppSettings adds them. Returns true only when the whole pass and the save
        /// succeed. On any exception, including a matching setting without a value child, the file
        /// is left unsaved and false is returned.
        /// </summary>
        public static bool UpdateWebServiceSettings(string configFile, Dictionary<string, string> properties)
        {
            bool bRes = false;

            try
            {
                File.ReadAllText(configFile, Encoding.UTF8);
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(configFile);

                XmlNodeList xNodes = xDoc.SelectNodes("//applicationSettings//setting");

                foreach (XmlNode xNode in xNodes)
                {
                    string s = xNode.Attributes?["name"]?.Value ?? string.Empty;

                    foreach (KeyValuePair<string, string> kvp in properties)
                    {
                        if (s == kvp.Key)
                        {
                            xNode.SelectSingleNode("value").InnerText = kvp.Value;
                            break;
                        }
                    }
                }

                xDoc.Save(configFile);
                bRes = true;
            }
            catch { }

            return bRes;
        }

        /// <summary>
        /// Updates or adds appSettings entries through raw XML and returns whether the file was
        /// saved; any exception leaves the file as it was and returns false.
        /// </summary>
        public static bool UpdateWebAppSettings(string configFile, Dictionary<string, string> properties)
        {
            XmlDocument x;
            XmlNodeList xNodes;
            KeyValuePair<string, string> kvp;
            bool bRes = false;

            try
            {
                File.ReadAllText(configFile, Encoding.UTF8);
                x = new XmlDocument();
                x.Load(configFile);

                bool bFound = false;
                // The // prefix matches appSettings add elements at any depth, while new entries
                // are appended only under configuration/appSettings or the root.
                xNodes = x.SelectNodes("//appSettings/add");
                foreach (var kvpTmp in properties)
                {
                    kvp = kvpTmp;
                    bFound = false;

                    foreach (XmlElement n in xNodes)
                    {
                        // Keys compare case-sensitively; an element without a key attribute
                        // compares as empty and is skipped unless the property key is itself
                        // empty.
                        if ((n.Attributes?["key"]?.Value ?? string.Empty) != kvp.Key)
                            continue;

                        n.SetAttribute("value", kvp.Value);
                        bFound = true;
                        break;
                    }

                    // A key with no matching appSettings element is appended as an "add" element
                    // under appSettings, or under the configuration root when that section is absent.
                    if (!bFound)
                    {
                        XmlNode xn = x.SelectSingleNode("configuration/appSettings") ?? x.SelectSingleNode("configuration");
                        XmlElement xel = x.CreateElement("add");
                        xn.AppendChild(xel);

                        xel.SetAttribute("key", kvp.Key);
                        xel.SetAttribute("value", kvp.Value);
                    }
                }

                x.Save(configFile);
                bRes = true;
            }
            catch { }

            return bRes;
        }

        /// <summary>
        /// Makes the same update through the web configuration API: the file's folder is mapped as
        /// the virtual root "/", so the file opens as that root's configuration. Each key is
        /// removed and then added, which replaces an existing value and creates a missing one;
        /// exceptions reach the caller.
        /// </summary>
        public static void UpdateWebAppSettings_Old(string configFile, Dictionary<string, string> properties)
        {
            try
            {
                FileInfo fi = new FileInfo(configFile);
                VirtualDirectoryMapping vdm = new VirtualDirectoryMapping(fi.DirectoryName, true, fi.Name);
                WebConfigurationFileMap wcfm;
                Configuration config;

                wcfm = new WebConfigurationFileMap();
                wcfm.VirtualDirectories.Add("/", vdm);
                config = WebConfigurationManager.OpenMappedWebConfiguration(wcfm, "/");

                if ((config == null))
                    return;

                foreach (var tmpKvp in properties)
                {
                    KeyValuePair<string, string> kvp = tmpKvp;
                    config.AppSettings.Settings.Remove(kvp.Key);
                    config.AppSettings.Settings.Add(kvp.Key, kvp.Value);
                }

                config.Save();
            }
            catch { throw; }
        }

        /// <summary>
        /// Returns true only when the reported OS version is 6.2; any other major or minor number,
        /// or an exception, gives false.
        /// </summary>
        public static bool IsWindows2012()
        {
            bool bVal = false;

            try
            {
                OperatingSystem osVersion = Environment.OSVersion;

                IsOS(RESULT_OK);

                if (osVersion.Version.Major != 6)
                    return false;

                if (osVersion.Version.Minor != 2)
                    return false;

                bVal = true;
                return bVal;
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Treats a provider as present when HKLM\SOFTWARE\WOW6432Node\&lt;rootKey&gt; or
        /// HKLM\SOFTWARE\&lt;rootKey&gt; exists with a non-empty default value, checking the
        /// WOW6432Node path first. A key that exists but has an empty or missing default value does
        /// not count.
        /// </summary>
        private static bool MsOdbcDriverIsInstalled(string rootKey)
        {
            string realKey = rootKey;

            //64-bit
            realKey = string.Format("SOFTWARE\\WOW6432Node\\{0}", rootKey);

            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(realKey))
            {
                if (rk != null && !string.IsNullOrEmpty(Convert.ToString(rk.GetValue(string.Empty))))
                    return true;
            }

            //32-bit
            realKey = string.Format("SOFTWARE\\{0}", rootKey);

            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(realKey))
            {
                if (rk != null && !string.IsNullOrEmpty(Convert.ToString(rk.GetValue(string.Empty))))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true as soon as any of the three provider keys is found, checking ACE 12.0, then
        /// Jet 4.0, then the unversioned ACE key.
        /// </summary>
        public static bool IsMsAccessACEProviderInstalled()
        {
            if (MsOdbcDriverIsInstalled("Microsoft.ACE.OLEDB.12.0"))
                return true;

            if (MsOdbcDriverIsInstalled("Microsoft.Jet.OLEDB.4.0"))
                return true;

            if (MsOdbcDriverIsInstalled("Microsoft.ACE.OLEDB"))
                return true;

            return false;
        }

        /// <summary>
        /// True when the file has a connectionStrings element with any child node; comments and
        /// clear elements count as children too. A missing, unreadable or malformed file gives
        /// false.
        /// </summary>
        public static bool ConnectionStringsExist(string webConfig)
        {
            bool bTheResult = false;

            try
            {
                XmlDocument xDoc = new XmlDocument();

                xDoc.Load(webConfig);

                XmlNode xn = xDoc.SelectSingleNode("//connectionStrings");

                if (xn != null)
                {
                    if (xn.ChildNodes.Count > 0)
                        return true;
                }
            }
            catch (Exception)
            {
            }

            return bTheResult;
        }

        /// <summary>
        /// Rewrites the connection strings of a config file through the configuration API. Each
        /// name in connectionStrings gets an entry built from the server, user and password, and a
        /// fixed entry named "dc" is added last. For SqlServer with names ["a","b"], the file ends
        /// with a, b and dc. A missing file returns silently; other failures reach the caller.
        /// </summary>
        public static void UpdateConnectionString(
            string webConfig, DbType dbType, string dbServer, string dbName, string dbUser, string dbPwd,
            List<string> connectionStrings, bool includeProvider, bool clearConnectionStrings)
        {
            Configuration config;

            try
            {
                if (!File.Exists(webConfig))
                    return;

                // All three file-map slots point at the same file, so the mapped configuration is
                // built from that file alone.
                ExeConfigurationFileMap map = new ExeConfigurationFileMap();
                map.ExeConfigFilename = webConfig;
                map.MachineConfigFilename = webConfig;
                map.LocalUserConfigFilename = webConfig;

                config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);

                // Clearing happens even when dbType matches neither branch below, so such a call
                // can save an empty section.
                if (clearConnectionStrings)
                {
                    config.ConnectionStrings.ConnectionStrings.Clear();
                }

                if (dbType == DbType.MsAccess)
                {
                    foreach (string cs in connectionStrings)
                    {
                        string msProvider = "";
                        // The registry probe runs once per name. A found ACE or Jet key selects
                        // Microsoft.ACE.OLEDB; otherwise Jet 4.0 is written.
                        if (IsMsAccessACEProviderInstalled())
                            msProvider = "Microsoft.ACE.OLEDB";
                        else
                            msProvider = "Microsoft.Jet.OLEDB.4.0";

                        AddConnectionString(
                            config,
                            cs,
                            string.Format(
                                "Provider={0};DataSource={1};User Id={2};password={3};MultipleActiveResultSets=True;",
                                msProvider, dbServer, dbUser, dbPwd
                                ),
                            "System.Data.OleDb"
                            );

                    }

                    // The format string has no placeholders, so this entry is always the literal
                    // relative path.
                    AddConnectionString(config, "dc", string.Format(
                                @"..\data\collections.mdb", string.Empty
                                ), "System.Data.OleDb");
                }
                else if (dbType == DbType.SqlServer)
                {
                    foreach (string cs in connectionStrings)
                    {
                        // includeProvider only adds the "Provider=SQLOLEDB;" prefix; the "dc"
                        // entry below never carries it.
                        if (includeProvider)
                        {
                            AddConnectionString(
                                    config,
                                    cs,
                                    string.Format(
                                    "Provider=SQLOLEDB;Data Source={0};Initial Catalog={1};User Id={2};password={3};MultipleActiveResultSets=True;",
                                    dbServer, dbName, dbUser, dbPwd),
                                    "System.Data.OleDb"
                                    );
                        }
                        else
                        {
                            AddConnectionString(
                                    config,
                                    cs,
                                    string.Format(
                                    "Data Source={0};Initial Catalog={1};User Id={2};password={3};MultipleActiveResultSets=True;",
                                    dbServer, dbName, dbUser, dbPwd),
                                    "System.Data.OleDb"
                                    );
                        }

                    }

                    AddConnectionString(config, "dc",
                                    string.Format(
                                        "Data Source={0};Initial Catalog={1};User Id={2};password={3};MultipleActiveResultSets=True;",
                                        dbServer, dbName, dbUser, dbPwd),
                                    "System.Data.OleDb"
                                    );
                }

                // Modified mode writes back only the settings that changed.
                config.Save(ConfigurationSaveMode.Modified);
            }
            catch (Exception e) { throw e; }
        }

        /// <summary>
        /// Opens the file the same way as UpdateConnectionString and writes each property into the
        /// named client settings section through SaveUserSettingDefault. A null properties
        /// dictionary or a missing section still leads to a save with no changes. A section of
        /// another type makes the cast throw, and exceptions reach the caller.
        /// </summary>
        public static void UpdateConfigSettings(string webConfig, string clientSectionName, Dictionary<string, string> properties)
        {
            Configuration config;
            ClientSettingsSection clientSection;

            try
            {
                if (!File.Exists(webConfig))
                    return;

                ExeConfigurationFileMap map = new ExeConfigurationFileMap();
                map.ExeConfigFilename = webConfig;
                map.MachineConfigFilename = webConfig;
                map.LocalUserConfigFilename = webConfig;

                config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);

                if (properties != null)
                {
                    clientSection = (ClientSettingsSection)config.GetSection(clientSectionName);
                    if (clientSection != null)
                    {
                        foreach (KeyValuePair<string, string> kvp in properties)
                        {
                            SaveUserSettingDefault(clientSection, kvp.Key, kvp.Value);
                        }
                    }
                }

                config.Save(ConfigurationSaveMode.Modified);
            }
            catch (Exception e) { throw e; }
        }

        /// <summary>
        /// Sets the compilerVersion attribute of every compiler element in the document to "v4.0";
        /// compiler elements without that attribute are left alone, and no attribute is added. Any
        /// failure, including a load or save error, is swallowed.
        /// </summary>
        public static void UpdateCompilerVersion(string webConfigFile)
        {
            XmlDocument xDoc;

            try
            {
                xDoc = new XmlDocument();
                xDoc.Load(webConfigFile);
                XmlNodeList nl = xDoc.GetElementsByTagName("compiler");

                if (nl != null)
                {
                    foreach (XmlNode xNode in nl)
                    {
                        XmlAttribute x = xNode.Attributes["compilerVersion"];
                        if (x == null)
                            continue;

                        string newCompilerVersion = "v4.0";

                        x.Value = newCompilerVersion;
                    }
                }

                xDoc.Save(webConfigFile);
            }
            catch { }
        }

        /// <summary>
        /// Finds the setting by exact, case-sensitive name. A missing setting is created as a
        /// string-serialized element with a fresh value node; an existing one is removed, updated
        /// and added back. A null section returns without change, and a null settingValue throws on
        /// ToString.
        /// </summary>
        public static void SaveUserSettingDefault(
            ClientSettingsSection clientSection, string settingName, object settingValue)
        {
            if (clientSection == null)
                return;

            SettingElement settingElement = null;

            IEnumerator settingsEnum = clientSection.Settings.GetEnumerator();

            while (settingsEnum.MoveNext())
            {
                SettingElement element = (SettingElement)settingsEnum.Current;
                if (element.Name == settingName)
                {
                    settingElement = element;
                    break;
                }
            }

            if (settingElement == null)
            {
                settingElement = new SettingElement(settingName, SettingsSerializeAs.String);
                settingElement.Value = new SettingValueElement();

                XmlDocument doc = new XmlDocument();
                settingElement.Value.ValueXml = doc.CreateElement("value");
                settingElement.Value.ValueXml.InnerText = settingValue.ToString();
            }
            else
            {
                clientSection.Settings.Remove(settingElement);
                settingElement.Value.ValueXml.InnerText = settingValue.ToString();
            }

            clientSection.Settings.Add(settingElement);
        }

        /// <summary>
        /// Returns the inner text of the named setting's value, or defaultValue when the setting is
        /// absent or anything throws, such as a null section or a setting without a value node.
        /// </summary>
        public static string ConfigGetValueFromSettings(ClientSettingsSection section, string setting, string defaultValue)
        {
            try
            {
                if (section.Settings.Get(setting) != null)
                    return section.Settings.Get(setting).Value.ValueXml.InnerText;
            }
            catch { }

            return defaultValue;
        }

        /// <summary>
        /// Replaces every occurrence of oldValue using the given comparison. For example, s =
        /// "aXbx", oldValue = "x" and newValue = "-" with OrdinalIgnoreCase give "a-b-". A null
        /// newValue deletes the matches, a null s returns null, and an empty or null oldValue
        /// returns s unchanged.
        /// </summary>
        public static string ReplaceString(string s, string oldValue, string newValue, StringComparison comparisonType)
        {
            if (s == null)
                return null;

            if (string.IsNullOrEmpty(oldValue))
                return s;

            int size = oldValue.Length;

            int idx = 0, old = 0;

            StringBuilder sb = new StringBuilder();

            // The next search starts after the end of the previous match, so matches never overlap
            // and inserted text is never searched again.
            while ((idx = s.IndexOf(oldValue, old, comparisonType)) >= 0)
            {
                sb.Append(s, old, idx - old);
                if (newValue != null)
                    sb.Append(newValue);
                old = idx + size;
            }
            // Copies the tail after the last match, or the whole string when nothing matched.
            sb.Append(s, old, s.Length - old);

            return sb.ToString();
        }

        /// <summary>
        /// Copies the string's UTF-16 code units into bytes in memory order, two bytes per char
        /// with no encoding step; GetString reverses this.
        /// </summary>
        public static byte[] GetBytes(string str)
        {
            byte[] bytes = new byte[str.Length * sizeof(char)];
            Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// An odd-length array makes the byte count exceed the char buffer, so BlockCopy throws.
        /// </summary>
        public static string GetString(byte[] bytes)
        {
            char[] chars = new char[bytes.Length / sizeof(char)];
            Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }

        /// <summary>
        /// Reads the stream in 100-byte steps at offset total and returns the number of bytes read.
        /// The buffer is passed by ref because it may be replaced by a larger array, so its length
        /// can exceed the returned count. The buffer must start with at least 100 bytes, or the
        /// first Read is given a range past its end. Example with 256 bytes: after 100 are read,
        /// 200 &lt; 256, so no growth; after 200, 300 &gt;= 256, so it grows to 512.
        /// </summary>
        public static int ReadAllBytesFromStream(GZipStream stream, ref byte[] buffer)
        {
            int total = 0;
            int origBufferLength = buffer.Length;
            int read;
            while (true)
            {
                if ((read = stream.Read(buffer, total, 100)) == 0)
                    break;

                total += read;

                // Growing whenever fewer than 100 bytes of room remain keeps the next 100-byte
                // read inside the array.
                if (total + 100 >= origBufferLength)
                {
                    origBufferLength *= 2;
                    Array.Resize(ref buffer, origBufferLength);
                }
            }

            return total;
        }

        /// <summary>
        /// Copies in 4096-byte chunks until Read returns 0; neither stream is flushed, closed or
        /// rewound here.
        /// </summary>
        public static void CopyTo(Stream src, Stream dest)
        {
            byte[] bytes = new byte[4096];
            int read;
            while ((read = src.Read(bytes, 0, bytes.Length)) != 0)
            {
                dest.Write(bytes, 0, read);
            }
        }


        /// <summary>
        /// Encodes the string as UTF-8 and gzips it. The GZipStream must be disposed before
        /// ToArray, because disposal writes the final compressed block and the gzip footer; the
        /// MemoryStream it closes still allows ToArray.
        /// </summary>
        public static byte[] CompressData(string str)
        {
            using (var msi = new MemoryStream(Encoding.UTF8.GetBytes(str)))
            using (var mso = new MemoryStream())
            {
                using (var gs = new GZipStream(mso, CompressionMode.Compress))
                {
                    CopyTo(msi, gs);
                }

                return mso.ToArray();
            }
        }

        /// <summary>
        /// Inverse of CompressData: gunzips the bytes and decodes the result as UTF-8. Input that
        /// is not gzip data makes the stream throw.
        /// </summary>
        public static string DecompressData(byte[] bytes)
        {
            using (var msi = new MemoryStream(bytes))
            using (var mso = new MemoryStream())
            {
                using (var gs = new GZipStream(msi, CompressionMode.Decompress))
                {
                    CopyTo(gs, mso);
                }

                return Encoding.UTF8.GetString(mso.ToArray());
            }
        }


        /// <summary>
        /// Returns the authenticated user name, falling back to the client's host name when the
        /// name is empty; a null context gives an empty string.
        /// </summary>
        public static string CallingUser(HttpContext context)
        {
            string s = string.Empty;

            if (context != null)
            {
                s = context.User.Identity.Name;
                if (string.IsNullOrEmpty(s))
                    s = context.Request.UserHostName;
            }

            return s;
        }

        /// <summary>
        /// Splits on any of the separators, keeps the first copy of each item in its original order
        /// and joins with sep. Comparison is exact, with no trimming or case folding. Example:
        /// "a,b;a" split on ',' and ';' and joined with '|' gives "a|b", and "a,,b," gives "a||b"
        /// because the empty item is kept once. Any exception, such as a null csv, returns the
        /// input as given.
        /// </summary>
        public static string RemoveDuplicatesFromCsv(string csv, char[] separators, char sep)
        {
            try
            {
                List<string> l = new List<string>((csv.Split(separators)).Distinct());
                csv = string.Join(sep.ToString(), l.Select(s => s).ToArray());
            }
            catch { }

            return csv;
        }

        /// <summary>
        /// A null or empty source returns toAppend alone, so no leading separator appears.
        /// </summary>
        public static string AppendString(string source, string toAppend, string separator)
        {
            if (string.IsNullOrEmpty(source)) return toAppend;
            return string.Concat(source, separator, toAppend);
        }

        /// <summary>
        /// Returns the first value of the header, or an empty string when the header is absent.
        /// </summary>
        public static string GetHeaderValue(HttpContext context, string headerName)
        {
            IEnumerable<string> values = context.Request.Headers.GetValues(headerName);

            if (values != null)
                return values.FirstOrDefault();
            
            return string.Empty;
        }

        /// <summary>
        /// Rebuilds the query string as "?k1=v1&amp;k2=v2" from the parsed collection, or returns
        /// an empty string when there are no keys. Values come from the collection's indexer, so
        /// they appear decoded and are not re-encoded.
        /// </summary>
        public static string GetArgs(HttpContext context)
        {
            string[] keys = context.Request.QueryString.AllKeys;
            string s = string.Empty;

            for (int i = 0; i < keys.Length; i++)
            {
                if (string.IsNullOrEmpty(s))
                    s = string.Concat(s, "?");
                else
                    s = string.Concat(s, "&");

                s = string.Concat(s, string.Format("{0}={1}", keys[i], context.Request.QueryString[keys[i]]));
            }

            return s;
            
        }

        /// <summary>
        /// Wraps the error only for format "plain" or "xml", compared case-sensitively; any other
        /// format returns error unchanged. With tag "E" and error "bad", plain gives
        /// "&lt;Error&gt;EbadE&lt;/Error&gt;" and xml gives "&lt;E&gt;EbadE&lt;/E&gt;".
        /// </summary>
        public static string BuildErrorResponse(string tag, string error, string format)
        {
            string errorResponse = error;

            try
            {
                if (string.Equals(format, "plain"))
                    errorResponse = string.Format("<Error>{0}{1}{0}</Error>", tag, error);
                else if (string.Equals(format, "xml"))
                    errorResponse = string.Format("<{0}>{0}{1}{0}</{0}>", tag, error);
            }
            catch (Exception) { }

            return errorResponse;
        }

        /// <summary>
        /// Splits the list on ';' or ',' and drops empty entries. It accepts the caller when an
        /// entry is the literal "All" (case-sensitive), a CIDR range containing the address, or the
        /// same text ignoring case. A null list throws.
        /// </summary>
        public static bool IsIpInList(string ips, string userIP)
        {
            string[] saIps;
            string ip;
            char[] separators = new[] { ';', ',' };

            saIps = ips.Split(separators, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < saIps.Length; i++)
            {
                ip = saIps[i];

                if (string.Equals(ip, "All") || IpIsInRange(ip, userIP) || (string.Compare(ip, userIP, true) == 0))
                    return true;
            }

            return false;
        }

        public static bool IpIsInRange(string subnet, string ip)
        {
            int maskLength = 0;
            bool isInRange = false;

            try
            {
                string[] splittedSubnet = subnet.Split('/');
                maskLength = 32 - int.Parse(splittedSubnet[1]);
                // A prefix of 0 makes the shift 32, which C# reduces modulo 32 to no shift at all
                // for an int, so that case is handled separately as matching every address.
                if (maskLength != 32)
                {
                    var ipAdressBytes = IPAddress.Parse(splittedSubnet[0]).GetAddressBytes().Reverse().ToArray();
                    // The shift on the signed int is arithmetic, but both values are shifted
                    // alike, so the comparison is unaffected.
                    int network = BitConverter.ToInt32(ipAdressBytes, 0) >> maskLength << maskLength;

                    int userNetwork = BitConverter.ToInt32(IPAddress.Parse(ip).GetAddressBytes().Reverse().ToArray(), 0) >> maskLength << maskLength;

                    isInRange = network == userNetwork;
                }
                else
                {
                    isInRange = true;
                }
            }
            catch
            {
                return false;
            }

            return isInRange;
        }

        /// <summary>
        /// Returns the DescriptionAttribute text of an enum member, or its name when it has none. A
        /// value with no matching field, such as an undefined number or a combination of flags,
        /// makes GetField return null and the next call throw.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            // Get the type
            var fi = value.GetType().GetField(value.ToString());

            var attributes = fi.GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];

            return (attributes != null && attributes.Any()) ? attributes.First().Description : value.ToString();
        }

        public static bool IsEmailAddress(string email)
        {
            // The pattern is anchored with \A and \z, so the whole string must be a single
            // address; null or empty input is false.
            return !string.IsNullOrEmpty(email) && Regex.IsMatch(email, @"\A(?:" + sEmailPattern + @")\z");
        }

        public static NameValueCollection ConvertQueryStringToNvc(string query)
        {
            // Leading and trailing '&' and '?' are stripped, so "?a=1&b=2" and "a=1&b=2&" parse
            // alike; empty input gives an empty collection.
            if (!string.IsNullOrEmpty(query))
                return HttpUtility.ParseQueryString(query.Trim(new char[] { '&', '?' }));
            else
                return new NameValueCollection();
        }

        /// <summary>
        /// Picks the unit from the base-2 logarithm divided by 10, then rounds to three places.
        /// Example: 1536 gives a logarithm of about 10.58 and unit index 1, and 1536 / 1024 = 1.5,
        /// so the result is "1.5KB". Zero is handled first because its logarithm is negative
        /// infinity. The number is formatted in the current culture, and any exception, such as a
        /// unit index outside the table, returns "err".
        /// </summary>
        public static string ConvertBytesToReadableFormat(long bytes)
        {
            try
            {
                string[] types = new string[]
                {
                    "B", "KB","MB","GB","TB","PB","EB","ZB"
                };

                if (bytes == 0)
                    return "0" + types[0];

                var b = (int)Math.Floor(Math.Log(bytes, 2) / 10);
                var i = bytes / Math.Pow(1024, b);
                var m = Math.Round(i, 3);

                string sb = m + types[b];
                return sb;
            }
            catch { }

            return "err";
        }

        /// <summary>
        /// Null or empty values are returned as is; otherwise surrounding whitespace and trailing
        /// line breaks are removed.
        /// </summary>
        public static string TrimAll(string val)
        {
            if (!string.IsNullOrEmpty(val))
                val = val.Trim().TrimEnd(new[] {
                    '\r',
                    '\n'
                });
            return val;
        }

        /// <summary>
        /// Returns a new list without null, empty or "Anonymous Account" entries (ignoring case),
        /// keeping order and duplicates; a null list gives an empty list.
        /// </summary>
        public static List<string> ProcessEmailRecipients(List<string> recipients)
        {
            List<string> strings = new List<string>();

            if (recipients != null)
            {
                foreach (string recipient in recipients)
                {
                    if (!string.IsNullOrEmpty(recipient))
                    {
                        if (string.Compare(recipient, "Anonymous Account", true) != 0)
                            strings.Add(recipient);
                    }
                }
            }
            return strings;
        }

        /// <summary>
        /// Doubles each single quote, the form SQL string literals use to embed one, so O'Brien
        /// becomes O''Brien; null or empty input is returned as is.
        /// </summary>
        public static string EscapeSingleQuotes(string input)
        {
            if (!string.IsNullOrEmpty(input))
                return input.Replace("'", "''");
            return input;
        }

        public static string[] SplitEmailRecipients(string recipients)
        {
            if (string.IsNullOrEmpty(recipients))
                return new string[] { };

            recipients = recipients.Replace(";", ",");

            var emails = new List<string>();
            string pattern = "(?<type>" + sEmailPattern + ")";
            var mbt = Regex.Matches(recipients, pattern);
            // The default options are cloned so that changing AllowAddressesWithoutDomain does not
            // alter the shared default instance.
            var parser = ParserOptions.Default.Clone();
            parser.AllowAddressesWithoutDomain = false;

            foreach (Match mb in mbt)
            {
                var ep = mb.Groups["type"].Value.Trim();
                if (!string.IsNullOrEmpty(ep))
                {

                    // Each match is parsed on its own.
                    {
                        try
                        {
                            MailboxAddress ma = MailboxAddress.Parse(parser, ep);
                            emails.Add(ma.ToString());
                        }
                        catch { }
                    }
                }
            }

            return emails.Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
        }

        /// <summary>
        /// True only for a non-empty string made entirely of '\0' characters; null, empty or any
        /// other character gives false.
        /// </summary>
        public static bool IsNullByteString(string value)
        {
            if (string.IsNullOrEmpty(value)) return false;

            string s = value;
            for (int i = 0; i < s.Length; ++i)
            {
                if (s[i] != '\0')
                    return false;
            }

            return true;
        }

        #endregion
    }
}
