/*
 * Reads and writes values held in XML attributes and element text, loads XML from files or strings
 * into XmlDocument, XPathDocument or DataSet form, and detects or strips byte order marks at the
 * start of a string. Most helpers catch their own exceptions and fall back to a caller-given
 * default, an empty string, zero, false or null, so a malformed value, a missing node or a bad
 * XPath expression usually ends as that fallback rather than an exception. ReadNodeInnerText,
 * GetAttribute and the DataSet loaders have no catch and let reader errors propagate. The helpers
 * keep no shared state; the typed node-value readers build on GetNodeInnerText, and the
 * one-argument DataSet loader hands off to the two-argument one.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;

namespace QlmLicenseLib;

/// <summary>
/// Every member is static except the private ReadNodeInnerText, so the helpers are called through
/// the type name.
/// </summary>
public class QlmXmlUtils
{
    private const string ModuleName = "QlmXmlUtils";

    public const string INSTANCE_SEPARATOR = "__";

    public static string GetStringAttribute(XmlNode xmlNode, string strAttribute, string strDefault)
    {
        // The value is returned exactly as stored, so an attribute that is present but empty
        // yields an empty string, not strDefault. The numeric and boolean readers treat an empty
        // value as missing.
        string text = strDefault;
        try
        {
            if (xmlNode != null)
            {
                if (xmlNode.Attributes![strAttribute] != null)
                {
                    text = xmlNode.Attributes[strAttribute]!.Value!;
                }
            }
            return text;
        }
        catch (Exception)
        {
        }
        return text;
    }

    public static bool GetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bDefault)
    {
        string value = "";
        bool result = bDefault;
        try
        {
            if (xmlNode != null)
            {
                if (xmlNode.Attributes![strAttribute] != null)
                {
                    value = xmlNode.Attributes[strAttribute]!.Value;
                    if (value.Length > 0)
                    {
                        // Convert.ToBoolean accepts "True" or "False" in any letter case. A value
                        // such as "1" or "yes" throws FormatException, which the empty catch
                        // swallows, so bDefault is returned.
                        result = Convert.ToBoolean(value);
                    }
                }
            }
        }
        catch (Exception)
        {
        }
        return result;
    }

    /// <summary>
    /// Takes the same steps as GetBoolAttribute: an absent, empty or unparsable attribute leaves
    /// bDefault in place.
    /// </summary>
    public static bool GetIsBoolAttribute(XmlNode xmlNode, string strAttribute, bool bDefault)
    {
        string value = "";
        bool result = bDefault;
        try
        {
            if (xmlNode != null)
            {
                if (xmlNode.Attributes![strAttribute] != null)
                {
                    value = xmlNode.Attributes[strAttribute]!.Value;
                    if (value.Length > 0)
                    {
                        result = Convert.ToBoolean(value);
                    }
                }
            }
        }
        catch (Exception)
        {
        }
        return result;
    }

    public static uint GetUInt32Attribute(XmlNode xmlNode, string strAttribute, uint nDefault)
    {
        string value = "";
        uint result = nDefault;
        try
        {
            if (xmlNode != null)
            {
                if (xmlNode.Attributes![strAttribute] != null)
                {
                    value = xmlNode.Attributes[strAttribute]!.Value;
                    if (value.Length > 0)
                    {
                        // A value outside the uint range, such as "-1" or "4294967296", throws
                        // OverflowException, and a non-numeric one throws FormatException. Either
                        // way the catch keeps nDefault.
                        result = uint.Parse(value);
                    }
                }
            }
        }
        catch (Exception)
        {
        }
        return result;
    }

    public static int GetInt32Attribute(XmlNode xmlNode, string strAttribute, int nDefault)
    {
        string value = "";
        int result = nDefault;
        try
        {
            if (xmlNode != null)
            {
                if (xmlNode.Attributes![strAttribute] != null)
                {
                    value = xmlNode.Attributes[strAttribute]!.Value;
                    if (value.Length > 0)
                    {
                        // Parsing follows the current culture. Text like "12abc" or a value beyond
                        // int range throws, and nDefault is kept.
                        result = int.Parse(value);
                    }
                }
            }
        }
        catch (Exception)
        {
        }
        return result;
    }

    /// <summary>
    /// Only changes an attribute that already exists; a missing attribute is not created, which is
    /// the difference from AddBoolAttribute. The stored text is "True" or "False".
    /// </summary>
    public static void SetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bValue)
    {
        try
        {
            if (xmlNode != null)
            {
                XmlAttribute xmlAttribute = xmlNode.Attributes![strAttribute];
                if (xmlAttribute != null)
                {
                    xmlAttribute.Value = bValue.ToString();
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Like SetBoolAttribute, this updates an existing attribute only and silently does nothing
    /// when the node or attribute is missing.
    /// </summary>
    public static void SetUInt32Attribute(XmlNode xmlNode, string strAttribute, uint nValue)
    {
        try
        {
            if (xmlNode != null)
            {
                XmlAttribute xmlAttribute = xmlNode.Attributes![strAttribute];
                if (xmlAttribute != null)
                {
                    xmlAttribute.Value = nValue.ToString();
                }
            }
        }
        catch (Exception)
        {
        }
    }

    public static void SetStringAttribute(XmlNode xmlNode, string strAttribute, string strValue)
    {
        try
        {
            if (xmlNode != null)
            {
                XmlAttribute xmlAttribute = xmlNode.Attributes![strAttribute];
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
    /// Creates the attribute when it is missing and overwrites it when present. doc is used only to
    /// create the new attribute, so it should be the document that owns xmlNode.
    /// </summary>
    public static void AddStringAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, string strValue)
    {
        try
        {
            if (xmlNode != null)
            {
                XmlAttribute xmlAttribute = xmlNode.Attributes![strAttribute];
                if (xmlAttribute != null)
                {
                    xmlAttribute.Value = strValue;
                    return;
                }
                xmlAttribute = doc.CreateAttribute(strAttribute);
                xmlAttribute.Value = strValue;
                xmlNode.Attributes.Append(xmlAttribute);
            }
        }
        catch
        {
            // Reached when any step in the try throws; the attribute is then created and appended
            // here.
            XmlAttribute xmlAttribute = doc.CreateAttribute(strAttribute);
            xmlAttribute.Value = strValue;
            xmlNode.Attributes!.Append(xmlAttribute);
        }
    }

    /// <summary>
    /// Same update-or-create steps as AddStringAttribute, storing the number in its ToString form,
    /// e.g. 42 becomes "42".
    /// </summary>
    public static void AddUInt32Attribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, uint uValue)
    {
        try
        {
            if (xmlNode != null)
            {
                XmlAttribute xmlAttribute = xmlNode.Attributes![strAttribute];
                if (xmlAttribute != null)
                {
                    xmlAttribute.Value = uValue.ToString();
                    return;
                }
                xmlAttribute = doc.CreateAttribute(strAttribute);
                xmlAttribute.Value = uValue.ToString();
                xmlNode.Attributes.Append(xmlAttribute);
            }
        }
        catch
        {
            XmlAttribute xmlAttribute = doc.CreateAttribute(strAttribute);
            xmlAttribute.Value = uValue.ToString();
            xmlNode.Attributes!.Append(xmlAttribute);
        }
    }

    /// <summary>
    /// Same update-or-create steps as AddStringAttribute, storing "True" or "False".
    /// </summary>
    public static void AddBoolAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, bool bValue)
    {
        try
        {
            if (xmlNode != null)
            {
                XmlAttribute xmlAttribute = xmlNode.Attributes![strAttribute];
                if (xmlAttribute != null)
                {
                    xmlAttribute.Value = bValue.ToString();
                    return;
                }
                xmlAttribute = doc.CreateAttribute(strAttribute);
                xmlAttribute.Value = bValue.ToString();
                xmlNode.Attributes.Append(xmlAttribute);
            }
        }
        catch
        {
            XmlAttribute xmlAttribute = doc.CreateAttribute(strAttribute);
            xmlAttribute.Value = bValue.ToString();
            xmlNode.Attributes!.Append(xmlAttribute);
        }
    }

    /// <summary>
    /// The first lookup runs the full xpath against the whole document, not against nodeParent.
    /// Only when that finds nothing and bCreate is set is the path built step by step beneath
    /// nodeParent, or beneath the document when nodeParent is null.
    /// </summary>
    public static XmlNode? SelectSingleNode(XmlDocument doc, XmlNode nodeParent, string xpath, bool bCreate)
    {
        XmlNode? xmlNode = doc.SelectSingleNode(xpath);
        if (xmlNode == null && bCreate)
        {
            char[] separator = new char[1] { '/' };
            // For "/Settings/License" the split gives ["Settings", "License"]. Each segment is run
            // as a relative XPath on the current parent, and any segment that finds nothing is
            // created as a new element and appended. The loop then descends into it, so the last
            // node reached is returned.
            string[] array = xpath.Split(separator, StringSplitOptions.RemoveEmptyEntries);
            if (nodeParent == null)
            {
                nodeParent = doc;
            }
            for (int num2 = 0; num2 < array.Length; num2++)
            {
                xmlNode = nodeParent.SelectSingleNode(array[num2]);
                if (xmlNode == null)
                {
                    xmlNode = doc.CreateElement(array[num2]);
                    nodeParent.AppendChild(xmlNode);
                }
                nodeParent = xmlNode;
            }
        }
        return xmlNode;
    }

    /// <summary>
    /// A failure in CreateElement returns null, and a failure in AppendChild returns the created
    /// but detached element.
    /// </summary>
    public static XmlNode? AddNode(XmlDocument doc, XmlNode nodeParent, string name)
    {
        XmlNode? xmlNode = null;
        try
        {
            xmlNode = doc.CreateElement(name);
            nodeParent.AppendChild(xmlNode);
            return xmlNode;
        }
        catch (Exception)
        {
        }
        return xmlNode;
    }

    /// <summary>
    /// Only the direct children of startNode are checked, in document order, and the first child
    /// that carries the attribute is returned. Deeper descendants are not searched.
    /// </summary>
    public static XmlNode? FindAttribute(XmlNode? startNode, string strAttribute)
    {
        try
        {
            for (XmlNode? nextNode = startNode!.FirstChild; nextNode != null; nextNode = nextNode.NextSibling)
            {
                try
                {
                    // Text and comment children have a null Attributes collection, so this throws
                    // for them. The inner catch skips just that child and lets the scan go on.
                    if (nextNode.Attributes![strAttribute] != null)
                    {
                        return nextNode;
                    }
                }
                catch
                {
                }
            }
        }
        catch (Exception)
        {
        }
        return null;
    }

    /// <summary>
    /// Matches the first direct child whose attribute value equals strValue, ignoring case, so
    /// "Yes" matches "yes". A null startNode lands in the outer catch and gives null.
    /// </summary>
    public static XmlNode? FindAttribute(XmlNode? startNode, string strAttribute, string strValue)
    {
        try
        {
            for (XmlNode? nextNode = startNode!.FirstChild; nextNode != null; nextNode = nextNode.NextSibling)
            {
                try
                {
                    XmlAttribute? xmlAttribute = nextNode.Attributes![strAttribute];
                    if (xmlAttribute != null)
                    {
                        if (string.Compare(xmlAttribute.Value, strValue, ignoreCase: true) == 0)
                        {
                            return nextNode;
                        }
                    }
                }
                catch
                {
                }
            }
        }
        catch (Exception)
        {
        }
        return null;
    }

    /// <summary>
    /// The file text is read in full and then parsed with LoadXml. A read or parse failure is
    /// swallowed and the XmlDocument created before it is still returned, so callers cannot tell a
    /// failed load from an empty file by the result alone.
    /// </summary>
    public static XmlDocument LoadDocument(string strFileName)
    {
        StreamReader? streamReader = null;
        XmlDocument? xmlDocument = null;
        try
        {
            xmlDocument = new XmlDocument();
            streamReader = File.OpenText(strFileName);
            string outerXml = streamReader.ReadToEnd();
            // With no resolver, external references such as DTDs or external entities are not
            // fetched during parsing.
            xmlDocument.XmlResolver = null;
            xmlDocument.LoadXml(outerXml);
        }
        catch (XmlException)
        {
        }
        catch (Exception)
        {
        }
        // Runs after both catch blocks, so the file handle is released whether or not parsing
        // succeeded.
        streamReader?.Close();
        return xmlDocument;
    }

    /// <summary>
    /// The file is opened and parsed again on every call, and only the first node the xpath selects
    /// is checked. A missing file, bad XML, bad XPath or missing node all give an empty string.
    /// </summary>
    public static string GetAttributeFromXmlFile(string strXmlFile, string xpath, string attribute)
    {
        try
        {
            XPathDocument xPathDocument = new XPathDocument(strXmlFile);
            if (xPathDocument != null)
            {
                XPathNodeIterator xPathNodeIterator = xPathDocument.CreateNavigator().Select(xpath);
                if (xPathNodeIterator.MoveNext())
                {
                    XPathNavigator current = xPathNodeIterator.Current!;
                    // If the attribute is absent, MoveToAttribute returns false and an empty
                    // string is returned.
                    if (current.MoveToAttribute(attribute, string.Empty))
                        return current.Value;
                }
            }
        }
        catch
        {
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns null when the file cannot be loaded or the xpath does not compile. The iterator
    /// walks a document built just for this call.
    /// </summary>
    public static XPathNodeIterator? GetXPathNodeIterator(string strXmlFile, string xpath)
    {
        try
        {
            XPathDocument xPathDocument = new XPathDocument(strXmlFile);
            if (xPathDocument != null)
            {
                return xPathDocument.CreateNavigator().Select(xpath);
            }
        }
        catch
        {
        }
        return null;
    }

    /// <summary>
    /// Works like GetAttributeFromXmlFile but on an already loaded navigator, so nothing is
    /// reparsed. nav itself is not moved, because Select works on clones.
    /// </summary>
    public static string GetAttributeFromXPath(XPathNavigator nav, string xpath, string attribute)
    {
        string empty = string.Empty;
        try
        {
            XPathNodeIterator xPathNodeIterator = nav.Select(xpath);
            if (xPathNodeIterator.MoveNext())
            {
                XPathNavigator current = xPathNodeIterator.Current!;
                // This has the same behaviour as above: a missing attribute yields an empty
                // string.
                if (current.MoveToAttribute(attribute, string.Empty))
                    return current.Value;
            }
            return empty;
        }
        catch (Exception)
        {
            return empty;
        }
    }

    /// <summary>
    /// strObject is not read. A missing attribute or a value Convert.ToBoolean rejects gives false,
    /// so a caller cannot tell "False" from absent.
    /// </summary>
    public static bool ReadBoolProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
    {
        try
        {
            if (dictAttributes[strProperty] != null)
            {
                return Convert.ToBoolean(dictAttributes[strProperty]!.Value);
            }
        }
        catch (Exception)
        {
        }
        return false;
    }

    public static string ReadStringProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
    {
        try
        {
            if (dictAttributes[strProperty] != null)
            {
                return dictAttributes[strProperty]!.Value!;
            }
        }
        catch (Exception)
        {
        }
        return string.Empty;
    }

    /// <summary>
    /// Absent, empty, negative or out-of-range values all give 0.
    /// </summary>
    public static uint ReadUInt32Property(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
    {
        try
        {
            if (dictAttributes[strProperty] != null)
            {
                return uint.Parse(dictAttributes[strProperty]!.Value);
            }
        }
        catch (Exception)
        {
        }
        return 0u;
    }

    /// <summary>
    /// A value above 65535, such as "70000", overflows and gives 0, as does any non-numeric text.
    /// </summary>
    public static ushort ReadUInt16Property(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
    {
        try
        {
            if (dictAttributes[strProperty] != null)
            {
                return ushort.Parse(dictAttributes[strProperty]!.Value);
            }
        }
        catch (Exception)
        {
        }
        return 0;
    }

    /// <summary>
    /// Attribute names are built by formatting a decoded template with the property name, a decoded
    /// piece and a running index. Reading stops at the first index whose attribute is missing.
    /// </summary>
    public static string[] ReadArrayProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty, int minItems)
    {
        ArrayList arrayList = [];
        string? text = string.Empty;
        try
        {
            for (int i = 0; ; i++)
            {
                text = string.Format(StringDecoder.GetMessage(417550), strProperty, StringDecoder.GetMessage(416456), i);
                string text2 = string.Empty;
                if (dictAttributes[text] == null)
                {
                    break;
                }
                text2 = dictAttributes[text]!.Value;
                if (text2 == null)
                {
                    break;
                }
                // An empty value is skipped but does not stop the loop. With indexes 0, 1 and 2
                // holding "a", "" and "b" and index 3 missing, the list holds ["a", "b"].
                if (text2.Length > 0)
                {
                    arrayList.Add(text2);
                }
            }
        }
        catch (Exception)
        {
        }
        // The array is padded up to minItems and the padded slots stay null. With ["a"] collected
        // and minItems 3, the result is ["a", null, null]. Items gathered before an exception are
        // still returned.
        int num = arrayList.Count;
        if (minItems > num)
        {
            num = minItems;
        }
        string[] array = new string[num];
        arrayList.CopyTo(array);
        return array;
    }

    /// <summary>
    /// Each value is written to an attribute whose name comes from a decoded template, the property
    /// name, a decoded piece and the index, and missing attributes are created first. Attributes
    /// with an index beyond values.Length are left as they are. strObject is not read.
    /// </summary>
    public static void WriteArrayProperty(XmlDocument doc, XmlAttributeCollection dictAttributes, string strObject, string strProperty, string[] values)
    {
        string? text = null;
        try
        {
            for (int i = 0; i < values.Length; i++)
            {
                text = string.Format(StringDecoder.GetMessage(416516), strProperty, StringDecoder.GetMessage(416542), i);
                if (dictAttributes[text] == null)
                {
                    XmlAttribute xmlAttribute = doc.CreateAttribute(text);
                    dictAttributes.Append(xmlAttribute);
                }
                // Read back through the indexer so both the existing and the newly appended
                // attribute get the value.
                dictAttributes[text]!.Value = values[i];
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Overwrites each slot in place with an empty string, so callers holding the same array see
    /// the change. A null array lands in the catch and nothing happens.
    /// </summary>
    public static void ClearArrayProperty(string[] arr)
    {
        try
        {
            int num3 = arr.Length;
            for (int num = 0; num < num3; num++)
            {
                arr[num] = string.Empty;
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// The empty namespace URI matches only attributes without a namespace. After reading, the
    /// navigator moves back to the element so the caller's position is kept. When the attribute is
    /// missing, MoveToAttribute fails and the navigator never left the element.
    /// </summary>
    public static string GetAttribute(XPathNavigator sub, string attribute)
    {
        string empty = string.Empty;
        if (sub.MoveToAttribute(attribute, string.Empty))
        {
            empty = sub.Value;
            sub.MoveToParent();
        }
        return empty;
    }

    /// <summary>
    /// nodeName is treated as an XPath relative to parentNode, and only the first match is used.
    /// InnerText joins the text of all descendants. An invalid expression is caught and gives an
    /// empty string.
    /// </summary>
    public static string GetNodeInnerText(XmlNode parentNode, string nodeName)
    {
        string empty = string.Empty;
        try
        {
            XmlNode? xmlNode = parentNode.SelectSingleNode(nodeName);
            if (xmlNode != null)
            {
                return xmlNode.InnerText;
            }
            return empty;
        }
        catch (Exception)
        {
            return empty;
        }
    }

    /// <summary>
    /// An element holding "12" gives 12. An absent element, empty text or text like "abc" leaves
    /// defaultVal.
    /// </summary>
    public static int GetIntNodeValue(XmlNode parentNode, string tag, int defaultVal)
    {
        int result = defaultVal;
        string nodeInnerText = GetNodeInnerText(parentNode, tag);
        if (nodeInnerText.Length > 0)
        {
            try
            {
                result = int.Parse(nodeInnerText);
                return result;
            }
            catch
            {
                return result;
            }
        }
        return result;
    }

    /// <summary>
    /// bool.Parse accepts "true" or "false" in any case with surrounding whitespace, so " True "
    /// gives true. "1" or "yes" fail and defaultVal is returned.
    /// </summary>
    public static bool GetBoolNodeValue(XmlNode parentNode, string tag, bool defaultVal)
    {
        bool result = defaultVal;
        string nodeInnerText = GetNodeInnerText(parentNode, tag);
        if (nodeInnerText.Length > 0)
        {
            try
            {
                result = bool.Parse(nodeInnerText);
                return result;
            }
            catch
            {
                return result;
            }
        }
        return result;
    }

    /// <summary>
    /// An element that exists but has no text gives defaultVal, just as a missing element does.
    /// </summary>
    public static string GetStringNodeValue(XmlNode parentNode, string tag, string defaultVal)
    {
        string result = defaultVal;
        string nodeInnerText = GetNodeInnerText(parentNode, tag);
        if (nodeInnerText.Length > 0)
        {
            result = nodeInnerText;
        }
        return result;
    }

    /// <summary>
    /// Unlike GetNodeInnerText there is no catch here, so an invalid nodeName throws to the caller.
    /// </summary>
    private string ReadNodeInnerText(XmlNode parentNode, string nodeName)
    {
        string empty = string.Empty;
        XmlNode? xmlNode = parentNode.SelectSingleNode(nodeName);
        if (xmlNode != null)
        {
            empty = xmlNode.InnerText;
        }
        return empty;
    }

    public static bool HasBOM(string xml, out Encoding? encoding)
    {
        bool flag = false;
        // The string is re-encoded as UTF-8 and its leading bytes are compared. Checks run in
        // order and the first match wins. Encoding.Default is returned when nothing matches. A
        // shorter UTF-8 form is padded with zeros to the four bytes the checks read.
        byte[] bytes = Encoding.UTF8.GetBytes(xml);
        if (bytes.Length < 4)
            Array.Resize(ref bytes, 4);
        encoding = Encoding.Default;
        // For example, an empty string pads to four zero bytes, matches no branch and gives
        // Encoding.Default with false. A string that starts with the character U+FEFF encodes to
        // 239, 187, 191 and takes the UTF-8 branch.
        if (bytes[0] == 43 && bytes[1] == 47 && bytes[2] == 118)
        {
            encoding = Encoding.UTF7;
            flag = true;
        }
        else if (bytes[0] == 239 && bytes[1] == 187 && bytes[2] == 191)
        {
            encoding = Encoding.UTF8;
            flag = true;
        }
        else if (bytes[0] == 255 && bytes[1] == 254)
        {
            encoding = Encoding.Unicode;
            flag = true;
        }
        else if (bytes[0] == 254 && bytes[1] == 255)
        {
            encoding = Encoding.BigEndianUnicode;
            flag = true;
        }
        else if (bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 254 && bytes[3] == 255)
        {
            encoding = Encoding.UTF32;
            flag = true;
        }
        return flag;
    }

    public static string RemoveBOM(string xml)
    {
        if (!string.IsNullOrEmpty(xml))
        {
            return xml.TrimStart('\uFEFF', '\u200b');
        }
        return string.Empty;
    }

    /// <summary>
    /// The same reader first takes an inline schema and then the data, so the XML is expected to
    /// begin with its schema. The reader is built in fragment mode for element content. An empty
    /// string gives an empty DataSet with the decoded name, and parse errors propagate.
    /// </summary>
    public static DataSet LoadDataSetFromXml1(string xmlContent, bool unused)
    {
        DataSet dataSet = new DataSet(StringDecoder.GetMessage(416731));
        XmlTextReader xmlReader = new XmlTextReader(xmlContent, XmlNodeType.Element, null);
        xmlReader.XmlResolver = null;
        if (xmlContent.Length > 0)
        {
            dataSet.ReadXmlSchema(xmlReader);
            dataSet.ReadXml(xmlReader);
        }
        return dataSet;
    }

    public static DataSet LoadDataSetFromXml(string xmlContent)
    {
        return LoadDataSetFromXml(xmlContent, loadSchemaOnly: false);
    }

    /// <summary>
    /// Null or empty input gives null. Otherwise the data is read once in fragment mode, and if
    /// that yields no tables it is read again from a fresh reader in Auto mode. Reader exceptions
    /// are not caught, and each reader is disposed in its finally.
    /// </summary>
    public static DataSet? LoadDataSetFromXml(string xmlContent, bool loadSchemaOnly)
    {
        if (string.IsNullOrEmpty(xmlContent))
        {
            return null;
        }
        DataSet dataSet = new DataSet(StringDecoder.GetMessage(416747));
        XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
        // Turning off character checking lets text containing characters not allowed in XML be
        // read without rejecting the whole input.
        xmlReaderSettings.CheckCharacters = false;
        xmlReaderSettings.IgnoreProcessingInstructions = false;
        XmlReaderSettings xmlReaderSettings2 = xmlReaderSettings;
        XmlReader xmlReader = XmlReader.Create(new StringReader(xmlContent), xmlReaderSettings2);
        try
        {
            if (xmlContent.Length > 0)
            {
                if (loadSchemaOnly)
                {
                    dataSet.ReadXmlSchema(xmlReader);
                }
                else
                {
                    // Moves past any declaration, whitespace or comments to the first element so
                    // fragment reading starts on content.
                    xmlReader.MoveToContent();
                    dataSet.ReadXml(xmlReader, XmlReadMode.Fragment);
                }
            }
        }
        finally
        {
            if (xmlReader != null)
            {
                xmlReader.Dispose();
            }
        }
        // A second reader is needed because the first has already been consumed and disposed. When
        // loadSchemaOnly is set, this pass repeats the schema read on the fresh reader.
        if (dataSet.Tables == null || dataSet.Tables.Count == 0)
        {
            XmlReader xmlReader2 = XmlReader.Create(new StringReader(xmlContent), xmlReaderSettings2);
            try
            {
                if (xmlContent.Length > 0)
                {
                    if (loadSchemaOnly)
                    {
                        dataSet.ReadXmlSchema(xmlReader2);
                    }
                    else
                    {
                        xmlReader2.MoveToContent();
                        dataSet.ReadXml(xmlReader2, XmlReadMode.Auto);
                    }
                }
            }
            finally
            {
                if (xmlReader2 != null)
                {
                    xmlReader2.Dispose();
                }
            }
        }
        return dataSet;
    }
}
