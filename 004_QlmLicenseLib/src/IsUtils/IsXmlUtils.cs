using System;
using System.IO;
using System.Xml;
            using System.Xml.XPath;
using System.Collections;
using System.Text;

namespace IsUtils
{
  public class IsXmlUtils
  {
    private const string STR_CLASS_NAME = "IsXmlUtils";

    #region Constants

    public const string INSTANCE_SEPARATOR = "__";

    #endregion

    #region Constructors

    public IsXmlUtils()
    {
    }
    #endregion

    #region Public functions

    /** 
     * Return the value of the specified string attribute.
     * Return default value if not found
     */
    public static string GetStringAttribute(XmlNode xmlNode, string strAttribute, string strDefault) 
    {
            string strValue = strDefault;
      try
      {
        if (xmlNode != null)
        {
          // A missing attribute keeps strDefault. An attribute that is present but empty returns
          // "", not the default.
          if (xmlNode.Attributes[strAttribute] != null)
          {
            strValue = xmlNode.Attributes[strAttribute].Value;
          }
        }
      }
      catch (Exception e)
      {
        IsApp.WriteWarning(e, strAttribute, 5, ik.a(320631));
      }
      return strValue;
    }

    /**
     * Return in Date format the value of the specified date
     * Attribute
     */

    public static DateTime GetDateAttribute(
      XmlNode xmlNode,
      string strAttribute,
      string dateFormat)
    {
      // Returns DateTime.MinValue when the node or attribute is missing or the value cannot be
      // parsed. Callers cannot tell these cases apart.
      DateTime dateValue = DateTime.MinValue;
      try
      {
        if (xmlNode != null)
        {
          if (xmlNode.Attributes[strAttribute] != null)
          {
            dateValue = IsDate.ParseDate(xmlNode.Attributes[strAttribute].Value, dateFormat);
          }
        }
      }
      catch (Exception e)
      {
        IsApp.WriteWarning(e, strAttribute, 125, ik.a(320808));
      }
      return dateValue;
    }

    /** 
     * Return the Boolean value of the specified boolean attribute.
     * Return default value if not found
     */
    public static bool GetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bDefault) 
    {
      bool bValue = bDefault;
      try
      {
        if (xmlNode != null)
        {
          if (xmlNode.Attributes[strAttribute] != null)
          {
            string strValue = xmlNode.Attributes[strAttribute].Value;
            // An empty attribute keeps the default, because Convert.ToBoolean would throw on "".
            // Any value other than "true" or "false" (in any case) throws and is logged, and the
            // default is kept.
            if (strValue.Length > 0)
            bValue = System.Convert.ToBoolean(strValue);
          }
        }
      }
      catch (Exception e)
      {
        IsApp.WriteWarning(e, String.Format(ik.a(320893), xmlNode.Name, strAttribute), 10, ik.a(320496));
      }
      return bValue;
    }

    /** 
     * Return the IsBool value of the specified attribute.
     * Return default value if not found
     */
    public static IsBool GetIsBoolAttribute(XmlNode xmlNode, string strAttribute, IsBool bDefault) 
    {
      IsBool bValue = bDefault;
      try
      {
        if (xmlNode != null)
        {
          if (xmlNode.Attributes[strAttribute] != null)
          {
            string strValue = xmlNode.Attributes[strAttribute].Value;
            if (strValue.Length > 0)
            bValue = IsBool.ConvertToIsBool(strValue);
          }
        }
      }
      catch (Exception e)
      {
        IsApp.WriteWarning(e, strAttribute, 15, ik.a(322636));
      }
      return bValue;
    }

    /** 
     * Return the value of the specified unsigned integer attribute 
     * or the default value if not present
     */
    public static uint GetUInt32Attribute(XmlNode xmlNode, string strAttribute, uint nDefault) 
    {
      uint nValue = nDefault;
      try
      {
        if (xmlNode != null)
        {
          if (xmlNode.Attributes[strAttribute] != null)
          {
            string strValue = xmlNode.Attributes[strAttribute].Value;
            // Negative or out-of-range numbers throw on conversion and leave the default in place.
            if (strValue.Length > 0)
            nValue = Convert.ToUInt32(strValue);
          }
        }
      }
      catch (Exception e)
      {
        IsApp.WriteWarning(e, strAttribute, 20, ik.a(322676));
      }
      return nValue;
    }

    /** 
     * Return the value of the specified integer attribute 
     * or the default value if not present
     */
    public static int GetInt32Attribute(XmlNode xmlNode, string strAttribute, int nDefault) 
    {
      int nValue = nDefault;
      try
      {
        if (xmlNode != null)
        {
          if (xmlNode.Attributes[strAttribute] != null)
          {
            string strValue = xmlNode.Attributes[strAttribute].Value;
            if (strValue.Length > 0)
            nValue = System.Convert.ToInt32(strValue);
          }
        }
      }
      catch (Exception e)
      {
        IsApp.WriteWarning(e, strAttribute, 25, ik.a(318714));
      }
      return nValue;
    }

    /** 
     * Set the value of the specified boolean attribute  
     * Do nothing if not found
     */
    public static void SetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bValue) 
    {
            try
      {
                if (xmlNode != null)
        {
                    // Only an existing attribute is changed. Use AddBoolAttribute to create one
                    // when it is missing.
                    XmlAttribute xmlAttribute = xmlNode.Attributes[strAttribute];
                    if (xmlAttribute != null)
                    {
                        string newValue = Convert.ToString (bValue);
                        xmlAttribute.Value = newValue;
                    }
                }
            }
      catch (Exception e)
      {
        IsApp.WriteException(e, strAttribute, 30, ik.a(318759));
      }
        }

    /** 
     * Set the value of the specified IsBool attribute  
     * Do nothing if not found
     */
    public static void SetIsBoolAttribute(XmlNode xmlNode, string strAttribute, IsBool bValue) 
    {
      try
      {
        if (xmlNode != null)
        {
          XmlAttribute xmlAttribute = xmlNode.Attributes[strAttribute];
          if (xmlAttribute != null)
          {
            string newValue = bValue.ToString();
            xmlAttribute.Value = newValue;
          }
        }
      }
      catch (Exception e)
      {
        IsApp.WriteException(e, strAttribute, 35, ik.a(319287));
      }
    }

    /** 
     * Set the value of the specified unsigned integer attribute  
     * Do nothing if not found
     */
    public static void SetUInt32Attribute(XmlNode xmlNode, string strAttribute, uint nValue) 
    {
      try
      {
        if (xmlNode != null)
        {
          XmlAttribute xmlAttribute = xmlNode.Attributes[strAttribute];
          if (xmlAttribute != null)
          {
            string newValue = System.Convert.ToString(nValue);
            xmlAttribute.Value = newValue;
          }
        }
      }
      catch (Exception e)
      {
        IsApp.WriteException(e, strAttribute, 40, ik.a(319330));
      }
    }

    /** 
     * Set the value of the specified string attribute  
     * Do nothing if not found
     */
    public static void SetStringAttribute(XmlNode xmlNode, string strAttribute, string strValue) 
    {
      try
      {
        if (xmlNode != null)
        {

          XmlAttribute xmlAttribute = xmlNode.Attributes[strAttribute];
          if (xmlAttribute != null)
          {
            xmlAttribute.Value = strValue;
          }
        }
      }
      catch (Exception e)
      {
        IsApp.WriteException(e, strAttribute, 45, ik.a(319365));
      }
    }


    /** 
     * Add or replace for the moment the same thing
     */
    public static void AddStringAttribute(
      XmlDocument doc,
      XmlNode xmlNode, 
      string strAttribute,
      string strValue) 
    {
      try
      {
        if (xmlNode != null)
        {
          XmlAttribute xmlAttribute = xmlNode.Attributes[strAttribute];
                    // An existing attribute is overwritten in place, so the node never holds two
                    // attributes with the same name.
                    if (xmlAttribute != null)
                    {
                        xmlAttribute.Value = strValue;
                    }
                    else
                    {
                        xmlAttribute = doc.CreateAttribute(strAttribute);
                        xmlAttribute.Value = strValue;
                        xmlNode.Attributes.Append(xmlAttribute);
                    }
                }
            }
      catch
        {
            XmlAttribute xmlAttribute = doc.CreateAttribute(strAttribute);
            xmlAttribute.Value = strValue;
            xmlNode.Attributes.Append(xmlAttribute);
        }
    }

    /** 
     * Add or replace for the moment the same thing
     */
    public static void AddUInt32Attribute(
      XmlDocument doc, 
      XmlNode xmlNode, 
      string strAttribute, 
      uint uValue) 
    {
      try
      {
        if (xmlNode != null)
        {
          XmlAttribute xmlAttribute = xmlNode.Attributes[strAttribute];
                    if (xmlAttribute != null)
                    {
                        xmlAttribute.Value = System.Convert.ToString(uValue);
                    }
                    else
                    {
                        xmlAttribute = doc.CreateAttribute(strAttribute);
                        xmlAttribute.Value = System.Convert.ToString(uValue);
                        xmlNode.Attributes.Append(xmlAttribute);
                    }
                }
            }
      catch
        {
            XmlAttribute xmlAttribute = doc.CreateAttribute(strAttribute);
            xmlAttribute.Value = System.Convert.ToString(uValue);
            xmlNode.Attributes.Append(xmlAttribute);
        }
    }

    /** 
     * Add or replace for the moment the same thing
     */
    public static void AddBoolAttribute(
      XmlDocument doc, 
      XmlNode xmlNode, 
      string strAttribute, 
      bool bValue) 
    {
      // Convert.ToString(bool) yields "True" or "False". It is lowered here to "true" or "false",
      // the XML boolean form. SetBoolAttribute writes the capitalised form instead, and
      // Convert.ToBoolean accepts either on reading.
      string strValue = System.Convert.ToString (bValue).ToLower();
      try
      {
        if (xmlNode != null)
        {
          XmlAttribute xmlAttribute = xmlNode.Attributes[strAttribute];
          if (xmlAttribute != null)
          {
            xmlAttribute.Value = strValue;
          }
          else
          {
            xmlAttribute = doc.CreateAttribute(strAttribute);
            xmlAttribute.Value = strValue;
            xmlNode.Attributes.Append(xmlAttribute);
          }
        }
      }
      catch
      {
        XmlAttribute xmlAttribute = doc.CreateAttribute(strAttribute);
        xmlAttribute.Value = strValue;
        xmlNode.Attributes.Append(xmlAttribute);
      }
    }

    /** 
     * Add or replace for the moment the same thing
     */
    public static void AddIsBoolAttribute(
      XmlDocument doc, 
      XmlNode xmlNode, 
      string strAttribute, 
      IsBool bValue) 
    {
      try
      {
        if (xmlNode != null)
        {
          XmlAttribute xmlAttribute = xmlNode.Attributes[strAttribute];
          if (xmlAttribute != null)
          {
                        xmlAttribute.Value = bValue.ToString();
                    }
                    else
                    {
                        xmlAttribute = doc.CreateAttribute(strAttribute);
            xmlAttribute.Value = bValue.ToString();
            xmlNode.Attributes.Append(xmlAttribute);
          }
        }
      }
      catch
      {
        XmlAttribute xmlAttribute = doc.CreateAttribute(strAttribute);
        xmlAttribute.Value = bValue.ToString();
        xmlNode.Attributes.Append(xmlAttribute);
      }
    }

    /** 
     * Select a single node, without imposed namespace requirement
     */
    public static XmlNode SelectSingleNode(
      XmlDocument doc, 
      XmlNode nodeParent,
      string xpath,
      bool bCreate) 
    {
      // The first lookup resolves the path from nodeParent, or from the document when it is null.
      // Creation happens only when that lookup fails and bCreate is set.
      XmlNode node = (nodeParent != null ? nodeParent : doc).SelectSingleNode(xpath);
      if (node == null && bCreate)
        {
        char[] delimiter = new char[] {'/'};
        string[] xpaths;
        int i;

        // Each '/'-separated segment is resolved as a child of the previous one and created as an
        // element when absent. For example, "a/b/c" creates whichever of a, b and c are missing
        // and returns c.
        xpaths = xpath.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);

        // A null parent means the path is built from the document root.
        if (! (nodeParent != null) )
            nodeParent = doc;

                for (i = 0; i < xpaths.GetLength(0); i++)
        {
          node = nodeParent.SelectSingleNode(xpaths[i]);
          if (node == null)
                  {
            node = doc.CreateElement(xpaths[i]);
            nodeParent.AppendChild(node);
          }
          nodeParent = node;
                }
            }
      return node; 
        }
        
    /** 
     * Add a new node and append it to the document
     */
    public static XmlNode AddNode(
      XmlDocument doc,
      XmlNode nodeParent, 
      string name) 
    {
      XmlNode newNode = null;
      try
      {
        // When nodeParent is null the element is appended to the document itself. That fails if
        // the document already has a root element, and the failure is logged. The element is still
        // returned, but it is not attached.
        newNode = doc.CreateElement(name);
        if (nodeParent == null)
          doc.AppendChild(newNode);
        else
          nodeParent.AppendChild(newNode);
      }
      catch (Exception e)
      {
        IsApp.WriteException(e, ik.a(318411), 50, ik.a(315277));
      }
      return newNode;
        }
    
    /** 
     *  Enumerate the children and return the node that has a given attribute
     */
    public static XmlNode FindAttribute (XmlNode startNode, string strAttribute) 
    {
      try
      {
        // Only direct children are searched, and the first match wins. Comment and text children
        // have no attribute collection, and the error they cause is ignored per node.
        XmlNode childNode = startNode.FirstChild;
        while (childNode != null)
        {
          try
          {
            if (childNode.Attributes[strAttribute] != null)
            {
              return childNode;
            }
          }
          catch
          {
            // Ignore node errors
          }
          childNode = childNode.NextSibling;
        }
      }
      catch (Exception e)
      {
        IsApp.WriteException(e, 55, ik.a(315281));
      }
      return null;
        }

    /** 
     *  Enumerate the children and return the node that has a given attribute
     *  with a given value
     */
    public static XmlNode FindAttribute (
      XmlNode startNode, 
      string strAttribute, 
      string strValue) 
    {
      try
      {
        XmlNode childNode = startNode.FirstChild;
        while (childNode != null)
        {
          try
          {
            XmlAttribute xmlAttribute = childNode.Attributes[strAttribute];
            if (xmlAttribute != null && 
              String.Compare(xmlAttribute.Value, strValue, true) == 0)
            {
              return childNode;
            }
          }
          catch
          {
            // Ignore node errors
          }
          childNode = childNode.NextSibling;
        }
      }
      catch (Exception e)
      {
        IsApp.WriteException(e, 60, ik.a(315380));
      }
      return null;
        }

    /** 
     *  Load a document from a file
     */
    
    public static XmlDocument LoadDocument(string strFileName) 
    {
            string xmlText;
      StreamReader reader = null;
      XmlDocument doc = null;
      IsApp.WriteInformation(
        ik.a(313393), 
        65, 
        ik.a(313444));
      
      try
        {
            doc = new XmlDocument();
        // With no resolver, external DTDs and entities referenced by the file are not fetched.
        doc.XmlResolver = null;
        // File.OpenText reads as UTF-8 and honours a byte-order mark if one is present.
        reader = File.OpenText(strFileName);
        xmlText = reader.ReadToEnd();
        doc.LoadXml(xmlText);
      }
            catch (XmlException e) 
            {
                IsApp.WriteException(e, 70, ik.a(313444));
        }
            catch (Exception e) 
            {
                IsApp.WriteException(e, 75, ik.a(313444));
            }
      finally
      {
        // The reader is closed on both success and failure, which releases the file handle.
        if (reader != null)
          reader.Close();
            }
      // On any load or parse failure the exception is logged and the empty document created above
      // is returned, so callers get a document with no root rather than null.
      return doc;
    }

    /** 
     *  Read an attribute from an XML file
     */
    
    public static string GetAttributeFromXmlFile(string strXmlFile, 
      string xpath, 
      string attribute) 
    {
      try
      {
        // Any failure (missing file, bad XML, bad XPath) is swallowed and yields an empty string.
        XPathDocument pathDocument = new XPathDocument(strXmlFile);
        if (pathDocument != null)
        {
          XPathNodeIterator xPathIterator = pathDocument.CreateNavigator().Select(xpath);
          if (xPathIterator.MoveNext())
          {
            XPathNavigator xPathNavigator = xPathIterator.Current;
            // If the attribute is absent, the navigator stays on the element and an empty
            // string is returned.
            if (xPathNavigator.MoveToAttribute (attribute, string.Empty))
              return xPathNavigator.Value;
          }
        }
      }
      catch
      {
      }
      return string.Empty;
    }

    /** 
     *  Extract an XPATH navigator
     */
    public static XPathNodeIterator GetXPathNodeIterator (string strXmlFile, string xpath) 
    {
      try
      {
        // Returns null when the file cannot be read or the XPath is invalid. Callers must check
        // for null before iterating.
        XPathDocument pathDocument = new XPathDocument(strXmlFile);
        if (pathDocument != null)
          return pathDocument.CreateNavigator().Select(xpath);
      }
      catch
      {
      }
      return null;
    }

    /** 
     *  Find an Xpath pointer in a navigator
     */
    public static string GetAttributeFromXPath(
            XPathNavigator nav,
      string xpath, 
      string attribute) 
    {
      string attr = string.Empty;
      try
      {
        XPathNodeIterator sub = nav.Select(xpath);
        if (sub.MoveNext())
        {
          XPathNavigator subnav = sub.Current;
          if (subnav.MoveToAttribute(attribute, string.Empty))
            attr = subnav.Value;
        }
      }
      catch (Exception e)
      {
        IsApp.WriteException(e, 80, ik.a(313645));
      }
      return attr;
    }

    /** 
     * Read an XML attribute as a bool, whatever the ultimate type is
     */
    public static bool ReadBoolProperty ( 
      XmlAttributeCollection dictAttributes, 
      string strObject, 
      string strProperty) 
    {
      try
      {
        // A missing attribute and an unparsable one both give false. Only the unparsable case is
        // logged.
        XmlAttribute xmlValue = dictAttributes[strProperty];
        if (xmlValue != null)
        {
          return System.Convert.ToBoolean(xmlValue.Value);
        }
      }
      catch (Exception e)
      {
        string strWarning = String.Format(
          ik.a(313653), strObject, strProperty); 
        IsApp.WriteInformation(e, strWarning, 85, ik.a(313727));
      }
      return false;
    }
    
    /** 
     * Read an XML attribute as a string, whatever the ultimate type is
     */
    public static string ReadStringProperty ( 
      XmlAttributeCollection dictAttributes, 
      string strObject, 
      string strProperty) 
    {
      try
      {
        XmlAttribute xmlValue = dictAttributes[strProperty];
        if (xmlValue != null)
        {
          return xmlValue.Value;
        }
      }
      catch (Exception e)
      {
        string strWarning = String.Format(
          ik.a(313714), strObject, strProperty); 
        IsApp.WriteInformation(e, strWarning, 90, ik.a(313764));
      }
      return string.Empty;
    }
        
    /** 
     * Read an XML attribute as a uint, whatever the ultimate type is
     */
    public static uint ReadUInt32Property ( 
      XmlAttributeCollection dictAttributes, 
      string strObject, 
      string strProperty) 
    {
      try
      {
        // A missing attribute and an unparsable one both return 0, so 0 cannot be told apart from
        // an absent value.
        XmlAttribute xmlValue = dictAttributes[strProperty];
        if (xmlValue != null)
        {
          return System.Convert.ToUInt32(xmlValue.Value);
        }
      }
      catch (Exception e)
      {
        string strWarning = String.Format(
          ik.a(313787), strObject, strProperty); 
        IsApp.WriteInformation(e, strWarning, 95, ik.a(313837));
      }
      return 0;
    }

    /** 
     * Read an XML attribute as a ushort, whatever the ultimate type is
     */
    public static ushort ReadUInt16Property ( 
      XmlAttributeCollection dictAttributes, 
      string strObject, 
      string strProperty) 
    {
      try
      {
        XmlAttribute xmlValue = dictAttributes[strProperty];
        if (xmlValue != null)
        {
          // Values above 65535 or below 0 overflow, are logged, and return 0.
          return System.Convert.ToUInt16(xmlValue.Value);
        }
      }
      catch (Exception e)
      {
        string strWarning = String.Format(
          ik.a(313824), strObject, strProperty); 
        IsApp.WriteInformation(e, strWarning, 100, ik.a(313874));
      }
      return 0;
    }

    /** 
     * Read an indexed XML attribute in a string
     */
    public static string[] ReadArrayProperty ( 
      XmlAttributeCollection dictAttributes, 
      string strObject, 
      string strProperty,
      int minItems) 
    {
      // Reads attributes whose names are built from the property name, a separator and an index 0,
      // 1, 2 and so on. Reading stops at the first missing index, so a gap hides all later
      // entries.
      ArrayList arr = new ArrayList();
      string strAttribute = string.Empty;
      int i = 0; String strValue;
      try
      {
        for (i = 0; ; i++)
        {
          strAttribute = 
            String.Format(ik.a(313934), strProperty, ik.a(306714), i);
          strValue = String.Empty;
          if (dictAttributes[strAttribute] == null)
            break;
          strValue = dictAttributes[strAttribute].Value;
          if (strValue == null)
            break;
          // Empty values are skipped but do not end the scan. With entries "a", "", "b" and
          // minItems 4, the result is ["a", "b", null, null].
          if (strValue.Length > 0)
            arr.Add (strValue);
        }
      }
      catch (Exception e)
      {
        String strWarning = String.Format(
          ik.a(306746), strObject, strProperty);
        IsApp.WriteInformation(e, strWarning, 105, ik.a(306789));
      }
      // The array is padded up to minItems. Padding slots are null, not empty strings, because
      // CopyTo fills only the first arr.Count slots.
      i = arr.Count;
      if (i < minItems)
        i = minItems;
      string[] strArr = new string[i];
      arr.CopyTo(strArr); return strArr;
    }

    /** 
     * Write an indexed XML attribute in a string
     */
    public static void WriteArrayProperty ( 
      XmlDocument doc,
      XmlAttributeCollection dictAttributes, 
      string strObject, 
      string strProperty,
      string[] values) 
    {
      string strAttribute;
      int i;
      XmlAttribute newAttribute;
      String strWarning;
      try
      {
        // Entries at indexes beyond values.Length are not removed. A later ReadArrayProperty still
        // returns them if their indexes continue without a gap.
        for (i = 0; i < values.Length; i++)
        {
          strAttribute = String.Format(
            ik.a(306830), strProperty, ik.a(306820) , i);
          // Missing indexed attributes are created empty first, so the value assignment below
          // always finds an attribute.
          if (dictAttributes[strAttribute] == null)
          {
            newAttribute = doc.CreateAttribute(strAttribute);
            dictAttributes.Append(newAttribute);
          }
          dictAttributes[strAttribute].Value = values[i];
        }
      }
      catch (Exception e)
      {
        strWarning = String.Format(
          ik.a(306819), strObject, strProperty);
        IsApp.WriteException(e, strWarning, 110, ik.a(306869));
      }
    }

    /** 
     * Clear an array property
     */
    public static void ClearArrayProperty (String[] arr) 
    {
      int i = 0; int n;
      try
      {
        n = arr.GetLength(0);
        // Every slot is overwritten with an empty string. The array length is unchanged, so
        // padding added by ReadArrayProperty becomes empty rather than null.
        for (i = 0; i < n; i++)
        {
          arr.SetValue (string.Empty, i);
        }
      }
      catch (Exception e)
      {
        IsApp.WriteException(e, 115, ik.a(306880));
      }
    }

    /** 
     * Get an attribute value from a navigator
     */
    public static string GetAttribute(XPathNavigator sub, string attribute) 
    {
      string value = string.Empty;
      // After reading, the navigator moves back to the parent element, so a caller that continues
      // using it stays on the same node.
      if (sub.MoveToAttribute (attribute, string.Empty))
      {
        value = sub.Value;
        sub.MoveToParent();
      }
      return value;
    }
        
    /// <summary>
    /// Retrieves data from a specified node
    /// </summary>
    /// <param name="parentNode">parent node to search</param>
    /// <param name="nodeName">desired node name</param>
    /// <returns>A string value representing the node inner text. If the specified node 
    /// does not exist in this case string.Empty is returned</returns>
    public static string GetNodeInnerText(XmlNode parentNode, string nodeName)
    {
      string nodeText = string.Empty;
      try
      {
        // A null parentNode or an invalid path is logged and yields an empty string.
        XmlNode node = parentNode.SelectSingleNode(nodeName);
        if (node != null)
          nodeText = node.InnerText;
      }
      catch (Exception e)
      {
        IsApp.WriteException(e, 120, ik.a(306941));
      }
      return nodeText;
    }

    /// <summary>
    /// Retrieves data from a specified node
    /// </summary>
    /// <param name="parentNode">parent node to search</param>
    /// <param name="nodeName">A desired node name</param>
    /// <param name="defaultValue">Specify a default int value</param>
    /// <returns>The function returns an int representing the node 
    /// inner text. If the specified node does not exist it returns 
    /// defaultValue</returns>
    public static int GetNodeInnerText(XmlNode parentNode, string nodeName, int defaultValue)
    {
      int nodeValue = defaultValue;
      try
      {
        // InnerText joins the text of all descendants. The whole string must be one integer,
        // otherwise the exception is logged and defaultValue is returned.
        XmlNode node = parentNode.SelectSingleNode(nodeName);
        if (node != null)
          nodeValue = System.Convert.ToInt32(node.InnerText);
      }
      catch (Exception e)
      {
        IsApp.WriteException(e, 121, ik.a(306975));
      }
      return nodeValue;
    }

    /// <summary>
    /// Retrieves data from a specified node
    /// </summary>
    /// <param name="parentNode">parent node to search</param>
    /// <param name="nodeName">A desired node name</param>
    /// <param name="defaultValue">Specify a default bool value</param>
    /// <returns>The function returns a bool representing the node inner 
    /// text. If the specified node does not exist it returns defaultValue</returns>
    public static bool GetNodeInnerText(XmlNode parentNode, string nodeName, bool defaultValue)
    {
      bool nodeValue = defaultValue;
      try
      {
        XmlNode node = parentNode.SelectSingleNode(nodeName);
        // Only "true" or "false" (any case, surrounding whitespace allowed) convert. Other text
        // logs an error and returns defaultValue.
        if (node != null)
          nodeValue = System.Convert.ToBoolean(node.InnerText);
      }
      catch (Exception e)
      {
        IsApp.WriteException(e, 121, ik.a(307003));
      }
      return nodeValue;
    }


        /// <summary>
        /// The text is first encoded as UTF-8, so a BOM character at the start of the string shows
        /// up as EF BB BF and reports UTF-8. The other patterns match only if the string already
        /// holds those raw byte values as characters.
        /// </summary>
        public static bool HasBOM(string xml, out Encoding encoding)
        {
      byte[] bom;
            bool hasBOM = false;
            

            // Analyze the BOM
            bom = Encoding.UTF8.GetBytes(xml);
            if (bom.Length >= 4 && bom[0] == 0x00 && bom[1] == 0x00 && bom[2] == 0xFE && bom[3] == 0xFF)
            {
                encoding = Encoding.UTF32; hasBOM = true;
            }
            else if (bom.Length >= 2 && bom[0] == 0xFE && bom[1] == 0xFF)
            {
                encoding = Encoding.BigEndianUnicode; hasBOM = true;
            }
            else if (bom.Length >= 4 && bom[0] == 0xFF && bom[1] == 0xFE && bom[2] == 0 && bom[3] == 0)
            {
                encoding = Encoding.UTF32; hasBOM = true;
            }
            else if (bom.Length >= 2 && bom[0] == 0xFF && bom[1] == 0xFE)
            {
                encoding = Encoding.Unicode; hasBOM = true;
            }
            else if (bom.Length >= 3 && bom[0] == 0xEF && bom[1] == 0xBB && bom[2] == 0xBF)
            {
                encoding = Encoding.UTF8; hasBOM = true;
            }
            else if (bom.Length >= 3 && bom[0] == 0x2B && bom[1] == 0x2F && bom[2] == 0x76)
            {
                encoding = Encoding.UTF7; hasBOM = true;
            }
            else // There is no BOM used.
            {
                // On .NET Core and later, Encoding.Default is UTF-8, so text without a BOM is
                // treated as UTF-8.
                encoding = Encoding.Default; hasBOM = false;
            }

            return hasBOM;
        }
   
   
   
        public static string ReplaceLowOrderASCIICharacters (string tmp)
        {
            StringBuilder cleanLine = new StringBuilder ();
      string line = tmp;
            
            int charIndex = 0;
            char character = default;
            int decvalue = default;
            
            for (charIndex = 0; charIndex < line.Length; charIndex++)
            {
                character = line[charIndex];
                decvalue = character;
                
                if (decvalue == 9 || decvalue == 10 || decvalue == 13 || (decvalue >= 32 && decvalue <= 126))
                    cleanLine.Append(character);
            }

            return cleanLine.ToString();
        }
   
   #endregion
  }
}
