/*
 * Queries a license web service about an activation key or computer key and turns the replies into
 * license objects, renewal dates or a success flag. Most public methods reset the service session,
 * point it at the given URL and encrypt a value with wsUtils. They then take one of two paths:
 * when ServiceAvailabilityChecker.Check returns true, a helper call against the resolved endpoint;
 * otherwise a SOAP client from ServiceClientFactory with typed request and response objects.
 * Replies arrive as a response string and, for license-info calls, a dataset string whose first
 * row of the first table fills a new ILicenseInfo. A WebException becomes a message in the
 * response instead of propagating.
 */
using System;
using System.Net;
using QlmLicenseLib.QlmAspService;

namespace QlmLicenseLib;

#region QlmLicense (Bratelor.QlmLicense)

public partial class QlmLicense : IQlmLicense, IDisposable
{
    /// <summary>
    /// Returns whatever LicenseInfoBuilder.Build makes of the reply, and also hands back the raw
    /// response and dataset through the out parameters. The one exception is an empty key, which
    /// returns null before any request is sent.
    /// </summary>
    public ILicenseInfo GetLicenseInfoEx(string webServiceUrl, string activationKey, string computerID, bool historyTable,
        ExtendedLicenseInformation exLicenseInfo, out string dataSet, out string response)
    {
        var encryptedKey = string.Empty;
        GetLicenseInfoRequest getLicenseInfoRequest;
        GetLicenseInfoResponse getLicenseInfoResponse;
        GetLicenseKeyInformationExRequest getLicenseKeyInformationExRequest;
        GetLicenseKeyInformationExResponse getLicenseInformationExResponse;
        GetLicenseInfoRequest getLicenseInfoRequest2;
        GetLicenseInfoResponse getLicenseInfoResponse2;
        // Both out parameters are assigned first so that every exit, including the early null
        // return, leaves them set, as C# requires.
        response = string.Empty;
        dataSet = string.Empty;
        ILicenseInfo result = null;
        // Reset and URL configuration run before the try block, so an exception thrown by either
        // one is not caught here.
        ServiceSessionReset.Reset(this);
        ServiceUrlConfigurator.Configure(this, webServiceUrl);
        try
        {
            var method = "GetLicenseInfoEx";
            var product = "QlmLicense";
            // With a null or empty key, no request is made. The response gets the MessageProvider
            // text through WebExceptionHandler with a null exception.
            var keyIsEmpty = StringChecks.IsNullOrEmpty(activationKey);
            if (keyIsEmpty)
            {
                response = WebExceptionHandler.Handle(this, MessageProvider.GetMessage(), null, webServiceUrl);
                return null;
            }

            // Dashes are stripped, so "ABCD-EFGH" becomes "ABCDEFGH". The stripped form is
            // reassigned to activationKey, so the encryption, the XML parameters and the final
            // Build call all receive it.
            activationKey = activationKey.Replace("-", "");
            // This XML fragment is used only by the generic GetLicenseInfo SOAP requests: the
            // history-table path and the AggregateException fallback.
            var parameters = $"<activationkey>{activationKey}</activationkey>";
            if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
            {
                if (historyTable)
                {
                    encryptedKey = ValueEncryptor.Encrypt(wsUtils, method, EncryptionKeyProvider.GetKey(wsUtils),
                        encryptionEncoding);
                }
                else
                {
                    encryptedKey = ValueEncryptor.Encrypt(wsUtils, activationKey, EncryptionKeyProvider.GetKey(wsUtils),
                        encryptionEncoding);
                    // The helper fills dataSet through ref and returns the response string.
                    response = ActivationResponseBuilder.GetResponse(this,
                        ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedKey, computerID, exLicenseInfo,
                        ref dataSet);
                }
            }
            else
            {
                // The client is built from the binding and the enableSoapExtension field. Every
                // SOAP request in this branch goes through this one instance.
                var service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this),
                    enableSoapExtension);
                if (historyTable)
                {
                    encryptedKey = ValueEncryptor.Encrypt(wsUtils, method, EncryptionKeyProvider.GetKey(wsUtils),
                        encryptionEncoding);
                    // The history path sends a generic request that names the method and product
                    // and carries the key as XML, with historyTable set to true.
                    getLicenseInfoRequest = SoapRequestFactory.Create(QlmWebServiceUtils.soapExtension, method, product,
                        parameters, historyTable, dataSet);
                    getLicenseInfoResponse = ResponseMapper.Map(RequestMapper.Send(service, getLicenseInfoRequest));
                    response = getLicenseInfoResponse.result;
                    dataSet = getLicenseInfoResponse.dataSet;
                }
                else
                {
                    try
                    {
                        encryptedKey = ValueEncryptor.Encrypt(wsUtils, activationKey,
                            EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                        // The ExtendedLicenseInformation flags are sent as their integer value,
                        // and the encrypted key is sent in place of the plain one.
                        getLicenseKeyInformationExRequest = KeyInfoRequestFactory.Create(
                            QlmWebServiceUtils.soapExtension, encryptedKey, computerID, (int)exLicenseInfo,
                            dataSet);
                        getLicenseInformationExResponse = KeyInfoResponseMapper.Map(KeyInfoRequestMapper.Send(service,
                            getLicenseKeyInformationExRequest));
                        response = getLicenseInformationExResponse.result;
                        dataSet = getLicenseInformationExResponse.dataSet;
                    }
                    catch (AggregateException ex5)
                    {
                        // Only an AggregateException whose HResult equals this exact value
                        // triggers the fallback. Any other AggregateException is swallowed, so
                        // response and dataSet stay empty.
                        var hresult2 = ExceptionHelper.GetHResult(ex5);
                        if (hresult2 == -2146233088)
                        {
                            // After reporting, the fallback sends the same generic GetLicenseInfo
                            // request as the history path. Here historyTable is false because this
                            // branch runs only in that case.
                            ErrorReporter.Report(2, 745, "QlmLicense", "GetLicenseInfoEx v23");
                            getLicenseInfoRequest2 = SoapRequestFactory.Create(QlmWebServiceUtils.soapExtension, method,
                                product, parameters, historyTable, dataSet);
                            getLicenseInfoResponse2 = ResponseMapper.Map(RequestMapper.Send(service, getLicenseInfoRequest2));
                            response = getLicenseInfoResponse2.result;
                            dataSet = getLicenseInfoResponse2.dataSet;
                        }
                    }
                    catch (Exception ex4)
                    {
                        // Other failures of the key-info call are reported and swallowed here, so
                        // the outer catches never see them and Build still runs with an empty
                        // response.
                        ErrorReporter.Report(1, 760, "QlmLicense", "Exception: " + ExceptionDescriber.Describe(ex4));
                    }
                }
            }
        }
        catch (WebException ex3)
        {
            // A WebException raised anywhere else in the try block replaces the response with the
            // handler's message. Execution then falls through to Build instead of returning null.
            response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetMessage(), ex3, webServiceUrl);
            ErrorReporter.Report(1, 750, "QlmLicense", "Exception: " + ExceptionDescriber.Describe(ex3));
        }
        catch (Exception ex2)
        {
            // Any other exception is reported, and its formatted description becomes the response
            // text passed to Build.
            ErrorReporter.Report(1, 755, "QlmLicense", "Exception: " + ExceptionDescriber.Describe(ex2));
            response = ExceptionMessageFormatter.Format(ErrorContextProvider.GetMessage(), ex2, webServiceUrl);
        }

        // This runs after every path except the empty-key return, so Build may receive an error
        // message and an empty dataset.
        result = LicenseInfoBuilder.Build(this, activationKey, response, dataSet, exLicenseInfo);
        return result;
    }

    /// <summary>
    /// Returns null when dataSet is empty, when the parsed dataset has no tables or its first table
    /// has no rows, or when parsing throws before the object is created. If an exception comes
    /// after creation, the partly filled object is returned.
    /// </summary>
    private ILicenseInfo ParseLicenseInfo(string activationKey, string response, string dataSet,
        ExtendedLicenseInformation extendedInformation)
    {
        ILicenseInfo result = null;
        if (StringChecks.IsNullOrEmpty(dataSet))
            return null;

        try
        {
            // The string is read as a dataset serialized in XSD form. The table check below guards
            // against a null result or a result with no tables.
            var dataSet2 = DataSetConverter.FromXsdString(dataSet);
            if (dataSet2 != null && RowCounter.Count(DataSetTableAccessor.GetTables(dataSet2)) > 0)
            {
                // Only table 0 is inspected. Its row count decides between filling an object and
                // reporting with code 775.
                var num = RowCounter.Count(ComparableKeyFactory.GetRows(
                    CellSelector.Select(DataSetTableAccessor.GetTables(dataSet2), 0)));
                var flag = num > 0;
                if (flag)
                {
                    // Only the first row is used, and any further rows are ignored.
                    var dataRow = ColumnValueReader.GetRow(ComparableKeyFactory.GetRows(
                        CellSelector.Select(DataSetTableAccessor.GetTables(dataSet2), 0)), 0);
                    result = LicenseInfoFactory.Create();
                    LicenseInfoUpdater.Update(result, dataRow);
                    // When Holder107.Test returns true for 1 and the flag value, the response
                    // string is also parsed into a second object. That object is converted and
                    // written into the result.
                    if (Holder107.Test(1, (int)extendedInformation))
                    {
                        ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                        string errorMessage = string.Empty;
                        // If parsing fails, the result keeps only the dataset values and the
                        // parser's error message is dropped.
                        if (LicenseInfoParser.Parse(this, response, ref licenseInfo, ref errorMessage))
                            LicenseHostWriter.Write(result, LicenseInfoConverter.Convert(licenseInfo));
                    }
                }
                else
                {
                    ErrorReporter.Report(4, 775, "QlmLicense",
                        "extractLicenseInfoFromResult failed dataSetRowCount<=0, activationKey=" +
                        activationKey + ", computerKey=" + dataSet);
                }
            }
            else
            {
                // Code 770 marks a missing or tableless dataset, which sets it apart from the
                // empty-table case at 775 even though the text is the same.
                ErrorReporter.Report(4, 770, "QlmLicense",
                    "extractLicenseInfoFromResult failed dataSetRowCount<=0, activationKey=" +
                    activationKey + ", computerKey=" + dataSet);
            }
        }
        catch (Exception ex)
        {
            ErrorReporter.Report(1, 765, "QlmLicense",
                "extractLicenseInfoFromResult" + " Exception: " + ExceptionDescriber.Describe(ex));
        }

        return result;
    }

    /// <summary>
    /// Unlike GetLicenseInfoEx, this requires both the key and the computer ID, and it catches only
    /// WebException, so other exceptions reach the caller. It returns null unless the dataset
    /// yields a row.
    /// </summary>
    public ILicenseInfo GetActivationLogLicenseInfo(string webServiceUrl, string activationKey, string computerID,
        out string dataSet, out string response)
    {
        response = string.Empty;
        dataSet = string.Empty;
        ILicenseInfo licenseInfo = null;
        ServiceSessionReset.Reset(this);
        ServiceUrlConfigurator.Configure(this, webServiceUrl);
        try
        {
            var flag = StringChecks.IsNullOrEmpty(activationKey);
            if (flag)
            {
                // An empty key takes its message from ComputerKeyMessageProvider and returns null
                // with no request sent.
                response = WebExceptionHandler.Handle(this, ComputerKeyMessageProvider.GetMessage(), null,
                    webServiceUrl);
                return null;
            }

            var flag2 = StringChecks.IsNullOrEmpty(computerID);
            if (flag2)
            {
                response = WebExceptionHandler.Handle(this, ComputerIdMessageProvider.GetMessage(), null,
                    webServiceUrl);
                return null;
            }

            activationKey = activationKey.Replace("-", "");
            QlmWebService.QlmService service;
            GetActivationLogLicenseInfoRequest getActivationLogLicenseInfoRequest;
            GetActivationLogLicenseInfoResponse getActivationLogLicenseInfoResponse;
            // The dash-stripped key is encrypted once, and both transport paths below send that
            // value.
            var text = ValueEncryptor.Encrypt(wsUtils, activationKey, EncryptionKeyProvider.GetKey(wsUtils),
                encryptionEncoding);
            if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
            {
                // The helper fills dataSet by ref and returns the response text.
                response = ActivationLogRequestFactory2.GetResponse(this,
                    ServiceEndpointResolver.Resolve(this, webServiceUrl), text, computerID, ref dataSet);
            }
            else
            {
                service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this),
                    enableSoapExtension);
                getActivationLogLicenseInfoRequest =
                    ActivationLogRequestBuilder.Create(QlmWebServiceUtils.soapExtension, text, computerID, dataSet);
                getActivationLogLicenseInfoResponse = ActivationLogResponseMapper.Map(
                    ActivationLogMapper.Send(service, getActivationLogLicenseInfoRequest));
                response = getActivationLogLicenseInfoResponse.result;
                dataSet = getActivationLogLicenseInfoResponse.dataSet;
            }
        }
        catch (WebException ex)
        {
            response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetMessage(), ex, webServiceUrl);
        }

        // Dataset parsing sits outside the try block. It runs even after a WebException, when
        // dataSet may still be empty, and any exception it throws propagates.
        var dataSet2 = DataSetConverter.FromXsdString(dataSet);
        var flag4 = dataSet2 != null && RowCounter.Count(DataSetTableAccessor.GetTables(dataSet2)) > 0;
        if (flag4)
        {
            var num = RowCounter.Count(ComparableKeyFactory.GetRows(
                CellSelector.Select(DataSetTableAccessor.GetTables(dataSet2), 0)));
            var flag3 = num > 0;
            if (flag3)
            {
                var dataRow = ColumnValueReader.GetRow(ComparableKeyFactory.GetRows(
                    CellSelector.Select(DataSetTableAccessor.GetTables(dataSet2), 0)), 0);
                licenseInfo = LicenseInfoFactory.Create();
                // This copies the row through LicenseDataSaver rather than LicenseInfoUpdater, and
                // the response string is not parsed for extended data.
                LicenseDataSaver.Save(licenseInfo, dataRow);
            }
        }

        return licenseInfo;
    }

    /// <summary>
    /// Returns DateTime.MinValue when no date is obtained, for example after a WebException,
    /// because the catch leaves result untouched. Exceptions other than WebException propagate.
    /// </summary>
    public DateTime GetMaintenancePlanRenewalDate(string webServiceUrl, string activationKey)
    {
        var result = DateTime.MinValue;
        ServiceSessionReset.Reset(this);
        ServiceUrlConfigurator.Configure(this, webServiceUrl);
        var response = string.Empty;
        try
        {
            // Unlike the license-info methods, the key is encrypted as given, with no dash
            // stripping and no empty check.
            var encryptedKey = ValueEncryptor.Encrypt(wsUtils, activationKey, EncryptionKeyProvider.GetKey(wsUtils),
                encryptionEncoding);
            if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
            {
                // The helper writes the date straight into result by ref.
                RenewalDateGetter.Get(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedKey,
                    ref result);
            }
            else
            {
                var service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this),
                    enableSoapExtension);
                var getMaintenancePlanRenewalDateRequest =
                    MaintenancePlanRequestFactory.Create(QlmWebServiceUtils.soapExtension, encryptedKey);
                var getMaintenancePlanRenewalDateResponse =
                    MaintenancePlanResponseMapper.Map(MaintenancePlanMapper.Send(service,
                        getMaintenancePlanRenewalDateRequest));
                response = getMaintenancePlanRenewalDateResponse.response;
                // The date is taken from the typed response, and the response text is kept only
                // locally.
                result = getMaintenancePlanRenewalDateResponse.maintenanceRenewalDate;
            }
        }
        catch (WebException ex)
        {
            response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetMessage(), ex, webServiceUrl);
        }

        return result;
    }

    /// <summary>
    /// Works like GetMaintenancePlanRenewalDate, but it encrypts and sends a computer key instead
    /// of an activation key and uses its own request, response and helper types.
    /// </summary>
    public DateTime GetMaintenancePlanRenewalDateByComputerKey(string webServiceUrl, string computerKey)
    {
        var result = DateTime.MinValue;
        ServiceSessionReset.Reset(this);
        ServiceUrlConfigurator.Configure(this, webServiceUrl);
        var response = string.Empty;
        try
        {
            var encryptedKey = ValueEncryptor.Encrypt(wsUtils, computerKey, EncryptionKeyProvider.GetKey(wsUtils),
                encryptionEncoding);
            if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
            {
                // The date is returned by ref into result, which stays DateTime.MinValue if
                // nothing is written.
                ComputerKeyRenewalDateSetter.Get(this, ServiceEndpointResolver.Resolve(this, webServiceUrl),
                    encryptedKey, ref result);
            }
            else
            {
                var service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this),
                    enableSoapExtension);
                var getMaintenancePlanRenewalDateByComputerKeyRequest =
                    ComputerKeyRequestFactory.Create(QlmWebServiceUtils.soapExtension, encryptedKey);
                var getMaintenancePlanRenewalDateByComputerKeyResponse =
                    ComputerKeyResponseMapper.Map(ComputerKeyMapper.Send(service,
                        getMaintenancePlanRenewalDateByComputerKeyRequest));
                response = getMaintenancePlanRenewalDateByComputerKeyResponse.response;
                result = getMaintenancePlanRenewalDateByComputerKeyResponse.maintenanceRenewalDate;
            }
        }
        catch (WebException ex)
        {
            response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetMessage(), ex, webServiceUrl);
        }

        return result;
    }

    /// <summary>
    /// Success depends only on whether LicenseInfoParser accepts the response text. On failure,
    /// errorMessage holds the parser's message.
    /// </summary>
    public bool SetMaintenancePlanRenewalDate(string webServiceUrl, string activationKey,
        DateTime maintenancePlanRenewalDate, out string errorMessage)
    {
        errorMessage = string.Empty;
        ServiceSessionReset.Reset(this);
        ServiceUrlConfigurator.Configure(this, webServiceUrl);
        var response = string.Empty;
        try
        {
            // The encryption key comes from EncryptionKeyProvider2, unlike the getters above,
            // which use EncryptionKeyProvider.
            var encryptedKey = ValueEncryptor.Encrypt(wsUtils, activationKey, EncryptionKeyProvider2.GetKey(wsUtils),
                encryptionEncoding);
            if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
            {
                response = RenewalDateSetter.Set(this, ServiceEndpointResolver.Resolve(this, webServiceUrl),
                    encryptedKey, maintenancePlanRenewalDate);
            }
            else
            {
                var service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this),
                    enableSoapExtension);
                // This factory call builds the request and sends it through the client in one
                // step, and the mapper then unwraps the reply.
                var setMaintenancePlanRenewalDateRequest = RenewalDateRequestFactory.Send(service,
                    QlmWebServiceUtils.soapExtension, encryptedKey, maintenancePlanRenewalDate);
                var setMaintenancePlanRenewalDateResponse = RenewalDateResponseMapper.Map(setMaintenancePlanRenewalDateRequest);
                response = setMaintenancePlanRenewalDateResponse.response;
            }
        }
        catch (WebException ex)
        {
            // After a WebException, the handler's message becomes the response. It is still handed
            // to the parser below, which decides the result.
            response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetMessage(), ex, webServiceUrl);
        }

        // The parsed object is only a target for the parser and is discarded afterwards. Only the
        // parse outcome and errorMessage reach the caller.
        ILicenseInfo extendedLicenseInformation = LicenseInfoFactory.Create();
        bool result;
        if (LicenseInfoParser.Parse(this, response, ref extendedLicenseInformation, ref errorMessage))
            result = true;
        else
            result = false;
        return result;
    }

    public bool RenewSubscription(string webServiceUrl, string activationKey, DateTime expiryDate, out string errorMessage)
    {
        // The whole operation is delegated to SubscriptionRenewer, with fixed values -1, false and
        // an empty string for its extra parameters.
        return SubscriptionRenewer.Renew(this, webServiceUrl, activationKey, expiryDate, -1, false, "", out errorMessage);
    }
}

#endregion
