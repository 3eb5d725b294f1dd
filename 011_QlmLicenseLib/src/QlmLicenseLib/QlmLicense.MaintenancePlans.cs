/*
 * Queries and updates license records on a licensing web service, choosing for each call between a
 * REST helper and a SOAP client according to what UseRestful reports for the URL. Every public
 * method first calls Build and SetWebServiceUrl, then encrypts the key through wsUtils before
 * sending it. SOAP calls block on the returned task's Result. Lookups return an XML dataset string
 * that is parsed into a DataSet, and its first row fills a QlmLicenseInfo. Renewal-date queries
 * return a DateTime that stays MinValue unless the service supplies one, and the setter reports
 * success by whether GetLicenseInfo can parse the response.
 */
using System;

namespace QlmLicenseLib
{
    #region License Info
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Public Functions

        /// <summary>
        /// Looks up a license by activation key and returns it as ILicenseInfo, passing the raw XML
        /// dataset and the service response back through the out parameters; a null result means no
        /// dataset row was obtained. The historyTable flag chooses between two requests: the plain
        /// GetLicenseInfo request, which carries the encrypted publisher GUID, the local computer
        /// ID and the prefixed key, and the extended key-information request, which carries the
        /// exLicenseInfo flags.
        /// </summary>
        public ILicenseInfo GetLicenseInfoEx(string webServiceUrl, string activationKey, string computerID, bool historyTable, ExtendedLicenseInformation exLicenseInfo, out string dataSet, out string response)
        {
            // The out values are set first so that every return path, including the early null
            // return, leaves them defined.
            response = string.Empty;
            dataSet = string.Empty;

            ILicenseInfo licenseInfo = null;
            // Build and SetWebServiceUrl run before any request, as they do at the start of every
            // public method here.
            Build();

            SetWebServiceUrl(webServiceUrl);

            try
            {
                string encryptionKey = "";
                string encPublisherGuid = StringTable.Lookup(203561);
                string localComputerID = StringTable.Lookup(203529);

                // An empty key ends the call with an error response and a null result before any
                // request is sent.
                if (string.IsNullOrEmpty(activationKey))
                {
                    response = GetErrorResponse(ComputerIdProvider2.GetContext(), null, webServiceUrl);
                    return null;
                }
                // The looked-up substring is removed before the key is encrypted or prefixed, so
                // both request shapes receive the same cleaned key.
                activationKey = activationKey.Replace(StringTable.Lookup(203543), "");
                string encActivationKey = StringTable.Lookup(200754) + activationKey;

                if (UseRestful(webServiceUrl))
                {
                    #region Rest (Core)

                    // On the REST path with historyTable set, only the publisher GUID is encrypted
                    // and no request is sent, so dataSet stays empty and the final load returns
                    // null.
                    if (historyTable)
                    {
                        encPublisherGuid = wsUtils.Encrypt(encPublisherGuid, wsUtils.GetPublisherGuid(), encryptionEncoding);
                    }
                    else
                    {
                        // The cleaned key is encrypted with the publisher GUID; the REST helper
                        // fills dataSet by ref and returns the response text.
                        encryptionKey = wsUtils.Encrypt(activationKey, wsUtils.GetPublisherGuid(), encryptionEncoding);
                        response = GetLicenseKeyInformationRest(GetRestServiceUrl(webServiceUrl), encryptionKey, computerID, exLicenseInfo, ref dataSet);
                    }

                    #endregion
                }
                else
                {
                QlmWebService.QlmService client = CreateServiceClient(webServiceUrl, GetClientSettings(), enableSoapExtension);
                if (historyTable)
                    {
                        QlmAspService.GetLicenseInfoRequest request = new QlmAspService.GetLicenseInfoRequest(QlmWebServiceUtils.soapExtension, encPublisherGuid, localComputerID, encActivationKey, historyTable, dataSet);
                        // .Result blocks the calling thread until the SOAP call completes, and any
                        // fault arrives wrapped in an AggregateException.
                        QlmAspService.GetLicenseInfoResponse licenseInfoResponse = client.GetLicenseInfoAsync(request).Result;
                        response = licenseInfoResponse.result;
                        dataSet = licenseInfoResponse.dataSet;
                }
                else
                {
                        try
                        {
                            encryptionKey = wsUtils.Encrypt(activationKey, wsUtils.GetPublisherGuid(), encryptionEncoding);
                            QlmAspService.GetLicenseKeyInformationExRequest request = new QlmAspService.GetLicenseKeyInformationExRequest(QlmWebServiceUtils.soapExtension, encryptionKey, computerID, (int)exLicenseInfo, dataSet);
                            QlmAspService.GetLicenseKeyInformationExResponse licenseInfoResponse = client.GetLicenseKeyInformationExAsync(request).Result;
                            response = licenseInfoResponse.result;
                            dataSet = licenseInfoResponse.dataSet;
                        }
                        catch (AggregateException ex)
                        {
                            // When the extended request fails with this HResult, the failure is
                            // logged and the call is retried once as the plain GetLicenseInfo
                            // request, using the same arguments as the historyTable branch. An
                            // AggregateException with any other HResult gets no retry and leaves
                            // response and dataSet empty.
                            if (ex.HResult == -2146233088)
                            {
                                StaticHolder118.Log(2, 745, StringTable.Lookup(201228), StringTable.Lookup(200302));
                                QlmAspService.GetLicenseInfoRequest request = new QlmAspService.GetLicenseInfoRequest(QlmWebServiceUtils.soapExtension, encPublisherGuid, localComputerID, encActivationKey, historyTable, dataSet);
                                QlmAspService.GetLicenseInfoResponse licenseInfoResponse = client.GetLicenseInfoAsync(request).Result;
                                response = licenseInfoResponse.result;
                                dataSet = licenseInfoResponse.dataSet;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Other failures of the extended request are only logged, so the
                            // method still continues to the dataset load with whatever values are
                            // already set.
                            StaticHolder118.Log(1, 760, StringTable.Lookup(201228), StringTable.Lookup(200443) + ex.Message);
                        }
                        }
                    }
                }
                catch (System.Net.WebException e)
                {
                    // A WebException from either path is turned into an error response, and the
                    // dataset is still parsed below.
                    response = GetErrorResponse(ErrorContextProvider.GetContext(), e, webServiceUrl);
                    StaticHolder118.Log(1, 750, StringTable.Lookup(201228), StringTable.Lookup(200443) + e.Message);
                }
                catch (Exception e)
                {
                    StaticHolder118.Log(1, 755, StringTable.Lookup(201228), StringTable.Lookup(200443) + e.Message);
                    // Any other exception is logged and turned into a response by
                    // CustomerInfoErrorHandler instead of being rethrown.
                    response = CustomerInfoErrorHandler.BuildResponse(ErrorContextProvider.GetContext(), e, webServiceUrl);
                }
                // This runs after every exit except the early one, so a failed call yields null
                // because dataSet is still empty.
                licenseInfo = LoadLicenseFromDataSet(activationKey, response, dataSet, exLicenseInfo);

            return licenseInfo;
        }

        /// <summary>
        /// Parses the XML dataset and fills a QlmLicenseInfo from the first row of the first table;
        /// any further rows are ignored. It returns null for an empty string, and also when there
        /// are no tables, no rows or a parse failure, logging each of those last three cases.
        /// </summary>
        private ILicenseInfo LoadLicenseFromDataSet(string activationKey, string response, string dataSet, ExtendedLicenseInformation exLicenseInfo)
        {
            ILicenseInfo licenseInfo = null;

            if (string.IsNullOrEmpty(dataSet))
                return null;

            try
            {
                System.Data.DataSet ds = QlmLicenseLib.DataProcessingUtils.Utils.GetDataSetFromXmlString(dataSet);
                if (ds != null && ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        System.Data.DataRow licenseInfoRow = ds.Tables[0].Rows[0];
                        licenseInfo = new QlmLicenseInfo();
                        PopulateRowValues(licenseInfo, licenseInfoRow);

                        // When IsFlagSet reports flag 1 in exLicenseInfo, the response text is
                        // parsed separately and only its Registration value is copied onto the
                        // result built from the row. If that parse fails, Registration keeps the
                        // value taken from the row.
                        if (SelfHolder1532.IsFlagSet(1, (int)exLicenseInfo))
                        {
                            ILicenseInfo keyInfo = new QlmLicenseInfo();
                            string errorMessage = string.Empty;
                            if (GetLicenseInfo(response, ref keyInfo, ref errorMessage))
                                licenseInfo.Registration = keyInfo.Registration;
                        }
                    }
                    else
                    {
                        StaticHolder118.Log(4, 775, StringTable.Lookup(196789), StringTable.Lookup(197989) + activationKey + StringTable.Lookup(197967) + dataSet);
                    }
                }
                else
                {
                    StaticHolder118.Log(4, 770, StringTable.Lookup(196789), StringTable.Lookup(197989) + activationKey + StringTable.Lookup(197967) + dataSet);
                }
            }
            catch (Exception e)
            {
                // Exceptions from parsing or population are logged, and the method returns
                // whatever licenseInfo holds at that point, which can be a partly filled object.
                StaticHolder118.Log(1, 765, StringTable.Lookup(196789), StringTable.Lookup(198095) + e.Message);
            }

            return licenseInfo;
        }

        /// <summary>
        /// It gets the Activation Log Entry. 
        /// </summary>
        public ILicenseInfo GetActivationLogLicenseInfo(string webServiceUrl, string activationKey, string computerID, out string dataSet, out string response)
        {
            dataSet = string.Empty;
            response = string.Empty;
            ILicenseInfo listOfLicenseInfo = null;
            Build();
            SetWebServiceUrl(webServiceUrl);

            try
            {
                // Both the key and the computer ID are required; each missing value gets its own
                // error context and a null result.
                if (string.IsNullOrEmpty(activationKey))
                {
                    response = GetErrorResponse(GetEmptyActivationKeyContext(), null, webServiceUrl);
                                return null;
                }
                if (string.IsNullOrEmpty(computerID))
                {
                    response = GetErrorResponse(GetEmptyComputerIdContext(), null, webServiceUrl);
                    return null;
                }

                activationKey = activationKey.Replace(StringTable.Lookup(198441), "");
                // Here the key is encrypted without a prefix, and the same encrypted value is sent
                // on both the REST and SOAP paths.
                string encActivationKey = wsUtils.Encrypt(activationKey, wsUtils.GetPublisherGuid(), encryptionEncoding);

                if (UseRestful(webServiceUrl))
                {
                    #region Rest (Core)

                    response = GetActivationLogLicenseInfoRest(GetRestServiceUrl(webServiceUrl), encActivationKey, computerID, ref dataSet);

                    #endregion
                }
                else
                {
                
                QlmWebService.QlmService client = CreateServiceClient(webServiceUrl, GetClientSettings(), enableSoapExtension);

                    QlmAspService.GetActivationLogLicenseInfoRequest request = new QlmAspService.GetActivationLogLicenseInfoRequest(QlmWebServiceUtils.soapExtension, encActivationKey, computerID, dataSet);
                    QlmAspService.GetActivationLogLicenseInfoResponse activationLogResponse = client.GetActivationLogLicenseInfoAsync(request).Result;
                    response = activationLogResponse.result;
                    dataSet = activationLogResponse.dataSet;
                }
            }
            catch (System.Net.WebException e)
            {
                // Only WebException is caught; any other exception, including an
                // AggregateException from .Result, reaches the caller.
                response = GetErrorResponse(ErrorContextProvider.GetContext(), e, webServiceUrl);
            }

            // The dataset is parsed outside the try, so anything this parse throws also reaches
            // the caller. Only the first row is used, and it is filled through
            // PopulateActivationLogValues.
            System.Data.DataSet ds = QlmLicenseLib.DataProcessingUtils.Utils.GetDataSetFromXmlString(dataSet);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                System.Data.DataRow licenseInfoRow = ds.Tables[0].Rows[0];
                listOfLicenseInfo = new QlmLicenseInfo();
                PopulateActivationLogValues(listOfLicenseInfo, licenseInfoRow);
            }

            return listOfLicenseInfo;
        }

        /// <summary>
        /// Returns the maintenance renewal date for an activation key, or DateTime.MinValue when a
        /// WebException occurs or the REST helper leaves the ref value unchanged. The key is
        /// neither stripped nor checked for emptiness before encryption.
        /// </summary>
        public DateTime GetMaintenancePlanRenewalDate(string webServiceUrl, string activationKey)
        {
            DateTime renewalDate = DateTime.MinValue;

            Build();
            SetWebServiceUrl(webServiceUrl);
            string response = string.Empty;

            try
            {
                string encActivationKey = wsUtils.Encrypt(activationKey, wsUtils.GetPublisherGuid(), encryptionEncoding);

                if (UseRestful(webServiceUrl))
                {
                    #region Rest (Core)

                    GetMaintenancePlanRenewalDateRest(GetRestServiceUrl(webServiceUrl), encActivationKey, ref renewalDate);

                    #endregion
                }
                else
                {
                QlmWebService.QlmService client = CreateServiceClient(webServiceUrl, GetClientSettings(), enableSoapExtension);

                    QlmAspService.GetMaintenancePlanRenewalDateRequest request = new QlmAspService.GetMaintenancePlanRenewalDateRequest(QlmWebServiceUtils.soapExtension, encActivationKey);
                    QlmAspService.GetMaintenancePlanRenewalDateResponse variable = client.GetMaintenancePlanRenewalDateAsync(request).Result;
                    response = variable.response;
                        renewalDate = variable.maintenanceRenewalDate;
                    }
                }
                catch (System.Net.WebException e)
                {
                    // Callers learn of a WebException only through the unchanged MinValue return.
                    response = GetErrorResponse(ErrorContextProvider.GetContext(), e, webServiceUrl);
                }

                return renewalDate;
            }

            /// <summary>
            /// Follows the same flow as GetMaintenancePlanRenewalDate but looks up by a computer
            /// key, which is encrypted with the publisher GUID and sent to the by-computer-key
            /// endpoints.
            /// </summary>
            public DateTime GetMaintenancePlanRenewalDateByComputerKey(string webServiceUrl, string computerKey)
            {
                DateTime renewalDate = DateTime.MinValue;

                Build();

                SetWebServiceUrl(webServiceUrl);
                string response = string.Empty;

                try
                {
                    string encActivationKey = wsUtils.Encrypt(computerKey, wsUtils.GetPublisherGuid(), encryptionEncoding);

                    if (UseRestful(webServiceUrl))
                    {
                        #region Rest (Core)

                        GetMaintenancePlanRenewalDateByComputerKeyRest(GetRestServiceUrl(webServiceUrl), encActivationKey, ref renewalDate);

                        #endregion
                    }
                    else
                    {
                    QlmWebService.QlmService client = CreateServiceClient(webServiceUrl, GetClientSettings(), enableSoapExtension);
                        QlmAspService.GetMaintenancePlanRenewalDateByComputerKeyRequest request = new QlmAspService.GetMaintenancePlanRenewalDateByComputerKeyRequest(QlmWebServiceUtils.soapExtension, encActivationKey);
                        QlmAspService.GetMaintenancePlanRenewalDateByComputerKeyResponse variable = client.GetMaintenancePlanRenewalDateByComputerKeyAsync(request).Result;
                        response = variable.response;
                            renewalDate = variable.maintenanceRenewalDate;
                        }
                    }
                    catch (System.Net.WebException e)
                    {
                        response = GetErrorResponse(ErrorContextProvider.GetContext(), e, webServiceUrl);
                    }

                    return renewalDate;
                }

        /// <summary>
        /// Sends a new renewal date for an activation key and reports success by whether
        /// GetLicenseInfo can parse the response; on failure errorMessage receives that parse's
        /// message.
        /// </summary>
        public bool SetMaintenancePlanRenewalDate(string webServiceUrl, string activationKey, DateTime maintenancePlanRenewalDate, out string errorMessage)
        {
            Build();
            SetWebServiceUrl(webServiceUrl);
            errorMessage = string.Empty;
            string response = string.Empty;

            try
            {
                // This key is encrypted with wsUtils.GetEncryptionKey, not with the publisher GUID
                // that the lookup methods use.
                string encActivationKey = wsUtils.Encrypt(activationKey, wsUtils.GetEncryptionKey(), encryptionEncoding);

                if (UseRestful(webServiceUrl))
                {
                    #region Rest (Core)

                    response = UpdateMaintenancePlanRenewalDateRest(GetRestServiceUrl(webServiceUrl), encActivationKey, maintenancePlanRenewalDate);

                    #endregion
                }
                else
                {
                QlmWebService.QlmService client = CreateServiceClient(webServiceUrl, GetClientSettings(), enableSoapExtension);

                    response = client.UpdateMaintenancePlanRenewalDateAsync(QlmWebServiceUtils.soapExtension, encActivationKey, maintenancePlanRenewalDate).Result.response;
                    }
                }
                catch (System.Net.WebException e)
                {
                    // The error response produced here goes through the same parse below, and that
                    // parse decides the return value just as it does for any other response.
                    response = GetErrorResponse(ErrorContextProvider.GetContext(), e, webServiceUrl);
                }

                // licenseInfo only receives the parse output; the method passes on just the
                // boolean result and errorMessage.
                ILicenseInfo licenseInfo = new QlmLicenseInfo();
                if (!GetLicenseInfo(response, ref licenseInfo, ref errorMessage))
                    return false;

                return true;
            }

        public bool RenewSubscription(string webServiceUrl, string activationKey, DateTime expiryDate, out string errorMessage)
        {
            // Delegates to the full RenewSubscription overload, passing -1, false and an empty
            // string for its remaining parameters.
            return RenewSubscription(webServiceUrl, activationKey, expiryDate, -1, false, string.Empty, out errorMessage);
        }
        #endregion
    }
    #endregion
}
