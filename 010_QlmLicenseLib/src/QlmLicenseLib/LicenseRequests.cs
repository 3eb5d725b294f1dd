/*
 * Builds a license request and sends it synchronously. A request object made with a license sends
 * through Request, while RequestLicense takes the license as an argument. BuildFormBody turns the
 * service method name and a parameter dictionary into one string, percent-encoding every key and
 * value through EncodeOrEmpty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace QlmLicenseLib
{
	internal static partial class LicenseRequests
	{
		internal sealed partial class LicenseRequest : JsonSerializerBase
		{
			/// <summary>
			/// Stays null when the parameterless constructor is used, so Request can only succeed
			/// on objects built with a license.
			/// </summary>
			private readonly QlmLicense license;

			public LicenseRequest()
			{
			}

			public LicenseRequest(QlmLicense license)
			{
				this.license = license;
			}

			public string Request(string licenseFile, string serverUrl, IDictionary<string, object> parameters, int timeout)
			{
				// Fails before any request is built or sent, rather than passing a null license
				// down.
				if (this.license == null)
				{
					throw ExceptionFactory2.Create(StringResources.GetString(17421));
				}
				return RequestLicense(this.license, licenseFile, serverUrl, parameters, timeout);
			}

			public string RequestLicense(QlmLicense license, string licenseFile, string serverUrl, IDictionary<string, object> parameters, int timeout)
			{
				// Blocks the caller until the asynchronous request finishes. With
				// CancellationToken.None it cannot be cancelled, and GetResult rethrows the
				// original exception rather than wrapping it.
				return RequestLicenseAsync(license, licenseFile, serverUrl, parameters, CancellationToken.None).GetAwaiter().GetResult();
			}

			private static string BuildFormBody(string serviceMethodName, IDictionary<string, object> request)
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append(StringResources.GetString(30975));
				stringBuilder.Append(StringResources.GetString(31033));
				stringBuilder.Append(StringResources.GetString(18320));
				stringBuilder.Append(StringResources.GetString(31453));
				stringBuilder.Append(StringResources.GetString(18262));
				// The method name is written here and again after the parameters, so it brackets
				// the parameter section.
				stringBuilder.AppendFormat(StringResources.GetString(31365), EncodeOrEmpty(serviceMethodName));
				if (request != null)
				{
					IEnumerator<KeyValuePair<string, object>> enumerator = request.GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							KeyValuePair<string, object> current = enumerator.Current;
							string key = current.Key;
							// A null key is written as an empty key instead of throwing.
							if (key == null)
							{
								key = string.Empty;
							}
							string text = EncodeOrEmpty(key);
							if (current.Value == null)
							{
								// A null value uses a template that takes only the key.
								stringBuilder.AppendFormat(StringResources.GetString(31348), text);
								continue;
							}
							// Strings are checked before the IEnumerable branch because a string
							// is itself enumerable and would otherwise be split into characters.
							string text2 = current.Value as string;
							if (text2 != null)
							{
								stringBuilder.AppendFormat(StringResources.GetString(31340), text, EncodeOrEmpty(text2));
							}
							else
							{
								object value = current.Value;
								if (value is DateTime)
								{
									DateTime dateTime = (DateTime)value;
									stringBuilder.AppendFormat(StringResources.GetString(31340), text, EncodeOrEmpty(dateTime.ToString(StringResources.GetString(29046), CultureProvider.GetCulture())));
								}
								else
								{
									// Integer arrays are joined here and use the plain value
									// template, not the separate one used for other sequences. For
									// example, {1,2,3} is joined with the separator resource and
									// then escaped as a single value.
									int[] array = current.Value as int[];
									if (array != null)
									{
										stringBuilder.AppendFormat(StringResources.GetString(31340), text, EncodeOrEmpty(string.Join<int>(StringResources.GetString(28957), array)));
									}
									else
									{
										IEnumerable enumerable = current.Value as IEnumerable;
										if (enumerable != null && !(current.Value is string))
										{
											List<string> list = new List<string>();
											IEnumerator enumerator2 = enumerable.GetEnumerator();
											try
											{
												while (enumerator2.MoveNext())
												{
													object obj = enumerator2.Current;
													// Null elements become empty strings, so the joined
													// value keeps one slot for each element.
													string item = (obj != null) ? obj.ToString() : null;
													if (item == null)
													{
														item = string.Empty;
													}
													list.Add(item);
												}
											}
											finally
											{
												IDisposable disposable = enumerator2 as IDisposable;
												if (disposable != null)
												{
													disposable.Dispose();
												}
											}
											stringBuilder.AppendFormat(StringResources.GetString(28802), text, EncodeOrEmpty(string.Join(StringResources.GetString(28957), list)));
										}
										else
										{
											stringBuilder.AppendFormat(StringResources.GetString(31340), text, EncodeOrEmpty(current.Value.ToString()));
										}
									}
								}
							}
						}
					}
					finally
					{
						if (enumerator != null)
						{
							enumerator.Dispose();
						}
					}
				}
				stringBuilder.AppendFormat(StringResources.GetString(28785), EncodeOrEmpty(serviceMethodName));
				stringBuilder.Append(StringResources.GetString(28731));
				return stringBuilder.ToString();
			}

			/// <summary>
			/// Turns null into an empty string before escaping. Uri.EscapeDataString
			/// percent-encodes reserved characters, so "a b&amp;c" becomes "a%20b%26c" and cannot
			/// break the surrounding structure.
			/// </summary>
			private static string EncodeOrEmpty(string s)
			{
				string text = s;
				if (s == null)
				{
					text = string.Empty;
				}
				return Uri.EscapeDataString(text);
			}
		}
	}
}
