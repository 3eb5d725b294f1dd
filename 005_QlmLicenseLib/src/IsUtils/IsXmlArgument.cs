/*
 * Builds an XML fragment in memory and reads one back. The constructor opens a RETs_ROOT element
 * on a UTF-8 writer over a memory stream. The Add methods append through XmlHelper and keep the
 * counts. A Get method closes the root and returns the stream's contents. Load turns a fragment's
 * top-level attributes into a name-to-value table.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

namespace IsUtils
{
	public class IsXmlArgument
	{
		private const string ClassName = "IsXmlArgument";

		private XmlTextWriter writer;
		private MemoryStream stream;
		private Int32 numElements;
		private Int32 numAttributes;

		public Int32 NumElements 
		{
			get { return numElements; }
			set { numElements = value; }
		}

		public Int32 NumAttributes 
		{
			get { return numAttributes; }
			set { numAttributes = value; }
		}
    
		public IsXmlArgument()
		{
			Encoding encoding;

			stream = new MemoryStream();

			// Passing false omits the byte-order mark, so the stream holds only the XML bytes.
			encoding = new UTF8Encoding(false);

			writer = new XmlTextWriter(stream, encoding);
			writer.WriteStartElement("RETs_ROOT");
		}

		public Byte [] GetByteFragment()
		{
			String s = GetStringFragment();

			return new UTF8Encoding(false, false).GetBytes(s);
		}

		public String GetStringFragment()
		{
			// This closes the root element, so call a Get method only once, after the last Add
			// call.
			writer.WriteEndElement();
			writer.Flush();
			String s = System.Text.Encoding.UTF8.GetString(stream.ToArray(), 0, (int)stream.Length);

			return s;
		}

		public void AddElement(string tag, string innerText)
		{
			numElements++;
			XmlHelper.AppendElement(writer, tag, innerText);
		}

		public void AddFullElement(string tag)
		{
			numElements++;
			XmlHelper.AppendEndElementWithWs(writer, tag);
		}

		public void EndFullElement()
		{
			XmlHelper.PrintEndElement(writer);
		}

		public void AddAttribute(string attribute, string val)
		{
			XmlHelper.AppendAttribute(writer, attribute, val);
			numAttributes++;
		}

		public static Hashtable Load(string fragment, out string errorMessage)
		{
			Hashtable dictionary = new Hashtable();
			errorMessage = String.Empty;
			try 
			{
				XmlDocument doc = new XmlDocument();
				// A null resolver stops LoadXml from fetching external DTDs or entities.
				doc.XmlResolver = null;
			
				doc.LoadXml(fragment);

				// Only attributes of top-level nodes are read, and child elements are not visited.
				// For "<RETs_ROOT a='1'/>" the table gets a mapped to "1", and a repeated name
				// keeps its last value.
				XmlNode node = doc.FirstChild;
				while (node != null)
				{
					try 
					{
						if (node.Attributes != null)
						{ 
							foreach (XmlAttribute attribute in node.Attributes)
							{ 
								try 
								{
									dictionary[attribute.Name] = attribute.Value;
								}
								catch (Exception err)
								{
									errorMessage += err.ToString();
								}
							}
						}
					}
					catch (Exception e)
					{
						errorMessage += e.ToString();
					}
					node = node.NextSibling;
				}
			}
			catch (Exception globalErr)
			{
				// Errors are appended to errorMessage rather than thrown, and the table still
				// holds whatever was read before the failure.
				errorMessage += globalErr.ToString();
			}
    
			return dictionary;
		}
	}
}
