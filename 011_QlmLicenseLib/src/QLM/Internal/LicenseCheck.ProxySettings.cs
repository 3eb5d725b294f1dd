/*
 * Exposes license settings, feature and status queries, version and license-info lookups, and
 * proxy settings on LicenseCheck by passing the License object and the caller's values to static
 * helpers. Most members check License for null first and return a fixed default (false,
 * EKeyNotSet, an empty string or null) instead of calling a helper. Setters here are write-only,
 * so callers cannot read these values back through this class.
 */
using QlmLicenseLib;
using System;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        /// <summary>
        /// When License is null the assigned value is dropped without any error.
        /// </summary>
        public bool LimitTerminalServerInstances
        {
            set
            {
                if (License != null)
                    StaticHolder128.avra(License, value);
            }
        }

        public bool EvaluationPerUser
        {
            set
            {
                if (License != null)
                    StaticHolder168.avuc(License, value);
            }
        }

        /// <summary>
        /// With no License every feature ID reports false.
        /// </summary>
        public bool IsFeatureEnabled(int featureID)
        {
            if (License != null)
                return StaticHolder169.avue(License, featureID);

            return false;
        }

        /// <summary>
        /// A null License reports EKeyNotSet rather than calling the status helper.
        /// </summary>
        public ELicenseStatus LicenseStatus
        {
            get
            {
                if (License != null)
                    return StaticHolder170.avug(License);

                return ELicenseStatus.EKeyNotSet;
            }
        }

        public String GetLatestVersion(String webServiceUrl, Int32 productID, Int32 majorVersion, Int32 minorVersion, out String downloadUrl, out String notes, out String response)
        {
            // Out parameters must be assigned before they can be passed by ref, and they stay
            // empty when License is null.
            downloadUrl = String.Empty;
            notes = String.Empty;
            response = String.Empty;

            if (License != null)
                return StaticHolder171.avui(License, webServiceUrl, productID, majorVersion, minorVersion, ref downloadUrl, ref notes, ref response);

            return String.Empty;
        }

        public String GetLatestEligibleVersion(String webServiceUrl, String activationKey, String computerKey, Int32 productID, Int32 majorVersion, Int32 minorVersion, out String downloadUrl, out String notes, out String response)
        {
            downloadUrl = String.Empty;
            notes = String.Empty;
            response = String.Empty;

            if (License != null)
                return StaticHolder172.avuk(License, webServiceUrl, activationKey, computerKey, productID, majorVersion, minorVersion, ref downloadUrl, ref notes, ref response);

            return String.Empty;
        }

        /// <summary>
        /// The helper's own return value is ignored; the result is the latestVersion it fills in by
        /// ref, or empty when License is null.
        /// </summary>
        public String GetEligibleVersion(String webServiceUrl, String activationKey, String computerKey, Int32 productID, Int32 majorVersion, Int32 minorVersion, out String latestVersion, out String downloadUrl, out String notes, out String response)
        {
            downloadUrl = String.Empty;
            notes = String.Empty;
            response = String.Empty;
            latestVersion = String.Empty;

            if (License != null)
            {
                StaticHolder173.avum(License, webServiceUrl, activationKey, computerKey, productID, majorVersion, minorVersion, ref latestVersion, ref downloadUrl, ref notes, ref response);
                return latestVersion;
            }

            return String.Empty;
        }

        public ILicenseInfo GetLicenseInfo(String webServiceUrl, String activationKey, out String response)
        {
            // Stays null when License is null.
            ILicenseInfo retVal = null;
            response = String.Empty;

            if (License != null)
            {
                // The helper's comments output is discarded, and false is passed for its flag.
                string comments = null;
                retVal = StaticHolder174.avuo(License, webServiceUrl, activationKey, false, ref comments, ref response);
            }

            return retVal;
        }

        /// <summary>
        /// The helpers here are the same ones the UseProxy, ProxyUser, ProxyPassword and
        /// ProxyDomain setters call, so this one assignment sets all of them together.
        /// </summary>
        public QlmProxyData ProxyData
        {
            set
            {
                StaticHolder175.avuq(License, aza.agvt(value));

                // Domain, user and password are copied only when aza.agvt(value) is true and the
                // aelr check on Holder325.aftz(value) is false; otherwise all three are cleared to
                // empty.
                if (aza.agvt(value) && !StringChecks.aelr(Holder325.aftz(value)))
                {
                    azc.agvx(License, Holder326.afub(value));
                    azb.agvv(License, Holder325.aftz(value));
                    azd.agvz(License, Holder327.afud(value));
                }
                else
                {
                    azc.agvx(License, String.Empty);
                    azb.agvv(License, String.Empty);
                    azd.agvz(License, String.Empty);
                }

                // The second block follows the same pattern: azf.agwd(value) is copied only under
                // both conditions, and is cleared otherwise.
                StaticHolder176.avus(License, aze.agwb(value));
                if (aze.agwb(value) && !StringChecks.aelr(azf.agwd(value)))
                {
                    azg.agwf(License, azf.agwd(value));
                    // azj.agwl runs only when IntParser.agwj returns true, so the -1 start value
                    // is never passed on by itself. The else branch does not call azj.agwl at all.
                    Int32 intVal = -1;
                    if (IntParser.agwj(azh.agwh(value), ref intVal))
                        azj.agwl(License, intVal);
                }
                else
                    azg.agwf(License, String.Empty);
            }
        }

        public String ProxyUser
        {
            set
            {
                if (License != null)
                    azb.agvv(License, value);
            }
        }

        public string ProxyPassword
        {
            set
            {
                if (License != null)
                    azd.agvz(License, value);
            }
        }
        public string ProxyDomain
        {
            set
            {
                azc.agvx(License, value);
            }
        }

        public Boolean UseProxy
        {
            set
            {
                if (License != null)
                    StaticHolder175.avuq(License, value);
            }
        }
    }
}
