/*
 * Returns a new SecureString spelling Canada, appended one character at a time;
 * LocaleEncodingProvider joins it first, ahead of the language and encoding pieces.
 */
using System.Security.Cryptography;
using System.Security;

class CountryNamePart
{
#pragma warning disable CA1416
	internal static System.Security.SecureString GetCountryName() {
		System.Security.SecureString value = new System.Security.SecureString();
		value.AppendChar('C');
		value.AppendChar('a');
		value.AppendChar('n');
		value.AppendChar('a');
		value.AppendChar('d');
		value.AppendChar('a');
		return value;
	}
#pragma warning restore CA1416
}
