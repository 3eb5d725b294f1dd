/*
 * Turns any object into JSON-style text by testing its runtime type in a fixed order and returning
 * at the first match: null, string, bool, a set of numeric types, DateTime, dictionaries, other
 * enumerables, then (in two of the three methods) public instance properties read by reflection,
 * with a quoted string as the last resort. The three private methods share this flow but each
 * takes its literal pieces from its own ResourceStrings.kol ids. Nested keys, elements and
 * property values go through JsonValueFormatter.zsx rather than back into these methods. No state
 * is shared between calls.
 */
using System;
using System.Reflection;
using System.Text;

internal static partial class LicenseRequests
{
    internal sealed partial class IdentifierFormatter : FormatterBase
    {
        /// <summary>
        /// Goes through the branches in order and returns the first match; it is the only one of
        /// the three methods with the TypeChecks.swx branch before the dictionary tests.
        /// </summary>
        private static string SerializeValue2(object value)
        {
            // Null is caught first, so no later branch ever sees a null value.
            if (value == null)
            {
                return ResourceStrings.kol(93511);
            }
            // String has to come before the IEnumerable branch, because a string is enumerable and
            // would otherwise be written as a list of characters.
            if (value is string)
            {
                string s = (string)value;
                // The escaped text sits between two copies of the same resource string, and
                // DateTime values and the final fallback are wrapped the same way.
                return MessageFormatter.mro(ResourceStrings.kol(93489), JsonStringEscaper.zsv(s), ResourceStrings.kol(93489));
            }
            if (value is bool)
            {
                bool b = (bool)value;
                return b ? ResourceStrings.kol(93382) : ResourceStrings.kol(93492);
            }
            // Only these nine types take this path; any other numeric type, such as sbyte or
            // ushort, falls through to the later branches.
            if (value is int || value is long || value is short || value is byte || value is uint || value is ulong || value is decimal || value is double || value is float)
            {
                // This culture object is also given to the date formatter below, so numbers and
                // dates in one output follow the same culture.
                return NumberFormatter.zsz(value, CultureProvider2.loc());
            }
            if (value is DateTime)
            {
                DateTime d = (DateTime)value;
                // The DateTime is passed by ref to DateFormatter2.mjo with a format taken from the
                // resource table, and the result is wrapped like a string.
                return MessageFormatter.mro(ResourceStrings.kol(93489), DateFormatter2.mjo(ref d, ResourceStrings.kol(93421), CultureProvider2.loc()), ResourceStrings.kol(93489));
            }
            // Any value that passes this runtime-type check goes to ObjectFormatter.ztb and never
            // reaches the dictionary, enumerable or reflection branches.
            if (TypeChecks.swx(TypeResolver.mos(value)))
            {
                return ObjectFormatter.ztb(ObjectCastHelper.mou(value), CultureProvider2.loc());
            }
            // The generic string-keyed dictionary is tested before the non-generic one and goes to
            // its own formatter.
            System.Collections.Generic.IDictionary<string, object> idict = value as System.Collections.Generic.IDictionary<string, object>;
            if (idict != null)
            {
                return DictionaryFormatter.ztf(idict);
            }
            // Dictionaries are tested before IEnumerable because every IDictionary is also
            // enumerable and would otherwise come out as a list of entries.
            System.Collections.IDictionary dict = value as System.Collections.IDictionary;
            if (dict != null)
            {
                StringBuilder sb = StringBuilderPool.loa();
                BitWriter.kzb(sb, '{');
                // The first flag puts ',' only between entries, so three entries give two commas
                // and an empty dictionary gives just the two braces.
                bool first = true;
                System.Collections.IDictionaryEnumerator en = DictionaryEnumeratorFactory.zrf(dict);
                try
                {
                    while (EnumeratorMoveNext.mud(en))
                    {
                        System.Collections.DictionaryEntry entry = (System.Collections.DictionaryEntry)EnumeratorCurrent.mtr(en);
                        if (!first)
                        {
                            BitWriter.kzb(sb, ',');
                        }
                        first = false;
                        // Each entry is written as a '"' character, the key from
                        // DictionaryKeyProvider.zrh after escaping, a separator resource string,
                        // and then the value formatted by JsonValueFormatter.zsx.
                        StringBuilderAppender.kzv(StringBuilderAppender.kzv(StringBuilderAppender.kzv(BitWriter.kzb(sb, '"'), JsonStringEscaper.zsv(DictionaryKeyProvider.zrh(SingletonHolder194.nnf(ref entry)))), ResourceStrings.kol(93423)), JsonValueFormatter.zsx(SingletonHolder191.nmz(ref entry)));
                    }
                }
                finally
                {
                    // Disposal is in finally, as foreach would do it, so the enumerator is
                    // released even when formatting an element throws.
                    System.IDisposable disposable = en as System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                BitWriter.kzb(sb, '}');
                return StringConverter.lal(sb);
            }
            System.Collections.IEnumerable list = value as System.Collections.IEnumerable;
            // The string test here repeats the earlier one; every string has already returned by
            // this point.
            if (list != null && !(value is string))
            {
                StringBuilder sb = StringBuilderPool.loa();
                BitWriter.kzb(sb, '[');
                bool first = true;
                System.Collections.IEnumerator en = SingletonHolder189.nmv(list);
                try
                {
                    while (EnumeratorMoveNext.mud(en))
                    {
                        object item = EnumeratorCurrent.mtr(en);
                        if (!first)
                        {
                            BitWriter.kzb(sb, ',');
                        }
                        first = false;
                        // Elements are formatted by JsonValueFormatter.zsx, so how nested values
                        // look depends on that formatter and not on this method.
                        StringBuilderAppender.kzv(sb, JsonValueFormatter.zsx(item));
                    }
                }
                finally
                {
                    System.IDisposable disposable = en as System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                BitWriter.kzb(sb, ']');
                return StringConverter.lal(sb);
            }
            Type type = TypeResolver.mos(value);
            // The property branch runs only when all three checks pass on the runtime type;
            // otherwise the value goes straight to the string fallback.
            if (PrimitiveTypeCheck.zsn(type) && !EnumTypeCheck.zsj(type) && AssignableTypeChecker.zsl(type, TypeHandles.lze(typeof(string).TypeHandle)))
            {
                PropertyInfo[] properties = PropertyLister.zsp(type, BindingFlags.Public | BindingFlags.Instance);
                // A type with no public instance properties skips this block and ends in the
                // fallback, not in an empty object.
                if (properties.Length > 0)
                {
                    StringBuilder sb = StringBuilderPool.loa();
                    BitWriter.kzb(sb, '{');
                    bool first = true;
                    for (int p = 0; p < properties.Length; p++)
                    {
                        PropertyInfo prop = properties[p];
                        // Properties rejected by IndexedPropertyCheck.zsr are skipped without
                        // leaving a separator.
                        if (!IndexedPropertyCheck.zsr(prop)) continue;
                        object val;
                        try
                        {
                            val = PropertyValueReader.zqb(prop, value);
                        }
                        catch
                        {
                            // A getter that throws leaves its property out of the output instead
                            // of failing the whole call; if every property is skipped, the result
                            // is only the two braces.
                            continue;
                        }
                        if (!first) BitWriter.kzb(sb, ',');
                        first = false;
                        // Property entries are built like dictionary entries, with the name taken
                        // from PropertyNameResolver.wwj.
                        StringBuilderAppender.kzv(StringBuilderAppender.kzv(StringBuilderAppender.kzv(BitWriter.kzb(sb, '"'), JsonStringEscaper.zsv(PropertyNameResolver.wwj(prop))), ResourceStrings.kol(93423)), JsonValueFormatter.zsx(val));
                    }
                    BitWriter.kzb(sb, '}');
                    return StringConverter.lal(sb);
                }
            }
            // The last resort turns the value into text with StringConverter.lal, escapes it and
            // quotes it like a string.
            return MessageFormatter.mro(ResourceStrings.kol(93489), JsonStringEscaper.zsv(StringConverter.lal(value)), ResourceStrings.kol(93489));
        }

        /// <summary>
        /// Has the same branch order as SerializeValue2, minus the TypeChecks.swx branch, and draws
        /// every literal from its own resource ids.
        /// </summary>
        private static string SerializeValueAlternate2(object value)
        {
            if (value == null)
            {
                return ResourceStrings.kol(92691);
            }
            if (value is string)
            {
                string s = (string)value;
                return MessageFormatter.mro(ResourceStrings.kol(92707), JsonStringEscaper.zsv(s), ResourceStrings.kol(92707));
            }
            if (value is bool)
            {
                bool b = (bool)value;
                // Bool literals come from resource ids of their own, so changing SerializeValue2's
                // strings has no effect on the output here.
                return b ? ResourceStrings.kol(91265) : ResourceStrings.kol(91387);
            }
            if (value is int || value is long || value is short || value is byte || value is uint || value is ulong || value is decimal || value is double || value is float)
            {
                return NumberFormatter.zsz(value, CultureProvider2.loc());
            }
            if (value is DateTime)
            {
                DateTime d = (DateTime)value;
                return MessageFormatter.mro(ResourceStrings.kol(92707), DateFormatter2.mjo(ref d, ResourceStrings.kol(91268), CultureProvider2.loc()), ResourceStrings.kol(92707));
            }
            // Without the extra type-check branch, values that SerializeValue2 would hand to
            // ObjectFormatter.ztb reach the dictionary tests here.
            System.Collections.Generic.IDictionary<string, object> idict = value as System.Collections.Generic.IDictionary<string, object>;
            if (idict != null)
            {
                return DictionaryFormatter.ztf(idict);
            }
            System.Collections.IDictionary dict = value as System.Collections.IDictionary;
            if (dict != null)
            {
                StringBuilder sb = StringBuilderPool.loa();
                BitWriter.kzb(sb, '{');
                bool first = true;
                // Enumeration, separator handling and finally-disposal follow the dictionary
                // branch of SerializeValue2 step for step.
                System.Collections.IDictionaryEnumerator en = DictionaryEnumeratorFactory.zrf(dict);
                try
                {
                    while (EnumeratorMoveNext.mud(en))
                    {
                        System.Collections.DictionaryEntry entry = (System.Collections.DictionaryEntry)EnumeratorCurrent.mtr(en);
                        if (!first)
                        {
                            BitWriter.kzb(sb, ',');
                        }
                        first = false;
                        // The separator between key and value comes from resource id 91283, which
                        // the property branch below also uses.
                        StringBuilderAppender.kzv(StringBuilderAppender.kzv(StringBuilderAppender.kzv(BitWriter.kzb(sb, '"'), JsonStringEscaper.zsv(DictionaryKeyProvider.zrh(SingletonHolder194.nnf(ref entry)))), ResourceStrings.kol(91283)), JsonValueFormatter.zsx(SingletonHolder191.nmz(ref entry)));
                    }
                }
                finally
                {
                    System.IDisposable disposable = en as System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                BitWriter.kzb(sb, '}');
                return StringConverter.lal(sb);
            }
            System.Collections.IEnumerable list = value as System.Collections.IEnumerable;
            // Tested only after both dictionary forms, so dictionaries never come out in list
            // form.
            if (list != null && !(value is string))
            {
                StringBuilder sb = StringBuilderPool.loa();
                BitWriter.kzb(sb, '[');
                bool first = true;
                System.Collections.IEnumerator en = SingletonHolder189.nmv(list);
                try
                {
                    while (EnumeratorMoveNext.mud(en))
                    {
                        object item = EnumeratorCurrent.mtr(en);
                        if (!first)
                        {
                            BitWriter.kzb(sb, ',');
                        }
                        first = false;
                        StringBuilderAppender.kzv(sb, JsonValueFormatter.zsx(item));
                    }
                }
                finally
                {
                    System.IDisposable disposable = en as System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                BitWriter.kzb(sb, ']');
                return StringConverter.lal(sb);
            }
            Type type = TypeResolver.mos(value);
            // The reflection rules match SerializeValue2: indexed properties are filtered out,
            // throwing getters are skipped, and a type with no properties falls through to the
            // fallback.
            if (PrimitiveTypeCheck.zsn(type) && !EnumTypeCheck.zsj(type) && AssignableTypeChecker.zsl(type, TypeHandles.lze(typeof(string).TypeHandle)))
            {
                PropertyInfo[] properties = PropertyLister.zsp(type, BindingFlags.Public | BindingFlags.Instance);
                if (properties.Length > 0)
                {
                    StringBuilder sb = StringBuilderPool.loa();
                    BitWriter.kzb(sb, '{');
                    bool first = true;
                    for (int p = 0; p < properties.Length; p++)
                    {
                        PropertyInfo prop = properties[p];
                        if (!IndexedPropertyCheck.zsr(prop)) continue;
                        object val;
                        try
                        {
                            val = PropertyValueReader.zqb(prop, value);
                        }
                        catch
                        {
                            continue;
                        }
                        if (!first) BitWriter.kzb(sb, ',');
                        first = false;
                        StringBuilderAppender.kzv(StringBuilderAppender.kzv(StringBuilderAppender.kzv(BitWriter.kzb(sb, '"'), JsonStringEscaper.zsv(PropertyNameResolver.wwj(prop))), ResourceStrings.kol(91283)), JsonValueFormatter.zsx(val));
                    }
                    BitWriter.kzb(sb, '}');
                    return StringConverter.lal(sb);
                }
            }
            // Unmatched values are converted with StringConverter.lal and wrapped in this method's
            // own quote resource string.
            return MessageFormatter.mro(ResourceStrings.kol(92707), JsonStringEscaper.zsv(StringConverter.lal(value)), ResourceStrings.kol(92707));
        }

        /// <summary>
        /// Same flow as SerializeValueAlternate2 with a third set of resource ids, but with no
        /// reflection branch: any object that is not null, primitive-like, a DateTime, a dictionary
        /// or an enumerable is written as its quoted text.
        /// </summary>
        private static string SerializeValueCompact(object value)
        {
            if (value == null)
            {
                return ResourceStrings.kol(90196);
            }
            if (value is string)
            {
                string s = (string)value;
                return MessageFormatter.mro(ResourceStrings.kol(91000), JsonStringEscaper.zsv(s), ResourceStrings.kol(91000));
            }
            if (value is bool)
            {
                bool b = (bool)value;
                return b ? ResourceStrings.kol(90855) : ResourceStrings.kol(90885);
            }
            if (value is int || value is long || value is short || value is byte || value is uint || value is ulong || value is decimal || value is double || value is float)
            {
                return NumberFormatter.zsz(value, CultureProvider2.loc());
            }
            if (value is DateTime)
            {
                DateTime d = (DateTime)value;
                return MessageFormatter.mro(ResourceStrings.kol(91000), DateFormatter2.mjo(ref d, ResourceStrings.kol(90858), CultureProvider2.loc()), ResourceStrings.kol(91000));
            }
            // The generic dictionary is still passed to DictionaryFormatter.ztf, so its output
            // matches the other two methods for the same input.
            System.Collections.Generic.IDictionary<string, object> idict = value as System.Collections.Generic.IDictionary<string, object>;
            if (idict != null)
            {
                return DictionaryFormatter.ztf(idict);
            }
            System.Collections.IDictionary dict = value as System.Collections.IDictionary;
            if (dict != null)
            {
                StringBuilder sb = StringBuilderPool.loa();
                BitWriter.kzb(sb, '{');
                bool first = true;
                System.Collections.IDictionaryEnumerator en = DictionaryEnumeratorFactory.zrf(dict);
                try
                {
                    while (EnumeratorMoveNext.mud(en))
                    {
                        System.Collections.DictionaryEntry entry = (System.Collections.DictionaryEntry)EnumeratorCurrent.mtr(en);
                        if (!first)
                        {
                            BitWriter.kzb(sb, ',');
                        }
                        first = false;
                        // Key and value are joined with resource id 90860, which is the only place
                        // this method uses that id.
                        StringBuilderAppender.kzv(StringBuilderAppender.kzv(StringBuilderAppender.kzv(BitWriter.kzb(sb, '"'), JsonStringEscaper.zsv(DictionaryKeyProvider.zrh(SingletonHolder194.nnf(ref entry)))), ResourceStrings.kol(90860)), JsonValueFormatter.zsx(SingletonHolder191.nmz(ref entry)));
                    }
                }
                finally
                {
                    System.IDisposable disposable = en as System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                BitWriter.kzb(sb, '}');
                return StringConverter.lal(sb);
            }
            System.Collections.IEnumerable list = value as System.Collections.IEnumerable;
            // An empty enumerable writes just the two brackets; a list of two items writes one
            // comma between them.
            if (list != null && !(value is string))
            {
                StringBuilder sb = StringBuilderPool.loa();
                BitWriter.kzb(sb, '[');
                bool first = true;
                System.Collections.IEnumerator en = SingletonHolder189.nmv(list);
                try
                {
                    while (EnumeratorMoveNext.mud(en))
                    {
                        object item = EnumeratorCurrent.mtr(en);
                        if (!first)
                        {
                            BitWriter.kzb(sb, ',');
                        }
                        first = false;
                        StringBuilderAppender.kzv(sb, JsonValueFormatter.zsx(item));
                    }
                }
                finally
                {
                    System.IDisposable disposable = en as System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                BitWriter.kzb(sb, ']');
                return StringConverter.lal(sb);
            }
            // Objects with public properties end up here too, since this method never reads
            // properties, so their output is the quoted StringConverter.lal text.
            return MessageFormatter.mro(ResourceStrings.kol(91000), JsonStringEscaper.zsv(StringConverter.lal(value)), ResourceStrings.kol(91000));
        }
    }
}
