/*
 * Builds a small UTF-8 XML fragment in memory and parses attributes back out of one. An instance
 * wraps an XmlTextWriter over a MemoryStream that it opens with a processing instruction. Callers
 * then add elements and attributes in document order, while counters track how many of each were
 * written. The static Load takes the fragment text and returns the root element's attributes as a
 * name-to-value Hashtable, reporting failures as text rather than throwing.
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
        private XmlTextWriter writer;
        private MemoryStream stream;
        /// <summary>
        /// Counts elements started through AddElement or AddFullElement; the public setter can
        /// overwrite it.
        /// </summary>
        private int numElements;
        private int numAttributes;

        public int NumElements
        {
            get { return numElements; }
            set { numElements = value; }
        }

        public int NumAttributes
        {
            get { return numAttributes; }
            set { numAttributes = value; }
        }

        public IsXmlArgument()
        {
            Encoding encoding;
            stream = new MemoryStream();
            // Passing false omits the byte-order mark, so the fragment text starts directly with
            // the processing instruction.
            encoding = new UTF8Encoding(false);
            writer = new XmlTextWriter(stream, encoding);
            writer.WriteProcessingInstruction(StringTable.GetResourceString(43699), StringTable.GetResourceString(43695));
        }

        public byte[] GetByteFragment()
        {
            writer.Flush();
            string fragment = GetStringFragment();
            return new UTF8Encoding(false).GetBytes(fragment);
        }

        public string GetStringFragment()
        {
            writer.Flush();
            // GetBuffer can return more bytes than were written, so Length bounds the decode; the
            // Flush before it moves pending writer output into the stream.
            return Encoding.UTF8.GetString(stream.GetBuffer(), 0, (int)stream.Length);
        }

        public void AddElement(string tag, string innerText)
        {
            // The count goes up before the write, so it still rises if the write throws.
            numElements = numElements + 1;
            writer.WriteStartElement(tag);
            writer.WriteString(innerText);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Leaves the element open for AddAttribute and nested content; each call needs a matching
        /// EndFullElement.
        /// </summary>
        public void AddFullElement(string tag)
        {
            numElements = numElements + 1;
            writer.WriteStartElement(tag);
        }

        public void EndFullElement()
        {
            writer.WriteEndElement();
        }

        public void AddAttribute(string attribute, string val)
        {
            // Valid only right after an element start, before any text or child is written.
            writer.WriteAttributeString(attribute, val);
            numAttributes = numAttributes + 1;
        }

        public static Hashtable Load(string fragment, out string errorMessage)
        {
            Hashtable table = new Hashtable();
            errorMessage = string.Empty;
            try
            {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.LoadXml(fragment);
                XmlNode node = document.DocumentElement;
                // Starts at the root and moves through top-level siblings only; child elements are
                // never visited.
                while (node != null)
                {
                    try
                    {
                        if (node.Attributes != null)
                        {
                            IEnumerator enumerator = node.Attributes.GetEnumerator();
                            try
                            {
                                while (enumerator.MoveNext())
                                {
                                    XmlAttribute attribute = (XmlAttribute)enumerator.Current;
                                    try
                                    {
                                        // Hashtable.Add throws on a name already present, so the
                                        // first value is kept and the exception text is appended.
                                        table.Add(attribute.Name, attribute.Value);
                                    }
                                    catch (Exception ex)
                                    {
                                        errorMessage = errorMessage + ex;
                                    }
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
                    catch (Exception ex)
                    {
                        errorMessage = errorMessage + ex;
                    }
                    node = node.NextSibling;
                }
            }
            catch (Exception ex)
            {
                // A parse failure lands here, so the caller gets an empty table plus a non-empty
                // errorMessage.
                errorMessage = errorMessage + ex;
            }
            return table;
        }
    }
}
