/*
 * Passes license feature checks, license status, version and license-info lookups, and proxy
 * settings from this partial class through to its License object. Most members check License for
 * null first; when it is null they do nothing and return defaults: false, empty strings, null or
 * EKeyNotSet. ProxyData and ProxyDomain write to License without that check. The proxy and
 * evaluation properties have setters only, so their values cannot be read back through this class.
 */
namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        public bool LimitTerminalServerInstances
        {
            set
            {
                if (License != null)
                    License.LimitTerminalServerInstances = value;
            }
        }

        public bool EvaluationPerUser
        {
            set
            {
                if (License != null)
                    License.EvaluationPerUser = value;
            }
        }

        public bool IsFeatureEnabled(int featureID)
        {
            // Starts as false, so when License is null every feature ID reports as disabled.
            bool result = false;

            if (License != null)
                result = License.IsFeatureEnabled(featureID);

            return result;
        }

        public QlmLicenseLib.ELicenseStatus LicenseStatus
        {
            get
            {
                // EKeyNotSet is reported whenever License is null.
                QlmLicenseLib.ELicenseStatus status = QlmLicenseLib.ELicenseStatus.EKeyNotSet;

                if (License != null)
                    status = License.LicenseStatus;

                return status;
            }
        }

        public string GetLatestVersion(string webServiceUrl, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            string result = string.Empty;
            // Out parameters must be assigned on every path, so they are set to empty strings
            // before the null check.
            response = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;

            // The returned string and the three out values all come from License when it exists.
            if (License != null)
                result = License.GetLatestVersion(webServiceUrl, productID, majorVersion, minorVersion, out downloadUrl, out notes, out response);

            return result;
        }

        public string GetLatestEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            string result = string.Empty;
            response = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;

            if (License != null)
                result = License.GetLatestEligibleVersion(webServiceUrl, activationKey, computerKey, productID, majorVersion, minorVersion, out downloadUrl, out notes, out response);

            return result;
        }

        public string GetEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string latestVersion, out string downloadUrl, out string notes, out string response)
        {
            string result = string.Empty;
            latestVersion = string.Empty;
            response = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;

            if (License != null)
            {
                // The return value of this call is not used; the result comes from the
                // latestVersion out parameter instead, so the returned string always equals
                // latestVersion.
                License.GetEligibleVersion(webServiceUrl, activationKey, computerKey, productID, majorVersion, minorVersion, out latestVersion, out downloadUrl, out notes, out response);
                result = latestVersion;
            }

            return result;
        }

        public QlmLicenseLib.ILicenseInfo GetLicenseInfo(string webServiceUrl, string activationKey, out string response)
        {
            QlmLicenseLib.ILicenseInfo result = null;
            response = string.Empty;
            string result2 = string.Empty;

            // Passes false as the third argument and keeps the second-to-last out value only in
            // the local result2, so just the ILicenseInfo and response reach the caller.
            if (License != null)
                result = License.GetLicenseInfo(webServiceUrl, activationKey, false, out result2, out response);

            return result;
        }

        public QlmLicenseLib.QlmProxyData ProxyData
        {
            set
            {
                // ProxyPort changes only when Port parses as an int. For example, "8080" sets it
                // to 8080, while "" or "abc" leaves the previous port in place.
                int proxyPort = -1;

                License.UseProxy = value.UseProxy;

                // Credentials are copied only when UseProxy is true and User is non-empty.
                // Otherwise domain, user and password are all reset to empty, replacing any
                // earlier values.
                if (value.UseProxy && value.User != null && value.User != string.Empty)
                {
                    License.ProxyDomain = value.Domain;
                    License.ProxyUser = value.User;
                    License.ProxyPassword = value.Password;
                }
                else
                {
                    License.ProxyDomain = string.Empty;
                    License.ProxyUser = string.Empty;
                    License.ProxyPassword = string.Empty;
                }

                License.UseProxyServer = value.UseProxyServer;

                // The host is applied only when UseProxyServer is true and Host is non-empty.
                // Otherwise the host is cleared, but ProxyPort keeps its earlier value.
                if (value.UseProxyServer && value.Host != null && value.Host != string.Empty)
                {
                    License.ProxyHost = value.Host;

                    if (int.TryParse(value.Port, out proxyPort))
                        License.ProxyPort = proxyPort;
                }
                else
                    License.ProxyHost = string.Empty;
            }
        }

        /// <summary>
        /// A value set here is replaced by the next ProxyData assignment, which always writes
        /// ProxyUser.
        /// </summary>
        public string ProxyUser
        {
            set
            {
                if (License != null)
                    License.ProxyUser = value;
            }
        }

        public string ProxyPassword
        {
            set
            {
                if (License != null)
                    License.ProxyPassword = value;
            }
        }

        public string ProxyDomain
        {
            set
            {
                License.ProxyDomain = value;
            }
        }

        public bool UseProxy
        {
            set
            {
                if (License != null)
                    License.UseProxy = value;
            }
        }
    }
}
