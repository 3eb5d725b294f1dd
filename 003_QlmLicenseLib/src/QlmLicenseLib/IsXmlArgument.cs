using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace QlmLicenseLib
{
    public class IsXmlArgument {
        private XmlTextWriter xmlTextWriter;
        private MemoryStream memStream;

        public IsXmlArgument() {
            Encoding encoding = null;
            this.memStream = new MemoryStream();
            encoding = new UTF8Encoding(false);
            this.xmlTextWriter = new XmlTextWriter(this.memStream, encoding);
            // The declaration is written as a processing instruction, so every fragment begins
            // with it.
            this.xmlTextWriter.WriteProcessingInstruction("xml", "version='1.0' encoding='utf-8'");
        }

        /// <summary>
        /// The text is re-encoded without a byte order mark, matching the writer's own
        /// UTF8Encoding(false).
        /// </summary>
        public byte[] GetByteFragment() {
            this.xmlTextWriter.Flush();
            string xml = this.GetStringFragment ();
            UTF8Encoding encoding = new UTF8Encoding ();
            byte[] bytes = encoding.GetBytes (xml);
            return bytes;
        }

        public string GetStringFragment() {
            string fragment = string.Empty;
            this.xmlTextWriter.Flush();
            int startingPosition = 0;
            // The whole stream is decoded on each call, so repeated calls return the growing
            // fragment, including the processing instruction.
            fragment = System.Text.Encoding.UTF8.GetString(this.memStream.ToArray(), startingPosition, (int) this.memStream.Length);
            return fragment;
        }

        public void AddElement(string tag, string innerText) {
            this.xmlTextWriter.WriteElementString(tag, innerText);
        }

        public void AddFullElement(string tag) {
            this.xmlTextWriter.WriteStartElement(tag);
        }

        public void EndFullElement() {
            this.xmlTextWriter.WriteEndElement();
        }

       public void AddAttribute(string attribute, string val) {
            this.xmlTextWriter.WriteAttributeString(attribute, val);
        }

        /// <summary>
        /// A null value writes no attribute at all, unlike the string overload.
        /// </summary>
        public void AddAttribute(string attribute, object val) {
            if (val != null) {
                this.xmlTextWriter.WriteAttributeString(attribute, val.ToString());
            }
        }

        /// <summary>
        /// Returns attribute name and value pairs of the top-level nodes; a duplicate name or any
        /// parse error is swallowed, so malformed input yields a partial or empty table, never an
        /// exception.
        /// </summary>
        public static Hashtable Load(string fragment) {
            XmlNode xmlNode = null;
            Hashtable xml = new Hashtable();
            try {
                XmlDocument xmlDocument = new XmlDocument();
                // A null resolver keeps LoadXml from fetching external entities or DTDs.
                xmlDocument.XmlResolver = null;
                xmlDocument.LoadXml(fragment);
                xmlNode = xmlDocument.FirstChild;
                while (xmlNode != null) {
                    try {
                        if (xmlNode.Attributes != null) {
                            foreach (XmlAttribute attribute in xmlNode.Attributes)
                                xml.Add(attribute.Name, attribute.Value);
                        }
                    }
                    catch {
                    }
                    xmlNode = xmlNode.NextSibling;
                }
            }
            catch {
            }
            return xml;
        }

        private static XmlDocument CreateInitializedXmlDoc() {
            XmlDocument xDocument = null;
            XmlElement element = null;
            XmlDocument newXmlDoc = null;
            xDocument = new XmlDocument();
            XmlDeclaration declaration = xDocument.CreateXmlDeclaration("1.0", "UTF-8", null);
            xDocument.AppendChild(declaration);
            element = xDocument.CreateElement("XmlDocument");
            xDocument.AppendChild(element);
            newXmlDoc = xDocument;
            return newXmlDoc;
        }

        private static XmlDocument CreateInitializedRootNode() {
            XmlDocument xDocument = null;
            XmlElement element = null;
            XmlDocument newXmlDoc = null;
            xDocument = new XmlDocument();
            element = xDocument.CreateElement(ResourceStringLookup.jkz(1546));
            xDocument.AppendChild(element);
            newXmlDoc = xDocument;
            return newXmlDoc;
        }

        /// <summary>
        /// Splits an XML file into multiple smaller XML files based on the specified XML tag and chunk size.
        /// </summary>
        /// <param name="inputFile">The path to the input XML file.</param>
        /// <param name="xmlTag">The tag of the elements that are distributed over the chunks.</param>
        /// <param name="chunkSize">The number of tag elements written to each chunk.</param>
        /// <param name="errorMessage">When the method returns, contains the errors that occurred while reading the tag elements.</param>
        /// <returns>
        /// A <see cref="List{T}"/> containing the paths to the generated XML files.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown when the input XML file is null.</exception>
        public static List<string> SplitXmlFile(string inputFile, string xmlTag, int chunkSize, ref string errorMessage) {
            List<string> xmlFileList = new List<string>();

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = false;

            errorMessage = string.Empty;  // initialize error message

            using (XmlReader rdr = XmlReader.Create(inputFile, settings)) {
                int fileIndex = 1;
                int itemCount = 0;
                XmlDocument newXmlDocument = CreateInitializedXmlDoc();
                XmlNode prolog = null;
                XmlNode container = null;
                bool headerNotHandled = false;

                // headerNotHandled reruns the loop without Read(): ReadNode already advanced the
                // reader onto the next node, so reading again would skip that node, possibly a tag
                // element.
                while (headerNotHandled || rdr.Read()) {                  // In a loop, read node and nodes that it contains
                    headerNotHandled = false;

                    if (rdr.IsStartElement() && rdr.Name == xmlTag) {
                        XmlNode nodeToCopy = null;

                        try {
                            nodeToCopy = GetNode(rdr);
                        }
                        catch (System.Exception ex) {
                            // Exceptions are appended, not thrown, so one bad element does not
                            // stop the split; the caller must check errorMessage.
                            errorMessage = errorMessage + ex;
                        }

                        if (nodeToCopy != null) {
                            XmlNode importedNode = newXmlDocument.ImportNode(nodeToCopy, true);

                            // Each chunk gets the prolog copy once, ahead of its inner XmlDocument
                            // container, and only when the first element of that chunk is added; a
                            // prolog met after that point reaches only later chunks.
                            if (container == null) {
                                if (prolog != null) {
                                    XmlNode prologCopy = newXmlDocument.ImportNode(prolog, true);
                                    newXmlDocument.DocumentElement.AppendChild(prologCopy);
                                }

                                XmlNode xml = newXmlDocument.CreateElement("XmlDocument");
                                container = newXmlDocument.DocumentElement.AppendChild(xml);
                            }
                            container.AppendChild(importedNode);
                        }

                        // The count rises even when GetNode failed, so a chunk can hold fewer than
                        // chunkSize elements, and a chunk of failures only is still saved, empty.
                        itemCount++;

                        // A chunk is flushed after chunkSize tag elements, counting failed ones
                        // too; with chunkSize 3 and 7 tag elements, files inputFile1 and
                        // inputFile2 get three each and inputFile3 gets one. A chunkSize of zero
                        // or less never matches, so everything lands in the final file.
                        if (itemCount == chunkSize) {
                            // The chunk path is the input path with the index appended, so
                            // existing files of that name are overwritten.
                            string xmlFile = inputFile + fileIndex;
                            newXmlDocument.Save(xmlFile);
                            xmlFileList.Add(xmlFile);
                            fileIndex++;
                            itemCount = 0;
                            // Clearing the container makes the next element rebuild prolog and
                            // container in the fresh document.
                            container = null;
                            newXmlDocument = CreateInitializedXmlDoc();
                        }
                    }
                    else if (prolog == null
                        && rdr.NodeType == XmlNodeType.Element
                        && rdr.Name == ResourceStringLookup.jkz(1535)) {

                        XmlDocument prologDocument = new XmlDocument();
                        prolog = prologDocument.ReadNode(rdr);
                        // This is the only place that sets the flag, and the loop clears it at
                        // once, so each ReadNode costs exactly one skipped Read().
                        headerNotHandled = true;                          // the reader already stands on the next node
                    }
                }

                // Without this, a trailing chunk smaller than chunkSize would be lost; when the
                // count divides evenly nothing more is written.
                if (itemCount > 0) {                                        // write the last, partly filled chunk
                    string xmlFile = inputFile + fileIndex;

                    newXmlDocument.Save(xmlFile);
                    xmlFileList.Add(xmlFile);
                }
            }

            return xmlFileList;
        }

        /// <summary>
        /// Rebuilds the element with its attributes and only its concatenated text, so child
        /// elements are flattened into text. The reader ends past the element once the subtree
        /// reader is disposed.
        /// </summary>
        static XmlNode GetNode(XmlReader rdr) {
            XmlNode newXmlNode = null;
            XmlDocument newXmlDocument = new XmlDocument();
            newXmlNode = newXmlDocument.CreateElement(rdr.Name);

            // Loop through and add each attribute of the node
            if (rdr.HasAttributes) {
                while (rdr.MoveToNextAttribute()) {
                    XmlAttribute newXmlAttribute = newXmlDocument.CreateAttribute(rdr.Name);
                    newXmlAttribute.Value = rdr.Value;
                    newXmlNode.Attributes.SetNamedItem(newXmlAttribute);
                }
                // Returns from the attributes to the element so ReadSubtree starts at the element
                // itself.
                rdr.MoveToElement();
            }

            using (XmlReader subtreeReader = rdr.ReadSubtree()) {
                subtreeReader.Read();
                XmlNode content = newXmlDocument.ReadNode(subtreeReader);
                if (content != null)
                    newXmlNode.InnerText = content.InnerText; // Add the text to the node
            }
            return newXmlNode;
        }

        /// <summary>
        /// Splits an XML document into multiple chunks based on the specified root and item nodes.
        /// </summary>
        /// <param name="largeXml">The XML document to be split.</param>
        /// <param name="chunkSize">The number of item nodes in each chunk.</param>
        /// <param name="rootNode">The name of the root node of the XML document.</param>
        /// <param name="itemNode">The name of the item nodes within each chunk.</param>
        /// <returns>
        /// A <see cref="List{T}"/> of <see cref="XmlDocument"/> objects representing the generated chunks.
        /// </returns>
        /// <remarks>
        /// This method splits the XML document into multiple smaller chunks while maintaining the structure of the root and item nodes.
        /// </remarks>
        public static List<XmlDocument> ChunkXml(XmlDocument largeXml, int chunkSize, string rootNode, string itemNode) {
            List<XmlDocument> xdocs = new List<XmlDocument>();

            // The total count bounds the offsets; each pass selects one window of item nodes from
            // offset to offset plus chunkSize. With 250 items and chunkSize 100, offsets 0, 100
            // and 200 give three documents. A chunkSize of zero or less never advances the loop
            // while items exist.
            int foundNodeCnt = largeXml.SelectNodes(string.Format(ResourceStringLookup.jkz(15186), rootNode, itemNode)).Count;

            for (int offset = 0; offset < foundNodeCnt; offset += chunkSize) {
                XmlDocument newXmlDocument = new XmlDocument();
                XmlElement root = newXmlDocument.CreateElement(rootNode);
                newXmlDocument.AppendChild(root);

                // Each window reruns the query over the whole document, so time grows with the
                // number of chunks.
                var nodes = largeXml.SelectNodes(string.Format(ResourceStringLookup.jkz(15220), rootNode, itemNode, offset, (offset + chunkSize)));
                foreach (XmlNode node in nodes) {
                    XmlNode importNode = newXmlDocument.ImportNode(node, true);

                    root.AppendChild(importNode);
                }

                xdocs.Add(newXmlDocument);
            }

            return xdocs;
        }

        /// <summary>
        /// Removes the parts of the given text that match the specified regular expression pattern.
        /// </summary>
        /// <param name="text">The input text containing invalid XML characters.</param>
        /// <param name="pattern">The regular expression pattern used to identify invalid XML characters.</param>
        /// <param name="isChanged">When the method returns, contains a boolean value indicating whether any changes were made to the input text.</param>
        /// <returns>
        /// The cleaned text, or the original text if no pattern is given.
        /// </returns>
        public static string CleanInvalidXmlChars(string text, string pattern, out bool isChanged) {
            bool wasRemoved = false;
            isChanged = false;
            // A null, empty or whitespace pattern returns the text unchanged and isChanged stays
            // false.
            if (string.IsNullOrWhiteSpace(pattern))
                return text;
            // The evaluator records whether any match happened, since the replaced text alone
            // cannot tell an empty match from no change.
            string str = Regex.Replace(text, pattern, match => {
                wasRemoved = true;
                return "";
            });
            isChanged = wasRemoved;
            return str;
        }

        /// <summary>
        /// Sanitizes the provided XML text by replacing invalid character references and invalid characters with a formatted code of the character.
        /// </summary>
        /// <param name="xmlText">The XML text to be sanitized.</param>
        /// <returns>The sanitized XML text.</returns>
        public static string SanitizeInvalidXmlCharacters(string xmlText) {
            if (string.IsNullOrWhiteSpace(xmlText))
                return xmlText;

            // Numeric character references are checked first, so a reference to a disallowed code
            // such as 1 is rewritten while allowed ones like tab, line feed and carriage return
            // pass unchanged.
            string text = Regex.Replace(xmlText, ResourceStringLookup.jkz(14779), match => {
                string number = match.Groups[1].Value;
                int code;
                // References with these prefixes are parsed as hexadecimal, the rest as decimal; a
                // number too large for Int32 throws OverflowException.
                if (match.Value.StartsWith(ResourceStringLookup.jkz(12365)) || match.Value.StartsWith(ResourceStringLookup.jkz(9396)))
                    code = Convert.ToInt32(number, 16);
                else
                    code = Convert.ToInt32(number, 10);

                bool isInvalid = false;
                if (code < 32) {
                    if (code != 9 && code != 10 && code != 13)
                        isInvalid = true;
                } else if (code == 65534 || code == 65535) {
                    isInvalid = true;
                }

                return isInvalid ? string.Format(ResourceStringLookup.jkz(9279), code) : match.Value;
            });

            StringBuilder stringBuilder = null;
            int index = 0;
            while (index < text.Length) {
                char ch = text[index];
                bool flag = false;
                if ((int)ch < 32) {
                    flag = (int)ch != 9 && (int)ch != 10 && (int)ch != 13;
                } else {
                    // Surrogate halves are kept as they are, so paired surrogates survive; an
                    // unpaired half passes through too.
                    if ((int)ch >= 55296 && (int)ch <= 57343) {
                        flag = false;
                    } else {
                        if ((int)ch == 65534 || (int)ch == 65535)
                            flag = true;
                    }
                }
                if (flag) {
                    // The builder is created only at the first disallowed character, copying the
                    // clean prefix, so text without such characters is returned as the same
                    // string.
                    if (stringBuilder == null)
                        stringBuilder = new StringBuilder(text.Substring(0, index));
                    stringBuilder.AppendFormat(ResourceStringLookup.jkz(14702), (int)ch);
                } else {
                    if (stringBuilder != null)
                        stringBuilder.Append(ch);
                }
                ++index;
            }

            return stringBuilder == null ? text : stringBuilder.ToString();
        }

        /// <summary>
        /// Copies a text file line by line while removing invalid XML characters.
        /// </summary>
        /// <param name="inputFile">The file to be read.</param>
        /// <param name="outputFile">The file to be written.</param>
        /// <param name="log">Receives the lines that were changed.</param>
        private static void SanitizeInvalidXmlCharacters(string inputFile, string outputFile, ref string log) {
            bool isChanged;
            using (StreamReader streamReader = new StreamReader(inputFile))
            {
              using (TextWriter textWriter = new StreamWriter(outputFile))
              {
                // Lines are read with ReadLine and written with WriteLine, so the original line
                // endings become Environment.NewLine and a missing final newline is added.
                for (string text; (text = streamReader.ReadLine()) != null; )
                {
                  string cleaned = IsXmlArgument.CleanInvalidXmlChars(text, ResourceStringLookup.jkz(13347), out isChanged);
                  if (isChanged)
                    log = log + string.Format(ResourceStringLookup.jkz(13131), Environment.NewLine, text);
                  textWriter.WriteLine(cleaned);
                }
              }
            }
        }
    }
}
