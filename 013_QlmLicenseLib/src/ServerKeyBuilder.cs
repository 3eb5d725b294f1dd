/*
 * Builds a fresh SecureString from a fixed literal; SecretKeyHolder places it between the license
 * and product parts.
 */
using System.Security;

internal class ServerKeyBuilder
{
    internal static SecureString BuildServerKey()
    {
        SecureString key = new SecureString();
        foreach (char c in "SERVER_KEY_PART_PLACEHOLDER")
        {
            key.AppendChar(c);
        }
        return key;
    }

    public ServerKeyBuilder()
    {
    }
}
