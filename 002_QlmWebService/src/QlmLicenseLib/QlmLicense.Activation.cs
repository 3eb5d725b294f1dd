using Microsoft.Win32;
using QlmLicenseLib.QlmWebService;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Text;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region public methods

        /// <summary>
        /// Runs the specified exe filename.
        /// </summary>
        /// <param name="exeFilename">The exe filename.</param>
        /// <param name="args">Command arguments to be used when launching process.</param>
        /// <param name="bWait">if set to <c>true</c> calling thread will wait until process exits.</param>
        /// <param name="elevatedPrivileges">if set to <c>true</c> process will be launched with elevated privileges.</param>
        /// <param name="workingDirectory">Working directory to be launched with process. This represents the directory the process is launched from and any relative paths inside the process will be relative to this path.</param>
        /// <returns>
        /// Process exit code, -1 = wait = false
        /// </returns>
        private int StartProcessAndGetExitCode(string exeFilename, string args, bool bWait, bool elevatedPrivileges, string workingDirectory)
        {
            // Use ProcessStartInfo class
            ProcessStartInfo startInfo = new ProcessStartInfo();

            // The arguments string is passed through unchanged, so any quoting of paths with
            // spaces must be done by the caller.
            startInfo.Arguments = args;
            startInfo.FileName = exeFilename;
            startInfo.WindowStyle = ProcessWindowStyle.Normal;
            // If no working directory is given, the process starts in the default directory.
            if (!String.IsNullOrEmpty(workingDirectory))
            {
                startInfo.WorkingDirectory = workingDirectory;
            }
            if (elevatedPrivileges)
            {
                // The "runas" verb only takes effect through the shell, which is why
                // UseShellExecute is set here. On the other branch it keeps its default.
                startInfo.Verb = "runas";
                startInfo.UseShellExecute = true;
            }
            else
            {
                startInfo.Verb = "open";
            }

            Process exeProcess = new Process();
            exeProcess.StartInfo = startInfo;
            // No using block is applied to the Process object, and it is not disposed in this
            // method.
            exeProcess.Start();
            
            // When waiting, the call blocks until the child exits. Otherwise -1 is returned, which
            // the caller cannot tell apart from a real exit code of -1.
            if (bWait)
            {
                exeProcess.WaitForExit();
                return exeProcess.ExitCode;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Downloads the license file and product properties from the server if requested.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL to contact.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerID">The unique ID of the computer.</param>
        /// <param name="errorMessage">The error message generated, empty string if none.</param>
        private void DownloadMissingLicenseData(string webServiceUrl, string activationKey, string computerID, out string errorMessage)
        {
            // Messages from both downloads are appended to each other without a separator. An
            // empty result means neither download was attempted or both succeeded.
            errorMessage = string.Empty;
            // Each download is gated by its own property, so either one can run without the other.
            if (DownloadLicenseFile)
            {
                string outText;
                // A failed licence download does not stop the product-properties download.
                if (!DownloadLicenseFileFromServer(webServiceUrl, activationKey, computerID, out outText))
                {
                    errorMessage += outText;
                    LogEvent(1, 710, Resources.QlmExceptionSource, string.Format(StringTable.GetResourceString(130259), outText));
                }
            }

            if (DownloadProductProperties)
            {
                string outText;
                if (!DownloadProductPropertiesFromServer(webServiceUrl, activationKey, out outText))
                {
                    errorMessage += outText;
                    LogEvent(1, 715, Resources.QlmExceptionSource, string.Format(StringTable.GetResourceString(130207), outText));
                }
            }
        }

        /// <summary>
        /// Forces the license key to be reactivated with the server
        /// This method can be used to force update the license file.
        /// </summary>
        /// <param name="webServiceUrl">Matches unique classname defined on your server.</param>
        /// <param name="activationKey">The activation key that was assigned to this product.</param>
        /// <param name="computerID">The unique id of the computer.</param>
        /// <param name="response">The response from the server (in string format)</param>
        /// <remarks>This method will call DisplayMessage event</remarks>
        public void ReactivateLicense(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            response = string.Empty;

            //display license nag message (if available)
            DisplayNagDialog();

            //check the webservice, if not set, use default
            ValidateOnWebService(webServiceUrl);

            try
            {
                // The key is encoded with the communication encryption key before it is sent. The
                // plain activationKey is still used for logging and for the later download.
                string key = wsUtils.EncodeRequestData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                // The activation key is written to the log unencoded, along with the computer ID.
                LogEvent(4, 795, Resources.QlmEventSource, $"Reactivate License:  key = {activationKey}, computerId = {computerID}, method = {QlmLicense.ApplicationName}");

                // A .NET Core server is called through this class's own request methods with a
                // resolved URL. Otherwise a SOAP client is created for each call.
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.ReactivateLicenseEx2(
                        GetWebServiceUrl(webServiceUrl),
                        key,
                        computerID,
                        QlmLicense.ApplicationName,
                        ProductID,
                        MajorVersion,
                        MinorVersion,
                        ApplicationVersion,
                        Version);
                }
                else
                {
                    // The client is created with GUID and the SOAP extension setting. The
                    // soapExtension value is passed as the first argument of every operation.
                    QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        // The async WCF call is waited on synchronously, so this method blocks the
                        // calling thread until the server answers.
                        response = service.ReactivateLicenseEx2Async(QlmWebServiceUtils.soapExtension, key, computerID,
                            QlmLicense.ApplicationName, ProductID, MajorVersion, MinorVersion, ApplicationVersion, Version).GetAwaiter().GetResult().response;
                    }
                    catch (AggregateException e)
                    {
                        // The older server operation is tried only when the aggregate's HResult
                        // equals this exact value. Any other AggregateException is caught here and
                        // not rethrown, so the method carries on with response still empty.
                        if (e.HResult == -2146233088)
                        {
                            // The older operation takes no application name or Version, so the
                            // server receives less information on this path.
                            response = service.ReactivateLicenseExAsync(QlmWebServiceUtils.soapExtension, key, computerID,
                                    ProductID, MajorVersion, MinorVersion, ApplicationVersion).GetAwaiter().GetResult().response;
                        }
                    }
                }

                // licenseInfo and establishedComputerID are filled in by ParseResults but used
                // here only for the log line below.
                ILicenseInfo licenseInfo = new LicenseInfo();
                
                string establishedComputerID = string.Empty;

                // License data is downloaded only when the server response parses as a success.
                // Errors from that download go into a local variable, and response is left
                // unchanged.
                if (ParseResults(response, ref licenseInfo, ref establishedComputerID))
                {
                    string errorMessage;
                    // The plain activation key is passed here, not the encoded one, because
                    // DownloadMissingLicenseData does its own request.
                    DownloadMissingLicenseData(webServiceUrl, activationKey, computerID, out errorMessage);
                }

                LogEvent(4, 796, Resources.QlmEventSource, $"Reactivate License:  key = {activationKey}, computerId = {computerID}, establishedComputerID = {establishedComputerID}");
            }
            catch (WebException webex)
            {
                // A WebException is turned into an error response, so callers read failures from
                // response rather than from an exception.
                response = ConstructErrorResponse(Resources.LocalizedString28, webex, webServiceUrl);
            }
        }
        
        /// <summary>
        /// Forces the license key to be reactivated with the server.
        /// This method can be used to force update the license file.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerID">The unique ID of the computer.</param>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="response">The response from the server (in string format) Error if not.</param>
        public void ReactivateLicenseEx(string webServiceUrl, string activationKey, string computerID, string computerName, out string response)
        {
            response = string.Empty;

            //display license nag message (if available)
            DisplayNagDialog();

            //check the webservice, if not set, use default
            ValidateOnWebService(webServiceUrl);

            try
            {
                string key = wsUtils.EncodeRequestData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                // Unlike ReactivateLicense, the .NET Core path here sends the computer name and
                // not the application name or Version. A null ApplicationVersion is sent as an
                // empty string.
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.ReactivateLicenseEx(
                        GetWebServiceUrl(webServiceUrl),
                        key,
                        computerID,
                        computerName,
                        ProductID,
                        MajorVersion,
                        MinorVersion,
                        ApplicationVersion ?? string.Empty);
                }
                else
                {
                    // A new SOAP client is created on each call, the same as in the other methods.
                    QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    try
                    {
                        response = service.ReactivateLicenseEx2Async(QlmWebServiceUtils.soapExtension, key, computerID,
                            QlmLicense.ApplicationName, ProductID, MajorVersion, MinorVersion, ApplicationVersion, Version).GetAwaiter().GetResult().response;
                    }
                    catch (AggregateException e)
                    {
                        // Same rule as in ReactivateLicense: the older operation is tried only for
                        // this HResult, and any other AggregateException leaves response empty.
                        if (e.HResult == -2146233088)
                        {
                            response = service.ReactivateLicenseExAsync(QlmWebServiceUtils.soapExtension, key, computerID,
                                    ProductID, MajorVersion, MinorVersion, ApplicationVersion).GetAwaiter().GetResult().response;
                        }
                    }
                }

                ILicenseInfo licenseInfo = new LicenseInfo();
                string establishedComputerID = string.Empty;
                if (ParseResults(response, ref licenseInfo, ref establishedComputerID))
                {
                    string errorMessage;
                    DownloadMissingLicenseData(webServiceUrl, activationKey, computerID, out errorMessage);
                }
            }
            catch (WebException webex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, webex, webServiceUrl);
            }
        }

        /// <summary>
        /// Reads the last activated license file.
        /// This could be from an earlier copy of the license file read
        /// from the server, or if an existing license file exists. This merely
        /// reads the last activated license.
        /// </summary>
        /// <returns>Contents of last activated license, empty string if none found.</returns>
        public string ReadActivatedLicenseFile()
        {
            string licenseXml = string.Empty;
            // When LicenseFilePath is empty, the licence is kept in a cookie instead of a file,
            // and the same choice is made when deleting.
            if (!string.IsNullOrEmpty(LicenseFilePath))
            {
                // The false argument passes the path on without asking for it to be created before
                // reading.
                string licenseFile = ResolveAndCreatePath(LicenseFilePath, false);
                try
                {
                    if (!string.IsNullOrEmpty(licenseFile))
                    {
                        // The file is read as UTF-8. Read errors are only logged, so the caller
                        // gets an empty string just as when no licence exists.
                        licenseXml = File.ReadAllText(licenseFile, Encoding.UTF8);
                    }
                }
                catch (Exception e)
                {
                    LogEvent(1, 735, Resources.QlmExceptionSource, string.Format(Resources.QlmException_FailedReadLicenseFile, licenseFile, e.Message));
                }
            }
            else
            {
                // The cookie is read with the read-only access password. If the read fails,
                // licenseXml is whatever ReadCookie sets.
                ReadCookie(Resources.QlmLicenseCookie, Resources.ReadOnlyLicenseFileAccessPassword, 0, out licenseXml);
            }

            return licenseXml;
        }

        /// <summary>
        /// Verifies the activated license file.
        /// This method will read the last activated license file stored locally. 
        /// It will validate the signature and check if the 
        /// license is corrupt or has expired. If the action fails in any way, the server will be contacted
        /// again and a new license will be fetched, saved and re-validated.
        /// </summary>
        /// <param name="activationKey">The activation key (if the server needs to be contacted).</param>
        /// <param name="computerKey">The computer key (if the server needs to be contacted).</param>
        /// <param name="computerID">The unique id of the computer (if the server needs to be contacted).</param>
        /// <param name="errorMessage">The error message generated, empty string if none. (may be results of the last server contact)</param>
        /// <returns>ILicenseInfo object containing information about the current license, NULL if an error or license has expired.</returns>
        public ILicenseInfo VerifyActivatedLicenseFile(string activationKey, string computerKey, string computerID, out string errorMessage)
        {
            errorMessage = string.Empty;
            ILicenseInfo license = null;

            // The local copy is tried first, so no server call is made while a valid signed
            // licence is stored.
            string licenseXml = ReadActivatedLicenseFile();
            if (!string.IsNullOrEmpty(licenseXml))
            {
                license = ReadLicenseXml(licenseXml, computerID, out errorMessage);
                // ReadLicenseXml never returns null. A signature or parse failure is reported
                // through Status, so it is tested here rather than tested for null.
                if (license.Status == ReturnStatus.Error)
                {
                    license = null;
                }
                else
                {
                    //catch cases where server has changed status of license to corrupt or expired.
                    if (license.LicenseStatus == ELicenseStatus.Corrupt ||
                        license.LicenseStatus == ELicenseStatus.Expired ||
                        license.LicenseStatus == ELicenseStatus.Suspended ||
                        license.LicenseStatus == ELicenseStatus.NewPurchase ||
                        license.LicenseStatus == ELicenseStatus.AwaitingChargeback ||
                        license.LicenseStatus == ELicenseStatus.ReturnedFetchNewLicense)
                    {
                        license = null;
                    }
                }
            }

            // If the local copy is missing, fails its signature check, or has one of the statuses
            // above, one fetch from the server is attempted. The file is then read back and
            // checked against the caller's keys.
            if (license == null)
            {
                //license file corrupt or not found
                //contact server and download a new copy of the license file....
                //if the server fails to respond, we've got no alternative but to bail.
                DownloadMissingLicenseData(string.Empty, activationKey, computerID, out errorMessage);

                // The licence is read back from storage, not from the download result, so it
                // passes through the same signature check.
                licenseXml = ReadActivatedLicenseFile();
                license = ReadLicenseXml(licenseXml, computerID, out errorMessage);

                // Dashes are stripped from both sides before comparing, so "ABCD-1234" and
                // "ABCD1234" count as the same key. The comparison is case-sensitive.
                string _activationKey = license.ActivationKey.Replace("-", "");
                string _computerKey = license.ComputerKey.Replace("-", "");

                string key1 = activationKey.Replace("-", "");
                string key2 = computerKey.Replace("-", "");

                // A freshly downloaded licence is only accepted if it belongs to the caller's
                // activation key. Otherwise null is returned, with both keys in the message.
                if (_activationKey != key1)
                {
                    errorMessage = string.Format(Resources.LocalizedString63, key1, _activationKey);
                    return null;
                }

                // The computer key must also match, so a licence bound to another computer is
                // refused.
                if (_computerKey != key2)
                {
                    errorMessage = string.Format(Resources.LocalizedString64, key2, _computerKey);
                    return null;
                }
            }

            return license;
        }
        
        /// <summary>
        /// Reads the license file.
        /// This method will load a license file from disk, validate it's signature
        /// and check if the license is corrupt or has expired.
        /// </summary>
        /// <param name="licenseFile">Name of the license file to load.</param>
        /// <param name="computerID">The unique id of the computer.</param>
        /// <param name="errorMessage">The error message generated, empty string if none.</param>
        /// <returns>ILicenseInfo object containing information about the license</returns>
        public ILicenseInfo ReadLicenseFile(string licenseFile, string computerID, out string errorMessage)
        {
            errorMessage = string.Empty;
            ILicenseInfo license = new LicenseInfo();
            license.Status = ReturnStatus.NotSet;
            try
            {
                // The reader detects a byte-order mark and falls back to UTF-8, so files with a
                // BOM in another Unicode encoding still load.
                using (StreamReader sr = new StreamReader(licenseFile, System.Text.Encoding.UTF8, true))
                {
                    string licenseXml = sr.ReadToEnd();
                    // A file that opens but has a bad signature is reported through the returned
                    // Status by ReadLicenseXml. The catch below handles only I/O and other
                    // exceptions.
                    license = ReadLicenseXml(licenseXml, computerID, out errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                license.Status = ReturnStatus.Error;
                license.ErrorMessage = errorMessage;
            }

            return license;
        }

        /// <summary>
        /// Validates the license xml.
        /// </summary>
        /// <param name="licenseXml">The license XML.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="errorMessage">The error message generated, empty string if none.</param>
        /// <returns></returns>
        public ILicenseInfo ReadLicenseXml(string licenseXml, string computerID, out string errorMessage)
        {
            errorMessage = string.Empty;
            ILicenseInfo license = new LicenseInfo();
            // NotSet stays the status unless LoadLicenseXml sets one or an error occurs.
            license.Status = ReturnStatus.NotSet;
            try
            {
                // The signature is checked against RsaPublicKey before anything is loaded, so an
                // altered licence is never parsed into the object.
                if (ValidateSignature(licenseXml, RsaPublicKey, out errorMessage))
                {
                    license.LoadLicenseXml(licenseXml, computerID);
                }
                else
                {
                    license.Status = ReturnStatus.Error;
                    license.ErrorMessage = errorMessage;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                license.Status = ReturnStatus.Error;
                license.ErrorMessage = errorMessage;
            }

            return license;
        }

        private bool DeleteActivatedLicenseFile(out string errorMessage)
        {
            errorMessage = string.Empty;
            bool deletedOk = false;

            // When the licence is stored as a cookie, deletion is always reported as successful.
            if (string.IsNullOrEmpty(LicenseFilePath))
            {
                DeleteCookie(Resources.QlmLicenseCookie);
                deletedOk = true;
            }
            else
            {
                string licensePath = ResolveAndCreatePath(LicenseFilePath, false);
                try
                {
                    // File.Delete does not throw when the file is absent, so an already-missing
                    // licence file counts as deleted.
                    File.Delete(licensePath);
                    deletedOk = true;
                }
                catch (Exception e)
                {
                    // The error is both returned and logged under event 740.
                    errorMessage = string.Format(Resources.QlmException_FailedRemoveLicenseFile, licensePath, e.Message);
                    LogEvent(1, 740, Resources.QlmExceptionSource, errorMessage);
                }
            }

            return deletedOk;
        }

        /// <summary>
        /// Activate a license key with the specified computerID and computerName.
        /// </summary>
        /// <param name="webServiceUrl">Web service URL to be used. If .Net Core enabled server this URL is automatically converted to end with api/soap.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="qlmVersion">The QLM version.</param>
        /// <param name="userData1">The user data1.</param>
        /// <param name="response">The response generated in XML Format.<program_info /> for information about what is contained in this XML Structure.</param>
        public void ActivateLicense(string webServiceUrl, string activationKey, string computerID, string computerName, string qlmVersion,
                        string userData1, out string response)
        {
            // An empty affiliate ID is passed on, and everything ends in
            // ActivateLicenseForUserCore.
            ActivateLicenseEx(webServiceUrl, activationKey, computerID, computerName, qlmVersion, userData1, string.Empty, out response);
        }

        /// <summary>
        /// Activate a license key with the specified computerID and computerName.
        /// </summary>
        /// <param name="webServiceUrl">Web service URL to be used.</param> 
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="qlmVersion">The QLM version.</param>
        /// <param name="userData1">The user data.</param>
        /// <param name="affiliateID">The affiliate ID.</param>
        /// <param name="response">The response.</param>
        public void ActivateLicenseEx(string webServiceUrl, string activationKey, string computerID, string computerName, string qlmVersion,
                        string userData1, string affiliateID, out string response)
        {
            // An empty email is passed, so the activation is not tied to a user.
            ActivateLicenseForUser(webServiceUrl, activationKey, string.Empty, computerID, computerName, qlmVersion, userData1, affiliateID, out response);
        }

        /// <summary>
        /// Activates a license key with the specified user email address and computer information.
        /// </summary>
        /// <param name="webServiceUrl">Web service URL to be used. If .Net Core enabled server this URL is automatically converted to end with api/soap.</param>
        /// <param name="activationKey">The license key or activation key.</param>
        /// <param name="email">The users email address.</param>
        /// <param name="computerID">The computer ID value - build with a combination of BIOS version and CPU id.</param>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="qlmVersion">The QlmLicense assembly version.</param>
        /// <param name="userData1">Any user metadata.</param>
        /// <param name="affiliateID">The affiliate ID through which the product was downloaded from.</param>
        /// <param name="response">The response generated in XML Format. See <documentation /> for information about what is contained in this XML Structure.</param>
        public void ActivateLicenseForUser(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion,
            string userData1, string affiliateID, out string response)
        {
            // The computer type is detected locally rather than supplied by the caller.
            EComputerType computerType = GetComputerType();
            ActivateLicenseForUserEx2(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID,
                computerType, false, out response);
        }

        /// <summary>
        /// Activates a license key with the specified user email address and computer information.
        /// </summary>
        /// <param name="webServiceUrl">Web service URL to be used. If .Net Core enabled server this URL is automatically converted to end with api/soap.</param>
        /// <param name="activationKey">The license key or activation key.</param>
        /// <param name="email">The users email address.</param>
        /// <param name="computerID">The computer ID value - build with a combination of BIOS version and CPU id.</param>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="qlmVersion">The QlmLicense assembly version.</param>
        /// <param name="userData1">Any user metadata</param>
        /// <param name="affiliateID">The affiliate ID through which the product was downloaded from.</param>
        /// <param name="computerType">Type of the computer this license is being activated on.</param>
        /// <param name="response">The response generated in XML Format. See <documentation /> for information about what is contained in this XML Structure.</param>
        public void ActivateLicenseForUserEx(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion,
            string userData1, string affiliateID, EComputerType computerType, out string response)
        {
            response = string.Empty;
            ActivateLicenseForUserEx2(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID,
                computerType, false, out response);
        }

        /// <summary>
        /// Activates a license key with the specified user email address and computer information.
        /// </summary>
        /// <param name="webServiceUrl">Web service URL to be used. If .Net Core enabled server this URL is automatically converted to end with api/soap.</param>
        /// <param name="activationKey">The license key or activation key.</param>
        /// <param name="email">The users email address.</param>
        /// <param name="computerID">The computer ID value - build with a combination of BIOS version and CPU id.</param>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="qlmVersion">The QlmLicense assembly version.</param>
        /// <param name="userData1">Any user metadata.</param>
        /// <param name="affiliateID">The affiliate ID through which the product was downloaded from.</param>
        /// <param name="computerType">Type of the computer this license is being activated on.</param>
        /// <param name="privacyConsent">Do not use. Legacy GDPR promotion consent parameter.</param>
        /// <param name="response">The response generated in XML Format. See <documentation /> for information about what is contained in this XML Structure.</param>
        public void ActivateLicenseForUserEx2(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion,
            string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, out string response)
        {
            response = string.Empty;
            // Wrappers at this level default incrementActivationCount to true.
            ActivateLicenseForUserEx3(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID,
                computerType, privacyConsent, true, out response);
        }

        /// <summary>
        /// Activates a license key with the specified user email address and computer information.
        /// </summary>
        /// <param name="webServiceUrl">Web service URL to be used. If .Net Core enabled server this URL is automatically converted to end with api/soap.</param>
        /// <param name="activationKey">The license key or activation key.</param>
        /// <param name="email">The users email address.</param>
        /// <param name="computerID">The computer ID value - build with a combination of BIOS version and CPU id.</param>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="qlmVersion">The QlmLicense assembly version.</param>
        /// <param name="userData1">Any user metadata.</param>
        /// <param name="affiliateID">The affiliate ID through which the product was downloaded from.</param>
        /// <param name="computerType">Type of the computer this license is being activated on.</param>
        /// <param name="privacyConsent">Do not use. Legacy GDPR promotion consent.</param>
        /// <param name="incrementActivationCount">Optionally increment the activation count of this key for billing record keeping.</param>
        /// <param name="response">The response generated in XML Format. See <documentation /> for information about what is contained in this XML Structure.</param>
        public void ActivateLicenseForUserEx3(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion,
            string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, bool incrementActivationCount, out string response)
        {
            response = string.Empty;
            // An empty enforceProductProperties is passed, so the server's product properties are
            // left as they are.
            ActivateLicenseForUserCore(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType,
                privacyConsent, incrementActivationCount, string.Empty, out response);
        }

        /// <summary>
        /// Activates a license key with the specified user email address and computer information.
        /// </summary>
        /// <param name="webServiceUrl">Web service URL to be used. If .Net Core enabled server this URL is automatically converted to end with api/soap.</param>
        /// <param name="activationKey">The license key or activation key.</param>
        /// <param name="email">The users email address.</param>
        /// <param name="computerID">The computer ID value - build with a combination of BIOS version and CPU id.</param>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="qlmVersion">The QlmLicense assembly version.</param>
        /// <param name="userData1">Any user metadata.</param>
        /// <param name="affiliateID">The affiliate ID through which the product was downloaded from.</param>
        /// <param name="computerType">Type of the computer this license is being activated on.</param>
        /// <param name="privacyConsent">Do not use. Legacy GDPR promotion consent.</param>
        /// <param name="incrementActivationCount">Optionally increment the activation count of this key for billing record keeping.</param>
        /// <param name="enforceProductProperties">Optionally update the product properties, e.g. enable critical update and version info during activation.</param>
        /// <param name="response">The response generated in XML Format. See <documentation /> for information about what is contained in this XML Structure.</param>
        public void ActivateLicenseForUserEx4(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion,
    string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, bool incrementActivationCount, string enforceProductProperties, out string response)
        {
            ActivateLicenseForUserCore(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType,
                privacyConsent, incrementActivationCount, enforceProductProperties, out response);
        }

        private void ActivateLicenseForUserCore(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion,
            string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, bool incrementActivationCount, string enforceProductProperties, out string response)
        {
            response = string.Empty;

            // An empty or null key is rejected before any nag dialog or server contact, so no
            // request is made.
            if (string.IsNullOrEmpty(activationKey))
            {
                response = ConstructErrorResponse(Resources.LocalizedString66, null, webServiceUrl);
                return;
            }

            //display license nag message (if available)
            DisplayNagDialog();

            //check the webservice, if not set, use default
            ValidateOnWebService(webServiceUrl);

            try
            {
                // Only the activation key is encoded. Email, computer and user data are sent as
                // given.
                string key = wsUtils.EncodeRequestData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // The .NET Core path sends an empty string when ApplicationVersion is null,
                    // while the SOAP path passes it as it is.
                    response = this.ActivateKeyForUserEx5(
                        GetWebServiceUrl(webServiceUrl),
                        key,
                        email, computerID,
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
                    QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    try
                    {
                        response = service.ActivateKeyForUserEx5Async(QlmWebServiceUtils.soapExtension, key, email, computerID, computerName, ProductID, MajorVersion,
                            MinorVersion, qlmVersion, userData1, affiliateID, (int)computerType, privacyConsent, ApplicationVersion, incrementActivationCount, enforceProductProperties).GetAwaiter().GetResult().response;
                    }
                    catch (AggregateException e)
                    {
                        // The SOAP path steps down through the server operations in order: Ex5,
                        // then Ex4 (no enforceProductProperties), then the basic
                        // ActivateKeyForUser (no computer type, consent, application version or
                        // increment flag). Each step is taken only when the previous failure
                        // carries this HResult.
                        if (e.HResult == -2146233088)
                        {
                            try
                            {
                                response = service.ActivateKeyForUserEx4Async(QlmWebServiceUtils.soapExtension, key, email, computerID, computerName, ProductID, MajorVersion,
                                        MinorVersion, qlmVersion, userData1, affiliateID, (int)computerType, privacyConsent, ApplicationVersion, incrementActivationCount).GetAwaiter().GetResult().response;
                            }
                            catch (AggregateException e2)
                            {
                                // This is the last step. If it fails, or the HResult differs, the
                                // exception is caught without rethrow and response stays empty.
                                if (e2.HResult == -2146233088)
                                {
                                    response = service.ActivateKeyForUserAsync(QlmWebServiceUtils.soapExtension, key, email, computerID, computerName, ProductID, MajorVersion,
                                        MinorVersion, qlmVersion, userData1, affiliateID).GetAwaiter().GetResult().response;
                                }
                            }
                        }
                    }
                }
                
                ILicenseInfo licenseInfo = new LicenseInfo();
                string establishedComputerID = string.Empty;
                // Licence and product-property downloads happen only after a response that parses
                // as a success. A failed activation leaves the stored licence untouched.
                if (ParseResults(response, ref licenseInfo, ref establishedComputerID))
                {
                    string errorMessage;
                    DownloadMissingLicenseData(webServiceUrl, activationKey, computerID, out errorMessage);
                }
            }
            catch (WebException webex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, webex, webServiceUrl);
            }
        }

        /// <summary>
        /// Activates a license key with the specified login details and computer information. Field name may be LicenseKey, OrderNumber, CustomerID or CustomerUserName
        /// </summary>
        /// <param name="webServiceUrl">Web service URL to be used. If .Net Core enabled server this URL is automatically converted to end with api/soap.</param>
        /// <param name="fieldName">LicenseKey, OrderNumber, CustomerID or CustomerUserName</param>
        /// <param name="fieldValue">The value matching the specified field name.</param>
        /// <param name="email">The users email address.</param>
        /// <param name="computerID">The computer ID value - build with a combination of BIOS version and CPU id.</param>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="qlmVersion">The QlmLicense assembly version.</param>
        /// <param name="userData1">Any user metadata.</param>
        /// <param name="affiliateID">The affiliate ID through which the product was downloaded from.</param>
        /// <param name="computerType">Type of the computer this license is being activated on.</param>
        /// <param name="response">The response generated in XML Format. See <documentation /> for information about what is contained in this XML Structure.</param>
        public void ActivateLicenseByField(string webServiceUrl, string fieldName, string fieldValue, string email, string computerID, string computerName, string qlmVersion,
            string userData1, string affiliateID, EComputerType computerType, out string response)
        {
            response = string.Empty;

            //display license nag message (if available)
            DisplayNagDialog();

            //check the webservice, if not set, use default
            ValidateOnWebService(webServiceUrl);

            try
            {
                // In this method the field name is the value that gets encoded, while fieldValue
                // is sent as given.
                string key = wsUtils.EncodeRequestData(fieldName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.ActivateKeyByField(
                        GetWebServiceUrl(webServiceUrl),
                        key,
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
                        (int)computerType);
                }
                else
                {
                    QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    // This SOAP call has no fallback to older operations, and no licence data is
                    // downloaded after it.
                    response = service.ActivateKeyByFieldAsync(QlmWebServiceUtils.soapExtension, key, fieldValue, email, computerID, computerName, ProductID, MajorVersion,
                            MinorVersion, qlmVersion, userData1, affiliateID, (int)computerType).GetAwaiter().GetResult().response;
                }
            }
            catch (WebException webex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, webex, webServiceUrl);
            }
        }


        /// <summary>
        /// Request an authorization code for license activation section. Uses two-factor authentication to verify user & activate license.
        /// </summary>
        /// <param name="webServiceUrl">Web service URL to be used. If .Net Core enabled server this URL is automatically converted to end with api/soap.</param>
        /// <param name="email">Customer email address.</param>
        /// <param name="mobile">Customer mobile phone number to which to send the authorization code.</param>
        /// <param name="computerID">The computer ID value - build with a combination of BIOS version and CPU id.</param>
        /// <param name="response">The response.</param>
        public void RequestAuthorizationCodeForActivation(string webServiceUrl, string email, string mobile,
            string computerID, out string response)
        {
            response = string.Empty;

            //display license nag message (if available)
            DisplayNagDialog();

            //check the webservice, if not set, use default
            ValidateOnWebService(webServiceUrl);

            try
            {
                // The email is the encoded value. The SOAP path uses ActivateKeyByEmail, which
                // takes no mobile number, so mobile only reaches a .NET Core server.
                string key = wsUtils.EncodeRequestData(email, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.RequestAuthorizationCodeForActivation(
                        GetWebServiceUrl(webServiceUrl),
                        key,
                        mobile,
                        computerID,
                        ProductID,
                        MajorVersion,
                        MinorVersion);
                }
                else
                {
                    QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = service.ActivateKeyByEmailAsync(QlmWebServiceUtils.soapExtension, key, computerID,
                            ProductID, MajorVersion, MinorVersion).GetAwaiter().GetResult().response;
                }
            }
            catch (WebException webex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, webex, webServiceUrl);
            }
        }

        /// <summary>
        /// New method to subscribe product and request an authorization code for license activation section. 
        /// 
        /// Uses two-factor authentication to verify user & activate license.
        /// 
        /// </summary>
        /// <param name="webServiceUrl">Web service URL to be used. If .Net Core enabled server this URL is automatically converted to end with api/soap.</param>
        /// <param name="email">Customer email address.</param>
        /// <param name="mobile">Customer mobile phone number to which to send the authorization code.</param>
        /// <param name="computerID">The computer ID value - build with a combination of BIOS version and CPU id.</param>
        /// <param name="authProvider">The auth provider.</param>
        /// <param name="accessToken">Access token of the specified auth provider.</param>
        /// <param name="response">The response.</param>
        public void RequestAuthorizationCodeForActivationEx(string webServiceUrl, string email, string mobile,
            string computerID, EAuthProvider authProvider, string accessToken, out string response)
        {
            response = string.Empty;

            //display license nag message (if available)
            DisplayNagDialog();

            //check the webservice, if not set, use default
            ValidateOnWebService(webServiceUrl);

            try
            {
                // The email is the encoded value, as in RequestAuthorizationCodeForActivation.
                string key = wsUtils.EncodeRequestData(email, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.RequestAuthorizationCodeForActivationEx(
                        GetWebServiceUrl(webServiceUrl),
                        key,
                        mobile,
                        computerID,
                        ProductID,
                        MajorVersion,
                        MinorVersion,
                        (int)authProvider,
                        accessToken);
                }
                else
                {
                    QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = service.RequestAuthorizationCodeForActivationExAsync(QlmWebServiceUtils.soapExtension, key, mobile, computerID, ProductID, MajorVersion,
                        MinorVersion, (int)authProvider, accessToken).GetAwaiter().GetResult().response;
                }
            }
            catch (WebException webex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, webex, webServiceUrl);
            }
        }

        /// <summary>
        /// Activates a new license for the computer with ID, computerID.
        /// This method assumes the user has a valid authorization code received via SMS.
        /// </summary>
        /// <param name="webServiceUrl">Web service URL to be used. If .Net Core enabled server this URL is automatically converted to end with api/soap.</param>
        /// <param name="authorizationCode">The authorization code received via SMS.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="qlmVersion">The QLM version.</param>
        /// <param name="userData1">The user data1.</param>
        /// <param name="affiliateID">The affiliate ID.</param>
        /// <param name="response">The response generated in XML Format. See <documentation /> for information about what is contained in this XML Structure.</param>
        public void ActivateLicenseByAuthorizationCode(string webServiceUrl, string authorizationCode, string computerID,
            string computerName, string qlmVersion, string userData1, string affiliateID, out string response)
        {
            response = string.Empty;
            // An empty email is passed.
            ActivateLicenseByAuthorizationCodeEx(webServiceUrl, authorizationCode, computerID, computerName, qlmVersion, userData1, affiliateID, string.Empty,
                out response);
        }

        /// <summary>
        /// Activates a new license for the computer with ID, computerID.
        /// This method assumes the user has a valid authorization code received via SMS.
        /// </summary>
        /// <param name="webServiceUrl">Web service URL to be used. If .Net Core enabled server this URL is automatically converted to end with api/soap.</param>
        /// <param name="authorizationCode">The authorization code received via SMS.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="qlmVersion">The QLM version.</param>
        /// <param name="userData1">The user data1.</param>
        /// <param name="affiliateID">The affiliate ID.</param>
        /// <param name="email">The email.</param>
        /// <param name="response">The response generated in XML Format. See <documentation /> for information about what is contained in this XML Structure.</param>
        public void ActivateLicenseByAuthorizationCodeEx(string webServiceUrl, string authorizationCode, string computerID,
            string computerName, string qlmVersion, string userData1, string affiliateID, string email, out string response)
        {
            response = string.Empty;
            // The activation count is incremented by default.
            ActivateLicenseByAuthorizationCodeEx2(webServiceUrl, authorizationCode, computerID, computerName, qlmVersion, userData1, affiliateID, email, true, out response);
        }

        /// <summary>
        /// Activates a new license for the computer with ID, computerID.
        /// This method assumes the user has a valid authorization code received via SMS.
        /// </summary>
        /// <param name="webServiceUrl">Web service URL to be used. If .Net Core enabled server this URL is automatically converted to end with api/soap.</param>
        /// <param name="authorizationCode">The authorization code received via SMS.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="qlmVersion">The QLM version.</param>
        /// <param name="userData1">The user data1.</param>
        /// <param name="affiliateID">The affiliate ID.</param>
        /// <param name="email">The email.</param>
        /// <param name="incrementActivationCount">Optionally increment the activation count of this key for billing record keeping.</param>
        /// <param name="response">The response generated in XML Format. See <documentation /> for information about what is contained in this XML Structure.</param>
        public void ActivateLicenseByAuthorizationCodeEx2(string webServiceUrl, string authorizationCode, string computerID,
            string computerName, string qlmVersion, string userData1, string affiliateID, string email, bool incrementActivationCount, out string response)
        {
            response = string.Empty;

            //display license nag message (if available)
            DisplayNagDialog();

            //check the webservice, if not set, use default
            ValidateOnWebService(webServiceUrl);

            try
            {
                EComputerType computerType = GetComputerType();
                // The authorization code is encoded. The computer ID and name are sent as given.
                string key = wsUtils.EncodeRequestData(authorizationCode, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.ActivateKeyByAuthorizationCodeEx2(
                        GetWebServiceUrl(webServiceUrl),
                        key,
                        computerID,
                        computerName,
                        ProductID,
                        MajorVersion,
                        MinorVersion,
                        qlmVersion,
                        userData1,
                        affiliateID,
                        0,
                        email,
                        ApplicationVersion ?? string.Empty,
                        incrementActivationCount);
                }
                else
                {
                    QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = service.ActivateKeyByAuthorizationCodeEx2Async(QlmWebServiceUtils.soapExtension, key, computerID,
                        computerName, ProductID, MajorVersion, MinorVersion, this.Version, userData1, affiliateID,
                        (int)computerType, email, ApplicationVersion,
                        incrementActivationCount).GetAwaiter().GetResult().response;
                }
            }
            catch (WebException webex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, webex, webServiceUrl);
            }
        }


        /// <summary>
        /// Alternative to email based logins - allow user to provide their basic username and password.
        /// This is a useful alternative when the login account is created independent of the Activation Key, 
        /// such as through a webstore, and no email based activation has occured.
        /// </summary>
        /// <param name="webServiceUrl">Web service URL to be used. If .Net Core enabled server this URL is automatically converted to end with api/soap.</param>
        /// <param name="username">Customer username.</param>
        /// <param name="password">Customer password.</param>
        /// <param name="computerID">The computer ID value - build with a combination of BIOS version and CPU id.</param>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="qlmVersion">Version of the QLM plugin</param>
        /// <param name="userData1">Custom information to be stored with the server.</param>
        /// <param name="affiliateID">The affiliate ID through which the product was downloaded from.</param>
        /// <param name="incrementActivationCount">Optionally increment the activation count of this key for billing record keeping.</param>
        /// <param name="response">The response generated in XML Format. See <documentation /> for information about what is contained in this XML Structure.</param>
        public void ActivateLicenseByBasicAuthentication(string webServiceUrl, string username, string password,
            string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, bool incrementActivationCount, out string response)
        {
            response = string.Empty;

            //display license nag message (if available)
            DisplayNagDialog();

            //check the webservice, if not set, use default
            ValidateOnWebService(webServiceUrl);

            try
            {
                EComputerType computerType = GetComputerType();
                // Only the password is encoded. The username goes to the server as given.
                string key = wsUtils.EncodeRequestData(password, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.ActivateKeyByBasicAuthentication(
                        GetWebServiceUrl(webServiceUrl),
                        username,
                        key,
                        computerID,
                        computerName,
                        ProductID,
                        MajorVersion,
                        MinorVersion,
                        qlmVersion,
                        userData1, affiliateID,
                        0,
                        ApplicationVersion ?? string.Empty,
                        incrementActivationCount);
                }
                else
                {
                    QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = service.ActivateKeyByBasicAuthenticationAsync(QlmWebServiceUtils.soapExtension, username, key, computerID,
                                                computerName, ProductID, MajorVersion, MinorVersion, this.Version, userData1, affiliateID,
                                                (int)computerType, ApplicationVersion,
                                                incrementActivationCount).GetAwaiter().GetResult().response;
                }
            }
            catch (WebException webex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, webex, webServiceUrl);
            }

        }

        /// <summary>
        /// Authenticate a customer with their username and password, without providing an Activation Key.
        /// </summary>
        /// <param name="webServiceUrl">Web service URL to be used. If .Net Core enabled server this URL is automatically converted to end with api/soap.</param>
        /// <param name="username">Customer username.</param>
        /// <param name="password">Customer password.</param>
        /// <param name="response">The response generated in XML Format. See <documentation /> for information about what is contained in this XML Structure.</param>
        public void AuthenticateUser(string webServiceUrl, string username, string password, out string response)
        {
            response = string.Empty;

            //display license nag message (if available)
            DisplayNagDialog();

            //check the webservice, if not set, use default
            VerifyOnWebService(webServiceUrl);
            
            try
            {
                // Only the password is encoded before sending.
                string key = wsUtils.EncodeRequestData(password, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.AuthenticateUser(
                        GetWebServiceUrl(webServiceUrl),
                        username,
                        key);
                }
                else
                {
                    QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = service.AuthenticateUserAsync(QlmWebServiceUtils.soapExtension, username, key).GetAwaiter().GetResult().response;
                }
            }
            catch (WebException webex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, webex, webServiceUrl);
            }
        }

        /// <summary>
        /// Releases the license assigned to the computer with the specified ID.
        /// </summary>
        /// <param name="webServiceUrl">Web service URL to be used. If .Net Core enabled server this URL is automatically converted to end with api/soap.</param>
        /// <param name="activationKey">The key associated with the license it is currently attached to.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="response">The response generated in XML Format. See <documentation /> for information about what is contained in this XML Structure.</param>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            response = string.Empty;
            // An empty computer key is passed on.
            ReleaseLicense(webServiceUrl, activationKey, computerID, string.Empty, out response);
        }

        /// <summary>
        /// Releases the license assigned to the computer with the specified ID.
        /// </summary>
        /// <param name="webServiceUrl">Web service URL to be used. If .Net Core enabled server this URL is automatically converted to end with api/soap.</param>
        /// <param name="activationKey">The key associated with the license it is currently attached to.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="response">The response generated in XML Format. See <documentation /> for information about what is contained in this XML Structure.</param>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, out string response)
        {
            response = string.Empty;
            // true and false are passed as the two flags of the fuller overload.
            ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, true, false, out response);
        }

        /// <summary>
        /// Releases the license assigned to the computer with the specified ID.
        /// </summary>
        /// <param name="webServiceUrl">Web service URL to be used. If .Net Core enabled server this URL is automatically converted to end with api/soap.</param>
        /// <param name="activationKey">The key associated with the license it is currently attached to.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="computerKey">The computer key.</param>
		/// <param name="logRelease">if set to <c>true</c> request a log entry for the missing license be made.</param>
        /// <param name="response">The response generated in XML Format. See <documentation /> for information about what is contained in this XML Structure.</param>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool logRelease,
							out string response)
        {
            response = string.Empty;
            // The call passes the same fixed flags as the overload above.
            ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, true, false, out response);
        }

        #endregion

    }
}
