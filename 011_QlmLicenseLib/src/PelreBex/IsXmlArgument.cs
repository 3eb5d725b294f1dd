/*
 * Builds an XML fragment in memory and parses a fragment back into a table of attribute names and
 * values. Each instance opens a root start element in its constructor. The Add and End methods
 * then write elements and attributes into a UTF-8 writer over a memory stream, counting them as
 * they go, and the Get methods flush and read back whatever has been written so far. Load is
 * static, uses no instance state, and collects attribute name and value pairs from the string it
 * is given.
 */
using System;
using System.Collections;
using System.Data.Common;
using System.Dynamic;
using System.IO;
using System.Text;
using System.Xml;
using QlmLicenseLib;
using GarmeFen;

namespace PelreBex
{
  public class IsXmlArgument
  {
    //---------------------------------------------------------------------------
    // private constants
    //---------------------------------------------------------------------------
    private const string Caption = "IsXmlArgument";   // msgbox caption

    private XmlTextWriter xmlWriter = null;
    private MemoryStream memoryStream = new MemoryStream();
    private int numElements = 0;
    private int numAttributes = 0;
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
      // generate xml PostData content
      Encoding wEncodingCode = new UTF8Encoding(false);
      // instantiate an xmltextwriter object
      // create xmltextwriter using memorystream object to write post parameters
      xmlWriter = new System.Xml.XmlTextWriter(memoryStream, wEncodingCode);
      // The root element stays open, so the Get methods return it unclosed unless EndFullElement
      // has been called once more for it.
      xmlWriter.WriteStartElement(Custom.QLM_XML_OUTPUT_HEADER);
    }
    public byte[] GetByteFragment()
    {
      xmlWriter.Flush();
      string fragment = GetStringFragment();
      return Encoding.UTF8.GetBytes(fragment);
    }
    public string GetStringFragment()
    {
      xmlWriter.Flush();
      // GetBuffer returns the stream's whole internal array, which can be longer than the data
      // written, so Length limits the decode to the bytes actually written.
      string fragment = Encoding.UTF8.GetString(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
      return fragment;
    }
    public void AddElement(string tag, string innerText)
    {
      numElements++;
      xmlWriter.WriteElementString(tag, innerText);
    }
    public void AddFullElement(string tag)
    {
      numElements++;
      xmlWriter.WriteStartElement(tag);
    }
    public void EndFullElement()
    {
      xmlWriter.WriteEndElement();
    }
    // element attribute
    public void AddAttribute(string attribute, string val)
    {
      // XmlTextWriter only accepts an attribute directly after a start element (the constructor's
      // root or AddFullElement) and before any child content; otherwise it throws.
      xmlWriter.WriteAttributeString(attribute, val);
      numAttributes++;
    }
    public static Hashtable Load(string fragment, out string errorMessage)
    {
      // load the passed XmlExchange Headers
      Hashtable hashTable = new System.Collections.Hashtable();
      errorMessage = string.Empty;

      try
      {
        // build a dom with the fragment
        XmlDocument xmlDocument = new System.Xml.XmlDocument();
        // With no resolver, external DTDs and entities are not fetched while parsing.
        xmlDocument.XmlResolver = null;
        xmlDocument.InnerXml = fragment;
        // Only top-level nodes are walked, not their descendants, so "<r a='1' b='2'><c
        // d='3'/></r>" yields just a=1 and b=2.
        XmlNode wXmlNode = xmlDocument.FirstChild;
        while (wXmlNode != null)
        {
          try
          {
            if (wXmlNode.Attributes != null)
            {
              foreach (XmlAttribute attribute in wXmlNode.Attributes)
              {
                try
                {
                  hashTable.Add(attribute.Name, attribute.Value);
                }
                catch (Exception exception)
                {
                  errorMessage += exception.Message;
                }
              }
            }
          }
          catch (Exception exception)
          {
            errorMessage += exception.Message;
          }
          wXmlNode = wXmlNode.NextSibling;
        }
      }
      catch (Exception exception)
      {
        // Malformed input fails before the loop, so the table comes back empty and errorMessage
        // holds the parser's message.
        errorMessage += exception.Message;
      }
      return hashTable;
    }
  }
}
