// The messages of the licence engine (LicenceManager) by the names it uses; no copy of MelleVioRes holds
// these names and the repository has no resource file. Written from the callers, as plain strings.
namespace MelleVio
{
    internal partial class MelleVioRes
    {
        internal const string EErrorGenericNotSupported = "The license key {0} is of type {1}, which is not supported.";
        internal const string EErrorLicense = "The license key {0} is not valid.";
        internal const string EErrorProductInvalid = "The license key {0} is not valid for this product.";
        internal const string EErrorVersion = "The license key {0} is not valid for this version.";
        internal const string EErrorComputer = "The license key {0} is not valid for this computer.";
        internal const string ELicenseExpired = "The license expired on {0}.";
        internal const string ELicenseActivationNeeded = "The license key {0} needs to be activated.";
        internal const string EErrorBadUsageRecord = "The usage record is not valid ({0}).";
        internal const string EErrorHardDriveClockWasSetBack = "The clock of this computer was set back. {0} cannot run. Set the clock to the current date to run {1}.";
        internal const string EErrorLicenseExpired = "The evaluation period of {0} days for {1} has expired ({2} days used).";
        internal const string ELicenseDemoExpiration = "This is an evaluation copy of {0}; it expires on {1}.";
        internal const string ELicenseDemo = "This is an evaluation copy of {0}.";
    }
}
