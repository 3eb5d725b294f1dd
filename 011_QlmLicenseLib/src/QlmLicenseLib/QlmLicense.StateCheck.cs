/*
 * Classifies license models and translates them into the license types used for activation and for
 * computer keys. Both translation methods first call Holder400.IsEngineVersionSupported with the
 * given engine version and a looked-up value, then switch on the model. When that check fails,
 * each listed model falls back to a plain type: permanent variants to the permanent type, trial
 * and subscription variants to the trial type. The predicates come in pairs. Instance versions
 * delegate to rule objects held by the class, while static versions compare the enum directly
 * against the three variants of one family, so they need no instance.
 */
namespace QlmLicenseLib
{
    public partial class QlmLicense
    {

        #region GetActivationLicenseTypeFromLicenseModel

        /// <summary>
        ///     Determine the License Type matching the provided License Model.
        /// </summary>
        /// <param name="engineVersion">engineVersion</param>
        public ELicenseType GetActivationLicenseTypeFromLicenseModel(ELicenseModel licenseModel, string engineVersion)
        {
            // The check runs once, before the switch, so every branch reads the same result. The
            // second argument comes from a table lookup, and this method does not inspect its
            // value.
            var isSupported = Holder400.IsEngineVersionSupported(engineVersion, StringTable.Lookup(435127));
            var model = licenseModel;
            switch (model)
            {
                case ELicenseModel.permanent:
                   // Plain permanent yields Activation whether or not the engine check passes.
                   return isSupported ? ELicenseType.Activation : ELicenseType.Activation;
                case ELicenseModel.subscription:
                    // Example: subscription with a failing check returns TrialActivation, so
                    // SubscriptionActivation is produced only when isSupported is true.
                    return isSupported ? ELicenseType.SubscriptionActivation : ELicenseType.TrialActivation;
                case ELicenseModel.trial:
                    return isSupported ? ELicenseType.TrialActivation : ELicenseType.TrialActivation;
                case ELicenseModel.permanent_floating:
                    // The floating and cloud permanent variants both fall back to the plain
                    // Activation type, not to a trial type.
                    return isSupported ? ELicenseType.PermanentFloatingActivation : ELicenseType.Activation;
                case ELicenseModel.trial_floating:
                   return isSupported ? ELicenseType.TrialFloatingActivation : ELicenseType.TrialActivation;
                case ELicenseModel.subscription_floating:
                    return isSupported ? ELicenseType.SubscriptionFloatingActivation : ELicenseType.TrialActivation;
                case ELicenseModel.permanent_cloud:
                    return isSupported ? ELicenseType.PermanentCloudActivation : ELicenseType.Activation;
                case ELicenseModel.trial_cloud:
                    return isSupported ? ELicenseType.TrialCloudActivation : ELicenseType.TrialActivation;
                case ELicenseModel.subscription_cloud:
                    return isSupported ? ELicenseType.SubscriptionCloudActivation : ELicenseType.TrialActivation;
            }
            // Reached only for values outside the nine cases above, and such values get Activation
            // regardless of the engine check.
            return ELicenseType.Activation;
        }

        #endregion

        #region GetComputerKeyLicenseTypeFromLicenseModel

        /// <summary>
        ///     Determine the License Type matching the provided License Model for a Computer Key.
        /// </summary>
        /// <param name="engineVersion">engineVersion</param>
        public ELicenseType GetComputerKeyLicenseTypeFromLicenseModel(
            ELicenseModel licenseModel,
            string engineVersion)
        {
            // The lookup key differs from the one used for activation types, so this version check
            // is made against its own value.
            var isSupported = Holder400.IsEngineVersionSupported(engineVersion, StringTable.Lookup(434725));
            var model = licenseModel;
            switch (model)
            {
                case ELicenseModel.permanent:
                    // Plain permanent yields PermanentComputerKey on either outcome of the check.
                    return isSupported ? ELicenseType.PermanentComputerKey : ELicenseType.PermanentComputerKey;
                case ELicenseModel.subscription:
                    // Example: subscription with a failing check gives TrialComputerKey, the same
                    // fallback the activation mapping uses for subscriptions.
                    return isSupported ? ELicenseType.SubscriptionComputerKey : ELicenseType.TrialComputerKey;
                case ELicenseModel.trial:
                    return isSupported ? ELicenseType.TrialComputerKey : ELicenseType.TrialComputerKey;
                case ELicenseModel.permanent_floating:
                    return isSupported ? ELicenseType.PermanentFloatingComputerKey : ELicenseType.PermanentComputerKey;
                case ELicenseModel.trial_floating:
                    return isSupported ? ELicenseType.TrialFloatingComputerKey : ELicenseType.TrialComputerKey;
                case ELicenseModel.subscription_floating:
                    return isSupported ? ELicenseType.SubscriptionFloatingComputerKey : ELicenseType.TrialComputerKey;
                case ELicenseModel.permanent_cloud:
                    return isSupported ? ELicenseType.PermanentCloudComputerKey : ELicenseType.PermanentComputerKey;
                case ELicenseModel.trial_cloud:
                    return isSupported ? ELicenseType.TrialCloudComputerKey : ELicenseType.TrialComputerKey;
                case ELicenseModel.subscription_cloud:
                    return isSupported ? ELicenseType.SubscriptionCloudComputerKey : ELicenseType.TrialComputerKey;
            }
            // Unlike the activation fallback, values outside the listed cases still depend on the
            // check: PermanentComputerKey when it passes, TrialComputerKey when it fails.
            return isSupported ? ELicenseType.PermanentComputerKey : ELicenseType.TrialComputerKey;
        }

        #endregion

        #region IsLicenseModelATrialLicense
        /// <summary>
        /// Whether the license model is a trial.
        /// </summary>
        public bool IsLicenseModelATrialLicense(ELicenseModel licenseModel)
        {
            // Delegates to the TrialLicenseRule object, and the result is whatever its IsMatch
            // decides. IsLicenseModelTrialLicense gives the static, direct-comparison form.
            return TrialLicenseRule.IsMatch(licenseModel);
        }
        #endregion

        #region IsLicenseModelTrialLicense

        /// <summary>
        ///     Determine whether the provided License Model is a Trial Model.
        /// </summary>
        public static bool IsLicenseModelTrialLicense(ELicenseModel licenseModel)
        {
            // True for exactly trial, trial_floating and trial_cloud. Any other value, including
            // one without a named member, gives false.
            var isTrial = licenseModel == ELicenseModel.trial || licenseModel == ELicenseModel.trial_floating || licenseModel == ELicenseModel.trial_cloud;
            return isTrial;
        }

        #endregion

        #region IsLicenseModelASubscriptionLicense
        /// <summary>
        /// Whether the license model is a subscription.
        /// </summary>
        public bool IsLicenseModelASubscriptionLicense(ELicenseModel licenseModel)
        {
            // Delegates to the SubscriptionLicenseRule object, and its IsMatch decides the result.
            var result = SubscriptionLicenseRule.IsMatch(licenseModel);
            return result;
        }
        #endregion

        #region IsLicenseModelSubscriptionLicense
        /// <summary>
        ///     Determine whether the provided License Model is a normal Subscription Model .
        /// </summary>
        public static bool IsLicenseModelSubscriptionLicense(ELicenseModel licenseModel)
        {
            // True only for subscription, subscription_floating and subscription_cloud. Permanent
            // and trial variants give false.
            var isSubscription = licenseModel == ELicenseModel.subscription || licenseModel == ELicenseModel.subscription_floating || licenseModel == ELicenseModel.subscription_cloud;
            return isSubscription;
        }
        #endregion

        #region IsLicenseModelAPermanentLicense
        /// <summary>
        /// Whether the license model is a permanent.
        /// </summary>
        public bool IsLicenseModelAPermanentLicense(ELicenseModel licenseModel)
        {
            // Delegates to the PermanentLicenseRule object, and its IsMatch decides the result.
            var result = PermanentLicenseRule.IsMatch(licenseModel);
            return result;
        }
        #endregion

        #region IsLicenseModelPermanentLicense
        /// <summary>
        ///     Determine whether the provided License Model is a normal Permanent Model .
        /// </summary>
        public static bool IsLicenseModelPermanentLicense(ELicenseModel licenseModel)
        {
            // True only for permanent, permanent_floating and permanent_cloud, the same three
            // models that fall back to the plain permanent type in the mapping methods above.
            var isPermanent = licenseModel == ELicenseModel.permanent || licenseModel == ELicenseModel.permanent_floating || licenseModel == ELicenseModel.permanent_cloud;
            return isPermanent;
        }
        #endregion

        #region IsLicenseModelACloudLicense
        /// <summary>
        /// Whether the license model is a Cloud.
        /// </summary>
        public bool IsLicenseModelACloudLicense(ELicenseModel licenseModel)
        {
            // Delegates to the CloudLicenseRule object, and its IsMatch decides the result.
            var result = CloudLicenseRule.IsMatch(licenseModel);
            return result;
        }
        #endregion

        #region IsLicenseModelCloudLicense
        /// <summary>
        ///     Determine whether the provided License Model is a normal Cloud Model .
        /// </summary>
        public static bool IsLicenseModelCloudLicense(ELicenseModel licenseModel)
        {
            // Cloud membership cuts across the families: trial_cloud, subscription_cloud and
            // permanent_cloud each also satisfy their own family's static test.
            var isCloud = licenseModel == ELicenseModel.trial_cloud || licenseModel == ELicenseModel.subscription_cloud ||licenseModel == ELicenseModel.permanent_cloud;
            return isCloud;
        }
        #endregion

        #region IsLicenseModelAFloatingLicense

        /// <summary>
        /// Whether the license model is a floating license.
        /// </summary>
        public bool IsLicenseModelAFloatingLicense(ELicenseModel licenseModel)
        {
            // Delegates to the FloatingLicenseRule object, and its IsMatch decides the result. The
            // floating models, such as trial_floating, also belong to the trial, subscription or
            // permanent families tested above.
            var result = FloatingLicenseRule.IsMatch(licenseModel);
            return result;
        }

        #endregion


    }
}
