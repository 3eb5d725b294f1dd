namespace IsUtils
{
    using System;
    using System.IO;
    using System.Text;
    using System.Collections;

    using Microsoft.Win32;

    using System.Xml;
    using System.Collections.Generic;
    using IsUtils;
    using System.Xml.XPath;
    using System.Xml.Linq;

    public class IsOptions
    {
        #region private vars
        private const string SELF = "IsOptions";
        
        /// <summary>
        /// Options are of 2 types - a value or a child
        /// </summary>
        Hashtable mOptionValues;
        
        //a list of children options
        List<IsOptions> mChildren;
        
        //name of the option
        string strOptName = String.Empty;
        
        //caption of the option
        string strOptCaption = String.Empty;

        //cat of the option
        EOptionCategory eCategory = EOptionCategory.Default;

        #endregion
        /// <summary>
        /// Adds a child to this option 
        /// </summary>
        /// <param name="strName">name</param>
        /// <param name="strCaption">caption</param>
        /// <returns>new child</returns>
        public IsOptions AddChild(String name, String caption)
        {
            IsOptions new_option = null;

            try
            {
                new_option = new IsOptions();

                new_option.strOptName = name;
                new_option.strOptCaption = caption;

                //add a child to list
                mChildren.Add(new_option);
            }
            catch (Exception e)
            {
                IsApp.m_evtLog.LogException(e, 20, "");
            }

            //return handle back
            return new_option;
        }

        public EOptionCategory Category
        {
            get { return eCategory; }
            set { eCategory = value; }
        }

        #region LoadFromNode

        /// <summary>
        /// This function tries to load attributes from a node.
        /// </summary>
        /// <param name="node">XML node</param>
        void LoadFromNode(XmlNode node)
        {
            foreach (XmlAttribute attr in node.Attributes)
            {
                if (String.Compare(attr.Name, "progid", true) != 0)
                    AddStringAttribute(attr.Name, attr.Name, 0, EAttributeType.Default, string.Empty);
                else
                    AddPasswordAttribute(attr.Name, attr.Name, 0, EAttributeType.Default, IsApp.ISGUIDE, string.Empty);
            }
        }

        #endregion

        #region Add Attributes

        public OptionAttribute AddPasswordAttribute(String strName, String strCaption, int nCategory, EAttributeType eType, String strEncryptionKey, String strDefaultValue)
        {
            OptionAttribute attr = AddStringAttribute(strName, strCaption, nCategory, eType, strDefaultValue);

            //further, this should also be encrypted
            if (attr != null)
            {
                attr.encryptionKey = strEncryptionKey;
                attr.encrypt = true;
            }

            return attr;
        }

        /// <summary>
        /// Adds a string attribute
        /// </summary>
        /// <param name="strName">name</param>
        /// <param name="strCaption">cap</param>
        /// <param name="nCategory">cat</param>
        /// <param name="eType">type</param>
        /// <param name="strDefaultValue">def value</param>
        /// <returns>the new handle</returns>
        public OptionAttribute AddStringAttribute(String strName, String strCaption, int nCategory, EAttributeType eType, String strDefaultValue)
        {
            OptionAttribute new_opt = null;

            try
            {
                //does this value exist in the dictionary?
                if (mOptionValues.ContainsKey(strName))
                    return (OptionAttribute)mOptionValues[strName];

                //create a new one
                new_opt = new OptionAttribute();
                //add it to the dictionary
                new_opt.name = strName;
                new_opt.category = nCategory;
                new_opt.caption = strCaption;
                if (strDefaultValue != null)
                {
                    new_opt.dataType = strDefaultValue.GetType();
                    //set the value
                    new_opt.val = strDefaultValue;
                }
                else
                    new_opt.val = string.Empty;
                //set the type
                new_opt.attributeType = eType;
                //add to list of dict
                mOptionValues.Add(strName, new_opt);
            }
            catch (Exception e)
            {
                IsApp.m_evtLog.LogException(e, 25, "");
            }

            return new_opt;
        }

        /// <summary>
        /// Add a boolean attribute
        /// </summary>
        /// <param name="strName">name</param>
        /// <param name="strCaption">cap</param>
        /// <param name="nCategory">cat</param>
        /// <param name="eType">type</param>
        /// <param name="bDefaultValue">def</param>
        /// <returns>new attr</returns>
        public OptionAttribute AddBoolAttribute(String strName, String strCaption, int nCategory, EAttributeType eType, bool bDefaultValue)
        {
            OptionAttribute new_opt = null;

            try
            {
                //does this value exist in the dictionary?
                if (mOptionValues.ContainsKey(strName))
                    return (OptionAttribute)mOptionValues[strName];

                //create a new one
                new_opt = new OptionAttribute();
                //add it to the dictionary
                new_opt.category = nCategory;
                new_opt.dataType = bDefaultValue.GetType();
                //set the bool value
                new_opt.val = bDefaultValue;
                mOptionValues.Add(strName, new_opt);
                new_opt.caption = strCaption;
                new_opt.name = strName;
                new_opt.attributeType = eType;
            }
            catch (Exception e)
            {
                IsApp.m_evtLog.LogException(e, 30, "");
            }

            return new_opt;
        }

        /// <summary>
        /// Add a integer attribute
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="strCaption"></param>
        /// <param name="nCategory"></param>
        /// <param name="eType"></param>
        /// <param name="nDefaultValue"></param>
        /// <returns>new opt</returns>
        public OptionAttribute AddIntAttribute(String strName, String strCaption, int nCategory, EAttributeType eType, int nDefaultValue)
        {
            OptionAttribute new_opt = null;

            try
            {
                //does this value exist in the dictionary?
                if (mOptionValues.ContainsKey(strName))
                    return (OptionAttribute)mOptionValues[strName];

                //create a new one
                new_opt = new OptionAttribute();
                //add it to the dictionary
                new_opt.category = nCategory;
                new_opt.dataType = nDefaultValue.GetType();
                //set the int value
                new_opt.val = nDefaultValue;
                new_opt.caption = strCaption;
                new_opt.attributeType = eType;
                new_opt.name = strName;
                mOptionValues.Add(strName, new_opt);
            }
            catch (Exception e)
            {
                IsApp.m_evtLog.LogException(e, 35, string.Empty);
            }

            return new_opt;
        }

        #endregion

        #region Set Attribute Value information
        public void SetAttributeValue(String strName, Object val)
        {
            try
            {
                OptionAttribute value = (OptionAttribute)mOptionValues[strName];
                
                if (value != null)
                    value.val = val;
            }
            catch (Exception e)
            {
                IsApp.m_evtLog.LogException(e, 40, string.Empty);
            }
        }
        #endregion

        /// <summary>
        /// Set the attribute into the hashtable. If the option is not found, it
        /// is created if the create switch is on.
        /// </summary>
        /// <param name="attributeName"></param>
        /// <param name="val"></param>
        /// <param name="create"></param>
        public void SetAttributeValue(String attributeName, Object val, bool create)
        {
            try
            {
                OptionAttribute o = (OptionAttribute)mOptionValues[attributeName];
                if (o == null) // not found so create
                {
                    if (create)
                    {
                        if (String.Compare(attributeName, "USERNAME", true) == 0)
                            o = AddPasswordAttribute(attributeName, attributeName, 0, EAttributeType.Default, IsApp.ISGUIDE, string.Empty);
                        else
                            o = AddStringAttribute(attributeName, attributeName, 0, EAttributeType.Default, string.Empty);
                    }
                }

                if (o != null)
                    o.val = val;
            }
            catch (Exception e)
            {
                IsApp.m_evtLog.LogException(e, 40, string.Empty);
            }
        }

        #region Get Attribute Value Information
        public object GetAttributeValue(String strName)
        {
            try
            {
                //we will try to get the value from the hashtable
                OptionAttribute oa = (OptionAttribute)mOptionValues[strName];

                if (oa != null && oa.val != null)
                    return oa.val;
            }
            catch (Exception e)
            {
                IsApp.m_evtLog.LogException(e, SELF, 45, "Could not get value from hashtable for name: ");
            }

            return null;
        }

        /// <summary>
        /// Returns the boolean attribute from amongst the options
        /// </summary>
        /// <param name="strName">attribute name</param>
        /// <param name="bDefault">default value</param>
        /// <returns>attribute value</returns>
        public bool GetAttributeValue(String strName, bool bDefault)
        {
            bool ret = bDefault;
            try
            {
                //we will try to get the value from the hashtable
                OptionAttribute oa = (OptionAttribute)mOptionValues[strName];

                if (oa != null && oa.val != null)
                    ret = System.Convert.ToBoolean(oa.val);
            }
            catch (Exception e)
            {
                IsApp.m_evtLog.LogException(e, SELF, 50, "Exception");
            }

            return ret;
        }

        /// <summary>
        /// Returns the int attribute from amongst the options
        /// </summary>
        /// <param name="strName">attribute name</param>
        /// <param name="nDefault">default value</param>
        /// <returns>attribute value</returns>
        public int GetAttributeValue(String strName, int nDefault)
        {
            int ret = nDefault;

            try
            {
                //we will try to get the value from the hashtable
                OptionAttribute oa = (OptionAttribute)mOptionValues[strName];

                if (oa != null && oa.val != null)
                {
                    string dt = Convert.ToString(oa.val.GetType());
                    if (String.Compare(dt, "system.boolean", true) == 0)
                        ret = Convert.ToInt32(oa.val);
                    else if (String.Compare(dt, "system.string", true) == 0)
                        ret = Convert.ToInt32(oa.val);
                    else
                        ret = (int) oa.val;
                }
            }
            catch (Exception e)
            {
                IsApp.m_evtLog.LogException(e, SELF, 55, "Exception");
            }

            return ret;
        }

        /// <summary>
        /// Returns the string attribute from amongst the options
        /// </summary>
        /// <param name="strName">attribute name</param>
        /// <param name="strDefault">default value</param>
        /// <returns>attribute value</returns>
        public String GetAttributeValue(String strName, String strDefault)
        {
            string ret = strDefault;

            try
            {
                //we will try to get the value from the hashtable
                OptionAttribute oa = (OptionAttribute)mOptionValues[strName];

                if (oa != null && oa.val != null)
                    ret = (string)oa.val;
            }
            catch (Exception e)
            {
                IsApp.m_evtLog.LogException(e, SELF, 60, "Exception");
            }

            if (ret == null || ret.Length <= 0)
                ret = strDefault;

            return ret;
        }
        #endregion

        /// <summary>
        /// return access to the hash table
        /// </summary>
        public Hashtable Attributes { get { return mOptionValues; } }

        /// <summary>
        /// Gets a list of attributes that are members of this category. Caller
        /// should clone the returned hashtable as this is a refernce. Can
        /// set all attributes after loading.
        /// </summary>
        /// <param name="nCategory">The attribute category </param>
        /// <returns>a hashtable of attributes</returns>
        public Hashtable GetAttributes(int nCategory)
        {
            Hashtable dict = new Hashtable();

            try
            {
                IDictionaryEnumerator enumerator = mOptionValues.GetEnumerator();
                enumerator.Reset();

                while (enumerator.MoveNext())
                {
                    OptionAttribute oa = (OptionAttribute)enumerator.Value;
                    if (oa.category == nCategory)
                    {
                        //add it to our copy
                        dict.Add(oa.name, oa);
                    }
                }
            }
            catch (Exception e)
            {
                IsApp.m_evtLog.LogException(e, 65, "Exception");
            }

            return dict;
        }

        #region Forms of related handling functions
        /// <summary>
        /// If this is a guide parent, this is the list of site config
        /// objects that then actually contain the site information.
        /// </summary>
        public List<IsOptions> Children
        {
            get { return mChildren; }
        }

        /// <summary>
        /// Add an option to remove a child from our children collection.
        /// </summary>
        /// <param name="child">the child we want removed</param>
        public void RemoveChild(IsOptions child)
        {
            mChildren.Remove(child);
        }

        /// <summary>
        /// Get a child handle thru the name. This is a search thru
        /// the children of this one
        /// </summary>
        /// <param name="strName">child name</param>
        /// <returns>IsOptions handle</returns>
        public IsOptions GetChild(String strName)
        {
            IsOptions retValue = null;

            try
            {
                foreach (IsOptions option in mChildren)
                {
                    if (String.Compare(option.Name, strName) == 0)
                    {
                        retValue = option;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                IsApp.m_evtLog.LogException(e, 70, string.Empty);
            }

            return retValue;
        }

        /// <summary>
        /// Get a child handle thru the attribute containing
        /// </summary>
        /// <param name="strName">child name</param>
        /// <param name="attribute">attribute</param>
        /// <returns>IsOptions handle</returns>
        public IsOptions GetChild(String strName, String attribute)
        {
            try
            {
                foreach (IsOptions child in mChildren)
                {
                    if (child != null && String.Compare(child.Name, strName) == 0)
                    {
                        //get the attribute
                        object obj = child.GetAttributeValue(attribute);
                        if (obj != null && Convert.ToString(obj).Length > 0)
                            return child;
                    }
                }
            }
            catch (Exception e)
            {
                IsApp.m_evtLog.LogException(e, 75, String.Empty);
            }

            return null;
        }

        /// <summary>
        /// Get a child handle thru the attribute containing
        /// </summary>
        /// <param name="strName">child name</param>
        /// <param name="attribute">attribute</param>
        /// <returns>IsOptions handle</returns>
        public IsOptions GetChild(String strName, String attribute, String val)
        {
            try
            {
                foreach (IsOptions child in mChildren)
                {
                    if (child != null && String.Compare(child.Name, strName) == 0)
                    {
                        if (String.Compare(
                            Convert.ToString(child.GetAttributeValue(attribute)), 
                            val, true ) == 0)
                        {
                            return child;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                IsApp.m_evtLog.LogException(e, 80, String.Empty);
            }

            return null;
        }
        #endregion
        
        /// <summary>
        /// Set the load options hashtable.
        /// </summary>
        public IsOptions()
        {
            mOptionValues = new Hashtable();
            mChildren = new List<IsOptions>();
        }
        
        /// <summary>
        /// Get the name. This is a handle used to get the category, etc.
        /// </summary>
        public string Name
        {
            get { return strOptName; }
        }
        
        /// <summary>
        /// Get the caption.
        /// </summary>
        public string Caption
        {
            get { return strOptCaption; }
        }
        
        #region functions to operate on the registry directly
        /// <summary>
        /// For each option, we will read its value from the registry
        /// key HKEY_LOCAL_MACHINE\Software\[manufacturer]\[product].
        /// Encrypted values are decrypted.
        /// </summary>
        public virtual void Load()
        {
            if (!IsApp.IsInstalled())
                return;

            try
            {
                RegistryKey rkey = Registry.LocalMachine;
                string strKeyName = Path.Combine(@"Software\", IsApp.MANUFACTURER_NAME);
                strKeyName = Path.Combine(strKeyName, IsApp.PRODUCT_NAME);

                using (RegistryKey pKey = rkey.OpenSubKey(strKeyName))
                //check if we got it
                if (pKey != null)
                {
                    IDictionaryEnumerator enumerator = mOptionValues.GetEnumerator();
                    enumerator.Reset();

                    //let's retrieve each of these from the
                    //registry
                    while (enumerator.MoveNext())
                    {
                        OptionAttribute oa = (OptionAttribute)enumerator.Value;

                        //get the attribute from the regkey
                        object myObject = pKey.GetValue(oa.name);
                        if (myObject != null)
                        {
                            oa.val = myObject;

                            if (oa.encrypt)
                            {
                                //ok this is an encrypted, lets decrypt it
                                string strAttr = (string)pKey.GetValue(oa.name);

                                string strKey = oa.encryptionKey;
                                if (strKey == null || strKey.Length <= 0)
                                    strKey = IsApp.ISGUIDE;

                                oa.val = Encrypter.Decrypt(strAttr, strKey);
                            }
                        }
                    }

                    IEnumerator child_enum = mChildren.GetEnumerator();
                    while (child_enum.MoveNext())
                    {
                        ((IsOptions)child_enum.Current).Load();
                    }
                }
            }
            catch (Exception e)
            {
                IsApp.m_evtLog.LogException(e, 85, string.Empty);
                throw e;
            }
        }
        
        /// <summary>
        /// For the option passed in as parameter, we will force write it
        /// to the registry to save it. We will write it to 
        /// HKEY_LOCAL_MACHINE\Software\[manufacturer]\[product]
        /// </summary>
        public virtual bool Save(string strAttribute)
        {
            bool bRet = true;
            
            if (!IsApp.IsInstalled())
                return false;

            try
            {
                RegistryKey rkey = Registry.LocalMachine;
                string strKeyName = Path.Combine(@"Software\", IsApp.MANUFACTURER_NAME);
                strKeyName = Path.Combine(strKeyName, IsApp.PRODUCT_NAME);
                    
                RegistryKey pKey = rkey.OpenSubKey(strKeyName, true);
                
                //check if we got it
                using (pKey)
                if (pKey != null)
                {
                    OptionAttribute oa = (OptionAttribute)mOptionValues[strAttribute];
                    if(oa != null)
                    {
                        if (oa.encrypt)
                        {
                            //encrypt and then write it
                            string strKey = oa.encryptionKey;
                            if (strKey == null || strKey.Length <= 0)
                                strKey = IsApp.ISGUIDE;

                            string strvalue = Encrypter.Encrypt((string)oa.val, strKey);
                            pKey.SetValue(oa.name, strvalue);
                        }
                        else
                        {
                            pKey.SetValue(oa.name, oa.val);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                IsApp.m_evtLog.LogException(e, 90, String.Empty);
                bRet = false;
            }
            
            return bRet;
        }
        
        /// <summary>
        /// For each option, we will force write it
        /// to the registry to save it. We will write it to 
        /// HKEY_LOCAL_MACHINE\Software\[manufacturer]\[product]
        /// </summary>
        public virtual void Save()
        {
            if (!IsApp.IsInstalled())
                return;

            try
            {
                RegistryKey rkey = Registry.LocalMachine;
                string strKeyName = Path.Combine(@"Software\", IsApp.MANUFACTURER_NAME);
                strKeyName = Path.Combine(strKeyName, IsApp.PRODUCT_NAME);

                using (RegistryKey pKey = rkey.OpenSubKey(strKeyName, true))

                //check if we got it
                if (pKey != null)
                {
                    IDictionaryEnumerator enumerator = mOptionValues.GetEnumerator();
                    enumerator.Reset();

                    //let's save each of these guys into
                    //the registry
                    while (enumerator.MoveNext())
                    {
                        OptionAttribute oa = (OptionAttribute)enumerator.Value;

                        if (oa.attributeType == EAttributeType.Default)
                        {
                            if (oa.encrypt)
                            {
                                //encrypt and then write it
                                string strKey = oa.encryptionKey;
                                if (strKey == null || strKey.Length <= 0)
                                    strKey = IsApp.ISGUIDE;

                                string strvalue = Encrypter.Encrypt((string)oa.val, strKey);
                                pKey.SetValue(oa.name, strvalue);
                            }
                            else
                            {
                                pKey.SetValue(oa.name, oa.val);
                            }
                        }
                    }

                    IEnumerator child_enum = mChildren.GetEnumerator();
                    while (child_enum.MoveNext())
                    {
                        ((IsOptions)child_enum.Current).Save();
                    }
                }
            }
            catch (Exception e)
            {
                IsApp.m_evtLog.LogException(e, 95, string.Empty);
                throw;
            }
        }
        
        #endregion
        
        #region File I/o Functions

        public virtual bool LoadFromFile(String strFileName)
        {
            XmlNode returnNode = null;

            bool bRet = false;
            
            try
            {
                IsApp.m_evtLog.LogVerbose("Entering LoadFromFile( " + strFileName, 125, "LoadFromFile");

                using (FileStream fs = new FileStream(
                    strFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    XmlDocument doc = new XmlDocument();

                    doc.Load(fs);
                    returnNode = doc.SelectSingleNode("OptionsHome");
                    //load this from this node we have found
                    LoadFromNode(doc, returnNode);
                    bRet = true;
                }
            }
            catch (Exception e)
            {
                IsApp.m_evtLog.LogException(e, "FileName: " + strFileName, 100, "LoadFromFile");
                throw e;
            }
            finally
            {
                IsApp.m_evtLog.LogVerbose("Exiting LoadFromFile( " + strFileName, 125, "LoadFromFile");
            }

            return bRet;
        }
        
        public virtual void LoadFromNode(XmlDocument doc, XmlNode xmlNode)
        {
            string value;
            IsOptions option;
            try
            {
                IDictionaryEnumerator enumerator = Attributes.GetEnumerator();
                enumerator.Reset();

                while (enumerator.MoveNext())
                {
                    OptionAttribute optAttribute = (OptionAttribute)enumerator.Value;

                    string dataType = Convert.ToString(optAttribute.dataType);

                    if (String.Compare(dataType, IsApp.TYPE_STRING) == 0)
                    {
                        string str = XmlUtils.GetAttributeValue(xmlNode, optAttribute.name, "");

                        if (str != null && str.Length > 0)
                        {
                            optAttribute.val = str;

                            if (optAttribute.encrypt)
                            {
                                //what key to use
                                string strKey = optAttribute.encryptionKey;
                                if (strKey == null || strKey.Length <= 0)
                                    strKey = IsApp.ISGUIDE;

                                optAttribute.val = Encrypter.Decrypt(Convert.ToString(optAttribute.val), strKey);
                            }
                        }
                        else if (optAttribute.val == null)
                        {
                            optAttribute.val = string.Empty;
                        }
                    }
                    else if (String.Compare(dataType, IsApp.TYPE_INTEGER) == 0)
                    {
                        optAttribute.val = XmlUtils.GetAttributeIntValue(xmlNode, optAttribute.name, GetAttributeValue(optAttribute.name, 0));
                    }
                    else if (String.Compare(dataType, IsApp.TYPE_BOOLEAN) == 0)
                    {
                        optAttribute.val = XmlUtils.GetAttributeBoolValue(xmlNode, optAttribute.name, GetAttributeValue(optAttribute.name, false));
                    }
                }

                IEnumerator enumerator1 = xmlNode.ChildNodes.GetEnumerator();

                while (enumerator1.MoveNext())
                {
                    XmlNode child = (XmlNode)enumerator1.Current;

                    //get the option's name first
                    value = XmlUtils.GetAttributeValue(child, "name", String.Empty);

                    //look for it
                    option = GetChild(child.Name, "name");
                    if (option == null)
                        option = GetChild(child.Name);
                    else
                        option = GetChild(child.Name, "name", value);

                    if (option == null)
                    {
                        //add it so that we can load it up just after
                        option = this.AddChild(child.Name, child.Name);
                        if (option != null)
                        {
                            option.LoadFromNode(child);
                            option.AddStringAttribute("name", "name", 0, EAttributeType.Default, value);
                        }
                    }
                    
                    //go down the tree loading information from child
                    if (option != null)
                    {
                        //load up from the node
                        option.LoadFromNode(doc, child);
                    }
                }
            }
            catch (Exception e)
            {
                HelpLib.ExceptionHelpers.LogException(IsApp.m_evtLog, e);
            }
        }
        
        public virtual bool SaveToFile(String strFileName)
        {
            bool bRet = false;
            XmlTextWriter xw = null;
            
            try
            {
                IsApp.m_evtLog.LogVerbose("Entering SaveToFile ( " + strFileName, 130, "SaveToFile");

                xw = new XmlTextWriter(strFileName, Encoding.Unicode);
                xw.Formatting = Formatting.Indented;
                xw.Indentation = 4;
                xw.WriteStartDocument();
                xw.WriteStartElement("OptionsHome");
                SaveToWriter(xw);
                xw.WriteEndElement();
                bRet = true;
            }
            catch (Exception e)
            {
                IsApp.m_evtLog.LogException(e, "Exception Writing to XML file: " + strFileName, 140, "SaveToFile");
            }
            finally
            {
                if (xw != null)
                {
                    xw.Flush();
                    xw.Close();
                }
                IsApp.m_evtLog.LogVerbose("Exiting SaveToFile (" + strFileName, 135, "SaveToFile");
            }

            return bRet;
        }
        
        public virtual void SaveToWriter(XmlTextWriter xwriter)
        {
            try
            {
                IDictionaryEnumerator enumerator = mOptionValues.GetEnumerator();
                enumerator.Reset();

                while (enumerator.MoveNext())
                {
                    OptionAttribute optAttribute = (OptionAttribute)enumerator.Value;

                    try
                    {
                        if (optAttribute.attributeType == EAttributeType.Default && optAttribute.val != null)
                        {
                            string value;
                            if (optAttribute.encrypt)
                            {
                                value = string.Empty;

                                if (optAttribute.val != null)
                                {
                                    string strKey = optAttribute.encryptionKey;
                                    if (strKey == null || strKey.Length <= 0)
                                        strKey = IsApp.ISGUIDE;

                                    value = Encrypter.Encrypt((string)optAttribute.val, strKey);
                                }
                            }
                            else
                            {
                                value = Convert.ToString(optAttribute.val);
                            }

                            XmlUtils.WriteStringAttribute(xwriter, optAttribute.name, value);
                        }
                    }
                    catch (Exception e)
                    {
                        IsApp.m_evtLog.LogException(e, "Exception while saving attribute: " + optAttribute.name, 105, "Exception");
                    }
                }
                
                IEnumerator child_enum = mChildren.GetEnumerator();
                while (child_enum.MoveNext())
                {
                    IsOptions child = (IsOptions)child_enum.Current;
                    try
                    {
                        //start
                        xwriter.WriteStartElement(child.Name);
                        
                        child.SaveToWriter(xwriter);
                        
                        //close it
                        xwriter.WriteEndElement();
                    }
                    catch (Exception e)
                    {
                        IsApp.m_evtLog.LogException(e, 110, "Exception");
                    }
                }
            }
            catch (Exception e)
            {
                IsApp.m_evtLog.LogException(e, 115, "Exception");
            }
        }
        #endregion
    }
}
