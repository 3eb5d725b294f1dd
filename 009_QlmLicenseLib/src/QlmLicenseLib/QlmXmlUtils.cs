/*
 * Static helpers read and write typed values in XML attributes and element text, load XML from
 * files and strings into XmlDocument, XPathDocument and DataSet, and store string arrays as
 * numbered attributes. Most helpers catch every exception and hand back a default or null instead,
 * so a missing node, a missing attribute and a malformed value look the same to the caller.
 * Attribute getters take the caller's default, while the Read*Property family falls back to false,
 * empty or zero. No state is shared between calls, so the methods can be used in any order.
 */
using System;


namespace QlmLicenseLib
{
  public class QlmXmlUtils
  {
    private const string BTKey = "QlmXmlUtils";

    /// <summary>
    /// Joins a property name to an item index when naming array attributes, so property "Feature"
    /// becomes attributes "Feature__0", "Feature__1" and so on.
    /// </summary>
    public const string INSTANCE_SEPARATOR = "__";

    /////////////////////////////////////////////////////////////////////////////////////////////////////////
    // Handle XML files
    //
    /////////////////////////////////////////////////////////////////////////////////////////////////////////

    static public string GetStringAttribute(System.Xml.XmlNode xmlNode, string strAttribute, string strDefault)
    {
      // Returns strDefault when the node is null, the attribute is absent, or anything throws. An
      // attribute that is present but empty returns an empty string, not the default.
      string strResult = strDefault;
      try
      {
        if (xmlNode != null)
        {
          if (xmlNode.Attributes[strAttribute] != null)
          {
            strResult = xmlNode.Attributes[strAttribute].Value;
          }
        }
      }
      catch (Exception e)
      {
      }

      return strResult;
    }

 

    /// <summary>
    /// Falls back to bDefault for a null node, a missing attribute, an empty value, or text that
    /// Convert.ToBoolean rejects.
    /// </summary>
    static public bool GetBoolAttribute(System.Xml.XmlNode xmlNode, string strAttribute, bool bDefault)
    {
      bool bResult = bDefault;
      try
      {
        if (xmlNode != null)
        {
          if (xmlNode.Attributes[strAttribute] != null)
          {
            string strTemp = xmlNode.Attributes[strAttribute].Value;
            if (strTemp.Length > 0)
            {
              // Convert.ToBoolean accepts "true" or "false" in any letter case, so values such as
              // "1" or "yes" throw and the default is kept.
              bResult = Convert.ToBoolean(strTemp);
            }
          }
        }
      }
      catch (Exception e)
      {
      }

      return bResult;
    }


    /// <summary>
    /// Applies the same lookup, empty check and conversion as GetBoolAttribute, so both give the
    /// same result for the same input.
    /// </summary>
    static public bool GetIsBoolAttribute(System.Xml.XmlNode xmlNode, string strAttribute, bool bDefault)
    {
      bool bResult = bDefault;
      try
      {
        if (xmlNode != null)
        {
          if (xmlNode.Attributes[strAttribute] != null)
          {
            string strTemp = xmlNode.Attributes[strAttribute].Value;
            if (strTemp.Length > 0)
            {
              bResult = Convert.ToBoolean(strTemp);
            }
          }
        }
      }
      catch (Exception e)
      {
      }

      return bResult;
    }


    /// <summary>
    /// Out-of-range text keeps the default: "-1" or "4294967296" makes Convert.ToUInt32 throw, the
    /// exception is caught, and nDefault is returned.
    /// </summary>
    static public uint GetUInt32Attribute(System.Xml.XmlNode xmlNode, string strAttribute, uint nDefault)
    {
      uint uResult = nDefault;
      try
      {
        if (xmlNode != null)
        {
          if (xmlNode.Attributes[strAttribute] != null)
          {
            string strTemp = xmlNode.Attributes[strAttribute].Value;
            if (strTemp.Length > 0)
            {
              uResult = Convert.ToUInt32(strTemp);
            }
          }
        }
      }
      catch (Exception e)
      {
      }

      return uResult;
    }

    /// <summary>
    /// Signed counterpart of GetUInt32Attribute, so "-1" parses here, but non-numeric text or a
    /// value outside the int range returns nDefault.
    /// </summary>
    static public int GetInt32Attribute(System.Xml.XmlNode xmlNode, string strAttribute, int nDefault)
    {
      int uResult = nDefault;
      try
      {
        if (xmlNode != null)
        {
          if (xmlNode.Attributes[strAttribute] != null)
          {
            string strTemp = xmlNode.Attributes[strAttribute].Value;
            if (strTemp.Length > 0)
            {
              uResult = Convert.ToInt32(strTemp);
            }
          }
        }
      }
      catch (Exception e)
      {
      }

      return uResult;
    }

    /// <summary>
    /// Changes only an attribute that already exists and never creates one, so a call for a missing
    /// attribute does nothing. Use AddBoolAttribute when the attribute may be missing.
    /// </summary>
    static public void SetBoolAttribute(System.Xml.XmlNode xmlNode, string strAttribute, bool bValue)
    {
      try
      {
        if (xmlNode != null)
        {
          System.Xml.XmlAttribute xmlAttr = xmlNode.Attributes[strAttribute];
          if (xmlAttr != null)
          {
            string strTemp = Convert.ToString(bValue);
            xmlAttr.Value = strTemp;
          }
        }
      }
      catch (Exception e)
      {
      }
    }

    /// <summary>
    /// Writes the number in invariant digit form through Convert.ToString. As with the other
    /// setters, a missing attribute is left missing.
    /// </summary>
    static public void SetUInt32Attribute(System.Xml.XmlNode xmlNode, string strAttribute, uint nValue)
    {
      try
      {
        if (xmlNode != null)
        {
          System.Xml.XmlAttribute xmlAttr = xmlNode.Attributes[strAttribute];
          if (xmlAttr != null)
          {
            string strTemp = Convert.ToString(nValue);
            xmlAttr.Value = strTemp;
          }
        }
      }
      catch (Exception e)
      {
      }
    }

    static public void SetStringAttribute(System.Xml.XmlNode xmlNode, string strAttribute, string strValue)
    {
      try
      {
        if (xmlNode != null)
        {
          System.Xml.XmlAttribute xmlAttr = xmlNode.Attributes[strAttribute];
          if (xmlAttr != null)
          {
            xmlAttr.Value = strValue;
          }
        }
      }
      catch (Exception e)
      {
      }
    }

    /// <summary>
    /// Updates the attribute when it exists and otherwise creates it through doc and appends it to
    /// the node. doc must own xmlNode, because an attribute created by another document cannot be
    /// appended to it. A null node makes the call a no-op.
    /// </summary>
    static public void AddStringAttribute(System.Xml.XmlDocument doc, System.Xml.XmlNode xmlNode, string strAttribute, string strValue)
    {
      try
      {
        if (xmlNode != null)
        {
          System.Xml.XmlAttribute xmlAttr = xmlNode.Attributes[strAttribute];
          if (xmlAttr != null)
          {
            xmlAttr.Value = strValue;
            return;
          }

          System.Xml.XmlAttribute attr = doc.CreateAttribute(strAttribute);
          attr.Value = strValue;

          xmlNode.Attributes.Append(attr);
        }
      }
      catch
      {
        System.Xml.XmlAttribute attr = doc.CreateAttribute(strAttribute);
        attr.Value = strValue;

        xmlNode.Attributes.Append(attr);
      }
    }

    /// <summary>
    /// Works like AddStringAttribute, with the number converted to text before it is stored.
    /// </summary>
    static public void AddUInt32Attribute(System.Xml.XmlDocument doc, System.Xml.XmlNode xmlNode, string strAttribute, uint uValue)
    {
      try
      {
        if (xmlNode != null)
        {
          System.Xml.XmlAttribute xmlAttr = xmlNode.Attributes[strAttribute];
          if (xmlAttr != null)
          {
            xmlAttr.Value = Convert.ToString(uValue);
            return;
          }

          System.Xml.XmlAttribute attr = doc.CreateAttribute(strAttribute);
          attr.Value = Convert.ToString(uValue);

          xmlNode.Attributes.Append(attr);
        }
      }
      catch 
      {
        System.Xml.XmlAttribute attr = doc.CreateAttribute(strAttribute);
        attr.Value = Convert.ToString(uValue);

        xmlNode.Attributes.Append(attr);
      }
    }


    /// <summary>
    /// Works like AddStringAttribute for a bool, which is stored as "True" or "False".
    /// </summary>
    static public void AddBoolAttribute(System.Xml.XmlDocument doc, System.Xml.XmlNode xmlNode, string strAttribute, bool bValue)
    {
      try
      {
        if (xmlNode != null)
        {
          System.Xml.XmlAttribute xmlAttr = xmlNode.Attributes[strAttribute];
          if (xmlAttr != null)
            xmlAttr.Value = Convert.ToString(bValue);
          else
          {
            System.Xml.XmlAttribute attr = doc.CreateAttribute(strAttribute);
            attr.Value = Convert.ToString(bValue);

            xmlNode.Attributes.Append(attr);
          }
        }
      }
      catch 
      {
        System.Xml.XmlAttribute attr = doc.CreateAttribute(strAttribute);
        attr.Value = Convert.ToString(bValue);

        xmlNode.Attributes.Append(attr);
      }
    }

    /// <summary>
    /// The first lookup always runs against the whole document, while missing nodes are created
    /// under nodeParent, or under the document root when nodeParent is null. Without bCreate, a
    /// failed lookup returns null.
    /// </summary>
    static public System.Xml.XmlNode SelectSingleNode(System.Xml.XmlDocument doc, 
      System.Xml.XmlNode nodeParent, string xpath, bool bCreate)
    {
      System.Xml.XmlNode xmlNode = doc.SelectSingleNode(xpath);
      // Example: xpath "/config/license/key" where only config exists: config is found, then
      // license and key are created in turn, and the new key element is returned.
      if (xmlNode == null & bCreate)
      {
        char[] separator = { '/' };
        string[] restOfPath;
        restOfPath = xpath.Split(separator, StringSplitOptions.RemoveEmptyEntries);

        if (nodeParent == null)
          nodeParent = doc;

        // Each segment is resolved relative to the node found or created in the previous step, so
        // segments must be plain element names. Empty segments, such as one from a leading '/', are dropped.
        for (int i = 0; i < restOfPath.GetLength(0); i++)
        {
          xmlNode = nodeParent.SelectSingleNode(restOfPath[i]);
          if (xmlNode == null)
          {
            xmlNode = doc.CreateElement(restOfPath[i]);
            nodeParent.AppendChild(xmlNode);
          }
          nodeParent = xmlNode;
        }
      }
      return xmlNode;
    }

    /// <summary>
    /// node is assigned before it is appended, so if AppendChild throws, for instance on a null
    /// nodeParent, the created element is still returned, just unattached. Null comes back only
    /// when CreateElement itself fails.
    /// </summary>
    static public System.Xml.XmlNode AddNode(System.Xml.XmlDocument doc, System.Xml.XmlNode nodeParent, string name)
    {
      System.Xml.XmlNode node = null;
      try
      {
        node = doc.CreateElement(name);
        nodeParent.AppendChild(node);
      }
      catch (Exception e)
      {
      }
      return node;
    }


    /// <summary>
    /// Searches only the direct children of startNode, not deeper descendants, and returns the
    /// first child carrying the attribute. It returns null when none matches or startNode is null.
    /// </summary>
    static public System.Xml.XmlNode FindAttribute(System.Xml.XmlNode startNode, string strAttribute)
    {
      try
      {
        for (System.Xml.XmlNode node = startNode.FirstChild; node != null; node = node.NextSibling)
        {
          try
          {
            // Children without an attribute collection, such as text or comment nodes, throw here
            // and are skipped, so the loop keeps going.
            if (node.Attributes[strAttribute] != null)
              return node;
          }
          catch
          {
          }
        }
      }
      catch (Exception e)
      {
      }
      return null;
    }


    static public System.Xml.XmlNode FindAttribute(System.Xml.XmlNode startNode, string strAttribute, string strValue)
    {
      try
      {
        for (System.Xml.XmlNode node = startNode.FirstChild; node != null; node = node.NextSibling)
        {
          try
          {
            System.Xml.XmlAttribute attrib = node.Attributes[strAttribute];
            if (attrib != null)
            {
              // The value comparison ignores letter case, so "ABC" matches "abc".
              if (string.Compare(attrib.Value, strValue, true) == 0)
                return node;
            }
          }
          catch
          {
          }
        }
      }
      catch (Exception e)
      {
      }
      return null;
    }



    /// <summary>
    /// The XmlDocument is created before anything can fail, so a missing file or malformed XML
    /// yields an empty document, not null. Callers must test its content to detect failure.
    /// </summary>
    static public System.Xml.XmlDocument LoadDocument(string strFileName)
    {
      System.IO.StreamReader reader = null;

      // read Xml file
      System.Xml.XmlDocument xmlDoc = null;
      try
      {
        xmlDoc = new System.Xml.XmlDocument();
        // With no resolver, references to external DTDs or entities are not fetched while the text
        // is parsed.
        xmlDoc.XmlResolver = null;

        reader = System.IO.File.OpenText(strFileName);
        string strXmlString = reader.ReadToEnd();
        xmlDoc.LoadXml(strXmlString);
      }
      catch (System.Xml.XmlException xmlEx)
      {
      }
      catch (Exception e)
      {
      }
      // The reader is closed outside the try block, so the file handle is released on both the
      // success and the failure path.
      if (reader != null)
        reader.Close();

      return xmlDoc;
    }
 

    /// <summary>
    /// This function loads the XML file xmlFile into an XPathDocument
    /// and using an XPath expression provided in xpath extracts an attribute value from
    /// the document. Allowed Xpath expressions : /, //, ., .., @, and identifiers.
    /// eg. //root/@attribute1. 
    /// </summary>
    static public string GetAttributeFromXmlFile(string strXmlFile, string xpath, string attribute)
    {
      try
      {
        System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
        // DTDs in the file are parsed, but because the resolver is null no external resource they
        // point to is loaded.
        settings.DtdProcessing = System.Xml.DtdProcessing.Parse;
        settings.XmlResolver = null;
        System.Xml.XPath.XPathDocument doc;
        using (System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(strXmlFile, settings))
        {
          doc = new System.Xml.XPath.XPathDocument(xmlReader);
        }
        if (doc != null)
        {
          System.Xml.XPath.XPathNodeIterator iter = doc.CreateNavigator().Select(xpath); 
          if (iter.MoveNext())
          {
            System.Xml.XPath.XPathNavigator nav = iter.Current;
            // If the attribute is missing, MoveToAttribute returns false and an empty string is
            // returned.
            if (nav.MoveToAttribute(attribute, ""))
              return nav.Value;
          }
        }
      }
      catch 
      {
      }
      return string.Empty;
    }


   
    /// <summary>
    /// Returns null when the file cannot be read or parsed or the XPath expression is invalid.
    /// </summary>
    static public System.Xml.XPath.XPathNodeIterator GetXPathNodeIterator(string strXmlFile, string xpath)
    {
      try
      {
        System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
        settings.DtdProcessing = System.Xml.DtdProcessing.Parse;
        settings.XmlResolver = null;
        System.Xml.XPath.XPathDocument doc;
        using (System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(strXmlFile, settings))
        {
          // XPathDocument holds the whole parsed content in memory, so the returned iterator stays
          // usable after the reader is disposed at the end of the using block.
          doc = new System.Xml.XPath.XPathDocument(xmlReader);
        }
        if (doc != null)
        {
          return doc.CreateNavigator().Select(xpath);
        }
      }
      catch 
      {
      }

      return null;
    }


    /// <summary>
    /// Only the first node the expression selects is examined. An invalid expression or an empty
    /// selection returns an empty string.
    /// </summary>
    static public string GetAttributeFromXPath(System.Xml.XPath.XPathNavigator nav, string xpath, string attribute)
    {
      // get xmlnode based on xpath, and then get attribute value
      string strResult = string.Empty;
      try
      {
        System.Xml.XPath.XPathNodeIterator iter = nav.Select(xpath);
        if (iter.MoveNext())
        {
          System.Xml.XPath.XPathNavigator nav2 = iter.Current;
          // A missing attribute leaves strResult as it is.
          if (nav2.MoveToAttribute(attribute, ""))
            strResult = nav2.Value;
        }
      }
      catch (Exception e)
      {
      }

      return strResult;
    }



    /// <summary>
    /// strObject plays no part in the lookup. A missing attribute or a value Convert.ToBoolean
    /// rejects returns false.
    /// </summary>
    static public bool ReadBoolProperty(System.Xml.XmlAttributeCollection dictAttributes, string strObject, string strProperty)
    {
      try
      {
        System.Xml.XmlAttribute ximgProperty = dictAttributes[strProperty];
        if (ximgProperty != null)
        {
          return Convert.ToBoolean(ximgProperty.Value);
        }
      }
      catch (Exception e)
      {
      }
      return false;
    }


    static public string ReadStringProperty(System.Xml.XmlAttributeCollection dictAttributes, string strObject, string strProperty)
    {
      try
      {
        System.Xml.XmlAttribute ximgProperty = dictAttributes[strProperty];
        if (ximgProperty != null)
        {
          return ximgProperty.Value;
        }
      }
      catch (Exception e)
      {
      }
      return string.Empty;
    }


    /// <summary>
    /// Returns 0 for a missing attribute, non-numeric text or a value outside the uint range, so a
    /// stored "0" cannot be told apart from a failure.
    /// </summary>
    static public uint ReadUInt32Property(System.Xml.XmlAttributeCollection dictAttributes, string strObject, string strProperty)
    {
      try
      {
        System.Xml.XmlAttribute ximgProperty = dictAttributes[strProperty];
        if (ximgProperty != null)
        {
          return Convert.ToUInt32(ximgProperty.Value);
        }
      }
      catch (Exception e)
      {
      }
      return 0;
    }


    /// <summary>
    /// Values above 65535 overflow Convert.ToUInt16 and return 0, for example "70000".
    /// </summary>
    static public ushort ReadUInt16Property(System.Xml.XmlAttributeCollection dictAttributes, string strObject, string strProperty)
    {
      try
      {
        System.Xml.XmlAttribute ximgProperty = dictAttributes[strProperty];
        if (ximgProperty != null)
        {
          return Convert.ToUInt16(ximgProperty.Value);
        }
      }
      catch (Exception e)
      {
      }
      return 0;
    }


    /// <summary>
    /// Collects the values stored as numbered attributes, starting at index 0 and stopping at the
    /// first missing index. Example: Feature__0="a", Feature__1="", Feature__2="c" and no
    /// Feature__3 yields ["a","c"], because empty values are skipped but the index still advances.
    /// </summary>
    static public string[] ReadArrayProperty(System.Xml.XmlAttributeCollection dictAttributes,
      string strObject, string strProperty, int minItems)
    {
      System.Collections.ArrayList arrTemp = new System.Collections.ArrayList();

      try
      {
        string strItemName = string.Empty;
        int nItem = 0;
        while (true)
        {
          strItemName = string.Format("{0}{1}{2}", strProperty, INSTANCE_SEPARATOR, nItem);
          string strItem = string.Empty;
          if (dictAttributes[strItemName] == null)
            break;
          strItem = dictAttributes[strItemName].Value;
          if (strItem == null)
            break;
          if (strItem.Length > 0)
            arrTemp.Add(strItem);

          nItem++;
        }
      }
      catch (Exception e)
      {
      }

      int nItems = arrTemp.Count;

      // minItems only widens the result: with ["a","c"] and minItems 4 the array has four slots,
      // the last two null. A count larger than minItems is kept, and -1 turns padding off.
      if (minItems > -1)
      {
        if (minItems > nItems)
          nItems = minItems;
      }
      string[] arrString = new string[nItems];
      // CopyTo fills the front of the array from the collected items, so any padding slots stay
      // null.
      arrTemp.CopyTo(arrString);

      return arrString;
    }


    /// <summary>
    /// Writes values[i] to attribute strProperty__i, creating it through doc when missing.
    /// Attributes with indexes at or beyond values.Length are not touched, and a null values array
    /// ends the call through the catch.
    /// </summary>
    static public void WriteArrayProperty(System.Xml.XmlDocument doc, System.Xml.XmlAttributeCollection dictAttributes, string strObject, string strProperty, string[] values)
    {
      try
      {
        for (int i = 0; i < values.Length; i++)
        {
          string strItemName = string.Format("{0}{1}{2}", strProperty, INSTANCE_SEPARATOR, i);
          if (dictAttributes[strItemName] == null)
          {
            System.Xml.XmlAttribute newAttr = doc.CreateAttribute(strItemName);
            dictAttributes.Append(newAttr);
          }
          dictAttributes[strItemName].Value = values[i];
        }
      }
      catch (Exception e)
      {
      }
    }


    /// <summary>
    /// Blanks every element in place and keeps the array length. A null array is swallowed by the
    /// catch.
    /// </summary>
    static public void ClearArrayProperty(string[] arr)
    {
      try
      {
        int nMax = arr.GetLength(0);
        for (int i = 0; i < nMax; i++)
        {
          arr.SetValue(string.Empty, i);
        }
      }
      catch (Exception e)
      {
      }
    }


    /// <summary>
    /// This function finds the attrribute with the specified name in the Attributes of the 
    /// specified XmlNavigator and returns its value.  The Navigator is returned to the original node.
    /// </summary>
    static public string GetAttribute(System.Xml.XPath.XPathNavigator sub, string attribute)
    {
      string result = string.Empty;
      // When the attribute is missing, MoveToAttribute leaves the navigator where it was, so no
      // MoveToParent is needed on that path.
      if (sub.MoveToAttribute(attribute, string.Empty))
      {
        result = sub.Value;
        sub.MoveToParent();
      }
      return result;
    }


    /// <summary>
    /// This function gets the innerText of the XmlNode specified in nodeName
    /// from the XmlNode specified in parentNode.
    /// </summary>
    static public string GetNodeInnerText(System.Xml.XmlNode parentNode, string nodeName)
    {
      string result = string.Empty;

      try
      {
        // nodeName is an XPath expression evaluated relative to parentNode, and only the first
        // match is used. A null parent or an invalid expression gives an empty string.
        System.Xml.XmlNode node = parentNode.SelectSingleNode(nodeName);
        if (node != null)
        {
          result = node.InnerText;
        }
      }
      catch (Exception e)
      {
      }

      return result;
    }


    /// <summary>
    /// A missing element, empty text and unparsable text all return defaultVal. int.Parse uses the
    /// current culture, and surrounding whitespace is allowed.
    /// </summary>
    static public int GetIntNodeValue(System.Xml.XmlNode parentNode, string tag, int defaultVal)
    {
      int nResult = defaultVal;
      string strTemp = GetNodeInnerText(parentNode, tag);
      if (!string.IsNullOrEmpty(strTemp))
      {
        try
        {
          nResult = int.Parse(strTemp);
        }
        catch
        {
        }
      }

      return nResult;
    }

    /// <summary>
    /// bool.Parse accepts "true" or "false" in any case. Other text keeps defaultVal.
    /// </summary>
    static public bool GetBoolNodeValue(System.Xml.XmlNode parentNode, string tag, bool defaultVal)
    {
      bool bResult = defaultVal;
      string strTemp = GetNodeInnerText(parentNode, tag);
      if (!string.IsNullOrEmpty(strTemp))
      {
        try
        {
          bResult = bool.Parse(strTemp);
        }
        catch
        {
        }
      }

      return bResult;
    }

    /// <summary>
    /// An element that exists but has empty text returns defaultVal, the same result as a missing
    /// element.
    /// </summary>
    static public string GetStringNodeValue(System.Xml.XmlNode parentNode, string tag, string defaultVal)
    {
      string strResult = defaultVal;
      string strTemp = GetNodeInnerText(parentNode, tag);
      if (!string.IsNullOrEmpty(strTemp))
      {
        strResult = strTemp;
      }

      return strResult;
    }

    /// <summary>
    /// Unlike GetNodeInnerText this instance method has no try block, so a null parent or a bad
    /// expression throws to the caller.
    /// </summary>
    string GetNodeValue(System.Xml.XmlNode parentNode, string nodeName)
    {
      string result = string.Empty;

      System.Xml.XmlNode node = parentNode.SelectSingleNode(nodeName);
      if (node != null)
      {
        result = node.InnerText;
      }

      return result;
    }

    /// <summary>
    /// Encodes the string as UTF-8 and compares the leading bytes with each signature in turn, and
    /// the first match sets encoding. When nothing matches it returns false with encoding set to
    /// Encoding.Default.
    /// </summary>
    static public bool HasBOM(string xml, out System.Text.Encoding encoding)
    {
      bool bHasBOM = false;
      byte[] bytes = System.Text.Encoding.UTF8.GetBytes(xml);
      // Short input is padded with zero bytes up to four, so the index checks below cannot run
      // past the end.
      if (bytes.Length < 4)
        Array.Resize(ref bytes, 4);
      encoding = System.Text.Encoding.Default;
      // UTF7 & UTF8 & UTF32
      if (bytes[0] == 0x2b && bytes[1] == 0x2f && bytes[2] == 0x76)
      {
        encoding = System.Text.Encoding.UTF7;
        bHasBOM = true;
      }
      else if (bytes[0] == 0xef && bytes[1] == 0xbb && bytes[2] == 0xbf)
      {
        encoding = System.Text.Encoding.UTF8;
        bHasBOM = true;
      }
      else if (bytes[0] == 0xff && bytes[1] == 0xfe)
      {
        encoding = System.Text.Encoding.Unicode;
        bHasBOM = true;
      }
      else if (bytes[0] == 0xfe && bytes[1] == 0xff)
      {
        encoding = System.Text.Encoding.BigEndianUnicode;
        bHasBOM = true;
      }
      else if (bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0xfe && bytes[3] == 0xff)
      {
        encoding = System.Text.Encoding.UTF32;
        bHasBOM = true;
      }

      return bHasBOM;
    }


    /// <summary>
    /// Trim strips every U+FEFF and U+200B character from both ends, not just one leading mark, and
    /// leaves them inside the text. Null or empty input returns an empty string.
    /// </summary>
    static public string RemoveBOM(string xml)
    {
      if (!string.IsNullOrEmpty(xml))
      {
        return xml.Trim('\uFEFF', '\u200B');
      }

      return string.Empty;
    }


    /// <summary>
    /// The content is read as an element fragment. The schema and then the data are read from the
    /// same reader, and empty content returns an empty DataSet named "NewDataSet".
    /// </summary>
    static public System.Data.DataSet LoadDataSetFromXml1(string xmlContent, bool unused)
    {
      System.Data.DataSet resultDataSet = new System.Data.DataSet("NewDataSet");

      System.Xml.XmlReader xmlReader = new System.Xml.XmlTextReader(xmlContent, System.Xml.XmlNodeType.Element, null);

      if (xmlContent.Length > 0)
      {
        resultDataSet.ReadXmlSchema(xmlReader);
        resultDataSet.ReadXml(xmlReader);
      }

      return resultDataSet;
    }

    /// <summary>
    /// Loads both schema and data. Null or empty content returns null.
    /// </summary>
    static public System.Data.DataSet LoadDataSetFromXml(string xmlContent)
    {
      return LoadDataSetFromXml(xmlContent, false);
    }

    /// <summary>
    /// Returns null for null or empty content. No exception is caught here, so malformed XML
    /// reaches the caller.
    /// </summary>
    static public System.Data.DataSet LoadDataSetFromXml(string xmlContent, bool loadSchemaOnly)
    {
      if (string.IsNullOrEmpty(xmlContent))
      {
        return null;
      }

      System.Data.DataSet resultDataSet = new System.Data.DataSet("NewDataSet");

      System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
      // With character checking off, characters that XML does not allow do not stop the reader.
      settings.CheckCharacters = false;
      settings.IgnoreWhitespace = false;

      using (System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(new System.IO.StringReader(xmlContent), settings))
      {
        if (xmlContent.Length > 0)
        {
          if (loadSchemaOnly)
          {
            resultDataSet.ReadXmlSchema(xmlReader);
          }
          else
          {
            // MoveToContent skips the declaration, comments and whitespace, so ReadXml starts on
            // the root element.
            xmlReader.MoveToContent();
            resultDataSet.ReadXml(xmlReader, System.Data.XmlReadMode.Fragment);
          }
        }
      }

      // When the first pass produced no tables, the content is parsed again from the start with a
      // new reader. In the data path this second pass uses Auto mode, which reads an inline schema
      // or infers one from the data.
      if (resultDataSet.Tables == null || resultDataSet.Tables.Count == 0)
      {
        using (System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(new System.IO.StringReader(xmlContent), settings))
        {
          if (xmlContent.Length > 0)
          {
            if (loadSchemaOnly)
            {
              resultDataSet.ReadXmlSchema(xmlReader);
            }
            else
            {
              xmlReader.MoveToContent();
              resultDataSet.ReadXml(xmlReader, System.Data.XmlReadMode.Auto);
            }
          }
        }
      }

      return resultDataSet;
    }

  }
}
