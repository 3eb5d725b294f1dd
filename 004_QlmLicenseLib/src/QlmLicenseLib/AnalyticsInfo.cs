/*
 * Holds one installation's analytics record as a property bag exposed to COM. It carries messages,
 * keys, install and uninstall dates, version and computer details, free-form custom data and a
 * nested LicenseInfo. It has no behavior of its own: other code fills the values in and reads
 * them.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace QlmLicenseLib
{
    /// <summary>
    /// The Guid and ProgId give COM clients a fixed class identity, and ToolboxItem(false) keeps
    /// the class out of the designer toolbox.
    /// </summary>
    [ToolboxItem(false)]
    [Guid("452CDB4A-B8AF-4C78-AA5C-B637BA76F637")]
    [ComVisible(true)]
    [ProgId("Bratelor.AnalyticsInfo")]
    public class AnalyticsInfo : IAnalyticsInfo
    {
        #region Properties

        public string WarningMessage { get; set; } = string.Empty;

        public string ErrorMessage { get; set; } = string.Empty;

        public string InfoMessage { get; set; } = string.Empty;

        private string _activationKey = string.Empty;
        public string ActivationKey { get { return _activationKey; } set { _activationKey = value; } }

        public string ComputerKey { get; set; } = string.Empty;

        /// <summary>
        /// The dates start at DateTime.MinValue and the messages and keys start empty. SwVersion,
        /// OsVersion, ComputerName, ComputerID, ProductName and CustomData1 to CustomData3 have no
        /// initializer, so they start null.
        /// </summary>
        public DateTime ExpiryDate { get; set; } = DateTime.MinValue;

        public DateTime InstallDate { get; set; } = DateTime.MinValue;

        public DateTime UninstallDate { get; set; } = DateTime.MinValue;

        public DateTime LastAccessedDate { get; set; } = DateTime.MinValue;

        public string SwVersion { get; set; }

        public string OsVersion { get; set; }

        public string ComputerName { get; set; }

        public string ComputerID { get; set; }

        public bool Trial { get; set; }

        public string ProductName { get; set; }

        public int MajorVersion { get; set; }

        public int MinorVersion { get; set; }

        public string CustomData1 { get; set; }

        public string CustomData2 { get; set; }

        public string CustomData3 { get; set; }

        private string _installID = string.Empty;
        public string InstallID { get { return _installID; } set { _installID = value; } }

        /// <summary>
        /// Number of Idle days since launch.
        /// </summary>
        public int IdleDays { get; set; } = -1;

        /// <summary>
        /// Number of days installed since install date.
        /// </summary>
        public int DaysInstalled { get; set; } = -1;

        /// <summary>
        /// Number of days the program has been in-use.
        /// </summary>
        public int DaysUsed { get; set; } = -1;

        /// <summary>
        /// LicenseInfo is created up front, so it is only null if a caller assigns null. The day
        /// counts above start at -1 rather than 0.
        /// </summary>
        public LicenseInfo LicenseInfo { get; set; } = new LicenseInfo();

        #endregion
    }
}
