/*
 * Exposes the license engine's version, license type and license count, and the proxy settings for
 * web-service calls, by forwarding to the shared netLicenseMgr and wsUtils objects. Setting
 * Version first checks the value against the qlmVersions list, then stores the result in both
 * engineVersion and netLicenseMgr.
 */
using System;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        public string Version
        {
            get { return netLicenseMgr.version; }
            // A null or empty value passes the check and is stored unchanged; an unsupported value
            // is replaced by "7.30". The getter reads netLicenseMgr, not engineVersion.
            set
            {                
                if (IsSupportedVersion(value))
                {
                    engineVersion = value;
                }
                else
                {
                    engineVersion = "7.30";
                }
                netLicenseMgr.version = engineVersion;
            }
        }

        /// <summary>
        /// Returns true if any entry in qlmVersions is less than or equal to the requested version.
        /// With entries {"9.0","8.0"}: "8.5" passes on "8.0"; "7.0" fails on both. A string that
        /// System.Version cannot parse throws instead of returning false.
        /// </summary>
        private bool IsSupportedVersion(string enginVer)
        {
            string[] s = this.qlmVersions;
			string s1;
            int si;
            if (String.IsNullOrEmpty(enginVer))
            {
                 return true;
            }
            Version ev = new Version(enginVer);
            
            for (si = 0; si < s.Length; si++)
            {
                s1 = s[si];
                Version v = new Version(s1);
                if (!(v>ev))
                {
                    return true;               
                }
            }
            
            return false;
        }  

        public ELicenseType LicenseType
        {
            get
            { 
                // Casts the manager's raw license-type value straight to ELicenseType.
                return (ELicenseType)this.netLicenseMgr.licenseType;               
            }
         }


        public int NumberOfLicenses
        {
            get
            { 
                return this.netLicenseMgr.numberOfLicenses;
            }
          }

        /// <summary>
        /// The proxy properties store nothing here; each reads and writes the matching wsUtils
        /// member.
        /// </summary>
        public string ProxyUser
        {
            get
            {
                return wsUtils.ProxyUser;
            }
            set
            {
                wsUtils.ProxyUser = value;
            }
        }

        public string ProxyPassword
        {
            get
            {
                return wsUtils.ProxyPassword;
            }
            set
            {
                wsUtils.ProxyPassword = value;
            }
        }

        public string ProxyDomain
        {
            get
            {
                return wsUtils.ProxyDomain;
            }
            set
            {
                wsUtils.ProxyDomain = value;
            }
        }

        public string ProxyHost
        {
            get
            {
                return wsUtils.ProxyHost;
            }
            set
            {
                wsUtils.ProxyHost = value;
            }
        }

        public int ProxyPort
        {
            get
            {
                return wsUtils.ProxyPort;
            }
            set
            {
                wsUtils.ProxyPort = value;
            }
        }

    }
}
