namespace QlmServerHelper
{
    /// <summary>
    /// Escapes the XML special characters of a text value.
    /// </summary>
    public static class QlmXmlEscaper
    {
        public static string Escape(string str)
        {
            if (string.IsNullOrEmpty(str))
                return str;

            // "&" is replaced first. Doing it later would turn the "&" of the entities already
            // added into "&amp;".
            return str.Replace("&", "&amp;")
                      .Replace("<", "&lt;")
                      .Replace(">", "&gt;")
                      .Replace("\"", "&quot;")
                      .Replace("'", "&apos;");
        }
    }
}
