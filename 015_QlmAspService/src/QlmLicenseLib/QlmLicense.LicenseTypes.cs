using System;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Indicates if the specified license model type is a trial license model
        /// </summary>
        public bool IsLicenseModelATrialLicense(ELicenseModel licenseModel) => LicenseModelTrialChecker.Invoke(licenseModel);

        /// <summary>
        /// Indicates if the specified license model type is a trial license model
        /// </summary>
        public static bool IsLicenseModelTrialLicense(ELicenseModel licenseModel)
        {
            // No default case, so any value not listed returns false. That includes values added
            // to the enum later and integers cast to the enum that have no named member.
            switch (licenseModel)
            {
                case ELicenseModel.trial:
                case ELicenseModel.trial_cloud:
                case ELicenseModel.trial_floating:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Indicates if the specified license model type is a subscription license model
        /// </summary>
        public bool IsLicenseModelASubscriptionLicense(ELicenseModel licenseModel) => LicenseModelSubscriptionChecker.Invoke(licenseModel);

        /// <summary>
        /// Indicates if the specified license model type is a subscription license model
        /// </summary>
        public static bool IsLicenseModelSubscriptionLicense(ELicenseModel licenseModel)
        {
            // Unlisted or undefined values fall through and return false, as in the other
            // classifiers.
            switch (licenseModel)
            {
                case ELicenseModel.subscription:
                case ELicenseModel.subscription_floating:
                case ELicenseModel.subscription_cloud:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Indicates if the specified license model type is a permanent license model
        /// </summary>
        public bool IsLicenseModelAPermanentLicense(ELicenseModel licenseModel) => LicenseModelPermanentChecker.Invoke(licenseModel);

        /// <summary>
        /// Indicates if the specified license model type is a permanent license model
        /// </summary>
        public static bool IsLicenseModelPermanentLicense(ELicenseModel licenseModel)
        {
            // A model outside trial, subscription and permanent returns false from all three
            // checks.
            switch (licenseModel)
            {
                case ELicenseModel.permanent:
                case ELicenseModel.permanent_floating:
                case ELicenseModel.permanent_cloud:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Indicates if the specified license model type is a cloud license model
        /// </summary>
        public bool IsLicenseModelACloudLicense(ELicenseModel licenseModel) => SingletonHolder393.Invoke(licenseModel);

        /// <summary>
        /// Indicates if the specified license model type is a cloud license model
        /// </summary>
        public static bool IsLicenseModelCloudLicense(ELicenseModel licenseModel)
        {
            // The cloud models are disjoint from the floating models below. Each cloud model also
            // belongs to exactly one of trial, subscription or permanent. For example, trial_cloud
            // is both trial and cloud.
            switch (licenseModel)
            {
                case ELicenseModel.trial_cloud:
                case ELicenseModel.subscription_cloud:
                case ELicenseModel.permanent_cloud:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Indicates if the specified license model type is a floating license model
        /// </summary>
        public bool IsLicenseModelAFloatingLicense(ELicenseModel licenseModel) => SingletonHolder2254.Invoke(licenseModel);

        /// <summary>
        /// Indicates if the specified license model type is a floating license model
        /// </summary>
        public static bool IsLicenseModelFloatingLicense(ELicenseModel licenseModel)
        {
            // The floating models are disjoint from the cloud models. A model is therefore never
            // reported as both cloud and floating.
            switch (licenseModel)
            {
                case ELicenseModel.trial_floating:
                case ELicenseModel.permanent_floating:
                case ELicenseModel.subscription_floating:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Indicates if the specified license type is a cloud license type
        /// </summary>
        public bool IsLicenseTypeACloudLicense(ELicenseType licenseType) => SingletonHolder2264.Invoke(licenseType);

        /// <summary>
        /// Indicates if the specified license type is a cloud license type
        /// </summary>
        public static bool IsLicenseTypeCloudLicense(ELicenseType licenseType)
        {
            // Every cloud license type here is also listed under exactly one of the trial,
            // subscription or permanent type checks. None of them appears in the floating type
            // check.
            switch (licenseType)
            {
                case ELicenseType.SubscriptionCloudActivation:
                case ELicenseType.SubscriptionCloudComputerKey:
                case ELicenseType.PermanentCloudComputerKey:
                case ELicenseType.TrialCloudActivation:
                case ELicenseType.TrialCloudComputerKey:
                case ELicenseType.PermanentCloudActivation:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Indicates if the specified license type is a trial license type
        /// </summary>
        public bool IsLicenseTypeATrialLicense(ELicenseType licenseType) => SingletonHolder2274.Invoke(licenseType);

        /// <summary>
        /// Indicates if the specified license type is a trial license type
        /// </summary>
        public static bool IsLicenseTypeTrialLicense(ELicenseType licenseType)
        {
            // Trial, TrialActivation, TrialComputerKey and TrialComputerName are neither cloud nor
            // floating. Of these, Trial and TrialComputerName have no subscription or permanent
            // counterpart.
            switch (licenseType)
            {
                case ELicenseType.Trial:
                case ELicenseType.TrialActivation:
                case ELicenseType.TrialCloudActivation:
                case ELicenseType.TrialFloatingActivation:
                case ELicenseType.TrialCloudComputerKey:
                case ELicenseType.TrialFloatingComputerKey:
                case ELicenseType.TrialComputerKey:
                case ELicenseType.TrialComputerName:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Indicates if the specified license type is a subscription license type
        /// </summary>
        public bool IsLicenseTypeASubscriptionLicense(ELicenseType licenseType) => SingletonHolder2284.Invoke(licenseType);

        /// <summary>
        /// Indicates if the specified license type is a subscription license type
        /// </summary>
        public static bool IsLicenseTypeSubscriptionLicense(ELicenseType licenseType)
        {
            // There is no plain Subscription member here, unlike Trial in the trial check. A
            // subscription type always carries an activation or computer key suffix.
            switch (licenseType)
            {
                case ELicenseType.SubscriptionActivation:
                case ELicenseType.SubscriptionFloatingComputerKey:
                case ELicenseType.SubscriptionFloatingActivation:
                case ELicenseType.SubscriptionCloudActivation:
                case ELicenseType.SubscriptionComputerKey:
                case ELicenseType.SubscriptionCloudComputerKey:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Indicates if the specified license key is a cloud license key
        /// </summary>
        public bool IsLicenseKeyACloudLicense(string licenseKey) => SingletonHolder394.Invoke(licenseKey);

        /// <summary>
        /// Indicates if the specified license key is a cloud license key
        /// </summary>
        public static bool IsLicenseKeyCloudLicense(string licenseKey)
        {
            // The key's license type comes from the same delegate used by the floating, trial,
            // subscription and permanent key checks, so every key classifier agrees on one type
            // per key.
            var type = SingletonHolder2294.Invoke(licenseKey);
            // This case list matches IsLicenseTypeCloudLicense written out in full. If a cloud
            // license type is added, add it both here and there, or key and type answers will
            // differ.
            switch (type)
            {
                case ELicenseType.TrialCloudActivation:
                case ELicenseType.PermanentCloudActivation:
                case ELicenseType.TrialCloudComputerKey:
                case ELicenseType.SubscriptionCloudComputerKey:
                case ELicenseType.PermanentCloudComputerKey:
                case ELicenseType.SubscriptionCloudActivation:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Indicates if the specified license type is a floating license type
        /// </summary>
        public bool IsLicenseTypeAFloatingLicense(ELicenseType licenseType) => SingletonHolder2304.Invoke(licenseType);

        /// <summary>
        /// Indicates if the specified license type is a floating license type
        /// </summary>
        public static bool IsLicenseTypeFloatingLicense(ELicenseType licenseType)
        {
            // This set and the cloud type set share no member, mirroring the split between cloud
            // and floating license models.
            switch (licenseType)
            {
                case ELicenseType.PermanentFloatingActivation:
                case ELicenseType.TrialFloatingActivation:
                case ELicenseType.TrialFloatingComputerKey:
                case ELicenseType.PermanentFloatingComputerKey:
                case ELicenseType.SubscriptionFloatingActivation:
                case ELicenseType.SubscriptionFloatingComputerKey:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Indicates if the specified license key is a floating license key
        /// </summary>
        public bool IsLicenseKeyAFloatingLicense(string licenseKey) => SingletonHolder2314.Invoke(licenseKey);

        /// <summary>
        /// Indicates if the specified license key is a floating license key
        /// </summary>
        public static bool IsLicenseKeyFloatingLicense(string licenseKey)
        {
            var type = SingletonHolder2294.Invoke(licenseKey);
            // This case list matches IsLicenseTypeFloatingLicense written out in full. Keep the
            // two lists in step when adding a floating license type.
            switch (type)
            {
                case ELicenseType.TrialFloatingActivation:
                case ELicenseType.TrialFloatingComputerKey:
                case ELicenseType.SubscriptionFloatingComputerKey:
                case ELicenseType.PermanentFloatingActivation:
                case ELicenseType.PermanentFloatingComputerKey:
                case ELicenseType.SubscriptionFloatingActivation:
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Indicates if the specified license type is a permanent license type
        /// </summary>
        public bool IsLicenseTypeAPermanentLicense(ELicenseType licenseType) => SingletonHolder2324.Invoke(licenseType);

        /// <summary>
        /// Indicates if the specified license type is a permanent license type
        /// </summary>
        public static bool IsLicenseTypePermanentLicense(ELicenseType licenseType)
        {
            // Activation and PermanentGeneric count as permanent. They are the only permanent
            // types without "Permanent" plus a cloud, floating or computer key qualifier.
            switch (licenseType)
            {
                case ELicenseType.Activation:
                case ELicenseType.PermanentCloudActivation:
                case ELicenseType.PermanentFloatingActivation:
                case ELicenseType.PermanentFloatingComputerKey:
                case ELicenseType.PermanentGeneric:
                case ELicenseType.PermanentCloudComputerKey:
                case ELicenseType.PermanentComputerKey:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Indicates if the specified license key is a trial license key
        /// </summary>
        public bool IsLicenseKeyATrialLicense(string licenseKey) => SingletonHolder1504.Invoke(licenseKey);

        /// <summary>
        /// Indicates if the specified license key is a trial license key
        /// </summary>
        public static bool IsLicenseKeyTrialLicense(string licenseKey)
        {
            // Unlike the cloud and floating key checks, this one passes the type to the same
            // delegate that IsLicenseTypeATrialLicense uses. Any change to that delegate's target
            // changes both answers.
            var type = SingletonHolder2294.Invoke(licenseKey);
            return SingletonHolder2274.Invoke(type);
        }

        /// <summary>
        /// Indicates if the specified license key is a subscription license key
        /// </summary>
        public bool IsLicenseKeyASubscriptionLicense(string licenseKey) => SingletonHolder2334.Invoke(licenseKey);

        /// <summary>
        /// Indicates if the specified license key is a subscription license key
        /// </summary>
        public static bool IsLicenseKeySubscriptionLicense(string licenseKey)
        {
            var type = SingletonHolder2294.Invoke(licenseKey);
            // Uses the same delegate as IsLicenseTypeASubscriptionLicense, so the key answer
            // follows the type answer.
            return SingletonHolder2284.Invoke(type);
        }

        /// <summary>
        /// Indicates if the specified license key is a permanent license key
        /// </summary>
        public bool IsLicenseKeyAPermanentLicense(string licenseKey) => SingletonHolder2344.Invoke(licenseKey);

        /// <summary>
        /// Indicates if the specified license key is a permanent license key
        /// </summary>
        public static bool IsLicenseKeyPermanentLicense(string licenseKey)
        {
            var type = SingletonHolder2294.Invoke(licenseKey);
            // Uses the same delegate as IsLicenseTypeAPermanentLicense, so the key answer follows
            // the type answer.
            return SingletonHolder2324.Invoke(type);
        }
    }
}
