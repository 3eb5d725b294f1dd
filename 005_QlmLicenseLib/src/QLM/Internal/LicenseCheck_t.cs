/*
 * Validates the stored license at startup, validates a key pair against binding status flags,
 * queries and pings the license server, and reactivates a key. ValidateLicenseAtStartup reads the
 * stored keys into CustomerEmail and ActivationCode and runs the local check through
 * ActivationService. When server validation is enabled for License, it then checks the license on
 * the server and may activate the computer key or reactivate. ValidateLicense resolves a status
 * integer and tests its flags in a fixed priority order. The status properties, LicenseInfo,
 * LastServerError and LastServerMessage are instance state written by these methods and read by
 * later callers.
 */
using System;
using QlmLicenseLib;

namespace QLM.Internal
{
    /// <summary>
    /// class that performs the checks required by the API
    /// </summary>
    public partial class LicenseCheck
    {
        #region Methods

        /// <summary>
        /// invoked at startup of the client the the final validation of the license
        /// </summary>
        /// <param name="computerID">the computer id</param>
        /// <param name="returnMsg">returns the error message</param>
        /// <returns>true is the license is accepted otherwise returns false</returns>
        public bool ValidateLicenseAtStartup(string computerID, ELicenseBinding licenseBinding, ref bool needsActivation, ref string returnMsg)
        {
            bool isValid = false;
            bool isServerLicenseOk = false;
            string activationKey;
            string computerKey;

            // Outputs and status properties are reset first so an early return carries no values
            // from a previous call; ValidationCode -1 means no version was recorded.
            returnMsg = string.Empty;
            needsActivation = false;
            IsActivated = false;
            IsExpired = false;
            IsInGracePeriod = false;
            IsOfflineAllowed = false;
            IsRevoked = false;
            ValidationCode = -1;

            activationKey = string.Empty;
            computerKey = string.Empty;

            LicenseFileStore.ReadKeys(this, ref activationKey, ref computerKey);
            EventLogger3.Log(4, 30, ResourceStrings.GetString(51679), MessageFormatter3.Format(ResourceStrings.GetString(51591), activationKey, computerKey));

            // Stored keys only overwrite CustomerEmail and ActivationCode when non-empty, so
            // values already set on the instance survive an empty store.
            if (!StringChecks.IsNullOrEmpty(activationKey))
            {
                CustomerEmail = activationKey;
            }

            if (!StringChecks.IsNullOrEmpty(computerKey))
            {
                ActivationCode = computerKey;
            }

            // This turns a null CustomerEmail into an empty string; the check below rejects either
            // form.
            if (StringChecks.IsNullOrEmpty(CustomerEmail) && StringChecks.IsNullOrEmpty(ActivationCode))
            {
                CustomerEmail = "";
            }

            // Without a customer email nothing can be validated, even when ActivationCode is set;
            // the last error text is returned and the state writer is called with true.
            if (StringChecks.IsNullOrEmpty(CustomerEmail))
            {
                returnMsg = LastErrorReader.GetLastError();
                LicenseStateWriter.SetState(this, true);
                return false;
            }

            EventLogger3.Log(4, 35, ResourceStrings.GetString(51679), MessageFormatter3.Format(ResourceStrings.GetString(51526), CustomerEmail, ActivationCode));

            // computerID and needsActivation may be changed by this call and are used by the
            // server steps below.
            isValid = ActivationService.ValidateLicense(this, CustomerEmail, ActivationCode, ref computerID, licenseBinding, ref needsActivation, ref returnMsg);

            // If we have a valid license, we check it against the server data
            if (isValid && LicenseValidator.IsServerValidationEnabled(License))
            {
                // A fresh LicenseInfo is filled by reference from the server reply.
                LicenseInfo = LicenseInfoFactory.Create();

                if (!LicenseDownloader.ValidateOnServer(License, string.Empty, CustomerEmail, ActivationCode, computerID, ComputerIdProvider4.GetComputerName(), false,
                                                        ref LicenseInfo, ref LastServerError, ref LastServerMessage))
                {
                    // A computer key mismatch gets one activation attempt; success returns true at
                    // once, skipping the offline, trial and reactivation steps below.
                    if (LastServerError == EServerErrorCode.License_ComputerKeyMismatch)
                    {
                        if (ComputerKeyChecker.ActivateComputerKey(this, computerID, ref returnMsg))
                        {
                            return true;
                        }
                    }

                    // Any message from the failed activation attempt is replaced by the server
                    // message.
                    returnMsg = LastServerMessage;
                    return false;
                }

                if (LastServerError == EServerErrorCode.NoError)
                {
                    // The server data counts as acceptable if the expiry equals DateTime.MinValue,
                    // the product name is non-empty, or days left is not -1; for example, a set
                    // expiry with a product name and -1 days still passes.
                    isServerLicenseOk = DateComparer.AreEqual(ExpiryReader.GetExpiryDate(LicenseInfo), DateTime.MinValue)
                                        || !StringChecks.IsNullOrEmpty(ProductNameReader.GetProductName(LicenseInfo))
                                        || DaysRemainingReader.GetDaysLeft(LicenseInfo) != -1;
                }
            }

            // IsOfflineAllowed comes from the validation above, so an offline-allowed result can
            // still lead to activation here.
            if (IsOfflineAllowed || TrialChecker.IsTrialAllowed(this) || isServerLicenseOk)
            {
                // An empty ActivationCode that the license requires forces the invalid,
                // needs-activation result.
                if (StringChecks.IsNullOrEmpty(ActivationCode) && ActivationChecker.RequiresActivation(License, CustomerEmail))
                {
                    isValid = false;
                    needsActivation = true;
                }
                else if (LicenseValidator.IsServerValidationEnabled(License))
                {
                    // The activation result replaces isValid, so an earlier false can become true
                    // here.
                    isValid = ComputerKeyChecker.ActivateComputerKey(this, computerID, ref returnMsg);
                }
            }

            // Reactivation is attempted only for a still-valid license, and its result is final.
            if (isValid && OfflineChecker.IsReactivationDue(License))
            {
                isValid = ReactivationService.Reactivate(this, computerID, ref returnMsg);
            }

            return isValid;
        }

        /// <summary>
        /// validates a license
        /// </summary>
        /// <param name="activationKey">the activation key</param>
        /// <param name="computerKey">the computer key</param>
        /// <param name="computerID">the computer id</param>
        /// <param name="returnMsg">returns the error message</param>
        /// <returns>true is the license is accepted otherwise returns false</returns>
        public virtual bool ValidateLicense(string activationKey, string computerKey, ref string computerID, ELicenseBinding licenseBinding, ref bool needsActivation, ref string returnMsg)
        {
            bool isValid = false;
            string key;
            int ret;

            needsActivation = false;
            IsActivated = false;
            IsExpired = false;
            IsInGracePeriod = false;
            ValidationCode = -1;
            IsOfflineAllowed = false;

            // The computer key is preferred and the activation key is the fallback; if both are
            // empty, the method returns false with no message.
            key = computerKey;

            if (StringChecks.IsNullOrEmpty(key))
            {
                key = activationKey;

                if (StringChecks.IsNullOrEmpty(key))
                {
                    return false;
                }
            }

            // The validator receives both original keys, not only the chosen one.
            if (InputValidator.IsInvalid(this, activationKey, computerKey))
            {
                returnMsg = ResourceStrings.GetString(51829);
                return false;
            }

            // The returned status is a set of bit flags; computerID and returnMsg may be updated
            // by the resolver.
            ret = LicenseBindingResolver.Resolve(this, key, ref computerID, licenseBinding, ref returnMsg);

            EventLogger3.Log(4, 40, ResourceStrings.GetString(49521), MessageFormatter4.Format(ResourceStrings.GetString(49439), key, computerID, ret, returnMsg));

            // Flags are tested in priority order, so any of 8, 16, 256 or 128 rejects the key
            // whatever else is set; if no listed flag is set, isValid stays false.
            if (BindingFlagChecker.HasFlag(this, ret, 8)
                || BindingFlagChecker.HasFlag(this, ret, 16)
                || BindingFlagChecker.HasFlag(this, ret, 256)
                || BindingFlagChecker.HasFlag(this, ret, 128))
            {
                isValid = false;
            }
            else if (BindingFlagChecker.HasFlag(this, ret, 32))
            {
                IsOfflineAllowed = true;
                isValid = false;
            }
            else if (BindingFlagChecker.HasFlag(this, ret, 4))
            {
                // If the key is neither activated nor expired, both properties stay false.
                if (LicenseActivationChecker.IsActivated(License, key))
                {
                    IsActivated = true;
                    IsExpired = false;
                }
                else if (LicenseCheckResult.IsExpired(License, key))
                {
                    IsActivated = false;
                    IsExpired = true;
                }

                // Example: ret 68 (64|4) marks a grace period and isValid stays false; ret 4 alone
                // is valid and records the license version.
                if (BindingFlagChecker.HasFlag(this, ret, 64))
                {
                    isValid = false;
                    IsInGracePeriod = true;
                }
                else
                {
                    isValid = true;
                    ValidationCode = LicenseVersionReader.GetVersion(License);
                }
            }
            else if (BindingFlagChecker.HasFlag(this, ret, 2))
            {
                isValid = true;
            }
            else if (BindingFlagChecker.HasFlag(this, ret, 1024))
            {
                isValid = false;

                // A message already set by the resolver is kept.
                if (StringChecks.IsNullOrEmpty(returnMsg))
                {
                    returnMsg = MessageFormatter3.Format(ProductTitleProvider.GetTitleFormat(), ResourceStrings.GetString(49356), LicenseDetailsReader.GetDetails(License));
                }
            }

            if (isValid)
            {
                // A valid key is still rejected when the license requires reactivation.
                if (LicenseValidityChecker.RequiresReactivation(License, LicenseIdProvider.GetLicenseId(License)))
                {
                    needsActivation = true;
                    isValid = false;
                }
                else if (IsPendingSync)
                {
                    // The original activationKey and computerKey are stored, not the chosen key.
                    LicenseWriter2.StoreKeys(License, activationKey, computerKey);
                }
            }

            return isValid;
        }

        /// <summary>
        /// get license information stored in Data Store
        /// </summary>
        /// <param name="computerID">computer id</param>
        /// <returns>true if the license file is verified </returns>
        protected virtual bool VerifyLicenseFile(string computerID, out string errorMessage)
        {
            bool boolRet = false;

            errorMessage = string.Empty;

            ILicenseInfo licInfo = LicenseQueryService.GetLicenseInfo(License, ClientIdProvider.GetClientId(this), ClientContextProvider.GetContext(this),
                                                                       computerID, ref errorMessage);
            // A null result means no license; errorMessage then holds whatever the query set.
            Boolean fHasLicense = (licInfo != null);

            if (fHasLicense)
            {
                // An error status returns false with the message from the license info.
                if (LicenseStatusReader2.GetReturnStatus(licInfo) == ReturnStatus.Error)
                {
                    errorMessage = ErrorMessageReader.GetMessage(licInfo);
                }
                else
                {
                    boolRet = true;
                }
            }

            return boolRet;
        }

        /// <summary>
        /// pings the license server and gets the server time
        /// </summary>
        /// <param name="timeout">connection and read timeout</param> 
        /// <param name="response">returns the response information</param>
        /// <param name="serverDate">returns server date</param> 
        /// <returns>true if the server responded</returns>
        public bool Ping(int timeout, out string response, out DateTime serverDate)
        {
            bool boolRet = false;

            serverDate = DateTime.MinValue;
            response = string.Empty;

            // The timeout is applied to License before the ping is sent.
            LicenseRevoker.SetTimeout(License, timeout);

            boolRet = ServerPinger.Ping(License, string.Empty, ref response, ref serverDate);

            return boolRet;
        }

        /// <summary>
        /// activates the current key again and stores the new computer key.
        /// </summary>
        /// <param name="computerID">computer ID</param>
        /// <returns>true if the call succeeds</returns>
        public bool ReactivateKey(string computerID, out string returnMsg)
        {
            bool boolRet = false;
            string computerKey = string.Empty;
            string response;
            DateTime serverDate = default;

            returnMsg = string.Empty;
            response = string.Empty;

            // If the ping fails, the method returns false with an empty returnMsg.
            if (!ServerPinger.Ping(License, string.Empty, ref response, ref serverDate))
            {
                return false;
            }

            // The response is cleared so the ping reply is not mixed into the activation reply.
            response = string.Empty;

            // The activation call's own result is not checked; only the parsed response decides
            // the outcome.
            LicenseRegistrar.ActivateLicense(License, LicenseIdReader.GetLicenseId(License), ClientIdProvider.GetClientId(this), computerID, ref response);

            LicenseInfo = LicenseInfoFactory.Create();
            string details = string.Empty;

            if (KeyDeactivator.ParseResponse(License, response, ref LicenseInfo, ref details))
            {
                computerKey = LicenseInfoSerializer.GetComputerKey(LicenseInfo);
                LastServerError = ErrorCodeReader.GetErrorCode(LicenseInfo);
                // The error message is preferred, with the fallback message used when it is empty.
                LastServerMessage = (StringChecks.IsNullOrEmpty(ErrorMessageReader.GetMessage(LicenseInfo)) ? FallbackMessageReader.GetMessage(LicenseInfo) : ErrorMessageReader.GetMessage(LicenseInfo));

                bool needsActivation = false;

                // The new computer key is validated with UserDefined binding; keys are stored and
                // ActivationCode updated only when this succeeds.
                boolRet = ActivationService.ValidateLicense(this, CustomerEmail, computerKey, ref computerID, ELicenseBinding.UserDefined, ref needsActivation, ref returnMsg);
                if (boolRet)
                {
                    LicenseWriter2.StoreKeys(License, CustomerEmail, computerKey);
                    ActivationCode = computerKey;
                }
            }

            return boolRet;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Loads license data for the key and returns the status of License as an integer.
        /// </summary>
        private int ResolveLicenseStatus(string activationKey, ref string computerID, ELicenseBinding licenseBinding, out string response)
        {
            response = string.Empty;

            bool isUserDefined = licenseBinding == ELicenseBinding.UserDefined;

            // UserDefined binding loads by the given computerID; other bindings read the computer
            // ID back from the license, overwriting the caller's value.
            if (isUserDefined)
            {
                response = ComputerKeyLoader.Load(License, activationKey, computerID);
            }
            else
            {
                response = LicenseDataLoader.Load(License, activationKey, licenseBinding, false, false);
                computerID = LicenseBindingReader.GetComputerId(License, licenseBinding);
            }

            return (int)LicenseStatusReader.GetStatus(License);
        }

        private int ProcessLicenseEntries(string activationKey, ref string computerID, ELicenseBinding licenseBinding, out string response)
        {
            response = string.Empty;

            // Runs the entry processor once and, if flag 8 is set and server URLs are configured,
            // retries against each URL in turn.
            int status = LicenseEntryProcessor.Process(this, activationKey, ref computerID, licenseBinding, ref response);

            if (BindingFlagChecker.HasFlag(this, status, 8) && !StringChecks.IsNullOrEmpty(LicenseEntriesSource.GetServerUrls(License)))
            {
                // URLs are split on ';' with empty entries removed, so "a;;b" gives two URLs.
                string[] serverUrls = StringSplitter.Split(LicenseEntriesSource.GetServerUrls(License), new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                string originalUrl = ServerSettingReader.GetServerUrl(License);

                try
                {
                    foreach (string serverUrl in serverUrls)
                    {
                        LicenseStorage.SetServerUrl(License, serverUrl);
                        LicenseEntryProcessor.Process(this, activationKey, ref computerID, licenseBinding, ref response);
                        // On retries the status is read from License rather than taken from the
                        // processor's return value.
                        status = (int)LicenseStatusReader.GetStatus(License);

                        // The first URL whose status has none of 8, 16, 256 or 128 sets status to
                        // 32 and stops the loop; if every URL fails, the last status is returned.
                        if (!BindingFlagChecker.HasFlag(this, status, 8)
                            && !BindingFlagChecker.HasFlag(this, status, 16)
                            && !BindingFlagChecker.HasFlag(this, status, 256)
                            && !BindingFlagChecker.HasFlag(this, status, 128))
                        {
                            status = 32;
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }

                // The original server URL is restored after the loop, whether it ended normally,
                // broke early or threw.
                LicenseStorage.SetServerUrl(License, originalUrl);
            }

            return status;
        }

        #endregion

    }
}
