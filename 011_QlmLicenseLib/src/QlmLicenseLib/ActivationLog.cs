/*
 * Builds an activation record from one ADO.NET DataRow and exposes each column as a read-write
 * property. The constructor reads each column through GetValue. GetValue returns the type's
 * default when a column is absent or holds DBNull, and the constructor turns null strings into
 * empty strings. Any exception raised while reading is logged instead of thrown, so the caller can
 * receive a partly filled object.
 */
using Newtonsoft.Json;
using System;
using System.Data;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    /// <summary>
    /// Activation Logs.
    /// Each record represents an application instance.
    /// </summary>
    public class ActivationLog
    {
        /// <summary>
        /// Class name passed to the diagnostics logger, so that failures logged from the
        /// constructor can be traced back to this type.
        /// </summary>
        private const string className = "ActivationLog";
        /// <summary>
        /// Filled from the ActivationLogID column. No public property exposes it, only the private
        /// wrapper below.
        /// </summary>
        int _ActivationLogID;

        string activationKey;
        string computerKey;
        string computerName;
        string computerID;
        DateTime activationDate;
        DateTime lastAccessedDate;
        int activationCount;
        string userData1;
        EComputerType computerType;
        string _IP_Address;
        bool privacyConsent;
        DateTime privacyConsentLastUpdate;
        string clientVersion;
        string activationEmail;
        string activationFullName;
        int userID;
        DateTime offlineExpiryDate;

        private int _ActivationLogID_
        {
            get { return _ActivationLogID; }
            set { _ActivationLogID = value; }
        }
        /// <summary>
        /// Activation Key
        /// </summary>
        public string ActivationKey
        {
            get { return activationKey; }
            set { activationKey = value; }
        }
        /// <summary>
        /// Computer key.
        /// </summary>
        public string ComputerKey
        {
            get { return computerKey; }
            set { computerKey = value; }
        }
        /// <summary>
        /// Computer name
        /// </summary>
        public string ComputerName
        {
            get { return computerName; }
            set { computerName = value; }
        }
        /// <summary>
        /// Computer ID property
        /// </summary>
        public string ComputerID
        {
            get { return computerID; }
            set { computerID = value; }
        }
        /// <summary>
        /// Activation date of product (UTC Coordinated Universal Time)
        /// </summary>
        public DateTime ActivationDate
        {
            get { return activationDate; }
            set { activationDate = value; }
        }
        /// <summary>
        /// Activation last accessed date (UTC Coordinated Universal Time)
        /// </summary>
        public DateTime LastAccessedDate
        {
            get { return lastAccessedDate; }
            set { lastAccessedDate = value; }
        }
        /// <summary>
        /// Number of times this key has been activated.
        /// </summary>
        public int ActivationCount
        {
            get { return activationCount; }
            set { activationCount = value; }
        }
        /// <summary>
        /// Extended user data.
        /// </summary>
        public string UserData1
        {
            get { return userData1; }
            set { userData1 = value; }
        }
        /// <summary>
        /// Computer type
        /// </summary>
        public EComputerType ComputerType
        {
            get { return computerType; }
            set { computerType = value; }
        }
        /// <summary>
        /// IP computer address
        /// </summary>
        public string IP_Address
        {
            get { return _IP_Address; }
            set { _IP_Address = value; }
        }
        /// <summary>
        /// Privacy Consent. General Data Protection Regulation (GDPR),Europe.
        /// </summary>
        public bool PrivacyConsent
        {
            get { return privacyConsent; }
            set { privacyConsent = value; }
        }
        /// <summary>
        /// Privacy Consent last update (UTC Coordinated Universal Time)
        /// </summary>
        public DateTime PrivacyConsentLastUpdate
        {
            get { return privacyConsentLastUpdate; }
            set { privacyConsentLastUpdate = value; }
        }
        /// <summary>
        /// Client version
        /// </summary>
        public string ClientVersion
        {
            get { return clientVersion; }
            set { clientVersion = value; }
        }
        /// <summary>
        /// Registered email address
        /// </summary>
        public string ActivationEmail
        {
            get { return activationEmail; }
            set { activationEmail = value; }
        }
        /// <summary>
        /// Full name
        /// </summary>
        public string ActivationFullName
        {
            get { return activationFullName; }
            set { activationFullName = value; }
        }
        /// <summary>
        /// User ID
        /// </summary>
        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }
        /// <summary>
        /// Offline expiry date
        /// </summary>
        public DateTime OfflineExpiryDate
        {
            get { return offlineExpiryDate; }
            set { offlineExpiryDate = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="row"></param>
        public ActivationLog(DataRow row)
        {
            // The reads run in the order written. If one throws, fields assigned before it keep
            // their values and the rest keep language defaults. String fields later in the list
            // then stay null instead of empty.
            try
            {
                _ActivationLogID = GetValue<int>(row, "ActivationLogID");
                // The null-coalescing turns a missing or DBNull column into an empty string, so
                // after a complete read the string properties hold no null.
                activationKey = GetValue<string>(row, "ActivationKey") ?? string.Empty;
                computerKey = GetValue<string>(row, "ComputerKey") ?? string.Empty;
                computerName = GetValue<string>(row, "ComputerName") ?? string.Empty;
                computerID = GetValue<string>(row, "ComputerID") ?? string.Empty;
                // A missing or null date column becomes DateTime.MinValue, the default of
                // DateTime.
                activationDate = GetValue<DateTime>(row, "ActivationDate");
                lastAccessedDate = GetValue<DateTime>(row, "LastAccessedDate");
                activationCount = GetValue<int>(row, "ActivationCount");
                userData1 = GetValue<string>(row, "UserData1") ?? string.Empty;
                _IP_Address = GetValue<string>(row, "IP_Address") ?? string.Empty;
                // A missing or null column reads as false.
                privacyConsent = GetValue<bool>(row, "PrivacyConsent");
                privacyConsentLastUpdate = GetValue<DateTime>(row, "PrivacyConsentLastUpdate");
                clientVersion = GetValue<string>(row, "ClientVersion") ?? string.Empty;
                userID = GetValue<int>(row, "UserID");
                offlineExpiryDate = GetValue<DateTime>(row, "OfflineExpiryDate");
                // ComputerType is stored as text and parsed by name, so a cell equal to an
                // EComputerType member name maps to that member. Enum.Parse also accepts numeric
                // text. An empty or missing value leaves the field at the enum's default.
                string cType = GetValue<string>(row, "ComputerType") ?? string.Empty;
                // An unrecognised name makes Enum.Parse throw an ArgumentException. The catch
                // below handles it, and ActivationEmail and ActivationFullName are then left null.
                if (string.IsNullOrEmpty(cType) == false)
                    computerType = (EComputerType)Enum.Parse(typeof(EComputerType), cType);
                activationEmail = GetValue<string>(row, "ActivationEmail") ?? string.Empty;
                activationFullName = GetValue<string>(row, "ActivationFullName") ?? string.Empty;
            }
            catch (Exception ex)
            {
                // Logs the exception instead of rethrowing, so the failure does not reach the
                // caller. Nothing on the object itself shows that reading stopped early.
                QlmDiagnosticsLogger.LogMessage(true, className, AutoCoderMethodInfo.GetMethodName(new object[] { this }), ex);
            }
        }
        /// <summary>
        /// Returns the typed cell value, or default(T) when the row's table lacks the column or the
        /// cell is DBNull. The cast unboxes, so T must match the stored type exactly. For example,
        /// an Int64 cell read as int throws InvalidCastException, which the constructor's catch
        /// handles.
        /// </summary>
        private T GetValue<T>(DataRow row, string columnName)
        {
            T result = default(T);

            // Checking Contains first avoids the ArgumentException that indexing a missing column
            // would raise.
            if (row.Table.Columns.Contains(columnName) && !(row[columnName] == DBNull.Value))
            {
                result = (T)row[columnName];
            }
            else
            {
                // This branch yields default(T): null for string, 0 for int, false for bool and
                // DateTime.MinValue for DateTime.
                T val = default(T);
                result = val;
            }
            return result;
        }
    }
}
