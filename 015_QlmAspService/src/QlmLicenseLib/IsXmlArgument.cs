/*
 * Builds XML argument fragments with a streaming writer, reads a fragment's top-level attributes
 * back into a hashtable, splits or pages large XML rule documents into smaller documents, and
 * removes or marks characters that XML 1.0 does not allow. An instance writes everything into one
 * in-memory UTF-8 stream. The constructor opens the outer element, the Add and End methods append
 * to it in call order, and the fragment getters flush and read whatever has been written so far
 * without closing anything. The static helpers share no state with instances or with each other,
 * apart from SplitXmlFile calling GetXmlElement and CreateXmlDocument.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.Text.RegularExpressions;

namespace QlmLicenseLib
{
    public partial class IsXmlArgument
    {
        // Class members.

        // For get XML.
        private XmlTextWriter writer;
        /// <summary>
        /// Backing store for the writer; the fragment getters read its raw buffer.
        /// </summary>
        private MemoryStream writerStream;

        // Initializer.
        public IsXmlArgument()
        {
            // Initialize UTF-8 character encoding.
            Encoding utf8 = new UTF8Encoding(false);

            // Initialize XML Text writer.
            writerStream = new MemoryStream();
            // The encoding writes no byte order mark, so the stream holds only the markup bytes.
            writer = new XmlTextWriter(writerStream, utf8);
            // The start tag stays open until content is written, so AddAttribute calls made
            // straight after construction land on this outer element.
            writer.WriteStartElement(Str.str_Xargument);    // <argument>
        }


        public byte[] GetByteFragment()
        {
            // Flush pending output.
            writer.Flush();

            // Convert stream to string.
            string fragment = this.GetStringFragment();

            // Round-trips through a string so the returned bytes are the flushed buffer re-encoded
            // as UTF-8 without a byte order mark, substituting rather than throwing on invalid
            // data.
            return new UTF8Encoding(false, false).GetBytes(fragment);    // Convert to UTF-8.
        }


        public string GetStringFragment()
        {
            // Flush pending output.
            writer.Flush();

            // GetBuffer can return an array longer than the data, so only Length bytes are
            // decoded.
            return System.Text.Encoding.UTF8.GetString(writerStream.GetBuffer(), 0, (int)writerStream.Length);    // Convert memory stream to string (UTF-8 encoding, starting and ending position).
        }


        // For add elements.
        public void AddElement(string tag, string innerText)
        {
            // Writes a complete element at once; the writer escapes markup characters in
            // innerText.
            writer.WriteElementString(tag, innerText);
        }   // Add element without attribute.

        /// <summary>
        /// Leaves the element open for attributes and children; each call needs a matching
        /// EndFullElement, and calls nest in order.
        /// </summary>
        public void AddFullElement(string tag)
        {
            writer.WriteStartElement(tag);

        }

        public void EndFullElement()
        {
            // Closes the most recently opened element, either one from AddFullElement or, if none
            // is open, the outer element.
            writer.WriteEndElement();
        }

        // For add attribute.
        public void AddAttribute(string attribute, string val)
        {
            // Valid only while a start tag is still open, that is, before any content is written
            // into it; otherwise XmlTextWriter throws InvalidOperationException.
            writer.WriteAttributeString(attribute, val);
        }


        // For add attribute. Null is permitted.
        public void AddAttribute(string attribute, object val)
        {
            // Skip if value is null.
            if (val == null) return;

            // A null value leaves the attribute out entirely, and other values are written with
            // ToString.
            writer.WriteAttributeString(attribute, val.ToString());    // Add start tag's attribute.
        }


        /// <summary>
        /// Collects attributes of the document element and of any top-level nodes after it, keyed
        /// by name; attributes of child elements are not read. Unparseable input returns an empty
        /// table, and a repeated attribute name makes Hashtable.Add throw, which the inner catch
        /// absorbs, dropping the rest of that node's attributes.
        /// </summary>
        public static Hashtable Load(string fragment)
        {
            Hashtable hasht = new Hashtable();

            try
            {
                XmlDocument xmlDoc = new XmlDocument();

                // With no resolver, external DTDs and entities are not fetched while parsing.
                xmlDoc.XmlResolver = null;

                xmlDoc.LoadXml(fragment);

                XmlNode xmlNode = xmlDoc.DocumentElement;

                while (xmlNode != null)
                {
                    try
                    {
                        if (xmlNode.Attributes != null)
                        {
                            IEnumerator ie = xmlNode.Attributes.GetEnumerator();

                            while (ie.MoveNext())
                            {
                                XmlAttribute xmlAttribute = (XmlAttribute)ie.Current;

                                hasht.Add(xmlAttribute.Name, xmlAttribute.Value);
                            }
                        }
                    }
                    catch
                    {
                        // Not to raise a error.
                    }

                    xmlNode = xmlNode.NextSibling;    // Next XML element (-> also evaluate element's node).
                }
            }
            catch
            {
                // Not to raise a error.
            }


            return hasht;    // Return hashtable.
        }


        private static XmlDocument CreateXmlDocumentPrelude()
        {
            XmlDocument xmlDoc = new XmlDocument();                                        // Create basic XML document.

            // XmlDocument requires the declaration to be its first child, so it must be appended
            // before the root element.
            var xmlDeclPr = xmlDoc.CreateXmlDeclaration(Str.str_v1_0_0, Str.str_Utf_16, null);    // Initialize XML declaration.
            xmlDoc.AppendChild(xmlDeclPr);                                  // Apply XML declaration.

            var xmlElementPr = xmlDoc.CreateElement(Str.str_rulesets);    // Create ruleset root node.
            xmlDoc.AppendChild(xmlElementPr);


            return xmlDoc;    // Return XML document.
        }


        /// <summary>
        /// Same layout as CreateXmlDocumentPrelude minus the declaration; SplitXmlFile starts every
        /// chunk from one of these.
        /// </summary>
        private static XmlDocument CreateXmlDocument()
        {
            // Create basic XML document.
            XmlDocument xmlDoc = new XmlDocument();

            // Create ruleset root node.
            var xmlElementPr = xmlDoc.CreateElement(Str.str_rulesets);
            xmlDoc.AppendChild(xmlElementPr);


            // Return XML document.
            return xmlDoc;
        }


        /// <summary>
        /// Streams inputFile and copies each element named xmlTag into the current chunk document
        /// under one Str.str_rule element, saving a file every chunkSize matches and once more for
        /// any remainder. For 5 matches with chunkSize 2, files 1 and 2 hold two elements each and
        /// file 3 holds one. With chunkSize zero or negative the counter never equals it, so all
        /// matches go into the single final file. Exception messages from copying are appended to
        /// errorMessage one after another.
        /// </summary>
        public static List<string> SplitXmlFile(string inputFile, string xmlTag, int chunkSize, ref string errorMessage)
        {
            errorMessage = String.Empty;
            List<string> outPutFile = new List<string>();
            XmlReaderSettings settings = new XmlReaderSettings();
            // Lets the reader accept characters outside the XML range instead of failing on them.
            settings.CheckCharacters = false;

            using (XmlReader reader = XmlReader.Create(inputFile, settings))
            {
                var xmlDoc = CreateXmlDocument();
                int fileCounter = 1;
                int elementCounter = 0;
                bool added = false;
                bool elementExpected = false;
                XmlNode root = null;
                XmlNode xmlParent = null;

                while (true)
                {
                    // ReadNode has already moved the reader past the element it consumed, so the
                    // next iteration uses the current node instead of calling Read again and
                    // skipping one.
                    if (added)
                    {
                        added = false;
                    }
                    else
                    {
                        elementExpected = reader.Read();
                    }

                    if (!elementExpected)
                    {
                        break;
                    }

                    if (!(reader.NodeType == XmlNodeType.Element))
                    {
                        continue;
                    }

                    if (reader.Name.Equals(xmlTag))
                    {
                        var xmlDocument = new XmlDocument();
                        XmlNode node = null;

                        try
                        {
                            // GetXmlElement consumes the matched element's subtree, leaving the
                            // reader at the end of that element.
                            node = GetXmlElement(reader);
                        }
                        catch (Exception e)
                        {
                            errorMessage = errorMessage + e.Message;
                        }


                        if (node != null)
                        {
                            // The copy belongs to a temporary document, so it must be imported
                            // before it can be appended here.
                            XmlNode nodeClone = xmlDoc.ImportNode(node, true);

                            if (root == null)
                            {
                                // For the first match of each chunk, the stored Str.str_rulesets
                                // element, if any, is copied into the chunk ahead of the rule
                                // container.
                                if (xmlParent != null)
                                {
                                    var xmlParentClone = xmlDoc.ImportNode(xmlParent, true);
                                    xmlDoc.DocumentElement.AppendChild(xmlParentClone);
                                }

                                var xmlNodeElement = xmlDoc.CreateElement(Str.str_rule);
                                root = xmlDoc.DocumentElement.AppendChild(xmlNodeElement);
                            }
                            root.AppendChild(nodeClone);

                        }

                        // Counted even when copying failed and node is null, so such an element
                        // still uses up a slot in the chunk.
                        elementCounter++;

                        if (elementCounter != chunkSize)
                        {
                            // Until a chunk is full, the loop moves on without checking for the
                            // parent element.
                            continue;
                        }

                        // Output path comes from isDesName with the input path and the 1-based
                        // chunk number.
                        string nFile = isDesName(inputFile, fileCounter);
                        {
                            xmlDoc.Save(nFile);
                        }
                        
                        outPutFile.Add(nFile);

                        // A fresh document, and root reset to null, make the next match rebuild
                        // the parent copy and rule container.
                        xmlDoc = CreateXmlDocument();
                        fileCounter++;
                        elementCounter = 0;
                        root = null;
                    }

                    // Only the first Str.str_rulesets element is captured; after that, the check
                    // below is skipped.
                    if (xmlParent != null)
                    {
                        continue;
                    }

                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name.Equals(Str.str_rulesets))
                        {
                            // Reads that element with its whole subtree in one call, so the
                            // elements inside it are not visited by the loop above.
                            xmlParent = new XmlDocument().ReadNode(reader);

                            added = true;
                        }
                    }
                }

                // Save any remaining data
                if (elementCounter > 0)
                {
                    string nFile = isDesName(inputFile, fileCounter);
                    xmlDoc.Save(nFile);
                    outPutFile.Add(nFile);
                }
            }
            return outPutFile;
        }





        /// <summary>
        /// Rebuilds the reader's current element in a throwaway document: the name and attributes
        /// are copied first, then the children are taken from a subtree read.
        /// </summary>
        private static XmlNode GetXmlElement(XmlReader reader)
        {
            XmlDocument xmlDocument = new XmlDocument();

            // Create a new element.
            XmlNode xmlElmnt = xmlDocument.CreateElement(reader.Name);

            // Check if has attributes.
            if (reader.HasAttributes)
            {
                // Include all the attributes.
                while (reader.MoveToNextAttribute())
                {
                    XmlAttribute xmlAttr = xmlDocument.CreateAttribute(reader.Name);
                    xmlAttr.Value = reader.Value;
                    xmlElmnt.Attributes.Append(xmlAttr);
                }

                // Returns the reader from its last attribute to the element, so ReadSubtree starts
                // at the element itself.
                reader.MoveToElement();
            }

            // Get the children.
            using (var innerReader = reader.ReadSubtree())
            {
                // Positions the subtree reader on the element so ReadNode reads it whole.
                innerReader.Read();

                // Get the inner elements.
                XmlNode innerElmt = xmlDocument.ReadNode(innerReader);

                // Only InnerXml is taken from the read node, so the attributes copied earlier are
                // the ones kept.
                if (innerElmt != null)
                {
                    // Add the inner content.
                    xmlElmnt.InnerXml = innerElmt.InnerXml;
                }
            }

            // Returns the element.
            return xmlElmnt;
        }

        /// <summary>
        /// Pages the itemNode children of rootNode into new documents, each with its own rootNode,
        /// chunkSize items per page. For 5 items and chunkSize 2, the XPath windows are positions
        /// 1–2, 3–4 and 5, giving three documents; with no items, the list is empty.
        /// </summary>
        public static List<XmlDocument> ChunkXml(XmlDocument largeXml, int chunkSize, string rootNode, string itemNode)
        {
            var documents = new List<XmlDocument>();
            int rcPage = largeXml.SelectNodes($"/{rootNode}/{itemNode}").Count;

            for (int p = 0; p < rcPage; )
            {
                var xmlDoc = new XmlDocument();
                var root = xmlDoc.CreateElement(rootNode);
                xmlDoc.AppendChild(root);

                // position() is 1-based, so the window (p, p + chunkSize] selects exactly
                // chunkSize items starting after the p items already taken.
                var source = largeXml.SelectNodes($"/{rootNode}/{itemNode}[position() > {p} and position() <= {p + chunkSize}]");
                p = p + chunkSize;

                XmlNode clone = null;
                foreach (XmlNode node in source)
                {
                    clone = xmlDoc.ImportNode(node, true);
                    root.AppendChild(clone);
                }

                documents.Add(xmlDoc);
            }

            return documents;
        }

        /// <summary>
        /// Deletes every match of pattern from text and reports through isChanged whether anything
        /// was removed; a null or empty pattern returns text untouched with isChanged false.
        /// </summary>
        public static string CleanInvalidXmlChars(string text, string pattern, out bool isChanged)
        {

            var isReplaced = false;

            // The evaluator records that a match occurred and replaces it with an empty string.
            MatchEvaluator evalulator = (Match m) => { isReplaced = true; return ""; };

            if (String.IsNullOrEmpty(pattern))
            {
                isChanged = false; ;
                return text;
            }
            string result = Regex.Replace(text, pattern, evalulator);
            isChanged = isReplaced;

            return result;
        }

        public static string SanitizeInvalidXmlCharacters(string xmlText)
        {

            if (string.IsNullOrWhiteSpace(xmlText))
            {
                return xmlText;
            }

            string stringXML = Regex.Replace(xmlText
                            , AppConstants.REGEX_FIND_NON_XML_CHARACTER
                            , (Match m) =>
                            {
                                // Group 1 of each match holds the reference's digits; matches
                                // starting with either hex prefix are read in base 16, others in
                                // base 10, and digits beyond Int32 range make Convert throw out of
                                // this method.
                                string number = m.Groups[1].Value;

                                int code;
                                if (m.Value.StartsWith(Str.str_HexRefPrefix, StringComparison.Ordinal) ||
                                    m.Value.StartsWith(Str.str_HexRefPrefixUpper, StringComparison.Ordinal))
                                {
                                    code = Convert.ToInt32(number, 16);
                                }
                                else
                                {
                                    code = Convert.ToInt32(number, 10);
                                }

                                var isInvalidReference = false;
                                // Below 0x20, only tab (9), LF (10) and CR (13) are allowed; a
                                // reference to code 1 is therefore rewritten, while one to 10 is
                                // kept.
                                if (code < 0x20)
                                {
                                    if (code != 0x9 && code != 0xA && code != 0xD)
                                    {
                                        isInvalidReference = true;
                                    }
                                }
                                else if (code == 0xFFFE || code == 0xFFFF)
                                {
                                    isInvalidReference = true;
                                }

                                if (isInvalidReference)
                                {
                                    return string.Format(Str.str_InvalidCharFormat, code);
                                }

                                // References to allowed code points are returned unchanged.
                                return m.Value;
                            });

            var stringBuilderInvalidXmlCharacters = default(StringBuilder);
            for (var index = 0; index < stringXML.Length; index++)
            {
                var currentCharacter = stringXML[index];

                var isValidXmlCharacter = false;
                if (currentCharacter == (char)0x9 /* == '\t' == 9   */  ||
                    currentCharacter == (char)0xA /* == '\n' == 10  */  ||
                    currentCharacter == (char)0xD /* == '\r' == 13  */ ||
                    currentCharacter >= (char)0x20 && currentCharacter <= (char)0xFFFD)
                {
                    isValidXmlCharacter = true;
                }

                if (!isValidXmlCharacter)
                {
                    // The builder is created only at the first invalid character, seeded with
                    // everything before it; from then on, every character is appended.
                    stringBuilderInvalidXmlCharacters = stringBuilderInvalidXmlCharacters ?? new StringBuilder(stringXML.Substring(0, index));
                    
                    stringBuilderInvalidXmlCharacters.Append($"[c#{((int)currentCharacter).ToString()}]");
                }
                else
                {
                    if (stringBuilderInvalidXmlCharacters != null)
                    {
                        stringBuilderInvalidXmlCharacters.Append(currentCharacter);
                    }
                }
            }

            string stringSanitized = stringBuilderInvalidXmlCharacters != null ? stringBuilderInvalidXmlCharacters.ToString() : null;

            // With no invalid raw character the builder stays null, and the string from the first
            // pass is returned.
            return stringSanitized ?? stringXML;
        }


        /// <summary>
        /// Copies source to target line by line with pattern matches removed, overwriting target.
        /// Each altered line adds a newline, AppMessage.INVALID_XML_CHARACTER_RULE, another newline
        /// and the original line to errorMessage.
        /// </summary>
        private static void NormalizeLineInFile(string source, string target, ref string errorMessage)
        {

            var isReplaced = false;

            using (StreamReader reader = new StreamReader(source))
            using (var writer = new StreamWriter(target))
            {
                var line = default(string);
                // ReadLine strips line terminators and WriteLine adds the writer's own, so every
                // output line, including the last, ends with that terminator.
                while ((line = reader.ReadLine()) != null)
                {
                    var newLine = CleanInvalidXmlChars(line, AppConstants.REGEX_FIND_NON_XML_CHARACTER, out isReplaced);
                    if (isReplaced == true)
                    {
                        errorMessage = errorMessage + QlmStatic.NewLine + AppMessage.INVALID_XML_CHARACTER_RULE + QlmStatic.NewLine + line;
                    }
                    writer.WriteLine(newLine);
                }
            }
        }

    }
}
