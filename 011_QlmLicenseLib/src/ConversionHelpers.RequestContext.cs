/*
 * Resolves a string for a request by calling methods through reflection, first on the license
 * object and, if that stage yields nothing, on a web service object built from it. CallAsync only
 * checks that a license is held and then awaits FetchAsync. RequestContext.ResolveValue uses the
 * request's Label, Properties, Tag, License and Token. It binds each method parameter from
 * Properties by name, then by a fallback value, then by the parameter default. The first stage
 * runs only when Label passes Filter, and its exceptions are discarded. The second stage tries
 * each matching service overload in turn and rethrows the last failure if none succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using QlmLicenseLib;

internal static partial class ConversionHelpers
{
    internal sealed partial class LicenseFetcher : IJsonSerializer
    {
        /// <summary>
        /// Throws before any work when no license is held; otherwise the caller's token goes
        /// straight to FetchAsync, and ConfigureAwait(false) lets the continuation run without the
        /// captured context.
        /// </summary>
        public async Task<string> CallAsync(string domain, string userName, IDictionary<string, object> arguments, CancellationToken cancellationToken)
        {
            if (license == null)
            {
                throw new InvalidOperationException(StringTable.Lookup(110422));
            }
            return await FetchAsync(license, domain, userName, arguments, cancellationToken).ConfigureAwait(false);
        }

        internal sealed partial class RequestContext
        {
            /// <summary>
            /// Runs synchronously in two stages and returns as soon as either stage produces a
            /// string.
            /// </summary>
            internal string ResolveValue()
            {
                // Cancellation is checked only here, so once the reflection calls start, the token
                // no longer stops them.
                if (Token.IsCancellationRequested)
                {
                    Token.ThrowIfCancellationRequested();
                }
                try
                {
                    string[] source = [StringTable.Lookup(106438), StringTable.Lookup(106406), StringTable.Lookup(103933)];
                    // The ??= keeps any Filter assigned before the first call; otherwise the
                    // case-insensitive Label comparison is stored and reused on later calls.
                    Filter ??= MatchesProductName;
                    if (source.Any(Filter))
                    {
                        Type type = License.GetType();
                        // The name is matched ignoring case across public and non-public members;
                        // if several overloads share it, GetMethod throws, the empty catch
                        // swallows that, and control moves to the service stage.
                        MethodInfo method = type.GetMethod(StringTable.Lookup(103634), BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                        if (method != null)
                        {
                            ParameterInfo[] parameterInfos = method.GetParameters();
                            object[] array = new object[parameterInfos.Length];
                            for (int i = 0; i < parameterInfos.Length; i++)
                            {
                                ParameterInfo parameterInfo = parameterInfos[i];
                                // By-ref and out slots are not bound from Properties; they only
                                // get an initial value, and Invoke writes their final values back
                                // into array.
                                if (parameterInfo.IsOut || parameterInfo.ParameterType.IsByRef)
                                {
                                    array[i] = parameterInfo.ParameterType.IsValueType
                                        ? Activator.CreateInstance(parameterInfo.ParameterType.GetElementType() ?? typeof(object))
                                        : null;
                                    continue;
                                }
                                string name = parameterInfo.Name;
                                object value = null;
                                // The lookup keys always start with the parameter's own name, and
                                // a few names add extra keys; a name added twice does no harm
                                // because only Contains is used.
                                var list = new List<string> { name };
                                if (string.Equals(name, StringTable.Lookup(103609), StringComparison.OrdinalIgnoreCase))
                                {
                                    list.Add(StringTable.Lookup(103580));
                                }
                                if (string.Equals(name, StringTable.Lookup(98728), StringComparison.OrdinalIgnoreCase))
                                {
                                    list.Add(StringTable.Lookup(98749));
                                    list.Add(StringTable.Lookup(98694));
                                }
                                if (string.Equals(name, StringTable.Lookup(98706), StringComparison.OrdinalIgnoreCase))
                                {
                                    list.Add(StringTable.Lookup(98706));
                                    list.Add(StringTable.Lookup(98376));
                                }
                                if (string.Equals(name, StringTable.Lookup(98396), StringComparison.OrdinalIgnoreCase))
                                {
                                    list.Add(StringTable.Lookup(98534));
                                }
                                if (string.Equals(name, StringTable.Lookup(99516), StringComparison.OrdinalIgnoreCase))
                                {
                                    list.Add(StringTable.Lookup(99485));
                                }
                                if (string.Equals(name, StringTable.Lookup(100217), StringComparison.OrdinalIgnoreCase))
                                {
                                    list.Add(StringTable.Lookup(100217));
                                }
                                if (string.Equals(name, StringTable.Lookup(162522), StringComparison.OrdinalIgnoreCase))
                                {
                                    list.Add(StringTable.Lookup(162522));
                                }
                                if (string.Equals(name, StringTable.Lookup(161101), StringComparison.OrdinalIgnoreCase))
                                {
                                    list.Add(StringTable.Lookup(161101));
                                }
                                if (string.Equals(name, StringTable.Lookup(161059), StringComparison.OrdinalIgnoreCase))
                                {
                                    list.Add(StringTable.Lookup(161059));
                                }
                                if (string.Equals(name, StringTable.Lookup(159400), StringComparison.OrdinalIgnoreCase))
                                {
                                    list.Add(StringTable.Lookup(159400));
                                }
                                // Properties is walked in its enumeration order and the first
                                // entry whose key equals any lookup key (ignoring case) wins; for
                                // example, the alias added for the 103609 name matches an entry
                                // stored under that alias.
                                if (Properties != null)
                                {
                                    foreach (KeyValuePair<string, object> item in Properties)
                                    {
                                        if (list.Contains(item.Key, StringComparer.OrdinalIgnoreCase))
                                        {
                                            value = item.Value;
                                            break;
                                        }
                                    }
                                }
                                // Only this one parameter name falls back to Tag when no property
                                // matched.
                                if (value == null && string.Equals(name, StringTable.Lookup(103609), StringComparison.OrdinalIgnoreCase))
                                {
                                    value = Tag;
                                }
                                // An unbound parameter takes its declared default, or otherwise
                                // default(T) for value types and null for reference types.
                                if (value == null)
                                {
                                    array[i] = parameterInfo.HasDefaultValue
                                        ? parameterInfo.DefaultValue
                                        : (parameterInfo.ParameterType.IsValueType ? Activator.CreateInstance(parameterInfo.ParameterType) : null);
                                }
                                else
                                {
                                    // A value that cannot be converted to the parameter type
                                    // throws here, and the outer catch sends control to the
                                    // service stage.
                                    array[i] = Convert.ChangeType(value, parameterInfo.ParameterType);
                                }
                            }
                            object result = method.Invoke(License, array);
                            // A string left in any by-ref or out slot takes priority over the
                            // return value, and the first such slot in parameter order wins.
                            for (int num = 0; num < parameterInfos.Length; num++)
                            {
                                ParameterInfo parameterInfo2 = parameterInfos[num];
                                if (parameterInfo2.IsOut || parameterInfo2.ParameterType.IsByRef)
                                {
                                    if (array[num] is string text)
                                    {
                                        return text;
                                    }
                                }
                            }
                            if (result is string text2)
                            {
                                return text2;
                            }
                            // Once the license method has been invoked without an exception, an
                            // empty string is returned and the service stage is skipped.
                            return string.Empty;
                        }
                    }
                }
                catch
                {
                }

                // Reached when Filter rejects every name, the license method is missing, or the
                // first stage threw; any exception from that stage is discarded.
                QlmWebService.QlmService qlmService = null;
                try
                {
                    // Only a MissingMethodException switches to the other initializer, which takes
                    // no filename argument; other exceptions propagate to the caller.
                    qlmService = Qlm5VersionHelper.CreateQlmService(License, Tag, UtilityService.GetApplicationProduct(License), UtilityService.GetApplicationFilename(License));
                }
                catch (MissingMethodException)
                {
                    qlmService = QlmWebServiceUtils.InitQlmService(License, Tag, UtilityService.GetApplicationProduct(License));
                }
                if (qlmService == null)
                {
                    throw new InvalidOperationException(StringTable.Lookup(159368));
                }
                object obj = qlmService;

                Type serviceType = obj.GetType();
                // Methods named exactly Label are searched first; the suffixed name is tried only
                // if no method is named Label. For example, with Label "X", the "X" overloads
                // shadow the suffixed ones whenever any "X" overload exists.
                string[] names = [Label, Label + StringTable.Lookup(156447)];
                var methods = new List<MethodInfo>();
                foreach (string candidateName in names)
                {
                    // All public instance overloads with that name are gathered, ignoring case,
                    // and each is tried in the order reflection returns them.
                    methods.AddRange(serviceType.GetMethods(BindingFlags.Instance | BindingFlags.Public)
                        .Where(m => string.Equals(m.Name, candidateName, StringComparison.OrdinalIgnoreCase)));
                    if (methods.Count > 0)
                    {
                        break;
                    }
                }
                if (methods.Count == 0)
                {
                    throw new InvalidOperationException($"{StringTable.Lookup(156619)}{Label}{StringTable.Lookup(156360)}{Label}{StringTable.Lookup(156198)}");
                }

                // Holds the exception from the most recent overload that failed, so the final
                // throw reports the last attempt.
                Exception lastError = null;
                foreach (MethodInfo methodInfo in methods)
                {
                    try
                    {
                        ParameterInfo[] parameterInfos2 = methodInfo.GetParameters();
                        object[] array4 = new object[parameterInfos2.Length];
                        for (int i = 0; i < parameterInfos2.Length; i++)
                        {
                            ParameterInfo parameter = parameterInfos2[i];
                            object parameterValue = null;
                            if (Properties != null && Properties.Count > 0)
                            {
                                // FirstOrDefault yields a pair with a null key when nothing
                                // matches, which the IsNullOrEmpty check treats as no value, and
                                // so does an entry whose key is empty.
                                KeyValuePair<string, object> pair = Properties.FirstOrDefault(
                                    keyValuePair => string.Equals(keyValuePair.Key, parameter.Name, StringComparison.OrdinalIgnoreCase));
                                if (!string.IsNullOrEmpty(pair.Key))
                                {
                                    parameterValue = pair.Value;
                                }
                            }
                            // This one parameter name falls back to the static soapExtension value
                            // when no property supplied it.
                            if (parameterValue == null && string.Equals(parameter.Name, StringTable.Lookup(157123), StringComparison.OrdinalIgnoreCase))
                            {
                                parameterValue = QlmWebServiceUtils.soapExtension;
                            }
                            // Positional binding is used only when the property count equals the
                            // parameter count, and it relies on enumeration order. For example,
                            // with three properties and three parameters, an unmatched second
                            // parameter takes the second entry.
                            if (parameterValue == null && Properties != null && Properties.Count == parameterInfos2.Length)
                            {
                                try
                                {
                                    parameterValue = Properties.ElementAt(i).Value;
                                }
                                catch
                                {
                                    parameterValue = null;
                                }
                            }
                            if (parameterValue == null)
                            {
                                array4[i] = parameter.HasDefaultValue
                                    ? parameter.DefaultValue
                                    : (parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType) : null);
                            }
                            else
                            {
                                // For by-ref parameters the value is converted to the element
                                // type, because ChangeType cannot target a by-ref type; a failed
                                // conversion is caught below and the next overload is tried.
                                array4[i] = Convert.ChangeType(parameterValue, parameter.ParameterType.IsByRef ? parameter.ParameterType.GetElementType() : parameter.ParameterType);
                            }
                        }

                        object result4 = methodInfo.Invoke(obj, array4);
                        if (result4 is Task task)
                        {
                            // An asynchronous result is awaited by blocking, so its exception
                            // surfaces here and moves on to the next overload. Its value is then
                            // read through a named property, and the result becomes null if the
                            // task type lacks that property.
                            task.GetAwaiter().GetResult();
                            PropertyInfo resultProperty = task.GetType().GetProperty(StringTable.Lookup(157141));
                            result4 = resultProperty != null ? resultProperty.GetValue(task) : null;
                        }
                        if (result4 is string text3)
                        {
                            return text3;
                        }
                        // A non-string result is unwrapped through the first of two named
                        // properties it exposes, giving an empty string when that property's value
                        // is null; otherwise its ToString() is returned.
                        if (result4 != null)
                        {
                            PropertyInfo valueProperty = result4.GetType().GetProperty(StringTable.Lookup(157150))
                                ?? result4.GetType().GetProperty(StringTable.Lookup(154246));
                            if (valueProperty != null)
                            {
                                object propertyValue = valueProperty.GetValue(result4);
                                return propertyValue?.ToString() ?? string.Empty;
                            }
                            return result4.ToString();
                        }
                        // When the call returned null, an out parameter with the given name or any
                        // out string is used instead, whichever comes first in parameter order.
                        for (int num = 0; num < parameterInfos2.Length; num++)
                        {
                            ParameterInfo outParameter = parameterInfos2[num];
                            if (outParameter.IsOut && string.Equals(outParameter.Name, StringTable.Lookup(154246), StringComparison.OrdinalIgnoreCase))
                            {
                                return array4[num]?.ToString() ?? string.Empty;
                            }
                            if (outParameter.IsOut && outParameter.ParameterType == typeof(string).MakeByRefType())
                            {
                                return array4[num]?.ToString() ?? string.Empty;
                            }
                        }
                        return string.Empty;
                    }
                    catch (TargetInvocationException ex)
                    {
                        // The reflection wrapper is removed so the caller sees the exception the
                        // service method itself threw.
                        lastError = ex.InnerException ?? ex;
                    }
                    catch (Exception ex)
                    {
                        lastError = ex;
                    }
                }
                // Rethrows the failure from the last overload tried once every candidate has
                // thrown.
                throw lastError ?? new InvalidOperationException(string.Concat(StringTable.Lookup(152219), Label, StringTable.Lookup(151295)));
            }

            /// <summary>
            /// Default Filter: true when the candidate equals Label, ignoring case.
            /// </summary>
            internal bool MatchesProductName(string a)
            {
                return string.Equals(a, Label, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
