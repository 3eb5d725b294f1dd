using Microsoft.Win32;
using System;
using System.Security.Cryptography;
using System.Web;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense
 {
  /// <summary>
  /// True if the license type is a permanent license as defined by <see cref="ELicenseType"/>.
  /// </summary>
  /// <param name="licenseType"></param>
  /// <returns></returns>
  public bool IsLicenseTypeAPermanentLicense(ELicenseType licenseType)
  {
   // The instance method exists to serve IQlmLicense and only forwards to the static version, so
   // both always agree.
   return QlmLicense.IsLicenseTypePermanentLicense(licenseType);
  }

  /// <summary>
  /// True if the license type is a permanent license as defined by <see cref="ELicenseType"/>.
  /// </summary>
  /// <param name="licenseType"></param>
  /// <returns></returns>
  public static bool IsLicenseTypePermanentLicense(ELicenseType licenseType)
  {
   // Activation is counted as permanent along with the explicit Permanent* types. Any type not
   // listed here, including Undefined, returns false.
   return licenseType == ELicenseType.Activation
    || licenseType == ELicenseType.PermanentCloudActivation
    || licenseType == ELicenseType.PermanentCloudComputerKey
    || licenseType == ELicenseType.PermanentComputerKey
    || licenseType == ELicenseType.PermanentFloatingActivation
    || licenseType == ELicenseType.PermanentFloatingComputerKey
    || licenseType == ELicenseType.PermanentGeneric
    ;
  }

  /// <summary>
  /// True if the license is a trial license.
  /// </summary>
  /// <param name="licenseKey"></param>
  /// <returns></returns>
  public bool IsLicenseKeyATrialLicense(string licenseKey)
  {
   return QlmLicense.IsLicenseKeyTrialLicense(licenseKey);
  }

  /// <summary>
  /// True if the license is a trial license.
  /// </summary>
  /// <param name="licenseKey"></param>
  /// <returns></returns>
  public static bool IsLicenseKeyTrialLicense(string licenseKey)
  {
   // An unreadable or empty key becomes Undefined, so it is never reported as a trial.
   ELicenseType licenseType = QlmLicense.GetLicenseTypeFromKey(licenseKey);
   return QlmLicense.IsLicenseTypeTrialLicense(licenseType);
  }

  /// <summary>
  /// True if the license is a subscription license.
  /// </summary>
  /// <param name="licenseKey"></param>
  /// <returns></returns>
  public bool IsLicenseKeyASubscriptionLicense(string licenseKey)
  {
   return QlmLicense.IsLicenseKeySubscriptionLicense(licenseKey);
  }

  /// <summary>
  /// True if the license is a subscription license.
  /// </summary>
  /// <param name="licenseKey"></param>
  /// <returns></returns>
  public static bool IsLicenseKeySubscriptionLicense(string licenseKey)
  {
   ELicenseType licenseType = QlmLicense.GetLicenseTypeFromKey(licenseKey);
   return QlmLicense.IsLicenseTypeSubscriptionLicense(licenseType);
  }

  /// <summary>
  /// True if the license is a permanent license.
  /// </summary>
  /// <param name="licenseKey"></param>
  /// <returns></returns>
  public bool IsLicenseKeyAPermanentLicense(string licenseKey)
  {
   return QlmLicense.IsLicenseKeyPermanentLicense(licenseKey);
  }

  /// <summary>
  /// True if the license is a permanent license.
  /// </summary>
  /// <param name="licenseKey"></param>
  /// <returns></returns>
  public static bool IsLicenseKeyPermanentLicense(string licenseKey)
  {
   ELicenseType licenseType = QlmLicense.GetLicenseTypeFromKey(licenseKey);
   return QlmLicense.IsLicenseTypePermanentLicense(licenseType);
  }

  /// <summary>
  /// True if the license model is a V6 license model as defined by <see cref="ELicenseModel"/>.
  /// </summary>
  /// <param name="licenseModel"></param>
  /// <returns></returns>
  public static bool IsV6LicenseModel(ELicenseModel licenseModel)
  {
   // A plain membership test: a model not listed in v6LicenseModels is treated as pre-V6.
   foreach (ELicenseModel v6 in v6LicenseModels)
    if (licenseModel == v6)
     return true;

   return false;
  }

  /// <summary>
  /// This method returns <see cref="ELicenseType"/> type for the given license key.
  /// </summary>
  /// <param name="licenseKey"></param>
  /// <returns></returns>
  public ELicenseType GetALicenseTypeFromKey(string licenseKey)
  {
   return QlmLicense.GetLicenseTypeFromKey(licenseKey);
  }

  /// <summary>
  /// This static method returns <see cref="ELicenseType"/> type for the given license key.
  /// </summary>
  /// <param name="licenseKey"></param>
  /// <returns></returns>
  public static ELicenseType GetLicenseTypeFromKey(string licenseKey)
  {
   ELicenseType result = ELicenseType.Undefined;
   // A null or empty key gives Undefined.
   if (!String.IsNullOrEmpty(licenseKey))
   {
    char c = licenseKey[0];
    ELicenseType val = ELicenseType.Undefined;
    try
    {
     // The license type is the first character's code taken as an enum value. For example, a key
     // starting with 'A' yields the type whose value is 65. The rest of the key is not examined.
     val = (ELicenseType)c;
    }
    catch
    {
    }
    result = val;
   }
   return result;
  }

  /// <summary>
  /// Given a computerKey and the licenseModel it was issued for, this method returns the engine version marker
  /// that corresponds to the computer key.
  /// <see cref="ELicenseModel"/>
  /// </summary>
  /// <param name="licenseModel"></param>
  /// <param name="computerKey"></param>
  /// <returns></returns>
  public static string GetEngineVersionFromComputerKey(ELicenseModel licenseModel, string computerKey)
  {
   // A null or empty computer key yields an empty string, never either engine marker, so callers
   // can tell "no key" from a legacy key.
   if (String.IsNullOrEmpty(computerKey))
    return String.Empty;

   ELicenseType computerKeyType = ELicenseType.Undefined;
   try
   {
    // The computer key's type is read the same way as a license key's: from the numeric code of
    // its first character.
    computerKeyType = (ELicenseType)computerKey[0];
   }
   catch
   {
   }

   string legacyKey = "CONVERTED";
   string v6Key = "CONVERTED6";
   // The V6 marker is returned only when the key's type is the computer key type belonging to that
   // model; any other key type falls back to the legacy marker.
   switch (licenseModel)
   {
    case ELicenseModel.permanent_cloud:
     return computerKeyType == ELicenseType.PermanentCloudComputerKey ? v6Key : legacyKey;
    case ELicenseModel.permanent_floating:
     return computerKeyType == ELicenseType.PermanentFloatingComputerKey ? v6Key : legacyKey;
    // Plain permanent licenses always report the legacy marker, whatever the key.
    case ELicenseModel.permanent:
     return legacyKey;
    case ELicenseModel.subscription_cloud:
     return computerKeyType == ELicenseType.SubscriptionCloudComputerKey ? v6Key : legacyKey;
    case ELicenseModel.subscription_floating:
     return computerKeyType == ELicenseType.SubscriptionFloatingComputerKey ? v6Key : legacyKey;
    case ELicenseModel.subscription:
     return computerKeyType == ELicenseType.SubscriptionComputerKey ? v6Key : legacyKey;
    case ELicenseModel.trial_cloud:
     return computerKeyType == ELicenseType.TrialCloudComputerKey ? v6Key : legacyKey;
    case ELicenseModel.trial_floating:
     return computerKeyType == ELicenseType.TrialFloatingComputerKey ? v6Key : legacyKey;
    default:
     return legacyKey;
   }
  }

  /// <summary>
  /// True if the supplied Qlm version (<paramref name="qlmVersion"/>.) is equal to or higher than 6.0.
  /// </summary>
  /// <param name="qlmVersion"></param>
  /// <returns></returns>
  public static bool IsEngineVersion6OrHigher(string qlmVersion)
  {
   try
   {
    // Version needs at least major and minor parts. So "6" or "v6" throws and returns false, as do
    // null and empty input. "6.0.1" returns true and "5.9" returns false.
    Version qlmRequired = new Version("6.0");
    Version qlmProvided = new Version(qlmVersion);
    return qlmProvided >= qlmRequired;
   }
   catch
   {
   }

   // Any version string that cannot be parsed counts as below 6.0.
   return false;
  }
 }
}
