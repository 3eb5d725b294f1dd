using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Serialization;


namespace QlmLicenseLib
{
    #region Implementation
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Generic Data Retrieval & Data Storage
        /// <summary>  
        /// Gets a table of data from the server. Don't expect larger datasets to come back quickly.
        /// </summary>   
        /// <param name="webServiceUrl">Url of QLM Web Service, empty string is default production QLM Web Service.</param>
        /// <param name="table">Table to retrieve fields from.</param>
        /// <param name="filter">Filter</param>
        /// <param name="dataSet">Returns the resulting data from a successful call.</param>
        /// <param name="response">Returns either OK or an error code if the operation was unsuccessful.</param>
        public void GetDataSetEx(string webServiceUrl, string table, string filter, ref string dataSet, out string response)
        {
            response = string.Empty;
            dataSet = string.Empty;
            // The nag dialog and URL validation run before the try, so anything they throw goes
            // straight to the caller.
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            try
            {
                if (!String.IsNullOrEmpty(filter))
                {
                    // The filter is HTML-decoded before the prefix check, so an encoded filter
                    // such as one containing &gt; reaches the server decoded. Any filter not
                    // ending in ";" gets "SELECT " put in front, for example "* FROM X" becomes
                    // "SELECT * FROM X". A filter that already starts with SELECT but has no
                    // trailing ";" is prefixed again.
                    filter = System.Web.HttpUtility.HtmlDecode(filter);
                    if (!filter.Trim().EndsWith(";"))
                    {
                        filter = "SELECT " + filter;
                    }
                }
                // The table name is encrypted with the admin key before either transport is
                // chosen, so both REST and SOAP receive the same encoded value. The filter is sent
                // as plain text.
                string sendTable = wsUtils.EncodeRequestData(table, wsUtils.AdminEncryptionKey, encryptionEncoding);
                // Decides between the REST server and the older SOAP service. Both branches must
                // fill response and dataSet the same way.
                if (UseNetCoreServer(webServiceUrl))
                    response = this.GetDataSet(GetWebServiceUrl(webServiceUrl), sendTable, filter, ref dataSet);
                else
                {

                    QlmWebService.QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.GetDataSetRequest request = new QlmAspService.GetDataSetRequest(QlmWebServiceUtils.soapExtension, sendTable, filter, dataSet);
                    // .Result blocks the caller until the SOAP call completes. A failure inside
                    // the task arrives wrapped in an AggregateException, which the WebException
                    // catch below does not match.
                    QlmAspService.GetDataSetResponse inner_response = service.GetDataSetAsync(request).Result;
                    response = inner_response.result;
                    dataSet = inner_response.dataSet;
                }
            }
            catch (System.Net.WebException e)
            {
                // Only WebException is turned into an error response. Other exceptions reach the
                // caller.
                response = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl);
            }
        }

        /// <summary>  
        /// Gets a table of data from the server. Don't expect larger datasets to come back quickly.
        /// </summary>   
        /// <param name="webServiceUrl">Url of QLM Web Service, empty string is default production QLM Web Service.</param>
        /// <param name="table">Table to retrieve fields from.</param>
        /// <param name="filter">Filter</param>
        /// <param name="dataSet">Returns the resulting data from a successful call.</param>
        /// <param name="maxRecords">Defines the value to use in the TOP clause of the request sql statement. This limits the total number of records returned.</param>
        /// <param name="distinctFieldValue">Defines a value to use in a DISTINCT clause of the request sql statement. Prevents duplicate values for a sinlge field/column being returned. In the request sql statement, this value is wrapped in DISTINCT() and then ' - [distinctFieldValue]' is appended to the end of the clause.</param>
        /// <param name="uniqueIDField">Defines the table field to use in the DISTINCT clause. This is the application's unique field/column from the 'table'. i.e. Organizations.OrganizationID</param>
        /// <param name="response">Returns either OK or an error code if the operation was unsuccessful.</param>
        public void GetDataSetEx2(string webServiceUrl, string table, string filter, int maxRecords, string distinctFieldValue, string uniqueIDField, ref string dataSet, out string response)
        {
            response = string.Empty;
            dataSet = string.Empty;
            DisplayNagDialog();
            // This overload calls VerifyOnWebService where the others call ValidateOnWebService.
            VerifyOnWebService(webServiceUrl);

            try
            {
                if (!String.IsNullOrEmpty(filter))
                {
                    // Same rule as GetDataSetEx: the filter is decoded, then prefixed with "SELECT
                    // " unless its trimmed form ends in ";".
                    filter = System.Web.HttpUtility.HtmlDecode(filter);
                    if (!filter.Trim().EndsWith(";"))
                    {
                        filter = "SELECT " + filter;
                    }
                }
                string sendTable = wsUtils.EncodeRequestData(table, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                    response = this.GetDataSetEx2(GetWebServiceUrl(webServiceUrl), sendTable, filter, maxRecords, distinctFieldValue, uniqueIDField, ref dataSet);
                else
                {
                    QlmWebService.QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.GetDataSetEx2Request request = new QlmAspService.GetDataSetEx2Request(QlmWebServiceUtils.soapExtension, sendTable, filter, maxRecords, distinctFieldValue, uniqueIDField, dataSet);
                    QlmAspService.GetDataSetEx2Response inner_response = service.GetDataSetEx2Async(request).Result;
                    response = inner_response.result;
                    dataSet = inner_response.dataSet;
                }
            }
            catch (System.Net.WebException e)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl);
            }


        }


        /// <summary>  
        /// Gets a compressed table of data from the server. Don't expect larger datasets to come back quickly.
        /// </summary>
        /// <param name="webServiceUrl">Url of QLM Web Service, empty string is default production QLM Web Service.</param>
        /// <param name="table">Table to retrieve fields from.</param>
        /// <param name="filter">Filter</param>
        /// <param name="dataSet">Returns the resulting data from a successful call.</param>
        /// <param name="response">Returns either OK or an error code if the operation was unsuccessful.</param>
        public void GetCompressedDataSet(string webServiceUrl, string table, string filter, ref string dataSet, out string response)
        {
            response = string.Empty ;
            // -1 is passed as maxRecords. This overload sets no record limit of its own and lets
            // the callee and server treat -1.
            this.GetCompressedDataSetEx(webServiceUrl, table, filter, -1, ref dataSet, out response);
        }

        /// <summary>  
        /// Gets a compressed table of data from the server. Don't expect larger datasets to come back quickly.
        /// </summary>
        /// <param name="webServiceUrl">Url of QLM Web Service, empty string is default production QLM Web Service.</param>
        /// <param name="table">Table to retrieve fields from.</param>
        /// <param name="filter">Filter</param>
        /// <param name="maxRecords">Defines the value to use in the TOP clause of the request sql statement. This limits the total number of records returned.</param>
        /// <param name="dataSet">Returns the resulting data from a successful call.</param>
        /// <param name="response">Returns either OK or an error code if the operation was unsuccessful.</param>
        public void GetCompressedDataSetEx(string webServiceUrl, string table, string filter,int maxRecords, ref string dataSet, out string response)
        {
            response = string.Empty ;

            // compressed stays null if the call fails or if the server returns no data, and
            // dataSet then stays empty.
            byte[] compressed = null;
            dataSet = string.Empty;
            this.GetCompressedDataSetEx2(webServiceUrl, table, filter, maxRecords, out compressed, out response);
            // Decompression is skipped on null, so on an error the caller gets an empty dataSet
            // and the error text in response.
            if (compressed != null)
            {
                dataSet = DecompressBytesToString(compressed);
            }
        }  
        
        /// <summary>  
        /// Gets a compressed table of data from the server. Don't expect larger datasets to come back quickly.
        /// </summary>
        /// <param name="webServiceUrl">Url of QLM Web Service, empty string is default production QLM Web Service.</param>
        /// <param name="table">Table to retrieve fields from.</param>
        /// <param name="filter">Filter</param>
        /// <param name="maxRecords">Defines the value to use in the TOP clause of the request sql statement. This limits the total number of records returned.</param>
        /// <param name="compressedDataSet">Returns the resulting data from a successful call in compressed format. You must uncompress it since it is a byte stream. .NET DataSetExtensions has built in functions for this.</param>
        /// <param name="response">Returns either OK or an error code if the operation was unsuccessful.</param>
        public void GetCompressedDataSetEx2(string webServiceUrl, string table, string filter, int maxRecords, out byte[] compressedDataSet, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            // Reset before the try so that a caught failure leaves null rather than a stale value.
            compressedDataSet = null;
            try
            {
                if (!String.IsNullOrEmpty(filter))
                {
                    // The check runs on a trimmed, HTML-decoded copy, but the prefix is added to
                    // the raw filter, so the string sent keeps any entities. A filter ending in
                    // ";" or in "SELECT" is sent unchanged.
                    if (!System.Web.HttpUtility.HtmlDecode(filter.Trim()).EndsWith(";"))
                    {
                        if (!System.Web.HttpUtility.HtmlDecode(filter.Trim()).EndsWith("SELECT"))
                        {
                            filter = "SELECT " + filter;
                        }
                    }
                }
                // The table name is encrypted with the admin key before the transport is chosen.
                string sendTable = wsUtils.EncodeRequestData(table, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                    response = this.GetCompressedDataSetEx(GetWebServiceUrl(webServiceUrl), sendTable, filter, maxRecords, out compressedDataSet);                    
                else
                {
                    QlmWebService.QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.GetCompressedDataSetExRequest request = new QlmAspService.GetCompressedDataSetExRequest(QlmWebServiceUtils.soapExtension, sendTable, filter, maxRecords, compressedDataSet);
                    // This inner try covers only the SOAP call. A WebException that escapes the
                    // retry reaches the outer catch.
                    try
                    {
                        QlmAspService.GetCompressedDataSetExResponse inner_response = service.GetCompressedDataSetExAsync(request).Result;
                        response = inner_response.result;
                        compressedDataSet = inner_response.compressedDataSet;
                    }
                    catch (AggregateException e)
                    {
                        // Only an AggregateException with this exact HResult retries through the
                        // older GetCompressedDataSet call, which takes no maxRecords, so the
                        // record limit is dropped on that path. Any other AggregateException is
                        // caught here and leaves response empty and compressedDataSet null.
                        if (e.HResult == -2146233088)
                        {
                            QlmAspService.GetCompressedDataSetRequest request2 = new QlmAspService.GetCompressedDataSetRequest(QlmWebServiceUtils.soapExtension, sendTable, filter, compressedDataSet);
                            QlmAspService.GetCompressedDataSetResponse response2 = service.GetCompressedDataSetAsync(request2).Result;
                            response = response2.result;
                            compressedDataSet = response2.compressedDataSet;
                        }
                    }
                }
            }
            catch (System.Net.WebException e)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl);
            }


        }
        #endregion

        #region Admin methods

        public void GetTableDataForBackup(string webServiceUrl, string table, string filter, int maxRecords, out byte[] compressedDataSet, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            // Reset before the try so that a caught failure leaves null.
            compressedDataSet = null;
            try
            {
                if (!String.IsNullOrEmpty(filter))
                {
                    if (!System.Web.HttpUtility.HtmlDecode(filter.Trim()).EndsWith(";"))
                    {
                        if (!System.Web.HttpUtility.HtmlDecode(filter.Trim()).EndsWith("SELECT"))
                        {
                            filter = "SELECT " + filter;
                        }
                    }
                }
                // The table name is encrypted with the admin key, the same as in the data set
                // calls.
                string sendTable = wsUtils.EncodeRequestData(table, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                    response = this.GetTableDataForBackup(GetWebServiceUrl(webServiceUrl), sendTable, filter, maxRecords, out compressedDataSet);
                else
                {
                    QlmWebService.QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.GetTableDataForBackupRequest request = new QlmAspService.GetTableDataForBackupRequest(QlmWebServiceUtils.soapExtension, sendTable, filter, maxRecords, compressedDataSet);
                    try
                    {
                        QlmAspService.GetTableDataForBackupResponse inner_response = service.GetTableDataForBackupAsync(request).Result;
                        response = inner_response.result;
                        compressedDataSet = inner_response.compressedDataSet;
                    }
                    catch (AggregateException e)
                    {
                        // Same retry as in GetCompressedDataSetEx2. The retry fetches through
                        // GetCompressedDataSet rather than a backup-specific call, and maxRecords
                        // is not passed.
                        if (e.HResult == -2146233088)
                        {
                            QlmAspService.GetCompressedDataSetRequest request2 = new QlmAspService.GetCompressedDataSetRequest(QlmWebServiceUtils.soapExtension, sendTable, filter, compressedDataSet);
                            QlmAspService.GetCompressedDataSetResponse response2 = service.GetCompressedDataSetAsync(request2).Result;
                            response = response2.result;
                            compressedDataSet = response2.compressedDataSet;
                        }
                    }
                }
            }
            catch (System.Net.WebException e)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl);
            }


        }

        /// <summary>  
        /// Cancels the active maintenance plan for a key so that it cannot be used to upgrade products or modules.
        /// The maintenance plan lockout to upgrade cancellation date is not affected by this method.
        /// </summary>
        /// <param name="webServiceUrl">Url of QLM Web Service, empty string is default production QLM Web Service.</param>
        /// <param name="activationKey">Registration key</param>
        /// <param name="response">Returns either OK or an error code if the operation was unsuccessful.</param>
        public bool CancelMaintenancePlan(string webServiceUrl, string activationKey, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            try
            {
                string sendActivationKey = wsUtils.EncodeRequestData(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                    response = this.GetActivationData(GetWebServiceUrl(webServiceUrl), sendActivationKey);
                else
                    CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension).CancelMaintenancePlanAsync(QlmWebServiceUtils.soapExtension, sendActivationKey).Wait();                
            }
            catch (System.Net.WebException e)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl);
            }
            // The return value does not depend on the server result. Check response for the
            // outcome.
            return true ;
        }

        /// <summary>  
        /// Enables or disables a generic registration key without changing its maintenance plan, expired features list,
        /// active state or lockout date. A key is generic if its ExtraData field begins with GENERIC=True.
        /// </summary>
        /// <param name="webServiceUrl">QLM Web Service url</param>
        /// <param name="fieldName">Field name to locate key. e.g. ActivationKey, EmailAddress, CompanyName, CustomerReference or any other custom field assigned to the key.</param>
        /// <param name="fieldValue">Field value to match. e.g. XXXX-XXXX-XXXX-XXX (key), user@email.com (EmailAddress), Customer Name (CompanyName), CUST-000-X or any other custom field assigned to the key.</param>
        /// <param name="enable">True if the key shoud be active or False if it shuold be disbaled.</param>
        /// <param name="response">Returns either OK or an error code if the operation was unsuccessful.</param>
        /// <returns>Returns True if the method was able to communicate with the server, False othewise.</returns>
        public bool EnableGeneric(string webServiceUrl, string fieldName, string fieldValue, bool enable, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            try
            {
                // Only fieldValue is encrypted. fieldName and enable are sent as they are.
                string sendValue = wsUtils.EncodeRequestData(fieldValue, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                    response = this.UpdateFieldValue(GetWebServiceUrl(webServiceUrl), fieldName, sendValue, enable);
                else
                    response = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension).EnableGenericAsync(QlmWebServiceUtils.soapExtension, fieldName, sendValue, enable).Result.result;
            }
            catch (System.Net.WebException e)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl);
            }
            // The LicenseInfo and message filled in by ParseResults are thrown away. Only its bool
            // result is returned, and on a WebException that result comes from the constructed
            // error response.
            ILicenseInfo li = new LicenseInfo();
            string tmpMessage = string.Empty;
            return ParseResults(response, ref li, ref tmpMessage);
        }



        /// <summary>  
        /// Gets the activation log for a registration key/activation key.
        /// </summary>
        /// <param name="webServiceUrl">Url of QLM Web Service, empty string is default production QLM Web Service.</param>
        /// <param name="activationKey">Registration key</param>
        /// <param name="dataSet">Returns the resulting data from a successful call.</param>
        /// <param name="response">Returns either OK or an error code if the operation was unsuccessful.</param>
        public void GetActivationLog(string webServiceUrl, string activationKey, ref string dataSet, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            try
            {
                // The activation key is encrypted with the communication key here, not the admin
                // key used by the admin table calls.
                string encActivationKey = wsUtils.EncodeRequestData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                    response = this.GetActivationLog(GetWebServiceUrl(webServiceUrl), encActivationKey, ref dataSet);                
                else
                {
                    QlmWebService.QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.GetActivationLogRequest request = new QlmAspService.GetActivationLogRequest(QlmWebServiceUtils.soapExtension, encActivationKey, dataSet);
                    QlmAspService.GetActivationLogResponse inner_response = service.GetActivationLogAsync(request).Result;
                    response = inner_response.result;
                    dataSet = inner_response.dataSet;
                }
            }
            catch (System.Net.WebException e)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl);
            }


        }

        /// <summary>  
        /// Gets the activated license systems/activated machines for a registration key/activation key.
        /// </summary>
        /// <param name="webServiceUrl">Url of QLM Web Service, empty string is default production QLM Web Service.</param>
        /// <param name="activationKey">Registration key</param>
        /// <param name="message">Returns any message from the server.</param>
        /// <returns>Returns an ILicenseInfo[] of activated systems/activated machines.</returns>
        public ILicenseInfo[] GetActivatedSystems(string webServiceUrl, string activationKey, out string message)
        {
            string pResult = string.Empty;
            string dataSet = string.Empty;
            message = string.Empty;
            List<ILicenseInfo> results = null;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            try
            {
                // Encrypted with the communication key, the same as in GetActivationLog.
                string encActivationKey = wsUtils.EncodeRequestData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                    pResult = this.GetActivatedSystems(GetWebServiceUrl(webServiceUrl), encActivationKey, ref dataSet);                
                else
                {
                    QlmWebService.QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.GetActivatedSystemsRequest request = new QlmAspService.GetActivatedSystemsRequest(QlmWebServiceUtils.soapExtension, encActivationKey, dataSet);
                    QlmAspService.GetActivatedSystemsResponse inner_response = service.GetActivatedSystemsAsync(request).Result;
                    pResult = inner_response.result;
                    dataSet = inner_response.dataSet;
                }
                // The dataset is parsed only when the server result parses as success and the
                // dataset is not empty. Otherwise results stays null.
                ILicenseInfo li = new LicenseInfo();
                if (ParseResults(pResult, ref li, ref message))
                {
                    if (!string.IsNullOrEmpty(dataSet))
                    {
                        string errorMessage;
                        // errorMessage from the loader is not passed on to the caller.
                        results = LicenseInfo.LoadLicenseInfoListFromDataset(dataSet, out errorMessage);
                    }
                }
            }
            catch (System.Net.WebException e)
            {
                // The error goes into pResult and is passed to the caller through message. The
                // caller sees null.
                pResult = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl);
                message = pResult;
            }
            // Returns null, not an empty array, when nothing was loaded or a WebException
            // occurred.
            return results?.ToArray() ;
        }
        #endregion

        #region Policy Evaluation
        /// <summary>  
        /// Gets the qlm web service version, the product versions (Site, Product, User or Single User) current DateLastUpdated and DateLastAffiliatesUpdated.
        /// <para>GUID should be set to the value with <see cref="QlmLicenseLib.QlmLicense.StaticGUID"/>.</para>
        /// <para>Use this method to check if a client application is running the most current version of a product
        /// to prevent users from using the client on versions of your application that are no longer supported (as decided by you, at your discretion)
        /// or to prevent users from using an out of date installer when your release cycle specifically schedules several releases together.
        /// The product to check and the date to check is determined by the stored procedure 'GetServerInfo'. 
        /// Typical implementations return the DateLastUpdated field from the webServerInfo.DateLastProductUpdate field where ProductName='Sample Number Crunching Tool'. A maintenance plan check would also apply.</para>
        /// </summary>
        /// <param name="webServiceUrl">Url of QLM Web Service, empty string is default production QLM Web Service.</param>
        /// <param name="qlmVersion">Returns the version of qlm on the server.</param>
        /// <param name="productVersion">Returns the version set on the QLM web service 'GetServerInfo' stored procedure. e.g. SELECT '4.0.0', DateLastUpdate FROM Products WHERE ProductName='Sample Number Crunching Tool'.</param>
        /// <param name="productLastUpdate">Returns DateLastUpdate value from the web service.</param>
        /// <param name="affiliatesLastUpdate">Returns DateLastAffiliatesUpdate value from the web service.</param>
        /// <returns>Returns True if the method was able to communicate with the server, False othewise.</returns>
        public bool GetServerInfo(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate)
        {
            // These values are required by GetServerInfoEx2 but discarded here. This overload
            // exposes only the first four outputs.
            string serverLicenseKey = string.Empty, portalLicenseKey = string.Empty, webServiceVersion = string.Empty, portalLicenseKeys = string.Empty;
            DateTime consoleLastUpdated = DateTime.MinValue;
            DateTime extraDate1 = DateTime.MinValue, extraDate2 = DateTime.MinValue;
            return GetServerInfoEx2(webServiceUrl, out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate,
                                        out serverLicenseKey, out portalLicenseKey, out webServiceVersion, out portalLicenseKeys,
                                        out consoleLastUpdated, out extraDate1, out extraDate2);
        }


        private bool TryGetServerInfoFromService(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate)
        {
            // Every output is set to a default first, so callers get empty strings and
            // DateTime.MinValue whenever the call fails.
            bool bResult = false;
            productVersion = string.Empty;
            qlmVersion = string.Empty;
            productLastUpdate = DateTime.MinValue;
            affiliatesLastUpdate = DateTime.MinValue;
            try
            {
                // The nag dialog and validation run inside the outer try, so any exception they
                // throw is swallowed and the method returns false.
                DisplayNagDialog();
                ValidateOnWebService(webServiceUrl);
                try
                {
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        this.GetServerInfoEx(GetWebServiceUrl(webServiceUrl), ref qlmVersion, ref productVersion, ref productLastUpdate, ref affiliatesLastUpdate);
                        // On the REST path, success means only that no exception was thrown. The
                        // four values are whatever the REST call wrote into the refs.
                        bResult = true;
                    }
                    else
                    {

                        QlmWebService.QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        // The current defaults are passed as the request's in/out values, and the
                        // response fields replace them.
                        QlmAspService.GetServerInfoExRequest request = new QlmAspService.GetServerInfoExRequest(QlmWebServiceUtils.soapExtension, qlmVersion, productVersion, productLastUpdate, affiliatesLastUpdate);
                        QlmAspService.GetServerInfoExResponse response = service.GetServerInfoExAsync(request).Result;
                        qlmVersion = response.dbVersion;
                        productVersion = response.productVersion;
                        affiliatesLastUpdate = response.dateLastAffiliatesUpdate;
                        productLastUpdate = response.dateLastProductUpdate;
                        bResult = true;
                    }
                }
                catch (System.Net.WebException)
                {
                    // Do nothing ...
                }
            }
            catch
            {
                // Do nothing ...
            }
            // True only when a call completed without an exception. Every failure yields false
            // with the default outputs.
            return bResult;
        }


        /// <summary>  
        /// Gets the qlm web service version, the product versions (Site, Product, User or Single User) current DateLastUpdated and DateLastAffiliatesUpdated.
        /// <para>GUID should be set to the value with <see cref="QlmLicenseLib.QlmLicense.StaticGUID"/>.</para>
        /// <para>Use this method to check if a client application is running the most current version of a product
        /// to prevent users from using the client on versions of your application that are no longer supported (as decided by you, at your discretion)
        /// or to prevent users from using an out of date installer when your release cycle specifically schedules several releases together.
        /// The product to check and the date to check is determined by the stored procedure 'GetServerInfo'. 
        /// Typical implementations return the DateLastUpdated field from the webServerInfo.DateLastProductUpdate field where ProductName='Sample Number Crunching Tool'. A maintenance plan check would also apply.</para>
        /// </summary>
        /// <param name="webServiceUrl">Url of QLM Web Service, empty string is default production QLM Web Service.</param>
        /// <param name="qlmVersion">Returns the version of qlm on the server.</param>
        /// <param name="productVersion">Returns the version set on the QLM web service 'GetServerInfo' stored procedure. e.g. SELECT '4.0.0', DateLastUpdate FROM Products WHERE ProductName='Sample Number Crunching Tool'.</param>
        /// <param name="productLastUpdate">Returns DateLastUpdate value from the web service.</param>
        /// <param name="affiliatesLastUpdate">Returns DateLastAffiliatesUpdate value from the web service.</param>
        /// <param name="serverLicenseKey">Returns the activation key for the server. Returns an empty string if the value is not available.</param>
        /// <param name="portalLicenseKey">Returns the activation key for the admin portal for the first user that belongs to the portal default role. Returns an empty string if the default portal license key is not set in the server setup wizard or if the XxxAdminPortalLicenseKey is not stored on the connection string (webconfig/appsettings).</param>
        /// <param name="webServiceVersion">Returns the current version information for the web service. Not intended for the client application user.</param>
        /// <param name="portalLicenseKeys">Returns a json array of the license keys for all portals. Returns an empty string if the portal license keys are not set in the server setup wizard or found on the connection string (webconfig/appsettings).</param>
        /// <returns>Returns True if the method was able to communicate with the server, False othewise.</returns>
        public bool GetServerInfoEx(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate,
                                    out DateTime affiliatesLastUpdate, out string serverLicenseKey, out string portalLicenseKey, out string webServiceVersion, out string portalLicenseKeys)
        {
            // These outputs of GetServerInfoEx2 are discarded. This overload exposes the first
            // eight values only.
            DateTime consoleLastUpdated = DateTime.MinValue;
            DateTime extraDate1 = DateTime.MinValue, extraDate2 = DateTime.MinValue;
            return GetServerInfoEx2(webServiceUrl, out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate,
                                        out serverLicenseKey, out portalLicenseKey, out webServiceVersion, out portalLicenseKeys, out consoleLastUpdated,
                                        out extraDate1, out extraDate2);
        }


        #endregion

    }
    #endregion
}
