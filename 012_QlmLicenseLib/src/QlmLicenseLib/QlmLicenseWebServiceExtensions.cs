/*
 * Sends form requests to a license server and reads values out of the XML replies.
 * InvokeServiceRequest collects key/value pairs into a case-insensitive dictionary and blocks on
 * the web client's async post. Each Parse method calls ParseXmlSafely to get the root element and
 * returns false only when the reply is empty or is not XML. It then uses FindElementByPath to look
 * up element names in a fixed order, filling its ref and out parameters. Once the XML parses,
 * every Parse method returns true, whether or not any element matched.
 */
namespace QlmLicenseLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Web;
using System.Xml.Linq;

public static partial class QlmLicenseWebServiceExtensions {
	/// <summary>
	/// Because the dictionary ignores case, a later pair whose key differs only in case overwrites
	/// an earlier one. GetResult blocks the calling thread, and no cancellation is possible.
	/// </summary>
	private static string InvokeServiceRequest (this QlmLicense qlmLicense, string serverURL, string method, params (string key, object value)[] memberData) {
		var formData = new Dictionary<string, object> (StringComparer.OrdinalIgnoreCase);
		foreach (var item in memberData) {
			formData[item.key] = item.value;
		}
		return QlmLicenseWebClient.PostHTTPRequestAsync (qlmLicense, serverURL, method, formData, CancellationToken.None).GetAwaiter ().GetResult ();
	}

	/// <summary>
	/// Returns the root element, or null for null or empty text or for any parse exception; the
	/// callers treat null as failure.
	/// </summary>
	private static XElement ParseXmlSafely (string response) {
		if (string.IsNullOrEmpty (response)) return null;

		try {
			var xdoc = XDocument.Parse (response);
			var root = xdoc.Root;
			return root;
		} catch {
			return null;
		}
	}

	/// <summary>
	/// Names are tried in order, each in three forms: direct children, then any descendant, then
	/// the name with its first letter lowercased. For example, "ReturnResult" falls back to
	/// "returnResult". A later name is tried only when every form of the earlier ones misses. An
	/// empty name throws at item[0].
	/// </summary>
	private static XElement FindElementByPath (XElement xdoc, params string[] names) {
		if (xdoc == null) return null;

		XElement? element = null;
		foreach (string item in names) {
			element = xdoc.Elements(item).FirstOrDefault();
			if (element != null) break;

			element = xdoc.Descendants(item).FirstOrDefault();
			if (element != null) break;

			char lower = char.ToLower(item[0]);
			string restName = item.Substring(1);
			string variant = lower + restName;
			element = xdoc.Element(variant);
			if (element == null) {
				element = xdoc.Descendants(variant).FirstOrDefault();
			}
			if (element != null) break;
		}
		return element;
	}

	/// <summary>
	/// The ref dataSet keeps the caller's value when no step matches.
	/// </summary>
	public static bool ParseDataSetResponse (string response, ref string dataSet, out string result) {
		bool success = false;
		result = string.Empty;
		var xdoc = ParseXmlSafely (response);
		if (xdoc == null) return success;

		XElement? element = null;

		// 1. DownloadDataSetReturn
		element = FindElementByPath (xdoc, "DownloadDataSetReturn");
		if (element != null) {
			dataSet = element.Value;
		} else {
			// 2. DownloadAccountTypesReturn / DownloadAccountsReturn / DownloadProductsReturn
			element = FindElementByPath (xdoc, "DownloadAccountTypesReturn", "DownloadAccountsReturn", "DownloadProductsReturn");
			if (element != null) {
				// Keeps the whole element, including its own tag, as XML text.
				dataSet = element.ToString ();
			} else {
				// 3. ListWrapper
				element = xdoc.Elements ().FirstOrDefault (o => o.Name.LocalName == "ListWrapper");
				if (element != null) {
					// Markup is kept when there are child elements or the text holds a CDATA
					// marker in any letter case; otherwise only the text is kept.
					if (element.HasElements || (element.Value ?? string.Empty).ToLower().Contains ("<![cdata[")) {
						dataSet = element.ToString ();
					} else {
						dataSet = element.Value;
					}
				}
			}
		}

		// 4. ListWrapper
		element = FindElementByPath (xdoc, "ListWrapper");
		// Runs after steps 1 to 3, so a ListWrapper found anywhere replaces their dataSet with its
		// text value.
		if (element != null) {
			dataSet = element.Value;
		}

		// 5. ReturnResult
		element = FindElementByPath (xdoc, "ReturnResult");
		// ReturnResult takes precedence, and OutputParameter and RequestResult are then never
		// examined.
		if (element != null) {
			result = element.ToString ();
			success = true;
			return success;
		}

		// 6. OutputParameter / RequestResult
		element = FindElementByPath (xdoc, "OutputParameter", "RequestResult");
		if (element != null) {
			result = element.ToString ();
		}

		// Reached even when no element matched, with result left empty.
		success = true;
		return success;
	}

	public static bool ParseDownloadUserAccountsResponse (string response, ref string dataSet, out string result) {
		bool success = false;
		result = string.Empty;
		var xdoc = ParseXmlSafely (response);
		if (xdoc == null) return success;

		XElement? element = null;

		// 1. DownloadUserAccountsReturn
		element = FindElementByPath (xdoc, "DownloadUserAccountsReturn");
		if (element != null) {
			// Joins the child nodes without the wrapper tag, then HTML-decodes them. Encoded
			// markup such as "&lt;a&gt;" becomes "<a>".
			dataSet = string.Concat (element.Nodes ());
			dataSet = HttpUtility.HtmlDecode (dataSet);
		} else {
			// 2. Result
			element = xdoc.Elements ().FirstOrDefault (o => o.Name.LocalName == "Result");
			if (element != null) {
				if (element.HasElements || (element.Value ?? string.Empty).ToLower().Contains ("<![cdata[")) {
					dataSet = element.ToString ();
				} else {
					dataSet = element.Value;
				}
			}
		}

		// 3. ReturnResult
		element = FindElementByPath (xdoc, "ReturnResult");
		if (element != null) {
			result = element.ToString ();
			success = true;
			return success;
		}

		// 4. OutputParameter / RequestResult
		element = FindElementByPath (xdoc, "OutputParameter", "RequestResult");
		if (element != null) {
			result = element.ToString ();
		}

		success = true;
		return success;
	}

	public static bool ParseDateTimeDataSetResponse (string response, string dateElementName, ref DateTime dateValue, ref string dataSet, out string result) {
		bool success = false;
		result = string.Empty;
		var xdoc = ParseXmlSafely (response);
		if (xdoc == null) return success;

		XElement? element = null;

		// An empty dateElementName throws here when its first character is read.
		var responseNode = FindElementByPath (xdoc, dateElementName, char.ToLower (dateElementName[0]) + dateElementName.Substring (1));
		if (responseNode != null) {
			// Parsing uses the invariant culture. RoundtripKind keeps the kind, so a trailing Z
			// yields a UTC value. Text that does not parse leaves dateValue unchanged.
			if (DateTime.TryParse (responseNode.Value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out DateTime parsed)) {
				dateValue = parsed;
			}
		}

		// 1. SendMessageReturn
		element = FindElementByPath (xdoc, "SendMessageReturn");
		if (element != null) {
			dataSet = element.Value;
		}

		// 2. ReturnResult
		element = FindElementByPath (xdoc, "ReturnResult");
		if (element != null) {
			result = element.ToString ();
			success = true;
			return success;
		}

		// 3. Result / ReturnMessage
		element = FindElementByPath (xdoc, "Result", "ReturnMessage");
		if (element != null) {
			result = element.ToString ();
		}

		success = true;
		return success;
	}

	public static bool ParseDateTimeDataSetResponse_Old (string response, string dateElementName, ref DateTime dateValue, ref string dataSet, out string result) {
		bool success = false;
		result = string.Empty;
		var xdoc = ParseXmlSafely (response);
		if (xdoc == null) return success;

		XElement? element = null;

		var responseNode = FindElementByPath (xdoc, dateElementName, char.ToLower (dateElementName[0]) + dateElementName.Substring (1));
		if (responseNode != null) {
			if (DateTime.TryParse (responseNode.Value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out DateTime parsed)) {
				dateValue = parsed;
			}
		}

		// 1. SendMessageReturn
		element = FindElementByPath (xdoc, "SendMessageReturn");
		if (element != null) {
			dataSet = element.Value;
		}

		// 2. ReturnResult / Result
		element = FindElementByPath (xdoc, "ReturnResult", "Result");
		if (element != null) {
			result = element.Value;
		}

		success = true;
		return success;
	}

	public static bool ParseDateTimeResponse (string response, string elementName, ref DateTime dateValue, out string result) {
		bool success = false;
		result = string.Empty;
		var xdoc = ParseXmlSafely (response);
		if (xdoc == null) return success;

		XElement? element = null;

		// When the requested name is missing, the two expiration-date element names are tried
		// next, in this order.
		var responseNode = FindElementByPath (xdoc, elementName, char.ToLower (elementName[0]) + elementName.Substring (1),
			"RegistrationExpirationDate", "SubscriptionExpirationDate");
		if (responseNode != null) {
			if (DateTime.TryParse (responseNode.Value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out DateTime parsed)) {
				dateValue = parsed;
			}
		}

		// 1. Result / ReturnMessage
		element = FindElementByPath (xdoc, "Result", "ReturnMessage");
		// Stores only the matched element's text.
		if (element != null) {
			result = element.Value;
		}

		success = true;
		return success;
	}
}
