/*
 * Calls the license server for organization and stored-query operations, and includes a helper
 * that strips characters not allowed in XML. Each service method follows the same sequence: start
 * a session, bind the service URL, encrypt the outgoing argument with the key from
 * KeyEncodingProvider and encryptionEncoding, then send it either through a direct HTTP call or
 * through a SOAP client, depending on ServiceAvailabilityChecker.Check. The download methods
 * collect an encrypted data set from the reply and decrypt it into the caller's dataSet after the
 * try block. The update methods pass the reply to LicenseResponseParser to get a success flag and
 * message. A WebException becomes a message string instead of being thrown.
 */
namespace QlmLicenseLib
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Net;
    using System.Text;
    using QlmAspService;
    using QlmLicenseLib.QlmWebService;
    using System.Runtime.CompilerServices;
    using System.Runtime.Versioning;
    using System.Security.Cryptography;
    using System.ComponentModel;

    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        // Methods
        internal static string RemoveInvalidXmlChars(string a)
        {
            StringBuilder builder = StringBuilderPool.Acquire();
            try
            {
                // Null and empty input both return string.Empty without scanning.
                if ((a == null) || a.Equals(string.Empty))
                {
                    return string.Empty;
                }
                for (int i = 0; i < a.Length; i++)
                {
                    // Each UTF-16 code unit is tested alone, so num2 never exceeds 0xFFFF.
                    // Surrogate halves fall in 0xD800–0xDFFF and are dropped, so characters
                    // outside the Basic Multilingual Plane are removed entirely.
                    uint num2 = a[i];
                    // A unit is kept when it is not '&' and is either tab, LF or CR, or is not
                    // below a space, not a surrogate and not above 0xFFFD.
                    bool flag = (num2 != '&') && (((num2 == '\t') || (num2 == '\n') || (num2 == '\r')) || ((((num2 < ' ') || ((num2 > 0xd7ff) && (num2 < 0xe000))) || (num2 > 0xfffd)) && ((num2 < 0x10000) || (num2 > 0x10ffff))) == false);
                    if (flag)
                    {
                        BitWriter.AppendChar(builder, (char)num2);
                    }
                }
            }
            catch
            {
            }
            // Any exception in the loop is caught and ignored, so the characters appended before
            // it are returned.
            return StringConverter.FromBuilder(builder);
        }

        private string DecodeInput(string a)
        {
            // Passes the input straight to InputDecoder.Decode with no extra handling.
            return InputDecoder.Decode(a);
        }

        /// <summary>
        /// lastUpdate is sent to the server and replaced by the value the server returns. dataSet
        /// receives the decrypted organizations. response carries the server's result text or an
        /// error message.
        /// </summary>
        public void DownloadOrganizations(string webServiceUrl, 
                                          ref DateTime lastUpdate, 
                                          ref string dataSet, 
                                          out string response)
        {
            response = string.Empty;
            // Session start and URL binding run before the try block, so exceptions from them
            // reach the caller.
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.Bind(this, webServiceUrl);
            // a collects the encrypted data set from whichever transport is used. It stays empty
            // if the call fails and is still passed to DecryptResult below.
            string a = string.Empty;
            try
            {
                // The filter is a fixed resource string, encrypted with the same key and encoding
                // that are later used to decrypt the reply.
                string filter = ActivationKeyEncryptor.Encrypt(wsUtils, StringResourceLookup.GetString(85565), KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);
                // When the check returns false, the direct HTTP call is used and fills lastUpdate
                // and a through ref parameters. Otherwise a SOAP client is built with the
                // configured flag and enableSoapExtension.
                if (!ServiceAvailabilityChecker.Check(this, webServiceUrl))
                {
                    response = DownloadOrganizationsHttpCall.Invoke(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), filter, ref lastUpdate, ref a);
                }
                else
                {
                    QlmService extensionUtils =  ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetFlag(this), enableSoapExtension);
                    DownloadOrganizationsRequest soapExtension = DownloadOrganizationsRequestFactory.Create(QlmWebServiceUtils.soapExtension, filter, lastUpdate, a);
                    DownloadOrganizationsResponse organizations = DownloadOrganizationsResultReader.Read(DownloadOrganizationsSoapCall.Invoke(extensionUtils, soapExtension));
                    a = organizations.eDataSet;
                    lastUpdate = organizations.lastUpdate;
                    response = organizations.result;
                }
            }
            catch (WebException e)
            {
                response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), e, webServiceUrl);
            }
            catch (Exception exc)
            {
                // Unlike the other service methods here, this one also catches and formats every
                // other exception, so the service call never throws out of it.
                response = ErrorInfoFormatter.Format(ErrorContextProvider.GetContext(), exc, webServiceUrl);
            }
            string dataRowdecrypted = string.Empty;
            // This step runs even after an error, so whatever DecryptResult yields for an empty a
            // ends up in dataSet. The second output is discarded.
            WebServiceCaller.DecryptResult(wsUtils, a, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding, ref dataSet, ref dataRowdecrypted);
        }

        /// <summary>
        /// The caller's filter is encrypted before sending. The incoming dataSet is sent to the
        /// server only on the SOAP path, and is then overwritten by the decrypted reply.
        /// </summary>
        public void GetOrganizations(string webServiceUrl, string filter, ref string dataSet, out string response)
        {
            response = string.Empty;
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.Bind(this, webServiceUrl);
            string a = string.Empty;
            try
            {
                string filterEncrypted = ActivationKeyEncryptor.Encrypt(wsUtils, filter, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);
                if (!ServiceAvailabilityChecker.Check(this, webServiceUrl))
                {
                    response = GetOrganizationsHttpCall.Invoke(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), filterEncrypted, ref a);
                }
                else
                {
                    QlmService extensionUtils =  ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetFlag(this), enableSoapExtension);
                    GetOrganizationsRequest soapExtension = GetOrganizationsRequestFactory.Create(QlmWebServiceUtils.soapExtension, filterEncrypted, dataSet);
                    GetOrganizationsResponse organizations = GetOrganizationsResultReader.Read(GetOrganizationsSoapCall.Invoke(extensionUtils, soapExtension));
                    a = organizations.eDataSet;
                    response = organizations.result;
                }
            }
            catch (WebException e)
            {
                // Only WebException is caught. Any other exception from encryption or the call
                // leaves the method before the decryption step.
                response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), e, webServiceUrl);
            }
            string dataRowdecrypted = string.Empty;
            WebServiceCaller.DecryptResult(wsUtils, a, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding, ref dataSet, ref dataRowdecrypted);
        }

        /// <summary>
        /// Returns true only when LicenseResponseParser accepts the server reply, and output then
        /// holds the parsed message. On a WebException, output holds the built error message and
        /// the result stays false.
        /// </summary>
        public bool UpdateCustomersOrganizationByDomain(string webServiceUrl, string organization, out string output)
        {
            bool flag = false;
            output = string.Empty;
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.Bind(this, webServiceUrl);
            string v = string.Empty;
            try
            {
                // Only the organization is encrypted. The ILicenseInfo created below is just a
                // target for the parser and is not returned.
                string organizationEncrypted = ActivationKeyEncryptor.Encrypt(wsUtils, organization, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);
                if (!ServiceAvailabilityChecker.Check(this, webServiceUrl))
                {
                    string s = UpdateCustomersOrganizationByDomainHttpCall.Invoke(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), organizationEncrypted);
                    v = s;
                }
                else
                {
                    QlmService service = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetFlag(this), enableSoapExtension);
                    v = UpdateCustomersOrganizationByDomainResultReader.Read(UpdateCustomersOrganizationByDomainSoapCall.Invoke(service, QlmWebServiceUtils.soapExtension, organizationEncrypted)).result;
                }
                ILicenseInfo license = LicenseInfoFactory.Create();
                // Parse fills output by ref, and its bool becomes the method result.
                flag = LicenseResponseParser.Parse(this, v, ref license, ref output);
            }
            catch (WebException e)
            {
                output = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), e, webServiceUrl);
            }
            return flag;
        }

        /// <summary>
        /// Follows the same flow as UpdateCustomersOrganizationByDomain, but customerEmail is sent
        /// unencrypted alongside the encrypted organization.
        /// </summary>
        public bool UpdateCustomerOrganization(string webServiceUrl, string organization, string customerEmail, out string output)
        {
            bool flag = false;
            output = string.Empty;
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.Bind(this, webServiceUrl);
            string v = string.Empty;
            try
            {
                string organizationEncrypted = ActivationKeyEncryptor.Encrypt(wsUtils, organization, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);
                if (!ServiceAvailabilityChecker.Check(this, webServiceUrl))
                {
                    string s = UpdateCustomerOrganizationHttpCall.Invoke(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), organizationEncrypted, customerEmail);
                    v = s;
                }
                else
                {
                    QlmService service = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetFlag(this), enableSoapExtension);
                    v = UpdateCustomerOrganizationResultReader.Read(UpdateCustomerOrganizationSoapCall.Invoke(service, QlmWebServiceUtils.soapExtension, organizationEncrypted, customerEmail)).result;
                }
                ILicenseInfo license = LicenseInfoFactory.Create();
                flag = LicenseResponseParser.Parse(this, v, ref license, ref output);
            }
            catch (WebException e)
            {
                output = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), e, webServiceUrl);
            }
            return flag;
        }

        /// <summary>
        /// primaryContactID and secondaryContactID are sent as plain integers; only the
        /// organization name is encrypted.
        /// </summary>
        public bool UpdateOrganizationContacts(string webServiceUrl, string organization, int primaryContactID, int secondaryContactID, out string output)
        {
            bool flag = false;
            output = string.Empty;
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.Bind(this, webServiceUrl);
            string v = string.Empty;
            try
            {
                string organizationEncrypted = ActivationKeyEncryptor.Encrypt(wsUtils, organization, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);
                if (!ServiceAvailabilityChecker.Check(this, webServiceUrl))
                {
                    string s = UpdateOrganizationContactsHttpCall.Invoke(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), organizationEncrypted, primaryContactID, secondaryContactID);
                    v = s;
                }
                else
                {
                    QlmService service = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetFlag(this), enableSoapExtension);
                    v = UpdateOrganizationContactsResultReader.Read(UpdateOrganizationContactsSoapCall.Invoke(service, QlmWebServiceUtils.soapExtension, organizationEncrypted, primaryContactID, secondaryContactID)).result;
                }
                ILicenseInfo license = LicenseInfoFactory.Create();
                flag = LicenseResponseParser.Parse(this, v, ref license, ref output);
            }
            catch (WebException e)
            {
                output = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), e, webServiceUrl);
            }
            return flag;
        }

        /// <summary>
        /// Unlike the update methods, the reply is parsed after the try block. A WebException
        /// message is therefore also fed to LicenseResponseParser, and that decides the return
        /// value. response keeps the raw reply, and the parser's message output is discarded.
        /// </summary>
        public bool UploadQueries(string webServiceUrl, string queriesXml, out string response)
        {
            response = string.Empty;
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.Bind(this, webServiceUrl);
            try
            {
                string queriesEncrypted = ActivationKeyEncryptor.Encrypt(wsUtils, queriesXml, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);
                if (!ServiceAvailabilityChecker.Check(this, webServiceUrl))
                {
                    response = UploadQueriesHttpCall.Invoke(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), queriesEncrypted);
                }
                else
                {
                    QlmService extensionUtils =  ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetFlag(this), enableSoapExtension);
                    response = UploadQueriesResultReader.Read(UploadQueriesSoapCall.Invoke(extensionUtils, QlmWebServiceUtils.soapExtension, queriesEncrypted)).result;
                }
            }
            catch (WebException e)
            {
                response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), e, webServiceUrl);
            }
            ILicenseInfo license = LicenseInfoFactory.Create();
            string decrypted = string.Empty;
            return LicenseResponseParser.Parse(this, response, ref license, ref decrypted);
        }

        /// <summary>
        /// Sends a fixed encrypted resource string as the filter, with lastQueriesUpdate passed in
        /// and updated.
        /// </summary>
        public void DownloadQueries(string webServiceUrl, ref DateTime lastQueriesUpdate, ref string dataSet, out string response)
        {
            response = string.Empty;
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.Bind(this, webServiceUrl);
            // dataSet is cleared at the start, so the caller's value is never sent, unlike in
            // GetOrganizations.
            dataSet = string.Empty;
            string a = string.Empty;
            try
            {
                string filterEncrypted = ActivationKeyEncryptor.Encrypt(wsUtils, StringResourceLookup.GetString(84393), KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);
                if (!ServiceAvailabilityChecker.Check(this, webServiceUrl))
                {
                    response = DownloadQueriesHttpCall.Invoke(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), filterEncrypted, ref lastQueriesUpdate, ref a);
                }
                else
                {
                    QlmService extensionUtils =  ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetFlag(this), enableSoapExtension);
                    try
                    {
                        // The extended request carries lastQueriesUpdate, and its response
                        // supplies the new value.
                        DownloadQueriesExRequest soapExtension =  DownloadQueriesExRequestFactory.Create(QlmWebServiceUtils.soapExtension, filterEncrypted, lastQueriesUpdate, a);
                        DownloadQueriesExResponse queries =  DownloadQueriesExResultReader.Read(DownloadQueriesExSoapCall.Invoke(extensionUtils, soapExtension));
                        a = queries.eDataSet;
                        response = queries.result;
                        lastQueriesUpdate = queries.lastQueriesUpdate;
                    }
                    catch (AggregateException exc)
                    {
                        // Only an AggregateException with this exact HResult leads to a second
                        // request using plain DownloadQueries. That request has no timestamp and
                        // leaves lastQueriesUpdate unchanged. Any other AggregateException is
                        // caught here, with a and response left as they were.
                        if (exc.HResult == -2146233088)
                        {
                            DownloadQueriesRequest request3 = DownloadQueriesRequestFactory.Create(QlmWebServiceUtils.soapExtension, filterEncrypted, a);
                            DownloadQueriesResponse response2 = DownloadQueriesResultReader.Read(DownloadQueriesSoapCall.Invoke(extensionUtils, request3));
                            a = response2.eDataSet;
                            response = response2.result;
                        }
                    }
                }
            }
            catch (WebException e)
            {
                response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), e, webServiceUrl);
            }
            string dataRowdecrypted = string.Empty;
            // Decrypts whatever encrypted data set was collected into dataSet, even after an
            // error, and discards the second output.
            WebServiceCaller.DecryptResult(wsUtils, a, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding, ref dataSet, ref dataRowdecrypted);
        }

    }
}
