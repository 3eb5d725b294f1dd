/*
 * Parses command-line switches into an InstallerOptions object, then hands it to a ServerInstaller
 * and runs at most one of its actions. The boolean result becomes the process exit code: 0 for
 * success, 1 for failure. Help is shown with exit code 0 when asked for or when no arguments are
 * given. Any exception from building or running the installer is printed as its message with exit
 * code 1, and the stack trace is added only under --debug.
 */
using System;
using QlmServerInstaller;

class Program
{
    static int Main(string[] args)
    {
        Console.WriteLine("===========================================");
        Console.WriteLine("  QLM Server Installer v20.0");
        Console.WriteLine("  Copyright (c) Bratelor Technologies");
        Console.WriteLine("===========================================");
        Console.WriteLine();

        // Parsing happens before the help check, so --help placed anywhere among other switches
        // still wins. With no arguments the loop never runs and every option keeps its default.
        var options = ParseArguments(args);

        if (options.ShowHelp || args.Length == 0)
        {
            ShowHelp();
            return 0;
        }

        try
        {
            // Construction sits inside the try, so a constructor failure is also caught and
            // reported below.
            var installer = new ServerInstaller(options);

            // Actions are tested in a fixed order and only the first one set runs. For example,
            // --uninstall --install runs the install alone and ignores the uninstall flag.
            if (options.Install)
            {
                return installer.RunInstall() ? 0 : 1;
            }
            else if (options.Uninstall)
            {
                return installer.RunUninstall() ? 0 : 1;
            }
            else if (options.EnableWebSockets)
            {
                return installer.EnableWebSockets() ? 0 : 1;
            }
            else if (options.UpgradeSchemaOnly)
            {
                return installer.UpgradeSchema() ? 0 : 1;
            }
            else if (options.CreatePoolsOnly)
            {
                return installer.CreateIISPools() ? 0 : 1;
            }
            else if (options.UpdateSettingsOnly)
            {
                return installer.UpdateAppSettings() ? 0 : 1;
            }
            else
            {
                // Reached when arguments exist but none names an action, for example only --debug
                // or -d with a path.
                Console.WriteLine("Error: No action specified. Use --help for usage information.");
                return 1;
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error: {ex.Message}");
            if (options.Debug)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return 1;
        }
    }

    static InstallerOptions ParseArguments(string[] args)
    {
        var options = new InstallerOptions();

        for (int i = 0; i < args.Length; i++)
        {
            // Switch names match case-insensitively, so -I works like -i, while values read
            // through args[++i] keep their case. Unrecognized arguments fall through the switch
            // and are ignored without error.
            switch (args[i].ToLowerInvariant())
            {
                case "--install":
                case "-i":
                    options.Install = true;
                    break;
                case "--uninstall":
                case "-u":
                    options.Uninstall = true;
                    break;
                case "--websockets":
                case "-w":
                    options.EnableWebSockets = true;
                    break;
                case "--upgrade-schema":
                    options.UpgradeSchemaOnly = true;
                    break;
                case "--create-pools":
                    options.CreatePoolsOnly = true;
                    break;
                case "--update-settings":
                    options.UpdateSettingsOnly = true;
                    break;
                case "--main-directory":
                case "-d":
                    // Each value-taking option consumes the next argument by pre-incrementing i,
                    // so the loop skips it. If the option is the last argument, its value stays
                    // unset rather than causing an error.
                    if (i + 1 < args.Length)
                        options.MainDirectory = CleanPath(args[++i]);
                    break;
                case "--connection-string":
                case "-c":
                    if (i + 1 < args.Length)
                        options.ConnectionString = CleanPath(args[++i]);
                    break;
                case "--comm-key":
                    if (i + 1 < args.Length)
                        options.CommunicationEncryptionKey = CleanPath(args[++i]);
                    break;
                case "--admin-key":
                    if (i + 1 < args.Length)
                        options.AdminEncryptionKey = CleanPath(args[++i]);
                    break;
                case "--webservice-url":
                    if (i + 1 < args.Length)
                        options.WebServiceUrl = CleanPath(args[++i]);
                    break;
                case "--dbserver":
                    if (i + 1 < args.Length)
                        options.DbServerName = CleanPath(args[++i]);
                    break;
                case "--dbpwd":
                    if (i + 1 < args.Length)
                        options.DbPassword = CleanPath(args[++i]);
                    break;
                case "--debug":
                    options.Debug = true;
                    break;
                case "--help":
                case "-h":
                case "/?":
                    options.ShowHelp = true;
                    break;
            }
        }

        return options;
    }

    /// <summary>
    /// Strips surrounding whitespace and at most one double quote from each end; it is applied to
    /// every option value, not only paths. For input   "C:\Qlm Server"  the first trim leaves the
    /// quoted text, each quote check removes one quote, and the result is C:\Qlm Server. Null or
    /// empty input is returned unchanged.
    /// </summary>
    static string CleanPath(string arg)
    {
        if (string.IsNullOrEmpty(arg))
            return arg;

        arg = arg.Trim();

        // Remove leading "
        if (arg.StartsWith("\""))
            arg = arg.Substring(1);

        // Remove trailing "
        if (arg.EndsWith("\""))
            arg = arg.Substring(0, arg.Length - 1);

        // The second trim removes spaces that were inside the quotes, so " x " becomes x.
        return arg.Trim();
    }

    static void ShowHelp()
    {
        // Printed as one string with embedded CRLF line breaks, so the whole usage text is edited
        // in this single literal.
        Console.WriteLine("\r\nUsage:\r\n  QlmServerInstaller.exe [options]\r\n\r\nActions (choose one):\r\n  --install, -i           Run full installation (WebSockets, settings, pools, schema)\r\n  --uninstall, -u         Run uninstallation tasks\r\n  --websockets, -w        Enable WebSockets feature on Windows only\r\n  --upgrade-schema        Upgrade the database schema only\r\n  --create-pools          Create IIS application pools only\r\n  --update-settings       Update appsettings.json files only\r\n\r\nOptions:\r\n  --main-directory, -d    Specify the main installation directory\r\n                          (default: ..\\QlmLicenseServerNetCore relative to exe)\r\n  --connection-string, -c Override the database connection string\r\n  --comm-key              Override communication encryption key\r\n  --admin-key             Override admin encryption key\r\n  --webservice-url        Override web service URL\r\n  --debug                 Enable detailed debug logging\r\n  --help, -h              Show this help message\r\n\r\nExamples:\r\n  QlmServerInstaller.exe --install\r\n  QlmServerInstaller.exe --install --debug\r\n  QlmServerInstaller.exe --websockets\r\n  QlmServerInstaller.exe --upgrade-schema --webservice-url \"http://localhost/qlm/api\"\r\n  QlmServerInstaller.exe --update-settings --connection-string \"Server=.;Database=qlm;...\"\r\n");
    }
}
