/*
 * Sends administrative requests to a license web service and returns its reply: updating or
 * deleting a user account, uploading vendors or e-commerce providers, and running several data-set
 * queries. Every method follows the same order. It initializes the service state, configures the
 * endpoint for the given URL and encrypts the main argument with the admin key read from wsUtils
 * and encryptionEncoding. It then sends that argument over a direct HTTP call when
 * ConnectionChecker reports true, or over a SOAP client otherwise. A WebException from the call
 * becomes a response string through WebExceptionHandler instead of being thrown, and the data-set
 * methods return the raw reply without parsing it.
 */
using System;
using System.Net;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns the parser's verdict on the server reply; message receives whatever text the
        /// parser writes into it, and stays empty if the parser writes none.
        /// </summary>
        public bool UpdateUserAccount(string webServiceUrl, string userAccountName, QlmAspService.QlmUserAccount ua, out string message)
        {
            message = string.Empty;

            var result = string.Empty;

            // Initialization and endpoint configuration run outside the try block, so a
            // WebException raised here reaches the caller rather than the handler below.
            ServiceInitializer.Initialize(this);

            OrganizationEndpointConfigurer.Configure(this, webServiceUrl);

            try
            {
                // The account name is encrypted before the branch, so both transports send the
                // same ciphertext; the admin key is read from wsUtils on every call.
                var userAccount = InstanceHolder381.Encrypt(wsUtils, userAccountName, AdminKeyReader.ReadKey(wsUtils), encryptionEncoding);

                // The transport is chosen per call: true sends a direct HTTP request to the URL
                // resolved by EndpointResolver, and anything else builds a SOAP client with the
                // proxy credentials and the enableSoapExtension setting.
                if (ConnectionChecker.CheckConnection(this, webServiceUrl) == true)
                {
                    result = UpdateUserAccountHttpCall.Send(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), userAccount, ua);
                }
                else
                {
                    var m = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);

                    // The ua object is passed as given; only the account name is encrypted, and
                    // only the result string of the SOAP reply is kept.
                    result = UpdateUserAccountSoapResult.Get(UpdateUserAccountSoapCall.Invoke(m, QlmWebServiceUtils.soapExtension, userAccount, ua)).result;
                }
            }
            catch (WebException ex)
            {
                // Only WebException is caught; the handler's text replaces result so parsing below
                // still runs, and any other exception type propagates to the caller.
                result = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
            }

            // A fresh license info object is passed by ref because the parser requires one;
            // whatever the parser puts in it is dropped when the method returns.
            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();

            var parsedOK = LicenseResponseParser.Parse(this, result, ref licenseInfo, ref message);

            return parsedOK;
        }

        /// <summary>
        /// Same sequence as UpdateUserAccount, but the payload is only the encrypted account name;
        /// true means the parser accepted the reply.
        /// </summary>
        public bool DeleteUserAccount(string webServiceUrl, string userAccountName, out string message)
        {
            message = string.Empty;

            var result = string.Empty;

            ServiceInitializer.Initialize(this);

            OrganizationEndpointConfigurer.Configure(this, webServiceUrl);

            try
            {
                var userAccount = InstanceHolder381.Encrypt(wsUtils, userAccountName, AdminKeyReader.ReadKey(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, webServiceUrl) == true)
                {
                    result = DeleteUserAccountHttpCall.Send(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), userAccount);
                }
                else
                {
                    var m = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);

                    result = DeleteUserAccountSoapResult.Get(DeleteUserAccountSoapCall.Invoke(m, QlmWebServiceUtils.soapExtension, userAccount)).result;
                }
            }
            catch (WebException ex)
            {
                result = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();

            var parsedOK = LicenseResponseParser.Parse(this, result, ref licenseInfo, ref message);

            return parsedOK;

        }


        /// <summary>
        /// Unlike the account methods, this configures the endpoint through ServiceUrlConfigurator
        /// and hands back the raw reply in response; lastVendorUpdate is sent as given alongside
        /// the encrypted XML.
        /// </summary>
        public bool UploadVendors(string webServiceUrl, string vendorsXml, DateTime lastVendorUpdate, out string response)
        {
            response = string.Empty;

            ServiceInitializer.Initialize(this);

            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                var directory = InstanceHolder381.Encrypt(wsUtils, vendorsXml, AdminKeyReader.ReadKey(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, webServiceUrl) == true)
                {
                    response = VendorsHttpCall.Send(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), directory, lastVendorUpdate);
                }
                else
                {
                    var serviceClient = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);

                    response = VendorsSoapResult.Get(VendorsSoapCall.Invoke(serviceClient, QlmWebServiceUtils.soapExtension, directory, lastVendorUpdate)).result;
                }
            }
            catch (WebException ex)
            {
                // On a WebException, response holds the handler's text, and that same text is what
                // the parser judges below.
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
            }

            // The parser's message is kept local here, so callers see only the raw response and
            // the boolean.
            string message = string.Empty;

            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();

            var isSuccess = LicenseResponseParser.Parse(this, response, ref licenseInfo, ref message);

            return isSuccess;
        }

        /// <summary>
        /// Mirrors UploadVendors without a timestamp: the encrypted providers XML is the only
        /// payload, and the return value is the parser's verdict on the reply.
        /// </summary>
        public bool UploadECommerceProviders(string webServiceUrl, string providersXml, out string response)
        {
            response = string.Empty;

            ServiceInitializer.Initialize(this);

            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                var directory = InstanceHolder381.Encrypt(wsUtils, providersXml, AdminKeyReader.ReadKey(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, webServiceUrl) == true)
                {
                    response = ECommerceProvidersHttpCall.Send(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), directory);
                }
                else
                {
                    var serviceClient = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);

                    response = ECommerceProvidersSoapResult.Get(ECommerceProvidersSoapCall.Invoke(serviceClient, QlmWebServiceUtils.soapExtension, directory)).result;
                }
            }
            catch (WebException ex)
            {
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
            }

            string message = string.Empty;

            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();

            var isSuccess = LicenseResponseParser.Parse(this, response, ref licenseInfo, ref message);

            return isSuccess;
        }

        /// <summary>
        /// This method does not clear dataSet before the call, so the caller's incoming value goes
        /// into the HTTP call and into the SOAP request; response holds the raw reply or the
        /// handler's error text.
        /// </summary>
        public void GetDataSetFromFeatures(string webServiceUrl, string features, LicenseInfo licenseInfoFilter, string featureOperator, ref string dataSet, out string response)
        {
            response = string.Empty;

            ServiceInitializer.Initialize(this);

            OrganizationEndpointConfigurer.Configure(this, webServiceUrl);

            try
            {
                var feat = InstanceHolder381.Encrypt(wsUtils, features, AdminKeyReader.ReadKey(wsUtils), encryptionEncoding);

                string filterExpression = string.Empty;
                // A null filter object leaves filterExpression empty, and that empty string is
                // what both transports receive.
                bool isLicenseInfoFilterSet = licenseInfoFilter == null ? false : true;

                if (isLicenseInfoFilterSet)
                {
                    filterExpression = LicenseFilterBuilder.CreateFilter(licenseInfoFilter);
                }

                if (ConnectionChecker.CheckConnection(this, webServiceUrl) == true)
                {
                    // The HTTP call fills dataSet through its ref parameter, while the SOAP branch
                    // copies it from the result object below.
                    response = DataSetFromFeaturesHttpCall.Send(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), feat, filterExpression, featureOperator, ref dataSet);
                }
                else
                {
                    var serviceClient = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);

                    var request = DataSetFromFeaturesRequestFactory.Create(QlmWebServiceUtils.soapExtension, feat, filterExpression, featureOperator, dataSet);

                    var result = DataSetFromFeaturesSoapResult.Get(DataSetFromFeaturesSoapCall.Invoke(serviceClient, request));

                    response = result.result;

                    // dataSet is overwritten with whatever the SOAP result carries, replacing the
                    // value the caller passed in.
                    dataSet = result.dataSet;
                }
            }
            catch (WebException ex)
            {
                // A WebException puts the handler's text in response and leaves dataSet as it
                // stood when the exception was raised.
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Queries a fixed table: the table name comes from StringTable rather than from the
        /// caller, and only filter is supplied by the caller.
        /// </summary>
        public void GetDataSet(string webServiceUrl, string filter, ref string dataSet, out string response)
        {
            response = string.Empty;

            // Clearing dataSet first means the caller's incoming value is never sent, so the SOAP
            // request below always carries an empty string here.
            dataSet = string.Empty;

            ServiceInitializer.Initialize(this);

            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                // A blank filter skips the trim-and-prefix step below and is sent unchanged.
                bool isFilterSet = !StringHelper.IsBlank(filter);

                if (isFilterSet)
                {
                    filter = StreamReaderFactory.Trim(filter);

                    // The prefix test runs on the normalized copy, but the trimmed filter itself
                    // is what gets formatted, so normalization only affects the decision.
                    var proceed = !SelfHolder317.StartsWith(StringNormalizer.Normalize(filter), StringTable.Resolve(73172));

                    if (proceed)
                    {
                        // A filter that does not already begin with the resolved prefix is wrapped
                        // by the resolved format; a filter that does begin with it is sent trimmed
                        // but otherwise untouched.
                        filter = StringJoiner.Format(StringTable.Resolve(72777), filter);
                    }
                }

                // The fixed table name is encrypted the same way caller-supplied arguments are in
                // the other methods.
                var table = InstanceHolder381.Encrypt(wsUtils, StringTable.Resolve(72249), AdminKeyReader.ReadKey(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, webServiceUrl) == true)
                {
                    response = DataSetHttpCall.Send(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), table, filter, ref dataSet);
                }
                else
                {
                    var serviceClient = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);

                    var request = DataSetRequestFactory.Create(QlmWebServiceUtils.soapExtension, table, filter, dataSet);

                    var result = DataSetSoapResult.Get(DataSetSoapCall.Invoke(serviceClient, request));

                    response = result.result;

                    dataSet = result.dataSet;
                }
            }
            catch (WebException ex)
            {
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Same flow as GetDataSet, except the caller names the table, which is encrypted before
        /// sending, and the prefix and format strings come from different StringTable entries.
        /// </summary>
        public void GetDataSetEx(string webServiceUrl, string table, string filter, ref string dataSet, out string response)
        {
            response = string.Empty;

            dataSet = string.Empty;

            ServiceInitializer.Initialize(this);

            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                bool isFilterSet = !StringHelper.IsBlank(filter);

                if (isFilterSet)
                {
                    filter = StreamReaderFactory.Trim(filter);

                    // The same trim, test and wrap sequence as GetDataSet applies, using this
                    // method's own resolved strings.
                    var proceed = !SelfHolder317.StartsWith(StringNormalizer.Normalize(filter), StringTable.Resolve(70089));

                    if (proceed)
                    {
                        filter = StringJoiner.Format(StringTable.Resolve(69691), filter);
                    }
                }

                var tbl = InstanceHolder381.Encrypt(wsUtils, table, AdminKeyReader.ReadKey(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, webServiceUrl) == true)
                {
                    // Shares DataSetHttpCall and DataSetRequestFactory with GetDataSet, so the two
                    // differ only in where the table name and the filter strings come from.
                    response = DataSetHttpCall.Send(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), tbl, filter, ref dataSet);
                }
                else
                {
                    var serviceClient = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);

                    var request = DataSetRequestFactory.Create(QlmWebServiceUtils.soapExtension, tbl, filter, dataSet);

                    var result = DataSetSoapResult.Get(DataSetSoapCall.Invoke(serviceClient, request));

                    response = result.result;

                    dataSet = result.dataSet;
                }
            }
            catch (WebException ex)
            {
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Adds maxRecords, distinctFieldValue and uniqueIDField, which are passed as given to both
        /// transports; endpoint setup goes through OrganizationEndpointConfigurer, as in the
        /// account and feature methods.
        /// </summary>
        public void GetDataSetEx2(string webServiceUrl, string table, string filter, int maxRecords, string distinctFieldValue, string uniqueIDField, ref string dataSet, out string response)
        {
            response = string.Empty;

            dataSet = string.Empty;

            ServiceInitializer.Initialize(this);

            OrganizationEndpointConfigurer.Configure(this, webServiceUrl);

            try
            {
                bool isFilterSet = !StringHelper.IsBlank(filter);

                if (isFilterSet)
                {
                    filter = StreamReaderFactory.Trim(filter);

                    var proceed = !SelfHolder317.StartsWith(StringNormalizer.Normalize(filter), StringTable.Resolve(70455));

                    if (proceed)
                    {
                        filter = StringJoiner.Format(StringTable.Resolve(70149), filter);
                    }
                }

                // Only the table name is encrypted; the filter and the three extra arguments are
                // sent as plain values.
                var tbl = InstanceHolder381.Encrypt(wsUtils, table, AdminKeyReader.ReadKey(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, webServiceUrl) == true)
                {
                    response = DataSetEx2HttpCall.Send(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), tbl, filter, maxRecords, distinctFieldValue, uniqueIDField, ref dataSet);
                }
                else
                {
                    var serviceClient = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);

                    // The request object carries the cleared dataSet, so the server receives an
                    // empty string in that field.
                    var request = DataSetEx2RequestFactory.Create(QlmWebServiceUtils.soapExtension, tbl, filter, maxRecords, distinctFieldValue, uniqueIDField, dataSet);

                    var result = DataSetEx2SoapResult.Get(DataSetEx2SoapCall.Invoke(serviceClient, request));

                    response = result.result;

                    dataSet = result.dataSet;
                }
            }
            catch (WebException ex)
            {
                // No parser runs here, so callers must inspect response themselves to tell a
                // server reply from the handler's error text.
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
            }
        }

    }
}
