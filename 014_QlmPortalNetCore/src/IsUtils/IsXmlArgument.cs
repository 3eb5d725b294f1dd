/*
 * Writes an XML fragment into an in-memory UTF-8 stream, counting elements and attributes as they
 * are written, and parses XML text back into a Hashtable of attribute name/value pairs. Callers
 * open elements with AddFullElement, add attributes right after, close with EndFullElement, then
 * read the buffer through GetStringFragment or GetByteFragment, both of which flush the writer
 * first.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections;

namespace IsUtils
{
	public class IsXmlArgument
	{
		private const string tracePrefix = "IsXmlArgument";

		private int numElements;
		private int numAttributes;

		private XmlTextWriter xmlWriter;
		private MemoryStream memStream;

		public int NumElements { get { return numElements; } set { numElements = value; } }
		public int NumAttributes { get { return numAttributes; } set { numAttributes = value; } }

		public IsXmlArgument()
		{
			// Passing false omits the byte-order mark, so the buffer starts directly with the
			// processing instruction.
			Encoding iso = new UTF8Encoding(false);
      memStream = new MemoryStream();
      xmlWriter = new XmlTextWriter(memStream, iso);
      xmlWriter.WriteProcessingInstruction("xml", "version=\"1.0\"");
    }

		public byte[] GetByteFragment()
		{
      xmlWriter.Flush();
      string fragment = this.GetStringFragment();
      UTF8Encoding utf8 = new UTF8Encoding(false, false);
      return (utf8.GetBytes(fragment));
    }

		public string GetStringFragment()
		{
      xmlWriter.Flush();
      // GetBuffer returns the whole backing array, which can be longer than the data; Length
      // limits decoding to the bytes actually written.
      return (Encoding.UTF8.GetString(memStream.GetBuffer(), 0, (int)memStream.Length));
    }

    public void AddElement(string tag, string innerText)
    {
      numElements += 1;
      xmlWriter.WriteElementString(tag, innerText);
    }

    public void AddFullElement(string tag)
    {
      numElements += 1;
      xmlWriter.WriteStartElement(tag);
    }
    
    public void EndFullElement()
    {
			xmlWriter.WriteFullEndElement();
    }

    public void AddAttribute(string attribute, string val)
    {
      xmlWriter.WriteAttributeString(attribute, val);
      numAttributes += 1;
    }

    public static Hashtable Load(string fragment, out string errorMessage)
    {
      Hashtable result = new Hashtable();
			errorMessage = String.Empty;

      try
      {
        XmlDocument doc = new XmlDocument();
				// With no resolver, external resources referenced by the text are not fetched
				// during parsing.
				doc.XmlResolver = null;
        doc.LoadXml(fragment);

        // Only top-level siblings are walked, so attributes on nested elements are never
        // collected; non-element nodes have null Attributes and add nothing.
        XmlNode node = doc.FirstChild;
        while (node != null)
        {
          try
          {
            if (node.Attributes != null)
            {
              foreach (XmlAttribute attr in node.Attributes)
              {
                try
                {
                  // Hashtable.Add throws on a duplicate name, so the first value is kept, the
                  // message is appended, and the loop continues.
                  result.Add(attr.Name, attr.Value);
                }
                catch (Exception ex)
                {
                  errorMessage += ex.Message;
                }
              }
            }
          }
          catch (Exception ex)
          {
            errorMessage += ex.Message;
          }
          node = node.NextSibling;
        }
      }
      catch (Exception ex)
      {
        // A parse failure leaves the table empty and reports only through errorMessage, never by
        // throwing.
        errorMessage += ex.Message;
      }
      return result;
    }
  }
}
