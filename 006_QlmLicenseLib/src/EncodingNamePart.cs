/*
 * Returns a new SecureString spelling Encoding, appended one character at a time;
 * LocaleEncodingProvider joins it last, after the country and language pieces.
 */
using System.Security.Cryptography;
using System.Security;

class EncodingNamePart
{
#pragma warning disable CA1416
	internal static System.Security.SecureString GetEncodingName() {
		System.Security.SecureString value = new System.Security.SecureString();
		value.AppendChar('E');
		value.AppendChar('n');
		value.AppendChar('c');
		value.AppendChar('o');
		value.AppendChar('d');
		value.AppendChar('i');
		value.AppendChar('n');
		value.AppendChar('g');
		// Each call returns a fresh instance.
		return value;
	}
#pragma warning restore CA1416
}
