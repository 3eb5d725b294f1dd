/*
 * Manages IIS applications by running appcmd.exe and reading its text output, and also holds a
 * small JSON string lookup helper. Every IIS method first checks that appcmd.exe exists and adds a
 * leading slash to the application path if needed. Each one then sends appcmd commands through
 * RunShellCommand, with StripQuotes applied to the values that go inside quoted arguments.
 * CreateIISApplication lists the existing applications and then adds, removes or updates one, and
 * GetIISApplicationPool parses the same listing to read a pool name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json.Nodes;



using IsUtils;

namespace IsUtils
{
    public partial class IsSetupUpgrade
    {
        /// <summary>
        /// Full path to appcmd.exe under the system inetsrv folder; whether this file exists is how
        /// the methods decide that IIS is available.
        /// </summary>
        private static readonly string AppHostConfigPath =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "inetsrv\\appcmd.exe");

		/// <summary>
		/// Returns true when the application ends up created or updated, and false when appcmd is
		/// missing, the add command fails or an exception is thrown; the progress of each step is
		/// written to messages when a list is given.
		/// </summary>
		public static bool CreateIISApplication(string siteName, string applicationPath, string physicalPath, string poolName, List<string> messages = null, bool forceRecreate = false, string parentPoolName = null)
		{
			messages?.Add($"CreateIISApplication {siteName}{applicationPath} to {physicalPath} with {poolName}.");
			try
			{
				if (!File.Exists(AppHostConfigPath))
				{
					messages?.Add("Internet Information Services only supported on windows.");
					return false;
				}

				if (!applicationPath.StartsWith("/"))
				{
					applicationPath = $"/{applicationPath}";
				}

				// Path.GetDirectoryName returns null at a root such as C:\, so the physical path
				// itself is used there.
				string parentPath = Path.GetDirectoryName(physicalPath);
				if (parentPath == null)
					parentPath = physicalPath;

				// For "/a/b/c" with C:\web\a\b\c, the loop below runs once, parentPath becomes
				// C:\web\a, and only "/a" is created by the recursive call.
				string[] parts = applicationPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length > 1)
				{
					// Walks up parts.Length - 2 further directory levels; Path.GetDirectoryName
					// returns null at a root, so the path then stays at the root instead of
					// becoming null.
					for (int i = 0; i < parts.Length - 2; i++)
					{
						string upperPath = Path.GetDirectoryName(parentPath);
						if (upperPath == null)
							upperPath = parentPath;
						parentPath = upperPath;
					}

					// Recursion creates the enclosing application first, using the physical
					// directory walked up one level per extra path segment. For "/a/b" with
					// physicalPath C:\web\a\b, the parent gets C:\web\a. The recursive call uses
					// the first path segment as its applicationPath, passes parentPoolName as its
					// pool and ignores its result.
					CreateIISApplication(siteName, $"/{parts[0]}", parentPath, parentPoolName, messages);
				}


				string nativeApplicationPath = $"{siteName}{applicationPath}";
				// Lists every application and searches the text, rather than querying by name.
				var appResult = RunShellCommand("list app");
				messages?.Add($"list app {nativeApplicationPath} /text:app.name.");
				bool appAlreadyExists = false;
				if (appResult.exitCode == 0)
				{
					if (!string.IsNullOrWhiteSpace(appResult.output))
					{
						// The closing quote in the prefix keeps "Site/a" from matching a line for
						// "Site/ab"; the match ignores case.
						string appPrefix = $"APP \"{nativeApplicationPath}\"";
						var lines = appResult.output.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
						foreach (var line in lines)
						{
							if (line.StartsWith(appPrefix, StringComparison.OrdinalIgnoreCase))
							{
								messages?.Add($"App exists: {line}");
								appAlreadyExists = true;
								break;
							}
						}
					}
				}

				// If the delete fails, appAlreadyExists stays true and the update branch below
				// runs instead.
				if (appAlreadyExists && forceRecreate)
				{
					messages?.Add($"{nativeApplicationPath} already exists forcing app removal.");
					appResult = RunShellCommand($"delete app \"{StripQuotes(nativeApplicationPath)}\"");
					if (appResult.exitCode == 0)
					{
						messages?.Add($"{nativeApplicationPath} application removed.");
						appAlreadyExists = false;
					}
					else
					{
						messages?.Add($"Did not remove application {appResult.error}");
					}
				}

				if (!appAlreadyExists)
				{
					messages?.Add($"{nativeApplicationPath} creating application.");

					// A missing directory is only reported; the add command still runs.
					if (!string.IsNullOrEmpty(physicalPath) && !Directory.Exists(physicalPath))
						messages?.Add($"Physical path does not exist {physicalPath}");

					// StripQuotes removes double quotes so a value cannot end its quoted argument
					// early.
					string cmd = $"add app /site.name:\"{StripQuotes(siteName)}\"";
					cmd += $" /path:\"{StripQuotes(applicationPath)}\"";
					cmd += $" /physicalPath:\"{StripQuotes(physicalPath)}\" /applicationPool:\"{StripQuotes(poolName)}\"";
					appResult = RunShellCommand(cmd);

					if (appResult.exitCode != 0)
					{
						messages?.Add($"Failed with error {appResult.error}");
						return false;
					}


					messages?.Add($"{nativeApplicationPath} successfully created");
				}
				else
				{
					messages?.Add($"{nativeApplicationPath} already exists physical path changed to Created");
					// Failures in this branch are only logged, so the method still returns true.
					var poolResult = RunShellCommand($"set app \"{StripQuotes(nativeApplicationPath)}\" /applicationPool:\"{StripQuotes(poolName)}\"");
					if (poolResult.exitCode != 0)
					{
						messages?.Add($"Failed with error setting pool {poolResult.error}");
					}

					if (!string.IsNullOrEmpty(physicalPath) && Directory.Exists(physicalPath))
					{
						// The trailing slash names the application's root virtual directory, whose
						// physical path is changed here, and only when the new directory exists.
						var pathResult = RunShellCommand($"set vdir \"{StripQuotes(nativeApplicationPath)}/\" /physicalPath:\"{StripQuotes(physicalPath)}\"");
						if (pathResult.exitCode != 0)
						{
							messages?.Add($"Failed with error setting physical path {pathResult.error}");
						}
					}
					messages?.Add($"{nativeApplicationPath} successfully updated");
				}
				return true;
			}
			catch (Exception ex)
			{
				messages?.Add($"Exception: {ex.Message}");
				return false;
			}
		}

		/// <summary>
		/// Returns the pool text between "applicationPool:" and the next ")" on the first matching
		/// line of the list app output, for example "MyPool" from `APP "Site/app"
		/// (applicationPool:MyPool)`. On success errorMessage is empty; otherwise the result is
		/// null and errorMessage says why.
		/// </summary>
		public static string GetIISApplicationPool(string siteName, string applicationPath, out string errorMessage)
		{
			try
			{
				if (!File.Exists(AppHostConfigPath))
				{
					errorMessage = "Internet Information Services only supported on windows.";
					return null;
				}
				if (!applicationPath.StartsWith("/"))
					applicationPath = $"/{applicationPath}";

				string nativeApplicationPath = $"{siteName}{applicationPath}";
				var appResult = RunShellCommand("list app");
				// Empty output counts as a failure as well as a nonzero exit code.
				if (appResult.exitCode != 0 || string.IsNullOrWhiteSpace(appResult.output))
				{
					errorMessage = $"list app failed {appResult.error}";
					return null;
				}

				var searchPath = $"APP \"{nativeApplicationPath}\"";
				var lines = appResult.output.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
				for (int pindex = 0; pindex < lines.Length; pindex++)
				{
					string poolLine = lines[pindex];
					if (!poolLine.StartsWith(searchPath, StringComparison.OrdinalIgnoreCase))
						continue;

					int start = poolLine.IndexOf("applicationPool:", StringComparison.OrdinalIgnoreCase);
					if (start < 0)
						continue;

					start += "applicationPool:".Length;
					int end = poolLine.IndexOf(")", start);
					// Skips a line with no ")" after the marker or with an empty pool name, and
					// keeps searching.
					if (end <= start)
						continue;

					errorMessage = String.Empty;
					return poolLine.Substring(start, end - start);
				}
				errorMessage = $"{nativeApplicationPath} does not exist.";
				return null;
			}
			catch (Exception ex)
			{
				errorMessage = $"GetIISSApplicationPool failed {ex.Message}";
				return null;
			}
		}


		/// <summary>
		/// The result is only whether appcmd's delete exited with 0; its error text is not added to
		/// messages.
		/// </summary>
		public static bool DeleteIISApplication(string siteName, string applicationPath, List<string> messages = null)
        {
            messages?.Add($"Removing IIS application {siteName}{applicationPath}");
            try
            {
                // With no appcmd.exe there is nothing to remove, so this counts as success.
                if (!File.Exists(AppHostConfigPath))
                    return true;

                if (!applicationPath.StartsWith("/"))
                    applicationPath = $"/{applicationPath}";

                var (exitCode, output, error) = RunShellCommand($"delete app \"{StripQuotes(siteName)}{StripQuotes(applicationPath)}\"");
                return exitCode == 0;
            }
            catch (Exception ex)
            {
                messages?.Add($"Error removing IIS application: {ex.Message}");
                return false;
            }
        }

        private static string StripQuotes(string value)
        {
            // Returns null for a null value.
            return value?.Replace("\"", string.Empty);
        }

        /// <summary>
        /// Runs appcmd.exe with no window and returns its exit code together with all of its stdout
        /// and stderr text; callers decide success from the exit code.
        /// </summary>
        private static (int exitCode, string output, string error) RunShellCommand(string args)
        {
            var startInfo = new ProcessStartInfo
            {
                FileName = AppHostConfigPath,
                Arguments = args,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                CreateNoWindow = true
            };

            using var process = Process.Start(startInfo);
            if (process == null)
                return (-1, string.Empty, "Failed to start appcmd.exe");

            string output = process.StandardOutput.ReadToEnd();
            string error = process.StandardError.ReadToEnd();
            // Both streams are read to their end before waiting, so the exit code is read only
            // after the process has finished.
            process.WaitForExit();
            return (process.ExitCode, output, error);
        }

        /// <summary>
        /// Tries an exact, case-sensitive property match first, then falls back to the first
        /// property whose name matches ignoring case. It returns null when the node is null, the
        /// property is missing or it holds JSON null, and GetValue throws if the value is not a
        /// string.
        /// </summary>
        internal static string GetJsonStringValue(JsonObject node, string name)
        {
            if (node == null)
                return null;

            if (node.TryGetPropertyValue(name, out JsonNode val))
            {
                if (val == null)
                    return null;

                return val.GetValue<string>();
            }

            foreach (var kvp in node)
            {
                if (kvp.Key.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    var valNode = kvp.Value; // JsonNode
                    return valNode?.GetValue<string>();
                }
            }

            return null;
        }
    }
}
