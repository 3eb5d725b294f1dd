// Written for the build: the tray program's licence check (SysTrayFrm's constructor calls
// IsLicenseUtils.ValidateLicense), which no part holds. It validates the product's own licence through the library's
// QLM.Internal.LicenseCheck, from the keys stored on this computer and bound to the computer id it is given; with no
// key stored, or one that the check does not accept, it refuses and gives the check's message.
using System;

namespace GarmeFen
{
    public static class IsLicenseUtils
    {
        public static bool ValidateLicense(ref string activationKey, string computerId, ref string licenseExpiryDate, ref MelleVio.ELicenseType licenseType, ref string errorMessage)
        {
            try
            {
                QLM.Internal.LicenseCheck licenseCheck = new QLM.Internal.LicenseCheck(false, true, false);
                bool needsActivation = false;
                string message = string.Empty;
                bool valid = licenseCheck.ValidateLicenseAtStartup(computerId, QlmLicenseLib.ELicenseBinding.UserDefined, ref needsActivation, ref message);
                activationKey = licenseCheck.ActivationKey ?? string.Empty;
                if (licenseCheck.IsEvaluation)
                {
                    licenseType = MelleVio.ELicenseType.Evaluation;
                }
                errorMessage = message;
                return valid && !needsActivation;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }
    }
}
