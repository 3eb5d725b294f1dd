/*
 * Wraps the administrator-side calls of a licensing web service: schema and dataset queries, email
 * template transfer, mail sending, database upgrade, deletions, audit logging, server validation,
 * portal CAL handling, extension licenses and license settings templates. Nearly every public
 * method follows the same sequence: run DisplayNagDialog and CheckLicenseFromDebugger, encrypt the
 * main argument with a key held in wsUtils, then call the server over one of two transports,
 * chosen per call by UseNetCoreServer. One transport is a same-named overload on this class that
 * takes the URL from GetWebServiceUrl; the other is a SOAP proxy built fresh by
 * CreateConfiguredService. The server's reply text goes through ParseResults, which decides
 * success and fills the error message. Failures never propagate to the caller. They become an
 * error string plus a LogEvent entry tagged with this module's name and a numeric code.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Data;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    /// <summary>
    /// Admin client built on QlmLicense. It reads the inherited GUID, enableSoapExtension,
    /// encryptionEncoding and wsUtils state on every call, so product and keys must be set before
    /// any method here is used. Most methods report through a bool and an out message rather than
    /// by throwing.
    /// </summary>
    class QlmAdminLicense : QlmLicense
    {
        /// <summary>
        /// Module tag passed as the third argument to every LogEvent call in this class, so log
        /// entries can be traced to these methods.
        /// </summary>
        private const string codeModule = "QlmAdminLicense";
        /// <summary>
        /// First argument to every LogEvent call here. All logging in this class happens on failure
        /// paths, so every entry is written at this level.
        /// </summary>
        private const int EventMsgFailure = 1;

        /// <summary>
        /// Leaves every inherited setting at its base default. Keys, URL and product must be
        /// assigned on the instance before a server call can build its encrypted arguments or
        /// proxy.
        /// </summary>
        public QlmAdminLicense()
        {
        }

        /// <summary>
        /// Copies the source license's communication key, admin key, default web service URL and
        /// product definition into this admin instance. The source must be non-null, or the first
        /// property read throws before the object is usable.
        /// </summary>
        public QlmAdminLicense(QlmLicense license)
        {
            CommunicationEncryptionKey = license.CommunicationEncryptionKey;
            AdminEncryptionKey = license.AdminEncryptionKey;
            DefaultWebServiceUrl = license.DefaultWebServiceUrl;
            // Product values are passed to DefineProduct rather than assigned one by one. That
            // keeps whatever setup DefineProduct performs consistent with a normally defined
            // product.
            DefineProduct(license.ProductID, license.ProductName, license.MajorVersion, license.MinorVersion, license.EncryptionKey, license.GUID);
        }

        /// <summary>
        /// Thin wrapper that runs ExecuteAdminQuery with the license table's query name and returns
        /// its outcome and outputs unchanged.
        /// </summary>
        public bool GetLicenseInfoSchema(string ServerAndPortAndSSL,
            out string xmlSchemaLicenseInfo, out string errorMessage)
        {
            bool success = ExecuteAdminQuery(ServerAndPortAndSSL, "qryLicenseInfo", out xmlSchemaLicenseInfo, out errorMessage);
            return success;

        }


        /// <summary>
        /// Fetches the XML schema for one named admin query. On the .NET Core transport the name is
        /// passed through as given. On the SOAP path it selects one of eight schema operations. The
        /// bool comes only from ParseResults on the server's result text, so any exception leaves
        /// it false.
        /// </summary>
        public bool ExecuteAdminQuery(string ServerAndPortAndSSL, string queryObject, out string xmlSchemaLicenseInfo, out string errorMessage)
        {
            // Both outs are set before any work, so every exit path, including the catch blocks,
            // hands back defined strings even when nothing was received.
            errorMessage = string.Empty;
            xmlSchemaLicenseInfo = string.Empty;
            bool success = false;
            string jsonResults = string.Empty;
            try
            {
                // These two calls sit inside the outer try, so anything they throw becomes
                // errorMessage through the general handler rather than reaching the caller.
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {
                    // Evaluated on every call rather than cached, so the transport follows
                    // whatever UseNetCoreServer decides for this particular address string.
                    bool isCore = UseNetCoreServer(ServerAndPortAndSSL);
                    if (isCore)
                    {
                        // The schema is written straight into the out parameter through ref. The
                        // return value is the result text that ParseResults later judges.
                        jsonResults = this.GetSchemaForTable(GetWebServiceUrl(ServerAndPortAndSSL), queryObject, ref xmlSchemaLicenseInfo);
                    }
                    else
                    {
                        // A new proxy is created per call from the address, the product GUID and
                        // the enableSoapExtension flag, so no connection state is shared between
                        // calls.
                        QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                        string theQueryObject = queryObject;

                        // A name that matches no case runs no request. jsonResults then stays
                        // empty and that empty text is what ParseResults receives.
                        switch (theQueryObject)
                        {
                            case "qryLicenseInfo":
                            // "<Default>" is an alias that shares the license-info branch, so both
                            // names yield the same schema.
                            case "<Default>":
                                // .Result blocks until the SOAP task finishes. A fault inside the
                                // task surfaces as an AggregateException, which the outer handler
                                // catches. The request carries the current, still empty, schema
                                // string as its input value.
                                QlmAspService.GetLicenseInfoSchemaResponse resp1 = service.GetLicenseInfoSchemaAsync(
                                    new QlmAspService.GetLicenseInfoSchemaRequest(QlmWebServiceUtils.soapExtension, xmlSchemaLicenseInfo)).Result;
                                jsonResults = resp1.result;
                                xmlSchemaLicenseInfo = resp1.dataSet;

                                break;                            
                            // Customer table schema. The branch is the same shape as the
                            // license-info one; only the request and response types differ.
                            case "qryCustomerInfo":
                                QlmAspService.GetCustomersSchemaResponse resp2 = service.GetCustomersSchemaAsync(
                                    new QlmAspService.GetCustomersSchemaRequest(QlmWebServiceUtils.soapExtension, xmlSchemaLicenseInfo)).Result;
                                xmlSchemaLicenseInfo = resp2.dataSet;
                                jsonResults = resp2.result;
                                break;
                            // Each of the remaining cases copies dataSet into the schema out and
                            // result into jsonResults, so all branches feed ParseResults the same
                            // way.
                            case "qryActivationAttempts":
                                QlmAspService.GetActivationAttemptsSchemaResponse resp3 = service.GetActivationAttemptsSchemaAsync(
                                    new QlmAspService.GetActivationAttemptsSchemaRequest(QlmWebServiceUtils.soapExtension, xmlSchemaLicenseInfo)).Result;
                                xmlSchemaLicenseInfo = resp3.dataSet;
                                jsonResults = resp3.result;

                                break;
                            case "qryAnalyticsInstalls":
                                QlmAspService.GetAnalyticsInstallsSchemaResponse resp4 = service.GetAnalyticsInstallsSchemaAsync(
                                    new QlmAspService.GetAnalyticsInstallsSchemaRequest(QlmWebServiceUtils.soapExtension, xmlSchemaLicenseInfo)).Result;
                                xmlSchemaLicenseInfo = resp4.dataSet;
                                jsonResults = resp4.result;
                                break;
                            case "AuditTrail":
                                QlmAspService.GetAuditTrailSchemaResponse resp5 = service.GetAuditTrailSchemaAsync(
                                    new QlmAspService.GetAuditTrailSchemaRequest(QlmWebServiceUtils.soapExtension, xmlSchemaLicenseInfo)).Result;
                                xmlSchemaLicenseInfo = resp5.dataSet;
                                jsonResults = resp5.result;
                                break;
                            case "qryLicenseHistoryInfo":
                                QlmAspService.GetLicenseHistoryInfoSchemaResponse resp6 = service.GetLicenseHistoryInfoSchemaAsync(
                                    new QlmAspService.GetLicenseHistoryInfoSchemaRequest(QlmWebServiceUtils.soapExtension, xmlSchemaLicenseInfo)).Result;
                                xmlSchemaLicenseInfo = resp6.dataSet;
                                jsonResults = resp6.result;
                                
                                break;
                            case "qryIllegalComputers":
                                QlmAspService.GetIllegalComputersSchemaResponse resp7 = service.GetIllegalComputersSchemaAsync(
                                    new QlmAspService.GetIllegalComputersSchemaRequest(QlmWebServiceUtils.soapExtension, xmlSchemaLicenseInfo)).Result;
                                xmlSchemaLicenseInfo = resp7.dataSet;
                                jsonResults = resp7.result;
                               
                                break;
                            case "qryActivationLog":
                                QlmAspService.GetActivationLogSchemaResponse resp8 = service.GetActivationLogSchemaAsync(
                                    new QlmAspService.GetActivationLogSchemaRequest(QlmWebServiceUtils.soapExtension, xmlSchemaLicenseInfo)).Result;
                                xmlSchemaLicenseInfo = resp8.dataSet;
                                jsonResults = resp8.result;
                                break;
                        }
                    }

                    // Scratch object that ParseResults needs by ref. Nothing written into it is
                    // returned from this method; only the bool and errorMessage survive.
                    ILicenseInfo licenseInfo = new LicenseInfo();
                    // The schema has already been copied into the out parameter by this point, so
                    // a caller can receive schema text even when success is false.
                    success = this.ParseResults(jsonResults, ref licenseInfo, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    // The message is built from a resource string, the exception and the address,
                    // so the caller sees which server failed. Log code 5 marks this inner handler,
                    // while 10 marks the outer one.
                    errorMessage = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 5, codeModule, errorMessage);
                }
            }
            catch (Exception ex)
            {
                // Any non-web failure, including exceptions from the nag or debugger checks and
                // wrapped task faults, is reduced to its Message text.
                errorMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 10, codeModule, errorMessage);
            }
            return success;
        }

        /// <summary>
        /// Same wrapper pattern as GetLicenseInfoSchema, for the customer query. It goes through
        /// ExecuteAdminQuery, so it honours the transport selection.
        /// </summary>
        public bool GetCustomersSchema(string ServerAndPortAndSSL,
            out string xmlSchemaInfo, out string errorMessage)
        {
            bool success = ExecuteAdminQuery(ServerAndPortAndSSL, "qryCustomerInfo", out xmlSchemaInfo, out errorMessage);
            return success;

        }

        /// <summary>
        /// Fetches the customer schema over SOAP unconditionally. UseNetCoreServer is never
        /// consulted here, unlike GetCustomersSchema.
        /// </summary>
        public bool FetchCustomersSchema(string ServerAndPortAndSSL, out string xmlSchemaLicenseInfo, out string errorMessage)
        {
            xmlSchemaLicenseInfo = string.Empty;
            errorMessage = string.Empty;
            bool success = false;
            string jsonResults = string.Empty;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {

                    QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                    // The request carries the empty schema string as its input, and the response's
                    // dataSet replaces it.
                    QlmAspService.GetCustomersSchemaResponse resp = service.GetCustomersSchemaAsync(
                        new QlmAspService.GetCustomersSchemaRequest(QlmWebServiceUtils.soapExtension, xmlSchemaLicenseInfo)).Result;
                    xmlSchemaLicenseInfo = resp.dataSet;
                    jsonResults = resp.result;
                    ILicenseInfo licenseInfo = new LicenseInfo();
                    success = this.ParseResults(jsonResults, ref licenseInfo, ref errorMessage);
                   
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 15, codeModule, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 20, codeModule, errorMessage);
            }
            return success;
        }
        /// <summary>
        /// Runs a caller-supplied script against the server to obtain the schema of the resulting
        /// dataset. The schema is returned through results and the outcome through ParseResults.
        /// </summary>
        public bool GetDataSetSchema(
            string ServerAndPortAndSSL,
            string script,
            out string results,
            out string errorMessage)
        {
            errorMessage = string.Empty;
            results = string.Empty;
            bool success = false;
            string jsonResults = string.Empty;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {
                    // The script is encrypted with the admin key before the transport is chosen,
                    // so both transports send ciphertext and never the plain script text.
                    string encryptedScript = wsUtils.BuildEncryptedArgs(script, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    bool isCore = UseNetCoreServer(ServerAndPortAndSSL);
                    if (isCore)
                    {
                        // Results is filled by ref on this path. On the SOAP path the response's
                        // dataSet field supplies it instead.
                        jsonResults = this.GetDataSetSchemaBySql(GetWebServiceUrl(ServerAndPortAndSSL), encryptedScript, ref results);
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                        QlmAspService.GetDataSetSchemaResponse resp = service.GetDataSetSchemaAsync(
                            new QlmAspService.GetDataSetSchemaRequest(QlmWebServiceUtils.soapExtension, encryptedScript, results)).Result;
                        results = resp.dataSet;
                        jsonResults = resp.result;
                    }

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    success = this.ParseResults(jsonResults, ref licenseInfo, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 182, codeModule, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 183, codeModule, errorMessage);
            }
            return success;
        }

        /// <summary>
        /// Looks up license records whose IP_Address equals the given address by building a filter
        /// clause and running the license-info query through GetDataSetEx2. Rows are converted into
        /// ILicenseInfo objects only after the result parses as successful.
        /// </summary>
        public bool GetLicenseInfoByIpAddress(string ServerAndPortAndSSL, string CallerMachineIPAddress,
            out List<ILicenseInfo> licenseList, out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;
            string jsonResults = string.Empty;
            // The list stays null unless ParseResults succeeds and the loader runs. Callers must
            // handle null as well as an empty list.
            licenseList = null;
            string results;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {
                    results = string.Empty;

                    string theQueryFields = " IP_Address='" + (CallerMachineIPAddress ?? string.Empty).Replace("'", "''") + "' ";

                    // The dataset XML comes back in results by ref and the result text in
                    // jsonResults by out. The literal 1 and the two empty strings are passed
                    // through unchanged.
                    GetDataSetEx2(
                        ServerAndPortAndSSL,
                        "qryLicenseInfo",
                        theQueryFields,
                        1,
                        string.Empty,
                        string.Empty,
                        ref results,
                        out jsonResults
                        );

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    success = this.ParseResults(jsonResults, ref licenseInfo, ref errorMessage);
                    if (success)
                    {
                        // Overwrites errorMessage with the loader's own message, so on this path
                        // any text ParseResults wrote is replaced.
                        licenseList = LicenseInfo.LoadLicenseInfoListFromDataset(results, out errorMessage);
                    }
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 175, codeModule, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 180, codeModule, errorMessage);
            }
            return success;
        }

        /// <summary>
        /// Sends a byte array of email templates to the server. Only a marker string is encrypted;
        /// the template bytes travel as given.
        /// </summary>
        public bool UploadEmailTemplates(string ServerAndPortAndSSL, byte[] emailTemplates, out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;
            string jsonResults = string.Empty;
            ILicenseInfo licenseInfo;
            string encryptedInformation;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {
                    // The text encrypted with the admin key is the literal operation name, not the
                    // caller's data. That gives the server an admin-keyed token for this
                    // operation.
                    encryptedInformation = wsUtils.BuildEncryptedArgs("UploadEmailTemplates", wsUtils.AdminEncryptionKey, encryptionEncoding);


                    bool isCore = UseNetCoreServer(ServerAndPortAndSSL);
                    if (isCore)
                    {
                        // Calls the same-named overload that takes a URL first. The two overloads
                        // differ only in their parameter lists.
                        jsonResults = this.UploadEmailTemplates(GetWebServiceUrl(ServerAndPortAndSSL), encryptedInformation, emailTemplates);
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                        // The SOAP call takes its arguments directly rather than through a request
                        // object, and .Result.result yields the reply text.
                        jsonResults = service.UploadEmailTemplatesAsync(
                            QlmWebServiceUtils.soapExtension,
                            encryptedInformation,
                            emailTemplates).Result.result;
                    }


                    licenseInfo = new LicenseInfo();
                    success = this.ParseResults(jsonResults, ref licenseInfo, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 25, codeModule, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 30, codeModule, errorMessage);
            }
            return success;
        }

        /// <summary>
        /// Downloads the stored email templates into the caller's array. The array is passed in by
        /// ref and replaced with whatever the server returns.
        /// </summary>
        public bool DownloadEmailTemplates(string ServerAndPortAndSSL, ref byte[] emailTemplates
            , out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;
            string jsonResults = string.Empty;
            ILicenseInfo licenseInfo;
            string encryptedInformation;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);

                try
                {
                    encryptedInformation = wsUtils.BuildEncryptedArgs("DownloadEmailTemplates", wsUtils.AdminEncryptionKey, encryptionEncoding);
                    bool isCore = UseNetCoreServer(ServerAndPortAndSSL);
                    if (isCore)
                    {
                        // The overload receives emailTemplates by ref, so on this path the
                        // caller's array is replaced directly inside that call.
                        jsonResults = this.DownloadEmailTemplates(GetWebServiceUrl(ServerAndPortAndSSL), encryptedInformation, ref emailTemplates);
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                        QlmAspService.DownloadEmailTemplatesResponse resp = service.DownloadEmailTemplatesAsync(
                            new QlmAspService.DownloadEmailTemplatesRequest(QlmWebServiceUtils.soapExtension, encryptedInformation, emailTemplates)).Result;
                        // The response's array replaces the caller's reference, even if the server
                        // returned null or an empty array.
                        emailTemplates = resp.emailTemplates;
                        jsonResults = resp.result;
                    }
                    licenseInfo = new LicenseInfo();
                    success = this.ParseResults(jsonResults, ref licenseInfo, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 35, codeModule, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 40, codeModule, errorMessage);
            }
            return success;
        }

        /// <summary>
        /// Same pattern as DownloadEmailTemplates, but for the list of template names returned as a
        /// single string through the ref parameter.
        /// </summary>
        public bool DownloadEmailTemplatesNames(string ServerAndPortAndSSL, ref string emailTemplatesNames
            , out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;
            string jsonResults = string.Empty;
            ILicenseInfo licenseInfo;
            string encryptedInformation;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);

                try
                {
                    encryptedInformation = wsUtils.BuildEncryptedArgs("DownloadEmailTemplatesNames", wsUtils.AdminEncryptionKey, encryptionEncoding);
                    bool isCore = UseNetCoreServer(ServerAndPortAndSSL);
                    if (isCore)
                    {
                        jsonResults = this.DownloadEmailTemplatesNames(GetWebServiceUrl(ServerAndPortAndSSL), encryptedInformation, ref emailTemplatesNames);
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                        QlmAspService.DownloadEmailTemplatesNamesResponse resp = service.DownloadEmailTemplatesNamesAsync(
                            new QlmAspService.DownloadEmailTemplatesNamesRequest(QlmWebServiceUtils.soapExtension, encryptedInformation, emailTemplatesNames)).Result;
                        // The caller's string is replaced by the server's value. The value sent in
                        // the request was the caller's original string.
                        emailTemplatesNames = resp.emailTemplatesNames;
                        jsonResults = resp.result;
                    }

                    licenseInfo = new LicenseInfo();
                    success = this.ParseResults(jsonResults, ref licenseInfo, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 35, codeModule, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 40, codeModule, errorMessage);
            }
            return success;
        }

        /// <summary>
        /// Asks the server to send an email. Results and errors come back through responseMessage
        /// rather than an errorMessage parameter.
        /// </summary>
        public bool SendMail(string ServerAndPortAndSSL, string smtpConnection, string toAddresses, string jsonPayload, out string responseMessage)
        {
            bool success = false;
            responseMessage = string.Empty;
            string jsonResults = string.Empty;
            ILicenseInfo licenseInfo;
            string encryptedInformation;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {
                    // Only the SMTP connection text is encrypted. The recipient list and JSON
                    // payload are sent in plain form on both transports.
                    encryptedInformation = wsUtils.BuildEncryptedArgs(smtpConnection, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    bool isCore = UseNetCoreServer(ServerAndPortAndSSL);
                    if (isCore)
                    {
                        jsonResults = this.SendMail(GetWebServiceUrl(ServerAndPortAndSSL), encryptedInformation, toAddresses, jsonPayload);
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                        QlmAspService.SendMailResponse resp = service.SendMailAsync(
                            QlmWebServiceUtils.soapExtension, encryptedInformation, toAddresses, jsonPayload).Result;
                        jsonResults = resp.result;
                    }
                    licenseInfo = new LicenseInfo();
                    // ParseResults writes its message into responseMessage, so the same out
                    // parameter carries either the server's message or an error description.
                    success = this.ParseResults(jsonResults, ref licenseInfo, ref responseMessage);
                }
                catch (WebException webEx)
                {
                    responseMessage = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 35, codeModule, responseMessage);
                }
            }
            catch (Exception ex)
            {
                responseMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 40, codeModule, responseMessage);
            }
            return success;
        }

        /// <summary>
        /// Asks the server to reset mobile app sessions for one client IP address, which is sent
        /// encrypted with the admin key.
        /// </summary>
        public bool MobileAppResetSessions(string ServerAndPortAndSSL, string clientIPAddress, out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;
            string jsonResults = string.Empty;
            ILicenseInfo licenseInfo;
            string encryptedInformation;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {
                    encryptedInformation = wsUtils.BuildEncryptedArgs(clientIPAddress, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    bool isCore = UseNetCoreServer(ServerAndPortAndSSL);
                    if (isCore)
                    {
                        jsonResults = this.MobileAppResetSessions(GetWebServiceUrl(ServerAndPortAndSSL), encryptedInformation);
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                        // Unlike the other SOAP calls here, this one passes no soapExtension
                        // argument, and .Result is already the reply string rather than a response
                        // object.
                        jsonResults = service.MobileAppResetSessionsAsync(encryptedInformation).Result;
                    }
                    licenseInfo = new LicenseInfo();
                    success = this.ParseResults(jsonResults, ref licenseInfo, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 25, codeModule, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 30, codeModule, errorMessage);
            }
            return success;
        }

        /// <summary>
        /// Asks the server to upgrade its database and returns a message string rather than a bool.
        /// The returned string is empty when ParseResults accepts the server's reply. The out
        /// errorMessage carries the raw reply text, not a parsed error.
        /// </summary>
        public string UpgradeDatabase(string ServerAndPortAndSSL, string databasePath, ERepairOptions repairOption, out string errorMessage)
        {
            errorMessage = string.Empty;
            string resultMessage = string.Empty;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {
                    bool isCore = UseNetCoreServer(ServerAndPortAndSSL);
                    if (isCore)
                    {
                        // The raw server reply is stored in errorMessage and later handed to
                        // ParseResults as its input.
                        errorMessage = this.UpgradeDatabaseEx(GetWebServiceUrl(ServerAndPortAndSSL), databasePath, (int)repairOption);
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                        try
                        {
                            // The repair option is sent as its integer value. Only an
                            // AggregateException from this extended call is caught here; other
                            // exceptions go to the handlers further out.
                            errorMessage = service.UpgradeDatabaseExAsync(QlmWebServiceUtils.soapExtension, databasePath, (int)repairOption).Result.response;
                        }
                        catch (AggregateException ex)
                        {
                            // unchecked is needed because the hexadecimal literal exceeds
                            // int.MaxValue and would not compile as a signed constant without it.
                            const int GenericExceptionHResult = unchecked((int)0x80131500);
                            // The fallback runs only when the HRESULT of the caught exception
                            // equals this constant. Any other AggregateException is swallowed
                            // here, leaving errorMessage empty for ParseResults.
                            var isGenericException = Marshal.GetHRForException(ex) == GenericExceptionHResult;
                            // Servers without the extended upgrade call fall back to the plain upgrade.
                            if (isGenericException)
                            {
                                // The fallback call sends only the database path; the repair
                                // option is not part of this request.
                                errorMessage = service.UpgradeDatabaseAsync(QlmWebServiceUtils.soapExtension, databasePath).Result.response;
                            }
                        }
                    }
                    ILicenseInfo licenseInfo = new LicenseInfo();
                    // The reply text is the input here, and resultMessage receives whatever
                    // message ParseResults produces.
                    bool success = this.ParseResults(errorMessage, ref licenseInfo, ref resultMessage);
                    if( success)
                    {
                        // On success the message is cleared, so an empty return value is the
                        // signal of success for callers of this method.
                        resultMessage = string.Empty;
                    }
                }
                catch (WebException webEx)
                {
                    // Unlike most methods here, this path uses the raw WebException message rather
                    // than ConstructErrorResponse, so the text does not include the server
                    // address.
                    resultMessage = webEx.Message;
                    QlmLicense.LogEvent(EventMsgFailure, 45, codeModule, resultMessage);
                }
            }
            catch (Exception ex)
            {
                resultMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 50, codeModule, resultMessage);
            }
            return resultMessage;
        }

        /// <summary>
        /// Deletes the activation attempts recorded for one license key, which is sent encrypted
        /// with the admin key.
        /// </summary>
        public bool DeleteActivationAttempts(string ServerAndPortAndSSL, string LicenseKey, out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;
            string jsonResults = string.Empty;
            ILicenseInfo licenseInfo;
            string encryptedInformation;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {
                    encryptedInformation = wsUtils.BuildEncryptedArgs(LicenseKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    bool isCore = UseNetCoreServer(ServerAndPortAndSSL);
                    if (isCore)
                    {
                        jsonResults = this.DeleteActivationAttempts(GetWebServiceUrl(ServerAndPortAndSSL), encryptedInformation);
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                        // Delete, audit and template SOAP calls read .response from the reply,
                        // while the validation calls read .results. The field name differs per
                        // operation.
                        jsonResults = service.DeleteActivationAttemptsAsync(QlmWebServiceUtils.soapExtension, encryptedInformation).Result.response;
                    }
                    licenseInfo = new LicenseInfo();
                    success = this.ParseResults(jsonResults, ref licenseInfo, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 55, codeModule, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 60, codeModule, errorMessage);
            }
            return success;
        }

        /// <summary>
        /// Deletes a single activation attempt identified by its numeric id.
        /// </summary>
        public bool DeleteActivationAttempt(string ServerAndPortAndSSL, int activationID, out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;
            string jsonResults = string.Empty;
            ILicenseInfo licenseInfo;
            string encryptedInformation;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {
                    // The id is encrypted in its string form. For example, 42 becomes "42" before
                    // encryption.
                    encryptedInformation = wsUtils.BuildEncryptedArgs(activationID.ToString(), wsUtils.AdminEncryptionKey, encryptionEncoding);
                    bool isCore = UseNetCoreServer(ServerAndPortAndSSL);
                    if (isCore)
                    {
                        jsonResults = this.DeleteActivationAttempt(GetWebServiceUrl(ServerAndPortAndSSL), encryptedInformation);
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                        jsonResults = service.DeleteActivationAttemptAsync(QlmWebServiceUtils.soapExtension, encryptedInformation).Result.response;
                    }
                    licenseInfo = new LicenseInfo();
                    success = this.ParseResults(jsonResults, ref licenseInfo, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 55, codeModule, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 60, codeModule, errorMessage);
            }
            return success;
        }

        /// <summary>
        /// Deletes server event entries matching a description, which is sent encrypted with the
        /// admin key.
        /// </summary>
        public bool DeleteEvents(string ServerAndPortAndSSL, string description, out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;
            string jsonResults = string.Empty;
            ILicenseInfo licenseInfo;
            string encryptedInformation;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {
                    encryptedInformation = wsUtils.BuildEncryptedArgs(description, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    bool isCore = UseNetCoreServer(ServerAndPortAndSSL);
                    if (isCore)
                    {
                        jsonResults = this.DeleteEvents(GetWebServiceUrl(ServerAndPortAndSSL), encryptedInformation);
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                        jsonResults = service.DeleteEventsAsync(QlmWebServiceUtils.soapExtension, encryptedInformation).Result.response;
                    }
                    licenseInfo = new LicenseInfo();
                    success = this.ParseResults(jsonResults, ref licenseInfo, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 65, codeModule, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 70, codeModule, errorMessage);
            }
            return success;
        }

        /// <summary>
        /// Same shape as DeleteEvents, but for audit trail entries. The description is the only
        /// encrypted argument.
        /// </summary>
        public bool DeleteAuditTrail(string ServerAndPortAndSSL, string description, out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;
            string jsonResults = string.Empty;
            ILicenseInfo licenseInfo;
            string encryptedInformation;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {
                    encryptedInformation = wsUtils.BuildEncryptedArgs(description, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    bool isCore = UseNetCoreServer(ServerAndPortAndSSL);
                    if (isCore)
                    {
                        jsonResults = this.DeleteAuditTrail(GetWebServiceUrl(ServerAndPortAndSSL), encryptedInformation);
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                        jsonResults = service.DeleteAuditTrailAsync(QlmWebServiceUtils.soapExtension, encryptedInformation).Result.response;
                    }
                    licenseInfo = new LicenseInfo();
                    success = this.ParseResults(jsonResults, ref licenseInfo, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 65, codeModule, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 70, codeModule, errorMessage);
            }
            return success;
        }

        /// <summary>
        /// Writes one audit trail entry on the server. Only the history SQL is encrypted;
        /// description, menu item name and entry type are sent as given.
        /// </summary>
        public bool LogToAuditTrail(string ServerAndPortAndSSL, string historySQL, string description, string menuItemName, int entryType, out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;
            string jsonResults = string.Empty;
            ILicenseInfo licenseInfo;
            string encryptedInformation;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {
                    // Only this argument goes through BuildEncryptedArgs. Changing which parameter
                    // is encrypted would change what the server receives for it.
                    encryptedInformation = wsUtils.BuildEncryptedArgs(historySQL, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    bool isCore = UseNetCoreServer(ServerAndPortAndSSL);
                    if (isCore)
                    {
                        jsonResults = this.LogToAuditTrail(GetWebServiceUrl(ServerAndPortAndSSL), encryptedInformation, description, menuItemName, entryType);
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                        jsonResults = service.LogToAuditTrailAsync(QlmWebServiceUtils.soapExtension, encryptedInformation, description, menuItemName, entryType).Result.response;
                    }
                    licenseInfo = new LicenseInfo();
                    success = this.ParseResults(jsonResults, ref licenseInfo, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 165, codeModule, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 170, codeModule, errorMessage);
            }
            return success;
        }

        /// <summary>
        /// Asks the server whether its database connection works. No arguments beyond the address
        /// are sent, and the answer is whatever ParseResults makes of the reply.
        /// </summary>
        public bool ValidateDbConnection(string ServerAndPortAndSSL, out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;
            string jsonResults = string.Empty;
            ILicenseInfo licenseInfo;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {
                    bool isCore = UseNetCoreServer(ServerAndPortAndSSL);
                    if (isCore)
                    {
                        jsonResults = this.ValidateDbConnection(GetWebServiceUrl(ServerAndPortAndSSL));
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                        jsonResults = service.ValidateDbConnectionAsync(QlmWebServiceUtils.soapExtension).Result.results;
                    }
                    licenseInfo = new LicenseInfo();
                    success = this.ParseResults(jsonResults, ref licenseInfo, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 75, codeModule, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 80, codeModule, errorMessage);
            }
            return success;
        }

        /// <summary>
        /// Same no-argument validation call, for the server's library check. Logs use codes 85 and
        /// 90.
        /// </summary>
        public bool ValidateQlmDll(string ServerAndPortAndSSL, out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;
            string jsonResults = string.Empty;
            ILicenseInfo licenseInfo;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {
                    bool isCore = UseNetCoreServer(ServerAndPortAndSSL);
                    if (isCore)
                    {
                        jsonResults = this.ValidateQlmDll(GetWebServiceUrl(ServerAndPortAndSSL));
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                        jsonResults = service.ValidateQlmDllAsync(QlmWebServiceUtils.soapExtension).Result.results;
                    }
                    licenseInfo = new LicenseInfo();
                    success = this.ParseResults(jsonResults, ref licenseInfo, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 85, codeModule, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 90, codeModule, errorMessage);
            }
            return success;
        }

        /// <summary>
        /// Same no-argument validation call, for the server's products XML check. Logs use codes 95
        /// and 100.
        /// </summary>
        public bool ValidateProductsXml(string ServerAndPortAndSSL, out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;
            string jsonResults = string.Empty;
            ILicenseInfo licenseInfo;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {
                    bool isCore = UseNetCoreServer(ServerAndPortAndSSL);
                    if (isCore)
                    {
                        jsonResults = this.ValidateProductsXml(GetWebServiceUrl(ServerAndPortAndSSL));
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                        jsonResults = service.ValidateProductsXmlAsync(QlmWebServiceUtils.soapExtension).Result.results;
                    }
                    licenseInfo = new LicenseInfo();
                    success = this.ParseResults(jsonResults, ref licenseInfo, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 95, codeModule, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 100, codeModule, errorMessage);
            }
            return success;
        }

        /// <summary>
        /// Checks a pair of candidate keys against the server. Each key is encrypted using itself
        /// as the key, so the sent value is determined entirely by the key being tested.
        /// </summary>
        public bool ValidateEncryption(string ServerAndPortAndSSL, string communicationKey, string adminKey, out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;
            string jsonResults = string.Empty;
            ILicenseInfo licenseInfo;

            string encryptedCommunicationKey;
            string encryptedAdminKey;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {
                    // Unlike the other methods here, this does not use wsUtils.AdminEncryptionKey:
                    // plain text and key are the same caller value.
                    encryptedCommunicationKey = wsUtils.BuildEncryptedArgs(communicationKey, communicationKey, encryptionEncoding);
                    encryptedAdminKey = wsUtils.BuildEncryptedArgs(adminKey, adminKey, encryptionEncoding);
                    bool isCore = UseNetCoreServer(ServerAndPortAndSSL);
                    if (isCore)
                    {
                        jsonResults = this.ValidateEncryption(GetWebServiceUrl(ServerAndPortAndSSL), encryptedCommunicationKey, encryptedAdminKey);
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                        jsonResults = service.ValidateEncryptionAsync(QlmWebServiceUtils.soapExtension, encryptedCommunicationKey, encryptedAdminKey).Result.results;
                    }
                    licenseInfo = new LicenseInfo();
                    success = this.ParseResults(jsonResults, ref licenseInfo, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 105, codeModule, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 110, codeModule, errorMessage);
            }
            return success;
        }

        /// <summary>
        /// Returns the server's count of portal CALs, or -1 if no count is received. The outcome of
        /// ParseResults is not used, so a count can be returned alongside a non-empty errorMessage.
        /// </summary>
        public int GetNumberOfPortalCALs(string ServerAndPortAndSSL, out string errorMessage)
        {
            errorMessage = string.Empty;
            string jsonResults = string.Empty;
            // Initial sentinel: it is sent to the server as the starting value and returned
            // unchanged if any exception occurs before a count arrives.
            int numberOfPortalCALs = -1;
            ILicenseInfo licenseInfo;
            string encryptedInformation;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {
                    // The encrypted value is this machine's name, so the request identifies the
                    // calling computer.
                    encryptedInformation = wsUtils.BuildEncryptedArgs(Environment.MachineName, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    bool isCore = UseNetCoreServer(ServerAndPortAndSSL);
                    if (isCore)
                    {
                        // The count is written by ref inside the overload on this path.
                        jsonResults = this.GetNumberOfPortalCALs(GetWebServiceUrl(ServerAndPortAndSSL), encryptedInformation, ref numberOfPortalCALs);
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                        QlmAspService.GetNumberOfPortalCALsResponse resp = service.GetNumberOfPortalCALsAsync(
                            new QlmAspService.GetNumberOfPortalCALsRequest(QlmWebServiceUtils.soapExtension, encryptedInformation, numberOfPortalCALs)).Result;
                        numberOfPortalCALs = resp.numberOfPortalCALs;
                        jsonResults = resp.result;
                    }
                    licenseInfo = new LicenseInfo();
                    // The bool from ParseResults is discarded, so only errorMessage reflects
                    // whether the reply was accepted.
                    this.ParseResults(jsonResults, ref licenseInfo, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 115, codeModule, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 120, codeModule, errorMessage);
            }
            return numberOfPortalCALs;
        }

        /// <summary>
        /// Releases a portal license key on the server. The key is sent encrypted with the admin
        /// key.
        /// </summary>
        public bool ReleasePortalLicenseKey(string ServerAndPortAndSSL, string licenseKey, out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;
            string jsonResults = string.Empty;
            ILicenseInfo licenseInfo;
            string encryptedInformation;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {
                    encryptedInformation = wsUtils.BuildEncryptedArgs(licenseKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    bool isCore = UseNetCoreServer(ServerAndPortAndSSL);
                    if (isCore)
                    {
                        jsonResults = this.ReleasePortalLicenseKey(GetWebServiceUrl(ServerAndPortAndSSL), encryptedInformation);
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                        jsonResults = service.ReleasePortalLicenseKeyAsync(QlmWebServiceUtils.soapExtension, encryptedInformation).Result.result;
                    }
                    licenseInfo = new LicenseInfo();
                    success = this.ParseResults(jsonResults, ref licenseInfo, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 125, codeModule, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 130, codeModule, errorMessage);
            }
            return success;
        }

        /// <summary>
        /// Releases one portal CAL by its activation id. The id is a string here, so it is
        /// encrypted as given without conversion.
        /// </summary>
        public bool ReleasePortalCAL(string ServerAndPortAndSSL, string activationID, out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;
            string jsonResults = string.Empty;
            ILicenseInfo licenseInfo;
            string encryptedInformation;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {
                    encryptedInformation = wsUtils.BuildEncryptedArgs(activationID, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    bool isCore = UseNetCoreServer(ServerAndPortAndSSL);
                    if (isCore)
                    {
                        jsonResults = this.ReleasePortalCAL(GetWebServiceUrl(ServerAndPortAndSSL), encryptedInformation);
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                        jsonResults = service.ReleasePortalCALAsync(QlmWebServiceUtils.soapExtension, encryptedInformation).Result.result;
                    }
                    licenseInfo = new LicenseInfo();
                    success = this.ParseResults(jsonResults, ref licenseInfo, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 135, codeModule, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 140, codeModule, errorMessage);
            }
            return success;
        }

        /// <summary>
        /// Activates a portal license key and lets ParseResults fill the caller's licenseInfo. This
        /// method has no error message output: failures are only logged, and the bool stays false.
        /// </summary>
        public bool ActivatePortalLicenseKey(string ServerAndPortAndSSL, string licenseKey, ref ILicenseInfo licenseInfo)
        {
            bool success = false;
            string jsonResults = string.Empty;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {
                    string encryptedInformation = wsUtils.BuildEncryptedArgs(licenseKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    bool isCore = UseNetCoreServer(ServerAndPortAndSSL);
                    if (isCore)
                    {
                        jsonResults = this.ActivatePortalLicenseKey(GetWebServiceUrl(ServerAndPortAndSSL), encryptedInformation);
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                        jsonResults = service.ActivatePortalLicenseKeyAsync(QlmWebServiceUtils.soapExtension, encryptedInformation).Result.result;
                    }
                    // The message ParseResults produces goes into this local, which is discarded
                    // when the method returns.
                    string xmlInfo = string.Empty;
                    success = this.ParseResults(jsonResults, ref licenseInfo, ref xmlInfo);
                }
                catch (WebException webEx)
                {
                    // The built message is used only for the log entry and never reaches the
                    // caller.
                    string webExMsg = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 145, codeModule, webExMsg);
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(EventMsgFailure, 150, codeModule, ex.Message);
            }
            return success;
        }

        /// <summary>
        /// Activates portal CALs for an id and fills the caller's licenseInfo. Error text is
        /// written into licenseInfo.ErrorMessage, so the caller must pass a non-null object or the
        /// handlers themselves will throw.
        /// </summary>
        public bool ActivatePortalCALs(string ServerAndPortAndSSL, string iD, ref ILicenseInfo licenseInfo)
        {
            bool success = false;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {
                    string encryptedInformation = wsUtils.BuildEncryptedArgs(iD, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    string jsonResults;
                    bool isCore = UseNetCoreServer(ServerAndPortAndSSL);
                    if (isCore)
                    {
                        jsonResults = this.ActivatePortalCALs(GetWebServiceUrl(ServerAndPortAndSSL), encryptedInformation);
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                        jsonResults = service.ActivatePortalCALsAsync(QlmWebServiceUtils.soapExtension, encryptedInformation).Result.result;
                    }
                    string xmlInfo = string.Empty;
                    // ParseResults updates the caller's object in place through ref. The message
                    // it writes into xmlInfo is then dropped.
                    success = this.ParseResults(jsonResults, ref licenseInfo, ref xmlInfo);
                }
                catch (WebException webEx)
                {
                    // Storing the error on the license object is this method's only way to report
                    // failure text to the caller.
                    licenseInfo.ErrorMessage = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 155, codeModule, licenseInfo.ErrorMessage);
                }
            }
            catch (Exception ex)
            {
                licenseInfo.ErrorMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 160, codeModule, licenseInfo.ErrorMessage);
            }
            return success;
        }

        /// <summary>
        /// Activates an extension license for a key, user, copy count, seconds, trial days and
        /// extension GUID. Only the key is encrypted. licenseInfo stays null unless the server call
        /// returns without throwing.
        /// </summary>
        public bool ActivateExtensionLicense(string ServerAndPortAndSSL, string licenseKey,
            string userName, int copies, int seconds, int trialDays, string extensionGuid, out ILicenseInfo licenseInfo)
        {
            bool success = false;
            string jsonResults = string.Empty;
            string errorMessage = string.Empty;
            // Because the object is created only after the call returns, any exception leaves the
            // out value null. Callers must check it before reading fields.
            licenseInfo = null;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {
                    string encryptedInformation = wsUtils.BuildEncryptedArgs(licenseKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    bool isCore = UseNetCoreServer(ServerAndPortAndSSL);
                    if (isCore)
                    {
                        jsonResults = this.ActivateExtensionLicense(GetWebServiceUrl(ServerAndPortAndSSL), encryptedInformation,
                            userName, copies, seconds, trialDays, extensionGuid);
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                        jsonResults = service.ActivateExtensionLicenseAsync(QlmWebServiceUtils.soapExtension, encryptedInformation,
                            userName, copies, seconds, trialDays, extensionGuid).Result.result;
                    }
                    // errorMessage here is a local variable, so the text ParseResults writes is
                    // not returned; callers read the outcome from licenseInfo and the bool.
                    licenseInfo = new LicenseInfo();
                    success = this.ParseResults(jsonResults, ref licenseInfo, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 145, codeModule, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 150, codeModule, errorMessage);
            }
            return success;
        }

        /// <summary>
        /// Validates an extension license for a computer. Unlike the activation counterpart, it
        /// always returns a non-null licenseInfo and records failures on it with a connection error
        /// code.
        /// </summary>
        public bool ValidateExtensionLicense(string ServerAndPortAndSSL, string licenseKey,
            string computerName, int copies, int seconds, int trialDays, string extensionGuid, out ILicenseInfo licenseInfo)
        {
            bool success = false;
            string jsonResults = string.Empty;
            string errorMessage = string.Empty;
            // Created before the try block so both handlers can set ErrorMessage and
            // ServerErrorCode on it.
            licenseInfo = new LicenseInfo();
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {
                    // This key is encrypted with the communication key rather than the admin key,
                    // unlike the other admin calls in this class.
                    string encryptedInformation = wsUtils.BuildEncryptedArgs(licenseKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                    bool isCore = UseNetCoreServer(ServerAndPortAndSSL);
                    if (isCore)
                    {
                        jsonResults = this.ValidateExtensionLicense(GetWebServiceUrl(ServerAndPortAndSSL), encryptedInformation,
                            computerName, copies, seconds, trialDays, extensionGuid);
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                        jsonResults = service.ValidateExtensionLicenseAsync(QlmWebServiceUtils.soapExtension, encryptedInformation,
                            computerName, copies, seconds, trialDays, extensionGuid).Result.result;
                    }
                    success = this.ParseResults(jsonResults, ref licenseInfo, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    QlmLicense.LogEvent(EventMsgFailure, 146, codeModule, webEx.Message);
                    licenseInfo.ErrorMessage = webEx.Message;
                    // Both web and general failures are reported with the same connection error
                    // code, so callers cannot tell them apart by code alone.
                    licenseInfo.ServerErrorCode = EServerErrorCode.ConnectionToServer_Error;
                }
            }
            catch (Exception ex)
            {
                licenseInfo.ErrorMessage = ex.Message;
                licenseInfo.ServerErrorCode = EServerErrorCode.ConnectionToServer_Error;
                QlmLicense.LogEvent(EventMsgFailure, 150, codeModule, ex.Message);
            }
            return success;
        }

        /// <summary>
        /// Reads all license settings templates through GetDataSetEx and maps each row of the first
        /// table into a QlmLicenseSettingsTemplate. The method returns a list in every case, empty
        /// on failure or when there are no rows, and never null.
        /// </summary>
        public List<QlmLicenseSettingsTemplate> GetLicenseSettingsTemplates(
            string ServerAndPortAndSSL,
            out string errorMessage)
        {
            errorMessage = string.Empty;
            string xmlResults = string.Empty;
            // Created before the try, so the caller always receives a list even when the server
            // call fails.
            List<QlmLicenseSettingsTemplate> templates = new List<QlmLicenseSettingsTemplate>();
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {
                    string xmlLicenseSettingTemplates = string.Empty;
                    // The template XML comes back by ref, and the result text by out for
                    // ParseResults. The empty string is passed as the third argument.
                    GetDataSetEx(ServerAndPortAndSSL, "LicenseSettingsTemplates",
                        string.Empty, ref xmlLicenseSettingTemplates, out xmlResults);
                    ILicenseInfo licenseInfo = new LicenseInfo();
                    // Rows are read only when the result parses as successful. A failed parse
                    // returns the empty list with errorMessage set.
                    bool success = this.ParseResults(xmlResults, ref licenseInfo, ref errorMessage);
                    if (success)
                    {
                        // Load
                        if (!string.IsNullOrEmpty(xmlLicenseSettingTemplates))
                        {
                            DataSet tempData = QlmXmlUtils.LoadDataSetFromXml(xmlLicenseSettingTemplates);
                            // Only the first table is read. A missing dataset, no tables or zero
                            // rows all lead to an empty list.
                            if (tempData != null && tempData.Tables.Count > 0 && tempData.Tables[0].Rows.Count > 0)
                            {
                                // License Settings Templates
                                var dataRows = tempData.Tables[0].Rows;
                                if (dataRows != null)
                                {
                                    foreach (DataRow dataRow in dataRows)
                                    {
                                        QlmLicenseSettingsTemplate template = new QlmLicenseSettingsTemplate();                                        
                                        // The direct cast requires the column to hold a boxed int.
                                        // Any other type throws, sending control to the outer
                                        // handler and returning whichever templates were already
                                        // added.
                                        template.TemplateID = (int)dataRow["TemplateID"];
                                        template.TemplateName = dataRow["TemplateName"].ToString();
                                        template.TemplateCategory = dataRow["TemplateCategory"].ToString();
                                        template.LicenseInfo = dataRow["LicenseInfo"].ToString();
                                        // Rows are appended in the order the dataset lists them.
                                        // Duplicates from the server are not filtered.
                                        templates.Add(template);
                                    }
                                }                                
                            }
                        }
                    }
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 35, codeModule, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 40, codeModule, errorMessage);
            }
            return templates;
        }

        /// <summary>
        /// Creates a template on the server from its name, category and license info. No template
        /// id is sent, so any id on the passed object is ignored.
        /// </summary>
        public bool AddLicenseSettingsTemplate(string ServerAndPortAndSSL, QlmLicenseSettingsTemplate template,
            out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;
            string xmlResults = string.Empty;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {
                    // Despite its variable name, this holds the encrypted template name. The name
                    // is the only field encrypted; category and license info go as given.
                    var encryptedQueryTable = wsUtils.BuildEncryptedArgs(template.TemplateName, 
                        wsUtils.AdminEncryptionKey, encryptionEncoding);
                    bool isCore = UseNetCoreServer(ServerAndPortAndSSL);
                    if (isCore)
                    {
                        xmlResults = this.AddLicenseSettingsTemplate(GetWebServiceUrl(ServerAndPortAndSSL),
                            encryptedQueryTable, template.TemplateCategory, template.LicenseInfo);
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                        xmlResults = service.AddLicenseSettingsTemplateAsync(QlmWebServiceUtils.soapExtension,
                        encryptedQueryTable, template.TemplateCategory, template.LicenseInfo).Result.response;
                    }
                    ILicenseInfo licenseInfo = new LicenseInfo();
                    success = this.ParseResults(xmlResults, ref licenseInfo, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 35, codeModule, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 40, codeModule, errorMessage);
            }
            return success;
        }
        /// <summary>
        /// Updates an existing template. Unlike the add operation, it sends TemplateID so the
        /// server can identify which template to change.
        /// </summary>
        public bool UpdateLicenseSettingsTemplate(string ServerAndPortAndSSL, QlmLicenseSettingsTemplate template,
            out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;
            string xmlResults = string.Empty;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {
                    var encryptedQueryTable = wsUtils.BuildEncryptedArgs(template.TemplateName,
                        wsUtils.AdminEncryptionKey, encryptionEncoding);
                    bool isCore = UseNetCoreServer(ServerAndPortAndSSL);
                    if (isCore)
                    {
                        // The id is sent in plain form next to the encrypted name, along with the
                        // new category and license info.
                        xmlResults = this.UpdateLicenseSettingsTemplate(GetWebServiceUrl(ServerAndPortAndSSL),
                            encryptedQueryTable, template.TemplateID, template.TemplateCategory, template.LicenseInfo);
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                        xmlResults = service.UpdateLicenseSettingsTemplateAsync(QlmWebServiceUtils.soapExtension,
                        encryptedQueryTable, template.TemplateID, template.TemplateCategory, template.LicenseInfo).Result.response;
                    }
                    ILicenseInfo licenseInfo = new LicenseInfo();
                    success = this.ParseResults(xmlResults, ref licenseInfo, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 35, codeModule, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 40, codeModule, errorMessage);
            }
            return success;
        }
        /// <summary>
        /// Deletes a template, sending the encrypted name together with the template id. Category
        /// and license info on the passed object are not used.
        /// </summary>
        public bool DeleteLicenseSettingsTemplate(string ServerAndPortAndSSL, QlmLicenseSettingsTemplate template,
            out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;
            string xmlResults = string.Empty;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(ServerAndPortAndSSL);
                try
                {
                    var encryptedQueryTable = wsUtils.BuildEncryptedArgs(template.TemplateName,
                        wsUtils.AdminEncryptionKey, encryptionEncoding);
                    bool isCore = UseNetCoreServer(ServerAndPortAndSSL);
                    if (isCore)
                    {
                        // Only the name and id reach the server on both transports. The result
                        // passes through ParseResults like the other template operations.
                        xmlResults = this.DeleteLicenseSettingsTemplate(GetWebServiceUrl(ServerAndPortAndSSL),
                            encryptedQueryTable, template.TemplateID);
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateConfiguredService(ServerAndPortAndSSL, GUID, enableSoapExtension);
                        xmlResults = service.DeleteLicenseSettingsTemplateAsync(QlmWebServiceUtils.soapExtension,
                        encryptedQueryTable, template.TemplateID).Result.response;
                    }
                    ILicenseInfo licenseInfo = new LicenseInfo();
                    success = this.ParseResults(xmlResults, ref licenseInfo, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.WEBSERVICE_ERROR, webEx, ServerAndPortAndSSL);
                    QlmLicense.LogEvent(EventMsgFailure, 35, codeModule, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                QlmLicense.LogEvent(EventMsgFailure, 40, codeModule, errorMessage);
            }
            return success;
        }
    }

}
