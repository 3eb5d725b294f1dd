/*
 * Static helpers with no shared state: flag tests, masking of connection-string values,
 * config-file editing, Windows and Access-engine detection, string, byte and GZip conversions,
 * HTTP request helpers, IP allow-list checks, e-mail parsing and random key text.
 * UpdateConnectionString and UpdateConfigSettings open a file as a mapped exe configuration,
 * change it through AddConnectionString or SaveUserSettingDefault, save it, and pass exceptions on
 * to the caller. Many other helpers catch exceptions and return false, a default or their input
 * instead, so such a result can hide a failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace IsUtils;
public partial class IsMiscPT
{
	private const int OsAnyServer = 29;

	private const string ClassName = "IsMiscPT";

	private const string EmailPattern = "[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[A-Za-z0-9](?:[A-Za-z0-9-]*[A-Za-z0-9])?\\.)+[A-Za-z0-9](?:[A-Z-a-z0-9-]*[A-Za-z0-9])?";

	[System.Runtime.InteropServices.DllImport("shlwapi.dll", EntryPoint = "#437", SetLastError = true)]
	private static extern bool IsOS(int dwFlags);

	public enum DbType
	{
		MsAccess = 1,
		SqlServer = 2,
		Upgrade = 4
	}

	/// <summary>
	/// True when one argument's set bits are a subset of the other's. Zero is a subset of anything,
	/// so IsTrue(0, 4) is true, while IsTrue(4, 3) is false because 4 &amp; 3 = 0 matches neither.
	/// </summary>
	public static bool IsTrue(int nVal1, int nVal2)
	{
		if ((nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same subset test as IsTrue, except that zero matches only zero: CompareFlag(0, 4) is false
	/// and CompareFlag(0, 0) is true.
	/// </summary>
	public static bool CompareFlag(int n1, int n2)
	{
		if (n1 == 0 || n2 == 0)
		{
			return n1 == n2;
		}
		if ((n1 & n2) == n2 || (n1 & n2) == n1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Masks only the first value after "Password=", matched case-sensitively, up to the next ';'
	/// or the end, and keeps the length: "Server=x;Password=abc;" becomes "Server=x;Password=***;".
	/// </summary>
	public static string HideConnectionStringPassword(string connectionString)
	{
		string passwordParam = "Password=";
		int startIndex = connectionString.IndexOf(passwordParam);
		if (startIndex == -1)
		{
			return connectionString;
		}
		int endIndex = connectionString.IndexOf(';', startIndex);
		int numStart = -1;
		int num = 0;
		if (endIndex == -1)
		{
			numStart = startIndex + passwordParam.Length;
			num = connectionString.Length - numStart;
		}
		else
		{
			numStart = startIndex + passwordParam.Length;
			num = endIndex - numStart;
		}
		System.Text.StringBuilder sb = new System.Text.StringBuilder(connectionString);
		for (int i = numStart; i < numStart + num; i++)
		{
			sb.Replace(sb[i], '*', i, 1);
		}
		return sb.ToString();
	}

	/// <summary>
	/// Masks the first value of each of the four keys, ignoring case. Masking only writes '*' over
	/// values, so keys searched later are still found in the partly masked text. Null or empty
	/// input is returned as is.
	/// </summary>
	public static string HideConnectionStringInfo(string connectionString)
	{
		if (string.IsNullOrEmpty(connectionString))
		{
			return connectionString;
		}
		string[] array = new string[4] { "Data Source=", "Initial Catalog=", "User Id=", "Password=" };
		System.Text.StringBuilder sb = new System.Text.StringBuilder(connectionString);
		string[] array2 = array;
		foreach (string s in array2)
		{
			int startIndex = sb.ToString().IndexOf(s, System.StringComparison.OrdinalIgnoreCase);
			if (startIndex != -1)
			{
				int numStart = startIndex + s.Length;
				int endIndex = sb.ToString().IndexOf(';', numStart);
				int num = ((endIndex != -1) ? (endIndex - numStart) : (sb.Length - numStart));
				for (int i = numStart; i < numStart + num; i++)
				{
					sb.Replace(sb[i], '*', i, 1);
				}
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// An entry with the same name is replaced. A failed Add is swallowed, so callers cannot tell
	/// whether the entry was written.
	/// </summary>
	public static void AddConnectionString(System.Configuration.Configuration config, string name, string connectionString, string providerName)
	{
		try
		{
			System.Configuration.ConnectionStringSettings connString = new System.Configuration.ConnectionStringSettings(name, connectionString, providerName);
			config.ConnectionStrings.ConnectionStrings.Remove(name);
			config.ConnectionStrings.ConnectionStrings.Add(connString);
		}
		catch
		{
		}
	}

	/// <summary>
	/// Updates only settings already present in the file, so unknown keys are ignored, unlike
	/// UpdateWebAppSettings, which adds them. Returns true only after saving; any exception, such
	/// as a setting with no value child, gives false and leaves the file unwritten.
	/// </summary>
	public static bool UpdateWebServiceSettings(string configFile, System.Collections.Generic.Dictionary<string, string> properties)
	{
		bool result = false;
		try
		{
			_ = System.IO.File.ReadAllText(configFile, System.Text.Encoding.UTF8);
			System.Xml.XmlDocument xmlDoc = IsXmlUtils.LoadDocument(configFile);
			System.Xml.XmlNodeList nodesSetting = xmlDoc.SelectNodes("/configuration/applicationSettings/QlmWebService.Properties.Settings/setting");
			foreach (System.Xml.XmlNode nodeSetting in nodesSetting)
			{
				string name = IsXmlUtils.GetStringAttribute(nodeSetting, "name", string.Empty);
				foreach (System.Collections.Generic.KeyValuePair<string, string> pair in properties)
				{
					if (name == pair.Key)
					{
						System.Xml.XmlNode nodeValue = nodeSetting.SelectSingleNode("value");
						nodeValue.InnerText = pair.Value;
						break;
					}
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
	/// Sets the value of the add element whose key matches, or appends a new add element when none
	/// does. Changes are saved once at the end, so a failure part way writes nothing and returns
	/// false.
	/// </summary>
	public static bool UpdateWebAppSettings(string configFile, System.Collections.Generic.Dictionary<string, string> properties)
	{
		bool result = false;
		try
		{
			_ = System.IO.File.ReadAllText(configFile, System.Text.Encoding.UTF8);
			System.Xml.XmlDocument xmlDoc = IsXmlUtils.LoadDocument(configFile);
			System.Xml.XmlNodeList nodeAddList = xmlDoc.SelectNodes("/configuration/appSettings/add");
			bool bAdded = false;
			foreach (System.Collections.Generic.KeyValuePair<string, string> pair in properties)
			{
				bAdded = false;
				foreach (System.Xml.XmlNode nodeAdd in nodeAddList)
				{
					if (IsXmlUtils.GetStringAttribute(nodeAdd, "key", string.Empty) == pair.Key)
					{
						IsXmlUtils.SetStringAttribute(nodeAdd, "value", pair.Value);
						bAdded = true;
						break;
					}
				}
				if (!bAdded)
				{
					System.Xml.XmlNode nodeRoot = xmlDoc.SelectSingleNode("/configuration/appSettings");
					System.Xml.XmlNode nodeAdd = IsXmlUtils.AddNode(xmlDoc, nodeRoot, "add");
					IsXmlUtils.AddStringAttribute(xmlDoc, nodeAdd, "key", pair.Key);
					IsXmlUtils.AddStringAttribute(xmlDoc, nodeAdd, "value", pair.Value);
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
	/// Windows NT 6.2 is the version shared by Windows 8 and Server 2012, 6.3 that of Windows 8.1
	/// and Server 2012 R2; the IsOS server check tells them apart.
	/// </summary>
	public static bool IsWindows2012()
	{
		try
		{
			System.OperatingSystem osVersion = System.Environment.OSVersion;
			bool isServer = IsOS(OsAnyServer);
			if (isServer && osVersion.Version.Major == 6 && (osVersion.Version.Minor == 2 || osVersion.Version.Minor == 3))
			{
				return true;
			}
		}
		catch
		{
		}
		return false;
	}

	/// <summary>
	/// Counts version v as installed when its InstallRoot key has a non-empty Path value, either in
	/// the native registry path or under Wow6432Node, where 32-bit software registers on 64-bit
	/// Windows. Off Windows it returns false.
	/// </summary>
	private static bool IsVersionInstalled(string v)
	{
		if (!System.OperatingSystem.IsWindows())
		{
			return false;
		}
		string subKeyName = string.Format("SOFTWARE\\Microsoft\\Office\\{0}\\Access Connectivity Engine\\InstallRoot", v);
		if (!string.IsNullOrEmpty(IsRegistryKey.GetStringValue(Microsoft.Win32.Registry.LocalMachine, subKeyName, "Path")))
		{
			return true;
		}
		subKeyName = string.Format("SOFTWARE\\Wow6432Node\\Microsoft\\Office\\{0}\\Access Connectivity Engine\\InstallRoot", v);
		if (!string.IsNullOrEmpty(IsRegistryKey.GetStringValue(Microsoft.Win32.Registry.LocalMachine, subKeyName, "Path")))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Checks the newest version first and stops at the first hit; UpdateConnectionString uses the
	/// answer to choose the ACE provider over Jet.
	/// </summary>
	public static bool IsMsAccessACEProviderInstalled()
	{
		if (IsVersionInstalled("16.0") || IsVersionInstalled("14.0") || IsVersionInstalled("12.0"))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// True when connectionStrings has any child node at all, so a comment or a clear element
	/// counts; a missing or unreadable file gives false.
	/// </summary>
	public static bool ConnectionStringsExist(string webConfig)
	{
		try
		{
			System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
			xmlDoc.Load(webConfig);
			System.Xml.XmlNode nodeConnectionStrings = xmlDoc.SelectSingleNode("/configuration/connectionStrings");
			if (nodeConnectionStrings != null && nodeConnectionStrings.ChildNodes.Count > 0)
			{
				return true;
			}
		}
		catch (System.Exception)
		{
		}
		return false;
	}

	/// <summary>
	/// Writes one OleDb entry per name in connectionStrings plus an aspConnectionString entry for
	/// SqlClient; for DbType.Upgrade it only clears, if asked, and saves. A missing file returns
	/// without change; other exceptions reach the caller.
	/// </summary>
	public static void UpdateConnectionString(string webConfig, DbType dbType, string dbServer, string dbName, string dbUser, string dbPwd, System.Collections.Generic.List<string> connectionStrings, bool includeProvider, bool clearConnectionStrings)
	{
		try
		{
			if (!System.IO.File.Exists(webConfig))
			{
				return;
			}
			System.Configuration.ExeConfigurationFileMap fileMap = new System.Configuration.ExeConfigurationFileMap();
			fileMap.ExeConfigFilename = webConfig;
			fileMap.LocalUserConfigFilename = webConfig;
			fileMap.RoamingUserConfigFilename = webConfig;
			System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(fileMap, System.Configuration.ConfigurationUserLevel.None);
			if (clearConnectionStrings)
			{
				// Clearing is done before adding, so no old entries remain; without clearing, a
				// name already present is replaced by AddConnectionString.
				config.ConnectionStrings.ConnectionStrings.Clear();
			}
			if (dbType == DbType.MsAccess)
			{
				foreach (string connectionString in connectionStrings)
				{
					string jetProvider = "";
					jetProvider = ((!IsMsAccessACEProviderInstalled()) ? "Microsoft.Jet.OLEDB.4.0" : "Microsoft.ACE.OLEDB.12.0");
					AddConnectionString(config, connectionString, $"Provider={jetProvider};Data Source={dbServer};User Id={dbUser};Password={dbPwd};", "System.Data.OleDb");
				}
				// For Access this entry gets fixed values; the format string has no placeholder,
				// so its argument is ignored.
				AddConnectionString(config, "aspConnectionString", string.Format("Data Source=;Initial Catalog=qlm_db;User Id=qlm_user;Password=PASSWORD_PLACEHOLDER;", string.Empty), "System.Data.SqlClient");
			}
			else if (dbType == DbType.SqlServer)
			{
				foreach (string connectionString2 in connectionStrings)
				{
					if (includeProvider)
					{
						AddConnectionString(config, connectionString2, $"Provider=MSOLEDBSQL;Data Source={dbServer};Initial Catalog={dbName};User Id={dbUser};Password={dbPwd};", "System.Data.OleDb");
					}
					else
					{
						AddConnectionString(config, connectionString2, $"Data Source={dbServer};Initial Catalog={dbName};User Id={dbUser};Password={dbPwd};", "System.Data.OleDb");
					}
				}
				AddConnectionString(config, "aspConnectionString", $"Data Source={dbServer};Initial Catalog={dbName};User Id={dbUser};Password={dbPwd};", "System.Data.SqlClient");
			}
			config.Save();
		}
		catch (System.Exception ex)
		{
			throw ex;
		}
	}

	/// <summary>
	/// Writes each pair into the named ClientSettingsSection through SaveUserSettingDefault. With
	/// null properties or no such section, the file is saved unchanged; a section of another type
	/// throws InvalidCastException to the caller.
	/// </summary>
	public static void UpdateConfigSettings(string webConfig, string clientSectionName, System.Collections.Generic.Dictionary<string, string> properties)
	{
		try
		{
			if (!System.IO.File.Exists(webConfig))
			{
				return;
			}
			System.Configuration.ExeConfigurationFileMap fileMap = new System.Configuration.ExeConfigurationFileMap();
			fileMap.ExeConfigFilename = webConfig;
			fileMap.LocalUserConfigFilename = webConfig;
			fileMap.RoamingUserConfigFilename = webConfig;
			System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(fileMap, System.Configuration.ConfigurationUserLevel.None);
			if (properties != null)
			{
				System.Configuration.ClientSettingsSection clientSection = (System.Configuration.ClientSettingsSection)config.GetSection(clientSectionName);
				if (clientSection != null)
				{
					foreach (System.Collections.Generic.KeyValuePair<string, string> pair in properties)
					{
						SaveUserSettingDefault(clientSection, pair.Key, pair.Value);
					}
				}
			}
			config.Save();
		}
		catch (System.Exception ex)
		{
			throw ex;
		}
	}

	/// <summary>
	/// Sets the type attribute of every compiler element anywhere in the file to one fixed provider
	/// type; elements without type stay as they are. If loading fails, nothing is saved.
	/// </summary>
	public static void UpdateCompilerVersion(string webConfigFile)
	{
		try
		{
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			doc.Load(webConfigFile);
			System.Xml.XmlNodeList nodeCompilerProviders = doc.SelectNodes("//compiler");
			if (nodeCompilerProviders != null)
			{
				foreach (System.Xml.XmlNode node in nodeCompilerProviders)
				{
					System.Xml.XmlAttribute typeAttr = node.Attributes["type"];
					if (typeAttr != null)
					{
						string compilerVersion = "Microsoft.CodeDom.Providers.DotNetCompilerPlatform.CSharpCodeProvider, Microsoft.CodeDom.Providers.DotNetCompilerPlatform, Version=4.1.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35";
						typeAttr.Value = compilerVersion;
					}
				}
			}
			doc.Save(webConfigFile);
		}
		catch
		{
		}
	}

	/// <summary>
	/// Both a new and an existing setting get the text as InnerText, so it is escaped. Null
	/// settingValue throws.
	/// </summary>
	public static void SaveUserSettingDefault(System.Configuration.ClientSettingsSection clientSection, string settingName, object settingValue)
	{
		if (clientSection == null)
		{
			return;
		}
		System.Configuration.SettingElement setting = null;
		foreach (System.Configuration.SettingElement item in clientSection.Settings)
		{
			if (item.Name == settingName)
			{
				setting = item;
				break;
			}
		}
		if (setting == null)
		{
			setting = new System.Configuration.SettingElement(settingName, System.Configuration.SettingsSerializeAs.String);
			setting.Value = new System.Configuration.SettingValueElement();
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			setting.Value.ValueXml = doc.CreateElement("value");
			setting.Value.ValueXml.InnerText = settingValue.ToString();
		}
		else
		{
			clientSection.Settings.Remove(setting);
			setting.Value.ValueXml.InnerText = settingValue.ToString();
		}
		clientSection.Settings.Add(setting);
	}

	/// <summary>
	/// Returns InnerXml, so text saved by SaveUserSettingDefault, which writes InnerText, comes
	/// back escaped: "a&amp;b" reads as "a&amp;amp;b". A null section or a missing setting gives
	/// defaultValue.
	/// </summary>
	public static string ConfigGetValueFromSettings(System.Configuration.ClientSettingsSection section, string setting, string defaultValue)
	{
		try
		{
			if (section.Settings.Get(setting) != null)
			{
				return section.Settings.Get(setting).Value.ValueXml.InnerXml;
			}
		}
		catch
		{
		}
		return defaultValue;
	}

	/// <summary>
	/// Replaces every non-overlapping match. Example: ("aXbx", "x", "-", OrdinalIgnoreCase) appends
	/// "a", "-", "b", "-" and then the empty tail, giving "a-b-". Null s gives null; null or empty
	/// oldValue returns s.
	/// </summary>
	public static string ReplaceString(string s, string oldValue, string newValue, System.StringComparison comparisonType)
	{
		if (s == null)
		{
			return null;
		}
		if (string.IsNullOrEmpty(oldValue))
		{
			return s;
		}
		int len = oldValue.Length;
		int start = 0;
		int num = 0;
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		for (num = s.IndexOf(oldValue, comparisonType); num >= 0; num = s.IndexOf(oldValue, start, comparisonType))
		{
			sb.Append(s, start, num - start);
			sb.Append(newValue);
			start = num + len;
		}
		sb.Append(s, start, s.Length - start);
		return sb.ToString();
	}

	/// <summary>
	/// Copies the raw UTF-16 code units, two bytes per char in the machine's byte order, with no
	/// encoding step; GetString reverses it.
	/// </summary>
	public static byte[] GetBytes(string str)
	{
		byte[] bytes = new byte[str.Length * 2];
		System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
		return bytes;
	}

	/// <summary>
	/// Needs an even byte count, which GetBytes always produces.
	/// </summary>
	public static string GetString(byte[] bytes)
	{
		char[] chars = new char[bytes.Length / 2];
		System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
		return new string(chars);
	}

	/// <summary>
	/// Reads 100-byte chunks at the running offset and doubles buffer once 100 or fewer free bytes
	/// remain. Returns the count read, which can be less than buffer's length. buffer must start
	/// with at least 100 bytes. Example: a 256-byte buffer reads 100, then 200, and since 300 &gt;=
	/// 256 it grows to 512.
	/// </summary>
	public static int ReadAllBytesFromStream(System.IO.Compression.GZipStream stream, ref byte[] buffer)
	{
		int totalCount = 0;
		int bytesRead = 0;
		int currentSize = buffer.GetLength(0);
		while (true)
		{
			int count = stream.Read(buffer, totalCount, 100);
			if (count == 0)
			{
				break;
			}
			totalCount += count;
			bytesRead += count;
			if (bytesRead + 100 >= currentSize)
			{
				currentSize *= 2;
				System.Array.Resize(ref buffer, currentSize);
			}
		}
		return bytesRead;
	}

	public static void CopyTo(System.IO.Stream src, System.IO.Stream dest)
	{
		byte[] bytes = new byte[4096];
		int cnt;
		while ((cnt = src.Read(bytes, 0, bytes.Length)) != 0)
		{
			dest.Write(bytes, 0, cnt);
		}
	}

	/// <summary>
	/// The GZipStream is disposed before ToArray so its final block and footer reach msOutput;
	/// ToArray still works on the closed MemoryStream.
	/// </summary>
	public static byte[] CompressData(string str)
	{
		using (System.IO.MemoryStream msInput = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(str)))
		{
			using (System.IO.MemoryStream msOutput = new System.IO.MemoryStream())
			{
				using (System.IO.Compression.GZipStream gzs = new System.IO.Compression.GZipStream(msOutput, System.IO.Compression.CompressionMode.Compress))
				{
					CopyTo(msInput, gzs);
				}
				return msOutput.ToArray();
			}
		}
	}

	/// <summary>
	/// Inverse of CompressData; input that is not GZip data throws.
	/// </summary>
	public static string DecompressData(byte[] bytes)
	{
		using (System.IO.MemoryStream msInput = new System.IO.MemoryStream(bytes))
		{
			using (System.IO.MemoryStream msOutput = new System.IO.MemoryStream())
			{
				using (System.IO.Compression.GZipStream gzs = new System.IO.Compression.GZipStream(msInput, System.IO.Compression.CompressionMode.Decompress))
				{
					CopyTo(gzs, msOutput);
				}
				return System.Text.Encoding.UTF8.GetString(msOutput.ToArray());
			}
		}
	}

	/// <summary>
	/// Returns the authenticated name, else the remote IP as text, else an empty string; a null
	/// context gives empty.
	/// </summary>
	public static string CallingUser(Microsoft.AspNetCore.Http.HttpContext context)
	{
		string user = string.Empty;
		if (context != null)
		{
			user = context.User?.Identity?.Name ?? string.Empty;
			if (string.IsNullOrEmpty(user))
			{
				user = context.Connection?.RemoteIpAddress?.ToString() ?? string.Empty;
			}
		}
		return user;
	}

	/// <summary>
	/// Entries are compared case-sensitively and untrimmed, so "a" and " a" both stay. On an
	/// exception, such as a null csv, the input is returned unchanged.
	/// </summary>
	public static string RemoveDuplicatesFromCsv(string csv, char[] separators, char sep)
	{
		try
		{
			List<string> distinct = Enumerable.ToList(Enumerable.Distinct(Enumerable.ToList(csv.Split(separators))));
			csv = string.Join(sep.ToString(), Enumerable.ToArray(Enumerable.Select(distinct, (string s) => s.ToString())));
		}
		catch
		{
		}
		return csv;
	}

	/// <summary>
	/// Avoids a leading separator: ("", "b", ",") gives "b", and ("a", "b", ",") gives "a,b".
	/// </summary>
	public static string AppendString(string source, string toAppend, string separator)
	{
		if (string.IsNullOrEmpty(source))
		{
			return toAppend;
		}
		return source + separator + toAppend;
	}

	public static string GetHeaderValue(Microsoft.AspNetCore.Http.HttpContext context, string headerName)
	{
		try
		{
			return (string)context.Request.Headers[headerName];
		}
		catch
		{
		}
		return string.Empty;
	}

	/// <summary>
	/// Returns the raw query including its leading '?'; ConvertQueryStringToNvc trims that mark
	/// before parsing.
	/// </summary>
	public static string GetArgs(Microsoft.AspNetCore.Http.HttpContext context)
	{
		_ = string.Empty;
		return context.Request.QueryString.Value;
	}

	/// <summary>
	/// The error is escaped for XML or JSON; formats other than xml or json return the bare
	/// error.
	/// </summary>
	public static string BuildErrorResponse(string tag, string error, string format)
	{
		string resp = error;
		try
		{
			if (format == "xml")
			{
				resp = $"<{tag}>{System.Security.SecurityElement.Escape(error)}</{tag}>";
			}
			else if (format == "json")
			{
				resp = $"{{\"{tag}\": \"{System.Web.HttpUtility.JavaScriptStringEncode(error)}\"}}";
			}
		}
		catch
		{
		}
		return resp;
	}

	public static bool IsIpInList(string ips, string userIP)
	{
		char[] separators = new char[2] { ';', ',' };
		string[] ipList = ips.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);
		string[] array = ipList;
		foreach (string ip in array)
		{
			if ((ip.Contains("/") && IpIsInRange(ip, userIP)) || string.Compare(ip, userIP, ignoreCase: true) == 0)
			{
				return true;
			}
		}
		return false;
	}

	public static bool IpIsInRange(string subnet, string ip)
	{
		try
		{
			string[] parts = subnet.Split('/');
			int bits = 32 - int.Parse(parts[1]);
			// A /0 prefix matches every address. Returning early is needed because C# masks an int
			// shift count of 32 to 0.
			if (bits == 32)
			{
				return true;
			}
			int iSubnet = System.BitConverter.ToInt32(Enumerable.ToArray(Enumerable.Reverse(System.Net.IPAddress.Parse(parts[0]).GetAddressBytes())), 0) >> bits << bits;
			int iIP = System.BitConverter.ToInt32(Enumerable.ToArray(Enumerable.Reverse(System.Net.IPAddress.Parse(ip).GetAddressBytes())), 0) >> bits << bits;
			return iSubnet == iIP;
		}
		catch
		{
		}
		return false;
	}

	public static string GetEnumDescription(System.Enum value)
	{
		if (value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), inherit: false) is System.ComponentModel.DescriptionAttribute[] source && Enumerable.Any(source))
		{
			return Enumerable.First(source).Description;
		}
		return value.ToString();
	}

	/// <summary>
	/// \A and \z make the whole string match, so surrounding text or a trailing newline gives
	/// false.
	/// </summary>
	public static bool IsEmailAddress(string email)
	{
		if (string.IsNullOrEmpty(email))
		{
			return false;
		}
		return System.Text.RegularExpressions.Regex.IsMatch(email, "\\A(?:" + EmailPattern + ")\\z");
	}

	/// <summary>
	/// Trimming leading '?' and '&amp;' keeps the first name clean; null or empty input gives an
	/// empty collection.
	/// </summary>
	public static System.Collections.Specialized.NameValueCollection ConvertQueryStringToNvc(string query)
	{
		if (!string.IsNullOrEmpty(query))
		{
			return System.Web.HttpUtility.ParseQueryString(query.TrimStart('&', '?'));
		}
		return new System.Collections.Specialized.NameValueCollection();
	}

	/// <summary>
	/// The unit index is floor(log2(bytes) / 10), one step per factor of 1024. Example: 1536 has
	/// log2 ≈ 10.58, so the index is 1 and 1536 / 1024 = 1.5, giving "1.5 KB"; 1023 stays "1023
	/// bytes". The number is formatted in the current culture.
	/// </summary>
	public static string ConvertBytesToReadableFormat(long bytes)
	{
		try
		{
			string[] suf = new string[8] { "bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB" };
			if (bytes == 0L)
			{
				return "0 bytes";
			}
			int place = (int)System.Math.Floor(System.Math.Log(bytes, 2.0) / 10.0);
			double num = (double)bytes / System.Math.Pow(1024.0, place);
			num = System.Math.Round(num, 3);
			return num + " " + suf[place];
		}
		catch
		{
		}
		return " 0 bytes";
	}

	public static string TrimAll(string val)
	{
		if (!string.IsNullOrEmpty(val))
		{
			val = val.Trim().TrimEnd('\r', '\n');
		}
		return val;
	}

	public static List<string> ProcessEmailRecipients(List<string> recipients)
	{
		List<string> list = new List<string>();
		if (recipients != null)
		{
			foreach (string recipient in recipients)
			{
				if (!string.IsNullOrEmpty(recipient) && string.Compare(recipient, "none", ignoreCase: true) != 0)
				{
					list.Add(recipient);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Example: "O'Brien" becomes "O''Brien", as SQL string literals need.
	/// </summary>
	public static string EscapeSingleQuotes(string input)
	{
		if (string.IsNullOrEmpty(input))
		{
			return input;
		}
		return input.Replace("'", "''");
	}

	public static string[] SplitEmailRecipients(string recipients)
	{
		if (string.IsNullOrWhiteSpace(recipients))
		{
			return new string[0];
		}
		recipients = recipients.Replace(";", ",");
		List<string> list = new List<string>();
		// A comma splits the list except inside a quoted display name ("Last, First" <a@b>).
		string str = "(?<email>(?:\"[^\"]*\"|[^,])+(?:<[^>]+>)?)";
		System.Text.RegularExpressions.MatchCollection matches = System.Text.RegularExpressions.Regex.Matches(recipients, str);
		// Cloned so the shared MimeKit default options stay unchanged.
		MimeKit.ParserOptions options = MimeKit.ParserOptions.Default.Clone();
		options.AllowAddressesWithoutDomain = false;
		foreach (System.Text.RegularExpressions.Match match in matches)
		{
			string entry = match.Groups["email"].Value.Trim();
			if (string.IsNullOrEmpty(entry) || entry.Equals("None", System.StringComparison.OrdinalIgnoreCase))
			{
				continue;
			}
			try
			{
				MimeKit.MailboxAddress mailbox = MimeKit.MailboxAddress.Parse(options, entry);
				list.Add(mailbox.ToString());
			}
			catch
			{
			}
		}
		return Enumerable.ToArray(Enumerable.Distinct(list, System.StringComparer.OrdinalIgnoreCase));
	}

	/// <summary>
	/// True only for a non-empty string made wholly of '\0': "\0\0" is true, while "" and "a\0" are
	/// false.
	/// </summary>
	public static bool IsNullByteString(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return false;
		}
		string s = value;
		for (int i = 0; i < s.Length; i++)
		{
			if (s[i] != '\0')
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Starts from a 36-character GUID string. It uppercases letters at multiples of a random step
	/// from 1 to 5, since GetInt32's upper bound is exclusive, and then inserts symbols from
	/// specialChars at multiples of a second step from 6 to 34.
	/// </summary>
	public static string GenerateEncryptionKey()
	{
		System.Guid size = System.Guid.NewGuid();
		string key = size.ToString();
		try
		{
			char[] specialChars = new char[6] { '@', '^', '$', '_', '#', '%' };
			int currentCharPos = 0;
			int value = System.Security.Cryptography.RandomNumberGenerator.GetInt32(1, 6);
			try
			{
				string str = key;
				for (int i = 0; i < str.Length; i++)
				{
					char c = str[i];
					if (currentCharPos % value == 0 && char.IsLetter(c))
					{
						key = key.Remove(currentCharPos, 1);
						key = key.Insert(currentCharPos, char.ToUpper(c).ToString());
					}
					currentCharPos++;
				}
			}
			catch (System.Exception)
			{
			}
			currentCharPos = 0;
			int charAt = System.Security.Cryptography.RandomNumberGenerator.GetInt32(0, specialChars.Length - 1);
			value = System.Security.Cryptography.RandomNumberGenerator.GetInt32(6, key.Length - 1);
			try
			{
				string str = key;
				for (int i = 0; i < str.Length; i++)
				{
					_ = str[i];
					// Insert indexes count along the original 36 characters, not the growing key.
					// Example: step 10 inserts at 10, 20 and 30, giving 39 characters, with
					// symbols cycling from a random start.
					if (currentCharPos % value == 0 && currentCharPos != 0)
					{
						key = key.Insert(currentCharPos, specialChars[charAt].ToString());
						charAt++;
						if (charAt >= specialChars.Length)
						{
							charAt = 0;
						}
					}
					currentCharPos++;
				}
				return key;
			}
			catch (System.Exception)
			{
				return key;
			}
		}
		catch (System.Exception)
		{
		}
		return key;
	}
}
