// Written for the build (no part declares it; the portal's MFA pages and 014's QlmMultiFactorAuthentication name
// it): the second-factor methods of a log-on. Email and SMS combine as flags (EmailOrSms); the callers spell some
// members two ways (SMS/Sms, Microsoft_Authenticator/Authenticator, the QR-code set-up of the authenticator).
using System;

namespace QlmLicenseLib
{
    [Flags]
    public enum AuthMethod
    {
        None = 0,
        Email = 1,
        SMS = 2,
        Sms = SMS,
        EmailOrSms = Email | SMS,
        Microsoft_Authenticator = 4,
        Authenticator = Microsoft_Authenticator,
        QRCode = Microsoft_Authenticator,
        SocialMedia = 8,
    }
}
