/*
 * Holds the state shared by every part of LicenseCheck: feature and product-limit bit constants,
 * the main QlmLicense object, cached activation and computer keys, the result flags each
 * validation run resets and sets, and static caches for the hardware ID and redirector URL. No
 * logic runs here; values change only through methods and setters in the other parts.
 */
using System;
using QlmLicenseLib;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        /// <summary>
        /// These are the same values the Is…FeatureEnabled helpers pass to IsFeatureEnabledEx for
        /// feature set 0.
        /// </summary>
        internal const int CoreFeatureFlag = 1;
        internal const int EnterpriseFeatureFlag = 2;
        internal const int DocsFeatureFlag = 4;
        internal const int AdvancedFeatureFlag = 8;
        internal const int ExtendedFeatureFlag = 16;
        /// <summary>
        /// Bit n stands for a limit of n products; GetMaxProducts checks these in feature set 1
        /// from lowest upward.
        /// </summary>
        internal const int ProductLimitBit1 = 1;
        internal const int ProductLimitBit2 = 2;
        internal const int ProductLimitBit3 = 4;
        internal const int ProductLimitBit4 = 8;
        internal const int ProductLimitBit5 = 16;

        internal QlmLicense qlmLicense = null;
        // Private variables used by functions
        private string _licenseKeyUsed = string.Empty;
        private string activationKey = string.Empty;
        private string computerKey = string.Empty;
        private string _installID = string.Empty;
        private string _configFile = string.Empty;
        private bool _isEvalMode = false;
        private bool _isSubscriptionMode = false;
        private DateTime _simulatedDateTime = DateTime.MinValue;
        private bool bLicExpired = false;
        private bool wrongProductVersion = false;
        private bool _isLicenseKeyAvail = true;
        private bool _bNoLicenseKeyFound = false;
        // Return value of function calls
        private int m_iTimeCounter = -1;

        /// <summary>
        /// IsRevokedKey compares candidates against these entries ignoring case, after stripping
        /// dashes from the candidate.
        /// </summary>
        private string[] RevokedKeys = new string[] { "ENSA070R00G3HJKM8P9Q318MBKU7XE9INM9XGVY", "EPUR0T0E00K1EM3N8Q5S3P7ENIHH5ETXFYAA2", "EKSN0Q0100G1EH3J8MDP335FRBPAW8BU8YH3DFPQ3N", "EKSN0Q0100G1EH3J8MDP3C5FRBRWDP5A5TFUE4RWXF", "EKSN0Q0100G1EH3J8MDP3C5FRCFQJZSKV9RRSI683E", "ENR90D0A00G3HJKM8P913Q5HI7NXWWGNV2GNGW61", "ENTQ0S0E00J1EK3M8P5R3I6ZJ8PUEKPFR665V", "EWJY0G0100T1EU3V8XDZ3C5FHATBGBQKNTIX59A2TS", "BNRC0D0Q00G3HJKM8P91319KQ5DS2E6KYN7ITAH", "BNR10B0100G3HJKM8P9Q319PXAJW4I8EE4C2PMX", "BNQ1040100G3HJKM8P91319TIDIM844NM378VX9", "BNR20C0100G3HJKM8P9Q319B47SUYCXFNBFYU4UG00F001000FFFF00F07030500C1F63J9FV8J28P42SQNGS" };

        private System.Threading.Timer _timer;
        private string __versionNumber = "6.0.00";  // QlmLicenseLib Version 6.0.0
        /// <summary>
        /// The result is 86,400,000 ms, which still fits in an int.
        /// </summary>
        private int TimerPeriod = 1000 * 3600 * 24; // 1000 milliseconds in second * 3600 seconds (1 hr) * 24 (1 day) => = Daily
        /// <summary>
        /// Static, so the hardware ID computed by GetComputerID is shared by every instance in the
        /// process.
        /// </summary>
        private static string _hwid = string.Empty; 
        private static string __redirectUrl = string.Empty;
		private QlmLicenseLib.EServerErrorCode _eServerErrorCode = QlmLicenseLib.EServerErrorCode.NoError;
		private string _sServerMessage = string.Empty;
		private QlmLicenseLib.ILicenseInfo _licenseInfo = new QlmLicenseLib.LicenseInfo();
    }
}
