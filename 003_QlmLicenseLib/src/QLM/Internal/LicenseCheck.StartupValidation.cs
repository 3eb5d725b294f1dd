/*
 * Validates a stored license at startup and provides related server operations (copying and
 * encrypting the license file, file verification, ping, reactivation, and resolving license
 * status, with fallback across a list of servers). Startup validation runs in order: read the
 * stored keys, validate them locally, optionally confirm with the license server, refresh when the
 * state calls for it, then run an optional final server check. All members work through shared
 * instance state: License, LicenseKey, ActivationCode, LicenseInfo, lastServerError and
 * LastServerErrorMessage, which server calls overwrite as they go.
 */
using QlmLicenseLib;
using System;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        /// <summary>
        /// Copies a license file to the target folder and optionally encrypts the copy.
        /// </summary>
        private void WriteLicenseFile(string sourceFolder, string targetFolder, string sourceFileName, string targetFileName, bool encrypt)
        {
            string destinationFile = ValueCombiner.Combine(targetFolder, targetFileName);
            string sourceFile = ValueCombiner.Combine(sourceFolder, sourceFileName);

            // Any exception from the copy, read, encrypt or write is discarded, so callers cannot
            // tell whether the destination exists or was encrypted.
            try
            {
                // If the source is missing, nothing is written and the destination is left as it
                // was.
                if (FileChecker.Exists(sourceFile))
                {
                    FileCopier.Copy(sourceFile, destinationFile);

                    if (encrypt)
                    {
                        string fileContent = FileTextReader.ReadAll(destinationFile);
                        // The encryption key is derived from the license key, so decrypting the
                        // copy later needs the same license key.
                        string encryptedContent = ValueEncryptor.Encrypt(LicenseKeyReader.Read(License), fileContent, EncryptionKeyProvider.GetKey(LicenseKeyReader.Read(License)), CipherSettingsProvider.GetSettings());
                        FileTextWriter.WriteAll(destinationFile, encryptedContent);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Validates the stored license when the application starts.
        /// </summary>
        public bool ValidateLicenseAtStartup(string computerID, ELicenseBinding licenseBinding, ref bool needsActivation, ref string returnMsg)
        {
            // Resetting every status flag first means that each early return leaves the object not
            // activated, not validated and with StatusCode -1.
            returnMsg = string.Empty;
            needsActivation = false;
            IsActivated = false;
            IsRegistered = false;
            IsValidated = false;
            IsTrial = false;
            IsFlagged = false;
            StatusCode = -1;

            string storedLicenseKey = string.Empty;
            string storedActivationKey = string.Empty;
            bool infoChanged = false;

            StoredKeyReader.ReadKeys(this, ref storedLicenseKey, ref storedActivationKey);
            // Keys are masked before logging so that only their last four characters reach the
            // event log.
            EventLogger.Log(4, 30, StringTable.Get(39054), MessageFormatter.Format(StringTable.Get(38585), MaskKey(storedLicenseKey), MaskKey(storedActivationKey)));

            // Stored values replace the current keys only when they are non-empty, so keys already
            // set on the instance survive an empty store.
            if (!StringChecks.IsNullOrEmpty(storedLicenseKey))
                LicenseKey = storedLicenseKey;
            if (!StringChecks.IsNullOrEmpty(storedActivationKey))
                ActivationCode = storedActivationKey;
            if (StringChecks.IsNullOrEmpty(LicenseKey) && StringChecks.IsNullOrEmpty(ActivationCode))
                LicenseKey = "";

            // An empty license key ends validation even if an activation code is present.
            if (StringChecks.IsNullOrEmpty(LicenseKey))
            {
                returnMsg = LogSourceProvider.GetMessage();
                LicenseStateMarker.Mark(this, true);
                return false;
            }

            EventLogger.Log(4, 35, StringTable.Get(39054), MessageFormatter.Format(StringTable.Get(36956), MaskKey(LicenseKey), MaskKey(ActivationCode)));

            // Local validation may rewrite computerID, needsActivation and returnMsg through their
            // ref parameters, and the server steps below use the updated computerID.
            bool isValid = LicenseValidator.Validate(this, LicenseKey, ActivationCode, ref computerID, licenseBinding, ref needsActivation, ref returnMsg);

            if (isValid && ActivationFlagReader.IsSet(License))
            {
                LicenseInfo = LicenseInfoFactory.Create();
                // LicenseInfo is recreated before the call so the server fills a fresh object, not
                // leftovers from an earlier call.
                bool serverFailed = !LicenseServerValidator.Validate(License, string.Empty, LicenseKey, ActivationCode, computerID, MachineNameProvider.GetMachineName(), false, ref LicenseInfo, ref lastServerError, ref LastServerErrorMessage);

                if (serverFailed)
                {
                    // On a computer-key mismatch, a successful refresh returns true at once and
                    // skips the refresh and final server check further down.
                    if (lastServerError == EServerErrorCode.License_ComputerKeyMismatch && LicenseRefresher.Refresh(this, computerID, ref returnMsg))
                        return true;

                    returnMsg = LastServerErrorMessage;
                    return false;
                }

                if (lastServerError == EServerErrorCode.NoError)
                {
                    // Server info counts as changed when it carries a date other than
                    // DateTime.MinValue, a non-empty computer key, or a code other than -1.
                    infoChanged = DateComparer2.Differs(LicenseDateGetter.GetDate(LicenseInfo), DateTime.MinValue)
                        || !StringChecks.IsNullOrEmpty(ComputerKeyGetter.GetComputerKey(LicenseInfo))
                        || LicenseCodeGetter.GetCode(LicenseInfo) != -1;
                }
            }

            // A refresh is considered for trials, for states that require one, or when the server
            // reported changed info.
            if ((IsTrial || LicenseStateChecker.RequiresRefresh(this)) | infoChanged)
            {
                // With no activation code and a key that needs activation, validation fails and
                // the caller is told to activate.
                if (StringChecks.IsNullOrEmpty(ActivationCode) && KeyActivationChecker.IsActivationRequired(License, LicenseKey))
                {
                    isValid = false;
                    needsActivation = true;
                }
                else if (ActivationFlagReader.IsSet(License))
                {
                    isValid = LicenseRefresher.Refresh(this, computerID, ref returnMsg);
                }
            }

            // The final server check runs only if everything before it passed, so it can turn true
            // into false but never the reverse.
            if (isValid && ServerValidationFlag.IsEnabled(License))
                isValid = LicenseServerChecker.Check(this, computerID, ref returnMsg);

            return isValid;
        }

        /// <summary>
        /// Verifies the license file against the license server.
        /// </summary>
        protected virtual bool VerifyLicenseFile(string computerID, out string errorMessage)
        {
            bool isValid = false;
            errorMessage = string.Empty;
            ILicenseInfo licInfo = null;

            // The verifier returns null on failure and may write its own reason into errorMessage.
            licInfo = LicenseFileVerifier.Verify(License, ServerUrlReader.GetUrl(this), AlternateUrlReader.GetUrl(this), computerID, ref errorMessage);
            var success = licInfo != null;
            if (success)
            {
                // A returned record with Error status still fails, and its display name replaces
                // the error message.
                if (LicenseStatusReader2.ReadStatus(licInfo) == ReturnStatus.Error)
                    errorMessage = LicenseDisplayNameReader.Read(licInfo);
                else
                    isValid = true;
            }

            return isValid;
        }

        /// <summary>
        /// Pings the license server.
        /// </summary>
        public bool Ping(int timeout, out string response, out DateTime serverDate)
        {
            serverDate = DateTime.MinValue;
            response = string.Empty;
            ServerTimeoutSetter.SetTimeout(License, timeout);

            if (!LicenseServerPinger.Ping(License, string.Empty, out response, out serverDate))
                return false;

            return true;
        }

        /// <summary>
        /// Requests a new activation key from the server and validates it.
        /// </summary>
        public bool ReactivateKey(string computerID, out string returnMsg)
        {
            bool success = false;
            string activationKey = string.Empty;
            returnMsg = string.Empty;
            string response = string.Empty;
            DateTime serverDate;

            // The ping only confirms the server is reachable; its response and date are discarded.
            if (!LicenseServerPinger.Ping(License, string.Empty, out response, out serverDate))
                return false;

            response = string.Empty;
            LicenseRecordWriter.Write(License, LicenseCodeReader.Read(License), ServerUrlReader.GetUrl(this), computerID, ref response);
            LicenseInfo = LicenseInfoFactory.Create();
            string storeError = string.Empty;

            // A failed store leaves success false and does not touch ActivationCode or the stored
            // activation key.
            if (LicenseFileStorer.Store(License, response, ref LicenseInfo, ref storeError))
            {
                activationKey = LicenseInfoExtractor.Extract(LicenseInfo);
                lastServerError = LicenseErrorReader.Read(LicenseInfo);
                // The display name is preferred as the error message, and the separate error
                // message is used only when the display name is empty.
                LastServerErrorMessage = StringChecks.IsNullOrEmpty(LicenseDisplayNameReader.Read(LicenseInfo)) ? LicenseErrorMessageReader.Read(LicenseInfo) : LicenseDisplayNameReader.Read(LicenseInfo);

                bool needsActivation = false;
                // The new key is validated with a local needsActivation flag whose value is
                // discarded.
                success = LicenseValidator.Validate(this, LicenseKey, activationKey, ref computerID, ELicenseBinding.UserDefined, ref needsActivation, ref returnMsg);
                if (success)
                {
                    // The new activation key is saved and adopted only after it validates, so a
                    // rejected key never replaces the current one.
                    ActivationKeyStorer.Store(License, LicenseKey, activationKey);
                    ActivationCode = activationKey;
                }
            }

            return success;
        }

        /// <summary>
        /// Produces a status message for the key and returns the license status as an int; for
        /// UserDefined binding the caller's computerID is kept, otherwise it is replaced with the
        /// ID derived from the binding.
        /// </summary>
        private int ResolveLicenseState(string licenseKey, ref string computerID, ELicenseBinding licBndng, out string result)
        {
            result = string.Empty;
            bool isUserDefined = licBndng == ELicenseBinding.UserDefined;
            if (isUserDefined)
            {
                result = LicenseMessages.Get(License, licenseKey, computerID);
            }
            else
            {
                result = BindingValidator.Validate(License, licenseKey, licBndng, false, false);
                computerID = ComputerIdProvider.GetComputerId(License, licBndng);
            }

            return (int)LicenseStatusReader.ReadStatus(License);
        }

        /// <summary>
        /// Tries each configured server in turn when the license state carries flag 8.
        /// </summary>
        private int ApplyLicenseEntries(string licenseKey, ref string computerID, ELicenseBinding licBndng, out string result)
        {
            int status = 0;
            result = string.Empty;
            status = LicenseStateResolver.Resolve(this, licenseKey, ref computerID, licBndng, ref result);

            // Fallback runs only when the first result carries flag 8 and a server list is
            // configured.
            if (FlagChecker.HasFlag(this, status, 8) && !StringChecks.IsNullOrEmpty(ServerListReader.GetServers(License)))
            {
                // Empty entries are dropped, so "a;;b" yields the two servers "a" and "b".
                string[] servers = StringSplitter.Split(ServerListReader.GetServers(License), new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                // The current server is saved so it can be restored after the loop points License
                // at each candidate.
                string currentServer = CurrentServerReader.GetServer(License);

                try
                {
                    foreach (string server in servers)
                    {
                        LicenseLabelSetter.Set(License, server);
                        // The resolver's return value is ignored here; the status is read back
                        // from License afterward.
                        LicenseStateResolver.Resolve(this, licenseKey, ref computerID, licBndng, ref result);
                        status = (int)LicenseStatusReader.ReadStatus(License);

                        // The first server whose status has none of flags 8, 16, 256 or 128 sets
                        // the result to 32 and stops the loop; if none qualifies, the last
                        // server's status is returned.
                        if (!FlagChecker.HasFlag(this, status, 8) && !FlagChecker.HasFlag(this, status, 16) && !FlagChecker.HasFlag(this, status, 256) && !FlagChecker.HasFlag(this, status, 128))
                        {
                            status = 32;
                            break;
                        }
                    }
                }
                catch (System.Exception) { }

                // This runs after the loop even when a server throws, because the exception is
                // caught inside the try.
                LicenseLabelSetter.Set(License, currentServer);
            }

            return status;
        }

        /// <summary>
        /// Shows only the last four characters: "ABCDEFGH" becomes "****EFGH", "abc" becomes "***",
        /// and null or empty is returned unchanged.
        /// </summary>
        private static string MaskKey(string key)
        {
            if (string.IsNullOrEmpty(key))
                return key;
            if (key.Length <= 4)
                return new string('*', key.Length);
            return new string('*', key.Length - 4) + key.Substring(key.Length - 4);
        }
    }
}
