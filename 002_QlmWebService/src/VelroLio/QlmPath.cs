namespace VelroLio;
using System;
using System.IO;

/// <summary>
/// Static helpers only; no instance state is kept, so CreateFolderTree's log is passed by ref and
/// grows with each call.
/// </summary>
public class QlmPath
{
    /// <summary>
    /// Creates all the folders necessary to have the folder tree named folder
    /// returns a string with a log of the process
    /// </summary>
    /// <param name="folder">The folder tree</param>
    /// <param name="logMessage">Receives the log</param>
	public static void CreateFolderTree(string? folder, ref string logMessage)
	{
        // If the folder exists there is nothing to do
        if (folder != null && !Directory.Exists(folder))
        {
            // Creates the Directory/ies all the way down the tree

            // getting the parent folder
            var parentFolder = Path.GetDirectoryName(folder);

            // logging
            logMessage += $"Folder =>> {folder}{Environment.NewLine}";

            // if the parent folder doesn't exist, call this procedure again (recursivity!!!)
            if (!string.IsNullOrEmpty(parentFolder) && !Directory.Exists(parentFolder))
                CreateFolderTree(parentFolder, ref logMessage);

            // logging
            logMessage +=  $"Creating Folder =>> {folder}{Environment.NewLine}";
            // creating folder
            Directory.CreateDirectory(folder);
        }
	}

    /// <summary>
    /// Gets the current user's home folder
    /// https://docs.microsoft.com/en-us/dotnet/api/system.environment.getfolderpath?view=net-5.0#remarks
    /// </summary>
    /// <returns></returns>
    public static string? GetHome()
    {
        // Windows reads USERPROFILE and other systems read HOME. If HOME is unset, the result is
        // null. On Windows, an unset USERPROFILE comes back as the literal unexpanded text.
        return OperatingSystem.IsWindows() ?
            Environment.ExpandEnvironmentVariables("%USERPROFILE%") :
            Environment.GetEnvironmentVariable("HOME");
    }
}
