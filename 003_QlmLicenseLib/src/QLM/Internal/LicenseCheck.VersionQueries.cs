/*
 * Forwards license settings, feature and status checks, version lookups and proxy configuration to
 * the License object held by this partial class. When License is null, the guarded setters do
 * nothing and the queries return fallback values: false, EKeyNotSet, empty strings or null.
 */
using QlmLicenseLib;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        public bool LimitTerminalServerInstances
        {   set { if (License != null) { License.LimitTerminalServerInstances = value; } }
        }

        public bool EvaluationPerUser
        { set { if (License != null) { License.EvaluationPerUser = value; } } }

        /// <summary>
        /// With no License, every feature ID is reported as disabled.
        /// </summary>
        public bool IsFeatureEnabled(int featureID)
        {   if (License != null)
            {   return License.get_IsFeatureEnabled(featureID); }
            return false;
        }

        /// <summary>
        /// With no License, the status reads as EKeyNotSet.
        /// </summary>
        public ELicenseStatus LicenseStatus
        { get {   if (License != null)
                { return License.LicenseStatus; }
                return ELicenseStatus.EKeyNotSet; } }

        /// <summary>
        /// The out strings are set to empty first because C# requires them to be assigned on every
        /// path, so with no License the caller gets empty strings everywhere.
        /// </summary>
        public string GetLatestVersion(string webServiceUrl, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {   downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            if (License != null)
            { return License.GetLatestVersion(webServiceUrl, productID, majorVersion, minorVersion, out downloadUrl, out notes, out response); }
            return string.Empty;
        }

        public string GetLatestEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {   downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            if (License != null)
            { return License.GetLatestEligibleVersion(webServiceUrl, activationKey, computerKey, productID, majorVersion, minorVersion, out downloadUrl, out notes, out response); }
            return string.Empty;
        }

        /// <summary>
        /// Unlike the two methods above, this one ignores the return value of
        /// License.GetEligibleVersion and returns the latestVersion out value instead.
        /// </summary>
        public string GetEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string latestVersion, out string downloadUrl, out string notes, out string response)
        {   latestVersion = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            if (License != null)
            { License.GetEligibleVersion(webServiceUrl, activationKey, computerKey, productID, majorVersion, minorVersion, out latestVersion, out downloadUrl, out notes, out response);
                return latestVersion; }
            return string.Empty;
        }


        /// <summary>
        /// The third argument is always passed as false, and repeatingKey is thrown away. The
        /// result is null when there is no License.
        /// </summary>
        public ILicenseInfo GetLicenseInfo(string webServiceUrl, string activationKey, out string response)
        {   ILicenseInfo info = null;
            response = string.Empty;
            if (License != null)
            {   string repeatingKey;
                info = License.GetLicenseInfo(webServiceUrl, activationKey, false, out repeatingKey, out response);
            }
            return info;
        }

        /// <summary>
        /// Proxy credentials are copied only when UseProxy is true and UserName is non-empty.
        /// Otherwise the domain, user and password are all reset to empty, so earlier values are
        /// cleared.
        /// </summary>
        public QlmProxyData ProxyData
        { set
            {   License.UseProxy = value.UseProxy;
                if (value.UseProxy && !StringChecks.IsNullOrEmpty(value.UserName))
                {   License.ProxyDomain = value.Domain;
                    License.ProxyUser = value.UserName;
                    License.ProxyPassword = value.Password;
                }
                else
                {   License.ProxyDomain = string.Empty;
                    License.ProxyUser = string.Empty;
                    License.ProxyPassword = string.Empty;
                }
                License.UseManualProxy = value.UseManualProxy;
                if (value.UseManualProxy && !StringChecks.IsNullOrEmpty(value.URL))
                {   License.ProxyURL = value.URL;
                    // TryParse turns a ProxyPort of "8080" into 8080 and assigns it. Text that
                    // does not parse, such as "abc", leaves License.ProxyPort unchanged.
                    int port = -1;
                    if (int.TryParse(value.ProxyPort, out port))
                    {   License.ProxyPort = port; }
                }
                else
                {   License.ProxyURL = string.Empty; }
            }
        }

        public string ProxyUser
        { set { if (License != null) { License.ProxyUser = value; } } }

        public string ProxyPassword
        { set { if (License != null) { License.ProxyPassword = value; } } }

        public string ProxyDomain
        { set { License.ProxyDomain = value; } }

    }
}
