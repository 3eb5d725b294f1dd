namespace QLM.Internal
{
    using System;
    using QlmAuthentication;
    using QlmLicenseLib;

    public partial class LicenseCheck
    {
        #region Public Properties

        /// <summary>
        /// Get the path to the config file.
        /// </summary>
        public string ConfigFile
        {
            get { return this.configFilePath; }
        }

        /// <summary>
        /// Get the activation key.
        /// </summary>
        public string ActivationKey
        {
            get { return this.ActivationKey2; }
            set { this.ActivationKey2 = value; }
        }

        /// <summary>
        /// Get the computer key.
        /// </summary>
        public string ComputerKey
        {
            get { return this.ComputerKey2; }
            set { this.ComputerKey2 = value; }
        }

        /// <summary>
        /// Get if this is an evaluation. 
        /// </summary>
        public bool IsEvaluation
        {
            get { return this.IsServerCheckPending; }
        }

        /// <summary>
        /// Get if this is a subscription. 
        /// </summary>
        public bool IsSubscription
        {
            get { return this.IsActivationPending; }
        }

        /// <summary>
        /// Get if this license has expired. 
        /// </summary>
        public bool LicenseExpired
        {
            get { return this.IsSuspended; }
        }

        /// <summary>
        /// Get the duration of this license. 
        /// </summary>
        public int Duration
        {
            get
            {
                // -1 means no licence object is loaded, not a duration.
                if (this.License != null)
                    return this.License.Duration();
                else
                    return -1;
            }
        }

        /// <summary>
        /// Get the date this license expires. 
        /// </summary>
        public DateTime ExpiryDate
        {
            get
            {
                // DateTime.MinValue means no licence object is loaded.
                if (this.License != null)
                    return this.License.ExpiryDate();
                else
                    return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Get the days remaining until the license expires.
        /// </summary>
        public int LicenseRemainingDays
        {
            get { return this.LicenseIndex; }
        }

        #endregion

        #region #Public Functions

        /// <summary>
        /// Set Proxy Server settings.
        /// </summary>
        /// <param name="proxyData">An object that contains the Proxy Server settings</param>
        /// <param name="encKey">An encryption key</param>
        public void SetupProxyServer(QlmProxyData proxyData, string encKey)
        {
            if ((proxyData != null))
            {
                // Proxy settings apply only when the proxy is enabled and an address is given; a
                // port or user name alone is ignored.
                if (proxyData.UseProxyServer && ((proxyData.Address != null) && (proxyData.Address.Length > 0)))
                {
                    this.License.SetProxyAddress(proxyData.Address);

                    this.License.SetProxyPort(proxyData.Port);

                    // The stored user name is encrypted, so it is decrypted with encKey before
                    // being passed on.
                    this.License.SetProxyUsername(QlmSecurity.Decrypt(proxyData.Username, encKey, QlmSecurity.DEF_PUBLICKEY));
                }

                // The server URL is applied separately from the proxy, so either setting can be
                // used without the other.
                if (proxyData.UseServerSettings && !string.IsNullOrEmpty(proxyData.ServerUrl))
                {
                    this.License.SetServerUrl(proxyData.ServerUrl);

                    int timeout = -1;
                    // A timeout that is not a whole number is ignored, and the library keeps its
                    // current timeout; TryParse sets timeout to 0 on failure, but that value is
                    // never applied.
                    if (int.TryParse(proxyData.Timeout, out timeout))
                    {
                        this.License.SetTimeout(timeout);
                    }
                }
            }
        }

        /// <summary>
        /// Deactivate this license so that it can be activated on another computer. This particular overload uses
        /// the name of this computer and also removes the install.
        /// </summary>
        /// <param name="errorMessage">Returns an error message in case this function fails.</param>
        /// <returns>True if the function succeeds, False if it fails.</returns>
        public bool DeactivateLicense(out string errorMessage)
        {
            // The machine name is used as the computer ID, so it must match the ID given when the
            // licence was activated.
            string computerID = Environment.MachineName;

            // This overload always removes the install record too.
            return DeactivateLicense(computerID, true, out errorMessage);
        }

        /// <summary>
        /// Deactivate this license so that it can be activated on another computer.
        /// </summary>
        /// <param name="errorMessage">Returns an error message in case this function fails.</param>
        /// <param name="computerID">ID of the current computer.</param>
        /// <param name="removeInstallID">If True the install is also removed.</param>
        /// <returns>True if the function succeeds, False if it fails.</returns>
        public bool DeactivateLicense(string computerID, bool removeInstallID, out string errorMessage)
        {
            errorMessage = string.Empty;

            bool success = true;

            string response = string.Empty;

            try
            {
                this.License.ReleaseLicense(string.Empty, ActivationKey, computerID, ref response);

                ILicenseInfo licenseInfo = new LicenseInfo();
                string message = string.Empty;

                if (this.License.ParseResults(response, ref licenseInfo, ref message))
                {
                    // Messages from every step are appended to one string, so the caller sees all
                    // of them in order, with no separator.
                    errorMessage = (errorMessage + message);
                    success = true;
                }
                else
                {
                    errorMessage = (errorMessage + message);
                    success = false;
                }

                // DeleteKeys runs whatever the server reply said, so local keys are cleared even
                // when the release was refused, and a failure here also makes the result false.
                success &= this.License.DeleteKeys(false, true, false, false, ref message);
                errorMessage = (errorMessage + message);

                // The computer key is cleared after local deletion, even if the server release
                // failed.
                ComputerKey = string.Empty;

                if (removeInstallID)
                {
                    string analyticsMessage = string.Empty;

                    QlmAnalytics analytics = new QlmAnalytics(this.License);

                    // LicenseKey is overwritten with the install ID so the same value is used for
                    // RemoveInstall.
                    this.LicenseKey = GetInstallID(analytics, ref analyticsMessage);

                    // A failed install removal only adds to the error text and does not change the
                    // returned success value.
                    if (!analytics.RemoveInstall(this.LicenseKey, ref analyticsMessage))
                    {
                        errorMessage = (errorMessage + analyticsMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception only adds its message here; success keeps whatever value it held
                // when the throw happened, which is still true if ReleaseLicense itself threw.
                errorMessage = (errorMessage + ex.Message);
            }

            return success;
        }

        /// <summary>
        /// Checks if the End user has given Privacy and Data Consent.
        /// </summary>
        public bool GetPrivacyPolicyConsent(string activationKey)
        {
            QlmLicenseLib.IQlmCustomerInfo info;

            bool success = false;

            // An empty or null key returns false without asking the server.
            if (!string.IsNullOrEmpty(activationKey))
            {
                info = this.License.GetLicenseStatus(String.Empty, activationKey);
                // A null status from the server is treated as no consent.
                if (info != null)
                {
                    success = info.PrivacyConsent;
                }
            }

            return success;
        }
        #endregion
    }
}
