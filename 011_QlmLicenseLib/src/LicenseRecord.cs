/// <summary>
/// Object to hold license details
/// </summary>
internal class LicenseRecord
{
    /// <summary>
    /// These public fields are mutable. The constructor stores its arguments exactly as given, with
    /// no null or format checks.
    /// </summary>
    public string LicenseKey;
    public string ProductCode;
    public string ComputerId;

    /// <summary>
    /// Class constructor
    /// </summary>
    /// <param name="licenseKey">License key</param>
    /// <param name="productCode">Product code</param>
    /// <param name="computerId">Computer identifier</param>
    public LicenseRecord(string licenseKey, string productCode, string computerId)
    {
        LicenseKey = licenseKey;
        ProductCode = productCode;
        ComputerId = computerId;
    }
}
