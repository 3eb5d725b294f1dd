/*
 * Admin operations report the shape and contents of fixed database tables and check that the
 * server's database connection and licensing library work. Each schema method encrypts its fixed
 * SELECT batch with the admin key and passes it to GetDataSetSchema. GetDataSetSchema validates
 * the request with the same key and runs the command text that validation returns. It then
 * serializes the resulting DataSet, with its inline schema, to a UTF-8 XML string. Every method
 * builds its status reply in an IsResult envelope, which the finally block always closes and
 * returns through the out parameter.
 */
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.EntityFrameworkCore;
using QlmLicenseLib;
using QlmLicenseServer;
using QlmRestService;
using QlmServerHelper;
using QlmServerUtils;
using QlmWebService.Helper;
using Brilanor;
using IsUtils;
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace QlmLicenseServer 
{
    public partial class QlmLicenseService
    {
        #region Admin


        /// <summary>
        /// Encrypts the Customers column list with the admin key, so it passes the same request
        /// validation as an externally supplied query. On success dataSet holds the XML and result
        /// holds the status envelope.
        /// </summary>
        public static void GetCustomersSchema(QlmContext qlmContext, ref string dataSet, out string result)
        {
            string eSql = string.Empty;
            const string sql = "\r\n\r\n\r\nSELECT \r\n  Id\r\n, OrgId\r\n, IsActive\r\n, CountryId\r\n, StateId\r\n, CultureSetting\r\n, Name\r\n, AltName\r\n, JobTitle\r\n, Title\r\n, ContactName\r\n, Email\r\n, Phone\r\n, Fax\r\n, Website\r\n, Address\r\n, City\r\n, Zip\r\n, State\r\n, OpenInvoices\r\n, ClosedInvoices\r\n, TotalInvoices\r\n, Year1\r\n, Year2\r\n, AnnualSales\r\n, CompanyType\r\n, IndustryClassification\r\n, NumberEmployees\r\n, NumberLicensesPurchased\r\n, TaxExempt\r\n, TaxExemptNumber\r\n, TaxRate\r\n, Timestamp\r\n, Notes\r\n\r\nFROM Customers \r\n;\r\n\r\n";
            eSql = QlmApp.EncryptData(sql, QlmLicenseServiceRest.GetAdminEncryptionKey());
            GetDataSetSchema(qlmContext, eSql, ref dataSet, out result);
            return;
        }
        public static void GetActivationAttemptsSchema(QlmContext qlmContext, ref string dataSet, out string result)
        {
            string eSql = string.Empty;
            // Two SELECT statements in one batch, so the filled DataSet holds two tables, one per
            // result set, for attempts and their archive rows.
            const string sql = "\r\n\r\n\r\nSELECT \r\n  ActivationId\r\n, LicenseId\r\n, InstallationId\r\n, OutcomeId\r\n, Timestamp\r\n, ActivationMode\r\n, ActivationType\r\n\r\nFROM ActivationAttempt \r\n;\r\n\r\nSELECT \r\n  ActivationId\r\n, LicenseKey\r\n, InstallationCode\r\n, InstallationFileName\r\n, ProcessTimeMs\r\n\r\nFROM ActivationAttemptArchive \r\n;\r\n\r\n";
            eSql = QlmApp.EncryptData(sql, QlmLicenseServiceRest.GetAdminEncryptionKey());
            GetDataSetSchema(qlmContext, eSql, ref dataSet, out result);
            return;
        }
        public static void GetActivationLogSchema(QlmContext qlmContext, ref string dataSet, out string result)
        {
            string eSql = string.Empty;
            // Like the activation attempts batch, this returns two result sets, giving a log table
            // and an archive table in one DataSet.
            const string sql = "\r\n\r\n\r\nSELECT \r\n  Id\r\n, Timestamp\r\n, InstallationId\r\n, LicenseId\r\n, Type\r\n, Description\r\n, Username\r\n, Computer\r\n, Notes\r\n, ErrorCode\r\n\r\nFROM ActivationLog \r\n;\r\n\r\nSELECT \r\n  ActivationLogId\r\n, LongDescription\r\n\r\nFROM ActivationLogArchive \r\n;\r\n\r\n";
            eSql = QlmApp.EncryptData(sql, QlmLicenseServiceRest.GetAdminEncryptionKey());
            GetDataSetSchema(qlmContext, eSql, ref dataSet, out result);
            return;
        }
        public static void GetAuditTrailSchema(QlmContext qlmContext, ref string dataSet, out string result)
        {
            string eSql = string.Empty;
            const string sql = "\r\n\r\n\r\nSELECT \r\n  Id\r\n, Timestamp\r\n, iType\r\n, Name\r\n\r\nFROM AuditTrail \r\n;\r\n\r\n";
            eSql = QlmApp.EncryptData(sql, QlmLicenseServiceRest.GetAdminEncryptionKey());
            GetDataSetSchema(qlmContext, eSql, ref dataSet, out result);
            return;
        }
        public static void GetLicenseHistoryInfoSchema(QlmContext qlmContext, ref string dataSet, out string result)
        {
            string eSql = string.Empty;
            // Only LicenseHistoryInfo is read; the long column list fixes which columns and types
            // appear in the generated schema.
            const string sql = "\r\n\r\n\r\nSELECT \r\n  Id\r\n, InfoId\r\n, Timestamp\r\n, LicenseId\r\n, Name\r\n, Year1\r\n, Year2\r\n, CreationDate\r\n, MaxUsers\r\n, MaxCompUsers\r\n, MaxCals\r\n, MaxCompCals\r\n, MaxLicenses\r\n, MaxCompLicenses\r\n, MaxLicensesShared\r\n, MaxLicensesNetwork\r\n, MaxLicensesConcurrent\r\n, MaxInstalls\r\n, MaxConnectedInstalls\r\n, MaxComputers\r\n, MaxTimeTrial\r\n, MaxTerminal\r\n, MaxCitrix\r\n, MaxCpuCores\r\n, MaxLicensesFloating\r\n, MaxSuperFloating\r\n, AllowTrial\r\n, AllowWanUse\r\n, AllowNetworkUse\r\n, AutoLendingEnabled\r\n, AutoLendingTimeoutSeconds\r\n, AutoLendingMaxLicenseTimeSeconds\r\n, AutoLendingMaxTotalMinutesPerYear\r\n, AutoLendingMaxAutoLendingLicensesPerUser\r\n, AutoLendingMinTimeBetweenLendsSeconds\r\n, ExpirationModel\r\n, PerpetualExpirationDate\r\n, TrialExpirationDate\r\n\r\nFROM LicenseHistoryInfo \r\n;\r\n\r\n";
            eSql = QlmApp.EncryptData(sql, QlmLicenseServiceRest.GetAdminEncryptionKey());
            GetDataSetSchema(qlmContext, eSql, ref dataSet, out result);
            return;
        }
        public static void GetIllegalComputersSchema(QlmContext qlmContext, ref string dataSet, out string result)
        {
            string eSql = string.Empty;
            const string sql = "\r\n\r\nSELECT \r\n  Id\r\n, Timestamp\r\n, LicenseId\r\n, InstallationId\r\n, InstallationCode\r\n, Notes\r\n\r\nFROM IllegalComputer \r\n;\r\n\r\n";
            eSql = QlmApp.EncryptData(sql, QlmLicenseServiceRest.GetAdminEncryptionKey());
            GetDataSetSchema(qlmContext, eSql, ref dataSet, out result);
            return;
        }
        public static void GetAnalyticsInstallsSchema(QlmContext qlmContext, ref string dataSet, out string result)
        {
            string eSql = string.Empty;
            const string sql = "\r\n\r\n\r\nSELECT \r\n  ChannelPartnerId\r\n, ChannelPartnerName\r\n, EndCustomerId\r\n, EndCustomerName\r\n, EndCustomerCountry\r\n, EndCustomerCity\r\n, EndCustomerState\r\n, EndCustomerZip\r\n, LicenseId\r\n, InstallationId\r\n, Timestamp\r\n, ProductId\r\n, ProductName\r\n, EditionId\r\n, EditionName\r\n, PlatformId\r\n, PlatformName\r\n, Version\r\n, IsDemo\r\n, IsTrial\r\n\r\nFROM AnalyticsInstalls \r\n;\r\n\r\n";
            eSql = QlmApp.EncryptData(sql, QlmLicenseServiceRest.GetAdminEncryptionKey());
            GetDataSetSchema(qlmContext, eSql, ref dataSet, out result);
            return;
        }
        /// <summary>
        /// Takes an encrypted query, which must be encrypted with the admin key because validation
        /// uses that key. dataSet is cleared first, so it stays empty when validation fails or an
        /// exception occurs. result is always assigned in finally.
        /// </summary>
        public static void GetDataSetSchema(QlmContext qlmContext, string eSql, ref string dataSet, out string result)
        {
            var sCaller = string.Empty;
            var sCodeLocation = string.Empty;
            var errorcode = default(EServerErrorCode);
            System.Data.Common.DbConnection dbconn = null;
            System.Data.Common.DbCommand dbcomm = null;
            System.Data.Common.DbDataAdapter dbDa = null;
            System.Data.DataSet dbDs = null;
            MemoryStream myMem = null;
            Encoding enc = null;
            XmlTextWriter xmlTWriter = null;
            
            //Begin Response
            dataSet = string.Empty;
            IsResult isResult = new IsResult();

            try
            {
                // The result element is opened before any check, so the error paths and the
                // success path all close the same envelope in finally.
                isResult.WriteStartElement(IsResult.acResult);

                // Validation yields the SQL text in sCaller, and that text is what gets executed.
                // On failure the code location and error code are written and the method returns,
                // which still runs finally.
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eSql, QlmLicenseServiceRest.GetAdminEncryptionKey(), "GetDataSetSchema", ref sCaller, ref sCodeLocation, out errorcode))
                {
                    isResult.WriteError(sCodeLocation, (int)errorcode);
                    return;
                }
                // The connection is closed in finally only when this assignment was reached and
                // produced a non-null value.
                dbconn = QlmLicenseServiceRest.GetConnection(qlmContext);

                dbcomm = ZallaTra.ZallaTraFactory.CreateCommand(dbconn);
                dbcomm.CommandText = sCaller;

                dbDa = ZallaTra.ZallaTraFactory.CreateDataAdapter();
                dbDa.SelectCommand = dbcomm;
                dbDs = new System.Data.DataSet();
                // Fill runs the whole batch, and each SELECT result set becomes its own table in
                // dbDs.
                dbDa.Fill(dbDs);

                // UTF-8 without a byte order mark, so the decoded string does not begin with a BOM
                // character.
                enc = new UTF8Encoding(false);
                myMem = new MemoryStream();
                xmlTWriter = new XmlTextWriter(myMem, enc);
                // WriteSchema writes the inline XSD ahead of the rows, so a caller can rebuild
                // typed tables from the string alone.
                dbDs.WriteXml(xmlTWriter, System.Data.XmlWriteMode.WriteSchema);
                // Flush pushes buffered output into the memory stream before its length is read;
                // without it the XML could be cut short.
                xmlTWriter.Flush();
                // GetBuffer can return a backing array longer than the data written, so decoding
                // is limited to myMem.Length bytes.
                dataSet = System.Text.Encoding.UTF8.GetString(myMem.GetBuffer(), 0, (int)myMem.Length);
            }
            catch (Exception ex)
            {
                // Exceptions are logged with code 410 and reported to the caller as error 3000
                // with a localized title.
                LogEvent(qlmContext, "ValidationHelper ValidateRequest", 410, QlmEventType.Error, "GetDataSetSchema", string.Empty, IsUtils.IsExceptionPT.GetExceptionSource(ex));
                isResult.WriteError(ex, string.Format(QlmLicenseServiceRest.GetResource("qlm_util_except_title")), 3000);
            }
            finally
            {
                if (dbconn != null)
                    dbconn.Close();
                isResult.WriteFullEndElement();
                result = isResult.GetResult();
            }
        }

        /// <summary>
        /// Reports whether a connection can be opened, quoting the connection string in both the
        /// success and failure messages after it passes through HideConnectionStringInfo.
        /// </summary>
        public static void ValidateDbConnection(QlmContext qlmContext, out string results)
        {
            System.Data.Common.DbConnection dbconn = null;
            IsResult isResult = new IsResult();
            string connectionstr = string.Empty;
            // Code 455 is used only when logging an exception. The reply itself carries 2000 or
            // 3000.
            int errorcode = 455;

            try
            {
                isResult.WriteStartElement(IsResult.acResult);

                // The displayed string is computed before the connection attempt, so the exception
                // message can include it even when GetConnection throws.
                connectionstr = IsMiscPT.HideConnectionStringInfo(QlmLicenseServiceRest.GetConnectionString());
                dbconn = QlmLicenseServiceRest.GetConnection(qlmContext);

                // A null or unopened connection is reported as error 2000, while an exception is
                // reported as 3000 and also logged.
                if (dbconn != null && dbconn.State == System.Data.ConnectionState.Open)
                    isResult.WriteResult(string.Format(QlmLicenseServiceRest.GetResource("qlmws_msg_connstrok"), connectionstr));
                else
                    isResult.WriteError(string.Format(QlmLicenseServiceRest.GetResource("qlmws_msg_connstrerr"), connectionstr), 2000);

            }
            catch (Exception ex)
            {
                string message = string.Format(QlmLicenseServiceRest.GetResource("qlm_util_err_validconn"), connectionstr, IsUtils.IsExceptionPT.GetExceptionSource(ex));
                LogEvent(qlmContext, "ValidateDbConnection", errorcode, QlmEventType.Error, "QlmLicenseService", string.Empty, message);
                isResult.WriteError(message, 3000);
            }
            finally
            {
                // Closed only if GetConnection returned an object. The envelope is then closed and
                // returned whatever the outcome.
                if (dbconn != null)
                    dbconn.Close();
                isResult.WriteFullEndElement();
                results = isResult.GetResult();
            }
        }



        /// <summary>
        /// Checks the licensing library by building a QlmLicense and defining a product on it.
        /// Success means neither step threw; no license is validated here.
        /// </summary>
        public static void ValidateQlmDll(QlmContext qlmContext, out string results)
        {
            // Code 460 is used only when logging an exception; the caller sees error 3000.
            int errorcode = 460;
            
            QlmLicense qlmLicense = null;
            IsResult isResult = new IsResult();

            try
            {
                isResult.WriteStartElement(IsResult.acResult);

                if (qlmLicense == null)
                {
                    qlmLicense = new QlmLicense(false, "", "", "", false);
                }

                // The multibyte flag comes from application settings and is set before
                // DefineProduct, so the check runs under the configured setting.
                qlmLicense.EnableMultibyte = QlmWebService.Properties.Settings.Default.enableMultiByte;

                // Product id 0, name QlmLicenseServer, major 1, minor 1, with empty strings for
                // the last two arguments.
                qlmLicense.DefineProduct(0, "QlmLicenseServer", 1, 1, "", "");

                isResult.WriteResult(string.Format(QlmLicenseServiceRest.GetResource("qlmws_msg_dllok")));
            }
            catch (Exception ex)
            {
                // The exception source is formatted into a localized message, which is both logged
                // and returned in the envelope.
                string message = string.Format(QlmLicenseServiceRest.GetResource("qlm_scripts_errmsg_ctrllog_showld"), IsUtils.IsExceptionPT.GetExceptionSource(ex));
                LogEvent(qlmContext, "ValidateQlmDll", errorcode, QlmEventType.Error, "QlmLicenseService", string.Empty, message);
                isResult.WriteError(message, 3000);
            }
            finally
            {
                // No database resources are held here, so finally only closes the envelope and
                // assigns results.
                isResult.WriteFullEndElement();
                results = isResult.GetResult();
            }
        }


        #endregion
    }
}
