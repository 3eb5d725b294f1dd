/*
 * Converts loosely typed argument values to parameter types and uses them to call a named license
 * operation through reflection, returning the outcome as a string. RequestState.Execute first
 * tries a method on the license object itself for a few request names. Otherwise it gets a service
 * client from helper factories, finds public methods by name and binds arguments to each parameter
 * by name, alias or position. Every bound value passes through ConvertValue. The small matcher
 * classes carry one captured value each, so their methods can serve as LINQ predicates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
	internal static partial class LicenseRequests
	{
		internal sealed partial class LicenseFetcher : LicenseRequests.JsonWriterBase
		{
			/// <summary>
			/// Tries conversions in a fixed order: null, then direct assignability, then arrays,
			/// enums, Guid, and finally general conversion. Null gives null for reference types and
			/// a zeroed instance for value types. Nullable targets are unwrapped first, so an int?
			/// target is converted as int.
			/// </summary>
			private static object ConvertValue(object a, Type b)
			{
				if (a == null)
				{
					bool flag = !b.IsValueType;
					if (flag)
					{
						return null;
					}
					return Activator.CreateInstance(b);
				}
				else
				{
					Type sourceType = a.GetType();
					bool flag2 = b.IsAssignableFrom(sourceType);
					if (flag2)
					{
						return a;
					}
					Type type = Nullable.GetUnderlyingType(b) ?? b;
					bool flag3 = type.IsArray;
					if (flag3)
					{
						Type type2 = type.GetElementType() ?? typeof(object);
						bool flag4 = a is string;
						if (flag4)
						{
							// A comma-separated string becomes an array: "1, 2,,3" for int[]
							// splits to "1", " 2", "3", is trimmed, and gives {1, 2, 3}; empty
							// pieces are dropped before trimming.
							string[] array2 = (a as string).Split(new char[]
							{
								','
							}, StringSplitOptions.RemoveEmptyEntries);
							string[] array3 = array2.Select(StringFuncCache.Default.SelectItem).ToArray<string>();
							Array array = Array.CreateInstance(type2, array3.Length);
							for (int i = 0; i < array3.Length; i++)
							{
								array.SetValue(Convert.ChangeType(array3[i], type2, CultureInfo.InvariantCulture), i);
							}
							return array;
						}
						// Any other enumerable is converted element by element, recursing with the
						// element type, so nested arrays are handled the same way.
						IEnumerable enumerable = a as IEnumerable;
						bool flag5 = enumerable != null;
						if (flag5)
						{
							bool flag6 = !(a is string);
							if (flag6)
							{
								List<object> list = new List<object>();
								foreach (object obj in enumerable)
								{
									list.Add(ConvertValue(obj, type2));
								}
								Array array4 = Array.CreateInstance(type2, list.Count);
								for (int j = 0; j < list.Count; j++)
								{
									array4.SetValue(list[j], j);
								}
								return array4;
							}
						}
						// A single non-enumerable value is wrapped, so 5 for an int[] target
						// becomes {5}.
						Array array6 = Array.CreateInstance(type2, 1);
						array6.SetValue(ConvertValue(a, type2), 0);
						return array6;
					}
					bool flag7 = type.IsEnum;
					if (flag7)
					{
						// Enum strings are parsed case-insensitively; numbers are first converted
						// to the enum's underlying type, e.g. a long 2 becomes an int before
						// Enum.ToObject.
						string text = a as string;
						bool flag8 = text != null;
						if (flag8)
						{
							return Enum.Parse(type, text, true);
						}
						return Enum.ToObject(type, Convert.ChangeType(a, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture));
					}
					else
					{
						// Convert.ChangeType cannot produce a Guid, so strings are parsed here; a
						// non-string value falls through to the general path.
						bool flag9 = type == typeof(Guid);
						if (flag9)
						{
							string text2 = a as string;
							bool flag10 = text2 != null;
							if (flag10)
							{
								return new Guid(text2);
							}
						}
						object result;
						try
						{
							result = Convert.ChangeType(a, type, CultureInfo.InvariantCulture);
						}
						catch
						{
							// If ChangeType throws, a TypeConverter that accepts the source type
							// is used; otherwise the value is turned into a string and converted
							// once more, and any exception from that last attempt reaches the
							// caller.
							TypeConverter typeConverter = TypeDescriptor.GetConverter(type);
							bool flag11 = typeConverter != null;
							if (flag11)
							{
								bool flag12 = typeConverter.CanConvertFrom(sourceType);
								if (flag12)
								{
									return typeConverter.ConvertFrom(null, CultureInfo.InvariantCulture, a);
								}
							}
							result = Convert.ChangeType(Convert.ToString(a), type, CultureInfo.InvariantCulture);
						}
						return result;
					}
				}
			}

			/// <summary>
			/// Shared instance whose Trim method is the selector used when splitting comma lists in
			/// ConvertValue.
			/// </summary>
			[Serializable]
			internal sealed class StringFuncCache
			{
				internal string SelectItem(string a)
				{
					return a.Trim();
				}

				public static readonly LicenseRequests.LicenseFetcher.StringFuncCache Default = new LicenseRequests.LicenseFetcher.StringFuncCache();
			}

			/// <summary>
			/// Holds the inputs of one request; all fields must be set before Execute, and
			/// Arguments may be null.
			/// </summary>
			internal sealed class RequestState
			{
				internal string Execute()
				{
					// Cancellation is checked only here, before any lookup or call.
					if (this.CancellationToken.IsCancellationRequested)
					{
						this.CancellationToken.ThrowIfCancellationRequested();
					}
					try
					{
						// Requests whose name matches one of these, case-insensitively, are first
						// answered by a single fixed method on the license object rather than by
						// the service.
						string[] localMethods = new string[]
						{
							StringDecoder.GetMessage(343024),
							StringDecoder.GetMessage(336929),
							StringDecoder.GetMessage(336292)
						};
						if (localMethods.Any(this.MatchesMethodName))
						{
							// Lookup ignores case and includes non-public members. Any exception
							// on this path, including from the call itself, is swallowed and
							// control falls through to the service path.
							MethodInfo method = this.License.GetType().GetMethod(StringDecoder.GetMessage(336363), BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
							if (method != null)
							{
								ParameterInfo[] parameters = method.GetParameters();
								object[] values = new object[parameters.Length];
								for (int i = 0; i < parameters.Length; i++)
								{
									ParameterInfo parameter = parameters[i];
									// By-ref and out slots get placeholders and are never filled
									// from Arguments; their values are read back after the call.
									if (parameter.IsOut || parameter.ParameterType.IsByRef)
									{
										values[i] = parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType.GetElementType() ?? typeof(object)) : null;
										continue;
									}
									object value = null;
									// Keys accepted for this parameter: its own name plus, for
									// certain names, extra alternative keys.
									List<string> aliases = new List<string>();
									aliases.Add(parameter.Name);
									if (string.Equals(parameter.Name, StringDecoder.GetMessage(336388), StringComparison.OrdinalIgnoreCase))
									{
										aliases.Add(StringDecoder.GetMessage(336402));
									}
									if (string.Equals(parameter.Name, StringDecoder.GetMessage(336427), StringComparison.OrdinalIgnoreCase))
									{
										aliases.Add(StringDecoder.GetMessage(336417));
										aliases.Add(StringDecoder.GetMessage(336440));
									}
									if (string.Equals(parameter.Name, StringDecoder.GetMessage(339356), StringComparison.OrdinalIgnoreCase))
									{
										aliases.Add(StringDecoder.GetMessage(339356));
										aliases.Add(StringDecoder.GetMessage(339371));
									}
									if (string.Equals(parameter.Name, StringDecoder.GetMessage(339388), StringComparison.OrdinalIgnoreCase))
									{
										aliases.Add(StringDecoder.GetMessage(339404));
									}
									if (string.Equals(parameter.Name, StringDecoder.GetMessage(339419), StringComparison.OrdinalIgnoreCase))
									{
										aliases.Add(StringDecoder.GetMessage(339411));
									}
									if (string.Equals(parameter.Name, StringDecoder.GetMessage(339426), StringComparison.OrdinalIgnoreCase))
									{
										aliases.Add(StringDecoder.GetMessage(339426));
									}
									if (string.Equals(parameter.Name, StringDecoder.GetMessage(339468), StringComparison.OrdinalIgnoreCase))
									{
										aliases.Add(StringDecoder.GetMessage(339468));
									}
									if (string.Equals(parameter.Name, StringDecoder.GetMessage(339462), StringComparison.OrdinalIgnoreCase))
									{
										aliases.Add(StringDecoder.GetMessage(339462));
									}
									if (string.Equals(parameter.Name, StringDecoder.GetMessage(338001), StringComparison.OrdinalIgnoreCase))
									{
										aliases.Add(StringDecoder.GetMessage(338001));
									}
									if (string.Equals(parameter.Name, StringDecoder.GetMessage(338111), StringComparison.OrdinalIgnoreCase))
									{
										aliases.Add(StringDecoder.GetMessage(338111));
									}
									if (this.Arguments != null)
									{
										// The first entry in dictionary order whose key matches
										// any alias wins, compared without case.
										foreach (KeyValuePair<string, object> pair in this.Arguments)
										{
											if (aliases.Contains(pair.Key, StringComparer.OrdinalIgnoreCase))
											{
												value = pair.Value;
												break;
											}
										}
									}
									// One particular parameter takes FallbackValue when no
									// argument supplied it.
									if (value == null && string.Equals(parameter.Name, StringDecoder.GetMessage(336388), StringComparison.OrdinalIgnoreCase))
									{
										value = this.FallbackValue;
									}
									// Unsupplied parameters get their declared default, or a
									// zeroed value type or null.
									if (value == null)
									{
										if (parameter.HasDefaultValue)
										{
											values[i] = parameter.DefaultValue;
										}
										else
										{
											values[i] = parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType) : null;
										}
									}
									else
									{
										values[i] = LicenseFetcher.ConvertValue(value, parameter.ParameterType);
									}
								}
								object invokeResult = method.Invoke(this.License, values);
								// A string written to any by-ref slot takes precedence over the
								// return value; a non-string return yields an empty string.
								for (int j = 0; j < parameters.Length; j++)
								{
									ParameterInfo outParameter = parameters[j];
									if (outParameter.IsOut || outParameter.ParameterType.IsByRef)
									{
										string outText = values[j] as string;
										if (outText != null)
										{
											return outText;
										}
									}
								}
								return (invokeResult as string) ?? string.Empty;
							}
						}
					}
					catch
					{
					}
					QlmService service = null;
					try
					{
						// If the first factory throws MissingMethodException, the second factory
						// is tried with one fewer argument; other exceptions propagate.
						service = rgz.bxld(this.License, this.FallbackValue, SingletonHolder1823.bprc(this.License), ldm.blfu(this.License));
					}
					catch (MissingMethodException)
					{
						service = ServiceClientFactory.brdq(this.License, this.FallbackValue, SingletonHolder1823.bprc(this.License));
					}
					if (service == null)
					{
						// A null client is reported through an exception built by
						// ExceptionFactory4.axyk.
						throw ExceptionFactory4.axyk(StringDecoder.GetMessage(338370));
					}
					object client = service;
					Type serviceType = client.GetType();
					// The suffixed name is tried only if no public instance method has the exact
					// name; all overloads of the first matching name are collected.
					string[] candidateNames = new string[]
					{
						this.MethodName,
						this.MethodName + StringDecoder.GetMessage(338462)
					};
					List<MethodInfo> methods = new List<MethodInfo>();
					for (int k = 0; k < candidateNames.Length; k++)
					{
						LicenseRequests.LicenseFetcher.MethodNameMatcher matcher = new LicenseRequests.LicenseFetcher.MethodNameMatcher();
						matcher.TargetName = candidateNames[k];
						methods.AddRange(serviceType.GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(matcher.IsNamed));
						if (methods.Count > 0)
						{
							break;
						}
					}
					if (methods.Count == 0)
					{
						// No method under either name: an exception from bkl.arve is thrown, with
						// the method name in its message.
						throw bkl.arve(StringDecoder.GetMessage(338618) + this.MethodName + StringDecoder.GetMessage(338666) + this.MethodName + StringDecoder.GetMessage(338733));
					}
					Exception lastError = null;
					// Each overload is tried in turn and the first that completes returns;
					// failures are remembered so the last one can be rethrown.
					foreach (MethodInfo candidate in methods)
					{
						try
						{
							ParameterInfo[] parameters = candidate.GetParameters();
							object[] values = new object[parameters.Length];
							for (int i = 0; i < parameters.Length; i++)
							{
								LicenseRequests.LicenseFetcher.ParameterNameMatcher parameterMatcher = new LicenseRequests.LicenseFetcher.ParameterNameMatcher();
								parameterMatcher.Parameter = parameters[i];
								object value = null;
								if (this.Arguments != null && this.Arguments.Count > 0)
								{
									// A default KeyValuePair has a null Key, so the IsNullOrEmpty
									// test below tells a real match from no match.
									KeyValuePair<string, object> match = this.Arguments.FirstOrDefault(parameterMatcher.MatchesParameterName);
									if (!string.IsNullOrEmpty(match.Key))
									{
										value = match.Value;
									}
								}
								// One particular parameter name receives
								// QlmWebServiceUtils.soapExtension when not supplied.
								if (value == null && string.Equals(parameterMatcher.Parameter.Name, StringDecoder.GetMessage(338725), StringComparison.OrdinalIgnoreCase))
								{
									value = QlmWebServiceUtils.soapExtension;
								}
								// Positional fallback applies only when argument and parameter
								// counts are equal: with three of each, an unmatched second
								// parameter takes the second entry in dictionary enumeration
								// order.
								if (value == null && this.Arguments != null && this.Arguments.Count == parameters.Length)
								{
									try
									{
										value = this.Arguments.ElementAt(i).Value;
									}
									catch
									{
										value = null;
									}
								}
								if (value == null)
								{
									if (parameterMatcher.Parameter.HasDefaultValue)
									{
										values[i] = parameterMatcher.Parameter.DefaultValue;
									}
									else
									{
										values[i] = parameterMatcher.Parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameterMatcher.Parameter.ParameterType) : null;
									}
								}
								else
								{
									values[i] = LicenseFetcher.ConvertValue(value, parameterMatcher.Parameter.ParameterType);
								}
							}
							object result = candidate.Invoke(client, values);
							// Task results are awaited synchronously and then read from a property
							// looked up by name; a non-generic Task has no such property, so the
							// result becomes null.
							Task task = result as Task;
							if (task != null)
							{
								task.GetAwaiter().GetResult();
								PropertyInfo resultProperty = task.GetType().GetProperty(StringDecoder.GetMessage(338786));
								result = resultProperty != null ? resultProperty.GetValue(task) : null;
							}
							string text = result as string;
							if (text != null)
							{
								return text;
							}
							if (result != null)
							{
								// For a non-string result, the first of two properties found by
								// name supplies the text; without either, the object's ToString is
								// used.
								PropertyInfo property = result.GetType().GetProperty(StringDecoder.GetMessage(338809)) ?? result.GetType().GetProperty(StringDecoder.GetMessage(338863));
								if (property != null)
								{
									object propertyValue = property.GetValue(result);
									return (propertyValue != null ? propertyValue.ToString() : null) ?? string.Empty;
								}
								return result.ToString();
							}
							// With a null result, an out parameter with a particular name, or any
							// out string, supplies the answer from its slot, which Invoke has
							// updated.
							for (int j = 0; j < parameters.Length; j++)
							{
								ParameterInfo parameter = parameters[j];
								if (parameter.IsOut && string.Equals(parameter.Name, StringDecoder.GetMessage(338863), StringComparison.OrdinalIgnoreCase))
								{
									return (values[j] != null ? values[j].ToString() : null) ?? string.Empty;
								}
								if (parameter.IsOut && parameter.ParameterType == typeof(string).MakeByRefType())
								{
									return (values[j] != null ? values[j].ToString() : null) ?? string.Empty;
								}
							}
							return string.Empty;
						}
						catch (TargetInvocationException ex)
						{
							// The reflection wrapper is unwrapped so the rethrown error is the one
							// raised by the invoked method.
							lastError = ex.InnerException ?? ex;
						}
						catch (Exception ex)
						{
							lastError = ex;
						}
					}
					throw lastError ?? bkl.arve(StringDecoder.GetMessage(338922) + this.MethodName + StringDecoder.GetMessage(381965));
				}

				/// <summary>
				/// Predicate for the local-name check, compared without case.
				/// </summary>
				internal bool MatchesMethodName(string a)
				{
					return string.Equals(a, this.MethodName, StringComparison.OrdinalIgnoreCase);
				}

				public CancellationToken CancellationToken;

				public string MethodName;

				public QlmLicense License;

				public IDictionary<string, object> Arguments;

				/// <summary>
				/// Used for one parameter on the local path and passed to both service factories.
				/// </summary>
				public string FallbackValue;
			}

			/// <summary>
			/// Case-insensitive method-name predicate used with Where over the client's public
			/// methods.
			/// </summary>
			internal sealed class MethodNameMatcher
			{
				internal bool IsNamed(MethodInfo a)
				{
					return string.Equals(a.Name, this.TargetName, StringComparison.OrdinalIgnoreCase);
				}

				public string TargetName;
			}

			/// <summary>
			/// Matches an argument entry to Parameter by key, ignoring case.
			/// </summary>
			internal sealed class ParameterNameMatcher
			{
				internal bool MatchesParameterName(KeyValuePair<string, object> a)
				{
					return string.Equals(a.Key, this.Parameter.Name, StringComparison.OrdinalIgnoreCase);
				}

				public ParameterInfo Parameter;
			}

			[StructLayout(LayoutKind.Auto)]
			internal partial struct AsyncInvokeStateMachine : IAsyncStateMachine
			{
				/// <summary>
				/// Holds the step index and captured inputs of an async string-returning operation;
				/// Builder produces its task, and Awaiter keeps a pending string result between
				/// steps.
				/// </summary>
				public int State;

				public AsyncTaskMethodBuilder<string> Builder;

				public LicenseRequests.LicenseFetcher Owner;

				public string Input;

				public string MethodName;

				public IDictionary<string, object> Arguments;

				public CancellationToken CancellationToken;

				private ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter Awaiter;
			}
		}
	}
}
