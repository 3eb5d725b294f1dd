/*
 * Wraps System.Xml, XPath and DataSet calls in static helpers that read, write or create
 * attributes and child elements, and load XML from files or strings. Most helpers swallow
 * exceptions and fall back to a caller-given default, an empty string, zero or null. The typed
 * getters parse attribute or element text and keep the default when the node, attribute or text is
 * missing or fails to parse. The Set* methods only overwrite an attribute that already exists,
 * while the Add* methods create it when it is missing. Array properties are stored as a run of
 * indexed attributes whose names come from StringTable format strings. The class keeps no state
 * besides its constants.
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
    public class QlmXmlUtils
    {
        private const string strClassName = "QlmXmlUtils";

        // QlmXmlUtils
        public static string GetStringAttribute(XmlNode xmlNode, string strAttribute, string strDefault)
        {
            // The result starts as the default and is returned unchanged on a null node, a missing
            // attribute or any exception.
            var result = strDefault;
            try
            {
                // XmlNode.Attributes is null for nodes that are not elements, such as text nodes.
                // Indexing it then throws, the catch below absorbs the error, and the default is
                // kept.
                if (xmlNode != null && xmlNode.Attributes[strAttribute] != null)
                {
                    // An empty attribute value is returned as an empty string, not as the default.
                    // The typed getters below behave differently because they check Length first.
                    result = xmlNode.Attributes[strAttribute].Value;
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        // QlmXmlUtils
        public static bool GetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bDefault)
        {
            var result = bDefault;
            try
            {
                if (xmlNode != null && xmlNode.Attributes[strAttribute] != null)
                {
                    var text = xmlNode.Attributes[strAttribute].Value;
                    // An empty value keeps the default instead of reaching Convert.ToBoolean,
                    // which would throw on it.
                    if (text.Length > 0)
                    {
                        // Convert.ToBoolean accepts "True" or "False" in any case, with
                        // surrounding whitespace. Input such as "1" or "yes" throws
                        // FormatException, the catch absorbs it, and bDefault is returned.
                        result = Convert.ToBoolean(text);
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        // QlmXmlUtils
        public static bool GetIsBoolAttribute(XmlNode xmlNode, string strAttribute, bool bDefault)
        {
            var result = bDefault;
            try
            {
                if (xmlNode != null && xmlNode.Attributes[strAttribute] != null)
                {
                    var text = xmlNode.Attributes[strAttribute].Value;
                    if (text.Length > 0)
                    {
                        // This uses the same parse as GetBoolAttribute: "false" gives false, and
                        // "0" keeps bDefault.
                        result = Convert.ToBoolean(text);
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        // QlmXmlUtils
        public static uint GetUInt32Attribute(XmlNode xmlNode, string strAttribute, uint nDefault)
        {
            var result = nDefault;
            try
            {
                if (xmlNode != null && xmlNode.Attributes[strAttribute] != null)
                {
                    var text = xmlNode.Attributes[strAttribute].Value;
                    if (text.Length > 0)
                    {
                        // Negative or too-large text, such as "-1" or "5000000000", throws
                        // OverflowException, so nDefault is returned.
                        result = Convert.ToUInt32(text);
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        // QlmXmlUtils
        public static int GetInt32Attribute(XmlNode xmlNode, string strAttribute, int nDefault)
        {
            var result = nDefault;
            try
            {
                if (xmlNode != null && xmlNode.Attributes[strAttribute] != null)
                {
                    var text = xmlNode.Attributes[strAttribute].Value;
                    if (text.Length > 0)
                    {
                        // int.Parse uses the current culture. "abc" or "3000000000" throws, the
                        // catch absorbs it, and nDefault is returned.
                        result = int.Parse(text);
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        // QlmXmlUtils
        public static void SetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bValue)
        {
            try
            {
                if (xmlNode != null)
                {
                    var xmlAttribute = xmlNode.Attributes[strAttribute];
                    var flag = xmlAttribute != null;
                    // A missing attribute means nothing is written. Only the Add* methods create
                    // attributes.
                    if (flag)
                    {
                        // Convert.ToString(bool) produces "True" or "False", which
                        // GetBoolAttribute reads back.
                        var value = Convert.ToString(bValue);
                        xmlAttribute.Value = value;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        // QlmXmlUtils
        public static void SetUInt32Attribute(XmlNode xmlNode, string strAttribute, uint nValue)
        {
            try
            {
                if (xmlNode != null)
                {
                    var xmlAttribute = xmlNode.Attributes[strAttribute];
                    var flag = xmlAttribute != null;
                    if (flag)
                    {
                        // The value is written in decimal form, so 42 becomes "42" and
                        // GetUInt32Attribute can read it back.
                        var value = Convert.ToString(nValue);
                        xmlAttribute.Value = value;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        // QlmXmlUtils
        public static void SetStringAttribute(XmlNode xmlNode, string strAttribute, string strValue)
        {
            try
            {
                if (xmlNode != null)
                {
                    var xmlAttribute = xmlNode.Attributes[strAttribute];
                    var flag = xmlAttribute != null;
                    if (flag)
                    {
                        // Like the other Set* methods, this writes only when the attribute already
                        // exists on the node.
                        xmlAttribute.Value = strValue;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        // QlmXmlUtils
        public static void AddStringAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, string strValue)
        {
            try
            {
                if (xmlNode != null)
                {
                    // An existing attribute is overwritten in place and the method returns, so the
                    // attribute is never added twice.
                    var xmlAttribute = xmlNode.Attributes[strAttribute];
                    var flag = xmlAttribute != null;
                    if (flag)
                    {
                        xmlAttribute.Value = strValue;
                        return;
                    }
                    // The attribute is created through doc, so doc is expected to be the document
                    // that owns xmlNode.
                    var xmlAttribute2 = doc.CreateAttribute(strAttribute);
                    xmlAttribute2.Value = strValue;
                    xmlNode.Attributes.Append(xmlAttribute2);
                }
            }
            catch
            {
                // This retry runs when the first attempt threw, for example because Attributes was
                // null. It sits outside any try, so a second failure reaches the caller.
                var xmlAttribute3 = doc.CreateAttribute(strAttribute);
                xmlAttribute3.Value = strValue;
                xmlNode.Attributes.Append(xmlAttribute3);
            }
        }

        // QlmXmlUtils
        public static void AddUInt32Attribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, uint uValue)
        {
            try
            {
                if (xmlNode != null)
                {
                    var xmlAttribute = xmlNode.Attributes[strAttribute];
                    var flag = xmlAttribute != null;
                    if (flag)
                    {
                        // The value is stored in decimal text form, matching what
                        // GetUInt32Attribute and ReadUInt32Property parse.
                        xmlAttribute.Value = Convert.ToString(uValue);
                        return;
                    }
                    var xmlAttribute2 = doc.CreateAttribute(strAttribute);
                    xmlAttribute2.Value = Convert.ToString(uValue);
                    xmlNode.Attributes.Append(xmlAttribute2);
                }
            }
            catch
            {
                // This repeats the create-and-append step without protection, so an exception here
                // propagates to the caller.
                var xmlAttribute3 = doc.CreateAttribute(strAttribute);
                xmlAttribute3.Value = Convert.ToString(uValue);
                xmlNode.Attributes.Append(xmlAttribute3);
            }
        }

        // QlmXmlUtils
        public static void AddBoolAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, bool bValue)
        {
            try
            {
                if (xmlNode != null)
                {
                    var xmlAttribute = xmlNode.Attributes[strAttribute];
                    var flag = xmlAttribute != null;
                    if (flag)
                    {
                        // The value is stored as "True" or "False" via Convert.ToString.
                        xmlAttribute.Value = Convert.ToString(bValue);
                        return;
                    }
                    var xmlAttribute2 = doc.CreateAttribute(strAttribute);
                    xmlAttribute2.Value = Convert.ToString(bValue);
                    xmlNode.Attributes.Append(xmlAttribute2);
                }
            }
            catch
            {
                var xmlAttribute3 = doc.CreateAttribute(strAttribute);
                xmlAttribute3.Value = Convert.ToString(bValue);
                xmlNode.Attributes.Append(xmlAttribute3);
            }
        }

        // QlmXmlUtils
        public static XmlNode SelectSingleNode(XmlDocument doc, XmlNode nodeParent, string xpath, bool bCreate)
        {
            XmlNode xmlNode = null;
            // The first lookup runs against the whole document with the full xpath, not relative
            // to nodeParent.
            xmlNode = doc.SelectSingleNode(xpath);
            // If the node is found, or bCreate is false, the lookup result is returned as is, and
            // it may be null.
            var flag = xmlNode == null & bCreate;
            if (flag)
            {
                // Empty segments are dropped, so "/A/B" and "A/B" both give the steps A and B.
                var array = xpath.Split(new[]
                {
                    '/'
                }, StringSplitOptions.RemoveEmptyEntries);
                // With no parent given, creation starts at the document node itself.
                if (nodeParent == null)
                {
                    nodeParent = doc;
                }
                for (var num = 0; num < array.Length; num++)
                {
                    // Each segment is evaluated as a relative path from the current parent. An
                    // existing child is reused; a missing one is created and appended. For
                    // example, with A present and B absent, "/A/B" reuses A, creates B under A and
                    // returns B.
                    xmlNode = nodeParent.SelectSingleNode(array[num]);
                    var flag2 = xmlNode == null;
                    if (flag2)
                    {
                        xmlNode = doc.CreateElement(array[num]);
                        nodeParent.AppendChild(xmlNode);
                    }
                    // The found or created node becomes the parent for the next segment, so the
                    // node returned is the one for the last segment.
                    nodeParent = xmlNode;
                }
            }
            return xmlNode;
        }

        // QlmXmlUtils
        public static XmlNode AddNode(XmlDocument doc, XmlNode nodeParent, string name)
        {
            XmlNode xmlNode = null;
            try
            {
                // If AppendChild throws, for example on a null parent, the created but detached
                // element is still returned. Null comes back only when CreateElement itself fails,
                // such as on an invalid name.
                xmlNode = doc.CreateElement(name);
                nodeParent.AppendChild(xmlNode);
            }
            catch (Exception)
            {
            }
            return xmlNode;
        }

        // QlmXmlUtils
        public static XmlNode FindAttribute(XmlNode startNode, string strAttribute)
        {
            XmlNode xmlNode = null;
            try
            {
                // Only the direct children of startNode are scanned, not deeper descendants. The
                // first child carrying the attribute is returned, or null if none does.
                var xmlNode2 = startNode.FirstChild;
                while (xmlNode2 != null)
                {
                    // Children without an attribute collection, such as text or comment nodes,
                    // throw on the indexer. This inner catch skips them so the scan continues.
                    try
                    {
                        if (xmlNode2.Attributes[strAttribute] != null)
                        {
                            xmlNode = xmlNode2;
                            break;
                        }
                    }
                    catch
                    {
                    }
                    xmlNode2 = xmlNode2.NextSibling;
                }
            }
            catch (Exception)
            {
            }
            return xmlNode;
        }

        // QlmXmlUtils
        public static XmlNode FindAttribute(XmlNode startNode, string strAttribute, string strValue)
        {
            XmlNode xmlNode = null;
            try
            {
                var xmlNode2 = startNode.FirstChild;
                while (xmlNode2 != null)
                {
                    try
                    {
                        // The value match ignores case, so an attribute value "ABC" matches
                        // strValue "abc".
                        if (xmlNode2.Attributes[strAttribute] != null &&
                            string.Compare(xmlNode2.Attributes[strAttribute].Value, strValue, true) == 0)
                        {
                            xmlNode = xmlNode2;
                            break;
                        }
                    }
                    catch
                    {
                    }
                    xmlNode2 = xmlNode2.NextSibling;
                }
            }
            catch (Exception)
            {
            }
            return xmlNode;
        }

        // QlmXmlUtils
        public static XmlDocument LoadDocument(string strFileName)
        {
            XmlDocument xmlDocument = null;
            StreamReader streamReader = null;
            try
            {
                xmlDocument = new XmlDocument();
                // With a null resolver, external DTDs and entities referenced by the file are not
                // fetched.
                xmlDocument.XmlResolver = null;
                // StreamReader detects a byte order mark and otherwise reads the file as UTF-8.
                streamReader = new StreamReader(strFileName);
                var innerXml = streamReader.ReadToEnd();
                // A missing file or malformed XML is swallowed here. The XmlDocument object is
                // still returned, so a non-null result does not prove the load succeeded.
                xmlDocument.InnerXml = innerXml;
            }
            catch (XmlException)
            {
            }
            catch (Exception)
            {
            }
            // Close runs after the catches, so the file is released whether or not reading or
            // parsing failed.
            streamReader?.Close();
            return xmlDocument;
        }

        // QlmXmlUtils
        public static string GetAttributeFromXmlFile(string strXmlFile, string xpath, string attribute)
        {
            try
            {
                // XPathDocument loads the whole file read-only. A missing file or a bad xpath
                // falls to the catch and yields an empty string.
                var xPathDocument = new XPathDocument(strXmlFile);
                var flag = xPathDocument != null;
                if (flag)
                {
                    var xPathNavigator = xPathDocument.CreateNavigator();
                    var xPathNodeIterator = xPathNavigator.Select(xpath);
                    // Only the first node matched by xpath is examined.
                    var flag2 = xPathNodeIterator.MoveNext();
                    if (flag2)
                    {
                        var xPathNavigator2 = xPathNodeIterator.Current;
                        // As in GetAttributeFromXPath, a missing attribute gives an empty string.
                        if (xPathNavigator2.MoveToAttribute(attribute, string.Empty))
                            return xPathNavigator2.Value;
                    }
                }
            }
            catch
            {
            }
            return string.Empty;
        }

        // QlmXmlUtils
        public static XPathNodeIterator GetXPathNodeIterator(string strXmlFile, string xpath)
        {
            try
            {
                // The file is parsed again on every call, and nothing is cached.
                var xPathDocument = new XPathDocument(strXmlFile);
                var flag = xPathDocument != null;
                if (flag)
                {
                    var xPathNavigator = xPathDocument.CreateNavigator();
                    var xPathNodeIterator = xPathNavigator.Select(xpath);
                    // The returned iterator is positioned before the first match, so callers must
                    // call MoveNext before reading Current. A load or xpath failure returns null
                    // instead.
                    return xPathNodeIterator;
                }
            }
            catch
            {
            }
            XPathNodeIterator xPathNodeIterator2 = null;
            return xPathNodeIterator2;
        }

        // QlmXmlUtils
        public static string GetAttributeFromXPath(XPathNavigator nav, string xpath, string attribute)
        {
            var text = string.Empty;
            try
            {
                // The xpath is evaluated relative to nav's current position, and Select leaves nav
                // itself where it was.
                var xPathNodeIterator = nav.Select(xpath);
                var hasItems = xPathNodeIterator.MoveNext();
                if (hasItems)
                {
                    var xPathNavigator = xPathNodeIterator.Current;
                    // If the attribute is missing, text stays an empty string.
                    if (xPathNavigator.MoveToAttribute(attribute, string.Empty))
                        text = xPathNavigator.Value;
                }
            }
            catch (Exception)
            {
            }
            return text;
        }

        // QlmXmlUtils
        public static bool ReadBoolProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try
            {
                // A missing attribute, a null collection and an unparsable value all give false,
                // so false cannot tell absence apart from a stored "False".
                var xmlAttribute = dictAttributes[strProperty];
                if (xmlAttribute != null)
                {
                    var text = xmlAttribute.Value;
                    return Convert.ToBoolean(text);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        // QlmXmlUtils
        public static string ReadStringProperty(XmlAttributeCollection dictAttributes, string strObject,
            string strProperty)
        {
            try
            {
                // A missing attribute and a null collection both give an empty string.
                var xmlAttribute = dictAttributes[strProperty];
                if (xmlAttribute != null)
                {
                    var text = xmlAttribute.Value;
                    return text;
                }
                return string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        // QlmXmlUtils
        public static uint ReadUInt32Property(XmlAttributeCollection dictAttributes, string strObject,
            string strProperty)
        {
            try
            {
                var xmlAttribute = dictAttributes[strProperty];
                if (xmlAttribute != null)
                {
                    var text = xmlAttribute.Value;
                    // Empty, negative or out-of-range text such as "-5" throws inside
                    // Convert.ToUInt32, so the result is 0u.
                    return Convert.ToUInt32(text);
                }
                return 0u;
            }
            catch (Exception)
            {
                return 0u;
            }
        }

        // QlmXmlUtils
        public static ushort ReadUInt16Property(XmlAttributeCollection dictAttributes, string strObject,
            string strProperty)
        {
            try
            {
                var xmlAttribute = dictAttributes[strProperty];
                if (xmlAttribute != null)
                {
                    var text = xmlAttribute.Value;
                    // Only text within 0 to 65535 parses. "70000" overflows and yields 0.
                    return Convert.ToUInt16(text);
                }
                return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        // QlmXmlUtils
        public static string[] ReadArrayProperty(XmlAttributeCollection dictAttributes, string strObject,
            string strProperty, int minItems)
        {
            var arrayList = new ArrayList();
            var text = string.Empty;
            try
            {
                var i = 0;
                while (true)
                {
                    var text2 = string.Empty;
                    // Each attribute name is built from two StringTable format strings,
                    // strProperty and the running index i.
                    text = string.Format(StringTable.Lookup(152755), strProperty, StringTable.Lookup(148309), i);
                    // Reading stops at the first missing index. With attributes at indexes 0, 1
                    // and 3, only 0 and 1 are read.
                    var flag = dictAttributes[text] != null;
                    if (!flag)
                    {
                        break;
                    }
                    text2 = dictAttributes[text].Value;
                    var flag2 = text2 == null;
                    if (flag2)
                    {
                        break;
                    }
                    // Empty values are skipped without ending the loop, so later items move down.
                    // Values "a", "", "c" at indexes 0 to 2 give ["a", "c"].
                    var flag3 = text2.Length > 0;
                    if (flag3)
                    {
                        arrayList.Add(text2);
                    }
                    i++;
                }
            }
            catch (Exception)
            {
            }
            var num = arrayList.Count;
            // When minItems exceeds the count, the array is padded. For example, two values with
            // minItems 5 give length 5. A minItems of -1, or one below the count, leaves the
            // length at the count.
            var flag4 = minItems > -1 && minItems > num;
            if (flag4)
            {
                num = minItems;
            }
            var array = new string[num];
            // Values fill the array from index 0, and any padding slots stay null rather than
            // empty strings.
            arrayList.CopyTo(array);
            return array;
        }

        // QlmXmlUtils
        public static void WriteArrayProperty(XmlDocument doc, XmlAttributeCollection dictAttributes, string strObject,
            string strProperty, string[] values)
        {
            try
            {
                var i = 0;
                // A null values array throws here, the catch absorbs it, and nothing is written.
                while (i < values.Length)
                {
                    var text = string.Format(StringTable.Lookup(148040), strProperty, StringTable.Lookup(148062), i);
                    // An attribute that already exists is reused. Attributes for indexes at or
                    // beyond values.Length are left in place, not removed.
                    var flag = dictAttributes[text] == null;
                    if (flag)
                    {
                        var xmlAttribute = doc.CreateAttribute(text);
                        dictAttributes.Append(xmlAttribute);
                    }
                    // The value is assigned through a lookup by name, which covers both the reused
                    // and the newly appended attribute. A failure part-way leaves the earlier
                    // indexes already written.
                    dictAttributes[text].Value = values[i];
                    i++;
                }
            }
            catch (Exception)
            {
            }
        }

        // QlmXmlUtils
        public static void ClearArrayProperty(string[] arr)
        {
            try
            {
                var num = arr.Length;
                for (var i = 0; i < num; i++)
                {
                    // Every slot becomes an empty string and the array length is kept. A null
                    // array is absorbed by the catch.
                    arr[i] = string.Empty;
                }
            }
            catch (Exception)
            {
            }
        }

        // QlmXmlUtils
        public static string GetAttribute(XPathNavigator sub, string attribute)
        {
            string result = null;
            result = string.Empty;
            // When the attribute exists, this moves sub onto it. When it does not, sub stays where
            // it was and an empty string is returned.
            var flag = sub.MoveToAttribute(attribute, string.Empty);
            if (flag)
            {
                result = sub.Value;
                // This moves sub back to the owning element, so the caller's navigator ends where
                // it started.
                sub.MoveToParent();
            }
            return result;
        }

        // QlmXmlUtils
        public static string GetNodeInnerText(XmlNode parentNode, string nodeName)
        {
            var result = string.Empty;
            try
            {
                // nodeName is an XPath relative to parentNode, and only the first match is used.
                // InnerText joins the text of all its descendants. A null parent or an invalid
                // XPath yields an empty string.
                var xmlNode = parentNode.SelectSingleNode(nodeName);
                var flag = xmlNode != null;
                if (flag)
                {
                    result = xmlNode.InnerText;
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        // QlmXmlUtils
        public static int GetIntNodeValue(XmlNode parentNode, string tag, int defaultVal)
        {
            int result;
            result = defaultVal;
            // GetNodeInnerText turns every failure into an empty string, so a missing element
            // keeps defaultVal.
            var text = GetNodeInnerText(parentNode, tag);
            var flag = !string.IsNullOrEmpty(text);
            if (flag)
            {
                try
                {
                    // Surrounding whitespace is allowed, so "  12 " gives 12. "12.5" or "abc"
                    // throws and keeps defaultVal.
                    result = Convert.ToInt32(text);
                }
                catch
                {
                }
            }
            return result;
        }

        // QlmXmlUtils
        public static bool GetBoolNodeValue(XmlNode parentNode, string tag, bool defaultVal)
        {
            bool result;
            result = defaultVal;
            var text = GetNodeInnerText(parentNode, tag);
            var flag = !string.IsNullOrEmpty(text);
            if (flag)
            {
                try
                {
                    // bool.Parse accepts "true" or "False" in any case. "1" throws and keeps
                    // defaultVal.
                    result = bool.Parse(text);
                }
                catch
                {
                }
            }
            return result;
        }

        // QlmXmlUtils
        public static string GetStringNodeValue(XmlNode parentNode, string tag, string defaultVal)
        {
            string result = null;
            result = defaultVal;
            var text = GetNodeInnerText(parentNode, tag);
            // An element with empty text returns defaultVal. GetStringAttribute instead returns ""
            // for an empty attribute.
            var flag = !string.IsNullOrEmpty(text);
            if (flag)
            {
                result = text;
            }
            return result;
        }

        // QlmXmlUtils
        public static bool HasBOM(string xml, out System.Text.Encoding encoding)
        {
            var flag = false;
            encoding = null;
            var array = new byte[16];
            // The string is encoded as UTF-8 and its leading bytes are tested. This replaces the
            // 16-byte array allocated above.
            array = Encoding.UTF8.GetBytes(xml);
            // Short input is padded with zero bytes to 4, so the index checks below stay in range.
            // An empty string becomes four zero bytes and matches nothing.
            if (array.Length < 4)
            {
                Array.Resize(ref array, 4);
            }
            // EF BB BF is the UTF-8 encoding of U+FEFF, so a string that begins with a decoded BOM
            // character matches here.
            var result = array[0] == 239 && array[1] == 187 && array[2] == 191;
            if (result)
            {
                encoding = Encoding.UTF8;
                flag = true;
            }
            else
            {
                // Next come the UTF-16 little-endian mark FF FE and the big-endian mark FE FF. The
                // first pattern that matches sets encoding.
                result = array[0] == 255 && array[1] == 254;
                if (result)
                {
                    encoding = Encoding.Unicode;
                    flag = true;
                }
                else
                {
                    result = array[0] == 254 && array[1] == 255;
                    if (result)
                    {
                        encoding = Encoding.BigEndianUnicode;
                        flag = true;
                    }
                    else
                    {
                        // This checks the UTF-32 big-endian mark 00 00 FE FF. The UTF7 mark prefix
                        // 2B 2F 76 is checked last.
                        result = array[0] == 0 && array[1] == 0 && array[2] == 254 && array[3] == 255;
                        if (result)
                        {
                            encoding = new UTF32Encoding(true, true);
                            flag = true;
                        }
                        else
                        {
                            result = array[0] == 43 && array[1] == 47 && array[2] == 118;
                            if (result)
                            {
                                encoding = Encoding.UTF7;
                                flag = true;
                            }
                        }
                    }
                }
            }
            // The result is true with encoding set when a pattern matched. Otherwise it is false
            // and encoding stays null.
            return result;
        }

        // QlmXmlUtils
        public static string RemoveBOM(string xml)
        {
            string result;
            if (string.IsNullOrEmpty(xml))
            {
                result = string.Empty;
            }
            else
            {
                // Trim strips any number of U+FEFF and U+200B characters from both ends, and
                // leaves ordinary whitespace alone.
                result = xml.Trim(new char[]
                {
                    '\uFEFF',
                    '\u200B'
                });
            }
            return result;
        }

        // QlmXmlUtils
        public const string INSTANCE_SEPARATOR = "__";

        // QlmXmlUtils
        public static DataSet LoadDataSetFromXml1(string xmlContent, bool unused)
        {
            DataSet result = null;
            XmlTextReader xmlReader = null;
            // The DataSet name comes from StringTable. This method has no exception handling, so
            // invalid XML or null content reaches the caller.
            result = new DataSet(StringTable.Lookup(148185));
            // XmlNodeType.Element makes the reader parse xmlContent as an element fragment rather
            // than a full document.
            xmlReader = new XmlTextReader(xmlContent, XmlNodeType.Element, null);
            xmlReader.XmlResolver = null;
            // Empty content returns the new, empty DataSet without reading anything.
            var flag = xmlContent.Length > 0;
            if (flag)
            {
                // Both calls share one reader, so ReadXml continues from where ReadXmlSchema
                // stopped.
                result.ReadXmlSchema(xmlReader);
                result.ReadXml(xmlReader);
            }
            return result;
        }

        // QlmXmlUtils
        public static DataSet LoadDataSetFromXml(string xmlContent)
        {
            DataSet result = null;
            // This delegates with loadSchemaOnly false, so data rows are loaded.
            result = LoadDataSetFromXml(xmlContent, false);
            return result;
        }

        // QlmXmlUtils
        public static DataSet LoadDataSetFromXml(string xmlContent, bool loadSchemaOnly)
        {
            DataSet result = null;
            // Null or empty input returns null here, whereas LoadDataSetFromXml1 returns an empty
            // DataSet.
            var flag = string.IsNullOrEmpty(xmlContent);
            if (flag)
            {
                result = null;
            }
            else
            {
                result = new DataSet(StringTable.Lookup(145806));
                var obj = new XmlReaderSettings();
                // Turning off character checking lets characters outside the XML-allowed range
                // pass without throwing. Whitespace nodes are also kept.
                obj.CheckCharacters = false;
                obj.IgnoreWhitespace = false;
                var settings = obj;
                var reader = XmlReader.Create(new StringReader(xmlContent), settings);
                try
                {
                    // This is true here, because empty input was handled above.
                    var flag2 = xmlContent.Length > 0;
                    if (flag2)
                    {
                        var flag3 = loadSchemaOnly;
                        if (flag3)
                        {
                            result.ReadXmlSchema(reader);
                        }
                        else
                        {
                            // MoveToContent skips the declaration, comments and whitespace so that
                            // reading starts at the first element.
                            reader.MoveToContent();
                            // Fragment mode relies on a schema already present in the DataSet.
                            // With none, this pass may create no tables, which triggers the retry
                            // below.
                            result.ReadXml(reader, XmlReadMode.Fragment);
                        }
                    }
                }
                finally
                {
                    // The reader is disposed in finally even when a read throws. The exception
                    // itself still propagates, because there is no catch.
                    var flag4 = reader != null;
                    if (flag4)
                    {
                        reader.Dispose();
                    }
                }
                // If the first pass produced no tables, the content is parsed again. A new reader
                // is required because the first one was consumed and disposed.
                var flag5 = result.Tables == null || result.Tables.Count == 0;
                if (flag5)
                {
                    var reader2 = XmlReader.Create(new StringReader(xmlContent), settings);
                    try
                    {
                        var flag6 = xmlContent.Length > 0;
                        if (flag6)
                        {
                            var flag7 = loadSchemaOnly;
                            if (flag7)
                            {
                                result.ReadXmlSchema(reader2);
                            }
                            else
                            {
                                reader2.MoveToContent();
                                // Auto mode uses an inline schema when present and otherwise
                                // infers tables from the data. In schema-only mode, the retry
                                // simply repeats ReadXmlSchema.
                                result.ReadXml(reader2, XmlReadMode.Auto);
                            }
                        }
                    }
                    finally
                    {
                        var flag8 = reader2 != null;
                        if (flag8)
                        {
                            reader2.Dispose();
                        }
                    }
                }
            }
            return result;
        }
    }
}
