using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml.XPath;
using System.Reflection;
using System.Web;
using System.Web.Security;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        bool IsSupportedEngine { get { return true; } }
        bool IsSupportedPlatform { get { return true; } }

        /// <summary>
        /// Returns the input unchanged unless multibyte handling is enabled and encoding changes
        /// the length. Only then is the text Base64-encoded, so plain single-byte text passes
        /// through as it is.
        /// </summary>
        string DecodePayload2( string a )
        {
            if( !enableMultibyte )
                return a;
            byte[] b = BodyEncoder.GetBytes( EncodingProvider4.GetEncoding(), a );
            // Equal byte and char counts mean every character took one byte, so the original
            // string is kept.
            if( b.Length == a.Length ) return a;
            return Base64Encoder.ToBase64String( b );
        }
        bool CanUseOfflineMode() { return true; }

        bool CanUseServerLicensing() { return true; }

        /// <summary>
        /// Gets or sets the License engine to operate in.  The allowable values are defined in ELicenseEngineLibrary.
        /// </summary>
        public ELicenseEngineLibrary LicenseEngineLibrary // ReadOnly
        {
            get
            {
                return ELicenseEngineLibrary.DotNet;
            }
            set
            {
            } // ReadOnly
        }

        /// <summary>
        /// Gets or sets the name of the product.
        /// </summary>
        public string ProductName
        {
            get
            {
                return productName;
            }
            set
            {
                productName = value;
            }
        }

        /// <summary>
        /// Sets the embedded SDK license information.
        /// </summary>
        public string SdkLicense
        {
            set
            {
                // An empty or null value is stored as given. Otherwise every occurrence of the
                // resource string is removed before storing.
                if( !String.IsNullOrEmpty( value ) )
                    sdkLicense = value.Replace( StringResources.GetString( 158506 ), "" );
                else
                    sdkLicense = value;
            }
        }

        /// <summary>
        /// Gets or sets the computer identifier to use when running in floating or trial mode.
        /// </summary>
        public string ComputerIdentifier
        {
            get
            {
                return computerID;
            }
            set
            {
                computerID = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of days a license can operate before having to connect to the server again.
        /// </summary>
        public int MaxDaysOffline
        {
            get
            {
                return maxDaysOffline;
            }
            set
            {
                maxDaysOffline = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of days a license can operate before having to connect to the server again 
        /// when under trial license restrictions.
        /// </summary>
        public int MaxDaysOfflineDuringTrial
        {
            get
            {
                return maxDaysOfflineDuringTrial;
            }
            set
            {
                maxDaysOfflineDuringTrial = value;
            }
        }

        /// <summary>
        /// Gets or sets the state of the timer which checks when a license expires.
        /// </summary>
        public bool MaxDaysOfflineTimerEnabled
        {
            get
            {
                return maxDaysOfflineTimerEnabled;
            }
            set
            {
                maxDaysOfflineTimerEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the OfflinePeriodExceededAction.  Defines the behaviour that happens when the MaxDaysOffline value is exceeded.
        /// </summary>
        public EOfflinePeriodExceededAction OfflinePeriodExceededAction
        {
            get
            {
                return offlinePeriodExceededAction;
            }
            set
            {
                offlinePeriodExceededAction = value;
            }
        }

        /// <summary>
        /// Gets or sets the ValidateOnServer value.  Changing the value saves the settings.
        /// </summary>
        public bool ValidateOnServer
        {
            get
            {
                return validateOnServer;

            }
            set
            {
                // Changing the value persists all settings through Save; assigning the same value
                // does nothing.
                if( validateOnServer != value )
                {
                    validateOnServer = value;
                    Save();
                }
            }
        }

        /// <summary>
        /// Gets or sets the PublishAnalytics value.
        /// </summary>
        public bool PublishAnalytics
        {
            get
            {
                return publishAnalytics;
            }
            set
            {
                publishAnalytics = value;
            }
        }

        /// <summary>
        /// Gets or sets the DownloadLicenseFile value.
        /// </summary>
        public bool DownloadLicenseFile
        {
            get
            {
                return downloadLicenseFile;
            }
            set
            {
                downloadLicenseFile = value;
            }
        }

        /// <summary>
        /// Gets or sets the DownloadProductProperties value.
        /// </summary>
        public bool DownloadProductProperties
        {
            get
            {
                return downloadProductProperties;
            }
            set
            {
                downloadProductProperties = value;
            }
        }

        /// <summary>
        /// Gets or sets the RSA public key used to decrypt license files downloaded from the licnese server.  
        /// </summary>
        public string RsaPublicKey
        {
            get
            {
                return rsaPublicKey;
            }
            set
            {
                rsaPublicKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the RSA public key to the previous license key which is a comma delimited list of RSA public keys. 
        /// </summary>
        public string PreviousRsaPublicKeys
        {
            get
            {
                return previousRsaPublicKeys;
            }
            set
            {
                previousRsaPublicKeys = value;
            }
        }

        /// <summary>
        /// Gets or sets the legacy PreviousPublicKeys to the previous license.
        /// </summary>
        public string PreviousPublicKeys
        {
            get
            {
                return previousPublicKeys;
            }
            set
            {
                previousPublicKeys = value;
            }
        }

        /// <summary>
        /// Gets or sets whether DLL integrity is validated.
        /// </summary>
        public bool ValidateDllIntegrity
        {
            get
            {
                return validateIntegrity;
            }
            set
            {
                validateIntegrity = value;
            }
        }

        /// <summary>
        /// Gets or sets the the suspected version number of this application
        /// </summary>
        public string ApplicationVersion
        {
            get
            {
                // A version that was set explicitly wins. When none is set, the entry assembly
                // version is returned on each read and is not stored back into applicationVersion.
                if( String.IsNullOrEmpty( applicationVersion ) )
                {
                    try
                    {
                        Assembly a = Assembly.GetEntryAssembly();
                        // GetEntryAssembly can return null, for example when hosted from unmanaged
                        // code. In that case, or on an exception, the empty or null field value is
                        // returned.
                        if( !(a is null) )
                        {
                            AssemblyName name = a.GetName();
                            if( name != null )
                            {
                                if( name.Version != null )
                                {
                                    return name.Version.ToString();
                                }
                            }
                        }
                    }
                    catch( Exception ex )
                    {
                        // Failures are only traced, so reading the property never throws.
                        App.Trace( TraceLevel.Error, 640, "QlmLicense.ApplicationVersion Property", "Failed to read application version : " + ex.Message );
                    }
                }
                return applicationVersion;
            }
            set
            {
                applicationVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the QlmTimerFrequency.  A QLM timer runs periodically, executing its own functions, if the frequency is set above -1.
        /// </summary>
        public int QlmTimerFrequency
        {
            get
            {
                return qlmTimerFrequency;
            }
            set
            {
                // On a hosted server URL the floor is minTimerFrequencyHostedServers and -1 is
                // raised to it as well, so the timer cannot be switched off there. Smart instances
                // skip both floors.
                if( UrlValidator.IsHostedServerUrl( ComputerIdProvider.GetServerUrl( this ) ) && !App.IsSmartInstance( this ) )
                {
                    if( value < minTimerFrequencyHostedServers )
                        value = minTimerFrequencyHostedServers;
                }
                else if( ( value < 60 ) && !App.IsSmartInstance( this ) && ( value != -1 ) )
                {
                    value = 60; // enforce something reasonable	    
                }
                // Save runs only on a real change, so assigning the current value does not write
                // the settings again.
                if( value != qlmTimerFrequency )
                {
                    qlmTimerFrequency = value;
                    Save();
                }
            }
        }

        /// <summary>
        /// Gets or sets the QlmTimerDelayStart value.  Timer starts first with this delay in minutes.
        /// </summary>
        public int QlmTimerDelayStart
        {
            get
            {
                return qlmTimerDelayStart;
            }
            set
            {
                // Save runs only when the delay actually changes. The new delay applies the next
                // time StartQlmTimer runs.
                if( value != qlmTimerDelayStart )
                {
                    qlmTimerDelayStart = value;
                    Save();
                }
            }
        }

        /// <summary>
        /// Disposes any running timer before creating a new one, so repeated calls never leave two
        /// timers firing QlmTimerEvent. A frequency of -1, or validateOnServer being false, leaves
        /// no timer running.
        /// </summary>
        void StartQlmTimer()
        {
            // Errors from disposing the old timer are ignored, so a failed dispose still lets the
            // new timer be created.
            if( qlmTimer is object )
            {
                try
                {
                    qlmTimer.Dispose();
                }
                catch
                {
                }
            }
            try
            {
                if( qlmTimerFrequency != -1 )
                {
                    // The timer only exists while server validation is on. Changing
                    // ValidateOnServer does not call this method itself.
                    if( validateOnServer )
                    {
                        // Both values are minutes turned into milliseconds, e.g. a delay of 2
                        // gives 120000 and a frequency of 60 gives 3600000. The int product wraps
                        // above 35791 minutes; a negative due time or period other than -1 makes
                        // the Timer constructor throw, and the catch below then only traces it.
                        int timerStartDue = qlmTimerDelayStart * 1000 * 60; // timer miliseconds in minutes
                        int timerFrequency = qlmTimerFrequency * 1000 * 60; // timer miliseconds in minutes
                        App.Trace( TraceLevel.Verbose, 600, "ConfigureQlmTimer", $"Configuing QLM timer to start after {timerStartDue} milliseconds ({timerFrequency} per minute)" );
                        // The instance is passed as the callback state. The first tick comes after
                        // timerStartDue and later ticks every timerFrequency.
                        qlmTimer = new System.Threading.Timer( new System.Threading.TimerCallback( QlmTimerEvent ), this, timerStartDue, timerFrequency );
                    }
                }
            }
            catch( Exception ex )
            {
                App.Trace( TraceLevel.Error, 605, "ConfigureQlmTimer", $"Exception configuing QLM timer for {qlmTimerDelayStart}, {qlmTimerFrequency} : {ex.Message}" );
            }
        }

        /// <summary>
        /// Gets the correct EActivationType for a license model
        /// </summary>
        /// <param name="licenseModel"></param>
        public ELicenseType GetActivationLicenseTypeFromLicenseModel( ELicenseModel licenseModel, string engineVersion )
        {
            // Undefined is always overwritten by one of the branches below, so the caller never
            // receives it.
            ELicenseType type = ELicenseType.Undefined;
            // Only an engineVersion equal to this exact text, ignoring case, gets the detailed
            // mapping with one activation type per model. Any other value, including an empty one,
            // falls to the coarse mapping below. A null engineVersion depends on how
            // EqualsIgnoreCase handles a null receiver.
            if( engineVersion.EqualsIgnoreCase( "This Agent or SDK cannot perform this function." ) )
            {
                switch( licenseModel )
                {
                    case ELicenseModel.permanent:
                        type = ELicenseType.Activation;
                        break;
                    case ELicenseModel.permanent_floating:
                        type = ELicenseType.PermanentFloatingActivation;
                        break;
                    case ELicenseModel.subscription:
                        type = ELicenseType.SubscriptionActivation;
                        break;
                    case ELicenseModel.subscription_floating:
                        type = ELicenseType.SubscriptionFloatingActivation;
                        break;
                    case ELicenseModel.subscription_cloud:
                        type = ELicenseType.SubscriptionCloudActivation;
                        break;
                    case ELicenseModel.trial:
                        type = ELicenseType.TrialActivation;
                        break;
                    case ELicenseModel.trial_floating:
                        type = ELicenseType.TrialFloatingActivation;
                        break;
                    case ELicenseModel.trial_cloud:
                        type = ELicenseType.TrialCloudActivation;
                        break;
                    case ELicenseModel.permanent_cloud:
                        type = ELicenseType.PermanentCloudActivation;
                        break;
                    default:
                        type = ELicenseType.Activation;
                        break;
                }
            }
            else
            {
                // The coarse mapping keeps only two types. Every permanent model gives Activation,
                // and every trial or subscription model gives TrialActivation.
                switch( licenseModel )
                {
                    case ELicenseModel.permanent:
                    case ELicenseModel.permanent_floating:
                    case ELicenseModel.permanent_cloud:
                        type = ELicenseType.Activation;
                        break;
                    case ELicenseModel.trial:
                    case ELicenseModel.trial_floating:
                    case ELicenseModel.trial_cloud:
                    case ELicenseModel.subscription:
                    case ELicenseModel.subscription_floating:
                    case ELicenseModel.subscription_cloud:
                        type = ELicenseType.TrialActivation;
                        break;
                    // Unknown models default to Activation in both branches.
                    default:
                        type = ELicenseType.Activation;
                        break;
                }
            }
            return type;
        }

        /// <summary>
        /// Gets the correct EActivationType for a license model
        /// </summary>
        /// <param name="licenseModel"></param>
        public ELicenseType GetComputerKeyLicenseTypeFromLicenseModel( ELicenseModel licenseModel, string engineVersion )
        {
            ELicenseType type = ELicenseType.Undefined;
            // This method compares against different text than the activation variant. The same
            // engineVersion can therefore pick the detailed mapping in one method and the coarse
            // mapping in the other.
            if( engineVersion.EqualsIgnoreCase( "This interface cannot perform this function." ) )
            {
                switch( licenseModel )
                {
                    case ELicenseModel.permanent:
                        type = ELicenseType.PermanentComputerKey;
                        break;
                    case ELicenseModel.permanent_floating:
                        type = ELicenseType.PermanentFloatingComputerKey;
                        break;
                    case ELicenseModel.subscription:
                        type = ELicenseType.SubscriptionComputerKey;
                        break;
                    case ELicenseModel.subscription_floating:
                        type = ELicenseType.SubscriptionFloatingComputerKey;
                        break;
                    case ELicenseModel.subscription_cloud:
                        type = ELicenseType.SubscriptionCloudComputerKey;
                        break;
                    case ELicenseModel.trial:
                        type = ELicenseType.TrialComputerKey;
                        break;
                    case ELicenseModel.trial_floating:
                        type = ELicenseType.TrialFloatingComputerKey;
                        break;
                    case ELicenseModel.trial_cloud:
                        type = ELicenseType.TrialCloudComputerKey;
                        break;
                    case ELicenseModel.permanent_cloud:
                        type = ELicenseType.PermanentCloudComputerKey;
                        break;
                    default:
                        type = ELicenseType.PermanentComputerKey;
                        break;
                }
            }
            else
            {
                // The coarse mapping gives PermanentComputerKey for permanent models and
                // TrialComputerKey for all others. This includes unknown models, unlike the
                // detailed branch, which defaults to PermanentComputerKey.
                switch( licenseModel )
                {
                    case ELicenseModel.permanent:
                    case ELicenseModel.permanent_floating:
                    case ELicenseModel.permanent_cloud:
                        type = ELicenseType.PermanentComputerKey;
                        break;
                    case ELicenseModel.trial:
                    case ELicenseModel.trial_floating:
                    case ELicenseModel.trial_cloud:
                    case ELicenseModel.subscription:
                    case ELicenseModel.subscription_floating:
                    case ELicenseModel.subscription_cloud:
                        type = ELicenseType.TrialComputerKey;
                        break;
                    default:
                        type = ELicenseType.TrialComputerKey;
                        break;
                }
            }
            return type;
        }
        /// <summary>
        /// Determines if a particular license model is a trial license, or not.
        /// </summary>
        /// <param name="licenseModel"></param>
        /// <returns></returns>
        public bool IsLicenseModelATrialLicense( ELicenseModel licenseModel )
        {
            return IsLicenseModelTrialLicense( licenseModel );
        }

        /// <summary>
        /// Determines if a particular license model is a trial license, or not.
        /// </summary>
        /// <param name="licenseModel"></param>
        /// <returns></returns>
        public static bool IsLicenseModelTrialLicense( ELicenseModel licenseModel )
        {
            // Only the three trial models count as trial. Subscription models are not trial here,
            // even though the coarse type mappings treat them as trial types.
            switch( licenseModel )
            {
                case ELicenseModel.trial:
                    return true;
                case ELicenseModel.trial_floating:
                    return true;
                case ELicenseModel.trial_cloud:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Determines if a particular license model is a subscription license, or not.
        /// </summary>
        /// <param name="licenseModel"></param>
        /// <returns></returns>
        public bool IsLicenseModelASubscriptionLicense( ELicenseModel licenseModel )
        {
            return IsLicenseModelSubscriptionLicense( licenseModel );
        }

        /// <summary>
        /// Determines if a particular license model is a subscription license, or not.
        /// </summary>
        /// <param name="licenseModel"></param>
        /// <returns></returns>
        public static bool IsLicenseModelSubscriptionLicense( ELicenseModel licenseModel )
        {
            // True only for the plain, floating and cloud subscription models.
            switch( licenseModel )
            {
                case ELicenseModel.subscription:
                    return true;
                case ELicenseModel.subscription_floating:
                    return true;
                case ELicenseModel.subscription_cloud:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Determines if a particular license model is a permanent license, or not.
        /// </summary>
        /// <param name="licenseModel"></param>
        /// <returns></returns>
        public bool IsLicenseModelAPermanentLicense( ELicenseModel licenseModel )
        {
            return IsLicenseModelPermanentLicense( licenseModel );
        }

        /// <summary>
        /// Determines if a particular license model is a permanent license, or not.
        /// </summary>
        /// <param name="licenseModel"></param>
        /// <returns></returns>
        public static bool IsLicenseModelPermanentLicense( ELicenseModel licenseModel )
        {
            // True only for the plain, floating and cloud permanent models. Any other value,
            // including one outside the enum, returns false.
            switch( licenseModel )
            {
                case ELicenseModel.permanent:
                    return true;
                case ELicenseModel.permanent_floating:
                    return true;
                case ELicenseModel.permanent_cloud:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Determines if a particular license model is a cloud license
        /// </summary>
        /// <param name="licenseModel"></param>
        /// <returns></returns>
        public bool IsLicenseModelACloudLicense( ELicenseModel licenseModel )
        {
            // Matches the cloud variant of each model family. Floating models are not cloud.
            switch( licenseModel )
            {
                case ELicenseModel.permanent_cloud:
                    return true;
                case ELicenseModel.trial_cloud:
                    return true;
                case ELicenseModel.subscription_cloud:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The net license counts as active unless bit 8 of the manager state is set. Any other
        /// state, including zero, reads as active.
        /// </summary>
        bool IsNetLicenseActive { get { if( BitFlagHelper.IsSet( LicenceManagerInfo.GetState( netLicenseMgr ), 8 ) ) return false; return true; } }
    }
}
