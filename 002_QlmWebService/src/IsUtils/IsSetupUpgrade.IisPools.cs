/*
 * Helpers for an installer or upgrade that set up IIS application pools and nested applications by
 * running appcmd through RunAppCmd, and that reshape connection strings and web service URLs. The
 * pool methods share one flow: CreateIISPools calls CreateIISPool for each name, CreateIISPool
 * checks AppCmdPath, lists or adds the pool, and then EnsureAppPoolStarted applies its settings.
 * EnsureVirtualDirectories reuses CreateIISPool for parent applications. Results come back as a
 * bool, and the details are added to an optional messages list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace IsUtils
{
public partial class IsSetupUpgrade
{
/// <summary>
/// Looks up a key ignoring case and returns the first match in enumeration order, or null when no
/// key matches.
/// </summary>
private static JsonNode FindJsonValue(JsonObject jsonObject, string keyName)
      {
      foreach (KeyValuePair<string, JsonNode> node in jsonObject)
      {
        if (node.Key.Equals(keyName, StringComparison.OrdinalIgnoreCase))
        {
          return node.Value;
        }
      }
      return null;
    }

    /// <summary>
    /// Null or empty input is returned unchanged. Otherwise the result always ends with the marker,
    /// for example "Server=a;" becomes "Server=a;|DataDirectory|".
    /// </summary>
    private static string NormalizeConnectionString(string connectionString)
    {
      if (string.IsNullOrEmpty(connectionString))
        return connectionString;
      if (connectionString.IndexOf("DataDirectory", StringComparison.OrdinalIgnoreCase) < 0)
      { 
        if (connectionString.IndexOf("|DataDirectory|", StringComparison.OrdinalIgnoreCase) < 0)
            connectionString = connectionString.TrimEnd(';') + ";|DataDirectory|";
        return connectionString;
      }
      // This path is taken only when the text already mentions DataDirectory. Each token is
      // trimmed and blank tokens are dropped, so "Data Source=|DataDirectory|x.sdf; ;
      // Pooling=true;" becomes "Data Source=|DataDirectory|x.sdf;Pooling=true" and needs no marker
      // appended.
      string[] strArray = connectionString.Split(new char[1]
      {
        ';'
      }, StringSplitOptions.RemoveEmptyEntries);
      List<string> values = new List<string>();
      foreach (var token in strArray)
      {
        var segment = token.Trim();
        if (!string.IsNullOrEmpty(segment))
          values.Add(segment);
      }
      string connectionString1 = string.Join(";", values);
      if (connectionString1.IndexOf("|DataDirectory|", StringComparison.OrdinalIgnoreCase) < 0)
        connectionString1 = connectionString1.TrimEnd(';') + ";|DataDirectory|";
      return connectionString1;
    }


    public static string ExtractBaseUrlFromWebServiceUrl(string webServiceUrl)
    {
      if (string.IsNullOrEmpty(webServiceUrl))
        return string.Empty;
      try
      {
        Uri uri = new Uri(webServiceUrl);
        string[] strArray = uri.Segments;
        string pathTokens = "";
        for (int index = 0; index < strArray.Length; ++index)
        {
          // This is a substring test, so a segment such as "MyServices/" also ends the path. If no
          // segment matches, the whole path is kept, including any file name.
          if (strArray[index].TrimEnd('/').Contains("Services", StringComparison.OrdinalIgnoreCase))
            break;
          pathTokens = pathTokens + strArray[index];
        }
        return $"{uri.Scheme}://{uri.Authority}{pathTokens.TrimEnd('/')}";
      }
      catch
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Uses the URL host as the IIS site name. Localhost, any IP literal and unparsable input fall
    /// back to "Default Web Site".
    /// </summary>
    public static string GetIISSiteNameFromUrl(string webServiceUrl)
    {
      if (string.IsNullOrEmpty(webServiceUrl))
        return "Default Web Site";
      try
      {
        string siteName = new Uri(webServiceUrl).Host;
        if (string.Equals(siteName, "localhost", StringComparison.OrdinalIgnoreCase) || string.Equals(siteName, "127.0.0.1") || System.Net.IPAddress.TryParse(siteName, out var _))
          return "Default Web Site";
        return siteName;
      }
      catch
      {
        return "Default Web Site";
      }
    }

    /// <summary>
    /// Copies the file to a timestamped backup next to it, overwriting any existing copy, and
    /// returns the copy's path. The name is the original base name, then "web.config.bak", then the
    /// UTC time as yyyyMMdd_HHmmss, then the original extension.
    /// </summary>
    private static string BuildBackupFilePath(string filePath)
    {
      string componentValueString = Path.GetDirectoryName(filePath);
      // GetDirectoryName returns null for a root path, and the fixed text is then used as the
      // folder.
      if (componentValueString == null)
        componentValueString = "web.config.bak";
      string componentValueString1 = Path.GetFileNameWithoutExtension(filePath);
      string extension = Path.GetExtension(filePath);
      string str = $"{componentValueString1}{"web.config.bak"}{DateTime.UtcNow:yyyyMMdd_HHmmss}{extension}";
      string destFileName = Path.Combine(componentValueString, str);
      File.Copy(filePath, destFileName, true);
      return destFileName;
    }

    /// <summary>
    /// Messages is always a new list. Every pool is attempted even after a failure, and any failure
    /// makes the result false.
    /// </summary>
    public static bool CreateIISPools(string poolNamePrefix, out List<string> messages)
    {
        bool succeeded = true;
        string[] poolNames = new string[4]
        {
            "_DataService",
            "_Updates",
            "_WPFAutoUpdater",
            "_WPFHelp"
        };
        messages = new List<string>();
        foreach (string name in poolNames)
        {
            // With prefix "Qlm" the first pool is "Qlm_DataService". With an empty prefix the bare
            // suffix is used.
            if ((!CreateIISPool(string.IsNullOrEmpty(poolNamePrefix) ? name : poolNamePrefix + name, messages)))
            {
                succeeded = false;
            }
        }
        if (!succeeded)
            messages.Add("At least one IIS application pool could not be created. See messages for details.");
        return succeeded;
    }

    /// <summary>
    /// Logs the name as given, then strips quotes before building appcmd arguments. An existing
    /// pool is only reconfigured, not recreated.
    /// </summary>
    public static bool CreateIISPool(string poolName, List<string> messages = null)
    {
        if (messages != null)
            messages.Add("Creating application pool " + poolName);
        poolName = RemoveQuotes(poolName);
        try
        {
          if (!File.Exists(AppCmdPath))
          {
            if (messages != null)
              messages.Add("IIS appcmd.exe could not be found.");
            return false;
          }
          (int exitCode, string output, string error) tuple1 = RunAppCmd("list apppool \"" + poolName);
          // Existence means exit code 0 and the name appearing anywhere in the output, so a longer
          // pool name that contains this one also counts.
          if (tuple1.exitCode == 0 && tuple1.output.Contains(poolName))
          {
            if (messages != null)
              messages.Add(poolName + " application pool already exists. Reconfiguring its settings instead.");
            return EnsureAppPoolStarted(poolName, messages);
          }
          (int, string, string) tuple2 = RunAppCmd("add apppool /name:\"" + poolName);
          // Item3 is the error text from RunAppCmd, not the exit code.
          if (tuple2.Item1 != 0)
          {
            if (messages != null)
              messages.Add("appcmd returned exit code " + tuple2.Item3);
            return false;
          }
          return EnsureAppPoolStarted(poolName, messages);
        }
        catch (Exception ex)
        {
          if (messages != null)
            messages.Add("Error configuring IIS application pool: " + ex.Message);
          return false;
        }
    }

    /// <summary>
    /// Sets the identity to NetworkService with runtime v4.0, and an idle timeout of zero, which
    /// stops IIS from shutting the pool down when idle.
    /// </summary>
    private static bool EnsureAppPoolStarted(string poolName, List<string> messages)
    {
      poolName = RemoveQuotes(poolName);
      try
      {
        (int, string, string) tuple1 = RunAppCmd($"set apppool \"{poolName}\" /processModel.identityType:NetworkService /managedRuntimeVersion:v4.0");
        (int, string, string) tuple2 = RunAppCmd($"set apppool \"{poolName}\" /processModel.idleTimeout:00:00:00");
        // The results of the startMode and loadUserProfile commands are not checked.
        RunAppCmd($"set apppool \"{poolName}\" /startMode:AlwaysRunning");
        RunAppCmd($"set apppool \"{poolName}\" /processModel.loadUserProfile:true");
        // Only the identity and idle-timeout commands decide success.
        if (tuple1.Item1 == 0 && tuple2.Item1 == 0)
        {
          if (messages != null)
            messages.Add($"Application pool {poolName} was configured.");
          return true;
        }
        if (messages != null)
          messages.Add("Process model identity/profile configuration returned a non-zero exit code.");
        return false;
      }
      catch (Exception ex)
      {
        if (messages != null)
          messages.Add("Error configuring IIS application pool: " + ex.Message);
        return false;
      }
    }

    /// <summary>
    /// A missing appcmd counts as success, since there is nothing to delete. Otherwise success
    /// follows appcmd's exit code.
    /// </summary>
    public static bool DeleteIISPool(string poolName, List<string> messages = null)
    {
      if (messages != null)
        messages.Add("Deleting application pool " + poolName);
      poolName = RemoveQuotes(poolName);
      try
      {
        if (!File.Exists(AppCmdPath))
          return true;
        return RunAppCmd("delete apppool \"" + poolName).Item1 == 0;
      }
      catch (Exception ex)
      {
        if (messages != null)
          messages.Add("Error deleting IIS application pool: " + ex.Message);
        return false;
      }
    }

    /// <summary>
    /// Names are later wrapped in double quotes on the appcmd command line, so embedded quotes are
    /// removed. Null passes through.
    /// </summary>
    private static string RemoveQuotes(string value)
    {
      return value?.Replace("\"", string.Empty);
    }

    /// <summary>
    /// Makes sure each parent level of a nested application path exists as an IIS application with
    /// a folder on disk. The last segment is left to the caller. This method always returns true,
    /// and problems are reported only through messages.
    /// </summary>
    private static bool EnsureVirtualDirectories(string siteName, string applicationPath, string physicalBasePath, string parentPoolName, List<string> messages)
    {
      siteName = RemoveQuotes(siteName);
      applicationPath = RemoveQuotes(applicationPath);
      physicalBasePath = RemoveQuotes(physicalBasePath);
      parentPoolName = RemoveQuotes(parentPoolName);
      string str1 = "";
      string str2 = physicalBasePath;
      string[] strArray = applicationPath.Trim('/').Split(new char[1]
      {
        '/'
      }, StringSplitOptions.RemoveEmptyEntries);
      // "/a" or "" has no parent level to create.
      if (strArray.Length <= 1)
        return true;
      // For "/a/b/c" with base "C:\inetpub", the levels are "/a" at C:\inetpub\a and "/a/b" at
      // C:\inetpub\a\b.
      for (int index = 0; index < strArray.Length - 1; ++index)
      {
        str1 = str1 + "/" + strArray[index];
        str2 = Path.Combine(str2, strArray[index]);
        (int, string, string) tuple1 = RunAppCmd("list app");
        // appcmd lists applications as lines beginning APP "site/path", so each trimmed line is
        // matched by prefix.
        string log = "APP \"" + siteName + str1 + "\"";
        bool flag;
        if (tuple1.Item1 == 0 && !string.IsNullOrWhiteSpace(tuple1.Item2))
          flag = tuple1.Item2.Split(new char[2]
          {
            '\r',
            '\n'
          }, StringSplitOptions.RemoveEmptyEntries).Any<string>(x => x.Trim().StartsWith(log, StringComparison.OrdinalIgnoreCase));
        else
          flag = false;
        if (flag)
        {
          if (messages != null)
            messages.Add($"Application {siteName}{str1}/ already exists.");
        }
        else
        {
          string str3 = siteName + str1 + "/";
          (int exitCode1, string output, string errorText) = RunAppCmd($"list vdir \"{str3}\"");
          if (exitCode1 == 0 && !string.IsNullOrWhiteSpace(output) && output.IndexOf($"VDIR \"{str3}\"", StringComparison.OrdinalIgnoreCase) >= 0)
          {
            if (messages != null)
              messages.Add($"Virtual directory {siteName}{str1}/ already exists.");
            (int exitCode2, string _, string str4) = RunAppCmd($"add vdir /app.name:\"{str3}\"");
            if (exitCode2 != 0)
            {
              if (messages != null)
                messages.Add("Virtual directory could not be created: " + str4);
            }
          }
          // The folder is created before the application is added, so the physical path exists
          // when appcmd registers it.
          if (!Directory.Exists(str2))
          {
            try
            {
              Directory.CreateDirectory(str2);
              if (messages != null)
                messages.Add("Missing folder should be created here:  " + str2);
            }
            catch (Exception ex)
            {
              if (messages != null)
                messages.Add($"CreateDirectory failed: '{str2}'." + ex.Message);
            }
          }
          // The parent pool is created or reconfigured at each missing level. Without a name,
          // DefaultAppPool is used.
          if (!string.IsNullOrEmpty(parentPoolName))
          {
            CreateIISPool(parentPoolName, messages);
          }
          string componentValueString = string.IsNullOrEmpty(parentPoolName) ? "DefaultAppPool" : parentPoolName;
          if (messages != null)
            messages.Add($"Adding application {siteName}{str1} to application pool {componentValueString}.");
          (int exitCode3, string _, string str5) = RunAppCmd($"add app /site.name:\"{siteName}\" /path:\"{str1}\" /physicalPath:\"{str2}\" /applicationPool:\"{componentValueString}\"");
          if (exitCode3 != 0)
          {
            if (messages != null)
              messages.Add("Application could not be created: " + str5);
          }
          else if (messages != null)
            messages.Add("Application was created: " + siteName + str1);
        }
      }
      return true;
    }
}
}
