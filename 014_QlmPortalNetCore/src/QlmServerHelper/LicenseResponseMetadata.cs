/*
 * Paging metadata and error text for a license response, with no JSON attributes.
 */
namespace QlmServerHelper
{
    public class LicenseResponseMetadata
    {
        public long NextOffset { get; set; }

        public int BatchSize { get; set; }

        public int RecordCount { get; set; }

        public string Error { get; set; }
    }
}
