using System;
using System.IO;
using QlmLicenseLib;

/// <summary>
/// QlmCli - QLM License Activation / Deactivation CLI utility.
/// </summary>
/// <remarks>
/// Usage:
///   QlmCli /settings &lt;xmlsettingsfile&gt; /activationKey &lt;key&gt; [/computerID &lt;id&gt;] /activate
///   QlmCli /settings &lt;xmlsettingsfile&gt; /activationKey &lt;key&gt; [/computerID &lt;id&gt;] /deactivate
///
/// Arguments:
///   /settings      Path to the QLM settings XML file (e.g. qlm.lw.xml)
///   /activationKey The activation key to activate or deactivate
///   /computerID    (Optional) The unique computer identifier. If omitted, the
///                  computer ID is derived automatically from the license
///                  binding type defined in the settings XML file.
///   /activate      Activate the license
///   /deactivate    Deactivate the license
///
/// Exit codes:
///   0  - Activation successful / license valid
///   1  - Activation failed / license not valid
///   2  - License has expired
///   3  - Usage error
///   10 - Deactivation successful
///   11 - Deactivation failed
/// </remarks>
class LicenseActivator
{
    /// <summary>
    /// Parses every option up front, then checks help, required arguments, the settings file and
    /// the computer ID before any call to the licensing server.
    /// </summary>
    static int Main(string[] args)
    {
        string settingsFile = GetArgumentValue(args, "/settings");
        string key = GetArgumentValue(args, "/activationKey");
        string computerID = GetArgumentValue(args, "/computerID");
        bool activate = HasArgument(args, "/activate");
        bool deactivate = HasArgument(args, "/deactivate");
        string email = GetArgumentValue(args, "/email");
        string userdata = GetArgumentValue(args, "/userdata");
        string affiliateid = GetArgumentValue(args, "/affiliateid");
        // Present-or-absent flags take no value, so a word after them is never consumed as their
        // argument.
        bool incrementActivationCount = HasArgument(args, "/incrementActivationCount");
        string enforceProductProperties = GetArgumentValue(args, "/enforceProductProperties");

        // Help / usage
        if (HasArgument(args, "/?") || HasArgument(args, "/help"))
        {
            // Help returns the usage-error code 3, so scripts cannot tell a help request from a
            // bad call.
            PrintUsage();
            return 3;
        }

        // Validate required arguments
        if (string.IsNullOrEmpty(settingsFile) || string.IsNullOrEmpty(key) || (!activate && !deactivate))
        {
            Console.Error.WriteLine("Error: Missing required arguments.");
            Console.Error.WriteLine();
            PrintUsage();
            return 3;
        }

        // Checked before the engine is built, so a missing path reports its own message instead of
        // a load exception.
        if (!File.Exists(settingsFile))
        {
            Console.Error.WriteLine("Error: Settings file not found: " + settingsFile);
            return 3;
        }

        // Create the license engine
        QlmLicense qlmLicense = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
        qlmLicense.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;

        try
        {
            // Settings are loaded before validation, and both sit in the try so any load or
            // signature exception maps to exit code 3.
            qlmLicense.LoadSettings(settingsFile);

            // Ensure the settings file has been signed and is valid
            if (!qlmLicense.ValidateSettingsFile(settingsFile, out string invalidResultsFile))
            {
                Console.Error.WriteLine("Error: Settings file validation failed: " + invalidResultsFile);
                return 3;
            }
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine("Error loading settings file: " + ex.Message);
            return 3;
        }

        // Resolve the computer ID if none was supplied. The license binding in
        // the settings XML determines how the ID is derived.
        if (string.IsNullOrEmpty(computerID))
        {
            ELicenseBinding licenseBinding = qlmLicense.LicenseBinding;
            // With a UserDefined binding the ID cannot be derived, so activation needs it
            // explicitly; deactivation goes on with an empty ID.
            if (activate && licenseBinding == ELicenseBinding.UserDefined)
            {
                Console.Error.WriteLine("Error: /computerID is required when activating with a UserDefined license binding.");
                return 3;
            }

            if (licenseBinding != ELicenseBinding.UserDefined)
            {
                // Overwrites the empty value so activation and release use the same derived ID.
                computerID = qlmLicense.GetComputerID(licenseBinding);
                if (string.IsNullOrEmpty(computerID))
                {
                    Console.Error.WriteLine("Error: Could not derive a computer ID from the license binding. Please supply /computerID explicitly.");
                    return 3;
                }
            }
        }

        string operationResults = string.Empty;

        if (activate)
        {
            // Determine the computer type (Physical / Virtual)
            QlmHardware hw = new QlmHardware();
            // Reported to the server as Physical or Virtual along with the activation.
            EComputerType eComputerType = hw.RunningOnVM() ? EComputerType.VM : EComputerType.PC;

            // Perform the activation.
            qlmLicense.ActivateLicenseForUserEx4(
                qlmLicense.DefaultWebServiceUrl,
                key,
                email,
                computerID,
                Environment.MachineName,
                qlmLicense.Version,
                userdata,
                affiliateid,
                eComputerType,
                true,
                incrementActivationCount,
                enforceProductProperties,
                out operationResults);

            ILicenseInfo licenseInfo = new LicenseInfo();
            string resultsMessage = string.Empty;
            // Success stores keys and returns 0; on failure resultsMessage still carries the
            // server's text for the error output.
            if (qlmLicense.ParseResults(operationResults, ref licenseInfo, ref resultsMessage))
            {
                // Store the license locally
                string computerKey = licenseInfo.ComputerKey;
                // Stores the typed activation key with the computer key the server returned.
                qlmLicense.StoreKeys(key, computerKey);

                const int segLen1 = 5;
                const int segLen2 = 9;

                // displayKey is computed but not printed; computerKey must be non-null here or
                // Trim throws.
                string displayKey = QlmLicense.FormatLicenseKey(computerKey.Trim(), segLen1, segLen2);

                if (!string.IsNullOrEmpty(resultsMessage))
                {
                    Console.WriteLine(resultsMessage);
                }

                return 0;
            }

            // Checks status bit 64 to split an expired licence (2) from other failures (1).
            if (AnyFlagMatches((int)qlmLicense.GetStatus(), 64))
            {
                Console.Error.WriteLine("Activation failed: license has expired. " + resultsMessage);
                return 2;
            }

            Console.Error.WriteLine("Activation failed: " + resultsMessage);
            return 1;
        }

        if (deactivate)
        {
            // Perform the deactivation
            qlmLicense.ReleaseLicense(qlmLicense.DefaultWebServiceUrl, key, computerID, out operationResults);

            ILicenseInfo licenseInfo = new LicenseInfo();
            string resultsMessage = string.Empty;
            // Local keys are deleted only when the server confirms the release, so a failed
            // release leaves the stored licence in place.
            if (qlmLicense.ParseResults(operationResults, ref licenseInfo, ref resultsMessage))
            {
                // Delete the stored license
                qlmLicense.DeleteKeys();

                if (!string.IsNullOrEmpty(resultsMessage))
                {
                    Console.WriteLine(resultsMessage);
                }

                return 10;
            }

            Console.Error.WriteLine("Deactivation failed: " + resultsMessage);
            return 11;
        }

        // Only reachable if neither mode is set, which the earlier check already rejects.
        return 11;
    }

    /// <summary>
    /// Returns the value following the given flag (case-insensitive), or empty.
    /// </summary>
    internal static string GetArgumentValue(string[] args, string flag)
    {
        // Stops one short of the end because a flag needs a following value; a trailing flag
        // yields empty, and the first match wins on duplicates.
        for (int i = 0; i < args.Length - 1; i++)
        {
            if (string.Equals(args[i], flag, StringComparison.OrdinalIgnoreCase))
            {
                // The next token is returned even if it is another flag, so "/settings /activate"
                // gives "/activate" as the path.
                return args[i + 1];
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns true if the given flag is present (case-insensitive).
    /// </summary>
    internal static bool HasArgument(string[] args, string flag)
    {
        foreach (string arg in args)
        {
            if (string.Equals(arg, flag, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when value's bits are a subset of flags or flags' bits are a subset of value. With
    /// flags 64, value 0 gives true, 64 and 96 give true, 32 gives false.
    /// </summary>
    internal static bool AnyFlagMatches(int value, int flags)
    {
        return ((value & flags) == value) || ((value & flags) == flags);
    }

    internal static void PrintUsage()
    {
        Console.WriteLine("Usage:");
        Console.WriteLine("  QlmCli /settings <xmlfile> /activationKey <key> [/computerID <id>] /activate");
        Console.WriteLine("  QlmCli /settings <xmlfile> /activationKey <key> [/computerID <id>] /deactivate");
        Console.WriteLine();
        Console.WriteLine("Arguments:");
        Console.WriteLine("  /settings      Path to the QLM settings XML file (e.g. qlm.lw.xml)");
        Console.WriteLine("  /activationKey The activation key to activate or deactivate");
        Console.WriteLine("  /computerID    (Optional) The unique computer identifier.");
        Console.WriteLine("                 If omitted, the computer ID is derived from the license");
        Console.WriteLine("                 binding type defined in the settings XML file.");
        Console.WriteLine("  /activate      Activate the license");
        Console.WriteLine("  /deactivate    Deactivate the license");
        Console.WriteLine("  /email         (Optional) The email address of the user.");
        Console.WriteLine("  /userdata      (Optional) User-defined data to associate with the license.");
        Console.WriteLine("  /affiliateid   (Optional) The affiliate ID associated with the license.");
        Console.WriteLine("  /incrementActivationCount");
        Console.WriteLine("                 (Optional) Flag to increment the activation count.");
        Console.WriteLine("  /enforceProductProperties");
        Console.WriteLine("                 (Optional) Enforce product properties during activation.");
        Console.WriteLine();
        Console.WriteLine("Exit codes:");
        Console.WriteLine("  0   Activation successful / license valid");
        Console.WriteLine("  1   Activation failed / license not valid");
        Console.WriteLine("  2   License has expired");
        Console.WriteLine("  3   Usage error (missing/invalid arguments or settings file error)");
        Console.WriteLine("  10  Deactivation successful");
        Console.WriteLine("  11  Deactivation failed");
    }
}
