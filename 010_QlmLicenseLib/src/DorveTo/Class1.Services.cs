/*
 * Converts loosely typed argument values to the parameter types of methods found by reflection,
 * and uses that to carry out a named license request. ActivationRequestData.Invoke first checks
 * whether the request name matches one of three fixed names and, if so, calls a method on the
 * license object directly, swallowing any failure there. Otherwise it builds a web service client
 * from the license, finds the public method named by ServiceMethodName or its Async form, fills
 * each parameter from Arguments, and returns a string taken from the return value, an awaited task
 * result or an out parameter. ConvertValue is the conversion step shared by both paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using DorveTo.LordenexWebService;
using System.Linq;

namespace DorveTo
{
    internal static partial class LicenseRequests
    {
        internal sealed partial class LicenseRequest : JsonSerializerBase
        {
            /// <summary>
            /// Tries its rules in a fixed order: null, already assignable, array, enum, Guid, then
            /// Convert.ChangeType with a TypeConverter fallback. It recurses for array elements,
            /// and a value it cannot convert throws, which both callers in Invoke catch.
            /// </summary>
            private static object ConvertValue(object value, Type targetType)
            {
                // A null value becomes the default of a value type (0, false, an empty struct) and
                // stays null for reference types.
                if (value == null)
                    return targetType.IsValueType ? Activator.CreateInstance(targetType) : null;

                Type valueType = value.GetType();
                // An assignable value is returned as the same instance, so a string target given a
                // string, or an object target given anything, skips conversion.
                if (targetType.IsAssignableFrom(valueType))
                    return value;

                // Nullable<T> is unwrapped so that an int? target goes through the int rules
                // below.
                Type type = Nullable.GetUnderlyingType(targetType) ?? targetType;

                // Three input shapes build an array: comma-separated text, any other enumerable,
                // or a single scalar.
                if (type.IsArray)
                {
                    Type elementType = type.GetElementType() ?? typeof(object);

                    string text = value as string;
                    // Text is checked before IEnumerable because a string is itself an enumerable
                    // of chars.
                    if (text != null)
                    {
                        // Empty entries are dropped and each part is trimmed, so "1, 2,,3" for an
                        // int[] target becomes {1, 2, 3}; an empty string gives a zero-length
                        // array.
                        string[] parts = text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                             .Select(s => s.Trim())
                                             .ToArray();
                        Array array = Array.CreateInstance(elementType, parts.Length);
                        for (int i = 0; i < parts.Length; i++)
                            array.SetValue(ConvertValue(parts[i], elementType), i);
                        return array;
                    }

                    IEnumerable enumerable = value as IEnumerable;
                    if (enumerable != null && !(value is string))
                    {
                        // Items go into a list first because the enumerable's count is not known
                        // in advance.
                        List<object> items = new List<object>();
                        foreach (object item in enumerable)
                            items.Add(ConvertValue(item, elementType));

                        Array array = Array.CreateInstance(elementType, items.Count);
                        for (int i = 0; i < items.Count; i++)
                            array.SetValue(items[i], i);
                        return array;
                    }

                    // A scalar is wrapped in a one-element array, so 5 for an int[] target becomes
                    // {5}.
                    Array single = Array.CreateInstance(elementType, 1);
                    single.SetValue(ConvertValue(value, elementType), 0);
                    return single;
                }

                if (type.IsEnum)
                {
                    string enumText = value as string;
                    if (enumText != null)
                        return Enum.Parse(type, enumText, true);
                    // A number is first converted to the enum's underlying type, so a long 3 works
                    // for an int-based enum; Enum.ToObject accepts values with no named member.
                    return Enum.ToObject(type, Convert.ChangeType(value, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture));
                }

                if (type == typeof(Guid))
                {
                    string guidText = value as string;
                    // Only text is parsed here; a non-string Guid source falls through to the
                    // general conversion below.
                    if (guidText != null)
                        return Guid.Parse(guidText);
                }

                object converted;
                try
                {
                    // The invariant culture makes "1.5" parse the same whatever the thread culture
                    // is.
                    converted = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                }
                catch
                {
                    // When ChangeType fails, a TypeConverter that accepts the source type is used;
                    // otherwise the value's ToString text is converted, and a failure there
                    // propagates.
                    TypeConverter converter = TypeDescriptor.GetConverter(type);
                    if (converter != null && converter.CanConvertFrom(valueType))
                        converted = converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
                    else
                        converted = Convert.ChangeType(value.ToString(), type, CultureInfo.InvariantCulture);
                }
                return converted;
            }

            /// <summary>
            /// Holds one request's inputs in public fields that the caller sets before calling
            /// Invoke.
            /// </summary>
            internal sealed class ActivationRequestData
            {
                public CancellationToken CancelToken;
                public string ServiceMethodName;
                public LordenexLicense License;
                public IDictionary<string, object> Arguments;
                public string DefaultKey;
                /// <summary>
                /// Optional predicate over the three fixed names; when null, Invoke stores
                /// MatchesServiceName here, so it stays set for later calls.
                /// </summary>
                public Func<string, bool> ParameterFilter;

                /// <summary>
                /// Returns the request's string result, preferring the direct license method and
                /// falling back to a web service call.
                /// </summary>
                internal string Invoke()
                {
                    // Cancellation is checked only once, before any work; later reflection calls
                    // do not observe the token.
                    CancelToken.ThrowIfCancellationRequested();

                    try
                    {
                        string[] licenseMethodNames =
                        {
                            StringResources.GetString(18203),
                            StringResources.GetString(18239),
                            StringResources.GetString(18170)
                        };
                        Func<string, bool> filter = ParameterFilter ?? (ParameterFilter = MatchesServiceName);

                        // The direct path runs only when the filter accepts one of the three
                        // names; with the default filter that means ServiceMethodName equals one
                        // of them, ignoring case.
                        if (licenseMethodNames.Any(filter))
                        {
                            // Looked up by a fixed name ignoring case, public or not; if it is
                            // overloaded GetMethod throws, which the catch below turns into the
                            // service path.
                            MethodInfo licenseMethod = License.GetType().GetMethod(
                                StringResources.GetString(18079),
                                BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

                            if (licenseMethod != null)
                            {
                                ParameterInfo[] licenseParams = licenseMethod.GetParameters();
                                object[] licenseArgs = new object[licenseParams.Length];

                                for (int i = 0; i < licenseParams.Length; i++)
                                {
                                    var p = licenseParams[i];

                                    // Out and ref slots take no input from Arguments; they only
                                    // receive values back from the call.
                                    if (p.IsOut || p.ParameterType.IsByRef)
                                    {
                                        licenseArgs[i] = p.ParameterType.IsValueType
                                            ? Activator.CreateInstance(p.ParameterType.GetElementType() ?? typeof(object))
                                            : null;
                                        continue;
                                    }

                                    object value = null;
                                    // Each parameter matches arguments under its own name plus,
                                    // for certain names, extra keys, so a value stored under
                                    // another key still reaches it.
                                    List<string> aliases = new List<string> { p.Name };

                                    if (string.Equals(p.Name, StringResources.GetString(18088), StringComparison.OrdinalIgnoreCase))
                                        aliases.Add(StringResources.GetString(31679));
                                    if (string.Equals(p.Name, StringResources.GetString(31658), StringComparison.OrdinalIgnoreCase))
                                    {
                                        aliases.Add(StringResources.GetString(31648));
                                        aliases.Add(StringResources.GetString(31655));
                                    }
                                    if (string.Equals(p.Name, StringResources.GetString(31581), StringComparison.OrdinalIgnoreCase))
                                    {
                                        aliases.Add(StringResources.GetString(31581));
                                        aliases.Add(StringResources.GetString(30112));
                                    }
                                    if (string.Equals(p.Name, StringResources.GetString(30071), StringComparison.OrdinalIgnoreCase))
                                        aliases.Add(StringResources.GetString(29684));
                                    if (string.Equals(p.Name, StringResources.GetString(29589), StringComparison.OrdinalIgnoreCase))
                                        aliases.Add(StringResources.GetString(27104));
                                    if (string.Equals(p.Name, StringResources.GetString(27051), StringComparison.OrdinalIgnoreCase))
                                        aliases.Add(StringResources.GetString(27051));
                                    if (string.Equals(p.Name, StringResources.GetString(26887), StringComparison.OrdinalIgnoreCase))
                                        aliases.Add(StringResources.GetString(26887));
                                    if (string.Equals(p.Name, StringResources.GetString(26842), StringComparison.OrdinalIgnoreCase))
                                        aliases.Add(StringResources.GetString(26842));
                                    if (string.Equals(p.Name, StringResources.GetString(26646), StringComparison.OrdinalIgnoreCase))
                                        aliases.Add(StringResources.GetString(26646));
                                    if (string.Equals(p.Name, StringResources.GetString(24971), StringComparison.OrdinalIgnoreCase))
                                        aliases.Add(StringResources.GetString(24971));

                                    // The first dictionary entry whose key matches any alias,
                                    // ignoring case, wins, in the dictionary's enumeration order.
                                    if (Arguments != null)
                                    {
                                        foreach (KeyValuePair<string, object> kv in Arguments)
                                        {
                                            if (aliases.Contains(kv.Key, StringComparer.OrdinalIgnoreCase))
                                            {
                                                value = kv.Value;
                                                break;
                                            }
                                        }
                                    }

                                    // Only this one parameter falls back to DefaultKey when no
                                    // argument matched.
                                    if (value == null &&
                                        string.Equals(p.Name, StringResources.GetString(18088), StringComparison.OrdinalIgnoreCase))
                                    {
                                        value = DefaultKey;
                                    }

                                    if (value == null)
                                    {
                                        // A missing value takes the parameter's declared default,
                                        // or else its type default.
                                        if (p.HasDefaultValue)
                                            licenseArgs[i] = p.DefaultValue;
                                        else
                                            licenseArgs[i] = p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null;
                                    }
                                    else
                                    {
                                        licenseArgs[i] = ConvertValue(value, p.ParameterType);
                                    }
                                }

                                // An exception thrown inside the license method arrives wrapped in
                                // TargetInvocationException and, like every failure here, is
                                // swallowed so the service path runs.
                                object licenseResult = licenseMethod.Invoke(License, licenseArgs);

                                // Reflection writes out and ref results back into licenseArgs, and
                                // the first one holding a string is returned ahead of the method's
                                // return value.
                                for (int i = 0; i < licenseParams.Length; i++)
                                {
                                    var p = licenseParams[i];
                                    if (p.IsOut || p.ParameterType.IsByRef)
                                    {
                                        string outText = licenseArgs[i] as string;
                                        if (outText != null)
                                            return outText;
                                    }
                                }

                                // A non-string result yields an empty string, so once the direct
                                // call succeeds the service path is never reached.
                                return licenseResult as string ?? string.Empty;
                            }
                        }
                    }
                    catch
                    {
                    }

                    // Reached when the filter rejects all three names, the license method is not
                    // found, or the direct call threw.
                    LordenexService service = null;
                    try
                    {
                        // The four-argument CreateService is tried first; only
                        // MissingMethodException falls back to the three-argument form, and other
                        // exceptions propagate to the caller.
                        service = LordenexWebServiceUtils.CreateService(License, DefaultKey, LicenseKeyReader.ReadKey(License), ServiceOptions.FromLicense(License));
                    }
                    catch (MissingMethodException)
                    {
                        service = LordenexWebServiceUtils.CreateService(License, DefaultKey, LicenseKeyReader.ReadKey(License));
                    }

                    if (service == null)
                        throw new InvalidOperationException(StringResources.GetString(24918));

                    Type serviceType = service.GetType();
                    List<MethodInfo> matchingMethods = new List<MethodInfo>();

                    // The exact name is tried before the Async form, so "Activate" looks for
                    // "Activate" and only then "ActivateAsync"; every public instance overload
                    // with the first name found is collected.
                    var methodsToTry = new[] { ServiceMethodName, ServiceMethodName + "Async" };
                    foreach (var m in methodsToTry)
                    {
                        matchingMethods.AddRange(
                            serviceType.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                                       .Where(method => string.Equals(method.Name, m, StringComparison.OrdinalIgnoreCase))
                        );
                        if (matchingMethods.Count > 0)
                            break;
                    }

                    // No method under either name fails at once, with a message built from
                    // resource text around ServiceMethodName.
                    if (matchingMethods.Count == 0)
                        throw new Exception(string.Concat(
                            StringResources.GetString(40514), ServiceMethodName,
                            StringResources.GetString(39080), ServiceMethodName,
                            StringResources.GetString(39087)));

                    // Keeps the most recent failure, which is thrown only if no overload
                    // completes.
                    Exception lastException = null;

                    // Overloads are tried in reflection order, and the first that completes
                    // without an exception supplies the result.
                    foreach (var method in matchingMethods.ToList())
                    {
                        try
                        {
                            var methodParams = method.GetParameters();
                            var args = new object[methodParams.Length];

                            for (int i = 0; i < methodParams.Length; i++)
                            {
                                var p = methodParams[i];
                                object value = null;

                                // Arguments are first matched by parameter name, ignoring case; a
                                // default KeyValuePair has a null key, so no match leaves value
                                // null, as does a null entry value.
                                if (Arguments != null && Arguments.Count > 0)
                                {
                                    var kv = Arguments.FirstOrDefault(x =>
                                        string.Equals(x.Key, p.Name, StringComparison.OrdinalIgnoreCase));
                                    if (!string.IsNullOrEmpty(kv.Key)) value = kv.Value;
                                }

                                if (value == null)
                                {
                                    // licenseGuid falls back to a shared value from
                                    // LordenexWebServiceUtils when not supplied.
                                    if (string.Equals(p.Name, "licenseGuid", StringComparison.OrdinalIgnoreCase))
                                    {
                                        value = LordenexWebServiceUtils.soapExtension;
                                    }
                                }

                                if (value == null)
                                {
                                    // The positional fallback applies only when the argument count
                                    // equals the parameter count: with Arguments {a:1, b:2} and
                                    // parameters (x, y), x gets 1 and y gets 2 in the dictionary's
                                    // enumeration order.
                                    if (Arguments != null && Arguments.Count == methodParams.Length)
                                    {
                                        try
                                        {
                                            var p2 = Arguments.ElementAt(i);
                                            value = p2.Value;
                                        }
                                        catch { value = null; }
                                    }
                                }

                                if (value == null)
                                {
                                    // Same fallback as the direct path: declared default, else
                                    // type default.
                                    if (p.HasDefaultValue)
                                        args[i] = p.DefaultValue;
                                    else
                                        args[i] = p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null;
                                }
                                else
                                {
                                    args[i] = ConvertValue(value, p.ParameterType);
                                }
                            }

                            // The service method runs synchronously; its exceptions arrive wrapped
                            // and are unwrapped in the catch below.
                            object result = method.Invoke(service, args);

                            if (result is Task task)
                            {
                                // Blocks until the task finishes; GetResult rethrows a faulted
                                // task's original exception, which the catches below record.
                                task.GetAwaiter().GetResult();

                                // Result is read by reflection because the task's result type is
                                // not known here; a task without a Result property leaves result
                                // null.
                                var resultProp = task.GetType().GetProperty("Result");
                                result = resultProp != null ? resultProp.GetValue(task) : null;
                            }

                            string text = result as string;
                            if (text != null)
                                return text;

                            if (result != null)
                            {
                                // A non-string object is reduced to its Value or Activated
                                // property when it has one, else to its ToString text.
                                var valProp = result.GetType().GetProperty("Value") ?? result.GetType().GetProperty("Activated");
                                if (valProp != null) return valProp.GetValue(result)?.ToString() ?? string.Empty;
                                return result.ToString();
                            }

                            // Out parameters are consulted only when the result is null, as for a
                            // void method: first one named Activated, then any string out
                            // parameter, in declaration order.
                            for (int i = 0; i < methodParams.Length; i++)
                            {
                                var p = methodParams[i];

                                if (p.IsOut && string.Equals(p.Name, "Activated", StringComparison.OrdinalIgnoreCase))
                                    return args[i]?.ToString() ?? string.Empty;

                                if (p.IsOut && p.ParameterType == typeof(string).MakeByRefType())
                                    return args[i]?.ToString() ?? string.Empty;
                            }

                            // A call that succeeds but yields nothing usable returns an empty
                            // string rather than trying the next overload.
                            return string.Empty;
                        }
                        catch (TargetInvocationException tie)
                        {
                            // The inner exception is kept so the caller sees the service's own
                            // error rather than the reflection wrapper.
                            lastException = tie.InnerException ?? tie;
                        }
                        catch (Exception ex)
                        {
                            lastException = ex;
                        }
                    }

                    // Rethrows the last recorded failure after all overloads have failed.
                    throw lastException ?? new Exception($"Service call '{ServiceMethodName}' failed.");
                }

                /// <summary>
                /// The default ParameterFilter, comparing a name with ServiceMethodName, ignoring
                /// case.
                /// </summary>
                internal bool MatchesServiceName(string name)
                {
                    return string.Equals(name, ServiceMethodName, StringComparison.OrdinalIgnoreCase);
                }
            }
        }
    }
}
