using System;
using System.Xml;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Collections.Generic;

namespace QlmLicenseLib
{
#pragma warning disable


    /// <summary>
    /// Represents generic XML fragment that is then used to pass to QLM server
    /// as a part of method request
    /// </summary>
	public class IsXmlArgument
	{
		XmlTextWriter _writer;
		MemoryStream _stream;

        /// <summary>
        /// Class constructor
        /// </summary>
		public IsXmlArgument()
		{
			Encoding charset = Util.GetEncoding(false);
			_stream = new MemoryStream();
			_writer = new XmlTextWriter(_stream, charset);
			// Written before any element, so it always heads the fragment.
			_writer.WriteProcessingInstruction(StringTable.Lookup(81733), StringTable.Lookup(81748));
		}

        /// <summary>
        /// Returns the XML fragment as UTF-8 bytes
        /// </summary>
		public byte[] GetByteFragment()
		{
			_writer.Flush();

			string xml = this.GetStringFragment();
			// No byte order mark is emitted, so the bytes begin directly with the markup.
			UTF8Encoding utf = new UTF8Encoding(false, false);

			byte[] result = utf.GetBytes(xml);

			return result;
		}

        /// <summary>
        /// Returns the XML fragment as a string
        /// </summary>
        public string GetStringFragment()
		{
			string result;

            _writer.Flush();
			result = Encoding.UTF8.GetString(_stream.ToArray());

			return result;
        }

        /// <summary>
        /// Adds element in XML document with corresponding inner text
        /// </summary>
        /// <param name="tag">Element tag</param>
        /// <param name="innerText">Inner text</param>
        public void AddElement(string tag, string innerText)
		{
			_writer.WriteStartElement(tag);
			_writer.WriteString(innerText);
			_writer.WriteEndElement();
		}

        /// <summary>
        /// Adds full element in XML document
        /// </summary>
        /// <param name="tag">Element tag</param>
        public void AddFullElement(string tag)
		{
			_writer.WriteStartElement(tag);
		}

        /// <summary>
        /// Ends full element in XML document
        /// </summary>
		public void EndFullElement()
		{
			_writer.WriteEndElement();
		}

        /// <summary>
        /// Adds attribute to element
        /// </summary>
        /// <param name="attribute">Attribute</param>
        /// <param name="val">Value</param>
		public void AddAttribute(string attribute, string val)
		{
			_writer.WriteAttributeString(attribute, val);
		}

        /// <summary>
        /// Adds attribute to element
        /// </summary>
        /// <param name="attribute">Attribute</param>
        /// <param name="val">Value</param>
        public void AddAttribute(string attribute, object val)
		{
			// A null value omits the attribute completely instead of writing an empty one.
			if (val != null) {
				_writer.WriteAttributeString(attribute, val.ToString());
			}
		}

        /// <summary>
        /// Loads Hashtable object to XML structure
        /// </summary>
        /// <param name="fragment">String XML fragment that holds hashtable data</param>
        /// <returns>Hashtable object</returns>
		public static Hashtable Load(string fragment)
		{
			Hashtable result = new Hashtable();
			XmlDocument doc;

			try {

				doc = new XmlDocument();
				// With no resolver, external entities and DTDs in the server reply are not
				// fetched.
				doc.XmlResolver = null;
				doc.InnerXml = fragment;

				// Only attributes of top-level sibling nodes are read, not those of nested
				// elements.
				XmlNode n = doc.FirstChild;

				while (n != null) {

					try {
						if (n.Attributes != null) {
							foreach (XmlAttribute attr in n.Attributes) {
								// Hashtable.Add throws on a duplicate name. The inner catch then
								// drops that node's remaining attributes and moves on to the next
								// sibling.
								result.Add(attr.Name, attr.Value);
							}
						}
					} catch { }

					n = n.NextSibling;
				}

			} catch {
			}

			return result;
		}

        static XmlDocument BuildXmlStructure()
		{
			// build xml doc

			XmlDocument doc = new XmlDocument();

			XmlDeclaration xmldecl;
			// There is no root yet, so InsertBefore with a null reference simply appends the
			// declaration, keeping it first.
			xmldecl = doc.CreateXmlDeclaration("1.0", null, null);
			xmldecl.Encoding = "UTF-8";
			XmlElement root = doc.DocumentElement;

			// insert declaration before root.
			doc.InsertBefore(xmldecl, root);
			XmlElement ro = doc.CreateElement(string.Empty, "QlmSpecial", string.Empty);

			doc.AppendChild(ro);

			return doc;
		}

        /// <summary>
        /// Splits large XML file into chunks of XML files
        /// </summary>
        /// <param name="inputFile">Input file</param>
        /// <param name="xmlTag">Xml tag</param>
        /// <param name="chunkSize">Chunk size</param>
        /// <param name="errorMessage">Holds error messages</param>
        /// <returns></returns>
		public static List<string> SplitXmlFile(string inputFile, string xmlTag, int chunkSize, ref string errorMessage)
		{
			List<string> newConfigFiles = new List<string>();

			errorMessage = string.Empty;

			XmlReaderSettings xrSettings = new XmlReaderSettings();
			xrSettings.IgnoreWhitespace = false;

			// The flag lets the loop skip its next Read(): ReadNode has already moved the reader
			// past the "key" element onto the following node, so reading again would skip that
			// node.
			using (XmlReader xReader = XmlReader.Create(inputFile, xrSettings)) {

				int cnt = 0;

				XmlDocument xDoc = BuildXmlStructure();

				XmlNode xErrors = null;

				XmlNode node = null;

				bool isCommentNode = false;

				// read until end of file

				int i = 1;

				while (true) {

					// Set only after ReadNode, so the node the reader now sits on is examined
					// without advancing.
					if (isCommentNode) {
						isCommentNode = false;
					}
					else if (xReader.Read() == false) {
						break;
					}

					if (xReader.IsStartElement() && xReader.LocalName == xmlTag) {

						// read until the end of entry ..

						XmlNode row = null;

						try {

							row = HandleChunkXmlNode(xReader);

						} catch (Exception e) {
							errorMessage = Util.AddLine(errorMessage, e.Message);
						}

						if (row != null) {

							row = xDoc.ImportNode(row, true);

							// Set up once per chunk, on its first row, so the errors copy lands
							// ahead of the entries container in each file.
							if (node == null) {

								if (xErrors != null) {
									XmlNode t = xDoc.ImportNode(xErrors, true);

									xDoc.DocumentElement.AppendChild(t); // add errors
								}

								XmlNode entries = xDoc.CreateElement(StringTable.Lookup(81648));
								node = xDoc.DocumentElement.AppendChild(entries);
							}

							node.AppendChild(row);
						}

						// Counts entries that failed to parse as well, so a chunk may hold fewer
						// rows than chunkSize. If chunkSize is zero or negative this never equals
						// it and everything goes into one file.
						cnt++;

						if (cnt == chunkSize) {

							string filename = Util.GetNewTempFile(inputFile, i);

							xDoc.Save(filename);

							newConfigFiles.Add(filename);

							i++;

							cnt = 0;

							node = null;

							xDoc = BuildXmlStructure();
						}
					}
					else if (xErrors == null && xReader.NodeType == XmlNodeType.Element && xReader.LocalName == @"key") {
						XmlDocument slice1 = new XmlDocument();

						xErrors = slice1.ReadNode(xReader);
						isCommentNode = true;
					}
				}

				// Writes the remainder. With 10 entries and chunkSize 4 this gives files 1 and 2
				// with 4 entries each and file 3 with 2. With no matching entries, no file is
				// written and the list is empty.
				if (cnt > 0) {
					string d = Util.GetNewTempFile(inputFile, i);
					xDoc.Save(d);

                    newConfigFiles.Add(d);
				}


			} // using

			return newConfigFiles;

		}

        static XmlNode HandleChunkXmlNode(XmlReader xReader)
		{
			// clone root node
			XmlDocument doc = new XmlDocument();
			XmlNode newNode = null;
			bool flag = false;
			XmlAttribute newAttr;
			XmlNode node;

			newNode = doc.CreateElement(xReader.LocalName);
			flag = xReader.HasAttributes;

			if (flag) {

				while (xReader.MoveToNextAttribute()) {

					newAttr = doc.CreateAttribute(xReader.LocalName);
					newAttr.Value = xReader.Value;

					((XmlElement)newNode).SetAttributeNode(newAttr);

				}

				// ReadSubtree must be called while the reader is on the element itself, not on one
				// of its attributes.
				xReader.MoveToElement();
			}

			using (XmlReader subtree = xReader.ReadSubtree()) {

				// Moves the subtree reader onto the element so that ReadNode reads the whole
				// element.
				subtree.Read();

				node = doc.ReadNode(subtree);

				if (node != null) {
					// Only the children are copied, so the attributes set above stay on newNode.
					newNode.InnerXml = node.InnerXml;
				}
			}

			return newNode;
		}

        /// <summary>
        /// Splits large XML document into the list of chunk XML documents
        /// </summary>
        /// <param name="largeXml">Large xml document</param>
        /// <param name="chunkSize">Chunk</param>
        /// <param name="rootNode">Root node</param>
        /// <param name="itemNode">Item</param>
        /// <returns></returns>
		public static List<XmlDocument> ChunkXml(XmlDocument largeXml, int chunkSize, string rootNode, string itemNode)
		{
			List<XmlDocument> list = new List<XmlDocument>();
			int index = 0;

			XmlDocument doc;

			doc = null;

			// The item count is fixed up front. The loop runs once per chunkSize step: 10 items
			// with chunkSize 4 gives index 0, 4 and 8, so three documents.
			int count = largeXml.SelectNodes($"//{rootNode}/{itemNode}").Count;

			XmlElement workingNode = null;
			XmlNodeList nodeList = null;

			while (index < count) {

				doc = new XmlDocument();

				workingNode = doc.CreateElement(rootNode);
				doc.AppendChild(workingNode);

				// Picks the items whose position is greater than index and at most index +
				// chunkSize, within every matching root.
				nodeList = largeXml.SelectNodes(String.Format("//{0}/{1}[position()>{2} and position()<={3}]", rootNode, itemNode, index, index + chunkSize));

				XmlNode createNode = null;

				foreach (XmlNode n in nodeList) {

					createNode = doc.ImportNode(n, true);

					workingNode.AppendChild(createNode);
				}

				list.Add(doc);

				index += chunkSize;

			}

			return list;

		}

        /// <summary>
        /// Cleans the invalid xml characters.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="pattern">The pattern.</param>
        /// <param name="isChanged">if set to <c>true</c> [is changed].</param>
        /// <returns></returns>
        public static string CleanInvalidXmlChars(string text, string pattern, out bool isChanged)
		{
			bool wasChanged = false;

			isChanged = false;

			// A null or empty pattern returns the text untouched, with isChanged false.
			if (string.IsNullOrEmpty(pattern))
			{
				return text;
			}

			// Every match is removed, not replaced.
			string result = Regex.Replace(text, pattern, delegate(Match match)
			{
				wasChanged = true;

				return "";
			});

			isChanged = wasChanged;

			return result;
		}

        /// <summary>
        /// Sanitizes the invalid XML characters.
        /// </summary>
        /// <param name="xmlText">The XML text.</param>
        /// <returns></returns>
		public static string SanitizeInvalidXmlCharacters(string xmlText)
		{         

			// Null or empty input is returned as it is.
			if (!string.IsNullOrEmpty(xmlText))
			{
				// First pass: numeric character references whose value XML forbids are rewritten.
				// Second pass: raw forbidden characters.
				string xmlTextClean = Regex.Replace(xmlText, "&#[0-9a-fA-F]+;", delegate(Match match)
				{
					string word = match.Value.Substring(2, match.Value.Length - 3);

					int code;

					if (string.Equals(match.Value, StringTable.Lookup(73405)) || string.Equals(match.Value, StringTable.Lookup(73403)))
					{
						code = Convert.ToInt32(word, 16);
					}
					else
					{
						code = Convert.ToInt32(word, 10);
					}

					string result;

					var isCharValid = false;

					// Below 32, only tab, line feed and carriage return are allowed; 65534 and
					// 65535 are also rejected.
					if (code < 32)
					{
						if (code == 9 || code == 10 || code == 13)
						{
							isCharValid = true;
						}
					}
					else
					{
						if ((code == 65534) || (code == 65535))
						{

						}
						else
						{
							isCharValid = true;
						}
					}

					if (isCharValid == false)
					{
						result = string.Format("&#x{0:X};", code);
					}
					else
					{
						result = match.Value;
					}

					return result;
				});

				StringBuilder sb = null;
				string returnValue = null;               
                char ch;
				bool isInvalid;

				var len = xmlTextClean.Length;

				for (int i = 0; i < len; i++)
				{
					ch = xmlTextClean[i];
					isInvalid = false;

					// Check for possible illegal characters..
					if (ch < 32)
					{
						if ((ch == 9) || (ch == 10) || (ch == 13))
                        {

						}
						else
						{
							isInvalid = true;
						}
					}
					else if (ch >= 0xd800 && ch <= 0xdfff)
					{
						// surrogate characters are left as they are
						isInvalid = false;
					}
					else if ((ch == 0xfffe) || (ch == 0xffff))
					{
						isInvalid = true;
					}

					if (isInvalid == true)
					{
						if (sb == null)
							sb = new StringBuilder((xmlTextClean.Substring(0, i)));

						sb.Append(string.Format("&#x{0:X2};", Convert.ToInt32(ch))); // Replace with hex value
					}
					else
					{
						//no encode needed...
						if (sb != null)
						{
							sb.Append(ch);
						}
					}
				 }

				if ((sb != null) && sb.Length > 0)
				{
					returnValue = sb.ToString();
				}

				// If nothing was invalid, the result of the first pass is returned without
				// copying.
				return returnValue ?? xmlTextClean;
			}
			else
			{
				return xmlText;
			}
		}


	}
}
