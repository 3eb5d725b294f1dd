/*
 * Static helpers for reading and writing attributes and child-element text on XmlNode trees and
 * XPath navigators, and for loading an XmlDocument or DataSet from a file or string. Most readers
 * swallow exceptions and fall back to a caller-supplied default, an empty string or zero, so
 * callers cannot tell a missing value from an unparsable one. The Set* methods only change
 * attributes that already exist, while the Add* methods create missing ones through the owning
 * XmlDocument. Array properties are stored as numbered attributes (property name, separator,
 * index), written by WriteArrayProperty and read back by ReadArrayProperty up to the first missing
 * index.
 */
#region Namespaces

using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Collections;
using System.Text;
using System.Data;

#endregion

namespace QlmLicenseLib
{
    /// <summary>
    /// Helper methods for reading and writing XML attributes, nodes and data sets.
    /// </summary>
    public class QlmXmlUtils
    {
        private const string ClassName = "QlmXmlUtils";
        /// <summary>
        /// Joins a property name to an index in array attribute names, e.g. "Items" gives
        /// "Items__0", "Items__1" and so on.
        /// </summary>
        public const string INSTANCE_SEPARATOR = "__";

        // constructors
        public QlmXmlUtils()
        {
        }


        /// <summary>
        /// Returns strDefault only when the node is null or the attribute is absent; a present but
        /// empty attribute returns "". Nodes whose Attributes collection is null, such as text
        /// nodes, throw inside the try, and the default is returned.
        /// </summary>
        public static string GetStringAttribute(System.Xml.XmlNode xmlNode, string strAttribute, string strDefault)
        {
            string strValue = strDefault;

            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        strValue = xmlNode.Attributes[strAttribute].Value;
                    }
                }
            }
            catch (Exception)
            {
            }// end catch

            return strValue;
        } // end GetStringAttribute


        /// <summary>
        /// An empty attribute keeps the default. Convert.ToBoolean accepts only "true" or "false"
        /// in any case, so a value like "1" or "yes" throws FormatException, which is caught, and
        /// bDefault comes back.
        /// </summary>
        public static bool GetBoolAttribute(System.Xml.XmlNode xmlNode, string strAttribute, bool bDefault)
        {
            string strValue = null;
            bool bValue = bDefault;

            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        strValue = xmlNode.Attributes[strAttribute].Value;
                        if (strValue.Length > 0)
                        {
                            bValue = Convert.ToBoolean(strValue);
                        }
                    }
                }
            }
            catch (Exception)
            {
            } // end catch

            return bValue;
        } // end GetBoolAttribute


        /// <summary>
        /// Follows the same steps as GetBoolAttribute: default for a null node, missing or empty
        /// attribute, or text that Convert.ToBoolean rejects.
        /// </summary>
        public static bool GetIsBoolAttribute(System.Xml.XmlNode xmlNode, string strAttribute, bool bDefault)
        {
            string strValue = null;
            bool bValue = bDefault;

            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        strValue = xmlNode.Attributes[strAttribute].Value;
                        if (strValue.Length > 0)
                        {
                            bValue = Convert.ToBoolean(strValue);
                        }
                    }
                }
            }
            catch (Exception)
            {
            } // end catch

            return bValue;
        } // end GetIsBoolAttribute


        /// <summary>
        /// Text outside 0..4294967295 or non-numeric text makes Convert.ToUInt32 throw, and the
        /// default is kept; e.g. "-1" returns nDefault, while "42" returns 42.
        /// </summary>
        public static uint GetUInt32Attribute(System.Xml.XmlNode xmlNode, string strAttribute, uint nDefault)
        {
            string strValue = null;
            uint nValue = nDefault;

            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        strValue = xmlNode.Attributes[strAttribute].Value;
                        if (strValue.Length > 0)
                        {
                            nValue = Convert.ToUInt32(strValue);
                        }
                    }
                }
            }
            catch (Exception)
            {
            } // end catch

            return nValue;
        } // end GetUInt32Attribute


        /// <summary>
        /// Parsing failures return nDefault, e.g. "2147483648" overflows Int32 and "abc" is not a
        /// number; both keep the default.
        /// </summary>
        public static int GetInt32Attribute(System.Xml.XmlNode xmlNode, string strAttribute, int nDefault)
        {
            string strValue = null;
            int nValue = nDefault;

            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        strValue = xmlNode.Attributes[strAttribute].Value;
                        if (strValue.Length > 0)
                        {
                            nValue = Convert.ToInt32(strValue);
                        }
                    }
                }
            }
            catch (Exception)
            {
            } // end catch

            return nValue;
        } // end GetInt32Attribute


        /// <summary>
        /// Only updates an attribute that already exists; a missing attribute is silently left
        /// missing (AddBoolAttribute creates one). Convert.ToString writes "True" or "False", which
        /// GetBoolAttribute reads back.
        /// </summary>
        public static void SetBoolAttribute(System.Xml.XmlNode xmlNode, string strAttribute, bool bValue)
        {
            XmlAttribute xmlAttribute = null;
            string strValue = null;

            try
            {
                if (xmlNode != null)
                {
                    xmlAttribute = xmlNode.Attributes[strAttribute];
                    if (xmlAttribute != null)
                    {
                        strValue = Convert.ToString(bValue);
                        xmlAttribute.Value = strValue;
                    }
                }
            }
            catch (Exception)
            {
            } // end catch

        } // end SetBoolAttribute


        /// <summary>
        /// Like SetBoolAttribute, this writes only to an existing attribute and does nothing when
        /// it is absent or the node is null.
        /// </summary>
        public static void SetUInt32Attribute(System.Xml.XmlNode xmlNode, string strAttribute, uint nValue)
        {
            XmlAttribute xmlAttribute = null;
            string strValue = null;

            try
            {
                if (xmlNode != null)
                {
                    xmlAttribute = xmlNode.Attributes[strAttribute];
                    if (xmlAttribute != null)
                    {
                        strValue = Convert.ToString(nValue);
                        xmlAttribute.Value = strValue;
                    }
                }
            }
            catch (Exception)
            {
            } // end catch

        } // end SetUInt32Attribute


        // strValue must not have embedded NULLs
        public static void SetStringAttribute(System.Xml.XmlNode xmlNode, string strAttribute, string strValue)
        {
            // Silent no-op when the node is null or has no attribute of this name; use
            // AddStringAttribute to create it.
            XmlAttribute xmlAttribute = null;

            try
            {
                if (xmlNode != null)
                {
                    xmlAttribute = xmlNode.Attributes[strAttribute];
                    if (xmlAttribute != null)
                    {
                        xmlAttribute.Value = strValue;
                    }
                } // end if xmlNode
            }
            catch (Exception)
            {
            } // end catch

        } // end SetStringAttribute


		// strValue must not have embedded NULLs
		public static void AddStringAttribute(XmlDocument doc, System.Xml.XmlNode xmlNode, string strAttribute, string strValue)
		{
			XmlAttribute xmlAttribute = null;
			
			try
			{
				if (xmlNode != null)
				{         
					// Overwrites an existing attribute in place, so repeated calls never add a
					// duplicate. A new attribute is created by doc, which must be the document
					// that owns xmlNode for Append to accept it.
					XmlAttribute att = xmlNode.Attributes[strAttribute];
					if(att != null)
					{
						att.Value = strValue;
					}
					else
					{
						xmlAttribute = doc.CreateAttribute(strAttribute);
						xmlAttribute.Value = strValue;

						xmlNode.Attributes.Append(xmlAttribute);
					}
				} // end if xmlNode
			}
			catch
			{
				// On any exception the attribute is created and appended again outside a try, so
				// an exception raised here reaches the caller. With a null xmlNode nothing in the
				// try throws, so this block does not run.
				xmlAttribute = doc.CreateAttribute(strAttribute);

                xmlNode.Attributes.Append(xmlAttribute);
                xmlAttribute.Value = strValue;
            } // end catch
            
        } // end AddStringAttribute


        /// <summary>
        /// Works like AddStringAttribute, storing uValue as its decimal text, e.g. 500 becomes
        /// "500".
        /// </summary>
        public static void AddUInt32Attribute(XmlDocument doc, System.Xml.XmlNode xmlNode, string strAttribute, UInt32 uValue)
        {
            XmlAttribute xmlAttribute = null;

            try
            {
                if (xmlNode != null)
                {
                    XmlAttribute att = xmlNode.Attributes[strAttribute];
                    if (att != null)
                    {
                        att.Value = Convert.ToString(uValue);
                    }
                    else
                    {
                        xmlAttribute = doc.CreateAttribute(strAttribute);
                        xmlAttribute.Value = Convert.ToString(uValue);

                        xmlNode.Attributes.Append(xmlAttribute);
                    }
                } // end if xmlNode
            }
            catch 
            {
                // Same unguarded retry as in AddStringAttribute: a second failure propagates to
                // the caller.
                xmlAttribute = doc.CreateAttribute(strAttribute);

                xmlNode.Attributes.Append(xmlAttribute);
                xmlAttribute.Value = Convert.ToString(uValue);
            } // end catch
            
        } // end AddUInt32Attribute


        /// <summary>
        /// Works like AddStringAttribute, storing "True" or "False".
        /// </summary>
        public static void AddBoolAttribute(XmlDocument doc, System.Xml.XmlNode xmlNode, string strAttribute, bool bValue)
        {
            XmlAttribute xmlAttribute = null;

            try
            {
                if (xmlNode != null)
                {
                    XmlAttribute att = xmlNode.Attributes[strAttribute];
                    if (att != null)
                    {
                        att.Value = Convert.ToString(bValue);
                    }
                    else
                    {
                        xmlAttribute = doc.CreateAttribute(strAttribute);
                        xmlAttribute.Value = Convert.ToString(bValue);

                        xmlNode.Attributes.Append(xmlAttribute);
                    }
                } // end if xmlNode
            }
            catch 
            {
                xmlAttribute = doc.CreateAttribute(strAttribute);

                xmlNode.Attributes.Append(xmlAttribute);
                xmlAttribute.Value = Convert.ToString(bValue);
            } // end catch

        } // end AddBoolAttribute


        /// <summary>
        /// The full xpath is first evaluated from the document root, ignoring nodeParent. Only when
        /// nothing matches and bCreate is true is the path walked step by step, creating each
        /// missing element; otherwise the match or null is returned.
        /// </summary>
        public static XmlNode SelectSingleNode(XmlDocument doc, XmlNode nodeParent, string xpath, bool bCreate)
        {
            XmlNode xmlNodeElement = doc.SelectSingleNode(xpath);

            if (xmlNodeElement == null && bCreate == true)
            {
                char[] split = { '/' };
                // Example: "/Settings/Server" splits into ["Settings", "Server"], with empty
                // entries from leading or doubled slashes dropped. If Settings exists but Server
                // does not, the loop finds Settings, creates Server under it and returns the new
                // element.
                string[] strNodes = xpath.Split(split, StringSplitOptions.RemoveEmptyEntries);
                int i;

                if (nodeParent == null)
                {
                    nodeParent = doc;
                }
                for (i = 0; i < strNodes.GetLength(0); i++)
                {
                    // Each segment serves both as a relative XPath for lookup and as the name
                    // passed to CreateElement.
                    xmlNodeElement = nodeParent.SelectSingleNode(strNodes[i]);
                    if (xmlNodeElement == null)
                    {
                        xmlNodeElement = doc.CreateElement(strNodes[i]);
                        nodeParent.AppendChild(xmlNodeElement);

                    }
                    nodeParent = xmlNodeElement;
                } // end for
            } // end if null

            return xmlNodeElement;
        } // end SelectSingleNode


        /// <summary>
        /// Always appends a new element as the last child, with no check for an existing one of the
        /// same name. If CreateElement throws (bad name), null is returned; if only AppendChild
        /// fails (e.g. null parent), the created element is returned unattached.
        /// </summary>
        public static XmlNode AddNode(XmlDocument doc, XmlNode nodeParent, string name)
        {
            XmlNode xmlNodeElement = null;

            try
            {
                xmlNodeElement = doc.CreateElement(name);
                nodeParent.AppendChild(xmlNodeElement);
            }
            catch (Exception)
            {
            } // end catch

            return xmlNodeElement;
        } // end AddNode


        /// <summary>
        /// Scans only the direct children of startNode in document order, not deeper descendants,
        /// and returns the first child carrying the attribute. Children without attributes throw in
        /// the inner try and are skipped; a null startNode yields null.
        /// </summary>
        public static XmlNode FindAttribute(XmlNode startNode, string strAttribute)
        {
            try
            {
                XmlNode currentNode = startNode.FirstChild;

                while (currentNode != null)
                {
                    try
                    {
                        if (currentNode.Attributes[strAttribute] != null)
                        {
                            return currentNode;
                        }
                    }
                    catch
                    {
                    }

                    currentNode = currentNode.NextSibling;
                }
            } // end try
            catch (Exception)
            {
            } // end catch

            return null;
        } // end FindAttribute


        /// <summary>
        /// Like the overload above, but the attribute value must also match strValue, ignoring
        /// case: "ABC" matches "abc". The first matching child wins.
        /// </summary>
        public static XmlNode FindAttribute(XmlNode startNode, string strAttribute, string strValue)
        {
            try
            {
                XmlNode currentNode = startNode.FirstChild;

                while (currentNode != null)
                {
                    try
                    {
                        XmlAttribute xmlAttribute = currentNode.Attributes[strAttribute];
                        if (xmlAttribute != null)
                        {
                            if (string.Compare(xmlAttribute.Value, strValue, true) == 0)
                            {
                                return currentNode;
                            }
                        }
                    }
                    catch
                    {
                    }

                    currentNode = currentNode.NextSibling;
                }
            } // end try
            catch (Exception)
            {
            } // end catch

            return null;
        } // end FindAttribute


        /// <summary>
        /// Returns a new XmlDocument even when the file cannot be opened or parsed, so callers must
        /// check for content (e.g. DocumentElement) rather than null.
        /// </summary>
        public static XmlDocument LoadDocument(string strFileName)
        {
            string strXml = null;
            StreamReader objStreamReader = null;
            XmlDocument doc = null;

            try
            {
                doc = new XmlDocument();
                // With no resolver, external resources referenced from the XML are not fetched
                // while loading.
                doc.XmlResolver = null;
                // File.OpenText reads the whole file as text; LoadXml then parses that string.
                objStreamReader = File.OpenText(strFileName);
                strXml = objStreamReader.ReadToEnd();
                doc.LoadXml(strXml);
            } // end try
            catch (XmlException)
            {
            } // end catch
            catch (Exception)
            {
            } // end catch

            // Reached on success and failure alike because both catches swallow everything, so the
            // file handle is released either way.
            if (objStreamReader != null)
            {
                objStreamReader.Close();
            }
            return doc;
        } // end LoadDocument


        /// <summary>
        /// Only the first node matched by xpath is used. If the attribute is absent,
        /// MoveToAttribute returns false and an empty string is returned. Load or xpath errors
        /// give an empty string too.
        /// </summary>
        public static string GetAttributeFromXmlFile(string strXmlFile, string xpath, string attribute)
        {
            try
            {
                XPathDocument xPathDocument = new XPathDocument(strXmlFile);
                if (xPathDocument != null)
                {
                    XPathNavigator nav = xPathDocument.CreateNavigator();
                    XPathNodeIterator iter = nav.Select(xpath);
                    if (iter.MoveNext())
                    {

                        XPathNavigator subNav = iter.Current;
                        // An empty namespace URI matches only attributes without a namespace; a
                        // prefixed attribute with the same local name is not found.
                        if (subNav.MoveToAttribute(attribute, string.Empty))
                            return subNav.Value;
                    } 
                }
            }
            catch
            {
            }
            return string.Empty;
        } // end GetAttributeFromXmlFile


        /// <summary>
        /// Opens and parses the file on each call. Returns null if the file cannot be loaded or the
        /// xpath does not compile; otherwise the caller must call MoveNext before reading Current.
        /// </summary>
        public static XPathNodeIterator GetXPathNodeIterator(string strXmlFile, string xpath)
        {
            try
            {
                XPathDocument xPathDocument = new XPathDocument(strXmlFile);
                if (xPathDocument != null)
                {
                    XPathNavigator nav = xPathDocument.CreateNavigator();
                    return nav.Select(xpath);
                }
            }
            catch
            {
            }
            return null;
        }


        /// <summary>
        /// Same lookup as GetAttributeFromXmlFile but against a caller's navigator: the first match
        /// only, and an empty string when nothing matches, the attribute is absent or the xpath is
        /// invalid.
        /// </summary>
        public static string GetAttributeFromXPath(XPathNavigator nav, string xpath, string attribute)
        {
            String strValue = String.Empty;
            try
            {
                XPathNodeIterator iter = nav.Select(xpath);
                if (iter.MoveNext())
                {
                    XPathNavigator subNav = iter.Current;
                    if (subNav.MoveToAttribute(attribute, string.Empty))
                        strValue = subNav.Value;
                }
            }
            catch (Exception)
            {
            }
            return strValue;
        } // end GetAttributeFromXPath


        /// <summary>
        /// No default parameter: a missing attribute, unparsable text or a null collection all give
        /// false.
        /// </summary>
        public static bool ReadBoolProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try
            {
                XmlAttribute attribute = dictAttributes[strProperty];
                if (attribute != null)
                {
                    return Convert.ToBoolean(attribute.Value);
                }
            }
            catch (Exception)
            {
            }
            return false;
        } // end ReadBoolProperty


        /// <summary>
        /// An absent attribute and an explicitly empty one both return "".
        /// </summary>
        public static string ReadStringProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try
            {
                XmlAttribute attribute = dictAttributes[strProperty];
                if (attribute != null)
                {
                    return attribute.Value;
                }
            }
            catch (Exception)
            {
            }
            return string.Empty;
        } // end ReadStringProperty


        /// <summary>
        /// Missing, non-numeric or out-of-range values all return 0, the same as a stored "0".
        /// </summary>
        public static uint ReadUInt32Property(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try
            {
                XmlAttribute attribute = dictAttributes[strProperty];
                if (attribute != null)
                {
                    return Convert.ToUInt32(attribute.Value);
                }
            }
            catch (Exception)
            {
            }
            return 0;
        } // end ReadUInt32Property


        /// <summary>
        /// Values outside 0..65535 overflow, e.g. "70000" throws OverflowException, which is
        /// caught, and 0 is returned.
        /// </summary>
        public static UInt16 ReadUInt16Property(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try
            {
                XmlAttribute attribute = dictAttributes[strProperty];
                if (attribute != null)
                {
                    return Convert.ToUInt16(attribute.Value);
                }
            }
            catch (Exception)
            {
            }
            return 0;
        } // end ReadUInt16Property


        /// <summary>
        /// Reads property__0, property__1 and so on until the first missing index. Present but
        /// empty values are skipped, so later items shift down: Tags__0="a", Tags__1="",
        /// Tags__2="c" gives ["a","c"].
        /// </summary>
        public static string[] ReadArrayProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty, int minItems)
        {
            ArrayList arr = new ArrayList();
            string strName = string.Empty;
            try
            {
                // The loop has no upper bound; it ends only at the first missing index or on an
                // exception, keeping items read so far.
                for (int nIndex = 0; ; nIndex++)
                {
                    strName = string.Format("{0}{1}{2}", strProperty, QlmXmlUtils.INSTANCE_SEPARATOR, nIndex);

                    string value = string.Empty;

                    if (dictAttributes[strName] != null)
                    {
                        value = dictAttributes[strName].Value;
                        if (value != null && value.Length > 0)
                        {
                            arr.Add(value);
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }

            // The array is at least minItems long; padding slots stay null. Example: two items
            // found with minItems 5 gives ["a","c",null,null,null].
            int count = arr.Count;
            if (minItems > count)
                count = minItems;

            string[] ret = new string[count];  
            arr.CopyTo(ret);

            return ret;
        } // end ReadArrayProperty


        /// <summary>
        /// Writes values[i] to property__i, creating any missing attribute through doc. Attributes
        /// with an index at or above values.Length are neither removed nor changed, so
        /// ReadArrayProperty still returns them.
        /// </summary>
        public static void WriteArrayProperty(XmlDocument doc, XmlAttributeCollection dictAttributes, string strObject, string strProperty, string[] values)
        {
            try
            {
                for (int nIndex = 0; nIndex < values.Length; nIndex++)
                {
                    string strName = string.Format("{0}{1}{2}", strProperty, QlmXmlUtils.INSTANCE_SEPARATOR, nIndex);
                    if (dictAttributes[strName] == null)
                    {
                        XmlAttribute attribute = doc.CreateAttribute(strName);
                        dictAttributes.Append(attribute);
                    }
                    // Looked up by name again so the same line serves both a newly appended
                    // attribute and an existing one.
                    dictAttributes[strName].Value = values[nIndex];
                } // end for
            }
            catch (Exception)
            {
            }
        } // end WriteArrayProperty


        /// <summary>
        /// Blanks every slot in place to "", keeping the array length; a null array is caught and
        /// ignored.
        /// </summary>
        public static void ClearArrayProperty(string[] arr)
        {
            try
            {
                int count = arr.GetLength(0);
                for (int i = 0; i < count; i += 1)
                {
                    arr.SetValue(string.Empty, i);
                }
            }
            catch (Exception)
            {
            }
        } // end ClearArrayProperty


        /// <summary>
        /// After reading the attribute the navigator moves back to its parent, so on success it
        /// ends on the same element it started on; when the attribute is absent MoveToAttribute
        /// leaves it where it was. There is no try here, so a null navigator throws.
        /// </summary>
        public static string GetAttribute(XPathNavigator sub, string attribute)
        {
            string name = string.Empty;
            if (sub.MoveToAttribute(attribute, string.Empty) == true)
            {
                name = sub.Value;
                sub.MoveToParent();
            }

            return name;
        } // end GetAttribute
              

        /// <summary>
        /// nodeName is a relative XPath from parentNode; only the first match is used, and
        /// InnerText joins the text of all its descendants. A missing node, null parent or bad
        /// XPath gives "".
        /// </summary>
        public static string GetNodeInnerText(XmlNode parentNode, string nodeName)
        {
            string innerText = string.Empty;
            try
            {
                XmlNode node = parentNode.SelectSingleNode(nodeName);
                if (node != null)
                {
                    innerText = node.InnerText;
                }
            }
            catch (Exception)
            {
            }
            return innerText;
        } // end GetNodeInnerText


        /// <summary>
        /// Empty or missing text keeps defaultVal; int.Parse turns "42" into 42, while "4.2" or
        /// "abc" fail and keep the default.
        /// </summary>
        public static int GetIntNodeValue(XmlNode parentNode, string tag, int defaultVal)
        {
            int retVal = defaultVal;
            string val = GetNodeInnerText(parentNode, tag);

            if (string.IsNullOrEmpty(val) == false)
            {
                try
                {
                    retVal = int.Parse(val);
                }
                catch
                {
                }
            }

            return retVal;
        } // end GetIntNodeValue


        /// <summary>
        /// bool.Parse accepts "true" or "false" in any case; anything else, such as "1", keeps
        /// defaultVal.
        /// </summary>
        public static bool GetBoolNodeValue(XmlNode parentNode, string tag, bool defaultVal)
        {
            bool retVal = defaultVal;
            string val = GetNodeInnerText(parentNode, tag);

            if (string.IsNullOrEmpty(val) == false)
            {
                try
                {
                    retVal = bool.Parse(val);
                }
                catch
                {
                }
            }

            return retVal;
        } // end GetBoolNodeValue


        /// <summary>
        /// An element with empty text returns defaultVal, so an empty element cannot override a
        /// non-empty default.
        /// </summary>
        public static string GetStringNodeValue(XmlNode parentNode, string tag, string defaultVal)
        {
            string retVal = defaultVal;
            string val = GetNodeInnerText(parentNode, tag);

            if (string.IsNullOrEmpty(val) == false)
            {
                retVal = val;
            }

            return retVal;
        } // end GetStringNodeValue
                

        /// <summary>
        /// Instance method without exception handling: unlike GetNodeInnerText, a null parent or
        /// invalid tag throws to the caller.
        /// </summary>
        string GetInnerText(XmlNode parentNode, string tag)
        {
            string ret = string.Empty;

            XmlNode node = parentNode.SelectSingleNode(tag);
            if ( node != null )
              ret = node.InnerText;

            return ret;
        } // end GetInnerText


        /// <summary>
        /// Checks the first bytes of the string's UTF-8 encoding against byte order marks, first
        /// match wins. A string beginning with U+FEFF encodes to EF BB BF and yields UTF8 and true.
        /// Without a match, encoding is Encoding.Default and the result is false.
        /// </summary>
        public static bool HasBOM(string xml, out Encoding encoding)
        {
            bool bRet = false;
            byte[] buf = Encoding.UTF8.GetBytes(xml);
            // Zero-padding to four bytes lets buf[3] be read for short input; an empty string
            // becomes four zero bytes, enters the buf[0]==0 branch, fails the inner test and
            // returns false.
            if (buf.Length < 4)
                Array.Resize(ref buf, 4);
            encoding = Encoding.Default;

            if (buf[0] == 0x2B && buf[1] == 0x2F && buf[2] == 0x76)
            {
                encoding = Encoding.UTF7; bRet = true;
            }
            else if (buf[0] == 0xEF && buf[1] == 0xBB && buf[2] == 0xBF)
            {
                encoding = Encoding.UTF8; bRet = true;
            }
            else if (buf[0] == 0xFF && buf[1] == 0xFE)
            {
                encoding = Encoding.Unicode; bRet = true;
            }
            else if (buf[0] == 0xFE && buf[1] == 0xFF)
            {
                encoding = Encoding.BigEndianUnicode; bRet = true;
            }
            else if (buf[0] == 0)
            {
                // With a leading zero byte only the exact sequence 00 00 FE FF sets UTF32; other
                // leading-zero content returns false.
                if (buf[1] == 0 && buf[2] == 0xFE && buf[3] == 0xFF)
                {
                    encoding = Encoding.UTF32; bRet = true;
                }
            }
            return bRet;
        } // end HasBOM
        

        /// <summary>
        /// Trim removes any run of the characters U+00EF and U+00BB from both ends, in any order,
        /// e.g. "\xef\xbb&lt;a/&gt;" becomes "&lt;a/&gt;". Null or empty input returns "".
        /// </summary>
        public static string RemoveBOM(string xml)
        {
            if (string.IsNullOrEmpty(xml) == false)
            {
                return xml.Trim(new Char[] { '\xef', '\xbb' });
            }

            return string.Empty;
        } // end RemoveBOM  

              
        /// <summary>
        /// Parses the string as an element fragment and reads schema and then data from the same
        /// reader, so the content must carry its schema inline before the data. Empty content
        /// returns an empty DataSet named "qlm2data"; parse errors propagate.
        /// </summary>
        public static DataSet LoadDataSetFromXml1(string xmlContent, bool unused)
        {
            XmlReader reader = null;
            DataSet ds = new DataSet("qlm2data");

            if (xmlContent.Length > 0)
            {
                reader = new XmlTextReader(xmlContent, XmlNodeType.Element, null);
                ds.ReadXmlSchema(reader);
                ds.ReadXml(reader);    
            }
            return ds;
        } // end LoadDataSetFromXml1


        public static DataSet LoadDataSetFromXml(string xmlContent)
        {
            // Loads data rather than schema only.
            return LoadDataSetFromXml(xmlContent, false);
        } // end LoadDataSetFromXml


        /// <summary>
        /// Null or empty content returns null, not an empty DataSet. Parse errors propagate after
        /// the finally blocks dispose the readers.
        /// </summary>
        public static DataSet LoadDataSetFromXml(string xmlContent, bool loadSchemaOnly)
        {
            if (string.IsNullOrEmpty(xmlContent) == true)
            {
                return null;
            }

            DataSet ds = new DataSet("qlm2data");

            XmlReaderSettings settings = new XmlReaderSettings();
            // With CheckCharacters off, characters outside the XML character range are passed
            // through instead of failing the read.
            settings.CheckCharacters = false;
            settings.IgnoreWhitespace = false;

            XmlReader reader = XmlReader.Create(new StringReader(xmlContent), settings);

            try
            {
                if (xmlContent.Length > 0)
                {
                    if (loadSchemaOnly == true)
                    {
                        ds.ReadXmlSchema(reader);
                    }
                    else
                    {
                        // Skips the declaration, comments and whitespace so ReadXml starts on the
                        // root element.
                        reader.MoveToContent();                        

                        // IgnoreSchema maps data only onto tables already in ds and discards what
                        // matches none; a fresh DataSet has no tables, so the pass below with a
                        // new reader does the loading.
                        ds.ReadXml(reader, XmlReadMode.IgnoreSchema);
                    }
                }
            }
            finally
            {
                if (reader != null)  ((IDisposable)reader).Dispose();
            }

            // An empty Tables collection means the first pass produced nothing. The content is
            // parsed again from a fresh reader because the first one has been disposed.
            if (ds.Tables == null || ds.Tables.Count == 0)
            {
                XmlReader reader3 = XmlReader.Create(new StringReader(xmlContent), settings);


                try
                {
                    if (xmlContent.Length > 0)
                    {
                        if (loadSchemaOnly == true)
                        {
                            ds.ReadXmlSchema(reader3);
                        }
                        else
                        {
                            reader3.MoveToContent();
                            // Auto uses an inline schema when present and otherwise infers tables
                            // and columns from the data.
                            ds.ReadXml(reader3, XmlReadMode.Auto);  // XmlReadMode.Auto when loading data and schema
                        }
                    }
                }
                finally
                {
                    if (reader3 != null)  ((IDisposable)reader3).Dispose();
                }
            }

            // The DataSet can still have no tables if neither pass produced any.
            return ds;
        } // end LoadDataSetFromXml
    } // end class QlmXmlUtils
} // end namespace QlmLicenseLib
