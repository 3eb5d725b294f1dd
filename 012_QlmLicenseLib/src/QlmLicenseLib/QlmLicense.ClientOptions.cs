/*
 * Exposes the license object's configuration options as properties, mostly forwarding to two
 * collaborators: wsUtils holds service-message settings (culture detection, culture name, client
 * IP), and netLicenseMgr holds the key pair and key-validation flags. Apart from two plain fields,
 * nothing is cached here, so reads reflect each collaborator's current state.
 */
using System;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;
using Facebook;
using MelleVio;
using QlmAspService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Stored only in a local field; no collaborator is told of the change.
        /// </summary>
        public bool EnableMultibyte
        {
            get => enableMultibyte;
            set => enableMultibyte = value;
        }

        public bool EnableClientLanguageDetection
        {
            get => wsUtils.AutoDetectClientCultureInServiceMessage;
            set => wsUtils.AutoDetectClientCultureInServiceMessage = value;
        }

        public string CultureName
        {
            get => wsUtils.ServiceMessageCultureName;
            set => wsUtils.ServiceMessageCultureName = value;
        }

        public string ClientIpAddress
        {
            get => wsUtils.ClientIpAddress;
            set => wsUtils.ClientIpAddress = value;
        }

        public string PrivateKey
        {
            [SecuritySafeCritical]
            get => netLicenseMgr.GetPrivateKey();
            [SecuritySafeCritical]
            set => netLicenseMgr.SetPrivateKey( value );
        }

        public string PublicKey
        {
            [SecuritySafeCritical]
            get => netLicenseMgr.GetPublicKey();
            [SecuritySafeCritical]
            set => netLicenseMgr.SetPublicKey( value );
        }

        /// <summary>
        /// The getter asks netLicenseMgr, while the setter also mirrors the value into
        /// backwardCompatible, so code reading that field sees the last value set through this
        /// property.
        /// </summary>
        public bool BackwardCompatible
        {
            [SecuritySafeCritical]
            get => netLicenseMgr.GetBackwardCompatible();
            [SecuritySafeCritical]
            set
            {
                netLicenseMgr.SetBackwardCompatible( value );
                backwardCompatible = value;
            }
        }

        public bool AllowGenericKeys
        {
            [SecuritySafeCritical]
            get => netLicenseMgr.GetAllowGenericKeys();
            [SecuritySafeCritical]
            set => netLicenseMgr.SetAllowGenericKeys( value );
        }
    }
}
