/*
 * Builds a new SecureString by appending part C's characters one at a time, so each call returns a
 * fresh instance.
 */
using System.Security;

namespace QlmLicenseLib;

internal class LicenseKeyPartC
{
    internal static SecureString BuildPartC()
    {
        SecureString secureString = new SecureString();
        foreach (char ch in "<KEY_PART_C>")
            secureString.AppendChar(ch);
        return secureString;
    }
}
