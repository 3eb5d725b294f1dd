/*
 * Creates a directory along with any missing ancestors, appending progress lines to a
 * caller-supplied log string. Also resolves the current user's home directory from the
 * environment, based on the operating system.
 */
using System.Runtime.InteropServices;

namespace VelroLio;

public class QlmPath
{
    public static void CreateFolderTree(string folder, ref string logMessage)
    {
        if (folder is not null)
        {
            if (!Directory.Exists(folder))
            {
                logMessage += string.Format("Creating folder tree {0}\r\n", folder);
                var parentFolder = Path.GetDirectoryName(folder);

                // Recurses upward first so ancestors exist before this folder is created; an empty
                // or null parent stops the recursion.
                if (!string.IsNullOrEmpty(parentFolder) && !Directory.Exists(parentFolder)) CreateFolderTree(parentFolder, ref logMessage);
                logMessage += string.Format("Folder tree {0} created or already exists\r\n", folder);
                Directory.CreateDirectory(folder);
            }
        }
    }

    public static string GetHome()
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            return Environment.ExpandEnvironmentVariables("%USERPROFILE%");
        else
            return Environment.GetEnvironmentVariable("HOME")!;
    }

}
