/*
 * Wraps administrative calls to a license server. The calls fetch dataset XML, run SQL queries,
 * and manage email templates, activation attempts, the audit trail, portal keys and CALs,
 * extension licenses and license settings templates. Most methods follow the same path:
 * DisplayNagDialog, then UseSoapExtension for the URL, then either the SOAP client from
 * CreateQlmService or, when UseNetCoreServer reports true, the matching
 * QlmLicenseWebServiceExtensions helper called with GetWebServiceUrl. Sensitive arguments pass
 * through wsUtils.Encode before they are sent. The server's result text goes through ParseResults,
 * whose outcome usually becomes the return value, and caught exceptions become an error message
 * that is logged with LogEvent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using QlmService = QlmLicenseLib.QlmWebService.QlmService;

namespace QlmLicenseLib
{
    /// <summary>
    /// Adds admin server calls to QlmLicense and holds no state of its own beyond string constants.
    /// Each method therefore reads the keys, GUID and URL settings already on the instance, and
    /// reports failure through a return value, an errorMessage output or the ErrorMessage of a
    /// license info object.
    /// </summary>
    internal class QlmAdminLicense : QlmLicense
	{
        const string ph = "QlmAdminLicense";

        /// <summary>
        /// Fixed text that UploadEmailTemplates encodes with the admin key and sends beside the
        /// template bytes, so the server only ever receives its encoded form.
        /// </summary>
        const string uploadEmailTemplatesToken = "UPLOAD_EMAIL_TEMPLATES_TOKEN";
        /// <summary>
        /// Counterpart token for DownloadEmailTemplates, encoded the same way with the admin key
        /// before it is sent.
        /// </summary>
        const string downloadEmailTemplatesToken = "DOWNLOAD_EMAIL_TEMPLATES_TOKEN";
        /// <summary>
        /// Token for DownloadEmailTemplatesNames, encoded with the admin key before it is sent,
        /// exactly like the two tokens above.
        /// </summary>
        const string downloadEmailTemplatesNamesToken = "DOWNLOAD_EMAIL_TEMPLATES_NAMES_TOKEN";
        const string ipAddressFilterPrefix = "IP_ADDRESS_FILTER_PREFIX";
        /// <summary>
        /// Appended after the IP address in that filter, so the address always sits between these
        /// two fixed texts.
        /// </summary>
        const string ipAddressFilterSuffix = "IP_ADDRESS_FILTER_SUFFIX";

		/// <summary>
		/// Leaves keys, URL and product definition at whatever the base type sets. They need values
		/// before any call here, because arguments are encoded with wsUtils keys and the SOAP
		/// client is created with GUID.
		/// </summary>
		public QlmAdminLicense()
		{

		}

		/// <summary>
		/// Copies server settings and product identity from an existing license, so admin calls use
		/// the same communication key, admin key, default URL and GUID. A null license throws
		/// NullReferenceException here, before any call is made.
		/// </summary>
		public QlmAdminLicense(QlmLicense license)
		{
            CommunicationEncryptionKey = license.CommunicationEncryptionKey;

            // The default URL is copied so that GetWebServiceUrl has something to fall back on
            // when callers pass their own URL through the methods below.
            DefaultWebServiceUrl = license.DefaultWebServiceUrl;
			AdminEncryptionKey = license.AdminEncryptionKey;
			// DefineProduct takes ID, name, both version numbers, encryption key and GUID
			// together, so the GUID later handed to CreateQlmService is the one from the source
			// license.
			DefineProduct(license.ProductID, license.ProductName, license.MajorVersion, license.MinorVersion, license.EncryptionKey, license.GUID);
		}

        /// <summary>
        /// Shortcut for GetDataSetEx with the license info schema table; outputs and return value
        /// follow the same rules.
        /// </summary>
        public bool GetDataSetSchemaXml(string webServiceUrl, out string dataSet, out string errorMessage)
        {
            return GetDataSetEx(webServiceUrl, "LicenseInfoSchemaXml", out dataSet, out errorMessage);
        }

        /// <summary>
        /// Fetches dataset XML for one named table. The table string selects the SOAP operation in
        /// the switch; on the other server path the name is passed unchanged to
        /// QlmLicenseWebServiceExtensions.GetDataSetSchemaXml. Returns true only when ParseResults
        /// accepts the server's result text. dataSet keeps whatever XML came back, even when
        /// parsing then fails.
        /// </summary>
        public bool GetDataSetEx(string webServiceUrl, string table, out string dataSet, out string errorMessage)
        {
            bool retVal = false;
            // Outputs start as empty strings so a caller never sees null when an exception ends
            // the call early.
            dataSet = String.Empty;
            errorMessage = string.Empty;
            // Holds the server's result text for ParseResults; it stays empty if no branch assigns
            // it.
            string response = string.Empty;

            try
            {
                // Runs before any network work, as in every method here; an exception from it
                // lands in the outer catch and becomes errorMessage.
                DisplayNagDialog();

                // Called with the same URL before CreateQlmService and before the request objects
                // read QlmWebServiceUtils.soapExtension.
                UseSoapExtension(webServiceUrl);

                try
                {
                    // UseNetCoreServer chooses between the generated SOAP client and the helper
                    // calls in QlmLicenseWebServiceExtensions; both paths leave the server's
                    // result text in response.
                    if (!UseNetCoreServer(webServiceUrl))
                    {
                        // A client is built for this call from the URL, the product GUID and the
                        // extension flag.
                        QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);

                        // A table name that matches no case leaves dataSet and response empty, and
                        // ParseResults then runs on the empty text.
                        switch (table)
                        {
                            case "LicenseInfoSchemaXml":
                                // The still-empty dataSet goes in as the request's dataSet
                                // argument; the filled value comes back in the response object.
                                QlmAspService.GetLicenseInfoSchemaRequest request6 = new QlmAspService.GetLicenseInfoSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);

                                // .Result blocks the calling thread until the async call finishes,
                                // and a failure inside the task surfaces as an AggregateException
                                // rather than the original exception type.
                                QlmAspService.GetLicenseInfoSchemaResponse response6 = qlmService.GetLicenseInfoSchemaAsync(request6).Result;
                                dataSet = response6.dataSet;
                                // The result field is what ParseResults judges; dataSet alone does
                                // not decide success.
                                response = response6.result;
                                break;

                            // Same shape as the first case: build the request, block on .Result,
                            // then copy dataSet and result out of the response.
                            case "CustomersSchemaXml":
                                QlmAspService.GetCustomersSchemaRequest request7 = new QlmAspService.GetCustomersSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                                QlmAspService.GetCustomersSchemaResponse response7 = qlmService.GetCustomersSchemaAsync(request7).Result;
                                dataSet = response7.dataSet;
                                response = response7.result;
                                break;

                            case "ActivationAttemptsSchemaXml":
                                QlmAspService.GetActivationAttemptsSchemaRequest request8 = new QlmAspService.GetActivationAttemptsSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                                QlmAspService.GetActivationAttemptsSchemaResponse response8 = qlmService.GetActivationAttemptsSchemaAsync(request8).Result;
                                dataSet = response8.dataSet;
                                response = response8.result;
                                break;

                            // This case also serves GetAnalyticsDetails, which passes this table
                            // name.
                            case "AnalyticsInstallsSchemaXml":
                                QlmAspService.GetAnalyticsInstallsSchemaRequest request9 = new QlmAspService.GetAnalyticsInstallsSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                                QlmAspService.GetAnalyticsInstallsSchemaResponse response9 = qlmService.GetAnalyticsInstallsSchemaAsync(request9).Result;
                                dataSet = response9.dataSet;
                                response = response9.result;
                                break;

                            case "AuditTrailSchemaXml":
                                QlmAspService.GetAuditTrailSchemaRequest request17 = new QlmAspService.GetAuditTrailSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                                QlmAspService.GetAuditTrailSchemaResponse response17 = qlmService.GetAuditTrailSchemaAsync(request17).Result;
                                dataSet = response17.dataSet;
                                response = response17.result;
                                break;

                            case "LicenseHistoryInfoSchemaXml":
                                QlmAspService.GetLicenseHistoryInfoSchemaRequest request38 = new QlmAspService.GetLicenseHistoryInfoSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                                QlmAspService.GetLicenseHistoryInfoSchemaResponse response38 = qlmService.GetLicenseHistoryInfoSchemaAsync(request38).Result;
                                dataSet = response38.dataSet;
                                response = response38.result;
                                break;

                            // The same table name is passed by GetIllegalComputers, through
                            // GetDataSetEx2 with a filter.
                            case "IllegalComputersSchemaXml":
                                QlmAspService.GetIllegalComputersSchemaRequest request54 = new QlmAspService.GetIllegalComputersSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                                QlmAspService.GetIllegalComputersSchemaResponse response54 = qlmService.GetIllegalComputersSchemaAsync(request54).Result;
                                dataSet = response54.dataSet;
                                response = response54.result;
                                break;

                            case "ActivationLogSchemaXml":
                                QlmAspService.GetActivationLogSchemaRequest request69 = new QlmAspService.GetActivationLogSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                                QlmAspService.GetActivationLogSchemaResponse response69 = qlmService.GetActivationLogSchemaAsync(request69).Result;
                                dataSet = response69.dataSet;
                                response = response69.result;
                                break;
                        }
                    }
                    else
                    {
                        // The helper fills dataSet by ref and returns the result text checked
                        // below.
                        response = QlmLicenseWebServiceExtensions.GetDataSetSchemaXml(this, GetWebServiceUrl(webServiceUrl), table, ref dataSet);
                    }

                    // ParseResults needs an ILicenseInfo to fill; this one is thrown away and only
                    // the bool and errorMessage are kept.
                    ILicenseInfo info = new LicenseInfo();
                    retVal = ParseResults(response, ref info, ref errorMessage);
                }
                catch (System.Net.WebException e)
                {
                    // Network failures get a message built from the resource text, the exception
                    // and the URL, while the outer catch keeps only the exception message.
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 5, "QlmAdminLicense::GetDataSetEx", errorMessage);
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                LogEvent(1, 10, "QlmAdminLicense::GetDataSetEx", errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// Reads the analytics installs table through GetDataSetEx; the output is the raw dataset
        /// XML, not a parsed list.
        /// </summary>
        public bool GetAnalyticsDetails(string webServiceUrl, out string dataSet, out string errorMessage)
        {
            return GetDataSetEx(webServiceUrl, "AnalyticsInstallsSchemaXml", out dataSet, out errorMessage);
        }

        /// <summary>
        /// Fetches the customers dataset XML. Unlike the CustomersSchemaXml case in GetDataSetEx,
        /// this method never consults UseNetCoreServer and always uses the SOAP client.
        /// </summary>
        public bool GetCustomersSchemaXml(string webServiceUrl, out string dataSet, out string errorMessage)
        {
            dataSet = string.Empty;
            errorMessage = string.Empty;

            bool retVal = false;
            string response = string.Empty;

            try
            {
                DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.GetCustomersSchemaRequest request = new QlmAspService.GetCustomersSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);

                    QlmAspService.GetCustomersSchemaResponse response2 = qlmService.GetCustomersSchemaAsync(request).Result;
                    // Both fields are copied before parsing, so dataSet is set even when the
                    // result text reports an error.
                    dataSet = response2.dataSet;
                    response = response2.result;

                    ILicenseInfo info = new LicenseInfo();
                    retVal = ParseResults(response, ref info, ref errorMessage);
       
                }
                catch (System.Net.WebException e)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 15, "QlmAdminLicense::GetCustomersSchemaXml", errorMessage);            
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                LogEvent(1, 20, "QlmAdminLicense::GetCustomersSchemaXml", errorMessage);
            }

            return retVal;            
        }

        /// <summary>
        /// Runs an SQL text on the server and returns the resulting dataset XML in dataSet. The
        /// query is encoded with the admin key before it leaves on either path, and the return
        /// value is true only when ParseResults accepts the server's result.
        /// </summary>
        public bool GetDataSetSqlResultsXml(string webServiceUrl, string sql, out string dataSet, out string errorMessage)
        {
            bool retVal = false;
            dataSet = String.Empty;
            errorMessage = string.Empty;

            string response = string.Empty;

            try
            {
                DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    // Encoding sits inside the inner try, but only WebException is caught there,
                    // so a failure in wsUtils.Encode reaches the outer catch and yields just
                    // e.Message.
                    string encryptedQuery = wsUtils.Encode(sql, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (!UseNetCoreServer(webServiceUrl))
                    {
                        QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);
                        // The SOAP operation used is GetDataSetSchema, carrying the encoded query
                        // and the empty dataSet.
                        QlmAspService.GetDataSetSchemaRequest request = new QlmAspService.GetDataSetSchemaRequest(QlmWebServiceUtils.soapExtension, encryptedQuery, dataSet);

                        QlmAspService.GetDataSetSchemaResponse response2 = qlmService.GetDataSetSchemaAsync(request).Result;
                        dataSet = response2.dataSet;
                        response = response2.result;
                    }
                    else
                    {
                        // On this path the encoded query goes to the helper, which fills dataSet
                        // by ref.
                        response = QlmLicenseWebServiceExtensions.GetDataSetSqlResultsXml(this, GetWebServiceUrl(webServiceUrl), encryptedQuery, ref dataSet);
                    }

                    ILicenseInfo info1 = new LicenseInfo();
                    retVal = ParseResults(response, ref info1, ref errorMessage);      
                }
                catch (System.Net.WebException e)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 182, "QlmAdminLicense::GetDataSetSqlResultsXml", errorMessage);  
                }
            
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                LogEvent(1, 183, "QlmAdminLicense::GetDataSetSqlResultsXml", errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// Looks up illegal computer entries matching one IP address and loads them as ILicenseInfo
        /// objects. The filter is built from the two constants around the address and fetched
        /// through GetDataSetEx2. The list is loaded only after ParseResults accepts the response,
        /// and liList stays null on every other path.
        /// </summary>
        public bool GetIllegalComputers(string webServiceUrl, string ipAddress, out List<ILicenseInfo> liList, out string errorMessage)
        {
            string response = string.Empty, filter = string.Empty;
            ILicenseInfo licenseInfo = null;
            bool retVal = false;

            errorMessage = string.Empty;
            // liList starts null; only a successful load below replaces it.
            liList = null;

            try
            {
                DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    string dataSet = string.Empty;

                    // Each single quote in the address is doubled, so O'x becomes O''x. A null
                    // address becomes empty through ?. and Concat, giving only prefix plus suffix.
                    filter = string.Concat(ipAddressFilterPrefix, ipAddress?.Replace("'", "''"), ipAddressFilterSuffix);

                    // Fills dataSet by ref and the server text into response. The 1 and the two
                    // empty strings are passed as given, and the method's own return value is not
                    // read.
                    GetDataSetEx2(webServiceUrl, "IllegalComputersSchemaXml", filter, 1, string.Empty, string.Empty, ref dataSet, out response);

                    licenseInfo = new LicenseInfo();

                    // The dataset is only turned into objects when the server text parses as a
                    // success.
                    if (ParseResults(response, ref licenseInfo, ref errorMessage))
                    {
                        // LoadLicenseInfoListFromDataset writes errorMessage, replacing whatever
                        // ParseResults left in it.
                        liList = LicenseInfo.LoadLicenseInfoListFromDataset(dataSet, out errorMessage);
                    }
                }
                catch (System.Net.WebException e)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 175, "QlmAdminLicense::GetIllegalComputersSchemaXml", errorMessage);         
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                LogEvent(1, 180, "QlmAdminLicense::GetIllegalComputersSchemaXml", errorMessage);            
            }

            return retVal;            
        }

        /// <summary>
        /// Sends a block of email template bytes to the server. Only the fixed upload token is
        /// encoded; the byte array is passed as is on both paths.
        /// </summary>
        public bool UploadEmailTemplates(string webServiceUrl, byte[] emailTemplates, out string errorMessage)
        {
            bool retVal = false;
            errorMessage = string.Empty;
            string response = string.Empty;

            try
            {
                DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    string encryptedToken = wsUtils.Encode(uploadEmailTemplatesToken, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (!UseNetCoreServer(webServiceUrl))
                    {
                        QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);
                        // This SOAP operation takes plain arguments rather than a request object,
                        // and the result text is read straight off the completed task.
                        response = qlmService.UploadEmailTemplatesAsync(QlmWebServiceUtils.soapExtension, encryptedToken, emailTemplates).Result.result;
                    }
                    else
                    {
                        response = QlmLicenseWebServiceExtensions.UploadEmailTemplates(this, GetWebServiceUrl(webServiceUrl), encryptedToken, emailTemplates);
                    }

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    // Success depends only on the parsed result text; nothing is read back about
                    // the uploaded bytes.
                    retVal = ParseResults(response, ref licenseInfo, ref errorMessage);
                }
                catch (System.Net.WebException e)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 25, "QlmAdminLicense::UploadEmailTemplates", errorMessage);
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                LogEvent(1, 30, "QlmAdminLicense::UploadEmailTemplates", errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// Fetches the stored email templates into the caller's array. The incoming emailTemplates
        /// value is sent with the request and then replaced by the returned bytes, so it holds what
        /// the server sent even if ParseResults reports failure.
        /// </summary>
        public bool DownloadEmailTemplates(string webServiceUrl, ref byte[] emailTemplates, out string errorMessage)
        {
            bool retVal = false;
            errorMessage = string.Empty;
            string response = string.Empty;

            try
            {
                DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    // The download token is encoded with the admin key, just as in the upload
                    // path.
                    string encryptedToken = wsUtils.Encode(downloadEmailTemplatesToken, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (!UseNetCoreServer(webServiceUrl))
                    {
                        QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);
                        QlmAspService.DownloadEmailTemplatesRequest request = new QlmAspService.DownloadEmailTemplatesRequest(QlmWebServiceUtils.soapExtension, encryptedToken, emailTemplates);

                        QlmAspService.DownloadEmailTemplatesResponse response2 = qlmService.DownloadEmailTemplatesAsync(request).Result;
                        // The caller's reference is overwritten here with the response array.
                        emailTemplates = response2.emailTemplates;
                        response = response2.result;
                    }
                    else
                    {
                        // The helper receives the array by ref and may replace it in the same way.
                        response = QlmLicenseWebServiceExtensions.DownloadEmailTemplates(this, GetWebServiceUrl(webServiceUrl), encryptedToken, ref emailTemplates);
                    }

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    retVal = ParseResults(response, ref licenseInfo, ref errorMessage);
                }
                catch (System.Net.WebException e)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 35, "QlmAdminLicense::DownloadEmailTemplates", errorMessage);
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                LogEvent(1, 40, "QlmAdminLicense::DownloadEmailTemplates", errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// Fetches the list of template names as one string into the caller's variable. Its
        /// incoming value is sent with the request and overwritten by the server's value before
        /// ParseResults runs.
        /// </summary>
        public bool DownloadEmailTemplatesNames(string webServiceUrl, ref string emailTemplatesNames, out string errorMessage)
        {
            bool retVal = false;
            errorMessage = string.Empty;
            string response = string.Empty;

            try
            {
                DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    string encryptedToken = wsUtils.Encode(downloadEmailTemplatesNamesToken, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (!UseNetCoreServer(webServiceUrl))
                    {
                        QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);
                        QlmAspService.DownloadEmailTemplatesNamesRequest request = new QlmAspService.DownloadEmailTemplatesNamesRequest(QlmWebServiceUtils.soapExtension, encryptedToken, emailTemplatesNames);

                        QlmAspService.DownloadEmailTemplatesNamesResponse response2 = qlmService.DownloadEmailTemplatesNamesAsync(request).Result;
                        // The names string comes back as a single value; any splitting is left to
                        // the caller.
                        emailTemplatesNames = response2.emailTemplatesNames;
                        response = response2.result;
                    }
                    else
                    {
                        response = QlmLicenseWebServiceExtensions.DownloadEmailTemplatesNames(this, GetWebServiceUrl(webServiceUrl), encryptedToken, ref emailTemplatesNames);
                    }

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    retVal = ParseResults(response, ref licenseInfo, ref errorMessage);
                }
                catch (System.Net.WebException e)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 35, "QlmAdminLicense::DownloadEmailTemplatesNames", errorMessage);
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                LogEvent(1, 40, "QlmAdminLicense::DownloadEmailTemplatesNames", errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// Asks the server to send one email from a named template. Only the address is encoded
        /// with the admin key; the template name and activation key are sent as plain arguments on
        /// both paths.
        /// </summary>
        public bool SendMail(string webServiceUrl, string email, string emailTemplateName, string activationKey, out string errorMessage)
        {
            bool retVal = false;
            errorMessage = string.Empty;
            string response = string.Empty;

            try
            {
                DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    string encryptedEmail = wsUtils.Encode(email, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (!UseNetCoreServer(webServiceUrl))
                    {
                        QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);
                        // The task's result object is read for its result field only.
                        response = qlmService.SendMailAsync(QlmWebServiceUtils.soapExtension, encryptedEmail, emailTemplateName, activationKey).Result.result;
                    }
                    else
                    {
                        response = QlmLicenseWebServiceExtensions.SendMail(this, GetWebServiceUrl(webServiceUrl), encryptedEmail, emailTemplateName, activationKey);
                    }

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    retVal = ParseResults(response, ref licenseInfo, ref errorMessage);
                }
                catch (System.Net.WebException e)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 35, "QlmAdminLicense::SendMail", errorMessage);
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                LogEvent(1, 40, "QlmAdminLicense::SendMail", errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// Resets mobile app sessions for one user name, which is encoded with the admin key before
        /// sending.
        /// </summary>
        public bool MobileAppResetSessions(string webServiceUrl, string username, out string errorMessage)
        {
            bool retVal = false;
            errorMessage = string.Empty;
            string response = string.Empty;

            try
            {
                DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    string encryptedUsername = wsUtils.Encode(username, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (!UseNetCoreServer(webServiceUrl))
                    {
                        QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);
                        // Unlike the other SOAP calls, this one takes no soapExtension argument
                        // and its task yields the result string itself.
                        response = qlmService.MobileAppResetSessionsAsync(encryptedUsername).Result;
                    }
                    else
                    {
                        response = QlmLicenseWebServiceExtensions.MobileAppResetSessions(this, GetWebServiceUrl(webServiceUrl), encryptedUsername);
                    }

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    retVal = ParseResults(response, ref licenseInfo, ref errorMessage);
                }
                catch (System.Net.WebException e)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 25, "QlmAdminLicense::MobileAppResetSessions", errorMessage);
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                LogEvent(1, 30, "QlmAdminLicense::MobileAppResetSessions", errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// Asks the server to upgrade its database to a version with the chosen repair options. The
        /// return value is the error message, empty on success, while response carries the raw
        /// server text. On the SOAP path, a failed UpgradeDatabaseEx call whose HRESULT equals the
        /// checked value is retried with UpgradeDatabase, which takes no repair options.
        /// </summary>
        public string UpgradeDatabaseEx(string webServiceUrl, string version, ERepairOptions repairOptions, out string response)
        {
            response = string.Empty;
            // Kept local because this method returns the message itself rather than a bool.
            string errorMessage = string.Empty;

            try
            {
                DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    if (!UseNetCoreServer(webServiceUrl))
                    {
                        QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);

                        try
                        {
                            // The enum is cast to int for transport, so each ERepairOptions member
                            // travels as its numeric value.
                            response = qlmService.UpgradeDatabaseExAsync(QlmWebServiceUtils.soapExtension, version, (int)repairOptions).Result.response;
                        }
                        catch (AggregateException e)
                        {
                            // Blocking on .Result wraps failures in AggregateException, and
                            // Marshal.GetHRForException reads the HRESULT of that wrapper. Any
                            // other HRESULT is swallowed here, leaving response empty for
                            // ParseResults.
                            if (Marshal.GetHRForException(e) == -2146233088)
                            {
                                // The fallback sends the same version but drops the repair
                                // options.
                                response = qlmService.UpgradeDatabaseAsync(QlmWebServiceUtils.soapExtension, version).Result.response;
                            }
                        }
                    }
                    else
                    {
                        // The helper path has no fallback; it always sends the repair options.
                        response = QlmLicenseWebServiceExtensions.UpgradeDatabaseEx(this, GetWebServiceUrl(webServiceUrl), version, (int)repairOptions);
                    }

                    ILicenseInfo licenseInfo = new LicenseInfo();

                    // On success the message is cleared, so text that ParseResults writes next to
                    // a true result is not returned; on failure its message stands.
                    if (ParseResults(response, ref licenseInfo, ref errorMessage))
                    {
                        errorMessage = string.Empty;
                    }
                }
                catch (System.Net.WebException e)
                {
                    // Unlike the other methods, a network failure here returns only the exception
                    // message, without ConstructErrorResponse.
                    errorMessage = e.Message;
                    LogEvent(1, 45, "QlmAdminLicense::UpgradeDatabaseEx", errorMessage);
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                LogEvent(1, 50, "QlmAdminLicense::UpgradeDatabaseEx", errorMessage);
            }

            return errorMessage;
        }

        /// <summary>
        /// Deletes activation attempts selected by a filter text. The filter is encoded with the
        /// admin key and otherwise passed through unchanged, so its syntax is whatever the server
        /// accepts.
        /// </summary>
        public bool DeleteActivationAttempts(string webServiceUrl, string filter, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool retVal = false;
            string response = string.Empty;

            try
            {
                DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    string encryptedFilter = wsUtils.Encode(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (!UseNetCoreServer(webServiceUrl))
                    {
                        QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);
                        // The result text is read from the response field of this operation rather
                        // than result.
                        response = qlmService.DeleteActivationAttemptsAsync(QlmWebServiceUtils.soapExtension, encryptedFilter).Result.response;
                    }
                    else
                    { 
                        response = QlmLicenseWebServiceExtensions.DeleteActivationAttempts(this, GetWebServiceUrl(webServiceUrl), encryptedFilter);
                    }

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    retVal = ParseResults(response, ref licenseInfo, ref errorMessage);
                }
                catch (System.Net.WebException e)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 55, "QlmAdminLicense::DeleteActivationAttempts", errorMessage);           
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                LogEvent(1, 60, "QlmAdminLicense::DeleteActivationAttempts", errorMessage);
            }

            return retVal;
        }        

        /// <summary>
        /// Deletes a single activation attempt by ID. The ID is sent as encoded decimal text, so ID
        /// 42 travels as the encoding of "42".
        /// </summary>
        public bool DeleteActivationAttempt(string webServiceUrl, int ID, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool retVal = false;
            string response = string.Empty;

            try
            {
                DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    string encryptedID = wsUtils.Encode(ID.ToString(), wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (!UseNetCoreServer(webServiceUrl))
                    {
                        QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);
                        response = qlmService.DeleteActivationAttemptAsync(QlmWebServiceUtils.soapExtension, encryptedID).Result.response;
                    }
                    else
                    {
                        response = QlmLicenseWebServiceExtensions.DeleteActivationAttempt(this, GetWebServiceUrl(webServiceUrl), encryptedID);
                    }

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    retVal = ParseResults(response, ref licenseInfo, ref errorMessage);

                }
                catch (System.Net.WebException e)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 55, "QlmAdminLicense::DeleteActivationAttempt", errorMessage);
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                LogEvent(1, 60, "QlmAdminLicense::DeleteActivationAttempt", errorMessage);
            }

            return retVal;         

        }        

        /// <summary>
        /// Deletes events selected by a filter text encoded with the admin key, following the same
        /// path as DeleteActivationAttempts.
        /// </summary>
        public bool DeleteEvents(string webServiceUrl, string filter, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool retVal = false;
            string response = string.Empty;

            try
            {
                DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    string encryptedFilter = wsUtils.Encode(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (!UseNetCoreServer(webServiceUrl))
                    {
                        QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);
                        response = qlmService.DeleteEventsAsync(QlmWebServiceUtils.soapExtension, encryptedFilter).Result.response;
                    }
                    else
                    {
                        response = QlmLicenseWebServiceExtensions.DeleteEvents(this, GetWebServiceUrl(webServiceUrl), encryptedFilter);
                    }

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    retVal = ParseResults(response, ref licenseInfo, ref errorMessage);

                }
                catch (System.Net.WebException e)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 65, "QlmAdminLicense::DeleteEvents", errorMessage);
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                LogEvent(1, 70, "QlmAdminLicense::DeleteEvents", errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// Deletes audit trail entries selected by a filter text; only the filter is encoded, and
        /// success comes from ParseResults.
        /// </summary>
        public bool DeleteAuditTrail(string webServiceUrl, string filter, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool retVal = false;
            string response = string.Empty;

            try
            {
                DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    string encryptedFilter = wsUtils.Encode(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (!UseNetCoreServer(webServiceUrl))
                    {
                        QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);
                        response = qlmService.DeleteAuditTrailAsync(QlmWebServiceUtils.soapExtension, encryptedFilter).Result.response;
                    }
                    else
                    {
                        response = QlmLicenseWebServiceExtensions.DeleteAuditTrail(this, GetWebServiceUrl(webServiceUrl), encryptedFilter);
                    }

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    retVal = ParseResults(response, ref licenseInfo, ref errorMessage);

                }
                catch (System.Net.WebException e)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 65, "QlmAdminLicense::DeleteAuditTrail", errorMessage);
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                LogEvent(1, 70, "QlmAdminLicense::DeleteAuditTrail", errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// Appends one audit trail entry. Only the category is encoded; description, owner and the
        /// numeric event ID go as plain arguments on both paths.
        /// </summary>
        public bool LogToAuditTrail(string webServiceUrl, string eventCategory, string eventDescription, string eventOwner, int eventID, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool retVal = false;
            string response = string.Empty;

            try
            {
                DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    string encryptedCategory = wsUtils.Encode(eventCategory, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (!UseNetCoreServer(webServiceUrl))
                    {
                        QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);
                        response = qlmService.LogToAuditTrailAsync(QlmWebServiceUtils.soapExtension, encryptedCategory, eventDescription, eventOwner, eventID).Result.response;
                    }
                    else
                    {
                        response = QlmLicenseWebServiceExtensions.LogToAuditTrail(this, GetWebServiceUrl(webServiceUrl), encryptedCategory, eventDescription, eventOwner, eventID);
                    }

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    retVal = ParseResults(response, ref licenseInfo, ref errorMessage);
 
                }
                catch (System.Net.WebException e)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 165, "QlmAdminLicense::LogToAuditTrail", errorMessage);
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                LogEvent(1, 170, "QlmAdminLicense::LogToAuditTrail", errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// Asks the server to check its database connection. Nothing beyond the extension value is
        /// sent, and the SOAP result text comes from the results field.
        /// </summary>
        public bool ValidateDbConnection(string webServiceUrl, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool retVal = false;
            string response = string.Empty;

            try
            {
                DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    if (!UseNetCoreServer(webServiceUrl))
                    {
                        QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);
                        response = qlmService.ValidateDbConnectionAsync(QlmWebServiceUtils.soapExtension).Result.results;
                    }
                    else
                    {
                        response = QlmLicenseWebServiceExtensions.ValidateDbConnection(this, GetWebServiceUrl(webServiceUrl));
                    }

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    retVal = ParseResults(response, ref licenseInfo, ref errorMessage);
                }
                catch (System.Net.WebException e)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 75, "QlmAdminLicense::ValidateDbConnection", errorMessage);    
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                LogEvent(1, 80, "QlmAdminLicense::ValidateDbConnection", errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// Asks the server to check its library setup, with no arguments; true means ParseResults
        /// accepted the reply.
        /// </summary>
        public bool ValidateQlmDll(string webServiceUrl, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool retVal = false;
            string response = string.Empty;

            try
            {
                DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    if (!UseNetCoreServer(webServiceUrl))
                    {
                        QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);
                        response = qlmService.ValidateQlmDllAsync(QlmWebServiceUtils.soapExtension).Result.results;
                    }
                    else
                    {
                        response = QlmLicenseWebServiceExtensions.ValidateQlmDll(this, GetWebServiceUrl(webServiceUrl));
                    }

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    retVal = ParseResults(response, ref licenseInfo, ref errorMessage);
 
                }
                catch (System.Net.WebException e)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 85, "QlmAdminLicense::ValidateQlmDll", errorMessage);
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                LogEvent(1, 90, "QlmAdminLicense::ValidateQlmDll", errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// Asks the server to check its products XML; same argument-free shape as the two checks
        /// above.
        /// </summary>
        public bool ValidateProductsXml(string webServiceUrl, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool retVal = false;
            string response = string.Empty;

            try
            {
                DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    if (!UseNetCoreServer(webServiceUrl))
                    {
                        QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);
                        response = qlmService.ValidateProductsXmlAsync(QlmWebServiceUtils.soapExtension).Result.results;
                    }
                    else
                    {
                        response = QlmLicenseWebServiceExtensions.ValidateProductsXml(this, GetWebServiceUrl(webServiceUrl));
                    }

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    retVal = ParseResults(response, ref licenseInfo, ref errorMessage);
                }
                catch (System.Net.WebException e)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 95, "QlmAdminLicense::ValidateProductsXml", errorMessage);
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                LogEvent(1, 100, "QlmAdminLicense::ValidateProductsXml", errorMessage);
            }

            return retVal;            
        }        

        /// <summary>
        /// Checks two keys supplied by the caller against the server. Each key is encoded under
        /// itself, cek with cek and aek with aek, so the keys already held by wsUtils play no part
        /// in these two values.
        /// </summary>
        public bool ValidateEncryption(string webServiceUrl, string cek, string aek, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool retVal = false;
            string response = string.Empty;

            try
            {
                DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    string encryptedKey1 = wsUtils.Encode(cek, cek, encryptionEncoding);
                    string encryptedKey2 = wsUtils.Encode(aek, aek, encryptionEncoding);

                    if (!UseNetCoreServer(webServiceUrl))
                    {
                        QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);
                        response = qlmService.ValidateEncryptionAsync(QlmWebServiceUtils.soapExtension, encryptedKey1, encryptedKey2).Result.results;
                    }
                    else
                    {
                        response = QlmLicenseWebServiceExtensions.ValidateEncryption(this, GetWebServiceUrl(webServiceUrl), encryptedKey1, encryptedKey2);
                    }

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    retVal = ParseResults(response, ref licenseInfo, ref errorMessage);                    
                }
                catch (System.Net.WebException e)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 105, "QlmAdminLicense::ValidateEncryption", errorMessage);
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                LogEvent(1, 110, "QlmAdminLicense::ValidateEncryption", errorMessage);
            }

            return retVal;                        
        }

        /// <summary>
        /// Returns the number of portal CALs the server reports, or -1 when no value arrives. The
        /// machine name is encoded and sent. The ParseResults outcome is not used for the return
        /// value, so a failure shows only through errorMessage, and a caller should check both.
        /// </summary>
        public int GetNumberOfPortalCALs(string webServiceUrl, out string errorMessage)
        {
            errorMessage = string.Empty;
            string response = string.Empty;
            // -1 is the value returned when an exception occurs before any number is received.
            int numberOfPortalCALs = -1;
            

            try
            {
                DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    // Environment.MachineName identifies the calling computer to the server,
                    // encoded with the admin key.
                    string encryptedMachineName = wsUtils.Encode(Environment.MachineName, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (!UseNetCoreServer(webServiceUrl))
                    {
                        QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);

                        // -1 is sent as the request's starting value and then replaced by the
                        // response's number.
                        QlmAspService.GetNumberOfPortalCALsRequest request = new QlmAspService.GetNumberOfPortalCALsRequest(QlmWebServiceUtils.soapExtension, encryptedMachineName, numberOfPortalCALs);
                        QlmAspService.GetNumberOfPortalCALsResponse response2 = qlmService.GetNumberOfPortalCALsAsync(request).Result;

                        numberOfPortalCALs = response2.numberOfPortalCALs;
                        response = response2.result;
                    }
                    else
                    {
                        // The helper updates the count by ref and returns the result text.
                        response = QlmLicenseWebServiceExtensions.GetNumberOfPortalCALs(this, GetWebServiceUrl(webServiceUrl), encryptedMachineName, ref numberOfPortalCALs);
                    }

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    // Only errorMessage is kept from parsing; a count the server sent is returned
                    // even if parsing fails.
                    ParseResults(response, ref licenseInfo, ref errorMessage);
                }
                catch (System.Net.WebException e)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 115, "QlmAdminLicense::GetNumberOfPortalCALs", errorMessage);
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                LogEvent(1, 120, "QlmAdminLicense::GetNumberOfPortalCALs", errorMessage);
            }

            return numberOfPortalCALs;
        }

        /// <summary>
        /// Releases one portal license key on the server; the key is encoded with the admin key
        /// before sending.
        /// </summary>
        public bool ReleasePortalLicenseKey(string webServiceUrl, string portalLicenseKey, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool retVal = false;
            string response = string.Empty;

            try
            {
                DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    string encryptedPortalKey = wsUtils.Encode(portalLicenseKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (!UseNetCoreServer(webServiceUrl))
                    {
                        QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);
                        response = qlmService.ReleasePortalLicenseKeyAsync(QlmWebServiceUtils.soapExtension, encryptedPortalKey).Result.result;
                    }
                    else
                    {
                        response = QlmLicenseWebServiceExtensions.ReleasePortalLicenseKey(this, GetWebServiceUrl(webServiceUrl), encryptedPortalKey);
                    }

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    retVal = ParseResults(response, ref licenseInfo, ref errorMessage);              
                }
                catch (System.Net.WebException e)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 125, "QlmAdminLicense::ReleasePortalLicenseKey", errorMessage);
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                LogEvent(1, 130, "QlmAdminLicense::ReleasePortalLicenseKey", errorMessage);
            }

            return retVal;            
        }

        /// <summary>
        /// Releases one portal CAL on the server, encoding the CAL text with the admin key and
        /// reporting the parsed outcome.
        /// </summary>
        public bool ReleasePortalCAL(string webServiceUrl, string portalCAL, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool retVal = false;
            string response = string.Empty;

            try
            {
                DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    string encryptedPortalCAL = wsUtils.Encode(portalCAL, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (!UseNetCoreServer(webServiceUrl))
                    {
                        QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);
                        response = qlmService.ReleasePortalCALAsync(QlmWebServiceUtils.soapExtension, encryptedPortalCAL).Result.result;
                    }
                    else
                    {
                        response = QlmLicenseWebServiceExtensions.ReleasePortalCAL(this, GetWebServiceUrl(webServiceUrl), encryptedPortalCAL);
                    }

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    retVal = ParseResults(response, ref licenseInfo, ref errorMessage);                    
                }
                catch (System.Net.WebException e)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 135, "QlmAdminLicense::ReleasePortalCAL", errorMessage);
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                LogEvent(1, 140, "QlmAdminLicense::ReleasePortalCAL", errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// Activates a portal license key and fills the caller's licenseInfo through ParseResults.
        /// There is no error output: messages from parsing or exceptions stay in local variables or
        /// the log, so the caller has the return value and whatever ParseResults wrote into
        /// licenseInfo.
        /// </summary>
        public bool ActivatePortalLicenseKey(string webServiceUrl, string portalLicenseKey, ref ILicenseInfo licenseInfo)
        {
            bool retVal = false;
            string response = string.Empty;

            try
            {
                DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    string encryptedPortalKey = wsUtils.Encode(portalLicenseKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (!UseNetCoreServer(webServiceUrl))
                    {
                        QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);
                        response = qlmService.ActivatePortalLicenseKeyAsync(QlmWebServiceUtils.soapExtension, encryptedPortalKey).Result.result;
                    }
                    else
                    { 
                        response = QlmLicenseWebServiceExtensions.ActivatePortalLicenseKey(this, GetWebServiceUrl(webServiceUrl), encryptedPortalKey);
                    }

                    string errorMessage = string.Empty;

                    // ParseResults gets the caller's licenseInfo by ref and a local errorMessage
                    // that is dropped when the block ends.
                    retVal = ParseResults(response, ref licenseInfo, ref errorMessage);
                }
                catch (System.Net.WebException e)
                {
                    // This message is logged only; it does not reach the caller.
                    string errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 145, "QlmAdminLicense::ActivatePortalLicenseKey", errorMessage); 
                }
            }
            catch (Exception e)
            {
                LogEvent(1, 150, "QlmAdminLicense::ActivatePortalLicenseKey", e.Message);
            }

            return retVal;            
        }

        /// <summary>
        /// Activates portal CALs and fills licenseInfo. Both catch blocks write to
        /// licenseInfo.ErrorMessage, so the caller must pass a non-null object; a null one would
        /// throw NullReferenceException out of the catch.
        /// </summary>
        public bool ActivatePortalCALs(string webServiceUrl, string portalCAL, ref ILicenseInfo licenseInfo)
        {
            bool retVal = false;
            string response = string.Empty;

            try
            {
                DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    string encryptedPortalCAL = wsUtils.Encode(portalCAL, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (!UseNetCoreServer(webServiceUrl))
                    {
                        QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);
                        response = qlmService.ActivatePortalCALsAsync(QlmWebServiceUtils.soapExtension, encryptedPortalCAL).Result.result;
                    }
                    else
                    {
                        response = QlmLicenseWebServiceExtensions.ActivatePortalCALs(this, GetWebServiceUrl(webServiceUrl), encryptedPortalCAL);
                    }

                    // Parse messages stay local here; only the exception paths write into
                    // licenseInfo.
                    string errorMessage = string.Empty;

                    retVal = ParseResults(response, ref licenseInfo, ref errorMessage);
                }
                catch (System.Net.WebException e)
                {
                    licenseInfo.ErrorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 155, "QlmAdminLicense::ActivatePortalCALs", licenseInfo.ErrorMessage); 
                }
            }
            catch (Exception e)
            {
                licenseInfo.ErrorMessage = e.Message;
                LogEvent(1, 160, "QlmAdminLicense::ActivatePortalCALs", licenseInfo.ErrorMessage); 
            }

            return retVal;            
        }

		/// <summary>
		/// Activates an extension license for the given product and version. licenseInfo starts
		/// null and is created only after the server responds, so on any exception it stays null.
		/// errorMessage is local and only logged.
		/// </summary>
		public bool ActivateExtensionLicense(string webServiceUrl, string licenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey, out ILicenseInfo licenseInfo)
		{
            string response = string.Empty, errorMessage = string.Empty;
			bool retVal = false;

            licenseInfo = null;

			try
			{
				DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

				try
				{
                    // The license key is encoded with the admin key; extension name, product
                    // numbers and public key are sent unencoded.
                    string encryptedLicenseKey = wsUtils.Encode(licenseKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (!UseNetCoreServer(webServiceUrl))
                    {
                        QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);
                        response = qlmService.ActivateExtensionLicenseAsync(QlmWebServiceUtils.soapExtension, encryptedLicenseKey, extensionName, productID, majorVersion, minorVersion, publicKey).Result.result;
                    }
                    else
                    {
                        response = QlmLicenseWebServiceExtensions.ActivateExtensionLicense(this, GetWebServiceUrl(webServiceUrl), encryptedLicenseKey, extensionName, productID, majorVersion, minorVersion, publicKey);
                    }

                    // Created after the call returns, so a non-null licenseInfo means a response
                    // was received.
                    licenseInfo = new LicenseInfo();
                    retVal = ParseResults(response, ref licenseInfo, ref errorMessage);
				}
                catch(System.Net.WebException e)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 145, "QlmAdminLicense::ActivateExtensionLicense", errorMessage); 
                }
			}
			catch(Exception e)
			{
                errorMessage = e.Message;
                LogEvent(1, 150, "QlmAdminLicense::ActivateExtensionLicense", errorMessage); 
			}

			return retVal;
		}

		/// <summary>
		/// Validates an extension license. Unlike activation, the key is encoded with the
		/// communication key and licenseInfo is created up front. Both catch blocks set
		/// ErrorMessage and set ServerErrorCode to ConnectionToServer_Error, so the caller gets an
		/// object carrying the reason.
		/// </summary>
		public bool ValidateExtensionLicense(string webServiceUrl, string licenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey, out ILicenseInfo licenseInfo)
		{
            string response = string.Empty, errorMessage = string.Empty;
			bool retVal = false;

            // Created before the try so both catch blocks have an object to write into.
            licenseInfo = new LicenseInfo();

			try
			{
				DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    // The communication key is used here, not the admin key used by
                    // ActivateExtensionLicense.
                    string encryptedLicenseKey = wsUtils.Encode(licenseKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                    if (!UseNetCoreServer(webServiceUrl))
                    {
                        QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);
                        response = qlmService.ValidateExtensionLicenseAsync(QlmWebServiceUtils.soapExtension, encryptedLicenseKey, extensionName, productID, majorVersion, minorVersion, publicKey).Result.result;
                    }
                    else
                    {
                        response = QlmLicenseWebServiceExtensions.ValidateExtensionLicense(this, GetWebServiceUrl(webServiceUrl), encryptedLicenseKey, extensionName, productID, majorVersion, minorVersion, publicKey);
                    }

                    // ParseResults fills the same object that the catch blocks would otherwise
                    // mark.
                    retVal = ParseResults(response, ref licenseInfo, ref errorMessage);
                }
                catch (System.Net.WebException e)
                {
                    LogEvent(1, 146, "QlmAdminLicense::ValidateExtensionLicense", e.Message);

                    licenseInfo.ErrorMessage = e.Message;
                    // A network failure is reported as a connection error code rather than a
                    // message only.
                    licenseInfo.ServerErrorCode = EServerErrorCode.ConnectionToServer_Error;
                }
			}
			catch(Exception e)
			{
                licenseInfo.ErrorMessage = e.Message;

                LogEvent(1, 150, "QlmAdminLicense::ValidateExtensionLicense", e.Message);

                // Non-network exceptions, such as one from encoding, are also marked as a
                // connection error.
                licenseInfo.ServerErrorCode = EServerErrorCode.ConnectionToServer_Error;
			}

            return retVal;
		}

        /// <summary>
        /// Reads all license settings templates into a list. The dataset comes from the
        /// LicenseSettingsTemplates table and is loaded as XML; each row of the first table becomes
        /// one QlmLicenseSettingsTemplate. The list is never null: on failure it is empty or holds
        /// the rows read before the failure.
        /// </summary>
        public List<QlmLicenseSettingsTemplate> GetLicenseSettingsTemplates(string webServiceUrl, out string errorMessage)
        {
            errorMessage = string.Empty;
            string response = string.Empty;
            // Created up front so every exit returns a list, even when nothing was read.
            List<QlmLicenseSettingsTemplate> templates = new List<QlmLicenseSettingsTemplate>();

            try
            {
                DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    string dataSet = string.Empty;

                    // This overload takes the table name and an empty filter, fills dataSet by ref
                    // and the result text into response; its own return value is ignored.
                    GetDataSetEx(webServiceUrl, "LicenseSettingsTemplates", string.Empty, ref dataSet, out response);

                    ILicenseInfo licenseInfo = new LicenseInfo();

                    if (ParseResults(response, ref licenseInfo, ref errorMessage))
                    {
                        // An empty dataSet after a good parse gives an empty list and no error.
                        if (!string.IsNullOrEmpty(dataSet))
                        {
                            DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);

                            // Only the first table is read; a null DataSet, no tables or no rows
                            // all leave the list empty.
                            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow row in ds.Tables[0].Rows)
                                {
                                    QlmLicenseSettingsTemplate template = new QlmLicenseSettingsTemplate();
                                    // The unboxing cast requires an int in the column. Any other
                                    // type or DBNull throws InvalidCastException, which the outer
                                    // catch handles, and rows added before it stay in the list.
                                    template.TemplateID = (int)row["TemplateID"];
                                    // ToString on DBNull gives an empty string, so missing text
                                    // columns become empty rather than null.
                                    template.LicenseInfo = row["LicenseInfo"].ToString();
                                    template.TemplateName = row["TemplateName"].ToString();
                                    template.TemplateCategory = row["TemplateCategory"].ToString();

                                    templates.Add(template);
                                }
                            }
                        }
                    }
                }
                catch (System.Net.WebException e)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 35, "QlmAdminLicense::GetLicenseSettingsTemplates", errorMessage);
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                LogEvent(1, 40, "QlmAdminLicense::GetLicenseSettingsTemplates", errorMessage);
            }

            return templates;
        }

        /// <summary>
        /// Creates a template on the server. The name is encoded with the admin key, while category
        /// and license info text go unencoded. A null template throws when its name is read, and
        /// the outer catch turns that into errorMessage.
        /// </summary>
        public bool AddLicenseSettingsTemplate(string webServiceUrl, QlmLicenseSettingsTemplate template, out string errorMessage)
        {
            bool retVal = false;
            errorMessage = string.Empty;
            string response = string.Empty;

            try
            {
                DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    string encryptedTemplateName = wsUtils.Encode(template.TemplateName, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (!UseNetCoreServer(webServiceUrl))
                    {
                        QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);
                        // The template's own TemplateID is not sent when adding.
                        response = qlmService.AddLicenseSettingsTemplateAsync(QlmWebServiceUtils.soapExtension, encryptedTemplateName, template.TemplateCategory, template.LicenseInfo).Result.response;
                    }
                    else
                    {
                        response = QlmLicenseWebServiceExtensions.AddLicenseSettingsTemplate(this, GetWebServiceUrl(webServiceUrl), encryptedTemplateName, template.TemplateCategory, template.LicenseInfo);
                    }

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    retVal = ParseResults(response, ref licenseInfo, ref errorMessage);
                }
                catch (System.Net.WebException e)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 35, "QlmAdminLicense::AddLicenseSettingsTemplate", errorMessage);
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                LogEvent(1, 40, "QlmAdminLicense::AddLicenseSettingsTemplate", errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// Updates the template identified by TemplateID with the given name, category and license
        /// info. The ID is sent as a plain number and only the name is encoded.
        /// </summary>
        public bool UpdateLicenseSettingsTemplate(string webServiceUrl, QlmLicenseSettingsTemplate template, out string errorMessage)
        {
            bool retVal = false;
            errorMessage = string.Empty;
            string response = string.Empty;

            try
            {
                DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    string encryptedTemplateName = wsUtils.Encode(template.TemplateName, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (!UseNetCoreServer(webServiceUrl))
                    {
                        QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);
                        response = qlmService.UpdateLicenseSettingsTemplateAsync(QlmWebServiceUtils.soapExtension, encryptedTemplateName, template.TemplateID, template.TemplateCategory, template.LicenseInfo).Result.response;
                    }
                    else
                    {
                        response = QlmLicenseWebServiceExtensions.UpdateLicenseSettingsTemplate(this, GetWebServiceUrl(webServiceUrl), encryptedTemplateName, template.TemplateID, template.TemplateCategory, template.LicenseInfo);
                    }

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    retVal = ParseResults(response, ref licenseInfo, ref errorMessage);
                }
                catch (System.Net.WebException e)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 35, "QlmAdminLicense::UpdateLicenseSettingsTemplate", errorMessage);
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                LogEvent(1, 40, "QlmAdminLicense::UpdateLicenseSettingsTemplate", errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// Deletes a template. The encoded name and the plain ID are both sent, and success depends
        /// only on ParseResults accepting the server's reply.
        /// </summary>
        public bool DeleteLicenseSettingsTemplate(string webServiceUrl, QlmLicenseSettingsTemplate template, out string errorMessage)
        {
            bool retVal = false;
            errorMessage = string.Empty;
            string response = string.Empty;

            try
            {
                DisplayNagDialog();

                UseSoapExtension(webServiceUrl);

                try
                {
                    string encryptedTemplateName = wsUtils.Encode(template.TemplateName, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (!UseNetCoreServer(webServiceUrl))
                    {
                        QlmService qlmService = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);
                        response = qlmService.DeleteLicenseSettingsTemplateAsync(QlmWebServiceUtils.soapExtension, encryptedTemplateName, template.TemplateID).Result.response;
                    }
                    else
                    {
                        response = QlmLicenseWebServiceExtensions.DeleteLicenseSettingsTemplate(this, GetWebServiceUrl(webServiceUrl), encryptedTemplateName, template.TemplateID);
                    }

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    retVal = ParseResults(response, ref licenseInfo, ref errorMessage);
                }
                catch (System.Net.WebException e)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent(1, 35, "QlmAdminLicense::DeleteLicenseSettingsTemplate", errorMessage);
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                LogEvent(1, 40, "QlmAdminLicense::DeleteLicenseSettingsTemplate", errorMessage);
            }

            return retVal;
        }
    }
}
