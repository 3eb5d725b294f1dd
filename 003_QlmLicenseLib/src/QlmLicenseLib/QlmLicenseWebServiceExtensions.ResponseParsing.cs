/*
 * Turns XML replies from license web service calls into typed out values plus a result text. Each
 * parser loads the reply with XElement.Parse and looks up the wanted element under its given name
 * and under a copy with the first letter lowered. It converts that element's text, then separately
 * fills the result text from a Result element. The newer string, int and bytes parsers fall back
 * to Message or message for the result, while the _Old variants and the collection parser look
 * only for Result or result. Missing elements leave the defaults set at entry, and the methods
 * share no state.
 */
using System;
using System.Xml.Linq;

namespace QlmLicenseLib
{

	/// <summary>
	/// Diverse extensions to the QLM webserivce classes
	/// </summary>
	public static partial class QlmLicenseWebServiceExtensions
	{

		/// <summary>
		/// Internal method that parses uses for parsing the string response from a webservice call
		/// </summary>
		/// <param name="response">XML response for the webservice call</param>
		/// <param name="elementName">Name of the element</param>
		/// <param name="value">Value of the element found</param>
		/// <param name="result">Value of Result element, or of Message element when there is no Result element</param>
		/// <returns></returns>
		public static bool ParseStringResponse(string response, string elementName, out string value, out string result)
		{
			XElement xml = null;
			bool ret = false;

			// Both out values get defaults first, so every path that returns leaves them assigned.
			value = string.Empty;
			result = string.Empty;

			// A malformed or empty reply throws XmlException from here, and nothing in this method
			// catches it.
			xml = XElement.Parse(response);

			if (xml == null)
			{
				value = string.Empty;
				result = string.Empty;
			}
			else
			{
				// For "LicenseKey" this searches "LicenseKey" and "licenseKey", so elementName
				// must be non-empty or the indexer throws.
				XElement x = ElementFinder.FindElement(xml, new string[] { elementName, char.ToLower(elementName[0]) + elementName.Substring(1) });
				if (x != null)
					value = x.Value;

				// Only the exact spelling "Result" is tried; if it is absent, the Message text
				// becomes the result.
				XElement resursl = ElementFinder.FindElement(xml, new string[] { "Result" });
				if (resursl == null)
				{
					XElement message = ElementFinder.FindElement(xml, new string[] { "Message", "message" });
					if (message != null)
						result = message.Value;
				}
				else
					result = resursl.Value;

				// True means the XML parsed, not that the element was found, so callers must check
				// value themselves.
				ret = true;
			}

			return ret;
		}
		public static bool ParseStringResponse_Old(string response, string elementName, out string value, out string result)
		{
			XElement xml = null;
			bool ret = false;

			value = string.Empty;
			result = string.Empty;

			xml = XElement.Parse(response);

			if (xml == null)
			{
				value = string.Empty;
				result = string.Empty;
			}
			else
			{
				XElement x = ElementFinder.FindElement(xml, new string[] { elementName, char.ToLower(elementName[0]) + elementName.Substring(1) });
				if (x != null)
					value = x.Value;

				// Unlike ParseStringResponse, this accepts a lowercase "result" but has no Message
				// fallback.
				XElement resursl = ElementFinder.FindElement(xml, new string[] { "Result", "result" });
				if (resursl != null)
					result = resursl.Value;

				ret = true;
			}

			return ret;
		}
		public static bool ParseIntResponse(string response, string elementName, out int value, out string result)
		{
			XElement xml = null;

			bool ret = false;

			value = 0;
			result = string.Empty;

			xml = XElement.Parse(response);

			if (xml == null)
			{
				value = 0;
				result = string.Empty;
			}
			else
			{
				XElement x = ElementFinder.FindElement(xml, new string[] { elementName, char.ToLower(elementName[0]) + elementName.Substring(1) });
				// value stays 0 when the element is missing or its text is not an int; the latter
				// returns false.
				bool parsed = (x == null) || (int.TryParse(x.Value, out value));

				// The same Result-then-Message lookup as ParseStringResponse, kept separate from
				// the int conversion above.
				XElement resursl = ElementFinder.FindElement(xml, new string[] { "Result" });
				if (resursl == null)
				{
					XElement message = ElementFinder.FindElement(xml, new string[] { "Message", "message" });
					if (message != null)
						result = message.Value;
				}
				else
					result = resursl.Value;

				// A missing element gives true with value 0, while "<Count>abc</Count>" gives
				// false with value 0.
				ret = parsed;
			}

			return ret;
		}


		public static bool ParseBytesResponse(string response, string elementName, out byte[] bytes, out string result)
		{
			XElement xml = null;
			bool ret = false;

			bytes = null;
			result = string.Empty;

			xml = XElement.Parse(response);

			if (xml == null)
			{
				bytes = null;
				result = string.Empty;
			}
			else
			{
				// "Length" and "length" are also accepted as names for the payload element,
				// alongside the two spellings of elementName.
				XElement x = ElementFinder.FindElement(xml, new string[] { elementName, char.ToLower(elementName[0]) + elementName.Substring(1), "Length", "length" });
				// Empty or whitespace text skips decoding, and bytes stays null.
				if ((x != null) && (!string.IsNullOrWhiteSpace(x.Value)))
					try
					{ bytes = Convert.FromBase64String(x.Value); }
					catch { }      //this is allowed to fail

				// Invalid Base64 above leaves bytes null, but the result lookup still runs and the
				// method still returns true.
				XElement resursl = ElementFinder.FindElement(xml, new string[] { "Result" });
				if (resursl == null)
				{
					XElement message = ElementFinder.FindElement(xml, new string[] { "Message", "message" });
					if (message != null)
						result = message.Value;
				}
				else
					result = resursl.Value;

				ret = true;
			}

			return ret;
		}
		public static bool ParseBytesResponse_Old(string response, string elementName, out byte[] bytes, out string result)
		{
			XElement xml = null;
			bool ret = false;

			bytes = null;
			result = string.Empty;

			xml = XElement.Parse(response);

			if (xml == null)
			{
				bytes = null;
				result = string.Empty;
			}
			else
			{
				// Same payload handling as ParseBytesResponse, but the result comes only from
				// Result or result.
				XElement x = ElementFinder.FindElement(xml, new string[] { elementName, char.ToLower(elementName[0]) + elementName.Substring(1), "Length", "length" });
				if ((x != null) && (!string.IsNullOrWhiteSpace(x.Value)))
					try
					{ bytes = Convert.FromBase64String(x.Value); }
					catch { }      //this is allowed to fail

				XElement resursl = ElementFinder.FindElement(xml, new string[] { "Result", "result" });
				if (resursl != null)
					result = resursl.Value;

				ret = true;
			}

			return ret;
		}

		public static bool ParseStringCollectionResponse(string response, string elementName, out System.Collections.Specialized.StringCollection collection, out string result)
		{
			XElement xml = null;
			bool ret = false;

			// The collection is never null, and it stays empty when the element is missing.
			collection = new System.Collections.Specialized.StringCollection();
			result = string.Empty;

			xml = XElement.Parse(response);

			if (xml == null)
			{
				collection = new System.Collections.Specialized.StringCollection();
				result = string.Empty;
			}
			else
			{
				// Only child elements named exactly "string" are collected, in document order, so
				// "<Items><string>a</string><string>b</string></Items>" yields "a" and "b".
				XElement x = ElementFinder.FindElement(xml, new string[] { elementName, char.ToLower(elementName[0]) + elementName.Substring(1) });
				if (x != null)
					foreach (XElement xItem in x.Elements("string"))
						collection.Add(xItem.Value);

				XElement resursl = ElementFinder.FindElement(xml, new string[] { "Result", "result" });
				if (resursl != null)
					result = resursl.Value;

				ret = true;
			}

			return ret;
		}

		public static bool ParseServerInfoResponse(string response, out string dbVersion, out DateTime dateLastProductUpdate, out DateTime dateLastAffiliatesUpdate)
		{
			XElement xml = null;
			DateTime dt;

			bool ret = false;

			dbVersion = string.Empty;
			dateLastProductUpdate = DateTime.MinValue;
			dateLastAffiliatesUpdate = DateTime.MinValue;

			xml = XElement.Parse(response);

			if (xml == null)
			{
				dbVersion = string.Empty;
				dateLastProductUpdate = DateTime.MinValue;
				dateLastAffiliatesUpdate = DateTime.MinValue;
			}
			else
			{
				// The element names here are fixed, not taken from a parameter.
				XElement x = ElementFinder.FindElement(xml, new string[] { "DatabaseVersion", "databaseVersion" });
				if (x != null)
					dbVersion = x.Value;

				x = ElementFinder.FindElement(xml, new string[] { "DateLastProductUpdate", "dateLastProductUpdate" });
				// DateTime.TryParse uses the current culture, and text it rejects leaves
				// DateTime.MinValue.
				if ((x != null) && (DateTime.TryParse(x.Value, out dt)))
					dateLastProductUpdate = dt;

				x = ElementFinder.FindElement(xml, new string[] { "DateLastAffiliatesUpdate", "dateLastAffiliatesUpdate" });
				if ((x != null) && (DateTime.TryParse(x.Value, out dt)))
					dateLastAffiliatesUpdate = dt;

				// Returns true once the XML parses, even if none of the three elements were
				// present.
				ret = true;
			}

			return ret;
		}
	}
}
