using System;
using System.Collections;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.IO;

namespace IsUtils
{
    /// <summary>
    /// Static helpers for reading, writing and locating XML attributes and nodes through
    /// XmlDocument and XPath. Most methods wrap their work in try/catch, log through an error
    /// logger with a numeric code, and return a default instead of throwing. Because of this, a
    /// caller cannot tell a missing value from one that failed to parse. SelectSingleNode,
    /// GetAttribute, HasBOM and ReplaceLowOrderASCIICharacters have no handler of their own and let
    /// exceptions through.
    /// </summary>
    public class IsXmlUtils
    {
        private const string sdk = "IsXmlUtils";
        public const string INSTANCE_SEPARATOR = "__";

        /// <summary>
        /// Returns the attribute text unchanged, including an empty string, and falls back to
        /// strDefault only when the node is null or lacks the attribute. A node whose Attributes
        /// collection is null, such as a text node, throws inside the try; after logging, the
        /// result is also strDefault.
        /// </summary>
        public static string GetStringAttribute(XmlNode xmlNode, string strAttribute, string strDefault)
        {
            string strResult;
            strResult = strDefault;
            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        strResult = xmlNode.Attributes[strAttribute].Value;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.WriteLog(ex, strAttribute, 5, StringTable.Resolve(66735));
            }
            return strResult;
        }
        /// <summary>
        /// Has no caller-supplied default. A null node, a missing attribute or an exception from
        /// DateAttributeParser.Parse all give DateTime.MinValue, so callers compare against that
        /// value to detect absence.
        /// </summary>
        public static DateTime GetDateAttribute(XmlNode xmlNode, string strAttribute, string dateFormat)
        {
            DateTime dResult;
            dResult = DateTime.MinValue;
            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        dResult = DateAttributeParser.Parse(xmlNode.Attributes[strAttribute].Value, dateFormat);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.WriteLog(ex, strAttribute, 125, StringTable.Resolve(67234));
            }
            return dResult;
        }
        /// <summary>
        /// An empty attribute value keeps bDefault rather than being parsed. Convert.ToBoolean
        /// accepts "True" or "False" in any letter case. Any other text, such as "yes" or "1",
        /// raises FormatException, which is logged with the node and attribute names and leaves
        /// bDefault as the result.
        /// </summary>
        public static bool GetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bDefault)
        {
            string sValue = default;
            bool bResult = bDefault;
            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        sValue = xmlNode.Attributes[strAttribute].Value;
                        if (sValue != null && sValue.Length > 0)
                        {
                            bResult = Convert.ToBoolean(sValue);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.WriteLog(ex, string.Format(StringTable.Resolve(67222), xmlNode.Name, strAttribute), 10, StringTable.Resolve(72839));
            }
            return bResult;
        }
        /// <summary>
        /// Follows the same pattern as GetBoolAttribute, with parsing delegated to
        /// IsBoolParser.Parse. A null or empty value keeps bDefault, and any exception from Parse
        /// is logged and also returns bDefault.
        /// </summary>
        public static IsBool GetIsBoolAttribute(XmlNode xmlNode, string strAttribute, IsBool bDefault)
        {
            string sValue = default;
            IsBool bResult = bDefault;
            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        sValue = xmlNode.Attributes[strAttribute].Value;
                        if (sValue != null)
                        {
                            if (sValue.Length > 0)
                            {
                                bResult = IsBoolParser.Parse(sValue);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.WriteLog(ex, strAttribute, 15, StringTable.Resolve(72924));
            }
            return bResult;
        }
        /// <summary>
        /// Parsing uses Convert.ToUInt32, so "42" gives 42, "-1" raises OverflowException and "4x"
        /// raises FormatException. In both failure cases nDefault comes back after the error is
        /// logged.
        /// </summary>
        public static uint GetUInt32Attribute(XmlNode xmlNode, string strAttribute, uint nDefault)
        {
            string sValue = default;
            uint nResult = nDefault;
            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        sValue = xmlNode.Attributes[strAttribute].Value;
                        if (sValue != null && sValue.Length > 0)
                        {
                            nResult = Convert.ToUInt32(sValue);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.WriteLog(ex, strAttribute, 20, StringTable.Resolve(73587));
            }
            return nResult;
        }
        /// <summary>
        /// The signed counterpart of GetUInt32Attribute: "-7" parses to -7, while "2147483648"
        /// overflows Int32 and returns nDefault.
        /// </summary>
        public static int GetInt32Attribute(XmlNode xmlNode, string strAttribute, int nDefault)
        {
            string sValue = default;
            int nResult = nDefault;
            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        sValue = xmlNode.Attributes[strAttribute].Value;
                        if (sValue != null && sValue.Length > 0)
                        {
                            nResult = Convert.ToInt32(sValue);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.WriteLog(ex, strAttribute, 25, StringTable.Resolve(69683));
            }
            return nResult;
        }
        /// <summary>
        /// Only rewrites an attribute that already exists; if the node lacks it, nothing is added
        /// and the call returns silently. Use AddBoolAttribute to create the attribute. The text
        /// written is bool.ToString(), "True" or "False", which GetBoolAttribute reads back.
        /// </summary>
        public static void SetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bValue)
        {
            XmlAttribute xmlAttribute = default;
            string svalue = default;
            try
            {
                if (xmlNode != null)
                {
                    xmlAttribute = xmlNode.Attributes[strAttribute];
                    if (xmlAttribute != null)
                    {
                        svalue = bValue.ToString();
                        xmlAttribute.Value = svalue;
                    }
                }
            }
            catch (Exception ex)
            {
                XmlErrorLogger.HandleException(ex, strAttribute, 30, StringTable.Resolve(69771));
            }
        }
        /// <summary>
        /// Like SetBoolAttribute, this changes only an existing attribute, storing the text of
        /// IsBool.ToString(); a missing attribute stays missing.
        /// </summary>
        public static void SetIsBoolAttribute(XmlNode xmlNode, string strAttribute, IsBool bValue)
        {
            XmlAttribute xmlAttribute = default;
            string svalue = default;
            try
            {
                if (xmlNode != null)
                {
                    xmlAttribute = xmlNode.Attributes[strAttribute];
                    if (xmlAttribute != null)
                    {
                        svalue = bValue.ToString();
                        xmlAttribute.Value = svalue;
                    }
                }
            }
            catch (Exception ex)
            {
                XmlErrorLogger.HandleException(ex, strAttribute, 35, StringTable.Resolve(70441));
            }
        }
        /// <summary>
        /// Updates an existing attribute with the decimal text of nValue, so 3000 becomes "3000". A
        /// missing attribute is left missing.
        /// </summary>
        public static void SetUInt32Attribute(XmlNode xmlNode, string strAttribute, uint nValue)
        {
            XmlAttribute xmlAttribute = default;
            string svalue = default;
            try
            {
                if (xmlNode != null)
                {
                    xmlAttribute = xmlNode.Attributes[strAttribute];
                    if (xmlAttribute != null)
                    {
                        svalue = nValue.ToString().Trim();
                        xmlAttribute.Value = svalue;
                    }
                }
            }
            catch (Exception ex)
            {
                XmlErrorLogger.HandleException(ex, strAttribute, 40, StringTable.Resolve(70498));
            }
        }
        /// <summary>
        /// Assigns strValue as is to an existing attribute and never creates one. A null node or a
        /// missing attribute makes the call do nothing.
        /// </summary>
        public static void SetStringAttribute(XmlNode xmlNode, string strAttribute, string strValue)
        {
            XmlAttribute xmlAttribute = default;
            try
            {
                if (xmlNode != null)
                {
                    xmlAttribute = xmlNode.Attributes[strAttribute];
                    if (xmlAttribute != null)
                    {
                        xmlAttribute.Value = strValue;
                    }
                }
            }
            catch (Exception ex)
            {
                XmlErrorLogger.HandleException(ex, strAttribute, 45, StringTable.Resolve(70619));
            }
        }
        /// <summary>
        /// Works as an upsert: an existing attribute gets the new value, otherwise one is created
        /// through doc and appended. A null node does nothing. If the try throws, the catch repeats
        /// the create-and-append step without a handler of its own, so a second failure there
        /// reaches the caller.
        /// </summary>
        public static void AddStringAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, string strValue)
        {
            XmlAttribute xmlAttribute = default;
            try
            {
                if (xmlNode != null)
                {
                    xmlAttribute = xmlNode.Attributes[strAttribute];
                    if (xmlAttribute != null)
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
        /// <summary>
        /// Performs the same upsert as AddStringAttribute using the decimal text of uValue, so 7 is
        /// stored as "7".
        /// </summary>
        public static void AddUInt32Attribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, uint uValue)
        {
            XmlAttribute xmlAttribute = default;
            try
            {
                if (xmlNode != null)
                {
                    xmlAttribute = xmlNode.Attributes[strAttribute];
                    if (xmlAttribute != null)
                    {
                        xmlAttribute.Value = uValue.ToString().Trim();
                    }
                    else
                    {
                        xmlAttribute = doc.CreateAttribute(strAttribute);
                        xmlAttribute.Value = uValue.ToString().Trim();
                        xmlNode.Attributes.Append(xmlAttribute);
                    }
                }
            }
            catch 
            {
                xmlAttribute = doc.CreateAttribute(strAttribute);
                xmlAttribute.Value = uValue.ToString().Trim();
                xmlNode.Attributes.Append(xmlAttribute);
            }
        }
        /// <summary>
        /// The text is computed once before the try, so the update path, the create path and the
        /// catch fallback all write the same "True" or "False".
        /// </summary>
        public static void AddBoolAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, bool bValue)
        {
            string sValue = bValue.ToString().Trim();
            try
            {
                if (xmlNode != null)
                {
                    XmlAttribute xmlAttribute = xmlNode.Attributes[strAttribute];
                    if (xmlAttribute != null)
                    {
                        xmlAttribute.Value = sValue;
                    }
                    else
                    {
                        xmlAttribute = doc.CreateAttribute(strAttribute);
                        xmlAttribute.Value = sValue;
                        xmlNode.Attributes.Append(xmlAttribute);
                    }
                }
            }
            catch 
            {
                XmlAttribute xmlAttribute = doc.CreateAttribute(strAttribute);
                xmlAttribute.Value = sValue;
                xmlNode.Attributes.Append(xmlAttribute);
            }
        }
        /// <summary>
        /// Upserts the IsBool.ToString() text, with the same create-or-update steps and catch
        /// fallback as AddStringAttribute.
        /// </summary>
        public static void AddIsBoolAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, IsBool bValue)
        {
            XmlAttribute xmlAttribute = default;
            try
            {
                if (xmlNode != null)
                {
                    xmlAttribute = xmlNode.Attributes[strAttribute];
                    if (xmlAttribute != null)
                    {
                        xmlAttribute.Value = bValue.ToString();
                    }
                    else
                    {
                        xmlAttribute = doc.CreateAttribute(strAttribute);
                        xmlAttribute.Value = bValue.ToString();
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
        /// <summary>
        /// The first lookup and then the creation start from nodeParent, or from the document when
        /// nodeParent is null. Without bCreate, a miss returns null.
        /// </summary>
        public static XmlNode SelectSingleNode(XmlDocument doc, XmlNode nodeParent, string xpath, bool bCreate)
        {
            XmlNode nodeResult = (nodeParent ?? doc).SelectSingleNode(xpath);
            if (nodeResult == null && bCreate)
            {
                // Each segment between '/' is used both as a child query and as a new element
                // name. Only plain element names work here; predicates or attributes produce a
                // segment that CreateElement or SelectSingleNode rejects, and that exception is
                // not caught. Empty segments, as from a leading '/', are skipped.
                string[] nodes = xpath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                // The walk starts from the same root the first lookup used, so segments that
                // already exist are reused and only the missing tail is created.
                if (nodeParent == null)
                    nodeParent = doc;
                for (int i = 0; i < nodes.Length; i++)
                {
                    nodeResult = nodeParent.SelectSingleNode(nodes[i]);
                    if (nodeResult == null)
                    {
                        nodeResult = doc.CreateElement(nodes[i]);
                        nodeParent.AppendChild(nodeResult);
                    }
                    // Each found or created node becomes the parent for the next segment. For
                    // "a/b/c" where only a exists, b is created under a, c is created under the
                    // new b, and the new c is returned.
                    nodeParent = nodeResult;
                }
            }
            return nodeResult;
        }
        /// <summary>
        /// Creates an element named name and appends it to nodeParent, or to the document itself
        /// when nodeParent is null. An XmlDocument accepts only one document element, so a second
        /// null-parent call throws on AppendChild. That exception is logged, but the created,
        /// unattached element is still returned because it was assigned before the append. An
        /// invalid name makes CreateElement throw, and the result is null.
        /// </summary>
        public static XmlNode AddNode(XmlDocument doc, XmlNode nodeParent, string name)
        {
            XmlNode nodeResult = null;
            try
            {
                nodeResult = doc.CreateElement(name);
                if (nodeParent == null)
                {
                    doc.AppendChild(nodeResult);
                }
                else
                {
                    nodeParent.AppendChild(nodeResult);
                }
            }
            catch (Exception ex)
            {
                XmlErrorLogger.HandleException(ex, StringTable.Resolve(70180), 50, StringTable.Resolve(70152));
            }
            return nodeResult;
        }
        /// <summary>
        /// Looks only at the direct children of startNode, not deeper descendants. Returns the
        /// first child that carries the attribute, whatever its value, or null if none does.
        /// </summary>
        public static XmlNode FindAttribute(XmlNode startNode, string strAttribute)
        {
            try
            {
                for (XmlNode node = startNode.FirstChild; node != null; node = node.NextSibling)
                {
                    try
                    {
                        // Child nodes such as text or comments have a null Attributes collection.
                        // The resulting exception is swallowed here so the scan moves on to the
                        // next sibling.
                        if (node.Attributes[strAttribute] != null)
                        {
                            return node;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                // A null startNode fails at FirstChild and ends here, returning null after
                // logging.
                XPathErrorLogger.WriteLog(ex, 55, StringTable.Resolve(76931));
            }
            return null;
        }
        /// <summary>
        /// Runs the same direct-child scan, but the attribute value must also equal strValue
        /// ignoring case, so "Trial" matches "trial".
        /// </summary>
        public static XmlNode FindAttribute(XmlNode startNode, string strAttribute, string strValue)
        {
            try
            {
                for (XmlNode node = startNode.FirstChild; node != null; node = node.NextSibling)
                {
                    try
                    {
                        XmlAttribute att = node.Attributes[strAttribute];
                        // String.Compare with ignoreCase true compares under the current culture,
                        // not ordinally.
                        if (att != null && String.Compare(att.Value, strValue, true) == 0)
                        {
                            return node;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                XPathErrorLogger.WriteLog(ex, 60, StringTable.Resolve(77041));
            }
            return null;
        }
        /// <summary>
        /// Reads the whole file as text and parses it with LoadXml. The XmlDocument is created
        /// before anything that can fail, so an unreadable file or malformed XML returns that empty
        /// document, with no DocumentElement, rather than null. Callers should check
        /// DocumentElement.
        /// </summary>
        public static XmlDocument LoadDocument(string strFileName)
        {
            string s = default;
            StreamReader myStream = null;
            XmlDocument doc = null;
            TraceLogger.Write(StringTable.Resolve(77004), 65, StringTable.Resolve(77576));
            try
            {
                doc = new XmlDocument();
                // File.OpenText decodes the file as UTF-8, honoring a byte order mark if one is
                // present.
                myStream = File.OpenText(strFileName);
                s = myStream.ReadToEnd();
                // Set before LoadXml so that parsing does not fetch external resources, such as
                // DTDs referenced by the file.
                doc.XmlResolver = null;
                doc.LoadXml(s);
            }
            catch (XmlException ex)
            {
                XPathErrorLogger.WriteLog(ex, 70, StringTable.Resolve(77576));
            }
            catch (Exception ex)
            {
                XPathErrorLogger.WriteLog(ex, 75, StringTable.Resolve(77576));
            }
            // Runs after either catch. myStream is null when File.OpenText itself failed, which is
            // why the close uses the null-conditional form.
            myStream?.Close();
            return doc;
        }
        /// <summary>
        /// Loads the file anew on every call and uses only the first node the XPath selects. Any
        /// failure, from a missing file to an invalid expression, is swallowed and returns an empty
        /// string. A present but empty attribute also returns an empty string, so these cases look
        /// alike.
        /// </summary>
        public static string GetAttributeFromXmlFile(string strXmlFile, string xpath, string attribute)
        {
            try
            {
                XPathDocument xpathDoc = new XPathDocument(strXmlFile);
                if (xpathDoc != null)
                {
                    // The iterator starts before the first match, so MoveNext is needed to reach
                    // it. The empty namespace passed below matches only attributes without a
                    // namespace.
                    XPathNodeIterator nodeIterator = xpathDoc.CreateNavigator().Select(xpath);
                    if (nodeIterator.MoveNext())
                    {
                        XPathNavigator nav = nodeIterator.Current;
                        // If the attribute is absent, the navigator stays on the element, so
                        // nothing is returned from here and the result is an empty string.
                        if (nav.MoveToAttribute(attribute, string.Empty))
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
        /// Returns an iterator positioned before the first match, so callers must call MoveNext
        /// before reading Current. Null means the file could not be loaded or the expression
        /// failed. An empty selection is instead a non-null iterator whose first MoveNext returns
        /// false.
        /// </summary>
        public static XPathNodeIterator GetXPathNodeIterator(string strXmlFile, string xpath)
        {
            try
            {
                XPathDocument xpathDoc = new XPathDocument(strXmlFile);
                if (xpathDoc != null)
                {
                    return xpathDoc.CreateNavigator().Select(xpath);
                }
            }
            catch
            {
            }
            return null;
        }
        /// <summary>
        /// Evaluates xpath relative to the current position of nav and reads the attribute from the
        /// first match only. Select does not move nav itself, so the caller's position is kept.
        /// Errors are logged and give an empty string.
        /// </summary>
        public static string GetAttributeFromXPath(XPathNavigator nav, string xpath, string attribute)
        {
            string result = string.Empty;
            try
            {
                System.Xml.XPath.XPathNodeIterator nodeIterator = nav.Select(xpath);
                if (nodeIterator.MoveNext())
                {
                    System.Xml.XPath.XPathNavigator navNew = nodeIterator.Current;
                    // As above, a missing attribute leaves the result empty.
                    if (navNew.MoveToAttribute(attribute, string.Empty))
                        result = navNew.Value;

                }
            }
            catch (Exception ex)
            {
                XPathErrorLogger.WriteLog(ex, 80, StringTable.Resolve(77659));
            }
            return result;
        }
        /// <summary>
        /// A missing attribute returns false directly. A value Convert.ToBoolean rejects is logged
        /// together with strObject and strProperty and also returns false; strObject is used only
        /// in that message.
        /// </summary>
        public static bool ReadBoolProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try
            {
                XmlAttribute xmlAttribute = dictAttributes[strProperty];
                if (xmlAttribute != null)
                {
                    return Convert.ToBoolean(xmlAttribute.Value);
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                string e = string.Format(StringTable.Resolve(77634), strObject, strProperty);
                PropertyErrorLogger.WriteErrorLog(ex, e, 85, StringTable.Resolve(77823));
                return false;
            }

        }
        /// <summary>
        /// Returns the raw attribute text, or an empty string when the attribute is missing. A null
        /// dictAttributes lands in the catch, is logged, and also gives an empty string.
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
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                string e = string.Format(StringTable.Resolve(77812), strObject, strProperty);
                PropertyErrorLogger.WriteErrorLog(ex, e, 90, StringTable.Resolve(77375));
                return string.Empty;
            }

        }
        /// <summary>
        /// A missing attribute and an unparsable value both give 0, which is also a legitimate
        /// stored value. For example, "12" gives 12, while "-3" overflows and is logged.
        /// </summary>
        public static uint ReadUInt32Property(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try
            {
                XmlAttribute xmlAttribute = dictAttributes[strProperty];
                if (xmlAttribute != null)
                {
                    return Convert.ToUInt32(xmlAttribute.Value);
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                string e = string.Format(StringTable.Resolve(77364), strObject, strProperty);
                PropertyErrorLogger.WriteErrorLog(ex, e, 95, StringTable.Resolve(77318));
                return 0;
            }

        }
        /// <summary>
        /// Works like ReadUInt32Property but is bounded by UInt16: "65535" is the largest accepted
        /// value, and "70000" overflows, is logged and returns 0.
        /// </summary>
        public static ushort ReadUInt16Property(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try
            {
                XmlAttribute xmlAttribute = dictAttributes[strProperty];
                if (xmlAttribute != null)
                {
                    return Convert.ToUInt16(xmlAttribute.Value);
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                string e = string.Format(StringTable.Resolve(77427), strObject, strProperty);
                PropertyErrorLogger.WriteErrorLog(ex, e, 100, StringTable.Resolve(77493));
                return 0;
            }

        }
        /// <summary>
        /// Reads consecutive indexed attributes whose names are built from two resolved strings
        /// around strProperty, followed by the index 0, 1, 2 and so on. Empty values are skipped
        /// but do not end the scan.
        /// </summary>
        public static string[] ReadArrayProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty, int minItems)
        {
            ArrayList l = new ArrayList();
            string sBase = string.Empty;
            try
            {
                for (int i = 0; ; i++)
                {
                    sBase = StringTable.Resolve(77453) + strProperty + StringTable.Resolve(77563) + i;
                    {
                        string s = string.Empty;
                        // The first gap ends the scan: with attributes at indexes 0, 1 and 3, only
                        // 0 and 1 are read.
                        if (dictAttributes[sBase] == null) break;
                        s = dictAttributes[sBase].Value;
                        if (s == null) break;
                        if (s.Length > 0)
                        {
                            l.Add(s);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Values gathered before the failure are kept and still returned below.
                string e = string.Format(StringTable.Resolve(77545), strObject, strProperty);
                PropertyErrorLogger.WriteErrorLog(ex, e, 105, StringTable.Resolve(77508));
            }
            // A minItems of -1 or less keeps the exact count, and a larger minItems pads the
            // array. For two stored values and minItems 5, the array has length 5; CopyTo fills
            // the first two slots, and the last three stay null rather than empty. If minItems is
            // smaller than the count, the count wins.
            int n = l.Count;
            if (minItems > -1)
            {
                if (minItems > n)
                {
                    n = minItems;
                }
            }
            string[] values = new string[n];
            l.CopyTo(values);
            return values;
        }
        /// <summary>
        /// Writes values[i] to the attribute whose name is built from the resolved strings,
        /// strProperty and i, creating through doc any attribute that does not yet exist.
        /// Attributes at indexes at or beyond values.Length are neither cleared nor removed. A null
        /// values array fails at Length and is logged.
        /// </summary>
        public static void WriteArrayProperty(XmlDocument doc, XmlAttributeCollection dictAttributes, string strObject, string strProperty, string[] values)
        {
            string sBase = default;
            int i;
            XmlAttribute xmlAttribute;
            string e;
            try
            {
                for (i = 0; i < values.Length; ++i)
                {
                    sBase = StringTable.Resolve(76133) + strProperty + StringTable.Resolve(76115) + i;
                    if (dictAttributes[sBase] == null)
                    {
                        xmlAttribute = doc.CreateAttribute(sBase);
                        dictAttributes.Append(xmlAttribute);
                    }
                    // Reads the attribute back through the indexer, so one assignment sets the
                    // value in both the newly appended case and the pre-existing case.
                    dictAttributes[sBase].Value = values[i];
                }
            }
            catch (Exception ex)
            {
                e = string.Format(StringTable.Resolve(76112), strObject, strProperty);
                XmlErrorLogger.HandleException(ex, e, 110, StringTable.Resolve(76194));
            }
        }
        /// <summary>
        /// Blanks every element in place and keeps the array length. A null array is logged instead
        /// of throwing.
        /// </summary>
        public static void ClearArrayProperty(string[] arr)
        {
            int i = default;
            try
            {
                int n = arr.Length;
                while (i < n)
                {
                    arr[i] = string.Empty;
                    i++;
                }
            }
            catch (Exception ex)
            {
                XPathErrorLogger.WriteLog(ex, 115, StringTable.Resolve(76161));
            }
        }
        /// <summary>
        /// Leaves sub where it started. After reading a found attribute it moves back to the owning
        /// element, and when the attribute is missing MoveToAttribute returns false without moving.
        /// Callers can therefore keep using sub for further lookups. Only attributes without a
        /// namespace are matched.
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
        /// nodeName is an XPath evaluated relative to parentNode. The first match supplies its
        /// InnerText, which joins the text of all its descendants. A missing node gives an empty
        /// string; a null parent or a bad expression is logged and also gives an empty string.
        /// </summary>
        public static string GetNodeInnerText(XmlNode parentNode, string nodeName)
        {
            string result = string.Empty;
            try
            {
                XmlNode node = parentNode.SelectSingleNode(nodeName);
                if (node != null)
                {
                    result = node.InnerText;
                }
            }
            catch (Exception ex)
            {
                XPathErrorLogger.WriteLog(ex, 120, StringTable.Resolve(76234));
            }
            return result;
        }
        /// <summary>
        /// Converts the InnerText of the first match with Convert.ToInt32. A missing node keeps
        /// defaultValue, and text such as "" or "abc" throws FormatException, is logged and also
        /// keeps defaultValue.
        /// </summary>
        public static int GetNodeInnerText(XmlNode parentNode, string nodeName, int defaultValue)
        {
            int result = defaultValue;
            try
            {
                XmlNode node = parentNode.SelectSingleNode(nodeName);
                if (node != null)
                {
                    result = Convert.ToInt32(node.InnerText);
                }
            }
            catch (Exception ex)
            {
                XPathErrorLogger.WriteLog(ex, 121, StringTable.Resolve(76229));
            }
            return result;
        }
        /// <summary>
        /// Works the same as the int overload but uses Convert.ToBoolean, so only "true" or "false"
        /// in any letter case change the result.
        /// </summary>
        public static bool GetNodeInnerText(XmlNode parentNode, string nodeName, bool defaultValue)
        {
            bool result = defaultValue;
            try
            {
                XmlNode node = parentNode.SelectSingleNode(nodeName);
                if (node != null)
                {
                    result = Convert.ToBoolean(node.InnerText);
                }
            }
            catch (Exception ex)
            {
                XPathErrorLogger.WriteLog(ex, 121, StringTable.Resolve(75828));
            }
            return result;
        }
        /// <summary>
        /// Encodes xml as UTF-8 and compares the leading bytes with the byte order marks of UTF-7,
        /// UTF-8, UTF-16 little endian, UTF-16 big endian and UTF-32 big endian, in that order. A
        /// match sets encoding and returns true; otherwise encoding is ASCII and the result is
        /// false. A string that begins with the U+FEFF character encodes to 239, 187, 191 and
        /// reports UTF-8. A null xml throws ArgumentNullException from GetBytes.
        /// </summary>
        public static bool HasBOM(string xml, out Encoding encoding)
        {
            bool result = false;
            // The first test reads three bytes and the UTF-32 test reads four, so a shorter
            // UTF-8 form is padded with zeros, and an empty string returns false.
            byte[] bytes = Encoding.UTF8.GetBytes(xml);
            if (bytes.Length < 4)
                Array.Resize(ref bytes, 4);
            encoding = Encoding.ASCII;
            if (bytes[0] == 43 && bytes[1] == 47 && bytes[2] == 118)
            {
                encoding = Encoding.UTF7;
                result = true;
            }
            else if (bytes[0] == 239 && bytes[1] == 187 && bytes[2] == 191)
            {
                encoding = Encoding.UTF8;
                result = true;
            }
            else if (bytes[0] == 255 && bytes[1] == 254)
            {
                encoding = Encoding.Unicode;
                result = true;
            }
            else if (bytes[0] == 254 && bytes[1] == 255)
            {
                encoding = Encoding.BigEndianUnicode;
                result = true;
            }
            else if (bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 254 && bytes[3] == 255)
            {
                encoding = new UTF32Encoding(true, true);
                result = true;
            }
            return result;
        }
        public static string ReplaceLowOrderASCIICharacters(string tmp)
        {
            StringBuilder builder = new StringBuilder();
            string text = tmp;
            for (int index = 0; index < text.Length; index++)
            {
                char ch = text[index];
                int code = Convert.ToInt32(ch);
                if ((code >= 0 && code <= 8) || code == 11 || code == 12 || (code >= 14 && code < 32))
                {
                    continue;
                }
                builder.Append(ch);
            }
            return builder.ToString();
        }
    }
}
