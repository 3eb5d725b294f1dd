/*
 * Runs the startup license check: it loads the stored activation and computer keys, validates them
 * locally through ValidateLicense, and optionally confirms them with the license server,
 * reactivation, or a hosted-license check. ValidateLicense maps the status flags from
 * ApplyFeatureFlags onto state properties (IsServerCheckPending, IsActivationPending, IsSuspended,
 * IsLocalOverride, LicenseIndex), which ValidateLicenseAtStartup then reads. ReactivateKey and the
 * server path both overwrite LicenseInfo, LastServerError and LastServerMessage, so those hold the
 * last server exchange. Ping and ReactivateKey talk to the server directly, and VerifyLicenseFile
 * only reports whether the license file loaded.
 */
using System;
using QlmLicenseLib;

namespace QLM.Internal
{
	public partial class LicenseCheck
	{
        /// <summary>
        /// Loads the stored keys, validates them and confirms them with the license server when required
        /// </summary>
        /// <returns>true if the license is valid</returns>
        public bool ValidateLicenseAtStartup(string computerID, ELicenseBinding licenseBinding, ref bool needsActivation,
            ref string returnMsg)
        {
            string activationKey = string.Empty;
            string computerKey = string.Empty;
            bool serverConfirmed = false;
            bool isValid = false;

            // reset to default
            returnMsg = string.Empty;
            // The same state is reset again inside ValidateLicense, but IsSessionStarted is reset
            // only here.
            needsActivation = false;
            IsServerCheckPending = false;
            IsActivationPending = false;
            IsSuspended = false;
            IsLocalOverride = false;
            IsSessionStarted = false;
            LicenseIndex = -1;

            // Both locals go in by ref, so whatever the load call returns lands in them before
            // they are traced and copied.
            StaticHolder153.LoadStoredKeys(this, ref activationKey, ref computerKey);
            StaticHolder118.WriteTrace(4, 30, StringTable.Lookup(110803), ErrorFormatter.Format(StringTable.Lookup(110765), activationKey, computerKey));

            // A stored key replaces ActivationKey2 or ComputerKey2 only when it is non-empty;
            // otherwise the value already on the object is kept and validated.
            if (!StringChecks.IsNullOrEmpty(activationKey))
            {
                ActivationKey2 = activationKey;
            }
            if (!StringChecks.IsNullOrEmpty(computerKey))
            {
                ComputerKey2 = computerKey;
            }

            // When both keys are null or empty, ActivationKey2 becomes an empty string, so the
            // check below always takes the missing-key path.
            if (StringChecks.IsNullOrEmpty(ActivationKey2) && StringChecks.IsNullOrEmpty(ComputerKey2))
            {
                ActivationKey2 = "";
            }

            // If there is no activation key, there is nothing to validate
            if (StringChecks.IsNullOrEmpty(ActivationKey2))
            {
                // With no activation key, the message is set and RegisterNewKey is called before
                // returning false; ValidateLicense is not reached.
                returnMsg = StaticHolder189.GetMissingKeyMessage();
                StaticHolder190.RegisterNewKey(this, true);
                return false;
            }

            StaticHolder118.WriteTrace(4, 35, StringTable.Lookup(110803), ErrorFormatter.Format(StringTable.Lookup(110735), ActivationKey2, ComputerKey2));

            // computerID is passed by ref, so the server calls below get any ID that the
            // non-UserDefined binding path resolved.
            isValid = this.ValidateLicense(ActivationKey2, ComputerKey2, ref computerID, licenseBinding, ref needsActivation, ref returnMsg);

            if (isValid && StaticHolder179.IsServerValidationEnabled(License))
            {
                // A fresh LicenseInfo is created first so the server call fills a clean object
                // rather than data from an earlier exchange.
                LicenseInfo = Holder369.CreateLicenseInfo();
                if (!StaticHolder192.ValidateOnServer(License, string.Empty, ActivationKey2, ComputerKey2, computerID,
                    MachineNameProvider.GetMachineName(), false, ref LicenseInfo, ref LastServerError, ref LastServerMessage))
                {
                    // If the server rejects the call and reports a computer-key mismatch, a
                    // successful reactivation makes the whole check pass; any other failure
                    // returns the server's message.
                    if (LastServerError == EServerErrorCode.License_ComputerKeyMismatch &&
                        StaticHolder182.ReactivateComputer(this, computerID, ref returnMsg))
                    {
                        return true;
                    }
                    returnMsg = LastServerMessage;
                    return false;
                }

                if (LastServerError == EServerErrorCode.NoError)
                {
                    // The server counts as having confirmed the license if it returned an expiry
                    // date later than DateTime.MinValue, a non-empty first usage date, or a grace
                    // period other than -1.
                    serverConfirmed = Holder531.IsAfter(StaticHolder193.GetExpiryDate(LicenseInfo), DateTime.MinValue)
                        || !StringChecks.IsNullOrEmpty(StaticHolder194.GetFirstUsageDate(LicenseInfo))
                        || StaticHolder195.GetGracePeriod(LicenseInfo) != -1;
                }
            }

            // If the key needs activation but no computer key is held, isValid becomes false and
            // needsActivation true. Otherwise, with server validation on, isValid is replaced by
            // the reactivation result.
            if (IsLocalOverride || StaticHolder196.IsNetOnlyLicense(this) || serverConfirmed)
            {
                if (StringChecks.IsNullOrEmpty(ComputerKey2) && StaticHolder197.RequiresActivation(License, ActivationKey2))
                {
                    isValid = false;
                    needsActivation = true;
                }
                else if (StaticHolder179.IsServerValidationEnabled(License))
                {
                    isValid = StaticHolder182.ReactivateComputer(this, computerID, ref returnMsg);
                }
            }

            // The hosted check runs last and only on a license still valid, so it can only turn
            // true into false.
            if (isValid && LicenseHostingCheck.IsHostedValidation(License))
            {
                isValid = StaticHolder198.VerifyHostedLicense(this, computerID, ref returnMsg);
            }
            return isValid;
        }

        /// <summary>
        /// Loads the license file and returns true when it loaded without error
        /// </summary>
        /// <returns></returns>
        protected virtual bool VerifyLicenseFile(string computerID, out string errorMessage)
        {
            bool lemstatus = false;
            ILicenseInfo licinfo = null;

            // errorMessage is cleared first and passed by ref to LoadKey, so a null result returns
            // false with whatever message LoadKey set.
            errorMessage = string.Empty;
            licinfo = StaticHolder200.LoadKey(License, StaticHolder158.GetLicenseLocation(this), StaticHolder199.GetDomainName(this), computerID, ref errorMessage);
            if (licinfo != null)
            {
                // A loaded license whose status is Error still returns false, with the message
                // taken from the license info.
                if (StaticHolder201.GetLoadStatus(licinfo) == ReturnStatus.Error)
                {
                    errorMessage = Holder371.GetErrorMessage(licinfo);
                }
                else
                {
                    lemstatus = true;
                }
            }
            return lemstatus;
        }

		///<summary>        
		/// Returns true when the license server answers within the given timeout
		///</summary>
		public bool Ping(int timeout, out string response, out DateTime serverDate)
		{
			serverDate = DateTime.MinValue;
			response = string.Empty;

			// The timeout is applied to License before the ping call.
			Holder333.SetConnectionTimeout(License, timeout);
			if (!Holder432.Ping(License, string.Empty, ref response, ref serverDate))
			{
				return false;
			}
			return true;
		}

        /// <summary>
        /// This method reactivate the License Key
        /// </summary>
        /// <returns>returns true if successful</returns>
        public bool ReactivateKey(string computerID, out string returnMsg)
        {
            bool fasmbl = false;
            string computerKey = string.Empty;
            returnMsg = string.Empty;
            string response = string.Empty;
            DateTime serverDate = DateTime.MinValue;

            // The server must answer a ping before any reactivation is requested; if it does not,
            // false is returned with returnMsg left empty.
            if (!Holder432.Ping(License, string.Empty, ref response, ref serverDate))
            {
                return false;
            }

            // response is cleared because the ping wrote into the same variable.
            response = string.Empty;
            StaticHolder202.RequestReactivation(License, LicenseNameProvider.GetName(License), StaticHolder158.GetLicenseLocation(this), computerID, ref response);
            LicenseInfo = Holder369.CreateLicenseInfo();
            string errMsg = string.Empty;
            // LastServerMessage prefers the error message and falls back to the return description
            // when the error message is empty.
            if (Holder370.ParseActivationResponse(License, response, ref LicenseInfo, ref errMsg))
            {
                computerKey = StaticHolder203.GetComputerKey(LicenseInfo);
                LastServerError = StaticHolder204.GetServerErrorCode(LicenseInfo);
                LastServerMessage = StringChecks.IsNullOrEmpty(Holder371.GetErrorMessage(LicenseInfo))
                    ? StaticHolder205.GetReturnDescription(LicenseInfo)
                    : Holder371.GetErrorMessage(LicenseInfo);

                bool needsActivation = false;
                // The new computer key is checked with UserDefined binding against the existing
                // ActivationKey2; ValidateLicense resets the pending, suspended and override state
                // as it does so.
                fasmbl = this.ValidateLicense(ActivationKey2, computerKey, ref computerID, ELicenseBinding.UserDefined, ref needsActivation, ref returnMsg);
                // Keys are stored and ComputerKey2 updated only when validation passes, so a
                // failed reactivation leaves the old computer key in place.
                if (fasmbl)
                {
                    //save the new keys
                    StaticHolder156.StoreKeys(License, ActivationKey2, computerKey);
                    ComputerKey2 = computerKey;
                }
            }
            return fasmbl;
        }

        private int ResolveLicenseStatus(string activationKey, ref string computerID, ELicenseBinding licenseBinding, out string returnMsg)
        {
            returnMsg = string.Empty;
            if (licenseBinding == ELicenseBinding.UserDefined)
            {
                returnMsg = StaticHolder206.ValidateUserDefinedKey(License, activationKey, computerID);
            }
            else
            {
                returnMsg = StaticHolder207.ValidateKey(License, activationKey, licenseBinding, false, false);
                // For bindings other than UserDefined, computerID is overwritten with the ID from
                // License, and callers see it through the ref parameter.
                computerID = StaticHolder208.GetComputerId(License, licenseBinding);
            }
            return (int)StaticHolder170.GetStatus(License);
        }

        private int ApplyFeatureFlags(string activationKey, ref string computerID, ELicenseBinding licenseBinding, out string returnMsg)
        {
            int status;

            returnMsg = string.Empty;
            // Flag value 8 in the first status is what triggers the retry over the listed
            // features.
            status = StaticHolder209.ResolveLicenseStatus(this, activationKey, ref computerID, licenseBinding, ref returnMsg);

            // try the other licensed features when the key is not valid for the current one
            if (StaticHolder210.HasFlag(this, status, 8) && !StringChecks.IsNullOrEmpty(LicenseFeatureList.GetFeatures(License)))
            {
                // Empty entries are dropped, so a list such as "A;;B" gives the two features A and
                // B.
                string[] features = StringSplitter2.Split(LicenseFeatureList.GetFeatures(License), new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                string currentFeature = StaticHolder211.GetCurrentFeature(License);
                // Any exception ends the loop and is ignored, and status keeps the last value
                // computed.
                try
                {
                    foreach (string feature in features)
                    {
                        StaticHolder125.SetFeature(License, feature);
                        StaticHolder209.ResolveLicenseStatus(this, activationKey, ref computerID, licenseBinding, ref returnMsg);
                        status = (int)StaticHolder170.GetStatus(License);
                        // The first feature whose status has none of flags 8, 16, 256 or 128 ends
                        // the search, and 32 is returned in place of its status.
                        if (!StaticHolder210.HasFlag(this, status, 8) &&
                            !StaticHolder210.HasFlag(this, status, 16) &&
                            !StaticHolder210.HasFlag(this, status, 256) &&
                            !StaticHolder210.HasFlag(this, status, 128))
                        {
                            status = 32;
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }
                // The feature that was current before the loop is restored whether the loop broke,
                // finished or threw.
                StaticHolder125.SetFeature(License, currentFeature);
            }
            return status;
        }

        /// <summary>
        /// Validates a key and sets the activation, server check and suspension states.
        /// </summary>
        /// <param name="activationKey">Activation key to validate</param>
        /// <param name="computerKey">Computer key to validate</param>
        /// <param name="computerID">Computer ID</param>
        /// <param name="licenseBinding">License binding</param>
        /// <param name="needsActivation">To notify client when the key needs activation</param>
        /// <returns>true if key is valid</returns>
        public virtual bool ValidateLicense(string activationKey, string computerKey, ref string computerID,  ELicenseBinding licenseBinding, ref bool needsActivation, ref string returnMsg)
		{
			bool asmbl = false;
            // key starts as the computer key and falls back to the activation key; with both empty
            // the method returns false before anything is checked.
            string key = computerKey;
            int status;

            //Reset to default
			needsActivation = false;
			IsServerCheckPending = false;
			IsActivationPending = false;
			IsSuspended = false;
            LicenseIndex = -1;
            IsLocalOverride = false;

            //without a computer key, the activation key is validated
            if (StringChecks.IsNullOrEmpty(key))
            {
                key = activationKey;
                if (StringChecks.IsNullOrEmpty(key))
                {
                    return false;
                }
            }

            // The block check gets the original computerKey, which may be empty, not the fallback
            // key.
            if (StaticHolder212.IsKeyBlocked(this, activationKey, computerKey))
            {
                returnMsg = StringTable.Lookup(111882);
                return false;
            }

            status = StaticHolder213.ApplyFeatureFlags(this, key, ref computerID, licenseBinding, ref returnMsg);
            StaticHolder118.WriteTrace(4, 40, StringTable.Lookup(108965), MessageFormatter.Format(StringTable.Lookup(108976), key, computerID, status, returnMsg));

            // The branches are checked in order and the first match wins, so any of flags 8, 16,
            // 256 or 128 makes the key invalid even when other flags are set.
            if (StaticHolder210.HasFlag(this, status, 8) ||
                StaticHolder210.HasFlag(this, status, 16) ||
                StaticHolder210.HasFlag(this, status, 256) ||
                StaticHolder210.HasFlag(this, status, 128))
            {
                asmbl = false;
            }
            else if (StaticHolder210.HasFlag(this, status, 32))
            {
                // Flag 32 marks a local override but still returns false; ValidateLicenseAtStartup
                // reads IsLocalOverride to decide on further checks.
                IsLocalOverride = true;
                asmbl = false;
            }
            else if (StaticHolder210.HasFlag(this, status, 4))
            {
                // Server check takes precedence over activation; at most one of the two pending
                // flags is set.
                if (StaticHolder214.NeedsServerCheck(License, key))
                {
                    IsServerCheckPending = true;
                    IsActivationPending = false;
                }
                else if (StaticHolder215.NeedsActivation(License, key))
                {
                    IsServerCheckPending = false;
                    IsActivationPending = true;
                }

                // Example: a status of 68 (4 plus 64) sets IsSuspended and returns false, while a
                // status of 4 alone returns true and records LicenseIndex.
                if (StaticHolder210.HasFlag(this, status, 64))
                {
                    asmbl = false;
                    IsSuspended = true;
                }
                else
                {
                    asmbl = true;
                    LicenseIndex = StaticHolder216.GetLicenseIndex(License);
                }
            }
            else if (StaticHolder210.HasFlag(this, status, 2))
            {
                // Flag 2 gives a valid key without setting any pending state or LicenseIndex.
                asmbl = true;
            }
            else if (StaticHolder210.HasFlag(this, status, 1024))
            {
                asmbl = false;
                // Flag 1024 builds its install-mode message only when the earlier validation left
                // returnMsg empty.
                if (StringChecks.IsNullOrEmpty(returnMsg))
                {
                    returnMsg = ErrorFormatter.Format(StaticHolder217.GetInstallModeFormat(), StringTable.Lookup(108652), StaticHolder218.GetInstallMode(License));
                }
            }

			if (asmbl)
			{
                // A valid key can still fail here: a binding mismatch turns the result false and
                // sets needsActivation.
                if (StaticHolder220.IsBindingMismatch(License, StaticHolder219.GetBindingId(License)))
                {
                    needsActivation = true;
                    asmbl = false;
                }
                else if (IsPersistRequested)
                {
                    // Keys are persisted only for a valid, matching key when IsPersistRequested is
                    // set, and the original computerKey is stored, which may be empty.
                    StaticHolder156.StoreKeys(License, activationKey, computerKey);
                }
			}
            return asmbl;
		}
	}
}
