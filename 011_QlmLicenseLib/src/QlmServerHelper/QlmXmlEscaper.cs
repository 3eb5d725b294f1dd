using System;

namespace QlmServerHelper
{
    /// <summary>
    /// Centralized XML entity escaping for QLM API responses.
    /// </summary>
    public static class QlmXmlEscaper
    {
        /// <summary>
        /// Escapes XML special characters in the provided string.
        /// Handles ampersand, less-than, greater-than, single-quote, and double-quote entities.
        /// </summary>
        /// <param name="str">The string to escape</param>
        /// <returns>The escaped string, or the original string if null/empty</returns>
        public static string Escape(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }

            return str.Replace("&", "&amp;")
                      .Replace("<", "&lt;")
                      .Replace(">", "&gt;")
                      .Replace("'", "&apos;")   // Single quote (apostrophe)
                      .Replace("\"", "&quot;"); // Double quote
        }
    }
}
