/*
 * Checks, activates and reactivates licenses by pairing local RSA signature checks with calls to a
 * license web service. Signed XML from a file, the cookie store or the server passes through
 * ValidateSignature before LicenseInfo or product properties are loaded from it.
 * ValidateLicenseFileContent then runs EvaluateLicenseStatus and, when ValidateOnServer is set,
 * consults the server and may fall back to ReactivateAndValidate. The activation and reactivation
 * methods encrypt the key, use either the .NET Core extension client or a SOAP client that steps
 * down to older operations, and on a parsed success fetch server files through
 * DownloadServerFiles. Process launch helpers expand environment variables and retry without
 * elevation after one specific Win32 error.
 */
using System;
using System.Net;
using System.Text;
using System.IO;
using System.ServiceModel;
using QlmLicenseLib.QlmWebService;
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region IQlmLicense Members

        /// <summary>
        /// Returns a non-null object when the file is missing or reading throws, so callers must
        /// check errorMessage; only a failed signature inside ParseProductProperties makes the
        /// result null.
        /// </summary>
        public IQlmProductProperties ReadProductPropertiesFile(string productPropertiesFileName, out string errorMessage)
        {
            errorMessage = string.Empty;

            IQlmProductProperties productProperties = new QlmProductProperties();
            try
            {
                if (System.IO.File.Exists(productPropertiesFileName))
                {
                    // The reader starts from UTF-8 but detectEncoding is true, so a byte order
                    // mark in the file can select another encoding.
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(productPropertiesFileName, System.Text.Encoding.UTF8, true))
                    {
                        string productPropertiesXml = sr.ReadToEnd();
                        productProperties = ParseProductProperties(productPropertiesXml, out errorMessage);
                    }
                }
                else
                {
                    errorMessage = string.Format(Resources.FileNotFound, productPropertiesFileName);
                }
            }
            catch (System.Exception ex)
            {
                errorMessage = ex.Message;
            }
            return productProperties;
        }

        /// <summary>
        /// The signature is checked against RsaPublicKey before deserializing, so XML that fails
        /// the check is never loaded and null is returned with the message from ValidateSignature.
        /// An exception in either step returns the instance created at the start, with the
        /// exception text in errorMessage.
        /// </summary>
        public IQlmProductProperties ParseProductProperties(string productPropertiesXml, out string errorMessage)
        {
            errorMessage = string.Empty;

            IQlmProductProperties productProperties = new QlmProductProperties();
            try
            {
                if (!productProperties.ValidateSignature(productPropertiesXml, RsaPublicKey, out errorMessage))
                {
                    return null;
                }

                productProperties.Deserialize(productPropertiesXml);
            }
            catch (System.Exception ex)
            {
                errorMessage = ex.Message;
            }
            return productProperties;
        }

        /// <summary>
        /// Returns false with an empty errorMessage when either the key or the XML is null or
        /// empty, so an empty message alone does not mean success.
        /// </summary>
        public bool ValidateSignature(string xmlValue, string publicKey, out string errorMessage)
        {
            bool valid = false;
            errorMessage = string.Empty;

            if (!string.IsNullOrEmpty(publicKey) && !string.IsNullOrEmpty(xmlValue))
            {
                try
                {
                    // The signer is sized from the public key itself through KeySizeFor and is
                    // disposed after a single verification.
                    using (RsaSigner verifier = new RsaSigner(RsaSigner.KeySizeFor(publicKey)))
                    {
                        verifier.KeyXml = publicKey;
                        valid = verifier.VerifySignature(xmlValue);
                        if (!valid)
                        {
                            errorMessage = Resources.ValidateSignatureReturnedFalse;
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    errorMessage = ex.Message;
                }
            }
            return valid;
        }

        /// <summary>
        /// Reads the license file. Validates the license against the activation key, and computer ID
        /// </summary>
        public virtual bool ValidateLicenseFile(string webServiceUrl, string licenseFileName, string activationKey, string computerID, ELicenseBinding licenseBinding, out ILicenseInfo licenseInfo)
        {
            // licenseInfo is always assigned, so a missing file yields a LicenseInfo with
            // LicenseStatus 0 and a file-not-found message rather than null.
            licenseInfo = new LicenseInfo();
            if (System.IO.File.Exists(licenseFileName))
            {
                // The whole file is read as UTF-8 and passed on unchanged; exceptions from reading
                // reach the caller.
                string licenseFileContent = System.IO.File.ReadAllText(licenseFileName, System.Text.Encoding.UTF8);
                return ValidateLicenseFileContent(webServiceUrl, licenseFileContent, activationKey, computerID, licenseBinding, out licenseInfo);
            }

            licenseInfo.ErrorMessage = string.Format(Resources.FileNotFound, licenseFileName);
            licenseInfo.LicenseStatus = 0;
            return false;
        }

        /// <summary>
        /// Verifies license file content. Validates the license against the activation key, and computer ID
        /// </summary>
        public virtual bool ValidateLicenseFileContent(string webServiceUrl, string licenseFileContent, string activationKey, string computerID, ELicenseBinding licenseBinding, out ILicenseInfo licenseInfo)
        {
            bool validLicense = false;
            // Filled through EvaluateLicenseStatus's bExpired parameter, which becomes true when a
            // locally valid license has an activation license type; the local bExpired here
            // instead tracks server-reported changes.
            bool bNetLicenseValidation = false;
            bool bExpired = false;
            licenseInfo = new LicenseInfo();

            // Dashes are stripped so keys compare in one form, e.g. 'AB12-CD34' becomes 'AB12CD34'
            // and matches a file key stored either way. activationKey must not be null.
            activationKey = activationKey.Replace("-", "");
            // An empty computer ID is derived from the requested binding, so every later check
            // compares against this machine.
            if (string.IsNullOrEmpty(computerID))
            {
                computerID = GetComputerID(licenseBinding);
            }

            if (!string.IsNullOrEmpty(licenseFileContent))
            {
                string result;
                // result carries the signature error and is later reused as the evaluation message
                // passed by ref.
                bool isSignatureValid = ValidateSignature(licenseFileContent, RsaPublicKey, out result);
                // Only when the signature fails, server validation is on and a key was given is a
                // fresh license file downloaded; the signature is then checked again on whatever
                // ReadActivatedLicenseFile returns.
                if (!isSignatureValid && ValidateOnServer && !string.IsNullOrEmpty(activationKey) && DownloadLicenseFileFromServer(webServiceUrl, activationKey, computerID, out result))
                {
                    licenseFileContent = ReadActivatedLicenseFile();
                    isSignatureValid = ValidateSignature(licenseFileContent, RsaPublicKey, out result);
                }

                if (isSignatureValid)
                {
                    // Loading with computerID lets LicenseInfo judge the file against this machine
                    // before its keys are read below.
                    licenseInfo.LoadLicenseXml(licenseFileContent, computerID);

                    string fileKey = licenseInfo.ActivationKey.Replace("-", "");
                    //Check if the licenseFile belongs to the right key
                    if (!string.IsNullOrEmpty(activationKey) && activationKey != fileKey)
                    {
                        // An empty caller key skips this check, so any validly signed file is
                        // accepted for its own key; a mismatch returns false at once without
                        // contacting the server.
                        licenseInfo.ErrorMessage = string.Format(Resources.ValidateLicenseFileError_FormatString_KeyMismatch, activationKey, fileKey);
                        return false;
                    }

                    string computerKey = licenseInfo.ComputerKey;
                    bool wrongComputerKey;
                    int statusCode = 1;
                    // computerID is passed by ref because bindings other than UserDefined replace
                    // it with GetComputerID, and the flag argument receives the activation-license
                    // signal described above.
                    validLicense = EvaluateLicenseStatus(fileKey, computerKey, ref computerID, licenseBinding, ref bNetLicenseValidation, ref result, out wrongComputerKey, out statusCode);
                    // Only a locally valid license is confirmed with the server; local failures go
                    // straight to the status branch below.
                    if (validLicense && ValidateOnServer)
                    {
                        ILicenseInfo licenseInfoEx = new LicenseInfo();
                        EServerErrorCode errorCode;
                        string response;
                        // Asks the server to validate the file's keys for this computer ID and
                        // machine name; a true return with code Success may still report pending
                        // changes.
                        if (ValidateLicenseOnServerEx2(string.Empty, fileKey, computerKey, computerID, Environment.MachineName, true, ref licenseInfoEx, out errorCode, out response))
                        {
                            if (errorCode == EServerErrorCode.Success)
                            {
                                // Any server-side change counts as out of date: a new expiry date
                                // other than DateTime.MinValue, any non-empty feature string, or a
                                // floating seat count other than -1 (e.g. 5) sets bExpired and
                                // triggers reactivation below.
                                bExpired = (licenseInfoEx.NewExpiryDate != DateTime.MinValue || !string.IsNullOrEmpty(licenseInfoEx.NewFeatures) || licenseInfoEx.NewFloatingSeats != -1);
                            }
                        }
                        else
                        {
                            // When server validation fails, reactivation is tried only if
                            // licenseInfo's ServerErrorCode is License_ComputerKeyMismatch;
                            // success returns true directly and skips the net license update at
                            // the end.
                            if (licenseInfo.ServerErrorCode == EServerErrorCode.License_ComputerKeyMismatch && ReactivateAndValidate(webServiceUrl, fileKey, computerID))
                            {
                                return true;
                            }
                       
                            // Otherwise the server's response text and code are reported and the
                            // license is rejected even though it passed locally.
                            licenseInfo.ErrorMessage = response;
                            licenseInfo.ServerErrorCode = errorCode;
                            return false;
                        }
                    }
                    else
                    {
                        // Reached when local evaluation failed or server validation is off; the
                        // raw status code from GetStatus is exposed to the caller.
                        licenseInfo.ErrorMessage = result;
                        licenseInfo.LicenseStatus = statusCode;
                        if (bNetLicenseValidation)
                        {
                            // When the activation-license flag is set, LicenseStatus is replaced
                            // by 512 whatever GetStatus reported.
                            licenseInfo.LicenseStatus = 512;
                        }
                    }

                    // A wrong computer key or server-reported changes lead to reactivation on this
                    // computer, whose result replaces validLicense; with ValidateOnServer off,
                    // neither case reactivates.
                    if ((wrongComputerKey || bExpired) && ValidateOnServer)
                    {
                        validLicense = ReactivateAndValidate(webServiceUrl, fileKey, computerID);
                    }
                }
                else
                {
                    // A signature that still fails after any download attempt leaves validLicense
                    // false with the signature error.
                    licenseInfo.ErrorMessage = result;
                }
            }
            else
            {
                licenseInfo.ErrorMessage = Resources.ValidateLicenseFileError_EmptyInput;
            }

            // Features, expiry date and license count are copied into netLicenseMgr only in the
            // activation-license case with a loaded key; exceptions there are ignored and cannot
            // change the returned result.
            if (bNetLicenseValidation && !string.IsNullOrEmpty(licenseInfo.ActivationKey))
            {
                try
                {
                    netLicenseMgr.Features = ConvertFeaturesToArray(licenseInfo.Features);
                    netLicenseMgr.ExpiryDate = licenseInfo.ExpiryDate;
                    netLicenseMgr.NumberOfLicenses = licenseInfo.NumLicenses;
                }
                catch { }
            }

            return validLicense;
        }

        /// <summary>
        /// Rebinds a license to this computer: pings the server and returns false if it is
        /// unreachable, then calls ReactivateLicense, parses the reply and checks the returned
        /// computer key locally with the UserDefined binding against the given computer ID. Keys
        /// are persisted through StoreKeys only when that check passes.
        /// </summary>
        private bool ReactivateAndValidate(string webServiceUrl ,string fileKey, string computerID)
        {
            bool ret = false;
            string computerKey = string.Empty;
            DateTime urlTime;
            string response = string.Empty;
            if (!PingEx(webServiceUrl, out response, out urlTime))
            {
                return false;
            }
            response = string.Empty;
            // ReactivateLicense also downloads the license file and product properties when its
            // own parse succeeds; whatever it leaves in response is judged again by ParseResults
            // below.
            ReactivateLicense(webServiceUrl, fileKey, computerID, out response);
            ILicenseInfo reactivateLicenseInfo = new LicenseInfo();
            string errorMessage = string.Empty;
            if (ParseResults(response, ref reactivateLicenseInfo, ref errorMessage))
            {
                computerKey = reactivateLicenseInfo.ComputerKey;
                bool bExpired = false;
                string licenseFileContent = string.Empty;
                bool wrongComputerKey;
                int statusCode = 1;
                // bExpired and licenseFileContent are throwaway ref targets here; an
                // activation-type license still makes the evaluation fail, so reactivation then
                // returns false.
                if (EvaluateLicenseStatus(fileKey, computerKey, ref computerID, ELicenseBinding.UserDefined, ref bExpired, ref licenseFileContent, out wrongComputerKey, out statusCode))
                {
                    ret = true;
                    StoreKeys(fileKey, computerKey);
                }
            }
            return ret;
        }


        /// <summary>
        /// Runs the local validation for one key and maps the status values from GetStatus to a yes
        /// or no answer. wrongComputerKey marks the cases where reactivation could help; bExpired
        /// marks a valid license whose type IsActivationLicense accepts, which is then reported
        /// invalid.
        /// </summary>
        private bool EvaluateLicenseStatus(string activationKey, string computerKey, ref string computerID, ELicenseBinding licenseBinding, ref bool bExpired, ref string licenseFileContent, out bool wrongComputerKey, out int statusCode)
        {
            bool validLicense = false;
            bExpired = false;
            wrongComputerKey = false;
            // statusCode starts at 1, so the early return for missing keys reports that value.
            statusCode = 1;

            //Use the ComputerKey if given or use the activationKey as a fallback
            string key = computerKey;
            // The computer key takes priority; e.g. an empty computer key with activation key
            // 'AB12CD34' validates that key instead. Both empty returns false without calling the
            // validator.
            if (string.IsNullOrEmpty(key))
            {
                key = activationKey;
                if (string.IsNullOrEmpty(key))
                {
                    return false;
                }
            }

            //Validate
            if (licenseBinding == ELicenseBinding.UserDefined)
            {
                // UserDefined keeps the caller's computer ID; other bindings let
                // ValidateLicenseEx3 use the binding, then overwrite computerID with that
                // binding's ID, which the caller sees through ref.
                licenseFileContent = ValidateLicenseEx(key, computerID);
            }
            else
            {
                licenseFileContent = ValidateLicenseEx3(key, licenseBinding, false, false);
                computerID = GetComputerID(licenseBinding);
            }

            // GetStatus reports the outcome of the validation call just made, so it must follow
            // it.
            statusCode = (int)GetStatus();

            //Check for failures
            if (HasFlag(statusCode, 8) ||
                HasFlag(statusCode, 16) ||
                HasFlag(statusCode, 256) ||
                HasFlag(statusCode, 1024) ||
                HasFlag(statusCode, 128)
                )
            {
                // The checks run in a fixed order and the first match wins: a status passing
                // HasFlag for both 8 and 2 is rejected here before the value 2 is looked at.
                validLicense = false;
            }
            else if (HasFlag(statusCode, 32))
            {
                // 32 is tested before 4, so a status matching both is treated as a wrong computer
                // key, not as valid.
                validLicense = false;
                wrongComputerKey = true;
            }
            else if (HasFlag(statusCode, 4))
            {
                // Within the 4 case, a match on 64 turns the result into a wrong computer key.
                if (HasFlag(statusCode, 64))
                {
                    validLicense = false;
                    wrongComputerKey = true;
                }
                else
                {
                    validLicense = true;
                }
            }
            else if (HasFlag(statusCode, 2))
            {
                validLicense = true;
            }

            // Applied after the checks above and regardless of which matched: a valid license
            // whose LicenseType is an activation license becomes invalid with bExpired set. A
            // status matching none of the tests arrives here already invalid, with
            // wrongComputerKey false.
            if (validLicense && IsActivationLicense(LicenseType))
            {
                bExpired = true;
                validLicense = false;
            }

            return validLicense;
        }

        /// <summary>
        /// Launch a process
        /// </summary>
        /// <param name="exeFilename">Name of executable process. Can use envirionment variables (%windir%)</param>
        /// <param name="args">Arguments of application. Can use envirionment variables (%companyWebSite%)</param>
        /// <param name="bWait">Set whether to wait until the process quit or not</param>
        /// <param name="elevatedPrivileges">Specify whether to start process with elevated privileges</param>
        /// <returns>If bWait is true then the exit code is returned, otherwise -1; a return value of -2 indicates an error</returns>
        public int LaunchProcess(string exeFilename, string args, bool bWait, bool elevatedPrivileges)
        {
            // An empty working directory leaves the process's default working directory in place.
            return LaunchProcessEx(exeFilename, args, bWait, elevatedPrivileges, string.Empty);
        }

        /// <summary>
        /// Returns the exit code when waiting, -1 when not waiting, and -2 on failure; exceptions
        /// other than Win32Exception are written to the console.
        /// </summary>
        public int LaunchProcessEx(string exeFilename, string args, bool bWait, bool elevatedPrivileges, string workingDirectory)
        {
            int pid = -1;
            try
            {
                return StartProcess(exeFilename, args, bWait, elevatedPrivileges, workingDirectory);
            }
            catch (Win32Exception ex) 
            {
                // With elevation requested and native error code 1223, the launch is retried once
                // without elevation; exceptions from that retry are not caught here.
                if (ex.NativeErrorCode == 1223 & elevatedPrivileges)   
                {
                    return StartProcess(exeFilename, args, bWait, false, workingDirectory);
                }      
                else     
                {     
                    // Any other Win32 error reports -2.
                    pid = -2;
                }
            }
            catch (System.Exception ex) 
            {
                Console.WriteLine(ex.Message);
                pid = -2;
            }
            return pid;
        }

        /// <summary>
        /// The Process object is disposed before returning. With bWait, the call blocks until the child exits.
        /// </summary>
        private int StartProcess(string filename, string args, bool bWait, bool elevateProcessPrivileges, string workingDirectory)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo();
            // Both the file name and the arguments have environment variables such as %windir%
            // expanded before use.
            startInfo.FileName = Environment.ExpandEnvironmentVariables(filename);
            startInfo.Arguments = Environment.ExpandEnvironmentVariables(args);
            startInfo.WindowStyle = ProcessWindowStyle.Normal;
            if (!string.IsNullOrEmpty(workingDirectory))
            {
                startInfo.WorkingDirectory = workingDirectory;
            }

            if (elevateProcessPrivileges)
            {
                // Elevation uses the runas verb with shell execution; without elevation only the
                // verb changes and UseShellExecute keeps its default.
                startInfo.Verb = "runas";   
                startInfo.UseShellExecute = true;
            }
            else
            {
                startInfo.Verb = "open";
            }

            // The Process is disposed on leaving the block, so with bWait false only -1 comes back
            // and no handle to the child is kept.
            using (Process process = new Process())
            {
                process.StartInfo = startInfo;

                process.Start();
                if (bWait)
                {
                    // Blocks the calling thread until the child exits.
                    process.WaitForExit();
                    return process.ExitCode;
                }
            }
            return -1;
        }

        /// <summary>
        /// Fetches the license file and product properties from the server according to
        /// DownloadLicenseFile and DownloadProductProperties. Each failure is logged and its
        /// message appended to errorMessage without a separator, so an empty result means nothing
        /// failed or nothing was requested.
        /// </summary>
        private void DownloadServerFiles(string webServiceUrl, string activationKey, string computerID, out string errorMessage)
        {

            errorMessage = string.Empty;

            string internalErrorMessage;

            if (DownloadLicenseFile)
            {
                if (!DownloadLicenseFileFromServer(webServiceUrl, activationKey, computerID, out internalErrorMessage))
                {
                    errorMessage += internalErrorMessage;
                    LogEvent(1, 710, THIS_MODULE, string.Format("Error downloading license file from the server: {0}", internalErrorMessage));
                }
            }

            if (DownloadProductProperties)
            {
                // The product properties download sends only the key; the computer ID is used only
                // for the license file.
                if (!DownloadProductPropertiesFromServer(webServiceUrl, activationKey, out internalErrorMessage))
                {
                    errorMessage += internalErrorMessage;
                    LogEvent(1, 715, THIS_MODULE, string.Format("Error downloading product properties from the server: {0}", internalErrorMessage));
                }
            }
        }

        /// <summary>
        /// Reactivates the license on the given computer and, on success, downloads the license files from the server.
        /// This allows a license that was activated on another computer to switch ownership to the current one.
        /// </summary>
        public void ReactivateLicense(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            // DisplayNagDialog and EnsureProfessionalApiAllowed run before the try block, so any
            // exception they raise reaches the caller.
            response = string.Empty;
            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);
            try
            {
                // The key is encrypted with the shared communication key before sending; the
                // computer ID and machine name are sent as given.
                string encryptedActivationKey = wsUtils.Encrypt(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                LogEvent(4, 795, THIS_MODULE, $"Reactivating license on computerID: {computerID} and computerName: {Environment.MachineName}");

                // UseNetCoreServer selects the extension client; otherwise a SOAP client is built
                // for this URL.
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.ReactivateLicenseEx2(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerID, Environment.MachineName, ProductID, MajorVersion, MinorVersion, ApplicationVersion, Version);
                }
                else
                {
                    QlmService qlmWS = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        // Blocking on Result wraps failures in AggregateException. When its
                        // HRESULT equals -2146233088, the older ReactivateLicenseEx operation is
                        // tried, which sends no machine name or Version; any other
                        // AggregateException is absorbed and response stays empty.
                        response = qlmWS.ReactivateLicenseEx2Async(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID, Environment.MachineName, ProductID, MajorVersion, MinorVersion, ApplicationVersion, Version).Result.response;
                    }
                    catch (AggregateException ex)
                    {
                        if (Marshal.GetHRForException(ex) == -2146233088)
                        {
                            response = qlmWS.ReactivateLicenseExAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID, ProductID, MajorVersion, MinorVersion, ApplicationVersion).Result.response;
                        }
                    }
                }
                ILicenseInfo licenseInfo = new LicenseInfo();
                string errorMessage = string.Empty;
                // Server files are downloaded only when ParseResults accepts the reply; their
                // error text goes into a local that is dropped.
                if (ParseResults(response, ref licenseInfo, ref errorMessage))
                {
                    string licenseFileContent;
                    DownloadServerFiles(webServiceUrl, activationKey, computerID, out licenseFileContent);
                }
                // errorMessage here is the output of ParseResults, not the raw response.
                LogEvent(4, 796, THIS_MODULE, $"Reactivating license on computerID: {computerID}. Response: {errorMessage}");
            }
            catch (WebException webException)
            {
                // A WebException reaching this point becomes an error response built with the URL;
                // other exception types propagate.
                response = ConstructErrorResponse(Resources.ExceptionMessage_UnableConnectToServer, webException, webServiceUrl);
            }
        }

        /// <summary>
        /// Same flow as ReactivateLicense, without logging. The computerName argument reaches the
        /// server only on the .NET Core path; the SOAP operations send Environment.MachineName or
        /// no name.
        /// </summary>
        public void ReactivateLicenseEx(string webServiceUrl, string activationKey, string computerID,string computerName, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);
            try
            {
                string encryptedActivationKey = wsUtils.Encrypt(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // A null ApplicationVersion is sent as an empty string on this path, while the
                    // SOAP calls pass it unchanged.
                    response = QlmLicenseWebServiceExtensions.ReactivateLicenseEx(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerID, computerName, ProductID, MajorVersion, MinorVersion, ApplicationVersion ?? string.Empty);
                }
                else
                {
                    QlmService qlmWS = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        response = qlmWS.ReactivateLicenseEx2Async(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID, Environment.MachineName, ProductID, MajorVersion, MinorVersion, ApplicationVersion, Version).Result.response;
                    }
                    catch (AggregateException ex)
                    {
                        if (Marshal.GetHRForException(ex) == -2146233088)
                        {
                            response = qlmWS.ReactivateLicenseExAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID, ProductID, MajorVersion, MinorVersion, ApplicationVersion).Result.response;
                        }
                    }
                }
                ILicenseInfo licenseInfo = new LicenseInfo();
                string errorMessage = string.Empty;
                if (ParseResults(response, ref licenseInfo, ref errorMessage))
                {
                    string licenseFileContent;
                    DownloadServerFiles(webServiceUrl, activationKey, computerID, out licenseFileContent);
                }
            }
            catch (WebException webException)
            {
                response = ConstructErrorResponse(Resources.ExceptionMessage_UnableConnectToServer, webException, webServiceUrl);
            }
        }
        /// <summary>
        /// With no LicenseFilePath set, the license is read from the cookie store under 'LF' and
        /// 'LicenseFile'; otherwise from the resolved path. A missing file, or a read error that is
        /// logged, yields an empty string.
        /// </summary>
        public string ReadActivatedLicenseFile()
        {
            string fileContent = string.Empty;
            if (string.IsNullOrEmpty(LicenseFilePath))
            {
                ReadCookie("LF", "LicenseFile", 0, out fileContent);
            }
            else
            {
                // ResolveFolderPath turns LicenseFilePath into the file name; DeleteLicenseFile
                // makes the same call, so reads and deletes target one path.
                string fileName = ResolveFolderPath(LicenseFilePath, false);
                try
                {
                    if (File.Exists(fileName))
                    {
                        fileContent = File.ReadAllText(fileName, Encoding.UTF8);
                    }
                }
                catch (Exception ex)
                {
                    LogEvent(1, 735, THIS_MODULE, string.Format("Error reading license file {0}: {1}", fileName, ex.Message));
                }
            }
            return fileContent;
        }

        /// <summary>
        /// Prefers the stored license file and downloads a fresh one when it is absent, fails its
        /// signature, or has a rejected status. Key comparisons apply only to the downloaded copy;
        /// a stored file that loads cleanly is returned without checking it against the given keys.
        /// </summary>
        public ILicenseInfo VerifyActivatedLicenseFile(string activationKey, string computerKey, string computerID, out string errorMessage)
        {
            errorMessage = string.Empty;
            ILicenseInfo licenseInfo = null;
            string licenseFileContent = ReadActivatedLicenseFile();
            if (!string.IsNullOrEmpty(licenseFileContent))
            {
                licenseInfo = ReadLicenseXml(licenseFileContent, computerID, out errorMessage);
                // A signature failure or exception inside ReadLicenseXml sets Status to Error,
                // which counts as no usable license.
                if (licenseInfo.Status == ReturnStatus.Error)
                {
                    licenseInfo = null;
                }
                else if ((licenseInfo.LicenseStatus == 16) ||
                    (licenseInfo.LicenseStatus == 0) || 
                    (licenseInfo.LicenseStatus == 8) ||
                   (licenseInfo.LicenseStatus == 64) ||
                   (licenseInfo.LicenseStatus == 256) ||
                   (licenseInfo.LicenseStatus == 2048))
                {
                    // These exact LicenseStatus values, compared by equality rather than as flags,
                    // also force the download path; a value such as 2 or 4 keeps the stored file.
                    licenseInfo = null;
                }
            }

            if (licenseInfo == null)
            {
                string internalError;
                // The server URL argument is empty here, and download errors go to internalError,
                // which is not used; the outcome is judged only by rereading the stored file.
                DownloadServerFiles(string.Empty, activationKey, computerID, out internalError);    //Get the license file from the server
                licenseFileContent = ReadActivatedLicenseFile();

                licenseInfo = ReadLicenseXml(licenseFileContent, computerID, out errorMessage);

                string licenseInfoActivationKey = licenseInfo.ActivationKey.Replace("-", "");
                string licenseInfoComputerKey = licenseInfo.ComputerKey.Replace("-", "");
                string inActivationKey = activationKey.Replace("-", "");
                string inComputerKey = computerKey.Replace("-", "");
                // Dashes are removed on both sides, so 'AB12-CD34' from the caller matches
                // 'AB12CD34' in the file. The activation key is compared before the computer key,
                // a mismatch in either returns null with a formatted message, and both keys must
                // be non-null.
                if (licenseInfoActivationKey != inActivationKey)
                {
                    errorMessage = string.Format(Resources.ValidateLicenseFileError_FormatString_KeyMismatch, inActivationKey, licenseInfoActivationKey);
                    return null;
                }

                if (licenseInfoComputerKey != inComputerKey)
                {
                    errorMessage = string.Format(Resources.ValidateLicenseFileError_FormatString_ComputerKeyMismatch, inComputerKey, licenseInfoComputerKey);
                    return null;
                }
            }

            return licenseInfo;
        }

        /// <summary>
        /// Reads with UTF-8 but lets a byte order mark choose the encoding, then defers to
        /// ReadLicenseXml. An I/O failure returns the initial LicenseInfo marked Error, while
        /// signature problems come back through ReadLicenseXml's own Error status.
        /// </summary>
        public ILicenseInfo ReadLicenseFile(string licenseFile, string computerID, out string errorMessage)
        {
            errorMessage = string.Empty;
            ILicenseInfo licenseInfo = new LicenseInfo();
            licenseInfo.Status = ReturnStatus.NotSet;
            try
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(licenseFile, System.Text.Encoding.UTF8, true))
                {
                    string licenseFileXml = sr.ReadToEnd();
                    licenseInfo = ReadLicenseXml(licenseFileXml, computerID, out errorMessage);
                }
            }
            catch (System.Exception ex)
            {
                errorMessage = ex.Message;
                licenseInfo.Status = ReturnStatus.Error;
                licenseInfo.ErrorMessage = errorMessage;
            }
            return licenseInfo;
        }

        /// <summary>
        /// Never returns null: Status is set to NotSet first and to Error, with the message copied
        /// into ErrorMessage, on a bad signature or an exception; after a good signature,
        /// LoadLicenseXml fills the object.
        /// </summary>
        public ILicenseInfo ReadLicenseXml(string licenseXml, string computerID, out string errorMessage)
        {
            errorMessage = string.Empty;
            ILicenseInfo licenseInfo = new LicenseInfo();
            licenseInfo.Status = ReturnStatus.NotSet;
            try
            {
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
            catch (System.Exception ex)
            {
                errorMessage = ex.Message;
                licenseInfo.Status = ReturnStatus.Error;
                licenseInfo.ErrorMessage = errorMessage;
            }
            return licenseInfo;
        }

        /// <summary>
        /// Deletes downloaded license file 
        /// </summary>
        private bool DeleteLicenseFile(out string errorMessage)
        {
            // With no LicenseFilePath, both cookie names that ReadActivatedLicenseFile reads are
            // removed and true is returned without checking that they existed; otherwise the
            // resolved file is deleted and a failure is logged and returned in errorMessage.
            errorMessage = string.Empty;
            bool ret = false;
            if (string.IsNullOrEmpty(LicenseFilePath))
            {
                DeleteCookie("LF");
                DeleteCookie("LicenseFile");
                ret = true;
            }
            else
            {
                string fileName = ResolveFolderPath(LicenseFilePath, false);
                try
                {
                    File.Delete(fileName);
                    ret = true;
                }
                catch (Exception ex)
                {
                    errorMessage = string.Format("Failed to delete the license file {0}. Error: {1}", fileName, ex.Message);
                    LogEvent(1, 740, THIS_MODULE, errorMessage);
                }
            }
            return ret;
        }
        public void ActivateLicense(string webServiceUrl, string activationKey, string computerID, string computerName, string qlmVersion, string userData1, out string response)
        {
            // The activation overloads all narrow to ActivateLicenseCore, each filling defaults
            // for what it lacks, such as an empty affiliate ID here.
            ActivateLicenseEx(webServiceUrl, activationKey, computerID, computerName, qlmVersion, userData1, string.Empty, out response);
        }

        public void ActivateLicenseEx(string webServiceUrl, string activationKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, out string response)
        {
            ActivateLicenseForUser(webServiceUrl, activationKey, string.Empty, computerID, computerName, qlmVersion, userData1, affiliateID, out response);
        }

        public void ActivateLicenseForUser(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, out string response)
        {
            // The computer type is detected locally, and privacy consent is passed as false.
            var computerType = GetComputerType();
            ActivateLicenseForUserEx2(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, false, out response);
        }
        public void ActivateLicenseForUserEx(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, out string response)
        {
            response = string.Empty;
            ActivateLicenseForUserEx2(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, false, out response);
        }
        public void ActivateLicenseForUserEx2(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, out string response)
        {
            response = string.Empty;
            // Every overload up to Ex2 ends here, so they all increment the activation count.
            ActivateLicenseForUserEx3(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, privacyConsent, incrementActivationCount: true, out response);
        }

        public void ActivateLicenseForUserEx3(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, bool incrementActivationCount, out string response)
        {
            response = string.Empty;
            // Ex3 sends an empty enforceProductProperties; only Ex4 lets a caller supply one.
            ActivateLicenseCore(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, privacyConsent, incrementActivationCount, string.Empty, out response);
        }

        public void ActivateLicenseForUserEx4(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, bool incrementActivationCount, string enforceProductProperties, out string response)
        {
            ActivateLicenseCore(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, privacyConsent, incrementActivationCount, enforceProductProperties, out response);
        }

        /// <summary>
        /// An empty key returns an error response without contacting the server or showing the nag
        /// dialog. Otherwise the key is encrypted and sent through the .NET Core client or a SOAP
        /// client, and a reply that ParseResults accepts triggers DownloadServerFiles.
        /// </summary>
        private void ActivateLicenseCore(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, bool incrementActivationCount, string enforceProductProperties, out string response)
        {
            response = string.Empty;

            if (string.IsNullOrEmpty(activationKey))
            {
                response = ConstructErrorResponse(Resources.InvalidActivationKey, null, webServiceUrl);
                return;
            }

            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);
            try
            {
                string encryptedActivationKey = wsUtils.Encrypt(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.ActivateKeyForUserEx5(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, email, computerID, computerName, ProductID, MajorVersion, MinorVersion, qlmVersion, userData1, affiliateID, (int)computerType, privacyConsent, ApplicationVersion ?? string.Empty, incrementActivationCount, enforceProductProperties);
                }
                else
                {
                    QlmService qlmWs = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        // The SOAP path steps down when a blocking call fails with HRESULT
                        // -2146233088: first to ActivateKeyForUserEx4Async, which drops
                        // enforceProductProperties, then to ActivateKeyForUserAsync, which also
                        // drops computer type, privacy consent, application version and the
                        // increment flag. Other AggregateExceptions leave response empty.
                        response = qlmWs.ActivateKeyForUserEx5Async(QlmWebServiceUtils.soapExtension, encryptedActivationKey, email, computerID, computerName, ProductID, MajorVersion, MinorVersion, qlmVersion, userData1, affiliateID, (int)computerType, privacyConsent, ApplicationVersion, incrementActivationCount, enforceProductProperties).Result.response;
                    }
                    catch (AggregateException ex)
                    {
                        if (Marshal.GetHRForException(ex) == -2146233088)
                        {
                            try
                            {
                                response = qlmWs.ActivateKeyForUserEx4Async(QlmWebServiceUtils.soapExtension, encryptedActivationKey, email, computerID, computerName, ProductID, MajorVersion, MinorVersion, qlmVersion, userData1, affiliateID, (int)computerType, privacyConsent, ApplicationVersion, incrementActivationCount).Result.response;
                            }
                            catch (AggregateException ex1)
                            {
                                if (Marshal.GetHRForException(ex1) == -2146233088)
                                {
                                    response = qlmWs.ActivateKeyForUserAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, email, computerID, computerName, ProductID, MajorVersion, MinorVersion, qlmVersion, userData1, affiliateID).Result.response;
                                }
                            }
                        }
                    }
                }

                ILicenseInfo licenseInfo = new LicenseInfo();
                string errorMessage = string.Empty;
                if (ParseResults(response, ref licenseInfo, ref errorMessage))
                {
                    string licenseFileContent;
                    // The download's error text lands in a local named licenseFileContent and is
                    // not returned; only the response string reports the activation.
                    DownloadServerFiles(webServiceUrl, activationKey, computerID, out licenseFileContent);
                }
            }
            catch (Exception failure) when (AsWebException(failure) is WebException webException)
            {
                // Catches any exception for which AsWebException yields a WebException and builds
                // the error response from it; all other exceptions propagate.
                response = ConstructErrorResponse(Resources.ExceptionMessage_UnableConnectToServer, webException, webServiceUrl);
            }
        }

    #endregion

}
}
