/*
 * Builds an activation record from a database DataRow and keeps each value in a plain get/set
 * property with no validation. Each column name is fetched from the string table, and a private
 * generic helper reads the value or falls back to the type's default when the column is absent or
 * holds DBNull. String fields are then coalesced to empty strings. Any exception during population
 * is caught and logged, so fields not yet assigned keep their initial values.
 */
using System;
using System.Data;

namespace QlmLicenseLib
{
    public class ActivationLog
    {
        const string FT1 = "ActivationLog";
        private int _activationLogID;
        private string _activationKey;
        private string _computerKey;
        private string _computerName;
        private string _computerID;
        private DateTime _activationDate = DateTime.MinValue;
        private DateTime _lastAccessedDate = DateTime.MinValue;
        private int _activationCount = 0;
        private string _userData1;
        /// <summary>
        /// Stays at the enum's zero value unless the row supplies a non-empty computer type string.
        /// </summary>
        private EComputerType _computerType;
        private string _ip;
        private bool _consent = false;
        private DateTime _consentLastUpdate = DateTime.MinValue;
        private string _clientVersion;
        private string _email;
        private string _fullName;
        private int _userID = 0;
        private DateTime _offlineExpiryDate = DateTime.MinValue;

        /// <summary>
        /// Assignments run in this order and stop at the first exception. For example, an unknown
        /// computer type string throws at the Enum.Parse step, which leaves ActivationEmail and
        /// ActivationFullName null because their fields have no initializer.
        /// </summary>
        public ActivationLog(DataRow row)
        {
            try
            {
                // For missing or DBNull columns, int reads give 0, bool reads give false and
                // DateTime reads give DateTime.MinValue. These match the fields' initial values,
                // so an absent column looks the same as a never-set field.
                ActivationLogID = GetDataColumnValue<int>(row, StringTable.GetResourceString(4201));
                ActivationKey = GetDataColumnValue<string>(row, StringTable.GetResourceString(4294)) ?? string.Empty;
                ComputerKey = GetDataColumnValue<string>(row, StringTable.GetResourceString(5535)) ?? string.Empty;
                ComputerName = GetDataColumnValue<string>(row, StringTable.GetResourceString(5154)) ?? string.Empty;
                ComputerID = GetDataColumnValue<string>(row, StringTable.GetResourceString(5141)) ?? string.Empty;
                ActivationCount = GetDataColumnValue<int>(row, StringTable.GetResourceString(5323));
                ActivationDate = GetDataColumnValue<DateTime>(row, StringTable.GetResourceString(6476));
                LastAccessedDate = GetDataColumnValue<DateTime>(row, StringTable.GetResourceString(6461));
                UserData1 = GetDataColumnValue<string>(row, StringTable.GetResourceString(6416)) ?? string.Empty;
                IP_Address = GetDataColumnValue<string>(row, StringTable.GetResourceString(6638)) ?? string.Empty;
                PrivacyConsent = GetDataColumnValue<bool>(row, StringTable.GetResourceString(6625));
                PrivacyConsentLastUpdate = GetDataColumnValue<DateTime>(row, StringTable.GetResourceString(6610));
                ClientVersion = GetDataColumnValue<string>(row, StringTable.GetResourceString(6585)) ?? string.Empty;
                UserID = GetDataColumnValue<int>(row, StringTable.GetResourceString(633));
                OfflineExpiryDate = GetDataColumnValue<DateTime>(row, StringTable.GetResourceString(3056));
                
                // The raw text is coalesced first so that an absent column skips parsing instead
                // of passing null to Enum.Parse.
                string sComputerType = GetDataColumnValue<string>(row, StringTable.GetResourceString(2685)) ?? string.Empty;
                if (!string.IsNullOrEmpty(sComputerType))
                {
                    // Enum.Parse is case-sensitive here and also accepts a numeric string. Any
                    // other text throws, which the catch below turns into a log entry.
                    ComputerType = (EComputerType)System.Enum.Parse(typeof(EComputerType), sComputerType);
                }
                
                ActivationEmail = GetDataColumnValue<string>(row, StringTable.GetResourceString(13124)) ?? string.Empty;
                ActivationFullName = GetDataColumnValue<string>(row, StringTable.GetResourceString(13303)) ?? string.Empty;
            }
            catch (Exception ex)
            {
                // ActivationKey is included in the log text and may still be null if the failure
                // happened before it was assigned.
                QlmLicense.LogEvent((int)ELogTypes.Error, 5, StringTable.GetResourceString(13284), string.Format(StringTable.GetResourceString(13270), ActivationKey, StringTable.GetResourceString(13209), ex.ToString()));
            }
        }

        /// <summary>
        /// The cast is an unboxing cast, so the column's stored type must match T exactly. For
        /// example, a column holding a long read as int throws InvalidCastException, which reaches
        /// the constructor's catch.
        /// </summary>
        private T GetDataColumnValue<T>(DataRow row, string columnName)
        {
            if (row.Table.Columns.Contains(columnName) && row[columnName] != DBNull.Value)
                return (T)row[columnName];
            return default(T);
        }

        /// <summary>
        /// Private, so the identifier can only be set from the row during construction.
        /// </summary>
        private int ActivationLogID
        {
            get { return _activationLogID; }
            set { _activationLogID = value; }
        }

        public string ActivationKey
        {
            get { return _activationKey; }
            set { _activationKey = value; }
        }

        public string ComputerKey
        {
            get { return _computerKey; }
            set { _computerKey = value; }
        }

        public string ComputerName
        {
            get { return _computerName; }
            set { _computerName = value; }
        }

        public string ComputerID
        {
            get { return _computerID; }
            set { _computerID = value; }
        }

        public DateTime ActivationDate
        {
            get { return _activationDate; }
            set { _activationDate = value; }
        }

        public DateTime LastAccessedDate
        {
            get { return _lastAccessedDate; }
            set { _lastAccessedDate = value; }
        }

        public int ActivationCount
        {
            get { return _activationCount; }
            set { _activationCount = value; }
        }

        public string UserData1
        {
            get { return _userData1; }
            set { _userData1 = value; }
        }

        public EComputerType ComputerType
        {
            get { return _computerType; }
            set { _computerType = value; }
        }
        public string IP_Address
        {
            get { return _ip; }
            set { _ip = value; }
        }

        public bool PrivacyConsent
        {
            get { return _consent; }
            set { _consent = value; }
        }

        public DateTime PrivacyConsentLastUpdate
        {
            get { return _consentLastUpdate; }
            set { _consentLastUpdate = value; }
        }

        public string ClientVersion
        {
            get { return _clientVersion; }
            set { _clientVersion = value; }
        }

        /// <summary>
        /// Email address if license is activated by an end user
        /// </summary>
        public string ActivationEmail
        {
            get { return _email; }
            set { _email = value; }
        }

        /// <summary>
        /// Full name (first & lastname) if license is activated by an end user
        /// </summary>
        public string ActivationFullName
        {
            get { return _fullName; }
            set { _fullName = value; }
        }

        /// <summary>
        /// ID of the ActivationUser user table
        /// </summary>
        public int UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }

        /// <summary>
        /// Offline expiry date
        /// </summary>
        public DateTime OfflineExpiryDate
        {
            get { return _offlineExpiryDate; }
            set { _offlineExpiryDate = value; }
        }
    }
}
