namespace QlmServerHelper;

/// <summary>
/// Class for escaping and unescaping XML strings, preserving the actual values of the XML entities.
/// </summary>
public static class QlmXmlEscaper
{
  /// <summary>Escapes a string's XML entities so that they're entered as text, and preserved when retrieving the data.</summary>
  /// <param name="str">The string to escape.</param>
  /// <returns>The escaped string.</returns>
  public static string Escape(string str)
  {
    if (false == string.IsNullOrEmpty(str))
    {
      // CR, LF and tab become character references so a parser's whitespace normalization keeps
      // them. Null or empty input is returned unchanged.
      return str.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\r", "&#13;").Replace("\n", "&#10;").Replace("\t", "&#9;");
    }
    return str;
  }
}
