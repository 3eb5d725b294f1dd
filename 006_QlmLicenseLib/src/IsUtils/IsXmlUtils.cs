/*
 * Static helpers that read, write and look up attributes and elements on System.Xml DOM nodes and
 * XPath navigators, plus two text checks on raw XML strings. Most getters fall back to a caller
 * default or a zero value when the node or attribute is missing, empty or unconvertible, and
 * report the failure through IsApp logging rather than throwing. Set* methods change only
 * attributes that already exist, while Add* methods create them when missing. Arrays are stored as
 * numbered attributes Name__0, Name__1 and so on; WriteArrayProperty writes them and
 * ReadArrayProperty reads them back up to the first gap. The class holds no state besides its
 * constants.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;
using System.Xml.XPath;

namespace IsUtils
{
	public partial class IsXmlUtils
	{
		/// <summary>
		/// Passed to every IsApp logging call in this class so each entry names the module it came
		/// from.
		/// </summary>
		private const string MODULE = "IsXmlUtils";

		/// <summary>
		/// Keys are built as property + separator + index, so property "Item" at index 2 becomes
		/// attribute "Item__2". ReadArrayProperty and WriteArrayProperty must use the same format
		/// to find each other's attributes.
		/// </summary>
		public const string INSTANCE_SEPARATOR = "__";// a double underscore is used to denote the separator for arrays

		public IsXmlUtils()
		{
		}

        /// <summary>
        /// Returns the attribute text, which may be empty, or strDefault when the node is null or
        /// lacks the attribute. For a non-element node Attributes is null, so the indexer throws
        /// and the warning path also returns strDefault.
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
            catch (Exception e)
            {
                IsApp.WriteWarning(e, strAttribute, 5, MODULE);
            }
            return strResult;
        }

        /// <summary>
        /// There is no default parameter: DateTime.MinValue is returned for a null node, a missing
        /// attribute or text that IsDate.ParseDate rejects, so callers compare against it.
        /// </summary>
        public static DateTime GetDateAttribute(XmlNode xmlNode, string strAttribute, string dateFormat)
        {
            DateTime dateResult = DateTime.MinValue;
            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        dateResult = IsDate.ParseDate(xmlNode.Attributes[strAttribute].Value, dateFormat);
                    }
                }
            }
            catch (Exception e)
            {
                IsApp.WriteWarning(e, strAttribute, 125, MODULE);
            }
            return dateResult;
        }

        /// <summary>
        /// Convert.ToBoolean accepts only "true" or "false", in any case and with surrounding
        /// whitespace. Text such as "1" or "yes" throws, is logged, and bDefault is returned; an
        /// empty value also keeps bDefault.
        /// </summary>
        public static bool GetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bDefault)
        {
            bool bResult = bDefault;
            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        string strResult = xmlNode.Attributes[strAttribute].Value;
                        if (strResult.Length > 0)
                        {
                            bResult = Convert.ToBoolean(strResult);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                IsApp.WriteWarning(e, string.Format("{0}\\{1}", xmlNode.Name, strAttribute), 10, MODULE);
            }
            return bResult;
        }

        /// <summary>
        /// Same fallback rules as GetBoolAttribute, but the conversion is done by
        /// IsBool.ConvertToIsBool, whose accepted forms decide when bDefault is kept.
        /// </summary>
        public static IsBool GetIsBoolAttribute(XmlNode xmlNode, string strAttribute, IsBool bDefault)
        {
            IsBool bResult = bDefault;
            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        string strResult = xmlNode.Attributes[strAttribute].Value;
                        if (strResult.Length > 0)
                        {
                            bResult = IsBool.ConvertToIsBool(strResult);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                IsApp.WriteWarning(e, strAttribute, 15, MODULE);
            }
            return bResult;
        }

        /// <summary>
        /// Text such as "-1" or "4294967296" throws OverflowException, and non-numeric text throws
        /// FormatException. Both are logged as warnings and nDefault is returned.
        /// </summary>
        public static uint GetUInt32Attribute(XmlNode xmlNode, string strAttribute, uint nDefault)
        {
            uint nResult = nDefault;
            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        string strResult = xmlNode.Attributes[strAttribute].Value;
                        if (strResult.Length > 0)
                        {
                            nResult = Convert.ToUInt32(strResult);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                IsApp.WriteWarning(e, strAttribute, 20, MODULE);
            }
            return nResult;
        }
        /// <summary>
        /// Same rules for a signed value: text outside -2147483648..2147483647, or text that is not
        /// numeric, yields nDefault.
        /// </summary>
        public static int GetInt32Attribute(XmlNode xmlNode, string strAttribute, int nDefault)
        {
            int nResult = nDefault;
            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        string strResult = xmlNode.Attributes[strAttribute].Value;
                        if (strResult.Length > 0)
                        {
                            nResult = Convert.ToInt32(strResult);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                IsApp.WriteWarning(e, strAttribute, 25, MODULE);
            }
            return nResult;
        }

        /// <summary>
        /// Only updates an attribute that already exists; a missing one stays missing, so use
        /// AddBoolAttribute to create it. Convert.ToString writes "True" or "False" capitalised,
        /// unlike the lowercase form AddBoolAttribute stores.
        /// </summary>
        public static void SetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bValue)
        {

            try
            {
                if (xmlNode != null)
                {
                    XmlAttribute att = xmlNode.Attributes[strAttribute];
                    if (att != null)
                    {
                        string strValue = Convert.ToString(bValue);
                        att.Value = strValue;
                    }
                }
            }
            catch (Exception e)
            {
                IsApp.WriteException(e, strAttribute, 30, MODULE);
            }
        }

        /// <summary>
        /// Writes IsBool.ToString() into an existing attribute only; a missing attribute is not
        /// created.
        /// </summary>
        public static void SetIsBoolAttribute(XmlNode xmlNode, string strAttribute, IsBool bValue)
        {

            try
            {
                if (xmlNode != null)
                {
                    XmlAttribute att = xmlNode.Attributes[strAttribute];
                    if (att != null)
                    {
                        string strValue = bValue.ToString();
                        att.Value = strValue;
                    }
                }
            }
            catch (Exception e)
            {
                IsApp.WriteException(e, strAttribute, 35, MODULE);
            }
        }

        /// <summary>
        /// Writes the decimal text of nValue, for example 7 as "7", into an existing attribute
        /// only.
        /// </summary>
        public static void SetUInt32Attribute(XmlNode xmlNode, string strAttribute, uint nValue)
        {

            try
            {
                if (xmlNode != null)
                {
                    XmlAttribute att = xmlNode.Attributes[strAttribute];
                    if (att != null)
                    {
                        string strValue = Convert.ToString(nValue);
                        att.Value = strValue;
                    }
                }
            }
            catch (Exception e)
            {
                IsApp.WriteException(e, strAttribute, 40, MODULE);
            }
        }

        /// <summary>
        /// Updates only an attribute that already exists, unlike AddStringAttribute, which creates
        /// it.
        /// </summary>
        public static void SetStringAttribute(XmlNode xmlNode, string strAttribute, string strValue)
        {

            try
            {
                if (xmlNode != null)
                {
                    XmlAttribute att = xmlNode.Attributes[strAttribute];
                    if (att != null)
                    {
                        att.Value = strValue;
                    }
                }
            }
            catch (Exception e)
            {
                IsApp.WriteException(e, strAttribute, 45, MODULE);
            }
        }

        /// <summary>
        /// Create-or-overwrite: an existing attribute gets the new value, otherwise one is made
        /// through doc and appended. doc must own xmlNode, since an attribute from another document
        /// cannot be appended. The catch block retries without its own try, so a failure there, for
        /// example on a node whose Attributes is null, reaches the caller.
        /// </summary>
        public static void AddStringAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, string strValue)
        {

            try
            {
                if (xmlNode != null)
                {
                    XmlAttribute att = xmlNode.Attributes[strAttribute];
                    if (att != null)
                    {
                        att.Value = strValue;
                    }
                    else
                    {
                        att = doc.CreateAttribute(strAttribute);
                        att.Value = strValue;
                        xmlNode.Attributes.Append(att);
                    }
                }
            }
            catch
            {
                // if teh attribute does not exist, it create one
                XmlAttribute att = doc.CreateAttribute(strAttribute);
                att.Value = strValue;
                xmlNode.Attributes.Append(att);

            }
        }

        /// <summary>
        /// Same create-or-overwrite flow as AddStringAttribute, storing uValue as decimal text, so
        /// 42 becomes "42".
        /// </summary>
        public static void AddUInt32Attribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, uint uValue)
        {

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
                        att = doc.CreateAttribute(strAttribute);
                        att.Value = Convert.ToString(uValue);
                        xmlNode.Attributes.Append(att);
                    }
                }
            }
            catch
            {
                // if teh attribute does not exist, it create one
                XmlAttribute att = doc.CreateAttribute(strAttribute);
                att.Value = Convert.ToString(uValue);
                xmlNode.Attributes.Append(att);

            }
        }

        public static void AddBoolAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, bool bValue)
        {
            // Computed before the try so the catch block can reuse it. Lowercasing stores "true"
            // or "false", which Convert.ToBoolean still reads back.
            string value = Convert.ToString(bValue).ToLower();
            try
            {
                if (xmlNode != null)
                {
                    XmlAttribute att = xmlNode.Attributes[strAttribute];
                    if (att != null)
                    {
                        att.Value = value;
                    }
                    else
                    {
                        att = doc.CreateAttribute(strAttribute);
                        att.Value = value;
                        xmlNode.Attributes.Append(att);
                    }
                }
            }
            catch
            {
                // if teh attribute does not exist, it create one
                XmlAttribute att = doc.CreateAttribute(strAttribute);
                att.Value = value;
                xmlNode.Attributes.Append(att);

            }
        }

        /// <summary>
        /// Create-or-overwrite like AddStringAttribute, storing the text from IsBool.ToString().
        /// </summary>
        public static void AddIsBoolAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, IsBool bValue)
        {

            try
            {
                if (xmlNode != null)
                {
                    XmlAttribute att = xmlNode.Attributes[strAttribute];
                    if (att != null)
                    {
                        att.Value = bValue.ToString();
                    }
                    else
                    {
                        att = doc.CreateAttribute(strAttribute);
                        att.Value = bValue.ToString();
                        xmlNode.Attributes.Append(att);
                    }
                }
            }
            catch
            {
                // if teh attribute does not exist, it create one
                XmlAttribute att = doc.CreateAttribute(strAttribute);
                att.Value = bValue.ToString();
                xmlNode.Attributes.Append(att);

            }
        }

        /// <summary>
        /// Looks the xpath up from nodeParent, or from the document if nodeParent is null. With
        /// bCreate set and no match, each '/'-separated segment is resolved or created in turn below
        /// nodeParent, or below the document if nodeParent is null.
        /// </summary>
        public static XmlNode SelectSingleNode(XmlDocument doc, XmlNode nodeParent, string xpath, bool bCreate)
        {
            // The first lookup uses the full xpath, so predicates and axes work when the node
            // already exists; only the create path needs plain names.
            XmlNode node = (nodeParent ?? doc).SelectSingleNode(xpath);
            if (node == null & bCreate)
            {
                char[] delimiterChars = { '/' };
                string[] tokens;
                // Each segment becomes an element name, so the path must be plain names. Empty
                // segments, as from a leading '/', are skipped; predicates or wildcards cannot be
                // turned into element names.
                tokens = xpath.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                if (nodeParent == null)
                {
                    nodeParent = doc;
                }
                // Walks down one segment at a time, reusing existing children and creating missing
                // ones. For "a/b/c" where only a exists, b is created under a, c under b, and c is
                // returned.
                for (int i = 0; i < tokens.GetLength(0); i++)
                {
                    // Each segment is matched as a relative path from the current parent, so only
                    // direct children are found.
                    node = nodeParent.SelectSingleNode(tokens[i]);
                    if (node == null)
                    {
                        // Created with no namespace URI, even when the document declares a default
                        // namespace.
                        node = doc.CreateElement(tokens[i]);
                        nodeParent.AppendChild(node);
                    }
                    nodeParent = node;
                }
            }
            // Null only when nothing matched and bCreate is false.
            return node;
        }

        /// <summary>
        /// With a null parent the element becomes the document root. A document that already has a
        /// root rejects a second one; that is logged and the unattached element is still returned.
        /// An invalid name makes CreateElement throw, and null is returned.
        /// </summary>
        public static XmlNode AddNode(XmlDocument doc, XmlNode nodeParent, string name)
        {
            XmlNode node = null;
            try
            {
                node = doc.CreateElement(name);
                if (nodeParent == null)
                {
                    doc.AppendChild(node);
                }
                else
                {
                    nodeParent.AppendChild(node);
                }
            }
            catch (Exception e)
            {
                IsApp.WriteException(e, "AddNode", 50, MODULE);
            }
            return node;
        }

        /// <summary>
        /// Checks only the direct children of startNode, in document order, and returns the first
        /// that has the attribute with any value. Text or comment children have no attribute
        /// collection, so the indexer throws; the inner catch skips them and the scan continues. A
        /// null startNode is logged and null is returned.
        /// </summary>
        public static XmlNode FindAttribute(XmlNode startNode, string strAttribute)
        {
            try
            {
                for (XmlNode node = startNode.FirstChild; node != null; node = node.NextSibling)
                {
                    try
                    {
                        if (node.Attributes[strAttribute] != null)
                        {
                            return node;
                        }
                    }
                    catch
                    { }
                }
            }
            catch (Exception e)
            {
                IsApp.WriteException(e, 55, MODULE);
            }
            return null;
        }

        /// <summary>
        /// Same child scan, but the attribute value must also equal strValue, compared
        /// case-insensitively under the current culture, so "Pro" matches "pro".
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
                        if (att != null)
                        {
                            if (String.Compare(att.Value, strValue, true) == 0)
                            {
                                return node;
                            }
                        }

                    }
                    catch
                    { }
                }
            }
            catch (Exception e)
            {
                IsApp.WriteException(e, 60, MODULE);
            }
            return null;
        }

        /// <summary>
        /// Reads the whole file as text, then parses it with LoadXml. File.OpenText decodes as
        /// UTF-8 unless a byte-order mark says otherwise, so the encoding named in the XML
        /// declaration is not used. The XmlDocument is created before the read, so a missing file
        /// or malformed XML returns an empty document rather than null; callers should check
        /// DocumentElement.
        /// </summary>
        public static XmlDocument LoadDocument(string strFileName)
        {
            System.IO.StreamReader sr = null;
            XmlDocument doc = null;
            IsApp.WriteInformation("LoadDocument", 65, MODULE);

            try
            {
                doc = new XmlDocument();
                sr = System.IO.File.OpenText(strFileName);
                string strXml = sr.ReadToEnd();
                // With no resolver, external DTDs and entities are not fetched while parsing.
                doc.XmlResolver = null;
                doc.LoadXml(strXml);
            }
            catch (XmlException e)
            {
                IsApp.WriteException(e, 70, MODULE);
            }
            catch (Exception e)
            {
                IsApp.WriteException(e, 75, MODULE);
            }

            // Runs after both the success and the failure path, so the reader is closed in either
            // case.
            if (sr != null)
            {
                sr.Close();
            }
            return doc;
        }

        /// <summary>
        /// Parses the file on every call and reads only the first node the xpath selects. A read
        /// error, no match or a missing attribute all return string.Empty, so an empty attribute
        /// looks the same as a missing one, and nothing is logged.
        /// </summary>
        public static string GetAttributeFromXmlFile(string strXmlFile, string xpath, string attribute)
        {
            try
            {
                XPathDocument doc = new XPathDocument(strXmlFile);
                if (doc != null)
                {
                    XPathNodeIterator nodes = doc.CreateNavigator().Select(xpath);
                    if (nodes.MoveNext())
                    {
                        XPathNavigator sub = nodes.Current;
                        // Value is read only when the navigator has moved onto the attribute.
                        if (sub.MoveToAttribute(attribute, string.Empty))
                        {
                            return sub.Value;
                        }
                    }
                }
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// The iterator starts before the first match, so callers must call MoveNext before reading
        /// Current. Null means the file could not be parsed or the xpath was invalid, and no log
        /// entry is written.
        /// </summary>
        public static XPathNodeIterator GetXPathNodeIterator(string strXmlFile, string xpath)
        {
            try
            {
                XPathDocument doc = new XPathDocument(strXmlFile);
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
        /// Same first-match rule as GetAttributeFromXmlFile, applied to a navigator the caller
        /// already holds, so one parsed document can serve many queries. Errors are logged and
        /// string.Empty is returned.
        /// </summary>
        public static string GetAttributeFromXPath(XPathNavigator nav, string xpath, string attribute)
        {
            string strResult = string.Empty;
            try
            {
                XPathNodeIterator nodes = nav.Select(xpath);
                if (nodes.MoveNext())
                {
                    XPathNavigator sub = nodes.Current;
                    // The empty namespace URI limits the match to attributes with no namespace,
                    // such as name but not xsi:type.
                    if (sub.MoveToAttribute(attribute, string.Empty))
                    {
                        strResult = sub.Value;
                    }
                }
            }
            catch (Exception e)
            {
                IsApp.WriteException(e, 80, MODULE);
            }
            return strResult;
        }

        // this function is used to ignore any problem reading a potentially missing attribute
        public static bool ReadBoolProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            // A missing attribute returns false without logging. Text that Convert.ToBoolean
            // rejects, such as "1", or a null collection is logged as information and also returns
            // false. strObject is used only in that log text.
            try
            {
                XmlAttribute att = dictAttributes[strProperty];
                if (att != null)
                {
                    return Convert.ToBoolean(att.Value);
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                string strInfo = string.Format("ReadBoolProperty (dictAttributes, {0}, {1})", strObject, strProperty);
                IsApp.WriteInformation(e, strInfo, 85, MODULE);
                return false;
            }
        }

        // this function is used to ignore any problem reading a potentially missing attribute
        public static string ReadStringProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            // A missing attribute gives string.Empty, the same result as an attribute that is
            // present with an empty value.
            try
            {
                XmlAttribute att = dictAttributes[strProperty];
                if (att != null)
                {
                    return att.Value;
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception e)
            {
                string strInfo = string.Format("ReadStringProperty (dictAttributes, {0}, {1})", strObject, strProperty);
                IsApp.WriteInformation(e, strInfo, 90, MODULE);
                return string.Empty;
            }
        }

        // this function is used to ignore any problem reading a potentially missing attribute
        public static uint ReadUInt32Property(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            // 0 stands for a missing attribute and also for unparsable or out-of-range text such
            // as "-5" or "abc", so a stored 0 looks the same as an error.
            try
            {
                XmlAttribute att = dictAttributes[strProperty];
                if (att != null)
                {
                    return Convert.ToUInt32(att.Value);
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception e)
            {
                string strInfo = string.Format("ReadUInt32Property (dictAttributes, {0}, {1})", strObject, strProperty);
                IsApp.WriteInformation(e, strInfo, 95, MODULE);
                return 0;
            }
        }

        // this function is used to ignore any problem reading a potentially missing attribute
        public static ushort ReadUInt16Property(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            // Values above 65535, such as "70000", overflow and return 0, the same as a missing
            // attribute.
            try
            {
                XmlAttribute att = dictAttributes[strProperty];
                if (att != null)
                {
                    return Convert.ToUInt16(att.Value);
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception e)
            {
                string strInfo = string.Format("ReadUInt16Property (dictAttributes, {0}, {1})", strObject, strProperty);
                IsApp.WriteInformation(e, strInfo, 100, MODULE);
                return 0;
            }
        }

        // this function is used to ignore any problem reading a potentially missing attribute
        public static string[] ReadArrayProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty, int minItems)
        {
            // Reads Name__0, Name__1 and so on upward and stops at the first index with no
            // attribute, so a gap hides every later item. Empty values are skipped without ending
            // the scan, which shifts later items down.
            ArrayList list = new ArrayList();
            string strKey = string.Empty;
            try
            {
                for (int i = 0; true; i++)
                {
                    strKey = string.Format("{0}{1}{2}", strProperty, INSTANCE_SEPARATOR, i);
                    string strValue = string.Empty;
                    if (dictAttributes[strKey] != null)
                    {
                        strValue = dictAttributes[strKey].Value;
                        if (strValue == null)
                        {
                            break;
                        }
                        if (strValue.Length > 0)
                        {
                            list.Add(strValue);
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                string strInfo = string.Format("ReadArrayProperty (dictAttributes, {0}, {1})", strObject, strProperty);
                IsApp.WriteInformation(e, strInfo, 105, MODULE);
            }
            int nCount = list.Count;
            // minItems sets a floor on the array length, and the extra slots stay null; a negative
            // value turns padding off. Example: Tag__0="x", Tag__1="", Tag__2="y" with minItems 4
            // gives { "x", "y", null, null }, and with minItems 1 gives { "x", "y" }.
            if (minItems > -1)
            {
                if (minItems > nCount)
                {
                    nCount = minItems;
                }
            }
            string[] strings = new string[nCount];
            // Copies from index 0. Items read before an exception are kept; a null collection
            // gives an array of minItems nulls.
            list.CopyTo(strings);
            return strings;
        }

        /// <summary>
        /// Writes Name__0 through Name__(n-1). Higher-numbered attributes from an earlier, longer
        /// array are removed, so ReadArrayProperty returns only the new ones.
        /// </summary>
        public static void WriteArrayProperty(XmlDocument doc, XmlAttributeCollection dictAttributes, string strObject, string strProperty, string[] values)
        {
            try
            {
                for (int i = 0; i < values.Length; i++)
                {
                    string key = string.Format("{0}{1}{2}", strProperty, INSTANCE_SEPARATOR, i);
                    // A missing key is appended empty first, so the indexer on the next line can
                    // set its value.
                    if (dictAttributes[key] == null)
                    {
                        XmlAttribute att = doc.CreateAttribute(key);
                        dictAttributes.Append(att);
                    }
                    dictAttributes[key].Value = values[i];
                }
                // Starts just past the new length and stops at the first missing index. Writing 1
                // value over 3 old ones sets Tag__0, then removes Tag__1 and Tag__2. A null values
                // array throws and is logged.
                for (int i = values.Length; dictAttributes[string.Format("{0}{1}{2}", strProperty, INSTANCE_SEPARATOR, i)] != null; i++)
                {
                    dictAttributes.Remove(dictAttributes[string.Format("{0}{1}{2}", strProperty, INSTANCE_SEPARATOR, i)]);
                }
            }
            catch (Exception e)
            {
                string strInfo = string.Format("WriteArrayProperty (dictAttributes, {0}, {1})", strObject, strProperty);
                IsApp.WriteException(e, strInfo, 110, MODULE);
            }
        }

        /// <summary>
        /// Overwrites every slot with string.Empty in place and keeps the length, so the null
        /// padding from ReadArrayProperty becomes empty strings. A null array is logged.
        /// </summary>
        public static void ClearArrayProperty(string[] arr)
        {
            try
            {
                int nLen = arr.GetLength(0);
                for (int i = 0; i < nLen; i++)
                {
                    arr.SetValue(string.Empty, i);
                }
            }
            catch (Exception e)
            {
                IsApp.WriteException(e, 115, MODULE);
            }
        }

        /// <summary>
        /// Moves back to the parent after reading, so the caller's navigator stays on its element
        /// and can be reused in a loop. A missing attribute leaves the position unchanged and
        /// returns string.Empty. There is no try here: a null navigator throws to the caller.
        /// </summary>
        public static string GetAttribute(XPathNavigator sub, string attribute)
        {
            string strAttrValue = string.Empty;
            if (sub.MoveToAttribute(attribute, string.Empty))
            {
                strAttrValue = sub.Value;
                sub.MoveToParent();
            }
            return strAttrValue;
        }

        /// <summary>
        /// nodeName is an XPath relative to parentNode, and InnerText joins the text of all
        /// descendants. A missing node returns string.Empty; a null parent or invalid path is
        /// logged and also returns string.Empty.
        /// </summary>
        public static string GetNodeInnerText(XmlNode parentNode, string nodeName)
        {
            string strRet = string.Empty;
            try
            {
                XmlNode node = parentNode.SelectSingleNode(nodeName);
                if (node != null)
                {
                    strRet = node.InnerText;
                }
            }
            catch (Exception e)
            {
                IsApp.WriteException(e, 120, MODULE);
            }
            return strRet;
        }

        /// <summary>
        /// A missing node, or text that Convert.ToInt32 rejects such as "12a", returns
        /// defaultValue.
        /// </summary>
        public static int GetNodeInnerText(XmlNode parentNode, string nodeName, int defaultValue)
        {
            int nRet = defaultValue;
            try
            {
                XmlNode node = parentNode.SelectSingleNode(nodeName);
                if (node != null)
                {
                    nRet = Convert.ToInt32(node.InnerText);
                }
            }
            catch (Exception e)
            {
                IsApp.WriteException(e, 121, MODULE);
            }
            return nRet;
        }

        /// <summary>
        /// The text must be "true" or "false" in any case; anything else is logged and defaultValue
        /// is kept.
        /// </summary>
        public static bool GetNodeInnerText(XmlNode parentNode, string nodeName, bool defaultValue)
        {
            bool bRet = defaultValue;
            try
            {
                XmlNode node = parentNode.SelectSingleNode(nodeName);
                if (node != null)
                {
                    bRet = Convert.ToBoolean(node.InnerText);
                }
            }
            catch (Exception e)
            {
                IsApp.WriteException(e, 121, MODULE);
            }
            return bRet;
        }

        /// <summary>
        /// The string is re-encoded as UTF-8 before its leading bytes are checked. A UTF-16 or
        /// UTF-32 mark in the original text therefore cannot appear as FF FE, FE FF or 00 00 FE FF
        /// here. Fewer than 4 bytes are padded with zeros, so a short string returns false.
        /// </summary>
        public static bool HasBOM(string xml, out Encoding encoding)
        {
            bool bResult = false;
            // A string starting with U+FEFF encodes to EF BB BF, so when that character is kept in
            // the text, the UTF-8 branch is the one that matches.
            Byte[] bytes = Encoding.UTF8.GetBytes(xml);
            if (bytes.Length < 4)
            {
                Array.Resize(ref bytes, 4);
            }
            // This is the out value whenever the method returns false.
            encoding = Encoding.Default;
            // This test is on the characters "+/v" themselves, so any text that begins with them
            // reports UTF-7.
            if (bytes[0] == 0x2b && bytes[1] == 0x2f && bytes[2] == 0x76)
            {
                encoding = Encoding.UTF7; bResult = true;
            }
            else if (bytes[0] == 0xef && bytes[1] == 0xbb && bytes[2] == 0xbf)
            {
                encoding = Encoding.UTF8; bResult = true;
            }
            else if (bytes[0] == 0xff && bytes[1] == 0xfe)
            {
                encoding = Encoding.Unicode; bResult = true;
            }
            else if (bytes[0] == 0xfe && bytes[1] == 0xff)
            {
                encoding = Encoding.BigEndianUnicode; bResult = true;
            }
            else if (bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0xfe && bytes[3] == 0xff)
            {
                encoding = Encoding.UTF32; bResult = true;
            }

            return bResult;
        }

        public static string ReplaceLowOrderASCIICharacters(string tmp)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in tmp)
            {
                int i = (int)c;
                // Each nested test excludes one range: 0–8, then 11–12, then 14–31. A character is
                // appended only if it falls outside all three.
                if (i < 0 || i > 8)
                    if (i < 11 || i > 12)
                        if (i < 14 || i >= 32)
                            sb.Append(c);
            }
            return sb.ToString();
        }
	}
}
