/*
 * Reactivates, reads and verifies activated licenses for the license class. Both reactivation
 * methods encrypt the activation key and choose a transport from the URL: a REST call, or a SOAP
 * service proxy. They then verify the returned license string and call
 * FallbackResubmitInstallationDetails when it verifies. The activated license lives either in a
 * stored setting or in a file whose path comes from ComputerKey. ReadActivatedLicenseFile and
 * TryValidateLicenseFile choose between these locations with the same ComputerKey test.
 * VerifyActivatedLicenseFile reads that stored license and, when it is missing or unusable,
 * resubmits installation details and re-verifies the result against the caller's keys.
 */
using System;
using System.ComponentModel;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.IO;
using System.Net;
using System.Web;
using System.Text;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using QlmLicenseLib.QlmWebService;
using System.ServiceModel;
using System.Diagnostics;
using QualityLicenseManager;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Puts the server's license string in response. A WebException raised in the body is
        /// turned into error text in response instead of propagating. Web service state is reset
        /// and the URL stored before any call, so settings from an earlier call do not carry into
        /// this one.
        /// </summary>
        public void ReactivateLicense(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            response = string.Empty;
            ResetWebServiceState();
            SetWebServiceUrl(webServiceUrl);
            try
            {
                // The key is encrypted once, and the same ciphertext goes to whichever transport
                // is chosen below. The plain key is kept for the log entries and for the
                // resubmission call.
                var encryptedActivationKey = wsUtils.EncryptString(activationKey, wsUtils.GetEncryptionKey(), encryptionEncoding);

                DiagnosticLogger.WriteEntry(EventLogEntryType.Information, 795, "ReactivateLicense",
                                            string.Format("Reactivating license - activation key: {0}, computer ID: {1}, client IP: {2}",
                                                          activationKey, computerID, QlmWebServiceUtils.getClientIP()));

                // The URL alone decides between the REST path and the SOAP path.
                bool useREST = IsWebServiceRESTBased(webServiceUrl);

                if (useREST)
                {

                    response = ReactivateLicenseRest(GetWebServiceUrl(webServiceUrl), encryptedActivationKey,
                                                     computerID, QlmWebServiceUtils.getClientIP(), ProductID, MajorVersion, MinorVersion,
                                                     ComputerName, ProductProperties);
                }
                else
                {
                    // The SOAP proxy is built with the current web proxy and the soap extension
                    // flag held by this instance.
                    QlmService ws = GetQlmService(webServiceUrl, GetWebProxy(), enableSoapExtension);

                    try
                    {
                        var t = QlmWebServiceUtils.ReactivateLicenseTask(ws, QlmWebServiceUtils.soapExtension, encryptedActivationKey,
                                                                   computerID, QlmWebServiceUtils.getClientIP(), ProductID, MajorVersion, MinorVersion,
                                                                   ComputerName, ProductProperties);
                        // Reading Result blocks until the task completes. A fault inside the task
                        // surfaces wrapped in an AggregateException, which is why the catch below
                        // is of that type.
                        response = t.Result.response;
                    }
                    catch (AggregateException ex)
                    {
                        var hResult = ex.HResult;
                        // Only an AggregateException whose HResult equals this exact value
                        // triggers the retry through ReactivateLicenseRestTask. That retry omits
                        // the client IP and ProductProperties. For any other value the exception
                        // is caught here and response stays empty.
                        bool isWeaklyNamed = hResult == -2146233088;
                        if (isWeaklyNamed)
                        {
                            var t = QlmWebServiceUtils.ReactivateLicenseRestTask(ws, QlmWebServiceUtils.soapExtension, encryptedActivationKey,
                                                                      computerID, ProductID, MajorVersion, MinorVersion, ComputerName
                                                                      );
                            response = t.Result.response;
                        }
                    }
                }

                // newActivationKey and verificationResult only receive verification output; this
                // method does not keep the parsed license.
                ILicenseInfo newActivationKey = new LicenseInfo();
                string verificationResult = string.Empty;

                // Installation details are resubmitted only when the returned string verifies. The
                // resubmission text is not used afterwards.
                if (VerifyActivatedLicenseFileString(response, ref newActivationKey, ref verificationResult))
                {
                    string resubmissionResult = null;

                    FallbackResubmitInstallationDetails(webServiceUrl, activationKey, computerID, ref resubmissionResult);
                }

                // verificationResult holds whatever text verification produced, or stays empty if
                // verification set none.
                DiagnosticLogger.WriteEntry(EventLogEntryType.Information, 796, "ReactivateLicense",
                                            string.Format("Reactivation result - activation key: {0}, computer ID: {1}, result: {2}",
                                                          activationKey, computerID, verificationResult));
            }
            catch (WebException ex)
            {
                // Only a WebException thrown anywhere in the try block reaches this handler; other
                // exception types propagate to the caller.
                response = ParseWebServiceConnectionError(ErrorContextProvider.GetContext(), ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Follows the same flow as ReactivateLicense but writes no log entries. The REST path
        /// passes computerName together with the ComputerName property, substituting an empty
        /// string when the property is null. The SOAP path sends the same arguments as
        /// ReactivateLicense.
        /// </summary>
        public void ReactivateLicenseEx(string webServiceUrl, string activationKey, string computerID, string computerName, out string response)
        {
            response = string.Empty;
            ResetWebServiceState();
            SetWebServiceUrl(webServiceUrl);
            try
            {
                string encryptedActivationKey = wsUtils.EncryptString(activationKey, wsUtils.GetEncryptionKey(), encryptionEncoding);

                bool useREST = IsWebServiceRESTBased(webServiceUrl);

                if (useREST)
                {
                    response = ReactivateLicenseExRest(GetWebServiceUrl(webServiceUrl), encryptedActivationKey,
                                                       computerID, computerName, ProductID, MajorVersion, MinorVersion,
                                                       ComputerName ?? string.Empty);
                }
                else
                {
                    QlmService ws = GetQlmService(webServiceUrl, GetWebProxy(), enableSoapExtension);

                    try
                    {
                        var t = QlmWebServiceUtils.ReactivateLicenseTask(ws, QlmWebServiceUtils.soapExtension, encryptedActivationKey,
                                                                  computerID, QlmWebServiceUtils.getClientIP(), ProductID, MajorVersion, MinorVersion,
                                                                  ComputerName, ProductProperties);
                        response = t.Result.response;
                    }
                    catch (AggregateException ex)
                    {
                        var hResult = ex.HResult;
                        // Same HResult test and retry as in ReactivateLicense; any other
                        // AggregateException leaves response empty.
                        bool isWeaklyNamed = hResult == -2146233088;
                        if (isWeaklyNamed)
                        {
                            var t = QlmWebServiceUtils.ReactivateLicenseRestTask(ws, QlmWebServiceUtils.soapExtension, encryptedActivationKey,
                                                                      computerID, ProductID, MajorVersion, MinorVersion, ComputerName
                                                                      );
                            response = t.Result.response;
                        }
                    }
                }

                ILicenseInfo newActivationKey = new LicenseInfo();
                string verificationResult = string.Empty;
                if (VerifyActivatedLicenseFileString(response, ref newActivationKey, ref verificationResult))
                {
                    string resubmissionResult = null;

                    FallbackResubmitInstallationDetails(webServiceUrl, activationKey, computerID, ref resubmissionResult);
                }
            }
            catch (WebException ex)
            {
                response = ParseWebServiceConnectionError(ErrorContextProvider.GetContext(), ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Returns the stored activated license text. With no ComputerKey it reads the
        /// "ActivatedLicense" setting. Otherwise it reads a UTF-8 file whose path is derived from
        /// ComputerKey. A missing file returns an empty string without logging. A read failure is
        /// logged with event 735 and also returns empty.
        /// </summary>
        public string ReadActivatedLicenseFile()
        {
            string activatedLicense = string.Empty;

            if (this.ComputerKey.IsNullOrWhiteSpaceOrEmpty())
            {
                ReadStoredSetting("ActivatedLicense", "License", 0, ref activatedLicense);
            }
            else
            {
                var filePath = this.GetActivatedLicenseFilePath(this.ComputerKey, false);

                try
                {
                    if (File.Exists(filePath))
                    {
                        activatedLicense = File.ReadAllText(filePath, Encoding.UTF8);
                    }
                }
                catch (Exception ex)
                {
                    DiagnosticLogger.WriteEntry(EventLogEntryType.Error, 735, "",
                                                string.Format("Exception occurred: {0} exception: {1}", filePath, ex.ToDetailedString()));
                }
            }


            return activatedLicense;
        }

        /// <summary>
        /// Returns the stored license only when it verifies and its type is not one of those listed
        /// below. Otherwise it resubmits installation details, reads and verifies again, and
        /// returns the new license only if both identity checks pass, or null with errorMessage
        /// set. Example: a stored Floating license becomes null, which routes execution into
        /// resubmission.
        /// </summary>
        public ILicenseInfo VerifyActivatedLicenseFile(string activationKey, string computerKey, string computerID, out string errorMessage)
        {
            errorMessage = string.Empty;

            ILicenseInfo newActivationKey = null;

            var activatedLicense = this.ReadActivatedLicenseFile();

            if (!activatedLicense.IsNullOrWhiteSpaceOrEmpty())
            {
                newActivationKey = VerifyLicenseFileEx(activatedLicense, computerID, ref errorMessage);

                // An Error status and any of the listed license types are both treated as
                // unusable, so either one leads into the resubmission branch.
                if (newActivationKey.GetStatus() == ReturnStatus.Error)
                {
                    newActivationKey = null;
                }
                else if ((newActivationKey.GetLicenseType() == LicenseType.Floating) ||
                         (newActivationKey.GetLicenseType() == LicenseType.None) ||
                         (newActivationKey.GetLicenseType() == LicenseType.Node) ||
                         (newActivationKey.GetLicenseType() == LicenseType.NodeEx) ||
                         (newActivationKey.GetLicenseType() == LicenseType.Concurrent) ||
                         (newActivationKey.GetLicenseType() == LicenseType.MultiUser)
                         )
                {
                    newActivationKey = null;
                }
            }

            bool hasChanged = newActivationKey == null ? true : false;

            if (hasChanged == true)
            {
                // An empty URL is passed here. errorMessage is shared through ref, so text written
                // by the first VerifyLicenseFileEx call can be replaced by this call or by the
                // next one.
                FallbackResubmitInstallationDetails(string.Empty, activationKey, computerID, ref errorMessage);

                activatedLicense = this.ReadActivatedLicenseFile();

                newActivationKey = VerifyLicenseFileEx(activatedLicense, computerID, ref errorMessage);

                // All four values go through Cut with the same "ACTIVATED-" argument, so each pair
                // is compared in the same form. The license's hash part is compared with the value
                // taken from activationKey, and the license's computer key with the caller's
                // computerKey.
                var hashPart = StringObfuscator.Cut(newActivationKey.GetHashPart(), "ACTIVATED-", "");
                string newComputerKey = StringObfuscator.Cut(newActivationKey.GetComputerKey(), "ACTIVATED-", "");
                string tempComputerID = StringObfuscator.Cut(activationKey, "ACTIVATED-", "");
                string tempComputerKey = StringObfuscator.Cut(computerKey, "ACTIVATED-", "");

                // The computer key is checked only after the hash check passes. A mismatch at
                // either step returns null, and the message carries both compared values.
                bool computerIDMatchesHash = hashPart == tempComputerID ? true : false;

                if (!computerIDMatchesHash)
                {
                    newActivationKey = null;

                    errorMessage = string.Format(ExceptionLocalizationStrings.ComputerIDDoesNotMatchMessageInternational(), tempComputerID, hashPart);
                }
                else
                {
                    bool computerKeyMatches = newComputerKey == tempComputerKey ? true : false;

                    if (!computerKeyMatches)
                    {
                        newActivationKey = null;

                        errorMessage = string.Format(ExceptionLocalizationStrings.ComputerKeyDoesNotMatchInternational(), tempComputerKey, newComputerKey);
                    }
                }
            }

            return newActivationKey;
        }

        /// <summary>
        /// The result starts with status NotSet. On success it is replaced by the object from
        /// VerifyLicenseFileEx. If reading or verifying throws, the initial object is returned with
        /// status Error, and the detailed exception text goes into both LastError and errorMessage.
        /// </summary>
        public ILicenseInfo ReadLicenseFile(string licenseFile, string computerID, out string errorMessage)
        {
            ILicenseInfo activationKey = new LicenseInfo();
            errorMessage = string.Empty;
            activationKey.SetStatus(ReturnStatus.NotSet);

            try
            {
                // The using block disposes the reader even when verification throws.
                using (var reader = System.IO.File.OpenText(licenseFile))
                {
                    string fileContents = reader.ReadToEnd();

                    activationKey = VerifyLicenseFileEx(fileContents, computerID, ref errorMessage);
                }
            }
            catch (Exception exp)
            {
                activationKey.SetStatus(ReturnStatus.Error);
                activationKey.SetLastError(exp.ToDetailedString());
                errorMessage = exp.ToDetailedString();
            }

            return activationKey;
        }

        /// <summary>
        /// The XML is parsed only after VerifyLicenseXml succeeds with the key from
        /// GetVerificationKey. A failed verification sets status Error and copies the verification
        /// message into LastError; errorMessage keeps what verification wrote. An exception
        /// replaces errorMessage with the detailed exception text.
        /// </summary>
        public ILicenseInfo ReadLicenseXml(string licenseXml, string computerID, out string errorMessage)
        {
            ILicenseInfo activationKey = new LicenseInfo();
            errorMessage = string.Empty;
            activationKey.SetStatus(ReturnStatus.NotSet);

            try
            {
                bool validActivationKey = this.VerifyLicenseXml(licenseXml, GetVerificationKey(), ref errorMessage);

                if (validActivationKey)
                {
                    activationKey.ParseLicenseXml(licenseXml, computerID);
                }
                else
                {
                    activationKey.SetStatus(ReturnStatus.Error);
                    activationKey.SetLastError(errorMessage);
                }
            }
            catch (Exception exp)
            {
                activationKey.SetStatus(ReturnStatus.Error);
                activationKey.SetLastError(exp.ToDetailedString());

                errorMessage = exp.ToDetailedString();
            }

            return activationKey;
        }
        /// <summary>
        /// Removes the stored activated license from the same location ReadActivatedLicenseFile
        /// reads. Deleting the setting always returns true. A missing file also returns true,
        /// because File.Delete does not throw when the file is absent. A delete failure returns
        /// false, puts the text in errorMessage and logs it with event 740.
        /// </summary>
        private bool TryValidateLicenseFile(out string errorMessage)
        {
            errorMessage = string.Empty;

            bool hasChanged = false;

            if (this.ComputerKey.IsNullOrWhiteSpaceOrEmpty())
            {
                DeleteStoredSetting("ActivatedLicense");

                hasChanged = true;
            }
            else
            {
                string filePath = this.GetActivatedLicenseFilePath(this.ComputerKey, false);

                try
                {
                    File.Delete(filePath);

                    hasChanged = true;
                }
                catch (Exception ex)
                {
                    errorMessage = string.Format("Unable to delete file: {0} exception: {1}", filePath, ex.ToDetailedString());

                    DiagnosticLogger.WriteEntry(EventLogEntryType.Error, 740,
                                                "JustInTimeLicenseResubmission", errorMessage);
                }
            }


            return hasChanged;
        }

        /// <summary>
        /// Forwards to ActivateLicenseEx with an empty affiliate ID.
        /// </summary>
        public void ActivateLicense(string webServiceUrl, string activationKey, string computerID, string computerName,
                                    string qlmVersion, string userData1, out string response)
        {
            ActivateLicenseEx(webServiceUrl, activationKey, computerID, computerName, qlmVersion, userData1, string.Empty, out response);
        }

        public void ActivateLicenseEx(string webServiceUrl, string activationKey, string computerID, string computerName,
                                      string qlmVersion, string userData1, string affiliateID,
                                      out string response)
        {
            // An empty activation type is passed through to ActivateLicenseInternal along with all
            // the caller's arguments.
            var activationType = "";

            ActivateLicenseInternal(webServiceUrl, activationKey, activationType, computerID, computerName,
                                    qlmVersion, userData1, affiliateID, out response);
        }
    }
}
