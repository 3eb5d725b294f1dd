/*
 * Static helpers used across the library: bit-flag tests, masking of connection-string
 * credentials, edits to XML and .NET configuration files, Windows and registry checks, string,
 * byte and gzip conversions, HTTP request helpers, and e-mail and IP address filtering. The class
 * keeps no mutable state; the only shared data are constants such as the address pattern that
 * IsEmailAddress anchors. Config files are edited in one of two ways: loaded, changed and saved as
 * a raw XmlDocument, or opened through ConfigurationManager with a file map. On the second path,
 * UpdateConnectionString relies on AddConnectionString and UpdateConfigSettings relies on
 * SaveUserSettingDefault. Many helpers swallow their own exceptions and return false, a default or
 * the input, while UpdateConnectionString and UpdateConfigSettings pass failures on to the caller.
 */
namespace IsUtils {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Configuration;
    using System.Data;
    using System.Data.Common;
    using System.Data.OleDb;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Net.Security;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Xml;
    using Microsoft.AspNetCore.Http;
    using Microsoft.Win32;
    using MimeKit;

    public class IsMiscPT {
        /// <summary>
        /// Each member is a distinct bit (1, 2, 4), so the values can be tested as flags with
        /// IsTrue or CompareFlag. UpdateConnectionString compares with ==, so a combined value
        /// matches neither of its branches.
        /// </summary>
        public enum DbType {
            MsAccess = 1,
            SqlServer = 2,
            Upgrade = 4,
        }

        private const int OS_ANYSERVER = 29;

        private const string thisBase = "IsMiscPT";
        /// <summary>
        /// Matches one address: a local part made of runs of allowed characters joined by single
        /// dots, an '@', then dot-separated domain labels that start and end with a letter or
        /// digit. It has no anchors of its own; IsEmailAddress wraps it in \A and \z.
        /// </summary>
        private const string reAddress = "[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[A-Za-z0-9](?:[A-Za-z0-9-]*[A-Za-z0-9])?\\.)+[A-Za-z0-9](?:[A-Z-a-z0-9-]*[A-Za-z0-9])?";

        /// <summary>
        /// Imported from shlwapi.dll by ordinal rather than by name, which is why EntryPoint
        /// carries a '#'.
        /// </summary>
        [DllImport("shlwapi.dll", SetLastError = true, EntryPoint = "#437")]
        private static extern bool IsOS(int os);
      
        public IsMiscPT() {}

        /// <summary>
        /// True when the set bits of one argument are a subset of the other's. For example,
        /// IsTrue(1, 3) gives 1 &amp; 3 = 1, which equals nVal1, so the result is true. IsTrue(1,
        /// 2) gives 0, which matches neither argument, so the result is false. A zero argument
        /// always makes the result true.
        /// </summary>
        static public bool IsTrue(int nVal1, int nVal2) {
            if ((nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The first test can only succeed when n1 is 0 and n2 is not, because 0 &amp; n2 is 0,
        /// which equals n1. So CompareFlag(0, 4) is true, CompareFlag(3, 3) is true through the
        /// equality check, and CompareFlag(1, 3) is false.
        /// </summary>
        static public bool CompareFlag(int n1, int n2) {
            if (n1 == 0 && n2 != 0 && ((n1 & n2) == n2 || (n1 & n2) == n1)) {
                return true;
            }
            return n1 == n2;
        }

        /// <summary>
        /// Masks everything from just after the first "pass" up to the next ';' or the end of the
        /// string; the "pass" text itself stays visible. The search is case-sensitive, and a null
        /// argument throws on IndexOf. Example: "Data Source=x;password=abc;" finds "pass" at 14,
        /// masks indexes 18 to 25, and yields "Data Source=x;pass********;".
        /// </summary>
        static public string HideConnectionStringPassword(string connectionString) {
            int nStart = 0, nPwdLength = 0, nPos = -1;
            string sBase = "pass";

            if ((nPos = connectionString.IndexOf("pass")) == -1) {
                return connectionString;
            }
            nStart = nPos + sBase.Length;
            // The ';' search starts at nPos rather than nStart; both give the same result, since
            // "pass" contains no ';'.
            int endChar = connectionString.IndexOf(';', nPos);
            if (endChar != -1) {
                nPwdLength = endChar - nStart;
            } else {
                nPwdLength = connectionString.Length - nStart;
            }
            StringBuilder oPwd = new StringBuilder(connectionString);
            for (int i = nStart; i < nStart + nPwdLength; i++) {
                oPwd[i] = '*';
            }
            return oPwd.ToString();
        }

        /// <summary>
        /// A case-insensitive, multi-key version of HideConnectionStringPassword. For each key in
        /// turn, only its first occurrence is masked, from the end of the key to the next ';' or
        /// the end of the string. Null or empty input is returned unchanged.
        /// </summary>
        static public string HideConnectionStringInfo(string connectionString) {
            string[] items = { "pass", "user", "user id", "username" };
            int pos = 0;
            int nextChar = 0;
            int length = 0;
            int loopCount = 0;
            string item = string.Empty;


            if (string.IsNullOrEmpty(connectionString))
                return connectionString;

            StringBuilder connection = new StringBuilder(connectionString);

            for (loopCount = 0; loopCount < items.Length; loopCount++) {
                item = items[loopCount];
                // Each search runs on the text as already masked, so order matters. Once "user"
                // has starred out " ID=sa" in "User ID=sa", the later "user id" key no longer
                // matches there. Example: "Server=s;User ID=sa;Password=p" becomes
                // "Server=s;User******;Pass******".
                if ((pos = connection.ToString().IndexOf(item, StringComparison.OrdinalIgnoreCase)) == -1) {
                    continue;
                }
                pos = pos + item.Length;
                nextChar = connection.ToString().IndexOf(';', pos);
                if (nextChar != -1) {
                    length = nextChar - pos;
                } else {
                    length = connection.Length - pos;
                }

                for (int i = pos; i < (pos + length); i++) {
                    connection[i] = '*';
                }
            }

            return connection.ToString();
        }

        /// <summary>
        /// Any exception from building or adding the entry is swallowed, so the caller gets no sign
        /// that the name was not added.
        /// </summary>
        public static void AddConnectionString(Configuration config, string name, string connectionString, string providerName) {
            try {
                ConnectionStringSettings dbesConnection = new ConnectionStringSettings(name, connectionString, providerName);

                config.ConnectionStrings.ConnectionStrings.Add(dbesConnection);
            } catch { }
        }

        public static bool UpdateWebServiceSettings(string configFile, Dictionary<string, string> properties) {
            bool result = false;
            try {
                // Clears attributes such as read-only so that the later Save can overwrite the
                // file.
                File.SetAttributes(configFile, FileAttributes.Normal);
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(configFile);

                IEnumerator ienum1 = xmlDocument.SelectNodes("configuration/applicationSettings").GetEnumerator();

                try {
                    while (ienum1.MoveNext()) {
                        XmlNode xmlNode1 = (XmlNode)ienum1.Current;

                        string xmlAttrValue = xmlNode1.SelectSingleNode("section/@name", string.Empty);

                        // The break stops at the first key that equals the section name. A
                        // matching section with no WebServicePath setting value throws, which
                        // lands in the outer catch before Save runs.
                        foreach (var item in properties) {
                            if (xmlAttrValue == item.Key) {
                                xmlNode1.SelectSingleNode("setting[@name='WebServicePath']/value").InnerText = item.Value;
                                break;
                            }
                        }
                    }
                } finally {
                    // The explicit enumerator with try/finally is the expanded form of a foreach;
                    // the dispose is done by hand for that reason.
                    IDisposable disposable = (ienum1 as IDisposable);

                    if (disposable != null)
                        disposable.Dispose();
                }

                xmlDocument.Save(configFile);
                result = true;
            } catch {
            }
            return result;
        }


        /// <summary>
        /// Upserts appSettings entries. Each key's existing add element gets a new value attribute;
        /// a key with no element gets a new add element appended. Returns false, without saving, if
        /// anything throws, for instance when no configuration/appSettings element exists for a new
        /// key to go under.
        /// </summary>
        static public bool UpdateWebAppSettings(string configFile, Dictionary<string, string> properties) {
            bool result = false;
            try {
                File.SetAttributes(configFile, FileAttributes.Normal);
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(configFile);
                // The node list is taken once, before the loop; the key lookup runs over it.
                XmlNodeList appSettings = xmlDocument.SelectNodes("configuration/appSettings/add");
                bool bFound = false;
                foreach (var item in properties) {
                    bFound = false;
                    IEnumerator ienum2 = appSettings.GetEnumerator();
                    try {
                        while (ienum2.MoveNext()) {
                            XmlNode appNode = (XmlNode)ienum2.Current;

                            if (appNode.SelectSingleNode("@key", string.Empty) != item.Key)
                                continue;
                            ((XmlElement)appNode).SetAttribute("value", item.Value);

                            bFound = true;
                            break;
                        }
                    } finally {
                        IDisposable disposable = (ienum2 as IDisposable);

                        if (disposable != null)
                            disposable.Dispose();
                    }

                    // Reached only when no existing add element has this exact key; key comparison
                    // is case-sensitive.
                    if (!bFound) {
                        XmlNode parent = xmlDocument.SelectSingleNode("configuration/appSettings");
                        XmlNode newElem = parent.AppendChild(xmlDocument.CreateElement("add"));
                        ((XmlElement)newElem).SetAttribute("key", item.Key);
                        ((XmlElement)newElem).SetAttribute("value", item.Value);
                    }
                }

                xmlDocument.Save(configFile);
                result = true;
            } catch {
            }

            return result;
        }

        /// <summary>
        /// Reads Environment.OSVersion and returns true only for version 6.2. For example, 6.2
        /// gives true, while 6.3 and 10.0 give false. Any exception yields false.
        /// </summary>
        static public bool IsWindows2012() {
            try {
                OperatingSystem myOS = Environment.OSVersion;
                IsOS(OS_ANYSERVER);
                if (myOS.Version.Major == 6 && myOS.Version.Minor == 2) {
                    return true;
                }
            } catch {
            }
            return false;
        }

        /// <summary>
        /// Checks for the ACE engine key under the native registry view first, then under
        /// Wow6432Node, which holds keys for 32-bit components on 64-bit Windows. It returns false
        /// outright unless IsWindows2012 is true.
        /// </summary>
        static bool MsAccessACEProviderKeyExists(string version) {
            if (!IsMiscPT.IsWindows2012()) {
                return false;
            }
            string sRegKey = @"Software\Microsoft\Jet\" + version.ToString() + @"\Engines\Ace";
            if (Microsoft.Win32.Registry.LocalMachine.OpenSubKey(sRegKey, false) != null) {
                return true;
            }
            sRegKey = @"Software\Wow6432Node\Microsoft\Jet\" + version.ToString() + @"\Engines\Ace";
            if (Microsoft.Win32.Registry.LocalMachine.OpenSubKey(sRegKey, false) != null) {
                return true;
            }
            return false;
        }

        static public bool IsMsAccessACEProviderInstalled() {
            // Versions are tried in the order 15.0, 16.0, 12.0, and the first key found ends the
            // search.
            if (MsAccessACEProviderKeyExists("15.0") || MsAccessACEProviderKeyExists("16.0") || MsAccessACEProviderKeyExists("12.0")) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The XPath is relative to the document, so the root element must be named config. The
        /// node counts as present only if it has at least one child node of any kind. A load or
        /// parse failure yields false.
        /// </summary>
        public static bool ConnectionStringsExist(string webConfig) {
            bool result = false;
            try {
                XmlDocument xmlDocument = new XmlDocument();

                xmlDocument.Load(webConfig);

                string xpath = @"config/UpgradeInfo/connectionStrings";
                XmlNode node = xmlDocument.SelectSingleNode(xpath);

                if (node == null || node.ChildNodes.Count <= 0) {
                    return result;
                }
                return true;
            } catch (Exception) {
            }
            return result;
        }

        /// <summary>
        /// Rebuilds the connectionStrings section of a config file. Every name in connectionStrings
        /// gets the same string built from the server, user and password arguments, and an
        /// UpgradeConnection entry is added at the end. A missing file returns without change.
        /// Other exceptions are rethrown to the caller.
        /// </summary>
        static public void UpdateConnectionString(String webConfig, IsMiscPT.DbType dbType, String dbServer, String dbName, string dbUser, String dbPwd, List<string> connectionStrings, bool includeProvider, bool clearConnectionStrings) {
            try {
                if (!File.Exists(webConfig))
                    return;

                // Configuração de mapeamento de ficheiros
                ExeConfigurationFileMap configFileMap = new ExeConfigurationFileMap();
                // Pointing all three file names at the same file makes OpenMappedExeConfiguration,
                // with ConfigurationUserLevel.None, read and save only that one file.
                configFileMap.ExeConfigFilename = webConfig;
                configFileMap.LocalUserConfigFilename = webConfig;
                configFileMap.RoamingUserConfigFilename = webConfig;

                Configuration config = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);

                // Without clearing, names that already exist stay in place, and adding a duplicate
                // name ends silently inside AddConnectionString.
                if (clearConnectionStrings) {
                    // Remover connections strings actuais
                    config.ConnectionStrings.ConnectionStrings.Clear();
                }

                // Adicionar os novas connections strings
                if ((dbType == IsMiscPT.DbType.MsAccess)) {
                    // For MsAccess, dbServer serves as the database file path and dbName is not
                    // used. The provider is ACE 16.0 when IsWindows2012 is true, otherwise Jet
                    // 4.0.
                    foreach (var item in connectionStrings) {
                        string provider = "";
                        if (IsWindows2012())
                            provider = "Microsoft.ACE.OLEDB.16.0";
                        else
                            provider = "Microsoft.Jet.OLEDB.4.0";
                        AddConnectionString(config, item, string.Format("Provider={0};Data Source={1};Persist Security Info=False; User ID={2};Password={3}", provider, dbServer, dbUser, dbPwd), "System.Data.OleDb");
                    }
                    AddConnectionString(config, "UpgradeConnection", string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0}\\Upgrade\\upgrade.mdb", string.Empty), "System.Data.OleDb");
                } else if ((dbType == IsMiscPT.DbType.SqlServer)) {
                    foreach (var item in connectionStrings) {
                        // includeProvider picks between a plain Server/Database string and a
                        // Provider=SQLOLEDB form. Either way the providerName stored is
                        // System.Data.OleDb.
                        if (includeProvider == false)
                            AddConnectionString(config, item, string.Format("Server={0};Database={1};User={2};password={3};Application Name=QlmLicensePT", dbServer, dbName, dbUser, dbPwd), "System.Data.OleDb");
                        else
                            AddConnectionString(config, item, string.Format("Provider=SQLOLEDB;Data Source={0};Initial Catalog={1};User ID={2};password={3};Application Name=QlmLicensePT", dbServer, dbName, dbUser, dbPwd), "System.Data.OleDb");
                    }

                    // Any other DbType value, including Upgrade or a combination of flags, adds
                    // nothing. The clear above still takes effect and is saved.
                    AddConnectionString(config, "UpgradeConnection", string.Format("Server={0};Database={1};User={2};password={3};Application Name=QlmLicensePT", dbServer, dbName, dbUser, dbPwd), "System.Data.OleDb");
                }

                // Guardar a informação
                config.Save(ConfigurationSaveMode.Modified);



            } catch (Exception exc) {
                throw exc;
            }
        }

        /// <summary>
        /// Writes each dictionary entry into the named ClientSettingsSection through
        /// SaveUserSettingDefault and then saves the file. A missing file returns without change. A
        /// section of another type throws on the cast, and that exception is rethrown.
        /// </summary>
        static public void UpdateConfigSettings(String webConfig, String clientSectionName, Dictionary<string, string> properties) {
            try {
                if (!File.Exists(webConfig))
                    return;

                // Configuração de mapeamento de ficheiros
                ExeConfigurationFileMap configFileMap = new ExeConfigurationFileMap();
                configFileMap.ExeConfigFilename = webConfig;
                configFileMap.LocalUserConfigFilename = webConfig;
                configFileMap.RoamingUserConfigFilename = webConfig;

                Configuration config = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);
                // Null properties or a section that is not found still lead to a Save, which
                // changes nothing because only modified sections are written.
                if (properties != null) {
                    ClientSettingsSection section = (ClientSettingsSection)config.GetSection(clientSectionName);

                    if (section != null) {
                        foreach (var item in properties) {
                            SaveUserSettingDefault(section, item.Key, item.Value);
                        }
                    }
                }

                // Guardar a informação
                config.Save(ConfigurationSaveMode.Modified);
            } catch (Exception exc) {
                throw exc;
            }
        }

        /// <summary>
        /// Sets the value attribute of every providerOption under system.codedom/compilers, at any
        /// depth, whose name contains CompilerVersion, to "v4.0". Elements without a value
        /// attribute are skipped. A load failure ends silently without saving.
        /// </summary>
        static public void UpdateCompilerVersion(string webConfigFile) {
            try {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(webConfigFile);
                XmlNodeList notNodes = null;

                notNodes = xmlDocument.SelectNodes(@"configuration/system.codedom/compilers//providerOption[contains(@name,'CompilerVersion')]");

                if (notNodes != null) {
                    IEnumerator ienum1 = notNodes.GetEnumerator();
                    try {
                        while (ienum1.MoveNext()) {
                            XmlNode providerOptionNode = (XmlNode)ienum1.Current;

                            XmlAttribute providerOption = providerOptionNode.Attributes["value"];
                            if (providerOption != null) {
                                providerOption.Value = "v4.0";
                            }
                        }
                    } finally {
                        IDisposable disposable = (ienum1 as IDisposable);

                        if (disposable != null)
                            disposable.Dispose();
                    }
                }
                xmlDocument.Save(webConfigFile);
            } catch { }
        }


        /// <summary>
        /// A new or existing setting gets settingValue as InnerText, so markup in it is escaped.
        /// A null settingValue throws.
        /// </summary>
        static public void SaveUserSettingDefault(ClientSettingsSection clientSection, string settingName, object settingValue) {
            if (clientSection == null)
                return;

            SettingElement setting = null;

            // Finds the first element whose name equals settingName exactly, with a case-sensitive
            // comparison.
            IEnumerator ienumer = clientSection.Settings.GetEnumerator();
            try {
                while (ienumer.MoveNext()) {
                    SettingElement elem = (SettingElement)ienumer.Current;

                    if (elem.Name == settingName) {
                        setting = elem;
                        break;
                    }
                }
            } finally {
                IDisposable disposable = (ienumer as IDisposable);

                if (disposable != null)
                    disposable.Dispose();
            }

            // A new element is built with a value element created from a standalone XmlDocument,
            // so ValueXml has a node to hold the text.
            if (setting == null) {
                setting = new SettingElement(settingName, SettingsSerializeAs.String);
                setting.Value = new SettingValueElement();
                XmlDocument x = new XmlDocument();
                setting.Value.ValueXml = x.CreateElement("value");
                setting.Value.ValueXml.InnerText = settingValue.ToString();
            } else {
                // The existing element is removed and re-added below, so the collection ends with
                // a single entry for this name carrying the new value.
                clientSection.Settings.Remove(setting);
                setting.Value.ValueXml.InnerText = settingValue.ToString();
            }

            clientSection.Settings.Add(setting);
        }

        /// <summary>
        /// Returns the setting's value text, or defaultValue when the setting is absent or any step
        /// throws, including a null section.
        /// </summary>
        static public string ConfigGetValueFromSettings(ClientSettingsSection section, string setting, string defaultValue) {
            try {
                if (section.Settings.Get(setting) != null) {
                    return section.Settings.Get(setting).Value.ValueXml.InnerText;
                }
            } catch {
            }
            return defaultValue;
        }

        /// <summary>
        /// Replaces every occurrence of oldValue, using the given comparison, by copying the
        /// unmatched spans and newValue into a builder. Example: "aXbx" with "x" to "-" under
        /// OrdinalIgnoreCase matches at 1 and 3 and gives "a-b-". A null s returns null.
        /// </summary>
        static public string ReplaceString(string s, string oldValue, string newValue, StringComparison comparisonType) {
            if (s == null)
                return null;

            // An empty oldValue would match at every position and the loop would never advance, so
            // the input is returned unchanged.
            if (string.IsNullOrEmpty(oldValue))
                return s;

            int oldValueLength = oldValue.Length;

            StringBuilder newString = new StringBuilder();
            int start = 0;
            int match = 0;

            while (match != -1) {
                match = s.IndexOf(oldValue, start, comparisonType);

                if (match >= 0) {
                    newString.Append(s, start, match - start);
                    newString.Append(newValue);

                    // Matching resumes after the replaced text, so matches never overlap and
                    // newValue itself is not searched again.
                    start = match + oldValueLength;
                } else {
                    break;
                }
            }

            // Copies the remaining tail after the last match; this is the whole string when there
            // was no match.
            newString.Append(s, start, s.Length - start);
            return newString.ToString();
        }

        /// <summary>
        /// Copies the raw UTF-16 code units, two bytes per char in the machine's byte order, with
        /// no encoding step. For example, "AB" gives 4 bytes. GetString reverses this.
        /// </summary>
        static public byte[] GetBytes(string str) {
            byte[] bytes = new byte[str.Length * sizeof(char)];
            Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);

            return bytes;
        }

        static public string GetString(byte[] bytes) {
            // The char buffer holds bytes.Length / 2 chars, so an odd byte count leaves BlockCopy
            // one byte short of room, and it throws.
            char[] chars = new char[bytes.Length / sizeof(char)];
            Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }

        /// <summary>
        /// Reads the stream 100 bytes at a time into buffer and grows it through the ref parameter,
        /// returning the number of bytes read. The buffer is usually larger than the data, so
        /// callers must use the returned count as the length. The buffer passed in must hold at
        /// least 100 bytes, since the first read asks for 100.
        /// </summary>
        static public int ReadAllBytesFromStream(System.IO.Compression.GZipStream stream, ref byte[] buffer) {
            // Use this method is used to read all bytes from a stream.
            int offset = 0;
            int total = 0;

            int estimatedStreamSize = buffer.Length;

            while (true) {
                int bytesRead = stream.Read(buffer, offset, 100);
                if (bytesRead == 0) {
                    break;
                }

                offset += bytesRead;
                total += bytesRead;

                // Doubling happens before the next read whenever fewer than 100 free bytes would
                // remain. Example: with a 200-byte buffer, the first read brings total to 100, and
                // 100 + 100 >= 200 resizes it to 400.
                if (total + 100 >= estimatedStreamSize) {
                    estimatedStreamSize = (estimatedStreamSize * 2);
                    Array.Resize(ref buffer, estimatedStreamSize);
                }
            }
            return total;
        }

        /// <summary>
        /// Copies in 4096-byte chunks until Read returns 0. The position of src is not reset first,
        /// so copying starts wherever it stands.
        /// </summary>
        static public void CopyTo(Stream src, Stream dest) {
            byte[] bytes = new byte[4096];

            int cnt;

            while ((cnt = src.Read(bytes, 0, bytes.Length)) != 0) {
                dest.Write(bytes, 0, cnt);
            }
        }

        /// <summary>
        /// Encodes the string as UTF-8 and gzips it; DecompressData is the inverse.
        /// </summary>
        static public byte[] CompressData(string str) {
            using (MemoryStream src = new MemoryStream(Encoding.UTF8.GetBytes(str))) {
                using (MemoryStream memoryStream = new MemoryStream()) {
                    using (GZipStream zs = new GZipStream(memoryStream, CompressionMode.Compress)) {
                        IsMiscPT.CopyTo(src, zs);
                    }

                    // ToArray runs after the GZipStream block ends, because disposing it writes
                    // the final compressed block and trailer. MemoryStream.ToArray still works
                    // after the stream has been closed.
                    return memoryStream.ToArray();
                }
            }
        }

        /// <summary>
        /// Input that is not gzip data makes the GZipStream read throw InvalidDataException, which
        /// reaches the caller.
        /// </summary>
        static public string DecompressData(byte[] bytes) {
            using (MemoryStream source = new MemoryStream(bytes)) {
                using (MemoryStream memoryStream = new MemoryStream()) {
                    using (GZipStream zs = new GZipStream(source, CompressionMode.Decompress)) {
                        IsMiscPT.CopyTo(zs, memoryStream);
                    }

                    return Encoding.UTF8.GetString(memoryStream.ToArray());
                }
            }
        }
        
        /// <summary>
        /// Identifies the caller for logging: the authenticated user name if it is not empty,
        /// otherwise the remote IP address as text, otherwise an empty string. A null context also
        /// gives an empty string. The variable ipAddress holds the user name in the first case.
        /// </summary>
        public static string CallingUser(HttpContext context) {
            string ipAddress = String.Empty;

            if (context != null) {
                string strUsername = context.User?.Identity?.Name ?? null;

                ipAddress = strUsername ?? String.Empty;

                if (!string.IsNullOrEmpty(ipAddress)) {
                    return ipAddress;
                }

                IPAddress address = context.Connection?.RemoteIpAddress ?? null;
                if (address != null) {
                    ipAddress = address.ToString() ?? null;
                }
                if (ipAddress == null) {
                    ipAddress = string.Empty;
                }
            }
            return ipAddress;
        }

        /// <summary>
        /// Splits on any of the separators, keeps the first occurrence of each entry by exact,
        /// case-sensitive match, and joins the entries with sep. Example: "a,b;a" with separators
        /// ',' and ';' and sep ',' gives "a,b". Empty entries are kept once. A null csv throws
        /// inside the try, and null is returned.
        /// </summary>
        static public string RemoveDuplicatesFromCsv(string csv, char[] separators, char sep) {
            try {
                var stringList = csv.Split(separators).ToList().Distinct().ToList();
                csv = string.Join(sep.ToString(), stringList.ToArray().Select(a => a.ToString()).ToArray());
            } catch {
            }
            return csv;
        }

        /// <summary>
        /// With a null or empty source, toAppend is returned alone, so no leading separator
        /// appears.
        /// </summary>
        static public string AppendString(string source, string toAppend, string separator) {
            if (string.IsNullOrEmpty(source)) {
                return toAppend;
            }
            return source + separator + toAppend;
        }

        /// <summary>
        /// Returns the request's header value for a certain header name
        /// </summary>
        public static string GetHeaderValue(HttpContext context, string headerName) {
            // A header with several values is joined by StringValues.ToString; a missing header
            // gives an empty string. An exception, such as from a null context, also yields an
            // empty string.
            try {
                return context.Request.Headers[headerName].ToString();
            } catch {
            }
            return String.Empty;
        }

        public static string GetArgs(HttpContext context) {
            string escapedDataString = string.Empty;

            // The query string text includes its leading '?' when one is present;
            // ConvertQueryStringToNvc trims that off.
            var queryString = context.Request.QueryString.ToString();

            return queryString ?? string.Empty;
        }

        /// <summary>
        /// Only the exact lowercase formats "json" and "xml" wrap the text; any other format
        /// returns error unchanged. tag and error are inserted as given. Example in json: tag
        /// "Failed" and error "x" give { "Status" : "Failed",  "Error" : "x" }.
        /// </summary>
        public static string BuildErrorResponse(string tag, string error, string format) {
            string responseText = error;

            try {
                if (format == "json") {
                    responseText = string.Format("{{ \"Status\" : \"{0}\",  \"Error\" : \"{1}\" }}", tag, error);
                } else if (format == "xml") {
                    responseText = string.Format("<status>{0}</status><error>{1}</error>", tag, error);
                }
            } catch {
            }
            return responseText;
        }

        /// <summary>
        /// Entries are split on ';' or ','. An entry containing '/' goes through IpIsInRange, and
        /// every entry is also compared to userIP as a whole, ignoring case.
        /// </summary>
        public static bool IsIpInList(string ips, string userIP) {
            string[] ipArray;
            int i = 0;
            string ip;
            // Empty entries from doubled separators are dropped. A null ips throws here.
            ipArray = ips.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (; i < ipArray.Length; i++) {
                ip = ipArray[i];
                if (ip.Contains("/") && IpIsInRange(ip, userIP) || string.Compare(ip, userIP, true) == 0) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tests CIDR membership by zeroing the host bits of both addresses and comparing the
        /// results. Any parse failure, such as a missing prefix or a bad address, yields false.
        /// </summary>
        public static bool IpIsInRange(string subnet, string ip) {
            try {
                string[] parts = subnet.Split('/');

                // parts[1] holds the number of prefix bits.

                int shiftOperationsCount = 32 - int.Parse(parts[1]);

                // A /0 prefix means every address matches. The early return is also needed because
                // C# masks an int shift count to five bits, so shifting by 32 would leave the
                // value unchanged.
                if (shiftOperationsCount == 32) {
                    return true;
                }

                // Convert the subnet's IP and the target IP into byte arrays
                // in reversed (little-endian) order.

                byte[] subnetBytes = IPAddress.Parse(parts[0]).GetAddressBytes().Reverse().ToArray();
                byte[] ipBytes = IPAddress.Parse(ip).GetAddressBytes().Reverse().ToArray();

                // Shift to right equally to remove the values ahead from
                // comparison and then shift back by equal value which will result
                // in exact result.

                var sourceBytes = BitConverter.ToInt32(subnetBytes.ToArray(), 0) >> shiftOperationsCount << shiftOperationsCount;
                var targetBytes = BitConverter.ToInt32(ipBytes.ToArray(), 0)>> shiftOperationsCount << shiftOperationsCount;
                return sourceBytes == targetBytes;
            } catch {
            }
            return false;
        }

        /// <summary>
        /// Converts an enumerator to it's description
        /// </summary>
        public static string GetEnumDescription(Enum value) {
            // GetField looks up the member by the name ToString gives, so value must be a single
            // declared member. Without a DescriptionAttribute, the member name is returned.
            var attributes = (System.ComponentModel.DescriptionAttribute[])value.GetType().GetField(value.ToString())
              .GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
            if (attributes != null && attributes.Any()) {
                return attributes.First().Description;
            }
            return value.ToString();
        }

        /// <summary>
        /// Null or empty input is false. The anchors make the whole string match a single address,
        /// with no surrounding text.
        /// </summary>
        public static bool IsEmailAddress(string email) {
            return !string.IsNullOrEmpty(email) && Regex.IsMatch(email, @"\A(?:" + reAddress + @")\z");
        }

        public static NameValueCollection ConvertQueryStringToNvc(string query) {
            if (!string.IsNullOrEmpty(query)) {
                // Leading and trailing '&' and '?' are stripped before parsing, so "?a=1&b=2&"
                // yields a=1 and b=2 with values URL-decoded. Empty input gives an empty
                // collection.
                return System.Web.HttpUtility.ParseQueryString(query.Trim(new char[] { '&', '?' }));
            }
            return new NameValueCollection();
        }

        /// <summary>
        /// Picks the largest 1024-based unit that fits and rounds to three decimals. Example: 1536
        /// gives log2 ≈ 10.58, order 1, and 1536 / 1024 = 1.5, so "1.5 KB". Zero is reported as
        /// "N/A", and any exception as "0 B".
        /// </summary>
        public static string ConvertBytesToReadableFormat(long bytes) {
            // Convert the number of bytes to
            // Kilobytes or Megatytes or Gigabytes
            try {
                string[] sizes = { "B", "KB", "MB", "GB", "TB", "PB", "EB", "ZB" };

                if (bytes == 0)
                    return "N/A";
                  
                int order = (int)(Math.Truncate(Math.Log(bytes, 2) / 10));

                double num = bytes / Math.Pow(1024, order);

                num = Math.Round(num, 3);

                // double.ToString uses the current culture, so the decimal mark can be a comma.
                var s = num.ToString() + " " + sizes[order];

                return s;
            } catch {
            }
            return "0 B";
        }

        /// <summary>
        /// Trim already removes whitespace at both ends, including '\r' and '\n'. Null or empty
        /// input is returned as is.
        /// </summary>
        public static string TrimAll(string val) {
            if (!string.IsNullOrEmpty(val)) {
                return val.Trim().TrimStart(new char[] { '\r', '\n' });
            }
            return val;
        }

        /// <summary>
        /// Drops null and empty entries, and any entry containing mailto, ignoring case.
        /// </summary>
        public static List<string> ProcessEmailRecipients(List<string> recipients) {
            // Always returns a new list, which is empty for null input.
            List<string> finalRecipients = new List<string>();

            if (recipients != null) {
                foreach (var recipient in recipients) {
                    if (!string.IsNullOrEmpty(recipient)) {
                        if (!Regex.IsMatch(recipient, "([Mm][Aa][Ii][Ll][Tt][Oo])")) {
                            finalRecipients.Add(recipient);
                        
                        }
                    }
                }
            }
            return finalRecipients;
        }

        /// <summary>
        /// Doubles each single quote, the form a single-quoted SQL literal uses. For example,
        /// "O'Brien" becomes "O''Brien".
        /// </summary>
        public static string EscapeSingleQuotes(string input) {
            if (string.IsNullOrEmpty(input)) {
                return input;
            }

            return input.Replace("'", "''");
        }

        /// <summary>
        /// Pulls address-shaped substrings out of a ';' or ',' separated list and validates each
        /// one with MimeKit. Returns them in order of first appearance, with duplicates removed
        /// ignoring case. Blank input gives an empty array.
        /// </summary>
        public static string[] SplitEmailRecipients(string recipients) {
            if (string.IsNullOrWhiteSpace(recipients)) {
                return new string[0];
            }

            recipients = recipients.Replace(";", ",");

            List<string> result = new List<string>();
            const string pattern = @"(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*|""(?:[\x01-\x08\x0b\x0c\x0e-\x1f\x21\x23-\x5b\x5d-\x7f]|\\[\x01-\x09\x0b\x0c\x0e-\x7f])*"")@(?:(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?|\[(?:(?:(2(5[0-5]|[0-4][0-9])|1[0-9][0-9]|[1-9]?[0-9]))\.){3}(?:(2(5[0-5]|[0-4][0-9])|1[0-9][0-9]|[1-9]?[0-9])|[a-z0-9-]*[a-z0-9]:(?:[\x01-\x08\x0b\x0c\x0e-\x1f\x21-\x5a\x53-\x7f]|\\[\x01-\x09\x0b\x0c\x0e-\x7f])+)\])";
            // IgnoreCase is needed because the pattern lists only lowercase letters.
            var matches = Regex.Matches(recipients, pattern, RegexOptions.IgnoreCase);
            // Cloning keeps the shared ParserOptions.Default unchanged when
            // AllowAddressesWithoutDomain is switched off.
            var parserOptions = ParserOptions.Default.Clone();
            parserOptions.AllowAddressesWithoutDomain = false;

            foreach (var match in matches.Cast<Match>()) {
                var email = match.Value.Trim().Trim('"');
                if (!string.IsNullOrEmpty(email)) {
                    if (!email.Contains(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", StringComparison.OrdinalIgnoreCase)) {
                        try {
                            // An address MailboxAddress rejects throws, and the empty catch drops
                            // it from the result.
                            MailboxAddress address = MailboxAddress.Parse(parserOptions, email);

                            // Adicionar endereço à lista
                            result.Add(address.ToString());
                        } catch {
                        }
                    }
                }
            }

            // Remover endereços duplicados e retornar
            return result.Distinct(StringComparer.OrdinalIgnoreCase).ToArray();

        }

        /// <summary>
        /// True only for a non-empty string made entirely of '\0' chars. For example, "\0\0" is
        /// true, "a\0" is false, and "" is false.
        /// </summary>
        public static bool IsNullByteString(string value) {
            if (string.IsNullOrEmpty(value)) {
                return false;
            }

            foreach (char c in value) {
                if (c != '\0') {
                    return false;
                }
            }

            return true;

        }
    }
}
