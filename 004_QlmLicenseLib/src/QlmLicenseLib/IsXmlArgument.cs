/*
 * Builds small XML payloads in memory, reads attributes back out of them, and splits or cleans
 * larger XML inputs. An instance wraps an XmlTextWriter over a MemoryStream: the constructor
 * writes a processing instruction, callers add elements and attributes in document order, and the
 * fragment getters flush and decode whatever has been written so far. The static helpers need no
 * instance and fall into two groups. One group breaks big documents into chunk files or chunk
 * documents. The other strips or escapes characters that XML 1.0 does not allow.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Collections;
using System.IO;

namespace QlmLicenseLib
{
	public class IsXmlArgument
	{
		public IsXmlArgument()
		{
			// The stream and writer live as long as the instance. The processing instruction is
			// written first, so every fragment starts with it.
			content = new MemoryStream();
			// Passing false omits the byte order mark, so the buffer holds no preamble bytes
			// before the text.
			Encoding encoding = new UTF8Encoding(false);
			writer = new XmlTextWriter(content, encoding);
			writer.WriteProcessingInstruction(ik.a(23051), ik.a(18173));
		}

		public byte[] GetByteFragment()
		{
			// The writer buffers output, so it is flushed before the bytes are read. Open elements
			// stay open, so the result can be unbalanced.
			writer.Flush();
			string stringFragment = this.GetStringFragment();
			return new UTF8Encoding(false, false).GetBytes(stringFragment);
		}

		public string GetStringFragment()
		{
			writer.Flush();
			// GetBuffer can be longer than the data written, so only Length bytes are decoded.
			return Encoding.UTF8.GetString(this.content.GetBuffer(), 0, (int)this.content.Length);
		}

		public void AddElement(string tag, string innerText)
		{
			writer.WriteElementString(tag, innerText);
		}

		/// <summary>
		/// Pair each call with EndFullElement. Attributes must be added straight after this call,
		/// before any child content.
		/// </summary>
		public void AddFullElement(string tag)
		{
			writer.WriteStartElement(tag);
		}

		public void EndFullElement()
		{
			// Always writes a separate end tag, even when the element has no content.
			writer.WriteFullEndElement();
		}

		public void AddAttribute(string attribute, string val)
		{
			writer.WriteAttributeString(attribute, val);
		}

		public void AddAttribute(string attribute, object val)
		{
			// A null value writes no attribute at all, not an empty one.
			if (val != null)
			{
				writer.WriteAttributeString(attribute, val.ToString());
			}
		}

		/// <summary>
		/// Any parse failure yields an empty table rather than an exception.
		/// </summary>
		public static Hashtable Load(string fragment)
		{
			Hashtable hashtable = new Hashtable();
			try
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.XmlResolver = null;
				xmlDocument.LoadXml(fragment);
				// Only document-level nodes are visited. Non-element nodes such as a declaration
				// have null Attributes, so in practice the root element's attributes are
				// collected.
				for (XmlNode xmlNode = xmlDocument.FirstChild; xmlNode != null; xmlNode = xmlNode.NextSibling)
				{
					try
					{
						if (xmlNode.Attributes != null)
						{
							IEnumerator enumerator = xmlNode.Attributes.GetEnumerator();
							try
							{
								while (enumerator.MoveNext())
								{
									XmlAttribute xmlAttribute = (XmlAttribute)enumerator.Current;
									// A repeated name makes Add throw. The inner catch then drops
									// the rest of that node's attributes but keeps those already
									// added.
									hashtable.Add(xmlAttribute.Name, xmlAttribute.Value);
								}
							}
							finally
							{
								IDisposable disposable = enumerator as IDisposable;
								if (disposable != null)
								{
									disposable.Dispose();
								}
							}
						}
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
			return hashtable;
		}

		/// <summary>
		/// Template for each chunk file: a declaration plus an empty root element.
		/// </summary>
		private static XmlDocument CreateXmlDocument()
		{
			XmlDocument xmlDocument = new XmlDocument();
			XmlDeclaration xmlDeclaration = xmlDocument.CreateXmlDeclaration(ik.a(16704), ik.a(16765), null);
			xmlDocument.AppendChild(xmlDeclaration);
			XmlElement xmlElement = xmlDocument.CreateElement(ik.a(16759));
			xmlDocument.AppendChild(xmlElement);
			return xmlDocument;
		}

		private static XmlDocument CreateNewXmlDocument()
		{
			XmlDocument xmlDocument = new XmlDocument();
			XmlElement xmlElement = xmlDocument.CreateElement(ik.a(16778));
			xmlDocument.AppendChild(xmlElement);
			return xmlDocument;
		}

		public static List<string> SplitXmlFile(string inputFile, string xmlTag, int chunkSize, ref string errorMessage)
		{
			errorMessage = string.Empty;
			List<string> list = new List<string>();
			XmlReaderSettings settings = new XmlReaderSettings
			{
				CheckCharacters = false
			};
			XmlReader xmlReader = XmlReader.Create(inputFile, settings);
			try
			{
				int fileIndex = 1;
				XmlDocument xmlDocument = IsXmlArgument.CreateXmlDocument();
				int itemCount = 0;
				XmlNode headerNode = null;
				bool skipRead = false;
				XmlNode itemsNode = null;
				bool hasNode = false;
				// Streams the file, so only the current chunk is held in memory.
				while (true)
				{
					if (skipRead)
					{
						skipRead = false;
					}
					else
					{
						hasNode = xmlReader.Read();
					}
					if (!hasNode)
					{
						break;
					}
					if (xmlReader.IsStartElement() && xmlReader.Name == xmlTag)
					{
						XmlNode itemNode = null;
						try
						{
							// After ReadNode, the reader sits on the item's end tag (or on the
							// element itself if it is empty), so the next Read moves past it.
							itemNode = IsXmlArgument.ReadNode(xmlReader);
						}
						catch (Exception ex)
						{
							errorMessage += ex.Message;
						}
						if (itemNode != null)
						{
							XmlNode importedItem = xmlDocument.ImportNode(itemNode, true);
							// The header copy and the items container are added only when a chunk
							// receives its first item, so a new chunk starts empty.
							if (itemsNode == null)
							{
								if (headerNode != null)
								{
									XmlNode importedHeader = xmlDocument.ImportNode(headerNode, true);
									xmlDocument.DocumentElement.AppendChild(importedHeader);
								}
								XmlElement itemsElement = xmlDocument.CreateElement(ik.a(20200));
								itemsNode = xmlDocument.DocumentElement.AppendChild(itemsElement);
							}
							itemsNode.AppendChild(importedItem);
						}
						// Counted even when the item failed to read. With chunkSize 2 and 5 items,
						// files 1 and 2 get two items each and file 3 gets one. A chunkSize of
						// zero or less never matches, so everything goes into one file written
						// after the loop.
						itemCount++;
						if (itemCount == chunkSize)
						{
							string chunkFile = QlmUtils.LicenseUtils.InsertIndexBeforeExtension(inputFile, fileIndex);
							xmlDocument.Save(chunkFile);
							list.Add(chunkFile);
							fileIndex++;
							itemCount = 0;
							itemsNode = null;
							xmlDocument = IsXmlArgument.CreateXmlDocument();
						}
						continue;
					}
					// Only the first header element is kept, and it is repeated into every chunk.
					if (headerNode == null && xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == ik.a(20219))
					{
						headerNode = new XmlDocument().ReadNode(xmlReader);
						// XmlDocument.ReadNode has already advanced the reader to the next node,
						// so the next Read is skipped to avoid losing that node.
						skipRead = true;
					}
				}
				if (itemCount > 0)
				{
					string text = QlmUtils.LicenseUtils.InsertIndexBeforeExtension(inputFile, fileIndex);
					xmlDocument.Save(text);
					list.Add(text);
				}
			}
			finally
			{
				if (xmlReader != null)
				{
					((IDisposable)xmlReader).Dispose();
				}
			}
			return list;
		}

		private static XmlNode ReadNode(XmlReader reader)
		{
			XmlDocument xmlDocument = new XmlDocument();
			// The element belongs to a throwaway document, so callers must import it.
			XmlNode xmlNode = xmlDocument.CreateElement(reader.Name);
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					XmlAttribute xmlAttribute = xmlDocument.CreateAttribute(reader.Name);
					xmlAttribute.Value = reader.Value;
					xmlNode.Attributes.Append(xmlAttribute);
				}
				// ReadSubtree requires the reader to be on the element, not on an attribute.
				reader.MoveToElement();
			}
			using (XmlReader xmlReader = reader.ReadSubtree())
			{
				// A subtree reader starts before its first node; one Read positions it on the
				// element.
				xmlReader.Read();
				XmlNode subtreeNode = xmlDocument.ReadNode(xmlReader);
				if (subtreeNode != null)
				{
					// Only the inner XML is copied; the attributes were already copied above.
					xmlNode.InnerXml = subtreeNode.InnerXml;
				}
			}
			return xmlNode;
		}

		public static List<XmlDocument> ChunkXml(XmlDocument largeXml, int chunkSize, string rootNode, string itemNode)
		{
			List<XmlDocument> list = new List<XmlDocument>();
			int count = largeXml.SelectNodes(string.Format(ik.a(18684), rootNode, itemNode)).Count;
			XmlDocument xmlDocument = null;
			XmlElement element = null;
			// With count 5 and chunkSize 2, i takes the values 0, 2 and 4, giving three documents,
			// each with a new rootNode element.
			for (int i = 0; i < count; i += chunkSize)
			{
				xmlDocument = new XmlDocument();
				element = xmlDocument.CreateElement(rootNode);
				xmlDocument.AppendChild(element);
				XmlNodeList xmlNodeList = largeXml.SelectNodes(string.Format(ik.a(18693), new object[]
				{
					rootNode,
					itemNode,
					i,
					i + chunkSize
				}));
				XmlNode xmlNode = null;
				foreach (object obj in xmlNodeList)
				{
					XmlNode node = (XmlNode)obj;
					xmlNode = xmlDocument.ImportNode(node, true);
					element.AppendChild(xmlNode);
				}
				list.Add(xmlDocument);
			}
			return list;
		}

		public static string CleanInvalidXmlChars(string text, string pattern, out bool isChanged)
		{
			IsXmlArgument.MatchRecorder recorder = new IsXmlArgument.MatchRecorder();
			recorder.Changed = false;
			isChanged = false;
			if (string.IsNullOrEmpty(pattern))
			{
				return text;
			}
			// Every match is removed, and the recorder notes whether any match occurred.
			string result = Regex.Replace(text, pattern, new MatchEvaluator(recorder.Remove));
			isChanged = recorder.Changed;
			return result;
		}

		public static string SanitizeInvalidXmlCharacters(string xmlText)
		{
			if (string.IsNullOrEmpty(xmlText))
			{
				return xmlText;
			}
			// The evaluator is created on first use and reused afterwards.
			MatchEvaluator evaluator = IsXmlArgument.CharacterReferenceEvaluator.Cached;
			if (evaluator == null)
			{
				evaluator = new MatchEvaluator(IsXmlArgument.CharacterReferenceEvaluator.Instance.Evaluate);
				IsXmlArgument.CharacterReferenceEvaluator.Cached = evaluator;
			}
			// First pass: numeric character references are checked by CharacterReferenceEvaluator.
			string text = Regex.Replace(xmlText, ik.a(13159), evaluator);
			StringBuilder builder = null;
			// Second pass: raw characters. Surrogate halves pass through unchanged.
			for (int index = 0; index < text.Length; index++)
			{
				char c = text[index];
				bool invalid;
				if (c < ' ')
				{
					invalid = c != '\t' && c != '\n' && c != '\r';
				}
				else if (c >= 0xD800 && c <= 0xDFFF)
				{
					invalid = false;
				}
				else
				{
					invalid = c == 0xFFFE || c == 0xFFFF;
				}
				if (invalid)
				{
					if (builder == null)
					{
						builder = new StringBuilder(text.Substring(0, index));
					}
					builder.AppendFormat(ik.a(13305), (int)c);
				}
				else if (builder != null)
				{
					builder.Append(c);
				}
			}
			string result = builder != null ? builder.ToString() : null;
			// With no invalid characters, the first-pass string is returned without copying.
			return result ?? text;
		}

		private static void CleanXmlFile(string inputFIle, string outputFile, ref string errorMessage)
		{
			using (StreamReader streamReader = new StreamReader(inputFIle))
			{
				using (StreamWriter streamWriter = new StreamWriter(outputFile))
				{
					string line;
					while ((line = streamReader.ReadLine()) != null)
					{
						bool changed;
						string pattern = ik.a(15629);
						string cleanedLine = IsXmlArgument.CleanInvalidXmlChars(line, pattern, out changed);
						if (changed)
						{
							// Each changed line is recorded in its original form.
							errorMessage += string.Format(ik.a(15636), Environment.NewLine, line);
						}
						// WriteLine ends every line with Environment.NewLine, whatever the input
						// used.
						streamWriter.WriteLine(cleanedLine);
					}
				}
			}
		}

		private XmlTextWriter writer;

		private MemoryStream content;

		[Serializable]
		private sealed class CharacterReferenceEvaluator
		{
			public static MatchEvaluator Cached;

			public static readonly IsXmlArgument.CharacterReferenceEvaluator Instance = new IsXmlArgument.CharacterReferenceEvaluator();

			internal string Evaluate(Match match)
			{
				string digits = match.Groups[1].Value;
				// Group 1 holds the digits. They are parsed as base 16 if the match contains
				// either marker string, otherwise as base 10; digits too large for an int throw
				// out of Regex.Replace.
				int value = (match.Value.Contains(ik.a(23063)) || match.Value.Contains(ik.a(23105))) ? Convert.ToInt32(digits, 16) : Convert.ToInt32(digits, 10);
				bool invalid = false;
				// Flags the same values as the raw-character pass: below 32 except 9, 10 and 13,
				// plus 65534 and 65535.
				if (value < 32)
				{
					if (value != 9 && value != 10 && value != 13)
					{
						invalid = true;
					}
				}
				else if (value == 65534 || value == 65535)
				{
					invalid = true;
				}
				if (invalid)
				{
					return string.Format(ik.a(23135), value);
				}
				return match.Value;
			}
		}

		private sealed class MatchRecorder
		{
			public bool Changed;

			internal string Remove(Match match)
			{
				this.Changed = true;
				return string.Empty;
			}
		}
	}
}
