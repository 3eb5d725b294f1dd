/*
 * Returns a new SecureString of eight fixed characters. EncodedKeyProvider.GetCachedSecureKey uses
 * it as the third of its three parts.
 */
using System.Security;

namespace QlmLicenseLib
{
	/// <summary>
	/// Encryption token 3.
	/// </summary>
	internal class ThirdPartBuilder
	{
		internal static SecureString BuildThirdPart()
		{
			SecureString Resource = new SecureString();

			Resource.AppendChar('K');
			Resource.AppendChar('e');
			Resource.AppendChar('y');
			Resource.AppendChar('P');
			Resource.AppendChar('a');
			Resource.AppendChar('r');
			Resource.AppendChar('t');
			Resource.AppendChar('3');

			return Resource;
		}
	}
}
