// Written for part 014: the error code 014's QlmMultiFactorAuthentication reports when the code's e-mail cannot be sent
// (QlmLicenseLib.QlmErrorConsts, in no part); its number is the library's EServerErrorCode of the same name where one
// stands, else a number of its own.
namespace QlmLicenseLib
{
    internal static class QlmErrorConsts
    {
        public enum ServerErrorCode { FailedToSendEmail = 1105 }
    }
}
