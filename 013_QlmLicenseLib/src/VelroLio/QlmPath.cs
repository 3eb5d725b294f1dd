/*
 * Helpers for file system paths: one creates a folder and any missing ancestors while appending
 * progress text to a caller-supplied log string, the other picks the user's home directory from
 * the environment variable the current OS uses.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace VelroLio
{
    /// <summary>
    /// Path management.
    /// </summary>
    public class QlmPath
    {
        /// <summary>
        /// Creates the directories.
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="logMessage"></param>
        public static void CreateFolderTree(string folder, ref string logMessage)
        {
            // A null folder or one that already exists does nothing and leaves logMessage
            // untouched.
            if (folder != null)
            {
                if (!Directory.Exists(folder))
                {
                    logMessage = logMessage + string.Format("Checking folder: {0}", folder);

                    string parent = Path.GetDirectoryName(folder);

                    // Recursion climbs to the first existing ancestor before creating anything:
                    // for a/b/c with only a present, the log reads Checking a/b/c, Checking a/b,
                    // Create a/b, Create a/b/c.
                    if (!string.IsNullOrEmpty(parent) && !Directory.Exists(parent))
                    {
                        CreateFolderTree(parent, ref logMessage);
                    }

                    logMessage = logMessage + string.Format("Create folder: {0}", folder);
                    Directory.CreateDirectory(folder);
                }
            }
        }

        /// <summary>
        /// Returns the home directory.
        /// </summary>
        /// <returns></returns>
        public static string GetHome()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // GetEnvironmentVariable returns null if the variable is not set, so callers may
                // get null.
                return Environment.GetEnvironmentVariable("USERPROFILE");
            }
            else
            {
                return Environment.GetEnvironmentVariable("HOME");
            }
        }
    }
}
