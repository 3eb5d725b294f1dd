/*
 * Holds a tree of named option nodes, each with a table of typed attributes, and moves their
 * values between memory, the registry key
 * HKEY_LOCAL_MACHINE\SOFTWARE\<MANUFACTURER_NAME>\<PRODUCT_NAME>, and an XML file whose root
 * element is Options. Attributes have to be registered with the Add*Attribute methods before Load
 * or LoadFromNode will fill them, although LoadFromNode creates child nodes and string attributes
 * for XML elements it cannot match. Attributes flagged encrypt are passed through IsEncrypt
 * whenever they are read from or written to the registry or the file, using their own key or
 * IsApp.ISGUIDE when that key is empty. Load, Save and the XML methods recurse through the
 * children. Most methods log errors through IsApp.m_evtLog and return null, default or false
 * results, while Load and LoadFromFile rethrow.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using System.Collections;
using Microsoft.Win32;

namespace IsUtils
{
    public class IsOptions
    {
        /// <summary>
        /// Node name, set only by AddChild, so the root built by the constructor keeps an empty
        /// name. Children's names are what GetChild compares and what SaveToWriter uses as element
        /// tags.
        /// </summary>
        String name = String.Empty;
        String caption = String.Empty;
        /// <summary>
        /// Exposed through the Category property; it is separate from the integer category stored
        /// on each attribute, which is what GetAttributes filters on.
        /// </summary>
        EOptionCategory category = EOptionCategory.Default;
    
        /// <summary>
        /// Maps each attribute name to its OptionAttribute. Hashtable compares string keys
        /// case-sensitively, so "Port" and "port" would be two entries.
        /// </summary>
        private Hashtable attributes;
        /// <summary>
        /// Ordered child nodes. Names need not be unique, and lookups return the first match in
        /// list order.
        /// </summary>
        private List<IsOptions> children;

        /// <summary>
        /// The child is appended to the list before its caption is assigned. On an exception the
        /// error is logged and the current child reference is returned; LoadFromNode checks that
        /// result for null.
        /// </summary>
        public IsOptions AddChild(String name, String caption)
        {
            IsOptions child = null;
            try
            {
                child = new IsOptions();
                child.name = name;
                children.Add(child);
                child.caption = caption;
            }
            catch (Exception exp)
            {
                IsApp.m_evtLog.LogException(exp, 20, "AddChild Exception: ");
            }

            return child;
        }

        public EOptionCategory Category 
        {
            get { return category; }
            set { category = value; }
        }

        /// <summary>
        /// Creates the empty attribute table and child list; every other method assumes both are
        /// non-null.
        /// </summary>
        public IsOptions()
        {
            attributes = new Hashtable();
            children = new List<IsOptions>();
        }

        /// <summary>
        /// Registers every XML attribute of a newly created child as a string attribute with an
        /// empty default, caption equal to its name and category 0, so the following LoadFromNode
        /// call has entries to fill. An attribute named Category in any letter case is registered
        /// as encrypted with IsApp.ISGUIDE as its key instead. A name that already exists keeps its
        /// value, but the Category case still marks it encrypted.
        /// </summary>
        private void AddAttributesFromNode(XmlNode xml) {
            foreach (XmlAttribute attr in xml.Attributes)
            {
                if (String.Compare(attr.Name, "Category", true) == 0)
                {
                    AddPasswordAttribute(attr.Name, attr.Name, 0, EAttributeType.Default, IsApp.ISGUIDE, string.Empty);
                }
                else
                {
                    AddStringAttribute(attr.Name, attr.Name, 0, EAttributeType.Default, string.Empty);
                }
            }
        }

        /// <summary>
        /// Delegates creation to AddStringAttribute and then marks the result as encrypted with the
        /// given key. Because AddStringAttribute returns an existing entry unchanged, calling this
        /// on a name that is already registered turns that entry into an encrypted one without
        /// touching its value. An empty key is stored as it is; the load and save methods
        /// substitute IsApp.ISGUIDE for it.
        /// </summary>
        public OptionAttribute AddPasswordAttribute(String strName, String strCaption, int nCategory, EAttributeType eType, String strEncryptionKey, String strDefaultValue)
        {
            OptionAttribute attribute = AddStringAttribute(strName, strCaption, nCategory, eType, strDefaultValue);
            if (attribute != null)
            {
                attribute.encryptionKey = strEncryptionKey;
                attribute.encrypt = true;
            }

            return attribute;
        }

        /// <summary>
        /// Registers a string attribute unless the name is already present. In that case the
        /// existing entry is returned, and the new caption, category, type and default are all
        /// ignored. With a null name the Hashtable lookup throws, and the method logs the error and
        /// returns null.
        /// </summary>
        public OptionAttribute AddStringAttribute(String strName, String strCaption, int nCategory, EAttributeType eType, String strDefaultValue)
        {
            OptionAttribute attr = null;
            try
            {
                if (attributes.ContainsKey(strName))
                {
                    return (OptionAttribute)attributes[strName];
                }
                else
                {
                    attr = new OptionAttribute();
                }
                attr.name = strName;
                attr.caption = strCaption;
                attr.category = nCategory;
                // A non-null default sets dataType to System.String, which LoadFromNode later
                // recognises by the substring "String". With a null default only the value is set,
                // to an empty string, and dataType keeps whatever OptionAttribute starts with.
                if (strDefaultValue != null)
                {
                    attr.dataType = strDefaultValue.GetType();
                    attr.val = strDefaultValue;
                }
                else
                {
                    attr.val = string.Empty;
                }
                attr.attributeType = eType;
                attributes.Add(strName, attr);
            }
            catch (Exception exp)
            {
                IsApp.m_evtLog.LogException(exp, 25, "AddStringAttribute Exception: ");
            }

            return attr;
        }

        /// <summary>
        /// Uses the same find-or-create rule as AddStringAttribute. dataType becomes
        /// System.Boolean, which LoadFromNode matches by the substring "Bool".
        /// </summary>
        public OptionAttribute AddBoolAttribute(String strName, String strCaption, int nCategory, EAttributeType eType, bool bDefaultValue)
        {
            OptionAttribute attr = null;
            try
            {
                if (attributes.ContainsKey(strName))
                {
                    return (OptionAttribute)attributes[strName];
                }
                else
                {
                    attr = new OptionAttribute();
                }
                attr.name = strName;
                attr.caption = strCaption;
                attr.category = nCategory;
                attr.dataType = bDefaultValue.GetType();
                attr.val = bDefaultValue;
                attr.attributeType = eType;
                attributes.Add(strName, attr);
            }
            catch (Exception exp)
            {
                IsApp.m_evtLog.LogException(exp, 30, "AddBoolAttribute Exception: ");
            }

            return attr;
        }

        /// <summary>
        /// Uses the same find-or-create rule. dataType becomes System.Int32, which contains "Int",
        /// so LoadFromNode reads the attribute as an integer.
        /// </summary>
        public OptionAttribute AddIntAttribute(String strName, String strCaption, int nCategory, EAttributeType eType, int nDefaultValue)
        {
            OptionAttribute attr = null;
            try
            {
                if (attributes.ContainsKey(strName))
                {
                    return (OptionAttribute)attributes[strName];
                }
                else
                {
                    attr = new OptionAttribute();
                }
                attr.name = strName;
                attr.caption = strCaption;
                attr.category = nCategory;
                attr.dataType = nDefaultValue.GetType();
                attr.val = nDefaultValue;
                attr.attributeType = eType;
                attributes.Add(strName, attr);
            }
            catch (Exception exp)
            {
                IsApp.m_evtLog.LogException(exp, 35, "AddIntAttribute Exception: ");
            }

            return attr;
        }

        /**
         * Sets the attribute value
         */
        public void SetAttributeValue(String strName, Object val)
        {
            // For an unknown name the Hashtable indexer returns null and the call does nothing.
            // The value is stored as given, with no check against dataType, so a bool written to a
            // string attribute later makes the String getter return its default.
            try
            {
                OptionAttribute attr = (OptionAttribute)attributes[strName];
                if (attr != null)
                {
                    attr.val = val;
                }
            }
            catch (Exception exp)
            {
                IsApp.m_evtLog.LogException(exp, 40, "SetAttributeValue(String strName, Object val) Exception: ");
            }
        }

        /// <summary>
        /// Works like the two-argument overload, but when create is true an unknown name is first
        /// registered as a string attribute with category 0. The name Client in any letter case is
        /// registered as encrypted with IsApp.ISGUIDE instead, so Save and SaveToWriter write it
        /// encrypted. With create false, unknown names are ignored.
        /// </summary>
        public void SetAttributeValue(String attributeName, Object val, Boolean create)
        {
            try
            {
                OptionAttribute attr = (OptionAttribute)attributes[attributeName];

                if (attr == null && create)
                {
                    if (String.Compare(attributeName, "Client", true) == 0)
                    {
                        attr = AddPasswordAttribute(attributeName, attributeName, 0, EAttributeType.Default, IsApp.ISGUIDE, string.Empty);
                    }
                    else
                    {
                        attr = AddStringAttribute(attributeName, attributeName, 0, EAttributeType.Default, string.Empty);
                    }
                }

                if (attr != null)
                {
                    attr.val = val;
                }
            }
            catch (Exception exp)
            {
                IsApp.m_evtLog.LogException(exp, 40, "SetAttributeValue(String strName, Object val, Boolean create) Exception: ");
            }
        }

        /// <summary>
        /// Returns the raw stored object, or null when the name is missing or its value is null;
        /// callers cannot tell these two cases apart.
        /// </summary>
        public Object GetAttributeValue(String strName) 
        {
            try
            {
                OptionAttribute att = (OptionAttribute)attributes[strName];
			    if(att != null && att.val != null) 
                {
				    return att.val;
			    }
            }
            catch (Exception exp)
            {
                IsApp.m_evtLog.LogException(exp, "GetAttributeValue(String strName) Exception: ", 45, "GetAttributeValue");
            }

            return null; 
        }

        /**
         * Bool values needs to have default bool value.
         */
        public Boolean GetAttributeValue(String strName, Boolean bDefault)
        {
            // Convert.ToBoolean accepts a bool, a number (non-zero gives true) and the strings
            // "true" and "false" in any case. A string such as "1" or "yes" throws
            // FormatException, which is logged and leaves bDefault as the result.
            Boolean ret = bDefault;
            try
            {
                OptionAttribute attr = (OptionAttribute)attributes[strName];
                if (attr != null )
                {
                    if (attr.val != null)
                    {
                        ret = Convert.ToBoolean(attr.val);
                    }
                }
            }
            catch (Exception exp)
            {
                IsApp.m_evtLog.LogException(exp, "GetAttributeValue(String strName, bool bDefault) Exception: ", 50, "GetAttributeValue");
            }

            return ret;
        }

        /// <summary>
        /// Returns nDefault when the name is missing or its value is null. A boxed Int32 reaches
        /// the final unboxing cast and is returned. Any value that fails conversion or the cast,
        /// such as a boxed long or bool, is logged and yields nDefault.
        /// </summary>
        public int GetAttributeValue(String strName, int nDefault)
        {
            int ret = nDefault;
            try
            {
                OptionAttribute attr = (OptionAttribute)attributes[strName];
                if (attr != null )
                {
                    if (attr.val != null)
                    {
                        string type = Convert.ToString(attr.val.GetType());
                        if (String.Compare(type, "String", true) == 0)
                        {
                            ret = Convert.ToInt32(Convert.ToString(attr.val));
                        }
                        else if (String.Compare(type, "Int", true) == 0)
                        {
                            ret = Convert.ToInt32(attr.val);
                        }
                        else
                        {
                            ret = (int)attr.val;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                IsApp.m_evtLog.LogException(exp, "GetAttributeValue(String strName, int nDefault) Exception: ", 55, "GetAttributeValue");
            }

            return ret;
        }

        /**
         * The default value is returnt if the value is empty.
         */
        public String GetAttributeValue(String strName, String strDefault)
        {
            // The stored value must be an actual string. A bool or int stored under this name
            // makes the cast throw, and after the exception is logged the caller gets strDefault.
            String ret = strDefault;
            try
            {
                OptionAttribute attr = (OptionAttribute)attributes[strName];
                if (attr != null && attr.val != null)
                {
                    ret = (String)attr.val;
                }
            }
            catch (Exception exp)
            {
                IsApp.m_evtLog.LogException(exp, "GetAttributeValue(String strName, String strDefault) Exception: ", 60, "GetAttributeValue");
            }

            if (ret == null || ret.Length == 0)
            {
                ret = strDefault;
            }

            return ret;
        }

        /// <summary>
        /// Returns the live table, not a copy, so entries added or removed through it bypass the
        /// Add* rules.
        /// </summary>
        public Hashtable Attributes
        {
            get { return attributes; }
        }

        /// <summary>
        /// Builds a new table of the same OptionAttribute objects whose integer category equals
        /// nCategory, keyed by name. Changing a value through the result therefore changes it here
        /// too. The EOptionCategory property plays no part in this filter.
        /// </summary>
        public Hashtable GetAttributes(int nCategory)
        {
            Hashtable attrs = new Hashtable();
            try
            {
                foreach (DictionaryEntry dictionary in attributes)
                {
                    OptionAttribute attr = (OptionAttribute)dictionary.Value;
                    if (attr.category == nCategory)
                    {
                        attrs.Add(attr.name, attr);
                    }
                }
            }
            catch (Exception exp)
            {
                IsApp.m_evtLog.LogException(exp, 65, "GetAttributes Exception: ");
            }

            return attrs;
        }

        /// <summary>
        /// Removes the first occurrence that List.Remove finds; a child that is not in the list is
        /// ignored.
        /// </summary>
        public void RemoveChild(IsOptions child)
        {
            children.Remove(child);
        }

        /// <summary>
        /// Returns the first child whose Name equals strName exactly, with case counting, or null.
        /// If a null entry is reached before a match, the exception is logged and null is returned.
        /// </summary>
        public IsOptions GetChild(string strName)
        {
            IsOptions option = null;
            try
            {
                foreach (IsOptions child in children)
                {
                    if (child.Name.Equals(strName))
                    {
                        option = child;
                        break;
                    }
                }
            }
            catch (Exception exp)
            {
                IsApp.m_evtLog.LogException(exp, 70, "GetChild Exception: ");
            }

            return option;
        }

        /// <summary>
        /// Returns the first child with that exact name whose attribute converts to a non-empty
        /// string; children that lack the attribute or hold an empty value are skipped.
        /// LoadFromNode uses this to decide whether same-named children are told apart by their
        /// Category value.
        /// </summary>
        public IsOptions GetChild(String strName, string attribute)
        {
            try
            {
                foreach (IsOptions child in children)
                {
                    if (child != null && child.Name.Equals(strName))
                    {
                        object val = child.GetAttributeValue(attribute);
                        if (val != null)
                        {
                            string sval = Convert.ToString(val);
                            if (sval.Length > 0)
                            {
                                return child;
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                IsApp.m_evtLog.LogException(exp, 75, "GetChild Exception: ");
            }

            return null;
        }

        /// <summary>
        /// Matches by exact name and then compares the attribute's string form with val, ignoring
        /// case. Convert.ToString turns a missing or null value into an empty string, so val ""
        /// matches a child that lacks the attribute. Example: a child Server whose Category is
        /// "Main" is found with val "main".
        /// </summary>
        public IsOptions GetChild(String strName, string attribute, string val)
        {
            try
            {
                foreach (IsOptions child in children)
                {
                    if (child != null && child.Name.Equals(strName))
                    {
                        if (String.Compare(Convert.ToString(child.GetAttributeValue(attribute)), val, true) == 0)
                        {
                            return child;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                IsApp.m_evtLog.LogException(exp, 80, "GetChild Exception: ");
            }

            return null;
        }

        public List<IsOptions> Children
        {
            get { return children; }
        }

        /**
         * Loads the IsOptions registry values.
         */
        public virtual void Load()
        {
            try
            {
                // The key is opened read-only and is not created. When it is absent nothing is
                // loaded and the children are not visited.
                RegistryKey rk = Microsoft.Win32.Registry.LocalMachine;

                string sku = @"SOFTWARE\" + IsApp.MANUFACTURER_NAME;
                sku = sku + @"\" + IsApp.PRODUCT_NAME;

                using RegistryKey manufacturerKey = rk.OpenSubKey(sku);
                if (manufacturerKey != null)
                {
                    // Only registered attributes are filled. Registry values with other names are
                    // ignored, and an attribute with no stored value keeps its current value. The
                    // registry object replaces val as it is, so a DWORD arrives as a boxed Int32
                    // even for a string attribute.
                    IDictionaryEnumerator en = attributes.GetEnumerator();
                    while (en.MoveNext())
                    {
                        OptionAttribute attribute = (OptionAttribute)en.Value;
                        object value = manufacturerKey.GetValue(attribute.name);
                        if (value != null)
                        {
                            attribute.val = value;
                            // An encrypted attribute needs a string registry value, because
                            // otherwise the cast throws and the whole Load aborts. The decrypted
                            // text replaces the raw value, and an empty encryptionKey falls back
                            // to IsApp.ISGUIDE.
                            if (attribute.encrypt)
                            {
                                string val = (string)manufacturerKey.GetValue(attribute.name);
                                string key = attribute.encryptionKey;
                                if (key.Length == 0)
                                {
                                    key = IsApp.ISGUIDE;
                                }
                                attribute.val = IsEncrypt.DecryptStringAES(val, key);
                            }
                        }
                    }

                    // The path does not depend on the node, so children read the same registry key
                    // as their parent. A child attribute that shares a name with a parent
                    // attribute therefore receives the same stored value.
                    foreach (IsOptions child in children)
                    {
                        child.Load();
                    }
                }
            }
            catch (Exception exp) 
            {
                // Unlike most methods here, Load logs and rethrows, so the caller sees registry
                // and decryption failures. Attributes processed before the failure keep their new
                // values.
                IsApp.m_evtLog.LogException(exp, 85, "Load Exception: ");
                throw exp;
            }
        }

        /**
         * Saves options
         */
        public virtual bool Save(String strAttribute)
        {
            // Writes a single named attribute, whatever its attributeType, to the same key that
            // Load reads; the key is opened for writing but never created. The result is true even
            // when the key or the attribute does not exist, so false means only that an exception
            // was logged, for example when write access to the key is denied.
            bool success = true;
            try
            {
                RegistryKey rk = Microsoft.Win32.Registry.LocalMachine;

                string sku = @"SOFTWARE\" + IsApp.MANUFACTURER_NAME;
                sku = sku + @"\" + IsApp.PRODUCT_NAME;

                using RegistryKey manufacturerKey = rk.OpenSubKey(sku, true);

                if (manufacturerKey != null)
                {
                    OptionAttribute attribute = (OptionAttribute)attributes[strAttribute];
                    if (attribute != null)
                    {
                        if (attribute.encrypt)
                        {
                            string key = attribute.encryptionKey;
                            if (key.Length == 0)
                            {
                                key = IsApp.ISGUIDE;
                            }
                            // The stored value must be a string for the cast to succeed, and the
                            // encrypted result is written as a string value.
                            String val = IsEncrypt.EncryptStringAES((String)attribute.val, key);
                            manufacturerKey.SetValue(attribute.name, val);
                        }
                        else
                        {
                            // SetValue infers the registry type from the object: an Int32 is
                            // stored as a DWORD, and other types such as bool are stored as their
                            // string form.
                            manufacturerKey.SetValue(attribute.name, attribute.val);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                IsApp.m_evtLog.LogException(exp, 90, "void Save(String strAttribute) Exception: ");
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Writes every attribute whose attributeType is Default, then recurses so that each child
        /// writes into the same key. A child's value therefore overwrites a parent value with the
        /// same name. Failures are logged and swallowed. The first exception, such as a null value
        /// rejected by SetValue or a non-string encrypted value, stops the remaining attributes and
        /// children.
        /// </summary>
        public virtual void Save()
        {
            try
            {
                RegistryKey rk = Microsoft.Win32.Registry.LocalMachine;

                string sku = @"SOFTWARE\" + IsApp.MANUFACTURER_NAME;
                sku = sku + @"\" + IsApp.PRODUCT_NAME;

                using RegistryKey manufacturerKey = rk.OpenSubKey(sku, true);
                if (manufacturerKey != null)
                {
                    IDictionaryEnumerator en = attributes.GetEnumerator();
                    while (en.MoveNext())
                    {
                        OptionAttribute attribute = (OptionAttribute)en.Value;
                        // Attributes of any other type are not written by this pass, but
                        // Save(String) writes them when they are named.
                        if (attribute.attributeType == EAttributeType.Default)
                        {
                            if (attribute.encrypt)
                            {
                                // Encrypted with the attribute's own key, or IsApp.ISGUIDE when that
                                // key is empty, so the value round-trips with Load.
                                String val = IsEncrypt.EncryptStringAES((String)attribute.val, attribute.encryptionKey.Length == 0 ? IsApp.ISGUIDE : attribute.encryptionKey);
                                manufacturerKey.SetValue(attribute.name, val);
                            }
                            else
                            {
                                manufacturerKey.SetValue(attribute.name, attribute.val);
                            }
                        }
                    }

                    foreach (IsOptions child in children)
                    {
                        child.Save();
                    }
                }
            }
            catch (Exception exp)
            {
                IsApp.m_evtLog.LogException(exp, 95, "Save Exception: ");
            }
        }

        /// <summary>
        /// Opens the file read-only while letting other processes keep it open for reading and
        /// writing, parses it, locates the Options element through IsXmlOps.GetNode and passes it
        /// to LoadFromNode. Parse and I/O errors are logged and rethrown, so the method either
        /// returns true or throws. LoadFromNode catches its own errors, so a partial load still
        /// returns true, and the entry and exit messages are logged in every case.
        /// </summary>
        public virtual bool LoadFromFile(string strFileName)
        {
            bool success = false;
            XmlNode xmlNode = null;
            try
            {
                IsApp.m_evtLog.LogMessage("IsOptions-LoadFromFile" + strFileName, 125, "LoadFromFile");
                FileStream fs = new FileStream(strFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                try
                {
                    XmlDocument dom = new XmlDocument();
                    dom.Load(fs);
                    xmlNode = IsXmlOps.GetNode(dom, dom, "Options", false);
                    LoadFromNode(dom, xmlNode);
                    success = true;
                }
                finally
                {
                    if (fs != null)
                        fs.Close();
                }
            }
            catch (Exception exp)
            {
                IsApp.m_evtLog.LogException(exp, "Load Exception: " + strFileName, 100, "LoadFromFile");
                throw exp;
            }
            finally
            {
                IsApp.m_evtLog.LogMessage("IsOptions-LoadFromFile " + strFileName, 125, "LoadFromFile");
            }
            return success;
        }

        /// <summary>
        /// Fills this node's registered attributes from the attributes of xmlNode, then matches
        /// each child element to a child node, creating one when needed, and recurses into it. Any
        /// exception ends the whole pass and is only logged, which leaves the tree partly updated.
        /// </summary>
        public virtual void LoadFromNode(XmlDocument doc, XmlNode xmlNode)
        {
            try
            {
                foreach (DictionaryEntry dictionary in Attributes)
                {
                    OptionAttribute attr = (OptionAttribute)dictionary.Value;
                    // The branch is chosen from the type name recorded at registration:
                    // System.String, System.Int32 and System.Boolean contain "String", "Int" and
                    // "Bool" respectively. Attributes of any other type are left untouched.
                    string datatype = Convert.ToString(attr.dataType);
                    if (datatype.Contains("String"))
                    {
                        string val = IsXmlOps.GetNodeAttributeValue(xmlNode, attr.name, "");
                        // An absent or empty XML attribute keeps the current value and only turns
                        // a null into an empty string, so a string default set at registration
                        // survives a file that omits it. A non-empty value of an encrypted
                        // attribute is decrypted, using IsApp.ISGUIDE when the attribute's key is
                        // empty.
                        if (val.Length > 0)
                        {
                            attr.val = val;
                            if (attr.encrypt)
                            {
                                string key = attr.encryptionKey;
                                if (key.Length == 0)
                                {
                                    key = IsApp.ISGUIDE;
                                }
                                attr.val = IsEncrypt.DecryptStringAES(Convert.ToString(attr.val), key);
                            }
                        }
                        else
                        {
                            if (attr.val == null)
                            {
                                attr.val = string.Empty;
                            }
                        }
                    }
                    else if (datatype.Contains("Int"))
                    {
                        // Unlike strings, integer and bool attributes are always reassigned from
                        // IsXmlOps, with 0 and false passed as the fallback, rather than keeping
                        // the current value.
                        attr.val = IsXmlOps.GetNodeAttributeValuei(xmlNode, attr.name, 0);
                    }
                    else if (datatype.Contains("Bool"))
                    {
                        attr.val = IsXmlOps.GetNodeAttributeValueb(xmlNode, attr.name, false);
                    }
                }

                // Each child element is matched by its tag name. If some existing child with that
                // name has a non-empty Category, same-named children are told apart by comparing
                // the element's Category text with theirs, ignoring case; otherwise the first
                // child with that name is used. Example: with two Server children whose Category
                // values are A and B, an element Server with Category "b" loads into the second.
                XmlNodeList children = IsXmlOps.GetXmlNodes(xmlNode);
                foreach (XmlNode child in children)
                {
                    string optionName = IsXmlOps.GetNodeAttributeValue(child, "Category", "");
                    IsOptions option = GetChild(child.Name, "Category");
                    if (option == null)
                    {
                        option = GetChild(child.Name);
                    }
                    else
                    {
                        option = GetChild(child.Name, "Category", optionName);
                    }

                    // An unmatched element becomes a new child whose name and caption are the tag
                    // name. All of its XML attributes are registered as strings so the recursive
                    // call below can fill them. Category is then guaranteed to exist: if the
                    // element did not supply it, it is added here with an empty default.
                    if (option == null)
                    {
                        option = AddChild(child.Name, child.Name);
                        if (option != null)
                        {
                            option.AddAttributesFromNode(child);
                            option.AddStringAttribute("Category", "Category", 0, EAttributeType.Default, optionName);
                        }
                    }

                    // If AddChild failed and returned null, this call throws, and the outer catch
                    // ends the pass for the remaining elements.
                    option.LoadFromNode(doc, child);
                }
            }
            catch (Exception exp)
            {
                IsApp.m_evtLog.LogException(exp);
            }
        }

        /// <summary>
        /// Writes the whole tree to strFileName, replacing any existing file, as UTF-8 with
        /// four-space indentation under a root Options element, which is the element LoadFromFile
        /// looks for. The writer is flushed and closed even after a failure, so a partial file can
        /// remain, and the result is then false.
        /// </summary>
        public virtual bool SaveToFile(string strFileName)
        {
            bool success = false;
            XmlTextWriter tw = null;
            try
            {
                IsApp.m_evtLog.LogMessage("IsOptions-SaveToFile " + strFileName, 130, "SaveToFile");
                tw = new XmlTextWriter(strFileName, System.Text.Encoding.UTF8);

                tw.Formatting = Formatting.Indented;
                tw.Indentation = 4;

                tw.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
                tw.WriteStartElement("Options");

                SaveToWriter(tw);

                tw.WriteEndElement();
                success = true;
            }
            catch (Exception exp)
            {
                IsApp.m_evtLog.LogException(exp, "Save Exception: " + strFileName, 140, "SaveToFile");
            }
            finally
            {
                if (tw != null)
                {
                    tw.Flush();
                    tw.Close();
                }
                IsApp.m_evtLog.LogMessage("IsOptions-SaveToFile " + strFileName, 135, "SaveToFile");
            }
            return success;
        }
        
        /**
         * Writes the IsOtpions for associated child nodes.
         */
        public virtual void SaveToWriter(XmlTextWriter xwriter)
        {
            // Must be called right after the caller opens this node's element, because XML
            // attributes can only be written before any child content. That is why this node's
            // attributes come first and the child elements after them.
            try
            {
                IDictionaryEnumerator en = attributes.GetEnumerator();
                while (en.MoveNext())
                {
                    OptionAttribute attribute = (OptionAttribute)en.Value;
                    // The per-attribute try lets one failing attribute, such as an encrypted
                    // attribute holding a non-string value, be logged while the rest are still
                    // written.
                    try
                    {
                        // Only Default attributes with a non-null value are written, each as an
                        // XML attribute named after it. A non-encrypted value is written in its
                        // Convert.ToString form, so an Int32 5 becomes "5" and a bool true becomes
                        // "True".
                        if (attribute.attributeType == EAttributeType.Default)
                        {
                            if (attribute.val != null)
                            {
                                string val = string.Empty;
                                if(attribute.encrypt)
                                {
                                    val = string.Empty;
                                    if (attribute.val != null)
                                    {
                                        // Encrypted with the attribute's own key, or IsApp.ISGUIDE
                                        // when that key is empty, as LoadFromNode decrypts them.
                                        val = IsEncrypt.EncryptStringAES((String)attribute.val, attribute.encryptionKey.Length == 0 ? IsApp.ISGUIDE : attribute.encryptionKey);
                                    }
                                    xwriter.WriteAttributeString(attribute.name, val);
                                }
                                else
                                {
                                    xwriter.WriteAttributeString(attribute.name, Convert.ToString(attribute.val));
                                }
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        IsApp.m_evtLog.LogException(exp, "Save Attributes: " + attribute.name, 105, "SaveToFile");
                    }
                }

                // Each child becomes a nested element named after child.Name and writes itself
                // recursively. A failure is logged and the loop moves on to the next child.
                foreach (IsOptions child in children)
                {
                    try
                    {
                        xwriter.WriteStartElement(child.Name);
                        child.SaveToWriter(xwriter);
                        xwriter.WriteEndElement();
                    }
                    catch (Exception exp)
                    {
                        IsApp.m_evtLog.LogException(exp, 110, "SaveToFile");
                    }

                }
            }
            catch (Exception exp)
            {
                IsApp.m_evtLog.LogException(exp, 115, "SaveToFile");
            }
        }

        /// <summary>
        /// Read-only; it is set only through AddChild, and nothing in this class reads it.
        /// </summary>
        public string Caption
        {
            get { return caption; }
        }

        /// <summary>
        /// Name is the element tag that SaveToWriter writes and the value that the GetChild
        /// overloads compare.
        /// </summary>
        public string Name 
        { 
            get { return name; } 
        }
    }
}
