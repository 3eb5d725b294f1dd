/*
 * Builds a fixed seven-character value into a new SecureString, one character at a time; nothing
 * is cached, so each call returns a separate instance that the caller owns and should dispose.
 */
using System.Runtime.CompilerServices;

namespace DorveTo
{
	internal class KeyBuilderB
	{
		internal static System.Security.SecureString BuildKeyB()
		{
			System.Security.SecureString secureString = new System.Security.SecureString();
			secureString.AppendChar('E');
			secureString.AppendChar('n');
			secureString.AppendChar('g');
			secureString.AppendChar('l');
			secureString.AppendChar('i');
			secureString.AppendChar('s');
			secureString.AppendChar('h');
			return secureString;
		}
	}
}
