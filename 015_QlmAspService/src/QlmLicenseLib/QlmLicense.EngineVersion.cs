using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Threading;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using QlmLicenseLib;

namespace QlmLicenseLib
{
    /// <summary>
    /// It provides access to functionality to activate, deactivate and Validate QLM licensing and QLM based licenses.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        public delegate void OfflinePeriodExceeded_EventHandler (
            Object sender,
            OfflinePeriodExceeded_EventArgs e);
        /// <summary>
        /// StdCall lets native code invoke this callback. The event args are passed by ref, so
        /// changes made by the callee are seen by the caller.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void QlmOfflinePeriodExceededCallback(ref IOfflinePeriodExceeded_EventArgs e);

        /// <summary>
        /// A linear scan over v6LicenseModels. A model that is not in that table gives false.
        /// </summary>
        public static Boolean IsV6LicenseModel(ELicenseModel licenseModel) {
            ELicenseModel[] tbl = v6LicenseModels;
            for (Int32 i = 0; i < tbl.Length; i++)
                if (licenseModel == tbl[i])
                    return true;
            return false;
        }

        /// <summary>
        /// Gets the license type specified in the key.        
        /// </summary>
        /// <param name="licenseKey">The license key</param>
        /// <returns>The <see cref="ELicenseType"/>. <see cref="ELicenseType.Undefined"/> if the string is not a valid license key.</returns>
        public ELicenseType GetALicenseTypeFromKey(String licenseKey) {
            // An instance wrapper so the lookup can be reached through IQlmLicense. It has the
            // same behavior as the static method.
            return QlmLicense.GetLicenseTypeFromKey(licenseKey);
        }

        /// <summary>
        /// Gets the license type specified in the key.        
        /// </summary>
        /// <param name="licenseKey">The license key</param>
        /// <returns>The <see cref="ELicenseType"/>. <see cref="ELicenseType.Undefined"/> if the string is not a valid license key.</returns>
        public static ELicenseType GetLicenseTypeFromKey(String licenseKey) {
            // Only the first character of the key is read. Its code point is taken as the
            // ELicenseType value.
            ELicenseType licenseType = ELicenseType.Undefined;
            if (!String.IsNullOrEmpty(licenseKey)) {
                Char c = licenseKey[0];
                try {
                    // Casting a char to an enum does not check the value, so this line does not
                    // throw. A first character that has no matching ELicenseType member comes back
                    // as an unnamed enum value, not as Undefined. Only a null or empty key returns
                    // Undefined.
                    licenseType = (ELicenseType)c;
                } catch {
                }
            }
            return licenseType;
        }

        /// <summary>
        /// Returns "7.2+" only when the key's first character is the cloud or floating computer key
        /// type for the given model. Any other key gives "6.0+", and so does a model not handled by
        /// the switch. A null or empty key gives String.Empty, not a version.
        /// </summary>
        public static String GetEngineVersionFromComputerKey(ELicenseModel licenseModel, String computerKey) {
            String standardEngineVersion = "6.0+";
            String cloudEngineVersion = "7.2+";
            if (String.IsNullOrEmpty(computerKey)) return String.Empty;
            Char c = computerKey[0];
            try {
                ELicenseType i = (ELicenseType)c ;
                switch (licenseModel) {
                    case ELicenseModel.trial_cloud:
                        return i == ELicenseType.TrialCloudComputerKey ? cloudEngineVersion : standardEngineVersion;
                    case ELicenseModel.trial_floating:
                        return i == ELicenseType.TrialFloatingComputerKey ? cloudEngineVersion : standardEngineVersion;
                    // For trial and permanent keys the key type is not checked, so these models
                    // always report "6.0+".
                    case ELicenseModel.trial:
                        return standardEngineVersion;
                    case ELicenseModel.subscription_cloud:
                        return i == ELicenseType.SubscriptionCloudComputerKey ? cloudEngineVersion : standardEngineVersion;
                    case ELicenseModel.subscription_floating:
                        return i == ELicenseType.SubscriptionFloatingComputerKey ? cloudEngineVersion : standardEngineVersion;
                    case ELicenseModel.subscription:
                        return i == ELicenseType.SubscriptionComputerKey ? cloudEngineVersion : standardEngineVersion;
                    case ELicenseModel.permanent_cloud:
                        return i == ELicenseType.PermanentCloudComputerKey ? cloudEngineVersion : standardEngineVersion;
                    case ELicenseModel.permanent_floating:
                        return i == ELicenseType.PermanentFloatingComputerKey ? cloudEngineVersion : standardEngineVersion;
                    case ELicenseModel.permanent:
                        return standardEngineVersion;
                }
            }
            catch {
            }
            return standardEngineVersion;
        }

        /// <summary>
        /// System.Version needs at least major.minor to parse. "6" or "6.0+" throws and gives
        /// false, null gives false, and "6.0.1" gives true. A caller that gets a string from
        /// GetEngineVersionFrom... must remove the "+" before passing it here.
        /// </summary>
        public static Boolean IsEngineVersion6OrHigher(String qlmVersion) {
            try {
                Version v6_0 = new Version("6.0");
                return new Version(qlmVersion) >= v6_0;
            }
            catch {
            }
            return false;
        }

        /// <summary>
        /// Works like GetEngineVersionFromComputerKey, but tests against the activation key types.
        /// A null or empty key gives String.Empty, "7.2+" needs a matching cloud or floating
        /// activation type, and every other case gives "6.0+".
        /// </summary>
        public static String GetEngineVersionFromActivationKey(ELicenseModel licenseModel, String activationKey) {
            String standardEngineVersion = "6.0+";
            String cloudEngineVersion = "7.2+";
            if (String.IsNullOrEmpty(activationKey)) return String.Empty;
            Char c = activationKey[0];
            try {
                ELicenseType i = (ELicenseType)c;
                switch (licenseModel) {
                    case ELicenseModel.trial_cloud:
                        return i == ELicenseType.TrialCloudActivation ? cloudEngineVersion : standardEngineVersion;
                    case ELicenseModel.trial_floating:
                        return i == ELicenseType.TrialFloatingActivation ? cloudEngineVersion : standardEngineVersion;
                    case ELicenseModel.trial:
                        return standardEngineVersion;
                    case ELicenseModel.subscription_cloud:
                        return i == ELicenseType.SubscriptionCloudActivation ? cloudEngineVersion : standardEngineVersion;
                    case ELicenseModel.subscription_floating:
                        return i == ELicenseType.SubscriptionFloatingActivation ? cloudEngineVersion : standardEngineVersion;
                    case ELicenseModel.subscription:
                        return i == ELicenseType.SubscriptionActivation ? cloudEngineVersion : standardEngineVersion;
                    case ELicenseModel.permanent_cloud:
                        return i == ELicenseType.PermanentCloudActivation ? cloudEngineVersion : standardEngineVersion;
                    case ELicenseModel.permanent_floating:
                        return i == ELicenseType.PermanentFloatingActivation ? cloudEngineVersion : standardEngineVersion;
                    case ELicenseModel.permanent:
                        return standardEngineVersion;
                }
            }
            catch {
            }
            return standardEngineVersion;
        }

        /// <summary>
        /// Decides whether a key of type lt may be used under license model lm. Each model accepts
        /// only its own activation and computer key types, and trial also accepts the plain Trial
        /// type. ELicenseModel.none and any model not listed here return true, so an unset model
        /// never rejects a key.
        /// </summary>
        public Boolean LicenseTypeMatchesLicenseModel(ELicenseType lt, ELicenseModel lm) {
            switch (lm) {
                case ELicenseModel.trial_cloud:
                    switch (lt) {
                        case ELicenseType.TrialCloudActivation:
                        case ELicenseType.TrialCloudComputerKey:
                            return true;
                        default:
                            return false;
                    }
                case ELicenseModel.trial_floating:
                    switch (lt) {
                        case ELicenseType.TrialFloatingActivation:
                        case ELicenseType.TrialFloatingComputerKey:
                            return true;
                        default:
                            return false;
                    }
                case ELicenseModel.trial:
                    if (lt == ELicenseType.TrialActivation ||
                        lt == ELicenseType.Trial ||
                        lt == ELicenseType.TrialComputerKey) return true;
                    else return false;
                case ELicenseModel.subscription_cloud:
                    switch (lt) {
                        case ELicenseType.SubscriptionCloudActivation:
                        case ELicenseType.SubscriptionCloudComputerKey:
                            return true;
                        default:
                            return false;
                    }
                case ELicenseModel.subscription_floating:
                    switch (lt) {
                        case ELicenseType.SubscriptionFloatingActivation:
                        case ELicenseType.SubscriptionFloatingComputerKey:
                            return true;
                        default:
                            return false;
                    }
                case ELicenseModel.subscription:
                    switch (lt) {
                        case ELicenseType.SubscriptionActivation:
                        case ELicenseType.SubscriptionComputerKey:
                            return true;
                        default:
                            return false;
                    }
                case ELicenseModel.permanent_cloud:
                    switch (lt) {
                        case ELicenseType.PermanentCloudActivation:
                        case ELicenseType.PermanentCloudComputerKey:
                            return true;
                        default:
                            return false;
                    }
                case ELicenseModel.permanent_floating:
                    switch (lt) {
                        case ELicenseType.PermanentFloatingActivation:
                        case ELicenseType.PermanentFloatingComputerKey:
                            return true;
                        default:
                            return false;
                    }
                case ELicenseModel.permanent:
                    switch (lt) {
                        case ELicenseType.Activation:
                        case ELicenseType.PermanentComputerKey:
                            return true;
                        default:
                            return false;
                    }
                case ELicenseModel.none:
                default:
                    return true;
            }
        }


        /// <summary>
        /// If true, the engine behaves as if there is no internet connectivity. For testing purposes only.
        /// </summary>
        public Boolean SimulateNoConnectivity {
            get { return simulateNoConnectivity; }
            set { simulateNoConnectivity = value; }
        }

        /// <summary>
        /// Gets/Sets the way the engine must bind the license computer key to a specific computer.        
        /// </summary>
        public ELicenseBinding LicenseBinding {
            get { return licenseBinding; }
            set { licenseBinding = value; }
        }

        /// <summary>
        /// Tells the engine in which folder to store unlocked license and activation keys when the licensing is "DevicelessMultiUser".
        /// This property only has effect when LicenseBinding is "DevicelessMultiUser".
        /// </summary>
        public String StoreKeysCommonDataFolder {
            get { return storeKeysCommonDataFolder; }
            set { storeKeysCommonDataFolder = value; }
        }

        /// <summary>
        /// Tells the engine what file name to use when storing unlocked license and activation keys when the licensing is "DevicelessMultiUser".
        /// This property only has effect when LicenseBinding is "DevicelessMultiUser".
        /// </summary>
        public String StoreKeysCommonDataFilename {
            get { return storeKeysCommonDataFilename; }
            set { storeKeysCommonDataFilename = value; }
        }

        /// <summary>
        /// Internal Use.
        /// </summary>
        internal Boolean ReadKeysTryDecryptFirst {
            get { return this.readKeysTryDecryptFirst; }
            set { this.readKeysTryDecryptFirst = value; }
        }
                
        /// <summary>
        /// Gets or sets the protocol the engine uses to communicate with the Product License Manager server.
        /// </summary>
        public int CommunicationProtocolType {
            get { return communicationProtocolType; }
            // The field is set first so the value holds even when wsUtils is not yet created. When
            // wsUtils exists, both its field and its property are given the value.
            set {
                communicationProtocolType = value;
                if (wsUtils != null) {
                    wsUtils.communicationProtocolType = value;
                    wsUtils.CommunicationProtocolType = communicationProtocolType;
                }
            }
        }

        public String EvaluationLicenseKey {
            get { return evaluationLicenseKey; }
            set { evaluationLicenseKey = value; }
        }

        public String UniqueSystemIdentifierExceptions {
            // This value is stored on qlmHardware, not on this instance. qlmHardware must be set
            // before the property is used.
            get { return qlmHardware.UniqueSystemIdentifierExceptions; }
            set { qlmHardware.UniqueSystemIdentifierExceptions = value; }
        }
         

        public String LicenseFilePath {
            get { return licenseFilePath; }
            set { licenseFilePath = value; }
        }

        public String ProductPropertiesFilePath {
            get { return productPropertiesFilePath; }
            set { productPropertiesFilePath = value; }
        }

        public static void LogInfo(Int32 eventID, String module, String message) {
            SystemLog.LogEvent(EventLogEntryType.Information, eventID, module, message);
        }

        /// <summary>
        /// This returns the stored array itself, not a copy, so changes a caller makes to its
        /// elements affect IsBratelorHostedServer.
        /// </summary>
        public static String[] HostedServers => hostedServers;

        /// <summary>
        /// Gets or sets a list of product features that will not be bound to the computer unless they are requested specifically.
        /// Only supported with Floating Licensing Model.
        /// Separate multiple features with comma.
        /// Example: "Edition1.Feature1, Edition2.Feature2"
        /// </summary>
        public String LicenseBindingPerFeature {
            get { return licenseBindingPerFeature; }
            set { licenseBindingPerFeature = value; }
        }

        /// <summary>
        /// Determines if the engine should store Web Services and Cloud Service URL redirects.
        /// These are returned by QLM Server when the client request is valid but the engine should connect to a different QLM server or cloud service mirror.
        /// If true, next time the engine tries to connect QLM server, it goes first to the redirected URL directly.
        /// Pass false to disable API redirect caching during development.
        /// </summary>
        public Boolean EnableLicenseServerRedirectCaching {
            // This property goes straight to wsUtils and has no null check, unlike
            // CommunicationProtocolType. wsUtils must exist before it is read or set.
            get { return wsUtils.EnableLicenseServerRedirectCaching; }
            set { wsUtils.enableLicenseServerRedirectCaching = value;  }
        }

        /// <summary>
        /// Defines how often (in seconds) the engine connects to QLM web server to validate a license key.
        /// <see cref="EnforceServerSideValidationFrequency"/>
        /// <see cref="ValidationFrequency"/>
        /// </summary>
        public Int32 MaxServerSideValidationFrequency {
            get { return maxServerSideValidationFrequency; }
            set { maxServerSideValidationFrequency = value; }
        }

        /// <summary>
        /// Determines if the engine should enforce client side validation frequency <see cref="ValidationFrequency"/> and check last time it validated the key.
        /// If the elapsed time is longer than the value set on <see cref="ValidationFrequency"/>, 
        /// the engine will connect to the QLM server again to revalidate the license.<br/>
        /// Client side validation frequency helps to reduce the number of web requests to the QLM server.<br/>
        /// Note: it is recommended to set this property <see cref="EnforceServerSideValidationFrequency"/> to true only 
        /// if you do not expect to execute ValidateKey at very high rates, for example, from a web service or a very intensive CPU loop; 
        /// otherwise large number of requests to the QLM server could occur.        
        /// </summary>
        public Boolean EnforceServerSideValidationFrequency {
            get { return enforceServerSideValidationFrequency; }
            set { enforceServerSideValidationFrequency = value; }
        }

        public static bool IsBratelorHostedServer(String serverUrl) {
            if (!String.IsNullOrEmpty(serverUrl)) {
                // Only the primary URL is compared, so a path or query on serverUrl does not stop
                // a match. The match ignores case with the invariant culture.
                String testUrl = UrlStringUtil.GetPrimaryUrl(serverUrl);
                foreach (String server in HostedServers) {
                    if (String.Equals(testUrl, server, StringComparison.InvariantCultureIgnoreCase)) return true;
                }
            }
            return false;
        }

        public static Boolean AreLicenseKeysEqual(String key1, String key2) {
            if (String.IsNullOrEmpty(key1) && String.IsNullOrEmpty(key2)) return true;
            if (String.IsNullOrEmpty(key1)) return false;
            if (String.IsNullOrEmpty(key2)) return false;
            // Both keys are compared after removing every KEY_TAG_SPACES sequence and trimming.
            // The compare ignores case and uses the current culture. Two null or empty keys count
            // as equal, but one empty key never equals a non-empty one.
            String k1 = key1.Replace(QlmLicenseLib.QlmLicenseConst.KEY_TAG_SPACES, String.Empty).Trim();
            String k2 = key2.Replace(QlmLicenseLib.QlmLicenseConst.KEY_TAG_SPACES, String.Empty).Trim();
            return String.Compare(k1, k2, true) == 0;
        }

        /// <summary>
        /// The result is cached in myComputerType. The VM check runs only while the cached value is
        /// Unknown, so it runs at most once per instance once it gives a result.
        /// </summary>
        private EComputerType DetermineComputerType()
        {
            if (myComputerType == EComputerType.Unknown)
            {
                QlmHardware qlmHardware = QlmHardware.GetQlmHardwareInstance ();
                myComputerType = qlmHardware.IsVM() ? EComputerType.VirtualMachine : EComputerType.Physical;
            }
            return myComputerType;
        }

        /// <summary>
        /// Never throws for a failed ping. A timeout or an error is reported through response, and
        /// serverDate stays DateTime.MinValue, which is the value callers can test for "no answer".
        /// </summary>
        public async Task<PingData> SendPingAsync(String webServiceUrl, int timeoutInSeconds) {
            QlmLicense context = this;
            // The defaults are set before the call, so an early return still carries the URL, an
            // empty response and MinValue.
            PingData pingData = new PingData { webServiceUrl = webServiceUrl, response = String.Empty, serverDate = DateTime.MinValue };
            using (var cts = new System.Threading.CancellationTokenSource()) {
                // CancelAfter takes milliseconds, so a timeout of 30 seconds becomes 30000.
                cts.CancelAfter(timeoutInSeconds * 1000);
                var token = cts.Token;
                try {
                    // Ping fills pingData's fields by ref. The lambda writes to the captured
                    // local, so its results are visible after the await. ConfigureAwait(false)
                    // keeps the rest of the method off the caller's context, which matters when it
                    // is called from a Windows Forms thread.
                    await Task.Run(() => context.Ping(webServiceUrl, ref pingData.response, ref pingData.serverDate), token).ConfigureAwait(false);
                }
                catch (OperationCanceledException) {
                    // The token belongs only to this method's source, so it is cancelled only when
                    // the timeout elapses. Any other OperationCanceledException gets the
                    // "interrupted" text.
                    if (token.IsCancellationRequested) pingData.response = $"Connection timeout after {timeoutInSeconds} seconds";
                    else pingData.response = "Connection failed. Timeout interrupted by user.";
                    pingData.serverDate = DateTime.MinValue;
                }
                catch (Exception ex) {
                    pingData.response = "Connection failed. " + ex.Message;
                    pingData.serverDate = DateTime.MinValue;
                }
            }
            return pingData;
        }
    }
}
