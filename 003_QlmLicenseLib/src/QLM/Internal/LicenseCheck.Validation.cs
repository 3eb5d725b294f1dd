using System;
using QlmLicenseLib;

namespace QLM.Internal
{
    /// <summary>
    /// Standard class to validate product license from QlmLicense COM.
    /// </summary>
    public partial class LicenseCheck
    {
        #region INITIALIZATION

        /// <summary>
        /// Standard method to validate product license from QlmLicense COM.
        /// </summary>
        /// <param name="activationKey">Activation key to validate the license.</param>
        /// <param name="computerKey"></param>
        /// <param name="computerID"></param>
        /// <param name="licenseBinding"></param>
        /// <param name="needsActivation">Returns true if the license is valid but still needs activation.</param>
        /// <param name="returnMsg">Error description returned from the validation.</param>
        /// <returns>True if license is valid, false if not.</returns>
        public virtual bool ValidateLicense(string activationKey, string computerKey, ref string computerID, ELicenseBinding licenseBinding, ref bool needsActivation, ref string returnMsg)
        {
            // Every output state is reset first, so a return from any of the early exits below
            // leaves the object showing no activation, registration, trial or validation, with
            // StatusCode at -1.
            bool isValidLicense = false;
            needsActivation = false;
            IsActivated = false;
            IsRegistered = false;
            IsValidated = false;
            StatusCode = -1;
            IsTrial = false;
            // The computer key takes priority and the activation key is only a fallback, so when
            // both are given the status is checked against the computer key.
            string licenseKey = computerKey;
            if (StringChecks.IsNullOrEmpty(licenseKey))
            {
                licenseKey = activationKey;
                if (StringChecks.IsNullOrEmpty(licenseKey))
                {
                    // With both keys empty this returns without touching returnMsg, so the caller
                    // sees whatever message it passed in.
                    return false;
                }
            }

            if (EditionChecker.IsEditionMissing(this, activationKey, computerKey))
            {
                returnMsg = "License is missing.";
                return false;
            }

            int returnCode = LicenseStatusValidator.Validate(this, licenseKey, ref computerID, licenseBinding, ref returnMsg);
            EventLogger.Log(4, 40, StringTable.Get(35909), StringFormatter.Format("LicenseCheck -  Validate - {0} - {1} - {2} - {3}", new object[] { licenseKey, computerID, returnCode, returnMsg }));

            // Each of these flags forces a false result ahead of every branch below, so a key that
            // also carries the valid flag (4) or the trial flag (32) is still rejected.
            if (FlagChecker.HasFlag(this, returnCode, 8) || FlagChecker.HasFlag(this, returnCode, 16) || FlagChecker.HasFlag(this, returnCode, 256) || FlagChecker.HasFlag(this, returnCode, 128))
            {
                isValidLicense = false;
            }
            else if (FlagChecker.HasFlag(this, returnCode, 32))
            {
                IsTrial = true;
                isValidLicense = false;
            }
            else if (FlagChecker.HasFlag(this, returnCode, 4))
            {
                // Activation is tested before registration, so at most one of IsActivated and
                // IsRegistered ends up true, and both stay false when neither check succeeds.
                if (ActivationStateReader.IsActivated(License, licenseKey))
                {
                    IsActivated = true;
                    IsRegistered = false;
                }
                else if (RegistrationStateReader.IsRegistered(License, licenseKey))
                {
                    IsActivated = false;
                    IsRegistered = true;
                }

                // With flag 64 present the key is valid but not accepted: IsValidated is set while
                // the result stays false and StatusCode keeps -1.
                if (FlagChecker.HasFlag(this, returnCode, 64))
                {
                    isValidLicense = false;
                    IsValidated = true;
                }
                else
                {
                    isValidLicense = true;
                    // StatusCode holds a count only on this path; every other outcome leaves it at
                    // -1.
                    StatusCode = EvaluationDayCounter.Count(License);
                }
            }
            else if (FlagChecker.HasFlag(this, returnCode, 2))
            {
                isValidLicense = true;
            }
            else if (FlagChecker.HasFlag(this, returnCode, 1024))
            {
                isValidLicense = false;
                if (StringChecks.IsNullOrEmpty(returnMsg))
                {
                    // The license-count message is only a fallback and never overwrites a message
                    // the status validator already set.
                    returnMsg = MessageFormatter.Format(FormatProviderSource.Get(), StringTable.Get(33755), LicenseCountReader.Read(License));
                }
            }

            // A key judged valid is turned back to false when activation is still required, and
            // needsActivation is raised for the caller.
            if (isValidLicense)
            {
                if (ActivationRequirement.IsRequired(License, ComputerIdentity.Get(License)))
                {
                    needsActivation = true;
                    isValidLicense = false;
                }
                else if (isLocked)
                {
                    // Activate the valid license automatically
                    AutoActivator.Activate(License, activationKey, computerKey);
                }
            }
            return isValidLicense;
        }

        /// <summary>
        /// Standard method to release product license from QlmLicense COM.
        /// </summary>
        /// <param name="url">Server Url for the license update.</param>
        /// <param name="errorMsg">Error description if an error is returned.</param>
        /// <returns>Returns true if license released gracefully, false if it gets error.</returns>
        public bool ReleaseLicense(string url, out string errorMsg)
        {
            bool retval = false;
            errorMsg = string.Empty;
            try
            {
                string idOfActType = string.Empty;
                LicenseObtainer.ObtainLicense(this, ref errorMsg);
                if (!StringChecks.IsNullOrEmpty(LicenseKey))
                {
                    PortalLicenseRegistrar.Register(License, url, LicenseKey, ApplicationDataPathProvider.GetPath(), ref idOfActType);
                    ILicenseInfo info = LicenseInfoFactory.Create(); // license information
                    bool isOk = LicenseFileStorer.Store(License, idOfActType, ref info, ref errorMsg);

                    // Success depends only on storing the license file; a failed deactivation-key
                    // check below adds to errorMsg but does not change the return value.
                    if (isOk)
                    {
                        retval = true;
                    }

                    string response = string.Empty;
                    QlmAnalytics analytics = AnalyticsFactory.Create(License);
                    deactivationKey = DeactivationKeyProvider.GetKey(this, analytics, ref response);
                    if (!LicenseValidator.Validate(analytics, deactivationKey, ref response))
                    {
                        // The analytics response is appended to any earlier message instead of
                        // replacing it.
                        errorMsg = StringJoiner.Join(errorMsg, response);
                    }
                }
                else
                {
                    // A message from ObtainLicense is kept; the generic text is used only when it
                    // left none.
                    if (StringChecks.IsNullOrEmpty(errorMsg))
                    {
                        errorMsg = "Failed to release the License";
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown after the file was stored, returns false
                // with the formatted exception as the message.
                errorMsg = ExceptionFormatter.Format(ex);
            }
            return retval;
        }

        /// <summary>
        /// Method to detect enterprise edition usage from QlmLicense COM.
        /// </summary>
        /// <returns></returns>
        public bool IsEnterpriseEdition()
        {
            bool retval = false;
            string licenseKey = string.Empty;
            // The edition is checked only when a license is found; with no license the result is
            // false.
            if (LicenseLocator.GetLicense(this, ref licenseKey))
            {
                retval = EnterpriseEditionCheck.IsEnterprise(this);
            }
            return retval;
        }

        /// <summary>
        /// Method to detect docs edition usage from QlmLicense COM.
        /// </summary>
        /// <returns></returns>
        public bool IsDocsEdition()
        {
            bool retval = false;
            string licenseKey = string.Empty;
            if (LicenseLocator.GetLicense(this, ref licenseKey))
            {
                retval = DocsEditionCheck.IsDocs(this);
            }
            return retval;
        }

        /// <summary>
        /// Standard method to validate product license from QlmLicense COM.
        /// </summary>
        /// <param name="errorMsg">Error description returned from the validation.</param>
        /// <returns>True if license is valid, false if not.</returns>
        public bool ValidateLicense(ref string errorMsg)
        {
            bool retval = false;
            // An existing ActivationCode is used as is. Otherwise the key comes from
            // ObtainLicense, then LicenseKey, then ActivationCode.
            if (StringChecks.IsNullOrEmpty(ActivationCode))
            {
                activeKey = LicenseObtainer.ObtainLicense(this, ref errorMsg);
                if (StringChecks.IsNullOrEmpty(activeKey))
                {
                    activeKey = LicenseKey;
                    if (StringChecks.IsNullOrEmpty(activeKey))
                    {
                        activeKey = ActivationCode;
                    }
                    if (StringChecks.IsNullOrEmpty(activeKey))
                    {
                        EventLogger.Log(1, 55, "Activation Error!", StringTable.Get(49021));
                        return false;
                    }
                }
            }
            else
            {
                activeKey = ActivationCode;
            }

            // An empty computer key is passed, so only the activation key is checked against the
            // edition.
            if (EditionChecker.IsEditionMissing(this, activeKey, string.Empty))
            {
                errorMsg = StringFormatter2.Format("Activation key {0} does not match a licensed serial number", activeKey);
                EventLogger.Log(1, 60, "Activation Error!", errorMsg);
                return false;
            }

            string tmpMsg = StringFormatter2.Format(StringTable.Get(48948), activeKey);
            EventLogger.Log(4, 65, "Activation Error!", tmpMsg);
            bool needsActivation = false;
            // The needsActivation value filled in here is not used; the result depends only on the
            // return value.
            retval = LicenseActivationValidator.Validate(this, activeKey, ref needsActivation, ref errorMsg);
            if (!retval)
            {
                EventLogger.Log(1, 70, "Activation Error!", errorMsg);
            }
            else
            {
                tmpMsg = StringFormatter2.Format(StringTable.Get(48367), activeKey);
                EventLogger.Log(4, 75, "Activation Error!", tmpMsg);
            }
            return retval;
        }

        /// <summary>
        /// Standard method to validate product license from QlmLicense COM.
        /// </summary>
        /// <param name="licenseKey">License key to validate the license.</param>
        /// <param name="needsActivation">Returns true if the license still needs activation.</param>
        /// <param name="errorMsg">Message describing the license state.</param>
        /// <returns>Returns true if license is valid, false if not.</returns>
        public bool ValidateLicense(string licenseKey, out bool needsActivation, ref string errorMsg)
        {
            bool retVal = false;
            needsActivation = false;
            // errorMsg is always replaced by the license message, even when the key turns out
            // valid.
            errorMsg = LicenseMessages.GetMessage(License, licenseKey, ApplicationDataPathProvider.GetPath());

            int lRetval = (int)LicenseStatusReader.Read(License);

            // Unlike the first overload, the trial flag (32) counts as a rejection here, ahead of
            // the valid flag (4).
            if (FlagChecker.HasFlag(this, lRetval, 8) || FlagChecker.HasFlag(this, lRetval, 16) || FlagChecker.HasFlag(this, lRetval, 32) || FlagChecker.HasFlag(this, lRetval, 256) || FlagChecker.HasFlag(this, lRetval, 128))
            {
                retVal = false;
            }
            else if (FlagChecker.HasFlag(this, lRetval, 4))
            {
                if (FlagChecker.HasFlag(this, lRetval, 64))
                {
                    retVal = false;
                }
                else
                {
                    retVal = true;
                }
            }
            else if (FlagChecker.HasFlag(this, lRetval, 512))
            {
                retVal = false;
                needsActivation = true;
            }
            else if (FlagChecker.HasFlag(this, lRetval, 2))
            {
                retVal = true;
            }

            return retVal;
        }

        #endregion

        #region Feature Checks
        /// <summary>Returns a value indicating whether feature 1 is enabled.</summary>
        internal bool HasFeatureOne()
        {
            // All four feature checks read the same set at index 0, each testing one bit value: 1,
            // 2, 4 or 8.
            return FeatureChecker.IsFeatureEnabled(License, 0, 1);
        }

        /// <summary>Returns a value indicating whether feature 2 is enabled.</summary>
        internal bool HasFeatureTwo()
        {
            return FeatureChecker.IsFeatureEnabled(License, 0, 2);
        }

        /// <summary>Returns a value indicating whether feature 4 is enabled.</summary>
        internal bool HasFeatureFour()
        {
            return FeatureChecker.IsFeatureEnabled(License, 0, 4);
        }

        /// <summary>Returns a value indicating whether feature 8 is enabled.</summary>
        internal bool HasFeatureEight()
        {
            return FeatureChecker.IsFeatureEnabled(License, 0, 8);
        }
        #endregion
    }
}
