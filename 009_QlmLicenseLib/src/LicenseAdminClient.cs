/*
 * Exposes a license server's administrative operations as blocking methods on a QlmLicense
 * subclass. These cover data-set queries, deleting logs and audit records, email templates and
 * mail, the database upgrade and checks, portal and extension activation, and license settings
 * templates. Most methods run the same sequence: DisplayNagDialog, then CheckProfessionalApi, then
 * ProtectArgument on sensitive inputs. They then call QlmLicenseWebServiceExtensions when
 * UseNetCoreServer says so, or a SOAP client from CreateService awaited through .Result. The
 * inherited ParseResults turns the returned status XML into the outcome. Keys, encoding and
 * product identity live on the inherited state, which the copy constructor fills from an existing
 * license.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using QlmLicenseLib;
using QlmWebService = QlmLicenseLib.QlmWebService;

/// <summary>
/// Used for accessing QLM web services. 
/// </summary>
class LicenseAdminClient
:QlmLicense
{
    /// <summary>
    /// Event source name handed to every LogEvent call in this class. In each method the inner
    /// WebException handler and the outer general handler pass different numeric event ids, so a
    /// log entry shows which of the two caught the failure.
    /// </summary>
    private const string LOG_SOURCE = "QlmAdminLicense";

    /// <summary>
    /// Leaves keys, service URL and product data to the base constructor. The methods below read
    /// encryptionEncoding and GUID from the instance, so an object built this way needs those set
    /// before any request is made.
    /// </summary>
    public LicenseAdminClient() : base()
    {

    }

    /// <summary>
    /// Copy constructor to initialize an admin license from an existing product license
    /// </summary>
    /// <param name="qlmLicense">Existing product license</param>
    public LicenseAdminClient(QlmLicense qlmLicense)
    {
        // Copies the communication key, the admin key and the default service URL from the source
        // license. The new admin client then carries the same keys and default endpoint as the
        // product license it was built from. DefineProduct then receives the source's product id,
        // name, versions, key and GUID, and each SOAP path below passes this.GUID to
        // CreateService.
        CommunicationEncryptionKey = qlmLicense.CommunicationEncryptionKey;
        AdminEncryptionKey = qlmLicense.AdminEncryptionKey;
        DefaultWebServiceUrl = qlmLicense.DefaultWebServiceUrl;

        //now we need to initailize the product info
        DefineProduct(qlmLicense.ProductID, qlmLicense.ProductName, qlmLicense.MajorVersion,qlmLicense.MinorVersion,
                qlmLicense.EncryptionKey, qlmLicense.GUID);
    }
    /// <summary>
    /// Retrieves the license info from the web service
    /// </summary>
    /// <param name="licenseServiceUrl">Url of the license web service</param>
    /// <param name="strDSLicenseInfo">Returns the license info data set</param>
    /// <returns></returns>
    public bool GetLicenseInfo2(string licenseServiceUrl, out string strDSLicenseInfo, out string errorMessage)
    {
        // Alias for QueryLicenseData with the "qryLicenseInfo" query, so results and error
        // handling are exactly those of that method. strDSLicenseInfo stays empty only when the
        // request throws before any response is read.
        return QueryLicenseData(licenseServiceUrl, "qryLicenseInfo", out strDSLicenseInfo, out errorMessage);
    }

    /// <summary>
    /// Fetches the data set for one named query. strDSLicenseInfo receives the data set XML, while
    /// the bool return is what ParseResults makes of the separate status XML. A true return
    /// therefore means the server reported success, not that the data set has rows. On the SOAP
    /// path queryName picks the schema operation in the switch below; on the .NET Core path it is
    /// passed to GetTableSchema unchanged.
    /// </summary>
    public bool QueryLicenseData(string licenseServiceUrl
        , string queryName
         , out string strDSLicenseInfo
         , out string errorMessage)
    {
        // Both out values get a value first, so every exit path, including both catch blocks,
        // leaves them defined. The empty strDSLicenseInfo is also the starting data set sent in
        // each SOAP request.
        strDSLicenseInfo = string.Empty;
        errorMessage = string.Empty;

        // Stays false unless ParseResults runs and reports success; neither catch block changes
        // it.
        bool results = false;
        string xmlResults = string.Empty;

        // The outer handler covers the nag dialog, CheckProfessionalApi and the request. The inner
        // handler only turns a WebException into a server-contact message.
        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            // Runs before any network work. If it throws, the outer catch reports the exception's
            // message and no request is sent.
            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                // Use .NET Core HTTP POST if configured
                if (UseNetCoreServer(licenseServiceUrl))
                {
                    // The .NET Core helper gets the URL through GetWebServiceUrl rather than the
                    // raw argument. It fills strDSLicenseInfo through ref and returns the status
                    // XML that ParseResults reads below.
                    xmlResults = QlmLicenseWebServiceExtensions.GetTableSchema(
                        this,
                        GetWebServiceUrl(licenseServiceUrl),
                        queryName,
                        ref strDSLicenseInfo);
                }
                else
                {
                    //create an instance of the web service
                    QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);

                    // Each case calls the matching schema operation, taking the data set from the
                    // response's dataSet field and the status XML from its result field. Case
                    // labels are exact, case-sensitive strings: "AuditTrail" has no qry prefix,
                    // and "qryAuditTrail" would fall through to default.
                    switch(queryName)
                    {
                        // Stacked labels: "<Default>" runs the same license-info schema call as
                        // "qryLicenseInfo".
                        case "qryLicenseInfo":
                            case "<Default>": //backward compatibility
                                QlmAspService.GetLicenseInfoSchemaRequest requestGetLicenseInfoSchema = new QlmAspService.GetLicenseInfoSchemaRequest(
                                    QlmLicenseLib.QlmWebServiceUtils.soapExtension, strDSLicenseInfo);
                                // .Result blocks the calling thread until the SOAP call finishes.
                                // A failure inside the task comes out wrapped in
                                // AggregateException, which the outer catch handles rather than
                                // the WebException one.
                                QlmAspService.GetLicenseInfoSchemaResponse responseGetLicenseInfoSchema = lm.GetLicenseInfoSchemaAsync(requestGetLicenseInfoSchema).Result;
                                xmlResults = responseGetLicenseInfoSchema.result;
                                // The data set is copied out before parsing, so it is kept even if
                                // ParseResults later reports failure.
                                strDSLicenseInfo = responseGetLicenseInfoSchema.dataSet;

                                break;
                        case "qryCustomerInfo":
                            // Customers schema request, built with the same two arguments as the
                            // license-info case: the soap extension and the still-empty data set
                            // string.
                            QlmAspService.GetCustomersSchemaRequest requestGetCustomersSchema = new QlmAspService.GetCustomersSchemaRequest(
                                    QlmLicenseLib.QlmWebServiceUtils.soapExtension, strDSLicenseInfo);
                            QlmAspService.GetCustomersSchemaResponse responseGetCustomersSchema = lm.GetCustomersSchemaAsync(requestGetCustomersSchema).Result;
                            strDSLicenseInfo = responseGetCustomersSchema.dataSet;
                            xmlResults = responseGetCustomersSchema.result;
                            break;
                        case "qryActivationAttempts":
                            // Activation attempts schema; the response fields are read in the
                            // reverse order of the first case, which makes no difference because
                            // both are plain assignments.
                            QlmAspService.GetActivationAttemptsSchemaRequest requestGetActivationAttemptsSchema = new QlmAspService.GetActivationAttemptsSchemaRequest(
                                    QlmLicenseLib.QlmWebServiceUtils.soapExtension, strDSLicenseInfo);
                            QlmAspService.GetActivationAttemptsSchemaResponse responseGetActivationAttemptsSchema = lm.GetActivationAttemptsSchemaAsync(requestGetActivationAttemptsSchema).Result;
                            strDSLicenseInfo = responseGetActivationAttemptsSchema.dataSet;
                            xmlResults = responseGetActivationAttemptsSchema.result;
                            break;
                        case "qryActivationLog":
                            // Activation log schema, same request and response shape as the cases
                            // above.
                            QlmAspService.GetActivationLogSchemaRequest requestGetActivationLogSchema = new QlmAspService.GetActivationLogSchemaRequest(
                                    QlmLicenseLib.QlmWebServiceUtils.soapExtension, strDSLicenseInfo);
                            QlmAspService.GetActivationLogSchemaResponse responseGetActivationLogSchema = lm.GetActivationLogSchemaAsync(requestGetActivationLogSchema).Result;
                            strDSLicenseInfo = responseGetActivationLogSchema.dataSet;
                            xmlResults = responseGetActivationLogSchema.result;
                            break;
                        case "qryAnalyticsInstalls":
                            // Analytics installs schema, same shape.
                            QlmAspService.GetAnalyticsInstallsSchemaRequest requestGetAnalyticsInstallsSchema = new QlmAspService.GetAnalyticsInstallsSchemaRequest(
                                    QlmLicenseLib.QlmWebServiceUtils.soapExtension, strDSLicenseInfo);
                            QlmAspService.GetAnalyticsInstallsSchemaResponse responseGetAnalyticsInstallsSchema = lm.GetAnalyticsInstallsSchemaAsync(requestGetAnalyticsInstallsSchema).Result;
                            strDSLicenseInfo = responseGetAnalyticsInstallsSchema.dataSet;
                            xmlResults = responseGetAnalyticsInstallsSchema.result;
                            break;
                        case "AuditTrail":
                            // Audit trail schema. The label is "AuditTrail", so callers must pass
                            // that exact text.
                            QlmAspService.GetAuditTrailSchemaRequest requestGetAuditTrailSchema = new QlmAspService.GetAuditTrailSchemaRequest(
                                    QlmLicenseLib.QlmWebServiceUtils.soapExtension, strDSLicenseInfo);
                            QlmAspService.GetAuditTrailSchemaResponse responseGetAuditTrailSchema = lm.GetAuditTrailSchemaAsync(requestGetAuditTrailSchema).Result;
                            strDSLicenseInfo = responseGetAuditTrailSchema.dataSet;
                            xmlResults = responseGetAuditTrailSchema.result;
                            break;
                    case "qryLicenseHistoryInfo":
                        // License history schema, same shape as the other cases.
                        QlmAspService.GetLicenseHistoryInfoSchemaRequest requestGetLicenseHistoryInfoSchema = new QlmAspService.GetLicenseHistoryInfoSchemaRequest(
                                QlmLicenseLib.QlmWebServiceUtils.soapExtension, strDSLicenseInfo);
                        QlmAspService.GetLicenseHistoryInfoSchemaResponse responseGetLicenseHistoryInfoSchema = lm.GetLicenseHistoryInfoSchemaAsync(requestGetLicenseHistoryInfoSchema).Result;
                        strDSLicenseInfo = responseGetLicenseHistoryInfoSchema.dataSet;
                        xmlResults = responseGetLicenseHistoryInfoSchema.result;
                        break;
                    case "qryIllegalComputers":
                        // Illegal computers schema, same shape.
                        QlmAspService.GetIllegalComputersSchemaRequest requestGetIllegalComputersSchema = new QlmAspService.GetIllegalComputersSchemaRequest(
                                QlmLicenseLib.QlmWebServiceUtils.soapExtension, strDSLicenseInfo);
                        QlmAspService.GetIllegalComputersSchemaResponse responseGetIllegalComputersSchema = lm.GetIllegalComputersSchemaAsync(requestGetIllegalComputersSchema).Result;
                        strDSLicenseInfo = responseGetIllegalComputersSchema.dataSet;
                        xmlResults = responseGetIllegalComputersSchema.result;
                        break;
                    // An unrecognised query name makes no request. xmlResults stays empty, and
                    // that empty string is what ParseResults receives.
                    default:
                            break;
                    }
                }
        
                //parse the results string into a LicenseInfo object
                ILicenseInfo licenseInfo = new LicenseInfo();
                // Only the bool and errorMessage are used here; the LicenseInfo that ParseResults
                // fills is a throwaway and is not returned.
                results = base.ParseResults(xmlResults, ref licenseInfo, ref errorMessage);                   
            }

            catch (WebException ex)
            {
                // Builds the reported message from the resource text, the exception and the URL,
                // then logs it under event id 5.
                errorMessage = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                LogEvent(EventLogEntryType.Error, 5, LOG_SOURCE, errorMessage);
            }
        }
        catch (Exception ex)
        {
            // Any other exception is reported by its Message alone. This includes an
            // AggregateException from .Result and anything thrown by DisplayNagDialog or
            // CheckProfessionalApi.
            errorMessage = ex.Message;
            LogEvent(EventLogEntryType.Error, 10, LOG_SOURCE, errorMessage);
        }

        // False unless the server's status parsed as success.
        return results;
    }

    /// <summary>
    /// Retrieves the customer info from the web service
    /// </summary>
    /// <param name="licenseServiceUrl">Url of the license web service</param>
    /// <param name="strDSLicenseInfo">Returns the customer info data set</param>
    /// <returns></returns>
    public bool GetCustomerInfo2(string licenseServiceUrl, out string strDSLicenseInfo, out string errorMessage)
    {
        // Same as GetLicenseInfo2 but with "qryCustomerInfo", which on the SOAP path calls the
        // customers schema operation.
        return QueryLicenseData(licenseServiceUrl, "qryCustomerInfo", out strDSLicenseInfo, out errorMessage);
    }

    /// <summary>
    /// Gets the customer info XML.
    /// </summary>
    /// <param name="licenseServiceUrl">URL of the QLM web service </param>
    /// <returns>True if successful.</returns>
    public bool GetCustomers(string licenseServiceUrl, out string licenseInfoXml, out string errorMessage)
    {
        // Returns the customer data set in licenseInfoXml. Unlike GetCustomerInfo2 there is no
        // UseNetCoreServer branch, so this request always goes through the SOAP client from
        // CreateService.
        licenseInfoXml = "";
        bool results = false;
        errorMessage = string.Empty;

        try
        {
            string xmlResults = string.Empty;

            //show the nag dialog if needed
            DisplayNagDialog();

            // Checked before the inner try, so a failure here reaches the outer catch and is
            // logged under event id 20.
            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                //create an instance of the web service
                QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);        
                // The still-empty licenseInfoXml is sent as the request's starting data set, and
                // the response's dataSet then replaces it.
                QlmAspService.GetCustomersSchemaRequest request = new QlmAspService.GetCustomersSchemaRequest(
                        QlmLicenseLib.QlmWebServiceUtils.soapExtension, licenseInfoXml);
                QlmAspService.GetCustomersSchemaResponse response = lm.GetCustomersSchemaAsync(request).Result;
                licenseInfoXml = response.dataSet;
                xmlResults = response.result;               

                //parse the results string into a LicenseInfo object
                ILicenseInfo licenseInfo = new LicenseInfo();
            
                // By this point licenseInfoXml already holds the data set, even if ParseResults
                // returns false.
                results = base.ParseResults(xmlResults, ref licenseInfo, ref errorMessage);                   
            }

            catch (WebException ex)
            {
                // Builds the message from the resource text, the exception and the URL, and logs
                // it under event id 15.
                errorMessage = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                LogEvent(EventLogEntryType.Error, 15, LOG_SOURCE, errorMessage);
            }
        }

        catch (Exception ex)
        {
            errorMessage = ex.Message;
            LogEvent(EventLogEntryType.Error, 20, LOG_SOURCE, errorMessage);
        }
        return results;
    }

    /// <summary>
    /// Retrieves the license info from the web service as a DataSet
    /// </summary>
    /// <param name="licenseServiceUrl">Url of the license web service</param>
    /// <param name="whereClause">SQL Where clause</param>
    /// <returns></returns>
    public bool GetDataSet2(string licenseServiceUrl, string whereClause, out string strDSLicenseInfo, out string errorMessage)
    {
        // Runs a server-side query filtered by whereClause and returns the data set XML in
        // strDSLicenseInfo. Unlike QueryLicenseData it takes no query name, and the filter is
        // protected with the admin key before it leaves the process.
        bool results = false;
        strDSLicenseInfo = string.Empty;
        errorMessage = string.Empty;

        string xmlResults = string.Empty;

        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                // Nothing is escaped here; the clause is protected exactly as given.
                // GetLicensesByIpAddress shows a caller doubling quotes before building its own
                // clause.
                string encryptedWhereClause = wsUtils.ProtectArgument(whereClause, wsUtils.AdminEncryptionKey, this.encryptionEncoding);

                // Use .NET Core HTTP POST if configured
                if (UseNetCoreServer(licenseServiceUrl))
                {
                    // Passes the protected clause and fills strDSLicenseInfo through ref; the
                    // returned string is the status XML.
                    xmlResults = QlmLicenseWebServiceExtensions.GetDataSetSchemaByQuery(
                        this,
                        GetWebServiceUrl(licenseServiceUrl),
                        encryptedWhereClause,
                        ref strDSLicenseInfo);
                }
                else
                {
                    //create an instance of the web service
                    QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);

                    // The empty strDSLicenseInfo goes into the request's data set field, and the
                    // response's dataSet overwrites it.
                    QlmAspService.GetDataSetSchemaRequest requestGetDataSetSchema = new QlmAspService.GetDataSetSchemaRequest(
                            QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedWhereClause, strDSLicenseInfo);
                    QlmAspService.GetDataSetSchemaResponse responseGetDataSetSchemaResponse = lm.GetDataSetSchemaAsync(requestGetDataSetSchema).Result;
                    strDSLicenseInfo = responseGetDataSetSchemaResponse.dataSet;
                    xmlResults = responseGetDataSetSchemaResponse.result;
                }
                //parse the results string into a LicenseInfo object
                ILicenseInfo licenseInfo = new LicenseInfo();

                // On a false return strDSLicenseInfo may still hold whatever the server sent back.
                results = base.ParseResults(xmlResults, ref licenseInfo, ref errorMessage);
            }

            catch (WebException ex)
            {
                errorMessage = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                // Event ids 182 and 183 mark the inner and outer handlers of this method.
                LogEvent(EventLogEntryType.Error, 182, LOG_SOURCE, errorMessage);
            }
        }
        catch (Exception ex)
        {
            errorMessage = ex.Message;
            LogEvent(EventLogEntryType.Error, 183, LOG_SOURCE, errorMessage);
        }
        return results;
    }

    /// <summary>
    /// Retrieves a list of license info objects by IPAddress
    /// </summary>
    /// <param name="licenseServiceUrl">Url of the license web service</param>
    /// <param name="strIP">IP address to look up</param>
    /// <returns></returns>
    public bool GetLicensesByIpAddress(string licenseServiceUrl, string strIP, out List<ILicenseInfo> oLicenseInfosList, out string errorMessage)
    {
        // Looks licenses up by IP address: builds a where clause, reuses GetDataSetEx2 with
        // "qryLicenseInfo", then turns the returned data set into LicenseInfo objects.
        bool results = false;
        errorMessage = string.Empty;
        string xmlResults = string.Empty;

        // Null, not an empty list, is what the caller gets when the status check fails or an
        // exception is caught. It is replaced only after a successful parse.
        oLicenseInfosList = null;
        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

            try
            {                
                string strLicenseInfos = string.Empty;
                string whereClause = " IP_Address='" + (strIP ?? string.Empty).Replace("'", "''") + "' ";
                // The data set lands in strLicenseInfos and the status XML in xmlResults, which
                // ParseResults checks next.
                this.GetDataSetEx2(licenseServiceUrl, "qryLicenseInfo", whereClause, 1, string.Empty, string.Empty, ref strLicenseInfos, out xmlResults);

                //parse the results string into a LicenseInfo object
                ILicenseInfo licenseInfo = new LicenseInfo();

                // A false result skips loading, so oLicenseInfosList stays null and errorMessage
                // holds what ParseResults wrote.
                results = base.ParseResults(xmlResults, ref licenseInfo, ref errorMessage);

                if (results)
                {
                    // The loader's own message replaces whatever ParseResults wrote in
                    // errorMessage. results was already set by the parse above.
                    oLicenseInfosList = QlmLicenseLib.LicenseInfo.LoadLicenseInfoListFromDataset(strLicenseInfos, out errorMessage);
                }
                
            }

            catch (WebException ex)
            {
                errorMessage = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                LogEvent(EventLogEntryType.Error, 175, LOG_SOURCE, errorMessage);
            }
        }
        catch (Exception ex)
        {
            errorMessage = ex.Message;
            LogEvent(EventLogEntryType.Error, 180, LOG_SOURCE, errorMessage);
        }
        return results;
    }


    /// <summary>
    /// Uploads the zipped email templates to the web service.
    /// </summary>
    /// <param name="licenseServiceUrl">URL of license web service</param>
    /// <param name="emailTemplatesZipped">Zipped email templates</param>
    /// <returns></returns>
    public bool UploadEmailTemplates(string licenseServiceUrl, byte[] emailTemplatesZipped, out string errorDescription)
    {
        // Sends a zipped archive of email templates to the server. The byte array goes as given;
        // only the operation name is protected with the admin key and sent as an argument.
        bool results = false;
        errorDescription = string.Empty;
        string xmlResults = string.Empty;

        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                // Each email-template call protects its own literal operation name here. This one
                // is "UploadEmailTemplates".
                string encryptedMethodName = wsUtils.ProtectArgument("UploadEmailTemplates", wsUtils.AdminEncryptionKey, this.encryptionEncoding);

                if (UseNetCoreServer(licenseServiceUrl))
                {
                    // The .NET Core helper receives the protected name and the raw archive and
                    // returns the status XML.
                    xmlResults = QlmLicenseWebServiceExtensions.UploadEmailTemplates(
                        this,
                        GetWebServiceUrl(licenseServiceUrl),
                        encryptedMethodName,
                        emailTemplatesZipped);
                }
                else
                {
                    //create an instance of the web service
                    QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);
                    // This SOAP call takes flat arguments instead of a request object, and its
                    // result field carries the status XML.
                    xmlResults = lm.UploadEmailTemplatesAsync(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedMethodName, emailTemplatesZipped).Result.result;
                }

                //parse the results string into a LicenseInfo object
                ILicenseInfo licenseInfo = new LicenseInfo();

                // True only when the server's status parses as success; the archive itself is not
                // checked on the client side.
                results = base.ParseResults(xmlResults, ref licenseInfo, ref errorDescription);
            }

            catch (WebException ex)
            {
                errorDescription = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                LogEvent(EventLogEntryType.Error, 25, LOG_SOURCE, errorDescription);
            }
        }
        catch (Exception ex)
        {
            errorDescription = ex.Message;
            LogEvent(EventLogEntryType.Error, 30, LOG_SOURCE, errorDescription);
        }
        return results;
    }

    /// <summary>
    /// Downloads the zipped email templates from the web service. 
    /// </summary>
    /// <param name="licenseServiceUrl">URL of license web service</param>
    /// <param name="emailTemplatesZipped">Returns the archive if successful.</param>
    /// <returns></returns>
    public bool DownloadEmailTemplates(string licenseServiceUrl, ref byte[] emailTemplatesZipped, out string errorDescription)
    {
        // Fetches the zipped templates into emailTemplatesZipped. The array is passed by ref: its
        // incoming value is sent in the SOAP request and replaced by the response's
        // emailTemplates. If the SOAP call throws before the response is read, the caller's array
        // is left as passed.
        bool results = false;
        errorDescription = string.Empty;
        string xmlResults = string.Empty;
        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                // The protected operation name here is "DownloadEmailTemplates".
                string encryptMethodName = wsUtils.ProtectArgument("DownloadEmailTemplates", wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (UseNetCoreServer(licenseServiceUrl))
                {
                    // The .NET Core helper takes the array by ref and returns the status XML.
                    xmlResults = QlmLicenseWebServiceExtensions.DownloadEmailTemplates(
                        this,
                        GetWebServiceUrl(licenseServiceUrl),
                        encryptMethodName,
                        ref emailTemplatesZipped);
                }
                else
                {
                    //create an instance of the web service
                    QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);

                    QlmAspService.DownloadEmailTemplatesRequest request = new QlmAspService.DownloadEmailTemplatesRequest(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptMethodName, emailTemplatesZipped);
                    QlmAspService.DownloadEmailTemplatesResponse response = lm.DownloadEmailTemplatesAsync(request).Result;
                    // Taken from the response before parsing, so the bytes are kept even if
                    // ParseResults then reports failure.
                    emailTemplatesZipped = response.emailTemplates;
                    xmlResults = response.result;
                }

                //parse the results string into a LicenseInfo object
                ILicenseInfo licenseInfo = new LicenseInfo();

                results = base.ParseResults(xmlResults, ref licenseInfo, ref errorDescription);
            }

            catch (WebException ex)
            {
                errorDescription = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                LogEvent(EventLogEntryType.Error, 35, LOG_SOURCE, errorDescription);
            }
        }
        catch (Exception ex)
        {
            errorDescription = ex.Message;
            LogEvent(EventLogEntryType.Error, 40, LOG_SOURCE, errorDescription);
        }
        return results;
    }

    /// <summary>
    /// Downloads the names of the email templates from the web service.
    /// </summary>
    /// <param name="licenseServiceUrl">URL of license web service</param>
    /// <param name="emailTemplatesNames">Returns the list of templates .</param>
    /// <returns></returns>
    public bool DownloadEmailTemplateNames(string licenseServiceUrl, ref string emailTemplatesNames, out string errorDescription)
    {
        // Same flow as DownloadEmailTemplates, but returns the template names as one string in
        // emailTemplatesNames, passed by ref and sent with the SOAP request.
        bool results = false;
        errorDescription = string.Empty;
        string xmlResults = string.Empty;
        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                // The protected name is "DownloadEmailTemplatesNames", spelled with an s after
                // Templates, which differs from this method's own name.
                string encryptedMethodName = wsUtils.ProtectArgument("DownloadEmailTemplatesNames", wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (UseNetCoreServer(licenseServiceUrl))
                {
                    xmlResults = QlmLicenseWebServiceExtensions.DownloadEmailTemplatesNames(
                        this,
                        GetWebServiceUrl(licenseServiceUrl),
                        encryptedMethodName,
                        ref emailTemplatesNames);
                }
                else
                {
                    //create an instance of the web service
                    QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);

                    QlmAspService.DownloadEmailTemplatesNamesRequest request = new QlmAspService.DownloadEmailTemplatesNamesRequest(
                            QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedMethodName, emailTemplatesNames);
                    QlmAspService.DownloadEmailTemplatesNamesResponse response = lm.DownloadEmailTemplatesNamesAsync(request).Result;
                    // Assigned before parsing, like the archive in DownloadEmailTemplates.
                    emailTemplatesNames = response.emailTemplatesNames;
                    xmlResults = response.result;
                }
                //parse the results string into a LicenseInfo object
                ILicenseInfo licenseInfo = new LicenseInfo();

                results = base.ParseResults(xmlResults, ref licenseInfo, ref errorDescription);
            }

            catch (WebException ex)
            {
                errorDescription = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                LogEvent(EventLogEntryType.Error, 35, LOG_SOURCE, errorDescription);
            }
        }
        catch (Exception ex)
        {
            errorDescription = ex.Message;
            LogEvent(EventLogEntryType.Error, 40, LOG_SOURCE, errorDescription);
        }
        return results;
    }

    /// <summary>
    /// Asks the server to send mail using emailTemplate. Only the template is protected with the
    /// admin key; attachmentFilename and eventDateTimeString travel exactly as passed, on both
    /// transports.
    /// </summary>
    public bool SendMail(string licenseServiceUrl, string emailTemplate, string attachmentFilename, string eventDateTimeString, out string errorDescription)
    {
        bool results = false;
        errorDescription = string.Empty;
        string xmlResults = string.Empty;

        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                // The template text is the one argument protected here.
                string encryptedEmailTemplate = wsUtils.ProtectArgument(emailTemplate, wsUtils.AdminEncryptionKey, this.encryptionEncoding);

                if (UseNetCoreServer(licenseServiceUrl))
                {
                    xmlResults = QlmLicenseWebServiceExtensions.SendMail(
                        this,
                        GetWebServiceUrl(licenseServiceUrl),
                        encryptedEmailTemplate,
                        attachmentFilename,
                        eventDateTimeString);
                }
                else
                {
                    //create an instance of the web service
                    QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);
                    // Flat-argument SOAP call whose result field holds the status XML.
                    xmlResults = lm.SendMailAsync(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedEmailTemplate, attachmentFilename, eventDateTimeString).Result.result;
                 }

                //parse the results string into a LicenseInfo object
                ILicenseInfo licenseInfo = new LicenseInfo();

                // The bool reflects the server's status as parsed; no mail result other than that
                // status comes back.
                results = base.ParseResults(xmlResults, ref licenseInfo, ref errorDescription);
            }

            catch (WebException ex)
            {
                errorDescription = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                LogEvent(EventLogEntryType.Error, 35, LOG_SOURCE, errorDescription);
            }
        }
        catch (Exception ex)
        {
            errorDescription = ex.Message;
            LogEvent(EventLogEntryType.Error, 40, LOG_SOURCE, errorDescription);
        }
        return results;
    }

    /// <summary>
    /// Asks the server to reset mobile app sessions for one secure GUID, which is protected with
    /// the admin key before sending.
    /// </summary>
    public bool ResetMobileAppSessions(string licenseServiceUrl, string mobileSecureGuid, out string errorDescription)
    {
        bool results = false;
        errorDescription = string.Empty;
        string xmlResults = string.Empty;

        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                string encryptedMobileSecureGuid = wsUtils.ProtectArgument(mobileSecureGuid, wsUtils.AdminEncryptionKey, this.encryptionEncoding);

                if (UseNetCoreServer(licenseServiceUrl))
                {
                    // The .NET Core helper takes only the protected GUID and the resolved URL.
                    xmlResults = QlmLicenseWebServiceExtensions.MobileAppResetSessions(
                        this,
                        GetWebServiceUrl(licenseServiceUrl),
                        encryptedMobileSecureGuid);
                }
                else
                {
                    //create an instance of the web service
                    QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);
                    // Unlike the other SOAP calls here, this one passes no soapExtension argument.
                    // Its task result is the status string itself, not a response object with a
                    // result field.
                    xmlResults = lm.MobileAppResetSessionsAsync(encryptedMobileSecureGuid).Result;
                }

                //parse the results string into a LicenseInfo object
                ILicenseInfo licenseInfo = new LicenseInfo();

                results = base.ParseResults(xmlResults, ref licenseInfo, ref errorDescription);


            }

            catch (WebException ex)
            {
                errorDescription = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                LogEvent(EventLogEntryType.Error, 25, LOG_SOURCE, errorDescription);
            }
        }
        catch (Exception ex)
        {
            errorDescription = ex.Message;
            LogEvent(EventLogEntryType.Error, 30, LOG_SOURCE, errorDescription);
        }
        return results;
    }

    /// <summary>
    /// Returns an error string instead of a bool: empty means the server's status parsed as
    /// success, and anything else is the failure text. xmlResults hands the raw status XML back to
    /// the caller. repairOption travels as its integer value on both transports.
    /// </summary>
    public string UpgradeDatabase(string licenseServiceUrl, string pipedSqlServerParameters, ERepairOptions repairOption, out string xmlResults)
    {
        xmlResults = string.Empty;
        // Local error text, which is also the return value. It stays empty unless a parse failure
        // or an exception fills it.
        string errorDescription = string.Empty;

        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                if (UseNetCoreServer(licenseServiceUrl))
                {
                    // The .NET Core path sends the piped parameters and the repair option in one
                    // call and has no fallback.
                    xmlResults = QlmLicenseWebServiceExtensions.UpgradeDatabaseEx(
                        this,
                        GetWebServiceUrl(licenseServiceUrl),
                        pipedSqlServerParameters,
                        (int)repairOption);
                }
                else
                {
                    //create an instance of the web service
                    QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);
                    // This inner try exists only on the SOAP path, to catch a failure of the newer
                    // call.
                    try
                    {
                        xmlResults = lm.UpgradeDatabaseExAsync(QlmLicenseLib.QlmWebServiceUtils.soapExtension, pipedSqlServerParameters, (int)repairOption).Result.response;
                    }
                    catch (AggregateException ex)
                    {
                        // Compares the HRESULT that Marshal.GetHRForException gives for the
                        // exception with the value checked here. On a match, the older operation
                        // is called without the repair option, so repairOption is not sent in that
                        // case. An AggregateException with any other HRESULT is caught here and
                        // leaves xmlResults empty.
                        if (Marshal.GetHRForException(ex) == unchecked((int)0x80131500))
                        {
                            //backward compatibility::web service may not have been upgraded, 
                            //so call method without the repair option argument
                            xmlResults = lm.UpgradeDatabaseAsync(QlmLicenseLib.QlmWebServiceUtils.soapExtension, pipedSqlServerParameters).Result.response;
                        }
                    }
                }
                //parse the results string into a LicenseInfo object
                ILicenseInfo licenseInfo = new LicenseInfo();

                // A successful parse clears any text ParseResults left, so the empty-string
                // success signal holds. A failed parse keeps its message as the return value.
                if (base.ParseResults(xmlResults, ref licenseInfo, ref errorDescription))
                {
                    errorDescription = string.Empty;
                }
            }

            catch (WebException ex)
            {
                // Unlike most methods, this reports the raw WebException message without
                // ConstructErrorResponse.
                errorDescription = ex.Message;
                LogEvent(EventLogEntryType.Error, 45, LOG_SOURCE, errorDescription);
            }
        }
        catch (Exception ex)
        {
            errorDescription = ex.Message;
            LogEvent(EventLogEntryType.Error, 50, LOG_SOURCE, errorDescription);
        }
        // Empty string means success; callers test for emptiness rather than a bool.
        return errorDescription;
    }

    public bool DeleteActivationAttempts(string licenseServiceUrl, string whereClause, out string errorDescription)
    {
        // Deletes activation attempts that match whereClause on the server. The clause is
        // protected with the admin key and sent as given; nothing here checks it, so an empty
        // string is sent as is.
        bool results = false;
        errorDescription = string.Empty;
        string xmlResults = string.Empty;

        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                // Protected on both transports before the branch, so each helper receives the same
                // protected string.
                string encryptedWhereClause = wsUtils.ProtectArgument(whereClause, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (UseNetCoreServer(licenseServiceUrl))
                {
                    xmlResults = QlmLicenseWebServiceExtensions.DeleteActivationAttempts(
                        this,
                        GetWebServiceUrl(licenseServiceUrl),
                        encryptedWhereClause);
                }
                else
                {
                    //create an instance of the web service
                    QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);
                    // This SOAP response carries its status under response rather than result.
                    xmlResults = lm.DeleteActivationAttemptsAsync(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedWhereClause).Result.response;
                }

                //parse the results string into a LicenseInfo object
                ILicenseInfo licenseInfo = new LicenseInfo();

                results = base.ParseResults(xmlResults, ref licenseInfo, ref errorDescription);
            }

            catch (WebException ex)
            {
                errorDescription = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                LogEvent(EventLogEntryType.Error, 55, LOG_SOURCE, errorDescription);
            }
        }
        catch (Exception ex)
        {
            errorDescription = ex.Message;
            LogEvent(EventLogEntryType.Error, 60, LOG_SOURCE, errorDescription);
        }
        return results;
    }


    public bool DeleteActivationAttempt(string licenseServiceUrl, int attemptId, out string errorDescription)
    {
        // Deletes one activation attempt by its id, turned into text with ToString (42 becomes
        // "42") and then protected like any other argument.
        bool results = false;
        errorDescription = string.Empty;
        string xmlResults = string.Empty;

        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                // The id is protected as a string, so the server receives text, not an integer.
                string encryptedAttemptId = wsUtils.ProtectArgument(attemptId.ToString(), wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (UseNetCoreServer(licenseServiceUrl))
                {
                    xmlResults = QlmLicenseWebServiceExtensions.DeleteActivationAttempt(
                        this,
                        GetWebServiceUrl(licenseServiceUrl),
                        encryptedAttemptId);
                }
                else
                {
                    //create an instance of the web service
                    QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);
                    // Status comes from the response field of the SOAP reply.
                    xmlResults = lm.DeleteActivationAttemptAsync(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedAttemptId).Result.response;
                }

                //parse the results string into a LicenseInfo object
                ILicenseInfo licenseInfo = new LicenseInfo();

                results = base.ParseResults(xmlResults, ref licenseInfo, ref errorDescription);
            }

            catch (WebException ex)
            {
                errorDescription = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                LogEvent(EventLogEntryType.Error, 55, LOG_SOURCE, errorDescription);
            }
        }
        catch (Exception ex)
        {
            errorDescription = ex.Message;
            LogEvent(EventLogEntryType.Error, 60, LOG_SOURCE, errorDescription);
        }
        return results;
    }

    public bool DeleteEvents(string licenseServiceUrl, string whereClause, out string errorDescription)
    {
        // Same shape as DeleteActivationAttempts, but removes events. The protected whereClause is
        // the only argument besides the soap extension.
        bool results = false;
        errorDescription = string.Empty;
        string xmlResults = string.Empty;

        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                // Protected with the admin key; no escaping or validation of the clause happens
                // here.
                string encryptedWhereClause = wsUtils.ProtectArgument(whereClause, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (UseNetCoreServer(licenseServiceUrl))
                {
                    xmlResults = QlmLicenseWebServiceExtensions.DeleteEvents(
                        this,
                        GetWebServiceUrl(licenseServiceUrl),
                        encryptedWhereClause);
                }
                else
                {
                    //create an instance of the web service
                    QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);
                    xmlResults = lm.DeleteEventsAsync(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedWhereClause).Result.response;
                }

                //parse the results string into a LicenseInfo object
                ILicenseInfo licenseInfo = new LicenseInfo();

                results = base.ParseResults(xmlResults, ref licenseInfo, ref errorDescription);
            }

            catch (WebException ex)
            {
                errorDescription = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                LogEvent(EventLogEntryType.Error, 65, LOG_SOURCE, errorDescription);
            }
        }
        catch (Exception ex)
        {
            errorDescription = ex.Message;
            LogEvent(EventLogEntryType.Error, 70, LOG_SOURCE, errorDescription);
        }
        return results;
    }

    public bool DeleteAuditTrail(string licenseServiceUrl, string whereClause, out string errorDescription)
    {
        // Same shape again, targeting audit trail records; whereClause is protected and sent as
        // given.
        bool results = false;
        errorDescription = string.Empty;
        string xmlResults = string.Empty;

        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                string encryptedWhereClause = wsUtils.ProtectArgument(whereClause, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (UseNetCoreServer(licenseServiceUrl))
                {
                    xmlResults = QlmLicenseWebServiceExtensions.DeleteAuditTrail(
                        this,
                        GetWebServiceUrl(licenseServiceUrl),
                        encryptedWhereClause);
                }
                else
                {
                    //create an instance of the web service
                    QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);
                    // Status is read from the response field.
                    xmlResults = lm.DeleteAuditTrailAsync(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedWhereClause).Result.response;
                }

                //parse the results string into a LicenseInfo object
                ILicenseInfo licenseInfo = new LicenseInfo();

                results = base.ParseResults(xmlResults, ref licenseInfo, ref errorDescription);
            }

            catch (WebException ex)
            {
                errorDescription = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                LogEvent(EventLogEntryType.Error, 65, LOG_SOURCE, errorDescription);
            }
        }
        catch (Exception ex)
        {
            errorDescription = ex.Message;
            LogEvent(EventLogEntryType.Error, 70, LOG_SOURCE, errorDescription);
        }
        return results;
    }

    public bool LogToAuditTrail(string licenseServiceUrl, string cryptedCustomerCode, string sLocClassNameEvents, string sLocEnumEvents, int iEventCode, out string errorDescription)
    {
        // Writes one audit trail entry. Only cryptedCustomerCode is protected here, with the admin
        // key, whatever form it arrives in. The two name strings and iEventCode are sent as
        // passed.
        bool results = false;
        errorDescription = string.Empty;
        string xmlResults = string.Empty;

        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                string encryptedCustomerCode = wsUtils.ProtectArgument(cryptedCustomerCode, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (UseNetCoreServer(licenseServiceUrl))
                {
                    // The .NET Core helper receives the same four values in the same order as the
                    // SOAP call.
                    xmlResults = QlmLicenseWebServiceExtensions.LogToAuditTrail(
                        this,
                        GetWebServiceUrl(licenseServiceUrl),
                        encryptedCustomerCode,
                        sLocClassNameEvents,
                        sLocEnumEvents,
                        iEventCode);
                }
                else
                {
                    //create an instance of the web service
                    QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);
                    xmlResults = lm.LogToAuditTrailAsync(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedCustomerCode, sLocClassNameEvents, sLocEnumEvents, iEventCode).Result.response;
                }

                //parse the results string into a LicenseInfo object
                ILicenseInfo licenseInfo = new LicenseInfo();

                results = base.ParseResults(xmlResults, ref licenseInfo, ref errorDescription);
            }

            catch (WebException ex)
            {
                errorDescription = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                // Event ids 165 and 170 mark the inner and outer handlers of this method.
                LogEvent(EventLogEntryType.Error, 165, LOG_SOURCE, errorDescription);
            }
        }
        catch (Exception ex)
        {
            errorDescription = ex.Message;
            LogEvent(EventLogEntryType.Error, 170, LOG_SOURCE, errorDescription);
        }
        return results;
    }

    public bool ValidateDbConnection(string licenseServiceUrl, out string errorDescription)
    {
        // Asks the server to check its database connection. Nothing is sent but the soap
        // extension, so the outcome rests entirely on ParseResults of the returned status.
        bool results = false;
        errorDescription = string.Empty;
        string xmlResults = string.Empty;

        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                if (UseNetCoreServer(licenseServiceUrl))
                {
                    // No arguments besides the instance and the resolved URL.
                    xmlResults = QlmLicenseWebServiceExtensions.ValidateDbConnection(this, GetWebServiceUrl(licenseServiceUrl));
                }
                else
                {
                    //create an instance of the web service
                    QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);

                    // This response exposes its status under results, plural, unlike the result or
                    // response fields of other calls.
                    xmlResults = lm.ValidateDbConnectionAsync(QlmLicenseLib.QlmWebServiceUtils.soapExtension).Result.results;
                }

                //parse the results string into a LicenseInfo object
                ILicenseInfo licenseInfo = new LicenseInfo();

                results = base.ParseResults(xmlResults, ref licenseInfo, ref errorDescription);
            }

            catch (WebException ex)
            {
                errorDescription = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                LogEvent(EventLogEntryType.Error, 75, LOG_SOURCE, errorDescription);
            }
        }
        catch (Exception ex)
        {
            errorDescription = ex.Message;
            LogEvent(EventLogEntryType.Error, 80, LOG_SOURCE, errorDescription);
        }
        return results;
    }

    public bool ValidateQlmDll(string licenseServiceUrl, out string errorDescription)
    {
        // Runs the server's ValidateQlmDll check, with the same flow and inputs as
        // ValidateDbConnection.
        bool results = false;
        errorDescription = string.Empty;
        string xmlResults = string.Empty;

        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                if (UseNetCoreServer(licenseServiceUrl))
                {
                    xmlResults = QlmLicenseWebServiceExtensions.ValidateQlmDll(this, GetWebServiceUrl(licenseServiceUrl));
                }
                else
                {
                    //create an instance of the web service
                    QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);

                    // Status also comes from the plural results field.
                    xmlResults = lm.ValidateQlmDllAsync(QlmLicenseLib.QlmWebServiceUtils.soapExtension).Result.results;

                }

                //parse the results string into a LicenseInfo object
                ILicenseInfo licenseInfo = new LicenseInfo();

                results = base.ParseResults(xmlResults, ref licenseInfo, ref errorDescription);
            }

            catch (WebException ex)
            {
                errorDescription = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                LogEvent(EventLogEntryType.Error, 85, LOG_SOURCE, errorDescription);
            }
        }
        catch (Exception ex)
        {
            errorDescription = ex.Message;
            LogEvent(EventLogEntryType.Error, 90, LOG_SOURCE, errorDescription);
        }
        return results;
    }

    public bool ValidateProductsXml(string licenseServiceUrl, out string errorDescription)
    {
        // Runs the server's ValidateProductsXml check, with the same flow and inputs as the two
        // validations above.
        bool results = false;
        errorDescription = string.Empty;
        string xmlResults = string.Empty;

        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                if (UseNetCoreServer(licenseServiceUrl))
                {
                    xmlResults = QlmLicenseWebServiceExtensions.ValidateProductsXml(this, GetWebServiceUrl(licenseServiceUrl));
                }
                else
                {
                    //create an instance of the web service
                    QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);

                    // Plural results field again.
                    xmlResults = lm.ValidateProductsXmlAsync(QlmLicenseLib.QlmWebServiceUtils.soapExtension).Result.results;
                }

                //parse the results string into a LicenseInfo object
                ILicenseInfo licenseInfo = new LicenseInfo();

                results = base.ParseResults(xmlResults, ref licenseInfo, ref errorDescription);
            }

            catch (WebException ex)
            {
                errorDescription = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                LogEvent(EventLogEntryType.Error, 95, LOG_SOURCE, errorDescription);
            }
        }
        catch (Exception ex)
        {
            errorDescription = ex.Message;
            LogEvent(EventLogEntryType.Error, 100, LOG_SOURCE, errorDescription);
        }
        return results;
    }

    public bool ValidateEncryption(string licenseServiceUrl, string strData, string encryptionKey, out string errorDescription)
    {
        // Sends strData and encryptionKey, each protected, for the server's encryption check. The
        // bool reflects only what ParseResults makes of the returned status.
        bool results = false;
        errorDescription = string.Empty;
        string xmlResults = string.Empty;

        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                string encryptedStrData = wsUtils.ProtectArgument(strData, strData, this.encryptionEncoding);
                string encryptedEncryptionKey = wsUtils.ProtectArgument(encryptionKey, encryptionKey, this.encryptionEncoding);

                if (UseNetCoreServer(licenseServiceUrl))
                {
                    // Both protected values go to the .NET Core helper in the same order as the
                    // SOAP call.
                    xmlResults = QlmLicenseWebServiceExtensions.ValidateEncryption(
                        this,
                        GetWebServiceUrl(licenseServiceUrl),
                        encryptedStrData,
                        encryptedEncryptionKey);
                }
                else
                {
                    //create an instance of the web service
                    QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);

                    // Status comes from the plural results field, like the other validation calls.
                    xmlResults = lm.ValidateEncryptionAsync(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedStrData, encryptedEncryptionKey).Result.results;
                }

                //parse the results string into a LicenseInfo object
                ILicenseInfo licenseInfo = new LicenseInfo();

                results = base.ParseResults(xmlResults, ref licenseInfo, ref errorDescription);
            }

            catch (WebException ex)
            {
                errorDescription = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                LogEvent(EventLogEntryType.Error, 105, LOG_SOURCE, errorDescription);
            }
        }
        catch (Exception ex)
        {
            errorDescription = ex.Message;
            LogEvent(EventLogEntryType.Error, 110, LOG_SOURCE, errorDescription);
        }
        return results;
    }

    /// <summary>
    /// Gets the number of Admin Portal Concurrent CALs
    /// </summary>
    /// <param name="licenseServiceUrl">URL of QLM license service</param>
    /// <returns></returns>
    public int GetNumberOfPortalCALs(string licenseServiceUrl, out string errorDescription)
    {
        // Returns the CAL count reported by the server. errorDescription carries any message from
        // parsing or exceptions.
        errorDescription = string.Empty;
        string xmlResults = string.Empty;
        // -1 is the value returned when no response is read. It is also sent as the starting count
        // in the SOAP request.
        int numOfPortalCALs = -1;

        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                // The calling computer's name, from Environment.MachineName, is the only input,
                // and it is protected with the admin key.
                string encryptedMachineName = wsUtils.ProtectArgument(System.Environment.MachineName, wsUtils.AdminEncryptionKey, this.encryptionEncoding);

                if (UseNetCoreServer(licenseServiceUrl))
                {
                    // The .NET Core helper writes the count through ref and returns the status
                    // XML.
                    xmlResults = QlmLicenseWebServiceExtensions.GetNumberOfPortalCALs(
                        this,
                        GetWebServiceUrl(licenseServiceUrl),
                        encryptedMachineName,
                        ref numOfPortalCALs);
                }
                else
                {
                    //create an instance of the web service
                    QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);

                    QlmAspService.GetNumberOfPortalCALsRequest requestGetNumberOfPortalCALs = new QlmAspService.GetNumberOfPortalCALsRequest(
                            QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedMachineName, numOfPortalCALs);
                    QlmAspService.GetNumberOfPortalCALsResponse responseGetNumberOfPortalCALs = lm.GetNumberOfPortalCALsAsync(requestGetNumberOfPortalCALs).Result;
                    // Taken from the response before parsing, so a count the server sent is
                    // returned even if the status parses as a failure.
                    numOfPortalCALs = responseGetNumberOfPortalCALs.numberOfPortalCALs;
                    xmlResults = responseGetNumberOfPortalCALs.result;
                }

                //parse the results string into a LicenseInfo object
                ILicenseInfo licenseInfo = new LicenseInfo();

                // The parse outcome is discarded; only its message in errorDescription reaches the
                // caller, next to whatever count was read.
                _ = base.ParseResults(xmlResults, ref licenseInfo, ref errorDescription);
            }

            catch (WebException ex)
            {
                errorDescription = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                LogEvent(EventLogEntryType.Error, 115, LOG_SOURCE, errorDescription);
            }
        }
        catch (Exception ex)
        {
            errorDescription = ex.Message;
            LogEvent(EventLogEntryType.Error, 120, LOG_SOURCE, errorDescription);
        }
        // -1 when the request threw before a count arrived; otherwise the server's number.
        return numOfPortalCALs;
    }

    /// <summary>
    /// Releases an Admin Portal CAL by removing it from the WebService activation log.
    /// </summary>
    /// <param name="licenseServiceUrl">URL of QLM Web Service. This is ALWAYS the local product. Used to verify the activation log can be found.</param>
    /// <param name="licenseInfoXml">Raw XML string of candidate extension license info. Extension must ALWAYS have the ProductId, the CustomerCode as well as the name of the machine where the activation occurred.</param>
    /// <returns>True if successful</returns>
    public bool ReleasePortalLicenseKey(string licenseServiceUrl, string licenseInfoXml, out string errorDescription)
    {
        // Sends the license info XML, protected with the admin key, so the server releases the
        // portal license key it describes. The fields named in the doc comment above are not
        // checked on the client side.
        bool results = false;
        errorDescription = string.Empty;
        string xmlResults = string.Empty;

        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                // The whole XML string is protected as one argument.
                string encryptedLicenseInfoXml = wsUtils.ProtectArgument(licenseInfoXml, wsUtils.AdminEncryptionKey, this.encryptionEncoding);

                if (UseNetCoreServer(licenseServiceUrl))
                {
                    xmlResults = QlmLicenseWebServiceExtensions.ReleasePortalLicenseKey(
                        this,
                        GetWebServiceUrl(licenseServiceUrl),
                        encryptedLicenseInfoXml);
                }
                else
                {
                    //create an instance of the web service
                    QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);
                    // Status XML comes from the result field of the SOAP reply.
                    xmlResults = lm.ReleasePortalLicenseKeyAsync(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedLicenseInfoXml).Result.result;
                }

                //parse the results string into a LicenseInfo object
                ILicenseInfo licenseInfo = new LicenseInfo();

                results = base.ParseResults(xmlResults, ref licenseInfo, ref errorDescription);
            }
            catch (WebException ex)
            {
                errorDescription = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                LogEvent(EventLogEntryType.Error, 125, LOG_SOURCE, errorDescription);
            }
        }
        catch (Exception ex)
        {
            errorDescription = ex.Message;
            LogEvent(EventLogEntryType.Error, 130, LOG_SOURCE, errorDescription);
        }
        return results;
    }

    /// <summary>
    /// Releases an Admin Portal CAL by removing it from the WebService activation log.
    /// </summary>
    /// <param name="licenseServiceUrl">URL of QLM Web Service. This is ALWAYS the local product. Used to verify the activation log can be found.</param>
    /// <param name="licenseInfoXml">Raw XML string of candidate extension license info. Extension must ALWAYS have the ProductId, the CustomerCode, the name of the machine where the activation occurred, and the CALID.</param>
    /// <returns>True if successful</returns>
    public bool ReleasePortalCAL(string licenseServiceUrl, string licenseInfoXml, out string errorDescription)
    {
        // Differs from ReleasePortalLicenseKey only in the server operation it calls; argument
        // protection and parsing are the same.
        bool results = false;
        errorDescription = string.Empty;
        string xmlResults = string.Empty;

        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                string encryptedLicenseInfoXml = wsUtils.ProtectArgument(licenseInfoXml, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (UseNetCoreServer(licenseServiceUrl))
                {
                    xmlResults = QlmLicenseWebServiceExtensions.ReleasePortalCAL(
                        this,
                        GetWebServiceUrl(licenseServiceUrl),
                        encryptedLicenseInfoXml);
                }
                else
                {
                    //create an instance of the web service
                    QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);
                    // Status XML comes from the result field.
                    xmlResults = lm.ReleasePortalCALAsync(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedLicenseInfoXml).Result.result;
                }

                //parse the results string into a LicenseInfo object
                ILicenseInfo licenseInfo = new LicenseInfo();

                results = base.ParseResults(xmlResults, ref licenseInfo, ref errorDescription);
            }
            catch (WebException ex)
            {
                errorDescription = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                LogEvent(EventLogEntryType.Error, 135, LOG_SOURCE, errorDescription);
            }
        }
        catch (Exception ex)
        {
            errorDescription = ex.Message;
            LogEvent(EventLogEntryType.Error, 140, LOG_SOURCE, errorDescription);
        }
        return results;
    }

    public bool ActivatePortalLicenseKey(string licenseServiceUrl, string licenseInfoXml, ref ILicenseInfo licenseInfo)
    {
        // Has no error out parameter: the caller gets the bool and whatever ParseResults writes
        // into licenseInfo, which is passed straight through by ref.
        bool results = false;
        string xmlResults = string.Empty;

        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                // Protected with the admin key, like the other portal calls.
                string encryptedLicenseInfoXml = wsUtils.ProtectArgument(licenseInfoXml, wsUtils.AdminEncryptionKey, this.encryptionEncoding);

                if (UseNetCoreServer(licenseServiceUrl))
                {
                    xmlResults = QlmLicenseWebServiceExtensions.ActivatePortalLicenseKey(
                        this,
                        GetWebServiceUrl(licenseServiceUrl),
                        encryptedLicenseInfoXml);
                }
                else
                {
                    //create an instance of the web service
                    QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);
                    xmlResults = lm.ActivatePortalLicenseKeyAsync(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedLicenseInfoXml).Result.result;
                }

                // Local message, so parse failure text stays inside this method; the caller sees
                // only the bool and licenseInfo.
                string errorDescription = string.Empty;
                results = base.ParseResults(xmlResults, ref licenseInfo, ref errorDescription);
            }

            catch (WebException ex)
            {
                // This message goes only to the event log, under id 145.
                string errorDescription = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                LogEvent(EventLogEntryType.Error, 145, LOG_SOURCE, errorDescription);
            }
        }
        catch (Exception ex)
        {
            // Outer failures are logged under id 150 with the exception's message and are not
            // reported otherwise.
            LogEvent(EventLogEntryType.Error, 150, LOG_SOURCE, ex.Message);
        }
        return results;
    }

    public bool ActivatePortalCALs(string licenseServiceUrl, string licenseInfoXml, ref ILicenseInfo licenseInfo)
    {
        // Like ActivatePortalLicenseKey but for CALs. On exceptions it writes the message into
        // licenseInfo.ErrorMessage, so licenseInfo must be non-null for the catch blocks to
        // complete.
        bool results = false;
        string xmlResults = string.Empty;

        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                string encryptedLicenseInfoXml = wsUtils.ProtectArgument(licenseInfoXml, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (UseNetCoreServer(licenseServiceUrl))
                {
                    xmlResults = QlmLicenseWebServiceExtensions.ActivatePortalCALs(
                        this,
                        GetWebServiceUrl(licenseServiceUrl),
                        encryptedLicenseInfoXml);
                }
                else
                {
                    //create an instance of the web service
                    QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);
                    // Status XML comes from the result field.
                    xmlResults = lm.ActivatePortalCALsAsync(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedLicenseInfoXml).Result.result;
                }

                string errorDescription = string.Empty;
                // Parse failure text stays in the local errorDescription; details reach the caller
                // only through licenseInfo.
                results = base.ParseResults(xmlResults, ref licenseInfo, ref errorDescription);
            }

            catch (WebException ex)
            {
                // The built contact-server message is stored on licenseInfo and also logged.
                licenseInfo.ErrorMessage = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                LogEvent(EventLogEntryType.Error, 155, LOG_SOURCE, licenseInfo.ErrorMessage);
            }
        }
        catch (Exception ex)
        {
            licenseInfo.ErrorMessage = ex.Message;
            LogEvent(EventLogEntryType.Error, 160, LOG_SOURCE, licenseInfo.ErrorMessage);
        }
        return results;
    }

    public bool ActivateExtensionLicense(string licenseServiceUrl, string cryptedLicenseInfoXml
       , string sClientOSTimeZoneName
      , int itbIsDaylightSavingTime
      , int bufferTimeDays
      , int bufferTimeMinutes
      , string tbFakeExpirationDate

     , out ILicenseInfo oLicenseInfo)
    {
         // Activates an extension license from cryptedLicenseInfoXml. The time zone name,
         // daylight-saving flag, buffer days and minutes, and tbFakeExpirationDate are forwarded
         // unchanged on both transports. The error text is local and only logged.
         bool results = false;
        string errorDescription = string.Empty;
        string xmlResults = string.Empty;

        // Null until the server answers, so a failure before the response leaves it null and
        // callers need to check before reading it.
        oLicenseInfo = null;
        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

           
            try
            {
                // Protected with the admin key, whatever protection the caller already applied.
                string encryptedLicenseInfoXml = wsUtils.ProtectArgument(cryptedLicenseInfoXml, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
               
                if (UseNetCoreServer(licenseServiceUrl))
                {
                    xmlResults = QlmLicenseWebServiceExtensions.ActivateExtensionLicense(
                        this,
                        GetWebServiceUrl(licenseServiceUrl),
                        encryptedLicenseInfoXml,
                        sClientOSTimeZoneName,
                        itbIsDaylightSavingTime,
                        bufferTimeDays,
                        bufferTimeMinutes,
                        tbFakeExpirationDate);
                }
                else
                {
                    //create an instance of the web service
                    QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);
                    xmlResults = lm.ActivateExtensionLicenseAsync(
                        QlmLicenseLib.QlmWebServiceUtils.soapExtension
                        , encryptedLicenseInfoXml
                        , sClientOSTimeZoneName
                        , itbIsDaylightSavingTime
                        , bufferTimeDays
                        , bufferTimeMinutes
                        , tbFakeExpirationDate).Result.result;
                }

                // A fresh LicenseInfo is created here and filled by ParseResults, so once a
                // response arrives the object exists even when results is false.
                oLicenseInfo = new LicenseInfo();
                results = base.ParseResults(xmlResults, ref oLicenseInfo, ref errorDescription);
            }
            catch (WebException ex)
            {
                errorDescription = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                // Shares event ids 145 and 150 with ActivatePortalLicenseKey.
                LogEvent(EventLogEntryType.Error, 145, LOG_SOURCE, errorDescription);
            }
        }
        catch (Exception ex)
        {
            errorDescription = ex.Message;
            LogEvent(EventLogEntryType.Error, 150, LOG_SOURCE, errorDescription);
        }
        return results;
    }


     public bool ValidateExtensionLicense(string licenseServiceUrl, string cryptedLicenseInfoXml
     , string sClientOSTimeZoneName
     , int itbIsDaylightSavingTime
     , int bufferTimeDays
     , int bufferTimeMinutes
     , string tbFakeExpirationDate
     , out ILicenseInfo oLicenseInfo)
    {
        // Validation counterpart of ActivateExtensionLicense with the same parameters. It differs
        // by creating oLicenseInfo before the request and by protecting the XML with the
        // communication key.
        bool results = false;
        string errorDescription = string.Empty;
        string xmlResults = string.Empty;

        // Created before the try, so both catch blocks can set ErrorMessage and ServerErrorCode on
        // it.
        oLicenseInfo = new LicenseInfo();
        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                // Uses wsUtils.CommunicationEncryptionKey, where ActivateExtensionLicense uses
                // wsUtils.AdminEncryptionKey for the same kind of XML.
                string encryptedLicenseInfoXml = wsUtils.ProtectArgument(cryptedLicenseInfoXml, wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);
                //create an instance of the web service
                if (UseNetCoreServer(licenseServiceUrl))
                {
                    xmlResults = QlmLicenseWebServiceExtensions.ValidateExtensionLicense(
                        this,
                        GetWebServiceUrl(licenseServiceUrl),
                        encryptedLicenseInfoXml,
                        sClientOSTimeZoneName,
                        itbIsDaylightSavingTime,
                        bufferTimeDays,
                        bufferTimeMinutes,
                        tbFakeExpirationDate);
                }
                else
                {
                    // The service is created inside the else branch, only when the .NET Core path
                    // is not taken.
                    QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);
                    xmlResults = lm.ValidateExtensionLicenseAsync(
                        QlmLicenseLib.QlmWebServiceUtils.soapExtension
                        , encryptedLicenseInfoXml
                        , sClientOSTimeZoneName
                        , itbIsDaylightSavingTime
                        , bufferTimeDays
                        , bufferTimeMinutes
                        , tbFakeExpirationDate).Result.result;
                }

                results = base.ParseResults(xmlResults, ref oLicenseInfo, ref errorDescription);
            }
            catch (WebException ex)
            {
                 // Logged under id 146 with the bare exception message, then recorded on the
                 // returned object.
                 QlmLicenseLib.QlmLicense.LogEvent(EventLogEntryType.Error, 146, LOG_SOURCE, ex.Message);
                oLicenseInfo.ErrorMessage = ex.Message;
                // Both handlers mark the returned object with ConnectionToServer_Error, so callers
                // can tell a caught exception apart from a server-side rejection.
                oLicenseInfo.ServerErrorCode = QlmLicenseLib.EServerErrorCode.ConnectionToServer_Error;
            }
        }
        catch (Exception ex)
        {
            oLicenseInfo.ErrorMessage = ex.Message;
            oLicenseInfo.ServerErrorCode = QlmLicenseLib.EServerErrorCode.ConnectionToServer_Error;
            LogEvent(EventLogEntryType.Error, 150, LOG_SOURCE, ex.Message);
        }

        return results;
    }

    #region License Settings Templates
    /// <summary>
    /// Gets a list of sql license settings templates for the given product ID
    /// </summary>
    /// <param name="licenseServiceUrl">URL of license server</param>
    /// <returns>List of License Settings Templates</returns>
    public List<QlmLicenseSettingsTemplate> GetLicenseSettingsTemplates(string licenseServiceUrl, out string errorDescription)
    {
        // Returns the templates as a list that is never null. It is empty when the query fails,
        // when the data set is empty, or when an exception occurs before any row is read.
        errorDescription = string.Empty;
        // Receives the status XML from GetDataSetEx, which ParseResults checks.
        string sqlResults = string.Empty;
        List<QlmLicenseSettingsTemplate> templatesList = new List<QlmLicenseSettingsTemplate>();
        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                string strDSLicenseInfo = string.Empty;
                // Reads the "LicenseSettingsTemplates" source with an empty filter, so no
                // filtering is asked for. The data set arrives in strDSLicenseInfo.
                this.GetDataSetEx(licenseServiceUrl, "LicenseSettingsTemplates", string.Empty, ref strDSLicenseInfo, out sqlResults);

                //parse the results string into a LicenseInfo object
                ILicenseInfo licenseInfo = new LicenseInfo();

                // The data set is only loaded when the status parses as success; otherwise
                // errorDescription holds the parse message and the list stays empty.
                if (ParseResults(sqlResults, ref licenseInfo, ref errorDescription))
                {
                    //Load the list
                    if (!string.IsNullOrEmpty(strDSLicenseInfo))
                    {
                        // An empty data set string skips this load entirely.
                        DataSet dataSet = QlmXmlUtils.LoadDataSetFromXml(strDSLicenseInfo);
                        // Only the first table is read. A null data set, no tables or no rows all
                        // leave the list empty.
                        if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                        {
                            DataRowCollection rows = dataSet.Tables[0].Rows;
                            if (rows != null)
                            {
                                foreach (DataRow row in rows)
                                {
                                    QlmLicenseSettingsTemplate template = new QlmLicenseSettingsTemplate();
                                    // TemplateID is cast straight to int, so a column of another
                                    // type or a missing column throws. The outer catch then
                                    // returns the templates added so far, with the message in
                                    // errorDescription.
                                    template.TemplateID = (int)row["TemplateID"];
                                    // A DBNull in these text columns becomes an empty string
                                    // through ToString.
                                    template.TemplateName = row["TemplateName"].ToString();
                                    template.TemplateCategory = row["TemplateCategory"].ToString();
                                    template.LicenseInfo = row["LicenseInfo"].ToString();

                                    templatesList.Add(template);
                                }
                            }
                        }
                    }
                }
            }

            catch (WebException ex)
            {
                errorDescription = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                LogEvent(EventLogEntryType.Error, 35, LOG_SOURCE, errorDescription);
            }
        }
        catch (Exception ex)
        {
            errorDescription = ex.Message;
            LogEvent(EventLogEntryType.Error, 40, LOG_SOURCE, errorDescription);
        }
        return templatesList;
    }

    /// <summary>
    /// Adds a license settings template to the web service
    /// </summary>
    /// <param name="licenseServiceUrl">URL of the license webservice</param>
    /// <param name="template">New template</param>
    /// <param name="errorDescription">Description of error if failed</param>
    /// <returns></returns>
    public bool AddLicenseSettingsTemplate(string licenseServiceUrl, QlmLicenseSettingsTemplate template, out string errorDescription)
    {
        // Creates a template on the server. Only TemplateName is protected; TemplateCategory and
        // LicenseInfo go as stored on the template, and TemplateID is not sent. A null template
        // throws at the first property access and lands in the outer catch.
        bool results = false;
        errorDescription = string.Empty;
        string xmlResults = string.Empty;

        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                // Protected with the admin key before the transport branch, so both paths send the
                // same value.
                string encryptedTemplateName = wsUtils.ProtectArgument(template.TemplateName, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (UseNetCoreServer(licenseServiceUrl))
                {
                    xmlResults = QlmLicenseWebServiceExtensions.AddLicenseSettingsTemplate(
                        this,
                        GetWebServiceUrl(licenseServiceUrl),
                        encryptedTemplateName,
                        template.TemplateCategory,
                        template.LicenseInfo);
                }
                else
                {
                    //create an instance of the web service
                    QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);

                    // Status XML comes from the response field.
                    xmlResults = lm.AddLicenseSettingsTemplateAsync(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedTemplateName, template.TemplateCategory, template.LicenseInfo).Result.response;
                }
                //parse the results string into a LicenseInfo object
                ILicenseInfo licenseInfo = new LicenseInfo();

                results = base.ParseResults(xmlResults, ref licenseInfo, ref errorDescription);
            }

            catch (WebException ex)
            {
                errorDescription = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                LogEvent(EventLogEntryType.Error, 35, LOG_SOURCE, errorDescription);
            }
        }
        catch (Exception ex)
        {
            errorDescription = ex.Message;
            LogEvent(EventLogEntryType.Error, 40, LOG_SOURCE, errorDescription);
        }
        return results;
    }

    /// <summary>
    /// Updates an existing license settings template on the web service
    /// </summary>
    /// <param name="licenseServiceUrl">URL of the license webservice</param>
    /// <param name="template">Updated template</param>
    /// <param name="errorDescription">Description of error if failed</param>
    /// <returns></returns>
    public bool UpdateLicenseSettingsTemplate(string licenseServiceUrl, QlmLicenseSettingsTemplate template, out string errorDescription)
    {
        // Updates a stored template. Unlike the add call it also sends TemplateID, next to the
        // protected name, the category and the license info.
        bool results = false;
        errorDescription = string.Empty;
        string xmlResults = string.Empty;

        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                string encryptedTemplateName = wsUtils.ProtectArgument(template.TemplateName, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (UseNetCoreServer(licenseServiceUrl))
                {
                    // The .NET Core helper receives the values in the same order as the SOAP call:
                    // name, id, category, license info.
                    xmlResults = QlmLicenseWebServiceExtensions.UpdateLicenseSettingsTemplate(
                        this,
                        GetWebServiceUrl(licenseServiceUrl),
                        encryptedTemplateName,
                        template.TemplateID,
                        template.TemplateCategory,
                        template.LicenseInfo);
                }
                else
                {
                    //create an instance of the web service
                    QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);

                    xmlResults = lm.UpdateLicenseSettingsTemplateAsync(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedTemplateName, template.TemplateID, template.TemplateCategory, template.LicenseInfo).Result.response;
                }
                //parse the results string into a LicenseInfo object
                ILicenseInfo licenseInfo = new LicenseInfo();

                results = base.ParseResults(xmlResults, ref licenseInfo, ref errorDescription);
            }

            catch (WebException ex)
            {
                errorDescription = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                LogEvent(EventLogEntryType.Error, 35, LOG_SOURCE, errorDescription);
            }
        }
        catch (Exception ex)
        {
            errorDescription = ex.Message;
            LogEvent(EventLogEntryType.Error, 40, LOG_SOURCE, errorDescription);
        }
        return results;
    }

    /// <summary>
    /// Deletes a license settings template from the web service
    /// </summary>
    /// <param name="licenseServiceUrl">URL of the license webservice</param>
    /// <param name="template">License settings template to delete</param>
    /// <param name="errorDescription">Description of error if failed</param>
    /// <returns></returns>
    public bool DeleteLicenseSettingsTemplate(string licenseServiceUrl, QlmLicenseSettingsTemplate template, out string errorDescription)
    {
        // Deletes a template by sending its protected TemplateName and its TemplateID; category
        // and license info are not sent.
        bool results = false;
        errorDescription = string.Empty;
        string xmlResults = string.Empty;

        try
        {
            //show the nag dialog if needed
            DisplayNagDialog();

            CheckProfessionalApi(licenseServiceUrl);

            try
            {
                string encryptedTemplateName = wsUtils.ProtectArgument(template.TemplateName, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (UseNetCoreServer(licenseServiceUrl))
                {
                    xmlResults = QlmLicenseWebServiceExtensions.DeleteLicenseSettingsTemplate(
                        this,
                        GetWebServiceUrl(licenseServiceUrl),
                        encryptedTemplateName,
                        template.TemplateID);
                }
                else
                {
                    //create an instance of the web service
                    QlmWebService.QlmService lm = CreateService(licenseServiceUrl, this.GUID, this.enableSoapExtension);

                    // Status XML comes from the response field; as in every method here, the bool
                    // is the parsed outcome.
                    xmlResults = lm.DeleteLicenseSettingsTemplateAsync(QlmLicenseLib.QlmWebServiceUtils.soapExtension, encryptedTemplateName, template.TemplateID).Result.response;
                }
                //parse the results string into a LicenseInfo object
                ILicenseInfo licenseInfo = new LicenseInfo();

                results = base.ParseResults(xmlResults, ref licenseInfo, ref errorDescription);
            }
            catch (WebException ex)
            {
                errorDescription = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, licenseServiceUrl);
                LogEvent(EventLogEntryType.Error, 35, LOG_SOURCE, errorDescription);
            }
        }
        catch (Exception ex)
        {
            errorDescription = ex.Message;
            LogEvent(EventLogEntryType.Error, 40, LOG_SOURCE, errorDescription);
        }
        // False if the call threw or the server's status parsed as failure, with the reason in
        // errorDescription.
        return results;
    }
    #endregion
}
