/*
 * Manages IIS applications by running appcmd.exe from the system folder's inetsrv directory, and
 * also provides a JSON key lookup helper. CreateIISApplication, GetIISApplicationPool and
 * DeleteIISApplication each put a leading "/" on the application path, join it to the site name,
 * and call appcmd through RunAppCmd, which returns the exit code, standard output and standard
 * error. Create and Get find an existing application by scanning "list app" output for a line
 * containing APP "site/path". Values are passed through StripQuotes, and physical paths also
 * through DoubleTrailingBackslashes, so that each value stays inside its quoted argument. The
 * public methods catch exceptions and report problems through a messages list or an out string.
 */
using System.Diagnostics;
using System.Text.Json.Nodes;
using System.Collections.Generic;
using System;
using System.IO;

namespace IsUtils
{
    public partial class IsSetupUpgrade
    {
        /// <summary>
        /// Computed once when the type is initialised; every public method checks File.Exists on it
        /// before running appcmd.
        /// </summary>
        private static readonly string AppCmdPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "inetsrv", "appcmd.exe");

        /// <summary>
        /// Returns true if the application already existed or was created, even when updating its
        /// pool or path fails, since those failures are only logged. Returns false if appcmd is
        /// missing, if "add app" fails, or if an exception is thrown. parentPoolName is used only
        /// for nested paths, where it is passed on to EnsureVirtualDirectories.
        /// </summary>
        public static bool CreateIISApplication(string siteName, string applicationPath, string physicalPath, string poolName, List<string> messages = null, bool forceRecreate = false, string parentPoolName = null)
        {
            if (messages != null)
                messages.Add($"CreateIISApplication called: \"{siteName}{applicationPath}\", path=\"{physicalPath}\", pool=\"{poolName}\"");

            try
            {
                if (!System.IO.File.Exists(AppCmdPath))
                {
                    if (messages != null)
                        messages.Add("appcmd.exe not found");
                    return false;
                }

                // A null applicationPath throws here, inside the try block, so the method returns
                // false and adds the exception message.
                if (!applicationPath.StartsWith("/"))
                    applicationPath = "/" + applicationPath;

                // Ensure not-null loop variable
                string current = string.IsNullOrEmpty(physicalPath) ? physicalPath : System.IO.Path.GetDirectoryName(physicalPath.TrimEnd('\\', '/'));
                // GetDirectoryName returns null for a root such as "C:\", so current falls back to
                // the path itself. Example: "D:\www\shop\api\v1\" is trimmed to
                // "D:\www\shop\api\v1", which gives current "D:\www\shop\api".
                if (current == null)
                    current = physicalPath;

                // Example: "/shop/api/v1" gives three segments, so the loop climbs two levels and
                // "D:\www\shop\api" becomes "D:\www", which is passed to EnsureVirtualDirectories.
                var segments = applicationPath.TrimStart('/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                if (segments.Length > 1)
                {
                    for (int i = 0; i < segments.Length - 1; i++)
                    {
                        // At a drive root the parent stays the same, so current never becomes null
                        // partway through the climb.
                        string parent = string.IsNullOrEmpty(current) ? null : System.IO.Path.GetDirectoryName(current);
                        if (parent == null)
                            parent = current;
                        current = parent;
                    }
                    EnsureVirtualDirectories(siteName, applicationPath, current, parentPoolName, messages);
                }

                string fullAppPath = siteName + applicationPath;

                // List all apps

                var (listExit, listOut, listErr) = RunAppCmd("list app");

                if (messages != null)
                    messages.Add($"appcmd list app: \"{fullAppPath}\"");

                // If "list app" fails or prints nothing, exists stays false and the method goes on
                // to try "add app".
                bool exists = false;
                if (listExit == 0 && !string.IsNullOrEmpty(listOut))
                {
                    // The closing quote anchors the match, so the search for "site/shop" does not
                    // match a line for "site/shop2". The comparison ignores case.
                    string searchPath = $"APP \"{fullAppPath}\"";
                    string[] lines = listOut.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string line in lines)
                    {
                        if (line.IndexOf(searchPath, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            if (messages != null)
                                messages.Add($"Found matching app line: {line}");
                            exists = true;
                            break;
                        }
                    }
                }

                if (exists && forceRecreate)
                {
                    if (messages != null)
                        messages.Add($"Application \"{fullAppPath}\" exists, recreating");

                    // If the delete fails, exists stays true and the method falls through to the
                    // update branch below instead of creating the application.
                    var (deleteExit, _, deleteErr) = RunAppCmd($"delete app \"{StripQuotes(fullAppPath)}\"");
                    if (deleteExit == 0)
                    {
                        if (messages != null)
                            messages.Add($"Deleted application \"{fullAppPath}\"");
                        exists = false;
                    }
                    else
                    {
                        if (messages != null)
                            messages.Add($"Failed to delete app: {deleteErr}");
                    }
                }

                if (exists)
                {
                    if (messages != null)
                        messages.Add($"Application \"{fullAppPath}\" exists");

                    // Failures of this command and of "set vdir" below are only logged, and the
                    // method still returns true.
                    var (poolExit, poolOut, poolErr) = RunAppCmd($"set app \"{StripQuotes(fullAppPath)}\" /applicationPool:\"{StripQuotes(poolName)}\"");
                    if (poolExit != 0)
                    {
                        if (messages != null)
                            messages.Add($"Failed to set app pool: {poolErr}");
                    }

                    if (!string.IsNullOrEmpty(physicalPath) && Directory.Exists(physicalPath))
                    {
                        // Adding "/" after the application path addresses the application's root
                        // virtual directory. The physical path is changed only if the folder
                        // exists.
                        var (vdirExit, vdirOut, vdirErr) = RunAppCmd($"set vdir \"{StripQuotes(fullAppPath)}/\" /physicalPath:\"{DoubleTrailingBackslashes(StripQuotes(physicalPath))}\"");
                        if (vdirExit != 0)
                        {
                            if (messages != null)
                                messages.Add($"Failed to set physical path: {vdirErr}");
                        }
                    }

                    if (messages != null)
                        messages.Add($"Application \"{fullAppPath}\" updated");
                    return true;
                }

                if (messages != null)
                    messages.Add($"Creating application \"{fullAppPath}\"");

                // A missing folder is only logged; "add app" is still attempted with that path.
                if (!string.IsNullOrEmpty(physicalPath) && !Directory.Exists(physicalPath))
                {
                    if (messages != null)
                        messages.Add($"Directory not found: {physicalPath}");
                }

                // A null physicalPath goes through both helpers unchanged and is written as an
                // empty /physicalPath:"" value.
                var (createExit, createOut, createErr) = RunAppCmd($"add app /site.name:\"{StripQuotes(siteName)}\" /path:\"{StripQuotes(applicationPath)}\" /physicalPath:\"{DoubleTrailingBackslashes(StripQuotes(physicalPath))}\" /applicationPool:\"{StripQuotes(poolName)}\"");

                if (createExit != 0)
                {
                    if (messages != null)
                        messages.Add($"Failed to create app: {createErr}");
                    return false;
                }

                if (messages != null)
                    messages.Add($"Application \"{fullAppPath}\" created");
                return true;
            }
            catch (Exception ex)
            {
                if (messages != null)
                    messages.Add($"Exception: {ex.Message}");
                return false;
            }
        }
        /// <summary>
        /// Returns the pool from the first matching line, taking the text between
        /// "applicationPool:" and the next ")". For example, the line APP "Site/shop"
        /// (applicationPool:ShopPool) yields "ShopPool". On success errorMessage is empty; on
        /// failure the method returns null and sets errorMessage.
        /// </summary>
        public static string GetIISApplicationPool(string siteName, string applicationPath, out string errorMessage)
        {
            try
            {
                if (!File.Exists(AppCmdPath))
                {
                    errorMessage = "appcmd.exe not found";
                    return null;
                }
                if (!applicationPath.StartsWith("/")) applicationPath = "/" + applicationPath;
                string fullAppPath = $"{siteName}{applicationPath}";

                var (exit, output, error) = RunAppCmd("list app");
                if (exit != 0 || string.IsNullOrEmpty(output))
                {
                    errorMessage = $"appcmd.exe failed: {error}";
                    return null;
                }

                string searchPath = $"APP \"{fullAppPath}\"";
                string[] lines = output.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

                // Find the pool name after applicationPool:
                const string search = "applicationPool:";
                foreach (string line in lines)
                {
                    if (line.IndexOf(searchPath, StringComparison.OrdinalIgnoreCase) < 0)
                        continue;

                    int poolIndex = line.IndexOf(search, StringComparison.OrdinalIgnoreCase);
                    if (poolIndex < 0)
                        continue;

                    poolIndex += search.Length;

                    int endIndex = line.IndexOf(')', poolIndex);
                    // A line with no ")" after the marker, or with an empty pool name, is skipped,
                    // and the search continues with the next matching line.
                    if (endIndex <= poolIndex)
                        continue;

                    errorMessage = string.Empty;
                    string poolName = line.Substring(poolIndex, endIndex - poolIndex);
                    return poolName;
                }

                errorMessage = $"Application {fullAppPath} not found";
                return null;
            }
            catch (Exception ex)
            {
                errorMessage = $"GetIISApplicationPool exception: {ex.Message}";
                return null;
            }
        }
        /// <summary>
        /// Returns true when appcmd.exe is absent, because there is then nothing to delete.
        /// Otherwise it returns true only if appcmd exits with code 0. appcmd's error output is not
        /// added to messages.
        /// </summary>
        public static bool DeleteIISApplication(string siteName, string applicationPath, List<string> messages = null)
        {
            if (messages != null)
                messages.Add($"DeleteIISApplication called: {siteName}{applicationPath}");
            try
            {
                if (!File.Exists(AppCmdPath)) return true;
                if (!applicationPath.StartsWith("/")) applicationPath = "/" + applicationPath;
                string fullAppPath = $"{siteName}{applicationPath}";

                var (exit, _, _) = RunAppCmd($"delete app \"{StripQuotes(fullAppPath)}\"");
                return exit == 0;
            }
            catch (Exception ex)
            {
                if (messages != null)
                    messages.Add($"Exception: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Removes every double quote so that a value cannot close its surrounding quoted argument
        /// early. A null value is returned as null.
        /// </summary>
        private static string StripQuotes(string value)
        {
            if (value == null)
                return null;
            return value.Replace("\"", string.Empty);
        }

        /// <summary>
        /// Trailing backslashes are doubled so the closing quote of the argument is kept.
        /// </summary>
        private static string DoubleTrailingBackslashes(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            // count is the number of trailing backslashes. Example: "D:\www\" has a count of 1 and
            // becomes "D:\www\\".
            int count = value.Length - value.TrimEnd('\\').Length;
            return value + new string('\\', count);
        }

        /// <summary>
        /// Returns exit code -1 if Process.Start gives no process. Exceptions from starting the
        /// process are not caught here; each caller's own catch block handles them. The process is
        /// disposed in the finally block whichever way the method exits.
        /// </summary>
        private static (int exitCode, string output, string error) RunAppCmd(string arguments)
        {
            Process process = null;
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo
                {
                    FileName = AppCmdPath,
                    Arguments = arguments,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                };

                process = Process.Start(psi);
                if (process == null)
                    return (-1, string.Empty, "Process.Start returned null");

                // Standard output and standard error are both read to the end before WaitForExit,
                // so ExitCode is read only after the process has ended.
                string output = process.StandardOutput.ReadToEnd();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();

                return (process.ExitCode, output, error);
            }
            finally
            {
                if (process != null)
                    process.Dispose();
            }
        }

        /// <summary>
        /// Tries an exact key match first, then a case-insensitive scan that takes the first
        /// matching key in enumeration order. Returns null for a null object, a missing key or a
        /// JSON null value. A value that is not a string makes GetValue&lt;string&gt; throw instead
        /// of returning null.
        /// </summary>
        internal static string GetJsonString(JsonObject obj, string key)
        {
            if (obj == null)
                return null;

            JsonNode node;
            if (obj.TryGetPropertyValue(key, out node))
            {
                if (node == null)
                    return null;

                return node.GetValue<string>();
            }

            foreach (KeyValuePair<string, JsonNode> kvp in obj)
            {
                if (string.Equals(kvp.Key, key, StringComparison.OrdinalIgnoreCase))
                {
                    JsonNode valueNode = kvp.Value;

                    if (valueNode == null)
                        return null;

                    return valueNode.GetValue<string>();
                }
            }

            return null;
        }
    }
}
