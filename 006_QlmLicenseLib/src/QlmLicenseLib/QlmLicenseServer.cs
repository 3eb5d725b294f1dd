namespace QlmLicenseLib
{
}
