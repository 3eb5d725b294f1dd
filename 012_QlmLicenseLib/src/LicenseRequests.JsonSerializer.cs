/*
 * Turns any object into JSON text by testing its runtime type against a fixed order of cases:
 * null, string, bool, nine numeric types, DateTime, enum, a byte array (first method only), a
 * string-keyed dictionary, any other dictionary, any other enumerable, a class's readable public
 * instance properties, and finally quoted text. The two methods share this order. They differ in
 * the string-table entries they use for literals, quotes and key separators, and in that only
 * SerializeJson has a byte-array case. Neither method calls itself: nested values go to
 * JsonValueProxy.Serialize, and string-keyed dictionaries go to
 * DictionarySerializeProxy.Serialize. Numbers, enums and dates use the culture from
 * CultureProvider.GetCulture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

internal static partial class LicenseRequests
{
	internal sealed partial class JsonValueSerializer : LicenseRequestBase
	{
		/// <summary>
		/// The first matching case gives the result, so order matters where a value passes several
		/// tests: a string is also IEnumerable, and a Dictionary&lt;string, object&gt; is also
		/// IDictionary and IEnumerable.
		/// </summary>
		private static string SerializeJson(object a)
		{
			string result;
			if (a == null)
			{
				result = StringTable.Resolve(31068);
			}
			else
			{
				string text = a as string;
				if (text != null)
				{
					// The string is escaped with JsonEscapeProxy.Escape and wrapped on both sides
					// with entry 31113, which this method also places around dates, byte arrays
					// and fallback text.
					result = StringTable.Resolve(31113) + JsonEscapeProxy.Escape(text) + StringTable.Resolve(31113);
				}
				else if (a is bool)
				{
					bool flag = (bool)a;
					// A true value selects entry 31208 and a false value selects 31109, with no
					// quotes around either.
					result = ((!flag) ? StringTable.Resolve(31109) : StringTable.Resolve(31208));
				}
				else if (a is int || a is long || a is short || a is byte || a is uint || a is ulong || a is decimal || a is double || a is float)
				{
					// Only these nine boxed types are written here, unquoted; a boxed enum does
					// not pass any of these tests, even when its underlying type is int.
					result = NumberFormatProxy.Format(a, CultureProvider.GetCulture());
				}
				else if (a is DateTime)
				{
					DateTime dateTime = (DateTime)a;
					result = StringTable.Resolve(31113) + DateFormatter.Format(ref dateTime, StringTable.Resolve(31185), CultureProvider.GetCulture()) + StringTable.Resolve(31113);
				}
				else if (EnumTypeCheck.IsEnum(SelfHolder427.GetObjectType(a)))
				{
					// An enum is written unquoted, as the result of EnumValueProxy.ToNumber
					// formatted by EnumNumberFormatProxy, and not as its member name.
					result = EnumNumberFormatProxy.Format(EnumValueProxy.ToNumber(a), CultureProvider.GetCulture());
				}
				else
				{
					byte[] array = a as byte[];
					// This test comes before the IEnumerable case so that a byte array becomes one
					// quoted string from SelfHolder0242.EncodeBytes, not a JSON array of numbers.
					if (array != null)
					{
						result = StringTable.Resolve(31113) + SelfHolder0242.EncodeBytes(array) + StringTable.Resolve(31113);
					}
					else
					{
						IDictionary<string, object> dictionary = a as IDictionary<string, object>;
						if (dictionary != null)
						{
							// This test comes before the non-generic IDictionary case, so a
							// string-keyed generic dictionary is handed over whole even if it also
							// implements IDictionary.
							result = DictionarySerializeProxy.Serialize(dictionary);
						}
						else
						{
							IDictionary dictionary2 = a as IDictionary;
							if (dictionary2 != null)
							{
								StringBuilder stringBuilder = SelfHolder0262.CreateBuilder();
								stringBuilder.Append('{');
								// flag2 stays true until the first entry is written, so commas
								// appear only between entries; an empty dictionary gives "{}".
								bool flag2 = true;
								IDictionaryEnumerator enumerator = StaticSlot042.GetDictionaryEnumerator(dictionary2);
								try
								{
									while (enumerator.MoveNext())
									{
										DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
										if (!flag2)
										{
											stringBuilder.Append(',');
										}
										flag2 = false;
										// The key is turned into text through
										// StaticSlot044.ConvertToString and escaped, then closed
										// with a quote followed by separator entry 30756 before
										// its value.
										stringBuilder.Append("\"" + JsonEscapeProxy.Escape(StaticSlot044.ConvertToString(StaticSlot043.GetKey(ref dictionaryEntry))) + StringTable.Resolve(30756));
										stringBuilder.Append(JsonValueProxy.Serialize(EntryValueProxy.GetValue(ref dictionaryEntry)));
									}
								}
								finally
								{
									// If the enumerator implements IDisposable it is disposed
									// here, as foreach would do, even when serializing a nested
									// value throws.
									IDisposable disposable = enumerator as IDisposable;
									if (disposable != null)
									{
										disposable.Dispose();
									}
								}
								stringBuilder.Append('}');
								result = stringBuilder.ToString();
							}
							else
							{
								IEnumerable enumerable = a as IEnumerable;
								// Every element, null included, is written through
								// JsonValueProxy.Serialize; an empty sequence gives "[]".
								if (enumerable != null && !(a is string))
								{
									StringBuilder stringBuilder2 = SelfHolder0262.CreateBuilder();
									stringBuilder2.Append('[');
									bool flag3 = true;
									IEnumerator enumerator2 = EnumerableProxy.GetEnumerator(enumerable);
									try
									{
										while (enumerator2.MoveNext())
										{
											object arg = enumerator2.Current;
											if (!flag3)
											{
												stringBuilder2.Append(',');
											}
											flag3 = false;
											stringBuilder2.Append(JsonValueProxy.Serialize(arg));
										}
									}
									finally
									{
										IDisposable disposable2 = enumerator2 as IDisposable;
										if (disposable2 != null)
										{
											disposable2.Dispose();
										}
									}
									stringBuilder2.Append(']');
									result = stringBuilder2.ToString();
								}
								else
								{
									Type type = SelfHolder427.GetObjectType(a);
									PropertyInfo[] array2 = null;
									// A type that fails the ClassTypeCheck.IsClass test, is an
									// array, or is string gets no property list and ends in the
									// quoted-text fallback.
									if (ClassTypeCheck.IsClass(type) && !ArrayTypeCheck.IsArray(type) && TypeInequality.AreDifferent(type, TypeHandleProvider.FromHandle(typeof(string).TypeHandle)))
									{
										array2 = PropertyLister.GetProperties(type, BindingFlags.Instance | BindingFlags.Public);
									}
									// A class with no public instance properties also falls to the
									// quoted-text fallback rather than producing "{}".
									if (array2 != null && array2.Length != 0)
									{
										StringBuilder stringBuilder3 = SelfHolder0262.CreateBuilder();
										stringBuilder3.Append('{');
										bool flag4 = true;
										foreach (PropertyInfo propertyInfo in array2)
										{
											// Properties that cannot be read are skipped. A getter
											// that throws is skipped by continue before any comma
											// is written, so no stray comma appears. If every
											// property is skipped, the output is "{}".
											if (PropertyReadCheck.CanRead(propertyInfo))
											{
												object obj;
												try
												{
													obj = SelfHolder430.GetPropertyValue(propertyInfo, a);
												}
												catch
												{
													continue;
												}
												if (!flag4)
												{
													stringBuilder3.Append(',');
												}
												flag4 = false;
												// The property name comes from
												// ByteStreamFactory.GetPropertyName and is escaped
												// and separated like a dictionary key.
												stringBuilder3.Append("\"" + JsonEscapeProxy.Escape(ByteStreamFactory.GetPropertyName(propertyInfo)) + StringTable.Resolve(30756));
												stringBuilder3.Append(JsonValueProxy.Serialize(obj));
											}
										}
										stringBuilder3.Append('}');
										result = stringBuilder3.ToString();
									}
									else
									{
										// In the last case, the value's text from
										// SelfHolder0302.ToText is escaped and quoted, so it is
										// always written as a JSON string.
										result = StringTable.Resolve(31113) + JsonEscapeProxy.Escape(SelfHolder0302.ToText(a)) + StringTable.Resolve(31113);
									}
								}
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Uses the same case order as SerializeJson but its own entries: 30367 for null, 30408 for
		/// quotes, 28975 and 28984 for booleans, 28962 for the date format and 101620 for the key
		/// separator. With no byte-array case, a byte array reaches the enumerable branch and
		/// becomes a JSON array of its elements.
		/// </summary>
		private static string SerializeJsonAlternate(object a)
		{
			string result;
			if (a == null)
			{
				result = StringTable.Resolve(30367);
			}
			else
			{
				string text = a as string;
				if (text != null)
				{
					result = StringTable.Resolve(30408) + JsonEscapeProxy.Escape(text) + StringTable.Resolve(30408);
				}
				else if (a is bool)
				{
					bool flag = (bool)a;
					// A true value selects entry 28975 and a false value selects 28984.
					result = ((!flag) ? StringTable.Resolve(28984) : StringTable.Resolve(28975));
				}
				else if (a is int || a is long || a is short || a is byte || a is uint || a is ulong || a is decimal || a is double || a is float)
				{
					result = NumberFormatProxy.Format(a, CultureProvider.GetCulture());
				}
				else if (a is DateTime)
				{
					DateTime dateTime = (DateTime)a;
					// The date is formatted with pattern entry 28962 and the current culture, then
					// wrapped in entry 30408.
					result = StringTable.Resolve(30408) + DateFormatter.Format(ref dateTime, StringTable.Resolve(28962), CultureProvider.GetCulture()) + StringTable.Resolve(30408);
				}
				else if (EnumTypeCheck.IsEnum(SelfHolder427.GetObjectType(a)))
				{
					result = EnumNumberFormatProxy.Format(EnumValueProxy.ToNumber(a), CultureProvider.GetCulture());
				}
				else
				{
					IDictionary<string, object> dictionary = a as IDictionary<string, object>;
					if (dictionary != null)
					{
						result = DictionarySerializeProxy.Serialize(dictionary);
					}
					else
					{
						IDictionary dictionary2 = a as IDictionary;
						if (dictionary2 != null)
						{
							StringBuilder stringBuilder = SelfHolder0262.CreateBuilder();
							stringBuilder.Append('{');
							bool flag2 = true;
							IDictionaryEnumerator enumerator = StaticSlot042.GetDictionaryEnumerator(dictionary2);
							try
							{
								while (enumerator.MoveNext())
								{
									DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
									if (!flag2)
									{
										stringBuilder.Append(',');
									}
									flag2 = false;
									// The key separator here is entry 101620, where SerializeJson
									// uses 30756.
									stringBuilder.Append("\"" + JsonEscapeProxy.Escape(StaticSlot044.ConvertToString(StaticSlot043.GetKey(ref dictionaryEntry))) + StringTable.Resolve(101620));
									stringBuilder.Append(JsonValueProxy.Serialize(EntryValueProxy.GetValue(ref dictionaryEntry)));
								}
							}
							finally
							{
								IDisposable disposable = enumerator as IDisposable;
								if (disposable != null)
								{
									disposable.Dispose();
								}
							}
							stringBuilder.Append('}');
							result = stringBuilder.ToString();
						}
						else
						{
							IEnumerable enumerable = a as IEnumerable;
							if (enumerable != null && !(a is string))
							{
								StringBuilder stringBuilder2 = SelfHolder0262.CreateBuilder();
								stringBuilder2.Append('[');
								bool flag3 = true;
								// Elements are separated exactly as in SerializeJson, so a byte
								// array of length three yields three comma-separated element
								// values inside brackets.
								IEnumerator enumerator2 = EnumerableProxy.GetEnumerator(enumerable);
								try
								{
									while (enumerator2.MoveNext())
									{
										object arg = enumerator2.Current;
										if (!flag3)
										{
											stringBuilder2.Append(',');
										}
										flag3 = false;
										stringBuilder2.Append(JsonValueProxy.Serialize(arg));
									}
								}
								finally
								{
									IDisposable disposable2 = enumerator2 as IDisposable;
									if (disposable2 != null)
									{
										disposable2.Dispose();
									}
								}
								stringBuilder2.Append(']');
								result = stringBuilder2.ToString();
							}
							else
							{
								Type type = SelfHolder427.GetObjectType(a);
								PropertyInfo[] array = null;
								if (ClassTypeCheck.IsClass(type) && !ArrayTypeCheck.IsArray(type) && TypeInequality.AreDifferent(type, TypeHandleProvider.FromHandle(typeof(string).TypeHandle)))
								{
									array = PropertyLister.GetProperties(type, BindingFlags.Instance | BindingFlags.Public);
								}
								if (array != null && array.Length != 0)
								{
									StringBuilder stringBuilder3 = SelfHolder0262.CreateBuilder();
									stringBuilder3.Append('{');
									bool flag4 = true;
									foreach (PropertyInfo propertyInfo in array)
									{
										if (PropertyReadCheck.CanRead(propertyInfo))
										{
											object obj;
											try
											{
												// A getter that throws is skipped by continue before
												// flag4 changes, so the next written property still
												// gets no leading comma.
												obj = SelfHolder430.GetPropertyValue(propertyInfo, a);
											}
											catch
											{
												continue;
											}
											if (!flag4)
											{
												stringBuilder3.Append(',');
											}
											flag4 = false;
											stringBuilder3.Append("\"" + JsonEscapeProxy.Escape(ByteStreamFactory.GetPropertyName(propertyInfo)) + StringTable.Resolve(101620));
											stringBuilder3.Append(JsonValueProxy.Serialize(obj));
										}
									}
									stringBuilder3.Append('}');
									result = stringBuilder3.ToString();
								}
								else
								{
									// The fallback text is quoted with entry 30408 instead of
									// SerializeJson's 31113.
									result = StringTable.Resolve(30408) + JsonEscapeProxy.Escape(SelfHolder0302.ToText(a)) + StringTable.Resolve(30408);
								}
							}
						}
					}
				}
			}
			return result;
		}
	}
}
