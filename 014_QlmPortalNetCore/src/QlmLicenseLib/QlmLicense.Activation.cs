#pragma warning disable 1591

namespace QlmLicenseLib
{
    using System;
    using System.IO;
    using System.ComponentModel;
    using System.Text;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Reflection;
    using QlmLicenseLib.Properties;
    using System.Security;
    using System.Security.Permissions;
    using System.Runtime.Versioning;
    using System.Net;
    using QlmLicenseLib.QlmWebService;

    /// <summary>
    /// Licensing API wrapper class for web licensing.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region public functions

        /// <summary>
        /// Launches the executable with arguments passed.
        /// </summary>
        /// <param name="exeFilename">Path to the executable to run.</param>
        /// <param name="args">Command line arguments if any.</param>
        /// <param name="bWait">Should the call be a blocking call.</param>
        /// <param name="elevatedPrivileges">Elevate privileges if runing as a standard user.</param>
        /// <param name="workingDirectory">Working directory of the process to be launched.</param>
        /// <returns>Returns exit code of process launched</returns>
        private int RunProcess(string exeFilename, string args, bool bWait, bool elevatedPrivileges, string workingDirectory)
        {
            System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo();

            // Environment variables are expanded in both the arguments and the file name, so
            // "%ProgramFiles%\App\x.exe" is resolved before the process starts.
            info.Arguments = System.Environment.ExpandEnvironmentVariables(args);
            info.FileName = System.Environment.ExpandEnvironmentVariables(exeFilename);

            // A null or empty value leaves the working directory at its default.
            if (!String.IsNullOrEmpty(workingDirectory))
                info.WorkingDirectory = workingDirectory;

            info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;

            // The "runas" verb only takes effect through the shell, which is why UseShellExecute
            // is set together with it.
            if (elevatedPrivileges)
            {
                info.Verb = "runas";
                info.UseShellExecute = true;
            }
            else
                info.Verb = "open";

            Process p = new Process();
            p.StartInfo = info;
            if (bWait)
            {
                p.Start();
                p.WaitForExit();
                return p.ExitCode;
            }
            else
            {
                p.Start();
            }

            // Without waiting there is no exit code to report, so -1 is returned. A waited process
            // may also exit with -1, so that value alone does not tell the two cases apart.
            return -1;
        }

        /// <summary>
        /// Download latest license file from server.        
        /// </summary>
        private void DownloadLicenseData(string webServiceUrl, string activationKey, string computerID, out string errorMessage)
        {
            // The two downloads run independently, and a failure in one does not skip the other.
            // Their messages are appended to errorMessage in order with no separator and logged as
            // warnings; nothing is thrown.
            errorMessage = string.Empty;
            if (DownloadLicenseFile)
            {
                if (!DownloadLicenseFileFromServer(webServiceUrl, activationKey, computerID, out string error))
                {
                    errorMessage += error;
                    LogEvent((int)QlmEventLog.EventLogEntryType.Warning, (int)QlmEventLog.EventIDs.EvtExceptionOccured, MethodBase.GetCurrentMethod().Name, string.Format(Resources.Res_25W325A, error));
                }
            }
            if (DownloadProductProperties)
            {
                if (!DownloadProductPropertiesFromServer(webServiceUrl, activationKey, out string error))
                {
                    errorMessage += error;
                    LogEvent((int)QlmEventLog.EventLogEntryType.Warning, (int)QlmEventLog.EventIDs.EvtPropertyFailed, MethodBase.GetCurrentMethod().Name, string.Format(Resources.Res_25W325B, error));
                }
            }
        }

        /// <summary>
        /// Reactivate an existing licensed key for the machine specified by machine code. This method can also be used
        /// to replace an existing licensed key with another licensed key without deactivating the currently licensed key.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the activation and licensing web service.</param>
        /// <param name="activationKey">The license key.</param>
        /// <param name="computerID">The machine ID.</param>
        /// <param name="response">A string containing the result of the operation in XML format.</param>
        public void ReactivateLicense(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                // Only the encrypted key travels to the server. The plain key is kept for the
                // masked log text and for the download step after a successful response.
                string eKey = wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                // Only the last four characters of the key reach the log. "ABCD-EFGH-1234" is
                // written as "****1234", and a null, empty or four-character key is written as
                // just "****". The computer ID and machine name are logged as they are.
                string maskedKey = string.IsNullOrEmpty(activationKey) || activationKey.Length <= 4 ? "****" : "****" + activationKey.Substring(activationKey.Length - 4);
                LogEvent((int)QlmEventLog.EventLogEntryType.Information, (int)QlmEventLog.EventIDs.EvtActivateKey, "ReactivateLicense", string.Format("ReactivateLicense: activationKey: {0}, computerID: {1}, Environment.MachineName: {2}", maskedKey, computerID, Environment.MachineName));

                if (UseNetCoreServer(webServiceUrl))
                {
                    // On the .NET Core path the local machine name and Version are sent along with
                    // the encrypted key.
                    response = this.ReactivateLicenseEx2(GetWebServiceUrl(webServiceUrl), eKey, computerID, System.Environment.MachineName, this.ProductID, MajorVersion, MinorVersion, ApplicationVersion, Version);
                }
                else
                {
                    QlmWebService.QlmService proxyToService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        // .Result blocks until the SOAP call completes. A failure inside the task
                        // arrives wrapped in AggregateException, which is why that type is caught
                        // here rather than the original exception.
                        response = proxyToService.ReactivateLicenseEx2Async(QlmWebServiceUtils.soapExtension, eKey, computerID, System.Environment.MachineName, ProductID, MajorVersion, MinorVersion, ApplicationVersion, Version).Result.response;
                    }
                    catch (AggregateException ex)
                    {
                        // GetHRForException turns the wrapped failure into an HRESULT. Only the
                        // MethodNotFound code switches to ReactivateLicenseEx, which takes no
                        // machine name or Version. With any other code no fallback is tried, and
                        // response stays empty when it reaches ParseResults below.
                        if (Marshal.GetHRForException(ex) == (int)QlmConstants.ErrorCode.MethodNotFound) // HTTP 404 error to indicate method not found use fallback method
                        {
                            response = proxyToService.ReactivateLicenseExAsync(QlmWebServiceUtils.soapExtension, eKey, computerID, ProductID, MajorVersion, MinorVersion, ApplicationVersion).Result.response;
                        }
                    }
                }

                ILicenseInfo info = new LicenseInfo();
                string errMsg = string.Empty;
                // The license file and product properties are fetched only when the server
                // response parses as a success. Errors from that download go to a local variable
                // and are not part of the logged errMsg.
                if (ParseResults(response, ref info, ref errMsg))
                {
                    string errorMessage;
                    DownloadLicenseData(webServiceUrl, activationKey, computerID, out errorMessage);
                }
                LogEvent((int)QlmEventLog.EventLogEntryType.Information, (int)QlmEventLog.EventIDs.EvtLicActivationCompleted, "ReactivateLicense", string.Format("ReactivateLicense: activationKey: {0}, computerID: {1}, error: {2}", maskedKey, computerID, errMsg));
            }
            catch (WebException ex)
            {
                // Only a WebException becomes an XML error response. Any other exception type
                // raised inside the try reaches the caller.
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Reactivate an existing licensed key for the machine specified by machine code. This method can also be used
        /// to replace an existing licensed key with another licensed key without deactivating the currently licensed key.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the activation and licensing web service.</param>
        /// <param name="activationKey">The license key.</param>
        /// <param name="computerID">The machine ID.</param>
        /// <param name="computerName">The machine/computer name.</param>
        /// <param name="response">A string containing the result of the operation in XML format.</param>
        public void ReactivateLicenseEx(string webServiceUrl, string activationKey, string computerID, string computerName, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                string eKey = wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // Unlike ReactivateLicense, this overload writes no log entries before or
                    // after the call.
                    response = this.ReactivateLicenseEx(GetWebServiceUrl(webServiceUrl), eKey, computerID, computerName, this.ProductID, MajorVersion, MinorVersion, ApplicationVersion ?? string.Empty);
                }
                else
                {
                    QlmWebService.QlmService proxyToService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        response = proxyToService.ReactivateLicenseEx2Async(QlmWebServiceUtils.soapExtension, eKey, computerID, System.Environment.MachineName, ProductID, MajorVersion, MinorVersion, ApplicationVersion, Version).Result.response;
                    }
                    catch (AggregateException ex)
                    {
                        if (Marshal.GetHRForException(ex) == (int)QlmConstants.ErrorCode.MethodNotFound) // HTTP 404 error to indicate method not found use fallback method
                        {
                            response = proxyToService.ReactivateLicenseExAsync(QlmWebServiceUtils.soapExtension, eKey, computerID, ProductID, MajorVersion, MinorVersion, ApplicationVersion).Result.response;
                        }
                    }
                }

                ILicenseInfo info = new LicenseInfo();
                string errMsg = string.Empty;
                // As in ReactivateLicense, the download only follows a response that ParseResults
                // accepts, and its error message is not used further.
                if (ParseResults(response, ref info, ref errMsg))
                {
                    string errorMessage;
                    DownloadLicenseData(webServiceUrl, activationKey, computerID, out errorMessage);
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Read the content of the license file if it exists. It uses the LicenseFilePath if set, otherwise it 
        /// looks for the file in the current user isolated storage.
        /// </summary>
        /// <returns>Returns the xml of the license file if it exists.</returns>
        public string ReadActivatedLicenseFile()
        {
            String result = string.Empty;

            // With no LicenseFilePath the license XML is kept in the stored value "LicenseXml"
            // rather than in a file. DeleteLicenseFile uses the same rule to decide what to
            // remove.
            if (string.IsNullOrEmpty(LicenseFilePath))
            {
                ReadCookie("LicenseXml", "Bratelor", false, out result);
            }
            else
            {
                string filename = ResolveLicensePath(LicenseFilePath, false);
                try
                {
                    // A missing file leaves result empty. A read failure is logged as a warning
                    // and also yields an empty string, so callers cannot tell the two apart from
                    // the return value.
                    if (File.Exists(filename))
                    {
                        result = File.ReadAllText(filename);
                    }
                }
                catch (Exception ex)
                {
                    LogEvent((int)QlmEventLog.EventLogEntryType.Warning, (int)QlmEventLog.EventIDs.EvtWarningLicenseExists, "VerifyActivatedLicenseFile", string.Format("VerifyActivatedLicenseFile: Exception message:{1}, filename:{0}", filename, ex.Message));
                }
            }

            return result;
        }

        /// <summary>
        /// Check if the license exists and return the license object. The license path is either formed from the Name and Version
        /// of the product or the LicenseFilePath property has to be set. If license file has expired or no license file found
        /// then the license is verified from the service using the license key and the current machine ID. An updated license file
        /// is downloaded from the server and then verified.
        /// </summary>
        /// <returns>License object with status of the license file.</returns>
        public ILicenseInfo VerifyActivatedLicenseFile(string activationKey, string computerKey, string computerID, out string errorMessage)
        {
            errorMessage = string.Empty;

            ILicenseInfo info = null;

            // An empty result means nothing is stored locally. It skips the checks below and goes
            // straight to the server download.
            string buf = ReadActivatedLicenseFile();
            if (!string.IsNullOrEmpty(buf))
            {
                info = ReadLicenseXml(buf, computerID, out errorMessage);

                // A stored license whose signature or load fails, or whose status is one of the
                // states listed below, is set aside. The server is then asked for a fresh copy
                // instead.
                if (info.Status == ReturnStatus.Error)
                {
                    info = null;
                }
                else if (info.LicenseStatus == (int)QlmLicenseLib.ILicenseInfo.KeyStatus.NotActivated ||
                    info.LicenseStatus == (int)QlmLicenseLib.ILicenseInfo.KeyStatus.Invalid ||
                    info.LicenseStatus == (int)QlmLicenseLib.ILicenseInfo.KeyStatus.BlackListedKey ||
                    info.LicenseStatus == (int)QlmLicenseLib.ILicenseInfo.KeyStatus.Deactivated ||
                    info.LicenseStatus == (int)QlmLicenseLib.ILicenseInfo.KeyStatus.Disabled ||
                    info.LicenseStatus == (int)QlmLicenseLib.ILicenseInfo.KeyStatus.AllowedActivationsExceeded)
                {
                    info = null;//this state no need to write an empty license file for these states
                }
            }

            //if license file doesn't exist create one by calling license server
            if (info == null)
            {
                // A failed download does not stop the method. The file is read again, and
                // ReadLicenseXml assigns errorMessage afresh, so only its message reaches the
                // caller.
                DownloadLicenseData(string.Empty, activationKey, computerID, out errorMessage);

                buf = ReadActivatedLicenseFile();
                info = ReadLicenseXml(buf, computerID, out errorMessage);

                // make sure the LicenseFile is as expected
                string ReadActivationKey = info.ActivationKey.Replace("-", "");
                string ReadComputerKey = info.ComputerKey.Replace("-", "");

                string activationKeyNoHyphen = activationKey.Replace("-", "");
                string computerKeyNoHyphen = computerKey.Replace("-", "");

                if (ReadActivationKey != activationKeyNoHyphen)
                {
                    errorMessage = string.Format(Properties.Resources.Res_LicenseFile_ActivationKeyMismatch, activationKeyNoHyphen, ReadActivationKey);
                    return null;
                }

                if (ReadComputerKey != computerKeyNoHyphen)
                {
                    errorMessage = string.Format(Properties.Resources.Res_LicenseFile_ComputerKeyMismatch, computerKeyNoHyphen, ReadComputerKey);
                    return null;
                }
            }
            return info;
        }

        /// <summary>
        /// Read a license information from the specified file passed in the arguments.
        /// </summary>
        /// <param name="licenseFile">File path to the license file.</param>
        /// <param name="computerID">Computer ID of the machine on which the license is supposed to be used. This parameter can be an empty string.</param>
        /// <param name="errorMessage">Contains any error message if there was an exception loading the license file.</param>
        /// <returns>Returns the object containing the license information. If an exception occurs during the loading process the object is not null, but the Status field indicates the error.</returns>
        public ILicenseInfo ReadLicenseFile(string licenseFile, string computerID, out string errorMessage)
        {
            errorMessage = string.Empty;
            ILicenseInfo licenseInfo = new LicenseInfo();
            licenseInfo.Status = ReturnStatus.NotSet;
            try
            {
                // UTF-8 is the default, but a byte order mark at the start of the file takes
                // precedence over it.
                using (StreamReader sr = new StreamReader(licenseFile, Encoding.UTF8, true))
                {
                    string licenseXml = sr.ReadToEnd();

                    licenseInfo = ReadLicenseXml(licenseXml, computerID, out errorMessage);
                }
            }
            catch (Exception ex)
            {
                // ReadLicenseXml catches its own exceptions, so this handler only sees failures to
                // open or read the file. Those are reported on the NotSet object created above,
                // with Status set to Error.
                errorMessage = ex.Message;
                licenseInfo.Status = ReturnStatus.Error;
                licenseInfo.ErrorMessage = errorMessage;
            }
            return licenseInfo;
        }

        /// <summary>
        /// Read a license information from the specified string which contains the contents of the license response.
        /// </summary>
        /// <param name="licenseXml">String containing license response.</param>
        /// <param name="computerID">Computer ID of the machine on which the license is supposed to be used. This parameter can be an empty string.</param>
        /// <param name="errorMessage">Contains any error message if there was an exception loading the license file.</param>
        /// <returns>Returns the object containing the license information. If an exception occurs during the loading process the object is not null, but the Status field indicates the error.</returns>

        public ILicenseInfo ReadLicenseXml(string licenseXml, string computerID, out string errorMessage)
        {
            errorMessage = string.Empty;
            ILicenseInfo licenseInfo = new LicenseInfo();
            licenseInfo.Status = ReturnStatus.NotSet;
            try
            {
                // The signature is checked against RsaPublicKey before any content is loaded. XML
                // that fails the check never populates licenseInfo; the object only carries Error
                // status and the validator's message.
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
        /// Returns true once the stored value or the file is removed. On the stored-value path
        /// DeleteCookie's outcome is not checked, so that path always returns true.
        /// </summary>
        private bool DeleteLicenseFile(out string errorMessage)
        {
            errorMessage = string.Empty;
            bool result = false;
            if (string.IsNullOrEmpty(LicenseFilePath))
            {
                DeleteCookie("LicenseXml");
                result = true;
            }
            else
            {
                string filename = ResolveLicensePath(LicenseFilePath, false);
                try
                {
                    // File.Delete does not throw when the file is absent, so a license that was
                    // never written still counts as deleted. Only I/O or permission errors reach
                    // the catch.
                    File.Delete(filename);
                    result = true;
                }
                catch (Exception ex)
                {
                    errorMessage = string.Format(Properties.Resources.Res_25W326A, filename, ex.Message);
                    LogEvent((int)QlmEventLog.EventLogEntryType.Warning, (int)QlmEventLog.EventIDs.EvtDeleteFailed, "DeleteLicenseFile", errorMessage);
                }
            }
            return result;
        }
        /// <summary>
        /// Activates the license given a web service URL and a license key. The QlmSettings.ProductName, QlmSettings.ProductMajorVersion and QlmSettings.ProductMinorVersion
        /// must be set before calling the method. The response is a XML string with the license information. 
        /// </summary>
        /// <param name="webServiceUrl">The full URL of the activation web service.</param>
        /// <param name="activationKey">The license key.</param>
        /// <param name="computerID">The machine ID.</param>
        /// <param name="computerName">The computer name</param>
        /// <param name="qlmVersion">Should be set to "Current".</param>
        /// <param name="userData1">Optional text.</param>
        /// <param name="response">XML string response.</param>
        public void ActivateLicense(string webServiceUrl, string activationKey, string computerID, string computerName, string qlmVersion, string userData1, out string response)
        {
            // Each overload in this chain fills in one default and forwards the call. Here
            // affiliateID becomes empty.
            ActivateLicenseEx(webServiceUrl, activationKey, computerID, computerName, qlmVersion, userData1, string.Empty, out response);
        }

        /// <summary>
        /// Activates the license given a web service URL and a license key. The QlmSettings.ProductName, QlmSettings.ProductMajorVersion and QlmSettings.ProductMinorVersion
        /// must be set before calling the method. The response is a XML string with the license information. 
        /// </summary>
        /// <param name="webServiceUrl">The full URL of the activation web service.</param>
        /// <param name="activationKey">The license key.</param>
        /// <param name="computerID">The machine ID.</param>
        /// <param name="computerName">The computer name</param>
        /// <param name="qlmVersion">Should be set to "Current".</param>
        /// <param name="userData1">Optional text.</param>
        /// <param name="response">XML string response.</param>
        /// <param name="affiliateID">An affiliate ID if the registration is from a given affiliate or empty.</param>
        public void ActivateLicenseEx(string webServiceUrl, string activationKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, out string response)
        {
            // Here email becomes empty.
            ActivateLicenseForUser(webServiceUrl, activationKey, string.Empty, computerID, computerName, qlmVersion, userData1, affiliateID, out response);
        }

        /// <summary>
        /// Activates the license given a web service URL and a license key. The product information must be set using the QlmSettings
        /// class, before calling the method. The response is a XML string with the license information. 
        /// </summary>
        /// <param name="webServiceUrl">The full URL of the activation web service.</param>
        /// <param name="activationKey">The license key.</param>
        /// <param name="email">Email address of the registered user.</param>
        /// <param name="computerID">The machine ID.</param>
        /// <param name="computerName">The computer name</param>
        /// <param name="qlmVersion">Should be set to "Current".</param>
        /// <param name="userData1">Optional text.</param>
        /// <param name="response">XML string response.</param>
        /// <param name="affiliateID">An affiliate ID if the registration is from a given affiliate or empty.</param>
        public void ActivateLicenseForUser(string webServiceUrl, string activationKey, string email,
            string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, out string response)
        {
            // The computer type is detected from the running machine, and privacy consent defaults
            // to false.
            EComputerType computerType = DetermineComputerType();
            ActivateLicenseForUserEx2(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, false, out response);
        }

        /// <summary>
        /// Activates the license given a web service URL and a license key. The product information must be set using the QlmSettings
        /// class, before calling the method. The response is a XML string with the license information. 
        /// </summary>
        /// <param name="webServiceUrl">The full URL of the activation web service.</param>
        /// <param name="activationKey">The license key.</param>
        /// <param name="email">Email address of the registered user.</param>
        /// <param name="computerID">The machine ID.</param>
        /// <param name="computerName">The computer name</param>
        /// <param name="qlmVersion">Should be set to "Current".</param>
        /// <param name="userData1">Optional text.</param>
        /// <param name="response">XML string response.</param>
        /// <param name="affiliateID">An affiliate ID if the registration is from a given affiliate or empty.</param>
        /// <param name="computerType">The type of computer.</param>
        public void ActivateLicenseForUserEx(string webServiceUrl, string activationKey, string email,
            string computerID, string computerName, string qlmVersion, string userData1, string affiliateID,
            EComputerType computerType, out string response)
        {
            response = string.Empty;

            ActivateLicenseForUserEx2(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, false, out response);
        }

        /// <summary>
        /// Activates the license given a web service URL and a license key. The product information must be set using the QlmSettings
        /// class, before calling the method. The response is a XML string with the license information. 
        /// </summary>
        /// <param name="webServiceUrl">The full URL of the activation web service.</param>
        /// <param name="activationKey">The license key.</param>
        /// <param name="email">Email address of the registered user.</param>
        /// <param name="computerID">The machine ID.</param>
        /// <param name="computerName">The computer name</param>
        /// <param name="qlmVersion">Should be set to "Current".</param>
        /// <param name="userData1">Optional text.</param>
        /// <param name="response">XML string response.</param>
        /// <param name="affiliateID">An affiliate ID if the registration is from a given affiliate or empty.</param>
        /// <param name="computerType">The type of computer.</param>
        /// <param name="privacyConsent">Obtain end user approval to transmit data to the license authority if required.</param>
        public void ActivateLicenseForUserEx2(string webServiceUrl, string activationKey,
            string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID,
            EComputerType computerType, bool privacyConsent, out string response)
        {
            response = string.Empty;

            // incrementActivationCount defaults to true at this step.
            ActivateLicenseForUserEx3(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, privacyConsent, true, out response);
        }

        /// <summary>
        /// Same as ActivateLicenseForUserEx4 with no enforced product properties. Every activation
        /// overload ends in ActivateLicenseCore.
        /// </summary>
        public void ActivateLicenseForUserEx3(string webServiceUrl, string activationKey,
            string email, string computerID, string computerName, string qlmVersion,
            string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, bool incrementActivationCount, out string response)
        {
            response = string.Empty;

            ActivateLicenseCore(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, privacyConsent, incrementActivationCount, string.Empty, out response);
        }

        /// <summary>
        /// Activates the license given a web service URL and a license key. The product information must be set using the QlmSettings
        /// class, before calling the method. The response is a XML string with the license information. 
        /// </summary>
        /// <param name="webServiceUrl">The full URL of the activation web service.</param>
        /// <param name="activationKey">The license key.</param>
        /// <param name="email">Email address of the registered user.</param>
        /// <param name="computerID">The machine ID.</param>
        /// <param name="computerName">The computer name</param>
        /// <param name="qlmVersion">Should be set to "Current".</param>
        /// <param name="userData1">Optional text.</param>
        /// <param name="response">XML string response.</param>
        /// <param name="affiliateID">An affiliate ID if the registration is from a given affiliate or empty.</param>
        /// <param name="computerType">The type of computer.</param>
        /// <param name="privacyConsent">Obtain end user approval to transmit data to the license authority if required.</param>
        /// <param name="enforceProductProperties">Optional Comma separated product properties to be enforced.</param>
        public void ActivateLicenseForUserEx4(string webServiceUrl, string activationKey,
            string email, string computerID, string computerName, string qlmVersion,
            string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, bool incrementActivationCount, string enforceProductProperties, out string response)
        {
            // enforceProductProperties reaches only the .NET Core call and the Ex5 SOAP call
            // inside ActivateLicenseCore.
            ActivateLicenseCore(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, privacyConsent, incrementActivationCount, enforceProductProperties, out response);
        }

        private void ActivateLicenseCore(string webServiceUrl, string activationKey,
            string email, string computerID, string computerName, string qlmVersion,
            string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, bool incrementActivationCount, string enforceProductProperties, out string response)
        {
            response = string.Empty;

            // A null or empty key gets a locally built error response. The nag dialog, the license
            // check and the server are never reached.
            if (string.IsNullOrEmpty(activationKey))
            {
                response = ConstructErrorResponse(Resources.Res_LicenseKeyEmpty, null, webServiceUrl);
                return;
            }

            // These two calls run outside the try. Anything they throw goes to the caller rather
            // than becoming an error response, and the same order holds in every public activation
            // method.
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                string eKey = wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                // UseNetCoreServer selects a direct call to the .NET Core server or the SOAP proxy
                // below. The direct path replaces a null ApplicationVersion with an empty string,
                // while the SOAP path passes it unchanged.
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.ActivateKeyForUserEx5(GetWebServiceUrl(webServiceUrl),
                        eKey, email, computerID, computerName, ProductID, MajorVersion, MinorVersion, qlmVersion, userData1, affiliateID, (int)computerType, privacyConsent, ApplicationVersion ?? string.Empty, incrementActivationCount, enforceProductProperties);
                }
                else
                {
                    QlmWebService.QlmService proxyToService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        response = proxyToService.ActivateKeyForUserEx5Async(QlmWebServiceUtils.soapExtension, eKey, email, computerID, computerName, ProductID, MajorVersion, MinorVersion, qlmVersion, userData1, affiliateID, (int)computerType, privacyConsent, ApplicationVersion, incrementActivationCount, enforceProductProperties).Result.response;
                    }
                    catch (AggregateException ex)
                    {
                        // Fallbacks run from newest to oldest. Ex5 is tried first. Ex4 comes next
                        // and drops enforceProductProperties. ActivateKeyForUser comes last and
                        // also drops computer type, privacy consent, application version and the
                        // increment flag. Each step runs only when the previous one reports
                        // MethodNotFound.
                        if (Marshal.GetHRForException(ex) == (int)QlmConstants.ErrorCode.MethodNotFound) // HTTP 404 error to indicate method not found use fallback method
                        {
                            try
                            {
                                response = proxyToService.ActivateKeyForUserEx4Async(QlmWebServiceUtils.soapExtension, eKey, email, computerID, computerName, ProductID, MajorVersion, MinorVersion, qlmVersion, userData1, affiliateID, (int)computerType, privacyConsent, ApplicationVersion, incrementActivationCount).Result.response;
                            }
                            catch (AggregateException ex1)
                            {
                                // This is the same rule one level down. With any other HRESULT no
                                // further call is made, and response keeps the empty value set at
                                // the top.
                                if (Marshal.GetHRForException(ex1) == (int)QlmConstants.ErrorCode.MethodNotFound) // HTTP 404 error to indicate method not found use fallback method
                                {
                                    response = proxyToService.ActivateKeyForUserAsync(QlmWebServiceUtils.soapExtension, eKey, email, computerID, computerName, ProductID, MajorVersion, MinorVersion, qlmVersion, userData1, affiliateID).Result.response;
                                }
                            }
                        }
                    }
                }

                ILicenseInfo info = new LicenseInfo();
                string errMsg = string.Empty;
                if (ParseResults(response, ref info, ref errMsg))
                {
                    // The plain activationKey is passed to the download, not eKey. errMsg is
                    // reused as the out parameter, so the value from ParseResults is replaced by
                    // the download's message.
                    DownloadLicenseData(webServiceUrl, activationKey, computerID, out errMsg);
                }
            }
            catch (WebException ex)
            {
                // Only WebException is turned into an error response here. Other exception types
                // leave the method.
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Activates the license given a web service URL and a license key. The QlmSettings.ProductName, QlmSettings.ProductMajorVersion and QlmSettings.ProductMinorVersion
        /// must be set before calling the method. The response is a XML string with the license information. Set fieldName to CustomerNumber in order
        /// to use customer/order number instead of license key.
        /// </summary>
        /// <param name="webServiceUrl">The full URL of the activation web service.</param>
        /// <param name="fieldName">Name of the field to use for activation like CustomerNumber or OrderNumber. This requires SoftwareTransactions > API > Activate via CustomerNumber or Activate via OrderNumber permission.</param>
        /// <param name="fieldValue">Value of the field. i.e Order number like #1234 or any customer number like 123.</param>
        /// <param name="email">Email address of the registered user.</param>
        /// <param name="computerID">The machine ID.</param>
        /// <param name="computerName">The computer name</param>
        /// <param name="qlmVersion">Should be set to "Current".</param>
        /// <param name="userData1">Optional text.</param>
        /// <param name="response">XML string response.</param>
        /// <param name="affiliateID">An affiliate ID if the registration is from a given affiliate or empty.</param>
        /// <param name="computerType">The type of computer.</param>
        public void ActivateLicenseByField(string webServiceUrl, string fieldName, string fieldValue, string email,
            string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            // No ParseResults or license download follows in this method, and no fallback call is
            // tried. The caller receives the server response exactly as returned.
            try
            {
                string eKeyOrOrder = wsUtils.EncryptData(fieldName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.ActivateKeyByField(GetWebServiceUrl(webServiceUrl),
                        eKeyOrOrder, fieldValue, email, computerID, computerName, ProductID, MajorVersion, MinorVersion, qlmVersion, userData1, affiliateID, (int)computerType);
                }
                else
                {
                    QlmWebService.QlmService proxyToService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = proxyToService.ActivateKeyByFieldAsync(QlmWebServiceUtils.soapExtension, eKeyOrOrder, fieldValue, email, computerID, computerName, ProductID, MajorVersion, MinorVersion, qlmVersion, userData1, affiliateID, (int)computerType).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Request an authorization code to activate the license.
        /// </summary>
        /// <param name="email">Email address of the registered user.</param>
        /// <param name="mobile">Mobile number of the registered user.</param>
        /// <param name="computerID">The machine ID.</param>
        /// <param name="response">XML string response.</param>
        public void RequestAuthorizationCodeForActivation(string webServiceUrl, string email, string mobile, string computerID, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                string encEmail = wsUtils.EncryptData(email, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.RequestAuthorizationCodeForActivation(GetWebServiceUrl(webServiceUrl), encEmail, mobile, computerID, ProductID, MajorVersion, MinorVersion);
                }
                else
                {
                    QlmWebService.QlmService proxyToService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    // The SOAP path calls ActivateKeyByEmail and never sends mobile. Only the .NET
                    // Core server receives the mobile number.
                    response = proxyToService.ActivateKeyByEmailAsync(QlmWebServiceUtils.soapExtension, encEmail, computerID, ProductID, MajorVersion, MinorVersion).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Request an authorization code to activate the license.
        /// </summary>
        /// <param name="email">Email address of the registered user.</param>
        /// <param name="mobile">Mobile number of the registered user.</param>
        /// <param name="computerID">The machine ID.</param>
        /// <param name="response">JSON string response.</param>
        public void RequestAuthorizationCodeForActivationEx(string webServiceUrl, string email, string mobile, string computerID,
            EAuthProvider authProvider, string accessToken, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                string encEmail = wsUtils.EncryptData(email, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // authProvider is sent as its integer value, so the enum member values have to
                    // match what the server expects.
                    response = this.RequestAuthorizationCodeForActivationEx(GetWebServiceUrl(webServiceUrl), encEmail, mobile, computerID, ProductID, MajorVersion, MinorVersion, (int)authProvider, accessToken);
                }
                else
                {
                    QlmWebService.QlmService proxyToService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = proxyToService.RequestAuthorizationCodeForActivationExAsync(QlmWebServiceUtils.soapExtension, encEmail, mobile, computerID, ProductID, MajorVersion, MinorVersion, (int)authProvider, accessToken).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Activates the license given a web service URL and a license key. The QlmSettings.ProductName, QlmSettings.ProductMajorVersion and QlmSettings.ProductMinorVersion
        /// must be set before calling the method. The response is a XML string with the license information. 
        /// </summary>
        /// <param name="webServiceUrl">The full URL of the activation web service.</param>
        /// <param name="authorizationCode">Authorization code obtained using the RequestAuthorizationCodeForActivation or RequestAuthorizationCodeForActivationEx methods.</param>
        /// <param name="computerID">The machine ID.</param>
        /// <param name="computerName">The computer name.</param>
        /// <param name="qlmVersion">Should be set to "Current".</param>
        /// <param name="userData1">Optional text.</param>
        /// <param name="affiliateID">An affiliate ID if the registration is from a given affiliate or empty.</param>
        /// <param name="response">XML string response.</param>
        public void ActivateLicenseByAuthorizationCode(string webServiceUrl, string authorizationCode,
            string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, out string response)
        {
            response = string.Empty;
            // The email defaults to empty here.
            ActivateLicenseByAuthorizationCodeEx(webServiceUrl, authorizationCode, computerID, computerName, qlmVersion, userData1, affiliateID, string.Empty, out response);
        }

        /// <summary>
        /// Activates the license given a web service URL and a license key. The QlmSettings.ProductName, QlmSettings.ProductMajorVersion and QlmSettings.ProductMinorVersion
        /// must be set before calling the method. The response is a XML string with the license information. 
        /// </summary>
        /// <param name="webServiceUrl">The full URL of the activation web service.</param>
        /// <param name="authorizationCode">Authorization code obtained using the RequestAuthorizationCodeForActivation or RequestAuthorizationCodeForActivationEx methods.</param>
        /// <param name="computerID">The machine ID.</param>
        /// <param name="computerName">The computer name.</param>
        /// <param name="qlmVersion">Should be set to "Current".</param>
        /// <param name="userData1">Optional text.</param>
        /// <param name="affiliateID">An affiliate ID if the registration is from a given affiliate or empty.</param>
        /// <param name="email">Email to use for registration. This is an optional parameter, if not used pass in empty string "".</param>
        /// <param name="response">XML string response.</param>
        public void ActivateLicenseByAuthorizationCodeEx(string webServiceUrl, string authorizationCode,
            string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, out string response)
        {
            response = string.Empty;
            // incrementActivationCount defaults to true here.
            ActivateLicenseByAuthorizationCodeEx2(webServiceUrl, authorizationCode, computerID, computerName, qlmVersion, userData1, affiliateID, email, true, out response);
        }

        /// <summary>
        /// Activates the license given a web service URL and a license key. The QlmSettings.ProductName, QlmSettings.ProductMajorVersion and QlmSettings.ProductMinorVersion
        /// must be set before calling the method. The response is a XML string with the license information. 
        /// </summary>
        /// <param name="webServiceUrl">The full URL of the activation web service.</param>
        /// <param name="authorizationCode">Authorization code obtained using the RequestAuthorizationCodeForActivation or RequestAuthorizationCodeForActivationEx methods.</param>
        /// <param name="computerID">The machine ID.</param>
        /// <param name="computerName">The computer name.</param>
        /// <param name="qlmVersion">Should be set to "Current".</param>
        /// <param name="userData1">Optional text.</param>
        /// <param name="affiliateID">An affiliate ID if the registration is from a given affiliate or empty.</param>
        /// <param name="email">Email to use for registration. This is an optional parameter, if not used pass in empty string "".</param>
        /// <param name="response">XML string response.</param>
        /// <param name="incrementActivationCount">Automatically deactivate last activation and increment consumed activations count.</param>
        public void ActivateLicenseByAuthorizationCodeEx2(string webServiceUrl, string authorizationCode,
            string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, bool incrementActivationCount, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            // No ParseResults or license download follows here. The caller gets the raw response
            // and must fetch license data separately.
            try
            {
                // The computer type is detected from the running machine rather than taken from
                // the caller.
                EComputerType computerType = DetermineComputerType();
                // Only the authorization code is encrypted. Computer ID, computer name and email
                // are sent as given.
                string eAuthorizationCode = wsUtils.EncryptData(authorizationCode, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.ActivateKeyByAuthorizationCodeEx2(GetWebServiceUrl(webServiceUrl),
                    eAuthorizationCode, computerID, computerName, ProductID, MajorVersion, MinorVersion, qlmVersion, userData1, affiliateID, (int)computerType, email, ApplicationVersion ?? string.Empty, incrementActivationCount);
                }
                else
                {
                    QlmWebService.QlmService proxyToService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = proxyToService.ActivateKeyByAuthorizationCodeEx2Async(QlmWebServiceUtils.soapExtension, eAuthorizationCode, computerID, computerName, ProductID, MajorVersion, MinorVersion, Version, userData1, affiliateID, (int)computerType, email, ApplicationVersion, incrementActivationCount).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Activates the license given a web service URL and a license key. The QlmSettings.ProductName, QlmSettings.ProductMajorVersion and QlmSettings.ProductMinorVersion
        /// must be set before calling the method. The response is a XML string with the license information. 
        /// </summary>
        /// <param name="webServiceUrl">The full URL of the activation web service.</param>
        /// <param name="username">username of the registered user.</param>
        /// <param name="password">password of the registered user.</param>
        /// <param name="computerID">The machine ID.</param>
        /// <param name="computerName">The computer name.</param>
        /// <param name="qlmVersion">Should be set to "Current".</param>
        /// <param name="userData1">Optional text.</param>
        /// <param name="affiliateID">An affiliate ID if the registration is from a given affiliate or empty.</param>
        /// <param name="incrementActivationCount">Automatically deactivate last activation and increment consumed activations count.</param>
        /// <param name="response">XML string response.</param>
        public void ActivateLicenseByBasicAuthentication(string webServiceUrl, string username, string password,
            string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, bool incrementActivationCount, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                // No ParseResults or license download follows here either; the response goes back
                // unchanged.
                EComputerType computerType = DetermineComputerType();
                // Only the password is encrypted. The username is sent as given.
                string encPassword = wsUtils.EncryptData(password, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.ActivateKeyByBasicAuthentication(GetWebServiceUrl(webServiceUrl),
                    username, encPassword, computerID, computerName, ProductID, MajorVersion, MinorVersion, qlmVersion, userData1, affiliateID, (int)computerType, ApplicationVersion ?? string.Empty, incrementActivationCount);
                }
                else
                {
                    QlmWebService.QlmService proxyToService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = proxyToService.ActivateKeyByBasicAuthenticationAsync(QlmWebServiceUtils.soapExtension, username, encPassword, computerID, computerName, ProductID, MajorVersion, MinorVersion, Version, userData1, affiliateID, (int)computerType, ApplicationVersion, incrementActivationCount).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        #endregion
    }
}
#pragma warning restore 1591
