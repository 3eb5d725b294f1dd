/*
 * Static helpers over the System.Xml DOM and XPath APIs that read and write typed values on
 * attributes and element text. Most methods wrap their work in try/catch, pass a caught exception
 * to IsException.Process with a message code and a number, and then return a default, so callers
 * get a value rather than an exception. Set methods change only attributes that already exist,
 * while Add methods also create them through the owning XmlDocument. Array properties are stored
 * as attributes named "name.0", "name.1" and so on. The class keeps no state between calls, so its
 * methods can be called in any order.
 */
#region Using Directives

using System;
using System.Xml;
using System.Xml.XPath;

using System.IO;
using System.Text;
using System.Management;

using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;

#endregion

namespace IsUtils
{
	public class IsXmlUtils
	{
		private const string MODULE_NAME = "IsXmlUtils";

		public const string INSTANCE_SEPARATOR = "__";

		/// <summary>
		/// Returns strDefault when the node is null or lacks the attribute; a present but empty
		/// attribute is returned as is. XmlNode.Attributes is null for non-element nodes such as
		/// text nodes, so indexing it throws, and the catch still returns strDefault.
		/// </summary>
		public static string GetStringAttribute(XmlNode xmlNode, string strAttribute, string strDefault)
		{
			string retVal = strDefault;
			try
			{
				if( xmlNode != null)
				{
					if( xmlNode.Attributes[strAttribute] != null)
					{
						retVal = xmlNode.Attributes[strAttribute].Value;
					}
				}
			}
			catch(Exception ex)
			{
				IsException.Process("IsXmlUtils.GetStringAttribute", ex, strAttribute, 5);
			}
			return retVal;
		}

		/// <summary>
		/// ParseExact with invariant culture means the text must match dateFormat exactly. A null
		/// node, a missing attribute or text that fails to parse all give DateTime.MinValue, since
		/// there is no default parameter.
		/// </summary>
		public static DateTime GetDateAttribute(XmlNode xmlNode, string strAttribute, string dateFormat)
		{
			string string_attribute;
			DateTime retVal = DateTime.MinValue;
			try
			{
				if( xmlNode != null)
				{
					if( xmlNode.Attributes[strAttribute] != null)
					{
						string_attribute = xmlNode.Attributes[strAttribute].Value;
						retVal = DateTime.ParseExact(string_attribute, dateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
					}
				}
			}
			catch(Exception ex)
			{
				IsException.Process("IsXmlUtils.GetDateAttribute", ex, strAttribute, 125);
			}
			return retVal;
		}

		/// <summary>
		/// An empty value keeps bDefault rather than being converted. The catch reads xmlNode.Name,
		/// which is reached only with a non-null node, because a null node skips the whole try
		/// body.
		/// </summary>
		public static bool GetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bDefault)
		{
			string string_attribute;
			bool retVal = bDefault;
			try
			{
				if( xmlNode != null)
				{
					if( xmlNode.Attributes[strAttribute] != null)
					{
						string_attribute = xmlNode.Attributes[strAttribute].Value;
						if( IsStr.GetLength(string_attribute) > 0) 
						{
							retVal = IsUtil.GetBoolAttributeValue(string_attribute);
						}
					}
				}
			}
			catch(Exception ex)
			{
				IsException.Process("IsXmlUtils.GetBoolAttribute", ex, "IS_E_XML_BOOL_ATTR_" + xmlNode.Name + strAttribute, 10);
			}
			return retVal;
		}

		/// <summary>
		/// Same flow as GetBoolAttribute, converting through IsUtil.GetIsBoolAttributeValue.
		/// </summary>
		public static IsBool GetIsBoolAttribute(XmlNode xmlNode, string strAttribute, IsBool bDefault)
		{
			string string_attribute;
			IsBool retVal = bDefault;
			try
			{
				if( xmlNode != null)
				{
					if( xmlNode.Attributes[strAttribute] != null)
					{
						string_attribute = xmlNode.Attributes[strAttribute].Value;
						if( IsStr.GetLength(string_attribute) > 0) 
						{
							retVal = IsUtil.GetIsBoolAttributeValue(string_attribute);
						}
					}
				}
			}
			catch(Exception ex)
			{
				IsException.Process("IsXmlUtils.GetIsBoolAttribute", ex, strAttribute, 15);
			}
			return retVal;
		}

		/// <summary>
		/// retVal is assigned only after UInt32.Parse succeeds. Text such as "-1" or "4294967296"
		/// therefore throws OverflowException, and "abc" throws FormatException; in each case
		/// nDefault is returned.
		/// </summary>
		public static uint GetUInt32Attribute(XmlNode xmlNode, string strAttribute, uint nDefault)
		{
			string string_attribute;
			uint retVal = nDefault;
			try
			{
				if( xmlNode != null)
				{
					if( xmlNode.Attributes[strAttribute] != null)
					{
						string_attribute = xmlNode.Attributes[strAttribute].Value;
						if( IsStr.GetLength(string_attribute) > 0) 
						{
							retVal = UInt32.Parse(string_attribute);
						}
					}
				}
			}
			catch(Exception ex)
			{
				IsException.Process("IsXmlUtils.GetUInt32Attribute", ex, strAttribute, 20);
			}
			return retVal;
		}

		/// <summary>
		/// Same flow with Int32.Parse, so "2147483648" overflows and yields nDefault.
		/// </summary>
		public static int GetInt32Attribute(XmlNode xmlNode, string strAttribute, int nDefault)
		{
			string string_attribute;
			int retVal = nDefault;
			try
			{
				if( xmlNode != null)
				{
					if( xmlNode.Attributes[strAttribute] != null)
					{
						string_attribute = xmlNode.Attributes[strAttribute].Value;
						if( IsStr.GetLength(string_attribute) > 0) 
						{
							retVal = Int32.Parse(string_attribute);
						}
					}
				}
			}
			catch(Exception ex)
			{
				IsException.Process("IsXmlUtils.GetInt32Attribute", ex, strAttribute, 25);
			}
			return retVal;
		}

		/// <summary>
		/// Writes only when the attribute already exists; a missing one stays missing, unlike
		/// AddBoolAttribute, which creates it.
		/// </summary>
		public static void SetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bValue)
		{
			XmlAttribute xmlAttr;
			string strVal;
			try
			{
				if( xmlNode != null)
				{
					xmlAttr = xmlNode.Attributes[strAttribute];
					if( xmlAttr != null) 
					{
						strVal = IsUtil.BoolAsString(bValue);
						xmlAttr.Value = strVal;
					}
				}
			}
			catch(Exception ex)
			{
				IsException.Process("IsXmlUtils.SetBoolAttribute", ex, strAttribute, 30);
			}
		}

		public static void SetIsBoolAttribute(XmlNode xmlNode, string strAttribute, IsBool bValue)
		{
			XmlAttribute xmlAttr;
			string strVal;
			try
			{
				if( xmlNode != null)
				{
					xmlAttr = xmlNode.Attributes[strAttribute];
					if( xmlAttr != null) 
					{
						strVal = bValue.ToString();
						xmlAttr.Value = strVal;
					}
				}
			}
			catch(Exception ex)
			{
				IsException.Process("IsXmlUtils.SetIsBoolAttribute", ex, strAttribute, 35);
			}
		}

		/// <summary>
		/// Writes the decimal text of nValue, and only if the attribute exists.
		/// </summary>
		public static void SetUInt32Attribute(XmlNode xmlNode, string strAttribute, uint nValue)
		{
			XmlAttribute xmlAttr;
			string strVal;
			try
			{
				if( xmlNode != null)
				{
					xmlAttr = xmlNode.Attributes[strAttribute];
					if( xmlAttr != null) 
					{
						strVal = nValue.ToString();
						xmlAttr.Value = strVal;
					}
				}
			}
			catch(Exception ex)
			{
				IsException.Process("IsXmlUtils.SetUInt32Attribute", ex, strAttribute, 40);
			}
		}

		public static void SetStringAttribute(XmlNode xmlNode, string strAttribute, string strValue)
		{
			XmlAttribute xmlAttr;
			try
			{
				if( xmlNode != null)
				{
					xmlAttr = xmlNode.Attributes[strAttribute];
					if( xmlAttr != null) 
					{
						xmlAttr.Value = strValue;
					}
				}
			}
			catch(Exception ex)
			{
				IsException.Process("IsXmlUtils.SetStringAttribute", ex, strAttribute, 45);
			}
		}

		/// <summary>
		/// Overwrites an existing attribute, or creates it on doc and appends it. A null xmlNode
		/// does nothing. The catch repeats the creation and append without a handler of its own, so
		/// a second failure, for example from a null doc, reaches the caller.
		/// </summary>
		public static void AddStringAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, string strValue)
		{
			XmlAttribute xmlAttr;
			try
			{
				if( xmlNode != null)
				{
					xmlAttr = xmlNode.Attributes[strAttribute];
					if( xmlAttr != null) 
					{
						xmlAttr.Value = strValue;
					}
					else
					{
						xmlAttr = doc.CreateAttribute(strAttribute);
						xmlAttr.Value = strValue;
						xmlNode.Attributes.Append(xmlAttr);
					}
				}
			}
			catch
			{
				xmlAttr = doc.CreateAttribute(strAttribute);
				xmlAttr.Value = strValue;
				xmlNode.Attributes.Append(xmlAttr);
			}
		}

		/// <summary>
		/// Same create-or-overwrite flow as AddStringAttribute, writing uValue as decimal text.
		/// </summary>
		public static void AddUInt32Attribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, uint uValue)
		{
			XmlAttribute xmlAttr;
			string string_value;
			try
			{
				if( xmlNode != null)
				{
					xmlAttr = xmlNode.Attributes[strAttribute];
					if( xmlAttr != null) 
					{
						xmlAttr.Value = uValue.ToString();
					}
					else
					{
						string_value = uValue.ToString();
						xmlAttr = doc.CreateAttribute(strAttribute);
						if( xmlAttr != null) 
						{
							xmlAttr.Value = string_value;
						}
						xmlNode.Attributes.Append(xmlAttr);
					}
				}
			}
			catch
			{
				xmlAttr = doc.CreateAttribute(strAttribute);
				xmlAttr.Value = uValue.ToString();
				xmlNode.Attributes.Append(xmlAttr);
			}
		}

		/// <summary>
		/// strVal is computed before the try, so a failure in IsUtil.BoolAsString or IsUtil.ConvStr
		/// reaches the caller directly.
		/// </summary>
		public static void AddBoolAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, bool bValue)
		{
			string strVal = IsUtil.ConvStr(IsUtil.BoolAsString(bValue));
			XmlAttribute xmlAttr;
			try
			{
				if( xmlNode != null)
				{
					xmlAttr = xmlNode.Attributes[strAttribute];
					if( xmlAttr != null) 
					{
						xmlAttr.Value = strVal;
					}
					else
					{
						xmlAttr = doc.CreateAttribute(strAttribute);
						xmlAttr.Value = strVal;
						xmlNode.Attributes.Append(xmlAttr);
					}
				}
			}
			catch
			{
				xmlAttr = doc.CreateAttribute(strAttribute);
				xmlAttr.Value = strVal;
				xmlNode.Attributes.Append(xmlAttr);
			}
		}

		public static void AddIsBoolAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, IsBool bValue)
		{
			XmlAttribute xmlAttr;
			try
			{
				if( xmlNode != null)
				{
					xmlAttr = xmlNode.Attributes[strAttribute];
					if( xmlAttr != null) 
					{
						xmlAttr.Value = bValue.ToString();
					}
					else
					{
						xmlAttr = doc.CreateAttribute(strAttribute);
						xmlAttr.Value = bValue.ToString();
						xmlNode.Attributes.Append(xmlAttr);
					}
				}
			}
			catch
			{
				xmlAttr = doc.CreateAttribute(strAttribute);
				xmlAttr.Value = bValue.ToString();
				xmlNode.Attributes.Append(xmlAttr);
			}
		}

		/// <summary>
		/// The first lookup runs against nodeParent (or the document). When bCreate is set and nothing
		/// matches, each '/'-separated segment is resolved under nodeParent (or the document) and
		/// created if missing. For example, "a/b/c" with only "a" present creates "b" under "a" and
		/// "c" under "b", then returns "c".
		/// </summary>
		public static XmlNode SelectSingleNode(XmlDocument doc, XmlNode nodeParent, string xpath, bool bCreate)
		{
			XmlNode retVal;
			string[] arrNd;
			// When nodeParent is null the XPath runs from the document. An existing match is
			// returned as is and bCreate is ignored. XPath errors are not caught here and reach
			// the caller.
			retVal = (nodeParent ?? doc).SelectSingleNode(xpath);
			if( retVal == null && bCreate) 
			{
				// RemoveEmptyEntries drops the empty pieces left by a leading "/" or by "//", so
				// "/a//b" yields "a" and "b". Each segment is passed to both SelectSingleNode and
				// CreateElement, so segments must be plain element names.
				arrNd = xpath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
				if( nodeParent == null)
				{
					nodeParent = doc;
				}
				// Moves down one level per segment, reusing the first existing match and creating
				// only what is missing. Under the document itself, creating a second root throws
				// InvalidOperationException.
				for(int i = 0; i < arrNd.Length; i++)
				{
					retVal = nodeParent.SelectSingleNode(arrNd[i]);
					if( retVal == null) 
					{
						retVal = doc.CreateElement(arrNd[i]);
						nodeParent.AppendChild(retVal);
					}
					nodeParent = retVal;
				}
			}
			return retVal;
		}

		/// <summary>
		/// newNode is assigned before it is appended. If the append fails, for instance because a
		/// second root is added to the document, the error is reported and the detached element is
		/// still returned. Null is returned only when CreateElement itself fails.
		/// </summary>
		public static XmlNode AddNode(XmlDocument doc, XmlNode nodeParent, string name)
		{
			XmlNode newNode = null;

			try
			{
				newNode = doc.CreateElement(name);

				if( nodeParent == null)
                {
					doc.AppendChild(newNode);
				}
				else
                {
					nodeParent.AppendChild(newNode);
				}
			}
			catch(Exception ex)
			{
				IsException.Process("IsXmlUtils.AddNode", ex, "IS_E_GENERIC_ERROR", 50);
			}
			return newNode;
		}
		/// <summary>
		/// Scans only the direct children of startNode, not deeper descendants, and returns the
		/// first child that carries the attribute, whatever its value.
		/// </summary>
		public static XmlNode FindAttribute(XmlNode startNode, string strAttribute)
		{
			XmlNode nd;

			try
			{
				nd = startNode.FirstChild;
				while( nd != null) 
				{
					// Children without an attribute collection, such as text or comment nodes,
					// throw here and are skipped, so the scan continues.
					try
					{
						if( nd.Attributes[strAttribute] != null) 
						{
							return nd;
						}
					}
					catch
					{
					}
					nd = nd.NextSibling;
				}
			}
			catch(Exception ex)
			{
				IsException.Process("IsXmlUtils.FindAttribute", ex, "IS_E_XML_FIND_ATTR_1", 55);
			}
			return null;
		}

		/// <summary>
		/// Also requires the value to match, compared case-insensitively, so "ON" matches an
		/// attribute holding "on".
		/// </summary>
		public static XmlNode FindAttribute(XmlNode startNode, string strAttribute, string strValue)
		{
			XmlNode nd;
			XmlAttribute attr;

			try
			{
				nd = startNode.FirstChild;
				while( nd != null) 
				{
					try
					{
						attr = nd.Attributes[strAttribute];
						if( attr != null) 
						{
							if( String.Compare(attr.Value, strValue, true) == 0) 
							{
								return nd;
							}
						}
					}
					catch
					{
					}
					nd = nd.NextSibling;
				}
			}
			catch(Exception ex)
			{
				IsException.Process("IsXmlUtils.FindAttribute", ex, "IS_E_XML_FIND_ATTR_2", 60);
			}
			return null;
		}

		/// <summary>
		/// The file is read whole into a string and parsed with LoadXml. A missing file or
		/// malformed XML still returns the document object, empty with a null DocumentElement,
		/// rather than null.
		/// </summary>
		public static XmlDocument LoadDocument(string strFileName)
		{
			XmlDocument doc = null;
			StreamReader sr = null;
			string strDta;
			Isdbfb.WriteFunctionLog("IS_FN_XML_LOAD_DOC", 65, "IS_EXCEPTION");
			try
			{
				doc = new XmlDocument();
				sr = new StreamReader(strFileName);
				strDta = sr.ReadToEnd();
				// Clearing XmlResolver before LoadXml stops external resources such as referenced
				// DTDs from being fetched during parsing.
				doc.XmlResolver = null;
				doc.LoadXml(strDta);
			}
			catch(XmlException ex)
			{
				IsException.Process("IsXmlUtils.LoadDocument", ex, "IS_EXCEPTION", 70);
			}
			catch(Exception ex)
			{
				IsException.Process("IsXmlUtils.LoadDocument", ex, "IS_EXCEPTION", 75);
			}
			finally
			{
				// Runs on every path, so the reader is handed to IsUtil.DestroyObject even when
				// its constructor failed and sr is still null.
				IsUtil.DestroyObject(sr);
			}
			return doc;
		}

		/// <summary>
		/// Loads the file again on every call and reads from the first node the XPath selects. The
		/// empty namespace URI means only attributes without a namespace match. A missing file,
		/// invalid XPath or no match also give an empty string.
		/// </summary>
		public static string GetAttributeFromXmlFile(string strXmlFile, string xpath, string attribute) 
		{
			try
			{
				XPathDocument doc = new XPathDocument(strXmlFile);
				if(doc != null)
				{
					XPathNodeIterator iter = doc.CreateNavigator().Select(xpath);
					if(iter.MoveNext())
					{
						XPathNavigator nav = iter.Current;
						// Return value; a missing attribute gives an empty string below.
						if(nav.MoveToAttribute(attribute, string.Empty))
							return nav.Value;
					}
				}
			}
			catch
			{
			}
			return string.Empty;
		}

		/// <summary>
		/// Callers must call MoveNext before reading Current. Any failure returns null without a
		/// report.
		/// </summary>
		public static XPathNodeIterator GetXPathNodeIterator(string strXmlFile, string xpath)
		{
			try
			{
				XPathDocument doc = new XPathDocument(strXmlFile);
				if(doc != null)
				{
					return doc.CreateNavigator().Select(xpath);
				}
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// The XPath is evaluated relative to nav's position, and only the first match is read.
		/// </summary>
		public static string GetAttributeFromXPath(XPathNavigator nav, string xpath, string attribute)
		{
			XPathNodeIterator iter;
			XPathNavigator curnav;

			string retVal = string.Empty;
			try
			{
				iter = nav.Select(xpath);
				if(iter.MoveNext())
				{
					curnav = iter.Current;
					if(curnav.MoveToAttribute(attribute, string.Empty))
						retVal = curnav.Value;
				}
			}
			catch(Exception ex)
			{
				IsException.Process("IsXmlUtils.GetAttributeFromXPath", ex, "IS_E_XML_GET_ATTR_", 80);
			}
			return retVal;
		}

		//IsXmlUtils.ReadBoolProperty
		public static bool ReadBoolProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
		{
			// strObject and strProperty only feed the message code on failure. A missing attribute
			// returns false, indistinguishable from a stored false.
			try
			{
				XmlAttribute xatProperty = dictAttributes[strProperty];
				if (xatProperty != null) 
				{
					return IsUtil.GetBoolAttributeValue(xatProperty.Value);
				}
			}
			catch(Exception ex)
			{
				string message_id = "IS_E_PROPERTY_READ_BOOL_" + strObject + strProperty;
				IsException.Process("IsXmlUtils.ReadBoolProperty", ex, message_id, 85);
			}
			return false;
		}

		//IsXmlUtils.ReadStringProperty
		public static string ReadStringProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
		{
			// A missing attribute and a null collection both give an empty string, just as an
			// empty attribute does.
			try
			{
				XmlAttribute xatProperty = dictAttributes[strProperty];
				if (xatProperty != null)
				{
					return xatProperty.Value;
				}
			}
			catch(Exception ex)
			{
				string message_id = "IS_E_PROPERTY_READ_STRING_" + strObject + strProperty;
				IsException.Process("IsXmlUtils.ReadStringProperty", ex, message_id, 90);
			}
			return string.Empty;
		}

		//IsXmlUtils.ReadUInt32Property
		public static UInt32 ReadUInt32Property(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
		{
			// A missing attribute returns 0; text such as "-5" fails to parse, is reported, and
			// also returns 0.
			try
			{
				XmlAttribute xatProperty = dictAttributes[strProperty];
				if (xatProperty != null) 
				{
					return UInt32.Parse(xatProperty.Value);
				}
			}
			catch(Exception ex)
			{
				string message_id = "IS_E_PROPERTY_READ_UINT32_" + strObject + strProperty;
				IsException.Process("IsXmlUtils.ReadUInt32Property", ex, message_id, 95);
			}
			return 0;
		}

		//IsXmlUtils.ReadUInt16Property
		public static ushort ReadUInt16Property(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
		{
			// Same as ReadUInt32Property with a 16-bit range, so "70000" overflows and yields 0.
			try
			{
				XmlAttribute xatProperty = dictAttributes[strProperty];
				if (xatProperty != null) 
				{
					return UInt16.Parse(xatProperty.Value);
				}
			}
			catch(Exception ex)
			{
				string message_id = "IS_E_PROPERTY_READ_UINT16_" + strObject + strProperty;
				IsException.Process("IsXmlUtils.ReadUInt16Property", ex, message_id, 100);
			}
			return 0;
		}

		//IsXmlUtils.ReadArrayProperty
		public static string[] ReadArrayProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty, int minItems)
		{
			// Reads strProperty.0, strProperty.1 and so on, stopping at the first missing index.
			// Empty values are skipped without stopping the scan, so Port.0="a", Port.1="" and
			// Port.2="b" with no Port.3 give ["a","b"], and a Port.4 is never seen.
			ArrayList arr = new ArrayList();
			string strProp = string.Empty;
			int totalCount;
			string[] retVal;
			int n;

			try
			{
				n = 0;
				while(true)
				{
					strProp = strProperty + "." + n;
					string strValue = string.Empty;
					if( dictAttributes[strProp] != null)
					{
						strValue = dictAttributes[strProp].Value;
						if (strValue != null)
						{
							if (IsStr.GetLength(strValue) > 0)
							{
								arr.Add(strValue);
							}
						}
						else
						{
							break;
						}
					}
					else
					{
						break;
					}
					n++;
				}
			}
			catch(Exception ex)
			{
				string message_id = "IS_E_PROPERTY_READ_ARRAY_" + strObject + strProperty;
				IsException.Process("IsXmlUtils.ReadArrayProperty", ex, message_id, 105);
			}

			totalCount = arr.Count;
			// The result is padded to minItems; the padding slots are null, not empty strings.
			// Example: "Port.0" and "Port.1" found with minItems 4 gives a length-4 array whose
			// last two entries are null.
			if(minItems > totalCount)
			{
				totalCount = minItems;
			}

			retVal = new string[totalCount];
			// When minItems is smaller than the number found, the array is as long as the list;
			// nothing is truncated.
			arr.CopyTo(retVal);
			return retVal;
		}

		//IsXmlUtils.WriteArrayProperty
		public static void WriteArrayProperty(XmlDocument doc, XmlAttributeCollection dictAttributes, string strObject, string strProperty, string[] values)
		{
			// Writes values[n] to strProperty.n, creating missing attributes first. Indexes past
			// values.Length are left untouched, so writing two values over four earlier ones
			// leaves .2 and .3 in place, and ReadArrayProperty then still returns four entries.
			string strAttr;
			int n;
			XmlAttribute xat;
			string message_id;

			try
			{
				n = 0;
				while(n < values.Length)
				{
					strAttr = strProperty + "." + n;
					if( dictAttributes[strAttr] == null)
					{
						xat = doc.CreateAttribute(strAttr);
						dictAttributes.Append(xat);
					}
					dictAttributes[strAttr].Value = values[n];
					n++;
				}
			}
			catch(Exception ex)
			{
				message_id = "IS_E_PROPERTY_WRITE_ARRAY_" + strObject + strProperty;
				IsException.Process("IsXmlUtils.WriteArrayProperty", ex, message_id, 110);
			}
		}

		/// <summary>
		/// Blanks every element in place and touches no XML.
		/// </summary>
		public static void ClearArrayProperty(string[] arr)
		{
			try
			{
				int N = arr.Length;
				int n = 0;
				while(n < N)
				{
					arr[n] = string.Empty;
					n++;
				}
			}
			catch(Exception ex)
			{
				IsException.Process("IsXmlUtils.ClearArrayProperty", ex, "IS_E_GENERIC_ERROR", 115);
			}
		}

		/// <summary>
		/// Returns to the parent only when the attribute move succeeded, so sub always ends on its
		/// starting element. There is no try/catch, so a null navigator throws to the caller.
		/// </summary>
		public static string GetAttribute(XPathNavigator sub, string attribute)
		{
			string retVal = string.Empty;
			if(sub.MoveToAttribute(attribute, string.Empty))
			{
				retVal = sub.Value;
				sub.MoveToParent();
			}
			return retVal;
		}

		/// <summary>
		/// nodeName is an XPath relative to parentNode. InnerText joins the text of all descendants
		/// of the first match.
		/// </summary>
		public static string GetNodeInnerText(XmlNode parentNode, string nodeName)
		{
			string retVal = string.Empty;
			try
			{
				XmlNode node = parentNode.SelectSingleNode(nodeName);
				if( node != null)
				{
					retVal = node.InnerText;
				}
			}
			catch(Exception ex)
			{
				IsException.Process("IsXmlUtils.GetNodeInnerText", ex, "IS_E_XML_GET_NODE_TEXT", 120);
			}
			return retVal;
		}

		/// <summary>
		/// Int32.Parse accepts surrounding whitespace and a sign, so " -7 " gives -7; text that
		/// cannot be parsed leaves defaultValue.
		/// </summary>
		public static int GetNodeInnerText(XmlNode parentNode, string nodeName, int defaultValue)
		{
			int retVal = defaultValue;
			try
			{
				XmlNode node = parentNode.SelectSingleNode(nodeName);
				if( node != null)
				{
					retVal = Int32.Parse(node.InnerText);
				}
			}
			catch(Exception ex)
			{
				IsException.Process("IsXmlUtils.GetNodeInnerText", ex, "IS_E_XML_GET_NODE_INT", 121);
			}
			return retVal;
		}

		public static bool GetNodeInnerText(XmlNode parentNode, string nodeName, bool defaultValue)
		{
			bool retVal = defaultValue;
			try
			{
				XmlNode node = parentNode.SelectSingleNode(nodeName);
				if( node != null)
				{
					retVal = IsUtil.GetBoolAttributeValue(node.InnerText);
				}
			}
			catch(Exception ex)
			{
				IsException.Process("IsXmlUtils.GetNodeInnerText", ex, "IS_E_XML_GET_NODE_BOOL", 121);
			}
			return retVal;
		}

		/// <summary>
		/// The string is encoded as UTF-8 and its leading bytes are compared with byte-order-mark
		/// patterns, with the first match winning. For example, a leading U+FEFF character encodes
		/// to 239, 187, 191 and reports UTF8. Results shorter than four bytes are zero-padded, so
		/// an empty string matches nothing and Encoding.Default is returned.
		/// </summary>
		public static bool HasBOM(string xml, out Encoding encoding)
		{
			bool retVal = false;
			byte[] bom = Encoding.UTF8.GetBytes(xml);
			if (bom.Length < 4)
				Array.Resize(ref bom, 4);
			encoding = Encoding.Default;

			if( bom[0] == 43 && bom[1] == 47 && bom[2] == 118)
			{
				encoding = Encoding.UTF7;
				retVal = true;
			}
			else if( bom[0] == 239 && bom[1] == 187 && bom[2] == 191)
			{
				encoding = Encoding.UTF8;
				retVal = true;
			}
			else if( bom[0] == 255 && bom[1] == 254)
			{
				encoding = Encoding.Unicode;
				retVal = true;
			}
			else if( bom[0] == 254 && bom[1] == 255)
			{
				encoding = Encoding.BigEndianUnicode;
				retVal = true;
			}
			else if( bom[0] == 0 && bom[1] == 0 && bom[2] == 254 && bom[3] == 255)
			{
				encoding = Encoding.UTF32;
				retVal = true;
			}
			return retVal;
		}

		public static string ReplaceLowOrderASCIICharacters(string tmp)
		{
			StringBuilder sb;

			string toks = tmp;
			int index = 0;
			sb = new StringBuilder();
			while(index < (int)toks.Length)
			{
				char c = toks.ToCharArray()[index];
				int i = (int)c;
				if(i == 9 || i == 10 || i == 13 || i >= 32)
				{
					sb.Append(c);
				}
				index++;
			}
			return sb.ToString();
		}
	}
}
