/*
 * Exposes the license state held by the wrapped QlmLicense object and forwards settings and server
 * queries to it. Getters return the cached fields that validation fills in, or a fixed default
 * such as -1, DateTime.MinValue, an empty string or EKeyNotFound when qlmLicense is null; most
 * setters do nothing in that case. DeactivateLicense is the one multi-step method here: it
 * releases the key on the server, parses the reply, deletes locally stored keys, clears the cached
 * computer key and optionally removes the analytics install record.
 */
using System;
using QlmLicenseLib;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        /// <summary>
        /// Deactivates using this machine's hardware ID from GetComputerID and always removes the
        /// analytics install ID.
        /// </summary>
        public bool DeactivateLicense(out string errorMessage)
        {
            string computerID = GetComputerID();
            bool ret = DeactivateLicense(computerID, true, out errorMessage);

            return ret;
        }

        /// <summary>
        /// Deactivates a license key
        /// </summary>
        /// <param name="computerID">Used to specify a specific computerID. Normally the computerID that is used to deactivate the license key is the one used at activation.</param>
        /// <param name="removeInstallID">Removes the Analytics InstallID for the product being deactivated.</param>
        /// <param name="errorMessage">The error message returned contains folder locations used and if there is any error.</param>
        /// <returns></returns>
        public bool DeactivateLicense(string computerID, bool removeInstallID, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool ret = true;

            string xmlData = string.Empty;

            try
            {
                // Releases the key held in ActivationKey, so that property must be set first; the
                // server reply comes back as XML in xmlData.
                qlmLicense.ReleaseLicense(string.Empty, this.ActivationKey, computerID, out xmlData);
                QlmLicenseLib.ILicenseInfo license = new QlmLicenseLib.LicenseInfo();

                string rtrnData = string.Empty;
                // The ParseResults message is appended in both branches; only the success flag
                // differs.
                if (qlmLicense.ParseResults(xmlData, ref license, ref rtrnData))
                {
                    errorMessage += rtrnData;
                    ret = true;
                }
                else
                {
                    errorMessage += rtrnData;
                    ret = false;
                }

                // Local keys are deleted whether or not the server release succeeded, and ret
                // becomes false if either step fails. For example, a successful parse followed by
                // a failed DeleteKeysEx returns false.
                ret &= qlmLicense.DeleteKeysEx(false, true, false, false, out rtrnData);
                errorMessage += rtrnData;

                // Clearing the cached computer key means the next ValidateLicense(ref string) call
                // looks the key up again instead of reusing this one.
                this.ComputerKey = string.Empty;

                // When removeInstallID is false, the stored install ID is left in place, so
                // AddLicense can later pick it up again through ReadInstallID.
                if (removeInstallID)
                {
                    string decisionLog = string.Empty;
                    var analytics = new QlmLicenseLib.QlmAnalytics(qlmLicense);
                    // The install ID is re-read from storage and cached in _installID before
                    // removal; a failed removal only adds its log to errorMessage.
                    this._installID = ReadInstallID(analytics, out decisionLog);
                    if (analytics.RemoveInstall(this._installID, out decisionLog))
                    {

                    }
                    else
                    {
                        errorMessage += decisionLog;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are reported through errorMessage and are not rethrown to the caller.
                errorMessage += ex.Message;
            }

            return ret;
        }

		/// <summary>
		/// Checks whether the customer is opted in to be contacted
		/// </summary>
		/// <returns></returns>
		public bool GetPrivacyPolicyConsent(string activationKey)
		{
			// Returns false for an empty key or when no customer comes back, so false does not
			// tell "declined" apart from "unknown".
			if (!string.IsNullOrEmpty(activationKey))
			{
				var customer = qlmLicense.GetCustomerInfo(string.Empty, activationKey);
				{
					if (customer != null)
					{
						return customer.PrivacyConsent;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Gets the default configuration file.
		/// </summary>
		/// <remarks></remarks>
		public string ConfigFile
        {
            get
            {
                var returnValue = _configFile;
                return returnValue;
            }
        }

        /// <summary>
        /// Invoke SetLicenseKey before accessing this property.
        /// </summary>
        /// <remarks></remarks>
        public string ActivationKey
        {
            get
            {
                var returnValue = activationKey;
                return returnValue;
            }
            set
            {
                activationKey = value;
            }
        }

        /// <summary>
        /// Invoke SetLicenseKey before accessing this property.
        /// </summary>
        /// <remarks></remarks>
        public string ComputerKey
        {
            get
            {
                var returnValue = computerKey;
                return returnValue;
            }
            set
            {
                computerKey = value;
            }
        }

        /// <summary>
        /// Like IsSubscription and LicenseExpired, this is reset to false at the start of each
        /// ValidateLicense run and set only by its status checks.
        /// </summary>
        public bool IsEvaluation
        {
            get
            {
                var returnValue = _isEvalMode;
                return returnValue;
            }
        }

        public bool IsSubscription
        {
            get
            {
                var returnValue = _isSubscriptionMode;
                return returnValue;
            }
        }

        /// <summary>
        /// True only when the last ValidateLicense run saw status bit 64 together with bit 4.
        /// </summary>
        public bool LicenseExpired
        {
            get
            {
                var returnValue = bLicExpired;
                return returnValue;
            }
        }

        /// <summary>
        /// Duration in days
        /// </summary>
        /// <remarks></remarks>
        public int Duration
        {
            get
            {
                // -1 signals that no license object exists.
                if (qlmLicense != null)
                {
                    return qlmLicense.Duration;
                }
                return -1;
            }
        }

        /// <summary>
        /// DateTime.MinValue here means there is no license object, not an expired key.
        /// </summary>
        public DateTime ExpiryDate
        {
            get
            {
                if (qlmLicense != null)
                {
                    return qlmLicense.ExpiryDate;
                }
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Stays -1 unless the last ValidateLicense call accepted the key with status bit 4 and no
        /// bit 64, in which case it holds qlmLicense.DaysLeft.
        /// </summary>
        public int LicenseRemainingDays
        {
            get
            {
                var returnValue = m_iTimeCounter;
                return returnValue;
            }
        }


        /// <summary>
        /// Write-only pass-through; it has no effect when qlmLicense is null.
        /// </summary>
        public bool LimitTerminalServerInstances
        {
            set
            {
                if (qlmLicense != null)
                {
                    qlmLicense.LimitTerminalServerInstances = value;
                }
            }
        }

        /// <summary>
        /// If evaluating per user, before calling ValidateLicense or ValidateLicenseAtStartup,
        /// the EvaluationPerUser must be set to true.
        /// </summary>
        public bool EvaluationPerUser
        {
            // Write-only pass-through; it is ignored when qlmLicense is null.
            set
            {
                if (qlmLicense != null)
                {
                    qlmLicense.EvaluationPerUser = value;
                }
            }
        }

        /// <summary>
        /// This function must be called before calling
        /// GetStatus to determine features.
        /// </summary>
        public bool IsFeatureEnabled(int featureID)
        {
            // Returns false when no license object exists, the same answer as a disabled feature.
            if (qlmLicense != null)
            {
                return qlmLicense.IsFeatureEnabled(featureID);
            }
            return false;
        }

        public ELicenseStatus LicenseStatus
        {
            get
            {
                if (qlmLicense != null)
                {
                    // Read live from qlmLicense rather than cached in this class.
                    return qlmLicense.GetStatus();
                }
                else
                {
                    return ELicenseStatus.EKeyNotFound;
                }
            }
        }

        public string GetLatestVersion(string webServiceUrl, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            // Without a license object, every out value stays empty and the method returns an
            // empty string.
            if (qlmLicense != null)
            {
                return qlmLicense.GetLatestVersion(webServiceUrl, productID, majorVersion, minorVersion, out downloadUrl, out notes, out response);
            }
            return string.Empty;
        }

        public string GetLatestEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            if (qlmLicense != null)
            {
                return qlmLicense.GetLatestEligibleVersion(webServiceUrl, activationKey, computerKey, productID, majorVersion, minorVersion, out downloadUrl, out notes, out response);
            }
            return string.Empty;
        }

        public string GetEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string latestVersion, out string downloadUrl, out string notes, out string response)
        {
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            latestVersion = string.Empty;
            if (qlmLicense != null)
            {
                // The return value of the library call is discarded; the latest eligible version
                // reaches the caller through latestVersion instead.
                qlmLicense.GetEligibleVersion(webServiceUrl, activationKey, computerKey, productID, majorVersion, minorVersion, out latestVersion, out downloadUrl, out notes, out response);
                return latestVersion;
            }
            return string.Empty;
        }

        public QlmLicenseLib.ILicenseInfo GetLicenseInfo(string webServiceUrl, string activationKey, out string response)
        {
            QlmLicenseLib.ILicenseInfo ret = null;
            response = string.Empty;
            if (qlmLicense != null)
            {
                string dataSet;
                // Passes false as the third argument and discards dataSet, so only the
                // ILicenseInfo and the raw response reach the caller. Returns null when no license
                // object exists.
                ret = qlmLicense.GetLicenseInfo(webServiceUrl, activationKey, false, out dataSet, out response);
            }
            return ret;
        }

        public QlmLicenseLib.QlmProxyData ProxyData
        {
            set
            {
                // Both qlmLicense and value must be non-null here.
                qlmLicense.UseProxyServer = value.UseProxy;
                // Credentials are copied only when the proxy is on and a user name is given;
                // otherwise domain, user and password are all cleared.
                if (value.UseProxy && !string.IsNullOrEmpty(value.ProxyUser))
                {
                    qlmLicense.ProxyDomain = value.ProxyDomain;
                    qlmLicense.ProxyUser = value.ProxyUser;
                    qlmLicense.ProxyPassword = value.ProxyPwd;
                }
                else
                {
                    qlmLicense.ProxyDomain = string.Empty;
                    qlmLicense.ProxyUser = string.Empty;
                    qlmLicense.ProxyPassword = string.Empty;
                }

                qlmLicense.UseProxyHost = value.UseProxyHost;
                if (value.UseProxyHost && !string.IsNullOrEmpty(value.ProxyHost))
                {
                    qlmLicense.ProxyHost = value.ProxyHost;
                    int port = -1;
                    // The port arrives as a string: "8080" sets 8080, while an unparsable value
                    // leaves the previous ProxyPort unchanged.
                    if (int.TryParse(value.ProxyPort, out port))
                    {
                        qlmLicense.ProxyPort = port;
                    }
                }
                else
                {
                    // Only the host is cleared when host use is off; ProxyPort keeps its earlier
                    // value.
                    qlmLicense.ProxyHost = string.Empty;
                }
            }
        }

        /// <summary>
        /// Only needed for DLL applications.
        /// </summary>
        /// <remarks></remarks>
        public string ProxyUser
        {
            // The proxy setters from here down write to qlmLicense one field at a time, unlike
            // ProxyData, which sets them together and clears whatever is unused.
            set
            {
                if (qlmLicense != null)
                {
                    qlmLicense.ProxyUser = value;
                }
            }
        }

        /// <summary>
        /// Only needed for DLL applications.
        /// </summary>
        /// <remarks></remarks>
        public string ProxyPassword
        {
            set
            {
                if (qlmLicense != null)
                {
                    qlmLicense.ProxyPassword = value;
                }
            }
        }

        /// <summary>
        /// Only needed for DLL applications.
        /// </summary>
        /// <remarks></remarks>
        public string ProxyDomain
        {
            set
            {
                // Requires qlmLicense to exist; unlike the neighbouring setters, this one has no
                // null guard.
                qlmLicense.ProxyDomain = value;
            }
        }

        public bool UseProxy
        {
            set
            {
                if (qlmLicense != null)
                {
                    qlmLicense.UseProxyServer = value;
                }
            }
        }

        public bool UseProxyHost
        {
            set
            {
                if (qlmLicense != null)
                {
                    qlmLicense.UseProxyHost = value;
                }
            }
        }

        public string ProxyHost
        {
            set
            {
                if (qlmLicense != null)
                {
                    qlmLicense.ProxyHost = value;
                }
            }
        }

        public int ProxyPort
        {
            set
            {
                if (qlmLicense != null)
                {
                    qlmLicense.ProxyPort = value;
                }
            }
        }

        /// <summary>
        /// Write-only; it is ignored without a license object.
        /// </summary>
        public string AdminEncryptionKey
        {
            set
            {
                if (qlmLicense != null)
                {
                    qlmLicense.AdminEncryptionKey = value;
                }
            }
        }

        /// <summary>
        /// The QLM Cloud Url to connect to
        /// </summary>
        public string DefaultWebServiceUrl
        {
            get
            {
                // Returns empty without a license object, and the setter does nothing in that
                // case.
                if (qlmLicense != null)
                {
                    return qlmLicense.DefaultWebServiceUrl;
                }
                return string.Empty;
            }
            set
            {
                if (qlmLicense != null)
                {
                    qlmLicense.DefaultWebServiceUrl = value;
                }
            }
        }

        public QlmLicenseLib.IDashboardLicenseInfo GetDashboardLicenseInfo(string webServiceUrl, string activationKey, string computerKey, string computerID)
        {
            QlmLicenseLib.IDashboardLicenseInfo ret = null;
            // Returns null when no license object exists.
            if (qlmLicense != null)
            {
                ret = qlmLicense.GetDashboardLicenseInfo(webServiceUrl, activationKey, computerKey, computerID);
            }
            return ret;
		}

		public bool GetServerInfoEx(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate, out string serverLicenseKey, out string portalLicenseKey, out string webServiceVersion, out string portalLicenseKeys)
		{
			qlmVersion = string.Empty;
			productLastUpdate = DateTime.MinValue;
			productVersion = string.Empty;
			affiliatesLastUpdate = DateTime.MinValue;
			serverLicenseKey = string.Empty;
			portalLicenseKey = string.Empty;
			portalLicenseKeys = string.Empty;
			webServiceVersion = string.Empty;
			bool ret = false;

			// Without a license object, every out value keeps its empty or DateTime.MinValue
			// default and the result is false.
			if (qlmLicense != null)
			{
				ret = qlmLicense.GetServerInfoEx(webServiceUrl, out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate, out serverLicenseKey, out portalLicenseKey, out webServiceVersion, out portalLicenseKeys);
			}
			else
			{
				ret = false;
			}

			return ret;
		}
	}
}
