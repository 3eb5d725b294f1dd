using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Xml.Serialization;

using QlmLicenseLib;
using QlmServerUtils;
using IsLib;
using ZallaTra;
using QlmProductLib;

namespace QlmRestService
{
    // IMPORTANT NOTES: 1. Rest service should be stateless, and not store threading information
    //                     QlmContext has been added as a parameter to all methods that need to change 
    //                     QLM server state so that methods logging information get to log on the
    //                     right thread.

    public partial class QlmLicenseServiceRest
    {
        #region Exported Methods

        /// <summary>
        /// This function gets a list of the systems that have been activated for a license
        /// </summary>
        /// <param name="eActivationKey">Activation key of the license</param>
        /// <param name="dataSet">Diff gram containing the list of activations</param>
        /// <param name="result">Result XML</param>
        public static void GetActivatedSystems(QlmServerHelper.QlmContext qlmContext, string eActivationKey, ref string dataSet, out string result)
        {
            dataSet = string.Empty;
            result = string.Empty;
            var qlmResult = new Brilanor.IsResult();

            try
            {
                qlmResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads

                string activationKey = string.Empty;
                string errMessage = string.Empty;
                EServerErrorCode qlmErrorCode;
                        
                string communicationEncryptionKey = GetCommunicationEncryptionKey();

                if (!ValidateRequest(qlmContext, eActivationKey, communicationEncryptionKey, "GetActivatedSystems", ref activationKey, ref errMessage, out qlmErrorCode))
                {
                    qlmResult.WriteError(errMessage, (int)qlmErrorCode);
                    return;
                }

                if (string.IsNullOrEmpty(activationKey))
                {
                    string errorMessage = "The activation key is empty.";
                    LogEvent(qlmContext, 
                        "QlmLicenseService", 
                        9755,
                        QlmEventType.Error, 
                        "GetActivatedSystems", 
                        string.Empty, 
                        errorMessage);
                    qlmResult.WriteError(errorMessage, 208);
                    return;
                } 

                activationKey = activationKey.Replace("-", string.Empty);

                var licenseKeysAdapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                licenseKeysAdapter.Connection.ConnectionString = GetConnectionString();
                var licenseKeys = licenseKeysAdapter.GetDataByActivationKey(activationKey);

                if (licenseKeys != null && licenseKeys.Rows.Count > 0)
                {
                    var licenseKey = (CalneLio.LicenseKeysDs.LicenseKeysRow)licenseKeys.Rows[0];

                    if (licenseKey.NumLicenses > 1)
                    {
                        GetActivationLog(qlmContext, eActivationKey, ref dataSet, out result);
                    }
                    else
                    {
                        DataSet ds = new DataSet();
                        DataTable newActivation = ds.Tables.Add();
                        newActivation.Columns.Add("ActivationKey", typeof(string));
                        newActivation.Columns.Add("ComputerKey", typeof(string));
                        newActivation.Columns.Add("ComputerName", typeof(string));
                        newActivation.Columns.Add("ComputerID", typeof(string));
                        newActivation.Columns.Add("ActivationDate", typeof(DateTime));
                        newActivation.Columns.Add("LastAccessedDate", typeof(DateTime));
                        newActivation.Columns.Add("ActivationCount", typeof(int));
                        newActivation.Columns.Add("UserData1", typeof(string));
                        newActivation.Columns.Add("IP_Address", typeof(string));
                        newActivation.Columns.Add("ComputerType", typeof(int));
                        newActivation.Columns.Add("ClientVersion", typeof(string));
                        newActivation.Columns.Add("UserID", typeof(int));

                        newActivation.Rows.Add(
                            licenseKey.ActivationKey,
                            licenseKey.ComputerKey,
                            licenseKey.ComputerName,
                            licenseKey.ComputerID,
                            licenseKey.ActivationDate,
                            licenseKey.LastAccessedDate,
                            licenseKey.ActivationCount,
                            licenseKey.UserData1,
                            licenseKey.IP_Address,
                            licenseKey.ComputerType,
                            licenseKey.ClientVersion,
                            licenseKey.UserID);
                        dataSet = ConvertDataSetToString(qlmContext, ds, QlmWebService.Properties.Settings.Default.processDateInGetDataSet);
                    }
                } 

                qlmResult.WriteResult(string.Format(GetResource("LicenseServiceSuccess.MSG"), activationKey));
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, 
                    "QlmLicenseService", 
                    9765, 
                    QlmEventType.Error,
                    "GetActivatedSystems", 
                    string.Empty, 
                    ex.ToString());

                qlmResult.WriteError(ex, string.Format(GetResource("LicenseServiceError.ERR")), 3000);
            }

            finally
            {
                qlmResult.WriteFullEndElement();
                result = qlmResult.GetResult();
            }
        }

        /// <summary>
        /// This function gets a list of known generic email providers
        /// </summary>
        /// <param name="genericEmailProviders">List of generic email providers</param>
        /// <param name="result">Result XML</param>
        public static void GetGenericEmailProviders(
            QlmServerHelper.QlmContext qlmContext,
            ref StringCollection genericEmailProviders, 
            out string result)
        {
            result = string.Empty;
            var qlmResult = new Brilanor.IsResult();

            try
            {
                qlmResult.WriteStartElement("GetGenericEmailProviders");

                var genericEmailProvidersStr = GetServerProperty(qlmContext, KEY_GENERIC_EMAIL_PROVIDERS, string.Empty);
                if ((string.IsNullOrEmpty(genericEmailProvidersStr))) 
                {
                    // Use the installed value
                    genericEmailProviders = QlmWebService.Properties.Settings.Default.genericEmailProviders;

                    return;
                }

                // Convert the string to a string collection
                var delimiters = new char[] { ';' };
                var genericEmailProvidersArr = genericEmailProvidersStr.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                genericEmailProviders = new StringCollection();
                genericEmailProviders.AddRange(genericEmailProvidersArr);

            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, 
                    "QlmLicenseService", 
                    9516, 
                    QlmEventType.Error,
                    "QlmLicenseService.rest", 
                    string.Empty, 
                    ex.ToString());

                qlmResult.WriteError(ex, string.Format(GetResource("LicenseServiceError.ERR")), 3000);
            }
            finally
            {
                qlmResult.WriteFullEndElement();
                result = qlmResult.GetResult();
            }
        }

        /// <summary>
        /// This function gets a list of known banned email providers
        /// </summary>
        /// <param name="bannedEmailProviders">List of banned email providers</param>
        /// <param name="result">Result XML</param>
        public static void GetBannedEmailProviders(
            QlmServerHelper.QlmContext qlmContext,
            ref StringCollection bannedEmailProviders, 
            out string result)
        {
            result = string.Empty;
            var qlmResult = new Brilanor.IsResult();

            try
            {
                qlmResult.WriteStartElement("GetBannedEmailProviders");

                var bannedEmailProvidersStr = GetServerProperty(qlmContext, KEY_BANNED_EMAIL_PROVIDERS, string.Empty);
                if ((string.IsNullOrEmpty(bannedEmailProvidersStr))) 
                {
                    // Use the installed value
                    bannedEmailProviders = QlmWebService.Properties.Settings.Default.bannedEmailProviders;

                    return;
                }

                // Convert the string to a string collection
                var delimiters = new char[] { ';' };
                var bannedEmailProvidersArr = bannedEmailProvidersStr.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                bannedEmailProviders = new StringCollection();
                bannedEmailProviders.AddRange(bannedEmailProvidersArr);

            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, 
                    "QlmLicenseService", 
                    9517, 
                    QlmEventType.Error,
                    "QlmLicenseService.rest", 
                    string.Empty, 
                    ex.ToString());

                qlmResult.WriteError(ex, string.Format(GetResource("LicenseServiceError.ERR")), 3000);
            }
            finally
            {
                qlmResult.WriteFullEndElement();
                result = qlmResult.GetResult();
            }
        }
        #endregion Exported Methods

        #region Private Methods

        /// <summary>
        /// This method returns a dataset corresponding to the input parameters.
        /// </summary>
        /// <param name="qlmContext">Qlm context - QLM C# web service only</param>
        /// <param name="table">Table name</param>
        /// <param name="filter">Filter to apply</param>
        /// <param name="qlmResult">Result XML</param>
        /// <returns>Returns dataSet corresponding to the input parameters</returns>
        internal static DataSet GetFilteredDataSet(
               QlmServerHelper.QlmContext qlmContext,
               string table,
               string filter,
               int maxRecords,
               string distinctFieldValue,
               string uniqueIDField,
               Brilanor.IsResult qlmResult)
        {
            DataSet dataSet = null;
            DbConnection conn = null;
            const string AppName = "QlmWebService";
            const string SpecialLiteralMarker = "SPECIAL_LITERAL_MARKER";

            try
            {
                filter = ApplyAuthenticationFilter(filter);

                conn = GetConnection(qlmContext);

                // Replace # with '
                if (conn.ConnectionString.Contains(SpecialLiteralMarker))
                {
                    filter = filter.Replace('#', '\'');
                }

                string warningMessage;
                filter = IsDbUtils.ProcessFilter(filter, QlmWebService.Properties.Settings.Default.safeLiteral, QlmWebService.Properties.Settings.Default.fixDateFormat, out warningMessage);
                if (!String.IsNullOrEmpty(warningMessage))
                {
                    LogEvent(qlmContext,
                        AppName,
                        5270,
                        QlmEventType.Warning,
                        "QlmWebService.GetDataSetProtected",
                        string.Empty,
                        warningMessage);
                }

                var msg = String.Format(@"Get data. Filter: {0} - Table: {1}", 
                    filter, 
                    table);
                
                LogEvent(qlmContext,
                    AppName,
                    1425,
                    QlmEventType.Verbose,
                    "QlmWebService.GetDataSetProtected",
                    string.Empty,
                    msg);

                dataSet = QlmServerUtils.QlmDbUtils.GetDataSet(
                    qlmContext,
                    conn, 
                    table, 
                    filter,
                    maxRecords, 
                    distinctFieldValue, 
                    uniqueIDField);
            }
            catch (Exception ex)
            {
                    var eventMessage = QlmStringUtils.SafeFormat(
                        @"Exception occurred in QlmLicenseService.rest. Filter: {0} - {1}",
                        filter,
                        ex.ToString());

                    LogEvent(qlmContext,
                        AppName,
                        390,
                        QlmEventType.Error,
                        "QlmWebService.GetDataSetProtected",
                        string.Empty,
                        eventMessage);

                    qlmResult.WriteError(ex, string.Format(GetResource("LicenseServiceError.ERR")), 3000);
            }
            finally
            {
                if (conn != null)
                    conn.SafeClose();
            }

            return dataSet;
        }

        /// <summary>
        /// This method fetches a diff gram and returns the rows and dataset.
        /// </summary>
        /// <param name="qlmContext">Qlm context - QLM C# web service only</param>
        /// <param name="table">Table name</param>
        /// <param name="filter">Filter to apply</param>
        /// <param name="result">Result XML</param>
        /// <returns>Returns the number of rows and data set corresponding to the input parameters</returns>
        internal static int GetCountedDataSet(
               QlmServerHelper.QlmContext qlmContext,
               string table,
               string filter,
               int maxRecords,
               string distinctFieldValue,
               string uniqueIDField,
               Brilanor.IsResult qlmResult,
               ref string dataSet,
               out string result)
        {
            int rows = 0;

            dataSet = string.Empty;
            result = string.Empty;

            try
            {
                var loadedDataSet = GetFilteredDataSet(
                    qlmContext,
                    table, 
                    filter,
                    maxRecords, 
                    distinctFieldValue, 
                    uniqueIDField,
                    qlmResult);

                // If an unexpected error did occur, return
                if (loadedDataSet == null)
                    return rows;

                if (loadedDataSet.Tables.Count > 0)
                {
                    rows = loadedDataSet.Tables[0].Rows.Count;

                    // Added for debug
                    //
                    string msg = String.Format("rows: {0}", rows);
                    LogEvent(qlmContext,
                        "QlmWebService",
                        1530,
                        QlmEventType.Verbose,
                        "QlmWebService.rest",
                        string.Empty,
                        msg);
                }

                dataSet = ConvertDataSetToString(qlmContext, loadedDataSet, QlmWebService.Properties.Settings.Default.processDateInGetDataSet);

                qlmResult.WriteResult(String.Format(GetResource("LicenseServiceSuccess.MSG"), filter));
            }
            catch (Exception ex)
            {
                var eventMessage = QlmStringUtils.SafeFormat(
                    @"Exception occurred in QlmLicenseService.rest. Filter: {0} - {1}",
                    filter,
                    ex.ToString());

                LogEvent(qlmContext,
                    "QlmWebService",
                    390,
                    QlmEventType.Error,
                    "QlmWebService.rest",
                    string.Empty,
                    eventMessage);

                qlmResult.WriteError(ex, string.Format(GetResource("LicenseServiceError.ERR")), 3000);
            }

            return rows;
        }

        public static int GetDataSetEx(
            QlmServerHelper.QlmContext qlmContext, 
            string eTable, 
            string filter,
            int maxRecords, 
            string distinctFieldValue, 
            string uniqueIDField, 
            ref string dataSet,
            out string result)
        {
            string adminEncryptionKey;
            string table = string.Empty;

            string errorMessage = string.Empty;
            EServerErrorCode qlmErrorCode;
            
            int rows = 0;

            dataSet = string.Empty;
            result = string.Empty;
            var qlmResult = new Brilanor.IsResult();

            try
            {
                qlmResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads

                adminEncryptionKey = GetAdminEncryptionKey();
                if (!ValidateRequest(qlmContext, eTable, adminEncryptionKey, "GetDataSet", ref table, ref errorMessage, out qlmErrorCode))
                {
                    qlmResult.WriteError(errorMessage, (int)qlmErrorCode);
                    return rows;
                }

                rows = GetCountedDataSet(
                    qlmContext, 
                    table, 
                    filter, 
                    maxRecords,
                    distinctFieldValue, 
                    uniqueIDField, 
                    qlmResult,
                    ref dataSet, 
                    out result);
            }
            catch (Exception ex)
            {
                var eventMessage = QlmStringUtils.SafeFormat(
                    @"Exception occurred in QlmLicenseService.rest. Filter: {0} - {1}",
                    filter,
                    ex.ToString());

                LogEvent(qlmContext,
                    "QlmWebService",
                    390,
                    QlmEventType.Error,
                    "QlmWebService.GetDataSetEx",
                    string.Empty,
                    eventMessage);

                qlmResult.WriteError(ex, string.Format(GetResource("LicenseServiceError.ERR")), 3000);
            }
            finally
            {
                qlmResult.WriteFullEndElement();
                result = qlmResult.GetResult();
            }

            return rows;
        }

        /// <summary>
        /// This method returns a compressed dataset <see cref="DataSet"/> corresponding to the input parameters
        /// </summary>
        /// <param name="qlmContext">Qlm context - QLM C# web service only</param>
        /// <param name="eTable">Table name</param>
        /// <param name="filter">Filter to apply</param>
        /// <param name="compressedDataSet">Output compressed dataSet represented as an array of bytes</param>
        /// <param name="result">Result XML</param>
        public static void GetCompressedDataSet(
            QlmServerHelper.QlmContext qlmContext,
            string eTable, 
            string filter, 
            ref byte[] compressedDataSet, 
            out string result)
        {
            GetCompressedDataSetEx(qlmContext, eTable, filter, -1, ref compressedDataSet, out result);
        }

        /// <summary>
        /// This method returns a compressed dataset <see cref="DataSet"/> corresponding to the input parameters
        /// </summary>
        /// <remarks> 
        /// This method is a vestige of the C++ QLM web service which treated
        /// QLM/Analytics database backup tables differently than other tables.
        /// Backup tables were returned as text and other tables compressed.
        /// </remarks>
        /// <param name="qlmContext">Qlm context - QLM C# web service only</param>
        /// <param name="eTable">Table name</param>
        /// <param name="filter">Filter to apply</param>
        /// <param name="maxRecords">Maximum number of records to return</param>
        /// <param name="compressedDataSet">Output compressed dataSet represented as an array of bytes</param>
        /// <param name="result">Result XML</param>
        public static void GetTableDataForBackup(
            QlmServerHelper.QlmContext qlmContext,
            string eTable, 
            string filter,
            int maxRecords,
            ref byte[] compressedDataSet, 
            out string result)
        {
            result = string.Empty;

            var dataTransferLocally = GetServerProperty(qlmContext, KEY_DATA_TRANSFER_LOCALLY, true);
            if (dataTransferLocally)
            {
                GetCompressedDataSetEx(qlmContext, eTable, filter, maxRecords, ref compressedDataSet, out result);
                return;
            }

            var qlmResult = new Brilanor.IsResult();
 
            qlmResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads
            qlmResult.WriteError("Application error");
            qlmResult.WriteFullEndElement();
            result = qlmResult.GetResult();
        }

        /// <summary>
        /// This method returns a compressed dataset <see cref="DataSet"/> corresponding to the input parameters
        /// </summary>
        /// <param name="qlmContext">Qlm context - QLM C# web service only</param>
        /// <param name="eTable">Table name</param>
        /// <param name="filter">Filter to apply</param>
        /// <param name="maxRecords">Maximum number of records to return</param>
        /// <param name="compressedDataSet">Output compressed dataSet represented as an array of bytes</param>
        /// <param name="result">Result XML</param>
        public static void GetCompressedDataSetEx(
            QlmServerHelper.QlmContext qlmContext,
            string eTable, 
            string filter, 
            int maxRecords,
            ref byte[] compressedDataSet, 
            out string result)
        {
            string rawDataSet = string.Empty;

            LogEvent(qlmContext,
                "QlmWebService",
                5015,
                QlmEventType.Verbose,
                "QlmWebService.GetCompressedDataSetEx",
                string.Empty,
                "Retrieving data before data transfer.");

            // We can't return the datatable straightway which will reopen the hole to SQL injection.
            GetDataSetEx(qlmContext, eTable, filter, maxRecords, string.Empty, string.Empty, ref rawDataSet, out result);

            LogEvent(qlmContext,
                "QlmWebService",
                5020,
                QlmEventType.Verbose,
                "QlmWebService.GetCompressedDataSetEx",
                string.Empty,
                "Compressing data before data transfer.");

            compressedDataSet = IsUtils.IsMiscPT.CompressData(rawDataSet);

            LogEvent(qlmContext,
                "QlmWebService",
                5025,
                QlmEventType.Verbose,
                "QlmWebService.GetCompressedDataSetEx",
                string.Empty,
                "Compressed data length after transfer: " + compressedDataSet.Length);
        }

        internal static string ConvertDataSetToString(QlmServerHelper.QlmContext qlmContext, DataSet ds, bool processXml)
        {
            return BuildDataXmlWithSettings(qlmContext, ds, null, processXml);
        }
        #endregion Private Methods <---
    } // end class
} // end namespace
