/*
 * Holds configuration for the license object: product, SDK license, computer identifier, offline
 * limits and the server-validation flag. Most properties read and write a private field directly;
 * the exceptions are the engine library, the SDK license and the server-validation flag.
 */
using MelleVio;
using System;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// The setter ignores the supplied value and always stores DotNet.
        /// </summary>
        public ELicenseEngineLibrary LicenseEngineLibrary { get => licenseEngineLibrary; set => licenseEngineLibrary = ELicenseEngineLibrary.DotNet; }
        public string ProductName { get => productName; set => productName = value; }
        public string SdkLicense
        {
            set
            {
                // The property is write-only; a value failing tcg is stored as transformed by tlk,
                // otherwise it is stored unchanged.
                if (!StringHelper.tcg(value))
                {
                    sdkLicense = SelfHolder0252.tlk(value, StringTable.Resolve(189600), "");
                    return;
                }

                sdkLicense = value;
            }
        }

        public string ComputerIdentifier { get => computerID; set => computerID = value; }
        public int MaxDaysOffline { get => maxDaysOffline; set => maxDaysOffline = value; }
        public int MaxDaysOfflineDuringTrial { get => maxDaysOfflineDuringTrial; set => maxDaysOfflineDuringTrial = value; }
        public bool MaxDaysOfflineTimerEnabled { get => maxDaysOfflineTimerEnabled; set => maxDaysOfflineTimerEnabled = value; }
        public EOfflinePeriodExceededAction OfflinePeriodExceededAction { get => offlinePeriodExceededAction; set => offlinePeriodExceededAction = value; }
        public bool ValidateOnServer
        {
            get => validateOnServer;
            set
            {
                // iru.alij runs only on an actual change and after the field is updated, so
                // repeating the same value triggers nothing.
                if (validateOnServer != value)
                {
                    validateOnServer = value;
                    iru.alij(this);
                }
            }
        }
    }
}
