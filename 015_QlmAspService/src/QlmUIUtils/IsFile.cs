// Written for the build: the copy that ScheduledTasksMgr keeps of the tasks file before saving it
// (IsFile.Backup; no part holds the class).
using System.IO;

namespace QlmUIUtils
{
	public static class IsFile
	{
		// copy the file beside itself with the extension added; false when there is no file to copy
		public static bool Backup(string filename, string extension, ref string backupFilename)
		{
			if (!File.Exists(filename))
			{
				return false;
			}
			backupFilename = filename + extension;
			File.Copy(filename, backupFilename, true);
			return true;
		}
	}
}
