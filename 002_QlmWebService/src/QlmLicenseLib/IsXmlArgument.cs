using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace QlmLicenseLib
{
    /// <summary>
    /// Helper class to build XML requests with ease.
    /// </summary>
    public class IsXmlArgument
    {
        private XmlTextWriter msw = null;

        private MemoryStream msx = null;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public IsXmlArgument()
        {
            msx = new MemoryStream();
            System.Text.Encoding encoding = new System.Text.UTF8Encoding(false);

            msw = new System.Xml.XmlTextWriter(msx, encoding);

            // The XML declaration is written at once, so every fragment returned starts with it.
            msw.WriteStartDocument();
        }

        /// <summary>
        /// Get the XML string generated.
        /// </summary>
        /// <returns></returns>
        public byte[] GetByteFragment()
        {
            msw.Flush();

            String s = this.GetStringFragment();

            return Encoding.UTF8.GetBytes(s);
        }

        /// <summary>
        /// Get the XML string generated.
        /// </summary>
        /// <returns></returns>
        public string GetStringFragment()
        {
            msw.Flush();

            // Position marks the end of the written data. GetBuffer can hold unused capacity
            // beyond that point, so it must not be decoded whole.
            return Encoding.UTF8.GetString(msx.GetBuffer(), 0, (int)msx.Position);
        }
        /// <summary>
        /// Add a (tag, text) pair.
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="innerText"></param>
        public void AddElement(string tag, string innerText)
        {
            msw.WriteElementString(tag, innerText);
        }

        /// <summary>
        /// Add only a tag.
        /// </summary>
        /// <param name="tag"></param>
        public void AddFullElement(string tag)
        {
            msw.WriteStartElement(tag);
        }

        /// <summary>
        /// End the panding Full Element.
        /// </summary>
        public void EndFullElement()
        {
            msw.WriteEndElement();
        }

        /// <summary>
        /// Only works with AddFullElement, add an atribute insederof the element.
        /// </summary>
        /// <param name="attribute"></param>
        /// <param name="val"></param>
        public void AddAttribute(string attribute, string val)
        {
            msw.WriteAttributeString(attribute, val);
        }

        /// <summary>
        /// A null value writes no attribute at all, rather than an empty one.
        /// </summary>
        public void AddAttribute(string attribute, object val)
        {
            if (val != null)
            {
                msw.WriteAttributeString(attribute, val.ToString());
            }
        }

        /// <summary>
        /// Validates the xml string and if valid loads it into an Hashtable.
        /// The elements are the keys and the inner text the values. If there 
        /// is no inner text the value is set to empty string.
        /// </summary>
        /// <param name="fragment">The fragment to be loaded.</param>
        /// <returns>A hashtable containing the fragments and its values.</returns>
        public static Hashtable Load(string fragment)
        {
            Hashtable ht = new Hashtable();

            try
            {
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.LoadXml(fragment);

                // Starting from FirstChild, the loop walks the document's top-level nodes. Only
                // attributes of those nodes are collected, so the result holds the root element's
                // attributes and nothing from child elements or inner text.
                XmlNode root = xd.FirstChild;
                while (root != null)
                {
                    try
                    {
                        if (root.Attributes != null)
                        {
                            foreach (XmlAttribute att in root.Attributes)
                            {
                                // A duplicate attribute name makes Hashtable.Add throw. The inner
                                // catch then drops any attributes of that node that were not yet
                                // added.
                                ht.Add(att.Name, att.Value);
                            }
                        }
                    }
                    catch
                    {
                    }

                    root = root.NextSibling;
                }

            }
            catch
            {
            }

            return ht;
        }

        private static XmlDocument GetNewDocument()
        {
            XmlDocument xmldoc = new XmlDocument();
            XmlDeclaration xmldecl = xmldoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            xmldoc.AppendChild(xmldecl);
            XmlElement root = xmldoc.CreateElement("Organizations");
            xmldoc.AppendChild(root);

            return xmldoc;
        }

        private static XmlDocument GetMinimalNewDocument()
        {
            XmlDocument xmldoc = new XmlDocument();
            XmlElement root = xmldoc.CreateElement("Organizations");
            xmldoc.AppendChild(root);

            return xmldoc;
        }

        /// <summary>
        /// Splits a large xml file (generated by QlmLicensePdf or TrialSoftware Oubound plugins) into smaller files based on a
        /// number of nodes (organizations or computers) specified .
        /// Splitted files are useful when DataServices Call methods have to be used to import or upload the batch data due to
        /// the limitation imposed by ApplicationServices (currently maximum 100 nodes per call).
        /// </summary>
        /// <param name="inputFile">The large xml file.</param>
        /// <param name="xmlTag">The item node: "Organization" or "Computer"</param>
        /// <param name="chunkSize">The maximum number of item nodes per file.</param>
        /// <param name="errorMessage">Any embeded error message</param>
        /// <returns></returns>
        public static List<string> SplitXmlFile(string inputFile, string xmlTag, int chunkSize, ref string errorMessage)
        {
            List<string> result = new();
            errorMessage = string.Empty;

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = false;


            int count = 0;

            XmlDocument xmldoc = GetNewDocument();
            XmlNode installsNode = null;
            XmlNode node = null;
            XmlNode newNode = null;

            using (XmlReader reader = XmlReader.Create(inputFile, settings))
            {
                int docCounter = 1;

                bool done = false;
                bool read = false;
                while (true)
                {
                    if (done)
                    {
                        done = false;
                    }
                    else
                    {
                        // Unless the previous pass set done, advance the reader. When ReadNode
                        // consumed Installs, the reader already sits on the next node, so calling
                        // Read here would skip that node.
                        read = reader.Read();
                    }

                    if (read == false)
                    {
                        break;
                    }


                    if (reader.IsStartElement() && reader.Name.Equals(xmlTag))
                    {
                        //Get the sibling node
                        XmlNode siblingNode = null;

                        try
                        {
                            siblingNode = GetNewNode(reader);
                        }
                        catch (Exception ex)
                        {
                            errorMessage += ex.ToString();
                        }


                        if (siblingNode != null)
                        {
                            newNode = xmldoc.ImportNode(siblingNode, true);

                            // The first item of each chunk builds the chunk's layout: the captured
                            // Installs copy, then an inner Organizations element that holds the
                            // items. So every output file has the form Organizations > [Installs]
                            // > Organizations > items.
                            if (node == null)
                            {
                                if (installsNode != null)
                                {
                                    XmlNode dummyNode = xmldoc.ImportNode(installsNode, true);
                                    xmldoc.DocumentElement.AppendChild(dummyNode);
                                }

                                //Create the new node
                                XmlElement rootNode = xmldoc.CreateElement("Organizations");
                                node = xmldoc.DocumentElement.AppendChild(rootNode);
                            }

                            node.AppendChild(newNode);
                        }

                        // The count goes up even when GetNewNode failed and nothing was appended.
                        // A file can then hold fewer items than chunkSize, and a chunk whose items
                        // all failed is still saved.
                        count++;

                        // The count only ever equals chunkSize when chunkSize is at least 1. With
                        // zero or a negative value, no file is saved until the input ends, and
                        // then everything goes into one file.
                        if (count == chunkSize)
                        {
                            string newFile = QlmUtils.LicenseUtils.InsertIndexBeforeExtension(inputFile, docCounter);
                            xmldoc.Save(newFile);
                            result.Add(newFile);
                            count = 0;
                            docCounter++;
                            // Resetting node makes the next item rebuild the Installs copy and
                            // inner Organizations in the fresh document.
                            node = null;
                            xmldoc = GetNewDocument();
                        }

                        // GetNewNode leaves the reader on the item's end element, and the next
                        // pass reads past it. The continue stops that item from also being checked
                        // as Installs.
                        continue;
                    }

                    // Only the first Installs element is captured. Later Installs elements fall
                    // through and are skipped like any other node.
                    if (installsNode == null)
                    {
                        if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Installs"))
                        {
                            // ReadNode moves the reader past the whole Installs subtree onto the
                            // following node. Setting done makes the next pass look at that node
                            // without reading again, and read still holds true from the earlier
                            // call.
                            installsNode = new XmlDocument().ReadNode(reader);
                            done = true;
                            continue;
                        }
                    }


                }

                //Save the last file
                if (count > 0)
                {
                    string newFile = QlmUtils.LicenseUtils.InsertIndexBeforeExtension(inputFile, docCounter);
                    xmldoc.Save(newFile);

                    result.Add(newFile);
                }
            }

            return result;
        }

        private static XmlNode GetNewNode(XmlReader reader)
        {
            //Create and XmlDocument to host the Organization or the Computer nodes
            var xdoc = new XmlDocument();

            // Attributes are copied first while the reader is on the start element. MoveToElement
            // then returns the reader there so ReadSubtree can begin at the element.
            var node = xdoc.CreateElement(reader.Name);

            //Get the Attributes and add them to the newly created node
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    XmlAttribute att = xdoc.CreateAttribute(reader.Name);
                    att.Value = reader.Value;

                    node.Attributes.Append(att);
                }

                reader.MoveToElement();
            }

            //Get the element subtree and adds it to the node we just created
            using (XmlReader childReader = reader.ReadSubtree())
            {
                // The first Read puts the subtree reader on the element itself. ReadNode therefore
                // returns a copy of the whole element, and only its children are added to the new
                // node, which already holds the attributes.
                childReader.Read();

                XmlNode subtreeNode = xdoc.ReadNode(childReader);

                if (subtreeNode != null)
                {
                    foreach (XmlNode child in subtreeNode.ChildNodes)
                    {
                        node.AppendChild(child.CloneNode(true));
                    }
                }

            }

            return node;

        }

        /// <summary>
        /// Breaks an Xml Document into chunks 
        /// Example of calling method:
        /// static void Main(string[] args)
        ///    XmlDocument largeXml;
        ///    Load largeXml here
        ///
        ///    var xmlChunks = ChunkXml(largeXml, 100, "Organizations", "Organization");
        ///
        ///    Save each chunck in a new file
        ///   int chunkCount = 0;
        ///    foreach (var xml in xmlChunks) 
        ///    {
        ///        xml.Save("Chunk." + chunkCount++ + ".xml");
        ///    }
        /// 
        /// </summary>
        /// <param name="largeXml"></param>
        /// <param name="chunkSize"></param>
        /// <param name="rootNode"></param>
        /// <param name="itemNode"></param>
        /// <returns></returns>
        public static List<XmlDocument> ChunkXml(XmlDocument largeXml, int chunkSize, string rootNode, string itemNode)
        {
            var chunksXml = new List<XmlDocument>();
            // Only items that are direct children of the document root named rootNode are counted
            // and chunked.
            var numberOfNodes = largeXml.SelectNodes(string.Format("/{0}/{1}", rootNode, itemNode)).Count;
            XmlDocument chunkXml;
            XmlElement rootElement;

            for (int i = 0; i < numberOfNodes; i += chunkSize)
            {
                chunkXml = new XmlDocument();
                rootElement = chunkXml.CreateElement(rootNode);
                chunkXml.AppendChild(rootElement);

                // XPath position() counts from 1. With i = 100 and chunkSize 100, this selects
                // items 101 to 200. A chunkSize of zero or less would make the loop run forever,
                // because i never grows.
                var childNodes = largeXml.SelectNodes(string.Format("/{0}/{1}[position()>{2} and position()<={3}]", rootNode, itemNode, i, i + chunkSize));

                XmlNode newNode = null;

                foreach (XmlNode node in childNodes)
                {
                    newNode = chunkXml.ImportNode(node, true);
                    rootElement.AppendChild(newNode);
                }

                chunksXml.Add(chunkXml);
            }

            return chunksXml;
        }

        /// <summary>
        /// Cleans the invalid chars in XML content
        /// </summary>
        /// <param name="text"></param>
        /// <param name="pattern"></param>
        /// <param name="isChanged"></param>
        /// <returns></returns>
        public static string CleanInvalidXmlChars(string text, string pattern, out bool isChanged)
        {
            // From xml spec valid chars: 
            // #x9 | #xA | #xD | [#x20-#xD7FF] | [#xE000-#xFFFD] | [#x10000-#x10FFFF]     
            // any Unicode character, excluding the surrogate blocks, FFFE, and FFFF.

            string result = text;

            bool modified = false;

            isChanged = false;

            // With no pattern, the text comes back unchanged and isChanged stays false.
            if (string.IsNullOrEmpty(pattern))
            {
                return text;
            }

            // The match evaluator is used only so the method can tell whether anything was
            // removed. Each match is replaced with an empty string.
            result = Regex.Replace(text, pattern,
                (match) =>
                {
                    modified = true;
                    return "";
                });

            isChanged = modified;

            return result;
        }


        /// <summary>
        /// Sanitize invalid xml characters
        /// </summary>
        /// <param name="xmlText"></param>
        /// <returns></returns>
        public static string SanitizeInvalidXmlCharacters(string xmlText)
{
       if (string.IsNullOrEmpty(xmlText)) return xmlText;

       // First, replace invalid entities like &#1;, &#x1;, etc.
       string sanitized = Regex.Replace(xmlText, @"&#[xX]?([0-9A-Fa-f]+);",
           (match) =>
           {
               string entity = match.Value;
               string digits = match.Groups[1].Value;
               int code;
               // The hex digit class lets decimal entities hold letters, for example "&#1A;".
               // Such entities, and values too large for an int, are kept as they are.
               bool parsed;
               if (entity.StartsWith("&#x") || entity.StartsWith("&#X"))
                   parsed = int.TryParse(digits, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code);
               else
                   parsed = int.TryParse(digits, NumberStyles.None, CultureInfo.InvariantCulture, out code);
               if (!parsed)
                   return entity;

               // Keep only valid XML 1.0 characters
               bool invalid = false;
               // Entity codes in the surrogate range or above 0x10FFFF are kept as they are.
               if (code < 0x20)
               {
                   if (code != 0x9 && code != 0xA && code != 0xD)
                       invalid = true;
               }
               else if (code == 0xFFFE || code == 0xFFFF)
                   invalid = true;

               if (invalid)
                   return string.Format("[#{0}]", code);

               return entity; // valid, keep it
           });

       // Now replace raw invalid characters
       StringBuilder sb = null;
       int i = 0;
       while (i < sanitized.Length)
       {
           char ch = sanitized[i];

           // This check works on single UTF-16 chars, so surrogate halves (0xD800 to 0xDFFF) pass
           // through here. Only control chars other than tab, LF and CR, plus 0xFFFE and 0xFFFF,
           // are replaced.
           bool valid =
               ch == 0x9 || ch == 0xA || ch == 0xD ||
               (ch >= 0x20 && ch <= 0xFFFD);

           if (!valid)
           {
               // The builder is created only at the first invalid char and starts with the valid
               // prefix before it. Input with no invalid chars is returned without being copied.
               if (sb == null)
                   sb = new StringBuilder(sanitized.Substring(0, i));
               sb.AppendFormat("[#{0}]", (int)ch);
           }
           else if (sb != null)
           {
               sb.Append(ch);
           }

           i++;
       }

       return sb != null ? sb.ToString() : sanitized;
   }

        /// <summary>
        /// Reads line-by-line from a text file, removes invalid XML characters, and writes the clean lines
        /// to another file.
        /// </summary>
        /// <param name="inputFIle"></param>
        /// <param name="outputFile"></param>
        /// <param name="errorMessage"></param>
        private static void CleanXmlFileByLine(string inputFIle, string outputFile, ref string errorMessage)
        {
            //Open the input file for reading

            using (StreamReader sr = File.OpenText(inputFIle))
            {
                //Open the output file for writing
                using (StreamWriter sw = new StreamWriter(outputFile))
                {
                    string s = String.Empty;

                    //Read it line-by-line, remove invalid chars and write to output
                    while ((s = sr.ReadLine()) != null)
                    {
                        //Clean the line
                        bool isModified = false;

                        // Surrogate code units are inside the allowed set, so paired and lone
                        // surrogates both remain. Only control chars, 0xFFFE and 0xFFFF are
                        // removed.
                        string pattern = @"[^\x09\x0A\x0D\x20-\uD7FF\uD800-\uDFFF\uE000-\uFFFD]";

                        string result = CleanInvalidXmlChars(s, pattern, out isModified);


                        if (isModified == true)
                        {
                            // The logged entry holds the original line, not the cleaned one.
                            errorMessage += string.Format("Modified: {0}{1}", DateTime.Now, s);
                        }

                        //write the line
                        sw.WriteLine(result);
                    }
                }
            }
        }



    }
}
