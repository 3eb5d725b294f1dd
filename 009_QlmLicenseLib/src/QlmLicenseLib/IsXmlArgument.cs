using System;
using System.Xml;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.XPath;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using System.IO.Compression;
using System.Collections.Generic;
using System.Xml.Schema;
using QlmUtils;

namespace QlmLicenseLib
{
    /// <summary>
    /// This class allows a user to easily place a snippet of valid XML into an existing string or file.
    /// </summary>
    public class IsXmlArgument
    {
        private XmlTextWriter _writer;
        private MemoryStream _stream;

        /// <summary>
        /// Initialize an IsXmlArgument object with a fragment of an XML stream.
        /// </summary>
        public IsXmlArgument()
        {
            _stream = new MemoryStream();
            // No byte order mark is emitted, so the fragment bytes begin directly with the
            // declaration text.
            System.Text.Encoding encoding = new UTF8Encoding(false);
            _writer = new XmlTextWriter(_stream, encoding);

            // The declaration is written as a processing instruction so it is the first node of
            // every fragment, ahead of any element added later.
            _writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
        }

        /// <summary>
        /// Returns the current fragment as a byte array.
        /// </summary>
        /// <returns>byte array representing the XML fragment</returns>
        public byte[] GetByteFragment()
        {
            // Pending writer output must reach the stream before it is read, or the last element
            // or attribute can be missing.
            _writer.Flush();

            string fragment = GetStringFragment();
            // Decoding to a string and encoding back yields UTF-8 bytes without a byte order mark;
            // invalid surrogates are replaced rather than raising an error.
            return new System.Text.UTF8Encoding(false, false).GetBytes(fragment);
        }

        /// <summary>
        /// Returns structured XML as a string
        /// </summary>
        /// <returns>XML fragement string</returns>
        public string GetStringFragment()
        {
            _writer.Flush();

            // GetBuffer returns the whole backing array, which can be longer than the data
            // written, so only the first Length bytes are decoded.
            return System.Text.Encoding.UTF8.GetString(_stream.GetBuffer(), 0, (int)_stream.Length);
        }

        /// <summary>
        /// Adds an XML element to the fragment
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="innerText"></param>
        public void AddElement(string tag,
            string innerText)
        {
            _writer.WriteElementString(tag, innerText);
        }

        /// <summary>
        /// Adds an XML element to the fragment
        /// </summary>
        /// <param name="tag">element tag</param>
        public void AddFullElement(string tag)
        {
            _writer.WriteStartElement(tag);
        }

        /// <summary>
        /// Ends an element, adds full ending tag
        /// </summary>
        public void EndFullElement()
        {
            _writer.WriteFullEndElement();
        }

        /// <summary>
        /// Adds an XML attribute to the fragment
        /// </summary>
        /// <param name="attribute">Name of attribute</param>
        /// <param name="val">String value of attribute</param>
        public void AddAttribute(string attribute, string val)
        {
            _writer.WriteAttributeString(attribute, val);
        }

        /// <summary>
        /// Adds an XML attribute to the fragment
        /// </summary>
        /// <param name="attribute">Name of attribute</param>
        /// <param name="val">General object. Cannot be null.</param>
        public void AddAttribute(string attribute, object val)
        {
            // A null value writes no attribute at all, so the name is absent from the fragment
            // rather than present with an empty value.
            if (val != null) _writer.WriteAttributeString(attribute, val.ToString());
        }

        /// <summary>
        /// Parses an XML fragment into a hash table
        /// </summary>
        /// <param name="fragment">XML fragment</param>
        /// <returns>Hash table of XML attributes</returns>
        public static Hashtable Load(string fragment)
        {
            Hashtable ht = new Hashtable();

            try
            {
                XmlDocument doc = new XmlDocument();
                // No external resolver is used, so DTDs or entities that point elsewhere are not
                // fetched while parsing.
                doc.XmlResolver = null;

                doc.LoadXml(fragment);

                // Only top-level nodes are walked, so attributes on nested elements are never
                // collected. The declaration node has no attribute collection and is passed over.
                for (var node = doc.FirstChild;
                   node != null;
                   node = node.NextSibling)
                {
                    try
                    {
                        if (node.Attributes != null)
                        {
                            foreach (XmlAttribute attrib in node.Attributes)
                            {
                                // Hashtable.Add throws on a repeated name; the inner catch then
                                // drops that attribute and any that follow on the same node, while
                                // earlier entries stay.
                                ht.Add(attrib.Name, attrib.Value);
                            }
                        }
                    }
                    catch { }
                }
            }
            catch { }

            return ht;
        }

        #region splitting xml file

        private static XmlDocument CreateNewDocument()
        {
            XmlDocument chunkDoc = new XmlDocument();
            XmlDeclaration xmldecl;
            xmldecl = chunkDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            // The declaration must come before the root element, because an XmlDocument allows
            // only one document element and nothing can precede the declaration.
            chunkDoc.AppendChild(xmldecl);

            var dataSetElement = chunkDoc.CreateElement("NewDataSet");
            chunkDoc.AppendChild(dataSetElement);

            return chunkDoc;
        }

        private static XmlDocument CreateBlankDocument()
        {
            XmlDocument chunkDoc = new XmlDocument();

            var dataSetElement = chunkDoc.CreateElement("DataSet");
            chunkDoc.AppendChild(dataSetElement);

            return chunkDoc;
        }

        /// <summary>
        /// Split tables from QLM XML file into chunks.
        /// If a chunk size is 100, then the chunk file will include the default schema
        /// and 100 tables as well.
        /// </summary>
        /// <param name="inputFile">XML file to split</param>
        /// <param name="xmlTag">Tags that are looked for starting the chunk</param>
        /// <param name="chunkSize">Size of the feed limited by number of tables</param>
        /// <returns>List of file(s) that were chunked XML</returns>
        public static List<string> SplitXmlFile(
            string inputFile,
            string xmlTag,
            int chunkSize,
            ref string errorMessage)
        {
            errorMessage = String.Empty;
            var lstChunkFiles = new List<string>();

            XmlReaderSettings settings = new XmlReaderSettings();
            // Character checking is off so input holding characters that XML disallows can still
            // be read and split.
            settings.CheckCharacters = false;

            using (XmlReader reader = XmlReader.Create(inputFile, settings))
            {
                int fileNumber = 1;
                int chunkCursor = 0;
                XmlDocument chunkDoc = CreateNewDocument();
                XmlNode schemaNode = null;
                XmlNode dataSetNode = null;
                // After ReadNode the reader already stands on the node after the schema. Calling
                // Read again would skip that node, which could be the first table.
                bool skipRead = false;
                bool readSuccess = false;

                while (true)
                {
                    if (skipRead) skipRead = false;
                    else readSuccess = reader.Read();
                    if (readSuccess == false) break;

                    if (reader.IsStartElement() && reader.Name == xmlTag)//start of the table
                    {
                        var xd = new XmlDocument();
                        XmlNode xmlTable = null;
                        try
                        {
                            xmlTable = ReadTable(reader);
                        }
                        catch(Exception e)
                        {
                            // A table that fails to parse adds its message and is left out, but it
                            // still counts toward chunkSize below.
                            errorMessage += e.Message;
                        }
                        
                        if (xmlTable != null)
                        {
                            //NewDataSet
                            XmlNode newNodeToAdd = chunkDoc.ImportNode(xmlTable, true);

                            // The schema and the inner NewDataSet element are added only when the
                            // first table of a chunk arrives. A chunk therefore looks like
                            // NewDataSet/xs:schema followed by NewDataSet/NewDataSet holding the
                            // tables.
                            if (dataSetNode == null)
                            {
                                if (schemaNode != null)
                                {
                                    XmlNode newSchemaNode = chunkDoc.ImportNode(schemaNode, true);
                                    chunkDoc.DocumentElement.AppendChild(newSchemaNode);
                                }
  
                                var node = chunkDoc.CreateElement("NewDataSet");
                                dataSetNode = chunkDoc.DocumentElement.AppendChild(node);
                            }

                            dataSetNode.AppendChild(newNodeToAdd);
                        }

                        //start a new chunked file
                        chunkCursor++;
                        if (chunkCursor == chunkSize)
                        {
                            string postFileName = 
                                LicenseUtils.InsertIndexBeforeExtension(inputFile, fileNumber);

                            chunkDoc.Save(postFileName);
                            lstChunkFiles.Add(postFileName);

                            fileNumber++;
                            chunkCursor = 0;
                            // Resetting dataSetNode makes the next chunk copy the schema again and
                            // create its own inner NewDataSet.
                            dataSetNode = null;
                            chunkDoc = CreateNewDocument();
                        }
                    }
                    else
                    {
                        // Only the first xs:schema found outside a table is captured. The same
                        // schema is then copied into every later chunk.
                        if (schemaNode == null)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                if (reader.Name == "xs:schema")
                                {
                                    schemaNode = new XmlDocument().ReadNode(reader);
                                    skipRead = true;
                                }
                            }
                        }
                    }
                } //end while loop

                // The remaining tables fewer than chunkSize go to a final file. With zero tables,
                // no file is written and the list is empty.
                if (chunkCursor > 0)
                {
                    string postFileName = 
                        LicenseUtils.InsertIndexBeforeExtension(inputFile, fileNumber);
                    chunkDoc.Save(postFileName);
                    lstChunkFiles.Add(postFileName);
                }
            } //end using

            return lstChunkFiles;
        }

        /// <summary>
        /// Reads in one full xml table from a reader and returns the value as an xml node
        /// </summary>
        /// <param name="reader">Current xml reader.</param>
        /// <returns>node representing an xml table or null</returns>
        private static XmlNode ReadTable(XmlReader reader)
        {
            var doc = new XmlDocument();

            // The element is rebuilt in a fresh document with its attributes copied first, because
            // ReadSubtree below is used for its content only.
            var xmlDocNode = doc.CreateElement(reader.Name);
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    XmlAttribute att = doc.CreateAttribute(reader.Name);
                    att.Value = reader.Value;
                    xmlDocNode.Attributes.Append(att);
                }

                // The reader has to be back on the element before ReadSubtree; from an attribute,
                // the subtree would not cover the table.
                reader.MoveToElement();  // go back to original position
            }

            // Disposing the subtree reader leaves the outer reader on the table's end tag, so the
            // caller's next Read moves past the whole table.
            using (var bodyReader = reader.ReadSubtree())
            {
                bodyReader.Read();
                var node = doc.ReadNode(bodyReader);

                if (node != null)
                {
                    xmlDocNode.InnerXml = node.InnerXml;
                }
            }

            return xmlDocNode;
        }

        /// <summary>
        /// Break a large xml document into many
        /// </summary>
        /// <param name="largeXml">Large xml document to split into many</param>
        /// <param name="chunkSize">Even # of elements per new xml document</param>
        /// <param name="rootNode">The single root node of the xml document i.e. TestPlanRun</param>
        /// <param name="itemNode">The item node that should be chunked i.e. TestPlanRun/Item</param>
        /// <returns></returns>
        public static List<XmlDocument> ChunkXml(
            XmlDocument largeXml,
            int chunkSize,
            string rootNode,
            string itemNode)
        {
            var results = new List<XmlDocument>();

            // Items are counted only where itemNode is a direct child of rootNode, at any depth
            // within the document.
            int itemCount = largeXml.SelectNodes(string.Format("//{0}/{1}", rootNode, itemNode)).Count;

            int chunkCount = 0;

            var xmlDoc = default(XmlDocument);
            var xmlDocRootNode = default(XmlElement);

            // With no matching items the loop never runs and an empty list is returned.
            while (chunkCount < itemCount)
            {
                xmlDoc = new XmlDocument();
                xmlDocRootNode = xmlDoc.CreateElement(rootNode);
                xmlDoc.AppendChild(xmlDocRootNode);

                // XPath position() is 1-based. With chunkSize 3, the first pass takes items 1 to 3
                // (position > 0 and <= 3) and the second takes 4 to 6. The last chunk may be
                // shorter.
                XmlNodeList items = largeXml.SelectNodes(string.Format("//{0}/{1}[position() > {2} and position() <= {3}]", rootNode, itemNode, chunkCount, chunkCount + chunkSize));
                chunkCount = chunkCount + chunkSize;

                XmlNode importNode = null;
                foreach (XmlNode item in items)
                {
                    // Nodes must be imported because a node from one XmlDocument cannot be
                    // appended to another.
                    importNode = xmlDoc.ImportNode(item, true);
                    xmlDocRootNode.AppendChild(importNode);
                }
                results.Add(xmlDoc);
            }
            return results;
        }

        /// <summary>
        /// Remove characters (matching regex pattern) that are invalid in an XML document
        /// </summary>
        /// <param name="text">Text to remove illegal XML characters from</param>
        /// <param name="isChanged">Indicates if the string was modified (if characters were removed) for true, otherwise false</param>
        /// <param name="pattern">Regex pattern that matches characters to remove
        /// Example 1: Remove invalid UTF-16 characters
        ///           <![CDATA[string pattern = @"&#x(d[0-8a-eA-E9]|[0-8bB]|1[9F]);"]]>
        ///Example 2: Remove a specific character, in this case F
        ///           string pattern = "&#xF;"</param>
        /// <returns></returns>
        public static string CleanInvalidXmlChars(string text, string pattern, out bool isChanged)
        {
            isChanged = false;
            // A null or empty pattern returns the text unchanged, with isChanged left false.
            if (string.IsNullOrEmpty(pattern)) return text;
            bool isNonConvertible = false;
            MatchEvaluator replacementEvaluator =
                delegate (Match m)
                {
                    // The flag is set for every match, including zero-length ones, even when the
                    // text is unchanged.
                    isNonConvertible = true;
                    return "";
                };

            string validatedText = Regex.Replace(text, pattern, replacementEvaluator);
            isChanged = isNonConvertible;
            return validatedText;
        }

        private static MatchEvaluator replaceInvalidCharacterReferencesEvaluator =
            delegate (Match match)
            {
                // Group 1 holds only the digits. An x in the match selects base 16, so "&#x1F;"
                // gives 31 and "&#65;" gives 65.
                var effectiveValue = match.Groups[1].Value;
                int valueDecimal;
                try
                {
                    if (match.Value.Contains("x") || match.Value.Contains("X"))
                    {
                        valueDecimal = Convert.ToInt32(effectiveValue, 16);
                    }
                    else
                    {
                        valueDecimal = Convert.ToInt32(effectiveValue, 10);
                    }
                }
                catch (FormatException)
                {
                    return match.Value;
                }
                catch (OverflowException)
                {
                    return match.Value;
                }

                var invalidCharacter = false;
                if (valueDecimal < 32)
                {
                    // Control characters outside tab (9), LF (10), and CR (13)
                    if ((valueDecimal != 0x9) && (valueDecimal != 0xA) && (valueDecimal != 0xD))
                        invalidCharacter = true;
                }
                // 0xFFFE and 0xFFFF are Unicode non-characters
                else if ((valueDecimal == 0xFFFE) || (valueDecimal == 0xFFFF))
                {
                    invalidCharacter = true;
                }
                if (invalidCharacter)
                {
                    // A disallowed reference is turned into readable text instead of being
                    // dropped. "&#x1F;" becomes "[0x1F]", and 0xFFFE becomes "[0xFFFE]".
                    return string.Format("[0x{0:X2}]", valueDecimal);
                }
                // Allowed references are returned as they were written.
                return match.Value;
            };

        /// <summary>
        /// Remove characters that are invalid in an XML document
        /// </summary>
        /// <param name="xmlText"></param>
        /// <returns></returns>
        public static string SanitizeInvalidXmlCharacters(string xmlText)
        {
            // Null and empty input are returned unchanged, so a null is not turned into an empty
            // string.
            if (string.IsNullOrEmpty(xmlText))
            {
                return xmlText;
            }

            // Eliminate all numeric references that are invalid XML
            var sanitizedText = Regex.Replace(xmlText, "&#[xX]?([0-9a-fA-F]+);", replaceInvalidCharacterReferencesEvaluator);

            // Eliminate all invalid (UTF-16) characters
            StringBuilder validatedString = null;
            for (var i = 0; i < sanitizedText.Length; i++)
            {
                char currentCharacter = sanitizedText[i];
                bool isInvalidCharacter = false;
                if (currentCharacter < 0x20)
                {
                    // Control characters outside tab (0x9), LF (0xA), and CR (0xD) are not allowed
                    if ((currentCharacter != 0x9) && (currentCharacter != 0xA) && (currentCharacter != 0xD))
                        isInvalidCharacter = true;
                }
                // Surrogate characters are kept
                else if ((currentCharacter >= 0xD800) && (currentCharacter <= 0xDFFF))
                {
                    // Surrogate halves are kept so that characters outside the Basic Multilingual
                    // Plane, stored as pairs, survive unchanged.
                    isInvalidCharacter = false;
                }
                // 0xFFFE and 0xFFFF are Unicode non-characters
                else if ((currentCharacter == 0xFFFE) || (currentCharacter == 0xFFFF))
                {
                    isInvalidCharacter = true;
                }
                if (isInvalidCharacter)
                {
                    if (validatedString == null)
                    {
                        // The builder is created only at the first invalid character and is seeded
                        // with the valid text before it. Text that needs no change is returned as
                        // the same string without copying.
                        validatedString = new StringBuilder(sanitizedText.Substring(0, i));
                    }
                    validatedString.AppendFormat("[0x{0:X2}]", (int)currentCharacter);
                } // Append any characters that have already been validated
                else
                {
                    if (validatedString != null)
                    {
                        validatedString.Append(currentCharacter);
                    }
                }

            }
            return validatedString == null ? sanitizedText : validatedString.ToString();
        }

        /// <summary>
        /// Another way to load the xml to text file
        /// </summary>
        /// <param name="sourceFile"></param>
        /// <param name="outputFile"></param>
        /// <param name="errorMessage"></param>
        private static void LoadCleanXMLStreamText(string sourceFile, string outputFile, ref string errorMessage)

        {
            using (var reader = new StreamReader(sourceFile))
            using (var writer = new StreamWriter(outputFile))
            {
                string readLineStr;
                // ReadLine removes line endings and WriteLine adds Environment.NewLine, so the
                // original line breaks are not kept byte for byte.
                while ((readLineStr = reader.ReadLine()) != null)
                {
                    bool isCharChanged;
                    // Only the literal reference "&#x1F;" is removed here; no other character or
                    // reference is touched.
                    string pattern = @"&#x1F;";
                    string assignedValue = CleanInvalidXmlChars(readLineStr, pattern, out isCharChanged);
                    if (isCharChanged)
                        errorMessage = errorMessage + String.Format(@"{0}Removed invalid character from line: {1}", 
                                                         Environment.NewLine, readLineStr);

                    writer.WriteLine(assignedValue);
                }
            }
         }

        #endregion
    }
}
