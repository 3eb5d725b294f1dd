/*
 * Builds XML text in memory under a single root element, and reads attributes back out of such
 * text. An instance wraps an XmlTextWriter over a MemoryStream: the constructor opens the root,
 * the Add and End methods write into it and keep counts, and the Get methods flush and return what
 * has been written so far. The root is never closed, so the result is a fragment.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

namespace PelreBex
{
    public class IsXmlArgument
    {
        const string sMod = "IsXmlArgument";
        XmlTextWriter writer;
        MemoryStream oMemoryStream;

        int _nNumElements = 0;
        int _nNumAttributes = 0;

        public int NumElements
        {
            get { return _nNumElements; }
            set { _nNumElements = value; }
        }
        public int NumAttributes
        {
            get { return _nNumAttributes; }
            set { _nNumAttributes = value; }
        }
        /// <summary>
        /// StringTable supplies the root's name and namespace. UTF8Encoding(false) writes no byte
        /// order mark, so the decoded text does not start with one.
        /// </summary>
        public IsXmlArgument()
        {
            // Create a new stream to write to 

            Encoding oEncoding = new UTF8Encoding(false);

            oMemoryStream = new MemoryStream();
            // Create a writer that outputs to the Stream.
            writer = new XmlTextWriter(oMemoryStream, oEncoding);

            // Open the root node.
            writer.WriteStartElement(StringTable.Resolve(68107), StringTable.Resolve(68174));
        }
        /// <summary>
        /// Decodes the UTF-8 stream and re-encodes it as little-endian UTF-16 without a byte order
        /// mark, so "a" becomes the bytes 0x61 0x00.
        /// </summary>
        public byte[] GetByteFragment()
        {
            writer.Flush();

            string sxml = GetStringFragment();

            UnicodeEncoding oUnicodeEncoding = new UnicodeEncoding();

            return oUnicodeEncoding.GetBytes(sxml);
        }
        public string GetStringFragment()
        {
            writer.Flush();
            Encoding oEncoding = new UTF8Encoding(false);
            // GetBuffer returns the whole backing array, which can be longer than the data
            // written, so decoding stops at Length.
            return oEncoding.GetString(oMemoryStream.GetBuffer(), 0, (int)oMemoryStream.Length);
        }
        public void AddElement(string tag, string innerText)
        {
            // EndFullElement never lowers this count.
            _nNumElements++;
            writer.WriteElementString(tag, innerText);
        }
        /// <summary>
        /// The element stays open until EndFullElement; write its attributes before any child
        /// content.
        /// </summary>
        public void AddFullElement(string tag)
        {
            _nNumElements++;
            writer.WriteStartElement(tag);
        }
        public void EndFullElement()
        {
            writer.WriteEndElement();
        }
        public void AddAttribute(string attribute, string val)
        {
            writer.WriteAttributeString(attribute, val);
            _nNumAttributes++;
        }
        /// <summary>
        /// Only the top-level element's attributes are read, and child elements are skipped. A
        /// duplicate name keeps the first value and appends the error. A parse failure returns an
        /// empty table with the message set.
        /// </summary>
        public static Hashtable Load(string fragment, out string errorMessage)
        {
            Hashtable htb = new Hashtable();

            errorMessage = string.Empty;

            try
            {
                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.LoadXml(fragment);

                for (XmlNode node = xdoc.FirstChild; node != null; node = node.NextSibling)
                {
                    try
                    {
                        if (node.Attributes != null)
                        {
                            foreach (Object o in node.Attributes)
                            {
                                if (o is XmlAttribute oAttr)
                                {
                                    try
                                    {
                                        htb.Add(oAttr.Name, oAttr.Value);
                                    }
                                    catch (Exception Ex)
                                    {
                                        errorMessage = errorMessage + ExUtil.ErrorString(Ex);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception Ex)
                    {
                        errorMessage = errorMessage + ExUtil.ErrorString(Ex);
                    }
                }
            }
            catch (Exception Ex)
            {
                errorMessage = errorMessage + ExUtil.ErrorString(Ex);
            }

            return htb;
        }
    }
}
