/*
 * Turns license settings and arbitrary parameter dictionaries into name/value data for requests.
 * BuildLicenseValues gathers the filled-in license settings and the local UTC offset into a
 * dictionary. BuildQueryString walks a parameter dictionary and writes URL-encoded name=value
 * pairs. Nested objects are handed to AppendProperties, which recurses through their properties
 * with the help of HasReadableProperties. Both writers share one builder and one by-reference
 * first-item flag, so '&' separators stay correct however deep the recursion goes.
 */
using QlmLicenseLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Text;

internal static partial class ConversionHelpers
{
    internal sealed partial class DefaultJsonSerializer : IJsonSerializer
    {
        /// <summary>
        /// Collects the license settings that are filled in, plus the local UTC offset, as request values.
        /// </summary>
        /// <param name="license">License supplying the setting values.</param>
        /// <returns>Dictionary of value names and their string values.</returns>
        private Dictionary<string, string> BuildLicenseValues(QlmLicense license)
        {
            // Keys are compared case-insensitively, so two lookups that differ only in case would
            // overwrite each other rather than add two entries.
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            // Each setting is added only when it holds a non-empty value, so absent settings
            // produce no entry at all rather than an empty one.
            if (!string.IsNullOrEmpty(license.CommunicationEncryptionKey))
            {
                values[StringTable.Lookup(105015)] = license.CommunicationEncryptionKey;
            }

            if (!string.IsNullOrEmpty(license.ApiKey))
            {
                values[StringTable.Lookup(102595)] = license.ApiKey;
            }

            // Null credentials are skipped as a whole; when they are present, user name and
            // password are still checked separately, so either one can be sent alone.
            if (license.Credentials != null)
            {
                if (!string.IsNullOrEmpty(license.Credentials.UserName))
                {
                    values[StringTable.Lookup(102613)] = license.Credentials.UserName;
                }

                if (!string.IsNullOrEmpty(license.Credentials.Password))
                {
                    values[StringTable.Lookup(102618)] = license.Credentials.Password;
                }
            }

            // The offset is that of the local time zone at this moment, so it follows daylight
            // saving changes; UTC+05:30 gives 330 and UTC-05:00 gives -300.
            DateTimeOffset now = DateTimeOffset.Now;
            TimeSpan offset = now.Offset;
            double offsetMinutes = offset.TotalMinutes;
            // A zero offset, as on a UTC machine, is left out entirely rather than sent as 0.
            if (offsetMinutes != 0d)
            {
                // ToString with only a format string uses the current culture, so the decimal
                // separator of a fractional offset depends on the machine's culture settings.
                values[StringTable.Lookup(102571)] = offsetMinutes.ToString(StringTable.Lookup(102532));
            }

            if (!string.IsNullOrEmpty(license.ClientLanguage))
            {
                values[StringTable.Lookup(102933)] = license.ClientLanguage;
            }

            return values;
        }

        /// <summary>
        /// Builds a URL-encoded query string from the given parameters.
        /// Integer arrays repeat the key for each element, objects with readable properties are
        /// flattened into dotted keys, and other collections are joined into one value.
        /// </summary>
        /// <param name="parameters">Parameters to encode; <c>null</c> or empty produces an empty string.</param>
        /// <returns>Encoded query string without a leading separator.</returns>
        private static string BuildQueryString(IDictionary<string, object> parameters)
        {
            // Both a null and an empty dictionary return an empty string, so callers never receive
            // null.
            if (parameters == null || parameters.Count == 0)
            {
                return string.Empty;
            }

            var sb = new StringBuilder();
            bool isFirstItem = true;

            foreach (KeyValuePair<string, object> kvp in parameters)
            {
                // A null value still writes its key with an empty value ("key="), unlike nested
                // properties, where null values are dropped.
                if (kvp.Value == null)
                {
                    if (!isFirstItem)
                    {
                        sb.Append('&');
                    }

                    isFirstItem = false;
                    sb.Append(WebUtility.UrlEncode(kvp.Key ?? string.Empty));
                    sb.Append('=');
                    continue;
                }

                // Integer arrays repeat the key per element, so { 3, 7 } under "id" becomes
                // id=3&id=7. An empty array writes nothing, not even the key.
                if (kvp.Value is int[] intArray)
                {
                    if (intArray.Length == 0)
                    {
                        continue;
                    }

                    foreach (int v in intArray)
                    {
                        if (!isFirstItem)
                        {
                            sb.Append('&');
                        }

                        isFirstItem = false;
                        sb.Append(WebUtility.UrlEncode(kvp.Key ?? string.Empty));
                        sb.Append('=');
                        sb.Append(v.ToString());
                    }

                    continue;
                }

                // Objects with readable properties are written as several members instead of one.
                // The same flag is passed by reference so the first nested member gets no leading
                // '&'.
                if (HasReadableProperties(kvp.Value))
                {
                    AppendProperties(sb, kvp.Key ?? string.Empty, kvp.Value, ref isFirstItem);
                    continue;
                }

                if (!isFirstItem)
                {
                    sb.Append('&');
                }

                isFirstItem = false;
                sb.Append(WebUtility.UrlEncode(kvp.Key ?? string.Empty));
                sb.Append('=');

                // The scalar cases are tested in order, so a string is handled before the
                // IEnumerable branch that a string would otherwise also match.
                object memberValue = kvp.Value;
                if (memberValue is string text)
                {
                    sb.Append(WebUtility.UrlEncode(text));
                }
                else if (memberValue is DateTime date)
                {
                    sb.Append(WebUtility.UrlEncode(date.ToString(StringTable.Lookup(103935), CultureInfo.InvariantCulture)));
                }
                else if (memberValue is bool flag)
                {
                    // Boolean text comes from the string table and is not URL-encoded, unlike
                    // every other value written here.
                    sb.Append(flag ? StringTable.Lookup(102023) : StringTable.Lookup(103869));
                }
                else if (memberValue is IEnumerable enumerable)
                {
                    var items = new List<string>();
                    foreach (object item in enumerable)
                    {
                        items.Add((item != null ? item.ToString() : null) ?? string.Empty);
                    }

                    // An empty collection still leaves "key=" in the output because the key and
                    // '=' were already appended.
                    if (items.Count > 0)
                    {
                        sb.Append(WebUtility.UrlEncode(string.Join(StringTable.Lookup(102045), items)));
                    }
                }
                else
                {
                    sb.Append(WebUtility.UrlEncode(memberValue.ToString()));
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns <c>true</c> when the value is a class instance with public instance properties that
        /// should be flattened, rather than a primitive, array, framework value type, string or collection.
        /// </summary>
        /// <param name="value">Value to classify.</param>
        /// <returns><c>true</c> when the value's properties should be written individually.</returns>
        private static bool HasReadableProperties(object value)
        {
            if (value == null)
            {
                return false;
            }

            // Primitives, arrays and the listed framework value types are written as single
            // values, never flattened.
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsArray)
            {
                return false;
            }

            if (type == typeof(string) || type == typeof(DateTime) || type == typeof(decimal) || type == typeof(Guid))
            {
                return false;
            }

            // Any collection, including lists and dictionaries, is excluded here and later joined
            // into one value.
            if (typeof(IEnumerable).IsAssignableFrom(type) && type != typeof(string))
            {
                return false;
            }

            // Structs, enums and classes with no public instance properties return false and fall
            // back to a single ToString value.
            return type.IsClass && type.GetProperties(BindingFlags.Instance | BindingFlags.Public).Length != 0;
        }

        /// <summary>
        /// Writes the readable public properties of an object as query members, using dotted names for nested objects.
        /// </summary>
        /// <param name="sb">String builder receiving the encoded members.</param>
        /// <param name="key">Name prefix for the members; empty for none.</param>
        /// <param name="memberValue">Object whose properties are written.</param>
        /// <param name="isFirstItem">Whether no member has been appended yet; set to false after the first.</param>
        private static void AppendProperties(StringBuilder sb, string key, object memberValue, ref bool isFirstItem)
        {
            if (memberValue == null)
            {
                return;
            }

            Type objType = memberValue.GetType();
            // Only public instance properties are considered; a property that exists but has no
            // getter is skipped below.
            PropertyInfo[] properties = objType.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            for (int i = 0; i < properties.Length; i++)
            {
                PropertyInfo prop = properties[i];
                if (!prop.CanRead)
                {
                    continue;
                }

                object value;
                // A getter that throws, or an indexed property whose GetValue call fails, is
                // skipped rather than aborting the whole query string.
                try
                {
                    value = prop.GetValue(memberValue);
                }
                catch
                {
                    continue;
                }

                // Null property values are omitted entirely, so a nested null produces no member
                // at all.
                if (value == null)
                {
                    continue;
                }

                // Nested names are built by prefixing the parent name with a looked-up separator.
                // Property City inside Address under key "order" yields order, Address and City
                // joined by that separator. An empty prefix leaves the bare property name.
                string name = string.IsNullOrEmpty(key) ? prop.Name : string.Concat(key, StringTable.Lookup(99664), prop.Name);

                // Recursion continues until a value is no longer a property-bearing class; the
                // first-item flag is threaded through each level.
                if (HasReadableProperties(value))
                {
                    AppendProperties(sb, name, value, ref isFirstItem);
                    continue;
                }

                if (!isFirstItem)
                {
                    sb.Append('&');
                }

                isFirstItem = false;
                sb.Append(WebUtility.UrlEncode(name));
                sb.Append('=');

                if (value is string text)
                {
                    sb.Append(WebUtility.UrlEncode(text));
                }
                else if (value is DateTime date)
                {
                    // Dates and booleans here use their own string-table entries, separate from
                    // those used for top-level values in BuildQueryString.
                    sb.Append(WebUtility.UrlEncode(date.ToString(StringTable.Lookup(162519), CultureInfo.InvariantCulture)));
                }
                else if (value is bool b)
                {
                    sb.Append(b ? StringTable.Lookup(162527) : StringTable.Lookup(162517));
                }
                else if (value is IEnumerable enumerable)
                {
                    var items = new List<string>();
                    foreach (object item in enumerable)
                    {
                        items.Add((item != null ? item.ToString() : null) ?? string.Empty);
                    }

                    // As at the top level, an empty collection leaves the name followed by '='
                    // with no value.
                    if (items.Count > 0)
                    {
                        sb.Append(WebUtility.UrlEncode(string.Join(StringTable.Lookup(102045), items)));
                    }
                }
                else
                {
                    sb.Append(WebUtility.UrlEncode(value.ToString()));
                }
            }
        }
    }
}
