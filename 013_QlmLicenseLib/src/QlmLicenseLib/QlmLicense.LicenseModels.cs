/*
 * Sorts license models and license types into families (trial, subscription, permanent, cloud,
 * floating) and chooses which computer-key license type to request for a given model. Each family
 * test comes as a pair: an instance method that uses a switch and a static method that chains
 * equality checks over the same three values, so either can be called with the same result. The
 * computer-key choice also depends on the engine version string, with a full one-to-one mapping
 * only when it contains "v6". None of the methods read or change object state; each result depends
 * only on its arguments.
 */
#nullable disable
namespace QlmLicenseLib;

public partial class QlmLicense
{
    /// <summary>
    /// Returns the appropriate ELicenseType (Computer Key License Type)
    /// that should be used when requesting a computer key, based on the License Model
    /// </summary>
    /// <param name="licenseModel">License model</param>
    /// <param name="engineVersion">engine version</param>
    public ELicenseType GetComputerKeyLicenseTypeFromLicenseModel(ELicenseModel licenseModel, string engineVersion)
    {
        // Contains is an ordinal, case-sensitive substring test, so "V6" does not match; a null
        // engineVersion throws here before any mapping happens.
        bool supportsAllComputerKeyTypes = engineVersion.Contains("v6");
        if (supportsAllComputerKeyTypes)
        {
            // Each of the nine models maps to the computer-key type with the same tier and the
            // same cloud or floating variant, e.g. trial_floating gives TrialFloatingComputerKey.
            switch (licenseModel)
            {
                case ELicenseModel.permanent:
                    return ELicenseType.PermanentComputerKey;
                case ELicenseModel.trial:
                    return ELicenseType.TrialComputerKey;
                case ELicenseModel.subscription:
                    return ELicenseType.SubscriptionComputerKey;
                case ELicenseModel.permanent_floating:
                    return ELicenseType.PermanentFloatingComputerKey;
                case ELicenseModel.trial_floating:
                    return ELicenseType.TrialFloatingComputerKey;
                case ELicenseModel.subscription_floating:
                    return ELicenseType.SubscriptionFloatingComputerKey;
                case ELicenseModel.permanent_cloud:
                    return ELicenseType.PermanentCloudComputerKey;
                case ELicenseModel.subscription_cloud:
                    return ELicenseType.SubscriptionCloudComputerKey;
                case ELicenseModel.trial_cloud:
                    return ELicenseType.TrialCloudComputerKey;
            }

            // Reached only by a value not named in the switch, such as an integer cast to
            // ELicenseModel, which then falls back to a permanent key.
            return ELicenseType.PermanentComputerKey;
        }

        // Without "v6", only two key types can come out, so cloud and floating variants collapse
        // onto their base tier: permanent_cloud gives PermanentComputerKey.
        switch (licenseModel)
        {
            case ELicenseModel.permanent:
            case ELicenseModel.permanent_cloud:
            case ELicenseModel.permanent_floating:
                return ELicenseType.PermanentComputerKey;
        }

        // Every other model lands here, including subscription, subscription_floating and
        // subscription_cloud, so a subscription model requests a trial key, e.g. engineVersion
        // "v5" with subscription gives TrialComputerKey.
        return ELicenseType.TrialComputerKey;
    }

    /// <summary>
    /// True for the plain, cloud and floating trial models; any other value, including an undefined
    /// enum value, gives false.
    /// </summary>
    public bool IsLicenseModelATrialLicense(ELicenseModel licenseModel)
    {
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
    /// Static counterpart of IsLicenseModelATrialLicense, usable without an instance and checking
    /// the same three models.
    /// </summary>
    public static bool IsLicenseModelTrialLicense(ELicenseModel licenseModel)
    {
        return licenseModel == ELicenseModel.trial || licenseModel == ELicenseModel.trial_floating || licenseModel == ELicenseModel.trial_cloud;
    }

    /// <summary>
    /// Matches the three subscription models, which are disjoint from the trial and permanent sets,
    /// so each defined model falls in exactly one tier.
    /// </summary>
    public bool IsLicenseModelASubscriptionLicense(ELicenseModel licenseModel)
    {
        switch (licenseModel)
        {
            case ELicenseModel.subscription:
            case ELicenseModel.subscription_cloud:
            case ELicenseModel.subscription_floating:
                return true;
        }
        return false;
    }

    public static bool IsLicenseModelSubscriptionLicense(ELicenseModel licenseModel)
    {
        return licenseModel == ELicenseModel.subscription || licenseModel == ELicenseModel.subscription_floating || licenseModel == ELicenseModel.subscription_cloud;
    }

    public bool IsLicenseModelAPermanentLicense(ELicenseModel licenseModel)
    {
        switch (licenseModel)
        {
            case ELicenseModel.permanent:
            case ELicenseModel.permanent_cloud:
            case ELicenseModel.permanent_floating:
                return true;
        }
        return false;
    }

    public static bool IsLicenseModelPermanentLicense(ELicenseModel licenseModel)
    {
        return licenseModel == ELicenseModel.permanent || licenseModel == ELicenseModel.permanent_floating || licenseModel == ELicenseModel.permanent_cloud;
    }

    /// <summary>
    /// Cloud and floating sets share no model, so a model is at most one of the two; the plain
    /// permanent, trial and subscription models are neither.
    /// </summary>
    public bool IsLicenseModelACloudLicense(ELicenseModel licenseModel)
    {
        switch (licenseModel)
        {
            case ELicenseModel.permanent_cloud:
            case ELicenseModel.subscription_cloud:
            case ELicenseModel.trial_cloud:
                return true;
        }
        return false;
    }

    public static bool IsLicenseModelCloudLicense(ELicenseModel licenseModel)
    {
        return licenseModel == ELicenseModel.trial_cloud || licenseModel == ELicenseModel.subscription_cloud || licenseModel == ELicenseModel.permanent_cloud;
    }

    /// <summary>
    /// Mirror of the cloud check for the three floating models.
    /// </summary>
    public bool IsLicenseModelAFloatingLicense(ELicenseModel licenseModel)
    {
        switch (licenseModel)
        {
            case ELicenseModel.permanent_floating:
            case ELicenseModel.subscription_floating:
            case ELicenseModel.trial_floating:
                return true;
        }
        return false;
    }

    public static bool IsLicenseModelFloatingLicense(ELicenseModel licenseModel)
    {
        return licenseModel == ELicenseModel.trial_floating || licenseModel == ELicenseModel.subscription_floating || licenseModel == ELicenseModel.permanent_floating;
    }

    /// <summary>
    /// Counts both the Activation and ComputerKey forms of each cloud tier as cloud, six types in
    /// all; floating license types are not tested here.
    /// </summary>
    public bool IsLicenseTypeACloudLicense(ELicenseType licenseType)
    {
        switch (licenseType)
        {
            case ELicenseType.PermanentCloudActivation:
            case ELicenseType.PermanentCloudComputerKey:
            case ELicenseType.SubscriptionCloudActivation:
            case ELicenseType.SubscriptionCloudComputerKey:
            case ELicenseType.TrialCloudActivation:
            case ELicenseType.TrialCloudComputerKey:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Static counterpart of IsLicenseTypeACloudLicense over the same six license types.
    /// </summary>
    public static bool IsLicenseTypeCloudLicense(ELicenseType licenseType)
    {
        return licenseType == ELicenseType.PermanentCloudActivation
         || licenseType == ELicenseType.PermanentCloudComputerKey
         || licenseType == ELicenseType.SubscriptionCloudActivation
         || licenseType == ELicenseType.SubscriptionCloudComputerKey
         || licenseType == ELicenseType.TrialCloudActivation
         || licenseType == ELicenseType.TrialCloudComputerKey;
    }
}
