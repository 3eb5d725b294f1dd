/*
 * Builds XML request text for a named web method and runs web service calls synchronously by
 * blocking on an asynchronous call. The license-less CallSync overload needs a license stored by
 * the constructor; the overload taking a license works either way. BuildSoapEnvelope writes fixed
 * leading text, a per-method element, one element per parameter picked by the value's runtime
 * type, then the closing text, escaping every name and value.
 */
namespace QlmLicenseLib
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Net.Http;
	using System.Security;
	using System.Text;
	using System.Threading;

	#pragma warning disable 1591
	internal static partial class WebServiceTransport
	{
		internal sealed partial class SoapTransport : IWebServiceTransport
		{
			/// <summary>
			/// Stays null when built by the parameterless constructor; only the license-less
			/// CallSync overload reads it.
			/// </summary>
			private readonly QlmLicense _license;

			public SoapTransport() { }

			public SoapTransport(QlmLicense license)
			{
				_license = license;
			}

			public string CallSync(string webServiceUrl, string methodName, IDictionary<string, object> parameters, int timeoutMs)
			{
				// Instances built without a license can only use the overload that takes one.
				if (_license == null)
				{
					throw new InvalidOperationException(ik.a(2288));
				}
				return CallSync(_license, webServiceUrl, methodName, parameters, timeoutMs);
			}

			public string CallSync(QlmLicense license, string webServiceUrl, string methodName, IDictionary<string, object> parameters, int timeoutMs)
			{
				// Blocks the calling thread until the task ends, with no cancellation from here;
				// GetResult rethrows the task's exception itself rather than an
				// AggregateException.
				return CallAsync(license, webServiceUrl, methodName, parameters, CancellationToken.None).GetAwaiter().GetResult();
			}

			private static string BuildSoapEnvelope(string methodName, IDictionary<string, object> parameters)
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append(ik.a(62421));
				stringBuilder.Append(ik.a(64611));
				stringBuilder.Append(ik.a(2462));
				stringBuilder.Append(ik.a(64524));
				stringBuilder.Append(ik.a(64936));
				stringBuilder.AppendFormat(ik.a(64591), (object)SoapTransport.EscapeXml(methodName));
				if (parameters != null)
				{
					using (IEnumerator<KeyValuePair<string, object>> enumerator = parameters.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							KeyValuePair<string, object> current = enumerator.Current;
							// A null key becomes an empty string, so escaping always receives
							// text.
							string key = current.Key ?? string.Empty;
							string text = SoapTransport.EscapeXml(key);
							// Null values use a separate format that takes only the key.
							if (current.Value == null)
							{
								stringBuilder.AppendFormat(ik.a(61316), (object)text);
								continue;
							}
							string text2 = current.Value as string;
							if (text2 != null)
							{
								stringBuilder.AppendFormat(ik.a(61338), (object)text, (object)SoapTransport.EscapeXml(text2));
								continue;
							}
							object value = current.Value;
							DateTime dateTime;
							if (value is DateTime)
							{
								dateTime = (DateTime)value;
								// Invariant culture keeps the date text the same whatever the
								// thread's culture is.
								stringBuilder.AppendFormat(ik.a(61338), (object)text, (object)SoapTransport.EscapeXml(dateTime.ToString(ik.a(61351), CultureInfo.InvariantCulture)));
								continue;
							}
							int[] array = current.Value as int[];
							if (array != null)
							{
								// An int array such as {1, 2, 3} is joined with the shared
								// separator but written with the scalar format.
								stringBuilder.AppendFormat(ik.a(61338), (object)text, (object)SoapTransport.EscapeXml(string.Join(ik.a(61371), array)));
								continue;
							}
							IEnumerable enumerable = current.Value as IEnumerable;
							if (enumerable != null && !(current.Value is string))
							{
								// Other collections turn each item into text, with null items as
								// empty strings, and use their own format.
								List<string> list = new List<string>();
								foreach (object value2 in enumerable)
								{
									List<string> list2 = list;
									string text3 = value2 == null ? null : value2.ToString();
									if (text3 == null)
									{
										text3 = string.Empty;
									}
									list2.Add(text3);
								}
								stringBuilder.AppendFormat(ik.a(61388), (object)text, (object)SoapTransport.EscapeXml(string.Join(ik.a(61371), list)));
							}
							else
							{
								// Any other value falls back to ToString, which for numbers
								// follows the current culture.
								stringBuilder.AppendFormat(ik.a(61338), (object)text, (object)SoapTransport.EscapeXml(current.Value.ToString()));
							}
						}
					}
				}
				stringBuilder.AppendFormat(ik.a(61406), (object)SoapTransport.EscapeXml(methodName));
				stringBuilder.Append(ik.a(54893));
				return stringBuilder.ToString();
			}

			private static string EscapeXml(string s)
			{
				string value = s ?? string.Empty;
				// SecurityElement.Escape replaces <, >, &, quotes and apostrophes with XML
				// entities.
				return SecurityElement.Escape(value);
			}
		}
	}
	#pragma warning restore 1591
}
