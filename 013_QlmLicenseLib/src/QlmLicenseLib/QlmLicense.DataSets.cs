/*
 * Sends account deletions, vendor and e-commerce provider uploads, and data set queries to a
 * licensing web service, then returns the server's reply. Each method follows the same order: call
 * HolderNode148.Prepare, check the URL, encrypt the main payload with the key from HolderNode183,
 * then use HolderNode150.IsSecure to pick one of two transports. The secure branch hands the URL
 * from HolderNode151 to a requester helper. The other branch builds a QlmService proxy and makes a
 * request and response pair. A WebException on either path is turned into a formatted error string
 * in place of the server reply.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using QlmLicenseLib.QlmWebService;
using System.Text.Json;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns what HolderNode180.ParseResult reports for the server reply, and passes its
        /// message back through the out parameter.
        /// </summary>
        public bool DeleteUserAccount(string webServiceUrl, string userAccountName, out string message)
        {
            string response = string.Empty;
            ILicenseInfo licenseInfo;

            bool functionReturnValue = false;
            message = string.Empty;
            // Preparation and URL validation run before the try block, so any exception they throw
            // reaches the caller; only a WebException inside the try is caught.
            HolderNode148.Prepare(this);
            AuthenticationUrlValidator.Validate(this, webServiceUrl);
            try
            {
                // Only the account name is encrypted. The same encrypted value goes to whichever
                // transport is chosen below.
                var tap = PayloadEncryptor.Encrypt(wsUtils, userAccountName, HolderNode183.GetEncryptionKey(wsUtils), encryptionEncoding);
                // The secure branch passes only the URL resolved by HolderNode151. The proxy
                // branch instead passes the original URL, together with the options from
                // HolderNode153 and the enableSoapExtension field.
                if (HolderNode150.IsSecure(this, webServiceUrl))
                {
                    response = AccountDeleteInvoker.Invoke(this, HolderNode151.GetServiceUrl(this, webServiceUrl), tap);
                }
                else
                {
                    // The proxy is built with the instance's enableSoapExtension flag. The static
                    // QlmWebServiceUtils.soapExtension is passed separately to the request builder
                    // on the next line.
                    QlmWebService.QlmService s = HolderNode154.CreateService(this, webServiceUrl, HolderNode153.GetOptions(this), enableSoapExtension);
                    response = AccountDeleteResponseReader.Read(AccountDeleteRequestBuilder.Execute(s, QlmWebServiceUtils.soapExtension, tap)).result;
                }
            }
            catch (WebException ex)
            {
                // The formatted error takes the place of the server reply, so ParseResult below
                // handles network failures and service replies the same way.
                response = HolderNode182.FormatError(this, HolderNode181.GetMessage(), ex, webServiceUrl);
            }
            // A fresh license info object is needed as the ref target for ParseResult; the method
            // does not return it.
            licenseInfo = LicenseInfoFactory.Create();
            // Both a reply and an error string reach this line, so the returned bool depends only
            // on how ParseResult reads that text.
            functionReturnValue = HolderNode180.ParseResult(this, response, ref licenseInfo, ref message);
            return functionReturnValue;
        }

        /// <summary>
        /// Unlike DeleteUserAccount, the out value is the raw reply or error text, not the parsed
        /// message; the bool still comes from ParseResult.
        /// </summary>
        public bool UploadVendors(string webServiceUrl, string vendorsXml, DateTime lastVendorUpdate, out string response)
        {
            ILicenseInfo licenseInfo;

            bool functionReturnValue = false;
            // Receives ParseResult's message but is never returned, so callers only see the raw
            // response.
            string message = string.Empty;
            response = string.Empty;
            HolderNode148.Prepare(this);
            HolderNode149.CheckUrl(this, webServiceUrl);
            try
            {
                var tap = PayloadEncryptor.Encrypt(wsUtils, vendorsXml, HolderNode183.GetEncryptionKey(wsUtils), encryptionEncoding);
                if (HolderNode150.IsSecure(this, webServiceUrl))
                {
                    // lastVendorUpdate travels unencrypted next to the encrypted vendor XML, on
                    // both transports.
                    response = VendorUploader.Upload(this, HolderNode151.GetServiceUrl(this, webServiceUrl), tap, lastVendorUpdate);
                }
                else
                {
                    QlmWebService.QlmService s = HolderNode154.CreateService(this, webServiceUrl, HolderNode153.GetOptions(this), enableSoapExtension);
                    response = VendorUploadResponseReader.Read(VendorUploadRequestBuilder.Execute(s, QlmWebServiceUtils.soapExtension, tap, lastVendorUpdate)).result;
                }
            }
            catch (WebException ex)
            {
                response = HolderNode182.FormatError(this, HolderNode181.GetMessage(), ex, webServiceUrl);
            }
            licenseInfo = LicenseInfoFactory.Create();
            functionReturnValue = HolderNode180.ParseResult(this, response, ref licenseInfo, ref message);
            return functionReturnValue;
        }

        /// <summary>
        /// Same flow as UploadVendors, but with no timestamp, and the provider XML is the only
        /// encrypted value.
        /// </summary>
        public bool UploadECommerceProviders(string webServiceUrl, string providersXml, out string response)
        {
            ILicenseInfo licenseInfo;

            bool functionReturnValue = false;
            string message = string.Empty;
            response = string.Empty;
            HolderNode148.Prepare(this);
            HolderNode149.CheckUrl(this, webServiceUrl);
            try
            {
                var tap = PayloadEncryptor.Encrypt(wsUtils, providersXml, HolderNode183.GetEncryptionKey(wsUtils), encryptionEncoding);
                if (HolderNode150.IsSecure(this, webServiceUrl))
                {
                    response = ECommerceUploader.Upload(this, HolderNode151.GetServiceUrl(this, webServiceUrl), tap);
                }
                else
                {
                    QlmWebService.QlmService s = HolderNode154.CreateService(this, webServiceUrl, HolderNode153.GetOptions(this), enableSoapExtension);
                    response = ECommerceUploadResponseReader.Read(ECommerceUploadRequestBuilder.Execute(s, QlmWebServiceUtils.soapExtension, tap)).result;
                }
            }
            catch (WebException ex)
            {
                response = HolderNode182.FormatError(this, HolderNode181.GetMessage(), ex, webServiceUrl);
            }
            licenseInfo = LicenseInfoFactory.Create();
            functionReturnValue = HolderNode180.ParseResult(this, response, ref licenseInfo, ref message);
            return functionReturnValue;
        }
        /// <summary>
        /// Leaves the incoming dataSet in place, so its value is sent in the proxy request. The
        /// server's data set replaces it on success, and it is left unchanged when a WebException
        /// occurs.
        /// </summary>
        public void GetDataSetFromFeatures(string webServiceUrl, string features, LicenseInfo licenseInfoFilter, string featureOperator, ref string dataSet, out string response)
        {
            response = string.Empty;
            HolderNode148.Prepare(this);
            AuthenticationUrlValidator.Validate(this, webServiceUrl);
            try
            {
                // The features parameter is overwritten with its encrypted form, so the plain text
                // is no longer available later in the method.
                features = PayloadEncryptor.Encrypt(wsUtils, features, HolderNode183.GetEncryptionKey(wsUtils), encryptionEncoding);
                string licenseInfoFilterXml = string.Empty;

                // A null filter is not serialized, and an empty string is sent instead.
                bool exportFilter = licenseInfoFilter != null;
                //Create the Filter
                if (exportFilter)
                {
                    licenseInfoFilterXml = FeatureFilterSerializer.Serialize(licenseInfoFilter);
                }
                if (HolderNode150.IsSecure(this, webServiceUrl))
                {
                    // The secure requester fills dataSet through the ref argument and returns the
                    // result text. The proxy branch copies both fields from the response object
                    // itself.
                    response = FeatureDataSetRequester.Request(this, HolderNode151.GetServiceUrl(this, webServiceUrl), features, licenseInfoFilterXml, featureOperator, ref dataSet);
                }
                else
                {
                    QlmWebService.QlmService s = HolderNode154.CreateService(this, webServiceUrl, HolderNode153.GetOptions(this), enableSoapExtension);
                    // featureOperator and the filter XML are sent unencrypted; only the features
                    // string is encrypted.
                    QlmAspService.GetDataSetFromFeaturesRequest request1 = FeatureDataSetRequestBuilder.Build(QlmWebServiceUtils.soapExtension, features, licenseInfoFilterXml, featureOperator, dataSet);
                    QlmAspService.GetDataSetFromFeaturesResponse response1 = FeatureDataSetResultReader.Read(FeatureDataSetInvoker.Invoke(s, request1));
                    dataSet = response1.dataSet;
                    response = response1.result;
                }
            }
            catch (WebException ex)
            {
                response = HolderNode182.FormatError(this, HolderNode181.GetMessage(), ex, webServiceUrl);
            }
        }
        /// <summary>
        /// dataSet is cleared at the start, so whatever the caller passed in is never sent, and it
        /// stays empty if the call fails.
        /// </summary>
        public void GetDataSet(string webServiceUrl, string filter, ref string dataSet, out string response)
        {
            bool useInsIDFilter = false, secure = false;
            response = string.Empty;
            dataSet = string.Empty;
            HolderNode148.Prepare(this);
            HolderNode149.CheckUrl(this, webServiceUrl);
            try
            {
                // A null or empty filter skips cleaning and prefixing and is forwarded unchanged.
                if (!StringChecks.IsNullOrEmpty(filter))
                {
                    filter = HolderNode406.Clean(filter);
                    // The filter is compared to a table string only after normalizing. If the two
                    // match, the cleaned filter is sent as is. Any other filter gets a fixed table
                    // string prepended before it is sent.
                    useInsIDFilter = !FileAccessChecker.AreEqual(FilterNormalizer.Normalize(filter), StringTable.Get(129765));
                    if (useInsIDFilter) filter = StringConcatenator.Concat(StringTable.Get(129699), filter);
                }
                // The encrypted payload is a fixed table string, not a caller value. GetDataSetEx
                // uses the same requester but encrypts the caller's table name instead.
                var tde = PayloadEncryptor.Encrypt(wsUtils, StringTable.Get(123073), HolderNode183.GetEncryptionKey(wsUtils), encryptionEncoding);
                secure = HolderNode150.IsSecure(this, webServiceUrl);
                if (secure)
                {
                    // The filter is sent unencrypted; only the payload above is encrypted.
                    response = DataSetRequester.Request(this, HolderNode151.GetServiceUrl(this, webServiceUrl), tde, filter, ref dataSet);
                }
                else
                {
                    QlmWebService.QlmService s = HolderNode154.CreateService(this, webServiceUrl, HolderNode153.GetOptions(this), enableSoapExtension);
                    QlmAspService.GetDataSetRequest request1 = DataSetRequestBuilder.Build(QlmWebServiceUtils.soapExtension, tde, filter, dataSet);
                    QlmAspService.GetDataSetResponse response1 = DataSetResultReader.Read(DataSetInvoker.Invoke(s, request1));
                    dataSet = response1.dataSet;
                    response = response1.result;
                }
            }
            catch (WebException ex)
            {
                response = HolderNode182.FormatError(this, HolderNode181.GetMessage(), ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Same as GetDataSet, but the caller chooses the table, and the filter is compared against
        /// and prefixed with different table strings.
        /// </summary>
        public void GetDataSetEx(string webServiceUrl, string table, string filter, ref string dataSet, out string response)
        {
            bool useInsIDFilter = false, secure = false;
            response = string.Empty;
            // Cleared before the request, so the proxy request always carries an empty data set.
            dataSet = string.Empty;
            HolderNode148.Prepare(this);
            HolderNode149.CheckUrl(this, webServiceUrl);
            try
            {
                if (!StringChecks.IsNullOrEmpty(filter))
                {
                    filter = HolderNode406.Clean(filter);
                    useInsIDFilter = !FileAccessChecker.AreEqual(FilterNormalizer.Normalize(filter), StringTable.Get(123452));
                    if (useInsIDFilter) filter = StringConcatenator.Concat(StringTable.Get(123410), filter);
                }
                // The table name is encrypted here. The filter, after any prefixing above, goes
                // out in plain text.
                var ez = PayloadEncryptor.Encrypt(wsUtils, table, HolderNode183.GetEncryptionKey(wsUtils), encryptionEncoding);
                secure = HolderNode150.IsSecure(this, webServiceUrl);
                if (secure)
                {
                    response = DataSetRequester.Request(this, HolderNode151.GetServiceUrl(this, webServiceUrl), ez, filter, ref dataSet);
                }
                else
                {
                    QlmWebService.QlmService s = HolderNode154.CreateService(this, webServiceUrl, HolderNode153.GetOptions(this), enableSoapExtension);
                    QlmAspService.GetDataSetRequest request1 = DataSetRequestBuilder.Build(QlmWebServiceUtils.soapExtension, ez, filter, dataSet);
                    QlmAspService.GetDataSetResponse response1 = DataSetResultReader.Read(DataSetInvoker.Invoke(s, request1));
                    dataSet = response1.dataSet;
                    response = response1.result;
                }
            }
            catch (WebException ex)
            {
                response = HolderNode182.FormatError(this, HolderNode181.GetMessage(), ex, webServiceUrl);
            }
        }
        
        /// <summary>
        /// Adds maxRecords, distinctFieldValue and uniqueIDField, which both transports send
        /// unencrypted. The URL is checked with AuthenticationUrlValidator rather than
        /// HolderNode149.
        /// </summary>
        public void GetDataSetEx2(string webServiceUrl, string table, string filter, int maxRecords, string distinctFieldValue, string uniqueIDField, ref string dataSet, out string response)
        {
            bool useInsIDFilter = false, secure = false;
            response = string.Empty;
            dataSet = string.Empty;
            HolderNode148.Prepare(this);
            AuthenticationUrlValidator.Validate(this, webServiceUrl);
            try
            {
                if (!StringChecks.IsNullOrEmpty(filter))
                {
                    filter = HolderNode406.Clean(filter);
                    // Uses its own pair of table strings for the comparison and the prefix,
                    // separate from the ones in GetDataSet and GetDataSetEx.
                    useInsIDFilter = !FileAccessChecker.AreEqual(FilterNormalizer.Normalize(filter), StringTable.Get(124274));
                    if (useInsIDFilter) filter = StringConcatenator.Concat(StringTable.Get(124286), filter);
                }
                var ez = PayloadEncryptor.Encrypt(wsUtils, table, HolderNode183.GetEncryptionKey(wsUtils), encryptionEncoding);
                secure = HolderNode150.IsSecure(this, webServiceUrl);
                if (secure)
                {
                    // A separate requester and request type carry the three extra arguments. The
                    // data set and result are returned in the same way as in GetDataSetEx.
                    response = ExtendedDataSetRequester.Request(this, HolderNode151.GetServiceUrl(this, webServiceUrl), ez, filter, maxRecords, distinctFieldValue, uniqueIDField, ref dataSet);
                }
                else
                {
                    QlmWebService.QlmService s = HolderNode154.CreateService(this, webServiceUrl, HolderNode153.GetOptions(this), enableSoapExtension);
                    QlmAspService.GetDataSetEx2Request request1 = ExtendedDataSetRequestBuilder.Build(QlmWebServiceUtils.soapExtension, ez, filter, maxRecords, distinctFieldValue, uniqueIDField, dataSet);
                    QlmAspService.GetDataSetEx2Response response1 = ExtendedDataSetResultReader.Read(ExtendedDataSetInvoker.Invoke(s, request1));
                    dataSet = response1.dataSet;
                    response = response1.result;
                }
            }
            catch (WebException ex)
            {
                response = HolderNode182.FormatError(this, HolderNode181.GetMessage(), ex, webServiceUrl);
            }
        }
        /// <summary>
        /// Does no preparation, URL checking or encryption of its own; all of that is left to
        /// CompressedDataSetRequester.
        /// </summary>
        public void GetCompressedDataSet(string webServiceUrl, string table, string filter, ref string dataSet, out string response)
        {
            response = string.Empty;
            // response is set to empty before it is passed by ref, so the helper receives a
            // defined value. The fixed -1 is passed in the position where GetDataSetEx2 takes
            // maxRecords.
            CompressedDataSetRequester.Request(this, webServiceUrl, table, filter, -1, ref dataSet, ref response);
        }
    }
}
