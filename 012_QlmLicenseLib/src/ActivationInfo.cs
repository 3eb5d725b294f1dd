/*
 * Groups a product's code, name and version as public, writable fields.
 */
using System.Security.Cryptography;


using QlmAspService;

internal class ActivationInfo
{
    public string ProductName;
    public string ProductVersion;
    public string ProductCode;

    /// <summary>
    /// Takes the code first, which differs from the order the fields are declared in.
    /// </summary>
    public ActivationInfo(string productCode, string productName, string productVersion)
    {
        ProductName = productName;
        ProductVersion = productVersion;
        ProductCode = productCode;
    }
}
