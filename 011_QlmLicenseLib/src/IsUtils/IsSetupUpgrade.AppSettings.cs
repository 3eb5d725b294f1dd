/*
 * Pushes database, encryption, web-service and portal settings into up to four JSON settings files
 * under an install root. UpdateAppSettingsFiles builds the shared values once (connection string,
 * portal origin), then hands each file to UpdateAppSettingsJson. That method parses the file,
 * changes properties through FindJsonPropertyByName and SetJsonStringProperty, and rewrites the
 * file only if something changed. The URL and path helpers derive the folder value stored in the
 * settings section.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IsUtils
{
  public partial class IsSetupUpgrade
  {
    /// <summary>
    /// Returns true if at least one file was rewritten; messages gets one entry per candidate file,
    /// in the order of fileNames.
    /// </summary>
    public static bool UpdateAppSettingsFiles(string rootFolder, string dbServer, string dbName, string dbUser, string dbPassword
      , string communicationEncryptionKey, string adminEncryptionKey, string webServiceUrl, bool azureService, string customerPortalAppUrl, out List<string> messages)
    {
      bool success = false;
      messages = new List<string>();
      // An empty connection string, returned when server or database is empty, makes every file
      // keep its existing connection string.
      string connectionString = BuildConnectionString(dbServer, dbName, dbUser, dbPassword, azureService), customerPortalUrl = string.Empty;
      if (!string.IsNullOrEmpty(customerPortalAppUrl))
      {
        try
        {
          customerPortalUrl = new Uri(customerPortalAppUrl).GetLeftPart(UriPartial.Authority);
        }
        catch { }
      }
      // Candidate files that are absent are not errors; they only add a "doesn't exist" message
      // and count as not updated.
      string[] fileNames = new string[] { Path.Combine(rootFolder, "QlmLicenseSrvSettings.json")
        , Path.Combine(rootFolder, @"QlmAspService\QlmLicenseSrvWebSettings.json")
        , Path.Combine(rootFolder, @"QlmWpfService\QlmLicenseSrvSettings.LM.json")
        , Path.Combine(rootFolder, @"QlmWpfService\QlmLicenseSrvSettings.RelDb.json") };

      for (int idx = 0; idx < fileNames.Length; idx++)
      {
        string fileName = fileNames[idx], message;
        bool fileUpdated = IsSetupUpgrade.UpdateAppSettingsJson(fileName, rootFolder, 
          connectionString, communicationEncryptionKey, adminEncryptionKey, webServiceUrl, azureService, customerPortalUrl, out message);
        messages.Add(message);

        // OR-accumulates, so one failed or unchanged file never hides an update to another.
        success |= fileUpdated;
      }
      return success;
    }

    /// <summary>
    /// Returns true only when the file was changed and written; missing files, parse failures and
    /// write failures return false with the reason in message.
    /// </summary>
    private static bool UpdateAppSettingsJson(string appSettingsFile, string rootFolder, string connectionString, string communicationEncryptionKey 
      , string adminEncryptionKey, string webServiceUrl, bool azureService, string customerPortalUrl, out string message)
    {
      bool fileUpdated = false;
      message = string.Empty;

      if (!File.Exists(appSettingsFile))
      {
        message = string.Format("File '{0}' doesn't exist.", appSettingsFile);
        return false;
      }

      try
      {
        // Every edit below is made on this in-memory tree, so an exception midway leaves the file
        // on disk untouched.
        JObject jsonObj = JObject.Parse(IsFile.ReadAllText(appSettingsFile));
        JProperty jpConnStrings = IsSetupUpgrade.FindJsonPropertyByName(jsonObj, StringTable.Lookup(147208));
        if (jpConnStrings != null)
        {
          if (!string.IsNullOrEmpty(connectionString))
          {
            // The cast throws if the section is not a JSON object; the catch below turns that into
            // a failure message.
            JProperty jpConnString = IsSetupUpgrade.FindJsonPropertyByName((JObject)jpConnStrings.Value, StringTable.Lookup(147430));
            // The connection string is only replaced, never added, unlike the settings-section
            // values, which SetJsonStringProperty creates when missing.
            if (jpConnString != null && !StrUtils.AreEqual(jpConnString.Value.Value<string>(), connectionString))
            {
              jpConnString.Value = new JValue(connectionString);
              fileUpdated = true;
            }
          }
        }

        JProperty jpSettings = IsSetupUpgrade.FindJsonPropertyByName(jsonObj, "QlmLicenseSrvSettings");
        if (jpSettings != null)
        {
          JObject jsSettings = (JObject)jpSettings.Value;
          fileUpdated |= IsSetupUpgrade.SetJsonStringProperty(jsSettings, "CommunicationEncryptionKey", communicationEncryptionKey);
          fileUpdated |= IsSetupUpgrade.SetJsonStringProperty(jsSettings, "DbEncryptionKey", adminEncryptionKey);
          fileUpdated |= IsSetupUpgrade.SetJsonStringProperty(jsSettings, "WebServiceUrl", webServiceUrl);
          // Stored as text, so the value is "True" or "False" as produced by bool.ToString().
          fileUpdated |= IsSetupUpgrade.SetJsonStringProperty(jsSettings, "AzureService", azureService.ToString());

          if (azureService)
            fileUpdated |= IsSetupUpgrade.SetJsonStringProperty(jsSettings, StringTable.Lookup(143968), string.Empty);
          else
          {
            string customerFolder = ExtractServiceFolderName(webServiceUrl);
            // Trailing separators are trimmed so GetFileName yields the last folder name, e.g.
            // @"C:\Qlm\" gives "Qlm" instead of an empty string.
            string lastFolder = Path.GetFileName(rootFolder.TrimEnd(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }));
            string relativePath = ExtractPathAfterFolder(appSettingsFile, lastFolder);
            // Without a service folder in the URL, the value is just the file's path relative to
            // the root folder.
            string folderValue = string.IsNullOrEmpty(customerFolder) ? relativePath : string.Format(StringTable.Lookup(143991), customerFolder, relativePath);
            fileUpdated |= IsSetupUpgrade.SetJsonStringProperty(jsSettings, StringTable.Lookup(143968), folderValue);
          }
        }

        if (!string.IsNullOrEmpty(customerPortalUrl))
        {
          // The portal URL goes in at the top level of the document only for files outside both
          // named folders, as reported by AppUtils.IsUsingFolder.
          if (!AppUtils.IsUsingFolder(appSettingsFile, "QlmLicenseSrvGateway"))
          {
            if (!AppUtils.IsUsingFolder(appSettingsFile, "QlmWpfService"))
              fileUpdated |= IsSetupUpgrade.SetJsonStringProperty(jsonObj, StringTable.Lookup(143965), customerPortalUrl);
          }
        }

        if (fileUpdated)
        {
          // Rewrites the whole document with indented formatting.
          IsFile.WriteAllText(appSettingsFile, JsonConvert.SerializeObject(jsonObj, Newtonsoft.Json.Formatting.Indented));
          message = string.Format("File '{0}' was updated.", appSettingsFile);
        }
        else
          message = string.Format("File '{0}' was deemed up to date.", appSettingsFile);
      }
      catch (Exception ex)
      {
        message = string.Format(StringTable.Lookup(143872), appSettingsFile, "Reason", ex.Message);
        return false;
      }
      return fileUpdated;
    }

    /// <summary>
    /// Searches only the object's direct properties and returns the first match, or null.
    /// </summary>
    private static JProperty FindJsonPropertyByName(JObject jsonObj, string name)
    {
      return jsonObj.Properties().FirstOrDefault<JProperty>(p => StrUtils.AreEqual((string)p.Name, name));
    }

    /// <summary>
    /// Returns true when the property was added or its value changed, so callers can OR results
    /// into a dirty flag; an equal value leaves the tree alone.
    /// </summary>
    private static bool SetJsonStringProperty(JObject jo, string propName, string propValue)
    {
      JProperty jp = IsSetupUpgrade.FindJsonPropertyByName(jo, propName);

      if (jp != null)
      {
        if (!StrUtils.AreEqual((string)jp.Value.Value<string>(), propValue))
        {
          jp.Value = new JValue(propValue);
          return true;
        }
      }
      else
      {
        // A missing property is appended to the end of the object.
        jo.Add(propName, new JValue(propValue));
        return true;
      }

      return false;
    }

    /// <summary>
    /// Same add-or-replace pattern as SetJsonStringProperty, comparing the existing value read as
    /// bool.
    /// </summary>
    private static bool SetJsonBoolProperty(JObject jo, string propName, bool propValue)
    {
      JProperty jp = IsSetupUpgrade.FindJsonPropertyByName(jo, propName);

      if (jp != null)
      {
        if (jp.Value.Value<bool>() != propValue)
        {
          jp.Value = new JValue(propValue);
          return true;
        }
      }
      else
      {
        jo.Add(propName, new JValue(propValue));
        return true;
      }

      return false;
    }

    /// <summary>
    /// Same add-or-replace pattern, comparing the existing value read as int.
    /// </summary>
    private static bool SetJsonIntProperty(JObject jo, string propName, int propValue)
    {
      JProperty jp = IsSetupUpgrade.FindJsonPropertyByName(jo, propName);

      if (jp != null)
      {
        if (jp.Value.Value<int>() != propValue)
        {
          jp.Value = new JValue(propValue);
          return true;
        }
      }
      else
      {
        jo.Add(propName, new JValue(propValue));
        return true;
      }

      return false;
    }

    private static string BuildConnectionString(string server, string database, string user, string password, bool azureService)
    {
      if (string.IsNullOrEmpty(server) || string.IsNullOrEmpty(database))
        return string.Empty;

      // The azureService flag only changes which security fragment is inserted; user and password
      // are concatenated as given.
      string securityPart = azureService ? StringTable.Lookup(141627) : StringTable.Lookup(145032);
      return StringTable.Lookup(141776) + securityPart + StringTable.Lookup(141592) + server + StringTable.Lookup(141802) + database
        + StringTable.Lookup(141586) + user + StringTable.Lookup(141771) + password + StringTable.Lookup(141728);
    }

    private static string ExtractServiceFolderName(string webServiceUrl)
    {
      if (string.IsNullOrEmpty(webServiceUrl))
        return string.Empty;
      try
      {
        string[] parts = new Uri(webServiceUrl).Segments;

        for (int idx = 0; idx < parts.Length; idx++)
          if (StrUtils.AreEqual(parts[idx].Trim('/'), StringTable.Lookup(141551), StringComparison.OrdinalIgnoreCase))
          {
            // Index 0 is always the root "/", so a match needs idx > 1 for a real folder segment
            // before it; a match at index 1 stops the search with an empty result.
            if (idx > 1)
              return string.Format(StringTable.Lookup(141488), parts[idx - 1].Trim('/'));
            else
              break;
          }

        return string.Empty;
      }
      catch
      {
        return string.Empty;
      }
    }

    public static string ExtractCustomerFolderFromUrl(string webServiceUrl)
    {
      if (string.IsNullOrEmpty(webServiceUrl))
        return string.Empty;
      try
      {
        string[] parts = new Uri(webServiceUrl).Segments;

        for (int idx = 0; idx < parts.Length; idx++)
          if (StrUtils.AreEqual(parts[idx].Trim('/'), "QlmLicenseSrvLoginService", StringComparison.OrdinalIgnoreCase))
          {
            if (idx > 1)
              return parts[idx - 1].Trim('/');
            else
              break;
          }

        return string.Empty;
      }
      catch
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Returns the part of the full path after the first folder equal to rootFolder, ignoring case;
    /// any exception yields an empty string.
    /// </summary>
    public static string ExtractPathAfterFolder(string filePath, string rootFolder)
    {
      if (StrUtils.IsNullOrEmpty(filePath) || StrUtils.IsNullOrEmpty(rootFolder))
        return string.Empty;
      try
      {
        string path = PathUtils.GetFullPath(filePath);
        if (StrUtils.IsNullOrEmpty(path))
          return string.Empty;

        // RemoveEmptyEntries drops the empty pieces that doubled or trailing separators would
        // produce.
        string[] parts = path.Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
        int pos = -1;

        // The first match wins, so an earlier folder with the same name takes precedence.
        for (int idx = 0; idx < parts.Length; idx++)
          if (StrUtils.AreEqual(parts[idx], rootFolder, StringComparison.OrdinalIgnoreCase))
          {
            pos = idx;
            break;
          }

        // If the folder is absent, or is the last segment, only the file name is formatted.
        if (pos < 0 || pos >= parts.Length - 1)
          return string.Format(StringTable.Lookup(142123), Path.GetFileName(path));

        List<string> resParts = new List<string>();

        // E.g. @"C:\Qlm\QlmAspService\Web.json" with rootFolder "Qlm" splits into "C:", "Qlm",
        // "QlmAspService", "Web.json"; pos is 1, so the last two segments are kept.
        for (int idx = pos + 1; idx < parts.Length; idx++)
          resParts.Add(parts[idx]);

        return string.Format(StringTable.Lookup(142123), string.Join(StringTable.Lookup(142123), resParts));
      }
      catch
      {
        return string.Empty;
      }
    }

  }
}
