/*
 * Turns parameter dictionaries into request text: form-url-encoded query strings, key-aliased
 * copies of a payload, and JSON object text. Each method is static and independent, and none of
 * them changes the dictionary it is given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

internal static partial class JsonSerialization {
  internal sealed partial class FormEncoder : ApiRequestBase {
    /// <summary>
    /// Returns an empty string for null or empty input. Entries with a null value are skipped
    /// entirely, and `first` makes sure `&amp;` only goes between pairs that are actually written.
    /// </summary>
    static string ToFormUrlEncoded(IDictionary<string, object> data) {
      if (data == null || data.Count == 0) return string.Empty;

      var builder = new StringBuilder();
      var first   = true;

      foreach (var entry in data) {
        if (entry.Value == null) continue;

        // A non-empty int[] becomes one pair per element with the key repeated; for example
        // {"ids": [3,5]} gives "ids=3&ids=5". An empty int[] falls to the IEnumerable branch and
        // becomes a bare "ids=".
        if (entry.Value is int[] list && list.Length > 0) {
          foreach (var item in list) {
            if (!first) builder.Append('&');
            first = false;
            builder.Append(Uri.EscapeDataString(entry.Key ?? string.Empty));
            builder.Append('=');
            builder.Append(item.ToString());
          }
        } else {
          if (!first) builder.Append('&');
          first = false;
          builder.Append(Uri.EscapeDataString(entry.Key ?? string.Empty));
          builder.Append('=');

          if (entry.Value is string text) {
            builder.Append(Uri.EscapeDataString(text));
          } else if (entry.Value is DateTime dateTime) {
            // Uses the round-trip "O" format with the invariant culture, so the output does not
            // depend on the machine's locale.
            builder.Append(Uri.EscapeDataString(dateTime.ToString("O", CultureInfo.InvariantCulture)));
          } else if (entry.Value is bool booleanValue) {
            builder.Append(booleanValue ? StringTable.Get(47050) : StringTable.Get(46825));
          } else if (entry.Value is System.Collections.IEnumerable enumerable && !(entry.Value is string)) {
            var pieces = new List<string>();
            foreach (var item in enumerable) pieces.Add(item?.ToString() ?? string.Empty);
            // Items are joined with commas before escaping, so the commas go out as %2C.
            if (pieces.Count > 0) builder.Append(Uri.EscapeDataString(string.Join(",", pieces)));
          } else {
            builder.Append(Uri.EscapeDataString(entry.Value.ToString() ?? string.Empty));
          }
        }
      }

      return builder.ToString();
    }

    static IDictionary<string, object> NormalizeParameters(IDictionary<string, object> payload, string host) {
      // Null or empty input comes back as the same instance, not a copy.
      if (payload == null || payload.Count == 0) return payload;

      var aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
      aliases[StringTable.Get(45263)] = StringTable.Get(44098);
      aliases[StringTable.Get(44123)] = StringTable.Get(44098);
      aliases[StringTable.Get(44113)] = StringTable.Get(44135);
      aliases[StringTable.Get(44060)] = StringTable.Get(44498);
      aliases[StringTable.Get(44416)] = StringTable.Get(42822);
      aliases[StringTable.Get(42842)] = StringTable.Get(42860);
      aliases[StringTable.Get(42849)] = StringTable.Get(42873);
      aliases[StringTable.Get(42864)] = StringTable.Get(42754);
      aliases[StringTable.Get(42799)] = StringTable.Get(42791);

      var copy    = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

      foreach (var entry in payload) {
        // Alias lookup ignores case. Two aliases map to the same target key, so if both are
        // present, the one enumerated last wins.
        var key = aliases.TryGetValue(entry.Key, out var translated) ? translated : entry.Key;

        // The check uses the original key. An empty int[] is stored as null, the same as a null
        // value.
        if (string.Equals(entry.Key, "deactivationKey", StringComparison.OrdinalIgnoreCase) &&
            (entry.Value == null || entry.Value is int[] intArray && intArray.Length == 0)) {
          copy[key] = null;
          continue;
        }

        copy[key] = entry.Value;
      }

      return copy;
    }

    static string ToJson(IDictionary<string, object> data) {
      // A null dictionary yields a fixed string-table value instead of an object.
      if (data == null) return StringTable.Get(42110);

      var builder = new StringBuilder();
      var first   = true;

      builder.Append('{');

      foreach (var entry in data) {
        if (!first) builder.Append(',');
        first = false;
        builder.Append('"');
        // Keys and values are passed through helper calls, and the key/value separator comes from
        // the string table.
        builder.Append(ProjectManager.TokenizeObjectMembers(entry.Key ?? string.Empty));
        builder.Append('"');
        builder.Append(StringTable.Get(41991));
        builder.Append(FontResizeOnChangeHandler.ToStringEX(entry.Value));
      }

      builder.Append('}');

      return builder.ToString();
    }
  }
}
