/*
 * Creates a folder along with any missing parents, and resolves a home location by expanding
 * environment variables in a stored string.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DevExpress.Pdf;
using DevExpress.XtraBars;
using DevExpress.XtraPdfViewer;
using DevExpress.XtraBars.Docking;

namespace VelroLio
{
	public class QlmPath
	{
		#region Public Static Functions

		public static void CreateFolderTree(string folder, ref string logMessage)
		{
			if (null != folder)
			{
				if (!Directory.Exists(folder))
				{
					logMessage += String.Format(StringResources.GetString(26785), folder);
					string parent = Path.GetDirectoryName(folder);
					// Missing parents are created first through recursion, so log entries for
					// outer folders come before those of inner ones; a null or existing folder
					// logs nothing.
					if (!string.IsNullOrEmpty(parent) && !Directory.Exists(parent))
					{
						CreateFolderTree(parent, ref logMessage);
					}
					logMessage += String.Format(StringResources.GetString(26626), folder);
					Directory.CreateDirectory(folder);
				}
			}
		}
		
		public static string GetHome()
		{
			return Environment.ExpandEnvironmentVariables(StringResources.GetString(27510));
		}
		#endregion
	}
}
