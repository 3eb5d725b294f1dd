// The texts of QlmLicenseLib.Resources that QlmAdminLicense and LockFile name and no copy of the class holds (there
// is no resource file in the repository), written from their names and callers as plain strings.
namespace QlmLicenseLib
{
    internal partial class Resources
    {
        internal static string WEBSERVICE_ERROR => "Error calling the license server's web service.";
        internal static string ServerBusyPleaseTryAgain => "The server is busy. Please try again.";
    }
}
