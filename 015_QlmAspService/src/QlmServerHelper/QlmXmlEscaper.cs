namespace QlmServerHelper
{
    /// <summary>
    /// Minimal XML escaper for identity-derived strings written into the QLM
    /// sync <c>&lt;Metadata&gt;</c> envelope. Inputs come from the QLM server's
    /// stored access records (machineId, windowsId) and the requesting peer's
    /// URL — all of which can carry XML-significant characters
    /// (<c>&lt;</c>, <c>&gt;</c>, <c>&amp;</c>, <c>'</c>, <c>"</c>) and would
    /// otherwise produce malformed XML on the wire.
    /// </summary>
    /// <remarks>
    /// Replaces only the five XML-reserved characters per the
    /// XML 1.0 specification (https://www.w3.org/TR/xml/#syntax).
    /// Other characters (unicode, control) are left untouched — those
    /// need transport-level encoding, not XML escape semantics.
    /// </remarks>
    public static class QlmXmlEscaper
    {
        /// <summary>
        /// Null or empty input is returned unchanged, so null stays null.
        /// </summary>
        public static string Escape(string str)
        {
            if (string.IsNullOrEmpty(str)) return str;
            return str
                .Replace("&",  "&amp;")   // ampersand first to avoid double-escaping downstream entities
                .Replace("<",  "&lt;")
                .Replace(">",  "&gt;")
                .Replace("\"", "&quot;")
                .Replace("'",  "&apos;");
        }
    }
}
