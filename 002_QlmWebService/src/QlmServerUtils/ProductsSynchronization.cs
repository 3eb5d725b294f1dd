/*
 * Product synchronization states. Undefined is 0, which makes it the default value.
 */
namespace QlmServerUtils;

public enum ProductsSynchronization
{
    Undefined,
    Synchronized,
    NeedsUpload,
    NeedsDownload,
    PromptDownload,
}
