using System;
using System.Web;
using System.Web.Services;
using System.Security.Cryptography;
using System.IO;
using System.Net;
using System.Collections.Generic;
using System.Text;
using System.Web.Services.Protocols;
using QlmLicenseLib.QlmAspService;

namespace QlmLicenseLib
{
    /// <summary>
    /// Object Oriented interface to QLM’s license management and activation Web services. 
    /// You can use this class to manage license keys issued through QLM programmatically. 
    /// Generate reports for users of QLM, or implement license key validation 
    /// from within your own applications without having to call QLM’s Web services directly. 
    /// This class is COM and .NET accessible.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Gets a list of all the license keys inside the specified database table based on the filters provided.
        /// </summary>
        /// <param name="webServiceUrl">
        /// The URL for the QLM’s Web Service e.g. http://www.contoso.com/QlmService.asmx. 
        /// You can also connect directly to the database itself using the database connection string e.g. Provider=SQLOLEDB;Data Source=SQLServer;Initial Catalog=QLM36;User ID=QLM36;Password=QlmUser. Connecting directly to the database has the advantage of bypassing IIS restrictions and works well for server to server connections. For security reasons, the database must have an entry in the QlmServices.Config file (executes locally on the server and needs admin privileges to add a new entry) for this to work.
        /// </param>
        /// <param name="table">
        /// Table to query (LicenseKeys | LicenseServers | Events | AffiliateServers | ExceptionLog | ActivationLog | BlackList | CommitedID) 
        /// </param>
        /// <param name="filter">
        /// Filter Value e.g. weblink=³XXX-XXXXXX-XXXXX-17EBA-19  Please refer to Appendix D - Using SQL wildcards to search for matches.
        /// </param>
        /// <param name="dataSet">
        ///  Contains the license keys returned by the method.
        /// </param>
        /// <param name="response">
        /// String containing the resulting message from the method e.g. SUCCESS  Records (16), ERROR – Error Message
        /// </param>
        public void GetDataSetEx(string webServiceUrl, string table, string filter, ref string dataSet, out string response)
        {
            response = string.Empty;
            dataSet = string.Empty;
            LicenseStateGuard.Check(this);
            ServiceUrlValidator.Validate(this, webServiceUrl);

            try
            {
                if (!StringEmptyChecker.IsEmpty(filter))
                {
                    filter = StringTrimmer.Trim(filter, Array.Empty<char>());
                    // The filter was trimmed just above, so the check and the joined prefix both
                    // see it without surrounding whitespace. If the resource string is already
                    // present, the filter is sent as given.
                    if (!StringContainsChecker.Contains(StringConverter2.Convert(filter), StringResources.GetString(93755)))
                        filter = MessageJoiner.Join(StringResources.GetString(93733), filter);
                }

                // The table name is encrypted with the shared key from wsUtils before either
                // transport is tried, so both paths receive the same encrypted value.
                var encTable = ValueEncryptor.Encrypt(wsUtils, table, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);

                // The first transport that reports itself usable wins and the method returns at
                // once; the SOAP path is only tried when this check fails. If neither applies,
                // dataSet and response stay empty.
                if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
                {
                    response = DataSetClient.GetDataSetEx(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encTable, filter, ref dataSet);
                    return;
                }

                if (AspEndpointDetector.IsAspEndpoint(this, webServiceUrl))
                {

                    QlmService wsDbAccess = ServiceClientFactory.Create(this, webServiceUrl, ServiceCredentialProvider.GetCredential(this), enableSoapExtension);
                    // webServiceUrl is replaced by the client's actual URL so that a WebException
                    // raised by the next call is reported against the address really used.
                    webServiceUrl = ServiceUrlExtractor.GetUrl(wsDbAccess);
                    response = DataSetSoapClient.GetDataSetEx(wsDbAccess, encTable, filter, ref dataSet);

                }
            }
            catch (WebException ex)
            {
                // Only WebException is caught; other exceptions from encryption or the clients
                // propagate to the caller. dataSet keeps whatever the client had written before
                // the failure.
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
            }
        }
        
        /// <summary>
        /// Gets a list of all the license keys inside the specified database table based on the filters provided.
        /// </summary>
        /// <param name="webServiceUrl">
        /// The URL for the QLM’s Web Service e.g. http://www.contoso.com/QlmService.asmx. 
        /// You can also connect directly to the database itself using the database connection string e.g. Provider=SQLOLEDB;Data Source=SQLServer;Initial Catalog=QLM36;User ID=QLM36;Password=QlmUser. Connecting directly to the database has the advantage of bypassing IIS restrictions and works well for server to server connections. For security reasons, the database must have an entry in the QlmServices.Config file (executes locally on the server and needs admin privileges to add a new entry) for this to work.
        /// </param>
        /// <param name="table">
        /// Table to query (LicenseKeys | LicenseServers | Events | AffiliateServers | ExceptionLog | ActivationLog | BlackList | CommitedID) 
        /// </param>
        /// <param name="filter">
        /// Filter Value e.g. weblink=³XXX-XXXXXX-XXXXX-17EBA-19  Please refer to Appendix D - Using SQL wildcards to search for matches.
        /// </param>
        /// <param name="maxRecords">
        /// Only applies to the LicenseKeys table. Specifies the maximum number of records to return, zero means all records.
        /// </param>
        /// <param name="distinctFieldValue">
        /// Name of the field to return without returning duplicate values. Returns all values when empty. The uniqueIDField parameter can also be specified to return multiple fields without duplicates.
        /// </param>
        /// <param name="uniqueIDField">
        /// Unique identifier for multiple customer records. This field combines the fields together to return only unique rows. For example, to only get unique email addresses for customers, specify a filter emailaddr and uniqueIDField cust_email to obtain a list of unique email addresses to send marketing information.
        /// </param>
        /// <param name="dataSet">
        ///  Contains the license keys returned by the method.
        /// </param>
        /// <param name="response">
        /// String containing the resulting message from the method e.g. SUCCESS  Records (16), ERROR – Error Message
        /// </param>
        public void GetDataSetEx2(string webServiceUrl, string table, string filter, int maxRecords, string distinctFieldValue, string uniqueIDField, ref string dataSet, out string response)
        {
            response = string.Empty;
            dataSet = string.Empty;
            LicenseStateGuard.Check(this);
            // Unlike GetDataSetEx, this overload registers the URL through OfflineRegistrar
            // instead of calling ServiceUrlValidator.
            OfflineRegistrar.Register(this, webServiceUrl);

            try
            {
                if (!StringEmptyChecker.IsEmpty(filter))
                {
                    filter = StringTrimmer.Trim(filter, Array.Empty<char>());
                    // Same rule as GetDataSetEx but with its own resource strings: trim, then
                    // prepend the prefix unless the marker is already in the filter.
                    if (!StringContainsChecker.Contains(StringConverter2.Convert(filter), StringResources.GetString(91150)))
                        filter = MessageJoiner.Join(StringResources.GetString(103492), filter);
                }

                var encTable = ValueEncryptor.Encrypt(wsUtils, table, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);

                // As in GetDataSetEx, a usable service returns immediately; otherwise the SOAP
                // endpoint is tried, and if neither matches the outputs stay empty.
                if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
                {
                    response = DataSetEx2Client.GetDataSetEx2(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encTable, filter, maxRecords, distinctFieldValue, uniqueIDField, ref dataSet);
                    return;
                }

                if (AspEndpointDetector.IsAspEndpoint(this, webServiceUrl))
                {

                    QlmService wsDbAccess = ServiceClientFactory.Create(this, webServiceUrl, ServiceCredentialProvider.GetCredential(this), enableSoapExtension);
                    webServiceUrl = ServiceUrlExtractor.GetUrl(wsDbAccess);
                    response = DataSetEx2SoapClient.GetDataSetEx2(wsDbAccess, encTable, filter, maxRecords, distinctFieldValue, uniqueIDField, ref dataSet);

                }
            }
            catch (WebException ex)
            {
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
            }
        }
        
        /// <summary>
        /// Returns a compressed DataSet object containing license key information.
        /// </summary>
        /// <param name="webServiceUrl">
        /// The URL for the QLM’s Web Service e.g. http://www.contoso.com/QlmService.asmx. 
        /// You can also connect directly to the database itself using the database connection string e.g. Provider=SQLOLEDB;Data Source=SQLServer;Initial Catalog=QLM36;User ID=QLM36;Password=QlmUser. Connecting directly to the database has the advantage of bypassing IIS restrictions and works well for server to server connections. For security reasons, the database must have an entry in the QlmServices.Config file (executes locally on the server and needs admin privileges to add a new entry) for this to work.
        /// </param>
        /// <param name="table">
        /// Table to query (LicenseKeys | LicenseServers | Events | AffiliateServers | ExceptionLog | ActivationLog | BlackList | CommitedID) 
        /// </param>
        /// <param name="filter">
        /// Filter Value e.g. weblink=³XXX-XXXXXX-XXXXX-17EBA-19  Please refer to Appendix D - Using SQL wildcards to search for matches.
        /// </param>
        /// <param name="dataSet">
        ///  Contains the license keys returned by the method.
        /// </param>
        /// <param name="response">
        /// String containing the resulting message from the method e.g. SUCCESS  Records (16), ERROR – Error Message
        /// </param>
        public void GetCompressedDataSet(string webServiceUrl, string table, string filter, ref string dataSet, out string response)
        {
            response = string.Empty;
            // Delegates with -1 as the record limit; the limit is fixed by this overload rather
            // than chosen by the caller.
            DataSetQueryExecutor.Execute(this, webServiceUrl, table, filter, -1, ref dataSet, ref response);
        }
        
        /// <summary>
        /// Returns a compressed DataSet object containing license key information.
        /// </summary>
        /// <param name="webServiceUrl">
        /// The URL for the QLM’s Web Service e.g. http://www.contoso.com/QlmService.asmx. 
        /// You can also connect directly to the database itself using the database connection string e.g. Provider=SQLOLEDB;Data Source=SQLServer;Initial Catalog=QLM36;User ID=QLM36;Password=QlmUser. Connecting directly to the database has the advantage of bypassing IIS restrictions and works well for server to server connections. For security reasons, the database must have an entry in the QlmServices.Config file (executes locally on the server and needs admin privileges to add a new entry) for this to work.
        /// </param>
        /// <param name="table">
        /// Table to query (LicenseKeys | LicenseServers | Events | AffiliateServers | ExceptionLog | ActivationLog | BlackList | CommitedID) 
        /// </param>
        /// <param name="filter">
        /// Filter Value e.g. weblink=³XXX-XXXXXX-XXXXX-17EBA-19  Please refer to Appendix D - Using SQL wildcards to search for matches.
        /// </param>
        /// <param name="maxRecords">
        /// Only applies to the LicenseKeys table. Specifies the maximum number of records to return, zero means all records.
        /// </param>
        /// <param name="dataSet">
        ///  Contains the license keys returned by the method.
        /// </param>
        /// <param name="response">
        /// String containing the resulting message from the method e.g. SUCCESS  Records (16), ERROR – Error Message
        /// </param>
        public void GetCompressedDataSetEx(string webServiceUrl, string table, string filter, int maxRecords, ref string dataSet, out string response)
        {
            byte[] compressedDataSet = null;
            response = string.Empty;
            dataSet = string.Empty;

            // The fetcher fills the byte array and response; decompression below runs only when
            // bytes came back, so on failure dataSet stays empty.
            CompressedDataSetFetcher.Fetch(this, webServiceUrl, table, filter, maxRecords, ref compressedDataSet, ref response);

            if (compressedDataSet != null)
                dataSet = DataSetDecompressor.Decompress(this, compressedDataSet);
        }

        /// <summary>
        /// Returns a compressed DataSet object containing license key information.
        /// </summary>
        /// <param name="webServiceUrl">
        /// The URL for the QLM’s Web Service e.g. http://www.contoso.com/QlmService.asmx. 
        /// You can also connect directly to the database itself using the database connection string e.g. Provider=SQLOLEDB;Data Source=SQLServer;Initial Catalog=QLM36;User ID=QLM36;Password=QlmUser. Connecting directly to the database has the advantage of bypassing IIS restrictions and works well for server to server connections. For security reasons, the database must have an entry in the QlmServices.Config file (executes locally on the server and needs admin privileges to add a new entry) for this to work.
        /// </param>
        /// <param name="table">
        /// Table to query (LicenseKeys | LicenseServers | Events | AffiliateServers | ExceptionLog | ActivationLog | BlackList | CommitedID) 
        /// </param>
        /// <param name="filter">
        /// Filter Value e.g. weblink=³XXX-XXXXXX-XXXXX-17EBA-19  Please refer to Appendix D - Using SQL wildcards to search for matches.
        /// </param>
        /// <param name="maxRecords">
        /// Only applies to the LicenseKeys table. Specifies the maximum number of records to return, zero means all records.
        /// </param>
        /// <param name="compressedDataSet">
        ///  Returns a byte array of the compressed dataset. You can expand this compressed dataset using the UncompressedDataset function. 
        /// </param>
        /// <param name="response">
        /// String containing the resulting message from the method e.g. SUCCESS  Records (16), ERROR – Error Message
        /// </param>
        public void GetCompressedDataSetEx2(string webServiceUrl, string table, string filter, int maxRecords, out byte[] compressedDataSet, out string response)
        {
            response = string.Empty;
            LicenseStateGuard.Check(this);
            ServiceUrlValidator.Validate(this, webServiceUrl);
            // Set to null before the try so the out parameter is assigned on every path, including
            // the swallowed-SoapException and no-transport paths.
            compressedDataSet = null;

            try
            {
                if (!StringEmptyChecker.IsEmpty(filter))
                {
                    // The prefix is added only when the trimmed, converted filter contains neither
                    // of the two resource strings, so a filter that already carries either form is
                    // sent unchanged. The converted, trimmed copy is used only for the test; the
                    // filter itself is sent untrimmed.
                    if (!StringContainsChecker.Contains(StringTrimmer.Trim(StringConverter2.Convert(filter), Array.Empty<char>()), StringResources.GetString(104341))
                        && !StringContainsChecker.Contains(StringTrimmer.Trim(StringConverter2.Convert(filter), Array.Empty<char>()), StringResources.GetString(102740)))
                        filter = MessageJoiner.Join(StringResources.GetString(102730), filter);
                }

                var encTable = ValueEncryptor.Encrypt(wsUtils, table, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);

                if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
                {
                    response = CompressedDataSetClient.GetCompressedDataSetEx(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encTable, filter, maxRecords, ref compressedDataSet);
                    return;
                }

                if (AspEndpointDetector.IsAspEndpoint(this, webServiceUrl))
                {
                    QlmService wsDbAccess = ServiceClientFactory.Create(this, webServiceUrl, ServiceCredentialProvider.GetCredential(this), enableSoapExtension);
                    webServiceUrl = ServiceUrlExtractor.GetUrl(wsDbAccess);

                    try
                    {
                        response = CompressedDataSetSoapClient.GetCompressedDataSetEx(wsDbAccess, encTable, filter, maxRecords, ref compressedDataSet);
                    }
                    catch (SoapException ex)
                    {
                        // The SOAP call may fail with this HResult; in that case only, the request
                        // is retried through the plain data-set call, which fills the same byte
                        // array. Any other SoapException is passed on to the caller.
                        if (HResultReader.GetHResult(ex) == -2146233087)
                        {
                            response = DataSetSoapFallbackClient.GetDataSetEx(wsDbAccess, encTable, filter, ref compressedDataSet);
                        }
                        else
                            throw;
                    }
                }
            }
            catch (WebException ex)
            {
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Downloads the entire table suitable for backup purposes.
        /// </summary>
        /// <param name="webServiceUrl">The URL for the QLM’s Web Service e.g. http://www.contoso.com/QlmService.asmx. </param>
        /// <param name="table">Table to download</param>
        /// <param name="filter">Filter values e.g. edition = ‘US’</param>
        /// <param name="maxRecords">Number of records to download</param>
        /// <param name="compressedDataSet">Returns a byte array of the compressed dataset. You can expand this compressed dataset using the UncompressedDataset function. </param>
        /// <param name="response">Response from the web service</param>
        public void GetTableDataForBackup(string webServiceUrl, string table, string filter, int maxRecords, out byte[] compressedDataSet, out string response)
        {
            response = string.Empty;
            LicenseStateGuard.Check(this);
            ServiceUrlValidator.Validate(this, webServiceUrl);
            // Assigned null up front so every exit path, including a swallowed SoapException,
            // leaves a defined value.
            compressedDataSet = null;

            try
            {
                if (!StringEmptyChecker.IsEmpty(filter))
                {
                    // Same two-string test as in GetCompressedDataSetEx2: the prefix is joined on
                    // only when neither string is found, and the filter itself is not trimmed
                    // before sending.
                    if (!StringContainsChecker.Contains(StringTrimmer.Trim(StringConverter2.Convert(filter), Array.Empty<char>()), StringResources.GetString(102706))
                        && !StringContainsChecker.Contains(StringTrimmer.Trim(StringConverter2.Convert(filter), Array.Empty<char>()), StringResources.GetString(103261)))
                        filter = MessageJoiner.Join(StringResources.GetString(103251), filter);
                }

                var encTable = ValueEncryptor.Encrypt(wsUtils, table, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);

                if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
                {
                    response = BackupDataClient.GetTableDataForBackup(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encTable, filter, maxRecords, ref compressedDataSet);
                    return;
                }

                if (AspEndpointDetector.IsAspEndpoint(this, webServiceUrl))
                {
                    QlmService wsDbAccess = ServiceClientFactory.Create(this, webServiceUrl, ServiceCredentialProvider.GetCredential(this), enableSoapExtension);
                    webServiceUrl = ServiceUrlExtractor.GetUrl(wsDbAccess);

                    try
                    {
                        response = BackupDataSoapClient.GetTableDataForBackup(wsDbAccess, encTable, filter, maxRecords, ref compressedDataSet);
                    }
                    catch (SoapException ex)
                    {
                        // Same retry as in GetCompressedDataSetEx2: only this HResult falls back
                        // to the plain data-set call; every other SoapException is passed on
                        // to the caller.
                        if (HResultReader.GetHResult(ex) == -2146233087)
                        {
                            response = DataSetSoapFallbackClient.GetDataSetEx(wsDbAccess, encTable, filter, ref compressedDataSet);
                        }
                        else
                            throw;
                    }
                }
            }
            catch (WebException ex)
            {
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Cancel an active maintenance plan. This method does not create a refund nor does it contact the payment processor i.e. PayPal.
        /// </summary>
        /// <param name="webServiceUrl">
        /// The URL for the QLM’s Web Service e.g. http://www.contoso.com/QlmService.asmx. 
        /// You can also connect directly to the database itself using the database connection string e.g. Provider=SQLOLEDB;Data Source=SQLServer;Initial Catalog=QLM36;User ID=QLM36;Password=QlmUser. Connecting directly to the database has the advantage of bypassing IIS restrictions and works well for server to server connections. For security reasons, the database must have an entry in the QlmServices.Config file (executes locally on the server and needs admin privileges to add a new entry) for this to work.
        /// </param>
        /// <param name="activationKey">Activation Key of the maintenance period to cancel.</param>
        /// <param name="response">
        /// String containing the resulting message from the method e.g. SUCCESS  Records (16), ERROR – Error Message
        /// </param>
        /// <returns>Always returns true.</returns>
        public bool CancelMaintenancePlan(string webServiceUrl, string activationKey, out string response)
        {
            response = string.Empty;
            LicenseStateGuard.Check(this);
            ServiceUrlValidator.Validate(this, webServiceUrl);

            try
            {
                // The activation key, not the URL, is encrypted; both transports receive this
                // value.
                var encKey = ValueEncryptor.Encrypt(wsUtils, activationKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);

                if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
                {
                    response = MaintenancePlanClient.CancelMaintenancePlan(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encKey);
                    // The result is true whether or not the service reported success; callers must
                    // inspect response to learn the outcome.
                    return true;
                }

                if (AspEndpointDetector.IsAspEndpoint(this, webServiceUrl))
                {

                    QlmService wsDbAccess = ServiceClientFactory.Create(this, webServiceUrl, ServiceCredentialProvider.GetCredential(this), enableSoapExtension);
                    webServiceUrl = ServiceUrlExtractor.GetUrl(wsDbAccess);
                    // On this path the service's return value is not stored, so response stays
                    // empty unless a WebException sets it.
                    MaintenancePlanSoapClient.CancelMaintenancePlan(wsDbAccess, encKey);
                }
            }
            catch (WebException ex)
            {
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
            }

            // Reached after the SOAP path, when no transport applied, and after a handled
            // WebException; all of them return true.
            return true;
        }

        /// <summary>
        /// Enable or disables an entry in the license database.
        /// </summary>
        /// <param name="webServiceUrl">
        /// The URL for the QLM’s Web Service e.g. http://www.contoso.com/QlmService.asmx. 
        /// You can also connect directly to the database itself using the database connection string e.g. Provider=SQLOLEDB;Data Source=SQLServer;Initial Catalog=QLM36;User ID=QLM36;Password=QlmUser. 
        /// Connecting directly to the database has the advantage of bypassing IIS restrictions and works well for server to server connections. 
        /// For security reasons, the database must have an entry in the QlmServices.Config file (executes locally on the server and needs admin privileges to add a new entry) for this to work.
        /// </param>
        /// <param name="fieldName">Field name to search for e.g. service_botc_priority.</param>
        /// <param name="fieldValue">
        /// Filter search value e.g. If the field name is service_botc_priority the field value should be LowPriority.
        /// </param>
        /// <param name="enable">If true, the entry is re-enabled, otherwise it is disabled.</param>
        /// <param name="response">
        /// String containing the resulting message from the method e.g. SUCCESS  Records (16), ERROR – Error Message
        /// </param>
        /// <returns>Returns true if method succeeded.</returns>
        public bool EnableGeneric(string webServiceUrl, string fieldName, string fieldValue, bool enable, out string response)
        {
            response = string.Empty;
            LicenseStateGuard.Check(this);
            ServiceUrlValidator.Validate(this, webServiceUrl);

            try
            {
                // Only fieldValue is encrypted; fieldName is passed to both transports in plain
                // form.
                var encKey = ValueEncryptor.Encrypt(wsUtils, fieldValue, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);

                if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
                {
                    response = EnableGenericClient.EnableGeneric(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), fieldName, encKey, enable);
                }
                else if (AspEndpointDetector.IsAspEndpoint(this, webServiceUrl))
                {
                    QlmService wsDbAccess = ServiceClientFactory.Create(this, webServiceUrl, ServiceCredentialProvider.GetCredential(this), enableSoapExtension);
                    webServiceUrl = ServiceUrlExtractor.GetUrl(wsDbAccess);
                    response = EnableGenericSoapClient.EnableGeneric(wsDbAccess, fieldName, encKey, enable);
                }
            }
            catch (WebException ex)
            {
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
            }

            // The result comes from validating response, so an empty response (no transport
            // applied) or an error text from the WebException handler decides the return value;
            // errorMessage is discarded.
            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
            string errorMessage = string.Empty;
            return LicenseValidator2.Validate(this, response, ref licenseInfo, ref errorMessage);
        }

        /// <summary>
        /// Returns a DataSet containing the activation log for the specified activation key.
        /// </summary>
        /// <param name="webServiceUrl">
        /// The URL for the QLM’s Web Service e.g. http://www.contoso.com/QlmService.asmx. 
        /// You can also connect directly to the database itself using the database connection string e.g. Provider=SQLOLEDB;Data Source=SQLServer;Initial Catalog=QLM36;User ID=QLM36;Password=QlmUser. 
        /// Connecting directly to the database has the advantage of bypassing IIS restrictions and works well for server to server connections. 
        /// For security reasons, the database must have an entry in the QlmServices.Config file (executes locally on the server and needs admin privileges to add a new entry) for this to work.
        /// </param>
        /// <param name="activationKey">
        /// Activation Key to lookup e.g. XXX-XXXXXX-XXXXX-17EBA-19.
        /// </param>
        /// <param name="dataSet">Contains the DataSet returned from the web service.</param>
        /// <param name="response">
        /// String containing the resulting message from the method e.g. SUCCESS  Records (16), ERROR – Error Message
        /// </param>
        public void GetActivationLog(string webServiceUrl, string activationKey, ref string dataSet, out string response)
        {
            // Declared outside the try but used only on the SOAP path; dataSet is not reset, so if
            // no transport applies the caller's value is left as passed in.
            QlmService wsDbAccess = null;
            response = string.Empty;
            LicenseStateGuard.Check(this);
            ServiceUrlValidator.Validate(this, webServiceUrl);

            try
            {
                // Encrypted with ComputerKeyProvider's key, not EncryptionKeyProvider's as the
                // table and maintenance calls use.
                var encKey = ValueEncryptor.Encrypt(wsUtils, activationKey, ComputerKeyProvider.GetKey(wsUtils), encryptionEncoding);

                if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
                {
                    response = ActivationLogClient.GetActivationLog(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encKey, ref dataSet);
                }
                else
                if (AspEndpointDetector.IsAspEndpoint(this, webServiceUrl))
                {
                    wsDbAccess = ServiceClientFactory.Create(this, webServiceUrl, ServiceCredentialProvider.GetCredential(this), enableSoapExtension);
                    webServiceUrl = ServiceUrlExtractor.GetUrl(wsDbAccess);
                    response = ActivationLogSoapClient.GetActivationLog(wsDbAccess, encKey, ref dataSet);
                }
            }
            catch (WebException ex)
            {
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Returns an array of ILicenseInfo objects containing information about systems which have been activated with the same activation key.
        /// </summary>
        /// <param name="webServiceUrl">
        /// The URL for the QLM’s Web Service e.g. http://www.contoso.com/QlmService.asmx. 
        /// You can also connect directly to the database itself using the database connection string e.g. Provider=SQLOLEDB;Data Source=SQLServer;Initial Catalog=QLM36;User ID=QLM36;Password=QlmUser. 
        /// Connecting directly to the database has the advantage of bypassing IIS restrictions and works well for server to server connections. 
        /// For security reasons, the database must have an entry in the QlmServices.Config file (executes locally on the server and needs admin privileges to add a new entry) for this to work.
        /// </param>
        /// <param name="activationKey">
        /// Activation Key to lookup e.g. XXX-XXXXXX-XXXXX-17EBA-19.
        /// </param>
        /// <param name="message">Contains a message from the method if any problems.</param>
        /// <returns>Returns an array of ILicenseInfo objects containing information about systems which have been activated with the same activation key.</returns>
        public ILicenseInfo[] GetActivatedSystems(string webServiceUrl, string activationKey, out string message)
        {
            string queryString = null;
            string xmlResponse = string.Empty;
            string responseMessage = string.Empty;
            message = string.Empty;
            List<ILicenseInfo> books = null;
            LicenseStateGuard.Check(this);
            ServiceUrlValidator.Validate(this, webServiceUrl);

            try
            {
                // Uses the computer key, like GetActivationLog, unlike the table queries.
                string encKey = ValueEncryptor.Encrypt(wsUtils, activationKey, ComputerKeyProvider.GetKey(wsUtils), encryptionEncoding);

                if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
                {
                    xmlResponse = ActivatedSystemsClient.GetActivatedSystems(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encKey, ref responseMessage);
                }
                else
                if (AspEndpointDetector.IsAspEndpoint(this, webServiceUrl))
                {

                    QlmService wsDbAccess = ServiceClientFactory.Create(this, webServiceUrl, ServiceCredentialProvider.GetCredential(this), enableSoapExtension);
                    webServiceUrl = ServiceUrlExtractor.GetUrl(wsDbAccess);
                    xmlResponse = ActivatedSystemsSoapClient.GetActivatedSystems(wsDbAccess, encKey, ref responseMessage);
                }

                // The list is parsed only when the XML response validates and a non-empty message
                // came back; otherwise books stays null.
                ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                if (LicenseValidator2.Validate(this, xmlResponse, ref licenseInfo, ref message))
                {
                    if (!StringEmptyChecker.IsEmpty(responseMessage))
                        books = LicenseListParser.Parse(responseMessage, ref queryString);
                }
            }
            catch (WebException ex)
            {
                // The handled error text goes into message, and after a WebException the caller
                // gets null.
                message = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
            }

            // Null, not an empty array, signals failure, a failed validation or an empty message.
            if (books != null)
                return books.ToArray();

            return null;
        }

        /// <summary>
        /// Get Server Information. Applies to the main QLM web server. If connecting directly to the database has no meaning, use normal DateTime values.
        /// </summary>
        /// <param name="webServiceUrl">
        /// The URL for the QLM’s Web Service e.g. http://www.contoso.com/QlmService.asmx. 
        /// You can also connect directly to the database itself using the database connection string e.g. Provider=SQLOLEDB;Data Source=SQLServer;Initial Catalog=QLM36;User ID=QLM36;Password=QlmUser. 
        /// Connecting directly to the database has the advantage of bypassing IIS restrictions and works well for server to server connections. 
        /// For security reasons, the database must have an entry in the QlmServices.Config file (executes locally on the server and needs admin privileges to add a new entry) for this to work.
        /// </param>
        /// <param name="qlmVersion">QLM version of the main web server</param>
        /// <param name="productVersion">Latest product version released on the web server</param>
        /// <param name="productLastUpdate">Date last time data changed for products. Used in conjunction with refreshing offline keys to see if we need to update details about a product.</param>
        /// <param name="affiliatesLastUpdate">Date last time data changed for affiliates. Used in conjunction with refreshing offline keys to see if we need to update details about the affiliate.</param>
        /// <returns>Returns true if the method successfully executes, returns false otherwise.</returns>
        public bool GetServerInfo(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate)
        {
            // Only the four documented values are passed out; the extra version parts and dates
            // filled by the fetcher are discarded here.
            return ServerInfoFetcher.Fetch(this, webServiceUrl, out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate, out string x_qlmVersionMajor, out string x_qlmVersionMinor, out string x_qlmVersionRevision, out string x_qlmVersionBuild, out DateTime x_qlmVersionDate, out DateTime x_qlmVersionLastUpdate, out DateTime x_productVersionDate);
        }

        /// <summary>
        /// Every failure returns false with the defaults set below: empty strings and
        /// DateTime.MinValue.
        /// </summary>
        private bool GetServerInfoInternal(string webServiceUrl, out string qlmVersion, out string productVersion, out System.DateTime productLastUpdate, out System.DateTime affiliatesLastUpdate)
        {
            bool retResult = false;
            qlmVersion = string.Empty;
            productVersion = string.Empty;
            productLastUpdate = DateTime.MinValue;
            affiliatesLastUpdate = DateTime.MinValue;

            try
            {
                // The guard and URL check run inside the outer catch, so their exceptions also
                // become a false result instead of reaching the caller.
                LicenseStateGuard.Check(this);
                ServiceUrlValidator.Validate(this, webServiceUrl);

                try
                {
                    if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
                    {
                        ServerInfoClient.GetServerInfo(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate);
                        // true means a transport was found and the call did not throw; the
                        // returned values are not checked.
                        retResult = true;
                    }
                    else if (AspEndpointDetector.IsAspEndpoint(this, webServiceUrl))
                    {
                        var wsDbAccess = ServiceClientFactory.Create(this, webServiceUrl, ServiceCredentialProvider.GetCredential(this), enableSoapExtension);
                        webServiceUrl = ServiceUrlExtractor.GetUrl(wsDbAccess);
                        // The SOAP path fills the outputs through MinimalServerInfoFiller rather
                        // than a full server query.
                        MinimalServerInfoFiller.Fill(wsDbAccess, out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate);
                        retResult = true;
                    }
                }
                catch (WebException)
                {
                }
            }
            catch
            {
            }

            return retResult;
        }
    }
}
