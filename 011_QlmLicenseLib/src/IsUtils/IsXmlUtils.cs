/*
 * Wraps common XML DOM and XPath chores: reading typed attribute values with fallbacks, updating
 * or creating attributes, building element paths, walking up through ancestors, loading files, and
 * cleaning text before it is parsed. All members are static and share no state. Each one catches
 * its own exceptions and either logs them through IsBase or IsLogUtils or drops them, returning a
 * default, an empty string, null or a partly updated tree instead of throwing. Typed values pass
 * through IsConvert in both directions, so the text that the writers store is the form the readers
 * convert back. The Set methods only change attributes that already exist, while the Add methods
 * create them and so need the XmlDocument that owns the target node.
 */
namespace IsUtils;

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Xml.XPath;
    using System.IO;
    using System.Xml.Xsl;
 
    public class IsXmlUtils
    {
        private const string cClass = "IsXmlUtils";
        public const string INSTANCE_SEPARATOR = "__";

        /// <summary>
        /// Returns the attribute text as stored, including an empty string when the attribute is
        /// present but blank. strDefault is used only when the node or attribute is missing or the
        /// lookup throws, for example on a node kind whose Attributes collection is null.
        /// </summary>
        public static string GetStringAttribute(XmlNode xmlNode, string strAttribute, string strDefault)
        {
            string strResult = strDefault;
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
            catch (Exception ex1)
            {
                IsBase.WriteException(ex1, strAttribute, 5);
            }
            return strResult;
        }

        /// <summary>
        /// There is no caller-supplied fallback. A null node, a missing attribute or a value that
        /// IsConvert.ToDateTime cannot read with dateFormat all yield DateTime.MinValue, and parse
        /// failures are also logged.
        /// </summary>
        public static DateTime GetDateAttribute(XmlNode xmlNode, string strAttribute, string dateFormat)
        {
            DateTime bDateTime = DateTime.MinValue;
            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        bDateTime = IsXmlConvert.ToDateTime(xmlNode.Attributes[strAttribute].Value, dateFormat);
                    }
                }
            }
            catch (Exception ex1)
            {
                IsBase.WriteException(ex1, strAttribute, 125);
            }
            return bDateTime;
        }

        /// <summary>
        /// An empty attribute value keeps bDefault instead of being converted, so "" behaves like a
        /// missing attribute. A value that IsConvert.ToBoolean rejects is logged and also leaves
        /// bDefault.
        /// </summary>
        public static bool GetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bDefault)
        {
            string strBool = null;
            bool bReturn = bDefault;
            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        strBool = xmlNode.Attributes[strAttribute].Value;
                        if (strBool.Length > 0)
                            bReturn = IsConvert.ToBoolean(strBool);
                    }
                }
            }
            catch (Exception ex1)
            {
                IsBase.WriteException(ex1, "xmlNode=" + xmlNode.Name + "; attribute=" + strAttribute, 10);
            }
            return bReturn;
        }

        /// <summary>
        /// Follows the GetBoolAttribute pattern but produces an IsBool through IsConvert.ToIsBool.
        /// It falls back to bDefault on a missing, empty or unconvertible value.
        /// </summary>
        public static IsBool GetIsBoolAttribute(XmlNode xmlNode, string strAttribute, IsBool bDefault)
        {
            string strBool = null;
            IsBool bReturn = bDefault;
            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        strBool = xmlNode.Attributes[strAttribute].Value;
                        if (strBool.Length > 0)
                            bReturn = IsConvert.ToIsBool(strBool);
                    }
                }
            }
            catch (Exception ex1)
            {
                IsBase.WriteException(ex1, strAttribute, 15);
            }
            return bReturn;
        }

        /// <summary>
        /// Missing or empty values return nDefault. Text that IsConvert.ToUInt32 cannot convert is
        /// logged and also returns nDefault, so the result alone does not show whether the value
        /// was absent or bad.
        /// </summary>
        public static UInt32 GetUInt32Attribute(XmlNode xmlNode, string strAttribute, UInt32 nDefault)
        {
            string strInt = null;
            UInt32 nReturn = nDefault;
            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        strInt = xmlNode.Attributes[strAttribute].Value;
                        if (strInt.Length > 0)
                            nReturn = IsConvert.ToUInt32(strInt);
                    }
                }
            }
            catch (Exception ex1)
            {
                IsBase.WriteException(ex1, strAttribute, 20);
            }
            return nReturn;
        }

        /// <summary>
        /// Signed counterpart of GetUInt32Attribute, with the same fallback rules and conversion
        /// through IsConvert.ToInt32.
        /// </summary>
        public static int GetInt32Attribute(XmlNode xmlNode, string strAttribute, int nDefault)
        {
            string strInt = null;
            int nReturn = nDefault;
            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        strInt = xmlNode.Attributes[strAttribute].Value;
                        if (strInt.Length > 0)
                            nReturn = IsConvert.ToInt32(strInt);
                    }
                }
            }
            catch (Exception ex1)
            {
                IsBase.WriteException(ex1, strAttribute, 25);
            }
            return nReturn;
        }

        /// <summary>
        /// Updates the attribute only if it already exists. A missing attribute is not created and
        /// nothing is reported, so AddBoolAttribute is the variant to use when the attribute may be
        /// absent.
        /// </summary>
        public static void SetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bValue)
        {
            XmlAttribute attr = null;
            string strBool = null;
            try
            {
                if (xmlNode != null)
                {
                    attr = xmlNode.Attributes[strAttribute];
                    if (attr != null)
                    {
                        strBool = IsConvert.ToString(bValue);
                        attr.Value = strBool;
                    }
                }
            }
            catch (Exception ex1)
            {
                IsBase.WriteException(ex1, strAttribute, 30);
            }
        }

        /// <summary>
        /// Writes the IsConvert text form of an IsBool into an existing attribute only, under the
        /// same no-create rule as SetBoolAttribute.
        /// </summary>
        public static void SetIsBoolAttribute(XmlNode xmlNode, string strAttribute, IsBool bValue)
        {
            XmlAttribute attr = null;
            string strIsBool = null;
            try
            {
                if (xmlNode != null)
                {
                    attr = xmlNode.Attributes[strAttribute];
                    if (attr != null)
                    {
                        strIsBool = IsConvert.ToString(bValue);
                        attr.Value = strIsBool;
                    }
                }
            }
            catch (Exception ex1)
            {
                IsBase.WriteException(ex1, strAttribute, 35);
            }
        }

        /// <summary>
        /// Same no-create rule. The number is stored in IsConvert's string form, which
        /// GetUInt32Attribute reads back.
        /// </summary>
        public static void SetUInt32Attribute(XmlNode xmlNode, string strAttribute, UInt32 nValue)
        {
            XmlAttribute attr = null;
            string strValue = null;
            try
            {
                if (xmlNode != null)
                {
                    attr = xmlNode.Attributes[strAttribute];
                    if (attr != null)
                    {
                        strValue = IsConvert.ToString(nValue);
                        attr.Value = strValue;
                    }
                }
            }
            catch (Exception ex1)
            {
                IsBase.WriteException(ex1, strAttribute, 40);
            }
        }

        /// <summary>
        /// Overwrites the text of an existing attribute; an absent attribute stays absent.
        /// </summary>
        public static void SetStringAttribute(XmlNode xmlNode, string strAttribute, string strValue)
        {
            XmlAttribute attr = null;
            try
            {
                if (xmlNode != null)
                {
                    attr = xmlNode.Attributes[strAttribute];
                    if (attr != null)
                    {
                        attr.Value = strValue;
                    }
                }
            }
            catch (Exception ex1)
            {
                IsBase.WriteException(ex1, strAttribute, 45);
            }
        }

        /// <summary>
        /// Create-or-update: an existing attribute is overwritten, otherwise doc creates a new one
        /// and it is appended. For this reason doc must be the document that owns xmlNode. A null
        /// xmlNode does nothing in the try block. The catch block repeats the create-and-append
        /// with no handler of its own, so a failure there reaches the caller instead of being
        /// logged.
        /// </summary>
        public static void AddStringAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, string strValue)
        {
            XmlAttribute attr = null;
            try
            {
                if (xmlNode != null)
                {
                    attr = xmlNode.Attributes[strAttribute];
                    if (attr != null)
                    {
                        attr.Value = strValue;
                    }
                    else
                    {
                        attr = doc.CreateAttribute(strAttribute);
                        attr.Value = strValue;
                        xmlNode.Attributes.Append(attr);
                    }
                }
            }
            catch
            {
                attr = doc.CreateAttribute(strAttribute);
                attr.Value = strValue;
                xmlNode.Attributes.Append(attr);
            }
        }

        /// <summary>
        /// Same create-or-update flow as AddStringAttribute, with the number written in IsConvert's
        /// string form on every path.
        /// </summary>
        public static void AddUInt32Attribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, UInt32 uValue)
        {
            XmlAttribute attr = null;
            try
            {
                if (xmlNode != null)
                {
                    attr = xmlNode.Attributes[strAttribute];
                    if (attr != null)
                    {
                        attr.Value = IsConvert.ToString(uValue);
                    }
                    else
                    {
                        attr = doc.CreateAttribute(strAttribute);
                        attr.Value = IsConvert.ToString(uValue);
                        xmlNode.Attributes.Append(attr);
                    }
                }
            }
            catch
            {
                attr = doc.CreateAttribute(strAttribute);
                attr.Value = IsConvert.ToString(uValue);
                xmlNode.Attributes.Append(attr);
            }
        }

        /// <summary>
        /// The value is converted and trimmed once before the try, so the normal path and the catch
        /// path both write the same string.
        /// </summary>
        public static void AddBoolAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, bool bValue)
        {
            string strBool = IsString.TrimString(IsConvert.ToString(bValue));
            try
            {
                if (xmlNode != null)
                {
                    XmlAttribute attr = xmlNode.Attributes[strAttribute];
                    if (attr != null)
                    {
                        attr.Value = strBool;
                    }
                    else
                    {
                        attr = doc.CreateAttribute(strAttribute);
                        attr.Value = strBool;
                        xmlNode.Attributes.Append(attr);
                    }
                }
            }
            catch
            {
                XmlAttribute attr = doc.CreateAttribute(strAttribute);
                attr.Value = strBool;
                xmlNode.Attributes.Append(attr);
            }
        }

        /// <summary>
        /// Create-or-update for an IsBool value, using IsConvert.ToString on every path, including
        /// the repeat in the catch block.
        /// </summary>
        public static void AddIsBoolAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, IsBool bValue)
        {
            try
            {
                if (xmlNode != null)
                {
                    XmlAttribute attr = xmlNode.Attributes[strAttribute];
                    if (attr != null)
                    {
                        attr.Value = IsConvert.ToString(bValue);
                    }
                    else
                    {
                        attr = doc.CreateAttribute(strAttribute);
                        attr.Value = IsConvert.ToString(bValue);
                        xmlNode.Attributes.Append(attr);
                    }
                }
            }
            catch
            {
                XmlAttribute attr = doc.CreateAttribute(strAttribute);
                attr.Value = IsConvert.ToString(bValue);
                xmlNode.Attributes.Append(attr);
            }
        }

        /// <summary>
        /// The whole xpath is tried against nodeParent (or the document) first. Creation is
        /// attempted only when nothing matched and bCreate is true. Each '/'-separated step is then
        /// looked up under the node found by the step before it, and a new element is appended when
        /// that step is missing. With bCreate false, a miss returns null.
        /// </summary>
        public static XmlNode SelectSingleNode(XmlDocument doc, XmlNode nodeParent, string xpath, bool bCreate)
        {
            // The first lookup runs the full expression relative to nodeParent, or to the document
            // when nodeParent is null, so predicates and axes work for finding. Only the creation
            // path below treats xpath as plain '/'-separated element names.
            XmlNode node = (nodeParent ?? doc).SelectSingleNode(xpath);
            if ((node == null) & (bCreate))
            {
                char[] delimiter = new char[] { '/' };
                string[] xpaths = null;
                // Empty entries are dropped, so a leading, trailing or doubled slash adds no step:
                // "/a//b/" splits into ["a", "b"].
                xpaths = xpath.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);

                if (nodeParent == null)
                    nodeParent = doc;
                // Example: xpath "a/b/c" where only a/b exists. Steps a and b are found, c is
                // created and appended under b, and the new c is returned. Each step is searched
                // only among the nodes reachable from the node of the previous step.
                for (int i = 0; i < xpaths.Length; i++)
                {
                    node = nodeParent.SelectSingleNode(xpaths[i]);

                    if ( ! (node != null))
                    {
                        node = doc.CreateElement(xpaths[i]);
                        nodeParent.AppendChild(node);
                    }
                    // Moving nodeParent to the found or created node is what nests each later step
                    // under the earlier one. After the loop, node holds the deepest element.
                    nodeParent = node;
                }
            }
            return node;
        }

        /// <summary>
        /// Appends a new element named name under nodeParent, or as the document's root when
        /// nodeParent is null. A document holds only one root element, so appending a second root
        /// fails and is logged. In that case the created element is still returned, detached from
        /// the tree.
        /// </summary>
        public static XmlNode AddNode(XmlDocument doc, XmlNode nodeParent, String name)
        {
            XmlNode node = null;
            try
            {
                node = doc.CreateElement(name);
                if (nodeParent == null)
                    doc.AppendChild(node);
                else
                    nodeParent.AppendChild(node);
            }
            catch (Exception ex)
            {
                IsBase.WriteException(ex, "node = " + (node != null).ToString(), 50);
            }
            return node;
        }

        /// <summary>
        /// Walks from startNode up through ParentNode and returns the nearest node that carries
        /// strAttribute, startNode included. It returns null once the walk passes the top without a
        /// match.
        /// </summary>
        public static XmlNode FindAttribute(XmlNode startNode, string strAttribute)
        {
            XmlNode node = null;

            try
            {
                node = startNode;
                while (node != null)
                {
                    // The inner catch lets the walk continue past nodes whose attribute lookup
                    // throws, such as the XmlDocument itself, whose Attributes is null.
                    try
                    {
                        if (node.Attributes[strAttribute] != null)
                        {
                            return node;
                        }
                    }
                    catch { }
                    node = node.ParentNode;
                }
            }
            catch (Exception ex1)
            {
                IsLogUtils.WriteExceptionToLog(ex1, 55, "IsXmlUtils.FindAttribute()");
            }

            return null;
        }

        /// <summary>
        /// Works like the two-argument overload, but the attribute must also equal strValue,
        /// compared case-insensitively through string.Compare with ignoreCase true. An ancestor
        /// that has the attribute with another value is skipped, and the walk goes on upward.
        /// </summary>
        public static XmlNode FindAttribute(XmlNode startNode, string strAttribute, string strValue)
        {
            XmlNode node = null;

            try
            {
                node = startNode;
                while (node != null)
                {
                    try
                    {
                        if (node.Attributes[strAttribute] != null)
                        {
                            if (string.Compare(node.Attributes[strAttribute].Value, strValue, true) == 0)
                            {
                                return node;
                            }
                        }
                    }
                    catch { }
                    node = node.ParentNode;
                }
            }
            catch (Exception ex1)
            {
                IsLogUtils.WriteExceptionToLog(ex1, 60, "IsXmlUtils.FindAttribute()");
            }

            return null;
        }



        /// <summary>
        /// Reads the whole file as text and parses it with LoadXml. Read and parse failures are
        /// logged, and the XmlDocument created at the start is still returned, so a non-null result
        /// does not prove the file loaded.
        /// </summary>
        public static XmlDocument LoadDocument(string strFileName)
        {
            XmlDocument xmldoc = null;
            string strXml;
            StreamReader sr=null;
            IsLogUtils.WriteMessageToLogEx("IsXmlUtils.LoadDocument()", 65,"_Enter");

            try
            {
                xmldoc = new XmlDocument();
                sr = new StreamReader(strFileName);
                strXml = sr.ReadToEnd();
                // With a null XmlResolver, external references such as a DTD or external entities
                // are not fetched while parsing.
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(strXml);
            }
            catch (System.Xml.XmlException ex1)
            {
                IsLogUtils.WriteExceptionToLog(ex1, 70, "IsXmlUtils.LoadDocument()");
            }
            catch (Exception ex1)
            {
                IsLogUtils.WriteExceptionToLog(ex1, 75, "IsXmlUtils.LoadDocument()");
            }
            
            // Runs after both the success path and the failure path. sr is still null here if
            // opening the file failed.
            IsBase.CloseStreamReader(sr);
            return xmldoc;
        }

        /// <summary>
        /// Only the first node matched by xpath is examined, and the attribute lookup uses an empty
        /// namespace URI, so attributes in a namespace are not found. A missing file, no match, a
        /// missing attribute or any exception all produce an empty string, with nothing logged.
        /// </summary>
        public static string GetAttributeFromXmlFile(string strXmlFile, string xpath, string attribute)
        {
            XPathNodeIterator nodes = null;
            try
            {
                XPathDocument doc = IsBase.LoadXPathDocument(strXmlFile);
                if (doc != null)
                {
                    nodes = doc.CreateNavigator().Select(xpath);
                    if (nodes.MoveNext())
                    {
                        XPathNavigator navigator = nodes.Current;
                        if (navigator.MoveToAttribute(attribute, string.Empty))
                            return navigator.Value;
                    }
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns a new iterator positioned before the first match, so callers must call MoveNext
        /// before reading Current. Null means the file could not be loaded or the query failed, and
        /// the exception is dropped.
        /// </summary>
        public static XPathNodeIterator GetXPathNodeIterator(string strXmlFile, string xpath)
        {
            try
            {
                XPathDocument doc = IsBase.LoadXPathDocument(strXmlFile);
                if (doc != null)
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
        /// Uses the same first-match and no-namespace rules as GetAttributeFromXmlFile, but against
        /// an existing navigator. Select does not move nav; the attribute move happens on the
        /// iterator's Current. Errors are logged and yield an empty string.
        /// </summary>
        public static string GetAttributeFromXPath(XPathNavigator nav, string xpath, string attribute)
        {
            string strAttribText = string.Empty;

            try
            {
                XPathNodeIterator iter = nav.Select(xpath);
                if (iter.MoveNext())
                {
                    XPathNavigator subNav = iter.Current;
                    if (subNav.MoveToAttribute(attribute, string.Empty))
                        strAttribText = subNav.Value;
                }
            }
            catch (Exception ex1)
            {
                IsLogUtils.WriteExceptionToLog(ex1, 80, "IsXmlUtils.GetAttributeFromXPath()");
            }
            return strAttribText;
        }

        /// <summary>
        /// A missing attribute reads as false, and strObject only feeds the error message. A value
        /// that IsConvert.ToBoolean rejects is logged and also returns false.
        /// </summary>
        public static bool ReadBoolProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try
            {
                XmlAttribute attribute = (XmlAttribute)dictAttributes[strProperty];
                if ((attribute != null))
                {
                    return IsConvert.ToBoolean(attribute.Value);
                }

                return false;
            }
            catch (Exception ex1)
            {
                String strMsg = "Unable to read 'bool' property " + strObject + "." + strProperty;
                IsBase.WriteException(ex1, strMsg, 85);
                return false;
            }
        }


        /// <summary>
        /// Returns the stored text, or an empty string when the attribute is missing or the lookup
        /// throws.
        /// </summary>
        public static string ReadStringProperty(System.Xml.XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try
            {
                XmlAttribute attribute = (XmlAttribute)dictAttributes[strProperty];
                if ((attribute != null))
                {
                    return attribute.Value;
                }

                return string.Empty;
            }
            catch (Exception ex1)
            {
                String strMsg = "Unable to read 'string' property " + strObject + "." + strProperty;
                IsBase.WriteException(ex1, strMsg, 90);
                return string.Empty;
            }
        }


        /// <summary>
        /// 0 stands for a missing attribute and for a failed conversion alike, so it cannot be told
        /// apart from a stored "0".
        /// </summary>
        public static UInt32 ReadUInt32Property(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try
            {
                XmlAttribute attribute = (XmlAttribute)dictAttributes[strProperty];
                if ((attribute != null))
                {
                    return IsConvert.ToUInt32(attribute.Value);
                }

                return 0;
            }
            catch (Exception ex1)
            {
                String strMsg = "Unable to read 'UInt32' property " + strObject + "." + strProperty;
                IsBase.WriteException(ex1, strMsg, 95);
                return 0;
            }
        }


        /// <summary>
        /// Same 0 fallback as ReadUInt32Property, with conversion through IsConvert.ToUInt16.
        /// </summary>
        public static UInt16 ReadUInt16Property(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try
            {
                XmlAttribute attribute = (XmlAttribute)dictAttributes[strProperty];
                if ((attribute != null))
                {
                    return IsConvert.ToUInt16(attribute.Value);
                }

                return 0;
            }
            catch (Exception ex1)
            {
                String strMsg = "Unable to read 'UInt16' property " + strObject + "." + strProperty;
                IsBase.WriteException(ex1, strMsg, 100);
                return 0;
            }
        }


        /// <summary>
        /// Reads attributes named like "Items[0]", "Items[1]" and so on, stopping at the first
        /// missing index. Empty values are skipped but do not stop the scan. The array length is
        /// the number of values read or minItems, whichever is larger, and the extra slots are
        /// null. Example: Items[0]="x", Items[1]="", Items[2]="y" and no Items[3], with minItems 4,
        /// gives ["x", "y", null, null].
        /// </summary>
        public static string[] ReadArrayProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty, int minItems)
        {
            ArrayList values = new ArrayList();
            string strAttrName = string.Empty;
            try
            {
                // The loop has no counter bound and ends only when an indexed attribute is
                // missing, so a missing Items[1] hides every later index.
                for (int ix = 0; ; ix++)
                {
                    strAttrName = string.Format("{0}[{1}]", strProperty, ix);
                    string strValue = string.Empty;
                    if ((dictAttributes[strAttrName] != null))
                    {
                        strValue = dictAttributes[strAttrName].Value;
                        if ((strValue != null))
                        {
                            if (strValue.Length > 0)
                            {
                                values.Add(strValue);
                            }
                        }
                        else
                            break;
                    }
                    else
                        break;
                }
            }
            catch (Exception ex1)
            {
                string strMsg = string.Format("Unable to read 'array' property {0}.{1}", strObject, strProperty);
                IsBase.WriteException(ex1, strMsg, 105);
            }

            // If an exception interrupts the scan, the values gathered so far are still returned,
            // padded the same way. CopyTo fills from index 0, leaving the slots past values.Count
            // null.
            int count = values.Count;
            if ((minItems > count))
            {
                count = minItems;
            }
            string[] arr = new string[count];
            values.CopyTo(arr);
            return arr;
        }


        /// <summary>
        /// Writes values[i] into the attribute strProperty[i] and creates it with doc when it is
        /// missing, so the names match what ReadArrayProperty scans. Indexed attributes at or
        /// beyond values.Length are neither removed nor changed, and ReadArrayProperty still reads
        /// them when the sequence continues unbroken.
        /// </summary>
        public static void WriteArrayProperty(XmlDocument doc, XmlAttributeCollection dictAttributes, string strObject, string strProperty,
            string[] values)
        {

            try
            {
                for (int ix = 0; (ix < values.Length); ix++)
                {
                    string strAttrName = string.Format("{0}[{1}]", strProperty, ix);
                    if ((dictAttributes[strAttrName] == null))
                    {
                        XmlAttribute attribute = doc.CreateAttribute(strAttrName);
                        dictAttributes.Append(attribute);
                    }
                    (dictAttributes[strAttrName]).Value = values[ix];
                }
            }
            catch (Exception ex1)
            {
                string strMsg = string.Format("Unable to write 'array' property {0}.{1}", strObject, strProperty);
                IsBase.WriteException(ex1, strMsg, 110);
            }
        }

        /// <summary>
        /// Overwrites every element in place with an empty string, and the array keeps its length.
        /// A null array is logged instead of thrown.
        /// </summary>
        public static void ClearArrayProperty(string[] arr)
        {
            try
            {
                int i = arr.GetLength(0);
                int ix = 0;
                while (ix < i)
                {
                    arr.SetValue(string.Empty, ix);
                    ix = (ix + 1);
                }
            }
            catch (Exception ex1)
            {
                IsLogUtils.WriteExceptionToLog(ex1, 115, "IsXmlUtils.ClearArrayProperty()");
            }
        }

        /// <summary>
        /// Moves sub onto the attribute to read it, then back to the parent element, so the
        /// caller's navigator ends where it started. When the attribute is missing, MoveToAttribute
        /// returns false and leaves the position unchanged. Only attributes with no namespace
        /// match.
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
        /// nodeName is an XPath relative to parentNode, and only the first match is used. InnerText
        /// joins the text of all descendants. A missing node gives an empty string, and a null
        /// parent or a bad expression is logged with the same result.
        /// </summary>
        public static string GetNodeInnerText(System.Xml.XmlNode parentNode, string nodeName)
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
            catch (Exception ex1)
            {
                IsLogUtils.WriteExceptionToLog(ex1, 120, "IsXmlUtils.GetNodeInnerText()");
            }

            return result;
        }

        /// <summary>
        /// Converts the matched node's text with IsConvert.ToInt32. A missing node, or text that
        /// fails to convert after logging, returns defaultValue.
        /// </summary>
        public static int GetNodeInnerText(System.Xml.XmlNode parentNode, string nodeName, int defaultValue)
        {
            int result = defaultValue;

            try
            {
                System.Xml.XmlNode node = parentNode.SelectSingleNode(nodeName);
                if (node != null)
                {
                    result = IsConvert.ToInt32(node.InnerText);
                }
            }
            catch (Exception ex1)
            {
                IsLogUtils.WriteExceptionToLog(ex1, 121, "IsXmlUtils.GetNodeInnerText()");
            }

            return result;
        }

        /// <summary>
        /// Boolean form of the same lookup. defaultValue covers a missing node and, after logging,
        /// text that IsConvert.ToBoolean rejects.
        /// </summary>
        public static bool GetNodeInnerText(System.Xml.XmlNode parentNode, string nodeName, bool defaultValue)
        {
            bool result = defaultValue;

            try
            {
                System.Xml.XmlNode node = parentNode.SelectSingleNode(nodeName);
                if (node != null)
                {
                    result = IsConvert.ToBoolean(node.InnerText);
                }
            }
            catch (Exception ex1)
            {
                IsLogUtils.WriteExceptionToLog(ex1, 121, "IsXmlUtils.GetNodeInnerText()");
            }

            return result;
        }

        /// <summary>
        /// Looks for a byte order mark at the start of the UTF-8 bytes of xml and reports the
        /// matching encoding. encoding starts as UTF-8 and stays that way when no mark is found,
        /// and the result is then false.
        /// </summary>
        public static bool HasBOM(string xml, out System.Text.Encoding encoding)
        {
            byte[] buffer;
            bool bHasBOM = false;

            encoding = System.Text.Encoding.UTF8;

            // The string is converted to UTF-8 first, so a leading U+FEFF character in xml appears
            // as EF BB BF and is reported as UTF-8.
            buffer = System.Text.Encoding.UTF8.GetBytes(xml);

            // The bytes 2B 2F 76 are the characters "+/v", the UTF-7 signature prefix. The checks
            // run in a fixed order, and each return stops at the first hit so later checks cannot
            // overwrite it.
            if (buffer.Length >= 3 && buffer[0] == 0x2B && buffer[1] == 0x2F && buffer[2] == 0x76)
            {
                encoding = System.Text.Encoding.UTF7;
                bHasBOM = true;
            }

            if (bHasBOM) return bHasBOM;

            if (buffer.Length >= 3 && buffer[0] == 0xEF && buffer[1] == 0xBB && buffer[2] == 0xBF)
            {
                encoding = System.Text.Encoding.UTF8;
                bHasBOM = true;
            }

            if (bHasBOM) return bHasBOM;

            if (buffer.Length >= 2 && buffer[0] == 0xFF && buffer[1] == 0xFE)
            {
                encoding = System.Text.Encoding.Unicode;
                bHasBOM = true;
            }

            if (bHasBOM) return bHasBOM;

            if (buffer.Length >= 2 && buffer[0] == 0xFE && buffer[1] == 0xFF)
            {
                encoding = System.Text.Encoding.BigEndianUnicode;
                bHasBOM = true;
            }

            if (bHasBOM) return bHasBOM;

            // Matches 00 00 FE FF, the big-endian UTF-32 mark. The UTF32Encoding is created with
            // bigEndian and byteOrderMark both true.
            if (buffer.Length >= 4 && (buffer[0] == 0))
            {
                if ((buffer[1] == 0))
                {
                    if ((buffer[2] == 0xFE) && (buffer[3] == 0xFF))
                    {
                        encoding = new System.Text.UTF32Encoding(true, true);
                        bHasBOM = true;
                    }
                }
            }

            return bHasBOM;
        }

        public static string ReplaceLowOrderASCIICharacters(string tmp)
        {
            string str;
            int i;
            char c = default;
            int iAscValue = default;
            System.Text.StringBuilder xString = new System.Text.StringBuilder();
            str = tmp;
            for (i = 0; i < str.Length; i++)
            {
                c = str[i];
                iAscValue = (int)c;
                if ((iAscValue >= 0) && (iAscValue < 32))
                {
                    switch (iAscValue)
                    {
                        case 9:
                        case 10:
                        case 13:
                            xString.Append(c);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    xString.Append(c);
                }
            }

            return IsConvert.ToString(xString);
        }
    }
