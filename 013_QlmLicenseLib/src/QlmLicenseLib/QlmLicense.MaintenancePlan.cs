/*
 * Reads and updates license records on a remote license web service: license details for a key,
 * the activation log entry for a key on a computer, the maintenance plan renewal date read by
 * activation key or computer key, a new renewal date, and a subscription renewal. The lookup and
 * renewal-date methods first clear queued activations and validate the URL. They then ask ForceSsl
 * which transport to use: a REST client against the primary URL, or a SOAP service object built
 * from the URL, the application settings hash and enableSoapExtension. Keys are encrypted with the
 * wsUtils key and encryptionEncoding before they are sent, except the prefixed plain key used by
 * the SOAP GetLicenseInfo request. A caught WebException is turned into an error response string.
 * Results come back as an ILicenseInfo parsed from the returned data set or reply, a DateTime, or
 * a bool.
 */
using System;
using System.Data;
using QlmLicenseLib.QlmWebService;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.Net;
using Microsoft.Win32;
using System.Linq;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns license details for activationKey and hands the raw reply back through response
        /// and the serialized data through dataSet. An empty key returns null at once. Otherwise
        /// LicenseInfoFromResponse builds the result from the stripped key, response, dataSet and
        /// exLicenseInfo, both after a successful call and after any exception caught inside the
        /// method.
        /// </summary>
        public ILicenseInfo GetLicenseInfoEx(string webServiceUrl, string activationKey, string computerID, bool historyTable, ExtendedLicenseInformation exLicenseInfo, out string dataSet, out string response)
        {
            response = string.Empty;
            dataSet = string.Empty;
            ILicenseInfo result = null;

            // These two calls run before the try block, so anything they throw reaches the caller
            // instead of becoming an error response.
            HolderNode148.RemoveQueuedActivations(this);
            HolderNode149.ValidateWebServiceUrl(this, webServiceUrl);

            string applicationID, applicationVersion, key;
            QlmService service;
            bool useSsl;

            try
            {
                // Application ID and version are only used by the SOAP GetLicenseInfo request,
                // both on the history path and in the fallback below.
                applicationID = StringTable.Get(180620);
                applicationVersion = StringTable.Get(180452);
                // An empty key writes an error response and returns null without contacting the
                // server, leaving dataSet empty.
                if (StringChecks.IsNullOrEmpty(activationKey))
                {
                    response = HolderNode182.WriteResponse(this, BlankActivationKeyMessage.Get(), null, webServiceUrl);
                    return null;
                }
                // A fixed substring is removed from the key. This stripped value is the key that
                // later reaches LicenseInfoFromResponse.
                activationKey = StringReplacer.Replace(activationKey, StringTable.Get(181098), "");
                // This unencrypted, prefixed form is sent only with GetLicenseInfo requests; the
                // REST call and the extended-information call send the encrypted key instead.
                key = MessageFormatter2.Concat(StringTable.Get(182476), activationKey);
                // True selects REST against the primary URL; false selects the SOAP service.
                useSsl = HolderNode150.ForceSsl(this, webServiceUrl);
                if (useSsl)
                {
                    // Over REST only the non-history lookup is sent. With historyTable set, no
                    // request is made, so response and dataSet stay empty and the result is built
                    // from those empty strings.
                    if (!historyTable)
                    {
                        string encryptedActivationKey = PayloadEncryptor.Encrypt(wsUtils, activationKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                        response = LicenseInfoRestClient.GetLicenseInfo(this, HolderNode151.GetPrimaryWebServiceUrl(this, webServiceUrl), encryptedActivationKey, computerID, exLicenseInfo, ref dataSet);
                    }
                }
                else
                {
                    // A single service object serves every SOAP request in this branch, including
                    // the fallback after the extended call fails.
                    service = HolderNode154.GetService(this, webServiceUrl, HolderNode153.GetApplicationSettingsHash(this), enableSoapExtension);
                    // History lookups go straight to GetLicenseInfo with the plain prefixed key,
                    // and the history comes back in dataSet.
                    if (historyTable)
                    {
                        QlmAspService.GetLicenseInfoRequest request = LicenseInfoRequestBuilder.Create(QlmWebServiceUtils.soapExtension, applicationID, applicationVersion, key, historyTable, dataSet);

                        QlmAspService.GetLicenseInfoResponse response2 = LicenseInfoResponseReader.Read(LicenseInfoServiceCaller.Call(service, request));
                        response = response2.result;
                        dataSet = response2.dataSet;
                    }
                    else
                    {
                        // The inner try keeps failures of the extended call away from the outer
                        // handlers. Even a WebException thrown here is caught below, so it is
                        // logged and no error response is written. exLicenseInfo is sent as an
                        // int.
                        try
                        {
                            string encryptedActivationKey;

                            encryptedActivationKey = PayloadEncryptor.Encrypt(wsUtils, activationKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);

                            QlmAspService.GetLicenseKeyInformationExRequest request2 = LicenseKeyInformationExRequestBuilder.Create(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID, (int)exLicenseInfo, dataSet);

                            QlmAspService.GetLicenseKeyInformationExResponse response2 = LicenseKeyInformationExResponseReader.Read(LicenseKeyInformationExServiceCaller.Call(service, request2));
                            response = response2.result;
                            dataSet = response2.dataSet;
                        }
                        catch (AggregateException ex)
                        {
                            // Only an AggregateException carrying this HResult is logged and
                            // retried through GetLicenseInfo, using the same ID, version, prefixed
                            // key and historyTable, which is false on this path. Any other
                            // AggregateException leaves response and dataSet empty and writes no
                            // log entry.
                            if (ExceptionCodeReader.GetHResult(ex) == -2146233088)
                            {
                                Logger3.Write(2, 745, StringTable.Get(183103), StringTable.Get(183269));

                                QlmAspService.GetLicenseInfoRequest request = LicenseInfoRequestBuilder.Create(QlmWebServiceUtils.soapExtension, applicationID, applicationVersion, key, historyTable, dataSet);

                                QlmAspService.GetLicenseInfoResponse response3 = LicenseInfoResponseReader.Read(LicenseInfoServiceCaller.Call(service, request));
                                response = response3.result;
                                dataSet = response3.dataSet;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Every other failure of the extended call is logged and swallowed, so
                            // response stays empty and the result is built from empty strings.
                            Logger3.Write(1, 760, StringTable.Get(183103), MessageFormatter2.Concat(StringTable.Get(183191), ExceptionFormatter.GetMessage(ex)));
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                // The error response written here is later parsed by LicenseInfoFromResponse like
                // a normal reply.
                response = HolderNode182.WriteResponse(this, HolderNode181.GetErrorMessage(), ex, webServiceUrl);
                Logger3.Write(1, 750, StringTable.Get(183103), MessageFormatter2.Concat(StringTable.Get(183191), ExceptionFormatter.GetMessage(ex)));
            }
            catch (Exception ex)
            {
                Logger3.Write(1, 755, StringTable.Get(183103), MessageFormatter2.Concat(StringTable.Get(183191), ExceptionFormatter.GetMessage(ex)));
                // Other exceptions are logged first, and the error text is then built by
                // ErrorMessageFactory rather than WriteResponse.
                response = ErrorMessageFactory.Create(HolderNode181.GetErrorMessage(), ex, webServiceUrl);
            }

            result = LicenseInfoFromResponse.Create(this, activationKey, response, dataSet, exLicenseInfo);
            return result;
        }
        /// <summary>
        /// Builds license details from the first row of the first table in dataSet. It returns null
        /// when dataSet is empty, when the data set is null, when it has no tables, or when its
        /// first table has no rows. An exception is logged, and whatever was built before it is
        /// returned.
        /// </summary>
        private ILicenseInfo ParseLicenseInfo(string activationKey, string response, string dataSet, ExtendedLicenseInformation licenseInformation)
        {
            ILicenseInfo licenseInfo = null;
            if (StringChecks.IsNullOrEmpty(dataSet))
            {
                return null;
            }
            try
            {
                // The null check guards against a null result from converting the serialized
                // string.
                System.Data.DataSet logLicenseInfo = HolderNode263.ToDataSet(dataSet);
                if (logLicenseInfo != null && HolderNode265.GetCount(HolderNode264.GetTables(logLicenseInfo)) > 0)
                {
                    int count = HolderNode265.GetCount(HolderNode267.GetRows(HolderNode266.GetTable(HolderNode264.GetTables(logLicenseInfo), 0)));
                    bool validData = count > 0;
                    if (validData)
                    {
                        DataRow activationLogLicenseInfo;

                        activationLogLicenseInfo = DataRowFirstGetter.GetRow(HolderNode267.GetRows(HolderNode266.GetTable(HolderNode264.GetTables(logLicenseInfo), 0)), 0);
                        licenseInfo = LicenseInfoFactory.Create();
                        LogLicenseInfoPopulator.Populate(licenseInfo, activationLogLicenseInfo);
                        // When FlagTester reports flag 1 set in licenseInformation, the reply is
                        // also parsed and only its product upgrade value is copied onto the
                        // log-based result. If the reply does not parse, the log-based values
                        // stand unchanged.
                        if (FlagTester.IsSet(1, (int)licenseInformation))
                        {
                            ILicenseInfo responseLicenseInfo = LicenseInfoFactory.Create();
                            string errorMessage = string.Empty;
                            if (HolderNode180.PopulateLicenseInfo(this, response, ref responseLicenseInfo, ref errorMessage))
                            {
                                ProductUpgradeSetter.Set(licenseInfo, ProductUpgradeReader.Get(responseLicenseInfo));
                            }
                        }
                    }
                    else
                    {
                        // The two empty cases, no rows and no tables, are logged under separate
                        // codes. Each log message carries the key and the raw data set, and each
                        // case returns null.
                        Logger3.Write(4, 775, StringTable.Get(183409), AppCmdArgumentBuilder.Build(StringTable.Get(183378), activationKey, StringTable.Get(183348), dataSet));
                    }
                }
                else
                {
                    Logger3.Write(4, 770, StringTable.Get(183409), AppCmdArgumentBuilder.Build(StringTable.Get(183378), activationKey, StringTable.Get(183348), dataSet));
                }
            }
            catch (Exception ex)
            {
                Logger3.Write(1, 765, StringTable.Get(183409), MessageFormatter2.Concat(StringTable.Get(183536), ExceptionFormatter.GetMessage(ex)));
            }
            return licenseInfo;
        }
        /// <summary>
        /// Fetches the activation log entry for activationKey on computerID and builds license
        /// details from the first row of the first table. Raw output comes back through response
        /// and dataSet. An empty key or an empty computer ID returns null and writes an error
        /// response.
        /// </summary>
        public ILicenseInfo GetActivationLogLicenseInfo(string webServiceUrl, string activationKey, string computerID, out string dataSet, out string response)
        {
            ILicenseInfo result = null;
            string key;
            bool useSsl;
            QlmService service;

            dataSet = string.Empty;
            response = string.Empty;
            result = null;
            HolderNode148.RemoveQueuedActivations(this);
            HolderNode149.ValidateWebServiceUrl(this, webServiceUrl);

            try
            {
                if (StringChecks.IsNullOrEmpty(activationKey))
                {
                    response = HolderNode182.WriteResponse(this, ErrorMessageProvider.GetMessage(), null, webServiceUrl);
                    return null;
                }

                // Unlike GetLicenseInfoEx, an empty computer ID is rejected here as well.
                if (StringChecks.IsNullOrEmpty(computerID))
                {
                    response = HolderNode182.WriteResponse(this, InvalidComputerIdMessage.Get(), null, webServiceUrl);
                    return null;
                }

                activationKey = StringReplacer.Replace(activationKey, StringTable.Get(183849), "");
                // Both transports send this encrypted key; there is no plain prefixed form as in
                // GetLicenseInfoEx.
                key = PayloadEncryptor.Encrypt(wsUtils, activationKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                useSsl = HolderNode150.ForceSsl(this, webServiceUrl);
                if (useSsl)
                {
                    response = ActivationLogRestClient.GetActivationLogLicenseInfo(this, HolderNode151.GetPrimaryWebServiceUrl(this, webServiceUrl), key, computerID, ref dataSet);
                }
                else
                {
                    service = HolderNode154.GetService(this, webServiceUrl, HolderNode153.GetApplicationSettingsHash(this), enableSoapExtension);

                    QlmAspService.GetActivationLogLicenseInfoRequest request = ActivationLogRequestBuilder.Create(QlmWebServiceUtils.soapExtension, key, computerID, dataSet);

                    QlmAspService.GetActivationLogLicenseInfoResponse response2 = ActivationLogResponseReader.Read(ActivationLogServiceCaller.Call(service, request));
                    dataSet = response2.dataSet;
                    response = response2.result;
                }
            }
            catch (WebException ex)
            {
                // Only a WebException is handled, by writing an error response. Any other
                // exception from either transport reaches the caller.
                response = HolderNode182.WriteResponse(this, HolderNode181.GetErrorMessage(), ex, webServiceUrl);
            }

            // Parsing also runs after a caught WebException, using whatever dataSet holds at that
            // point; the response string is never parsed in this method.
            System.Data.DataSet logLicenseInfo = HolderNode263.ToDataSet(dataSet);
            if (logLicenseInfo != null && HolderNode265.GetCount(HolderNode264.GetTables(logLicenseInfo)) > 0)
            {
                int count = HolderNode265.GetCount(HolderNode267.GetRows(HolderNode266.GetTable(HolderNode264.GetTables(logLicenseInfo), 0)));
                bool validData = count > 0;
                ILicenseInfo licenseInfo = null;
                // If the first table has no rows, result becomes null; if there are no tables, it
                // keeps the null it was given at the start.
                if (validData)
                {
                    DataRow row;

                    row = DataRowFirstGetter.GetRow(HolderNode267.GetRows(HolderNode266.GetTable(HolderNode264.GetTables(logLicenseInfo), 0)), 0);

                    licenseInfo = LicenseInfoFactory.Create();

                    // This method fills the result with ActivationLogRowPopulator, while
                    // ParseLicenseInfo uses LogLicenseInfoPopulator.
                    ActivationLogRowPopulator.Populate(licenseInfo, row);
                }
                result = licenseInfo;
            }
            return result;
        }
        /// <summary>
        /// Returns the maintenance renewal date for activationKey. DateTime.MinValue is returned
        /// when a WebException is caught, and also when the REST client leaves its ref argument
        /// unchanged.
        /// </summary>
        public DateTime GetMaintenancePlanRenewalDate(string webServiceUrl, string activationKey)
        {
            DateTime result = DateTime.MinValue;
            HolderNode148.RemoveQueuedActivations(this);
            HolderNode149.ValidateWebServiceUrl(this, webServiceUrl);
            string response = string.Empty;
            try
            {
                QlmService ws;
                QlmAspService.GetMaintenancePlanRenewalDateRequest request;
                QlmAspService.GetMaintenancePlanRenewalDateResponse maintenancePlanRenewalDate;

                // The key is encrypted as given, without the substring stripping that the license
                // info methods apply.
                activationKey = PayloadEncryptor.Encrypt(wsUtils, activationKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                bool useSsl = HolderNode150.ForceSsl(this, webServiceUrl);
                if (useSsl)
                {
                    // The REST client writes the date into result by reference and returns no
                    // reply text on this path.
                    MaintenanceRenewalDateRestClient.Get(this, HolderNode151.GetPrimaryWebServiceUrl(this, webServiceUrl), activationKey, ref result);
                }
                else
                {
                    ws = HolderNode154.GetService(this, webServiceUrl, HolderNode153.GetApplicationSettingsHash(this), enableSoapExtension);
                    request = MaintenanceRenewalDateRequestBuilder.Create(QlmWebServiceUtils.soapExtension, activationKey);

                    maintenancePlanRenewalDate = MaintenanceRenewalDateResponseReader.Read(MaintenanceRenewalDateServiceCaller.Call(ws, request));
                    result = maintenancePlanRenewalDate.maintenanceRenewalDate;
                    response = maintenancePlanRenewalDate.response;
                }
            }
            catch (WebException ex)
            {
                response = HolderNode182.WriteResponse(this, HolderNode181.GetErrorMessage(), ex, webServiceUrl);
            }
            return result;
        }
        /// <summary>
        /// Follows the same steps as GetMaintenancePlanRenewalDate, but encrypts and sends a
        /// computer key and calls the by-computer-key REST and SOAP operations. DateTime.MinValue
        /// comes back in the same cases.
        /// </summary>
        public DateTime GetMaintenancePlanRenewalDateByComputerKey(string webServiceUrl, string computerKey)
        {
            DateTime result = DateTime.MinValue;
            string response = string.Empty;

            HolderNode148.RemoveQueuedActivations(this);
            HolderNode149.ValidateWebServiceUrl(this, webServiceUrl);
            try
            {
                QlmService ws;
                QlmAspService.GetMaintenancePlanRenewalDateByComputerKeyRequest request;
                QlmAspService.GetMaintenancePlanRenewalDateByComputerKeyResponse maintenancePlanRenewalDate;

                computerKey = PayloadEncryptor.Encrypt(wsUtils, computerKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                bool useSsl = HolderNode150.ForceSsl(this, webServiceUrl);
                if (useSsl)
                {
                    ComputerKeyRenewalDateRestClient.Get(this, HolderNode151.GetPrimaryWebServiceUrl(this, webServiceUrl), computerKey, ref result);
                }
                else
                {
                    ws = HolderNode154.GetService(this, webServiceUrl, HolderNode153.GetApplicationSettingsHash(this),
                        enableSoapExtension);

                    request = ComputerKeyRenewalDateRequestBuilder.Create(QlmWebServiceUtils.soapExtension, computerKey);
                    maintenancePlanRenewalDate = ComputerKeyRenewalDateResponseReader.Read(ComputerKeyRenewalDateServiceCaller.Call(ws, request));
                    result = maintenancePlanRenewalDate.maintenanceRenewalDate;
                    response = maintenancePlanRenewalDate.response;
                }
            }
            catch (WebException ex)
            {
                response = HolderNode182.WriteResponse(this, HolderNode181.GetErrorMessage(), ex, webServiceUrl);
            }
            return result;
        }

        /// <summary>
        /// Sends a new renewal date for activationKey. It returns true only when
        /// PopulateLicenseInfo accepts the reply, or the error response written after a
        /// WebException, and any error text it reports comes back through errorMessage.
        /// </summary>
        public bool SetMaintenancePlanRenewalDate(string webServiceUrl, string activationKey, DateTime maintenancePlanRenewalDate, out string errorMessage)
        {
            string response = string.Empty;
            bool result = false;
            ILicenseInfo licenseInfo;

            errorMessage = string.Empty;

            HolderNode148.RemoveQueuedActivations(this);

            HolderNode149.ValidateWebServiceUrl(this, webServiceUrl);
            try
            {
                QlmService ws;

                // The encryption key here comes from HolderNode183 instead of
                // EncryptionKeyProvider.
                activationKey = PayloadEncryptor.Encrypt(wsUtils, activationKey, HolderNode183.GetKey(wsUtils), encryptionEncoding);

                bool useSsl = HolderNode150.ForceSsl(this, webServiceUrl);
                if (useSsl)
                {
                    response = SetRenewalDateRestClient.Set(this, HolderNode151.GetPrimaryWebServiceUrl(this, webServiceUrl), activationKey, maintenancePlanRenewalDate);
                }
                else
                {
                    ws = HolderNode154.GetService(this, webServiceUrl, HolderNode153.GetApplicationSettingsHash(this),
                        enableSoapExtension);

                    // This SOAP caller takes the extension, encrypted key and date directly
                    // instead of a prebuilt request object.
                    response = SetRenewalDateResponseReader.Read(SetRenewalDateServiceCaller.Call(ws, QlmWebServiceUtils.soapExtension, activationKey, maintenancePlanRenewalDate)).response;
                }
            }
            catch (WebException ex)
            {
                response = HolderNode182.WriteResponse(this, HolderNode181.GetErrorMessage(), ex, webServiceUrl);
            }

            // A fresh ILicenseInfo receives the parsed reply, and the return value depends only on
            // whether PopulateLicenseInfo succeeds.
            licenseInfo = LicenseInfoFactory.Create();
            if (HolderNode180.PopulateLicenseInfo(this, response, ref licenseInfo, ref errorMessage))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Delegates to SubscriptionRenewer, passing -1, false and an empty string for parameters
        /// this method does not expose. errorMessage starts empty and receives any error text from
        /// the renewer by reference.
        /// </summary>
        public bool RenewSubscription(string webServiceUrl, string activationKey, DateTime expiryDate, out string errorMessage)
        {
            errorMessage = string.Empty;
            return SubscriptionRenewer.Renew(this, webServiceUrl, activationKey, expiryDate, -1, false, string.Empty, ref errorMessage);
        }
    }
}
