/*
 * Reads and writes typed attribute values and element text on System.Xml nodes, finds or creates
 * elements along slash-separated paths, runs XPath queries against XML files or navigators, stores
 * string arrays as numbered attributes, and loads XML strings into DataSets. Most helpers catch
 * exceptions themselves and fall back to a default, an empty string, null or no change, so a
 * caller only sees a failure as that fallback value. SelectSingleNode,
 * GetAttribute(XPathNavigator), the catch blocks of the Add*Attribute methods and the DataSet
 * loaders do not guard every step, so their errors can reach the caller. No state is shared
 * between calls: each method works only on the node, navigator, collection, file or string passed
 * in. WriteArrayProperty and ReadArrayProperty form a pair over attributes named
 * Item_{property}_{index}, and the Get*NodeValue readers all go through GetNodeInnerText.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Data;

namespace QlmLicenseLib
{
    /// <summary>QlmXmlUtils - .NET 10 version
    /// Routines for manipulating XmlObject data
    /// </summary>
    public class QlmXmlUtils
    {
        private const string ClassName = "QlmXmlUtils";
        public const string INSTANCE_SEPARATOR = "__";

        #region read attributes
        /// <summary>
        /// Read string attribute from an Xml node
        /// </summary>
        public static string GetStringAttribute(XmlNode xmlNode, string strAttribute, string strDefault)
        {
            // The default is returned when the node is null, when the attribute is absent, or when
            // Attributes is null (non-element nodes), because the resulting NullReferenceException
            // is caught. An attribute that is present but empty returns "", not the default.
            string sResult = strDefault;
            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                        sResult = xmlNode.Attributes[strAttribute].Value;
                }
            }
            catch (Exception ex)
            {
            }
            return sResult;
        }

        /// <summary>
        /// Read Boolean attribute from an Xml file
        /// </summary>
        public static bool GetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bDefault)
        {
            string sExp = null;
            // An empty value keeps bDefault, and so does any text Convert.ToBoolean rejects. It
            // accepts "true" or "false" in any letter case with surrounding whitespace, so "TRUE"
            // gives true, while "1" or "yes" throws FormatException, which is caught.
            bool bResult = bDefault;
            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        sExp = xmlNode.Attributes[strAttribute].Value;
                        if (sExp.Length > 0)
                            bResult = Convert.ToBoolean(sExp);
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return bResult;
        }

        /// <summary>
        /// Read IsBool attribute from an Xml file
        /// </summary>
        public static bool GetIsBoolAttribute(XmlNode xmlNode, string strAttribute, bool bDefault)
        {
            string sExp = null;
            // Parses exactly as GetBoolAttribute does: an empty value, a missing attribute, a null
            // node or unparsable text all yield bDefault.
            bool bResult = bDefault;
            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        sExp = xmlNode.Attributes[strAttribute].Value;
                        if (sExp.Length > 0)
                            bResult = Convert.ToBoolean(sExp);
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return bResult;
        }

        /// <summary>
        /// Read uint attribute from an Xml file
        /// </summary>
        public static uint GetUInt32Attribute(XmlNode xmlNode, string strAttribute, uint nDefault)
        {
            string sUInt = null;
            // Convert.ToUInt32 throws on negative or out-of-range text, and on non-numeric text.
            // Each of these is caught and leaves nDefault. For example, "42" gives 42, while "-1"
            // or "abc" gives nDefault.
            uint uResult = nDefault;
            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        sUInt = xmlNode.Attributes[strAttribute].Value;
                        if (sUInt.Length > 0)
                            uResult = Convert.ToUInt32(sUInt);
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return uResult;
        }

        /// <summary>
        /// Read int attribute from an Xml file
        /// </summary>
        public static int GetInt32Attribute(XmlNode xmlNode, string strAttribute, int nDefault)
        {
            string sInt = null;
            // The text is parsed with Convert.ToInt32 using the current culture. Empty text,
            // overflow beyond the int range, or a bad format all leave nDefault in place.
            int iResult = nDefault;
            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        sInt = xmlNode.Attributes[strAttribute].Value;
                        if (sInt.Length > 0)
                            iResult = Convert.ToInt32(sInt);
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return iResult;
        }

        /// <summary>
        /// write bool attribute to Xml node
        /// </summary>
        public static void SetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bValue)
        {
            // The Set*Attribute methods only overwrite an attribute that already exists. If it is
            // missing, the node is left unchanged with no error; the Add*Attribute methods are the
            // ones that create it. The value is written as lowercase "true" or "false".
            try
            {
                if (xmlNode != null)
                {
                    XmlAttribute xmlAttr = xmlNode.Attributes[strAttribute];
                    if (xmlAttr != null)
                        xmlAttr.Value = bValue ? "true" : "false";
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// write uint attribute to Xml node
        /// </summary>
        public static void SetUInt32Attribute(XmlNode xmlNode, string strAttribute, uint nValue)
        {
            try
            {
                if (xmlNode != null)
                {
                    // The number is formatted with Convert.ToString, so 7 is stored as "7". It is
                    // written only if the attribute already exists.
                    XmlAttribute xmlAttr = xmlNode.Attributes[strAttribute];
                    if (xmlAttr != null)
                        xmlAttr.Value = Convert.ToString(nValue);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// write string attribute to Xml node
        /// </summary>
        public static void SetStringAttribute(XmlNode xmlNode, string strAttribute, string strValue)
        {
            try
            {
                if (xmlNode != null)
                {
                    XmlAttribute xmlAttr = xmlNode.Attributes[strAttribute];
                    if (xmlAttr != null)
                        xmlAttr.Value = strValue;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// get or replace attribute string value for xml node (string)
        /// </summary>
        public static void AddStringAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, string strValue)
        {
            try
            {
                // Creates the attribute through doc when it is missing, so doc must be the node's
                // owner document. Appending an attribute created by a different document throws,
                // and the catch block then tries again.
                if (xmlNode != null)
                {
                    XmlAttribute xmlAttr = xmlNode.Attributes[strAttribute];
                    if (xmlAttr != null)
                        xmlAttr.Value = strValue;
                    else
                    {
                        XmlAttribute attr = doc.CreateAttribute(strAttribute);
                        if (attr != null)
                        {
                            attr.Value = strValue;
                            xmlNode.Attributes.Append(attr);
                        }
                    }
                }
            }
            catch
            {
                // This retry repeats the create-and-append step without a try or null check. When
                // xmlNode or its Attributes is null, or doc belongs to another document, the
                // exception raised here propagates to the caller.
                XmlAttribute attr = doc.CreateAttribute(strAttribute);
                attr.Value = strValue;
                xmlNode.Attributes.Append(attr);
            }
        }

        /// <summary>
        /// get or replace attribute string value for xml node (uint32)
        /// </summary>
        public static void AddUInt32Attribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, uint uValue)
        {
            try
            {
                if (xmlNode != null)
                {
                    // Same get-or-create logic as AddStringAttribute, with the number formatted by
                    // Convert.ToString, so 15 becomes "15".
                    XmlAttribute xmlAttr = xmlNode.Attributes[strAttribute];
                    if (xmlAttr != null)
                        xmlAttr.Value = Convert.ToString(uValue);
                    else
                    {
                        XmlAttribute attr = doc.CreateAttribute(strAttribute);
                        if (attr != null)
                        {
                            attr.Value = Convert.ToString(uValue);
                            xmlNode.Attributes.Append(attr);
                        }
                    }
                }
            }
            catch
            {
                XmlAttribute attr = doc.CreateAttribute(strAttribute);
                attr.Value = Convert.ToString(uValue);
                xmlNode.Attributes.Append(attr);
            }
        }

        /// <summary>
        /// get or replace attribute string value for xml node (bool)
        /// </summary>
        public static void AddBoolAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, bool bValue)
        {
            try
            {
                if (xmlNode != null)
                {
                    // Same get-or-create logic, with the value stored as lowercase "true" or
                    // "false" so GetBoolAttribute can read it back.
                    XmlAttribute xmlAttr = xmlNode.Attributes[strAttribute];
                    if (xmlAttr != null)
                        xmlAttr.Value = bValue ? "true" : "false";
                    else
                    {
                        XmlAttribute attr = doc.CreateAttribute(strAttribute);
                        if (attr != null)
                        {
                            attr.Value = bValue ? "true" : "false";
                            xmlNode.Attributes.Append(attr);
                        }
                    }
                }
            }
            catch
            {
                XmlAttribute attr = doc.CreateAttribute(strAttribute);
                attr.Value = bValue ? "true" : "false";
                xmlNode.Attributes.Append(attr);
            }
        }
        #endregion

        #region Xpath methods
        /// <summary>
        /// Select xml node corresponding to xpath or create it if it doesn't exist.
        /// id est : this method groups selection and creation of nodes in a same call.
        /// NB : used forward slashes to specify xpath.
        /// eg : /ManagedObject/MusicCenterObject/LabelMusicCenterObject/xrcSources/Source
        /// </summary>
        public static XmlNode SelectSingleNode(XmlDocument doc, XmlNode nodeParent, string xpath, bool bCreate)
        {
            string[] xpaths;
            // The first lookup always runs against the whole document, whatever nodeParent is. If
            // the path is found anywhere, that node is returned and nothing is created.
            XmlNode result = doc.SelectSingleNode(xpath);

            if (result == null && bCreate)
            {
                // Only reached when nothing matched and creation is allowed. Each segment becomes
                // an element name, so segments must be plain names. A segment with a predicate
                // such as Source[@id='1'] makes CreateElement throw, and that exception is not
                // caught.
                xpaths = xpath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                if (nodeParent == null)
                    nodeParent = doc;
                for (int i = 0; i < xpaths.Length; i++)
                {
                    // Each segment is looked up only under the node reached so far. For "/A/B/C"
                    // where only A exists: A is found, B is created under A, C is created under B,
                    // and C is returned.
                    result = nodeParent.SelectSingleNode(xpaths[i]);
                    if (result == null)
                    {
                        result = doc.CreateElement(xpaths[i]);
                        nodeParent.AppendChild(result);
                    }
                    nodeParent = result;
                }
            }

            return result;
        }

        /// <summary>
        /// create xml node corresponding to xpath
        /// </summary>
        public static XmlNode AddNode(XmlDocument doc, XmlNode nodeParent, string name)
        {
            // Returns null if the name is not a valid element name. If nodeParent is null, the
            // element is still created, but AppendChild throws and the exception is caught, so a
            // detached element is returned.
            XmlNode child = null;

            try
            {
                child = doc.CreateElement(name);
                nodeParent.AppendChild(child);
            }
            catch (Exception ex)
            {
            }
            return child;
        }

        /// <summary>
        /// find attribute in child nodes of xml node
        /// </summary>
        public static XmlNode FindAttribute(XmlNode startNode, string strAttribute)
        {
            try
            {
                // Only direct children are scanned, in document order, and the first child
                // carrying the attribute wins. A null startNode throws inside the outer try and
                // yields null.
                XmlNode child = startNode.FirstChild;

                for (; child != null; child = child.NextSibling)
                {
                    try
                    {
                        // Text, comment and other non-element children have null Attributes. The
                        // inner catch skips them so the scan continues with the next sibling.
                        if (child.Attributes[strAttribute] != null)
                            return child;
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// find attribute and value in child nodes of xml node
        /// </summary>
        public static XmlNode FindAttribute(XmlNode startNode, string strAttribute, string strValue)
        {
            try
            {
                XmlNode child = startNode.FirstChild;

                for (; child != null; child = child.NextSibling)
                {
                    try
                    {
                        XmlAttribute attr = child.Attributes[strAttribute];
                        if (attr != null)
                        {
                            // The comparison ignores case, so Name="abc" matches strValue "ABC".
                            // The first matching child is returned; later siblings are not
                            // checked.
                            if (0 == string.Compare(attr.Value, strValue, true))
                                return child;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        #endregion

        #region GetXpath to file

        public static XmlDocument LoadDocument(string strFileName)
        {
            var doc = new XmlDocument();
            StreamReader reader = null;
            var strXml = string.Empty;

            try
            {
                // With a null resolver, the document does not fetch external DTDs or entities
                // while loading.
                doc.XmlResolver = null;
                // StreamReader picks the text encoding from a byte order mark when present,
                // otherwise it reads UTF-8. The whole file is then parsed from the resulting
                // string.
                reader = new StreamReader(strFileName);
                strXml = reader.ReadToEnd();
                doc.LoadXml(strXml);
            }
            catch (XmlException ex)
            {
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (reader != null) reader.Close();
            }

            // On a missing file or malformed XML the exceptions are caught and a new, empty
            // XmlDocument is returned rather than null. Callers must check DocumentElement to see
            // whether anything loaded.
            return doc;
        }

        public static string GetAttributeFromXmlFile(string strXmlFile, string xpath, string attribute)
        {
            XPathNodeIterator iterator;

            try
            {
                // The file is opened and parsed again on every call. For several lookups in one
                // file, GetXPathNodeIterator or GetAttributeFromXPath on one navigator avoids
                // reparsing.
                XPathDocument document = new XPathDocument(strXmlFile);

                if (null != document)
                {
                    iterator = document.CreateNavigator().Select(xpath);
                    if (iterator.MoveNext())
                    {
                        // Working on a clone keeps the iterator's current position unaffected when
                        // the copy moves onto the attribute.
                        XPathNavigator child = iterator.Current.Clone();
                        // If the attribute is missing, an empty string is returned. Only the first
                        // match is used. A missing file, a bad path or any other failure returns an
                        // empty string.
                        if (child.MoveToAttribute(attribute, string.Empty))
                            return child.Value;
                    }
                }

            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets XPathNodeIterator from XML file with XPath;  when need to extract multi items (see GetAttributeFromXPath to get single attribute value)
        /// </summary>
        public static XPathNodeIterator GetXPathNodeIterator(string strXmlFile, string xpath)
        {
            try
            {
                XPathDocument document = new XPathDocument(strXmlFile);
                if (null != document)
                {
                    // The iterator is returned before its first MoveNext, so the caller must call
                    // MoveNext before reading Current. Null is returned when the file cannot be
                    // read or the xpath is invalid.
                    return document.CreateNavigator().Select(xpath);
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Considering the passed in Navigator is an existing XML doc, this method will nav by xpath to a node and an attribute in that node
        /// eg GetAttributeFromXPath(navigator, "ManagedObject/ProductObject[@ProductID='4']", "InstallID"); will return 2 if ProductID =4 InstallID = 2
        /// </summary>
        public static string GetAttributeFromXPath(XPathNavigator nav, string xpath, string attribute)
        {
            string strResult = String.Empty;
            try
            {
                // The xpath is evaluated relative to the navigator's current position, and only
                // the first match is read. nav itself is not moved.
                XPathNodeIterator iterator = nav.Select(xpath);

                if (iterator.MoveNext())
                {
                    // Cloning leaves both nav and the iterator where they were.
                    XPathNavigator child = iterator.Current.Clone();
                    // If the attribute is not found, strResult stays empty.
                    if (child.MoveToAttribute(attribute, string.Empty))
                        strResult = child.Value;
                }
            }
            catch (Exception ex)
            {
            }
            return strResult;
        }

        #endregion

        #region Object Property Value methods
        public static bool ReadBoolProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try
            {
                // A missing attribute or a null collection yields false. Text that
                // Convert.ToBoolean rejects, such as "1", also yields false.
                XmlAttribute xmlAttr = dictAttributes[strProperty];
                if (xmlAttr != null)
                    return Convert.ToBoolean(xmlAttr.Value);
            }
            catch (Exception ex)
            {
            }
            return false;
        }

        public static string ReadStringProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try
            {
                // A missing attribute yields string.Empty. An attribute that exists with an empty
                // value also yields string.Empty, so the two cases cannot be told apart.
                XmlAttribute xmlAttr = dictAttributes[strProperty];
                if (xmlAttr != null)
                    return xmlAttr.Value;
            }
            catch (Exception ex)
            {
            }
            return string.Empty;
        }

        public static uint ReadUInt32Property(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try
            {
                // Missing, negative, oversized or non-numeric values all yield 0, which cannot be
                // distinguished from a stored "0".
                XmlAttribute xmlAttr = dictAttributes[strProperty];
                if (xmlAttr != null)
                    return Convert.ToUInt32(xmlAttr.Value);
            }
            catch (Exception ex)
            {
            }
            return 0u;
        }

        public static ushort ReadUInt16Property(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try
            {
                // Values above 65535 overflow UInt16, and the OverflowException is caught, so
                // "70000" reads as 0.
                XmlAttribute xmlAttr = dictAttributes[strProperty];
                if (xmlAttr != null)
                    return Convert.ToUInt16(xmlAttr.Value);
            }
            catch (Exception ex)
            {
            }
            return 0;
        }

        public static string[] ReadArrayProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty, int minItems)
        {
            ArrayList arr = new ArrayList();
            string strElement = string.Empty;
            int i;
            string[] items;

            try
            {
                for (i = 0; true; i++)
                {
                    // Items are stored as attributes named Item_{property}_{index}, with indexes
                    // counted from 0. Reading stops at the first missing index. So if Item_Tags_0
                    // and Item_Tags_2 exist but Item_Tags_1 does not, only Item_Tags_0 is read.
                    strElement = "Item_" + strProperty + "_" + i;
                    if (dictAttributes[strElement] != null)
                    {
                        string strItem = dictAttributes[strElement].Value;
                        if (strItem != null)
                        {
                            // Empty values are skipped rather than kept, so the positions in the
                            // result can shift. Item_Tags_0="a", Item_Tags_1="", Item_Tags_2="c"
                            // gives { "a", "c" }.
                            if (strItem.Length > 0)
                                arr.Add(strItem);
                        }
                    }
                    else
                        break;
                }
            }
            catch (Exception ex)
            {
            }

            // The result is padded up to minItems. Continuing the example with minItems 4, the
            // array is { "a", "c", null, null }: padded slots are null, not string.Empty.
            i = arr.Count;
            if (i < minItems)
                i = minItems;

            items = new string[i];

            // CopyTo fills from index 0, and the array is never shorter than arr.Count, so the
            // copy always fits.
            arr.CopyTo(items);

            return items;
        }

        public static void WriteArrayProperty(XmlDocument doc, XmlAttributeCollection dictAttributes, string strObject, string strProperty, string[] values)
        {
            string strElement = string.Empty;
            try
            {
                for (int i = 0; i < values.Length; i++)
                {
                    // Uses the same Item_{property}_{index} naming that ReadArrayProperty reads.
                    strElement = "Item_" + strProperty + "_" + i;

                    // The attribute must be created by doc, the document that owns the collection,
                    // before its value can be set. Attributes with indexes at or beyond
                    // values.Length are left in place, so a later ReadArrayProperty still returns
                    // those older items.
                    if (dictAttributes[strElement] == null)
                    {
                        XmlAttribute prop = doc.CreateAttribute(strElement);
                        dictAttributes.Append(prop);
                    }
                    dictAttributes[strElement].Value = values[i];
                }
            }
            catch (Exception ex)
            {
            }
        }

        public static void ClearArrayProperty(string[] arr)
        {
            try
            {
                int i, count = arr.GetLength(0);
                for (i = 0; i < count; i++)
                {
                    // Entries become string.Empty, not null, unlike the padding ReadArrayProperty
                    // adds. A null array is caught and ignored.
                    arr[i] = string.Empty;
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region Xml Reader methods
        public static string GetAttribute(XPathNavigator sub, string attribute)
        {
            string strRes = String.Empty;
            // This moves the caller's navigator, not a clone. After a hit, MoveToParent returns it
            // to the element. On a miss, MoveToAttribute leaves the position unchanged, so the
            // navigator ends on the same element in both cases. A null navigator throws.
            if (sub.MoveToAttribute(attribute, string.Empty))
            {
                strRes = sub.Value;
                sub.MoveToParent();
            }
            return strRes;
        }

        public static string GetNodeInnerText(XmlNode parentNode, string nodeName)
        {
            string sRes = String.Empty;
            try
            {
                // nodeName is an XPath relative to parentNode. InnerText joins the text of all
                // descendants, so <A><B>x</B>y</A> read as "A" gives "xy". A null parent or a bad
                // path yields "".
                XmlNode node = parentNode.SelectSingleNode(nodeName);
                if (node != null)
                    sRes = node.InnerText;
            }
            catch (Exception ex)
            {
            }

            return sRes;
        }

        public static int GetIntNodeValue(XmlNode parentNode, string tag, int defaultVal)
        {
            int nRes = defaultVal;
            string sInt = GetNodeInnerText(parentNode, tag);
            // A missing element, empty text or unparsable text all return defaultVal. For example,
            // <Count>7</Count> with tag "Count" gives 7, while <Count/> gives defaultVal.
            if (false == string.IsNullOrEmpty(sInt))
            {
                try
                {
                    nRes = Convert.ToInt32(sInt);
                }
                catch { }
            }

            return nRes;
        }

        public static bool GetBoolNodeValue(XmlNode parentNode, string tag, bool defaultVal)
        {
            bool bRes = defaultVal;
            string sBool = GetNodeInnerText(parentNode, tag);
            // Parsed by Convert.ToBoolean, so "True" or "false" in any case is accepted, and
            // anything else, including "1", leaves defaultVal.
            if (false == string.IsNullOrEmpty(sBool))
            {
                try
                {
                    bRes = Convert.ToBoolean(sBool);
                }
                catch { }
            }

            return bRes;
        }

        public static string GetStringNodeValue(XmlNode parentNode, string tag, string defaultVal)
        {
            string strRes = defaultVal;
            string strInner = GetNodeInnerText(parentNode, tag);
            // An element whose text is empty is treated like a missing one, so <Name/> returns
            // defaultVal rather than "".
            if (false == string.IsNullOrEmpty(strInner))
                strRes = strInner;

            return strRes;
        }

        private string GetInnerText(XmlNode parentNode, string tag)
        {
            string sRes = string.Empty;
            XmlNode node = parentNode.SelectSingleNode(tag);
            if (node != null)
                sRes = node.InnerText;

            return sRes;
        }


        #endregion

        #region XML file/string manipulation

        public static bool HasBOM(string xml, out Encoding encoding)
        {
            // The string is turned back into UTF-8 bytes before checking, so a string starting
            // with the character U+FEFF becomes EF BB BF and takes the first case, returning a
            // UTF8Encoding that emits a BOM. With no match, encoding stays ASCII and the result is
            // false.
            byte[] by = Encoding.UTF8.GetBytes(xml);
            bool hasBOM = false;
            encoding = Encoding.ASCII;

            // Padding short input with zero bytes keeps the index checks on by[1] through by[3] in
            // range. An empty string becomes four zero bytes and matches no case.
            if (by.Length < 4)
                Array.Resize(ref by, 4);

            switch (by[0])
            {
                case 0xEF:
                    if (by[1] == 0xBB && by[2] == 0xBF)
                    {
                        encoding = new System.Text.UTF8Encoding(true);
                        hasBOM = true;
                    }
                    break;
                case 0xFE:
                    if (by[1] == 0xFF)
                    {
                        encoding = Encoding.BigEndianUnicode;
                        hasBOM = true;
                    }
                    break;
                case 0xFF:
                    if (by[1] == 0xFE)
                    {
                        encoding = Encoding.Unicode;
                        hasBOM = true;
                    }
                    break;
                case 0x00:
                    if (by[1] == 0x00 && by[2] == 0xFE && by[3] == 0xFF)
                    {
                        encoding = new UTF32Encoding(true, true);
                        hasBOM = true;
                    }
                    break;
                case 0x2b:
                    if (by[1] == 0x2f && by[2] == 0x76)
                    {
                        encoding = Encoding.UTF7;
                        hasBOM = true;
                    }
                    break;
                default:
                    break;
            }

            return hasBOM;
        }

        /// <summary>
        /// Trims the BOM (Byte Order Mark) from an XML string.
        /// If xml is non-null / non-empty, returns a trimmed version.
        /// </summary>
        public static string RemoveBOM(string xml)
        {
            if (!string.IsNullOrEmpty(xml))
                return xml.Trim('\uFEFF', '\u200B');
            return string.Empty;
        }

        /// <summary>
        /// Can be used to check the content of the xml, loads the schema and then the data of an xml fragment
        /// </summary>
        public static System.Data.DataSet LoadDataSetFromXml1(string xmlContent, bool unused)
        {
            DataSet ds = new DataSet("QLMData");

            // XmlNodeType.Element makes the reader parse xmlContent as a fragment, and the null
            // resolver stops external resources from being fetched. An empty string skips both
            // reads and returns a DataSet with no tables. Parse errors are not caught.
            XmlTextReader reader = new XmlTextReader(xmlContent, XmlNodeType.Element, null);
            reader.XmlResolver = null;
            if (xmlContent.Length > 0)
            {
                // Schema and data are read from the same reader in sequence. ReadXml therefore
                // continues from wherever ReadXmlSchema stopped in the fragment.
                ds.ReadXmlSchema(reader);
                ds.ReadXml(reader);
            }
            return ds;
        }

        public static System.Data.DataSet LoadDataSetFromXml(string xmlContent)
        {
            // Loads data rather than only the schema.
            return LoadDataSetFromXml(xmlContent, false);
        }


        /// <summary>
        /// Load Xml string into new dataset
        /// deals with multiple xml data in same file
        /// </summary>
        public static System.Data.DataSet LoadDataSetFromXml(string xmlContent, bool loadSchemaOnly)
        {
            // Null or empty input returns null, not an empty DataSet. Exceptions from parsing are
            // not caught here; the finally blocks only make sure each reader is closed.
            if (string.IsNullOrEmpty(xmlContent))
                return null;

            System.Data.DataSet result = new DataSet("QlmXmlDataSet");

            XmlReaderSettings settings = new XmlReaderSettings();
            // Turning off CheckCharacters lets text holding characters outside the XML character
            // range load instead of throwing. Whitespace is kept as read.
            settings.CheckCharacters = false;
            settings.IgnoreWhitespace = false;

            XmlReader reader = XmlReader.Create(new StringReader(xmlContent), settings);
            try
            {
                if (xmlContent.Length > 0)
                {
                    if (loadSchemaOnly)
                        result.ReadXmlSchema(reader);
                    else
                    {
                        // MoveToContent skips the XML declaration, comments and leading
                        // whitespace, so ReadXml starts on the first element.
                        reader.MoveToContent();
                        // Fragment mode reads the content without first inferring a schema, which
                        // can leave the DataSet with no tables.
                        result.ReadXml(reader, XmlReadMode.Fragment);
                    }
                }
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }

            // When the first pass produced no tables, the content is read a second time. A new
            // reader is needed because the first one was consumed and closed.
            if (result.Tables == null || result.Tables.Count == 0)
            {
                reader = XmlReader.Create(new StringReader(xmlContent), settings);
                try
                {
                    if (xmlContent.Length > 0)
                    {
                        if (loadSchemaOnly)
                            result.ReadXmlSchema(reader);
                        else
                        {
                            reader.MoveToContent();
                            // Auto mode picks its behaviour from the content, inferring a schema
                            // from the data when none is present, so it can build tables where the
                            // Fragment pass built none. In schema-only mode the second pass simply
                            // repeats ReadXmlSchema.
                            result.ReadXml(reader, XmlReadMode.Auto);
                        }
                    }
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                }
            }

            return result;
        }



        #endregion
    }
}
