using System;
using System.Text;
using System.Configuration;
using System.Xml;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using MimeKit;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Http;
using System.Net;

namespace IsUtils
{
    public partial class IsMiscPT
    {
        private const int OsAnyServer = 29;
        private const string ClassName = "IsMiscPT";
        private const string EmailPattern = "[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[A-Za-z0-9](?:[A-Za-z0-9-]*[A-Za-z0-9])?\\.)+[A-Za-z0-9](?:[A-Z-a-z0-9-]*[A-Za-z0-9])?";

        #region Constructor

        public IsMiscPT()
        {
        }

        #endregion

        #region Helper Methods

        public enum DbType
        {
            MsAccess = 1,
            SqlServer = 2,
            Upgrade = 4,
        }

        #endregion

        #region windows native method calls

        [DllImport("shlwapi.dll", EntryPoint = "#437", SetLastError = true)]
        private static extern bool IsOS(int os);

        #endregion

        #region Public Methods
        /// <summary>
        /// Performs IsTrue on two numbers
        /// </summary>
        /// <param name="nVal1">Number 1</param>
        /// <param name="nVal2">Number 2</param>
        /// <returns>True, if either n1 or n2 match the corresponding flags in nVal1, False in other cases</returns>
        public static bool IsTrue(int nVal1, int nVal2)
        {
            #region Check if IsTrue
            if ((nVal1 & nVal2) == nVal1 ||
                (nVal1 & nVal2) == nVal2)
            {
                return true;
            }else
                return false;
            #endregion
        }

        /// <summary>
        /// Performs Flag comparison on two numbers
        /// </summary>
        /// <param name="n1">Number 1</param>
        /// <param name="n2">Number 2</param>
        /// <returns>True, if either n1 or n2 match the corresponding flags in n1, False in other cases</returns>
        public static bool CompareFlag(int n1, int n2)
        {
            #region Check Flags
            if (n1 == 0 || n2 == 0)
                return n1 == n2;
            else if (((n1 & n2) == n2) || ((n1 & n2) == n1))
                return true;
            else
                return false;
            #endregion
        }
        
        /// <summary>
        /// Mark o hide connection password inside connection string
        /// </summary>
        /// <param name="connectionString">connection string</param>
        /// <returns>connection string without password in plain text</returns>
        public static string HideConnectionStringPassword(string connectionString)
        {
            string PWD = StringTable.Resolve(122745);
            int nStart = 0, nStartPoint = 0, nLength = 0;
            while (true)
            {
                nStart = connectionString.IndexOf(PWD);
                if (nStart == -1) return connectionString;
                var nEnd = connectionString.IndexOf(';', nStart);
                nStartPoint = nStart + PWD.Length;
                if(nEnd == -1)
                {
                    nStartPoint = nStart + PWD.Length;
                    nLength = connectionString.Length - nStartPoint;
                    break;
                }
                nLength = nEnd - nStartPoint;
                break;
            }
            var sb = connectionString.ToCharArray();
            for (int i = nStartPoint; i < nStartPoint + nLength; i++)
            {
                sb[i] = '*';

            }
            return new string(sb);
        }

        /// <summary>
        /// Mark o hide connection string information
        /// </summary>
        /// <param name="connectionString">connection string</param>
        /// <returns>connection string without Password, User ID and Data Source in plain text</returns>
        public static string HideConnectionStringInfo(string connectionString)
        {
            if(string.IsNullOrEmpty(connectionString)) return connectionString;
            var arrInfo = new string[]{StringTable.Resolve(122872),
                StringTable.Resolve(122854),
                StringTable.Resolve(122837),
                StringTable.Resolve(122427)};
            var sb = new StringBuilder(connectionString);
            for(int i = 0, nStart = -1; i < arrInfo.Length; i++)
            {
                nStart = sb.ToString().IndexOf(arrInfo[i], StringComparison.OrdinalIgnoreCase);
                if(nStart != -1)
                {
                    nStart = nStart + arrInfo[i].Length;
                    var nEnd = sb.ToString().IndexOf(';', nStart);			
                    int nLength = -1;
                    if(nEnd == -1)
                        nLength = sb.Length - nStart;
                    else
                        nLength = nEnd - nStart;
                    for(int j = nStart; j < nStart + nLength; j++)
                    {
                        sb[j] = '*';
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Inserts or updates connection string in config file
        /// </summary>
        /// <param name="config">Configuration</param>
        /// <param name="name">Name attribute in connection string element</param>
        /// <param name="connectionString">Connection String that you want to insert</param>
        /// <param name="providerName">Provider Name attribute in connection string element</param>
        public static void AddConnectionString(Configuration config, string name, string connectionString, string providerName)
        {
            try
            {
                var setting = new ConnectionStringSettings(name, connectionString, providerName);
                config.ConnectionStrings.ConnectionStrings.Remove(name);
                config.ConnectionStrings.ConnectionStrings.Add(setting);
            }
            catch
            {
            }            
        }

        /// <summary>
        /// Updates Web Service settings in app config file
        /// </summary>
        /// <param name="configFile">App Configuration file</param>
        /// <param name="properties">list of settings, including server, database, username, and password settings</param>
        /// <returns></returns>
        public static bool UpdateWebServiceSettings(string configFile, Dictionary<string, string> properties)
        {
            bool bRet = false;
            try
            {
                System.IO.File.SetAttributes(configFile, FileAttributes.Normal);
                XmlDocument doc = new XmlDocument();
                doc.Load(configFile);
                var settings = doc.SelectNodes(StringTable.Resolve(125185));
                foreach (XmlNode setting in settings)
                {
                    var temp = setting.Attributes[StringTable.Resolve(125372)] != null ? setting.Attributes[StringTable.Resolve(125372)].Value : string.Empty;
                    foreach(var prop in properties)
                    {
                        if(temp == prop.Key)
                        {
                            XmlNode n = setting.SelectSingleNode(StringTable.Resolve(125367));
                            n.InnerText = prop.Value;
                            break;
                        }
                    }
                }
                doc.Save(configFile);
                bRet = true;
            }
            catch
            {
            }
            return bRet;
        }

        /// <summary>
        /// Updates Web Service settings in app config file
        /// </summary>
        /// <param name="configFile">App Configuration file</param>
        /// <param name="properties">list of settings, including server, database, username, and password settings</param>
        /// <returns></returns>
        public static bool UpdateWebAppSettings(string configFile, Dictionary<string, string> properties)
        {
            bool bRet = false;
            try
            {
                System.IO.File.SetAttributes(configFile, FileAttributes.Normal);
                XmlDocument doc = new XmlDocument();
                doc.Load(configFile);
                var settings = doc.SelectNodes(StringTable.Resolve(125353));
                foreach (var (key, value) in properties)
                {
                    bool found = false;
                    foreach(XmlNode setting in settings)
                    {
                        if(setting.Attributes[StringTable.Resolve(125322)] != null && setting.Attributes[StringTable.Resolve(125322)].Value == key)
                        {
                            setting.Attributes[StringTable.Resolve(125434)].Value = value;
                            found = true;
                            break;
                        }
                    }

                    if(!found)
                    {
                        XmlNode itemRoot = doc.SelectSingleNode(StringTable.Resolve(125426));
                        XmlNode newItem = doc.CreateElement(StringTable.Resolve(125389));
                        itemRoot.AppendChild(newItem);

                        XmlAttribute newKey = doc.CreateAttribute(StringTable.Resolve(125322));
                        newKey.Value = key;
                        newItem.Attributes.Append(newKey);

                        XmlAttribute newValue = doc.CreateAttribute(StringTable.Resolve(125434));
                        newValue.Value = value;
                        newItem.Attributes.Append(newValue);
                    }
                }
                doc.Save(configFile);
                bRet = true;
            }
            catch
            {
            }
            return bRet;
        }

        /// <summary>
        /// Detects if the OS is Windows 2012
        /// </summary>
        /// <returns>True, if Windows 2012 - false in other cases</returns>
        public static bool IsWindows2012()
        {
            try
            {
                OperatingSystem os = Environment.OSVersion;
                if (!IsOS(OsAnyServer))
                    return false;
                if (os.Version.Major != 6 || os.Version.Minor != 2)
                    return false;
                else
                    return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Detects if the ACE or MSAccess provider is installed
        /// </summary>
        /// <returns>True, if the ACE or MSAccess provider is installed - false in other cases</returns>
        private static bool IsMsAccessProviderInstalled(string value)
        {
            if(!OperatingSystem.IsWindows())
                return false;

            string key = string.Format(StringTable.Resolve(125087), value);
            if (!string.IsNullOrEmpty((string)Registry.LocalMachine.OpenSubKey(key)?.GetValue(null, StringTable.Resolve(125758))))
                return true;

            key = string.Format(StringTable.Resolve(125555), value);
            if (!string.IsNullOrEmpty((string)Registry.LocalMachine.OpenSubKey(key)?.GetValue(null, StringTable.Resolve(125758))))
                return true;

            return false;
        }

        /// <summary>
        /// Detects if the ACE or MSAccess provider is installed
        /// </summary>
        /// <returns>True, if the ACE or MSAccess provider is installed - false in other cases</returns>
        public static bool IsMsAccessACEProviderInstalled()
        {
            if (IsMsAccessProviderInstalled(StringTable.Resolve(125602)) ||
               IsMsAccessProviderInstalled(StringTable.Resolve(125594)) ||
                IsMsAccessProviderInstalled(StringTable.Resolve(123795)))
                return true;
            return false;
        }
        
        /// <summary>
        /// Detects if web.config had connection strings in it or not
        /// </summary>
        /// <param name="webConfig">Web Config file</param>
        /// <returns>True, if yes - false if not, could not open or an exception thrown</returns>
        public static bool ConnectionStringsExist(string webConfig)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(webConfig);
                var connectionNode = doc.SelectSingleNode(StringTable.Resolve(130959));

                if (connectionNode == null || connectionNode.ChildNodes.Count <= 0)
                    return false;

                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }
        
        /// <summary>
        /// Updates web.config file with connection string
        /// </summary>
        /// <param name="webConfig">Web Config file</param>
        /// <param name="dbType">Database type - MS Access, SQL Server or Upgrade</param>
        /// <param name="dbServer">Database Server</param>
        /// <param name="dbName">Database Name</param>
        /// <param name="dbUser">Database User Name</param>
        /// <param name="dbPwd">Database Password</param>
        /// <param name="connectionStrings">Connection string names in Web.Config file</param>
        /// <param name="includeProvider">Boolean value, detects if we want to include provider in the connection strings section</param>
        /// <param name="clearConnectionStrings">Boolean value, detects if we want to clear all connection strings or not</param>
        public static void UpdateConnectionString(string webConfig, DbType dbType, string dbServer, string dbName, string dbUser, string dbPwd, List<string> connectionStrings, bool includeProvider, bool clearConnectionStrings)
        {
            try
            {
                if (!IsMiscPT.IsValidFile(webConfig))
                    return;

                ExeConfigurationFileMap configMap = new ExeConfigurationFileMap();
                configMap.ExeConfigFilename = webConfig;
                configMap.LocalUserConfigFilename = webConfig;
                configMap.RoamingUserConfigFilename = webConfig;
                var config = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(configMap, ConfigurationUserLevel.None);

                if (clearConnectionStrings)
                    config.ConnectionStrings.ConnectionStrings.Clear();

                if (dbType == DbType.MsAccess)
                {
                    foreach (string s in connectionStrings)
                    {
                        var providerType = "";

                        if (Environment.Is64BitOperatingSystem)
                            providerType = StringTable.Resolve(131021);
                        else
                            providerType = StringTable.Resolve(130679);
                        AddConnectionString(config, s, string.Format(StringTable.Resolve(130647), providerType, dbServer, dbUser, dbPwd), StringTable.Resolve(130810));
                    }
                    AddConnectionString(config, StringTable.Resolve(129334), string.Format(StringTable.Resolve(129028), string.Empty), StringTable.Resolve(129174));
                }
                else if (dbType == DbType.SqlServer)
                {
                    foreach (string s in connectionStrings)
                    {
                        if (includeProvider)
                            AddConnectionString(config, s, string.Format(StringTable.Resolve(129272), dbServer, dbName, dbUser, dbPwd), StringTable.Resolve(130810));
                        else
                            AddConnectionString(config, s, string.Format(StringTable.Resolve(129826), dbServer, dbName, dbUser, dbPwd), StringTable.Resolve(130810));
                    }
                    AddConnectionString(config, StringTable.Resolve(129334), string.Format(StringTable.Resolve(129826), dbServer, dbName, dbUser, dbPwd), StringTable.Resolve(129174));
                }
                config.Save(ConfigurationSaveMode.Modified);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Updates any app config file or web.config file with specific properties in its AppSettings section
        /// </summary>
        /// <param name="webConfig">App config or Web config file</param>
        /// <param name="clientSectionName">Client Section group name that you want to update</param>
        /// <param name="properties">A list of properties in the AppSettings section</param>
        public static void UpdateConfigSettings(string webConfig, string clientSectionName, Dictionary<string, string> properties)
        {
            try
            {
                if (!IsMiscPT.IsValidFile(webConfig))
                    return;

                ExeConfigurationFileMap configMap = new ExeConfigurationFileMap();
                configMap.ExeConfigFilename = webConfig;
                configMap.LocalUserConfigFilename = webConfig;
                configMap.RoamingUserConfigFilename = webConfig;
                var config = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(configMap, ConfigurationUserLevel.None);

                ClientSettingsSection clientSection = null;

                if (properties != null)
                {
                    clientSection = (ClientSettingsSection)config.GetSection(clientSectionName);

                    if (clientSection != null)
                    {
                        foreach(var (key, value) in properties)
                        {
                            clientSection.Settings.Get(key).Value.ValueXml.InnerText = value;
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

        /// <summary>
        /// Updates the Compiler Configuration
        /// 
        /// Old Version: <system.codedom>
        ///                  <compilers>
        ///                      <compiler language="c#" extension=".cs" 
        ///                      type="Microsoft.CSharp.CSharpCodeProvider, System, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089">
        ///                          <providerOption name="CompilerVersion" value="v3.5" />
        ///                          <providerOption name="WarnAsError" value="false" />
        ///                      </compiler>
        ///                  </compilers>
        ///              </system.codedom>
        /// </summary>
        public static void UpdateCompilerVersion(string webConfigFile)
        {
            try
            {
                var document = new XmlDocument();
                document.Load(webConfigFile);

                XmlNodeList compilers = null;

                compilers = document.SelectNodes(StringTable.Resolve(129938));

                if (compilers != null)
                {
                    foreach (XmlNode compiler in compilers)
                    {
                        var providerOption = ((XmlElement)compiler).GetAttributeNode(StringTable.Resolve(130004));
                        if (providerOption == null)
                            continue;
                        providerOption.Value = StringTable.Resolve(128295);

                    }
                }
                document.Save(webConfigFile);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Saves value to user setting of specific named setting
        /// </summary>
        /// <param name="clientSection">Client Section that you want to update</param>
        /// <param name="settingName">Setting that you want to update or add its value</param>
        /// <param name="settingValue">Setting value</param>
        public static void SaveUserSettingDefault(ClientSettingsSection clientSection, string settingName, object settingValue)
        {
            if (clientSection == null)
                return;

            SettingElement oSetting = null;
            foreach (SettingElement setting in clientSection.Settings)
            {
                if (setting.Name == settingName)
                {
                    oSetting = setting;
                    break;
                }
            }

            if (oSetting == null)
            {
                oSetting = new SettingElement(settingName, SettingsSerializeAs.String);
                oSetting.Value = new SettingValueElement();

                XmlDocument doc = new XmlDocument();
                oSetting.Value.ValueXml = doc.CreateElement(StringTable.Resolve(127889));
                oSetting.Value.ValueXml.InnerText = settingValue.ToString();
            }
            else
            {
                clientSection.Settings.Remove(oSetting);
                oSetting.Value.ValueXml.InnerText = settingValue.ToString();
            }

            clientSection.Settings.Add(oSetting);
        }

        /// <summary>
        /// Gets configuration value of specific setting in client section
        /// </summary>
        /// <param name="section">Client Section</param>
        /// <param name="setting">key name</param>
        /// <param name="defaultValue">Default value if error occured or some thing went wrong</param>
        /// <returns></returns>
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

        /// <summary>
        /// Replaces string with specific string
        /// </summary>
        /// <param name="s">Original string</param>
        /// <param name="oldValue">old value</param>
        /// <param name="newValue">new value</param>
        /// <param name="comparisonType">string comparison type</param>
        /// <returns>string with all sub strings are replaced</returns>
        public static string ReplaceString(string s, string oldValue, string newValue, StringComparison comparisonType)
        {
            if (s == null)
                return null;
            if (string.IsNullOrEmpty(oldValue))
                return s;

            var len = oldValue.Length;
            var startIndex = 0;
            var index = s.IndexOf(oldValue, comparisonType);
            var sb = new StringBuilder();

            while (index >= 0)
            {
                sb.Append(s, startIndex, index - startIndex);
                sb.Append(newValue);

                startIndex = index + len;
                index = s.IndexOf(oldValue, startIndex, comparisonType);
            }

            sb.Append(s, startIndex, s.Length - startIndex);
            return sb.ToString();
        }

        /// <summary>
        /// Gets bytes from a string
        /// </summary>
        /// <param name="str">String</param>
        /// <returns>Array of bytes</returns>
        public static byte[] GetBytes(string str)
        {
            var bytes = new byte[str.Length * sizeof(Char)];
            Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// Gets a string from array of bytes
        /// </summary>
        /// <param name="bytes">Array of bytes</param>
        /// <returns>string</returns>
        public static string GetString(byte[] bytes)
        {
            var chars = new char[bytes.Length / sizeof(Char)];
            Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }
        
        /// <summary>
        /// Reads all bytes from a GZip stream
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <param name="buffer">Array of bytes</param>
        /// <returns>Number of bytes read</returns>
        public static int ReadAllBytesFromStream(System.IO.Compression.GZipStream stream, ref byte[] buffer)
        {
            int offset = 0;
            int totalCount = 0;

            int nBufferSize = buffer.GetLength(0);
            var chunkSize = 100;
            while (true)
            {
                int bytesRead = stream.Read(buffer, offset, chunkSize);
                if (bytesRead == 0) 
                    break;

                offset += bytesRead;

                totalCount += bytesRead;
                if (totalCount + chunkSize < nBufferSize)
                    continue;

                nBufferSize *= 2;
                Array.Resize(ref buffer, nBufferSize);
            }
            return totalCount;
        }

        /// <summary>
        /// Copies a stream to another, easy for only local use :)
        /// </summary>
        /// <param name="src">Stream 1 as source</param>
        /// <param name="dest">Stream 2 destination</param>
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
        /// Compresses a string
        /// </summary>
        /// <param name="str">String</param>
        /// <returns>array of bytes</returns>
        public static byte[] CompressData(string str)
        {
            using (var instream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(str)))
            {
                using (var outstream = new MemoryStream())
                {
                    using (var zipStream = new System.IO.Compression.GZipStream(outstream, System.IO.Compression.CompressionMode.Compress))
                    {
                        IsMiscPT.CopyTo(instream, zipStream);
                    }
                    return outstream.ToArray();
                }
            }
        }

        /// <summary>
        /// Decompresses array of bytes
        /// </summary>
        /// <param name="bytes">Array of bytes</param>
        /// <returns>Decompressed string</returns>
        public static string DecompressData(byte[] bytes)
        {
            using (var inStream = new MemoryStream(bytes))
            {
                using (var outStream = new MemoryStream())
                {
                    using (var zipStream = new System.IO.Compression.GZipStream(inStream, System.IO.Compression.CompressionMode.Decompress))
                    {
                        IsMiscPT.CopyTo(zipStream, outStream);
                    }
                    return System.Text.Encoding.UTF8.GetString(outStream.ToArray());
                }
            }
        }

        /// <summary>
        /// Gets the current user calling Web Server
        /// </summary>
        /// <param name="context">Http context</param>
        /// <returns>String, User name --or-- IP Only or Empty string</returns>
        public static string CallingUser(HttpContext context)
        {
            var results = string.Empty;
            if (context != null)
            {
                results = context.User?.Identity?.Name ?? string.Empty;
                if (string.IsNullOrEmpty(results))
                    results = (context.Connection?.RemoteIpAddress?.ToString()) ?? string.Empty;
            }
            return results;
        }

        /// <summary>
        /// Removes duplicates from separated string
        /// </summary>
        /// <param name="csv">Separated string</param>
        /// <param name="separators">Array of separators</param>
        /// <param name="sep">Separator</param>
        /// <returns>Clean string - no duplicates -</returns>
        public static string RemoveDuplicatesFromCsv(string csv, char[] separators, char sep)
        {
            try
            {
                csv = string.Join(sep.ToString(), csv.Split(separators).ToList().Distinct().ToList().Select(s => s.ToString()).ToArray());
            }
            catch
            {
            }
            return csv;
        }

        /// <summary>
        /// Appends a string to a main string and separator
        /// </summary>
        /// <param name="source">Original string</param>
        /// <param name="toAppend">String to append</param>
        /// <param name="separator">Separator</param>
        /// <returns>Appended string</returns>
        public static string AppendString(string source, string toAppend, string separator)
        {
            if (string.IsNullOrEmpty(source))
                return toAppend;
            return source + separator + toAppend;
        }

        /// <summary>
        /// Gets value of header from a http context
        /// </summary>
        /// <param name="context">Http context</param>
        /// <param name="headerName">The key to retrieve value</param>
        /// <returns>Value of specific HTTP header</returns>
        public static string GetHeaderValue(HttpContext context, string headerName)
        {
            try
            {
                return context.Request.Headers.TryGetValue(headerName, out var value) ? value.ToString() : string.Empty;
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the query string from a Http context 
        /// </summary>
        /// <param name="context">Http context</param>
        /// <returns>string, query string if any or empty string</returns>
        public static string GetArgs(HttpContext context)
        {
            var qs = context.Request.QueryString;
            return qs.ToUriComponent();
        }

        /// <summary>
        /// Format and result according to Format specifier
        /// </summary>
        /// <param name="tag">tag XML</param>
        /// <param name="error">error message</param>
        /// <param name="format">format specifier, only XML and JSON are accepted</param>
        /// <returns>Formatted error response</returns>
        public static string BuildErrorResponse(string tag, string error, string format)
		{
            var result = error;

            try
            {
                if (format == StringTable.Resolve(127732))
                {
                    result = string.Format(StringTable.Resolve(68918), tag, error);
                }
                else if (format == StringTable.Resolve(68111))
                {
                    result = string.Format(StringTable.Resolve(65668), tag, error);
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Easy IP checker from a list of IPs or IP ranges
        /// </summary>
        /// <param name="ips">List of IPs or IP ranges, seperated by ';' or ','</param>
        /// <param name="userIP">IP to check</param>
        /// <returns>True, if in IP list - false, if not</returns>
        public static bool IsIpInList(string ips, string userIP)
        {
            var allIPs = ips.Split([';', ','], StringSplitOptions.RemoveEmptyEntries);
            for (var i = 0;i < allIPs.Length; i++)
            {
                var ip = allIPs[i];

                if (ip != StringTable.Resolve(73627) && IpIsInRange(ip, userIP) || string.Compare(ip, userIP, true) == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Detects is the IP address is in this subnet or not
        /// </summary>
        /// <param name="subnet">subnet, network/cidr prefix</param>
        /// <param name="ip">IP Address</param>
        /// <returns>True, if in subnet - False, in other cases</returns>
        public static bool IpIsInRange(string subnet, string ip)
        {
            try
            {
                var parts = subnet.Split('/');
                var bits = 32 - int.Parse(parts[1]);
                if (bits == 32)
                    return true;
                var subnetAddr = BitConverter.ToUInt32(Enumerable.Reverse(IPAddress.Parse(parts[0]).GetAddressBytes()).ToArray(), 0) >> bits << bits;
                var userIpAddr = BitConverter.ToUInt32(Enumerable.Reverse(IPAddress.Parse(ip).GetAddressBytes()).ToArray(), 0) >> bits << bits;
                return subnetAddr == userIpAddr;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the description of a given enum value
        /// </summary>
        /// <param name="value">Enum value</param>
        /// <returns>String, description if any or the value's as string</returns>
        public static string GetEnumDescription(Enum value)
        {
            var fi = value.GetType().GetField(value.ToString());
            var attributes = fi.GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];
            if (attributes != null && attributes.Any())
                return attributes.First().Description;

            return value.ToString();
        }

        /// <summary>
        /// Detects if the given email address is valid or not - based on IETF standards
        /// </summary>
        /// <param name="email">email</param>
        /// <returns>True, if valid - False, in other cases</returns>
        public static bool IsEmailAddress(string email)
        {
            return !string.IsNullOrEmpty(email) && Regex.IsMatch(email, StringTable.Resolve(73666));
        }

        /// <summary>
        /// Converts a query string to a Name Value Collection
        /// </summary>
        /// <param name="query">Query string</param>
        /// <returns>Name Value Collection</returns>
        public static System.Collections.Specialized.NameValueCollection ConvertQueryStringToNvc(string query)
        {
            if (!string.IsNullOrEmpty(query))
                return query.Split('&', '?').ToNameValueCollection();
            return new System.Collections.Specialized.NameValueCollection();
        }

        /// <summary>
        /// Converts bytes to readable format - Kilo, Mega, TeraBytes, etc.
        /// </summary>
        /// <param name="bytes">bytes size</param>
        /// <returns>A converted number into readable bytes size</returns>
        public static string ConvertBytesToReadableFormat(long bytes)
        {
            try
            {
                string[] Suffix = new[] { StringTable.Resolve(73348), StringTable.Resolve(71992), StringTable.Resolve(71997), StringTable.Resolve(71876), StringTable.Resolve(72505), StringTable.Resolve(71552), StringTable.Resolve(71672), StringTable.Resolve(71677) }; //Longs run out around EB
                int i;
                double dblBytes;
                if (bytes == 0)
                {
                    return StringTable.Resolve(71666);
                }

                i = (int)Math.Floor(Math.Log(bytes, 2) / 10);
                dblBytes = (double)(bytes / Math.Pow(1024, i));

                dblBytes = Math.Round(dblBytes, 3);

                return dblBytes + StringTable.Resolve(71658) + Suffix[i];
            }
            catch
            {
                return StringTable.Resolve(71656);
            }
        }

        /// <summary>
        /// Trims all spaces and carriage returns and new lines from both beginning and ending of the string
        /// </summary>
        /// <param name="val">string</param>
        /// <returns>trimmed value</returns>
        public static string TrimAll(string val)
        {

            if (!string.IsNullOrEmpty(val))
                val = val.Trim().Trim(['\r', '\n']);

            return val;
        }

        /// <summary>
        /// Removes empty and excluded entries from a list of emails
        /// </summary>
        /// <param name="recipients">List of emails</param>
        /// <returns>List of remaining emails</returns>
        public static List<string> ProcessEmailRecipients(List<string> recipients)
        {
            List<string> localList = [];

            if (recipients != null)
            {
                foreach (string address in recipients)
                {
                    if (!string.IsNullOrEmpty(address))
                    {
                        if (string.Compare(address, StringTable.Resolve(71189), true) != 0)
                        {
                            localList.Add(address);
                        }
                    }
                }
            }

            return localList;
        }

        /// <summary>
        /// Escapes single quotes in an input string
        /// </summary>
        /// <param name="input">a string that have single quotes</param>
        /// <returns>string with single quotes escaped</returns>
        public static string EscapeSingleQuotes(string input)
        {
            if (string.IsNullOrEmpty(input))
                return input;
            return input.Replace(StringTable.Resolve(71380), StringTable.Resolve(69913));
        }

        /// <summary>
        /// Splits email recipients from a string
        /// </summary>
        /// <param name="recipients">a possible list of email recipients</param>
        /// <returns>separated email in array of strings</returns>
        public static string[] SplitEmailRecipients(string recipients)
        {
            if (recipients.IsNUL())
                return [];

            recipients = recipients.Replace(StringTable.Resolve(69918), StringTable.Resolve(69916));
            var pattern = StringTable.Resolve(69906);
            var recipientList = new List<string>();

            var options = ParserOptions.Default.Clone();
            options.AllowAddressesWithoutDomain = false;

            var matches = Regex.Matches(recipients, pattern);
            foreach (Match m in matches)
            {
                var email = m.Value.Trim().Replace(StringTable.Resolve(69918), "").Replace(StringTable.Resolve(69916), "");
                if (string.IsNullOrEmpty(email))
                    continue;

                if (!email.Contains(StringTable.Resolve(70000), StringComparison.OrdinalIgnoreCase))
                    continue;

                try
                {
                    var address = MailboxAddress.Parse(options, email);
                    recipientList.Add(address.ToString());
                }
                catch { }
            }

            return recipientList.Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
        }

        /// <summary>
        /// Detects if a string consists of null characters only
        /// </summary>
        /// <param name="value">a string</param>
        /// <returns>True, if every character is a null character - False, otherwise</returns>
        public static bool IsNullByteString(string value)
        {
            if (string.IsNullOrEmpty(value))
                return false;

            var i = 0;
            var str = value;
            while (i < str.Length)
            {
                if (str[i] != '\0')
                    return false;
                i++;
            }

            return true;
        }
        #endregion
    }
}
