/*
 * Builds small XML payloads in memory, reads attributes back out of XML, splits large XML into
 * chunks and cleans characters that XML 1.0 forbids. An instance wraps an XmlTextWriter over an
 * in-memory UTF-8 stream. Callers open elements, add attributes and text in document order, then
 * read back everything written so far as text or bytes. Static Load goes the other way, collecting
 * the attributes of a parsed fragment into a Hashtable. SplitXmlFile streams a file and, through
 * NewDocument and the XmlNode helper, writes matching elements into numbered chunk files with the
 * first Header copied in; ChunkXml splits an in-memory document with XPath.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace QlmLicenseLib
{
    public partial class IsXmlArgument
    {
        /// <summary>
        /// The writer targets fMemoryStream for the life of the instance, and nothing resets
        /// either, so every read returns all output written so far.
        /// </summary>
        private XmlTextWriter fXmlTextWriter;
        private MemoryStream fMemoryStream;

        public IsXmlArgument()
        {
            // Passing false keeps a byte order mark out of the stream, so the text read back
            // starts directly with the XML declaration.
            Encoding aEncoding = new UTF8Encoding(false);
            fMemoryStream = new MemoryStream();

            fXmlTextWriter = new XmlTextWriter(fMemoryStream, aEncoding);
            // The declaration is written first, so content added later must form the single
            // document element after it.
            fXmlTextWriter.WriteStartDocument();
        }

        public byte[] GetByteFragment()
        {
            fXmlTextWriter.Flush();
            string buf = GetStringFragment();
            // The bytes are re-encoded from the decoded text, again without a byte order mark; the
            // second false makes invalid characters be replaced rather than throw.
            byte[] bytes = new UTF8Encoding(false, false).GetBytes(buf);
            return bytes;
        }

        public string GetStringFragment()
        {
            fXmlTextWriter.Flush();
            // GetBuffer returns the whole backing array, which can be longer than the data
            // written, so Length bounds the decode; elements still open are not closed here.
            return Encoding.UTF8.GetString(fMemoryStream.GetBuffer(), 0, (int)fMemoryStream.Length);
        }

        public void AddElement(string tag, string innerText)
        {
            fXmlTextWriter.WriteElementString(tag, innerText);
        }

        /// <summary>
        /// The element stays open until EndFullElement, and AddAttribute calls for it must come
        /// before any child element or text.
        /// </summary>
        public void AddFullElement(string tag)
        {
            fXmlTextWriter.WriteStartElement(tag);
        }

        public void EndFullElement()
        {
            fXmlTextWriter.WriteEndElement();
        }

        public void AddAttribute(string attribute, string val)
        {
            fXmlTextWriter.WriteAttributeString(attribute, val);
        }

        public void AddAttribute(string attribute, object val)
        {
            // A null value leaves the attribute out; other values go through ToString, so numbers
            // follow the current culture, e.g. 1.5 may become "1,5".
            if (val != null)
                fXmlTextWriter.WriteAttributeString(attribute, val.ToString());
        }

        /// <summary>
        /// Load this object from an XML
        /// </summary>
        /// <returns>A Hashtable containing all loaded attributes of this Base object.</returns>
        public static Hashtable Load(string fragment)
        {
            // Any parse error is swallowed by the outer catch, so malformed input yields an empty
            // Hashtable rather than an exception.
            Hashtable hAttributes = new Hashtable();

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // A null resolver keeps LoadXml from fetching external DTDs or entities named in
                // the fragment.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(fragment);
                // Only top-level nodes are walked, never descendants; declarations, comments and
                // other non-element nodes have null Attributes, so in practice only the document
                // element's attributes are collected.
                XmlNode xmlNode = xmlDoc.FirstChild;
                while (xmlNode != null)
                {
                    try
                    {
                        if (xmlNode.Attributes != null)
                        {
                            foreach (XmlAttribute xmlAttribute in xmlNode.Attributes)
                            {
                                // Keys are qualified names with any prefix, and the indexer
                                // overwrites, so a repeated key keeps its last value.
                                hAttributes[xmlAttribute.Name] = xmlAttribute.Value;
                            }
                        }
                    }
                    catch { }

                    xmlNode = xmlNode.NextSibling;
                }
            }
            catch
            {
            }


            return hAttributes;
        }

        static XmlDocument NewDocument()
        {
            XmlDocument doc = new XmlDocument();
            XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", null, null);
            // A fresh document has no DocumentElement, so the null reference makes InsertBefore
            // append the declaration as the first child; the result is a version 1.0 declaration
            // followed by an empty Statistics root.
            doc.InsertBefore(xmldecl, doc.DocumentElement);

            XmlElement root;

            root = doc.CreateElement("Statistics");

            doc.InsertAfter(root, xmldecl);

            return doc;
        }

        static XmlDocument NewDocument_()
        {
            XmlDocument doc = new XmlDocument();

            XmlElement root;

            root = doc.CreateElement("Statistics");

            // With DocumentElement still null, InsertAfter places the root at the start, giving a
            // Statistics root and no declaration.
            doc.InsertAfter(root, doc.DocumentElement);

            return doc;
        }

        /// <summary>
        /// Streams inputFile and writes each element named xmlTag into chunk files of chunkSize
        /// elements, returning their paths in order. Errors while copying an element are appended
        /// to errorMessage; other reader and save errors propagate. Example: 25 matches with
        /// chunkSize 10 give files 1 and 2 with 10 elements each and file 3 with 5.
        /// </summary>
        public static List<string> SplitXmlFile(string inputFile, string xmlTag, int chunkSize,ref string errorMessage)
        {
            // errorMessage is cleared on entry, so it reports only this call.
            errorMessage = string.Empty;

            List<string> retVal = new List<string>();

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = false;
            using (XmlReader reader = XmlReader.Create(inputFile, settings))
            {
                var count = 0;
                var fileNumber = 1;
                var xmlDocument = NewDocument();
                XmlNode xmlPartRoot = null;
                XmlNode sourceElement = null;
                var writeSourceElement = false;

                // ReadNode leaves the reader already on the node after the Header, so
                // writeSourceElement skips one Read to keep that node from being passed over.
                while (writeSourceElement || (reader.Read()))
                {
                    writeSourceElement = false;
                    var isStartElement = reader.IsStartElement();
                    var elementName = reader.Name;

                    // A matching element nested inside another match or inside the Header is
                    // consumed with its parent and never counted separately.
                    if (isStartElement && xmlTag == elementName)
                    {
                        XmlNode element = null;
                        try
                        {
                            element = XmlNode(reader);
                        }
                        catch (Exception ex)
                        {
                            errorMessage += (ex.Message);
                        }

                        if (element != null)
                        {
                            var elementNode = xmlDocument.ImportNode(element, true);

                            // A null xmlPartRoot marks the first element of a chunk: the Header
                            // seen so far, if any, is copied under Statistics, then a container
                            // named xmlTag plus "s" is added, e.g. "Record" gives "Records".
                            if (xmlPartRoot == null)
                            {
                                if (sourceElement != null)
                                {
                                    var newNode1 = xmlDocument.ImportNode(sourceElement, true);
                                    xmlDocument.DocumentElement.AppendChild(newNode1);
                                }
                                xmlPartRoot = xmlDocument.DocumentElement.AppendChild(xmlDocument.CreateElement(xmlTag + "s"));
                            }

                            xmlPartRoot.AppendChild(elementNode);
                        }

                        // count grows even when the copy failed, so a chunk file can hold fewer
                        // elements than chunkSize.
                        count++;

                        // count starts at zero and is at least one here, so a chunkSize of zero or
                        // less never matches and every element goes into the single file written
                        // after the loop.
                        if (count == chunkSize)
                        {
                            var outputFilePath = GetOutputPath(inputFile, fileNumber);
                            xmlDocument.Save(outputFilePath);
                            retVal.Add(outputFilePath);
                            xmlDocument = NewDocument();
                            count = 0;
                            fileNumber++;
                            // Clearing xmlPartRoot makes the next match start a new container and
                            // copy the Header again.
                            xmlPartRoot = null;
                        }
                    }
                    else
                    {
                        // Only the first element named Header that is not itself xmlTag is kept;
                        // chunks begun before it appears carry no header.
                        if (sourceElement == null)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                if (elementName == "Header")
                                {
                                    XmlDocument dd = new XmlDocument();

                                    sourceElement = dd.ReadNode(reader);

                                    writeSourceElement = true;
                                    if (writeSourceElement)
                                        continue;
                                }
                            }
                        }
                    }
                }



                // Writes the last partial chunk; when the match count is an exact multiple of
                // chunkSize nothing remains and no empty file is written.
                if (count > 0)
                {
                    var outputFilePath = GetOutputPath(inputFile, fileNumber);
                    xmlDocument.Save(outputFilePath);
                    retVal.Add(outputFilePath);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Copies the element under the reader into a detached element of a new XmlDocument, which
        /// callers must import before appending elsewhere.
        /// </summary>
        static private XmlNode XmlNode(XmlReader source)
        {
            XmlDocument destionation = new XmlDocument();
            XmlNode destinationElement = destionation.CreateElement(source.Name);

            if (source.HasAttributes)
            {
                // Attributes are copied first, and MoveToElement returns the reader to the element
                // so ReadSubtree starts there.
                while (source.MoveToNextAttribute())
                {
                    XmlAttribute attr = destionation.CreateAttribute(source.Name);
                    attr.Value = source.Value;
                    destinationElement.Attributes.Append(attr);
                }
                source.MoveToElement();
            }

            using (var next = source.ReadSubtree())
            {
                next.Read();
                // ReadNode builds a full copy of the element; only its children are moved across,
                // each AppendChild taking the current first child, so the loop ends when the copy
                // is empty and attributes are not duplicated.
                var value = destionation.ReadNode(next);
                if (value != null)
                    while (value.FirstChild != null)
                        destinationElement.AppendChild(value.FirstChild);
            }

            return destinationElement;
        }
        /// <summary>
        /// Splits the items at rootNode/itemNode into new documents of at most chunkSize
        /// deep-copied items, each under an empty rootNode root; other children and root attributes
        /// are not copied. The path is evaluated from the document, so rootNode must name the
        /// document element.
        /// </summary>
        public static List<XmlDocument> ChunkXml(XmlDocument largeXml, int chunkSize, string rootNode, string itemNode)
        {
            int totalNodes = largeXml.SelectNodes(String.Format("{0}/{1}", rootNode, itemNode)).Count;
            List<XmlDocument> result = new List<XmlDocument>();

            int i = 0;
            while (i < totalNodes)
            {
                XmlDocument newXmlDoc = new XmlDocument();
                XmlNode newRootNode = newXmlDoc.CreateElement(rootNode);
                newXmlDoc.AppendChild(newRootNode);

                // XPath positions start at 1, so with chunkSize 10 and 25 items the windows hold
                // items 1 to 10, 11 to 20 and 21 to 25; i advances by chunkSize, which must be
                // positive for the loop to end.
                XmlNodeList nodes = largeXml.SelectNodes(String.Format("{0}/{1}[position() > {2} and position() <= {3}]", rootNode, itemNode, i, i + chunkSize));
                i = i + chunkSize;

                XmlNode newParentNode = null;
                foreach (XmlNode toImport in nodes)
                {
                    newParentNode = newXmlDoc.ImportNode(toImport, true);
                    newRootNode.AppendChild(newParentNode);

                }

                result.Add(newXmlDoc);

            }
            return result;
        }

        /// <summary>
        /// Removes every match of the given pattern from the text.
        /// </summary>
        /// <param name="text">The text to clean.</param>
        /// <param name="pattern">The regular expression of the parts to remove.</param>
        /// <param name="isChanged">True when something was removed.</param>
        /// <returns>The cleaned text.</returns>
        public static string CleanInvalidXmlChars(string text, string pattern, out bool isChanged)
        {
            isChanged = false;
            // An empty or whitespace-only pattern returns text unchanged with isChanged false.
            if (!String.IsNullOrWhiteSpace(pattern))
            {
                bool b = false;
                // The evaluator drops each match and records through the captured flag whether any
                // match occurred; null text makes Regex.Replace throw.
                string val = Regex.Replace(text, pattern, m =>
                {
                    b = true;
                    return "";
                });
                isChanged = b;
                return val;
            }
            return text;
        }

        /// <summary>
        /// Escapes characters that are not valid in XML.
        /// </summary>
        /// <param name="xmlText">A string in which to escape invalid XML characters.</param>
        /// <returns>A string with the invalid XML characters escaped.</returns>
        public static string SanitizeInvalidXmlCharacters(string xmlText)
        {
            if (String.IsNullOrEmpty(xmlText))
                return xmlText;
            // Rewrites numeric character references that name characters XML forbids into hex
            // form. For example, "&#1;" becomes "&#x1;", while "&#65;" and "&#x9;" are returned
            // unchanged. Groups[1] is the Id group, because it is the only capture group.
            xmlText = Regex.Replace(xmlText, @"&#[xX]?(?<Id>\w+);", m =>
            {
                string id = m.Groups[1].Value;
                int code;
                bool parsed;
                // The prefix picks the base: hex digits parse with AllowHexSpecifier, decimal with
                // no sign or spaces, and text that fails, such as letters in a decimal reference,
                // is kept as is.
                if (m.Value.StartsWith("&#x") || m.Value.StartsWith("&#X"))
                    parsed = int.TryParse(id, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code);
                else
                    parsed = int.TryParse(id, NumberStyles.None, CultureInfo.InvariantCulture, out code);
                if (!parsed)
                    return m.Value;

                bool invalid = false;
                // Hex values from 80000000 up parse as negative and land here, e.g. "&#xFFFFFFFF;"
                // gives -1 and comes back as "&#xFFFFFFFF;"; decimal values above int.MaxValue
                // fail to parse instead.
                if (code < 0x20)
                {
                    if (code != 0x9 && code != 0xA && code != 0xD)
                        invalid = true;
                }
                else if (code == 0xFFFE || code == 0xFFFF)
                {
                    invalid = true;
                }

                if (invalid)
                    return String.Format("&#x{0:X};", code);
                return m.Value;
            });

            //What we want to retain
            //#x9 | #xA | #xD | [#x20-#xD7FF] | [#xE000-#xFFFD] | [#x10000-#x10FFFF]
            StringBuilder sb = null;
            int index = 0;
            char c;
            bool invalidChar = false;
            while (index < xmlText.Length)
            {
                c = xmlText[index];
                invalidChar = false;
                // This second pass escapes raw characters rather than references: U+0001 becomes
                // "&#x1;" and U+FFFE "&#xFFFE;", while tab, LF and CR stay.
                if (c < 0x20)
                {
                    if (c != 0x9 && c != 0xA && c != 0xD)
                        invalidChar = true;
                }
                else if (c == 0xFFFE || c == 0xFFFF)
                {
                    invalidChar = true;
                }

                if (invalidChar)
                {
                    // The builder is created only at the first bad character, seeded with the text
                    // before it, so input with none is returned without building a copy.
                    if (sb == null)
                    {
                        sb = new StringBuilder(xmlText.Substring(0, index));
                    }
                    sb.AppendFormat("&#x{0:X};", (int)c);
                }
                else if (sb != null)
                {
                    sb.Append(c);
                }
                index++;
            }
            return sb == null ? xmlText : sb.ToString();
        }


        /// <summary>
        /// Copies xmlFileName to path line by line, removing numeric character references from each
        /// line; File.CreateText overwrites an existing target.
        /// </summary>
        private static void SanitizeInvalidXmlCharacters(string xmlFileName, string path, ref string errorMessage)
        {
            using (var reader = File.OpenText(xmlFileName))
            using (var writer = File.CreateText(path))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // This pattern matches every numeric character reference, valid ones included,
                    // so "&#65;" is removed as well.
                    string pattern = @"&#(x?)(?<Id>\w+);";
                    // \w also matches X, so an upper-case reference such as "&#X41;" is removed as
                    // well.
                    string text = CleanInvalidXmlChars(line, pattern, out var isChanged);
                    if (isChanged)
                    {
                        // Each changed line appends the current time and the original line with no
                        // separator between entries, and errorMessage is never cleared here.
                        errorMessage += ($"File:{DateTime.Now}, Line:{line}");
                    }
                    // WriteLine ends each line with Environment.NewLine, so line endings can
                    // differ from the input and a last line without a break gains one.
                    writer.WriteLine(text);
                }
            }
        }
    }
}
