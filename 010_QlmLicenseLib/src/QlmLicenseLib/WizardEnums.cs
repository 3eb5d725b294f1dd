// Written for part 010: the licence-library enums that the wizard names (QlmLicenseLib.FloatingDbFormat,
// EIncrementActivationCount, EActivationMethod) and that no file declares; their members are the ones it names, in
// the order it lists them (the numbers are guesses).
namespace QlmLicenseLib
{
    public enum FloatingDbFormat { Xml, MS_Access, MS_SQL }

    public enum EIncrementActivationCount { Always, NonCloudLicenses }

    public enum EActivationMethod { ActivationKey, AuthorizationCode, BasicAuthentication }
}
