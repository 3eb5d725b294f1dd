/*
 * Answers license questions for a server: it finds license records by activation key or computer
 * key, writes a license row's fields into a result object, reads whether a key is blocked, records
 * illegal computers and checks a caller's IP against a list of restricted countries. Raw SQL
 * lookups go through m_dbConnection, while table adapters, event logging and illegal-computer
 * inserts use the connection string and context held in m_qlmContext. The license-related
 * properties are derived from m_validator.license and fall back to neutral defaults when no
 * validator or license is present. Most methods catch their own exceptions, log them or drop them,
 * and return the default or partial values gathered so far.
 */
using System;
using System.Data;
using System.Data.Common;
using QlmLicenseLib;
using ZallaTra;
using QlmUtils;
using System.Globalization;
using CalneLio;
using CalneLio.LicenseInfoDsTableAdapters;
using CalneLio.LicenseKeysDsTableAdapters;
using Brilanor;
using Newtonsoft.Json.Linq;

namespace QlmServerUtils
{
    /// <summary>
    /// Summary description for FraudDetection.
    /// </summary>
    public partial class QlmFraudDetection
    {
        /// <summary>
        /// Event source name used by GetRegisteredComputersCount; IsCountryBlocked declares a local
        /// constant of the same name that hides it, and other methods pass the literal class name.
        /// </summary>
        private const string className = "QlmFraudDetection";

        /// <summary>
        /// Used by the hand-built SQL in GetProductAndUserID, GetBlockedStatus and
        /// IsPostgreSQLDatabase; the table adapters ignore it and use m_qlmContext.ConnectionString
        /// instead.
        /// </summary>
        private DbConnection m_dbConnection;
        private string m_url;
        private string m_encryptionKey;
        /// <summary>
        /// Starts as default(StatusValue), which is NotSet because NotSet is the first enum member.
        /// </summary>
        private QlmFraudDetection.StatusValue m_fraudDetectionResult;
        private bool m_licenseKeyValid;
        private int m_numCopiesInstalled;
        private int m_numberOfLicenses;
        private DataSet m_registeredComputersDataSet;
        /// <summary>
        /// Source of IsDemoLicense, LicenseType, LicenseStatus, DemoDuration and DemoExpiryDate;
        /// each of those checks both this field and its license for null before reading.
        /// </summary>
        private LicenseValidator m_validator;
        private LicenseValidator m_secondaryValidator;
        private QlmProduct m_product;
        private string m_licenseKeyValidationMessage;
        private string m_successImage;
        private string m_errorImage;
        private string m_warningImage;
        private string m_currentStatusImage;
        private string m_caller;
        private int m_loggingLevel;
        private bool m_forceActivation;
        private QlmProductMgr m_productMgr;
        private QlmServerPropertyMgr m_qlmServerPropertyMgr;
        /// <summary>
        /// Passed to every QlmDbUtils.LogEvent call and to QlmDbUtils.InsertIllegalComputer, and
        /// supplies the connection string for the table adapters.
        /// </summary>
        private QlmServerHelper.QlmContext m_qlmContext;

        /// <summary>
        /// Create a new fraud detection connected to a given server
        /// </summary>
        /// <param name="webServiceUrl">Url of the web service used to connect the fraud detection to its server</param>
        public QlmFraudDetection(QlmServerHelper.QlmContext qlmContext, string webServiceUrl, string communicationEncryptionKey, DbConnection dbConnection, QlmProductMgr productMgr, QlmServerPropertyMgr spMgr, int loggingLevel, string caller)
        {
            // String fields are set to empty first so the image and message properties return ""
            // rather than null when nothing has assigned them; m_caller is then replaced by the
            // caller argument, so a null argument leaves it null.
            m_licenseKeyValidationMessage = String.Empty;
            m_successImage = String.Empty;
            m_errorImage = String.Empty;
            m_warningImage = String.Empty;
            m_currentStatusImage = String.Empty;
            m_caller = String.Empty;
            // ForceActivation is on unless a caller turns it off.
            m_forceActivation = true;

            // The constructor only stores its dependencies; no query or validation runs until a
            // method is called.
            m_dbConnection = dbConnection;
            m_url = webServiceUrl;
            m_encryptionKey = communicationEncryptionKey;
            m_loggingLevel = loggingLevel;
            m_caller = caller;
            m_qlmContext = qlmContext;
            m_qlmServerPropertyMgr = spMgr;
            m_productMgr = productMgr;
        }


        #region Enums
        /// <summary>
        /// Identifies the different possible outputs of the license key verification process
        /// by the fraud detection system. Any code other than SuccessLicenseKeyValid indicates
        /// a failure.
        /// </summary>
        public enum StatusValue
        {
            /// <summary>
            /// The status has not been set.
            /// </summary>
            NotSet,
            /// <summary>
            /// One of the parameters necessary to the verification is missing.
            /// </summary>
            ErrorMissingArguments,
            /// <summary>
            /// The product is not referenced in the database.
            /// </summary>
            ErrorProductNotFound,
            /// <summary>
            /// The license key is invalid.
            /// </summary>
            ErrorLicenseKeyInvalid,
            /// <summary>
            /// The license key is valid for the requested product.
            /// </summary>
            SuccessLicenseKeyValid,
            /// <summary>
            /// Members are numbered by position, so these three follow SuccessLicenseKeyValid
            /// (ErrorKeyRevoked is 5, ErrorLicenseExpired is 7); adding members at the end keeps
            /// stored or transmitted numbers stable, inserting earlier shifts them.
            /// </summary>
            ErrorKeyRevoked,
            ErrorKeyNotFound,
            ErrorLicenseExpired,
        }
        #endregion

        /// <summary>
        /// Returns the status of the last fraud detection
        /// </summary>
        public QlmFraudDetection.StatusValue Status
        {
            get
            {
                // Returns NotSet until a value is assigned to m_fraudDetectionResult.
                return m_fraudDetectionResult;
            }
        }

        /// <summary>
        /// Gets or sets the image shown on success
        /// </summary>
        public string SuccessImage
        {
            get
            {
                return m_successImage;
            }
            set
            {
                m_successImage = value;
            }
        }

        /// <summary>
        /// Gets or sets the image shown on error
        /// </summary>
        public string ErrorImage
        {
            get
            {
                return m_errorImage;
            }
            set
            {
                m_errorImage = value;
            }
        }

        /// <summary>
        /// Gets or sets the image shown on warning
        /// </summary>
        public string WarningImage
        {
            get
            {
                return m_warningImage;
            }
            set
            {
                m_warningImage = value;
            }
        }

        /// <summary>
        /// Returns the image of the current status
        /// </summary>
        public string CurrentStatusImage
        {
            get
            {
                // Read-only; stays empty unless m_currentStatusImage is assigned elsewhere in the
                // class.
                return m_currentStatusImage;
            }
        }

        /// <summary>
        /// Returns true if the license key provided was valid
        /// </summary>
        public bool LicenseKeyValid
        {
            get
            {
                return m_licenseKeyValid;
            }
        }

        /// <summary>
        /// Returns a message containing information about the reason why the license key was not validated
        /// </summary>
        public string LicenseKeyValidationMessage
        {
            get
            {
                return m_licenseKeyValidationMessage;
            }
        }

        /// <summary>
        /// Returns the number of licenses associated to this key
        /// </summary>
        public int NumberOfLicenses
        {
            get
            {
                return m_numberOfLicenses;
            }
        }

        /// <summary>
        /// Returns the product name associated to this key
        /// </summary>
        public string ProductName
        {
            get
            {
                // With no product loaded the name is an empty string, never null.
                if (m_product != null)
                {
                    return m_product.Name;
                }
                else
                {
                    return String.Empty;
                }
            }
        }

        /// <summary>
        /// Returns the associated Product
        /// </summary>
        public QlmProduct Product
        {
            get
            {
                return m_product;
            }
        }

        /// <summary>
        /// After the process, returns a DataSet of the computers registered with this product. They are stored in the
        /// Computers table.
        /// </summary>
        public DataSet RegisteredComputersDataSet
        {
            get
            {
                return m_registeredComputersDataSet;
            }
        }


        /// <summary>
        /// Returns true if the license is a Demo local license
        /// </summary>
        public bool IsDemoLicense
        {
            get
            {
                // Uses ContainsFlags, so the result is true whenever the status and
                // LICENSESTATUS_DemoLocal are bit-subsets of one another, not only when the demo
                // bit is set.
                if (m_validator != null)
                {
                    if (m_validator.license != null)
                    {
                        ELicenseStatus status = m_validator.license.GetStatus();

                        return ContainsFlags((int)status, QlmLicenseLib.QlmConstants.LICENSESTATUS_DemoLocal);
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Returns the license type
        /// </summary>
        public QlmLicenseLib.ELicenseType LicenseType
        {
            get
            {
                // Unknown doubles as the answer for "no license loaded".
                if (m_validator != null)
                {
                    if (m_validator.license != null)
                    {
                        return m_validator.license.LicenseType;
                    }
                }

                return ELicenseType.Unknown;
            }
        }

        /// <summary>
        /// Returns the status of the license
        /// </summary>
        public int LicenseStatus
        {
            get
            {
                if (m_validator != null)
                {
                    if (m_validator.license != null)
                    {
                        // The raw ELicenseStatus flags as an int; 0 means either a license with no
                        // flags or no license at all, and callers cannot tell those apart.
                        return (int)m_validator.license.GetStatus();
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Returns the licence duration
        /// </summary>
        public int DemoDuration
        {
            get
            {
                if (m_validator != null)
                {
                    if (m_validator.license != null)
                    {
                        // Returns 0 when no validator or license is present.
                        return m_validator.license.Duration;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Returns the license expiry date
        /// </summary>
        public DateTime DemoExpiryDate
        {
            get
            {
                if (m_validator != null)
                {
                    if (m_validator.license != null)
                    {
                        // DateTime.MinValue marks "no license loaded", not a real expiry.
                        return m_validator.license.ExpiryDate;
                    }
                }

                return System.DateTime.MinValue;
            }
        }

        /// <summary>
        /// Get the number of license key currently installed
        /// </summary>
        public int NumCopiesInstalled
        {
            get
            {
                return m_numCopiesInstalled;
            }
        }

        public bool ForceActivation
        {
            get
            {
                return m_forceActivation;
            }
            set
            {
                m_forceActivation = value;
            }
        }

        /// <summary>
        /// Returns the first row of the qryLicenseInfo query for the activation key, or null when
        /// the table is null or empty; any further matching rows are ignored.
        /// </summary>
        private LicenseInfoDs.qryLicenseInfoRow GetLicenseDbInfo(QlmServerHelper.QlmContext a, string activationKey)
        {
            qryLicenseInfoTableAdapter obj = new qryLicenseInfoTableAdapter();
            // The adapter's connection string comes from the passed context, not from
            // m_dbConnection.
            obj.Connection.ConnectionString = a.ConnectionString;

            LicenseInfoDs.qryLicenseInfoDataTable dt = obj.GetLicenseInfo(activationKey);
            LicenseInfoDs.qryLicenseInfoRow dr = null;

            if (dt != null && dt.Rows.Count > 0)
            {
                dr = (LicenseInfoDs.qryLicenseInfoRow)dt.Rows[0];
            }

            return dr;
        }

        /// <summary>
        /// Copies each non-null column of the license row into the result under a fixed key such as
        /// "userEmail" or "numLicenses"; null columns are skipped, so a reader must treat a missing
        /// key as "no value".
        /// </summary>
        private void WriteLicenseInfoResult(QlmServerHelper.QlmContext a, IsResult a1, LicenseInfoDs.qryLicenseInfoRow masterRecordDbRow)
        {
            try
            {
                // A null row or a null result writer produces no output and no error.
                if (masterRecordDbRow != null && a1 != null)
                {
                    if (!masterRecordDbRow.IsCompanyNull())
                    {
                        a1.WriteUniqueResultEx("userCompany", masterRecordDbRow.Company);
                    }

                    if (!masterRecordDbRow.IsOrganizationNameNull())
                    {
                        a1.WriteUniqueResultEx("userOrganizationName", masterRecordDbRow.OrganizationName);
                    }

                    if (!masterRecordDbRow.IsFullNameNull())
                    {
                        a1.WriteUniqueResultEx("userFullName", masterRecordDbRow.FullName);
                    }

                    if (!masterRecordDbRow.IsEmailNull())
                    {
                        a1.WriteUniqueResultEx("userEmail", masterRecordDbRow.Email);
                    }

                    if (!masterRecordDbRow.IsProductIDNull())
                    {
                        // Numeric columns are written with ToString, e.g. a ProductID of 12
                        // becomes "12".
                        a1.WriteUniqueResultEx("productID", masterRecordDbRow.ProductID.ToString());
                    }

                    if (!masterRecordDbRow.IsProductNameNull())
                    {
                        a1.WriteUniqueResultEx("productName", masterRecordDbRow.ProductName);
                    }

                    if (!masterRecordDbRow.IsMajorVersionNull())
                    {
                        a1.WriteUniqueResultEx("majorVersion", masterRecordDbRow.MajorVersion);
                    }

                    if (!masterRecordDbRow.IsMinorVersionNull())
                    {
                        a1.WriteUniqueResultEx("minorVersion", masterRecordDbRow.MinorVersion);
                    }

                    if (!masterRecordDbRow.IsFeaturesNull())
                    {
                        a1.WriteUniqueResultEx("features", masterRecordDbRow.Features);
                    }

                    if (!masterRecordDbRow.IsSubscriptionDurationNull())
                    {
                        a1.WriteUniqueResultEx("duration", masterRecordDbRow.SubscriptionDuration.ToString());
                    }

                    if (!masterRecordDbRow.IsFloatingSeatsNull())
                    {
                        a1.WriteUniqueResultEx("floatingSeats", masterRecordDbRow.FloatingSeats.ToString());
                    }

                    if (!masterRecordDbRow.IsNumLicensesNull())
                    {
                        a1.WriteUniqueResultEx("numLicenses", masterRecordDbRow.NumLicenses.ToString());
                    }

                    if (!masterRecordDbRow.IsAvailableLicensesNull())
                    {
                        a1.WriteUniqueResultEx("availableLicenses", masterRecordDbRow.AvailableLicenses.ToString());
                    }

                    if (!masterRecordDbRow.IsActivationKeyNull())
                    {
                        a1.WriteUniqueResultEx("avkey", masterRecordDbRow.ActivationKey);
                    }

                    if (!masterRecordDbRow.IsUserData1Null())
                    {
                        a1.WriteUniqueResultEx("userData", masterRecordDbRow.UserData1);
                    }

                    if (!masterRecordDbRow.IsPropertiesNull())
                    {
                        a1.WriteUniqueResultEx("productProperties", masterRecordDbRow.Properties);
                    }

                    if (!masterRecordDbRow.IsOrderIDNull())
                    {
                        a1.WriteUniqueResultEx("orderID", masterRecordDbRow.OrderID);
                    }

                    if (!masterRecordDbRow.IsOrderStatusNull())
                    {
                        a1.WriteUniqueResultEx("orderStatus", masterRecordDbRow.OrderStatus);
                    }

                    if (!masterRecordDbRow.IsCommentNull())
                    {
                        a1.WriteUniqueResultEx("comment", masterRecordDbRow.Comment);
                    }

                    if (!masterRecordDbRow.IsGenericLicenseNull())
                    {
                        // Booleans are lower-cased, so True is written as "true" and False as
                        // "false".
                        a1.WriteUniqueResultEx("genericLicense", masterRecordDbRow.GenericLicense.ToString().ToLower());
                    }

                    if (!masterRecordDbRow.IsDisabledNull())
                    {
                        a1.WriteUniqueResultEx("disabled", masterRecordDbRow.Disabled.ToString().ToLower());
                    }

                    if (!masterRecordDbRow.IsLegacyKeyNull())
                    {
                        a1.WriteUniqueResultEx("legacyKey", masterRecordDbRow.LegacyKey);
                    }

                    if (!masterRecordDbRow.IsAffiliateIDNull())
                    {
                        a1.WriteUniqueResultEx("affiliateID", masterRecordDbRow.AffiliateID);
                    }

                    if (!masterRecordDbRow.IsReceiptIDNull())
                    {
                        a1.WriteUniqueResultEx("receiptID", masterRecordDbRow.ReceiptID);
                    }

                    if (!masterRecordDbRow.IsMaintenanceRenewalDateNull())
                    {
                        // The maintenance renewal date keeps seconds ("yyyy-MM-dd HH:mm:ss"),
                        // while the expiry, activation and release dates below stop at minutes;
                        // the invariant culture keeps the digits and separators independent of the
                        // server locale.
                        a1.WriteUniqueResultEx("maintenanceRenewalDate", masterRecordDbRow.MaintenanceRenewalDate.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
                    }

                    if (!masterRecordDbRow.IsSubscriptionExpiryDateNull())
                    {
                        a1.WriteUniqueResultEx("expiryDate", masterRecordDbRow.SubscriptionExpiryDate.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture));
                    }

                    if (!masterRecordDbRow.IsActivationDateNull())
                    {
                        a1.WriteUniqueResultEx("activationDate", masterRecordDbRow.ActivationDate.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture));
                    }

                    if (!masterRecordDbRow.IsReleaseDateNull())
                    {
                        a1.WriteUniqueResultEx("releaseDate", masterRecordDbRow.ReleaseDate.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture));
                    }

                    if (!masterRecordDbRow.IsLicenseModelNull())
                    {
                        a1.WriteUniqueResultEx("licenseModel", masterRecordDbRow.LicenseModel);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the copy at the failing column and is logged; keys already
                // written stay in the result.
                QlmDbUtils.LogEvent(a, "QlmFraudDetection", m_loggingLevel, 145, QlmLicenseLib.QlmEventType.Error, "WriteLicenseInfoResult", String.Empty, ex.Message);

            }
        }

        /// <summary>
        /// Loads the LicenseKeys row for the activation key and returns it, also splitting out the
        /// expiry date, maintenance date, features and seat counts; returns null when no row is
        /// found or the query fails.
        /// </summary>
        private LicenseKeysDs.LicenseKeysRow GetLicenseInfoFromDb(string activationKey, out DateTime expiryDate, out DateTime maintenancePlanDate, out string features, out int floatingSeatsInDb, out int numLicensesInDb)
        {
            // Out values start at these sentinels, so MinValue dates, an empty feature string or
            // -1 counts mean "not in the database" when the row is missing or the column is null.
            expiryDate = System.DateTime.MinValue;
            maintenancePlanDate = System.DateTime.MinValue;
            features = String.Empty;
            floatingSeatsInDb = -1;
            numLicensesInDb = -1;

            LicenseKeysDs.LicenseKeysRow row = null;

            try
            {
                LicenseKeysTableAdapter tableAdapter = new LicenseKeysTableAdapter();
                tableAdapter.Connection.ConnectionString = m_qlmContext.ConnectionString;

                LicenseKeysDs.LicenseKeysDataTable activationKeyDataTable = null;

                activationKeyDataTable = tableAdapter.GetLicenseInfo(activationKey);


                if (activationKeyDataTable != null && activationKeyDataTable.Rows.Count > 0)
                {
                    row = (LicenseKeysDs.LicenseKeysRow)activationKeyDataTable.Rows[0];

                    // A failure while reading the expiry column (a typed row throws when a null
                    // column is read) is swallowed, leaving expiryDate at MinValue while the
                    // remaining fields are still read.
                    try
                    {
                        if (!row.IsSubscriptionDurationNull())
                        {
                            expiryDate = row.SubscriptionExpiryDate;
                        }
                    }
                    catch
                    {
                    }

                    if (!row.IsMaintenanceRenewalDateNull())
                    {
                        maintenancePlanDate = row.MaintenanceRenewalDate;
                    }

                    if (!row.IsFeaturesNull())
                    {
                        features = row.Features;
                    }

                    if (!row.IsFloatingSeatsNull())
                    {
                        floatingSeatsInDb = row.FloatingSeats;
                    }

                    if (!row.IsNumLicensesNull())
                    {
                        numLicensesInDb = row.NumLicenses;
                    }
                }
            }
            catch (Exception ex)
            {
                // The log text includes the activation key; the out parameters keep whatever
                // values were set before the exception.
                QlmDbUtils.LogEvent(m_qlmContext, "QlmFraudDetection", m_loggingLevel, 145, QlmLicenseLib.QlmEventType.Error, "FraudDetection.GetLicenseInfoFromDb", m_caller, String.Format("Exception getting expiry dates for the license {0}. Error: {1}", activationKey, ex.Message));
            }

            return row;
        }

        /// <summary>
        /// Builds a message with the version used by the client and the latest version of a product
        /// </summary>
        private void SetCurrentVersion(QlmProduct prod, string qlmVersion)
        {
            string statusMessage = String.Empty;

            if (!String.IsNullOrEmpty(qlmVersion))
            {
                statusMessage = String.Format(QlmServerUtilsResources.UserVersion, qlmVersion);
            }

            if (!String.IsNullOrEmpty(prod.LatestVersion))
            {
                statusMessage += String.Format(QlmServerUtilsResources.LatestVersion, prod.LatestVersion);
            }
        }


        /// <summary>
        /// Inserts an illegal computer into the exchange database table.
        /// </summary>
        private void InsertIllegalComputer(int userID, string activationKey, string computerKey, string computerID,
                                            string computerName, string qlmVersion, string userAddress,
                                            string reason, EComputerType computerType, string clientVersion)
        {
            // See if we can still find some information on the user_id and product_id
            if (String.IsNullOrEmpty(activationKey))
            {
                // With no activation key, the key is passed by reference to a GetProductAndUserID
                // overload so it can be filled in from the computer ID or key before the record is
                // written.
                bool keyNotFound;
                GetProductAndUserID(ref activationKey, computerID, computerKey, true, true, out keyNotFound);
            }

            // The record is stamped with the current UTC time; userID is passed through as
            // received.
            QlmDbUtils.InsertIllegalComputer(m_qlmContext,
                                        userID,
                                        activationKey,
                                        computerKey,
                                        computerID,
                                        computerName,
                                        System.DateTime.UtcNow,
                                        qlmVersion,
                                        userAddress,
                                        reason,
                                        computerType,
                                        clientVersion);
        }

        /// <summary>
        /// True when the connection string contains either of the two PostgreSQL markers defined in
        /// QlmDbUtils; the match is on substrings, so any other text in the string is ignored.
        /// </summary>
        private bool IsPostgreSQLDatabase()
        {
            if (m_dbConnection.ConnectionString.IndexOf(QlmDbUtils.PostgresServerPath, 0) != -1 || m_dbConnection.ConnectionString.IndexOf(QlmDbUtils.NPGSQLPPostgresDataProvider, 0) != -1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Counts the rows of the dataset that have no value in the checked column
        /// </summary>
        private int GetRegisteredComputersCount(DataSet ds)
        {
            // Counts rows of the first table whose column named by WstCd.white is empty; for
            // example 3 rows with one filled value give 2.
            int thirdPartyUsers = 0;

            try
            {
                if ((ds == null) || (ds.Tables.Count == 0) || (ds.Tables[0].Rows.Count == 0))
                {
                    return 0;
                }

                foreach (DataRow r in ds.Tables[0].Rows)
                {
                    // A DBNull value converts to an empty string, so null and blank cells are both
                    // counted.
                    if (String.IsNullOrEmpty(r[WstCd.white].ToString()))
                    {
                        thirdPartyUsers++;
                    }
                }
            }
            catch (Exception ex)
            {
                // If the column is missing the first access throws, so the method logs the error
                // and returns the count reached so far, normally 0.
                QlmDbUtils.LogEvent(m_qlmContext, className, m_loggingLevel, (int)QlmLicenseLib.QlmEventLookup.FraudDetectionMethods, QlmLicenseLib.QlmEventType.Error, "FraudDetection.GetRegisteredComputersCount", m_caller, String.Format("Exception getting registered computers. Error: {0}", ex.Message));
            }

            return thirdPartyUsers;
        }

        /// <summary>
        /// Finds the license associated to the license key or to the computer key.
        /// The userID and the license counts are set when the license is found.
        /// </summary>
        private bool GetProductAndUserID(ref string activationKey, string computerKey, ref DataSet ds, ref int userID, ref int availableLicenses, ref int numberOfLicenses)
        {
            // Resolves a license from an activation key, or from a computer key when no activation
            // key is given, fills userID and the license counts, and leaves in ds the
            // generic-license data or null; the computer-key path finds the activation key and
            // then calls this method again with it.
            string selectCommandText = null, table = null;
            bool retValue = false;

            try
            {
                if (m_dbConnection == null)
                {
                    return false;
                }

                // Without either key there is nothing to search, so the out values are left
                // unchanged and false is returned.
                if (String.IsNullOrEmpty(activationKey) && String.IsNullOrEmpty(computerKey))
                {
                    return false;
                }

                if (!String.IsNullOrEmpty(activationKey))
                {
                    // Single quotes are doubled before being placed inside the SQL literal, e.g.
                    // O'Hara becomes O''Hara.
                    selectCommandText = String.Format("SELECT * FROM tl_generic_license WHERE key_str = '{0}' ", activationKey.Replace("'", "''"));
                    table = "SELECT * FROM tl_generic_license g inner join tl_license k on k.id = g.id ";
                    ds = QlmDbUtils.GetDataSet(m_qlmContext, m_dbConnection, table, selectCommandText);

                    // No generic-license match: the key is looked up as an ordinary license
                    // instead.
                    if (!HasRecords(ds))
                    {
                        table = "SELECT * FROM tl_license WHERE key_str = '{0}' ";
                        ds = QlmDbUtils.GetDataSet(m_qlmContext, m_dbConnection, table, selectCommandText);

                        if (HasRecords(ds))
                        {
                            // Success is reported as soon as a license row exists, even if reading
                            // its columns below fails.
                            retValue = true;

                            try
                            {
                                DataRow r = ds.Tables[0].Rows[0];
                                // These casts need integer, non-null columns; a DBNull or other
                                // type throws, the empty catch drops it, and the values already
                                // assigned stay set.
                                userID = (int)r["user_id"];
                                numberOfLicenses = (int)r["num_licenses"];
                                availableLicenses = (int)r["available_seats"];

                                // ds is kept only when the license row names a non-empty
                                // generic_license_id; otherwise it is cleared so the caller sees
                                // no generic license.
                                if (!r.IsNull("generic_license_id"))
                                {
                                    if (String.IsNullOrEmpty(r["generic_license_id"].ToString()))
                                    {
                                        ds = null;
                                    }
                                }
                                else
                                {
                                    ds = null;
                                }

                                retValue = true;
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        // A generic license was found: ds keeps the generic-license rows, and the
                        // counts are read separately from the matching license row.
                        retValue = true;
                        DataSet licenseDs = QlmDbUtils.GetDataSet(m_qlmContext, m_dbConnection, "SELECT * FROM tl_license WHERE key_str = '{0}' ", selectCommandText);

                        if (HasRecords(licenseDs))
                        {
                            try
                            {
                                DataRow r = licenseDs.Tables[0].Rows[0];
                                userID = (int)r["user_id"];
                                numberOfLicenses = (int)r["num_licenses"];
                                availableLicenses = (int)r["available_seats"];
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                else if (!String.IsNullOrEmpty(computerKey))
                {
                    // The computer key is searched as a seat entry; a match supplies the
                    // activation key for the normal lookup.
                    selectCommandText = string.Format("SELECT * FROM tl_computer_seat WHERE computer_key = '{0}' ", computerKey.Replace("'", "''"));
                    table = "SELECT * FROM tl_generic_license g inner join tl_license k on k.id = g.id ";
                    ds = QlmDbUtils.GetDataSet(m_qlmContext, m_dbConnection, table, selectCommandText);

                    if (!HasRecords(ds))
                    {
                        table = "SELECT * FROM tl_license WHERE key_str = '{0}' ";
                        ds = QlmDbUtils.GetDataSet(m_qlmContext, m_dbConnection, table, selectCommandText);
                    }

                    if (HasRecords(ds))
                    {
                        try
                        {
                            // The recursive call takes the activation-key branch because
                            // activationKey is now non-empty, so the recursion ends after one
                            // level.
                            activationKey = ds.Tables[0].Rows[0]["key_str"].ToString();

                            if (!String.IsNullOrEmpty(activationKey))
                            {
                                retValue = GetProductAndUserID(ref activationKey, computerKey, ref ds, ref userID, ref availableLicenses, ref numberOfLicenses);
                            }
                        }
                        catch
                        {

                        }
                    }
                }
            }

            catch (Exception ex)
            {
                // Errors from the database helpers are written to the console only, and the method
                // returns whatever retValue had reached.
                Console.WriteLine(ex.Message);
            }

            return retValue;
        }

        /// <summary>
        /// Gets the QlmLicenseLib QlmLicense object
        /// </summary>
        private QlmLicense GetLicense(QlmProduct prod)
        {
            // Builds a license object that carries the communication encryption key and is bound
            // to the product's ID, name, version, encryption key and GUID.
            QlmLicense license = new QlmLicense(false, string.Empty, String.Empty, String.Empty, false)
            {
                CommunicationEncryptionKey = this.m_encryptionKey
            };

            license.DefineProduct(prod.ID, prod.Name, prod.MajorVersion, prod.MinorVersion, prod.EncryptionKey, prod.GUID);

            return license;
        }

        /// <summary>
        /// Returns true if the dataset has a valid record
        /// </summary>
        private bool HasRecords(DataSet ds)
        {
            // Only the first table is checked; true when it exists and has at least one row.
            bool retValue = false;

            if (ds != null)
            {
                if (ds.Tables.Count > 0)
                {
                    DataTable dt = ds.Tables[0];
                    if (dt != null)
                    {
                        retValue = dt.Rows.Count > 0;
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Compares two integer values using a bit match for flags
        /// </summary>
        private bool ContainsFlags(int nVal1, int nVal2)
        {
            // True when either value's bits are all contained in the other; with status 6 (binary
            // 110) and flag 2 (010), 6 & 2 is 2, equal to the flag, so true; status 0 also gives
            // true because 0 & x equals 0.
            if ((nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the blocked status of the key directly connecting to the database
        /// </summary>
        private bool GetBlockedStatus(string activationKey, out bool keyNotFound)
        {
            // Returns is_blocked for the key and reports through keyNotFound whether a license row
            // exists; an empty key counts as not found.
            bool retValue = false;
            keyNotFound = false;

            if (String.IsNullOrEmpty(activationKey))
            {
                keyNotFound = true;
                return retValue;
            }

            try
            {
                System.Data.Common.DbCommand command = ZallaTraFactory.CreateCommand(m_dbConnection);
                string sql = String.Format("select is_blocked from tl_license where key_str = '{0}' ", activationKey.Replace("'", "''"));
                command.CommandText = sql;

                System.Data.Common.DbDataReader dr = ZallaTraFactory.ExecuteReader(command);

                // Only the first matching row is read; a null or non-boolean is_blocked fails the
                // cast and is treated as not blocked.
                if (dr.Read())
                {
                    try
                    {
                        retValue = (bool)dr["is_blocked"];
                    }
                    catch
                    {
                        retValue = false;
                    }
                }
                else
                {
                    keyNotFound = true;
                }
            }
            catch
            {
            }

            // Any database exception falls through here as "not blocked" with keyNotFound false,
            // so a failure is indistinguishable from an existing unblocked key.
            return retValue;
        }


        /// <summary>
        /// Checks whether or not the call must be blocked to a given country and logs the result.
        /// The ServerProperty table must have the geographic_databasefilepath property defined and pointing to the right mmdb file.
        /// </summary>
        public bool IsCountryBlocked(string userIP, string serverPropertyCategory, string serverPropertyName, out string message)
        {
            // This local name hides the class constant, so events from this method are logged
            // under "IsCountryBlocked".
            const string className = "IsCountryBlocked";
            string[] countryArray;

            message = string.Empty;

            try
            {
                // Every call is logged at debug level with the IP before any check, including
                // calls with an empty IP.
                QlmDbUtils.LogEvent(m_qlmContext, className, m_loggingLevel, (int)QlmLicenseLib.QlmEventLookup.PlaySecurity, QlmEventType.Debug, "IsCountryBlocked", String.Empty, String.Format("Calling {0}", userIP));

                if (String.IsNullOrEmpty(userIP))
                {
                    // No information, can't block - error is logged
                    return false;
                }

                // Get the geographic database path
                string geographicDbFilePath = m_qlmServerPropertyMgr.GetServerProperty(string.Empty, QlmLicenseLib.QlmConstants.CATEGORY_DEFINITION, QlmLicenseLib.QlmConstants.PROPERTYNAME_GEOGRAPHYDBPATH, string.Empty);

                if (String.IsNullOrEmpty(geographicDbFilePath))
                {
                    // No information, can't block - error is logged
                    return false;
                }

                // Passed to the geographic lookup as is; an empty property value is passed through
                // as an empty string.
                string resultsIncluded = m_qlmServerPropertyMgr.GetServerProperty(string.Empty, QlmLicenseLib.QlmConstants.CATEGORY_DEFINITION, QlmLicenseLib.QlmConstants.PROPERTYNAME_RESULTSINCLUDED, string.Empty);

                // These two addresses skip the country check entirely: the exemption is logged and
                // the call is reported as not blocked.
                if (userIP == "10.0.0.5" || userIP == "10.0.0.6")
                {
                    QlmDbUtils.LogEvent(m_qlmContext, className, m_loggingLevel, (int)QlmLicenseLib.QlmEventLookup.PlaySecurity, QlmEventType.Debug, "IsCountryBlocked", String.Empty, String.Format("Country check not applied to {0}", userIP));
                    return false;
                }

                // Uses QlmHardware Common class from QlmLicenseLib
                var qlmHardware = new QlmHardware();
                // An empty country code, e.g. for an address the database cannot place, means the
                // call is not blocked.
                string countryCode = qlmHardware.GetGeographicLocation(geographicDbFilePath, userIP, resultsIncluded, out string location);

                if (String.IsNullOrEmpty(countryCode))
                {
                    return false;
                }


                // The restricted-country list comes from the category and name given by the
                // caller, unlike the database path and results setting, which always come from
                // CATEGORY_DEFINITION.
                string serverCountryList = m_qlmServerPropertyMgr.GetServerProperty(string.Empty, serverPropertyCategory, serverPropertyName, string.Empty);

                if (!String.IsNullOrEmpty(serverCountryList))
                {
                    char[] charSeparators = new char[] { ',', '/' };
                    // Commas and slashes both separate entries and blanks are dropped, so
                    // "US,,CA/FR" yields US, CA and FR.
                    countryArray = serverCountryList.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);

                    QlmDbUtils.LogEvent(m_qlmContext, className, m_loggingLevel, (int)QlmLicenseLib.QlmEventLookup.PlaySecurity, QlmEventType.Debug, "IsCountryBlocked", String.Empty, String.Format("Number of countries restricted serverCountryList.Length {0} Countries serverCountryList {1}. User location {2}", serverCountryList.Length, serverCountryList, countryCode));

                    foreach (string country in countryArray)
                    {
                        // Case-insensitive match, so an entry "us" blocks a country code "US";
                        // message is filled only on a match.
                        if (string.Compare(country, countryCode, true) == 0)
                        {
                            message = String.Format("{0} in the call area ", countryCode);
                            return true;
                        }
                    }
                }
                else
                {
                    // No countries are restricted as server properties are blank
                    QlmDbUtils.LogEvent(m_qlmContext, className, m_loggingLevel, (int)QlmLicenseLib.QlmEventLookup.PlaySecurity, QlmEventType.Debug, "IsCountryBlocked", String.Empty, "No countries restricted for playing (no server property has been applied to this server or to any server parent)");
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged as an error and the call is reported as not blocked.
                QlmDbUtils.LogEvent(m_qlmContext, className, m_loggingLevel, (int)QlmLicenseLib.QlmEventLookup.PlaySecurity, QlmEventType.Error, "IsCountryBlocked", String.Empty, ex.Message);
            }

            return false;
        }

    }
}
