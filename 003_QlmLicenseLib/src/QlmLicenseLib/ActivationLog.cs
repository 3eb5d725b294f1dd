/*
 * Builds one activation record from a System.Data.DataRow and exposes its columns as plain get/set
 * properties. The constructor reads each column through GetData, which gives default(T) when the
 * column is absent or holds DBNull. It then turns each null string property into an empty string,
 * and parses the computer type from its stored name. Any exception during extraction is caught and
 * logged rather than rethrown, so callers always receive an object. That object may be only partly
 * filled.
 */
using System;
using System.Data;

namespace QlmLicenseLib
{
    public class ActivationLog
    {
        #region Class Variables

        private const string ThisModule = "ActivationLog";

        /// <summary>
        /// Hides the activation ID's backing field from debugger variable windows; the attribute
        /// applies to this field alone, not to those below it.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        int _activationNumber;
        string _activationKey;
        string _computerKey;
        string _computerName;
        string _computerID;
        DateTime _activationDate;
        DateTime _lastAccessed;
        int _activationCount;
        string _userData1;
        /// <summary>
        /// Stays at default(EComputerType), the enum's zero value, when the stored type text is
        /// null, empty or whitespace.
        /// </summary>
        EComputerType _computerType;
        string _ipAddress;
        bool _privacyConsent;
        DateTime _privacyConsentLastUpdate;
        string _clientVersion;
        string _activationEmail;
        string _activationFullName;
        int _userID;
        DateTime _offlineExpiryDate;

        #endregion

        #region Properties

        /// <summary>
        /// Private, so the record's ID is set from the row but cannot be read or changed outside
        /// this class.
        /// </summary>
        private int ActivationID
        {
            get { return _activationNumber; }
            set { _activationNumber = value; }
        }

        public string ActivationKey
        {
            get
            {
                return _activationKey;
            }
            set
            {
                _activationKey = value;
            }
        }

        public string ComputerKey
        {
            get
            {
                return _computerKey;
            }
            set
            {
                _computerKey = value;
            }
        }

        public string ComputerName
        {
            get
            {
                return _computerName;
            }
            set
            {
                _computerName = value;
            }
        }

        public string ComputerID
        {
            get
            {
                return _computerID;
            }
            set
            {
                _computerID = value;
            }
        }

        public DateTime ActivationDate
        {
            get
            {
                return _activationDate;
            }
            set
            {
                _activationDate = value;
            }
        }

        public DateTime LastAccessedDate
        {
            get
            {
                return _lastAccessed;
            }
            set
            {
                _lastAccessed = value;
            }
        }

        public int ActivationCount
        {
            get
            {
                return _activationCount;
            }
            set
            {
                _activationCount = value;
            }
        }

        public string UserData1
        {
            get
            {
                return _userData1;
            }
            set
            {
                _userData1 = value;
            }
        }

        public EComputerType ComputerType
        {
            get
            {
                return _computerType;
            }
            set
            {
                _computerType = value;
            }
        }

        public string IP_Address
        {
            get
            {
                return _ipAddress;
            }
            set
            {
                _ipAddress = value;
            }
        }

        public bool PrivacyConsent
        {
            get
            {
                return _privacyConsent;
            }
            set
            {
                _privacyConsent = value;
            }
        }

        public DateTime PrivacyConsentLastUpdate
        {
            get
            {
                return _privacyConsentLastUpdate;
            }
            set
            {
                _privacyConsentLastUpdate = value;
            }
        }

        public string ClientVersion
        {
            get
            {
                return _clientVersion;
            }
            set
            {
                _clientVersion = value;
            }
        }

        public string ActivationEmail
        {
            get
            {
                return _activationEmail;
            }
            set
            {
                _activationEmail = value;
            }
        }

        public string ActivationFullName
        {
            get
            {
                return _activationFullName;
            }
            set
            {
                _activationFullName = value;
            }
        }

        public int UserID
        {
            get
            {
                return _userID;
            }
            set
            {
                _userID = value;
            }
        }

        public DateTime OfflineExpiryDate
        {
            get
            {
                return _offlineExpiryDate;
            }
            set
            {
                _offlineExpiryDate = value;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Columns are read one at a time in the order below. If one throws, the assignments after
        /// it never run, so those properties keep their type defaults. Strings then stay null
        /// rather than empty.
        /// </summary>
        public ActivationLog(System.Data.DataRow row)
        {
            try
            {
                #region Extract Row Data Fields

                // Column names come from QlmTableDefinitions, so a renamed column only needs
                // changing there. A name that is not in the row's table yields 0 here rather than
                // an error.
                ActivationID = GetData<int>(row, QlmTableDefinitions.GetActivationLogFieldActivationID());
                ActivationKey = GetData<string>(row, QlmTableDefinitions.GetActivationLogFieldActivationKey());
                // Every string property gets this null-to-empty step, so callers reading a fully
                // parsed record need no null checks on strings.
                if (ActivationKey == null) ActivationKey = string.Empty;
                ComputerKey = GetData<string>(row, QlmTableDefinitions.GetActivationLogFieldComputerKey());
                if (ComputerKey == null) ComputerKey = string.Empty;
                ComputerName = GetData<string>(row, QlmTableDefinitions.GetActivationLogFieldComputerName());
                if (ComputerName == null) ComputerName = string.Empty;
                ComputerID = GetData<string>(row, QlmTableDefinitions.GetActivationLogFieldComputerID());
                if (ComputerID == null) ComputerID = string.Empty;
                // Missing or DBNull dates come back as DateTime.MinValue, the default for
                // DateTime. Callers cannot tell "never set" from a real value except by comparing
                // against it.
                ActivationDate = GetData<DateTime>(row, QlmTableDefinitions.GetActivationLogFieldActivationDate());
                LastAccessedDate = GetData<DateTime>(row, QlmTableDefinitions.GetActivationLogFieldLastAccessedDate());
                ActivationCount = GetData<int>(row, QlmTableDefinitions.GetActivationLogFieldActivationCount());
                UserData1 = GetData<string>(row, QlmTableDefinitions.GetActivationLogFieldUserData1());
                if (UserData1 == null) UserData1 = string.Empty;
                string strComputerType = GetData<string>(row, QlmTableDefinitions.GetActivationLogFieldComputerType());
                // Enum.Parse matches member names case-sensitively and also accepts numeric text.
                // An unknown name throws ArgumentException, which ends extraction. For example, a
                // bad type string leaves IP_Address through OfflineExpiryDate at their defaults,
                // with the strings among them null.
                if (!string.IsNullOrWhiteSpace(strComputerType)) ComputerType = (EComputerType)Enum.Parse(typeof(EComputerType), strComputerType);
                IP_Address = GetData<string>(row, QlmTableDefinitions.GetActivationLogFieldIPAddress());
                if (IP_Address == null) IP_Address = string.Empty;
                // A missing or DBNull consent column reads as false.
                PrivacyConsent = GetData<bool>(row, QlmTableDefinitions.GetActivationLogFieldPrivacyConsent());
                PrivacyConsentLastUpdate = GetData<DateTime>(row, QlmTableDefinitions.GetActivationLogFieldPrivacyConsentLastUpdate());
                ClientVersion = GetData<string>(row, QlmTableDefinitions.GetActivationLogFieldClientVersion());
                if (ClientVersion == null) ClientVersion = string.Empty;
                ActivationEmail = GetData<string>(row, QlmTableDefinitions.GetActivationLogFieldActivationEmail());
                if (ActivationEmail == null) ActivationEmail = string.Empty;
                // A missing or DBNull user ID reads as 0.
                UserID = GetData<int>(row, QlmTableDefinitions.GetActivationLogFieldUserID());
                ActivationFullName = GetData<string>(row, QlmTableDefinitions.GetActivationLogFieldActivationFullName());
                if (ActivationFullName == null) ActivationFullName = string.Empty;
                OfflineExpiryDate = GetData<DateTime>(row, QlmTableDefinitions.GetActivationLogFieldOfflineExpiryDate());

                #endregion
            }
            catch (Exception ex)
            {
                // Describes the partly built record (this) together with the exception. Because
                // nothing is rethrown, construction succeeds even on a malformed row.
                ErrorReporter.Log(1, 5, ActivationLog.ThisModule, MessageFormatter.Concat("Error parsing data record fields ", LogDescriber.Describe(this), " : ", ExceptionDescriber.Describe(ex)));
            }
        }

        /// <summary>
        /// Returns the column's value cast to T, or default(T) when the column does not exist or
        /// holds DBNull. The Contains check comes first so that indexing a missing column does not
        /// throw.
        /// </summary>
        private T GetData<T>(System.Data.DataRow row, string columnName)
        {
            // The cast unboxes, so the stored type must match T exactly. An Int64 or Int16 column
            // read as int throws InvalidCastException, for example, and the constructor's catch
            // absorbs it.
            if (row.Table.Columns.Contains(columnName) && row[columnName] != System.DBNull.Value) return (T)row[columnName];
            else return default(T);
        }

        #endregion
    }
}
