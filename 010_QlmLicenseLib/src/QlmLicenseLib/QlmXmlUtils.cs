using System;
using System.IO;
using System.Collections;
using System.Xml;
using System.Xml.XPath;
using System.Text;
using System.Data;

namespace QlmLicenseLib
{
    /// <summary>
    /// XML Utilities
    /// </summary>
    public class QlmXmlUtils
    {
        private const string ClassName = "QlmXmlUtils";
        public const string INSTANCE_SEPARATOR = "__";

        //------------------------------------------------------------------------
        // 'public QlmXmlUtils'
        //------------------------------------------------------------------------
        public QlmXmlUtils()
        {
        }

        /// <summary>
        /// Look for an attribute and returns its value
        /// </summary>
        /// <param name="xmlNode">XmlNode that may contain the attribute.</param>
        /// <param name="strAttribute">Attribute to get.</param>
        /// <param name="strDefault">Default value to return if the attribute is not available.</param>
        /// <returns></returns>
        public static string GetStringAttribute(XmlNode xmlNode, string strAttribute, string strDefault)
        {
            string strValue = strDefault;

            try
            {
                if (xmlNode != null)
                {
                    // Attributes is null on non-element nodes such as text or comments. The
                    // resulting exception is swallowed and the default is returned.
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        strValue = xmlNode.Attributes[strAttribute].Value;
                    }
                }
            }
            catch (Exception)
            {
            }

            return strValue;
        } // GetStringAttribute

        /// <summary>
        /// Recupére un boléen à partie d'un attribut
        /// </summary>
        /// <param name="dictAttributes">Attributes</param>
        /// <param name="strAttribute">Recherché</param>
        /// <param name="bDefault">Valeur par défaut.</param>
        /// <returns></returns>
        public static bool GetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bDefault)
        {
            bool bValue = bDefault;
            string strValue = null;
            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        strValue = xmlNode.Attributes[strAttribute].Value;
                        // An empty attribute value keeps the default. Text that does not parse
                        // also falls back to the default, because the exception is swallowed.
                        if (strValue.Length > 0)
                        {
                            bValue = bool.Parse(strValue);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return bValue;
        }

        /// <summary>
        /// Récupére un booléen à partir d'un attribut.
        /// </summary>
        /// <param name="xmlNode">Noeud courrant</param>
        /// <param name="strAttribute">Attribut a recupéré</param>
        /// <param name="bDefault">Valeur par défault</param>
        /// <returns></returns>
        public static bool GetIsBoolAttribute(XmlNode xmlNode, string strAttribute, bool bDefault)
        {
            bool bValue = bDefault;
            string strValue = null;

            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        strValue = xmlNode.Attributes[strAttribute].Value;
                        if (strValue.Length > 0)
                        {
                            bValue = bool.Parse(strValue);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return bValue;
        }

        /// <summary>
        /// Look for a numeric unsigned attribute and return its value or the default value.
        /// </summary>
        /// <param name="xmlNode">XmlNode that could contain the attribute</param>
        /// <param name="strAttribute">Attribute to look for</param>
        /// <param name="nDefault">Default value to return if the attribute doesn't exist</param>
        /// <returns>the value of the attribute</returns>
        public static uint GetUInt32Attribute(XmlNode xmlNode, string strAttribute, uint nDefault)
        {
            string strValue = null;
            uint nValue = nDefault;
            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        strValue = xmlNode.Attributes[strAttribute].Value;
                        if (strValue.Length > 0)
                        {
                            // Parsing uses the current culture. Negative or out-of-range text
                            // throws OverflowException, which is swallowed, so the default comes
                            // back.
                            nValue = uint.Parse(strValue);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return nValue;
        }

        /// <summary>
        /// Récupére un entier à partir d'un attribut
        /// </summary>
        /// <param name="xmlNode">Noeud courant</param>
        /// <param name="strAttribute">Attribut a récupérer.</param>
        /// <param name="nDefault">Valeur par défault.</param>
        /// <returns></returns>
        public static int GetInt32Attribute(XmlNode xmlNode, string strAttribute, int nDefault)
        {
            string strValue = null;
            int nValue = nDefault;
            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        strValue = xmlNode.Attributes[strAttribute].Value;
                        if (strValue.Length > 0)
                        {
                            nValue = Int32.Parse(strValue);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return nValue;
        }

        /// <summary>
        /// Set a bool attribute
        /// </summary>
        /// <param name="xmlNode"></param>
        /// <param name="strAttribute"></param>
        /// <param name="bValue"></param>
        public static void SetBoolAttribute(XmlNode xmlNode, string strAttribute, bool bValue)
        {
            XmlAttribute attr;

            try
            {
                if (xmlNode != null)
                {
                    // The Set* methods only change an attribute that already exists. A missing
                    // attribute is left missing and nothing is reported; the Add* methods create
                    // it instead.
                    attr = xmlNode.Attributes[strAttribute];

                    if (attr != null)
                    {
                        // bool.ToString writes "True" or "False". bool.Parse in the readers
                        // accepts these in any case.
                        attr.Value = bValue.ToString();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Set an unsigned attribute.
        /// </summary>
        /// <param name="xmlNode"></param>
        /// <param name="strAttribute"></param>
        /// <param name="nValue"></param>
        public static void SetUInt32Attribute(XmlNode xmlNode, string strAttribute, uint nValue)
        {
            XmlAttribute attr;

            try
            {
                if (xmlNode != null)
                {
                    attr = xmlNode.Attributes[strAttribute];

                    if (attr != null)
                    {
                        attr.Value = nValue.ToString();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Set a string attribute.
        /// </summary>
        /// <param name="xmlNode"></param>
        /// <param name="strAttribute"></param>
        /// <param name="strValue"></param>
        public static void SetStringAttribute(XmlNode xmlNode, string strAttribute, string strValue)
        {
            XmlAttribute attr;

            try
            {
                if (xmlNode != null)
                {
                    attr = xmlNode.Attributes[strAttribute];

                    if (attr != null)
                    {
                        attr.Value = strValue;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Add a string attribute.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="xmlNode"></param>
        /// <param name="strAttribute"></param>
        /// <param name="strValue"></param>
        public static void AddStringAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, string strValue)
        {
            XmlAttribute attr;

            try
            {
                if (xmlNode != null)
                {
                    attr = xmlNode.Attributes[strAttribute];

                    if (attr != null)
                    {
                        attr.Value = strValue;
                    }
                    else
                    {
                        // The attribute is created from doc, so doc must be the document that owns
                        // xmlNode, or Append will throw.
                        attr = doc.CreateAttribute(strAttribute);

                        // Put the value for the attribute
                        attr.Value = strValue;

                        // Add the attribute
                        xmlNode.Attributes.Append(attr);
                    }
                }
            }
            catch
            {
                // This recovery path runs when the try block throws, for example when xmlNode has
                // no attribute collection. It will throw again if doc or xmlNode is null, because
                // nothing here is guarded.
                attr = doc.CreateAttribute(strAttribute);

                // Put the value for the attribute
                attr.Value = strValue;

                // Add the attribute
                xmlNode.Attributes.Append(attr);
            }
        }

        /// <summary>
        /// Add an unsigned attribute
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="xmlNode"></param>
        /// <param name="strAttribute"></param>
        /// <param name="uValue"></param>
        public static void AddUInt32Attribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, uint uValue)
        {
            XmlAttribute attr;

            try
            {
                if (xmlNode != null)
                {
                    attr = xmlNode.Attributes[strAttribute];

                    if (attr != null)
                    {
                        attr.Value = uValue.ToString();
                    }
                    else
                    {
                        attr = doc.CreateAttribute(strAttribute);

                        // Put the value for the attribute
                        attr.Value = uValue.ToString();

                        // Add the attribute
                        xmlNode.Attributes.Append(attr);
                    }
                }
            }
            catch
            {
                attr = doc.CreateAttribute(strAttribute);

                // Put the value for the attribute
                attr.Value = uValue.ToString();

                // Add the attribute
                xmlNode.Attributes.Append(attr);
            }
        }

        /// <summary>
        /// Add bool attribute.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="xmlNode"></param>
        /// <param name="strAttribute"></param>
        /// <param name="bValue"></param>
        public static void AddBoolAttribute(XmlDocument doc, XmlNode xmlNode, string strAttribute, bool bValue)
        {
            XmlAttribute attr;

            try
            {
                if (xmlNode != null)
                {
                    attr = xmlNode.Attributes[strAttribute];

                    if (attr != null)
                    {
                        attr.Value = bValue.ToString();
                    }
                    // Not existing, must be created
                    else
                    {
                        attr = doc.CreateAttribute(strAttribute);

                        // Put the value for the attribute
                        attr.Value = bValue.ToString();

                        // Add the attribute
                        xmlNode.Attributes.Append(attr);
                    }
                }
            }
            catch
            {
                attr = doc.CreateAttribute(strAttribute);

                // Put the value for the attribute
                attr.Value = bValue.ToString();

                // Add the attribute
                xmlNode.Attributes.Append(attr);
            }
        }

        /// <summary>
        /// Return the specified node. If it's missing and create is true, a new XmlNode is created.
        /// If the path doesn't exist, all the missing XmlNode will be created.
        /// </summary>
        /// <param name="doc">XmlDocument</param>
        /// <param name="nodeParent">XmlNode Parent</param>
        /// <param name="xpath">XPath to search.</param>
        /// <param name="bCreate">Create if it's missing.</param>
        /// <returns>XmlNode</returns>
        public static XmlNode SelectSingleNode(XmlDocument doc, XmlNode nodeParent, string xpath, bool bCreate)
        {
            string[] nodes;
            // The existence check runs from nodeParent, or from the document when it is null,
            // which is where creation walks downward from.
            XmlNode node = (nodeParent != null ? nodeParent : doc).SelectSingleNode(xpath);
            if (node == null && bCreate)
            {
                char[] separator = new char[] { '/' };
                // The path is split on '/' alone, so each segment is used both as an XPath step
                // and as an element name. Empty segments, such as the one before a leading '/',
                // are dropped; predicates or attribute steps make CreateElement throw, since this
                // method does not catch.
                nodes = xpath.Split(separator, StringSplitOptions.RemoveEmptyEntries);

                // If Parent is null, start from the root
                if (nodeParent == null)
                    nodeParent = doc;

                // Existing segments are reused and only the missing ones are appended. For
                // example, "a/b/c" with only "a" present creates b under a and c under b, and
                // returns c.
                for (int i = 0; i < nodes.Length; i++)
                {
                    node = nodeParent.SelectSingleNode(nodes[i]);
                    if (node == null)
                    {
                        //  Doesn't exist, must be created
                        node = doc.CreateElement(nodes[i]);
                        nodeParent.AppendChild(node);
                    }

                    // Next time, start from the current node
                    nodeParent = node;
                }
            }

            // When bCreate is false and the node is missing, the result is null.
            return node;
        }

        /// <summary>
        /// Add a new node. Return the new node added.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="nodeParent"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static XmlNode AddNode(XmlDocument doc, XmlNode nodeParent, string name)
        {
            XmlNode node = null;

            try
            {
                // The element is created from doc, so nodeParent must belong to doc. If creating
                // or appending fails, the method returns an element that is detached, or null.
                node = doc.CreateElement(name);
                nodeParent.AppendChild(node);
            }
            catch (Exception)
            {
            }

            return node;
        }

        #region FINDING NODE OR ATTRIBUTES

        /// <summary>
        /// Returns the first node found containing the attribute or null.
        /// </summary>
        /// <param name="startNode"></param>
        /// <param name="strAttribute">Attribute to look for.</param>
        /// <returns>Node or null</returns>
        public static XmlNode FindAttribute(XmlNode startNode, string strAttribute)
        {
            XmlNode node;

            try
            {
                node = startNode.FirstChild;
                // Only the direct children of startNode are scanned, not deeper descendants.
                while (node != null)
                {
                    // Try... Catch to go around any problems with some comment nodes that could be parsed
                    // with some comment like the one auto generated by Visual Studio
                    try
                    {
                        // Found it ?
                        if (node.Attributes[strAttribute] != null)
                        {
                            // Yes, return it
                            return node;
                        }
                    }
                    catch
                    {
                    }

                    // Next node
                    node = node.NextSibling;
                }
            }
            catch (Exception)
            {
            }

            // Not found
            return null;
        }

        /// <summary>
        /// Returns the first node found containing the specified attribute and value or null.
        /// </summary>
        /// <param name="startNode"></param>
        /// <param name="strAttribute">Attribute to look for.</param>
        /// <param name="strValue">Value that the attribute must have.</param>
        /// <returns>Node or null</returns>
        public static XmlNode FindAttribute(XmlNode startNode, string strAttribute, string strValue)
        {
            XmlNode node;

            try
            {
                node = startNode.FirstChild;
                while (node != null)
                {
                    // Try... Catch to go around any problems with some comment nodes that could be parsed
                    // with some comment like the one auto generated by Visual Studio
                    try
                    {
                        XmlAttribute attr = node.Attributes[strAttribute];

                        // The value is compared ignoring case with the current culture's rules.
                        // The attribute name lookup itself is case-sensitive.
                        if (attr != null && string.Compare(attr.Value, strValue, true) == 0)
                        {
                            // Yes, return it
                            return node;
                        }
                    }
                    catch
                    {
                    }

                    // Next node
                    node = node.NextSibling;
                }
            }
            catch (Exception)
            {
            }

            // Not found
            return null;
        }

        #endregion

        #region XML FILES UTILITIES

        /// <summary>
        /// Load the XML document.
        /// </summary>
        /// <param name="strFileName">File to load.</param>
        /// <returns>XmlDocument</returns>
        public static XmlDocument LoadDocument(string strFileName)
        {
            StreamReader SR = null;
            XmlDocument xmlDoc = null;
            try
            {
                // Create a new document
                xmlDoc = new XmlDocument();
                // With the resolver set to null, external DTDs and entities are never fetched
                // while parsing.
                xmlDoc.XmlResolver = null;

                // open a StreamReader on the XML file
                SR = new StreamReader(strFileName);

                string strXmlTemp;
                // The file is read as text using the StreamReader's encoding detection. LoadXml
                // then parses the string, so any encoding declared in the XML header is not used
                // for decoding.
                strXmlTemp = SR.ReadToEnd();
                xmlDoc.LoadXml(strXmlTemp);
            }
            catch (XmlException)
            {
            }
            catch (Exception)
            {
            }
            finally
            {
                if (SR != null)
                    SR.Close();
            }

            // On any failure the result is an empty XmlDocument rather than null. This happens
            // when the file is missing or the XML is invalid, and it can also be a partly loaded
            // document.
            return xmlDoc;
        }

        /// <summary>
        /// Get the specified attribute.
        /// </summary>
        /// <param name="strXmlFile">File to load.</param>
        /// <param name="xpath">Xpath to use</param>
        /// <param name="attribute">Attribute to get.</param>
        /// <returns></returns>
        public static string GetAttributeFromXmlFile(string strXmlFile, string xpath, string attribute)
        {
            try
            {
                XPathDocument xPath = new XPathDocument(strXmlFile);
                if (xPath != null)
                {
                    XPathNodeIterator it = xPath.CreateNavigator().Select(xpath);
                    if (it != null && it.MoveNext())
                    {
                        // Create a temporary navigator for the current sub node
                        XPathNavigator sub = it.Current;
                        // An empty namespace URI is passed, so only an attribute with no namespace
                        // matches.
                        if (sub.MoveToAttribute(attribute, string.Empty))
                        {
                            return sub.Value;
                        }
                    }
                }
            }
            catch
            {
            }

            // A missing file, a node that is not found and an attribute that is missing all give
            // the same empty result.
            return string.Empty;
        }

        /// <summary>
        /// Returns the XPathNodeIterator for the specified XML file and xpath.
        /// </summary>
        /// <param name="strXmlFile">Source XML file.</param>
        /// <param name="xpath">XML Path for node to find.</param>
        /// <returns>Return null in case of error</returns>
        public static XPathNodeIterator GetXPathNodeIterator(string strXmlFile, string xpath)
        {
            try
            {
                XPathDocument xPath = new XPathDocument(strXmlFile);
                if (xPath != null)
                {
                    XPathNodeIterator xPathIte = xPath.CreateNavigator().Select(xpath);

                    // The iterator has not been advanced yet. The caller must call MoveNext before
                    // using Current.
                    return xPathIte;
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Get the specified attribute.
        /// </summary>
        /// <param name="nav">XPathNavigator to use.</param>
        /// <param name="xpath">Xpath.</param>
        /// <param name="attribute">Attribute to get.</param>
        /// <returns></returns>
        public static string GetAttributeFromXPath(XPathNavigator nav, string xpath, string attribute)
        {
            string strValue = string.Empty;
            try
            {
                // Only the first node the xpath matches is examined.
                XPathNodeIterator it = nav.Select(xpath);
                if (it != null && it.MoveNext())
                {
                    // Create a temporary navigator for the current sub node
                    XPathNavigator sub = it.Current;
                    // it.Current belongs to the iterator, so moving it to the attribute does not
                    // change the position of nav.
                    if (sub.MoveToAttribute(attribute, string.Empty))
                    {
                        strValue = sub.Value;
                    }
                }
            }
            catch (Exception)
            {
            }
            return strValue;
        }

        #endregion

        /// <summary>
        /// Read bool property from XmlNode, return false if the property doesn't exist.
        /// </summary>
        /// <param name="dictAttributes"></param>
        /// <param name="strObject"></param>
        /// <param name="strProperty"></param>
        /// <returns></returns>
        public static bool ReadBoolProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try
            {
                XmlAttribute attr = dictAttributes[strProperty];
                if (attr != null)
                {
                    // This returns false both when the attribute is missing and when its value
                    // does not parse. The strObject parameter is never used.
                    return bool.Parse(attr.Value);
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Read string property from XmlNode, return empty if the property doesn't exist.
        /// </summary>
        /// <param name="dictAttributes"></param>
        /// <param name="strObject"></param>
        /// <param name="strProperty"></param>
        /// <returns></returns>
        public static string ReadStringProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try
            {
                XmlAttribute attr = dictAttributes[strProperty];
                if (attr != null)
                {
                    return attr.Value;
                }
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Read uint property from XmlNode, return 0 if the property doesn't exist.
        /// </summary>
        /// <param name="dictAttributes"></param>
        /// <param name="strObject"></param>
        /// <param name="strProperty"></param>
        /// <returns></returns>
        public static uint ReadUInt32Property(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try
            {
                XmlAttribute attr = dictAttributes[strProperty];
                if (attr != null)
                {
                    // Text that is empty, negative or out of range gives 0, which cannot be told
                    // apart from a stored 0.
                    return uint.Parse(attr.Value);
                }
            }
            catch (Exception)
            {
            }
            return 0;
        }

        /// <summary>
        /// Read ushort property from XmlNode, return 0 if the property doesn't exist.
        /// </summary>
        /// <param name="dictAttributes"></param>
        /// <param name="strObject"></param>
        /// <param name="strProperty"></param>
        /// <returns></returns>
        public static ushort ReadUInt16Property(XmlAttributeCollection dictAttributes, string strObject, string strProperty)
        {
            try
            {
                XmlAttribute attr = dictAttributes[strProperty];
                if (attr != null)
                {
                    // Values above 65535 overflow ushort, and the method then returns 0.
                    return ushort.Parse(attr.Value);
                }
            }
            catch (Exception)
            {
            }
            return 0;
        }

        #region ARRAY PROPERTIES

        /// <summary>
        /// Read array property from XmlNode, return an array of strings by taking all the elements
        /// until an attribute is missing. Empty values are skipped.
        /// </summary>
        /// <param name="dictAttributes"></param>
        /// <param name="strObject"></param>
        /// <param name="strProperty"></param>
        /// <param name="minItems"></param>
        /// <returns></returns>
        public static string[] ReadArrayProperty(XmlAttributeCollection dictAttributes, string strObject, string strProperty, int minItems)
        {
            // We can't pre-create the array since we don't know at this stage how many different strings
            // are available. 
            ArrayList arr = new ArrayList();

            string strTemp = string.Empty;
            try
            {
                // We'll try all the values until we find a missing item.
                for (int nIndex = 0; ; nIndex++)
                {
                    // The attribute name comes from a format string built out of resource text,
                    // the property name and the index. This must produce the same names that
                    // WriteArrayProperty writes, or written arrays will not read back.
                    strTemp = string.Format(StringResources.GetString(39339), strProperty, StringResources.GetString(39093), nIndex);
                    XmlAttribute xmlAttr = dictAttributes[strTemp];
                    if (xmlAttr != null)
                    {
                        string strValue = xmlAttr.Value;
                        if (strValue != null)
                        {
                            // Items that are present but empty are skipped without stopping the
                            // loop. The packed result can therefore be shorter than the highest
                            // index, and positions shift down.
                            if (strValue.Length > 0)
                                // Add the new element at the end of the array.
                                arr.Add(strValue);
                        }
                        else
                            break; // value not found
                    }
                    else
                        break;
                }
            }
            catch (Exception)
            {
            }

            // Resulting count
            int nCount = arr.Count;
            // When minItems is larger than the count found, the array is padded up to minItems
            // with null entries, not empty strings. A minItems below the count never truncates the
            // result. For example, 2 items found with minItems 5 gives [a, b, null, null, null].
            if (minItems > nCount)
            {
                nCount = minItems;
            }

            // Create the array
            string[] strResult = new string[nCount];

            // Copy the arrayList into the array
            arr.CopyTo(strResult);

            return strResult;
        }

        /// <summary>
        /// Write an array of value into the XmlNode. 
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="dictAttributes"></param>
        /// <param name="strObject"></param>
        /// <param name="strProperty"></param>
        /// <param name="values"></param>
        public static void WriteArrayProperty(XmlDocument doc, XmlAttributeCollection dictAttributes, string strObject, string strProperty, string[] values)
        {
            string strTemp;
            try
            {
                // Write all the elements of the array
                for (int nIndex = 0; nIndex < values.Length; nIndex++)
                {
                    // Index
                    strTemp = string.Format(StringResources.GetString(38989), strProperty, StringResources.GetString(39702), nIndex);

                    // Write as a new attribute
                    XmlAttribute xmlAttr;

                    // Try to read the item, it it isn't define, create it
                    if (dictAttributes[strTemp] == null)
                    {
                        // Create the attribute
                        xmlAttr = doc.CreateAttribute(strTemp);

                        // Add it to the list of attributes
                        dictAttributes.Append(xmlAttr);
                    }

                    // Write the value
                    dictAttributes[strTemp].Value = values[nIndex];
                }

                // Remove items left over from a longer array written earlier
                for (int nIndex = values.Length; ; nIndex++)
                {
                    strTemp = string.Format(StringResources.GetString(38989), strProperty, StringResources.GetString(39702), nIndex);
                    if (dictAttributes[strTemp] == null)
                        break;
                    dictAttributes.Remove(dictAttributes[strTemp]);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clear the values within an array of strings.
        /// </summary>
        /// <param name="arr"></param>
        public static void ClearArrayProperty(string[] arr)
        {
            int nIndex;
            try
            {
                // Get the count of items
                int nCount = arr.Length;

                // Clear all the strings
                for (nIndex = 0; nIndex < nCount; nIndex++)
                {
                    // Empty the value
                    arr[nIndex] = string.Empty;
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion ARRAY PROPERTIES

        /// <summary>
        /// Get the attribute from the sub navigator.
        /// </summary>
        /// <param name="sub"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        public static string GetAttribute(XPathNavigator sub, string attribute)
        {
            string strTmp = string.Empty;
            // The navigator returns to its parent only when the attribute was found. Either way it
            // ends on the same element, so callers can go on using it.
            if (sub.MoveToAttribute(attribute, string.Empty))
            {
                strTmp = sub.Value;
                sub.MoveToParent();
            }
            return strTmp;
        }

        /// <summary>
        /// Returns the innertext of the specified node.
        /// Returns empty in case of error.
        /// </summary>
        /// <param name="parentNode">XmlNode parent containing the node to find.</param>
        /// <param name="nodeName">Name of the node to find.</param>
        /// <returns>Value of the inner text.Empty if failed.</returns>
        public static string GetNodeInnerText(XmlNode parentNode, string nodeName)
        {
            string strResult = string.Empty;

            try
            {
                // nodeName is treated as an XPath relative to parentNode, and only the first match
                // is used. A null parentNode gives an empty result.
                XmlNode node = parentNode.SelectSingleNode(nodeName);
                if (node != null)
                {
                    strResult = node.InnerText;
                }
            }
            catch (Exception)
            {
            }

            return strResult;
        }

        /// <summary>
        /// Retorna el valor de un nodo como entero.
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="tag"></param>
        /// <param name="defaultVal"></param>
        /// <returns></returns>
        public static int GetIntNodeValue(XmlNode parentNode, string tag, int defaultVal)
        {
            int result = defaultVal;
            string strValue = GetNodeInnerText(parentNode, tag);
            // An empty or whitespace-free missing text keeps the default. So does text that does
            // not parse, because the exception is swallowed.
            if (String.IsNullOrEmpty(strValue) == false)
            {
                try
                {
                    result = Int32.Parse(strValue);
                }
                catch
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Retorna el valor de un nodo como boolean
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="tag"></param>
        /// <param name="defaultVal"></param>
        /// <returns></returns>
        public static bool GetBoolNodeValue(XmlNode parentNode, string tag, bool defaultVal)
        {
            bool result = defaultVal;
            string strValue = GetNodeInnerText(parentNode, tag);
            if (String.IsNullOrEmpty(strValue) == false)
            {
                try
                {
                    result = Boolean.Parse(strValue);
                }
                catch
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Retorna el valor de un nodo como string
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="tag"></param>
        /// <param name="defaultVal"></param>
        /// <returns></returns>
        public static string GetStringNodeValue(XmlNode parentNode, string tag, string defaultVal)
        {
            string result = defaultVal;
            string strValue = GetNodeInnerText(parentNode, tag);
            if (String.IsNullOrEmpty(strValue) == false)
            {
                // A node whose text is empty returns the default, so a stored empty string cannot
                // be read back as empty.
                result = strValue;
            }
            return result;
        }

        #region PRIVATE METHODS

        //------------------------------------------------------------------------
        // 'QlmXmlUtils.ReadNodeInnerText'
        //------------------------------------------------------------------------
        /// <summary>
        /// Returns the innertext of the specified node.
        /// Returns empty if the node is not found.
        /// </summary>
        /// <param name="parentNode">XmlNode parent containing the node to find.</param>
        /// <param name="nodeName">Name of the node to find.</param>
        /// <returns>Value of the inner text.Empty if not found.</returns>
        private string ReadNodeInnerText(XmlNode parentNode, string nodeName)
        {
            string strResult = string.Empty;

            // Unlike GetNodeInnerText, this version has no catch, so a null parent or a bad XPath
            // throws to the caller.
            XmlNode node = parentNode.SelectSingleNode(nodeName);
            if (node != null)
            {
                strResult = node.InnerText;
            }

            return strResult;
        }

        #endregion

        /// <summary>
        /// Determina si un String con formato XML tiene BOM y encoding especificado en la cabecera del XML
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static bool HasBOM(string xml, out System.Text.Encoding encoding)
        {
            bool bomFound = false;
            // The string is first encoded as UTF-8, so the bytes tested are UTF-8 bytes and not
            // the original file bytes. For example, a leading U+FEFF becomes EF BB BF and matches
            // the UTF-8 case. A leading U+FFFE becomes EF BF BE and matches nothing.
            Byte[] data = System.Text.Encoding.UTF8.GetBytes(xml);
            // When no mark is recognised, encoding is left as the system default ANSI code page
            // and the method returns false.
            encoding = System.Text.Encoding.Default;
            // Only two bytes are guaranteed here, so the UTF-7 and UTF-8 cases check for a third
            // byte before reading data[2].
            if (data.Length > 1)
            {
                switch (data[0])
                {
                    case 0x2B:
                        if (data.Length > 2 && data[1] == 0x2F && data[2] == 0x76)
                        {
                            encoding = System.Text.Encoding.UTF7;
                            bomFound = true;
                        }
                        break;
                    case 0xEF:
                        if (data.Length > 2 && data[1] == 0xBB && data[2] == 0xBF)
                        {
                            encoding = System.Text.Encoding.UTF8;
                            bomFound = true;
                        }
                        break;
                    case 0xFF:
                        if (data[1] == 0xFE)
                        {
                            encoding = System.Text.Encoding.Unicode;
                            bomFound = true;
                        }
                        break;
                    case 0xFE:
                        if (data[1] == 0xFF)
                        {
                            encoding = System.Text.Encoding.BigEndianUnicode;
                            bomFound = true;
                        }
                        break;
                    case 0x00:
                        // The UTF-32 case also checks its own length, because it
                        // needs four bytes.
                        if ((data.Length > 3) && (data[1] == 0x00 && data[2] == 0xFE && data[3] == 0xFF))
                        {
                            encoding = System.Text.Encoding.UTF32;
                            bomFound = true;
                        }
                        break;
                }
            }
            return bomFound;
        }

        /// <summary>
        /// Elimina la información de BOM encoding de un String
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static string RemoveBOM(string xml)
        {
            string str = string.Empty;
            // Null or empty input gives string.Empty, so this method never returns null.
            if (!string.IsNullOrEmpty(xml))
            {
                // Both the byte-order mark (U+FEFF) and the zero-width space (U+200B) are trimmed.
                // Trim removes them from both ends, and any number of them, not just a single
                // leading mark.
                char[] charsToTrim = { '\uFEFF', '\u200B' };
                str = xml.Trim(charsToTrim);
            }
            
            return str;
        }

        /// <summary>
        /// Retorna DataSet a partir de XmlContent
        /// </summary>
        /// <param name="xmlContent"></param>
        /// <param name="unused">Parámetro no utilizado. Por no quitar de la declaración</param>
        /// <returns></returns>
        public static DataSet LoadDataSetFromXml1(string xmlContent, bool unused)
        {
            System.Xml.XmlReader reader = null;

            DataSet result = new DataSet("XmlContent");
            // The reader is built before the empty check and is never closed. The string is parsed
            // as an element fragment with no parser context.
            reader = new XmlTextReader(xmlContent, XmlNodeType.Element, null);
            // An empty string returns a DataSet named "XmlContent" with no tables, while
            // LoadDataSetFromXml returns null for the same input.
            if (String.IsNullOrEmpty(xmlContent) == false)
            {
                // ReadXmlSchema consumes the reader, so the data is read through a second reader
                // over the same text.
                result.ReadXmlSchema(reader);
                result.ReadXml(new XmlTextReader(xmlContent, XmlNodeType.Element, null), XmlReadMode.IgnoreSchema);
            }
            return result;
        }

        /// <summary>
        /// Conversión de un XmlContent en DataSet. 
        /// </summary>
        /// <param name="xmlContent"></param>
        /// <returns></returns>
        public static DataSet LoadDataSetFromXml(string xmlContent)
        {
            return LoadDataSetFromXml(xmlContent, false);
        }

        /// <summary>
        /// Conversión de un XmlContent en DataSet. 
        /// </summary>
        /// <param name="xmlContent"></param>
        /// <param name="loadSchemaOnly"></param>
        /// <returns></returns>
        public static DataSet LoadDataSetFromXml(string xmlContent, bool loadSchemaOnly)
        {
            // Null or empty input returns null here, not an empty DataSet. Callers must check for
            // null before touching Tables.
            if (String.IsNullOrEmpty(xmlContent))
            {
                return null;
            }
            DataSet result = new DataSet("XmlContent");

            // Estos parámetros convierten la lectura del .net más fina. Evitando algunas excepciones como:
            // No encuentro el campo <Name>
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.CloseInput = false;
            // With CheckCharacters off, characters outside the XML character range are passed
            // through rather than making the reader throw.
            settings.CheckCharacters = false;
            XmlReaderSettings parserSettings = settings;

            // Each pass reads from a fresh StringReader over the same text, so the retry below can
            // start again from the first character. CloseInput is false, but closing the reader in
            // finally still leaves nothing open, since only a StringReader is wrapped.
            XmlReader reader = XmlReader.Create(new StringReader(xmlContent), parserSettings);
            try
            {
                // This check always passes because empty input has already returned above.
                if (String.IsNullOrEmpty(xmlContent) == false)
                {
                    if (loadSchemaOnly)
                    {
                        result.ReadXmlSchema(reader);
                    }
                    else
                    {
                        reader.MoveToContent();
                        // Fragment mode reads the content reached by MoveToContent, which skips
                        // any declaration, comments and whitespace that come first.
                        result.ReadXml(reader, System.Data.XmlReadMode.Fragment);
                    }
                }
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }

            // Fallback: when the fragment read produced no tables, the whole text is parsed a
            // second time, with XmlReadMode.Auto taking the place of Fragment. In schema-only mode
            // the schema is simply read again into the same DataSet.
            if (result.Tables == null || result.Tables.Count == 0)
            {
                reader = XmlReader.Create(new StringReader(xmlContent), parserSettings);
                try
                {
                    if (String.IsNullOrEmpty(xmlContent) == false)
                    {
                        if (loadSchemaOnly)
                        {
                            result.ReadXmlSchema(reader);
                        }
                        else
                        {
                            reader.MoveToContent();
                            result.ReadXml(reader, XmlReadMode.Auto);
                        }
                    }
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                }
            }

            return result;
        }
    }
}
