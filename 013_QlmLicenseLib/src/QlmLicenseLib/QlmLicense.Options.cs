using System;

namespace QlmLicenseLib
{
    /// <summary>
    /// Configure, generate and validate License Keys with QuickLicenseMananger
    /// </summary>  
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Properties

        /// <summary>
        /// Get or set flags indicating whether to enable multi-byte character support for alphanumeric keys
        /// </summary>
        /// <returns>
        /// True if multi-byte support is enabled else False
        /// </returns>
        public bool EnableMultibyte
        {
            // This flag lives only in the local field and is not forwarded to wsUtils or
            // netLicenseMgr, so any code that needs it must read it from this class.
            get { return enableMultibyte; }
            set { enableMultibyte = value; }
        }

        /// <summary>
        /// Get or set flag indicating whether to auto-detect multi-byte characters in the Company Name, FirstName & LastName
        /// for REGO and ACTO keys and enable multi-byte encoding if detected.  
        /// </summary>
        /// <returns>
        /// True if multi-byte character detection is enabled else False
        /// </returns>
        public bool EnableClientLanguageDetection
        {
            // Unlike EnableMultibyte, this value is not held in this class; each get and set goes
            // through wsUtils, so its state is shared with whatever else uses that instance.
            get { return wsUtils.EnableClientLanguageDetection(); }
            set { wsUtils.EnableClientLanguageDetection(value); }
        }

        /// <summary>
        /// Get or set the culture name
        /// </summary>
        /// <returns>The culture name</returns>
        public string CultureName
        {
            get { return wsUtils.GetCultureName(); }
            set { wsUtils.SetCultureName(value); }
        }

        /// <summary>
        /// Get or set the host IP address
        /// </summary>
        /// <returns>The IP address of the host machine</returns>
        public string ClientIpAddress
        {
            get { return wsUtils.GetClientIpAddress(); }
            set { wsUtils.SetClientIpAddress(value); }
        }

        /// <summary>
        /// Get or set the private key.
        /// </summary>
        /// <returns>The private key</returns>
        public string PrivateKey
        {
            // SecuritySafeCritical marks the accessor as callable from transparent code while it
            // reaches security-critical members; the key accessors and the flag accessors below
            // carry it on both get and set.
            [System.Security.SecuritySafeCritical]
            get { return netLicenseMgr.GetPrivateKey(); }

            [System.Security.SecuritySafeCritical]
            set { netLicenseMgr.SetPrivateKey(value); }
        }

        /// <summary>
        /// Get or set the public key.
        /// </summary>
        /// <returns>The public key</returns>
        public string PublicKey
        {
            [System.Security.SecuritySafeCritical]
            get { return netLicenseMgr.GetPublicKey(); }

            [System.Security.SecuritySafeCritical]
            set { netLicenseMgr.SetPublicKey(value); }
        }

        /// <value>
        /// Gets or sets a flag indicating whether to use verify license keys in backward compatible mode.
        /// </value>       
        public bool BackwardCompatible
        {
            [System.Security.SecuritySafeCritical]
            get { return netLicenseMgr.GetBackwardCompatible(); }

            [System.Security.SecuritySafeCritical]
            set
            {
                // The setter keeps a local copy in backwardCompatible and also forwards to
                // netLicenseMgr, but the getter reads only netLicenseMgr, so the two values can
                // differ if netLicenseMgr changes the flag elsewhere.
                backwardCompatible = value;
                netLicenseMgr.SetBackwardCompatible(value);
            }
        }

        /// <value>
        /// Gets or sets a flag indicating whether to use always allow generic unlock keys
        /// </value>
        public bool AllowGenericKeys
        {
            // The value is held only by netLicenseMgr; this class keeps no copy of it.
            [System.Security.SecuritySafeCritical]
            get { return netLicenseMgr.GetAllowGenericKeys(); }

            [System.Security.SecuritySafeCritical]
            set { netLicenseMgr.SetAllowGenericKeys(value); }
        }


        #endregion
    }
}
