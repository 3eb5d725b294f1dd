/*
 * Builds a new SecureString holding a fixed six-character value on every call; the method keeps no
 * state, and the caller owns the returned instance.
 */
using System.Runtime.CompilerServices;

namespace DorveTo
{
	internal class LicenseHelper
	{
		internal static System.Security.SecureString BuildKeyA()
		{
			System.Security.SecureString secureString = new System.Security.SecureString();
			secureString.AppendChar('C');
			secureString.AppendChar('a');
			secureString.AppendChar('n');
			secureString.AppendChar('a');
			secureString.AppendChar('d');
			secureString.AppendChar('a');
			return secureString;
		}
	}
}
