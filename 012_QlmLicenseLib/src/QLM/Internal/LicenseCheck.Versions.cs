/*
 * Exposes licensing settings, feature and status queries, version lookups and proxy configuration
 * by forwarding each call to the shared License object. Most members first check that License is
 * set and fall back to a default: a dropped setting, false, EKeyNotSet, empty strings or null. The
 * proxy members write straight into License's stored proxy settings, so the values persist there
 * for later web-service calls such as the version and license-info lookups.
 */
using System;
using QlmLicenseLib;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        /// <summary>
        /// Write-only; when License is null the value is discarded, so it must be set after License
        /// exists to have any effect.
        /// </summary>
        public bool LimitTerminalServerInstances
        {
            set
            {
                if (License != null) 
                {
                    License.LimitTerminalServerInstances = value;
                }
            }
        }
        public bool EvaluationPerUser
        {
            set
            {
                if (License != null) 
                {
                    License.EvaluationPerUser = value;
                }
            }
        }
        /// <summary>
        /// Reports false for every feature while no License is set, so callers treat an
        /// uninitialised state as "not licensed".
        /// </summary>
        public bool IsFeatureEnabled(int featureID)
        {
            bool result = false;
            if (License != null) 
            {
                result = License.IsFeatureEnabled(featureID);
            }
            return result;
        }
        public ELicenseStatus LicenseStatus 
        {
            get
            {
                // EKeyNotSet is the fallback, so a missing License object looks the same to
                // callers as a license with no key entered.
                ELicenseStatus status = QlmLicenseLib.ELicenseStatus.EKeyNotSet;
                if (License != null) 
                {
                    status = License.LicenseStatus;
                }
                return status;
            }
        }
        public string GetLatestVersion(string webServiceUrl, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            string latestVersion;
            bool qlmLicenseInitialized;
            // Out parameters are cleared up front so they are assigned even when no License is
            // present; the method then returns an empty version string.
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            qlmLicenseInitialized = License != null;
            if(false == qlmLicenseInitialized)
            {
                latestVersion = string.Empty;
            }
            else
            {
                latestVersion = License.GetLatestVersion(webServiceUrl, productID, majorVersion, minorVersion, out downloadUrl, out notes, out response);
            }
            return latestVersion;
        }
        public string GetLatestEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            string latestVersion;
            bool qlmLicenseInitialized;
            // Same pattern as GetLatestVersion: all outputs stay empty when License is null,
            // otherwise the library fills them.
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            qlmLicenseInitialized = License != null;
            if(false == qlmLicenseInitialized)
            {
                latestVersion = string.Empty;
            }
            else
            {
                latestVersion = License.GetLatestEligibleVersion(webServiceUrl, activationKey, 
                        computerKey, productID, majorVersion, minorVersion, out downloadUrl, out notes, out response);
            }
            return latestVersion;
        }
        public string GetEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string latestVersion, out string downloadUrl, out string notes, out string response)
        {
            string eligibleVersion = string.Empty;
            bool qlmLicenseInitialized;
            latestVersion = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            qlmLicenseInitialized = License != null;
            // The library call's own return value is not used; the result comes from its
            // latestVersion output.
            if(qlmLicenseInitialized)
            {
                License.GetEligibleVersion(webServiceUrl, activationKey, computerKey, productID, majorVersion, minorVersion, out latestVersion, out downloadUrl, out notes, out response);
                // The returned eligible version is a copy of latestVersion, so both outputs hold
                // the same string after a successful call.
                eligibleVersion = latestVersion;
            }
            return eligibleVersion;
        }
        public ILicenseInfo GetLicenseInfo(string webServiceUrl, string activationKey, out string response)
        {
            ILicenseInfo licenseInfo = null;
            bool qlmLicenseInitialized;
            string serverSyncDate = String.Empty;
            response = string.Empty;
            qlmLicenseInitialized = License != null;
            if(qlmLicenseInitialized)
            {
                // Passes false as the third argument and drops the returned server sync date;
                // returns null when no License is set.
                licenseInfo = License.GetLicenseInfo(webServiceUrl, activationKey, false, out serverSyncDate, out response);
            }
            return licenseInfo;
        }
        /// <summary>
        /// Applies a whole proxy configuration in one assignment, overwriting every stored proxy
        /// field it touches.
        /// </summary>
        public QlmProxyData ProxyData
        {
            set
            {
                int proxyPort;
                bool proxyAddressSet;
                bool proxyUserSet;
                License.UseProxy = (value.useProxy);
                // Credentials are kept only when the proxy is enabled and a user is given; e.g.
                // useProxy true with proxyUser "" clears domain, user and password.
                proxyUserSet = value.useProxy && false == string.IsNullOrEmpty(value.proxyUser);
                if (proxyUserSet)
                {
                    License.StoreProxyDomain = (value.proxyDomain);
                    License.StoreProxyUser = (value.proxyUser);
                    License.StoreProxyPassword = (value.proxyPassword);
                }
                else
                {
                    License.StoreProxyDomain = (string.Empty);
                    License.StoreProxyUser = (string.Empty);
                    License.StoreProxyPassword = (string.Empty);
                }
                License.UseProxyServer = (value.useProxyServer);
                // The address is stored only when useProxyServer is true and the address is
                // non-empty; otherwise the stored address is cleared.
                proxyAddressSet = value.useProxyServer && false == string.IsNullOrEmpty(value.proxyAddress);
                if (proxyAddressSet) 
                {
                    License.StoreProxyAddress = (value.proxyAddress);
                    proxyPort = -1;
                    // Port is text; "8080" stores 8080, while an unparsable value such as "abc"
                    // leaves the previously stored port unchanged.
                    if (int.TryParse(value.proxyPort, out proxyPort))
                    {
                        License.StoreProxyPort = (proxyPort);
                    }
                }
                else
                {
                    License.StoreProxyAddress = (string.Empty);
                }
            }
        }
        /// <summary>
        /// Sets only the stored user, leaving UseProxy and the other credentials as they are;
        /// ignored while License is null.
        /// </summary>
        public string ProxyUser
        {
            set
            {
                if (License != null) 
                {
                    License.StoreProxyUser = (value);
                }
            }
        }
        /// <summary>
        /// Ignored while License is null, like ProxyUser.
        /// </summary>
        public string ProxyPassword
        {
            set
            {
                if (License != null) 
                {
                    License.StoreProxyPassword = (value);
                }
            }
        }
        public string ProxyDomain
        {
            set
            {
                License.StoreProxyDomain = (value);
            }
        }
        /// <summary>
        /// Toggles proxy use without changing any stored credentials or address.
        /// </summary>
        public bool UseProxy
        {
            set
            {
                if (License != null) 
                {
                    License.UseProxy = (value);
                }
            }
        }
    }
}
