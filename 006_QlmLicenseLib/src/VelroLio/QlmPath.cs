using System;
using System.Runtime.InteropServices;
using System.IO;

namespace VelroLio
{
	public class QlmPath
	{
		/// <summary>
		/// Create new folders recursively until the file full path can be created.
		/// Use this function after GetFolderPath in case a path cannot be returned beause folders do not exist yet.
		/// </summary>
		/// <param name="folder"></param>
		/// <param name="logMessage"></param>
		public static void CreateFolderTree(string folder, ref string logMessage)
		{
			if (null != folder)
			{
				// Recursion climbs to the nearest existing ancestor, and each missing level is
				// then created on the way back down.
				if (!Directory.Exists(folder))
				{
					logMessage += string.Format("Folder {0} does not exist.", folder);
					// GetDirectoryName returns null for a root. The recursive call then does
					// nothing, because of the null check above.
					var parentFolder = Path.GetDirectoryName(folder);
					if (!string.IsNullOrEmpty(parentFolder) && !Directory.Exists(parentFolder))
					{
						CreateFolderTree(parentFolder, ref logMessage);
					}
					logMessage += string.Format("Creating folder {0}.", folder);
					Directory.CreateDirectory(folder);
				}
			}
		}

		public static string GetHome()
		{
			if(!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
			{
			    // Returns null if HOME is unset.
			    return Environment.GetEnvironmentVariable("HOME");
			}
			else
			{
			   // Any variable that is unset stays in the result as literal %NAME% text.
			   return Environment.ExpandEnvironmentVariables("%HOMEDRIVE%%HOMEPATH%");
			}
		}
	}
}
