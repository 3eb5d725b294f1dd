/*
 * Static helpers that mask credentials in connection strings, edit configuration files through
 * XmlDocument or System.Configuration, convert strings to and from bytes and gzip data, read
 * values from an ASP.NET Core request, match client IPs against an allow-list, and normalise email
 * recipient lists. Most keys, XPath queries and format strings come from
 * ResourceStrings.GetMessage, so the exact text matched lives in that table. The members keep no
 * shared state beyond the MailFormat constant. Some helpers call others here: UpdateConfigSettings
 * writes through SaveUserSettingDefault, CompressData and DecompressData both stream through
 * CopyTo, and IsIpInList defers ranged entries to IpIsInRange. Several helpers swallow errors and
 * return false or a default, while UpdateConnectionString and UpdateConfigSettings let exceptions
 * reach the caller.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Collections.Specialized;

using System.Xml;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Net;
using System.Security.Principal;
using System.Linq;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Web;
using Newtonsoft.Json.Linq;
using Google.Apis.Auth.OAuth2;
using Microsoft.AspNetCore.Http;
using System.Runtime.InteropServices;
using MimeKit;
using System.Net.Sockets;
using System.Net.Http.Headers;
using System.Net.Http;

namespace IsUtils
{
    /// <summary>
    /// Holds no instance state; every member is static, so it is used without creating an instance.
    /// </summary>
    public class IsMiscPT
    {
        /// <summary>
        /// Pattern used by IsEmailAddress: a local part of atoms joined by single dots, then '@',
        /// then one or more dot-terminated labels and a final label that starts and ends with a
        /// letter or digit.
        /// </summary>
        private const string MailFormat = @"[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[A-Za-z0-9](?:[A-Za-z0-9-]*[A-Za-z0-9])?\.)+[A-Za-z0-9](?:[A-Z-a-z0-9-]*[A-Za-z0-9])?";

        /*----------------------------------------------------------------------------
        Shell API IsOS
        ----------------------------------------------------------------------------*/
        [DllImport("shlwapi.dll", SetLastError = true, EntryPoint = "#437")]
        private static extern bool IsOS(int os);
        // OS_ANYSERVER
        private const int OsAnyServer = 29;
        //------------------------------------------------------

        public static bool IsTrue(int nVal1, int nVal2)
        {
            // True when the set bits of one argument are a subset of the other's. IsTrue(4, 6)
            // gives 4 & 6 = 4, equal to nVal1, so true; IsTrue(1, 6) gives 0, equal to neither, so
            // false. Zero is a subset of any value, so IsTrue(0, x) is always true.
            if (((nVal1 & nVal2) == nVal1) || ((nVal1 & nVal2) == nVal2))
            {
                return true;
            }
            return false;
        }

        public static bool CompareFlag(int n1, int n2)
        {
            // Zero is handled apart from the subset test: CompareFlag(0, 5) is false and
            // CompareFlag(0, 0) is true. Non-zero values use the same subset rule as IsTrue, so
            // CompareFlag(3, 1) gives 3 & 1 = 1, equal to n2, and returns true.
            if ((n1 == 0) || (n2 == 0))
            {
                return (n1 == n2);
            }
            else if (((n1 & n2) == n2) || ((n1 & n2) == n1))
            {
                return true;
            }
            return false;
        }

        // Replace just the password with stars from a connection string
        public static string HideConnectionStringPassword(string connectionString)
        {
            int nPass;
            string strPass = ResourceStrings.GetMessage(31912);
            int nStart = -1;
            int nLength = -1;
            // Only the first occurrence of the key is masked. A null connectionString throws here,
            // because nothing checks it first.
            nPass = connectionString.IndexOf(strPass);
            if (nPass.Equals(-1))
            {
                return connectionString;
            }
            // The search for ';' starts at the key, so the value runs to the next semicolon, or to
            // the end of the string when the key is in the last pair.
            int nEnd = connectionString.IndexOf(';', nPass);
            if (!nEnd.Equals(-1))
            {
                nStart = nPass + strPass.Length;
                nLength = nEnd - nStart;
            }
            else
            {
                nStart = nPass + strPass.Length;
                nLength = connectionString.Length - nStart;
            }
            StringBuilder sb = new StringBuilder(connectionString);
            // Characters are replaced one for one, so the length stays the same. With the key at
            // index 10, a key length of 9 and the next ';' at 25, indexes 19 through 24 become
            // '*'.
            for (int c = nStart; c < (nStart + nLength); c++)
            {
                sb[c] = '*';
            }
            return sb.ToString();
        }

        // Replace the password and the data source with stars from a connection string
        public static string HideConnectionStringInfo(string connectionString)
        {
            //check if the string is empty
            if (string.IsNullOrWhiteSpace(connectionString)) return connectionString;
            // Each of the four keys is searched and masked in turn on the same builder.
            string[] key = new string[] { ResourceStrings.GetMessage(31938), ResourceStrings.GetMessage(31969), ResourceStrings.GetMessage(32166), ResourceStrings.GetMessage(32761) };
            StringBuilder sb = new StringBuilder(connectionString);
            int indexLen = 0, count = 0, indexEnd = 0, indexStart = 0;
            for (int i = 0; i < key.Length; i++)
            {
                // The builder is read again for each key, so earlier masking is already visible.
                // Matching ignores case and finds only the first occurrence of each key.
                indexLen = sb.ToString().IndexOf(key[i], StringComparison.OrdinalIgnoreCase);
                if (indexLen != -1)
                {
                    indexStart = indexLen + key[i].Length;
                    indexEnd = sb.ToString().IndexOf(';', indexStart);
                    if (indexEnd != -1)
                    {
                        count = (indexEnd - indexStart);
                    }
                    else
                    {
                        count = (sb.Length - indexStart);
                    }

                    // With a key ending at index 30 and no later ';', count is sb.Length - 30, so
                    // everything to the end is starred.
                    for (int j = indexStart; j < (indexStart + count); j++)
                    {
                        sb[j] = '*';
                    }
                }
            }
            return sb.ToString();
        }

        // Add a connection string to the configuration
        public static void AddConnectionString(System.Configuration.Configuration config, string name, string connectionString, string providerName)
        {
            try
            {
                System.Configuration.ConnectionStringSettings settings = new ConnectionStringSettings(name, connectionString, providerName);
                // The configuration is only changed in memory; the caller has to save it. Any
                // exception is swallowed, so the caller cannot tell whether the entry was added.
                config.ConnectionStrings.ConnectionStrings.Add(settings);
            }
            catch { }
        }

        public static bool UpdateWebServiceSettings(string configFile, Dictionary<string, string> properties)
        {
            bool result = false;
            try
            {
                // The text read here is discarded. The call makes a missing or unreadable file
                // throw into the catch, which returns false.
                File.ReadAllText(configFile, Encoding.UTF8);
                XmlDocument doc = IsXml.LoadDocument(configFile);
                // First, we need to get all setting tags
                foreach (XmlNode node in doc.SelectNodes(ResourceStrings.GetMessage(30831)))
                {
                    // Every matched setting node is checked against every key, with an ordinal,
                    // case-sensitive comparison.
                    string name = IsXml.GetAttribute(node, ResourceStrings.GetMessage(30912), string.Empty);
                    foreach (var prop in properties)
                    {
                        if (string.Equals(name, prop.Key))
                        {
                            // If the matching node lacks the selected child, the
                            // NullReferenceException lands in the catch. Because Save comes after
                            // the loop, nothing is written and false is returned. Keys that match
                            // no node are ignored; nothing is added for them.
                            node.SelectSingleNode(ResourceStrings.GetMessage(31157)).InnerText = prop.Value;
                            break;
                        }
                    }
                }
                // The file is saved only when the whole loop succeeded, so it is never written
                // half-updated.
                doc.Save(configFile);
                result = true;
            }
            catch { }
            return result;
        }

        public static bool UpdateWebAppSettings(string configFile, Dictionary<string, string> properties)
        {
            bool result = false;
            try
            {
                File.ReadAllText(configFile, Encoding.UTF8);
                XmlDocument doc = IsXml.LoadDocument(configFile);
                // The node list is queried once, before any property is handled.
                XmlNodeList appSettingsNodes = doc.SelectNodes(ResourceStrings.GetMessage(31190));
                bool found = false;
                foreach (var prop in properties)
                {
                    // The flag is reset for each property, so every key is either updated in place
                    // or appended.
                    found = false;
                    foreach (XmlNode node in appSettingsNodes)
                    {
                        if (string.Equals(IsXml.GetAttribute(node, ResourceStrings.GetMessage(31675), string.Empty), prop.Key))
                        {
                            IsXml.SetAttribute(node, ResourceStrings.GetMessage(31679), prop.Value);
                            found = true;
                            break;
                        }
                    }
                    // Unlike UpdateWebServiceSettings, a key with no matching entry gets a new
                    // node instead of being ignored.
                    if (!found)
                    {
                        // Not found, add a new entry
                        XmlNode eNodes = doc.SelectSingleNode(ResourceStrings.GetMessage(31669));
                        XmlNode newNode = IsXml.FindOrAppend(doc, eNodes, ResourceStrings.GetMessage(31696));
                        // The overload that takes the document is used for the new node, and both
                        // key and value attributes are written.
                        IsXml.SetAttribute(doc, newNode, ResourceStrings.GetMessage(31675), prop.Key);
                        IsXml.SetAttribute(doc, newNode, ResourceStrings.GetMessage(31679), prop.Value);
                    }
                }
                // Any failure before this point skips the save and leaves the result false.
                doc.Save(configFile);
                result = true;
            }
            catch { }
            return result;
        }

        public static bool IsWindows2012()
        {
            bool r2012 = false;
            try
            {
                var OS = System.Environment.OSVersion;
                IsMiscPT.IsOS(IsMiscPT.OsAnyServer);
                // Only a reported version of exactly 6.2 sets the result; any exception leaves it
                // false.
                if ((OS.Version.Major == 6) && (OS.Version.Minor == 2))
                {
                    // Windows 2012 detected
                    r2012 = true;
                }
            }
            catch { }
            return r2012;
        }

        public static bool IsMsAccessACEProviderInstalled()
        {
            // True as soon as any one of the three resource paths exists.
            if (IsFile.Exists(ResourceStrings.GetMessage(25086)) ||
                IsFile.Exists(ResourceStrings.GetMessage(26721)) ||
                IsFile.Exists(ResourceStrings.GetMessage(26739))
                )
            {
                return true;
            }
            return false;
        }

        // check if web.config has <connectionStrings><add .../><add ... /></connectionStrings> section
        public static bool ConnectionStringsExist(string webConfig)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // A missing file or malformed XML throws and ends in the catch, which gives false.
                doc.Load(webConfig);
                XmlNode node = doc.SelectSingleNode(ResourceStrings.GetMessage(27059));
                // At least one child node must be present; an empty section gives false. Comment
                // nodes also count as children.
                if ((node != null) && (node.ChildNodes.Count > 0))
                {
                    return true;
                }
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// The values are powers of two, but UpdateConnectionString compares with ==, so only a
        /// plain MsAccess or SqlServer value writes entries. Upgrade or a combined value only
        /// clears (when requested) and saves.
        /// </summary>
        public enum DbType { MsAccess = 1, SqlServer = 2, Upgrade = 4 }
        // update web.config connectionStrings section for a given list of connection strings
        public static void UpdateConnectionString(string webConfig, DbType dbType, string dbServer, string dbName, string dbUser, string dbPwd,
            List<string> connectionStrings, bool includeProvider, bool clearConnectionStrings)
        {
            System.Configuration.Configuration config = null;
            try
            {
                // A missing file returns silently, with nothing created.
                if (!File.Exists(webConfig))
                    return;

                // Pointing all three file names at webConfig makes it the only file that is opened
                // and saved.
                System.Configuration.ExeConfigurationFileMap configMap = new ExeConfigurationFileMap();
                configMap.ExeConfigFilename = webConfig;
                configMap.LocalUserConfigFilename = webConfig;
                configMap.MachineConfigFilename = webConfig;
                config = ConfigurationManager.OpenMappedExeConfiguration(configMap, ConfigurationUserLevel.None);

                // Clear all
                if (clearConnectionStrings)
                {
                    // Clearing happens before the writes, so afterwards the section holds only the
                    // entries written below.
                    ConnectionStringsSection connStrSection = config.ConnectionStrings;
                    connStrSection.ConnectionStrings.Clear();
                }
                // Now, write all values
                if (dbType == DbType.MsAccess)
                {
                    foreach (string str in connectionStrings)
                    {
                        string provider = "";
                        // The provider string depends on whether the platform is 64-bit. It is
                        // chosen inside the loop but comes out the same on every pass.
                        if (IsMis.IsWindows64())
                        {
                            provider = ResourceStrings.GetMessage(27120);
                        }
                        else
                        {
                            provider = ResourceStrings.GetMessage(27167);
                        }
                        // This format is filled with provider, server, user and password; dbName
                        // is not passed for Access.
                        CustomDataManagerPT.UpdateConnectionString(config, str, string.Format(ResourceStrings.GetMessage(27175), provider, dbServer, dbUser, dbPwd), ResourceStrings.GetMessage(27319));
                    }
                    // After the named entries, one more entry with a fixed name is always written,
                    // formatted with an empty argument.
                    CustomDataManagerPT.UpdateConnectionString(config, ResourceStrings.GetMessage(6314), string.Format(ResourceStrings.GetMessage(1483), string.Empty), ResourceStrings.GetMessage(1647));
                }
                else if (dbType == DbType.SqlServer)
                {
                    foreach (string str in connectionStrings)
                    {
                        // Both formats receive the same four arguments; includeProvider only picks
                        // which template is used.
                        if (includeProvider)
                        {
                            CustomDataManagerPT.UpdateConnectionString(config, str, string.Format(ResourceStrings.GetMessage(1653),
                                dbServer, dbName, dbUser, dbPwd), ResourceStrings.GetMessage(27319));
                        }
                        else
                        {
                            CustomDataManagerPT.UpdateConnectionString(config, str, string.Format(ResourceStrings.GetMessage(3422), dbServer,
                                dbName, dbUser, dbPwd), ResourceStrings.GetMessage(27319));
                        }
                    }
                    // The fixed-name entry always uses the template without the includeProvider
                    // choice.
                    CustomDataManagerPT.UpdateConnectionString(config, ResourceStrings.GetMessage(6314), string.Format(ResourceStrings.GetMessage(3422), dbServer, dbName, dbUser, dbPwd), ResourceStrings.GetMessage(1647));
                }
                // Modified mode writes only the changed sections back to webConfig.
                config.Save(ConfigurationSaveMode.Modified);
            }
            catch (Exception ex)
            {
                // Any failure, including an invalid configuration file, reaches the caller.
                throw ex;
            }
        }

        // Update all settings (General) to values present in the 'properties' dictionary
        public static void UpdateConfigSettings(string webConfig, string clientSectionName, Dictionary<string, string> properties)
        {
            System.Configuration.Configuration config = null;
            System.Configuration.ClientSettingsSection settingsNode = null;

            try
            {
                if (!File.Exists(webConfig))
                    return;

                System.Configuration.ExeConfigurationFileMap configMap = new ExeConfigurationFileMap();
                configMap.ExeConfigFilename = webConfig;
                configMap.LocalUserConfigFilename = webConfig;
                configMap.MachineConfigFilename = webConfig;
                config = ConfigurationManager.OpenMappedExeConfiguration(configMap, ConfigurationUserLevel.None);

                // With null properties no section is read, but the configuration is still saved
                // below.
                if (properties != null)
                {
                    // Let's suppose clientSectionName defines the Client Setting name (not the Server Settings)
                    settingsNode = (System.Configuration.ClientSettingsSection)config.GetSection(clientSectionName);

                    // A missing section leaves the file's settings unchanged.
                    if (settingsNode != null)
                    {
                        foreach (var val in properties)
                        {
                            SaveUserSettingDefault(settingsNode, val.Key, val.Value);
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

        // Update compilationmode for all discovered compilation nodes
        public static void UpdateCompilerVersion(string webConfigFile)
        {
            try
            {
                XmlDocument webConfigDoc = new XmlDocument();
                webConfigDoc.Load(webConfigFile);

                XmlNodeList configNodes = webConfigDoc.SelectNodes(ResourceStrings.GetMessage(3754));
                if (configNodes != null)
                {
                    foreach (XmlNode xmlElement in configNodes)
                    {
                        // Nodes without the attribute are left untouched; only existing attributes
                        // are overwritten.
                        XmlAttribute compNode = xmlElement.Attributes[ResourceStrings.GetMessage(3804)];
                        if (compNode != null)
                        {
                            string version = ResourceStrings.GetMessage(3867);
                            compNode.Value = version;
                        }
                    }
                }
                // Any failure in loading or updating skips this save and is swallowed.
                webConfigDoc.Save(webConfigFile);
            }
            catch { }
        }

        // Save the value of a setting in the client section
        public static void SaveUserSettingDefault(System.Configuration.ClientSettingsSection clientSection, string settingName, object settingValue)
        {
            if (clientSection == null)
                return;
            System.Configuration.SettingElement setting = null;
            // A linear search with an ordinal, case-sensitive name comparison; the first match
            // wins.
            foreach (System.Configuration.SettingElement el in clientSection.Settings)
            {
                if (string.Equals(el.Name, settingName))
                {
                    setting = el;
                    break;
                }
            }
            // A new setting is serialised as a string, and its value element is built from a
            // separate XmlDocument. A null settingValue throws at ToString on either path.
            if (setting == null)
            {
                // Not found, add a new entry to the client section
                setting = new System.Configuration.SettingElement(settingName, System.Configuration.SettingsSerializeAs.String);
                setting.Value = new System.Configuration.SettingValueElement();
                XmlDocument newDoc = new XmlDocument();
                // A new value is stored as InnerText, like an existing value below, so markup in
                // the value is escaped.
                setting.Value.ValueXml = newDoc.CreateElement(ResourceStrings.GetMessage(2110));
                setting.Value.ValueXml.InnerText = settingValue.ToString();
            }
            else
            {
                // Remove the entry if the setting already exists
                clientSection.Settings.Remove(setting);
                // The existing element is updated after removal and added back below, so both
                // paths end at the same Add.
                setting.Value.ValueXml.InnerText = settingValue.ToString();
            }
            clientSection.Settings.Add(setting);
        }

        // Given a client settings section and a setting name, return the value for that name
        public static string ConfigGetValueFromSettings(System.Configuration.ClientSettingsSection section, string setting, string defaultValue)
        {
            try
            {
                // A null section or a missing value element throws into the catch and yields
                // defaultValue.
                if (section.Settings.Get(setting) != null)
                {
                    // InnerXml returns markup rather than text. A value saved through InnerText as
                    // "a<b" is read back as "a&lt;b".
                    return section.Settings.Get(setting).Value.ValueXml.InnerXml;
                }
            }
            catch { }
            return defaultValue;
        }

        public static string ReplaceString(string s, string oldValue, string newValue, StringComparison comparisonType)
        {
            if (s == null)
            {
                return null;
            }
            // Null, empty or whitespace-only oldValue returns s unchanged, which also prevents an
            // endless loop on an empty match.
            if (!string.IsNullOrWhiteSpace(oldValue))
            {
                var oldValueLen = oldValue.Length;
                var offset = 0;
                StringBuilder builder = new StringBuilder();
                while (true)
                {
                    // Matches are found left to right without overlap. With s "aXbxc", oldValue
                    // "x", newValue "-" and OrdinalIgnoreCase, the result is "a-b-c".
                    var index = s.IndexOf(oldValue, offset, comparisonType);
                    if (index == -1)
                    {
                        builder.Append(s, offset, s.Length - offset);
                        break;
                    }
                    builder.Append(s, offset, index - offset);
                    builder.Append(newValue);
                    // The search resumes just past the replaced text, so text inserted from
                    // newValue is never matched again.
                    offset = index + oldValueLen;
                }
                return builder.ToString();
            }
            return s;
        }

        /// <summary>
        /// Convert a string to a byte array
        /// </summary>
        /// <param name="str">The string to convert</param>
        /// <returns>The converted byte[]</returns>
        public static byte[] GetBytes(string str)
        {
            // Copies the raw UTF-16 code units at two bytes per char, in the machine's byte order
            // and with no encoding step. "abc" becomes 6 bytes. A null string throws.
            byte[] bytes = new byte[str.Length * sizeof(char)];
            System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// Convert a byte array to a string
        /// </summary>
        /// <param name="bytes">The byte[] to convert</param>
        /// <returns>The converted string</returns>
        public static string GetString(byte[] bytes)
        {
            // Reverses GetBytes. An odd byte count throws, because the copy length is then larger
            // than the char array can hold.
            char[] chars = new char[bytes.Length / sizeof(char)];
            System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }

        public static int ReadAllBytesFromStream(GZipStream stream, ref byte[] buffer)
        {
            int offset = 0;
            int totalCount = 0;
            // The buffer is passed by ref because Array.Resize replaces it with a new array. It
            // must start with at least 100 bytes, since each read asks for 100.
            int size = buffer.Length;
            while (true)
            {
                // Reads at most 100 bytes per call, placed right after the data already read.
                int bytesRead = stream.Read(buffer, offset, 100);

                if (bytesRead.Equals(0))
                {
                    break;
                }

                offset += bytesRead;
                totalCount += bytesRead;

                // The buffer doubles whenever fewer than 100 free bytes would remain, so the next
                // 100-byte read always fits. Starting at 200, the first 100 bytes give 100 + 100
                // >= 200, so it grows to 400. The return value counts data bytes; the buffer may
                // be larger.
                if (totalCount + 100 >= size)
                {
                    size *= 2;
                    Array.Resize(ref buffer, size);
                }
            }

            return totalCount;
        }

        public static void CopyTo(Stream src, Stream dest)
        {
            byte[] bytes = new byte[4096];

            int cnt;

            // Copies 4096-byte chunks until Read returns 0. Neither stream is rewound or flushed.
            while ((cnt = src.Read(bytes, 0, bytes.Length)) != 0)
            {
                dest.Write(bytes, 0, cnt);
            }
        }

        /// <summary>
        /// Compress a string
        /// </summary>
        /// <param name="str">The string to compress</param>
        /// <returns>The compressed data</returns>
        public static byte[] CompressData(string str)
        {
            using (MemoryStream orgStream = new MemoryStream(Encoding.UTF8.GetBytes(str)))
            {
                using (MemoryStream outStream = new MemoryStream())
                {
                    // The gzip stream has to be disposed before ToArray so its final block and
                    // footer are written. Disposing it also closes outStream, and
                    // MemoryStream.ToArray still works after that.
                    using (GZipStream tinyStream = new GZipStream(outStream, System.IO.Compression.CompressionMode.Compress))
                    {
                        CopyTo(orgStream, tinyStream);
                    }

                    // The input text is UTF-8 encoded before compression, and DecompressData
                    // decodes it the same way.
                    return outStream.ToArray();
                }
            }
        }

        /// <summary>
        /// Decompress data to a string
        /// </summary>
        /// <param name="bytes">The bytes to Decompress</param>
        /// <returns>The decompressed string</returns>
        public static string DecompressData(byte[] bytes)
        {
            using (MemoryStream inStream = new MemoryStream(bytes))
            {
                using (MemoryStream outStream = new MemoryStream())
                {
                    // Data that is not valid gzip throws here, and the exception reaches the
                    // caller.
                    using (GZipStream inStream2 = new GZipStream(inStream, System.IO.Compression.CompressionMode.Decompress))
                    {
                        CopyTo(inStream2, outStream);
                    }

                    // UTF-8 decoding matches the encoding CompressData uses.
                    return Encoding.UTF8.GetString(outStream.ToArray());
                }
            }
        }

        public static string CallingUser(HttpContext context)
        {
            string result = string.Empty;
            if (context != null)
            {
                var iPrincipal = context.User;
                // A null context gives an empty string. The result is also empty when there is
                // neither a user name nor a remote address.
                result = (iPrincipal?.Identity?.Name) ?? string.Empty;
                // When no user name is present, the remote IP address is returned instead.
                if (string.IsNullOrWhiteSpace(result))
                {
                    var connection = context.Connection;
                    result = (connection?.RemoteIpAddress?.ToString()) ?? string.Empty;
                }
            }
            return result;
        }

        public static string RemoveDuplicatesFromCsv(string csv, char[] separators, char sep)
        {
            try
            {
                // Splits on any of the separator chars and keeps the first occurrence of each
                // value, in order, with case-sensitive comparison and no trimming. "a;;b;a;" with
                // separators { ';' } and sep ',' becomes "a,,b". A null csv throws into the catch
                // and comes back as null.
                var values = csv.Split(separators).ToList().Distinct().ToList();
                csv = string.Join(sep.ToString(), values.Select(v => v.ToString()).ToArray());
            }
            catch { }
            return csv;
        }

        public static string AppendString(string source, string toAppend, string separator)
        {
            // A whitespace-only source is dropped, not joined: AppendString("  ", "x", ",") gives
            // "x", while AppendString("a", "x", ",") gives "a,x".
            if (string.IsNullOrWhiteSpace(source))
                return toAppend;
            return String.Join(separator, source, toAppend);
        }

        public static string GetHeaderValue(HttpContext context, string headerName)
        {
            try
            {
                // Header values are converted to a single string. Any exception, such as from a
                // null context, gives an empty string.
                return context.Request.Headers[headerName];
            }
            catch { }
            return string.Empty;
        }

        public static string GetArgs(HttpContext context)
        {
            // Nothing guards against a null context here. The text includes the leading '?' when a
            // query is present; ConvertQueryStringToNvc trims it.
            var requestQueryArgs = context.Request.QueryString;
            return requestQueryArgs.ToString();
        }

        /// <summary>
        /// Create an error response message in the given format
        /// </summary>
        /// <param name="tag">The tag to return in the message</param>
        /// <param name="error">The result value of the call</param>
        /// <param name="format">The format of the message</param>
        public static string BuildErrorResponse(string tag, string error, string format)
        {
            string response = error;
            try
            {
                // Format names are compared ordinally and are case-sensitive. Any other format
                // returns error unchanged, as does a formatting failure caught below.
                if (string.Equals(format, ResourceStrings.GetMessage(2461)))
                {
                    response = string.Format(ResourceStrings.GetMessage(2468), tag, error);
                }
                else if (string.Equals(format, ResourceStrings.GetMessage(2592)))
                {
                    response = string.Format(ResourceStrings.GetMessage(2626), tag, error);
                }
            }
            catch { }
            return response;
        }

        public static bool IsIpInList(string ips, string userIP)
        {
            string[] array = ips.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < array.Length; ++i)
            {
                string elem = array[i];
                // Entries containing the range marker go to IpIsInRange.
                bool isRange = elem.Contains(ResourceStrings.GetMessage(12366));
                // A range entry that fails the range test still gets the exact comparison. Plain
                // entries match while ignoring case.
                if ((isRange && IpIsInRange(elem, userIP)) || (string.Compare(elem, userIP, true) == 0))
                {
                    // found
                    return true;
                }
            }
            return false;
        }

        public static bool IpIsInRange(string subnet, string ip)
        {
            int bits = 0;
            bool ret = false;
            try
            {
                // Expects "address/prefix". A missing prefix, a bad number or an unparsable
                // address throws and gives false.
                string[] parts = subnet.Split('/', StringSplitOptions.None);

                // bits is the number of host bits: a prefix of 24 gives 8, and a prefix of 0 gives
                // 32.
                bits = 32 - int.Parse(parts[1]);

                // A C# int shift uses only the low five bits of its count, so shifting by 32 would
                // change nothing; that case is decided here.
                if (bits == 32)
                {
                    // a zero length mask matches every address
                    ret = true;
                }
                else
                {
                    // The address bytes arrive in network order and are reversed so BitConverter
                    // builds the numeric IPv4 value. Shifting right then left clears the host
                    // bits.
                    int offset = BitConverter.ToInt32(IPAddress.Parse(parts[0]).GetAddressBytes().Reverse().ToArray(), 0) >> bits << bits;

                    int min = BitConverter.ToInt32(IPAddress.Parse(ip).GetAddressBytes().Reverse().ToArray(), 0) >> bits << bits;

                    ret = (offset == min);
                }
            }
            catch { return false; }
            return ret;
        }


        /// <summary>
        /// Returns the Description attribute of an Enum.
        /// </summary>
        /// <param name="value">The Enum value.</param>
        public static string GetEnumDescription(Enum value)
        {
            //Get the System.Type
            Type type = value.GetType();
            //Get the name of the Enum value
            string name = value.ToString();
            // Reflection looks up the enum field with the same name as the value and reads its
            // DescriptionAttribute instances.
            var attributes = type.GetField(name).GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];
            //Return the first Description attribute of the field
            if (attributes != null)
            {
                if (attributes.Any())
                {
                    return attributes.First().Description;
                }
            }
            // Without a Description attribute the value's name is returned.
            return value.ToString();
        }

        // validate format of address
        public static bool IsEmailAddress(string email)
        {
            // The pattern has no anchors, so any string that contains an address-shaped part
            // passes. Null, empty or whitespace input is rejected first.
            return !string.IsNullOrWhiteSpace(email) && Regex.IsMatch(email, IsMiscPT.MailFormat);
        }

        // Parse a query string into a name/value collection
        public static NameValueCollection ConvertQueryStringToNvc(string query)
        {
            if (!string.IsNullOrWhiteSpace(query))
            {
                // Leading '&' and '?' characters are removed in any mix, so GetArgs output can be
                // passed in directly. Names and values come back URL-decoded.
                return HttpUtility.ParseQueryString(query.TrimStart('&', '?'));
            }
            return new NameValueCollection();
        }

        public static string ConvertBytesToReadableFormat(long bytes)
        {
            try
            {
                string[] sizes = { ResourceStrings.GetMessage(12560), ResourceStrings.GetMessage(12566), ResourceStrings.GetMessage(12591), ResourceStrings.GetMessage(16106), ResourceStrings.GetMessage(16143), ResourceStrings.GetMessage(16130), ResourceStrings.GetMessage(16133), ResourceStrings.GetMessage(16232) };
                // Zero returns its own string, because the logarithm of 0 is not finite.
                if (bytes == 0) return ResourceStrings.GetMessage(16235);
                // The unit index is floor(log2(bytes) / 10). For 1536 bytes, log2 is about 10.58,
                // giving index 1 and divisor 1024, so the result is "1.5" plus the separator and
                // the second unit.
                int sizeInd = (int)Math.Floor(Math.Log(bytes, 2) / 10);
                double p = Math.Pow(1024, sizeInd);
                // The value is rounded to three decimal places and printed with the current
                // culture's number format.
                var s = Math.Round(bytes / p, 3);
                return string.Concat(s.ToString(), ResourceStrings.GetMessage(16252), sizes[sizeInd]);
            }
            catch { }
            // Any failure returns this fallback text.
            return ResourceStrings.GetMessage(16254);
        }

        // Trim a string of spaces and trailing newline characters.
        public static string TrimAll(string val)
        {
            if (!string.IsNullOrWhiteSpace(val))
            {
                // Whitespace-only input is returned as it is, not reduced to an empty string.
                val = val.Trim().TrimEnd('\r', '\n');
            }
            return val;
        }

        // Return the not empty email addresses of the provided list, except a reserved entry.
        public static List<string> ProcessEmailRecipients(List<string> recipients)
        {
            List<string> newRecipients = [];
            if (recipients != null)
            {
                foreach (var m in recipients)
                {
                    if (!string.IsNullOrWhiteSpace(m))
                    {
                        // Blank entries and the reserved entry (matched while ignoring case) are
                        // skipped. Order is kept and duplicates remain. A null list gives an empty
                        // list.
                        if (string.Compare(m, ResourceStrings.GetMessage(16274), true) != 0)
                        {
                            newRecipients.Add(m);
                        }
                    }
                }
            }
            return newRecipients;
        }

        /// <summary>
        /// Escape MySQL settings file values which contain single quotes.
        /// </summary>
        /// <param name="input">String to replace.</param>
        /// <returns>String with single quotes replaced.</returns>
        public static string EscapeSingleQuotes(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                return input;
            }
            // Every occurrence of the first resource string is replaced with the second.
            return input.Replace(ResourceStrings.GetMessage(16343), ResourceStrings.GetMessage(14436));
        }

        /// <summary>
        /// Split an email recipient string into an array based upon the ; seperator. This takes care of escaped ; seperators that are in the To: display part of the email
        /// </summary>
        /// <param name="recipients">The string to split</param>
        /// <returns>An array of email recipients</returns>
        public static string[] SplitEmailRecipients(string recipients)
        {
            if (string.IsNullOrEmpty(recipients))
            {
                return new string[0];
            }
            // Escaped separators are rewritten before matching, so they are not treated as
            // boundaries between recipients.
            recipients = recipients.Replace(ResourceStrings.GetMessage(9596), ResourceStrings.GetMessage(9603));
            List<string> emailAddresses = [];
            string regexString = ResourceStrings.GetMessage(9640);
            // The default options are cloned so that changing AllowAddressesWithoutDomain does not
            // affect other MimeKit users.
            var parserOptions = ParserOptions.Default.Clone();
            parserOptions.AllowAddressesWithoutDomain = false;
            foreach (Match match in Regex.Matches(recipients, regexString))
            {
                // Each match's named group is one candidate recipient. Blank candidates and those
                // starting with the resource prefix, ignoring case, are skipped.
                var recipient = match.Groups[ResourceStrings.GetMessage(9671)].Value.Trim();
                if (!string.IsNullOrWhiteSpace(recipient))
                    if (!recipient.StartsWith(ResourceStrings.GetMessage(9707), StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            // An address without a domain, or one MimeKit cannot parse, throws and
                            // is dropped. Parsed addresses are stored in MimeKit's normalised text
                            // form.
                            var addr = MailboxAddress.Parse(parserOptions, recipient);
                            emailAddresses.Add(addr.ToString());
                        }
                        catch { }
                    }
            }
            // Duplicates are removed ignoring case, keeping the first occurrence.
            return emailAddresses.Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
        }

        /// <summary>
        /// Check if a passed string is entirely just consisting of null bytes.
        /// </summary>
        /// <param name="value">Value to check.</param>
        public static bool IsNullByteString(string value)
        {
            // Null or empty input returns false. '\0' is not whitespace, so "\0\0" gets past this
            // check, while a string of spaces returns false.
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }
            // Any char other than '\0' returns false: "\0\0" gives true and "\0a" gives false.
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] != '\0')
                {
                    return false;
                }
            }
            return true;
        }
    }
}
