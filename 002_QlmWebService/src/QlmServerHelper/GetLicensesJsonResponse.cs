/*
 * Defines the JSON shape of a licenses listing reply: a metadata block with paging figures and an
 * optional error, and an untyped data payload, using System.Text.Json property names.
 */
using System.Text.Json.Serialization;

namespace QlmServerHelper;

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
	/// When Error is null, the "error" key is left out of the written JSON.
	/// </summary>
	[JsonPropertyName("error")]
	[JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
	public string Error { get; set; }
}
