/*
 * Keeps a tree of option nodes, each holding a name, a caption, a table of named OptionAttribute
 * values and an ordered list of child nodes. Attributes are declared first through the
 * Add*Attribute methods and then read and changed through the typed GetAttributeValue overloads
 * and SetAttributeValue. Values persist in two ways: the local-machine registry (Load and Save,
 * only on Windows) and an XML file (LoadFromFile and LoadFromNode, SaveToFile and SaveToWriter),
 * each walking the child list recursively. Both loaders fill only attributes that are already
 * declared, so declaration must come before loading. Encrypted attributes go through IsCrypt with
 * their own key, or IsApp.ISGUIDE when that key is blank.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Microsoft.Win32;
using System.Xml;
using System.IO;

namespace PelreBex
{
    public class IsOptions
    {
        /// <summary>
        /// Appends a new child even when one with the same name already exists, so duplicates can
        /// build up; GetChild(name) then finds only the first of them.
        /// </summary>
        public IsOptions AddChild(string name, string caption)
        {
            IsOptions newChild = null;

            try
            {
                newChild = new IsOptions();
				newChild.m_name = name;
				newChild.m_caption = caption;
				m_children.Add(newChild);
            }
            catch (Exception ex)
            { 
				// The error is logged and not rethrown, so the caller gets null back instead of an
				// exception.
				IsApp.m_evtLog.WriteException(ex, 20, IsOptions.txtIsOptions);
            }

            return newChild;
        }

		/// <summary>
		/// GetAttributes filters on each attribute's own int category and does not read this value.
		/// </summary>
		public EOptionCategory Category
		{
			get { return m_category; }
			set { m_category = value; }
		}



        // used to grab properties from a single XMLNode and add them as typeless options
        private void LoadAttributesFromNode( XmlNode node )
        {
            // Each XML attribute becomes a string attribute with category 0, named and captioned
            // after itself. A name equal to "password" in any letter case is registered as
            // encrypted with the ISGUIDE key. Names that are already declared keep their existing
            // definition, because AddStringAttribute returns the existing entry.
            foreach( XmlAttribute attrib in node.Attributes )
            {
                if( attrib.Name.ToLower().CompareTo( "password" ) == 0 )
                    AddPasswordAttribute( attrib.Name, attrib.Name, 0, EAttributeType.Default, IsApp.ISGUIDE, "" );
                else
                    AddStringAttribute( attrib.Name, attrib.Name, 0, EAttributeType.Default, "" );
            }
        }


        /// <summary>
        /// Builds the attribute through AddStringAttribute and then flags it for encryption. If the
        /// name already exists, the existing attribute is the one that gets flagged and receives
        /// the key.
        /// </summary>
        public OptionAttribute AddPasswordAttribute(string strName, string strCaption, int nCategory, EAttributeType eType, string strEncryptionKey, string strDefaultValue)
        {
			OptionAttribute attr = AddStringAttribute(strName, strCaption, nCategory, eType, strDefaultValue);

			attr.encryptionKey = strEncryptionKey;

			if (attr != null)
				attr.encrypt = true;

			return attr;
        }

		/// <summary>
		/// The first declaration of a name wins: a later call with the same name returns the stored
		/// attribute and ignores the new caption, category, type and default.
		/// </summary>
		public OptionAttribute AddStringAttribute( string strName, string strCaption, int nCategory, EAttributeType eType, string strDefaultValue )
		{
			OptionAttribute   newAttribute = null;

			try
			{
				if( m_Hashtable.Contains( strName ) )
					return (OptionAttribute)( m_Hashtable[strName] );

				newAttribute = new OptionAttribute();
				newAttribute.name = strName;
				newAttribute.caption = strCaption;
				newAttribute.category = nCategory;

				if( strDefaultValue != null )
				{
					// dataType is what LoadFromNode switches on to choose how the XML value is
					// parsed; a string default makes it System.String.
					newAttribute.dataType = strDefaultValue.GetType();
					newAttribute.val = strDefaultValue;
				}
				else
					newAttribute.val = "";

				newAttribute.attributeType = eType;

				// Hashtable keys use the default string comparison, so "Port" and "port" are two
				// separate attributes.
				m_Hashtable[strName] = newAttribute;
			}
			catch( Exception ex )
			{ 
				IsApp.m_evtLog.WriteException( ex, 25, IsOptions.txtIsOptions );
			}

			return newAttribute;
		}

        /// <summary>
        /// Follows the same first-wins rule as AddStringAttribute and sets dataType to
        /// System.Boolean, so LoadFromNode reads this attribute with GetBoolAttribute.
        /// </summary>
        public OptionAttribute AddBoolAttribute(string strName, string strCaption, int nCategory, EAttributeType eType, bool bDefaultValue)
        {
			OptionAttribute   newAttribute = null;

			try
			{
				if (m_Hashtable.Contains(strName))
					return (OptionAttribute)(m_Hashtable[strName]);

				newAttribute = new OptionAttribute();
				newAttribute.name = strName;
				newAttribute.caption = strCaption;
				newAttribute.category = nCategory;
				newAttribute.dataType = bDefaultValue.GetType();
				newAttribute.val = bDefaultValue;
				newAttribute.attributeType = eType;

				m_Hashtable[strName] = newAttribute;
			}
			catch( Exception ex )
			{ 
				IsApp.m_evtLog.WriteException( ex, 30, IsOptions.txtIsOptions );
			}

			return newAttribute;
        }

        /// <summary>
        /// Follows the same first-wins rule and sets dataType to System.Int32, so LoadFromNode
        /// reads this attribute with GetInt32Attribute.
        /// </summary>
        public OptionAttribute AddIntAttribute(string strName, string strCaption, int nCategory, EAttributeType eType, int nDefaultValue)
        {
			OptionAttribute   newAttribute = null;

			try
			{
				if (m_Hashtable.Contains(strName))
					return (OptionAttribute)(m_Hashtable[strName]);

				newAttribute = new OptionAttribute();
				newAttribute.name = strName;
				newAttribute.caption = strCaption;
				newAttribute.category = nCategory;
				newAttribute.attributeType = eType;
				newAttribute.dataType = nDefaultValue.GetType();
				newAttribute.val = nDefaultValue;

				m_Hashtable[strName] = newAttribute;
			}
			catch( Exception ex )
			{ 
				IsApp.m_evtLog.WriteException( ex, 35, IsOptions.txtIsOptions );
			}

			return newAttribute;
        }

        /// <summary>
        /// Changes only attributes that are already declared and silently ignores unknown names.
        /// The value's type is not checked against dataType.
        /// </summary>
        public void SetAttributeValue(string strName, object val)
        {
            try
            {
				OptionAttribute attr = (OptionAttribute)(m_Hashtable[strName]);           

				if (attr != null)
					attr.val = val;
            }
            catch (Exception ex)
            {
				IsApp.m_evtLog.WriteException( ex, 40, IsOptions.txtIsOptions );
            }
        }

        // sets the value of the attribute, can create it if desired
        public void SetAttributeValue( string attributeName, object val, bool create )
        {
            try
            {
                OptionAttribute attr = (OptionAttribute)( m_Hashtable[attributeName] );

                // Creating a missing attribute here follows the same rules as
                // LoadAttributesFromNode: a name equal to "password" becomes encrypted, and
                // anything else becomes a plain string.
                if( attr == null && create )
                {
                    if( attributeName.ToLower().CompareTo( "password" ) == 0 )
                        attr = AddPasswordAttribute( attributeName, attributeName, 0, EAttributeType.Default, IsApp.ISGUIDE, "" );
                    else
                        attr = AddStringAttribute( attributeName, attributeName, 0, EAttributeType.Default, "" );
                }

                if( attr != null )
                    attr.val = val;
            }
            catch( Exception e )
            {
                IsApp.m_evtLog.WriteException( e, 40, "SetAttributeValue" );
            }
        }

		/// <summary>
		/// Returns the raw stored object, or null when the name is unknown or its value is null.
		/// </summary>
		public object GetAttributeValue(string strName)
		{
			try
			{
				OptionAttribute attr = (OptionAttribute)(m_Hashtable[strName]);

				if (attr != null)
					if (attr.val != null)
						return attr.val;
			}
			catch (Exception e)
			{
                IsApp.m_evtLog.WriteInformation( e, "IsOptions::GetAttributeValue", 45, "GetAttributeValue" );
			}

			return null;
		}

        /// <summary>
        /// Convert.ToBoolean accepts a bool, a number (non-zero gives true) and the strings "True"
        /// or "False" in any case. A value such as "yes" throws, is logged, and bDefault is
        /// returned.
        /// </summary>
        public bool GetAttributeValue(string strName, bool bDefault)
        {
            bool result = bDefault;

            try
            {
                OptionAttribute attr = (OptionAttribute)(m_Hashtable[strName]);

                if( attr != null )
                    if( attr.val != null )
                        result = Convert.ToBoolean( attr.val );
            }
            catch (Exception e)
            {
                IsApp.m_evtLog.WriteInformation( e, "IsOptions::GetAttributeValue", 50, "GetAttributeValue" );
            }

            return result;
        }

        public Int32 GetAttributeValue(string strName, Int32 nDefault)
        {
            Int32 result = nDefault;

            try
            {
                OptionAttribute attr = (OptionAttribute)(m_Hashtable[strName]);

                if (attr != null)
                {
                    if (attr.val != null)
                    {
                        // The runtime type name is lowercased so it can be compared against the
                        // lowercase names below.
                        string str = attr.val.GetType().ToString().ToLower();

                        if (str.CompareTo("system.byte[]") == 0)
                        {
                            byte[] val = (byte[])attr.val;

                            // A byte array is read as its first four bytes in machine byte order;
                            // an array shorter than four bytes throws, and nDefault is kept.
                            result = BitConverter.ToInt32(val, 0);
                        }
                        else if (str.CompareTo("system.string") == 0)
                        {
							// A string "42" gives 42, while "abc" throws a FormatException and
							// nDefault is returned.
							result = Int32.Parse(attr.val.ToString());
                        }
                        else
                        {
							// This is an unboxing cast, so only a boxed Int32 succeeds; a boxed
							// long or short throws, and the default is kept.
							result = (Int32)attr.val;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                IsApp.m_evtLog.WriteInformation( e, "IsOptions::GetAttributeValue", 55, "GetAttributeValue" );
            }

            return result;
        }

		/// <summary>
		/// A stored value that is not a string, such as a boxed int, fails the cast; the error is
		/// logged and strDefault is kept.
		/// </summary>
		public string GetAttributeValue(string strName, string strDefault)
		{
            string result = strDefault;

			try
			{
				OptionAttribute attr = (OptionAttribute)(m_Hashtable[strName]);

				if (attr != null)
				    if (attr.val != null)
						result = (string)attr.val;
			}
			catch (Exception e)
			{
                IsApp.m_evtLog.WriteInformation( e, "IsOptions::GetAttributeValue", 60, "GetAttributeValue" );
			}

			// A null, empty or whitespace-only value such as "  " also falls back to strDefault.
			if( result == null || result.Trim().Length == 0 )
			{
				result = strDefault;
			}

			return result;
		}

		/// <summary>
		/// Returns the live table, not a copy, so callers that change it change this node's options
		/// directly.
		/// </summary>
		public Hashtable        Attributes
		{
			get { return m_Hashtable; }
		}


		/// <summary>
		/// Returns a new table of the attributes whose category equals nCategory, keyed by name. It
		/// is empty when none match or when enumeration fails.
		/// </summary>
		public Hashtable            GetAttributes(int nCategory)
		{
			Hashtable catAttribs = new Hashtable();

			try
			{
				IDictionaryEnumerator en = m_Hashtable.GetEnumerator();
				en.Reset();

				while( en.MoveNext() )
				{
					OptionAttribute attr = (OptionAttribute)(en.Value);

					if (attr.category == nCategory)
						catAttribs[attr.name] = attr;
				}
			}
			catch (Exception ex)
			{
				IsApp.m_evtLog.WriteException( ex, 65, "GetAttributes" );
			}

			return catAttribs;
		}

		/// <summary>
		/// Removes the first matching entry from the child list and does nothing if the child is
		/// not present.
		/// </summary>
		public void			RemoveChild(IsOptions child)
		{
			m_children.Remove(child);
		}

		/// <summary>
		/// Finds the first child whose name matches exactly and case-sensitively, or returns null.
		/// </summary>
		public IsOptions		GetChild(string strName)
		{
			IsOptions   result = null;

			try
			{
				foreach( IsOptions child in m_children )
				{
					if (child.Name == strName)
					{
						result = child;
						break;
					}
				}

			}
			catch (Exception ex)
			{ 
				IsApp.m_evtLog.WriteException( ex, 70, "GetChild" );
			}


			return result;
		}

		/// <summary>
		/// Finds the first child with this name whose given attribute holds a value that is not
		/// blank once converted with ToString and trimmed.
		/// </summary>
		public IsOptions		GetChild(string strName, string attribute)
		{
			try
			{
				foreach( IsOptions child in m_children )
				{
					if( child != null
						&& child.Name == strName )
					{
						object val = child.GetAttributeValue( attribute );

						if( val != null )
						{
							if( val.ToString().Trim().Length > 0 )
							{
								return child;
							}
						}
					}
				}
			}
			catch ( Exception ex )
			{ 
				IsApp.m_evtLog.WriteException( ex, 75, "GetChild" );
			}

			return null;
		}

		/// <summary>
		/// The attribute value is compared to val ignoring case, so a stored "ABC" matches "abc".
		/// Children whose attribute is null are skipped.
		/// </summary>
		public IsOptions		GetChild(string strName, string attribute, string val)
		{

			try
			{
				foreach( IsOptions child in m_children )
				{
					if( child != null
						&& child.Name == strName
						&& child.GetAttributeValue(attribute) != null && string.Compare(child.GetAttributeValue(attribute).ToString(), val, true) == 0 )
					{
						return child;
					}
				}
			}
			catch ( Exception ex )
			{ 
				IsApp.m_evtLog.WriteException( ex, 80, "GetChild" );
			}

			return null;
		}

		/// <summary>
		/// Returns the live list; its order is the order in which SaveToWriter writes child
		/// elements.
		/// </summary>
		public List<IsOptions>		Children
		{
			get { return m_children; }
		}


		public string                   Caption
		{
			get { return m_caption; }
		}

		public string                   Name
		{
			get { return m_name; }
		}


		private	const string			txtIsOptions = "IsOptions";

		private string					m_name = string.Empty;
		private string					m_caption = string.Empty;

		private EOptionCategory			m_category = EOptionCategory.Default;

		/// <summary>
		/// Maps each attribute name to its OptionAttribute.
		/// </summary>
		private Hashtable				m_Hashtable;
		private List<IsOptions>				m_children;


		public IsOptions()
		{
			m_Hashtable = new Hashtable();
			m_children = new List<IsOptions>();
		}


		public virtual void     Load()
		{
			// On platforms other than Windows nothing is read, and the current values stay.
			if( !IsEnvCheck.IsWindows() )
				return;

			try
			{
				RegistryKey		plugInRoot = Registry.LocalMachine;
				string			optionsRootKey = @"SOFTWARE\" + IsApp.MANUFACTURER_NAME;
				optionsRootKey += IsApp.PRODUCT_NAME;

				// The key is opened read-only. If it does not exist, nothing is loaded, children
				// included.
				RegistryKey		optionsKey = plugInRoot.OpenSubKey(optionsRootKey);

				if (optionsKey != null)
				{
					IDictionaryEnumerator en = m_Hashtable.GetEnumerator();
					en.Reset();

					while( en.MoveNext() )
					{
						OptionAttribute attr = (OptionAttribute)(en.Value);
						// Attributes with no registry value keep their current value.
						object obj = IsRegistryKey.GetValue(optionsKey, attr.name);

						if (obj != null)
						{
							attr.val = obj;

							// Encrypted values are read again as strings and decrypted with the
							// attribute's key, or ISGUIDE when that key is blank.
							if (attr.encrypt)
							{
								// need to decrypt this stuff
								string worky = IsRegistryKey.GetStringValue(optionsKey, attr.name);

								string key = attr.encryptionKey;

								if (key.Trim().Length == 0)
									key = IsApp.ISGUIDE;

								attr.val = IsCrypt.Decrypt(worky, key);
							}
						}
					}

					IEnumerator enc = m_children.GetEnumerator();
					while ( enc.MoveNext() )
					{
						IsOptions child = (IsOptions)enc.Current;
						// Children open the same registry key as their parent, so same-named
						// attributes anywhere in the tree read the same registry value.
						child.Load();
					}

					optionsKey.Close();
				}
			}
			catch( Exception ex )
			{ 
				IsApp.m_evtLog.WriteException( ex, 85, "IsOptions::Load" ); 

				// The error is logged and then passed on to the caller.
				throw ex; // need to throw this so that it can be caught in the debugger if nec.
			}
		}

		// leaves registry settings for other attributes intact
		public virtual bool     Save(string strAttribute)
		{
			// Writes only the named attribute and leaves other registry values unchanged. Unlike
			// Save(), it ignores attributeType. It returns false on platforms other than Windows
			// or on an exception, and true when the key or the attribute is missing and nothing is
			// written.
			bool            result = true;

			if( !IsEnvCheck.IsWindows() )
				return false;

			try
			{
				RegistryKey     plugInRoot = Registry.LocalMachine;
				string          optionsRootKey = "SOFTWARE\\" + IsApp.MANUFACTURER_NAME;
				optionsRootKey += IsApp.PRODUCT_NAME;

				// The key is opened for writing but not created, so if it is missing nothing is
				// saved.
				RegistryKey		optionsKey = plugInRoot.OpenSubKey(optionsRootKey, true);

				if (optionsKey != null)
				{
                    OptionAttribute attr = (OptionAttribute) (m_Hashtable[strAttribute]);

					if (attr != null)
					{
						if (attr.encrypt)
						{
                            string key = attr.encryptionKey;

							if( key.Trim().Length == 0 )
							    key = IsApp.ISGUIDE;

							// encrypt value first
							string value = IsCrypt.Encrypt((string)(attr.val), key);

							IsRegistryKey.SetValue(optionsKey, attr.name, value);
						}
						else
							IsRegistryKey.SetValue(optionsKey, attr.name, attr.val);
					}

					optionsKey.Close();
				}
			}
			catch (Exception e)
			{
				IsApp.m_evtLog.WriteException( e, 90, "IsOptions::Save" );
				result = false;
			}

			return result;
		}

        /// <summary>
        /// Writes every attribute whose attributeType is Default, then recurses into the children.
        /// All nodes write into the same key, so a child's value overwrites a parent's value of the
        /// same name. Exceptions are logged and swallowed.
        /// </summary>
        public virtual void Save()
        {
			if( !IsEnvCheck.IsWindows() )
				return;

			try
			{
				RegistryKey		plugInRoot = Registry.LocalMachine;
				string			optionsRootKey = "SOFTWARE\\" + IsApp.MANUFACTURER_NAME;
				optionsRootKey += IsApp.PRODUCT_NAME;

				RegistryKey		optionsKey = plugInRoot.OpenSubKey(optionsRootKey, true);

				if (optionsKey != null)
				{
					IDictionaryEnumerator en = m_Hashtable.GetEnumerator();
					en.Reset();

					while( en.MoveNext() )
					{
                        OptionAttribute attr = (OptionAttribute) (en.Value);

						if (attr.attributeType == EAttributeType.Default)
						{
							if (attr.encrypt)
							{
								string key = attr.encryptionKey;

								if (key == null || key.Trim().Length == 0)
									key = IsApp.ISGUIDE;

								// encrypt value first
								string value = IsCrypt.Encrypt((string)(attr.val), key);

								IsRegistryKey.SetValue(optionsKey, attr.name, value);
							}
							else
								IsRegistryKey.SetValue(optionsKey, attr.name, attr.val);
						}
					}

					foreach (IsOptions child in m_children)
					{
						child.Save();
					}

					optionsKey.Close();
				}
			}
			catch (Exception e)
			{
				IsApp.m_evtLog.WriteException( e, 95, "IsOptions::Save" );
			}
		}

		/// <summary>
		/// The file is opened with FileShare.ReadWrite so it can be read while another process has
		/// it open. The "options" element becomes the root node passed to LoadFromNode. Failures
		/// are logged and rethrown, so the method returns true or throws.
		/// </summary>
		public virtual bool         LoadFromFile(string strFileName )
		{
			bool result = false;

			try
			{
				IsApp.m_evtLog.WriteInformation("Loading Options from XML... file = " + strFileName, 125, "LoadFromFile");

				using (FileStream  fs = File.Open(strFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					XmlDocument xmldoc = new XmlDocument();

					XmlNode optionsNode = null;

					xmldoc.Load(fs);

					optionsNode = IsXmlUtils.SelectSingleNode( xmldoc, xmldoc, @"options", false );
					LoadFromNode( xmldoc, optionsNode );

					result = true;
				}
			}
			catch( Exception e )
			{
				IsApp.m_evtLog.WriteException( e, "g_options.xml file = " + strFileName, 100, "LoadFromFile" );
				throw e;
			}
			finally
			{
				// This runs on success and on failure, so every load attempt has a matching
				// closing log entry.
				IsApp.m_evtLog.WriteInformation("Done Loading Options from XML... file = " + strFileName, 125, "LoadFromFile");
			}

			return result;
		}

		/// <summary>
		/// Fills this node's declared attributes from the XML attributes of xmlNode, then matches
		/// or creates a child for each child element and recurses into it. Any exception is logged
		/// and swallowed, which can leave the tree partly loaded.
		/// </summary>
		public virtual void     LoadFromNode(XmlDocument doc, XmlNode xmlNode)
		{
			try
			{
				IDictionaryEnumerator enAttribs = Attributes.GetEnumerator();
				enAttribs.Reset();

				while( enAttribs.MoveNext() )
				{
					OptionAttribute attr = (OptionAttribute)(enAttribs.Value);

					string dot = attr.dataType.ToString();

					if( dot.CompareTo("System.String") == 0 )
					{
						string val = IsXmlUtils.GetStringAttribute(xmlNode, attr.name, "");
						// An empty or missing XML attribute keeps the current value, and only a
						// null value is replaced with an empty string.
						if( val.Length > 0 )
						{
							attr.val = val;

							if( attr.encrypt )
							{
								string key = attr.encryptionKey;

								if (key.Trim().Length == 0)
									key = IsApp.ISGUIDE;

								attr.val = IsCrypt.Decrypt((string)attr.val, key);
							}
						}
						else
						{
							if( attr.val == null )
								attr.val = "";
						}
					}
					else if (dot.CompareTo("System.Int32") == 0)
					{
						// The current value is passed as the fallback, so a missing XML attribute
						// keeps it. The boolean branch below works the same way.
						attr.val   = IsXmlUtils.GetInt32Attribute(xmlNode, attr.name, GetAttributeValue(attr.name, 0));
					}
					else if (dot.CompareTo("System.Boolean") == 0)
					{
						attr.val   = IsXmlUtils.GetBoolAttribute(xmlNode, attr.name, GetAttributeValue(attr.name, false));
					}
				}

				// now load the children
				IEnumerator en = xmlNode.ChildNodes.GetEnumerator();
				while( en.MoveNext() )
				{
					XmlNode childNode = (XmlNode)( en.Current );

					if( childNode.NodeType != XmlNodeType.Element )
						continue;

					string id = IsXmlUtils.GetStringAttribute( childNode, "UNIQUEID", String.Empty );

					// When any same-named child already has a non-blank UNIQUEID, children are
					// matched by that id; otherwise the first same-named child is used. For
					// example, with two server elements having ids "a" and "b", the second finds
					// the "a" child, then searches for "b", finds nothing and creates a new child.
					// Without ids, the second element would overwrite the first child.
					IsOptions child = GetChild( childNode.Name, "UNIQUEID" );

					if( child == null )
						child = GetChild( childNode.Name );
					else
						child = GetChild( childNode.Name, "UNIQUEID", id );

					if( child == null )
					{
						// A new child declares its attributes from the element first, so the
						// recursive LoadFromNode call below has declared attributes to fill.
						// UNIQUEID is then declared with the element's id, which may be empty.
						child = AddChild(childNode.Name, childNode.Name);

						if( child != null )
						{
							child.LoadAttributesFromNode( childNode );
							child.AddStringAttribute( "UNIQUEID", "UNIQUEID", 0, EAttributeType.Default, id );
						}
					}

					child.LoadFromNode( doc, childNode );
				}
			}
			catch ( Exception e )
			{
				IsApp.m_evtLog.WriteException( e );
			}
		}

		/// <summary>
		/// Writes a UTF-8 file indented by four spaces, with an "options" root holding this node's
		/// attributes and its children. It returns false after logging on failure, and the writer
		/// is closed in every case.
		/// </summary>
		public virtual bool		SaveToFile(string strFileName)
		{
			bool result = false;

			XmlTextWriter		xwriter = null;

			try
			{
				IsApp.m_evtLog.WriteInformation("saving OPT file to " + strFileName, 130, "SaveToFile");

				xwriter = new XmlTextWriter(strFileName, Encoding.UTF8);
				xwriter.Formatting = Formatting.Indented;
				xwriter.Indentation = 4;

				xwriter.WriteStartDocument();
				xwriter.WriteStartElement("options");

					SaveToWriter(xwriter);

				xwriter.WriteEndElement();

				result = true;
			}
			catch( Exception ex )
			{
				IsApp.m_evtLog.WriteException( ex, "IsOptions::SaveToFile file = " + strFileName, 140, "SaveToFile" );
				return result;
			}
			finally
			{
				if( xwriter != null )
				{
					xwriter.Close();
					xwriter.Dispose();
				}

				IsApp.m_evtLog.WriteInformation("end saving OPT file to " + strFileName, 135, "SaveToFile");
			}

			return result;
		}

		/// <summary>
		/// Must be called right after WriteStartElement, because this node's attributes are written
		/// onto the element that is currently open. Only Default attributes with non-null values
		/// are written, in the hashtable's unspecified order.
		/// </summary>
		public virtual void     SaveToWriter(XmlTextWriter xwriter)
		{
			try
			{
				IDictionaryEnumerator enAttribs = m_Hashtable.GetEnumerator();
				enAttribs.Reset();

				while( enAttribs.MoveNext() )
				{
                    OptionAttribute attr = (OptionAttribute) (enAttribs.Value);

					try
					{
						if (attr.attributeType == EAttributeType.Default)
						{
							if (attr.val != null)
							{
								string val;

								// Encrypted values are written as ciphertext using the attribute's
								// key, or ISGUIDE when that key is blank.
								if( attr.encrypt )
								{
									val = String.Empty;

									string key = attr.encryptionKey;

									if (key == null || key.Trim().Length == 0)
										key = IsApp.ISGUIDE;

									if( attr.val != null )
										val = IsCrypt.Encrypt((string)(attr.val), key);

									xwriter.WriteAttributeString(attr.name, val);
								}
								else
									xwriter.WriteAttributeString(attr.name, attr.val.ToString());
							}
						}
					}
					catch (Exception e)
					{
						// A failure on one attribute is logged, and the remaining attributes are
						// still written.
						IsApp.m_evtLog.WriteException( e, "IsOptions::SaveToWriter attr.name = " + attr.name, 105, "SaveToWriter" );
					}
				}

				// Children are written after all attributes because an XmlTextWriter cannot add
				// attributes once an element has child content. Each child becomes a nested
				// element named after the child.
				foreach( IsOptions child in m_children )
				{
					try
					{
						xwriter.WriteStartElement(child.Name);

							child.SaveToWriter( xwriter );

						xwriter.WriteEndElement();
					}
					catch (Exception e)
					{
						IsApp.m_evtLog.WriteException( e, 110, "SaveToWriter" );
					}
				}
			}
			catch (Exception e)
			{
				IsApp.m_evtLog.WriteException( e, 115, "SaveToWriter" );
			}
		}
    }
}
