/*
 * Two private static methods of the nested DictionarySerializer class turn any object into a
 * string. They test the value against a fixed sequence of type checks: null, string, bool, the
 * numeric types, DateTime, a type predicate, byte arrays, integer arrays (first method only),
 * string-keyed dictionaries, other dictionaries, other enumerables, and objects with readable
 * public properties. Anything left over is converted to text, escaped and wrapped. Sequences are
 * built as '[' … ']' and keyed entries as '{' … '}', with commas between parts. Each nested
 * element or property value goes through InstanceHolder292.ajxj. No state is shared between calls:
 * every branch builds its own StringBuilder obtained from StringBuilderFactory.vnk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml.Serialization;
using Newtonsoft.Json;

internal static partial class LicenseRequests
{
    internal sealed partial class DictionarySerializer : ActivatorBase
    {
        /// <summary>
        /// The first type test that matches decides the output, so the order of the checks matters.
        /// byte[] and int[] are tested before the general IEnumerable branch so they get their own
        /// encodings. IDictionary is tested before IEnumerable because dictionaries are also
        /// enumerable.
        /// </summary>
        private static global::System.String SerializeValue(global::System.Object value)
        {
            // A null value returns a fixed StringTable entry right away, so none of the later
            // checks ever sees null.
            if ((value == null)) {
                return StringTable.uza(72484);
            }
            // Strings are escaped through InstanceHolder291.ajxh and placed between two copies of
            // table entry 72448. They must be handled here, because a string is also an
            // IEnumerable and would otherwise be walked character by character.
            global::System.String text = (value as global::System.String);
            if ((text != null)) {
                return (((StringTable.uza(72448) + InstanceHolder291.ajxh(text)) 
                            + StringTable.uza(72448)));
            }
            // The boxed bool picks between two fixed table entries: 72631 for true and 72653 for
            // false.
            if ((value is global::System.Boolean)) {
                global::System.Boolean flag = ((global::System.Boolean)(value));
                return (((flag 
                            == true)
                            ? StringTable.uza(72631)
                            : StringTable.uza(72653)));
            }
            // Every listed numeric type, integral or floating, goes through the same formatter
            // with the culture from CultureProvider.wak. Output therefore does not depend on the
            // thread's current culture. Types not listed here, such as sbyte or ushort, fall
            // through to the later checks.
            if (((value is global::System.Int32) 
                            || (value is global::System.Int64) 
                            || (value is global::System.Int16) 
                            || (value is global::System.Byte) 
                            || (value is global::System.UInt32) 
                            || (value is global::System.UInt64) 
                            || (value is global::System.Decimal) 
                            || (value is global::System.Double) 
                            || (value is global::System.Single))) {
                return InstanceHolder293.ajxl(value, CultureProvider.wak());
            }
            if ((value is global::System.DateTime)) {
                // The value is unboxed into a local because DateFormatter2.wbk takes the date by
                // ref, and a ref argument must be an assignable variable. The format string comes
                // from table entry 72634, and the result is wrapped like a string.
                global::System.DateTime date = ((global::System.DateTime)(value));
                return (((StringTable.uza(72448) 
                            + DateFormatter2.wbk(ref date, StringTable.uza(72634), CultureProvider.wak())) 
                            + StringTable.uza(72448)));
            }
            // When HolderNode438.addf accepts the runtime type, ColumnToInt.wgi converts the value
            // and the result is formatted with the same culture as the numbers. This output is not
            // wrapped.
            if (HolderNode438.addf(TypeResolver.wgg(value))) {
                return InstanceHolder294.ajxn(ColumnToInt.wgi(value), CultureProvider.wak());
            }
            // A byte array is Base64-encoded as a single wrapped token, not emitted element by
            // element as the enumerable branch would do.
            global::System.Byte[] bytes = (value as global::System.Byte[]);
            if ((bytes != null)) {
                return (((StringTable.uza(72448) + Base64Encoder.xkh(bytes)) 
                            + StringTable.uza(72448)));
            }
            // Integer arrays are written directly, without InstanceHolder292.ajxj per element. For
            // example, {3, 7} gives '[', then 3, then ',', then 7, then ']'.
            global::System.Int32[] numbers = (value as global::System.Int32[]);
            if ((numbers != null)) {
                // An empty array returns table entry 72616 without creating a builder.
                if ((numbers.Length == 0)) {
                    return StringTable.uza(72616);
                }
                global::System.Text.StringBuilder arrayBuilder = StringBuilderFactory.vnk();
                CharAppender.vuy(arrayBuilder, '[');
                // A comma goes before every element except the one at index 0, so no separator
                // trails the last element.
                for (global::System.Int32 index = 0; (index < numbers.Length); index = (index + 1)) {
                    if ((index > 0)) {
                        CharAppender.vuy(arrayBuilder, ',');
                    }
                    InstanceHolder295.ajxp(arrayBuilder, numbers[index]);
                }
                return ObjectFormatter.vns(CharAppender.vuy(arrayBuilder, ']'));
            }
            // The generic string-keyed dictionary is handed whole to InstanceHolder296.ajxr. It
            // has to be checked before the non-generic IDictionary test below, which many generic
            // dictionaries also satisfy.
            if ((value is global::System.Collections.Generic.IDictionary<global::System.String, global::System.Object>)) {
                return InstanceHolder296.ajxr(((global::System.Collections.Generic.IDictionary<global::System.String, global::System.Object>)(value)));
            }
            // For other dictionaries, each key is converted by InstanceHolder272.ajvv, escaped,
            // opened with '"' and followed by table entry 72621. The value then goes through
            // InstanceHolder292.ajxj.
            global::System.Collections.IDictionary dictionary = (value as global::System.Collections.IDictionary);
            if ((dictionary != null)) {
                global::System.Text.StringBuilder dictionaryBuilder = StringBuilderFactory.vnk();
                CharAppender.vuy(dictionaryBuilder, '{');
                global::System.Boolean firstEntry = true;
                global::System.Collections.IDictionaryEnumerator entries = InstanceHolder271.ajvt(dictionary);
                try {
                    while (entries.MoveNext()) {
                        global::System.Collections.DictionaryEntry entry = ((global::System.Collections.DictionaryEntry)(entries.Current));
                        // firstEntry changes to false after the first entry. Every later entry is
                        // therefore preceded by exactly one comma. An empty dictionary yields just
                        // the opening and closing braces.
                        if (firstEntry == false) {
                            CharAppender.vuy(dictionaryBuilder, ',');
                        }
                        firstEntry = false;
                        StringBuilderAppender.vnm(StringBuilderAppender.vnm(CharAppender.vuy(dictionaryBuilder, '"'), InstanceHolder291.ajxh(InstanceHolder272.ajvv(DictionaryEntryKeyReader.xav(ref entry)))), StringTable.uza(72621));
                        StringBuilderAppender.vnm(dictionaryBuilder, InstanceHolder292.ajxj(DictionaryEntryValueReader.xar(ref entry)));
                    }
                }
                finally {
                    // The enumerator is disposed in the finally block when it implements
                    // IDisposable, so it is released even if a nested call throws partway through.
                    global::System.IDisposable disposable = (entries as global::System.IDisposable);
                    if ((disposable != null)) {
                        disposable.Dispose();
                    }
                }
                return ObjectFormatter.vns(CharAppender.vuy(dictionaryBuilder, '}'));
            }
            global::System.Collections.IEnumerable enumerable = (value as global::System.Collections.IEnumerable);
            // This branch catches any remaining enumerable, such as lists or arrays other than
            // byte[] and int[]. Each item is handed to InstanceHolder292.ajxj, with the same
            // first-item comma rule as the dictionary branch.
            if (((enumerable != null) 
                        && !(value is global::System.String))) {
                global::System.Text.StringBuilder listBuilder = StringBuilderFactory.vnk();
                CharAppender.vuy(listBuilder, '[');
                global::System.Boolean firstItem = true;
                global::System.Collections.IEnumerator items = EnumerableEnumeratorFactory.xww(enumerable);
                try {
                    while (items.MoveNext()) {
                        global::System.Object item = items.Current;
                        if (firstItem == false) {
                            CharAppender.vuy(listBuilder, ',');
                        }
                        firstItem = false;
                        StringBuilderAppender.vnm(listBuilder, InstanceHolder292.ajxj(item));
                    }
                }
                finally {
                    global::System.IDisposable disposable = (items as global::System.IDisposable);
                    if ((disposable != null)) {
                        disposable.Dispose();
                    }
                }
                return ObjectFormatter.vns(CharAppender.vuy(listBuilder, ']'));
            }
            // Property-wise output is used only when all three checks on the runtime type pass. If
            // they fail, or the type has no public instance properties, control falls to the final
            // text fallback.
            global::System.Type type = TypeResolver.wgg(value);
            if ((InstanceHolder287.ajwz(type) 
                        && (InstanceHolder285.ajwv(type) == false) 
                        && InstanceHolder286.ajwx(type, TypeHandleResolver.vra(typeof(global::System.String).TypeHandle)))) {
                global::System.Reflection.PropertyInfo[] properties = InstanceHolder288.ajxb(type, ((global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance)));
                if ((properties.Length > 0)) {
                    global::System.Text.StringBuilder objectBuilder = StringBuilderFactory.vnk();
                    CharAppender.vuy(objectBuilder, '{');
                    global::System.Boolean firstProperty = true;
                    for (global::System.Int32 index = 0; (index < properties.Length); index = (index + 1)) {
                        global::System.Reflection.PropertyInfo property = properties[index];
                        // Properties rejected by InstanceHolder289.ajxd are skipped, as are those
                        // for which InstanceHolder298.ajxv accepts the result of
                        // InstanceHolder297.ajxt.
                        if ((InstanceHolder289.ajxd(property) == false)) {
                            continue;
                        }
                        if (InstanceHolder298.ajxv(InstanceHolder297.ajxt(property))) {
                            continue;
                        }
                        // Properties marked with XmlIgnoreAttribute, looked up with inheritance
                        // enabled, are left out of the output.
                        if ((AttributeLookup2.xrw(property, TypeHandleResolver.vra(typeof(global::System.Xml.Serialization.XmlIgnoreAttribute).TypeHandle), true).Length > 0)) {
                            continue;
                        }
                        global::System.Object propertyValue;
                        // If reading the property throws, that property is skipped silently. The
                        // comma is written only after a successful read, so a failed getter leaves
                        // no stray separator.
                        try {
                            propertyValue = InstanceHolder256.ajup(property, value);
                        } catch {
                            continue;
                        }
                        if ((firstProperty == false)) {
                            CharAppender.vuy(objectBuilder, ',');
                        }
                        firstProperty = false;
                        // The key is the escaped name from PropertyNameResolver.ahbj, opened with
                        // '"' and followed by table entry 72621. The value is then appended
                        // through InstanceHolder292.ajxj.
                        StringBuilderAppender.vnm(StringBuilderAppender.vnm(CharAppender.vuy(objectBuilder, '"'), InstanceHolder291.ajxh(PropertyNameResolver.ahbj(property))), StringTable.uza(72621));
                        StringBuilderAppender.vnm(objectBuilder, InstanceHolder292.ajxj(propertyValue));
                    }
                    // If every property was skipped, the result is just '{' followed by '}'.
                    CharAppender.vuy(objectBuilder, '}');
                    return ObjectFormatter.vns(objectBuilder);
                }
            }
            // The fallback converts the value to text with ObjectFormatter.vns, escapes it, and
            // wraps it like a string.
            return (((StringTable.uza(72448) + InstanceHolder291.ajxh(ObjectFormatter.vns(value))) 
                        + StringTable.uza(72448)));
        }

        /// <summary>
        /// This method follows the same sequence of type checks as the method above but draws its
        /// fixed parts from different StringTable entries. The null, bool, string wrapper, date
        /// format and key separator all use their own keys here. It has no separate int[] branch,
        /// so integer arrays reach the enumerable branch and each element goes through
        /// InstanceHolder292.ajxj.
        /// </summary>
        private static global::System.String SerializeValueCompact(global::System.Object value)
        {
            if ((value == null)) {
                return StringTable.uza(66638);
            }
            var text = value as global::System.String;
            if ((text != null)) {
                return (((StringTable.uza(68103) + InstanceHolder291.ajxh(text)) 
                            + StringTable.uza(68103)));
            }
            if ((value is global::System.Boolean)) {
                var flag = ((global::System.Boolean)(value));
                return (((flag 
                            == true)
                            ? StringTable.uza(77979)
                            : StringTable.uza(77969)));
            }
            // The numeric types are formatted with the same culture-fixed call as in the first
            // method, so this part of the output is identical in both methods.
            if (((value is global::System.Int32) 
                            || (value is global::System.Int64) 
                            || (value is global::System.Int16) 
                            || (value is global::System.Byte) 
                            || (value is global::System.UInt32) 
                            || (value is global::System.UInt64) 
                            || (value is global::System.Decimal) 
                            || (value is global::System.Double) 
                            || (value is global::System.Single))) {
                return InstanceHolder293.ajxl(value, CultureProvider.wak());
            }
            if ((value is global::System.DateTime)) {
                var date = ((global::System.DateTime)(value));
                return (((StringTable.uza(68103) 
                            + DateFormatter2.wbk(ref date, StringTable.uza(77982), CultureProvider.wak())) 
                            + StringTable.uza(68103)));
            }
            // Values whose type HolderNode438.addf accepts are converted by ColumnToInt.wgi and
            // formatted without a wrapper, as in the first method.
            if (HolderNode438.addf(TypeResolver.wgg(value))) {
                return InstanceHolder294.ajxn(ColumnToInt.wgi(value), CultureProvider.wak());
            }
            var bytes = value as global::System.Byte[];
            if ((bytes != null)) {
                return (((StringTable.uza(68103) + Base64Encoder.xkh(bytes)) 
                            + StringTable.uza(68103)));
            }
            // Nested values here still go through the same InstanceHolder296.ajxr and
            // InstanceHolder292.ajxj calls as the first method. Only the top-level fixed parts
            // come from this method's own table entries.
            if ((value is global::System.Collections.Generic.IDictionary<global::System.String, global::System.Object>)) {
                return InstanceHolder296.ajxr(((global::System.Collections.Generic.IDictionary<global::System.String, global::System.Object>)(value)));
            }
            // Keys are separated from values by table entry 77980 instead of 72621. The comma and
            // brace handling are unchanged.
            var dictionary = value as global::System.Collections.IDictionary;
            if ((dictionary != null)) {
                global::System.Text.StringBuilder dictionaryBuilder = StringBuilderFactory.vnk();
                CharAppender.vuy(dictionaryBuilder, '{');
                global::System.Boolean firstEntry = true;
                global::System.Collections.IDictionaryEnumerator entries = InstanceHolder271.ajvt(dictionary);
                try {
                    while (entries.MoveNext()) {
                        global::System.Collections.DictionaryEntry entry = ((global::System.Collections.DictionaryEntry)(entries.Current));
                        if (firstEntry == false) {
                            CharAppender.vuy(dictionaryBuilder, ',');
                        }
                        firstEntry = false;
                        StringBuilderAppender.vnm(StringBuilderAppender.vnm(CharAppender.vuy(dictionaryBuilder, '"'), InstanceHolder291.ajxh(InstanceHolder272.ajvv(DictionaryEntryKeyReader.xav(ref entry)))), StringTable.uza(77980));
                        StringBuilderAppender.vnm(dictionaryBuilder, InstanceHolder292.ajxj(DictionaryEntryValueReader.xar(ref entry)));
                    }
                }
                finally {
                    global::System.IDisposable disposable = (entries as global::System.IDisposable);
                    if ((disposable != null)) {
                        disposable.Dispose();
                    }
                }
                return ObjectFormatter.vns(CharAppender.vuy(dictionaryBuilder, '}'));
            }
            // Because no int[] branch precedes it, an empty integer array produces just '[' and
            // ']' here instead of a fixed table entry.
            var enumerable = value as global::System.Collections.IEnumerable;
            if (((enumerable != null) 
                        && !(value is global::System.String))) {
                global::System.Text.StringBuilder listBuilder = StringBuilderFactory.vnk();
                CharAppender.vuy(listBuilder, '[');
                global::System.Boolean firstItem = true;
                global::System.Collections.IEnumerator items = EnumerableEnumeratorFactory.xww(enumerable);
                try {
                    while (items.MoveNext()) {
                        global::System.Object item = items.Current;
                        if (firstItem == false) {
                            CharAppender.vuy(listBuilder, ',');
                        }
                        firstItem = false;
                        StringBuilderAppender.vnm(listBuilder, InstanceHolder292.ajxj(item));
                    }
                }
                finally {
                    global::System.IDisposable disposable = (items as global::System.IDisposable);
                    if ((disposable != null)) {
                        disposable.Dispose();
                    }
                }
                return ObjectFormatter.vns(CharAppender.vuy(listBuilder, ']'));
            }
            // The same three type checks and property filters decide whether the value is written
            // property by property.
            var type = TypeResolver.wgg(value);
            if ((InstanceHolder287.ajwz(type) 
                        && (InstanceHolder285.ajwv(type) == false) 
                        && InstanceHolder286.ajwx(type, TypeHandleResolver.vra(typeof(global::System.String).TypeHandle)))) {
                global::System.Reflection.PropertyInfo[] properties = InstanceHolder288.ajxb(type, ((global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance)));
                if ((properties.Length > 0)) {
                    global::System.Text.StringBuilder objectBuilder = StringBuilderFactory.vnk();
                    CharAppender.vuy(objectBuilder, '{');
                    global::System.Boolean firstProperty = true;
                    for (global::System.Int32 index = 0; (index < properties.Length); index = (index + 1)) {
                        global::System.Reflection.PropertyInfo property = properties[index];
                        if ((InstanceHolder289.ajxd(property) == false)) {
                            continue;
                        }
                        if (InstanceHolder298.ajxv(InstanceHolder297.ajxt(property))) {
                            continue;
                        }
                        if ((AttributeLookup2.xrw(property, TypeHandleResolver.vra(typeof(global::System.Xml.Serialization.XmlIgnoreAttribute).TypeHandle), true).Length > 0)) {
                            continue;
                        }
                        // A property whose getter throws is skipped, and no comma is written for
                        // it.
                        global::System.Object propertyValue;
                        try {
                            propertyValue = InstanceHolder256.ajup(property, value);
                        } catch {
                            continue;
                        }
                        if ((firstProperty == false)) {
                            CharAppender.vuy(objectBuilder, ',');
                        }
                        firstProperty = false;
                        StringBuilderAppender.vnm(StringBuilderAppender.vnm(CharAppender.vuy(objectBuilder, '"'), InstanceHolder291.ajxh(PropertyNameResolver.ahbj(property))), StringTable.uza(77980));
                        StringBuilderAppender.vnm(objectBuilder, InstanceHolder292.ajxj(propertyValue));
                    }
                    CharAppender.vuy(objectBuilder, '}');
                    return ObjectFormatter.vns(objectBuilder);
                }
            }
            // Leftover values are converted with ObjectFormatter.vns, escaped, and wrapped in
            // table entry 68103.
            return (((StringTable.uza(68103) + InstanceHolder291.ajxh(ObjectFormatter.vns(value))) 
                        + StringTable.uza(68103)));
        }
    }
}
