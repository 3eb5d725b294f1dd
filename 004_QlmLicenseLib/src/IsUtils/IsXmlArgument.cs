using System.Collections;
using System.IO;
using System.Text;
using System.Xml;


namespace IsUtils
{
    /// <summary>
    /// Summary description for is_XmlArgument
    /// </summary>
    public class IsXmlArgument
    {
        const string LCLASS = "IsXmlArgument";

        // Get/Set the number of elements
        public int NumElements { get; set; }

        // Get/Set the number of attributes
        public int NumAttributes { get; set; }

        private XmlTextWriter m_xmlWriter;

        // A MemoryStream to hold the generated code
        private MemoryStream m_fragmentStream;


        #region Protected methods

        // Defines the constructor for this class.
        public IsXmlArgument()
        {
            m_fragmentStream = new MemoryStream();

            // Passing false leaves out the byte order mark, so the fragment text does not start
            // with a BOM character.
            System.Text.Encoding encoding = new UTF8Encoding(false);

            m_xmlWriter = new XmlTextWriter(m_fragmentStream, encoding);

            m_xmlWriter.WriteProcessingInstruction(ik.a(326513), ik.a(326552));
        }

        #endregion


        #region Public methods

        /// <summary>
        /// Returns the bytes in this fragment.
        /// </summary>
        /// <returns>Byte array</returns>
        public byte[] GetByteFragment()
        {
            // The writer buffers output, so it is flushed before the stream is read; otherwise
            // recent elements would be missing.
            m_xmlWriter.Flush();

            string retVal = GetStringFragment();

            UTF8Encoding encoding = new UTF8Encoding(false, false);
            return encoding.GetBytes(retVal);
        }

        /// <summary>
        /// Gets the fragment as a UTF8 encoded string.
        /// </summary>
        /// <returns></returns>
        public string GetStringFragment()
        {
            m_xmlWriter.Flush();

            // GetBuffer returns the whole backing array, which can be longer than the data, so the
            // length is capped at the stream's Length to leave out unused zero bytes.
            string uniStr = Encoding.UTF8.GetString(m_fragmentStream.GetBuffer(), 0, (int)m_fragmentStream.Length);

            return uniStr;
        }

        // An element is tag plus an inner text.
        public void AddElement(string tag, string innerText)
        {
            ++NumElements;
            m_xmlWriter.WriteElementString(tag, innerText);
        }

        // A full element is tag plus attributes and inner text      
        public void AddFullElement(string tag)
        {
            // Each call must be paired with EndFullElement, and attributes may only be added
            // before any inner content is written.
            ++NumElements;
            m_xmlWriter.WriteStartElement(tag);
        }

        public void EndFullElement()
        {
            // This always writes an explicit closing tag, even for an element with no content.
            m_xmlWriter.WriteFullEndElement();
        }

        // An attribute for an element.  This must be called after AddFullElement.
        public void AddAttribute(string attribute, string val)
        {
            m_xmlWriter.WriteAttributeString(attribute, val);
            ++NumAttributes;
        }


        // Constructs a Hashtable with Attribute name/value pairs for the first element in the XML input string.
        public static Hashtable Load(string fragment, out string errorMessage)
        {
            Hashtable retVal = new Hashtable();

            errorMessage = string.Empty;

            try
            {
                XmlDocument doc = new XmlDocument();

                // To avoid injection attacks, we set the XmlResolver to zero so that no external DTD gets loaded 
                // when the XmlDocument.LoadXml() method calls out for DTD external entities...

                doc.XmlResolver = null;

                doc.LoadXml(fragment);

                // This walks every top-level node, not only the first element, so attributes of
                // later siblings land in the same table.
                for (XmlNode elementNode = doc.FirstChild; elementNode != null; elementNode = elementNode.NextSibling)
                {
                    try
                    {
                        if (null != elementNode.Attributes)
                        {
                            foreach (XmlAttribute attrib in elementNode.Attributes)
                            {
                                try
                                {
                                    // Hashtable.Add throws on a duplicate name, so a repeated
                                    // attribute keeps its first value and its error message is
                                    // appended instead of ending the scan.
                                    retVal.Add(attrib.Name, attrib.Value);
                                }
                                catch (System.Exception e)
                                {
                                    errorMessage += e.Message;
                                }
                            }
                        }
                    }
                    catch (System.Exception e)
                    {
                        errorMessage += e.Message;
                    }
                }
            }
            catch (System.Exception e)
            {
                // On a parse failure the table comes back empty and the message says why, so
                // callers must check errorMessage as well as the table.
                errorMessage += e.Message;
            }

            return retVal;
        }
        #endregion
    }
}
