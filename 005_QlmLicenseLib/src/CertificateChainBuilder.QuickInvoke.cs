/*
 * Coerces an arbitrary value to a requested target type, recursing for array elements. It unwraps
 * Nullable targets, then handles arrays, enums and other types, trying Convert.ChangeType first,
 * then a TypeDescriptor converter, then the value's string form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

internal static partial class LicenseRequests
{
    internal sealed partial class ActivationRequest : FormatterBase
    {
        private static object? ConvertValue(object? a, Type t)
        {
            object? r = null;
            Type et;

            // A null input becomes the default value of a value type (0, false) and stays null for
            // reference types.
            if (a is null)
            {
                r = t.IsValueType ? Activator.CreateInstance(t) : null;
                return r;
            }

            et = a.GetType();
            if (t.IsAssignableFrom(et)) return a;

            // Nullable targets such as int? are converted as their underlying type.
            Type? nt = Nullable.GetUnderlyingType(t);
            if (nt is null) nt = t;

            if (nt.IsArray)
            {
                Type elem = nt.GetElementType() ?? typeof(object);

                if (a is string s)
                {
                    // A string is split on commas with empty pieces dropped and each piece
                    // trimmed, so "1, 2,,3" for int[] yields [1, 2, 3].
                    string[] parts = s.Split(new[] { ',' },
                        StringSplitOptions.RemoveEmptyEntries);
                    string[] vals = parts.Select(p => p.Trim()).ToArray();
                    Array arr = Array.CreateInstance(elem, vals.Length);
                    for (int i = 0; i < vals.Length; i++)
                    {
                        arr.SetValue(Convert.ChangeType(vals[i], elem, CultureInfo.InvariantCulture),
                            i);
                    }
                    r = arr;
                }
                else if (a is IEnumerable en
                    && !(a is string))
                {
                    var list = new List<object?>();
                    // Each element is converted recursively, so nested arrays and enum elements
                    // follow the same rules.
                    foreach (var x in en) list.Add(ConvertValue(x, elem));
                    Array arr2 = Array.CreateInstance(elem, list.Count);
                    for (int i = 0; i < list.Count; i++)
                    {
                        arr2.SetValue(list[i], i);
                    }
                    r = arr2;
                }
                else
                {
                    // Any other single value is wrapped into a one-element array.
                    Array arr = Array.CreateInstance(elem, 1);
                    arr.SetValue(ConvertValue(a, elem), 0);
                    r = arr;
                }
            }
            else if (nt.IsEnum)
            {
                if (a is string s3)
                {
                    // Enum names match case-insensitively.
                    r = Enum.Parse(nt, s3, ignoreCase: true);
                }
                else
                {
                    // Numeric input is first changed to the enum's underlying integer type, so
                    // values with no defined name are still accepted.
                    r = Enum.ToObject(nt,
                        Convert.ChangeType(a, Enum.GetUnderlyingType(nt), CultureInfo.InvariantCulture));
                }
            }
            else
            {
                if (nt == typeof(Guid) && a is string s2)
                {
                    // Guid is parsed directly because Guid does not implement IConvertible.
                    return Guid.Parse(s2);
                }

                try { r = Convert.ChangeType(a, nt, CultureInfo.InvariantCulture); }
                catch
                {
                    TypeConverter? conv = TypeDescriptor.GetConverter(nt);
                    if (conv is not null && conv.CanConvertFrom(et))
                        r = conv.ConvertFrom(null, CultureInfo.InvariantCulture, a);
                    else
                    {
                        // Last resort: converts the value's string form.
                        string? dy = a.ToString();
                        r = Convert.ChangeType(dy, nt, CultureInfo.InvariantCulture);
                    }
                }
            }

            return r;
        }
    }
}
