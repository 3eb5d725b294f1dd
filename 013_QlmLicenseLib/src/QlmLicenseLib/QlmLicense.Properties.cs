/*
 * Exposes license settings as properties that forward to two helper objects. The engine version,
 * license type and floating license count go through netLicenseMgr, and the proxy host, port and
 * credentials go through wsUtils. A version passed to Version or SetVersion is first checked
 * against the qlmVersions list, so the value the manager ends up holding may differ from what the
 * caller passed. Assigning the static log file path stores it and hands it to the logger in the
 * same step.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Net.Mail;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Security;
using System.Xml.Serialization;
using System.Text.Json;
using MelleVio;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        public static string QlmLogFile
        {
            get
            {
                try
                {
                    return qlmLogFile;
                }
                catch
                {
                    return string.Empty;
                }
            }
            set
            {
                // Each assignment calls InitLogfile with the new path, even when it equals the
                // current one.
                qlmLogFile = value;
                QlmLogger.InitLogfile(value);
            }
        }

        public void SetVersion(string version)
        {
            // Goes through the Version setter, so the same version check applies.
            this.Version = version;
        }


        public string Version
        {
            // Reads the value back from the manager rather than from engineVersion; after a set,
            // both hold the same string.
            [global::System.Security.SecuritySafeCritical]
            get { return this.netLicenseMgr.QlmVersion; }
            [global::System.Security.SecuritySafeCritical]
            set
            {
                // Null or empty passes the check and is stored as given; any other value not found
                // in qlmVersions is replaced with a string table entry.
                if (IsSupportedVersion(value))
                {
                    this.engineVersion = value;
                }
                else
                {
                    this.engineVersion = StringTable.GetString(103722);
                }
                this.netLicenseMgr.QlmVersion = this.engineVersion;
            }
        }


        private bool IsSupportedVersion(string version)
        {
            if (String.IsNullOrEmpty(version))
            {
                return true;
            }

            // System.Version needs at least major.minor, so text such as "1" or "abc" throws here,
            // and the Version setter throws instead of falling back.
            Version myVersion = new Version(version);

            for (int i = 0; i < qlmVersions.Length; i++)
            {
                string str1 = qlmVersions[i];

                Version supported = new Version(str1);

                // Equality compares every component, so "5.0" does not match "5.0.0": Build is -1
                // for the first and 0 for the second.
                if (myVersion.Equals(supported))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets or sets the type of license that the Online Activation Management Engine determined
        /// the customer has based on the license database on the Online Activation Management Server.
        /// </summary>
        /// <value>License type for current computer.</value>
        public ELicenseType LicenseType
        {
            [global::System.Security.SecuritySafeCritical]
            get { return (ELicenseType)this.netLicenseMgr.LicenseType; }
        }

        /// <summary>
        /// Gets the number of floating licenses the customer has purchased.
        /// </summary>
        /// <remarks>Only applicable for Floating licenses.</remarks>
        public int NumberOfLicenses
        {
            [global::System.Security.SecuritySafeCritical]
            get { return this.netLicenseMgr.NumberOfFloatingLicences; }
        }


        /// <summary>
        /// The proxy properties store nothing here; each reads and writes the same wsUtils
        /// instance.
        /// </summary>
        public string ProxyUser
        {
            get { return this.wsUtils.ProxyUser; }
            set { this.wsUtils.ProxyUser = value; }
        }

        public string ProxyPassword
        {
            get { return this.wsUtils.ProxyPassword; }
            set { this.wsUtils.ProxyPassword = value; }
        }

        public string ProxyDomain
        {
            get { return this.wsUtils.ProxyDomain; }
            set { this.wsUtils.ProxyDomain = value; }
        }

        public string ProxyHost
        {
            get { return this.wsUtils.ProxyHost; }
            set { this.wsUtils.ProxyHost = value; }
        }

        public int ProxyPort
        {
            get { return this.wsUtils.ProxyPort; }
            set { this.wsUtils.ProxyPort = value; }
        }

    }
}
