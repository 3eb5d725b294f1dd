/*
 * Calls a license operation by name and returns its result as a string. InvokeAsync checks that a
 * license is attached and hands it to another overload. RequestArgs.Execute first tries a single
 * public method on the license object, found by reflection, but only when the requested name is in
 * a fixed candidate set. If that path fails or does not apply, it gets a web service client from
 * the license, finds the matching service methods and returns the result of the first call that
 * does not throw. ConvertValue turns dictionary values into parameter types on both paths. The
 * small matcher classes hold the state their predicates need.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace QlmLicenseLib;

internal static partial class Conversions
{
	internal sealed partial class LicenseFetcher : ConverterBase
	{
		/// <summary>
		/// Throws when no license is set; otherwise passes the license along with the same key,
		/// name, parameters and token.
		/// </summary>
		public override async Task<string> InvokeAsync(string key, string name, IDictionary<string, object> parameters, CancellationToken cancellationToken)
		{
			if (license == null)
			{
				throw new InvalidOperationException(StringLookup.a(136609));
			}
			return await InvokeAsync(license, key, name, parameters, cancellationToken).ConfigureAwait(ValueLookup.a(0) != 0);
		}

		/// <summary>
		/// Holds one shared instance; TrimDelegate caches the delegate to Trim2 on first use so
		/// later conversions reuse it.
		/// </summary>
		[Serializable]
		internal sealed class StringTrimmer
		{
			public static Func<string, string> TrimDelegate;

			public static readonly StringTrimmer Instance = new StringTrimmer();

			public StringTrimmer()
			{
			}

			/// <summary>
			/// String.Split never returns null elements, so calls from ConvertValue always get a
			/// non-null string.
			/// </summary>
			internal string Trim2(string p)
			{
				return p.Trim();
			}
		}

		/// <summary>
		/// Carries the inputs of one request; Execute reads every field, so all of them must be set
		/// before it runs. NameMatcher is filled in lazily with MatchesName.
		/// </summary>
		private sealed class RequestArgs
		{
			public CancellationToken CancelToken;

			public string MethodName;

			public QlmLicense License;

			public IDictionary<string, object> Parameters;

			/// <summary>
			/// Serves two roles: the first argument when creating the service client, and the value
			/// for one particular license-method parameter when the dictionary lacks it.
			/// </summary>
			public string FallbackValue;

			public Func<string, bool> NameMatcher;

			internal string Execute()
			{
				// The token is checked only here, so cancellation after this point is not
				// observed.
				if (CancelToken.IsCancellationRequested)
				{
					CancelToken.ThrowIfCancellationRequested();
				}
				// Any exception in this block, including one thrown by the invoked license method,
				// is swallowed and control moves on to the service path.
				try
				{
					// Candidate names that select the direct license path; slots that are not
					// assigned stay null.
					string[] array = new string[ValueLookup.a(7)];
					array[ValueLookup.a(0)] = StringLookup.a(184595);
					array[ValueLookup.a(1)] = StringLookup.a(184701);
					array[ValueLookup.a(4)] = StringLookup.a(184664);
					if (array.Any(NameMatcher ?? (NameMatcher = MatchesName)))
					{
						// If the license type has no such public method, control falls through to
						// the service path.
						MethodInfo method = License.GetType().GetMethod(StringLookup.a(184888), BindingFlags.Instance | BindingFlags.Public);
						if (method != null)
						{
							ParameterInfo[] parameters = method.GetParameters();
							object[] array2 = new object[parameters.Length];
							for (int i = 0; i < parameters.Length; i++)
							{
								ParameterInfo parameterInfo = parameters[i];
								// By-ref and out arguments are placeholders only; their values are
								// read back after the call.
								if (parameterInfo.IsOut || parameterInfo.ParameterType.IsByRef)
								{
									array2[i] = (parameterInfo.ParameterType.IsValueType ? Activator.CreateInstance(parameterInfo.ParameterType.GetElementType() ?? typeof(object)) : null);
									continue;
								}
								object value = null;
								// Keys that may supply this parameter: its own name plus any
								// aliases. Some branches add the name a second time, which is
								// harmless because Contains only tests membership.
								List<string> list = new List<string> { parameterInfo.Name };
								if (string.Equals(parameterInfo.Name, StringLookup.a(185540), (StringComparison)ValueLookup.a(6)))
								{
									list.Add(StringLookup.a(185407));
								}
								if (string.Equals(parameterInfo.Name, StringLookup.a(185348), (StringComparison)ValueLookup.a(6)))
								{
									list.Add(StringLookup.a(182783));
									list.Add(StringLookup.a(182726));
								}
								if (string.Equals(parameterInfo.Name, StringLookup.a(182728), (StringComparison)ValueLookup.a(6)))
								{
									list.Add(StringLookup.a(182728));
									list.Add(StringLookup.a(184313));
								}
								if (string.Equals(parameterInfo.Name, StringLookup.a(181432), (StringComparison)ValueLookup.a(6)))
								{
									list.Add(StringLookup.a(181751));
								}
								if (string.Equals(parameterInfo.Name, StringLookup.a(181561), (StringComparison)ValueLookup.a(6)))
								{
									list.Add(StringLookup.a(181924));
								}
								if (string.Equals(parameterInfo.Name, StringLookup.a(196034), (StringComparison)ValueLookup.a(6)))
								{
									list.Add(StringLookup.a(196034));
								}
								if (string.Equals(parameterInfo.Name, StringLookup.a(196056), (StringComparison)ValueLookup.a(6)))
								{
									list.Add(StringLookup.a(196056));
								}
								if (string.Equals(parameterInfo.Name, StringLookup.a(195904), (StringComparison)ValueLookup.a(6)))
								{
									list.Add(StringLookup.a(195904));
								}
								if (string.Equals(parameterInfo.Name, StringLookup.a(196267), (StringComparison)ValueLookup.a(6)))
								{
									list.Add(StringLookup.a(196267));
								}
								if (string.Equals(parameterInfo.Name, StringLookup.a(196522), (StringComparison)ValueLookup.a(6)))
								{
									list.Add(StringLookup.a(196522));
								}
								if (Parameters != null)
								{
									// The first entry in enumeration order whose key is in the
									// list wins, compared ignoring case; a matching key with a
									// null value counts as missing below.
									foreach (KeyValuePair<string, object> item in Parameters)
									{
										if (list.Contains(item.Key, StringComparer.OrdinalIgnoreCase))
										{
											value = item.Value;
											break;
										}
									}
								}
								if (value == null && string.Equals(parameterInfo.Name, StringLookup.a(185540), (StringComparison)ValueLookup.a(6)))
								{
									value = FallbackValue;
								}
								// Missing values take the declared default, otherwise a new
								// value-type instance or null.
								if (value == null)
								{
									if (parameterInfo.HasDefaultValue)
									{
										array2[i] = parameterInfo.DefaultValue;
									}
									else
									{
										array2[i] = (parameterInfo.ParameterType.IsValueType ? Activator.CreateInstance(parameterInfo.ParameterType) : null);
									}
								}
								else
								{
									array2[i] = ConvertValue(value, parameterInfo.ParameterType);
								}
							}
							object result = method.Invoke(License, array2);
							// After the call, a by-ref argument holding a string is returned
							// before the method's return value is looked at.
							for (int j = 0; j < parameters.Length; j++)
							{
								ParameterInfo parameterInfo2 = parameters[j];
								if (!parameterInfo2.IsOut && !parameterInfo2.ParameterType.IsByRef)
								{
									continue;
								}
								if (array2[j] is string text)
								{
									return text ?? string.Empty;
								}
							}
							if (result is string text2)
							{
								return text2 ?? string.Empty;
							}
							// A non-string result with no string by-ref value ends the request
							// with an empty string; the service path is not tried.
							return string.Empty;
						}
					}
				}
				catch
				{
				}
				QlmWebService.QlmService val = null;
				try
				{
					// If CreateServiceClient throws MissingMethodException, GetServiceClient is
					// used with the same address and GUID but without the soap extension flag.
					val = License.CreateServiceClient(FallbackValue, License.GUID, License.EnableSoapExtension);
				}
				catch (MissingMethodException)
				{
					val = License.GetServiceClient(FallbackValue, License.GUID);
				}
				if (val == null)
				{
					throw new InvalidOperationException(StringLookup.a(192938));
				}
				object obj3 = val;
				Type type = obj3.GetType();
				// Names are tried in order: the exact name, then the name plus a suffix. The loop
				// stops at the first name that has matches, so the two groups are never mixed.
				// Null slots match no method.
				string[] array3 = new string[ValueLookup.a(4)];
				array3[ValueLookup.a(0)] = MethodName;
				array3[ValueLookup.a(1)] = MethodName + StringLookup.a(193128);
				List<MethodInfo> list2 = new List<MethodInfo>();
				string[] array4 = array3;
				for (int num = 0; num < array4.Length; num++)
				{
					MethodNameMatcher nameMatcher = new MethodNameMatcher();
					nameMatcher.TargetName = array4[num];
					// Non-public instance methods are searched too.
					list2.AddRange(type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(nameMatcher.IsNamed));
					if (list2.Count > 0)
					{
						break;
					}
				}
				if (list2.Count == 0)
				{
					throw new MissingMethodException(StringLookup.a(193150) + MethodName + StringLookup.a(137247) + MethodName + StringLookup.a(137299));
				}
				// Every overload found is tried in turn; ex keeps only the most recent failure.
				Exception ex = null;
				using List<MethodInfo>.Enumerator enumerator = list2.GetEnumerator();
				while (enumerator.MoveNext())
				{
					MethodInfo current = enumerator.Current;
					try
					{
						ParameterInfo[] parameters2 = current.GetParameters();
						object[] array6 = new object[parameters2.Length];
						for (int k = 0; k < parameters2.Length; k++)
						{
							ParameterMatcher parameterMatcher = new ParameterMatcher();
							parameterMatcher.Parameter = parameters2[k];
							object value2 = null;
							// For each parameter the value comes from the first source that
							// applies: a key with the same name, the soap extension for one named
							// parameter, the entry at the same position, and finally the default.
							if (Parameters != null && Parameters.Count > 0)
							{
								KeyValuePair<string, object> keyValuePair = Parameters.FirstOrDefault(parameterMatcher.MatchesKey);
								// FirstOrDefault gives a pair with a null key when nothing
								// matches, so an empty or null key means no match.
								if (!string.IsNullOrEmpty(keyValuePair.Key))
								{
									value2 = keyValuePair.Value;
								}
							}
							if (value2 == null && string.Equals(parameterMatcher.Parameter.Name, StringLookup.a(137504), (StringComparison)ValueLookup.a(6)))
							{
								value2 = QlmWebServiceUtils.soapExtension;
							}
							// The positional fallback needs the entry count to equal the parameter
							// count. For example, entries {a:1, b:2} bound to (x, y) give x=1 and
							// y=2 in dictionary enumeration order.
							if (value2 == null && Parameters != null && Parameters.Count == parameters2.Length)
							{
								try
								{
									value2 = Parameters.ElementAt(k).Value;
								}
								catch
								{
									value2 = null;
								}
							}
							if (value2 == null)
							{
								if (parameterMatcher.Parameter.HasDefaultValue)
								{
									array6[k] = parameterMatcher.Parameter.DefaultValue;
								}
								else
								{
									array6[k] = (parameterMatcher.Parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameterMatcher.Parameter.ParameterType) : null);
								}
							}
							else
							{
								array6[k] = ConvertValue(value2, parameterMatcher.Parameter.ParameterType);
							}
						}
						object obj4 = current.Invoke(obj3, array6);
						// Waits for an awaitable result to finish, then reads its result property
						// by reflection; a task with no such property yields null.
						if (obj4 is Task task)
						{
							task.GetAwaiter().GetResult();
							PropertyInfo property = task.GetType().GetProperty(StringLookup.a(137530));
							obj4 = ((property != null) ? property.GetValue(task) : null);
						}
						if (obj4 is string text3)
						{
							return text3 ?? string.Empty;
						}
						if (obj4 != null)
						{
							// For a non-string result, the first property is read, then the
							// second; if neither exists, the object's ToString is returned.
							PropertyInfo propertyInfo = obj4.GetType().GetProperty(StringLookup.a(137533)) ?? obj4.GetType().GetProperty(StringLookup.a(137477));
							if (propertyInfo != null)
							{
								return propertyInfo.GetValue(obj4)?.ToString() ?? string.Empty;
							}
							return obj4.ToString();
						}
						// Reached only when the call returned null. Invoke writes out values back
						// into array6, so an out parameter with the named match, or any out
						// string, supplies the answer.
						for (int l = 0; l < parameters2.Length; l++)
						{
							ParameterInfo parameterInfo3 = parameters2[l];
							if (parameterInfo3.IsOut && string.Equals(parameterInfo3.Name, StringLookup.a(137477), (StringComparison)ValueLookup.a(6)))
							{
								return array6[l]?.ToString() ?? string.Empty;
							}
							if (parameterInfo3.IsOut && parameterInfo3.ParameterType == typeof(string).MakeByRefType())
							{
								return array6[l]?.ToString() ?? string.Empty;
							}
						}
						// A null result with no usable out value returns an empty string and does
						// not try the next overload.
						return string.Empty;
					}
					catch (TargetInvocationException ex2)
					{
						// The wrapper is unwrapped so the caller sees the service method's own
						// exception.
						ex = ex2.InnerException ?? ex2;
					}
					catch (Exception ex3)
					{
						ex = ex3;
					}
				}
				// Throws the failure recorded for the last overload that was attempted.
				throw ex ?? new MissingMethodException(StringLookup.a(135413) + MethodName + StringLookup.a(135185));
			}

			internal bool MatchesName(string n)
			{
				return string.Equals(n, MethodName, (StringComparison)ValueLookup.a(6));
			}
		}

		private sealed class MethodNameMatcher
		{
			public string TargetName;

			internal bool IsNamed(MethodInfo m)
			{
				return string.Equals(m.Name, TargetName, (StringComparison)ValueLookup.a(6));
			}
		}

		private sealed class ParameterMatcher
		{
			public ParameterInfo Parameter;

			internal bool MatchesKey(KeyValuePair<string, object> kv)
			{
				return string.Equals(kv.Key, Parameter.Name, (StringComparison)ValueLookup.a(6));
			}
		}

		/// <summary>
		/// Coerces a value in this order: null becomes a default, assignable values pass through,
		/// then arrays, enums and Guid are handled, then Convert.ChangeType is tried, with
		/// fallbacks after it.
		/// </summary>
		private static object ConvertValue(object value, Type targetType)
		{
			Array array = default(Array);
			int num = default(int);
			if (value == null)
			{
				if (!targetType.IsValueType)
				{
					return null;
				}
				return Activator.CreateInstance(targetType);
			}
			Type type = value.GetType();
			int num2;
			if (!targetType.IsAssignableFrom(type))
			{
				num2 = 1;
			}
			else
			{
				num2 = 0;
			}
			if (num2 == 0)
			{
				return value;
			}
			// A Nullable<T> target converts as T; for example, a string "5" for int? becomes a
			// boxed int 5.
			Type type2 = Nullable.GetUnderlyingType(targetType);
			if (type2 == null)
			{
				type2 = targetType;
			}
			Type type3 = type2;
			int num3;
			if (!type3.IsArray)
			{
				num3 = 1;
			}
			else
			{
				num3 = 0;
			}
			if (num3 == 0)
			{
				Type type4 = type3.GetElementType() ?? typeof(object);
				// A string becomes an array by splitting on '/', dropping empty pieces and
				// trimming each one. For example, "a / b//c" gives "a", "b" and "c", and each
				// piece is converted with the invariant culture.
				if (value is string text)
				{
					string[] array2 = text.Split('/', StringSplitOptions.RemoveEmptyEntries)
						.Select(StringTrimmer.TrimDelegate ?? (StringTrimmer.TrimDelegate = StringTrimmer.Instance.Trim2)).ToArray();
					array = Array.CreateInstance(type4, array2.Length);
					for (num = ValueLookup.a(0); num < array2.Length; num += ValueLookup.a(1))
					{
						array.SetValue(Convert.ChangeType(array2[num], type4, CultureInfo.InvariantCulture), num);
					}
					return array;
				}
				// Other sequences have each element converted recursively to the element type.
				if (value is IEnumerable enumerable && !(value is string))
				{
					List<object> list = new List<object>();
					IEnumerator enumerator = enumerable.GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							object current = enumerator.Current;
							list.Add(ConvertValue(current, type4));
						}
					}
					finally
					{
						if (enumerator is IDisposable disposable)
						{
							disposable.Dispose();
						}
					}
					array = Array.CreateInstance(type4, list.Count);
					for (int i = ValueLookup.a(0); i < list.Count; i += ValueLookup.a(1))
					{
						array.SetValue(list[i], i);
					}
					return array;
				}
				// A single scalar is wrapped in a one-element array; for example, 5 for int[]
				// gives [5].
				Array array3 = Array.CreateInstance(type4, ValueLookup.a(1));
				array3.SetValue(ConvertValue(value, type4), ValueLookup.a(0));
				return array3;
			}
			if (type3.IsEnum)
			{
				if (value is string text2)
				{
					return Enum.Parse(type3, text2, ValueLookup.a(1) != 0);
				}
				// Numeric values are first converted to the enum's underlying type; for example, a
				// long 2 for an int-based enum becomes int 2 and then the enum member with that
				// value.
				return Enum.ToObject(type3, Convert.ChangeType(value, Enum.GetUnderlyingType(type3), CultureInfo.InvariantCulture));
			}
			if (type3 == typeof(Guid) && value is string text3)
			{
				// Text that is not a valid GUID throws, and that exception propagates to the
				// caller.
				return Guid.Parse(text3);
			}
			object result;
			// If ChangeType fails, the target's TypeConverter is used when it accepts the source
			// type; otherwise the value's ToString text is converted. Exceptions from these
			// fallbacks propagate.
			try
			{
				result = Convert.ChangeType(value, type3, CultureInfo.InvariantCulture);
				return result;
			}
			catch
			{
				TypeConverter converter = TypeDescriptor.GetConverter(type3);
				if (converter != null && converter.CanConvertFrom(type))
				{
					result = converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
				}
				else
				{
					result = Convert.ChangeType(value.ToString(), type3, CultureInfo.InvariantCulture);
				}
			}
			return result;
		}
	}
}
