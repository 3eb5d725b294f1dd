/*
 * Holds one record of license analytics for a single install: activation and computer keys,
 * install, uninstall, expiry and last-access dates, machine and product details, usage day counts,
 * custom data, status messages and a LicenseInfo value. Every public property is a plain get/set
 * over one private field, with no validation, conversion or events, so a value reads back exactly
 * as last assigned. Callers may fill and read the properties in any order; no call sequence is
 * required. The class is exposed to COM under a fixed ProgId and Guid so COM clients can create it
 * by name.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;
using System;

namespace QlmLicenseLib
{
    /// <summary>
    /// ToolboxItem(false) keeps the class out of the designer toolbox. The Guid is the class
    /// identifier that COM registrations bind to, so changing it or the ProgId breaks clients that
    /// were registered against the current values.
    /// </summary>
    [ToolboxItem(false)]
    [ComVisible(true)]
    [ProgId("Bratelor.AnalyticsInfo")]
    [Guid("452CDB4A-B8AF-4C78-AA5C-B637BA76F637")]
    public class AnalyticsInfo : IAnalyticsInfo
    {
        /// <summary>
        /// These three strings start as empty strings, but the text fields declared further down
        /// have no initializer and start as null. On a fresh object, ComputerKey returns "" while
        /// ComputerName returns null.
        /// </summary>
        string _activationKey = string.Empty;
        string _computerKey = string.Empty;
        string _installID = string.Empty;

        /// <summary>
        /// DateTime.MinValue stands for "not yet assigned". A new object's ExpiryDate therefore
        /// equals DateTime.MinValue until a caller sets it.
        /// </summary>
        DateTime _expiryDate = DateTime.MinValue;
        DateTime _installDate = DateTime.MinValue;
        DateTime _uninstalldate = DateTime.MinValue;
        DateTime _lastAccessedDate = DateTime.MinValue;

        string _warningMessage = string.Empty;
        string _errorMessage = string.Empty;
        string _infoMessage = string.Empty;

        private string textOsVersion;
        private string textSwVersion;
        private string textComputerName;
        private string textComputerID;
        private bool flagTrial;
        private string textProductName;
        private int numMajorVersion;
        private int numMinorVersion;
        private string textCustomData1;
        private string textCustomData2;
        private string textCustomData3;
        /// <summary>
        /// The three day counters start at -1 rather than 0, so an unassigned count can be told
        /// apart from a real count of zero days.
        /// </summary>
        private int numDaysInstalled = -1;
        private int numDaysUsed = -1;
        private int numIdleDays = -1;
        /// <summary>
        /// Each new instance gets its value from a call to Holder369.afxj(), made by the field
        /// initializer before the constructor body runs.
        /// </summary>
        private LicenseInfo propertyLicenseInfo = Holder369.afxj();

        /// <summary>
        /// COM activation by ProgId needs a public parameterless constructor. All default values
        /// come from the field initializers above, so the body stays empty.
        /// </summary>
        public AnalyticsInfo()
        {
        }

        /// <summary>
        /// The warning, error and info messages are independent fields. Setting one never clears or
        /// changes the others.
        /// </summary>
        public string WarningMessage
        {
            get
            {
              return _warningMessage;
            }
            set
            {
              _warningMessage = value;
            }
        }

        public string ErrorMessage
        {
            get
            {
              return _errorMessage;
            }
            set
            {
              _errorMessage = value;
            }
        }

        public string InfoMessage
        {
            get
            {
              return _infoMessage;
            }
            set
            {
              _infoMessage = value;
            }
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

        /// <summary>
        /// The setter accepts any DateTime. No order is enforced among the install, uninstall,
        /// expiry and last-accessed dates, so an expiry earlier than the install date is stored
        /// unchanged.
        /// </summary>
        public DateTime ExpiryDate
        {
            get
            {
              return _expiryDate;
            }
            set
            {
              _expiryDate = value;
            }
        }

        public DateTime InstallDate
        {
            get
            {
              return _installDate;
            }
            set
            {
              _installDate = value;
            }
        }

        public DateTime UninstallDate
        {
            get
            {
              return _uninstalldate;
            }
            set
            {
              _uninstalldate = value;
            }
        }
        public DateTime LastAccessedDate
        {
            get
            {
              return _lastAccessedDate;
            }
            set
            {
              _lastAccessedDate = value;
            }
        }

        public string SwVersion
        {
            get
            {
                return this.textSwVersion;
            }
            set
            {
                this.textSwVersion = value;
            }
        }

        public string OsVersion
        {
            get
            {
                return this.textOsVersion;
            }
            set
            {
                this.textOsVersion = value;
            }
        }

        public string ComputerName
        {
            get
            {
                return this.textComputerName;
            }
            set
            {
                this.textComputerName = value;
            }
        }

        public string ComputerID
        {
            get
            {
                return this.textComputerID;
            }
            set
            {
                this.textComputerID = value;
            }
        }

        /// <summary>
        /// Trial reads false until it is assigned.
        /// </summary>
        public bool Trial
        {
            get
            {
                return this.flagTrial;
            }
            set
            {
                this.flagTrial = value;
            }
        }

        public string ProductName
        {
            get
            {
                return this.textProductName;
            }
            set
            {
                this.textProductName = value;
            }
        }

        /// <summary>
        /// MajorVersion and MinorVersion default to 0. They are stored separately from the
        /// SwVersion text and are never derived from it.
        /// </summary>
        public int MajorVersion
        {
            get
            {
                return this.numMajorVersion;
            }
            set
            {
                this.numMajorVersion = value;
            }
        }

        public int MinorVersion
        {
            get
            {
                return this.numMinorVersion;
            }
            set
            {
                this.numMinorVersion = value;
            }
        }

        /// <summary>
        /// The three custom data slots start as null and are passed through untouched. Any meaning
        /// they carry is left to the caller.
        /// </summary>
        public string CustomData1
        {
            get
            {
                return this.textCustomData1;
            }
            set
            {
                this.textCustomData1 = value;
            }
        }

        public string CustomData2
        {
            get
            {
                return this.textCustomData2;
            }
            set
            {
                this.textCustomData2 = value;
            }
        }

        public string CustomData3
        {
            get
            {
                return this.textCustomData3;
            }
            set
            {
                this.textCustomData3 = value;
            }
        }

        public string InstallID
        {
            get
            {
                return this._installID;
            }
            set
            {
                this._installID = value;
            }
        }

        /// <summary>
        /// IdleDays, DaysInstalled and DaysUsed return -1 until set. None of them is computed from
        /// the stored dates; for example, setting InstallDate does not change DaysInstalled.
        /// </summary>
        public int IdleDays
        {
            get
            {
                return this.numIdleDays;
            }
            set
            {
                this.numIdleDays = value;
            }
        }

        public int DaysInstalled
        {
            get
            {
                return this.numDaysInstalled;
            }
            set
            {
                this.numDaysInstalled = value;
            }
        }

        public int DaysUsed
        {
            get
            {
                return this.numDaysUsed;
            }
            set
            {
                this.numDaysUsed = value;
            }
        }

        /// <summary>
        /// The getter returns the stored field as it is. The setter may replace the value set at
        /// construction with any other value, including null.
        /// </summary>
        public LicenseInfo LicenseInfo
        {
            get
            {
                return this.propertyLicenseInfo;
            }
            set
            {
                this.propertyLicenseInfo = value;
            }
        }
    }
}
