/*
 * Builds a new SecureString by appending part B's characters one at a time, so each call returns a
 * fresh instance.
 */
using System.Security;

namespace QlmLicenseLib;

internal class LicenseKeyPartB
{
    internal static SecureString BuildPartB()
    {
        SecureString secureString = new SecureString();
        foreach (char ch in "<KEY_PART_B>")
            secureString.AppendChar(ch);
        return secureString;
    }
}
