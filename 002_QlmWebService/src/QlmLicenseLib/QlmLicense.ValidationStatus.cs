// Written for part 002: QlmLicense.eValidationStatus, the names under which the licence server
// (QlmLicenseServiceRest.MultipleActivations.cs) tests the flags of QlmLicense.GetStatus(); no copy holds it. Where the library's
// ELicenseStatus has the same flag it takes its value (key invalid, key for another product, wrong version, expired).
// The library sets no flag for a key expiring after the release date, a maintenance renewal after the release date or
// an expired maintenance plan: those three take bits above ELicenseStatus's, which GetStatus() never returns.
using MelleVio;

namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        public enum eValidationStatus
        {
            STATUS_KEY_INVALID = ELicenseStatus.EKeyInvalid,
            STATUS_LICENSE_NOT_LISTED = ELicenseStatus.EKeyProductInvalid,
            STATUS_WRONG_VERSION = ELicenseStatus.EKeyVersionInvalid,
            STATUS_LICENSE_EXPIRED = ELicenseStatus.EKeyExpired,
            STATUS_KEY_EXPIRES_AFTER_RELEASE_DATE = 0x10000,
            STATUS_MAINTENANCE_RENEWAL_AFTER_RELEASE_DATE = 0x20000,
            STATUS_MAINTENANCE_EXPIRED = 0x40000
        }
    }
}
