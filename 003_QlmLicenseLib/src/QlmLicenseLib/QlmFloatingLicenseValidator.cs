using System;
using System.Linq;

using System.Windows.Forms;

using System.Management;

using QlmLicenseLib;

namespace QlmLicenseLib
{
  /// <summary>
  /// This object is used to validate a license and to keep track of its activation and evaluation state.
  /// </summary>
  public class QlmFloatingLicenseValidator
  {
    private string activationKeyValue = null;
    private string computerKeyValue = null;
    private QlmLicense currentLicense = null;
    private bool allowedEvaluationValue = false;
    private bool evaluationExpiredValue = false;
    /// <summary>
    /// -1 means no evaluation day count is available.
    /// </summary>
    private int evaluationRemainingDaysValue = -1;
    private VersionHandling versionHandlingValue = VersionHandling.Standard;
    /// <summary>
    /// -1 means no required version has been set. Under AllowOlderVersion, a version mismatch then
    /// fails validation.
    /// </summary>
    private int requiredMajorVersion = -1;
    private int requiredMinorVersion = -1;

    /// <summary>
    /// Initializes a new instance of the QlmFloatingLicenseValidator class.
    /// </summary>
    /// <param name="license">The license object of the QLM license.</param>
    public QlmFloatingLicenseValidator(QlmLicense license)
    {
      // Keep track of the license
      currentLicense = license;
    }

    /// <summary>
    /// Initializes a new instance of the QlmFloatingLicenseValidator class.
    /// </summary>
    /// <param name="license">The license object of the QLM license.</param>
    /// <param name="allowDifferentVersions">Sets the AllowDifferentVersions property</param>
    public QlmFloatingLicenseValidator(QlmLicense license, bool allowDifferentVersions)
    {
      // Keep track of the license
      currentLicense = license;
      // true maps to AllowAnyVersion and false to Standard. This constructor cannot select
      // AllowOlderVersion.
      versionHandlingValue = allowDifferentVersions ? VersionHandling.AllowAnyVersion : VersionHandling.Standard;
    }

    /// <summary>
    /// Initializes a new instance of the QlmFloatingLicenseValidator class.
    /// </summary>
    /// <param name="license">The license object of the QLM license.</param>
    /// <param name="versionHandling">Sets the VersionHandling property</param>
    /// <param name="majorVersion">Sets the MajorVersion property</param>
    /// <param name="minorVersion">Sets the MinorVersion property</param>
    public QlmFloatingLicenseValidator(
      QlmLicense license,
      VersionHandling versionHandling,
      int majorVersion,
      int minorVersion)
    {
      // Keep track of the license
      currentLicense = license;
      // The required version numbers are only consulted under AllowOlderVersion. Under the other
      // modes they are stored but ignored.
      versionHandlingValue = versionHandling;
      requiredMajorVersion = majorVersion;
      requiredMinorVersion = minorVersion;
    }

    /// <summary>
    /// This enum is used to determine how version numbers are handled when validating a license.
    /// </summary>
    public enum VersionHandling
    {
      /// <summary>
      /// A license whose version does not match is not valid.
      /// </summary>
      Standard = 0,

      /// <summary>
      /// Any license will be valid, regardless of version.
      /// </summary>
      AllowAnyVersion = 1,

      /// <summary>
      /// The version of the license is compared against the required major and minor version.
      /// </summary>
      AllowOlderVersion = 2
    }

    /// <summary>
    /// This routine is staged to validate that a license is valid upon startup of application
    /// </summary>
    /// <param name="computerID">The computer ID of the computer that is validating the license</param>
    /// <param name="needsActivation">This is a bool reference that will return that an activation is needed.</param>
    /// <param name="returnMsg">This is a string reference that will contain an activation message</param>
    /// <returns>A Boolean that represents the success of the validation</returns>
    public bool ValidateLicenseAtStartup(
      string computerID,
      ref bool needsActivation,
      ref string returnMsg)
    {
      // The out values are cleared first, so a caller never sees stale results from an earlier
      // call.
      returnMsg = string.Empty;
      needsActivation = false;

      string activationKey = string.Empty;
      string computerKey = string.Empty;

      // Retrieve the saved computer key and activation key
      KeyPairReader.ReadKeys(currentLicense, ref activationKey, ref computerKey);

      // An empty key read from storage does not overwrite a value cached by an earlier call, so
      // ActivationKey and ComputerKey keep the last non-empty keys that were read.
      bool bEmpty = StringChecks.IsEmpty(activationKey);
      if (bEmpty == false)
      {
        // Save off the activation key
        this.activationKeyValue = activationKey;
      }

      bEmpty = StringChecks.IsEmpty(computerKey);
      if (bEmpty == false)
      {
        this.computerKeyValue = computerKey;
      }

      // Use this license
      return OnlineValidator.Validate(this, activationKeyValue, computerKeyValue, computerID, ref needsActivation, ref returnMsg);
    }

    /// <summary>
    /// This routine is staged to validate that a license is valid every time it is called
    /// </summary>
    /// <param name="activationKey">This is an activation key that was previously created from a valid activation of license</param>
    /// <param name="computerKey">This is a computer key that was previously created from a valid activation of license</param>
    /// <param name="computerID">The computer ID of the computer that is validating the license</param>
    /// <param name="needsActivation">This is a bool reference that will return that an activation is needed.</param>
    /// <param name="returnMsg">This is a string reference that will contain an activation message</param>
    /// <returns>A Boolean that represents the success of the validation</returns>
    public bool ValidateLicense(
      string activationKey,
      string computerKey,
      string computerID,
      ref bool needsActivation,
      ref string returnMsg)
    {
      bool bValid = false;
      string activationKeyString;
      bool bEmptyString;
      int status;

      // Reset data to evaluation
      needsActivation = false;
      // These fields are reset on every call, so the evaluation properties reflect only the latest
      // validation. This includes the early return when both keys are empty.
      allowedEvaluationValue = false;      
      evaluationExpiredValue = false;
      evaluationRemainingDaysValue = -1;

      // Use the computer key, or the activation key if there is no computer key
      activationKeyString = computerKey;
      bEmptyString = StringChecks.IsEmpty(activationKeyString);
      if (bEmptyString)
      {
        activationKeyString = activationKey;
        if (StringChecks.IsEmpty(activationKeyString))
        {
          // Neither key is available. The method returns false without setting returnMsg, so it
          // keeps whatever value the caller passed in.
          return false;
        }
      }

      // The message is built before the status is read, and it is returned whatever the outcome.
      returnMsg = LicenseMessages.GetValidationMessage(currentLicense, activationKeyString, computerID);

      // Get the current validation status
      status = (int)LicenseStatusReader.GetStatus(currentLicense);

      // The order of these tests sets precedence: if flag 8, 16, 256 or 128 is set, the licence is
      // invalid even when the version, evaluation or flag 2 bits are also set. Flag 32 is checked
      // before the evaluation flag 4, so an evaluation licence with a version mismatch never sets
      // IsEvaluation or the remaining days.
      if (FlagChecker2.IsFlagSet(this, status, 8) ||
        FlagChecker2.IsFlagSet(this, status, 16) ||
        FlagChecker2.IsFlagSet(this, status, 256) ||
        FlagChecker2.IsFlagSet(this, status, 128))
      {
        bValid = false;
      }
      else if (FlagChecker2.IsFlagSet(this, status, 32))
      { // The version of the license does not match
        // AllowAnyVersion accepts the mismatch without comparing any numbers.
        if (versionHandlingValue == VersionHandling.AllowAnyVersion)
        {
          // Allow different versions to work together
          bValid = true;
        }
        else if (versionHandlingValue == VersionHandling.AllowOlderVersion)
        {
          // AllowOlderVersion needs both required numbers. They stay at -1 unless the
          // four-argument constructor or the MajorVersion and MinorVersion setters supply them,
          // and in that case a mismatched version is rejected.
          if (requiredMajorVersion == -1 || requiredMinorVersion == -1)
          {
            bValid = false;
          }
          else
          {
            Version requiredVersion = VersionComparer.CreateVersion(requiredMajorVersion, requiredMinorVersion);
            Version licenseVersion = VersionComparer.CreateVersion(
              MajorVersionReader.GetMajorVersion(currentLicense),
              MinorVersionReader.GetMinorVersion(currentLicense));
            // The licence's own major and minor version is passed first and the required version
            // second. Swapping the arguments would change which side is expected to be the older
            // one.
            bValid = VersionChecker.IsCompatible(licenseVersion, requiredVersion);
          }
        }
        else
        {
          // Standard handling treats any version mismatch as invalid.
          bValid = false;
        }
      }
      else if (FlagChecker2.IsFlagSet(this, status, 4))
      { // This is an evaluation version of the license
        allowedEvaluationValue = true;
        // Flag 64 only counts inside the evaluation branch. An expired evaluation still reports
        // IsEvaluation as true, but the remaining days stay at -1.
        if (FlagChecker2.IsFlagSet(this, status, 64))
        {
          bValid = false;
          evaluationExpiredValue = true;
        }
        else
        {
          bValid = true;
          // Days are read only for an evaluation that has not expired, so -1 means no evaluation
          // count was taken.
          evaluationRemainingDaysValue = EvaluationDayCounter.GetRemainingDays(currentLicense);
        }
      }
      else if (FlagChecker2.IsFlagSet(this, status, 2))
      {
        // Flag 2 is only reached when none of the earlier flags matched. If no tested flag is set,
        // the result stays false.
        bValid = true;
      }

      // The activation check runs only for a licence that is already valid. Needing activation
      // does not make the result false; callers must check needsActivation separately.
      if (bValid)
      {
        // The computer ID here comes from the licence object, not from the computerID argument,
        // which only feeds the message.
        if (ActivationRequirement.IsActivationRequired(currentLicense, ComputerIdentity.GetComputerId(currentLicense)))
        {
          needsActivation = true;
          bValid = true;
        }
      }

      return bValid;
    }

    /// <summary>
    /// This routine will delete the saved activation and computer keys.
    /// </summary>
    public void DeleteKeys()
    {
      // The cached ActivationKey and ComputerKey values are not cleared here, so they keep
      // returning the old keys after deletion.
      LicenseKeyEraser.DeleteKeys(currentLicense);
    }

    /// <summary>
    /// Used to Get the activation key. The <c>QlmFloatingLicenseValidator.ValidateLicenseAtStartup</c> method
    /// must be called prior to accessing this property.
    /// </summary>
    public string ActivationKey
    {
      get
      {
        return activationKeyValue;
      }
    }

    /// <summary>
    /// Used to get the computer key. The <c>QlmFloatingLicenseValidator.ValidateLicenseAtStartup</c> method
    /// must be called prior to accessing this property.
    /// </summary>
    public string ComputerKey
    {
      get
      {
        return computerKeyValue;
      }
    }

    /// <summary>
    /// Used to get whether the license is an evaluation. The <c>QlmFloatingLicenseValidator.ValidateLicense</c> method
    /// must be called prior to accessing this property.
    /// </summary>
    public bool IsEvaluation
    {
      get
      {
        return allowedEvaluationValue;
      }
    }

    /// <summary>
    /// Used to get whether the license is an evaluation that has expired. The <c>QlmFloatingLicenseValidator.ValidateLicense</c> method
    /// must be called prior to accessing this property.
    /// </summary>
    public bool EvaluationExpired
    {
      get
      {
        return evaluationExpiredValue;
      }
    }

    /// <summary>
    /// Used to get the number of days remaining if the license is an
    /// evaluation license that has not expired. The <c>QlmFloatingLicenseValidator.ValidateLicense</c> 
    /// method must be called prior to accessing this property.
    /// </summary>
    public int EvaluationRemainingDays
    {
      get
      {
        return evaluationRemainingDaysValue;
      }
    }

    /// <summary>
    /// Returns the QLM license object that was passed to the constructor.
    /// </summary>
    public QlmLicense QlmLicense
    {
      get
      {
        return currentLicense;
      }
      set
      {
        // Replacing the licence does not reset the cached keys or the evaluation state, which stay
        // until the next validation.
        currentLicense = value;
      }
    }

    /// <summary>
    /// Indicated with an underlying boolean value true if you want to allow different versions to work together or 
    /// false otherwise.
    /// </summary>
    public bool AllowDifferentVersions
    {
      get
      {
        // Only AllowAnyVersion reads as true. An instance set to AllowOlderVersion therefore
        // reports false here.
        bool bRet = (versionHandlingValue == VersionHandling.AllowAnyVersion);
        return bRet;
      }
      set
      {
        // Setting this property always replaces the current mode. Assigning false to an instance
        // in AllowOlderVersion mode switches it to Standard.
        versionHandlingValue = value ? VersionHandling.AllowAnyVersion : VersionHandling.Standard;
      }
    }

    /// <summary>
    /// Required major version.  This is used when checking the version of the license.
    /// </summary>
    public int MajorVersion
    {
      get
      {
        return requiredMajorVersion;
      }
      set
      {
        requiredMajorVersion = value;
      }
    }

    /// <summary>
    /// Required minor version.  This is used when checking the version of the license.
    /// </summary>
    public int MinorVersion
    {
      get
      {
        return requiredMinorVersion;
      }
      set
      {
        requiredMinorVersion = value;
      }
    }

    private bool IsBitFlagSet(int value, int flag)
    {
      bool bRet = false;
      if ((value & flag) == value ||
        (value & flag) == flag)
      {
        bRet = true;
      }
      else
      {
        bRet = false;
      }
      return bRet;
    }
  }
}
