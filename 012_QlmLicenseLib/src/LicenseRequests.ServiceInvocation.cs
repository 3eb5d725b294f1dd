/*
 * Runs one named licensing operation for an activation request, either asynchronously through
 * CallbackAsync or synchronously inside InvokeContext. InvokeService first tries a method on the
 * license object, but only when Identifier matches one of three resolved operation names. Any
 * failure on that path is swallowed, and control falls through to the QLM web service proxy. On
 * the service path it finds methods named Identifier or Identifier plus a suffix, binds arguments
 * by name, by a soap-extension rule or by position, and returns the first overload's result as a
 * string. Cancellation is checked once, at entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using QlmLicenseLib;
using QlmLicenseLib.QlmWebService;

internal static partial class LicenseRequests {
    internal sealed partial class ActivationRequester : LicenseRequestBase {
        /// <summary>
        /// Throws before any call when no license is attached; otherwise awaits CallbackAsync with
        /// ConfigureAwait(false), so the continuation does not resume on the caller's context.
        /// </summary>
        internal async Task<string> ExecuteStringAsync(string soapAction, string endpoint, IDictionary<string, object> arguments, CancellationToken cancelToken) {
            if (license == null) throw new InvalidOperationException(StringTable.Resolve(9176));
            return await CallbackAsync(license, soapAction, endpoint, arguments, cancelToken).ConfigureAwait(false);
        }

        internal sealed partial class InvokeContext {
            internal string InvokeService() {
                // The token is observed only here; once a reflective or service call starts,
                // cancellation is not consulted again.
                Token.ThrowIfCancellationRequested();

                // Every exception in the license-object path, including lookup, binding and
                // conversion failures, lands in the empty catch below, so the code falls back to
                // the web service instead of failing.
                try {
                    var licenseOperations = new string[] { StringTable.Resolve(10797), StringTable.Resolve(10884), StringTable.Resolve(10977) };
                    // Matching is ordinal and ignores case; for any other Identifier the license
                    // object is skipped entirely.
                    if (licenseOperations.Any(MatchesOperationName)) {
                        // GetMethod looks across public and non-public instance methods ignoring
                        // case; if several overloads share the name it throws
                        // AmbiguousMatchException, which the empty catch turns into the web
                        // service fallback.
                        var licenseMethod = License.GetType().GetMethod(StringTable.Resolve(10948), BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                        if (licenseMethod != null) {
                            var methodParameters = licenseMethod.GetParameters();
                            var args = new object[methodParameters.Length];

                            for (var i = 0; i < methodParameters.Length; i++) {
                                var parameter = methodParameters[i];
                                if (parameter.IsOut || parameter.ParameterType.IsByRef) {
                                    // Out and by-ref slots are never filled from Parameters; they
                                    // only hold a placeholder, and their values are read back
                                    // after the call.
                                    args[i] = parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType.GetElementType() ?? typeof(object)) : null;
                                    continue;
                                }

                                object value = null;
                                // Each parameter is looked up under its own name plus the aliases
                                // added below, so an entry stored under an alias still reaches it.
                                var keyCandidates = new List<string> { parameter.Name };

                                // Aliases are added only when the parameter's name equals a
                                // resolved name, compared ordinally ignoring case.
                                if (string.Equals(parameter.Name, StringTable.Resolve(9473), StringComparison.OrdinalIgnoreCase)) {
                                    keyCandidates.Add(StringTable.Resolve(9145));
                                }
                                if (string.Equals(parameter.Name, StringTable.Resolve(8736), StringComparison.OrdinalIgnoreCase)) {
                                    keyCandidates.Add(StringTable.Resolve(8728));
                                    keyCandidates.Add(StringTable.Resolve(8721));
                                }
                                if (string.Equals(parameter.Name, StringTable.Resolve(8715), StringComparison.OrdinalIgnoreCase)) {
                                    keyCandidates.Add(StringTable.Resolve(8715));
                                    keyCandidates.Add(StringTable.Resolve(8706));
                                }
                                if (string.Equals(parameter.Name, StringTable.Resolve(8808), StringComparison.OrdinalIgnoreCase)) {
                                    keyCandidates.Add(StringTable.Resolve(8792));
                                }
                                if (string.Equals(parameter.Name, StringTable.Resolve(8777), StringComparison.OrdinalIgnoreCase)) {
                                    keyCandidates.Add(StringTable.Resolve(8769));
                                }
                                if (string.Equals(parameter.Name, StringTable.Resolve(8839), StringComparison.OrdinalIgnoreCase)) {
                                    keyCandidates.Add(StringTable.Resolve(8839));
                                }
                                if (string.Equals(parameter.Name, StringTable.Resolve(15162), StringComparison.OrdinalIgnoreCase)) {
                                    keyCandidates.Add(StringTable.Resolve(15162));
                                }
                                if (string.Equals(parameter.Name, StringTable.Resolve(15204), StringComparison.OrdinalIgnoreCase)) {
                                    keyCandidates.Add(StringTable.Resolve(15204));
                                }
                                if (string.Equals(parameter.Name, StringTable.Resolve(15196), StringComparison.OrdinalIgnoreCase)) {
                                    keyCandidates.Add(StringTable.Resolve(15196));
                                }
                                if (string.Equals(parameter.Name, StringTable.Resolve(15275), StringComparison.OrdinalIgnoreCase)) {
                                    keyCandidates.Add(StringTable.Resolve(15275));
                                }

                                // Enumeration order of Parameters decides which entry wins when
                                // more than one key matches a candidate, since the loop stops at
                                // the first match.
                                if (Parameters != null) {
                                    foreach (var pair in Parameters) {
                                        if (keyCandidates.Contains(pair.Key, StringComparer.OrdinalIgnoreCase)) {
                                            value = pair.Value;
                                            break;
                                        }
                                    }
                                }

                                // For the parameter covered by the first alias rule, the context's
                                // Value is the fallback when no entry supplied one.
                                if (value == null && string.Equals(parameter.Name, StringTable.Resolve(9473), StringComparison.OrdinalIgnoreCase)) {
                                    value = Value;
                                }

                                // A missing value becomes the declared default, otherwise
                                // default(T) for value types and null for reference types; for
                                // example, an int parameter with no default receives 0.
                                if (value == null) {
                                    if (parameter.HasDefaultValue)
                                        args[i] = parameter.DefaultValue;
                                    else
                                        args[i] = parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType) : null;
                                }
                                else {
                                    // Convert.ChangeType needs an IConvertible source; a failed
                                    // conversion throws, and the empty catch below sends the
                                    // request to the web service.
                                    args[i] = Convert.ChangeType(value, parameter.ParameterType);
                                }
                            }

                            // Invoke writes out and ref results back into args, which is what the
                            // scan below reads.
                            var licenseResult = licenseMethod.Invoke(License, args);
                            for (var i = 0; i < methodParameters.Length; i++) {
                                // The first by-ref argument holding a string takes precedence over
                                // the return value; for example, a method returning bool with an
                                // out string yields that string.
                                if ((methodParameters[i].IsOut || methodParameters[i].ParameterType.IsByRef) && args[i] is string outText)
                                    return outText;
                            }
                            // A return value that is not a string, including null, becomes an
                            // empty string.
                            return licenseResult as string ?? string.Empty;
                        }
                    }
                }
                catch {
                }

                QlmService service = null;
                try {
                    // Prefers the GetWebService overload that also takes the UseProxy setting.
                    service = QlmWebServiceUtils.GetWebService(License, Value, License.DefaultWebServiceUrl, License.UseProxy);
                }
                catch (MissingMethodException) {
                    // When calling the four-argument overload raises MissingMethodException, the
                    // three-argument form is used instead.
                    service = QlmWebServiceUtils.GetWebService(License, Value, License.DefaultWebServiceUrl);
                }
                if (service == null) throw new InvalidOperationException(StringTable.Resolve(15257));

                var serviceType = service.GetType();
                // The plain name is searched first; the suffixed name is tried only when no method
                // with the plain name exists, because the loop stops at the first name with
                // matches. Every overload found under that name is kept and tried in turn.
                var methodNames = new string[] { Identifier, Identifier + StringTable.Resolve(14869) };
                var methodInfo = new List<MethodInfo>();
                foreach (var methodName in methodNames) {
                    methodInfo.AddRange(serviceType.GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(a => string.Equals(a.Name, methodName, StringComparison.OrdinalIgnoreCase)));
                    if (methodInfo.Count > 0) break;
                }

                if (methodInfo.Count == 0) {
                    throw new MissingMethodException(StringTable.Resolve(14913) + Identifier + StringTable.Resolve(13732) + Identifier + StringTable.Resolve(13779));
                }

                // Holds the failure of the most recent overload, so that after all of them fail
                // the last one's exception is rethrown.
                Exception lastException = null;
                foreach (var mi in methodInfo) {
                    try {
                        var methodParameters = mi.GetParameters();
                        var args = new object[methodParameters.Length];

                        for (var i = 0; i < methodParameters.Length; i++) {
                            var parameter = methodParameters[i];
                            object value = null;
                            if (Parameters != null && Parameters.Count > 0) {
                                // When no key matches, FirstOrDefault yields a default pair whose
                                // key is null, which the IsNullOrEmpty check filters out.
                                var exactValue = Parameters.FirstOrDefault(p => string.Equals(p.Key, parameter.Name, StringComparison.OrdinalIgnoreCase));
                                if (!string.IsNullOrEmpty(exactValue.Key)) value = exactValue.Value;
                            }

                            // A parameter with this resolved name receives the shared
                            // soapExtension value when no entry supplied one.
                            if (value == null && string.Equals(parameter.Name, StringTable.Resolve(14120), StringComparison.OrdinalIgnoreCase)) {
                                value = QlmWebServiceUtils.soapExtension;
                            }

                            // Positional binding applies only when the entry count equals the
                            // parameter count. For example, with two entries and two parameters,
                            // an unmatched second parameter takes the second enumerated entry's
                            // value. A failure there just leaves the value null.
                            if (value == null && Parameters != null && Parameters.Count == methodParameters.Length) {
                                try { value = Parameters.ElementAt(i).Value; } catch { value = null; }
                            }

                            if (value == null) {
                                if (parameter.HasDefaultValue)
                                    args[i] = parameter.DefaultValue;
                                else
                                    args[i] = parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType) : null;
                            }
                            else {
                                // By-ref parameters are converted to their element type, because
                                // ChangeType cannot target a by-ref type.
                                args[i] = Convert.ChangeType(value, parameter.ParameterType.IsByRef ? parameter.ParameterType.GetElementType() : parameter.ParameterType);
                            }
                        }

                        var result = mi.Invoke(service, args);
                        // A task result is waited on synchronously, and its value is read through
                        // a property with a resolved name. When that property is absent, the
                        // result becomes null and the out-parameter scan below decides the return.
                        if (result is Task task) {
                            task.GetAwaiter().GetResult();
                            var resultProperty = task.GetType().GetProperty(StringTable.Resolve(14207));
                            result = resultProperty != null ? resultProperty.GetValue(task) : null;
                        }

                        if (result is string text) return text;
                        if (result != null) {
                            // For a non-string object, a property under either of two resolved
                            // names takes precedence, and its value's text is returned, or empty
                            // when null. Otherwise the object's own ToString is used.
                            var valueProperty = result.GetType().GetProperty(StringTable.Resolve(14170)) ?? result.GetType().GetProperty(StringTable.Resolve(19668));
                            if (valueProperty != null) {
                                var propertyValue = valueProperty.GetValue(result);
                                return propertyValue?.ToString() ?? string.Empty;
                            }
                            return result.ToString();
                        }

                        // Reached only when the result is null. An out parameter with the resolved
                        // name is returned, or else any out string, whichever comes first in
                        // parameter order.
                        for (var i = 0; i < methodParameters.Length; i++) {
                            if (methodParameters[i].IsOut && string.Equals(methodParameters[i].Name, StringTable.Resolve(19668), StringComparison.OrdinalIgnoreCase))
                                return args[i]?.ToString() ?? string.Empty;
                            if (methodParameters[i].IsOut && methodParameters[i].ParameterType == typeof(string).MakeByRefType())
                                return args[i]?.ToString() ?? string.Empty;
                        }
                        // An empty string still counts as success, so no further overloads are
                        // tried.
                        return string.Empty;
                    }
                    catch (TargetInvocationException targetException) {
                        // Unwrapping keeps the service method's own exception rather than the
                        // reflection wrapper.
                        lastException = targetException.InnerException ?? targetException;
                    }
                    catch (Exception ex) {
                        lastException = ex;
                    }
                }

                // Rethrows the failure of the last overload tried.
                throw lastException ?? new MissingMethodException(StringTable.Resolve(19651) + Identifier + StringTable.Resolve(20252));
            }

            /// <summary>
            /// Ordinal comparison ignoring case; two null values compare equal.
            /// </summary>
            internal bool MatchesOperationName(string operation) {
                return string.Equals(operation, Identifier, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
