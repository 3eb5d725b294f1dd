/*
 * Returns a new SecureString of eight fixed characters. EncodedKeyProvider.GetCachedSecureKey uses
 * it as the second of its three parts.
 */
using System.Security;

namespace QlmLicenseLib
{
	/// <summary>
	/// Encryption token 2.
	/// </summary>
	internal class SecondPartBuilder
	{
		internal static SecureString BuildSecondPart()
		{
			SecureString Resource = new SecureString();

			Resource.AppendChar('K');
			Resource.AppendChar('e');
			Resource.AppendChar('y');
			Resource.AppendChar('P');
			Resource.AppendChar('a');
			Resource.AppendChar('r');
			Resource.AppendChar('t');
			Resource.AppendChar('2');

			return Resource;
		}
	}
}
