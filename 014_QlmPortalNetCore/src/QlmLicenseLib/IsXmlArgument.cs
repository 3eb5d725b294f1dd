/*
 * Builds small XML fragments in memory and reads attribute maps back from such text; it also
 * splits large record files into numbered chunk files and removes or marks characters that XML 1.0
 * forbids. Each instance wraps one writer over one memory stream. Callers open elements, add
 * attributes and text, then read the result as a string or bytes at any point. SplitXmlFile reads
 * its input once, moving each matching record into a chunk document that is saved every chunkSize
 * records. The two sanitizing helpers work on plain text before any parsing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using QlmUtils;

namespace QlmLicenseLib
{
	public class IsXmlArgument
	{
		private XmlTextWriter xmlWriter;
		/// <summary>
		/// Holds everything the writer emits. GetBuffer can be longer than the data, so readers
		/// must stop at Length.
		/// </summary>
		private MemoryStream memory = new MemoryStream();

		public IsXmlArgument()
		{
			// No byte order mark is written, so both the stream and the decoded string start
			// directly with the declaration.
			Encoding encoding = new UTF8Encoding(false);
			xmlWriter = new XmlTextWriter(memory, encoding);
			xmlWriter.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
		}

		public byte[] GetByteFragment()
		{
			xmlWriter.Flush();
			// The flushed buffer is decoded and then re-encoded without a BOM. For valid UTF-8
			// this gives the bytes the stream holds.
			string stringFragment = GetStringFragment();
			UTF8Encoding utf8Encoding = new UTF8Encoding(false, false);
			return utf8Encoding.GetBytes(stringFragment);
		}

		public string GetStringFragment()
		{
			// Flush closes no open tags, so text read before EndFullElement ends with unclosed
			// elements.
			xmlWriter.Flush();
			return Encoding.UTF8.GetString(memory.GetBuffer(), 0, (int)memory.Length);
		}

		public void AddElement(string tag, string innerText)
		{
			xmlWriter.WriteElementString(tag, innerText);
		}

		public void AddFullElement(string tag)
		{
			// The element stays open until EndFullElement. Attributes must come before any child
			// or text, or XmlTextWriter throws InvalidOperationException.
			xmlWriter.WriteStartElement(tag);
		}

		public void EndFullElement()
		{
			// Always writes a separate end tag, so an empty element reads as <a></a>, not <a/>.
			xmlWriter.WriteFullEndElement();
		}

		public void AddAttribute(string attribute, string val)
		{
			xmlWriter.WriteAttributeString(attribute, val);
		}

		public void AddAttribute(string attribute, object val)
		{
			// A null value writes no attribute at all. Any other value is written through
			// ToString.
			if (val != null)
			{
				xmlWriter.WriteAttributeString(attribute, val.ToString());
			}
		}

		/// <summary>
		/// Collects attributes of top-level nodes only and never visits child elements. If the text
		/// fails to parse, the table comes back empty.
		/// </summary>
		public static Hashtable Load(string fragment)
		{
			Hashtable hashtable = new Hashtable();
			try
			{
				// A null resolver keeps the parser from fetching external DTDs or entities.
				XmlDocument xmlDocument = new XmlDocument
				{
					XmlResolver = null
				};
				xmlDocument.LoadXml(fragment);
				XmlNode firstChild = xmlDocument.FirstChild;
				while (firstChild != null)
				{
					try
					{
						// The declaration and other non-element nodes have null Attributes, so
						// they add nothing.
						if (firstChild.Attributes != null)
						{
							IEnumerator enumerator = firstChild.Attributes.GetEnumerator();
							try
							{
								while (enumerator.MoveNext())
								{
									XmlAttribute xmlAttribute = (XmlAttribute)enumerator.Current;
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
					firstChild = firstChild.NextSibling;
				}
			}
			catch
			{
			}
			return hashtable;
		}

		/// <summary>
		/// Every chunk file starts from this: a declaration and an empty Files root, which later
		/// receives the header copy and the Data element.
		/// </summary>
		private static XmlDocument CreateXmlDocument()
		{
			XmlDocument xmlDocument = new XmlDocument();
			XmlDeclaration xmlDeclaration = xmlDocument.CreateXmlDeclaration("1.0", "UTF-8", null);
			xmlDocument.AppendChild(xmlDeclaration);
			XmlElement xmlElement = xmlDocument.CreateElement("Files");
			xmlDocument.AppendChild(xmlElement);
			return xmlDocument;
		}

		private static XmlDocument CreateXmlHeader()
		{
			XmlDocument xmlDocument = new XmlDocument();
			XmlElement xmlElement = xmlDocument.CreateElement("IsData");
			xmlDocument.AppendChild(xmlElement);
			return xmlDocument;
		}

		/// <summary>
		/// Returns the written chunk paths in order. If no xmlTag element is found, nothing is
		/// written and the list is empty. Copy errors are appended to errorMessage and do not stop
		/// the split.
		/// </summary>
		public static List<string> SplitXmlFile(string inputFile, string xmlTag, int chunkSize, ref string errorMessage)
		{
			List<string> result;
			errorMessage = string.Empty;

			// With CheckCharacters off, the reader accepts control characters instead of throwing.
			XmlReaderSettings xmlReaderSettings = new XmlReaderSettings
			{
				CheckCharacters = false
			};

			result = new List<string>();
			using (XmlReader xmlReader = XmlReader.Create(inputFile, xmlReaderSettings))
			{
				int fileIndex = 1;
				int count = 0;
				XmlDocument xmlDocument = CreateXmlDocument();
				XmlNode headerNode = null;
				XmlNode dataNode = null;
				// ReadNode already leaves the reader on the following node, so the next Read is
				// skipped. Reading again would lose that node, and read keeps its last true value
				// meanwhile.
				bool skipRead = false;

				bool read = false;
				while (true)
				{
					if (!skipRead)
					{
						read = xmlReader.Read();
					}
					else
					{
						skipRead = false;
					}
					if (!read)
					{
						break;
					}
					// IsStartElement moves past whitespace, comments and similar nodes to the next
					// content node.
					if (xmlReader.IsStartElement())
					{
						if (xmlReader.Name == xmlTag)
						{
							XmlNode node = null;
							try
							{
								node = CreateXmlNodeFrom(xmlReader);
							}
							catch (Exception ex)
							{
								errorMessage += ex.Message;
							}
							if (node != null)
							{
								XmlNode importedNode = xmlDocument.ImportNode(node, true);
								// Data is created once per chunk, after a header copy if one has
								// been seen by then. A header that appears after the first records
								// therefore shows up only in later chunks.
								if (dataNode == null)
								{
									if (headerNode != null)
									{
										XmlNode newChild = xmlDocument.ImportNode(headerNode, true);
										xmlDocument.DocumentElement.AppendChild(newChild);
									}
									XmlNode dataElement = xmlDocument.CreateElement("Data");
									dataNode = xmlDocument.DocumentElement.AppendChild(dataElement);
								}
								dataNode.AppendChild(importedNode);
							}
							// count rises even when a copy failed. With chunkSize 2, five records
							// give files 1, 2 and 3 holding 2, 2 and 1 records. A chunkSize of
							// zero or less never matches, so all records land in one file saved
							// after the loop.
							if (++count == chunkSize)
							{
								string text = LicenseUtils.InsertIndexBeforeExtension(inputFile, fileIndex);
								xmlDocument.Save(text);
								result.Add(text);
								fileIndex++;
								dataNode = null;
								count = 0;
								xmlDocument = CreateXmlDocument();
								continue;
							}
						}
						else if (headerNode == null && xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "IsHeader")
						{
							XmlDocument headerDocument = new XmlDocument();
							headerNode = headerDocument.ReadNode(xmlReader);
							skipRead = true;
						}
					}
				}
				// Saves the last, partial chunk. With no leftover records, no extra file is
				// written.
				if (count > 0)
				{
					string lastFile = LicenseUtils.InsertIndexBeforeExtension(inputFile, fileIndex);
					xmlDocument.Save(lastFile);
					result.Add(lastFile);
				}
			}
			return result;
		}

		/// <summary>
		/// Copies the current element into a standalone node. Disposing the subtree reader leaves
		/// the outer reader at the element's end, so nested content, including nested xmlTag
		/// elements, is not seen again by the caller's loop.
		/// </summary>
		private static XmlNode CreateXmlNodeFrom(XmlReader reader)
		{
			XmlDocument xmlDocument = new XmlDocument();
			XmlNode xmlNode = xmlDocument.CreateElement(reader.Name);
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					XmlAttribute xmlAttribute = xmlDocument.CreateAttribute(reader.Name);
					xmlAttribute.Value = reader.Value;
					xmlNode.Attributes.Append(xmlAttribute);
				}
				// Moves back from the last attribute to the element, so ReadSubtree starts there.
				reader.MoveToElement();
			}
			using (XmlReader xmlReader = reader.ReadSubtree())
			{
				xmlReader.Read();
				XmlNode contentNode = xmlDocument.ReadNode(xmlReader);
				if (contentNode != null)
				{
					// InnerXml carries only the children; the attributes were copied above.
					xmlNode.InnerXml = contentNode.InnerXml;
				}
			}
			return xmlNode;
		}

		// AIR-54,C4,S6: Invalid XML karakterlerini temizleme yardýmcý fonksiyonu
		public static string CleanInvalidXmlChars(string text, string pattern, out bool isChanged)
		{
			// A null or empty pattern returns the text untouched and reports no change.
			if (string.IsNullOrEmpty(pattern))
			{
				isChanged = false;
				return text;
			}

			// This local stands in for the out parameter, because a lambda cannot capture an out
			// parameter.
			bool localIsChanged = false;
			string result = Regex.Replace(text, pattern, match =>
			{
				localIsChanged = true;
				// Geçersiz kontrol karakterlerini tamamen silmek yerine boþaltma veya XML Escape etme de denenebilir,
				// ancak ham byte xml yapýsýnda doðrudan (hex gösterebilir) string icine aktarmak güvenli/doðru olmadýðý için silinmiþtir.
				return "";
			});

			isChanged = localIsChanged;
			return result;
		}

		/// <summary>
		/// Works in two passes: escaped character references first, then literal characters.
		/// Forbidden characters are replaced by a visible marker rather than removed.
		/// </summary>
		public static string SanitizeInvalidXmlCharacters(string xmlText)
		{
			if (string.IsNullOrEmpty(xmlText))
				return xmlText;

			var processedText = xmlText;

			// Whitespace is allowed and the semicolon is optional. "&#x1;" becomes
			// "[INVALID-XML-CHAR:U+0001]" and "&#x41;" is kept. More than eight hex digits throw
			// OverflowException.
			string hexEscapePattern = @"&#\s*(?:(?:x|X)\s*([0-9a-fA-F]+)|([0-9]+));?";
			processedText = Regex.Replace(processedText, hexEscapePattern, match =>
			{
				// Hex digits are in group 1 and decimal digits in group 2. A decimal value above
				// 2147483647 throws. Eight hex digits such as FFFFFFFF parse as -1, which counts
				// as invalid and is written as U+FFFFFFFF.
				string digits = match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value;
				int code;
				if (match.Value.Contains("x") || match.Value.Contains("X"))
				{
					code = Convert.ToInt32(digits, 16);
				}
				else
				{
					code = Convert.ToInt32(digits, 10);
				}

				bool isInvalidCode = false;
				// For example, &#11; gives code 11, which is not tab, LF or CR, so it becomes
				// [INVALID-XML-CHAR:U+000B]. &#9; and references to surrogate codes are kept.
				if (code < 0x20)
				{
					if (code != 0x9 && code != 0xA && code != 0xD)
					{
						isInvalidCode = true;
					}
				}
				else if (code == 0xFFFE || code == 0xFFFF)
				{
					isInvalidCode = true;
				}

				if (isInvalidCode)
				{
					return string.Format(@"[INVALID-XML-CHAR:U+{0:X4}]", code);
				}
				return match.Value;
			});

			// The builder is created only at the first invalid character and is seeded with the
			// text before it. If none is found, the first-pass result is returned without copying.
			System.Text.StringBuilder sb = null;
			for (int i = 0; i < processedText.Length; i++)
			{
				char c = processedText[i];
				bool isInvalidXmlChar = false;

				if (c < 0x20)
				{
					if (c != 0x9 && c != 0xA && c != 0xD)
					{
						isInvalidXmlChar = true;
					}
				}
				else if (c >= 0xD800 && c <= 0xDFFF)
				{
					// Surrogate halves pass, paired or lone. U+007F to U+009F also pass here.
					isInvalidXmlChar = false;
				}
				else if (c == 0xFFFE || c == 0xFFFF)
				{
					isInvalidXmlChar = true;
				}
				// 0xA (\n), 0xD (\r), and 0x9 (\t) are INTENTIONALLY preserved.

				if (isInvalidXmlChar)
				{
					if (sb == null) sb = new System.Text.StringBuilder(processedText.Substring(0, i));
					sb.AppendFormat(@"[INVALID-XML-CHAR:U+{0:X4}]", (int)c); // "Kayýtsýz þartsýz sil/geçiþtir" yerine bir etiket býrakýyoruz
				}
				else
				{
					sb?.Append(c);
				}
			}

			return sb?.ToString() ?? processedText;
		}

		/// <summary>
		/// Copies a file line by line, deleting the matched characters. Each changed line adds its
		/// original text to errorMessage. Because WriteLine is used, every output line, including
		/// the last, ends with Environment.NewLine.
		/// </summary>
		private static void SanitizeLicenseFile(string inputFIle, string outputFile, ref string errorMessage)
		{
			using (StreamReader reader = new StreamReader(inputFIle))
			using (StreamWriter writer = new StreamWriter(outputFile))
			{
				string rawLine;
				while ((rawLine = reader.ReadLine()) != null)
				{
					bool isChanged;
					// Matches C0 controls except tab, LF and CR, plus DEL, C1 controls, surrogates
					// and U+FFFE/U+FFFF. The regex works on UTF-16 code units, so characters above
					// U+FFFF lose both halves of their pair.
					string xmlPattern = @"([\x00-\x08\x0B-\x0C\x0E-\x1F\x7F-\x9F\uD800-\uDFFF\uFFFE\uFFFF])";
					string cleanLine = CleanInvalidXmlChars(rawLine, xmlPattern, out isChanged);

					if (isChanged)
					{
						errorMessage += string.Format("{0}Invalid Char ->{1}", Environment.NewLine, rawLine);
					}

					writer.WriteLine(cleanLine);
				}
			}
		}
	}
}
