/*
 * Runs administrative requests against a license server for one database id. Most public methods
 * follow the same order: they start a session and bind the service URL for dbId, and then they
 * encrypt selected inputs with the inherited wsUtils key helpers and encryptionEncoding. Next they
 * call the REST endpoint when ServiceAvailabilityChecker reports it available, or otherwise a
 * freshly built SOAP client. The server's result string goes through LicenseResponseParser, which
 * decides the success flag and fills infoType, or fills a caller-supplied ILicenseInfo. Network
 * failures and other exceptions are caught, turned into message text and logged through
 * DiagnosticLogger, so callers see a false or sentinel result and a message instead of an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using QlmLicenseLib.Notification;
using QlmLicenseLib.QlmWebService;
using QlmLicenseLib;
using System.Diagnostics.Eventing.Reader;

namespace QlmLicenseLib
{
    /// <summary>
    /// Derives from QlmLicense and reads the inherited fields wsUtils, encryptionEncoding and
    /// enableSoapExtension, which are not declared in this class. Every request therefore uses the
    /// encryption and SOAP settings of the license state this object carries.
    /// </summary>
    internal class QlmAdminLicense : QlmLicense
    {
        private const string _tracingName = "QlmAdminLicense";

        /// <summary>
        /// Adds nothing beyond base initialization, so service and product settings have to reach
        /// the object by other means before the request methods run.
        /// </summary>
        public QlmAdminLicense()
            : base()
        {
        }

        /// <summary>
        /// Builds an admin object that talks to the same service as an existing license. It copies
        /// the service settings, communication settings and license id, then defines the product
        /// from the source's id, name, major and minor version, product key and version list. Every
        /// copy goes through LicenseStateCopier getters and setters rather than field assignment.
        /// </summary>
        public QlmAdminLicense(QlmLicense qlmLicense)
            : base()
        {
            LicenseStateCopier.SetServiceSettings(this, LicenseStateCopier.GetServiceSettings(qlmLicense));
            LicenseStateCopier.SetCommunicationSettings(this, LicenseStateCopier.GetCommunicationSettings(qlmLicense));
            LicenseStateCopier.SetLicenseId(this, LicenseIdReader.Read(qlmLicense));
            // The six product values are read from the source in one call, so the new object
            // describes the same product that qlmLicense had defined at copy time.
            LicenseStateCopier.DefineProduct(this,
                LicenseStateCopier.GetProductId(qlmLicense),
                LicenseStateCopier.GetProductName(qlmLicense),
                LicenseStateCopier.GetMajorVersion(qlmLicense),
                LicenseStateCopier.GetMinorVersion(qlmLicense),
                LicenseStateCopier.GetProductKey(qlmLicense),
                LicenseVersions.Read(qlmLicense));
        }

        #region Public Methods
        /// <summary>
        /// A thin wrapper that passes resource string 20728 as the table name. The return value,
        /// dataSet and infoType mean exactly what they mean in QueryLicenseInfoSchema.
        /// </summary>
        public bool GetLicenseInfoSchema(string dbId, out string dataSet, out string infoType)
        {
            return QueryLicenseInfoSchema(dbId, StringResourceLookup.Get(20728), out dataSet, out infoType);
        }

        /// <summary>
        /// Fetches a schema description for tableName. It returns true only when the parser accepts
        /// the server's result string, with dataSet carrying the schema text. On the REST path
        /// tableName is forwarded as is. On the SOAP path it selects one of several typed schema
        /// requests. infoType ends up holding either the parser's message or the error text from a
        /// catch block.
        /// </summary>
        public bool QueryLicenseInfoSchema(string dbId, string tableName, out string dataSet, out string infoType)
        {
            // The out parameters and the result are initialized before the try, so every exit
            // path, including both catch blocks, leaves them defined (empty strings and false).
            dataSet = string.Empty;
            infoType = string.Empty;
            bool result = false;
            string results = string.Empty;

            // The outer try covers session start and URL binding as well. A WebException thrown by
            // those two calls is outside the inner try, so it is handled by the generic catch
            // below, without the dbId-specific message.
            try
            {
                // The session is started before the URL is bound to dbId. Both steps are repeated
                // on every public call, so no method depends on an earlier call having prepared
                // the service.
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    QlmService wsQmlService;
                    ILicenseInfo tempLicenseInfo;
                    // The REST or SOAP choice is made per call for this dbId, so one instance can
                    // use different transports for different databases or at different times.
                    if (ServiceAvailabilityChecker.IsRestAvailable(this, dbId))
                    {
                        // The REST helper receives the endpoint resolved for dbId and fills
                        // dataSet by ref. Its return value is the raw result string that the
                        // parser checks below.
                        results = QlmRestServiceUtils.GetSchema(this, ServiceEndpointResolver.Resolve(this, dbId), tableName, ref dataSet);
                    }
                    else
                    {
                        // A new SOAP client is created for each call from the current service
                        // configuration and the enableSoapExtension flag. No client is cached
                        // between calls.
                        wsQmlService = ServiceClientFactory.Create(this, dbId, ServiceConfigProvider.GetConfig(this), enableSoapExtension);

                        // tableName is matched with ordinal, case-sensitive string equality
                        // against resource strings. Two different resource ids lead to the same
                        // license-info schema request. If no branch matches, no SOAP call is made,
                        // and dataSet and results stay empty, so the parser receives an empty
                        // string.
                        if (tableName == StringResourceLookup.Get(20573) || tableName == StringResourceLookup.Get(20603))
                        {
                            // Every branch follows the same shape. It builds the typed request
                            // from the shared QlmWebServiceUtils.soapExtension and the current,
                            // still empty, dataSet, sends it, unwraps the response and copies its
                            // dataSet and result fields out.
                            QlmAspService.GetLicenseInfoSchemaRequest request = Utils.IetQlmAspServiceGetLicenseInfoSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                            QlmAspService.GetLicenseInfoSchemaResponse response = Utils.IetQlmAspServiceGetLicenseInfoSchemaResponse(wsQmlService.GetLicenseInfoSchema(request));

                            dataSet = response.dataSet;
                            results = response.result;
                        }
                        else if (tableName == StringResourceLookup.Get(11575))
                        {
                            QlmAspService.GetCustomersSchemaRequest request = Utils.IetQlmAspServiceGetCustomersSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                            QlmAspService.GetCustomersSchemaResponse response = Utils.IetQlmAspServiceGetCustomersSchemaResponse(wsQmlService.GetCustomersSchema(request));

                            dataSet = response.dataSet;
                            results = response.result;
                        }
                        else if (tableName == StringResourceLookup.Get(11479))
                        {
                            QlmAspService.GetActivationAttemptsSchemaRequest request = Utils.IetQlmAspServiceGetActivationAttemptsSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                            QlmAspService.GetActivationAttemptsSchemaResponse response = Utils.IetQlmAspServiceGetActivationAttemptsSchemaResponse(wsQmlService.GetActivationAttemptsSchema(request));

                            dataSet = response.dataSet;
                            results = response.result;
                        }
                        else if (tableName == StringResourceLookup.Get(11502))
                        {
                            QlmAspService.GetAnalyticsInstallsSchemaRequest request = Utils.IetQlmAspServiceGetAnalyticsInstallsSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                            QlmAspService.GetAnalyticsInstallsSchemaResponse response = Utils.IetQlmAspServiceGetAnalyticsInstallsSchemaResponse(wsQmlService.GetAnalyticsInstallsSchema(request));

                            dataSet = response.dataSet;
                            results = response.result;
                        }
                        else if (tableName == StringResourceLookup.Get(10184))
                        {
                            QlmAspService.GetAuditTrailSchemaRequest request = Utils.IetQlmAspServiceGetAuditTrailSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                            QlmAspService.GetAuditTrailSchemaResponse response = Utils.IetQlmAspServiceGetAuditTrailSchemaResponse(wsQmlService.GetAuditTrailSchema(request));

                            dataSet = response.dataSet;
                            results = response.result;
                        }
                        else if (tableName == StringResourceLookup.Get(10214))
                        {
                            QlmAspService.GetLicenseHistoryInfoSchemaRequest request = Utils.IetQlmAspServiceGetLicenseHistoryInfoSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                            QlmAspService.GetLicenseHistoryInfoSchemaResponse response = Utils.IetQlmAspServiceGetLicenseHistoryInfoSchemaResponse(wsQmlService.GetLicenseHistoryInfoSchema(request));

                            dataSet = response.dataSet;
                            results = response.result;
                        }
                        else if (tableName == StringResourceLookup.Get(9739))
                        {
                            QlmAspService.GetIllegalComputersSchemaRequest request = Utils.IetQlmAspServiceGetIllegalComputersSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                            QlmAspService.GetIllegalComputersSchemaResponse response = Utils.IetQlmAspServiceGetIllegalComputersSchemaResponse(wsQmlService.GetIllegalComputersSchema(request));

                            dataSet = response.dataSet;
                            results = response.result;
                        }
                        else if (tableName == StringResourceLookup.Get(8689))
                        {
                            QlmAspService.GetActivationLogSchemaRequest request = Utils.IetQlmAspServiceGetActivationLogSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                            QlmAspService.GetActivationLogSchemaResponse response = Utils.IetQlmAspServiceGetActivationLogSchemaResponse(wsQmlService.GetActivationLogSchema(request));

                            dataSet = response.dataSet;
                            results = response.result;
                        }
                    }
                    // The parser fills a throwaway ILicenseInfo. Only its boolean return and the
                    // text it writes into infoType leave this method.
                    tempLicenseInfo = LicenseInfoFactory.Create();
                    result = LicenseResponseParser.Parse(this, results, ref tempLicenseInfo, ref infoType);
                }
                catch (WebException err)
                {
                    // Turns a transport failure into a message built with the error context and
                    // dbId. That message is both the caller's infoType and the logged text. This
                    // catch logs with second argument 5, while the outer catch uses 10, which
                    // tells the two failure sites apart in the log.
                    infoType = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), err, dbId);
                    DiagnosticLogger.Write(1, 5, StringResourceLookup.Get(8615), infoType);
                }
            }
            catch (Exception err)
            {
                // Any other exception, including ones from session start, URL binding or parsing,
                // is formatted generically. result stays false in that case.
                infoType = ExceptionMessageFormatter.Format(err);
                DiagnosticLogger.Write(1, 10, StringResourceLookup.Get(8615), infoType);
            }
            return result;
        }

        /// <summary>
        /// Delegates to QueryLicenseInfoSchema with resource 8716 as the table name. Unlike
        /// QueryCustomersSchema, it therefore checks for REST first and takes the REST path when
        /// one is available.
        /// </summary>
        public bool GetCustomersSchema(string dbId, out string dataSet, out string infoType)
        {
            return QueryLicenseInfoSchema(dbId, StringResourceLookup.Get(8716), out dataSet, out infoType);
        }

        /// <summary>
        /// Fetches the customers schema through SOAP only. No REST availability check is made, so
        /// this method builds the SOAP client even for a dbId that the other methods would serve
        /// over REST.
        /// </summary>
        public bool QueryCustomersSchema(string dbId, out string dataSet, out string infoType)
        {
            QlmAspService.GetCustomersSchemaRequest request;
            QlmAspService.GetCustomersSchemaResponse response;
            dataSet = string.Empty;
            infoType = string.Empty;
            bool result = false;

            try
            {
                string results = string.Empty;
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    // Uses the same inherited enableSoapExtension flag as the other methods,
                    // written here with an explicit this qualifier.
                    QlmService service = ServiceClientFactory.Create(this, dbId, ServiceConfigProvider.GetConfig(this), this.enableSoapExtension);
                    request = Utils.IetQlmAspServiceGetCustomersSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                    response = Utils.IetQlmAspServiceGetCustomersSchemaResponse(service.GetCustomersSchema(request));
                    dataSet = response.dataSet;
                    results = response.result;
                    ILicenseInfo initializedLicenseInfo = LicenseInfoFactory.Create();
                    // The parser decides success from the result string. The schema text in
                    // dataSet is handed back unchanged whatever the parser reports.
                    result = LicenseResponseParser.Parse(this, results, ref initializedLicenseInfo, ref infoType);
                }
                catch (WebException exception)
                {
                    infoType = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), exception, dbId);
                    DiagnosticLogger.Write(1, 15, StringResourceLookup.Get(8732), infoType);
                }
            }
            catch (Exception exception2)
            {
                infoType = ExceptionMessageFormatter.Format(exception2);
                DiagnosticLogger.Write(1, 20, StringResourceLookup.Get(8732), infoType);
            }
            return result;
        }

        /// <summary>
        /// Fetches the dataset schema for dbId, protected by password. The password is encrypted
        /// with the key from KeyEncodingProvider and encryptionEncoding before either transport is
        /// chosen, and only the encrypted form is passed on.
        /// </summary>
        public bool QueryDataSetSchema(string dbId, string password, out string dataSet, out string infoType)
        {
            bool result = false;
            dataSet = string.Empty;
            infoType = string.Empty;
            string results = string.Empty;
            QlmService wsQmlService;
            QlmAspService.GetDataSetSchemaRequest request;
            QlmAspService.GetDataSetSchemaResponse response;
            ILicenseInfo tempLicenseInfo;
            string encPassword;

            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    // Encryption runs inside the inner try. A failure there is not a WebException,
                    // so it reaches the outer catch and is logged with 183 rather than 182.
                    encPassword = ActivationKeyEncryptor.Encrypt(wsUtils, password, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);

                    if (ServiceAvailabilityChecker.IsRestAvailable(this, dbId))
                    {
                        results = QlmRestServiceUtils.GetDataSetSchema(this, ServiceEndpointResolver.Resolve(this, dbId), encPassword, ref dataSet);
                    }
                    else
                    {
                        wsQmlService = ServiceClientFactory.Create(this, dbId, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                        request = Utils.IetQlmAspServiceGetDataSetSchemaRequest(QlmWebServiceUtils.soapExtension, encPassword, dataSet);
                        response = Utils.IetQlmAspServiceGetDataSetSchemaResponse(wsQmlService.GetDataSetSchema(request));

                        dataSet = response.dataSet;
                        results = response.result;
                    }

                    tempLicenseInfo = LicenseInfoFactory.Create();
                    result = LicenseResponseParser.Parse(this, results, ref tempLicenseInfo, ref infoType);
                }
                catch (WebException err)
                {
                    infoType = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), err, dbId);

                    DiagnosticLogger.Write(1, 182, StringResourceLookup.Get(15715), infoType);
                }
            }
            catch (Exception err)
            {
                infoType = ExceptionMessageFormatter.Format(err);

                DiagnosticLogger.Write(1, 183, StringResourceLookup.Get(15715), infoType);
            }

            return result;
        }

        /// <summary>
        /// Reads license rows through DataSetQuery instead of a dedicated service operation. liList
        /// stays null unless the parser accepts the query's result string. infoType carries the
        /// parser's message, or the error text from a catch block.
        /// </summary>
        public bool ListLicenses(string dbId, string password, out List<ILicenseInfo> liList, out string infoType)
        {
            string results = string.Empty;
            bool result = false;
            infoType = string.Empty;
            liList = null;
            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    string datasetOfColumns = string.Empty;
                    ILicenseInfo tempLicense;
                    // Builds the query text by inserting password between the format string 16139
                    // and the value 16189. Here the password becomes part of the query string and
                    // is not passed through ActivationKeyEncryptor.
                    string query = MessageFormatter.Format(StringResourceLookup.Get(16139), password, StringResourceLookup.Get(16189));
                    // Both ref strings are filled by the query: datasetOfColumns receives the
                    // serialized rows and results receives the status string. The arguments 1 and
                    // the two empty strings are passed to DataSetQuery as they stand.
                    DataSetQuery.GetDataSet(this, dbId, StringResourceLookup.Get(16244), query, 1, string.Empty, string.Empty, ref datasetOfColumns, ref results);
                    tempLicense = LicenseInfoFactory.Create();
                    bool resultVal = LicenseResponseParser.Parse(this, results, ref tempLicense, ref infoType);

                    // The rows are only parsed once the status string was accepted, so a failed
                    // query leaves liList null rather than an empty list.
                    if (resultVal)
                    {
                        // LicenseListParser turns the serialized rows into ILicenseInfo objects
                        // and may write its own message into infoType, replacing the parser's
                        // text.
                        liList = LicenseListParser.Parse(datasetOfColumns, ref infoType);
                    }
                }
                catch (WebException err)
                {
                    infoType = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), err, dbId);
                    DiagnosticLogger.Write(1, 175, StringResourceLookup.Get(15983), infoType);

                }
            }
            catch (Exception err)
            {
                infoType = ExceptionMessageFormatter.Format(err);
                DiagnosticLogger.Write(1, 180, StringResourceLookup.Get(15983), infoType);

            }
            return result;
        }

        /// <summary>
        /// Uploads the byte array emailTemplates for dbId. The credential sent with it is the
        /// encryption of the fixed resource string 14752, not a caller value. The template bytes
        /// themselves are passed on unencrypted, exactly as given.
        /// </summary>
        public bool SubmitLicenseData(string dbId, byte[] emailTemplates, out string infoType)
        {
            bool result = false;
            infoType = string.Empty;
            string results = string.Empty;
            QlmService wsQmlService;
            QlmAspService.UploadEmailTemplatesResponse response;
            ILicenseInfo tempLicenseInfo;
            string encdbPassword;
            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    encdbPassword = ActivationKeyEncryptor.Encrypt(wsUtils, StringResourceLookup.Get(14752), KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);

                    if (ServiceAvailabilityChecker.IsRestAvailable(this, dbId))
                    {
                        // The REST helper takes the encrypted credential and the raw bytes and
                        // returns the result string directly.
                        results = QlmRestServiceUtils.UploadEmailTemplates(this, ServiceEndpointResolver.Resolve(this, dbId), encdbPassword, emailTemplates);
                    }
                    else
                    {
                        wsQmlService = ServiceClientFactory.Create(this, dbId, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                        // The SOAP upload is called with plain arguments rather than a request
                        // object, and only the result field of the response is used.
                        response = Utils.IetQlmAspServiceUploadEmailTemplatesResponse(wsQmlService.UploadEmailTemplates(QlmWebServiceUtils.soapExtension, encdbPassword, emailTemplates));
                        results = response.result;
                    }
                    tempLicenseInfo = LicenseInfoFactory.Create();
                    result = LicenseResponseParser.Parse(this, results, ref tempLicenseInfo, ref infoType);
                }
                catch (WebException err)
                {
                    infoType = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), err, dbId);
                    DiagnosticLogger.Write(1, 25, StringResourceLookup.Get(14680), infoType);

                }
            }
            catch (Exception err)
            {
                infoType = ExceptionMessageFormatter.Format(err);
                DiagnosticLogger.Write(1, 30, StringResourceLookup.Get(14680), infoType);

            }
            return result;
        }

        /// <summary>
        /// Downloads the email templates into the caller's array. emailTemplates is replaced only
        /// when a transport call completes, so after a failure before that point the caller still
        /// holds whatever array was passed in. The credential is the encrypted resource string
        /// 14438.
        /// </summary>
        public bool DownloadEmailTemplates(string dbId, ref byte[] emailTemplates, out string infoType)
        {
            bool result = false;
            infoType = string.Empty;
            string results = string.Empty;
            QlmService wsQmlService;
            QlmAspService.DownloadEmailTemplatesRequest request;
            QlmAspService.DownloadEmailTemplatesResponse response;
            ILicenseInfo tempLicenseInfo;
            string encdbPassword;
            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    encdbPassword = ActivationKeyEncryptor.Encrypt(wsUtils, StringResourceLookup.Get(14438), KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);

                    if (ServiceAvailabilityChecker.IsRestAvailable(this, dbId))
                    {
                        // On the REST path the helper overwrites emailTemplates by ref.
                        results = QlmRestServiceUtils.DownloadEmailTemplates(this, ServiceEndpointResolver.Resolve(this, dbId), encdbPassword, ref emailTemplates);
                    }
                    else
                    {
                        wsQmlService = ServiceClientFactory.Create(this, dbId, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                        // The SOAP request carries the caller's current array along with the
                        // credential. The response's emailTemplates then replaces it, even if the
                        // parser later rejects the result string.
                        request = Utils.IetQlmAspServiceDownloadEmailTemplatesRequest(QlmWebServiceUtils.soapExtension, encdbPassword, emailTemplates);
                        response = Utils.IetQlmAspServiceDownloadEmailTemplatesResponse(wsQmlService.DownloadEmailTemplates(request));
                        emailTemplates = response.emailTemplates;
                        results = response.result;
                    }
                    tempLicenseInfo = LicenseInfoFactory.Create();
                    result = LicenseResponseParser.Parse(this, results, ref tempLicenseInfo, ref infoType);
                }
                catch (WebException err)
                {
                    infoType = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), err, dbId);
                    DiagnosticLogger.Write(1, 35, StringResourceLookup.Get(15268), infoType);

                }
            }
            catch (Exception err)
            {
                infoType = ExceptionMessageFormatter.Format(err);
                DiagnosticLogger.Write(1, 40, StringResourceLookup.Get(15268), infoType);

            }
            return result;
        }

        /// <summary>
        /// Same flow as DownloadEmailTemplates, but for the template names string, with the
        /// credential taken from resource 12977. It logs with the same numeric codes, 35 and 40,
        /// and is told apart in the log only by its label resource.
        /// </summary>
        public bool DownloadEmailTemplateNames(string dbId, ref string emailTemplatesNames, out string infoType)
        {
            bool result = false;
            infoType = string.Empty;
            string results = string.Empty;
            QlmService wsQmlService;
            QlmAspService.DownloadEmailTemplatesNamesRequest request;
            QlmAspService.DownloadEmailTemplatesNamesResponse response;
            ILicenseInfo tempLicenseInfo;
            string encdbPassword;
            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    encdbPassword = ActivationKeyEncryptor.Encrypt(wsUtils, StringResourceLookup.Get(12928), KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);

                    if (ServiceAvailabilityChecker.IsRestAvailable(this, dbId))
                    {
                        // The REST helper writes the names into emailTemplatesNames by ref. The
                        // SOAP branch below sends the current value and takes the names back from
                        // the response.
                        results = QlmRestServiceUtils.DownloadEmailTemplatesNames(this, ServiceEndpointResolver.Resolve(this, dbId), encdbPassword, ref emailTemplatesNames);
                    }
                    else
                    {
                        wsQmlService = ServiceClientFactory.Create(this, dbId, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                        request = Utils.IetQlmAspServiceDownloadEmailTemplatesNamesRequest(QlmWebServiceUtils.soapExtension, encdbPassword, emailTemplatesNames);
                        response = Utils.IetQlmAspServiceDownloadEmailTemplatesNamesResponse(wsQmlService.DownloadEmailTemplatesNames(request));
                        emailTemplatesNames = response.emailTemplatesNames;
                        results = response.result;
                    }
                    tempLicenseInfo = LicenseInfoFactory.Create();
                    result = LicenseResponseParser.Parse(this, results, ref tempLicenseInfo, ref infoType);
                }
                catch (WebException err)
                {
                    infoType = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), err, dbId);
                    DiagnosticLogger.Write(1, 35, StringResourceLookup.Get(12977), infoType);

                }
            }
            catch (Exception err)
            {
                infoType = ExceptionMessageFormatter.Format(err);
                DiagnosticLogger.Write(1, 40, StringResourceLookup.Get(12977), infoType);

            }
            return result;
        }

        /// <summary>
        /// Sends a mail request through the server for dbId. Only subject is encrypted. body and
        /// mailToList are forwarded as given on both transports, and success is decided by the
        /// parser reading the server's result string.
        /// </summary>
        public bool SendMail(string dbId, string subject, string body, string mailToList, out string infoType)
        {
            bool result = false;


            infoType = string.Empty;
            string results = string.Empty;

            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    // The subject is encrypted with the shared key from KeyEncodingProvider, the
                    // same key used for the passwords in other methods.
                    string encSubject = ActivationKeyEncryptor.Encrypt(wsUtils, subject, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);

                    if (ServiceAvailabilityChecker.IsRestAvailable(this, dbId))
                    {
                        results = QlmRestServiceUtils.SendMail(this, ServiceEndpointResolver.Resolve(this, dbId), encSubject, body, mailToList);
                    }
                    else
                    {
                        QlmService service = ServiceClientFactory.Create(
                            this,
                            dbId,
                            ServiceConfigProvider.GetConfig(this),
                            enableSoapExtension);

                        QlmAspService.SendMailResponse response = Utils.IetQlmAspServiceSendMailResponse(
                            service.SendMail(QlmWebServiceUtils.soapExtension, encSubject, body, mailToList));
                        results = response.result;
                    }
                    // convert the returned result string to a ILicenseInfo object.
                    ILicenseInfo tempLicenseInfo = LicenseInfoFactory.Create();
                    result = LicenseResponseParser.Parse(this, results, ref tempLicenseInfo, ref infoType);
                }
                catch (WebException err)
                {
                    // Builds the failure text with dbId context so it names which database's
                    // service could not be reached, and logs it under label 3471 with second
                    // argument 35.
                    infoType = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), err, dbId);
                    DiagnosticLogger.Write(1, 35, StringResourceLookup.Get(3471),
                        infoType);

                }
            }
            catch (Exception err)
            {
                infoType = ExceptionMessageFormatter.Format(err);
                DiagnosticLogger.Write(1, 40, StringResourceLookup.Get(3471),
                    infoType);

            }

            return result;
        }


        /// <summary>
        /// Sends a JSON list of customers to the server's batch license check. The JSON text is
        /// encrypted as a whole before sending. Only the success flag and infoType come back to the
        /// caller.
        /// </summary>
        public bool GetServerInfo2(string dbId, string customersToCheckInJSONFormat, out string infoType)
        {
            bool result = false;
            infoType = string.Empty;
            string results = string.Empty;
            QlmService wsQmlService;
            ILicenseInfo tempLicenseInfo;
            string encCustomers;
            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    encCustomers = ActivationKeyEncryptor.Encrypt(wsUtils, customersToCheckInJSONFormat, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);

                    if (ServiceAvailabilityChecker.IsRestAvailable(this, dbId))
                    {
                        // The REST helper returns the result string directly. On the SOAP branch
                        // the raw return goes through ResponseMessageParser first, to yield the
                        // same kind of string.
                        results = QlmRestServiceUtils.BatchCheckLicense(this, ServiceEndpointResolver.Resolve(this, dbId), encCustomers);

                    }
                    else
                    {
                        wsQmlService = ServiceClientFactory.Create(this, dbId, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                        results = ResponseMessageParser.Parse(wsQmlService.BatchCheckLicense(encCustomers));
                    }
                    tempLicenseInfo = LicenseInfoFactory.Create();
                    result = LicenseResponseParser.Parse(this, results, ref tempLicenseInfo, ref infoType);
                }
                catch (WebException err)
                {
                    infoType = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), err, dbId);
                    DiagnosticLogger.Write(1, 25, StringResourceLookup.Get(3453), infoType);

                }
            }
            catch (Exception err)
            {
                infoType = ExceptionMessageFormatter.Format(err);
                DiagnosticLogger.Write(1, 30, StringResourceLookup.Get(3453), infoType);

            }
            return result;
        }

        /// <summary>
        /// Unlike most methods, this one returns a message string instead of a bool. The string is
        /// empty when the parser accepts the server response, and otherwise holds the parser's or
        /// exception's text. supportKey receives the raw response string in either case, so the
        /// caller can use it only when the returned message is empty.
        /// </summary>
        public string RepairLicense(string dbId, string computerName, ERepairOptions repairOption, out string supportKey)
        {
            string Message = string.Empty;
            supportKey = string.Empty;

            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    if (ServiceAvailabilityChecker.IsRestAvailable(this, dbId))
                    {
                        // repairOption is sent as its integer enum value. computerName is not
                        // encrypted on either transport.
                        supportKey = QlmRestServiceUtils.GetLicenseTypeExtra(this, ServiceEndpointResolver.Resolve(this, dbId), computerName, (int)repairOption);
                    }
                    else
                    {
                        QlmService service = ServiceClientFactory.Create(
                            this,
                            dbId,
                            ServiceConfigProvider.GetConfig(this),
                            enableSoapExtension);
                        try
                        {
                            // The current SOAP operation is tried first, with both the computer
                            // name and the repair option.
                            supportKey = Utils.IetQlmAspServiceGetLicenseTypeExtraResponse(
                                service.GetLicenseTypeExtra(QlmWebServiceUtils.soapExtension, computerName, (int)repairOption)).response;
                        }
                        catch (AggregateException aggregateErr)
                        {
                            // Only an AggregateException whose HResult reader returns -2146233088
                            // leads to a second call, to the legacy operation, which takes just
                            // the computer name and drops the repair option. Any other
                            // AggregateException is absorbed here, leaving supportKey empty for
                            // the parser.
                            if (ExceptionHResultReader.GetHResult(aggregateErr) == -2146233088)
                            {
                                supportKey = Utils.IetQlmAspServiceGetLicenseTypeExtraLegacyResponse(
                                    service.GetLicenseTypeExtraLegacy(QlmWebServiceUtils.soapExtension, computerName)).response;
                            }
                        }
                    }
                    ILicenseInfo tempLicenseInfo = LicenseInfoFactory.Create();
                    // Message is passed by ref to receive the parser's text. It is then cleared
                    // when parsing succeeds, because an empty return is what signals success to
                    // the caller.
                    if (LicenseResponseParser.Parse(this, supportKey, ref tempLicenseInfo, ref Message))
                    {
                        Message = string.Empty;
                    }
                }
                catch (WebException err)
                {
                    // Here a WebException is formatted with ExceptionMessageFormatter, as in the
                    // outer catch, so the message does not carry the dbId context that the other
                    // methods add.
                    Message = ExceptionMessageFormatter.Format(err);
                    DiagnosticLogger.Write(1, 45, StringResourceLookup.Get(3278), Message);

                }
            }
            catch (Exception err)
            {
                Message = ExceptionMessageFormatter.Format(err);
                DiagnosticLogger.Write(1, 50, StringResourceLookup.Get(3278), Message);

            }
            return Message;

        }

        /// <summary>
        /// Encrypts computerName and sends it to the DeleteLicense_DEVELOPERVERSION_ONLY operation,
        /// over REST or SOAP. The return value reports only whether the parser accepted the
        /// server's result string.
        /// </summary>
        public bool GetLicenseDetails2(string dbId, string computerName, out string infoType)
        {
            bool result = false;

            infoType = string.Empty;
            string results = string.Empty;
            QlmService wsQmlService;
            QlmAspService.DeleteLicenseResponse response;
            ILicenseInfo tempLicenseInfo;
            string encComputerName;
            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    encComputerName = ActivationKeyEncryptor.Encrypt(wsUtils, computerName, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);

                    if (ServiceAvailabilityChecker.IsRestAvailable(this, dbId))
                    {
                        // The REST helper of the same name is called with the encrypted computer
                        // name, so both transports perform the same server operation.
                        results = QlmRestServiceUtils.DeleteLicense_DEVELOPERVERSION_ONLY(this, ServiceEndpointResolver.Resolve(this, dbId), encComputerName);

                    }
                    else
                    {
                        wsQmlService = ServiceClientFactory.Create(this, dbId, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                        response = Utils.IetQlmAspServiceDeleteLicenseResponse(wsQmlService.DeleteLicense_DEVELOPERVERSION_ONLY(QlmWebServiceUtils.soapExtension, encComputerName));
                        results = response.response;
                    }
                    tempLicenseInfo = LicenseInfoFactory.Create();
                    result = LicenseResponseParser.Parse(this, results, ref tempLicenseInfo, ref infoType);
                }
                catch (WebException err)
                {
                    infoType = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), err, dbId);
                    DiagnosticLogger.Write(1, 55, StringResourceLookup.Get(3077), infoType);

                }
            }
            catch (Exception err)
            {
                infoType = ExceptionMessageFormatter.Format(err);
                DiagnosticLogger.Write(1, 60, StringResourceLookup.Get(3077), infoType);

            }
            return result;
        }

        /// <summary>
        /// Looks up a license by an integer code for dbId. The code is first turned into text by
        /// DaysOfflineFormatter, and only that text is encrypted and sent.
        /// </summary>
        public bool GetLicenseByCode(string dbId, int code, out string infoType)
        {
            bool result = false;
            infoType = string.Empty;
            string results = string.Empty;
            QlmService wsQmlService;
            ILicenseInfo tempLicenseInfo;
            string encCode;
            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    // The code is passed by ref to the formatter, so any change the formatter
                    // makes to it applies to this method's parameter copy only, not to the
                    // caller's variable.
                    encCode = ActivationKeyEncryptor.Encrypt(wsUtils, DaysOfflineFormatter.Format(ref code), KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);

                    if (ServiceAvailabilityChecker.IsRestAvailable(this, dbId))
                    {
                        results = QlmRestServiceUtils.GetLicenseByCode(this, ServiceEndpointResolver.Resolve(this, dbId), encCode);
                    }
                    else
                    {
                        wsQmlService = ServiceClientFactory.Create(this, dbId, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                        results = Utils.IetQlmAspServiceGetLicenseByCodeResponse(wsQmlService.GetLicenseByCode(QlmWebServiceUtils.soapExtension, encCode)).response;
                    }
                    tempLicenseInfo = LicenseInfoFactory.Create();
                    result = LicenseResponseParser.Parse(this, results, ref tempLicenseInfo, ref infoType);
                }
                catch (WebException err)
                {
                    infoType = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), err, dbId);
                    DiagnosticLogger.Write(1, 55, StringResourceLookup.Get(2425), infoType);

                }
            }
            catch (Exception err)
            {
                infoType = ExceptionMessageFormatter.Format(err);
                DiagnosticLogger.Write(1, 60, StringResourceLookup.Get(2425), infoType);

            }
            return result;
        }

        /// <summary>
        /// Encrypts the JSON signature data and sends it to the TransferCALKeys operation on either
        /// transport. The parser's verdict on the response string becomes the return value.
        /// </summary>
        public bool GetLicenseEntitlements(string dbId, string signatureDataInJSONFormat, out string infoType)
        {
            bool result = false;
            infoType = string.Empty;
            string results = string.Empty;
            QlmService wsQmlService;
            QlmAspService.TransferCALKeysResponse response;
            ILicenseInfo tempLicenseInfo;
            string encSignatureData;
            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    encSignatureData = ActivationKeyEncryptor.Encrypt(wsUtils, signatureDataInJSONFormat, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);

                    if (ServiceAvailabilityChecker.IsRestAvailable(this, dbId))
                    {
                        results = QlmRestServiceUtils.TransferCALKeys(this, ServiceEndpointResolver.Resolve(this, dbId), encSignatureData);

                    }
                    else
                    {
                        wsQmlService = ServiceClientFactory.Create(this, dbId, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                        response = Utils.IetQlmAspServiceTransferCALKeysResponse(wsQmlService.TransferCALKeys(QlmWebServiceUtils.soapExtension, encSignatureData));
                        results = response.response;
                    }
                    tempLicenseInfo = LicenseInfoFactory.Create();
                    result = LicenseResponseParser.Parse(this, results, ref tempLicenseInfo, ref infoType);
                }
                catch (WebException err)
                {
                    infoType = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), err, dbId);
                    DiagnosticLogger.Write(1, 65, StringResourceLookup.Get(3057), infoType);

                }
            }
            catch (Exception err)
            {
                infoType = ExceptionMessageFormatter.Format(err);
                DiagnosticLogger.Write(1, 70, StringResourceLookup.Get(3057), infoType);

            }
            return result;
        }

        /// <summary>
        /// Encrypts data and requests license features for it. The response string only decides the
        /// return value and infoType; the features themselves are not handed back through this
        /// method.
        /// </summary>
        public bool GetLicenseFeatures(string dbId, string data, out string infoType)
        {
            bool result = false;
            infoType = string.Empty;
            string results = string.Empty;
            QlmService wsQmlService;
            ILicenseInfo tempLicenseInfo;
            string encData;
            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    encData = ActivationKeyEncryptor.Encrypt(wsUtils, data, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);

                    if (ServiceAvailabilityChecker.IsRestAvailable(this, dbId))
                    {
                        results = QlmRestServiceUtils.GetLicenseFeatures(this, ServiceEndpointResolver.Resolve(this, dbId), encData);
                    }
                    else
                    {
                        wsQmlService = ServiceClientFactory.Create(this, dbId, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                        results = Utils.IetQlmAspServiceGetLicenseFeaturesResponse(wsQmlService.GetLicenseFeatures(QlmWebServiceUtils.soapExtension, encData)).response;
                    }
                    tempLicenseInfo = LicenseInfoFactory.Create();
                    result = LicenseResponseParser.Parse(this, results, ref tempLicenseInfo, ref infoType);
                }
                catch (WebException err)
                {
                    infoType = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), err, dbId);
                    DiagnosticLogger.Write(1, 65, StringResourceLookup.Get(2695), infoType);

                }
            }
            catch (Exception err)
            {
                infoType = ExceptionMessageFormatter.Format(err);
                DiagnosticLogger.Write(1, 70, StringResourceLookup.Get(2695), infoType);

            }
            return result;
        }

        /// <summary>
        /// Sends a license change for one computer. Only licenseData is encrypted. computerKey,
        /// computerName and the integer option go to the server as given, in the same order on both
        /// transports.
        /// </summary>
        public bool ApplyLicenseChange(string dbId, string licenseData, string computerKey, string computerName, int option, out string infoType)
        {
            bool result = false;
            infoType = string.Empty;
            string results = string.Empty;
            QlmService wsQmlService;
            ILicenseInfo tempLicenseInfo;
            string encLicenseData;
            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    encLicenseData = ActivationKeyEncryptor.Encrypt(wsUtils, licenseData, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);

                    if (ServiceAvailabilityChecker.IsRestAvailable(this, dbId))
                    {
                        results = QlmRestServiceUtils.ApplyLicenseChange(this, ServiceEndpointResolver.Resolve(this, dbId), encLicenseData, computerKey, computerName, option);
                    }
                    else
                    {
                        wsQmlService = ServiceClientFactory.Create(this, dbId, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                        results = Utils.IetQlmAspServiceApplyLicenseChangeResponse(wsQmlService.ApplyLicenseChange(QlmWebServiceUtils.soapExtension, encLicenseData, computerKey, computerName, option)).response;
                    }
                    tempLicenseInfo = LicenseInfoFactory.Create();
                    result = LicenseResponseParser.Parse(this, results, ref tempLicenseInfo, ref infoType);
                }
                catch (WebException err)
                {
                    infoType = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), err, dbId);
                    // Logs under label 1935 with second argument 165 for transport failures, and
                    // 170 in the outer catch.
                    DiagnosticLogger.Write(1, 165, StringResourceLookup.Get(1935), infoType);

                }
            }
            catch (Exception err)
            {
                infoType = ExceptionMessageFormatter.Format(err);
                DiagnosticLogger.Write(1, 170, StringResourceLookup.Get(1935), infoType);

            }
            return result;
        }

        /// <summary>
        /// Calls the GetNumberOfLatestVersions operation, which takes no arguments beyond the SOAP
        /// extension. The response string only decides the success flag and infoType, so the caller
        /// receives no count value directly from this method.
        /// </summary>
        public bool ListPortals(string dbId, out string infoType)
        {
            bool result = false;
            infoType = string.Empty;
            string results = string.Empty;

            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    if (ServiceAvailabilityChecker.IsRestAvailable(this, dbId))
                    {
                        results = QlmRestServiceUtils.GetNumberOfLatestVersions(this, ServiceEndpointResolver.Resolve(this, dbId));
                    }
                    else
                    {
                        QlmService service = ServiceClientFactory.Create(
                            this,
                            dbId,
                            ServiceConfigProvider.GetConfig(this),
                            enableSoapExtension);

                        // The SOAP response exposes its text in a field named results, not result
                        // as in several other responses.
                        results = Utils.IetQlmAspServiceGetNumberOfLatestVersionsResponse(service.GetNumberOfLatestVersions(QlmWebServiceUtils.soapExtension)).results;
                    }
                    ILicenseInfo tempLicenseInfo = LicenseInfoFactory.Create();
                    result = LicenseResponseParser.Parse(this, results, ref tempLicenseInfo, ref infoType);
                }
                catch (WebException err)
                {
                    infoType = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), err, dbId);
                    DiagnosticLogger.Write(1, 75, StringResourceLookup.Get(250), infoType);

                }
            }
            catch (Exception err)
            {
                infoType = ExceptionMessageFormatter.Format(err);
                DiagnosticLogger.Write(1, 80, StringResourceLookup.Get(250), infoType);

            }

            return result;
        }

        /// <summary>
        /// Same shape as ListPortals, but it calls GetTotalNumberOfActivations. No input is
        /// encrypted, and the response string only feeds the parser.
        /// </summary>
        public bool ListEvaluations(string dbId, out string infoType)
        {
            bool result = false;
            infoType = string.Empty;
            string results = string.Empty;

            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    if (ServiceAvailabilityChecker.IsRestAvailable(this, dbId))
                    {
                        results = QlmRestServiceUtils.GetTotalNumberOfActivations(this, ServiceEndpointResolver.Resolve(this, dbId));
                    }
                    else
                    {
                        QlmService service = ServiceClientFactory.Create(this,
                            dbId,
                            ServiceConfigProvider.GetConfig(this),
                            enableSoapExtension);
                        results = Utils.IetQlmAspServiceGetTotalNumberOfActivationsResponse(service.GetTotalNumberOfActivations(QlmWebServiceUtils.soapExtension)).results;
                    }
                    ILicenseInfo tempLicenseInfo = LicenseInfoFactory.Create();
                    result = LicenseResponseParser.Parse(this, results, ref tempLicenseInfo, ref infoType);
                }
                catch (WebException err)
                {
                    infoType = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), err, dbId);
                    DiagnosticLogger.Write(1, 85, StringResourceLookup.Get(1), infoType);

                }
            }
            catch (Exception err)
            {
                infoType = ExceptionMessageFormatter.Format(err);
                DiagnosticLogger.Write(1, 90, StringResourceLookup.Get(1), infoType);

            }

            return result;
        }

        /// <summary>
        /// Calls ResetOldSerialNumberCountersInvalidation for dbId, with no caller-supplied data.
        /// The return value says whether the parser accepted the server's reply.
        /// </summary>
        public bool ListProducts(string dbId, out string infoType)
        {
            bool result = false;
            infoType = string.Empty;
            string results = string.Empty;
            QlmService wsQmlService;
            QlmAspService.ResetOldSerialNumberCountersInvalidationResponse response;
            ILicenseInfo tempLicenseInfo;
            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    if (ServiceAvailabilityChecker.IsRestAvailable(this, dbId))
                    {
                        results = QlmRestServiceUtils.ResetOldSerialNumberCountersInvalidation(this, ServiceEndpointResolver.Resolve(this, dbId));
                    }
                    else
                    {
                        wsQmlService = ServiceClientFactory.Create(this, dbId, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                        response = Utils.IetQlmAspResetOldSerialNumberCountersInvalidationResponse(wsQmlService.ResetOldSerialNumberCountersInvalidation(QlmWebServiceUtils.soapExtension));
                        results = response.results;
                    }
                    tempLicenseInfo = LicenseInfoFactory.Create();
                    result = LicenseResponseParser.Parse(this, results, ref tempLicenseInfo, ref infoType);
                }
                catch (WebException err)
                {
                    infoType = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), err, dbId);
                    DiagnosticLogger.Write(1, 95, StringResourceLookup.Get(874), infoType);

                }
            }
            catch (Exception err)
            {
                infoType = ExceptionMessageFormatter.Format(err);
                DiagnosticLogger.Write(1, 100, StringResourceLookup.Get(874), infoType);

            }
            return result;

        }

        /// <summary>
        /// Sends a login and password pair for validation. Each value is encrypted with itself as
        /// the key, instead of with the shared key used elsewhere. For example, login "abc" is
        /// encrypted under key "abc", and the password likewise under its own text.
        /// </summary>
        public bool ValidateLicense2(string dbId, string login, string password, out string infoType)
        {
            bool result = false;
            infoType = string.Empty;
            string results = string.Empty;
            QlmService wsQmlService;
            ILicenseInfo tempLicenseInfo;
            string encLogin;
            string encPassword;
            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    // Because the key is the value itself, an empty login or password is encrypted
                    // under an empty key. What that yields is up to ActivationKeyEncryptor.
                    encLogin = ActivationKeyEncryptor.Encrypt(wsUtils, login, login, encryptionEncoding);
                    encPassword = ActivationKeyEncryptor.Encrypt(wsUtils, password, password, encryptionEncoding);

                    if (ServiceAvailabilityChecker.IsRestAvailable(this, dbId))
                    {
                        results = QlmRestServiceUtils.ValidateLicense2(this, ServiceEndpointResolver.Resolve(this, dbId), encLogin, encPassword);
                    }
                    else
                    {
                        wsQmlService = ServiceClientFactory.Create(this, dbId, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                        results = Utils.IetQlmAspServiceValidateLicense2Response(wsQmlService.ValidateLicense2(QlmWebServiceUtils.soapExtension, encLogin, encPassword)).results;
                    }
                    tempLicenseInfo = LicenseInfoFactory.Create();
                    result = LicenseResponseParser.Parse(this, results, ref tempLicenseInfo, ref infoType);
                }
                catch (WebException err)
                {
                    infoType = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), err, dbId);
                    DiagnosticLogger.Write(1, 105, StringResourceLookup.Get(639), infoType);

                }
            }
            catch (Exception err)
            {
                infoType = ExceptionMessageFormatter.Format(err);
                DiagnosticLogger.Write(1, 110, StringResourceLookup.Get(639), infoType);

            }
            return result;
        }

        /// <summary>
        /// Returns the portal CAL count reported by the server, or -1 when no transport call filled
        /// it in. The credential is the encryption of ServerErrorDefaults.GetDefault(). infoType
        /// carries the parser's message or the error text.
        /// </summary>
        public int GetPortalCalCount(string dbId, out string infoType)
        {
            infoType = string.Empty;
            string results = string.Empty;
            Int32 count = -1;
            QlmService wsQmlService;
            QlmAspService.GetNumberOfPortalCALsRequest request;
            QlmAspService.GetNumberOfPortalCALsResponse response;
            ILicenseInfo tempLicenseInfo;
            string encdbPassword;
            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    encdbPassword = ActivationKeyEncryptor.Encrypt(wsUtils, ServerErrorDefaults.GetDefault(), KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);

                    if (ServiceAvailabilityChecker.IsRestAvailable(this, dbId))
                    {
                        // The REST helper writes the count by ref. The SOAP request is built with
                        // the current count, -1, and the response's numberOfPortalCALs replaces
                        // it.
                        results = QlmRestServiceUtils.GetNumberOfPortalCALs(this, ServiceEndpointResolver.Resolve(this, dbId), encdbPassword, ref count);
                    }
                    else
                    {
                        wsQmlService = ServiceClientFactory.Create(this, dbId, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                        request = Utils.IetQlmAspGetNumberOfPortalCALsRequest(QlmWebServiceUtils.soapExtension, encdbPassword, count);
                        response = Utils.IetQlmAspGetNumberOfPortalCALsResponse(wsQmlService.GetNumberOfPortalCALs(request));
                        count = response.numberOfPortalCALs;
                        results = response.result;
                    }

                    tempLicenseInfo = LicenseInfoFactory.Create();
                    // The parser's boolean is not used here. The count read from the response is
                    // returned even if the result string is rejected, and infoType is where that
                    // rejection shows.
                    LicenseResponseParser.Parse(this, results, ref tempLicenseInfo, ref infoType);
                }
                catch (WebException err)
                {
                    infoType = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), err, dbId);

                    DiagnosticLogger.Write(1, 115, StringResourceLookup.Get(7297), infoType);

                }
            }
            catch (Exception err)
            {
                infoType = ExceptionMessageFormatter.Format(err);

                DiagnosticLogger.Write(1, 120, StringResourceLookup.Get(7297), infoType);

            }
            // On an exception before either transport call completes, count is still -1. For
            // example, a WebException at the REST call returns -1 with the dbId-specific message
            // in infoType.
            return count;

        }

        /// <summary>
        /// Encrypts password and sends it to the CheckDatabaseSchema operation for dbId. It returns
        /// the parser's verdict on the reply, with the message in infoType.
        /// </summary>
        public bool GetLicenseOwner(string dbId, string password, out string infoType)
        {
            string encPassword = string.Empty;
            string results = string.Empty;
            QlmService wsQmlService;
            QlmAspService.CheckDatabaseSchemaResponse response;
            ILicenseInfo tempLicenseInfo;
            infoType = string.Empty;
            bool result = false;

            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    // encPassword starts as an empty string, but every transport call below runs
                    // after this assignment, so the encrypted value is what gets sent.
                    encPassword = ActivationKeyEncryptor.Encrypt(wsUtils, password, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);

                    if (ServiceAvailabilityChecker.IsRestAvailable(this, dbId))
                    {
                        results = QlmRestServiceUtils.CheckDatabaseSchema(this, ServiceEndpointResolver.Resolve(this, dbId), encPassword);
                    }
                    else
                    {
                        wsQmlService = ServiceClientFactory.Create(this,
                            dbId,
                            ServiceConfigProvider.GetConfig(this),
                            enableSoapExtension);
                        response = Utils.IetQlmAspServiceCheckDatabaseSchemaResponse(wsQmlService.CheckDatabaseSchema(QlmWebServiceUtils.soapExtension, encPassword));

                        results = response.result;

                    }
                    tempLicenseInfo = LicenseInfoFactory.Create();
                    result = LicenseResponseParser.Parse(this, results, ref tempLicenseInfo, ref infoType);
                }
                catch (WebException err)
                {
                    infoType = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), err, dbId);

                    DiagnosticLogger.Write(1, 125, StringResourceLookup.Get(8149), infoType);
                }
            }
            catch (Exception err)
            {
                infoType = ExceptionMessageFormatter.Format(err);

                DiagnosticLogger.Write(1, 130, StringResourceLookup.Get(8149), infoType);
            }
            return result;

        }

        /// <summary>
        /// Same flow as GetLicenseOwner, but it calls the CheckReadOnlyDatabaseSchema operation.
        /// Errors are logged with 135 for transport failures and 140 otherwise.
        /// </summary>
        public bool GetLicenseStatus(string dbId, string password, out string infoType)
        {
            QlmService wsQmlService;
            QlmAspService.CheckReadOnlyDatabaseSchemaResponse response;
            ILicenseInfo tempLicenseInfo;
            infoType = string.Empty;
            string results = string.Empty;
            bool result = false;

            string encPassword;
            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    encPassword = ActivationKeyEncryptor.Encrypt(wsUtils, password, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);

                    if (ServiceAvailabilityChecker.IsRestAvailable(this, dbId))
                    {
                        results = QlmRestServiceUtils.CheckReadOnlyDatabaseSchema(this, ServiceEndpointResolver.Resolve(this, dbId), encPassword);
                    }
                    else
                    {
                        wsQmlService = ServiceClientFactory.Create(this,
                            dbId,
                            ServiceConfigProvider.GetConfig(this),
                            enableSoapExtension);
                        response = Utils.IetQlmAspServiceCheckReadOnlyDatabaseSchemaResponse(wsQmlService.CheckReadOnlyDatabaseSchema(QlmWebServiceUtils.soapExtension, encPassword));

                        results = response.result;
                    }
                    tempLicenseInfo = LicenseInfoFactory.Create();
                    result = LicenseResponseParser.Parse(this, results, ref tempLicenseInfo, ref infoType);
                }
                catch (WebException err)
                {
                    infoType = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), err, dbId);
                    DiagnosticLogger.Write(1, 135, StringResourceLookup.Get(7831), infoType);

                }
            }
            catch (Exception err)
            {
                infoType = ExceptionMessageFormatter.Format(err);
                DiagnosticLogger.Write(1, 140, StringResourceLookup.Get(7831), infoType);

            }
            return result;

        }

        /// <summary>
        /// Parses the GetNumberOfLicenseUsage reply directly into the caller's tempLicense, passed
        /// by ref, instead of into a throwaway object. The license fields the parser sets are
        /// therefore visible to the caller, and the bool reports whether parsing succeeded.
        /// </summary>
        public bool ReadLicenseInfo(string dbId, string password, ref ILicenseInfo tempLicense)
        {
            bool result = false;
            string strErrMsg = string.Empty;
            string encPassword;
            QlmService wsQmlService;
            QlmAspService.GetNumberOfLicenseUsageResponse response;

            string resultStr = string.Empty;
            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    encPassword = ActivationKeyEncryptor.Encrypt(wsUtils, password, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);


                    if (ServiceAvailabilityChecker.IsRestAvailable(this, dbId))
                    {
                        resultStr = QlmRestServiceUtils.GetNumberOfLicenseUsage(this, ServiceEndpointResolver.Resolve(this, dbId), encPassword);
                    }
                    else
                    {
                        wsQmlService = ServiceClientFactory.Create(this,
                            dbId,
                            ServiceConfigProvider.GetConfig(this), enableSoapExtension);

                        response = Utils.IetQlmAspServiceGetNumberOfLicenseUsageResponse(wsQmlService.GetNumberOfLicenseUsage(QlmWebServiceUtils.soapExtension, encPassword));
                        resultStr = response.result;
                    }
                    // tempLicense itself is the parse target. Its state after a false return
                    // depends on how far the parser got.
                    result = LicenseResponseParser.Parse(this, resultStr, ref tempLicense, ref strErrMsg);

                }
                catch (WebException err)
                {
                    strErrMsg = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), err, dbId);
                    DiagnosticLogger.Write(1, 145, StringResourceLookup.Get(6421), strErrMsg);

                }
            }
            catch (Exception err)
            {
                strErrMsg = ExceptionMessageFormatter.Format(err);
                DiagnosticLogger.Write(1, 150, StringResourceLookup.Get(6421), strErrMsg);

            }
            return result;
        }

        /// <summary>
        /// Calls CalculatedNumberOfLicenseUsage and parses the reply into the caller's tempLicense.
        /// On an exception, the error text is written into tempLicense as well, so the caller reads
        /// failures from the license object rather than from an out string.
        /// </summary>
        public bool UpdateLicenseInfo2(string dbId, string password, ref ILicenseInfo tempLicense)
        {
            bool result = false;
            string strErrMsg = string.Empty;
            string encPassword;
            QlmService wsQmlService;
            QlmAspService.CalculatedNumberOfLicenseUsageResponse response;

            string resultStr = string.Empty;
            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    encPassword = ActivationKeyEncryptor.Encrypt(wsUtils, password, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);


                    if (ServiceAvailabilityChecker.IsRestAvailable(this, dbId))
                    {
                        resultStr = QlmRestServiceUtils.CalculatedNumberOfLicenseUsage(this, ServiceEndpointResolver.Resolve(this, dbId), encPassword);
                    }
                    else
                    {
                        wsQmlService = ServiceClientFactory.Create(this,
                            dbId,
                            ServiceConfigProvider.GetConfig(this), enableSoapExtension);

                        response = Utils.IetQlmAspServiceCalculatedNumberOfLicenseUsageResponse(wsQmlService.CalculatedNumberOfLicenseUsage(QlmWebServiceUtils.soapExtension, encPassword));
                        resultStr = response.result;
                    }
                    result = LicenseResponseParser.Parse(this, resultStr, ref tempLicense, ref strErrMsg);

                }
                catch (WebException err)
                {
                    // The message is stored on tempLicense first and then read back from it for
                    // logging, so the log records exactly what the caller will see on the object.
                    LicenseErrorWriter.Write(tempLicense, ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), err, dbId));
                    DiagnosticLogger.Write(1, 155, StringResourceLookup.Get(6186), ErrorMessageReader.Read(tempLicense));

                }
            }
            catch (Exception err)
            {
                LicenseErrorWriter.Write(tempLicense, ExceptionMessageFormatter.Format(err));
                DiagnosticLogger.Write(1, 160, StringResourceLookup.Get(6186), ErrorMessageReader.Read(tempLicense));

            }
            return result;
        }

        /// <summary>
        /// Sends the password, encrypted, together with prod, numVersionsOrDays, numCopies,
        /// userCounter and customerID, all sent unencrypted, to the
        /// GetNumberOfLicensesUsageFromSerialNumberCounter operation. outLicInfo is null until a
        /// transport call has returned, after which the parser fills a new object from the reply.
        /// </summary>
        public bool CreateLicense(string dbId, string password, string prod, int numVersionsOrDays
            , int numCopies, int userCounter, string customerID, out ILicenseInfo outLicInfo)
        {
            bool result = false;
            string infoType = string.Empty;
            string results=string.Empty;
            // Setting outLicInfo to null first satisfies the out rule. It also means any exception
            // before the parse step leaves the caller with null rather than an empty license
            // object.
            outLicInfo = null;
            string encPassword = string.Empty;
            QlmService wsQmlService;
            QlmAspService.GetNumberOfLicensesUsageFromSerialNumberCounterResponse response;
            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    encPassword = ActivationKeyEncryptor.Encrypt(wsUtils, password, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);

                    if (ServiceAvailabilityChecker.IsRestAvailable(this, dbId))
                    {
                        results = QlmRestServiceUtils.GetNumberOfLicensesUsageFromSerialNumberCounter(this, ServiceEndpointResolver.Resolve(this, dbId), encPassword, prod, numVersionsOrDays,
                            numCopies, userCounter, customerID);
                    }
                    else
                    {
                        wsQmlService = ServiceClientFactory.Create(this, dbId, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                        response = Utils.IetQlmAspServiceGetNumberOfLicensesUsageFromSerialNumberCounterResponse(wsQmlService.GetNumberOfLicensesUsageFromSerialNumberCounter(QlmWebServiceUtils.soapExtension, encPassword, prod,
                            numVersionsOrDays, numCopies, userCounter,
                            customerID));
                        results = response.result;
                    }
                    // The object is created only after a transport call returns, so a non-null
                    // outLicInfo tells the caller the server replied, even when the return value
                    // is false.
                    outLicInfo = LicenseInfoFactory.Create();
                    result = LicenseResponseParser.Parse(this, results, ref outLicInfo, ref infoType);
                }
                catch (WebException err)
                {
                    infoType = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), err, dbId);
                    DiagnosticLogger.Write(1, 145, StringResourceLookup.Get(4749), infoType);

                }
            }
            catch (Exception err)
            {
                infoType = ExceptionMessageFormatter.Format(err);
                DiagnosticLogger.Write(1, 150, StringResourceLookup.Get(4749), infoType);

            }

            return result;
        }

        /// <summary>
        /// Sends the same arguments as CreateLicense, but to the CreateLicenseDetailed operation.
        /// It differs in two ways: the password key comes from ComputerKeyProvider rather than
        /// KeyEncodingProvider, and failures are recorded on outLicInfo, together with a server
        /// error code, instead of in a message string.
        /// </summary>
        public bool CreateLicenseDetailed(string dbId, string password, string prod
            , int numVersionsOrDays
            , int numCopies, int userCounter, string customerID, out ILicenseInfo outLicInfo)
        {
            bool result = false;
            string infoType = string.Empty;
            string results = string.Empty;
            string encPassword = string.Empty;
            // outLicInfo is created before any network work, so both catch blocks have an object
            // to write the error into, and the caller gets that object back on failure.
            outLicInfo = LicenseInfoFactory.Create();

            QlmService wsQmlService;
            QlmAspService.CreateLicenseDetailedResponse response;

            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    // Encrypting with ComputerKeyProvider's key means the server must decrypt this
                    // password with that key, not with the one used by the other password-carrying
                    // methods here.
                    encPassword = ActivationKeyEncryptor.Encrypt(wsUtils, password, ComputerKeyProvider.GetKey(wsUtils), encryptionEncoding);


                    if (ServiceAvailabilityChecker.IsRestAvailable(this, dbId))
                    {
                        results = QlmRestServiceUtils.CreateLicenseDetailed(this, ServiceEndpointResolver.Resolve(this, dbId)
                            , encPassword
                            , prod
                            , numVersionsOrDays
                            , numCopies
                            , userCounter
                            , customerID
                            );
                    }
                    else
                    {
                        wsQmlService = ServiceClientFactory.Create(
                            this
                            , dbId
                            , ServiceConfigProvider.GetConfig(this),
                            enableSoapExtension);

                        response = Utils.IetQlmAspServiceCreateLicenseDetailedResponse(wsQmlService.
                            CreateLicenseDetailed(QlmWebServiceUtils.soapExtension
                            , encPassword
                            , prod
                            , numVersionsOrDays
                            , numCopies
                            , userCounter
                            , customerID
                            ));

                        results = response.result;
                    }
                    result = LicenseResponseParser.Parse(this, results, ref outLicInfo, ref infoType);

                }
                catch (WebException err)
                {
                    // For a transport failure, the formatted exception is logged with 146 and
                    // stored on outLicInfo, and the license is marked with
                    // ConnectionToServer_Error.
                    DiagnosticLogger.Write(1, 146, StringResourceLookup.Get(4623),
                    ExceptionMessageFormatter.Format(err));
                    LicenseErrorWriter.Write(outLicInfo, ExceptionMessageFormatter.Format(err));
                    ServerErrorWriter.Write(outLicInfo, EServerErrorCode.ConnectionToServer_Error);

                }
            }
            catch (Exception err)
            {
                // Non-network exceptions, such as a failure while encrypting or parsing, are
                // marked with the same ConnectionToServer_Error code, so that code alone does not
                // tell the two failure kinds apart.
                LicenseErrorWriter.Write(outLicInfo, ExceptionMessageFormatter.Format(err));
                ServerErrorWriter.Write(outLicInfo, EServerErrorCode.ConnectionToServer_Error);
                DiagnosticLogger.Write(1, 150, StringResourceLookup.Get(4623),
                ExceptionMessageFormatter.Format(err));

            }
            return result;
        }

        /// <summary>
        /// Returns the license settings templates read through DataSetQuery. The returned list is
        /// created up front, so on any failure the caller receives whatever rows were added before
        /// the failure, often none, and the reason in infoType.
        /// </summary>
        public List<QlmLicenseSettingsTemplate> ListLicenseSettingsTemplates(string dbId, out string infoType)
        {
            string results = string.Empty;
            infoType = string.Empty;
            List<QlmLicenseSettingsTemplate> li = new List<QlmLicenseSettingsTemplate>();
            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    string datasetOfColumns = string.Empty;

                    // Requests the named dataset 61290 with an empty filter. datasetOfColumns
                    // receives the serialized rows and results the status string.
                    DataSetQuery.GetDataSetByName(this, dbId, StringResourceLookup.Get(61290), string.Empty, ref datasetOfColumns, ref results);

                    ILicenseInfo tempLicense = LicenseInfoFactory.Create();
                    bool resultVal = LicenseResponseParser.Parse(this, results, ref tempLicense, ref infoType);

                    if (resultVal)
                    {
                        // Rows are read only when the status string was accepted and the
                        // serialized text is not empty.
                        if (!VersionStringChecker.IsNullOrEmpty(datasetOfColumns))
                        {
                            DataSet ds = DataSetParser.Parse(datasetOfColumns);

                            // Requires a parsed dataset with at least one table and at least one
                            // row in the first table. Only table 0 is read, and any further tables
                            // are ignored.
                            if (ds != null && RowCounter.Count(DataSetAccessor.GetTables(ds)) > 0
                                && RowCounter.Count(RowAccessor.GetRows(TableAccessor.GetTable(DataSetAccessor.GetTables(ds), 0))) > 0)
                            {
                                DataRowCollection rows = RowAccessor.GetRows(TableAccessor.GetTable(DataSetAccessor.GetTables(ds), 0));
                                // This null check is a second guard after the row count test
                                // above, which already required rows to exist.
                                if (rows != null)
                                {
                                    foreach (DataRow row in rows)
                                    {
                                        QlmLicenseSettingsTemplate temp = new QlmLicenseSettingsTemplate();
                                        // The Id column value is unboxed with a cast. A value that
                                        // is not a boxed int, including DBNull, throws
                                        // InvalidCastException, which the outer catch handles. The
                                        // templates added before that row stay in the list.
                                        temp.Id = (int)RowValueReader.Read(row, StringResourceLookup.Get(61204));
                                        // Name, Description and Settings go through
                                        // StringConverter.ToText, so they are converted to text
                                        // rather than cast like Id.
                                        temp.Name = StringConverter.ToText(RowValueReader.Read(row, StringResourceLookup.Get(64711)));
                                        temp.Description = StringConverter.ToText(RowValueReader.Read(row, StringResourceLookup.Get(64863)));
                                        temp.Settings = StringConverter.ToText(RowValueReader.Read(row, StringResourceLookup.Get(59620)));
                                        li.Add(temp);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (WebException err)
                {
                    infoType = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), err, dbId);
                    DiagnosticLogger.Write(1, 35, StringResourceLookup.Get(64722),
                        infoType);
                }
            }
            catch (Exception err)
            {
                infoType = ExceptionMessageFormatter.Format(err);
                DiagnosticLogger.Write(1, 40, StringResourceLookup.Get(64722),
                    infoType);
            }


            return li;
        }

        /// <summary>
        /// Adds a template by sending its encrypted Name together with its Settings and Description
        /// unencrypted. The template's Id is not sent, since only Update and Delete identify a row
        /// by Id.
        /// </summary>
        public bool AddLicenseSettingsTemplate(string dbId, QlmLicenseSettingsTemplate settingsTemplate, out string infoType)
        {
            bool result = false;
            infoType = string.Empty;
            string results = string.Empty;
            QlmService wsQmlService;
            string encSetting;

            ILicenseInfo tempLicenseInfo;
            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    // Reading settingsTemplate.Name throws for a null template. That exception is
                    // not a WebException, so it reaches the outer catch, which logs it with 40.
                    encSetting = ActivationKeyEncryptor.Encrypt(wsUtils, settingsTemplate.Name, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);

                    if (ServiceAvailabilityChecker.IsRestAvailable(this, dbId))
                    {
                        results = QlmRestServiceUtils.AddLicenseSettingsTemplate(this, ServiceEndpointResolver.Resolve(this, dbId), encSetting, settingsTemplate.Settings, settingsTemplate.Description);

                    }
                    else
                    {
                        QlmAspService.AddLicenseSettingsTemplateResponse response;

                        wsQmlService = ServiceClientFactory.Create(this, dbId, ServiceConfigProvider.GetConfig(this), enableSoapExtension);

                        response = Utils.IetQlmAspAddLicenseSettingsTemplateResponse(wsQmlService.AddLicenseSettingsTemplate(QlmWebServiceUtils.soapExtension, encSetting, settingsTemplate.Settings, settingsTemplate.Description));

                        results = response.response;
                    }
                    tempLicenseInfo = LicenseInfoFactory.Create();
                    result = LicenseResponseParser.Parse(this, results, ref tempLicenseInfo, ref infoType);
                }
                catch (WebException err)
                {
                    infoType = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), err, dbId);
                    DiagnosticLogger.Write(1, 35, StringResourceLookup.Get(65196), infoType);

                }
            }
            catch (Exception err)
            {
                infoType = ExceptionMessageFormatter.Format(err);
                DiagnosticLogger.Write(1, 40, StringResourceLookup.Get(65196), infoType);

            }
            return result;
        }

        /// <summary>
        /// Same as AddLicenseSettingsTemplate, but it also sends settingsTemplate.Id, placed
        /// between the encrypted name and the settings, on both transports.
        /// </summary>
        public bool UpdateLicenseSettingsTemplate(string dbId, QlmLicenseSettingsTemplate settingsTemplate, out string infoType)
        {
            bool result = false;
            infoType = string.Empty;
            string results = string.Empty;
            QlmService wsQmlService;
            string encSetting;
            ILicenseInfo tempLicenseInfo;
            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    encSetting = ActivationKeyEncryptor.Encrypt(wsUtils, settingsTemplate.Name, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);

                    if (ServiceAvailabilityChecker.IsRestAvailable(this, dbId))
                    {
                        results = QlmRestServiceUtils.UpdateLicenseSettingsTemplate(this, ServiceEndpointResolver.Resolve(this, dbId), encSetting, settingsTemplate.Id, settingsTemplate.Settings, settingsTemplate.Description);

                    }
                    else
                    {
                        QlmAspService.UpdateLicenseSettingsTemplateResponse response;

                        wsQmlService = ServiceClientFactory.Create(this, dbId, ServiceConfigProvider.GetConfig(this), enableSoapExtension);

                        response = Utils.IetQlmAspUpdateLicenseSettingsTemplateResponse(wsQmlService.UpdateLicenseSettingsTemplate(QlmWebServiceUtils.soapExtension, encSetting, settingsTemplate.Id, settingsTemplate.Settings, settingsTemplate.Description));

                        results = response.response;
                    }
                    tempLicenseInfo = LicenseInfoFactory.Create();
                    result = LicenseResponseParser.Parse(this, results, ref tempLicenseInfo, ref infoType);
                }
                catch (WebException err)
                {
                    infoType = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), err, dbId);
                    DiagnosticLogger.Write(1, 35, StringResourceLookup.Get(63204), infoType);

                }
            }
            catch (Exception err)
            {
                infoType = ExceptionMessageFormatter.Format(err);
                DiagnosticLogger.Write(1, 40, StringResourceLookup.Get(63204), infoType);

            }
            return result;
        }

        /// <summary>
        /// Deletes a template, identified by its encrypted Name and its Id. Settings and
        /// Description are not sent. The return value is the parser's verdict on the server's
        /// reply.
        /// </summary>
        public bool DeleteLicenseSettingsTemplate(string dbId, QlmLicenseSettingsTemplate settingsTemplate, out string infoType)
        {
            bool result = false;
            infoType = string.Empty;
            string results = string.Empty;
            QlmService wsQmlService;
            ILicenseInfo tempLicenseInfo;
            string encSetting;
            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, dbId);
                try
                {
                    encSetting = ActivationKeyEncryptor.Encrypt(wsUtils, settingsTemplate.Name, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);

                    if (ServiceAvailabilityChecker.IsRestAvailable(this, dbId))
                    {
                        results = QlmRestServiceUtils.DeleteLicenseSettingsTemplate(this, ServiceEndpointResolver.Resolve(this, dbId), encSetting, settingsTemplate.Id);

                    }
                    else
                    {
                        QlmAspService.DeleteLicenseSettingsTemplateResponse response;

                        wsQmlService = ServiceClientFactory.Create(this, dbId, ServiceConfigProvider.GetConfig(this), enableSoapExtension);

                        response = Utils.IetQlmAspDeleteLicenseSettingsTemplateResponse(wsQmlService.DeleteLicenseSettingsTemplate(QlmWebServiceUtils.soapExtension, encSetting, settingsTemplate.Id));

                        // The SOAP delete response exposes its text in a field named response,
                        // which is read here and then passed to the parser like the REST result.
                        results = response.response;
                    }
                    tempLicenseInfo = LicenseInfoFactory.Create();
                    result = LicenseResponseParser.Parse(this, results, ref tempLicenseInfo, ref infoType);
                }
                catch (WebException err)
                {
                    infoType = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), err, dbId);
                    DiagnosticLogger.Write(1, 35, StringResourceLookup.Get(61928), infoType);

                }
            }
            catch (Exception err)
            {
                infoType = ExceptionMessageFormatter.Format(err);
                DiagnosticLogger.Write(1, 40, StringResourceLookup.Get(61928), infoType);

            }
            return result;
        }
        #endregion
    }
}
