namespace QLM.Internal
{
    using QlmLicenseLib;

    /// <summary>
    /// This class is the main interface to a QLM-enabled application. It wraps the 
    /// <a href="qlmdevref/QlmLicenseObj~QlmLicenseLib.QlmLicense.html">QlmLicense.QlmLicense</a> COM object.
    /// </summary>
    public partial class LicenseCheck
    {
        #region Properties

        /// <summary>
        /// Enables or disables license usage checks for instances on Terminal Server.
        /// </summary>
		public bool LimitTerminalServerInstances { set { if (License != null) TerminalServerLimiter.SetLimitTerminalServerInstances(License, value); } }
        /// <summary>
        /// Returns whether the product is licensed for use on this computer.  
        /// To check for a specific feature, use IsFeatureEnabled().
        /// </summary>
        public QlmLicenseLib.ELicenseStatus LicenseStatus { get { return this.License != null ? LicenseCountReader.GetLicenseStatus(License) : ELicenseStatus.EKeyNotSet; } }
        /// <summary>
        /// Enables or disables per-user product evaluations.
        /// </summary>
		public bool EvaluationPerUser { set { if (License != null) EvaluationUserSetter.SetEvaluationPerUser(License, value); } }
        /// <summary>
        /// Sets the HTTP proxy configuration.
        /// </summary>
        public QlmLicenseLib.QlmProxyData ProxyData
        {
            set
            {
                // The use-proxy flag is written first, and License is not checked for null here,
                // unlike the single-value setters below; the ProxyDomain setter also skips that
                // check.
                LicenseEmailWriter.SetUseProxy(License, ProxyDataValidator.GetUseProxy(value));

                // Credentials are copied only when the proxy is on and a user name is given;
                // otherwise domain, user and password are all set blank, so no credentials from an
                // earlier value are left on the license.
                if (ProxyDataValidator.GetUseProxy(value) && !StringChecks.IsBlank(ProxyAddressReader.GetProxyUser(value)))
                {
					// Domain and password are applied together with the user, so the three values
					// always come from the same proxy data.
					LicenseCompanyWriter.SetProxyDomain(License, ProxyCredentialReader.GetProxyDomain(value));
                    LicenseNameWriter.SetProxyUser(License, ProxyAddressReader.GetProxyUser(value));
                    LicenseCountWriter.SetProxyPassword(License, ProxyPasswordReader.GetProxyPassword(value));
                }
                else
                {
					LicenseCompanyWriter.SetProxyDomain(License, string.Empty);
                    LicenseNameWriter.SetProxyUser(License, string.Empty); //forces username to blank
                    LicenseCountWriter.SetProxyPassword(License, string.Empty);
                }

                // The proxy-server flag is read separately from the use-proxy flag, so the host
                // can be set even when credentials were cleared above.
                LicenseAddressWriter.SetUseProxyServer(License, ProxyEnabledChecker.GetUseProxyServer(value));

                // A host is written only when the proxy server is enabled and the host is not
                // blank; otherwise it is reset to empty so that an earlier host stops being used.
                if (ProxyEnabledChecker.GetUseProxyServer(value) && !StringChecks.IsBlank(ProxyAddressReader2.GetProxyHost(value)))
                {
                    LicenseExpiryWriter.SetProxyHost(License, ProxyAddressReader2.GetProxyHost(value));

                    // declare, ask, and assign port value
                    int port = -1;
                    // The port is applied only if the port text parses as an integer; for text
                    // such as "abc" the port already on the license is kept, and the -1 start
                    // value is never written.
                    bool tryIsString = IntParser.TryParse(ProxyPortReader.GetProxyPort(value), out port);
                    if (tryIsString)
                        LicenseTypeWriter.SetProxyPort(License, port);
                }
                else
                {
                    LicenseExpiryWriter.SetProxyHost(License, string.Empty);
                }

            }
        }
        /// <summary>
        /// Enables or disables the use of an HTTP proxy.
        /// </summary>
		public bool UseProxy { set { if (License != null) LicenseEmailWriter.SetUseProxy(License, value); } }
        /// <summary>
        /// (Optional) The host name for the proxy domain.
        /// </summary>
		public string ProxyDomain { set { LicenseCompanyWriter.SetProxyDomain(License, value); } }
        /// <summary>
        /// (Optional) The user name for a proxy server requiring authentication.
        /// </summary>
		public string ProxyUser { set { if (License != null) LicenseNameWriter.SetProxyUser(License, value); } }
        /// <summary>
        /// (Optional) The user password for a proxy server requiring authentication.
        /// </summary>
		public string ProxyPassword { set { if (License != null) LicenseCountWriter.SetProxyPassword(License, value); } }

        #endregion

        #region Methods

        /// <summary>
        /// Returns whether a feature is enabled, on a particular computer. 
        /// </summary>
        public bool IsFeatureEnabled(int featureID)
        {
            // Without a loaded license no feature counts as enabled, so every feature ID yields
            // false rather than throwing.
            return (this.License != null ? FeatureQuery.IsFeatureEnabled(License, featureID) : false);
        }
		
		#endregion

        #region Web service methods

        /// <summary> 
        ///   Gets the most recent version number of the product, as recorded in online license definition.
        /// </summary>
        /// <param name="webServiceUrl">   URI of the web service. </param>
        /// <param name="productID">       Unique identifier for the product. </param>
        /// <param name="majorVersion">    The major version of the product.
        /// </param>
        /// <param name="minorVersion">    The minor version of the product.
        /// </param>
        /// <param name="downloadUrl">
        ///   The download URL from the product record for the latest version.
        /// </param>
        /// <param name="notes">
        ///   The release notes from the product record for the latest version.
        /// </param>
        /// <param name="response">
        ///   The QLM Manager response.
        /// </param>
        ///
        /// <returns>   The latest version as a string. </returns>
        public string GetLatestVersion(string webServiceUrl, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            // The out values are set to empty before the check so callers get empty strings, not
            // unassigned values, when no license is loaded.
            response = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            // The flag only says whether a license object exists; when it is false the call
            // returns an empty string without contacting the service.
            bool useProxy = License != null;
            return !useProxy ? string.Empty : VersionQuery.GetLatestVersion(License, webServiceUrl, productID, majorVersion, minorVersion, out downloadUrl, out notes, out response);
        }
        /// <summary> 
        ///   Gets the most recent version number eligible for maintenance, as recorded in online license
        ///   definition.
        /// </summary>
        /// <param name="webServiceUrl">   URI of the web service. </param>
        /// <param name="activationKey">   Your activation key. </param>
        /// <param name="computerKey">     (Can be null or empty) Your computer key. </param>
        /// <param name="productID">       Unique identifier for the product. </param>
        /// <param name="majorVersion">    The major version of the product.
        /// </param>
        /// <param name="minorVersion">    The minor version of the product.
        /// </param>
        /// <param name="downloadUrl">
        ///   The download URL from the product record for the latest version.
        /// </param>
        /// <param name="notes">
        ///   The release notes from the product record for the latest version.
        /// </param>
        /// <param name="response">
        ///   The QLM Manager response.
        /// </param>
        ///
        /// <returns>   The latest eligible version as a string. </returns>
        public string GetLatestEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            // The out values start as empty strings so a call without a loaded license still gives
            // callers defined results.
            response = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            // Without a license the method returns an empty string, which callers cannot tell
            // apart from an empty version string sent back by the service.
            bool useProxy = License != null;
            return !useProxy ? string.Empty : EligibleVersionQuery.GetLatestEligibleVersion(License, webServiceUrl, activationKey, computerKey, productID, majorVersion, minorVersion, out downloadUrl, out notes, out response);
        }

        /// <summary>
        /// Gets an eligible version and the product's latest version.
        /// </summary>
        ///
        /// <param name="webServiceUrl">   URI of the web service. </param>
        /// <param name="activationKey">   Your activation key. </param>
        /// <param name="computerKey">     (Can be null or empty) Your computer key. </param>
        /// <param name="productID">       Unique identifier for the product. </param>
        /// <param name="majorVersion">    The major version of the product.
        /// </param>
        /// <param name="minorVersion">    The minor version of the product.
        /// </param>
        /// <param name="latestVersion">   Is set to the product's latest version of all versions. </param>
        /// <param name="downloadUrl">
        ///   The download URL from the product record.
        /// </param>
        /// <param name="notes">
        ///   The release notes from the product record.
        /// </param>
        /// <param name="response">
        ///   The QLM Manager response.
        /// </param>
        ///
        /// <returns>
        ///   The latest version as a string.
        /// </returns>
        public string GetEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string latestVersion, out string downloadUrl, out string notes, out string response)
        {
            // Every out value, latestVersion included, is set empty before the early return so all
            // of them are assigned when no license is loaded.
            notes = string.Empty;
            response = string.Empty;
            latestVersion = string.Empty;
            downloadUrl = string.Empty;
            bool useProxy = License != null;
            if (!useProxy)
                return string.Empty;
            // The query's own return value is ignored; only the out values it fills are used.
            EligibleVersionDetailQuery.GetEligibleVersion(License, webServiceUrl, activationKey, computerKey, productID, majorVersion, minorVersion, out latestVersion, out downloadUrl, out notes, out response);
            // This method returns latestVersion, the product's latest version of all versions, not
            // a separate eligible-version value.
            return latestVersion;
        }
        /// <summary> Gets information about the license from the web. </summary>
        ///
        /// <param name="webServiceUrl">   URI of the web service. </param>
        /// <param name="activationKey">   A complete activation key. </param>
        /// <param name="response">        The web service response. </param>
        ///
        /// <returns>   The license information, or null if no license is loaded. </returns>
        public QlmLicenseLib.ILicenseInfo GetLicenseInfo(string webServiceUrl, string activationKey, out string response)
        {
            // Response is set empty first so it is still assigned when the method returns null.
            response = string.Empty;
            // The fourth argument is passed as a fixed false, and the shortName out value is
            // received but discarded.
            return this.License == null ? null : LicenseInfoQuery.GetLicenseInfo(License, webServiceUrl, activationKey, false, out string shortName, out response);
        }

        #endregion


    }

}
