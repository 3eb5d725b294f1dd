/*
 * Calls the license server's administrative endpoints for organizations, customer organizations,
 * organization contacts, saved queries and vendors, and strips characters that XML cannot carry.
 * Each public call runs DisplayNagDialog and then ValidateOnWebService, encodes its payload with
 * wsUtils.AdminEncryptionKey and encryptionEncoding, and then takes one of two routes: the
 * overload for the .NET Core server, or a SOAP client built from GUID and enableSoapExtension
 * whose async call is blocked on. Download and get calls decrypt the returned eDataSet into the
 * caller's dataSet through TryDecryptResponse. Update and upload calls turn the server text into a
 * boolean through ParseResults.
 */
using System;
using System.Net;
using System.ServiceModel;
using System.Text;
using System.Xml.Serialization;
using QlmLicenseLib.QlmAspService;

namespace QlmLicenseLib
{
    /// <summary>
    /// Provides the Qlm License Server Web Service Invoker and License Generation functionality. 
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Removes the invalid XML characters.
        /// </summary>
        /// <param name="textIn">The text in.</param>
        internal static string StripInvalidXmlChars(string textIn)
        {
            // The builder collects only the characters that are kept; the input string is never
            // changed.
            StringBuilder sb = new StringBuilder();
            try
            {
                // Null and empty input return string.Empty straight away, so callers never get
                // null back. For example, "A&B" followed by char 0x01 and then "C" becomes "ABC":
                // '&' is skipped and 0x01 is below 0x20.
                if (textIn != null && !textIn.Equals(string.Empty))
                {
                    for (var i = 0; i < textIn.Length; i++)
                    {
                        var c = textIn[i];
                        // The ampersand is removed outright rather than escaped, so "R&D" comes
                        // out as "RD".
                        if (c == '&')
                            continue;
                        // Keeps tab, line feed, carriage return and the XML 1.0 character ranges;
                        // everything else, including lone control characters such as 0x0B, is
                        // dropped. A char is a UTF-16 unit and never exceeds 0xFFFF, so the
                        // 0x10000-0x10FFFF test can never match; a well-formed surrogate pair is
                        // kept whole, while lone surrogate halves (0xD800-0xDFFF) fall outside the
                        // kept ranges and are removed.
                        if (char.IsHighSurrogate(c) && i + 1 < textIn.Length && char.IsLowSurrogate(textIn[i + 1]))
                        {
                            // The pre-increment moves the index past the low surrogate, so the
                            // loop does not look at it a second time on its own.
                            sb.Append(c).Append(textIn[++i]);
                            continue;
                        }
                        if (c == 0x9 || c == 0xA || c == 0xD ||
                            (c >= 0x20 && c <= 0xD7FF) ||
                            (c >= 0xE000 && c <= 0xFFFD) ||
                            (c >= 0x10000 && c <= 0x10FFFF))
                            sb.Append(c);
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception)
            {
            }
            // If an exception is caught, whatever has been appended so far is returned, so the
            // result can be a prefix of the cleaned text.
            return sb.ToString();
        }

        private string SanitizeXmlArgument(string xmlText)
        {
            return IsXmlArgument.SanitizeInvalidXmlCharacters(xmlText);
        }

        /// <summary>
        /// Downloads the organizations.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="lastUpdate">The last update.</param>
        /// <param name="dataSet">The data set.</param>
        /// <param name="response">The response.</param>
        public void DownloadOrganizations(string webServiceUrl, ref DateTime lastUpdate, ref string dataSet, out string response)
        {
            // The out parameter is set first so that it has a value even if one of the checks
            // below throws.
            response = string.Empty;
            // Both checks run before the try block, so any exception they raise reaches the caller
            // instead of being turned into a response string.
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            // The request sends this as an empty string, and the call then fills it with the
            // server's encrypted data set (eDataSet). It is decrypted into dataSet at the end.
            String usernameToken = string.Empty;
            try
            {
                // The payload is a fixed literal rather than caller input, encoded with the admin
                // key. The server gets nothing about the organization from the caller except
                // lastUpdate.
                String tcAdminEncryptionKey = wsUtils.EncodeRequestData("WUQkS7mYwguU8Y8AOMIeBw==", wsUtils.AdminEncryptionKey, encryptionEncoding);
                // The .NET Core overload takes lastUpdate and usernameToken by reference and fills
                // them in the same way the SOAP branch does below.
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.DownloadOrganizations(GetWebServiceUrl(webServiceUrl), tcAdminEncryptionKey, ref lastUpdate, ref usernameToken);
                }
                else
                {
                    QlmWebService.QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    DownloadOrganizationsRequest downloadOrganizationsRequest = new DownloadOrganizationsRequest(QlmWebServiceUtils.soapExtension, tcAdminEncryptionKey, lastUpdate, usernameToken);
                    // GetAwaiter().GetResult() blocks the calling thread until the SOAP reply
                    // arrives.
                    DownloadOrganizationsResponse downloadOrganizationsResponse = service.DownloadOrganizationsAsync(downloadOrganizationsRequest).GetAwaiter().GetResult();
                    response = downloadOrganizationsResponse.result;
                    usernameToken = downloadOrganizationsResponse.eDataSet;
                    // lastUpdate is overwritten only when the call succeeds; after an error the
                    // caller's value stays as it was.
                    lastUpdate = downloadOrganizationsResponse.lastUpdate;
                }
            }
            catch (WebException webexception)
            {
                // Both catch blocks turn the failure into a response string under the same
                // resource message. Because every exception is caught, the decryption below runs
                // even after a failed call.
                response = ConstructErrorResponse(Resources.LocalizedString28, webexception, webServiceUrl);
            }
            catch (Exception exception)
            {
                response = ConstructConnectionErrorResponse(Resources.LocalizedString28, exception, webServiceUrl);
            }

            String strDeEncryptedData = string.Empty;
            // The decrypted text goes into dataSet. strDeEncryptedData is a local whose value is
            // thrown away.
            wsUtils.TryDecryptResponse(usernameToken, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref strDeEncryptedData);
        }
        /// <summary>
        /// Gets the organizations.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="dataSet">The data set.</param>
        /// <param name="response">The response.</param>
        public void GetOrganizations(string webServiceUrl, string filter, ref string dataSet, out string response)
        {
            // Unlike DownloadOrganizations, only WebException is caught below, so other exceptions
            // from the call reach the caller and the decryption step is skipped.
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            String usernameToken = string.Empty;
            try
            {
                // The filter is the encoded payload. An empty or null filter is passed to
                // EncodeRequestData unchanged.
                String tcAdminEncryptionKey = wsUtils.EncodeRequestData(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The .NET Core overload does not get the caller's dataSet, while the SOAP
                    // request below sends it as its third argument.
                    response = this.GetOrganizations(GetWebServiceUrl(webServiceUrl), tcAdminEncryptionKey, ref usernameToken);
                }
                else
                {
                    QlmWebService.QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    GetOrganizationsRequest getOrganizationsRequest = new GetOrganizationsRequest(QlmWebServiceUtils.soapExtension, tcAdminEncryptionKey, dataSet);
                    GetOrganizationsResponse getOrganizationsResponse = service.GetOrganizationsAsync(getOrganizationsRequest).GetAwaiter().GetResult();
                    response = getOrganizationsResponse.result;
                    // The encrypted data set from the reply replaces the empty token and is
                    // decrypted into dataSet afterwards.
                    usernameToken = getOrganizationsResponse.eDataSet;
                }

            }
            catch (WebException webexception)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, webexception, webServiceUrl);
            }

            String strDeEncryptedData = string.Empty;
            // When the call failed with a WebException, usernameToken is still empty when it
            // reaches TryDecryptResponse.
            wsUtils.TryDecryptResponse(usernameToken, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref strDeEncryptedData);
        }
        /// <summary>
        /// Updates the customer's organization.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="organization">The organization.</param>
        /// <param name="output">The output.</param>
        public bool UpdateCustomersOrganizationByDomain(string webServiceUrl, string organization, out string output)
        {
            // This stays false unless ParseResults runs and reports success, so a WebException
            // always yields false.
            bool booRetVal = false;
            String tcResults = string.Empty;
            output = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            try
            {
                // Only the organization text is encoded. The same pattern is used in the two
                // methods that follow.
                String tcAdminEncryptionKey = wsUtils.EncodeRequestData(organization, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // Both branches produce the raw server result text, which ParseResults reads
                    // in the same way whichever server handled the call.
                    tcResults = this.UpdateCustomersOrganizationByDomain(GetWebServiceUrl(webServiceUrl), tcAdminEncryptionKey);
                }
                else
                {
                    tcResults = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension)
                            .UpdateCustomersOrganizationByDomainAsync(QlmWebServiceUtils.soapExtension, tcAdminEncryptionKey).GetAwaiter().GetResult().result;
                }

                // A new LicenseInfo is created only because ParseResults needs one by reference;
                // this method does not use what gets written to it.
                ILicenseInfo lcLicenseInfo = new LicenseInfo();
                // ParseResults writes the message for the caller into output and returns whether
                // the server reported success.
                booRetVal = ParseResults(tcResults, ref lcLicenseInfo, ref output);
            }
            catch (WebException webexception)
            {
                // After a WebException, output holds the error text and the method returns false
                // because ParseResults was never reached.
                output = ConstructErrorResponse(Resources.LocalizedString28, webexception, webServiceUrl);
            }

            return booRetVal;
        }

        /// <summary>
        /// Updates the customer organization.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="organization">The organization.</param>
        /// <param name="customerEmail">The customer's email address.</param>
        /// <param name="output">The output.</param>
        public bool UpdateCustomerOrganization(string webServiceUrl, string organization, string customerEmail, out string output)
        {
            bool booRetVal = false;
            String tcResults = string.Empty;
            output = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            try
            {
                // customerEmail is sent as plain text next to the encoded organization; only the
                // organization goes through EncodeRequestData.
                String tcAdminEncryptionKey = wsUtils.EncodeRequestData(organization, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    tcResults = this.UpdateCustomerOrganization(GetWebServiceUrl(webServiceUrl), tcAdminEncryptionKey, customerEmail);
                }
                else
                {
                    tcResults = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension)
                                    .UpdateCustomerOrganizationAsync(QlmWebServiceUtils.soapExtension, tcAdminEncryptionKey, customerEmail).GetAwaiter().GetResult().result;
                }

                ILicenseInfo lcLicenseInfo = new LicenseInfo();
                booRetVal = ParseResults(tcResults, ref lcLicenseInfo, ref output);
            }
            catch (WebException webexception)
            {
                output = ConstructErrorResponse(Resources.LocalizedString28, webexception, webServiceUrl);
            }

            return booRetVal;
        }

        /// <summary>
        /// Updates the organization contacts.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="organization">The organization.</param>
        /// <param name="primaryContactID">The primary contact ID.</param>
        /// <param name="secondaryContactID">The secondary contact ID.</param>
        /// <param name="output">The output.</param>
        public bool UpdateOrganizationContacts(string webServiceUrl, string organization, int primaryContactID, int secondaryContactID, out string output)
        {
            bool booRetVal = false;
            String tcResults = string.Empty;
            output = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            try
            {
                String tcAdminEncryptionKey = wsUtils.EncodeRequestData(organization, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The two contact IDs are passed as plain ints on both routes; only the
                    // organization text is encoded.
                    tcResults = this.UpdateOrganizationContacts(GetWebServiceUrl(webServiceUrl), tcAdminEncryptionKey, primaryContactID, secondaryContactID);
                }
                else
                {
                    tcResults = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension)
                                            .UpdateOrganizationContactsAsync(QlmWebServiceUtils.soapExtension, tcAdminEncryptionKey, primaryContactID, secondaryContactID).GetAwaiter().GetResult().result;
                }
                ILicenseInfo lcLicenseInfo = new LicenseInfo();
                booRetVal = ParseResults(tcResults, ref lcLicenseInfo, ref output);
            }
            catch (WebException webexception)
            {
                output = ConstructErrorResponse(Resources.LocalizedString28, webexception, webServiceUrl);
            }
            // The result is true only when ParseResults saw success in the server's reply.
            return booRetVal;
        }
        /// <summary>
        /// Uploads the queries.
        /// </summary>
        /// <param name="webServiceUrl">The qlm web service URL.</param>
        /// <param name="queriesXml">The queries XML.</param>
        /// <param name="response">The response.</param>
        public bool UploadQueries(string webServiceUrl, string queriesXml, out string response)
        {
            bool isSuccess = false;
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            try
            {
                // The whole queries XML is encoded as one payload, and no character stripping is
                // done here before encoding.
                String tcAdminEncryptionKey = wsUtils.EncodeRequestData(queriesXml, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.UploadQueries(GetWebServiceUrl(webServiceUrl), tcAdminEncryptionKey);
                }
                else
                {
                    response = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension)
                            .UploadQueriesAsync(QlmWebServiceUtils.soapExtension, tcAdminEncryptionKey).GetAwaiter().GetResult().result;
                }
            }
            catch (WebException webexception)
            {
                // The error text lands in response, which ParseResults reads next, so a failed
                // call gives false.
                response = ConstructErrorResponse(Resources.LocalizedString28, webexception, webServiceUrl);
            }
            // Check to see if the license request succeeded
            ILicenseInfo lcLicenseInfo = new LicenseInfo();
            string strError = string.Empty;
            // Any error message from ParseResults goes into a local and is dropped; the caller
            // sees only the raw response and the boolean.
            isSuccess = ParseResults(response, ref lcLicenseInfo, ref strError);

            return isSuccess;
        }
        /// <summary>
        /// Downloads the queries.
        /// </summary>
        /// <param name="webServiceUrl">The qlm web service URL.</param>
        /// <param name="lastQueriesUpdate">The last queries update.</param>
        /// <param name="dataSet">The data set.</param>
        /// <param name="response">The response.</param>
        public void DownloadQueries(string webServiceUrl, ref DateTime lastQueriesUpdate, ref string dataSet, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            // Clearing dataSet first means the caller's earlier contents are not kept. The other
            // download methods leave dataSet as given until decryption.
            dataSet = string.Empty;

            String usernameToken = string.Empty;
            try
            {
                // A fixed literal payload is encoded with the admin key, just as in
                // DownloadOrganizations.
                String tcAdminEncryptionKey = wsUtils.EncodeRequestData("KAE45/N09UG+mZUZeaZPgg==", wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.DownloadQueries(GetWebServiceUrl(webServiceUrl), tcAdminEncryptionKey, ref lastQueriesUpdate, ref usernameToken);
                }
                else
                {
                    QlmWebService.QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        // The extended request is tried first because it carries
                        // lastQueriesUpdate, so the reply can also return a new timestamp.
                        DownloadQueriesExRequest downloadQueriesExRequest = new DownloadQueriesExRequest(QlmWebServiceUtils.soapExtension, tcAdminEncryptionKey, lastQueriesUpdate, usernameToken);
                        DownloadQueriesExResponse downloadQueriesExResponse = service.DownloadQueriesExAsync(downloadQueriesExRequest).GetAwaiter().GetResult();
                        response = downloadQueriesExResponse.result;
                        usernameToken = downloadQueriesExResponse.eDataSet;
                        lastQueriesUpdate = downloadQueriesExResponse.lastQueriesUpdate;
                    }
                    catch (AggregateException TimeoutException)
                    {
                        if (TimeoutException.HResult == -2146233088)  // QLM Server does not support DownloadQueriesEx function
                        {
                            // The fallback request has no timestamp field, so lastQueriesUpdate
                            // keeps the caller's value when this route is taken.
                            DownloadQueriesRequest downloadQueriesRequest = new DownloadQueriesRequest(QlmWebServiceUtils.soapExtension, tcAdminEncryptionKey, usernameToken);
                            DownloadQueriesResponse downloadQueriesResponse = service.DownloadQueriesAsync(downloadQueriesRequest).GetAwaiter().GetResult();
                            response = downloadQueriesResponse.result;
                            // Either route leaves the encrypted data set in usernameToken for the
                            // shared decryption step below.
                            usernameToken = downloadQueriesResponse.eDataSet;
                        }
                    }
                }
            }
            catch (WebException webexception)
            {
                // Only WebException is turned into a response here, so other exceptions outside
                // the inner catch reach the caller.
                response = ConstructErrorResponse(Resources.LocalizedString28, webexception, webServiceUrl);
            }

            String strDeEncryptedData = string.Empty;
            wsUtils.TryDecryptResponse(usernameToken, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref strDeEncryptedData);
        }
        /// <summary>
        /// Downloads the vendors.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="lastVendorUpdate">The last vendor update.</param>
        /// <param name="dataSet">The data set.</param>
        /// <param name="response">The response.</param>
        public void DownloadVendors(string webServiceUrl, ref DateTime lastVendorUpdate, ref string dataSet, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            String usernameToken = string.Empty;
            try
            {
                // The fixed encoded literal here differs from the ones used for organizations and
                // queries.
                String tcAdminEncryptionKey = wsUtils.EncodeRequestData("/+IRG2Eb2UG+mZUZeaZPgg==", wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.DownloadVendors(GetWebServiceUrl(webServiceUrl), tcAdminEncryptionKey, ref lastVendorUpdate, ref usernameToken);
                }
                else
                {
                    QlmWebService.QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    DownloadVendorsRequest downloadVendorsRequest = new DownloadVendorsRequest(QlmWebServiceUtils.soapExtension, tcAdminEncryptionKey, lastVendorUpdate, usernameToken);
                    DownloadVendorsResponse downloadVendorsResponse = service.DownloadVendorsAsync(downloadVendorsRequest).GetAwaiter().GetResult();
                    response = downloadVendorsResponse.result;
                    usernameToken = downloadVendorsResponse.eDataSet;
                    // lastVendorUpdate takes the server's value only on a successful SOAP reply.
                    // The .NET Core overload updates it by reference instead.
                    lastVendorUpdate = downloadVendorsResponse.lastVendorUpdate;
                }
            }
            catch (WebException webexception)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, webexception, webServiceUrl);
            }

            String strDeEncryptedData = string.Empty;           
            // As in the other download methods, decryption runs after the try block, so after a
            // WebException it gets an empty token.
            wsUtils.TryDecryptResponse(usernameToken, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref strDeEncryptedData);
        }
    }
}
