using System;
using System.Data;
using System.Linq;

namespace QlmLicenseLib
{
    /// <summary>
    /// Class that holds the activation details of a particular QLM Activation Key.
    /// The details are loaded from the QA database ActivationLog table.
    /// </summary>
    public class ActivationLog
    {
        /// <summary>
        /// Not referenced in the shown code; the constructor reads whatever DataRow it is given,
        /// regardless of which table the row came from.
        /// </summary>
        private const string TABLE_NAME = "ActivationLog";
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int _Count;
        /// <summary>
        /// Gets or sets the count.
        /// </summary>
        /// <value>The count.</value>
        private int Count
        {
            get
            {
                return this._Count;
            }
            set
            {
                this._Count = value;
            }
        }
        private string _ActivationKey;
        private string _ComputerKey;
        private string _ComputerName;
        private string _ComputerID;
        private DateTime _ActivationDate;
        private DateTime _LastAccessedDate;
        private int _ActivationCount;
        private string _UserData1;
        private EComputerType _ComputerType;
        private string _IP_Address;
        private bool _PrivacyConsent;
        private DateTime _PrivacyConsentLastUpdate;
        private string _ClientVersion;
        private string _ActivationEmail;
        private string _ActivationFullName;
        private int _UserID;
        private DateTime _OfflineExpiryDate;

        public string ActivationKey
        {
            get
            {
                return this._ActivationKey;
            }
            set
            {
                this._ActivationKey = value;
            }
        }
        public string ComputerKey
        {
            get
            {
                return this._ComputerKey;
            }
            set
            {
                this._ComputerKey = value;
            }
        }
        /// <summary>
        /// Gets or sets the name of the computer.
        /// </summary>
        /// <value>The name of the computer.</value>
        public string ComputerName
        {
            get
            {
                return this._ComputerName;
            }
            set
            {
                this._ComputerName = value;
            }
        }
        public string ComputerID
        {
            get
            {
                return this._ComputerID;
            }
            set
            {
                this._ComputerID = value;
            }
        }
        /// <summary>
        /// Gets or sets the activation date.
        /// </summary>
        /// <value>The activation date.</value>
        public DateTime ActivationDate
        {
            get
            {
                return this._ActivationDate;
            }
            set
            {
                this._ActivationDate = value;
            }
        }
        /// <summary>
        /// Gets or sets the last accessed date.
        /// </summary>
        /// <value>The last accessed date.</value>
        public DateTime LastAccessedDate
        {
            get
            {
                return this._LastAccessedDate;
            }
            set
            {
                this._LastAccessedDate = value;
            }
        }
        /// <summary>
        /// Gets or sets the activation count.
        /// </summary>
        /// <value>The activation count.</value>
        public int ActivationCount
        {
            get
            {
                return this._ActivationCount;
            }
            set
            {
                this._ActivationCount = value;
            }
        }
        /// <summary>
        /// Gets or sets the user data1.
        /// </summary>
        /// <value>The user data1.</value>
        public string UserData1
        {
            get
            {
                return this._UserData1;
            }
            set
            {
                this._UserData1 = value;
            }
        }
        /// <summary>
        /// Gets or sets the type of the computer.
        /// </summary>
        /// <value>The type of the computer.</value>
        public EComputerType ComputerType
        {
            get
            {
                return this._ComputerType;
            }
            set
            {
                this._ComputerType = value;
            }
        }
        /// <summary>
        /// Gets or sets the IP_ address.
        /// </summary>
        /// <value>The IP_ address.</value>
        public string IP_Address
        {
            get
            {
                return this._IP_Address;
            }
            set
            {
                this._IP_Address = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [privacy consent].
        /// </summary>
        /// <value><c>true</c> if [privacy consent]; otherwise, <c>false</c>.</value>
        public bool PrivacyConsent
        {
            get
            {
                return this._PrivacyConsent;
            }
            set
            {
                this._PrivacyConsent = value;
            }
        }
        /// <summary>
        /// Gets or sets the privacy consent last update.
        /// </summary>
        /// <value>The privacy consent last update.</value>
        public DateTime PrivacyConsentLastUpdate
        {
            get
            {
                return this._PrivacyConsentLastUpdate;
            }
            set
            {
                this._PrivacyConsentLastUpdate = value;
            }
        }
        /// <summary>
        /// Gets or sets the client version.
        /// </summary>
        /// <value>The client version.</value>
        public string ClientVersion
        {
            get
            {
                return this._ClientVersion;
            }
            set
            {
                this._ClientVersion = value;
            }
        }
        /// <summary>
        /// Gets or sets the activation email.
        /// </summary>
        /// <value>The activation email.</value>
        public string ActivationEmail
        {
            get
            {
                return this._ActivationEmail;
            }set
            {
                this._ActivationEmail = value;
            }
        }

        public string ActivationFullName
        {
            get
            {
                return this._ActivationFullName;
            }
            set
            {
                this._ActivationFullName = value;
            }
        }

        public int UserID
        {
            get
            {
                return this._UserID;
            }
            set
            {
                this._UserID = value;
            }
        }

        public DateTime OfflineExpiryDate
        {
            get
            {
                return this._OfflineExpiryDate;
            }
            set
            {
                this._OfflineExpiryDate = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivationLog"/> class.
        /// </summary>
        /// <param name="row">The row.</param>
        public ActivationLog(System.Data.DataRow row)
        {

            // Any exception here stops loading at the failing field. Fields assigned before it
            // keep their values, while later string fields stay null rather than empty, so the
            // "never null" rule for strings only holds when the whole block succeeds.
            try
            {
                // Count is private and only set here, so it reflects the row's count column, or 0
                // when that column is absent or null.
                this._Count = this.GetRowValue<int>(row, TableColumns.COL_COUNT);
                this._ActivationKey = this.GetRowValue<string>(row, TableColumns.COL_ACTIVATIONKEY);
                // String fields are normalised from null to empty so readers need no null checks.
                // Missing dates, counts and flags are not normalised and keep their type defaults.
                if (this._ActivationKey == null)
                    this._ActivationKey = string.Empty;
                this._ComputerKey = this.GetRowValue<string>(row, TableColumns.COL_COMPUTERKEY);
                if (this._ComputerKey == null)
                    this._ComputerKey = string.Empty;
                this._ComputerName = this.GetRowValue<string>(row, TableColumns.COL_COMPUTERNAME);
                if (this._ComputerName == null)
                    this._ComputerName = string.Empty;
                this._ComputerID = this.GetRowValue<string>(row, TableColumns.COL_COMPUTERID);
                if (this._ComputerID == null)
                    this._ComputerID = string.Empty;
                this._ActivationDate = this.GetRowValue<DateTime>(row, TableColumns.COL_ACTIVATIONDATE);
                this._LastAccessedDate = this.GetRowValue<DateTime>(row, TableColumns.COL_LASTACCESSEDDATE);
                this._ActivationCount = this.GetRowValue<int>(row, TableColumns.COL_ACTIVATIONCOUNT);
                this._UserData1 = this.GetRowValue<string>(row, TableColumns.COL_USERDATA1);
                if (this._UserData1 == null)
                    this._UserData1 = string.Empty;
                this._IP_Address = this.GetRowValue<string>(row, TableColumns.COL_IP_ADDRESS);
                if (this._IP_Address == null)
                    this._IP_Address = string.Empty;
                // A null or absent consent column reads as false, the same as an explicit refusal.
                this._PrivacyConsent = this.GetRowValue<bool>(row, TableColumns.COL_PRIVACY_CONSENT);
                this._PrivacyConsentLastUpdate = this.GetRowValue<DateTime>(row, TableColumns.COL_PRIVACY_CONSENT_LASTUPDATE);
                this._ClientVersion = this.GetRowValue<string>(row, TableColumns.COL_CLIENTVERSION);
                if (this._ClientVersion == null)
                    this._ClientVersion = string.Empty;
                this._UserID = this.GetRowValue<int>(row, TableColumns.COL_USER_ID);
                // When no offline expiry is stored, this is DateTime.MinValue, not null; callers
                // comparing against the current date will see it as already past.
                this._OfflineExpiryDate = this.GetRowValue<DateTime>(row, TableColumns.COL_OFFLINE_EXPIRY_DATE);
                // The computer type is stored as text and parsed by enum member name. A null or
                // empty value leaves the field at the enum's default, while an unknown name makes
                // Enum.Parse throw, ending the load here.
                string computerType = this.GetRowValue<string>(row, TableColumns.COL_COMPUTERTYPE);
                if (!string.IsNullOrEmpty(computerType))
                    this._ComputerType = (EComputerType)Enum.Parse(typeof(EComputerType), computerType);
                // The email and full name are read after the computer type parse, so a bad
                // computer type value leaves both of them null.
                this._ActivationEmail = this.GetRowValue<string>(row, TableColumns.COL_ACTIVATIONEMAIL);
                if (this._ActivationEmail == null)
                    this._ActivationEmail = string.Empty;
                this._ActivationFullName = this.GetRowValue<string>(row, TableColumns.COL_ACTIVATIONFULLNAME);
                if (this._ActivationFullName == null)
                    this._ActivationFullName = string.Empty;
            }
            catch (Exception ex)
            {
                // ActivationKey is already set by this point if its own read succeeded, so the log
                // entry can name the key. If the failure came from reading the key itself, the
                // property is still null, and string.Concat treats that as empty.
                DiagnosticLogger.qnb(1, 5, StringResourceLookup.kol(13516), string.Concat(StringResourceLookup.kol(13535), this.ActivationKey, StringResourceLookup.kol(13466), ExceptionMessageFormatter.mdm(ex)));
            }
        }
        /// <summary>
        /// Gets the row value.
        /// </summary>
        /// <typeparam name="T">Generic type</typeparam>
        /// <param name="row">The row.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <returns>Tvalue</returns>
        private T GetRowValue<T>(DataRow row, string columnName)
        {
            // A column that is absent from the table, or holds DBNull, yields default(T): null for
            // strings, 0 for ints, false for bools and DateTime.MinValue for dates. Callers cannot
            // tell a missing value from a stored zero or false.
            T returnValue = default(T);
            if (row.Table.Columns.Contains(columnName) && row[columnName] != DBNull.Value)
            {
                // This is a direct unbox or cast, not a conversion, so T must match the column's
                // runtime type exactly. An int column read as long, or a string column read as
                // DateTime, throws InvalidCastException, which the constructor's catch then
                // swallows.
                returnValue = (T)row[columnName];
            }
            return returnValue;
        }
    }
}
