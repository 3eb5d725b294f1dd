using MelleVio;
using Newtonsoft.Json;
using QlmAuthentication;
using QlmCOMUtils;
using System.Security.Cryptography;
using System.Text;
using static QlmLicenseLib.QlmNativeMethods;



namespace QlmLicenseLib
{
    /// <summary>
    /// Provides methods for license activation and validation.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region IQlmLicense Members

        /// <summary>
        /// Parses the provided encrypted XML Product Properties string.
        /// </summary>
        /// <param name="productPropertiesXml">String containing encrypted product properties from database.</param>
        /// <param name="errorMessage"></param>
        /// <returns>Returns the Product Properties.</returns>
        public IQlmProductProperties ParseProductProperties(string productPropertiesXml, out string errorMessage)
        {
            errorMessage = string.Empty;
            var productProperties = QlmFactory.CreateProductProperties();
            try
            {
                // A failed decryption returns null, but an exception in either step still returns
                // the partly filled properties with errorMessage set. Callers must check both the
                // result and errorMessage.
                if (!QlmHelper.DecryptString(productProperties, productPropertiesXml, LicenseEncryptionKey, out errorMessage))
                {
                    return null;
                }
                QlmXMLHelper.ParseXmlValues(productProperties, productPropertiesXml);
            }
            catch (Exception exception)
            {
                errorMessage = exception.Message;
            }

            return productProperties;
        }


        /// <summary>
        /// Validates a signature using an RSA public key.
        /// </summary>
        /// <param name="xmlValue">Digitally signed string.</param>
        /// <param name="publicKey">Publick key in XML format.</param>
        /// <param name="errorMessage"></param>
        /// <returns>Returns true if the signature is valid, otherwise it returns false.</returns>
        public bool ValidateSignature(string xmlValue, string publicKey, out string errorMessage)
        {
            var signatureIsValid = false;

            errorMessage = string.Empty;

            try
            {
                // An empty key or value skips verification and returns false with an empty
                // errorMessage, unlike a failed signature, which sets the message.
                if (!string.IsNullOrEmpty(publicKey) && !string.IsNullOrEmpty(xmlValue))
                {
                    var keySize = RSAHelper.GetKeySize(publicKey);
                    // The RSA instance is sized from the public key itself, before the key is
                    // imported into it.
                    var rsa = RSA.Create(keySize);
                    try
                    {
                        RSAHelper.FromXmlString(rsa, publicKey);
                        signatureIsValid = RSAHelper.VerifyXML(xmlValue, rsa);

                        if (!signatureIsValid)
                        {
                            errorMessage = $"Signature is invalid.";
                        }
                    }
                    finally { rsa?.Dispose(); }
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.ExceptionAsString();
            }

            return signatureIsValid;
        }

        /// <summary>
        /// Validates a license against a web service, and license file.
        /// </summary>
        /// <param name="webServiceUrl">Web service url.</param>
        /// <param name="licenseFileName">License file to use.</param>
        /// <param name="activationKey">Customer activation key.</param>
        /// <param name="computerID">Unique Computer Key</param>
        /// <param name="licenseBinding">License binding technology.</param>
        /// <param name="licenseInfo">License information provided by the web service.</param>
        /// <returns>Returns true if a license is verified and valid, otherwise it returns false.</returns>
        public virtual bool ValidateLicenseFile(string webServiceUrl, string licenseFileName, string activationKey,
            string computerID, ELicenseBinding licenseBinding, out ILicenseInfo licenseInfo)
        {
            bool isValid = false;

            string licenseFileContent = string.Empty;


            var fileExists = File.Exists(licenseFileName);

            licenseInfo = QlmFactory.CreateLicense();

            if (fileExists)
            {
                // Both this path and the missing-file path start from a fresh license object. When
                // the file exists, the object created above is replaced by the one from the
                // content check.
                licenseFileContent = File.ReadAllText(licenseFileName, Encoding.UTF8);

                isValid = ValidateLicenseFileContent(webServiceUrl, licenseFileContent, activationKey, computerID,
                    licenseBinding, out licenseInfo);
            }
            else
            {
                licenseInfo.LicenseErrorDescription = $@"Unable to locate license file ""{licenseFileName}""";
                licenseInfo.Status = 0;
            }

            return isValid;
        }



        /// <summary>
        /// Validates a license file content.
        /// </summary>
        /// <param name="webServiceUrl">Web service url.</param>
        /// <param name="licenseFileContent">Content of a license file.</param>
        /// <param name="activationKey">Customer activation key.</param>
        /// <param name="computerID">Unique Computer Key</param>
        /// <param name="licenseBinding">License binding technology.</param>
        /// <param name="licenseInfo">License information provided by the web service.</param>
        /// <returns>Returns true if the license is verified and valid, otherwise it returns false.</returns>
        public virtual bool ValidateLicenseFileContent(string webServiceUrl, string licenseFileContent,
            string activationKey, string computerID, ELicenseBinding licenseBinding, out ILicenseInfo licenseInfo)
        {
            bool isValid = false;
            bool serverStateChanged = false;
            bool dateTampered = false;
            string errorMessage = string.Empty;
            string activationKeyFromFile = string.Empty;
            bool needsReactivation = false;
            EServerErrorCode serverErrorCode = EServerErrorCode.NoError;
            string serverErrorDescription = string.Empty;

            licenseInfo = QlmFactory.CreateLicense();

            // Removes the looked-up substring from the caller's key before comparing it. The same
            // substring is removed from the key read from the file, so that both sides are
            // normalised alike.
            activationKey = activationKey.Replace(StringTable.Lookup(139088), "");

            if (string.IsNullOrEmpty(computerID))
            {
                computerID = GetComputerID(licenseBinding);
            }

            //Check if there is a license to validate.
            if (!string.IsNullOrEmpty(licenseFileContent))
            {
                //decrypt the contents.
                bool decrypted =
                    QlmHelper.DecryptString(this, licenseFileContent, LicenseEncryptionKey, out errorMessage);

                if (!decrypted)
                {
                    // Recovery by downloading a fresh license file is tried only for online
                    // activation with a known key. Otherwise, a file that cannot be decrypted is
                    // reported through errorMessage.
                    if (LicenseUsesOnlineActivation && !string.IsNullOrEmpty(activationKey))
                    {
                        var downloaded = DownloadNewLicenseFile(webServiceUrl, activationKey, computerID,
                            out errorMessage);
                        if (downloaded)
                        {
                            //load the content again.
                            licenseFileContent = GetLicenseFileContent();
                            decrypted = QlmHelper.DecryptString(this, licenseFileContent, LicenseEncryptionKey,
                                out errorMessage);
                        }
                    }
                }

                if (decrypted)
                {
                    QlmXMLHelper.ParseXmlValues(licenseInfo, licenseFileContent, computerID);

                    activationKeyFromFile = licenseInfo.ActivationKey.Replace(StringTable.Lookup(139088), "");

                    if (!string.IsNullOrEmpty(activationKey))
                    {
                        // A caller-supplied key that differs from the file's key fails
                        // immediately, before any binding or server check. An empty caller key
                        // skips this comparison.
                        if (activationKey != activationKeyFromFile)
                        {
                            //local activation key doesnt match.
                            licenseInfo.LicenseErrorDescription =
                                string.Format(Resources.STR_ERROR_ACTIVATIONKEYLICENSEMISSMATCH, activationKey,
                                    activationKeyFromFile);
                            return false;
                        }
                    }

                    string computerKey = licenseInfo.ComputerKey;
                    int status = 1;

                    isValid = ResolveLicenseBinding(activationKeyFromFile, computerKey, ref computerID, licenseBinding,
                        ref dateTampered, ref errorMessage, out needsReactivation, out status);

                    if (isValid && LicenseUsesOnlineActivation)
                    {
                        ILicenseInfo serverLicenseInfo = QlmFactory.CreateLicense();

                        if (!ValidateLicenseOnServer(string.Empty, activationKeyFromFile, computerKey, computerID,
                                Environment.MachineName, true, ref serverLicenseInfo, out serverErrorCode,
                                out serverErrorDescription))
                        {
                            // The check is against the error number parsed from the local file,
                            // not against serverErrorCode returned just above.
                            if (licenseInfo.LicenseErrorNumber == EServerErrorCode.License_ComputerKeyMismatch)
                            {
                                //computer added to the license, get the updated license.
                                if (ReactivateLicense(webServiceUrl, activationKeyFromFile, computerID))
                                {
                                    // A successful reactivation returns true straight away,
                                    // without filling licenseInfo from the server result.
                                    return true;
                                }
                            }

                            licenseInfo.LicenseErrorDescription = serverErrorDescription;
                            licenseInfo.LicenseErrorNumber = serverErrorCode;
                            return false;
                        }

                        if (serverErrorCode == EServerErrorCode.NoError)
                        {
                            // Any non-default value from the server counts as a state change: a
                            // real expiry date, a non-empty status, or a grace period other than
                            // -1. That change forces the reactivation below.
                            serverStateChanged = serverLicenseInfo.ExpiryDate != DateTime.MinValue ||
                                                 !string.IsNullOrEmpty(serverLicenseInfo.LicenseStatus) ||
                                                 serverLicenseInfo.NumberOfDaysGracePeriod != -1;
                        }
                    }
                    else
                    {
                        licenseInfo.LicenseErrorDescription = errorMessage;
                        licenseInfo.Status = status;

                        if (dateTampered)
                        {
                            // Tampering overrides the status from the binding check with 512, so
                            // callers can tell it apart from ordinary invalid states.
                            licenseInfo.Status = 512;
                        }
                    }

                    // Reactivation replaces isValid, so a key first judged invalid only because it
                    // needs reactivation can still end up valid here.
                    if ((needsReactivation || serverStateChanged) && LicenseUsesOnlineActivation)
                    {
                        isValid = ReactivateLicense(webServiceUrl, activationKeyFromFile, computerID);
                    }
                }
                else
                {
                    licenseInfo.LicenseErrorDescription = errorMessage;
                }
            }
            else
            {
                licenseInfo.LicenseErrorDescription = Resources.STR_QL_MISSING_LICENSE;
            }

            // This runs after every branch, including a failed decryption, but only when tampering
            // was found and the parsed license carries an activation key.
            if (dateTampered && !string.IsNullOrEmpty(licenseInfo.ActivationKey))
            {
                try
                {
                    netLicenseMgr.VerifyProductLicence(GetLicenseString(licenseInfo.LicenseString));
                    netLicenseMgr.SetFeatures(licenseInfo.Features);
                    netLicenseMgr.SetUserData(licenseInfo.UserData);
                }
                catch
                {
                    //do not catch any other errors or processing.
                }
            }

            return isValid;
        }

        #endregion


        #region helpers

        /// <summary>
        /// Activates the license on the server and stores the keys when the returned license is valid.
        /// </summary>
        private bool CheckAndStoreLicense(string webServiceUrl, string activationKey, string computerID)
        {
            bool isValid = false;
            string computerKey = string.Empty;
            DateTime serverDate;
            string response = string.Empty;

            // Activation is not attempted unless the server answers the ping first. An unreachable
            // server returns false without contacting the activation endpoint.
            if (!Ping(webServiceUrl, out response, out serverDate))
            {
                return false;
            }

            response = string.Empty;
            ILicenseInfo license = QlmFactory.CreateLicense();
            string message = string.Empty;

            ActivateLicense(webServiceUrl, activationKey, computerID, out response);

            if (ParseResults(response, ref license, ref message))
            {
                computerKey = license.ComputerKey;

                bool dateTampered = false;
                string errorMessage = string.Empty;
                int status = 1;

                // The binding is always checked as user-defined, against the caller's computerID,
                // whatever binding the license uses.
                isValid = ResolveLicenseBinding(activationKey, computerKey, ref computerID,
                    ELicenseBinding.UserDefined, ref dateTampered, ref errorMessage, out bool needsReactivation,
                    out status);

                if (isValid)
                {
                    // Keys are stored only when the activation response parses and the binding
                    // check passes, so a rejected key never overwrites stored keys.
                    StoreKeys(activationKey, computerKey);
                }
            }

            return isValid;
        }

        /// <summary>
        /// Validates the key against the computer binding and evaluates the resulting license status.
        /// </summary>
        private bool ResolveLicenseBinding(string activationKey, string computerKey, ref string computerID,
            ELicenseBinding licenseBinding, ref bool dateTampered, ref string errorMessage,
            out bool needsReactivation, out int status)
        {
            bool isValid = false;
            dateTampered = false;
            needsReactivation = false;
            status = 1;

            // The computer key takes priority. The activation key is used only when no computer
            // key is present, and with neither key the method returns false without setting
            // errorMessage.
            string key = computerKey;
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
                errorMessage = ValidateLicenseEx(key, computerID);
            }
            else
            {
                errorMessage = ValidateLicenseEx(key, licenseBinding, false, false);
                // For non-user-defined bindings, computerID is overwritten through the ref
                // parameter with the machine's own ID. The caller then sees the ID that was
                // actually checked.
                computerID = GetComputerID(licenseBinding);
            }

            // The status is read from this instance after the validation call above, so the two
            // calls must stay in this order.
            status = (int)GetStatus();

            // A status containing any of bits 8, 16, 256, 1024 or 128 is invalid, whatever other
            // bits are set. This check runs before the 32, 4 and 2 tests, so those bits cannot
            // rescue it.
            if ((status & 8) == 8 || (status & 16) == 16 || (status & 256) == 256 ||
                (status & 1024) == 1024 || (status & 128) == 128)
            {
                isValid = false;
            }
            else if ((status & 32) == 32)
            {
                isValid = false;
                needsReactivation = true;
            }
            else if ((status & 4) == 4)
            {
                // With bit 4 set, bit 64 turns the result into a reactivation request instead of a
                // valid result. A status of 4 is valid, while 68 (4 + 64) needs reactivation.
                if ((status & 64) == 64)
                {
                    isValid = false;
                    needsReactivation = true;
                }
                else
                {
                    isValid = true;
                }
            }
            else if ((status & 2) == 2)
            {
                isValid = true;
            }

            // The date check only runs on a result that is otherwise valid. An already invalid key
            // never reports tampering.
            if (isValid)
            {
                if (IsDateTampered(GetLastAccessDate()))
                {
                    dateTampered = true;
                    isValid = false;
                }
            }

            return isValid;
        }

        #endregion


        #region IQlmLicense Members

        /// <summary>
        /// Launches an external process.
        /// </summary>
        /// <param name="exeFilename">Full path name, or url to an executable file.</param>
        /// <param name="args">String array containing command line parameters.</param>
        /// <param name="bWait">If true, 1/20th of a second is allocated to validate the application exitcode, else exit when the thread starts successfully.</param>
        /// <param name="elevatedPrivileges">If true, the parent/calling process has elevated privileges, and the child process will execute with elevated privileges; otherwise, it will not.</param>
        /// <returns>Returns the process exitcode.</returns>
        public int LaunchProcess(string exeFilename, string args, bool bWait, bool elevatedPrivileges)
        {
            int ret;

            ret = LaunchProcess_in_AutomaticallyAllocatedProcessTreeGroup(exeFilename, args, bWait,
                elevatedPrivileges, string.Empty);

            return ret;
        }


        /// <summary>
        /// Launches an external process.
        /// </summary>
        /// <param name="exeFilename">Full path name, or url to an executable file.</param>
        /// <param name="args">String array containing command line parameters.</param>
        /// <param name="bWait">If true, 1/20th of a second is allocated to validate the application exitcode, else exit when the thread starts successfully.</param>
        /// <param name="elevatedPrivileges">If true, the parent/calling process has elevated privileges, and the child process will execute with elevated privileges; otherwise, it will not.</param>
        /// <param name="workingDirectory">The initial directory for the process that is started.</param>
        /// <returns>Returns the process exitcode, or -2 when the process could not be launched.</returns>
        public int LaunchProcessEx(string exeFilename, string args, bool bWait, bool elevatedPrivileges, string workingDirectory)
        {
            int ret = -1;

            try
            {
                ret = LaunchProcessInAutomaticallyAllocatedProcessTreeGroup_WorkingDirectory(
                    exeFilename, args, bWait, elevatedPrivileges, workingDirectory);
            }
            catch (System.ComponentModel.Win32Exception exception)
            {
                // 1223 is the Windows error for a cancelled operation. The non-short-circuit &
                // means both sides are always evaluated, and a retry happens only when elevation
                // was requested.
                var win32Error1223 = exception.NativeErrorCode == 1223 & elevatedPrivileges;

                //The elevation prompt was cancelled: retry execution without elevated privileges.
                if (win32Error1223)
                {
                    // The retry runs outside this try block, so an exception from the unelevated
                    // launch reaches the caller instead of becoming -2.
                    ret = LaunchProcessInAutomaticallyAllocatedProcessTreeGroup_WorkingDirectory(exeFilename, args,
                        bWait, false, workingDirectory);
                }
                else
                {
                    // Any other Win32 failure returns -2 without logging, unlike the general
                    // exception path below.
                    ret = -2;
                }
            }
            catch (Exception ex)
            {
                QlmDiagnostics.LogError(ex.Message);
                ret = -2;
            }

            return ret;
        }

        #endregion
    }
}
