using System;
using System.Security;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Only this property and its backing field are shown, with no logic between them.
        /// </summary>
        public bool EnableMultibyte
        {
            get { return enableMultibyte; }
            set { enableMultibyte = value; }
        }

        /// <summary>
        /// Specifies if the client language should be detected by the web service.
        /// </summary>
        public bool EnableClientLanguageDetection
        {
            get { return wsUtils.EnableClientLanguageDetection; }
            set { wsUtils.EnableClientLanguageDetection = value; }
        }

        /// <summary>
        /// Indicates the culture which is used for web service calls.
        /// </summary>
        public string CultureName
        {
            get { return wsUtils.DefaultCultureName; }
            set { wsUtils.DefaultCultureName = value; }
        }

        /// <summary>
        /// Gets or sets the client ip address. If set, this is the client ip address which will be used when calling the web service.
        /// </summary>
        public string ClientIpAddress
        {
            get { return wsUtils.ClientIpAddress; }
            set { wsUtils.ClientIpAddress = value; }
        }

        /// <summary>
        /// Reads and writes go straight to netLicenseMgr; this class keeps no copy of the key.
        /// </summary>
        public string PrivateKey
        {
            [SecuritySafeCritical]
            get { return netLicenseMgr.PrivateKey; }
            [SecuritySafeCritical]
            set { netLicenseMgr.PrivateKey = value; }
        }

        public string PublicKey
        {
            [SecuritySafeCritical]
            get { return netLicenseMgr.PublicKey; }
            [SecuritySafeCritical]
            set { netLicenseMgr.PublicKey = value; }
        }

        public bool BackwardCompatible
        {
            [SecuritySafeCritical]
            get { return netLicenseMgr.BackwardCompatible; }
            // The setter writes both netLicenseMgr.BackwardCompatible and the backwardCompatible
            // field, while the getter reads only netLicenseMgr, so both must be kept in step on
            // any change.
            [SecuritySafeCritical]
            set { netLicenseMgr.BackwardCompatible = value; backwardCompatible = value; }
        }

        public bool AllowGenericKeys
        {
            [SecuritySafeCritical]
            get { return netLicenseMgr.AllowGenericKeys; }
            [SecuritySafeCritical]
            set { netLicenseMgr.AllowGenericKeys = value; }
        }
    }
}
