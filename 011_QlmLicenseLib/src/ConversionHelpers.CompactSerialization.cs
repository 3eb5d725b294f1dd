/*
 * Three private variants turn one object into JSON-style text: null, string, bool, number,
 * date/time, dictionary, sequence and, in two of them, a fallback to quoted ToString text. Each
 * variant only chooses the top-level shape; every nested key value, element or property value goes
 * through JsonValueFormatter.Format, not back into the same variant. The variants differ in their
 * string-table entries and in which cases they handle: only SerializeValue2 writes enums as
 * numbers, and SerializeValueCompact has no reflection step, so plain objects come out as quoted
 * ToString text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

#nullable disable
internal static partial class ConversionHelpers
{
  internal sealed partial class DefaultJsonSerializer : ConversionHelpers.IJsonSerializer
  {
    /// <summary>
    /// Order of the type tests matters: string is tested before IEnumerable, and both dictionary
    /// kinds before IEnumerable, since dictionaries and strings are also enumerable and would
    /// otherwise come out as arrays. Null is handled first, so a.GetType() below never sees null.
    /// </summary>
    private static string SerializeValue2(object a)
    {
      if (a == null)
        return StringTable.Lookup(148004);
      if (a is string str)
        return StringTable.Lookup(148010) + JsonStringEscaper.Escape(str) + StringTable.Lookup(148010);
      if (a is bool flag)
        return flag ? StringTable.Lookup(148115) : StringTable.Lookup(148019);
      // Numbers use the invariant culture, so 1.5 gives 1.5 under any current culture, never 1,5;
      // sbyte, ushort and char are not listed and reach the final quoted fallback.
      if (a is int || a is long || a is short || a is byte || a is uint || a is ulong || a is Decimal || a is Double || a is float)
        return Convert.ToString(a, CultureInfo.InvariantCulture);
      if (a is DateTime dateTime)
        return StringTable.Lookup(148010) + dateTime.ToString(StringTable.Lookup(148126), CultureInfo.InvariantCulture) + StringTable.Lookup(148010);
      // Enums are written as their underlying value widened to Int64, so a member with value 3
      // comes out unquoted as 3.
      if (ArrayTypes.IsEnumType(a.GetType()))
        return Convert.ToInt64(a).ToString(CultureInfo.InvariantCulture);
      // A generic string-keyed dictionary is handed to HeaderLookup.FormatDictionary; a
      // Dictionary<string, object> also implements IDictionary, so this test must stay ahead of
      // the non-generic one.
      if (a is IDictionary<string, object> dictionary)
        return HeaderLookup.FormatDictionary(dictionary);
      if (a is IDictionary map)
      {
        StringBuilder builder = new StringBuilder();
        builder.Append('{');
        // The first flag puts a comma before every entry but the first, so an empty map gives {}
        // and two entries give {k1:v1,k2:v2} in the enumerator's order.
        bool first = true;
        IDictionaryEnumerator enumerator = map.GetEnumerator();
        try
        {
          while (enumerator.MoveNext())
          {
            DictionaryEntry entry = (DictionaryEntry) enumerator.Current;
            if (!first)
              builder.Append(',');
            first = false;
            // Keys pass through Convert.ToString with no culture argument, so a numeric key
            // follows the current culture, unlike numeric values.
            builder.Append('"').Append(JsonStringEscaper.Escape(Convert.ToString(entry.Key))).Append(StringTable.Lookup(148124));
            builder.Append(JsonValueFormatter.Format(entry.Value));
          }
        }
        finally
        {
          (enumerator as IDisposable)?.Dispose();
        }
        builder.Append('}');
        return builder.ToString();
      }
      if (a is IEnumerable enumerable && !(a is string))
      {
        StringBuilder builder = new StringBuilder();
        builder.Append('[');
        bool first = true;
        // For a list holding 1 and "a", this yields [ then Format(1), a comma, Format("a"), then
        // ]; an empty sequence gives [].
        foreach (object item in enumerable)
        {
          if (!first)
            builder.Append(',');
          first = false;
          builder.Append(JsonValueFormatter.Format(item));
        }
        builder.Append(']');
        return builder.ToString();
      }
      Type type = a.GetType();
      // Only reference types reach the reflection step; structs, and classes without public
      // instance properties, drop to the quoted ToString fallback.
      if (type.IsClass && !type.IsPrimitive && type != typeof(string))
      {
        PropertyInfo[] properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
        if (properties.Length != 0)
        {
          StringBuilder builder = new StringBuilder();
          builder.Append('{');
          bool first = true;
          foreach (PropertyInfo property in properties)
          {
            // Write-only properties are skipped without a comma, because the first flag is only
            // cleared once an entry is written.
            if (!property.CanRead)
              continue;
            object value;
            try
            {
              // An indexer has no argument here and throws, as does any getter that fails; the
              // catch skips such a property entirely, so no key appears for it.
              value = property.GetValue(a);
            }
            catch
            {
              continue;
            }
            if (!first)
              builder.Append(',');
            first = false;
            builder.Append('"').Append(JsonStringEscaper.Escape(property.Name)).Append(StringTable.Lookup(148124));
            builder.Append(JsonValueFormatter.Format(value));
          }
          builder.Append('}');
          return builder.ToString();
        }
      }
      // The fallback quotes and escapes ToString, so for example a struct or an sbyte still comes
      // out as a string literal.
      return StringTable.Lookup(148010) + JsonStringEscaper.Escape(a.ToString()) + StringTable.Lookup(148010);
    }

    /// <summary>
    /// Same flow as SerializeValue2 but with no enum branch: an enum is not a class, so it reaches
    /// the final fallback and is written as its quoted name text.
    /// </summary>
    private static string SerializeValueNoTypes(object a)
    {
      if (a == null)
        return StringTable.Lookup(146210);
      if (a is string str)
        return StringTable.Lookup(146225) + JsonStringEscaper.Escape(str) + StringTable.Lookup(146225);
      if (a is bool flag)
        return flag ? StringTable.Lookup(146351) : StringTable.Lookup(146204);
      if (a is int || a is long || a is short || a is byte || a is uint || a is ulong || a is Decimal || a is Double || a is float)
        return Convert.ToString(a, CultureInfo.InvariantCulture);
      if (a is DateTime dateTime)
        return StringTable.Lookup(146225) + dateTime.ToString(StringTable.Lookup(145994), CultureInfo.InvariantCulture) + StringTable.Lookup(146225);
      if (a is IDictionary<string, object> dictionary)
        return HeaderLookup.FormatDictionary(dictionary);
      if (a is IDictionary map)
      {
        StringBuilder builder = new StringBuilder();
        builder.Append('{');
        bool first = true;
        IDictionaryEnumerator enumerator = map.GetEnumerator();
        try
        {
          while (enumerator.MoveNext())
          {
            DictionaryEntry entry = (DictionaryEntry) enumerator.Current;
            if (!first)
              builder.Append(',');
            first = false;
            // The separator after each key comes from this variant's own string-table entry, the
            // same entry used for property names below.
            builder.Append('"').Append(JsonStringEscaper.Escape(Convert.ToString(entry.Key))).Append(StringTable.Lookup(144356));
            builder.Append(JsonValueFormatter.Format(entry.Value));
          }
        }
        finally
        {
          (enumerator as IDisposable)?.Dispose();
        }
        builder.Append('}');
        return builder.ToString();
      }
      if (a is IEnumerable enumerable && !(a is string))
      {
        StringBuilder builder = new StringBuilder();
        builder.Append('[');
        bool first = true;
        foreach (object item in enumerable)
        {
          if (!first)
            builder.Append(',');
          first = false;
          builder.Append(JsonValueFormatter.Format(item));
        }
        builder.Append(']');
        return builder.ToString();
      }
      Type type = a.GetType();
      if (type.IsClass && !type.IsPrimitive && type != typeof(string))
      {
        // Reflection covers public instance properties only; fields and static members never
        // appear in the output.
        PropertyInfo[] properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
        if (properties.Length != 0)
        {
          StringBuilder builder = new StringBuilder();
          builder.Append('{');
          bool first = true;
          foreach (PropertyInfo property in properties)
          {
            if (!property.CanRead)
              continue;
            object value;
            try
            {
              value = property.GetValue(a);
            }
            catch
            {
              continue;
            }
            if (!first)
              builder.Append(',');
            first = false;
            builder.Append('"').Append(JsonStringEscaper.Escape(property.Name)).Append(StringTable.Lookup(144356));
            builder.Append(JsonValueFormatter.Format(value));
          }
          builder.Append('}');
          return builder.ToString();
        }
      }
      // Anything not matched above, including enums and structs, is written as quoted, escaped
      // ToString text.
      return StringTable.Lookup(146225) + JsonStringEscaper.Escape(a.ToString()) + StringTable.Lookup(146225);
    }

    /// <summary>
    /// Like the other variants up to sequences, but with neither an enum branch nor reflection over
    /// properties.
    /// </summary>
    private static string SerializeValueCompact(object a)
    {
      if (a == null)
        return StringTable.Lookup(144675);
      if (a is string str)
        return StringTable.Lookup(141945) + JsonStringEscaper.Escape(str) + StringTable.Lookup(141945);
      if (a is bool flag)
        return flag ? StringTable.Lookup(141900) : StringTable.Lookup(141895);
      if (a is int || a is long || a is short || a is byte || a is uint || a is ulong || a is Decimal || a is Double || a is float)
        return Convert.ToString(a, CultureInfo.InvariantCulture);
      if (a is DateTime dateTime)
        return StringTable.Lookup(141945) + dateTime.ToString(StringTable.Lookup(141870), CultureInfo.InvariantCulture) + StringTable.Lookup(141945);
      if (a is IDictionary<string, object> dictionary)
        return HeaderLookup.FormatDictionary(dictionary);
      // Non-generic maps are written entry by entry, with keys escaped and values formatted by
      // JsonValueFormatter.
      if (a is IDictionary map)
      {
        StringBuilder builder = new StringBuilder();
        builder.Append('{');
        bool first = true;
        IDictionaryEnumerator enumerator = map.GetEnumerator();
        try
        {
          while (enumerator.MoveNext())
          {
            DictionaryEntry entry = (DictionaryEntry) enumerator.Current;
            if (!first)
              builder.Append(',');
            first = false;
            builder.Append('"').Append(JsonStringEscaper.Escape(Convert.ToString(entry.Key))).Append(StringTable.Lookup(141868));
            builder.Append(JsonValueFormatter.Format(entry.Value));
          }
        }
        finally
        {
          (enumerator as IDisposable)?.Dispose();
        }
        builder.Append('}');
        return builder.ToString();
      }
      if (a is IEnumerable enumerable && !(a is string))
      {
        StringBuilder builder = new StringBuilder();
        builder.Append('[');
        bool first = true;
        foreach (object item in enumerable)
        {
          if (!first)
            builder.Append(',');
          first = false;
          builder.Append(JsonValueFormatter.Format(item));
        }
        builder.Append(']');
        return builder.ToString();
      }
      // With no reflection step, any plain class instance ends here too, so its public properties
      // are never written, only its quoted ToString text.
      return StringTable.Lookup(141945) + JsonStringEscaper.Escape(a.ToString()) + StringTable.Lookup(141945);
    }
  }
}
