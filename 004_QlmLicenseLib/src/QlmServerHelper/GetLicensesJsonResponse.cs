/*
 * JSON envelope for a paged license listing: a metadata block with paging counters and an optional
 * error, plus an untyped data payload.
 */
using QlmLicenseLib;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace QlmServerHelper
{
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
        /// Left out of the written JSON when null, so a successful response carries no error key.
        /// </summary>
        [JsonPropertyName("error")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string Error { get; set; }
    }
}
