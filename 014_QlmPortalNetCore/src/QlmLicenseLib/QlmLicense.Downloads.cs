/*
 * Fetches and updates administrative data on a license web service, and saves downloaded license
 * and product-property text on the local machine. Six of the public calls follow one sequence: run
 * ValidateLicenseOrThrow and DisplayNagDialog, encrypt the caller's argument with the admin
 * encryption key, then send it through the .NET Core extension methods or a SOAP client as
 * UseNetCoreServer decides. Calls that return a data set decrypt it with the same admin key. The
 * two download-to-storage methods keep the text through StoreCookie when no file path is
 * configured, and otherwise write a UTF-8 file whose folder ResolveLicensePath creates if needed.
 */
namespace QlmLicenseLib
{
    using System;
    using System.Data;
    using System.IO;
    using System.IO.Compression;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Downloads the Computer Properties from the server. The dataSet returned by the server is decrypted
        /// with the Admin Encryption Key.
        /// </summary>
        /// <param name="webServiceUrl">The location of the QLM Web Service</param>
        /// <param name="activationKey">An ActivationKey that exists for the Computer on the Server</param>
        /// <param name="dataSet">The decrypted dataset</param>
        /// <param name="response">The response message</param>
        public void DownloadComputerProperties(string webServiceUrl, string activationKey, ref string dataSet,
            out string response)
        {
            response = string.Empty;

            // This runs before any network work, so if it throws nothing is sent and the caller's
            // dataSet is left unchanged.
            ValidateLicenseOrThrow(webServiceUrl);
            DisplayNagDialog();

            var encryptedDataSet = string.Empty;
            try
            {
                // The activation key leaves the process only in encrypted form, and the reply is
                // decrypted below with the same admin key.
                string encryptedComputerID = wsUtils.EncryptData(activationKey,
                    wsUtils.AdminEncryptionKey,
                    encryptionEncoding);

                // UseNetCoreServer picks the transport. The extension method gets the URL resolved
                // by GetWebServiceUrl and fills encryptedDataSet by ref, while the else branch
                // builds a SOAP request.
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.DownloadComputerProperties(this,
                        GetWebServiceUrl(webServiceUrl),
                        encryptedComputerID,
                        ref encryptedDataSet);
                }
                else
                {
                    // A SOAP client is created for each call from the URL, GUID and
                    // enableSoapExtension, and the request carries
                    // QlmWebServiceUtils.soapExtension ahead of the encrypted ID.
                    var service = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    var request = new QlmAspService.DownloadComputerPropertiesRequest(QlmWebServiceUtils.soapExtension,
                        encryptedComputerID, encryptedDataSet);
                    try
                    {
                        // Blocking on .Result wraps any failure of the async call in an
                        // AggregateException, which is why the inner catch handles that type
                        // rather than WebException.
                        var result = service.DownloadComputerPropertiesAsync(request).Result;
                        response = result.result;
                        encryptedDataSet = result.eDataSet;
                    }
                    catch (AggregateException aggregateException)
                    {
                        // Only an exception whose HRESULT equals the looked-up value becomes a
                        // formatted report in response. Any other AggregateException is rethrown,
                        // and because it is not a WebException it leaves this method.
                        if (Marshal.GetHRForException(aggregateException) == ValueLookup.GetInt32(1144))
                        {
                            response = FormatExceptionReport("", aggregateException);
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
            }
            catch (System.Net.WebException webexp)
            {
                // A WebException becomes an error response, and encryptedDataSet keeps whatever it
                // held, which is empty if the call never assigned it.
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webexp, webServiceUrl);
            }
            // Decryption runs on every path that did not throw, including after an error response,
            // so dataSet receives whatever decrypting encryptedDataSet yields. The key output goes
            // into a local that is not used further.
            var encryptionKey = string.Empty;
            wsUtils.DecryptData(encryptedDataSet, wsUtils.AdminEncryptionKey,
                encryptionEncoding, ref dataSet, ref encryptionKey);
        }

        /// <summary>
        /// Expands environment variables in path and, when the result has no directory part,
        /// anchors it in the executing assembly's folder. For example, lic.xml becomes that folder
        /// joined with lic.xml, while %TEMP%\lic.xml becomes the expanded temp path. When
        /// createFolder is true a missing folder is created. A failure to create it is only logged
        /// as a warning and the path is still returned, so the caller's later write fails and
        /// reports the error itself.
        /// </summary>
        private string ResolveLicensePath(string path, bool createFolder)
        {
            string expandedPath = Environment.ExpandEnvironmentVariables(path);
            // GetDirectoryName gives an empty or null result for a bare file name, which triggers
            // the assembly-folder fallback.
            var folder = Path.GetDirectoryName(expandedPath);
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                expandedPath = Path.Combine(folder, expandedPath);
            }

            if (createFolder)
            {
                if (!Directory.Exists(folder))
                {
                    try
                    {
                        Directory.CreateDirectory(folder);
                    }
                    catch (Exception _ex)
                    {
                        var eventLogEntry = string.Format("Unable to Create Folder {0}: Exception Message {1}", folder,
                            _ex.Message);
                        LogEvent("Warning", "Bratelor QlmLicenseLib", "Missing Folder", eventLogEntry);
                    }
                }
            }

            return expandedPath;
        }

        /// <summary>
        /// Fetches license text with GetLicenseFile for the given activation key and computer ID,
        /// then stores it locally. Returns true only when both the download and the store or file
        /// write succeed. If GetLicenseFile fails, false is returned and errorMessage stays empty.
        /// </summary>
        public bool DownloadLicenseFileFromServer(string webServiceUrl,
            string ak,
            string computerID, 
            out string errorMessage)
        {
            var returnResult = false;

            errorMessage = string.Empty;
            if (GetLicenseFile(webServiceUrl,
                ak, "", computerID,
                out var license))
            {
                var storeTo = StoreKeysLocation;
                var method = EncryptionAlgorithm;

                try
                {
                    // With no LicenseFilePath configured, the text is kept through StoreCookie
                    // under the name QlmLicense, and that call's result and error message become
                    // this method's.
                    if (string.IsNullOrEmpty(LicenseFilePath))
                    {
                        returnResult = StoreCookie(license, "QlmLicense", false, out _, out _, out errorMessage);
                    }
                    else
                    {
                        var expandedPath = ResolveLicensePath(LicenseFilePath, true);
                        try
                        {
                            // UTF8Encoding(false) writes no byte order mark, so the file begins
                            // directly with the license text.
                            File.WriteAllText(expandedPath, license, new UTF8Encoding(false));
                            returnResult = true;
                        }
                        catch (Exception _ex)
                        {
                            // A write failure is reported through errorMessage with the resolved
                            // path, and the result stays false.
                            errorMessage = string.Format("Unable to Save file to {0}: Exception Message {1}", expandedPath,
                                _ex.Message);
                        }
                    }
                }
                catch
                {
                }
            }

            return returnResult;
        }

        /// <summary>
        /// Downloads product properties and stores them the same way DownloadLicenseFileFromServer
        /// stores a license, but using ProductPropertiesFilePath or the cookie name
        /// QlmProductProperties.
        /// </summary>
        public bool DownloadProductPropertiesFromServer(string webServiceUrl, string ak, out string errorMessage)
        {
            var returnResult = false;
            errorMessage = string.Empty;
            // GetProductProperties yields two strings. Its return value is what gets stored, while
            // productProperties is only parsed below to decide whether the download succeeded.
            var properties = GetProductProperties(webServiceUrl, ak, out var productProperties);
            var encryptedArgument = string.Empty;
            ILicenseInfo resultsInfo = new LicenseInfo();

            // If ParseResults reports failure, nothing is written and false is returned with
            // errorMessage still empty.
            if (ParseResults(productProperties, ref resultsInfo, ref encryptedArgument))
            {
                try
                {
                    if (string.IsNullOrEmpty(ProductPropertiesFilePath))
                    {
                        returnResult = StoreCookie(properties, "QlmProductProperties", false, out _, out _, out errorMessage);
                    }
                    else
                    {
                        var expandedPath = ResolveLicensePath(ProductPropertiesFilePath, true);
                        try
                        {
                            File.WriteAllText(expandedPath, properties, new UTF8Encoding(false));
                            returnResult = true;
                        }
                        catch (Exception _ex)
                        {
                            errorMessage = string.Format("Unable to Save file to {0}: Exception Message {1}", expandedPath,
                                _ex.Message);
                        }
                    }
                }
                catch
                {
                }
            }

            return returnResult;
        }

        internal static string FilterPrintableText(string textIn)
        {
            var sanitizedResult = new StringBuilder();
            try
            {
                if (textIn == null || textIn == string.Empty)
                {
                    return string.Empty;
                }

                foreach (var ch in textIn)
                {
                    if (ch == '\t' || ch == '\n' || ch == '\r' ||
                        (ch >= ' ' && ch <= '\ud7ff') ||
                        (ch >= '\ue000' && ch <= '\ufffd'))
                    {
                        sanitizedResult.Append(ch);
                    }
                }
            }
            catch
            {
                // ignored
            }
            return sanitizedResult.ToString();
        }

        /// <summary>
        /// An instance wrapper that hands all the work to
        /// IsXmlArgument.SanitizeInvalidXmlCharacters.
        /// </summary>
        private string SanitizeXml(string xmlText)
        {
            return IsXmlArgument.SanitizeInvalidXmlCharacters(xmlText);
        }

        /// <summary>
        /// lastUpdate is sent to the server and overwritten with the value it returns, so the
        /// caller can pass it back on the next call. Unlike GetOrganizations, any exception from
        /// the server call is caught here, so SOAP failures wrapped in AggregateException become
        /// error XML in response instead of propagating.
        /// </summary>
        public void DownloadOrganizations(string webServiceUrl, ref DateTime lastUpdate, ref string dataSet, out string response)
        {
            response = string.Empty;

            ValidateLicenseOrThrow(webServiceUrl);
            DisplayNagDialog();
            var encryptedDataSet = string.Empty;

            try
            {
                // The encrypted value is a fixed string rather than caller input, and it fills the
                // request's computer ID slot.
                var encryptedComputerID = wsUtils.EncryptData("c7rBn96GTIqBVkOpCQ", wsUtils.AdminEncryptionKey,
                    encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.DownloadOrganizations(this,
                        GetWebServiceUrl(webServiceUrl),
                        encryptedComputerID,
                        ref lastUpdate,
                        ref encryptedDataSet);
                }
                else
                {
                    var service = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    var request = new QlmAspService.DownloadOrganizationsRequest(QlmWebServiceUtils.soapExtension,
                        encryptedComputerID, lastUpdate, encryptedDataSet);
                    // Blocking on .Result wraps failures in an AggregateException, which reaches
                    // the general catch below and becomes server error XML.
                    var result = service.DownloadOrganizationsAsync(request).Result;
                    encryptedDataSet = result.eDataSet;
                    // In this branch lastUpdate is overwritten only after a successful reply, so
                    // on failure the caller's value is kept.
                    lastUpdate = result.lastUpdate;
                    response = result.result;
                }
            }
            catch (System.Net.WebException webexp)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webexp, webServiceUrl);
            }
            catch (Exception exc)
            {
                response = CreateServerErrorXml(Resources.Res_ExceptionContactingLicenseServer, exc, webServiceUrl);
            }

            // As in DownloadComputerProperties, decryption runs even after an error response, on
            // whatever encryptedDataSet holds.
            var encryptionKey = string.Empty;
            wsUtils.DecryptData(encryptedDataSet, wsUtils.AdminEncryptionKey,
                encryptionEncoding, ref dataSet, ref encryptionKey);

        }

        /// <summary>
        /// Gets the Organizations that match the filter
        /// </summary>
        /// <param name="webServiceUrl">The location of the QLM Web Service.</param>
        /// <param name="dataSet">The decrypted dataset.</param>
        /// <param name="filter">The filter to apply to the data</param>
        /// <param name="response">The response message</param>
        public void GetOrganizations(string webServiceUrl, string filter, ref string dataSet, out string response)
        {
            response = string.Empty;

            ValidateLicenseOrThrow(webServiceUrl);
            DisplayNagDialog();
            var encryptedDataSet = string.Empty;

            try
            {
                // The filter is encrypted with the admin key, so the server receives it only in
                // encrypted form.
                var encryptedArgument = wsUtils.EncryptData(filter, wsUtils.AdminEncryptionKey,
                    encryptionEncoding);

                // Only WebException is caught below. A SOAP failure surfaces from .Result as an
                // AggregateException and propagates to the caller, leaving dataSet unchanged.
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetOrganizations(this,
                        GetWebServiceUrl(webServiceUrl),
                        encryptedArgument,
                        ref encryptedDataSet);
                }
                else
                {
                    var service = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    var request = new QlmAspService.GetOrganizationsRequest(QlmWebServiceUtils.soapExtension,
                        encryptedArgument, dataSet);
                    var result = service.GetOrganizationsAsync(request).Result;
                    response = result.result;
                    encryptedDataSet = result.eDataSet;
                }
            }
            catch (System.Net.WebException webexp)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webexp, webServiceUrl);
            }

            // Decryption overwrites dataSet with whatever decrypting the reply yields, just as the
            // other download calls do.
            var encryptionKey = string.Empty;
            wsUtils.DecryptData(encryptedDataSet, wsUtils.AdminEncryptionKey,
                encryptionEncoding, ref dataSet, ref encryptionKey);
        }

        /// <summary>
        /// Update the Organization of the customer accounts on the caller's domain
        /// </summary>
        /// <param name="webServiceUrl">The location of the QLM Web Service.</param>
        /// <param name="organization">
        /// The Organization
        /// </param>
        /// <param name="output">
        /// The response message
        /// </param>
        /// <returns>
        /// If the request was successful
        /// </returns>
        public bool UpdateCustomersOrganizationByDomain(string webServiceUrl,
            string organization,
            out string output)
        {
            // The result stays false unless ParseResults accepts the server's reply.
            var returnResult = false;
            output = string.Empty;

            ValidateLicenseOrThrow(webServiceUrl);
            DisplayNagDialog();

            {
                {
                    var response = string.Empty;
                    var encryptedOrganization = string.Empty;
                    try
                    {
                        // Only the organization is encrypted, and it is the sole argument sent by
                        // either transport.
                        encryptedOrganization = wsUtils.EncryptData(organization, wsUtils.AdminEncryptionKey,
                            encryptionEncoding);
                        if (UseNetCoreServer(webServiceUrl))
                        {
                            response = QlmLicenseWebServiceExtensions.UpdateCustomersOrganizationByDomain(this,
                                GetWebServiceUrl(webServiceUrl),
                                encryptedOrganization);
                        }
                        else
                        {
                            response = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension)
                                .UpdateCustomersOrganizationByDomainAsync(QlmWebServiceUtils.soapExtension,
                                    encryptedOrganization).Result.result;
                        }

                        // ParseResults turns the raw reply into the success flag and writes its
                        // message into output, and resultsInfo is a scratch object that is then
                        // discarded.
                        ILicenseInfo resultsInfo = new LicenseInfo();
                        returnResult = ParseResults(response, ref resultsInfo, ref output);
                    }
                    catch (System.Net.WebException webexp)
                    {
                        // On a WebException, output carries the error text and false is returned.
                        // Other exceptions, including an AggregateException from the SOAP .Result,
                        // propagate to the caller.
                        output = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webexp,
                            webServiceUrl);
                    }

                    return returnResult;
                }
            }
        }

        /// <summary>
        /// Update the Organization based on the unique Customer E-Mail Address
        /// </summary>
        /// <param name="webServiceUrl">The location of the QLM Web Service.</param>
        /// <param name="organization">
        /// The Organization
        /// </param>
        /// <param name="customerEmail">
        /// The Customer Email
        /// </param>
        /// <param name="output">
        /// The response message
        /// </param>
        /// <returns>
        /// If the request was successful
        /// </returns>
        public bool UpdateCustomerOrganization(string webServiceUrl,
            string organization,
            string customerEmail,
            out string output)
        {
            var returnResult = false;
            output = string.Empty;

            ValidateLicenseOrThrow(webServiceUrl);
            DisplayNagDialog();

            {
                {
                    var response = string.Empty;
                    var encryptedOrganization = string.Empty;
                    try
                    {
                        // The organization is encrypted with the admin key, while customerEmail is
                        // passed to both transports unchanged.
                        encryptedOrganization = wsUtils.EncryptData(organization, wsUtils.AdminEncryptionKey,
                            encryptionEncoding);
                        if (UseNetCoreServer(webServiceUrl))
                        {
                            response = QlmLicenseWebServiceExtensions.UpdateCustomerOrganization(this,
                                GetWebServiceUrl(webServiceUrl),
                                encryptedOrganization,
                                customerEmail);
                        }
                        else
                        {
                            response = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension)
                                .UpdateCustomerOrganizationAsync(QlmWebServiceUtils.soapExtension,
                                    encryptedOrganization, customerEmail).Result.result;
                        }

                        ILicenseInfo resultsInfo = new LicenseInfo();
                        // As in UpdateCustomersOrganizationByDomain, true comes back only when
                        // ParseResults accepts the reply, and output holds its message.
                        returnResult = ParseResults(response, ref resultsInfo, ref output);
                    }
                    catch (System.Net.WebException webexp)
                    {
                        output = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webexp,
                            webServiceUrl);
                    }

                    return returnResult;
                }
            }
        }

        /// <summary>
        /// Update the Organization Contacts
        /// </summary>
        /// <param name="webServiceUrl">The location of the QLM Web Service.</param>
        /// <param name="organization">
        /// The Organization
        /// </param>
        /// <param name="primaryContactID">
        /// The Customer ID of the Primary Contact
        /// </param>
        /// <param name="secondaryContactID">
        /// The Customer ID of the Secondary Contact
        /// </param>
        /// <param name="output">
        /// The response message
        /// </param>
        /// <returns>
        /// If the request was successful
        /// </returns>
        public bool UpdateOrganizationContacts(string webServiceUrl,
            string organization,
            int primaryContactID,
            int secondaryContactID,
            out string output)
        {
            var returnResult = false;
            output = string.Empty;

            ValidateLicenseOrThrow(webServiceUrl);
            DisplayNagDialog();

            {
                {
                    var response = string.Empty;
                    var encryptedOrganization = string.Empty;
                    try
                    {
                        // Only the organization name is encrypted, and the two contact IDs go to
                        // the server as plain integers.
                        encryptedOrganization = wsUtils.EncryptData(organization, wsUtils.AdminEncryptionKey,
                            encryptionEncoding);
                        if (UseNetCoreServer(webServiceUrl))
                        {
                            response = QlmLicenseWebServiceExtensions.UpdateOrganizationContacts(this,
                                GetWebServiceUrl(webServiceUrl),
                                encryptedOrganization,
                                primaryContactID,
                                secondaryContactID);
                        }
                        else
                        {
                            response = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension)
                                .UpdateOrganizationContactsAsync(QlmWebServiceUtils.soapExtension,
                                    encryptedOrganization, primaryContactID, secondaryContactID).Result.result;
                        }

                        ILicenseInfo resultsInfo = new LicenseInfo();
                        // As with the other update calls, the success flag and output message both
                        // come from ParseResults on the raw reply.
                        returnResult = ParseResults(response, ref resultsInfo, ref output);
                    }
                    catch (System.Net.WebException webexp)
                    {
                        output = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webexp,
                            webServiceUrl);
                    }

                    return returnResult;
                }
            }
        }
    }
}
