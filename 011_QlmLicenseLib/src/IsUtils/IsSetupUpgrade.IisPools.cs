/*
 * Utilities used during setup upgrade to edit JSON settings, normalize service URL strings, derive
 * a base URL and an IIS site name from a web service URL, copy a file to a timestamped archive
 * name, and create, check or delete IIS application pools and parent applications. The pool and
 * application methods work through RunAppCmd, treating a first tuple item of zero as success,
 * reading the second item as output text and putting the third into failure messages. Progress and
 * errors go into an optional messages list rather than exceptions, so callers check both the
 * boolean result and the list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;

namespace IsUtils {
    public partial class IsSetupUpgrade {
        #region utils

        #region utils-json

        /// <summary>
        /// Matches the key case-insensitively and writes back under the existing spelling, so an
        /// object holding "Url" updated with "url" keeps one "Url" key instead of gaining a second.
        /// Returns true on every path.
        /// </summary>
        private static bool SetJsonPropertyValue(JsonObject jsonObject, string propertyName, string value) {
            string existingName = null;
            foreach (var property in jsonObject) { if (string.Equals(property.Key, propertyName, StringComparison.OrdinalIgnoreCase)) { existingName = property.Key; break; } }
            JsonValue newValue = JsonValue.Create(value);
            if (existingName != null)
                jsonObject[existingName] = newValue;
            else
                jsonObject[propertyName] = newValue;

            return true;
        }

        /// <summary>
        /// Case-insensitive counterpart of the indexer: returns the first matching property's node,
        /// or null when no key matches.
        /// </summary>
        private static JsonNode FindJsonPropertyNode(JsonObject jsonObject, string propertyName) { foreach (var property in jsonObject) { if (string.Equals(property.Key, propertyName, StringComparison.OrdinalIgnoreCase)) { return property.Value; } } return null; }

        #endregion // utils-json

        #region utils-urls

        /// <summary>
        /// Null or whitespace input comes back unchanged.
        /// </summary>
        private static string NormalizeServiceUrls(string value) {
            if (string.IsNullOrWhiteSpace(value)) { return value; }

            // When the 185515 token is absent, the list is left as written and only the 185883
            // token is ensured, by trimming trailing semicolons and appending 186100.
            if (value.IndexOf(StringTable.Lookup(185515), StringComparison.OrdinalIgnoreCase) < 0) { if (value.IndexOf(StringTable.Lookup(185883), StringComparison.OrdinalIgnoreCase) < 0) { value = value.TrimEnd(';') + StringTable.Lookup(186100); } return value; }

            string[] parts = value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            var urls = new List<string>();
            // Removes blank entries as well as empty ones: "a; ;b;" splits into "a", " ", "b", and
            // the trimmed " " is dropped, leaving "a" and "b".
            for (int index = 0; index < parts.Length; index++) { string url = parts[index].Trim(); if (!string.IsNullOrWhiteSpace(url)) { urls.Add(url); } }
            string result = string.Join(StringTable.Lookup(186071), urls);
            // Same closing step as the short path, applied to the rejoined string.
            if (result.IndexOf(StringTable.Lookup(185883), StringComparison.OrdinalIgnoreCase) < 0) { result = result.TrimEnd(';') + StringTable.Lookup(186100); }
            return result;
        }

        /// <summary>
        /// Empty input and any input Uri cannot parse give string.Empty.
        /// </summary>
        public static string ExtractBaseUrlFromWebServiceUrl(string webServiceUrl) {
            if (string.IsNullOrWhiteSpace(webServiceUrl)) { return string.Empty; }

            try {
                var uri = new Uri(webServiceUrl);
                string[] segments = uri.Segments;
                string basePath = "";
                for (int index = 0; index < segments.Length; index++) { if (string.Equals(segments[index].TrimEnd('/'), StringTable.Lookup(182565), StringComparison.OrdinalIgnoreCase)) { break; } basePath += segments[index]; }

                return $"{uri.Scheme}{StringTable.Lookup(181181)}{uri.Authority}{basePath.TrimEnd('/')}";
            } catch { return string.Empty; }
        }

        #endregion // utils-urls

        #region utils-iis

        /// <summary>
        /// The 180824 value is the fallback for empty or unparsable input.
        /// </summary>
        public static string GetIISSiteNameFromUrl(string webServiceUrl) {
            if (string.IsNullOrWhiteSpace(webServiceUrl)) { return StringTable.Lookup(180824); }

            try {
                string host = new Uri(webServiceUrl).Host;
                // Only a host that is not the 180960 name, does not start with the 180937 prefix
                // and is not an IP address is returned as the site name.
                if (!string.Equals(host, StringTable.Lookup(180960), StringComparison.OrdinalIgnoreCase)) { if (!host.StartsWith(StringTable.Lookup(180937), StringComparison.Ordinal)) { if (!IPAddress.TryParse(host, out _)) { return host; } } }
                return StringTable.Lookup(180824);
            } catch { return StringTable.Lookup(180824); }
        }

        /// <summary>
        /// Builds name + 181513 + local time in the 181728 format + original extension in the same
        /// directory, and overwrites any file already at that path.
        /// </summary>
        private static string ArchiveFileWithTimestamp(string filePath) {
            string directory = Path.GetDirectoryName(filePath);
            if (directory == null) { directory = StringTable.Lookup(181513); }
            string fileName = Path.GetFileNameWithoutExtension(filePath);
            string extension = Path.GetExtension(filePath);
            DateTime now = DateTime.Now;
            string timestamp = now.ToString(StringTable.Lookup(181728));
            string archiveName = string.Concat(fileName, StringTable.Lookup(181513), timestamp, extension);
            string archivePath = Path.Combine(directory, archiveName);
            File.Copy(filePath, archivePath, true);
            return archivePath;
        }

        /// <summary>
        /// Tries all four pools even after one fails, so the messages cover every pool; the closing
        /// summary is added only when all succeed. The prefix is joined to each name with no
        /// separator.
        /// </summary>
        public static bool CreateIISPools(string poolNamePrefix, out List<string> messages) {
            bool success = true;
            string[] poolNames = new[] { StringTable.Lookup(181756), StringTable.Lookup(181386), StringTable.Lookup(182132), StringTable.Lookup(182090) };
            messages = new List<string>();
            for (int index = 0; index < poolNames.Length; index++) { string poolName = poolNames[index]; if (!CreateIISPool(!string.IsNullOrWhiteSpace(poolNamePrefix) ? $"{poolNamePrefix}{poolName}" : poolName, messages)) { success = false; } }
            if (success) { messages.Add(StringTable.Lookup(182049)); }
            return success;
        }

        /// <summary>
        /// Returns false, without running any command, when the file at AppHostConfigPath is
        /// absent.
        /// </summary>
        public static bool CreateIISPool(string poolName, List<string> messages = null) { if (messages != null) { messages.Add($"{StringTable.Lookup(182223)}{poolName}"); } try { if (!File.Exists(AppHostConfigPath)) { if (messages != null) { messages.Add(StringTable.Lookup(178482)); } return false; }

            var listResult = RunAppCmd($"{StringTable.Lookup(178677)}{poolName}");
            // The existence check is an ordinal substring search of the command output for the
            // pool name. An existing pool still goes through VerifySiteConfiguration.
            if ((listResult.Item1 == 0) && ((listResult.Item2 ?? "").Contains(poolName))) { if (messages != null) { messages.Add(string.Concat(StringTable.Lookup(178651), poolName, StringTable.Lookup(179738))); } return VerifySiteConfiguration(poolName, messages); }
            var addResult = RunAppCmd($"{StringTable.Lookup(179920)}{poolName}");
            if (addResult.Item1 != 0) { if (messages != null) { messages.Add($"{StringTable.Lookup(179882)}{addResult.Item3}"); } return false; }
            // Exceptions from the command calls are turned into a message and a false result.
            return VerifySiteConfiguration(poolName, messages); } catch (Exception ex) { if (messages != null) { messages.Add($"{StringTable.Lookup(176432)}{ex.Message}"); } return false; } }

        /// <summary>
        /// Runs four setting commands against the pool; only the first two results are checked, and
        /// those decide which message is written.
        /// </summary>
        private static bool VerifySiteConfiguration(string poolName, List<string> messages) {
            try { var firstResult = RunAppCmd(string.Concat(StringTable.Lookup(176601), poolName, StringTable.Lookup(176574)));
            var secondResult = RunAppCmd(string.Concat(StringTable.Lookup(176601), poolName, StringTable.Lookup(176247)));
            RunAppCmd(string.Concat(StringTable.Lookup(176601), poolName, StringTable.Lookup(176310)));
            RunAppCmd(string.Concat(StringTable.Lookup(176601), poolName, StringTable.Lookup(176264)));
            if ((firstResult.Item1 == 0) && (secondResult.Item1 == 0)) { if (messages != null) { messages.Add(string.Concat(StringTable.Lookup(176964), poolName, StringTable.Lookup(176982))); } return true; }
            if (messages != null) { messages.Add(StringTable.Lookup(176939)); }
            // Returns true after the commands run, whatever their exit codes; false comes only
            // from an exception.
            return true; } catch (Exception ex) { if (messages != null) { messages.Add($"{StringTable.Lookup(177124)}{ex.Message}"); } return false; } }

        /// <summary>
        /// A missing AppHostConfigPath file counts as nothing to delete and returns true. A nonzero
        /// exit code returns false with no extra message.
        /// </summary>
        public static bool DeleteIISPool(string poolName, List<string> messages = null) { if (messages != null) { messages.Add($"{StringTable.Lookup(177049)}{poolName}"); } try { if (!File.Exists(AppHostConfigPath)) { return true; }

            var deleteResult = RunAppCmd($"{StringTable.Lookup(176858)}{poolName}");
            return deleteResult.Item1 == 0; } catch (Exception ex) { if (messages != null) { messages.Add($"{StringTable.Lookup(177535)}{ex.Message}"); } return false; } }

        /// <summary>
        /// Ensures every ancestor of applicationPath exists as an application; the last segment is
        /// left to the caller. applicationPath must not be null. Command failures are only reported
        /// in messages, and the method returns true.
        /// </summary>
        private static bool EnsureApplicationPath(string siteName, string applicationPath, string physicalRootPath, string appPoolName, List<string> messages) {
            string[] segments = applicationPath.Trim('/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            // "/a" and "" have no ancestors, so nothing is done.
            if (segments.Length <= 1) { return true; }
            string virtualPath = "";
            string physicalPath = physicalRootPath;
            // For "/a/b/c" this runs for "a" and then "a/b", adding each segment to both the
            // virtual path and the physical path under physicalRootPath.
            for (int index = 0; index < (segments.Length - 1); index++) {
                var context = new SitePathContext();
                virtualPath = string.Concat(virtualPath, StringTable.Lookup(177465), segments[index]);
                physicalPath = Path.Combine(physicalPath, segments[index]);
                // The listing runs again on every iteration, so it includes applications added by
                // earlier iterations.
                var listResult = RunAppCmd(StringTable.Lookup(177451));
                context.ExpectedValue = string.Concat(StringTable.Lookup(175684), siteName, virtualPath, StringTable.Lookup(173155));
                if ((listResult.Item1 == 0) && !string.IsNullOrWhiteSpace(listResult.Item2) && listResult.Item2.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Any(context.MatchesValue)) {
                    if (messages != null) {
                        messages.Add(string.Concat(StringTable.Lookup(173664), siteName, virtualPath, StringTable.Lookup(171421)));
                    }
                } else {
                    string appPath = string.Concat(siteName, virtualPath, StringTable.Lookup(177465));
                    var existingResult = RunAppCmd(string.Concat(StringTable.Lookup(168595), appPath, StringTable.Lookup(173155)));
                    // When a conflicting entry is found in the output, it is deleted before the
                    // add. A failed delete is reported, and the add is still attempted.
                    if ((existingResult.Item1 == 0) && !string.IsNullOrWhiteSpace(existingResult.Item2) && existingResult.Item2.IndexOf(string.Concat(StringTable.Lookup(169319), appPath, StringTable.Lookup(173155)), StringComparison.OrdinalIgnoreCase) >= 0) {
                        if (messages != null) {
                            messages.Add(string.Concat(StringTable.Lookup(169312), siteName, virtualPath, StringTable.Lookup(169257)));
                        }

                        var deleteResult = RunAppCmd(string.Concat(StringTable.Lookup(169221), appPath, StringTable.Lookup(173155)));
                        if (deleteResult.Item1 != 0) { if (messages != null) { messages.Add($"{StringTable.Lookup(169418)}{deleteResult.Item3}"); } }
                    }
                    // A directory that cannot be created is reported and processing continues.
                    if (!string.IsNullOrWhiteSpace(physicalPath)) {
                        try {
                            Directory.CreateDirectory(physicalPath);
                            if (messages != null) { messages.Add($"{StringTable.Lookup(166835)}{physicalPath}"); }
                        }
                        catch (Exception ex) { if (messages != null) { messages.Add(string.Concat(StringTable.Lookup(166806), physicalPath, StringTable.Lookup(163999), ex.Message)); } }
                    }
                    // The pool result is ignored; the add below runs even if pool creation failed.
                    if (!string.IsNullOrWhiteSpace(appPoolName)) { CreateIISPool(appPoolName, messages); }
                    // Without a pool name, the 163996 pool is used.
                    string poolName = !string.IsNullOrWhiteSpace(appPoolName) ? appPoolName : StringTable.Lookup(163996);
                    if (messages != null) {
                        messages.Add($"{StringTable.Lookup(165348)}{siteName}{virtualPath}{StringTable.Lookup(165329)}{poolName}{StringTable.Lookup(165336)}");
                    }
                    var addResult = RunAppCmd($"{StringTable.Lookup(165267)}{siteName}{StringTable.Lookup(165286)}{virtualPath}{StringTable.Lookup(164958)}{physicalPath}{StringTable.Lookup(165293)}{poolName}{StringTable.Lookup(173155)}");
                    if (addResult.Item1 != 0) { if (messages != null) { messages.Add($"{StringTable.Lookup(165093)}{addResult.Item3}"); } } else { if (messages != null) { messages.Add(string.Concat(StringTable.Lookup(165051), siteName, virtualPath)); } }
                } }
            return true; }
        #endregion // utils-iis

        #endregion // utils
    }
}
