/*
 * Static helpers that read and write XML attributes, build and search DOM nodes, query XML files
 * through XPath, and clean text before parsing. Readers take a node, an attribute name and a
 * default; they return the default when the node or attribute is absent, and log and swallow
 * conversion errors through IsLogUtils. Set* methods change only attributes that already exist,
 * while Add* methods also create them from the owning XmlDocument. ReadArrayProperty and
 * WriteArrayProperty store a string array as attributes named property_0, property_1 and so on,
 * read back until the first missing index. File queries load an XPathDocument with external
 * resolution turned off. Most failures end in an empty string, null or a default rather than an
 * exception, and the class keeps no state between calls.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;


namespace IsUtils
{
    public class IsXmlUtils
    {
        private const string kClassName = "IsXmlUtils";
        public const string INSTANCE_SEPARATOR = "__";

        // #region Read
        public static string GetStringAttribute(XmlNode xmlNode, string strAttribute, string strDefault)
        {
            // An attribute that is present but empty is returned as the empty string, not as
            // strDefault; the typed readers below behave differently.
            string result = strDefault;
            try {
                if (xmlNode != null && xmlNode.Attributes[strAttribute] != null) {
                    result = xmlNode.Attributes[strAttribute].Value;
                }
            }
            catch (Exception ex) {
                IsLogUtils.Log(ex, strAttribute, 5, "IsXmlUtils.GetStringAttribute");
            }
            return result;
        }
        public static DateTime GetDateAttribute(XmlNode xmlNode, string strAttribute, string dateFormat)
        {
            // There is no default parameter: a null node, a missing attribute or a parse failure
            // all yield DateTime.MinValue, which callers can test for.
            DateTime result = DateTime.MinValue;
            try {
                if (xmlNode != null && xmlNode.Attributes[strAttribute] != null) {
                    // dateFormat is passed through unchanged to IsDateUtils.FromISO8601, which
                    // does the parsing.
                    result = IsDateUtils.FromISO8601(xmlNode.Attributes[strAttribute].Value, dateFormat);
                }
            }
            catch (Exception ex) {
                IsLogUtils.Log(ex, strAttribute, 125, "IsXmlUtils.GetStringAttribute");
            }
            return result;
        }
        public static bool GetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bDefault)
        {
            //v3.12.15
            string strValue = null;
            // bResult starts as the default and is only overwritten after ToBool returns, so a
            // throwing conversion leaves the default in place.
            bool bResult = bDefault;
            try {
                if (xmlNode != null && xmlNode.Attributes[strAttribute] != null) {
                    strValue = xmlNode.Attributes[strAttribute].Value;
                    // An empty attribute value keeps the default instead of being converted, so an
                    // empty bool attribute is not read as false.
                    if (strValue.Length > 0) {
                        bResult = IsStringUtils.ToBool(strValue);
                    }
                }
            }
            catch (Exception ex) {
                IsLogUtils.Log(ex, String.Format("Error loading {0}/{1}", xmlNode.Name, strAttribute), 10,
                    "IsXmlUtils.GetBoolAttribute");
            }
            return bResult;
        }
        //v7.82.2
        public static IsBool GetIsBoolAttribute(XmlNode xmlNode, string strAttribute, IsBool bDefault)
        {
            string strValue = null;
            // The same default-first pattern as GetBoolAttribute, but the result is the tri-state
            // IsBool produced by IsStringUtils.ToIsBool.
            IsBool bResult = bDefault;
            try {
                if (xmlNode != null && xmlNode.Attributes[strAttribute] != null) {
                    strValue = xmlNode.Attributes[strAttribute].Value;
                    if (strValue.Length > 0) {
                        bResult = IsStringUtils.ToIsBool(strValue); //v7.82.2
                    }
                }
            }
            catch (Exception ex) {
                IsLogUtils.Log(ex, strAttribute, 15, "IsXmlUtils.GetIsBoolAttribute");
            }
            return bResult;
        }
        //#region Uint32
        public static uint GetUInt32Attribute(XmlNode xmlNode, string strAttribute, uint nDefault)
        {
            string strValue = null;
            uint nResult = nDefault;
            try {
                if (xmlNode != null && xmlNode.Attributes[strAttribute] != null) {
                    strValue = xmlNode.Attributes[strAttribute].Value;
                    // Empty values are skipped so that an empty attribute returns nDefault rather
                    // than being handed to the converter.
                    if (strValue.Length > 0) {
                        nResult = IsStringUtils.ToUInt32(strValue);
                    }
                }
            }
            catch (Exception ex) {
                IsLogUtils.Log(ex, strAttribute, 20, "IsXmlUtils.GetUInt32Attribute");
            }
            return nResult;
        }
        public static int GetInt32Attribute(XmlNode xmlNode, string strAttribute, int nDefault)
        {
            string strValue = null;
            // For example, with nDefault -1, an attribute of "" gives -1, "42" gives 42, and a
            // value the converter rejects with an exception is logged and gives -1.
            int nResult = nDefault;
            try {
                if (xmlNode != null && xmlNode.Attributes[strAttribute] != null) {
                    strValue = xmlNode.Attributes[strAttribute].Value;
                    if (strValue.Length > 0) {
                        nResult = IsStringUtils.ToInt32(strValue);
                    }
                }
            }
            catch (Exception ex) {
                IsLogUtils.Log(ex, strAttribute, 25, "IsXmlUtils.GetInt32Attribute");
            }
            return nResult;
        }
        // #endregion Uint32

        // #endregion Read
        // #region Write
        public static void SetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bValue)
        {
            try {
                // Set methods never create attributes: if strAttribute is not already on the node,
                // the call does nothing and reports nothing; use the Add methods to create it.
                if (xmlNode != null) {
                    XmlAttribute xmlAttr = xmlNode.Attributes[strAttribute];
                    if (xmlAttr != null) {
                        // The text form of the bool comes from IsStringUtils.ToString, so reading
                        // it back with GetBoolAttribute depends on ToBool accepting that same
                        // form.
                        string strValue = IsStringUtils.ToString(bValue);
                        xmlAttr.Value = strValue;
                    }
                }
            }
            catch (Exception e) {
                IsLogUtils.Log(e, strAttribute, 30, "IsXmlUtils.WriteBoolAttribute");
            }
        }
        public static void SetIsBoolAttribute(XmlNode xmlNode, string strAttribute, IsBool bValue)
        {
            try {
                if (xmlNode != null) {
                    XmlAttribute xmlAttr = xmlNode.Attributes[strAttribute];
                    if (xmlAttr != null) {
                        // IsBool is written with its own ToString, so GetIsBoolAttribute must
                        // accept whatever text that produces.
                        string strValue = bValue.ToString();
                        xmlAttr.Value = strValue;
                    }
                }
            }
            catch (Exception e) {
                IsLogUtils.Log(e, strAttribute, 35, "IsXmlUtils.WriteIsBoolAttribute");
            }
        }
        public static void SetUInt32Attribute(XmlNode xmlNode, string strAttribute, uint nValue)
        {
            try {
                if (xmlNode != null) {
                    XmlAttribute xmlAttr = xmlNode.Attributes[strAttribute];
                    if (xmlAttr != null) {
                        string strValue = IsStringUtils.ToString(nValue);
                        xmlAttr.Value = strValue;
                    }
                }
            }
            catch (Exception e) {
                IsLogUtils.Log(e, strAttribute, 40, "IsXmlUtils.WriteUInt32Attribute");
            }
        }
        public static void SetStringAttribute(XmlNode xmlNode, string strAttribute, string strValue)
        {
            try {
                if (xmlNode != null) {
                    XmlAttribute xmlAttr = xmlNode.Attributes[strAttribute];
                    if (xmlAttr != null) {
                        // strValue is assigned as given, with no conversion or escaping;
                        // XmlAttribute escapes it when the document is saved.
                        xmlAttr.Value = strValue;
                    }
                }
            }
            catch (Exception ex) {
                IsLogUtils.Log(ex, strAttribute, 45, "IsXmlUtils.SetStringAttribute");
            }
        }
        public static void AddStringAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, string strValue)
        {
            try {
                if (xmlNode != null) {
                    // Upsert: an existing attribute is overwritten in place, otherwise a new one
                    // is created by doc and appended, so the node ends with exactly one attribute
                    // of this name.
                    XmlAttribute xmlAttr = xmlNode.Attributes[strAttribute];
                    if (xmlAttr != null) {
                        xmlAttr.Value = strValue;
                    }
                    else {
                        xmlAttr = doc.CreateAttribute(strAttribute);
                        xmlAttr.Value = strValue;
                        xmlNode.Attributes.Append(xmlAttr);
                    }
                }
            }
            catch {
                // Any exception inside the try is answered by creating and appending a fresh
                // attribute; an exception raised in this block is not caught and reaches the
                // caller.
                XmlAttribute xmlAttr = doc.CreateAttribute(strAttribute);
                xmlNode.Attributes.Append(xmlAttr);
                xmlAttr.Value = strValue;
            }
        }
        public static void AddUInt32Attribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, uint uValue)
        {
            try {
                if (xmlNode != null) {
                    XmlAttribute xmlAttr = xmlNode.Attributes[strAttribute];
                    if (xmlAttr != null) {
                        // The value goes through IsStringUtils.ToString in every branch, so
                        // GetUInt32Attribute reads back the same form.
                        xmlAttr.Value = IsStringUtils.ToString(uValue);
                    }
                    else {
                        xmlAttr = doc.CreateAttribute(strAttribute);
                        xmlAttr.Value = IsStringUtils.ToString(uValue);
                        xmlNode.Attributes.Append(xmlAttr);
                    }
                }
            }
            catch {
                XmlAttribute xmlAttr = doc.CreateAttribute(strAttribute);
                xmlAttr.Value = IsStringUtils.ToString(uValue);
                xmlNode.Attributes.Append(xmlAttr);
            }
        }

        public static void AddBoolAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, bool bValue)
        {
            // The string is built once before the try so that the update, create and catch
            // branches all write the same text.
            string strValue = IsStringUtils.ToString(bValue);
            try {
                if (xmlNode != null) {
                    XmlAttribute attribute = xmlNode.Attributes[strAttribute];
                    if (attribute != null) {
                        attribute.Value = strValue;
                    }
                    else {
                        XmlAttribute xmlAttr = doc.CreateAttribute(strAttribute);
                        xmlAttr.Value = strValue;
                        xmlNode.Attributes.Append(xmlAttr);
                    }
                }
            }
            catch {
                XmlAttribute xmlAttr = doc.CreateAttribute(strAttribute);
                xmlNode.Attributes.Append(xmlAttr);
                xmlAttr.Value = strValue;
            }
        }
        public static void AddIsBoolAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, IsBool bValue)
        {
            try {
                if (xmlNode != null) {
                    XmlAttribute xmlAttr = xmlNode.Attributes[strAttribute];
                    if (xmlAttr != null) {
                        // The same upsert pattern as AddStringAttribute, storing the IsBool text.
                        xmlAttr.Value = bValue.ToString();
                    }
                    else {
                        xmlAttr = doc.CreateAttribute(strAttribute);
                        xmlAttr.Value = bValue.ToString();
                        xmlNode.Attributes.Append(xmlAttr);
                    }
                }
            }
            catch {
                XmlAttribute xmlAttr = doc.CreateAttribute(strAttribute);
                xmlAttr.Value = bValue.ToString();
                xmlNode.Attributes.Append(xmlAttr);
            }
        }

        /// <summary>
        /// Looks up xpath from nodeParent, or from the document if nodeParent is null. With bCreate,
        /// every missing '/'-separated segment is created beneath the same node.
        /// </summary>
        public static XmlNode SelectSingleNode(XmlDocument doc, XmlNode nodeParent, string xpath, bool bCreate)
        {
            // The existence check runs against nodeParent, as the creation walk below does.
            XmlNode node = (nodeParent ?? doc).SelectSingleNode(xpath);
            // The nodeParent ?? doc search means a relative xpath is tried under the given parent
            // first; creation only starts when that finds nothing.
            if (node == null && bCreate) {
                // Empty entries are dropped, so a leading or doubled '/' is ignored: "/root/a"
                // becomes the two segments "root" and "a".
                string[] arrNames = xpath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                if (nodeParent == null) {
                    nodeParent = doc;
                }
                for (int ix = 0; ix < arrNames.Length; ix++) {
                    // Each segment is looked up directly under the current node and created only
                    // if absent. For example, with "a/b" where a exists but b does not, a is
                    // reused, b is created under it and b is returned.
                    node = nodeParent.SelectSingleNode(arrNames[ix]);
                    if (node == null) {
                        node = doc.CreateElement(arrNames[ix]);
                        nodeParent.AppendChild(node);
                    }
                    // Moving down to the found or created node makes the next segment a child of
                    // it, building the chain one level at a time.
                    nodeParent = node;
                }
            }
            // Returns null when nothing matches and bCreate is false; with bCreate the result is
            // the node for the last segment.
            return node;
        }
        public static XmlNode AddNode(XmlDocument doc, XmlNode nodeParent, string name)
        {
            XmlNode node = null;
            try {
                node = doc.CreateElement(name);
                // A null parent makes the new element a direct child of the document, which is how
                // a root element is added.
                if (nodeParent == null) {
                    doc.AppendChild(node);
                }
                else {
                    nodeParent.AppendChild(node);
                }
            }
            catch (Exception ex) {
                IsLogUtils.Log(ex, "IsXmlUtils.cs", 50, "Failed creating and appending node");
            }
            // Returns null if CreateElement threw; the error is logged with code 50.
            return node;
        }
        public static XmlNode FindAttribute(XmlNode startNode, string strAttribute)
        {
            try {
                // The walk starts from whatever XmlUtils.GetStartNode returns for startNode and
                // advances with XmlUtils.GetNextNode until it returns null.
                XmlNode node = XmlUtils.GetStartNode(startNode);
                for (; node != null; node = XmlUtils.GetNextNode(node)) {
                    // Non-element nodes return a null Attributes collection, so indexing it
                    // throws; the empty catch skips such nodes and continues the walk.
                    try {
                        if (node.Attributes[strAttribute] != null) {
                            // Returns the first node in walk order that has the attribute,
                            // whatever its value; null if none does.
                            return node;
                        }
                    }
                    catch { }
                } //for
            }
            catch (Exception e) {
                IsConsoleUtils.WriteLineError(e, 55, "IsXmlUtils.FindAttribute");
            }
            return null;
        }
        public static XmlNode FindAttribute(XmlNode startNode, string strAttribute, string strValue)
        {
            try {
                XmlNode node = XmlUtils.GetStartNode(startNode);
                for (; node != null; node = XmlUtils.GetNextNode(node)) {
                    try {
                        XmlAttribute attr = node.Attributes[strAttribute];
                        // The value match ignores case (String.Compare with ignoreCase true), so
                        // "Yes" matches "yes".
                        if (attr != null && String.Compare(attr.Value, strValue, true) == 0) {
                            return node;
                        }
                    }
                    catch { }
                } //for
            }
            catch (Exception e) {
                IsConsoleUtils.WriteLineError(e, 60, "IsXmlUtils");
            }
            return null;
        }

        /**<summary>Loads an XML document from a file, without resolving external resources.</summary> */
        public static XmlDocument LoadDocument(string strFileName)
        {
            string strXml = null;
            StreamReader sr = null;
            XmlDocument xmlDocStyle = null;
            // The call passes the method name and code 65 to IsFileUtils.LogBeginEndProcessing.
            IsFileUtils.LogBeginEndProcessing("IsXmlUtils.LoadDocument(string)", 65, "IsXmlUtils.LoadDocument");
            try {
                // The document is created before anything can fail, so a missing file or malformed
                // XML returns an empty XmlDocument rather than null.
                xmlDocStyle = new XmlDocument();
                sr = IsFileUtils.OpenReader(strFileName);
                strXml = sr.ReadToEnd();
                // Clearing XmlResolver before LoadXml stops external DTDs and entities from being
                // fetched while parsing.
                xmlDocStyle.XmlResolver = null;
                xmlDocStyle.LoadXml(strXml);
            }
            catch (System.Xml.XmlException e) {
                // XmlException, for example a missing closing tag, is reported with its own code
                // 70, apart from other errors.
                IsConsoleUtils.WriteLineError(e, 70, "IsXmlUtils.LoadDocument");
            } //v3.7.5 std if missing a closing tag
            catch (Exception e) {
                IsConsoleUtils.WriteLineError(e, 75, "IsXmlUtils.LoadDocument");
            }
            // The reader is closed after both success and a caught error; it stays null only if
            // OpenReader itself failed.
            if (sr != null) {
                sr.Close();
            }
            return xmlDocStyle;
        }
        //#region Query xml file
        /** <summary>Returns an attribute value of the first node matching an xpath in an xml file</summary> */
        public static string GetAttributeFromXmlFile(string strXmlFile, string xpath, string attribute)
        {
            try {
                // DTDs are parsed, but with XmlResolver null no external DTD or entity is loaded.
                XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
                XPathDocument doc;
                // The reader can be disposed here because XPathDocument reads the whole file into
                // memory when it is built.
                using (XmlReader reader = XmlReader.Create(strXmlFile, settings)) {
                    doc = new XPathDocument(reader);
                }
                if (doc != null) {
                    XPathNodeIterator iter = doc.CreateNavigator().Select(xpath);
                    if (iter != null) {
                        if (iter.MoveNext()) {
                            XPathNavigator sub = iter.Current;
                            // MoveToAttribute with String.Empty as namespace only matches
                            // attributes without a namespace prefix.
                            if (!sub.MoveToAttribute(attribute, String.Empty)) {
                                return string.Empty;
                            }
                            return sub.Value;
                        }
                    }
                }
            }
            catch { /*ignore*/ }
            // No match, a missing attribute, an unreadable file and a parse error all give
            // string.Empty, so callers cannot tell them apart.
            return string.Empty;
        }
        public static XPathNodeIterator GetXPathNodeIterator(string strXmlFile, string xpath)
        {
            try {
                XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
                XPathDocument doc;
                using (XmlReader reader = XmlReader.Create(strXmlFile, settings)) {
                    doc = new XPathDocument(reader);
                }
                if (doc != null) {
                    // The iterator is returned before MoveNext is called, so the caller must call
                    // MoveNext before reading Current; null means the file could not be read or
                    // parsed.
                    return doc.CreateNavigator().Select(xpath);
                }
            }
            catch { /*ignore*/ }
            return null;
        }
        public static string GetAttributeFromXPath(XPathNavigator nav, string xpath, string attribute)
        {
            string result = string.Empty;
            try {
                // Select leaves nav where it was; only the first match is used, and its navigator
                // is moved onto the attribute.
                XPathNodeIterator iter = nav.Select(xpath);
                if (iter != null) {
                    if (iter.MoveNext()) {
                        XPathNavigator sub = iter.Current;
                        if (sub.MoveToAttribute(attribute, String.Empty)) {
                            // result stays string.Empty when there is no match or the attribute is
                            // missing; errors are reported with code 80.
                            result = sub.Value;
                        }
                    }
                }
            }
            catch (Exception e) {
                IsConsoleUtils.WriteLineError(e, 80, "IsXmlUtils.GetAttributeFromXPath");
            }
            return result;
        }
        //#endregion

        // #region Properties
        /// <summary>Provides generic property and wrapper implementation</summary>
        public static bool ReadBoolProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try {
                // Unlike the Get*Attribute methods these take no default: a missing attribute
                // gives false, string.Empty or 0, and a null collection throws inside the try and
                // is logged.
                if (dictAttributes[strProperty] != null) {
                    return IsStringUtils.ToBool(dictAttributes[strProperty].Value);
                }
            }
            catch (Exception e) {
                // strObject is used only to label the log message as "object.property".
                string message = string.Format("{0}.{1}", strObject, strProperty);
                IsLogUtils.Log(e, message, 85, "IsXmlUtils.ReadBoolProperty");
            }
            return false;
        }
        public static string ReadStringProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try {
                if (dictAttributes[strProperty] != null) {
                    return dictAttributes[strProperty].Value;
                }
            }
            catch (Exception e) {
                string message = string.Format("{0}.{1}", strObject, strProperty);
                IsLogUtils.Log(e, message, 90, "IsXmlUtils.ReadStringProperty");
            }
            return string.Empty;
        }
        public static uint ReadUInt32Property(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try {
                if (dictAttributes[strProperty] != null) {
                    return IsStringUtils.ToUInt32(dictAttributes[strProperty].Value);
                }
            }
            catch (Exception e) {
                string message = string.Format("{0}.{1}", strObject, strProperty);
                IsLogUtils.Log(e, message, 95, "IsXmlUtils.ReadUInt32Property");
            }
            return 0;
        }
        public static ushort ReadUInt16Property(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try {
                if (dictAttributes[strProperty] != null) {
                    // Range checking is left to IsStringUtils.ToUInt16; a value it rejects with an
                    // exception is logged and 0 is returned.
                    return IsStringUtils.ToUInt16(dictAttributes[strProperty].Value);
                }
            }
            catch (Exception e) {
                string message = string.Format("{0}.{1}", strObject, strProperty);
                IsLogUtils.Log(e, message, 100, "IsXmlUtils.ReadUInt16Property");
            }
            return 0;
        }
        public static string[] ReadArrayProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty, int minItems)
        {
            ArrayList arr = new ArrayList();
            string propertyName = string.Empty;
            string str;
            try {
                // The loop has no upper bound; it stops at the first index with no attribute, so a
                // gap ends the array.
                for (int ix = 0; ; ix++) {
                    // For example, strProperty "Name" gives "Name_0", "Name_1" and so on, matching
                    // the names WriteArrayProperty creates.
                    propertyName = string.Format("{0}_{1:D}", strProperty, ix); //v2.1.2 zero based index
                    str = string.Empty;
                    if (dictAttributes[propertyName] != null) {
                        str = dictAttributes[propertyName].Value;
                        if (str != null) {
                            // Empty values are skipped without ending the scan. For example,
                            // Name_0="a", Name_1="", Name_2="c" and no Name_3 give the array a, c.
                            if (str.Length > 0) {
                                arr.Add(str);
                            }
                        }
                        else {
                            break;
                        }
                    }
                    else {
                        break;
                    }
                }
            }
            catch (Exception e) {
                string message = string.Format("{0}.{1}", strObject, strProperty);
                IsLogUtils.Log(e, message, 105, "IsXmlUtils.ReadArrayProperty");
            }
            int nItems = arr.Count;
            // minItems pads the result: with the two items above and minItems 4, the array has
            // length 4 and holds a, c, null, null.
            if (minItems > nItems) {
                nItems = minItems;
            }
            string[] values = new string[nItems];
            // CopyTo fills from index 0, so padding slots past arr.Count stay null, not empty
            // strings.
            arr.CopyTo(values);
            return values;
        }
        public static void WriteArrayProperty(XmlDocument doc, XmlAttributeCollection dictAttributes, string strObject, string strProperty,
            string[] values)
        {
            try {
                for (int ix = 0; ix < values.Length; ix++) {
                    string propertyName = string.Format("{0}_{1:D}", strProperty, ix); //v2.2.17 zero based index
                    // Missing attributes are created and appended first; the indexer then finds
                    // the new attribute by name and sets its value.
                    if (dictAttributes[propertyName] == null) {
                        XmlAttribute attr = doc.CreateAttribute(propertyName);
                        dictAttributes.Append(attr);
                    }
                    // Attributes with indexes at or past values.Length are not removed, so
                    // ReadArrayProperty would still return any that are left over.
                    dictAttributes[propertyName].Value = values[ix];
                }
            }
            catch (Exception e) {
                string message = string.Format("{0}.{1}", strObject, strProperty);
                IsLogUtils.Log(e, message, 110, "IsXmlUtils.WriteArrayProperty");
            }
        }
        public static void ClearArrayProperty(string[] arr)
        {
            try {
                int n = arr.Length;
                for (int ix = 0; ix < n; ix++) {
                    // Entries are set to String.Empty in place and the length is kept; a null
                    // array throws and the error is logged with code 115.
                    arr[ix] = String.Empty;
                }
            }
            catch (Exception e) {
                IsConsoleUtils.WriteLineError(e, 115, "IsXmlUtils.ClearArrayProperty");
            }
        }
        //#endregion
        // #endregion Properties
        //#region XPath Queries

        public static string GetAttribute(XPathNavigator sub, string attribute)
        {
            string result = string.Empty;
            // If the attribute is missing the navigator does not move and string.Empty is
            // returned.
            if (sub.MoveToAttribute(attribute, String.Empty)) {
                result = sub.Value;
                // Moving back to the parent puts the caller's navigator on its original element,
                // so it can be reused for further attribute reads.
                sub.MoveToParent();
            }
            return result;
        }
        //#endregion XPath Queries

        //#region Query XmlNode
        public static string GetNodeInnerText(XmlNode parentNode, string nodeName)
        {
            string result = string.Empty;
            try {
                // nodeName is an XPath expression relative to parentNode; only the first match is
                // used, and InnerText joins the text of all its descendants.
                XmlNode node = parentNode.SelectSingleNode(nodeName);
                if (node != null) {
                    result = node.InnerText;
                }
            }
            catch (Exception e) {
                IsConsoleUtils.WriteLineError(e, 120, "IsXmlUtils.GetNodeInnerText");
            }
            return result;
        }
        public static int GetNodeInnerText(XmlNode parentNode, string nodeName, int defaultValue)
        {
            // A null parentNode or a failing conversion is logged and defaultValue is returned; a
            // missing node also returns defaultValue.
            int result = defaultValue;
            try {
                XmlNode node = parentNode.SelectSingleNode(nodeName);
                if (node != null) {
                    result = IsStringUtils.ToInt32(node.InnerText);
                }
            }
            catch (Exception e) {
                IsConsoleUtils.WriteLineError(e, 121, "IsXmlUtils.GetNodeInnerText");
            }
            return result;
        }
        public static bool GetNodeInnerText(XmlNode parentNode, string nodeName, bool defaultValue)
        {
            bool result = defaultValue;
            try {
                XmlNode node = parentNode.SelectSingleNode(nodeName);
                if (node != null) {
                    // The text goes to IsStringUtils.ToBool as it is, so an element that exists
                    // but is empty is converted rather than giving defaultValue.
                    result = IsStringUtils.ToBool(node.InnerText);
                }
            }
            catch (Exception e) {
                IsConsoleUtils.WriteLineError(e, 121, "IsXmlUtils.GetNodeInnerText");
            }
            return result;
        }
        //#endregion

        #region Fix BUG with XML encoding. Essentially check to avoid invalid control characters

        public static bool HasBOM(string xml, out Encoding encoding)
        {
            byte[] bytes;
            bool bResult = false;
            // The encoding defaults to UTF-8 and stays so whenever no mark is recognised, so
            // callers always get a usable encoding even when false is returned.
            encoding = Encoding.UTF8;
            //EF BB BF UTF-8
            //FF FE UTF-16, little endian
            //FE FF UTF-16, big endian
            //00 00 FE FF UTF-32, big-endian
            //2B 2F 76 UTF-7
            bytes = Encoding.UTF8.GetBytes(xml);
            if (bytes.Length < 4) {
                // Padding to four bytes with zeros lets the checks read bytes[1] to bytes[3]
                // without going out of range; an empty string gives four zero bytes, enters case 0
                // and returns false.
                Array.Resize(ref bytes, 4);
            }
            switch (bytes[0]) {
            case 0x2B:
                if (bytes[1] == 0x2F && bytes[2] == 0x76) {
                    encoding = Encoding.UTF7;
                    bResult = true;
                }
                break;
            case 0xEF:
                if (bytes[1] == 0xBB && bytes[2] == 0xBF) {
                    encoding = Encoding.UTF8;
                    bResult = true;
                }
                break;
            case 0xFF:
                if (bytes[1] == 0xFE) {
                    encoding = Encoding.Unicode;
                    bResult = true;
                }
                break;
            case 0xFE:
                if (bytes[1] == 0xFF) {
                    encoding = Encoding.BigEndianUnicode;
                    bResult = true;
                }
                break;
            case 0:
                if (bytes[1] == 0) {
                    if (bytes[2] == 0xfe && bytes[3] == 0xff) {
                        // UTF32Encoding(true, true) is big-endian and emits a byte order mark,
                        // matching the 00 00 FE FF pattern.
                        encoding = new UTF32Encoding(true, true);
                        bResult = true;
                    }
                }
                break;
            }
            return bResult;
        }
        /// <summary>Removes characters below 32 that are invalid in XML; tab, line feed and carriage return are kept</summary>
        public static string ReplaceLowOrderASCIICharacters(String tmp)
        {
            String cleanedString = "";
            int length = tmp.Length;
            for (int i = 0; i < length; i++) {
                char ch = tmp[i];
                int cleaned = (int)ch;
                // Every character from 32 up is kept unchanged, including characters outside
                // ASCII.
                if (cleaned >= 32) {
                    cleanedString += ch;
                }
                else if ((cleaned == 9) || (cleaned == 10) || (cleaned == 13)) {
                    cleanedString += ch;
                }
            }
            return cleanedString;
        }
        #endregion Fix BUG with XML encoding. Essentially check to avoid invalid control characters
    }//class
} //namespace
