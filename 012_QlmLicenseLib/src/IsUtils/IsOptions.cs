/*
 * Keeps a tree of option nodes, where each node holds named, typed attributes in a Hashtable keyed
 * by attribute name plus a list of child nodes. Values move between this tree and two stores: one
 * registry key under HKEY_LOCAL_MACHINE\SOFTWARE (Load/Save) and an XML file whose root element is
 * "options" (LoadFromFile/SaveToFile). Both loading and saving start at a node and recurse into
 * its children. Attributes flagged for encryption are encrypted on every write and decrypted on
 * every read, using their own key or IsApp.ISGUIDE when that key is empty. Registry loading only
 * fills attributes already declared through the Add*Attribute methods, while XML loading also
 * creates child nodes and string attributes for elements and attributes it has not seen before.
 */
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace IsUtils
{
    public class IsOptions
    {
        /// <summary>
        /// Source tag for the log calls that pass THIS_FILE; the other log calls in this class pass
        /// the literal "IsOptions" instead.
        /// </summary>
        private const string THIS_FILE = "IsOptions";
        /// <summary>
        /// Element name used when the node is written to XML and when GetChild matches children;
        /// only AddChild assigns it, so a node built with the constructor has an empty name.
        /// </summary>
        string m_name = String.Empty;
        string m_caption = String.Empty;
        /// <summary>
        /// Stored and exposed through Category, but no method of this class reads it.
        /// </summary>
        EOptionCategory m_category = EOptionCategory.Default;

        /// <summary>
        /// Maps attribute name to OptionAttribute. As a Hashtable it does not keep insertion order,
        /// so attributes are saved and enumerated in no fixed order.
        /// </summary>
        Hashtable m_attributeList = null;
        /// <summary>
        /// Children may share a name; each GetChild overload returns the first match in list order.
        /// </summary>
        List<IsOptions> m_childs = null;

        public IsOptions()
        {
            m_attributeList = new Hashtable();
            m_childs = new List<IsOptions>();
        }

        /// <summary>
        /// Always appends a new node, even when a child with the same name already exists, so
        /// callers that want reuse must call GetChild first. If an exception is thrown, it is
        /// logged and whatever newChild holds at that point is returned.
        /// </summary>
        public IsOptions AddChild(string name, string caption)
        {
            IsOptions newChild = null;
            try
            {
                newChild = new IsOptions();
                m_childs.Add(newChild);
                newChild.m_name = name;
                newChild.m_caption = caption;
                return newChild;
            }
            catch (Exception ex)
            {
                IsEventLog.addEvent(IsApp.m_evtLog, ex, 20, "IsOptions");
            }
            return newChild;
        }
        public EOptionCategory Category
        {
            get { return m_category; }
            set { m_category = value; }
        }
        /// <summary>
        /// Declares every XML attribute of the element as a string attribute with an empty default.
        /// "isGuide" (compared case-insensitively) is declared as an encrypted attribute keyed with
        /// IsApp.ISGUIDE instead. No values are set here; LoadFromNode reads them afterwards. Names
        /// that already exist return the existing entry, so parsing the same element twice adds
        /// nothing.
        /// </summary>
        private void parse(System.Xml.XmlNode xmlNode)
        {
            foreach (XmlAttribute xmlAttr in xmlNode.Attributes)
            {
                if (String.Compare(xmlAttr.Name, "isGuide", true) != 0)
                    AddStringAttribute(xmlAttr.Name, xmlAttr.Name, 0, EAttributeType.Default, string.Empty);
                else
                    AddPasswordAttribute(xmlAttr.Name, xmlAttr.Name, 0, EAttributeType.Default, IsApp.ISGUIDE, string.Empty);
            }
        }

        /// <summary>
        /// Builds on AddStringAttribute, so when the name already exists, the existing attribute is
        /// returned and marked encrypted with the new key. Its caption, default and type stay as
        /// they were.
        /// </summary>
        public OptionAttribute AddPasswordAttribute(string strName, string strCaption, int nCategory, EAttributeType eType, string strEncryptionKey, string strDefaultValue)
        {
            OptionAttribute attribute = AddStringAttribute(strName, strCaption, nCategory, eType, strDefaultValue);
            attribute.encryptionKey = strEncryptionKey;
            if (attribute != null)
                attribute.encrypt = true;
            return attribute;
        }

        /// <summary>
        /// When the name already exists, the existing attribute is returned unchanged, so a second
        /// declaration with another caption or default has no effect.
        /// </summary>
        public OptionAttribute AddStringAttribute(string strName, string strCaption, int nCategory, EAttributeType eType, string strDefaultValue)
        {
            OptionAttribute newAttribute = null;

            try
            {
                if (m_attributeList.ContainsKey(strName))
                {
                    return (OptionAttribute)m_attributeList[strName];
                }

                newAttribute = new OptionAttribute();
                newAttribute.name = strName;
                newAttribute.category = nCategory;
                newAttribute.caption = strCaption;
                // dataType is set to System.String only when a default is given. With a null
                // default, dataType is not assigned here, and LoadFromNode picks its read branch
                // by dataType.
                if (strDefaultValue != null)
                {
                    newAttribute.dataType = strDefaultValue.GetType();
                    newAttribute.val = strDefaultValue;
                }
                else
                {
                    newAttribute.val = string.Empty;
                }
                newAttribute.attributeType = eType;

                // Inserted only after all fields are filled; the ContainsKey check above rules out
                // a duplicate-key exception.
                m_attributeList.Add(strName, newAttribute);
            }
            catch (Exception ex)
            {
                IsEventLog.addEvent(IsApp.m_evtLog, ex, 25, "IsOptions");
            }

            return newAttribute;
        }
        /// <summary>
        /// Stores a boxed bool, so dataType becomes System.Boolean and LoadFromNode reads this
        /// attribute with its boolean branch.
        /// </summary>
        public OptionAttribute AddBoolAttribute(string strName, string strCaption, int nCategory, EAttributeType eType, bool bDefaultValue)
        {
            OptionAttribute newAttribute = null;

            try
            {
                if (m_attributeList.ContainsKey(strName))
                {
                    return (OptionAttribute)m_attributeList[strName];
                }

                newAttribute = new OptionAttribute();
                newAttribute.name = strName;
                newAttribute.category = nCategory;
                newAttribute.caption = strCaption;
                newAttribute.val = bDefaultValue;
                newAttribute.dataType = ((object)bDefaultValue).GetType();

                m_attributeList.Add(strName, newAttribute);

                // attributeType is set after insertion; any exception in between is logged, and
                // the attribute then stays in the table with whatever attributeType it already
                // had.
                newAttribute.attributeType = eType;
            }
            catch (Exception ex)
            {
                IsEventLog.addEvent(IsApp.m_evtLog, ex, 30, "IsOptions");
            }

            return newAttribute;
        }
        /// <summary>
        /// Same as AddBoolAttribute, but dataType becomes System.Int32, which routes the attribute
        /// to LoadFromNode's integer branch.
        /// </summary>
        public OptionAttribute AddIntAttribute(string strName, string strCaption, int nCategory, EAttributeType eType, int nDefaultValue)
        {
            OptionAttribute newAttribute = null;

            try
            {
                if (m_attributeList.ContainsKey(strName))
                {
                    return (OptionAttribute)m_attributeList[strName];
                }

                newAttribute = new OptionAttribute();
                newAttribute.name = strName;
                newAttribute.category = nCategory;
                newAttribute.caption = strCaption;
                newAttribute.val = nDefaultValue;
                newAttribute.dataType = ((object)nDefaultValue).GetType();

                m_attributeList.Add(strName, newAttribute);

                newAttribute.attributeType = eType;
            }
            catch (Exception ex)
            {
                IsEventLog.addEvent(IsApp.m_evtLog, ex, 35, "IsOptions");
            }

            return newAttribute;
        }
        /// <summary>
        /// Replaces the value without checking its type; dataType stays the same. For example,
        /// setting the string "5" on an int attribute makes GetAttributeValue(name, 0) return 5
        /// through Convert.ToInt32. The Hashtable indexer returns null for unknown names, so those
        /// are ignored.
        /// </summary>
        public void SetAttributeValue(string strName, Object val)
        {
            try
            {
                OptionAttribute attribute = (OptionAttribute)m_attributeList[strName];
                if (attribute != null)
                {
                    attribute.val = val;
                }
            }
            catch (Exception ex)
            {
                IsEventLog.addEvent(IsApp.m_evtLog, ex, 40, "IsOptions");
            }
        }
        /// <summary>
        /// With create true, an unknown name is first declared the same way parse declares XML
        /// attributes: as a string attribute, or as an encrypted one for "isGuide". The value is
        /// then stored.
        /// </summary>
        public void SetAttributeValue(string attributeName, Object val, bool create)
        {
            try
            {
                OptionAttribute attribute = (OptionAttribute)m_attributeList[attributeName];
                if (attribute == null && create)
                {
                    if (String.Compare(attributeName, "isGuide", true) != 0)
                        attribute = AddStringAttribute(attributeName, attributeName, 0, EAttributeType.Default, string.Empty);
                    else
                        attribute = AddPasswordAttribute(attributeName, attributeName, 0, EAttributeType.Default, IsApp.ISGUIDE, string.Empty);
                }
                if (attribute != null)
                {
                    attribute.val = val;
                }
            }
            catch (Exception ex)
            {
                IsEventLog.addEvent(IsApp.m_evtLog, ex, 40, "IsOptions");
            }
        }
        /// <summary>
        /// Returns the stored object as it is, or null when the name is unknown or its value is
        /// null.
        /// </summary>
        public Object GetAttributeValue(string strName)
        {
            try
            {
                OptionAttribute attribute = (OptionAttribute)m_attributeList[strName];
                if (attribute != null && attribute.val != null)
                {
                    return attribute.val;
                }
            }
            catch (Exception ex)
            {
                IsEventLog.addEvent(IsApp.m_evtLog, ex, "Error in GetAttributeValue", 45, THIS_FILE);
            }

            return null;
        }
        /// <summary>
        /// Convert.ToBoolean accepts a bool, a number (nonzero gives true) or the strings
        /// "True"/"False". A string such as "1" throws a FormatException, which is logged, and the
        /// default is returned.
        /// </summary>
        public bool GetAttributeValue(string strName, bool bDefault)
        {
            bool bRtnVal = bDefault;
            try
            {
                OptionAttribute attribute = (OptionAttribute)m_attributeList[strName];
                if (attribute != null)
                {
                    if (attribute.val != null)
                        bRtnVal = Convert.ToBoolean(attribute.val);
                }
            }
            catch (Exception ex)
            {
                IsEventLog.addEvent(IsApp.m_evtLog, ex, "Error in GetAttributeValue", 50, THIS_FILE);
            }
            return bRtnVal;
        }
        /// <summary>
        /// Int32 values round-trip through their string form, and Booleans become 1 or 0. Anything
        /// else goes through Convert.ToInt32, so "42" gives 42, while "abc" throws and is logged,
        /// and nDefault is returned.
        /// </summary>
        public int GetAttributeValue(string strName, int nDefault)
        {
            int nRtnVal = nDefault;
            try
            {
                OptionAttribute attribute = (OptionAttribute)m_attributeList[strName];
                if (attribute != null)
                {
                    if (attribute.val != null)
                    {
                        String strType = Convert.ToString(attribute.val.GetType());
                        if (String.Compare(strType, "System.Int32", true) == 0)
                            nRtnVal = int.Parse(Convert.ToString(attribute.val));
                        else if (String.Compare(strType, "System.Boolean", true) == 0)
                            nRtnVal = Convert.ToInt32(attribute.val);
                        else
                            nRtnVal = Convert.ToInt32(attribute.val);
                    }
                }
            }
            catch (Exception ex)
            {
                IsEventLog.addEvent(IsApp.m_evtLog, ex, "Error in GetAttributeValue", 55, THIS_FILE);
            }
            return nRtnVal;
        }
        /// <summary>
        /// The value is cast, not converted, so an int or bool value throws an
        /// InvalidCastException, which is logged, and strDefault is returned.
        /// </summary>
        public string GetAttributeValue(string strName, string strDefault)
        {
            string strRtnVal = strDefault;
            try
            {
                OptionAttribute attribute = (OptionAttribute)m_attributeList[strName];
                if (attribute != null && attribute.val != null)
                {
                    strRtnVal = (string)attribute.val;
                }
            }
            catch (Exception ex)
            {
                IsEventLog.addEvent(IsApp.m_evtLog, ex, "Error in GetAttributeValue", 60, THIS_FILE);
            }

            // An empty stored string also yields strDefault, so an attribute set to "" cannot be
            // told apart from a missing one here.
            if (strRtnVal == null || string.IsNullOrEmpty(strRtnVal))
                strRtnVal = strDefault;
            return strRtnVal;
        }
        /// <summary>
        /// Returns the live table, so changes made through it are what Save and SaveToWriter later
        /// write.
        /// </summary>
        public Hashtable Attributes
        {
            get { return m_attributeList; }
        }
        /// <summary>
        /// Builds a new table keyed by attribute name, but its entries are the same OptionAttribute
        /// instances, so changing them changes this node.
        /// </summary>
        public Hashtable GetAttributes(int nCategory)
        {
            Hashtable list = new Hashtable();

            try
            {
                IDictionaryEnumerator enumerator = m_attributeList.GetEnumerator();
                enumerator.Reset();
                while (enumerator.MoveNext())
                {
                    OptionAttribute attribute = (OptionAttribute)enumerator.Value;
                    if (attribute.category == nCategory)
                    {
                        list.Add(attribute.name, attribute);
                    }
                }
                return list;
            }
            catch (Exception ex)
            {
                IsEventLog.addEvent(IsApp.m_evtLog, ex, 65, "IsOptions");
            }

            return list;
        }
        /// <summary>
        /// Removes by reference and only the first occurrence; the node's values stay in the stores
        /// until the next save overwrites them.
        /// </summary>
        public void RemoveChild(IsOptions child)
        {
            m_childs.Remove(child);
        }
        /// <summary>
        /// Uses String.CompareTo, which is culture-sensitive and case-sensitive, and stops at the
        /// first child with that name. Returns null when none matches.
        /// </summary>
        public IsOptions GetChild(string strName)
        {
            IsOptions foundChild = null;

            try
            {
                foreach (IsOptions child in m_childs)
                {
                    if (child.m_name.CompareTo(strName) == 0)
                    {
                        foundChild = child;
                        break;
                    }
                }
                return foundChild;
            }
            catch (Exception ex)
            {
                IsEventLog.addEvent(IsApp.m_evtLog, ex, 70, "IsOptions");
            }

            return foundChild;
        }
        /// <summary>
        /// Returns the first child with the given element name whose attribute converts to a
        /// non-empty string. LoadFromNode uses this with "name" to detect whether siblings of one
        /// element name are told apart by a name attribute.
        /// </summary>
        public IsOptions GetChild(string strName, string attribute)
        {
            try
            {
                foreach (IsOptions child in m_childs)
                {
                    if (child != null)
                    {
                        if (child.m_name.CompareTo(strName) == 0)
                        {
                            Object childVal = child.GetAttributeValue(attribute);
                            if (childVal != null)
                            {
                                if (String.IsNullOrEmpty(Convert.ToString(childVal)) == false)
                                    return child;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IsEventLog.addEvent(IsApp.m_evtLog, ex, 75, "IsOptions");
            }
            return null;
        }
        /// <summary>
        /// Compares the attribute value case-insensitively. Convert.ToString turns a missing value
        /// into an empty string, so passing "" for val matches the first same-named child that
        /// lacks the attribute or has it empty.
        /// </summary>
        public IsOptions GetChild(string strName, string attribute, string val)
        {
            try
            {
                foreach (IsOptions child in m_childs)
                {
                    if (child != null)
                    {
                        if (child.m_name.CompareTo(strName) == 0)
                        {
                            if (String.Compare(Convert.ToString(child.GetAttributeValue(attribute)), val, true) == 0)
                                return child;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IsEventLog.addEvent(IsApp.m_evtLog, ex, 80, "IsOptions");
            }
            return null;
        }
        public List<IsOptions> Children
        {
            get { return m_childs; }
        }

        /// <summary>
        /// Reads only attributes already declared. Each value found in the key replaces the stored
        /// one with its raw registry object: a DWORD arrives as int and a string value as string.
        /// Names missing from the key keep their current values. Exceptions are logged and then
        /// rethrown to the caller.
        /// </summary>
        public virtual void Load()
        {
            // If we don't have the required permissions, then don't
            // try to use the registry
            if (IsApp.CanUseRegistry() == false)
                return;

            try
            {
                RegistryKey rkLM = Registry.LocalMachine;

                // The key path is built from the manufacturer and product constants under
                // SOFTWARE, and it is the same for every node.
                String kKey = @"SOFTWARE\" + IsApp.MANUFACTURER_NAME;
                kKey = kKey + IsApp.PRODUCT_NAME;

                // The unbraced using covers the if below, so the key is disposed after the
                // attributes and all children have been read. When the key is missing, children
                // are not loaded either.
                using (RegistryKey rkKey = rkLM.OpenSubKey(kKey))

                if (rkKey != null)
                {
                    IDictionaryEnumerator enumerator = m_attributeList.GetEnumerator();
                    enumerator.Reset();
                    while (enumerator.MoveNext())
                    {
                        OptionAttribute attribute = (OptionAttribute)enumerator.Value;
                        Object val = rkKey.GetValue(attribute.name);
                        if (val != null)
                        {
                            attribute.val = val;
                            // For encrypted attributes, the raw value is read again as a string
                            // and decrypted, replacing the plain value assigned just above.
                            if (attribute.encrypt)
                            {
                                string strVal = IsRegistry.ReadString(rkKey, attribute.name);
                                string result = attribute.encryptionKey;
                                if (string.IsNullOrEmpty(result))
                                    result = IsApp.ISGUIDE;
                                attribute.val = IsEncryption.DecryptString(strVal, result);
                            }
                        }
                    }
                    // Children read the same key, not a subkey, so a child attribute with the same
                    // name as a parent attribute loads the same registry value.
                    foreach (IsOptions child in m_childs)
                        child.Load();
                }

            }
            catch (Exception ex)
            {
                IsEventLog.addEvent(IsApp.m_evtLog, ex, 85, "IsOptions");
                throw ex;
            }
        }

        /// <summary>
        /// Writes one attribute and does not check attributeType, unlike Save(); children are not
        /// visited. Returns false when the registry cannot be used or an exception occurs. Returns
        /// true when the key or the attribute is missing, even though nothing was written.
        /// </summary>
        public virtual bool Save(string strAttribute)
        {
            bool bRtnVal = true;
            if (IsApp.CanUseRegistry() == false)
                return false;

            try
            {
                RegistryKey rkLM = Registry.LocalMachine;

                String kKey = @"SOFTWARE\" + IsApp.MANUFACTURER_NAME;
                kKey = kKey + IsApp.PRODUCT_NAME;

                using (RegistryKey rkKey = rkLM.OpenSubKey(kKey, true))
                if (rkKey != null)
                {
                    OptionAttribute attribute = (OptionAttribute)m_attributeList[strAttribute];
                    if (attribute != null)
                    {
                        if (attribute.encrypt)
                        {
                            string result = attribute.encryptionKey;
                            if (string.IsNullOrEmpty(result))
                                result = IsApp.ISGUIDE;
                            // The value is cast to string before encryption, so a non-string value
                            // throws, and the method returns false.
                            string strOriginal = IsEncryption.EncryptString((string)attribute.val, result);
                            rkKey.SetValue(attribute.name, strOriginal);
                        }
                        else
                        {
                            // RegistryKey.SetValue picks the registry kind from the .NET type: an
                            // int becomes a DWORD, and a bool is stored as the string "True" or
                            // "False", which Load later returns as a string and
                            // GetAttributeValue(name, bool) converts back.
                            rkKey.SetValue(attribute.name, attribute.val);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IsEventLog.addEvent(IsApp.m_evtLog, ex, 90, "IsOptions");
                bRtnVal = false;
            }
            return bRtnVal;
        }
        /// <summary>
        /// Writes every Default-type attribute of this node and then recurses into the children,
        /// all under the same key. Exceptions are logged, not rethrown, and the first failure ends
        /// the remaining writes of this call.
        /// </summary>
        public virtual void Save()
        {
            // If we don't have the required permissions, then don't
            // try to save the options to the registry
            if (IsApp.CanUseRegistry() == false)
                return;

            try
            {
                RegistryKey rkLM = Registry.LocalMachine;

                String kKey = @"SOFTWARE\" + IsApp.MANUFACTURER_NAME;
                kKey = kKey + IsApp.PRODUCT_NAME;

                using (RegistryKey rkKey = rkLM.OpenSubKey(kKey, true))
                if (rkKey != null)
                {
                    IDictionaryEnumerator enumerator = m_attributeList.GetEnumerator();
                    enumerator.Reset();
                    while (enumerator.MoveNext())
                    {
                        OptionAttribute attribute = (OptionAttribute)enumerator.Value;
                        // Attributes of any other type are kept only in memory and are never
                        // written by this method.
                        if (attribute.attributeType == EAttributeType.Default)
                        {
                            if (attribute.encrypt)
                            {
                                string result = attribute.encryptionKey;
                                if (string.IsNullOrEmpty(result))
                                    result = IsApp.ISGUIDE;
                                string strOriginal = IsEncryption.EncryptString((string)attribute.val, result);
                                rkKey.SetValue(attribute.name, strOriginal);
                            }
                            else
                            {
                                rkKey.SetValue(attribute.name, attribute.val);
                            }
                        }
                    }
                    foreach (IsOptions child in m_childs)
                        child.Save();
                }
            }
            catch (Exception ex)
            {
                IsEventLog.addEvent(IsApp.m_evtLog, ex, 95, "IsOptions");
            }
        }
        /// <summary>
        /// Returns true only when the whole document was parsed and applied; a document without
        /// an "options" root returns false. Errors are logged and then rethrown.
        /// </summary>
        public virtual bool LoadFromFile(string strFileName)
        {
            // Stays false when the document has no "options" node; in that case nothing is loaded
            // and no exception is raised.
            bool bRtnVal = false;
            XmlNode xmlOptions = null;
            try
            {
                IsEventLog.addEvent(IsApp.m_evtLog, "Loading options from " + strFileName, 125, THIS_FILE);

                // FileShare.ReadWrite lets the file be opened even while another process has it
                // open for writing.
                FileStream fs = new FileStream(strFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                try
                {
                    XmlDocument xmlDocument = new XmlDocument();

                    xmlDocument.Load(fs);

                    xmlOptions = IsXmlUtils.GetNode(xmlDocument, xmlDocument, "options", false);
                    if (xmlOptions != null)
                    {
                        LoadFromNode(xmlDocument, xmlOptions);
                        bRtnVal = true;
                    }
                }
                finally
                {
                    if (fs != null)
                    {
                        fs.Close();
                        fs = null;
                    }
                }
            }
            catch (Exception ex)
            {
                IsEventLog.addEvent(IsApp.m_evtLog, ex, String.Format("Error in LoadFromFile - {0}", strFileName), 100, THIS_FILE);
                // Rethrown after logging, so callers must handle failures; the finally below still
                // logs the "Finished" event.
                throw ex;
            }
            finally
            {
                IsEventLog.addEvent(IsApp.m_evtLog, "Finished loading options from " + strFileName, 125, THIS_FILE);
            }

            return bRtnVal;
        }
        /// <summary>
        /// Works in two phases. First, every declared attribute of this node is filled from the
        /// element's XML attributes, with the read chosen by dataType. Then each child element is
        /// matched to an existing child node, or a new one is created, and that node loads from the
        /// element recursively. Attributes whose dataType is not String, Int32 or Boolean are
        /// skipped.
        /// </summary>
        public virtual void LoadFromNode(XmlDocument doc, XmlNode xmlNode)
        {
            String strDefaultValue = null;
            IsOptions child = null;
            try
            {
                IDictionaryEnumerator enumerator = Attributes.GetEnumerator();
                enumerator.Reset();
                while (enumerator.MoveNext())
                {
                    OptionAttribute attribute = (OptionAttribute)enumerator.Value;
                    String strType = Convert.ToString(attribute.dataType);
                    if (String.Compare(strType, "System.String", true) == 0)
                    {
                        String strValue = IsXmlUtils.GetAttributeValue(xmlNode, attribute.name, "");
                        // When the read yields an empty string, the current value is kept, and
                        // only a null value becomes "". Integer and boolean attributes below are
                        // read with 0 and false passed as defaults.
                        if (strValue.Length <= 0)
                        {
                            if (attribute.val == null)
                                attribute.val = string.Empty;
                        }
                        else
                        {
                            attribute.val = strValue;
                            // The value is stored first as read from XML and then replaced by its
                            // decrypted form.
                            if (attribute.encrypt)
                            {
                                string result = attribute.encryptionKey;
                                if (string.IsNullOrEmpty(result))
                                    result = IsApp.ISGUIDE;
                                attribute.val = IsEncryption.DecryptString(Convert.ToString(attribute.val), result);
                            }
                        }
                    }
                    else if (String.Compare(strType, "System.Int32", true) == 0)
                    {
                        attribute.val = IsXmlUtils.GetAttributeValue(xmlNode, attribute.name, 0);
                    }
                    else if (String.Compare(strType, "System.Boolean", true) == 0)
                    {
                        attribute.val = IsXmlUtils.GetAttributeValue(xmlNode, attribute.name, false);
                    }
                }

                foreach (XmlNode childNode in xmlNode.ChildNodes)
                {
                    // Text, comment and other non-element nodes are ignored.
                    if (childNode.NodeType != XmlNodeType.Element)
                        continue;
                    strDefaultValue = IsXmlUtils.GetAttributeValue(childNode, "name", string.Empty);
                    // When any existing child of this element name has a non-empty "name"
                    // attribute, the element is matched by that value, case-insensitively.
                    // Otherwise it reuses the first child of the same element name. For example,
                    // with <server name="a"/> and then <server name="b"/>, the first creates a
                    // child whose name loads as "a". The second finds that named sibling, looks
                    // for "b", finds none, and gets its own child. Repeated elements without a
                    // name attribute all merge into one node.
                    child = GetChild(childNode.Name, "name");

                    if (child == null)
                        child = GetChild(childNode.Name);
                    else
                        child = GetChild(childNode.Name, "name", strDefaultValue);

                    if (child == null)
                    {
                        // A new node is named after the element. parse then declares the element's
                        // XML attributes, so LoadFromNode can read them.
                        child = AddChild(childNode.Name, childNode.Name);
                        if (child != null)
                        {
                            child.parse(childNode);
                            // Makes sure "name" is declared even when the element had no such
                            // attribute. When parse already declared it, the existing entry is
                            // returned and this default is ignored.
                            child.AddStringAttribute("name", "name", 0, EAttributeType.Default, strDefaultValue);
                        }
                    }
                    // If AddChild returned null, this call throws, and the outer catch ends the
                    // processing of the remaining sibling elements.
                    child.LoadFromNode(doc, childNode);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so values loaded before the failure stay in
                // the tree.
                IsUtils.IsEventLog.addEvent(IsApp.m_evtLog, ex);
            }
        }
        /// <summary>
        /// Returns true only when writing finished without an exception. The writer is flushed and
        /// closed in the finally block even after a failure, so a partly written file can be left
        /// on disk.
        /// </summary>
        public virtual Boolean SaveToFile(string strFileName)
        {
            Boolean bRtnVal = false;
            XmlTextWriter xWriter = null;
            try
            {
                IsEventLog.addEvent(IsApp.m_evtLog, "Saving options to " + strFileName, 130,
                    "IsOptions");

                // Encoding.Unicode writes UTF-16, and the constructor creates or overwrites the
                // file.
                xWriter = new XmlTextWriter(strFileName, System.Text.Encoding.Unicode);

                xWriter.Formatting = Formatting.Indented;
                xWriter.Indentation = 4;
                // Written as a processing instruction, so the declaration carries a version but no
                // encoding.
                xWriter.WriteProcessingInstruction("xml", "version='1.0'");

                xWriter.WriteStartElement("options");

                SaveToWriter(xWriter);

                xWriter.WriteEndElement();

                bRtnVal = true;
            }
            catch (Exception ex)
            {
                IsEventLog.addEvent(IsApp.m_evtLog, ex, "Error in SaveToFile - " + strFileName, 140,
                    "IsOptions");
            }
            finally
            {
                if (xWriter != null)
                {
                    xWriter.Flush();
                    xWriter.Close();
                    xWriter = null;
                }

                IsEventLog.addEvent(IsApp.m_evtLog, "Finished Saving options to " + strFileName, 135,
                    "IsOptions");
            }
            return bRtnVal;
        }
        /// <summary>
        /// Writes this node's attributes first and its child elements after them, because an
        /// XmlWriter only accepts attributes before any child content of the current element. Only
        /// Default-type attributes with non-null values are written. Failures are logged per
        /// attribute and per child, and the loop goes on with the next one.
        /// </summary>
        public virtual void SaveToWriter(XmlTextWriter xwriter)
        {
            string strValue;
            try
            {
                IDictionaryEnumerator enumerator = m_attributeList.GetEnumerator();
                enumerator.Reset();
                while (enumerator.MoveNext())
                {
                    OptionAttribute attribute = (OptionAttribute)enumerator.Value;
                    try
                    {
                        if (attribute.attributeType == EAttributeType.Default)
                        {
                            if (attribute.val == null)
                                continue;

                            if (!attribute.encrypt)
                            {
                                // Non-encrypted values are written through Convert.ToString, so
                                // ints and bools appear as text such as "5" or "True" and are
                                // parsed back by type in LoadFromNode.
                                xwriter.WriteAttributeString(attribute.name, Convert.ToString(attribute.val));
                                continue;
                            }

                            strValue = string.Empty;
                            if (attribute.val != null)
                            {
                                string result = attribute.encryptionKey;
                                if (string.IsNullOrEmpty(result))
                                    result = IsApp.ISGUIDE;
                                // The cast requires a string; any other value throws here, which
                                // is logged, and this attribute is left out of the output.
                                strValue = IsEncryption.EncryptString((string)attribute.val, result);
                            }
                            xwriter.WriteAttributeString(attribute.name, strValue);
                        }
                    }
                    catch (Exception ex)
                    {
                        IsEventLog.addEvent(IsApp.m_evtLog, ex, String.Format("Failed attribute = {0}", attribute.name), 105, "IsOptions");
                    }
                }

                foreach (IsOptions child in m_childs)
                {
                    try
                    {
                        // Each child becomes an element named after its m_name and holds its
                        // attributes and its own children. This is the shape LoadFromNode expects
                        // when reading the file back.
                        xwriter.WriteStartElement(child.m_name);
                        child.SaveToWriter(xwriter);
                        xwriter.WriteEndElement();
                    }
                    catch (Exception ex)
                    {
                        IsEventLog.addEvent(IsApp.m_evtLog, ex, 110, "IsOptions");
                    }
                }
            }
            catch (Exception ex)
            {
                IsEventLog.addEvent(IsApp.m_evtLog, ex, 115, "IsOptions");
            }
        }

        /// <summary>
        /// Read-only; the caption is assigned only through AddChild.
        /// </summary>
        public string Caption
        {
            get { return m_caption; }
        }
        /// <summary>
        /// The element name used when writing this node to XML and when matching it in GetChild.
        /// </summary>
        public string Name
        {
            get { return m_name; }
        }
    }
}
