using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;


namespace IsUtils
{
	/// <summary>
	/// Builds an XML fragment in memory through a UTF-8 writer, counting the elements and
	/// attributes written; the static Load reads attributes back out of such text.
	/// </summary>
	public class IsXmlArgument
	{
		public int NumElements{set {numElements = value;}	get{return numElements;}}
		public int NumAttributes{set {numAttributes = value;}	get{return numAttributes;}}
		private const string IsXmlArgumentTraceId = "IsXmlArgument";
		
		public IsXmlArgument()
		{
			Encoding encoding = null;
            myMemoryStream = new MemoryStream();
			// The false argument turns off the byte order mark, so the buffer starts directly with
			// the declaration written next.
			encoding = new UTF8Encoding(false);
			myWriter = new XmlTextWriter(myMemoryStream, encoding);
			myWriter.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
        }
		
		// returns the serialized fragment. Also makes sure the writer is flushed before.
		public byte [] GetByteFragment()
		{
			myWriter.Flush();
			String xml = GetStringFragment();
            return Encoding.UTF8.GetBytes(xml);
        }

		public string GetStringFragment() 
		{
			myWriter.Flush();
			// GetBuffer can return an array longer than the data written, so decoding stops at
			// Length to leave out the unused tail.
			return Encoding.UTF8.GetString (myMemoryStream.GetBuffer(), 0, (int) myMemoryStream.Length);
		}

		// adds a new element
		public void AddElement(string tag, string innerText) 
		{
			numElements ++;
			// Writes a complete element in one call, unlike AddFullElement, which leaves it open.
			myWriter.WriteElementString(tag, innerText);
		}

        // starts a new element
        public void AddFullElement(string tag)
        {
			numElements ++;
            // The element stays open until EndFullElement, and attributes can only be added while
            // its start tag is still open.
            myWriter.WriteStartElement(tag);
        }

        // ends the element
        public void EndFullElement()
        {
            myWriter.WriteEndElement();
        }

        // adds an attribute
        public void AddAttribute(string attribute, string val)
        {
            // Throws from the writer unless a start tag opened by AddFullElement is still open.
            myWriter.WriteAttributeString(attribute, val);
			numAttributes ++;
        }

        static public Hashtable Load(string fragment, out string errorMessage)
        {
            Hashtable table = new Hashtable();
            errorMessage = String.Empty;
            try
            {
                XmlDocument doc = new XmlDocument();
				// With no resolver, external entities and DTDs are not fetched while parsing.
				doc.XmlResolver = null;
                doc.LoadXml(fragment);

                // Go through the elements
                XmlNode node = doc.DocumentElement;
                // Visits the root and its following siblings only, so attributes of nested
                // elements are never read: for "<a x='1'><b z='2'/></a>" the table holds only x.
                while (node != null)
                {
                    try
                    {
                        if (node.Attributes != null)
                        {
                            // Go through the attributes
                            foreach (XmlAttribute a in node.Attributes)
                            {
								try 
								{
									// A repeated attribute name overwrites the earlier value.
									table[a.Name] = a.Value;
								}
								catch (Exception e)
								{
									errorMessage += e.ToString();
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
            catch (Exception e)
            {
                // When parsing fails, the table comes back empty and the exception text is added
                // to errorMessage.
                errorMessage += e.ToString();
            }
            return table;
        }

        private MemoryStream myMemoryStream;
        private XmlTextWriter myWriter;
		/// <summary>
		/// Counts elements started, whether or not they were ended.
		/// </summary>
		private int numElements = 0;
		private int numAttributes = 0;
    }
}
