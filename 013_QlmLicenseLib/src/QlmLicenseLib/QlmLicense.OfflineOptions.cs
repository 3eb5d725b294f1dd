using System;
using System.Web;

namespace QlmLicenseLib
{
    using MelleVio;
    using System.ServiceModel;
    using System.Xml.Serialization;

    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        private bool IsOfflineLicenseValid
        {
            get { return true; }
        }

        private bool ShouldDownloadLicense()
        {
            return true;
        }

        private bool CanRefreshLicense()
        {
            return true;
        }

        private bool IsNetLicenseFlagSet
        {
            get { return !FlagTester.aenb(gbv.ailz(netLicenseMgr), 8); }
        }

        /// <summary>
        /// Gets or sets the license engine library to be used by the client.
        /// </summary>
        /// <value>The license engine library.</value>
        /// <example>
        /// qlm.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
        /// </example>
        public ELicenseEngineLibrary LicenseEngineLibrary
        {
            get { return licenseEngineLibrary; }
            set { licenseEngineLibrary = ELicenseEngineLibrary.DotNet; }
        }

        /// <summary>
        /// Gets or sets the name of the product.
        /// </summary>
        /// <value>The name of the product.</value>
        public string ProductName
        {
            get { return productName; }
            set { productName = value; }
        }

        /// <summary>
        /// Sets the Sdk license key.
        /// </summary>
        /// <value>The Sdk license.</value>
        /// <example>
        /// qlm.SdkLicense = "XXXX-XXXX-XXXX-XXXX-XXXX-XXXX";
        /// </example>
        public string SdkLicense
        {
            set
            {
                if (!StringChecks.vho(value))
                {
                    sdkLicense = StringReplacer.vro(value, StringTable.uza(354175), "");
                    return;
                }
                sdkLicense = value;
                return;
            }
        }

        /// <summary>
        /// Gets or sets the computer identifier.
        /// </summary>
        /// <value>The computer identifier.</value>
        public string ComputerIdentifier
        {
            get { return computerID; }
            set { computerID = value; }
        }

        /// <summary>
        /// Gets or sets the MaxDaysOffline parameter value.
        /// </summary>
        /// <value>The max number of days to allow the license to be offline.</value>
        /// <example>
        /// qlm.MaxDaysOffline =3;
        /// </example>
        public int MaxDaysOffline
        {
            get { return maxDaysOffline; }
            set { maxDaysOffline = value; }
        }

        /// <summary>
        /// Gets or sets the max days offline during trial.
        /// </summary>
        /// <value>The max days offline during trial.</value>
        public int MaxDaysOfflineDuringTrial
        {
            get { return maxDaysOfflineDuringTrial; }
            set { maxDaysOfflineDuringTrial = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the offline counter enforcement feature is enabled.
        /// </summary>
        /// <value><c>true</c> if [max days offline timer enabled]; otherwise, <c>false</c>.</value>
        /// <example>
        /// qlm.MaxDaysOfflineTimerEnabled = true;
        /// </example>
        public bool MaxDaysOfflineTimerEnabled
        {
            get { return maxDaysOfflineTimerEnabled; }
            set { maxDaysOfflineTimerEnabled = value; }
        }

        /// <summary>
        /// Gets or sets the action taken when the offline period is exceeded.
        /// </summary>
        public EOfflinePeriodExceededAction OfflinePeriodExceededAction
        {
            get { return offlinePeriodExceededAction; }
            set { offlinePeriodExceededAction = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the license should be validated on the server.
        /// </summary>
        /// <value>
        /// <c>true</c> if [validate on server]; otherwise, <c>false</c>.
        /// </value>
        /// <example>
        /// <code>
        /// qlm.ValidateOnServer = true;
        /// </code>
        /// </example>
        public bool ValidateOnServer
        {
            get { return validateOnServer; }
            set
            {
                if (validateOnServer != value)
                {
                    validateOnServer = value;
                    gbw.aimb(this);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether usage statistics should be published.
        /// </summary>
        /// <value><c>true</c> if [publish analytics]; otherwise, <c>false</c>.</value>
        /// <example>
        /// <code>
        /// qlm.PublishAnalytics = true;
        /// </code>
        /// </example>
        public bool PublishAnalytics
        {
            get { return publishAnalytics; }
            set { publishAnalytics = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to download the license file.
        /// </summary>
        /// <value><c>true</c> if [download license file]; otherwise, <c>false</c>.</value>
        public bool DownloadLicenseFile
        {
            get { return downloadLicenseFile; }
            set { downloadLicenseFile = value; }
        }
    }
}
