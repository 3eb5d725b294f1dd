/*
 * Builds an activation record from one DataRow of a web service result and exposes each column as
 * a plain get/set property. The DataRow constructor reads every column through the generic
 * GET_DATA_ROW helper, which falls back to the type's default when a column is absent or holds
 * DBNull. Column names are looked up through MessageKeys.Resolve with numeric keys. If any read or
 * conversion throws, the constructor logs the error through EventLogger and returns, so the object
 * keeps whatever it had set up to that point.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Data;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    public class ActivationLog
    {
        private const string XmlRootElementName = "ActivationLog";

        /// <summary>
        /// Hidden from debugger variable windows. The value is still reachable through the private
        /// Id property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _Id;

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

        /// <summary>
        /// Private, so it is only filled from the DataRow inside this class and cannot be read by
        /// callers.
        /// </summary>
        private int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                this._Id = value;
            }
        }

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
        /// Stays DateTime.MinValue when the row lacks this column or it is DBNull, because
        /// GET_DATA_ROW returns default(DateTime).
        /// </summary>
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
        /// Becomes 0 when the column is missing or null, so 0 cannot be told apart from an absent
        /// value.
        /// </summary>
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
        /// Becomes false when the column is missing or DBNull.
        /// </summary>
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

        public string ActivationEmail
        {
            get
            {
                return this._ActivationEmail;
            }
            set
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

        /// <summary>
        /// A missing or null UserId from the row yields 0 rather than an error.
        /// </summary>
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
        /// Creates an ActivationLog object from a row of the webservice response
        /// </summary>
        /// <param name="row"></param>
        public ActivationLog(DataRow row)
        {
            // Assignments run in order. A throw part way through leaves the later properties
            // unset: string ones are null rather than empty, value types keep their defaults.
            try
            {
                //To handle the nullable datetype in the class, we have to have our own logic of data retrieval from row 
                Id = GET_DATA_ROW<int>(row, MessageKeys.Resolve(59356));

                // Strings are normalised to empty so that callers reading a complete object never
                // see null. This holds only when the constructor finishes.
                this.ActivationKey = GET_DATA_ROW<string>(row, MessageKeys.Resolve(58934)) ?? string.Empty;

                this.ComputerKey = GET_DATA_ROW<string>(row, MessageKeys.Resolve(59013)) ?? string.Empty;

                this.ComputerName = GET_DATA_ROW<string>(row, MessageKeys.Resolve(59121)) ?? string.Empty;

                this.ComputerID = GET_DATA_ROW<string>(row, MessageKeys.Resolve(59116)) ?? string.Empty;

                this.ActivationDate = GET_DATA_ROW<DateTime>(row, MessageKeys.Resolve(59080));

                this.LastAccessedDate = GET_DATA_ROW<DateTime>(row, MessageKeys.Resolve(59097));

                this.ActivationCount = GET_DATA_ROW<int>(row, MessageKeys.Resolve(57657));

                this.UserData1 = GET_DATA_ROW<string>(row, MessageKeys.Resolve(57641)) ?? string.Empty;

                this.IP_Address = GET_DATA_ROW<string>(row, MessageKeys.Resolve(57610)) ?? string.Empty;

                this.PrivacyConsent = GET_DATA_ROW<bool>(row, MessageKeys.Resolve(57675));

                this.PrivacyConsentLastUpdate = GET_DATA_ROW<DateTime>(row, MessageKeys.Resolve(57726));

                this.ClientVersion = GET_DATA_ROW<string>(row, MessageKeys.Resolve(57778)) ?? string.Empty;

                //This is to handle the null value return from stored procedure where UserId may not exist
                this.UserID = GET_DATA_ROW<int>(row, MessageKeys.Resolve(57772));

                // Read before ComputerType, so a failed enum parse below still leaves this value
                // set.
                this.OfflineExpiryDate = GET_DATA_ROW<DateTime>(row, MessageKeys.Resolve(57765));

                //convert the string with proper enum format
                string str = GET_DATA_ROW<string>(row, MessageKeys.Resolve(57731)) ?? string.Empty;
                // ComputerType is assigned only for a non-empty string. Otherwise it keeps the
                // enum's zero value.
                if (!BlankChecks.IsNullOrEmpty(str))
                {
                    // Enum.Parse is case sensitive here and accepts a defined name or a numeric
                    // string. An unknown name throws ArgumentException, which the catch below
                    // handles. In that case ActivationEmail and ActivationFullName stay null.
                    this.ComputerType = (EComputerType)Enum.Parse(typeof(EComputerType), str);
                }

                this.ActivationEmail = GET_DATA_ROW<string>(row, MessageKeys.Resolve(58180)) ?? string.Empty;

                this.ActivationFullName = GET_DATA_ROW<string>(row, MessageKeys.Resolve(63490)) ?? string.Empty;

            }
            catch (Exception ex)
            {
                // The message includes ActivationKey. If the failure happened on the first reads,
                // before ActivationKey was assigned, this value is null and String.Concat treats
                // it as empty.
                EventLogger.LogDiagnostics(1, 5, MessageKeys.Resolve(63575), String.Concat(MessageKeys.Resolve(63665), this.ActivationKey, MessageKeys.Resolve(61829), ExceptionFormatter.Format(ex)));
                // Swallows the exception. The caller still gets a constructed object and cannot
                // tell a partial fill from a complete one.
                return;
            }

        }

        //convert the value in the datarow to class properties with appropriate format.
        //This is the hepler method to handle the conversion.
        private T1 GET_DATA_ROW<T1>(DataRow pRow, string pCol)
        {
            // Default for T1 is null for string, 0 for int, false for bool and DateTime.MinValue
            // for DateTime. This is the fallback for both checks below.
            T1 returnVal = default(T1);

            // The column existence check runs first. Indexing a DataRow by a name it lacks would
            // throw, so the short-circuit && keeps that index from running for an absent column.
            if ((pRow.Table.Columns.Contains(pCol).Equals(true)) && (pRow[pCol] != System.DBNull.Value))
            {
                // This is an unboxing cast, so the stored type must match T1 exactly. For example,
                // a long in the column read as int throws InvalidCastException, and that exception
                // goes back to the constructor's catch.
                returnVal = (T1)pRow[pCol];
            }
            // Returns either the stored value or the default from above. Callers add ??
            // string.Empty only for strings, since value types can never be null here.
            return returnVal;

        }

     
    }



}
