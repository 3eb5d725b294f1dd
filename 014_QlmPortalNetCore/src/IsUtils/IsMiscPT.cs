/*
 * Static helpers for a web portal, with no shared state between calls. They mask secrets in
 * connection strings, edit XML configuration files, check the host OS and the registry for the
 * Access database engine, convert strings to bytes and gzip, read values from an HTTP request,
 * match IPs against an allow-list and split email recipient lists. Some methods chain:
 * UpdateConfigSettings passes each entry to SaveUserSettingDefault, IsIpInList hands CIDR entries
 * to IpIsInRange, and the gzip pair both stream through CopyTo. Most file-editing helpers catch
 * every exception and report failure only through a false return or an unchanged result.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using ClosedXML.Excel;
using MimeKit;
using Microsoft.AspNetCore.Http;
using Microsoft.Win32;
using System.Xml.XPath;

namespace IsUtils
{
    /// <summary>
    /// Stateless utility class: every member is static and works only on its arguments, the file
    /// system, the registry or the HTTP context it is given.
    /// </summary>
    public class IsMiscPT
    {
        private const int OsAnyServer = 29;
        private const string ClassName = "IsMiscPT";
        private const string EmailPattern = "[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[A-Za-z0-9](?:[A-Za-z0-9-]*[A-Za-z0-9])?\\.)+[A-Za-z0-9](?:[A-Z-a-z0-9-]*[A-Za-z0-9])?";

        [DllImport("shlwapi.dll", EntryPoint = "#437", SetLastError = true)]
        private static extern bool IsOS(int os);

        #region comparison
        
        /// <summary>
        /// True when the bits of one operand are all set in the other. For example 3 and 1 give
        /// 3&amp;1=1, which equals the second value, so true; 2 and 1 give 0, which matches
        /// neither, so false. A zero operand always yields true here, unlike CompareFlag.
        /// </summary>
        public static bool IsTrue(int nVal1, int nVal2) =>(nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2;

        /// <summary>
        /// Compares two int values. If either value is zero returns true only if both are zero.
        /// Otherwise returns true if the bits of one value are all contained in the other.
        /// </summary>
        /// <param name="n1"></param>
        /// <param name="n2"></param>
        /// <returns></returns>
        public static bool CompareFlag(int n1, int n2) => (n1 == 0 || n2 == 0) ? n1 == n2 : (n1 & n2) == n2 || (n1 & n2) == n1;
        #endregion

        #region connectionstring

        /// <summary>
        /// Masks only the first "Password=" match, searched case-sensitively, by overwriting each
        /// character of its value with '*' up to the next ';' or the end of the string. For example
        /// "Server=x;Password=abc;" becomes "Server=x;Password=***;". The string length is kept.
        /// Without a match the input is returned unchanged; a null input throws.
        /// </summary>
        public static string HideConnectionStringPassword(string connectionString)
        {
            var pwordContext = "Password=";
            var pwordStart = connectionString.IndexOf(pwordContext);
            var pwordEnd = -1;
            int startIndex;
            int pwordEndSpan;
            int i;
            StringBuilder sb;
            if (pwordStart == -1)
            {
                return connectionString;
            }
            
            // The value ends at the first ';' after the key; with none, it runs to the end of the
            // string.
            pwordEnd = connectionString.IndexOf(';', pwordStart);
            if (pwordEnd != -1)
            {
                startIndex = pwordStart + pwordContext.Length;
                pwordEndSpan = pwordEnd - startIndex;
            }
            else
            {
                startIndex = pwordStart + pwordContext.Length;
                pwordEndSpan = connectionString.Length - startIndex;
            }
            sb = new StringBuilder(connectionString);
            for (i = startIndex;
                i < startIndex + pwordEndSpan;
                i++)
            {
                // Replaces one character in place at index i, so the later indices stay valid.
                sb.Replace(sb[i], '*', i, 1);
            }
            return sb.ToString();
        }

        /// <summary>
        ///  Hides the data source, user and password values of a connection string.
        /// </summary>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        public static string HideConnectionStringInfo(string connectionString)
        {
            // Null or empty input is returned as is, so callers may pass an unset value.
            if (string.IsNullOrEmpty(connectionString))
                return connectionString;
            int find_Idx;
            var contextStrings = new[]
            {
                "Dbq=", "Data Source=", "User ID=", "Password="
            };
            // Masking swaps characters one for one and keeps the length, so indices found for one
            // key stay valid when the next key is searched in the same builder. For example "Data
            // Source=srv;Password=ab" becomes "Data Source=***;Password=**".
            var sb2 = new StringBuilder(connectionString);
            foreach (var context in contextStrings)
            {
                int startIndex;
                int endLength;
                // Keys match ignoring case, and only the first match of each key is masked.
                if ((find_Idx = sb2.ToString().IndexOf(context, StringComparison.OrdinalIgnoreCase)) == -1)
                {
                    continue;
                }
                startIndex = find_Idx + context.Length;
                var idx = sb2.ToString().IndexOf(';', startIndex);
                // Same end rule as HideConnectionStringPassword: up to the next ';' or the end of
                // the text.
                endLength = idx != -1 ? idx - startIndex : sb2.Length - startIndex;
                for (int i = startIndex;
                    i < startIndex + endLength;
                    i++)
                {
                    sb2.Replace(sb2[i], '*', i, 1);
                }
            }
            return sb2.ToString();
        }
        #endregion
        
        #region App/Web/Web.Config

        /// <summary>
        /// Changes only the in-memory Configuration; nothing is written until the caller saves
        /// config. Any exception from the add is swallowed, so a rejected entry is silently
        /// dropped.
        /// </summary>
        public static void AddConnectionString(Configuration config, string name, string connectionString, string providerName)
        {
            try
            {
                var connectionSetting = new ConnectionStringSettings(name, connectionString, providerName);
                config.ConnectionStrings.ConnectionStrings.Add(connectionSetting);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets the value child of each userSettings setting whose name attribute matches a
        /// dictionary key, then saves the file in place. Keys with no matching setting are ignored
        /// and not added. Any failure, such as a matched setting with no value child, returns false
        /// and skips the save.
        /// </summary>
        public static bool UpdateWebServiceSettings(string configFile, Dictionary<string, string> properties)
        {
            var result = false;
            try
            {
                File.ReadAllText(configFile, Encoding.UTF8);
                var xmlDoc = IsXmlUtils.LoadDocument(configFile);
                // Selects setting elements one level below userSettings, inside any section
                // element.
                var settings = xmlDoc.SelectNodes("/configuration/userSettings/*/setting");
                foreach (XmlNode settingNode in settings)
                {
                    var nodeAttr = IsXmlUtils.GetStringAttribute(settingNode, "name", string.Empty);
                    foreach (var (key, value) in properties)
                    {
                        if (nodeAttr != key)
                            continue;
                        settingNode.SelectSingleNode("value").InnerText = value;
                        break;
                    }
                }

                xmlDoc.Save(configFile);
                result = true;
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Upserts appSettings-style entries: an add element anywhere under userSettings whose key
        /// attribute matches gets its value attribute replaced. Unmatched keys get a new add
        /// element appended directly under userSettings. The file is saved only when every step
        /// succeeds; otherwise the result is false.
        /// </summary>
        public static bool UpdateWebAppSettings(string configFile, Dictionary<string, string> properties)
        {
            var result = false;
            try
            {
                File.ReadAllText(configFile, Encoding.UTF8);
                var xmlDoc = IsXmlUtils.LoadDocument(configFile);
                // This node list is taken once, before any adds; dictionary keys are unique, so a
                // newly added element never needs to be found again.
                var settings = xmlDoc.SelectNodes("/configuration/userSettings//add");
                foreach ((var key, var value) in properties)
                {
                    var found = false;
                    foreach (XmlNode settingNode in settings)
                    {
                        var nodeAttr = IsXmlUtils.GetStringAttribute(settingNode, "key", string.Empty);
                        if (nodeAttr != key)
                            continue;
                        IsXmlUtils.SetStringAttribute(settingNode, "value", value);
                        found = true;
                        break;
                    }

                    // if doesn't exist add it
                    if (found)
                        continue;
                    // New entries always go directly under userSettings, even when the existing
                    // matches sit deeper.
                    var settingnode = xmlDoc.SelectSingleNode("/configuration/userSettings");
                    var retNode = IsXmlUtils.AddNode(xmlDoc, settingnode, "add");
                    IsXmlUtils.AddStringAttribute(xmlDoc, retNode, "key", key);
                    IsXmlUtils.AddStringAttribute(xmlDoc, retNode, "value", value);
                }
                xmlDoc.Save(configFile);
                result = true;
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// True only when IsOS reports a server edition and the reported version is 6.2. On a host
        /// without shlwapi the native call throws, which is caught and gives false.
        /// </summary>
        public static bool IsWindows2012()
        {
            var result = false;
            try
            {
                var os = Environment.OSVersion;
                // Checked before the version so that a non-server host returns false at once.
                if (!IsOS(OsAnyServer))
                    return false;
                // Windows Server 2012 reports version 6.2
                if (os.Version.Major != 6 || os.Version.Minor != 2)
                    return false;
                result = true;
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Looks under HKLM for a non-empty string value named "ACE OLEDB 12.0", first in the
        /// Access Connectivity Engine engines key and then in Common\FileAccess, for the given
        /// Office key segment. Non-Windows hosts return false without touching the registry.
        /// </summary>
        static bool IsMsAccessACEProviderInstalled(string officeVersion)
        {
            if (!OperatingSystem.IsWindows())
                return false;//we are not windows. there is no access.
            var keyPath = $@"Software\Microsoft\Office\{officeVersion}\Access Connectivity Engine\Engines";
            var keyValue = "ACE OLEDB 12.0";
            var regValue = IsRegistryKey.GetStringValue(Registry.LocalMachine, keyPath, keyValue);
            if (!string.IsNullOrEmpty(regValue))
                return true;
            keyPath = $"Software\\Microsoft\\Office\\{officeVersion}\\Common\\FileAccess";
            regValue = IsRegistryKey.GetStringValue(Registry.LocalMachine, keyPath, keyValue);
            return !string.IsNullOrEmpty(regValue);
        }
        /// <summary>
        /// Tries the ClickToRunType segment, then 16.0, then 15.0, and stops at the first hit, so a
        /// later key is read only when the earlier ones are missing.
        /// </summary>
        public static bool IsMsAccessACEProviderInstalled()
        {
            const string keyOffice = "ClickToRunType";
            if (IsMsAccessACEProviderInstalled(keyOffice))
                return true;
            if (IsMsAccessACEProviderInstalled("16.0")) // MS Office Application 2016 v16.0
                return true;
            // MS Office Application 2013 v15.0
            return IsMsAccessACEProviderInstalled("15.0");
        }
        /// <summary>
        /// True only when the file loads and its first connectionStrings element, at any depth, has
        /// at least one child node. A missing file, unreadable XML or an empty section all give
        /// false.
        /// </summary>
        public static bool ConnectionStringsExist(string webConfig)
        {
            var found = false;
            try
            {
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(webConfig);
                var csNode = xmlDoc.SelectSingleNode("//connectionStrings");
                // ChildNodes counts every node type, so a section that holds only an XML comment
                // still counts as present.
                if (csNode == null || csNode.ChildNodes.Count <= 0) return false;
                found = true;
            }
            catch (Exception)
            {
                return false;
            }
            return found;
        }

        #endregion

        #region AppConfig/UserSettings

        /// <summary>
        /// Opens the file as a standalone exe configuration, writes each property into the named
        /// ClientSettingsSection, then saves only the modified parts. A missing file returns
        /// silently. Other exceptions, including a section of a different type failing the cast,
        /// are rethrown to the caller.
        /// </summary>
        public static void UpdateConfigSettings(string webConfig, string clientSectionName, Dictionary<string, string> properties)
        {
            try
            {
                if (!File.Exists(webConfig))
                    return;
                // All three map entries point at the same file, and ConfigurationUserLevel.None
                // makes only the exe file be read.
                var config = ConfigurationManager.OpenMappedExeConfiguration(
                    new ExeConfigurationFileMap
                    {
                        ExeConfigFilename = webConfig,
                        LocalUserConfigFilename = webConfig,
                        RoamingUserConfigFilename = webConfig,
                    }, ConfigurationUserLevel.None);
                if (properties != null)
                {
                    var section =
                        (ClientSettingsSection)config.GetSection(clientSectionName);
                    if (section != null)
                        foreach ((var key, var value) in properties)
                            SaveUserSettingDefault(section, key, value);
                }
                // The save runs even when properties is null or the section is missing.
                config.Save(ConfigurationSaveMode.Modified);
            }
            catch (Exception ee) 
            {
                throw;
            }            
        }

        /// <summary>
        /// Overwrites the compilerOptions attribute of every codedom compiler element that already
        /// has one with a fixed list of warning codes. Elements without the attribute are left
        /// alone, and none are added. The file is saved even if nothing changed, and all errors are
        /// swallowed.
        /// </summary>
        public static void UpdateCompilerVersion(string webConfigFile)
        {
            XmlNodeList xmlAssemblyElements;
            try
            {
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(webConfigFile);
                xmlAssemblyElements = xmlDoc.SelectNodes("configuration/system.codedom/compilers/compiler");

                if (xmlAssemblyElements != null && xmlAssemblyElements.Count > 0)
                {
                    foreach (XmlNode assemblyNode in xmlAssemblyElements)
                    {
                        var providerOption = assemblyNode.Attributes["compilerOptions"];
                        if (providerOption == null)
                            continue;
                        var old = providerOption.Value;
                        // The value is assigned only when it differs, so an equal attribute is
                        // left untouched.
                        var newVal = "CS0067, CS0169, CS3008, CS0618, CS8632, CS1591, CS1701";
                        if (old != newVal)
                            providerOption.Value = newVal;
                    }
                }
                xmlDoc.Save(webConfigFile);
            }
            catch
            {
                // ignored
            }
        }
        /// <summary>
        /// Upserts one setting in a ClientSettingsSection, which is a no-op when the section is
        /// null. An existing element is removed, its value text replaced and the element re-added;
        /// a missing one is created as a String setting. A null settingValue throws on ToString.
        /// </summary>
        public static void SaveUserSettingDefault(ClientSettingsSection clientSection,
            string settingName,
            object settingValue)
        {
            if (clientSection == null)
                return;
            SettingElement settingElement = null;
            // Look for the setting element with the given settingName 
            // if exists
            foreach (SettingElement curElement in clientSection.Settings)
                if (curElement.Name == settingName)
                {
                    settingElement =
                        curElement;
                    break;
                }
            // New setting: the value element comes from a throwaway XmlDocument, because
            // SettingValueElement needs an XmlNode to hold its XML.
            if (settingElement == null)
            {
                // it does not exist -create one
                settingElement = new SettingElement(settingName,
                    SettingsSerializeAs.String);
                settingElement.Value =
                    new SettingValueElement();
                // Create the new XML node then assign it
                // to the settingElement's node                                   
                var xmlDoc = new XmlDocument();
                settingElement.Value.ValueXml =
                    xmlDoc.CreateElement("value");
                // InnerXml parses the text as markup, so a value with '<' or '&' is read as XML or
                // throws. The update path below uses InnerText, which escapes those characters
                // instead.
                settingElement.Value.ValueXml.InnerXml = settingValue.ToString();
            }
            else
            {
                // it exists just change it
                clientSection.Settings.Remove(settingElement);
                // InnerText stores the text escaped, so any characters are kept literally.
                settingElement.Value.ValueXml.InnerText = settingValue.ToString();
            }
            // Add the modified or newly created setting element
            clientSection.Settings.Add(settingElement);
        }

        /// <summary>
        /// Returns the stored InnerXml, so escaped characters come back escaped, for example
        /// "&amp;amp;" rather than "&amp;". A null section or a missing setting returns
        /// defaultValue.
        /// </summary>
        public static string ConfigGetValueFromSettings(ClientSettingsSection section, string setting, string defaultValue)
        {
            try
            {
                if (section.Settings.Get(setting) != null)
                    return section.Settings.Get(setting).Value.ValueXml.InnerXml;
            }
            catch
            {
            }
            return defaultValue;
        }

        #endregion
        
        #region text/string
        /// <summary>
        /// Replaces every non-overlapping match of oldValue, scanning left to right with the given
        /// comparison. For example "aXbx" with "x" to "-" and OrdinalIgnoreCase gives "a-b-". A
        /// null s returns null, an empty oldValue returns s unchanged, and a null newValue removes
        /// the matches.
        /// </summary>
        public static string ReplaceString(string s, string oldValue, string newValue, StringComparison comparisonType)
        {
            if (s == null)
            {
                return null;
            }
            if (string.IsNullOrEmpty(oldValue))
            {
                return s;
            }
            var length = oldValue.Length;
            var startIndex = 0;
            var stringBuilder = new StringBuilder();
            var index = s.IndexOf(oldValue, comparisonType);
            // Each search restarts after the end of the last match, so text that was inserted is
            // never scanned again.
            while (index >= 0)
            {
                stringBuilder.Append(s, startIndex, index - startIndex);
                stringBuilder.Append(newValue);
                startIndex = index + length;
                index = s.IndexOf(oldValue, startIndex, comparisonType);
            }
            // Appends whatever follows the last match, or the whole string when nothing matched.
            stringBuilder.Append(s, startIndex, s.Length - startIndex);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Copies the raw UTF-16 code units, two bytes per char in the machine's byte order, with
        /// no encoding step; "AB" gives 4 bytes. GetString reverses it.
        /// </summary>
        public static byte[] GetBytes(string str)
        {
            var bytes = new byte[str.Length * 2];
            Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// Reverses GetBytes by copying the bytes back into chars, two bytes per char.
        /// </summary>
        public static string GetString(byte[] bytes)
        {
            var chars = new char[bytes.Length / 2];
            Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }

        /// <summary>
        /// Reads a gzip stream to the end into buffer, which is passed by ref because it may be
        /// replaced by a larger array. Returns the number of bytes read; the buffer can be longer
        /// than the data.
        /// </summary>
        public static int ReadAllBytesFromStream(GZipStream stream, ref byte[] buffer)
        {
            var numRead = 0;
            var totalBytes = 0;
            var bufferLength = buffer.GetLength(0);
            // Read all of the bytes from a stream and resize the buffer.
            while (true)
            {
                // Every read asks for 10240 bytes at offset numRead, so the buffer must hold at
                // least 10240 bytes past that offset. The first call therefore needs a buffer of
                // at least 10240 bytes.
                var n = stream.Read(buffer, numRead, 10240);
                if (n == 0)
                    break;
                numRead += n;
                totalBytes += n;
                // The size doubles once less than one more read of room remains, for example
                // growing from 32768 to 65536 after 30720 bytes.
                if (totalBytes + 10240 >= bufferLength)
                {
                    bufferLength *= 2;
                    Array.Resize(ref buffer, bufferLength);
                }
            }
            return totalBytes;
        }

        /// <summary>
        /// Copies in 5000-byte chunks until Read returns 0. Neither stream is rewound, flushed or
        /// disposed here.
        /// </summary>
        public static void CopyTo(Stream src, Stream dest)
        {
            var buffer = new byte[5000];
            int r;
            while ((r = src.Read(buffer, 0, buffer.Length)) != 0)
                dest.Write(buffer, 0, r);
        }

        /// <summary>
        /// Gzips the UTF-8 bytes of str; DecompressData is the matching reverse.
        /// </summary>
        public static byte[] CompressData(string str)
        {
            using (var unzippedStream = new MemoryStream(Encoding.UTF8.GetBytes(str)))
            {
                using (var zippedStream = new MemoryStream())
                {
                    using (var s = new GZipStream(zippedStream, CompressionMode.Compress))
                        CopyTo(unzippedStream, s);
                    // The GZipStream is disposed before ToArray so its final block and footer are
                    // written into zippedStream first.
                    return zippedStream.ToArray();
                }
            }
        }
        
        /// <summary>
        /// Gunzips bytes and decodes them as UTF-8, reversing CompressData.
        /// </summary>
        public static string DecompressData(byte[] bytes)
        {
            using (var zippedStream = new MemoryStream(bytes))
            {
                using (var unzippedStream = new MemoryStream())
                { 
                    using (var s = new GZipStream(zippedStream, CompressionMode.Decompress))
                        CopyTo(s, unzippedStream);
                    return Encoding.UTF8.GetString(unzippedStream.ToArray());
                }
            }
        }

        #region HttpContext

        /// <summary>
        /// Identifies the caller as the authenticated user name, or else the remote IP address as
        /// text. A null context, or neither value being available, gives an empty string.
        /// </summary>
        public static string CallingUser(HttpContext context)
        {
            var result = string.Empty;
            if (context == null)
                return result;
            result = context.User?.Identity?.Name ?? string.Empty;
            if (string.IsNullOrEmpty(result))
                result = context.Connection?.RemoteIpAddress?.ToString() ?? string.Empty;
            return result;
        }

        /// <summary>
        /// Splits on any of the given separators, drops repeats with a case-sensitive comparison
        /// that keeps the first occurrence, and joins with sep. For example "a,b;a" with ',' and
        /// ';' joined by ',' gives "a,b". Empty entries are kept once, and on an exception such as
        /// a null csv the input is returned.
        /// </summary>
        public static string RemoveDuplicatesFromCsv(string csv, char[] separators, char sep)
        {
            try
            {
                var noDupes = csv.Split(separators).ToList().Distinct().ToList();
                csv = string.Join(sep.ToString(), noDupes.Select(x => x).ToArray());

            }
            catch
            {
            }
            return csv;
        }

        /// <summary>
        /// Appends a value toAppend to the source string. Uses the separator. Will return toAppend if source is null or empty.
        /// </summary>
        /// <param name="source">Source string.</param>
        /// <param name="toAppend">Values to add to the string.</param>
        /// <param name="separator">Separator for appending.</param>
        /// <returns></returns>
        public static string AppendString(string source, string toAppend, string separator)
        {
            if (string.IsNullOrEmpty(source))
                return toAppend;
            return source + separator + toAppend;
        }

        /// <summary>
        /// Get a header value.
        /// </summary>
        /// <param name="headerName">The header to query</param>
        /// <returns></returns>
        public static string GetHeaderValue(HttpContext context, string headerName)
        {
            try
            {
                // The header's StringValues is cast to string. A null context throws, and the
                // catch turns that into an empty string.
                return (string)context.Request.Headers[headerName];
            }
            catch
            {
            }
            return string.Empty;
        }
        /// <summary>
        /// Returns the query arguments from the referring string.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static string GetArgs(HttpContext context)
        {
            // QueryString.Value includes the leading '?', which ConvertQueryStringToNvc trims off.
            var qs = string.Empty;
            qs = context.Request.QueryString.Value;
            return qs;
        }

        #endregion

        /// <summary>
        /// Formats an error message response
        /// </summary>
        public static string BuildErrorResponse(string tag, string error, string format)
        {
            var result = error;
            try
            {
                // The format is compared case-sensitively, and any format other than "JSON" or
                // "XML" returns the error text as is. Tag and error are inserted without escaping.
                // For example tag "error" and error "x" in JSON give { "error": "x"}.
                if (format == "JSON")
                    result = string.Format(@"{{ ""{0}"": ""{1}""}}", tag, error);
                else if (format == "XML")
                    result = string.Format(@"<{0}>{1}</{0}>", tag, error);
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Entries split on ';' or ',' with empty ones dropped, and the first match wins. An entry
        /// containing '/' is tried as a CIDR range; any entry also matches on an exact,
        /// case-insensitive text compare. A null ips throws.
        /// </summary>
        public static bool IsIpInList(string ips, string userIP)
        {
            var subnets = ips.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var entry in subnets)
            {
                // CIDR parse failures inside IpIsInRange give false, so the loop falls through to
                // the exact compare.
                if (entry.Contains("/") && IpIsInRange(entry, userIP))
                {
                    return true;
                }
                if (string.Compare(entry, userIP, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares the network parts of two IPv4 addresses. Each address's bytes are reversed so
        /// that, on a little-endian host, the first octet lands in the high byte of the int. Both
        /// values are shifted right and then left by the host-bit count, which clears the host bits
        /// before they are compared. Any parse error gives false.
        /// </summary>
        public static bool IpIsInRange(string subnet, string ip)
        {
            try
            {
                var cidrArr = subnet.Split('/');
                // prefix is the number of host bits. For a /24 mask it is 8, so only the first
                // three octets are compared.
                var prefix = 32 - int.Parse(cidrArr[1]);
                // A /0 mask matches everything. It is handled up front because C# masks int shift
                // counts to five bits, so a shift by 32 would leave the value unchanged.
                if (prefix == 32)
                    return true;
                var subnetValue = BitConverter.ToInt32(Enumerable.Reverse(IPAddress.Parse(cidrArr[0]).GetAddressBytes()).ToArray(), 0);
                var ipValue = BitConverter.ToInt32(Enumerable.Reverse(IPAddress.Parse(ip).GetAddressBytes()).ToArray(), 0);
                // Both sides use the same arithmetic shift, so sign extension on addresses with
                // the top bit set does not affect the comparison.
                return (subnetValue >> prefix) << prefix == (ipValue >> prefix) << prefix;
            }
            catch { return false; }
        }

        /// <summary>
        /// Returns the member's DescriptionAttribute text, or its name when it has none. The value
        /// must be a single named member: a combined or undefined value has no matching field, so
        /// the field lookup returns null and the attribute read throws.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            var fi = value.GetType().GetField(value.ToString());
            var attributes = fi.GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];
            return attributes != null && attributes.Any() ? attributes.First().Description : value.ToString();
        }

        /// <summary>
        /// Null or empty is false. Otherwise the whole string must be letters, digits, '_', '.',
        /// '+' or '-', then one '@', then a domain label, a dot, and a tail of letters, digits, '-'
        /// or '.'.
        /// </summary>
        public static bool IsEmailAddress(string email)
        {
            return string.IsNullOrEmpty(email) == false && Regex.IsMatch(email, @"(^[a-zA-Z0-9_\.\+-]+@[a-zA-Z0-9-]+\.[a-zA-Z0-9-\.]+$)");
        }

        /// <summary>
        /// Leading '?' and '&amp;' are trimmed before parsing, so QueryString.Value from GetArgs
        /// can be passed as is. Null or empty input gives an empty collection.
        /// </summary>
        public static NameValueCollection ConvertQueryStringToNvc(string query)
        {
            return !string.IsNullOrEmpty(query) ? HttpUtility.ParseQueryString(query.TrimStart('?', '&')) : new NameValueCollection();
        }

        /// <summary>
        /// Scales by powers of 1024 and rounds to three decimals. For example 1536 gives log base
        /// 1024 of about 1.058, so place is 1 and the result is "1.5 KB". Zero returns "0B" with no
        /// space.
        /// </summary>
        public static string ConvertBytesToReadableFormat(long bytes)
        {
            try
            {
                string[] sf = 
                { 
                    "B",  
                    "KB", 
                    "MB", 
                    "GB", 
                    "TB", 
                    "PB", 
                    "EB",
                    "ZB"
                };
                int place;
                double num;
                if (bytes == 0)
                {
                    return "0B";
                }
                // place indexes sf, so values that produce an index past ZB land in the catch.
                place = (int)(Math.Floor(Math.Log(bytes, 1024)));
                num = bytes / Math.Pow(1024, place);
                return (Math.Round(num, 3).ToString() + " " + sf[place]);
            }
            catch
            { }
            // Any exception, such as an index beyond the unit table, ends here with a fixed
            // fallback text.
            return "0 MB";
        }
        /// <summary>
        /// Trims whitespace from both ends, then any trailing CR or LF. Null or empty is returned
        /// unchanged.
        /// </summary>
        public static string TrimAll(string val)
        {
            return !string.IsNullOrEmpty(val) ? val.Trim().TrimEnd('\r', '\n') : val;
        }

        /// <summary>
        /// Returns a new list in the input order without null or empty entries and without any
        /// entry equal, ignoring case, to the fixed server address in the filter. A null list gives
        /// an empty list.
        /// </summary>
        public static List<string> ProcessEmailRecipients(List<string> recipients)
        {
            var result = new List<string>();
            if (recipients == null)
                return result;
            foreach (var recipient in recipients.Where(recipient => !string.IsNullOrEmpty(recipient)).Where(recipient => string.Compare(recipient, "server@example.com", true) != 0))
            {
                result.Add(recipient);
            }
            return result;
        }

        /// <summary>
        /// Replaces each single quote with the four characters \x27, so "it's" becomes "it\x27s".
        /// Null or empty is returned unchanged.
        /// </summary>
        public static string EscapeSingleQuotes(string input) => string.IsNullOrEmpty(input) ? input : input.Replace("'", @"\x27");

        /// <summary>
        /// Extracts addresses from free text. The regex matches either an optional quoted display
        /// name followed by an address in angle brackets (group 2), or a bare token containing '@'
        /// (group 3). Each candidate is validated with MimeKit, with addresses that lack a domain
        /// disallowed. Whitespace-only input gives an empty array.
        /// </summary>
        public static string[] SplitEmailRecipients(string recipients)
        {
            if (string.IsNullOrWhiteSpace(recipients))
                return new string[0];
            recipients = recipients.Replace("\r", " ");
            // Handle cases like: @"John Doe <john.doe@example.com>"
            const string pattern = @"""?([^<>""]+)?""?\s*<([^<>]+)>|([^<>;,\s]+@[^<>;,\s]+)";
            var emails = new List<string>();
            // CR characters were replaced with spaces first, so addresses split across lines still
            // separate cleanly at whitespace.
            var matches = Regex.Matches(recipients, pattern);
            var parserOptions = ParserOptions.Default.Clone();
            parserOptions.AllowAddressesWithoutDomain = false;
            // Groups are read by their numbers as strings. Group 2 wins when an angle-bracket form
            // matched; otherwise the bare address in group 3 is used.
            foreach (var group in matches.Select(match => (match.Groups["2"].Success ? match.Groups["2"].Value : match.Groups["3"].Value).Trim()))
            {
                // Empty captures and a lone "smtp:" prefix are skipped before parsing.
                if (string.IsNullOrEmpty(group) || group.Equals("smtp:", StringComparison.OrdinalIgnoreCase))
                    continue;
                try
                {
                    // Candidates MimeKit rejects are dropped silently, so the result can hold
                    // fewer addresses than the regex found.
                    var mailboxAddress = MailboxAddress.Parse(parserOptions, group);
                    emails.Add(mailboxAddress.ToString());
                }
                catch
                {
                    // ignored
                }
            }
            // Duplicates are removed ignoring case, keeping the first spelling seen.
            return emails.Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
        }

        /// <summary>
        /// True only for a non-empty string whose every char is U+0000. "\0\0" gives true, while ""
        /// and "\0a" give false.
        /// </summary>
        public static bool IsNullByteString(string value)
        {
            // Handle edge cases
            if (string.IsNullOrEmpty(value))
                return false;

            // Check if all characters are null (0x0000)
            foreach (var c in value)
            {
                switch (c)
                {
                    case (char)0: // 0x0000 - ''
                        continue;
                    default:
                        // Found a non-null byte
                        return false;
                }
            }

            // Reached only after every char has passed the null check.
            return true;
        }
        #endregion

        /// <summary>
        /// Values are distinct powers of two, so they can be OR-combined and tested with
        /// CompareFlag. For example SqlServer|Upgrade is 6, and CompareFlag(6, 2) gives 6&amp;2=2,
        /// which equals 2, so true.
        /// </summary>
        public enum DbType
        {
            MsAccess = 0x1,
            SqlServer = 0x2,
            Upgrade = 0x4
        }
    }
}
