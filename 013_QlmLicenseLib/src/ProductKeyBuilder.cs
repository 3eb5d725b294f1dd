/*
 * Builds a fresh SecureString from a fixed literal, one AppendChar per character; SecretKeyHolder
 * appends it last.
 */
using System.Security;

internal class ProductKeyBuilder
{
    internal static SecureString BuildProductKey()
    {
        SecureString key = new SecureString();
        foreach (char c in "PRODUCT_KEY_PART_PLACEHOLDER")
        {
            key.AppendChar(c);
        }
        return key;
    }

    public ProductKeyBuilder()
    {
    }
}
