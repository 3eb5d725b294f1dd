/*
 * Helpers for an installer that set up IIS application pools and virtual directories by running
 * appcmd.exe and reading its exit code and output, plus string helpers for service URLs, semicolon
 * lists and JSON lookups. Pool methods first check that the file at AppPoolsRootPath exists, then
 * list, add or delete a pool, and hand a created or found pool to
 * IISAdmin.Config.SetSitepoolProperties. EnsureVirtualDirectories walks a virtual path parent by
 * parent, calling CreateIISPool for the named pool before each add. Most methods take an optional
 * messages list and append progress and error text to it, so callers can share one list across
 * several calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security;
using System.Net;

namespace IsUtils
{
    public partial class IsSetupUpgrade
    {
        /// <summary>
        /// Scans every property in enumeration order and returns the value of the first key that
        /// matches ignoring case, or null when none does. A matching property whose value is JSON
        /// null also gives null, so the two cases look the same to the caller.
        /// </summary>
        private static System.Text.Json.Nodes.JsonNode? FindJsonProperty(System.Text.Json.Nodes.JsonObject json, string propertyName)
        {
            foreach (var kvp in json)
            {

                if (string.Equals(kvp.Key, propertyName, StringComparison.OrdinalIgnoreCase))
                {
                    return kvp.Value;
                }
            }
            return null;
        }

        private static string NormalizeSemicolonList(string list)
        {
            if (string.IsNullOrEmpty(list))
            {
                return list;
            }

            // Without any "cn=" entry, the list is not split or trimmed; the resource suffix is
            // added only when "ou=" is also missing, after trailing semicolons are stripped so no
            // empty entry is left before it.
            if (list.IndexOf("cn=", StringComparison.OrdinalIgnoreCase) < 0)
            {
                if (list.IndexOf("ou=", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    list = string.Concat(list.TrimEnd(';'), ResourceStrings.kol(37195));
                }
                return list;
            }

            // With "cn=" entries, each entry is trimmed and blanks are dropped. For example, "
            // cn=a ; ;cn=b;" becomes "cn=a;cn=b", and then the suffix is appended because no "ou="
            // is present.
            string[] entries = list.Split([';'], StringSplitOptions.RemoveEmptyEntries);
            List<string> items = new List<string>();
            for (int index = 0; index < entries.Length; index++)
            {
                string item = entries[index].Trim();
                if (!string.IsNullOrEmpty(item))
                {
                    items.Add(item);
                }
            }
            string result = String.Join(";", items);

            if (result.IndexOf("ou=", StringComparison.OrdinalIgnoreCase) < 0)
            {
                result = string.Concat(result.TrimEnd(';'), ResourceStrings.kol(37195));
            }
            return result;
        }

        /// <summary>
        /// Keeps scheme, authority and path up to, but not including, the first segment that has a
        /// file extension and no trailing slash. For a path /a/b/svc.asmx the segments are "/",
        /// "a/", "b/", "svc.asmx", giving the scheme and authority plus "/a/b". A path with no such
        /// segment is kept whole, minus any trailing slash. Relative or malformed input makes the
        /// Uri constructor throw, which is turned into an empty string.
        /// </summary>
        public static string ExtractBaseUrlFromWebServiceUrl(string webServiceUrl)
        {
            if (string.IsNullOrEmpty(webServiceUrl))
            {
                return string.Empty;
            }

            string uriSource;
            try
            {
                Uri uriSource2 = new(webServiceUrl);
                string[] urlSegments = uriSource2.Segments;
                string fullPath = "";
                for (int i = 0; i < urlSegments.Length; i++)
                {
                    if (!urlSegments[i].EndsWith("/", StringComparison.Ordinal) && Path.HasExtension(urlSegments[i]))
                    {
                        break;
                    }
                    fullPath = fullPath + urlSegments[i];
                }
                uriSource = uriSource2.Scheme + Uri.SchemeDelimiter + uriSource2.Authority + fullPath.TrimEnd('/');
            }
            catch
            {
                uriSource = string.Empty;
            }
            return uriSource;
        }

        /// <summary>
        /// A host name is returned as the site name. Loopback hosts, any host that parses as an IP
        /// address, an empty input or an unparsable URL all fall back to "Default Web Site".
        /// </summary>
        public static string GetIISSiteNameFromUrl(string webServiceUrl)
        {
            if (string.IsNullOrEmpty(webServiceUrl))
            {
                return "Default Web Site";
            }

            try
            {
                string host = new Uri(webServiceUrl).Host;
                if (!host.Equals(@"127.0.0.1", StringComparison.OrdinalIgnoreCase)
                    && !host.Equals("[::1]")
                    && !IPAddress.TryParse(host, out _))
                {
                    return host;
                }
                return "Default Web Site";
            }
            catch
            {
                return "Default Web Site";
            }
        }

        /// <summary>
        /// The copy sits next to the source file, named file name + fixed marker + local timestamp
        /// to the second + original extension. A second backup within the same second overwrites
        /// the first, because File.Copy is called with overwrite set to true. The backup path is
        /// returned so callers can report or restore it.
        /// </summary>
        private static string BackupConfigFile(string configFilePath)
        {
            string directory = Path.GetDirectoryName(configFilePath);
            if (directory == null)
            {
                // GetDirectoryName returns null for a root path or a null input; this keeps
                // Path.Combine from getting a null directory.
                directory = "OCCApacheFarmService";
            }
            string fileName = Path.GetFileNameWithoutExtension(configFilePath);
            string extension = Path.GetExtension(configFilePath);
            string timeStamp = DateTime.Now.ToString("yyyyMMddHHmmss");
            string backupFileName = string.Concat(fileName, "OCCApacheFarmService", timeStamp, extension);
            string backupPath = Path.Combine(directory, backupFileName);
            File.Copy(configFilePath, backupPath, true);
            return backupPath;
        }

        public static bool CreateIISPools(string poolNamePrefix, out List<string> messages)
        {
            bool result = true;
            messages = new List<string>();
            string[] poolNames = { "MIProductionPool", "MIProductionPool64", "MIProductionPool_x64", "MIProductionPool_x86" };

            // The loop has no early exit, so all four names are tried even after one fails, and
            // each failure leaves its own entries in the shared messages list. A null or empty
            // prefix leaves the fixed names as they are.
            for (int i = 0; i < poolNames.Length; i++)
            {
                if (!CreateIISPool((string.IsNullOrEmpty(poolNamePrefix) ? "" : poolNamePrefix) + poolNames[i], messages))
                {
                    result = false;
                }
            }
            if (!result)
            {
                messages.Add("WTS Deployment Pools Configuration Failed.");
            }
            return result;
        }

        public static bool CreateIISPool(string poolName, List<string> messages = null)
        {
            if (messages != null)
            {
                XmlUtils.AddToMessages(messages, "Create WTS Pool => " + poolName);
            }

            try
            {
                // A missing pool configuration file is taken to mean IIS is not usable, so no
                // appcmd call is made and false is returned.
                if (!File.Exists(AppPoolsRootPath))
                {
                    if (messages != null)
                    {
                        XmlUtils.AddToMessages(messages, "Not Creating IIS Worker Pool, As IIS Admin is not running properly.");
                    }
                    return false;
                }

                (int exitCode, string stdOut, string stdError) = IsUtility.Process.StartProcessExe("appcmd.exe list apppool " + QuoteCommandArgument(poolName));
                // A zero exit code with the name in the output means the pool already exists; it
                // is not added again, and only its properties are reapplied.
                if (exitCode == 0 && stdOut.Contains(poolName))
                {
                    if (messages != null)
                    {
                        XmlUtils.AddToMessages(messages, string.Concat(ResourceStrings.kol(93232), poolName, ResourceStrings.kol(93241)));
                    }
                    return IISAdmin.Config.SetSitepoolProperties(poolName, messages);
                }

                (exitCode, stdOut, stdError) = IsUtility.Process.StartProcessExe(@"appcmd.exe add apppool /name:" + QuoteCommandArgument(poolName));
                if (exitCode != 0)
                {
                    if (messages != null)
                    {
                        XmlUtils.AddToMessages(messages, "Error, creating pool: " + stdError);
                    }
                    return false;
                }

                // After a successful add, the result depends on applying the pool properties, so a
                // pool that is created but cannot be configured still reports false.
                return IISAdmin.Config.SetSitepoolProperties(poolName, messages);
            }
            catch (Exception ex)
            {
                if (messages != null)
                {
                    XmlUtils.AddToMessages(messages, "Error, creating pool: " + ex.Message);
                }
                return false;
            }
        }

        public static bool DeleteIISPool(string poolName, List<string> messages = null)
        {
            if (messages != null)
            {
                XmlUtils.AddToMessages(messages, "Delete WTS Pool => " + poolName);
            }

            try
            {
                // Without the pool configuration file there is nothing to delete, so this counts
                // as success.
                if (!File.Exists(AppPoolsRootPath))
                {
                    return true;
                }

                (int exitCode, string _, string _) = IsUtility.Process.StartProcessExe(@"appcmd.exe delete apppool " + QuoteCommandArgument(poolName));
                // A nonzero appcmd exit code gives false without adding anything to messages; only
                // exceptions are logged.
                return exitCode == 0;
            }
            catch (Exception ex)
            {
                if (messages != null)
                {
                    XmlUtils.AddToMessages(messages, "Error, deleting pool: " + ex.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Removes every double quote, then wraps the value in quotes, so a name with spaces stays
        /// one appcmd argument. A null value becomes an empty quoted pair, and ab"c becomes "abc".
        /// </summary>
        private static string QuoteCommandArgument(string value)
        {
            return "\"" + (value ?? string.Empty).Replace("\"", string.Empty) + "\"";
        }

        private static bool ValidateIISPool(string poolName, List<string> messages)
        {
            try
            {
                // Four commands are built from the same prefix, pool name and different suffixes.
                // Only the exit codes of the first two decide the result; the third and fourth
                // always run and their results are ignored.
                var (firstExitCode, _, _) = IsUtility.Process.StartProcessExe(string.Concat(ResourceStrings.kol(94041), poolName, ResourceStrings.kol(93955)));
                var (secondExitCode, _, _) = IsUtility.Process.StartProcessExe(string.Concat(ResourceStrings.kol(94041), poolName, ResourceStrings.kol(93900)));
                IsUtility.Process.StartProcessExe(string.Concat(ResourceStrings.kol(94041), poolName, ResourceStrings.kol(93935)));
                IsUtility.Process.StartProcessExe(string.Concat(ResourceStrings.kol(94041), poolName, ResourceStrings.kol(93837)));

                if (firstExitCode == 0 && secondExitCode == 0)
                {
                    if (messages != null)
                    {
                        XmlUtils.AddToMessages(messages, string.Concat(ResourceStrings.kol(93761), poolName, ResourceStrings.kol(93766)));
                    }
                    return true;
                }

                if (messages != null)
                {
                    XmlUtils.AddToMessages(messages, ResourceStrings.kol(93795));
                }
                return false;
            }
            catch (Exception ex)
            {
                if (messages != null)
                {
                    XmlUtils.AddToMessages(messages, "Error recycling pools: " + ex.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// virtualPath must not be null. Only the parent segments are handled; the last segment is
        /// left to the caller. An empty or single-segment path returns true with no work done.
        /// Every step logs and goes on instead of failing, so this method always returns true once
        /// it gets past the split.
        /// </summary>
        private static bool EnsureVirtualDirectories(string siteName, string virtualPath, string physicalRoot, string poolName, List<string> messages)
        {
            string[] segments = virtualPath.Trim('/').Split(['/'], StringSplitOptions.RemoveEmptyEntries);
            if (segments.Length <= 1)
            {
                return true;
            }

            string currentPath = "";
            string physicalPath = physicalRoot;
            // For a path "/a/b/c", the loop handles "a" and then "a" plus "b". currentPath and
            // physicalPath both grow by one segment per pass, so each entry maps to the matching
            // folder under physicalRoot.
            for (int index = 0; index < segments.Length - 1; index++)
            {
                StringMatcher matcher = new StringMatcher();
                currentPath = string.Concat(currentPath, ResourceStrings.kol(92501), segments[index]);
                physicalPath = Path.Combine(physicalPath, segments[index]);
                (int listExitCode, string listOutput, string _) = IsUtility.Process.StartProcessExe(ResourceStrings.kol(90604));
                matcher.ExpectedText = string.Concat(ResourceStrings.kol(91471), siteName, currentPath, ResourceStrings.kol(91515));

                bool exists = listExitCode == 0
                    && !string.IsNullOrWhiteSpace(listOutput)
                    && listOutput.Split(['\r', '\n'], StringSplitOptions.RemoveEmptyEntries).Any(matcher.Matches);

                if (exists)
                {
                    if (messages != null)
                    {
                        XmlUtils.AddToMessages(messages, string.Concat(ResourceStrings.kol(90615), siteName, currentPath, ResourceStrings.kol(90510)));
                    }
                    continue;
                }

                // An application at this path blocks adding a virtual directory there, so it is
                // deleted first. A failed delete is logged, and the add below is still attempted.
                string appPath = string.Concat(siteName, currentPath, ResourceStrings.kol(92501));
                (int appExitCode, string appOutput, string _) = IsUtility.Process.StartProcessExe(string.Concat(ResourceStrings.kol(90528), appPath, ResourceStrings.kol(91515)));
                bool appExists = appExitCode == 0
                    && !string.IsNullOrWhiteSpace(appOutput)
                    && appOutput.IndexOf(string.Concat(ResourceStrings.kol(90540), appPath, ResourceStrings.kol(91515)), StringComparison.OrdinalIgnoreCase) >= 0;

                if (appExists)
                {
                    if (messages != null)
                    {
                        XmlUtils.AddToMessages(messages, string.Concat(ResourceStrings.kol(90443), siteName, currentPath, ResourceStrings.kol(90369)));
                    }
                    (int deleteExitCode, string _, string deleteError) = IsUtility.Process.StartProcessExe(string.Concat(ResourceStrings.kol(90411), appPath, ResourceStrings.kol(91515)));
                    if (deleteExitCode != 0 && messages != null)
                    {
                        XmlUtils.AddToMessages(messages, ResourceStrings.kol(90319) + deleteError);
                    }
                }

                // A folder that cannot be created is only logged; the add below still runs and may
                // then fail and log its own error.
                if (!Directory.Exists(physicalPath))
                {
                    try
                    {
                        Directory.CreateDirectory(physicalPath);
                        if (messages != null)
                        {
                            XmlUtils.AddToMessages(messages, ResourceStrings.kol(90361) + physicalPath);
                        }
                    }
                    catch (Exception ex)
                    {
                        if (messages != null)
                        {
                            XmlUtils.AddToMessages(messages, string.Concat(ResourceStrings.kol(90260), physicalPath, ResourceStrings.kol(90178), ex.Message));
                        }
                    }
                }

                // The pool is created or reconfigured on every pass that adds an entry, not just
                // once. With no pool name, a fixed resource value is used as the pool in the add
                // command.
                if (!string.IsNullOrEmpty(poolName))
                {
                    CreateIISPool(poolName, messages);
                }

                string effectivePool = string.IsNullOrEmpty(poolName) ? ResourceStrings.kol(90183) : poolName;
                if (messages != null)
                {
                    XmlUtils.AddToMessages(messages, $"{ResourceStrings.kol(90203)}{siteName}{currentPath}{ResourceStrings.kol(90233)}{effectivePool}{ResourceStrings.kol(90112)}");
                }

                (int addExitCode, string _, string addError) = IsUtility.Process.StartProcessExe($"{ResourceStrings.kol(90133)}{siteName}{ResourceStrings.kol(90175)}{currentPath}{ResourceStrings.kol(90114)}{physicalPath}{ResourceStrings.kol(90152)}{effectivePool}{ResourceStrings.kol(91515)}");
                if (addExitCode != 0)
                {
                    if (messages != null)
                    {
                        XmlUtils.AddToMessages(messages, ResourceStrings.kol(91078) + addError);
                    }
                }
                else
                {
                    if (messages != null)
                    {
                        XmlUtils.AddToMessages(messages, string.Concat(ResourceStrings.kol(91127), siteName, currentPath));
                    }
                }
            }
            return true;
        }
    }
}
