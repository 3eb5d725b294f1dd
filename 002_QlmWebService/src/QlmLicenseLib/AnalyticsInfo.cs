using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    /// <summary>
    /// Exposed to COM under a fixed ProgId and Guid; changing either breaks COM clients already
    /// registered against them.
    /// </summary>
    [ProgId("Bratelor.AnalyticsInfo")]
   [Guid("452CDB4A-B8AF-4C78-AA5C-B637BA76F637")]
    [ComVisible(true)]
   [ToolboxItem(false)]
    public class AnalyticsInfo : IAnalyticsInfo
    {
       public AnalyticsInfo()
       {
       }
	   string installID = string.Empty;
		string activationKey = string.Empty;
		string computerKey = string.Empty;
		DateTime expiryDate = DateTime.MinValue;
		DateTime installDate = DateTime.MinValue;
		DateTime uninstallDate = DateTime.MinValue;
		DateTime lastAccessedDate = DateTime.MinValue;
		string swVersion;
		string osVersion;
		string computerName;
		string computerID;
		bool trial;
		string productName;
		int majorVersion;
		int minorVersion;
		string customData1;
		string customData2;
		string customData3;
		string warningMessage = string.Empty;
		string errorMessage = string.Empty;
		string infoMessage = string.Empty;
		/// <summary>
		/// The day counters start at -1, which tells an unset value apart from a real count of 0.
		/// </summary>
		int idleDays = -1;
		int daysInstalled = -1;
		int daysUsed = -1;
		/// <summary>
		/// Starts as a fresh LicenseInfo, so LicenseInfo is not null unless a caller assigns null.
		/// </summary>
		LicenseInfo licenseInfo = new LicenseInfo();
		#region Public Properties

        public string WarningMessage
        {
            get { return warningMessage; }
            set { warningMessage = value; }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }

        public string InfoMessage
        {
            get { return infoMessage; }
            set { infoMessage = value; }
        }

		/// <summary>
		/// The activation key installed on the current system
		/// </summary>
        public string ActivationKey
        {
            get { return activationKey; }
            set { activationKey = value; }
        }
		
		/// <summary>
		/// The computer key installed on the current system
		/// </summary>
        public string ComputerKey
        {
            get { return computerKey; }
            set { computerKey = value; }
        }

		/// <summary>
		/// Expiry date. As derived from key.
		/// </summary>
        public DateTime ExpiryDate
        {
            get { return expiryDate; }
            set { expiryDate = value; }
        }

		/// <summary>
		/// Estimated installed date. The earliest date discovered at initialization.
		/// </summary>
        public DateTime InstallDate
        {
            get { return installDate; }
            set { installDate = value; }
        }

		/// <summary>
		/// Uninstalled date. InstallDate is assumed to be insatlled date as discovered earlier on.
		/// </summary>
        public DateTime UninstallDate
        {
            get { return uninstallDate; }
            set { uninstallDate = value; }
        }

		/// <summary>
		/// The last date the app ran
		/// </summary>
        public DateTime LastAccessedDate
        {
            get { return lastAccessedDate; }
            set { lastAccessedDate = value; }
        }

		/// <summary>
		/// Gets or sets the application version string
		/// </summary>
        public string SwVersion
        {
            get { return swVersion; }
            set { swVersion = value; }
        }

		/// <summary>
		/// Gets or sets the operating system version string
		/// </summary>
        public string OsVersion
        {
            get { return osVersion; }
            set { osVersion = value; }
        }

		/// <summary>
		/// Gets or sets the computer name string
		/// </summary>
        public string ComputerName
        {
            get { return computerName; }
            set { computerName = value; }
        }

		/// <summary>
		/// Gets or sets the computer ID string
		/// </summary>
        public string ComputerID
        {
            get { return computerID; }
            set { computerID = value; }
        }
		
		/// <summary>
		/// Gets or sets whether this is a trial
		/// </summary>
        public bool Trial
        {
            get { return trial; }
            set { trial = value; }
        }
		
		/// <summary>
		/// Gets or sets the product name string
		/// </summary>
        public string ProductName
        {
            get { return productName; }
            set { productName = value; }
        }
		
		/// <summary>
		/// Gets or sets the product major version
		/// </summary>
        public int MajorVersion
        {
            get { return majorVersion; }
            set { majorVersion = value; }
        }
		
		/// <summary>
		/// Gets or sets the product minor version
		/// </summary>
        public int MinorVersion
        {
            get { return minorVersion; }
            set { minorVersion = value; }
        }

        /// <summary>
        /// Custom Data string
        /// </summary>
        public string CustomData1
        {
            get { return customData1; }
            set { customData1 = value; }
        }

        /// <summary>
        /// Custom Data string
        /// </summary>
        public string CustomData2
        {
            get { return customData2; }
            set { customData2 = value; }
        }

        /// <summary>
        /// Custom Data string
        /// </summary>
        public string CustomData3
        {
            get { return customData3; }
            set { customData3 = value; }
        }

        public string InstallID
        {
            get { return installID; }
            set { installID = value; }
        }

        /// <summary>
        /// number of days idle since last access date
        /// </summary>
        public int IdleDays
        {
            get { return idleDays; }
            set { idleDays = value; }
        }

        /// <summary>
        /// No. of days installed
        /// </summary>
        public int DaysInstalled
        {
            get { return daysInstalled; }
            set { daysInstalled = value; }
        }

        /// <summary>
        /// No of days used
        /// </summary>
        public int DaysUsed
        {
            get { return daysUsed; }
            set { daysUsed = value; }
        }

        public LicenseInfo LicenseInfo
        {
            get { return licenseInfo; }
            set { licenseInfo = value; }
        }
        #endregion
    }
}
