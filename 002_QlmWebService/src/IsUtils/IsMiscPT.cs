/*
 * Static helpers for a license web service host: they edit XML and .NET configuration files, mask
 * secrets in connection strings, compress text with GZip, read caller details from an ASP.NET Core
 * HttpContext, match IPs against lists and CIDR ranges, and parse email recipients with MimeKit.
 * The config editors set the file's attributes to Normal, load it, change matching nodes and save
 * it back. UpdateConnectionString and UpdateConfigSettings open a file through
 * ConfigurationManager and rely on AddConnectionString and SaveUserSettingDefault to change it
 * before one Save. Most methods swallow exceptions and return a default; the two
 * ConfigurationManager editors rethrow instead.
 */
using Microsoft.AspNetCore.Http;
using MimeKit;
using QlmWebService;
using QlmWebService.Helpers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace IsUtils;

public class IsMiscPT
{
  /// <summary>
  /// Value passed to IsOS, which is imported from shlwapi by ordinal 437.
  /// </summary>
  private const int OsAnyServer = 29;

  [DllImport("shlwapi.dll", EntryPoint = "#437", SetLastError = true)]
  private static extern bool IsOS(int os);

  /// <summary>
  /// True when the set bits of one value all occur in the other. Since 0 &amp; x is 0, IsTrue(0, 6)
  /// is true.
  /// </summary>
  public static bool IsTrue(int nVal1, int nVal2)
  {
    return (nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2;
  }

  /// <summary>
  /// Like IsTrue, except that zero matches only zero: CompareFlag(0, 6) is false and CompareFlag(0,
  /// 0) is true. CompareFlag(4, 6) is true, because 4 &amp; 6 is 4.
  /// </summary>
  public static bool CompareFlag(int n1, int n2)
  {
    if (n1 == 0 || n2 == 0)
      return n1 == n2;
    return (n1 & n2) == n2 || (n1 & n2) == n1;
  }

  /// <summary>
  /// Masks only the first "password=" value, found case-insensitively. Every character up to the
  /// next ';' or the end of the string becomes '*', so the length stays the same. For
  /// "a=1;Password=xy;b=2" the result is "a=1;Password=**;b=2".
  /// </summary>
  public static string HideConnectionStringPassword(string connectionString)
  {
    const string source = "password=";
    int num1 = connectionString.IndexOf(source, StringComparison.OrdinalIgnoreCase);
    if (num1 == -1)
      return connectionString;
    int num2 = num1 + source.Length;
    int num3;
    
    num3 = connectionString.IndexOf(';', num2);
    int num4;
    if (num3 == -1)
    {
      num4 = connectionString.Length - num2;
    }
    else
    {
      num2 = num1 + source.Length;
      num4 = num3 - num2;
    }
    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(connectionString);
    for (int index = num2; index < num2 + num4; ++index)
      stringBuilder[index] = '*';
    return stringBuilder.ToString();
  }

  /// <summary>
  /// Each key's first value is masked in place with '*' up to the next ';'. The length never
  /// changes, so the next key's search on the rebuilt string finds the right positions.
  /// </summary>
  public static string HideConnectionStringInfo(string connectionString)
  {
    if (string.IsNullOrEmpty(connectionString))
      return connectionString;
    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(connectionString);
    string[] strArray = new string[4]
    {
      "UID=",
      "UserName=",
      "Password=",
      "PWD="
    };
    // Null or empty input returns early. A key that is absent is skipped.
    foreach (string s in strArray)
    {
      int startIndex = stringBuilder.ToString().IndexOf(s, StringComparison.OrdinalIgnoreCase);
      if (startIndex != -1)
                {
                    int num1 = startIndex + s.Length;
                    int num2 = stringBuilder.ToString().IndexOf(';', num1);
                    int length = (num2 != -1 ? num2 : stringBuilder.Length) - num1;
          for (int index = num1; index < num1 + length; ++index)
                    {
                        stringBuilder[index] = '*';
                    }
                }
    }
    return stringBuilder.ToString();
  }

  /// <summary>
  /// Any exception from Add is swallowed, so an entry the collection refuses is simply not written.
  /// </summary>
  public static void AddConnectionString(
    System.Configuration.Configuration config,
    string name,
    string connectionString,
    string providerName)
  {
    try
    {
      System.Configuration.ConnectionStringSettings element = new System.Configuration.ConnectionStringSettings(name, connectionString, providerName);
      config.ConnectionStrings.ConnectionStrings.Add(element);
    }
    catch
    {
    }
  }

  /// <summary>
  /// Returns true only when the file loads, every matching node is updated and the save succeeds.
  /// Any failure yields false.
  /// </summary>
  public static bool UpdateWebServiceSettings(
    string configFile,
    Dictionary<string, string> properties)
  {
    bool flag = false;
    try
    {
      // Normal clears the read-only attribute so that Save can overwrite the file.
      System.IO.File.SetAttributes(configFile, System.IO.FileAttributes.Normal);
      XmlDocument xmlDocument = IsXmlUtils.LoadDocument(configFile);
      IEnumerator enumerator = xmlDocument.SelectNodes("//userSettings/QlmWebService.My.MySettings/setting").GetEnumerator();
      try
      {
        while (enumerator.MoveNext())
        {
          XmlNode current = (XmlNode) enumerator.Current;
          string stringAttribute = IsXmlUtils.GetStringAttribute(current, "name", string.Empty);
          // Properties with no matching setting node are ignored here, not added. A matching node
          // must have a "value" child, or the method throws and returns false.
          foreach (KeyValuePair<string, string> property in properties)
          {
            if (stringAttribute == property.Key)
            {
              current.SelectSingleNode("value").InnerText = property.Value;
              break;
            }
          }
        }
      }
      finally
      {
        if (enumerator is IDisposable disposable)
          disposable.Dispose();
      }
      xmlDocument.Save(configFile);
      flag = true;
    }
    catch
    {
    }
    return flag;
  }

  /// <summary>
  /// Upserts appSettings entries. An "add" node whose key matches gets a new value attribute, and a
  /// key with no match gets a new child under appSettings. The loop runs once: it breaks right
  /// after the save.
  /// </summary>
  public static bool UpdateWebAppSettings(
    string configFile,
    Dictionary<string, string> properties)
  {
        bool flag = false;
    XmlNode node = (XmlNode) null;
    try
    {
      System.IO.File.SetAttributes(configFile, System.IO.FileAttributes.Normal);
      while (true)
      {
        XmlDocument doc = IsXmlUtils.LoadDocument(configFile);
        // This node list is taken before any additions. Keys come from a Dictionary and are
        // unique, so no newly added node needs to be found again.
        XmlNodeList xmlNodeList = doc.SelectNodes("//configuration/appSettings/add");
        foreach (KeyValuePair<string, string> property in properties)
        {
          bool flag1 = false;
          IEnumerator enumerator = xmlNodeList.GetEnumerator();
          try
          {
            while (enumerator.MoveNext())
            {
              if (IsXmlUtils.GetStringAttribute((XmlNode) enumerator.Current, "key", string.Empty) == property.Key)
              {
                IsXmlUtils.SetStringAttribute((XmlNode) enumerator.Current, "value", property.Value);
                flag1 = true;
                break;
              }
            }
          }
          finally
          {
            if (enumerator is IDisposable disposable)
              disposable.Dispose();
          }
          if (!flag1)
          {
            node = doc.SelectSingleNode("//configuration/appSettings");
            // The new node's element name comes from the resource table, and key and value are
            // added as attributes.
            node = IsXmlUtils.AddNode(doc, node, StringTable.GetResourceString(4147));
            IsXmlUtils.AddStringAttribute(doc, node, "key", property.Key);
            IsXmlUtils.AddStringAttribute(doc, node, "value", property.Value);
          }
        }
        doc.Save(configFile);
        flag = true;
        break;
      }
    }
    catch
    {
    }
    return flag;
  }

  /// <summary>
  /// Returns true for OS version 6.2 once the IsOS call returns. Any exception gives false.
  /// </summary>
  public static bool IsWindows2012()
  {
    try
    {
      OperatingSystem osVersion = Environment.OSVersion;
      if (osVersion.Version.Major == 6 && osVersion.Version.Minor == 2)
      {
        IsOS(OsAnyServer);
        return true;
      }
    }
    catch
    {
    }
    return false;
  }

  /// <summary>
  /// Always false on a 32-bit OS. Otherwise it looks for a value named "1276" under the Office
  /// version's FileFormats key, first in the Wow6432Node view and then in the native view.
  /// </summary>
  private static bool IsMsAccessACEProvider(string officeVersion)
  {
    if (!System.Environment.Is64BitOperatingSystem)
      return false;
    string subKey = $"SOFTWARE\\Wow6432Node\\Microsoft\\Office\\{officeVersion}\\Common\\FileFormats";
    if (!string.IsNullOrEmpty(IsRegistryKey.GetStringValue(Microsoft.Win32.Registry.LocalMachine, subKey, "1276")))
      return true;
    subKey = $"SOFTWARE\\Microsoft\\Office\\{officeVersion}\\Common\\FileFormats";
    return !string.IsNullOrEmpty(IsRegistryKey.GetStringValue(Microsoft.Win32.Registry.LocalMachine, subKey, "1276"));
  }

  public static bool IsMsAccessACEProviderInstalled()
  {
    // Checks Office versions 16.0, 15.0 and 14.0 in that order and stops at the first hit.
    if (!IsMiscPT.IsMsAccessACEProvider("16.0") && !IsMiscPT.IsMsAccessACEProvider("15.0"))
    {
      if (!IsMiscPT.IsMsAccessACEProvider("14.0"))
        return false;
    }
    return true;
  }

  /// <summary>
  /// True when a connectionStrings element has any child nodes. A file that cannot be loaded gives
  /// false.
  /// </summary>
  public static bool ConnectionStringsExist(string webConfig)
  {
        try
    {
      XmlDocument doc = new XmlDocument();
      doc.Load(webConfig);
      return doc.SelectSingleNode("//connectionStrings") != null && doc.SelectSingleNode("//connectionStrings").ChildNodes.Count > 0;
    }
    catch (Exception)
    {
    }
    return false;
  }

  /// <summary>
  /// Rewrites named connection strings in a config file. A missing file returns without any change.
  /// Other failures are rethrown to the caller.
  /// </summary>
  public static void UpdateConnectionString(
    string webConfig,
    IsMiscPT.DbType dbType,
    string dbServer,
    string dbName,
    string dbUser,
    string dbPwd,
    List<string> connectionStrings,
    bool includeProvider = false,
    bool clearConnectionStrings = false)
  {
        System.Configuration.Configuration configuration;
        try
    {
      if (!System.IO.File.Exists(webConfig))
        return;
      // Mapping all three levels to the same file opens it as one self-contained configuration.
      ExeConfigurationFileMap configurationFileMap = new ExeConfigurationFileMap();
      configurationFileMap.LocalUserConfigFilename = webConfig;
      configurationFileMap.ExeConfigFilename = webConfig;
      configurationFileMap.MachineConfigFilename = webConfig;
      configuration = ConfigurationManager.OpenMappedExeConfiguration(configurationFileMap, ConfigurationUserLevel.None);
      // Clearing first replaces the whole set. Without it, AddConnectionString quietly skips names
      // that already exist.
      if (clearConnectionStrings)
        configuration.ConnectionStrings.ConnectionStrings.Clear();
      List<string>.Enumerator enumerator;
            string str1;
      // Only MsAccess and SqlServer add entries. Upgrade or any other value adds nothing, but the
      // clear and the save still happen.
      switch (dbType)
      {
        case IsMiscPT.DbType.MsAccess:
          enumerator = connectionStrings.GetEnumerator();
          try
          {
            while (enumerator.MoveNext())
            {
              str1 = enumerator.Current;
              string str2 = "";
                            // Provider detection reads the registry again for each name. ACE is
                            // used when Office 14.0 to 16.0 registers the format, Jet otherwise.
                            if (IsMiscPT.IsMsAccessACEProviderInstalled())
                            {
                                str2 = "Provider=Microsoft.ACE.OLEDB.12.0;";
                            }
                            else
                            {
                                str2 = "Provider=Microsoft.Jet.OLEDB.4.0;";
                            }
              System.Configuration.Configuration config = configuration;
              string name = str1;
              string connectionString = string.Format("{0}Data Source={1};User ID={2};Password={3}", (object) str2, (object) dbServer, (object) dbUser, (object) dbPwd);
              string providerName = "System.Data.OleDb";
              IsMiscPT.AddConnectionString(config, name, connectionString, providerName);
            }
          }
          finally
          {
            enumerator.Dispose();
          }
          // One more entry is always added, with the SqlClient provider name, its name and text
          // both taken from the resource table.
          IsMiscPT.AddConnectionString(configuration, StringTable.GetResourceString(16145), string.Format(StringTable.GetResourceString(16381), string.Empty), "System.Data.SqlClient");
          break;
        case IsMiscPT.DbType.SqlServer:
          enumerator = connectionStrings.GetEnumerator();
          try
          {
            while (enumerator.MoveNext())
            {
              str1 = enumerator.Current;
              // With includeProvider set, the string has no Provider clause. Without it,
              // Provider=SQLOLEDB.1 is appended. Both use the OleDb provider name.
              if (includeProvider)
              {
                System.Configuration.Configuration config = configuration;
                string name = str1;
                string connectionString = string.Format("Initial Catalog={0};User ID={1};Password={2};Data Source={3}", (object) dbName, (object) dbUser, (object) dbPwd, (object) dbServer);
                string providerName = "System.Data.OleDb";
                IsMiscPT.AddConnectionString(config, name, connectionString, providerName);
              }
              else
              {
                System.Configuration.Configuration config = configuration;
                string name = str1;
                string connectionString = string.Format("Data Source={0};Initial Catalog={1};User ID={2};Password={3};Provider=SQLOLEDB.1", (object) dbServer, (object) dbName, (object) dbUser, (object) dbPwd);
                string providerName = "System.Data.OleDb";
                IsMiscPT.AddConnectionString(config, name, connectionString, providerName);
              }
            }
          }
          finally
          {
            enumerator.Dispose();
          }
          // An extra entry, named from the resource table, gets the SQLOLEDB string but with the
          // SqlClient provider name.
          System.Configuration.Configuration config1 = configuration;
          string name1 = StringTable.GetResourceString(16145);
          string connectionString1 = string.Format("Data Source={0};Initial Catalog={1};User ID={2};Password={3};Provider=SQLOLEDB.1", (object) dbServer, (object) dbName, (object) dbUser, (object) dbPwd);
          string providerName1 = "System.Data.SqlClient";
          IsMiscPT.AddConnectionString(config1, name1, connectionString1, providerName1);
          break;
      }
      // Modified mode writes back only the changed sections.
      configuration.Save(ConfigurationSaveMode.Modified);
    }
    catch (Exception ex)
    {
      throw ex;
    }
  }

  /// <summary>
  /// Writes each property as a default in the named client settings section. Null properties or a
  /// missing section still lead to a save. A section of another type makes the cast throw, and that
  /// exception is rethrown.
  /// </summary>
  public static void UpdateConfigSettings(
    string webConfig,
    string clientSectionName,
    Dictionary<string, string> properties)
  {
        try
    {
      if (!System.IO.File.Exists(webConfig))
        return;
      ExeConfigurationFileMap configurationFileMap = new ExeConfigurationFileMap()
      {
        LocalUserConfigFilename = webConfig,
        ExeConfigFilename = webConfig,
        MachineConfigFilename = webConfig
      };
      System.Configuration.Configuration configuration = ConfigurationManager.OpenMappedExeConfiguration(configurationFileMap, ConfigurationUserLevel.None);
      ClientSettingsSection section;
      if (properties != null)
      {
        section = (ClientSettingsSection) configuration.GetSection(clientSectionName);
        if ((section == null ? 1 : 0) == 0)
        {
          foreach (KeyValuePair<string, string> property in properties)
            IsMiscPT.SaveUserSettingDefault(section, property.Key, (object) property.Value);
        }
      }
      configuration.Save(ConfigurationSaveMode.Modified);
    }
    catch (Exception ex)
    {
      throw ex;
    }
  }

  /// <summary>
  /// Sets compilerOptions on each compiler element that already has one. Load or save failures are
  /// swallowed.
  /// </summary>
  public static void UpdateCompilerVersion(string webConfigFile)
  {
        try
    {
      XmlDocument doc = new XmlDocument();
      doc.Load(webConfigFile);
      XmlNodeList xmlNodeList = doc.SelectNodes("//configuration/system.codedom/compilers/compiler");
      if (xmlNodeList != null)
      {
        IEnumerator enumerator = xmlNodeList.GetEnumerator();
        try
        {
          while (enumerator.MoveNext())
          {
            XmlAttribute attribute = ((XmlNode) enumerator.Current).Attributes["compilerOptions"];
            if (attribute != null)
              attribute.Value = "/d:_MyType=\\\"Web\\\"";
          }
        }
        finally
        {
          if (enumerator is IDisposable disposable)
            disposable.Dispose();
        }
      }
      doc.Save(webConfigFile);
    }
    catch
    {
    }
  }

  /// <summary>
  /// Upserts one setting by name. A new element is serialized as String, and its value XML comes
  /// from a fresh XmlDocument. An existing element is removed, given the new text and added again,
  /// so the section records the change.
  /// </summary>
  public static void SaveUserSettingDefault(
    ClientSettingsSection clientSection,
    string settingName,
    object settingValue)
  {
        
        // Both operands test the same null check, so this returns when the section is null.
        if (((clientSection != null ? 0 : 1) | (clientSection == null ? 1 : 0)) != 0)
      return;
    SettingElement element = (SettingElement) null;
    IEnumerator enumerator = clientSection.Settings.GetEnumerator();
    try
    {
      while (enumerator.MoveNext())
      {
        SettingElement current = (SettingElement) enumerator.Current;
        if (current.Name == settingName)
        {
          element = current;
          break;
        }
      }
    }
    finally
    {
      if (enumerator is IDisposable disposable)
        disposable.Dispose();
    }
    if (((element != null ? 0 : 1) | (element == null ? 1 : 0)) != 0)
    {
      element = new SettingElement(settingName, SettingsSerializeAs.String);
      element.Value = new SettingValueElement();
      XmlDocument xmlDocument = new XmlDocument();
      element.Value.ValueXml = xmlDocument.CreateElement("value");
      element.Value.ValueXml.InnerText = settingValue.ToStringSafe();
    }
    else
    {
      clientSection.Settings.Remove(element);
      element.Value.ValueXml.InnerText = settingValue.ToStringSafe();
    }
    clientSection.Settings.Add(element);
  }

  /// <summary>
  /// Returns the setting's inner text, or defaultValue when the setting is absent or any exception
  /// occurs (a null section included).
  /// </summary>
  public static string ConfigGetValueFromSettings(
    ClientSettingsSection section,
    string setting,
    string defaultValue)
  {
    try
    {
      if (section.Settings.Get(setting) != null)
        return section.Settings.Get(setting).Value.ValueXml.InnerText;
    }
    catch
    {
    }
    return defaultValue;
  }

  /// <summary>
  /// Replaces every occurrence with a chosen comparison. ReplaceString("aXbxc", "x", "-",
  /// OrdinalIgnoreCase) finds index 1, writes "a-" and moves to 2. It then finds 3, writes "b-" and
  /// moves to 4. With no further match it appends "c", giving "a-b-c".
  /// </summary>
  public static string ReplaceString(
    string s,
    string oldValue,
    string newValue,
    StringComparison comparisonType)
  {
    if (s == null)
      return (string) null;
    // An empty oldValue would match at every position, so the input is returned unchanged.
    if (string.IsNullOrEmpty(oldValue))
      return s;
    int length = oldValue.Length;
    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
    int num1 = 0;
    for (int index = s.IndexOf(oldValue, comparisonType); index >= 0; index = s.IndexOf(oldValue, num1, comparisonType))
    {
      stringBuilder.Append(s, num1, index - num1);
      stringBuilder.Append(newValue);
      num1 = index + length;
    }
    stringBuilder.Append(s, num1, s.Length - num1);
    return stringBuilder.ToString();
  }

  /// <summary>
  /// Copies the raw UTF-16 code units, two bytes per char, in the machine's byte order. No encoding
  /// is applied. GetString reverses it.
  /// </summary>
  public static byte[] GetBytes(string str)
  {
    byte[] bytes = new byte[str.Length * 2];
    System.Buffer.BlockCopy((Array) str.ToCharArray(), 0, (Array) bytes, 0, bytes.Length);
    return bytes;
  }

  public static string GetString(byte[] bytes)
  {
    char[] chars = new char[bytes.Length / 2];
    System.Buffer.BlockCopy((Array) bytes, 0, (Array) chars, 0, bytes.Length);
    return new string(chars);
  }

  /// <summary>
  /// Reads 100-byte chunks into buffer, which must hold at least 100 bytes at first. When fewer
  /// than 100 free bytes would remain, the buffer doubles. With length 256 and 157 bytes read, 257
  /// &gt;= 256, so it grows to 512. Returns the total bytes read. The buffer may be longer than
  /// that.
  /// </summary>
  public static int ReadAllBytesFromStream(GZipStream stream, ref byte[] buffer)
  {
    int num1 = 0;
    int num2 = 0;
    int length = buffer.GetLength(0);
    while (true)
    {
      int size = stream.Read(buffer, num1, 100);
      if (size == 0)
        break;
      num1 += size;
      num2 += size;
      if (num2 + 100 < length)
        continue;
      length *= 2;
      System.Array.Resize<byte>(ref buffer, length);
    }
    return num2;
  }

  /// <summary>
  /// Copies in 4 KB blocks until Read returns 0. Neither stream is flushed or closed.
  /// </summary>
  public static void CopyTo(Stream src, Stream dest)
  {

    byte[] buffer = new byte[4096 /*0x1000*/];
    int count;
    while ((count = ((Stream) src).Read(buffer, 0, buffer.Length)) != 0)
      ((Stream) dest).Write(buffer, 0, count);
  }

  /// <summary>
  /// UTF-8 encodes the text and GZip-compresses it.
  /// </summary>
  public static byte[] CompressData(string str)
  {
    using (MemoryStream memoryStream1 = new MemoryStream(Encoding.UTF8.GetBytes(str)))
    {
      using (MemoryStream memoryStream2 = new MemoryStream())
      {
        using (GZipStream gzipStream = new GZipStream((Stream) memoryStream2, CompressionMode.Compress))
        {
          // The GZipStream is disposed before ToArray, which writes its final block and footer.
          // MemoryStream.ToArray still works after the stream is closed.
          IsMiscPT.CopyTo((Stream) memoryStream1, (Stream) gzipStream);
        }
        return memoryStream2.ToArray();
      }
    }
  }

  /// <summary>
  /// Reverses CompressData: it ungzips the bytes and decodes them as UTF-8.
  /// </summary>
  public static string DecompressData(byte[] bytes)
  {
    using (MemoryStream memoryStream1 = new MemoryStream(bytes))
    {
      using (MemoryStream memoryStream2 = new MemoryStream())
      {
        using (GZipStream gzipStream = new GZipStream((Stream) memoryStream1, CompressionMode.Decompress))
        {
          IsMiscPT.CopyTo((Stream) gzipStream, (Stream) memoryStream2);
        }
        return Encoding.UTF8.GetString(memoryStream2.ToArray());
      }
    }
  }

  /// <summary>
  /// Returns the authenticated user name, else the remote IP address, else an empty string. A null
  /// context also gives an empty string.
  /// </summary>
  public static string CallingUser(HttpContext context)
  {
    string str = string.Empty;
    if (context != null)
    {
      str = context.User?.Identity?.Name ?? string.Empty;
      if (string.IsNullOrEmpty(str))
        str = context.Connection?.RemoteIpAddress?.ToString() ?? string.Empty;
    }
    return str;
  }

  /// <summary>
  /// Splits on any separator char, removes exact-duplicate entries (case-sensitive, untrimmed) and
  /// joins them with sep. "a,b;a" with separators {',', ';'} and sep ',' gives "a,b". Any exception
  /// returns the input unchanged.
  /// </summary>
  public static string RemoveDuplicatesFromCsv(string csv, char[] separators, char sep)
  {
    try
    {
      List<string> list = csv.Split(separators).ToList<string>().Distinct<string>().ToList<string>();
      string separator = sep.ToString();
      List<string> stringList = list;
      csv = string.Join(separator, System.Linq.Enumerable.ToArray<string>(System.Linq.Enumerable.Select<string, string>((System.Collections.Generic.IEnumerable<string>) stringList, x => x.ToStringSafe())));
    }
    catch
    {
    }
    return csv;
  }

  /// <summary>
  /// AppendString("a", "b", ",") gives "a,b". A null or empty source gives just "b".
  /// </summary>
  public static string AppendString(string source, string toAppend, string separator)
  {
    int num;
    
    num = string.IsNullOrEmpty(source) ? 1 : 0;
    return num == 0 ? source + separator + toAppend : toAppend;
  }

  /// <summary>
  /// Returns the header's values cast to string, or an empty string when reading it throws.
  /// </summary>
  public static string GetHeaderValue(HttpContext context, string headerName)
  {
    try
    {
      return (string) context.Request.Headers[headerName];
    }
    catch
    {
    }
    return string.Empty;
  }

  /// <summary>
  /// QueryString.Value includes the leading '?' when a query is present.
  /// </summary>
  public static string GetArgs(HttpContext context)
  {
    _ = string.Empty;
    return context.Request.QueryString.Value;
  }

  /// <summary>
  /// "JSON" is compared with exact case. The other format name and both templates come from the
  /// resource table. An unknown format, or a failure while formatting, returns the raw error text.
  /// </summary>
  public static string BuildErrorResponse(string tag, string error, string format)
  {
    string str = error;
    try
    {
      if (format == "JSON")
        str = string.Format(StringTable.GetResourceString(8750), tag, error);
      else if (format == StringTable.GetResourceString(8736))
        str = string.Format(StringTable.GetResourceString(8731), tag, error);
    }
    catch
    {
    }
    return str;
  }

  /// <summary>
  /// Entries are separated by ';' or ','. An entry with '/' is tested as a CIDR range, and others
  /// must equal the IP, ignoring case.
  /// </summary>
  public static bool IsIpInList(string ips, string userIP)
  {
    string[] strArray = ips.Split(new char[2]{ ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
    
    for (int index = 0; index < strArray.Length; ++index)
    {
      string subnet = strArray[index];
      if (subnet.Contains("/") && IsMiscPT.IpIsInRange(subnet, userIP) || string.Compare(subnet, userIP, true) == 0)
        return true;
    }
    return false;
  }

  public static bool IpIsInRange(string subnet, string ip)
  {

    try
    {
      string[] strArray = subnet.Split('/', StringSplitOptions.None);
      int num1 = 32 - int.Parse(strArray[1]);
      if (num1 == 32)
        return true;
      int num2 = BitConverter.ToInt32(System.Linq.Enumerable.ToArray<byte>(System.Linq.Enumerable.Reverse<byte>(IPAddress.Parse(strArray[0]).GetAddressBytes())), 0) >> num1 << num1;
      int num3 = BitConverter.ToInt32(System.Linq.Enumerable.ToArray<byte>(System.Linq.Enumerable.Reverse<byte>(IPAddress.Parse(ip).GetAddressBytes())), 0) >> num1 << num1;
      return num2 == num3;
    }
    catch
    {
      return false;
    }
  }

  /// <summary>
  /// Returns the Description attribute of the enum field named like the value, or the value's name
  /// when the field has no such attribute.
  /// </summary>
  public static string GetEnumDescription(Enum value)
  {
    return (((System.Array)((System.Reflection.MemberInfo)((IEnumerable<FieldInfo>)value.GetType().GetFields(BindingFlags.Static | BindingFlags.Public)).FirstOrDefault<FieldInfo>((Func<FieldInfo, bool>)(fieldInfo => fieldInfo.Name == value.ToStringSafe()))).GetCustomAttributes(typeof(DescriptionAttribute), false)) as DescriptionAttribute[])?.FirstOrDefault<DescriptionAttribute>()?.Description ?? value.ToStringSafe();
  }

  /// <summary>
  /// Null or empty is false. Otherwise a regex from the resource table decides.
  /// </summary>
  public static bool IsEmailAddress(string email)
  {
    int num;
    
    num = string.IsNullOrEmpty(email) ? 1 : 0;
    return num == 0 && Regex.IsMatch(email, StringTable.GetResourceString(8526));
  }

  /// <summary>
  /// Splitting on '?' as well as '&amp;' lets a query with a leading '?' be passed as it is.
  /// </summary>
  public static NameValueCollection ConvertQueryStringToNvc(string query)
  {
    return !string.IsNullOrEmpty(query) ? query.Split('&', '?').ToNameValueCollection() : new NameValueCollection();
  }

  /// <summary>
  /// The unit index is floor(log2(bytes) / 10). For 1536 that is floor(10.58 / 10) = 1, so 1536 /
  /// 1024 = 1.5, and the result is "1.5" and the label at index 1. Values are rounded to three
  /// decimals. Any failure returns a fixed resource string.
  /// </summary>
  public static string ConvertBytesToReadableFormat(long bytes)
  {

    try
    {
      string[] strArray = new string[8]
      {
        StringTable.GetResourceString(9771),
        StringTable.GetResourceString(9978),
        StringTable.GetResourceString(11935),
        StringTable.GetResourceString(11932),
        StringTable.GetResourceString(11929),
        StringTable.GetResourceString(11926),
        StringTable.GetResourceString(11923),
        StringTable.GetResourceString(11904)
      };
      bool flag;
      
      flag = bytes != 0L;
      if (!flag)
        return "0 B";
      int num = (int) System.Math.Floor(System.Math.Log((double) bytes, 2.0) / 10.0);
      double num2 = (double) bytes / System.Math.Pow(1024.0, (double) num);
      num2 = System.Math.Round(num2, 3);
      return num2.ToString() + " " + strArray[num];
    }
    catch
    {
    }
    return StringTable.GetResourceString(22014);
  }

  /// <summary>
  /// Null or empty input is returned unchanged.
  /// </summary>
  public static string TrimAll(string val)
  {
    int num;
    
    num = string.IsNullOrEmpty(val) ? 1 : 0;
    if (num == 0)
      val = val.Trim().Trim(new char[2]{ '\r', '\n' });
    return val;
  }

  /// <summary>
  /// A null list gives an empty list. Empty entries and entries equal, ignoring case, to a resource
  /// string are dropped.
  /// </summary>
  public static List<string> ProcessEmailRecipients(List<string> recipients)
  {

    List<string> stringList1 = new List<string>();
    if (recipients != null)
    {
      foreach (string recipient in recipients)
      {
        if (!string.IsNullOrEmpty(recipient) && string.Compare(recipient, StringTable.GetResourceString(21602), true) != 0)
          stringList1.Add(recipient);
      }
    }
    return stringList1;
  }

  /// <summary>
  /// Replaces one resource string with another in non-empty input.
  /// </summary>
  public static string EscapeSingleQuotes(string input)
  {
    int num;
    
    num = string.IsNullOrEmpty(input) ? 1 : 0;
    return num == 0 ? input.Replace(StringTable.GetResourceString(21527), StringTable.GetResourceString(21525)) : input;
  }

  /// <summary>
  /// Whitespace-only input gives an empty array. Candidates come from a resource regex and are
  /// stripped of brackets, quotes and spaces. Entries equal to a resource string are skipped. Each
  /// one is parsed by MimeKit, and unparseable entries are dropped. The result is deduplicated,
  /// ignoring case.
  /// </summary>
  public static string[] SplitEmailRecipients(string recipients)
  {

    if (string.IsNullOrWhiteSpace(recipients))
      return new string[0];
    recipients = recipients.Replace(StringTable.GetResourceString(21522), StringTable.GetResourceString(21520));
    List<string> stringList1 = new List<string>();
    string pattern = StringTable.GetResourceString(21758);
    // The options are cloned so that turning off addresses without a domain does not change the
    // shared ParserOptions.Default.
    ParserOptions defaultCapabilities = ParserOptions.Default.Clone();
    bool flag = false;
    defaultCapabilities.AllowAddressesWithoutDomain = flag;
    System.Collections.IEnumerator enumerator = System.Text.RegularExpressions.Regex.Matches(recipients, pattern).GetEnumerator();
    try
    {
      while (enumerator.MoveNext())
      {
        string s = ((System.Text.RegularExpressions.Match) enumerator.Current).Value.Trim('[', ']', '"', '\'').Trim();
        if (!string.IsNullOrEmpty(s) && !string.Equals(s, StringTable.GetResourceString(21704), StringComparison.OrdinalIgnoreCase))
        {
          try
          {
            MailboxAddress mailboxAddress = MailboxAddress.Parse(defaultCapabilities, s);
            stringList1.Add(mailboxAddress.ToStringSafe());
          }
          catch
          {
          }
        }
      }
    }
    finally
    {
      if (enumerator is IDisposable disposable)
        disposable.Dispose();
    }
    return System.Linq.Enumerable.ToArray<string>((System.Collections.Generic.IEnumerable<string>) stringList1.Distinct<string>((System.Collections.Generic.IEqualityComparer<string>) StringComparer.OrdinalIgnoreCase));
  }

  /// <summary>
  /// True only for a non-empty string made entirely of '\0' characters. "\0\0" is true, and both ""
  /// and "\0a" are false.
  /// </summary>
  public static bool IsNullByteString(string value)
  {

    if (string.IsNullOrEmpty(value))
      return false;
    int index = 0;
    while (index < value.Length)
    {
      if (value[index] != char.MinValue)
        return false;
      ++index;
    }
    return true;
  }

  /// <summary>
  /// Each member is a distinct bit. UpdateConnectionString handles only MsAccess and SqlServer as
  /// exact values.
  /// </summary>
  public enum DbType
  {
    MsAccess = 1,
    SqlServer = 2,
    Upgrade = 4,
  }
}
