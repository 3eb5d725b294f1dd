using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using System.IO;
using System.Text.RegularExpressions;
using System.Text;

namespace QlmLicenseLib;

/// <summary>
/// Builds XML fragments in memory and provides XML helper methods.
/// </summary>
public class IsXmlArgument
{
    private XmlTextWriter xmlWriter;
    private MemoryStream memStream;

    /// <summary>
    /// Creates an empty XmlFragment that is written to an in-memory stream.
    /// </summary>
    public IsXmlArgument()
    {
        memStream = new MemoryStream();
        // Without a byte-order mark, the decoded string starts directly with the declaration.
        Encoding encoding = new UTF8Encoding(false);

        xmlWriter = new XmlTextWriter(memStream, encoding);
        xmlWriter.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
    }


    /// <summary>
    /// This method returns the complete xml fragment in a byte array. 
    /// </summary>
    /// <returns>the xml fragment in a byte array</returns>
    public byte[] GetByteFragment()
    {
        // Pending writer output must reach the stream before it is read.
        xmlWriter.Flush();

        // get the file text
        string fragment = GetStringFragment();

        // convert to bytes
        UTF8Encoding encoding = new UTF8Encoding();

        byte[] value = encoding.GetBytes(fragment);

        return value;
    }


    /// <summary>
    /// This method returns the xml fragment as a string. 
    /// </summary>
    /// <returns>The xml fragment as a string</returns>
    public string GetStringFragment()
    {
        // get the file text
        xmlWriter.Flush();
        // GetBuffer can be longer than the data written, so only Length bytes are decoded.
        string fragment = Encoding.UTF8.GetString(memStream.GetBuffer(), 0, (int)memStream.Length);

        return fragment;
    }

    /// <summary>
    /// This method adds an element with the specified tag name (element name)
    /// and inner text to this XmlFragment
    /// </summary>
    /// <param name="tag">The tag for the element can be sent</param>
    /// <param name="innerText">The value to be assigned to this 
    /// element as its inner text</param>
    public void AddElement(string tag, string innerText)
    {
        xmlWriter.WriteElementString(tag, innerText);
    }

    /// <summary>
    /// This method adds a full element i.e. an element that does 
    /// contain inner Xml rather than an inner text
    /// </summary>
    /// <param name="tag">The name of the element</param>
    public void AddFullElement(string tag)
    {
        xmlWriter.WriteStartElement(tag);
    }

    /// <summary>
    /// This method signifies the end of a full element
    /// rather than an element with an InnerText
    /// </summary>
    public void EndFullElement()
    {
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// This method adds an attribute (an attribute/value pair) to the 
    /// XmlFragment
    /// </summary>
    /// <param name="attribute">The name of the attribute</param>
    /// <param name="val">The value for the attribute</param>
    public void AddAttribute(string attribute, string val)
    {
        xmlWriter.WriteAttributeString(attribute, val);
    }

    /// <summary>
    /// This method adds an attribute (an attribute/value pair) to the 
    /// XmlFragment
    /// </summary>
    /// <param name="attribute">The name of the attribute</param>
    /// <param name="val">The value for the attribute</param>
    public void AddAttribute(string attribute, object val)
    {
        // A null value writes no attribute at all, not an empty one.
        if (val == null)
        {
            return;
        }

        xmlWriter.WriteAttributeString(attribute, val.ToString());
    }

    /// <summary>
    /// This method converts an XmlFragment string such as would be 
    /// returned by GetStringFragment() into a Hashtable
    /// </summary>
    /// <param name="fragment">XmlFragment string. eg:
    /// <Customers>
    /// <Customer CustID="123">
    /// <Name>DEF456</Name>
    /// <Type>Distributor</Type>
    /// </Customer>
    /// </Customers></param>
    /// <returns></returns>
    public static Hashtable Load(string fragment)
    {
        // the result table
        Hashtable fields = new Hashtable();

        try
        {
            // create a standard XmlDocument from the fragment
            XmlDocument doc = new XmlDocument();
            // With no resolver, external resources referenced by the fragment are not fetched.
            doc.XmlResolver = null;
            doc.LoadXml(fragment);

            // Only top-level nodes are visited. Attributes of nested elements are not added.
            XmlNode node = doc.FirstChild;
            while (node != null)
            {
                try
                {
                    if (node.Attributes != null)
                    {
                        // the node has attributes - add each one of the to the Hashtable
                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            // add key and value to hashtable
                            fields.Add(attribute.Name, attribute.Value);
                        }
                    }
                }
                catch
                {
                }
                node = node.NextSibling;
            }
        }
        catch
        {
        }

        // return the populated Hashtable
        return fields;
    }

    private static XmlDocument getXmlDoc()
    {
        XmlDocument doc = new XmlDocument();

        // create a version node <xml ...>
        XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "UTF-8", null);

        doc.AppendChild(dec);

        // create some root nodes for the document: <Root>   </Root>
        XmlElement root = doc.CreateElement("Root");
        doc.AppendChild(root);

        return doc;
    }

    private static XmlDocument getXmlDoc2()
    {
        XmlDocument doc = new XmlDocument();

        // create some root nodes for the document: <Root>   </Root>
        XmlElement root = doc.CreateElement("Root");
        doc.AppendChild(root);

        return doc;
    }

    public static List<string> SplitXmlFile(
        string inputFile,
        string xmlTag,
        int chunkSize,
        ref string errorMessage)
    {
        errorMessage = string.Empty;
        var chunks = new List<string>();

        var settings = new XmlReaderSettings();
        // Character checking is off so characters that XML does not allow do not stop the read.
        settings.CheckCharacters = false;

        using (var reader = XmlReader.Create(inputFile, settings))
        {
            int counter = 1;
            int count = 0;
            XmlDocument doc = getXmlDoc();
            XmlNode root = null;
            XmlNode currentElement = null;
            bool skip = false;
            bool readResult = false;
            string outputFile = null;

            while (true)
            {
                // ReadNode below has already moved the reader past the ROOT element onto the next
                // node. That node must be examined without another Read, or it would be skipped.
                if (skip is true)
                {
                    skip = false;
                }
                else
                {
                    readResult = reader.Read();
                }

                if (readResult is false)
                {
                    break;
                }
                var isElement = reader.IsStartElement();

                if (isElement && (string.Equals(reader.LocalName, xmlTag)))
                {
                    XmlNode importNode = null;
                    try
                    {
                        // If the item cannot be read, its error message is appended and nothing is
                        // imported. It still counts toward chunkSize.
                        importNode = ReadOuterXmlEx(reader);
                    }
                    catch (System.Exception ex)
                    {
                        errorMessage = errorMessage + ex.Message;
                    }
                    if (importNode != null)
                    {
                        var node = doc.ImportNode(importNode, true);

                        if (currentElement == null)
                        {
                            if (root != null)
                            {
                                XmlNode xmlnode = doc.ImportNode(root, true);
                                doc.DocumentElement.AppendChild(xmlnode);
                            }
                            XmlNode element = doc.CreateElement("ROOT");

                            currentElement = doc.DocumentElement.AppendChild(element);
                        }

                        currentElement.AppendChild(node);
                    }

                    count++;
                    // A chunkSize of zero or less never equals count. All items then go to the
                    // single file written after the loop.
                    var done = count == chunkSize;
                    if (done is true)
                    {
                        // Chunk files are named by appending the counter to the input path, e.g.
                        // "data.xml1", "data.xml2".
                        outputFile = inputFile + counter;
                        doc.Save(outputFile);
                        chunks.Add(outputFile);
                        counter++;
                        count = 0;
                        // Clearing currentElement makes the next item start a new ROOT container
                        // in the fresh document.
                        currentElement = null;

                        doc = getXmlDoc();
                    }
                }
                else
                {
                    // Only the first ROOT element outside the xmlTag items is kept. It is copied
                    // into every chunk ahead of the items.
                    if (root == null && reader.NodeType == XmlNodeType.Element && (string.Equals(reader.LocalName, "ROOT")))
                    {
                        XmlDocument doc1 = new XmlDocument();

                        root = doc1.ReadNode(reader);

                        skip = true;
                    }
                }
            }

            // This writes the remaining items that did not fill a whole chunk. No file is written
            // when there are none.
            if (count > 0)
            {
                outputFile = inputFile + counter;
                doc.Save(outputFile);
                chunks.Add(outputFile);
            }
        }
        return chunks;
    }

    /// <summary>
    /// The element is rebuilt in a separate document: attributes are copied one by one, then the
    /// inner XML comes from a subtree reader.
    /// </summary>
    private static XmlNode ReadOuterXmlEx(XmlReader p)
    {
        var newDoc = new XmlDocument();
        XmlNode returnNode = newDoc.CreateElement(p.LocalName);
        bool hasAttributes = p.HasAttributes;
        if (hasAttributes)
        {
            while (p.MoveToNextAttribute() is true)
            {
                XmlAttribute xmlAttribute = newDoc.CreateAttribute(p.LocalName);
                xmlAttribute.Value = p.Value;
                returnNode.Attributes.Append(xmlAttribute);
            }
            // The reader is moved back to the element so ReadSubtree starts at the element itself
            // and not at an attribute.
            p.MoveToElement();
        }

        // Disposing the subtree reader leaves the outer reader on the element's end tag. The
        // caller's next Read moves past it.
        using (XmlReader subtree = p.ReadSubtree())
        {
            subtree.Read();
            var readIntoNode = newDoc.ReadNode(subtree);
            if (readIntoNode != null)
            {
                returnNode.InnerXml = readIntoNode.InnerXml;
            }
        }
        return returnNode;
    }

    /// <summary>
    /// This method splits an XmlDocument into several based upon the 
    /// root's immediate children. This method is useful when the output or 
    /// input document is too large for the server to successfully process in 
    /// one transaction.
    /// </summary>
    /// <param name="largeXml">XmlDocument to split into multple XmlDocuments
    /// </param>
    /// <param name="chunkSize">The # of immedate children the resulting 
    /// XmlDocuments should contain</param>
    /// <param name="rootNode">The root node of the XmlDocument. eg: Customers
    /// or Root</param>
    /// <param name="itemNode">The child node to be split from the given 
    /// XmlDocument(s) into childDocuments. 
    /// eg: Customer (for Customers) or Product (for Products)</param>
    /// <returns>A List of XmlDocuments that the provided XmlDocument has 
    /// been split into</returns>
    public static List<XmlDocument> ChunkXml(
        XmlDocument largeXml,
        int chunkSize,
        string rootNode,
        string itemNode)
    {
        var chunks = new List<XmlDocument>();

        // The count covers every rootNode/itemNode match anywhere in the document, and it bounds
        // how many chunks are built.
        var itemCount = largeXml.SelectNodes("//" + rootNode + "/" + itemNode).Count;

        XmlDocument chunk = null;
        XmlElement root = null;
        var itemIndex = 0;

        while (itemIndex < itemCount)
        {
            // Each chunk gets its own root named rootNode, and the selected items are imported
            // into it. A chunk is only built while items remain.
            chunk = new XmlDocument();
            root = chunk.CreateElement(rootNode);
            chunk.AppendChild(root);

            // position() is 1-based, so with itemIndex 0 and chunkSize 100 this selects items 1 to
            // 100, and the next pass selects 101 to 200.
            var iterator = largeXml.SelectNodes($"(//{rootNode}/{itemNode})[position() > {itemIndex} and position() <= {itemIndex + chunkSize}]").GetEnumerator();
            try
            {
                while ((iterator.MoveNext() is false) is false)
                {
                    var node = (XmlNode)iterator.Current;
                    var importNode = chunk.ImportNode(node, true);

                    root.AppendChild(importNode);
                }
            }
            finally
            {
                var disposable = iterator as IDisposable;
                if (disposable != null)
                {
                    ((IDisposable)disposable).Dispose();
                }
            }

            chunks.Add(chunk);
            itemIndex += chunkSize;
        }

        return chunks;
    }

    public static string CleanInvalidXmlChars(string text, string pattern, out bool isChanged)
    {
        bool changed = false;
        isChanged = false;
        // A null, empty or whitespace pattern returns the text unchanged and leaves isChanged
        // false.
        if (string.IsNullOrWhiteSpace(pattern))
        {
            return text;
        }

        MatchEvaluator evaluator = delegate (Match match)
        {
            // The flag records whether any match was removed. It is reported through isChanged
            // after the replace.
            changed = true;
            return "";
        };
        string cleanedText = Regex.Replace(text, pattern, evaluator);
        isChanged = changed;
        return cleanedText;
    }

    public static string SanitizeInvalidXmlCharacters(string xmlText)
    {
        if (string.IsNullOrWhiteSpace(xmlText))
        {
            return xmlText;
        }

        // Escape character entity references which are not valid XML characters.
        string xmlTextWithoutReferences = Regex.Replace(xmlText, @"&#([xX][0-9A-Fa-f]+|\d+);", match =>
        {
            string digits = match.Groups[1].Value;
            int codePoint;

            if (match.Value.StartsWith("&#x") || match.Value.StartsWith("&#X"))
            {
                // Hex representation since case of &#x{HexDigits}
                codePoint = Convert.ToInt32(digits.Substring(1), 16);
            }
            else
            {
                // Dec representation since case of &#{Digits}
                codePoint = Convert.ToInt32(digits, 10);
            }

            bool invalidReference = false;
            if (codePoint < 0x20)
            {
                if (codePoint != 0x9 && codePoint != 0xA && codePoint != 0xD)
                {
                    invalidReference = true;
                }
            }
            else if (codePoint == 0xFFFE || codePoint == 0xFFFF)
            {
                invalidReference = true;
            }

            if (invalidReference)
            {
                // A reference to a code point that XML disallows is escaped so it reads as literal
                // text. For example, "&#1;" becomes "&amp;#1;".
                return string.Format("&amp;#{0};", codePoint);
            }

            // Allowed references are kept exactly as written.
            return match.Value;
        });

        StringBuilder builder = null;
        int length = xmlTextWithoutReferences.Length;

        for (int index = 0; index < length; index++)
        {
            char c = xmlTextWithoutReferences[index];

            bool invalidCharacter = false;
            if (c < ' ')
            {
                if (c != '\t' && c != '\n' && c != '\r')
                {
                    invalidCharacter = true;
                }
            }
            else if (c >= 0xD800 && c <= 0xDFFF)
            {
                invalidCharacter = false;
            }
            else if (c == 0xFFFE || c == 0xFFFF)
            {
                invalidCharacter = true;
            }

            if (invalidCharacter)
            {
                if (builder == null)
                {
                    // The builder is created only at the first invalid character, seeded with the
                    // text before it. Input with no invalid characters is returned as is.
                    builder = new StringBuilder(xmlTextWithoutReferences, 0, index, length);
                }

                // The invalid character is replaced by its decimal reference. For example, char
                // 0x1 becomes "&#1;".
                builder.AppendFormat("&#{0};", (int)c);
            }
            else
            {
                if (builder != null)
                {
                    builder.Append(c);
                }
            }
        }

        return builder?.ToString() ?? xmlTextWithoutReferences;
    }

    private static void CleanXMLFile(string inPath, string outPath, ref string strError)
    {
        bool indPresent = false;
        string tText = null;
        string pattern = null;
        string cleanText = null;
        StreamReader r = new StreamReader(inPath);
        try
        {
            var w = new StreamWriter(outPath);
            try
            {
                while (true)
                {
                    tText = r.ReadLine();
                    if (tText == null)
                    {
                        break;
                    }
                    // With an empty pattern CleanInvalidXmlChars returns each line unchanged, so
                    // indPresent stays false.
                    pattern = "";
                    cleanText = CleanInvalidXmlChars(tText, pattern, out indPresent);

                    if (indPresent is true)
                    {
                        strError = strError + string.Format("QlmLicenseLib.IsXmlArgument.CleanXML Found invalid charecter {1}{0}", Environment.NewLine, tText);
                    }

                    // WriteLine re-ends every line with Environment.NewLine, whatever line ending
                    // the input used.
                    w.WriteLine(cleanText);
                }
            }
            finally
            {
                if (w != null)
                {
                    w.Dispose();
                }
            }
        }
        finally
        {
            if (r != null)
            {
                r.Dispose();
            }
        }
    }


}
