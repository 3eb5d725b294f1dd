/*
 * Static helpers for the license service read and write the license-key, product and database-info
 * tables through typed table adapters. Each adapter is pointed at the context's connection string
 * before use. Successful writes to database info set the shared Global.RefreshServerInfo or
 * Global.RefreshProducts flags. Failures are handled in one of three ways: the version and
 * product-info writers throw, the feature lookup, activation and truncate helpers log an event,
 * and the install query and connection-string check swallow the exception. The remaining helpers
 * parse a DataSet from XML, pick a text encoding from leading marker bytes, and map a null string
 * to empty.
 */
using Resources = QlmWebService.Properties.Resources;
using System;
using System.Linq;
using QlmWebService;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Common;
using QlmLicenseLib;
using Emails;
using QlmLicenseLib.MapPoints;
using QlmWebService.OAuth;
using QRCoder;
using System.Xml;
using IsUtils;
using System.Data;
using System.Net.NetworkInformation;
using Microsoft.AspNetCore.Http;
using QlmServerHelper;

namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        /// <summary>
        /// Undoes one activation for a key and returns true only when the update touched at least
        /// one row. An unknown key, or a key whose NumLicenses is zero or less, returns false
        /// without writing. Example: ActivationCount 3, AvailableLicenses 2, ReleaseCount 4 and
        /// incrementLicenses 1 are stored as 2, 3 and 5.
        /// </summary>
        private static bool ReleaseLicenseActivations(QlmServerHelper.QlmContext context, string activationKey, int incrementLicenses)
        {
            bool sqlResult = false;
            CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter tableAdapter = null;
            CalneLio.LicenseKeysDs.LicenseKeysDataTable keyLicense = null;
            int releaseCount = 0;
            int activationCount = 0;
            int numLicenses = 0;
            CalneLio.LicenseKeysDs.LicenseKeysRow keyInfo = null;
            int availableLicenses = 0;
            // One timestamp is taken so both date arguments of the update get the same value.
            DateTime utcNow = DateTime.Now;
            int sqlExecutedCount = 0;

            tableAdapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
            IsSql.IsSqlDatabase.UpdateConnection(tableAdapter.Connection, context.ConnectionString);
            keyLicense = tableAdapter.GetLicenseInfo(activationKey);
            if (keyLicense.Rows.Count > 0)
            {
                keyInfo = (CalneLio.LicenseKeysDs.LicenseKeysRow)keyLicense.Rows[0];
                // The decrement is computed from the row that was read, not applied inside the
                // SQL, so it is only correct for this read-then-write sequence.
                activationCount = keyInfo.ActivationCount - 1;
                availableLicenses = keyInfo.AvailableLicenses;
                releaseCount = keyInfo.ReleaseCount;
                numLicenses = keyInfo.NumLicenses;

                if (numLicenses > 0)
                {
                    availableLicenses += incrementLicenses;
                    releaseCount++;

                    sqlExecutedCount = tableAdapter.ReleaseMultipleActivationsLicenseKey(utcNow, releaseCount, utcNow, availableLicenses, activationCount, activationKey);
                    if (sqlExecutedCount > 0)
                    {
                        sqlResult = true;
                    }
                }
            }

            return sqlResult;
        }

        /// <summary>
        /// Records a new database version and moves the old one into a semicolon-separated history.
        /// If no info row exists yet, a row is inserted instead. Zero affected rows throws the
        /// "unable to connect" resource message.
        /// </summary>
        private static void UpdateDatabaseVersion(QlmServerHelper.QlmContext context, string version)
        {
            // Both sides are normalised with GetDbVersionNumber before comparing, so different
            // spellings of the same version count as equal.
            version = QlmServerUtils.QlmDbInfoProvider.GetDbVersionNumber(version);
            CalneLio.DbInfoDs.DbInfoRow dsRow = QlmRestService.QlmLicenseServiceRest.GetDbInfo(context);
            int executedCount = 0;

            if (dsRow is null)
            {
                CalneLio.DbInfoDsTableAdapters.DbInfoTableAdapter dbInfoTableAdapter = new CalneLio.DbInfoDsTableAdapters.DbInfoTableAdapter();
                IsSql.IsSqlDatabase.UpdateConnection(dbInfoTableAdapter.Connection, context.ConnectionString);

                executedCount = dbInfoTableAdapter.InsertDbVersion(0, version, DateTime.Now);

                if (executedCount > 0)
                {
                    QlmWebService.Global.RefreshServerInfo = true;
                    return;
                }

                throw new Exception(QlmRestService.QlmLicenseServiceRest.GetResource("ERROR_UNABLE_CONNECT_TO_DATABASE"));
            }

            string versionHistory = string.Empty;
            string dbVersion = dsRow.IsDbVersionNull() ? string.Empty : QlmServerUtils.QlmDbInfoProvider.GetDbVersionNumber(dsRow.DbVersion);

            if (version.Equals(dbVersion))
            {
                // Small optimization since version is the same
                return;
            }

            // A trailing ';' is trimmed so appending never produces ";;". Example: stored history
            // "1.0;" and stored version "2.0" with new version "3.0" gives history "1.0;2.0".
            string previousHistory = dsRow.IsDbVersionHistoryNull() ? string.Empty : dsRow.DbVersionHistory.TrimEnd(';');

            // When the stored version is blank, versionHistory stays empty and an empty history is
            // written.
            if (!string.IsNullOrEmpty(dbVersion))
            {
                if (string.IsNullOrEmpty(previousHistory))
                {
                    versionHistory = dbVersion;
                }
                else
                {
                    versionHistory = $"{previousHistory};{dbVersion}";
                }
            }

            CalneLio.DbInfoDsTableAdapters.DbInfoTableAdapter dbInfoTableAdapterUpdate = new CalneLio.DbInfoDsTableAdapters.DbInfoTableAdapter();
            IsSql.IsSqlDatabase.UpdateConnection(dbInfoTableAdapterUpdate.Connection, context.ConnectionString);
            executedCount = dbInfoTableAdapterUpdate.UpdateDbVersion(version, DateTime.Now, versionHistory);

            if (executedCount > 0)
            {
                QlmWebService.Global.RefreshServerInfo = true;
                return;
            }

            throw new Exception(QlmRestService.QlmLicenseServiceRest.GetResource("ERROR_UNABLE_CONNECT_TO_DATABASE"));
        }

        /// <summary>
        /// Stores the product version and update date in the database-info row, inserting the row
        /// if none exists. RefreshProducts is set first, so it stays set even when the write later
        /// throws.
        /// </summary>
        private static void SaveProductInfo(QlmServerHelper.QlmContext context, DateTime updatedUtcDate, string productVersion)
        {
            QlmWebService.Global.RefreshProducts = true;

            CalneLio.DbInfoDs.DbInfoRow dsRow = QlmRestService.QlmLicenseServiceRest.GetDbInfo(context);
            int executedCount = 0;

            if (dsRow is null)
            {
                CalneLio.DbInfoDsTableAdapters.DbInfoTableAdapter tableAdapter = new CalneLio.DbInfoDsTableAdapters.DbInfoTableAdapter();
                IsSql.IsSqlDatabase.UpdateConnection(tableAdapter.Connection, context.ConnectionString);

                executedCount = tableAdapter.InsertProductInfo(0, productVersion, updatedUtcDate);

                if (executedCount > 0)
                {
                    QlmWebService.Global.RefreshServerInfo = true;
                    return;
                }

                throw new Exception(QlmRestService.QlmLicenseServiceRest.GetResource("ERROR_UNABLE_UPDATE_DATABASE_PRODUCTS_TABLE"));
            }

            CalneLio.DbInfoDsTableAdapters.DbInfoTableAdapter tableAdapterUpdate = new CalneLio.DbInfoDsTableAdapters.DbInfoTableAdapter();
            IsSql.IsSqlDatabase.UpdateConnection(tableAdapterUpdate.Connection, context.ConnectionString);
            executedCount = tableAdapterUpdate.UpdateProductInfo(updatedUtcDate, productVersion);

            if (executedCount > 0)
            {
                QlmWebService.Global.RefreshServerInfo = true;
                return;
            }
            throw new Exception(QlmRestService.QlmLicenseServiceRest.GetResource("ERROR_UNABLE_UPDATE_DATABASE_PRODUCTS_TABLE"));
        }

        /// <summary>
        /// Runs the index-check query and, only when it returns no row, runs the database update
        /// script on the same command. Any exception is swallowed and the connection is always
        /// closed in finally.
        /// </summary>
        private static void RunInstallQueryAndClose(QlmServerHelper.QlmContext context)
        {
            DbConnection QlmConn = null;
            try
            {
                QlmConn = QlmRestService.QlmLicenseServiceRest.GetConnection(context);

                DbCommand qlmCommand = ZallaTra.ZallaTraFactory.CreateCommand(QlmConn);
                qlmCommand.CommandText = Resources.QlmResources.CONST_SQL_DB_INDEXES_CHECK;
                DbDataReader sqlDataReader = ZallaTra.ZallaTraFactory.ExecuteReader(qlmCommand);
                // The reader is closed on both branches; closing it before the update frees the
                // connection for the second command.
                if (!sqlDataReader.Read())
                {
                    sqlDataReader.Close();
                    qlmCommand.CommandText = Resources.QlmResources.CONST_SQL_DB_UPDATES;
                    qlmCommand.ExecuteNonQuery();
                }
                else
                {
                    sqlDataReader.Close();
                }
            }
            catch
            {
            }
            finally
            {
                if (!(QlmConn is null))
                {
                    QlmConn.Close();
                }
            }
        }

        /// <summary>
        /// Returns string.Empty for null and the same instance otherwise.
        /// </summary>
        private static string NullToEmpty(string str)
        {
            try
            {
                if (str is null) { return string.Empty; }
                return str;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes the Features value of a product version to the result writer. An unknown product
        /// version produces an INVALID_PARAMETER error naming the product. Exceptions are logged as
        /// event 2420 and written as an EXCEPTION result rather than thrown.
        /// </summary>
        private static void WriteProductFeatures(QlmServerHelper.QlmContext context, Brilanor.IsResult writer, string productName, int productID, int majorVersion, int minorVersion)
        {
            try
            {
                CalneLio.ProductsDsTableAdapters.ProductsTableAdapter tableAdapter = new CalneLio.ProductsDsTableAdapters.ProductsTableAdapter();
                IsSql.IsSqlDatabase.UpdateConnection(tableAdapter.Connection, context.ConnectionString);
                CalneLio.ProductsDs.ProductsDataTable productsTable = tableAdapter.GetProductInfo(productID, majorVersion, minorVersion);

                if (productsTable.Rows.Count <= 0)
                {
                    writer.WriteError(QlmRestService.QlmLicenseServiceRest.GetResource("ERROR_UNKNOWN_PRODUCT_VERSION") + QlmServerUtils.QlmProduct.ConstructProductString(productName, productID, majorVersion, minorVersion), Brilanor.ResultCode.INVALID_PARAMETER);
                    return;
                }

                string features = string.Empty;
                foreach (CalneLio.ProductsDs.ProductsRow dsRow in productsTable.Rows)
                {
                    // A null Features column becomes an empty string, so the writer always
                    // receives a non-null value.
                    features = dsRow.IsFeaturesNull() ? string.Empty : dsRow.Features;
                    break; // Ignore subsequent product rows, only returning features of first row
                }

                // Success
                writer.WriteResultEx("Features", features); // Use string directly instead of IsResultFeatures.RESULT_FEATURES since license client uses "Features" 
            }
            catch (Exception ex)
            {
                LogEvent(context, "GetProductInfo", 2420, QlmEventType.Error, "GetProductInfo failed", string.Empty, ex.ToString());
                writer.WriteError(ex, ex.ToString(), Brilanor.ResultCode.EXCEPTION);
            }
        }

        /// <summary>
        /// Loads a DataSet, schema and rows, from an XML string.
        /// </summary>
        private static System.Data.DataSet ParseDataSet(string dataSet)
        {
            System.Data.DataSet returnDs = new System.Data.DataSet();
            System.Xml.XmlReaderSettings xmlReaderSettings = new System.Xml.XmlReaderSettings();
            // CheckCharacters off lets characters outside the XML character range through instead
            // of failing the read.
            xmlReaderSettings.CheckCharacters = false;
            xmlReaderSettings.DtdProcessing = System.Xml.DtdProcessing.Parse;
            // With a null resolver, a DTD is parsed but external resources it references are not
            // fetched.
            xmlReaderSettings.XmlResolver = null;
            using (System.IO.StringReader stringReader = new System.IO.StringReader(dataSet))
            using (System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(stringReader, xmlReaderSettings))
            {
                returnDs.ReadXml(xmlReader);
            }

            return returnDs;
        }

        /// <summary>
        /// Activates a machine when a computer ID is given; an empty ID counts as activated without
        /// any call. The key row is then updated with a release count of 1 and the supplied
        /// availableLicenses, whatever the activation result. An exception is logged at Information
        /// level, and the method returns false if the activation call itself threw.
        /// </summary>
        private static bool ActivateMachineLicense(QlmServerHelper.QlmContext context, string activationKey, string computerID, string computerKey, string computerName, string userData, string ipAddress, int availableLicenses, int activationCount)
        {
            bool isActivated = false;

            try
            {
                DateTime utcDate = DateTime.Now;

                if (!string.IsNullOrEmpty(computerID))
                {
                    isActivated = QlmRestService.QlmLicenseServiceRest.ActivateMultipleActivationsKeyLicense(context, activationKey, computerID, computerKey, computerName, userData, ipAddress, QlmLicenseLib.ActivationType.UserActivation, IsUtils.IsBool.IsNotSet, string.Empty, -1, activationCount);
                }
                else
                {
                    isActivated = true;
                }

                CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter tableAdapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                IsSql.IsSqlDatabase.UpdateConnection(tableAdapter.Connection, context.ConnectionString);
                tableAdapter.ReleaseLicenseKey(utcDate, 1, utcDate, availableLicenses, activationKey);
            }
            catch (Exception ex)
            {
                LogEvent(context, "ActivateMultipleActivationKey", 2185, QlmEventType.Information, "ActivateMultipleActivationKey failed", string.Empty, ex.ToString());
            }

            return isActivated;
        }

        /// <summary>
        /// Picks an encoding from the leading bytes of the string after converting it to UTF-8. The
        /// checks run in order: UTF-7 "+/v", UTF-8 BOM, UTF-16 little-endian, UTF-16 big-endian,
        /// then UTF-32 big-endian. Anything else, including an empty string, falls back to ASCII.
        /// Example: "+/v8" yields bytes 2B 2F 76 38 and returns UTF7Encoding.
        /// </summary>
        public static System.Text.Encoding GetEncoding(string sbom)
        {
            byte[] sbomBytes = System.Text.Encoding.UTF8.GetBytes(sbom);

            if (sbomBytes.Length >= 3 && sbomBytes[0] == 0x2B && sbomBytes[1] == 0x2F && sbomBytes[2] == 0x76)
                return new System.Text.UTF7Encoding();

            // A string starting with U+FEFF encodes as EF BB BF here, so it selects UTF8Encoding
            // with its BOM enabled.
            if (sbomBytes.Length >= 3 && sbomBytes[0] == 0xEF && sbomBytes[1] == 0xBB && sbomBytes[2] == 0xBF)
                return new System.Text.UTF8Encoding(true);

            if (sbomBytes.Length >= 2 && sbomBytes[0] == 0xFF && sbomBytes[1] == 0xFE)
                return new System.Text.UnicodeEncoding(false, true);

            if (sbomBytes.Length >= 2 && sbomBytes[0] == 0xFE && sbomBytes[1] == 0xFF)
                return new System.Text.UnicodeEncoding(true, true);

            // The UTF-32 check needs four bytes and a leading zero before looking at the remaining
            // three.
            if (sbomBytes.Length >= 4 && sbomBytes[0] == 0x00)
                if (sbomBytes[1] == 0x00 && sbomBytes[2] == 0xFE && sbomBytes[3] == 0xFF )
                    return new System.Text.UTF32Encoding(true, true);

            return System.Text.Encoding.ASCII;
        }

        /// <summary>
        /// Truncates one table through the factory and logs event 2815 with the table name and
        /// error text on failure. It never throws for a failed truncate.
        /// </summary>
        private static void TruncateTable(QlmServerHelper.QlmContext context, DbConnection qlmConn, string table)
        {
            string errorMessage = string.Empty;
            bool sqlResult = ZallaTra.ZallaTraFactory.TruncateTable(qlmConn, table, out errorMessage);

            if (sqlResult == false)
            {
                LogEvent(context, "TruncateTable", 2815, QlmEventType.Information, "TruncateTable failed", string.Empty, string.Format("Failed to truncate table '{0}': {1}", table, errorMessage));
            }
        }

        /// <summary>
        /// Returns true only when the lower-cased connection string contains one of the listed file
        /// names. If fetching the connection string throws, the result is false.
        /// </summary>
        private static bool HasValidConnectionString()
        {
            string connStr = string.Empty;
            bool isValid = false;

            try
            {
                string[] paths = { "powerhouse.bak", @"persondb\powerhouse.bak" };

                connStr = QlmRestService.QlmLicenseServiceRest.GetConnectionString();

                foreach (string item in paths)
                {
                    if (connStr.ToLower().Contains(item))
                    {
                        isValid = true;
                        break;
                    }
                }
            }
            catch
            {
            }

            return isValid;
        }
    }
}
