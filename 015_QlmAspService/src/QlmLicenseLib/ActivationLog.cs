/*
 * Turns one database row into an activation record. The constructor reads each column through the
 * generic Convert helper, which yields the type's default when a column is absent or DBNull. Most
 * text columns are then turned from null into empty strings, and two columns are reinterpreted:
 * UserData2 as a computer type and AdditionalData as a client version. A failed read is logged and
 * swallowed, so the object is still built. Fields read before the failure keep their values and
 * later ones keep their defaults. After construction the properties are plain get/set pairs over
 * the backing fields.
 */
using QlmAdminDotNet;
using System;
using System.Data;

namespace QlmLicenseLib
{
    public class ActivationLog
    {
        /// <summary>
        /// Passed to Utils.Log as the source tag for errors raised while reading a row.
        /// </summary>
        const string LOG_TAG = "ActivationLog";

        int _LogID;
        string _ActivationKey;
        string _ComputerKey;
        string _ComputerName;
        string _ComputerID;
        DateTime _ActivationDate;
        DateTime _LastAccessedDate;
        int _ActivationCount;
        string _UserData1;
        EComputerType _ComputerType;
        string _IP_Address;
        bool _PrivacyConsent;
        DateTime _PrivacyConsentLastUpdate;
        string _ClientVersion;
        string _ActivationEmail;
        string _ActivationFullName;
        int _UserID;
        DateTime _OfflineExpiryDate;

        /// <summary>
        /// Fields are read in this order, so a cast or parse that throws leaves every later field
        /// at its default. For example, a bad UserData2 value stops the reads of IP_Address through
        /// ActivationFullName.
        /// </summary>
        public ActivationLog(DataRow row)
        {
            try
            {
                LogID = Convert<int>(row, "LogID");
                ActivationKey = Convert<string>(row, "ActivationKey");
                // Convert returns null for a missing or DBNull text column; these checks make
                // those properties hold an empty string instead of null.
                if (string.IsNullOrEmpty(ActivationKey)) ActivationKey = string.Empty;
                ComputerKey = Convert<string>(row, "ComputerKey");
                if (string.IsNullOrEmpty(ComputerKey)) ComputerKey = string.Empty;
                ComputerName = Convert<string>(row, "ComputerName");
                if (string.IsNullOrEmpty(ComputerName)) ComputerName = string.Empty;
                ComputerID = Convert<string>(row, "ComputerID");
                if (string.IsNullOrEmpty(ComputerID)) ComputerID = string.Empty;

                // A missing or DBNull date column leaves default(DateTime), which equals
                // DateTime.MinValue.
                ActivationDate = Convert<DateTime>(row, "ActivationDate");
                LastAccessedDate = Convert<DateTime>(row, "LastAccessedDate");
                ActivationCount = Convert<int>(row, "ActivationCount");
                UserData1 = Convert<string>(row, "UserData1");
                if (string.IsNullOrEmpty(UserData1)) UserData1 = string.Empty;

                // UserData2 holds the computer type as an enum member name. Enum.Parse is
                // case-sensitive and throws on an unknown name, which lands in the catch below. A
                // blank value leaves ComputerType at the enum's zero value.
                string value = Convert<string>(row, "UserData2");
                if(!string.IsNullOrWhiteSpace(value))
                    ComputerType = (EComputerType)Enum.Parse(typeof(EComputerType), value);

                IP_Address = Convert<string>(row, "IP_Address");
                if (string.IsNullOrEmpty(IP_Address)) IP_Address = string.Empty;
                PrivacyConsent = Convert<bool>(row, "PrivacyConsent");
                PrivacyConsentLastUpdate = Convert<DateTime>(row, "PrivacyConsentLastUpdate");
                ActivationEmail = Convert<string>(row, "ActivationEmail");
                if (string.IsNullOrEmpty(ActivationEmail)) ActivationEmail = string.Empty;
                UserID = Convert<int>(row, "UserID");
                OfflineExpiryDate = Convert<DateTime>(row, "OfflineExpiryDate");
                
                // AdditionalData is stored as ClientVersion. Unlike the other text properties, a
                // blank value leaves ClientVersion null rather than empty.
                value = Convert<string>(row, "AdditionalData");
                if (!string.IsNullOrWhiteSpace(value))
                    ClientVersion = value;

                // The column is named ActivationName, but it fills ActivationFullName.
                ActivationFullName = Convert<string>(row, "ActivationName");
                if (string.IsNullOrEmpty(ActivationFullName)) ActivationFullName = string.Empty;
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so construction always completes. The logged
                // message is first passed through QlmNews.CheckForInvalidChars.
                Utils.Log(LogLevel.Errors, LogCategory.Core, LOG_TAG, String.Concat("Exception caught in ", this.GetType().FullName, ": ", QlmNews.CheckForInvalidChars(ex)));
            }
        }

        /// <summary>
        /// Returns default(T) when the row's table lacks the column or the cell is DBNull.
        /// Otherwise it does a direct unboxing cast, so the stored type must match T exactly: a
        /// long cell read as int throws InvalidCastException.
        /// </summary>
        T Convert<T>(DataRow row, string field)
        {
            if (row.Table.Columns.Contains(field) && row[field] != DBNull.Value)
            {
                return (T)row[field];
            }
            return default(T);
        }

        /// <summary>
        /// Private, so the row's LogID is readable only inside this class.
        /// </summary>
        int LogID
        {
            get { return _LogID; }
            set { _LogID = value; }
        }

        public string ActivationKey
        {
            get { return _ActivationKey; }
            set { _ActivationKey = value; }
        }

        public string ComputerKey
        {
            get { return _ComputerKey; }
            set { _ComputerKey = value; }
        }

        public string ComputerName
        {
            get { return _ComputerName; }
            set { _ComputerName = value; }
        }

        public string ComputerID
        {
            get { return _ComputerID; }
            set { _ComputerID = value; }
        }

        public DateTime ActivationDate
        {
            get { return _ActivationDate; }
            set { _ActivationDate = value; }
        }

        public DateTime LastAccessedDate
        {
            get { return _LastAccessedDate; }
            set { _LastAccessedDate = value; }
        }

        public int ActivationCount
        {
            get { return _ActivationCount; }
            set { _ActivationCount = value; }
        }

        public string UserData1
        {
            get { return _UserData1; }
            set { _UserData1 = value; }
        }


        public EComputerType ComputerType
        {
            get { return _ComputerType; }
            set { _ComputerType = value; }
        }

        public string IP_Address
        {
            get { return _IP_Address; }
            set { _IP_Address = value; }
        }

        public bool PrivacyConsent
        {
            get { return _PrivacyConsent; }
            set { _PrivacyConsent = value; }
        }

        public DateTime PrivacyConsentLastUpdate
        {
            get { return _PrivacyConsentLastUpdate; }
            set { _PrivacyConsentLastUpdate = value; }
        }

        /// <summary>
        /// Stays null when AdditionalData was blank or missing.
        /// </summary>
        public string ClientVersion
        {
            get { return _ClientVersion; }
            set { _ClientVersion = value; }
        }

        public string ActivationEmail
        {
            get { return _ActivationEmail; }
            set { _ActivationEmail = value; }
        }

        public string ActivationFullName
        {
            get { return _ActivationFullName; }
            set { _ActivationFullName = value; }
        }

        public int UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }

        /// <summary>
        /// Holds DateTime.MinValue when the OfflineExpiryDate column is absent or DBNull.
        /// </summary>
        public DateTime OfflineExpiryDate
        {
            get { return _OfflineExpiryDate; }
            set { _OfflineExpiryDate = value; }
        }
    }
}
