/*
 * Builds XML request bodies through one forward-only writer, and offers static helpers that read,
 * split, chunk and clean XML. An instance writes into an in-memory stream. The constructor opens a
 * root element, the Add and End methods append to it in call order, and GetStringFragment or
 * GetByteFragment flush the writer and return everything written so far. Load reads a fragment's
 * top-level attributes into a table. SplitXmlFile streams a file into temporary files of matching
 * elements, copying each one through ReadNode. ChunkXml splits an in-memory document by XPath, and
 * the remaining methods strip or escape characters that XML forbids.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace QlmLicenseLib
{
    /// <summary>
    /// Add all methods that are responsible for xml handling encapsulated from serialization and de-serialization
    /// </summary>
    public class IsXmlArgument
    {
        // Common Code
        private XmlTextWriter writer;
        /// <summary>
        /// Backing store for the writer; it is only read after a flush, so that buffered output is
        /// included.
        /// </summary>
        private System.IO.MemoryStream memoryStream;

        /// <summary>
        /// Initialize the textWriter within constructor for the further process and open the root element
        /// </summary>
        public IsXmlArgument()
        {
            Encoding encoding = null;
            memoryStream = new System.IO.MemoryStream();
            // The false argument suppresses the byte order mark, so the stream holds only the
            // markup and the decoded string starts at the root tag.
            encoding = new UTF8Encoding(false);
            writer = new XmlTextWriter(memoryStream, encoding);
            // Uses the local-name and namespace overload; nothing in this class closes this root
            // element, so the fragments hold whatever the callers have written inside it.
            writer.WriteStartElement(StringTable.Resolve(60679), StringTable.Resolve(60799));
        }

        /// <summary>
        /// Transforms the xml file into a form that can be used to send a get or post request.
        /// </summary>
        public byte[] GetByteFragment()
        {
            string strData = null;
            UTF8Encoding encoding = default;
            byte[] requestBody = default;
            // Flushes the writer here, and GetStringFragment flushes again before reading, so the
            // bytes cover every Add call made before this one.
            writer.Flush();
            // The string is re-encoded as UTF-8 without a byte order mark; throwOnInvalidBytes is
            // false, so unpaired surrogates are replaced rather than raising an exception.
            encoding = new UTF8Encoding(false, false);
            strData = GetStringFragment();
            requestBody = encoding.GetBytes(strData);
            return requestBody;
        }

        /// <summary>
        /// Returns the xml written so far as a string.
        /// </summary>
        public string GetStringFragment()
        {
            string fragment = null;
            writer.Flush();
            // ToArray copies the whole stream from position zero, whatever the current position
            // is, so repeated calls return the growing document each time.
            fragment = Encoding.UTF8.GetString(memoryStream.ToArray(), 0, (int)memoryStream.Length);
            return fragment;
        }

        /// <summary>
        /// Add the name of element and inner text within the xml request file
        /// </summary>
        public void AddElement(string tag, string innerText)
        {
            writer.WriteElementString(tag, innerText);
        }

        /// <summary>
        /// Open an element that is closed by EndFullElement
        /// </summary>
        public void AddFullElement(string tag)
        {
            // Every call must be matched by a later EndFullElement; WriteEndElement closes the
            // innermost open element, so nesting follows call order.
            writer.WriteStartElement(tag);
        }

        /// <summary>
        /// End the whole instance of element within xml file
        /// </summary>
        public void EndFullElement()
        {
            writer.WriteEndElement();
        }

        /// <summary>
        /// Write the attributes in xml file
        /// </summary>
        public void AddAttribute(string attribute, string val)
        {
            // XmlTextWriter accepts attributes only while a start tag is still open, that is,
            // right after AddFullElement and before any content; otherwise it throws
            // InvalidOperationException.
            writer.WriteAttributeString(attribute, val);
        }

        /// <summary>
        /// Write the attribute with the text of the value if a value is passed
        /// </summary>
        public void AddAttribute(string attribute, object val)
        {
            // A null value writes nothing at all, so the attribute is absent rather than empty;
            // any other value is written with its ToString text.
            if ((val != null))
            {
                writer.WriteAttributeString(attribute, val.ToString());
            }
        }

        /// <summary>
        /// Read the attributes of the top level nodes of the fragment into a table
        /// </summary>
        public static Hashtable Load(string fragment)
        {
            System.Xml.XmlNode node = null;
            Hashtable attributes = new Hashtable();
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, the document does not fetch external resources such as DTDs or
                // entities while it parses.
                doc.XmlResolver = null;
                doc.LoadXml(fragment);
                // Only top-level nodes are visited; attributes of nested elements are never
                // collected.
                node = doc.FirstChild;
                while ((node != null))
                {
                    try
                    {
                        // Non-element nodes such as an XML declaration or a comment return null
                        // here and are skipped.
                        if (node.Attributes != null)
                        {
                            IEnumerator ienum = node.Attributes.GetEnumerator();
                            while (ienum.MoveNext())
                            {
                                XmlAttribute name = (XmlAttribute)ienum.Current;
                                // Hashtable.Add throws on a name that is already present. The
                                // inner catch then drops the rest of that node's attributes, keeps
                                // the earlier values, and moves on to the next sibling.
                                attributes.Add(name.Name, name.Value);
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                    node = node.NextSibling;
                }
            }
            catch (System.Exception)
            {
            }
            return attributes;
        }

        /// <summary>
        /// Create a document holding a declaration and a root element
        /// </summary>
        private static System.Xml.XmlDocument CreateDeclaredDocument()
        {
            XmlDocument doc = new XmlDocument();
            XmlDeclaration declaration = doc.CreateXmlDeclaration(StringTable.Resolve(61041), StringTable.Resolve(61017), null);
            doc.AppendChild(declaration);
            XmlElement root = doc.CreateElement(StringTable.Resolve(60928));
            doc.AppendChild(root);
            return doc;
        }

        /// <summary>
        /// Create a document holding only a root element
        /// </summary>
        private static System.Xml.XmlDocument CreateRootDocument()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement(StringTable.Resolve(59700));
            doc.AppendChild(root);
            return doc;
        }

        /// <summary>
        /// Split the xml file into files that hold chunkSize elements named xmlTag each
        /// </summary>
        public static System.Collections.Generic.List<string> SplitXmlFile(string inputFile, string xmlTag, int chunkSize, ref string errorMessage)
        {
            System.Collections.Generic.List<string> outputFiles = new System.Collections.Generic.List<string>();
            XmlReaderSettings settings = new XmlReaderSettings();
            errorMessage = string.Empty;
            settings.IgnoreWhitespace = false;
            int count = 0;
            XmlDocument xmlDocument = CreateRootDocument();
            int fileCounter = 1;
            XmlNode headerNode = null;
            XmlNode workingNode = null;
            // Set after the header element is read, because XmlDocument.ReadNode already leaves
            // the reader on the node that follows it. The next pass then skips Read, so that node
            // is not lost.
            bool firstNode = false;
            bool hasData = false;
            using (XmlReader reader = XmlReader.Create(inputFile, settings))
            {
                while ((true))
                {
                    if (firstNode)
                    {
                        firstNode = false;
                    }
                    else
                    {
                        hasData = reader.Read();
                    }
                    if (!(hasData))
                        break;
                    if (reader.IsStartElement() && reader.Name.Equals(xmlTag))
                    {
                        XmlNode node = null;
                        try
                        {
                            // After the subtree reader is disposed, the outer reader rests on the
                            // item's end tag, and the following Read moves past it.
                            node = ReadNode(reader);
                        }
                        catch (System.Exception ex)
                        {
                            // A failed element adds its exception text to errorMessage and is
                            // skipped, but it still counts toward the chunk, so a file can hold
                            // fewer than chunkSize elements.
                            errorMessage = errorMessage + ex.ToString();
                        }
                        if ((node != null))
                        {
                            XmlNode importedNode = xmlDocument.ImportNode(node, true);
                            // The wrapper element is created lazily for each output document, so
                            // the header copy is placed before it. A header found only after the
                            // first item of a file appears only in later files.
                            if ((workingNode == null))
                            {
                                if ((headerNode != null))
                                {
                                    xmlDocument.DocumentElement.AppendChild(xmlDocument.ImportNode(headerNode, true));
                                }
                                workingNode = xmlDocument.DocumentElement.AppendChild(xmlDocument.CreateElement(StringTable.Resolve(59692)));
                            }
                            workingNode.AppendChild(importedNode);
                        }
                        count = count + 1;
                        // Example: with chunkSize 2 and five matching items, files 1 and 2 get two
                        // items each, and the block after the loop writes file 3 with one. A
                        // chunkSize of zero or less never matches, so everything lands in that
                        // final file.
                        if ((count == chunkSize))
                        {
                            // The path is built by joining the temp folder and the file name of inputFile,
                            // followed by the file counter, so the counter runs 1, 2, 3 across the
                            // files of one split.
                            string outputFile = System.IO.Path.GetTempPath() + "\\" + System.IO.Path.GetFileName(inputFile) + System.Convert.ToString(fileCounter) + ".xml";
                            xmlDocument.Save(outputFile);
                            outputFiles.Add(outputFile);
                            count = 0;
                            fileCounter = fileCounter + 1;
                            // Each file starts from a fresh document, so nodes imported into the
                            // saved one are not carried over.
                            xmlDocument = CreateRootDocument();
                            workingNode = null;
                        }
                    }
                    else if ((headerNode is null) && (reader.NodeType == System.Xml.XmlNodeType.Element) && reader.Name.Equals(StringTable.Resolve(59676)))
                    {
                        XmlDocument docTemp = new XmlDocument();
                        headerNode = docTemp.ReadNode(reader);
                        firstNode = true;
                    }
                }
                // Writes the remainder. If nothing matched, no file is written and the list is
                // empty.
                if (count > 0)
                {
                    string outputFile = System.IO.Path.GetTempPath() + "\\" + System.IO.Path.GetFileName(inputFile) + System.Convert.ToString(fileCounter) + ".xml";
                    xmlDocument.Save(outputFile);
                    outputFiles.Add(outputFile);
                }
            }
            return outputFiles;
        }

        /// <summary>
        /// Read the current element with its attributes and its content into a new node
        /// </summary>
        private static System.Xml.XmlNode ReadNode(XmlReader reader)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode node = default;
            XmlAttribute attr = default;
            // The element is created in a throwaway document; callers import it into their own
            // document before appending it.
            node = doc.CreateElement(reader.Name);
            bool hasAttributes = reader.HasAttributes;
            if (hasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    attr = doc.CreateAttribute(reader.Name);
                    attr.Value = reader.Value;
                    node.Attributes.Append(attr);
                }
                // Returns the reader from the last attribute to the element, because ReadSubtree
                // must start on the element itself.
                reader.MoveToElement();
            }
            using (XmlReader childNode = reader.ReadSubtree())
            {
                childNode.Read();
                // Reads the whole element again, attributes included, but only its InnerXml is
                // copied, so the attributes added above are not duplicated. An empty element
                // yields empty content.
                XmlNode content = doc.ReadNode(childNode);
                if (content != null)
                {
                    node.InnerXml = content.InnerXml;
                }
            }
            return node;
        }

        /// <summary>
        /// Chunk the xml from per node by using itemNode
        /// </summary>
        public static System.Collections.Generic.List<System.Xml.XmlDocument> ChunkXml(System.Xml.XmlDocument largeXml, int chunkSize, string rootNode, string itemNode)
        {
            System.Collections.Generic.List<System.Xml.XmlDocument> xmlDocuments = new System.Collections.Generic.List<System.Xml.XmlDocument>();
            int totalNodelistCount = default;
            XmlDocument xmlChunk = default;
            XmlElement chunkRoot = default;
            XmlNodeList selctRoot = default;
            XmlNode importedNode = default;
            // The resolved expression is formatted with the root and item names; its match count
            // sets how many chunks are built.
            totalNodelistCount = largeXml.SelectNodes(string.Format(StringTable.Resolve(60166), rootNode, itemNode)).Count;
            // chunkSize must be positive for j to advance. Example: with 7 items and size 3, j
            // takes the values 0, 3 and 6, giving three documents.
            for (int j = 0; j < totalNodelistCount; j = j + chunkSize)
            {
                xmlChunk = new XmlDocument();
                chunkRoot = xmlChunk.CreateElement(rootNode);
                xmlChunk.AppendChild(chunkRoot);
                // The range bounds j and j + chunkSize are passed into the resolved expression,
                // which selects the items of this chunk.
                selctRoot = largeXml.SelectNodes(string.Format(StringTable.Resolve(60284), rootNode, itemNode, j, (j + chunkSize)));
                importedNode = null;
                foreach (XmlNode eachChild in selctRoot)
                {
                    importedNode = xmlChunk.ImportNode(eachChild, true);
                    chunkRoot.AppendChild(importedNode);
                }
                xmlDocuments.Add(xmlChunk);
            }
            return xmlDocuments;
        }

        /// <summary>
        /// Remove every match of the pattern from the text and report whether anything was removed
        /// </summary>
        public static string CleanInvalidXmlChars(string text, string pattern, out bool isChanged)
        {
            string CleanInvalidXmlChars = default;
            bool added = false;
            string parsedXml = null;
            // The closure records that at least one match occurred and deletes it by returning an
            // empty string.
            MatchEvaluator removeInvalidXmlChars = (Match match) =>
            {
                added = true;
                return "";
            };
            isChanged = false;
            // A blank pattern returns the text untouched, with isChanged false. A null text with a
            // real pattern makes Regex.Replace throw ArgumentNullException.
            if ((string.IsNullOrWhiteSpace(pattern)))
            {
                return text;
            }
            // Example: the pattern "x" turns "axbx" into "ab" and sets isChanged to true.
            parsedXml = Regex.Replace(text, pattern, removeInvalidXmlChars);
            isChanged = added;
            CleanInvalidXmlChars = parsedXml;
            return CleanInvalidXmlChars;
        }

        /// <summary>
        /// Escape the characters that are not allowed in xml as character references
        /// </summary>
        public static string SanitizeInvalidXmlCharacters(string xmlText)
        {
            string SanitizeInvalidXmlCharactersRet = default;
            StringBuilder builder = default;
            int index = 0;
            char c = default;
            bool isValidChar = false;
            MatchEvaluator replaceInvalidXmlChars = (Match match) =>
            {
                int cleanVal = default;
                string val = match.Groups[1].Value;
                bool isInvalid = false;
                // The prefix test picks base 16 or base 10 for the captured digits. A number too
                // large for Int32 throws OverflowException out of Replace.
                if ((match.Value.StartsWith(StringTable.Resolve(59322)) || match.Value.StartsWith(StringTable.Resolve(64572))))
                {
                    cleanVal = Convert.ToInt32(val, 16);
                }
                else
                {
                    cleanVal = Convert.ToInt32(val, 10);
                }
                isInvalid = false;
                if ((cleanVal < 32))
                {
                    // Tab, line feed and carriage return are the only control values below 32 that
                    // are kept as they are.
                    if (!((cleanVal == 0x9) || (cleanVal == 0xA) || (cleanVal == 0xD)))
                    {
                        isInvalid = true;
                    }
                }
                else if ((((cleanVal == 0xFFFE) || (cleanVal == 0xFFFF))))
                {
                    isInvalid = true;
                }
                if (isInvalid)
                {
                    return string.Format(StringTable.Resolve(64636), cleanVal);
                }
                // Allowed references are returned unchanged, so only disallowed ones are
                // rewritten.
                return match.Value;
            };
            // A null, empty or whitespace-only input skips both passes and comes back unchanged.
            if (!(string.IsNullOrWhiteSpace(xmlText)))
            {
                string sanitized = Regex.Replace(xmlText, StringTable.Resolve(60374), replaceInvalidXmlChars);
                // The second pass scans the raw characters left after the regex pass. Characters
                // with isValidChar set are rewritten through the resolved format with their
                // numeric code, and all others are copied.
                while (index < sanitized.Length)
                {
                    c = sanitized[index];
                    isValidChar = false;
                    if (c < 32)
                    {
                        if (!((c == 0x9) || (c == 0xA) || (c == 0xD)))
                        {
                            isValidChar = true;
                        }
                    }
                    else if (((c >= 0xD800) && (c <= 0xDFFF)))
                    {
                        isValidChar = false;
                    }
                    else
                    {
                        if (((c == 0xFFFE) || (c == 0xFFFF)))
                        {
                            isValidChar = true;
                        }
                        // The other characters are valid
                    }
                    if ((isValidChar))
                    {
                        // The builder is created only at the first character to rewrite, seeded
                        // with the text before it. Example: in "ab" followed by U+0001 and "c", it
                        // starts as "ab", gets the formatted 1, then "c".
                        if ((builder is null))
                        {
                            builder = new StringBuilder(sanitized.Substring(0, index));
                        }
                        builder.AppendFormat(StringTable.Resolve(60050), (int)c);
                    }
                    else if ((!(builder is null)))
                    {
                        builder.Append(c);
                    }
                    index = index + 1;
                }
                SanitizeInvalidXmlCharactersRet = (builder == null ? 0 : 1) != 0 ? builder.ToString() : null;
                // When no character was rewritten, the builder stays null and the regex result is
                // returned as is.
                if ((SanitizeInvalidXmlCharactersRet == null ? 0 : 1) == 0)
                {
                    SanitizeInvalidXmlCharactersRet = sanitized;
                }
            }
            else
            {
                SanitizeInvalidXmlCharactersRet = xmlText;
            }
            return SanitizeInvalidXmlCharactersRet;
        }

        /// <summary>
        /// Process the xml file line by line, remove invalid character references and note the changed lines
        /// </summary>
        private static void ProcessXml(string inputXmlFilePath, string outputFile, ref string outputMsg)
        {
            string line = default;
            bool isFileChanged = default;
            bool hasInvalidFile = default;
            string pattern = default;
            string processed = null;
            using (System.IO.StreamReader reader = new System.IO.StreamReader(inputXmlFilePath))
            {
                using (System.IO.StreamWriter write = new System.IO.StreamWriter(outputFile))
                {
                    // ReadLine strips line endings and WriteLine adds the writer's own, so the
                    // output file uses uniform line breaks. The output path is created or
                    // overwritten.
                    while ((line = reader.ReadLine()) != null)
                    {
                        pattern = StringTable.Resolve(58456);
                        processed = CleanInvalidXmlChars(line, pattern, out isFileChanged);
                        hasInvalidFile = isFileChanged;
                        if (hasInvalidFile)
                        {
                            // Each changed line is appended to outputMsg in its original form,
                            // with a newline supplied through the resolved format, so the message
                            // accumulates across calls.
                            outputMsg = outputMsg + string.Format(StringTable.Resolve(59195), Environment.NewLine, line);
                        }
                        write.WriteLine(processed);
                    }
                }
            }
        }
    }
}
