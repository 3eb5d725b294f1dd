/*
 * Builds the background timer that periodically runs server validation, and maps a license model
 * to the license type used for activation keys and for computer keys. StartTimer reads the
 * qlmTimerDelayStart, qlmTimerFrequency and validateOnServer fields, which other parts of the
 * class share, and replaces whatever timer qlmTimer held. Each mapping method has two tables: a
 * detailed one used when StringMatcher.Matches accepts engineVersion against "2.5.2", and a coarse
 * one otherwise. The predicate methods sort models into trial, subscription, permanent or cloud
 * families, each offered as an instance method and an identical static twin, and read no instance
 * state.
 */
using System;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Management;
using System.Threading;
using System.Diagnostics;
using System.Net.NetworkInformation;
using Bratelor.Cryptoapi;

namespace QlmLicenseLib
{
    #region Main License Class

    /// <summary>
    /// This class corresponds to the QlmLicense Activex component 
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Can be called again to restart the timer with new settings: the old timer is always
        /// disposed first, and a new one is created only if both conditions below hold.
        /// </summary>
        private void StartTimer()
        {
            // Disposing the previous timer stops its callbacks, so a restart never leaves two
            // timers firing QlmTimerEvent.
            if (qlmTimer != null)
            {
                // Any failure while disposing is swallowed so it cannot stop a new timer from
                // being created.
                try
                {
                    qlmTimer.Dispose();
                }
                // ReSharper disable once EmptyGeneralCatchClause
                catch
                {
                }
            }

            // A frequency of -1 or validateOnServer being false turns periodic validation off; the
            // old timer has already been disposed, so nothing keeps running.
            if ((qlmTimerFrequency != -1) && validateOnServer)
            {
                try
                {
                    // Settings are in minutes and the timer wants milliseconds, e.g. a delay of 5
                    // becomes 5 * 1000 * 60 = 300000 ms; a setting above 35791 minutes does not
                    // fit in an int.
                    int getstartInterval = qlmTimerDelayStart * 1000 * 60;
                    int getFrequency = qlmTimerFrequency * 1000 * 60;

                    DiagnosticLogger.Debug(4, 600, "Timer", string.Format("StartTimer with interval {0} and frequency {1}", getstartInterval, getFrequency, qlmTimerFrequency));

                    // The first QlmTimerEvent call comes after the start delay (0 fires at once)
                    // and then repeats every frequency; a frequency of 0 gives a single call, and
                    // this instance is passed as the callback state.
                    qlmTimer = new System.Threading.Timer(QlmTimerEvent, this, getstartInterval, getFrequency);
                }
                catch (Exception eX)
                {
                    // Logs the raw minute settings rather than the converted millisecond values,
                    // together with the exception text.
                    DiagnosticLogger.Debug(1, 605, "Timer", string.Format("StartTimer with delayed {0} and frequency {1} failed with error. ({2})", qlmTimerDelayStart, qlmTimerFrequency, eX.ToExceptionString()));
                }
            }
        }

        #region License Type Mapping

        /// <summary>
        /// Get the activation license type based on the license model.
        /// </summary>
        public ELicenseType GetActivationLicenseTypeFromLicenseModel(ELicenseModel licenseModel, string engineVersion)
        {
            // Undefined is never returned, because both switches below end in a default branch.
            ELicenseType type = ELicenseType.Undefined;

            // Only an engine version that matches "2.5.2" gets a distinct activation type for each
            // model; any other version gets the coarse mapping.
            bool hotFix252Fix = StringMatcher.Matches(engineVersion, "2.5.2");

            if (hotFix252Fix)
            {
                // One-to-one mapping of the nine models; an unlisted model falls back to plain
                // Activation.
                switch (licenseModel)
                {
                    //permanent
                    case ELicenseModel.permanent:
                        type = ELicenseType.Activation;
                        break;
                    case ELicenseModel.subscription:
                        type = ELicenseType.SubscriptionActivation;
                        break;
                    case ELicenseModel.trial:
                        type = ELicenseType.TrialActivation;
                        break;
                    case ELicenseModel.permanent_floating:
                        type = ELicenseType.PermanentFloatingActivation;
                        break;
                    case ELicenseModel.subscription_floating:
                        type = ELicenseType.SubscriptionFloatingActivation;
                        break;
                    case ELicenseModel.trial_floating:
                        type = ELicenseType.TrialFloatingActivation;
                        break;
                    case ELicenseModel.permanent_cloud:
                        type = ELicenseType.PermanentCloudActivation;
                        break;
                    case ELicenseModel.subscription_cloud:
                        type = ELicenseType.SubscriptionCloudActivation;
                        break;
                    case ELicenseModel.trial_cloud:
                        type = ELicenseType.TrialCloudActivation;
                        break;
                    default:
                        type = ELicenseType.Activation;
                        break;
                }
            }
            else
            {
                // The coarse mapping has only two results: the permanent family maps to
                // Activation, and every trial or subscription model maps to TrialActivation. For
                // example, subscription_cloud gives SubscriptionCloudActivation under "2.5.2" but
                // TrialActivation otherwise.
                switch (licenseModel)
                {
                    case ELicenseModel.permanent:
                    case ELicenseModel.permanent_floating:
                    case ELicenseModel.permanent_cloud:
                        type = ELicenseType.Activation;
                        break;
                    case ELicenseModel.trial:
                    case ELicenseModel.subscription:
                    case ELicenseModel.trial_floating:
                    case ELicenseModel.subscription_floating:
                    case ELicenseModel.trial_cloud:
                    case ELicenseModel.subscription_cloud:
                        type = ELicenseType.TrialActivation;
                        break;
                    // Unlisted models count as permanent here, whereas the computer-key mapping
                    // below treats them as trial.
                    default:
                        type = ELicenseType.Activation;
                        break;
                }
            }
            return type;
        }

        /// <summary>
        /// Get the computer key license type based on the license model.
        /// </summary>
        public ELicenseType GetComputerKeyLicenseTypeFromLicenseModel(ELicenseModel licenseModel, string engineVersion)
        {
            // Same version split as the activation mapping, but it returns computer-key types.
            ELicenseType type = ELicenseType.Undefined;

            bool hotFix252Fix = StringMatcher.Matches(engineVersion, "2.5.2");

            if (hotFix252Fix)
            {
                // One-to-one mapping of the nine models to computer-key types; an unlisted model
                // falls back to PermanentComputerKey.
                switch (licenseModel)
                {
                    //permanent
                    case ELicenseModel.permanent:
                        type = ELicenseType.PermanentComputerKey;
                        break;
                    case ELicenseModel.subscription:
                        type = ELicenseType.SubscriptionComputerKey;
                        break;
                    case ELicenseModel.trial:
                        type = ELicenseType.TrialComputerKey;
                        break;
                    case ELicenseModel.permanent_floating:
                        type = ELicenseType.PermanentFloatingComputerKey;
                        break;
                    case ELicenseModel.subscription_floating:
                        type = ELicenseType.SubscriptionFloatingComputerKey;
                        break;
                    case ELicenseModel.trial_floating:
                        type = ELicenseType.TrialFloatingComputerKey;
                        break;
                    case ELicenseModel.permanent_cloud:
                        type = ELicenseType.PermanentCloudComputerKey;
                        break;
                    case ELicenseModel.subscription_cloud:
                        type = ELicenseType.SubscriptionCloudComputerKey;
                        break;
                    case ELicenseModel.trial_cloud:
                        type = ELicenseType.TrialCloudComputerKey;
                        break;
                    default:
                        type = ELicenseType.PermanentComputerKey;
                        break;
                }
            }
            else
            {
                // Only the three permanent models give PermanentComputerKey; all others, including
                // unlisted models, give TrialComputerKey. For example, permanent_floating gives
                // PermanentComputerKey, while subscription gives TrialComputerKey when the version
                // does not match.
                switch (licenseModel)
                {
                    case ELicenseModel.permanent:
                    case ELicenseModel.permanent_floating:
                    case ELicenseModel.permanent_cloud:
                        type = ELicenseType.PermanentComputerKey;
                        break;
                    default:
                        type = ELicenseType.TrialComputerKey;
                        break;
                }
            }
            return type;
        }

        /// <summary>
        /// Checks if the license model a trial license.
        /// </summary>
        public bool IsLicenseModelATrialLicense(ELicenseModel licenseModel)
        {
            // True for trial, trial_floating and trial_cloud; the plain, floating and cloud
            // variants of each family are grouped together.
            bool result = licenseModel == ELicenseModel.trial || licenseModel == ELicenseModel.trial_floating || licenseModel == ELicenseModel.trial_cloud;
            return result;
        }

        /// <summary>
        /// Checks if the license model a trial license.
        /// </summary>
        public static bool IsLicenseModelTrialLicense(ELicenseModel licenseModel)
        {
            // Static twin of IsLicenseModelATrialLicense with the same three-value test, usable
            // without an instance.
            bool result = licenseModel == ELicenseModel.trial || licenseModel == ELicenseModel.trial_floating || licenseModel == ELicenseModel.trial_cloud;
            return result;
        }

        /// <summary>
        /// Checks if the license model a subscription license.
        /// </summary>
        public bool IsLicenseModelASubscriptionLicense(ELicenseModel licenseModel)
        {
            // True for subscription, subscription_floating and subscription_cloud; no model passes
            // both this test and the trial test.
            bool result = licenseModel == ELicenseModel.subscription || licenseModel == ELicenseModel.subscription_floating || licenseModel == ELicenseModel.subscription_cloud;
            return result;
        }

        /// <summary>
        /// Checks if the license model a subscription license.
        /// </summary>
        public static bool IsLicenseModelSubscriptionLicense(ELicenseModel licenseModel)
        {
            // Static twin of IsLicenseModelASubscriptionLicense with the same test.
            bool result = licenseModel == ELicenseModel.subscription || licenseModel == ELicenseModel.subscription_floating || licenseModel == ELicenseModel.subscription_cloud;
            return result;
        }

        /// <summary>
        /// Checks if the license model a permanent license.
        /// </summary>
        public bool IsLicenseModelAPermanentLicense(ELicenseModel licenseModel)
        {
            // True for permanent, permanent_floating and permanent_cloud, the same set that the
            // coarse mappings above treat as non-trial.
            bool result =  licenseModel == ELicenseModel.permanent || licenseModel == ELicenseModel.permanent_floating || licenseModel == ELicenseModel.permanent_cloud;
            return result;
        }

        /// <summary>
        /// Checks if the license model a permanent license.
        /// </summary>
        public static bool IsLicenseModelPermanentLicense(ELicenseModel licenseModel)
        {
            // Static twin of IsLicenseModelAPermanentLicense with the same test.
            bool result = licenseModel == ELicenseModel.permanent || licenseModel == ELicenseModel.permanent_floating || licenseModel == ELicenseModel.permanent_cloud;
            return result;
        }

        /// <summary>
        /// Checks if the license model a cloud license.
        /// </summary>
        public bool IsLicenseModelACloudLicense(ELicenseModel licenseModel)
        {
            // Cuts across the other families: a cloud model also passes one of the trial,
            // subscription or permanent tests, so trial_cloud is both cloud and trial.
            bool result = licenseModel == ELicenseModel.trial_cloud || licenseModel == ELicenseModel.subscription_cloud || licenseModel == ELicenseModel.permanent_cloud;
            return result;
        }

        /// <summary>
        /// Checks if the license model a cloud license.
        /// </summary>
        public static bool IsLicenseModelCloudLicense(ELicenseModel licenseModel)
        {
            // Static twin of IsLicenseModelACloudLicense with the same test.
            bool result = licenseModel == ELicenseModel.trial_cloud || licenseModel == ELicenseModel.subscription_cloud || licenseModel == ELicenseModel.permanent_cloud;
            return result;
        }

        #endregion


    }

    #endregion


}
