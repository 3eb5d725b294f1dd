// Written for the build: ValidateCustomerLicense calls ValidateResult, which no piece holds. It validates the
// portal's client access licences (the server's CSV of activation and computer keys) through the library's
// QLM.Internal.LicenseCheck.ValidatePortalCALs for this system, and hands back the keys that validated.
using System.Collections.Generic;
using QLM.Internal;
using QlmLicenseLib;

namespace QlmPortalNetCore
{
    public partial class QlmPortalApp
    {
        internal bool ValidateResult(LicenseCheck licenseCheck, string calKeys, string computerID, out bool needsActivation, out string validatedKeys, out string returnMsg)
        {
            List<ILicenseInfo> licenses = LicenseCheck.ConvertPortalUserLicensesFromCsvToList(calKeys);
            bool valid = licenseCheck.ValidatePortalCALs(licenses, computerID, out int numLicenses, out needsActivation, out string keysToReactivate, out returnMsg);
            validatedKeys = LicenseCheck.ConvertPortalUserLicensesFromListToCsv(licenses, true);
            if (valid)
                maxConcurrentUsers = numLicenses;
            return valid;
        }
    }
}
