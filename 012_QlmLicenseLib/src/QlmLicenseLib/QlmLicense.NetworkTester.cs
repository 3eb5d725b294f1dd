namespace QlmLicenseLib
{
    /// <summary>
    /// Members of QlmLicense that the network tester (012 CyreRen/NetworkTester.cs) calls and no copy holds.
    /// </summary>
    public partial class QlmLicense
    {
        /// <summary>Whether the tester's "use local address" option is on (set and read back by the window).</summary>
        public bool UseLocalAddress { get; set; }

        /// <summary>Whether the tester's "ignore system proxy" option is on (set and read back by the window).</summary>
        public bool IgnoreSystemProxy { get; set; }

        /// <summary>
        /// Reads the keys stored for this product. The licence key is the computer key where one is stored,
        /// else the activation key; all stay empty when nothing is stored.
        /// </summary>
        public bool GetLicenseKeys(string webServiceUrl, int productID, string productName, int majorVersion,
            ref string computerKey, ref string activationKey, ref string licenseKey)
        {
            bool ret = ReadKeys(ref activationKey, ref computerKey);
            licenseKey = string.IsNullOrEmpty(computerKey) ? activationKey : computerKey;
            return ret;
        }

        /// <summary>Fills licenseInfo from a licence server reply (the name the callers use for ParseResults).</summary>
        public bool GetLicenseInfo(string results, ref ILicenseInfo licenseInfo, ref string message)
        {
            return ParseResults(results, ref licenseInfo, ref message);
        }
    }
}
