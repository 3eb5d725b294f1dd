/*
 * Runs administrative requests against a license server and turns each server reply into a success
 * flag plus an error text. Most methods follow one sequence: reset the service session, configure
 * the service URL from the license key, optionally encrypt one argument, then either call the
 * matching Local method with a resolved endpoint when ServiceAvailabilityChecker.IsAvailable
 * returns true, or build a QlmService SOAP client and block on its Async call through .Result. The
 * reply string goes to LicenseInfoParser.Parse, whose boolean becomes the method's result. Network
 * and other exceptions are turned into text and logged through ErrorReporter, and no method
 * rethrows them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QlmLicenseLib.QlmWebService;
using System.Net;
using QlmAspService;

namespace QlmLicenseLib
{
    /// <summary>
    /// Extends QlmLicense with server management calls. Each call first hands this instance to
    /// ServiceSessionReset and ServiceUrlConfigurator, so whatever those helpers set on the
    /// instance carries over from one call to the next.
    /// </summary>
    class QlmAdminLicense : QlmLicense
    {
        #region Constructor
        private const string c_sClass = "QlmAdminLicense";

        /// <summary>
        /// Constructor
        /// </summary>
        public QlmAdminLicense()
        {
        }

        /// <summary>
        /// Clone object from another license object
        /// </summary>
        /// <param name="other"></param>
        public QlmAdminLicense(QlmLicense other)
        {
            // The password is read from the source license and applied to this one before the
            // settings, code and setup values are copied.
            PasswordApplier.Apply(this, PasswordReader.Read(other));
            // License settings are copied as a unit, read from the source and applied to this
            // instance in one step.
            LicenseSettingsApplier.Apply(this, LicenseSettingsReader.Read(other));
            // The value read by LicenseCodeReader is applied here through ProductCodeApplier, so
            // the source's license code becomes this instance's product code.
            ProductCodeApplier.Apply(this, LicenseCodeReader.Read(other));
            // All setup values go in one apply call: the product id, both version parts and the
            // product name are read directly, while the install path and config path are resolved
            // from the source first.
            LicenseSetupApplier.Apply(this, ProductIdReader.Read(other), InstallPathResolver.Resolve(other), MajorVersionReader.Read(other), MinorVersionReader.Read(other), ProductNameReader.Read(other), ConfigPathResolver.Resolve(other));
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// For admin purpose. Get the license info of a license key
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="sDataSetOut"></param>
        /// <param name="sErrorOut"></param>
        /// <returns>True is success, False if failed</returns>
        public bool GetLicenseInfoSchema(string sLicenseKey, out string sDataSetOut, out string sErrorOut)
        {
            // Declared without a value and set only from the delegated call below.
            bool bResult;
            // Delegates everything to LoadLicenseRecord with the category string looked up under
            // 751, so the dataset, error text and success flag all come from that method
            // unchanged.
            bResult = LoadLicenseRecord(sLicenseKey, ResourceStringLookup.Get(751), out sDataSetOut, out sErrorOut);
            return bResult;
        }

        /// <summary>
        /// For admin purpose. Get a schema table of the requested category
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="sCategory">The category of the data to retrieve</param>
        /// <param name="sDataSetOut">xmlDataSet</param>
        /// <param name="sErrorOut">retrun error message</param>
        /// <returns>True is success, False if failed</returns>
        public bool LoadLicenseRecord(string sLicenseKey, string sCategory, out string sDataSetOut, out string sErrorOut)
        {
            // Both outs are set before the try block, so a caller that gets false from an
            // exception path still receives empty strings rather than stale values.
            sDataSetOut = string.Empty;
            sErrorOut = string.Empty;
            // Stays false unless the parser below reports success. Every exception path therefore
            // returns false.
            bool bResult = false;
            // Remains empty when no category branch matches, and the parser then runs on an empty
            // string.
            string sResult = string.Empty;
            try
            {
                // The session is reset before the URL is configured. Every public method here
                // keeps this order before it talks to the server.
                ServiceSessionReset.Reset(this);
                // The service URL is derived from the license key, so the same key must also reach
                // the endpoint resolver or client factory below.
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // When the checker returns true the Local method is called with an endpoint
                    // resolved for this key. Otherwise a SOAP client is built and called.
                    if (ServiceAvailabilityChecker.IsAvailable(this, sLicenseKey))
                    {
                        // The Local path fills sDataSetOut through ref and returns the result text
                        // that the parser reads below.
                        sResult = LoadLicenseRecordLocal(ServiceEndpointResolver.Resolve(this, sLicenseKey), sCategory, ref sDataSetOut);
                    }
                    else
                    {
                        // A new client is built on every call from a binding made for this
                        // instance and the enableSoapExtension flag. No client is kept between
                        // calls.
                        QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                        // Two different category strings, 918 and 788, route to the same license
                        // info schema request.
                        if (sCategory == ResourceStringLookup.Get(918) || sCategory == ResourceStringLookup.Get(788))
                        {
                            // sDataSetOut is still empty at this point, so the request is seeded
                            // with an empty dataset string and the server supplies the real one.
                            GetLicenseInfoSchemaRequest request = QlmWebServiceUtils.soapExtension.CreateLicenseInfoSchemaRequest(sDataSetOut);
                            // .Result blocks the calling thread until the asynchronous SOAP call
                            // completes, and any fault in the task surfaces wrapped in an
                            // AggregateException.
                            GetLicenseInfoSchemaResponse response = master_qlmService.GetLicenseInfoSchemaAsync(request).Result;
                            // The result text and the dataset XML come back as two separate
                            // fields; only the result text decides success.
                            sResult = response.result;
                            sDataSetOut = response.dataSet;
                        }
                        else if (sCategory == ResourceStringLookup.Get(814))
                        {
                            // The customers schema branch reads the response fields in the
                            // opposite order to the first branch, which makes no difference
                            // because they are independent fields.
                            GetCustomersSchemaRequest request = QlmWebServiceUtils.soapExtension.CreateCustomersSchemaRequest(sDataSetOut);
                            GetCustomersSchemaResponse response = master_qlmService.GetCustomersSchemaAsync(request).Result;
                            sDataSetOut = response.dataSet;
                            sResult = response.result;
                        }
                        else if (sCategory == ResourceStringLookup.Get(830))
                        {
                            // Activation attempts schema. The request, response and field handling
                            // follow the same shape as the other branches.
                            GetActivationAttemptsSchemaRequest request = QlmWebServiceUtils.soapExtension.CreateActivationAttemptsSchemaRequest(sDataSetOut);
                            GetActivationAttemptsSchemaResponse response = master_qlmService.GetActivationAttemptsSchemaAsync(request).Result;
                            sDataSetOut = response.dataSet;
                            sResult = response.result;
                        }
                        else if (sCategory == ResourceStringLookup.Get(196))
                        {
                            // The analytics installs schema is requested through its own request
                            // builder on the shared soapExtension.
                            GetAnalyticsInstallsSchemaRequest request = QlmWebServiceUtils.soapExtension.CreateGetAnalyticsInstallsSchemaRequest(sDataSetOut);
                            GetAnalyticsInstallsSchemaResponse response = master_qlmService.GetAnalyticsInstallsSchemaAsync(request).Result;
                            sDataSetOut = response.dataSet;
                            sResult = response.result;
                        }
                        else if (sCategory == ResourceStringLookup.Get(132))
                        {
                            // Audit trail schema. The dataset XML is returned to the caller and
                            // the result text goes to the parser.
                            GetAuditTrailSchemaRequest request = QlmWebServiceUtils.soapExtension.CreateGetAuditTrailSchemaRequest(sDataSetOut);
                            GetAuditTrailSchemaResponse response = master_qlmService.GetAuditTrailSchemaAsync(request).Result;
                            sDataSetOut = response.dataSet;
                            sResult = response.result;
                        }
                        else if (sCategory == ResourceStringLookup.Get(118))
                        {
                            // License history schema, selected by the category looked up under
                            // 118.
                            GetLicenseHistoryInfoSchemaRequest request = QlmWebServiceUtils.soapExtension.CreateGetLicenseHistoryInfoSchemaRequest(sDataSetOut);
                            GetLicenseHistoryInfoSchemaResponse response = master_qlmService.GetLicenseHistoryInfoSchemaAsync(request).Result;
                            sDataSetOut = response.dataSet;
                            sResult = response.result;
                        }
                        else if (sCategory == ResourceStringLookup.Get(15351))
                        {
                            // Illegal computers schema, selected by the category looked up under
                            // 15351.
                            GetIllegalComputersSchemaRequest request = QlmWebServiceUtils.soapExtension.CreateGetIllegalComputersSchemaRequest(sDataSetOut);
                            GetIllegalComputersSchemaResponse response = master_qlmService.GetIllegalComputersSchemaAsync(request).Result;
                            sDataSetOut = response.dataSet;
                            sResult = response.result;
                        }
                        else if (sCategory == ResourceStringLookup.Get(15235))
                        {
                            // Activation log schema, the last category checked. A category
                            // matching none of the branches leaves both sResult and sDataSetOut
                            // empty.
                            GetActivationLogSchemaRequest request = QlmWebServiceUtils.soapExtension.CreateGetActivationLogSchemaRequest(sDataSetOut);
                            GetActivationLogSchemaResponse response = master_qlmService.GetActivationLogSchemaAsync(request).Result;
                            sDataSetOut = response.dataSet;
                            sResult = response.result;
                        }
                    }
                    // The parsed license info is created only to receive the parse and is
                    // discarded afterwards. The caller keeps only the boolean and sErrorOut.
                    ILicenseInfo m_licenseInfo = LicenseInfoFactory.Create();
                    // The parser decides success from the server's result text and writes any
                    // error message into sErrorOut through ref.
                    bResult = LicenseInfoParser.Parse(this, sResult, ref m_licenseInfo, ref sErrorOut);
                }
                catch (WebException we)
                {
                    // Network failures get a message built by WebExceptionHandler from this
                    // instance, an error context and the license key, which may differ from a
                    // plain exception description.
                    sErrorOut = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey);
                    // Logged with codes 1 and 5. The outer handler below uses 1 and 10, so the
                    // pair shows which catch fired.
                    ErrorReporter.Log(1, 5, ResourceStringLookup.Get(15204), sErrorOut);
                }
            }
            catch (System.Exception e)
            {
                // Any other exception lands here, including one thrown by the session reset or URL
                // setup and the AggregateException that .Result raises for a faulted task.
                sErrorOut = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 10, ResourceStringLookup.Get(15204), sErrorOut);
            }

            // True only when both the call and the parse succeed. An empty sErrorOut with false
            // means the parser reported no message.
            return bResult;
        }

        /// <summary>
        /// For admin purpose. Get customers schema table
        /// </summary>
        /// <param name="sCustomerNamePart"></param>
        /// <param name="sDataSetOut"></param>
        /// <param name="sErrorOut"></param>
        /// <returns></returns>
        public bool GetCustomersSchema(string sCustomerNamePart, out string sDataSetOut, out string sErrorOut)
        {
            // Declared without a value and set from the delegated call below.
            bool success;
            // sCustomerNamePart is passed in the license key position, so it is also the value
            // that ServiceUrlConfigurator and the client factory receive. The category comes from
            // the lookup under 13657.
            success = LoadLicenseRecord(sCustomerNamePart, ResourceStringLookup.Get(13657), out sDataSetOut, out sErrorOut);
            return success;
        }

        /// <summary>
        /// For admin purpose. Get the customers schema table from the license server
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="sDataSetOut"></param>
        /// <param name="sErrorOut"></param>
        /// <returns></returns>
        public bool ListCustomers(string sLicenseKey, out string sDataSetOut, out string sErrorOut)
        {
            // The outs are cleared first so that exception paths return empty strings.
            sErrorOut = string.Empty;
            sDataSetOut = string.Empty;
            bool success = false;
            try
            {
                // Holds the server's result text for the parser. It stays empty if the call
                // throws.
                string xmlResult = string.Empty;
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // Unlike most methods, this one makes no availability check and always builds
                    // the remote SOAP client.
                    QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                    // The request is seeded with the still-empty sDataSetOut, and the response
                    // replaces it.
                    GetCustomersSchemaRequest request = QlmWebServiceUtils.soapExtension.CreateCustomersSchemaRequest(sDataSetOut);
                    GetCustomersSchemaResponse response = master_qlmService.GetCustomersSchemaAsync(request).Result;
                    // The result text, not the dataset, is what decides success.
                    xmlResult = response.result;
                    sDataSetOut = response.dataSet;

                    ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                    // The parse result becomes the return value, and the parsed info object is
                    // discarded.
                    success = LicenseInfoParser.Parse(this, xmlResult, ref licenseInfo, ref sErrorOut);
                }
                catch (WebException we)
                {
                    sErrorOut = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey);
                    // Logged with codes 1 and 15. The general handler uses 1 and 20 with the same
                    // message lookup.
                    ErrorReporter.Log(1, 15, ResourceStringLookup.Get(13601), sErrorOut);
                }
            }
            catch (System.Exception e)
            {
                sErrorOut = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 20, ResourceStringLookup.Get(13601), sErrorOut);
            }
            return success;
        }

        /// <summary>
        /// For admin purpose. Run a query on the license server and return the result as a DataSet XML
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="sQuery"></param>
        /// <param name="sDataSetOut"></param>
        /// <param name="sErrorOut"></param>
        /// <returns></returns>
        public bool RunDataSetQuery(string sLicenseKey, string sQuery, out string sDataSetOut, out string sErrorOut)
        {
            // Outs and locals start empty, so every failure path returns false with empty or error
            // text only.
            sErrorOut = string.Empty;
            bool success = false;
            sDataSetOut = string.Empty;
            string xmlResult = string.Empty;
            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // The query is encrypted before the path is chosen, so both the Local and the
                    // SOAP path receive only the ciphertext. The key comes from
                    // EncryptionKeyProvider2 and the text encoding from encryptionEncoding.
                    string sEncryptedQuery = ValueEncryptor.Encrypt(wsUtils, sQuery, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsAvailable(this, sLicenseKey))
                    {
                        // The Local variant returns the result text and writes the dataset XML
                        // into sDataSetOut through ref.
                        xmlResult = RunDataSetQueryLocal(ServiceEndpointResolver.Resolve(this, sLicenseKey), sEncryptedQuery, ref sDataSetOut);
                    }
                    else
                    {
                        QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                        // The request carries the encrypted query and the still-empty dataset
                        // string.
                        GetDataSetSchemaRequest request = QlmWebServiceUtils.soapExtension.CreateGetDataSetSchemaRequest(sEncryptedQuery, sDataSetOut);
                        GetDataSetSchemaResponse response = master_qlmService.GetDataSetSchemaAsync(request).Result;
                        // The dataset and result are taken from separate response fields. Only the
                        // result text goes to the parser.
                        sDataSetOut = response.dataSet;
                        xmlResult = response.result;
                    }
                    ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                    // Success depends on the parser's reading of the result text, not on whether a
                    // dataset came back.
                    success = LicenseInfoParser.Parse(this, xmlResult, ref licenseInfo, ref sErrorOut);
                }
                catch (WebException we)
                {
                    sErrorOut = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey);
                    // Codes 1 and 182 mark network failures here, and 1 and 183 mark other
                    // exceptions.
                    ErrorReporter.Log(1, 182, ResourceStringLookup.Get(13265), sErrorOut);
                }
            }
            catch (System.Exception e)
            {
                sErrorOut = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 183, ResourceStringLookup.Get(13265), sErrorOut);
            }
            return success;
        }

        /// <summary>
        /// For admin purpose. Get the list of licenses that match the filter
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="sFilter"></param>
        /// <param name="licenses"></param>
        /// <param name="errorOut"></param>
        /// <returns></returns>
        public bool ListLicenses(string sLicenseKey, string sFilter, out List<ILicenseInfo> licenses, out string errorOut)
        {
            // errorOut is the only out that always holds text, possibly empty, when the method
            // returns.
            errorOut = string.Empty;
            string xmlResult = string.Empty;
            bool success = false;
            // licenses stays null unless the parse succeeds, so callers must check for null as
            // well as the return value.
            licenses = null;

            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    string dataSetOut = string.Empty;
                    // The filter is placed between two fixed fragments. For example, sFilter "abc"
                    // yields fragment 12384, then "abc", then fragment 12775, and an empty filter
                    // yields just the two fragments joined.
                    string jsonQuery = string.Concat(ResourceStringLookup.Get(12384), sFilter, ResourceStringLookup.Get(12775));

                    // Runs the query through PerformQuery rather than the availability check and
                    // Local path used elsewhere. The query name comes from the lookup under 12768,
                    // and the dataset and result text come back as outs.
                    PerformQuery(sLicenseKey, ResourceStringLookup.Get(12768), jsonQuery, 1, string.Empty, string.Empty, out dataSetOut, out xmlResult);
                    ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                    // The result text decides success before any attempt is made to read the
                    // dataset.
                    success = LicenseInfoParser.Parse(this, xmlResult, ref licenseInfo, ref errorOut);
                    if (success)
                    {
                        // The dataset is turned into ILicenseInfo entries only after a successful
                        // parse. The list parser receives errorOut by ref, so its message can
                        // replace the one from the result parse.
                        licenses = LicenseListParser.Parse(dataSetOut, ref errorOut);
                    }
                }
                catch (WebException we)
                {
                    errorOut = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey);
                    // Network failures are logged with codes 1 and 175, and other exceptions below
                    // with 1 and 180.
                    ErrorReporter.Log(1, 175, ResourceStringLookup.Get(12785), errorOut);
                }
            }
            catch (System.Exception e)
            {
                errorOut = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 180, ResourceStringLookup.Get(12785), errorOut);
            }
            return success;
        }

        /// <summary>
        /// For admin purpose. Send a file to the license server
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="sData">The file content</param>
        /// <param name="sErrorOut"></param>
        /// <returns></returns>
        public bool SubmitLicenseFile(string sLicenseKey, byte[] sData, out string sErrorOut)
        {
            // Starts false and becomes true only through the parse of the server reply.
            bool success = false;
            sErrorOut = string.Empty;
            string xmlResult = string.Empty;
            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // The value encrypted here is a fixed resource string, not caller data. The
                    // file bytes in sData are passed on as they are.
                    string sEncrypted = ValueEncryptor.Encrypt(wsUtils, ResourceStringLookup.Get(11982), EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsAvailable(this, sLicenseKey))
                    {
                        // The Local path receives the resolved endpoint, the encrypted value and
                        // the raw bytes, and returns the result text.
                        xmlResult = SubmitLicenseFileLocal(ServiceEndpointResolver.Resolve(this, sLicenseKey), sEncrypted, sData);
                    }
                    else
                    {
                        QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                        // This service method takes the soapExtension and the arguments directly
                        // instead of a prebuilt request object. The reply's result field is read
                        // straight off the completed task.
                        xmlResult = master_qlmService.SubmitLicenseFileAsync(QlmWebServiceUtils.soapExtension, sEncrypted, sData).Result.result;
                    }
                    ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                    // The same reply text is parsed for success and the error message, as in the
                    // other methods.
                    success = LicenseInfoParser.Parse(this, xmlResult, ref licenseInfo, ref sErrorOut);
                }
                catch (WebException we)
                {
                    sErrorOut = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey);
                    // Codes 1 and 25 mark network failures. ClearLicenseCache logs with the same
                    // code pair, so the message lookup is what tells them apart.
                    ErrorReporter.Log(1, 25, ResourceStringLookup.Get(11907), sErrorOut);
                }
            }
            catch (System.Exception e)
            {
                sErrorOut = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 30, ResourceStringLookup.Get(11907), sErrorOut);
            }
            return success;
        }

        /// <summary>
        /// Get the email templates
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="arrayEmailTemplates"></param>
        /// <param name="sErrorOut"></param>
        /// <returns></returns>
        public bool FetchEmailTemplates(string sLicenseKey, ref byte[] arrayEmailTemplates, out string sErrorOut)
        {
            // False until the parser accepts the reply.
            bool bSuccess = false;
            sErrorOut = string.Empty;
            string sResult = string.Empty;

            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // A fixed resource string is encrypted as the request value. The caller
                    // supplies only the license key and the byte array.
                    string sEncrypted = ValueEncryptor.Encrypt(wsUtils, ResourceStringLookup.Get(9391), EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsAvailable(this, sLicenseKey))
                    {
                        // The Local path writes the template bytes into arrayEmailTemplates
                        // through ref.
                        sResult = FetchEmailTemplatesLocal(ServiceEndpointResolver.Resolve(this, sLicenseKey), sEncrypted, ref arrayEmailTemplates);
                    }
                    else
                    {
                        QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                        // The request is seeded with the caller's current array. After the call
                        // the response's array replaces the caller's reference.
                        DownloadEmailTemplatesRequest request = QlmWebServiceUtils.soapExtension.CreateDownloadEmailTemplatesRequest(sEncrypted, arrayEmailTemplates);
                        DownloadEmailTemplatesResponse response = master_qlmService.DownloadEmailTemplatesAsync(request).Result;
                        sResult = response.result;
                        // arrayEmailTemplates is overwritten with whatever the response carries,
                        // even if the parse below then reports failure.
                        arrayEmailTemplates = response.emailTemplates;
                    }

                    ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                    // Success is judged from the result text alone, not from the content of the
                    // returned array.
                    bSuccess = LicenseInfoParser.Parse(this, sResult, ref licenseInfo, ref sErrorOut);
                }
                catch (WebException we)
                {
                    sErrorOut = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey);
                    // Codes 1 and 35 mark network failures and 1 and 40 other exceptions. Several
                    // methods in this class share this pair, so the message lookup identifies the
                    // operation.
                    ErrorReporter.Log(1, 35, ResourceStringLookup.Get(9294), sErrorOut);
                }
            }
            catch (System.Exception e)
            {
                sErrorOut = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 40, ResourceStringLookup.Get(9294), sErrorOut);
            }

            return bSuccess;
        }

        /// <summary>
        /// Get the email template names
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="sTemplateNames">A list of email template file names separated by commas.</param>
        /// <param name="sErrorOut">Returns any error</param>
        /// <returns></returns>
        public bool FetchEmailTemplateNames(string sLicenseKey, ref string sTemplateNames, out string sErrorOut)
        {
            // Declared false so that exception paths report failure.
            bool bSuccess = false;
            sErrorOut = string.Empty;
            string sResult = string.Empty;

            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // Another fixed resource string, distinct from the one used for the template
                    // contents, is encrypted as the request value.
                    string sEncrypted = ValueEncryptor.Encrypt(wsUtils, ResourceStringLookup.Get(9547), EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsAvailable(this, sLicenseKey))
                    {
                        // The Local path fills sTemplateNames through ref and returns the result
                        // text.
                        sResult = FetchEmailTemplateNamesLocal(ServiceEndpointResolver.Resolve(this, sLicenseKey), sEncrypted, ref sTemplateNames);
                    }
                    else
                    {
                        QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                        // The request carries the encrypted value and the caller's current names
                        // string.
                        DownloadEmailTemplatesNamesRequest request = QlmWebServiceUtils.soapExtension.CreateDownloadEmailTemplatesNamesRequest(sEncrypted, sTemplateNames);
                        DownloadEmailTemplatesNamesResponse response = master_qlmService.DownloadEmailTemplatesNamesAsync(request).Result;
                        sResult = response.result;
                        // The names string from the response replaces the caller's value whether
                        // or not the parse succeeds.
                        sTemplateNames = response.emailTemplatesNames;
                    }

                    ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                    bSuccess = LicenseInfoParser.Parse(this, sResult, ref licenseInfo, ref sErrorOut);
                }
                catch (WebException we)
                {
                    sErrorOut = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey);
                    // Uses the same code pair as FetchEmailTemplates. The message looked up under
                    // 9052 is what separates the two.
                    ErrorReporter.Log(1, 35, ResourceStringLookup.Get(9052), sErrorOut);
                }
            }
            catch (System.Exception e)
            {
                sErrorOut = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 40, ResourceStringLookup.Get(9052), sErrorOut);
            }

            return bSuccess;
        }

        /// <summary>
        /// Send an email through the license server
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="sRecipientTo"></param>
        /// <param name="sEmailSubject"></param>
        /// <param name="sContent"></param>
        /// <param name="sErrorOut"></param>
        /// <returns></returns>
        public bool SendLicenseMail(string sLicenseKey, string sRecipientTo, string sEmailSubject, string sContent, out string sErrorOut)
        {
            // False unless the server reply parses as a success.
            bool bSuccess = false;
            sErrorOut = string.Empty;
            string sResult = string.Empty;

            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // Only the recipient is encrypted. The subject and content travel as plain
                    // strings on both paths.
                    string sEncrypted = ValueEncryptor.Encrypt(wsUtils, sRecipientTo, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsAvailable(this, sLicenseKey))
                    {
                        // The Local path sends the encrypted recipient with the plain subject and
                        // content.
                        sResult = SendLicenseMailLocal(ServiceEndpointResolver.Resolve(this, sLicenseKey), sEncrypted, sEmailSubject, sContent);
                    }
                    else
                    {
                        QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                        // The soapExtension and the three values are passed straight to the
                        // service method, and only the result field of the reply is used.
                        SendMailResponse response = master_qlmService.SendMailAsync(QlmWebServiceUtils.soapExtension, sEncrypted, sEmailSubject, sContent).Result;
                        sResult = response.result;
                    }

                    ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                    // Whether the mail counts as sent depends entirely on the parser's reading of
                    // the result text.
                    bSuccess = LicenseInfoParser.Parse(this, sResult, ref licenseInfo, ref sErrorOut);
                }
                catch (WebException we)
                {
                    sErrorOut = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey);
                    // Again codes 1 and 35 for network failures, with the lookup under 8572 naming
                    // the operation.
                    ErrorReporter.Log(1, 35, ResourceStringLookup.Get(8572), sErrorOut);
                }
            }
            catch (System.Exception e)
            {
                sErrorOut = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 40, ResourceStringLookup.Get(8572), sErrorOut);
            }

            return bSuccess;
        }

        /// <summary>
        /// Clear the license cache on the license server
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="sValue"></param>
        /// <param name="sErrorOut"></param>
        /// <returns></returns>
        public bool ClearLicenseCache(string sLicenseKey, string sValue, out string sErrorOut)
        {
            // Starts false and only the parser can set it true.
            bool bSuccess = false;
            sErrorOut = string.Empty;
            string sResult = string.Empty;
            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // The caller's value is encrypted with the EncryptionKeyProvider2 key before
                    // either path is taken.
                    string sEncrypted = ValueEncryptor.Encrypt(wsUtils, sValue, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsAvailable(this, sLicenseKey))
                    {
                        // The Local path receives the resolved endpoint and the encrypted value
                        // only.
                        sResult = ClearLicenseCacheLocal(ServiceEndpointResolver.Resolve(this, sLicenseKey), sEncrypted);
                    }
                    else
                    {
                        QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                        // This service call takes no soapExtension argument, and its task result
                        // is the reply string itself rather than a response object.
                        sResult = master_qlmService.ClearLicenseCacheAsync(sEncrypted).Result;
                    }
                    ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                    // The cache counts as cleared only if the reply parses as success.
                    bSuccess = LicenseInfoParser.Parse(this, sResult, ref licenseInfo, ref sErrorOut);
                }
                catch (WebException we)
                {
                    sErrorOut = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey);
                    // Codes 1 and 25 for network failures, the same pair SubmitLicenseFile uses.
                    ErrorReporter.Log(1, 25, ResourceStringLookup.Get(24127), sErrorOut);
                }
            }
            catch (System.Exception e)
            {
                sErrorOut = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 30, ResourceStringLookup.Get(24127), sErrorOut);
            }
            return bSuccess;
        }

        /// <summary>
        /// For admin purpose. Repair a license.
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="sEmailAddress"></param>
        /// <param name="eErrorOptions"></param>
        /// <param name="sResponse">The response of the license server</param>
        /// <returns>The error message, empty on success</returns>
        public string RepairLicense(string sLicenseKey, string sEmailAddress, ERepairOptions eErrorOptions, out string sResponse)
        {
            // This method reports through its return value: an error string, with the raw server
            // reply in sResponse.
            sResponse = string.Empty;
            // Becomes the return value, so an empty string means success.
            string sErrorOut = string.Empty;
            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // The email address and options are not encrypted on either path.
                    if (ServiceAvailabilityChecker.IsAvailable(this, sLicenseKey))
                    {
                        // The repair options enum is sent as its underlying int value.
                        sResponse = RepairLicenseLocal(ServiceEndpointResolver.Resolve(this, sLicenseKey), sEmailAddress, (int)eErrorOptions);
                    }
                    else
                    {
                        QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                        try
                        {
                            // The options-aware call is tried first. .Result wraps any fault in an
                            // AggregateException, which is why that type is caught here.
                            sResponse = master_qlmService.RepairLicenseAsync(QlmWebServiceUtils.soapExtension, sEmailAddress, (int)eErrorOptions).Result.response;
                        }
                        catch (AggregateException ae)
                        {
                            // Only an aggregate with exactly this HResult triggers the legacy
                            // call.
                            if (ae.HResult == -2146233088)
                            {
                                // The legacy call sends just the email address, so the repair
                                // options are dropped on this path.
                                sResponse = master_qlmService.RepairLicenseLegacyAsync(QlmWebServiceUtils.soapExtension, sEmailAddress).Result.response;
                            }
                        }
                    }

                    ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                    // A successful parse clears any message the parser wrote. A failed parse
                    // leaves that message as the return value.
                    if (LicenseInfoParser.Parse(this, sResponse, ref licenseInfo, ref sErrorOut))
                        sErrorOut = String.Empty;
                }
                catch (WebException we)
                {
                    // Unlike most methods, the network failure text comes from ExceptionDescriber,
                    // not WebExceptionHandler, so no license-key-specific handling is applied.
                    sErrorOut = ExceptionDescriber.Describe(we);
                    // Network failures log with codes 1 and 45, and other exceptions with 1 and
                    // 50.
                    ErrorReporter.Log(1, 45, ResourceStringLookup.Get(24425), sErrorOut);
                }
            }
            catch (System.Exception e)
            {
                sErrorOut = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 50, ResourceStringLookup.Get(24425), sErrorOut);
            }

            // For example, a reply that parses successfully returns an empty string, while one the
            // parser rejects returns the parser's message.
            return sErrorOut;
        }

        /// <summary>
        /// Query product information on the license server
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="sValue"></param>
        /// <param name="sErrorOut"></param>
        /// <returns></returns>
        public bool QueryProductInfo(string sLicenseKey, string sValue, out string sErrorOut)
        {
            // False on every exception path.
            bool bSuccess = false;
            sErrorOut = string.Empty;
            string sResult = string.Empty;
            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // The lookup value is encrypted with the EncryptionKeyProvider2 key and
                    // encryptionEncoding.
                    string sEncrypted = ValueEncryptor.Encrypt(wsUtils, sValue, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsAvailable(this, sLicenseKey))
                    {
                        // The Local path takes the endpoint resolved for this license key and the
                        // encrypted value.
                        sResult = QueryProductInfoLocal(ServiceEndpointResolver.Resolve(this, sLicenseKey), sEncrypted);
                    }
                    else
                    {
                        QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                        // The reply text is read from the response field of the returned object.
                        sResult = master_qlmService.QueryProductInfoAsync(QlmWebServiceUtils.soapExtension, sEncrypted).Result.response;
                    }
                    ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                    // The parsed info object is discarded, and only the flag and sErrorOut reach
                    // the caller.
                    bSuccess = LicenseInfoParser.Parse(this, sResult, ref licenseInfo, ref sErrorOut);
                }
                catch (WebException we)
                {
                    sErrorOut = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey);
                    // Codes 1 and 55 for network failures. GetLicenseByNumber logs with the same
                    // pair.
                    ErrorReporter.Log(1, 55, ResourceStringLookup.Get(23622), sErrorOut);
                }
            }
            catch (System.Exception e)
            {
                sErrorOut = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 60, ResourceStringLookup.Get(23622), sErrorOut);
            }
            return bSuccess;
        }

        /// <summary>
        /// Get a license by its number
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="iNumber"></param>
        /// <param name="sErrorOut"></param>
        /// <returns></returns>
        public bool GetLicenseByNumber(string sLicenseKey, int iNumber, out string sErrorOut)
        {
            // Stays false unless the parse succeeds.
            bool bSuccess = false;
            sErrorOut = string.Empty;
            string sResult = string.Empty;
            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // The number is turned into text before encryption. For example, 42 is sent as
                    // the encrypted form of "42".
                    string sEncrypted = ValueEncryptor.Encrypt(wsUtils, iNumber.ToString(), EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsAvailable(this, sLicenseKey))
                    {
                        // The Local path receives only the endpoint and the encrypted number.
                        sResult = GetLicenseByNumberLocal(ServiceEndpointResolver.Resolve(this, sLicenseKey), sEncrypted);
                    }
                    else
                    {
                        QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                        // The SOAP path reads the reply from the response field.
                        sResult = master_qlmService.GetLicenseByNumberAsync(QlmWebServiceUtils.soapExtension, sEncrypted).Result.response;
                    }
                    ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                    // Success comes solely from the parser.
                    bSuccess = LicenseInfoParser.Parse(this, sResult, ref licenseInfo, ref sErrorOut);
                }
                catch (WebException we)
                {
                    sErrorOut = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey);
                    // Shares codes 55 and 60 with QueryProductInfo. The lookup under 24056
                    // distinguishes the message.
                    ErrorReporter.Log(1, 55, ResourceStringLookup.Get(24056), sErrorOut);
                }
            }
            catch (System.Exception e)
            {
                sErrorOut = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 60, ResourceStringLookup.Get(24056), sErrorOut);
            }
            return bSuccess;
        }

        /// <summary>
        /// Get the status of a license
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="sValue"></param>
        /// <param name="sErrorOut"></param>
        /// <returns></returns>
        public bool GetLicenseStatus(string sLicenseKey, string sValue, out string sErrorOut)
        {
            // Initialised false so exceptions report failure.
            bool bSuccess = false;
            sErrorOut = string.Empty;
            string sResult = string.Empty;
            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // The status argument is encrypted the same way as in the other single-value
                    // queries.
                    string sEncrypted = ValueEncryptor.Encrypt(wsUtils, sValue, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsAvailable(this, sLicenseKey))
                    {
                        // The Local path returns the reply text for the encrypted value.
                        sResult = GetLicenseStatusLocal(ServiceEndpointResolver.Resolve(this, sLicenseKey), sEncrypted);
                    }
                    else
                    {
                        QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                        // The reply is taken from the response field of the result.
                        sResult = master_qlmService.GetLicenseStatusAsync(QlmWebServiceUtils.soapExtension, sEncrypted).Result.response;
                    }
                    ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                    // Only the parse outcome and its error text leave the method.
                    bSuccess = LicenseInfoParser.Parse(this, sResult, ref licenseInfo, ref sErrorOut);
                }
                catch (WebException we)
                {
                    sErrorOut = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey);
                    // Codes 1 and 65 for network failures. GetAuditSummary uses the same pair.
                    ErrorReporter.Log(1, 65, ResourceStringLookup.Get(23200), sErrorOut);
                }
            }
            catch (System.Exception e)
            {
                sErrorOut = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 70, ResourceStringLookup.Get(23200), sErrorOut);
            }
            return bSuccess;
        }

        /// <summary>
        /// Get an audit summary from the license server
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="sValue"></param>
        /// <param name="sErrorOut"></param>
        /// <returns></returns>
        public bool GetAuditSummary(string sLicenseKey, string sValue, out string sErrorOut)
        {
            // False until the server reply parses as a success.
            bool bSuccess = false;
            sErrorOut = string.Empty;
            string sResult = string.Empty;
            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // The caller's value is encrypted before the path choice, so both paths see
                    // only ciphertext.
                    string sEncrypted = ValueEncryptor.Encrypt(wsUtils, sValue, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsAvailable(this, sLicenseKey))
                    {
                        // The Local path returns the audit reply text.
                        sResult = GetAuditSummaryLocal(ServiceEndpointResolver.Resolve(this, sLicenseKey), sEncrypted);
                    }
                    else
                    {
                        QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                        // The SOAP reply text is read from its response field.
                        sResult = master_qlmService.GetAuditSummaryAsync(QlmWebServiceUtils.soapExtension, sEncrypted).Result.response;
                    }
                    ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                    // The parsed info object is not returned, and the flag alone reports the
                    // outcome.
                    bSuccess = LicenseInfoParser.Parse(this, sResult, ref licenseInfo, ref sErrorOut);
                }
                catch (WebException we)
                {
                    sErrorOut = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey);
                    // Shares codes 65 and 70 with GetLicenseStatus. The message lookup under 22691
                    // differs.
                    ErrorReporter.Log(1, 65, ResourceStringLookup.Get(22691), sErrorOut);
                }
            }
            catch (System.Exception e)
            {
                sErrorOut = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 70, ResourceStringLookup.Get(22691), sErrorOut);
            }
            return bSuccess;
        }

        /// <summary>
        /// Register an activation on the license server
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="sActivationKey"></param>
        /// <param name="sComputerID"></param>
        /// <param name="sComputerName"></param>
        /// <param name="iCount"></param>
        /// <param name="sErrorOut"></param>
        /// <returns></returns>
        public bool RegisterActivation(string sLicenseKey, string sActivationKey, string sComputerID, string sComputerName, int iCount, out string sErrorOut)
        {
            // Starts false and is set only by the parser.
            bool bSuccess = false;
            sErrorOut = string.Empty;
            string sResult = string.Empty;
            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // Only the activation key is encrypted. The computer ID, computer name and
                    // count are sent as given.
                    string sEncrypted = ValueEncryptor.Encrypt(wsUtils, sActivationKey, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsAvailable(this, sLicenseKey))
                    {
                        // The Local path receives the endpoint, the encrypted key and the three
                        // plain values.
                        sResult = RegisterActivationLocal(ServiceEndpointResolver.Resolve(this, sLicenseKey), sEncrypted, sComputerID, sComputerName, iCount);
                    }
                    else
                    {
                        QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                        // The same four values go to the service method together with the
                        // soapExtension.
                        sResult = master_qlmService.RegisterActivationAsync(QlmWebServiceUtils.soapExtension, sEncrypted, sComputerID, sComputerName, iCount).Result.response;
                    }
                    ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                    // Registration counts as successful only when the reply parses as success.
                    bSuccess = LicenseInfoParser.Parse(this, sResult, ref licenseInfo, ref sErrorOut);
                }
                catch (WebException we)
                {
                    sErrorOut = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey);
                    // Codes 1 and 165 for network failures, and 1 and 170 for other exceptions.
                    ErrorReporter.Log(1, 165, ResourceStringLookup.Get(22220), sErrorOut);
                }
            }
            catch (System.Exception e)
            {
                sErrorOut = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 170, ResourceStringLookup.Get(22220), sErrorOut);
            }
            return bSuccess;
        }

        /// <summary>
        /// Get the license options from the license server
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="sErrorOut"></param>
        /// <returns></returns>
        public bool GetLicenseOptions(string sLicenseKey, out string sErrorOut)
        {
            // False on any failure.
            bool bSuccess = false;
            sErrorOut = string.Empty;
            string sResult = string.Empty;
            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // No argument is encrypted here because the request carries nothing but the
                    // license key context.
                    if (ServiceAvailabilityChecker.IsAvailable(this, sLicenseKey))
                    {
                        // The Local path takes only the endpoint resolved for this key.
                        sResult = GetLicenseOptionsLocal(ServiceEndpointResolver.Resolve(this, sLicenseKey));
                    }
                    else
                    {
                        QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                        // This reply's field is named results, plural, unlike the result and
                        // response fields used by other calls.
                        sResult = master_qlmService.GetLicenseOptionsAsync(QlmWebServiceUtils.soapExtension).Result.results;
                    }
                    ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                    // The options reply is parsed only for success and the error message.
                    bSuccess = LicenseInfoParser.Parse(this, sResult, ref licenseInfo, ref sErrorOut);
                }
                catch (WebException we)
                {
                    sErrorOut = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey);
                    // Codes 1 and 75 for network failures, and 1 and 80 otherwise.
                    ErrorReporter.Log(1, 75, ResourceStringLookup.Get(20962), sErrorOut);
                }
            }
            catch (System.Exception e)
            {
                sErrorOut = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 80, ResourceStringLookup.Get(20962), sErrorOut);
            }
            return bSuccess;
        }

        /// <summary>
        /// Get the support information from the license server
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="sErrorOut"></param>
        /// <returns></returns>
        public bool GetSupportInfo(string sLicenseKey, out string sErrorOut)
        {
            // Starts false.
            bool bSuccess = false;
            sErrorOut = string.Empty;
            string sResult = string.Empty;
            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // Like GetLicenseOptions, this call sends no encrypted value.
                    if (ServiceAvailabilityChecker.IsAvailable(this, sLicenseKey))
                    {
                        // The Local path is given only the resolved endpoint.
                        sResult = GetSupportInfoLocal(ServiceEndpointResolver.Resolve(this, sLicenseKey));
                    }
                    else
                    {
                        QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                        // The reply text is read from the results field.
                        sResult = master_qlmService.GetSupportInfoAsync(QlmWebServiceUtils.soapExtension).Result.results;
                    }
                    ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                    // The support information itself is not returned, only whether the reply
                    // parsed as success.
                    bSuccess = LicenseInfoParser.Parse(this, sResult, ref licenseInfo, ref sErrorOut);
                }
                catch (WebException we)
                {
                    sErrorOut = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey);
                    // Codes 1 and 85 for network failures, and 1 and 90 otherwise.
                    ErrorReporter.Log(1, 85, ResourceStringLookup.Get(20757), sErrorOut);
                }
            }
            catch (System.Exception e)
            {
                sErrorOut = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 90, ResourceStringLookup.Get(20757), sErrorOut);
            }
            return bSuccess;
        }

        /// <summary>
        /// Get the list of products from the license server
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="sErrorOut"></param>
        /// <returns></returns>
        public bool GetProductList(string sLicenseKey, out string sErrorOut)
        {
            // False unless the parse succeeds.
            bool bSuccess = false;
            sErrorOut = string.Empty;
            string sResult = string.Empty;
            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // No value is encrypted for the product list request.
                    if (ServiceAvailabilityChecker.IsAvailable(this, sLicenseKey))
                    {
                        // The Local path needs only the resolved endpoint.
                        sResult = GetProductListLocal(ServiceEndpointResolver.Resolve(this, sLicenseKey));
                    }
                    else
                    {
                        QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                        // The reply text comes from the results field.
                        sResult = master_qlmService.GetProductListAsync(QlmWebServiceUtils.soapExtension).Result.results;
                    }
                    ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                    // The product list text is parsed for success and then dropped.
                    bSuccess = LicenseInfoParser.Parse(this, sResult, ref licenseInfo, ref sErrorOut);
                }
                catch (WebException we)
                {
                    sErrorOut = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey);
                    // Codes 1 and 95 for network failures, and 1 and 100 otherwise.
                    ErrorReporter.Log(1, 95, ResourceStringLookup.Get(20100), sErrorOut);
                }
            }
            catch (System.Exception e)
            {
                sErrorOut = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 100, ResourceStringLookup.Get(20100), sErrorOut);
            }
            return bSuccess;
        }

        /// <summary>
        /// Check out a license from the license server
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="sActivationKey"></param>
        /// <param name="sComputerID"></param>
        /// <param name="sErrorOut"></param>
        /// <returns></returns>
        public bool CheckOutLicense(string sLicenseKey, string sActivationKey, string sComputerID, out string sErrorOut)
        {
            // Starts false and only the parser can change it.
            bool bSuccess = false;
            sErrorOut = string.Empty;
            string sResult = string.Empty;
            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // Unlike the other methods, the activation key is passed as both the value and
                    // the key argument instead of using the EncryptionKeyProvider2 key.
                    string sEncryptedKey = ValueEncryptor.Encrypt(wsUtils, sActivationKey, sActivationKey, encryptionEncoding);
                    // The computer ID is likewise encrypted with itself as the key argument.
                    string sEncryptedComputerID = ValueEncryptor.Encrypt(wsUtils, sComputerID, sComputerID, encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsAvailable(this, sLicenseKey))
                    {
                        // The Local path receives both encrypted values.
                        sResult = CheckOutLicenseLocal(ServiceEndpointResolver.Resolve(this, sLicenseKey), sEncryptedKey, sEncryptedComputerID);
                    }
                    else
                    {
                        QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                        // The SOAP reply text is read from the results field.
                        sResult = master_qlmService.CheckOutLicenseAsync(QlmWebServiceUtils.soapExtension, sEncryptedKey, sEncryptedComputerID).Result.results;
                    }
                    ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                    // The checkout is reported as successful only if the reply parses as success.
                    bSuccess = LicenseInfoParser.Parse(this, sResult, ref licenseInfo, ref sErrorOut);
                }
                catch (WebException we)
                {
                    sErrorOut = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey);
                    // Codes 1 and 105 for network failures, and 1 and 110 otherwise.
                    ErrorReporter.Log(1, 105, ResourceStringLookup.Get(19696), sErrorOut);
                }
            }
            catch (System.Exception e)
            {
                sErrorOut = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 110, ResourceStringLookup.Get(19696), sErrorOut);
            }
            return bSuccess;
        }

        /// <summary>
        /// Get the number of portal CALs for this computer
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="psErrorOut"></param>
        /// <returns></returns>
        public int GetPortalCalCount(string sLicenseKey, out string psErrorOut)
        {
            // The error text is the only channel for failure detail, since the return value is a
            // count.
            psErrorOut = string.Empty;
            string sResult = string.Empty;
            // -1 means no count was obtained. It is also the value sent in the SOAP request.
            int iCount = -1;

            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // The local machine name, not a caller argument, is encrypted and sent to
                    // identify this computer.
                    string sComputer = ValueEncryptor.Encrypt(wsUtils, MachineNameProvider.GetMachineName(), EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsAvailable(this, sLicenseKey))
                    {
                        // The Local path writes the count into iCount through ref.
                        sResult = GetPortalCalCountLocal(ServiceEndpointResolver.Resolve(this, sLicenseKey), sComputer, ref iCount);
                    }
                    else
                    {
                        QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                        // The request is built with the encrypted machine name and the current
                        // iCount of -1.
                        GetNumberOfPortalCALsRequest request = QlmWebServiceUtils.soapExtension.CreateGetNumberOfPortalCALsRequest(sComputer, iCount);
                        GetNumberOfPortalCALsResponse response = master_qlmService.GetNumberOfPortalCALsAsync(request).Result;
                        // The count is taken from the response before the result text is even
                        // parsed.
                        iCount = response.numberOfPortalCALs;
                        sResult = response.result;
                    }

                    ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                    // The parse outcome is ignored, so a reply the parser rejects still returns
                    // the count the server sent, with the parser's message in psErrorOut.
                    LicenseInfoParser.Parse(this, sResult, ref licenseInfo, ref psErrorOut);
                }
                catch (WebException we)
                {
                    psErrorOut = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey);
                    // Codes 1 and 115 for network failures, and 1 and 120 otherwise.
                    ErrorReporter.Log(1, 115, ResourceStringLookup.Get(19561), psErrorOut);
                }
            }
            catch (System.Exception e)
            {
                psErrorOut = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 120, ResourceStringLookup.Get(19561), psErrorOut);
            }

            // For example, an exception thrown before a response arrives returns -1, while a reply
            // carrying 5 returns 5 even if its result text fails to parse.
            return iCount;
        }

        /// <summary>
        /// Get the product version from the license server
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="sValue"></param>
        /// <param name="sErrorOut"></param>
        /// <returns></returns>
        public bool GetProductVersion(string sLicenseKey, string sValue, out string sErrorOut)
        {
            // False unless the reply parses as success.
            bool bSuccess = false;
            sErrorOut = string.Empty;
            string sResult = string.Empty;
            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // The version query value is encrypted with the shared key and encoding.
                    string sEncrypted = ValueEncryptor.Encrypt(wsUtils, sValue, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsAvailable(this, sLicenseKey))
                    {
                        // The Local path returns the version reply text.
                        sResult = GetProductVersionLocal(ServiceEndpointResolver.Resolve(this, sLicenseKey), sEncrypted);
                    }
                    else
                    {
                        QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                        // The reply is read from the result field of the response.
                        sResult = master_qlmService.GetProductVersionAsync(QlmWebServiceUtils.soapExtension, sEncrypted).Result.result;
                    }
                    ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                    // Only success and the error message are reported, not the version.
                    bSuccess = LicenseInfoParser.Parse(this, sResult, ref licenseInfo, ref sErrorOut);
                }
                catch (WebException we)
                {
                    sErrorOut = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey);
                    // Codes 1 and 125 for network failures, and 1 and 130 otherwise.
                    ErrorReporter.Log(1, 125, ResourceStringLookup.Get(19006), sErrorOut);
                }
            }
            catch (System.Exception e)
            {
                sErrorOut = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 130, ResourceStringLookup.Get(19006), sErrorOut);
            }
            return bSuccess;
        }

        /// <summary>
        /// Get the event log from the license server
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="sValue"></param>
        /// <param name="sErrorOut"></param>
        /// <returns></returns>
        public bool GetEventLog(string sLicenseKey, string sValue, out string sErrorOut)
        {
            // Starts false.
            bool bSuccess = false;
            sErrorOut = string.Empty;
            string sResult = string.Empty;
            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // The event log argument is encrypted before either path runs.
                    string sEncrypted = ValueEncryptor.Encrypt(wsUtils, sValue, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsAvailable(this, sLicenseKey))
                    {
                        // The Local path returns the event log reply text.
                        sResult = GetEventLogLocal(ServiceEndpointResolver.Resolve(this, sLicenseKey), sEncrypted);
                    }
                    else
                    {
                        QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                        // The SOAP reply text comes from the result field.
                        sResult = master_qlmService.GetEventLogAsync(QlmWebServiceUtils.soapExtension, sEncrypted).Result.result;
                    }
                    ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                    // The log content is parsed only for success and the error message.
                    bSuccess = LicenseInfoParser.Parse(this, sResult, ref licenseInfo, ref sErrorOut);
                }
                catch (WebException we)
                {
                    sErrorOut = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey);
                    // Codes 1 and 135 for network failures, and 1 and 140 otherwise.
                    ErrorReporter.Log(1, 135, ResourceStringLookup.Get(19378), sErrorOut);
                }
            }
            catch (System.Exception e)
            {
                sErrorOut = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 140, ResourceStringLookup.Get(19378), sErrorOut);
            }
            return bSuccess;
        }

        /// <summary>
        /// Assign a license
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="sValue"></param>
        /// <param name="licenseInfo"></param>
        /// <returns></returns>
        public bool AssignLicense(string sLicenseKey, string sValue, ref ILicenseInfo licenseInfo)
        {
            // The result is reported only through this flag and the caller's licenseInfo, since
            // this method has no error out.
            bool bSuccess = false;
            string sResult = string.Empty;
            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // The caller's value is encrypted with the EncryptionKeyProvider2 key.
                    string sEncrypted = ValueEncryptor.Encrypt(wsUtils, sValue, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsAvailable(this, sLicenseKey))
                    {
                        // The Local path receives the endpoint and the encrypted value.
                        sResult = AssignLicenseLocal(ServiceEndpointResolver.Resolve(this, sLicenseKey), sEncrypted);
                    }
                    else
                    {
                        QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                        // The reply is read from the result field.
                        sResult = master_qlmService.AssignLicenseAsync(QlmWebServiceUtils.soapExtension, sEncrypted).Result.result;
                    }
                    // A throwaway error holder, because the parser needs a ref string and the
                    // method has no error out.
                    string sErrorOut = string.Empty;
                    // The parser writes into the caller's licenseInfo through ref, so the caller
                    // sees the parsed assignment data.
                    bSuccess = LicenseInfoParser.Parse(this, sResult, ref licenseInfo, ref sErrorOut);
                }
                catch (WebException we)
                {
                    // The network error text is only logged and never reaches the caller.
                    string sErrorOut = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey);
                    ErrorReporter.Log(1, 145, ResourceStringLookup.Get(18453), sErrorOut);
                }
            }
            catch (System.Exception e)
            {
                // Other exceptions are described and logged directly. Codes 145 and 150 are shared
                // with CreateLicense.
                ErrorReporter.Log(1, 150, ResourceStringLookup.Get(18453), ExceptionDescriber.Describe(e));
            }
            return bSuccess;
        }

        /// <summary>
        /// Release a license
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="sValue"></param>
        /// <param name="licenseInfo"></param>
        /// <returns></returns>
        public bool ReleaseLicense2(string sLicenseKey, string sValue, ref ILicenseInfo licenseInfo)
        {
            // False on every exception path.
            bool bSuccess = false;
            string sResult = string.Empty;
            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // The release value is encrypted like the assign value.
                    string sEncrypted = ValueEncryptor.Encrypt(wsUtils, sValue, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsAvailable(this, sLicenseKey))
                    {
                        // The Local path returns the reply text for the encrypted value.
                        sResult = ReleaseLicenseLocal(ServiceEndpointResolver.Resolve(this, sLicenseKey), sEncrypted);
                    }
                    else
                    {
                        QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                        // The SOAP reply comes from the result field.
                        sResult = master_qlmService.ReleaseLicenseAsync(QlmWebServiceUtils.soapExtension, sEncrypted).Result.result;
                    }
                    // A local error holder for the parser. Errors reach the caller through
                    // licenseInfo instead.
                    string sErrorOut = string.Empty;
                    // The caller's licenseInfo receives the parsed release data through ref.
                    bSuccess = LicenseInfoParser.Parse(this, sResult, ref licenseInfo, ref sErrorOut);
                }
                catch (WebException we)
                {
                    // The network error text is recorded on the caller's licenseInfo rather than
                    // returned in an out parameter.
                    LicenseErrorRecorder.Record(licenseInfo, WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey));
                    // The log entry carries the license display name, not the error text. Codes
                    // 155 and 160 mark the two catch blocks.
                    ErrorReporter.Log(1, 155, ResourceStringLookup.Get(18825), LicenseDisplayNameReader.Read(licenseInfo));
                }
            }
            catch (System.Exception e)
            {
                // Other exceptions are recorded on licenseInfo the same way before being logged.
                LicenseErrorRecorder.Record(licenseInfo, ExceptionDescriber.Describe(e));
                ErrorReporter.Log(1, 160, ResourceStringLookup.Get(18825), LicenseDisplayNameReader.Read(licenseInfo));
            }
            return bSuccess;
        }

        /// <summary>
        /// Create a license on the license server
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="sProductKey"></param>
        /// <param name="sProductName"></param>
        /// <param name="iMajorVersion"></param>
        /// <param name="iMinorVersion"></param>
        /// <param name="iQuantity"></param>
        /// <param name="sFeatures"></param>
        /// <param name="licenseInfo"></param>
        /// <returns></returns>
        public bool CreateLicense(string sLicenseKey, string sProductKey, string sProductName, int iMajorVersion, int iMinorVersion, int iQuantity, string sFeatures, out ILicenseInfo licenseInfo)
        {
            // False until the reply parses as success.
            bool bSuccess = false;
            // Holds the error text only for logging, because the method exposes no error out.
            string sErrorOut = string.Empty;
            string sResult = string.Empty;
            // licenseInfo stays null until just before the parse, so an exception during
            // encryption or the call leaves the caller with null.
            licenseInfo = null;
            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // Only the product key is encrypted. The name, versions, quantity and features
                    // are sent as given.
                    string sEncrypted = ValueEncryptor.Encrypt(wsUtils, sProductKey, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsAvailable(this, sLicenseKey))
                    {
                        // The Local path receives the encrypted key and all plain creation values.
                        sResult = CreateLicenseLocal(ServiceEndpointResolver.Resolve(this, sLicenseKey), sEncrypted, sProductName, iMajorVersion, iMinorVersion, iQuantity, sFeatures);
                    }
                    else
                    {
                        QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                        // The same values go to the SOAP call, and the reply is read from its
                        // result field.
                        sResult = master_qlmService.CreateLicenseAsync(QlmWebServiceUtils.soapExtension, sEncrypted, sProductName, iMajorVersion, iMinorVersion, iQuantity, sFeatures).Result.result;
                    }
                    // A fresh info object is created just before the parse and handed back to the
                    // caller through the out parameter.
                    licenseInfo = LicenseInfoFactory.Create();
                    // The parser fills licenseInfo with the created license data and decides the
                    // return value.
                    bSuccess = LicenseInfoParser.Parse(this, sResult, ref licenseInfo, ref sErrorOut);
                }
                catch (WebException we)
                {
                    sErrorOut = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey);
                    // Logged with codes 1 and 145, the same pair AssignLicense uses. The error
                    // text is not returned.
                    ErrorReporter.Log(1, 145, ResourceStringLookup.Get(18061), sErrorOut);
                }
            }
            catch (System.Exception e)
            {
                sErrorOut = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 150, ResourceStringLookup.Get(18061), sErrorOut);
            }
            return bSuccess;
        }

        /// <summary>
        /// Create a license with options on the license server
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="sProductKey"></param>
        /// <param name="sProductName"></param>
        /// <param name="iMajorVersion"></param>
        /// <param name="iMinorVersion"></param>
        /// <param name="iQuantity"></param>
        /// <param name="sFeatures"></param>
        /// <param name="licenseInfo"></param>
        /// <returns></returns>
        public bool CreateLicenseWithOptions(string sLicenseKey, string sProductKey, string sProductName, int iMajorVersion, int iMinorVersion, int iQuantity, string sFeatures, out ILicenseInfo licenseInfo)
        {
            bool bSuccess = false;
            string sErrorOut = string.Empty;
            string sResult = string.Empty;
            // Created up front, unlike in CreateLicense, so the error paths below always have an
            // object to record errors on.
            licenseInfo = LicenseInfoFactory.Create();
            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // Encrypted with a key from EncryptionKeyProvider, not EncryptionKeyProvider2
                    // as used elsewhere in this class.
                    string sEncrypted = ValueEncryptor.Encrypt(wsUtils, sProductKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsAvailable(this, sLicenseKey))
                    {
                        // The Local path takes the encrypted key and the plain creation values.
                        sResult = CreateLicenseWithOptionsLocal(ServiceEndpointResolver.Resolve(this, sLicenseKey), sEncrypted, sProductName, iMajorVersion, iMinorVersion, iQuantity, sFeatures);
                    }
                    else
                    {
                        QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                        // The reply is read from the result field of the options-aware creation
                        // call.
                        sResult = master_qlmService.CreateLicenseWithOptionsAsync(QlmWebServiceUtils.soapExtension, sEncrypted, sProductName, iMajorVersion, iMinorVersion, iQuantity, sFeatures).Result.result;
                    }
                    // The parser fills the info object created above.
                    bSuccess = LicenseInfoParser.Parse(this, sResult, ref licenseInfo, ref sErrorOut);
                }
                catch (WebException we)
                {
                    // The network failure is logged first, with codes 1 and 146.
                    ErrorReporter.Log(1, 146, ResourceStringLookup.Get(18256), ExceptionDescriber.Describe(we));
                    // The same failure text is recorded on licenseInfo so the caller can read it.
                    LicenseErrorRecorder.Record(licenseInfo, ExceptionDescriber.Describe(we));
                    // The connection error code is set on licenseInfo for network failures.
                    LicenseErrorSetter.Set(licenseInfo, EServerErrorCode.ConnectionToServer_Error);
                }
            }
            catch (System.Exception e)
            {
                // Any other exception is recorded the same way.
                LicenseErrorRecorder.Record(licenseInfo, ExceptionDescriber.Describe(e));
                // The connection error code is set here as well, so a non-network exception also
                // reports ConnectionToServer_Error.
                LicenseErrorSetter.Set(licenseInfo, EServerErrorCode.ConnectionToServer_Error);
                // Logged with codes 1 and 150, the same pair CreateLicense uses for its general
                // handler.
                ErrorReporter.Log(1, 150, ResourceStringLookup.Get(18256), ExceptionDescriber.Describe(e));
            }
            return bSuccess;
        }

        /// <summary>
        /// Get the license settings templates defined on the license server
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="sErrorOut"></param>
        /// <returns></returns>
        public List<QlmLicenseSettingsTemplate> ListSettingsTemplates(string sLicenseKey, out string sErrorOut)
        {
            sErrorOut = string.Empty;
            string xmlResult = string.Empty;
            // The list is created before any call, so the method always returns a list, possibly
            // empty, and never null.
            List<QlmLicenseSettingsTemplate> templates = new List<QlmLicenseSettingsTemplate>();
            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    string sDataSet = string.Empty;
                    // Calls the five-argument PerformQuery with the query name from the lookup
                    // under 17085 and an empty query string.
                    PerformQuery(sLicenseKey, ResourceStringLookup.Get(17085), string.Empty, out sDataSet, out xmlResult);
                    ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                    // Templates are read only when the reply parses as success.
                    if (LicenseInfoParser.Parse(this, xmlResult, ref licenseInfo, ref sErrorOut))
                    {
                        // An empty or null dataset string yields an empty list without an error.
                        if (!string.IsNullOrEmpty(sDataSet))
                        {
                            // The dataset XML is converted into a DataSet before its rows are
                            // read.
                            DataSet ds = DataSetConverter.FromXml(sDataSet);
                            // Only the first table is read. A missing table or a table with no
                            // rows leaves the list empty.
                            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                            {
                                DataRowCollection rows = ds.Tables[0].Rows;
                                if (rows != null)
                                {
                                    // Each row becomes one template. For example, a first table
                                    // with three rows produces three templates in row order.
                                    foreach (DataRow row in rows)
                                    {
                                        QlmLicenseSettingsTemplate template = new QlmLicenseSettingsTemplate();
                                        // The ID column is unboxed straight to int, so a value of
                                        // another type throws. The outer catch then returns the
                                        // templates added so far.
                                        template.ID = (int)row[ResourceStringLookup.Get(16932)];
                                        // A DBNull cell turns into an empty string through
                                        // ToString.
                                        template.Name = row[ResourceStringLookup.Get(17258)].ToString();
                                        template.Description = row[ResourceStringLookup.Get(16505)].ToString();
                                        // The settings text is copied as it is, without parsing.
                                        template.Settings = row[ResourceStringLookup.Get(16898)].ToString();
                                        templates.Add(template);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (WebException we)
                {
                    // Network failures leave the list in whatever state it had reached. Logged
                    // with codes 1 and 35.
                    sErrorOut = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey);
                    ErrorReporter.Log(1, 35, ResourceStringLookup.Get(16392), sErrorOut);
                }
            }
            catch (System.Exception e)
            {
                sErrorOut = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 40, ResourceStringLookup.Get(16392), sErrorOut);
            }
            // Callers must check sErrorOut, because an empty list can mean either no templates or
            // a failure.
            return templates;
        }

        /// <summary>
        /// Add a license settings template to the license server
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="template"></param>
        /// <param name="sErrorOut"></param>
        /// <returns></returns>
        public bool AddSettingsTemplate(string sLicenseKey, QlmLicenseSettingsTemplate template, out string sErrorOut)
        {
            // False until the server accepts the template.
            bool bSuccess = false;
            sErrorOut = string.Empty;
            string sResult = string.Empty;
            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // Only the template name is encrypted. The description and settings go as
                    // plain text, and the ID is not sent when adding.
                    string sEncryptedName = ValueEncryptor.Encrypt(wsUtils, template.Name, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsAvailable(this, sLicenseKey))
                    {
                        // The Local path takes the encrypted name and the plain description and
                        // settings.
                        sResult = AddSettingsTemplateLocal(ServiceEndpointResolver.Resolve(this, sLicenseKey), sEncryptedName, template.Description, template.Settings);
                    }
                    else
                    {
                        QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                        // The reply text comes from the response field.
                        AddLicenseSettingsTemplateResponse response = master_qlmService.AddLicenseSettingsTemplateAsync(QlmWebServiceUtils.soapExtension, sEncryptedName, template.Description, template.Settings).Result;
                        sResult = response.response;
                    }
                    ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                    // The add counts as successful only if the reply parses as success.
                    bSuccess = LicenseInfoParser.Parse(this, sResult, ref licenseInfo, ref sErrorOut);
                }
                catch (WebException we)
                {
                    sErrorOut = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey);
                    // Codes 1 and 35 and 1 and 40, the same pair the other template and email
                    // methods use. The lookup under 32338 names the operation.
                    ErrorReporter.Log(1, 35, ResourceStringLookup.Get(32338), sErrorOut);
                }
            }
            catch (System.Exception e)
            {
                sErrorOut = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 40, ResourceStringLookup.Get(32338), sErrorOut);
            }
            return bSuccess;
        }

        /// <summary>
        /// Update a license settings template on the license server
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="template"></param>
        /// <param name="sErrorOut"></param>
        /// <returns></returns>
        public bool UpdateSettingsTemplate(string sLicenseKey, QlmLicenseSettingsTemplate template, out string sErrorOut)
        {
            // Starts false.
            bool bSuccess = false;
            sErrorOut = string.Empty;
            string sResult = string.Empty;
            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // As in AddSettingsTemplate, only the name is encrypted.
                    string sEncryptedName = ValueEncryptor.Encrypt(wsUtils, template.Name, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsAvailable(this, sLicenseKey))
                    {
                        // The update includes the template ID alongside the encrypted name and the
                        // plain description and settings.
                        sResult = UpdateSettingsTemplateLocal(ServiceEndpointResolver.Resolve(this, sLicenseKey), sEncryptedName, template.ID, template.Description, template.Settings);
                    }
                    else
                    {
                        QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                        // The same values go to the SOAP call, and the reply text comes from its
                        // response field.
                        UpdateLicenseSettingsTemplateResponse response = master_qlmService.UpdateLicenseSettingsTemplateAsync(QlmWebServiceUtils.soapExtension, sEncryptedName, template.ID, template.Description, template.Settings).Result;
                        sResult = response.response;
                    }
                    ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                    // Success depends only on the parse of the reply.
                    bSuccess = LicenseInfoParser.Parse(this, sResult, ref licenseInfo, ref sErrorOut);
                }
                catch (WebException we)
                {
                    sErrorOut = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey);
                    // Logged under the shared 35 and 40 codes, with the lookup under 30719 naming
                    // the update.
                    ErrorReporter.Log(1, 35, ResourceStringLookup.Get(30719), sErrorOut);
                }
            }
            catch (System.Exception e)
            {
                sErrorOut = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 40, ResourceStringLookup.Get(30719), sErrorOut);
            }
            return bSuccess;
        }

        /// <summary>
        /// Delete a license settings template from the license server
        /// </summary>
        /// <param name="sLicenseKey"></param>
        /// <param name="template"></param>
        /// <param name="sErrorOut"></param>
        /// <returns></returns>
        public bool DeleteSettingsTemplate(string sLicenseKey, QlmLicenseSettingsTemplate template, out string sErrorOut)
        {
            // Remains false if anything throws.
            bool bSuccess = false;
            sErrorOut = string.Empty;
            string sResult = string.Empty;
            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, sLicenseKey);
                try
                {
                    // The name is encrypted even for a delete, and the template is identified by
                    // this name together with its ID.
                    string sEncryptedName = ValueEncryptor.Encrypt(wsUtils, template.Name, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsAvailable(this, sLicenseKey))
                    {
                        // Only the encrypted name and the ID are sent. The description and
                        // settings are not needed.
                        sResult = DeleteSettingsTemplateLocal(ServiceEndpointResolver.Resolve(this, sLicenseKey), sEncryptedName, template.ID);
                    }
                    else
                    {
                        QlmService master_qlmService = ServiceClientFactory.Create(this, sLicenseKey, BindingFactory.Create(this), enableSoapExtension);
                        // The reply text comes from the response field of the delete call.
                        DeleteLicenseSettingsTemplateResponse response = master_qlmService.DeleteLicenseSettingsTemplateAsync(QlmWebServiceUtils.soapExtension, sEncryptedName, template.ID).Result;
                        sResult = response.response;
                    }
                    ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                    // The delete is reported as done only if the reply parses as success.
                    bSuccess = LicenseInfoParser.Parse(this, sResult, ref licenseInfo, ref sErrorOut);
                }
                catch (WebException we)
                {
                    sErrorOut = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), we, sLicenseKey);
                    // Shares the 35 and 40 codes, with the lookup under 30464 naming the delete.
                    ErrorReporter.Log(1, 35, ResourceStringLookup.Get(30464), sErrorOut);
                }
            }
            catch (System.Exception e)
            {
                sErrorOut = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 40, ResourceStringLookup.Get(30464), sErrorOut);
            }
            return bSuccess;
        }
        #endregion
    }
}
