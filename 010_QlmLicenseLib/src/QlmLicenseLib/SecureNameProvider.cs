/*
 * Builds a secure string holding a fixed seven-character label, appended one character at a time;
 * its plain text is the second of three values combined in LicenseSecrets.GetLicenseSecret.
 */
namespace QlmLicenseLib
{
	internal class SecureNameProvider
	{
		internal static System.Security.SecureString CreateSecureLabel()
		{
			System.Security.SecureString secureString = SecureStringFactory.vye();
			SecureStringAppender.vyi(secureString, 'E');
			SecureStringAppender.vyi(secureString, 'n');
			SecureStringAppender.vyi(secureString, 'g');
			SecureStringAppender.vyi(secureString, 'l');
			SecureStringAppender.vyi(secureString, 'i');
			SecureStringAppender.vyi(secureString, 's');
			SecureStringAppender.vyi(secureString, 'h');
			return secureString;
		}
	}
}
