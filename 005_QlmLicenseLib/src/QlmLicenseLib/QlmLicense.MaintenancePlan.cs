namespace QlmLicenseLib
{
    using System;
    using System.Data;
    using System.Net;
    using System.Text;

    using QlmLicenseLib.QlmWebService;

    public partial class QlmLicense : IQlmLicense, System.IDisposable
    {
        /// <summary>
        /// Gets license information about the specified product. Use this method to show information about the extended license, such as when the license expires, to customers if your application uses an Annual Maintenance Plan system.
        /// </summary>
        /// <param name="webServiceUrl">
        /// </param>
        /// <param name="activationKey">
        /// The Activation Key as provided by Bratelor License Activation Service. For example, 00158-01976-72345-S8055.
        /// </param>
        /// <param name="computerID">
        /// Computer ID as a string.
        /// </param>
        /// <param name="historyTable">
        /// Set to <c>true</c> to retrieve the license history table along with license information. Otherwise set to <c>false</c> if you are not interested in the license history table.
        /// </param>
        /// <param name="exLicenseInfo">
        /// In normal use, this parameter is not used and can be ignored.
        /// This parameter holds extra parameters.
        /// </param>
        /// <param name="dataSet">
        /// The information on the license history table returned in XML format. To extract the table into a <see cref="System.Data.DataTable">DataTable</see> you can use code similar to the one displayed below:
        /// <code>
        /// StringReader reader = new StringReader(dataSet);
        /// DataSet ds = new DataSet();
        /// ds.ReadXml(reader);
        /// if (ds != null &amp;&amp; ds.Tables.Count &gt; 0)
        /// {
        ///   DataTable table = ds.Tables[0];
        ///   //use the DataTable here...
        /// }
        /// </code>
        /// </param>
        /// <param name="response">
        /// If the operation did not succeed, this string will contain a response code indicating the error. Please refer to Error Codes for more information.
        /// </param>
        /// <returns>
        /// An <see cref="ILicenseInfo">ILicenseInfo object</see>. This object contains information about the license.
        /// </returns>
        public ILicenseInfo GetLicenseInfoEx(string webServiceUrl, string activationKey, string computerID, bool historyTable, ExtendedLicenseInformation exLicenseInfo, out string dataSet, out string response)
        {
            response = String.Empty;
            dataSet = String.Empty;
            ILicenseInfo licenseInfo = null;
            // Proxy setup and URL binding happen before validation, so even a call rejected for an
            // empty key still rebinds this instance to webServiceUrl.
            LicenseSessionStarter.EvalProxy(this);
            ServiceUrlBinder.ChangeWebServiceInstance(this, webServiceUrl);

            try
            {
                // These looked-up values are needed in both the history-table path and the SOAP
                // fallback path, so they are fetched once before branching.
                string keyValueName = StringResourceLookup.GetString(76915);
                string disableSsl = StringResourceLookup.GetString(76801);

                // A null or empty key is rejected before any encryption or network call, and
                // response carries the error text.
                if (string.IsNullOrEmpty(activationKey))
                {
                    response = ErrorMessageBuilder.GetServiceError(this, ActivationMessages.GetEmptyActivationKeyError(), null, webServiceUrl);
                    return null;
                }

                // The key is normalised by stripping a looked-up substring before it is encrypted
                // or logged. Every later use of activationKey sees the stripped form, including
                // the ReadLicenseFromTable call.
                activationKey = StringReplacer.Replace(activationKey, StringResourceLookup.GetString(76833), "");

                string addMachineLogsValue = MessageFormatter.Concat(StringResourceLookup.GetString(76844), activationKey);
                // The token-authenticated path and the SOAP path must yield the same response and
                // dataSet shape, because both feed the same parser at the end.
                if (ServiceAvailabilityChecker.IsJwtTokenAuthChecked(this, webServiceUrl))
                {
                    if (historyTable)
                    {
                        string encrypted = ActivationKeyEncryptor.Encrypt(wsUtils, keyValueName, ComputerKeyProvider.GetEncryptionKey(wsUtils), encryptionEncoding);
                    }
                    else
                    {
                        string encrypted = ActivationKeyEncryptor.Encrypt(wsUtils, activationKey, ComputerKeyProvider.GetEncryptionKey(wsUtils), encryptionEncoding);

                        // Here dataSet is passed by ref and filled by the dispatcher, while the
                        // returned string becomes response.
                        response = ActivationDispatcher.GetLicenseInfoEx(this, ServiceEndpointResolver.GetJwtToken(this, webServiceUrl), encrypted, computerID, exLicenseInfo, ref dataSet);
                    }
                }
                else
                {
                    // The SOAP client is created with the instance's current proxy and
                    // SOAP-extension setting, so those must be configured before the call.
                    var windowsWebService = ServiceClientFactory.CreateWebService(this, webServiceUrl, ServiceConfigProvider.GetProxy(this), enableSoapExtension);

                    if (historyTable)
                    {
                        string encrypted = ActivationKeyEncryptor.Encrypt(wsUtils, keyValueName, ComputerKeyProvider.GetEncryptionKey(wsUtils), encryptionEncoding);

                        QlmAspService.GetLicenseInfoRequest request = LicenseInfoRequestFactory.CreateRequest(QlmWebServiceUtils.soapExtension, keyValueName, disableSsl, addMachineLogsValue, historyTable, dataSet);
                        QlmAspService.GetLicenseInfoResponse response1 = GetLicenseInfoResponseReader.Read(GetLicenseInfoRequestBuilder.GetLicenseInfo(windowsWebService, request));
                        response = response1.result;
                        dataSet = response1.dataSet;
                    }
                    else
                    {
                        try
                        {
                            string encrypted = ActivationKeyEncryptor.Encrypt(wsUtils, activationKey, ComputerKeyProvider.GetEncryptionKey(wsUtils), encryptionEncoding);

                            // The enum is sent to the service as its integer value. The service
                            // receives the same flags that ReadLicenseFromTable later tests.
                            QlmAspService.GetLicenseKeyInformationExRequest request = LicenseKeyRequestFactory.CreateRequest(QlmWebServiceUtils.soapExtension, encrypted, computerID, (int)exLicenseInfo, dataSet);

                            QlmAspService.GetLicenseKeyInformationExResponse response1 = LicenseKeyResponseReader.Read(LicenseKeyRequestClient.GetLicenseKeyInformationEx(windowsWebService, request));
                            response = response1.result;
                            dataSet = response1.dataSet;
                        }
                        catch (System.AggregateException ex)
                        {
                            // The fallback runs only when the aggregate exception carries this
                            // exact HResult. Any other aggregate failure is swallowed here, so
                            // response and dataSet keep whatever values they held before the call.
                            if (ExceptionHResultReader.GetHResult(ex) == -2146233088)
                            {
                                //retry again without the extended license information
                                DiagnosticLogger.Write(2, 745, StringResourceLookup.GetString(77768), StringResourceLookup.GetString(77794));
                                // The fallback sends the plain request built from keyValueName and
                                // addMachineLogsValue instead of the encrypted key, and it drops
                                // exLicenseInfo. That flag still reaches ReadLicenseFromTable
                                // below, so a machine-data merge can be attempted on a response
                                // from the reduced request.
                                QlmAspService.GetLicenseInfoRequest request = LicenseInfoRequestFactory.CreateRequest(QlmWebServiceUtils.soapExtension, keyValueName, disableSsl, addMachineLogsValue, historyTable, dataSet);
                                QlmAspService.GetLicenseInfoResponse response1 = GetLicenseInfoResponseReader.Read(GetLicenseInfoRequestBuilder.GetLicenseInfo(windowsWebService, request));
                                response = response1.result;
                                dataSet = response1.dataSet;
                            }
                        }
                        catch (Exception ex)
                        {
                            DiagnosticLogger.Write(1, 760, StringResourceLookup.GetString(77768), MessageFormatter.Concat(StringResourceLookup.GetString(77645), ExceptionMessageFormatter.Format(ex)));
                        }
                    }
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ErrorMessageBuilder.GetServiceError(this, ErrorContextProvider.GetWebServiceError(), ex, webServiceUrl);
                DiagnosticLogger.Write(1, 750, StringResourceLookup.GetString(77768), MessageFormatter.Concat(StringResourceLookup.GetString(77645), ExceptionMessageFormatter.Format(ex)));
            }
            catch (Exception ex)
            {
                DiagnosticLogger.Write(1, 755, StringResourceLookup.GetString(77768), MessageFormatter.Concat(StringResourceLookup.GetString(77645), ExceptionMessageFormatter.Format(ex)));
                response = ErrorInfoFormatter.GetServiceError(ErrorContextProvider.GetWebServiceError(), ex, webServiceUrl);
            }

            // Parsing runs on every path past the empty-key check, including after a caught
            // exception. When dataSet is still empty, ReadLicenseFromTable returns null, so
            // callers must inspect response to tell a failure from a key with no rows.
            licenseInfo = ReadLicenseFromTable(activationKey, response, dataSet, exLicenseInfo);

            return licenseInfo;
        }

        /// <summary>
        /// Parses license information
        /// </summary>
        private ILicenseInfo ReadLicenseFromTable(string activationKey, string response, string dataSet, ExtendedLicenseInformation exLicenseInfo)
        {
            if (string.IsNullOrEmpty(dataSet))
                return null;

            ILicenseInfo licenseInfo = null;
            try
            {
                DataSet dsSet = DataSetParser.ConvertXMLToDataSet(dataSet);

                // A null DataSet, a DataSet with no tables and a first table with no rows all lead
                // to a null result. The two empty cases are logged under different codes (770 and
                // 775) so they can be told apart.
                if (dsSet != null && dsSet.Tables.Count > 0)
                {
                    if (dsSet.Tables[0].Rows.Count > 0)
                    {
                        // Only the first row of the first table is read. Any further rows in the
                        // history are left to the caller, who can read them from the dataSet out
                        // parameter.
                        DataRow row = dsSet.Tables[0].Rows[0];

                        licenseInfo = LicenseInfoFactory.Create();

                        LicenseFieldSetter.SetLicenceProperties(licenseInfo, row);

                        // Bit 1 of exLicenseInfo decides whether the response string is parsed a
                        // second time and its fields are appended to the row-based result. For
                        // example, an exLicenseInfo value of 3 sets this bit and 2 does not.
                        bool hasMachineData = FlagChecker.HasFlag(1, (int)exLicenseInfo);

                        if (hasMachineData)
                        {
                            ILicenseInfo responseInfo = LicenseInfoFactory.Create();
                            string errorMessage = string.Empty;
                            // A response that fails to parse is ignored here. The row-based
                            // licenseInfo is still returned, without the appended data.
                            if (LicenseResponseParser.ParseResponse(this, response, ref responseInfo, ref errorMessage))
                            {
                                LicenseAppender.Append(licenseInfo, LicenseInfoMapper.Map(responseInfo));
                            }
                        }
                    }
                    else
                    {
                        DiagnosticLogger.Write(4, 775, StringResourceLookup.GetString(77501), SingletonHolder031.Concat(StringResourceLookup.GetString(77392), activationKey, StringResourceLookup.GetString(77430), dataSet));
                    }
                }
                else
                {
                    DiagnosticLogger.Write(4, 770, StringResourceLookup.GetString(77501), SingletonHolder031.Concat(StringResourceLookup.GetString(77392), activationKey, StringResourceLookup.GetString(77430), dataSet));
                }
            }
            catch (System.Exception ex)
            {
                DiagnosticLogger.Write(1, 765, StringResourceLookup.GetString(77501), MessageFormatter.Concat(StringResourceLookup.GetString(77314), ExceptionMessageFormatter.Format(ex)));
            }

            return licenseInfo;
        }

        /// <summary>
        /// Gets a license history table for the specified activation key.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="activationKey">
        /// The Activation Key as provided by Bratelor License Activation Service. For example, 00158-01976-72345-S8055.
        /// </param>
        /// <param name="computerID">Computer ID as a string.
        /// </param>
        /// <param name="dataSet">
        /// The information on the license history table returned in XML format. To extract the dsSet into a DataTable you can use code similar to the one displayed below:
        /// StringReader reader = new StringReader(dataSet);
        /// DataSet dsSet = new DataSet();
        /// dsSet.ReadXml(reader);
        /// if (dsSet != null &amp;&amp; dsSet.Tables.Count > 0)
        /// {
        ///   DataTable table = dsSet.Tables[0];
        ///   //use the DataTable here...
        /// }
        /// </param>
        /// <param name="response">
        /// If the operation failed, this integer holds the error response code. This value is one of the error response codes defined in the ResponseCodes class.
        /// </param>
        /// <returns>
        /// An ILicenseInfo object. Contains information about license activation.
        /// </returns>
        public ILicenseInfo GetActivationLogLicenseInfo(string webServiceUrl, string activationKey, string computerID, out string dataSet, out string response)
        {
            ILicenseInfo licenseInfo = null;
            LicenseSessionStarter.EvalProxy(this);
            ServiceUrlBinder.ChangeWebServiceInstance(this, webServiceUrl);
            response = String.Empty;
            dataSet = String.Empty;

            try
            {
                if (string.IsNullOrEmpty(activationKey))
                {
                    response = ErrorMessageBuilder.GetServiceError(this, ErrorMessageProvider.GetEmptyActivationKeyError(), null, webServiceUrl);
                    return null;
                }

                // Unlike GetLicenseInfoEx, this lookup also requires a computer ID. Either value
                // being empty returns null before any call is made.
                if (string.IsNullOrEmpty(computerID))
                {
                    response = ErrorMessageBuilder.GetServiceError(this, MessageProvider.GetEmptyComputerIdError(), null, webServiceUrl);
                    return null;
                }

                // The stripped key is what gets encrypted and sent, so keys entered with or
                // without that separator resolve the same way.
                activationKey = StringReplacer.Replace(activationKey, StringResourceLookup.GetString(76178), "");

                string encrypted = ActivationKeyEncryptor.Encrypt(wsUtils, activationKey, ComputerKeyProvider.GetEncryptionKey(wsUtils), encryptionEncoding);
                if (ServiceAvailabilityChecker.IsJwtTokenAuthChecked(this, webServiceUrl))
                    response = KeyRequestDispatcher.GetActivationLogLicenseInfo(this, ServiceEndpointResolver.GetJwtToken(this, webServiceUrl), encrypted, computerID, ref dataSet);
                else
                {
                    var windowsWebService = ServiceClientFactory.CreateWebService(this, webServiceUrl, ServiceConfigProvider.GetProxy(this), enableSoapExtension);

                    QlmAspService.GetActivationLogLicenseInfoRequest request = ActivationLogRequester.CreateRequest(QlmWebServiceUtils.soapExtension, encrypted, computerID, dataSet);
                    var response1 = ActivationLogResponseReader.Read(ActivationLogClient.GetActivationLogLicenseInfo(windowsWebService, request));
                    response = response1.result;
                    dataSet = response1.dataSet;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ErrorMessageBuilder.GetServiceError(this, ErrorContextProvider.GetWebServiceError(), ex, webServiceUrl);
            }

            // This conversion runs even after a web error, when dataSet is still empty. The null
            // and empty-table checks below depend on the converter coping with that input.
            DataSet dsSet = DataSetParser.ConvertXMLToDataSet(dataSet);

            if (dsSet != null && dsSet.Tables.Count > 0)
            {
                if (dsSet.Tables[0].Rows.Count > 0)
                {
                    licenseInfo = LicenseInfoFactory.Create();
                    DataRow row = dsSet.Tables[0].Rows[0];
                    LicenseRowWriter.SetLicenceProperties(licenseInfo, row);
                }
            }

            return licenseInfo;
        }

        /// <summary>
        /// Gets the maintenance plan renewal date for the specified Activation Key.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="activationKey">
        /// The Activation Key as provided by Bratelor License Activation Service. For example, 00158-01976-72345-S8055.
        /// </param>
        /// <returns>
        /// Returns the next maintenance renewal plan renewal date as DateTime, or DateTime.MinValue if the operation failed.
        /// </returns>
        public DateTime GetMaintenancePlanRenewalDate(string webServiceUrl, string activationKey)
        {
            // DateTime.MinValue is the documented failure value. It survives whenever the call
            // throws a WebException or the service leaves the date unset.
            DateTime maintenanceRenewalDate = DateTime.MinValue;
            LicenseSessionStarter.EvalProxy(this);
            ServiceUrlBinder.ChangeWebServiceInstance(this, webServiceUrl);

            // The response text is captured but never returned, so the only failure signal callers
            // get is DateTime.MinValue.
            string response = string.Empty;

            try
            {
                // No empty-key check is made before this encryption, unlike in the lookup methods
                // above.
                string encrypted = ActivationKeyEncryptor.Encrypt(wsUtils, activationKey, ComputerKeyProvider.GetEncryptionKey(wsUtils), encryptionEncoding);
                if (ServiceAvailabilityChecker.IsJwtTokenAuthChecked(this, webServiceUrl))
                    MaintenanceDateReader.GetMaintenancePlanRenewalDate(this, ServiceEndpointResolver.GetJwtToken(this, webServiceUrl), encrypted, ref maintenanceRenewalDate);
                else
                {
                    var windowsWebService = ServiceClientFactory.CreateWebService(this, webServiceUrl, ServiceConfigProvider.GetProxy(this), enableSoapExtension);

                    QlmAspService.GetMaintenancePlanRenewalDateRequest request = MaintenanceRenewalRequester.CreateRequest(QlmWebServiceUtils.soapExtension, encrypted);
                    QlmAspService.GetMaintenancePlanRenewalDateResponse response1 = MaintenanceRenewalResponseReader.Read(MaintenanceRenewalClient.GetMaintenancePlanRenewalDate(windowsWebService, request));

                    maintenanceRenewalDate = response1.maintenanceRenewalDate;

                    response = response1.response;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ErrorMessageBuilder.GetServiceError(this, ErrorContextProvider.GetWebServiceError(), ex, webServiceUrl);
            }

            return maintenanceRenewalDate;
        }

        /// <summary>
        /// Gets the maintenance plan renewal date for the specified computer key.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="computerKey">
        /// The Hardware ID as returned by the product on the Hardware to uniquely idnetify hardware. For example, 1234567896.
        /// </param>
        /// <returns>
        /// Returns the next maintenance renewal plan renewal date as DateTime, or DateTime.MinValue if the operation failed.
        /// </returns>
        public DateTime GetMaintenancePlanRenewalDateByComputerKey(string webServiceUrl, string computerKey)
        {
            DateTime maintenanceRenewalDate = DateTime.MinValue;
            LicenseSessionStarter.EvalProxy(this);
            ServiceUrlBinder.ChangeWebServiceInstance(this, webServiceUrl);

            string response = string.Empty;

            try
            {
                // The computer key goes through the same encryptor as an activation key, so the
                // service receives it in the same encrypted form.
                string encrypted = ActivationKeyEncryptor.Encrypt(wsUtils, computerKey, ComputerKeyProvider.GetEncryptionKey(wsUtils), encryptionEncoding);
                if (ServiceAvailabilityChecker.IsJwtTokenAuthChecked(this, webServiceUrl))
                    ComputerKeyDateWriter.GetMaintenancePlanRenewalDateByComputerKey(this, ServiceEndpointResolver.GetJwtToken(this, webServiceUrl), encrypted, ref maintenanceRenewalDate);
                else
                {
                    var windowsWebService = ServiceClientFactory.CreateWebService(this, webServiceUrl, ServiceConfigProvider.GetProxy(this), enableSoapExtension);

                    QlmAspService.GetMaintenancePlanRenewalDateByComputerKeyRequest request = ComputerKeyRenewalRequester.CreateRequest(QlmWebServiceUtils.soapExtension, encrypted);

                    QlmAspService.GetMaintenancePlanRenewalDateByComputerKeyResponse response1 = ComputerKeyRenewalResponseReader.Read(ComputerKeyRenewalClient.GetMaintenancePlanRenewalDateByComputerKey(windowsWebService, request));

                    maintenanceRenewalDate = response1.maintenanceRenewalDate;

                    response = response1.response;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ErrorMessageBuilder.GetServiceError(this, ErrorContextProvider.GetWebServiceError(), ex, webServiceUrl);
            }

            return maintenanceRenewalDate;
        }

        /// <summary>
        /// Sets the maintenance plan renewal date for the specified Activation Key.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="activationKey">
        /// A string containing activation license key as provided by the Bratelor License Activation Service. For example, "00158-01976-72345-S8055". This value is the "Key" fragment of the text string parameter.
        /// </param>
        /// <param name="maintenancePlanRenewalDate"></param>
        /// <param name="errorMessage">
        /// Holds an error message if the operation did not succeed, otherwise holds an empty string "" on success.
        /// </param>
        /// <returns>
        /// Returns boolean <c>true</c> if maintenance plan renewal date is successfully set, <c>false</c> otherwise.
        /// </returns>
        public bool SetMaintenancePlanRenewalDate(string webServiceUrl, string activationKey, DateTime maintenancePlanRenewalDate, out string errorMessage)
        {
            LicenseSessionStarter.EvalProxy(this);
            ServiceUrlBinder.ChangeWebServiceInstance(this, webServiceUrl);

            errorMessage = String.Empty;
            string response;

            try
            {
                // The key source here is KeyEncodingProvider rather than ComputerKeyProvider,
                // unlike the other calls in this file.
                string encrypted = ActivationKeyEncryptor.Encrypt(wsUtils, activationKey, KeyEncodingProvider.GetEncryptionKey(wsUtils), encryptionEncoding);
                if (ServiceAvailabilityChecker.IsJwtTokenAuthChecked(this, webServiceUrl))
                    response = RenewalDateWriter.SetMaintenancePlanRenewalDate(this, ServiceEndpointResolver.GetJwtToken(this, webServiceUrl), encrypted, maintenancePlanRenewalDate);
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService windowsWebService = ServiceClientFactory.CreateWebService(this, webServiceUrl, ServiceConfigProvider.GetProxy(this), enableSoapExtension);
                    response = SubscriptionRenewalResponseReader.Read(SubscriptionRenewalClient.SetMaintenancePlanRenewalDate(windowsWebService, QlmWebServiceUtils.soapExtension, encrypted, maintenancePlanRenewalDate)).response;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ErrorMessageBuilder.GetServiceError(this, ErrorContextProvider.GetWebServiceError(), ex, webServiceUrl);
            }

            // Success is decided by parsing the service response. A web error yields error text,
            // which is expected to fail to parse and leave errorMessage filled.
            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
            if (LicenseResponseParser.ParseResponse(this, response, ref licenseInfo, ref errorMessage))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Renews the subscription on the specified activation key.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="activationKey">A string containing activation license key as provided by the Bratelor License Activation Service. For example, "00158-01976-72345-S8055". This value is the "Key" fragment of the text string parameter. </param>
        /// <param name="expiryDate">New expiry date.</param>
        /// <param name="errorMessage">Holds an error message if the operation did not succeed, otherwise holds an empty string "" on success. </param>
        /// <returns>Returns boolean <c>true</c> if the subscription is successfully renewed; otherwise <c>false</c>. </returns>
        public bool RenewSubscription(string webServiceUrl, string activationKey, DateTime expiryDate, out string errorMessage)
        {
            // Renewal is a call to SetExpiryDateEx2 with -1 and false as its fourth and fifth
            // arguments and an empty string as its sixth, so the new expiry date is the only value
            // the caller supplies.
            return SetExpiryDateEx2(webServiceUrl, activationKey, expiryDate, -1, false, String.Empty, out errorMessage);
        }
    }
}
