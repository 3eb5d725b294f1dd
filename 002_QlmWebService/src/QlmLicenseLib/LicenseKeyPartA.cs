/*
 * Builds a new SecureString by appending part A's characters one at a time, so each call returns a
 * fresh instance.
 */
using System.Security;

namespace QlmLicenseLib;

internal class LicenseKeyPartA
{
    internal static SecureString BuildPartA()
    {
        SecureString secureString = new SecureString();
        foreach (char ch in "<KEY_PART_A>")
            secureString.AppendChar(ch);
        return secureString;
    }
}
