/*
 * Reactivates a license against a web service, and reads, signature-checks and verifies the
 * license file stored on this computer. Reactivation decrypts the activation key and sends it
 * either to a cloud web API or to a SOAP service. When the reply parses as license XML, it calls
 * UpdateLicenseFile to rewrite the local file. VerifyActivatedLicenseFile reads that file through
 * ReadActivatedLicenseFile and ReadLicenseXml; when the stored license is unusable or in one of
 * several statuses, it refreshes the file the same way and then checks that both keys match.
 * ReadLicenseXml is the shared parser and loads license data only after IsValidSignature passes. A
 * separate helper starts external processes, optionally elevated.
 */
using System;
using System.Data.OleDb;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Security.Cryptography;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Diagnostics;
using System.Reflection;
using System.Linq;
using QlmLicenseLib.QlmWebService;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Starts a process and optionally waits for it to exit.
        /// </summary>
        /// <returns>The exit code of the process, or -1 if the process was not awaited.</returns>
        private int RunProcessAndWait(string fileName, string arguments, bool waitForExit, bool runAsAdministrator, string workingDirectory)
        {
            // Environment variables in both the file name and the arguments are expanded first, so
            // a value such as %SystemRoot% is replaced by its path before the process starts.
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = Environment.ExpandEnvironmentVariables(fileName);
            startInfo.Arguments = Environment.ExpandEnvironmentVariables(arguments);
            startInfo.WindowStyle = ProcessWindowStyle.Normal;
            if (!string.IsNullOrEmpty(workingDirectory))
            {
                startInfo.WorkingDirectory = workingDirectory;
            }

            // Elevation is requested through a shell verb, which only takes effect with
            // UseShellExecute set to true; the other branch leaves UseShellExecute at its default.
            if (runAsAdministrator)
            {
                startInfo.Verb = StringTable.Lookup(135258);
                startInfo.UseShellExecute = true;
            }
            else
            {
                startInfo.Verb = StringTable.Lookup(135204);
            }

            Process process = new Process();
            process.StartInfo = startInfo;
            process.Start();

            int exitCode;
            // When not waiting, the caller gets -1, so
            // -1 cannot be told apart from a real exit code of -1.
            if (waitForExit)
            {
                // ExitCode is only available once the process has exited, so it is read after
                // WaitForExit and before Dispose releases the process.
                process.WaitForExit();
                exitCode = process.ExitCode;
            }
            else
            {
                exitCode = -1;
            }

            process.Dispose();
            return exitCode;
        }

        /// <summary>
        /// Runs whichever of the activation key and computer key checks are enabled. Each failure
        /// appends its message to errorMessage and is logged, so if both fail the output holds both
        /// messages one after the other. An empty result means no enabled check failed.
        /// </summary>
        private void ValidateActivationInputs(string activationKey, string computerKey, string computerID, out string errorMessage)
        {
            errorMessage = string.Empty;

            string activationKeyMessage;
            if (IsActivationKeyCheckEnabled())
            {
                if (!CheckActivationKey(activationKey, computerKey, computerID, out activationKeyMessage))
                {
                    errorMessage = errorMessage + activationKeyMessage;
                    QlmLogger.Log(1, 710, StringTable.Lookup(135966), string.Format(StringTable.Lookup(136160), activationKeyMessage));
                }
            }

            string computerKeyMessage;
            if (IsComputerKeyCheckEnabled())
            {
                if (!CheckComputerKey(activationKey, computerKey, out computerKeyMessage))
                {
                    errorMessage = errorMessage + computerKeyMessage;
                    QlmLogger.Log(1, 715, StringTable.Lookup(135966), string.Format(StringTable.Lookup(136127), computerKeyMessage));
                }
            }
        }

        #region QlmWebService.QlmService

        /// <summary>
        /// Sends the decrypted activation key with the computer ID and this machine's name to the
        /// license server. If the reply is license XML, it refreshes the local license file. On a
        /// WebException, response holds the text built by HandleWebException instead.
        /// </summary>
        public void ReactivateLicense(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            response = String.Empty;
            EnsureInitialized();
            PrepareWebServiceUrl(webServiceUrl);
            string errorMessage = string.Empty;
            QlmLicenseLib.QlmWebService.QlmService service ;
            try
            {
                // The activation key arrives encrypted and is decrypted with the Rijndael pass
                // phrase before it is sent; the encrypted form is what the logs and
                // UpdateLicenseFile receive.
                string key = wsUtils.Decrypt(activationKey, wsUtils.GetRijndaelPassPhrase(), encryptionEncoding);
                QlmLogger.Log(4, 795, StringTable.Lookup(134974), $"{StringTable.Lookup(134912)}{activationKey}{StringTable.Lookup(131994)}{computerID}{StringTable.Lookup(131602)}{Environment.MachineName}");
                // Cloud URLs go through the web API using the URL from GetWebServiceUrl; any other
                // URL goes through the SOAP client.
                if (IsQlmCloudService(webServiceUrl))
                {
                    response = ReactivateLicenseWithCloudWebApi(GetWebServiceUrl(webServiceUrl), key, computerID, Environment.MachineName, ProductID, MajorVersion, MinorVersion, UserData, PrivacyConsentText);
                }
                else
                {
                    service = CreateService(webServiceUrl, GetServiceBinding(), enableSoapExtension);
                    try
                    {
                        // The asynchronous SOAP call is blocked on with Result, so its failures
                        // arrive wrapped in an AggregateException.
                        response = service.ActivateLicense3Async(QlmWebServiceUtils.soapExtension, key, computerID, Environment.MachineName, ProductID, MajorVersion, MinorVersion, UserData, PrivacyConsentText).Result.response;
                    }
                    catch (System.AggregateException ex)
                    {
                        // Only this HRESULT selects the fallback to ReactivateLicense2, which
                        // takes no machine name and no privacy consent text; any other
                        // AggregateException leaves response empty.
                        if (Marshal.GetHRForException(ex) == -2146233088)
                        {
                            //object does not implement a method named ActivateLicense3
                            response = service.ReactivateLicense2Async(QlmWebServiceUtils.soapExtension, key, computerID, ProductID, MajorVersion, MinorVersion, UserData).Result.response;
                        }
                    }
                }

                ILicenseInfo license = new LicenseInfo();  //response is either a valid xml file or an error. 
                string returnedKey = string.Empty;
                // IsValidXml also returns the key found in the reply, which the completion log
                // below records whether or not the reply was valid.
                if (IsValidXml(response, out license, out returnedKey))
                {
                    // Only a reply that parses as license XML leads to rewriting the stored
                    // license, and that rewrite is passed the original encrypted activation key.
                    UpdateLicenseFile(webServiceUrl, activationKey, computerID, out errorMessage);
                }

                QlmLogger.Log(4, 796, StringTable.Lookup(134974), $"{StringTable.Lookup(134912)}{activationKey}{StringTable.Lookup(131994)}{computerID}{StringTable.Lookup(131822)}{returnedKey}");
            }
            catch (System.Net.WebException ex)
            {
                response = HandleWebException(MethodInfo.GetCurrentMethod(), ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Follows the same flow as ReactivateLicense, but takes the computer name from the caller.
        /// The cloud call receives that name with UserData, replaced by an empty string when null,
        /// and sends no privacy consent text. This variant writes no log entries.
        /// </summary>
        public void ReactivateLicenseEx(string webServiceUrl, string activationKey, string computerID,  string computerName, out string response)
        {
            response = string.Empty;
            EnsureInitialized();
            PrepareWebServiceUrl(webServiceUrl);
            string errorMessage = string.Empty;
            QlmLicenseLib.QlmWebService.QlmService service;
            try
            {
                string key = wsUtils.Decrypt(activationKey, wsUtils.GetRijndaelPassPhrase(), encryptionEncoding);
                if (IsQlmCloudService(webServiceUrl))
                {
                    response = ReactivateLicense2WithCloudWebApi(GetWebServiceUrl(webServiceUrl), key, computerID, computerName, ProductID, MajorVersion, MinorVersion, UserData ?? string.Empty);
                }
                else
                {
                    service = CreateService(webServiceUrl, GetServiceBinding(), enableSoapExtension);
                    try
                    {
                        response = service.ActivateLicense3Async(QlmWebServiceUtils.soapExtension, key, computerID, Environment.MachineName, ProductID, MajorVersion, MinorVersion, UserData, PrivacyConsentText).Result.response;
                    }
                    catch (System.AggregateException ex)
                    {
                        // As in ReactivateLicense, this HRESULT is the only case that falls back
                        // to ReactivateLicense2.
                        int hr = Marshal.GetHRForException(ex);
                        if (hr == -2146233088)
                        {
                            //object does not implement a method named ActivateLicense3
                            response = service.ReactivateLicense2Async(QlmWebServiceUtils.soapExtension, key, computerID, ProductID, MajorVersion, MinorVersion, UserData).Result.response;
                        }
                    }
                }

                ILicenseInfo license = new LicenseInfo();  //response is either a valid xml file or an error. 
                string returnedKey = string.Empty;
                if (IsValidXml(response, out license, out returnedKey))
                {
                    UpdateLicenseFile(webServiceUrl, activationKey, computerID, out errorMessage);
                }
            }
            catch (System.Net.WebException ex)
            {
                response = HandleWebException(MethodInfo.GetCurrentMethod(), ex, webServiceUrl);
            }
        }

        #endregion
        #region IQlmLicense
        /// <summary>
        /// Reads the activated license file. If no file is found, 
        /// the function returns an empty string, otherwise the license information is returned.
        /// The function does not perform a license verification. 
        /// </summary>
        /// <returns></returns>
        public string ReadActivatedLicenseFile()
        {
            // Returns the raw XML with no signature or status check. An empty result means the
            // file is missing or could not be read, and a read error is logged rather than thrown.
            string licenseXml = string.Empty;
            if (!string.IsNullOrEmpty(LicenseFileName))
            {
                string file = GetLicenseFilePath(LicenseFileName, false);
                try
                {
                    if (File.Exists(file))
                    {
                        licenseXml = System.IO.File.ReadAllText(file, Encoding.UTF8);
                    }
                }
                catch (Exception ex)
                {
                    QlmLogger.Log(1, 735, StringTable.Lookup(194964), string.Format(StringTable.Lookup(196487), file, ex.Message));
                }
            }
            else
            {
                // With no LicenseFileName set, the result is an error response built by
                // CreateErrorResponse rather than an empty string, so a non-empty return is not
                // necessarily license XML.
                CreateErrorResponse(StringTable.Lookup(133015), StringTable.Lookup(195000), 0, out licenseXml);
            }

            return licenseXml;
        }

        #region ReadLicenseFile
        /// <summary>
        /// Verifies the activated license file against the activation key and the computer key.
        /// </summary>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public ILicenseInfo VerifyActivatedLicenseFile(string activationKey, string computerKey, string computerID, out string errorMessage)
        {
            // A stored license is returned unchanged only when it parses without error status and
            // its status is none of the six listed below. Otherwise the file is refreshed, and the
            // refreshed license must match both keys.
            errorMessage = string.Empty;
            ILicenseInfo licenseXml = null;
            string licenseText = ReadActivatedLicenseFile();

            if (!string.IsNullOrEmpty(licenseText))
            {
                licenseXml = ReadLicenseXml(licenseText, computerID, out errorMessage);
                // Error status here covers a failed signature, a parse exception, or the error
                // response that ReadActivatedLicenseFile returns when no file name is set.
                if (licenseXml.Status == ReturnStatus.Error)
                {
                    licenseXml = null;
                }
                else
                {
                    // A stored license in any of these statuses is discarded; setting it to null
                    // forces the refresh below.
                    if (licenseXml.LicenseStatus == LicenseStatusType.CANCELLED || licenseXml.LicenseStatus == LicenseStatusType.ACTIVATED || licenseXml.LicenseStatus == LicenseStatusType.VIRTUAL_KEY || licenseXml.LicenseStatus == LicenseStatusType.EXPIRED || licenseXml.LicenseStatus == LicenseStatusType.SUSPENDED || licenseXml.LicenseStatus == LicenseStatusType.DEACTIVATED)
                    {
                        licenseXml = null;
                    }
                }
            }

            if (licenseXml == null)
            {
                // UpdateLicenseFile is given an empty URL here. The file is then read and parsed
                // again, and the Status of this second parse is not checked before the keys are
                // compared.
                UpdateLicenseFile(string.Empty, activationKey, computerID, out errorMessage);
                string realLicenseText = this.ReadActivatedLicenseFile();
                licenseXml = this.ReadLicenseXml(realLicenseText, computerID, out errorMessage);

                // The separator is removed from both sides, so a key written with separators
                // matches the same key written without them; the comparison is otherwise exact and
                // case-sensitive.
                string separator = StringTable.Lookup(193190);
                string licenseActivationKey = licenseXml.ActivationKey.Replace(separator, "");
                string licenseComputerKey = licenseXml.ComputerKey.Replace(separator, "");
                string expectedActivationKey = activationKey.Replace(separator, "");
                string expectedComputerKey = computerKey.Replace(separator, "");

                // The activation key is compared first, and the computer key only when the
                // activation keys agree. Either mismatch returns null with a message giving the
                // expected key, then the key found.
                if (licenseActivationKey != expectedActivationKey)
                {
                    errorMessage = string.Format(Properties.Resources.ActivationKeyMismatch, expectedActivationKey, licenseActivationKey);
                    return null;
                }

                if (licenseComputerKey != expectedComputerKey)
                {
                    errorMessage = string.Format(Properties.Resources.ComputerKeyMismatch, expectedComputerKey, licenseComputerKey);
                    return null;
                }
            }

            return licenseXml;
        }

        /// <summary>
        /// Reads the file.
        /// </summary>
        /// <param name="licenseFile">The license file.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public ILicenseInfo ReadLicenseFile(string licenseFile, string computerID, out string errorMessage)
        {
            // Any exception, including a missing file, is caught rather than thrown. It yields a
            // license with Error status, and the exception message goes into both errorMessage and
            // ErrorMessage.
            ILicenseInfo license = new LicenseInfo();
            errorMessage = string.Empty;
            license.Status = ReturnStatus.NotSet;
            try
            {
                // The reader uses a byte order mark if one is present and otherwise reads the text
                // as UTF-8.
                using (StreamReader streamReader = new StreamReader(licenseFile, Encoding.UTF8, true))
                {
                    string rr = streamReader.ReadToEnd();
                    license = ReadLicenseXml(rr, computerID, out errorMessage);
                }
            }
            catch (Exception ex)
            {
                license.Status = ReturnStatus.Error;
                errorMessage = ex.Message;
                license.ErrorMessage = errorMessage;
            }
            return license;
        }

        #endregion

        #region ReadLicenseXml
        /// <summary>
        /// Loads license data only after IsValidSignature accepts the XML against
        /// ExternalPublicKeyToken. A failed signature or any exception gives a license with Error
        /// status and the message. Otherwise the result is whatever Load produced for this computer
        /// ID.
        /// </summary>
        public ILicenseInfo ReadLicenseXml(string licenseXml, string computerID, out string errorMessage)
        {
            ILicenseInfo license = new LicenseInfo();
            errorMessage = string.Empty;
            license.Status = ReturnStatus.NotSet;
            try
            {
                if (IsValidSignature(licenseXml, ExternalPublicKeyToken, out errorMessage))
                {
                    license.Load(licenseXml, computerID);
                }
                else
                {
                    license.Status = ReturnStatus.Error;
                    license.ErrorMessage = errorMessage;
                }
            }
            catch (Exception ex)
            {
                license.Status = ReturnStatus.Error;
                errorMessage = ex.Message;
                license.ErrorMessage = errorMessage;
            }
            return license;
        }
        #endregion

        #endregion
    }
}
