/*
 * Returns a new SecureString of eight fixed characters. EncodedKeyProvider.GetCachedSecureKey uses
 * it as the first of its three parts.
 */
using System.Security;

namespace QlmLicenseLib
{
	/// <summary>
	/// Encryption token 1.
	/// </summary>
	internal class FirstPartBuilder
	{
		internal static SecureString BuildFirstPart()
		{
			SecureString Resource = new SecureString();

			Resource.AppendChar('K');
			Resource.AppendChar('e');
			Resource.AppendChar('y');
			Resource.AppendChar('P');
			Resource.AppendChar('a');
			Resource.AppendChar('r');
			Resource.AppendChar('t');
			Resource.AppendChar('1');

			return Resource;
		}
	}
}
