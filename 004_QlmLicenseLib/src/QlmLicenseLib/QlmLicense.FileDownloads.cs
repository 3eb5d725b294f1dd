/*
 * Fetches license and product-properties files from a license server and saves them to disk, and
 * wraps the admin calls that read and change organizations and upload queries. Each admin call
 * first runs DisplayNagDialog and ValidateWebServiceUrl, then encrypts its main argument with
 * wsUtils.AdminEncryptionKey and encryptionEncoding. It then sends the call either through the
 * .NET Core overload at GetWebServiceUrl or through a SOAP client from SetWebServiceCredentials,
 * blocking on the task. Server replies are decrypted with the same key or checked with
 * ParseResults, and a WebException becomes error text from ConstructErrorResponse. Saved files go
 * through StoreCookie unless LicenseFilePath or ProductPropertiesFilePath is set.
 */
using System;
using System.Net;
using System.Security.Cryptography;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using QlmAspService;
using QlmLicenseLib.QlmWebService;
using QlmLicenseWsLib;
using QlmLicenseLib;
using QlmCommonLib;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Expands environment variables in the path; a bare file name is placed in the folder of
        /// the executing assembly, so "qlm.lic" becomes "&lt;assembly folder&gt;\qlm.lic". With
        /// createFolder set, a missing folder is created, and a failure there is logged as event
        /// 730 rather than thrown. The path is still returned, so the caller's later write fails
        /// and reports the problem.
        /// </summary>
        private string ResolveAppDataDir(string path, bool createFolder)
        {
            string resAppDataDir = Environment.ExpandEnvironmentVariables(path);
            string fullPath = Path.GetDirectoryName(resAppDataDir);
            // Path.GetDirectoryName gives an empty string for a bare file name, which selects the
            // assembly-folder case.
            if (string.IsNullOrEmpty(fullPath))
            { // no directory given so use the application folder
                fullPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                resAppDataDir = Path.Combine(fullPath, resAppDataDir);
            }
            if (createFolder && !Directory.Exists(fullPath))
            {
                try
                {
                    Directory.CreateDirectory(fullPath);
                }
                catch (Exception e)
                {
                    string msg = string.Format("Error trying to build user specific app data directory '{0}' Exception:{1}", fullPath, e.Message);
                    LogEvent(QlmCommonLib.LogLevel.Error, 730, QlmLicenseLib.Resources.LogEventSource, msg);
                }
            }
            return resAppDataDir;
        }

        #region Member Functions
        /// <summary>
        /// Returns true only when GetLicenseFile succeeds and the text is stored. If the download
        /// itself fails, errorMessage stays empty and the method returns false; output is not
        /// examined before it is stored.
        /// </summary>
        public bool DownloadLicenseFileFromServer(string webServiceUrl, string ak, string computerID, out string errorMessage)
        {
            bool ok = false;
            errorMessage = string.Empty;
            string output;
            if (GetLicenseFile(webServiceUrl, ak, "", computerID, out output))
            {
                // store cookie
                try
                {
                    if (string.IsNullOrEmpty(LicenseFilePath))
                    {
                        bool overwriteExisting;
                        bool outFileName;
                        // With no LicenseFilePath configured, the text is handed to StoreCookie
                        // under the fixed name "qlmLicense.lic"; its two extra out flags are not
                        // used here.
                        ok = StoreCookie(output, "qlmLicense.lic", 0, out overwriteExisting, out outFileName, out errorMessage);
                    }
                    else
                    {
                        // Passing true creates the target folder first, so WriteAllText does not
                        // fail on a missing directory.
                        string licenseFilePath = ResolveAppDataDir(LicenseFilePath, true);
                        try
                        {
                            File.WriteAllText(licenseFilePath, output, new UTF8Encoding(false)); // new UTF8Encoding(false) to prevent BOM prefix
                            ok = true;
                        }
                        catch (Exception ex)
                        {
                            // A write failure leaves ok false and puts the path and exception text
                            // into errorMessage instead of throwing.
                            errorMessage = string.Format(QlmLicenseLib.Resources.Res_ErrorWritingLicenseFile, licenseFilePath, ex.Message);
                        }
                    }
                }
                catch { }; // need to continue the flow even if Storage Encryption fails (ASP.Net always goes to local machine keys)
            } 
            return ok;
        }

        /// <summary>
        /// Unlike the license download, the reply must also pass ParseResults before anything is
        /// written. The parse message and the filled LicenseInfo are discarded, so a reply that
        /// fails parsing returns false with an empty errorMessage.
        /// </summary>
        public bool DownloadProductPropertiesFromServer(string webServiceUrl, string ak, out string errorMessage)
        {
            string output;
            ILicenseInfo licInfo = new LicenseInfo();
            bool ok = false;
            string message = string.Empty;
            errorMessage = string.Empty;
            if (GetProductProperties(webServiceUrl, ak, out output) &&
                ParseResults(output, ref licInfo, out message))
            {
                bool overwriteExisting, outFilePath;
                // store cookie
                errorMessage = string.Empty;
                try
                {
                    if (string.IsNullOrEmpty(ProductPropertiesFilePath))
                    {
                        // Without a configured ProductPropertiesFilePath the text goes to
                        // StoreCookie under "qlmProduct.plp".
                        ok = StoreCookie(output, "qlmProduct.plp", 0, out overwriteExisting, out outFilePath, out errorMessage);
                    }
                    else
                    {
                        string productPropertiesFilePath = ResolveAppDataDir(ProductPropertiesFilePath, true);
                        try
                        {
                            File.WriteAllText(productPropertiesFilePath, output, new UTF8Encoding(false)); // new UTF8Encoding(false) to prevent BOM prefix
                            ok = true;
                        }
                        catch (Exception ex)
                        {
                            errorMessage = string.Format(QlmLicenseLib.Resources.Res_ErrorWritingProductPropertiesFile, productPropertiesFilePath, ex.Message);
                        }
                    }
                }
                catch { }; // need to continue the flow even if Storage Encryption fails
            }
            return ok;
        }

        internal static string SanitizeXmlString(string textIn)
        {
            StringBuilder textOut = new StringBuilder();
            if (string.IsNullOrEmpty(textIn))
            {
                return string.Empty;
            }
            try
            {
                foreach (char current in textIn)
                {
                    if (current == '&')
                    {
                        continue;
                    }
                    // The ranges exclude 0xD800–0xDFFF, so surrogates fail this test one char at a
                    // time.
                    if (current == '\t' || current == '\n' || current == '\r' ||
                        (current >= ' ' && current <= 0xD7FF) ||
                        (current >= 0xE000 && current <= 0xFFFD))
                    {
                        textOut.Append(current);
                    }
                }
            }
            catch { }
            return textOut.ToString();
        }

        /// <summary>
        /// Delegates to IsXmlArgument.SanitizeInvalidXmlCharacters.
        /// </summary>
        private string SanitizeXml(string xmlText)
        {
            return IsXmlArgument.SanitizeInvalidXmlCharacters(xmlText);
        }

        #region Group Member Functions

        /// <summary>
        /// dataSet and lastUpdate go both ways. The current dataSet is sent encrypted with
        /// lastUpdate, and both are replaced from the reply. dataSet is overwritten by decrypting
        /// the returned eDataSet even when the call threw, in which case eDataSet still holds its
        /// initial empty value.
        /// </summary>
        public void DownloadOrganizations(string webServiceUrl, ref DateTime lastUpdate, ref string dataSet, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            ValidateWebServiceUrl(webServiceUrl);
            string eDataSet = string.Empty;
            try
            {
                // ***** Call webservice *****
                string ciphertext = wsUtils.EncryptParam(dataSet, wsUtils.AdminEncryptionKey, encryptionEncoding);
                // The .NET Core path fills lastUpdate and eDataSet through out parameters. The
                // SOAP path below reads the same values from the response object.
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.DownloadOrganizations(GetWebServiceUrl(webServiceUrl), ciphertext, out lastUpdate, out eDataSet);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService ws = SetWebServiceCredentials(webServiceUrl, GUID, enableSoapExtension);
                    var downloadOrganizationsRequest = new DownloadOrganizationsRequest(QlmWebServiceUtils.soapExtension, ciphertext, lastUpdate, eDataSet);
                    // Blocking on .Result wraps task failures in AggregateException, so those
                    // reach the general catch below rather than the WebException one.
                    var downloadOrganizationsResponse = ws.DownloadOrganizationsAsync(downloadOrganizationsRequest).Result;
                    eDataSet = downloadOrganizationsResponse.eDataSet;
                    lastUpdate = downloadOrganizationsResponse.lastUpdate;
                    response = downloadOrganizationsResponse.result;
                }
            }
            catch (System.Net.WebException wex)
            {
                response = ConstructErrorResponse(QlmLicenseLib.Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl);
            }
            catch (Exception ex)
            {
                response = GenerateErrorResponse(QlmLicenseLib.Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }
            // ***** Decrypt data *****
            string errorMessage = string.Empty;
            // Runs after both catches; its errorMessage is discarded, so a decryption failure is
            // not reported to the caller.
            wsUtils.DecryptParam(eDataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, out dataSet, out errorMessage);
        }

        /// <summary>
        /// Only the filter is encrypted before sending; the decrypted eDataSet from the reply
        /// replaces dataSet. Only WebException is caught, so any other exception propagates to the
        /// caller and skips the decryption step.
        /// </summary>
        public void GetOrganizations(string webServiceUrl, string filter, ref string dataSet, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            ValidateWebServiceUrl(webServiceUrl);
            string eDataSet = string.Empty;
            try
            {
                // ***** Call webservice *****
                string ciphertext = wsUtils.EncryptParam(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.GetOrganizations(GetWebServiceUrl(webServiceUrl), ciphertext, out eDataSet);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService ws = SetWebServiceCredentials(webServiceUrl, GUID, enableSoapExtension);
                    var getOrganizationsRequest = new GetOrganizationsRequest(QlmWebServiceUtils.soapExtension, ciphertext, dataSet);
                    var getOrganizationsResponse = ws.GetOrganizationsAsync(getOrganizationsRequest).Result;
                    response = getOrganizationsResponse.result;
                    eDataSet = getOrganizationsResponse.eDataSet;
                }
            }
            catch (System.Net.WebException wex)
            {
                response = ConstructErrorResponse(QlmLicenseLib.Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl);
            }
            // ***** Decrypt data *****
            string errorMessage = string.Empty;
            // Runs after the catch; its own errorMessage is discarded.
            wsUtils.DecryptParam(eDataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, out dataSet, out errorMessage);
        }

        /// <summary>
        /// Sends the encrypted organization name and checks the reply with ParseResults against a
        /// throwaway LicenseInfo. The return value is ParseResults' verdict, and output carries its
        /// message. A WebException leaves ok false and puts the error text in output.
        /// </summary>
        public bool UpdateCustomersOrganizationByDomain(string webServiceUrl, string organization, out string output)
        {
            bool ok = false;
            output = string.Empty;
            DisplayNagDialog();
            ValidateWebServiceUrl(webServiceUrl);
            string data = string.Empty;
            try
            {
                // ***** Call webservice *****
                string ciphertext = wsUtils.EncryptParam(organization, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    data = this.UpdateCustomersOrganizationByDomain(GetWebServiceUrl(webServiceUrl), ciphertext);
                }
                else
                {
                    var ws = SetWebServiceCredentials(webServiceUrl, GUID, enableSoapExtension);
                    data = ws.UpdateCustomersOrganizationByDomainAsync(QlmWebServiceUtils.soapExtension, ciphertext).Result.result;
                }
                ILicenseInfo licInfo = new LicenseInfo();
                ok = ParseResults(data, ref licInfo, out output);
            }
            catch (System.Net.WebException wex)
            {
                output = ConstructErrorResponse(QlmLicenseLib.Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl);
            }
            return ok;
        }

        /// <summary>
        /// Only the organization is encrypted; customerEmail is passed to either server path as
        /// given. The result and output follow the same ParseResults pattern as the domain update
        /// above.
        /// </summary>
        public bool UpdateCustomerOrganization(string webServiceUrl, string organization, string customerEmail, out string output)
        {
            bool ok = false;
            output = string.Empty;
            DisplayNagDialog();
            ValidateWebServiceUrl(webServiceUrl);
            string data = string.Empty;
            try
            {
                // ***** Call webservice *****
                string ciphertext = wsUtils.EncryptParam(organization, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    data = this.UpdateCustomerOrganization(GetWebServiceUrl(webServiceUrl), ciphertext, customerEmail);
                }
                else
                {
                    var ws = SetWebServiceCredentials(webServiceUrl, GUID, enableSoapExtension);
                    data = ws.UpdateCustomerOrganizationAsync(QlmWebServiceUtils.soapExtension, ciphertext, customerEmail).Result.result;
                }
                ILicenseInfo licInfo = new LicenseInfo();
                ok = ParseResults(data, ref licInfo, out output);
            }
            catch (System.Net.WebException wex)
            {
                output = ConstructErrorResponse(QlmLicenseLib.Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl);
            }
            return ok;
        }

        /// <summary>
        /// The two contact IDs are sent as plain integers next to the encrypted organization name.
        /// Success is judged by ParseResults on the reply.
        /// </summary>
        public bool UpdateOrganizationContacts(string webServiceUrl, string organization, int primaryContactID, int secondaryContactID, out string output)
        {
            bool ok = false;
            output = string.Empty;
            DisplayNagDialog();
            ValidateWebServiceUrl(webServiceUrl);
            string data = string.Empty;
            try
            {
                // ***** Call webservice *****
                string ciphertext = wsUtils.EncryptParam(organization, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    data = this.UpdateOrganizationContacts(GetWebServiceUrl(webServiceUrl), ciphertext, primaryContactID, secondaryContactID);
                }
                else
                {
                    var ws = SetWebServiceCredentials(webServiceUrl, GUID, enableSoapExtension);
                    data = ws.UpdateOrganizationContactsAsync(QlmWebServiceUtils.soapExtension, ciphertext, primaryContactID, secondaryContactID).Result.result;
                }
                ILicenseInfo licInfo = new LicenseInfo();
                ok = ParseResults(data, ref licInfo, out output);
            }
            catch (System.Net.WebException wex)
            {
                output = ConstructErrorResponse(QlmLicenseLib.Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl);
            }
            return ok;
        }
        #endregion

        /// <summary>
        /// Unlike the update methods, response returns the raw server reply or the error text.
        /// ParseResults runs after the try/catch, so a WebException's error text is also parsed,
        /// and its message is discarded. Only WebException is caught; other exceptions propagate.
        /// </summary>
        public bool UploadQueries(string webServiceUrl, string queriesXml, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            ValidateWebServiceUrl(webServiceUrl);
            try
            {
                // The whole queries XML is encrypted as one parameter with the admin key.
                string ciphertext = wsUtils.EncryptParam(queriesXml, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.UploadQueries(GetWebServiceUrl(webServiceUrl), ciphertext);
                }
                else
                {
                    var ws = SetWebServiceCredentials(webServiceUrl, GUID, enableSoapExtension);
                    response = ws.UploadQueriesAsync(QlmWebServiceUtils.soapExtension, ciphertext).Result.result;
                }
            }
            catch (System.Net.WebException wex)
            {
                response = ConstructErrorResponse(QlmLicenseLib.Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl);
            }
            ILicenseInfo licInfo = new LicenseInfo();
            string result = string.Empty;
            bool ok = ParseResults(response, ref licInfo, out result);
            return ok;
        }
        #endregion
    }
}
