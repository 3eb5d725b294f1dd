/*
 * Rewrites a fixed set of JSON settings files below a root folder during setup or upgrade, filling
 * in database, key, URL and portal values. UpdateAppSettingsFiles builds one combined database
 * string and the portal's scheme-and-authority once, then passes both to UpdateJsonSettingsFile
 * for each of four files in turn, collecting one message per file. Each file is parsed into a
 * JObject, changed through FindPropertyByName and SetStringProperty, and written back only if some
 * value actually differed. The URL and path helpers derive the relative path stored for non-Azure
 * installs from the web service URL and from where the file sits under the root folder.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IsUtils
{
    public partial class IsSetupUpgrade
    {
        // Aktualisiert die Einstellungsdateien in rootFolder.
        // dbServer, dbName, dbUser, dbPassword: Datenbank-Verbindungsdaten
        // webServiceUrl: Basis-URL der Web-Service-Anwendung
        // customerPortalAppUrl: URL des Kundenportal-Servers
        public static bool UpdateAppSettingsFiles(string rootFolder, string dbServer, string dbName, string dbUser, string dbPassword, string communicationEncryptionKey, string adminEncryptionKey, string webServiceUrl, bool azureService, string customerPortalAppUrl, out List<string> messages)
        {
            messages = new List<string>();
            // Becomes true as soon as any single file was written; it stays false only when every
            // file was missing, unchanged or failed.
            bool ok = false;
            // Yields an empty string when server or database is empty, which later leaves the
            // existing database entry in each file untouched.
            string connectionString = BuildUpgradeLogMessage(dbServer, dbName, dbUser, dbPassword, azureService);

            string scheme = string.Empty;
            if (!string.IsNullOrEmpty(customerPortalAppUrl))
            {
                try
                {
                    // GetLeftPart(Authority) keeps scheme, host and port and drops path and query;
                    // a relative or malformed URL throws here and leaves the scheme empty, so no
                    // file gets the portal value.
                    scheme = new Uri(customerPortalAppUrl).GetLeftPart(UriPartial.Authority);
                }
                catch
                {
                    // ignorieren – Scheme bleibt leer
                }
            }

            // The four target files are processed in this order, and the messages list keeps the
            // same order.
            string[] files = new[]
            {
                Path.Combine(rootFolder, ResourceStrings.GetMessage(110983)),
                Path.Combine(rootFolder, ResourceStrings.GetMessage(108808)),
                Path.Combine(rootFolder, ResourceStrings.GetMessage(108861)),
                Path.Combine(rootFolder, ResourceStrings.GetMessage(108896))
            };

            for (int i = 0; i < files.Length; i++)
            {
                bool single = false;
                string error = "";
                // A missing or failing file does not stop the loop; its outcome is only recorded
                // through the returned flag and message.
                single = UpdateJsonSettingsFile(files[i], rootFolder, connectionString, communicationEncryptionKey, adminEncryptionKey, webServiceUrl, azureService, scheme, out error);
                ok |= single;
                // Each iteration adds exactly one entry, so messages always holds four entries
                // matching the files array.
                messages.Add(error);
            }
            return ok;
        }

        // Update einer einzelnen appsettings-Datei.
        private static bool UpdateJsonSettingsFile(string filePath, string rootFolder, string connectionString, string encryptionKey, string adminEncryptionKey, string webServiceUrl, bool azureService, string customerPortalScheme, out string message)
        {
            string customerFolder;
            string relativePath;

            message = string.Empty;
            bool hasModified = false;

            // A missing file is reported and skipped rather than created.
            if (!File.Exists(filePath))
            {
                message = string.Concat(ResourceStrings.GetMessage(151994), filePath);
                return false;
            }

            try
            {
                string json = File.ReadAllText(filePath);
                JObject obj = JObject.Parse(json);

                JProperty? prop = FindPropertyByName(obj, ResourceStrings.GetMessage(154032));
                if (prop is not null)
                {
                    // Connection-String ggf. aktualisieren
                    if (!string.IsNullOrEmpty(connectionString))
                    {
                        // The cast assumes the section is a JSON object; any other token type
                        // throws and lands in the catch below as a failure for this file.
                        JProperty? entry = FindPropertyByName((JObject)prop.Value, ResourceStrings.GetMessage(154081));
                        if (entry is not null)
                        {
                            // Unlike SetStringProperty, this only replaces an existing entry and
                            // never adds one, and an equal value counts as no change.
                            if (entry.Value.Value<string>() != connectionString)
                            {
                                entry.Value = new JValue(connectionString);
                                hasModified = true;
                            }
                        }
                    }
                }

                JProperty? isKeys = FindPropertyByName(obj, ResourceStrings.GetMessage(154222));
                if (isKeys is not null)
                {
                    // All key and URL values below go into this nested section, and missing ones
                    // are appended to it by SetStringProperty.
                    JObject keys = (JObject)isKeys.Value;

                    // CommunicationEncryptionKey aktualisieren
                    hasModified |= SetStringProperty(keys, ResourceStrings.GetMessage(154284), encryptionKey);

                    // AdminEncryptionKey aktualisieren
                    hasModified |= SetStringProperty(keys, ResourceStrings.GetMessage(154265), adminEncryptionKey);

                    hasModified |= SetStringProperty(keys, ResourceStrings.GetMessage(154307), webServiceUrl);

                    // The boolean is stored as its string form (True or False), not as a JSON
                    // boolean.
                    hasModified |= SetStringProperty(keys, ResourceStrings.GetMessage(154229), azureService.ToString());

                    if (azureService)
                    {
                        // Azure installs get an empty relative path instead of one derived from
                        // folders.
                        hasModified |= SetStringProperty(keys, ResourceStrings.GetMessage(154321), "");
                    }
                    else
                    {
                        var cleaned = ExtractParentFolderFromUrl(webServiceUrl);
                        // Trimming first makes a root like D:\sites\alpha\ yield "alpha" instead
                        // of an empty file name.
                        customerFolder = Path.GetFileName(rootFolder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
                        relativePath = ExtractPathAfterFolder(filePath, customerFolder);
                        // Example: root D:\sites\alpha and file D:\sites\alpha\api\x.json give
                        // relativePath = prefix + "api"; if the URL helper found a parent folder,
                        // the two resource prefixes and that folder are placed in front.
                        var normalized = string.IsNullOrEmpty(cleaned) ? relativePath : string.Concat(ResourceStrings.GetMessage(154360), cleaned, relativePath);
                        hasModified |= SetStringProperty(keys, ResourceStrings.GetMessage(154321), normalized);
                    }
                }

                if (!string.IsNullOrEmpty(customerPortalScheme))
                {
                    // filePath is the full combined path, so each excluded entry is joined onto
                    // rootFolder the same way before it is compared.
                    if (!string.Equals(filePath, Path.Combine(rootFolder, ResourceStrings.GetMessage(154370)), StringComparison.OrdinalIgnoreCase))
                    {
                        if (!string.Equals(filePath, Path.Combine(rootFolder, ResourceStrings.GetMessage(159990)), StringComparison.OrdinalIgnoreCase))
                        {
                            // The portal value is written at the top level of the document, not
                            // inside the nested section.
                            hasModified |= SetStringProperty(obj, ResourceStrings.GetMessage(160005), customerPortalScheme);
                        }
                    }
                }

                // Unchanged files are not rewritten, so their timestamps and formatting stay as
                // they were.
                if (!hasModified)
                {
                    message = string.Concat(ResourceStrings.GetMessage(160060), filePath);
                    return false;
                }

                // JSON in Datei schreiben
                File.WriteAllText(filePath, obj.ToString(Formatting.Indented));

                message = string.Concat(ResourceStrings.GetMessage(160034), filePath);
            }
            catch (Exception ex)
            {
                // Parse errors, bad casts and I/O errors all end here; the file may be left
                // untouched, and the message carries the exception text.
                message = string.Concat(ResourceStrings.GetMessage(160084), filePath, ResourceStrings.GetMessage(157306), ex.Message);
                return false;
            }
            // Reaching this line means hasModified was true, since the unchanged case returned
            // earlier.
            return hasModified;
        }

        // Hilfsmethode zum Auffinden einer JProperty anhand des Namens
        private static JProperty FindPropertyByName(JObject obj, string name)
        {
            PropertyNameFilter filter = new PropertyNameFilter();
            filter.TargetName = name;
            // FirstOrDefault returns null when nothing matches, and callers use that null to
            // choose between skipping, replacing or adding.
            return obj.Properties().FirstOrDefault(filter.MatchesName);
        }

        // Hilfsmethode zum Aktualisieren/Anlegen einer String-Eigenschaft im JObject
        private static bool SetStringProperty(JObject obj, string key, string value)
        {
            // Returns true when the value was added or replaced and false when it already held the
            // same string.
            JProperty token = FindPropertyByName(obj, key);
            if (token is not null)
            {
                if (token.Value.Value<string>() != value)
                {
                    token.Value = new JValue(value);
                    return true;
                }
            }
            else
            {
                // A missing key is appended at the end of the object.
                obj.Add(key, new JValue(value));
                return true;
            }
            return false;
        }

        // Hilfsmethode zum Aktualisieren/Anlegen einer Boolean-Eigenschaft im JObject
        private static bool SetBooleanProperty(JObject obj, string key, bool value)
        {
            // Same add-or-replace rule as SetStringProperty, but compares and stores a JSON
            // boolean.
            JProperty token = FindPropertyByName(obj, key);
            if (token is not null)
            {
                if (token.Value.Value<bool>() != value)
                {
                    token.Value = new JValue(value);
                    return true;
                }
            }
            else
            {
                obj.Add(key, new JValue(value));
                return true;
            }
            return false;
        }

        // Hilfsmethode zum Aktualisieren/Anlegen einer Integer-Eigenschaft im JObject
        private static bool SetIntegerProperty(JObject obj, string key, int value)
        {
            // Same add-or-replace rule as SetStringProperty, but compares and stores a JSON
            // integer.
            JProperty token = FindPropertyByName(obj, key);
            if (token is not null)
            {
                if (token.Value.Value<int>() != value)
                {
                    token.Value = new JValue(value);
                    return true;
                }
            }
            else
            {
                obj.Add(key, new JValue(value));
                return true;
            }
            return false;
        }

        // Baut den Connection-String aus Server, Datenbank und Zugangsdaten zusammen.
        private static string BuildUpgradeLogMessage(string server, string database, string user, string password, bool azureService)
        {
            // Without both server and database no text is built, and callers treat the empty
            // result as "leave the entry alone".
            if (string.IsNullOrEmpty(server) || string.IsNullOrEmpty(database))
            {
                return string.Empty;
            }

            // Only this leading part differs between Azure and non-Azure installs.
            string prefix = azureService ? ResourceStrings.GetMessage(157612) : ResourceStrings.GetMessage(157585);

            // The values are placed as given between fixed resource texts, in the order server,
            // database, user, password.
            return ResourceStrings.GetMessage(155690) + prefix
                + ResourceStrings.GetMessage(136354) + server
                + ResourceStrings.GetMessage(157638) + database
                + ResourceStrings.GetMessage(157644) + user
                + ResourceStrings.GetMessage(136408) + password
                + ResourceStrings.GetMessage(157695);
        }

        // Ermittelt den Ordner vor einem bestimmten Segment der URL.
        private static string ExtractParentFolderFromUrl(string url)
        {
            if (string.IsNullOrEmpty(url)) return string.Empty;

            try
            {
                // Uri.Segments keeps trailing slashes, e.g. a path /a/b/c gives "/", "a/", "b/",
                // "c", so each segment is trimmed before comparing.
                string[] segments = new Uri(url).Segments;
                for (int i = 0; i < segments.Length; i++)
                {
                    if (string.Equals(segments[i].Trim('/'), ResourceStrings.GetMessage(136610), StringComparison.OrdinalIgnoreCase))
                    {
                        // Index 0 is the root "/" segment, so a match at 0 or 1 has no real parent
                        // folder to return.
                        if (i <= 1)
                        {
                            return string.Empty;
                        }
                        string folder = segments[i - 1].Trim('/');
                        // Returns the segment just before the matched one, with a resource prefix,
                        // e.g. segments "/", "x/", "y/" with a match on "y" give prefix + "x".
                        return string.Concat(ResourceStrings.GetMessage(136702), folder);
                    }
                }
                return string.Empty;
            }
            catch
            {
                // Malformed or relative URLs are treated the same as a URL without the marker
                // segment.
                return string.Empty;
            }
        }

        /// <summary>
        /// Same segment search as ExtractParentFolderFromUrl but with its own marker text, and it
        /// returns the bare folder name without any prefix.
        /// </summary>
        public static string ExtractCustomerFolderFromUrl(string webServiceUrl)
        {
            if (string.IsNullOrEmpty(webServiceUrl))
            {
                return string.Empty;
            }

            try
            {
                string[] segments = new Uri(webServiceUrl).Segments;
                for (int i = 0; i < segments.Length; i++)
                {
                    if (string.Equals(segments[i].Trim('/'), ResourceStrings.GetMessage(137557), StringComparison.OrdinalIgnoreCase))
                    {
                        if (i <= 1)
                        {
                            return string.Empty;
                        }
                        return segments[i - 1].Trim('/');
                    }
                }
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        // Sucht nach einem Ordnernamen im Verzeichnispfad und extrahiert den restlichen Verzeichnispfad danach
        public static string ExtractPathAfterFolder(string filePath, string rootFolder)
        {
            if (string.IsNullOrEmpty(filePath) || string.IsNullOrEmpty(rootFolder))
            {
                return string.Empty;
            }

            try
            {
                // Only the file's directory is examined, so the file name itself never appears in
                // the result.
                var normalizedPath = Path.GetDirectoryName(filePath);
                if (string.IsNullOrEmpty(normalizedPath))
                {
                    return string.Empty;
                }

                var parts = normalizedPath.Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
                int index = -1;

                // Suche nach dem rootFolder-Ordner
                for (int rp = 0; rp < parts.Length; rp++)
                {
                    // The first case-insensitive match wins, so a folder name repeated higher up
                    // in the path anchors there.
                    if (string.Equals(parts[rp], rootFolder, StringComparison.OrdinalIgnoreCase))
                    {
                        index = rp;
                        break;
                    }
                }

                // If the folder is absent or is the file's own directory, only that directory's
                // last name is returned, e.g. D:\sites\alpha\x.json with "alpha" gives prefix +
                // "alpha".
                if (index < 0 || index >= parts.Length - 1)
                {
                    return string.Concat(ResourceStrings.GetMessage(137821), Path.GetFileName(normalizedPath));
                }

                var resultParts = new List<string>();
                for (int i = index + 1; i < parts.Length; i++)
                {
                    resultParts.Add(parts[i]);
                }
                // The same resource text serves as leading prefix and as separator, e.g. parts
                // "api" and "v1" give prefix + "api" + prefix + "v1".
                return string.Concat(ResourceStrings.GetMessage(137821), string.Join(ResourceStrings.GetMessage(137821), resultParts));
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
