namespace IsUtils;

/// <summary>
/// Enum for image embedding options.
/// </summary>
public enum ImagesEmbedding
{
    /// <summary>
    /// The Description text is what a user sees, so it can change freely; the numeric values are
    /// the stored choice.
    /// </summary>
    [System.ComponentModel.Description("Inline Base64")]
    InlineBase64 = 0,

    [System.ComponentModel.Description("Inline Content-Id")]
    InlineContentId = 1,
}
