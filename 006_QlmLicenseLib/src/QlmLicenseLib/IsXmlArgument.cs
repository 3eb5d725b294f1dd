using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Linq;
using System.Text.RegularExpressions;


namespace QlmLicenseLib
{
    /// <summary>
    /// Builds a XML argument that can be passed to methods
    /// </summary>
    public class IsXmlArgument
    {
        private XmlTextWriter xml;
        private System.IO.MemoryStream ms;

        /// <summary>
        /// Constructor
        /// </summary>
        public IsXmlArgument()
        {
            ms = new MemoryStream();
            // Passing false leaves out the byte order mark, so the fragment begins with the
            // processing instruction and not with BOM bytes.
            Encoding enc = new UTF8Encoding(false); //No BOM UTF-8
            xml = new XmlTextWriter(ms, enc);
            // The declaration is written as a processing instruction, so the writer does not need
            // WriteStartDocument and the output may hold several top-level elements.
            xml.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
        }
        /// <summary>
        /// This method builds the argument buffer to send to the Add-in
        /// </summary>
        /// <returns>byte[] that can be sended using the RenderAddInCommand</returns>
        public byte[] GetByteFragment()
        {
            // Flushing pushes buffered writer output into the stream before it is read.
            xml.Flush();
            string fragment = GetStringFragment();
            // With throwIfInvalid false, invalid surrogates are replaced during encoding and no
            // exception is thrown.
            UTF8Encoding Utf8NoBomEncoding = new UTF8Encoding(false /*encoderShouldEmitUTF8Identifier*/, false /*throwIfInvalid*/);
            byte[] b = Utf8NoBomEncoding.GetBytes(fragment);

            return b;
        }
        /// <summary>
        /// Builds the fragment argument
        /// </summary>
        /// <returns>string containing the arguments</returns>
        public string GetStringFragment()
        {
            xml.Flush();
            // GetBuffer returns the whole internal array, which can be longer than the data, so
            // decoding stops at ms.Length.
            string fragment = System.Text.Encoding.UTF8.GetString(ms.GetBuffer(), 0, (int)ms.Length);

            return fragment;
        }
        /// <summary>
        /// Add a new element to the current argument
        /// </summary>
        /// <param name="tag">Element Tag</param>
        /// <param name="innerText">Inner Text Value</param>
        public void AddElement(string tag, string innerText)
        {
            this.xml.WriteElementString(tag, innerText);
        }
        /// <summary>
        /// Use this method to create a more complex element.
        /// </summary>
        /// <param name="tag">Element tag</param>
        /// <example>
        /// AddFullElement(MicrosoftOutlook.Tags.TYPEOFCONTACT);
        ///<b>
        ///<ol>
        ///<li>AddElement(MicrosoftOutlook.Tags.GENERALINFO);</li>
        ///<li>AddElement(MicrosoftOutlook.Tags.FIRSTNAME, this.textBoxFirstName.Text);</li>
        ///<li>AddElement(MicrosoftOutlook.Tags.LASTNAME, this.textBoxLastName.Text);</li>
        ///<li>EndFullElement();</li>
        ///<li>AddFullElement(MicrosoftOutlook.Tags.PROFESSIONAL);</li>
        ///<li>AddElement(MicrosoftOutlook.Tags.COMPANYNAME, this.textBoxCompany.Text);</li>
        ///<li>EndFullElement();</li>
        ///<li>AddElement(MicrosoftOutlook.Tags.USERDATA, this.textBoxUserData.Text);</li>
        ///<li>AddElement(MicrosoftOutlook.Tags.OPENITEMFIREEVENT, this.textBoxAfter.Text);</li>
        ///<li>AddElement(MicrosoftOutlook.Tags.NEWFULLNAME, this.textBoxTypeof.Text);</li>
        ///<li>EndFullElement();</li>
        ///<b>
        /// </example>
        public void AddFullElement(string tag)
        {
            this.xml.WriteStartElement(tag);
        }
        /// <summary>
        /// Close an element started with <seealso cref="AddFullElement"/>
        /// </summary>
        public void EndFullElement()
        {
            this.xml.WriteFullEndElement();
        }
        /// <summary>
        /// Add attributes to a given element
        /// </summary>
        /// <param name="attribute">Attribute to add</param>
        /// <param name="val">Attribute value</param>
        public void AddAttribute(string attribute, string val)
        {
            this.xml.WriteAttributeString(attribute, val);
        }
        /// <summary>
        /// Add attributes to a given element
        /// </summary>
        /// <param name="attribute">Attribute to add</param>
        /// <param name="val">Attribute value</param>
        public void AddAttribute(string attribute, object val)
        {
            // A null value writes no attribute at all, not an empty one.
            if (val != null)
                this.xml.WriteAttributeString(attribute, val.ToString());
        }

        /// <summary>
        /// Parse a fragment and retrieve the content as an Hashtable collection
        /// </summary>
        /// <param name="fragment">fragment as string</param>
        /// <returns>Hashtable collection where Key will equal the attribute name and Value the attribute value</returns>
        public static Hashtable Load(string fragment)
        {
            Hashtable ht = new Hashtable();
            try
            {
                XmlDocument xd = new XmlDocument();
                // A null resolver means external DTDs and entities are never fetched while
                // parsing.
                xd.XmlResolver = null;
                xd.LoadXml(fragment);

                // Only the top-level siblings are visited, so attributes of nested elements are
                // ignored.
                XmlNode xn = xd.FirstChild;
                while (xn != null)
                {
                    try
                    {
                        if (xn.Attributes != null)
                        {
                            foreach (XmlAttribute attr in xn.Attributes)
                            {
                                // Hashtable.Add throws on a repeated name; the inner catch then
                                // skips the rest of that node's attributes, and the first value
                                // wins.
                                ht.Add(attr.Name, attr.Value);
                            }
                        }
                    }
                    catch { }
                    xn = xn.NextSibling;
                }
            }
            catch
            {
            }

            return ht;
        }

        private static XmlDocument CreateDocument()
        {
            var doc = new XmlDocument();
            var xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
            doc.AppendChild(xmldecl);
            var root = doc.CreateElement("NewDataSet");
            doc.AppendChild(root);
            return doc;
        }
        private static XmlDocument CreateDocumentV1()
        {
            var doc = new XmlDocument();
            var root = doc.CreateElement("DataSet");
            doc.AppendChild(root);
            return doc;
        }
        /// <summary>
        /// split xml file
        /// </summary>
        /// <param name="inputFile">xml input file</param>
        /// <param name="xmlTag">Tag where to split</param>
        /// <param name="chunkSize">Chunk size</param>
        /// <param name="errorMessage">Error message to return</param>
        /// <returns>List of splitted files</returns>
        public static List<string> SplitXmlFile(string inputFile, string xmlTag, int chunkSize, ref string errorMessage)
        {
            errorMessage = string.Empty;
            List<string> fragmentsFile = new List<string>();
            XmlReaderSettings xrs = new XmlReaderSettings
            {
                CheckCharacters = false
            };
            using (FileStream inputStream = File.OpenRead(inputFile))
            using (XmlReader reader = XmlReader.Create(inputStream,xrs))
            {
                int fileIndex = 1;
                int count = 0;

                XmlDocument outputDoc = CreateDocument();
                XmlNode schemaNode = null;
                XmlNode data = null;
                
                bool readAnotherNode = false;
                bool read = false;
                while (true)
                {
                    // ReadNode has already moved the reader past the schema, so the next node is
                    // handled without another Read, which would skip it.
                    if (readAnotherNode)
                        readAnotherNode = false;
                    else
                        read = reader.Read();

                    if (!read)
                        break;
                    
                    // Each element named xmlTag is counted as one item, even when loading it fails
                    // and nothing is appended.
                    if (reader.IsStartElement() && reader.Name == xmlTag)
                    {
                        XmlDocument tempDoc = new XmlDocument();

                        XmlNode importedNode = null;
                        try
                        {
                            importedNode = LoadSingleNode(reader);
                        }
                        catch (Exception ex) { errorMessage += ex.Message; }

                        if (importedNode != null)
                        {
                            XmlNode imported = outputDoc.ImportNode(importedNode, true);
                            // The schema and the data container are added only when the first item
                            // of a chunk arrives, so each output file gets its own copy of the
                            // schema.
                            if (data == null)
                            {

                                if (schemaNode != null)
                                {
                                    XmlNode importedSchema = outputDoc.ImportNode(schemaNode, true);
                                    outputDoc.DocumentElement!.AppendChild(importedSchema);
                                }
                                data = outputDoc.CreateElement("NewDataSet");
                                data = outputDoc.DocumentElement.AppendChild(data);
                            }
                            data.AppendChild(imported);
                        }

                        count++;
                        // With 250 items and chunkSize 100, files 1 and 2 hold 100 items each and
                        // file 3 holds the remaining 50.
                        if (count == chunkSize)
                        {
                            string outfile = IsUtils.LicenseUtils.InsertIndexBeforeExtension(inputFile, fileIndex);
                            outputDoc.Save(outfile);

                            fragmentsFile.Add(outfile);

                            fileIndex++;
                            count = 0;

                            data = null;
                            // A fresh document is started for each chunk so that nodes from the
                            // saved file are not carried over.
                            outputDoc = CreateDocument();
                        }
                    }
                    else
                    {
                        // Only the first xs:schema found is kept and copied into every chunk.
                        if (schemaNode == null && reader.NodeType == XmlNodeType.Element && (reader.Name == "xs:schema"))
                        {
                            XmlDocument tempDoc = new XmlDocument();
                            schemaNode = tempDoc.ReadNode(reader);
                            readAnotherNode = true;
                        }
                    }
                }

                // Writes the last, partial chunk; if the item count divides evenly, no empty file
                // is written.
                if (count > 0)
                {
                    string outfile = IsUtils.LicenseUtils.InsertIndexBeforeExtension(inputFile, fileIndex);
                    outputDoc.Save(outfile);

                    fragmentsFile.Add(outfile);
                }
            }
            return fragmentsFile;
        }

        private static XmlNode LoadSingleNode(XmlReader reader)
        {
            XmlDocument temp = new XmlDocument();
            XmlNode node = temp.CreateElement(reader.Name);

            // Attributes are copied by hand because ReadSubtree gives only the content, and here
            // the element is rebuilt by name alone.
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    XmlAttribute myAttribute =
                    temp.CreateAttribute(reader.Name);
                    myAttribute.Value = reader.Value;

                    node.Attributes.Append(myAttribute);
                }

                // The reader goes back to the element node so that ReadSubtree starts at the
                // element and not at its last attribute.
                reader.MoveToElement();
            }

            using (XmlReader existingvarsSubtree = reader.ReadSubtree())
            {
                existingvarsSubtree.Read();
                XmlNode bufferNode = temp.ReadNode(existingvarsSubtree);

                if (bufferNode != null)
                {
                    // Only the inner content is taken, because the rebuilt node already holds the
                    // element name and its attributes.
                    node.InnerXml = bufferNode.InnerXml;
                }
            }

            return node;
        }

        /// <summary>
        /// chunk XmlDocument
        /// </summary>
        /// <param name="largeXml"></param>
        /// <param name="chunkSize"></param>
        /// <param name="rootNode"></param>
        /// <param name="itemNode"></param>
        /// <returns>List of XmlFile</returns>
        public static List<XmlDocument> ChunkXml(XmlDocument largeXml, int chunkSize, string rootNode, string itemNode)
        {
            List<XmlDocument> result = new List<XmlDocument>();
            // The total comes from the same path that paging uses, so the loop makes ceil(total /
            // chunkSize) documents; for example, 7 items with chunkSize 3 give 3 documents.
            int totalNodes = largeXml.SelectNodes($"//{rootNode}/{itemNode}")!.Count;

            int i = 0;

            XmlDocument dataToReturn = null;
            XmlElement elem = null;
            XmlNodeList list = null;

            while (i < totalNodes)
            {
                dataToReturn = new XmlDocument();
                elem = dataToReturn.CreateElement(rootNode);
                dataToReturn.AppendChild(elem);

                // XPath positions start at 1, so the window (i, i + chunkSize] picks items i+1
                // through i+chunkSize.
                list = largeXml.SelectNodes(String.Format("(//{0}/{1})[position() > {2} and position() <= {3}]",
                                                          rootNode, itemNode,
                                                          i, i + chunkSize));
                // chunkSize must be positive, or i never grows and the loop does not end.
                i += chunkSize;

                XmlNode import = null;
                foreach (XmlNode node in list)
                {
                    import = dataToReturn.ImportNode(node, true);
                    elem.AppendChild(import);
                }

                result.Add(dataToReturn);
            }

            return result;
        } 

        /// <summary>
        /// Sanitize a string containing XML by replacing XML-invalid characters with string alternatives
        /// </summary>
        /// <param name="text">XML text containing invalid chars</param>
        /// <param name="pattern">Regex pattern to remove entities</param>
        /// <param name="isChanged"></param>
        /// <returns></returns>
        public static string CleanInvalidXmlChars(string text, string pattern, out bool isChanged)
        {
            // From xml spec valid chars: 
            // #x9 | #xA | #xD | [#x20-#xD7FF] | [#xE000-#xFFFD] | [#x10000-#x10FFFF]     
            // any Unicode character, excluding the surrogate blocks, FFFE, and FFFF. 
          var flagTemplated =false;
          isChanged=false;
          
          // A null or empty pattern returns the text unchanged, and isChanged stays false.
          if(string.IsNullOrEmpty(pattern))
            return text;
          
          string sanitized = Regex.Replace(text, pattern,
                                match => {
                                    // The flag is set from inside the evaluator, so isChanged is
                                    // true only when at least one match was removed.
                                    flagTemplated = true;
                                    return "";            
                                });
          isChanged = flagTemplated;
          return sanitized;
        }
        /// <summary>
        ///Remove all invalid XML characters from text
        /// </summary>
        /// <param name="xmlText">XML text</param>
        /// <returns>
        /// Sanitizes the invalid character replacing it with the string representation in hexadecimal .
        /// </returns>
        public static string SanitizeInvalidXmlCharacters(string xmlText)
        {
            if (string.IsNullOrEmpty(xmlText))
                return xmlText;

            // The first pass handles character references; the second pass handles raw characters.
            string step1 = Regex.Replace(xmlText, "&#[xX]?([0-9a-fA-F]+);", match =>
            {
                string hex = match.Groups[1].Value;
                // The base is chosen by the presence of an x, so "&#31;" is read as decimal 31 and
                // "&#x1F;" as hex 31. A reference that does not parse, such as "&#1A;", is kept.
                int code;
                bool parsed = match.Value.Contains("x") || match.Value.Contains("X") ?
                    int.TryParse(hex, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out code) :
                    int.TryParse(hex, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out code);
                if (!parsed)
                    return match.Value;

                bool isInvalid = false;

                if (code < 0x20)
                {
                    if (code != 0x09 && code != 0x0A && code != 0x0D)
                        isInvalid = true;
                }
                else if (code == 0xFFFE || code == 0xFFFF)
                {
                    isInvalid = true;
                }

                // A reference such as "&#x1F;" becomes "[0x1F]"; a valid reference is kept exactly
                // as written.
                return isInvalid ? $"[0x{code:X2}]" : match.Value;
            });

            StringBuilder? builder = null;

            for (int i = 0; i < step1.Length; i++)
            {
                char c = step1[i];
                bool isInvalid = false;

                if (c < 0x20)
                {
                    if (c != 0x09 && c != 0x0A && c != 0x0D)
                        isInvalid = true;
                }
                else if (c >= 0xD800 && c <= 0xDFFF)
                {
                    isInvalid = false;
                }
                else if (c == 0xFFFE || c == 0xFFFF)
                {
                    isInvalid = true;
                }

                if (isInvalid)
                {
                    // The builder is created only at the first invalid char, copying the prefix
                    // before it, so clean text is returned without allocation.
                    if (builder == null)
                        builder = new StringBuilder(step1.Substring(0, i));

                    builder.AppendFormat("[0x{0:X2}]", (int)c);
                }
                else
                {
                    builder?.Append(c);
                }
            }

            // When no invalid char was found, the output of the first pass is returned as it is.
            return builder?.ToString() ?? step1;
        }

        private static void RemoveBadChararcter(string a, string b, ref string outputErrorMessage)
        {
            using (var reader = new StreamReader(a))
            using (var writer = new StreamWriter(b))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var regEx = "&#x1F;";
                    // Each line is cleaned on its own, so a pattern cannot match across line
                    // breaks.
                    var cleanXml = CleanInvalidXmlChars(line, regEx,out bool isChanged);
                    if (isChanged)
                        outputErrorMessage+=string.Format("{0}Removed invalid character from line: {1}", Environment.NewLine, line);
                    
                    writer.WriteLine(cleanXml);
                }
            }
        }
    }
}
