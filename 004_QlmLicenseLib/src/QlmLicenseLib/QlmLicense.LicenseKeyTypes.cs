using Microsoft.IdentityModel.Tokens;
using System;
using System.Net.Http.Headers;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    /// <summary>
    /// Use this object to check for and control the licensing properties of your product.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// checks to see if the license key is a floating license
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <returns></returns>
        public bool IsLicenseKeyAFloatingLicense(string licenseKey)
        {
            // The instance and static variants give the same answer. The instance form only
            // forwards to the static one.
            return QlmLicense.IsLicenseKeyFloatingLicense(licenseKey);
        }

        /// <summary>
        /// checks to see if the license key is a floating license
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <returns></returns>
        public static bool IsLicenseKeyFloatingLicense(string licenseKey)
        {
            switch(QlmLicense.GetLicenseTypeFromKey(licenseKey))
            {
                // Only the six floating types, across trial, subscription and permanent, return
                // true. Cloud and plain types return false.
                case ELicenseType.PermanentFloatingComputerKey:
                case ELicenseType.PermanentFloatingActivation:
                case ELicenseType.SubscriptionFloatingComputerKey:
                case ELicenseType.SubscriptionFloatingActivation:
                case ELicenseType.TrialFloatingComputerKey:
                case ELicenseType.TrialFloatingActivation:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// checks to see if the license type is a permanent license
        /// </summary>
        /// <param name="licenseType"></param>
        /// <returns></returns>
        public bool IsLicenseTypeAPermanentLicense(ELicenseType licenseType)
        {
            return QlmLicense.IsLicenseTypePermanentLicense(licenseType);
        }

        /// <summary>
        /// checks to see if the license type is a permanent license
        /// </summary>
        /// <param name="licenseType"></param>
        /// <returns></returns>
        public static bool IsLicenseTypePermanentLicense(ELicenseType licenseType)
        {
            switch (licenseType)
            {
                // Activation and PermanentGeneric count as permanent even though their names lack
                // a floating or cloud qualifier. Trial and subscription types never do.
                case ELicenseType.Activation:
                case ELicenseType.PermanentComputerKey:
                case ELicenseType.PermanentCloudActivation:
                case ELicenseType.PermanentFloatingActivation:
                case ELicenseType.PermanentFloatingComputerKey:
                case ELicenseType.PermanentCloudComputerKey:
                case ELicenseType.PermanentGeneric:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// checks to see if the license key is a trial license
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <returns></returns>
        public bool IsLicenseKeyATrialLicense(string licenseKey)
        {
            return IsLicenseKeyTrialLicense(licenseKey);
        }

        /// <summary>
        /// checks to see if the license key is a trial license
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <returns></returns>
        public static bool IsLicenseKeyTrialLicense(string licenseKey)
        {
            // The key is first reduced to its type prefix, so trial status depends only on the
            // first character.
            ELicenseType licenseType = QlmLicense.GetLicenseTypeFromKey(licenseKey);
            return IsLicenseTypeTrialLicense(licenseType);
        }

        /// <summary>
        /// checks to see if the license key is a subscription license
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <returns></returns>
        public bool IsLicenseKeyASubscriptionLicense(string licenseKey)
        {
            return IsLicenseKeySubscriptionLicense(licenseKey);
        }

        /// <summary>
        /// checks to see if the license key is a subscription license
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <returns></returns>
        public static bool IsLicenseKeySubscriptionLicense(string licenseKey)
        {
            ELicenseType licenseType = QlmLicense.GetLicenseTypeFromKey(licenseKey);
            return IsLicenseTypeSubscriptionLicense(licenseType);
        }

        /// <summary>
        /// checks to see if the license key is a permanent license
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <returns></returns>
        public bool IsLicenseKeyAPermanentLicense(string licenseKey)
        {
            return IsLicenseKeyPermanentLicense(licenseKey);
        }

        /// <summary>
        /// checks to see if the license key is a permanent license
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <returns></returns>
        public static bool IsLicenseKeyPermanentLicense(string licenseKey)
        {
            ELicenseType licenseType = QlmLicense.GetLicenseTypeFromKey(licenseKey);
            return IsLicenseTypePermanentLicense(licenseType);
        }

        /// <summary>
        /// Checks to see if the license model uses V6LicenseServices
        /// </summary>
        /// <param name="licenseModel"></param>
        /// <returns></returns>
        public static bool IsV6LicenseModel(ELicenseModel licenseModel)
        {
            // This is a linear scan over v6LicenseModels, so a model counts as V6 only if it
            // appears in that array.
            for (int i = 0; i < v6LicenseModels.Length; i++)
            {
                if (licenseModel == v6LicenseModels[i])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the ELicenseType from a license key string
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <returns></returns>
        public ELicenseType GetALicenseTypeFromKey(string licenseKey)
        {
            return QlmLicense.GetLicenseTypeFromKey(licenseKey);
        }

        /// <summary>
        /// Gets the ELicenseType from a license key string
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <returns></returns>
        public static ELicenseType GetLicenseTypeFromKey(string licenseKey)
        {
            ELicenseType result = ELicenseType.Undefined;
            // A null or empty key gives Undefined, so every classification helper built on this
            // one returns false for it rather than throwing.
            if(!string.IsNullOrEmpty(licenseKey))
            {
                char ch = licenseKey[0];
                try
                {
                    // The enum value is the character code of the key's first character. A first
                    // character that matches no named member still yields a value. That value
                    // fails every named case in the callers, so such a key counts as neither
                    // floating, trial, subscription nor permanent.
                    result = (ELicenseType)ch;
                }
                catch
                { }
            }
            return result;
        }

        /// <summary>
        /// Given a computer key and license model, returns the version of the engine that the computer key
        /// targets. If the computer key is empty, an empty string is returned.
        /// </summary>
        /// <param name="licenseModel"></param>
        /// <param name="computerKey"></param>
        /// <returns></returns>
        public static string GetEngineVersionFromComputerKey(ELicenseModel licenseModel, string computerKey)
        {
            string result1 = ik.a(384615);
            string result2 = ik.a(384646);
            // An empty key returns string.Empty before either version string is considered. This
            // keeps the "no key" answer distinct from both results.
            if (string.IsNullOrEmpty(computerKey))
            {
                return string.Empty;
            }
            // Only the first character is read. It is the same type prefix that
            // GetLicenseTypeFromKey uses, so the rest of the computer key does not affect the
            // engine version.
            char ch = computerKey[0];
            try
            {
                ELicenseType lt = (ELicenseType)ch;
                // result2 is returned only when the key's prefix is the computer-key type that
                // belongs to the given model. Every other prefix, including one from a different
                // model, gets result1.
                switch(licenseModel)
                {
                    case ELicenseModel.trial_cloud:
                        return lt == ELicenseType.TrialCloudComputerKey ? result2 : result1;
                    case ELicenseModel.trial_floating:
                        return (lt == ELicenseType.TrialFloatingComputerKey) ? result2 : result1;
                    // For plain trial and plain permanent models no prefix selects result2, so
                    // these models always report result1.
                    case ELicenseModel.trial:
                        return result1;
                    case ELicenseModel.subscription_cloud:
                        return (lt == ELicenseType.SubscriptionCloudComputerKey) ? result2 : result1;
                    case ELicenseModel.subscription_floating:
                        return (lt == ELicenseType.SubscriptionFloatingComputerKey) ? result2 : result1;
                    case ELicenseModel.subscription:
                        return (lt == ELicenseType.SubscriptionComputerKey) ? result2 : result1;
                    case ELicenseModel.permanent_cloud:
                        return (lt == ELicenseType.PermanentCloudComputerKey) ? result2 : result1;
                    case ELicenseModel.permanent_floating:
                        return (lt == ELicenseType.PermanentFloatingComputerKey) ? result2 : result1;
                    case ELicenseModel.permanent:
                        return result1;
                }
            }
            catch
            { }
            // Models that no case lists fall through to result1. Callers can therefore tell "no
            // key" (empty string) apart from any recognised key, which always gets one of the two
            // version strings.
            return result1;
        }

        /// <summary>
        /// Determines if the qlm version is engine 6 or higher.
        /// </summary>
        /// <param name="qlmVersion"></param>
        /// <returns></returns>
        public static bool IsEngineVersion6OrHigher(string qlmVersion)
        {
            try
            {
                System.Version v6QlmVersion = new System.Version(ik.a(384695));
                // System.Version compares component by component as numbers, so "10.2" counts as
                // greater than "9.9", which a string comparison would get wrong. A null, empty or
                // malformed qlmVersion throws here and ends up as false.
                return new System.Version(qlmVersion) >= v6QlmVersion;
            }
            catch { }
            // Any parse failure means "not version 6 or higher", so callers never see an exception
            // from this check.
            return false;
        }

        /// <summary>
        /// Given an activation key and license model, returns the version of the engine that the activation key
        /// targets. If the activation key is empty, an empty string is returned.
        /// </summary>
        /// <param name="licenseModel"></param>
        /// <param name="activationKey"></param>
        /// <returns></returns>
        public static string GetEngineVersionFromActivationKey(ELicenseModel licenseModel, string activationKey)
        {
            string result1 = ik.a(384733);
            string result2 = ik.a(384724);
            if (string.IsNullOrEmpty(activationKey))
            {
                return string.Empty;
            }
            // This mirrors GetEngineVersionFromComputerKey, but compares against the
            // activation-key type for each model instead of the computer-key type.
            char ch = activationKey[0];
            try
            {
                ELicenseType lt = (ELicenseType)ch;
                // result2 is returned only when the prefix is the activation type that matches the
                // model. Plain trial and plain permanent always give result1, and so do unlisted
                // models.
                switch (licenseModel)
                {
                    case ELicenseModel.trial_cloud:
                        return lt == ELicenseType.TrialCloudActivation ? result2 : result1;
                    case ELicenseModel.trial_floating:
                        return (lt == ELicenseType.TrialFloatingActivation) ? result2 : result1;
                    case ELicenseModel.trial:
                        return result1;
                    case ELicenseModel.subscription_cloud:
                        return (lt == ELicenseType.SubscriptionCloudActivation) ? result2 : result1;
                    case ELicenseModel.subscription_floating:
                        return (lt == ELicenseType.SubscriptionFloatingActivation) ? result2 : result1;
                    case ELicenseModel.subscription:
                        return (lt == ELicenseType.SubscriptionActivation) ? result2 : result1;
                    case ELicenseModel.permanent_cloud:
                        return (lt == ELicenseType.PermanentCloudActivation) ? result2 : result1;
                    case ELicenseModel.permanent_floating:
                        return (lt == ELicenseType.PermanentFloatingActivation) ? result2 : result1;
                    case ELicenseModel.permanent:
                        return result1;
                }
            }
            catch
            { }
            return result1;
        }

        /// <summary>
        /// This checks to see if the license type is compatible with the license model and binding.
        /// For example a license key that has a binding to computer can never be used to activate a license that
        /// is bound to an activation key.
        /// </summary>
        /// <param name="lt"></param>
        /// <param name="lm"></param>
        /// <returns></returns>
        public bool LicenseTypeMatchesLicenseModel(ELicenseType lt, ELicenseModel lm)
        {
            // Each model accepts only its own activation and computer-key types. For example, a
            // trial_floating key is rejected for the trial_cloud model.
            switch(lm)
            {
                case ELicenseModel.trial:
                    switch(lt)
                    {
                        // The plain trial model also accepts the bare Trial type, which no other
                        // model accepts.
                        case ELicenseType.TrialActivation:
                        case ELicenseType.TrialComputerKey:
                        case ELicenseType.Trial:
                            return true;
                    }
                    return false;
                case ELicenseModel.trial_floating:
                    switch(lt)
                    {
                        case ELicenseType.TrialFloatingActivation:
                        case ELicenseType.TrialFloatingComputerKey:
                            return true;
                    }
                    return false;
                case ELicenseModel.trial_cloud:
                    switch (lt)
                    {
                        case ELicenseType.TrialCloudActivation:
                        case ELicenseType.TrialCloudComputerKey:
                            return true;
                    }
                    return false;
                case ELicenseModel.permanent:
                    switch(lt)
                    {
                        // The permanent model accepts the plain Activation type, which
                        // IsLicenseTypePermanentLicense also counts as permanent.
                        case ELicenseType.Activation:
                        case ELicenseType.PermanentComputerKey:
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
                case ELicenseModel.permanent_cloud:
                    switch (lt)
                    {
                        case ELicenseType.PermanentCloudActivation:
                        case ELicenseType.PermanentCloudComputerKey:
                            return true;
                    }
                    return false;
                case ELicenseModel.subscription:
                    switch(lt)
                    {
                        case ELicenseType.SubscriptionActivation:
                        case ELicenseType.SubscriptionComputerKey:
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
                case ELicenseModel.subscription_cloud:
                    switch (lt)
                    {
                        case ELicenseType.SubscriptionCloudActivation:
                        case ELicenseType.SubscriptionCloudComputerKey:
                            return true;
                    }
                    return false;
                // Models not listed here accept every license type, including Undefined.
                default:
                    // not specified - don't worry about it.
                    return true;
            }
        }

        /// <summary>
        /// set this to true if you need to simulate a situation where the
        /// internet is not available when check for updates or desired state.
        /// </summary>
        public bool SimulateNoConnectivity
        {
            get { return simulateNoConnectivity; }
            // This property only stores the flag. Whatever effect it has on connectivity checks
            // happens where simulateNoConnectivity is read.
            set { simulateNoConnectivity = value; }
        }

        /// <summary>
        /// By default, an offline license key is a computer bound license. You can
        /// choose to make an offline license key that can only be used with a specified
        /// activation key, by setting this property to EActivatedBinding.
        /// If you want to get or set a license binding per licensed feature, use the LicenseBindingPerFeature property.
        /// </summary>
        public ELicenseBinding LicenseBinding
        {
            get { return licenseBinding; }
            set { licenseBinding = value; }
        }

        /// <summary>
        /// normally QlmLicense saves computer and activation keys in the registry. But in
        /// some special cases you might want to save the keys as a hidden file. For this you can
        /// specify a folder where they will be stored.
        /// </summary>
        public string StoreKeysCommonDataFolder
        {
            get { return storeKeysCommonDataFolder; }
            set { storeKeysCommonDataFolder = value; }
        }

        /// <summary>
        /// if you store the keys in a common data folder, you can use this property to
        /// get or set the file name of the hidden file that will be saved unencrypted
        /// in the common data folder.
        /// </summary>
        public string StoreKeysCommonDataFilename
        {
            get { return storeKeysCommonDataFilename; }
            set { storeKeysCommonDataFilename = value; }
        }

        #region Internal_Functions

        /// <summary>
        /// This is only a pass-through to readKeysTryDecryptFirst, which stays internal to the
        /// library.
        /// </summary>
        internal bool ReadKeysTryDecryptFirst
        {
            get { return readKeysTryDecryptFirst; }
            set { readKeysTryDecryptFirst = value; }
        }

        #endregion


        private EComputerType GetComputerType()
        {
            // The default enum value serves as the "not yet detected" marker. This relies on
            // neither Virtual nor Physical being that default value; otherwise VM detection would
            // run again on every call.
            if (myComputerType == default(EComputerType))
            {
                // Detection runs at most once per instance while the cached value is non-default,
                // which avoids repeating the hardware probe.
                QlmHardware qlmHardware = new QlmHardware();
                myComputerType = qlmHardware.RunningOnVM() ? EComputerType.Virtual : EComputerType.Physical;
            }
            return myComputerType;
        }

        /// <summary>
        /// This instructs the communication protocol to be used when communicating with the license manager.
        /// It enables or disables encrypted communication with the web service. If you change it, you need to
        /// use the same value from the client on the QLMWebService.config file on the ECCOMMUNCATIONTYPE setting.
        /// </summary>
        public int CommunicationProtocolType
        {
            get
            {
                return communicationProtocolType;
            }
            set
            {
                // The value is stored before wsUtils is touched. If wsUtils does not exist yet,
                // only the stored value changes and nothing is reconfigured here.
                communicationProtocolType = value;
                if (wsUtils != null)
                {
                    wsUtils.CommunicationProtocolType = value;
                    // The protocol has to be reconfigured on the live wsUtils as well, because
                    // setting its property alone does not apply the new protocol.
                    wsUtils.ConfigureCommunicationProtocol(communicationProtocolType);
                }
            }
        }
        /// <summary>
        /// For Trial and Validate In App Purchase methods, QLM Server keeps track of
        /// the trial period using one of the keys configured as a QLM_Trial.
        /// When testing the trial process it is more convenient to use a key that
        /// is not configured as QLM_Trial because you can use any key an unlimited
        /// number of times. The trial doesn’t expire because you control activation
        /// and deactivation from your application.
        /// For this you you can set the EvaluationLicenseKey property.
        /// It’s important to set this to an empty string when you are done testing or deploying.
        /// Otherwise, you’ll keep getting evaluation keys even after the QLM_Trial is expired.
        /// </summary>
        public string EvaluationLicenseKey
        {
            get
            {
                return evaluationLicenseKey;
            }
            set
            {
                evaluationLicenseKey = value;
            }
        }

        public string UniqueSystemIdentifierExceptions
        {
            set
            {
                // There is no local copy. The value lives only on qlmHardware, so get and set both
                // need that field to be non-null.
                qlmHardware.UniqueSystemIdentifierExceptions = value;
            }
            get
            {
                return qlmHardware.UniqueSystemIdentifierExceptions;
            }
        }

        /// <summary>
        /// On multi-user machines, applications will usually use the C:\ProgramData folder to store the license key files. However, some applications might
        /// want to store this information somewhere else. To support this scenario this property can be set and returned.
        /// </summary>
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

        /// <summary>
        /// On multi-user machines, applications will usually use the C:\ProgramData folder to store the product name in a license file. However, some applications might
        /// want to store this information somewhere else. To support this scenario this property can be set and returned. It is only necessary to set this property if the
        /// location where product properties are saved is different from theLicenseFilePath.
        /// </summary>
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

        /// <summary>
        /// Logs an informational event.
        /// </summary>
        /// <param name="eventID">Identifier of the event</param>
        /// <param name="module">Name of the module that logs the event</param>
        /// <param name="message">Tracing message</param>
        public static void LogInfo(int eventID, string module, string message)
        {
            // Level 4 is the value this method passes to LogEvent for informational events.
            QlmLicense.LogEvent(4, eventID, module, message);
        }

        /// <summary>
        /// gets the list of servers that QLM is aware if as the hosted license management web service
        /// </summary>
        public static string[] HostedServers
        {
            get
            {
                // This returns the shared array itself rather than a copy, so changes made through
                // it affect IsBratelorHostedServer.
                return hostedServers;
            }
        }

        /// <summary>
        /// If you need to manage license models and licensing features under the same licensing
        /// framework, the property will be useful to you. For example: Do you want feature 1 bound
        /// to a computer key and feature 2 bound to an activation key. You can do this using <seealso cref="LicenseBinding"/>
        /// property but it will apply the same license binding to all licensed features.
        /// If you want to get or set a license binding per licensed feature, you should use the this property.
        /// <para>Example:</para>
        /// <code> 
        /// license.LicenseBindingPerFeature = "1=1, 2=1, 3=2";
        /// // this call will only query the services for features 1 and 2
        /// license.QueryFeatureBeforeUse(1);
        /// // this call will only query the services for features 3
        /// license.QueryFeatureBeforeUse(3);
        /// // this call will only query the services for all features and properties of QLM_License tables using the LicenseBinding
        /// // for all features. If used here always returns license error 175 (Licensed Feature not foundin the license key) since no features will be loaded.
        /// license.QueryFeatureBeforeUse();
        /// </code>
        /// </summary>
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

        /// <summary>
        /// During a url redirect to a different QLM server, for example if the ConnectionString property specifies the url for the master
        /// QLM Server and the WebSite property specifies the url for a QLM Server that the QLM_License table already references via the WebServicesUrl column
        /// you can configure the license to save the information about the url in the registry or seed file using the BindLicense method.
        /// This property must be set to True in order for the BindLicense method to save the redirect server information.
        /// </summary>
        public bool EnableLicenseServerRedirectCaching
        {
            get
            {
                // There is no backing field here. Reading or writing this property goes straight
                // to wsUtils and requires it to be non-null.
                return wsUtils.EnableLicenseServerRedirectCaching;
            }
            set
            {
                wsUtils.EnableLicenseServerRedirectCaching = value;
            }
        }
        /// <summary>
        /// maximum server side validation frequency in minutes
        /// </summary>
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

        /// <summary>
        /// Gets or sets whether the server side validation frequency is enforced.
        /// </summary>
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


        /// <summary>
        /// Indicates if the server specified by the <paramref name="serverUrl"/> parameter is
        /// a hosted QLM license web service
        /// </summary>
        /// <param name="serverUrl"></param>
        /// <returns></returns>
        public static bool IsBratelorHostedServer(string serverUrl)
        {
            // A null or empty URL is never considered a hosted server.
            if (!string.IsNullOrEmpty(serverUrl))
            {
                // The URL is lowercased so that matching ignores case. As a result, entries in
                // hostedServers only match if they are themselves lowercase.
                serverUrl = serverUrl.ToLower();

                for (int i = 0; i < hostedServers.Length; ++i)
                {
                    String url = hostedServers[i];
                    // This is a substring match, so any URL that contains a hosted server entry
                    // anywhere counts as hosted, including paths and subdomains.
                    if (serverUrl.Contains(url))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks whether two license keys are equal, ignoring case.
        /// Two empty keys are considered equal.
        /// </summary>
        public static bool AreLicenseKeysEqual(string key1, string key2)
        {
            // Null and empty are treated alike, so a null key equals an empty key.
            if (string.IsNullOrEmpty(key1) && string.IsNullOrEmpty(key2))
            {
                return true;
            }

            if (string.IsNullOrEmpty(key1))
            {
                return false;
            }

            if (string.IsNullOrEmpty(key2))
            {
                return false;
            }

            // A separator string is removed and surrounding whitespace trimmed before the
            // comparison. For example, " abc " and "ABC" compare equal.
            key1 = key1.Replace(ik.a(384751), "").Trim();
            key2 = key2.Replace(ik.a(384751), "").Trim();

            // The comparison ignores case, so keys that differ only in letter case are equal.
            return string.Compare(key1, key2, true) == 0;
        }
    }
}
