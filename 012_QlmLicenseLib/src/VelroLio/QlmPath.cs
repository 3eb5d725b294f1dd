/*
 * Offers static folder helpers. One builds a folder path level by level while appending progress
 * text to a caller's log string, and the other picks the user's home folder from an environment
 * variable chosen by platform.
 */
using System;
using System.IO;

namespace VelroLio
{
    public class QlmPath
    {      
        public static void CreateFolderTree(string folder, ref string logMessage)
        {
            if (folder != null)
            {
                if (Directory.Exists(folder) != true)
                {
                    logMessage += string.Format(StringTable.Resolve(107688), folder);

                    // Create the parent folders first
                    string parentFolder = Path.GetDirectoryName(folder);

                    // Recursion stops at a root, where GetDirectoryName gives null or empty, or at
                    // the first existing ancestor. Each missing level then logs and is created,
                    // outermost first.
                    if (string.IsNullOrEmpty(parentFolder) != true && Directory.Exists(parentFolder) != true)
                    {
                        CreateFolderTree(parentFolder, ref logMessage);
                    }

                    logMessage += string.Format(StringTable.Resolve(107744), folder);

                    Directory.CreateDirectory(folder);
                }
            }
        }

        public static string GetHome()
        {
            // Either variable can be unset, in which case null is returned.
            if (Qlm4SystemContext.IsUnix367() != true)
            {
                return Environment.GetEnvironmentVariable("USERPROFILE");
            }
            else
            {
                return Environment.GetEnvironmentVariable("HOME");
            }
        }
    }
}
