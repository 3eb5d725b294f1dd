/*
 * Wraps the license server's administrative operations as methods that report success through a
 * flag, a count, a list or an error string instead of throwing. Most methods follow one sequence:
 * ServiceInitializer and ServiceUrlConfigurator run first, an optional payload is encrypted with
 * the admin key, ConnectionChecker chooses between a direct HTTP call and a service client, and
 * LicenseResponseParser turns the raw reply into the result. Inner catches route WebException
 * through WebExceptionHandler, and outer catches route every other exception through
 * ExceptionFormatter. Both kinds are logged to EventLogger with a paired numeric code. wsUtils,
 * encryptionEncoding and enableSoapExtension are read from the instance by every encrypting or
 * client-building call, so each call on one instance works with that shared configuration.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;

using QlmLicenseLib;
using QlmLicenseLib.QlmWebService;
using QlmAspService;

/// <summary>
/// wsUtils, encryptionEncoding and enableSoapExtension are used throughout but not declared in this
/// class, so they come from QlmLicense and are shared by every method of the instance.
/// </summary>
internal class AdminLicenseClient : QlmLicense
{
    private const String QLM_ADMIN_LICENSE = "QlmAdminLicense";

    /// <summary>
    /// Keeps whatever state QlmLicense's parameterless constructor sets up; nothing is copied from
    /// another license.
    /// </summary>
    public AdminLicenseClient()
        : base()
    {

    }

    /// <summary>
    /// Builds an admin client that carries the same license state as an existing QlmLicense. The
    /// parameterless QlmLicense constructor still runs first, even without an explicit base call,
    /// and then each writer copies one group of values read from the source license onto this
    /// instance.
    /// </summary>
    public AdminLicenseClient(QlmLicense license)
    {
        LicenseDataWriter.Write(this, SelfHolder3522.GetValue(license));
        LicenseSourceWriter.Write(this, LicenseSourceReader.Read(license));
        ComputerIdWriter.Write(this, ComputerIdResolver2.Resolve(license));
        // Six values read from the source license are handed over in one writer call, so a field
        // added to this group means changing this argument list and LicenseDetailsWriter together.
        LicenseDetailsWriter.Write(this, LicenseKeyReader.Read(license), LicenseValueReader.Read(license), LicenseOwnerReader.Read(license), LicenseDateReader.Read(license), LicenseDetailReader.Read(license), SelfHolder531.GetValue(license));
    }

    /// <summary>
    /// Delegates the whole exchange to LicenseCommandInvoker with a command string resolved from
    /// StringTable. This method and TryValidateLicense differ only in that string, so both share
    /// whatever transport and parsing the invoker applies, and computerAlias and licenseResponse
    /// come straight from it.
    /// </summary>
    public bool TryRegisterLicense(String appGUID, out String computerAlias, out String licenseResponse)
    {
        return LicenseCommandInvoker.Invoke(this, appGUID, StringTable.Resolve(59224), out computerAlias, out licenseResponse);
    }

    /// <summary>
    /// Fetches a schema data set for one of several report tables and returns the parser's success
    /// flag. dataSet receives the server's serialized data and licenseResponse the parsed message
    /// or error text. On the HTTP path tableName is sent as given; on the service client path it
    /// only selects which typed schema request is built.
    /// </summary>
    public bool RunReportQuery(String appGUID, String tableName, out String dataSet, out String licenseResponse)
    {
        QlmService qlmService;
        ILicenseInfo webResponse;
        // Both outputs start as empty strings, so a caller never sees null in them even when an
        // exception cuts the call short.
        dataSet = string.Empty;
        licenseResponse = string.Empty;
        bool retVal = false;
        string tempResponse = string.Empty;

        // The outer try also covers ServiceInitializer and ServiceUrlConfigurator. A WebException
        // raised by either of those lands in the outer catch and is formatted generically, not by
        // WebExceptionHandler.
        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                // A true result sends the request over the HTTP call to the URL from
                // EndpointResolver. A false result builds a service client with the proxy
                // credentials and the enableSoapExtension flag. Both paths leave the raw reply in
                // tempResponse for the same parsing step.
                if (ConnectionChecker.CheckConnection(this, appGUID))
                {
                    // dataSet is passed by ref, so the HTTP call writes the returned data directly
                    // into the caller's out parameter.
                    tempResponse = ReportQueryHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, appGUID), tableName, ref dataSet);
                }
                else
                {
                    // The client is built only on this branch, so no service client exists when
                    // the HTTP path is taken.
                    qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);

                    // Names are compared with string ==, which is ordinal and case-sensitive; a
                    // null tableName matches nothing and raises no exception. Two different table
                    // names both lead to the license info schema request.
                    if (tableName == StringTable.Resolve(64602) || tableName == StringTable.Resolve(64617))
                    {
                        // The request is built from the current dataSet value, which is still the
                        // empty string assigned at the top of the method.
                        GetLicenseInfoSchemaRequest licenseInfoRequest = LicenseInfoSchemaRequestFactory.Create(QlmWebServiceUtils.soapExtension, dataSet);
                        GetLicenseInfoSchemaResponse licenseInfoResponse = LicenseInfoSchemaResult.Get(LicenseInfoSchemaCall.Send(qlmService, licenseInfoRequest));
                        tempResponse = licenseInfoResponse.result;
                        dataSet = licenseInfoResponse.dataSet;
                    }
                    else if (tableName == StringTable.Resolve(64691))
                    {
                        // The remaining branches repeat one shape: a factory builds the typed
                        // request, the Call class sends it, the Result class unwraps the reply,
                        // and its dataSet and result fields are copied out.
                        GetCustomersSchemaRequest getCustomersSchemaRequest = CustomersSchemaRequestFactory.Create(QlmWebServiceUtils.soapExtension, dataSet);
                        GetCustomersSchemaResponse getCustomersSchemaResponse = CustomersSchemaResult.Get(CustomersSchemaCall.Send(qlmService, getCustomersSchemaRequest));
                        dataSet = getCustomersSchemaResponse.dataSet;
                        tempResponse = getCustomersSchemaResponse.result;
                    }
                    else if (tableName == StringTable.Resolve(64675))
                    {
                        GetActivationAttemptsSchemaRequest getActivationAttemptsSchemaRequest = ActivationAttemptsSchemaRequestFactory.Create(QlmWebServiceUtils.soapExtension, dataSet);
                        GetActivationAttemptsSchemaResponse getActivationAttemptsSchemaResponse = ActivationAttemptsSchemaResult.Get(ActivationAttemptsSchemaCall.Send(qlmService, getActivationAttemptsSchemaRequest));
                        tempResponse = getActivationAttemptsSchemaResponse.result;
                        dataSet = getActivationAttemptsSchemaResponse.dataSet;
                    }
                    else if (tableName == StringTable.Resolve(65320))
                    {
                        GetAnalyticsInstallsSchemaRequest getAnalyticsInstallsSchemaRequest = AnalyticsInstallsSchemaRequestFactory.Create(QlmWebServiceUtils.soapExtension, dataSet);
                        GetAnalyticsInstallsSchemaResponse getAnalyticsInstallsSchemaResponse = AnalyticsInstallsSchemaResult.Get(AnalyticsInstallsSchemaCall.Send(qlmService, getAnalyticsInstallsSchemaRequest));
                        dataSet = getAnalyticsInstallsSchemaResponse.dataSet;
                        tempResponse = getAnalyticsInstallsSchemaResponse.result;
                    }
                    else if (tableName == StringTable.Resolve(62931))
                    {
                        GetAuditTrailSchemaRequest getAuditTrailSchemaRequest = AuditTrailSchemaRequestFactory.Create(QlmWebServiceUtils.soapExtension, dataSet);
                        GetAuditTrailSchemaResponse getAuditTrailSchemaResponse = AuditTrailSchemaResult.Get(AuditTrailSchemaCall.Send(qlmService, getAuditTrailSchemaRequest));
                        dataSet = getAuditTrailSchemaResponse.dataSet;
                        tempResponse = getAuditTrailSchemaResponse.result;
                    }
                    else if (tableName == StringTable.Resolve(3360))
                    {
                        GetLicenseHistoryInfoSchemaRequest getLicenseHistoryInfoSchemaRequest = LicenseHistoryInfoSchemaRequestFactory.Create(QlmWebServiceUtils.soapExtension, dataSet);
                        GetLicenseHistoryInfoSchemaResponse getLicenseHistoryInfoSchemaResponse = LicenseHistoryInfoSchemaResult.Get(LicenseHistoryInfoSchemaCall.Send(qlmService, getLicenseHistoryInfoSchemaRequest));
                        dataSet = getLicenseHistoryInfoSchemaResponse.dataSet;
                        tempResponse = getLicenseHistoryInfoSchemaResponse.result;
                    }
                    else if (tableName == StringTable.Resolve(4030))
                    {
                        // The order in which dataSet and result are copied does not matter,
                        // because both come from the same response object that has already been
                        // received.
                        GetIllegalComputersSchemaRequest getIllegalComputersSchemaRequest = IllegalComputersSchemaRequestFactory.Create(QlmWebServiceUtils.soapExtension, dataSet);
                        GetIllegalComputersSchemaResponse getIllegalComputersSchemaResponse = IllegalComputersSchemaResult.Get(IllegalComputersSchemaCall.Send(qlmService, getIllegalComputersSchemaRequest));
                        dataSet = getIllegalComputersSchemaResponse.dataSet;
                        tempResponse = getIllegalComputersSchemaResponse.result;
                    }
                    else if (tableName == StringTable.Resolve(4002))
                    {
                        GetActivationLogSchemaRequest getActivationLogSchemaRequest = ActivationLogSchemaRequestFactory.Create(QlmWebServiceUtils.soapExtension, dataSet);
                        GetActivationLogSchemaResponse getActivationLogSchemaResponse = ActivationLogSchemaResult.Get(ActivationLogSchemaCall.Send(qlmService, getActivationLogSchemaRequest));
                        dataSet = getActivationLogSchemaResponse.dataSet;
                        tempResponse = getActivationLogSchemaResponse.result;
                    }
                }

                // When tableName matched none of the names on the service client path, no request
                // is sent. tempResponse is then still empty here, so the parser decides the return
                // value from an empty reply while dataSet stays empty.
                webResponse = LicenseInfoFactory.Create();
                // The parser fills webResponse, which is not used afterwards, writes its message
                // into licenseResponse, and its bool becomes the method's result.
                retVal = LicenseResponseParser.Parse(this, tempResponse, ref webResponse, ref licenseResponse);
            }
            catch (WebException ex)
            {
                // WebExceptionHandler builds the text returned to the caller from the current
                // error context, the exception and the app GUID. retVal keeps its initial false.
                licenseResponse = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID);
                // Log codes 5 here and 10 in the outer catch tell this operation's web failures
                // apart from its other failures.
                EventLogger.Write(1, 5, StringTable.Resolve(3969), licenseResponse);
            }
        }
        catch (Exception ex)
        {
            // Any non-web exception, whether from initialization, building the request or parsing
            // the reply, becomes the response text through ExceptionFormatter.
            licenseResponse = ExceptionFormatter.Format(ex);
            EventLogger.Write(1, 10, StringTable.Resolve(3969), licenseResponse);
        }

        return retVal;
    }

    public bool TryValidateLicense(String appGUID, out String computerAlias, out String licenseResponse)
    {
        // The command string is the only thing separating validation from registration in this
        // class; changing the resolved ID changes which server command is invoked.
        return LicenseCommandInvoker.Invoke(this, appGUID, StringTable.Resolve(2934), out computerAlias, out licenseResponse);
    }

    /// <summary>
    /// Downloads the customers schema data set. Unlike RunReportQuery, this method never calls
    /// ConnectionChecker and always builds the service client, so this request has no HTTP
    /// alternative.
    /// </summary>
    public bool LoadCustomers(String appGUID, out String dataSet, out String licenseResponse)
    {
        QlmService qlmService;
        GetCustomersSchemaRequest getCustomersSchemaRequest;
        GetCustomersSchemaResponse getCustomersSchemaResponse;
        ILicenseInfo webResponse;
        dataSet = string.Empty;
        licenseResponse = string.Empty;
        bool retVal = false;

        try
        {
            // tempResponse is declared inside the outer try here, and nothing after the try blocks
            // reads it.
            string tempResponse = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                // dataSet is still empty at this point, so the request carries an empty starting
                // value, which the response then overwrites.
                getCustomersSchemaRequest = CustomersSchemaRequestFactory.Create(QlmWebServiceUtils.soapExtension, dataSet);
                getCustomersSchemaResponse = CustomersSchemaResult.Get(CustomersSchemaCall.Send(qlmService, getCustomersSchemaRequest));
                dataSet = getCustomersSchemaResponse.dataSet;
                tempResponse = getCustomersSchemaResponse.result;
                webResponse = LicenseInfoFactory.Create();
                retVal = LicenseResponseParser.Parse(this, tempResponse, ref webResponse, ref licenseResponse);
            }
            catch (WebException ex)
            {
                licenseResponse = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID);
                // Log codes 15 and 20 pair the web and general failures of this method.
                EventLogger.Write(1, 15, StringTable.Resolve(2990), licenseResponse);
            }
        }
        catch (Exception ex)
        {
            // Even a failure in building the client or the request lands here, with dataSet left
            // empty and false returned.
            licenseResponse = ExceptionFormatter.Format(ex);
            EventLogger.Write(1, 20, StringTable.Resolve(2990), licenseResponse);
        }

        return retVal;
    }

    /// <summary>
    /// Asks the server for the data set of a named table. tableName is encrypted with the admin key
    /// before the transport is chosen, so the server receives only the encrypted form on both
    /// paths.
    /// </summary>
    public bool FetchDataSet(String appGUID, String tableName, out String dataSet, out String licenseResponse)
    {
        QlmService qlmService;
        GetDataSetSchemaRequest getDataSetSchemaRequest;
        GetDataSetSchemaResponse getDataSetSchemaResponse;
        ILicenseInfo webResponse;
        string webMessage;
        bool retVal = false;
        licenseResponse = string.Empty;
        dataSet = string.Empty;
        string tempResponse = string.Empty;

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                // Encryption sits inside the inner try. A WebException thrown by it would go to
                // WebExceptionHandler, and any other exception goes to the outer catch.
                webMessage = InstanceHolder381.Encrypt(wsUtils, tableName, AdminKeyReader.GetKey(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, appGUID))
                {
                    // The HTTP call returns the status reply and writes the data set through the
                    // ref argument.
                    tempResponse = DataSetHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, appGUID), webMessage, ref dataSet);
                }
                else
                {
                    qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    // The request takes the encrypted table name together with the current
                    // dataSet, which is still empty.
                    getDataSetSchemaRequest = DataSetSchemaRequestFactory.Create(QlmWebServiceUtils.soapExtension, webMessage, dataSet);
                    getDataSetSchemaResponse = DataSetSchemaResult.Get(DataSetSchemaCall.Send(qlmService, getDataSetSchemaRequest));
                    dataSet = getDataSetSchemaResponse.dataSet;
                    tempResponse = getDataSetSchemaResponse.result;
                }

                webResponse = LicenseInfoFactory.Create();
                retVal = LicenseResponseParser.Parse(this, tempResponse, ref webResponse, ref licenseResponse);
            }
            catch (WebException ex)
            {
                licenseResponse = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID);
                // Codes 182 and 183 distinguish this method's two failure kinds in the log.
                EventLogger.Write(1, 182, StringTable.Resolve(1470), licenseResponse);
            }
        }
        catch (Exception ex)
        {
            licenseResponse = ExceptionFormatter.Format(ex);
            EventLogger.Write(1, 183, StringTable.Resolve(1470), licenseResponse);
        }

        return retVal;
    }

    /// <summary>
    /// Returns the licenses tied to a user name. userLicenses stays null unless the server's reply
    /// parses as success; only then is the returned data set converted into license objects.
    /// </summary>
    public bool ListLicenses(String appGUID, String userName, out List<ILicenseInfo> userLicenses, out String licenseResponse)
    {
        bool retVal = false;
        string tempResponse = string.Empty;
        string filter;
        string dataSet;
        ILicenseInfo webResponse;

        licenseResponse = string.Empty;
        userLicenses = null;

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                // dataSet is set here so it is definitely assigned before being passed by ref
                // below.
                dataSet = string.Empty;
                // The filter is the user name placed between two fixed StringTable fragments. For
                // userName abc the filter is the first fragment, then abc, then the second
                // fragment, with no characters added, removed or escaped.
                filter = string.Concat(StringTable.Resolve(1253), userName, StringTable.Resolve(1239));
                // The transport choice and the filling of dataSet and tempResponse are left to
                // FilteredDataSetQuery. This method passes a fixed query name, the filter, the
                // value 1 and two empty strings.
                FilteredDataSetQuery.Execute(this, appGUID, StringTable.Resolve(1164), filter, 1, string.Empty, string.Empty, ref dataSet, ref tempResponse);
                webResponse = LicenseInfoFactory.Create();
                retVal = LicenseResponseParser.Parse(this, tempResponse, ref webResponse, ref licenseResponse);

                // Skipping conversion on failure keeps userLicenses null, so callers must check it
                // for null as well as checking the return value.
                if (retVal)
                {
                    // LicenseListParser receives licenseResponse by ref and can replace the
                    // parser's message while building the list.
                    userLicenses = LicenseListParser.Parse(dataSet, ref licenseResponse);
                }
            }
            catch (WebException ex)
            {
                // A web failure leaves userLicenses null because it was assigned null before the
                // try.
                licenseResponse = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID);
                EventLogger.Write(1, 175, StringTable.Resolve(1236), licenseResponse);
            }
        }
        catch (Exception ex)
        {
            licenseResponse = ExceptionFormatter.Format(ex);
            EventLogger.Write(1, 180, StringTable.Resolve(1236), licenseResponse);
        }

        return retVal;
    }

    /// <summary>
    /// Sends a block of bytes to the server. The encrypted message is a fixed StringTable string,
    /// not the data; the byte array is passed next to it without encryption on both paths.
    /// </summary>
    public bool UploadLicenseData(String appGUID, byte[] data, out String licenseResponse)
    {
        QlmService qlmService;
        ILicenseInfo webResponse;
        string webMessage;
        bool retVal = false;
        licenseResponse = string.Empty;
        string tempResponse = string.Empty;

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                webMessage = InstanceHolder381.Encrypt(wsUtils, StringTable.Resolve(1934), AdminKeyReader.GetKey(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, appGUID))
                {
                    // The HTTP call receives the encrypted message and the byte array separately,
                    // in the same order as the service client call below.
                    tempResponse = UploadLicenseDataHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, appGUID), webMessage, data);
                }
                else
                {
                    qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    // The send, the unwrapping of the result and the read of its result field are
                    // chained. An exception from any of them reaches the catches below with
                    // tempResponse still empty.
                    tempResponse = UploadLicenseDataResult.Get(UploadLicenseDataCall.Send(qlmService, QlmWebServiceUtils.soapExtension, webMessage, data)).result;
                }

                webResponse = LicenseInfoFactory.Create();
                retVal = LicenseResponseParser.Parse(this, tempResponse, ref webResponse, ref licenseResponse);
            }
            catch (WebException ex)
            {
                licenseResponse = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID);
                // Codes 25 and 30 are also used by GetProductDetails; only the StringTable context
                // string tells the two apart in the log.
                EventLogger.Write(1, 25, StringTable.Resolve(2014), licenseResponse);
            }
        }
        catch (Exception ex)
        {
            licenseResponse = ExceptionFormatter.Format(ex);
            EventLogger.Write(1, 30, StringTable.Resolve(2014), licenseResponse);
        }

        return retVal;
    }

    /// <summary>
    /// Downloads email templates as bytes into the caller's array, which is passed by ref. The HTTP
    /// call writes into it directly. The service client path sends the array's current content in
    /// the request and then replaces it with the array from the response.
    /// </summary>
    public bool GetEmailTemplates(String appGUID, ref byte[] emailTemplates, out String licenseResponse)
    {
        QlmService qlmService;
        DownloadEmailTemplatesRequest downloadEmailTemplatesRequest;
        DownloadEmailTemplatesResponse downloadEmailTemplatesResponse;
        ILicenseInfo webResponse;
        string webMessage;
        bool retVal = false;
        licenseResponse = string.Empty;
        string tempResponse = string.Empty;

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                // The only payload is a fixed StringTable string encrypted with the admin key;
                // apart from the app GUID and the current array, no caller value goes into the
                // request.
                webMessage = InstanceHolder381.Encrypt(wsUtils, StringTable.Resolve(496), AdminKeyReader.GetKey(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, appGUID))
                {
                    tempResponse = EmailTemplatesHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, appGUID), webMessage, ref emailTemplates);
                }
                else
                {
                    qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    downloadEmailTemplatesRequest = EmailTemplatesRequestFactory.Create(QlmWebServiceUtils.soapExtension, webMessage, emailTemplates);
                    downloadEmailTemplatesResponse = EmailTemplatesResult.Get(EmailTemplatesCall.Send(qlmService, downloadEmailTemplatesRequest));
                    // On this path the caller's array is replaced only after the response arrives;
                    // if sending fails, the array keeps what it held on entry.
                    emailTemplates = downloadEmailTemplatesResponse.emailTemplates;
                    tempResponse = downloadEmailTemplatesResponse.result;
                }

                webResponse = LicenseInfoFactory.Create();
                retVal = LicenseResponseParser.Parse(this, tempResponse, ref webResponse, ref licenseResponse);
            }
            catch (WebException ex)
            {
                licenseResponse = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID);
                // Codes 35 and 40 are shared with GetEmailTemplateNames, SendEmail and the four
                // license settings template methods, so the StringTable context string is what
                // identifies the operation in the log.
                EventLogger.Write(1, 35, StringTable.Resolve(94), licenseResponse);
            }
        }
        catch (Exception ex)
        {
            licenseResponse = ExceptionFormatter.Format(ex);
            EventLogger.Write(1, 40, StringTable.Resolve(94), licenseResponse);
        }

        return retVal;
    }

    /// <summary>
    /// Follows the same flow as GetEmailTemplates, but for a single string of template names. The
    /// ref string is sent as the starting value and is replaced by the response's
    /// emailTemplatesNames field on the service client path.
    /// </summary>
    public bool GetEmailTemplateNames(String appGUID, ref string emailTemplatesNames, out String licenseResponse)
    {
        QlmService qlmService;
        DownloadEmailTemplatesNamesRequest downloadEmailTemplatesNamesRequest;
        DownloadEmailTemplatesNamesResponse downloadEmailTemplatesNamesResponse;
        ILicenseInfo webResponse;
        string webMessage;
        bool retVal = false;
        licenseResponse = string.Empty;
        string tempResponse = string.Empty;

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                webMessage = InstanceHolder381.Encrypt(wsUtils, StringTable.Resolve(890), AdminKeyReader.GetKey(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, appGUID))
                {
                    // On the HTTP path the names string is filled through ref, and the method's
                    // own return value is only the status reply.
                    tempResponse = EmailTemplateNamesHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, appGUID), webMessage, ref emailTemplatesNames);
                }
                else
                {
                    qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    downloadEmailTemplatesNamesRequest = EmailTemplateNamesRequestFactory.Create(QlmWebServiceUtils.soapExtension, webMessage, emailTemplatesNames);
                    downloadEmailTemplatesNamesResponse = EmailTemplateNamesResult.Get(EmailTemplateNamesCall.Send(qlmService, downloadEmailTemplatesNamesRequest));
                    // Names and status are read from the same response object, so both reflect the
                    // same server reply.
                    emailTemplatesNames = downloadEmailTemplatesNamesResponse.emailTemplatesNames;
                    tempResponse = downloadEmailTemplatesNamesResponse.result;
                }

                webResponse = LicenseInfoFactory.Create();
                retVal = LicenseResponseParser.Parse(this, tempResponse, ref webResponse, ref licenseResponse);
            }
            catch (WebException ex)
            {
                licenseResponse = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID);
                EventLogger.Write(1, 35, StringTable.Resolve(842), licenseResponse);
            }
        }
        catch (Exception ex)
        {
            licenseResponse = ExceptionFormatter.Format(ex);
            EventLogger.Write(1, 40, StringTable.Resolve(842), licenseResponse);
        }

        return retVal;
    }

    /// <summary>
    /// Asks the server to send an email. Only webMessage is encrypted with the admin key; productID
    /// and emailTemplateName are passed as given, without encryption, on both paths.
    /// </summary>
    public bool SendEmail(String appGUID, String webMessage, String productID, String emailTemplateName, out String licenseResponse)
    {
        QlmService qlmService;
        SendMailResponse sendMailResponse;
        ILicenseInfo webResponse;
        string webMsg;
        bool retVal = false;
        licenseResponse = string.Empty;
        string tempResponse = string.Empty;

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                // The encrypted text is held in webMsg, and the caller's webMessage argument is
                // used only as the plain input to encryption.
                webMsg = InstanceHolder381.Encrypt(wsUtils, webMessage, AdminKeyReader.GetKey(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, appGUID))
                {
                    tempResponse = SendMailHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, appGUID), webMsg, productID, emailTemplateName);
                }
                else
                {
                    qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    // The send and the read of its result field are chained, so tempResponse stays
                    // empty if either throws.
                    sendMailResponse = SendMailResult.Get(SendMailCall.Send(qlmService, QlmWebServiceUtils.soapExtension, webMsg, productID, emailTemplateName));
                    tempResponse = sendMailResponse.result;
                }

                webResponse = LicenseInfoFactory.Create();
                retVal = LicenseResponseParser.Parse(this, tempResponse, ref webResponse, ref licenseResponse);
            }
            catch (WebException ex)
            {
                licenseResponse = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID);
                EventLogger.Write(1, 35, StringTable.Resolve(577), licenseResponse);
            }
        }
        catch (Exception ex)
        {
            licenseResponse = ExceptionFormatter.Format(ex);
            EventLogger.Write(1, 40, StringTable.Resolve(577), licenseResponse);
        }

        return retVal;
    }

    /// <summary>
    /// Sends productData encrypted with the admin key and returns the parser's verdict on the
    /// reply, with the parser's message in licenseResponse.
    /// </summary>
    public bool GetProductDetails(String appGUID, String productData, out String licenseResponse)
    {
        QlmService qlmService;
        ILicenseInfo webResponse;
        string webMessage;
        bool retVal = false;
        licenseResponse = string.Empty;
        string tempResponse = string.Empty;

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                webMessage = InstanceHolder381.Encrypt(wsUtils, productData, AdminKeyReader.GetKey(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, appGUID))
                {
                    tempResponse = ProductDetailsHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, appGUID), webMessage);
                }
                else
                {
                    qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    // This service client call is the only one in the class that passes no soap
                    // extension argument, and its reply is read through SelfHolder1662.GetResult
                    // rather than through a typed response field.
                    tempResponse = SelfHolder1662.GetResult(ProductDetailsCall.Send(qlmService, webMessage));
                }

                webResponse = LicenseInfoFactory.Create();
                retVal = LicenseResponseParser.Parse(this, tempResponse, ref webResponse, ref licenseResponse);
            }
            catch (WebException ex)
            {
                licenseResponse = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID);
                EventLogger.Write(1, 25, StringTable.Resolve(7506), licenseResponse);
            }
        }
        catch (Exception ex)
        {
            licenseResponse = ExceptionFormatter.Format(ex);
            EventLogger.Write(1, 30, StringTable.Resolve(7506), licenseResponse);
        }

        return retVal;
    }

    /// <summary>
    /// Repairs a license on the server and returns an error text instead of a flag. licenseResponse
    /// receives the raw reply from the server, not the parser's message, and error texts from the
    /// catches go only into the return value.
    /// </summary>
    public string RepairLicense(String appGUID, String licenseData, ERepairOptions repairOptions, out String licenseResponse)
    {
        QlmService qlmService;
        ILicenseInfo webResponse;
        licenseResponse = string.Empty;
        // errorMessage doubles as the parser's output and the method's result; it starts empty so
        // that a path that never sets it returns an empty string.
        string errorMessage = string.Empty;

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                if (ConnectionChecker.CheckConnection(this, appGUID))
                {
                    // licenseData and repairOptions are sent without encryption, and repairOptions
                    // travels as its integer value.
                    licenseResponse = RepairLicenseHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, appGUID), licenseData, (int)repairOptions);
                }
                else
                {
                    qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);

                    // Only the send is wrapped here. An exception from building the client, or any
                    // exception type other than AggregateException, goes to the outer catches
                    // instead of the fallback.
                    try
                    {
                        licenseResponse = RepairLicenseResult.Get(RepairLicenseCall.Send(qlmService, QlmWebServiceUtils.soapExtension, licenseData, (int)repairOptions)).response;
                    }
                    catch (AggregateException appEx)
                    {
                        // older servers do not know the repair options: fall back to the earlier method
                        int ec = ExceptionHelper.GetHResult(appEx);
                        // An AggregateException with any other HResult is swallowed:
                        // licenseResponse stays empty and the parser below decides errorMessage
                        // from an empty reply.
                        bool serviceMethodMissing = ec == -2146233088;
                        if (serviceMethodMissing)
                        {
                            // The fallback sends licenseData alone, so the requested repair
                            // options are not sent on this path.
                            licenseResponse = RepairLicenseLegacyResult.Get(RepairLicenseLegacyCall.Send(qlmService, QlmWebServiceUtils.soapExtension, licenseData)).response;
                        }
                    }
                }

                webResponse = LicenseInfoFactory.Create();
                // On a failed parse the parser's message stays in errorMessage. On success it is
                // cleared, so a successful parse always returns an empty string.
                if (LicenseResponseParser.Parse(this, licenseResponse, ref webResponse, ref errorMessage))
                {
                    errorMessage = string.Empty;
                }
            }
            catch (WebException ex)
            {
                // Unlike most methods here, this one formats a WebException with
                // ExceptionFormatter instead of WebExceptionHandler. licenseResponse keeps
                // whatever the call had stored before the failure.
                errorMessage = ExceptionFormatter.Format(ex);
                EventLogger.Write(1, 45, StringTable.Resolve(7174), errorMessage);
            }
        }
        catch (Exception ex)
        {
            errorMessage = ExceptionFormatter.Format(ex);
            EventLogger.Write(1, 50, StringTable.Resolve(7174), errorMessage);
        }

        return errorMessage;
    }

    /// <summary>
    /// Sends activationData encrypted with the admin key and returns whether the activation status
    /// reply parses as success. The service client path reads the reply from its response field.
    /// </summary>
    public bool GetActivationStatus(String appGUID, String activationData, out String licenseResponse)
    {
        QlmService qlmService;
        ILicenseInfo webResponse;
        string webMessage;
        bool retVal = false;
        licenseResponse = string.Empty;
        string tempResponse = string.Empty;

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                webMessage = InstanceHolder381.Encrypt(wsUtils, activationData, AdminKeyReader.GetKey(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, appGUID))
                {
                    tempResponse = ActivationStatusHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, appGUID), webMessage);
                }
                else
                {
                    qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    tempResponse = ActivationStatusResult.Get(ActivationStatusCall.Send(qlmService, QlmWebServiceUtils.soapExtension, webMessage)).response;
                }

                webResponse = LicenseInfoFactory.Create();
                retVal = LicenseResponseParser.Parse(this, tempResponse, ref webResponse, ref licenseResponse);
            }
            catch (WebException ex)
            {
                licenseResponse = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID);
                // Codes 55 and 60 are shared with GetProductById.
                EventLogger.Write(1, 55, StringTable.Resolve(7948), licenseResponse);
            }
        }
        catch (Exception ex)
        {
            licenseResponse = ExceptionFormatter.Format(ex);
            EventLogger.Write(1, 60, StringTable.Resolve(7948), licenseResponse);
        }

        return retVal;
    }

    /// <summary>
    /// Looks up a product by numeric ID. The ID becomes text through int.ToString before
    /// encryption, so 42 is sent as the encrypted form of "42".
    /// </summary>
    public bool GetProductById(String appGUID, int productID, out String licenseResponse)
    {
        QlmService qlmService;
        ILicenseInfo webResponse;
        string webMessage;
        bool retVal = false;
        licenseResponse = string.Empty;
        string tempResponse = string.Empty;

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                webMessage = InstanceHolder381.Encrypt(wsUtils, productID.ToString(), AdminKeyReader.GetKey(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, appGUID))
                {
                    tempResponse = ProductByIdHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, appGUID), webMessage);
                }
                else
                {
                    qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    // The reply is read from the response field, as in GetActivationStatus, not
                    // from result or results.
                    tempResponse = ProductByIdResult.Get(ProductByIdCall.Send(qlmService, QlmWebServiceUtils.soapExtension, webMessage)).response;
                }

                webResponse = LicenseInfoFactory.Create();
                retVal = LicenseResponseParser.Parse(this, tempResponse, ref webResponse, ref licenseResponse);
            }
            catch (WebException ex)
            {
                licenseResponse = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID);
                EventLogger.Write(1, 55, StringTable.Resolve(5763), licenseResponse);
            }
        }
        catch (Exception ex)
        {
            licenseResponse = ExceptionFormatter.Format(ex);
            EventLogger.Write(1, 60, StringTable.Resolve(5763), licenseResponse);
        }

        return retVal;
    }

    /// <summary>
    /// Sends configurationData encrypted with the admin key and passes the reply to the parser; the
    /// parser's flag is the result.
    /// </summary>
    public bool GetConfiguration(String appGUID, String configurationData, out String licenseResponse)
    {
        QlmService qlmService;
        ILicenseInfo webResponse;
        string webMessage;
        bool retVal = false;
        licenseResponse = string.Empty;
        string tempResponse = string.Empty;

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                webMessage = InstanceHolder381.Encrypt(wsUtils, configurationData, AdminKeyReader.GetKey(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, appGUID))
                {
                    tempResponse = ConfigurationHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, appGUID), webMessage);
                }
                else
                {
                    qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    tempResponse = ConfigurationResult.Get(ConfigurationCall.Send(qlmService, QlmWebServiceUtils.soapExtension, webMessage)).response;
                }

                webResponse = LicenseInfoFactory.Create();
                retVal = LicenseResponseParser.Parse(this, tempResponse, ref webResponse, ref licenseResponse);
            }
            catch (WebException ex)
            {
                licenseResponse = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID);
                // Codes 65 and 70 are also GetLicenseVersion's log codes.
                EventLogger.Write(1, 65, StringTable.Resolve(4456), licenseResponse);
            }
        }
        catch (Exception ex)
        {
            licenseResponse = ExceptionFormatter.Format(ex);
            EventLogger.Write(1, 70, StringTable.Resolve(4456), licenseResponse);
        }

        return retVal;
    }

    /// <summary>
    /// Sends licenseData encrypted with the admin key and returns the parser's verdict on the
    /// version reply.
    /// </summary>
    public bool GetLicenseVersion(String appGUID, String licenseData, out String licenseResponse)
    {
        QlmService qlmService;
        ILicenseInfo webResponse;
        string webMessage;
        bool retVal = false;
        licenseResponse = string.Empty;
        string tempResponse = string.Empty;

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                webMessage = InstanceHolder381.Encrypt(wsUtils, licenseData, AdminKeyReader.GetKey(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, appGUID))
                {
                    tempResponse = LicenseVersionHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, appGUID), webMessage);
                }
                else
                {
                    qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    tempResponse = LicenseVersionResult.Get(LicenseVersionCall.Send(qlmService, QlmWebServiceUtils.soapExtension, webMessage)).response;
                }

                webResponse = LicenseInfoFactory.Create();
                retVal = LicenseResponseParser.Parse(this, tempResponse, ref webResponse, ref licenseResponse);
            }
            catch (WebException ex)
            {
                licenseResponse = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID);
                EventLogger.Write(1, 65, StringTable.Resolve(12010), licenseResponse);
            }
        }
        catch (Exception ex)
        {
            licenseResponse = ExceptionFormatter.Format(ex);
            EventLogger.Write(1, 70, StringTable.Resolve(12010), licenseResponse);
        }

        return retVal;
    }

    /// <summary>
    /// Activates a license for a given computer. Only licenseData is encrypted; computerID,
    /// computerName and the integer userData are sent as given, in the same order on both paths.
    /// </summary>
    public bool ActivateLicense2(String appGUID, String licenseData, String computerID, String computerName, int userData, out String licenseResponse)
    {
        QlmService qlmService;
        ILicenseInfo webResponse;
        string webMessage;
        bool retVal = false;
        licenseResponse = string.Empty;
        string tempResponse = string.Empty;

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                webMessage = InstanceHolder381.Encrypt(wsUtils, licenseData, AdminKeyReader.GetKey(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, appGUID))
                {
                    tempResponse = ActivateLicense2HttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, appGUID), webMessage, computerID, computerName, userData);
                }
                else
                {
                    qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    tempResponse = ActivateLicense2Result.Get(ActivateLicense2Call.Send(qlmService, QlmWebServiceUtils.soapExtension, webMessage, computerID, computerName, userData)).response;
                }

                webResponse = LicenseInfoFactory.Create();
                retVal = LicenseResponseParser.Parse(this, tempResponse, ref webResponse, ref licenseResponse);
            }
            catch (WebException ex)
            {
                licenseResponse = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID);
                // Codes 165 and 170 belong to this method alone among those shown here.
                EventLogger.Write(1, 165, StringTable.Resolve(10599), licenseResponse);
            }
        }
        catch (Exception ex)
        {
            licenseResponse = ExceptionFormatter.Format(ex);
            EventLogger.Write(1, 170, StringTable.Resolve(10599), licenseResponse);
        }

        return retVal;
    }

    /// <summary>
    /// Requests system information with no payload beyond the app GUID. On the service client path
    /// the text to parse is read from the results field.
    /// </summary>
    public bool GetSystemInfo(String appGUID, out String licenseResponse)
    {
        QlmService qlmService;
        ILicenseInfo webResponse;
        bool retVal = false;
        licenseResponse = string.Empty;
        string tempResponse = string.Empty;

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                if (ConnectionChecker.CheckConnection(this, appGUID))
                {
                    tempResponse = SystemInfoHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, appGUID));
                }
                else
                {
                    qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    // The only argument after the client is the soap extension, since this request
                    // carries no data of its own.
                    tempResponse = SystemInfoResult.Get(SystemInfoCall.Send(qlmService, QlmWebServiceUtils.soapExtension)).results;
                }

                webResponse = LicenseInfoFactory.Create();
                retVal = LicenseResponseParser.Parse(this, tempResponse, ref webResponse, ref licenseResponse);
            }
            catch (WebException ex)
            {
                licenseResponse = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID);
                EventLogger.Write(1, 75, StringTable.Resolve(10297), licenseResponse);
            }
        }
        catch (Exception ex)
        {
            licenseResponse = ExceptionFormatter.Format(ex);
            EventLogger.Write(1, 80, StringTable.Resolve(10297), licenseResponse);
        }

        return retVal;
    }

    /// <summary>
    /// Requests the full product list with no payload. Only the parser's flag and message come
    /// back; the product data has to be read from licenseResponse by the caller.
    /// </summary>
    public bool GetAllProducts(String appGUID, out String licenseResponse)
    {
        QlmService qlmService;
        ILicenseInfo webResponse;
        bool retVal = false;
        licenseResponse = string.Empty;
        string tempResponse = string.Empty;

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                if (ConnectionChecker.CheckConnection(this, appGUID))
                {
                    tempResponse = AllProductsHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, appGUID));
                }
                else
                {
                    qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    tempResponse = AllProductsResult.Get(AllProductsCall.Send(qlmService, QlmWebServiceUtils.soapExtension)).results;
                }

                webResponse = LicenseInfoFactory.Create();
                retVal = LicenseResponseParser.Parse(this, tempResponse, ref webResponse, ref licenseResponse);
            }
            catch (WebException ex)
            {
                licenseResponse = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID);
                EventLogger.Write(1, 85, StringTable.Resolve(10458), licenseResponse);
            }
        }
        catch (Exception ex)
        {
            licenseResponse = ExceptionFormatter.Format(ex);
            EventLogger.Write(1, 90, StringTable.Resolve(10458), licenseResponse);
        }

        return retVal;
    }

    /// <summary>
    /// Requests a trial license with no payload and returns only the parser's flag and message; no
    /// license object is handed back.
    /// </summary>
    public bool GetTrialLicense(String appGUID, out String licenseResponse)
    {
        QlmService qlmService;
        ILicenseInfo webResponse;
        bool retVal = false;
        licenseResponse = string.Empty;
        string tempResponse = string.Empty;

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                if (ConnectionChecker.CheckConnection(this, appGUID))
                {
                    tempResponse = TrialLicenseHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, appGUID));
                }
                else
                {
                    qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    tempResponse = TrialLicenseResult.Get(TrialLicenseCall.Send(qlmService, QlmWebServiceUtils.soapExtension)).results;
                }

                webResponse = LicenseInfoFactory.Create();
                retVal = LicenseResponseParser.Parse(this, tempResponse, ref webResponse, ref licenseResponse);
            }
            catch (WebException ex)
            {
                licenseResponse = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID);
                EventLogger.Write(1, 95, StringTable.Resolve(11220), licenseResponse);
            }
        }
        catch (Exception ex)
        {
            licenseResponse = ExceptionFormatter.Format(ex);
            EventLogger.Write(1, 100, StringTable.Resolve(11220), licenseResponse);
        }

        return retVal;
    }

    /// <summary>
    /// Replaces one license key with another on the server and returns the parser's verdict.
    /// </summary>
    public bool ChangeLicenseKey(String appGUID, String oldLicenseKey, String newLicenseKey, out String licenseResponse)
    {
        QlmService qlmService;
        ILicenseInfo webResponse;
        string oldKeyMessage;
        string newKeyMessage;
        bool retVal = false;
        licenseResponse = string.Empty;
        string tempResponse = string.Empty;

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                // Each key is encrypted with itself as the key argument instead of the admin key.
                // For keys A and B the server receives A encrypted with A and B encrypted with B,
                // so the two messages use different keys.
                oldKeyMessage = InstanceHolder381.Encrypt(wsUtils, oldLicenseKey, oldLicenseKey, encryptionEncoding);
                newKeyMessage = InstanceHolder381.Encrypt(wsUtils, newLicenseKey, newLicenseKey, encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, appGUID))
                {
                    tempResponse = ChangeLicenseKeyHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, appGUID), oldKeyMessage, newKeyMessage);
                }
                else
                {
                    qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    tempResponse = ChangeLicenseKeyResult.Get(ChangeLicenseKeyCall.Send(qlmService, QlmWebServiceUtils.soapExtension, oldKeyMessage, newKeyMessage)).results;
                }

                webResponse = LicenseInfoFactory.Create();
                retVal = LicenseResponseParser.Parse(this, tempResponse, ref webResponse, ref licenseResponse);
            }
            catch (WebException ex)
            {
                licenseResponse = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID);
                EventLogger.Write(1, 105, StringTable.Resolve(10943), licenseResponse);
            }
        }
        catch (Exception ex)
        {
            licenseResponse = ExceptionFormatter.Format(ex);
            EventLogger.Write(1, 110, StringTable.Resolve(10943), licenseResponse);
        }

        return retVal;
    }

    /// <summary>
    /// Returns a count from the server, or -1 when none was obtained. The parser's result is
    /// ignored, so a count written by the transport is returned even when the reply parses as
    /// failure; licenseResponse is then the only sign of that failure.
    /// </summary>
    public int GetPortalCallCount(String appGUID, out String licenseResponse)
    {
        QlmService qlmService;
        GetNumberOfPortalCALsRequest getNumberOfPortalCALsRequest;
        GetNumberOfPortalCALsResponse getNumberOfPortalCALsResponse;
        ILicenseInfo webResponse;
        string webMessage;
        licenseResponse = string.Empty;
        string tempResponse = string.Empty;
        int nRetVal = -1;

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                // The payload is SelfHolder516.GetValue(), encrypted with the admin key.
                webMessage = InstanceHolder381.Encrypt(wsUtils, SelfHolder516.GetValue(), AdminKeyReader.GetKey(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, appGUID))
                {
                    // nRetVal is passed by ref, so the HTTP call writes the count straight into
                    // the value this method returns.
                    tempResponse = PortalCallCountHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, appGUID), webMessage, ref nRetVal);
                }
                else
                {
                    qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    // The request carries the current nRetVal, which is still -1 at this point.
                    getNumberOfPortalCALsRequest = PortalCallCountRequestFactory.Create(QlmWebServiceUtils.soapExtension, webMessage, nRetVal);
                    getNumberOfPortalCALsResponse = PortalCallCountResult.Get(PortalCallCountCall.Send(qlmService, getNumberOfPortalCALsRequest));
                    nRetVal = getNumberOfPortalCALsResponse.numberOfPortalCALs;
                    tempResponse = getNumberOfPortalCALsResponse.result;
                }

                webResponse = LicenseInfoFactory.Create();
                // The return value of the parse is discarded; only its message in licenseResponse
                // is kept.
                LicenseResponseParser.Parse(this, tempResponse, ref webResponse, ref licenseResponse);
            }
            catch (WebException ex)
            {
                licenseResponse = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID);
                EventLogger.Write(1, 115, StringTable.Resolve(9585), licenseResponse);
            }
        }
        catch (Exception ex)
        {
            licenseResponse = ExceptionFormatter.Format(ex);
            EventLogger.Write(1, 120, StringTable.Resolve(9585), licenseResponse);
        }

        // If either catch ran before a count was stored, this is still -1.
        return nRetVal;
    }

    /// <summary>
    /// Sends licenseData encrypted with the admin key to the audit request and returns the parser's
    /// flag; the reply is read from the result field.
    /// </summary>
    public bool GetLicenseAudit(String appGUID, String licenseData, out String licenseResponse)
    {
        QlmService qlmService;
        ILicenseInfo webResponse;
        string webMessage;
        bool retVal = false;
        licenseResponse = string.Empty;
        string tempResponse = string.Empty;

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                webMessage = InstanceHolder381.Encrypt(wsUtils, licenseData, AdminKeyReader.GetKey(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, appGUID))
                {
                    tempResponse = LicenseAuditHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, appGUID), webMessage);
                }
                else
                {
                    qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    tempResponse = LicenseAuditResult.Get(LicenseAuditCall.Send(qlmService, QlmWebServiceUtils.soapExtension, webMessage)).result;
                }

                webResponse = LicenseInfoFactory.Create();
                retVal = LicenseResponseParser.Parse(this, tempResponse, ref webResponse, ref licenseResponse);
            }
            catch (WebException ex)
            {
                licenseResponse = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID);
                // Codes 125 and 130 mark this method's web and general failures.
                EventLogger.Write(1, 125, StringTable.Resolve(15366), licenseResponse);
            }
        }
        catch (Exception ex)
        {
            licenseResponse = ExceptionFormatter.Format(ex);
            EventLogger.Write(1, 130, StringTable.Resolve(15366), licenseResponse);
        }

        return retVal;
    }

    /// <summary>
    /// Same shape as GetLicenseAudit, aimed at the license settings request, with its own log codes
    /// 135 and 140.
    /// </summary>
    public bool GetLicenseSettings(String appGUID, String licenseData, out String licenseResponse)
    {
        QlmService qlmService;
        ILicenseInfo webResponse;
        string webMessage;
        bool retVal = false;
        licenseResponse = string.Empty;
        string tempResponse = string.Empty;

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                webMessage = InstanceHolder381.Encrypt(wsUtils, licenseData, AdminKeyReader.GetKey(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, appGUID))
                {
                    tempResponse = LicenseSettingsHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, appGUID), webMessage);
                }
                else
                {
                    qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    tempResponse = LicenseSettingsResult.Get(LicenseSettingsCall.Send(qlmService, QlmWebServiceUtils.soapExtension, webMessage)).result;
                }

                webResponse = LicenseInfoFactory.Create();
                retVal = LicenseResponseParser.Parse(this, tempResponse, ref webResponse, ref licenseResponse);
            }
            catch (WebException ex)
            {
                licenseResponse = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID);
                EventLogger.Write(1, 135, StringTable.Resolve(16240), licenseResponse);
            }
        }
        catch (Exception ex)
        {
            licenseResponse = ExceptionFormatter.Format(ex);
            EventLogger.Write(1, 140, StringTable.Resolve(16240), licenseResponse);
        }

        return retVal;
    }

    /// <summary>
    /// Fetches license data and parses it into the caller's licenseInfo object rather than a new
    /// one. licenseResponse is a local, so the parser's message and any error text never reach the
    /// caller; only the flag and the filled object do.
    /// </summary>
    public bool LoadLicense(String appGUID, String licenseData, ref ILicenseInfo licenseInfo)
    {
        QlmService qlmService;
        string webMessage;
        string licenseResponse;
        bool retVal = false;
        string tempResponse = string.Empty;

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                webMessage = InstanceHolder381.Encrypt(wsUtils, licenseData, AdminKeyReader.GetKey(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, appGUID))
                {
                    tempResponse = LoadLicenseHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, appGUID), webMessage);
                }
                else
                {
                    qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    tempResponse = LoadLicenseResult.Get(LoadLicenseCall.Send(qlmService, QlmWebServiceUtils.soapExtension, webMessage)).result;
                }

                // The local is cleared just before the parse because this is the first point where
                // it is given a value on the success path.
                licenseResponse = string.Empty;
                // The caller's own object is handed to the parser by ref, so the parser works on,
                // or replaces, what the caller passed in.
                retVal = LicenseResponseParser.Parse(this, tempResponse, ref licenseInfo, ref licenseResponse);
            }
            catch (WebException ex)
            {
                // The handled text is stored only in the local and then logged; the caller gets
                // false and an unchanged licenseInfo.
                licenseResponse = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID);
                EventLogger.Write(1, 145, StringTable.Resolve(14280), licenseResponse);
            }
        }
        catch (Exception ex)
        {
            // The formatted exception goes only to the log; licenseInfo is left untouched and
            // false is returned.
            EventLogger.Write(1, 150, StringTable.Resolve(14280), ExceptionFormatter.Format(ex));
        }

        return retVal;
    }

    /// <summary>
    /// Sends the same kind of request as LoadLicense, but failures are recorded on the caller's
    /// licenseInfo. The error text is set on it through InstanceHolder428, and the log entry is
    /// built from that object by LicenseErrorFormatter.
    /// </summary>
    public bool ApplyLicense(String appGUID, String licenseData, ref ILicenseInfo licenseInfo)
    {
        QlmService qlmService;
        string webMessage;
        string licenseResponse;
        bool retVal = false;
        string tempResponse = string.Empty;

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                webMessage = InstanceHolder381.Encrypt(wsUtils, licenseData, AdminKeyReader.GetKey(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, appGUID))
                {
                    tempResponse = ApplyLicenseHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, appGUID), webMessage);
                }
                else
                {
                    qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    tempResponse = ApplyLicenseResult.Get(ApplyLicenseCall.Send(qlmService, QlmWebServiceUtils.soapExtension, webMessage)).result;
                }

                licenseResponse = string.Empty;
                // As in LoadLicense, the parser's message stays in the local licenseResponse and
                // is not returned.
                retVal = LicenseResponseParser.Parse(this, tempResponse, ref licenseInfo, ref licenseResponse);
            }
            catch (WebException ex)
            {
                // The error text is stored on the caller's object rather than in a returned
                // string, so the log line that follows reads it back from there.
                InstanceHolder428.SetErrorMessage(licenseInfo, WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID));
                EventLogger.Write(1, 155, StringTable.Resolve(13298), LicenseErrorFormatter.Format(licenseInfo));
            }
        }
        catch (Exception ex)
        {
            // General failures follow the same route as web failures, differing only in the
            // formatter and in log code 160 instead of 155.
            InstanceHolder428.SetErrorMessage(licenseInfo, ExceptionFormatter.Format(ex));
            EventLogger.Write(1, 160, StringTable.Resolve(13298), LicenseErrorFormatter.Format(licenseInfo));
        }

        return retVal;
    }

    /// <summary>
    /// Activates using three integer values and a user data string sent next to the encrypted
    /// licenseData. licenseInfo stays null until a reply has arrived, so a failure in
    /// initialization, encryption or transport returns false with licenseInfo still null.
    /// </summary>
    public bool ActivateWithDetails(String appGUID, String licenseData, String computerID, int value1, int value2, int value3, String userData, out ILicenseInfo licenseInfo)
    {
        QlmService qlmService;
        string webMessage;
        bool retVal = false;
        string licenseResponse = string.Empty;
        string tempResponse = string.Empty;
        licenseInfo = null;

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                webMessage = InstanceHolder381.Encrypt(wsUtils, licenseData, AdminKeyReader.GetKey(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, appGUID))
                {
                    tempResponse = ActivateWithDetailsHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, appGUID), webMessage, computerID, value1, value2, value3, userData);
                }
                else
                {
                    qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    tempResponse = ActivateWithDetailsResult.Get(ActivateWithDetailsCall.Send(qlmService, QlmWebServiceUtils.soapExtension, webMessage, computerID, value1, value2, value3, userData)).result;
                }

                // The info object is created only after the transport step has returned. The
                // catches below therefore have no object to hold the error, and their text goes
                // only to the log.
                licenseInfo = LicenseInfoFactory.Create();
                retVal = LicenseResponseParser.Parse(this, tempResponse, ref licenseInfo, ref licenseResponse);
            }
            catch (WebException ex)
            {
                licenseResponse = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID);
                // Codes 145 and 150 are shared with LoadLicense, and licenseResponse here is a
                // local that only feeds the log.
                EventLogger.Write(1, 145, StringTable.Resolve(12967), licenseResponse);
            }
        }
        catch (Exception ex)
        {
            licenseResponse = ExceptionFormatter.Format(ex);
            EventLogger.Write(1, 150, StringTable.Resolve(12967), licenseResponse);
        }

        return retVal;
    }

    /// <summary>
    /// Takes the same arguments as ActivateWithDetails, but licenseInfo is created before anything
    /// else. It is therefore never null on return, and both catches can store the error text and an
    /// error code on it.
    /// </summary>
    public bool ActivateLicenseDetails(String appGUID, String licenseData, String computerID, int value1, int value2, int value3, String userData, out ILicenseInfo licenseInfo)
    {
        QlmService qlmService;
        string webMessage;
        bool retVal = false;
        string licenseResponse = string.Empty;
        string tempResponse = string.Empty;
        licenseInfo = LicenseInfoFactory.Create();

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                // The key argument comes from InstanceHolder380.GetEncoding(wsUtils) instead of
                // AdminKeyReader.GetKey, so this payload uses a different key source from the
                // other activation calls.
                webMessage = InstanceHolder381.Encrypt(wsUtils, licenseData, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, appGUID))
                {
                    tempResponse = ActivateLicenseDetailsHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, appGUID), webMessage, computerID, value1, value2, value3, userData);
                }
                else
                {
                    qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    tempResponse = ActivateLicenseDetailsResult.Get(ActivateLicenseDetailsCall.Send(qlmService, QlmWebServiceUtils.soapExtension, webMessage, computerID, value1, value2, value3, userData)).result;
                }

                // No fresh object is created here; the parser works on the instance made at the
                // top of the method.
                retVal = LicenseResponseParser.Parse(this, tempResponse, ref licenseInfo, ref licenseResponse);
            }
            catch (WebException ex)
            {
                EventLogger.Write(1, 146, StringTable.Resolve(12999), ExceptionFormatter.Format(ex));
                InstanceHolder428.SetErrorMessage(licenseInfo, ExceptionFormatter.Format(ex));
                // Each exception, web or not, is reported with the same ConnectionToServer_Error
                // code. Only the message and the log code (146 or 150) differ, so callers cannot
                // tell a network failure from another failure by the code alone.
                InstanceHolder433.SetErrorCode(licenseInfo, EServerErrorCode.ConnectionToServer_Error);
            }
        }
        catch (Exception ex)
        {
            InstanceHolder428.SetErrorMessage(licenseInfo, ExceptionFormatter.Format(ex));
            InstanceHolder433.SetErrorCode(licenseInfo, EServerErrorCode.ConnectionToServer_Error);
            EventLogger.Write(1, 150, StringTable.Resolve(12999), ExceptionFormatter.Format(ex));
        }

        return retVal;
    }

    /// <summary>
    /// Returns the application's license settings templates as a list that is never null. The list
    /// starts empty and stays empty when the reply fails to parse, when the data set text is empty,
    /// or when the first table has no rows.
    /// </summary>
    public List<QlmLicenseSettingsTemplate> GetLicenseSettingsTemplates(String appGUID, out String licenseResponse)
    {
        List<QlmLicenseSettingsTemplate> retVal = new List<QlmLicenseSettingsTemplate>();
        licenseResponse = string.Empty;
        String temp = string.Empty;
        String s = string.Empty;
        QlmLicenseSettingsTemplate template = null;

        ILicenseInfo webResponse;
        bool fResult;
        DataSet ds;
        DataRowCollection rows;

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                // get all the license settings templates for this application
                DataSetQuery.Execute(this, appGUID, StringTable.Resolve(19537), string.Empty, ref temp, ref s);
                // temp holds the serialized data set and s the status reply filled by
                // DataSetQuery; only s goes to the parser.
                webResponse = LicenseInfoFactory.Create();
                fResult = LicenseResponseParser.Parse(this, s, ref webResponse, ref licenseResponse);

                if (fResult == true)
                {
                    if (string.IsNullOrEmpty(temp) == false)
                    {
                        // Parsing is skipped for an empty or null temp, so a successful reply
                        // without data yields an empty list rather than an exception.
                        ds = DataSetDeserializer.ParseDataSet(temp);

                        // Only the first table is read; any further tables in the data set are
                        // ignored.
                        if ((ds != null) && (ds.Tables.Count > 0) && (ds.Tables[0].Rows.Count > 0))
                        {
                            rows = ds.Tables[0].Rows;

                            if (rows != null)
                            {
                                foreach (DataRow row in rows)
                                {
                                    // Each row produces a new template object, so the list holds
                                    // one entry per row, in row order.
                                    template = new QlmLicenseSettingsTemplate();
                                    // The category column is unboxed with a direct (int) cast,
                                    // which throws InvalidCastException when the stored value is
                                    // DBNull or a boxed type other than int. The outer catch then
                                    // returns the templates added before that row. The other three
                                    // columns use ToString, so DBNull becomes an empty string.
                                    TemplateCategoryWriter.Write(template, (int)row[StringTable.Resolve(20303)]);
                                    TemplateIdWriter.Write(template, row[StringTable.Resolve(20224)].ToString());
                                    TemplateLicenseInfoWriter.Write(template, row[StringTable.Resolve(20326)].ToString());
                                    TemplateNameWriter.Write(template, row[StringTable.Resolve(20256)].ToString());
                                    retVal.Add(template);
                                }
                            }
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                licenseResponse = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID);
                // On failure the list built so far is still returned, together with the error text
                // in licenseResponse.
                EventLogger.Write(1, 35, StringTable.Resolve(20377), licenseResponse);
            }
        }
        catch (Exception ex)
        {
            licenseResponse = ExceptionFormatter.Format(ex);
            EventLogger.Write(1, 40, StringTable.Resolve(20377), licenseResponse);
        }

        return retVal;
    }

    /// <summary>
    /// Creates a template on the server. Only the template's name is encrypted; its category and
    /// license info are read through CategoryReader and LicenseInfoReader and sent without
    /// encryption.
    /// </summary>
    public bool AddLicenseSettingsTemplate(String appGUID, QlmLicenseSettingsTemplate licenseSettingsTemplate, out String licenseResponse)
    {

        bool retVal = false;
        string tempResponse = string.Empty;
        string webMessage;
        QlmService qlmService;
        AddLicenseSettingsTemplateResponse addLicenseSettingsTemplateResponse;

        licenseResponse = string.Empty;
        ILicenseInfo webResponse;

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                webMessage = InstanceHolder381.Encrypt(wsUtils, NameReader.Read(licenseSettingsTemplate), AdminKeyReader.GetKey(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, appGUID))
                {
                    tempResponse = AddTemplateHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, appGUID), webMessage, CategoryReader.Read(licenseSettingsTemplate), LicenseInfoReader.Read(licenseSettingsTemplate));
                }
                else
                {
                    qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    addLicenseSettingsTemplateResponse = AddTemplateResult.Get(AddTemplateCall.Send(qlmService, QlmWebServiceUtils.soapExtension, webMessage, CategoryReader.Read(licenseSettingsTemplate), LicenseInfoReader.Read(licenseSettingsTemplate)));
                    // The reply is taken from the response field of the unwrapped add result.
                    tempResponse = addLicenseSettingsTemplateResponse.response;
                }

                webResponse = LicenseInfoFactory.Create();
                retVal = LicenseResponseParser.Parse(this, tempResponse, ref webResponse, ref licenseResponse);
            }
            catch (WebException ex)
            {
                licenseResponse = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID);
                EventLogger.Write(1, 35, StringTable.Resolve(18844), licenseResponse);
            }
        }
        catch (Exception ex)
        {
            licenseResponse = ExceptionFormatter.Format(ex);
            EventLogger.Write(1, 40, StringTable.Resolve(18844), licenseResponse);
        }

        return retVal;
    }

    /// <summary>
    /// Follows the same shape as AddLicenseSettingsTemplate, with the template's ID, read through
    /// IdReader, sent as well between the encrypted name and the category.
    /// </summary>
    public bool UpdateLicenseSettingsTemplate(String appGUID, QlmLicenseSettingsTemplate licenseSettingsTemplate, out String licenseResponse)
    {

        bool retVal = false;
        string tempResponse = string.Empty;
        string webMessage;
        QlmService qlmService;
        UpdateLicenseSettingsTemplateResponse updateLicenseSettingsTemplateResponse;

        licenseResponse = string.Empty;
        ILicenseInfo webResponse;

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                webMessage = InstanceHolder381.Encrypt(wsUtils, NameReader.Read(licenseSettingsTemplate), AdminKeyReader.GetKey(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, appGUID))
                {
                    tempResponse = UpdateTemplateHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, appGUID), webMessage, IdReader.Read(licenseSettingsTemplate), CategoryReader.Read(licenseSettingsTemplate), LicenseInfoReader.Read(licenseSettingsTemplate));
                }
                else
                {
                    qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    updateLicenseSettingsTemplateResponse = UpdateTemplateResult.Get(UpdateTemplateCall.Send(qlmService, QlmWebServiceUtils.soapExtension, webMessage, IdReader.Read(licenseSettingsTemplate), CategoryReader.Read(licenseSettingsTemplate), LicenseInfoReader.Read(licenseSettingsTemplate)));
                    // Success or failure is judged only by the parser's reading of this response;
                    // the method does not change the caller's template object.
                    tempResponse = updateLicenseSettingsTemplateResponse.response;
                }

                webResponse = LicenseInfoFactory.Create();
                retVal = LicenseResponseParser.Parse(this, tempResponse, ref webResponse, ref licenseResponse);
            }
            catch (WebException ex)
            {
                licenseResponse = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID);
                EventLogger.Write(1, 35, StringTable.Resolve(18587), licenseResponse);
            }
        }
        catch (Exception ex)
        {
            licenseResponse = ExceptionFormatter.Format(ex);
            EventLogger.Write(1, 40, StringTable.Resolve(18587), licenseResponse);
        }

        return retVal;
    }

    /// <summary>
    /// Deletes a template. Only the encrypted name and the template's ID are sent; category and
    /// license info are not read.
    /// </summary>
    public bool DeleteLicenseSettingsTemplate(String appGUID, QlmLicenseSettingsTemplate licenseSettingsTemplate, out String licenseResponse)
    {

        bool retVal = false;
        string tempResponse = string.Empty;
        string webMessage;
        QlmService qlmService;
        DeleteLicenseSettingsTemplateResponse deleteLicenseSettingsTemplateResponse;

        licenseResponse = string.Empty;
        ILicenseInfo webResponse;

        try
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, appGUID);

            try
            {
                webMessage = InstanceHolder381.Encrypt(wsUtils, NameReader.Read(licenseSettingsTemplate), AdminKeyReader.GetKey(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, appGUID))
                {
                    // The same two values, in the same order, go to the HTTP call and to the
                    // service client call.
                    tempResponse = DeleteTemplateHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, appGUID), webMessage, IdReader.Read(licenseSettingsTemplate));
                }
                else
                {
                    qlmService = ServiceClientFactory.CreateServiceClient(this, appGUID, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    deleteLicenseSettingsTemplateResponse = DeleteTemplateResult.Get(DeleteTemplateCall.Send(qlmService, QlmWebServiceUtils.soapExtension, webMessage, IdReader.Read(licenseSettingsTemplate)));
                    tempResponse = deleteLicenseSettingsTemplateResponse.response;
                }

                webResponse = LicenseInfoFactory.Create();
                retVal = LicenseResponseParser.Parse(this, tempResponse, ref webResponse, ref licenseResponse);
            }
            catch (WebException ex)
            {
                licenseResponse = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, appGUID);
                EventLogger.Write(1, 35, StringTable.Resolve(17885), licenseResponse);
            }
        }
        catch (Exception ex)
        {
            licenseResponse = ExceptionFormatter.Format(ex);
            // As in the other template methods, codes 35 and 40 are shared, and the StringTable
            // context string identifies this operation in the log.
            EventLogger.Write(1, 40, StringTable.Resolve(17885), licenseResponse);
        }

        return retVal;
    }
}
