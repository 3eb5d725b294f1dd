/*
 * Extends the partial QlmLicense class with settings properties and a few static helpers. Most
 * properties read and write backing fields directly, while UniqueSystemIdentifierExceptions goes
 * through the hardware object's IQlmHardwareID interface and EnableLicenseServerRedirectCaching
 * goes through wsUtils. The static helpers check a server URL's host against the hostedServers
 * list and compare license keys loosely. GetComputerType works out once whether the process runs
 * in a terminal services session and keeps the answer.
 */
using System;
using System.Windows.Forms;
using System.ServiceModel;
using System.ServiceModel.Channels;
using QlmAspService;
using QlmLicenseLib.Helpers2;


namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        public string UniqueSystemIdentifierExceptions 
        { 
            get
            {
                // If qlmHardware does not implement IQlmHardwareID, the as cast yields null and
                // both accessors throw NullReferenceException.
                return (this.qlmHardware as IQlmHardwareID).UniqueSystemIdentifierExceptions;
            }
            set
            {
                (this.qlmHardware as IQlmHardwareID).UniqueSystemIdentifierExceptions = value;
            }
        }

        public string LicenseFilePath 
        { 
            get 
            { 
                return licenseFilePath; 
            }
            set 
            { 
                licenseFilePath = value;
            }
        }

        public string ProductPropertiesFilePath 
        { 
            get 
            { 
                return productPropertiesFilePath; 
            }
            set 
            { 
                productPropertiesFilePath = value;
            }
        }

        public static void LogInfo(int eventID, string module, string message)
        {
            QlmLog4Net.Instance.Info(eventID, module, message);
        }

        public static string[] HostedServers 
        {
            get
            {
                // The static array itself is returned, so a caller that changes its entries also
                // changes what IsBratelorHostedServer matches.
                return hostedServers;
            }
        }

        public string LicenseBindingPerFeature
        {
            get
            {
                return licenseBindingPerFeature;
            }
            set
            {
                licenseBindingPerFeature = value;
            }
        }

        public bool EnableLicenseServerRedirectCaching
        {
            get
            {
                return wsUtils.EnableLicenseServerRedirectCaching;
            }
            set
            {
                wsUtils.EnableLicenseServerRedirectCaching = value;
            }
        }

        public int MaxServerSideValidationFrequency
        {
            get
            {
                return maxServerSideValidationFrequency;
            }
            set
            {
                maxServerSideValidationFrequency = value;
            }
        }

        public bool EnforceServerSideValidationFrequency
        {
            get
            {
                return enforceServerSideValidationFrequency;
            }
            set
            {
                enforceServerSideValidationFrequency = value;
            }
        }
    
        public static bool IsBratelorHostedServer(String serverUrl)
        {
            if (String.IsNullOrWhiteSpace(serverUrl))
                return false;

            // Only null or whitespace input is screened above; a relative or malformed URL makes
            // the Uri constructor throw instead of returning false.
            var serverUri = new Uri(serverUrl);
            String serverDomain = serverUri.Host;

            for (Int32 i = 0; i < hostedServers.Length; i++)
            {
                String hostedServer = hostedServers[i];

                // Only the host is compared, with a case-sensitive ordinal match, so scheme, port
                // and path are ignored and a subdomain does not match its parent entry.
                if (serverDomain.Equals(hostedServer))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool AreLicenseKeysEqual(string key1, string key2)
        {
            // Two blank or null keys count as equal; one blank and one non-blank key fall through
            // to false.
            if (String.IsNullOrWhiteSpace(key1) && String.IsNullOrWhiteSpace(key2))
            {
                return true;
            }

            if (String.IsNullOrWhiteSpace(key1) == false && String.IsNullOrWhiteSpace(key2) == false)
            {
                // With the format separator stripped and the ends trimmed, a grouped key and the
                // same key typed without separators compare equal, and the true argument makes the
                // comparison ignore case.
                var result = key1.Replace(QlmConstants.LicenseKeyFormatSeparator, "").Trim();
                key2 = key2.Replace(QlmConstants.LicenseKeyFormatSeparator, "").Trim();

                if (String.Compare(result, key2, true) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        private EComputerType GetComputerType()
        {
            // None marks the type as not yet determined, so the hardware query runs only on the
            // first call per instance.
            if (myComputerType == EComputerType.None)
            {
                QlmHardware hardware = QlmSystemUtil.GetQlmSystemParams().Hardware;


                // A terminal services session maps to RDP and anything else to Local, so None is
                // never returned.
                myComputerType = (hardware.IsTerminalServicesSession ? EComputerType.RDP : EComputerType.Local);
            }

            return myComputerType;
        }
    }
}
