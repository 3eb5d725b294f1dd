/*
 * Validates QLM license keys through the shared License object and the license server, and records
 * the outcome in LicenseCheck state such as LicenseInfo, FallbackKey, IsRestricted and DaysLeft.
 * ValidateLicense(ref errorMsg) picks a key and hands it to a three-argument overload. The full
 * ValidateLicense overload calls ApplyBindingFlags, which calls ResolveBindingStatus and may retry
 * under alternate versions, and then maps the numeric status to outcome flags. ReactivateKey and
 * ReleaseLicense send requests to the server and parse the replies; a successful reactivation
 * stores the new computer key in FallbackKey, and ValidateLicense(ref errorMsg) uses that key on
 * later calls. The edition checks run only after validation passes.
 */
using QLM;
using QlmLicenseLib;
using System;
using System.Globalization;

namespace QLM.Internal
{
    /// <summary>
    /// Summary description for LicenseCheck.
    /// </summary>
    public partial class LicenseCheck
    {

        /// <summary>
        /// Used by the activation file verification method.
        /// </summary>
        /// <param name="computerID">Computer identifier.</param>
        /// <param name="errorMessage">Error message.</param>
        /// <returns>Returns true if valid, otherwise false.</returns>
        protected virtual bool VerifyLicenseFile(string computerID, out string errorMessage)
        {
            // The result stays false when the loader returns null, and errorMessage then holds
            // whatever LoadLicenseInfoJsonFormat wrote.
            bool bValid = false;
            errorMessage = string.Empty;

            // BlCheck() and sCheck() are passed straight through to the loader, which sets
            // errorMessage itself and overwrites the empty default.
            ILicenseInfo licInfo = LMXml.LoadLicenseInfoJsonFormat(License, BlCheck(), sCheck(), computerID, out errorMessage);

            if (licInfo != null) {
                // Any return status other than Error counts as valid; on Error the message is
                // rebuilt from the info object, replacing the loader's text.
                if (licInfo.ReturnStatus != QlmLicenseLib.ReturnStatus.Error)
                    bValid = true;
                else
                    errorMessage = LMConvert.LicenseInfoErrorMessage(licInfo);
            }

            return bValid;
        }


        /// <summary>
        /// Ping for license server.
        /// </summary>
        /// <param name="timeout">Timeout value.</param>
        /// <param name="response">Response result.</param>
        /// <param name="serverDate">Date of license server.</param>
        /// <returns>Returns true if successful, otherwise false.</returns>
        public bool Ping(int timeout, out string response, out DateTime serverDate)
        {
            bool returnVal = false;
            serverDate = DateTime.MinValue;
            response = string.Empty;

            // The timeout is set on License before the version request rather than passed to it.
            License.SetTimeout(timeout);

            // The ping result is the outcome of GetLocalSrvVersion called with an empty argument,
            // and response and serverDate are whatever that call returns.
            if ((License.GetLocalSrvVersion(string.Empty, out response, out serverDate)) == true)
                returnVal = true;

            return returnVal;
        }


        /// <summary>
        /// Reactivates the license key on the license server.
        /// </summary>
        /// <param name="computerID">The computer identifier.</param>
        /// <param name="returnMsg">Returns a return message.</param>
        /// <returns>Returns true if successful, otherwise false if an error occurs.</returns>
        public bool ReactivateKey(string computerID, out string returnMsg)
        {
            bool blnRetVal = false;
            string computerKey = string.Empty;
            returnMsg = string.Empty;
            string response = string.Empty;
            DateTime serverDate;

            // Reachability check: if the server version request fails, the method returns false
            // before LicenseInfo is touched, and returnMsg stays empty.
            if (!License.GetLocalSrvVersion(string.Empty, out response, out serverDate))
            {
                return false;
            }

            response = string.Empty;
            // The current license key comes from LicenseKeyProvider, and only the response text
            // from this call is used afterwards.
            LMXml.ReactivateKeyJsonFormat(License, LicenseKeyProvider.GetLicenseKey(License), BlCheck(), computerID, out response);

            // LicenseInfo is recreated before parsing, so the parse below fills a fresh object.
            LicenseInfo = LicenseInfoFactory.CreateLicenseInfo();
            string message = string.Empty;

            if (LMXml.ParseResults(License, response, ref LicenseInfo, out message))
            {
                computerKey = LicenseInfo.ComputerKey;
                LastServerError = (EServerErrorCode)LicenseInfo.ReturnCode;
                // Prefers the converted error text and falls back to the server's ReturnMessage
                // when that text is null or empty.
                LastErrorMessage = string.IsNullOrEmpty(LMConvert.LicenseInfoErrorMessage(LicenseInfo)) ? LicenseInfo.ReturnMessage : LMConvert.LicenseInfoErrorMessage(LicenseInfo);

                bool needsActivation = false;
                // The new computer key is validated with aete as the activation key and
                // UserDefined binding, so computerID is used as given and not derived by the
                // library.
                blnRetVal = this.ValidateLicense(aete, computerKey, ref computerID, ELicenseBinding.UserDefined, ref needsActivation, ref returnMsg);

                if (blnRetVal == true)
                {
                    // Keys are written and FallbackKey is set only after validation succeeds,
                    // which makes ValidateLicense(ref errorMsg) use this computer key from then
                    // on.
                    License.WriteLicenseKeys(aete, computerKey);

                    FallbackKey = computerKey;
                }
            }

            return blnRetVal;
        }


        /// <summary>
        /// Runs one library validation and returns the library's status as an int. With UserDefined
        /// binding the caller's computerID is validated; with any other binding the library
        /// validates by binding and computerID is overwritten with the ID it derives, which is why
        /// it is passed by ref.
        /// </summary>
        private int ResolveBindingStatus(string licenseKey, ref string computerID, ELicenseBinding licenseBinding, out string returnMsg)
        {
            returnMsg = string.Empty;

            if (licenseBinding == ELicenseBinding.UserDefined)
            {
                returnMsg = License.ValidateLicenseEx(licenseKey, computerID);
            }
            else
            {
                returnMsg = License.ValidateLicenseEx3(licenseKey, licenseBinding, false, false);
                computerID = License.GetComputerID(licenseBinding);
            }

            // The status is read from License.GetStatus after validation, not taken from the
            // returned message.
            return (int)License.GetStatus();
        }


        /// <summary>
        /// Validates once and, when the status matches 8 per IsLicenseStatus, retries under each
        /// version in AlternateVersions. Example: "5.0;;6.0" splits into "5.0" and "6.0"; if "5.0"
        /// yields a status matching none of 8, 16, 256 or 128, the status becomes 32 and the loop
        /// stops; otherwise the status of the last attempt is returned.
        /// </summary>
        private int ApplyBindingFlags(string licenseKey, ref string computerID, ELicenseBinding licenseBinding, out string returnMsg)
        {
            returnMsg = string.Empty;
            int status = this.ResolveBindingStatus(licenseKey, ref computerID, licenseBinding, out returnMsg);

            if (IsLicenseStatus(status, 8))
            {
                if (!string.IsNullOrEmpty(License.AlternateVersions))
                {
                    string[] versions = License.AlternateVersions.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    string currentVersion = License.Version;

                    // An exception inside the loop ends the retries silently, and status keeps the
                    // value from the last completed attempt.
                    try
                    {
                        foreach (string version in versions)
                        {
                            License.Version = version;
                            this.ResolveBindingStatus(licenseKey, ref computerID, licenseBinding, out returnMsg);
                            status = (int)License.GetStatus();

                            if (!IsLicenseStatus(status, 8))
                            {
                                if (!IsLicenseStatus(status, 16) && !IsLicenseStatus(status, 256) && !IsLicenseStatus(status, 128))
                                {
                                    // Replaces the status with 32, which ValidateLicense treats as
                                    // restricted and not valid.
                                    status = 32;
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // Version is restored after the loop, also after a caught exception, so
                    // License goes back to the caller's version.
                    License.Version = currentVersion;
                }
            }

            return status;
        }


        /// <summary>
        /// This method validates the QLM license. No exception is thrown. Check the return value to validate the license. Validates the license key for a given activation key, computer key, computer identifier, license binding and returns a return message.
        /// </summary>
        /// <param name="activationKey">The activation key value.</param>
        /// <param name="computerKey">The computer key value.</param>
        /// <param name="computerID">The computer identifier.</param>
        /// <param name="licenseBinding">The license binding.</param>
        /// <param name="needsActivation">Returns true if the license needs to be activated.</param>
        /// <param name="returnMsg">Returns the result for the given license key.</param>
        /// <returns>Returns true if the result is valid, otherwise false.</returns>
        public virtual bool ValidateLicense(string activationKey, string computerKey, ref string computerID, ELicenseBinding licenseBinding, ref bool needsActivation, ref string returnMsg)
        {
            string licenseKey;

            bool returnVal = false;
            needsActivation = false;
            // These outputs are reset on every call, so flags from an earlier validation never
            // carry over.
            aeti = false;
            IsTimeLimited = false;
            IsEvaluation2 = false;
            DaysLeft = -1;
            IsRestricted = false;

            // The computer key takes precedence, and the activation key is used only when the
            // computer key is null or empty; if both are empty the method returns false and
            // returnMsg is left unchanged.
            licenseKey = computerKey;

            if (string.IsNullOrEmpty(licenseKey))
            {
                licenseKey = activationKey;
                if (string.IsNullOrEmpty(licenseKey))
                    return false;
            }

            // A true result from LicenseVerification is treated as a key mismatch and stops
            // validation before the library is consulted.
            if (this.LicenseVerification(activationKey, computerKey) == true)
            {
                returnMsg = "Computer key does not match the activation key.";
                return false;
            }

            int verificationResult = this.ApplyBindingFlags(licenseKey, ref computerID, licenseBinding, out returnMsg);

            // Logs the key, computer ID, numeric status and message before the status is
            // interpreted.
            QlmLicenseLib.QlmLicenses.WriteEventLog(4, 40, ResourceStrings.GetMessage(336763), string.Format(ResourceStrings.GetMessage(339090), licenseKey, computerID, verificationResult, returnMsg));

            // Status checks run in this order and the first match decides, so a status matching 8,
            // 16, 256 or 128 fails even if it also matches 4 or 2.
            if (IsLicenseStatus(verificationResult, 8) || IsLicenseStatus(verificationResult, 16)
              || IsLicenseStatus(verificationResult, 256) || IsLicenseStatus(verificationResult, 128))
            {
                returnVal = false;
            }
            else if (IsLicenseStatus(verificationResult, 32))
            {
                IsRestricted = true;
                returnVal = false;
            }
            else if (IsLicenseStatus(verificationResult, 4))
            {
                // Permanent and subscription keys set aeti and IsTimeLimited; a key that is
                // neither leaves both false from the reset above.
                if (License.IsPermanentKey(licenseKey))
                {
                    aeti = true;
                    IsTimeLimited = false;
                }
                else if (License.IsSubscriptionKey(licenseKey))
                {
                    aeti = false;
                    IsTimeLimited = true;
                }

                // Within this branch, a status that also matches 64 fails and sets IsEvaluation2;
                // otherwise the license passes and DaysLeft is read from the library.
                if (IsLicenseStatus(verificationResult, 64))
                {
                    returnVal = false;
                    IsEvaluation2 = true;
                }
                else
                {
                    returnVal = true;
                    DaysLeft = License.DaysLeft;
                }
            }
            else if (IsLicenseStatus(verificationResult, 2))
            {
                // Status 2 passes without changing aeti, IsTimeLimited or DaysLeft.
                returnVal = true;
            }
            else if (IsLicenseStatus(verificationResult, 1024))
            {
                // For status 1024 a message built from License.ExpiryDate is supplied only when
                // the library returned none. A status matching none of the listed values leaves
                // returnVal false.
                returnVal = false;
                if (string.IsNullOrEmpty(returnMsg))
                {
                    returnMsg = string.Format(CultureInfo.CurrentCulture, ResourceStrings.GetMessage(339137), License.ExpiryDate);
                }
            }

            // A passing status can still fail here: RequiresActivation checks
            // License.ActivationKey, not the activationKey argument, and sets needsActivation.
            // Otherwise, when AutoActivate is on, the given keys are written.
            if (returnVal == true)
            {
                if (License.RequiresActivation(License.ActivationKey))
                {
                    needsActivation = true;
                    returnVal = false;
                }
                else if (AutoActivate)
                {
                    License.WriteLicenseKeys(activationKey, computerKey);
                }
            }

            return returnVal;
        }

        /// <summary>
        /// Releases the license on the license server and closes the analytics session.
        /// </summary>
        /// <param name="url">The license server URL.</param>
        /// <param name="errorMsg">Returns an error message.</param>
        /// <returns>Returns true, if successfully executed, false, if an error occurred.</returns>
        public bool ReleaseLicense(string url, out string errorMsg)
        {
            bool returnVal = false;
            errorMsg = string.Empty;

            try
            {
                string response = string.Empty;
                // The return value of ComputeridHelper is ignored here; any message it writes into
                // errorMsg is what the caller gets when aete is empty.
                ComputeridHelper(ref errorMsg);

                if (string.IsNullOrEmpty(aete) == false)
                {
                    // Sends aete and the application ID to url, and returnVal depends only on
                    // whether the reply parses.
                    LMCrypt.GetQlmLicenseServerPort(License, url, aete, ApplicationIdProvider.GetApplicationId(), out response);
                    ILicenseInfo licInfo = LicenseInfoFactory.CreateLicenseInfo();

                    if (LMXml.ParseResults(License, response, ref licInfo, out errorMsg))
                    {
                        returnVal = true;
                    }

                    string analyticsError = string.Empty;
                    QlmLicenseLib.QlmAnalytics lmAnalytics = License.QlmAnalytics;

                    // The analytics session is closed even if parsing failed; a close failure
                    // appends its error to errorMsg without changing returnVal.
                    aeth = this.GetAnalyticsSession(lmAnalytics, out analyticsError);

                    if (!lmAnalytics.CloseSession(aeth, out analyticsError))
                    {
                        errorMsg = string.Concat(errorMsg, analyticsError);
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(errorMsg))
                    {
                        errorMsg = "The QLM session has not been initialized for that host and port.";
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception replaces errorMsg with its formatted text and leaves returnVal
                // false.
                errorMsg = ExceptionStr(ex);
            }

            return returnVal;
        }


        /// <summary>
        /// Determines whether the license is the Enterprise Edition.
        /// </summary>
        /// <returns>Returns true if the license is the Enterprise Edition, otherwise false.</returns>
        public bool IsEnterpriseEdition()
        {
            bool blnEnterpriseEditionLic = false;
            string returnMsg = string.Empty;

            // The edition is checked only when validation passes, so an invalid license reports
            // false whatever its edition, and the validation message is discarded.
            bool blnValid = ValidateLicense(ref returnMsg);

            if (blnValid == true) {
                blnEnterpriseEditionLic = this.IsEnterpriseEditionLicense();
            }

            return blnEnterpriseEditionLic;
        }


        /// <summary>
        /// Determines whether the license is the Docs Edition.
        /// </summary>
        /// <returns>Returns true if the license is the Docs Edition, otherwise false.</returns>
        public bool IsDocsEdition()
        {
            bool used = false;
            string errorMsg = string.Empty;

            // Same rule as IsEnterpriseEdition: the docs edition is reported only for a license
            // that validates.
            if (this.ValidateLicense(ref errorMsg))
            {
                used = this.IsDocsEditionLicense();
            }

            return used;
        }


        /// <summary>
        /// This helper method validates the QLM license. No exception is thrown. Check the return value to validate the license.
        /// </summary>
        /// <param name="errorMsg">Returns to error message, if the validation fails.</param>
        /// <returns>Returns true if successful, false if a license is invalid.</returns>
        public bool ValidateLicense(ref string errorMsg)
        {
            // When FallbackKey is empty the key is taken from ComputeridHelper, then aete, then
            // FallbackKey; when FallbackKey is set it is used directly and ComputeridHelper is not
            // called.
            if (string.IsNullOrEmpty(FallbackKey))
            {
                CurrentKey = ComputeridHelper(ref errorMsg);
                if (string.IsNullOrEmpty(CurrentKey))
                {
                    CurrentKey = aete;
                    if (string.IsNullOrEmpty(CurrentKey))
                    {
                        CurrentKey = FallbackKey;
                    }
                    if (string.IsNullOrEmpty(CurrentKey))
                    {
                        // With no key from any source the failure is logged and false is returned,
                        // and errorMsg holds only what ComputeridHelper wrote.
                        QlmLicenseLib.QlmLicenses.WriteEventLog(1, 55, "Software activation", "License version not found, a computer key or license key needs to be specified.");
                        return false;
                    }
                }
            }
            else
            {
                CurrentKey = FallbackKey;
            }

            // The same mismatch check as in the full overload, run with an empty computer key; a
            // true result rejects CurrentKey and names it in the message.
            if (this.LicenseVerification(CurrentKey, string.Empty))
            {
                errorMsg = string.Format(ResourceStrings.GetMessage(383704), CurrentKey);
                QlmLicenseLib.QlmLicenses.WriteEventLog(1, 60, "Software activation", errorMsg);
                return false;
            }

            string infoMessage = string.Format("Using computer key '{0}'.", CurrentKey);
            QlmLicenseLib.QlmLicenses.WriteEventLog(4, 65, "Software activation", infoMessage);

            bool needsActivation = false;
            // The three-argument overload does the validation itself; on failure its message is
            // logged and returned through errorMsg.
            bool returnVal = this.ValidateLicense(CurrentKey, ref needsActivation, ref errorMsg);

            if (returnVal == false)
            {
                QlmLicenseLib.QlmLicenses.WriteEventLog(1, 70, "Software activation", errorMsg);
                return returnVal;
            }

            infoMessage = string.Format("License validated.", CurrentKey);
            QlmLicenseLib.QlmLicenses.WriteEventLog(4, 75, "Software activation", infoMessage);

            return returnVal;
        }

    }
}
