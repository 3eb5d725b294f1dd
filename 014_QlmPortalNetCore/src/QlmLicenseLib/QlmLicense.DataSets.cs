/*
 * Sends administrative requests to a license server: uploading vendor and e-commerce provider XML,
 * fetching tables as plain or compressed data sets, fetching backup data and cancelling a
 * maintenance plan. Each public method shows the nag dialog, validates the library's own license
 * (which throws on failure), encrypts its main argument with the admin encryption key and then
 * picks a transport. UseNetCoreServer chooses between an overload on this class, given the URL
 * from GetWebServiceUrl, and a SOAP client from CreateServiceClient whose async call is waited on
 * through Result. A WebException is turned into an error response string by ConstructErrorResponse
 * instead of propagating.
 */
using System;
using System.Runtime.InteropServices;
using System.Net;
using System.Data;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    /// <summary>
    /// Public class library interface (COM compliant).
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Uploads vendor XML and reports success by parsing the server's reply; the returned bool
        /// is whatever ParseResults makes of response, including an error response built from a
        /// WebException.
        /// </summary>
        public bool UploadVendors(string webServiceUrl, string vendorsXml, DateTime lastVendorUpdate, out string response)
        {
            response = String.Empty;
            DisplayNagDialog();
            // Validation runs before the try block, so a failed license check throws to the caller
            // rather than becoming an error response.
            ValidateLicenseOrThrow(webServiceUrl);

            try
            {
                // The vendor XML is sent only in encrypted form; lastVendorUpdate is passed
                // through unencrypted on both transports.
                string encryptedVendors = wsUtils.EncryptData(vendorsXml, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.UploadVendors(GetWebServiceUrl(webServiceUrl), encryptedVendors, lastVendorUpdate);
                }
                else
                {
                    QlmService service = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    // Result blocks until the SOAP call completes; a faulted task surfaces as
                    // AggregateException, which the WebException handler below does not catch.
                    response = service.UploadVendorsAsync(QlmWebServiceUtils.soapExtension, encryptedVendors, lastVendorUpdate).Result.result;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            string result = String.Empty;

            // A fresh LicenseInfo is created only because ParseResults needs one by reference; its
            // contents and the result string are discarded here.
            ILicenseInfo licenseInfo = new LicenseInfo();

            return ParseResults(response, ref licenseInfo, ref result);
        }

        /// <summary>
        /// Same flow as UploadVendors but for e-commerce provider XML, with no timestamp argument.
        /// </summary>
        public bool UploadECommerceProviders(string webServiceUrl, string providersXml, out string response)
        {
            response = String.Empty;
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            try
            {
                string encryptedProviders = wsUtils.EncryptData(providersXml, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.UploadECommerceProviders(GetWebServiceUrl(webServiceUrl), encryptedProviders);
                }
                else
                {
                    QlmService service = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = service.UploadECommerceProvidersAsync(QlmWebServiceUtils.soapExtension, encryptedProviders).Result.result;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            string result = String.Empty;

            ILicenseInfo licenseInfo = new LicenseInfo();

            return ParseResults(response, ref licenseInfo, ref result);
        }

        #region IQlmLicense Implementation

        /// <summary>
        /// Fetches a data set selected by features plus an optional license filter; dataSet is
        /// passed by reference because the incoming value is sent with the request and replaced by
        /// the server's value.
        /// </summary>
        public void GetDataSetFromFeatures(string webServiceUrl, string features,
            LicenseInfo licenseInfoFilter, string featureOperator, ref string dataSet, out string response)
        {
            response = String.Empty;

            DisplayNagDialog();
            // Uses the server-license validation, unlike GetDataSet and GetDataSetEx, which use
            // ValidateLicenseOrThrow.
            ValidateServerLicenseOrThrow(webServiceUrl);

            try
            {
                // Only the features string is encrypted; featureOperator is sent as given.
                string encryptedFeatures = wsUtils.EncryptData(features, wsUtils.AdminEncryptionKey, encryptionEncoding);

                string encryptedLicenseFilter = String.Empty;

                // With a null filter the request carries an empty string; otherwise the
                // LicenseInfo is sent as its XML serialization, not encrypted despite the variable
                // name.
                if (licenseInfoFilter != null)
                {
                    encryptedLicenseFilter = licenseInfoFilter.SerializeToXml();
                }

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.GetDataSetFromFeatures(GetWebServiceUrl(webServiceUrl),
                   encryptedFeatures, encryptedLicenseFilter, featureOperator, ref dataSet);
                }
                else
                {
                    QlmService service = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.GetDataSetFromFeaturesRequest request = new QlmAspService.GetDataSetFromFeaturesRequest(QlmWebServiceUtils.soapExtension,
                   encryptedFeatures, encryptedLicenseFilter, featureOperator, dataSet);
                    QlmAspService.GetDataSetFromFeaturesResponse res = service.GetDataSetFromFeaturesAsync(request).Result;
                    response = res.result;
                    // dataSet is only overwritten on a completed call, so after a WebException it
                    // keeps the caller's value.
                    dataSet = res.dataSet;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Queries the fixed table "Licenses"; unlike GetDataSetFromFeatures it clears dataSet
        /// first, so a failed call leaves it empty.
        /// </summary>
        public void GetDataSet(string webServiceUrl, string filter, ref string dataSet, out string response)
        {
            response = String.Empty;

            dataSet = String.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);


            // A null or empty filter is sent unchanged; otherwise the filter is trimmed at the
            // start and the literal "where" is prepended unless its lowercase form already begins
            // with QlmDataSetFilter.Where.
            if (!String.IsNullOrEmpty(filter))
            {
                filter = filter.TrimStart();
                if (!filter.ToLower().StartsWith(QlmDataSetFilter.Where))
                {
                    filter = "where" + filter;
                }
            }

            try
            {
                // The table name is encrypted while the filter travels in plain text.
                string encryptedTable = wsUtils.EncryptData("Licenses", wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // The .NET Core branch goes through this class's GetDataSet overload taking
                    // the encrypted table and filter.
                    response = this.GetDataSet(GetWebServiceUrl(webServiceUrl), encryptedTable, filter, ref dataSet);
                }
                else
                {
                    QlmService service = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.GetDataSetRequest request = new QlmAspService.GetDataSetRequest(QlmWebServiceUtils.soapExtension, encryptedTable, filter, dataSet);
                    QlmAspService.GetDataSetResponse res = service.GetDataSetAsync(request).Result;
                    response = res.result;
                    dataSet = res.dataSet;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Same as GetDataSet except the caller names the table; both transports use the same
        /// GetDataSet server operation.
        /// </summary>
        public void GetDataSetEx(string webServiceUrl, string table, string filter, ref string dataSet, out string response)
        {
            response = String.Empty;

            dataSet = String.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            if (!String.IsNullOrEmpty(filter))
            {
                filter = filter.TrimStart();
                if (!filter.ToLower().StartsWith(QlmDataSetFilter.Where))
                {
                    filter = "where" + filter;
                }
            }

            try
            {
                string encryptedTable = wsUtils.EncryptData(table, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // Reuses the GetDataSet overload rather than a separate Ex variant, since the
                    // table is already a parameter there.
                    response = this.GetDataSet(GetWebServiceUrl(webServiceUrl), encryptedTable, filter, ref dataSet);
                }
                else
                {
                    QlmService service = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.GetDataSetRequest request = new QlmAspService.GetDataSetRequest(QlmWebServiceUtils.soapExtension, encryptedTable, filter, dataSet);
                    QlmAspService.GetDataSetResponse res = service.GetDataSetAsync(request).Result;
                    response = res.result;
                    dataSet = res.dataSet;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Extends GetDataSetEx with maxRecords, distinctFieldValue and uniqueIDField, which are
        /// passed to the server unchanged; it validates with ValidateServerLicenseOrThrow.
        /// </summary>
        public void GetDataSetEx2(string webServiceUrl, string table, string filter, int maxRecords, string distinctFieldValue, string uniqueIDField, ref string dataSet, out string response)
        {
            response = String.Empty;

            dataSet = String.Empty;

            DisplayNagDialog();
            ValidateServerLicenseOrThrow(webServiceUrl);


            // Filter normalization here matches GetDataSet and GetDataSetEx.
            if (!String.IsNullOrEmpty(filter))
            {
                filter = filter.TrimStart();
                if (!filter.ToLower().StartsWith(QlmDataSetFilter.Where))
                {
                    filter = "where" + filter;
                }
            }

            try
            {
                string encryptedTable = wsUtils.EncryptData(table, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.GetDataSetEx2(GetWebServiceUrl(webServiceUrl), encryptedTable, filter, maxRecords, distinctFieldValue, uniqueIDField, ref dataSet);
                }
                else
                {
                    QlmService service = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.GetDataSetEx2Request request = new QlmAspService.GetDataSetEx2Request(QlmWebServiceUtils.soapExtension, encryptedTable, filter, maxRecords, distinctFieldValue, uniqueIDField, dataSet);
                    QlmAspService.GetDataSetEx2Response res = service.GetDataSetEx2Async(request).Result;
                    response = res.result;
                    dataSet = res.dataSet;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Delegates to GetCompressedDataSetEx with maxRecords set to -1; the initial response
        /// assignment is overwritten by the out argument.
        /// </summary>
        public void GetCompressedDataSet(string webServiceUrl, string table, string filter, ref string dataSet, out string response)
        {
            response = string.Empty;
            GetCompressedDataSetEx(webServiceUrl, table, filter, -1, ref dataSet, out response);
        }

        /// <summary>
        /// Returns the data set as a string: it fetches the compressed bytes through
        /// GetCompressedDataSetEx2 and decompresses them only when bytes came back, so dataSet
        /// stays empty otherwise.
        /// </summary>
        public void GetCompressedDataSetEx(string webServiceUrl, string table, string filter, int maxRecords, ref string dataSet, out string response)
        {
            response = String.Empty;

            byte[] compressedDataSet;

            dataSet = String.Empty;

            GetCompressedDataSetEx2(webServiceUrl, table, filter, maxRecords, out compressedDataSet, out response);

            if (compressedDataSet != null)
            {
                dataSet = DecompressBytesToString(compressedDataSet);
            }
        }

        /// <summary>
        /// Fetches a table as compressed bytes; compressedDataSet is null unless a call succeeds.
        /// </summary>
        public void GetCompressedDataSetEx2(string webServiceUrl, string table, string filter, int maxRecords, out byte[] compressedDataSet, out string response)
        {
            response = String.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            // Set after validation because an out parameter must be assigned before it is read
            // below, where it is passed into the request object.
            compressedDataSet = null;

            try
            {
                // This normalization differs from GetDataSet: the filter is checked after
                // lowercasing and trimming against both Where and WhereEx, and if neither matches
                // QlmDataSetFilter.WhereEx is prepended to the untrimmed original.
                if (!String.IsNullOrEmpty(filter))
                {
                    if (!filter.ToLower().TrimStart().StartsWith(QlmDataSetFilter.Where))
                    {
                        if (!filter.ToLower().TrimStart().StartsWith(QlmDataSetFilter.WhereEx))
                        {
                            filter = QlmDataSetFilter.WhereEx + filter;
                        }
                    }
                }

                string encryptedTable = wsUtils.EncryptData(table, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.GetCompressedDataSetEx(GetWebServiceUrl(webServiceUrl), encryptedTable, filter, maxRecords, out compressedDataSet);
                }
                else
                {
                    QlmService service = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    QlmAspService.GetCompressedDataSetExRequest request = new QlmAspService.GetCompressedDataSetExRequest(QlmWebServiceUtils.soapExtension, encryptedTable, filter, maxRecords, compressedDataSet);

                    // The Ex operation is tried first; failures are caught here as
                    // AggregateException because Result wraps them.
                    try
                    {
                        QlmAspService.GetCompressedDataSetExResponse res = service.GetCompressedDataSetExAsync(request).Result;
                        compressedDataSet = res.compressedDataSet;
                        response = res.result;
                    }
                    catch (AggregateException ag)
                    {
                        // Only when the exception's HRESULT equals ValueLookup.GetInt32(1144) is
                        // the plain GetCompressedDataSet operation tried, which carries no
                        // maxRecords; any other AggregateException is swallowed, leaving response
                        // empty and compressedDataSet null.
                        if (Marshal.GetHRForException(ag) == ValueLookup.GetInt32(1144))
                        {
                            QlmAspService.GetCompressedDataSetRequest request2 = new QlmAspService.GetCompressedDataSetRequest(QlmWebServiceUtils.soapExtension, encryptedTable, filter, compressedDataSet);
                            // An exception from this second call is not inside the inner try, so
                            // it propagates unless it is a WebException.
                            QlmAspService.GetCompressedDataSetResponse res = service.GetCompressedDataSetAsync(request2).Result;
                            response = res.result;
                            compressedDataSet = res.compressedDataSet;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Mirrors GetCompressedDataSetEx2 in filter handling, encryption and error handling but
        /// calls the backup operation on the server.
        /// </summary>
        public void GetTableDataForBackup(string webServiceUrl, string table, string filter, int maxRecords, out byte[] compressedDataSet, out string response)
        {
            response = String.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            compressedDataSet = null;

            try
            {
                if (!String.IsNullOrEmpty(filter))
                {
                    if (!filter.ToLower().TrimStart().StartsWith(QlmDataSetFilter.Where))
                    {
                        if (!filter.ToLower().TrimStart().StartsWith(QlmDataSetFilter.WhereEx))
                        {
                            // Prepends QlmDataSetFilter.WhereEx only when the trimmed lowercase
                            // filter starts with neither Where nor WhereEx.
                            filter = QlmDataSetFilter.WhereEx + filter;
                        }
                    }
                }

                string encryptedTable = wsUtils.EncryptData(table, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.GetTableDataForBackup(GetWebServiceUrl(webServiceUrl), encryptedTable, filter, maxRecords, out compressedDataSet);
                }
                else
                {
                    QlmService service = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    QlmAspService.GetTableDataForBackupRequest request = new QlmAspService.GetTableDataForBackupRequest(QlmWebServiceUtils.soapExtension, encryptedTable, filter, maxRecords, compressedDataSet);

                    try
                    {
                        QlmAspService.GetTableDataForBackupResponse res = service.GetTableDataForBackupAsync(request).Result;
                        response = res.result;
                        compressedDataSet = res.compressedDataSet;
                    }
                    catch (AggregateException ag)
                    {
                        // On the matching HRESULT the SOAP path repeats the request through
                        // GetCompressedDataSet, so maxRecords is not applied to that second
                        // request.
                        if (Marshal.GetHRForException(ag) == ValueLookup.GetInt32(1144))
                        {
                            QlmAspService.GetCompressedDataSetRequest request2 = new QlmAspService.GetCompressedDataSetRequest(QlmWebServiceUtils.soapExtension, encryptedTable, filter, compressedDataSet);
                            QlmAspService.GetCompressedDataSetResponse res = service.GetCompressedDataSetAsync(request2).Result;
                            response = res.result;
                            compressedDataSet = res.compressedDataSet;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Sends an encrypted activation key to cancel a maintenance plan and returns true whenever
        /// nothing escapes; a WebException only changes response.
        /// </summary>
        public bool CancelMaintenancePlan(string webServiceUrl, string activationKey, out string response)
        {
            response = String.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            try
            {
                // The activation key is the only data sent, encrypted with the admin key.
                string encryptedActivationKey = wsUtils.EncryptData(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // The .NET Core branch uses SendActivationKeyRequest with the encrypted key
                    // and stores its reply in response.
                    response = this.SendActivationKeyRequest(GetWebServiceUrl(webServiceUrl), encryptedActivationKey);
                }
                else
                {
                    QlmService service = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    // The SOAP reply is discarded, so on this path response stays empty unless a
                    // WebException replaces it.
                    _ = service.CancelMaintenancePlanAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey).Result;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            // The return value does not depend on either server reply; callers must inspect
            // response to learn the outcome.
            return true;
        }

        #endregion
    }
}
