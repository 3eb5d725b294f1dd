/*
 * Answers yes-or-no questions about a license: whether a license model is floating, and whether a
 * license type or license key belongs to the cloud, trial, subscription, floating or permanent
 * family. Each question is a fixed list of enum members joined by equality checks, so the families
 * overlap: one type, such as TrialFloatingComputerKey, is both trial and floating. Most questions
 * come as a static method plus an instance method that only forwards to it, so callers can use
 * either the class or an instance. The key-based checks first resolve the key to a type through
 * GetLicenseTypeSynchronous and then test that type.
 */
using System;
using System.Collections.Concurrent;

// ReSharper disable InconsistentNaming

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <inheritdoc />
        public static bool IsLicenseModelFloatingLicense(ELicenseModel licenseModel) => licenseModel == ELicenseModel.trial_floating ||
                                                                                        licenseModel == ELicenseModel.subscription_floating ||
                                                                                        licenseModel == ELicenseModel.permanent_floating;

        /// <inheritdoc />
        public bool IsLicenseTypeACloudLicense(ELicenseType licenseType) => IsLicenseTypeCloudLicense(licenseType);


        /// <summary>
        /// The six cloud types are the Activation and ComputerKey forms of the permanent,
        /// subscription and trial cloud licenses. The floating and non-cloud forms return false, so
        /// PermanentFloatingActivation gives false here.
        /// </summary>
        public static bool IsLicenseTypeCloudLicense(ELicenseType licenseType) => licenseType == ELicenseType.PermanentCloudActivation ||
                                                                                  licenseType == ELicenseType.PermanentCloudComputerKey ||
                                                                                  licenseType == ELicenseType.SubscriptionCloudActivation ||
                                                                                  licenseType == ELicenseType.SubscriptionCloudComputerKey ||
                                                                                  licenseType == ELicenseType.TrialCloudActivation ||
                                                                                  licenseType == ELicenseType.TrialCloudComputerKey;

        /// <inheritdoc />
        public bool IsLicenseTypeATrialLicense(ELicenseType licenseType) => IsLicenseTypeTrialLicense(licenseType);

        /// <summary>
        /// Eight members count as trial, more than any other family here. Besides the cloud and
        /// floating trial forms, the list includes plain Trial, TrialActivation, TrialComputerKey
        /// and TrialComputerName. A type such as TrialCloudActivation returns true both here and in
        /// IsLicenseTypeCloudLicense.
        /// </summary>
        public static bool IsLicenseTypeTrialLicense(ELicenseType licenseType) => licenseType == ELicenseType.Trial ||
                                                                                  licenseType == ELicenseType.TrialActivation ||
                                                                                  licenseType == ELicenseType.TrialCloudActivation ||
                                                                                  licenseType == ELicenseType.TrialCloudComputerKey ||
                                                                                  licenseType == ELicenseType.TrialComputerKey ||
                                                                                  licenseType == ELicenseType.TrialComputerName ||
                                                                                  licenseType == ELicenseType.TrialFloatingActivation ||
                                                                                  licenseType == ELicenseType.TrialFloatingComputerKey;

        /// <inheritdoc />
        public bool IsLicenseTypeASubscriptionLicense(ELicenseType licenseType) => IsLicenseTypeSubscriptionLicense(licenseType);

        /// <summary>
        /// Subscription covers the plain, cloud and floating forms of activation and computer-key
        /// subscriptions. Any type outside these six, including every trial and permanent type,
        /// returns false.
        /// </summary>
        public static bool IsLicenseTypeSubscriptionLicense(ELicenseType licenseType) => licenseType == ELicenseType.SubscriptionActivation ||
                                                                                         licenseType == ELicenseType.SubscriptionCloudActivation ||
                                                                                         licenseType == ELicenseType.SubscriptionCloudComputerKey ||
                                                                                         licenseType == ELicenseType.SubscriptionComputerKey ||
                                                                                         licenseType == ELicenseType.SubscriptionFloatingActivation ||
                                                                                         licenseType == ELicenseType.SubscriptionFloatingComputerKey;

        /// <inheritdoc />
        public bool IsLicenseKeyACloudLicense(string licenseKey) => IsLicenseKeyCloudLicense(licenseKey);

        public static bool IsLicenseKeyCloudLicense(string licenseKey)
        {
            // The key is turned into a type before any test, so what this check returns depends
            // entirely on how GetLicenseTypeSynchronous resolves the key.
            var licenseType = GetLicenseTypeSynchronous(licenseKey);
            // These are the same six members that IsLicenseTypeCloudLicense tests, written out
            // again instead of delegated. A change to the cloud family has to be made in both
            // places to keep the key and type answers in agreement.
            return licenseType == ELicenseType.TrialCloudActivation || licenseType == ELicenseType.TrialCloudComputerKey ||
                   licenseType == ELicenseType.PermanentCloudActivation || licenseType == ELicenseType.PermanentCloudComputerKey ||
                   licenseType == ELicenseType.SubscriptionCloudComputerKey || licenseType == ELicenseType.SubscriptionCloudActivation;
        }

        /// <inheritdoc />
        public bool IsLicenseTypeAFloatingLicense(ELicenseType licenseType) => IsLicenseTypeFloatingLicense(licenseType);

        /// <summary>
        /// Floating types are the Activation and ComputerKey forms under permanent, subscription
        /// and trial. This is the type-level counterpart of IsLicenseModelFloatingLicense, which
        /// checks the separate license model enum instead.
        /// </summary>
        public static bool IsLicenseTypeFloatingLicense(ELicenseType licenseType) => licenseType == ELicenseType.PermanentFloatingActivation ||
                                                                                     licenseType == ELicenseType.PermanentFloatingComputerKey ||
                                                                                     licenseType == ELicenseType.SubscriptionFloatingActivation ||
                                                                                     licenseType == ELicenseType.SubscriptionFloatingComputerKey ||
                                                                                     licenseType == ELicenseType.TrialFloatingActivation ||
                                                                                     licenseType == ELicenseType.TrialFloatingComputerKey;

        /// <summary>
        /// Forwards to the static key check, which resolves the key to a type before testing it.
        /// </summary>
        public bool IsLicenseKeyAFloatingLicense(string licenseKey) => IsLicenseKeyFloatingLicense(licenseKey);

        public static bool IsLicenseKeyFloatingLicense(string licenseKey)
        {
            var licenseType = GetLicenseTypeSynchronous(licenseKey);

            // These are the same six floating members as in IsLicenseTypeFloatingLicense, repeated
            // inline, so both lists must change together. For example, a key that resolves to
            // SubscriptionFloatingComputerKey returns true here and also from
            // IsLicenseTypeSubscriptionLicense.
            return licenseType == ELicenseType.TrialFloatingActivation || licenseType == ELicenseType.TrialFloatingComputerKey ||
                licenseType == ELicenseType.PermanentFloatingActivation || licenseType == ELicenseType.PermanentFloatingComputerKey ||
                licenseType == ELicenseType.SubscriptionFloatingComputerKey || licenseType == ELicenseType.SubscriptionFloatingActivation;
        }
       
        /// <summary>
        /// Among the type checks, only this one has no static counterpart, so calling it needs an
        /// instance. Permanent covers the plain activation and computer-key types plus their cloud
        /// and floating forms, while Trial or any subscription type returns false.
        /// </summary>
        public bool IsLicenseTypeAPermanentLicense(ELicenseType licenseType)
        {
            return licenseType == ELicenseType.PermanentActivation || licenseType == ELicenseType.PermanentCloudActivation ||
                   licenseType == ELicenseType.PermanentCloudComputerKey ||
                   licenseType == ELicenseType.PermanentComputerKey || licenseType == ELicenseType.PermanentFloatingActivation ||
                   licenseType == ELicenseType.PermanentFloatingComputerKey;
        }
    }
}
