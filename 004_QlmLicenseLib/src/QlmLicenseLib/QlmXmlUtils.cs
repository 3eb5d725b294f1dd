/*
 * Static helpers for XML: reading attributes and child-node text with fallback defaults, writing
 * or creating attributes, building element paths on demand, loading files, spotting byte-order
 * marks and filling DataSets from XML strings. Many methods swallow exceptions and hand back a
 * default, an empty string or null, so callers check results rather than catch. The Get* and Read*
 * getters fall back when the node or attribute is missing or conversion fails. Set* only changes
 * attributes that already exist, while Add* creates missing ones. ReadArrayProperty and
 * WriteArrayProperty share one naming scheme, storing array item i in an attribute named
 * "name[i]".
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;

namespace QlmLicenseLib
{
	/// <summary>
	/// Holds only static helpers apart from the instance method GetNodeValue, so callers use it
	/// without creating an instance.
	/// </summary>
	public class QlmXmlUtils
	{
		/// <summary>
		/// An attribute that exists but is empty returns an empty string, not strDefault; the
		/// default applies only when the node is null, the attribute is absent or the lookup
		/// throws.
		/// </summary>
		public static string GetStringAttribute(XmlNode xmlNode, string strAttribute, string strDefault)
		{
			string text = strDefault;
			try
			{
				if (xmlNode != null)
				{
					if (xmlNode.Attributes[strAttribute] != null)
					{
						text = xmlNode.Attributes[strAttribute].Value;
					}
				}
			}
			catch (Exception)
			{
			}
			return text;
		}

		/// <summary>
		/// Convert.ToBoolean accepts "true" or "False" in any case; text such as "1" or "yes"
		/// throws, and the catch keeps bDefault. An empty value also keeps bDefault.
		/// </summary>
		public static bool GetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bDefault)
		{
			string text = "";
			bool result = bDefault;
			try
			{
				if (xmlNode != null)
				{
					if (xmlNode.Attributes[strAttribute] != null)
					{
						text = xmlNode.Attributes[strAttribute].Value;
						if (text.Length > 0)
						{
							result = Convert.ToBoolean(text);
						}
					}
				}
			}
			catch (Exception)
			{
			}
			return result;
		}

		/// <summary>
		/// Same logic as GetBoolAttribute, step for step.
		/// </summary>
		public static bool GetIsBoolAttribute(XmlNode xmlNode, string strAttribute, bool bDefault)
		{
			string text = "";
			bool result = bDefault;
			try
			{
				if (xmlNode != null)
				{
					if (xmlNode.Attributes[strAttribute] != null)
					{
						text = xmlNode.Attributes[strAttribute].Value;
						if (text.Length > 0)
						{
							result = Convert.ToBoolean(text);
						}
					}
				}
			}
			catch (Exception)
			{
			}
			return result;
		}

		/// <summary>
		/// "42" gives 42, while "-1" throws an OverflowException and "abc" throws a
		/// FormatException; both are caught and nDefault is returned.
		/// </summary>
		public static uint GetUInt32Attribute(XmlNode xmlNode, string strAttribute, uint nDefault)
		{
			string text = "";
			uint result = nDefault;
			try
			{
				if (xmlNode != null)
				{
					if (xmlNode.Attributes[strAttribute] != null)
					{
						text = xmlNode.Attributes[strAttribute].Value;
						if (text.Length > 0)
						{
							result = Convert.ToUInt32(text);
						}
					}
				}
			}
			catch (Exception)
			{
			}
			return result;
		}

		/// <summary>
		/// Text that is not a valid Int32, such as "3.5" or "99999999999", throws inside
		/// Convert.ToInt32 and leaves nDefault.
		/// </summary>
		public static int GetInt32Attribute(XmlNode xmlNode, string strAttribute, int nDefault)
		{
			string text = "";
			int result = nDefault;
			try
			{
				if (xmlNode != null)
				{
					if (xmlNode.Attributes[strAttribute] != null)
					{
						text = xmlNode.Attributes[strAttribute].Value;
						if (text.Length > 0)
						{
							result = Convert.ToInt32(text);
						}
					}
				}
			}
			catch (Exception)
			{
			}
			return result;
		}

		/// <summary>
		/// Writes only when the attribute already exists; a missing attribute stays missing, and
		/// AddBoolAttribute is the variant that creates it. The value is stored as "True" or
		/// "False".
		/// </summary>
		public static void SetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bValue)
		{
			XmlAttribute attribute = null;
			string value = null;
			try
			{
				if (xmlNode != null)
				{
					attribute = xmlNode.Attributes[strAttribute];
					if (attribute != null)
					{
						value = Convert.ToString(bValue);
						attribute.Value = value;
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Like SetBoolAttribute, only existing attributes are changed; the number is written as
		/// decimal text.
		/// </summary>
		public static void SetUInt32Attribute(XmlNode xmlNode, string strAttribute, uint nValue)
		{
			XmlAttribute attribute = null;
			string value = null;
			try
			{
				if (xmlNode != null)
				{
					attribute = xmlNode.Attributes[strAttribute];
					if (attribute != null)
					{
						value = Convert.ToString(nValue);
						attribute.Value = value;
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// No attribute is created here; an absent attribute leaves the node unchanged.
		/// </summary>
		public static void SetStringAttribute(XmlNode xmlNode, string strAttribute, string strValue)
		{
			XmlAttribute attribute = null;
			try
			{
				if (xmlNode != null)
				{
					attribute = xmlNode.Attributes[strAttribute];
					if (attribute != null)
					{
						attribute.Value = strValue;
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Updates the attribute if present, otherwise creates it through doc and appends it. A
		/// null xmlNode skips both branches without throwing. The catch block repeats the
		/// create-and-append path, and anything that throws there propagates to the caller.
		/// </summary>
		public static void AddStringAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, string strValue)
		{
			XmlAttribute attribute = null;
			try
			{
				if (xmlNode != null)
				{
					XmlAttribute xmlAttribute = xmlNode.Attributes[strAttribute];
					if (xmlAttribute != null)
					{
						xmlAttribute.Value = strValue;
					}
					else
					{
						attribute = doc.CreateAttribute(strAttribute);
						attribute.Value = strValue;
						xmlNode.Attributes.Append(attribute);
					}
				}
			}
			catch
			{
				XmlAttribute xmlAttribute2 = doc.CreateAttribute(strAttribute);
				xmlAttribute2.Value = strValue;
				xmlNode.Attributes.Append(xmlAttribute2);
			}
		}

		/// <summary>
		/// Same create-or-update flow as AddStringAttribute, with the number written as decimal
		/// text.
		/// </summary>
		public static void AddUInt32Attribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, uint uValue)
		{
			XmlAttribute attribute = null;
			try
			{
				if (xmlNode != null)
				{
					XmlAttribute xmlAttribute = xmlNode.Attributes[strAttribute];
					if (xmlAttribute != null)
					{
						xmlAttribute.Value = Convert.ToString(uValue);
					}
					else
					{
						attribute = doc.CreateAttribute(strAttribute);
						attribute.Value = Convert.ToString(uValue);
						xmlNode.Attributes.Append(attribute);
					}
				}
			}
			catch
			{
				XmlAttribute xmlAttribute2 = doc.CreateAttribute(strAttribute);
				xmlAttribute2.Value = Convert.ToString(uValue);
				xmlNode.Attributes.Append(xmlAttribute2);
			}
		}

		/// <summary>
		/// Same create-or-update flow, with the value written as "True" or "False".
		/// </summary>
		public static void AddBoolAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, bool bValue)
		{
			XmlAttribute attribute = null;
			try
			{
				if (xmlNode != null)
				{
					XmlAttribute xmlAttribute = xmlNode.Attributes[strAttribute];
					if (xmlAttribute != null)
					{
						xmlAttribute.Value = Convert.ToString(bValue);
					}
					else
					{
						attribute = doc.CreateAttribute(strAttribute);
						attribute.Value = Convert.ToString(bValue);
						xmlNode.Attributes.Append(attribute);
					}
				}
			}
			catch
			{
				XmlAttribute xmlAttribute2 = doc.CreateAttribute(strAttribute);
				xmlAttribute2.Value = Convert.ToString(bValue);
				xmlNode.Attributes.Append(xmlAttribute2);
			}
		}

		/// <summary>
		/// The first lookup runs xpath against the whole document, not against nodeParent. If
		/// nothing matches and bCreate is set, each '/'-separated segment is walked from
		/// nodeParent, or the document when nodeParent is null, and missing elements are created.
		/// For "Config/Licenses/License" in an empty document this appends Config, then Licenses
		/// under it, then License, and returns License. Without bCreate a miss returns null.
		/// </summary>
		public static XmlNode SelectSingleNode(XmlDocument doc, XmlNode nodeParent, string xpath, bool bCreate)
		{
			XmlNode xmlNode = doc.SelectSingleNode(xpath);
			if (xmlNode == null && bCreate)
			{
				char[] separator = new char[]{'/'};
				// Each segment serves as both an XPath step and an element name, so only plain
				// element names can be created; predicates or axes would fail in CreateElement.
				string[] array = xpath.Split(separator, StringSplitOptions.RemoveEmptyEntries);
				if (nodeParent == null)
				{
					nodeParent = doc;
				}
				for (int i = 0; i < array.GetLength(0); i++)
				{
					xmlNode = nodeParent.SelectSingleNode(array[i]);
					if (xmlNode == null)
					{
						xmlNode = doc.CreateElement(array[i]);
						nodeParent.AppendChild(xmlNode);
					}
					nodeParent = xmlNode;
				}
			}
			return xmlNode;
		}

		/// <summary>
		/// newChild is assigned before the append, so if appending throws, for example with a null
		/// nodeParent, the new unattached element is still returned. Only a failed CreateElement
		/// gives null.
		/// </summary>
		public static XmlNode AddNode(XmlDocument doc, XmlNode nodeParent, string name)
		{
			XmlNode newChild = null;
			try
			{
				newChild = doc.CreateElement(name);
				nodeParent.AppendChild(newChild);
			}
			catch (Exception)
			{
			}
			return newChild;
		}

		/// <summary>
		/// Looks only at the direct children of startNode and returns the first that has the
		/// attribute. Text and comment children have no attribute collection; the inner catch skips
		/// them and the scan goes on.
		/// </summary>
		public static XmlNode FindAttribute(XmlNode startNode, string strAttribute)
		{
			try
			{
				for (XmlNode xmlNode = startNode.FirstChild; xmlNode != null; xmlNode = xmlNode.NextSibling)
				{
					try
					{
						if (xmlNode.Attributes[strAttribute] != null)
						{
							return xmlNode;
						}
					}
					catch
					{
					}
				}
			}
			catch (Exception)
			{
			}
			return null;
		}

		/// <summary>
		/// Values are compared ignoring case, so a strValue of "ABC" matches an attribute value of
		/// "abc".
		/// </summary>
		public static XmlNode FindAttribute(XmlNode startNode, string strAttribute, string strValue)
		{
			try
			{
				for (XmlNode xmlNode = startNode.FirstChild; xmlNode != null; xmlNode = xmlNode.NextSibling)
				{
					try
					{
						XmlAttribute xmlAttribute = xmlNode.Attributes[strAttribute];
						if (xmlAttribute != null && string.Compare(xmlAttribute.Value, strValue, true) == 0)
						{
							return xmlNode;
						}
					}
					catch
					{
					}
				}
			}
			catch (Exception)
			{
			}
			return null;
		}

		/// <summary>
		/// Reads the whole file as text and parses it with LoadXml. With XmlResolver set to null,
		/// external resources are not resolved. The document is created before the file is opened,
		/// so a missing file or malformed XML still returns a non-null, empty XmlDocument rather
		/// than null.
		/// </summary>
		public static XmlDocument LoadDocument(string strFileName)
		{
			string xml = "";
			StreamReader streamReader = null;
			XmlDocument xmlDocument = null;
			try
			{
				xmlDocument = new XmlDocument();
				streamReader = File.OpenText(strFileName);
				xml = streamReader.ReadToEnd();
				xmlDocument.XmlResolver = null;
				xmlDocument.LoadXml(xml);
			}
			catch (XmlException)
			{
			}
			catch (Exception)
			{
			}
			// The reader is closed after the try, on both success and failure, because it may be
			// null if opening the file threw.
			streamReader?.Close();
			return xmlDocument;
		}

		/// <summary>
		/// Parses the file again on every call and uses only the first match. A missing file, no
		/// match, a missing attribute and an empty attribute value all return an empty string, so
		/// callers cannot tell them apart.
		/// </summary>
		public static string GetAttributeFromXmlFile(string strXmlFile, string xpath, string attribute)
		{
			try
			{
				XPathDocument xpathDocument = new XPathDocument(strXmlFile);
				if (xpathDocument != null)
				{
					XPathNodeIterator xpathNodeIterator = xpathDocument.CreateNavigator().Select(xpath);
					if (xpathNodeIterator.MoveNext())
					{
						XPathNavigator current = xpathNodeIterator.Current;
						if (current.MoveToAttribute(attribute, string.Empty))
							return current.Value;
					}
				}
			}
			catch
			{
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns an iterator over a freshly parsed document, or null when the file cannot be read
		/// or the XPath is invalid.
		/// </summary>
		public static XPathNodeIterator GetXPathNodeIterator(string strXmlFile, string xpath)
		{
			try
			{
				XPathDocument xpathDocument = new XPathDocument(strXmlFile);
				if (xpathDocument != null)
				{
					return xpathDocument.CreateNavigator().Select(xpath);
				}
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// If the attribute is absent, MoveToAttribute returns false and an empty string is
		/// returned.
		/// </summary>
		public static string GetAttributeFromXPath(XPathNavigator nav, string xpath, string attribute)
		{
			string result = string.Empty;
			try
			{
				// Only the first selected node is examined; an invalid XPath throws here and the
				// result stays empty.
				XPathNodeIterator xpathNodeIterator = nav.Select(xpath);
				if (xpathNodeIterator.MoveNext())
				{
					XPathNavigator current = xpathNodeIterator.Current;
					if (current.MoveToAttribute(attribute, string.Empty))
						result = current.Value;
				}
			}
			catch (Exception)
			{
			}
			return result;
		}

		/// <summary>
		/// strObject is not read. A missing attribute or a value other than true or false gives
		/// false.
		/// </summary>
		public static bool ReadBoolProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
		{
			bool result;
			try
			{
				XmlAttribute xmlAttribute = dictAttributes[strProperty];
				if (xmlAttribute != null)
				{
					result = Convert.ToBoolean(xmlAttribute.Value);
				}
				else
				{
					result = false;
				}
			}
			catch (Exception)
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// strObject is not read; a missing attribute gives an empty string.
		/// </summary>
		public static string ReadStringProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
		{
			string result;
			try
			{
				XmlAttribute xmlAttribute = dictAttributes[strProperty];
				if (xmlAttribute != null)
				{
					result = xmlAttribute.Value;
				}
				else
				{
					result = string.Empty;
				}
			}
			catch (Exception)
			{
				result = string.Empty;
			}
			return result;
		}

		/// <summary>
		/// strObject is not read; missing, negative or non-numeric values all give 0.
		/// </summary>
		public static uint ReadUInt32Property(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
		{
			uint result;
			try
			{
				XmlAttribute xmlAttribute = dictAttributes[strProperty];
				if (xmlAttribute != null)
				{
					result = Convert.ToUInt32(xmlAttribute.Value);
				}
				else
				{
					result = 0u;
				}
			}
			catch (Exception)
			{
				result = 0u;
			}
			return result;
		}

		/// <summary>
		/// Values above 65535, such as "70000", overflow in Convert.ToUInt16 and give 0, the same
		/// as a missing attribute.
		/// </summary>
		public static ushort ReadUInt16Property(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
		{
			ushort result;
			try
			{
				XmlAttribute xmlAttribute = dictAttributes[strProperty];
				if (xmlAttribute != null)
				{
					result = Convert.ToUInt16(xmlAttribute.Value);
				}
				else
				{
					result = 0;
				}
			}
			catch (Exception)
			{
				result = 0;
			}
			return result;
		}

		/// <summary>
		/// Reads "prop[0]", "prop[1]" and so on, stopping at the first missing index and skipping
		/// empty values, so later items shift down. With prop[0]="a", prop[1]="", prop[2]="b", no
		/// prop[3] and minItems 4, the result is ["a","b",null,null]. If prop[1] were missing
		/// instead, reading would stop there and prop[2] would be ignored.
		/// </summary>
		public static string[] ReadArrayProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty, int minItems)
		{
			ArrayList arrayList = new ArrayList();
			string text = string.Empty;
			try
			{
				for (int i = 0; ; i++)
				{
					text = string.Format("{0}[{1}]", strProperty, i);
					string text2 = string.Empty;
					if (dictAttributes[text] == null)
					{
						break;
					}
					text2 = dictAttributes[text].Value;
					if (text2 == null)
					{
						break;
					}
					if (text2.Length > 0)
					{
						arrayList.Add(text2);
					}
				}
			}
			catch (Exception)
			{
			}
			int num = arrayList.Count;
			// A negative minItems, or one not larger than the count read, leaves the array at
			// exactly the number of items read.
			if (minItems > num && minItems > -1)
			{
				num = minItems;
			}
			string[] array = new string[num];
			arrayList.CopyTo(array);
			return array;
		}

		/// <summary>
		/// Writes values[i] to "prop[i]" and creates any missing attribute. Attributes at higher
		/// indexes from an earlier, longer write stay in place, so a later ReadArrayProperty also
		/// returns them.
		/// </summary>
		public static void WriteArrayProperty(XmlDocument doc, XmlAttributeCollection dictAttributes, string strObject, string strProperty, string[] values)
		{
			string name = null;
			try
			{
				for (int i = 0; i < values.Length; i++)
				{
					name = string.Format("{0}[{1}]", strProperty, i);
					if (dictAttributes[name] == null)
					{
						XmlAttribute newAttribute = doc.CreateAttribute(name);
						dictAttributes.Append(newAttribute);
					}
					dictAttributes[name].Value = values[i];
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Blanks every element in place with an empty string; a null array is swallowed by the
		/// catch.
		/// </summary>
		public static void ClearArrayProperty(string[] arr)
		{
			int num = 0;
			try
			{
				int value = arr.GetLength(0);
				while (num < value)
				{
					arr.SetValue(string.Empty, num);
					num++;
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Moving back to the parent after reading leaves sub on the element it started on. When
		/// the attribute is absent, MoveToAttribute does not move the navigator.
		/// </summary>
		public static string GetAttribute(XPathNavigator sub, string attribute)
		{
			string result = string.Empty;
			if (sub.MoveToAttribute(attribute, string.Empty))
			{
				result = sub.Value;
				sub.MoveToParent();
			}
			return result;
		}

		/// <summary>
		/// nodeName is an XPath relative to parentNode. InnerText joins the text of all
		/// descendants, and a null parent or an invalid expression gives an empty string.
		/// </summary>
		public static string GetNodeInnerText(XmlNode parentNode, string nodeName)
		{
			string result = string.Empty;
			try
			{
				XmlNode xmlNode = parentNode.SelectSingleNode(nodeName);
				if (xmlNode != null)
				{
					result = xmlNode.InnerText;
				}
			}
			catch (Exception)
			{
			}
			return result;
		}

		/// <summary>
		/// Empty text or text that int.Parse rejects, such as "1.5", returns defaultVal.
		/// </summary>
		public static int GetIntNodeValue(XmlNode parentNode, string tag, int defaultVal)
		{
			int result = defaultVal;
			string nodeInnerText = QlmXmlUtils.GetNodeInnerText(parentNode, tag);
			if (!string.IsNullOrEmpty(nodeInnerText))
			{
				try
				{
					result = int.Parse(nodeInnerText);
				}
				catch
				{
				}
			}
			return result;
		}

		/// <summary>
		/// bool.Parse accepts only "true" or "false" in any case, so "1" keeps defaultVal.
		/// </summary>
		public static bool GetBoolNodeValue(XmlNode parentNode, string tag, bool defaultVal)
		{
			bool result = defaultVal;
			string nodeInnerText = QlmXmlUtils.GetNodeInnerText(parentNode, tag);
			if (!string.IsNullOrEmpty(nodeInnerText))
			{
				try
				{
					result = bool.Parse(nodeInnerText);
				}
				catch
				{
				}
			}
			return result;
		}

		/// <summary>
		/// Only null or empty text falls back, so whitespace-only text is returned as is.
		/// </summary>
		public static string GetStringNodeValue(XmlNode parentNode, string tag, string defaultVal)
		{
			string result = defaultVal;
			string nodeInnerText = QlmXmlUtils.GetNodeInnerText(parentNode, tag);
			if (!string.IsNullOrEmpty(nodeInnerText))
			{
				result = nodeInnerText;
			}
			return result;
		}

		/// <summary>
		/// Unlike GetNodeInnerText this instance method has no catch, so an invalid tag or a null
		/// parentNode throws.
		/// </summary>
		private string GetNodeValue(XmlNode parentNode, string tag)
		{
			string result = string.Empty;
			XmlNode xmlNode = parentNode.SelectSingleNode(tag);
			if (xmlNode != null)
			{
				result = xmlNode.InnerText;
			}
			return result;
		}

		/// <summary>
		/// Encodes the string as UTF-8 and checks its first bytes against known byte-order marks.
		/// Short input is padded with zero bytes to four, so an empty string returns false with
		/// Encoding.Default. A leading U+FEFF character encodes to the UTF-8 preamble and matches
		/// the second check.
		/// </summary>
		public static bool HasBOM(string xml, out Encoding encoding)
		{
			bool result = false;
			byte[] bytes = Encoding.UTF8.GetBytes(xml);
			if (bytes.Length < 4)
			{
				Array.Resize(ref bytes, 4);
			}
			encoding = Encoding.Default;
			// The four-byte pattern is checked first, since its first two bytes alone would not be
			// enough to tell it apart.
			if (bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 254 && bytes[3] == 255)
			{
				encoding = Encoding.UTF32;
				result = true;
			}
			else if (Encoding.UTF8.GetPreamble()[0] == bytes[0] && Encoding.UTF8.GetPreamble()[1] == bytes[1] && Encoding.UTF8.GetPreamble()[2] == bytes[2])
			{
				encoding = Encoding.UTF8;
				result = true;
			}
			else if (Encoding.Unicode.GetPreamble()[0] == bytes[0] && Encoding.Unicode.GetPreamble()[1] == bytes[1])
			{
				encoding = Encoding.Unicode;
				result = true;
			}
			else if (Encoding.BigEndianUnicode.GetPreamble()[0] == bytes[0] && Encoding.BigEndianUnicode.GetPreamble()[1] == bytes[1])
			{
				encoding = Encoding.BigEndianUnicode;
				result = true;
			}
			else if (bytes[0] == 43 && bytes[1] == 47 && bytes[2] == 118)
			{
				encoding = Encoding.UTF7;
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Trim strips U+FEFF and zero-width spaces from both ends, not only the start. Null or
		/// empty input returns an empty string.
		/// </summary>
		public static string RemoveBOM(string xml)
		{
			if (!string.IsNullOrEmpty(xml))
			{
				return xml.Trim(new char[]
				{
					'\uFEFF',
					'\u200B'
				});
			}
			return string.Empty;
		}

		/// <summary>
		/// Parses the string as an element fragment and reads both the schema and the data from the
		/// same reader; the bool parameter is not read.
		/// </summary>
		public static DataSet LoadDataSetFromXml1(string xmlContent, bool unused)
		{
			DataSet dataSet = new DataSet("DataSet");
			XmlReader reader = new XmlTextReader(xmlContent, XmlNodeType.Element, null);
			if (xmlContent.Length > 0)
			{
				dataSet.ReadXmlSchema(reader);
				dataSet.ReadXml(reader);
			}
			return dataSet;
		}

		/// <summary>
		/// Loads data, not just the schema.
		/// </summary>
		public static DataSet LoadDataSetFromXml(string xmlContent)
		{
			return QlmXmlUtils.LoadDataSetFromXml(xmlContent, false);
		}

		/// <summary>
		/// Null or empty input returns null. The first pass uses Fragment mode after moving to the
		/// first content node. CheckCharacters set to false stops the reader from rejecting
		/// characters that are invalid in XML.
		/// </summary>
		public static DataSet LoadDataSetFromXml(string xmlContent, bool loadSchemaOnly)
		{
			if (string.IsNullOrEmpty(xmlContent))
			{
				return null;
			}
			DataSet dataSet = new DataSet("DataSet");
			XmlReaderSettings settings = new XmlReaderSettings
			{
				CheckCharacters = false,
				IgnoreWhitespace = false
			};
			XmlReader xmlReader = XmlReader.Create(new StringReader(xmlContent), settings);
			try
			{
				if (xmlContent.Length > 0)
				{
					if (loadSchemaOnly)
					{
						dataSet.ReadXmlSchema(xmlReader);
					}
					else
					{
						xmlReader.MoveToContent();
						dataSet.ReadXml(xmlReader, XmlReadMode.Fragment);
					}
				}
			}
			finally
			{
				if (xmlReader != null)
				{
					xmlReader.Dispose();
				}
			}
			// A reader cannot be rewound, so a second reader over the same string retries in Auto
			// mode, which can infer tables when the fragment pass produced none.
			if (dataSet.Tables == null || dataSet.Tables.Count == 0)
			{
				XmlReader xmlReader2 = XmlReader.Create(new StringReader(xmlContent), settings);
				try
				{
					if (xmlContent.Length > 0)
					{
						if (loadSchemaOnly)
						{
							dataSet.ReadXmlSchema(xmlReader2);
						}
						else
						{
							xmlReader2.MoveToContent();
							dataSet.ReadXml(xmlReader2, XmlReadMode.Auto);
						}
					}
				}
				finally
				{
					if (xmlReader2 != null)
					{
						xmlReader2.Dispose();
					}
				}
			}
			return dataSet;
		}

		private const string rv = "QlmXmlUtils";

		public const string INSTANCE_SEPARATOR = "__";
	}
}
