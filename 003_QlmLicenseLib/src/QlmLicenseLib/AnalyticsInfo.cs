/*
 * Holds one installation's analytics and license record as a plain property bag, exposed to COM
 * through IAnalyticsInfo. It has no logic: callers fill the properties and read them back. The
 * only work happens at construction, where field initializers set the default values and create a
 * fresh LicenseInfo.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

using System.Data.OleDb;





namespace QlmLicenseLib
{
    #region AnalyticsInfo class
    /// <summary>
    /// The fixed GUID and ProgId let COM clients create this class by those identifiers, so
    /// changing either breaks clients registered against the old values. ToolboxItem(false) keeps
    /// it out of the designer toolbox.
    /// </summary>
    [System.Runtime.InteropServices.ProgIdAttribute("Bratelor.AnalyticsInfo")]
    [System.Runtime.InteropServices.GuidAttribute("452CDB4A-B8AF-4C78-AA5C-B637BA76F637")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    [ToolboxItem(false)]
    public class AnalyticsInfo : IAnalyticsInfo
    {
        /// <summary>
        /// COM creation needs this public parameterless constructor. Every default comes from the
        /// field initializers, which run before this empty body.
        /// </summary>
        public AnalyticsInfo()
        {
          
        }

        /// <summary>
        /// The message, key and install ID fields start as empty strings rather than null, so
        /// reading them without a prior set never returns null.
        /// </summary>
        private string _warningMessage = string.Empty;
        public String WarningMessage
        {
            get { return _warningMessage; }
            set { _warningMessage = value; }
        }

        private string _errorMessage = string.Empty;
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }

        private string _infoMessage = string.Empty;
        public string InfoMessage
        {
            get { return _infoMessage; }
            set { _infoMessage = value; }
        }
        private string _activationKey = string.Empty;
        public string ActivationKey { get { return _activationKey; } set { _activationKey = value; } }

        private string _computerKey = string.Empty;
        public string ComputerKey { get { return _computerKey; } set { _computerKey = value; } }

        /// <summary>
        /// DateTime.MinValue marks a date that was never set. Readers should compare against it
        /// before doing date arithmetic.
        /// </summary>
        private DateTime _expiryDate = DateTime.MinValue;
        public DateTime ExpiryDate { get { return _expiryDate; } set { _expiryDate = value; } }

        private DateTime _installDate = DateTime.MinValue;
        public DateTime InstallDate { get { return _installDate; } set { _installDate = value; } }

        private DateTime _uninstallDate = DateTime.MinValue;
        public DateTime UninstallDate { get { return _uninstallDate; } set { _uninstallDate = value; } }

        private DateTime _lastAccessedDate = DateTime.MinValue;
        public DateTime LastAccessedDate { get { return _lastAccessedDate; } set { _lastAccessedDate = value; } }


        /// <summary>
        /// The string fields from here on have no initializer and default to null, unlike the
        /// message and key fields above, so callers must handle null.
        /// </summary>
        private string _SwVersion;
        public string SwVersion { get { return _SwVersion; } set { _SwVersion = value; } }

        private string _OsVersion;
        public string OsVersion { get { return _OsVersion; } set { _OsVersion = value; } }

        private string _ComputerName;
        public string ComputerName { get { return _ComputerName; } set { _ComputerName = value; } }

        private string _ComputerID;
        public string ComputerID { get { return _ComputerID; } set { _ComputerID = value; } }

        /// <summary>
        /// Trial defaults to false, and the version numbers below default to 0.
        /// </summary>
        private bool _Trial;
        public bool Trial { get { return _Trial; } set { _Trial = value; } }

        private string _ProdName;
        public string ProductName {get { return _ProdName; } set { _ProdName = value; }}
      
        private int _MajorVersion;
        public int MajorVersion { get { return _MajorVersion; } set { _MajorVersion = value; } }

        private int _MinorVersion;
        public int MinorVersion { get { return _MinorVersion; } set { _MinorVersion = value; } }

        private string _customData1;
        public string CustomData1 { get { return _customData1; } set { _customData1 = value; } }

        private string _customData2;
        public string CustomData2 { get { return _customData2; } set { _customData2 = value; } }

        private string _customData3;
        public string CustomData3 { get { return _customData3; } set { _customData3 = value; } }

        private string _installId = string.Empty;
        public string InstallID { get { return _installId; } set { _installId = value; } }

        /// <summary>
        /// The day counts start at -1, so an unassigned count can be told apart from a real count
        /// of 0.
        /// </summary>
        private int _idleDays = -1;
        public int IdleDays { get { return _idleDays; } set { _idleDays = value; } }

        private int _daysInstalled = -1;
        public int DaysInstalled { get { return _daysInstalled; } set { _daysInstalled = value; } }

        private int _daysUsed = -1;
        public int DaysUsed { get { return _daysUsed; } set { _daysUsed = value; } }

        /// <summary>
        /// Each instance gets its own LicenseInfo from the factory at construction. The setter
        /// replaces it without any check, including with null.
        /// </summary>
        private LicenseInfo _licenseInfo = LicenseInfoFactory.CreateLicenseInfo();
        public LicenseInfo LicenseInfo { get { return _licenseInfo; } set { _licenseInfo = value; } }
    }
    #endregion
}
