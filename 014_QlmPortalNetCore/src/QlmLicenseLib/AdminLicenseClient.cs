/*
 * Admin-side client calls for a license server: it reads table schemas and data sets, manages
 * email templates, settings templates, logs, portal licenses and extension licenses, and checks
 * the server's database and configuration. Nearly every public method follows one path: show the
 * nag dialog, validate the caller's own license, encrypt one argument with the admin key held by
 * wsUtils, then call either the .NET Core extension methods or the legacy SOAP client, chosen per
 * call by UseNetCoreServer. The server's result string goes through ParseResults, which yields the
 * success flag and error text. Exceptions never leave a method; they are logged with LogEvent and
 * turned into an error message. The keys, encoding and SOAP setting come from the inherited
 * QlmLicense state, so that state must be set before any call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.ServiceModel;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using System.Data;
using System.Runtime.InteropServices;
using System.Security;

using QlmUtils;
using MobileSSL;
using QlmConstants;
using EncryptionUtils;
using QlmLicensePortalClass;
using QlmLicenseLib.QlmWebService;
using QlmLicenseCore.Language;

namespace QlmLicenseLib
{
    /// <summary>
    /// Stateless apart from what it inherits: each method builds its own service client and
    /// request, so calls don't depend on one another's order.
    /// </summary>
    internal class AdminLicenseClient : QlmLicense
    {
        /// <summary>
        /// Log source for the IP search, portal activation and extension methods; the other methods
        /// pass a string from StringLookup as their source instead.
        /// </summary>
        private const string LogSource = "QlmAdminLicense";

        #region Constructor
        /// <summary>
        /// Copies nothing from another license object, unlike the overload below, so keys, URL and
        /// product stay at whatever the base class holds until assigned.
        /// </summary>
        public AdminLicenseClient()
        {
        }

        /// <summary>
        /// Lets an admin client talk to the server with the same keys, default URL and product
        /// identity as an existing license object, so encrypted payloads and requests match that
        /// license.
        /// </summary>
        public AdminLicenseClient(QlmLicense licenseData)
        {
            CommunicationEncryptionKey = licenseData.CommunicationEncryptionKey;
            AdminEncryptionKey         = licenseData.AdminEncryptionKey;
            DefaultWebServiceUrl       = licenseData.DefaultWebServiceUrl;
            // Product identity is set through DefineProduct rather than by copying properties one
            // by one, so whatever that method derives from these six values is rebuilt for this
            // instance.
            DefineProduct(licenseData.ProductID,
                          licenseData.ProductName,
                          licenseData.MajorVersion,
                          licenseData.MinorVersion,
                          licenseData.EncryptionKey,
                          licenseData.GUID);
        }
        #endregion

        #region License Info Table
        /// <summary>
        /// Thin wrapper that passes a literal table name. On the legacy path, which schema request
        /// it reaches depends on how that literal compares with the DataTableNames constants in
        /// QueryTableSchema; on the .NET Core path the name is sent as is.
        /// </summary>
        public bool GetLicenseInfoSchema(
            string webServiceUrl,
            out string dataSet,
            out string errorMessage
        )
        {
            return QueryTableSchema(
                webServiceUrl,
                "qryLicenseInfo",
                out dataSet,
                out errorMessage
            );
        }

        //
        // This routine is used to get the Licenses schema or information about a particular
        // License.  How the schema will look depends on the table parameter.
        //  For example qryLicenseInfo will return the schema for the LicenseInfo with all of the extended properties.
        //
        public bool QueryTableSchema(
            string webServiceUrl,
            string table,
            out string dataSet,
            out string errorMessage
            )
        {
            // set optional return values
            dataSet = string.Empty;
            errorMessage = string.Empty;   // assume success
            string results = string.Empty;
            // Stays false unless ParseResults runs and reports success; every exception path
            // leaves it false.
            bool retVal = false;

            // The outer try catches anything, including a failure from the license check below,
            // and turns it into errorMessage.
            try
            {
                // Nag and license check come before any network work, so a failed check throws
                // straight to the outer catch and no request is sent.
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                // The inner try handles only a WebException thrown directly; a faulted task read
                // through .Result arrives as an AggregateException and lands in the outer catch
                // instead.
                try
                {
                    // call the portal web service
                    if(UseNetCoreServer(webServiceUrl))
                    {
                        //
                        // This begins the new Net Core web services for QLM
                        //
                        results = QlmLicenseWebServiceExtensions.DownloadTableData(this,
                                        GetWebServiceUrl(webServiceUrl), table, ref dataSet);
                    }
                    else
                    {
                        //
                        // This calls the legacy ASMX web service
                        //
                        QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        // On the legacy path, a null table or a name matching no branch sends no
                        // request, leaves results and dataSet empty, and still passes the empty
                        // results to ParseResults below.
                        if (table != null)
                        {
                            // Two table names share one request: both the license info schema and
                            // the audit query table get the license info schema call.
                            if (table == DataTableNames.LICENSE_INFO_SCHEMA ||
                                table == DataTableNames.QUERY_LICENSE_AUDIT_TABLE)
                            {
                                // Each legacy request carries the current dataSet (still empty
                                // here) as an in/out field; the response's dataSet then replaces
                                // it.
                                QlmAspService.GetLicenseInfoSchemaRequest wsRequest = new QlmAspService.GetLicenseInfoSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                                // .Result blocks the calling thread until the SOAP call completes,
                                // and so do all the other legacy calls in this class.
                                QlmAspService.GetLicenseInfoSchemaResponse getLicenseInfoSchemaResponse = wsService.GetLicenseInfoSchemaAsync(wsRequest).Result;

                                dataSet = getLicenseInfoSchemaResponse.dataSet;
                                results = getLicenseInfoSchemaResponse.result;
                            }
                            else if (table == DataTableNames.CUSTOMERS_SCHEMA)
                            {
                                QlmAspService.GetCustomersSchemaRequest wsRequest2 = new QlmAspService.GetCustomersSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                                QlmAspService.GetCustomersSchemaResponse getCustomersSchemaResponse = wsService.GetCustomersSchemaAsync(wsRequest2).Result;

                                dataSet = getCustomersSchemaResponse.dataSet;
                                results = getCustomersSchemaResponse.result;
                            }
                            else if (table == StringLookup.GetString(169548))
                            {
                                QlmAspService.GetActivationAttemptsSchemaRequest wsRequest3 = new QlmAspService.GetActivationAttemptsSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                                QlmAspService.GetActivationAttemptsSchemaResponse getActivationAttemptsSchemaResponse = wsService.GetActivationAttemptsSchemaAsync(wsRequest3).Result;

                                dataSet = getActivationAttemptsSchemaResponse.dataSet;
                                results = getActivationAttemptsSchemaResponse.result;
                            }
                            else if (table == StringLookup.GetString(166038))
                            {
                                QlmAspService.GetAnalyticsInstallsSchemaRequest wsRequest4 = new QlmAspService.GetAnalyticsInstallsSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                                QlmAspService.GetAnalyticsInstallsSchemaResponse getAnalyticsInstallsSchemaResponse = wsService.GetAnalyticsInstallsSchemaAsync(wsRequest4).Result;

                                dataSet = getAnalyticsInstallsSchemaResponse.dataSet;
                                results = getAnalyticsInstallsSchemaResponse.result;
                            }
                            else if (table == StringLookup.GetString(166123))
                            {
                                QlmAspService.GetAuditTrailSchemaRequest wsRequest6 = new QlmAspService.GetAuditTrailSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                                QlmAspService.GetAuditTrailSchemaResponse getAuditTrailSchemaResponse = wsService.GetAuditTrailSchemaAsync(wsRequest6).Result;

                                dataSet = getAuditTrailSchemaResponse.dataSet;
                                results = getAuditTrailSchemaResponse.result;
                            }
                            else if (table == DataTableNames.QUERY_LICENSE_HISTORY_INFO_TABLE)
                            {
                                // History info is the one later branch keyed on a DataTableNames
                                // constant rather than a looked-up string.
                                QlmAspService.GetLicenseHistoryInfoSchemaRequest request7 = new QlmAspService.GetLicenseHistoryInfoSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                                QlmAspService.GetLicenseHistoryInfoSchemaResponse response7 = wsService.GetLicenseHistoryInfoSchemaAsync(request7).Result;

                                dataSet = response7.dataSet;
                                results = response7.result;
                            }
                            else if (table == StringLookup.GetString(166134))
                            {
                                QlmAspService.GetIllegalComputersSchemaRequest request8 = new QlmAspService.GetIllegalComputersSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                                QlmAspService.GetIllegalComputersSchemaResponse response8 = wsService.GetIllegalComputersSchemaAsync(request8).Result;

                                dataSet = response8.dataSet;
                                results = response8.result;
                            }
                            else if (table == StringLookup.GetString(166090))
                            {
                                QlmAspService.GetActivationLogSchemaRequest request9 = new QlmAspService.GetActivationLogSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                                QlmAspService.GetActivationLogSchemaResponse response9 = wsService.GetActivationLogSchemaAsync(request9).Result;

                                dataSet = response9.dataSet;
                                results = response9.result;
                            }
                        }
                    }

                    // The LicenseInfo instance is only a sink that ParseResults requires; it is
                    // thrown away, and only the bool and errorMessage are kept.
                    ILicenseInfo license = new LicenseInfo();
                    retVal = ParseResults(results, ref license, ref errorMessage);
                }
                catch (WebException wsEx)
                {
                    // The connection failure gets a built message that includes the URL, while the
                    // outer catch below keeps only the raw exception message.
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wsEx, webServiceUrl);
                    // The inner and outer handlers pass different numeric codes to LogEvent, so
                    // log entries show which handler fired.
                    LogEvent(1, 0x57, StringLookup.GetString(166107), errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(1, 0x8d, StringLookup.GetString(166107), errorMessage);
            }

                // dataSet is returned whatever the outcome; on failure it may still hold what the
                // server sent before ParseResults rejected the result.
                return retVal;
        }

        /// <summary>
        /// Same schema routine, but with a table name from StringLookup instead of the literal used
        /// by GetLicenseInfoSchema.
        /// </summary>
        public bool QueryLicenseInfo(
            string webServiceUrl,
            out string dataSet,
            out string errorMessage
        )
        {
            return QueryTableSchema(
                webServiceUrl,
                StringLookup.GetString(166794),
                out dataSet,
                out errorMessage
            );
        }

        #endregion

        #region Customer Methods
        /// <summary>
        /// Unlike the other methods here, there is no UseNetCoreServer branch; this always uses the
        /// legacy SOAP client and its customers schema request.
        /// </summary>
        public bool QueryCustomers(
            string webServiceUrl,
            out string dataSet,
            out string errorMessage
        )
        {
            errorMessage = string.Empty;
            dataSet = string.Empty;

            bool retValue = false;

            try
            {
            // retVal holds the server's raw result string and retValue the parsed success flag;
            // the two names are easy to confuse when editing.
            string retVal = string.Empty;
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
                try
                {
                    QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    // The empty dataSet is sent as the in/out field and replaced by the response
                    // below.
                    QlmAspService.GetCustomersSchemaRequest wsRequest = new QlmAspService.GetCustomersSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                    QlmAspService.GetCustomersSchemaResponse response = wsService.GetCustomersSchemaAsync(wsRequest).Result;

                    retVal = response.result;
                    dataSet = response.dataSet;

                    ILicenseInfo license2 = new LicenseInfo();
                    // The outcome rests on ParseResults alone; dataSet has already been assigned
                    // even if this returns false.
                    retValue = ParseResults(retVal, ref license2, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                    LogEvent(1, 0x5b, StringLookup.GetString(166968), errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(1, 0x1f, StringLookup.GetString(166968), errorMessage);
            }

            return retValue;
        }

        #endregion

        #region Data Set Methods

        /// <summary>
        /// Sends caller-supplied SQL to the server and returns the data set it produces. The SQL
        /// text is never sent in the clear; only its encrypted form crosses the wire on both paths.
        /// </summary>
        public bool QueryDataSetBySql(
            string webServiceUrl,
            string sql,
            out string dataSet,
            out string errorMessage
        )
        {
            dataSet = string.Empty;
            errorMessage = string.Empty;
            bool retVal = false;
            string results = string.Empty;

            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    // Encrypted under the admin key with the inherited encryptionEncoding, so the
                    // server must hold the same admin key to read the statement.
                    string base64EnData = wsUtils.EncryptData(sql, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        //
                        // This begins the new Net Core web services for QLM
                        //
                        results = QlmLicenseWebServiceExtensions.ExecuteSqlDataSet(this,
                                        GetWebServiceUrl(webServiceUrl), base64EnData, ref dataSet);
                    }
                    else
                    {
                        //
                        // This calls the legacy ASMX web service
                        //
                        QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        // The legacy call for a SQL data set goes through the schema request type,
                        // which carries the encrypted SQL and the in/out dataSet.
                        QlmAspService.GetDataSetSchemaRequest wsRequest = new QlmAspService.GetDataSetSchemaRequest(QlmWebServiceUtils.soapExtension, base64EnData, dataSet);
                        QlmAspService.GetDataSetSchemaResponse response = wsService.GetDataSetSchemaAsync(wsRequest).Result;

                        dataSet = response.dataSet;
                        results = response.result;
                    }

                    ILicenseInfo license = new LicenseInfo();
                    // Success and errorMessage come only from the server's result string; an empty
                    // dataSet with a success result still returns true.
                    retVal = ParseResults(results, ref license, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                    LogEvent(1, ValueLookup.GetInt32(1143), StringLookup.GetString(164481), errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(1, ValueLookup.GetInt32(1128), StringLookup.GetString(164481), errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// Lists licenses whose IP_Address column equals ipAddress. liList stays null unless the
        /// server reports success; callers should check the return value before using it.
        /// </summary>
        public bool FindLicensesByIpAddress(
            string webServiceUrl,
            string ipAddress,
            out List<ILicenseInfo> liList,
            out string errorMessage
        )
        {
            bool retVal = false;
            errorMessage = string.Empty;
            string results = string.Empty;
            liList = null;

            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    string dataSet = string.Empty;
                    string filter = " IP_Address='" + (ipAddress ?? string.Empty).Replace("'", "''") + "' ";
                    // The license-info query goes through the inherited GetDataSetEx2 helper with
                    // this filter; the server's result string comes back in results and the XML in
                    // dataSet.
                    GetDataSetEx2(webServiceUrl, "qryLicenseInfo", filter, 1, string.Empty, string.Empty, ref dataSet, out results);

                    ILicenseInfo license = new LicenseInfo();
                    // Only a successful parse leads to building the list; on failure errorMessage
                    // holds the parse error and liList stays null.
                    if (ParseResults(results, ref license, ref errorMessage))
                    {
                        retVal = true;
                        // errorMessage is overwritten here by the loader's own message, so any
                        // text ParseResults left in it is lost on the success path.
                        liList = LicenseInfo.LoadLicenseInfoListFromDataset(dataSet, out errorMessage);
                    }
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                    LogEvent(1, 175, LogSource, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(1, 180, LogSource, errorMessage);
            }

            return retVal;
        }

        #endregion

        #region Email Templates

        /// <summary>
        /// Sends the template bytes as they are; the only encrypted value is a fixed string from
        /// StringLookup, not the templates themselves.
        /// </summary>
        public bool UploadEmailTemplates(string webServiceUrl, byte[] emailTemplates, out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;
            string results = string.Empty;

            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    // The encrypted payload doesn't depend on the caller's input; it serves as the
                    // admin-key proof that both paths send alongside the bytes.
                    string base64EnData = wsUtils.EncryptData(StringLookup.GetString(164556), wsUtils.AdminEncryptionKey, encryptionEncoding);
                    if(UseNetCoreServer(webServiceUrl))
                    {
                        //
                        // This begins the new Net Core web services for QLM
                        //
                        results = QlmLicenseWebServiceExtensions.UploadEmailTemplates(this,
                                        GetWebServiceUrl(webServiceUrl), base64EnData, emailTemplates);
                    }
                    else
                    {
                        //
                        // This calls the legacy ASMX web service
                        //
                        QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        // The legacy client here takes plain parameters instead of a request
                        // object and returns the result string from the response's result field.
                        results = wsService.UploadEmailTemplatesAsync(
                                QlmWebServiceUtils.soapExtension,
                                base64EnData,
                                emailTemplates
                                ).Result.result;
                    }

                    ILicenseInfo license2 = new LicenseInfo();
                    // A null emailTemplates array is sent as it stands; whether that fails is
                    // decided by the server's result string or an exception.
                    success = ParseResults(results, ref license2, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                    LogEvent(1, 0x19, StringLookup.GetString(164385), errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(1, 0x17, StringLookup.GetString(164385), errorMessage);
            }

            return success;
        }

        /// <summary>
        /// emailTemplates is both input and output: on the .NET Core path it is passed by ref to
        /// the extension method, and on the legacy path the response array replaces it.
        /// </summary>
        public bool DownloadEmailTemplates(
            string webServiceUrl,
            ref byte[] emailTemplates,
            out string errorMessage
        )
        {
            bool success = false;
            errorMessage = string.Empty;
            string results = string.Empty;

            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    // As with upload, the encrypted value is a fixed string from StringLookup, a
                    // different entry from the one upload uses.
                    string base64EnData = wsUtils.EncryptData(StringLookup.GetString(164755), wsUtils.AdminEncryptionKey, encryptionEncoding);
                    if(UseNetCoreServer(webServiceUrl))
                    {
                        //
                        // This begins the new Net Core web services for QLM
                        //
                        results = QlmLicenseWebServiceExtensions.DownloadEmailTemplates(this,
                                        GetWebServiceUrl(webServiceUrl), base64EnData, ref emailTemplates);
                    }
                    else
                    {
                        //
                        // This calls the legacy ASMX web service
                        //
                        QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        QlmAspService.DownloadEmailTemplatesRequest wsRequest = new QlmAspService.DownloadEmailTemplatesRequest(QlmWebServiceUtils.soapExtension, base64EnData, emailTemplates);
                        QlmAspService.DownloadEmailTemplatesResponse response = wsService.DownloadEmailTemplatesAsync(wsRequest).Result;

                        // Assigned before ParseResults runs, so the caller's array is replaced
                        // even when the server reports failure.
                        emailTemplates = response.emailTemplates;
                        results = response.result;
                    }

                    ILicenseInfo retParams = new LicenseInfo();
                    success = ParseResults(results, ref retParams, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                    LogEvent(1, 0x1b, StringLookup.GetString(164816), errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(1, 0x1f, StringLookup.GetString(164816), errorMessage);
            }

            return success;
        }

        /// <summary>
        /// Same pattern as DownloadEmailTemplates, but the output is a single string of template
        /// names instead of a byte array.
        /// </summary>
        public bool DownloadEmailTemplatesNames(
                string webServiceUrl,
                ref string emailTemplatesNames,
                out string errorMessage
            )
        {
            bool success = false;
            errorMessage = string.Empty;
            string results = string.Empty;

            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    // The payload is again a fixed StringLookup entry, distinct from both the
                    // upload and download entries.
                    string base64EnData = wsUtils.EncryptData(StringLookup.GetString(164699), wsUtils.AdminEncryptionKey, encryptionEncoding);
                    if(UseNetCoreServer(webServiceUrl))
                    {
                        //
                        // This begins the new Net Core web services for QLM
                        //
                        results = QlmLicenseWebServiceExtensions.DownloadEmailTemplatesNames(this,
                                        GetWebServiceUrl(webServiceUrl), base64EnData, ref emailTemplatesNames);
                    }
                    else
                    {
                        //
                        // This calls the legacy ASMX web service
                        //
                        QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        QlmAspService.DownloadEmailTemplatesNamesRequest wsRequest = new
                            QlmAspService.DownloadEmailTemplatesNamesRequest(QlmWebServiceUtils.soapExtension, base64EnData, emailTemplatesNames);
                        QlmAspService.DownloadEmailTemplatesNamesResponse response = wsService.DownloadEmailTemplatesNamesAsync(wsRequest).Result;

                        // The caller's string is replaced by the server's names before the result
                        // is parsed, so it changes even on a failed result.
                        emailTemplatesNames = response.emailTemplatesNames;
                        results = response.result;
                    }

                    ILicenseInfo retParams = new LicenseInfo();
                    success = ParseResults(results, ref retParams, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                    LogEvent(1, 0x1b, StringLookup.GetString(164993), errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(1, 0x1f, StringLookup.GetString(164993), errorMessage);
            }

            return success;
        }

        /// <summary>
        /// Only the recipient address is encrypted; the template name and activation key travel as
        /// plain parameters on both paths.
        /// </summary>
        public bool SendMail(string webServiceUrl, string email, string emailTemplateName, string activationKey, out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;
            string results = string.Empty;

            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    // A null email goes straight into EncryptData; any exception from it goes to
                    // the outer catch.
                    string base64EnData = wsUtils.EncryptData(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    if(UseNetCoreServer(webServiceUrl))
                    {
                        //
                        // This begins the new Net Core web services for QLM
                        //
                        results = QlmLicenseWebServiceExtensions.SendMail(this,
                                        GetWebServiceUrl(webServiceUrl), base64EnData, emailTemplateName, activationKey);
                    }
                    else
                    {
                        //
                        // This calls the legacy ASMX web service
                        //
                        QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        results = wsService.SendMailAsync(
                                QlmWebServiceUtils.soapExtension,
                                base64EnData, 
                                emailTemplateName,
                                activationKey
                                ).Result.result;
                    }

                    ILicenseInfo license2 = new LicenseInfo();
                    // Success means the server's result string parsed as success; whether the mail
                    // was delivered is not checked here.
                    success = ParseResults(results, ref license2, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                    LogEvent(1, 0x1b, StringLookup.GetString(164979), errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(1, 0x1f, StringLookup.GetString(164979), errorMessage);
            }

            return success;
        }

        /// <summary>
        /// Asks the server to reset sessions for one user name, which is encrypted under the admin
        /// key.
        /// </summary>
        public bool MobileAppResetSessions(
            string webServiceUrl,
            string username,
            out string errorMessage
        )
        {
            bool success = false;
            errorMessage = string.Empty;
            string results = string.Empty;

            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    string base64EnData = wsUtils.EncryptData(username, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    if(UseNetCoreServer(webServiceUrl))
                    {
                        //
                        // This begins the new Net Core web services for QLM
                        //
                        results = QlmLicenseWebServiceExtensions.MobileAppResetSessions(this,
                                        GetWebServiceUrl(webServiceUrl), base64EnData);
                    }
                    else
                    {
                        //
                        // This calls the legacy ASMX web service
                        //
                        QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        // Unlike the other legacy calls, this one sends no SOAP extension value
                        // and its task yields the result string directly instead of a response
                        // object.
                        results = wsService.MobileAppResetSessionsAsync(
                                    base64EnData
                                    ).Result;
                    }

                    ILicenseInfo license2 = new LicenseInfo();
                    // The return value comes only from ParseResults on that string.
                    success = ParseResults(results, ref license2, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                    LogEvent(1, 0x19, StringLookup.GetString(174784), errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(1, 0x17, StringLookup.GetString(174784), errorMessage);
            }

            return success;
        }
        #endregion

        #region Support Methods

        #region Database Methods

        /// <summary>
        /// Returns the error text rather than a bool: an empty string means success, anything else
        /// is the failure. The raw server response goes out through response even when it reports
        /// failure.
        /// </summary>
        public string UpgradeDatabase(string webServiceUrl, string version, ERepairOptions repairOptions, out string response)
        {
            response = string.Empty;
            string results = string.Empty;
            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    // The repair options go to the server as their underlying int value on both
                    // paths.
                    if(UseNetCoreServer(webServiceUrl))
                    {
                        //
                        // This begins the new Net Core web services for QLM
                        //
                        response = QlmLicenseWebServiceExtensions.UpgradeDatabaseEx(this,
                                        GetWebServiceUrl(webServiceUrl), version, (int)repairOptions);
                    }
                    else
                    {
                        //
                        // This calls the legacy ASMX web service
                        //
                        QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        // This inner try covers only the legacy call, so the fallback below
                        // applies only to the legacy path.
                        try
                        {
                            response = wsService.UpgradeDatabaseExAsync(
                                        QlmWebServiceUtils.soapExtension,
                                        version,
                                        (int)repairOptions
                                        ).Result.response;
                        }
                        catch (AggregateException ex)
                        {
                            int errorCode = Marshal.GetHRForException(ex.InnerException ?? ex);
                            // Only an AggregateException whose inner HRESULT equals this one value
                            // causes a retry through the older UpgradeDatabaseAsync operation.
                            // That operation takes no repair options, so repairOptions is dropped
                            // on this path. Any other failure is passed on as its inner exception
                            // to the shared handlers below, which log and report it.
                            if (errorCode == -2147467263)
                            {
                                response = wsService.UpgradeDatabaseAsync(
                                            QlmWebServiceUtils.soapExtension,
                                            version
                                            ).Result.response;
                            }
                            else
                            {
                                throw ex.InnerException ?? ex;
                            }
                        }
                    }

                    // ParseResults writes its error text into results; a success then clears it,
                    // so "" reaches the caller.
                    ILicenseInfo license = new LicenseInfo();
                    if (ParseResults(response, ref license, ref results))
                    {
                        results = string.Empty;
                    }
                }
                catch (WebException wsEx)
                {
                    // Here the WebException's own message is used, not a built response as in the
                    // other methods, and it becomes the return value.
                    results = wsEx.Message;
                    LogEvent(1, 0x20, StringLookup.GetString(174602), results);
                }
            }
            catch (Exception ex)
            {
                results = ex.Message;
                LogEvent(1, 0x21, StringLookup.GetString(174602), results);
            }

            // Returns "" only after a successful parse; every exception path returns that
            // exception's message.
            return results;
        }

        /// <summary>
        /// Sends no payload of its own; the server reports on its database connection and that
        /// report goes through ParseResults.
        /// </summary>
        public bool ValidateDbConnection(string webServiceUrl, out string errorMessage)
        {
            errorMessage = string.Empty;
            string results = string.Empty;
            bool retVal = false;

            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        //
                        // This begins the new Net Core web services for QLM
                        //
                        results = QlmLicenseWebServiceExtensions.ValidateDbConnection(this,
                                        GetWebServiceUrl(webServiceUrl));
                    }
                    else
                    {
                        //
                        // This calls the legacy ASMX web service
                        //
                        QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        // The legacy response exposes its string as results, not result as in
                        // several other calls.
                        results = wsService.ValidateDbConnectionAsync(
                                    QlmWebServiceUtils.soapExtension
                                    ).Result.results;
                    }

                    ILicenseInfo license = new LicenseInfo();
                    retVal = ParseResults(results, ref license, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                    LogEvent(1, ValueLookup.GetInt32(438), StringLookup.GetString(187933), errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(1, ValueLookup.GetInt32(175), StringLookup.GetString(187933), errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// Same shape as ValidateDbConnection but asks the server to check its own library; only
        /// the operation and log codes differ.
        /// </summary>
        public bool ValidateQlmDll(string webServiceUrl, out string errorMessage)
        {
            errorMessage = string.Empty;
            string results = string.Empty;
            bool retVal = false;

            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        //
                        // This begins the new Net Core web services for QLM
                        //
                        results = QlmLicenseWebServiceExtensions.ValidateQlmDll(this,
                                        GetWebServiceUrl(webServiceUrl));
                    }
                    else
                    {
                        //
                        // This calls the legacy ASMX web service
                        //
                        QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        results = wsService.ValidateQlmDllAsync(
                                    QlmWebServiceUtils.soapExtension
                                    ).Result.results;
                    }

                    ILicenseInfo license = new LicenseInfo();
                    retVal = ParseResults(results, ref license, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                    LogEvent(1, ValueLookup.GetInt32(252), StringLookup.GetString(187983), errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(1, ValueLookup.GetInt32(13), StringLookup.GetString(187983), errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// Same shape again, for the server's products XML check; no caller data is sent.
        /// </summary>
        public bool ValidateProductsXml(string webServiceUrl, out string errorMessage)
        {
            errorMessage = string.Empty;
            string results = string.Empty;
            bool retVal = false;

            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        //
                        // This begins the new Net Core web services for QLM
                        //
                        results = QlmLicenseWebServiceExtensions.ValidateProductsXml(this,
                                        GetWebServiceUrl(webServiceUrl));
                    }
                    else
                    {
                        //
                        // This calls the legacy ASMX web service
                        //
                        QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        results = wsService.ValidateProductsXmlAsync(
                                    QlmWebServiceUtils.soapExtension
                                    ).Result.results;
                    }

                    ILicenseInfo license = new LicenseInfo();
                    retVal = ParseResults(results, ref license, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                    LogEvent(1, ValueLookup.GetInt32(12), StringLookup.GetString(188392), errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(1, ValueLookup.GetInt32(41), StringLookup.GetString(188392), errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// Sends both keys to the server for checking. Each key is encrypted under itself instead
        /// of under the admin key, so the sent value depends on both the text and the key.
        /// </summary>
        public bool ValidateEncryption(string webServiceUrl, string cek, string aek, out string errorMessage)
        {
            errorMessage = string.Empty;
            string results = string.Empty;
            bool retVal = false;

            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    // With cek "abc", EncryptData("abc", "abc", encoding) is sent; a null key
                    // reaches EncryptData as both text and key, and any exception goes to the
                    // outer catch.
                    string encryptedCek = wsUtils.EncryptData(cek, cek, encryptionEncoding);
                    string encryptedAek = wsUtils.EncryptData(aek, aek, encryptionEncoding);
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        //
                        // This begins the new Net Core web services for QLM
                        //
                        results = QlmLicenseWebServiceExtensions.ValidateEncryption(this,
                                        GetWebServiceUrl(webServiceUrl), encryptedCek, encryptedAek);
                    }
                    else
                    {
                        //
                        // This calls the legacy ASMX web service
                        //
                        QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        results = wsService.ValidateEncryptionAsync(
                                    QlmWebServiceUtils.soapExtension,
                                    encryptedCek,
                                    encryptedAek
                                    ).Result.results;
                    }

                    ILicenseInfo license = new LicenseInfo();
                    // The server's verdict comes back as a result string; true means it parsed as
                    // success.
                    retVal = ParseResults(results, ref license, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                    LogEvent(1, ValueLookup.GetInt32(28), StringLookup.GetString(188180), errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(1, ValueLookup.GetInt32(30), StringLookup.GetString(188180), errorMessage);
            }

            return retVal;
        }
        #endregion

        #region Log Maintenance

        /// <summary>
        /// The filter is passed through encrypted, with no escaping, so the caller must build it in
        /// the form the server expects.
        /// </summary>
        public bool DeleteActivationAttempts(string webServiceUrl, string filter, out string errorMessage)
        {
            bool retVal = false;
            errorMessage = string.Empty;
            string results = string.Empty;

            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    // Encrypted under the admin key, so the filter text does not appear in the
                    // request.
                    string base64EnData = wsUtils.EncryptData(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        //
                        // This begins the new Net Core web services for QLM
                        //
                        results = QlmLicenseWebServiceExtensions.DeleteActivationAttempts(this,
                                        GetWebServiceUrl(webServiceUrl), base64EnData);
                    }
                    else
                    {
                        //
                        // This calls the legacy ASMX web service
                        //
                        QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        results = wsService.DeleteActivationAttemptsAsync(
                                    QlmWebServiceUtils.soapExtension,
                                    base64EnData
                                    ).Result.response;
                    }

                    ILicenseInfo license = new LicenseInfo();
                    retVal = ParseResults(results, ref license, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                    LogEvent(1, ValueLookup.GetInt32(34), StringLookup.GetString(173804), errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(1, ValueLookup.GetInt32(21), StringLookup.GetString(173804), errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// Deletes a single attempt by its numeric ID, which is first turned into text and then
        /// encrypted under the admin key.
        /// </summary>
        public bool DeleteActivationAttempt(string webServiceUrl, int ID, out string errorMessage)
        {
            bool retVal = false;
            errorMessage = string.Empty;
            string results = string.Empty;

            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    // ID.ToString() uses the current culture; for example 42 is sent as the
                    // encryption of "42".
                    string base64EnData = wsUtils.EncryptData(ID.ToString(), wsUtils.AdminEncryptionKey, encryptionEncoding);
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        //
                        // This begins the new Net Core web services for QLM
                        //
                        results = QlmLicenseWebServiceExtensions.DeleteActivationAttempt(this,
                                        GetWebServiceUrl(webServiceUrl), base64EnData);
                    }
                    else
                    {
                        //
                        // This calls the legacy ASMX web service
                        //
                        QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        results = wsService.DeleteActivationAttemptAsync(
                                    QlmWebServiceUtils.soapExtension,
                                    base64EnData
                                    ).Result.response;
                    }

                    ILicenseInfo license = new LicenseInfo();
                    retVal = ParseResults(results, ref license, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                    LogEvent(1, ValueLookup.GetInt32(34), StringLookup.GetString(174002), errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(1, ValueLookup.GetInt32(21), StringLookup.GetString(174002), errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// Same pattern as DeleteActivationAttempts, aimed at the events log; the filter is
        /// encrypted under the admin key and sent without escaping.
        /// </summary>
        public bool DeleteEvents(string webServiceUrl, string filter, out string errorMessage)
        {
            bool retVal = false;
            errorMessage = string.Empty;
            string results = string.Empty;

            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    string base64EnData = wsUtils.EncryptData(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        //
                        // This begins the new Net Core web services for QLM
                        //
                        results = QlmLicenseWebServiceExtensions.DeleteEvents(this,
                                        GetWebServiceUrl(webServiceUrl), base64EnData);
                    }
                    else
                    {
                        //
                        // This calls the legacy ASMX web service
                        //
                        QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        results = wsService.DeleteEventsAsync(
                                    QlmWebServiceUtils.soapExtension,
                                    base64EnData
                                    ).Result.response;
                    }

                    ILicenseInfo license = new LicenseInfo();
                    retVal = ParseResults(results, ref license, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                    LogEvent(1, ValueLookup.GetInt32(35), StringLookup.GetString(173903), errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(1, ValueLookup.GetInt32(43), StringLookup.GetString(173903), errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// Same pattern for the audit trail, sharing numeric log codes with DeleteEvents but using
        /// its own StringLookup source.
        /// </summary>
        public bool DeleteAuditTrail(string webServiceUrl, string filter, out string errorMessage)
        {
            bool retVal = false;
            errorMessage = string.Empty;
            string results = string.Empty;

            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    string base64EnData = wsUtils.EncryptData(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        //
                        // This begins the new Net Core web services for QLM
                        //
                        results = QlmLicenseWebServiceExtensions.DeleteAuditTrail(this,
                                        GetWebServiceUrl(webServiceUrl), base64EnData);
                    }
                    else
                    {
                        //
                        // This calls the legacy ASMX web service
                        //
                        QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        results = wsService.DeleteAuditTrailAsync(
                                    QlmWebServiceUtils.soapExtension,
                                    base64EnData
                                    ).Result.response;
                    }

                    ILicenseInfo license = new LicenseInfo();
                    retVal = ParseResults(results, ref license, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                    LogEvent(1, ValueLookup.GetInt32(35), StringLookup.GetString(186864), errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(1, ValueLookup.GetInt32(43), StringLookup.GetString(186864), errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// Writes one audit entry. Only the category is encrypted; description, owner and event ID
        /// go as plain parameters on both paths.
        /// </summary>
        public bool LogToAuditTrail(
            string webServiceUrl,
            string eventCategory,
            string eventDescription,
            string eventOwner,
            int eventID,
            out string errorMessage
        )
        {
            bool retVal = false;
            errorMessage = string.Empty;
            string results = string.Empty;

            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    // A null category reaches EncryptData, and any exception there is logged by
                    // the outer catch and returns false.
                    string base64EnData = wsUtils.EncryptData(eventCategory, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        //
                        // This begins the new Net Core web services for QLM
                        //
                        results = QlmLicenseWebServiceExtensions.LogToAuditTrail(this,
                                        GetWebServiceUrl(webServiceUrl), base64EnData, eventDescription, eventOwner, eventID);
                    }
                    else
                    {
                        //
                        // This calls the legacy ASMX web service
                        //
                        QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        results = wsService.LogToAuditTrailAsync(
                                    QlmWebServiceUtils.soapExtension,
                                    base64EnData,
                                    eventDescription,
                                    eventOwner,
                                    eventID
                                    ).Result.response;
                    }

                    ILicenseInfo license = new LicenseInfo();
                    retVal = ParseResults(results, ref license, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                    LogEvent(1, ValueLookup.GetInt32(51), StringLookup.GetString(187841), errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(1, ValueLookup.GetInt32(52), StringLookup.GetString(187841), errorMessage);
            }

            return retVal;
        }
        #endregion
        #endregion Support methods

        #region Helper Functions
        /// <summary>
        /// Returns a count rather than a bool; -1 stays the answer when the server call never
        /// completes, and errorMessage then explains why.
        /// </summary>
        public int GetPortalCalCount(string webServiceUrl, out string errorMessage)
        {
            errorMessage = string.Empty;
            string results = string.Empty;
            // The starting value -1 is also sent in the legacy request and passed by ref on the
            // .NET Core path, so the server's value replaces it.
            int numCALs = -1;

            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    // The payload is this machine's name encrypted under the admin key, so the
                    // request identifies the calling host.
                    string base64EnData = wsUtils.EncryptData(System.Environment.MachineName, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    if(UseNetCoreServer(webServiceUrl))
                    {
                        //
                        // This begins the new Net Core web services for QLM
                        //
                        results = QlmLicenseWebServiceExtensions.GetNumberOfPortalCALs(this,
                                        GetWebServiceUrl(webServiceUrl), base64EnData, ref numCALs);
                    }
                    else
                    {
                        //
                        // This calls the legacy ASMX web service
                        //
                        QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        QlmAspService.GetNumberOfPortalCALsRequest wsRequest = new QlmAspService.GetNumberOfPortalCALsRequest(QlmWebServiceUtils.soapExtension, base64EnData, numCALs);
                        QlmAspService.GetNumberOfPortalCALsResponse response = wsService.GetNumberOfPortalCALsAsync(wsRequest).Result;

                        // numCALs is taken from the response before parsing, so the returned count
                        // is whatever the server sent.
                        numCALs = response.numberOfPortalCALs;
                        results = response.result;
                    }

                    ILicenseInfo license = new LicenseInfo();

                    // The parse result is ignored; a failed result only fills errorMessage, and
                    // callers must check it as well as the count.
                    ParseResults(results, ref license, ref errorMessage);
                }
                catch (WebException wsEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wsEx, webServiceUrl);
                    LogEvent(1, 0x31, StringLookup.GetString(184474), errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(1, 0x2c, StringLookup.GetString(184474), errorMessage);
            }

            return numCALs;
        }

        #endregion Helper Functions

        #region PortalLicense
        /// <summary>
        /// Releases a portal license key, sent encrypted under the admin key; the bool reflects the
        /// server's parsed result.
        /// </summary>
        public bool ReleasePortalLicenseKey(
            string webServiceUrl,
            string portalLicenseKey,
            out string errorMessage
        )
        {
            bool retVal = false;
            errorMessage = string.Empty;
            string results = string.Empty;

            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    string base64EnData = wsUtils.EncryptData(portalLicenseKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    if(UseNetCoreServer(webServiceUrl))
                    {
                        //
                        // This begins the new Net Core web services for QLM
                        //
                        results = QlmLicenseWebServiceExtensions.ReleasePortalLicenseKey(this,
                                        GetWebServiceUrl(webServiceUrl), base64EnData);
                    }
                    else
                    {
                        //
                        // This calls the legacy ASMX web service
                        //
                        QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        results = wsService.ReleasePortalLicenseKeyAsync(
                                    QlmWebServiceUtils.soapExtension,
                                    base64EnData
                                    ).Result.result;
                    }

                    ILicenseInfo license = new LicenseInfo();
                    retVal = ParseResults(results, ref license, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                    // The inner and outer handlers log with different numeric codes to tell a
                    // connection failure from any other exception.
                    LogEvent(1, 49, StringLookup.GetString(184335), errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(1, 0x281, StringLookup.GetString(184335), errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// Same as ReleasePortalLicenseKey but for a portal CAL, with its own .NET Core and legacy
        /// operations.
        /// </summary>
        public bool ReleasePortalCal(
            string webServiceUrl,
            string portalCAL,
            out string errorMessage
        )
        {
            bool retVal = false;
            errorMessage = string.Empty;
            string results = string.Empty;

            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    string base64EnData = wsUtils.EncryptData(portalCAL, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    if(UseNetCoreServer(webServiceUrl))
                    {
                        //
                        // This begins the new Net Core web services for QLM
                        //
                        results = QlmLicenseWebServiceExtensions.ReleasePortalCAL(this,
                                        GetWebServiceUrl(webServiceUrl), base64EnData);
                    }
                    else
                    {
                        //
                        // This calls the legacy ASMX web service
                        //
                        QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        results = wsService.ReleasePortalCALAsync(
                                    QlmWebServiceUtils.soapExtension,
                                    base64EnData
                                    ).Result.result;
                    }

                    ILicenseInfo license = new LicenseInfo();
                    retVal = ParseResults(results, ref license, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                    LogEvent(1, 50, StringLookup.GetString(185264), errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(1, 0x280, StringLookup.GetString(185264), errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// Has no error output: failures are only logged, and the caller's licenseInfo is filled by
        /// ParseResults only when a result string arrives.
        /// </summary>
        public bool ActivatePortalLicenseKey(string webServiceUrl, string portalLicenseKey, ref ILicenseInfo licenseInfo)
        {
            bool retVal = false;
            string results = string.Empty;

            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    string base64EnData = wsUtils.EncryptData(portalLicenseKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    if(UseNetCoreServer(webServiceUrl))
                    {
                        //
                        // This begins the new Net Core web services for QLM
                        //
                        results = QlmLicenseWebServiceExtensions.ActivatePortalLicenseKey(this,
                                        GetWebServiceUrl(webServiceUrl), base64EnData);
                    }
                    else
                    {
                        //
                        // This calls the legacy ASMX web service
                        //
                        QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        results = wsService.ActivatePortalLicenseKeyAsync(
                                    QlmWebServiceUtils.soapExtension,
                                    base64EnData
                                    ).Result.result;
                    }

                    // ParseResults needs a ref string, but this local is never returned, so the
                    // parse error text is discarded.
                    string errMsg = string.Empty;
                    // The caller's licenseInfo is passed by ref, so ParseResults may fill it or
                    // replace it.
                    retVal = ParseResults(results, ref licenseInfo, ref errMsg);
                }
                catch (WebException webEx)
                {
                    // The built message is used only for the log entry; the caller gets just
                    // false.
                    string errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                    LogEvent(1, 0x91, LogSource, errorMessage);
                }
            }
            catch (Exception ex)
            {
                LogEvent(1, 150, LogSource, ex.Message);
            }

            return retVal;
        }

        /// <summary>
        /// Like ActivatePortalLicenseKey, but errors are written into the caller's
        /// licenseInfo.ErrorMessage, which makes that object the error channel.
        /// </summary>
        public bool ActivatePortalCALs(string webServiceUrl, string portalCAL, ref ILicenseInfo licenseInfo)
        {
            bool retVal = false;
            string results = string.Empty;

            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    string base64EnData = wsUtils.EncryptData(portalCAL, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        //
                        // This begins the new Net Core web services for QLM
                        //
                        results = QlmLicenseWebServiceExtensions.ActivatePortalCALs(this,
                                        GetWebServiceUrl(webServiceUrl), base64EnData);
                    }
                    else
                    {
                        //
                        // This calls the legacy ASMX web service
                        //
                        QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        results = wsService.ActivatePortalCALsAsync(
                                    QlmWebServiceUtils.soapExtension,
                                    base64EnData
                                    ).Result.result;
                    }

                    string errMsg = string.Empty;
                    // The parse error text stays in the local; only exceptions reach
                    // licenseInfo.ErrorMessage.
                    retVal = ParseResults(results, ref licenseInfo, ref errMsg);
                }
                catch (WebException webEx)
                {
                    // Exception paths dereference licenseInfo, so the caller must pass an existing
                    // object.
                    licenseInfo.ErrorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                    LogEvent(1, 0x9b, LogSource, licenseInfo.ErrorMessage);
                }
            }
            catch (Exception ex)
            {
                licenseInfo.ErrorMessage = ex.Message;
                LogEvent(1, 160, LogSource, licenseInfo.ErrorMessage);
            }

            return retVal;
        }
        #endregion Portal

        #region Extension Activation

        /// <summary>
        /// licenseInfo stays null until just before parsing, so any failure before a result arrives
        /// returns false with a null licenseInfo and only a log entry.
        /// </summary>
        public bool ActivateExtensionLicenseKey(
            string webServiceUrl,
            string licenseKey,
            string extensionName,
            int productID,
            int majorVersion, int minorVersion,
            string publicKey,
            out ILicenseInfo licenseInfo
        )
        {
            bool retVal = false;
            string errMsg = string.Empty;
            string results = string.Empty;

            licenseInfo = null;
            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    // The license key is encrypted under the admin key; the extension name,
                    // product, version numbers and public key go as plain parameters.
                    string base64EnData = wsUtils.EncryptData(licenseKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    if(UseNetCoreServer(webServiceUrl))
                    {
                        //
                        // This begins the new Net Core web services for QLM
                        //
                        results = QlmLicenseWebServiceExtensions.ActivateExtensionLicense(this,
                                        GetWebServiceUrl(webServiceUrl), base64EnData, extensionName,
                                        productID, majorVersion, minorVersion, publicKey);
                    }
                    else
                    {
                        //
                        // This calls the legacy ASMX web service
                        //
                        QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        results = wsService.ActivateExtensionLicenseAsync(
                                    QlmWebServiceUtils.soapExtension,
                                    base64EnData,
                                    extensionName,
                                    productID,
                                    majorVersion,
                                    minorVersion,
                                    publicKey
                                    ).Result.result;
                    }

                    // A fresh LicenseInfo is made only once a result string exists, and
                    // ParseResults then fills it.
                    licenseInfo = new LicenseInfo();
                    retVal = ParseResults(results, ref licenseInfo, ref errMsg);
                }
                catch (WebException webEx)
                {
                    // errMsg is local and never returned, so connection and other errors reach
                    // only the log.
                    errMsg = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                    LogEvent(1, 0x91, LogSource, errMsg);
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                LogEvent(1, 150, LogSource, errMsg);
            }

            return retVal;
        }

        /// <summary>
        /// Unlike activation, licenseInfo is created up front, so callers always get an object and
        /// read the failure from its ErrorMessage and ServerErrorCode.
        /// </summary>
        public bool ValidateExtensionLicenseKey(
            string webServiceUrl,
            string licenseKey,
            string extensionName,
            int productID,
            int majorVersion,
            int minorVersion,
            string publicKey,
            out ILicenseInfo licenseInfo
        )
        {
            bool retVal = false;
            string errMsg = string.Empty;
            string results = string.Empty;

            licenseInfo = new LicenseInfo();
            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    // Validation encrypts the key under the communication key, while activation
                    // uses the admin key, so the server must decrypt the two operations with
                    // different keys.
                    string base64EnData = wsUtils.EncryptData(licenseKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                    if(UseNetCoreServer(webServiceUrl))
                    {
                        //
                        // This begins the new Net Core web services for QLM
                        //
                        results = QlmLicenseWebServiceExtensions.ValidateExtensionLicense(this,
                                        GetWebServiceUrl(webServiceUrl), base64EnData, extensionName,
                                        productID, majorVersion, minorVersion, publicKey);
                    }
                    else
                    {
                        //
                        // This calls the legacy ASMX web service
                        //
                        QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        results = wsService.ValidateExtensionLicenseAsync(
                                    QlmWebServiceUtils.soapExtension,
                                    base64EnData,
                                    extensionName,
                                    productID,
                                    majorVersion,
                                    minorVersion,
                                    publicKey
                                    ).Result.result;
                    }

                    // On success or a parsed failure, ParseResults fills the pre-created
                    // licenseInfo; errMsg stays local.
                    retVal = ParseResults(results, ref licenseInfo, ref errMsg);
                }
                catch (WebException webEx)
                {
                    LogEvent(1, 0x92, LogSource, webEx.Message);
                    // A network failure is recorded on the object with the raw exception message
                    // and the connection error code.
                    licenseInfo.ErrorMessage = webEx.Message;
                    licenseInfo.ServerErrorCode = EServerErrorCode.ConnectionToServer_Error;
                }
            }
            catch (Exception ex)
            {
                licenseInfo.ErrorMessage = ex.Message;
                // Every other exception, including a failed license check, is also marked as a
                // connection error code on the returned object.
                licenseInfo.ServerErrorCode = EServerErrorCode.ConnectionToServer_Error;
                LogEvent(1, 150, LogSource, ex.Message);
            }

            return retVal;
        }

        #endregion

        #region License Settings Templates Support
        /// <summary>
        /// Reads all settings templates through the inherited GetDataSetEx helper and turns the
        /// first table of the returned XML into template objects. Always returns a list, empty on
        /// any failure before rows are read.
        /// </summary>
        public List<QlmLicenseSettingsTemplate> GetLicenseSettingsTemplates(
            string webServiceUrl,
            out string errorMessage)
        {
            errorMessage = string.Empty;
            string results = string.Empty;

            // Created before the try, so exception paths return whatever templates were added
            // before the failure, possibly none.
            List<QlmLicenseSettingsTemplate> templateList = new List<QlmLicenseSettingsTemplate>();

            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    string xmlTemplates = string.Empty;

                    // An empty filter asks for the whole templates schema; the XML comes back in
                    // xmlTemplates and the server's status in results.
                    GetDataSetEx(webServiceUrl, QlmDatabaseUtils.LICENSE_SETTINGS_TEMPLATES_SCHEMA,
                            string.Empty, ref xmlTemplates, out results);

                    ILicenseInfo license = new LicenseInfo();
                    if (ParseResults(results, ref license, ref errorMessage))
                    {
                        // A success result with empty XML gives an empty list and an empty
                        // errorMessage, so no templates is not an error.
                        if (!string.IsNullOrEmpty(xmlTemplates))
                        {
                            DataSet dsTemplatesSchema = QlmXmlUtils.LoadDataSetFromXml(xmlTemplates);
                            if (dsTemplatesSchema != null)
                            {
                                // Only the first table is read; a data set with no tables or no
                                // rows yields an empty list.
                                if (dsTemplatesSchema.Tables.Count > 0 &&
                                    dsTemplatesSchema.Tables[0].Rows.Count > 0)
                                {
                                    DataRowCollection drTemplatesList = dsTemplatesSchema.Tables[0].Rows;
                                    if (drTemplatesList != null)
                                    {
                                        foreach (DataRow template in drTemplatesList)
                                        {
                                            QlmLicenseSettingsTemplate settingsTemplate = new QlmLicenseSettingsTemplate();
                                            settingsTemplate.TemplateName = template[QlmDatabaseUtils.SETTINGS_TEMPLATE_NAME].ToString();
                                            // A direct int cast: a DBNull or non-int ID throws,
                                            // the outer catch logs it, and the list keeps only the
                                            // rows read before that one.
                                            settingsTemplate.TemplateID = (int)template[QlmDatabaseUtils.SETTINGS_TEMPLATE_ID];
                                            settingsTemplate.LicenseInfo = template[QlmDatabaseUtils.SETTINGS_TEMPLATE_LICENSE_INFO].ToString();
                                            settingsTemplate.TemplateCategory = template[QlmDatabaseUtils.SETTINGS_TEMPLATE_CATEGORY].ToString();
                                            templateList.Add(settingsTemplate);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                    LogEvent(1, 0x1b, StringLookup.GetString(185622), errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(1, 0x1f, StringLookup.GetString(185622), errorMessage);
            }

            return templateList;
        }


        /// <summary>
        /// Adds a template. Its name is the encrypted field; category and license info are sent as
        /// plain parameters, and no ID is sent because the server assigns it.
        /// </summary>
        public bool AddLicenseSettingsTemplate(
                    string webServiceUrl,
                    QlmLicenseSettingsTemplate settingsTemplate,
                    out string errorMessage)
        {
            bool retVal = false;
            errorMessage = string.Empty;
            string results = string.Empty;

            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    Assembly assembly = Assembly.GetEntryAssembly();

                    // A null settingsTemplate throws on this property access and is reported
                    // through the outer catch.
                    string base64EnData = wsUtils.EncryptData(settingsTemplate.TemplateName, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    if(UseNetCoreServer(webServiceUrl))
                    {
                        //
                        // This begins the new Net Core web services for QLM
                        //
                        results = QlmLicenseWebServiceExtensions.AddLicenseSettingsTemplate(this,
                                        GetWebServiceUrl(webServiceUrl), base64EnData,
                                        settingsTemplate.TemplateCategory, settingsTemplate.LicenseInfo);
                    }
                    else
                    {
                        QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        // The legacy add returns its status in the response field; success comes
                        // from ParseResults as elsewhere.
                        results = wsService.AddLicenseSettingsTemplateAsync(
                            QlmWebServiceUtils.soapExtension, 
                            base64EnData,
                            settingsTemplate.TemplateCategory,
                            settingsTemplate.LicenseInfo
                            ).Result.response;
                    }

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    retVal = ParseResults(results, ref licenseInfo, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                    LogEvent(1, 0x1b, StringLookup.GetString(182846), errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(1, 0x1f, StringLookup.GetString(182846), errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// Updates the template with settingsTemplate.TemplateID; the name is encrypted and sent
        /// with the ID, category and license info.
        /// </summary>
        public bool UpdateLicenseSettingsTemplate(
            string webServiceUrl,
            QlmLicenseSettingsTemplate settingsTemplate,
            out string errorMessage)
        {
            bool retVal = false;
            errorMessage = string.Empty;
            string results = string.Empty;

            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    Assembly assembly = Assembly.GetEntryAssembly();

                    string base64EnData = wsUtils.EncryptData(settingsTemplate.TemplateName, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        //
                        // This begins the new Net Core web services for QLM
                        //
                        results = QlmLicenseWebServiceExtensions.UpdateLicenseSettingsTemplate(this,
                                        GetWebServiceUrl(webServiceUrl), base64EnData,
                                        settingsTemplate.TemplateID, settingsTemplate.TemplateCategory, settingsTemplate.LicenseInfo);
                    }
                    else
                    {
                        QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        results = wsService.UpdateLicenseSettingsTemplateAsync(
                                    QlmWebServiceUtils.soapExtension,
                                    base64EnData,
                                    settingsTemplate.TemplateID,
                                    settingsTemplate.TemplateCategory,
                                    settingsTemplate.LicenseInfo
                                    ).Result.response;
                    }

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    // true only when the server's result string parses as success; errorMessage
                    // carries its message otherwise.
                    retVal = ParseResults(results, ref licenseInfo, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                    LogEvent(1, 0x1b, StringLookup.GetString(183115), errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(1, 0x1f, StringLookup.GetString(183115), errorMessage);
            }

            return retVal;
        }


        /// <summary>
        /// Deletes by TemplateID, but the encrypted template name is still sent as the admin-key
        /// payload on both paths.
        /// </summary>
        public bool DeleteLicenseSettingsTemplate(
            string webServiceUrl,
            QlmLicenseSettingsTemplate settingsTemplate,
            out string errorMessage)
        {
            bool retVal = false;
            errorMessage = string.Empty;
            string results = string.Empty;

            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    Assembly assembly = Assembly.GetEntryAssembly();

                    string base64EnData = wsUtils.EncryptData(settingsTemplate.TemplateName, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        //
                        // This begins the new Net Core web services for QLM
                        //
                        results = QlmLicenseWebServiceExtensions.DeleteLicenseSettingsTemplate(this,
                                        GetWebServiceUrl(webServiceUrl), base64EnData, settingsTemplate.TemplateID);
                    }
                    else
                    {
                        QlmService wsService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        results = wsService.DeleteLicenseSettingsTemplateAsync(
                                QlmWebServiceUtils.soapExtension, base64EnData, settingsTemplate.TemplateID).Result.response;
                    }

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    // As with the other template calls, the outcome and errorMessage come only
                    // from ParseResults on the server's response string.
                    retVal = ParseResults(results, ref licenseInfo, ref errorMessage);
                }
                catch (WebException webEx)
                {
                    errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                    LogEvent(1, 0x1b, StringLookup.GetString(184026), errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(1, 0x1f, StringLookup.GetString(184026), errorMessage);
            }

            return retVal;
        }

        #endregion

    }
}
