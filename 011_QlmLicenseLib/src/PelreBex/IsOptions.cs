using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using Microsoft.Win32;

namespace PelreBex
{
	public class IsOptions
	{
		private const string CLASS_NAME = "IsOptions";

		#region support methods

		// ------------------------------------
		public IsOptions AddChild(string name, string caption)
		{
			// On failure the error is logged and null is returned.
			IsOptions child = null;

			try {

				// this options object becomes a child of the parent
				child = new IsOptions();

                // set the a child's name
                child._Name = name;

				// set a child's caption
				child._Caption = caption;

				// add this child to the children collection
				this.Children.Add (child);

			}
			catch (Exception e) {

                PelreBex.IsApp.m_evtLog.HandleException(e, 20, StringTable.Lookup(33991));
            }

            return child;
		}

		// ------------------------------------
		public EOptionCategory	Category
		{
			get { return _Category; }
			set { _Category = value; }
		}

        // ------------------------------------
        private void AddFromNodeRecursively(System.Xml.XmlNode xn)
		{
            // iterate attributes of node
            System.Collections.IEnumerator ienum = xn.Attributes.GetEnumerator();
            // Despite the method's name, only this node's own attributes are added. Child elements
            // are handled by the LoadFromNode recursion.
            while (ienum.MoveNext())
            {
                // pull an attribute from the node
                XmlAttribute attr = (XmlAttribute)ienum.Current;

                // add this attribute to the member attribute collection
                if (attr.Name.ICompare(StringTable.Lookup(34687)))
                {
                    // The password-named attribute is created encrypted so that LoadFromNode
                    // decrypts its stored text.
                    this.AddPasswordAttribute(attr.Name,
                                              attr.Name,
                                              0,
                                              EAttributeType.Default,
                                              IsApp.ISGUIDE,
                                              string.Empty);
                }
                else
                {
                    this.AddStringAttribute(attr.Name,
                                            attr.Name,
                                            0,
                                            EAttributeType.Default,
                                            string.Empty);
                }
            }
        } // AddFromNodeRecursively()

        // ------------------------------------
        public OptionAttribute AddPasswordAttribute(
			        string strName,
                    string strCaption,
                    int nCategory,
                    EAttributeType eType,
                    string strEncryptionKey,
                    string strDefaultValue)
		{
            // The password attribute is an ordinary string attribute with encryption switched on.
            // If the name already exists, the existing attribute is returned and then marked
            // encrypted with this key.
            OptionAttribute rv = this.AddStringAttribute(strName, strCaption, nCategory, eType, strDefaultValue);
            rv.encryptionKey = strEncryptionKey;
            if (null != rv)
            {
                rv.encrypt = true;
            }
            return rv;
		}

        // ------------------------------------
        public OptionAttribute AddStringAttribute(string strName, string strCaption, int nCategory, EAttributeType eType, string strDefaultValue)
		{
            OptionAttribute attribute = null;
            try
            {
                // does it exist already?
                if (this._Attributes.ContainsKey(strName))
                {
                    return (OptionAttribute)this._Attributes[strName];
                }

                // create an attribute
                attribute = new OptionAttribute();

				// put the name into the attribute
				attribute.name			= strName;

				// put the caption into the attribute
				attribute.caption		= strCaption;

                // put the category into the attribute
                attribute.category      = nCategory;

                // put the string into the attribute
                if (strDefaultValue != null)
                {
                    // put the attribute invariant data type into the attribute
                    attribute.dataType = strDefaultValue.GetType();

                    attribute.val = strDefaultValue;
                }
                else
                {
                    attribute.val = String.Empty;
                }

                // set the attribute type (local system type)
                attribute.attributeType = eType;

				// add this attribute to the member attribute collection
				_Attributes[strName] = attribute;
            }

			catch (Exception e) {

                // On failure the error is logged and null is returned, so callers must allow for a
                // null result.
                PelreBex.IsApp.m_evtLog.HandleException(e, 25, StringTable.Lookup(34619));
			}

			// return the attribute
			return attribute;
		}

		// ------------------------------------
		public OptionAttribute AddBoolAttribute(string strName, string strCaption, int nCategory, EAttributeType eType, bool bDefaultValue)
		{
            OptionAttribute attribute = null;
			try {

                // does it exist already?
                if (this._Attributes.ContainsKey(strName))
                {
                    // As with strings, an existing attribute is returned unchanged even if it
                    // holds a different type.
                    return (OptionAttribute)this._Attributes[strName];
                }

				// create an attribute
				attribute = new OptionAttribute();

				// put the name into the attribute
				attribute.name			= strName;

				// put the caption into the attribute
				attribute.caption		= strCaption;

                // put the category into the attribute
                attribute.category = nCategory;

                // put the attribute invariant data type into the attribute
                attribute.dataType = bDefaultValue.GetType();

                // put the boolean into the options attribute collection
                attribute.val			= bDefaultValue;

				// set the attribute type (local system type)
				attribute.attributeType = eType;

				// add this attribute to the member attribute collection
				_Attributes[strName] = attribute;
            }

			catch (Exception e) {

                PelreBex.IsApp.m_evtLog.HandleException(e, 30, StringTable.Lookup(34580));
			}

			// return the attribute
			return attribute;
		}

		// ------------------------------------
		public OptionAttribute AddIntAttribute(string strName, string strCaption, int nCategory, EAttributeType eType, int nDefaultValue)
		{
            OptionAttribute attribute = null;
			try {

                // does it exist already?
                if (this._Attributes.ContainsKey(strName))
                {
                    // As with strings, an existing attribute is returned unchanged even if it
                    // holds a different type.
                    return (OptionAttribute)this._Attributes[strName];
                }

				// create an attribute
				attribute = new OptionAttribute();

				// put the name into the attribute
				attribute.name			= strName;

				// put the caption into the attribute
				attribute.caption		= strCaption;

                // put the category into the attribute
                attribute.category = nCategory;

                // put the attribute invariant data type into the attribute
                attribute.dataType = nDefaultValue.GetType();

                // put the int into the options attribute collection
				attribute.val			= nDefaultValue;

				// set the attribute type (local system type)
				attribute.attributeType = eType;

				// add this attribute to the member attribute collection
				_Attributes[strName] = attribute;
            }

			catch (Exception e) {

                PelreBex.IsApp.m_evtLog.HandleException(e, 35, StringTable.Lookup(34800));
			}

			// return the attribute
			return attribute;
		}

        // ------------------------------------
        public void SetAttributeValue(string strName, object val)
        {
            try
            {
                // The Hashtable indexer gives null for an unknown name, so setting a value that
                // was never added does nothing.
                OptionAttribute attribute = (OptionAttribute)_Attributes[strName];
                if (attribute != null)
                {
                    attribute.val = val;
                }
            }
            catch (Exception e)
            {
                PelreBex.IsApp.m_evtLog.HandleException(e, 40, StringTable.Lookup(34764));
            }
        }

        // ------------------------------------
        public void SetAttributeValue(string attributeName, object val, bool create)
        {

            try
            {
                OptionAttribute attribute = (OptionAttribute)_Attributes[attributeName];

                // see if the attribute exists
                if ((null == attribute) && create)
                {
                    if (attributeName.ICompare(StringTable.Lookup(34736)))
                    {
                        attribute = this.AddPasswordAttribute(attributeName, attributeName, 0, EAttributeType.Default, IsApp.ISGUIDE, String.Empty);
                    }
                    else
                    {
                        attribute = this.AddStringAttribute(attributeName, attributeName, 0, EAttributeType.Default, String.Empty);
                    }
                }
                
                // save the value
                if (null != attribute)
                {
                    attribute.val = val;
                }
            }
            catch (Exception e)
            {
                PelreBex.IsApp.m_evtLog.HandleException(e, 40, StringTable.Lookup(34695));
            }
        }

        // ------------------------------------
        public object GetAttributeValue(string strName)
		{
            try
            {
                // This returns null both for an unknown name and for an attribute with a null
                // value.
                OptionAttribute attribute = (OptionAttribute)_Attributes[strName];
                if (attribute != null)
                {
                    if (attribute.val != null)
                    {
                        return attribute.val;
                    }
                }
            }
            catch (Exception e)
            {
                IsApp.m_evtLog.HandleException(e, StringTable.Lookup(34410), 45, StringTable.Lookup(34371));
            }
            return null;
        }

        // ------------------------------------
        public bool GetAttributeValue(string strName, bool bDefault)
        {
            bool rv = bDefault;
            try
            {
                OptionAttribute attribute = (OptionAttribute)_Attributes[strName];
                if (attribute != null)
                {
                    if (attribute.val != null)
                    {
                        // Convert.ToBoolean accepts a bool or the text "True" or "False". Any
                        // other value throws, is logged, and the default is returned.
                        rv = Convert.ToBoolean(attribute.val);
                    }
                }
            }
            catch (Exception e)
            {
                IsApp.m_evtLog.HandleException(e, StringTable.Lookup(34350), 50, StringTable.Lookup(34551));
            }
            return rv;
        }

        // ------------------------------------
        public int GetAttributeValue(string strName, int nDefault)
		{
            int rv = nDefault;
            try
            {
                OptionAttribute attribute = (OptionAttribute)_Attributes[strName];
                if (attribute != null)
                {
                    if (attribute.val != null)
                    {
                        // The runtime type's name is compared as text. One match goes through
                        // int.Parse of its text form, a second match through Convert.ToInt32, and
                        // anything else is unboxed directly as int, which throws for other boxed
                        // types.
                        bool isWhole = Convert.ToString(attribute.val.GetType()).ICompare(StringTable.Lookup(34483));
                        if (isWhole)
                        {
                            rv = int.Parse(Convert.ToString(attribute.val));
                        }
                        else
                        {
                            bool isReal = Convert.ToString(attribute.val.GetType()).ICompare(StringTable.Lookup(34437));
                            if (isReal)
                            {
                                rv = Convert.ToInt32(attribute.val);
                            }
                            else
                            {
                                rv = (int)attribute.val;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any conversion failure is logged and the default is returned.
                IsApp.m_evtLog.HandleException(e, StringTable.Lookup(34454), 55, StringTable.Lookup(96612));
            }
            return rv;
		}

        // ------------------------------------
        public string GetAttributeValue(string strName, string strDefault)
		{
			string rv = strDefault;
            try
            {
                OptionAttribute attribute = (OptionAttribute)_Attributes[strName];
                if (attribute != null)
                {
                    if (attribute.val != null)
                    {
                        // A non-string value makes this cast throw, which is logged, and the
                        // default is kept.
                        rv = (string)attribute.val;
                    }
                }
            }
            catch (Exception e)
            {
                IsApp.m_evtLog.HandleException(e, StringTable.Lookup(96601), 60, StringTable.Lookup(97471));
            }
            // An empty stored string also falls back to the default; for example, a stored "" with
            // default "x" returns "x".
            if (((rv == null) || (rv.Length == 0)))
            {
                rv = strDefault;
            }

            return rv;
		}

		// ------------------------------------
		public Hashtable Attributes
		{
			// This is the live table, so changes made through it affect Load, Save and the XML
			// output directly.
			get { return _Attributes; }
		}
		
		// ------------------------------------
		public Hashtable GetAttributes(int nCategory)
		{
			// create a new Hashtable
			Hashtable selected = new Hashtable();
			
			// iterate the options attributes collection
			try {
				IDictionaryEnumerator it = _Attributes.GetEnumerator();
				it.Reset();
				while (it.MoveNext()) {
					// The new table holds the same attribute objects, so editing a selected
					// attribute changes this object's attribute too.
					OptionAttribute attribute = (OptionAttribute)it.Value;
					if (attribute.category == nCategory) {
						selected[attribute.name] = attribute;
					}
				}
			}
			
			catch (Exception e) {
                PelreBex.IsApp.m_evtLog.HandleException(e, 65, StringTable.Lookup(97812));
			}
			
			// return the selected attibutes
			return selected;
		}

		// -----------------------------------------
		public void RemoveChild(IsOptions child)
		{
			this.Children.Remove (child);
		}

		// -----------------------------------------
		public IsOptions GetChild(string strName)
		{
            IsOptions rv = null;
			try
			{
				// iterate children
				foreach (IsOptions child in this.Children)
				{
					// determine whether this child has the correct name
					if (string.CompareOrdinal(child.Name, strName) == 0)
					{
						rv = child;
						break;
					}
				}
			}

			catch ( Exception e )
			{
				PelreBex.IsApp.m_evtLog.HandleException ( e, 70, StringTable.Lookup(97818) );
			}

			return rv;
		}

		// -----------------------------------------
		public IsOptions GetChild(string strName, string attribute)
		{
			try
			{
				// iterate children
				foreach (IsOptions child in this.Children)
				{
					
                    // determine whether this child has the correct name
                    if (child != null)
                    {
                        // A child counts only when it has this name and the attribute's value has
                        // non-empty text.
                        if (string.CompareOrdinal(child.Name, strName) == 0)
                        {
                            // get the value of the attribute
                            object attr_value = child.GetAttributeValue(attribute);
                            if (attr_value != null)
                            {
                                if (attr_value.ToString().Length > 0)
                                {
                                    return child;
                                }
                            }
                        }
                    }
				}
			}

			catch ( Exception e )
			{
				PelreBex.IsApp.m_evtLog.HandleException ( e, 75, StringTable.Lookup(97984) );
			}

			return null;
		}

		// -----------------------------------------
		public IsOptions GetChild(string strName, string attribute, string val)
		{
			try
			{
				// iterate children
				foreach (IsOptions child in this.Children)
				{
					
                    // determine whether this child has the correct name
                    if (child != null)
                    {
                        if (string.CompareOrdinal(child.Name, strName) == 0)
                        {

                            // determine whether this child has the attribute and associated value
                            if (Convert.ToString(child.GetAttributeValue(attribute)).ICompare(val))
                            {
                                return child;
                            }
                        }
                    }
				}
			}

			catch ( Exception e )
			{
				PelreBex.IsApp.m_evtLog.HandleException ( e, 80, StringTable.Lookup(97950) );
			}

			return null;
		}

		// -----------------------------------------
		public List<IsOptions> Children
		{
			// This is the live list; AddChild and RemoveChild change it in place.
			get { return _Children; }
		}

		#endregion

		#region IsOptions members

		// ------------------------------------
		public IsOptions()
		{
			// create the options attributes collection
			this._Attributes = new Hashtable();

            // create the sibling list
            this._Children = new List<IsOptions>();
        }

		// ------------------------------------
		public virtual void Load()
		{
            // Each client overrides this member function to obtain information
            // for display in the property page from another source such as
			// the registry or a database.
            if (!AdminCheck.IsWindowsOS())
            {
                return;
            }

            try
            {
				Microsoft.Win32.RegistryKey reg = Microsoft.Win32.Registry.LocalMachine;
                string subkey = StringTable.Lookup(94392).Push(IsApp.MANUFACTURER_NAME);
                subkey = subkey.Push(IsApp.PRODUCT_NAME);
                // OpenSubKey returns null when the key does not exist. In that case nothing is
                // loaded, and the children are skipped too.
                using (Microsoft.Win32.RegistryKey key = reg.OpenSubKey(subkey))
                {
                    if (key != null)
                    {
                        // enumerate our attributes collection
                        IDictionaryEnumerator it = _Attributes.GetEnumerator();
                        it.Reset();
                        while (it.MoveNext())
                        {
                            OptionAttribute attribute = (OptionAttribute)it.Value;

                            // attempt to load the data from the registry
                            object registryData = key.GetValue(attribute.name);

                            // determine if there was any result
                            if (null != registryData)
                            {
                                // Only values present in the registry overwrite an attribute;
                                // absent names keep their defaults.
                                attribute.val = registryData;

                                // determine whether this value is encrypted
                                if (attribute.encrypt)
                                {
                                    // read the encrypted value from the registry
                                    string encryptedValue = (string)key.GetValue(attribute.name);

                                    // initialize a string to contain the encryption key
                                    string encryptionKey = attribute.encryptionKey;

                                    // determine if the encryption key was empty
                                    if (encryptionKey.Length == 0)
                                    {
                                        // use the default encryption key
                                        encryptionKey = IsApp.ISGUIDE;
                                    }

                                    // store the decrypted value in the attribute collection
                                    attribute.val = UIEncrypt.Decrypt(encryptedValue, encryptionKey);
                                }
                            }
                        }

                        // load the child options
                        foreach (IsOptions child in this.Children)
                        {
                            // Children read from the same registry location, since every Load
                            // builds the same subkey.
                            child.Load();
                        }
                    }
                }
            }
            catch (Exception uuu)
            {
                // Failures are logged and then rethrown, so callers of Load must handle the
                // exception.
                PelreBex.IsApp.m_evtLog.HandleException(uuu, 85, StringTable.Lookup(94346));
                throw uuu;
            }

        }

		// ------------------------------------
		public virtual bool Save(string strAttribute)
		{
			// This returns false only when not running on Windows or when an exception was logged.
			// A missing key or unknown attribute name still returns true.
			bool retval = true;
			
			if ( ! AdminCheck.IsWindowsOS () )
            {
				return false;
            }
			
			try
			{
                Microsoft.Win32.RegistryKey reg = Microsoft.Win32.Registry.LocalMachine;
                string subkey = StringTable.Lookup(95010).Push(IsApp.MANUFACTURER_NAME);
                subkey = subkey.Push(IsApp.PRODUCT_NAME);
                // The key is opened writable. If it does not exist, nothing is saved and the
                // method still returns true.
                using (Microsoft.Win32.RegistryKey key = reg.OpenSubKey(subkey, true))
                {
                    if (key != null)
                    {
                        // find the attribute identified
                        OptionAttribute attribute = (OptionAttribute)_Attributes[strAttribute];
                        if (attribute != null)
                        {
                            // determine whether this value needs to be encrypted
                            if (attribute.encrypt)
                            {
                                // initialize a string to contain the encryption key
                                string encryptionKey = attribute.encryptionKey;

                                // determine if the encryption key was empty
                                if (encryptionKey.Length == 0)
                                {
                                    // use the default encryption key
                                    encryptionKey = IsApp.ISGUIDE;
                                }

                                // store the encrypted value in the registry
                                string encryptedValue = UIEncrypt.Encrypt((string)attribute.val, encryptionKey);
                                key.SetValue(attribute.name, encryptedValue);
                            }
                            else
                            {
                                // store the value in the registry
                                key.SetValue(attribute.name, attribute.val);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
				PelreBex.IsApp.m_evtLog.HandleException(e, 90, StringTable.Lookup(94999));
                retval = false;
            }

			// report the success or failure of the attempt
			return retval;
		}
		
		// ------------------------------------
		public virtual void	Save()
		{
            // Each client overrides this member function to send the information
            // in the property page to another source such as the registry or a
            // database
            if (!AdminCheck.IsWindowsOS())
            {
                return;
            }

            try
            {
                Microsoft.Win32.RegistryKey reg = Microsoft.Win32.Registry.LocalMachine;
                string subkey = StringTable.Lookup(95215).Push(IsApp.MANUFACTURER_NAME);
                subkey = subkey.Push(IsApp.PRODUCT_NAME);
                using (Microsoft.Win32.RegistryKey key = reg.OpenSubKey(subkey, true))
                {
                    if (key != null)
                    {
                        // enumerate the attributes in this options namespace
                        IDictionaryEnumerator it = _Attributes.GetEnumerator();
                        it.Reset();
                        while (it.MoveNext())
                        {
                            OptionAttribute attribute = (OptionAttribute)it.Value;
                            // Only Default-type attributes are persisted; other types are skipped.
                            if (attribute.attributeType == EAttributeType.Default)
                            {
                                // determine whether this value needs to be encrypted
                                if (attribute.encrypt)
                                {
                                    // store the encrypted value in the registry
                                    string encryptedValue = UIEncrypt.Encrypt((string)attribute.val, string.IsNullOrEmpty(attribute.encryptionKey) ? IsApp.ISGUIDE : attribute.encryptionKey);
                                    key.SetValue(attribute.name, encryptedValue);
                                }
                                else
                                {
                                    // store the value in the registry
                                    key.SetValue(attribute.name, attribute.val);
                                }
                            }
                        }

                        // save the child options
                        foreach (IsOptions child in this.Children)
                        {
                            // Each child saves its own attributes to the same key.
                            child.Save();
                        }
                    }
                }
            }

            catch (Exception e)
            {
                // Save() logs failures and does not rethrow, unlike Load.
                PelreBex.IsApp.m_evtLog.HandleException(e, 95, StringTable.Lookup(95170));
            }
        }

        // ------------------------------------
        public virtual bool LoadFromFile(string strFileName)
        {
            bool rv = false;

            try
            {
                // Start and end entries bracket every load attempt in the event log, and the end
                // entry is written from finally.
                IsApp.m_evtLog.WriteEntry(StringTable.Lookup(94758) + strFileName, 125, StringTable.Lookup(94736));

                // open the options file for reading
                using (System.IO.FileStream infile = new FileStream(strFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    System.Xml.XmlDocument cfgDoc = new System.Xml.XmlDocument();

                    // load data from the file
                    cfgDoc.Load(infile);

                    // locate the root node of the options
                    var rootNode = cfgDoc.GetNode(cfgDoc, StringTable.Lookup(94950), false);
                    if (rootNode != null)
                    {
                        rv = true;

                        // load the options from the root node
                        this.LoadFromNode(cfgDoc, rootNode);
                    }
                }
            }
            catch (Exception e)
            {
                IsApp.m_evtLog.HandleException(e, 
                               string.Format(StringTable.Lookup(94958), strFileName), 
                               100, 
                               StringTable.Lookup(94736));
                throw e;
            }

            finally
            {
                IsApp.m_evtLog.WriteEntry(StringTable.Lookup(94915) + strFileName, 125, StringTable.Lookup(94736));
            }

            return rv;
        }

        // ------------------------------------
        public virtual void LoadFromNode(System.Xml.XmlDocument doc, System.Xml.XmlNode xmlNode)
        {
            string rootnode_name = string.Empty;
            IsOptions option = null;

            try
            {
                // iterate the options attributes collection
                IDictionaryEnumerator it = this.Attributes.GetEnumerator();
                it.Reset();
                while (it.MoveNext())
                {
                    OptionAttribute attribute = (OptionAttribute)it.Value;

                    var dataType = Convert.ToString(attribute.dataType);
                    // Attribute types are matched by comparing the type's name as text, so a
                    // string, int or bool attribute is read from the node only when its dataType
                    // was set when it was added. Attributes of any other type, or with no
                    // dataType, keep their current value.
                    if (dataType == StringTable.Lookup(95608))
                    {

                        // enumerate 'string' attributes from the template node
                        string t = xmlNode.GetAttr(attribute.name, "");

                        // save the value of the template attribute
                        attribute.val = t;

                        // determine whether this string is stored with encryption
                        if (attribute.encrypt)
                        {
                            // determine if the retrieved value was empty
                            if (attribute.val.ToString().Length == 0)
                            {
                                attribute.val = string.Empty;
                            }
                            else
                            {
                                // initialize a string to contain the encryption key
                                string encryptionKey = attribute.encryptionKey;

                                // determine if the encryption key was empty
                                if (encryptionKey.Length == 0)
                                {
                                    // use the default encryption key
                                    encryptionKey = IsApp.ISGUIDE;
                                }

                                // decrypt the string
                                attribute.val = UIEncrypt.Decrypt(Convert.ToString(attribute.val), encryptionKey);
                            }
                        }
                    }
                    else if (dataType == StringTable.Lookup(95706))
                    {
                        // The default passed here sets the result type, so a missing XML attribute
                        // loads as int 0 and a missing bool as false.
                        attribute.val = xmlNode.GetAttr(attribute.name, 0);
                    }
                    else if (dataType == StringTable.Lookup(93506))
                    {
                        attribute.val = xmlNode.GetAttr(attribute.name, false);
                    }
                }

                // iterate the child nodes
                foreach (XmlNode valuesNode in xmlNode.ChildNodes)
                {
                    if (valuesNode.NodeType != XmlNodeType.Element)
                        continue;
                    // A child element is matched to an existing child in two steps. First, a child
                    // with the same element name whose lookup attribute is non-empty is sought. If
                    // one exists, the child is found again by that attribute's value; otherwise it
                    // is found by element name alone.
                    rootnode_name = valuesNode.GetAttr(StringTable.Lookup(93479), string.Empty);
                    option = this.GetChild(valuesNode.Name, StringTable.Lookup(93479));
                    if (option == null)
                    {
                        option = this.GetChild(valuesNode.Name);
                    }
                    else
                    {
                        option = this.GetChild(valuesNode.Name, StringTable.Lookup(93479), rootnode_name);
                    }

                    if (option == null)
                    {
                        // An element with no matching child becomes a new child named after the
                        // element. All of its XML attributes are added as string attributes with
                        // empty values, then filled in by the recursive LoadFromNode call.
                        option = this.AddChild(valuesNode.Name, valuesNode.Name);
                        if (option != null)
                        {
                            option.AddFromNodeRecursively(valuesNode);
                            option.AddStringAttribute(StringTable.Lookup(93479), StringTable.Lookup(93479), 0, EAttributeType.Default, rootnode_name);
                        }
                    }

                    // Recursion follows the XML nesting, so each child element is loaded into the
                    // matching child options object at every depth.
                    option.LoadFromNode(doc, valuesNode);
                }
            }
            catch (Exception e)
            {
                PelreBex.IsApp.m_evtLog.HandleException(e);
            }
        }

        // ------------------------------------
        public virtual bool SaveToFile(string strFileName)
        {
            bool rv = false;
            XmlTextWriter xw = null;
            try
            {
                IsApp.m_evtLog.WriteEntry(StringTable.Lookup(90341) + strFileName, 130, StringTable.Lookup(90279));
                xw = new XmlTextWriter(strFileName, System.Text.Encoding.UTF8);

                // set up the layout of the Options file
                xw.Formatting = Formatting.Indented;
                // Indented output with four spaces per level keeps the file readable by hand.
                xw.Indentation = 4;

                // write the header for the Options file
                xw.WriteStartElement(StringTable.Lookup(90285), StringTable.Lookup(90281));

                // save this options object to the XML output stream (and each attribute and child)
                xw.WriteStartElement(StringTable.Lookup(90250));

                // begin the save recursion
                this.SaveToWriter(xw);

                // close this options object
                xw.WriteEndElement();

                // This is reached only when the whole tree has been written without an exception
                // escaping to this level; failures inside SaveToWriter are logged there and do not
                // clear it.
                rv = true;
            }

            catch (Exception e)
            {
                IsApp.m_evtLog.HandleException(e, 
                                StringTable.Lookup(90258) + strFileName, 
                                140, 
                                StringTable.Lookup(90279));
            }

            finally
            {
                // close the XML file
                if (xw != null)
                {
                    // The writer is flushed and closed in finally, so the file handle is released
                    // even when writing fails part way.
                    xw.Flush();
                    xw.Close();
                }

                // The closing log entry is written whether the save succeeded or not, pairing with
                // the entry made at the start.
                IsApp.m_evtLog.WriteEntry(StringTable.Lookup(90999) + strFileName, 135, StringTable.Lookup(90279));
            }

            // return the success or failure of the save operation
            return rv;
        }

        // ------------------------------------
        public virtual void	SaveToWriter(System.Xml.XmlTextWriter xwriter)
        {
            try
            {
                // enumerate the attributes in this options namespace
                IDictionaryEnumerator it = _Attributes.GetEnumerator();
                it.Reset();
                while (it.MoveNext())
                {
                    OptionAttribute attribute = (OptionAttribute)it.Value;

                    // The inner try makes a failing attribute, such as a non-string value marked
                    // for encryption, get logged and skipped without stopping the others.
                    try
                    {
                        // Only Default-type attributes are written, which matches the set that
                        // Save() writes to the registry.
                        if (attribute.attributeType == EAttributeType.Default)
                        {
                            string s = "";
                            // An attribute whose value is null is left out of the element, so it
                            // reads back as empty, 0 or false.
                            if (attribute.val != null)
                            {
                                if (attribute.encrypt == true)
                                {
                                    s = "";
                                    if (attribute.val != null)
                                    {
                                        s = UIEncrypt.Encrypt((string)attribute.val, string.IsNullOrEmpty(attribute.encryptionKey) ? IsApp.ISGUIDE : attribute.encryptionKey);
                                    }
                                }
                                else
                                {
                                    s = attribute.val.ToString();
                                }
                                // Attributes must be written before any child element is started,
                                // because an XML writer accepts attributes only before content.
                                // This is why the attribute loop runs before the child loop.
                                xwriter.WriteAttributeString(attribute.name, s);
                            }
                        }
                    }

                    catch (Exception e)
                    {
                        IsApp.m_evtLog.HandleException(e,
                                       string.Format(StringTable.Lookup(90942), attribute.name),
                                       105,
                                       StringTable.Lookup(90897));
                    }
                }

                // save xml for child options
                foreach (IsOptions child in this.Children)
                {
                    // Each child gets its own try, so one failing child is logged and its siblings
                    // are still written.
                    try
                    {
                        // create the beginning xml tag
                        xwriter.WriteStartElement(child.Name);

                        // save attributes recursively
                        child.SaveToWriter(xwriter);

                        // terminate the tag
                        xwriter.WriteEndElement();
                    }

                    catch (Exception e)
                    {
                        IsApp.m_evtLog.HandleException(e, 
                                110,
                                StringTable.Lookup(90897));
                    }
                }
            }

            catch (Exception e)
            {
                IsApp.m_evtLog.HandleException(e,
                                115,
                                StringTable.Lookup(90897));
            }
        }

        #endregion

        public string Caption
        {
            get { return _Caption; }
        }
        private string _Caption = string.Empty;

        public string Name
        {
            get { return _Name; }
        }
        private string _Name = string.Empty;
        private EOptionCategory _Category = EOptionCategory.Default;
        private Hashtable _Attributes;
        private List<IsOptions> _Children;
    }
}
