/*
 * Converts loosely typed values, such as text or collections taken from a property dictionary,
 * into a requested target type, and starts an asynchronous lookup by loading a state machine with
 * its arguments. ConvertValue tries, in order: null handling, direct assignment, arrays, enums,
 * Guid text, Convert.ChangeType, a TypeDescriptor converter, and finally conversion of the value's
 * text. Array elements recurse through the same method, so each element gets the same rules as a
 * single value. FetchWorker holds the inputs for one fetch as public fields and has no logic of
 * its own.
 */
#pragma warning disable 1591

using System;
using System.Globalization;
using System.Linq;

internal static partial class JsonSerialization
{
    internal sealed partial class AsyncLicenseClient : ApiRequestBase
    {
        [System.Diagnostics.DebuggerStepThroughAttribute]
        private static System.Threading.Tasks.Task<string?> LookupAsync(global::QlmLicenseLib.QlmLicense license, string? productKey, string userName, System.Collections.Generic.IDictionary<string, object?>? properties, System.Threading.CancellationToken cancelToken)
        {
            // The arguments are copied into the state machine and state is set to -1 before Start,
            // which calls MoveNext at once; the returned Task completes when the machine finishes.
            FetchLicenseAsyncStateMachine stateMachine = new FetchLicenseAsyncStateMachine();
            stateMachine.license = license;
            stateMachine.productKey = productKey;
            stateMachine.userName = userName;
            stateMachine.properties = properties;
            stateMachine.cancelToken = cancelToken;
            stateMachine.state = -1;
            stateMachine.methodBuilder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder<string>.Create();
            stateMachine.methodBuilder.Start(ref stateMachine);
            return stateMachine.methodBuilder.Task;
        }

        private static object? ConvertValue(object? value, System.Type targetType)
        {
            object? result;
            if (value == null)
            {
                // Null becomes the default of a value type, for example 0 for int, while a
                // Nullable target such as int? yields null because Activator.CreateInstance
                // returns null for it.
                result = targetType.IsValueType ? Activator.CreateInstance(targetType) : null;
            }
            else
            {
                System.Type valueType = value.GetType();
                // A value already of the target type or a subtype passes through unchanged, so an
                // int[] aimed at int[] is not rebuilt.
                if (targetType.IsAssignableFrom(valueType))
                {
                    result = value;
                }
                else
                {
                    // Nullable targets are unwrapped so that "5" aimed at int? is converted as
                    // int.
                    System.Type actualType = Nullable.GetUnderlyingType(targetType) ?? targetType;
                    if (actualType.IsArray)
                    {
                        System.Type elementType = actualType.GetElementType() ?? typeof(object);
                        if (value is string text)
                        {
                            // Text is split on commas, empty entries dropped and each part
                            // trimmed: "1, 2,,3" gives three parts, producing 1, 2 and 3 for
                            // int[]; empty text gives an empty array.
                            var parts = text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(part => part.Trim()).ToArray();
                            var array = Array.CreateInstance(elementType, parts.Length);
                            for (int index = 0; index < parts.Length; index++)
                            {
                                // Each part goes through ConvertValue, so enum, Guid and nullable
                                // element types from text are handled as for single values; a bad
                                // part throws.
                                array.SetValue(ConvertValue(parts[index], elementType), index);
                            }

                            result = array;
                        }
                        else if (value is System.Collections.IEnumerable enumerable)
                        {
                            // Items are collected first because an IEnumerable gives no count, and
                            // each is converted before the array is sized; strings never reach
                            // here since they are caught above.
                            var items = new System.Collections.Generic.List<object?>();
                            foreach (var item in enumerable)
                            {
                                items.Add(ConvertValue(item, elementType));
                            }

                            var array = Array.CreateInstance(elementType, items.Count);
                            for (int index = 0; index < items.Count; index++)
                            {
                                array.SetValue(items[index], index);
                            }

                            result = array;
                        }
                        else
                        {
                            // Any other single value is wrapped in a one-element array.
                            var array = Array.CreateInstance(elementType, 1);
                            array.SetValue(ConvertValue(value, elementType), 0);
                            result = array;
                        }
                    }
                    else if (actualType.IsEnum)
                    {
                        if (value is string enumText)
                        {
                            // Names match case-insensitively, and Enum.Parse also accepts numeric
                            // text and comma-separated flag names.
                            result = Enum.Parse(actualType, enumText, true);
                        }
                        else
                        {
                            // Numbers are first changed to the enum's underlying type, so a long 2
                            // aimed at an int-based enum works.
                            result = Enum.ToObject(actualType, Convert.ChangeType(value, Enum.GetUnderlyingType(actualType), CultureInfo.InvariantCulture));
                        }
                    }
                    else if (actualType == typeof(Guid) && value is string guidText)
                    {
                        // Guid needs its own case because Guid does not implement IConvertible, so
                        // Convert.ChangeType cannot produce it.
                        result = Guid.Parse(guidText);
                    }
                    else
                    {
                        try
                        {
                            result = Convert.ChangeType(value, actualType, CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                            // When ChangeType throws, for example for a value that is not
                            // IConvertible, a TypeDescriptor converter for the target is tried;
                            // the last resort converts the value's text, which throws if that
                            // fails too.
                            var converter = System.ComponentModel.TypeDescriptor.GetConverter(actualType);
                            if (converter != null && converter.CanConvertFrom(valueType))
                            {
                                result = converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
                            }
                            else
                            {
                                string? text = value.ToString();
                                result = Convert.ChangeType(text, actualType, CultureInfo.InvariantCulture);
                            }
                        }
                    }
                }
            }

            return result;
        }

        internal sealed partial class FetchWorker
        {
            /// <summary>
            /// The fields are public and the constructor takes no arguments, so every input is
            /// assigned after construction.
            /// </summary>
            public System.Threading.CancellationToken CancelToken;
            public string? Key;
            public global::QlmLicenseLib.QlmLicense License;
            public System.Collections.Generic.IDictionary<string, object?>? Options;
            public string Alias;
            public System.Func<string, bool>? Filter;

            public FetchWorker()
            {
            }
        }
    }
}

#pragma warning restore 1591
