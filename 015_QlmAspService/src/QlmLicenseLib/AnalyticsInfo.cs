/*
 * Holds analytics figures for one installation and exposes them to COM clients under a fixed
 * ProgId and Guid. Every member is a get/set pair over a private field, and nothing is computed or
 * validated here. The field initializers set the starting state: messages, install ID and keys
 * start empty, and dates start at DateTime.MinValue. The three day counters start at -1, and
 * LicenseInfo starts as a fresh instance.
 */
using System;
using QlmAdminDotNet;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace QlmLicenseLib
{
    /// <summary>
    /// COM clients find this class by the ProgId and Guid, so changing either breaks existing
    /// registrations. ToolboxItem(false) keeps it out of the designer toolbox.
    /// </summary>
    [ComVisible(true)]
    [ProgId("Bratelor.AnalyticsInfo")] 
    [Guid("452CDB4A-B8AF-4C78-AA5C-B637BA76F637")]
    [ToolboxItem(false)]
    public class AnalyticsInfo : IAnalyticsInfo
    {
        /// <summary>
        /// COM activation needs a public parameterless constructor; all initial state comes from
        /// the field initializers.
        /// </summary>
        public AnalyticsInfo()
        {
        }

        /// <summary>
        /// The message properties start empty rather than null, so reading them before assignment
        /// gives "".
        /// </summary>
        public string WarningMessage
        {
            set { warningMessage = value; }
            get { return warningMessage; }
        }
        public string ErrorMessage
        {
            set { errorMessage = value; }
            get { return errorMessage; }
        }
        public string InfoMessage
        {
            set { infoMessage = value; }
            get { return infoMessage; }
        }
        public string ActivationKey
        {
            set { activationKey = value; }
            get { return activationKey; }
        }
        public string ComputerKey
        {
            set { computerKey = value; }
            get { return computerKey; }
        }
        /// <summary>
        /// The four date properties return DateTime.MinValue until assigned.
        /// </summary>
        public DateTime ExpiryDate
        {
            set { expiryDate = value; }
            get { return expiryDate; }
        }
        public DateTime InstallDate
        {
            set { installDate = value; }
            get { return installDate; }
        }
        public DateTime UninstallDate
        {
            set { uninstallDate = value; }
            get { return uninstallDate; }
        }
        public DateTime LastAccessedDate
        {
            set { lastAccessedDate = value; }
            get { return lastAccessedDate; }
        }
        /// <summary>
        /// SwVersion, OsVersion, ComputerName, ComputerID, ProductName and the CustomData
        /// properties have no initializer and return null until set.
        /// </summary>
        public string SwVersion
        {
            set { swVersion = value; }
            get { return swVersion; }
        }
        public string OsVersion
        {
            set { osVersion = value; }
            get { return osVersion; }
        }
        public string ComputerName
        {
            set { computerName = value; }
            get { return computerName; }
        }
        public string ComputerID
        {
            set { computerID = value; }
            get { return computerID; }
        }

        public bool Trial
        {
            set { trial = value; }
            get { return trial; }
        }

        public string ProductName
        {
            set { productName = value; }
            get { return productName; }
        }

        public int MajorVersion
        {
            set { majorVersion = value; }
            get { return majorVersion; }
        }

        public int MinorVersion
        {
            set { minorVersion = value; }
            get { return minorVersion; }
        }

        public string CustomData1
        {
            set { customData1 = value; }
            get { return customData1; }
        }

        public string CustomData2
        {
            set { customData2 = value; }
            get { return customData2; }
        }

        public string CustomData3
        {
            set { customData3 = value; }
            get { return customData3; }
        }

        public string InstallID
        {
            set { installID = value; }
            get { return installID; }
        }

        /// <summary>
        /// IdleDays, DaysInstalled and DaysUsed return -1 until assigned.
        /// </summary>
        public int IdleDays
        {
            set { idleDays = value; }
            get { return idleDays; }
        }

        public int DaysInstalled
        {
            set { daysInstalled = value; }
            get { return daysInstalled; }
        }

        public int DaysUsed
        {
            set { daysUsed = value; }
            get { return daysUsed; }
        }
        /// <summary>
        /// Never null unless a caller assigns null, because the field starts with a new
        /// LicenseInfo.
        /// </summary>
        public LicenseInfo LicenseInfo
        {
            set { licenseInfo = value; }
            get { return licenseInfo; }
        }

        /// <summary>
        /// Only these six text fields start as empty strings; the other text fields below start
        /// null.
        /// </summary>
        string installID = string.Empty;
        string warningMessage = string.Empty;
        string errorMessage = string.Empty;
        string infoMessage = string.Empty;
        string activationKey = string.Empty;
        string computerKey = string.Empty;
        /// <summary>
        /// DateTime.MinValue stands for a date that has not been set.
        /// </summary>
        DateTime expiryDate = DateTime.MinValue;
        DateTime installDate = DateTime.MinValue;
        DateTime uninstallDate = DateTime.MinValue;
        DateTime lastAccessedDate = DateTime.MinValue;
        string swVersion;
        string osVersion;
        string computerName;
        string computerID;
        /// <summary>
        /// Defaults to non-trial.
        /// </summary>
        bool trial = false;
        string productName;
        int majorVersion;
        int minorVersion;
        string customData1;
        string customData2;
        string customData3;

        /// <summary>
        /// The counters start at -1 rather than 0, so a zero that a caller stores can be told apart
        /// from a value never set.
        /// </summary>
        int idleDays = -1;
        int daysInstalled = -1;
        int daysUsed = -1;

        /// <summary>
        /// Created per instance, so each AnalyticsInfo owns its own LicenseInfo until the setter
        /// replaces it.
        /// </summary>
        LicenseInfo licenseInfo = new LicenseInfo();
    }
}
