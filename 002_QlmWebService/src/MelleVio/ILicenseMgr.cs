/*
 * Declares two older lookup enums and the contract for a license manager that defines a product,
 * creates license keys and validates them. Keys are built through the CreateLicenseKey overloads
 * and checked through ValidateLicense or ValidateLicenseEx, both of which return strings. IsValid,
 * IsEvaluation, GetStatus and the read-only properties take no key, so what they report comes from
 * state held by the implementing object. The interface itself uses ELicenseType and
 * ELicenseStatus, not the two enums declared here.
 */
namespace MelleVio
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Several names share a value: 66, 85 and 86 each appear twice. Enum.Parse turns either alias
    /// into the same value, and converting that value back to a name yields only one of the
    /// aliases.
    /// </summary>
    public enum ELicenseTypePrefix_Old
    {
        PrefixPermanentGeneric = 71,
        PrefixEvaluationGeneric = 69,
        PrefixPermanentActivation = 65,
        PrefixPermanentComputerName = 67,
        PrefixEvaluationComputerName = 68,
        PrefixTrialActivation = 66,
        PrefixEvaluationActivation = 66,
        PrefixSubscriptionActivation = 70,
        PrefixPermanentComputerKey = 85,
        PrefixPermanentUserDefined = 85,
        PrefixTrialComputerKey = 86,
        PrefixEvaluationUserDefined = 86,
        PrefixSubscriptionComputerKey = 74,
        PrefixPermanentFloatingActivation = 75,
        PrefixTrialFloatingActivation = 76,
        PrefixSubscriptionFloatingActivation = 77,
        PrefixPermanentFloatingComputerKey = 78,
        PrefixTrialFloatingComputerKey = 80,
        PrefixSubscriptionFloatingComputerKey = 81,
        PrefixPermanentCloudActivation = 82,
        PrefixTrialCloudActivation = 83,
        PrefixSubscriptionCloudActivation = 84,
        PrefixPermanentCloudComputerKey = 87,
        PrefixTrialCloudComputerKey = 88,
        PrefixSubscriptionCloudComputerKey = 89,
    }

    /// <summary>
    /// Members are char constants stored as their integer codes. Generic aliases PermanentGeneric,
    /// and UserDefined aliases TrialComputerKey, so each pair compares equal.
    /// </summary>
    public enum ELicenseType_OLd
    {
        PermanentGeneric = 'G',
        Generic = 'G',
        Evaluation = 'E',
        Activation = 'A',
        ComputerName = 'C',
        TrialActivation = 'B',
        SubscriptionActivation = 'F',
        TrialComputerKey = 'U',
        UserDefined = 'U',
        SubscriptionComputerKey = 'J',
        PermanentActivationFloating = 'K',
        TrialActivationFloating = 'L',
        SubscriptionActivationFloating = 'M',
        PermanentComputerKeyFloating = 'N',
        TrialComputerKeyFloating = 'P',
        SubscriptionComputerKeyFloating = 'Q',
        PermanentActivationCloud = 'R',
        TrialActivationCloud = 'S',
        SubscriptionActivationCloud = 'T',
        PermanentComputerKeyCloud = 'W',
        TrialComputerKeyCloud = 'X',
        SubscriptionComputerKeyCloud = 'Y',
    }

    public interface ILicenseMgr
    {
        int Duration { get; }

        bool ExpiryDateRoundHoursUp { get; set; }

        int Features { get; }

        int ProductID { get; }

        int MajorVersion { get; }

        int MinorVersion { get; }

        int DaysLeft { get; }

        DateTime ExpiryDate { get; }

        string Version { get; }

        ELicenseType LicenseType { get; }

        int NumberOfLicenses { get; }

        bool IsFeatureEnabled(int featureID);

        bool DefineProduct(
            int productID,
            string productName,
            int majorVersion,
            int minorVersion,
            string encryptionKey,
            string persistenceKey);

        string ValidateLicense(string licenseKey);

        ELicenseStatus GetStatus();

        string CreateLicenseKey(DateTime expiryDate, int ExpiryDuration);

        string CreateLicenseKeyEx(ELicenseType licenseType, string computerID);

        string CreateLicenseKeyEx2(
            DateTime expiryDate,
            int expiryDuration,
            int numberOfLicenses,
            ELicenseType licenseType,
            string computerID);

        /// <summary>
        /// This is the widest creation overload. It takes the same expiry date, duration, license
        /// count, license type and computer ID as CreateLicenseKeyEx2, plus a features value.
        /// </summary>
        string CreateLicenseKeyEx3(
            DateTime expiryDate,
            int expiryDuration,
            int numberOfLicenses,
            ELicenseType licenseType,
            string computerID,
            int features);

        bool IsEvaluation();

        bool IsValid();

        string ValidateLicenseEx(string licenseKey, string computerID);

        /// <summary>
        /// The status is passed as a plain int rather than as the ELicenseStatus that GetStatus
        /// returns.
        /// </summary>
        string GetErrorMessage(string licenseKey, int status);
    }
}
