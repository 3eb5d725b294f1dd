/*
 * Part of QlmLicense that restarts the periodic server-validation timer and turns license models
 * into license types or category checks. RestartTimer always disposes the current timer first and
 * builds a new one only when a frequency is set and server validation is on. The two
 * Get…FromLicenseModel methods choose a branch by checking engineVersion with ElementValidator. If
 * the check passes, each model gets its own type. If it fails, the models fall into just two
 * types. Each category check has an instance form that delegates to a matcher field and a static
 * form that compares against three enum values.
 */
using System;
using System.Threading;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense,IDisposable
    {
        /// <summary>
        /// Drops any running timer and, when allowed, starts a new one. Errors are traced, never
        /// thrown, so a caller's restart cannot fail.
        /// </summary>
        private void RestartTimer()
        {
            // Disposal errors are swallowed so a broken old timer cannot stop the new one from
            // being created.
            try
            {
                if (qlmTimer != null)
                    qlmTimer.Dispose();
            }
            catch
            {
                //do nothing
            }

            try
            {
                // Both fields are in minutes, so a frequency of Timeout.Infinite (-1) disables the
                // timer. The old timer is still disposed before this return.
                if (qlmTimerFrequency == Timeout.Infinite ||
                    !validateOnServer
                )
                    return;

                // Converts minutes to milliseconds in int arithmetic, e.g. a delay of 2 gives
                // 2*1000*60 = 120000 ms and a frequency of 60 gives 3600000 ms.
                int timerDelay = qlmTimerDelayStart * 1000 * 60;
                int timerFrequency = qlmTimerFrequency * 1000 * 60;

                ErrorReporter.Trace(
                    4,
                    600,
                    ResourceStringLookup.Get(75062),
                    string.Format(ResourceStringLookup.Get(74436), timerDelay, timerFrequency,qlmTimerFrequency)
                );

                // System.Threading.Timer waits timerDelay before its first QlmTimerEvent call and
                // then repeats every timerFrequency. It passes this instance as the callback
                // state. A negative value other than -1 makes the constructor throw, and that
                // lands in the catch below.
                qlmTimer = new Timer(QlmTimerEvent, this, timerDelay, timerFrequency);
            }
            catch (Exception ex)
            {
                // Traces the original minute values and the exception text instead of rethrowing.
                ErrorReporter.Trace(
                    1,
                    605,
                    ResourceStringLookup.Get(75062),
                    string.Format(ResourceStringLookup.Get(74383), qlmTimerDelayStart, qlmTimerFrequency, ex.ToString())
                );
            }
        }

        /// <summary>
        /// Maps a license model to its activation license type.
        /// </summary>
        public ELicenseType GetActivationLicenseTypeFromLicenseModel(ELicenseModel licenseModel, string engineVersion)
        {
            ELicenseType ret;

            // When this check passes, each of the nine models maps to its own activation type.
            if (ElementValidator.Check(engineVersion, ResourceStringLookup.Get(74305)))
            {
                switch (licenseModel)
                {
                    case ELicenseModel.permanent:
                        {
                            ret = ELicenseType.Activation;
                            break; }
                    case ELicenseModel.trial:
                        {
                            ret = ELicenseType.TrialActivation;
                            break; }
                    case ELicenseModel.subscription:
                        {
                            ret = ELicenseType.SubscriptionActivation;
                            break; }
                    case ELicenseModel.permanent_floating:
                        {
                            ret = ELicenseType.PermanentFloatingActivation;
                            break; }
                    case ELicenseModel.trial_floating:
                        {
                            ret = ELicenseType.TrialFloatingActivation;
                            break; }
                    case ELicenseModel.subscription_floating:
                        {
                            ret = ELicenseType.SubscriptionFloatingActivation;
                            break; }
                    case ELicenseModel.permanent_cloud:
                        {
                            ret = ELicenseType.PermanentCloudActivation;
                            break; }
                    case ELicenseModel.trial_cloud:
                        {
                            ret = ELicenseType.TrialCloudActivation;
                            break; }
                    case ELicenseModel.subscription_cloud:
                        {
                            ret = ELicenseType.SubscriptionCloudActivation;
                            break; }
                    // Any model not listed, including values outside the enum, falls back to plain
                    // Activation.
                    default:
                        {
                            ret = ELicenseType.Activation;
                            break; }
                }
            }
            else
            {
                //here we are backward compatible so we set the license model to look at
                switch (licenseModel)
                {
                    // When the check fails, all permanent variants collapse to Activation.
                    case ELicenseModel.permanent:
                    case ELicenseModel.permanent_floating:
                    case ELicenseModel.permanent_cloud:
                        {
                            ret = ELicenseType.Activation;
                            break; }
                    // Every trial and subscription variant collapses to TrialActivation here. For
                    // example, subscription_cloud yields TrialActivation rather than
                    // SubscriptionCloudActivation.
                    case ELicenseModel.trial:
                    case ELicenseModel.subscription:
                    case ELicenseModel.trial_floating:
                    case ELicenseModel.subscription_floating:
                    case ELicenseModel.trial_cloud:
                    case ELicenseModel.subscription_cloud:
                        {
                            ret = ELicenseType.TrialActivation;
                            break; }
                    default:
                        {
                            ret = ELicenseType.Activation;
                            break; }
                }
            }

            return ret;
        }

        /// <summary>
        /// Mirrors the activation mapping for computer-key license types. It checks engineVersion
        /// against a different resource value, so the two methods may take different branches for
        /// the same version.
        /// </summary>
        public ELicenseType GetComputerKeyLicenseTypeFromLicenseModel(ELicenseModel licenseModel, string engineVersion)
        {
            ELicenseType ret;

            if (ElementValidator.Check(engineVersion, ResourceStringLookup.Get(74334)))
            {
                switch (licenseModel)
                {
                    case ELicenseModel.permanent:
                        {
                            ret = ELicenseType.PermanentComputerKey;
                            break; }
                    case ELicenseModel.trial:
                        {
                            ret = ELicenseType.TrialComputerKey;
                            break; }
                    case ELicenseModel.subscription:
                        {
                            ret = ELicenseType.SubscriptionComputerKey;
                            break; }
                    case ELicenseModel.permanent_floating:
                        {
                            ret = ELicenseType.PermanentFloatingComputerKey;
                            break; }
                    case ELicenseModel.trial_floating:
                        {
                            ret = ELicenseType.TrialFloatingComputerKey;
                            break; }
                    case ELicenseModel.subscription_floating:
                        {
                            ret = ELicenseType.SubscriptionFloatingComputerKey;
                            break; }
                    case ELicenseModel.permanent_cloud:
                        {
                            ret = ELicenseType.PermanentCloudComputerKey;
                            break; }
                    case ELicenseModel.trial_cloud:
                        {
                            ret = ELicenseType.TrialCloudComputerKey;
                            break; }
                    case ELicenseModel.subscription_cloud:
                        {
                            ret = ELicenseType.SubscriptionCloudComputerKey;
                            break; }
                    // In this branch an unknown model defaults to PermanentComputerKey.
                    default:
                        {
                            ret = ELicenseType.PermanentComputerKey;
                            break; }
                }
            }
            else
            {
                //here we are backward compatible so we set the license model to look at
                switch (licenseModel)
                {
                    // When the check fails, all permanent variants collapse to
                    // PermanentComputerKey.
                    case ELicenseModel.permanent:
                    case ELicenseModel.permanent_floating:
                    case ELicenseModel.permanent_cloud:
                        {
                            ret = ELicenseType.PermanentComputerKey;
                            break; }
                    // Trial and subscription variants all collapse to TrialComputerKey.
                    case ELicenseModel.trial:
                    case ELicenseModel.subscription:
                    case ELicenseModel.trial_floating:
                    case ELicenseModel.subscription_floating:
                    case ELicenseModel.trial_cloud:
                    case ELicenseModel.subscription_cloud:
                        {
                            ret = ELicenseType.TrialComputerKey;
                            break; }
                    // Unlike the branch above, an unknown model here defaults to TrialComputerKey,
                    // not PermanentComputerKey.
                    default:
                        {
                            ret = ELicenseType.TrialComputerKey;
                            break; }
                }
            }

            return ret;
        }

        /// <summary>
        /// Delegates to the TrialModelMatcher field rather than the static
        /// IsLicenseModelTrialLicense below.
        /// </summary>
        public bool IsLicenseModelATrialLicense(ELicenseModel licenseModel)
        {
            return TrialModelMatcher.IsMatch(licenseModel);
        }

        /// <summary>
        /// True only for trial, trial_floating and trial_cloud.
        /// </summary>
        public static bool IsLicenseModelTrialLicense(ELicenseModel licenseModel)
        {
            bool ret;

            if (licenseModel == ELicenseModel.trial || licenseModel == ELicenseModel.trial_floating || licenseModel == ELicenseModel.trial_cloud)
                ret = true;
            else
                ret = false;

            return ret;
        }

        /// <summary>
        /// Delegates to the SubscriptionModelMatcher field.
        /// </summary>
        public bool IsLicenseModelASubscriptionLicense(ELicenseModel licenseModel)
        {
            return SubscriptionModelMatcher.IsMatch(licenseModel);
        }

        /// <summary>
        /// True only for subscription, subscription_floating and subscription_cloud.
        /// </summary>
        public static bool IsLicenseModelSubscriptionLicense(ELicenseModel licenseModel)
        {
            bool ret;

            if (licenseModel == ELicenseModel.subscription || licenseModel == ELicenseModel.subscription_floating || licenseModel == ELicenseModel.subscription_cloud)
                ret = true;
            else
                ret = false;

            return ret;
        }

        /// <summary>
        /// Delegates to the PermanentModelMatcher field.
        /// </summary>
        public bool IsLicenseModelAPermanentLicense(ELicenseModel licenseModel)
        {
            return PermanentModelMatcher.IsMatch(licenseModel);
        }

        /// <summary>
        /// True only for permanent, permanent_floating and permanent_cloud. Any other value,
        /// including an undefined one, returns false.
        /// </summary>
        public static bool IsLicenseModelPermanentLicense(ELicenseModel licenseModel)
        {
            if (licenseModel == ELicenseModel.permanent || licenseModel == ELicenseModel.permanent_floating || licenseModel == ELicenseModel.permanent_cloud)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Delegates to the CloudModelMatcher field.
        /// </summary>
        public bool IsLicenseModelACloudLicense(ELicenseModel licenseModel)
        {
            return CloudModelMatcher.IsMatch(licenseModel);
        }

        /// <summary>
        /// True only for the three cloud variants, whether trial, subscription or permanent. A
        /// model can be both cloud and trial, so the static checks are not mutually exclusive.
        /// </summary>
        public static bool IsLicenseModelCloudLicense(ELicenseModel licenseModel)
        {
            if(licenseModel == ELicenseModel.trial_cloud || licenseModel == ELicenseModel.subscription_cloud || licenseModel == ELicenseModel.permanent_cloud)
                return true;
            else
                return false;
        }
    }
}
