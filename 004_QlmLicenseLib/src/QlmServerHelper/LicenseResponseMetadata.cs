using QlmLicenseLib;

namespace QlmServerHelper
{
    /// <summary>
    /// Plain paging metadata for license replies, with the same fields as GetLicensesJsonMetadata
    /// but without JSON name attributes.
    /// </summary>
    public class LicenseResponseMetadata
    {
        /// <summary>
        /// Used only when paging results to return the next key offset
        /// </summary>
        public long NextOffset { get; set; }

        /// <summary>
        /// Used to return the current batch record count requested
        /// </summary>
        public int BatchSize { get; set; }

        public int RecordCount { get; set; }

        /// <summary>
        /// Used when there is an error returned
        /// </summary>
        public string Error { get; set; }
    }
}
