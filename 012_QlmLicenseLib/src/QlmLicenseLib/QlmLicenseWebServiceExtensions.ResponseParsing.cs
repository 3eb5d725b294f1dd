/*
 * Turns XML web-service response text into typed out values. Each method first converts the text
 * with UtilityLib.XmlHelper.ToXDocument and returns false only when that yields null. It then
 * looks up elements under the root with QlmLicenseWebService.FindQLMElement, passing a small array
 * of candidate names. Every out parameter gets a default before parsing, so callers receive
 * defined values even after an early false.
 */
using System;
using System.Collections.Specialized;
using System.Xml.Linq;

namespace QlmLicenseLib
{
	public static partial class QlmLicenseWebServiceExtensions
	{
		public static bool ParseStringResponse(string response, string elementName, out string value, out string result)
		{
			value = string.Empty;
			result = string.Empty;

			XDocument xDocument = UtilityLib.XmlHelper.ToXDocument(response);
			if (xDocument == null)
			{
				return false;
			}

			// The candidates are the caller's name and the same name with its first character
			// lowered, so "LicenseKey" also tries "licenseKey"; elementName must be non-null and
			// non-empty, or elementName[0] throws.
			XElement xElement = QlmLicenseWebService.FindQLMElement(xDocument.Root, new string[]
			{
				elementName,
				char.ToLower(elementName[0]) + elementName.Substring(1)
			});
			// A missing value element is not an error: value stays empty and the method can still
			// return true.
			if (xElement != null)
			{
				value = xElement.Value;
			}

			// The first result lookup takes precedence: when it is found, its text comes from
			// SelfHolder0302.ToText and the method returns at once, skipping the fallback names.
			XElement xElement2 = QlmLicenseWebService.FindQLMElement(xDocument.Root, new string[]
			{
				StringTable.Resolve(22081)
			});
			if (xElement2 != null)
			{
				result = SelfHolder0302.ToText(xElement2);
				return true;
			}

			// The fallback names are consulted only when the primary result element is absent; if
			// neither exists, result stays empty and the return is still true.
			XElement xElement3 = QlmLicenseWebService.FindQLMElement(xDocument.Root, new string[]
			{
				StringTable.Resolve(22187),
				StringTable.Resolve(22188)
			});
			if (xElement3 != null)
			{
				result = SelfHolder0302.ToText(xElement3);
			}
			return true;
		}

		/// <summary>
		/// Reads the value the same way as ParseStringResponse, but fills result from one two-name
		/// lookup using the element's raw Value instead of ToText, with no early return.
		/// </summary>
		public static bool ParseStringResponse_Old(string response, string elementName, out string value, out string result)
		{
			value = string.Empty;
			result = string.Empty;

			XDocument xDocument = UtilityLib.XmlHelper.ToXDocument(response);
			if (xDocument == null)
			{
				return false;
			}

			XElement xElement = QlmLicenseWebService.FindQLMElement(xDocument.Root, new string[]
			{
				elementName,
				char.ToLower(elementName[0]) + elementName.Substring(1)
			});
			if (xElement != null)
			{
				value = xElement.Value;
			}

			XElement xElement2 = QlmLicenseWebService.FindQLMElement(xDocument.Root, new string[]
			{
				StringTable.Resolve(22261),
				StringTable.Resolve(22210)
			});
			if (xElement2 != null)
			{
				result = xElement2.Value;
			}
			return true;
		}

		public static bool ParseIntResponse(string response, string elementName, out int value, out string result)
		{
			value = 0;
			result = string.Empty;

			XDocument xDocument = UtilityLib.XmlHelper.ToXDocument(response);
			if (xDocument == null)
			{
				return false;
			}

			XElement xElement = QlmLicenseWebService.FindQLMElement(xDocument.Root, new string[]
			{
				elementName,
				char.ToLower(elementName[0]) + elementName.Substring(1)
			});
			// parsed is true when the element is absent and false only when it is present but not
			// an integer. For example, "42" gives value 42 and true, "abc" gives value 0 (TryParse
			// sets 0 on failure) and false, and a missing element gives 0 and true.
			bool parsed = xElement == null || int.TryParse(xElement.Value, out value);

			XElement xElement2 = QlmLicenseWebService.FindQLMElement(xDocument.Root, new string[]
			{
				StringTable.Resolve(20891)
			});
			if (xElement2 != null)
			{
				result = SelfHolder0302.ToText(xElement2);
				// Unlike the string and byte parsers, this returns parsed rather than true, so a
				// bad integer is reported even when a result element is found.
				return parsed;
			}

			XElement xElement3 = QlmLicenseWebService.FindQLMElement(xDocument.Root, new string[]
			{
				StringTable.Resolve(20977),
				StringTable.Resolve(20937)
			});
			if (xElement3 != null)
			{
				result = SelfHolder0302.ToText(xElement3);
			}
			return parsed;
		}

		public static bool ParseBytesResponse(string response, string elementName, out byte[] bytes, out string result)
		{
			bytes = null;
			result = string.Empty;

			XDocument xDocument = UtilityLib.XmlHelper.ToXDocument(response);
			if (xDocument == null)
			{
				return false;
			}

			// Two fixed names are passed after the caller's two forms, so the payload can also be
			// found under those names.
			XElement xElement = QlmLicenseWebService.FindQLMElement(xDocument.Root, new string[]
			{
				elementName,
				char.ToLower(elementName[0]) + elementName.Substring(1),
				StringTable.Resolve(20561),
				StringTable.Resolve(20700)
			});
			// A missing or empty element leaves bytes null instead of an empty array.
			if (xElement != null && !string.IsNullOrEmpty(xElement.Value))
			{
				try
				{
					// Invalid Base64 raises FormatException, which is caught and ignored, so bytes
					// stays null while the method still returns true; callers must test bytes for
					// null rather than rely on the return value.
					bytes = Convert.FromBase64String(xElement.Value);
				}
				catch
				{
				}
			}

			XElement xElement2 = QlmLicenseWebService.FindQLMElement(xDocument.Root, new string[]
			{
				StringTable.Resolve(20673)
			});
			if (xElement2 != null)
			{
				result = SelfHolder0302.ToText(xElement2);
				return true;
			}

			XElement xElement3 = QlmLicenseWebService.FindQLMElement(xDocument.Root, new string[]
			{
				StringTable.Resolve(21295),
				StringTable.Resolve(28554)
			});
			if (xElement3 != null)
			{
				result = SelfHolder0302.ToText(xElement3);
			}
			return true;
		}

		/// <summary>
		/// Decodes the payload like ParseBytesResponse, but result comes from one two-name lookup
		/// read with plain Value and no early return.
		/// </summary>
		public static bool ParseBytesResponse_Old(string response, string elementName, out byte[] bytes, out string result)
		{
			bytes = null;
			result = string.Empty;

			XDocument xDocument = UtilityLib.XmlHelper.ToXDocument(response);
			if (xDocument == null)
			{
				return false;
			}

			XElement xElement = QlmLicenseWebService.FindQLMElement(xDocument.Root, new string[]
			{
				elementName,
				char.ToLower(elementName[0]) + elementName.Substring(1),
				StringTable.Resolve(28222),
				StringTable.Resolve(28166)
			});
			if (xElement != null && !string.IsNullOrEmpty(xElement.Value))
			{
				try
				{
					bytes = Convert.FromBase64String(xElement.Value);
				}
				catch
				{
				}
			}

			XElement xElement2 = QlmLicenseWebService.FindQLMElement(xDocument.Root, new string[]
			{
				StringTable.Resolve(28234),
				StringTable.Resolve(26954)
			});
			if (xElement2 != null)
			{
				result = xElement2.Value;
			}
			return true;
		}

		public static bool ParseStringCollectionResponse(string response, string elementName, out StringCollection collection, out string result)
		{
			// The collection is created before parsing, so callers never receive null, even when
			// the method returns false.
			collection = new StringCollection();
			result = string.Empty;

			XDocument xDocument = UtilityLib.XmlHelper.ToXDocument(response);
			if (xDocument == null)
			{
				return false;
			}

			XElement xElement = QlmLicenseWebService.FindQLMElement(xDocument.Root, new string[]
			{
				elementName,
				char.ToLower(elementName[0]) + elementName.Substring(1)
			});
			if (xElement != null)
			{
				// Only direct children with one fixed name are added, in document order. Other
				// children are ignored, and duplicate texts are kept because StringCollection
				// allows them.
				foreach (XElement current in xElement.Elements(XName.Get(StringTable.Resolve(27109))))
				{
					collection.Add(current.Value);
				}
			}

			XElement xElement2 = QlmLicenseWebService.FindQLMElement(xDocument.Root, new string[]
			{
				StringTable.Resolve(26675),
				StringTable.Resolve(26676)
			});
			if (xElement2 != null)
			{
				result = xElement2.Value;
			}
			return true;
		}

		public static bool ParseServerInfoResponse(string response, out string dbVersion, out DateTime dateLastProductUpdate, out DateTime dateLastAffiliatesUpdate)
		{
			dbVersion = string.Empty;
			// DateTime.MinValue marks a date that was missing or could not be parsed.
			dateLastProductUpdate = DateTime.MinValue;
			dateLastAffiliatesUpdate = DateTime.MinValue;

			XDocument xDocument = UtilityLib.XmlHelper.ToXDocument(response);
			if (xDocument == null)
			{
				return false;
			}

			XElement xElement = QlmLicenseWebService.FindQLMElement(xDocument.Root, new string[]
			{
				StringTable.Resolve(26741),
				StringTable.Resolve(26063)
			});
			if (xElement != null)
			{
				dbVersion = xElement.Value;
			}

			XElement xElement2 = QlmLicenseWebService.FindQLMElement(xDocument.Root, new string[]
			{
				StringTable.Resolve(25657),
				StringTable.Resolve(25635)
			});
			DateTime productUpdate;
			// DateTime.TryParse uses the current culture; if the text is not a date, the field
			// keeps MinValue and the call does not fail.
			if (xElement2 != null && DateTime.TryParse(xElement2.Value, out productUpdate))
			{
				dateLastProductUpdate = productUpdate;
			}

			XElement xElement3 = QlmLicenseWebService.FindQLMElement(xDocument.Root, new string[]
			{
				StringTable.Resolve(25606),
				StringTable.Resolve(25709)
			});
			DateTime affiliatesUpdate;
			if (xElement3 != null && DateTime.TryParse(xElement3.Value, out affiliatesUpdate))
			{
				dateLastAffiliatesUpdate = affiliatesUpdate;
			}
			return true;
		}

		/// <summary>
		/// Same approach as ParseServerInfoResponse, plus a product version string, each field
		/// defaulted and filled independently.
		/// </summary>
		public static bool ParseServerInfoExResponse(string response, out string dbVersion, out string productVersion, out DateTime dateLastProductUpdate, out DateTime dateLastAffiliatesUpdate)
		{
			dbVersion = string.Empty;
			productVersion = string.Empty;
			dateLastProductUpdate = DateTime.MinValue;
			dateLastAffiliatesUpdate = DateTime.MinValue;

			XDocument xDocument = UtilityLib.XmlHelper.ToXDocument(response);
			if (xDocument == null)
			{
				return false;
			}

			XElement xElement = QlmLicenseWebService.FindQLMElement(xDocument.Root, new string[]
			{
				StringTable.Resolve(26445),
				StringTable.Resolve(26558)
			});
			if (xElement != null)
			{
				dbVersion = xElement.Value;
			}

			XElement xElement2 = QlmLicenseWebService.FindQLMElement(xDocument.Root, new string[]
			{
				StringTable.Resolve(26519),
				StringTable.Resolve(31250)
			});
			if (xElement2 != null)
			{
				productVersion = xElement2.Value;
			}

			XElement xElement3 = QlmLicenseWebService.FindQLMElement(xDocument.Root, new string[]
			{
				StringTable.Resolve(31232),
				StringTable.Resolve(31338)
			});
			DateTime productUpdate;
			if (xElement3 != null && DateTime.TryParse(xElement3.Value, out productUpdate))
			{
				dateLastProductUpdate = productUpdate;
			}

			XElement xElement4 = QlmLicenseWebService.FindQLMElement(xDocument.Root, new string[]
			{
				StringTable.Resolve(31324),
				StringTable.Resolve(31419)
			});
			DateTime affiliatesUpdate;
			if (xElement4 != null && DateTime.TryParse(xElement4.Value, out affiliatesUpdate))
			{
				dateLastAffiliatesUpdate = affiliatesUpdate;
			}
			// Returns true whenever the XML loaded, even if none of the four fields was found.
			return true;
		}
	}
}
