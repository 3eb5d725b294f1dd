/*
 * Declares the configuration properties of QlmLicense together with helpers for matching license
 * types to models, recognising hosted servers, comparing keys and pinging a server under a
 * timeout. Most properties store plain fields, but a few forward to the hardware component or the
 * web service helper. The ping path builds a request context and runs the blocking ping on a task
 * whose cancellation token fires after the timeout. Cancellation or failure becomes a response
 * message paired with DateTime.MinValue. The file also declares the delegate types for
 * offline-period-exceeded notification and native pointer callbacks.
 */
using IsUtils;
using QlmAPI.Response;
using QlmGeneratedCode.QlmTypes;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace QlmLicenseLib
{
    /// <summary>
    /// License validation engine.  Provides a framework for activation engines, license and computer key manipulation as well as standard communication.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns true if a <see cref="T:QlmLicenseLib.ELicenseType" /> is valid under a specific <see cref="T:QlmLicenseLib.ELicenseModel" />
        /// </summary>
        /// <param name="lt">License Type</param>
        /// <param name="lm">License Model</param>
        public bool LicenseTypeMatchesLicenseModel(
          ELicenseType lt,
          ELicenseModel lm)
        {
            // Each named model accepts only its own activation and computer-key types. For
            // example, lm = subscription with lt = SubscriptionFloatingActivation falls through
            // the inner switch and returns false. The plain trial model also accepts
            // ELicenseType.Trial, and the permanent model accepts Activation and
            // PermanentComputerKey.
            switch (lm)
            {
                case ELicenseModel.trial_cloud:
                    switch (lt)
                    {
                        case ELicenseType.TrialCloudActivation:
                        case ELicenseType.TrialCloudComputerKey:
                            return true;
                    }
                    return false;
                case ELicenseModel.trial_floating:
                    switch (lt)
                    {
                        case ELicenseType.TrialFloatingActivation:
                        case ELicenseType.TrialFloatingComputerKey:
                            return true;
                    }
                    return false;
                case ELicenseModel.trial:
                    switch (lt)
                    {
                        case ELicenseType.TrialActivation:
                        case ELicenseType.TrialComputerKey:
                        case ELicenseType.Trial:
                            return true;
                    }
                    return false;
                case ELicenseModel.subscription_cloud:
                    switch (lt)
                    {
                        case ELicenseType.SubscriptionCloudActivation:
                        case ELicenseType.SubscriptionCloudComputerKey:
                            return true;
                    }
                    return false;
                case ELicenseModel.subscription_floating:
                    switch (lt)
                    {
                        case ELicenseType.SubscriptionFloatingActivation:
                        case ELicenseType.SubscriptionFloatingComputerKey:
                            return true;
                    }
                    return false;
                case ELicenseModel.subscription:
                    switch (lt)
                    {
                        case ELicenseType.SubscriptionActivation:
                        case ELicenseType.SubscriptionComputerKey:
                            return true;
                    }
                    return false;
                case ELicenseModel.permanent_cloud:
                    switch (lt)
                    {
                        case ELicenseType.PermanentCloudActivation:
                        case ELicenseType.PermanentCloudComputerKey:
                            return true;
                    }
                    return false;
                case ELicenseModel.permanent_floating:
                    switch (lt)
                    {
                        case ELicenseType.PermanentFloatingActivation:
                        case ELicenseType.PermanentFloatingComputerKey:
                            return true;
                    }
                    return false;
                case ELicenseModel.permanent:
                    switch (lt)
                    {
                        case ELicenseType.Activation:
                        case ELicenseType.PermanentComputerKey:
                            return true;
                    }
                    return false;
                // The none model and any model value not listed place no restriction, so every
                // license type is accepted.
                case ELicenseModel.none:
                    return true;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Set to true to simulate no internet connectivity.
        /// </summary>
        public bool SimulateNoConnectivity
        {
            get => this.simulateNoConnectivity;
            set => this.simulateNoConnectivity = value;
        }

        /// <summary>
        /// Bind license to the computer's hardware configuration?
        /// </summary>
        public ELicenseBinding LicenseBinding
        {
            get => this.licenseBinding;
            set => this.licenseBinding = value;
        }

        /// <summary>
        /// Cross-computer store keys common data folder
        /// </summary>
        public string StoreKeysCommonDataFolder
        {
            get => this.storeKeysCommonDataFolder;
            set => this.storeKeysCommonDataFolder = value;
        }

        /// <summary>
        /// Cross-computer store keys common data filename
        /// </summary>
        public string StoreKeysCommonDataFilename
        {
            get => this.storeKeysCommonDataFilename;
            set => this.storeKeysCommonDataFilename = value;
        }

        internal bool ReadKeysTryDecryptFirst
        {
            get => this.readKeysTryDecryptFirst;
            set => this.readKeysTryDecryptFirst = value;
        }

        /// <summary>
        /// Controls which protocol type is used to communicate with the QLM Server
        /// </summary>
        public int CommunicationProtocolType
        {
            get => this.communicationProtocolType;
            set
            {
                // The value is stored first so it is kept while the helper is null. Only an
                // existing helper is updated here, and the same value goes to both its
                // protocol-type and API-type setters.
                this.communicationProtocolType = value;
                if (this.wsUtils == null)
                    return;
                this.wsUtils.setCommunicationProtocolType(value);
                this.wsUtils.setCommunicationApiType(this.communicationProtocolType);
            }
        }

        /// <summary>
        /// Get or set the evaluation license key
        /// </summary>
        public string EvaluationLicenseKey
        {
            get => this.evaluationLicenseKey;
            set => this.evaluationLicenseKey = value;
        }

        /// <summary>
        /// Exceptions applied by the hardware component when identifying the system.
        /// </summary>
        public string UniqueSystemIdentifierExceptions
        {
            // Reads and writes go straight to the hardware component, so this class keeps no copy
            // of the value.
            get => this.qlmHardware.UniqueSystemIdentifierExceptions;
            set => this.qlmHardware.UniqueSystemIdentifierExceptions = value;
        }

        /// <summary>
        /// The file system path where license keys are stored.
        /// </summary>
        public string LicenseFilePath
        {
            get => this.licenseFilePath;
            set => this.licenseFilePath = value;
        }

        /// <summary>
        /// The file system path of the product properties file.
        /// </summary>
        public string ProductPropertiesFilePath
        {
            get => this.productPropertiesFilePath;
            set => this.productPropertiesFilePath = value;
        }

        /// <summary>
        /// Writes an Information-level event log entry through the diagnostics writer with the
        /// given event id, module and message.
        /// </summary>
        public static void LogInfo(int eventID, string module, string message)
        {
            QlmDiagnostics.WriteEventLogEntry(EventLogEntryType.Information, eventID, module, message);
        }

        /// <summary>
        /// Returns the static hostedServers array reference that IsBratelorHostedServer scans.
        /// </summary>
        public static string[] HostedServers => QlmLicense.hostedServers;

        /// <summary>
        /// Specify the license binding per feature.
        /// </summary>
        public string LicenseBindingPerFeature
        {
            get => this.licenseBindingPerFeature;
            set => this.licenseBindingPerFeature = value;
        }

        /// <summary>
        /// Enables or disables caching of license server redirects.
        /// </summary>
        public bool EnableLicenseServerRedirectCaching
        {
            // The setting lives in the web service helper rather than in a field of this class.
            get => this.wsUtils.getEnableLicenseServerRedirectCaching();
            set => this.wsUtils.setEnableLicenseServerRedirectCaching(value);
        }

        /// <summary>
        /// Max number of seconds before re-validating the license with the server
        /// </summary>
        public int MaxServerSideValidationFrequency
        {
            get => this.maxServerSideValidationFrequency;
            set => this.maxServerSideValidationFrequency = value;
        }

        /// <summary>
        /// Specify if the <b>MaxServerSideValidationFrequency</b> is to be strictly enforced.
        /// </summary>
        public bool EnforceServerSideValidationFrequency
        {
            get => this.enforceServerSideValidationFrequency;
            set => this.enforceServerSideValidationFrequency = value;
        }

        /// <summary>
        /// Lower-cases the URL and returns true on the first entry it contains as a substring, so a
        /// match anywhere in the URL counts. The entries themselves are used as they stand. A URL
        /// that Utils.isNothing reports as missing returns false without scanning.
        /// </summary>
        public static bool IsBratelorHostedServer(string serverUrl)
        {
            if (!Utils.isNothing((object)serverUrl))
            {
                string str = serverUrl.ToLower();
                string[] hostedServers = QlmLicense.HostedServers;
                for (int index = 0; index < hostedServers.Length; index++)
                {
                    if (str.Contains(hostedServers[index]))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Two missing keys count as equal, and exactly one missing key counts as unequal, as
        /// judged by Utils.isNothing. Otherwise every occurrence of one resource string is removed
        /// from each key, the ends are trimmed, and the results are compared ignoring case. Keys
        /// that differ only in that string, surrounding spaces or letter case are therefore equal.
        /// </summary>
        public static bool AreLicenseKeysEqual(string key1, string key2)
        {
            if (Utils.isNothing((object)key1) && Utils.isNothing((object)key2))
                return true;
            if (Utils.isNothing((object)key1) || Utils.isNothing((object)key2))
                return false;
            string left = key1.Replace(StringResources.GetString(158256), "").Trim();
            string right = key2.Replace(StringResources.GetString(158256), "").Trim();
            return string.Compare(left, right, true) == 0;
        }

        /// <summary>
        /// Computes the value lazily: while the cached value is NONE, a new QlmHardware checks for
        /// Terminal Services and the cache becomes RDS or COMPUTER. Later calls return the cached
        /// value without checking again.
        /// </summary>
        private EComputerType ResolveComputerType()
        {
            if (this.myComputerType == EComputerType.NONE)
                this.myComputerType = new QlmHardware().IsTerminalServices() ? EComputerType.RDS : EComputerType.COMPUTER;
            return this.myComputerType;
        }

        /// <summary>
        /// Carries the owner, the URL and the result record into the background task, so the
        /// blocking ping can write its response and server date back into pingResult by reference.
        /// </summary>
        internal sealed class PingRequestContext
        {
            public QlmLicense owner;
            public string webServiceUrl;
            public PingData pingResult;

            /// <summary>
            /// pingResult must already be set when this runs, because ping writes through
            /// references to its fields.
            /// </summary>
            internal void FillPingResult() => this.owner.ping(this.webServiceUrl, ref this.pingResult.response, ref this.pingResult.serverDate);
        }

        /// <summary>
        /// Runs the ping asynchronously. Any state other than 0 starts the work, 0 resumes after
        /// the task completes, and -2 marks completion. The builder's result is the PingData
        /// gathered in requestContext, and the builder receives an exception only when something
        /// fails outside the inner handlers.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct PingStateMachine : IAsyncStateMachine
        {
            public int stateIndex;
            public AsyncTaskMethodBuilder<PingData> taskBuilder;
            public QlmLicense licenseOwner;
            public string serverUrl;
            public int timeoutMs;
            private QlmLicense.PingRequestContext requestContext;
            private CancellationTokenSource cancellationSource;
            private ConfiguredTaskAwaitable.ConfiguredTaskAwaiter configuredAwaiter;

            void IAsyncStateMachine.MoveNext()
            {
                int stateIndex = this.stateIndex;
                PingData pingData;
                try
                {
                    // Setup runs only on first entry; on resumption the existing context and token
                    // source are reused.
                    if (stateIndex != 0)
                    {
                        this.requestContext = new PingRequestContext();
                        this.requestContext.owner = this.licenseOwner;
                        this.requestContext.webServiceUrl = this.serverUrl;
                        QlmLicense.PingRequestContext context = this.requestContext;
                        PingData pingData1 = new PingData();
                        pingData1.webServiceUrl = this.requestContext.webServiceUrl;
                        pingData1.response = string.Empty;
                        // The result starts as an empty response with DateTime.MinValue, so a
                        // cancelled or failed ping still returns a complete record.
                        pingData1.serverDate = DateTime.MinValue;
                        context.pingResult = pingData1;
                        this.cancellationSource = new CancellationTokenSource();
                        // The token is cancelled timeoutMs milliseconds from this call; for
                        // example, timeoutMs = 5000 cancels it five seconds later.
                        this.cancellationSource.CancelAfter(this.timeoutMs);
                    }
                    try
                    {
                        ConfiguredTaskAwaitable.ConfiguredTaskAwaiter awaiter;
                        if (stateIndex != 0)
                        {
                            // StartNew checks the token only before the delegate begins, and
                            // FillPingResult does not receive it. ConfigureAwait(false) lets the
                            // continuation run without returning to the captured context.
                            ConfiguredTaskAwaitable taskAwaitable = Task.Factory.StartNew(new Action(this.requestContext.FillPingResult), this.cancellationSource.Token).ConfigureAwait(false);
                            awaiter = taskAwaitable.GetAwaiter();
                            if (!awaiter.IsCompleted)
                            {
                                // While the task is still running, the code records state 0, keeps
                                // the awaiter and returns. The builder calls MoveNext again once
                                // the task completes.
                                this.stateIndex = stateIndex = 0;
                                this.configuredAwaiter = awaiter;
                                this.taskBuilder.AwaitUnsafeOnCompleted<ConfiguredTaskAwaitable.ConfiguredTaskAwaiter, QlmLicense.PingStateMachine>(ref awaiter, ref this);
                                return;
                            }
                        }
                        else
                        {
                            // Resuming restores the saved awaiter, clears the field and sets the
                            // state back to -1 before reading the outcome.
                            awaiter = this.configuredAwaiter;
                            this.configuredAwaiter = new ConfiguredTaskAwaitable.ConfiguredTaskAwaiter();
                            this.stateIndex = stateIndex = -1;
                        }
                        // GetResult rethrows the task's fault or cancellation so the handlers
                        // below can turn it into a response message.
                        awaiter.GetResult();
                    }
                    catch (OperationCanceledException)
                    {
                        // When the timeout token caused the cancellation, the message is formatted
                        // with timeoutMs; any other cancellation gets a fixed message.
                        if (this.cancellationSource.Token.IsCancellationRequested)
                            this.requestContext.pingResult.response = string.Format(StringResources.GetString(10562), (object)this.timeoutMs);
                        else
                            this.requestContext.pingResult.response = StringResources.GetString(10504);
                        this.requestContext.pingResult.serverDate = DateTime.MinValue;
                    }
                    catch (Exception ex)
                    {
                        // Other failures store a resource prefix followed by the diagnostics text
                        // for the exception.
                        this.requestContext.pingResult.response = StringResources.GetString(10534) + QlmDiagnostics.ExceptionMessage(ex);
                        this.requestContext.pingResult.serverDate = DateTime.MinValue;
                    }
                    pingData = this.requestContext.pingResult;
                }
                catch (Exception ex)
                {
                    this.stateIndex = -2;
                    this.cancellationSource = (CancellationTokenSource)null;
                    this.requestContext = (QlmLicense.PingRequestContext)null;
                    this.taskBuilder.SetException(ex);
                    return;
                }
                // Both exits clear the context and token source, so the finished machine holds no
                // references to them.
                this.stateIndex = -2;
                this.cancellationSource = (CancellationTokenSource)null;
                this.requestContext = (QlmLicense.PingRequestContext)null;
                this.taskBuilder.SetResult(pingData);
            }

            [DebuggerHidden]
            void IAsyncStateMachine.SetStateMachine(
              IAsyncStateMachine _param1)
            {
                this.taskBuilder.SetStateMachine(_param1);
            }
        }

        public delegate void OfflinePeriodExceeded_EventHandler(
          object sender,
          OfflinePeriodExceeded_EventArgs e);

        /// <summary>
        /// The stdcall attribute lets native code invoke this delegate through a function pointer,
        /// with the event arguments passed by reference.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void QlmOfflinePeriodExceededCallback(
          ref IOfflinePeriodExceeded_EventArgs e);

        internal delegate IntPtr IntPtrCallback();
    }
}
