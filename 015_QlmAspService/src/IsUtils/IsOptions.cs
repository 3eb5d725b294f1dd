using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Microsoft.Win32;

using QlmAspService;
using QlmCommonAgent;
using QlmServerUtils;
using TWSApp.Classes;

namespace IsUtils
{
    /// <summary>
    /// Stores the options for the Velverix server.
    /// </summary>
    public class IsOptions
    {
        ///<Summary>This is the xml tag name of this option</Summary>
        private string optionName = String.Empty;
        private string optionCaption = String.Empty;

        ///<Summary>This is the root xml tag name</Summary>
        private const string RootNodeName = "IsOptions";
        /// <summary>
        /// This member contains a hash table of all the attribs in this
        /// instance.
        /// </summary>
        private Hashtable attributes;

        //manage children
        private System.Collections.Generic.List<IsOptions> children;
        /// <summary>
        /// Public contructor.
        /// </summary>
        public IsOptions()
        {
            // Both collections are created here and never replaced, so they are never null.
            attributes = new Hashtable();
            children = new List<IsOptions>();
        }

        /// <summary>
        /// Adds a child.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="caption"></param>
        /// <returns></returns>
        public IsOptions AddChild(string name, string caption)
        {
            IsOptions retVal = null;
            try
            {
                retVal = new IsOptions();
                // Duplicate names are allowed, so GetChild(name) finds only the first of them.
                children.Add(retVal);

                retVal.optionName = name;
                retVal.optionCaption = caption;
            }
            catch (Exception exc)
            {
                // Null is returned only when creating the child throws.
                AgLogFile.LogException(IsApp.m_evtLog, exc, 20,
                    "IsOptions");
            }
            return retVal;
        }
        private EOptionCategory category = EOptionCategory.Default;
        /// <summary>
        /// Optional the category of this option. Internal use only.
        /// </summary>
        public EOptionCategory Category
        {
            set
            {
                this.category = value;
            }
            get
            {
                return this.category;
            }
        }

        /// <summary>
        /// Copies the attributes from the xml node passed in.
        /// </summary>
        /// <param name="node"></param>
        private void ReadAttributes(XmlNode node)
        {
            foreach (XmlAttribute attrib in node.Attributes)
            {
                // An attribute named ISGUID in any letter case is stored encrypted with
                // IsApp.ISGUIDE; every other XML attribute becomes a plain string with an empty
                // default, and existing names are left as they are.
                if (attrib.Name.ToUpper().Equals("ISGUID"))
                    this.AddPasswordAttribute(attrib.Name, attrib.Name, 0, EAttributeType.Default,
                        IsApp.ISGUIDE, "");
                else
                    this.AddStringAttribute(attrib.Name, attrib.Name, 0, EAttributeType.Default,
                        "");
            }
        }

        /// <summary>
        /// This method adds an attribute into this plan.
        /// </summary>
        /// <param name="strName">The name for this attribute</param>
        /// <param name="strCaption">the display caption of this attribute</param>
        /// <param name="nCategory">optional categoy to organize options on gui</param>
        /// <param name="eType">The attribute category to organized user and system
        /// options differently</param>
        /// <param name="strDefaultValue">The default string value of this option</param>
        /// <param name="strEncryptionKey">the encryption key for the value of this
        /// option</param>
        /// <returns>Returns the attribtue that was added</returns>
        public OptionAttribute AddPasswordAttribute(string strName,
            string strCaption, int nCategory, EAttributeType eType,
            string strEncryptionKey, string strDefaultValue)
        {
            OptionAttribute retVal = this.AddStringAttribute(strName,
                strCaption, nCategory, eType, strDefaultValue);
            // For a name already present this turns the existing attribute into an encrypted one
            // keyed with strEncryptionKey.
            retVal.encryptionKey = strEncryptionKey;
            if (retVal != null)
                retVal.encrypt = true;
            return retVal;
        }
        /// <summary>
        /// This method adds an attribute into this plan.
        /// </summary>
        /// <param name="strName">The name for this attribute</param>
        /// <param name="strCaption">the display caption of this attribute</param>
        /// <param name="nCategory">optional categoy to organize options on gui</param>
        /// <param name="eType">The attribute category to organized user and system
        /// options differently</param>
        /// <param name="strDefaultValue">The default string value of this option</param>
        /// <returns>Returns the attribtue that was added</returns>
        public OptionAttribute AddStringAttribute(string strName, 
            string strCaption, int nCategory, EAttributeType eType, 
            string strDefaultValue)
        {
            OptionAttribute retVal = null;
            try
            {
                // An existing attribute is returned unchanged, so a second add with another type,
                // caption or default has no effect and the first registration wins.
                if (this.attributes.ContainsKey(strName))
                    return (OptionAttribute)this.attributes[strName];
                retVal = new OptionAttribute();
                
                retVal.category = nCategory;
                retVal.name = strName;
                retVal.caption = strCaption;
                // With a null default the data type is left unset, and LoadFromNode then never
                // reads this attribute from XML.
                if (strDefaultValue != null)
                {
                    retVal.dataType = typeof(string);
                    retVal.val = strDefaultValue;
                }
                else
                {
                    retVal.val = String.Empty;
                }
                
                retVal.attributeType = eType;
                // Now add the attribute to the map.
                this.attributes[strName] = retVal;

            }
            catch (Exception exc)
            {
                AgLogFile.LogException(IsApp.m_evtLog, exc, 25,
                    "IsOptions");
            }
            return retVal;
        }

        /// <summary>
        /// This method adds an attribute into this plan.
        /// </summary>
        /// <param name="strName">The name for this attribute</param>
        /// <param name="strCaption">the display caption of this attribute</param>
        /// <param name="nCategory">optional categoy to organize options on gui</param>
        /// <param name="eType">The attribute category to organized user and system
        /// options differently</param>
        /// <param name="bDefaultValue">The default bool value of this option</param>
        /// <returns>Returns the attribute that was added</returns>
        public OptionAttribute AddBoolAttribute(string strName,
            string strCaption, int nCategory, EAttributeType eType, 
            bool bDefaultValue)
        {
            OptionAttribute retVal = null;
            try
            {
                if (this.attributes.ContainsKey(strName))
                    return (OptionAttribute)this.attributes[strName];
                retVal = new OptionAttribute();
                retVal.category = nCategory;
                retVal.name = strName;
                retVal.caption = strCaption;
                retVal.val = bDefaultValue;
                retVal.dataType = typeof(bool);
                retVal.attributeType = eType;
                // Now add the attribute to the map.
                this.attributes[strName] = retVal;

            }
            catch (Exception exc)
            {
                AgLogFile.LogException(IsApp.m_evtLog, exc, 30,
                    "IsOptions");
            }
            return retVal;
        }

        /// <summary>
        /// This method adds an attribute into this plan.
        /// </summary>
        /// <param name="strName">The name for this attribute</param>
        /// <param name="strCaption">the display caption of this attribute</param>
        /// <param name="nCategory">optional categoy to organize options on gui</param>
        /// <param name="eType">The attribute category to organized user and system
        /// options differently</param>
        /// <param name="nDefaultValue">The default integer value of this option</param>
        /// <returns>Returns the attribute that was added.</returns>
        public OptionAttribute AddIntAttribute(string strName,
            string strCaption, int nCategory, EAttributeType eType, 
            int nDefaultValue)
        {
            OptionAttribute retVal = null;
            try
            {
                if (this.attributes.ContainsKey(strName))
                    return (OptionAttribute)this.attributes[strName];
                retVal = new OptionAttribute();
                retVal.category = nCategory;
                retVal.name = strName;
                retVal.caption = strCaption;
                retVal.val = nDefaultValue;
                retVal.dataType = typeof(int);
                retVal.attributeType = eType;
                // Now add the attribute to the map.
                this.attributes[strName] = retVal;

            }
            catch (Exception exc)
            {
                AgLogFile.LogException(IsApp.m_evtLog, exc, 35,
                    "IsOptions");
            }
            return retVal;
        }

        /// <summary>
        /// This method sets the attribute value. This method works only for
        /// attributes already in this plan. If the attribute is not in the
        /// plan this method does nothing. This method does not update any
        /// persistent storage.
        /// </summary>
        /// <param name="strName">The name of the attribute</param>
        /// <param name="val">The value of this attribute</param>
        public void SetAttributeValue(string strName, object val)
        {
            try
            {
                // Now set the value on this object.
                OptionAttribute attrib = (OptionAttribute)this.attributes[strName];
                if (attrib != null)
                    attrib.val = val;
            }
            catch (Exception exc)
            {
                AgLogFile.LogException(IsApp.m_evtLog, exc, 40,
                    "IsOptions");
            }
        }

        /// <summary>
        /// This method sets the attribute value. The third parameter 'create'
        /// is optional. It creates the attribute if it does not exist. By
        /// default it creates the attribute as a string attribute. 
        /// This method does not update any persistent storage.
        /// </summary>
        /// <param name="attributeName">The attribute name</param>
        /// <param name="val">The value</param>
        /// <param name="create">Indicates whether value is to be created if it does not
        /// exist</param>
        public void SetAttributeValue(string attributeName, object val, bool create)
        {
            try
            {
                OptionAttribute attribute = (OptionAttribute)this.attributes[attributeName];
                if (attribute == null && create)
                {
                    // Only the name ISGUIDE, in any letter case, is created as an encrypted
                    // attribute; any other name is created as a plain string with an empty
                    // default.
                    if (attributeName.ToUpper().Equals("ISGUIDE"))
                        attribute = this.AddPasswordAttribute(attributeName,
                            attributeName, 0, EAttributeType.Default, IsApp.ISGUIDE, "");
                    else
                        attribute = this.AddStringAttribute(attributeName,
                            attributeName, 0, EAttributeType.Default, "");
                }
                // The value is stored as given with no type check, so an int attribute can end up
                // holding a string; the typed getters then fall back to their defaults.
                if (attribute != null)
                    attribute.val = val;
            }
            catch (Exception exc)
            {
                AgLogFile.LogException(IsApp.m_evtLog, exc, 40,
                    "IsOptions");
            }
        }
        /// <summary>
        /// This method returns the attribute value.
        /// </summary>
        /// <param name="strName">Attribute name</param>
        /// <returns>Returns the value of this attriubte</returns>
        public object GetAttributeValue(string strName)
        {
            try
            {
                // Get the attribute
                OptionAttribute attrib = (OptionAttribute)this.attributes[strName];
                // Returns null both for an unknown name and for a null value.
                if (attrib != null && attrib.val != null)
                    return attrib.val;
            }
            catch (Exception exc)
            {
                ALogFile.LogException(IsApp.m_evtLog, exc,
                    "Get Attribute Value", 45, "IsOptions");
            }
            return null;
        }

        /// <summary>
        /// This method gets a bool value for this attrib in this plan.
        /// </summary>
        /// <param name="strName">Attribute name</param>
        /// <param name="bDefault">the default value</param>
        /// <returns>Returns the value of this attribute</returns>
        public bool GetAttributeValue(string strName, bool bDefault)
        {
            bool retVal = bDefault;
            try
            {
                // Get the attribute
                OptionAttribute attrib = (OptionAttribute)this.attributes[strName];
                if (attrib != null && attrib.val != null)
                {
                    // Convert.ToBoolean accepts a bool, a number, where nonzero is true, or the
                    // text "True" or "False" in any case; any other text throws, is logged, and
                    // bDefault is returned.
                    retVal = Convert.ToBoolean(attrib.val);
                }
            }
            catch (Exception exc)
            {
                ALogFile.LogException(IsApp.m_evtLog, exc,
                    "Get Attribute Value", 50, "IsOptions");
            }
            return retVal;
        }

        /// <summary>
        /// This method returns an integer value of the attribute.
        /// </summary>
        /// <param name="strName">Attribute name</param>
        /// <param name="nDefault">the default value</param>
        /// <returns>Returns the value of this attribute</returns>
        public int GetAttributeValue(string strName, int nDefault)
        {
            // Any conversion failure below is logged and nDefault is returned, so this never
            // throws.
            int retVal = nDefault;
            try
            {
                // Get the attribute
                OptionAttribute attrib = (OptionAttribute)this.attributes[strName];
                if (attrib != null && attrib.val != null)
                {
                    string strTypeName = attrib.val.GetType().ToString();
                    if (strTypeName.ToUpper().Equals("INT"))
                        retVal = Int32.Parse(Convert.ToString(attrib.val));
                    else if (strTypeName.ToUpper().Equals("SYSTEM.BOOLEAN"))
                        retVal = Convert.ToInt32(attrib.val);
                    else
                        retVal = (int)attrib.val;
                }
            }
            catch (Exception exc)
            {
                ALogFile.LogException(IsApp.m_evtLog, exc,
                    "Get Attribute Value", 55, "IsOptions");
            }
            return retVal;
        }

        /// <summary>
        /// This method returns the string value of this attribute.
        /// </summary>
        /// <param name="strName">Attribute name</param>
        /// <param name="strDefault">The default value</param>
        /// <returns>Returns the value of this attribute</returns>
        public string GetAttributeValue(string strName, string strDefault)
        {
            string retVal = strDefault;
            try
            {
                OptionAttribute attrib = (OptionAttribute)this.attributes[strName];
                if (attrib != null && attrib.val != null)
                {
                    // A value of any type other than string makes the cast throw; the exception is
                    // logged and strDefault is returned.
                    retVal = (string)attrib.val;
                }
            }
            catch (Exception exc)
            {
                ALogFile.LogException(IsApp.m_evtLog, exc,
                    "Get Attribute Value", 60, "IsOptions");
            }
            // An empty string is treated like a missing value, so a stored "" always gives
            // strDefault.
            if (retVal == null || retVal.Length == 0)
                retVal = strDefault;

            return retVal;
        }

        /// <summary>
        /// This method returns all the attribtues in this object.
        /// </summary>
        public System.Collections.Hashtable Attributes
        {
            get
            {
                // The live table is returned; callers that add or remove entries change this
                // instance directly.
                return this.attributes;
            }
        }

        /// <summary>
        /// Gets a dictionary containing all attributes received by the category.
        /// </summary>
        /// <param name="nCategory">the category</param>
        /// <returns></returns>
        public System.Collections.Hashtable GetAttributes(int nCategory)
        {
            System.Collections.Hashtable retVal = new Hashtable();
            try
            {
                IDictionaryEnumerator enumerator = this.attributes.GetEnumerator();
                enumerator.Reset();
                while (enumerator.MoveNext())
                {
                    OptionAttribute option = (OptionAttribute)enumerator.Value;
                    // The returned table is new, but it holds the same attribute objects, so
                    // changing an entry also changes this instance.
                    if (option.category == nCategory)
                        retVal[option.name] = option;
                }
            }
            catch (Exception exc)
            {
                AgLogFile.LogException(IsApp.m_evtLog, exc, 65,
                    "IsOptions");
            }
            return retVal;
        }

        /// <summary>
        /// Removes the option state from this option.
        /// </summary>
        /// <param name="child"></param>
        public void RemoveChild(IsOptions child)
        {
            // Removes the first entry equal to child and does nothing when it is absent.
            this.children.Remove(child);
        }

        /// <summary>
        /// Gets the child option by the child options name.
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        public IsOptions GetChild(string strName)
        {
            IsOptions retVal = null;
            try
            {
                foreach (IsOptions child in this.children)
                {
                    // Names are matched exactly, case included, and the first child with that name
                    // is returned.
                    if (child.Name.Equals(strName))
                    {
                        retVal = child;
                        break;
                    }
                }
            }
            catch (Exception exc)
            {
                AgLogFile.LogException(IsApp.m_evtLog, exc, 70,
                    "IsOptions");
            }
            return retVal;
        }
        /// <summary>
        /// Gets the child option with the given name whose attribute has a value.
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        public IsOptions GetChild(string strName, string attribute)
        {
            try
            {
                foreach (IsOptions child in this.children)
                {
                    if (child != null)
                    {
                        if (child.Name.Equals(strName))
                        {
                            object val = child.GetAttributeValue(attribute);
                            // A child whose attribute is missing or empty is passed over, and the
                            // first child with a non-empty value wins.
                            if (val != null && val.ToString().Length > 0)
                                return child;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                AgLogFile.LogException(IsApp.m_evtLog, exc, 75,
                    "IsOptions");
            }
            return null;
        }

        /// <summary>
        /// Gets the child based on name and value pair.
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="attribute"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public IsOptions GetChild(string strName, string attribute, string val)
        {
            try
            {
                foreach (IsOptions child in this.children)
                {
                    if (child != null)
                    {
                        if (child.Name.Equals(strName))
                        {
                            string val2 = Convert.ToString(child.GetAttributeValue(attribute));
                            // The value comparison ignores case, but the element name above is
                            // matched exactly.
                            if (String.Compare(val2, val, true) == 0)
                                return child;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                AgLogFile.LogException(IsApp.m_evtLog, exc, 80,
                    "IsOptions");
            }
            return null;
        }

        /// <summary>
        /// Returns a list of all the options.
        /// </summary>
        public List<IsOptions> Children
        {
            get
            {
                // The live list is returned; changes made through it change the tree directly.
                return this.children;
            }
        }

        /// <summary>
        /// This method loads the attribute values of this option and its
        /// children from the product's registry key.
        /// </summary>
        public virtual void Load()
        {
            // Off Windows the registry is not read and all values keep their defaults.
            if (!OperatingSystem.IsWindows())
            {
                return;
            }
            try
            {
                //first open the product's registry key.
                RegistryKey folder = Registry.LocalMachine;
                string strFolderName = Path.Combine(@"Software\",
                    IsApp.MANUFACTURER_NAME);

                strFolderName = Path.Combine(strFolderName, IsApp.PRODUCT_NAME);
                using RegistryKey runkey = folder.OpenSubKey(strFolderName);
                // A missing key leaves every value in this node and its children untouched; the
                // key is never created on load.
                if (runkey != null)
                {
                    IDictionaryEnumerator itor;
                    itor = this.attributes.GetEnumerator();
                    itor.Reset();
                    while (itor.MoveNext())
                    {
                        OptionAttribute attrib = 
                            (OptionAttribute)itor.Value;
                        object oValue = runkey.GetValue(attrib.name);
                        if (oValue != null)
                        {
                            // The registry value replaces the default with whatever type the
                            // registry returns, for example an int for a DWORD and a string for a
                            // string value.
                            attrib.val = oValue;
                            if (attrib.encrypt)
                            {
                                // Decrypt it.
                                //
                                string strEncrypted = (string)runkey.GetValue(attrib.name);
                                String strEncryptionKey = attrib.encryptionKey;
                                if (strEncryptionKey == null ||
                                    strEncryptionKey.Length <= 0)
                                    strEncryptionKey = IsApp.ISGUIDE;
                                attrib.val = QlmUtility.Decrypt(strEncrypted, 
                                    strEncryptionKey);
                            }
                        }
                    }
                    //now load the children
                    foreach (IsOptions option in this.children)
                    {
                        option.Load();
                    }
                }
            }
            catch (Exception exc)
            {
                AgLogFile.LogException(IsApp.m_evtLog, exc, 85,
                    "IsOptions");
                // Unlike Save, Load rethrows after logging, so a failed registry read reaches the
                // caller.
                throw exc;
            }
        }

        /// <summary>
        /// Saves a single attribute of this config option to persistent storage.
        /// </summary>
        /// <param name="strAttribute">The attribute to save</param>
        /// <returns></returns>
        public virtual bool Save(String strAttribute)
        {
            bool retVal = true;
            // Returns false off Windows so callers can tell nothing was stored.
            if (!OperatingSystem.IsWindows())
            {
                return false;
            }
            try
            {
                //first open the product's registry key.
                RegistryKey folder = Registry.LocalMachine;
                string strFolderName = Path.Combine(@"Software\",
                    IsApp.MANUFACTURER_NAME);

                strFolderName = Path.Combine(strFolderName, IsApp.PRODUCT_NAME);
                using RegistryKey runkey = folder.OpenSubKey(strFolderName, true);
                // A missing key is not created, and the method still returns true; it also returns
                // true when strAttribute is not a known attribute.
                if (runkey != null)
                {
                    OptionAttribute attrib =
                        (OptionAttribute)this.attributes[strAttribute];

                    if (attrib != null)
                    {
                        if (attrib.encrypt)
                        {
                            // Encrypt it.
                            //
                            String strEncryptionKey = attrib.encryptionKey;
                            if (strEncryptionKey == null ||
                                strEncryptionKey.Length <= 0)
                                strEncryptionKey = IsApp.ISGUIDE;
                            String strEncrypted =
                                QlmUtility.Encrypt((string)attrib.val, strEncryptionKey);
                            runkey.SetValue(attrib.name, strEncrypted);
                        }
                        else
                        {
                            // A null value makes SetValue throw, which is logged and makes this
                            // method return false.
                            runkey.SetValue(attrib.name, attrib.val);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                AgLogFile.LogException(IsApp.m_evtLog, exc, 90,
                    "IsOptions");
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// This method saves the attribute values of this option and its
        /// children to the product's registry key.
        /// </summary>
        public virtual void Save()
        {
            if (!OperatingSystem.IsWindows())
            {
                return;
            }
            try
            {
                // get the product settings
                RegistryKey folder = Registry.LocalMachine;
                string strFolderName = Path.Combine(@"Software\",
                    IsApp.MANUFACTURER_NAME);
                strFolderName = Path.Combine(strFolderName,
                    IsApp.PRODUCT_NAME);
                using RegistryKey runkey = folder.OpenSubKey(strFolderName, true);
                if (runkey != null)
                {
                    IDictionaryEnumerator itor;
                    itor = this.attributes.GetEnumerator();
                    itor.Reset();
                    while (itor.MoveNext())
                    {
                        OptionAttribute attrib = 
                            (OptionAttribute)itor.Value;
                        // Only Default attributes reach the registry here; attributes of any other
                        // EAttributeType are kept in memory only, though Save(string) writes them
                        // regardless of type.
                        if (attrib.attributeType == EAttributeType.Default)
                        {
                            if (attrib.encrypt)
                            {
                                // Encrypt it.
                                //
                                String strEncrypted =
                                    QlmUtility.Encrypt((string)attrib.val, String.IsNullOrEmpty(attrib.encryptionKey) ? IsApp.ISGUIDE : attrib.encryptionKey);
                                runkey.SetValue(attrib.name, strEncrypted);
                            }
                            else
                            {
                                // A null value makes SetValue throw; the exception ends the whole
                                // save, so the attributes and children after it are not written.
                                runkey.SetValue(attrib.name, attrib.val);
                            }
                        }
                    }
                    //save the children up
                    foreach (IsOptions option in this.children)
                    {
                        option.Save();
                    }
                }
            }
            catch (Exception exc)
            {
                AgLogFile.LogException(IsApp.m_evtLog, exc, 95,
                    "IsOptions");
            }
        }

        /// <summary>
        /// This method loads the option configuration for the file.
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns>Returns true is the file was loaded properly.</returns>
        public virtual bool LoadFromFile(String strFileName)
        {
            bool retVal = false;
            try
            {
                Program.LogMessage(IsApp.m_evtLog, "LoadFromFile " + strFileName, 125, "IsOptions");
                // Load.
                using (FileStream reader = File.Open(strFileName,
                        System.IO.FileMode.Open,
                        System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(reader);
                    XmlNode xmlNode = XmlHelper.GetNode(doc, doc, RootNodeName, false);
                    this.LoadFromNode(doc, xmlNode);
                    retVal = true;
                }
            }
            catch (Exception exc)
            {
                
                AgLogFile.LogException(IsApp.m_evtLog, exc, string.Format("While loading options file: {0}", strFileName), 100,
                    "IsOptions");
                // After logging, the exception is rethrown, so false is never actually returned;
                // the finally block still logs the exit.
                throw exc;
            }
            finally
            {
                Program.LogMessage(IsApp.m_evtLog, "Leaving LoadFromFile " + strFileName, 125, "IsOptions");
            }
            return retVal;
        }

        /// <summary>
        /// Loads the options from the xml document and node to the in memory
        /// options object.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="xmlNode"></param>
        public virtual void LoadFromNode(XmlDocument doc, XmlNode xmlNode)
        {
            try
            {
                IDictionaryEnumerator itor = this.Attributes.GetEnumerator();
                itor.Reset();
                while (itor.MoveNext())
                {
                    OptionAttribute attrib = (OptionAttribute)itor.Value;
                    string dt = Convert.ToString(attrib.dataType);
                    // The data type decides how the value is read; an attribute added with a null
                    // default has no data type, so Convert.ToString gives an empty string and the
                    // attribute is skipped and keeps its value.
                    if (dt.IndexOf("System.String") > -1)
                    {
                        // Get the string.
                        //
                        string val = XmlHelper.GetText(xmlNode, attrib.name, "");

                        attrib.val = val;
                        // An empty or missing value is never passed to Decrypt, so an unset
                        // password stays an empty string.
                        if (val.Length > 0)
                        {
                            if (attrib.encrypt)
                            {
                                // Decrypt it.
                                //
                                string strEncryptionKey = attrib.encryptionKey;
                                if (strEncryptionKey == null ||
                                    strEncryptionKey.Length <= 0)
                                    strEncryptionKey = IsApp.ISGUIDE;
                                attrib.val = QlmUtility.Decrypt(Convert.ToString(attrib.val),
                                    strEncryptionKey);
                            }
                        }
                        else
                        {
                            // If there is no value, then reset value to an empty 
                            //  string as this could cause problems upstream.
                            if (attrib.val == null)
                            {
                                attrib.val = String.Empty;
                            }
                        }
                    }
                    else if (dt.IndexOf("System.Int32") > -1)
                    {
                        attrib.val = XmlHelper.GetTextAsInt(xmlNode,
                            attrib.name, 0);
                    }
                    else if (dt.IndexOf("System.Bool") > -1)
                    {
                        attrib.val = XmlHelper.GetTextAsBool(xmlNode,
                            attrib.name, false);
                    }
                }
                //load any child options from this node
                foreach (XmlNode childNode in xmlNode.ChildNodes)
                {
                    // The text of a child's "Name" entry distinguishes sibling elements that share
                    // an element name.
                    string attribute = XmlHelper.GetText(childNode, "Name", String.Empty);
                    IsOptions child = this.GetChild(childNode.Name, "Name");
                    if (child == null)
                        child = this.GetChild(childNode.Name);
                    else
                        child = this.GetChild(childNode.Name, "Name", attribute);

                    // A node with no matching child becomes a new child built from the element's
                    // own XML attributes, plus a "Name" string attribute holding the text read
                    // above as its default.
                    if (child == null)
                    {
                        //add the child
                        child = this.AddChild(childNode.Name, childNode.Name);
                        if (child != null)
                        {
                            child.ReadAttributes(childNode);
                            child.AddStringAttribute("Name", "Name", 0,
                                EAttributeType.Default, attribute);
                        }
                    }
                    //load child options
                    child.LoadFromNode(doc, childNode);
                }
            }
            catch (Exception exc)
            {
                AgLogFile.LogException(IsApp.m_evtLog, exc);
            }
        }

        /// <summary>
        /// This method saves the option configuration for the file.
        /// </summary>
        /// <param name="strFileName">the full path trto the file.</param>
        /// <returns>Returns true if the file was successfully saved</returns>
        public virtual bool SaveToFile(String strFileName)
        {
            bool retVal = false;
            XmlTextWriter writer = null;
            try
            {
                Program.LogMessage(IsApp.m_evtLog, "SaveToFile " + strFileName, 130, "IsOptions");
                // The writer creates or truncates the file and writes UTF-16 text.
                writer = new XmlTextWriter(strFileName, Encoding.Unicode);
                writer.Formatting = Formatting.Indented;
                writer.Indentation = 4;
                // The declaration carries only the version; the encoding is not declared in it.
                writer.WriteProcessingInstruction("xml", "version=\"1.0\"");
                writer.WriteStartElement(RootNodeName);
                this.SaveToWriter(writer);

                writer.WriteEndElement();
                retVal = true;
            }
            catch (Exception exc)
            {
                AgLogFile.LogException(IsApp.m_evtLog, exc, "While saving options to file: " + strFileName, 140, "IsOptions");
            }
            finally
            {
                // The writer is flushed and closed even after a failure, so a partly written file
                // can be left behind while the method returns false.
                if (writer != null)
                {
                    writer.Flush();
                    writer.Close();
                }
                Program.LogMessage(IsApp.m_evtLog, "Leaving SaveToFile " + strFileName, 135, "IsOptions");
            }
            return retVal;
        }

        /// <summary>
        /// Writes the option configuration to the xml file writer.
        /// </summary>
        /// <param name="xwriter"></param>
        public virtual void SaveToWriter(XmlTextWriter xwriter)
        {
            string strValue = String.Empty;
            try
            {
                IDictionaryEnumerator itor = this.attributes.GetEnumerator();
                itor.Reset();
                while (itor.MoveNext())
                {
                    OptionAttribute att = (OptionAttribute)itor.Value;
                    try
                    {
                        // Attributes of a non-Default type and attributes with a null value are
                        // left out of the file.
                        if (att.attributeType == EAttributeType.Default &&
                            att.val != null)
                        {

                            if (att.encrypt && att.val != null)
                            {
                                // Encrypt it.
                                //
                                strValue = string.Empty;
                                if (att.val != null)
                                    strValue = QlmUtility.Encrypt((string)att.val, String.IsNullOrEmpty(att.encryptionKey) ? IsApp.ISGUIDE : att.encryptionKey);
                            }
                            else
                            {
                                xwriter.WriteAttributeString(att.name, Convert.ToString(att.val));
                                continue;
                            }
                            xwriter.WriteAttributeString(att.name, strValue);
                        }
                    }
                    catch (Exception exc)
                    {
                        // Each attribute is written in its own try, so one that fails is logged
                        // and the rest are still written.
                        AgLogFile.LogException(IsApp.m_evtLog, exc, 
                            string.Format("While writing option with name: {0}", att.name), 105, "");
                    }
                }
                //write out the child options to the writer
                foreach (IsOptions child in this.children)
                {
                    try
                    {
                        // The child's Name becomes the element name, so it must be a valid XML
                        // name; otherwise that child is logged and skipped, and the siblings after
                        // it are still written.
                        xwriter.WriteStartElement(child.Name);
                        child.SaveToWriter(xwriter);
                        xwriter.WriteEndElement();
                    }
                    catch (Exception exc)
                    {
                        AgLogFile.LogException(IsApp.m_evtLog, exc, 110, "");
                    }
                }
            }
            catch (Exception exc)
            {
                AgLogFile.LogException(IsApp.m_evtLog, exc, 115, "");
            }
        }
        /// <summary>
        /// Returns the caption for this option used in the GUI.
        /// </summary>
        public string Caption
        {
            get
            {
                return this.optionCaption;
            }
        }

        /// <summary>
        /// Returns the name of this option.
        /// </summary>
        public string Name
        {
            get
            {
                return this.optionName;
            }
        }


    }
}
