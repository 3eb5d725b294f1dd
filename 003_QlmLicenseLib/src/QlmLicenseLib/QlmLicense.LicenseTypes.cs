/*
 * Classifies license models, license types and license keys as floating, cloud, trial or
 * subscription. Most checks come in pairs: a static method that compares its argument against a
 * fixed set of enum members, and an instance method that hands the same question to a separate
 * helper class. The two forms share no state. The static cloud-key check first turns the key
 * string into a license type and then tests that type.
 */
using System;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		public static bool IsLicenseModelFloatingLicense(ELicenseModel licenseModel)
		{
			// Each flag is false when the model equals one floating model, so the result is true
			// exactly when any flag is false. For example, subscription_floating makes flag2 false
			// and returns true, while any other model returns false.
			bool flag = licenseModel != ELicenseModel.trial_floating;
			bool flag2 = licenseModel != ELicenseModel.subscription_floating;
			bool flag3 = licenseModel != ELicenseModel.permanent_floating;
			bool result = false;
			if (!flag || !flag2 || !flag3)
			{
				result = true;
			}
			return result;
		}

		public bool IsLicenseModelAFloatingLicense(ELicenseModel licenseModel)
		{
			// Delegates to a resolver class instead of calling the static check above.
			return FloatingModelResolver.vki(licenseModel);
		}

		public static bool IsLicenseTypeCloudLicense(ELicenseType licenseType)
		{
			// Uses the same negated-flag pattern as the model check. It returns true only for the
			// six cloud types: the activation and computer-key forms of trial, subscription and
			// permanent.
			bool flag = licenseType != ELicenseType.TrialCloudActivation;
			bool flag2 = licenseType != ELicenseType.TrialCloudComputerKey;
			bool flag3 = licenseType != ELicenseType.SubscriptionCloudActivation;
			bool flag4 = licenseType != ELicenseType.SubscriptionCloudComputerKey;
			bool flag5 = licenseType != ELicenseType.PermanentCloudActivation;
			bool flag6 = licenseType != ELicenseType.PermanentCloudComputerKey;
			bool result = false;
			if (!flag || !flag2 || !flag3 || !flag4 || !flag5 || !flag6)
			{
				result = true;
			}
			return result;
		}

		public bool IsLicenseTypeACloudLicense(ELicenseType licenseType)
		{
			return CloudTypeResolver.vkk(licenseType);
		}

		public static bool IsLicenseTypeTrialLicense(ELicenseType licenseType)
		{
			// Eight types count as trial, including the plain Trial member alongside the
			// activation, cloud, computer-key, computer-name and floating forms.
			bool flag3 = licenseType == ELicenseType.Trial
				|| licenseType == ELicenseType.TrialActivation
				|| licenseType == ELicenseType.TrialCloudActivation
				|| licenseType == ELicenseType.TrialCloudComputerKey
				|| licenseType == ELicenseType.TrialComputerKey
				|| licenseType == ELicenseType.TrialComputerName
				|| licenseType == ELicenseType.TrialFloatingActivation
				|| licenseType == ELicenseType.TrialFloatingComputerKey;
			bool result = false;
			if (flag3)
			{
				result = true;
			}
			return result;
		}

		public bool IsLicenseTypeATrialLicense(ELicenseType licenseType)
		{
			return TrialTypeChecker.vkm(licenseType);
		}

		public static bool IsLicenseTypeSubscriptionLicense(ELicenseType licenseType)
		{
			// Six types count as subscription; unlike the trial list, this list has no counterpart
			// to the plain Trial member.
			bool flag3 = licenseType == ELicenseType.SubscriptionActivation
				|| licenseType == ELicenseType.SubscriptionCloudActivation
				|| licenseType == ELicenseType.SubscriptionCloudComputerKey
				|| licenseType == ELicenseType.SubscriptionComputerKey
				|| licenseType == ELicenseType.SubscriptionFloatingActivation
				|| licenseType == ELicenseType.SubscriptionFloatingComputerKey;
			bool result = false;
			if (flag3)
			{
				result = true;
			}
			return result;
		}

		public bool IsLicenseTypeASubscriptionLicense(ELicenseType licenseType)
		{
			return SubscriptionTypeChecker.vko(licenseType);
		}

		public static bool IsLicenseTypeFloatingLicense(ELicenseType licenseType)
		{
			// Six floating types count, covering trial, subscription and permanent in activation
			// and computer-key forms. Every other type returns false.
			bool flag = licenseType != ELicenseType.TrialFloatingActivation;
			bool flag2 = licenseType != ELicenseType.TrialFloatingComputerKey;
			bool flag3 = licenseType != ELicenseType.SubscriptionFloatingActivation;
			bool flag4 = licenseType != ELicenseType.SubscriptionFloatingComputerKey;
			bool flag5 = licenseType != ELicenseType.PermanentFloatingActivation;
			bool flag6 = licenseType != ELicenseType.PermanentFloatingComputerKey;
			bool result = false;
			if (!flag || !flag2 || !flag3 || !flag4 || !flag5 || !flag6)
			{
				result = true;
			}
			return result;
		}

		public bool IsLicenseTypeAFloatingLicense(ELicenseType licenseType)
		{
			return FloatingTypeResolver.vku(licenseType);
		}

		public bool IsLicenseKeyACloudLicense(string licenseKey)
		{
			return CloudKeyChecker.vkq(licenseKey);
		}

		public static bool IsLicenseKeyCloudLicense(string licenseKey)
		{
			// The key is resolved to a license type first. The result is true only when that type
			// is one of the six cloud types, so a key the lookup maps to any other type gives
			// false.
			ELicenseType eLicenseType = CloudKeyLookup.vks(licenseKey);
			bool flag5 = eLicenseType == ELicenseType.TrialCloudActivation
				|| eLicenseType == ELicenseType.SubscriptionCloudActivation
				|| eLicenseType == ELicenseType.SubscriptionCloudComputerKey
				|| eLicenseType == ELicenseType.PermanentCloudActivation
				|| eLicenseType == ELicenseType.PermanentCloudComputerKey
				|| eLicenseType == ELicenseType.TrialCloudComputerKey;
			bool result = false;
			if (flag5)
			{
				result = true;
			}
			return result;
		}

		public bool IsLicenseKeyAFloatingLicense(string licenseKey)
		{
			// Floating keys are checked only through this resolver; unlike the cloud key check, no
			// static comparison is offered here.
			return FloatingKeyResolver.vkw(licenseKey);
		}
	}
}
