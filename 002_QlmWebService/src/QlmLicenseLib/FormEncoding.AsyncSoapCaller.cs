/*
 * Runs a named license operation with loosely typed arguments and returns its result as text. It
 * first tries a method on the license object found by reflection, and then tries methods on a
 * web-service proxy. AsyncSoapCaller.InvokeAsync checks that a license is present and hands the
 * call to the base-class overload that takes the license explicitly. MethodInvocation holds one
 * call's method name, license, argument dictionary, operation name and cancellation token, and its
 * Invoke does the work synchronously. Invoke tries the license method only for a few method names.
 * If that path does not return, Invoke creates a proxy, picks methods by name, fills their
 * arguments by name, by special name or by position, and returns the first result it can turn into
 * a string. ConvertValue is the coercion step that both paths use to turn a supplied value into a
 * parameter's type.
 */
namespace QlmLicenseLib
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;

    internal static partial class FormEncoding
    {
        internal sealed partial class AsyncSoapCaller : FormEncoding.SoapClientBase
        {
            /// <summary>
            /// Throws InvalidOperationException when no license is set on the instance; otherwise
            /// awaits the base overload with that license. ConfigureAwait(false) means the
            /// continuation does not resume on the caller's synchronization context.
            /// </summary>
            public async Task<string> InvokeAsync(string url, string action, IDictionary<string, object> arguments, CancellationToken token)
            {
                if (this.license == null)
                {
                    throw new InvalidOperationException(StringTable.GetResourceString(28716));
                }
                return await this.InvokeAsync(this.license, url, action, arguments, token).ConfigureAwait(false);
            }

            /// <summary>
            /// Coerces a loosely typed value to targetType and calls itself for array elements. A
            /// null value becomes null for reference types and the type's default for value types.
            /// A value that is already assignable to the target is returned unchanged.
            /// </summary>
            private static object ConvertValue(object value, Type targetType)
            {
                if (value == null)
                {
                    if (!targetType.IsValueType)
                    {
                        return null;
                    }
                    return Activator.CreateInstance(targetType);
                }
                Type valueType = value.GetType();
                if (targetType.IsAssignableFrom(valueType))
                {
                    return value;
                }
                // Nullable<T> targets are unwrapped, so an int? parameter given the string "5"
                // converts through int.
                Type type = Nullable.GetUnderlyingType(targetType) ?? targetType;
                if (type.IsArray)
                {
                    Type elementType = type.GetElementType() ?? typeof(object);
                    string text = value as string;
                    if (text != null)
                    {
                        // A string bound for an array is split on commas, empty entries are
                        // dropped, and each part is trimmed. For example, "1, 2,,3" with int
                        // elements gives [1, 2, 3], and an empty string gives a zero-length array.
                        string[] parts = text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToArray();
                        Array array = Array.CreateInstance(elementType, parts.Length);
                        for (int i = 0; i < parts.Length; i++)
                        {
                            array.SetValue(ConvertValue(parts[i], elementType), i);
                        }
                        return array;
                    }
                    // Any other sequence is walked into a list first, because an arbitrary
                    // IEnumerable's length is unknown until it has been enumerated; each element
                    // is converted on the way.
                    IEnumerable enumerable = value as IEnumerable;
                    if (enumerable != null && !(value is string))
                    {
                        List<object> items = new List<object>();
                        foreach (object item in enumerable)
                        {
                            items.Add(ConvertValue(item, elementType));
                        }
                        Array array2 = Array.CreateInstance(elementType, items.Count);
                        for (int j = 0; j < items.Count; j++)
                        {
                            array2.SetValue(items[j], j);
                        }
                        return array2;
                    }
                    // A single non-sequence value bound for an array becomes a one-element array,
                    // so 7 for int[] gives [7].
                    Array single = Array.CreateInstance(elementType, 1);
                    single.SetValue(ConvertValue(value, elementType), 0);
                    return single;
                }
                if (type.IsEnum)
                {
                    string enumText = value as string;
                    if (enumText != null)
                    {
                        // Enum names in strings are parsed ignoring case. A number is first
                        // converted to the enum's underlying type, so a long 2 for an int-based
                        // enum is narrowed to int before Enum.ToObject.
                        return Enum.Parse(type, enumText, true);
                    }
                    return Enum.ToObject(type, Convert.ChangeType(value, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture));
                }
                // Convert.ChangeType cannot produce a Guid from a string, so strings are parsed
                // here; Guid.Parse throws on text not in a Guid format. Non-string values fall
                // through to the general path.
                if (type == typeof(Guid))
                {
                    string guidText = value as string;
                    if (guidText != null)
                    {
                        return Guid.Parse(guidText);
                    }
                }
                object result;
                // Convert.ChangeType is tried first with the invariant culture, so "1.5" parses as
                // 1.5 whatever the machine locale. If it throws, the type's TypeConverter is used
                // when it accepts the source type. Otherwise the value's ToString text is
                // converted, which can throw again out of this method.
                try
                {
                    result = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                }
                catch
                {
                    TypeConverter converter = TypeDescriptor.GetConverter(type);
                    if (converter != null && converter.CanConvertFrom(valueType))
                    {
                        result = converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
                    }
                    else
                    {
                        result = Convert.ChangeType(value.ToString(), type, CultureInfo.InvariantCulture);
                    }
                }
                return result;
            }

            /// <summary>
            /// Carries one call's inputs as public fields, which must be set before Invoke.
            /// Parameters may be null. License must not be null, because the service path
            /// dereferences it outside any catch that would absorb the error.
            /// </summary>
            internal sealed class MethodInvocation
            {
                public CancellationToken CancellationToken;

                public string MethodName;

                public QlmLicense License;

                public IDictionary<string, object> Parameters;

                public string OperationName;

                /// <summary>
                /// Returns the operation's text result, or an empty string when a call succeeds but
                /// yields nothing usable as text.
                /// </summary>
                internal string Invoke()
                {
                    // Cancellation is checked only here, before any work starts; a token cancelled
                    // later does not interrupt a call already running.
                    if (CancellationToken.IsCancellationRequested)
                    {
                        CancellationToken.ThrowIfCancellationRequested();
                    }
                    // The license path runs only for the three method names below, compared
                    // ignoring case. Control continues to the service path when the license method
                    // is not found, or when anything inside this block throws, including the
                    // invoked method itself.
                    try
                    {
                        if ((new string[] { StringTable.GetResourceString(25370), StringTable.GetResourceString(25578), StringTable.GetResourceString(27585) }).Any((string n) => n.Equals(MethodName, StringComparison.OrdinalIgnoreCase)))
                        {
                            // The method is looked up by a fixed name, public or not, ignoring
                            // case. If several overloads share that name, GetMethod throws
                            // AmbiguousMatchException, which the surrounding catch absorbs.
                            MethodInfo methodInfo = License.GetType().GetMethod(StringTable.GetResourceString(27015), BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                            if (methodInfo != null)
                            {
                                ParameterInfo[] parameters = methodInfo.GetParameters();
                                object[] array = new object[parameters.Length];
                                for (int num = 0; num < parameters.Length; num++)
                                {
                                    ParameterInfo p = parameters[num];
                                    // Out and ref parameters are not filled from the dictionary.
                                    // Their slot gets a placeholder and is read back after the
                                    // call.
                                    if (p.IsOut || p.ParameterType.IsByRef)
                                    {
                                        array[num] = (p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType.GetElementType() ?? typeof(object)) : null);
                                    }
                                    else
                                    {
                                        object obj = null;
                                        // Candidate keys start from the list produced by
                                        // KnownMethodNameComparer.Get, then the parameter's own name, then extra
                                        // aliases for some parameter names.
                                        List<string> list = new List<string>((IEnumerable<string>)(object)KnownMethodNameComparer.Get());
                                        // The parameter's own name is always a candidate key. The
                                        // checks that follow add fixed aliases only for particular
                                        // parameter names.
                                        list.Add(p.Name);
                                        if (p.Name.Equals(StringTable.GetResourceString(102801), StringComparison.OrdinalIgnoreCase))
                                        {
                                            list.Add(StringTable.GetResourceString(102524));
                                        }
                                        if (p.Name.Equals(StringTable.GetResourceString(102515), StringComparison.OrdinalIgnoreCase))
                                        {
                                            list.Add(StringTable.GetResourceString(102509));
                                            list.Add(StringTable.GetResourceString(102502));
                                        }
                                        if (p.Name.Equals(StringTable.GetResourceString(98612), StringComparison.OrdinalIgnoreCase))
                                        {
                                            list.Add(StringTable.GetResourceString(98612));
                                            list.Add(StringTable.GetResourceString(98603));
                                        }
                                        if (p.Name.Equals(StringTable.GetResourceString(98572), StringComparison.OrdinalIgnoreCase))
                                        {
                                            list.Add(StringTable.GetResourceString(98755));
                                        }
                                        if (p.Name.Equals(StringTable.GetResourceString(98411), StringComparison.OrdinalIgnoreCase))
                                        {
                                            list.Add(StringTable.GetResourceString(98456));
                                        }
                                        if (p.Name.Equals(StringTable.GetResourceString(98441), StringComparison.OrdinalIgnoreCase))
                                        {
                                            list.Add(StringTable.GetResourceString(98441));
                                        }
                                        if (p.Name.Equals(StringTable.GetResourceString(100207), StringComparison.OrdinalIgnoreCase))
                                        {
                                            list.Add(StringTable.GetResourceString(100207));
                                        }
                                        if (p.Name.Equals(StringTable.GetResourceString(100197), StringComparison.OrdinalIgnoreCase))
                                        {
                                            list.Add(StringTable.GetResourceString(100197));
                                        }
                                        if (p.Name.Equals(StringTable.GetResourceString(100189), StringComparison.OrdinalIgnoreCase))
                                        {
                                            list.Add(StringTable.GetResourceString(100189));
                                        }
                                        if (p.Name.Equals(StringTable.GetResourceString(100177), StringComparison.OrdinalIgnoreCase))
                                        {
                                            list.Add(StringTable.GetResourceString(100177));
                                        }
                                        // Dictionary enumeration order decides which entry wins
                                        // when more than one key is a candidate.
                                        if (Parameters != null)
                                        {
                                            foreach (KeyValuePair<string, object> kv in Parameters)
                                            {
                                                // An argument is taken from the first dictionary
                                                // entry whose key appears among the candidates,
                                                // under the comparer that KnownMethodNameComparer.Get supplies.
                                                if (list.Contains(kv.Key, (IEqualityComparer<string>)KnownMethodNameComparer.Get()))
                                                {
                                                    obj = kv.Value;
                                                    break;
                                                }
                                            }
                                        }
                                        // For one particular parameter name, OperationName
                                        // supplies the value when no dictionary entry matched.
                                        if (obj == null && p.Name.Equals(StringTable.GetResourceString(102801), StringComparison.OrdinalIgnoreCase))
                                        {
                                            obj = OperationName;
                                        }
                                        // A parameter with no match, or whose matched value is
                                        // null, falls back to its declared default, else to its
                                        // type's default (0, false or null).
                                        if (obj == null)
                                        {
                                            if (p.HasDefaultValue)
                                            {
                                                array[num] = p.DefaultValue;
                                            }
                                            else
                                            {
                                                array[num] = (p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null);
                                            }
                                        }
                                        else
                                        {
                                            // The matched value is coerced to the parameter's
                                            // declared type.
                                            array[num] = AsyncSoapCaller.ConvertValue(obj, p.ParameterType);
                                        }
                                    }
                                }
                                // MethodInfo.Invoke writes out and ref results back into the
                                // argument array. Scanning those slots in order, the first one
                                // that now holds a string becomes the result, ahead of the return
                                // value. A return value that is not a string gives an empty
                                // string.
                                object result = methodInfo.Invoke(License, array);
                                for (int i = 0; i < parameters.Length; i++)
                                {
                                    ParameterInfo parameterInfo = parameters[i];
                                    if (parameterInfo.IsOut || parameterInfo.ParameterType.IsByRef)
                                    {
                                        string outText = array[i] as string;
                                        if (outText != null)
                                        {
                                            return outText;
                                        }
                                    }
                                }
                                string resultText = result as string;
                                if (resultText != null)
                                {
                                    return resultText;
                                }
                                return string.Empty;
                            }
                        }
                    }
                    catch
                    {
                    }
                    // From here on the call goes through a web-service proxy created for
                    // OperationName and the license's GUID.
                    QlmLicenseLib.QlmWebService.QlmService qlmService = null;
                    try
                    {
                        // Some license builds lack CreateConfiguredService. The older factory
                        // without the soap-extension flag is used then.
                        qlmService = License.CreateConfiguredService(OperationName, License.GUID, License.EnableSoapExtension);
                    }
                    catch (MissingMethodException)
                    {
                        qlmService = License.CreateService(OperationName, License.GUID);
                    }
                    // A factory that returns no proxy ends the call with
                    // InvalidOperationException.
                    if (qlmService == null)
                    {
                        throw new InvalidOperationException(StringTable.GetResourceString(100159));
                    }
                    object obj2 = qlmService;
                    Type type = obj2.GetType();
                    // The plain name is searched first, and the name with a fixed suffix only when
                    // no public instance method matches the plain name. All overloads of the first
                    // matching name are kept.
                    string[] array2 = new string[]
                    {
                        MethodName,
                        MethodName + StringTable.GetResourceString(100101)
                    };
                    List<MethodInfo> list2 = new List<MethodInfo>();
                    for (int j = 0; j < array2.Length; j++)
                    {
                        string name = array2[j];
                        list2.AddRange(from m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
                                       where m.Name.Equals(name, StringComparison.OrdinalIgnoreCase)
                                       select m);
                        if (list2.Count > 0)
                        {
                            break;
                        }
                    }
                    // When neither name matches, MissingMethodException is raised with the method
                    // name in its message.
                    if (list2.Count == 0)
                    {
                        throw new MissingMethodException(string.Concat(new string[]
                        {
                            StringTable.GetResourceString(100259),
                            MethodName,
                            StringTable.GetResourceString(99944),
                            MethodName,
                            StringTable.GetResourceString(99892)
                        }));
                    }
                    // Overloads are tried in turn, and the first one that completes without
                    // throwing supplies the result. A failure only records its exception so that
                    // the next overload can be tried.
                    Exception ex = null;
                    foreach (MethodInfo mi in list2)
                    {
                        try
                        {
                            ParameterInfo[] parameters2 = mi.GetParameters();
                            object[] array3 = new object[parameters2.Length];
                            for (int k = 0; k < parameters2.Length; k++)
                            {
                                ParameterInfo pi = parameters2[k];
                                object obj3 = null;
                                // Arguments are matched by parameter name, ignoring case. When
                                // nothing matches, FirstOrDefault returns a default pair with a
                                // null key, which the IsNullOrEmpty check detects. An entry whose
                                // value is null counts as no match.
                                if (Parameters != null && Parameters.Count > 0)
                                {
                                    KeyValuePair<string, object> kv2 = Parameters.FirstOrDefault((KeyValuePair<string, object> kv) => kv.Key.Equals(pi.Name, StringComparison.OrdinalIgnoreCase));
                                    if (!string.IsNullOrEmpty(kv2.Key))
                                    {
                                        obj3 = kv2.Value;
                                    }
                                }
                                // A parameter with one particular name receives
                                // QlmWebServiceUtils.soapExtension when no entry supplied it.
                                if (obj3 == null && pi.Name.Equals(StringTable.GetResourceString(102241), StringComparison.OrdinalIgnoreCase))
                                {
                                    obj3 = QlmWebServiceUtils.soapExtension;
                                }
                                // Positional fallback applies only when the dictionary holds
                                // exactly as many entries as the overload has parameters.
                                // Parameter k then takes the k-th entry in enumeration order, so
                                // entries {a, b} for parameters (x, y) give x the value of a and y
                                // the value of b.
                                if (obj3 == null && Parameters != null && Parameters.Count == parameters2.Length)
                                {
                                    try
                                    {
                                        KeyValuePair<string, object> kv3 = Parameters.ElementAt(k);
                                        obj3 = kv3.Value;
                                    }
                                    catch
                                    {
                                        obj3 = null;
                                    }
                                }
                                // Parameters still without a value get their declared default or
                                // their type's default, as on the license path.
                                if (obj3 == null)
                                {
                                    if (pi.HasDefaultValue)
                                    {
                                        array3[k] = pi.DefaultValue;
                                    }
                                    else
                                    {
                                        array3[k] = (pi.ParameterType.IsValueType ? Activator.CreateInstance(pi.ParameterType) : null);
                                    }
                                }
                                else
                                {
                                    // By-ref parameter types are unwrapped to their element type
                                    // before conversion, because a value cannot be converted to a
                                    // ByRef type itself.
                                    array3[k] = AsyncSoapCaller.ConvertValue(obj3, pi.ParameterType.IsByRef ? pi.ParameterType.GetElementType() : pi.ParameterType);
                                }
                            }
                            // A returned Task is waited on synchronously; GetResult rethrows the
                            // task's own exception rather than an AggregateException. If the
                            // task's type exposes the property with the fixed name below, its
                            // value becomes the result; otherwise the result is null.
                            object obj4 = mi.Invoke(obj2, array3);
                            Task task = obj4 as Task;
                            if (task != null)
                            {
                                task.GetAwaiter().GetResult();
                                PropertyInfo property = task.GetType().GetProperty(StringTable.GetResourceString(102213));
                                if (property != null)
                                {
                                    obj4 = property.GetValue(task);
                                }
                                else
                                {
                                    obj4 = null;
                                }
                            }
                            // A string result is returned as is. Any other object is reduced to
                            // text through the first of two fixed-name properties it has, or
                            // through its own ToString when it has neither. A null property value
                            // gives an empty string.
                            string text = obj4 as string;
                            if (text != null)
                            {
                                return text;
                            }
                            if (obj4 != null)
                            {
                                PropertyInfo property2 = obj4.GetType().GetProperty(StringTable.GetResourceString(102206)) ?? obj4.GetType().GetProperty(StringTable.GetResourceString(102198));
                                if (property2 != null)
                                {
                                    object obj5 = property2.GetValue(obj4);
                                    string result2 = ((obj5 != null) ? obj5.ToString() : null) ?? string.Empty;
                                    return result2;
                                }
                                return obj4.ToString();
                            }
                            // When there is no result object, out parameters are examined in
                            // order. The first one that either has the particular name or is an
                            // out string supplies the text, and a null slot gives an empty string.
                            for (int l = 0; l < parameters2.Length; l++)
                            {
                                ParameterInfo parameterInfo2 = parameters2[l];
                                if (parameterInfo2.IsOut && parameterInfo2.Name.Equals(StringTable.GetResourceString(102198), StringComparison.OrdinalIgnoreCase))
                                {
                                    object obj6 = array3[l];
                                    string result3 = ((obj6 != null) ? obj6.ToString() : null) ?? string.Empty;
                                    return result3;
                                }
                                if (parameterInfo2.IsOut && parameterInfo2.ParameterType == typeof(string).MakeByRefType())
                                {
                                    object obj7 = array3[l];
                                    string result4 = ((obj7 != null) ? obj7.ToString() : null) ?? string.Empty;
                                    return result4;
                                }
                            }
                            // A call that succeeded but produced nothing usable returns an empty
                            // string rather than trying the next overload.
                            return string.Empty;
                        }
                        catch (TargetInvocationException ex2)
                        {
                            ex = (ex2.InnerException ?? ex2);
                        }
                        catch (Exception ex3)
                        {
                            ex = ex3;
                        }
                    }
                    // Once every overload has failed, the exception recorded from the last one is
                    // thrown to the caller.
                    throw (ex ?? new MissingMethodException(string.Concat(
                        StringTable.GetResourceString(102180),
                        MethodName,
                        StringTable.GetResourceString(112285))));
                }
            }
        }
    }
}
