/*
 * Returns a new SecureString spelling English, appended one character at a time;
 * LocaleEncodingProvider places it second, between the country and encoding pieces.
 */
using System.Security.Cryptography;
using System.Security;

class LanguageNamePart
{
#pragma warning disable CA1416
	internal static System.Security.SecureString GetLanguageName() {
		System.Security.SecureString value = new System.Security.SecureString();
		value.AppendChar('E');
		value.AppendChar('n');
		value.AppendChar('g');
		value.AppendChar('l');
		value.AppendChar('i');
		value.AppendChar('s');
		value.AppendChar('h');
		return value;
	}
#pragma warning restore CA1416
}
