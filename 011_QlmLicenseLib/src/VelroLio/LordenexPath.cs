/*
 * Creates a folder together with any missing ancestor folders, appending a log line for each one,
 * and picks a shared home directory for the current platform.
 */
using System;
using System.IO;

namespace VelroLio;

public class LordenexPath
{
    public static void CreateFolderTree(string folder, ref string logMessage)
    {
        string parent;
        if ((folder != null) && (!Directory.Exists(folder)))
        {
            logMessage += String.Format(StringTable.Lookup(59620), folder);
            parent = Path.GetDirectoryName(folder);
            // The recursion creates ancestors before this folder, so a folder's parent always
            // exists by the time CreateDirectory runs on it.
            if (!string.IsNullOrEmpty(parent) && !Directory.Exists(parent))
                CreateFolderTree(parent, ref logMessage);
            logMessage += "Создать " + folder + "<br/>";
            Directory.CreateDirectory(folder);
        }
    }

    public static string GetHome()
    {
        if (OperatingSystem.IsWindows())
            return Environment.GetEnvironmentVariable("ALLUSERSPROFILE");
        else
            return Path.GetFullPath("/home/");
    }

}
