using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;

namespace QlmLicenseLib
{
	/// <summary>
	/// Web-service extension helpers.
	/// Sends requests for a <see cref="QlmLicense"/> to a QLM manager endpoint
	/// and parses the XML responses.
	/// </summary>
	public static partial class QlmLicenseWebServiceExtensions
	{
		/// <summary>
		/// Collects <paramref name="parameters"/> into a case-insensitive dictionary
		/// and invokes the shared transport, waiting for its result.
		/// </summary>
		private static string CallService(this QlmLicense license, string webServiceUrl, string methodName, params (string key, object value)[] parameters)
		{
			// OrdinalIgnoreCase means keys differing only in case collapse to one entry; a later
			// duplicate overwrites the earlier value.
			var merged = new Dictionary<string, object>(System.StringComparer.OrdinalIgnoreCase);
			foreach (var (key, value) in parameters)
				merged[key] = value;

			// Only the params the caller explicitly passes are added.
			return WebServiceTransport.SendRequestAsync(license, webServiceUrl, methodName, merged, CancellationToken.None).GetAwaiter().GetResult();
		}

		/// <summary>
		/// Parses a QLM web service XML response and returns the root element, or null on failure.
		/// </summary>
		private static XElement SafeParse(string response)
		{
			// Null or empty input yields null without attempting a parse, so every caller returns
			// false for it.
			if (string.IsNullOrEmpty(response))
				return null;
			try
			{
				var doc = XDocument.Parse(response);
				var root = doc.Root;
				return root;
			}
			catch
			{
				// Any parse exception is swallowed; malformed XML is indistinguishable from an
				// empty response to callers.
				return null;
			}
		}

		/// <summary>
		/// Returns the first child or descendant element matching any of the given names,
		/// also trying each name with its first letter upper-cased, or null if none found.
		/// </summary>
		private static XElement FindElement(XElement root, params string[] names)
		{
			if (root == null)
				return null;
			foreach (var name in names)
			{
				// Per name, order is direct child, any descendant, then the capitalized child and
				// descendant; the first name that matches wins over later names.
				var candidate = root.Element(name);
				if (candidate != null)
					return candidate;
				// also search descendants (some QLM responses wrap in a namespace/container)
				var descendant = root.Descendants(name).FirstOrDefault();
				if (descendant != null)
					return descendant;
				// try the name with its first letter upper-cased as fallback
				var capitalized = char.ToUpper(name[0]) + name.Substring(1);
				var elem = root.Element(capitalized);
				if (elem == null)
					elem = root.Descendants(capitalized).FirstOrDefault();
				if (elem != null)
					return elem;
			}
			return null;
		}

		/// <summary>
		/// Port of ParseDataSetResponse — extracts an XML dataset string (or plain element)
		/// and an RMS result code/description from a web service response.
		/// </summary>
		public static bool ParseDataSetResponse(string response, ref string dataSet, out string result)
		{
			result = string.Empty;
			var xml = SafeParse(response);
			if (xml == null)
				return false;

			//<DataSet> spec
			var top = FindElement(xml, "dataSet");
			if (top != null)
				dataSet = top.Value;
			else
			{
				// <CsvDocument> spec (C# GetUserAccounts)
				top = FindElement(xml, "csvDocument", "CSV_DOCUMENT", "CsvDocument");
				if (top != null)
					dataSet = top.ToString();
				else
				{
					// non-specific element spec (C# ValidateUser)
					var any = xml.Elements().FirstOrDefault(e => !e.HasElements || e.Value.Contains("<"));
					if (any != null)
					{
						if (any.HasElements || any.Value.Contains("<"))
							dataSet = any.ToString();
						else
							dataSet = any.Value;
					}
				}
			}

			// <Value> spec (Java GetUserAccounts)
			top = FindElement(xml, "value");
			if (top != null)
				dataSet = top.Value.ToString();

			// <RMSResult>
			var modern = FindElement(xml, "rmsResult");
			// When rmsResult is found the method returns at once and the description lookup is
			// skipped.
			if (modern != null)
			{
				// ToString keeps the element's tags, e.g. "<rmsResult>0</rmsResult>", not just its
				// text.
				result = modern.ToString();
				return true;
			}

			// <RMSResultDescription>
			var legacy = FindElement(xml, "rmsResultDescription", "rmsResult");
			if (legacy != null)
			{
				result = legacy.ToString();
			}

			// True means the response parsed as XML, not that the service reported success; read
			// result for that.
			return true;
		}

		/// <summary>
		/// Port of ParseDownloadUserAccountsResponse — extracts a user accounts CSV document
		/// and an RMS result code/description from a web service response.
		/// </summary>
		public static bool ParseDownloadUserAccountsResponse(string response, ref string dataSet, out string result)
		{
			result = string.Empty;
			var xml = SafeParse(response);
			if (xml == null)
				return false;

			//<CsvDocument>
			var csv = FindElement(xml, "csvDocument");
			if (csv != null)
			{
				// Yields an empty dataset if csvDocument has no child node. The first node's text is still
				// entity-encoded, so it is HTML-decoded; e.g. "&amp;lt;" becomes "&lt;" after
				// ToString and then "<" after decoding.
				dataSet = csv.FirstNode?.ToString() ?? string.Empty;
				dataSet = WebUtility.HtmlDecode(dataSet);
			}
			else
			{
				// non-specific element (C# DownloadUserAccounts)
				var any = xml.Elements().FirstOrDefault(e => !e.HasElements || e.Value.Contains("<"));
				if (any != null)
				{
					if (any.HasElements || any.Value.Contains("<"))
						dataSet = any.ToString();
					else
						dataSet = any.Value;
				}
			}

			// <RMSResult>
			var modern = FindElement(xml, "rmsResult");
			if (modern != null)
			{
				result = modern.ToString();
				return true;
			}

			// <RMSResultDescription>
			var legacy = FindElement(xml, "rmsResultDescription", "rmsResult");
			if (legacy != null)
			{
				result = legacy.ToString();
			}
			return true;
		}

		/// <summary>
		/// Fields are only assigned when found, so ref arguments keep their incoming values when an
		/// element is missing or unparsable.
		/// </summary>
		public static bool ParseDateTimeDataSetResponse(string response, string dateElementName, ref System.DateTime dateValue, ref string dataSet, out string result)
		{
			result = string.Empty;
			var xml = SafeParse(response);
			if (xml == null)
				return false;

			//<DateTime>
			var dateNode = FindElement(xml, dateElementName, dateElementName.Substring(0, 1).ToUpper() + dateElementName.Substring(1));
			if (dateNode != null)
			{
				// RoundtripKind keeps the Kind encoded in the text, e.g. a trailing "Z" gives Utc;
				// a failed parse leaves dateValue unchanged.
				if (System.DateTime.TryParse(dateNode.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var parsedDate))
				{
					dateValue = parsedDate;
				}
			}

			// <DataSet> spec
			var top = FindElement(xml, "dataSet", "DataSet", "value");
			if (top != null)
				dataSet = top.Value;

			// <RMSResult>
			var modern = FindElement(xml, "rmsResult");
			if (modern != null)
			{
				result = modern.ToString();
				return true;
			}

			// <RMSResultDescription>
			var legacy = FindElement(xml, "rmsResultDescription", "rmsResult");
			if (legacy != null)
			{
				result = legacy.ToString();
			}
			return true;
		}

		public static bool ParseDateTimeDataSetResponse_Old(string response, string dateElementName, ref System.DateTime dateValue, ref string dataSet, out string result)
		{
			result = string.Empty;
			var xml = SafeParse(response);
			if (xml == null)
				return false;

			//<DateTime>
			var dateNode = FindElement(xml, dateElementName, dateElementName.Substring(0, 1).ToUpper() + dateElementName.Substring(1));
			if (dateNode != null)
			{
				if (System.DateTime.TryParse(dateNode.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var parsedDate))
				{
					dateValue = parsedDate;
				}
			}

			// <DataSet> spec
			var top = FindElement(xml, "dataSet", "DataSet", "value");
			if (top != null)
				dataSet = top.Value;

			// <RMSResult>
			var modern = FindElement(xml, "rmsResult", "RMSResult");
			if (modern != null)
			{
				// Unlike the newer variant, this stores only the element text and never consults
				// rmsResultDescription.
				result = modern.Value;
			}

			return true;
		}

		public static bool ParseDateTimeResponse(string response, string elementName, ref System.DateTime dateValue, out string result)
		{
			result = string.Empty;
			var xml = SafeParse(response);
			if (xml == null)
				return false;

			// serverTime is tried after the caller's name, as a fallback for time responses.
			var dateNode = FindElement(xml, elementName, elementName.Substring(0, 1).ToUpper() + elementName.Substring(1), "serverTime", "ServerTime");
			if (dateNode != null)
			{
				if (System.DateTime.TryParse(dateNode.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var parsedDate))
				{
					dateValue = parsedDate;
				}
			}

			// <rmsResult>
			var modern = FindElement(xml, "rmsResult", "RMSResult");
			if (modern != null)
				result = modern.Value;

			return true;
		}

		public static bool ParseStringResponse(string response, string elementName, out string value, out string result)
		{
			// value stays empty when the element is missing, indistinguishable from an empty
			// element.
			value = string.Empty;
			result = string.Empty;
			var xml = SafeParse(response);
			if (xml == null)
				return false;

			// <String>
			var valueNode = FindElement(xml, elementName, elementName.Substring(0, 1).ToUpper() + elementName.Substring(1));
			if (valueNode != null)
				value = valueNode.Value;

			// <RMSResult>
			var modern = FindElement(xml, "rmsResult");
			if (modern != null)
			{
				result = modern.ToString();
				return true;
			}

			// <RMSResultDescription>
			var legacy = FindElement(xml, "rmsResultDescription", "rmsResult");
			if (legacy != null)
				result = legacy.ToString();

			return true;
		}

		public static bool ParseStringResponse_Old(string response, string elementName, out string value, out string result)
		{
			value = string.Empty;
			result = string.Empty;
			var xml = SafeParse(response);
			if (xml == null)
				return false;

			var valueNode = FindElement(xml, elementName, elementName.Substring(0, 1).ToUpper() + elementName.Substring(1));
			if (valueNode != null)
				value = valueNode.Value;

			var modern = FindElement(xml, "rmsResult", "RMSResult");
			if (modern != null)
				result = modern.Value;

			return true;
		}

		public static bool ParseIntResponse(string response, string elementName, out int value, out string result)
		{
			value = 0;
			result = string.Empty;
			var xml = SafeParse(response);
			if (xml == null)
				return false;

			var valueNode = FindElement(xml, elementName, elementName.Substring(0, 1).ToUpper() + elementName.Substring(1));
			// Unparsable or out-of-range numbers leave value at 0 and return false; the current
			// culture governs parsing.
			bool parsed = valueNode == null || int.TryParse(valueNode.Value, out value);

			// <RMSResult>
			var modern = FindElement(xml, "rmsResult");
			if (modern != null)
			{
				result = modern.ToString();
				return parsed;
			}

			// <RMSResultDescription>
			var legacy = FindElement(xml, "rmsResultDescription", "rmsResult");
			if (legacy != null)
				result = legacy.ToString();

			return parsed;
		}

		/// <summary>
		/// Parses a bytes response.
		/// </summary>
		public static bool ParseBytesResponse(string response, string elementName, out byte[] bytes, out string result)
		{
			bytes = null;
			result = string.Empty;
			var xml = SafeParse(response);
			if (xml == null)
				return false;

			// licenseDetails is a fallback payload element when the requested name is absent.
			var valueNode = FindElement(xml, elementName, elementName.Substring(0, 1).ToUpper() + elementName.Substring(1), "licenseDetails", "LicenseDetails");
			if (valueNode != null && !string.IsNullOrEmpty(valueNode.Value))
			{
				// Invalid Base64 leaves bytes null while the method still returns true.
				try { bytes = System.Convert.FromBase64String(valueNode.Value); }
				catch { /* ignore decode failure */ }
			}

			// <rmsResult>
			var modern = FindElement(xml, "rmsResult");
			if (modern != null)
			{
				result = modern.ToString();
				return true;
			}

			// <rmsResultDescription>
			var legacy = FindElement(xml, "rmsResultDescription", "rmsResult");
			if (legacy != null)
				result = legacy.ToString();

			return true;
		}
	}
}
