using System;
using System.Management;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Linq;
using CyreRen.Properties;
using NetCode;
using OAuthManager;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// DLL as version 
        /// </summary>
        public void SetVersion(string version)
        {
            // Stores the value as given, without the supported-version check the Version setter
            // applies.
            this.engineVersion = version;
        }

        /// <summary>
        /// QLM Version in major, minor, build format
        /// </summary>
        public string Version
        {
            [System.Security.SecuritySafeCritical]
            get { return netLicenseMgr.Version; }
            [System.Security.SecuritySafeCritical]
            set
            {
                // A version outside the supported list is not rejected; it is replaced by the
                // default engine version from resources, so the manager always receives some
                // value.
                if (IsVersionAllowed(value))
                    engineVersion = value;
                else
                    engineVersion = Resources.DefaultQlmEngineVersion;

                // The manager gets the filtered engineVersion, not the raw value, so reading
                // Version back may differ from what was assigned.
                netLicenseMgr.Version = engineVersion;
            }
        }

        /// <summary>
        /// Null or empty counts as allowed, which then passes the empty value on to the manager.
        /// Otherwise the major number must equal a supported entry's and the minor must be at least
        /// its minor, e.g. "5.2" matches "5.0" but not "6.0" or "5.3".
        /// </summary>
        private bool IsVersionAllowed(string v)
        { 
            if (String.IsNullOrEmpty(v))
                return true;

            // Parse is called on every entry of qlmVersions for each check, so a malformed
            // supported entry affects every call.
            var ver = VersionParser.Parse(v);
            return qlmVersions.Any(supportedVersion => {
                var supVer = VersionParser.Parse(supportedVersion);
                return ver.Major == supVer.Major && ver.Minor >= supVer.Minor;
            });                                      
        }

        /// <summary>
        /// License key type, Named User, Concurrent, no license, etc
        /// </summary>
        public ELicenseType LicenseType
        {
            [System.Security.SecuritySafeCritical]
            get { return (ELicenseType)netLicenseMgr.LicenseType; }
        }

        /// <summary>
        /// Number of licenses the current license key can generate
        /// </summary>
        public int NumberOfLicenses
        {
            [System.Security.SecuritySafeCritical]
            get { return netLicenseMgr.NumberOfLicenses; }
        }

        /// <summary>
        /// General log file for Engine operations
        /// </summary>
        public static string QlmLogFile
        {
            get
            {
                // Any failure reading the field yields an empty string instead of an exception.
                try{return qlmLogFile;}catch{ return String.Empty;}
            }

            set { qlmLogFile = value; }
        }

        /// <summary>
        /// Force Net Proxy User Login
        /// </summary>
        public string ProxyUser
        {
            // Proxy settings live on wsUtils; these properties only pass values through.
            get { return wsUtils.ProxyUserName; }
            set { wsUtils.ProxyUserName = value; }
        }


        /// <summary>
        /// Force Proxy Password
        /// </summary>
        public string ProxyPassword
        {
            get { return wsUtils.ProxyUserPassword; }
            set { wsUtils.ProxyUserPassword = value; }
        }

        /// <summary>
        /// Force Proxy Domain
        /// </summary>
        public string ProxyDomain
        {
            get { return wsUtils.ProxyDomain; }
            set { wsUtils.ProxyDomain = value; }
        }

        /// <summary>
        /// Force Proxy Host
        /// </summary>
        public string ProxyHost
        {
            get { return wsUtils.ProxyServer; }
            set { wsUtils.ProxyServer = value; }
        }

        /// <summary>
        /// Force Proxy Port
        /// </summary>
        public int ProxyPort
        {
            get { return wsUtils.ProxyPort; }
            set { wsUtils.ProxyPort = value; }
        }
    }
}
