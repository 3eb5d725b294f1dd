// The text of QlmLicenseLib.Resources that QlmAdminLicense names and no copy of the class holds (there is no
// resource file in the repository), written from its name and callers as a plain string.
namespace QlmLicenseLib
{
    internal partial class Resources
    {
        internal static string WEBSERVICE_ERROR => "Error calling the license server's web service.";
    }
}
