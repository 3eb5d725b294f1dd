/*
 * Static helpers with no shared state except one constant. They edit .NET configuration files,
 * probe the operating system and registry, convert strings, bytes and gzip data, read details of
 * an HTTP request, match client IPs against lists, clean up email recipient lists and build random
 * keys. UpdateConnectionString adds entries through AddConnectionString and picks a provider
 * through IsMsAccessACEProviderInstalled, which calls IsAceProviderRegistered for each candidate
 * version. UpdateConfigSettings writes each value through SaveUserSettingDefault. IsIpInList hands
 * range entries to IpIsInRange. CompressData and DecompressData pump their streams through CopyTo.
 */
using QlmLicenseLib;
using QlmServerUtils;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.Win32;
using MimeKit;
using QlmLicenseLib.Exceptions;

namespace PelreBex;

public class IsMiscPT {
    /// <summary>
    /// Values 1, 2 and 4 are distinct bits, so they can be tested with IsTrue or CompareFlag.
    /// UpdateConnectionString adds entries only for MsAccess and SqlServer.
    /// </summary>
    public enum DbType {
        MsAccess = 1,
        SqlServer = 2,
        Upgrade = 4
    }

    /// <summary>
    /// Passed to IsOS by IsWindows2012, where a true result is taken to mean a server system.
    /// </summary>
    private const int OsAnyServer = 29;

    /// <summary>
    /// Imported from shlwapi by ordinal 437, so it exists only on Windows. IsWindows2012 catches
    /// the failure when it is called anywhere else.
    /// </summary>
    [DllImport("shlwapi.dll", EntryPoint = "#437", SetLastError = true)]
    private static extern bool IsOS(int os);

    public IsMiscPT() {
    }
    /// <summary>
    /// True when the set bits of one value all lie within the other. IsTrue(2, 6) gives 2 &amp; 6 =
    /// 2, which equals nVal1, so it returns true. IsTrue(3, 4) gives 0, which matches neither, so
    /// it returns false. A zero argument always yields true.
    /// </summary>
    public static bool IsTrue(int nVal1, int nVal2) {
        return ((nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2);
    }
    /// <summary>
    /// Like IsTrue, except that zero on either side is compared for plain equality. CompareFlag(0,
    /// 4) is false, CompareFlag(0, 0) is true and CompareFlag(4, 6) is true because 4 &amp; 6 = 4.
    /// </summary>
    public static bool CompareFlag(int n1, int n2) {
        return n1 == 0 || n2 == 0
            ? n1 == n2
            : (n1 & n2) == n2 || (n1 & n2) == n1 ? true : false;
    }

    /// <summary>
    /// Masks the value after the first case-sensitive occurrence of the key returned by
    /// ik.a(319922). A string without that key comes back unchanged. A null string throws.
    /// </summary>
    public static string HideConnectionStringPassword(string connectionString) {
        var pwdKey = ik.a(319922);

        var start = connectionString.IndexOf(pwdKey);
        if(start == -1)
            return connectionString;

        // With no ';' after the key, the value runs to the end of the string.
        var end = connectionString.IndexOf(';', start);

        var valueStart = start + pwdKey.Length;
        var length = end != -1 ? end - valueStart : connectionString.Length - valueStart;

        var sb = new StringBuilder(connectionString);
        // Swaps one character at a time for '*', so the length never changes. A three-character
        // value becomes "***" and the rest of the string keeps its positions.
        for(var i = valueStart; i < valueStart + length; i++)
            sb.Replace(sb[i], '*', i, 1);

        return sb.ToString();
    }

    /// <summary>
    /// Masks up to four values, one for each key, matching keys case-insensitively. Only the first
    /// occurrence of each key is masked. Null or empty input is returned as is.
    /// </summary>
    public static string HideConnectionStringInfo(string connectionString) {
        if(string.IsNullOrEmpty(connectionString))
            return connectionString;

        var keys = new string[] { ik.a(312071), ik.a(312134), ik.a(313437), ik.a(303172) };
        var sb = new StringBuilder(connectionString);

        foreach(var key in keys) {
            // Searching the partly masked text is sound because masking keeps the length, so
            // offsets found here still line up with the original.
            var start = sb.ToString().IndexOf(key, StringComparison.OrdinalIgnoreCase);
            if(start == -1)
                continue;

            var valueStart = start + key.Length;
            // The search for ';' starts at the value, so a ';' inside the key itself cannot end
            // the value early.
            var end = sb.ToString().IndexOf(';', valueStart);
            var length = end == -1 ? sb.Length - valueStart : end - valueStart;

            for(var i = valueStart; i < valueStart + length; i++)
                sb.Replace(sb[i], '*', i, 1);
        }

        return sb.ToString();
    }

    /// <summary>
    /// Any exception, including the IsOS import failing off Windows, yields false.
    /// </summary>
    public static bool IsWindows2012() {
        try {
            var os = Environment.OSVersion;
            var isServer = IsOS(OsAnyServer);
            // Major 6, minor 2 on a server system is the version pair checked here. Only that
            // exact pair returns true.
            if (isServer && os.Version.Major == 6 && os.Version.Minor == 2) {
                return true;
            }
        }catch {
        }

        return false;
    }
    /// <summary>
    /// Builds two registry paths from officeVersion with the two format strings. The provider
    /// counts as registered when either path holds a non-empty value under the named entry in
    /// HKEY_LOCAL_MACHINE.
    /// </summary>
    private static bool IsAceProviderRegistered(string officeVersion) {
        if(!OperatingSystem.IsWindows())
            return false;

        // The first path is tried first, and the second only when the first gives null or empty.
        var baseKey = string.Format(ik.a(301623), officeVersion);
        if(!string.IsNullOrEmpty(IsRegistryKey.GetStringValue(Microsoft.Win32.Registry.LocalMachine, baseKey, ik.a(301680))))
            return true;

        baseKey = string.Format(ik.a(301718), officeVersion);
        if(!string.IsNullOrEmpty(IsRegistryKey.GetStringValue(Microsoft.Win32.Registry.LocalMachine, baseKey, ik.a(301680))))
            return true;

        return false;
    }

    /// <summary>
    /// Checks three Office version strings in order and stops at the first one that is registered.
    /// </summary>
    public static bool IsMsAccessACEProviderInstalled() {
        if(IsAceProviderRegistered(ik.a(301813)) || IsAceProviderRegistered(ik.a(301838))|| IsAceProviderRegistered(ik.a(301847)))
            return true;

        return false;
    }

    /// <summary>
    /// True only when the XML file loads, the selected node exists and that node has at least one
    /// child. A missing or malformed file returns false.
    /// </summary>
    public static bool ConnectionStringsExist(string webConfig) {
        try {
            var doc = new XmlDocument();
            doc.Load(webConfig);

            XmlNode connectionStrings = doc.SelectSingleNode(ik.a(301858));
            if (connectionStrings == null)
                return false;

            if(connectionStrings.ChildNodes.Count > 0)
                return true;
        }
        catch(Exception) {
        }

        return false;
    }


    /// <summary>
    /// Opens webConfig as a mapped configuration, so any file path can be edited. It optionally
    /// clears the existing connection strings, adds one entry per name in connectionStrings plus
    /// one fixed-name entry, then saves. A missing file is a silent no-op. An Upgrade dbType adds
    /// nothing, but a requested clear is still saved.
    /// </summary>
    public static void UpdateConnectionString(string webConfig, DbType dbType, string dbServer, string dbName, string dbUser, string dbPwd, List<string> connectionStrings, bool includeProvider, bool clearConnectionStrings) {
        Configuration config = default;
        try {
            if(!File.Exists(webConfig))
                return;

            // All three file names point at the same file, so every level of the mapped
            // configuration resolves to webConfig.
            var configMap = new ExeConfigurationFileMap {
                ExeConfigFilename = webConfig,
                LocalUserConfigFilename = webConfig,
                RoamingUserConfigFilename = webConfig
            };
            config = ConfigurationManager.OpenMappedExeConfiguration(configMap, ConfigurationUserLevel.None);

            if(clearConnectionStrings)
                config.ConnectionStrings.ConnectionStrings.Clear();

            // For Access, dbServer fills the data-source slot of the format and dbName is not
            // used.
            if(dbType == DbType.MsAccess) {
                foreach(var connection in connectionStrings) {
                    var pvd = ik.a(295622);

                    // The provider string depends on whether the ACE provider is registered. The
                    // value assigned just above is always replaced here.
                    if (IsMsAccessACEProviderInstalled())
                        pvd = ik.a(301956);
                    else
                        pvd = ik.a(302076);

                    AddConnectionString(config, connection, string.Format(ik.a(295940), pvd, dbServer, dbUser, dbPwd), ik.a(296036));
                }
                // The extra entry gets a connection string formatted with string.Empty and its own
                // provider name.
                AddConnectionString(config, ik.a(296050), string.Format(ik.a(296094), string.Empty), ik.a(296151));
            }
            else if(dbType == DbType.SqlServer) {
                foreach(var connection in connectionStrings) {
                    if (includeProvider)
                        AddConnectionString(config, connection, string.Format(ik.a(296161), dbServer, dbName, dbUser, dbPwd), ik.a(296036));
                    else
                        AddConnectionString(config, connection, string.Format(ik.a(296298), dbServer, dbName, dbUser, dbPwd), ik.a(296036));
                }

                // The extra entry always uses the format without a provider, whatever
                // includeProvider is.
                AddConnectionString(config, ik.a(296050), string.Format(ik.a(296298), dbServer, dbName, dbUser, dbPwd), ik.a(296151));
            }
            // Modified mode writes only the changed sections back to the file.
            config.Save(ConfigurationSaveMode.Modified);
        }
        catch(Exception ex) {
            throw ex;
        }
    }

    /// <summary>
    /// Any exception from building or adding the entry is discarded, so the caller gets no sign
    /// that the entry was not added.
    /// </summary>
    public static void AddConnectionString(Configuration config, string name, string connectionString, string providerName) {
        try {
            var cs = new ConnectionStringSettings(name, connectionString, providerName);
            config.ConnectionStrings.ConnectionStrings.Add(cs);
        }
        catch {
        } 
    }


    /// <summary>
    /// Writes each key/value pair as a setting in the named client settings section and saves the
    /// file. When properties is null, or the section is not found, the file is saved unchanged.
    /// </summary>
    public static void UpdateConfigSettings(string webConfig, string clientSectionName, Dictionary<string, string> properties) {
        Configuration config = default;
        ClientSettingsSection section = default;
        try {
            if(!File.Exists(webConfig))
                return;

            var configMap = new ExeConfigurationFileMap { ExeConfigFilename = webConfig, LocalUserConfigFilename = webConfig, RoamingUserConfigFilename = webConfig };
            config = ConfigurationManager.OpenMappedExeConfiguration(configMap, ConfigurationUserLevel.None);

            if (properties != null) {
                // A section of another type makes this cast throw, and the catch below rethrows
                // it.
                section = (ClientSettingsSection)config.GetSection(clientSectionName);
                if (section != null) {
                    foreach (KeyValuePair<string, string> prop in properties) {
                        SaveUserSettingDefault(section, prop.Key, prop.Value);
                    }
                }
            }
            config.Save(ConfigurationSaveMode.Modified);
        }
        catch(Exception ex) {
            throw ex;
        }        
    }

    /// <summary>
    /// Returns true only when every step succeeds and the document is saved. The XPath, the
    /// attribute name and the child node name are all lookups.
    /// </summary>
    public static bool UpdateWebServiceSettings(string configFile, Dictionary<string, string> properties) {
        var ret = false;

        try {
            var content = File.ReadAllText(configFile, Encoding.UTF8);
            var doc = IsXmlUtils.LoadDocument(configFile);

            // For each matched node, the first property whose key equals the node's attribute sets
            // that node's child text.
            foreach(XmlNode node in doc.SelectNodes(ik.a(303219))) {
                var attribName = IsXmlUtils.GetStringAttribute(node, ik.a(303352), string.Empty);
                foreach(var prop in properties) {
                    if(attribName == prop.Key) {
                        // A matched node without this child throws, so the method returns false
                        // and the file is left unsaved.
                        node.SelectSingleNode(ik.a(306888)).InnerText = prop.Value;
                        break;
                    }
                }
            }

            // The save comes after every node is updated, so a failure partway leaves the file
            // untouched.
            doc.Save(configFile);
            ret = true;
        }
        catch {
        }

        return ret;
    }

    /// <summary>
    /// Updates or appends key/value nodes. A key that matches an existing node sets that node's
    /// value attribute. A key with no match gets a new child, with the key and value attributes,
    /// under the looked-up root. Returns true only after a successful save.
    /// </summary>
    public static bool UpdateWebAppSettings(string configFile, Dictionary<string, string> properties) {
        var ret = false;

        try {
            var content = File.ReadAllText(configFile, Encoding.UTF8);
            var doc = IsXmlUtils.LoadDocument(configFile);

            // The node list is selected once, before any nodes are appended.
            var nodeList = doc.SelectNodes(ik.a(301432));
            foreach(var prop in properties) {
                var bFound = false;

                foreach(var n in nodeList) {
                    var node = (XmlNode)n;
                    if(IsXmlUtils.GetStringAttribute(node, ik.a(301515), string.Empty) == prop.Key) {
                        IsXmlUtils.SetStringAttribute(node, ik.a(301511), prop.Value);
                        bFound = true;
                        break;
                    }
                }

                // The root is looked up again for each missing key. If it is absent, AddNode
                // receives null and the failure leads to the false return.
                if(!bFound) {
                    var root = doc.SelectSingleNode(ik.a(301505));
                    var child = IsXmlUtils.AddNode(doc, root, ik.a(301560));
                    IsXmlUtils.AddStringAttribute(doc, child, ik.a(301515), prop.Key);
                    IsXmlUtils.AddStringAttribute(doc, child, ik.a(301511), prop.Value);
                }
            }

            doc.Save(configFile);
            ret = true;
        }
        catch {
        }

        return ret;
    }

    /// <summary>
    /// Sets one attribute to a fixed value on every node the XPath selects. Nodes without that
    /// attribute are skipped. Any failure is swallowed, and the file is saved only if every step
    /// succeeds.
    /// </summary>
    public static void UpdateCompilerVersion(string webConfigFile) {
        try {
            var doc = new XmlDocument();
            doc.Load(webConfigFile);

            var nodeList = doc.SelectNodes(ik.a(296757));
            if(nodeList != null) {
                foreach(XmlNode n in nodeList) {
                    var el = n.Attributes[ik.a(295139)];
                    if(el != null) {
                        var value = ik.a(295164);
                        el.Value = value;
                    }
                }
            }

            doc.Save(webConfigFile);
        }
        catch {
        }
    }

    /// <summary>
    /// Creates or replaces one setting. The setting is matched by exact, case-sensitive name. A
    /// null section does nothing. A null settingValue throws at ToString.
    /// </summary>
    public static void SaveUserSettingDefault(ClientSettingsSection clientSection, string settingName, object settingValue) {
        if(clientSection == null)
            return;           

        SettingElement setting = null;
        foreach(SettingElement n in clientSection.Settings) {
            if(n.Name == settingName) {
                setting = n;
                break;
            }
        }

        // A new setting is serialized as String, and its value element comes from a separate
        // XmlDocument so it has an XML node to hold the text.
        if(setting == null) {
            setting = new SettingElement(settingName, SettingsSerializeAs.String);
            setting.Value = new SettingValueElement();
            XmlDocument doc = new XmlDocument();
            XmlNode valueXml = doc.CreateElement(ik.a(295443));

            setting.Value.ValueXml = valueXml;
        }
        else {
            // The existing element is removed and then added back below, once its text has been
            // set.
            clientSection.Settings.Remove(setting);
        }

        setting.Value.ValueXml.InnerText = settingValue.ToString();
        clientSection.Settings.Add(setting);
    }

    /// <summary>
    /// Returns InnerXml, so characters escaped in the file stay escaped, for example "&amp;amp;"
    /// rather than "&amp;". A null section or a missing setting returns defaultValue.
    /// </summary>
    public static string ConfigGetValueFromSettings(ClientSettingsSection section, string setting, string defaultValue) {
        try {
            if(section.Settings.Get(setting) != null)
                return section.Settings.Get(setting).Value.ValueXml.InnerXml;
        }
        catch {
        }
        return defaultValue;
    }

    /// <summary>
    /// Replaces every non-overlapping match from left to right under the given comparison. For s
    /// "aXbx", oldValue "x", newValue "-" and OrdinalIgnoreCase, the matches at 1 and 3 give
    /// "a-b-". A null s gives null. An empty oldValue returns s unchanged.
    /// </summary>
    public static string ReplaceString(string s, string oldValue, string newValue, StringComparison comparisonType) {
        if(s == null)
            return null;

        if(string.IsNullOrEmpty(oldValue))
            return s;

        var valueLength = oldValue.Length;

        var sb = new StringBuilder();

        var startingPos = 0;
        var index = s.IndexOf(oldValue, comparisonType);
        while(index >= 0) {
            // Copies the text between the end of the last match and the current match before
            // adding the replacement.
            sb.Append(s, startingPos, index - startingPos);
            sb.Append(newValue);
            startingPos = index + valueLength;
            index = s.IndexOf(oldValue, startingPos, comparisonType);
        }
        sb.Append(s, startingPos, s.Length - startingPos);
        return sb.ToString();
    }

    /// <summary>
    /// Copies the raw UTF-16 code units in the platform's byte order, two bytes per char, so "AB"
    /// becomes four bytes. No text encoding is applied.
    /// </summary>
    public static byte[] GetBytes(string str) {
        var bytes = new byte[str.Length * sizeof(char)];
        Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
        return bytes;
    }

    /// <summary>
    /// The inverse of GetBytes. The byte count must be even: with an odd count, the char array
    /// holds fewer bytes than BlockCopy is asked to copy, and the call throws.
    /// </summary>
    public static string GetString(byte[] bytes) {
        char[] chars = new char[bytes.Length / sizeof(char)];
        Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
        return new string(chars);
    }

    /// <summary>
    /// Reads the whole stream into buffer, growing it as needed, and returns the number of bytes
    /// read. The buffer may end up longer than that count. Its starting length must be at least
    /// 100, or the first Read asks for more room than the buffer has.
    /// </summary>
    public static int ReadAllBytesFromStream(GZipStream stream, ref byte[] buffer) {
        int totalRead = 0;
        int index = 0;

        int bufferSize = buffer.GetLength(0);

        while(true) {
            // Each read asks for up to 100 bytes at the current end of the data.
            index = stream.Read(buffer, totalRead, 100);

            if(index == 0)
                break;

            totalRead = totalRead + index;

            // The buffer doubles whenever fewer than 101 free bytes remain. With 256 bytes and 200
            // read, 300 is not below 256, so the buffer grows to 512 before the next read.
            if((totalRead + 100) < bufferSize)
                continue;

            bufferSize = bufferSize * 2;

            Array.Resize(ref buffer, bufferSize);
        }

        return totalRead;
    }

    /// <summary>
    /// Copies in 4096-byte chunks until Read returns 0. Neither stream is flushed or closed here.
    /// </summary>
    public static void CopyTo(Stream src, Stream dest) {
        byte[] bytes = new byte[4096];

        int cnt;

        while((cnt = src.Read(bytes, 0, bytes.Length)) != 0) {
            dest.Write(bytes, 0, cnt);
        }
    }


    /// <summary>
    /// Encodes str as UTF-8 and returns the gzip-compressed bytes.
    /// </summary>
    public static byte[] CompressData(string str) {
        using(var msi = new MemoryStream(Encoding.UTF8.GetBytes(str)))
        using(var mso = new MemoryStream()) {
            // The GZipStream must be disposed before ToArray so the final block and footer reach
            // mso. ToArray still works on the MemoryStream after the GZipStream closes it.
            using(var gs = new GZipStream(mso, CompressionMode.Compress))
                CopyTo(msi, gs);

            return mso.ToArray();
        }
    }

    /// <summary>
    /// Reverses CompressData. Input that is not valid gzip throws InvalidDataException, which is
    /// not caught.
    /// </summary>
    public static string DecompressData(byte[] bytes) {
        using(var msi = new MemoryStream(bytes))
        using(var mso = new MemoryStream()) {
            using(var gs = new GZipStream(msi, CompressionMode.Decompress))
                CopyTo(gs, mso);

            return Encoding.UTF8.GetString(mso.ToArray());
        }
    }

    /// <summary>
    /// Returns the authenticated user name, then the remote IP address if there is no name, then an
    /// empty string for a null context or when neither is available.
    /// </summary>
    public static string CallingUser(HttpContext context) {
        var service = string.Empty;
        if(context != null) {
            service = context.User?.Identity?.Name ?? string.Empty;

            if(string.IsNullOrEmpty(service))
                service = context.Connection?.RemoteIpAddress?.ToString() ?? string.Empty;
        }
        return service;
    }

    /// <summary>
    /// Splits on any of the separators, drops exact, case-sensitive duplicates and joins the rest
    /// with sep. For "a,b;a" with separators ',' and ';' and sep '|', the result is "a|b". A null
    /// csv is returned as null.
    /// </summary>
    public static string RemoveDuplicatesFromCsv(string csv, char[] separators, char sep) {
        try {
            var sList = csv.Split(separators).ToList().Distinct().ToList();
            csv = string.Join(sep.ToString(), sList.Select(x => x.ToString()).ToArray());
        }
        catch {
        }

        return csv;
    }

    /// <summary>
    /// An empty source returns toAppend alone, so no leading separator appears. AppendString("a",
    /// "b", ";") gives "a;b".
    /// </summary>
    public static string AppendString(string source, string toAppend, string separator) {
        if(string.IsNullOrEmpty(source))
            return toAppend;

        return source + separator + toAppend;
    }

    /// <summary>
    /// Several values for one header are joined into one string by the cast. The empty-string
    /// result comes only from an exception, such as a null context.
    /// </summary>
    public static string GetHeaderValue(HttpContext context, string headerName) {
        try {
            return (string)context.Request.Headers[headerName];
        }
        catch {
        }
        return string.Empty;
    }

    /// <summary>
    /// When a query is present, the returned value includes its leading '?'.
    /// ConvertQueryStringToNvc strips that prefix.
    /// </summary>
    public static string GetArgs(HttpContext context) {
        var uri = string.Empty;

        uri = context.Request.QueryString.Value;
        
        return  uri;
    }

    /// <summary>
    /// Wraps tag and error in one of two templates chosen by exact match on format. Any other
    /// format, or a failure while formatting, returns error unchanged.
    /// </summary>
    public static string BuildErrorResponse(string tag, string error, string format) {
        string ret = error;
       
        try {
            if(format == ik.a(295637))
                ret = string.Format(ik.a(295633), tag, error);
            else if(format == ik.a(295694))
                ret = string.Format(ik.a(295691), tag, error);

        }
        catch {
        }
        return ret;
    }

    /// <summary>
    /// Entries are separated by ';' or ',' and empty entries are dropped. An entry containing the
    /// range marker is tested with IpIsInRange. Every entry is also compared as plain text,
    /// ignoring case.
    /// </summary>
    public static bool IsIpInList(string ips, string userIP) {
        var blackList = ips.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);

        var index = 0;
        var ip = string.Empty;

        while(index < blackList.Length) {
            ip = blackList[index];

            // check IP in ranges
            if(ip.Contains(ik.a(295704))) {
                if(IpIsInRange(ip, userIP))
                    return true;
            }

            if(string.Compare(ip, userIP, true) == 0)
                return true;

            index++;
        }

        return false;
    }

    /// <summary>
    /// Tests whether ip falls inside a subnet written as address/prefix. Parse errors and a missing
    /// prefix part return false.
    /// </summary>
    public static bool IpIsInRange(string subnet, string ip) {
        try {
            var parts = subnet.Split('/');
            var mask = 32 - int.Parse(parts[1]);
            // A prefix of 0 matches every address. Checking it here is needed because C# masks an
            // int shift count to five bits, so shifting by 32 would not clear anything.
            if(mask == 32)
                return true;

            // convert IP addresses to bytes
            var ipBytes = IPAddress.Parse(parts[0]).GetAddressBytes();
            var ipToCheckBytes = IPAddress.Parse(ip).GetAddressBytes();

            // reverse both byte arrays, first to make them suitable for conversion
            // to int32. IPv*-addresses have higher-order-bytes first.
            // second to erase trailing bytes considering different subnet-masks.
            // (they would mess up comparison otherwise)
            ipBytes = ipBytes.Reverse().ToArray();
            ipToCheckBytes = ipToCheckBytes.Reverse().ToArray();

            // convert bytes to int32 for comparison
            var ipInt32 = BitConverter.ToInt32(ipBytes, 0) >> mask << mask;
            var ipToCheckInt32 = BitConverter.ToInt32(ipToCheckBytes, 0) >> mask << mask;

            // if both ip converstions are equal, the ip to check is in the subnet's range
            return ipInt32 == ipToCheckInt32;
        }
        catch {
        }
        return false;
    }

    /// <summary>
    /// Returns the text of the first DescriptionAttribute on the member, or the member name if it
    /// has none. The value must name a single declared field, or GetField returns null and the call
    /// throws.
    /// </summary>
    public static string GetEnumDescription(Enum value) {
        var attributes = value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];
        if (attributes != null) {
            if (attributes.Any()) {
                return (attributes.First()).Description;
            }
        }

        return value.ToString();
    }

    public static bool IsEmailAddress(string email) {
        return !string.IsNullOrEmpty(email) && Regex.IsMatch(email, ik.a(295749));
    }

    /// <summary>
    /// Strips leading '&amp;' and '?' before parsing, so GetArgs output can be passed in directly.
    /// Null or empty input gives an empty collection.
    /// </summary>
    public static NameValueCollection ConvertQueryStringToNvc(string query) {
        return !string.IsNullOrEmpty(query) ? HttpUtility.ParseQueryString(query.TrimStart(new char[] { '&', '?' })) : new NameValueCollection();
    }

    /// <summary>
    /// Scales the byte count to the largest fitting power of 1024, rounds it to three decimals and
    /// adds the matching suffix. The decimal separator follows the current culture.
    /// </summary>
    public static string ConvertBytesToReadableFormat(long bytes) {
        try {
            var suffix = new string[] { ik.a(297996), ik.a(297989), ik.a(297984), ik.a(298015), ik.a(298020), ik.a(298043), ik.a(298038), ik.a(298491) };
            var result = string.Empty;

            var pow = 0;
            double amount = 0.0;
            if (bytes != 0) {
                // For 1536, log2 is about 10.58, so pow is 1 and the amount is 1.5 with the second
                // suffix. A long never reaches pow 7, so the index stays within the eight
                // suffixes.
                pow = (int)(Math.Floor(Math.Log(bytes, 2) / 10));

                amount = bytes / Math.Pow(1024, pow);
                amount = System.Math.Round(amount, 3);

                result = amount.ToString() + ik.a(298689) + suffix[pow];
            }
            else {
                // Zero takes its own text because Math.Log(0) is negative infinity.
                result = ik.a(298518);
            }

            return result;
        }
        catch {
        }
        return ik.a(357889);
    }

    public static string TrimAll(string val) {
        if(!string.IsNullOrEmpty(val))
            val = val.Trim().TrimEnd(new char[] { '\r', '\n' });
        return val;
    }

    /// <summary>
    /// Keeps every non-empty entry except those equal, ignoring case, to one looked-up value. Order
    /// and duplicates are kept. A null list gives an empty list.
    /// </summary>
    public static List<string> ProcessEmailRecipients(List<string> recipients) {
        List<string> sendTo = new List<string>();

        if (recipients != null) {
            foreach (var mail in recipients) {
                if (!string.IsNullOrEmpty(mail)) {
                    if (string.Compare(mail, ik.a(357944), true) != 0)
                        sendTo.Add(mail);
                }
            }
        }
        return sendTo;
    }

    /// <summary>
    /// Replaces every occurrence of one looked-up string with another. Null or empty input is
    /// returned as is.
    /// </summary>
    public static string EscapeSingleQuotes(string input) {
        if (string.IsNullOrEmpty(input))
            return input;

        return input.Replace(ik.a(358184), ik.a(358194));
    }


    /// <summary>
    /// Normalizes the text with one replacement, then pulls candidates out of a regex group.
    /// Candidates that are empty, that match the excluded value or that MimeKit cannot parse are
    /// skipped. Returns each distinct address once, ignoring case.
    /// </summary>
    public static string[] SplitEmailRecipients(string recipients) {
        if (string.IsNullOrWhiteSpace(recipients))
            return new string[0];

        recipients = recipients.Replace(ik.a(358271), ik.a(358261));
        string commaDelimitedMailboxAddresses = ik.a(358331);

        List<string> addresses = new List<string>();

        MatchCollection mailboxMatches = Regex.Matches(recipients, commaDelimitedMailboxAddresses);

        // The default options are cloned so that requiring a domain does not change the shared
        // MimeKit defaults.
        ParserOptions opt = MimeKit.ParserOptions.Default.Clone();
        opt.AllowAddressesWithoutDomain = false;


        foreach(Match match in mailboxMatches) {
            var address = match.Groups[ik.a(358387)].Value.Trim();

            if (!string.IsNullOrEmpty(address)) {
                if(!address.Equals(ik.a(356365), StringComparison.OrdinalIgnoreCase)) {
                    try {
                        var mailboxAddress = MailboxAddress.Parse(opt, address);
                        addresses.Add(mailboxAddress.ToString());
                    }
                    catch {
                    }
                }
            }
        }

        // Deduplication compares the formatted addresses, so two spellings that differ only in
        // case count as one.
        return addresses.Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
    }

    /// <summary>
    /// True only when every character is '\0'. Null or empty input gives false, and that check lets
    /// the do-while read index 0 safely.
    /// </summary>
    public static bool IsNullByteString(string value) {
        if (string.IsNullOrEmpty(value))
            return false;

        var chars = value;
        var i = 0;

        do {
            if (chars[i] != 0)
                return false;

            i++;

        } while(i < chars.Length);

        return true;
    }

    /// <summary>
    /// Builds a 36-character GUID string, uppercases the letters at positions that are multiples of
    /// a random step, then inserts symbols at a second random interval. Any failure returns the key
    /// as it stands at that point.
    /// </summary>
    public static string GenerateEncryptionKey() {
        var i = 0;

        string encriptionKey = Guid.NewGuid().ToString();

        try {
            var chars = new char[] { '@', '^', '$', '_', '#', '%' };

            // The upper bound is exclusive, so the step is 1 to 5. A step of 1 uppercases every
            // letter.
            var changeEvery = RandomNumberGenerator.GetInt32(1, 6);
            try {
                foreach(var ch in encriptionKey.ToCharArray()) {
                    if(i % changeEvery == 0) {
                        if(char.IsLetter(ch)) {
                            encriptionKey = encriptionKey.Remove(i, 1);
                            encriptionKey = encriptionKey.Insert(i, char.ToUpper(ch).ToString());
                        }
                    }
                    i++; //increase i for next char
                }
            }
            catch(Exception) { }

            i = 0;

            // The position is drawn from 0 to 4 and the interval from 6 to 34, since both upper
            // bounds are exclusive.
            var charPos = RandomNumberGenerator.GetInt32(0, chars.Length - 1);
            var insertEvery = RandomNumberGenerator.GetInt32(6, encriptionKey.Length - 1);

            try {
                foreach(var ch in encriptionKey.ToCharArray()) {
                    // The loop walks a snapshot of the 36 original chars while the string grows,
                    // and position 0 is skipped. The key gains floor(35 / interval) symbols: an
                    // interval of 10 inserts symbols at 10, 20 and 30, for 39 characters.
                    if(i % insertEvery == 0) {
                        if(i != 0) {
                            encriptionKey = encriptionKey.Insert(i, chars[charPos].ToString());
                            charPos++;
                            if(charPos >= chars.Length)
                                charPos = 0;
                        }
                    }
                    i++; //increase i for next char
                }
            }
            catch(Exception) { }
        }
        catch(Exception) { }

        return encriptionKey;
    }
}
