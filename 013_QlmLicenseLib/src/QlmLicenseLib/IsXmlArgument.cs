/*
 * Builds small XML fragments in memory, reads attributes back out of them, and splits, chunks and
 * cleans larger XML. An instance owns a UTF-8 writer over a memory stream. The constructor writes
 * the declaration, callers add elements and attributes in document order, and GetStringFragment or
 * GetByteFragment flush and read back what was written so far. The static helpers work on their
 * own: SplitXmlFile streams a file into chunk files, ChunkXml splits a loaded document in memory,
 * and the sanitising methods escape or remove characters and references that XML 1.0 does not
 * allow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace QlmLicenseLib
{
    public partial class IsXmlArgument
	{
		/// <summary>
		/// Every Add method writes straight into _memoryStream, so calls must follow document
		/// order.
		/// </summary>
		private XmlTextWriter _xmlWriter;
		private MemoryStream _memoryStream; 
		
		public IsXmlArgument()
		{
			_memoryStream = new MemoryStream();
			// Passing false suppresses the byte order mark, so the stream starts directly with the
			// declaration.
			Encoding encoding = new UTF8Encoding(false);
			_xmlWriter = new XmlTextWriter(_memoryStream, encoding);
            // Because the declaration is written here, every fragment read back begins with it.
            XmlTextWriterInitialize();
		}
		
		public byte[] GetByteFragment()
		{
            _xmlWriter.Flush();
			// The bytes are encoded again from the decoded string; GetBytes never adds a byte
			// order mark.
			UTF8Encoding encoding = new UTF8Encoding();
			string fragment = GetStringFragment();
			byte[] bytes = encoding.GetBytes(fragment);
			return bytes; 
		}
		
		public string GetStringFragment()
		{
            _xmlWriter.Flush();
			// GetBuffer returns the whole internal array, which can be longer than the data, so
			// decoding stops at Length. Without the flush, text still held in the writer would be
			// missing.
			return (Encoding.UTF8.GetString(_memoryStream.GetBuffer(), 0, (int)(_memoryStream.Length)));
		}
		
		public void AddElement(string tag, string innerText)
		{
			if (_xmlWriter != null)
            {
                // Writes the start tag, the escaped text and the end tag in one call, which also
                // closes any open start tag of a parent.
                _xmlWriter.WriteElementString(tag, innerText);              
            }
		}

        public void AddFullElement(string tag)
        {
            if (_xmlWriter != null)
            {
                // The element stays open, so AddAttribute and AddElement calls that follow go on
                // it or inside it until EndFullElement.
                _xmlWriter.WriteStartElement(tag);
            }
        }

        public void EndFullElement()
        {
            // Closes the innermost element opened by AddFullElement, so the two calls must pair
            // up.
            _xmlWriter.WriteEndElement();
        }

        public void AddAttribute(string attribute, string val)
		{
			if (_xmlWriter != null)
            { 
			    // Only valid while a start tag is still open, right after AddFullElement and
			    // before any child content; otherwise the writer throws.
			    _xmlWriter.WriteAttributeString(attribute, val);
            }
		}
		
		public void AddAttribute(string attribute, object val)
		{
			// A null value writes no attribute at all. Any other value is written through
			// ToString, so 5 becomes "5".
			if (val != null)
			{
				AddAttribute(attribute,val.ToString());
			}
		}
		
		public static Hashtable Load(string fragment)
		{
			Hashtable attribs = new Hashtable();
			
			try
			{
				XmlDocument doc = new XmlDocument();
				// A null resolver stops the parser from fetching any external DTD or entity the
				// fragment refers to.
				doc.XmlResolver = null;
				doc.LoadXml(fragment);
				
				// Walking NextSibling from FirstChild visits the top-level nodes. Only element
				// nodes return non-null Attributes, so the attributes gathered are the root
				// element's own, not those of nested elements.
				XmlNode root = doc.FirstChild;
				
                while (root != null)
				{
                    try
                    {
                        if (root.Attributes != null)
                        {
                            IEnumerator rator = root.Attributes.GetEnumerator();
                            while (rator.MoveNext())
                            {
                                XmlAttribute attrib = (XmlAttribute)rator.Current;
                                // A repeated name overwrites the earlier value instead of
                                // throwing.
                                attribs[attrib.Name] = attrib.Value;
                            }
                        }
                    }
                    catch
                    { }
                    root = root.NextSibling;
				}
			}
			catch
			{ }
            // Malformed input is swallowed, so the caller gets an empty table and cannot tell a
            // parse failure from a fragment without attributes.
            return attribs;
		}

        void XmlTextWriterInitialize()
        {
            _xmlWriter.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
        }

        /// <summary>
        /// Template for each chunk file: a declaration followed by an empty element named root,
        /// which becomes DocumentElement.
        /// </summary>
        static XmlDocument XmlDocument()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlDeclaration xmldecl;
            xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            xmlDoc.AppendChild(xmldecl);
            XmlElement root = xmlDoc.CreateElement("root");
            xmlDoc.AppendChild(root);
            return xmlDoc;
        }
        static XmlDocument XmlDocument2()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement root = xmlDoc.CreateElement("root");
            xmlDoc.AppendChild(root);
            return xmlDoc;
        }
        /// <summary>
        /// Reads inputFile with XmlReader, so the file is never loaded whole. Each element named
        /// xmlTag is copied into the current chunk, and a file is saved every chunkSize matches.
        /// Returns the saved paths in order. Example: 5 matches with chunkSize 2 give files for
        /// index 1 and 2 with two items each and one for index 3 with one item. With chunkSize at
        /// zero or below, count never equals it, so all matches land in one file after the loop.
        /// </summary>
        public static List<string> SplitXmlFile(string inputFile, string xmlTag, int chunkSize, ref string errorMessage)
        {
            List<string> filesNames = new List<string>();

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = false;

            int count = 0;
            // Cleared on each call. Only failures of ProcessXmlNode are added; errors from the
            // reader itself propagate.
            errorMessage = string.Empty;

            using (XmlReader reader = XmlReader.Create(inputFile, settings))
            {
                int index = 1;

                bool isRecordRead = false;
                bool isCurrentNodeFilled = false;

                XmlDocument xDoc = XmlDocument();
                // nodeSource keeps the first comment found outside matched elements. nodeParent is
                // the current chunk's inner root and stays null until that chunk receives an
                // element.
                XmlNode nodeDestination = null;
                XmlNode nodeSource = null;
                XmlNode nodeParent = null;

                // Loop until all sections have been read and copied to child files
                while (true)
                {
                    // A node read as a whole already left the reader on the next node
                    if (isCurrentNodeFilled)
                        isCurrentNodeFilled = false;
                    else
                        isRecordRead = reader.Read();

                    if (!isRecordRead)
                        break;

                    // The name must match exactly, including any prefix.
                    if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals(xmlTag))
                    {
                        XmlNode xnode = null;
                        try
                        {
                            // The whole element is read, and the reader is left at its end.
                            // Elements with the same tag nested inside it are not visited
                            // separately.
                            xnode = ProcessXmlNode(reader);
                        }
                        catch (Exception ex)
                        {
                            errorMessage += MessageExtensions.ConstructErrorMessage(ex);
                        }

                        if (xnode != null)
                        {
                            // ImportNode is needed because xnode belongs to another document.
                            nodeDestination = xDoc.ImportNode(xnode, true);

                            // On a chunk's first element, the saved comment is copied under the
                            // document root, followed by a nested root element that holds the
                            // chunk's items.
                            if (nodeParent == null)
                            {
                                if (nodeSource != null)
                                {
                                    xDoc.DocumentElement.AppendChild(xDoc.ImportNode(nodeSource, true));
                                }
                                nodeParent = xDoc.DocumentElement.AppendChild(xDoc.CreateElement("root"));
                            }

                            nodeParent.AppendChild(nodeDestination);
                        }

                        // Counted even when the element failed to load. A chunk can therefore hold
                        // fewer than chunkSize items, and one where every element failed is saved
                        // as a bare root.
                        count++;

                        // Create a new file once the chunk size is reached
                        if (count == chunkSize)
                        {
                            // The index starts at 1 and advances only when a file is written.
                            string newPath = GetFileName(inputFile, index++);
                            xDoc.Save(newPath);
                            filesNames.Add(newPath);

                            count = 0;
                            // With nodeParent reset, the next chunk repeats the comment and the
                            // inner root in its fresh document.
                            nodeParent = null;
                            xDoc = XmlDocument();
                        }
                    }
                    // Keeps the parent node reached before the sections
                    else if (nodeSource == null && reader.NodeType == XmlNodeType.Comment)
                    {
                        XmlDocument document = new XmlDocument();
                        // ReadNode consumes the comment and moves the reader to the following
                        // node, so the next pass must skip Read. Once nodeSource is set, later
                        // comments are ignored.
                        nodeSource = document.ReadNode(reader);
                        isCurrentNodeFilled = true;
                    }
                }

                //----------File Chunk Remaining records if any----------//

                if (count > 0)
                {
                    // Matches left after the last full chunk go into one more file under the
                    // current index.
                    string newPath = GetFileName(inputFile, index);
                    xDoc.Save(newPath);
                    filesNames.Add(newPath);
                }
            }
            return filesNames;
        }

        /// <summary>
        /// Reads the current element of the reader, with its attributes and its content, into a new node.
        /// </summary>
        /// <param name="xmlReader"></param>
        /// <returns></returns>
        static XmlNode ProcessXmlNode(XmlReader xmlReader)
        {
            XmlDocument ownerDocument = new XmlDocument();
            // Name is the qualified name, and the element is created with no namespace URI.
            XmlNode xmlNode = ownerDocument.CreateElement(xmlReader.Name);
            if (xmlReader.HasAttributes)
            {
                while (xmlReader.MoveToNextAttribute())
                {
                    XmlAttribute attribute = ownerDocument.CreateAttribute(xmlReader.Name);
                    attribute.Value = xmlReader.Value;
                    xmlNode.Attributes.Append(attribute);
                }
                // ReadSubtree must start on the element node, not on one of its attributes.
                xmlReader.MoveToElement();
            }
            using (XmlReader subtreeReader = xmlReader.ReadSubtree())
            {
                // This first Read places the subtree reader on the element itself, so ReadNode
                // returns the complete element.
                subtreeReader.Read();
                XmlNode content = ownerDocument.ReadNode(subtreeReader);
                // Only InnerXml is copied, because the attributes are already on xmlNode. Setting
                // it parses the markup again inside ownerDocument.
                if (content != null)
                    xmlNode.InnerXml = content.InnerXml;
            }
            return xmlNode;
        }

        /// <summary>
        /// Each pass selects the next chunkSize items by XPath position and copies them under a new
        /// rootNode element, in a fresh document without a declaration. Example: 5 items with
        /// chunkSize 2 select positions 1–2, 3–4 and 5–6, giving three documents, the last with one
        /// item.
        /// </summary>
        public static List<XmlDocument> ChunkXml(XmlDocument largeXml, int chunkSize, string rootNode, string itemNode)
        {
            var allDocuments = new List<XmlDocument>();

            // This count runs across all matching parents, while position() in the query below
            // counts siblings within each parent.
            int totalItems = largeXml.SelectNodes("//" + rootNode + "/" + itemNode).Count;
            int itemCounter = 0;
            XmlDocument document = null;
            XmlElement xmlElement = null;
            XmlNodeList xmlNodeList = null;
            XmlNode newChild = null;
            while (itemCounter < totalItems)
            {
                document = new XmlDocument();

                xmlElement = document.CreateElement(rootNode);
                document.AppendChild(xmlElement);

                // rootNode and itemNode are placed into the XPath text as given, so they must be
                // valid name tests.
                xmlNodeList = largeXml.SelectNodes("//" + rootNode + "/" + itemNode + "[position() > " + itemCounter + " and position() <= " + (itemCounter + chunkSize) + "]");
                itemCounter += chunkSize;
                newChild = null;
                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    newChild = document.ImportNode(xmlNode, true);
                    xmlElement.AppendChild(newChild);
                }

                allDocuments.Add(document);
            }

            return allDocuments;
        }
        public static string CleanInvalidXmlChars(string text, string pattern, out bool isChanged)
        {
            // A local is needed because an out parameter cannot be used inside the lambda. It is
            // copied to isChanged after Replace returns.
            bool changed = false;
            string result;
            isChanged = false;

            // With no pattern, the text comes back unchanged and isChanged stays false.
            if (string.IsNullOrEmpty(pattern))
            {
                result = text;
            }
            else
            {
                // Every match of the pattern is removed
                result = Regex.Replace(text, pattern, (m) =>
                {
                    changed = true;
                    return "";
                });
                isChanged = changed;
            }

            return result;
        }


        public static string SanitizeInvalidXmlCharacters(string xmlText)
        {
            string text = xmlText;
            // Null or empty input is returned as given.
            if (!string.IsNullOrEmpty(xmlText))
            {
                // First pass, on numeric character references. Group 1 holds hex digits and group
                // 2 decimal digits, and only one of them matches, so joining them yields the
                // digits; 0* skips leading zeros.
                xmlText = Regex.Replace(xmlText, @"&#(?:[xX]0*([0-9a-fA-F]{1,6})|0*([0-9]{1,7}));", (m) =>
                {
                    string value = m.Groups[1].Value + m.Groups[2].Value;
                    int charValue;
                    // The pattern allows an x only in the hex form, so its presence selects base
                    // 16.
                    if (m.Value.Contains("x") || m.Value.Contains("X"))
                        charValue = Convert.ToInt32(value, 16);
                    else
                        charValue = Convert.ToInt32(value, 10);

                    bool isInvalid = false;
                    // Tab, line feed and carriage return are the only control codes XML 1.0
                    // allows, and it also excludes FFFE and FFFF.
                    if (charValue < 0x20)
                    {
                        if (charValue != 0x9 && charValue != 0xA && charValue != 0xD)
                            isInvalid = true;
                    }
                    else if (charValue == 0xFFFE || charValue == 0xFFFF)
                    {
                        isInvalid = true;
                    }

                    // A disallowed reference becomes literal text by escaping its ampersand, and
                    // it is rewritten in decimal: "&#x0B;" becomes "&amp;#11;". Allowed references
                    // keep their exact text.
                    return isInvalid ? string.Format("&amp;#{0};", charValue) : m.Value;
                });

                // Second pass, on raw characters. The builder stays null until the first
                // disallowed character, so text without one is returned without copying.
                StringBuilder stringBuilder = null;
                bool addReplacement;
                for (int index = 0; index < xmlText.Length; ++index)
                {
                    char ch = xmlText[index];
                    addReplacement = false;
                    if (ch < ' ')
                    {
                        if (ch != '\t' && ch != '\n' && ch != '\r')
                            addReplacement = true;
                    }
                    else if (ch >= '\uD800' && ch <= '\uDFFF')
                        addReplacement = false;
                    else if (ch == '\uFFFE' || ch == '\uFFFF')
                        addReplacement = true;
                    if (addReplacement)
                    {
                        if (stringBuilder == null)
                            stringBuilder = new StringBuilder(xmlText, 0, index, xmlText.Length);
                        // A disallowed char becomes a numeric character reference. For example,
                        // char 0x01 becomes "&#1;".
                        stringBuilder.AppendFormat("&#{0};", (int)ch);
                    }
                    else if (stringBuilder != null)
                    {
                        stringBuilder.Append(ch);
                    }
                }
                return stringBuilder != null ? stringBuilder.ToString() : xmlText;
            }

            return text;
        }
        static void CleanFile(string inputFile, string outFile, ref string errorMessage)
        {
            using (StreamReader sr = new StreamReader(inputFile))
            {
                using (StreamWriter sw = new StreamWriter(outFile))
                {
                    string line;
                    // Each line is matched on its own. ReadLine drops the line ending and
                    // WriteLine writes Environment.NewLine, so line endings in outFile can differ
                    // from inputFile.
                    while ((line = sr.ReadLine()) != null)
                    {
                        bool str;
                        // References matched by this pattern are deleted outright, whereas
                        // SanitizeInvalidXmlCharacters escapes them.
                        string p = "&#(?:[xX]0*(?:[0-8bBcCeEfF]|1[0-9a-fA-F]|[fF]{3}[eEfF])|0*(?:[0-8]|1[12]|1[4-9]|2[0-9]|3[01]|6553[45]));";
                        string goodString = CleanInvalidXmlChars(line, p, out str);
                        if (str)
                        {
                            // Each changed line adds one message holding the original line.
                            // errorMessage is appended to, never cleared, so the caller's earlier
                            // text is kept.
                            errorMessage = errorMessage + string.Format("ERROR: Not Allowed Character (non-printable character) at Line : {0}{1}{0}", Environment.NewLine, line);
                        }
                        sw.WriteLine(goodString);
                    }
                }
            }
        }
    }
}
