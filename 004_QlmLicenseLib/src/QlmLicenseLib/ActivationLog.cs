using System;
using System.Data;
using QlmServerUtils;

namespace QlmLicenseLib
{
    public class ActivationLog
    {
        private const string ModuleName = "ActivationLog";

        #region Properties

        private int ID { get; set; }

        /// <summary>
        /// Reference to parent Activation Key ID in License table.
        /// </summary>
        public string ActivationKey { get; set; }

        /// <summary>
        /// Computer's GUID. Passed by the client to identofy the client machine.
        /// </summary>
        public string ComputerKey { get; set; }

        /// <summary>
        /// Name of the computer requesting activation.
        /// </summary>
        public string ComputerName { get; set; }

        /// <summary>
        /// Identifier of the client computer requesting activation. Could be any string the application needs.
        /// </summary>
        public string ComputerID { get; set; }

        /// <summary>
        /// Date of activation.
        /// </summary>
        public DateTime ActivationDate { get; set; }

        /// <summary>
        /// Date of last update to LastAccessed field when the machine checks for updated license uisng Auto License Update.
        /// </summary>
        public DateTime LastAccessedDate { get; set; }

        /// <summary>
        /// Number of time this license is updated.
        /// </summary>
        public int ActivationCount { get; set; }

        /// <summary>
        /// User Data
        /// </summary>
        public string UserData1 { get; set; }

        public EComputerType ComputerType { get; set; }

        public string IP_Address { get; set; }

        /// <summary>
        /// User consent that we can share their activation information with third parties (service providers).
        /// </summary>
        public bool PrivacyConsent { get; set; }

        /// <summary>
        /// PrivacyConsent Last Update
        /// </summary>
        public DateTime PrivacyConsentLastUpdate { get; set; }

        public string ClientVersion { get; set; }

        /// <summary>
        /// Activation Email
        /// </summary>
        public string ActivationEmail { get; set; }

        /// <summary>
        /// Activation Full Name
        /// </summary>
        public string ActivationFullName { get; set; }

        /// <summary>
        /// Activation User ID
        /// </summary>
        public int UserID { get; set; }


        /// <summary>
        /// Offline expiry date.
        /// </summary>
        public DateTime OfflineExpiryDate { get; set; }
        #endregion

        /// <summary>
        /// Fills the record from one database row. Columns missing from the row's table or holding
        /// DBNull leave the default: empty string for text, zero for numbers, DateTime.MinValue for
        /// dates and false for flags.
        /// </summary>
        public ActivationLog(DataRow row)
        {
            // Any failure, such as a bad cast or an unknown computer type, is only logged; the
            // object is still built, and every property not yet assigned keeps its default.
            try
            {
                // ID is read from the ApplicationID column, not from a column named after ID.
                ID = GetColumnValue<int>(row, SmartXMLFilterProperties.ApplicationID);
                string strTemp;
                strTemp = GetColumnValue<String>(row, SmartXMLFilterProperties.ActivationKey);
                // Text properties are never left null, so callers can use them without a null
                // check.
                if (strTemp == null)
                    strTemp = string.Empty;
                ActivationKey = strTemp;
                strTemp = GetColumnValue<String>(row, SmartXMLFilterProperties.ComputerKey);
                if (strTemp == null)
                    strTemp = string.Empty;
                ComputerKey = strTemp;
                strTemp = GetColumnValue<String>(row, SmartXMLFilterProperties.ComputerName);
                if (strTemp == null)
                    strTemp = string.Empty;
                ComputerName = strTemp;
                strTemp = GetColumnValue<String>(row, SmartXMLFilterProperties.ComputerID);
                if (strTemp == null)
                    strTemp = string.Empty;
                ComputerID = strTemp;
                ActivationDate = GetColumnValue<DateTime>(row, SmartXMLFilterProperties.ActivationDate);
                LastAccessedDate = GetColumnValue<DateTime>(row, SmartXMLFilterProperties.LastAccessedDate);
                ActivationCount = GetColumnValue<int>(row, SmartXMLFilterProperties.ActivationCount);
                strTemp = GetColumnValue<String>(row, SmartXMLFilterProperties.UserData1);
                if (strTemp == null)
                    strTemp = string.Empty;
                UserData1 = strTemp;

                strTemp = GetColumnValue<String>(row, SmartXMLFilterProperties.IP_Address);
                if (strTemp == null)
                    strTemp = string.Empty;
                IP_Address = strTemp;
                PrivacyConsent = GetColumnValue<bool>(row, SmartXMLFilterProperties.PrivacyConsent);
                PrivacyConsentLastUpdate = GetColumnValue<DateTime>(row, SmartXMLFilterProperties.PrivacyConsentLastUpdate);
                strTemp = GetColumnValue<String>(row, SmartXMLFilterProperties.ClientVersion);
                if (strTemp == null)
                    strTemp = string.Empty;
                ClientVersion = strTemp;
                UserID = GetColumnValue<int>(row, SmartXMLFilterProperties.UserID);
                OfflineExpiryDate = GetColumnValue<DateTime>(row, SmartXMLFilterProperties.OfflineExpiryDate);

                // ComputerType is read last among the typed values, so a parse failure here still
                // leaves the earlier properties set, but ActivationEmail and ActivationFullName
                // stay null.
                strTemp = GetColumnValue<String>(row, SmartXMLFilterProperties.ComputerType);
                // An empty or whitespace value leaves ComputerType at the enum's default. A name
                // that is not an EComputerType member makes Enum.Parse throw, and the catch below
                // handles it. Matching is case-sensitive and ignores surrounding spaces.
                if (strTemp == null)
                    strTemp = string.Empty;
                {
                    //Can return empty for older licenses.
                    if (!string.IsNullOrWhiteSpace(strTemp))
                        ComputerType = (EComputerType)Enum.Parse(typeof(EComputerType), strTemp.Trim());
                }

                strTemp = GetColumnValue<String>(row, SmartXMLFilterProperties.ActivationEmail);
                if (strTemp == null)
                    strTemp = string.Empty;
                ActivationEmail = strTemp;

                strTemp = GetColumnValue<String>(row, SmartXMLFilterProperties.ActivationFullName);
                if (strTemp == null)
                    strTemp = string.Empty;
                ActivationFullName = strTemp;
            }
            catch (Exception ex)
            {
                // ActivationKey is in the log text only if the failure happened after it was
                // assigned; otherwise it adds nothing.
                QlmLicense.LogEvent(1, 5, ModuleName, "ActivationLog:" + ActivationKey + "  Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns default(T) when the column is absent or DBNull. Otherwise it uses a plain
        /// unboxing cast, so the column's stored type must match T exactly; an Int64 column read as
        /// int throws InvalidCastException.
        /// </summary>
        T GetColumnValue<T>(DataRow row, string columnName)
        {
            if (row.Table.Columns.Contains(columnName))
                if (row[columnName] != DBNull.Value)
                    return (T)row[columnName];
            return (default(T));
        }

    }
}
