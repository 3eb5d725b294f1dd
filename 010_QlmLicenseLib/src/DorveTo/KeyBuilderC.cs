/*
 * Returns a fixed eight-character value appended character by character to a new SecureString; the
 * method keeps no state, so every call allocates a fresh instance for the caller to dispose.
 */
using System.Runtime.CompilerServices;

namespace DorveTo
{
	internal class KeyBuilderC
	{
		internal static System.Security.SecureString BuildKeyC()
		{
			System.Security.SecureString secureString = new System.Security.SecureString();
			secureString.AppendChar('E');
			secureString.AppendChar('n');
			secureString.AppendChar('c');
			secureString.AppendChar('o');
			secureString.AppendChar('d');
			secureString.AppendChar('i');
			secureString.AppendChar('n');
			secureString.AppendChar('g');
			return secureString;
		}
	}
}
