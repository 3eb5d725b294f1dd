/*
 * Shapes the JSON body of a GetLicenses reply: a metadata object for paging (next offset, batch
 * size, record count) and an untyped data payload.
 */
using System.Text.Json.Serialization;

namespace QlmServerHelper
{
    /// <summary>
    /// JSON envelope for a GetLicenses response.
    /// </summary>
    public class GetLicensesJsonResponse
    {
        [JsonPropertyName("metadata")]
        public GetLicensesJsonMetadata Metadata { get; set; }

        [JsonPropertyName("data")]
        public object Data { get; set; }
    }

    public class GetLicensesJsonMetadata
    {
        [JsonPropertyName("nextOffset")]
        public long NextOffset { get; set; }

        [JsonPropertyName("batchSize")]
        public int BatchSize { get; set; }

        [JsonPropertyName("recordCount")]
        public int RecordCount { get; set; }

        /// <summary>
        /// Omitted from the serialized output when null.
        /// </summary>
        [JsonPropertyName("error")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string? Error { get; set; }
    }
}
