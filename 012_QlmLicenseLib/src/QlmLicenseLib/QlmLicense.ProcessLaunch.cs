/*
 * Validates license file content and activation keys against local status flags and, in online
 * mode, the web service, and starts external processes. ValidateLicenseFileContent checks the
 * file, may reactivate and reload it online, compares keys, then asks EvaluateLicenseFlags to turn
 * the bit-flag status from GetStatus into a pass or fail plus a request for a server-side revoke
 * or downgrade. VerifyLicenseStatus follows a similar path from a server response and stores keys
 * on success. LaunchProcess delegates to LaunchProcessEx, which retries once without elevation
 * when an elevated start is refused.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace QlmLicenseLib;

public partial class QlmLicense : IQlmLicense, IDisposable
{
    /// <summary>
    /// Returns true only when the file validates, its key matches any key passed in,
    /// EvaluateLicenseFlags passes and, online, the consume call succeeds; a revoke-or-downgrade
    /// call can still override that result. licenseInfo is assigned before any other work, so it is
    /// non-null on every return.
    /// </summary>
    public virtual bool ValidateLicenseFileContent(string webServiceUrl,
                                                   string licenseFileContent,
                                                   string activationKey,
                                                   string computerID,
                                                   ELicenseBinding licenseBinding,
                                               out ILicenseInfo licenseInfo)
    {
        bool returnValue = false;
        bool licenseIsBad = false;
        bool isExpired = false;
        bool needsServerCheck = false;
        int status;

        string message = "";

        licenseInfo = LicenseInfoFactory.Create();
        // Removes the resolved text from the key; the file's key is stripped the same way below so
        // the two compare equal.
        activationKey = activationKey.Replace(MessageKeys.Resolve(113026), "");

        // An empty computer ID is derived from the binding so later calls always receive one.
        if (string.IsNullOrEmpty(computerID))
            computerID = GetComputerID(licenseBinding);

        if (!string.IsNullOrEmpty(licenseFileContent))
        {
            bool hasLicenseInfo = ValidateLicenseFileContent(licenseFileContent, GetValidationEncryptionKey(), out message);
            if (hasLicenseInfo)
            {
                if (IsInOnlineMode() && !string.IsNullOrEmpty(activationKey))
                {
                    // A successful reactivation replaces the content with the freshly fetched
                    // file, which must validate again; if it fails, its message is logged instead.
                    if (refConnectWebServiceActivation(webServiceUrl, activationKey, computerID, ref message))
                    {
                        licenseFileContent = GetLicenseFileContent();
                        hasLicenseInfo = ValidateLicenseFileContent(licenseFileContent, GetValidationEncryptionKey(), out message);
                    }
                }
            }

            if (hasLicenseInfo)
            {
                licenseInfo.Load(licenseFileContent, computerID);
                string licenseActivationKey = licenseInfo.ActivationKey.Replace(MessageKeys.Resolve(113026), "");

                if (!string.IsNullOrEmpty(activationKey))
                {
                    // Compared only when the caller supplied a key; a mismatch returns early and
                    // skips the expiry data copy at the end.
                    if (activationKey != licenseActivationKey)
                    {
                        licenseInfo.AppendLog(string.Format(StringResources.ActivationKeyMismatch(), activationKey, licenseActivationKey));
                        return false;
                    }
                }

                string computerKey = licenseInfo.ComputerKey;
                // computerID is passed by ref because, for bindings other than UserDefined,
                // EvaluateLicenseFlags overwrites it with the value from GetComputerID.
                returnValue = EvaluateLicenseFlags(licenseActivationKey, computerKey, ref computerID, licenseBinding, ref isExpired, ref message, out needsServerCheck, out status);

                if (returnValue && IsInOnlineMode())
                {
                    ILicenseInfo onlineLicInfo = LicenseInfoFactory.Create();
                    EServerErrorCode serverLicenseError;
                    string serverMessage;

                    // Consume is called with an empty URL rather than webServiceUrl. On failure, a
                    // recorded computer-key mismatch followed by a successful revoke or downgrade
                    // returns true; otherwise the server message and error are recorded and the
                    // method fails.
                    if (!refConnectWebServiceConsume(string.Empty, licenseActivationKey, computerKey, computerID, Environment.MachineName, true, ref onlineLicInfo, out serverLicenseError, out serverMessage))
                    {
                        if (licenseInfo.GetLastServerError() == EServerErrorCode.License_ComputerKeyMismatch)
                        {
                            if (WebserviceRevokeorDowngradeEx(webServiceUrl, licenseActivationKey, computerID))
                                return true;
                        }

                        licenseInfo.AppendLog(serverMessage);
                        licenseInfo.SetLastServerError(serverLicenseError);
                        return false;
                    }

                    if (serverLicenseError == EServerErrorCode.NoError)
                    {
                        // After a reply with no error, the license counts as bad when the server
                        // reports any expiration date other than DateTime.MinValue, a non-empty
                        // end user, or a version other than -1.
                        licenseIsBad = onlineLicInfo.ExpirationDate != DateTime.MinValue;
                        if (!licenseIsBad)
                        {
                            licenseIsBad = !string.IsNullOrEmpty(onlineLicInfo.EndUser) || onlineLicInfo.Version != -1;
                        }
                    }
                }
                else
                {
                    // Reached when the local check failed or the object is offline; an expired
                    // license overrides the status with 512.
                    licenseInfo.AppendLog(message);
                    licenseInfo.SetStatus(status);
                    if (isExpired)
                        licenseInfo.SetStatus(512);
                }

                if ((needsServerCheck || licenseIsBad) && IsInOnlineMode())
                {
                    // The revoke-or-downgrade result replaces returnValue, so it can turn a failed
                    // check into success or a pass into failure.
                    returnValue = WebserviceRevokeorDowngradeEx(webServiceUrl, licenseActivationKey, computerID);
                }
            }
            else
                licenseInfo.AppendLog(message);
        }
        else
            licenseInfo.AppendLog(StringResources.invalidLicenseFile());

        // Expired licenses that still carry a key copy features, expiry date and edition into
        // netLicenseMgr; any exception there is swallowed and returnValue stays false.
        if (isExpired && !string.IsNullOrEmpty(licenseInfo.ActivationKey))
        {
            try
            {
                netLicenseMgr.Features = ConvertFeatureList(licenseInfo.Features);
                netLicenseMgr.ExpiryDate = licenseInfo.ExpiryDate;
                netLicenseMgr.Edition = licenseInfo.Edition;
            }
            catch { }
        }

        return returnValue;
    }

    private bool VerifyLicenseStatus(string webServiceUrl, string activationKey, string computerID)
    {
        bool returnValue = false;
        string computerKey = string.Empty;
        string response = string.Empty;
        DateTime serverDate;

        // A failed version call ends the check at once; the response it filled is then replaced by
        // the message output of UpdateProductDetails, and that is what ParseLicenseResponse reads.
        if (!refConnectWebServiceToGetVersionInformation(webServiceUrl, out response, out serverDate))
            return false;

        UpdateProductDetails(webServiceUrl, activationKey, computerID, out response);

        ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
        string message = string.Empty;

        if (ParseLicenseResponse(response, ref licenseInfo, ref message))
        {
            computerKey = licenseInfo.ComputerKey;

            bool isExpired = false;
            string validationMessage = string.Empty;
            bool needsServerCheck;
            int status;

            // UserDefined binding makes EvaluateLicenseFlags validate against the given computerID
            // without replacing it.
            returnValue = EvaluateLicenseFlags(activationKey, computerKey, ref computerID, ELicenseBinding.UserDefined, ref isExpired, ref validationMessage, out needsServerCheck, out status);
            // Keys are stored only when the flags pass and the license is not expired.
            if (returnValue)
                StoreActivationKeys(activationKey, computerKey);
        }

        return returnValue;
    }

    private bool EvaluateLicenseFlags(string activationKey, string computerKey, ref string computerID,
                                      ELicenseBinding licenseBinding,
                                      ref bool isExpired,
                                      ref string message,
                                      out bool needsServerCheck,
                                      out int status)
    {
        // When both keys are empty the method returns false before validating, leaving status at
        // 1.
        bool returnValue = false;
        isExpired = false;
        needsServerCheck = false;
        status = 1;

        string licenseKey = computerKey;
        if (string.IsNullOrEmpty(licenseKey))
        {
            licenseKey = activationKey;
            if (string.IsNullOrEmpty(licenseKey))
                return false;
        }

        // UserDefined validates against the caller's ID; every other binding validates by binding
        // and then replaces computerID.
        if (licenseBinding == ELicenseBinding.UserDefined)
        {
            message = ValidateLicenseEx(licenseKey, computerID);
        }
        else
        {
            message = ValidateLicenseEx(licenseKey, licenseBinding, false, false);
            computerID = GetComputerID(licenseBinding);
        }

        status = (int)GetStatus();

        // Any of these bits fails the check outright, whatever else is set. Worked: status 6 has 4
        // without 64, so it passes; 68 has 4 and 64, so it fails with needsServerCheck; 10 has 2
        // but also 8, so it fails.
        bool isInvalid = (status & 8) != 0
                         || (status & 16) != 0
                         || (status & 256) != 0
                         || (status & 1024) != 0
                         || (status & 128) != 0;

        if (isInvalid)
        {
            returnValue = false;
        }
        else if ((status & 32) != 0)
        {
            // Bit 32 fails the check but asks the caller to revoke or downgrade through the
            // server.
            returnValue = false;
            needsServerCheck = true;
        }
        else if ((status & 4) != 0)
        {
            if ((status & 64) != 0)
            {
                returnValue = false;
                needsServerCheck = true;
            }
            else
                returnValue = true;
        }
        else if ((status & 2) != 0)
        {
            returnValue = true;
        }

        // A passing license past its expiry date becomes a failure with isExpired set, letting
        // callers tell expiry apart from invalidity.
        if (returnValue && IsExpired(GetExpiryDate()))
        {
            isExpired = true;
            returnValue = false;
        }

        return returnValue;
    }

    public int LaunchProcess(string exeFilename, string args, bool bWait, bool elevatedPrivileges)
    {
        return LaunchProcessEx(exeFilename, args, bWait, elevatedPrivileges, string.Empty);
    }

    public int LaunchProcessEx(string exeFilename, string args, bool bWait, bool elevatedPrivileges, string workingDirectory)
    {
        // -2 marks a start failure; -1 comes back from StartProcessInternal when it does not wait.
        int exitCode = -1;

        try
        {
            return StartProcessInternal(exeFilename, args, bWait, elevatedPrivileges, workingDirectory);
        }
        catch (Win32Exception ex)
        {
            // Native code 1223 on an elevated start triggers one retry without elevation; that
            // retry runs inside the catch block, so its exceptions reach the caller.
            if (ex.NativeErrorCode == 1223 && elevatedPrivileges)
                return StartProcessInternal(exeFilename, args, bWait, false, workingDirectory);

            exitCode = -2;
        }
        catch (Exception ex)
        {
            // Other exceptions are only written to the console before returning -2.
            Console.WriteLine(ex.Message);
            exitCode = -2;
        }

        return exitCode;
    }

    private int StartProcessInternal(string exeFilename, string args, bool bWait, bool elevatedPrivileges, string workingDirectory)
    {
        Process process;
        int exitCode;

        ProcessStartInfo startInfo = new ProcessStartInfo();

        // File name and arguments both pass through PathNormalizer before the start.
        startInfo.FileName = PathNormalizer.Normalize(exeFilename);
        startInfo.Arguments = PathNormalizer.Normalize(args);
        startInfo.WindowStyle = ProcessWindowStyle.Normal;

        if (!string.IsNullOrEmpty(workingDirectory))
            startInfo.WorkingDirectory = workingDirectory;

        // Elevation sets a resolved verb and UseShellExecute; the non-elevated branch sets another
        // verb and leaves UseShellExecute at its default.
        if (elevatedPrivileges)
        {
            startInfo.Verb = MessageKeys.Resolve(112049);
            startInfo.UseShellExecute = true;
        }
        else
            startInfo.Verb = MessageKeys.Resolve(112032);

        using (process = new Process())
        {
            process.StartInfo = startInfo;

            process.Start();
            // Without waiting the exit code is unknown, so -1 is returned; disposing the Process
            // releases only the handle, and the started program keeps running.
            if (bWait)
            {
                process.WaitForExit();
                exitCode = process.ExitCode;
            }
            else
                exitCode = -1;
        }

        return exitCode;
    }

    /// <summary>
    /// Runs a pending activation and then a pending product update; each failure appends its text
    /// to message and writes an event log entry with its own event ID, so message stays empty when
    /// both steps succeed or neither is pending.
    /// </summary>
    private void UpdateProductDetails(string webServiceUrl, string activationKey, string computerID, out string message)
    {
        string activationMessage = null;
        string productsMessage = null;

        message = string.Empty;

        if (HasPendingActivation())
        {
            if (!refConnectWebServiceActivation(webServiceUrl, activationKey, computerID, ref activationMessage))
            {
                message = message + activationMessage;
                EventLogger.Write(1, 710, MessageKeys.Resolve(112085), string.Format(MessageKeys.Resolve(111638), activationMessage));
            }
        }

        if (HasPendingProductUpdate())
        {
            if (!DownloadProductDetails(webServiceUrl, activationKey, ref productsMessage))
            {
                message = message + productsMessage;
                EventLogger.Write(1, 715, MessageKeys.Resolve(112085), string.Format(MessageKeys.Resolve(111682), productsMessage));
            }
        }
    }
}
