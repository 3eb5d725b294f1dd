/*
 * Checks a license given as file content and can also start external programs.
 * ValidateLicenseFileContent validates the content locally, falling back to one online activation.
 * It then loads the content into a license-info object, compares keys and turns status flags into
 * a verdict through ResolveLicenseStatus. When online validation is on, it confirms with the
 * server and may re-register the computer ID. ValidateLicenseKey fetches and parses server content
 * and stores it when ResolveLicenseStatus accepts it. LaunchProcessEx wraps StartShellProcess and
 * retries without elevation when the elevation prompt is declined.
 */
#region

using System;
using System.ComponentModel;
using System.Diagnostics;

#endregion

namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        #region QlmLicense COM Members

        /// <summary>
        /// Returns true only when the content validates, any caller-supplied key matches, the
        /// resolved status is valid and, with online validation on, the server agrees; a refresh
        /// through ValidateAndUpdateComputerID can also decide the result. licenseInfo is always a
        /// fresh object, and most failure paths write their error text into it rather than
        /// throwing.
        /// </summary>
        public virtual bool ValidateLicenseFileContent(string webServiceUrl, string licenseFileContent,
            string activationKey, string computerID, ELicenseBinding licenseBinding, out ILicenseInfo licenseInfo)
        {
            var bLicenseValid = false;
            var bRefreshFromServer = false;
            var forceServerDownload = false;
            var needsRefresh = false;
            var error = string.Empty;
            var licenseKey = string.Empty;
            var serverErrorCode = EServerErrorCode.NoError;
            var serverError = string.Empty;

            licenseInfo = LicenseInfoFactory.Create();
            // The same resource string is stripped from the key read out of the file, so the
            // comparison on the mismatch check sees both keys in the same form.
            activationKey = StringReplacer.Replace(activationKey, StringResourceLookup.GetString(40230), "");

            // An empty computer ID is derived from the binding, so callers may pass null or empty.
            if (string.IsNullOrEmpty(computerID))
            {
                computerID = GetComputerID(licenseBinding);
            }

            if (!string.IsNullOrEmpty(licenseFileContent))
            {
                var bValidateLicense = SettingsValidator.Validate(this, licenseFileContent,
                    SettingsPathProvider.GetPath(this), ref error);

                // When local validation fails, a single online activation is tried; on success the
                // content is replaced by what the registry now holds and validated again, and a
                // second failure falls through to the error branch.
                if (!bValidateLicense)
                {
                    if (IsOnlineValidationEnabled() && !string.IsNullOrEmpty(activationKey))
                    {
                        if (ActivateOnline(webServiceUrl, activationKey, computerID, ref error))
                        {
                            licenseFileContent = GetActivationKeyFileContentFromRegistry();

                            bValidateLicense = SettingsValidator.Validate(this, licenseFileContent,
                                SettingsPathProvider.GetPath(this), ref error);
                        }
                    }
                }

                if (bValidateLicense)
                {
                    LicenseInfoLoader.Load(licenseInfo, licenseFileContent, computerID);
                    licenseKey = StringReplacer.Replace(KeyDecoder.GetActivationKey(licenseInfo),
                        StringResourceLookup.GetString(40230), "");

                    // With an empty activation key any key in the file is accepted. A mismatch
                    // returns before status resolution, so forceServerDownload stays false and the
                    // manager update at the end is skipped.
                    if (!string.IsNullOrEmpty(activationKey))
                    {
                        if (activationKey != licenseKey)
                        {
                            LicenseErrorWriter.Write(licenseInfo,
                                MessageFormatterEx.Format(LicenseMessages.GetKeyMismatchFormat(), activationKey, licenseKey));
                            return false;
                        }
                    }

                    var licenseData = LicenseInfoSerializer.Serialize(licenseInfo);
                    int licenseStatus;
                    // computerID goes by ref because ResolveLicenseStatus replaces it for every
                    // binding except UserDefined, and the server call below must use that derived
                    // ID.
                    bLicenseValid = ResolveLicenseStatus(licenseKey, licenseData, ref computerID, licenseBinding,
                        ref forceServerDownload, ref error, out needsRefresh, out licenseStatus);

                    if (bLicenseValid && IsOnlineValidationEnabled())
                    {
                        var serverLicenseInfo = LicenseInfoFactory.Create();

                        // On a server failure, a computer/key mismatch recorded in licenseInfo
                        // gets one attempt to re-register the computer ID, returning true at once
                        // if that succeeds; every other failure copies the server's error text and
                        // code into licenseInfo and returns false.
                        if (!LicenseValidationClient.Validate(this, string.Empty, licenseKey, licenseData, computerID,
                            ServerErrorDefaults.Get(), true, ref serverLicenseInfo, ref serverErrorCode, ref serverError))
                        {
                            if (ErrorCodeReader.Read(licenseInfo) == EServerErrorCode.License_ComputerKeyMismatch)
                            {
                                if (ValidateAndUpdateComputerID(webServiceUrl, licenseKey, computerID))
                                {
                                    return true;
                                }
                            }

                            LicenseErrorWriter.Write(licenseInfo, serverError);
                            ServerErrorWriter.Write(licenseInfo, serverErrorCode);
                            return false;
                        }

                        // Any one of three signs from the server marks the license for refresh:
                        // the expiry comparison against DateTime.MinValue, a non-empty product
                        // name, or a days-remaining value other than -1.
                        if (serverErrorCode == EServerErrorCode.NoError)
                        {
                            bRefreshFromServer =
                                OfflineDateComparer.Compare(ExpiryReader.Read(serverLicenseInfo), DateTime.MinValue)
                                || !string.IsNullOrEmpty(ProductNameReader.Read(serverLicenseInfo))
                                || DaysRemainingReader.Read(serverLicenseInfo) != -1;
                        }
                    }
                    else
                    {
                        // Reached when the status is invalid or online validation is off. When the
                        // stored license changed, status 512 overwrites the resolved status.
                        LicenseErrorWriter.Write(licenseInfo, error);
                        LicenseStatusWriter.Write(licenseInfo, licenseStatus);

                        if (forceServerDownload)
                        {
                            LicenseStatusWriter.Write(licenseInfo, 512);
                        }
                    }

                    // The non-short-circuit | on two bools gives the same result as ||. A refresh
                    // replaces the verdict: a status with flag 32 yields false with needsRefresh
                    // true, and a successful ValidateAndUpdateComputerID turns that into true.
                    if ((needsRefresh | bRefreshFromServer) && IsOnlineValidationEnabled())
                    {
                        bLicenseValid = ValidateAndUpdateComputerID(webServiceUrl, licenseKey, computerID);
                    }
                }
                else
                {
                    LicenseErrorWriter.Write(licenseInfo, error);
                }
            }
            else
            {
                LicenseErrorWriter.Write(licenseInfo, LicenseMessages.GetMissingLicenseMessage());
            }

            // After a stored-license change the public key, license data and computer data from
            // licenseInfo are pushed into netLicenseMgr; any exception is swallowed, so the
            // returned verdict is unaffected.
            if (forceServerDownload && !string.IsNullOrEmpty(KeyDecoder.GetActivationKey(licenseInfo)))
            {
                try
                {
                    LicenceManagerSettings.ApplyKey(netLicenseMgr,
                        FeatureParser2.Parse(this, LicenseKeyReader.GetPublicKey(licenseInfo)));
                    LicenceManagerSettings.ApplyLicenseData(netLicenseMgr, LicenseDataReader.GetLicenseData(licenseInfo));
                    LicenceManagerSettings.ApplyComputerData(netLicenseMgr, LicenseDataReader.GetComputerData(licenseInfo));
                }
                catch
                {
                }
            }

            return bLicenseValid;
        }

        /// <summary>
        /// Fails straight away when QueryServerInfo fails. Otherwise it fetches content, parses it,
        /// and resolves its status with UserDefined binding, which leaves computerID unchanged. The
        /// license is written only when that status is valid.
        /// </summary>
        private bool ValidateLicenseKey(string webServiceUrl, string activationKey, string computerID)
        {
            var bLicenseValid = false;
            var licenseData = string.Empty;
            var response = string.Empty;
            var serverDate = DateTime.MinValue;

            if (!QueryServerInfo(webServiceUrl, ref response, ref serverDate))
            {
                return false;
            }

            // QueryServerInfo filled response, so it is cleared before being reused as the fetch
            // output.
            response = string.Empty;
            FetchLicenseContent(webServiceUrl, activationKey, computerID, out response);

            var licenseInfo = LicenseInfoFactory.Create();
            var parseError = string.Empty;

            if (LicenseResponseParser.Parse(this, response, ref licenseInfo, ref parseError))
            {
                licenseData = LicenseInfoSerializer.Serialize(licenseInfo);

                var bForceServerDownload = false;
                var lastError = string.Empty;
                bool needsRefresh;
                int licenseStatus;

                bLicenseValid = ResolveLicenseStatus(activationKey, licenseData, ref computerID,
                    ELicenseBinding.UserDefined, ref bForceServerDownload, ref lastError, out needsRefresh,
                    out licenseStatus);

                if (bLicenseValid)
                {
                    LicenseWriter2.Write(this, activationKey, licenseData);
                }
            }

            return bLicenseValid;
        }

        /// <summary>
        /// licenseData takes precedence over activationKey as the key to check; when both are empty
        /// it returns false with status 1 and never touches lastError or computerID. The status is
        /// read from this instance only after the key has been checked.
        /// </summary>
        private bool ResolveLicenseStatus(string activationKey, string licenseData, ref string computerID,
            ELicenseBinding licenseBinding, ref bool bForceServerDownload, ref string lastError,
            out bool needsRefresh, out int licenseStatus)
        {
            var bLicenseValid = false;
            needsRefresh = false;
            licenseStatus = 1;
            bForceServerDownload = false;

            var key = licenseData;
            if (string.IsNullOrEmpty(key))
            {
                key = activationKey;
                if (string.IsNullOrEmpty(key))
                {
                    return false;
                }
            }

            if (licenseBinding == ELicenseBinding.UserDefined)
            {
                lastError = ValidationErrorBuilder.Build(this, key, computerID);
            }
            else
            {
                computerID = GetComputerID(licenseBinding);
                lastError = ValidateBindingKey(key, licenseBinding, false, false);
            }

            licenseStatus = (int)LicenseFlagsProvider.GetStatus(this);

            // Precedence: any of flags 8, 16, 256, 1024 or 128 means invalid; otherwise 32 means
            // invalid with refresh; otherwise 4 means valid unless 64 is also set (then invalid
            // with refresh); otherwise 2 means valid; any other status stays invalid. For example,
            // a status carrying 4 and 64 but none of the earlier flags ends invalid with
            // needsRefresh true.
            if (FlagChecker.HasFlag(licenseStatus, 8) || FlagChecker.HasFlag(licenseStatus, 16) ||
                FlagChecker.HasFlag(licenseStatus, 256) || FlagChecker.HasFlag(licenseStatus, 1024) ||
                FlagChecker.HasFlag(licenseStatus, 128))
            {
                bLicenseValid = false;
            }
            else if (FlagChecker.HasFlag(licenseStatus, 32))
            {
                bLicenseValid = false;
                needsRefresh = true;
            }
            else if (FlagChecker.HasFlag(licenseStatus, 4))
            {
                if (FlagChecker.HasFlag(licenseStatus, 64))
                {
                    bLicenseValid = false;
                    needsRefresh = true;
                }
                else
                {
                    bLicenseValid = true;
                }
            }
            else if (FlagChecker.HasFlag(licenseStatus, 2))
            {
                bLicenseValid = true;
            }

            // A valid verdict is withdrawn when the stored license data has changed, and
            // bForceServerDownload is set instead; the caller reacts by writing status 512 and
            // reapplying settings to the manager.
            if (bLicenseValid)
            {
                if (IsStoredLicenseChanged(GetStoredLicenseData()))
                {
                    bForceServerDownload = true;
                    bLicenseValid = false;
                }
            }

            return bLicenseValid;
        }

        /// <summary>
        /// The empty working directory makes StartShellProcess leave WorkingDirectory at its
        /// default.
        /// </summary>
        public int LaunchProcess(string exeFilename, string args, bool bWait, bool elevatedPrivileges)
        {
            return LaunchProcessEx(exeFilename, args, bWait, elevatedPrivileges, string.Empty);
        }

        /// <summary>
        /// Returns -2 on failure; otherwise returns StartShellProcess's value, which is the exit
        /// code when waiting and -1 when not. Only non-Win32 exceptions are logged. An exception
        /// thrown by the retry inside the catch block is not caught by the sibling handler and
        /// reaches the caller.
        /// </summary>
        public int LaunchProcessEx(string exeFilename, string args, bool bWait, bool elevatedPrivileges, string workingDirectory)
        {
            var result = -1;
            var hr = 0;
            try
            {
                hr = StartShellProcess(exeFilename, args, bWait, elevatedPrivileges, workingDirectory);
            }
            catch (Win32Exception e)
            {
                // retry without elevation when the elevation prompt was declined
                if (e.NativeErrorCode == 1223 && elevatedPrivileges) // 1223 == ERROR_CANCELLED
                {
                    hr = StartShellProcess(exeFilename, args, bWait, false, workingDirectory);
                }
                else
                {
                    result = -2;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(ExceptionMessageFormatter.Format(ex));
                result = -2;
                return result;
            }

            return (result == -1) ? hr : result;
        }

        private int StartShellProcess(string exeFilename, string args, bool bWait,
            bool elevatedPrivileges, string workingDirectory)
        {
            // Both file name and arguments pass through the path normalizer. UseShellExecute is
            // set true only on the elevated path; otherwise it keeps the framework default.
            var s = new ProcessStartInfo();
            s.FileName = PathNormalizer.Normalize(exeFilename);
            s.Arguments = PathNormalizer.Normalize(args);
            s.WindowStyle = ProcessWindowStyle.Normal;

            if (!string.IsNullOrEmpty(workingDirectory))
            {
                s.WorkingDirectory = workingDirectory;
            }

            if (elevatedPrivileges)
            {
                s.Verb = StringResourceLookup.GetString(39870);
                s.UseShellExecute = true;
            }
            else
            {
                s.Verb = StringResourceLookup.GetString(39538);
            }

            // Disposing the Process releases only the handle, so a process started without waiting
            // keeps running after -1 is returned.
            using (var p = new Process())
            {
                p.StartInfo = s;
                p.Start();

                if (!bWait)
                {
                    return -1;
                }

                p.WaitForExit();
                return p.ExitCode;
            }
        }

        /// <summary>
        /// licenseContent gathers only error text: it stays empty when every attempted activation
        /// succeeds, and failure messages are appended in order, first the admin-mode activation,
        /// then the alternate server. The two steps are independent, so both can run and both can
        /// add text.
        /// </summary>
        private void FetchLicenseContent(string webServiceUrl, string activationKey, string computerID,
            out string licenseContent)
        {
            var error = string.Empty;
            var alternateError = string.Empty;
            licenseContent = string.Empty;

            if (AdminModeChecker.IsEnabled(this))
            {
                if (!ActivateOnline(webServiceUrl, activationKey, computerID, ref error))
                {
                    DiagnosticLogger.Log(1, 710, StringResourceLookup.GetString(37224),
                        MessageFormatter.Format(StringResourceLookup.GetString(37238), error));
                    licenseContent = string.Concat(licenseContent, error);
                }
            }

            if (IsAlternateActivationEnabled())
            {
                if (!ActivateWithAlternateServer(webServiceUrl, activationKey, ref alternateError))
                {
                    licenseContent = string.Concat(licenseContent, alternateError);
                    DiagnosticLogger.Log(1, 715, StringResourceLookup.GetString(37224),
                        MessageFormatter.Format(StringResourceLookup.GetString(37162), alternateError));
                }
            }
        }

        #endregion
    }
}
