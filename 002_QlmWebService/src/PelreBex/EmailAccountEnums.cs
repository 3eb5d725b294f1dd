/*
 * Email provider choices and image embedding modes; Description attributes supply the modes'
 * display text.
 */
using System.ComponentModel;

namespace PelreBex;

public enum EmailAccountProvider
{
    Outlook,
    Smtp,
    MicrosoftGraphApi,
    GmailApi
}

public enum ImagesEmbedding
{
    [Description("Inline Base64")]
    InlineBase64,
    [Description("Inline Content-Id")]
    InlineContentId
}
