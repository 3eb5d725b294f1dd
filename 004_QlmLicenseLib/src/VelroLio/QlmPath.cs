/*
 * Offers two static path helpers. One creates a folder and its missing parents, adding one line
 * per created folder to a caller-owned log string. The other picks the user's home folder by
 * operating system.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace VelroLio
{
    public class QlmPath
    {
        public static void CreateFolderTree(string folder, ref string logMessage)
        {
            if (folder != null)
            {
                if (!Directory.Exists(folder))
                {
                    string str = "";
                    // Parents are made first, so for a/b/c with only a present, the log lists a/b
                    // and then a/b/c.
                    str = Path.GetDirectoryName(folder);
                    if (!string.IsNullOrEmpty(str) && !Directory.Exists(str))
                    {
                        CreateFolderTree(str, ref logMessage);
                    }
                    logMessage = logMessage + string.Format("Creating Folder - {0}\r\n", folder);
                    Directory.CreateDirectory(folder);
                }
            }
        }

        public static string GetHome()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return Environment.GetEnvironmentVariable("USERPROFILE");
            }
            else
            {
                // If USER is unset, the %USER% text is left as is.
                return Environment.ExpandEnvironmentVariables("/home/%USER%");
            }
        }
    }
}
