/*
 * Registers, updates, looks up and deletes IIS applications by launching the system's appcmd.exe
 * with built argument strings and parsing its text output; it also includes a small JSON key
 * lookup helper. Each IIS method first checks that appcmd.exe exists, puts a leading slash on the
 * application path, and joins the site name and path into the "Site/path" identifier appcmd uses.
 * All calls to the tool go through RunProcess, which returns the exit code, standard output and
 * standard error. Every value placed inside quotes in an argument string first passes through
 * StripQuotes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json.Nodes;

namespace IsUtils
{
    public partial class IsSetupUpgrade
    {
        /// <summary>
        /// Full path to appcmd.exe under the system folder. It serves both as the test for whether
        /// IIS is present and as the program RunProcess starts.
        /// </summary>
        private static readonly string AppPoolsRootPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), @"inetsrv\appcmd.exe");

        #region IIS
        /// <summary>
        /// Returns true when an existing application was updated or a new one was added. Returns
        /// false when appcmd.exe is missing, when "add app" fails, or when an exception occurs. On
        /// the update path, a failure to set the pool or the physical path is only logged and the
        /// result is still true.
        /// </summary>
        public static bool CreateIISApplication(string siteName, string applicationPath, string physicalPath, string poolName, List<string>? messages = null, bool forceRecreate = false, string? parentPoolName = null)
        {
            if (messages != null)
            {
                messages.Add($"CreateIISApplication: Site={siteName}{applicationPath}, Physical={physicalPath}, Pool={poolName}");
            }

            try
            {
                if (!File.Exists(AppPoolsRootPath))
                {
                    if (messages != null)
                        messages.Add("CreateIISApplication: IIS is only available on Windows");
                    return false;
                }

                // Normalize the application path
                if (!applicationPath.StartsWith("/"))
                    applicationPath = "/" + applicationPath;

                // Starts the parent directory one level above the physical path; if there is no
                // parent, it stays as the physical path itself.
                var parentPath = Path.GetDirectoryName(physicalPath) ?? physicalPath;

                // For a nested path such as "/a/b" with physicalPath C:\sites\a\b\c, there are 2
                // segments, so the loop climbs 1 more level from C:\sites\a\b to C:\sites\a before
                // the nested step is called.
                var pathSegments = applicationPath.Split('/', StringSplitOptions.RemoveEmptyEntries);
                if (pathSegments.Length > 1)
                {
                    for (int i = 0; i < pathSegments.Length - 1; i++)
                    {
                        parentPath = Path.GetDirectoryName(parentPath) ?? parentPath;
                    }
                    CreateNestedIISApplication(siteName, applicationPath, parentPath, parentPoolName, messages);
                }


                var fullAppPath = siteName + applicationPath;

                var appOutput = RunProcess("list apps");
                if (messages != null)
                    messages.Add("Check App: " + $"appcmd list apps \"{fullAppPath}\"");
                var exists = false;

                // Existence means a nonzero-length, successful listing with a line that starts,
                // ignoring case, with the quoted identifier, e.g. "Site1/app" including the
                // quotes. A failed or empty listing leaves exists false, so the code goes on to
                // add the app.
                if (appOutput.Item1 == 0 && !string.IsNullOrWhiteSpace(appOutput.Item2))
                {
                    var expectedAppName = $"\"{fullAppPath}\"";
                    var lines = appOutput.Item2.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var line in lines)
                    {
                        if (line.StartsWith(expectedAppName, StringComparison.OrdinalIgnoreCase))
                        {
                            if (messages != null)
                                messages.Add($"Found existing application: {line}");
                            exists = true;
                            break;
                        }
                    }
                }

                // With forceRecreate, a successful "list config" on the app clears exists, so
                // control falls through to the add branch below. If that call fails, only its
                // error text is logged and the existing app is updated as usual.
                if (exists && forceRecreate)
                {
                    if (messages != null)
                        messages.Add($"CreateIISApplication: Application '{fullAppPath}' already exists and will be not overwriten");

                    // Get existing app configuration
                    var configOutput = RunProcess($"list config \"{StripQuotes(fullAppPath)}\"");

                    if (configOutput.Item1 == 0)
                    {
                        if (messages != null)
                            messages.Add($"Will not Delete existing application: {fullAppPath}");
                        exists = false;
                    }
                    else
                    {
                        if (messages != null)
                            messages.Add("Info: " + configOutput.Item3);
                    }
                }

                if (exists)
                {
                    if (messages != null)
                        messages.Add($"CreateIISApplication: Application '{fullAppPath}' already exists, setting application pool");
                    var poolResult = RunProcess($"set app \"{StripQuotes(fullAppPath)}\" /applicationPool:\"{StripQuotes(poolName)}\"");

                    if (poolResult.Item1 != 0)
                    {
                        if (messages != null)
                            messages.Add($"Failed to set pool: {poolResult.Item3}");
                    }

                    // The physical path is reset only when a non-empty directory exists on disk.
                    // The application's root virtual directory is addressed as the identifier plus
                    // a trailing "/".
                    if (!string.IsNullOrEmpty(physicalPath) && Directory.Exists(physicalPath))
                    {
                        var setResult = RunProcess($"set vdir \"{StripQuotes(fullAppPath)}/\" /physicalPath:\"{StripQuotes(physicalPath)}\"");
                        if (setResult.Item1 != 0)
                        {
                            if (messages != null)
                                messages.Add($"Failed to set physical path: {setResult.Item3}");
                        }
                    }

                    if (messages != null)
                        messages.Add($"CreateIISApplication: Application '{fullAppPath}' successfully updated");

                    return true;
                }

                if (messages != null)
                    messages.Add($"CreateIISApplication: Application '{fullAppPath}' will be created");

                // A missing physical directory is only reported; "add app" is still attempted with
                // that path.
                if (!string.IsNullOrEmpty(physicalPath) && !Directory.Exists(physicalPath))
                {
                    if (messages != null)
                        messages.Add($"Physical path does not exist: {physicalPath}");
                }

                var addResult = RunProcess($"add app /site.name:\"{StripQuotes(siteName)}\" /path:\"{StripQuotes(applicationPath)}\" /physicalPath:\"{StripQuotes(physicalPath)}\" /applicationPool:\"{StripQuotes(poolName)}\"");

                if (addResult.Item1 != 0)
                {
                    if (messages != null)
                        messages.Add($"Failed to add app: {addResult.Item3}");

                    return false;
                }

                if (messages != null)
                    messages.Add($"CreateIISApplication: Application '{fullAppPath}' successfully created");

                return true;
            }
            catch (Exception ex)
            {
                if (messages != null)
                    messages.Add($"Error creating IIS application: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Returns the pool name, or null with errorMessage set when appcmd.exe is missing, the
        /// listing fails or is empty, no matching line carries a pool, or an exception occurs.
        /// errorMessage is empty only on success.
        /// </summary>
        public static string? GetIISApplicationPool(string siteName, string applicationPath, out string errorMessage)
        {
            errorMessage = string.Empty;

            try
            {
                if (!File.Exists(AppPoolsRootPath))
                {
                    errorMessage = "Invalid Request: IIS is only available on Windows";
                    return null;
                }

                // Normalize the application path
                if (!applicationPath.StartsWith("/"))
                    applicationPath = "/" + applicationPath;

                var fullAppPath = siteName + applicationPath;
                var configOutput = RunProcess("list config /section:site");
                // An empty but successful listing is treated like a failure and reports standard
                // error.
                if (configOutput.Item1 == 0 && (!string.IsNullOrWhiteSpace(configOutput.Item2)))
                {
                    var lines = configOutput.Item2.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    var expectedAppPoolName = $"\"{fullAppPath}\"";

                    var i = 0;
                    while (i < lines.Length)
                    {
                        var line = lines[i];
                        // Only lines that begin with the quoted identifier are inspected. From a
                        // line such as "Site1/app" ... applicationPool:"Pool1" the text between
                        // the quote after the marker and the next quote is returned: Pool1. A
                        // matching line without the marker, or with an empty value, is skipped and
                        // the scan continues.
                        if (line.StartsWith(expectedAppPoolName, StringComparison.OrdinalIgnoreCase))
                        {
                            var appPoolIndex = line.IndexOf($"applicationPool:\"", StringComparison.OrdinalIgnoreCase);
                            if (appPoolIndex >= 0)
                            {
                                appPoolIndex += $"applicationPool:\"".Length;
                                var endIndex = line.IndexOf('\"', appPoolIndex);
                                if (endIndex > appPoolIndex)
                                {
                                    errorMessage = string.Empty;
                                    return line.Substring(appPoolIndex, endIndex - appPoolIndex);
                                }
                            }
                        }
                        i++;
                    }
                }
                else
                {
                    errorMessage = $"Failed to list IIS applications: {configOutput.Item3}";
                    return null;
                }
                errorMessage = $"Application '{fullAppPath}' not found";
                return null;
            }
            catch (Exception ex)
            {
                errorMessage = $"Error getting IIS application pool: {ex.Message}";
                return null;
            }
        }

        /// <summary>
        /// Returns true when appcmd.exe is absent, which treats the case as having nothing to
        /// delete. Otherwise the result is whether "delete app" exited with code 0. A nonzero exit
        /// is not added to messages; only exceptions are.
        /// </summary>
        public static bool DeleteIISApplication(string siteName, string applicationPath, List<string>? messages = null)
        {
            if (messages != null)
                messages.Add($"DeleteIISApplication: Site={siteName}, Path={applicationPath}");

            try
            {
                if (!File.Exists(AppPoolsRootPath))
                {
                    return true;
                }

                // Normalize the application path
                if (!applicationPath.StartsWith("/"))
                    applicationPath = "/" + applicationPath;

                var deleteOutput = RunProcess($"delete app \"{StripQuotes(siteName + applicationPath)}\"");
                return deleteOutput.Item1 == 0;
            }
            catch (Exception ex)
            {
                if (messages != null)
                    messages.Add($"Error deleting IIS application: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Removes every double quote so a value can sit safely inside the quotes of an argument
        /// string; e.g. my"pool becomes mypool. Null becomes an empty string.
        /// </summary>
        private static string StripQuotes(string? value)
        {
            return value?.Replace("\"", string.Empty) ?? string.Empty;
        }

        /// <summary>
        /// Runs appcmd.exe hidden with the given arguments and both streams redirected. A failed
        /// Process.Start surfaces as an exception to the caller's catch. A null process yields (-1,
        /// "", "Failed to start process").
        /// </summary>
        private static (int code, string output, string error) RunProcess(string arguments)
        {
            var error = default(string);
            var result = default((int, string, string));

            var startInfo = new ProcessStartInfo();
            startInfo.FileName = AppPoolsRootPath;
            startInfo.Arguments = arguments;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;

            var process = Process.Start(startInfo);

            try
            {
                if (process == null)
                {
                    result = (-1, string.Empty, "Failed to start process");
                    return result;
                }

                // Both streams are read to the end before waiting, so ExitCode is read only after
                // the tool has finished.
                var output = process.StandardOutput.ReadToEnd();
                error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                result = (process.ExitCode, output, error);
            }
            finally
            {
                // The process is disposed on every path, including the early return for a null
                // process.
                if (process != null)
                {
                    process.Dispose();
                }
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Looks up a string value by key: first by exact key, then by a case-insensitive scan that
        /// returns the first key matching in enumeration order. Returns null for a null object, a
        /// missing key or a JSON null value. GetValue&lt;string&gt; throws when the node does not
        /// hold a string.
        /// </summary>
        internal static string? GetJsonStringValue(JsonObject? json, string key)
        {
            if (json == null)
                return null;

            if (json.TryGetPropertyValue(key, out var node))
            {
                // An exact key whose value is JSON null returns null here without trying the
                // case-insensitive scan.
                if (node == null)
                    return null;
                return node.GetValue<string>();
            }

            foreach (var pair in json)
            {
                if (string.Equals(pair.Key, key, StringComparison.OrdinalIgnoreCase))
                {
                    return pair.Value == null ? null : pair.Value.GetValue<string>();
                }
            }

            return null;
        }
    }
}
