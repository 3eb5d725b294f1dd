// The namespace QlmLicenseEncyrption, which the *NamePart.cs files and LocaleEncodingProvider.cs of this part name
// in a using directive and take nothing from: it stands nowhere else, so it is declared here.
namespace QlmLicenseEncyrption
{
}
