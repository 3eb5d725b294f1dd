using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using HtmlAgilityPack;
using QlmAspService;
using System.Management;
using System.Diagnostics;
using System.Xml.XPath;
using Newtonsoft.Json.Linq;

namespace IsUtils
{
	public partial class IsSetupUpgrade
	{
		/// <summary>
		/// Path to the IIS command-line tool in the system folder; every method here returns early
		/// when this file is absent, so it doubles as the "IIS is available" check.
		/// </summary>
		private static readonly string AppCmdPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "file.exe");

		/// <summary>
		/// Creates the application, or, when it already exists, updates its pool and physical path.
		/// Parent segments of a nested path are created first, with parentPoolName as their pool.
		/// Returns false only when the tool is missing, the add command fails or an exception is
		/// thrown.
		/// </summary>
		public static bool CreateIISApplication(string siteName, string applicationPath, string physicalPath, string poolName, List<string> messages = null, bool forceRecreate = false, string parentPoolName = null)
		{
			if (messages != null)
				messages.Add($"Creating IIS application '{siteName}{applicationPath}' with physical path '{physicalPath}' and app pool '{poolName}'");

			try
			{
				// Check that the IIS command tool is available
				if (!File.Exists(AppCmdPath))
				{
					messages?.Add("IIS configuration is only available on Windows");
					return false;
				}

				// Ensure applicationPath starts with '/'
				if (!applicationPath.StartsWith("/"))
				{
					applicationPath = "/" + applicationPath;
				}

				// Directory of the physical path, falling back to the path itself at a root, so
				// the parent's path is never null.
				string parentDir = Path.GetDirectoryName(physicalPath);
				if (parentDir == null) parentDir = physicalPath;
				string[] segments = applicationPath.Trim('/').Split('/', StringSplitOptions.RemoveEmptyEntries);

				// For a nested path, the parent application is the path without its last segment
				if (segments.Length > 1)
				{
					// The parent's physical directory is parentDir itself. For "/a/b/c" with
					// "C:\w\a\b\c", "/a/b" gets "C:\w\a\b"; this assumes the physical folders
					// mirror the virtual path.

					// Recursively create parent site paths
					string parentAppPath = "/" + String.Join("/", segments, 0, segments.Length - 1);
					// The parent's result is ignored and forceRecreate is not passed on, so
					// parents are never recreated.
					CreateIISApplication(siteName, parentAppPath, parentDir, parentPoolName, messages);
				}

				string appName = siteName + applicationPath;
				messages?.Add($"EXISTS cmd: \"{appName}\"");
				// Check if application already exists
				var listResult = RunProcess("list app");
				bool ret = false;
				if (listResult.Item1 == 0)
				{
					if (!String.IsNullOrEmpty(listResult.Item2))
					{
						// An application counts as existing only when a whole output line equals
						// this text, ignoring case.
						string expectedLine = $"list app \"{appName}\"";
						string[] lines = listResult.Item2.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
						for (int p = 0; p < lines.Length; p++)
						{
							string line = lines[p];
							if (String.Equals(line, expectedLine, StringComparison.OrdinalIgnoreCase))
							{
								if (messages != null)
									messages.Add($"IIS out: {line}");
								ret = true;
								break;
							}
						}
					}
				}
				if (ret && forceRecreate)
				{
					if (messages != null)
						messages.Add($"Deleting IIS application '{appName}'");
					var deleteResult = RunProcess($"delete app \"{StripQuotes(appName)}\"");
					if (deleteResult.Item1 == 0)
					{
						if (messages != null)
							messages.Add($"Deleted IIS application '{appName}'");
						// A successful delete sends the flow into the create branch below; a
						// failed delete leaves ret true, so the existing application is updated.
						ret = false;
					}
					else
					{
						if (messages != null)
							messages.Add($"IIS del error: {deleteResult.Item3}");
					}
				}
				if (!ret)
				{
					if (messages != null)
						messages.Add($"Creating IIS application '{appName}'");
					// A missing physical folder is only reported; the add command still runs.
					if (!String.IsNullOrEmpty(physicalPath) && !Directory.Exists(physicalPath))
					{
						if (messages != null)
							messages.Add($"Can't find phys dir: {physicalPath}");
					}
					// Create the application in IIS - using site name + application path
					var createResult = RunProcess($"add app /site.name:\"{StripQuotes(siteName)}\" /path:\"{StripQuotes(applicationPath)}\" /physicalPath:\"{StripQuotes(physicalPath)}\" /applicationPool:\"{StripQuotes(poolName)}\"");
					if (createResult.Item1 != 0)
					{
						if (messages != null)
							messages.Add($"IIS add error: {createResult.Item3}");
						return false;
					}

					if (messages != null)
						messages.Add($"Created IIS application '{appName}' successfully");
				}
				else
				{
					if (messages != null)
						messages.Add($"Updating existing IIS application '{appName}'");
					// Update the application pool
					var poolResult = RunProcess($"set app \"{StripQuotes(appName)}\" /applicationPool:\"{StripQuotes(poolName)}\"");
					if (poolResult.Item1 != 0)
					{
						if (messages != null)
							messages.Add($"IIS up pool error: {poolResult.Item3}");
					}
					// The physical path is changed only when the folder exists, unlike creation,
					// which does not check it.
					if (!String.IsNullOrEmpty(physicalPath) && Directory.Exists(physicalPath))
					{
						// Update the application physical path
						var pathResult = RunProcess($"set app \"{StripQuotes(appName)}\" /physicalPath:\"{StripQuotes(physicalPath)}\"");
						if (pathResult.Item1 != 0)
						{
							if (messages != null)
								messages.Add($"IIS up app error: {pathResult.Item3}");
						}
					}
					if (messages != null)
						messages.Add($"Updated IIS application '{appName}' successfully");
				}
				
				// Failures of the update commands are only logged, so this returns true after any
				// update attempt.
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
		/// Gets the application pool name for an existing IIS application
		/// </summary>
		/// <param name="siteName">The name of the IIS site</param>
		/// <param name="applicationPath">The virtual path of the application</param>
		/// <returns>The application pool name if found, null otherwise</returns>
		public static string GetIISApplicationPool(string siteName, string applicationPath, out string errorMessage)
		{
			try
			{
				// Check that the IIS command tool is available
				if (!File.Exists(AppCmdPath))
				{
					errorMessage = "IIS configuration is only available on Windows";
					return null;
				}

				// Ensure applicationPath starts with '/'
				if (!applicationPath.StartsWith("/"))
				{
					applicationPath = "/" + applicationPath;
				}

				string appName = siteName + applicationPath;

				// Get application pool info using appcmd
				var listResult = RunProcess("list app");
				// Empty output is treated as failure, like a nonzero exit code.
				if (listResult.Item1 != 0 || String.IsNullOrEmpty(listResult.Item2))
				{
					errorMessage = $"appcmd failed. Error: {listResult.Item3}";
					return null;
				}

				// A line matches when it contains apppool.name:"site/path", and the value read is
				// the first quoted one after that key. On that matching line it is the site/path
				// text itself.
				string appEntry = $"apppool.name:\"{appName}\"";
				string[] lines = listResult.Item2.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
				for (int index = 0; index < lines.Length; index++)
				{
					string line = lines[index];
					if (line.IndexOf(appEntry, StringComparison.OrdinalIgnoreCase) >= 0)
					{
						int start = line.IndexOf("apppool.name:\"", StringComparison.OrdinalIgnoreCase);
						if (start >= 0)
						{
							start += "apppool.name:\"".Length;
							int end = line.IndexOf("\"", start);
							if (end > start)
							{
								errorMessage = String.Empty;
								return line.Substring(start, end - start);
							}
						}
					}
				}
				errorMessage = $"Application '{appName}' not found in IIS";
				return null;
			}
			catch (Exception ex)
			{
				errorMessage = $"Error getting IIS application pool: {ex.Message}";
				return null;
			}
		}

		/// <summary>
		/// Returns true when the tool is missing, since there is nothing to remove. Otherwise it
		/// returns whether the delete command exited with 0.
		/// </summary>
		public static bool DeleteIISApplication(string siteName, string applicationPath, List<string> messages = null)
		{
			if (messages != null)
				messages.Add($"Deleting IIS application {siteName}{applicationPath}");

			try
			{
				// Nothing to do without the IIS command tool
				if (!File.Exists(AppCmdPath))
				{
					return true;
				}

				// Ensure applicationPath starts with '/'
				if (!applicationPath.StartsWith("/"))
				{
					applicationPath = "/" + applicationPath;
				}

				// Delete the application in IIS - using site name + application path
				var ser = RunProcess(String.Format("delete app \"{0}{1}\"", StripQuotes(siteName), StripQuotes(applicationPath)));

				return ser.Item1 == 0;
			}
			catch (Exception ex)
			{
				if (messages != null)
					messages.Add($"Error deleting IIS application: {ex.Message}");
				return false;
			}
		}

		/// <summary>
		/// Drops double quotes so a value cannot end the quoted argument it sits in; a null value
		/// stays null.
		/// </summary>
		private static string StripQuotes(string value)
		{
			return value?.Replace("\"", String.Empty);
		}

		private static (int, String, String) RunProcess(String text)
		{
			ProcessStartInfo start = new ProcessStartInfo();
			start.FileName = AppCmdPath;
			start.Arguments = text;
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			start.RedirectStandardError = true;
			start.CreateNoWindow = true;
			Process process = Process.Start(start);
			try
			{
				if (process == null)
					return (-1, String.Empty, "Couldn't create process");
				// Standard output is read to the end before standard error. If the tool fills the
				// error pipe first, both sides wait on each other.
				string result = process.StandardOutput.ReadToEnd();
				string error = process.StandardError.ReadToEnd();
				process.WaitForExit();
				return (process.ExitCode, result, error);
			}
			finally
			{
				if (process != null)
					process.Dispose();
			}
		}

		/// <summary>
		/// Tries an exact key match first, then the first key that is equal ignoring case. Null is
		/// returned for a null object, a missing key or a JSON null. GetValue&lt;string&gt; throws
		/// when the value is not a JSON string.
		/// </summary>
		internal static string ReadJsonString(JsonObject obj, string name)
		{
			if (obj == null)
				return null;
			if (obj.TryGetPropertyValue(name, out JsonNode node))
			{
				if (node == null)
					return null;
				return node.GetValue<string>();
			}
			foreach (KeyValuePair<string, JsonNode> pair in obj)
			{
				if (String.Equals(pair.Key, name, StringComparison.OrdinalIgnoreCase))
				{
					JsonNode value = pair.Value;
					return value == null ? null : value.GetValue<string>();
				}
			}
			return null;
		}
	}
}
