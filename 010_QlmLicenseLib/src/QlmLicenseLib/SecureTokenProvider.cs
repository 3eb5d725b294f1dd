/*
 * Builds a secure string holding a fixed eight-character marker, one character per append;
 * LicenseSecrets converts it to plain text as the third value combined when deriving the cached
 * secret.
 */
namespace QlmLicenseLib
{
	internal class SecureTokenProvider
	{
		internal static System.Security.SecureString CreateSecureMarker()
		{
			System.Security.SecureString secureString = SecureStringFactory.vye();
			SecureStringAppender.vyi(secureString, 'E');
			SecureStringAppender.vyi(secureString, 'n');
			SecureStringAppender.vyi(secureString, 'c');
			SecureStringAppender.vyi(secureString, 'o');
			SecureStringAppender.vyi(secureString, 'd');
			SecureStringAppender.vyi(secureString, 'i');
			SecureStringAppender.vyi(secureString, 'n');
			SecureStringAppender.vyi(secureString, 'g');
			return secureString;
		}
	}
}
