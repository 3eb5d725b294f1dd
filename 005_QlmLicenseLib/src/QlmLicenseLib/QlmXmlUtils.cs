/*
 * Static helpers read, write and find values in XML held as System.Xml DOM nodes, as XPath
 * navigators over files, or as DataSets parsed from strings. Most getters and readers catch their
 * own exceptions and return a caller-supplied default, an empty string, zero, false or null, so
 * callers must treat those results as "absent or unreadable". Set methods change only attributes
 * that already exist, while Add methods create a missing attribute through the owning XmlDocument.
 * The node-value readers are layered: the int and bool versions go through GetStringNodeValue,
 * which goes through GetNodeInnerText.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Xml;
using System.Data;

namespace QlmLicenseLib
{
	public class QlmXmlUtils
	{
		private const string _strModuleName = "QlmXmlUtils";

		public const string INSTANCE_SEPARATOR = "__";

		public QlmXmlUtils()
		{
		}

		/// <summary>
		/// Returns the attribute's text, or strDefault when the node is null or lacks the
		/// attribute; an empty value is returned as is, unlike the typed getters below, which keep
		/// the default for empty text.
		/// </summary>
		public static string GetStringAttribute(
			XmlNode xmlNode,
			string strAttribute,
			string strDefault)
		{
			string strValue = strDefault;
			try
			{
				if ((xmlNode != null) && (xmlNode.Attributes[strAttribute] != null))
				{
					strValue = xmlNode.Attributes[strAttribute].Value;
				}
			}
			catch (Exception)
			{
			}
			return strValue;
		}

		/// <summary>
		/// Parses with bool.Parse, so only "True" or "False" in any letter case is accepted; an
		/// empty value, a missing attribute or text such as "1" or "yes" leaves bDefault, the last
		/// because the FormatException is swallowed.
		/// </summary>
		public static bool GetBoolAttribute(
			XmlNode xmlNode,
			string strAttribute,
			bool bDefault)
		{
			string strValue;
			bool bValue = bDefault;
			try
			{
				if ((xmlNode != null) && (xmlNode.Attributes[strAttribute] != null))
				{
					strValue = xmlNode.Attributes[strAttribute].Value;
					if (strValue.Length > 0)
					{
						bValue = bool.Parse(strValue);
					}
				}
			}
			catch (Exception) { }
			return bValue;
		}

		/// <summary>
		/// Same steps and results as GetBoolAttribute.
		/// </summary>
		public static bool GetIsBoolAttribute(
			XmlNode xmlNode,
			string strAttribute,
			bool bDefault)
		{
			string strValue;
			bool bValue = bDefault;
			try
			{
				if ((xmlNode != null) && (xmlNode.Attributes[strAttribute] != null))
				{
					strValue = xmlNode.Attributes[strAttribute].Value;
					if (strValue.Length > 0)
					{
						bValue = bool.Parse(strValue);
					}
				}
			}
			catch (Exception) { }
			return bValue;
		}

		/// <summary>
		/// A uint.Parse failure (e.g. "-1", "4294967296" or "12a") is swallowed and nDefault
		/// returned; "" keeps the default without a parse attempt.
		/// </summary>
		public static uint GetUInt32Attribute(
			XmlNode xmlNode,
			string strAttribute,
			uint nDefault)
		{
			string strValue;
			uint nValue = nDefault;
			try
			{
				if ((xmlNode != null) && (xmlNode.Attributes[strAttribute] != null))
				{
					strValue = xmlNode.Attributes[strAttribute].Value;
					if (strValue.Length > 0)
					{
						nValue = uint.Parse(strValue);
					}
				}
			}
			catch (Exception) { }
			return nValue;
		}

		/// <summary>
		/// Same pattern with int.Parse; for "2147483648" the OverflowException is caught and
		/// nDefault comes back.
		/// </summary>
		public static int GetInt32Attribute(
			XmlNode xmlNode,
			string strAttribute,
			int nDefault)
		{
			string strValue;
			int nValue = nDefault;
			try
			{
				if ((xmlNode != null) && (xmlNode.Attributes[strAttribute] != null))
				{
					strValue = xmlNode.Attributes[strAttribute].Value;
					if (strValue.Length > 0)
					{
						nValue = int.Parse(strValue);
					}
				}
			}
			catch (Exception) { }
			return nValue;
		}

		/// <summary>
		/// Updates only an attribute that already exists; when it is missing nothing is added, so
		/// AddBoolAttribute is needed to create it. The value is written as bool.ToString(), "True"
		/// or "False", which GetBoolAttribute parses back.
		/// </summary>
		public static void SetBoolAttribute(
			XmlNode xmlNode,
			string strAttribute,
			bool bValue)
		{
			XmlAttribute attributeXml;
			bool bFound;
			string strValue;
			try
			{
				if (xmlNode != null)
				{
					attributeXml = xmlNode.Attributes[strAttribute];
					bFound = attributeXml != null;
					strValue = bValue.ToString();

					if (bFound)
					{
						attributeXml.Value = strValue;
					}
				}
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Same update-only rule as SetBoolAttribute, writing the decimal text of nValue.
		/// </summary>
		public static void SetUInt32Attribute(
			XmlNode xmlNode,
			string strAttribute,
			uint nValue)
		{
			XmlAttribute attributeXml;
			bool bFound;
			string strValue;
			try
			{
				if (xmlNode != null)
				{
					attributeXml = xmlNode.Attributes[strAttribute];
					bFound = attributeXml != null;
					strValue = nValue.ToString();

					if (bFound)
					{
						attributeXml.Value = strValue;
					}
				}
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Same update-only rule; a missing attribute is not created.
		/// </summary>
		public static void SetStringAttribute(
			XmlNode xmlNode,
			string strAttribute,
			string strValue)
		{
			XmlAttribute attributeXml;
			bool bFound;

			try
			{
				if (xmlNode != null)
				{
					attributeXml = xmlNode.Attributes[strAttribute];
					bFound = attributeXml != null;

					if (bFound)
					{
						attributeXml.Value = strValue;
					}
				}
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Creates the attribute through doc when the node lacks it, since an XmlAttribute must be
		/// created by the document that will own it; doc should therefore be xmlNode's owner
		/// document. A null xmlNode changes nothing.
		/// </summary>
		public static void AddStringAttribute(
			XmlDocument doc,
			XmlNode xmlNode,
			string strAttribute,
			string strValue)
		{
			XmlAttribute attributeXml;
			bool bFound;
			XmlAttribute xa;

			try
			{
				if (xmlNode != null)
				{
					attributeXml = xmlNode.Attributes[strAttribute];
					bFound = attributeXml != null;

					if (bFound)
					{
						attributeXml.Value = strValue;
					}
					else 
					{
						xa = doc.CreateAttribute(strAttribute);
						xa.Value = strValue;

						xmlNode.Attributes.Append(xa);
					}
				}
			}
			catch
			{
				xa = doc.CreateAttribute(strAttribute);
				xa.Value = strValue;

				xmlNode.Attributes.Append(xa);
			}
		}

		/// <summary>
		/// Same as AddStringAttribute, storing the number as its decimal text.
		/// </summary>
		public static void AddUInt32Attribute(
			XmlDocument doc,
			XmlNode xmlNode,
			string strAttribute,
			uint uValue)
		{
			XmlAttribute attributeXml;
			bool bFound;
			XmlAttribute xa;

			try
			{
				if (xmlNode != null)
				{
					attributeXml = xmlNode.Attributes[strAttribute];
					bFound = attributeXml != null;

					if (bFound)
					{
						attributeXml.Value = uValue.ToString();
					}
					else
					{
						xa = doc.CreateAttribute(strAttribute);
						xa.Value = uValue.ToString();

						xmlNode.Attributes.Append(xa);
					}
				}
			}
			catch
			{
				xa = doc.CreateAttribute(strAttribute);
				xa.Value = uValue.ToString();

				xmlNode.Attributes.Append(xa);
			}
		}

		/// <summary>
		/// Same as AddStringAttribute, storing "True" or "False".
		/// </summary>
		public static void AddBoolAttribute(
			XmlDocument doc,
			XmlNode xmlNode,
			string strAttribute,
			bool bValue)
		{
			XmlAttribute attributeXml;
			bool bFound;
			XmlAttribute xa;

			try
			{
				if (xmlNode != null)
				{
					attributeXml = xmlNode.Attributes[strAttribute];
					bFound = attributeXml != null;

					if (bFound)
					{
						attributeXml.Value = bValue.ToString();
					}
					else
					{
						xa = doc.CreateAttribute(strAttribute);
						xa.Value = bValue.ToString();

						xmlNode.Attributes.Append(xa);
					}
				}
			}
			catch
			{
				xa = doc.CreateAttribute(strAttribute);
				xa.Value = bValue.ToString();

				xmlNode.Attributes.Append(xa);
			}
		}

		/// <summary>
		/// Only when the document-level lookup finds nothing and bCreate is true is the path built.
		/// It is split on '/' and walked one segment at a time from nodeParent, or from doc when
		/// nodeParent is null, reusing an existing child of that name and appending a new element
		/// otherwise. For "Config/Keys/Key" where only Config exists, the walk finds Config,
		/// creates Keys under it, creates Key under Keys and returns Key.
		/// </summary>
		public static XmlNode SelectSingleNode(
			XmlDocument doc,
			XmlNode nodeParent,
			string xpath,
			bool bCreate)
		{
			XmlNode nodeSingle = null;
			bool bMissing;
			bool bChild;
			string[] tags = null;
			char[] sep = 
			{
				'/'
			};

			// This lookup ignores nodeParent, so a relative xpath is resolved from the document
			// node here but from nodeParent in the creation loop below.
			nodeSingle = doc.SelectSingleNode(xpath);
			bMissing = (nodeSingle == null) & bCreate;
			if (bMissing)
			{
				// Each segment becomes an element name, so the path may hold only plain names; a
				// predicate or attribute step makes CreateElement throw.
				tags = xpath.Split(sep, StringSplitOptions.RemoveEmptyEntries);
				if (nodeParent == null)
				{
					nodeParent = doc;
				}
				for (int i = 0; i < tags.Length; i++)
				{
					nodeSingle = nodeParent.SelectSingleNode(
						tags[i]);
					bChild = nodeSingle == null;
					if (bChild)
					{
						nodeSingle = doc.CreateElement(
							tags[i]);
						nodeParent.AppendChild(
							nodeSingle);
					}
					// Descend so the next segment is looked up under the node just found or
					// created.
					nodeParent = nodeSingle;
				}
			}
			// Null when the document lookup fails and bCreate is false.
			return nodeSingle;
		}

		/// <summary>
		/// A failure in CreateElement, for example an invalid name, yields null; if only
		/// AppendChild fails, such as for a null parent, the detached element is still returned.
		/// </summary>
		public static XmlNode AddNode(
			XmlDocument doc,
			XmlNode nodeParent,
			string name)
		{
			XmlNode item = null;

			try
			{
				item = doc.CreateElement(
					name);
				nodeParent.AppendChild(item);
			}
			catch (Exception) { }
			return item;
		}

		/// <summary>
		/// Searches the ancestors of startNode, starting at its parent and never startNode itself,
		/// for the nearest one carrying strAttribute with any value. The document node has no
		/// attribute collection, so reaching it throws inside the inner try, which is swallowed,
		/// and the walk ends when ParentNode becomes null. Returns null when no ancestor matches or
		/// startNode is null.
		/// </summary>
		public static XmlNode FindAttribute(
			XmlNode startNode,
			string strAttribute)
		{
			XmlNode xmlNode;
			XmlNode xmlTarget = null;
			XmlAttribute attributeXml;
			bool bFound;

			try
			{
				xmlNode = startNode.ParentNode;
				while (xmlNode != null)
				{
					try
					{
						attributeXml = xmlNode.Attributes[strAttribute];
						if (attributeXml != null)
						{
							bFound = attributeXml != null;
							if (bFound)
							{
								xmlTarget = xmlNode;
								break;
							}
						}
					}
					catch { }
					xmlNode = xmlNode.ParentNode;
				}
			}
			catch (Exception)
			{
				xmlTarget = null;
			}
			return xmlTarget;
		}

		/// <summary>
		/// Same ancestor walk, but the value must also equal strValue ignoring case, so "Main"
		/// matches "MAIN"; ancestors with another value are skipped and the search continues
		/// upward.
		/// </summary>
		public static XmlNode FindAttribute(
			XmlNode startNode,
			string strAttribute,
			string strValue)
		{
			XmlNode xmlNode;
			XmlNode xmlTarget = null;
			XmlAttribute attributeXml;
			bool bFound;

			try
			{
				xmlNode = startNode.ParentNode;
				while (xmlNode != null)
				{
					try
					{
						attributeXml = xmlNode.Attributes[strAttribute];
						if (attributeXml != null)
						{
							bFound = string.Compare(
								attributeXml.Value,
								strValue,
								true) == 0;
							if (bFound)
							{
								xmlTarget = xmlNode;
								break;
							}
						}
					}
					catch {}
					xmlNode = xmlNode.ParentNode;
				}
			}
			catch (Exception)
			{
				xmlTarget = null;
			}
			return xmlTarget;
		}

		/// <summary>
		/// Reads the whole file into a string and parses it with LoadXml; a null XmlResolver stops
		/// the parser from fetching external resources such as a referenced DTD. Read and parse
		/// errors are swallowed and the XmlDocument is still returned rather than null, so callers
		/// should check DocumentElement. The reader is closed after the try whether or not loading
		/// succeeded.
		/// </summary>
		public static XmlDocument LoadDocument(
			string strFileName)
		{
			StreamReader fileReader = null;
			XmlDocument xmlDoc = null;
			string strXml;

			try
			{
				xmlDoc = new XmlDocument();
				xmlDoc.XmlResolver = null;
				fileReader = new StreamReader(
					strFileName);
				strXml = fileReader.ReadToEnd();
				xmlDoc.LoadXml(strXml);
			}
			catch (XmlException) { }
			catch (Exception) { }

			if (fileReader != null)
			{
				fileReader.Close();
			}

			return xmlDoc;
		}

		/// <summary>
		/// Evaluates xpath over the file and reads attribute, in the empty namespace, from the
		/// first match only. Returns string.Empty when the file cannot be loaded, nothing matches
		/// or the attribute is absent, so an empty attribute is indistinguishable from a missing
		/// one.
		/// </summary>
		public static string GetAttributeFromXmlFile(
			string strXmlFile, 
			string xpath,
			string attribute
			)
		{
			System.Xml.XPath.XPathDocument doc;
			System.Xml.XPath.XPathNavigator nav;
			System.Xml.XPath.XPathNodeIterator itr;
			System.Xml.XPath.XPathNavigator sub;
			string strTarget = string.Empty;

			try
			{
				doc = new System.Xml.XPath.XPathDocument(
					strXmlFile);
				if (doc != null)
				{
					nav = doc.CreateNavigator();
					itr = nav.Select(
						xpath);
					if (itr.MoveNext())
					{
						sub = itr.Current;
						// If the attribute is absent, strTarget is left as it is.
						if (sub.MoveToAttribute(
							attribute,
							string.Empty))
							strTarget = sub.Value;
					}
				}
			}
			catch {}
			return strTarget;
		}

		/// <summary>
		/// The iterator starts before the first match, so the caller must call MoveNext; null when
		/// the file cannot be loaded or the expression is invalid.
		/// </summary>
		public static System.Xml.XPath.XPathNodeIterator GetXPathNodeIterator(
			string strXmlFile, 
			string xpath
			)
		{
			System.Xml.XPath.XPathDocument doc;
			System.Xml.XPath.XPathNavigator nav;
			System.Xml.XPath.XPathNodeIterator itr = null;

			try
			{
				doc = new System.Xml.XPath.XPathDocument(
					strXmlFile);
				if (doc != null)
				{
					nav = doc.CreateNavigator();
					itr = nav.Select(
						xpath);
				}
			}
			catch {}
			return itr;
		}

		/// <summary>
		/// Same first-match read as GetAttributeFromXmlFile, but against an existing navigator;
		/// Select leaves nav itself where it was.
		/// </summary>
		public static string GetAttributeFromXPath(
			System.Xml.XPath.XPathNavigator nav,
			string xpath,
			string attribute
			)
		{
			System.Xml.XPath.XPathNavigator sub;
			System.Xml.XPath.XPathNodeIterator itr;
			string strTarget = string.Empty;

			try
			{
				itr = nav.Select(xpath);
				if (itr.MoveNext())
				{
					sub = itr.Current;
					if (sub.MoveToAttribute(
						attribute,
						string.Empty))
						strTarget = sub.Value;
				}
			}
			catch {}
			return strTarget;
		}

		/// <summary>
		/// Returns false when the attribute is missing or its value is not "True" or "False" in
		/// some letter case; unlike GetBoolAttribute there is no caller-supplied default.
		/// </summary>
		public static bool ReadBoolProperty(
			XmlAttributeCollection dictAttributes,
			string strObject,
			string strProperty)
		{
			XmlAttribute attribute;
			string strValue;
			bool bValue;

			try
			{
				attribute = dictAttributes[strProperty];
				if (attribute != null)
				{
					strValue = attribute.Value;

					bValue = bool.Parse(
						strValue);
				}
				else
				{
					bValue = false;
				}
			}
			catch (Exception bye)
			{
				bValue = false;
			}
			return bValue;
		}

		/// <summary>
		/// Returns the attribute value, or string.Empty when it is missing or the collection is
		/// null.
		/// </summary>
		public static string ReadStringProperty(
			XmlAttributeCollection dictAttributes,
			string strObject,
			string strProperty)
		{
			XmlAttribute attribute;
			string strValue;

			try
			{
				attribute = dictAttributes[strProperty];
				if (attribute != null)
				{
					strValue = attribute.Value;
				}
				else
				{
					strValue = String.Empty;
				}
			}
			catch (Exception bye)
			{
				strValue = String.Empty;
			}
			return strValue;
		}

		/// <summary>
		/// Returns 0 for a missing attribute and for text uint.Parse rejects, so a stored "0" and a
		/// bad value read the same.
		/// </summary>
		public static uint ReadUInt32Property(
			XmlAttributeCollection dictAttributes,
			string strObject,
			string strProperty)
		{
			XmlAttribute attribute;
			string strValue;
			uint nValue;

			try
			{
				attribute = dictAttributes[strProperty];
				if (attribute != null)
				{
					strValue = attribute.Value;

					nValue = uint.Parse(
						strValue);
				}
				else
				{
					nValue = 0;
				}
			}
			catch (Exception goblin)
			{
				nValue = 0;
			}
			return nValue;
		}

		/// <summary>
		/// Same as ReadUInt32Property with ushort.Parse; a value above 65535, such as "70000",
		/// overflows and yields 0.
		/// </summary>
		public static ushort ReadUInt16Property(
			XmlAttributeCollection dictAttributes,
			string strObject,
			string strProperty)
		{
			XmlAttribute attribute;
			string strValue;
			ushort nValue;

			try
			{
				attribute = dictAttributes[strProperty];
				if (attribute != null)
				{
					strValue = attribute.Value;

					nValue = ushort.Parse(
						strValue);
				}
				else
				{
					nValue = 0;
				}
			}
			catch (Exception goblin)
			{
				nValue = 0;
			}
			return nValue;
		}

		/// <summary>
		/// Reads a series of attributes whose names are formatted from two StringResourceLookup.kol
		/// strings, strProperty and an index from 0. Reading stops at the first missing index;
		/// empty values are skipped yet still advance the index, leaving no gap in the result. When
		/// minItems exceeds the count found, the array is padded with nulls: two values and
		/// minItems 4 give a length-4 array whose last two items are null.
		/// </summary>
		public static string[] ReadArrayProperty(
			XmlAttributeCollection dictAttributes,
			string strObject,
			string strProperty,
			int minItems)
		{
			ArrayList list = new ArrayList();
			string strXpath = string.Empty;
			bool bExists;
			int nTotal;
			string[] arrReturnValues;
			string strValue;
			int nIndex;

			try
			{
				nIndex = 0;
				while (true)
				{
					strXpath = string.Format(
						StringResourceLookup.kol(48190),
						strProperty,
						StringResourceLookup.kol(49034),
						nIndex);
					strValue = string.Empty;
					// A null dictAttributes throws here and the catch ends the loop, giving an
					// empty array or minItems null entries.
					bExists = dictAttributes[strXpath] != null;
					if (!bExists)
					{
						break;
					}
					strValue = dictAttributes[strXpath].Value;
					if (strValue == null)
					{
						break;
					}
					if (strValue.Length > 0)
					{
						list.Add(
							strValue);
					}
					nIndex++;
				}
			}
			catch (Exception)
			{
			}
			nTotal = list.Count;
			if ((minItems > -1) && (minItems > nTotal))
			{
				nTotal = minItems;
			}
			arrReturnValues = new string[nTotal];
			list.CopyTo(arrReturnValues);
			return arrReturnValues;
		}

		/// <summary>
		/// Writes values[i] to the attribute named for index i, creating missing ones through doc,
		/// so doc must own the element that dictAttributes belongs to. Attributes with indices at
		/// or beyond values.Length are left untouched. A failure at any index stops the loop,
		/// keeping the values already written.
		/// </summary>
		public static void WriteArrayProperty(
			XmlDocument doc,
			XmlAttributeCollection dictAttributes,
			string strObject,
			string strProperty,
			string[] values)
		{
			int nIndex;
			string strXpath;
			bool bMissing;
			XmlAttribute attribute;

			try
			{
				for (nIndex = 0; nIndex < values.Length; nIndex++)
				{
					strXpath = string.Format(
						StringResourceLookup.kol(47571),
						strProperty,
						StringResourceLookup.kol(47052),
						nIndex);
					bMissing = dictAttributes[strXpath] == null;
					if (bMissing)
					{
						attribute = doc.CreateAttribute(strXpath);
						dictAttributes.Append(attribute);
					}
					// Indexing again after Append works because the collection now holds the new
					// attribute under that name.
					dictAttributes[strXpath].Value = values[nIndex];
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Overwrites every element with string.Empty in place, keeping the length; a null array is
		/// ignored.
		/// </summary>
		public static void ClearArrayProperty(
			string[] arr)
		{
			int nItem;
			int nMax;

			try
			{
				nMax = arr.Length;
				for (nItem = 0; nItem < nMax; nItem++)
				{
					arr[nItem] = string.Empty;
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Moves sub onto the attribute and, if found, back to its element, so the navigator ends
		/// where it started; when the attribute is missing sub stays put and string.Empty is
		/// returned. There is no exception handling, so a null sub throws.
		/// </summary>
		public static string GetAttribute(
			System.Xml.XPath.XPathNavigator sub,
			string attribute
			)
		{
			string strAttribute = string.Empty;
			bool bOk;

			bOk = sub.MoveToAttribute(
				attribute,
				string.Empty);
			if (bOk)
			{
				strAttribute = sub.Value;
				sub.MoveToParent();
			}
			return strAttribute;
		}

		/// <summary>
		/// Returns the concatenated text of the first node matching nodeName under parentNode, or
		/// string.Empty when nothing matches, parentNode is null or the expression is invalid.
		/// </summary>
		public static string GetNodeInnerText(
			XmlNode parentNode,
			string nodeName)
		{
			string value = String.Empty;
			XmlNode node;

			try
			{
				node = parentNode.SelectSingleNode(
					nodeName);
				if (node != null)
				{
					value = node.InnerText;
				}
			}
			catch (Exception) { }
			return value;
		}

		/// <summary>
		/// For "&lt;Count&gt;12&lt;/Count&gt;" with tag "Count" the result is 12, while empty text,
		/// "twelve" or an out-of-range number returns defaultVal.
		/// </summary>
		public static int GetIntNodeValue(
			XmlNode parentNode,
			string tag,
			int defaultVal)
		{
			int val = defaultVal;
			string strValue;
			bool bValid;

			strValue = QlmXmlUtils.GetStringNodeValue(
				parentNode,
				tag,
				string.Empty);
			bValid = !string.IsNullOrEmpty(
				strValue);
			if (bValid)
			{
				try
				{
					val = Convert.ToInt32(strValue);
				}
				catch { }
			}
			return val;
		}

		/// <summary>
		/// Same flow with bool.Parse; text other than a true/false literal leaves defaultVal.
		/// </summary>
		public static bool GetBoolNodeValue(
			XmlNode parentNode,
			string tag,
			bool defaultVal)
		{
			bool val = defaultVal;
			string strValue;
			bool bValid;

			strValue = QlmXmlUtils.GetStringNodeValue(
				parentNode,
				tag,
				string.Empty);
			bValid = !string.IsNullOrEmpty(
				strValue);
			if (bValid)
			{
				try
				{
					val = bool.Parse(
						strValue);
				}
				catch { }
			}
			return val;
		}

		/// <summary>
		/// Turns the empty-string result of GetNodeInnerText into defaultVal, so an element that
		/// exists but has no text also yields the default.
		/// </summary>
		public static string GetStringNodeValue(
			XmlNode parentNode,
			string tag,
			string defaultVal)
		{
			string val = defaultVal;
			string strValue;
			bool bValid;

			strValue = QlmXmlUtils.GetNodeInnerText(
				parentNode,
				tag);
			bValid = !string.IsNullOrEmpty(
				strValue);
			if (bValid)
			{
				val = strValue;
			}
			return val;
		}

		/// <summary>
		/// Private instance counterpart of GetNodeInnerText with no exception handling; a null
		/// xmlNode or an invalid name throws to the caller.
		/// </summary>
		private string GetInnerText(
			System.Xml.XmlNode xmlNode,
			string name)
		{
			string strValue = string.Empty;
			XmlNode node;
			bool bFound;

			node = xmlNode.SelectSingleNode(name);
			bFound = node != null;
			if (bFound)
			{
				strValue = node.InnerText;
			}
			return strValue;
		}

		/// <summary>
		/// Encodes the string as UTF-8 and compares its leading bytes with known byte-order marks,
		/// setting encoding to the match and returning true; otherwise encoding is Encoding.Default
		/// and the result is false. Tests run in a fixed order and stop at the first match, so the
		/// UTF-7 test comes first and the two-byte UTF-16 marks are tried before the four-byte
		/// UTF-32 one.
		/// </summary>
		public static bool HasBOM(
			string xml,
			out Encoding encoding)
		{
			byte[] bAdjusted;
			bool bFound;
			bool bBOM = false;

			/*
				00 00 FE FF UTF-32, big-endian 
				FF FE 00 00 UTF-32, little-endian 
				FE FF UTF-16, big-endian 
				FF FE UTF-16, little-endian 
				EF BB BF UTF-8 
			 */
			bAdjusted = Encoding.UTF8.GetBytes(
				xml);
			// Short input is padded with zeros so the checks below can read four bytes.
			if (bAdjusted.Length < 4)
			{
				Array.Resize(ref bAdjusted, 4);
			}
			encoding = Encoding.Default;
			if (bAdjusted[0] == 43 && bAdjusted[1] == 47 && bAdjusted[2] == 118)
			{
				encoding = Encoding.UTF7;
				bBOM = true;	
			}
			else
			{
				// A string whose first character is U+FEFF encodes to EF BB BF, so it lands here
				// and reports UTF-8.
				bFound = (bAdjusted[0] == 0xEF && bAdjusted[1] == 0xBB && bAdjusted[2] == 0xBF);
				if (bFound)
				{
					encoding = Encoding.UTF8;
					bBOM = true;
				}
				else
				{
					bFound = (bAdjusted[0] == 0xFF && bAdjusted[1] == 0xFE);
					if (bFound)
					{
						encoding = Encoding.Unicode;
						bBOM = true;
					}
					else
					{
						bFound = (bAdjusted[0] == 0xFE && bAdjusted[1] == 0xFF);
						if (bFound)
						{
							encoding = Encoding.BigEndianUnicode;
							bBOM = true;
						}
						else
						{
							bFound = (
								(bAdjusted[0] == 0x00) &&
								(bAdjusted[1] == 0x00) &&
								(bAdjusted[2] == 0xFE) &&
								(bAdjusted[3] == 0xFF));
							if (bFound)
							{
								encoding = Encoding.UTF32;
								bBOM = true;
							}
						}
					}
				}
			}
			return bBOM;
		}

		public static string RemoveBOM(
			string xml)
		{
			string str = string.Empty;
			char[] charsToTrim = { '\uFEFF', '\u200B' };

			if (!string.IsNullOrEmpty(xml))
			{
				str = xml.Trim(
					charsToTrim);
			}
			return str;
		}

		/// <summary>
		/// Parses xmlContent as an element-level fragment with external resolution off, reading an
		/// inline schema first and then the data from the same reader. An empty string skips both
		/// reads and returns an empty DataSet named NewDataSet.
		/// </summary>
		public static DataSet LoadDataSetFromXml1(
			string xmlContent,
			bool unused
			)
		{
			DataSet ds;
			System.Xml.XmlTextReader reader;
			bool bExists;

			ds = new DataSet("NewDataSet");
			reader = new System.Xml.XmlTextReader(
				xmlContent,
				XmlNodeType.Element,
				null);
			reader.XmlResolver = null;
			bExists = xmlContent.Length > 0;
			if (bExists)
			{
				ds.ReadXmlSchema(
					reader);
				ds.ReadXml(
					reader);
			}

			return ds;
		}

		/// <summary>
		/// Loads data, not just the schema, by passing false to the two-argument overload.
		/// </summary>
		public static DataSet LoadDataSetFromXml(
			string xmlContent)
		{
			DataSet ds;

			ds = QlmXmlUtils.LoadDataSetFromXml(
				xmlContent,
				false);
			return ds;
		}

		/// <summary>
		/// Returns null for null or empty input. Otherwise it parses with reader settings from
		/// XmlUtils, first in XmlReadMode.Fragment; if that yields no tables, it parses again with
		/// a fresh reader in XmlReadMode.Auto, which can infer a schema. With loadSchemaOnly set,
		/// both passes call ReadXmlSchema instead. Each reader is closed in a finally block, and
		/// read exceptions reach the caller.
		/// </summary>
		public static DataSet LoadDataSetFromXml(
			string xmlContent,
			bool loadSchemaOnly)
		{
			DataSet ds;
			XmlReader sr;
			XmlReaderSettings xRdrSettings;

			ds = null;
			if (!string.IsNullOrEmpty(xmlContent))
			{
				ds = new DataSet("NewDataSet");
				xRdrSettings = XmlUtils.CreateXmlReaderSettings();
				XmlUtils.SetValidationType(
					xRdrSettings,
					false);
				XmlUtils.SetIgnoreComments(
					xRdrSettings,
					false);

				sr = XmlReader.Create(
					new StringReader(
						xmlContent),
					xRdrSettings);
				try
				{
					if (xmlContent.Length > 0)
					{
						if (!loadSchemaOnly)
						{
							// MoveToContent skips the declaration, whitespace and comments so
							// reading starts at the root element.
							sr.MoveToContent();
							ds.ReadXml(sr, XmlReadMode.Fragment);
						}
						else
						{
							ds.ReadXmlSchema(sr);
						}
					}
				}
				finally
				{
					if (sr != null)
					{
						sr.Close();
					}
				}
				// A new reader is created because the first has been consumed and closed.
				if ((ds.Tables == null) || (ds.Tables.Count == 0))
				{
					sr = XmlReader.Create(
						new StringReader(
							xmlContent),
						xRdrSettings);
					try
					{
						if (xmlContent.Length > 0)
						{
							if (!loadSchemaOnly)
							{
								sr.MoveToContent();
								ds.ReadXml(sr, XmlReadMode.Auto);
							}
							else
							{
								ds.ReadXmlSchema(sr);
							}
						}
					}
					finally
					{
						if (sr != null)
						{
							sr.Close();
						}
					}
				}
			}
			return ds;
		}

	}
}
