/*
 * Reads and writes typed values in XML attributes and element text, builds element paths on
 * demand, loads XML files and runs XPath queries on them, stores string arrays as numbered
 * attributes, checks text for byte-order marks and turns XML text into DataSets. Most readers
 * start from a fallback value and swallow exceptions, so a missing node, an absent attribute,
 * empty text or a bad format all give that fallback. Set helpers change only attributes that
 * already exist, while Add helpers also create missing ones through the owning XmlDocument.
 * ReadArrayProperty and WriteArrayProperty must build item names the same way, from the property
 * name, INSTANCE_SEPARATOR and a zero-based index.
 */
using System;
using System.Collections;
using System.Data;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace QlmLicenseLib
{
    /// <summary>
    /// Every member is static or const, so callers use the helpers without creating an instance.
    /// </summary>
    public class QlmXmlUtils
    {
        private const string op = "QlmXmlUtils";

        /// <summary>
        /// Returns the attribute's text when both the node and the attribute exist, and strDefault
        /// otherwise. An attribute that exists but is empty returns "", not the default, unlike the
        /// typed getters below. Nodes that are not elements have a null Attributes collection, so
        /// indexing it throws and the catch returns the default.
        /// </summary>
        public static string GetStringAttribute(XmlNode xmlNode, string strAttribute, string strDefault)
        {
            string value = strDefault;

            try
            {
                if (xmlNode != null && xmlNode.Attributes[strAttribute] != null)
                {
                    value = xmlNode.Attributes[strAttribute].Value;
                }
            }
            catch (Exception)
            {
            }

            return value;
        }

        /// <summary>
        /// Convert.ToBoolean accepts "True" or "false" in any case, with surrounding whitespace.
        /// For example, "TRUE" gives true, while "1", "yes" or "" leave bDefault in place, because
        /// the parse throws or is skipped.
        /// </summary>
        public static bool GetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bDefault)
        {
            bool result = bDefault;

            try
            {
                if (xmlNode != null && xmlNode.Attributes[strAttribute] != null)
                {
                    string strValue = xmlNode.Attributes[strAttribute].Value;

                    if (strValue.Length > 0)
                    {
                        result = Convert.ToBoolean(strValue);
                    }
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Runs the same steps as GetBoolAttribute, so for the same input it gives the same result.
        /// </summary>
        public static bool GetIsBoolAttribute(XmlNode xmlNode, string strAttribute, bool bDefault)
        {
            bool result = bDefault;

            try
            {
                if (xmlNode != null && xmlNode.Attributes[strAttribute] != null)
                {
                    string strValue = xmlNode.Attributes[strAttribute].Value;

                    if (strValue.Length > 0)
                    {
                        result = Convert.ToBoolean(strValue);
                    }
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// The value must parse as a decimal that fits 0 to 4294967295. For example, "12" gives 12,
        /// while "-1", "4294967296" or "abc" throw inside the try and return nDefault.
        /// </summary>
        public static uint GetUInt32Attribute(XmlNode xmlNode, string strAttribute, uint nDefault)
        {
            uint result = nDefault;

            try
            {
                if (xmlNode != null && xmlNode.Attributes[strAttribute] != null)
                {
                    string strValue = xmlNode.Attributes[strAttribute].Value;

                    if (strValue.Length > 0)
                    {
                        result = Convert.ToUInt32(strValue);
                    }
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// For example, "-7" gives -7, while "2147483648" overflows and "7.5" fails to parse, so
        /// both return nDefault.
        /// </summary>
        public static int GetInt32Attribute(XmlNode xmlNode, string strAttribute, int nDefault)
        {
            int result = nDefault;

            try
            {
                if (xmlNode != null && xmlNode.Attributes[strAttribute] != null)
                {
                    string strValue = xmlNode.Attributes[strAttribute].Value;

                    if (strValue.Length > 0)
                    {
                        result = Convert.ToInt32(strValue);
                    }
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Writes only when the attribute already exists and does nothing otherwise;
        /// AddBoolAttribute creates it. Convert.ToString writes "True" or "False", which
        /// GetBoolAttribute reads back.
        /// </summary>
        public static void SetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bValue)
        {
            try
            {
                if (xmlNode != null)
                {
                    XmlAttribute xmlAttribute = xmlNode.Attributes[strAttribute];

                    if (xmlAttribute != null)
                    {
                        string strValue = Convert.ToString(bValue);

                        xmlAttribute.Value = strValue;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Changes an existing attribute only. The value is written as plain decimal digits, which
        /// GetUInt32Attribute parses back.
        /// </summary>
        public static void SetUInt32Attribute(XmlNode xmlNode, string strAttribute, uint nValue)
        {
            try
            {
                if (xmlNode != null)
                {
                    XmlAttribute xmlAttribute = xmlNode.Attributes[strAttribute];

                    if (xmlAttribute != null)
                    {
                        string strValue = Convert.ToString(nValue);

                        xmlAttribute.Value = strValue;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Like the other Set helpers, it never creates the attribute, so a missing one is left
        /// missing with no error.
        /// </summary>
        public static void SetStringAttribute(XmlNode xmlNode, string strAttribute, string strValue)
        {
            try
            {
                if (xmlNode != null)
                {
                    XmlAttribute xmlAttribute = xmlNode.Attributes[strAttribute];

                    if (xmlAttribute != null)
                    {
                        xmlAttribute.Value = strValue;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Updates the attribute in place when present, or creates it. A null xmlNode does nothing
        /// and throws nothing.
        /// </summary>
        public static void AddStringAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, string strValue)
        {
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
                        // The attribute is created by the same document that owns xmlNode, because
                        // an attribute can be appended only to a node of its owning document.
                        xmlAttribute = doc.CreateAttribute(strAttribute);
                        xmlAttribute.Value = strValue;
                        xmlNode.Attributes.Append(xmlAttribute);
                    }
                }
            }
            catch
            {
                // If the first attempt throws, creation is tried once more outside any handler, so
                // a second failure goes to the caller.
                XmlAttribute xmlAttribute = doc.CreateAttribute(strAttribute);
                xmlAttribute.Value = strValue;
                xmlNode.Attributes.Append(xmlAttribute);
            }
        }

        /// <summary>
        /// Same update-or-create steps as AddStringAttribute, with the number stored as decimal
        /// text that GetUInt32Attribute and ReadUInt32Property can parse.
        /// </summary>
        public static void AddUInt32Attribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, uint uValue)
        {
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
                        xmlAttribute = doc.CreateAttribute(strAttribute);
                        xmlAttribute.Value = Convert.ToString(uValue);
                        xmlNode.Attributes.Append(xmlAttribute);
                    }
                }
            }
            catch
            {
                XmlAttribute xmlAttribute = doc.CreateAttribute(strAttribute);
                xmlAttribute.Value = Convert.ToString(uValue);
                xmlNode.Attributes.Append(xmlAttribute);
            }
        }

        /// <summary>
        /// Same update-or-create steps as AddStringAttribute; the value is stored as "True" or
        /// "False".
        /// </summary>
        public static void AddBoolAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, bool bValue)
        {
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
                        xmlAttribute = doc.CreateAttribute(strAttribute);
                        xmlAttribute.Value = Convert.ToString(bValue);
                        xmlNode.Attributes.Append(xmlAttribute);
                    }
                }
            }
            catch
            {
                XmlAttribute xmlAttribute = doc.CreateAttribute(strAttribute);
                xmlAttribute.Value = Convert.ToString(bValue);
                xmlNode.Attributes.Append(xmlAttribute);
            }
        }

        /// <summary>
        /// Returns the first node that xpath matches. If there is none and bCreate is set, it
        /// creates the path one element per segment and returns the deepest one. Returns null when
        /// nothing matches and bCreate is false.
        /// </summary>
        public static XmlNode SelectSingleNode(XmlDocument doc, XmlNode nodeParent, string xpath, bool bCreate)
        {
            XmlNode xmlNode = (nodeParent ?? doc).SelectSingleNode(xpath);

            // The first lookup runs against nodeParent, or the document when it is null. Creation runs only
            // when that lookup fails and bCreate is set. The single '&' evaluates both operands,
            // which is harmless for two plain values.
            if (xmlNode == null & bCreate)
            {
                char[] akSeparators = new char[] { '/' };
                string[] astrNodes = null;

                // Splitting on '/' and dropping empty entries lets "/A/B", "A/B" and "A//B" all
                // become ["A", "B"]. Each segment is used both as a relative query and as an
                // element name, so only plain name paths can be created.
                astrNodes = xpath.Split(akSeparators, StringSplitOptions.RemoveEmptyEntries);

                if (nodeParent == null)
                {
                    nodeParent = doc;
                }

                // Example: for "Settings/Licenses" under a null parent, the loop looks for a
                // Settings child of the document and creates it if missing, then does the same for
                // Licenses under it. Creating at document level needs the document to have no root
                // yet, or the first segment to name the existing root, because a document holds
                // only one element.
                for (int i = 0; i < astrNodes.GetLength(0); i++)
                {
                    xmlNode = nodeParent.SelectSingleNode(astrNodes[i]);

                    if (xmlNode == null)
                    {
                        xmlNode = doc.CreateElement(astrNodes[i]);
                        nodeParent.AppendChild(xmlNode);
                    }

                    // Each existing or new node becomes the parent for the next segment, so
                    // existing parts of the path are reused and not duplicated.
                    nodeParent = xmlNode;
                }
            }

            return xmlNode;
        }

        /// <summary>
        /// Always creates a new child, even when one with the same name exists. If appending fails,
        /// for example because the parent is null, the new element is still returned but is
        /// attached to nothing. Null comes back only when the element itself could not be created.
        /// </summary>
        public static XmlNode AddNode(XmlDocument doc, XmlNode nodeParent, string name)
        {
            XmlNode nodeAdded = null;

            try
            {
                nodeAdded = doc.CreateElement(name);

                nodeParent.AppendChild(nodeAdded);
            }
            catch (Exception)
            {
            }

            return nodeAdded;
        }

        /// <summary>
        /// Checks only the direct children of startNode, in document order, and returns the first
        /// one that carries an attribute with that name, whatever its value. A null startNode is
        /// caught and gives null.
        /// </summary>
        public static XmlNode FindAttribute(XmlNode startNode, string strAttribute)
        {
            try
            {
                XmlNode xmlNode = startNode.FirstChild;

                while (xmlNode != null)
                {
                    try
                    {
                        XmlAttribute xmlAttribute = null;

                        // Text and comment children have no attribute collection, so this throws
                        // for them; the inner catch then moves on to the next sibling without
                        // ending the scan.
                        xmlAttribute = xmlNode.Attributes[strAttribute];

                        if (xmlAttribute != null)
                        {
                            return xmlNode;
                        }
                    }
                    catch
                    {
                    }

                    xmlNode = xmlNode.NextSibling;
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Like the overload above, but the attribute's value must also match strValue.
        /// String.Compare with true ignores case, so "ABC" matches "abc".
        /// </summary>
        public static XmlNode FindAttribute(XmlNode startNode, string strAttribute, string strValue)
        {
            try
            {
                XmlNode xmlNode = startNode.FirstChild;

                while (xmlNode != null)
                {
                    try
                    {
                        XmlAttribute xmlAttribute = null;

                        xmlAttribute = xmlNode.Attributes[strAttribute];

                        if (xmlAttribute != null)
                        {
                            if (String.Compare(xmlAttribute.Value, strValue, true) == 0)
                            {
                                return xmlNode;
                            }
                        }
                    }
                    catch
                    {
                    }

                    xmlNode = xmlNode.NextSibling;
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Reads the whole file as text and parses it. Failures are swallowed and the document
        /// object is still returned, so a null result does not signal failure here; check
        /// DocumentElement instead.
        /// </summary>
        public static XmlDocument LoadDocument(string strFileName)
        {
            StreamReader r = null;
            XmlDocument doc = null;

            try
            {
                doc = new XmlDocument();
                // With no resolver, external DTDs and entities named in the file are not fetched
                // while it is parsed.
                doc.XmlResolver = null;

                r = File.OpenText(strFileName);
                string strXmlContent = r.ReadToEnd();

                doc.LoadXml(strXmlContent);
            }
            catch (XmlException)
            {
                // invalid xml file
            }
            catch (Exception)
            {
            }

            // Closing runs after both catch blocks, so the file handle is released whether or not
            // parsing succeeded.
            if (r != null)
            {
                r.Close();
            }

            return doc;
        }

        /// <summary>
        /// Parses the file again on every call into a read-only XPathDocument. A missing file, bad
        /// XML or an invalid xpath all return "", the same as an absent attribute.
        /// </summary>
        public static string GetAttributeFromXmlFile(string strXmlFile, string xpath, string attribute)
        {
            try
            {
                XPathDocument doc = new XPathDocument(strXmlFile);

                if (doc != null)
                {
                    XPathNavigator nav = doc.CreateNavigator();
                    XPathNodeIterator iter = nav.Select(xpath);

                    // Only the first match is used. If the attribute is absent, an empty string is
                    // returned.
                    if (iter.MoveNext())
                    {
                        XPathNavigator xNode = iter.Current;

                        // The empty namespace URI matches only attributes that have no namespace
                        // prefix.
                        if (xNode.MoveToAttribute(attribute, string.Empty))
                            return xNode.Value;
                    }
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns an iterator placed before its first match, so the caller must call MoveNext
        /// before reading Current. Returns null when the file cannot be loaded or the xpath is
        /// invalid.
        /// </summary>
        public static XPathNodeIterator GetXPathNodeIterator(string strXmlFile, string xpath)
        {
            try
            {
                XPathDocument doc = new XPathDocument(strXmlFile);

                if (doc != null)
                {
                    XPathNavigator nav = doc.CreateNavigator();
                    XPathNodeIterator iter = nav.Select(xpath);

                    return iter;
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Works on a navigator the caller already holds, so the file is not parsed again. Select
        /// does not move nav; only the iterator's own Current navigator is moved onto the
        /// attribute.
        /// </summary>
        public static string GetAttributeFromXPath(XPathNavigator nav, string xpath, string attribute)
        {
            string strValue = string.Empty;

            try
            {
                XPathNodeIterator iter = nav.Select(xpath);

                if (iter.MoveNext())
                {
                    XPathNavigator subnav = iter.Current;

                    // If the attribute is absent, strValue stays empty.
                    if (subnav.MoveToAttribute(attribute, string.Empty))
                        strValue = subnav.Value;
                }
            }
            catch (Exception)
            {
            }

            return strValue;
        }

        /// <summary>
        /// Returns false when the attribute is absent, when the collection is null or when the
        /// value is not "true" or "false" in any case. A stored "False" and a missing attribute
        /// therefore look the same.
        /// </summary>
        public static bool ReadBoolProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try
            {
                XmlAttribute xmlAttribute = dictAttributes[strProperty];

                if (xmlAttribute != null)
                {
                    string strValue = xmlAttribute.Value; ;

                    return Convert.ToBoolean(strValue);
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the stored text, or "" when the attribute is absent or the collection is null.
        /// </summary>
        public static string ReadStringProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try
            {
                XmlAttribute xmlAttribute = dictAttributes[strProperty];

                if (xmlAttribute != null)
                {
                    return xmlAttribute.Value;
                }

                return string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gives 0 for an absent attribute, an unparsable value or an overflow, the same as a
        /// stored "0".
        /// </summary>
        public static uint ReadUInt32Property(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try
            {
                XmlAttribute xmlAttribute = dictAttributes[strProperty];

                if (xmlAttribute != null)
                {
                    string strValue = xmlAttribute.Value;

                    return Convert.ToUInt32(strValue);
                }


                return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Only 0 to 65535 fit; for example "70000" overflows and returns 0.
        /// </summary>
        public static UInt16 ReadUInt16Property(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try
            {
                XmlAttribute xmlAttribute = dictAttributes[strProperty];

                if (xmlAttribute != null)
                {
                    string strValue = xmlAttribute.Value;

                    return Convert.ToUInt16(strValue);
                }

                return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Reads items named with INSTANCE_SEPARATOR and an index, such as Key__0, Key__1 and so
        /// on, until the first missing index. Empty items are skipped but reading goes on, so
        /// Key__0="a", Key__1="", Key__2="b" gives ["a", "b"]. A null collection throws on the
        /// first lookup, is caught and leaves the list empty.
        /// </summary>
        public static string[] ReadArrayProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty, int minItems)
        {
            ArrayList values = new ArrayList();

            string strName = string.Empty;

            try
            {
                // The loop has no end condition of its own; it ends only at a break, when the next
                // index is missing.
                for (uint i = 0; ; i++)
                {
                    strName = string.Format("{0}{1}{2}", strProperty, INSTANCE_SEPARATOR, i);
                    string strValue = string.Empty;

                    if (dictAttributes[strName] != null)
                    {
                        strValue = dictAttributes[strName].Value;

                        if (strValue == null)
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }

                    if (strValue.Length > 0)
                    {
                        values.Add(strValue);
                    }
                }

            }
            catch (Exception)
            {
            }

            int iSize = values.Count;

            // minItems only pads and never truncates. For example, two values with minItems 3 give
            // ["a", "b", null]. With -1, or any value not above the count, the array is exactly
            // the items read.
            if (minItems > -1)
            {
                if (minItems > iSize)
                {
                    iSize = minItems;
                }
            }

            string[] arrValues = new string[iSize];

            // CopyTo fills from index 0, so padding slots stay null rather than "".
            values.CopyTo(arrValues);

            return arrValues;
        }

        /// <summary>
        /// Stores values[i] under name__i, creating each missing attribute with the given document
        /// so that it can be appended to this collection. A null values array or collection is
        /// caught and nothing is written.
        /// </summary>
        public static void WriteArrayProperty(XmlDocument doc, XmlAttributeCollection dictAttributes, string strObject, string strProperty, string[] values)
        {
            try
            {
                // Indices 0 to values.Length-1 are written. Items left from a longer earlier array
                // are removed below, so ReadArrayProperty returns only the new ones.
                for (int i = 0; i < values.Length; i++)
                {
                    string strArrayItemName = string.Format("{0}{1}{2}", strProperty, INSTANCE_SEPARATOR, i);

                    if (dictAttributes[strArrayItemName] == null)
                    {
                        XmlAttribute xmlAttribute = doc.CreateAttribute(strArrayItemName);
                        dictAttributes.Append(xmlAttribute);
                    }

                    // Empty strings are stored, but ReadArrayProperty skips them, so writing ["a",
                    // "", "b"] reads back as ["a", "b"].
                    dictAttributes[strArrayItemName].Value = values[i];
                }

                // Example: with four items stored and two written, this removes Key__2 and Key__3
                // and stops at the missing Key__4. Removal stops at the first gap, the same point
                // where ReadArrayProperty stops reading.
                for (int i = values.Length; dictAttributes[string.Format("{0}{1}{2}", strProperty, INSTANCE_SEPARATOR, i)] != null; i++)
                {
                    dictAttributes.Remove(dictAttributes[string.Format("{0}{1}{2}", strProperty, INSTANCE_SEPARATOR, i)]);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Replaces every element with "" and keeps the length. A null array is caught and ignored.
        /// The result has "" where ReadArrayProperty's padding has null.
        /// </summary>
        public static void ClearArrayProperty(string[] arr)
        {
            try
            {
                int iSize = arr.GetLength(0);

                for (int i = 0; i < iSize; i++)
                {
                    arr.SetValue(string.Empty, i);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// On success it reads the value and moves back to the owning element, so the caller's
        /// navigator ends where it started. When the attribute is missing, MoveToAttribute leaves
        /// the position unchanged. There is no try block, so a null navigator throws.
        /// </summary>
        public static string GetAttribute(XPathNavigator sub, string attribute)
        {
            string strValue = string.Empty;

            bool bFound = sub.MoveToAttribute(attribute, string.Empty);

            if (bFound)
            {
                strValue = sub.Value;

                sub.MoveToParent();
            }

            return strValue;
        }

        /// <summary>
        /// nodeName is a relative XPath and only the first match is used. InnerText joins the text
        /// of all its descendants. A missing node or a null parent gives "".
        /// </summary>
        public static string GetNodeInnerText(XmlNode parentNode, string nodeName)
        {
            string strValue = string.Empty;

            try
            {
                XmlNode node = parentNode.SelectSingleNode(nodeName);

                if (node != null)
                {
                    strValue = node.InnerText;
                }
            }
            catch (Exception)
            {
            }

            return strValue;
        }

        /// <summary>
        /// Example: &lt;Count&gt;5&lt;/Count&gt; gives 5; an empty &lt;Count/&gt;, a missing tag or
        /// "5x" all give defaultVal.
        /// </summary>
        public static int GetIntNodeValue(XmlNode parentNode, string tag, int defaultVal)
        {
            int retVal = defaultVal;

            string strVal = QlmXmlUtils.GetNodeInnerText(parentNode, tag);

            if (!String.IsNullOrEmpty(strVal))
            {
                try
                {
                    retVal = Int32.Parse(strVal);
                }
                catch (Exception)
                {
                }
            }

            return retVal;
        }

        /// <summary>
        /// Boolean.Parse accepts "true" or "false" in any case; "1" or "yes" keep defaultVal.
        /// </summary>
        public static bool GetBoolNodeValue(XmlNode parentNode, string tag, bool defaultVal)
        {
            bool retVal = defaultVal;

            string strVal = QlmXmlUtils.GetNodeInnerText(parentNode, tag);

            if (!String.IsNullOrEmpty(strVal))
            {
                try
                {
                    retVal = Boolean.Parse(strVal);
                }
                catch (Exception)
                {
                }
            }

            return retVal;
        }

        /// <summary>
        /// Empty element text returns defaultVal, unlike GetStringAttribute, where an empty
        /// attribute returns "".
        /// </summary>
        public static string GetStringNodeValue(XmlNode parentNode, string tag, string defaultVal)
        {
            string retVal = defaultVal;

            string strVal = QlmXmlUtils.GetNodeInnerText(parentNode, tag);

            if (!String.IsNullOrEmpty(strVal))
            {
                retVal = strVal;
            }

            return retVal;
        }

        /// <summary>
        /// Joins a property name and an index, for example "Key" + "__" + 0 gives "Key__0".
        /// Changing it changes the names that ReadArrayProperty looks for, so attributes written
        /// under the old separator would no longer be read.
        /// </summary>
        public const string INSTANCE_SEPARATOR = "__";

        #region Bom

        /// <summary>
        /// Encodes the already-decoded string as UTF-8 and compares its first bytes with
        /// byte-order-mark signatures. A string that begins with U+FEFF encodes to EF BB BF and so
        /// reports UTF-8. One that begins with the characters "+/v" matches the UTF-7 signature.
        /// The out parameter is always assigned.
        /// </summary>
        public static bool HasBOM(string xml, out Encoding encoding)
        {
            bool retVal = false;

            byte[] data = Encoding.UTF8.GetBytes(xml);
            if (data.Length < 4)
                Array.Resize(ref data, 4);
            // Encoding.Default is returned, together with false, when no signature matches.
            encoding = Encoding.Default;

            // Shorter data is padded with zeros to the four bytes the last branch reads, so an
            // empty string gives false.
            if ((data[0] == 0x2b && data[1] == 0x2f && data[2] == 0x76))
            {
                encoding = Encoding.UTF7;
                retVal = true;
            }
            else if (data[0] == 0xef && data[1] == 0xbb && data[2] == 0xbf)
            {
                encoding = Encoding.UTF8;
                retVal = true;
            }
            else if (data[0] == 0xff && data[1] == 0xfe)
            {
                encoding = Encoding.Unicode; //UTF-16LE
                retVal = true;
            }
            else if (data[0] == 0xfe && data[1] == 0xff)
            {
                encoding = Encoding.BigEndianUnicode; //UTF-16BE
                retVal = true;
            }
            else if (data[0] == 0 && data[1] == 0 && data[2] == 0xfe && data[3] == 0xff)
            {
                encoding = Encoding.UTF32;
                retVal = true;
            }

            return retVal;
        }

        public static string RemoveBOM(string xml)
        {
            if (!string.IsNullOrEmpty(xml))
            {
                // '\uFEFF' Unicode: U+FEFF
                // '\u200B' Unicode: U+200B 
                return xml.Trim('\uFEFF', '\u200B');
            }
            else
            {
                return string.Empty;
            }
        }


        #endregion

        /// <summary>
        /// An empty string returns the named DataSet with no tables. A null string throws, because
        /// there is no null check before the length test.
        /// </summary>
        public static System.Data.DataSet LoadDataSetFromXml1(string xmlContent, bool unused)
        {
            DataSet xds = new DataSet("NewDataSet");

            // The reader parses the string as element content. ReadXmlSchema consumes it (data
            // without an inline schema is read whole to infer one), so the data is read through a
            // second reader over the same text.
            XmlReader xr = new XmlTextReader(xmlContent, XmlNodeType.Element, null) { XmlResolver = null };

            if (xmlContent.Length > 0)
            {
                xds.ReadXmlSchema(xr);
                // IgnoreSchema loads only data that fits the tables defined by the schema read on
                // the line above.
                xds.ReadXml(new XmlTextReader(xmlContent, XmlNodeType.Element, null) { XmlResolver = null }, XmlReadMode.IgnoreSchema);
            }

            return xds;
        }

        /// <summary>
        /// Loads data rather than only a schema.
        /// </summary>
        public static DataSet LoadDataSetFromXml(string xmlContent)
        {
            DataSet ds = QlmXmlUtils.LoadDataSetFromXml(xmlContent, false);
            return ds;
        }

        /// <summary>
        /// Null or empty text returns null. Malformed XML is not caught here, so the XmlException
        /// reaches the caller.
        /// </summary>
        public static DataSet LoadDataSetFromXml(string xmlContent, bool loadSchemaOnly)
        {
            if (String.IsNullOrEmpty(xmlContent))
            {
                return null;
            }

            DataSet ds = new DataSet("NewDataSet");

            // CheckCharacters false stops the reader from rejecting characters that fall outside
            // the XML character range. Whitespace nodes are passed on to the DataSet.
            var settings = new XmlReaderSettings
            {
                CheckCharacters = false,
                IgnoreWhitespace = false,
            };

            using (XmlReader xr = XmlReader.Create(new StringReader(xmlContent), settings))
            {
                if (xmlContent.Length > 0)
                {
                    if (loadSchemaOnly)
                    {
                        ds.ReadXmlSchema(xr);
                    }
                    else
                    {
                        // MoveToContent skips the declaration, comments and leading whitespace so
                        // that ReadXml starts at the first element.
                        xr.MoveToContent();
                        ds.ReadXml(xr, XmlReadMode.Fragment);
                    }
                }
            }

            // If the first pass created no tables, the text is read again with a fresh reader,
            // because the first one has been used up. In the data case this pass uses Auto mode,
            // which uses an inline schema when there is one and otherwise infers tables from the
            // data.
            if ((ds.Tables == null) || (ds.Tables.Count == 0))
            {
                using (XmlReader xr = XmlReader.Create(new StringReader(xmlContent), settings))
                {
                    if (xmlContent.Length > 0)
                    {
                        if (loadSchemaOnly)
                        {
                            ds.ReadXmlSchema(xr);
                        }
                        else
                        {
                            xr.MoveToContent();
                            ds.ReadXml(xr, XmlReadMode.Auto);
                        }
                    }
                }
            }

            // The DataSet can still have no tables if neither pass produced any.
            return ds;
        }
    }
}
