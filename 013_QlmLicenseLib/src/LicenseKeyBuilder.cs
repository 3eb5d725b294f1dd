/*
 * Fills a new SecureString character by character from a fixed literal; SecretKeyHolder joins it
 * as the first of three parts.
 */
using System.Security;

internal class LicenseKeyBuilder
{
    internal static SecureString BuildLicenseKey()
    {
        SecureString key = new SecureString();
        foreach (char c in "LICENSE_KEY_PART_PLACEHOLDER")
        {
            key.AppendChar(c);
        }
        return key;
    }

    public LicenseKeyBuilder()
    {
    }
}
