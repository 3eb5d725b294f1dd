/*
 * Builds an activation record from one ADO.NET DataRow and holds it as plain settable properties.
 * The constructor reads each column in a fixed order through GetColumnValue, which yields the
 * type's default when the column is absent or holds DBNull. Text columns are coalesced to empty
 * strings, while the computer type is stored as text and parsed into EComputerType. Every read
 * sits inside one try block, so a failure is logged and the object keeps whatever was assigned
 * before it.
 */
using System;
using System.Data;
using System.Diagnostics;

namespace QlmLicenseLib
{
    public class ActivationLog
    {
        private const string ClassName = "ActivationLog";

        /// <summary>
        /// Hidden from debugger variable windows and reachable only through the private ID
        /// property, so it is set only by the constructor.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int id;

        private string activationKey;

        private string computerKey;

        private string computerName;

        private string computerID;

        private DateTime activationDate;

        private DateTime lastAccessedDate;

        private int activationCount;

        private string userData1;

        /// <summary>
        /// Unlike the other fields, this one is not read directly from a column of its own type; it
        /// is parsed from text and keeps the enum's zero value when that text is absent or skipped.
        /// </summary>
        private EComputerType computerType;

        private string ipAddress;

        private bool privacyConsent;

        private DateTime privacyConsentLastUpdate;

        private string clientVersion;

        private string activationEmail;

        private string activationFullName;

        private int userID;

        private DateTime offlineExpiryDate;

        private int ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public string ActivationKey
        {
            get
            {
                return activationKey;
            }
            set
            {
                activationKey = value;
            }
        }

        public string ComputerKey
        {
            get
            {
                return computerKey;
            }
            set
            {
                computerKey = value;
            }
        }

        public string ComputerName
        {
            get
            {
                return computerName;
            }
            set
            {
                computerName = value;
            }
        }

        public string ComputerID
        {
            get
            {
                return computerID;
            }
            set
            {
                computerID = value;
            }
        }

        public DateTime ActivationDate
        {
            get
            {
                return activationDate;
            }
            set
            {
                activationDate = value;
            }
        }

        public DateTime LastAccessedDate
        {
            get
            {
                return lastAccessedDate;
            }
            set
            {
                lastAccessedDate = value;
            }
        }

        public int ActivationCount
        {
            get
            {
                return activationCount;
            }
            set
            {
                activationCount = value;
            }
        }

        public string UserData1
        {
            get
            {
                return userData1;
            }
            set
            {
                userData1 = value;
            }
        }

        public EComputerType ComputerType
        {
            get
            {
                return computerType;
            }
            set
            {
                computerType = value;
            }
        }

        public string IP_Address
        {
            get
            {
                return ipAddress;
            }
            set
            {
                ipAddress = value;
            }
        }

        public bool PrivacyConsent
        {
            get
            {
                return privacyConsent;
            }
            set
            {
                privacyConsent = value;
            }
        }

        public DateTime PrivacyConsentLastUpdate
        {
            get
            {
                return privacyConsentLastUpdate;
            }
            set
            {
                privacyConsentLastUpdate = value;
            }
        }

        public string ClientVersion
        {
            get
            {
                return clientVersion;
            }
            set
            {
                clientVersion = value;
            }
        }

        public string ActivationEmail
        {
            get
            {
                return activationEmail;
            }
            set
            {
                activationEmail = value;
            }
        }

        public string ActivationFullName
        {
            get
            {
                return activationFullName;
            }
            set
            {
                activationFullName = value;
            }
        }

        public int UserID
        {
            get
            {
                return userID;
            }
            set
            {
                userID = value;
            }
        }

        public DateTime OfflineExpiryDate
        {
            get
            {
                return offlineExpiryDate;
            }
            set
            {
                offlineExpiryDate = value;
            }
        }

        /// <summary>
        /// All assignments run in order inside one try, so a throw stops the rest. For example, a
        /// throw while reading ComputerID leaves ActivationDate at DateTime.MinValue and the later
        /// string properties null rather than empty.
        /// </summary>
        public ActivationLog(DataRow row)
        {
            try
            {
                // Value-type columns that are missing or DBNull come back as 0, false or
                // DateTime.MinValue; nothing here distinguishes them from real stored values.
                ID = GetColumnValue<int>(row, StringTable.uza(11512));
                // The ?? makes string properties empty instead of null whenever the column is
                // missing or DBNull.
                ActivationKey = GetColumnValue<string>(row, StringTable.uza(11490)) ?? string.Empty;
                ComputerKey = GetColumnValue<string>(row, StringTable.uza(12087)) ?? string.Empty;
                ComputerName = GetColumnValue<string>(row, StringTable.uza(11874)) ?? string.Empty;
                ComputerID = GetColumnValue<string>(row, StringTable.uza(20596)) ?? string.Empty;
                ActivationDate = GetColumnValue<DateTime>(row, StringTable.uza(20527));
                LastAccessedDate = GetColumnValue<DateTime>(row, StringTable.uza(20489));
                ActivationCount = GetColumnValue<int>(row, StringTable.uza(20565));
                UserData1 = GetColumnValue<string>(row, StringTable.uza(21813)) ?? string.Empty;
                IP_Address = GetColumnValue<string>(row, StringTable.uza(21588)) ?? string.Empty;
                PrivacyConsent = GetColumnValue<bool>(row, StringTable.uza(21682));
                PrivacyConsentLastUpdate = GetColumnValue<DateTime>(row, StringTable.uza(21662));
                ClientVersion = GetColumnValue<string>(row, StringTable.uza(22405)) ?? string.Empty;
                UserID = GetColumnValue<int>(row, StringTable.uza(22077));
                OfflineExpiryDate = GetColumnValue<DateTime>(row, StringTable.uza(22086));

                // The column is read as a string, so the database must store the enum name as
                // text, not its number.
                string text = GetColumnValue<string>(row, StringTable.uza(22054)) ?? string.Empty;
                // Parsing runs only when wie returns false for the text; otherwise ComputerType
                // stays at its default.
                if (!StringEmptinessChecker.wie(text))
                {
                    // Enum.Parse with this overload is case-sensitive and throws ArgumentException
                    // for an unknown name. The catch then leaves ActivationEmail and
                    // ActivationFullName null, because they are assigned after this line.
                    ComputerType = (EComputerType)Enum.Parse(typeof(EComputerType), CaptionNormalizer.vxm(text));
                }

                ActivationEmail = GetColumnValue<string>(row, StringTable.uza(22856)) ?? string.Empty;
                ActivationFullName = GetColumnValue<string>(row, StringTable.uza(22814)) ?? string.Empty;
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so callers receive a partly filled
                // object with no flag telling them the read failed.
                Logger3.aatx(1, 5, StringTable.uza(23108), AppCmdArgumentBuilder.xmh(StringTable.uza(16440), ToString(), StringTable.uza(16576), ExceptionFormatter.viw(ex)));
            }
        }

        /// <summary>
        /// Returns default(T0) for a missing column or DBNull. Otherwise it unboxes the stored
        /// object, so its runtime type must match T0 exactly: a column holding a long 7 read as int
        /// throws InvalidCastException, which reaches the constructor's catch.
        /// </summary>
        private T0 GetColumnValue<T0>(DataRow row, string columnName)
        {
            // Checking Contains first keeps a missing column from making the DataRow indexer throw
            // ArgumentException. A null row still throws here, on row.Table, and that is caught by
            // the constructor.
            if (row.Table.Columns.Contains(columnName) && row[columnName] != DBNull.Value)
            {
                // A string read of a column that holds some other type fails this cast too, rather
                // than being converted to text.
                return (T0)row[columnName];
            }
            return default(T0);
        }
    }
}
