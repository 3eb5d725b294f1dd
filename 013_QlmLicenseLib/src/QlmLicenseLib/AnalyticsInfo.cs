using System;
using System.Runtime.InteropServices;
using System.ComponentModel;


namespace QlmLicenseLib
{
    /// <summary>
    /// Bratelor analytics information transfer class. 
    /// </summary>
    [
        Guid("452CDB4A-B8AF-4C78-AA5C-B637BA76F637"),
        ComVisible(true),
        ToolboxItem(false),
        ProgId("Bratelor.AnalyticsInfo"),
    ]
    public class AnalyticsInfo : IAnalyticsInfo
    {


        /// <summary>
        /// Left null until assigned, unlike installID and the key and message fields below, which
        /// start as string.Empty; readers must handle null for these four.
        /// </summary>
        private string swVersion;
        private string osVersion;
        private string computerName;
        private string computerID;
        /// <summary>
        /// Starts as string.Empty rather than null, so a reader that never had an install ID sees
        /// an empty string.
        /// </summary>
        private string installID = string.Empty;
        private string activationKey = string.Empty;
        private string computerKey = string.Empty;

        /// <summary>
        /// DateTime.MinValue marks "not set" for all four dates; a reader should treat MinValue as
        /// absent rather than as a real date.
        /// </summary>
        private DateTime expiryDate = DateTime.MinValue;
        private DateTime installDate = DateTime.MinValue;
        private DateTime uninstallDate = DateTime.MinValue;
        private DateTime lastAccessedDate = DateTime.MinValue;

        /// <summary>
        /// Messages default to string.Empty so callers can test length without a null check until a
        /// setter assigns null.
        /// </summary>
        private string warningMessage = string.Empty;
        private string errorMessage = string.Empty;
        private string infoMessage = string.Empty;

        /// <summary>
        /// Defaults to false, so an instance that was never filled in reads as not being a trial.
        /// </summary>
        private bool trial;
        private string productName;
        private int majorVersion;
        private int minorVersion;
        /// <summary>
        /// The three counters start at -1, not 0, so "not known" is told apart from a real count of
        /// zero days; keep that sentinel if the default changes.
        /// </summary>
        private int idleDays = -1;
        private int daysInstalled = -1;
        private int daysUsed = -1;
        /// <summary>
        /// The three custom data fields carry no format rule here and start as null.
        /// </summary>
        private string customData1;
        private string customData2;
        private string customData3;


        /// <summary>
        /// Created eagerly, so LicenseInfo is non-null on a fresh instance; only an explicit null
        /// assigned through the setter makes it null.
        /// </summary>
        private LicenseInfo licenseInfo = new LicenseInfo();

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyticsInfo" /> class.
        /// </summary>
        public AnalyticsInfo()
        {
        }


        /// <summary>
        /// Gets or sets the warning message.
        /// </summary>
        /// <value>The warning message.</value>
        public string WarningMessage
        {
            get
            {
                return warningMessage;
            }

            set
            {
                warningMessage = value;
            }
        }
        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        /// <value>The error message.</value>
        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
            set
            {
                errorMessage = value;
            }
        }
        /// <summary>
        /// Gets or sets the information message.
        /// </summary>
        /// <value>The information message.</value>
        public string InfoMessage
        {
            get
            {
                return infoMessage;
            }

            set
            {
                infoMessage = value;
            }
        }

        /// <summary>
        /// Gets or sets the activation key.
        /// </summary>
        /// <value>The activation key.</value>
        public string ActivationKey
        {
            // No validation or trimming is done on keys; whatever is assigned, including null, is
            // returned unchanged.
            get { return activationKey; }
            set { activationKey = value; }
        }

        /// <summary>
        /// Gets or sets the computer key.
        /// </summary>
        /// <value>The computer key.</value>
        public string ComputerKey
        {
            get { return computerKey; }
            set { computerKey = value; }
        }

        /// <summary>
        /// Gets or sets the expiry date.
        /// </summary>
        /// <value>The expiry date.</value>
        public DateTime ExpiryDate
        {
            // Stored as given, with no conversion between local and UTC time; the Kind of the
            // assigned value is kept.
            get { return expiryDate; }
            set { expiryDate = value; }
        }

        /// <summary>
        /// Gets or sets the install date.
        /// </summary>
        /// <value>The install date.</value>
        public DateTime InstallDate
        {
            get { return installDate; }
            set { installDate = value; }
        }

        /// <summary>
        /// Gets or sets the uninstall date.
        /// </summary>
        /// <value>The uninstall date.</value>
        public DateTime UninstallDate
        {
            get { return uninstallDate; }
            set { uninstallDate = value; }
        }
        /// <summary>
        /// Gets or sets the last accessed date.
        /// </summary>
        /// <value>The last accessed date.</value>
        public DateTime LastAccessedDate
        {
            get { return lastAccessedDate; }
            set { lastAccessedDate = value; }
        }

        /// <summary>
        /// Gets the software version.
        /// </summary>
        /// <value>The sw version.</value>
        public string SwVersion
        {
            // Despite the summary saying "Gets", this property and the ones that follow also have
            // public setters.
            get
            {
                return swVersion;
            }

            set
            {
                swVersion = value;
            }
        }
        /// <summary>
        /// Gets the operating system version.
        /// </summary>
        /// <value>The operating system version.</value>
        public string OsVersion
        {
            get
            {
                return osVersion;
            }

            set
            {
                osVersion = value;
            }
        }
        /// <summary>
        /// Gets the computer name.
        /// </summary>
        /// <value>The computer name.</value>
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
        /// <summary>
        /// Gets the computer uniqueID.
        /// </summary>
        /// <value> The computer uniqueID.</value>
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
        /// <summary>
        /// Gets a value indicating whether this instance is evaluation mode.
        /// </summary>
        /// <value><c>true</c> if this instance is evaluation mode; otherwise, <c>false</c>.</value>
        public bool Trial
        {
            // The summary calls this evaluation mode; the value is just a stored flag and is not
            // derived from ExpiryDate or the day counts.
            get
            {
                return trial;
            }

            set
            {
                trial = value;
            }
        }
        /// <summary>
        /// Gets or sets the name of the product.
        /// </summary>
        /// <value>The name of the product.</value>
        public string ProductName
        {
            get
            {
                return productName;
            }

            set
            {
                productName = value;
            }
        }


        /// <summary>
        /// Gets or sets the major version.
        /// </summary>
        /// <value>The major version.</value>
        public int MajorVersion
        {
            // Major and minor versions are plain integers with no range check; negative values are
            // stored as given.
            get
            {
                return majorVersion;
            }

            set
            {
                majorVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the minor version.
        /// </summary>
        /// <value>The minor version.</value>
        public int MinorVersion
        {
            get
            {
                return minorVersion;
            }

            set
            {
                minorVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the custom data1.
        /// </summary>
        /// <value>The custom data1.</value>
        public string CustomData1
        {
            get
            {
                return customData1;
            }
            set
            {
                customData1 = value;
            }
        }

        /// <summary>
        /// Gets or sets the custom data2.
        /// </summary>
        /// <value>The custom data2.</value>
        public string CustomData2
        {
            get
            {
                return customData2;
            }
            set
            {
                customData2 = value;
            }
        }
        /// <summary>
        /// Gets or sets the custom data3.
        /// </summary>
        /// <value>The custom data3.</value>
        public string CustomData3
        {
            get
            {
                return customData3;
            }
            set
            {
                customData3 = value;
            }
        }
        /// <summary>
        /// Gets or sets the install identifier.
        /// </summary>
        /// <value>The install identifier.</value>
        public string InstallID
        {
            get
            {
                return installID;
            }
            set
            {
                installID = value;
            }
        }
        /// <summary>
        /// Gets the number of idle days.
        /// </summary>
        /// <value>Number of idle days.</value>
        public int IdleDays
        {
            // A value of -1 means the count was never set; any other value, including negatives
            // other than -1, is stored unchanged.
            get
            {
                return idleDays;
            }

            set
            {
                idleDays = value;
            }
        }
        /// <summary>
        /// Gets the number of days installed.
        /// </summary>
        /// <value>Number of days installed.</value>
        public int DaysInstalled
        {
            // There is no check that this stays consistent with InstallDate; the two are set
            // independently.
            get
            {
                return daysInstalled;
            }

            set
            {
                daysInstalled = value;
            }
        }
        /// <summary>
        /// Gets the number of days used.
        /// </summary>
        /// <value>Number of days used.</value>
        public int DaysUsed
        {
            // There is no check that this stays at or below DaysInstalled; both are free-standing
            // values.
            get
            {
                return daysUsed;
            }

            set
            {
                daysUsed = value;
            }
        }

        /// <summary>
        /// Gets or sets the license information.
        /// </summary>
        /// <value>The license information.</value>
        public LicenseInfo LicenseInfo
        {
            // Returns the same instance held by this object, so changes made through the returned
            // reference show up here.
            get { return licenseInfo; }
            // Replaces the reference; null is accepted and undoes the non-null default.
            set { licenseInfo = value; }
        }
    }
}
