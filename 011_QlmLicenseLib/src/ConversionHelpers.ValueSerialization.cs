internal static partial class ConversionHelpers {
    internal sealed partial class DefaultJsonSerializer : IJsonSerializer {
        /// <summary>
        /// Turns an arbitrary object into JSON text by testing its runtime type against a fixed
        /// sequence of cases and returning at the first match, so the order of the checks decides
        /// which form a value takes. Nested elements, dictionary values and property values are
        /// handed to JsonValueFormatter.beet rather than formatted here.
        /// </summary>
        private static string SerializeValue(object value)
        {
            // A null reference becomes the bare literal null, and returning first keeps the later
            // type tests and the value.ToString() fallback from running on null.
            if ((value == null))
            {
                return "null";
            }

            // Use JSON-style output for common types
            if ((value is string s))
            {
                return (("\"" + JsonStringEscaper.beer(s)) 
                            + "\"");
            }

            // Lowercase literals are returned because bool.ToString yields True and False, which
            // JSON does not accept.
            if ((value is bool))
            {
                bool b = ((bool)(value));
                return (b ? "true" : "false");
            }

            // Only these exact boxed types match, so char, sbyte and ushort are not taken here and
            // continue down the chain.
            if ((((((((((value is int) 
                        || (value is long)) 
                        || (value is short)) 
                        || (value is byte)) 
                        || (value is uint)) 
                        || (value is ulong)) 
                        || (value is decimal)) 
                        || (value is double)) 
                        || (value is float)))
            {
                // The invariant culture keeps the decimal separator a period, so 1.5 is written
                // 1.5 even under a culture that would print 1,5.
                return System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }

            // The round-trip "o" format gives an ISO 8601 string with seven fractional-second
            // digits, wrapped in quotes since JSON has no date type.
            if ((value is System.DateTime))
            {
                System.DateTime date = ((System.DateTime)(value));
                return ("\"" 
                            + (date.ToString("o", System.Globalization.CultureInfo.InvariantCulture) + "\""));
            }

            // When ArrayTypes.axta accepts the runtime type, the result of eih.annn on the value
            // is formatted by mrn.beex with the invariant culture and returned as is, ahead of
            // every array and collection case below.
            if (ArrayTypes.axta(Holder398.afzp(value)))
            {
                return mrn.beex(eih.annn(value), System.Globalization.CultureInfo.InvariantCulture);
            }

            // Byte arrays are emitted as one quoted Base64 string instead of a number array; for
            // example bytes 1, 2, 3 give "AQID". This must stay ahead of the IEnumerable case,
            // which would also match a byte[].
            if ((value is byte[]))
            {
                byte[] bytes = ((byte[])(value));
                return ("\"" + (System.Convert.ToBase64String(bytes) + "\""));
            }

            // Int arrays are written directly as a flat numeric list: an empty array returns [] at
            // once, and {3, 7} becomes [3,7], with a comma appended before every element after the
            // first.
            if ((value is int[]))
            {
                int[] collection = ((int[])(value));
                if ((collection.Length == 0))
                {
                    return "[]";
                }

                int i = 0;
                System.Text.StringBuilder sb = Holder518.agiv();
                sb.Append('[');
                for (; (i < collection.Length); i = (i + 1))
                {
                    if ((i > 0))
                    {
                        sb.Append(',');
                    }

                    sb.Append(collection[i]);
                }

                sb.Append(']');
                return sb.ToString();
            }

            // The generic string-keyed dictionary is tested before the non-generic IDictionary,
            // since a type can implement both, and is delegated entirely to HeaderLookup.befb.
            if ((value is System.Collections.Generic.IDictionary<string, object>))
            {
                return HeaderLookup.befb(((System.Collections.Generic.IDictionary<string, object>)(value)));
            }

            // Any other dictionary becomes a JSON object; this must precede the IEnumerable case,
            // which every IDictionary also satisfies and which would produce an array instead.
            if ((value is System.Collections.IDictionary))
            {
                System.Text.StringBuilder sb = Holder518.agiv();
                sb.Append('{');
                bool firstKv = true;
                System.Collections.IDictionaryEnumerator de = mqs.bedh(((System.Collections.IDictionary)(value)));
                try {
                while (de.MoveNext())
                {
                    System.Collections.DictionaryEntry kv = ((System.Collections.DictionaryEntry)(Holder421.agbj(de)));
                    if ((!firstKv))
                    {
                        sb.Append(',');
                    }

                    firstKv = false;
                    // The member name is a string obtained from the entry through
                    // EntryValueExtractor.ahub and StringValueConverter.bedj, then escaped and
                    // quoted, while Holder576.agnh supplies what JsonValueFormatter.beet formats
                    // as the member value.
                    sb.Append(("\"" + (JsonStringEscaper.beer(StringValueConverter.bedj(EntryValueExtractor.ahub(ref kv))) + "\":")));
                    sb.Append(JsonValueFormatter.beet(Holder576.agnh(ref kv)));
                }
                } finally {
                    // Disposing in finally releases the enumerator even when formatting an entry
                    // throws; enumerators that do not implement IDisposable are left alone.
                    System.IDisposable disposable = de as System.IDisposable;
                    if ((disposable != null))
                    {
                        ResourceReleaser.aeff(disposable);
                    }
                }

                sb.Append('}');
                return sb.ToString();
            }

            // Remaining enumerables become a JSON array; the first flag puts a comma before each
            // item after the first, so an empty sequence yields [].
            if ((value is System.Collections.IEnumerable))
            {
                System.Text.StringBuilder sb = Holder518.agiv();
                sb.Append('[');
                bool first = true;
                System.Collections.IEnumerator e = EnumeratorFactory2.akwr(((System.Collections.IEnumerable)(value)));
                try {
                while (e.MoveNext())
                {
                    object item = Holder421.agbj(e);
                    if ((!first))
                    {
                        sb.Append(',');
                    }

                    first = false;
                    sb.Append(JsonValueFormatter.beet(item));
                }
                } finally {
                    System.IDisposable disposable = e as System.IDisposable;
                    if ((disposable != null))
                    {
                        ResourceReleaser.aeff(disposable);
                    }
                }

                sb.Append(']');
                return sb.ToString();
            }

            // Objects that reach this point are reflected over only when mrg.beej and
            // ColumnNullCheck.ahtj accept the type and mrf.beeh rejects it; otherwise the ToString
            // fallback at the end applies.
            System.Type t = Holder398.afzp(value);
            // Auto-serialize custom objects by their public properties
            if (((mrg.beej(t) 
                        && (mrf.beeh(t) == false)) 
                        && ColumnNullCheck.ahtj(t, TypeHandleResolver.TypeHandleOf(typeof(string).TypeHandle))))
            {
                // Public instance properties are read; if the type has none, control falls through
                // to the ToString fallback rather than producing {}.
                System.Reflection.PropertyInfo[] props = mrh.beel(t, (System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance));
                if ((props.Length > 0))
                {
                    System.Text.StringBuilder sb = Holder518.agiv();
                    sb.Append('{');
                    bool first = true;
                    int i = 0;
                    for (; (i < props.Length); i = (i + 1))
                    {
                        System.Reflection.PropertyInfo prop = props[i];
                        // A property is left out when mri.been rejects it, when mrq.befd accepts
                        // the result of InstanceHolder474.ajpl for it, or when it carries
                        // XmlIgnoreAttribute, searched with inheritance enabled. Because first is
                        // cleared only after a property is kept, skipped properties never leave a
                        // stray comma, and a type whose properties are all skipped yields {}.
                        if ((!mri.been(prop)))
                        {
                            continue;
                        }

                        if (mrq.befd(InstanceHolder474.ajpl(prop)))
                        {
                            continue;
                        }

                        if ((dac.akxn(prop, TypeHandleResolver.TypeHandleOf(typeof(System.Xml.Serialization.XmlIgnoreAttribute).TypeHandle), true).Length > 0))
                        {
                            continue;
                        }

                        object val;
                        // A getter that throws omits only that property; the exception is
                        // swallowed and the rest of the object is still written.
                        try {
                        val = mqi.becn(prop, value);
                        } catch {
                            continue;
                        }

                        if ((!first))
                        {
                            sb.Append(',');
                        }

                        first = false;
                        sb.Append(("\"" + (JsonStringEscaper.beer(Holder399.afzr(prop)) + "\":")));
                        sb.Append(JsonValueFormatter.beet(val));
                    }

                    sb.Append('}');
                    return sb.ToString();
                }
            }

            // Everything else is written as its ToString() text, escaped and quoted, so
            // unrecognised types always come out as a JSON string.
            return (("\"" 
                        + (JsonStringEscaper.beer(value.ToString()) + "\"")));
        }

        /// <summary>
        /// Follows the same type-dispatch order as SerializeValue with two differences: there is no
        /// dedicated int[] case, so an int[] not taken by the ArrayTypes.axta test goes on to the
        /// general IEnumerable branch with each element formatted through JsonValueFormatter.beet;
        /// and the property loop drops only properties rejected by mri.been or whose getter throws,
        /// without the mrq.befd or XmlIgnoreAttribute exclusions.
        /// </summary>
        private static string SerializeValueVariant(object value)
        {
            if ((value == null))
            {
                return "null";
            }

            // Use JSON-style output for common types
            if ((value is string s))
            {
                return (("\"" + JsonStringEscaper.beer(s)) 
                            + "\"");
            }

            if ((value is bool))
            {
                bool b = ((bool)(value));
                return (b ? "true" : "false");
            }

            if ((((((((((value is int) 
                        || (value is long)) 
                        || (value is short)) 
                        || (value is byte)) 
                        || (value is uint)) 
                        || (value is ulong)) 
                        || (value is decimal)) 
                        || (value is double)) 
                        || (value is float)))
            {
                return System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }

            if ((value is System.DateTime))
            {
                System.DateTime date = ((System.DateTime)(value));
                return ("\"" 
                            + (date.ToString("o", System.Globalization.CultureInfo.InvariantCulture) + "\""));
            }

            if (ArrayTypes.axta(Holder398.afzp(value)))
            {
                return mrn.beex(eih.annn(value), System.Globalization.CultureInfo.InvariantCulture);
            }

            // The byte[] test precedes the IEnumerable branch so bytes stay a single Base64 string
            // rather than a list of numbers.
            if ((value is byte[]))
            {
                byte[] bytes = ((byte[])(value));
                return ("\"" + (System.Convert.ToBase64String(bytes) + "\""));
            }

            if ((value is System.Collections.Generic.IDictionary<string, object>))
            {
                return HeaderLookup.befb(((System.Collections.Generic.IDictionary<string, object>)(value)));
            }

            // Placed before the IEnumerable branch because every IDictionary is also enumerable
            // and would otherwise be written as an array.
            if ((value is System.Collections.IDictionary))
            {
                System.Text.StringBuilder sb = Holder518.agiv();
                sb.Append('{');
                bool firstKv = true;
                System.Collections.IDictionaryEnumerator de = mqs.bedh(((System.Collections.IDictionary)(value)));
                try {
                while (de.MoveNext())
                {
                    System.Collections.DictionaryEntry kv = ((System.Collections.DictionaryEntry)(Holder421.agbj(de)));
                    if ((!firstKv))
                    {
                        sb.Append(',');
                    }

                    firstKv = false;
                    sb.Append(("\"" + (JsonStringEscaper.beer(StringValueConverter.bedj(EntryValueExtractor.ahub(ref kv))) + "\":")));
                    sb.Append(JsonValueFormatter.beet(Holder576.agnh(ref kv)));
                }
                } finally {
                    System.IDisposable disposable = de as System.IDisposable;
                    if ((disposable != null))
                    {
                        ResourceReleaser.aeff(disposable);
                    }
                }

                sb.Append('}');
                return sb.ToString();
            }

            if ((value is System.Collections.IEnumerable))
            {
                System.Text.StringBuilder sb = Holder518.agiv();
                sb.Append('[');
                bool first = true;
                System.Collections.IEnumerator e = EnumeratorFactory2.akwr(((System.Collections.IEnumerable)(value)));
                try {
                while (e.MoveNext())
                {
                    object item = Holder421.agbj(e);
                    if ((!first))
                    {
                        sb.Append(',');
                    }

                    first = false;
                    sb.Append(JsonValueFormatter.beet(item));
                }
                } finally {
                    // Released in finally so an exception while formatting an item still disposes
                    // the enumerator.
                    System.IDisposable disposable = e as System.IDisposable;
                    if ((disposable != null))
                    {
                        ResourceReleaser.aeff(disposable);
                    }
                }

                sb.Append(']');
                return sb.ToString();
            }

            System.Type t = Holder398.afzp(value);
            // Auto-serialize custom objects by their public properties
            if (((mrg.beej(t) 
                        && (mrf.beeh(t) == false)) 
                        && ColumnNullCheck.ahtj(t, TypeHandleResolver.TypeHandleOf(typeof(string).TypeHandle))))
            {
                // With no public instance properties the object skips this block and is written
                // through the quoted ToString fallback.
                System.Reflection.PropertyInfo[] props = mrh.beel(t, (System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance));
                if ((props.Length > 0))
                {
                    System.Text.StringBuilder sb = Holder518.agiv();
                    sb.Append('{');
                    bool first = true;
                    int i = 0;
                    for (; (i < props.Length); i = (i + 1))
                    {
                        System.Reflection.PropertyInfo prop = props[i];
                        // Only the mri.been test filters properties here, so
                        // XmlIgnoreAttribute-marked properties are still written.
                        if ((!mri.been(prop)))
                        {
                            continue;
                        }

                        object val;
                        // A throwing getter drops just that property; the comma logic stays
                        // correct because first is cleared only after a property is kept.
                        try {
                        val = mqi.becn(prop, value);
                        } catch {
                            continue;
                        }

                        if ((!first))
                        {
                            sb.Append(',');
                        }

                        first = false;
                        sb.Append(("\"" + (JsonStringEscaper.beer(Holder399.afzr(prop)) + "\":")));
                        sb.Append(JsonValueFormatter.beet(val));
                    }

                    sb.Append('}');
                    return sb.ToString();
                }
            }

            // Unmatched values end as their escaped, quoted ToString() text, the same fallback
            // SerializeValue uses.
            return (("\"" 
                        + (JsonStringEscaper.beer(value.ToString()) + "\"")));
        }
    }
}
