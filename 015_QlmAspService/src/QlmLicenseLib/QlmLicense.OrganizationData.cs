#if (!PocketPC)

using System;
using System.Security;
using QlmLicenseLib;

#region QlmLicenseLib

namespace QlmLicenseLib
{
    /// <summary>
    /// Class QlmLicense
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Downloads all the organizations.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="lastUpdate">The last update.</param>
        /// <param name="dataSet">The data set.</param>
        /// <param name="response">The response.</param>
        public void DownloadOrganizations(string webServiceUrl,
					  ref DateTime lastUpdate,
					  ref string dataSet,
					  out string response)
        {
            string ds = string.Empty;

            SessionHelper.EnsureLicenseLoaded(this);
            ServiceAuthenticator.ResetConnection(this, webServiceUrl);

            response = string.Empty;

            try
            {
                string xml = LicenseKeyEncryptor.EncryptXml(wsUtils, StringDecoder.GetMessage(484596),
                                                         EncryptionKeyProvider2.GetEncryptionKey(wsUtils), encryptionEncoding);
                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                {
                    response = QlmAspService.QlmServiceSoapClient.DownloadOrganizations(ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), xml, ref lastUpdate, ref ds);
                }
                else
                {
                    QlmWebService.QlmService client = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension);
                    var result = client.DownloadOrganizations(new QlmAspService.DownloadOrganizationsRequest(QlmWebServiceUtils.soapExtension, xml, lastUpdate, ds));

                    response = result.Body.result;
                    lastUpdate = result.Body.lastUpdate;
                    ds = result.Body.eDataSet;
                }
            }
            catch (System.Net.WebException ex)
            {
                //Try and get the error message from the actual service
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
            }
            catch (Exception ex)
            {
                //Otherwise use whatever message was returned from Web
                response = QlmWebServiceSupport.UseOriginalWebErrorMessage(ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
            }

            string parseFailedReason = string.Empty;

            //Decrypt and covert dataset to string
            QlmWebServiceSupport.ConvertDataSetToString(wsUtils, ds, EncryptionKeyProvider2.GetEncryptionKey(wsUtils), encryptionEncoding, ref dataSet, ref parseFailedReason);
        }

        /// <summary>
        /// Gets the organizations.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="dataSet">The data set.</param>
        /// <param name="response">The response.</param>
        public void GetOrganizations(string webServiceUrl,
					  string filter,
					  ref string dataSet,
					  out string response)
        {
            string ds = string.Empty;

            SessionHelper.EnsureLicenseLoaded(this);
            ServiceAuthenticator.ResetConnection(this, webServiceUrl);

            response = string.Empty;

            try
            {
                string xml = LicenseKeyEncryptor.EncryptXml(wsUtils, filter,
                                                        EncryptionKeyProvider2.GetEncryptionKey(wsUtils), encryptionEncoding);
                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                {
                    response = QlmAspService.QlmServiceSoapClient.GetOrganizations(ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), xml, ref ds);
                }
                else
                {
                    QlmWebService.QlmService client = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension);
                    var result = client.GetOrganizations(new QlmAspService.GetOrganizationsRequest(QlmWebServiceUtils.soapExtension, xml, ds));

                    response = result.Body.result;
                    ds = result.Body.eDataSet;
                }
            }
            catch (System.Net.WebException ex)
            {
                //Try and get the error message from the actual service
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
            }

            string parseFailedReason = string.Empty;

            //Decrypt and covert dataset to string
            QlmWebServiceSupport.ConvertDataSetToString(wsUtils, ds, EncryptionKeyProvider2.GetEncryptionKey(wsUtils), encryptionEncoding, ref dataSet, ref parseFailedReason);
        }

        /// <summary>
        /// Updates the customers organization by domain.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="organization">The organization.</param>
        /// <param name="output">The output.</param>
        /// <returns>True or false.</returns>
        public bool UpdateCustomersOrganizationByDomain(string webServiceUrl,
						string organization,
						out string output)
        {
            string response = string.Empty;
            bool success = false;
            ILicenseInfo wsi;

            SessionHelper.EnsureLicenseLoaded(this);
            ServiceAuthenticator.ResetConnection(this, webServiceUrl);

            output = string.Empty;

            try
            {
                string xml = LicenseKeyEncryptor.EncryptXml(wsUtils, organization,
                                                         EncryptionKeyProvider2.GetEncryptionKey(wsUtils), encryptionEncoding);
                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                {
                    response = QlmAspService.QlmServiceSoapClient.UpdateCustomersOrganizationByDomain(ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), xml);
                }
                else
                {
                    QlmWebService.QlmService client = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension);
                    response = client.UpdateCustomersOrganizationByDomain(new QlmAspService.UpdateCustomersOrganizationByDomainRequest(QlmWebServiceUtils.soapExtension, xml)).Body.result;
                }

                wsi = LicenseInfoFactory.CreateLicenseInfo();

                success = LicenseValidator2.TryParseResponse(this, response, ref wsi, ref output);
            }
            catch (System.Net.WebException ex)
            {
                //Try and get the error message from the actual service
                output = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
            }

            return success;
        }

        /// <summary>
        /// Updates the customer organization.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="organization">The organization.</param>
        /// <param name="customerEmail">The customer email.</param>
        /// <param name="output">The output.</param>
        /// <returns>True or false.</returns>
        public bool UpdateCustomerOrganization(string webServiceUrl,
						string organization,
						string customerEmail,
						out string output)
        {
            string response = string.Empty;
            bool success = false;
			ILicenseInfo wsi;

            SessionHelper.EnsureLicenseLoaded(this);
            ServiceAuthenticator.ResetConnection(this, webServiceUrl);

            output = string.Empty;

            try
            {
                string xml = LicenseKeyEncryptor.EncryptXml(wsUtils, organization,
                                                         EncryptionKeyProvider2.GetEncryptionKey(wsUtils), encryptionEncoding);
                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                {
                    response = QlmAspService.QlmServiceSoapClient.UpdateCustomerOrganization(ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), xml, customerEmail);
                }
                else
                {
                    QlmWebService.QlmService client = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension);
                    response = client.UpdateCustomerOrganization(new QlmAspService.UpdateCustomerOrganizationRequest(QlmWebServiceUtils.soapExtension, xml, customerEmail)).Body.result;
                }

				wsi = LicenseInfoFactory.CreateLicenseInfo();

                success = LicenseValidator2.TryParseResponse(this, response, ref wsi, ref output);
            }
            catch (System.Net.WebException ex)
            {
                //Try and get the error message from the actual service
                output = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
            }

            return success;
        }

        /// <summary>
        /// Updates the organization contacts.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="organization">The organization.</param>
        /// <param name="primaryContactID">The primary contact ID.</param>
        /// <param name="secondaryContactID">The secondary contact ID.</param>
        /// <param name="output">The output.</param>
        /// <returns>True or false.</returns>
        public bool UpdateOrganizationContacts(string webServiceUrl,
						string organization,
						int primaryContactID,
						int secondaryContactID,
						out string output)
        {
            string response = string.Empty;
            bool success = false;
			ILicenseInfo wsi;

            SessionHelper.EnsureLicenseLoaded(this);
            ServiceAuthenticator.ResetConnection(this, webServiceUrl);

            output = string.Empty;

            try
            {
                string xml = LicenseKeyEncryptor.EncryptXml(wsUtils, organization,
                                                         EncryptionKeyProvider2.GetEncryptionKey(wsUtils), encryptionEncoding);
                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                {
                    response = QlmAspService.QlmServiceSoapClient.UpdateOrganizationContacts(ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), xml, primaryContactID, secondaryContactID);
                }
                else
                {
                    QlmWebService.QlmService client = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension);
                    response = client.UpdateOrganizationContacts(new QlmAspService.UpdateOrganizationContactsRequest(QlmWebServiceUtils.soapExtension, xml, primaryContactID, secondaryContactID)).Body.result;
                }

				wsi = LicenseInfoFactory.CreateLicenseInfo();

                success = LicenseValidator2.TryParseResponse(this, response, ref wsi, ref output);
            }
            catch (System.Net.WebException ex)
            {
                //Try and get the error message from the actual service
                output = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
            }

            return success;
        }

        /// <summary>
        /// Uploads the queries.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="queriesXml">The queries XML.</param>
        /// <param name="response">The response.</param>
        /// <returns>True or false.</returns>
        public bool UploadQueries(string webServiceUrl,
						string queriesXml,
						out string response)
        {
            string serverResponse = string.Empty;

            response = string.Empty;

            SessionHelper.EnsureLicenseLoaded(this);
            ServiceAuthenticator.ResetConnection(this, webServiceUrl);

            try
            {
                string xml = LicenseKeyEncryptor.EncryptXml(wsUtils, queriesXml,
                                                         EncryptionKeyProvider2.GetEncryptionKey(wsUtils), encryptionEncoding);
                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                {
                    response = QlmAspService.QlmServiceSoapClient.UploadQueries(ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), xml);
                }
                else
                {
                    QlmWebService.QlmService client = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension);
                    response = client.UploadQueries(new QlmAspService.UploadQueriesRequest(QlmWebServiceUtils.soapExtension, xml)).Body.result;
                }
            }
            catch (System.Net.WebException ex)
            {
                //Try and get the error message from the actual service
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
            }

            ILicenseInfo wsi = LicenseInfoFactory.CreateLicenseInfo();

            if (LicenseValidator2.TryParseResponse(this, response, ref wsi, ref serverResponse))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Downloads the queries.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="lastQueriesUpdate">The last queries update.</param>
        /// <param name="dataSet">The data set.</param>
        /// <param name="response">The response.</param>
        public void DownloadQueries(string webServiceUrl,
						ref DateTime lastQueriesUpdate,
						ref string dataSet,
						out string response)
        {
            string ds = string.Empty;

            response = string.Empty;
            dataSet = string.Empty;

            SessionHelper.EnsureLicenseLoaded(this);
            ServiceAuthenticator.ResetConnection(this, webServiceUrl);

            try
            {
                string xml = LicenseKeyEncryptor.EncryptXml(wsUtils, StringDecoder.GetMessage(483399),
                                                         EncryptionKeyProvider2.GetEncryptionKey(wsUtils), encryptionEncoding);
                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                {
                    response = QlmAspService.QlmServiceSoapClient.DownloadQueriesEx(ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), xml, ref lastQueriesUpdate, ref ds);
                }
                else
                {
                    var credentials = ProxyFactoryHelper.GetCredentials(this);
                    QlmWebService.QlmService client = ServiceClientFactory.CreateService(this, webServiceUrl, credentials, enableSoapExtension);

                    try
                    {
                        var request = new QlmAspService.DownloadQueriesExRequest(QlmWebServiceUtils.soapExtension, xml, lastQueriesUpdate, ds);

                        var result = client.DownloadQueriesEx(request);

                        ds = result.Body.eDataSet;

                        response = result.Body.result;

                        lastQueriesUpdate = result.Body.lastQueriesUpdate;
                    }
                    catch (AggregateException ex)
                    {
                        if (ex.HResult == unchecked((int)0x80131500))
                        {
                            var request2 = new QlmAspService.DownloadQueriesRequest(QlmWebServiceUtils.soapExtension, xml, ds);

                            var result2 = client.DownloadQueries(request2);

                            ds = result2.Body.eDataSet;

                            response = result2.Body.result;
                        }
                        else
                        {
                            response = QlmWebServiceSupport.UseOriginalWebErrorMessage(ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
                        }
                    }
                }
            }
            catch (System.Net.WebException ex)
            {
                //Try and get the error message from the actual service
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
            }

            string parseFailedReason = string.Empty;

            //Decrypt and covert dataset to string
            QlmWebServiceSupport.ConvertDataSetToString(wsUtils, ds, EncryptionKeyProvider2.GetEncryptionKey(wsUtils), encryptionEncoding, ref dataSet, ref parseFailedReason);
        }

        /// <summary>
        /// Downloads the vendors.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="lastVendorUpdate">The last vendor update.</param>
        /// <param name="dataSet">The data set.</param>
        /// <param name="response">The response.</param>
        public void DownloadVendors(string webServiceUrl,
						ref DateTime lastVendorUpdate,
						ref string dataSet,
						out string response)
        {
            string ds = string.Empty;

            SessionHelper.EnsureLicenseLoaded(this);
            ServiceAuthenticator.ResetConnection(this, webServiceUrl);

            response = string.Empty;

            try
            {
                string xml = LicenseKeyEncryptor.EncryptXml(wsUtils, StringDecoder.GetMessage(483653),
                                                         EncryptionKeyProvider2.GetEncryptionKey(wsUtils), encryptionEncoding);
                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                {
                    response = QlmAspService.QlmServiceSoapClient.DownloadVendors(ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), xml, ref lastVendorUpdate, ref ds);
                }
                else
                {
                    QlmWebService.QlmService client = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension);
                    var result = client.DownloadVendors(new QlmAspService.DownloadVendorsRequest(QlmWebServiceUtils.soapExtension, xml, lastVendorUpdate, ds));

                    response = result.Body.result;
                    lastVendorUpdate = result.Body.lastVendorUpdate;
                    ds = result.Body.eDataSet;
                }
            }
            catch (System.Net.WebException ex)
            {
                //Try and get the error message from the actual service
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
            }

            string parseFailedReason = string.Empty;

            //Decrypt and covert dataset to string
            QlmWebServiceSupport.ConvertDataSetToString(wsUtils, ds, EncryptionKeyProvider2.GetEncryptionKey(wsUtils), encryptionEncoding, ref dataSet, ref parseFailedReason);
        }

        /// <summary>
        /// Gets the product by vendor product ID.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="vendorProductID">The vendor product ID.</param>
        /// <param name="productID">The product ID.</param>
        /// <param name="major">The major.</param>
        /// <param name="minor">The minor.</param>
        public void GetProductByVendorProductID(string webServiceUrl,
						string vendorProductID,
						out int productID,
						out int major,
						out int minor)
        {
            string ignored = string.Empty;

            minor = -1;
            major = -1;
            productID = -1;

            SessionHelper.EnsureLicenseLoaded(this);
            ServiceAuthenticator.ResetConnection(this, webServiceUrl);

            try
            {
                string xml = LicenseKeyEncryptor.EncryptXml(wsUtils, StringDecoder.GetMessage(483841),
                                                         EncryptionKeyProvider2.GetEncryptionKey(wsUtils), encryptionEncoding);
                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                {
                    QlmAspService.QlmServiceSoapClient.GetProductByVendorProductID(ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), xml, ref productID, ref major, ref minor, ref ignored);
                }
                else
                {
                    QlmWebService.QlmService client = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension);

                    var result = client.GetProductByVendorProductID(new QlmAspService.GetProductByVendorProductIDRequest(QlmWebServiceUtils.soapExtension, vendorProductID));

                    productID = result.Body.productID;
                    minor = result.Body.minor;
                    major = result.Body.major;
                    ignored = result.Body.result;
                }
            }
            catch (System.Net.WebException)
            {
                //Ignore!
            }
        }
    }
}

#endregion

#endif
