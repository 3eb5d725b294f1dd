using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Microsoft.Win32;
using System.IO;

using PelreBex;
namespace IsUtils
{
	/// <summary>
	/// This class keeps track of configuration options that are save as 
	///  attributes of an xml object 
	/// </summary>
	public class IsOptions
	{
		private const string ClassName = "IsOptions";

		string m_strName = string.Empty;
		string m_strCaption = string.Empty;
		EOptionCategory m_category = EOptionCategory.Default;

		Hashtable m_htAttributes;
		List<IsOptions> m_options;

		/// <summary>
		/// Constructor. creats an empty options object
		/// </summary>
		public IsOptions()
		{
			// the hash table stores attributes
			// and the list contains child options objects
			m_htAttributes = new Hashtable();
			// Both collections are created here and never reassigned, so members can use them
			// without null checks.
			m_options = new List<IsOptions>();
		}

		/// <summary>
		/// Add a child, sub options object to this entry
		/// </summary>
		/// <param name="name"></param>
		/// <param name="caption"></param>
		/// <returns></returns>
		public IsOptions AddChild( string name, string caption )
		{
			IsOptions opts = null;
			try 
			{
				opts = new IsOptions();
				opts.m_strName = name;
				opts.m_strCaption = caption;
				m_options.Add( opts );
			} 
			catch (System.Exception ex) 
			{
				IsApp.m_evtLog.WriteException( ex, 20, ik.a(324621) );
			}

			return opts;
		}


		/// <summary>
		/// Get and Set the category
		/// </summary>
		public EOptionCategory Category
		{
			get { return m_category; }
			set { m_category = value; }
		}

		#region private methods

		/*
		 * Adds an attribute to this options object for each attribute
		 *  of the passed xml node.
		 * This is used by LoadFromNode when a new child options object
		 *  is created for an xml node.
		 */
		private void CopyAttributes( System.Xml.XmlNode node )
		{

			foreach ( XmlAttribute attr in node.Attributes )
			{
                // The compare is case-insensitive. An attribute whose name matches this string is
                // created as a password attribute, encrypted with IsApp.ISGUIDE; every other
                // attribute becomes a plain string with an empty default.
                if (string.Compare(attr.Name, ik.a(324634), true) == 0)
                {
                    AddPasswordAttribute(attr.Name, attr.Name, 0, EAttributeType.Default, IsApp.ISGUIDE, string.Empty);
                }
                else
                {
                    AddStringAttribute(attr.Name, attr.Name, 0, EAttributeType.Default, string.Empty);
                }
			}
		}
		#endregion

		#region Add Attributes

		/// <summary>
		/// Add a password attribute to the options collection
		/// </summary>
		/// <param name="strName">unique name</param>
		/// <param name="strCaption">user friendly name</param>
		/// <param name="nCategory">category</param>
		/// <param name="eType">type</param>
		/// <param name="strDefaultValue">default value if none is provided</param>
		/// <returns></returns>
		public OptionAttribute AddPasswordAttribute( string strName, string strCaption,
			int nCategory, EAttributeType eType, string strEncryptionKey, string strDefaultValue )
		{
			OptionAttribute opt = AddStringAttribute( strName, strCaption, nCategory, eType, strDefaultValue );
			opt.encryptionKey = strEncryptionKey;
			if ( opt != null )
				opt.encrypt = true;
			return opt;
		}

		/// <summary>
		/// Add a string attribute to the options collection
		/// </summary>
		/// <param name="strName">unique name</param>
		/// <param name="strCaption">user friendly name</param>
		/// <param name="nCategory">category</param>
		/// <param name="eType">type</param>
		/// <param name="strDefaultValue">default value if none is provided</param>
		/// <returns></returns>
		public OptionAttribute AddStringAttribute( string strName, string strCaption,
			int nCategory, EAttributeType eType, string strDefaultValue )
		{
			OptionAttribute opt = null;

			try 
			{
				// if it already exists return it
				if ( m_htAttributes.Contains( strName ) ) 
				{
					opt = (OptionAttribute)m_htAttributes[ strName ];
				} 
				else 
				{
					// setup the option attribute
					opt = new OptionAttribute();
					opt.name = strName;
					opt.caption = strCaption;
					opt.category = nCategory;

					// initial value must not be null
					// if so, then set to empty string
					if ( strDefaultValue != null ) 
					{
						// dataType is set only when a default is given. LoadFromNode picks its
						// read path from this type name.
						opt.dataType = strDefaultValue.GetType();
						opt.val = strDefaultValue;
					} 
					else 
					{
						opt.val = String.Empty;
					}
					opt.attributeType = eType;

					// and store it in the hashtable
					m_htAttributes.Add( strName, opt );
				}
			} 
			catch (System.Exception ex) 
			{
				IsApp.m_evtLog.WriteException( ex, 25, ik.a(324672) );
			}

			return opt;
		}


		/// <summary>
		/// Add an boolean attribute to the options collection
		/// </summary>
		/// <param name="strName">unique name</param>
		/// <param name="strCaption">user friendly name</param>
		/// <param name="nCategory">category</param>
		/// <param name="eType">type</param>
		/// <param name="bDefaultValue">default value if none is provided</param>
		/// <returns></returns>
		public OptionAttribute AddBoolAttribute(string strName, string strCaption,
			int nCategory, EAttributeType eType, bool bDefaultValue )
		{
			OptionAttribute opt = null;

			try 
			{
				// if it already exists return it
				if ( m_htAttributes.Contains( strName ) ) 
				{
					opt = (OptionAttribute)m_htAttributes[ strName ];
					return opt;
				}

				// setup the option attribute
				opt = new OptionAttribute();
				opt.attributeType = eType;
				opt.category = nCategory;
				opt.val = bDefaultValue;
				// The table holds a reference to this object, so fields set after the Add still
				// show up in the stored entry.
				m_htAttributes.Add( strName, opt );
				opt.caption = strCaption;
				opt.name = strName;
				opt.dataType = bDefaultValue.GetType();
			} 
			catch (System.Exception ex) 
			{
				IsApp.m_evtLog.WriteException( ex, 30, ik.a(324718) );
			}
			return opt;
		}


		/// <summary>
		/// Add an integer attribute to the options collection
		/// </summary>
		/// <param name="strName">unique name</param>
		/// <param name="strCaption">user friendly name</param>
		/// <param name="nCategory">category</param>
		/// <param name="eType">type</param>
		/// <param name="nDefaultValue">default value if none is provided</param>
		/// <returns></returns>
		public OptionAttribute AddIntAttribute(string strName, string strCaption,
			int nCategory, EAttributeType eType, int nDefaultValue )
		{
			OptionAttribute opt = null;

			try 
			{
				// if it already exists return it
				if ( m_htAttributes.Contains( strName ) ) 
				{
					opt = (OptionAttribute)m_htAttributes[ strName ];
					return opt;
				}

				// setup the option attribute
				opt = new OptionAttribute();
				opt.val = nDefaultValue;
				opt.dataType = nDefaultValue.GetType();
				opt.caption = strCaption;
				opt.category = nCategory;
				m_htAttributes.Add( strName, opt );
				opt.attributeType = eType;
				opt.name = strName;
			} 
			catch (System.Exception ex) 
			{
				IsApp.m_evtLog.WriteException( ex, 35, ik.a(324827) );
			}

			return opt;
		}
		#endregion

		/// <summary>
		/// Set an attribute object's value
		///  if the attribute is not found this method does nothing.
		///  If this method fails and throws an exception nothing is done.
		/// </summary>
		/// <param name="strName">unique name</param>
		/// <param name="val">new value</param>
		public void SetAttributeValue( string strName, object val )
		{
			try 
			{
				// No type check is made. Storing a value of another type changes which getter path
				// is taken later, and may make a getter fall back to its default.
				OptionAttribute opt = (OptionAttribute)m_htAttributes[ strName ];
				if ( opt != null ) 
				{
					opt.val = val;
				}
			} catch (System.Exception ex) 
			{
				IsApp.m_evtLog.WriteException( ex, 40, ik.a(324900) );
			}
		}


		/// <summary>
		/// Set an attribute object's value 
		///  if the attribute is not found and the flag to create it is set to true, then it will
		///    create it as a string attribute
		///    If this method fails and throws an exception nothing is done.
		/// </summary>
		/// <param name="attributeName">unique name</param>
		/// <param name="val">new value</param>
		/// <param name="create">flag to create if not found</param>
		public void SetAttributeValue( string attributeName, object val, bool create )
		{
			try
			{
				OptionAttribute opt = (OptionAttribute)m_htAttributes[ attributeName ];
				if ( opt == null )
				{
					// check if we can create this attribute
					if ( create == true )
					{
                        // The compare is case-insensitive. Creating the attribute follows the same
                        // name rule as CopyAttributes, so the value set here is later encrypted on
                        // save.
                        if (string.Compare(attributeName, ik.a(324928), true) == 0)
                        {
                            opt = AddPasswordAttribute(attributeName, attributeName, 0, EAttributeType.Default, IsApp.ISGUIDE, string.Empty);
                        }
                        else
                        {
                            opt = AddStringAttribute(attributeName, attributeName, 0, EAttributeType.Default, string.Empty);
                        }
					}
				}

				if ( opt != null )
				{
            		opt.val = val;
				}
			} catch (System.Exception ex) 
			{
				IsApp.m_evtLog.WriteException( ex, 40, ik.a(327377) );
			}
		}


		#region GetAttribute* methods

		/// <summary>
		/// Get attribute value - returns attribute value
		/// </summary>
		/// <param name="strName"></param>
		/// <returns></returns>
		public object GetAttributeValue( string strName )
		{
			try 
			{
				OptionAttribute opt = (OptionAttribute)m_htAttributes[ strName ];
				// Both a missing name and a null value give null. A caller cannot tell the two
				// apart.
				if ( opt != null && opt.val != null ) 
				{
					return opt.val;
				}
			} 
			catch (System.Exception ex) 
			{
				IsApp.m_evtLog.WriteInformation( ex, ik.a(327435), 45, ik.a(327441) );
			}
			return null;
		}


		/// <summary>
		/// Get attribute value - return a specified attribute value
		///  or a default value if it was not found
		/// </summary>
		/// <param name="strName">unique name</param>
		/// <param name="bDefault">default value to return if the named attribute is not found</param>
		/// <returns>attribute value or default value</returns>
		public bool GetAttributeValue( string strName, bool bDefault )
		{
			bool bRetVal = bDefault;
			try 
			{
				OptionAttribute opt = (OptionAttribute)m_htAttributes[ strName ];
				if ( opt != null && opt.val != null ) 
				{
					// A value that does not convert, such as the text "abc", is logged, and the
					// default is returned.
					bRetVal = System.Convert.ToBoolean( opt.val );
				}
			} 
			catch (System.Exception ex) 
			{
				IsApp.m_evtLog.WriteInformation( ex, ik.a(325840), 50, ik.a(325873) );
			}

			return bRetVal;
		}


		/// <summary>
		/// Get attribute value - return a specified attribute value
		///  or a default value if it was not found
		/// </summary>
		/// <param name="strName">unique name</param>
		/// <param name="nDefault">default value to return if the named attribute is not found</param>
		/// <returns>attribute value or default value</returns>
		public int GetAttributeValue(string strName, int nDefault)
		{
			int nRetVal = nDefault;
			try
			{
				OptionAttribute opt = (OptionAttribute)m_htAttributes[strName];
				if (opt != null && opt.val != null)
				{
					// The decision is made by comparing the full type name as text. Any type not
					// matched falls to a direct unboxing cast, which throws for anything but a
					// boxed int; the default is then returned.
					string val = opt.val.GetType().ToString();
					if (String.Compare(val, ik.a(325991), true) == 0)
					{
						nRetVal = int.Parse(opt.val.ToString());
					}
					else if (String.Compare(val, ik.a(326247), true) == 0)
					{
						nRetVal = System.Convert.ToInt32(opt.val);
					}
					else
					{
						nRetVal = (int)opt.val;
					}
				}
			}
			catch (System.Exception ex)
			{
				IsApp.m_evtLog.WriteInformation(ex, ik.a(326332), 55, ik.a(326394));
			}

			return nRetVal;
		}


		/// <summary>
		/// Get attribute value - return a specified attribute value
		///  or a default value if it was not found
		/// </summary>
		/// <param name="strName">unique name</param>
		/// <param name="strDefault">default value to return if the named attribute is not found</param>
		/// <returns>attribute value or default value</returns>
		public string GetAttributeValue( string strName, string strDefault )
		{
			string strRetVal = strDefault;
			try
			{
				OptionAttribute opt = (OptionAttribute)m_htAttributes[ strName ];
				if ( opt != null && opt.val != null )
				{
					// A value that is not a string makes this cast throw. The exception is logged,
					// and strDefault is returned.
					strRetVal = (string)opt.val;
				}
			} 
			catch (System.Exception ex) 
			{
				IsApp.m_evtLog.WriteInformation( ex, ik.a(326410), 60, ik.a(326437) );
			}
			// An empty stored string also yields the default. So an attribute deliberately set to
			// "" can't be read back as "" unless the default is "".
			if ( strRetVal == null || strRetVal.Length == 0 )
			{
				strRetVal = strDefault;
			}

			return strRetVal;
		}
		#endregion



		/// <summary>
		/// Gets the hashtable of attributes
		/// </summary>
		public Hashtable Attributes
		{
			// This is the live table, not a copy. Changes made through it affect this object and
			// what is saved.
			get { return m_htAttributes; }
		}

		/// <summary>
		/// Get a collection of attributes from the options
		///  filtered by the passed in category
		/// </summary>
		/// <param name="nCategory">category of attributes to return</param>
		/// <returns>all the attributes in the specified category</returns>
		public Hashtable GetAttributes( int nCategory )
		{
			// The result is a new table, but its entries are the same OptionAttribute objects.
			// Changing one changes this object's attribute.
			Hashtable opts = new Hashtable();
			try
			{
				IDictionaryEnumerator it = m_htAttributes.GetEnumerator();
				it.Reset();
				while ( it.MoveNext() )
				{
					OptionAttribute optAttrib = (OptionAttribute)it.Value;
					if ( optAttrib.category == nCategory )
					{
						// Keys are the attribute names. These already key m_htAttributes, so Add
						// cannot see a duplicate here.
						opts.Add( optAttrib.name, optAttrib );
					}
				}
			} 
			catch (System.Exception ex) 
			{
				IsApp.m_evtLog.WriteException( ex, 65, ik.a(326459) );
			}
			return opts;
		}

		/// <summary>
		/// Remove a child option object
		/// </summary>
		/// <param name="child"></param>
		public void RemoveChild( IsOptions child )
		{
			// List.Remove matches by Equals. IsOptions doesn't override Equals, so only the same
			// instance is removed.
			m_options.Remove( child );
		}

		/// <summary>
		/// this method gets a child option object
		/// </summary>
		/// <param name="strName">child name</param>
		/// <returns>the child object</returns>
		public IsOptions GetChild(string strName)
		{
			IsOptions options = null;

			try
			{
				foreach (IsOptions opt in m_options)
				{
					// The name compare is case-sensitive, and the first match wins when several
					// children share a name.
					if (string.Compare(opt.Name, strName) == 0)
					{
						options = opt;
						break;
					}
				}
			} 
			catch (System.Exception ex) 
			{
				IsApp.m_evtLog.WriteException( ex, 70, ik.a(326501) );
			}

			return options;
		}

		/// <summary>
		/// this method gets a child option object, searching for it by 
		///  checking that the child node has a non-empty value for the passed in attribute
		/// </summary>
		/// <param name="strName">child name</param>
		/// <param name="attribute">name of attribute to search on</param>
		/// <returns>the child object</returns>
		public IsOptions GetChild(string strName, string attribute)
		{
			try
			{
				foreach (IsOptions opt in m_options)
				{
					if (opt != null)
					{
						if (string.Compare(opt.Name, strName) == 0)
						{
							object attribVal = opt.GetAttributeValue(attribute);
							if (attribVal != null)
							{
								// A value whose ToString is empty counts as absent, and the search
								// moves on to the next child of that name.
								if (attribVal.ToString().Length > 0)
								{
									return opt;
								}
							}
						}
					}
				}
			} 
			catch (System.Exception ex) 
			{
				IsApp.m_evtLog.WriteException( ex, 75, ik.a(326523) );
			}

			return null;
		}


        /// <summary>
        /// this method gets a child of an option object, searching for it by 
        ///  comparing the child node's attribute value to the passed in value
        /// </summary>
        /// <param name="strName">child name</param>
        /// <param name="attribute">name of attribute to search on</param>
        /// <param name="val">attribute value to search for</param>
        /// <returns>the child object</returns>
        public IsOptions GetChild(string strName, string attribute, string val)
        {
            try
            {
                foreach (IsOptions opt in m_options)
                {
                    if (opt != null)
                    {
                        if (string.Compare(opt.Name, strName) == 0)
                        {
                            // The value compare is case-insensitive. A matching child with no such
                            // attribute is skipped, and the search moves on to the next child.
                            if (opt.GetAttributeValue(attribute) != null && string.Compare(opt.GetAttributeValue(attribute).ToString(), val, true) == 0)
                            {
                                return opt;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                IsApp.m_evtLog.WriteException(ex, 80, ik.a(320974));
            }

            return null;
        }

        /// <summary>
		/// get the child collection
		/// </summary>
		public List<IsOptions> Children
		{
			// This is the live list. Adding or removing through it bypasses AddChild and
			// RemoveChild.
			get { return m_options; }
		}

		/// <summary>
		/// Load options from the registry
		/// </summary>
		public virtual void Load()
		{
            // load from windows registry
            if (!OperatingSystem.IsWindows())
            {
                // Off Windows there is no registry, so loading does nothing and values stay as
                // they are.
                return;
            }
			try 
			{
				RegistryKey hklm = Registry.LocalMachine;
				string strKey = Path.Combine(ik.a(322713), IsApp.MANUFACTURER_NAME);
				strKey = Path.Combine(strKey, IsApp.PRODUCT_NAME);
				using RegistryKey rk = hklm.OpenSubKey(strKey);
				// If the key is missing, nothing is loaded at this level, and child objects are
				// not visited.
				if ( rk != null ) 
				{
					IDictionaryEnumerator it = m_htAttributes.GetEnumerator();
					it.Reset();
					// step though all attributes and look up their values
					while ( it.MoveNext() ) 
					{
						OptionAttribute opt = (OptionAttribute)it.Value;
						object val = IsRegistryKey.GetValue(rk, opt.name);
						if ( val != null ) 
						{
							// For encrypted attributes, the raw value is replaced below by the
							// decrypted string read again from the same value name.
							opt.val = val;
							if ( opt.encrypt ) 
							{
								string strRawVal = IsRegistryKey.GetStringValue(rk, opt.name);
								string strKey1 = opt.encryptionKey;
								if ( strKey1.Length == 0 ) 
								{
									strKey1 = IsApp.ISGUIDE;
								}
								opt.val = IsCrypt.Decrypt( strRawVal, strKey1 );
							}
						}
					}

					// now do the sub items
					foreach ( IsOptions opt in m_options ) 
					{
						// recurse:
						opt.Load();
					}
				}
			} 
			catch (Exception ex) 
			{
				IsApp.m_evtLog.WriteException( ex, 85, ik.a(322734) );
				// Registry load failures reach the caller, as Save() failures do.
				throw;
			}
		}


		/// <summary>
		/// Save a single registry-stored option to the registry
		/// </summary>
		public virtual bool Save(string strAttribute)
		{
			bool saved = true;
            // save to windows registry
            if (!OperatingSystem.IsWindows())
            {
                // On non-Windows platforms this returns false. Inside the try, false comes only
                // from an exception: a missing key or attribute still returns true.
                return false;
            }

            try 
			{
				RegistryKey hklm = Registry.LocalMachine;
				string strKey = Path.Combine( ik.a(322750), IsApp.MANUFACTURER_NAME );
				strKey = Path.Combine( strKey, IsApp.PRODUCT_NAME );
				using RegistryKey rk = hklm.OpenSubKey( strKey, true );
				if ( rk != null ) 
				{
					// Attribute type is not checked here, so a non-Default attribute can be
					// written by name.
					OptionAttribute opt = (OptionAttribute)m_htAttributes[ strAttribute ];
					if ( opt != null ) 
					{
						if ( opt.encrypt ) 
						{

							string strKey1 = opt.encryptionKey;
							if ( strKey1.Length == 0 ) 
							{
								strKey1 = IsApp.ISGUIDE;
							}
							// An encrypted attribute must hold a string, or the cast throws and
							// false is returned.
							string strValue = IsCrypt.Encrypt( (string)opt.val, strKey1 );
							IsRegistryKey.SetValue( rk, opt.name, strValue );
						} 
						else 
						{
							IsRegistryKey.SetValue( rk, opt.name, opt.val );
						}
					}
				}
			} 
			catch (Exception ex) 
			{
				IsApp.m_evtLog.WriteException( ex, 90, ik.a(322765) );
				saved = false;
			}

			return saved;
		}

		/// <summary>
		/// Save options that are registry-stored to the registry
		/// </summary>
		public virtual void Save()
		{
            // save to windows registry
            if (!OperatingSystem.IsWindows())
            {
                return;
            }
			try 
			{
				RegistryKey hklm = Registry.LocalMachine;
				string strKey = Path.Combine( ik.a(322885), IsApp.MANUFACTURER_NAME );
				strKey = Path.Combine( strKey, IsApp.PRODUCT_NAME );
				using RegistryKey rk = hklm.OpenSubKey( strKey, true );
				if ( rk != null ) 
				{
					IDictionaryEnumerator it = m_htAttributes.GetEnumerator();
					it.Reset();
					// step though all attributes and set their values
					while ( it.MoveNext() ) 
					{
						OptionAttribute opt = (OptionAttribute)it.Value;
						// don't write non-Default attributes into the registry
						if ( opt.attributeType == EAttributeType.Default ) 
						{
							if ( opt.encrypt ) 
							{
								string strValue = IsCrypt.Encrypt( (string)opt.val, opt.encryptionKey.Length == 0 ? IsApp.ISGUIDE : opt.encryptionKey );
								IsRegistryKey.SetValue( rk, opt.name, strValue );
							} 
							else 
							{
								IsRegistryKey.SetValue( rk, opt.name, opt.val );
							}
						}
					}

					// now do the sub items
					foreach ( IsOptions opt in m_options ) 
					{
						// recurse:
						opt.Save();
					}
				}
			} 
			catch (Exception ex) 
			{
				// Failures are logged and rethrown, and the save ends early. Attributes and children
				// after the failing one are not written.
				IsApp.m_evtLog.WriteException( ex, 95, ik.a(319399) );
				throw;
			}
		}


		/// <summary>
		/// This method loads the options from an XML based file
		/// </summary>
		public virtual bool LoadFromFile( string strFileName )
		{
			bool loaded = false;
			try 
			{
				IsApp.m_evtLog.WriteInformation( ik.a(313467) + strFileName, 125, ik.a(314055) );

				// FileShare.ReadWrite lets the file be opened while another process holds it open
				// for writing.
				using ( FileStream fs = new FileStream( strFileName, FileMode.Open, 
					FileAccess.Read, FileShare.ReadWrite ) ) 
				{

					XmlDocument doc = new XmlDocument();
					doc.Load( fs );
					XmlNode xmlNode = IsXmlUtils.SelectSingleNode( doc, doc, ik.a(314232), false );


					// A document without the expected root returns false without throwing. Parse
					// and IO errors are rethrown after logging.
					if ( xmlNode != null )  
					{
						LoadFromNode( doc, xmlNode );
						loaded = true;
					}
				}
			} 
			catch (Exception ex) 
			{
                IsApp.m_evtLog.WriteException(ex, string.Format(ik.a(314300), strFileName), 100, ik.a(314055));
                throw ex;
			}
			finally 
			{
				// This runs on success, on a missing root and on failure alike.
				IsApp.m_evtLog.WriteInformation( ik.a(314307) + strFileName, 125, ik.a(314055) );
			}
			return loaded;
		}


		/// <summary>
		/// Load the data from the passed in xml node into this options object
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="xmlNode"></param>
		public virtual void LoadFromNode( XmlDocument doc, XmlNode xmlNode )
		{
			OptionAttribute opt;
			string val;

			try 
			{
				// get a hashtable of attributes for this options object
				IDictionaryEnumerator it = Attributes.GetEnumerator();
				it.Reset();
				while ( it.MoveNext() ) 
				{
					opt = (OptionAttribute)it.Value;

                    // get the attribute type
                    string strType = opt.dataType.ToString();
                    if (strType == ik.a(308279))
                    {
                        // get the attribute value
                        val = IsXmlUtils.GetStringAttribute(xmlNode, opt.name, string.Empty);
                        // An empty or missing XML string keeps the current value, so defaults
                        // survive a file that leaves them out. Only a null value is replaced with
                        // an empty string.
                        if (val.Length > 0)
                        {
                            opt.val = val;
                            if (opt.encrypt)
                            {
                                string strKey = opt.encryptionKey;
                                // An empty per-attribute key falls back to IsApp.ISGUIDE, the same
                                // rule that Load and Save(string) use.
                                if (strKey.Length == 0)
                                {
                                    strKey = IsApp.ISGUIDE;
                                }
                                opt.val = IsCrypt.Decrypt(opt.val.ToString(), strKey);
                            }
                        }
                        else if (opt.val == null)
                        {
                            opt.val = string.Empty;
                        }
                    }
                    else if (strType == ik.a(305012))
                    {
                        // Like strings, a missing int attribute keeps the current value.
                        opt.val = IsXmlUtils.GetInt32Attribute(xmlNode, opt.name, GetAttributeValue(opt.name, 0));
                    }
                    else if (strType == ik.a(305055))
                    {
                        // A missing bool attribute keeps the current value.
                        opt.val = IsXmlUtils.GetBoolAttribute(xmlNode, opt.name, GetAttributeValue(opt.name, false));
                    }
				}

				// now load up the child nodes
				foreach ( XmlNode node in xmlNode.ChildNodes ) 
				{
					if ( node.NodeType != XmlNodeType.Element )
						continue;

					IsOptions options = null;

                    // see if there is a name attribute - this could be an option object!
                    string strOptionsName = IsXmlUtils.GetStringAttribute(node, ik.a(305074), string.Empty);
                    // A child with this element name whose name attribute has a non-empty value
                    // sends the lookup to a second GetChild call. Otherwise the first child with
                    // the element name is reused. When neither finds one, a new child is created
                    // below.
                    options = GetChild(node.Name, ik.a(305074));
                    if (options == null)
                    {
                        options = GetChild(node.Name);
                    }
                    else
                    {
                        options = GetChild(node.Name, ik.a(305074), strOptionsName);
                    }

                    if (options == null)
                    {
                        // LoadFromNode only fills attributes that are already registered. So a new
                        // child first gets one string attribute for each XML attribute, and only
                        // then is loaded from the node.
                        options = AddChild(node.Name, node.Name);
                        if (options != null)
                        {
                            options.CopyAttributes(node);
                            // store this attribute in the options object
                            options.AddStringAttribute(ik.a(305074), ik.a(305074), 0, EAttributeType.Default, strOptionsName);
                        }
                    }

					// This recurses into the child, so nesting to any depth in the file is matched
					// by nested IsOptions children.
					options.LoadFromNode( doc, node );
				}
			} 
			catch (Exception ex) 
			{
				IsApp.m_evtLog.WriteException( ex );
			}
		}


		/// <summary>
		/// This method saves changed to an XML based file
		///  NOTE: this is an on-demand save to xml
		/// </summary>
		/// <returns></returns>
		public virtual bool SaveToFile( string strFileName )
		{
			bool bRetVal = false;
			XmlTextWriter writer = null;
			try 
			{
				IsApp.m_evtLog.WriteInformation( ik.a(303194) + strFileName, 130, ik.a(303205) );
				// An existing file is overwritten from the start.
				writer = new XmlTextWriter( strFileName, System.Text.Encoding.UTF8 );
				writer.Formatting = Formatting.Indented;
				writer.Indentation = 4;
				writer.WriteProcessingInstruction( ik.a(303375), ik.a(306638) );
				writer.WriteStartElement( ik.a(303227) );
				SaveToWriter( writer );
				writer.WriteEndElement();
				// This is true once the writer calls return. SaveToWriter logs its own errors
				// instead of throwing, so a true result can still hide skipped attributes or
				// children.
				bRetVal = true;
			} 
			catch (Exception ex) 
			{
				IsApp.m_evtLog.WriteException( ex, ik.a(306641) + strFileName, 140, ik.a(303205) );
			}
			finally 
			{
				// Flush and Close run even after a failure, so a partly written file can be left
				// behind.
				if ( writer != null ) 
				{
					writer.Flush();
					writer.Close();
				}
				IsApp.m_evtLog.WriteInformation( ik.a(306676) + strFileName, 135, ik.a(303205) );
			}

			return bRetVal;
		}


		/// <summary>
		/// Save attributes to a text writer
		/// </summary>
		/// <param name="xwriter"></param>
		public virtual void SaveToWriter( XmlTextWriter xwriter )
		{
			string val;

			try 
			{
				// get hashtable enumerator
				IDictionaryEnumerator it = m_htAttributes.GetEnumerator();
				it.Reset();
				// step thru all options

				while ( it.MoveNext() ) 
				{
					// create a string for the value
					OptionAttribute opt = (OptionAttribute)it.Value;
					// Each attribute has its own try, so one bad value is logged and the rest are
					// still written.
					try 
					{
						// only save default attributes to xml
						if ( opt.attributeType == EAttributeType.Default ) 
						{
							// Null values are left out of the file. LoadFromNode then keeps the
							// current value for that name.
							if ( opt.val != null ) 
							{
								if ( opt.encrypt ) 
								{
									// An encrypted attribute must hold a string, or the cast
									// throws and only that attribute is skipped.
									val = IsCrypt.Encrypt( (string)opt.val, opt.encryptionKey.Length == 0 ? IsApp.ISGUIDE : opt.encryptionKey );
								} 
								else 
								{
									val = opt.val.ToString();
								}

								// write out attribute
								xwriter.WriteAttributeString( opt.name, val );
							}
						}
					} 
					catch (Exception ex) 
					{
						IsApp.m_evtLog.WriteException( ex, string.Format( ik.a(306713), opt.name ), 105, ik.a(306799) );
					}
				}
				// step thru 
				foreach ( IsOptions child in m_options ) 
				{
					// save child options
					try 
					{
						// The child's Name becomes the element name, so it must be a valid XML
						// name. An invalid one is logged, and that child is skipped.
						xwriter.WriteStartElement( child.Name );
						// auto-saves attributes of child links:
						child.SaveToWriter( xwriter );
						xwriter.WriteEndElement();
					} 
					catch (Exception ex) 
					{
						IsApp.m_evtLog.WriteException( ex, 110, ik.a(306799) );
					}
				}
			} 
			catch (Exception ex) 
			{
				IsApp.m_evtLog.WriteException( ex, 115, ik.a(306799) );
			}
		}

		#region public properties

		/// <summary>
		/// Get the caption of this options object
		/// </summary>
		public string Caption
		{
			get { return m_strCaption; }
		}

		/// <summary>
		/// Get the name of this options object
		/// </summary>
		public string Name
		{
			get { return m_strName; }
		}
		#endregion
	}
}
