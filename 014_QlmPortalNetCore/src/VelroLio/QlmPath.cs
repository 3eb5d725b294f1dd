/*
 * Path helpers: one builds a directory plus any missing ancestors while appending progress text to
 * a caller-owned log string; the other reads a home location from an environment setting chosen by
 * platform.
 */
using System.Runtime.InteropServices;

namespace VelroLio
{
    public class QlmPath
    {
        public static void CreateFolderTree(string folder, ref string logMessage) /* create directory |folder| with directory tree */
        {
            string parentFolder = default;
            // A null or already existing folder leaves both the file system and logMessage
            // unchanged.
            if (folder != null && !Directory.Exists(folder))
            {
                parentFolder = Path.GetDirectoryName(folder);
                logMessage += string.Format(ResourceStrings.GetString(350807), folder);
                // Ancestors are built first by recursion, so the log holds this folder's first
                // message, then the ancestors' messages, then this folder's second one; recursion
                // stops at a root, where GetDirectoryName returns null.
                if (!string.IsNullOrEmpty(parentFolder) && !Directory.Exists(parentFolder))
                    CreateFolderTree(parentFolder, ref logMessage);
                logMessage += string.Format(ResourceStrings.GetString(351493), folder);
                Directory.CreateDirectory(folder);
            }
        }

        public static String GetHome()
        {
            if ((!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)))
                return Environment.GetEnvironmentVariable(ResourceStrings.GetString(351964));

            else
                return Environment.ExpandEnvironmentVariables(ResourceStrings.GetString(351777));
        }
    }
}
