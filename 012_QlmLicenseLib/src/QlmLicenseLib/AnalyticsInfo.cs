/*
 * A COM-visible data holder that bundles details about one install: its ids and keys, install,
 * uninstall, expiry and last-access dates, software and OS versions, computer details, a trial
 * flag, three free-form custom strings, day counters, message texts and a LicenseInfo object. It
 * has no logic of its own. Each property reads or writes its own backing field with no validation.
 * The only work happens in the constructor, which fills the LicenseInfo slot from a factory so
 * that it starts out holding whatever that factory returns.
 */
using System;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    /// <summary>
    /// The ProgId and Guid are how COM clients create and identify this class. Changing either one
    /// breaks clients that were registered against the old values. ToolboxItem(false) keeps the
    /// class out of the designer toolbox.
    /// </summary>
    [ProgId("Bratelor.AnalyticsInfo")]
    [Guid("452CDB4A-B8AF-4C78-AA5C-B637BA76F637")]
    [ComVisible(true)]
    [System.ComponentModel.ToolboxItem(false)]
    public class AnalyticsInfo : IAnalyticsInfo
    {
        #region backing stores

        /// <summary>
        /// These string fields start as empty strings, so reading them before any assignment gives
        /// "" rather than null.
        /// </summary>
        private string installId = string.Empty;
        private string activationKey = string.Empty;
        private string computerKey = string.Empty;
        /// <summary>
        /// Each date stays at DateTime.MinValue until assigned. A reader can't tell an unassigned
        /// date from one explicitly set to MinValue.
        /// </summary>
        private DateTime expiryDate = DateTime.MinValue;
        private DateTime installDate = DateTime.MinValue;
        private DateTime uninstallDate = DateTime.MinValue;
        private DateTime lastAccessedDate = DateTime.MinValue;
        private string warningMessage = string.Empty;
        private string errorMessage = string.Empty;
        private string infoMessage = string.Empty;
        /// <summary>
        /// Unlike the fields above, these strings and the bool and int fields below have no
        /// initializer. They start as null, false or 0 until a caller sets them.
        /// </summary>
        private string swVersion;
        private string osVersion;
        private string computerName;
        private string computerId;
        private bool trial;
        private string productName;
        private int majorVersion;
        private int minorVersion;
        private string customData1;
        private string customData2;
        private string customData3;
        /// <summary>
        /// The day counters start at -1 rather than 0, so an unassigned counter differs from a real
        /// count of zero days.
        /// </summary>
        private int idleDays = -1;
        private int daysInstalled = -1;
        private int daysUsed = -1;
        private QlmLicenseLib.LicenseInfo licenseInfo;

        #endregion

        #region properties

        /// <summary>
        /// The factory call runs on every construction, so each new instance gets its LicenseInfo
        /// at creation time instead of leaving the slot null.
        /// </summary>
        public AnalyticsInfo()
        {
            this.licenseInfo = QlmLicenseLib.LicenseInfoFactory.taq();
        }

        /// <summary>
        /// The message properties are plain text slots. Setting one does not clear or affect the
        /// others.
        /// </summary>
        public string WarningMessage
        {
            get
            {
                return this.warningMessage;
            }
            set
            {
                this.warningMessage = value;
            }
        }

        public string ErrorMessage
        {
            get
            {
                return this.errorMessage;
            }
            set
            {
                this.errorMessage = value;
            }
        }

        public string InfoMessage
        {
            get
            {
                return this.infoMessage;
            }
            set
            {
                this.infoMessage = value;
            }
        }

        public string ActivationKey
        {
            get
            {
                return this.activationKey;
            }
            set
            {
                this.activationKey = value;
            }
        }

        public string ComputerKey
        {
            get
            {
                return this.computerKey;
            }
            set
            {
                this.computerKey = value;
            }
        }

        /// <summary>
        /// The setter accepts any DateTime, including dates earlier than InstallDate. No ordering
        /// between the dates is checked.
        /// </summary>
        public DateTime ExpiryDate
        {
            get
            {
                return this.expiryDate;
            }
            set
            {
                this.expiryDate = value;
            }
        }

        public DateTime InstallDate
        {
            get
            {
                return this.installDate;
            }
            set
            {
                this.installDate = value;
            }
        }

        public DateTime UninstallDate
        {
            get
            {
                return this.uninstallDate;
            }
            set
            {
                this.uninstallDate = value;
            }
        }

        public DateTime LastAccessedDate
        {
            get
            {
                return this.lastAccessedDate;
            }
            set
            {
                this.lastAccessedDate = value;
            }
        }

        public string SwVersion
        {
            get
            {
                return this.swVersion;
            }
            set
            {
                this.swVersion = value;
            }
        }

        public string OsVersion
        {
            get
            {
                return this.osVersion;
            }
            set
            {
                this.osVersion = value;
            }
        }

        public string ComputerName
        {
            get
            {
                return this.computerName;
            }
            set
            {
                this.computerName = value;
            }
        }

        /// <summary>
        /// ComputerID and ComputerKey are separate fields, and nothing keeps them consistent with
        /// each other or with ComputerName.
        /// </summary>
        public string ComputerID
        {
            get
            {
                return this.computerId;
            }
            set
            {
                this.computerId = value;
            }
        }

        /// <summary>
        /// Defaults to false because the field has no initializer.
        /// </summary>
        public bool Trial
        {
            get
            {
                return this.trial;
            }
            set
            {
                this.trial = value;
            }
        }

        public string ProductName
        {
            get
            {
                return this.productName;
            }
            set
            {
                this.productName = value;
            }
        }

        /// <summary>
        /// The major and minor versions are stored apart from SwVersion, and nothing derives one
        /// from the other.
        /// </summary>
        public int MajorVersion
        {
            get
            {
                return this.majorVersion;
            }
            set
            {
                this.majorVersion = value;
            }
        }

        public int MinorVersion
        {
            get
            {
                return this.minorVersion;
            }
            set
            {
                this.minorVersion = value;
            }
        }

        /// <summary>
        /// The three custom data slots are stored exactly as given; null is allowed.
        /// </summary>
        public string CustomData1
        {
            get
            {
                return this.customData1;
            }
            set
            {
                this.customData1 = value;
            }
        }

        public string CustomData2
        {
            get
            {
                return this.customData2;
            }
            set
            {
                this.customData2 = value;
            }
        }

        public string CustomData3
        {
            get
            {
                return this.customData3;
            }
            set
            {
                this.customData3 = value;
            }
        }

        public string InstallID
        {
            get
            {
                return this.installId;
            }
            set
            {
                this.installId = value;
            }
        }

        /// <summary>
        /// Any int is accepted, including negatives other than -1. A caller cannot rely on -1 being
        /// the only negative value.
        /// </summary>
        public int IdleDays
        {
            get
            {
                return this.idleDays;
            }
            set
            {
                this.idleDays = value;
            }
        }

        public int DaysInstalled
        {
            get
            {
                return this.daysInstalled;
            }
            set
            {
                this.daysInstalled = value;
            }
        }

        public int DaysUsed
        {
            get
            {
                return this.daysUsed;
            }
            set
            {
                this.daysUsed = value;
            }
        }

        /// <summary>
        /// The setter replaces the instance created by the constructor. Assigning null leaves the
        /// property null for later readers.
        /// </summary>
        public QlmLicenseLib.LicenseInfo LicenseInfo
        {
            get
            {
                return this.licenseInfo;
            }
            set
            {
                this.licenseInfo = value;
            }
        }

        #endregion
    }
}
