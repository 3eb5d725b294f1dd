/*
 * Turns loosely typed values into a requested .NET type, and starts an activation request by
 * filling in and running a hand-built async state machine. ConvertValue tries, in order: null
 * handling, direct assignment, arrays, enums, Guid strings, then Convert.ChangeType with a
 * TypeConverter and text fallback. Array elements go back through the same method, so nested
 * conversions follow the same rules. InvokeContext is a mutable bag of per-call fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using QlmLicenseLib;

internal static partial class LicenseRequests {
    internal sealed partial class ActivationRequester : LicenseRequestBase {
        [AsyncStateMachine(typeof(RequestStateMachine))]
        [DebuggerStepThrough]
        private static Task<string> SendRequestAsync2(
            QlmLicense license, string productKey, string email,
            IDictionary<string, object> parameters,
            CancellationToken cancellationToken) {
            // Each argument is copied into a state machine field, because the machine body reads
            // its inputs only from there.
            RequestStateMachine stateMachine = new RequestStateMachine();
            stateMachine.Builder = AsyncTaskMethodBuilder<string>.Create();
            stateMachine.License = license;
            stateMachine.ProductKey = productKey;
            stateMachine.Email = email;
            stateMachine.Parameters = parameters;
            stateMachine.Cancellation = cancellationToken;
            // -1 marks "not started", so the first MoveNext begins at the top of the body.
            stateMachine.State = -1;
            // Start runs the body on the calling thread until its first incomplete await; the
            // returned Task completes when the machine sets a result or an exception.
            stateMachine.Builder.Start(ref stateMachine);
            return stateMachine.Builder.Task;
        }

        private static object ConvertValue(object value, Type targetType) {
            if (value == null) {
                // For Nullable<T> targets this returns null, since an empty nullable boxes to
                // null; for int it returns 0.
                return targetType.IsValueType ? Activator.CreateInstance(targetType) : null;
            }

            Type sourceType = value.GetType();
            if (targetType.IsAssignableFrom(sourceType)) {
                return value;
            }

            // Unwraps nullables, so an int? target converts exactly like int.
            Type type = Nullable.GetUnderlyingType(targetType) ?? targetType;

            if (type.IsArray) {
                Type elementType = type.GetElementType() ?? typeof(object);

                string text = value as string;
                if (text != null) {
                    // Example: "1, 2,,3" for int[] becomes "1","2","3" and then {1,2,3}; an empty
                    // string gives an empty array.
                    string[] items = text
                        .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(item => item.Trim())
                        .ToArray();
                    Array array = Array.CreateInstance(elementType, items.Length);
                    for (int index = 0; index < items.Length; index++) {
                        array.SetValue(Convert.ChangeType(items[index], elementType, CultureInfo.InvariantCulture), index);
                    }
                    return array;
                }

                IEnumerable enumerable = value as IEnumerable;
                if (enumerable != null && !(value is string)) {
                    List<object> converted = new List<object>();
                    foreach (object item in enumerable) {
                        // Each element is converted recursively, so {"1","2"} into int[] parses
                        // each string.
                        converted.Add(ConvertValue(item, elementType));
                    }

                    Array array = Array.CreateInstance(elementType, converted.Count);
                    for (int index = 0; index < converted.Count; index++) {
                        array.SetValue(converted[index], index);
                    }
                    return array;
                }

                // A scalar is wrapped, so 5 for int[] yields a one-element array {5}.
                Array single = Array.CreateInstance(elementType, 1);
                single.SetValue(ConvertValue(value, elementType), 0);
                return single;
            }

            if (type.IsEnum) {
                string enumText = value as string;
                if (enumText != null) {
                    // Matching ignores case; Enum.Parse also accepts numeric text and
                    // comma-separated flag names.
                    return Enum.Parse(type, enumText, true);
                }
                // A number such as 2L is first converted to the enum's underlying type; values
                // with no named member are still accepted.
                return Enum.ToObject(type, Convert.ChangeType(value, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture));
            }

            if (type == typeof(Guid)) {
                string guidText = value as string;
                if (guidText != null) {
                    // A non-string value aimed at Guid falls through to the general conversion
                    // below.
                    return Guid.Parse(guidText);
                }
            }

            try {
                // Invariant culture makes "1.5" parse the same on every machine locale.
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            } catch {
                TypeConverter converter = TypeDescriptor.GetConverter(type);
                if (converter != null && converter.CanConvertFrom(sourceType)) {
                    return converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
                }
                string valueText = value.ToString();
                // Last attempt converts through the value's text; if this throws, the exception
                // reaches the caller.
                return Convert.ChangeType(valueText, type, CultureInfo.InvariantCulture);
            }
        }

        internal sealed partial class InvokeContext {
            public CancellationToken Token;

            public string Identifier;

            public QlmLicense License;

            public IDictionary<string, object> Parameters;

            public string Value;

            public Func<string, bool> Filter;

            /// <summary>
            /// A new instance leaves every reference field null and Token as the default token,
            /// which is never cancelled.
            /// </summary>
            public InvokeContext() {
            }
        }
    }
}
