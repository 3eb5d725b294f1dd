/*
 * A plain holder for the same paging figures and error text as the JSON metadata, without
 * serialization attributes.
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
