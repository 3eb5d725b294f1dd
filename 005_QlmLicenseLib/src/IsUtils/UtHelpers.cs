// Missing classes of the project's own, written from their caller (LicenseActivator of this part): command-line
// switches, resource strings and the tool's log.
using System;
using System.Reflection;

namespace IsUtils
{
	public static class IsUtilIf
	{
		public static IsResourceManager GetResource(string baseName, Assembly assembly)
		{
			return new IsResourceManager(baseName, assembly);
		}
	}

	public static class UtArgs
	{
		/// <summary>
		/// Finds the switch (matched ignoring case and a leading '/' or '-'); index gets its position, whose value
		/// is the next argument. Returns the position, or -1 when the switch is absent.
		/// </summary>
		public static int GetArgValue(string[] args, string name, ref int index)
		{
			for (int i = 0; i < args.Length; i++)
			{
				if (string.Equals(args[i].TrimStart('/', '-'), name, StringComparison.OrdinalIgnoreCase))
				{
					index = i;
					return i;
				}
			}
			return -1;
		}
	}

	public static class UtString
	{
		/// <summary>True when the text is "1" or "0".</summary>
		public static bool StringDatIs1Or0(string text)
		{
			return text == "1" || text == "0";
		}

		/// <summary>The resource string of the key, or the key itself when the resources hold none.</summary>
		public static string GetResourceString(IsResourceManager resourceManager, string key)
		{
			string text = resourceManager?.GetString(key);
			return string.IsNullOrEmpty(text) ? key : text;
		}
	}

	public static class LogWriter
	{
		/// <summary>Writes a formatted line to the tool's output and its trace log.</summary>
		public static void Write(string format, params object[] args)
		{
			string line = string.Format(format, args);
			Console.WriteLine(line);
			System.Diagnostics.Trace.WriteLine(line);
		}
	}

	public partial class IsApp
	{
		/// <summary>Writes a line to standard output.</summary>
		public static void StdOut(string text)
		{
			Console.WriteLine(text);
		}
	}
}
