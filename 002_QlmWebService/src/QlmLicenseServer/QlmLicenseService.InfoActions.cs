/*
 * Handles administrative and lookup requests for illegal-computer records, enabling or disabling
 * records, license, activation-log, analytics and customer data. Most methods follow one pattern.
 * They open the root element on an IsResult, then pass the encrypted argument to
 * QlmLicenseServiceRest.ValidateRequest, which also yields its plain value. Next they do the
 * database work, log and write code 3000 when an exception is caught, and in finally close the
 * element and set result. The query methods send an encrypted query identifier and a WHERE clause
 * to GetDataSet, which fills the caller's dataSet. GetLicenseInfo skips validation, and
 * GetAnalyticsInfo returns its data in an AnalyticsInfo object instead of XML.
 */
using System;
using System.Data;
using System.Data.Common;
using ZallaTra;
using QlmLicenseLib;
using Brilanor;
using CalneLio;
using CalneLio.AnalyticsInstallsDsTableAdapters;
using CalneLio.LicenseKeysDsTableAdapters;
using QlmServerHelper;
using QlmServerUtils;
using QlmRestService;
using QlmWebService.Model.SOAP;

namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        /// <summary>
        /// Resolves an illegal computer
        /// </summary>
        /// <param name="eActivationKey">Encrypted activation key</param>
        /// <param name="computerKey">Encrypted Computer Key</param>
        /// <param name="result">XML result</param>
        public static void ResolveIllegalComputer(QlmContext qlmContext, string eActivationKey, string computerKey, out string result)
        {
            // activationKey starts empty and is filled by ValidateRequest through ref;
            // requestResult and errorCode hold its failure message and code.
            string activationKey = string.Empty, requestResult = string.Empty;
            EServerErrorCode errorCode = EServerErrorCode.None;

            int rowsAffected = 0;
            IsResult qlmResult = new IsResult();
            // Declared outside the try so finally can close it; it stays null when validation
            // fails before the connection is opened.
            DbConnection dbConnection = null;

            try
            {
                qlmResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads

                // The admin encryption key is used here, as in the other administrative methods. A
                // failed check writes its message and code, and then returns. The return still
                // runs finally, so the root element is closed and result is set.
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eActivationKey, QlmLicenseServiceRest.GetAdminEncryptionKey(), "ResolveIllegalComputer", ref activationKey, ref requestResult, out errorCode))
                {
                    qlmResult.WriteError(requestResult, (int)errorCode);
                    return;
                }

                // Opened here and passed to QlmDbUtils, so the helper works on this connection,
                // which finally then closes.
                dbConnection = QlmLicenseServiceRest.GetConnection(qlmContext);

                // computerKey is passed on as received; only the activation key goes through
                // ValidateRequest.
                rowsAffected = QlmDbUtils.ResolveIllegalComputer(qlmContext, dbConnection, activationKey, computerKey);

                // The count decides which literal is written. For example, 3 rows gives
                // "Res_ResolveShared3", while 1 or 0 rows write fixed names that are not run
                // through GetResource.
                if (rowsAffected > 1)
                {
                    qlmResult.WriteResult("Res_ResolveShared" + rowsAffected.ToString());
                }
                else
                {
                    if (rowsAffected == 1)
                    {
                        qlmResult.WriteResult("Res_RowAffected");
                    }
                    else
                    {
                        qlmResult.WriteResult("Res_RowNotAffected");
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The exception message is logged and also written into the XML as code 3000, so
                // the caller gets an error element instead of an exception.
                LogEvent(qlmContext, "QlmLicenseService", 375, QlmEventType.Error, "ResolveIllegalComputer", string.Empty, ex.Message);
                qlmResult.WriteError(ex, "Res_ResolveIllegalComputer", 3000);
            }
            finally
            {
                // finally runs on every exit, including the early validation return, when
                // dbConnection is still null. The end element must be written before GetResult so
                // the root element is closed.
                ZallaTraFactory.CloseConnection(dbConnection);
                qlmResult.WriteFullEndElement();
                result = qlmResult.GetResult();
            }
        }

        /// <summary>
        /// Deletes the illegal computer entry.
        /// </summary>
        /// <param name="qlmContext">The QLM context.</param>
        /// <param name="eId">Encrypted primary key id to delete</param>
        /// <param name="result">The result.</param>
        public static void DeleteIllegalComputer(QlmContext qlmContext, string eId, out string result)
        {
            // primaryKey receives the decrypted id as text and is parsed below.
            string primaryKey = string.Empty, requestResult = string.Empty;
            EServerErrorCode errorCode = EServerErrorCode.None;

            int rowsAffected = 0;
            IsResult qlmResult = new IsResult();

            try
            {
                qlmResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads

                // The encrypted row id is checked with the admin key. On failure the validator's
                // message and code become the whole result.
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eId, QlmLicenseServiceRest.GetAdminEncryptionKey(), "DeleteIllegalComputer", ref primaryKey, ref requestResult, out errorCode))
                {
                    qlmResult.WriteError(requestResult, (int)errorCode);
                    return;
                }

                // The decrypted id must be numeric. For example, "42" gives 42, while a
                // non-numeric value throws, is caught below, and is reported as code 3000.
                long rowKey = System.Convert.ToInt64(primaryKey);

                // Unlike ResolveIllegalComputer, no connection is opened here; the helper receives
                // only the context and the row key.
                rowsAffected = QlmDbUtils.DeletetIllegalComputer(qlmContext, rowKey);

                // The same Res_Deleted resource is formatted with two arguments (count, key) when
                // several rows went, and with the key alone for exactly one. Zero rows reports
                // Res_NotFound with the key.
                if (rowsAffected > 1)
                {
                    qlmResult.WriteResult(string.Format(QlmLicenseServiceRest.GetResource("Res_Deleted"), rowsAffected, rowKey));
                }
                else
                {
                    if (rowsAffected == 1)
                    {
                        qlmResult.WriteResult(string.Format(QlmLicenseServiceRest.GetResource("Res_Deleted"), rowKey));
                    }
                    else
                    {
                        qlmResult.WriteResult(string.Format(QlmLicenseServiceRest.GetResource("Res_NotFound"), rowKey));
                    }
                }

            }
            catch (System.Exception ex)
            {
                LogEvent(qlmContext, "QlmLicenseService", 375, QlmEventType.Error, "DeleteIllegalComputer", string.Empty, ex.Message);
                // The formatted resource has no placeholders filled, so the error text carries no
                // row key.
                qlmResult.WriteError(ex, string.Format(QlmLicenseServiceRest.GetResource("Res_DeleteIllegalComputerError")), 3000);
            }
            finally
            {
                qlmResult.WriteFullEndElement();
                result = qlmResult.GetResult();
            }
        }

        /// <summary>
        /// Enables/disables a customer or product via a primary key field.
        /// </summary>
        /// <param name="qlmContext">The QLM context.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="eFieldValue">Encrypted value of the field</param>
        /// <param name="enable">If true, enables the record. Otherwise it is disabled</param>
        /// <param name="result">The result.</param>
        public static void EnableGeneric(QlmContext qlmContext, string fieldName, string eFieldValue, bool enable, out string result)
        {
            // Declared outside the try so finally can close it; it stays null when the method
            // returns before GetConnection.
            DbConnection connection = null;

            string fieldValue = string.Empty, requestResult = string.Empty;
            EServerErrorCode errorCode = EServerErrorCode.None;
            DbCommand sqlCommand = null;

            IsResult qlmResult = new IsResult();

            try
            {
                qlmResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads

                // Only the field value arrives encrypted; fieldName is plain text and is checked
                // separately below.
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eFieldValue, QlmLicenseServiceRest.GetAdminEncryptionKey(), "EnableGeneric", ref fieldValue, ref requestResult, out errorCode))
                {
                    qlmResult.WriteError(requestResult, (int)errorCode);
                    return;
                }

                // The write-protect check guards only enabling. A disable request goes ahead even
                // when the WriteProtected server property is true, which defaults to false when
                // unset.
                if (enable == true)
                {
                    if (QlmLicenseServiceRest.GetServerProperty(qlmContext, "WriteProtected", "PropertySection", false) == true)
                    {
                        qlmResult.WriteError(QlmLicenseServiceRest.GetResource("Res_SQLServerWriteProtected"), 7);
                        return;
                    }
                }

                // fieldName is pasted into the SQL, so it must be one or more word characters or
                // square brackets. For example, "CustomerID" and "[ProductID]" pass, while
                // "Customer ID" or "ID;x" fail. Null is treated as empty, which also fails. The
                // ArgumentException is caught below and reported as code 3000.
                if (!System.Text.RegularExpressions.Regex.IsMatch(fieldName ?? string.Empty, @"^[\w\[\]]+$"))
                {
                    throw new ArgumentException("Invalid field name.", "fieldName");
                }

                connection = QlmLicenseServiceRest.GetConnection(qlmContext);

                // The shared lockUpdateRecord object makes updates from this process run one at a
                // time.
                lock (QlmLicenseServiceRest.lockUpdateRecord)
                {
                    sqlCommand = ZallaTraFactory.CreateCommand(connection);

                    // Convert.ToInt32 turns the flag into 1 or 0. For example, enable true with
                    // fieldName "CustomerID" gives "UPDATE Name SET Enabled=1 WHERE
                    // CustomerID=@fieldValue".
                    sqlCommand.CommandText = "UPDATE Name SET Enabled=" + Convert.ToInt32(enable) + " WHERE " + fieldName + @"=" + "@fieldValue";

                    // The decrypted value is bound as a parameter rather than concatenated, so it
                    // needs no quoting.
                    DbParameter fieldValueParameter = sqlCommand.CreateParameter();
                    fieldValueParameter.ParameterName = "@fieldValue";
                    fieldValueParameter.Value = fieldValue;
                    sqlCommand.Parameters.Add(fieldValueParameter);

                    // The affected row count is not checked, so the success message below is
                    // written even when no row matched.
                    sqlCommand.ExecuteNonQuery();
                }
                qlmResult.WriteResult(string.Format(QlmLicenseServiceRest.GetResource("Res_RecordUpdated"), fieldName, fieldValue, enable));
            }
            catch (System.Exception ex)
            {
                LogEvent(qlmContext, "QlmLicenseService", 380, QlmEventType.Error, "EnableGeneric", string.Empty, ex.Message);
                qlmResult.WriteError(ex, string.Format(QlmLicenseServiceRest.GetResource("Res_EnableGenericError")), 3000);
            }
            finally
            {
                // The end element is written before the string is taken so the root is closed. The
                // connection is closed after the result is built, on every path where it was
                // opened.
                qlmResult.WriteFullEndElement();
                result = qlmResult.ToString();

                if (connection != null) 
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Get a DataSet for the given SQL query
        /// </summary>
        /// <param name="eActivationKey">Encrypted and Encoded Activation key of the license key</param>
        /// <param name="computerID">Encrypted and Encoded Computer ID of requesting computer</param>
        /// <param name="exLicenseInfo">Extended license information variables</param>
        /// <param name="result">Result from the request</param>
        public static void GetLicenseKeyInformation(QlmServerHelper.QlmContext qlmContext, string eActivationKey, string computerID, QlmLicenseLib.ExtendedLicenseInformation exLicenseInfo, ref string dataSet, out string result)
        {
            // Set first because the out parameter is also used as a scratch buffer for
            // GetDataSet's output before being replaced in finally.
            result = string.Empty;
            IsResult qlmResult = new IsResult();
            string activationKey = string.Empty;

            try
            {
                qlmResult.WriteStartElement("ZenvoTor");

                string requestResult = string.Empty;

                QlmLicenseLib.EServerErrorCode errorCode;

                // This lookup validates with the communication key rather than the admin key.
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eActivationKey, QlmLicenseServiceRest.GetCommunicationEncryptionKey(), "GetLicenseKeyInformation", ref activationKey, ref requestResult, out errorCode))
                {
                    qlmResult.WriteError(requestResult, (int)errorCode);
                    return;
                }

                // Dashes are dropped so the stored form matches. For example, "AB12-CD34" becomes
                // "AB12CD34".
                activationKey = activationKey.Replace(@"-", @"");

                // Single quotes are doubled because the key is inlined in the clause. For example,
                // O'K becomes WHERE (ActivationKey='O''K').
                string whereClause = string.Format("WHERE (ActivationKey='{0}')", activationKey.Replace("'", "''"));
                string queryID = "qryLicenseInfo";

                // GetDataSet is given the query identifier encrypted with the admin key, as in
                // every query method here.
                string queryString = QlmApp.EncryptData(queryID, QlmLicenseServiceRest.GetAdminEncryptionKey());

                // dataSet is filled through ref. result temporarily holds GetDataSet's own XML
                // report and rows its count.
                int rows = QlmLicenseServiceRest.GetDataSet(qlmContext, queryString, whereClause, ref dataSet, out result);

                // No match is reported as ActivationKeyNotFound, and GetDataSet's report is merged
                // into the reply so its details reach the caller.
                if (rows == 0)
                {
                    qlmResult.WriteError(string.Format(QlmLicenseServiceRest.GetResource("Res_ActivationKeyNotFound2"), activationKey), (int)EServerErrorCode.ActivationKeyNotFound);

                    qlmResult.MergeResults(result);

                    return;
                }
                else
                {
                    qlmResult.WriteResult(string.Format(QlmLicenseServiceRest.GetResource("Res_LicenseInformationFound"), activationKey));

                    // The remaining-deactivations count costs an extra database lookup and is
                    // added only when CompareFlag reports eDeactivations in the requested
                    // exLicenseInfo flags.
                    if (IsUtils.IsMiscPT.CompareFlag((int)ExtendedLicenseInformation.eDeactivations, (int)exLicenseInfo))
                    {
                        // computerID goes to the helper as received, not through ValidateRequest.
                        int deactiviations = QlmDbUtils.GetRemainingDeactivations(qlmContext, QlmLicenseServiceRest.GetServerPropertyMgr(qlmContext), activationKey, computerID);

                        qlmResult.WriteResultEx("remainingDeactivations", deactiviations.ToString());
                    }
                }

            }
            catch (System.Exception ex)
            {
                // result is appended to the logged message because it may still hold GetDataSet's
                // report when the exception happened after that call.
                LogEvent(qlmContext, "QlmLicenseService", 895, QlmEventType.Error, "GetLicenseKeyInformation", string.Empty, ex.Message + result);
                qlmResult.WriteError(ex, string.Format(QlmLicenseServiceRest.GetResource("Res_ErrorGetLicenseKeyInformation"), activationKey), 3000);
            }
            finally
            {
                qlmResult.WriteFullEndElement();
                // GetResult replaces whatever GetDataSet left in result with the full reply.
                result = qlmResult.GetResult();
            }
        }

        /// <summary>
        /// Get a DataSet for the given SQL query
        /// </summary>
        /// <param name="fieldName">License Info field name</param>
        /// <param name="fieldOperator">SQL Comparison Operator</param>
        /// <param name="fieldValue">License Info field value</param>
        /// <param name="historyTable">If true, get the data from the license history table
        /// If false, get the data from the license keys table</param>
        /// <param name="dataSet">QLM Dataset in XML format</param>
        /// <param name="result">Result from the request</param>
        public static void GetLicenseInfo(QlmServerHelper.QlmContext qlmContext, string fieldName, string fieldOperator, string fieldValue, bool historyTable, ref string dataSet, out string result)
        {
            // The three arguments are inserted verbatim, so text values must arrive already
            // quoted. For example, "ActivationKey", "=", "'ABC'" gives WHERE (((ActivationKey) =
            // 'ABC')).
            string whereClause = string.Format("WHERE ((({0}) {1} {2}))", fieldName, fieldOperator, fieldValue);

            string queryID = string.Empty;

            // The flag only picks which query identifier is sent; the WHERE clause is the same for
            // both tables.
            if (historyTable == true)
            {
                queryID = "qryLicenseHistoryInfo";
            }
            else
            {
                queryID = "qryLicenseInfo";
            }

            string queryString = QlmApp.EncryptData(queryID, QlmLicenseServiceRest.GetAdminEncryptionKey());

            result = string.Empty;

            // No validation, try block or IsResult wrapper is used here; result is exactly what
            // GetDataSet reports, and its row count is ignored.
            QlmLicenseServiceRest.GetDataSet(qlmContext, queryString, whereClause, ref dataSet, out result);
        }

        /// <summary>
        /// Get the activation log information for the given activation key and computer ID
        /// </summary>
        /// <param name="qlmContext">The QLM context.</param>
        /// <param name="eActivationKey">Encrypted and Encoded Activation key of the license key</param>
        /// <param name="computerID">Encrypted Computer ID of requesting computer</param>
        /// <param name="dataSet">Retrieved dataset in XML format</param>
        /// <param name="result">Result from the request</param>
        public static void GetActivationLogLicenseInfo(QlmServerHelper.QlmContext qlmContext, string eActivationKey, string computerID, ref string dataSet, out string result)
        {
            IsResult qlmResult = new IsResult();

            result = string.Empty;

            string activationKey = string.Empty;

            try
            {
                qlmResult.WriteStartElement("ZenvoTor");

                string requestResult = string.Empty;

                QlmLicenseLib.EServerErrorCode errorCode;

                // Validation uses the communication key and fills activationKey for the query
                // built after the try block.
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eActivationKey, QlmLicenseServiceRest.GetCommunicationEncryptionKey(), "GetActivationLogLicenseInfo", ref activationKey, ref requestResult, out errorCode))
                {
                    qlmResult.WriteError(requestResult, (int)errorCode);
                    return;
                }

            }
            catch (System.Exception ex)
            {
                LogEvent(qlmContext, "QlmLicenseService", 5995, QlmEventType.Error, "GetActivationLogLicenseInfo", string.Empty, ex.Message);
                qlmResult.WriteError(ex, string.Format(QlmLicenseServiceRest.GetResource("Res_ErrorGetLicenseKeyInformation"), activationKey), 3000);
            }
            finally
            {
                // The finally block builds a reply on every path. A validation failure returns
                // after it, so that error reply becomes result and no query runs.
                qlmResult.WriteFullEndElement();
                result = qlmResult.GetResult();
            }

            // Reached only when the try block did not return; result is reset because the reply
            // built above is replaced by GetDataSet's output.
            string queryID = "qryActivationLog";

            result = string.Empty;

            ZallaTra.ZallaTraFactory.SqlSyntax sqlSyntax = ZallaTra.ZallaTraFactory.SqlSyntax.Sql;

            // The syntax follows the sqlSyntax server property, falling back to the application
            // setting. Only the exact value "msaccess" switches to MsAccess; anything else stays
            // Sql.
            if (QlmLicenseServiceRest.GetServerProperty<string>(qlmContext, "sqlSyntax", QlmWebService.Properties.Settings.Default.sqlSyntax) == "msaccess")
            {
                sqlSyntax = ZallaTra.ZallaTraFactory.SqlSyntax.MsAccess;
            }

            // The builder turns the two entries below into a WHERE condition in the chosen syntax,
            // with each value typed as NVarChar.
            ZallaTra.WelteVik sqlStatementBuilder = new ZallaTra.WelteVik(sqlSyntax);

            // The key is used as ValidateRequest returned it, without the dash removal done in the
            // other key lookups. computerID is used exactly as received.
            sqlStatementBuilder.AddWhereEntry("ActivationKey", activationKey, "and", ZallaTra.WelteVik.SqlType.SqlNVarChar);
            sqlStatementBuilder.AddWhereEntry("ComputerID", computerID, "and", ZallaTra.WelteVik.SqlType.SqlNVarChar);

            string queryString = QlmApp.EncryptData(queryID, QlmLicenseServiceRest.GetAdminEncryptionKey());
            // The builder's output is wrapped as " Where <conditions> " before being passed on.
            string whereClause = string.Format(" Where {0} ", sqlStatementBuilder.GetWhereClause());

            // The reply is whatever GetDataSet writes; its row count is not checked.
            QlmLicenseServiceRest.GetDataSet(qlmContext, queryString, whereClause, ref dataSet, out result);
        }

        /// <summary>
        /// Get analytics info for the specified license and install ID
        /// </summary>
        /// <param name="qlmContext">The QLM context.</param>
        /// <param name="eActivationKey">The encrypted activation key.</param>
        /// <param name="computerID">The encrypted computer identifier.</param>
        /// <param name="ai">The ai.</param>
        public static void GetAnalyticsInfo(QlmServerHelper.QlmContext qlmContext, string eActivationKey, string computerID, out AnalyticsInfo ai)
        {
            // Created first so the caller always gets an object; on validation failure or an
            // unexpected exception it comes back with default values.
            ai = new AnalyticsInfo();

            // The XML built here is never returned, so a validation error only stops the method,
            // leaving ai empty.
            IsResult qlmResult = new IsResult();

            try
            {
                qlmResult.WriteStartElement("ZenvoTor");

                string requestResult = string.Empty;

                string activationKey = string.Empty;

                EServerErrorCode errorCode;

                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eActivationKey, QlmLicenseServiceRest.GetAdminEncryptionKey(), "GetAnalyticsInfo", ref activationKey, ref requestResult, out errorCode))
                {
                    qlmResult.WriteError(requestResult, (int)errorCode);
                    return;
                }
                // Dashes are removed to match the stored key form, as in GetLicenseKeyInformation.
                activationKey = activationKey.Replace(@"-", @"");

                // Each table adapter gets the context's connection string so it queries this
                // context's database.
                LicenseKeysTableAdapter licenseKeysTableAdapter = new LicenseKeysTableAdapter();
                licenseKeysTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;

                LicenseKeysDs.LicenseKeysDataTable licenseKeysDataTable = licenseKeysTableAdapter.GetLicenseInfo(activationKey);

                // License details are copied only when a row exists; the first row is used.
                if (licenseKeysDataTable != null && licenseKeysDataTable.Rows.Count > 0)
                {
                    LicenseKeysDs.LicenseKeysRow row = (LicenseKeysDs.LicenseKeysRow)licenseKeysDataTable.Rows[0];

                    ai.LicenseInfo.Initialize(row);
                }
                AnalyticsInstallsTableAdapter analyticsInstallsTableAdapter = new AnalyticsInstallsTableAdapter();
                analyticsInstallsTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;

                // computerID is passed unchanged to the adapter's query together with the cleaned
                // key.
                AnalyticsInstallsDs.AnalyticsInstallsDataTable analyticsInstallsDataTable = analyticsInstallsTableAdapter.GetLicenseInfoByActivationKey(activationKey, computerID);

                if (analyticsInstallsDataTable != null && analyticsInstallsDataTable.Rows.Count > 0)
                {
                    // The loop ends after its first pass whether copying succeeds or fails, so at
                    // most one install row is used.
                    foreach (AnalyticsInstallsDs.AnalyticsInstallsRow row in analyticsInstallsDataTable.Rows)
                    {
                        try
                        {
                            ai.ActivationKey = row.ActivationKey;
                            ai.LastAccessedDate = row.LastAccessedDate;
                            ai.InstallDate = row.InstalledDate;
                            // These two columns are read by name and cast directly; a DBNull or
                            // non-int value throws, is logged below, and leaves ai holding only
                            // the fields set before it.
                            ai.IdleDays = (int)row["IdleDays"];
                            ai.DaysInstalled = (int)row["DaysInstalled"];

                            // Optional columns are copied only when not null, so ai keeps its
                            // defaults for missing values.
                            if (!row.IsDaysUsedNull())
                            {
                                ai.DaysUsed = row.DaysUsed;
                            }

                            if (!row.IsCustomData1Null())
                            {
                                ai.CustomData1 = row.CustomData1;
                            }

                            if (!row.IsCustomData2Null())
                            {
                                ai.CustomData2 = row.CustomData2;
                            }

                            if (!row.IsCustomData3Null())
                            {
                                ai.CustomData3 = row.CustomData3;
                            }

                            ai.InstallID = row.InstallID;

                            if (!row.IsComputerIDNull())
                            {
                                ai.ComputerID = row.ComputerID;
                            }

                            if (!row.IsComputerNameNull())
                            {
                                ai.ComputerName = row.ComputerName;
                            }

                            if (!row.IsSoftwareVersionNull())
                            {
                                ai.SwVersion = row.SoftwareVersion;
                            }

                            if (!row.IsProductMajorVersionNull())
                            {
                                // The major and minor version columns are converted with
                                // Convert.ToInt32 before being stored.
                                ai.MajorVersion = System.Convert.ToInt32(row.ProductMajorVersion);
                            }

                            if (!row.IsProductMinorVersionNull())
                            {
                                ai.MinorVersion = System.Convert.ToInt32(row.ProductMinorVersion);
                            }

                            if (!row.IsOSNull())
                            {
                                ai.OsVersion = row.OS;
                            }
                            // Stops after the first row that copies successfully.
                            break;
                        }
                        catch (Exception ex)
                        {
                            // A failed row is logged, and the method returns what was already
                            // copied.
                            LogEvent(qlmContext, "QlmLicenseService", 5915, QlmEventType.Error, "GetAnalyticsInfo", string.Empty, ex.Message);
                            break;
                        }
                    }
                }
                else
                {
                    // With no install rows, the message is the only sign of failure; any license
                    // info loaded above stays in place.
                    ai.ErrorMessage = string.Format("No analytics data was found for Activation Key: {0}", activationKey); 
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets info for all known customers
        /// </summary>
        /// <param name="qlmContext">The QLM context.</param>
        /// <param name="eFieldName">Encrypted field name</param>
        /// <param name="fieldOperator">SQL comparison operator</param>
        /// <param name="fieldValue">Field value to search for</param>
        /// <param name="dataSet">Retrieved dataset as XML</param>
        /// <param name="result">QLM result as XML</param>
        public static void GetCustomersInfo(QlmServerHelper.QlmContext qlmContext, string eFieldName, string fieldOperator, string fieldValue, ref string dataSet, out string result)
        {
            string whereClause = string.Empty;

            IsResult qlmResult = new IsResult();

            string requestResult = string.Empty, fieldName = string.Empty;
            EServerErrorCode errorCode = EServerErrorCode.None;

            try
            {
                qlmResult.WriteStartElement("ZenvoTor");

                // Only the field name arrives encrypted, checked with the admin key; operator and
                // value are taken as given.
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eFieldName, QlmLicenseServiceRest.GetAdminEncryptionKey(), "GetCustomersInfo", ref fieldName, ref requestResult, out errorCode))
                {
                    qlmResult.WriteError(requestResult, (int)errorCode);
                    return;
                }

                // An empty decrypted field name leaves the WHERE clause empty, so the query runs
                // without a filter.
                if (fieldName.Length > 0)
                {
                    // The parts are inserted verbatim, as in GetLicenseInfo; a text value must
                    // include its own quotes.
                    whereClause = string.Format("WHERE ((({0}) {1} {2}))", fieldName, fieldOperator, fieldValue);
                }

                string queryID = "qryCustomers";

                string queryString = QlmApp.EncryptData(queryID, QlmLicenseServiceRest.GetAdminEncryptionKey());

                // requestResult is reused to receive GetDataSet's report, and then written as the
                // result text inside the root element.
                QlmLicenseServiceRest.GetDataSet(qlmContext, queryString, whereClause, ref dataSet, out requestResult);

                qlmResult.WriteResult(requestResult);
            }
            catch (System.Exception ex)
            {
                LogEvent(qlmContext, "QlmLicenseService", 895, QlmEventType.Error, "GetCustomersInfo", string.Empty, ex.Message);
                qlmResult.WriteError(ex, string.Format(QlmLicenseServiceRest.GetResource("Res_ErrorGetCustomersInfo")), 3000);
            }
            finally
            {
                qlmResult.WriteFullEndElement();
                result = qlmResult.GetResult();
            }
        }

        /// <summary>
        /// Gets info for the specified customer name
        /// </summary>
        /// <param name="qlmContext">The QLM context.</param>
        /// <param name="eFieldName">Encrypted customer name</param>
        /// <param name="fieldOperator">SQL comparison operator</param>
        /// <param name="fieldValue">The field value.</param>
        /// <param name="dataSet">The data set.</param>
        /// <param name="result">The result.</param>
        public static void GetCustomerInfo(QlmServerHelper.QlmContext qlmContext, string eFieldName, string fieldOperator, string fieldValue, ref string dataSet, out string result)
        {
            string whereClause = string.Empty;

            IsResult qlmResult = new IsResult();

            string requestResult = string.Empty, fieldName = string.Empty;
            EServerErrorCode errorCode = EServerErrorCode.None;

            try
            {
                // The information entry is logged before validation, so every call is recorded
                // with its plain fieldValue.
                LogEvent(qlmContext, "QlmLicenseService", 2805, QlmEventType.Information, "GetCustomerInfo", string.Empty, string.Format("GetCustomerInfo - Customer: {0}", fieldValue));

                qlmResult.WriteStartElement("ZenvoTor");

                // Unlike GetCustomersInfo, the field name is checked with the communication key;
                // the query and clause building are otherwise the same.
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eFieldName, QlmLicenseServiceRest.GetCommunicationEncryptionKey(), "GetCustomerInfo", ref fieldName, ref requestResult, out errorCode))
                {
                    qlmResult.WriteError(requestResult, (int)errorCode);
                    return;
                }

                if (fieldName.Length > 0)
                {
                    // With no field name, no filter is built and the same customers query runs
                    // unfiltered.
                    whereClause = string.Format("WHERE ((({0}) {1} {2}))", fieldName, fieldOperator, fieldValue);
                }

                string queryID = "qryCustomers";

                string queryString = QlmApp.EncryptData(queryID, QlmLicenseServiceRest.GetAdminEncryptionKey());

                QlmLicenseServiceRest.GetDataSet(qlmContext, queryString, whereClause, ref dataSet, out requestResult);

                // GetDataSet's report is wrapped as the result, and the rows reach the caller
                // through dataSet.
                qlmResult.WriteResult(requestResult);
            }
            catch (System.Exception ex)
            {
                LogEvent(qlmContext, "QlmLicenseService", 2080, QlmEventType.Error, "GetCustomerInfo", string.Empty, ex.Message);
                qlmResult.WriteError(ex, string.Format(QlmLicenseServiceRest.GetResource("Res_ErrorGetCustomerInfo")), 3000);
            }
            finally
            {
                qlmResult.WriteFullEndElement();
                result = qlmResult.GetResult();
            }
        }
    }
}
