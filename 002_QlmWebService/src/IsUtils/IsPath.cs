// Written for part 002: IsUtils.IsPath, which the server's product managers (QlmServerUtils.QlmProductMgr of parts
// 002, 004, 009, 014) call and no file holds, written from their calls: only BackupFile.
using System;
using System.IO;

namespace IsUtils
{
    public static partial class IsPath
    {
        /// <summary>
        /// Copies an existing file to a backup beside it (the file name with the given suffix added, ".bak" style
        /// suffixes as they are, others after a dot), replacing an older backup. backupFilename is the backup's path,
        /// or empty when the file does not exist. Returns whether a backup was made.
        /// </summary>
        public static bool BackupFile(string filename, string suffix, out string backupFilename)
        {
            backupFilename = string.Empty;
            if (string.IsNullOrEmpty(filename) || !File.Exists(filename))
                return false;
            string ext = string.IsNullOrEmpty(suffix) ? ".bak" : (suffix.StartsWith(".") ? suffix : "." + suffix);
            backupFilename = filename + ext;
            File.Copy(filename, backupFilename, true);
            return true;
        }
    }
}
