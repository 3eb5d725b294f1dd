/*
 * Handles re-activating a license, reading and checking stored activated licenses, and passing
 * plain activation calls on to an internal routine. Both reactivation methods encrypt the
 * activation key with the local computer ID and send it either through the REST helper or through
 * the SOAP proxy. They then validate the reply and, if it is valid, fetch the latest license from
 * the server. A stored license comes from a file under the local path, or from a stored value when
 * no file name is set. Every XML parse goes through ReadLicenseXml, which checks the signature
 * before filling a license info object.
 */
using System;
using System.Net;
using System.Text;
using System.IO;
using System.Reflection;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        #region IQlmLicense Members
        /// <summary>
        /// Re-Activate a license.
        /// </summary>
        /// <param name="webServiceUrl">Web Server URL</param>
        /// <param name="activationKey">Old Activation Key</param>
        /// <param name="computerID">Old Computer ID</param>
        /// <param name="response">Response</param>
        public void ReactivateLicense(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            // The out parameter starts empty, so a failure that leaves it unset still returns an
            // empty string rather than null.
            response = string.Empty;
            // The service session is reset before any request, so this call does not reuse state
            // left by an earlier request.
            ResetServiceSession();
            WriteLog(webServiceUrl);
            try
            {
                // The key is encrypted with this machine's computer ID from wsUtils, not with the
                // old computerID argument, which is sent to the server unencrypted.
                string encryptedActivationKey = wsUtils.EncryptStringWithComputerID(activationKey, wsUtils.GetComputerID(), encryptionEncoding);
                ErrorReporter.Log(4, 795, ResourceStringLookup.GetString(53213), $"{ResourceStringLookup.GetString(53222)}{activationKey}{ResourceStringLookup.GetString(53132)}{computerID}{ResourceStringLookup.GetString(53151)}{Environment.MachineName}");
                // UseRestService decides the transport. The REST path sends the same fields as the
                // SOAP path, but it goes through LicenseUtil with the resolved URL.
                if (UseRestService(webServiceUrl))
                {
                    response = LicenseUtil.ReactivateLicense(this, ResolveServiceUrl(webServiceUrl), encryptedActivationKey, computerID, Environment.MachineName, GetLocalVersion(), GetLocalOS(), GetLocalCompiledCode(), GetLocalUserDefinedCompiledCode(), GetUserData1());
                }
                else
                {
                    QlmService service = GetQlmServiceProxy(webServiceUrl, GetWebReference(), enableSoapExtension);
                    try
                    {
                        // Result blocks until the asynchronous SOAP call finishes, and any
                        // exception it throws reaches the caller wrapped in an AggregateException.
                        response = service.ReactivateLicenseRequest(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID, Environment.MachineName, GetLocalVersion(), GetLocalOS(), GetLocalCompiledCode(), GetLocalUserDefinedCompiledCode(), GetUserData1()).Result.response;
                    }
                    catch (AggregateException ex)
                    {
                        // Only an AggregateException with this HResult triggers the retry. For any
                        // other one, response stays empty, and the validation below runs on that
                        // empty string.
                        if (ex.HResult == -2146233088)
                        {
                            // The TLS request sends fewer fields than the first request: it omits
                            // the machine name and the user data.
                            var tlsResponse =
                                service.ReactivateLicenseRequestTLS(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID, GetLocalVersion(), GetLocalOS(), GetLocalCompiledCode(), GetLocalUserDefinedCompiledCode()).Result;

                            response = tlsResponse.response;
                        }
                    }
                }

                // A fresh info object is filled by ValidateLicense, which also writes any error
                // text into errorMessage for the log entry that follows.
                ILicenseInfo licenseInfo = LicenseInfoFactory.CreateLicenseInfo();
                string errorMessage = string.Empty;
                bool validLicense = ValidateLicense(response, ref licenseInfo, ref errorMessage);
                if (validLicense)
                {
                    string newActivationKey = string.Empty;
                    // Only a reply that passes validation leads to fetching the latest license.
                    // The new key it returns is not used by this method.
                    GetLatestLicense(webServiceUrl, activationKey, computerID, ref newActivationKey);
                }
                ErrorReporter.Log(4, 796, ResourceStringLookup.GetString(53213), $"{ResourceStringLookup.GetString(53222)}{activationKey}{ResourceStringLookup.GetString(53132)}{computerID}{ResourceStringLookup.GetString(53180)}{errorMessage}");
            }
            catch (WebException e)
            {
                // Only WebException is turned into a failure response here; other exception types
                // propagate to the caller.
                response = FailedWebResponse(MethodBase.GetCurrentMethod(), e, webServiceUrl);
            }
        }

        /// <summary>
        /// Re-Activate a license.
        /// </summary>
        /// <param name="webServiceUrl">Web Server URL</param>
        /// <param name="activationKey">Old Activation Key</param>
        /// <param name="computerID">Old Computer ID</param>
        /// <param name="computerName">Old Computer Name</param>
        /// <param name="response">Response</param>
        public void ReactivateLicenseEx(string webServiceUrl, string activationKey, string computerID, string computerName, out string response)
        {
            // Same flow as ReactivateLicense, except that the REST path sends the caller's
            // computerName, and no log entries are written.
            response = string.Empty;
            ResetServiceSession();
            WriteLog(webServiceUrl);
            try
            {
                var encryptedActivationKey = wsUtils.EncryptStringWithComputerID(activationKey, wsUtils.GetComputerID(), encryptionEncoding);
                if (UseRestService(webServiceUrl))
                {
                    // A null user-defined compiled code is replaced with an empty string before
                    // the REST call. Unlike the SOAP path, this call does not send user data.
                    response = LicenseUtil.ReactivateLicenseEx(this, ResolveServiceUrl(webServiceUrl), encryptedActivationKey,
                        computerID
                        , computerName
                        , GetLocalVersion()
                        , GetLocalOS()
                        , GetLocalCompiledCode()
                        , GetLocalUserDefinedCompiledCode() ?? string.Empty);
                }
                else
                {
                    var service = GetQlmServiceProxy(webServiceUrl, GetWebReference(), enableSoapExtension);
                    try
                    {
                        // The SOAP request sends Environment.MachineName rather than the
                        // computerName argument.
                        response = service.ReactivateLicenseRequest(QlmWebServiceUtils.soapExtension
                                , encryptedActivationKey, computerID, Environment.MachineName, GetLocalVersion()
                                , GetLocalOS(), GetLocalCompiledCode()
                                , GetLocalUserDefinedCompiledCode()
                                , GetUserData1()).Result.response;
                    }
                    catch (AggregateException ex)
                    {
                        // The TLS retry uses the same HResult test as ReactivateLicense. Any other
                        // AggregateException leaves response empty.
                        if (ex.HResult == -2146233088)
                        {
                            var tlsResponse = service
                                .ReactivateLicenseRequestTLS(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID, GetLocalVersion(), GetLocalOS(), GetLocalCompiledCode(), GetLocalUserDefinedCompiledCode()).Result;

                            response = tlsResponse.response;
                        }
                    }

                }
                ILicenseInfo licenseInfo = LicenseInfoFactory.CreateLicenseInfo();
                string errorMessage = string.Empty;
                // Validation runs even when the TLS retry was skipped, so an empty response
                // reaches ValidateLicense.
                bool validLicense = ValidateLicense(response, ref licenseInfo, ref errorMessage);
                if (validLicense)
                {
                    string newActivationKey = string.Empty;
                    // The latest license is fetched only after a valid reply, and its new key is
                    // discarded.
                    GetLatestLicense(webServiceUrl, activationKey, computerID, ref newActivationKey);
                }
            }
            catch (WebException e)
            {
                response = FailedWebResponse(MethodBase.GetCurrentMethod(), e, webServiceUrl);
            }
        }

        /// <summary>
        /// Reads an already activated license file.
        /// </summary>
        public string ReadActivatedLicenseFile()
        {
            var licenseKey = string.Empty;
            // With no file name configured, the license is read from a stored value through
            // GetAllText instead of from disk.
            if (string.IsNullOrEmpty(ActivatedLicenseFileName))
            {
                GetAllText(ResourceStringLookup.GetString(52602), ResourceStringLookup.GetString(52524), 0, ref licenseKey);
                return licenseKey;
            }
            // The false argument is passed unchanged to GetLocalPath; this method relies only on
            // the path it returns.
            var computerFilePath = GetLocalPath(ActivatedLicenseFileName, false);
            try
            {
                // A missing file is not an error: the method returns an empty string.
                if (File.Exists(computerFilePath))
                {
                    licenseKey = File.ReadAllText(computerFilePath, Encoding.UTF8);
                }
            }
            catch (Exception ex)
            {
                // Read failures are logged with the path and exception details, and an empty
                // string is returned instead of throwing.
                ErrorReporter.Log(1, 735, ResourceStringLookup.GetString(52512), string.Format(ResourceStringLookup.GetString(52534), computerFilePath, ExceptionDescriber.HandleException(ex)));
            }
            return licenseKey;
        }

        /// <summary>
        /// Verifies the license file on disk.
        /// </summary>
        /// <param name="activationKey">Corresponding Activation Key</param>
        /// <param name="computerKey">Corresponding Computer Key</param>
        /// <param name="computerID">Computer ID</param>
        /// <param name="errorMessage">Error Message if any.</param>
        /// <returns>Returns ILicenseInfo object if successful. Otherwise null</returns>
        public ILicenseInfo VerifyActivatedLicenseFile(string activationKey, string computerKey, string computerID, out string errorMessage)
        {
            ILicenseInfo licenseInfo = null;
            errorMessage = string.Empty;
            // An empty string means no stored license was found. In that case the first check is
            // skipped and licenseInfo stays null, which forces the refresh below.
            string licenseXml = ReadActivatedLicenseFile();
            if (!string.IsNullOrEmpty(licenseXml))
            {
                licenseInfo = ReadLicenseXml(licenseXml, computerID, out errorMessage);
                // A signature or parse failure reported by ReadLicenseXml discards the stored
                // license.
                if (licenseInfo.Status == ReturnStatus.Error)
                {
                    licenseInfo = null;
                }
                else if (licenseInfo.LicenseStatus == 16 || licenseInfo.LicenseStatus == 0 || licenseInfo.LicenseStatus == 8 ||
                         licenseInfo.LicenseStatus == 64 || licenseInfo.LicenseStatus == 256 || licenseInfo.LicenseStatus == 2048)
                {
                    licenseInfo = null;
                }
            }
            // The refresh path is reached when nothing was stored, when the stored license failed
            // to parse, or when its status was one of the listed values. A license that passed the
            // first check is returned without comparing keys.
            if (licenseInfo == null)
            {
                // An empty URL is passed to GetLatestLicense, and errorMessage is passed in its
                // key slot. Whatever it receives there is overwritten by the ReadLicenseXml call
                // two lines later.
                GetLatestLicense(string.Empty, activationKey, computerID, ref errorMessage);
                // The stored license is read again, so the parse sees whatever GetLatestLicense
                // stored.
                licenseXml = ReadActivatedLicenseFile();
                licenseInfo = ReadLicenseXml(licenseXml, computerID, out errorMessage);
                // All four keys have the same looked-up substring removed before comparison, so
                // the license's keys and the caller's keys are matched on equal terms.
                var trimmedActivationKeyInLicenseInfo = licenseInfo.ActivationKey.Replace(ResourceStringLookup.GetString(51942), "");
                var trimmedComputerKeyInLicenseInfo = licenseInfo.ComputerKey.Replace(ResourceStringLookup.GetString(51942), "");
                var trimmedActivationKeyInComputerFile = activationKey.Replace(ResourceStringLookup.GetString(51942), "");
                var trimmedComputerKeyInComputerFile = computerKey.Replace(ResourceStringLookup.GetString(51942), "");
                // The activation key is checked first. On a mismatch, the message shows the
                // caller's key and then the license's key, and null is returned.
                if (trimmedActivationKeyInLicenseInfo != trimmedActivationKeyInComputerFile)
                {
                    errorMessage = string.Format(ActivationKeyMismatchMessage, trimmedActivationKeyInComputerFile, trimmedActivationKeyInLicenseInfo);
                    return null;
                }
                // The computer key is checked only when the activation keys match. A mismatch is
                // reported with the same argument order as the activation key check.
                if (trimmedComputerKeyInLicenseInfo != trimmedComputerKeyInComputerFile)
                {
                    errorMessage = string.Format(ComputerKeyMismatchMessage, trimmedComputerKeyInComputerFile, trimmedComputerKeyInLicenseInfo);
                    return null;
                }
            }

            // On the refresh path, a license that matches both keys is returned without rechecking
            // its Status.
            return licenseInfo;
        }

        /// <summary>
        /// Reads a License file.
        /// </summary>
        /// <param name="licenseFile">License file path.</param>
        /// <param name="computerID">Computer ID</param>
        /// <param name="errorMessage">Error Message</param>
        /// <returns>Returns ILicenseInfo object if successful. Otherwise null</returns>
        public ILicenseInfo ReadLicenseFile(string licenseFile, string computerID, out string errorMessage)
        {
            // The object is created up front so the catch block below can still mark it as an
            // error. On a read or parse exception, the caller therefore gets this object with
            // Status Error, not null.
            ILicenseInfo licenseInfo = LicenseInfoFactory.CreateLicenseInfo();
            licenseInfo.Status = ReturnStatus.NotSet;
            errorMessage = string.Empty;
            try
            {
                // Passing true lets StreamReader switch away from UTF-8 if the file begins with a
                // byte order mark for another encoding.
                using (StreamReader streamReader = new StreamReader(licenseFile, Encoding.UTF8, true))
                {
                    string licenseXml = streamReader.ReadToEnd();
                    licenseInfo = ReadLicenseXml(licenseXml, computerID, out errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionDescriber.HandleException(ex);
                licenseInfo.Status = ReturnStatus.Error;
                licenseInfo.SetErrorMessage(errorMessage);
            }
            return licenseInfo;
        }

        /// <summary>
        /// Reads a License XML.
        /// </summary>
        /// <param name="licenseXml">License XML</param>
        /// <param name="computerID">Computer ID</param>
        /// <param name="errorMessage">Error Message</param>
        /// <returns>Returns ILicenseInfo object if successful. Otherwise null</returns>
        public ILicenseInfo ReadLicenseXml(string licenseXml, string computerID, out string errorMessage)
        {
            // Status starts as NotSet. This method sets Error itself only when signature
            // verification fails or an exception is thrown.
            ILicenseInfo licenseInfo = LicenseInfoFactory.CreateLicenseInfo();
            licenseInfo.Status = ReturnStatus.NotSet;
            errorMessage = string.Empty;
            try
            {
                // The license fields are copied into the info object only after the XML signature
                // verifies against the public key; an unsigned or altered license yields Status
                // Error.
                if (VerifyXmlSignature(licenseXml, GetPublicKey(), out errorMessage))
                {
                    LicenseUtil.SetInLicenseInfo(licenseInfo, licenseXml, computerID);
                }
                else
                {
                    licenseInfo.Status = ReturnStatus.Error;
                    licenseInfo.SetErrorMessage(errorMessage);
                }

            }
            catch (Exception ex)
            {
                // Exceptions from verification or field copying are turned into Status Error with
                // a description, so the caller always gets an object back.
                errorMessage = ExceptionDescriber.HandleException(ex);
                licenseInfo.Status = ReturnStatus.Error;
                licenseInfo.SetErrorMessage(errorMessage);
            }

            return licenseInfo;
        }

        /// <summary>
        /// Removes the stored activated license.
        /// </summary>
        /// <param name="errorMessage">Error Message if any.</param>
        /// <returns>True if the stored license was removed.</returns>
        private bool ValidateActivatedLicenseFile(out string errorMessage)
        {
            errorMessage = string.Empty;
            bool removed = false;
            // With no file name configured, the stored value is removed and success is reported
            // without checking whether a value existed.
            if (string.IsNullOrEmpty(ActivatedLicenseFileName))
            {
                RemoveStoredValue(ResourceStringLookup.GetString(52128));
                removed = true;
                return removed;
            }

            string licenseFilePath = GetLocalPath(ActivatedLicenseFileName, false);
            try
            {
                // File.Delete does not throw for a file that does not exist, so removed becomes
                // true in that case as well.
                File.Delete(licenseFilePath);
                removed = true;
            }
            catch (Exception ex)
            {
                // A failed delete is logged with the path and exception details, and false is
                // returned with the formatted message in errorMessage.
                errorMessage = string.Format(ResourceStringLookup.GetString(52010), licenseFilePath, ExceptionDescriber.HandleException(ex));
                ErrorReporter.Log(1, 740, ResourceStringLookup.GetString(52095), errorMessage);
            }

            return removed;
        }

        /// <summary>
        /// Activate License online
        /// </summary>
        /// <param name="webServiceUrl">Web Server URL</param>
        /// <param name="activationKey">Activation Key</param>
        /// <param name="computerID">Computer ID</param>
        /// <param name="computerName">Computer Name</param>
        /// <param name="qlmVersion">Application Version</param>
        /// <param name="userData1">Any special data such as build date or repository version etc.</param>
        /// <param name="response">Response from the server</param>
        public void ActivateLicense(string webServiceUrl, string activationKey, string computerID, string computerName, string qlmVersion,
                string userData1, out string response)
        {
            // Forwards with an empty affiliate ID, so both public activation methods share one
            // path.
            ActivateLicenseEx(webServiceUrl, activationKey, computerID, computerName, qlmVersion, userData1, string.Empty, out response);
        }

        /// <summary>
        /// Activate License online
        /// </summary>
        /// <param name="webServiceUrl">Web Server URL</param>
        /// <param name="activationKey">Activation Key</param>
        /// <param name="computerID">Computer ID</param>
        /// <param name="computerName">Computer Name</param>
        /// <param name="qlmVersion">Application Version</param>
        /// <param name="userData1">Any special data such as build date or repository version etc.</param>
        /// <param name="affiliateID">Affiliate ID</param>
        /// <param name="response">Response from the server</param>
        public void ActivateLicenseEx(string webServiceUrl, string activationKey, string computerID, string computerName, string qlmVersion,
                string userData1, string affiliateID, out string response)
        {
            // Both public methods end in ActivateLicenseInternal, with an empty string passed as
            // the third argument.
            ActivateLicenseInternal(webServiceUrl, activationKey, string.Empty, computerID, computerName, qlmVersion, userData1, affiliateID, out response);
        }
        #endregion
    }
}
