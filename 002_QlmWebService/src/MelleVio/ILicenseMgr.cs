namespace MelleVio
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Each value except zero is a distinct power of two, so statuses can be OR-combined.
    /// EKeyNotFound is 0 and can only be tested by equality, never with a bitwise AND.
    /// </summary>
    [ComVisible(false)]
    public enum ELicenseStatus
    {
        EKeyNotFound = 0,
        EKeyPermanent = 2,
        EKeyDemo = 4,
        EKeyInvalid = 8,
        EKeyProductInvalid = 16,
        EKeyVersionInvalid = 32, // 0x20
        EKeyExpired = 64, // 0x40
        EKeyTampered = 128, // 0x80
        EKeyMachineInvalid = 256, // 0x100
        EKeyNeedsActivation = 512, // 0x200
        EKeyExceededAllowedInstances = 1024, // 0x400
        EKeyRevoked = 2048, // 0x800
    }

    /// <summary>
    /// Each value is a key letter's character code. Aliases share one letter, so ToString on a
    /// shared value may return any of its names. For example, Generic and PermanentGeneric are both
    /// 'G' (71).
    /// </summary>
    [ComVisible(false)]
    public enum ELicenseType
    {
        PermanentGeneric = 'G',
        Generic = 'G',
        EvaluationGeneric = 'E',
        Evaluation = 'E',
        PermanentActivation = 'A',
        Activation = 'A',
        PermanentComputerName = 'C',
        ComputerName = 'C',
        EvaluationComputerName = 'D',
        /// <summary>
        /// TrialActivation and EvaluationActivation are the same value 'B' and cannot be told
        /// apart.
        /// </summary>
        TrialActivation = 'B',
        EvaluationActivation = 'B',
        SubscriptionActivation = 'F',
        PermanentComputerKey = 'U',
        PermanentUserDefined = 'U',
        UserDefined = 'U',
        TrialComputerKey = 'V',
        EvaluationUserDefined = 'V',
        SubscriptionComputerKey = 'J',
        PermanentFloatingActivation = 'K',
        TrialFloatingActivation = 'L',
        SubscriptionFloatingActivation = 'M',
        PermanentFloatingComputerKey = 'N',
        TrialFloatingComputerKey = 'P',
        SubscriptionFloatingComputerKey = 'Q',
        PermanentCloudActivation = 'R',
        TrialCloudActivation = 'S',
        SubscriptionCloudActivation = 'T',
        PermanentCloudComputerKey = 'W',
        TrialCloudComputerKey = 'X',
        SubscriptionCloudComputerKey = 'Y',
    }

    /// <summary>
    /// Each number is the character code of the letter with the same suffix in ELicenseType. For
    /// example, PrefixPermanentGeneric is 71, which is 'G'.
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
    /// In this enum 'U' is named TrialComputerKey, but in ELicenseType 'U' is PermanentComputerKey.
    /// A cast between the two keeps the letter, not the meaning.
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

        /// <summary>
        /// featureID is a plain int, compared against the int Features property.
        /// </summary>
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

        /// <summary>
        /// Each Ex overload adds parameters to the one before; Ex3 also takes a features value.
        /// </summary>
        string CreateLicenseKeyEx2(
            DateTime expiryDate,
            int expiryDuration,
            int numberOfLicenses,
            ELicenseType licenseType,
            string computerID);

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
        /// status is an int, so an ELicenseStatus such as one from GetStatus must be cast before it
        /// is passed.
        /// </summary>
        string GetErrorMessage(string licenseKey, int status);
    }
}
