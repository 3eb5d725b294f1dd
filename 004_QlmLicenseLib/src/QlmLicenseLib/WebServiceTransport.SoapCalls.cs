using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace QlmLicenseLib {
	internal static partial class WebServiceTransport {
		internal sealed partial class SoapTransport : IWebServiceTransport {
			private static object d(object value, Type targetType) {
				if (value == null) return targetType.IsValueType ? Activator.CreateInstance(targetType) : null;
				var sourceType = value.GetType();
				if (targetType.IsAssignableFrom(sourceType)) return value;
				var effectiveType = Nullable.GetUnderlyingType(targetType) ?? targetType;
				if (effectiveType.IsArray) {
					var elementType = effectiveType.GetElementType() ?? typeof(object);
					if (value is string stringValue) {
						var parts = stringValue.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()).ToArray();
						var arr = Array.CreateInstance(elementType, parts.Length);
						for (var index = 0; index < parts.Length; index++) arr.SetValue(Convert.ChangeType(parts[index], elementType, CultureInfo.InvariantCulture), index);
						return arr;
					}
					if (value is System.Collections.IEnumerable enumerable && !(value is string)) {
						var items = new List<object?>();
						foreach (var item in enumerable) items.Add(d(item, elementType));
						var arr = Array.CreateInstance(elementType, items.Count);
						for (var index = 0; index < items.Count; index++) arr.SetValue(items[index], index);
						return arr;
					}
					var fallback = Array.CreateInstance(elementType, 1);
					fallback.SetValue(d(value, elementType), 0);
					return fallback;
				}
				if (effectiveType.IsEnum) {
					if (value is string s) return Enum.Parse(effectiveType, s, true);
					return Enum.ToObject(effectiveType, Convert.ChangeType(value, Enum.GetUnderlyingType(effectiveType), CultureInfo.InvariantCulture));
				}
				if (effectiveType == typeof(Guid) && value is string gs) return Guid.Parse(gs);
				try {
					return Convert.ChangeType(value, effectiveType, CultureInfo.InvariantCulture);
				} catch {
					var converter = System.ComponentModel.TypeDescriptor.GetConverter(effectiveType);
					if (converter != null && converter.CanConvertFrom(sourceType)) return converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
					return Convert.ChangeType(value.ToString(), effectiveType, CultureInfo.InvariantCulture);
				}
			}

			public async Task<string> CallAsync(string method, string dispidOrMethodName, IDictionary<string, object> args, CancellationToken token) {
				if (rz == null) throw new InvalidOperationException(ik.a(3716));
				return await CallAsync(rz, method, dispidOrMethodName, args, token).ConfigureAwait(false);
			}

			public
				async
				Task<string> CallAsync(string webServiceName, string method, string dispidOrMethodName, IDictionary<string, object> args, CancellationToken token) {
				token.ThrowIfCancellationRequested();
				// Prefer calling the check method directly on the license object
				try {
					if ((new[] { ik.a(53482), ik.a(53810), ik.a(53906) }).Any(n => string.Equals(n, dispidOrMethodName, StringComparison.OrdinalIgnoreCase))) {
						var miEarly = c.GetType().GetMethod(ik.a(53967), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase);
						if (miEarly != null) {
							var parms = miEarly.GetParameters();
							var oargs = new object?[parms.Length];
							for (var i = 0; i < parms.Length; i++) {
								var pi = parms[i];
								if (pi.IsOut || pi.ParameterType.IsByRef) {
									oargs[i] = pi.ParameterType.IsValueType ? Activator.CreateInstance(pi.ParameterType.GetElementType() ?? typeof(object)) : null;
									continue;
								}
								// Map candidate XML keys to parameter name variants
								object? val = null;
								var candidates = new List<string> { pi.Name! };
								if (string.Equals(pi.Name, ik.a(53988), StringComparison.OrdinalIgnoreCase)) candidates.Add(ik.a(54051));
								if (string.Equals(pi.Name, ik.a(56454), StringComparison.OrdinalIgnoreCase)) { candidates.Add(ik.a(56597)); candidates.Add(ik.a(56759)); }
								if (string.Equals(pi.Name, ik.a(56907), StringComparison.OrdinalIgnoreCase)) { candidates.Add(ik.a(56907)); candidates.Add(ik.a(56896)); }
								if (string.Equals(pi.Name, ik.a(56916), StringComparison.OrdinalIgnoreCase)) candidates.Add(ik.a(56932));
								if (string.Equals(pi.Name, ik.a(56949), StringComparison.OrdinalIgnoreCase)) candidates.Add(ik.a(56980));
								if (string.Equals(pi.Name, ik.a(56999), StringComparison.OrdinalIgnoreCase)) candidates.Add(ik.a(56999));
								if (string.Equals(pi.Name, ik.a(57152), StringComparison.OrdinalIgnoreCase)) candidates.Add(ik.a(57152));
								if (string.Equals(pi.Name, ik.a(57192), StringComparison.OrdinalIgnoreCase)) candidates.Add(ik.a(57192));
								if (string.Equals(pi.Name, ik.a(50241), StringComparison.OrdinalIgnoreCase)) candidates.Add(ik.a(50241));
								if (string.Equals(pi.Name, ik.a(50275), StringComparison.OrdinalIgnoreCase)) candidates.Add(ik.a(50275));
								if (args != null) foreach (var kv in args) if (candidates.Contains(kv.Key, StringComparer.OrdinalIgnoreCase)) { val = kv.Value; break; }
								if (val == null && string.Equals(pi.Name, ik.a(53988), StringComparison.OrdinalIgnoreCase)) val = adapterName;
								if (val == null) {
									if (pi.HasDefaultValue) oargs[i] = pi.DefaultValue; else oargs[i] = pi.ParameterType.IsValueType ? Activator.CreateInstance(pi.ParameterType) : null;
								}
								else oargs[i] = d(val, pi.ParameterType);
							}
							var ret = miEarly.Invoke(c, oargs);
							for (var i = 0; i < parms.Length; i++) {
								var pi = parms[i];
								if ((pi.IsOut || pi.ParameterType.IsByRef) && oargs[i] is string so) return so ?? string.Empty;
							}
							if (ret is string rs) return rs ?? string.Empty;
							return string.Empty;
						}
					}
				} catch { /* fall back on service-proxy approach */ }

				// Fallback: use service instance + reflection
				QlmLicenseLib.QlmWebService.QlmService? svcInstance = null;
				try { svcInstance = c.r(adapterName, c.GUID, c.EnableSoapExtension); } catch (MissingMethodException) { svcInstance = c.q(adapterName, c.GUID); }
				if (svcInstance == null) throw new InvalidOperationException(ik.a(49708));
				object svc = svcInstance;
				var t = svc.GetType();
				// discover candidate methods by name, with and without suffix
				var methodNames = new string[] { dispidOrMethodName, dispidOrMethodName + ik.a(49767) };
				var methods = new List<MethodInfo>();
				foreach (var name in methodNames) {
					methods.AddRange(t.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase)));
					if (methods.Count > 0) break;
				}
				if (methods.Count == 0) throw new MissingMethodException(ik.a(49791) + dispidOrMethodName + ik.a(52979) + dispidOrMethodName + ik.a(53051));
				Exception? lastEx = null;
				foreach (var methodInfo in methods) {
					try {
						var ps = methodInfo.GetParameters();
						var margs = new object?[ps.Length];
						for (var i = 0; i < ps.Length; i++) {
							var p = ps[i];
							object? val = null;
							if (args != null && args.Count > 0) {
								var match = args.FirstOrDefault(kv => string.Equals(kv.Key, p.Name, StringComparison.OrdinalIgnoreCase));
								if (!string.IsNullOrEmpty(match.Key)) val = match.Value;
							}
							if (val == null && string.Equals(p.Name, ik.a(51299), StringComparison.OrdinalIgnoreCase)) val = QlmWebServiceUtils.soapExtension;
							if (val == null && args != null && args.Count == ps.Length) {
								try { val = args.ElementAt(i).Value; } catch { val = null; }
							}
							if (val == null) {
								if (p.HasDefaultValue) margs[i] = p.DefaultValue;
								else margs[i] = p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null;
							} else margs[i] = d(val, p.ParameterType);
						}
						var invokeResult = methodInfo.Invoke(svc, margs);
						if (invokeResult is Task task) {
							task.GetAwaiter().GetResult();
							var tprop = task.GetType().GetProperty(ik.a(51388));
							if (tprop != null) invokeResult = tprop.GetValue(task);
							else invokeResult = null;
						}
						if (invokeResult is string s1) return s1 ?? string.Empty;
						if (invokeResult != null) {
							var srProp = invokeResult.GetType().GetProperty(ik.a(51974)) ?? invokeResult.GetType().GetProperty(ik.a(51998));
							if (srProp != null) return srProp.GetValue(invokeResult)?.ToString() ?? string.Empty;
							return invokeResult.ToString();
						}
						// no direct string return: look for out params among args
						for (var i = 0; i < ps.Length; i++) {
							var p = ps[i];
							if (p.IsOut && string.Equals(p.Name, ik.a(51998), StringComparison.OrdinalIgnoreCase)) return margs[i]?.ToString() ?? string.Empty;
							if (p.IsOut && p.ParameterType == typeof(string).MakeByRefType()) return margs[i]?.ToString() ?? string.Empty;
						}
						return string.Empty;
					} catch (TargetInvocationException tie) { lastEx = tie.InnerException ?? tie; }
					catch (Exception ex) { lastEx = ex; }
				}
				throw lastEx ?? new MissingMethodException(ik.a(52002) + dispidOrMethodName + ik.a(46868));
			}
		}
	}
}
