/*
 * Static helpers for reading and writing XML attributes and child-node text, finding or creating
 * nodes, loading XML from files and strings, and detecting or stripping byte order marks. Most
 * methods wrap their work in a try/catch that swallows exceptions and returns a default, empty
 * string, null or zero, so missing, malformed and unparseable input look the same to callers.
 * Getters take a fallback value. Setters only touch attributes that already exist, while the Add
 * methods create them when needed. The Read/Write array helpers store a string array as a run of
 * indexed attributes whose names come from StringTable format strings.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;

namespace QlmLicenseLib {

	/// <summary>
	/// Holds no state and every member is static, so the helpers can be called in any order.
	/// </summary>
	public class QlmXmlUtils {

		public const string INSTANCE_SEPARATOR = "__";

		/// <summary>
		/// Returns the raw text, including an empty string when the attribute is present but empty;
		/// the default applies only when the node or attribute is missing. Nodes with no attribute
		/// collection, such as text nodes, make the indexer throw, and the catch returns the
		/// default.
		/// </summary>
		public static string GetStringAttribute(XmlNode xmlNode, string strAttribute, string strDefault) {
			string value = strDefault;
			try {
				if (xmlNode != null && xmlNode.Attributes[strAttribute] != null) {
					value = xmlNode.Attributes[strAttribute].Value;
				}
			} catch (Exception) {
			}
			return value;
		}

		/// <summary>
		/// Blank values and values Convert.ToBoolean rejects both leave bDefault. Accepted text is
		/// "true" or "false" in any case, which matches what SetBoolAttribute and AddBoolAttribute
		/// write. Example: "yes" throws FormatException and the default is returned.
		/// </summary>
		public static bool GetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bDefault) {
			bool value = bDefault;
			try {
				if (xmlNode != null && xmlNode.Attributes[strAttribute] != null) {
					string text = xmlNode.Attributes[strAttribute].Value;
					if (text.Length > 0) {
						value = Convert.ToBoolean(text);
					}
				}
			} catch (Exception) {
			}
			return value;
		}

		/// <summary>
		/// Same lookup, blank check, parsing and fallbacks as GetBoolAttribute.
		/// </summary>
		public static bool GetIsBoolAttribute(XmlNode xmlNode, string strAttribute, bool bDefault) {
			bool value = bDefault;
			try {
				if (xmlNode != null && xmlNode.Attributes[strAttribute] != null) {
					string text = xmlNode.Attributes[strAttribute].Value;
					if (text.Length > 0) {
						value = Convert.ToBoolean(text);
					}
				}
			} catch (Exception) {
			}
			return value;
		}

		/// <summary>
		/// Parse failures fall back to nDefault: "-1" and "4294967296" overflow UInt32 and "12a" is
		/// not a number, so each of them returns the default instead of throwing.
		/// </summary>
		public static uint GetUInt32Attribute(XmlNode xmlNode, string strAttribute, uint nDefault) {
			uint value = nDefault;
			try {
				if (xmlNode != null && xmlNode.Attributes[strAttribute] != null) {
					string text = xmlNode.Attributes[strAttribute].Value;
					if (text.Length > 0) {
						value = Convert.ToUInt32(text);
					}
				}
			} catch (Exception) {
			}
			return value;
		}

		/// <summary>
		/// Signed counterpart of GetUInt32Attribute; text that is not numeric or is outside Int32's
		/// range returns nDefault.
		/// </summary>
		public static int GetInt32Attribute(XmlNode xmlNode, string strAttribute, int nDefault) {
			int value = nDefault;
			try {
				if (xmlNode != null && xmlNode.Attributes[strAttribute] != null) {
					string text = xmlNode.Attributes[strAttribute].Value;
					if (text.Length > 0) {
						value = Convert.ToInt32(text);
					}
				}
			} catch (Exception) {
			}
			return value;
		}

		/// <summary>
		/// Updates only an attribute that already exists, writing "True" or "False"; a missing
		/// attribute is not created, so use AddBoolAttribute for that.
		/// </summary>
		public static void SetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bValue) {
			try {
				if (xmlNode != null) {
					XmlAttribute attribute = xmlNode.Attributes[strAttribute];
					if (attribute != null) {
						string text = bValue.ToString();
						attribute.Value = text;
					}
				}
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Writes the decimal text of nValue, but only into an existing attribute; a missing
		/// attribute stays absent.
		/// </summary>
		public static void SetUInt32Attribute(XmlNode xmlNode, string strAttribute, uint nValue) {
			try {
				if (xmlNode != null) {
					XmlAttribute attribute = xmlNode.Attributes[strAttribute];
					if (attribute != null) {
						string text = nValue.ToString();
						attribute.Value = text;
					}
				}
			} catch (Exception) {
			}
		}

		/// <summary>
		/// As with the other setters, a missing attribute is not created and a null node is
		/// ignored.
		/// </summary>
		public static void SetStringAttribute(XmlNode xmlNode, string strAttribute, string strValue) {
			try {
				if (xmlNode != null) {
					XmlAttribute attribute = xmlNode.Attributes[strAttribute];
					if (attribute != null) {
						attribute.Value = strValue;
					}
				}
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Overwrites an existing attribute, or creates one from doc and appends it. If the lookup
		/// throws, for example on a node with no attribute collection, the catch tries to create
		/// and append the attribute again, and any exception raised there reaches the caller.
		/// </summary>
		public static void AddStringAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, string strValue) {
			try {
				if (xmlNode != null) {
					XmlAttribute attribute = xmlNode.Attributes[strAttribute];
					if (attribute != null) {
						attribute.Value = strValue;
					} else {
						XmlAttribute newAttribute = doc.CreateAttribute(strAttribute);
						newAttribute.Value = strValue;
						xmlNode.Attributes.Append(newAttribute);
					}
				}
			} catch {
				XmlAttribute newAttribute = doc.CreateAttribute(strAttribute);
				newAttribute.Value = strValue;
				xmlNode.Attributes.Append(newAttribute);
			}
		}

		/// <summary>
		/// Same create-or-overwrite flow as AddStringAttribute, storing the decimal text of uValue.
		/// </summary>
		public static void AddUInt32Attribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, uint uValue) {
			try {
				if (xmlNode != null) {
					XmlAttribute attribute = xmlNode.Attributes[strAttribute];
					if (attribute != null) {
						attribute.Value = uValue.ToString();
					} else {
						XmlAttribute newAttribute = doc.CreateAttribute(strAttribute);
						newAttribute.Value = uValue.ToString();
						xmlNode.Attributes.Append(newAttribute);
					}
				}
			} catch {
				XmlAttribute newAttribute = doc.CreateAttribute(strAttribute);
				newAttribute.Value = uValue.ToString();
				xmlNode.Attributes.Append(newAttribute);
			}
		}

		/// <summary>
		/// Same create-or-overwrite flow as AddStringAttribute, storing "True" or "False".
		/// </summary>
		public static void AddBoolAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, bool bValue) {
			try {
				if (xmlNode != null) {
					XmlAttribute attribute = xmlNode.Attributes[strAttribute];
					if (attribute != null) {
						attribute.Value = bValue.ToString();
					} else {
						XmlAttribute newAttribute = doc.CreateAttribute(strAttribute);
						newAttribute.Value = bValue.ToString();
						xmlNode.Attributes.Append(newAttribute);
					}
				}
			} catch {
				XmlAttribute newAttribute = doc.CreateAttribute(strAttribute);
				newAttribute.Value = bValue.ToString();
				xmlNode.Attributes.Append(newAttribute);
			}
		}

		/// <summary>
		/// The first lookup evaluates xpath against the whole document, not nodeParent. On a miss
		/// with bCreate set, the path is walked from nodeParent, or from the document when it is
		/// null, reusing existing children and creating missing ones as elements. Example:
		/// "Settings/License" with no Settings element creates Settings, then License under it, and
		/// returns License. Without bCreate a miss returns null.
		/// </summary>
		public static XmlNode SelectSingleNode(XmlDocument doc, XmlNode nodeParent, string xpath, bool bCreate) {
			XmlNode node = doc.SelectSingleNode(xpath);
			if (node == null & bCreate) {
				if (nodeParent == null) {
					nodeParent = doc;
				}
				// RemoveEmptyEntries drops the empty segment that a leading '/' would produce, so
				// "/A/B" walks A and then B.
				string[] parts = xpath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
				for (int index = 0; index < parts.Length; index++) {
					node = nodeParent.SelectSingleNode(parts[index]);
					if (node == null) {
						node = doc.CreateElement(parts[index]);
						nodeParent.AppendChild(node);
					}
					// Descending into the found or created node makes the next segment its child;
					// after the loop node is the deepest segment.
					nodeParent = node;
				}
			}
			return node;
		}

		/// <summary>
		/// Returns null only when CreateElement throws, for example on an invalid name. If
		/// AppendChild fails, for example on a null nodeParent, the element is still returned,
		/// without a parent.
		/// </summary>
		public static XmlNode AddNode(XmlDocument doc, XmlNode nodeParent, string name) {
			XmlNode node = null;
			try {
				node = doc.CreateElement(name);
				nodeParent.AppendChild(node);
			} catch (Exception) {
			}
			return node;
		}

		/// <summary>
		/// Scans only the direct children of startNode in document order and returns the first one
		/// that carries the attribute; deeper descendants are not searched. Children with no
		/// attribute collection, such as text nodes, throw in the indexer, and the inner catch
		/// skips them. A null startNode or no match gives null.
		/// </summary>
		public static XmlNode FindAttribute(XmlNode startNode, string strAttribute) {
			try {
				XmlNode node = startNode.FirstChild;
				while (node != null) {
					try {
						XmlAttribute attribute = node.Attributes[strAttribute];
						if (attribute != null) {
							return node;
						}
					} catch {
					}
					node = node.NextSibling;
				}
			} catch (Exception) {
			}
			return null;
		}

		/// <summary>
		/// Same child scan, but the attribute value must also equal strValue ignoring case, so
		/// "ABC" matches "abc". Children whose attribute holds another value are skipped and the
		/// scan continues.
		/// </summary>
		public static XmlNode FindAttribute(XmlNode startNode, string strAttribute, string strValue) {
			try {
				XmlNode node = startNode.FirstChild;
				while (node != null) {
					try {
						XmlAttribute attribute = node.Attributes[strAttribute];
						if (attribute != null) {
							if (string.Compare(attribute.Value, strValue, true) == 0) {
								return node;
							}
						}
					} catch {
					}
					node = node.NextSibling;
				}
			} catch (Exception) {
			}
			return null;
		}

		/// <summary>
		/// Reads the whole file into a string and parses it with LoadXml. Setting XmlResolver to
		/// null stops external DTDs or entities from being fetched. Because the document is created
		/// before the file is read, a missing file or malformed XML still returns the XmlDocument
		/// object rather than null.
		/// </summary>
		public static XmlDocument LoadDocument(string strFileName) {
			StreamReader reader = null;
			XmlDocument doc = null;
			try {
				doc = new XmlDocument();
				doc.XmlResolver = null;
				reader = new StreamReader(strFileName);
				string xml = reader.ReadToEnd();
				doc.LoadXml(xml);
			} catch (XmlException) {
			} catch (Exception) {
			}
			// Closing after the try is reached on every path because all exceptions are caught
			// above; reader is still null if the StreamReader constructor failed.
			if (reader != null) {
				reader.Close();
			}
			return doc;
		}

		/// <summary>
		/// Only the first node that xpath matches is used. A missing file, an invalid xpath or no
		/// match also gives string.Empty, so an empty result does not tell absence apart from an
		/// empty attribute.
		/// </summary>
		public static string GetAttributeFromXmlFile(string strXmlFile, string xpath, string attribute) {
			try {
				XPathDocument document = new XPathDocument(strXmlFile);
				if (document != null) {
					XPathNavigator navigator = document.CreateNavigator();
					XPathNodeIterator iterator = navigator.Select(xpath);
					if (iterator.MoveNext()) {
						XPathNavigator current = iterator.Current;
						// If the attribute is missing, string.Empty is returned.
						if (current.MoveToAttribute(attribute, string.Empty)) {
							return current.Value;
						}
					}
				}
			} catch {
			}
			return string.Empty;
		}

		/// <summary>
		/// The iterator starts before its first node, so callers must call MoveNext before reading
		/// Current. Returns null when the file cannot be loaded or the xpath is invalid.
		/// </summary>
		public static XPathNodeIterator GetXPathNodeIterator(string strXmlFile, string xpath) {
			try {
				XPathDocument document = new XPathDocument(strXmlFile);
				if (document != null) {
					XPathNavigator navigator = document.CreateNavigator();
					return navigator.Select(xpath);
				}
			} catch {
			}
			return null;
		}

		/// <summary>
		/// Same first-match rule as GetAttributeFromXmlFile, but the xpath is evaluated against an
		/// existing navigator instead of a file.
		/// </summary>
		public static string GetAttributeFromXPath(XPathNavigator nav, string xpath, string attribute) {
			string value = string.Empty;
			try {
				XPathNodeIterator iterator = nav.Select(xpath);
				if (iterator.MoveNext()) {
					XPathNavigator current = iterator.Current;
					// A missing attribute leaves value as string.Empty.
					if (current.MoveToAttribute(attribute, string.Empty)) {
						value = current.Value;
					}
				}
			} catch (Exception) {
			}
			return value;
		}

		/// <summary>
		/// A missing attribute and text that Convert.ToBoolean rejects both return false, so false
		/// does not tell absence apart from a stored "False".
		/// </summary>
		public static bool ReadBoolProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty) {
			try {
				XmlAttribute attribute = dictAttributes[strProperty];
				if (attribute != null) {
					string text = attribute.Value;
					return Convert.ToBoolean(text);
				}
				return false;
			} catch (Exception) {
				return false;
			}
		}

		/// <summary>
		/// Returns string.Empty both when the attribute is missing and when the indexer throws, for
		/// example on a null collection.
		/// </summary>
		public static string ReadStringProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty) {
			try {
				XmlAttribute attribute = dictAttributes[strProperty];
				if (attribute != null) {
					return attribute.Value;
				}
				return string.Empty;
			} catch (Exception) {
				return string.Empty;
			}
		}

		/// <summary>
		/// Missing, non-numeric and out-of-range values all give 0; "70000" parses, while "-5"
		/// overflows and returns 0.
		/// </summary>
		public static uint ReadUInt32Property(XmlAttributeCollection dictAttributes, string strObject, string strProperty) {
			try {
				XmlAttribute attribute = dictAttributes[strProperty];
				if (attribute != null) {
					string text = attribute.Value;
					return Convert.ToUInt32(text);
				}
				return 0u;
			} catch (Exception) {
				return 0u;
			}
		}

		/// <summary>
		/// Limited to 0 through 65535: "70000" overflows here and returns 0.
		/// </summary>
		public static ushort ReadUInt16Property(XmlAttributeCollection dictAttributes, string strObject, string strProperty) {
			try {
				XmlAttribute attribute = dictAttributes[strProperty];
				if (attribute != null) {
					string text = attribute.Value;
					return Convert.ToUInt16(text);
				}
				return 0;
			} catch (Exception) {
				return 0;
			}
		}

		/// <summary>
		/// Reads attributes whose names are built from a StringTable format, the property name and
		/// an index counting up from 0, and stops at the first index with no attribute. Empty
		/// values are skipped without ending the scan. Example: values "a", "" and "b" at indexes 0
		/// to 2 with minItems 5 give a list of "a" and "b", a count of 5 and the array { "a", "b",
		/// null, null, null }. A minItems of -1, or one below the found count, leaves the size
		/// unchanged.
		/// </summary>
		public static string[] ReadArrayProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty, int minItems) {
			ArrayList list = new ArrayList();
			string name = string.Empty;
			try {
				for (int index = 0; ; index++) {
					name = string.Format(StringTable.Resolve(5562), strProperty, StringTable.Resolve(5621), (object)index);
					if (dictAttributes[name] == null) {
						break;
					}
					string value = dictAttributes[name].Value;
					if (value == null) {
						break;
					}
					if (value.Length > 0) {
						list.Add(value);
					}
				}
			} catch (Exception) {
			}
			int count = list.Count;
			if (minItems > -1 && minItems > count) {
				count = minItems;
			}
			string[] result = new string[count];
			// CopyTo fills from index 0, so padding slots past the list stay null, not empty
			// strings.
			list.CopyTo(result);
			return result;
		}

		/// <summary>
		/// Writes each value to its indexed attribute, creating the attribute from doc when it is
		/// absent. Attributes at indexes past values.Length are left as they are, so writing a
		/// shorter array does not remove older entries.
		/// </summary>
		public static void WriteArrayProperty(XmlDocument doc, XmlAttributeCollection dictAttributes, string strObject, string strProperty, string[] values) {
			try {
				for (int index = 0; index < values.Length; index++) {
					string name = string.Format(StringTable.Resolve(5325), strProperty, StringTable.Resolve(4446), (object)index);
					if (dictAttributes[name] == null) {
						XmlAttribute attribute = doc.CreateAttribute(name);
						dictAttributes.Append(attribute);
					}
					dictAttributes[name].Value = values[index];
				}
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Sets every element to string.Empty in place and keeps the array's length; a null array
		/// is ignored through the catch.
		/// </summary>
		public static void ClearArrayProperty(string[] arr) {
			try {
				int length = arr.GetLength(0);
				for (int index = 0; index < length; index++) {
					arr[index] = string.Empty;
				}
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Moves sub onto the attribute to read it, then back to the parent, so the caller's
		/// navigator ends where it began. When the attribute is missing, MoveToAttribute leaves sub
		/// where it is and string.Empty is returned.
		/// </summary>
		public static string GetAttribute(XPathNavigator sub, string attribute) {
			string value = string.Empty;
			if (sub.MoveToAttribute(attribute, string.Empty)) {
				value = sub.Value;
				sub.MoveToParent();
			}
			return value;
		}

		/// <summary>
		/// nodeName is evaluated as an XPath relative to parentNode and only the first match is
		/// used; InnerText joins the text of all descendants. A missing node, a null parent or a
		/// bad expression gives string.Empty.
		/// </summary>
		public static string GetNodeInnerText(XmlNode parentNode, string nodeName) {
			string text = string.Empty;
			try {
				XmlNode node = parentNode.SelectSingleNode(nodeName);
				if (node != null) {
					text = node.InnerText;
				}
			} catch (Exception) {
			}
			return text;
		}

		/// <summary>
		/// Empty or missing text and text int.Parse rejects both return defaultVal; "42" gives 42,
		/// while "4.2" gives the default.
		/// </summary>
		public static int GetIntNodeValue(XmlNode parentNode, string tag, int defaultVal) {
			int value = defaultVal;
			string text = GetNodeInnerText(parentNode, tag);
			if (!string.IsNullOrEmpty(text)) {
				try {
					value = int.Parse(text);
				} catch {
				}
			}
			return value;
		}

		/// <summary>
		/// bool.Parse accepts "true" or "false" in any case; anything else, such as "1", keeps
		/// defaultVal.
		/// </summary>
		public static bool GetBoolNodeValue(XmlNode parentNode, string tag, bool defaultVal) {
			bool value = defaultVal;
			string text = GetNodeInnerText(parentNode, tag);
			if (!string.IsNullOrEmpty(text)) {
				try {
					value = bool.Parse(text);
				} catch {
				}
			}
			return value;
		}

		/// <summary>
		/// An empty element counts as missing, so absent and empty nodes both return defaultVal.
		/// </summary>
		public static string GetStringNodeValue(XmlNode parentNode, string tag, string defaultVal) {
			string value = defaultVal;
			string text = GetNodeInnerText(parentNode, tag);
			if (!string.IsNullOrEmpty(text)) {
				value = text;
			}
			return value;
		}

		/// <summary>
		/// The checks run in order and the first match sets both the result and the encoding:
		/// UTF-7, UTF-8, little-endian UTF-16, big-endian UTF-16, or big-endian UTF-32.
		/// </summary>
		public static bool HasBOM(string xml, out Encoding encoding) {
			bool hasBom = false;
			byte[] bytes = Encoding.UTF8.GetBytes(xml);
			// When no pattern matches, the method returns false and the encoding out value stays
			// UTF8Encoding.
			encoding = new UTF8Encoding();
			// Compares the first bytes of the string re-encoded as UTF-8, not of the original file
			// bytes. Each pattern is only tested when enough bytes are present.
			if (bytes.Length >= 3 && bytes[0] == 43 && bytes[1] == 47 && bytes[2] == 118) {
				encoding = new UTF7Encoding();
				hasBom = true;
			} else if (bytes.Length >= 3 && bytes[0] == 239 && bytes[1] == 187 && bytes[2] == 191) {
				encoding = Encoding.UTF8;
				hasBom = true;
			} else if (bytes.Length >= 2 && bytes[0] == 255 && bytes[1] == 254) {
				encoding = Encoding.Unicode;
				hasBom = true;
			} else if (bytes.Length >= 2 && bytes[0] == 254 && bytes[1] == 255) {
				encoding = new UnicodeEncoding(true, true);
				hasBom = true;
			} else if (bytes.Length >= 4 && bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 254 && bytes[3] == 255) {
				encoding = new UTF32Encoding(true, true);
				hasBom = true;
			}
			return hasBom;
		}

		/// <summary>
		/// Trims the byte order mark character and the zero-width space from both ends only; any
		/// inside the text stay. Null or empty input returns string.Empty, never null.
		/// </summary>
		public static string RemoveBOM(string xml) {
			if (!string.IsNullOrEmpty(xml)) {
				return xml.Trim(new char[] { '\uFEFF', '\u200B' });
			}
			return string.Empty;
		}

		/// <summary>
		/// Parses xmlContent as an element fragment, reading an inline schema first and then the
		/// data from the same reader, so the schema must come before the data. An empty string
		/// returns a DataSet with no tables.
		/// </summary>
		public static DataSet LoadDataSetFromXml1(string xmlContent, bool unused) {
			DataSet dataSet = new DataSet(StringTable.Resolve(4222));
			XmlTextReader reader = new XmlTextReader(xmlContent, XmlNodeType.Element, null);
			reader.XmlResolver = null;
			if (xmlContent.Length > 0) {
				dataSet.ReadXmlSchema(reader);
				dataSet.ReadXml(reader);
			}
			return dataSet;
		}

		/// <summary>
		/// Loads data, not the schema alone.
		/// </summary>
		public static DataSet LoadDataSetFromXml(string xmlContent) {
			return LoadDataSetFromXml(xmlContent, false);
		}

		/// <summary>
		/// Null or empty input returns null. The first pass reads in Fragment mode; if it yields no
		/// tables, the content is read again with a new reader in Auto mode, which uses an inline
		/// schema when one is present and otherwise infers the tables.
		/// </summary>
		public static DataSet LoadDataSetFromXml(string xmlContent, bool loadSchemaOnly) {
			if (string.IsNullOrEmpty(xmlContent)) {
				return null;
			}
			DataSet dataSet = new DataSet(StringTable.Resolve(4230));
			XmlReaderSettings settings = new XmlReaderSettings();
			// With CheckCharacters off, characters outside the XML character range do not fail the
			// read.
			settings.CheckCharacters = false;
			settings.IgnoreWhitespace = false;
			using (XmlReader reader = XmlReader.Create(new StringReader(xmlContent), settings)) {
				if (xmlContent.Length > 0) {
					if (loadSchemaOnly) {
						dataSet.ReadXmlSchema(reader);
					} else {
						// MoveToContent skips the declaration, comments and whitespace, so ReadXml
						// starts at the root element.
						reader.MoveToContent();
						dataSet.ReadXml(reader, XmlReadMode.Fragment);
					}
				}
			}
			if (dataSet.Tables == null || dataSet.Tables.Count == 0) {
				// A new reader is needed because the first one has already been read through. In
				// schema-only mode this pass repeats the same ReadXmlSchema call.
				using (XmlReader retryReader = XmlReader.Create(new StringReader(xmlContent), settings)) {
					if (xmlContent.Length > 0) {
						if (loadSchemaOnly) {
							dataSet.ReadXmlSchema(retryReader);
						} else {
							retryReader.MoveToContent();
							dataSet.ReadXml(retryReader, XmlReadMode.Auto);
						}
					}
				}
			}
			return dataSet;
		}
	}
}
