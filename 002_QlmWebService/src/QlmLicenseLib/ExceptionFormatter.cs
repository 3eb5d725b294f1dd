namespace QlmLicenseLib
{
    /// <summary>
    /// Written from its callers (DynamicLoader), no library file holds it: the text of an exception that the
    /// library logs or appends to an error message, its message, as the plain copies of these classes write it
    /// (e.g. 006 IsCommonStore: <c>exc.Message</c>).
    /// </summary>
    internal static class ExceptionFormatter
    {
        internal static string GetExceptionText(System.Exception ex)
        {
            return ex == null ? string.Empty : ex.Message;
        }
    }
}
