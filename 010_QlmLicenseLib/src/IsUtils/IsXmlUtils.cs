using System;
using System.Collections;
using System.Xml;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Xml.XPath;

namespace IsUtils
{
    /// <summary>
    /// Summary description for IsXmlUtils.
    /// </summary>
	public class IsXmlUtils
	{
		private const string rmg = "IsXmlUtils";

		public IsXmlUtils()
		{
		}

        public const string INSTANCE_SEPARATOR = "__";

		/// <summary>
		/// Get the value of an XmlNode attribute
		/// </summary>
		/// <param name="xmlNode">The node containing the attribute</param>
		/// <param name="strAttribute">The <strong>name</strong> of the attribute (<em>"name"</em>, not <em>@name</em></param>
		/// <param name="strDefault">The default value to use if the attribute is not present in the node</param>
		/// <returns>The attribute value</returns>
		public static string GetStringAttribute(XmlNode xmlNode, string strAttribute, string strDefault)
		{
			// A null node or a missing attribute returns the default. Errors are reported, not
			// thrown to the caller.
			string strValue = strDefault;

			try
			{
				//Check if the passed node is valid
				if (null != xmlNode)
				{
					//Check if the attribute exists
					if (null != xmlNode.Attributes[strAttribute])
					{
						//Get the attribute value
						strValue = xmlNode.Attributes[strAttribute].Value;
					}
				}
			}
			catch(System.Exception ex)
			{
				IsCommon.DisplayExceptionMessage(ex, strAttribute, "IsXmlUtils", "GetStringAttribute");
			}

			//Return the attribute value
			return strValue;
		}

		/// <summary>
		/// Get the value of an XmlNode attribute
		/// </summary>
		/// <param name="xmlNode">The node containing the attribute</param>
		/// <param name="strAttribute">The <strong>name</strong> of the attribute (<em>"name"</em>, not <em>@name</em></param>
		/// <param name="dateFormat">The format in which the date has been stored as a string</param>
		/// <returns>The attribute value</returns>
		public static DateTime GetDateAttribute(XmlNode xmlNode, string strAttribute, string dateFormat)
		{
			//Create a date with an initial value
			DateTime dateAttribute = DateTime.MinValue;

			try
			{
				//Check if the passed node is valid
				if (null != xmlNode)
				{
					//Check if the attribute exists
					if (null != xmlNode.Attributes[strAttribute])
					{
						//Convert the attribute value into a date using the given format
						dateAttribute = IsCommon.StringToDate(xmlNode.Attributes[strAttribute].Value, dateFormat);
					}
				}
			}
			catch(System.Exception ex)
			{
				IsCommon.DisplayExceptionMessage(ex, strAttribute, "IsXmlUtils", "GetDateAttribute");
			}

			//Return the retrieved date value
			return dateAttribute;
		}

		public static bool GetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bDefault)
		{
			string strValue = null;
			bool bValue = bDefault;

			try
			{
				//Check if the passed node is valid
				if (null != xmlNode)
				{
					//Check if the attribute exists
					if (null != xmlNode.Attributes[strAttribute])
					{
						//Get the attribute value
						strValue = xmlNode.Attributes[strAttribute].Value;

						// An empty attribute keeps the default instead of being parsed.
						if (strValue.Length > 0)
						{
							//Convert the string into its boolean value
							bValue = bool.Parse(strValue);
						}
					}
				}
			}
			catch(System.Exception ex)
			{
				IsCommon.DisplayExceptionMessage(ex, "parentNode = " + xmlNode.Name + " ; attribute = " + strAttribute, "IsXmlUtils", "GetBoolAttribute");
			}

			//Return the attribute value
			return bValue;
		}

		public static IsBool GetIsBoolAttribute(XmlNode xmlNode, string strAttribute, IsBool bDefault)
		{
			string strValue = null;
			IsBool bValue = bDefault;

			try
			{
				//Check if the passed node is valid
				if (null != xmlNode)
				{
					//Check if the attribute exists
					if (null != xmlNode.Attributes[strAttribute])
					{
						//Get the attribute value
						strValue = xmlNode.Attributes[strAttribute].Value;

						if (strValue.Length > 0)
						{
							//Convert the string into its boolean value
							bValue = IsBool.CreateFromString(strValue);
						}
					}
				}
			}
			catch(System.Exception ex)
			{
				IsCommon.DisplayExceptionMessage(ex, strAttribute, "IsXmlUtils", "GetIsBoolAttribute");
			}

			//Return the attribute value
			return bValue;
		}

		public static uint GetUInt32Attribute(XmlNode xmlNode, string strAttribute, uint nDefault)
		{
			string strValue = null;
			uint nValue = nDefault;

			try
			{
				//Check if the passed node is valid
				if (null != xmlNode)
				{
					//Check if the attribute exists
					if (null != xmlNode.Attributes[strAttribute])
					{
						//Get the attribute value
						strValue = xmlNode.Attributes[strAttribute].Value;

						if (strValue.Length > 0)
						{
							//Convert the string into its numeric value
							nValue = UInt32.Parse(strValue);
						}
					}
				}
			}
			catch(System.Exception ex)
			{
				IsCommon.DisplayExceptionMessage(ex, strAttribute, "IsXmlUtils", "GetUInt32Attribute");
			}

			//Return the attribute value
			return nValue;
		}

		public static int GetInt32Attribute(XmlNode xmlNode, string strAttribute, int nDefault)
		{
			string strValue = null;
			int nValue = nDefault;

			try
			{
				//Check if the passed node is valid
				if (null != xmlNode)
				{
					//Check if the attribute exists
					if (null != xmlNode.Attributes[strAttribute])
					{
						//Get the attribute value
						strValue = xmlNode.Attributes[strAttribute].Value;

						if (strValue.Length > 0)
						{
							//Convert the string into its numeric value
							nValue = Int32.Parse(strValue);
						}
					}
				}
			}
			catch(System.Exception ex)
			{
				IsCommon.DisplayExceptionMessage(ex, strAttribute, "IsXmlUtils", "GetInt32Attribute");
			}

			//Return the attribute value
			return nValue;
		}

		/// <summary>
		/// Modifies the value of an XmlNode attribute (in an existing node)
		/// </summary>
		/// <param name="xmlNode">The node to modify</param>
		/// <param name="strAttribute">The attribute's name.</param>
		/// <param name="bValue">The value to write into the node.</param>
		public static void SetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bValue)
		{
			XmlAttribute xmlAttribute = null;
			string strValue = null;

			try
			{
				//Check if the passed node is valid
				if (null != xmlNode)
				{
					//First, try to get the attribute
					xmlAttribute = xmlNode.Attributes[strAttribute];
					// When the attribute is absent the node is left unchanged. An Add method is
					// needed to create it.
					if (null != xmlAttribute)
					{
						strValue = IsCommon.BoolToString(bValue);
						xmlAttribute.Value = strValue;
					}
				}
			}
			catch(System.Exception ex)
			{
				IsCommon.DisplayExceptionMessage(ex, strAttribute, "IsXmlUtils", "SetBoolAttribute");
			}
		}

		public static void SetIsBoolAttribute(XmlNode xmlNode, string strAttribute, IsBool bValue)
		{
			XmlAttribute xmlAttribute = null;
			string strValue = null;

			try
			{
				//Check if the passed node is valid
				if (null != xmlNode)
				{
					//First, try to get the attribute
					xmlAttribute = xmlNode.Attributes[strAttribute];
					if (null != xmlAttribute)
					{
						strValue = bValue.ToString();
						xmlAttribute.Value = strValue;
					}
				}
			}
			catch(System.Exception ex)
			{
				IsCommon.DisplayExceptionMessage(ex, strAttribute, "IsXmlUtils", "SetIsBoolAttribute");
			}
		}

		public static void SetUInt32Attribute(XmlNode xmlNode, string strAttribute, uint nValue)
		{
			XmlAttribute xmlAttribute = null;
			string strValue = null;

			try
			{
				//Check if the passed node is valid
				if (null != xmlNode)
				{
					//First, try to get the attribute
					xmlAttribute = xmlNode.Attributes[strAttribute];
					if (null != xmlAttribute)
					{
						strValue = nValue.ToString();
						xmlAttribute.Value = strValue;
					}
				}
			}
			catch(System.Exception ex)
			{
				IsCommon.DisplayExceptionMessage(ex, strAttribute, "IsXmlUtils", "SetUInt32Attribute");
			}
		}

		/// <summary>
		/// Modifies the value of an XmlNode attribute (in an existing node).
		/// </summary>
		/// <param name="xmlNode">The node to modify</param>
		/// <param name="strAttribute">The attribute's name.</param>
		/// <param name="strValue">The value to write into the node.</param>
		public static void SetStringAttribute(XmlNode xmlNode, string strAttribute, string strValue)
		{			
			XmlAttribute xmlAttribute = null;

			try
			{
				//Check if the passed node is valid
				if (null != xmlNode)
				{
					//First, try to get the attribute
					xmlAttribute = xmlNode.Attributes[strAttribute];
					if (null != xmlAttribute)
					{
						//Change its value
						xmlAttribute.Value = strValue;
					}
				}
			}
			catch(System.Exception ex)
			{
				IsCommon.DisplayExceptionMessage(ex, strAttribute, "IsXmlUtils", "SetStringAttribute");
			}
		}

		public static void AddStringAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, string strValue)
		{
			XmlAttribute xmlAttribute = null;

			try
			{
				//Check if the passed node is valid
				if (null != xmlNode)
				{
					xmlAttribute = xmlNode.Attributes[strAttribute];
					if (null != xmlAttribute)
					{
						xmlAttribute.Value = strValue;
					}
					else
					{
						// When the attribute is missing it is created and appended, so the Add
						// methods both insert and update. The Set methods only change an attribute
						// that already exists.
						xmlAttribute = doc.CreateAttribute(strAttribute);
						xmlAttribute.Value = strValue;
						xmlNode.Attributes.Append(xmlAttribute);
					}
				}
			}
			catch
			{
				xmlAttribute = doc.CreateAttribute(strAttribute);
				xmlAttribute.Value = strValue;
				xmlNode.Attributes.Append(xmlAttribute);
			}
		}

		public static void AddUInt32Attribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, UInt32 uValue)
		{
			XmlAttribute xmlAttribute = null;

			try
			{
				//Check if the passed node is valid
				if (null != xmlNode)
				{
					xmlAttribute = xmlNode.Attributes[strAttribute];
					if (null != xmlAttribute)
					{
						xmlAttribute.Value = uValue.ToString();
					}
					else
					{
						xmlAttribute = doc.CreateAttribute(strAttribute);
						xmlAttribute.Value = uValue.ToString();
						xmlNode.Attributes.Append(xmlAttribute);
					}
				}
			}
			catch
			{
				xmlAttribute = doc.CreateAttribute(strAttribute);
				xmlAttribute.Value = uValue.ToString();
				xmlNode.Attributes.Append(xmlAttribute);
			}
		}
		
		public static void AddBoolAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, bool bValue)
		{
			string strValue = IsCommon.BoolToString(bValue);
			XmlAttribute xmlAttribute = null;

			try
			{
				//Check if the passed node is valid
				if (null != xmlNode)
				{
					xmlAttribute = xmlNode.Attributes[strAttribute];
					if (null != xmlAttribute)
					{
						xmlAttribute.Value = strValue;
					}
					else
					{
						xmlAttribute = doc.CreateAttribute(strAttribute);
						xmlAttribute.Value = strValue;
						xmlNode.Attributes.Append(xmlAttribute);
					}
				}
			}
			catch
			{
				xmlAttribute = doc.CreateAttribute(strAttribute);
				xmlAttribute.Value = strValue;
				xmlNode.Attributes.Append(xmlAttribute);
			}
		}

		public static void AddIsBoolAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, IsBool bValue)
		{
			string strValue = null;
			XmlAttribute xmlAttribute = null;

			try
			{
				//Check if the passed node is valid
				if (null != xmlNode)
				{
					strValue = bValue.ToString();
					xmlAttribute = xmlNode.Attributes[strAttribute];
					if (null != xmlAttribute)
					{
						xmlAttribute.Value = strValue;
					}
					else
					{
						xmlAttribute = doc.CreateAttribute(strAttribute);
						xmlAttribute.Value = strValue;
						xmlNode.Attributes.Append(xmlAttribute);
					}
				}
			}
			catch
			{
				xmlAttribute = doc.CreateAttribute(strAttribute);
				xmlAttribute.Value = bValue.ToString();
				xmlNode.Attributes.Append(xmlAttribute);
			}
		}

		public static XmlNode SelectSingleNode(XmlDocument doc, XmlNode nodeParent, string xpath, bool bCreate)
		{
			// The whole xpath is tried against nodeParent, or the document when nodeParent is null,
			// first. Only when that finds nothing and bCreate is set is the path walked step by step
			// from there. Without bCreate a missing node returns null.
			XmlNode					xmlNode = (nodeParent ?? doc).SelectSingleNode(xpath);
			string[]				nodes   = null;
			
			if(( null==xmlNode)&&(bCreate))
			{
				char[]				split={'/'};

				if(null==nodeParent)
				{
					nodeParent=doc;
				}

				//split the xpath, link it together while traversing
				//the expression and creating nodes along the way
				nodes = xpath.Split(split, StringSplitOptions.RemoveEmptyEntries);

				for (int i=0;i<nodes.Length;i++)
				{
					if (nodes[i].Length == 0)
					{
						continue;
					}
					// Segments resolve against the node found or created in the previous step, so
					// "a/b" finds or creates b under a, never under the root.
					xmlNode = nodeParent.SelectSingleNode(nodes[i]);
					//can't find the node, go ahead and create one
					if(xmlNode==null)
					{
						xmlNode = doc.CreateElement(nodes[i]);
						nodeParent.AppendChild(xmlNode);
					}
					nodeParent=xmlNode;
				}
			}
			return xmlNode;
		}

		public static XmlNode AddNode(XmlDocument doc, XmlNode nodeParent, string name)
		{
			XmlNode xn = null;

			try
			{
				xn = doc.CreateElement(name);
				// With no parent the element becomes the document's root. A document holds only
				// one root element, so a second such call fails, is reported, and returns the
				// element unattached.
				if (null == nodeParent)
				{
					doc.AppendChild(xn);
				}
				else
				{
					nodeParent.AppendChild(xn);
				}
			}
			catch (System.Exception ex)
			{
				IsCommon.DisplayExceptionMessage(ex, "parentNode = " + ((null == nodeParent)
					? "NULL"
					: nodeParent.Name) + " ; node = " + name, "IsXmlUtils", "AddNode");
			}

			return xn;
		}

		public static XmlNode FindAttribute(XmlNode startNode, string strAttribute)
		{
			try
			{
				// Only direct children of startNode are scanned, not startNode itself or deeper
				// nodes. The inner catch lets the scan move past children it cannot test, and the
				// first match wins.
				for (XmlNode curNode = startNode.FirstChild; null != curNode; curNode = curNode.NextSibling)
				{
					try
					{
						if (null != curNode.Attributes[strAttribute])
						{
							return curNode;
						}
					}
					catch
					{
					}
				}
			}
			catch (System.Exception ex)
			{
				IsCommon.DisplayExceptionMessage(ex, "IsXmlUtils", "FindAttribute");
			}

			return null;
		}

		public static XmlNode FindAttribute(XmlNode startNode, string strAttribute, string strValue)
		{
			try
			{
				for (XmlNode curNode = startNode.FirstChild; null != curNode; curNode = curNode.NextSibling)
				{
					try
					{
						XmlAttribute xmlAttrib = curNode.Attributes[strAttribute];
						// The value comparison ignores case, so "Yes" matches "yes".
						if ((null != xmlAttrib) && (0 == String.Compare(xmlAttrib.Value, strValue, true)))
						{
							return curNode;
						}
					}
					catch
					{
					}
				}
			}
			catch (System.Exception ex)
			{
				IsCommon.DisplayExceptionMessage(ex, "IsXmlUtils", "FindAttribute");
			}

			return null;
		}

		public static XmlDocument LoadDocument(string strFileName)
		{
			string strContent;

			StreamReader sr = null;
			XmlDocument xmlDoc = null;

			IsCommon.WriteLogVerbose("Loading " + strFileName + "...", "IsXmlUtils", "LoadDocument");

			try
			{
				//Create the XML document
				xmlDoc = new XmlDocument();

				//Open the file
				sr = File.OpenText(strFileName);

				//Read the content
				strContent = sr.ReadToEnd();

				//Load the XML document without resolving external entities
				xmlDoc.XmlResolver = null;
				// The resolver is cleared before LoadXml so that DTDs and external entities are
				// not fetched while parsing.
				xmlDoc.LoadXml(strContent);
			}
			catch(XmlException xmlEx)
			{
				IsCommon.DisplayExceptionMessage(xmlEx, "IsXmlUtils", "LoadDocument");
			}
			catch(System.Exception ex)
			{
				IsCommon.DisplayExceptionMessage(ex, "IsXmlUtils", "LoadDocument");
			}
			finally
			{
				//Close the file
				IsFile.CloseFile(sr);
			}

			// After a read or parse failure the caller gets the empty document created above, not
			// null, and the error has already been reported.
			return xmlDoc;
		}

		public static string GetAttributeFromXmlFile(string strXmlFile, string xpath, string attribute)
		{
			try
			{
				XPathDocument doc = new XPathDocument(strXmlFile);
				if (null != doc)
				{
					XPathNodeIterator sel = doc.CreateNavigator().Select(xpath);

					if (true != IsGlobals.SelHasNotMoreElements(sel))
					{
						XPathNavigator sub = IsGlobals.SelGetCurrentElement(sel);
						if (IsGlobals.SubFindAttribute(sub, attribute, String.Empty))
						{
							return IsGlobals.SubGetInnerText(sub);
						}
					}
				}
			}
			catch
			{
			}
			// An empty string covers load failures, bad xpaths and no match alike.
			return String.Empty;
		}

		public static XPathNodeIterator GetXPathNodeIterator(string strXmlFile, string xpath)
		{
			try
			{
				XPathDocument doc = new XPathDocument(strXmlFile);
				if (null != doc)
				{
					return doc.CreateNavigator().Select(xpath);
				}
			}
			catch
			{
			}

			// Null is returned when the file cannot be loaded or the xpath is invalid, so callers
			// must check before iterating.
			return null;
		}

		public static string GetAttributeFromXPath(XPathNavigator nav, string xpath, string attribute)
		{
			string value = String.Empty;

			try
			{
				XPathNodeIterator sel = nav.Select(xpath);

				if (true != IsGlobals.SelHasNotMoreElements(sel))
				{
					XPathNavigator sub = IsGlobals.SelGetCurrentElement(sel);
					if (IsGlobals.SubFindAttribute(sub, attribute, String.Empty))
					{
						value = IsGlobals.SubGetInnerText(sub);
					}
				}
			}
			catch(System.Exception ex)
			{
				IsCommon.DisplayExceptionMessage(ex, "IsXmlUtils", "GetAttributeFromXPath");
			}

			return value;
		}

		public static bool ReadBoolProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
		{
			XmlAttribute xmlProperty;

			try
			{
				//Try to get the property
				xmlProperty = dictAttributes[strProperty];
				if (null != xmlProperty)
				{
					return bool.Parse(xmlProperty.Value);
				}
			}
			catch(System.Exception ex)
			{
				string strError = IsCommon.Get_Tag_ErrorObjectProperty(strObject, strProperty);
				IsCommon.DisplayExceptionMessage(ex, strError, "IsXmlUtils", "ReadBoolProperty");
			}
			// False is returned both when the property is missing and when it cannot be parsed, so
			// the two cases look the same to the caller.
			return false;
		}

		public static string ReadStringProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
		{
			XmlAttribute xmlProperty;

			try
			{
				//Try to get the property
				xmlProperty = dictAttributes[strProperty];
				if (null != xmlProperty)
				{
					return xmlProperty.Value;
				}
			}
			catch(System.Exception ex)
			{
				string strError = IsCommon.Get_Tag_ErrorObjectProperty(strObject, strProperty);
				IsCommon.DisplayExceptionMessage(ex, strError, "IsXmlUtils", "ReadStringProperty");
			}
			// An empty string is returned for a missing property as well as after an error.
			return String.Empty;
		}

		public static uint ReadUInt32Property(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
		{
			XmlAttribute xmlProperty;

			try
			{
				//Try to get the property
				xmlProperty = dictAttributes[strProperty];
				if (null != xmlProperty)
				{
					return UInt32.Parse(xmlProperty.Value);
				}
			}
			catch(System.Exception ex)
			{
				string strError = IsCommon.Get_Tag_ErrorObjectProperty(strObject, strProperty);
				IsCommon.DisplayExceptionMessage(ex, strError, "IsXmlUtils", "ReadUInt32Property");
			}
			// Zero stands for both a missing and an unparsable value.
			return 0;
		}

		public static ushort ReadUInt16Property(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
		{
			XmlAttribute xmlProperty;

			try
			{
				//Try to get the property
				xmlProperty = dictAttributes[strProperty];
				if (null != xmlProperty)
				{
					return ushort.Parse(xmlProperty.Value);
				}
			}
			catch(System.Exception ex)
			{
				string strError = IsCommon.Get_Tag_ErrorObjectProperty(strObject, strProperty);
				IsCommon.DisplayExceptionMessage(ex, strError, "IsXmlUtils", "ReadUInt16Property");
			}
			// Zero stands for both a missing and an unparsable value.
			return 0;
		}

		public static string[] ReadArrayProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty, int minItems)
		{
			ArrayList list = new ArrayList();
			string strIndexedProperty = String.Empty;

			//Read all indexed values
			try
			{
				int index = 0;
				while (true)
				{
					//Get the property name (strProperty[0], ... strProperty[n])
					strIndexedProperty = IsGlobals.Format(IsLanguage.Get_Tag_IndexedProperty(), strProperty, index);

					//Check if that node exists
					if (null != dictAttributes[strIndexedProperty])
					{
						//Well, it's here...
						string strNode = dictAttributes[strIndexedProperty].Value;

						// An entry that is present but empty is dropped without ending the loop,
						// so later items shift down. For example, name[0]="" and name[1]="x" give
						// {"x"}.
						if ((null != strNode) && (strNode.Length > 0))
						{
							//Add it to the list
							list.Add(strNode);
						}
					}
					else
					{
						//No, stop and close this array
						break;
					}

					//Move to the next item
					index++;
				}
			}
			catch(System.Exception ex)
			{
				string strError = IsCommon.Get_Tag_ErrorObjectProperty(strObject, strProperty);
				IsCommon.DisplayExceptionMessage(ex, strError, "IsXmlUtils", "ReadArrayProperty");
			}

			//Create the number of element in the array (either the minimum requested number
			//or more if they exist).
			int nbItems = list.Count;
			// minItems only pads, it never truncates. Two stored values with minItems 5 give a
			// length-5 array whose last three slots are null. Seven stored values with minItems 5
			// give seven entries.
			if (minItems > nbItems)
			{
				nbItems = minItems;
			}
			string[] strValues = new string[nbItems];

			//Put the existing value in the array (the rest is initialized to null)
			list.CopyTo(strValues);

			return strValues;
		}

		public static void WriteArrayProperty(XmlDocument doc, XmlAttributeCollection dictAttributes, string strObject, string strProperty, string[] values)
		{
			string strIndexedProperty = null;

			try
			{
				for (int i = 0; i < values.Length; i++)
				{
					//Get the property name (strProperty[0], ... strProperty[n])
					strIndexedProperty = IsGlobals.Format(IsLanguage.Get_Tag_IndexedProperty(), strProperty, i);

					//Check if that node exists
					if (null == dictAttributes[strIndexedProperty])
					{
						//No, create a new attribute and add it to the dictionary of attributes
						XmlAttribute xmlAttrib = doc.CreateAttribute(strIndexedProperty);
						dictAttributes.Append(xmlAttrib);
					}

					//Set the new value of the indexed property
					dictAttributes[strIndexedProperty].Value = values[i];
				}
			}
			catch(System.Exception ex)
			{
				string strError = IsCommon.Get_Tag_ErrorObjectProperty(strObject, strProperty);
				IsCommon.DisplayExceptionMessage(ex, strError, "IsXmlUtils", "WriteArrayProperty");
			}
		}

		public static void ClearArrayProperty(string[] arr)
		{
			try
			{
				// Each slot is set to an empty string, not null, and the array length is
				// unchanged.
				int nbElements = arr.Length;
				for (int i = 0; i < nbElements; i++)
				{
					arr[i] = String.Empty;
				}
			}
			catch(System.Exception ex)
			{
				IsCommon.DisplayExceptionMessage(ex, "IsXmlUtils", "ClearArrayProperty");
			}
		}

		public static string GetAttribute(XPathNavigator sub, string attribute)
		{
			string value = String.Empty;

			if (true == IsGlobals.SubFindAttribute(sub, attribute, String.Empty))
			{
				value = IsGlobals.SubGetInnerText(sub);
				// After a successful read the navigator is moved back to the parent so the caller
				// stays on the element. When the attribute is not found, the navigator is not
				// moved.
				IsGlobals.SubMoveToParent(sub);
			}

			return value;
		}

		public static string GetNodeInnerText(XmlNode parentNode, string nodeName)
		{
			string value = String.Empty;

			try
			{
				XmlNode node = parentNode.SelectSingleNode(nodeName);
				if (null != node)
				{
					value = node.InnerText;
				}
			}
			catch(System.Exception ex)
			{
				IsCommon.DisplayExceptionMessage(ex, "IsXmlUtils", "GetNodeInnerText");
			}
			return value;
		}

		public static int GetNodeInnerText(XmlNode parentNode, string nodeName, int defaultValue)
		{
			int value = defaultValue;

			try
			{
				XmlNode node = parentNode.SelectSingleNode(nodeName);
				if (null != node)
				{
					// Text that is not an integer is reported and the default is returned.
					value = int.Parse(node.InnerText);
				}
			}
			catch(System.Exception ex)
			{
				IsCommon.DisplayExceptionMessage(ex, "IsXmlUtils", "GetNodeInnerText");
			}
			return value;
		}

		public static bool GetNodeInnerText(XmlNode parentNode, string nodeName, bool defaultValue)
		{
			bool value = defaultValue;

			try
			{
				XmlNode node = parentNode.SelectSingleNode(nodeName);
				if (null != node)
				{
					// Only text that bool.Parse accepts changes the result. Any other text is
					// reported and the default is returned.
					value = bool.Parse(node.InnerText);
				}
			}
			catch(System.Exception ex)
			{
				IsCommon.DisplayExceptionMessage(ex, "IsXmlUtils", "GetNodeInnerText");
			}
			return value;
		}

		public static bool HasBOM(string xml, out Encoding encoding)
		{
			byte[] bytes;

			//Initialize the result value
			bool bResult = false;
			// When no mark matches, the method returns false and encoding stays Encoding.Default.
			encoding = Encoding.Default;

			//Get the bytes of the string
			bytes = StringEncoding.DefaultEncoding.GetBytes(xml);
			
			//Try to get the byte order mark of the encoding that has created the string
			if (bytes.Length >= 3
				&& 239 == bytes[0]
				&& 187 == bytes[1]
				&& 191 == bytes[2])
			{
				encoding = Encoding.UTF8;
				bResult = true;
			}
			else if (bytes.Length >= 2
				&& 255 == bytes[0]
				&& 254 == bytes[1])
			{
				encoding = Encoding.Unicode;
				bResult = true;
			}
			else if (bytes.Length >= 2
				&& 254 == bytes[0]
				&& 255 == bytes[1])
			{
				encoding = Encoding.BigEndianUnicode;
				bResult = true;
			}
			else if (bytes.Length >= 4
				&& ((0 == bytes[0]) && (0 == bytes[1]))
				&& ((254 == bytes[2]) && (255 == bytes[3])))
			{
				encoding = new UTF32Encoding(true, true);
				bResult = true;
			}
			
			return bResult;
		}

		/// <summary>
		/// Replace low-order character sets for printable characters. This make it XmlDocument compatible.
		/// </summary>
		/// <param name="tmp">The parsing input</param>
		/// <returns>The parsing output</returns>
		public static string ReplaceLowOrderASCIICharacters(string tmp)
		{
			int i;
			string str = tmp;
			char c;

			StringBuilder strBuilder = new StringBuilder("");

			for (i = 0; i < str.Length; i++)
			{
				c = str[i];

				//Remove all the characters that are not displayable, 
				//because the XmlDocument can't handle them (can't find this Xml character "\x11").
				if (' ' <= c)			//Take all characters including space and above (strings - and thus object names)
				{
					strBuilder.Append(c);
					continue;
				}
				if ('\n' == c)			//The Xml character "\n")
				{
					strBuilder.Append(c);
					continue;
				}
				if ('\r' == c)			//The Xml character "\r"
				{
					strBuilder.Append(c);
					continue;
				}
				if ('\t' == c)			//The Xml character "\t"
				{
					strBuilder.Append(c);
					continue;
				}
			}

			return strBuilder.ToString();
		}
	}
}
