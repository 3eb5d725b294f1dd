/*
 * Holds analytics and license-state values for one installation as a plain property bag that COM
 * clients can create and read. Every property only reads or writes its backing field, with no
 * validation, conversion or side effects, so callers can fill and read it in any order. The field
 * defaults mark values that are not yet set: empty strings for keys, IDs and messages,
 * DateTime.MinValue for dates, and -1 for day counts. The first group of strings starts null. The
 * nested license object is built when the instance is created and can be replaced as a whole
 * through its property.
 */
namespace QlmLicenseLib
{
    using System.Runtime.InteropServices;
    using System.ComponentModel;
    using System;
    
    
    


    /// <summary>
    /// The fixed Guid and ProgId are the identifiers COM clients use to find and create this class,
    /// so changing either one stops existing registrations and clients from matching it.
    /// ToolboxItem(false) keeps the class out of the designer toolbox.
    /// </summary>
    [Guid("452CDB4A-B8AF-4C78-AA5C-B637BA76F637"), 
       ComVisible(true), ProgId("Bratelor.AnalyticsInfo"), ToolboxItem(false)]
    public class AnalyticsInfo: IAnalyticsInfo
    {
        /// <summary>
        /// These strings have no initializer, so they read as null until set. The keys and messages
        /// further down start as empty strings instead.
        /// </summary>
        private string swVersion;
        private string osVersion;
        private string computerName;
        private string computerID;
        /// <summary>
        /// Left at the type defaults: trial reads false and both version numbers read 0 until
        /// assigned.
        /// </summary>
        private bool trial;
        private string productName;
        private int majorVersion;
        private int minorVersion;
        private string customData1;
        private string customData2;
        private string customData3;
        /// <summary>
        /// Starting with an empty string means readers get "" rather than null before any value is
        /// stored.
        /// </summary>
        private string installID = string.Empty;
        private string activationKey = string.Empty;
        private string computerKey = string.Empty;
        /// <summary>
        /// DateTime is a value type and cannot be null, so MinValue stands for a date that has not
        /// been set. Callers should compare against DateTime.MinValue to detect that case.
        /// </summary>
        private DateTime expiryDate = DateTime.MinValue;
        private DateTime installDate = DateTime.MinValue;
        private DateTime uninstallDate = DateTime.MinValue;
        private DateTime lastAccessedDate = DateTime.MinValue;
        private string warningMessage = string.Empty;
        private string errorMessage = string.Empty;
        private string infoMessage = string.Empty;

        /// <summary>
        /// -1 marks a count that has not been filled in, which leaves 0 free to mean a real count
        /// of zero days.
        /// </summary>
        private int idleDays = -1;
        private int daysInstalled = -1;
        private int daysUsed = -1;
        /// <summary>
        /// Each instance gets its own object from the factory, created before the constructor body
        /// runs, so the property below starts with that object.
        /// </summary>
        private LicenseInfo licenseInfo = LicenseInfoFactory.Create();

        /// <summary>
        /// A public parameterless constructor is what COM activation needs to create the object.
        /// All state comes from the field initializers above.
        /// </summary>
        public AnalyticsInfo()
		{
		}

        /// <summary>
        /// The setter stores whatever it is given, including null, so a message can become null
        /// even though it starts as an empty string.
        /// </summary>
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


        /// <summary>
        /// The dates are stored independently of each other; nothing checks that the expiry falls
        /// after the install date.
        /// </summary>
        public DateTime ExpiryDate
        {
            get
            {
                return expiryDate;
            }
            set
            {
            expiryDate = value;
            }
        }

        public DateTime InstallDate
        {
            get
            {
                return installDate;
            }
            set
            {
            installDate = value;
            }
        }

        public DateTime UninstallDate
        {
            get
            {
                return uninstallDate;
            }
            set
            {
            uninstallDate = value;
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
        public string SwVersion
        {
            get
            {
                return swVersion;
            }
            set
            {
            swVersion = value;
            }
        }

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

        public bool Trial
        {
            get
            {
                return trial;
            }
            set
            {
            trial = value;
            }
        }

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

        public int MajorVersion
        {
            get
            {
                return majorVersion;
            }
            set
            {
            majorVersion = value;
            }
        }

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
        /// Any int is accepted, and nothing here derives the value from the dates above. A caller
        /// that never sets it will read -1.
        /// </summary>
        public int IdleDays
        {
            get
            {
                return idleDays;
            }
            set
            {
            idleDays = value;
            }
        }
       
        public int DaysInstalled
        {
            get
            {
                return daysInstalled;
            }
            set
            {
            daysInstalled = value;
            }
        }
        public int DaysUsed
        {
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
        /// The setter replaces the whole object and accepts null, so code that reads LicenseInfo
        /// must allow for null once a caller has cleared it.
        /// </summary>
        public LicenseInfo LicenseInfo
        {
            get
            {
                return licenseInfo;
            }
            set
            {
                licenseInfo = value;
            }
        }
    }
}
