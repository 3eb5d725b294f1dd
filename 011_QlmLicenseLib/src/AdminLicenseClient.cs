/*
 * Sends administrative requests to a licensing server and reduces each reply to a success flag, a
 * message, or data returned through out and ref parameters. Each public method follows the same
 * steps: call SetupLicensing, store the server URL in DefaultWebServiceUrl, often encrypt one
 * argument, then call either a REST helper or a SOAP proxy, depending on IsRestUrl. The reply
 * string always goes through ParseResults, whose flag becomes the result in most methods. Caught
 * WebExceptions become text through HandleWebException and other exceptions through
 * ExceptionUtils; both are logged at medium severity, so failures normally come back as values
 * rather than exceptions. Every call rewrites instance state, so one instance keeps the URL of the
 * last call made through it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.XtraEditors;
using DevExpress.XtraBars;


/// <summary>
/// Adds server-side administration calls to the license base class. It uses that class's members
/// (SetupLicensing, CreateQlmService, wsUtils, ParseResults and the Rest* helpers), so its
/// behaviour depends on the keys and product data already set on the instance.
/// </summary>
class AdminLicenseClient : QlmLicenseLib.QlmLicense
{
    private const string QlmAdminLicense = "QlmAdminLicense";

    public AdminLicenseClient()
    {
    }

    /// <summary>
    /// Makes a client that presents the same identity as an existing license. It copies the
    /// communication, admin and public keys, then defines the same product ID, name, version,
    /// encryption key and GUID. Requests built by this instance are then encrypted and identified
    /// the same way as requests from the source license.
    /// </summary>
    public AdminLicenseClient(QlmLicenseLib.QlmLicense license)
    {
        this.CommunicationEncryptionKey = license.CommunicationEncryptionKey;
        this.AdminEncryptionKey = license.AdminEncryptionKey;
        this.PublicKey = license.PublicKey;
        // The product is defined after the keys are copied, so when DefineProduct runs the
        // instance already holds the source license's keys.
        this.DefineProduct(license.ProductID, license.ProductName, license.MajorVersion, license.MinorVersion, license.EncryptionKey, license.GUID);
    }

    #region QlmWeb Service Methods

    /// <summary>
    /// Thin wrapper around QueryServiceData with a fixed data-type key. Its success flag, data set
    /// and error text are exactly those of that call.
    /// </summary>
    public bool TryReadLicenseInfo(string serverUrl, out string dataSet, out string errorMsg)
    {
        return QueryServiceData(serverUrl, StringTable.Lookup(76212), out dataSet, out errorMsg);
    }

    /// <summary>
    /// Fetches one kind of server data set, chosen by dataType, and returns true only when
    /// ParseResults accepts the server's result string. On the REST path dataType is passed
    /// straight to the helper. On the SOAP path dataType picks one request/response pair from a
    /// fixed chain of comparisons. The data set XML comes back in dataSet and any failure text in
    /// errorMsg.
    /// </summary>
    public bool QueryServiceData(string serverUrl, string dataType, out string dataSet, out string errorMsg)
    {
        // Both out parameters start empty, so an early failure returns empty strings rather than
        // leaving them unset. Callers can test errorMsg for emptiness after a false result.
        dataSet = string.Empty;
        errorMsg = string.Empty;

        bool result = false;
        string strResult = string.Empty;

        try
        {
            //1. Setup Licensing;
            SetupLicensing();
            // This is instance state. Every method here overwrites it, so it always holds the URL
            // of the most recent call on this object.
            DefaultWebServiceUrl = serverUrl;

            try
            {
                if (IsRestUrl(serverUrl))
                {
                    // The REST helper gets the full dataType and fills dataSet by reference. The
                    // string it returns is the result text that ParseResults judges below.
                    strResult = RestGetDataSetSchema(GetRestUrl(serverUrl), dataType, ref dataSet);
                }
                else
                {
                    //2. Send WEB Request;
                    QlmLicenseLib.QlmWebService.QlmService webService = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);

                    // The comparisons run in order, and the first match decides the SOAP
                    // operation. Two different keys share the license-info request. If dataType
                    // matches none of the keys, no request is sent and strResult stays empty, so
                    // the outcome depends on how ParseResults treats an empty string.
                    if (dataType == StringTable.Lookup(75867) || dataType == StringTable.Lookup(76604))
                    {
                        // dataSet is still the empty string set above, so each request carries an
                        // empty placeholder. Its response then replaces dataSet together with the
                        // result text.
                        QlmAspService.GetLicenseInfoSchemaRequest wbRequest = QlmLicenseLib.QlmWebServiceUtils.GetLicenseInfoByActivationKeySchemaRequest(QlmLicenseLib.QlmWebServiceUtils.soapExtension, dataSet);
                        QlmAspService.GetLicenseInfoSchemaResponse wbResponse = QlmLicenseLib.QlmWebServiceUtils.GetLicenseInfoByActivationKeySchemaResponse(webService.GetLicenseInfoByActivationKeySchema(wbRequest));
                        dataSet = wbResponse.dataSet;
                        strResult = wbResponse.result;
                    }
                    else if (dataType == StringTable.Lookup(76575))
                    {
                        QlmAspService.GetCustomersSchemaRequest wbRequest = QlmLicenseLib.QlmWebServiceUtils.GetCustomersBySchemaRequest(QlmLicenseLib.QlmWebServiceUtils.soapExtension, dataSet);
                        QlmAspService.GetCustomersSchemaResponse wbResponse = QlmLicenseLib.QlmWebServiceUtils.GetCustomersBySchemaResponse(webService.GetCustomersBySchema(wbRequest));
                        dataSet = wbResponse.dataSet;
                        strResult = wbResponse.result;
                    }
                    else if (dataType == StringTable.Lookup(76783))
                    {
                        QlmAspService.GetActivationAttemptsSchemaRequest wbRequest = QlmLicenseLib.QlmWebServiceUtils.GetActivationAttemptsBySchemaRequest(QlmLicenseLib.QlmWebServiceUtils.soapExtension, dataSet);
                        QlmAspService.GetActivationAttemptsSchemaResponse wbResponse = QlmLicenseLib.QlmWebServiceUtils.GetActivationAttemptsBySchemaResponse(webService.GetActivationAttemptsBySchema(wbRequest));
                        dataSet = wbResponse.dataSet;
                        strResult = wbResponse.result;
                    }
                    else if (dataType == StringTable.Lookup(76793))
                    {
                        QlmAspService.GetAnalyticsInstallsSchemaRequest wsRequest = QlmLicenseLib.QlmWebServiceUtils.GetAnalyticsInstallsBySchemaRequest(QlmLicenseLib.QlmWebServiceUtils.soapExtension, dataSet);
                        QlmAspService.GetAnalyticsInstallsSchemaResponse wsResponse = QlmLicenseLib.QlmWebServiceUtils.GetAnalyticsInstallsBySchemaResponse(webService.GetAnalyticsInstallsBySchema(wsRequest));
                        dataSet = wsResponse.dataSet;
                        strResult = wsResponse.result;
                    }
                    else if (dataType == StringTable.Lookup(76716))
                    {
                        QlmAspService.GetAuditTrailSchemaRequest wsRequest = QlmLicenseLib.QlmWebServiceUtils.GetAuditTrailSchemaBySchemaRequest(QlmLicenseLib.QlmWebServiceUtils.soapExtension, dataSet);
                        QlmAspService.GetAuditTrailSchemaResponse wbResponse = QlmLicenseLib.QlmWebServiceUtils.GetAuditTrailSchemaBySchemaResponse(webService.GetAuditTrailBySchema(wsRequest));
                        dataSet = wbResponse.dataSet;
                        strResult = wbResponse.result;
                    }
                    else if (dataType == StringTable.Lookup(76672))
                    {
                        QlmAspService.GetLicenseHistoryInfoSchemaRequest wsRequest = QlmLicenseLib.QlmWebServiceUtils.GetLicenseHistoryInfoByActivationKeySchemaRequest(QlmLicenseLib.QlmWebServiceUtils.soapExtension, dataSet);
                        QlmAspService.GetLicenseHistoryInfoSchemaResponse wbResponse = QlmLicenseLib.QlmWebServiceUtils.GetLicenseHistoryInfoByActivationKeySchemaResponse(webService.GetLicenseHistoryInfoByActivationKeySchema(wsRequest));
                        dataSet = wbResponse.dataSet;
                        strResult = wbResponse.result;
                    }
                    else if (dataType == StringTable.Lookup(76698))
                    {
                        QlmAspService.GetIllegalComputersSchemaRequest wbRequest = QlmLicenseLib.QlmWebServiceUtils.GetIllegalComputersBySchemaRequest(QlmLicenseLib.QlmWebServiceUtils.soapExtension, dataSet);
                        QlmAspService.GetIllegalComputersSchemaResponse wbResponse = QlmLicenseLib.QlmWebServiceUtils.GetIllegalComputersBySchemaResponse(webService.GetIllegalComputersBySchema(wbRequest));
                        dataSet = wbResponse.dataSet;
                        strResult = wbResponse.result;
                    }
                    else if (dataType == StringTable.Lookup(76359))
                    {
                        QlmAspService.GetActivationLogSchemaRequest webRequest = QlmLicenseLib.QlmWebServiceUtils.GetActivationLogByActivationKeyBySchemaRequest(QlmLicenseLib.QlmWebServiceUtils.soapExtension, dataSet);
                        QlmAspService.GetActivationLogSchemaResponse webResponse = QlmLicenseLib.QlmWebServiceUtils.GetActivationLogByActivationKeyBySchemaResponse(webService.GetActivationLogByActivationKeyBySchema(webRequest));
                        dataSet = webResponse.dataSet;
                        strResult = webResponse.result;
                    }
                }

                //3. Parse Response;
                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.QlmLicenseInfo();
                // The license info built here is only a target for ParseResults and is then
                // discarded. The caller sees only the boolean and any message ParseResults writes
                // into errorMsg.
                result = ParseResults(strResult, ref licenseInfo, ref errorMsg);
            }
            catch (System.Net.WebException we)
            {
                // Only network failures thrown inside the inner try land here. HandleWebException
                // is given both the globally configured service URL and this call's URL so it can
                // build the message. The method then returns false.
                errorMsg = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 5, StringTable.Lookup(76374), errorMsg);
            }
        }
        catch (Exception x)
        {
            // Catches everything else, including failures in SetupLicensing, which runs outside
            // the inner try. Each method pairs two log codes, here 5 and 10, to tell an inner
            // network failure from a general one.
            errorMsg = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 10, StringTable.Lookup(76374), errorMsg);
        }
        return result;
    }

    /// <summary>
    /// Same as TryReadLicenseInfo but with a different data-type key. Whether that key leads to a
    /// request on the SOAP path depends on whether it matches one of the branches in
    /// QueryServiceData.
    /// </summary>
    public bool TryReadSettings(string serverUrl, out string dataSet, out string errorMsg)
    {
        return QueryServiceData(serverUrl, StringTable.Lookup(77422), out dataSet, out errorMsg);
    }

    /// <summary>
    /// Fetches the customer data set through SOAP only. Unlike QueryServiceData there is no
    /// IsRestUrl check, so a REST URL is still handed to CreateQlmService. Returns true only when
    /// ParseResults accepts the result, with the XML in strDataset.
    /// </summary>
    public bool GetCustomersInfo2(string serverUrl, out string strDataset, out string errorMsg)
    {
        strDataset = string.Empty;
        errorMsg = string.Empty;

        bool result = false;

        try
        {
            string strResult = string.Empty;

            //1. Setup Licensing;
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                //2. Send Request;
                QlmLicenseLib.QlmWebService.QlmService webservice = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);

                // strDataset is empty at this point, so the request carries an empty data set,
                // which the response overwrites.
                QlmAspService.GetCustomersSchemaRequest wbRequest = QlmLicenseLib.QlmWebServiceUtils.GetCustomersBySchemaRequest(QlmLicenseLib.QlmWebServiceUtils.soapExtension, strDataset);
                QlmAspService.GetCustomersSchemaResponse wbResponse = QlmLicenseLib.QlmWebServiceUtils.GetCustomersBySchemaResponse(webservice.GetCustomersBySchema(wbRequest));

                strDataset = wbResponse.dataSet;
                strResult = wbResponse.result;

                //3. Parse Result;
                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.QlmLicenseInfo();
                result = ParseResults(strResult, ref licenseInfo, ref errorMsg);
            }
            catch (System.Net.WebException we)
            {
                errorMsg = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 15, StringTable.Lookup(77339), errorMsg);
            }
        }
        catch (Exception x)
        {
            errorMsg = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 20, StringTable.Lookup(77339), errorMsg);
        }
        return result;
    }

    /// <summary>
    /// Runs a caller-supplied query on the server and returns the resulting data set. The query
    /// text is encrypted with the communication key before either transport sends it. Success is
    /// again decided only by ParseResults on the returned result string.
    /// </summary>
    public bool ActivateWithKey(string serverUrl, string query, out string strDataSet, out string errorMsg)
    {
        bool result = false;
        strDataSet = string.Empty;
        errorMsg = string.Empty;
        string strResult = string.Empty;

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                // Encryption happens inside the inner try, so an encryption failure is not a
                // WebException. It falls through to the outer catch and is logged with code 183
                // rather than 182.
                string encryptedQuery = wsUtils.Encrypt(query, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (IsRestUrl(serverUrl))
                {
                    // The REST helper fills strDataSet by reference and returns the result text.
                    // The SOAP branch below gets both from fields of the response object instead.
                    strResult = RestGetDataSet(GetRestUrl(serverUrl), encryptedQuery, ref strDataSet);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService webService = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);
                    QlmAspService.GetDataSetSchemaRequest wsRequest = QlmLicenseLib.QlmWebServiceUtils.GetDataSetSchemaRequest(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedQuery, strDataSet);
                    QlmAspService.GetDataSetSchemaResponse wsResponse = QlmLicenseLib.QlmWebServiceUtils.GetDataSetSchemaResponse(webService.GetDataSetSchema(wsRequest));
                    strDataSet = wsResponse.dataSet;
                    strResult = wsResponse.result;
                }

                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.QlmLicenseInfo();
                result = ParseResults(strResult, ref licenseInfo, ref errorMsg);
            }
            catch (System.Net.WebException we)
            {
                errorMsg = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 182, StringTable.Lookup(73995), errorMsg);
            }
        }
        catch (Exception x)
        {
            errorMsg = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 183, StringTable.Lookup(73995), errorMsg);
        }
        return result;
    }

    /// <summary>
    /// Looks up all licenses for one activation key. It builds a filter by wrapping the key between
    /// two fixed strings, asks GetDataSetEx for the matching rows, and, if ParseResults accepts the
    /// result, parses the XML into license objects. licenses stays null unless that parse step is
    /// reached.
    /// </summary>
    public bool GetLicenseList(string serverUrl, string activationKey, out List<QlmLicenseLib.ILicenseInfo> licenses, out string errorMsg)
    {
        bool result = false;
        string strResult = string.Empty;
        errorMsg = string.Empty;
        // Null, not an empty list, marks that no list was produced. Callers must check for null
        // whenever the method returns false.
        licenses = null;

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                string dataSetXml = string.Empty;
                // The activation key is placed into the filter text exactly as given, so its
                // characters become part of the filter string sent to the server.
                string filter = StringTable.Lookup(73757) + activationKey + StringTable.Lookup(73967);
                // Unlike most methods here, this one has no REST/SOAP branch of its own. Transport
                // choice is left to GetDataSetEx, which writes both the XML and the result string
                // through its ref arguments.
                GetDataSetEx(serverUrl, StringTable.Lookup(74619), filter, 1, string.Empty, string.Empty, ref dataSetXml, ref strResult);

                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.QlmLicenseInfo();
                bool parsed = ParseResults(strResult, ref licenseInfo, ref errorMsg);
                if (parsed)
                {
                    // ParseLicenseInfoList may also write errorMsg. A true result can therefore
                    // come back with a message if the XML could not be fully turned into licenses.
                    licenses = QlmLicenseLib.QlmLicenseInfo.ParseLicenseInfoList(dataSetXml, ref errorMsg);
                }
                // The result reflects only the ParseResults check, set after the list step. An
                // exception thrown by ParseLicenseInfoList skips this assignment and leaves the
                // result false.
                result = parsed;
            }
            catch (System.Net.WebException we)
            {
                errorMsg = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 175, StringTable.Lookup(74572), errorMsg);
            }
        }
        catch (Exception x)
        {
            errorMsg = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 180, StringTable.Lookup(74572), errorMsg);
        }
        return result;
    }

    /// <summary>
    /// Sends raw license-file bytes to the server. Only a fixed key string is encrypted; the byte
    /// array itself is passed unchanged to either transport. The boolean is whatever ParseResults
    /// makes of the server's reply.
    /// </summary>
    public bool UploadLicenseFile(string serverUrl, byte[] data, out string errorMsg)
    {
        bool result = false;
        errorMsg = string.Empty;
        string strResult = string.Empty;

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                // The encrypted value is a constant from the string table, not anything from the
                // caller. It goes with the upload as the service's key argument.
                string encryptedKey = wsUtils.Encrypt(StringTable.Lookup(74280), wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (IsRestUrl(serverUrl))
                {
                    strResult = RestUploadLicenseFile(GetRestUrl(serverUrl), encryptedKey, data);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService webService = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);
                    // The SOAP response is reduced to its result field at once; no other part of
                    // the response is kept.
                    strResult = QlmLicenseLib.QlmWebServiceUtils.GetUploadLicenseFileResponse(webService.UploadLicenseFile(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedKey, data)).result;
                }

                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.QlmLicenseInfo();
                result = ParseResults(strResult, ref licenseInfo, ref errorMsg);
            }
            catch (System.Net.WebException we)
            {
                errorMsg = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 25, StringTable.Lookup(74464), errorMsg);
            }
        }
        catch (Exception x)
        {
            errorMsg = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 30, StringTable.Lookup(74464), errorMsg);
        }
        return result;
    }

    /// <summary>
    /// Downloads the server's e-mail templates into the caller's byte array, which is passed by
    /// reference. On the SOAP path the array is sent in the request and then replaced by the
    /// response's array. On the REST path the helper updates it through its ref argument.
    /// </summary>
    public bool DownloadEmailTemplates(string serverUrl, ref byte[] emailTemplates, out string errorMsg)
    {
        bool result = false;
        errorMsg = string.Empty;
        string strResult = string.Empty;

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                string encryptedKey = wsUtils.Encrypt(StringTable.Lookup(75018), wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (IsRestUrl(serverUrl))
                {
                    strResult = RestDownloadEmailTemplates(GetRestUrl(serverUrl), encryptedKey, ref emailTemplates);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService webService = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);
                    QlmAspService.DownloadEmailTemplatesRequest wsRequest = QlmLicenseLib.QlmWebServiceUtils.GetDownloadEmailTemplatesRequest(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedKey, emailTemplates);
                    QlmAspService.DownloadEmailTemplatesResponse wsResponse = QlmLicenseLib.QlmWebServiceUtils.GetDownloadEmailTemplatesResponse(webService.DownloadEmailTemplates(wsRequest));
                    // The caller's variable is replaced here, even if ParseResults later rejects
                    // the result. A false return can therefore still come with a changed array.
                    emailTemplates = wsResponse.emailTemplates;
                    strResult = wsResponse.result;
                }

                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.QlmLicenseInfo();
                result = ParseResults(strResult, ref licenseInfo, ref errorMsg);
            }
            catch (System.Net.WebException we)
            {
                errorMsg = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 35, StringTable.Lookup(75146), errorMsg);
            }
        }
        catch (Exception x)
        {
            errorMsg = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 40, StringTable.Lookup(75146), errorMsg);
        }
        return result;
    }

    /// <summary>
    /// Fetches the template names into templateNames by reference. As with the template download,
    /// the SOAP path sends the current value and overwrites it with the response field, while the
    /// REST helper fills it directly. Success is decided by ParseResults.
    /// </summary>
    public bool GetEmailTemplateNames(string serverUrl, ref string templateNames, out string errorMsg)
    {
        bool result = false;
        errorMsg = string.Empty;
        string strResult = string.Empty;

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                string encryptedKey = wsUtils.Encrypt(StringTable.Lookup(73422), wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (IsRestUrl(serverUrl))
                {
                    strResult = RestDownloadEmailTemplatesNames(GetRestUrl(serverUrl), encryptedKey, ref templateNames);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService webService = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);
                    QlmAspService.DownloadEmailTemplatesNamesRequest wsRequest = QlmLicenseLib.QlmWebServiceUtils.GetDownloadEmailTemplatesNamesRequest(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedKey, templateNames);
                    QlmAspService.DownloadEmailTemplatesNamesResponse wsResponse = QlmLicenseLib.QlmWebServiceUtils.GetDownloadEmailTemplatesNamesResponse(webService.DownloadEmailTemplatesNames(wsRequest));
                    // Assigned before parsing, so the caller's string changes whenever a SOAP
                    // response arrives, whatever the result string says.
                    templateNames = wsResponse.emailTemplatesNames;
                    strResult = wsResponse.result;
                }

                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.QlmLicenseInfo();
                result = ParseResults(strResult, ref licenseInfo, ref errorMsg);
            }
            catch (System.Net.WebException we)
            {
                errorMsg = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 35, StringTable.Lookup(73389), errorMsg);
            }
        }
        catch (Exception x)
        {
            errorMsg = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 40, StringTable.Lookup(73389), errorMsg);
        }
        return result;
    }

    /// <summary>
    /// Asks the server to send a mail. Only the recipient is encrypted; subject and body travel as
    /// given on both transports. The return value is ParseResults' verdict on the server's reply,
    /// with its message in errorMsg.
    /// </summary>
    public bool SendMailMessage(string serverUrl, string recipient, string subject, string body, out string errorMsg)
    {
        bool result = false;
        errorMsg = string.Empty;
        string strResult = string.Empty;

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                string encryptedRecipient = wsUtils.Encrypt(recipient, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (IsRestUrl(serverUrl))
                {
                    strResult = RestSendMail(GetRestUrl(serverUrl), encryptedRecipient, subject, body);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService webService = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);
                    QlmAspService.SendMailResponse wsResponse = QlmLicenseLib.QlmWebServiceUtils.GetSendMailResponse(webService.SendMail(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedRecipient, subject, body));
                    strResult = wsResponse.result;
                }

                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.QlmLicenseInfo();
                result = ParseResults(strResult, ref licenseInfo, ref errorMsg);
            }
            catch (System.Net.WebException we)
            {
                errorMsg = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 35, StringTable.Lookup(70059), errorMsg);
            }
        }
        catch (Exception x)
        {
            errorMsg = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 40, StringTable.Lookup(70059), errorMsg);
        }
        return result;
    }

    /// <summary>
    /// Sends one encrypted value to the server's remote-info operation and returns true when
    /// ParseResults accepts the reply. The reply's content is not passed back beyond that flag and
    /// errorMsg.
    /// </summary>
    public bool GetRemoteInfo(string serverUrl, string value, out string errorMsg)
    {
        bool result = false;
        errorMsg = string.Empty;
        string strResult = string.Empty;

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                string encryptedValue = wsUtils.Encrypt(value, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (IsRestUrl(serverUrl))
                {
                    strResult = RestGetRemoteInfo(GetRestUrl(serverUrl), encryptedValue);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService webService = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);
                    // Unlike the other SOAP branches, the response is read through a Result
                    // property directly on the service call, without a QlmWebServiceUtils response
                    // wrapper.
                    strResult = webService.GetRemoteInfo(encryptedValue).Result;
                }

                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.QlmLicenseInfo();
                result = ParseResults(strResult, ref licenseInfo, ref errorMsg);
            }
            catch (System.Net.WebException we)
            {
                errorMsg = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 25, StringTable.Lookup(69802), errorMsg);
            }
        }
        catch (Exception x)
        {
            errorMsg = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 30, StringTable.Lookup(69802), errorMsg);
        }
        return result;
    }

    /// <summary>
    /// Repairs a license and returns an error string instead of a flag: empty when ParseResults
    /// accepts the reply, otherwise the parse or exception message. The raw server reply also comes
    /// back in the response out parameter. The activation key is sent unencrypted, and
    /// repairOptions travels as its integer value.
    /// </summary>
    public string RepairLicense(string serverUrl, string activationKey, QlmLicenseLib.ERepairOptions repairOptions, out string response)
    {
        response = string.Empty;
        string errorMsg = string.Empty;

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                if (IsRestUrl(serverUrl))
                {
                    // The REST helper's return value is stored as the response itself. The same
                    // string is then handed to ParseResults below.
                    response = RestRepairLicense(GetRestUrl(serverUrl), activationKey, (int)repairOptions);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService webService = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);
                    try
                    {
                        // This is the only SOAP call in the class wrapped in its own try, because
                        // it has a fallback route.
                        response = QlmLicenseLib.QlmWebServiceUtils.GetRepairLicenseResponse(webService.RepairLicense(QlmLicenseLib.QlmWebServiceUtils.soapExtension, activationKey, (int)repairOptions)).response;
                    }
                    catch (AggregateException ae)
                    {
                        // Only an AggregateException with exactly this HResult triggers the
                        // fallback. Any other AggregateException is caught and dropped, leaving
                        // response empty for the parse step below.
                        if (ae.HResult == -2146233088)
                        {
                            // The legacy operation takes only the activation key, so on this route
                            // repairOptions are not sent to the server.
                            response = QlmLicenseLib.QlmWebServiceUtils.GetRepairLicenseLegacyResponse(webService.RepairLicenseLegacy(QlmLicenseLib.QlmWebServiceUtils.soapExtension, activationKey)).response;
                        }
                    }
                }

                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.QlmLicenseInfo();
                // ParseResults writes its own message into errorMsg when it fails. On success the
                // string is cleared, so an empty return is the success signal.
                if (ParseResults(response, ref licenseInfo, ref errorMsg))
                {
                    errorMsg = string.Empty;
                }
            }
            catch (System.Net.WebException we)
            {
                // This method uses the plain exception message for network failures, not
                // HandleWebException as the other methods do.
                errorMsg = ExceptionUtils.GetExceptionMessage(we);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 45, StringTable.Lookup(70169), errorMsg);
            }
        }
        catch (Exception x)
        {
            errorMsg = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 50, StringTable.Lookup(70169), errorMsg);
        }
        // Examples: a reply accepted by ParseResults gives "", and a dropped network connection
        // gives the WebException's message.
        return errorMsg;
    }

    /// <summary>
    /// Resets the activation tied to one key. The key is encrypted with the communication key
    /// before sending, and the method returns true only when ParseResults accepts the server's
    /// response field.
    /// </summary>
    public bool ResetActivation(string serverUrl, string activationKey, out string errorMsg)
    {
        bool result = false;
        errorMsg = string.Empty;
        string strResult = string.Empty;

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                string encryptedKey = wsUtils.Encrypt(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (IsRestUrl(serverUrl))
                {
                    strResult = RestResetActivation(GetRestUrl(serverUrl), encryptedKey);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService webService = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);
                    strResult = QlmLicenseLib.QlmWebServiceUtils.GetResetActivationResponse(webService.ResetActivation(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedKey)).response;
                }

                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.QlmLicenseInfo();
                result = ParseResults(strResult, ref licenseInfo, ref errorMsg);
            }
            catch (System.Net.WebException we)
            {
                errorMsg = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 55, StringTable.Lookup(70758), errorMsg);
            }
        }
        catch (Exception x)
        {
            errorMsg = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 60, StringTable.Lookup(70758), errorMsg);
        }
        return result;
    }

    /// <summary>
    /// Sends a license count to the server as encrypted text. Example: a count of 25 becomes the
    /// string "25" through ToString, is encrypted, and goes out as the operation's only data
    /// argument. The server's reply is judged by ParseResults.
    /// </summary>
    public bool ApplyLicenseCount(string serverUrl, int count, out string errorMsg)
    {
        bool result = false;
        errorMsg = string.Empty;
        string strResult = string.Empty;

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                // The number travels as text, so the server side must parse it back; negative or
                // zero counts are not checked here.
                string encryptedCount = wsUtils.Encrypt(count.ToString(), wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (IsRestUrl(serverUrl))
                {
                    strResult = RestApplyLicenseCount(GetRestUrl(serverUrl), encryptedCount);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService webService = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);
                    strResult = QlmLicenseLib.QlmWebServiceUtils.GetApplyLicenseCountResponse(webService.ApplyLicenseCount(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedCount)).response;
                }

                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.QlmLicenseInfo();
                result = ParseResults(strResult, ref licenseInfo, ref errorMsg);
            }
            catch (System.Net.WebException we)
            {
                errorMsg = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 55, StringTable.Lookup(71607), errorMsg);
            }
        }
        catch (Exception x)
        {
            errorMsg = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 60, StringTable.Lookup(71607), errorMsg);
        }
        return result;
    }

    /// <summary>
    /// Clears the server's data for one license key, which is encrypted before sending. The shape
    /// matches ResetActivation: one encrypted argument, a response string, and a ParseResults
    /// verdict.
    /// </summary>
    public bool ClearLicenseData(string serverUrl, string activationKey, out string errorMsg)
    {
        bool result = false;
        errorMsg = string.Empty;
        string strResult = string.Empty;

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                string encryptedKey = wsUtils.Encrypt(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (IsRestUrl(serverUrl))
                {
                    strResult = RestClearLicenseData(GetRestUrl(serverUrl), encryptedKey);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService webService = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);
                    strResult = QlmLicenseLib.QlmWebServiceUtils.GetClearLicenseDataResponse(webService.ClearLicenseData(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedKey)).response;
                }

                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.QlmLicenseInfo();
                result = ParseResults(strResult, ref licenseInfo, ref errorMsg);
            }
            catch (System.Net.WebException we)
            {
                errorMsg = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 65, StringTable.Lookup(71206), errorMsg);
            }
        }
        catch (Exception x)
        {
            errorMsg = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 70, StringTable.Lookup(71206), errorMsg);
        }
        return result;
    }

    /// <summary>
    /// Sends one encrypted value to the server's problem-report operation. The value is treated as
    /// a single opaque string, and the result is the ParseResults verdict on the reply.
    /// </summary>
    public bool ReportLicenseProblem(string serverUrl, string value, out string errorMsg)
    {
        bool result = false;
        errorMsg = string.Empty;
        string strResult = string.Empty;

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                string encryptedValue = wsUtils.Encrypt(value, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (IsRestUrl(serverUrl))
                {
                    strResult = RestReportLicenseProblem(GetRestUrl(serverUrl), encryptedValue);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService webService = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);
                    strResult = QlmLicenseLib.QlmWebServiceUtils.GetReportLicenseProblemResponse(webService.ReportLicenseProblem(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedValue)).response;
                }

                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.QlmLicenseInfo();
                result = ParseResults(strResult, ref licenseInfo, ref errorMsg);
            }
            catch (System.Net.WebException we)
            {
                errorMsg = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 65, StringTable.Lookup(71423), errorMsg);
            }
        }
        catch (Exception x)
        {
            errorMsg = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 70, StringTable.Lookup(71423), errorMsg);
        }
        return result;
    }

    /// <summary>
    /// Sends an administrator notification. Only the recipient is encrypted; subject, body and
    /// priority go as given. Priority is an int passed unchanged on both transports, with no range
    /// check here.
    /// </summary>
    public bool NotifyAdministrator(string serverUrl, string recipient, string subject, string body, int priority, out string errorMsg)
    {
        bool result = false;
        errorMsg = string.Empty;
        string strResult = string.Empty;

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                string encryptedRecipient = wsUtils.Encrypt(recipient, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (IsRestUrl(serverUrl))
                {
                    strResult = RestNotifyAdministrator(GetRestUrl(serverUrl), encryptedRecipient, subject, body, priority);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService webService = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);
                    strResult = QlmLicenseLib.QlmWebServiceUtils.GetNotifyAdministratorResponse(webService.NotifyAdministrator(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedRecipient, subject, body, priority)).response;
                }

                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.QlmLicenseInfo();
                result = ParseResults(strResult, ref licenseInfo, ref errorMsg);
            }
            catch (System.Net.WebException we)
            {
                errorMsg = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 165, StringTable.Lookup(68565), errorMsg);
            }
        }
        catch (Exception x)
        {
            errorMsg = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 170, StringTable.Lookup(68565), errorMsg);
        }
        return result;
    }

    /// <summary>
    /// Asks the server for its product list, but only the success flag reaches the caller. The
    /// results string is consumed by ParseResults into a local license info object and then
    /// discarded.
    /// </summary>
    public bool GetProductList(string serverUrl, out string errorMsg)
    {
        bool result = false;
        errorMsg = string.Empty;
        string strResult = string.Empty;

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                if (IsRestUrl(serverUrl))
                {
                    strResult = RestGetProductList(GetRestUrl(serverUrl));
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService webService = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);
                    strResult = QlmLicenseLib.QlmWebServiceUtils.GetProductListResponse(webService.GetProductList(QlmLicenseLib.QlmWebServiceUtils.soapExtension)).results;
                }

                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.QlmLicenseInfo();
                result = ParseResults(strResult, ref licenseInfo, ref errorMsg);
            }
            catch (System.Net.WebException we)
            {
                errorMsg = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 75, StringTable.Lookup(68185), errorMsg);
            }
        }
        catch (Exception x)
        {
            errorMsg = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 80, StringTable.Lookup(68185), errorMsg);
        }
        return result;
    }

    /// <summary>
    /// Same pattern as GetProductList, for product names: the reply string only decides the
    /// boolean, and errorMsg carries any parse message.
    /// </summary>
    public bool GetProductNames(string serverUrl, out string errorMsg)
    {
        bool result = false;
        errorMsg = string.Empty;
        string strResult = string.Empty;

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                if (IsRestUrl(serverUrl))
                {
                    strResult = RestGetProductNames(GetRestUrl(serverUrl));
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService webService = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);
                    strResult = QlmLicenseLib.QlmWebServiceUtils.GetProductNamesResponse(webService.GetProductNames(QlmLicenseLib.QlmWebServiceUtils.soapExtension)).results;
                }

                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.QlmLicenseInfo();
                result = ParseResults(strResult, ref licenseInfo, ref errorMsg);
            }
            catch (System.Net.WebException we)
            {
                errorMsg = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 85, StringTable.Lookup(68874), errorMsg);
            }
        }
        catch (Exception x)
        {
            errorMsg = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 90, StringTable.Lookup(68874), errorMsg);
        }
        return result;
    }

    /// <summary>
    /// Same pattern for customer names. No argument is sent beyond the optional SOAP extension, and
    /// the names themselves are not returned to the caller.
    /// </summary>
    public bool GetCustomerNames(string serverUrl, out string errorMsg)
    {
        bool result = false;
        errorMsg = string.Empty;
        string strResult = string.Empty;

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                if (IsRestUrl(serverUrl))
                {
                    strResult = RestGetCustomerNames(GetRestUrl(serverUrl));
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService webService = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);
                    strResult = QlmLicenseLib.QlmWebServiceUtils.GetCustomerNamesResponse(webService.GetCustomerNames(QlmLicenseLib.QlmWebServiceUtils.soapExtension)).results;
                }

                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.QlmLicenseInfo();
                result = ParseResults(strResult, ref licenseInfo, ref errorMsg);
            }
            catch (System.Net.WebException we)
            {
                errorMsg = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 95, StringTable.Lookup(68655), errorMsg);
            }
        }
        catch (Exception x)
        {
            errorMsg = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 100, StringTable.Lookup(68655), errorMsg);
        }
        return result;
    }

    /// <summary>
    /// Sends an e-mail with both recipient and message encrypted before either transport is chosen.
    /// The boolean again comes only from ParseResults on the reply.
    /// </summary>
    public bool SendEmail(string serverUrl, string recipient, string message, out string errorMsg)
    {
        bool result = false;
        errorMsg = string.Empty;
        string strResult = string.Empty;

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                string encryptedRecipient = wsUtils.Encrypt(recipient, recipient, encryptionEncoding);
                string encryptedMessage = wsUtils.Encrypt(message, message, encryptionEncoding);

                if (IsRestUrl(serverUrl))
                {
                    strResult = RestSendEmail(GetRestUrl(serverUrl), encryptedRecipient, encryptedMessage);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService webService = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);
                    strResult = QlmLicenseLib.QlmWebServiceUtils.GetSendEmailResponse(webService.SendEmail(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedRecipient, encryptedMessage)).results;
                }

                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.QlmLicenseInfo();
                result = ParseResults(strResult, ref licenseInfo, ref errorMsg);
            }
            catch (System.Net.WebException we)
            {
                errorMsg = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 105, StringTable.Lookup(69472), errorMsg);
            }
        }
        catch (Exception x)
        {
            errorMsg = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 110, StringTable.Lookup(69472), errorMsg);
        }
        return result;
    }

    /// <summary>
    /// Returns the number of portal CALs the server reports for this machine, or -1. The machine
    /// name is encrypted and sent. The count is returned without checking the ParseResults verdict,
    /// so errorMsg is the only sign that the reply was rejected.
    /// </summary>
    public int GetNumberOfPortalCals(string serverUrl, out string errorMsg)
    {
        errorMsg = string.Empty;
        string strResult = string.Empty;
        // -1 is the value returned when no count arrives. That happens on any exception raised
        // before the response is read, for example a WebException from the SOAP call.
        int numberOfCals = -1;

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                // The machine name comes from the environment, not from a parameter, so the count
                // is always requested for the computer running this code.
                string encryptedName = wsUtils.Encrypt(Environment.MachineName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (IsRestUrl(serverUrl))
                {
                    // The REST helper writes the count through its ref argument and returns the
                    // result text. The SOAP path reads both from the response after the call.
                    strResult = RestGetNumberOfPortalCals(GetRestUrl(serverUrl), encryptedName, ref numberOfCals);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService webService = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);
                    QlmAspService.GetNumberOfPortalCALsRequest wsRequest = QlmLicenseLib.QlmWebServiceUtils.GetNumberOfPortalCALsRequest(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedName, numberOfCals);
                    QlmAspService.GetNumberOfPortalCALsResponse wsResponse = QlmLicenseLib.QlmWebServiceUtils.GetNumberOfPortalCALsResponse(webService.GetNumberOfPortalCALs(wsRequest));
                    strResult = wsResponse.result;
                    numberOfCals = wsResponse.numberOfPortalCALs;
                }

                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.QlmLicenseInfo();
                // The boolean is ignored here; only errorMsg is kept from the parse.
                ParseResults(strResult, ref licenseInfo, ref errorMsg);
            }
            catch (System.Net.WebException we)
            {
                errorMsg = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 115, StringTable.Lookup(69195), errorMsg);
            }
        }
        catch (Exception x)
        {
            errorMsg = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 120, StringTable.Lookup(69195), errorMsg);
        }
        return numberOfCals;
    }

    /// <summary>
    /// Checks the status of a license key on the server. The key is encrypted, and true means
    /// ParseResults accepted the reply; the status details are not passed out beyond errorMsg.
    /// </summary>
    public bool GetLicenseStatus(string serverUrl, string activationKey, out string errorMsg)
    {
        bool result = false;
        errorMsg = string.Empty;
        string strResult = string.Empty;

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                string encryptedKey = wsUtils.Encrypt(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (IsRestUrl(serverUrl))
                {
                    strResult = RestGetLicenseStatus(GetRestUrl(serverUrl), encryptedKey);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService webService = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);
                    strResult = QlmLicenseLib.QlmWebServiceUtils.GetLicenseStatusResponse(webService.GetLicenseStatus(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedKey)).result;
                }

                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.QlmLicenseInfo();
                result = ParseResults(strResult, ref licenseInfo, ref errorMsg);
            }
            catch (System.Net.WebException we)
            {
                errorMsg = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 125, StringTable.Lookup(65728), errorMsg);
            }
        }
        catch (Exception x)
        {
            errorMsg = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 130, StringTable.Lookup(65728), errorMsg);
        }
        return result;
    }

    /// <summary>
    /// Checks activation status for a key in the same way as GetLicenseStatus, with its own server
    /// operation and log codes 135 and 140.
    /// </summary>
    public bool GetActivationStatus(string serverUrl, string activationKey, out string errorMsg)
    {
        bool result = false;
        errorMsg = string.Empty;
        string strResult = string.Empty;

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                string encryptedKey = wsUtils.Encrypt(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (IsRestUrl(serverUrl))
                {
                    strResult = RestGetActivationStatus(GetRestUrl(serverUrl), encryptedKey);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService webService = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);
                    strResult = QlmLicenseLib.QlmWebServiceUtils.GetActivationStatusResponse(webService.GetActivationStatus(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedKey)).result;
                }

                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.QlmLicenseInfo();
                result = ParseResults(strResult, ref licenseInfo, ref errorMsg);
            }
            catch (System.Net.WebException we)
            {
                errorMsg = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 135, StringTable.Lookup(66366), errorMsg);
            }
        }
        catch (Exception x)
        {
            errorMsg = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 140, StringTable.Lookup(66366), errorMsg);
        }
        return result;
    }

    /// <summary>
    /// Refreshes the caller's license info object from the server. ParseResults writes into the
    /// licenseInfo passed by reference, so on success the caller's object or reference holds the
    /// refreshed data. There is no error parameter: failures are only logged and show up as a false
    /// return.
    /// </summary>
    public bool RefreshLicenseInfo(string serverUrl, string activationKey, ref QlmLicenseLib.ILicenseInfo licenseInfo)
    {
        bool result = false;
        string strResult = string.Empty;

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                string encryptedKey = wsUtils.Encrypt(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (IsRestUrl(serverUrl))
                {
                    strResult = RestRefreshLicenseInfo(GetRestUrl(serverUrl), encryptedKey);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService webService = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);
                    strResult = QlmLicenseLib.QlmWebServiceUtils.GetRefreshLicenseInfoResponse(webService.RefreshLicenseInfo(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedKey)).result;
                }

                // The parse message is kept in a local and discarded, so callers cannot see why
                // ParseResults rejected the reply.
                string errorMessage = string.Empty;
                result = ParseResults(strResult, ref licenseInfo, ref errorMessage);
            }
            catch (System.Net.WebException we)
            {
                // The message is built only for the log; nothing of it reaches the caller.
                string errorMsg = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 145, StringTable.Lookup(67519), errorMsg);
            }
        }
        catch (Exception x)
        {
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 150, StringTable.Lookup(67519), ExceptionUtils.GetExceptionMessage(x));
        }
        return result;
    }

    /// <summary>
    /// Validates a license key on the server, with ParseResults filling the caller's licenseInfo.
    /// Failure text goes into licenseInfo.ErrorMessage instead of an out string. licenseInfo must
    /// not be null: both catch blocks write to it, and a null would raise a new exception from
    /// inside the handler.
    /// </summary>
    public bool ValidateLicense2(string serverUrl, string activationKey, ref QlmLicenseLib.ILicenseInfo licenseInfo)
    {
        bool result = false;
        string strResult = string.Empty;

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                string encryptedKey = wsUtils.Encrypt(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (IsRestUrl(serverUrl))
                {
                    strResult = RestValidateLicense(GetRestUrl(serverUrl), encryptedKey);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService webService = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);
                    strResult = QlmLicenseLib.QlmWebServiceUtils.GetValidateLicenseResponse(webService.ValidateLicense(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedKey)).result;
                }

                string errorMessage = string.Empty;
                result = ParseResults(strResult, ref licenseInfo, ref errorMessage);
            }
            catch (System.Net.WebException we)
            {
                // This overwrites whatever ErrorMessage the caller's object held, so after a
                // network failure the object carries only the connection message.
                licenseInfo.ErrorMessage = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 155, StringTable.Lookup(67204), licenseInfo.ErrorMessage);
            }
        }
        catch (Exception x)
        {
            licenseInfo.ErrorMessage = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 160, StringTable.Lookup(67204), licenseInfo.ErrorMessage);
        }
        return result;
    }

    /// <summary>
    /// Asks the server to create a license, sending the value encrypted with the communication key
    /// and the other arguments as given. licenseInfo is created only after the server replies, so
    /// callers get null whenever an exception stops the call earlier. errorMsg is local and only
    /// logged.
    /// </summary>
    public bool CreateLicense(string serverUrl, string value, string features, int productId, int majorVersion, int minorVersion, string options, out QlmLicenseLib.ILicenseInfo licenseInfo)
    {
        bool result = false;
        string errorMsg = string.Empty;
        string strResult = string.Empty;
        // Null marks that no reply was parsed. A non-null licenseInfo with a false result means
        // the server replied but ParseResults rejected it.
        licenseInfo = null;

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                string encryptedValue = wsUtils.Encrypt(value, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (IsRestUrl(serverUrl))
                {
                    strResult = RestCreateLicense(GetRestUrl(serverUrl), encryptedValue, features, productId, majorVersion, minorVersion, options);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService webService = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);
                    strResult = QlmLicenseLib.QlmWebServiceUtils.GetCreateLicenseResponse(webService.CreateLicense(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedValue, features, productId, majorVersion, minorVersion, options)).result;
                }

                // A fresh object per call, filled by ParseResults from the result string.
                licenseInfo = new QlmLicenseLib.QlmLicenseInfo();
                result = ParseResults(strResult, ref licenseInfo, ref errorMsg);
            }
            catch (System.Net.WebException we)
            {
                errorMsg = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 145, StringTable.Lookup(129501), errorMsg);
            }
        }
        catch (Exception x)
        {
            errorMsg = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 150, StringTable.Lookup(129501), errorMsg);
        }
        return result;
    }

    /// <summary>
    /// Same request shape as CreateLicense, but the value is encrypted with the admin key, and
    /// licenseInfo always comes back non-null. On any exception it carries the error message and a
    /// connection-error server code, so callers can inspect the object instead of checking for
    /// null.
    /// </summary>
    public bool CreateLicenseFromServer(string serverUrl, string value, string features, int productId, int majorVersion, int minorVersion, string options, out QlmLicenseLib.ILicenseInfo licenseInfo)
    {
        string errorMsg = string.Empty;
        string strResult = string.Empty;
        bool result = false;
        // Created before any work so that both catch blocks can record the failure on it without a
        // null check.
        licenseInfo = new QlmLicenseLib.QlmLicenseInfo();

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                // The admin key is used here, not the communication key as in CreateLicense; the
                // server must expect this key for this operation.
                string encryptedValue = wsUtils.Encrypt(value, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (IsRestUrl(serverUrl))
                {
                    strResult = RestCreateLicenseFromServer(GetRestUrl(serverUrl), encryptedValue, features, productId, majorVersion, minorVersion, options);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService webService = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);
                    strResult = QlmLicenseLib.QlmWebServiceUtils.GetCreateLicenseFromServerResponse(webService.CreateLicenseFromServer(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedValue, features, productId, majorVersion, minorVersion, options)).result;
                }

                result = ParseResults(strResult, ref licenseInfo, ref errorMsg);
            }
            catch (System.Net.WebException we)
            {
                // A network failure is reported with the plain exception message, not
                // HandleWebException, and tagged as a connection error.
                licenseInfo.ErrorMessage = ExceptionUtils.GetExceptionMessage(we);
                licenseInfo.ServerErrorCode = QlmLicenseLib.EServerErrorCode.ConnectionToServer_Error;
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 146, StringTable.Lookup(128475), ExceptionUtils.GetExceptionMessage(we));
            }
        }
        catch (Exception x)
        {
            // Non-network exceptions, for example from SetupLicensing or encryption, get the same
            // connection-error code, so the code alone cannot tell the two kinds of failure apart.
            licenseInfo.ErrorMessage = ExceptionUtils.GetExceptionMessage(x);
            licenseInfo.ServerErrorCode = QlmLicenseLib.EServerErrorCode.ConnectionToServer_Error;
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 150, StringTable.Lookup(128475), ExceptionUtils.GetExceptionMessage(x));
        }
        return result;
    }

    /// <summary>
    /// Reads all license settings templates from a server table into a list. The list is never
    /// null: it is empty when the call fails, the reply is rejected, or the data set has no rows.
    /// errorMsg says which failure happened.
    /// </summary>
    public List<QlmLicenseLib.QlmLicenseSettingsTemplate> GetLicenseSettingsTemplates(string serverUrl, out string errorMsg)
    {
        errorMsg = string.Empty;
        string strResult = string.Empty;
        // Created up front so every return path hands back a list.
        List<QlmLicenseLib.QlmLicenseSettingsTemplate> templates = new List<QlmLicenseLib.QlmLicenseSettingsTemplate>();

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                string dataSetXml = string.Empty;
                // The empty string is the filter, so all rows of the named table are requested.
                // GetDataSet chooses the transport and fills both ref arguments.
                GetDataSet(serverUrl, StringTable.Lookup(124244), string.Empty, ref dataSetXml, ref strResult);

                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.QlmLicenseInfo();
                if (ParseResults(strResult, ref licenseInfo, ref errorMsg))
                {
                    // An accepted reply with no XML simply leaves the list empty, with no error
                    // message.
                    if (!string.IsNullOrEmpty(dataSetXml))
                    {
                        DataSet ds = QlmLicenseLib.QlmUtils.ConvertXmlToDataSet(dataSetXml);
                        // Only the first table is read. A data set with no tables, or a first
                        // table with no rows, gives an empty list.
                        if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            DataRowCollection rows = ds.Tables[0].Rows;
                            if (rows != null)
                            {
                                foreach (DataRow row in rows)
                                {
                                    QlmLicenseLib.QlmLicenseSettingsTemplate template = new QlmLicenseLib.QlmLicenseSettingsTemplate();
                                    // The id column must already be a boxed int; a different type
                                    // or a database null throws here. The outer catch then returns
                                    // the templates added so far. Example: if the third row fails,
                                    // the caller gets two templates plus an error message.
                                    template.Id = (int)row[StringTable.Lookup(119862)];
                                    template.Name = Convert.ToString(row[StringTable.Lookup(124162)]);
                                    template.Category = Convert.ToString(row[StringTable.Lookup(119834)]);
                                    template.LicenseInfo = Convert.ToString(row[StringTable.Lookup(120052)]);
                                    // Templates keep the row order of the returned table, and
                                    // duplicates are not filtered.
                                    templates.Add(template);
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Net.WebException we)
            {
                errorMsg = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 35, StringTable.Lookup(120013), errorMsg);
            }
        }
        catch (Exception x)
        {
            errorMsg = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 40, StringTable.Lookup(120013), errorMsg);
        }
        return templates;
    }

    /// <summary>
    /// Adds a template on the server. Only the name is encrypted; category and license info go as
    /// given. No id is sent, so the template's Id property plays no part in this call.
    /// </summary>
    public bool AddLicenseSettingsTemplate(string serverUrl, QlmLicenseLib.QlmLicenseSettingsTemplate template, out string errorMsg)
    {
        bool result = false;
        errorMsg = string.Empty;
        string strResult = string.Empty;

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                string encryptedName = wsUtils.Encrypt(template.Name, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (IsRestUrl(serverUrl))
                {
                    // The REST and SOAP paths take the same three values in the same order.
                    strResult = RestAddLicenseSettingsTemplate(GetRestUrl(serverUrl), encryptedName, template.Category, template.LicenseInfo);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService webService = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);
                    QlmAspService.AddLicenseSettingsTemplateResponse wsResponse = QlmLicenseLib.QlmWebServiceUtils.GetAddLicenseSettingsTemplateResponse(webService.AddLicenseSettingsTemplate(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedName, template.Category, template.LicenseInfo));
                    strResult = wsResponse.response;
                }

                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.QlmLicenseInfo();
                result = ParseResults(strResult, ref licenseInfo, ref errorMsg);
            }
            catch (System.Net.WebException we)
            {
                errorMsg = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 35, StringTable.Lookup(120605), errorMsg);
            }
        }
        catch (Exception x)
        {
            errorMsg = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 40, StringTable.Lookup(120605), errorMsg);
        }
        return result;
    }

    /// <summary>
    /// Updates a template, identified by its Id, with the encrypted name and the plain category and
    /// license info. Both transports send the Id, so the template object must carry the server's
    /// id, for example one read by GetLicenseSettingsTemplates.
    /// </summary>
    public bool UpdateLicenseSettingsTemplate(string serverUrl, QlmLicenseLib.QlmLicenseSettingsTemplate template, out string errorMsg)
    {
        bool result = false;
        errorMsg = string.Empty;
        string strResult = string.Empty;

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                string encryptedName = wsUtils.Encrypt(template.Name, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (IsRestUrl(serverUrl))
                {
                    strResult = RestUpdateLicenseSettingsTemplate(GetRestUrl(serverUrl), encryptedName, template.Id, template.Category, template.LicenseInfo);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService webService = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);
                    QlmAspService.UpdateLicenseSettingsTemplateResponse wsResponse = QlmLicenseLib.QlmWebServiceUtils.GetUpdateLicenseSettingsTemplateResponse(webService.UpdateLicenseSettingsTemplate(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedName, template.Id, template.Category, template.LicenseInfo));
                    strResult = wsResponse.response;
                }

                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.QlmLicenseInfo();
                result = ParseResults(strResult, ref licenseInfo, ref errorMsg);
            }
            catch (System.Net.WebException we)
            {
                errorMsg = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 35, StringTable.Lookup(120413), errorMsg);
            }
        }
        catch (Exception x)
        {
            errorMsg = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 40, StringTable.Lookup(120413), errorMsg);
        }
        return result;
    }

    /// <summary>
    /// Deletes a template using its encrypted name and its Id; category and license info are not
    /// sent. Success is the ParseResults verdict on the reply, and errorMsg holds any failure text.
    /// </summary>
    public bool DeleteLicenseSettingsTemplate(string serverUrl, QlmLicenseLib.QlmLicenseSettingsTemplate template, out string errorMsg)
    {
        bool result = false;
        errorMsg = string.Empty;
        string strResult = string.Empty;

        try
        {
            SetupLicensing();
            DefaultWebServiceUrl = serverUrl;

            try
            {
                string encryptedName = wsUtils.Encrypt(template.Name, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (IsRestUrl(serverUrl))
                {
                    strResult = RestDeleteLicenseSettingsTemplate(GetRestUrl(serverUrl), encryptedName, template.Id);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService webService = CreateQlmService(serverUrl, ProxySettings, enableSoapExtension);
                    QlmAspService.DeleteLicenseSettingsTemplateResponse wsResponse = QlmLicenseLib.QlmWebServiceUtils.GetDeleteLicenseSettingsTemplateResponse(webService.DeleteLicenseSettingsTemplate(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedName, template.Id));
                    strResult = wsResponse.response;
                }

                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.QlmLicenseInfo();
                result = ParseResults(strResult, ref licenseInfo, ref errorMsg);
            }
            catch (System.Net.WebException we)
            {
                errorMsg = HandleWebException(QlmLicenseLib.QlmGlobalUserSettings.ServiceUrl, we, serverUrl);
                QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 35, StringTable.Lookup(117003), errorMsg);
            }
        }
        catch (Exception x)
        {
            errorMsg = ExceptionUtils.GetExceptionMessage(x);
            QlmLicenseLib.QlmLogger.LogError(QlmLicenseLib.ESeverity.Medium, 40, StringTable.Lookup(117003), errorMsg);
        }
        return result;
    }
    #endregion
}
