using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using MelleVio;
using Newtonsoft.Json;

namespace QlmLicenseLib
{
    /// <summary>
    /// The main class of the QLM .Net license control
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Read the product properties file and returns a 'QlmProductProperties' object.
        /// </summary>
        /// <param name="productPropertiesFileName">Product Properties File Name to read</param>
        /// <param name="errorMessage">Receives an error message if any.</param>
        /// <returns></returns>
        public IQlmProductProperties ReadProductPropertiesFile(string productPropertiesFileName, out string errorMessage)
        {
            errorMessage = string.Empty;
            // This returns a non-null object even when the file is missing. Only the parse path
            // can return null, on a bad signature.
            IQlmProductProperties productProperties = new QlmProductProperties();   // the root

            try
            {
                if (File.Exists(productPropertiesFileName))
                {
                    using (StreamReader sr = new StreamReader(productPropertiesFileName, Encoding.UTF8, true))
                    {
                        string xmlContent = sr.ReadToEnd();
                        productProperties = ParseProductProperties(xmlContent, out errorMessage);
                    }
                }
                else
                {
                    errorMessage = String.Format(Resources.ResFileDoesNotExist, productPropertiesFileName);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return productProperties;
        }

        /// <summary>
        /// Parses the product properties from the XML file and returns a 'QlmProductProperties' object.
        /// </summary>
        /// <param name="productPropertiesXml">The full xml content for the product properties file.</param>
        /// <param name="errorMessage">Receives an error message if any.</param>
        /// <returns></returns>
        public IQlmProductProperties ParseProductProperties(string productPropertiesXml, out string errorMessage)
        {
            errorMessage = string.Empty;
            IQlmProductProperties productProperties = new QlmProductProperties();   // the root

            try
            {
                // validate the certificate first
                if (!productProperties.ValidateSignature(productPropertiesXml, RsaPublicKey, out errorMessage))
                {
                    return null;
                }

                // now deserialize
                productProperties.Deserialize(productPropertiesXml);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            return productProperties;
        }

        /// <summary>
        /// Validate the signature of a digitally signed license file or product properties file.
        /// </summary>
        /// <param name="xmlValue">The value to verify</param>
        /// <param name="publicKey">An optional public key to use, if the property QlmPublicKey is not set.</param>
        /// <param name="errorMessage">Receives an error message if any.</param>
        /// <returns>TRUE if the signature is valid, FALSE otherwise.</returns>
        public bool ValidateSignature(string xmlValue, string publicKey, out string errorMessage)
        {
            bool valid = false;
            errorMessage = string.Empty;

            // With an empty key or empty XML there is nothing to verify, so false is returned with
            // an empty error message.
            if (!string.IsNullOrEmpty(publicKey) && !string.IsNullOrEmpty(xmlValue))
            {
                try
                {
                    // The signer's key size is taken from the public key itself, so keys of
                    // different sizes can be verified by the same code.
                    using (RsaXmlSigner qlmCrypto = new RsaXmlSigner(RsaXmlSigner.GetKeySize(publicKey)))
                    {
                        qlmCrypto.PublicKeyXml = publicKey;
                        valid = qlmCrypto.VerifySignature(xmlValue);

                        if (!valid)
                            errorMessage = Resources.ResInvalidSignature;
                    }
                }
                catch (Exception ex)
                {
                    errorMessage = ex.Message;
                }
            }
            return valid;
        }

        /// <summary>
        /// Validates a full license file. 
        /// </summary>
        /// <param name="webServiceUrl">Web Service URL for the service to re-activate the license. This is the full path to the QLM Web Service: for example http://localhost/qlmadmin/webservice.asmx</param>
        /// <param name="licenseFileName">File name of the license file to validate</param>
        /// <param name="activationKey">The original Serial Number / Activation code imputed by end user. 
        /// This parameter is optional and when specified it is used to double check the one inside the license file.
        /// </param>
        /// <param name="computerID">Computer ID of the computer the end user is validating the license onto.
        /// If set to auto some client side fields are hashed to generate a semi-unique ID grabbing the MAC address + HDD serial number + processor ID etc
        /// </param>
        /// <param name="licenseBinding">The licence-to-machine binding strategy used when computerID is empty</param>
        /// <param name="licenseInfo">Receives the License Information for the license.</param>
        /// <returns>Returns true or false to indicate whether the license is valid or not. Check out the error message for the reason</returns>
        ///
        public virtual bool ValidateLicenseFile(string webServiceUrl, string licenseFileName, string activationKey, string computerID, ELicenseBinding licenseBinding, out ILicenseInfo licenseInfo)
        {
            licenseInfo = new LicenseInfo();
            // A missing file gives status 0 with an error message and skips all server checks.
            if (File.Exists(licenseFileName))
            {
                string licenseFileContent = File.ReadAllText(licenseFileName, Encoding.UTF8);
                return ValidateLicenseFileContent(webServiceUrl, licenseFileContent, activationKey, computerID, licenseBinding, out licenseInfo);
            }

            licenseInfo.ErrorMessage = String.Format(Resources.ResFileDoesNotExist, licenseFileName);
            licenseInfo.LicenseStatus = 0;
            return false;
        }

        /// <summary>
        /// Validates the content of a full license file.
        /// </summary>
        /// <param name="webServiceUrl">Web Service URL for the service to re-activate the license.</param>
        /// <param name="licenseFileContent">The XML content of the license file to validate.</param>
        /// <param name="activationKey">The original Serial Number / Activation code imputed by end user. 
        /// This parameter is optional and when specified it is used to double check the one inside the license file.
        /// </param>
        /// <param name="computerID">Computer ID of the computer the end user is validating the license onto.</param>
        /// <param name="licenseBinding">The licence-to-machine binding strategy used when computerID is empty</param>
        /// <param name="licenseInfo">Receives the License Information for the license.</param>
        /// <returns>Returns true or false to indicate whether the license is valid or not. Check out the error message for the reason</returns>
        public virtual bool ValidateLicenseFileContent(string webServiceUrl, string licenseFileContent, string activationKey, string computerID, ELicenseBinding licenseBinding, out ILicenseInfo licenseInfo)
        {
            bool valid = false;
            bool licenseUpdatedOnServer = false;
            bool licenseNeedsActivation = false;
            licenseInfo = new LicenseInfo();
            // Dashes are removed and null becomes empty, so later comparisons use the bare key.
            activationKey = (activationKey ?? string.Empty).Replace("-", "");

            // An empty computerID is derived from the binding strategy. This value is also the one
            // used for any server download below.
            if (string.IsNullOrEmpty(computerID))
            {
                computerID = GetComputerID(licenseBinding);
            }

            if (!string.IsNullOrEmpty(licenseFileContent))
            {
                string errorMessage;
                // The local signature is checked first. Only when it fails, server validation is
                // on, and an activation key is known is a fresh file downloaded and checked again.
                // Without a key there is nothing to download against, so a bad signature goes
                // straight to the error branch.
                bool signatureValid = ValidateSignature(licenseFileContent, RsaPublicKey, out errorMessage);

                if (!signatureValid && ValidateOnServer && !string.IsNullOrEmpty(activationKey) && DownloadLicenseFileFromServer(webServiceUrl, activationKey, computerID, out errorMessage))
                {
                    // The downloaded license replaces the caller's content for the rest of the
                    // method, so the key comparison and status evaluation below use the server
                    // copy.
                    licenseFileContent = ReadActivatedLicenseFile();
                    signatureValid = ValidateSignature(licenseFileContent, RsaPublicKey, out errorMessage);
                }

                if (signatureValid)
                {
                    // The file's fields can only be trusted after the signature check, which is
                    // why loading happens inside this branch and not before it.
                    licenseInfo.LoadLicenseXml(licenseFileContent, computerID);

                    // Dashes are removed from both sides before comparing, so "ABCD-EFGH" and
                    // "ABCDEFGH" count as the same key. An empty caller key skips the comparison.
                    string licActivationKey = licenseInfo.ActivationKey.Replace("-", "");
                    if (!string.IsNullOrEmpty(activationKey) && activationKey != licActivationKey)
                    {
                        licenseInfo.ErrorMessage = string.Format(Resources.ResLicenseFileActivationKeyMismatch, activationKey, licActivationKey);
                        return false;
                    }

                    string computerKey = licenseInfo.ComputerKey;
                    bool licenseModified;
                    int licenseStatus = 1;
                    // licenseStatus is given a default of 1 first because EvaluateLicenseStatus
                    // can return early without reaching GetStatus. The out value then replaces it
                    // either way.
                    valid = EvaluateLicenseStatus(licActivationKey, computerKey, ref computerID, licenseBinding, ref licenseNeedsActivation, ref errorMessage, out licenseModified, out licenseStatus);

                    // The server is only asked when the license already passes locally. A local
                    // failure takes the else branch, which copies out the local error and status
                    // instead.
                    if (valid && ValidateOnServer)
                    {
                        ILicenseInfo serverLicenseInfo = new LicenseInfo();
                        EServerErrorCode serverErrorCode;
                        string serverErrorMessage;

                        // A false return means the server rejected the license or could not be
                        // reached. Only the computer-key-mismatch case gets a reactivation
                        // attempt; any other rejection is reported with the server's own message
                        // and code.
                        if (!ValidateLicenseOnServerEx2(string.Empty, licActivationKey, computerKey, computerID, Environment.MachineName, true, ref serverLicenseInfo, out serverErrorCode, out serverErrorMessage))
                        {
                            if (licenseInfo.ServerErrorCode == EServerErrorCode.License_ComputerKeyMismatch && TryReactivateAndStore(webServiceUrl, licActivationKey, computerID))
                            {
                                return true;
                            }

                            licenseInfo.ErrorMessage = serverErrorMessage;
                            licenseInfo.ServerErrorCode = serverErrorCode;
                            return false;
                        }

                        // The server result only counts as an update when at least one field
                        // differs from its "no change" value: DateTime.MinValue for the expiry
                        // date, empty for features, and -1 for floating seats. Example:
                        // NewFloatingSeats = 5 with the other two unchanged is enough.
                        if (serverErrorCode == 0)
                        {
                            licenseUpdatedOnServer = serverLicenseInfo.NewExpiryDate != DateTime.MinValue ||
                                                     !string.IsNullOrEmpty(serverLicenseInfo.NewFeatures) ||
                                                     serverLicenseInfo.NewFloatingSeats != -1;
                        }
                    }
                    else
                    {
                        licenseInfo.ErrorMessage = errorMessage;
                        licenseInfo.LicenseStatus = licenseStatus;
                        if (licenseNeedsActivation)
                        {
                            // 512 replaces the evaluated status whenever the license still needs
                            // activation. Callers that test LicenseStatus see this value instead
                            // of the local flags.
                            licenseInfo.LicenseStatus = 512;
                        }
                    }

                    // Reactivation runs when the local file was flagged as modified or the server
                    // reports new terms. Its outcome then replaces the earlier result, so a
                    // locally valid license can become invalid if reactivation fails, for example
                    // when the ping fails.
                    if ((licenseModified | licenseUpdatedOnServer) && ValidateOnServer)
                    {
                        valid = TryReactivateAndStore(webServiceUrl, licActivationKey, computerID);
                    }
                }
                else
                {
                    licenseInfo.ErrorMessage = errorMessage;
                }
            }
            else
            {
                licenseInfo.ErrorMessage = Resources.ResLicenseFileEmpty;
            }

            // For a license that needs activation, its features, expiry and seat count are still
            // copied into the license manager so the application can read them. Any failure here
            // is ignored so it cannot change the return value.
            if (licenseNeedsActivation && !string.IsNullOrEmpty(licenseInfo.ActivationKey))
            {
                try
                {
                    netLicenseMgr.Features = ConvertFeaturesToArray(licenseInfo.Features);
                    netLicenseMgr.ExpiryDate = licenseInfo.ExpiryDate;
                    netLicenseMgr.NumberOfLicenses = licenseInfo.NumLicenses;
                }
                catch
                {
                }
            }

            return valid;
        }

        /// <summary>
        /// Pings the server, requests a fresh license, and stores the returned keys only if they
        /// evaluate as valid. It returns false without contacting the server further when the ping
        /// fails.
        /// </summary>
        private bool TryReactivateAndStore(string webServiceUrl, string activationKey, string computerID)
        {
            bool licenseValid = false;
            string computerKey = string.Empty;
            DateTime serverDate;
            string response = string.Empty;

            // The ping comes first so an unreachable server fails fast rather than going through
            // the full reactivation call.
            if (!PingEx(webServiceUrl, out response, out serverDate))
            {
                return false;
            }

            response = string.Empty;
            ReactivateLicense(webServiceUrl, activationKey, computerID, out response);

            ILicenseInfo reactivatedInfo = new LicenseInfo();
            string parseError = string.Empty;
            if (ParseResults(response, ref reactivatedInfo, ref parseError))
            {
                computerKey = reactivatedInfo.ComputerKey;

                bool licenseNeedsActivation = false;
                string errorMessage = string.Empty;
                int licenseStatus = 1;
                // UserDefined binding is forced here so the caller's computerID is used as is
                // rather than recomputed from a binding strategy.
                licenseValid = EvaluateLicenseStatus(
                    activationKey,
                    computerKey,
                    ref computerID,
                    ELicenseBinding.UserDefined,
                    ref licenseNeedsActivation,
                    ref errorMessage,
                    out bool _,
                    out licenseStatus);

                // Keys are stored only after they pass evaluation, so a bad server response never
                // overwrites the stored keys.
                if (licenseValid)
                {
                    StoreKeys(activationKey, computerKey);
                }
            }

            return licenseValid;
        }

        /// <summary>
        /// Decides whether a key pair is valid on this machine and reports the raw status bits.
        /// licenseModified tells the caller a server reactivation may help. licenseNeedsActivation
        /// marks a license that is otherwise valid but still has to be activated.
        /// </summary>
        private bool EvaluateLicenseStatus(string activationKey, string computerKey, ref string computerId, ELicenseBinding licenseBinding, ref bool licenseNeedsActivation, ref string errorMessage, out bool licenseModified, out int licenseStatus)
        {
            bool valid = false;
            licenseModified = false;
            licenseNeedsActivation = false;
            licenseStatus = 1;  // default

            // The computer key takes precedence. The activation key is only used when no computer
            // key exists, and with neither key there is nothing to validate, so the method returns
            // false with licenseStatus still 1.
            string key = computerKey;
            if (string.IsNullOrEmpty(key))
            {
                key = activationKey;

                if (string.IsNullOrEmpty(key))
                {
                    return false;
                }
            }

            // With UserDefined binding the caller's computerId is passed in and kept. For any
            // other binding the ID is recomputed from the binding after validation, overwriting
            // the caller's value through the ref parameter.
            if (licenseBinding == ELicenseBinding.UserDefined)
            {
                // for use with custom computerIDs
                errorMessage = ValidateLicenseEx(key, computerId);
            }
            else
            {
                errorMessage = ValidateLicenseEx3(key, licenseBinding, false, false);
                computerId = GetComputerID(licenseBinding);
            }
            // The status is read after the ValidateLicense call above, because that call is what
            // sets it. Reading it earlier would give the previous license's status.
            licenseStatus = (int)GetStatus();
                
            // Any of these five bits makes the license invalid even when bit 2 or 4 is also set,
            // because this test runs before the positive checks below. Example: a status of 4 | 16
            // = 20 gives false here rather than reaching the bit 4 branch.
            if (HasFlag(licenseStatus, 8) ||
                HasFlag(licenseStatus, 16) ||
                HasFlag(licenseStatus, 256) ||
                HasFlag(licenseStatus, 1024) ||
                HasFlag(licenseStatus, 128)
            ) 
            {
                valid = false;
            } 
            else if (HasFlag(licenseStatus, 32))
            {
                valid = false;
                licenseModified = true;
            }
            else if (HasFlag(licenseStatus, 4))
            {
                if (HasFlag(licenseStatus, 64))  
                {
                    // license is not valid
                    valid = false;
                    licenseModified = true;
                }
                else
                {
                    valid = true;
                }
            }
            else if (HasFlag(licenseStatus, 2))
            {
                valid = true;
            }

            // This must run after the flag checks. A license that would be valid but has an
            // activation-type LicenseType is turned into "needs activation" and reported as
            // invalid, so callers have to check licenseNeedsActivation to tell the two cases
            // apart.
            if (valid && (IsActivationLicense(LicenseType)))
            {
                licenseNeedsActivation = true;
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Launch a new process, optionally with elevated privileges.
        /// </summary>
        /// <param name="exeFilename">File name to launch.</param>
        /// <param name="args">Command line arguments to specify when launching the process.</param>
        /// <param name="bWait">Whether to wait until the process has completed or not.</param>
        /// <param name="elevatedPrivileges">'TRUE' to launch the process elevated, 'FALSE' otherwise.</param>
        /// <returns>Exit code of the completed process or -1 if the process was started but not awaited</returns>
        public int LaunchProcess(string exeFilename, string args, bool bWait, bool elevatedPrivileges)
        {
            return LaunchProcessEx(exeFilename, args, bWait, elevatedPrivileges, string.Empty);
        }

        /// <summary>
        /// Launch a new process, optionally with elevated privileges.
        /// </summary>
        /// <param name="exeFilename">File name to launch.</param>
        /// <param name="args">Command line arguments to specify when launching the process.</param>
        /// <param name="bWait">Whether to wait until the process has completed or not.</param>
        /// <param name="elevatedPrivileges">'TRUE' to launch the process elevated, 'FALSE' otherwise.</param>
        /// <param name="workingDirectory">The working directory to make active while running the process.</param>
        /// <returns>Exit code of the completed process or -1 if the process was started but not awaited.</returns>
        public int LaunchProcessEx(string exeFilename, string args, bool bWait, bool elevatedPrivileges, string workingDirectory)
        {
            // Return codes: the process exit code when waited on, -1 when started without waiting,
            // and -2 when the launch failed.
            int exitCode = -1;

            try
            {
                return StartProcess(exeFilename, args, bWait, elevatedPrivileges, workingDirectory);
            }
            catch (Win32Exception nativeException)
            {
                //Cancelled by user
                if ((nativeException.NativeErrorCode == 1223) & elevatedPrivileges)
                {
                    return StartProcess(exeFilename, args, bWait, false, workingDirectory);
                }

                // -2 means the launch failed, as opposed to -1, which means the process started
                // and was not waited on.
                exitCode = -2;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                exitCode = -2;
            }

            return exitCode;
        }

        private int StartProcess(string exeFilename, string args, bool bWait, bool elevatedPrivileges, string workingDirectory)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo();
            // Environment variables such as %APPDATA% are expanded in both the file name and the
            // arguments before launch.
            startInfo.FileName = Environment.ExpandEnvironmentVariables(exeFilename);
            startInfo.Arguments = Environment.ExpandEnvironmentVariables(args);
            startInfo.WindowStyle = ProcessWindowStyle.Normal;

            if (!string.IsNullOrEmpty(workingDirectory))
            {
                startInfo.WorkingDirectory = workingDirectory;
            }

            // The "runas" verb only takes effect with UseShellExecute set to true, which is why it
            // is set only in the elevated branch.
            if (elevatedPrivileges)
            {
                startInfo.Verb = "runas";
                startInfo.UseShellExecute = true;
            }
            else
            {
                startInfo.Verb = "open";
            }

            using (Process proc = new Process())
            {
                proc.StartInfo = startInfo;
                proc.Start();

                // Without waiting, the exit code cannot be known yet, so -1 is returned as soon as the
                // process has started.
                if (bWait)
                {
                    proc.WaitForExit();
                    return proc.ExitCode;
                }
                return -1;
            }
        }

        /// <summary>
        /// Each download is independent: a failed license download does not stop the product
        /// properties download. Both errors are appended to errorMessage in that order, with no
        /// separator.
        /// </summary>
        private void DownloadLicenseFiles(string webServiceUrl, string activationKey, string computerID, out string errorMessage)
        {
            errorMessage = string.Empty;
            // by default we check every time if the new license file is updated
            if (DownloadLicenseFile)
            {
                string downloadError;
                if (!DownloadLicenseFileFromServer(webServiceUrl, activationKey, computerID, out downloadError))
                {
                    errorMessage += downloadError;
                    LogEvent(1, 710, THIS_MODULE, String.Format("Error downloading license file from the server: {0}", downloadError));
                }
            }

            if (DownloadProductProperties)
            {
                string downloadError;
                if (!DownloadProductPropertiesFromServer(webServiceUrl, activationKey, out downloadError))
                {
                    errorMessage += downloadError;
                    LogEvent(1, 715, THIS_MODULE, String.Format("Error downloading product properties from the server: {0}", downloadError));
                }
            }
        }

        /// <summary>
        /// Keeps only the last four characters visible so keys can be logged. Example:
        /// "ABCD1234WXYZ" becomes "********WXYZ". Keys of four characters or fewer, and empty keys,
        /// become "****" so that nothing is revealed.
        /// </summary>
        private static string MaskLicenseKey(string key)
        {
            if (string.IsNullOrEmpty(key) || key.Length <= 4)
                return "****";
            return new string('*', key.Length - 4) + key.Substring(key.Length - 4);
        }

        #region QlmWebService Connected Methods 

        /// <summary>
        /// Reactivates a license against the server. If the license has been improperly installed on a computer, is corrupted or missing, 
        /// this can be used to force the Web Service to renew the license file and send it back in order to repair it on the client machine.
        /// </summary>
        /// <param name="webServiceUrl">Web Service URL of QLM Web Service (qlmwebservice.asmx)</param>
        /// <param name="activationKey">The Serial Number / Activation Key / License Key to be activated on this computer and user.</param>
        /// <param name="computerID">Computer ID of the computer the end user is activating the key onto.
        /// If set to auto some client side fields are hashed to generate a semi-unique ID grabbing the MAC address + HDD serial number + processor ID etc</param>
        /// <param name="response">Returns the response sent back from the Web service. In a pipe "|" separated string.</param>
        public void ReactivateLicense(string webServiceUrl, string activationKey, string computerID, out string response)
		{
			response = string.Empty; // Fallback

            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);            

            try
            {
                string activationKeyEncrypted = wsUtils.ProtectArgument(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                LogEvent(4, 795, THIS_MODULE, $"Reactivating license {MaskLicenseKey(activationKey)} on computerID: {computerID} and computerName: {Environment.MachineName}");


                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.ReactivateLicenseEx2(this, GetWebServiceUrl(webServiceUrl), activationKeyEncrypted, computerID, Environment.MachineName, ProductID, MajorVersion, MinorVersion, ApplicationVersion, Version);
                }
                else
                {
                    QlmWebService.QlmService qlmService = CreateService(webServiceUrl, this.GUID, this.enableSoapExtension);
                    try
                    {
                        // .Result blocks until the server answers. A failure surfaces as an
                        // AggregateException, which is why the fallback is in an
                        // AggregateException handler.
                        response = qlmService.ReactivateLicenseEx2Async(
                             QlmWebServiceUtils.soapExtension,
                             activationKeyEncrypted,
                             computerID,
                             Environment.MachineName,
                             ProductID,
                             MajorVersion,
                             MinorVersion,
                             ApplicationVersion,
                             Version
                        ).Result.response;
                    }
                    catch (AggregateException agex)
                    {
                        // The call is retried with the older method only when the failure carries
                        // this HResult. Any other AggregateException is swallowed and response
                        // stays empty, which ParseResults below treats as a failure.
                        if (Marshal.GetHRForException(agex) == -2146233088)  // no such method on the server (old)
                        {
                            response = qlmService.ReactivateLicenseExAsync(
                                QlmWebServiceUtils.soapExtension,
                                activationKeyEncrypted,
                                computerID,
                                ProductID,
                                MajorVersion,
                                MinorVersion,
                                ApplicationVersion
                            ).Result.response;
                        }
                    }
                }

                // License files are only downloaded after the server confirms the reactivation, so
                // a failed call never replaces the stored files.
                ILicenseInfo licenseInfo = new LicenseInfo();
                string errorMessage = string.Empty;
                if (ParseResults(response, ref licenseInfo, ref errorMessage))
                {

                    DownloadLicenseFiles(webServiceUrl, activationKey, computerID, out string downloadFileError);
                }

                // The key is masked in the log, and errorMessage comes from ParseResults above.
                LogEvent(4, 796, THIS_MODULE, $"Reactivating license {MaskLicenseKey(activationKey)} on computerID: {computerID}. Response: {errorMessage}");
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }
		}

        /// <summary>
        /// Reactivates a license against the server. If the license has been improperly installed on a computer, is corrupted or missing, 
        /// this can be used to force the Web Service to renew the license file and send it back in order to repair it on the client machine.
        /// </summary>
        /// <param name="webServiceUrl">Web Service URL of QLM Web Service (qlmwebservice.asmx)</param>
        /// <param name="activationKey">The Serial Number / Activation Key / License Key to be activated on this computer and user.</param>
        /// <param name="computerID">Computer ID of the computer the end user is activating the key onto.
        /// If set to auto some client side fields are hashed to generate a semi-unique ID grabbing the MAC address + HDD serial number + processor ID etc</param>
        /// <param name="computerName">Computer Name of the client machine.</param>        
        /// <param name="response">Returns the response sent back from the Web service. In a pipe "|" separated string.</param>
        public void ReactivateLicenseEx(string webServiceUrl, string activationKey, string computerID, string computerName, out string response)
		{
			response = string.Empty; // Fallback

            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            
            try
            {
                string activationKeyEncrypted = wsUtils.ProtectArgument(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // This path sends the caller's computerName. The older path below sends
                    // Environment.MachineName instead.
                    response = QlmLicenseWebServiceExtensions.ReactivateLicenseEx(this,
                        GetWebServiceUrl(webServiceUrl), activationKeyEncrypted, computerID, computerName, ProductID,
                        MajorVersion, MinorVersion, ApplicationVersion ?? string.Empty);
                }
                else
                {
                    QlmWebService.QlmService qlmService = CreateService(webServiceUrl, this.GUID, this.enableSoapExtension);

                    try
                    {
                        response = qlmService.ReactivateLicenseEx2Async(
                            QlmWebServiceUtils.soapExtension,
                            activationKeyEncrypted,
                            computerID,
                            Environment.MachineName,
                            ProductID,
                            MajorVersion,
                            MinorVersion,
                            ApplicationVersion,
                            Version
                       ).Result.response;
                    }
                    catch (AggregateException ex)
                    {
                        // The older server method is used only when the newer one is missing.
                        // Other failures leave response empty.
                        if (Marshal.GetHRForException(ex) == -2146233088)  // no such method on the server (old)
                        {
                            response = qlmService.ReactivateLicenseExAsync(
                                QlmWebServiceUtils.soapExtension,
                                activationKeyEncrypted,
                                computerID,
                                ProductID,
                                MajorVersion,
                                MinorVersion,
                                ApplicationVersion
                            ).Result.response;
                        }
                    }
                }

                ILicenseInfo licenseInfo = new LicenseInfo();
                string errorMessage = string.Empty;
                if (ParseResults(response, ref licenseInfo, ref errorMessage))
                {
                    DownloadLicenseFiles(webServiceUrl, activationKey, computerID, out string downloadFileError);
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// In the case of License where their is an associated license file, this method attempts to load the license file.
        /// This call will look in the Operating System '%APPDATA%' folder or the folder pointed to by the 'LicenseFilePath' property.
        /// </summary>
        /// <returns>
        /// Returns the content of the license file if it exists, otherwise returns an empty string.
        /// </returns>
        public string ReadActivatedLicenseFile()
        {
            string licenseFileContent = string.Empty;

            // Without an explicit path the license is read from the "LF"/"LicenseFile" cookie
            // store. Otherwise the file at LicenseFilePath is read. A missing file or a read error
            // returns an empty string rather than throwing.
            if (string.IsNullOrEmpty(LicenseFilePath))
            {
                ReadCookie("LF", "LicenseFile", 0, out licenseFileContent);
            }
            else
            {
                // override the path
                string licenseFile = ResolveFolderPath(LicenseFilePath, false);
                try
                {
                    if (File.Exists(licenseFile))
                    {
                        licenseFileContent = File.ReadAllText(licenseFile, Encoding.UTF8);
                    }
                }
                catch (Exception ex)
                {
                    LogEvent(1, 735, THIS_MODULE, String.Format("Error reading license file {0}: {1}", licenseFile, ex.Message));
                }
            }

            return licenseFileContent;
        }

        /// <summary>
        /// Given an activation key and computerKey, verify if the license is still activated on this specific computer and user.
        /// This call will look in the Operating System '%APPDATA%' folder or the folder pointed to by the 'LicenseFilePath' property.
        /// </summary>
        /// <param name="activationKey">The Serial Number / Activation Key / License Key to be activated on this computer and user.</param>
        /// <param name="computerKey">The 16 character type computerKey allocated to this user on this computer (normally stored on the local machine)</param>
        /// <param name="computerID">Computer ID of the computer the end user is activating the key onto.
        /// If set to auto some client side fields are hashed to generate a semi-unique ID grabbing the MAC address + HDD serial number + processor ID etc</param>
        /// <param name="errorMessage">Receives an error message if any.</param>
        /// <returns>Returns 'TRUE' if license is still licensed, 'FALSE' if not.</returns>
        public ILicenseInfo VerifyActivatedLicenseFile(string activationKey, string computerKey, string computerID, out string errorMessage)
        {
            errorMessage = string.Empty;
            ILicenseInfo licenseInfo = null;

            string licenseFileContent = ReadActivatedLicenseFile();
            if (!string.IsNullOrEmpty(licenseFileContent))
            {
                licenseInfo = ReadLicenseXml(licenseFileContent, computerID, out errorMessage);

                // A file whose signature fails gets Status Error and is discarded so that the
                // server path below is tried.
                if (licenseInfo.Status == ReturnStatus.Error)
                {
                    licenseInfo = null;
                }
                else
                {
                    // These exact status values, compared for equality rather than as bits, make
                    // the local file unusable and force a fresh download. A combined value such as
                    // 16 | 4 does not match any of them.
                    if ((licenseInfo.LicenseStatus == 16) ||
                        (licenseInfo.LicenseStatus == 0) ||
                        (licenseInfo.LicenseStatus == 8) ||
                        (licenseInfo.LicenseStatus == 64) ||
                        (licenseInfo.LicenseStatus == 256) ||
                        (licenseInfo.LicenseStatus == 2048)
                        )
                    {
                        // license is fake or expired, bail out
                        licenseInfo = null;
                    }
                }
            }

            // Fallback when the local file is missing, invalid or rejected. The downloaded file
            // must match both the given activation key and computer key, ignoring dashes, or null
            // is returned.
            if (licenseInfo == null)
            {
                // check against server
                DownloadLicenseFiles(string.Empty, activationKey, computerID, out errorMessage);
                licenseFileContent = ReadActivatedLicenseFile();

                licenseInfo = ReadLicenseXml(licenseFileContent, computerID, out errorMessage);

                string licActivationKey = licenseInfo.ActivationKey.Replace("-", "");
                string licComputerKey = licenseInfo.ComputerKey.Replace("-", "");

                string cleanActivationKey = activationKey.Replace("-", "");
                string cleanComputerKey = computerKey.Replace("-", "");

                if (licActivationKey != cleanActivationKey)
                {
                    errorMessage = string.Format(Resources.ResLicenseFileActivationKeyMismatch, cleanActivationKey, licActivationKey);
                    return null;
                }
                else if (licComputerKey != cleanComputerKey)
                {
                    errorMessage = string.Format(Resources.ResLicenseFileComputerKeyMismatch, cleanComputerKey, licComputerKey);
                    return null;
                }
            }

            return licenseInfo;
        }

        /// <summary>
        /// Read and load a license file
        /// </summary>
        /// <param name="licenseFile">License file</param>
        /// <param name="computerID">Computer ID of the computer the end user is activating the key onto.
        /// If set to auto some client side fields are hashed to generate a semi-unique ID grabbing the MAC address + HDD serial number + processor ID etc</param>
        /// <param name="errorMessage">Receives an error message if any.</param>
        /// <returns>Returns an 'ILicenseInfo' object with the license information.</returns>
        public ILicenseInfo ReadLicenseFile(string licenseFile, string computerID, out string errorMessage)
        {
            errorMessage = string.Empty;
            ILicenseInfo licenseInfo = new LicenseInfo();
            // NotSet stays only if nothing is read. A read error sets Error, and a successful read
            // takes whatever status ReadLicenseXml sets.
            licenseInfo.Status = ReturnStatus.NotSet; // default
            try
            {
                using (StreamReader sr = new StreamReader(licenseFile, Encoding.UTF8, true))
                {
                    string xmlContent = sr.ReadToEnd();
                    licenseInfo = ReadLicenseXml(xmlContent, computerID, out errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                licenseInfo.Status = ReturnStatus.Error;
                licenseInfo.ErrorMessage = errorMessage;
            }

            return licenseInfo;
        }

        /// <summary>
        /// Read and load the license XML.
        /// </summary>
        /// <param name="licenseXml">Full License in XML format.</param>
        /// <param name="computerID">Computer ID of the computer the end user is activating the key onto.
        /// If set to auto some client side fields are hashed to generate a semi-unique ID grabbing the MAC address + HDD serial number + processor ID etc</param>
        /// <param name="errorMessage">Receives an error message if any.</param>
        /// <returns>Returns an 'ILicenseInfo' object with the license information.</returns>
        public ILicenseInfo ReadLicenseXml(string licenseXml, string computerID, out string errorMessage)
        {
            errorMessage = string.Empty;
            ILicenseInfo licenseInfo = new LicenseInfo();
            // The status stays NotSet on success unless LoadLicenseXml changes it. Error is set
            // only on a bad signature or an exception.
            licenseInfo.Status = ReturnStatus.NotSet; // default
            try
            {
                // validate the signature
                if (ValidateSignature(licenseXml, RsaPublicKey, out errorMessage))
                {
                    licenseInfo.LoadLicenseXml(licenseXml, computerID);
                }
                else
                {
                    licenseInfo.Status = ReturnStatus.Error;
                    licenseInfo.ErrorMessage = errorMessage;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                licenseInfo.Status = ReturnStatus.Error;
                licenseInfo.ErrorMessage = errorMessage;
            }
            return licenseInfo;
        }
        /// <summary>
        /// With no LicenseFilePath the cookie entry is removed and success is reported
        /// unconditionally. With a path, File.Delete does not throw for a missing file, so that
        /// also counts as success.
        /// </summary>
        private bool DeleteLicenseFile(out string errorMessage)
        {
            errorMessage = string.Empty;
            bool ret = false;

            if (string.IsNullOrEmpty(LicenseFilePath))
            {
                DeleteCookie("LicenseFile");
                ret = true;
            }
            else
            {
                // override the path
                string licenseFile = ResolveFolderPath(LicenseFilePath, false);
                try
                {
                    File.Delete(licenseFile);
                    ret = true;
                }
                catch (Exception ex)
                {
                    errorMessage = String.Format("Failed to delete the license file {0}. Error: {1}", licenseFile, ex.Message);
                    LogEvent(1, 740, THIS_MODULE, errorMessage);
                }
            }
            return ret;
        }

        /// <summary>
        /// Activate the license on this computer and user
        /// </summary>
        /// <param name="webServiceUrl">Web Service URL of QLM Web Service (qlmwebservice.asmx)</param>
        /// <param name="activationKey">The Serial Number / Activation Key / License Key to be activated on this computer and user.</param>
        /// <param name="computerID">Computer ID of the computer the end user is activating the key onto.
        /// If set to auto some client side fields are hashed to generate a semi-unique ID grabbing the MAC address + HDD serial number + processor ID etc</param>
        /// <param name="computerName">Windows Computer Name from the client machine.</param>
        /// <param name="qlmVersion">Qlm Version number from the client (e.g 5.10). Always set this!</param>
        /// <param name="userData1">Optional generic field to pass to the webservice</param>
        /// <param name="response">Returns the response sent back from the Web service. In a pipe "|" separated string.</param>
        public void ActivateLicense(string webServiceUrl, string activationKey, string computerID, string computerName, string qlmVersion, string userData1, out string response)
		{
			// Delegates with an empty affiliate ID.
			ActivateLicenseEx(webServiceUrl, activationKey, computerID, computerName, qlmVersion, userData1, string.Empty, out response);
		}

        /// <summary>
        /// Activate the license on this computer and user. 
        /// </summary>
        /// <param name="webServiceUrl">Web Service URL of QLM Web Service (qlmwebservice.asmx)</param>
        /// <param name="activationKey">The Serial Number / Activation Key / License Key to be activated on this computer and user.</param>
        /// <param name="computerID">Computer ID of the computer the end user is activating the key onto.
        /// If set to auto some client side fields are hashed to generate a semi-unique ID grabbing the MAC address + HDD serial number + processor ID etc</param>
        /// <param name="computerName">Windows Computer Name from the client machine.</param>
        /// <param name="qlmVersion">Qlm Version number from the client (e.g 5.10). Always set this!</param>
        /// <param name="userData1">Optional generic field to pass to the webservice</param>
        /// <param name="affiliateID">Pass the End_user's affiliateID so that this is captured in the database against the affiliate account. 
        /// This is needed to record commissions for the End_user Partner Program.</param>
        /// <param name="response">Returns the response sent back from the Web service. In a pipe "|" separated string.</param>
        public void ActivateLicenseEx(string webServiceUrl, string activationKey, string computerID, string computerName,
            string qlmVersion, string userData1, string affiliateID, out string response)
        {
            ActivateLicenseForUser(webServiceUrl, activationKey, string.Empty,
				computerID, computerName, qlmVersion, userData1, affiliateID, out response);
		}

		/// <summary>
		/// Activate the license on this computer and user. Use this method when using a Core per user. 
		/// </summary>
		/// <param name="webServiceUrl">Web Service URL of QLM Web Service (qlmwebservice.asmx)</param>
        /// <param name="activationKey">The Serial Number / Activation Key / License Key to be activated on this computer and user.</param>
        /// <param name="email">The email address of the end user.</param>
        /// <param name="computerID">Computer ID of the computer the end user is activating the key onto.
        /// If set to auto some client side fields are hashed to generate a semi-unique ID grabbing the MAC address + HDD serial number + processor ID etc</param>
        /// <param name="computerName">Windows Computer Name from the client machine.</param>        
        /// <param name="qlmVersion">Qlm Version number from the client (e.g 5.10). Always set this!</param>
        /// <param name="userData1">Optional generic field to pass to the webservice</param>        
        /// <param name="affiliateID">Pass the End_user's affiliateID so that this is captured in the database against the affiliate account. This is needed to record commissions for the End_user Partner Program.</param>
        /// <param name="response">Returns the response sent back from the Web service. In a pipe "|" separated string.</param>
        public void ActivateLicenseForUser(string webServiceUrl, string activationKey, string email, string computerID, string computerName,
            string qlmVersion, string userData1, string affiliateID, out string response)
		{
            // The computer type is detected locally, privacy consent is sent as false, and the
            // activation count is incremented through the Ex3 chain.
            EComputerType computerType = DetermineComputerType();

            ActivateLicenseForUserEx2(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1,
                affiliateID, computerType, false, out response);
        }

        /// <summary>
        /// Activate the license on this computer and user. Use this method when using a Core per user. 
        /// </summary>
        /// <param name="webServiceUrl">Web Service URL of QLM Web Service (qlmwebservice.asmx)</param>
        /// <param name="activationKey">The Serial Number / Activation Key / License Key to be activated on this computer and user.</param>
        /// <param name="email">The email address of the end user.</param>
        /// <param name="computerID">Computer ID of the computer the end user is activating the key onto.
        /// If set to auto some client side fields are hashed to generate a semi-unique ID grabbing the MAC address + HDD serial number + processor ID etc</param>
        /// <param name="computerName">Windows Computer Name from the client machine.</param>        
        /// <param name="qlmVersion">Qlm Version number from the client (e.g 5.10). Always set this!</param>
        /// <param name="userData1">Optional generic field to pass to the webservice</param>        
        /// <param name="affiliateID">Pass the End_user's affiliateID so that this is captured in the database against the affiliate account. This is needed to record commissions for the End_user Partner Program.</param>
        /// <param name="computerType">
        /// Specifies the type of computer on which the product is deployed on. 
        /// This can be used to further detect if we have a desktop, laptop, workstation, desktop, tablet or stick PC.
        /// </param>
        /// <param name="response">Returns the response sent back from the Web service. In a pipe "|" separated string.</param>
        public void ActivateLicenseForUserEx(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, out string response)
        {
            response = string.Empty;

            ActivateLicenseForUserEx2(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1,
                affiliateID, computerType, false, out response);
        }
        /// <summary>
        /// Activate the license on this computer and user. Use this method when using a Core per user. 
        /// </summary>
        /// <param name="webServiceUrl">Web Service URL of QLM Web Service (qlmwebservice.asmx)</param>
        /// <param name="activationKey">The Serial Number / Activation Key / License Key to be activated on this computer and user.</param>
        /// <param name="email">The email address of the end user.</param>
        /// <param name="computerID">Computer ID of the computer the end user is activating the key onto.
        /// If set to auto some client side fields are hashed to generate a semi-unique ID grabbing the MAC address + HDD serial number + processor ID etc</param>
        /// <param name="computerName">Windows Computer Name from the client machine.</param>        
        /// <param name="qlmVersion">Qlm Version number from the client (e.g 5.10). Always set this!</param>
        /// <param name="userData1">Optional generic field to pass to the webservice</param>        
        /// <param name="affiliateID">Pass the End_user's affiliateID so that this is captured in the database against the affiliate account. This is needed to record commissions for the End_user Partner Program.</param>
        /// <param name="computerType">
        /// Specifies the type of computer on which the product is deployed on. 
        /// This can be used to further detect if we have a desktop, laptop, workstation, desktop, tablet or stick PC.
        /// </param>
        /// <param name="privacyConsent">
        /// Specifies if you have obtained privacy consent from the user to process their data in line with the privacy laws or regulations.
        /// An audit record is stored against the license.
        /// </param>
        /// <param name="response">Returns the response sent back from the Web service. In a pipe "|" separated string.</param>
        public void ActivateLicenseForUserEx2(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, out string response)
        {
            response = string.Empty;

            ActivateLicenseForUserEx3(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1,
                affiliateID, computerType, privacyConsent, true, out response);
        }

        /// <summary>
        /// Activate the license on this computer and user. Use this method when using a Core per user. 
        /// </summary>
        /// <param name="webServiceUrl">Web Service URL of QLM Web Service (qlmwebservice.asmx)</param>
        /// <param name="activationKey">The Serial Number / Activation Key / License Key to be activated on this computer and user.</param>
        /// <param name="email">The email address of the end user.</param>
        /// <param name="computerID">Computer ID of the computer the end user is activating the key onto.
        /// If set to auto some client side fields are hashed to generate a semi-unique ID grabbing the MAC address + HDD serial number + processor ID etc</param>
        /// <param name="computerName">Windows Computer Name from the client machine.</param>        
        /// <param name="qlmVersion">Qlm Version number from the client (e.g 5.10). Always set this!</param>
        /// <param name="userData1">Optional generic field to pass to the webservice</param>        
        /// <param name="affiliateID">Pass the End_user's affiliateID so that this is captured in the database against the affiliate account. This is needed to record commissions for the End_user Partner Program.</param>
        /// <param name="computerType">
        /// Specifies the type of computer on which the product is deployed on. 
        /// This can be used to further detect if we have a desktop, laptop, workstation, desktop, tablet or stick PC.
        /// </param>
        /// <param name="privacyConsent">
        /// Specifies if you have obtained privacy consent from the user to process their data in line with the privacy laws or regulations.
        /// An audit record is stored against the license.
        /// </param>
        /// <param name="incrementActivationCount">
        /// Specifies whether or not to increment the activation count. Meant for use with a temporary computer ID that is 
        /// changing before it can re-use the same activation count. 
        /// </param>
        /// <param name="response">Returns the response sent back from the Web service. In a pipe "|" separated string.</param>
        public void ActivateLicenseForUserEx3(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, bool incrementActivationCount, out string response)
        {
            response = string.Empty;

            ActivateLicenseCore(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1,
                affiliateID, computerType, privacyConsent, incrementActivationCount, String.Empty, out response);
        }

        /// <summary>
        /// Activate the license on this computer and user. Use this method when using a Core per user. 
        /// </summary>
        /// <param name="webServiceUrl">Web Service URL of QLM Web Service (qlmwebservice.asmx)</param>
        /// <param name="activationKey">The Serial Number / Activation Key / License Key to be activated on this computer and user.</param>
        /// <param name="email">The email address of the end user.</param>
        /// <param name="computerID">Computer ID of the computer the end user is activating the key onto.
        /// If set to auto some client side fields are hashed to generate a semi-unique ID grabbing the MAC address + HDD serial number + processor ID etc</param>
        /// <param name="computerName">Windows Computer Name from the client machine.</param>        
        /// <param name="qlmVersion">Qlm Version number from the client (e.g 5.10). Always set this!</param>
        /// <param name="userData1">Optional generic field to pass to the webservice</param>        
        /// <param name="affiliateID">Pass the End_user's affiliateID so that this is captured in the database against the affiliate account. 
        /// This is needed to record commissions for the End_user Partner Program</param>
        /// <param name="computerType">
        /// Specifies the type of computer on which the product is deployed on. 
        /// This can be used to further detect if we have a desktop, laptop, workstation, desktop, tablet or stick PC.
        /// </param>
        /// <param name="privacyConsent">
        /// Specifies if you have obtained privacy consent from the user to process their data in line with the privacy laws or regulations.
        /// An audit record is stored against the license.
        /// </param>
        /// <param name="incrementActivationCount">
        /// Specifies whether or not to increment the activation count. Meant for use with a temporary computer ID that is 
        /// changing before it can re-use the same activation count. 
        /// </param>
        /// <param name="enforceProductProperties">
        /// Specifies whether or not to enforce the product properties file signature for this license. Pass "product" or "license" for
        /// the respective enforcements or leave empty to use the server side setting.
        /// </param>
        /// <param name="response">Returns the response sent back from the Web service. In a pipe "|" separated string.</param>
        public void ActivateLicenseForUserEx4(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, bool incrementActivationCount, string enforceProductProperties, out string response)
        {
            ActivateLicenseCore(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, privacyConsent, incrementActivationCount, enforceProductProperties, out response);
        }


        private void ActivateLicenseCore(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, bool incrementActivationCount, string enforceProductProperties, out string response)
        {
            response = string.Empty;

            // An empty key is rejected before the nag dialog or any network call.
            if (string.IsNullOrEmpty(activationKey))
            {
                response = ConstructErrorResponse(Resources.ResLicenseKeyEmpty, null, webServiceUrl);
                return;
            }

            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            
            try
            {
                // ActivationKey is encrypted before sending over
                string activationKeyEncrypted = wsUtils.ProtectArgument(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.ActivateKeyForUserEx5(
                        this,
                        GetWebServiceUrl(webServiceUrl),
                        activationKeyEncrypted,
                        email,
                        computerID,
                        computerName,
                        ProductID,
                        MajorVersion,
                        MinorVersion,
                        qlmVersion,
                        userData1,
                        affiliateID,
                        (int)computerType,
                        privacyConsent,
                        ApplicationVersion ?? string.Empty,
                        incrementActivationCount,
                        enforceProductProperties);
                }
                else
                {
                QlmWebService.QlmService qlmService = CreateService(webServiceUrl, this.GUID, this.enableSoapExtension);

                try
                {
                    response = qlmService.ActivateKeyForUserEx5Async(
                        QlmWebServiceUtils.soapExtension,
                        activationKeyEncrypted,
                        email,
                        computerID,
                        computerName,
                        ProductID,
                        MajorVersion,
                        MinorVersion,
                        qlmVersion,
                        userData1,
                        affiliateID,
                        (int)computerType,
                        privacyConsent,
                        ApplicationVersion,
                        incrementActivationCount,
                            enforceProductProperties
                            ).Result.response;
                }
                catch (AggregateException ex)
                {
                    // There is a two-step fallback to older server methods. The enforcement
                    // argument is dropped first, then the computer type, consent and count. Other
                    // errors leave response empty.
                    if (Marshal.GetHRForException(ex) == -2146233088)  // no such method on the server (old)
                    {
                        try
                        {
                            response = qlmService.ActivateKeyForUserEx4Async(
                                QlmWebServiceUtils.soapExtension,
                                activationKeyEncrypted,
                                email,
                                computerID,
                                computerName,
                                ProductID,
                                MajorVersion,
                                MinorVersion,
                                qlmVersion,
                                userData1,
                                affiliateID,
                                (int)computerType,
                                privacyConsent,
                                ApplicationVersion,
                                incrementActivationCount
                            ).Result.response;
                        }
                        catch (AggregateException ex2)
                        {
                            if (Marshal.GetHRForException(ex2) == -2146233088)  // no such method on the server (old)
                            {
                                response = qlmService.ActivateKeyForUserAsync(
                                    QlmWebServiceUtils.soapExtension,
                                    activationKeyEncrypted,
                                    email,
                                    computerID,
                                    computerName,
                                    ProductID,
                                    MajorVersion,
                                    MinorVersion,
                                    qlmVersion,
                                    userData1,
                                    affiliateID
                                ).Result.response;
                            }
                        }
                    }
                }
                }

                // Parse the response to verify if we are activated or not...
                ILicenseInfo licenseInfo = new LicenseInfo();
                string errorMessage = string.Empty;
                // Files are downloaded only after a successful activation response.
                if (ParseResults(response, ref licenseInfo, ref errorMessage))
                {
                    DownloadLicenseFiles(webServiceUrl, activationKey, computerID, out string downloadFileError);
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Activate the license on this computer and user. Use this method when using a Core per user. 
        /// </summary>
        /// <param name="webServiceUrl">Web Service URL of QLM Web Service (qlmwebservice.asmx)</param>
        /// <param name="fieldName">The name of the field to look for. e.g 'LicenseeEmail'</param>
        /// <param name="fieldValue">The value of the field to look for. e.g 'someuser@somedomain.com'</param>
        /// <param name="email">The email address of the end user.</param>
        /// <param name="computerID">Computer ID of the computer the end user is activating the key onto.
        /// If set to auto some client side fields are hashed to generate a semi-unique ID grabbing the MAC address + HDD serial number + processor ID etc</param>
        /// <param name="computerName">Windows Computer Name from the client machine.</param>      
        /// <param name="qlmVersion">Qlm Version number from the client (e.g 5.10). Always set this!</param>
        /// <param name="userData1">Optional generic field to pass to the webservice</param> 
        /// <param name="affiliateID">Pass the End_user's affiliateID so that this is captured in the database against the affiliate account. 
        /// This is needed to record commissions for the End_user Partner Program.</param>
        /// <param name="computerType">
        /// Specifies the type of computer on which the product is deployed on. 
        /// This can be used to further detect if we have a desktop, laptop, workstation, desktop, tablet or stick PC.
        /// </param>
        /// <param name="response">Returns the response sent back from the Web service. In a pipe "|" separated string.</param>
        public void ActivateLicenseByField(string webServiceUrl, string fieldName, string fieldValue, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            
            try
            {
                // Field name is encrypted before sending over
                string fieldNameEncrypted = wsUtils.ProtectArgument(fieldName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.ActivateKeyByField(this,
                        GetWebServiceUrl(webServiceUrl), fieldNameEncrypted, fieldValue, email, computerID, computerName,
                        ProductID, MajorVersion, MinorVersion, qlmVersion, userData1, affiliateID, (int)computerType);
                }
                else
                {
                QlmWebService.QlmService qlmService = CreateService(webServiceUrl, this.GUID, this.enableSoapExtension);

                    response = qlmService.ActivateKeyByFieldAsync(
                        QlmWebServiceUtils.soapExtension,
                        fieldNameEncrypted,
                        fieldValue,
                        email,
                        computerID,
                        computerName,
                        ProductID,
                        MajorVersion,
                        MinorVersion,
                        qlmVersion,
                        userData1,
                        affiliateID,
                        (int)computerType
                    ).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Sends an authorization code by email to the customer for the given email passed in and check which activation keys are assigned to it. 
        /// If found an "OK" response is sent back, otherwise an error is sent back into the 'response' parameter. 
        /// In the case of an error, call ParseResults() or GetErrorMessage() to see the  error type. If OK call GetResponseField(response,"OK"); 
        /// to get back the list of activation keys assigned to this email.
        /// </summary>
        /// <param name="webServiceUrl">Web Service URL of QLM Web Service (qlmwebservice.asmx)</param>        
        /// <param name="email">The email address of the end user to look for.</param>
        /// <param name="mobile">An optional mobile number in case email server is down. An SMS can then be sent. Customization in the Web Service may be needed.</param>
        /// <param name="computerID">Computer ID of the computer the end user is activating the key onto.
        /// If set to auto some client side fields are hashed to generate a semi-unique ID grabbing the MAC address + HDD serial number + processor ID etc</param>
        /// <param name="response">See in description.</param>
        public void RequestAuthorizationCodeForActivation(string webServiceUrl, string email, string mobile, string computerID, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            
            try
            {
                // Email is encrypted before sending over
                string emailEncrypted = wsUtils.ProtectArgument(email, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.RequestAuthorizationCodeForActivation(this,
                        GetWebServiceUrl(webServiceUrl), emailEncrypted, mobile, computerID, ProductID, MajorVersion,
                        MinorVersion);
                }
                else
                {
                QlmWebService.QlmService qlmService = CreateService(webServiceUrl, this.GUID, this.enableSoapExtension);

                    response = qlmService.ActivateKeyByEmailAsync(
                        QlmWebServiceUtils.soapExtension,
                        emailEncrypted,
                        computerID,
                        ProductID,
                        MajorVersion,
                        MinorVersion
                    ).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Sends an authorization code by email to the customer for the given email passed in or when using a mobile, 
        /// by SMS (requires a custom script to do the actual sending of the SMS), and check which activation keys are assigned to it. 
        /// If found an "OK" response is sent back, otherwise an error is sent back into the 'response' parameter. 
        /// In the case of an error, call ParseResults() or GetErrorMessage() to see the  error type. If OK call GetResponseField(response,"OK"); 
        /// to get back the list of activation keys assigned to this email.
        /// </summary>
        /// <param name="webServiceUrl">Web Service URL of QLM Web Service (qlmwebservice.asmx)</param>        
        /// <param name="email">The email address of the end user to look for.</param>
        /// <param name="mobile">An optional mobile number in case email server is down. An SMS can then be sent. Customization in the Web Service is provided.</param>
        /// <param name="computerID">Computer ID of the computer the end user is activating the key onto.
        /// If set to auto some client side fields are hashed to generate a semi-unique ID grabbing the MAC address + HDD serial number + processor ID etc</param>
        /// <param name="authProvider">What AuthProvider to use i.e Twilio, Clickatell</param>
        /// <param name="accessToken">The token with which to authenticate the API. This can either be an API key, or Username/Password</param>
        /// <param name="response">See in description.</param>
        public void RequestAuthorizationCodeForActivationEx(string webServiceUrl, string email, string mobile, string computerID, EAuthProvider authProvider, string accessToken, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);

            try
            {
                // Email is encrypted before sending over
                string emailEncrypted = wsUtils.ProtectArgument(email, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.RequestAuthorizationCodeForActivationEx(this,
                        GetWebServiceUrl(webServiceUrl), emailEncrypted, mobile, computerID, ProductID, MajorVersion,
                        MinorVersion, (int)authProvider, accessToken);
                }
                else
                {
                QlmWebService.QlmService qlmService = CreateService(webServiceUrl, this.GUID, this.enableSoapExtension);

                    response = qlmService.RequestAuthorizationCodeForActivationExAsync(
                        QlmWebServiceUtils.soapExtension,
                        emailEncrypted,
                        mobile,
                        computerID,
                        ProductID,
                        MajorVersion,
                        MinorVersion,
                        (int)authProvider,
                        accessToken
                    ).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

		/// <summary>
		/// Activate the license on this computer and user.
		/// </summary>
		/// <param name="webServiceUrl">Web Service URL of QLM Web Service (qlmwebservice.asmx)</param>
        /// <param name="authorizationCode">The Authorization Code is typically it sent to the email address of the EndUser.</param>
        /// <param name="computerID">Computer ID of the computer the end user is activating the key onto.
        /// If set to auto some client side fields are hashed to generate a semi-unique ID grabbing the MAC address + HDD serial number + processor ID etc</param>
        /// <param name="computerName">Windows Computer Name from the client machine.</param>
        /// <param name="qlmVersion">Qlm Version number from the client (e.g 5.10). Always set this!</param>
        /// <param name="userData1">Optional generic field to pass to the webservice</param> 
        /// <param name="affiliateID">Pass the End_user's affiliateID so that this is captured in the database against the affiliate account.</param>
        /// <param name="response">Returns the response sent back from the Web service. In a pipe "|" separated string.</param>
        public void ActivateLicenseByAuthorizationCode(string webServiceUrl, string authorizationCode, string computerID, 
            string computerName, string qlmVersion, string userData1, string affiliateID, out string response)
		{
			response = string.Empty;

			ActivateLicenseByAuthorizationCodeEx(webServiceUrl, authorizationCode, computerID, computerName, qlmVersion, 
                userData1, affiliateID, string.Empty, out response);
		}

        /// <summary>
        /// Activate the license on this computer and user.
        /// </summary>
        /// <param name="webServiceUrl">Web Service URL of QLM Web Service (qlmwebservice.asmx)</param>
        /// <param name="authorizationCode">The Authorization Code is typically it sent to the email address of the EndUser.</param>
        /// <param name="computerID">Computer ID of the computer the end user is activating the key onto.
        /// If set to auto some client side fields are hashed to generate a semi-unique ID grabbing the MAC address + HDD serial number + processor ID etc</param>
        /// <param name="computerName">Windows Computer Name from the client machine.</param>
        /// <param name="qlmVersion">Qlm Version number from the client (e.g 5.10). Always set this!</param>
        /// <param name="userData1">Optional generic field to pass to the webservice</param>
        /// <param name="affiliateID">Pass the End_user's affiliateID so that this is captured in the database against the affiliate account.</param>
        /// <param name="email">The email address of the end user. This is needed in case the 'LicenseeEmail' is empty to update the field.</param>
        /// <param name="response">Returns the response sent back from the Web service. In a pipe "|" separated string.</param>
        public void ActivateLicenseByAuthorizationCodeEx(string webServiceUrl, string authorizationCode, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, out string response)
        {
            response = string.Empty;

            ActivateLicenseByAuthorizationCodeEx2(webServiceUrl, authorizationCode, computerID, computerName, qlmVersion, userData1, affiliateID, email, true, out response);
        }

        /// <summary>
        /// Activate the license on this computer and user.
        /// </summary>
        /// <param name="webServiceUrl">Web Service URL of QLM Web Service (qlmwebservice.asmx)</param>
        /// <param name="authorizationCode">The Authorization Code is typically it sent to the email address of the EndUser.</param>
        /// <param name="computerID">Computer ID of the computer the end user is activating the key onto.
        /// If set to auto some client side fields are hashed to generate a semi-unique ID grabbing the MAC address + HDD serial number + processor ID etc</param>
        /// <param name="computerName">Windows Computer Name from the client machine.</param>
        /// <param name="qlmVersion">Qlm Version number from the client (e.g 5.10). Always set this!</param>
        /// <param name="userData1">Optional generic field to pass to the webservice</param>
        /// <param name="affiliateID">Pass the End_user's affiliateID so that this is captured in the database against the affiliate account.</param>
        /// <param name="email">The email address of the end user. This is needed in case the 'LicenseeEmail' is empty to update the field.</param>
        /// <param name="incrementActivationCount">
        /// Specified whether or not to increment the activation count. Meant for use with a temporary computer ID that is 
        /// changing before it can re-use the same activation count. 
        /// </param>
        /// <param name="response">Returns the response sent back from the Web service. In a pipe "|" separated string.</param>
        public void ActivateLicenseByAuthorizationCodeEx2(string webServiceUrl, string authorizationCode, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, bool incrementActivationCount, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);

            try
            {
                // The computer type is sent only on the older path. The newer path passes 0.
                EComputerType computerType = DetermineComputerType();

                string authorizationCodeEncrypt = wsUtils.ProtectArgument(authorizationCode, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // The newer path sends qlmVersion, while the older path below sends Version.
                    response = QlmLicenseWebServiceExtensions.ActivateKeyByAuthorizationCodeEx2(this,
                        GetWebServiceUrl(webServiceUrl), authorizationCodeEncrypt, computerID, computerName, ProductID,
                        MajorVersion, MinorVersion, qlmVersion, userData1, affiliateID, 0, email,
                        ApplicationVersion ?? string.Empty, incrementActivationCount);
                }
                else
                {
                    QlmWebService.QlmService qlmService = CreateService(webServiceUrl, this.GUID, this.enableSoapExtension);
                    response = qlmService.ActivateKeyByAuthorizationCodeEx2Async(
                        QlmWebServiceUtils.soapExtension,
                        authorizationCodeEncrypt,
                        computerID,
                        computerName,
                        ProductID,
                        MajorVersion,
                        MinorVersion,
                        Version,
                        userData1,
                        affiliateID,
                        (int)computerType,
                        email,
                        ApplicationVersion,
                        incrementActivationCount
                    ).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Use this call to activate a license for a user where you are passing in the users username+password into the 'userData1' parameter and linking
        /// with a SecurityQuestion.UserNameLink custom field (created from the LicenseOwners table).
        /// 
        /// This verifies the user's credentials by calling the QlmUserStore.verifyUser and if successful links the License to the SecurityQuestion with a
        /// simple SQL UPDATE &lt;securityquestion&gt; SET &lt;LicenseeEmail&gt; = '&lt;emailaddress&gt;' which will trigger the User Agreement if created.
        /// </summary>
        /// <param name="webServiceUrl">Web Service URL of QLM Web Service (qlmwebservice.asmx)</param>
        /// <param name="username">The 'username' for the user.</param>
        /// <param name="password">The associated 'password' for the user.</param>
        /// <param name="computerID">Computer ID of the computer the end user is activating the key onto.
        /// If set to auto some client side fields are hashed to generate a semi-unique ID grabbing the MAC address + HDD serial number + processor ID etc</param>
        /// <param name="computerName">Windows Computer Name from the client machine.</param>
        /// <param name="qlmVersion">Qlm Version number from the client (e.g 5.10). Always set this!</param>
        /// <param name="userData1">Optional generic field to pass to the webservice</param>
        /// <param name="affiliateID">Pass the End_user's affiliateID so that this is captured in the database against the affiliate account. 
        /// If included email is mandatory.</param>
        /// <param name="incrementActivationCount">
        /// Specified whether or not to increment the activation count. Meant for use with a temporary computer ID that is 
        /// changing before it can re-use the same activation count. 
        /// </param>
        /// <param name="response">Returns the response sent back from the Web service. In a pipe "|" separated string.</param>
        public void ActivateLicenseByBasicAuthentication(string webServiceUrl, string username, string password, string computerID,
            string computerName, string qlmVersion, string userData1, string affiliateID, bool incrementActivationCount, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);

            try
            {
                EComputerType computerType = DetermineComputerType();

                string passwordEncrypt = wsUtils.ProtectArgument(password, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.ActivateKeyByBasicAuthentication(this,
                        GetWebServiceUrl(webServiceUrl), username, passwordEncrypt, computerID, computerName, ProductID,
                        MajorVersion, MinorVersion, qlmVersion, userData1, affiliateID, 0,
                        ApplicationVersion ?? string.Empty, incrementActivationCount);
                }
                else
                {
                QlmWebService.QlmService qlmService = CreateService(webServiceUrl, this.GUID, this.enableSoapExtension);
                    response = qlmService.ActivateKeyByBasicAuthenticationAsync(
                        QlmWebServiceUtils.soapExtension,
                        username,
                        passwordEncrypt,
                        computerID,
                        computerName,
                        ProductID,
                        MajorVersion,
                        MinorVersion,
                        Version,
                        userData1,
                        affiliateID,
                        (int)computerType,
                        ApplicationVersion,
                        incrementActivationCount
                    ).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Use this call to authenticate a user with 'username' and 'password'
        /// 
        /// This verifies the user's credentials by calling the QlmUserStore.verifyUser and if successful links the License to the SecurityQuestion with a
        /// simple SQL UPDATE &lt;securityquestion&gt; SET &lt;LicenseeEmail&gt; = '&lt;emailaddress&gt;' which will trigger the User Agreement if created.
        /// </summary>
        /// <param name="webServiceUrl">Web Service URL of QLM Web Service (qlmwebservice.asmx)</param>
        /// <param name="username">The 'username' for the user.</param>
        /// <param name="password">The associated 'password' for the user.</param>
        /// <param name="response">Returns the response sent back from the Web service. In a pipe "|" separated string.</param>
        public void AuthenticateUser(string webServiceUrl, string username, string password, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            // This call is gated by the enterprise check, while the other calls here use the
            // professional check.
            CheckEnterpriseApi(webServiceUrl);

            try
            {
                string passwordEncrypt = wsUtils.ProtectArgument(password, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.AuthenticateUser(this, GetWebServiceUrl(webServiceUrl),
                        username, passwordEncrypt);
                }
                else
                {
                    QlmWebService.QlmService qlmService = CreateService(webServiceUrl, this.GUID, this.enableSoapExtension);
                    response = qlmService.AuthenticateUserAsync(
                        QlmWebServiceUtils.soapExtension,
                        username,
                        passwordEncrypt
                    ).Result.response;
                }


            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Release the specified license
        /// </summary>
        /// <param name="webServiceUrl">Web Service URL of QLM Web Service (qlmwebservice.asmx)</param>
        /// <param name="activationKey">The Serial Number / Activation Key / License Key.</param>
        /// <param name="computerID">Computer ID of the computer the end user is activating the key onto.
        /// If set to auto some client side fields are hashed to generate a semi-unique ID grabbing the MAC address + HDD serial number + processor ID etc</param>
        /// <param name="response">Returns the response sent back from the Web service. In a pipe "|" separated string.</param>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            response = string.Empty;

            // An empty computer key is passed on.
            ReleaseLicense(webServiceUrl, activationKey, computerID, string.Empty, out response);
        }

        /// <summary>
        /// Release the specified license
        /// </summary>
        /// <param name="webServiceUrl">Web Service URL of QLM Web Service (qlmwebservice.asmx)</param>
        /// <param name="activationKey">The Serial Number / Activation Key / License Key.</param>
        /// <param name="computerID">Computer ID of the computer the end user is activating the key onto.
        /// If set to auto some client side fields are hashed to generate a semi-unique ID grabbing the MAC address + HDD serial number + processor ID etc</param>
        /// <param name="computerKey">The computer key originally allocated on the local computer.</param>
        /// <param name="response">Returns the response sent back from the Web service. In a pipe "|" separated string.</param>
		public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, out string response)
		{
			response = string.Empty;

			// Release with the computer key, passing true and false for the two flags of the full
			// overload.
			ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, true, false, out response);
		}
		#endregion
		}
}
