/*
 * Serves several administrative and licensing requests for the REST service: bulk upgrade of the
 * property definitions stored on license keys, license status checks, a lookup of activation-log
 * rows for one key and computer, a raw table read, a configured version text, and customer lookups
 * by email or ID. UpgradeProductProperties and GetMultipleActivationsKeyLicenseInfo both resolve a
 * product through QlmDbUtils.FindProduct from a version, then write or read rows through table
 * adapters or ReadDataSet. ValidateLicense and GetServerErrorCodeFromStatus read the same status
 * flags from ValidateLicenseStatus: one turns them into a yes/no verdict and a trial flag, the
 * other into an EServerErrorCode. Each database access builds its own adapter from
 * GetConnectionString, so no connection is shared between methods.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;

using QlmLicenseLib;
using QlmServerUtils;
using QlmServerHelper;
using QRCoder;
using ZallaTra;
using IsUtils;
using CalneLio;

namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {
        /// <summary>
        /// Rewrites the Properties column of license keys from the definitions of the product each
        /// key belongs to. It returns the XML response through response, which the finally block
        /// always sets, even after a failed validation or an exception. The response reports how
        /// many records were updated, summed from the counts that UpdateProductProperties returns.
        /// A productID, majorVersion or minorVersion of -1 means each row's own value is used
        /// instead of one fixed value.
        /// </summary>
        public static void UpgradeProductProperties(QlmContext qlmContext, string eFilter, string activationKey, int productID, int majorVersion, int minorVersion, out string response)
        {
            CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter licTA = null;
            string logMsg = null;
            DataView dv = null;
            string svr = null;

            response = string.Empty;
            Brilanor.IsResult result = new Brilanor.IsResult();
            string encryptedKey = string.Empty;
            long upgradedRecords = 0;

            try
            {
                result.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads
                string errorMessage = string.Empty;

                // ValidateRequest checks the caller against the admin encryption key and fills
                // encryptedKey, which is then logged, used as the row filter and written to the
                // audit trail. On failure the error is written and the method returns; the finally
                // block still closes the root element and sets response.
                if (!ValidateRequest(qlmContext, eFilter, GetAdminEncryptionKey(), "UpgradeProductProperties", ref encryptedKey, ref errorMessage, out QlmLicenseLib.EServerErrorCode errorCode))
                {
                    result.WriteError(errorMessage, (int)errorCode);
                    return;
                }

                LogEvent(qlmContext, "UpgradeProductProperties", 9530, QlmLicenseLib.QlmEventType.Information, "UpgradeProductProperties", string.Empty, $"ProductID: {productID}, MajorVersion {majorVersion}, MinorVersion: {minorVersion}, Admin Encrypted Key: {encryptedKey}");

                licTA = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                // The connection string must be set before GetData or GetDataByActivationKey runs,
                // or the adapter has no database to query.
                licTA.Connection.ConnectionString = GetConnectionString();
                CalneLio.LicenseKeysDs.LicenseKeysDataTable licDT = null;

                // A null or empty activationKey selects every license key; otherwise only the rows
                // for that key are loaded.
                if (string.IsNullOrEmpty(activationKey))
                {
                    licDT = licTA.GetData();
                }
                else
                {
                    licDT = licTA.GetDataByActivationKey(activationKey);
                }

                if (licDT != null && licDT.Rows.Count > 0)
                {
                    LogEvent(qlmContext, "UpgradeProductProperties", 9531, QlmLicenseLib.QlmEventType.Information, "UpgradeProductProperties", string.Empty, $"{licDT.Rows.Count} license keys with unknown product properties");

                    dv = new DataView(licDT);
                    // Only the rows that pass this filter text are processed, so dv.Count may be
                    // lower than the count logged just above.
                    dv.RowFilter = encryptedKey;
                    LogEvent(qlmContext, "UpgradeProductProperties", 9532, QlmLicenseLib.QlmEventType.Information, "UpgradeProductProperties", string.Empty, $"{dv.Count} compatible license keys for upgrade");

                    foreach (DataRowView drv in dv)
                    {
                        CalneLio.LicenseKeysDs.LicenseKeysRow licRow = (CalneLio.LicenseKeysDs.LicenseKeysRow)drv.Row;
                        int productIdFilter = productID;

                        // With productID -1 each row keeps its own product ID. With, for example,
                        // 7, every row is matched against product 7.
                        if (productID == -1)
                        {
                            productIdFilter = licRow.ProductID;
                        }

                        int majorVersionFilter = majorVersion;
                        int dbMajorVersion = -1;

                        if (majorVersion == -1)
                        {
                            // TryParse leaves 0 when the text does not parse. So row "5" gives
                            // filter 5 and row "abc" gives filter 0, because both are greater than
                            // -1.
                            int.TryParse(licRow.MajorVersion, out dbMajorVersion);
                            if (dbMajorVersion > majorVersionFilter)
                            {
                                majorVersionFilter = dbMajorVersion;
                            }
                        }

                        int minorVersionFilter = minorVersion;
                        int dbMinorVersion = -1;

                        if (minorVersion == -1)
                        {
                            int.TryParse(licRow.MinorVersion, out dbMinorVersion);
                            if (dbMinorVersion > minorVersionFilter)
                            {
                                minorVersionFilter = dbMinorVersion;
                            }
                        }

                        // A row whose product and version are not found is only logged. It is not
                        // updated and is not counted in upgradedRecords.
                        QlmProduct qlmProd = QlmDbUtils.FindProduct(qlmContext, productIdFilter, majorVersionFilter, minorVersionFilter);

                        if (qlmProd == null)
                        {
                            LogEvent(qlmContext, "UpgradeProductProperties", 5410, QlmLicenseLib.QlmEventType.Error, "UpgradeProductProperties", string.Empty, $"There is no Product ID {productIdFilter} with Version {majorVersionFilter}.{minorVersionFilter} in the database.");
                        }
                        else
                        {
                            LogEvent(qlmContext, "UpgradeProductProperties", 9533, QlmLicenseLib.QlmEventType.Verbose, "UpgradeProductProperties", string.Empty, $"Upgrading product {qlmProd.FullName} ");

                            if (qlmProd.ProductProperties.Count > 0)
                            {
                                LogEvent(qlmContext, "UpgradeProductProperties", 9534, QlmLicenseLib.QlmEventType.Verbose, "UpgradeProductProperties", string.Empty, $"Updating empty properties for activationKey: {licRow.ActivationKey}");

                                // This XML is written as-is only when the row has no stored
                                // properties; the merge branch replaces it with a serialized,
                                // merged set.
                                svr = qlmProd.ProductProperties.XmlValue;

                                if (licRow.IsPropertiesNull())
                                {
                                    upgradedRecords += licTA.UpdateProductProperties(svr, licRow.ActivationKey);
                                }
                                else
                                {
                                    // we should take the definitions from the license and merge them with the product definitions.
                                    QlmProductProperties pp = new QlmProductProperties(licRow.Properties);

                                    // The license's properties are merged into the product's
                                    // property set and the result is serialized from that set, so
                                    // the product definitions decide the structure written back.
                                    qlmProd.ProductProperties.MergeProperties(pp, true);
                                    svr = qlmProd.ProductProperties.Serialize();

                                    LogEvent(qlmContext, "UpgradeProductProperties", 9535, QlmLicenseLib.QlmEventType.Verbose, "UpgradeProductProperties", string.Empty, $"Merging license properties of activationKey: {licRow.ActivationKey} with product properties: {svr}");

                                    upgradedRecords += licTA.UpdateProductProperties(svr, licRow.ActivationKey);
                                }
                            }
                            else
                            {
                                LogEvent(qlmContext, "UpgradeProductProperties", 5415, QlmLicenseLib.QlmEventType.Verbose, "UpgradeProductProperties", string.Empty, $"The specified product, ID {productIdFilter}, Version {majorVersionFilter}.{minorVersionFilter}, does not have product properties.");
                                // A product without properties still updates the row, clearing its
                                // properties to an empty string, and the row counts toward
                                // upgradedRecords.
                                upgradedRecords += licTA.UpdateProductProperties(string.Empty, licRow.ActivationKey);
                            }
                        }
                    }
                }

                // The format text is passed through GetResource, so the {0} placeholder must
                // survive whatever text it returns.
                string resultMsg = string.Format(GetResource("Number of updated records: {0}"), upgradedRecords);
                result.WriteResult(resultMsg);
                logMsg = string.Format("Number of updated records: {0}. Filter: {1}", upgradedRecords, encryptedKey);
                // The audit entry records both the update count and the filter that selected the
                // rows.
                WriteAuditTrail(qlmContext, logMsg, GetCallingUser(qlmContext), QlmAuditTrailMgr.EAuditTrailIdentifier.Server_ProductProperties_Upgraded);
                LogEvent(qlmContext, "UpgradeProductProperties", 9536, QlmLicenseLib.QlmEventType.Information, "UpgradeProductProperties", string.Empty, logMsg);

                return;
            }
            catch (Exception e)
            {
                // Any exception ends the loop. The caller gets error code 3000 with the exception
                // message instead of an update count.
                logMsg = "An unknown error occurred while performing this operation: " + e.Message;
                LogEvent(qlmContext, "UpgradeProductProperties", 5909, QlmLicenseLib.QlmEventType.Error, "UpgradeProductProperties", string.Empty, logMsg);
                result.WriteError(logMsg, 3000);
                return;
            }
            finally
            {
                // Closes the root element opened first in the try block, so the response is
                // complete XML on every exit path.
                result.WriteFullEndElement();
                response = result.GetResult();
            }
        }

        /// <summary>
        /// Decides whether a license is valid from the bit flags returned by ValidateLicenseStatus,
        /// and sets isTrial when flag 4 is present. Example: status 68 (4|64) with a stored expiry
        /// date tomorrow gives true and isTrial true. The same status with no stored date gives
        /// false and an expired-trial message. Any exception is logged and rethrown as a plain
        /// Exception carrying the message.
        /// </summary>
        public static bool ValidateLicense(
          QlmContext qlmContext, QlmLicense license, QlmKeysManager keysManager, string licenseKey,
          string computerID, bool ignoreVersion, DateTime dtDbExpiryDate, out bool isTrial, ref string errorMessage)
        {
            bool isValid = false;
            bool noDbExpiryDate = false;
            int validationStatus = 0;
            isTrial = false;
            try
            {
                LogEvent(qlmContext, "QlmLicenseServiceRest", 9860, QlmLicenseLib.QlmEventType.Verbose, "ValidateLicense", string.Empty, $"validate license {licenseKey} computerID {computerID} ignore version {ignoreVersion} expiry date {dtDbExpiryDate.ToString(System.Globalization.CultureInfo.InvariantCulture)}");

                // IsDate.MinAspValue marks a license with no expiry date in the database;
                // ValidateLicenseStatus is told so through noDbExpiryDate.
                noDbExpiryDate = dtDbExpiryDate == IsUtils.IsDate.MinAspValue;
                // errorMessage is passed as out here, so any text the caller placed in it is
                // replaced.
                validationStatus = ValidateLicenseStatus(qlmContext, license, keysManager, licenseKey, computerID, true, noDbExpiryDate, out errorMessage);

                // With ignoreVersion, flag 32 alone makes the license valid, even if other
                // rejecting flags are also set.
                if (ignoreVersion && IsUtils.IsMiscPT.CompareFlag(validationStatus, 32))
                {
                    isValid = true;
                    LogEvent(qlmContext, "QlmLicenseServiceRest", 9865, QlmLicenseLib.QlmEventType.Verbose, "ValidateLicense", string.Empty, "validate license, ignore  version, activation key for wrong version");
                }
                else if (!IsUtils.IsMiscPT.CompareFlag(validationStatus, 8) && (!IsUtils.IsMiscPT.CompareFlag(validationStatus, 16) && (!IsUtils.IsMiscPT.CompareFlag(validationStatus, 32) && (!IsUtils.IsMiscPT.CompareFlag(validationStatus, 256) && !IsUtils.IsMiscPT.CompareFlag(validationStatus, 128)))))
                {
                    // Reached only when none of flags 8, 16, 32, 128 and 256 is set. Without flag
                    // 4 the license is valid outright.
                    if (IsUtils.IsMiscPT.CompareFlag(validationStatus, 4))
                    {
                        isTrial = true;
                        LogEvent(qlmContext, "QlmLicenseServiceRest", 9870, QlmLicenseLib.QlmEventType.Verbose, "ValidateLicense", string.Empty, "validate license, not expired");
                        if (IsUtils.IsMiscPT.CompareFlag(validationStatus, 64))
                        {
                            // With flags 4 and 64 both set, the license stays valid only when a
                            // real expiry date is stored and is later than the local current time.
                            if (dtDbExpiryDate != IsUtils.IsDate.MinAspValue && dtDbExpiryDate > DateTime.Now)
                            {
                                isValid = true;
                                LogEvent(qlmContext, "QlmLicenseServiceRest", 9875, QlmLicenseLib.QlmEventType.Verbose, "ValidateLicense", string.Empty, "validate license, subscription license expiration date prior to today s date");
                            }
                            else
                            {
                                // The message resource receives the key and the date formatted as
                                // MM/dd/yyyy in the invariant culture, so the date text does not
                                // vary with server locale.
                                errorMessage = string.Format(GetResource("Trial License Expired"), licenseKey, dtDbExpiryDate.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                                LogEvent(qlmContext, "QlmLicenseServiceRest", 9880, QlmLicenseLib.QlmEventType.Verbose, "ValidateLicense", string.Empty, errorMessage);
                            }
                        }
                        else
                            isValid = true;
                    }
                    else
                        isValid = true;
                }
            }
            catch (Exception e)
            {
                // The message includes errorMessage, so text set by ValidateLicenseStatus before
                // the failure is kept in the log and the rethrown exception.
                string message = string.Format("validate license {0}, error: An exception occurred: {1} {2}", licenseKey, e.Message, errorMessage);
                LogEvent(qlmContext, "QlmLicenseServiceRest", 415, QlmLicenseLib.QlmEventType.Error, "ValidateLicense", string.Empty, message);
                throw new Exception(message);
            }
            return isValid;
        }

        /// <summary>
        /// Maps the same status flags to a server error code, checked in order so the first match
        /// wins. Example: status 40 (8|32) gives License_NotValid, not the wrong-version code.
        /// Status 4 alone gives NoError, and 68 (4|64) gives License_Expired without checking any
        /// date.
        /// </summary>
        public static EServerErrorCode GetServerErrorCodeFromStatus(int status)
        {
            EServerErrorCode serverErrorCode = EServerErrorCode.NoError;

            if (IsUtils.IsMiscPT.CompareFlag(status, 8) || IsUtils.IsMiscPT.CompareFlag(status, 16) || 
                IsUtils.IsMiscPT.CompareFlag(status, 256) || IsUtils.IsMiscPT.CompareFlag(status, 128))
            {
                serverErrorCode = EServerErrorCode.License_NotValid;
            }
            else if (IsUtils.IsMiscPT.CompareFlag(status, 32))
            {
                serverErrorCode = EServerErrorCode.License_ActivationKeyForWrongVersion;
            }
            else if (IsUtils.IsMiscPT.CompareFlag(status, 4) && IsUtils.IsMiscPT.CompareFlag(status, 64))
            {
                serverErrorCode = EServerErrorCode.License_Expired;
            }

            return serverErrorCode;
        }
        /// <summary>
        /// Looks up activation-log rows matching both the activation key and the computer ID and
        /// initializes licenseInfo from one of them. It returns false and leaves licenseInfo
        /// untouched when no row matches. On an exception it also returns false, with errorMsg set.
        /// </summary>
        private static bool GetMultipleActivationsKeyLicenseInfo(QlmContext qlmContext, string activationKey, string pcid, ref QlmLicenseLib.ILicenseInfo licenseInfo, ref string errorMsg, int majorVersion, int minorVersion)
        {
            bool ret = false;
            try
            {
                ZallaTraFactory.SqlSyntax sqlSyntax = ZallaTraFactory.SqlSyntax.Sql;
                // Only the exact server property value "msaccess" switches the WHERE syntax; any
                // other value keeps SQL syntax.
                if (GetServerProperty(qlmContext, "sqlSyntax", QlmWebService.Properties.Settings.Default.sqlSyntax) == "msaccess")
                    sqlSyntax = ZallaTraFactory.SqlSyntax.MsAccess;
                WelteVik sqlWhereBuilder = new WelteVik(sqlSyntax);

                // Both entries are joined with "and", so a row must match the key and the computer
                // ID together.
                sqlWhereBuilder.AddWhereEntry("ActivationKey", activationKey, "and", WelteVik.SqlType.SqlNVarChar);
                sqlWhereBuilder.AddWhereEntry("ComputerID", pcid, "and", WelteVik.SqlType.SqlNVarChar);
                string whereClause = sqlWhereBuilder.GetWhereClause();

                LogEvent(qlmContext, "QlmRestApi", 9185, QlmLicenseLib.QlmEventType.Information, "GetMultipleActivationsKeyLicenseInfo", string.Empty, whereClause);

                DataSet ds = new DataSet();

                // Errors from ReadDataSet are not caught there; they land in this method's catch
                // block and become errorMsg.
                ReadDataSet("qryActivationLog", whereClause, ds);

                // find license row in dataset.
                DataRowCollection rows = ds.Tables[0].Rows;
                if (rows.Count > 0)
                {
                    // A new LicenseInfo replaces the caller's object only when at least one row
                    // was found.
                    licenseInfo = new QlmLicenseLib.LicenseInfo();
                    // If several activation rows match the key and computer ID (one per product version
                    // when several versions may be on one system), the one of the version asked for is used, else the first.
                    DataRow versionRow = rows[0];
                    foreach (DataRow r in rows)
                    {
                        // A fresh license object per row lets FindProduct fill in that row's
                        // version from its ComputerKey before the version comparison.
                        QlmLicenseLib.QlmLicense keyLicense = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
                        if (QlmDbUtils.FindProduct(qlmContext, GetProductMgr(qlmContext), Convert.ToString(r["ComputerKey"]), pcid, keyLicense) != null && keyLicense.MajorVersion == majorVersion && keyLicense.MinorVersion == minorVersion)
                        {
                            versionRow = r;
                            break;
                        }
                    }
                    licenseInfo.Initialize(versionRow);
                    ret = true;
                }
            }
            catch (Exception e)
            {
                errorMsg = string.Format("Error in GetMultipleActivationsKeyLicenseInfo. {0}", e.Message);
                LogEvent(qlmContext, "QlmRestApi", 285, QlmLicenseLib.QlmEventType.Error, "GetMultipleActivationsKeyLicenseInfo", string.Empty, errorMsg);
            }

            return ret;
        }

        /// <summary>
        /// Runs a SELECT * on the named table or query, adding the filter as a WHERE clause only
        /// when it is non-empty, and fills ds. A null filter throws at filter.Length. Any error
        /// from the adapter reaches the caller, so the method returns true whenever it returns at
        /// all.
        /// </summary>
        public static bool ReadDataSet(string table, string filter, DataSet ds)
        {
            string sqlSelect = string.Empty;
            bool ret = false;

            if (filter.Length > 0)
                sqlSelect = $"Select * from {table} where {filter}";
            else
                sqlSelect = $"Select * from {table}";

            // The adapter type comes from ZallaTraFactory for the configured connection string;
            // Fill adds the result as a table in ds.
            DbDataAdapter dbDa = ZallaTraFactory.CreateDataAdapter(sqlSelect, GetConnectionString());

            dbDa.Fill(ds);
            ret = true;

            return ret;
        }

        /// <summary>
        /// Reads the "defaultOrganisationFieldValue" server property, falling back to the
        /// defaultQlmVersion setting, and returns "(Not Organized)" when the value is empty or not
        /// supported. Exceptions are swallowed, and the method then returns whatever ret held at
        /// that point.
        /// </summary>
        internal static string GetServerQlmVersion(QlmContext qlmContext)
        {
            string ret = "(Not Organized)";
            try
            {
                ret = GetServerProperty(qlmContext, "defaultOrganisationFieldValue", QlmWebService.Properties.Settings.Default.defaultQlmVersion);
                if (string.IsNullOrEmpty(ret))
                    ret = "(Not Organized)";
                else
                    if (!IsSupportedVersion(ret))
                {
                    // The log entry names the unsupported text before it is replaced by the
                    // default.
                    LogEvent(qlmContext, "GetNotOrganizedText", 9980, QlmLicenseLib.QlmEventType.Information, "GetNotOrganizedText", string.Empty, $"When organisations are displayed in the Licensing Station, the text / {ret} / should be changed.");
                    ret = "(Not Organized)";
                }
            }
            catch
            {
            }

            return ret;
        }

        #region Get Contact Info
        /// <summary>
        /// Lookup only; userRow is filled through the other overload, and a missing user gives its
        /// not-found return.
        /// </summary>
        public static int FindUserByEmail(string email, ref CalneLio.CustomersDs.CustomersRow userRow, Brilanor.IsResult isResult)
        {
            // Calls the other overload, with a default createUser value of false
            return FindUserByEmail(email, false, ref userRow, isResult);
        }
        /// <summary>
        /// Finds a customer by email and returns the user ID from QlmDbUtils, with -2 meaning no
        /// match. When createUser is true and the email is valid, it adds a customer and returns
        /// the new ID. Each call builds its own QlmContext from the connection string.
        /// </summary>
        public static int FindUserByEmail(string email, bool createUser, ref CalneLio.CustomersDs.CustomersRow userRow, Brilanor.IsResult isResult)
        {
            string errorMsg = string.Empty;
            QlmContext qlmContext = new QlmContext(GetConnectionString());
            int userID = QlmDbUtils.FindUserByEmail(qlmContext, email, ref userRow, ref errorMsg);
            bool userCreated = false;

            // Only -2 leads to creation or error reporting; any other value goes to the logging
            // branch below.
            if (userID == -2)
            {
                if (createUser)
                {
                    string createUserErrMsg;

                    // User record doesn't exist, but createUser is true. Need to create a new user
                    if (IsMiscPT.IsEmailAddress(email))
                    {
                        // The email is used as both first and last name, since nothing else is
                        // known about the new customer.
                        QlmCustomerInfo newUserInfo = new QlmCustomerInfo(
                            email, // firstName
                            email, // lastName
                            "", // middleInitial
                            "", // title
                            "", // company
                            "", // address
                            "", // cityTown
                            "", // stateProv
                            "", // zipCode
                            "", // country
                            "", // billingEmail
                            "", // emailAddress
                            "", // phone
                            "", // phoneExt
                            "", // fax
                            "", // users
                            true, 
                            false, 
                            -1,
                            "",
                            "",
                            "",
                            "");
                        bool userAdded;

                        userID = AddNewUser(qlmContext, newUserInfo, string.Empty, true, false, null, out userAdded, out createUserErrMsg);
                    }
                    else
                        createUserErrMsg = $"Unable to create a user record for the specified email, {email}. The email address is not valid.";

                    // A non-negative ID from AddNewUser counts as success and clears the lookup
                    // error. A failure is only logged and is not written to isResult.
                    if (userID >= 0)
                    {
                        errorMsg = string.Empty;
                        userCreated = true;
                        LogEvent(qlmContext, "FindUserByEmail", 11145, QlmLicenseLib.QlmEventType.Information, "FindUserByEmail", string.Empty, $"Successfully added new user, ID {userID} for email {email}");
                    }
                    else
                        LogEvent(qlmContext, "FindUserByEmail", 11150, QlmLicenseLib.QlmEventType.Error, "FindUserByEmail", string.Empty, $"Could not add user for email {email}: {createUserErrMsg}");
                }
                else
                {
                    // The lookup error is reported with code 200 only when a result writer was
                    // supplied and the lookup produced a message.
                    if (isResult != null && errorMsg.Length > 0)
                    {
                        isResult.WriteError(errorMsg, 200);
                        LogEvent(qlmContext, "FindUserByEmail", 9615, QlmLicenseLib.QlmEventType.Error, "FindUserByEmail", string.Empty, errorMsg);
                    }
                }
            }
            else
            {
                // Every return other than -2, including other negative values, is logged with the
                // returned ID.
                if (!userCreated)
                    LogEvent(qlmContext, "FindUserByEmail", 9620, QlmLicenseLib.QlmEventType.Information, "FindUserByEmail", string.Empty, $"FindUserByEmail returned {userID} for email {email}");
            }

            return userID;
        }

        /// <summary>
        /// Finds a user ID by email on a connection the caller supplies and owns, matching on the
        /// given field. Any lookup message is written to isResult with code 200 when one is
        /// supplied.
        /// </summary>
        private static int FindUserIdByEmailOnConnection(QlmContext qlmContext, DbConnection qlmConn, string fieldName, Brilanor.IsResult isResult, string email)
        {
            string errorMsg = string.Empty;
            int ret = QlmDbUtils.FindUserIDByEmail(qlmContext, qlmConn, fieldName, email, ref errorMsg);
            if (isResult != null && errorMsg.Length > 0)
                isResult.WriteError(errorMsg, 200);
            return ret;
        }

        /// <summary>
        /// Loads the customer with the given ID into userRow and returns true when found. userRow
        /// is reset to null first, so a false result always leaves it null.
        /// </summary>
        private static bool TryGetCustomerById(QlmContext qlmContext, int userID, ref CalneLio.CustomersDs.CustomersRow userRow)
        {
            bool ret = false;
            userRow = null;

            try
            {
                CalneLio.CustomersDsTableAdapters.CustomersTableAdapter customersTA = new CalneLio.CustomersDsTableAdapters.CustomersTableAdapter();
                customersTA.Connection.ConnectionString = GetConnectionString();
                CalneLio.CustomersDs.CustomersDataTable customerDT = customersTA.GetCustomerByID(userID);
                if (customerDT != null && customerDT.Rows.Count != 0)
                {
                    userRow = (CalneLio.CustomersDs.CustomersRow)customerDT.Rows[0];
                    ret = true;
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged under the name FindUserByID and turned into a false return
                // instead of being rethrown.
                LogEvent(qlmContext, "FindUserByID", 435, QlmLicenseLib.QlmEventType.Error, "FindUserByID", string.Empty, e.Message);
                ret = false;
            }

            return ret;
        }
        #endregion  // #region Get Contact Info
    }
}
