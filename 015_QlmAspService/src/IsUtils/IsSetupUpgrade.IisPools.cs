/*
 * Provides helpers for a setup or upgrade step that manages IIS through the appcmd tool, plus URL
 * and file utilities. CreateIISPools and ConfigureVirtualDirectoryChain both go through
 * CreateIISPool, which runs appcmd via RunAppCmd and then applies pool settings in
 * VerifyIISPoolSettings. Every appcmd call treats a first tuple item of zero as success and
 * reports problems as text in a caller-supplied message list rather than throwing. The URL helpers
 * split a web service URL at a fixed marker segment to derive a base URL and an IIS site name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IsUtils
{
    public partial class IsSetupUpgrade
    {
        #region Upgrade Code

        /// <summary>
        /// Returns the value of the first property, in enumeration order, whose key matches
        /// ignoring case; null means either no match or a match whose value is null.
        /// </summary>
        private static System.Text.Json.Nodes.JsonNode FindJsonNodeByKey(System.Text.Json.Nodes.JsonObject obj, string key)
        {
            foreach (var kv in obj)
            {
                if (string.Equals(kv.Key, key, StringComparison.OrdinalIgnoreCase))
                    return kv.Value;
            }
            return null;
        }

        private static string NormalizeSearchPaths(string url)
        {
            // Null or empty input is returned unchanged, so no separator is ever appended to an
            // empty list.
            if (string.IsNullOrEmpty(url))
                return url;

            const string marker1 = "FlexNetLicensingService";
            const string marker2 = "flexnetlicensingservice";
            const string sep = ";flexnetlicensingservice";

            // The two markers differ only in case and the search ignores case, so the inner test
            // always passes and a marker-free list gets the separator constant appended. For
            // example, "a;b;" becomes "a;b" plus that constant.
            if (url.IndexOf(marker1, StringComparison.OrdinalIgnoreCase) < 0)
            {
                if (url.IndexOf(marker2, StringComparison.OrdinalIgnoreCase) < 0)
                {
                    url = url.TrimEnd(';') + sep;
                }
                return url;
            }

            // When the marker is present, the list is rebuilt: each entry is trimmed and blank
            // entries are dropped. For example, " a ; ;x" becomes "a;x", with the original order
            // kept.
            var parts = url.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            var seen = new List<string>();

            foreach (var part in parts)
            {
                string uri = part.Trim();
                if (string.IsNullOrEmpty(uri))
                    continue;

                seen.Add(uri);
            }

            string result = string.Join(";", seen);
            if (result.IndexOf(marker2, StringComparison.OrdinalIgnoreCase) < 0)
            {
                result = result.TrimEnd(';') + sep;
            }
            return result;
        }

        public static string ExtractBaseUrlFromWebServiceUrl(string webServiceUrl)
        {
            if (string.IsNullOrEmpty(webServiceUrl))
                return string.Empty;

            try
            {
                Uri baseUri = new Uri(webServiceUrl);
                string[] segments = baseUri.Segments;
                string baseUrl = string.Empty;

                for (int i = 0; i < segments.Length; i++)
                {
                    // Segments from Uri.Segments end in '/', so the slash is trimmed only for the
                    // comparison, while the untrimmed segment is what gets appended.
                    string segment = segments[i].TrimEnd('/');
                    if (string.Equals(segment, "FlexNetLicensingService", StringComparison.OrdinalIgnoreCase))
                        break;
                    baseUrl += segments[i];
                }

                return baseUri.Scheme + Uri.SchemeDelimiter + baseUri.Authority + baseUrl.TrimEnd('/');
            }
            catch
            {
                // A relative or malformed URL makes the Uri constructor throw, and that case
                // returns empty, just as null or empty input does.
                return string.Empty;
            }
        }

        public static string GetIISSiteNameFromUrl(string webServiceUrl)
        {
            if (string.IsNullOrEmpty(webServiceUrl))
                return "Default Web Site";

            try
            {
                var uri = new Uri(webServiceUrl);
                string hostname = uri.Host;

                // Loopback names and any literal IP address cannot name an IIS site, so they map
                // to the default site. Only a real host name is returned, and it is used as the
                // site name.
                if (string.Equals(hostname, "localhost", StringComparison.OrdinalIgnoreCase)
                    || hostname == "0.0.0.0"
                    || System.Net.IPAddress.TryParse(hostname, out _))
                {
                    return "Default Web Site";
                }

                return hostname;
            }
            catch
            {
                return "Default Web Site";
            }
        }

        private static string BackupFileWithTimestamp(string filePath)
        {
            string directory = Path.GetDirectoryName(filePath);
            // Path.GetDirectoryName returns null for a root path, so the resource string is used
            // as the directory instead.
            if (directory == null)
            {
                directory = ResourceStrings.GetMessage(227300);
            }

            string fileName = Path.GetFileNameWithoutExtension(filePath);
            string extension = Path.GetExtension(filePath);
            // The timestamp is local time at one-second resolution. Since File.Copy overwrites,
            // two backups of the same file within the same second share one backup path, and the
            // second copy replaces the first.
            string timestamp = DateTime.Now.ToString("yyyyMMddHHmmss");
            string backupName = fileName + ResourceStrings.GetMessage(227300) + timestamp + extension;
            string backupPath = Path.Combine(directory, backupName);

            File.Copy(filePath, backupPath, true);
            return backupPath;
        }

        public static bool CreateIISPools(string poolNamePrefix, out List<string> messages)
        {
            bool success = true;
            messages = new List<string>();

            // The empty suffix makes the bare prefix itself a pool. With prefix "Qlm", the pools
            // are Qlm, QlmSwaggerPool, QlmFlexNetSwaggerPool and QlmFlexNetPartsPool. With no
            // prefix, the bare suffixes are used as the names.
            string[] poolSuffixes = { "", "SwaggerPool", "FlexNetSwaggerPool", "FlexNetPartsPool" };
            foreach (var suffix in poolSuffixes)
            {
                string poolName = string.IsNullOrEmpty(poolNamePrefix) ? suffix : poolNamePrefix + suffix;
                // A failure does not stop the loop, so every pool is attempted and the result is
                // false if any one failed.
                if (!CreateIISPool(poolName, messages))
                    success = false;
            }

            if (!success)
                messages.Add("Some Application Pools may not have been created successfully.");

            return success;
        }

        public static bool CreateIISPool(string poolName, List<string> messages = null)
        {
            if (messages != null) messages.Add("Creating AppPool: " + poolName);

            try
            {
                // If appcmd is missing, IIS is not usable, and that is reported as a failure
                // rather than an exception.
                if (!File.Exists(AppCmdPath))
                {
                    if (messages != null) messages.Add("Platform not supported: cannot use IIS Application Pools.");
                    return false;
                }

                var checkResult = RunAppCmd(ResourceStrings.GetMessage(198838) + poolName);
                // The pool counts as existing only if the query succeeds and its second tuple item
                // equals the pool name ignoring case. In that case creation is skipped and only
                // the settings step runs.
                if (checkResult.Item1 == 0 && string.Equals(checkResult.Item2, poolName, StringComparison.OrdinalIgnoreCase))
                {
                    if (messages != null) messages.Add($"AppPool {poolName} already exists, attempting to delete and recreate...");
                    return (VerifyIISPoolSettings(poolName, messages));
                }

                var result = RunAppCmd(ResourceStrings.GetMessage(210583) + poolName);
                if (result.Item1 != 0)
                {
                    if (messages != null) messages.Add("Failed to create app pool: " + result.Item3);
                    return false;
                }

                return (VerifyIISPoolSettings(poolName, messages));
            }
            catch (Exception ex)
            {
                if (messages != null) messages.Add("Unexpected pool creation error: " + ex);
                return false;
            }
        }

        /// <summary>
        /// Runs four appcmd set commands against the pool, but only the results of the first two
        /// decide which message is logged. Unless an exception is thrown, it returns true even when
        /// those commands fail, and a manual-setup hint is logged instead.
        /// </summary>
        private static bool VerifyIISPoolSettings(string poolName, List<string> messages)
        {
            try
            {
                string setPrefix = ResourceStrings.GetMessage(209007);

                var r1 = RunAppCmd(setPrefix + poolName + ResourceStrings.GetMessage(209863));
                var r2 = RunAppCmd(setPrefix + poolName + ResourceStrings.GetMessage(212539));
                RunAppCmd(setPrefix + poolName + ResourceStrings.GetMessage(212577));
                RunAppCmd(setPrefix + poolName + ResourceStrings.GetMessage(212623));

                if (r1.Item1 == 0 && r2.Item1 == 0)
                {
                    if (messages != null) messages.Add(ResourceStrings.GetMessage(212659) + poolName + ResourceStrings.GetMessage(212682));
                    return true;
                }

                if (messages != null) messages.Add("If you are not running the server as a privileged user or Administrator, you will need to manually set up the application pool for Parts services, please follow <detailed instruction reference>.");
                return true;
            }
            catch (Exception ex)
            {
                if (messages != null) messages.Add("Configuration error: " + ex);
                return false;
            }
        }

        public static bool DeleteIISPool(string poolName, List<string> messages = null)
        {
            if (messages != null) messages.Add("Deleting AppPool: " + poolName);

            try
            {
                // With no appcmd, there is nothing to delete, so the call counts as success.
                if (!File.Exists(AppCmdPath))
                    return true;

                var result = RunAppCmd(ResourceStrings.GetMessage(204913) + poolName);
                return (result.Item1 == 0);
            }
            catch (Exception ex)
            {
                if (messages != null) messages.Add("Pool deletion error: " + ex);
                return false;
            }
        }

        /// <summary>
        /// Ensures that each intermediate segment of a virtual path exists as an IIS application,
        /// creating a physical folder and an app for any that are missing. The last segment is not
        /// handled here. It returns true on every path, and failures surface only in messages.
        /// </summary>
        private static bool ConfigureVirtualDirectoryChain(string siteName, string virtualPath, string physicalBasePath, string poolName, List<string> messages)
        {
            string[] parts = virtualPath.Trim('/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            // A path with one segment or none has no intermediate levels. For example, "/a/b/c"
            // gives parts a, b and c, and the loop handles "a" and then "a" plus "b".
            if (parts.Length <= 1)
                return true;

            string accumulated = "";
            string physicalPath = physicalBasePath;

            for (int i = 0; i < parts.Length - 1; i++)
            {
                var entry = new PathEntry();

                // The virtual path and the physical folder grow one segment per pass, so they stay
                // in step with each other.
                accumulated = accumulated + ResourceStrings.GetMessage(205366) + parts[i];
                physicalPath = Path.Combine(physicalPath, parts[i]);
                // The full application list is queried again on each pass, so an application
                // created earlier in the loop is seen by later passes.
                var listResult = RunAppCmd(ResourceStrings.GetMessage(205008));
                entry.ExpectedName = ResourceStrings.GetMessage(205384) + siteName + accumulated + ResourceStrings.GetMessage(205390);

                // An existing application is found by testing each non-empty output line against
                // the expected name with the PathEntry match.
                bool exists = listResult.Item1 == 0
                    && !string.IsNullOrWhiteSpace(listResult.Item2)
                    && listResult.Item2.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Any(entry.MatchesIgnoreCase);

                if (exists)
                {
                    if (messages != null)
                        messages.Add(ResourceStrings.GetMessage(205376) + siteName + accumulated + ResourceStrings.GetMessage(251273));
                }
                else
                {
                    string appPath = siteName + accumulated + ResourceStrings.GetMessage(205366);
                    var existingResult = RunAppCmd(ResourceStrings.GetMessage(251347) + appPath + ResourceStrings.GetMessage(205390));

                    bool alreadyPresent = existingResult.Item1 == 0
                        && !string.IsNullOrWhiteSpace(existingResult.Item2)
                        && existingResult.Item2.IndexOf(ResourceStrings.GetMessage(248955) + appPath + ResourceStrings.GetMessage(205390), StringComparison.OrdinalIgnoreCase) >= 0;

                    // An entry found by the second, more targeted query, but not by the list
                    // match, is removed before being added again. A failed removal is logged, but
                    // processing continues.
                    if (alreadyPresent)
                    {
                        if (messages != null)
                            messages.Add(ResourceStrings.GetMessage(248974) + siteName + accumulated + ResourceStrings.GetMessage(237043));

                        var cleanupResult = RunAppCmd(ResourceStrings.GetMessage(237063) + appPath + ResourceStrings.GetMessage(205390));
                        if (cleanupResult.Item1 != 0)
                        {
                            if (messages != null)
                                messages.Add(ResourceStrings.GetMessage(237095) + cleanupResult.Item3);
                        }
                    }

                    if (!Directory.Exists(physicalPath))
                    {
                        try
                        {
                            // A folder that cannot be created is only logged, and the appcmd add
                            // is still attempted with that path.
                            Directory.CreateDirectory(physicalPath);
                            if (messages != null)
                                messages.Add(ResourceStrings.GetMessage(237137) + physicalPath);
                        }
                        catch (Exception ex)
                        {
                            if (messages != null)
                                messages.Add(ResourceStrings.GetMessage(237185) + physicalPath + ResourceStrings.GetMessage(237247) + ex);
                        }
                    }

                    // The pool is created or verified first so the new application can be bound to
                    // it. With no pool name, a resource-string default pool is used.
                    if (!string.IsNullOrEmpty(poolName))
                        CreateIISPool(poolName, messages);

                    string appPool = string.IsNullOrEmpty(poolName) ? ResourceStrings.GetMessage(237234) : poolName;

                    if (messages != null)
                        messages.Add($"{ResourceStrings.GetMessage(237249)}{siteName}{accumulated}{ResourceStrings.GetMessage(237295)}{appPool}{ResourceStrings.GetMessage(237304)}");

                    var addResult = RunAppCmd($"{ResourceStrings.GetMessage(237327)}{siteName}{ResourceStrings.GetMessage(230383)}{accumulated}{ResourceStrings.GetMessage(237349)}{physicalPath}{ResourceStrings.GetMessage(237306)}{appPool}{ResourceStrings.GetMessage(205390)}");
                    if (addResult.Item1 != 0)
                    {
                        if (messages != null)
                            messages.Add(ResourceStrings.GetMessage(232456) + addResult.Item3);
                    }
                    else
                    {
                        if (messages != null)
                            messages.Add(ResourceStrings.GetMessage(232487) + siteName + accumulated);
                    }
                }
            }
            return true;
        }
        #endregion
    }
}
