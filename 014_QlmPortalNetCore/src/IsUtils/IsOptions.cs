/*
 * Keeps a tree of option nodes, each with a name, a caption, a Hashtable of OptionAttribute
 * entries keyed by attribute name, and a list of child nodes. Attributes are declared with typed
 * defaults through the Add*Attribute methods, read with GetAttributeValue overloads that fall back
 * to a caller default, and changed with SetAttributeValue. The tree is persisted either to one
 * Windows registry key under HKLM\SOFTWARE\<manufacturer>\<product> or to nested XML elements
 * whose attributes carry the values; encrypted attributes pass through IsCrypt on the way out and
 * back. Registry loading fills only attributes already declared, while XML loading can create
 * children and attributes from unknown elements. Failures are logged to IsApp.m_evtLog and mostly
 * swallowed; Load and LoadFromFile rethrow.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Microsoft.Win32;

#endregion

namespace IsUtils
{
	public class IsOptions
	{
		#region Constructors (1) 

		/// <summary>
		/// Name and caption stay empty on nodes made here, since only AddChild sets them and
		/// neither property has a setter.
		/// </summary>
		public IsOptions ()
		{
			m_hash = new Hashtable();
			m_children = new List <IsOptions>();
		}

		#endregion Constructors 

		#region Private Fields (3) 

		private const string c_ModuleName = "IsOptions";
		/// <summary>
		/// Maps attribute name to OptionAttribute with the default comparer, so names are
		/// case-sensitive; indexing a missing name yields null instead of throwing, which every
		/// getter relies on.
		/// </summary>
		private Hashtable		m_hash;
		private List <IsOptions> m_children;
		private string		m_name = string.Empty;
		private string		m_caption = string.Empty;
		/// <summary>
		/// Node-level category, changed only through Category; it is separate from the integer
		/// category on each attribute that GetAttributes filters by.
		/// </summary>
		private EOptionCategory m_category = EOptionCategory.fsUndefined;

		#endregion Private Fields 

		#region Public Methods (39) 

		/// <summary>
		/// Duplicate names are not checked, and the single-name GetChild returns only the first
		/// match. The result is null only when construction or the add throws.
		/// </summary>
		public IsOptions AddChild(string name, string caption)
		{
            IsOptions option = null;

            try
            {
			    option = new IsOptions();
			    option.m_name = name;
			    option.m_caption = caption;
			    m_children.Add(option);
            }
            catch (Exception ex)
            {
                IsApp.m_evtLog.WriteException(ex, 0, "IsOptions");
            }

			return option;
		}

		/// <summary>
		/// If the name already exists, AddStringAttribute hands back the existing entry, and this
		/// method then turns it into an encrypted attribute with the given key.
		/// </summary>
		public OptionAttribute AddPasswordAttribute(string strName, string strCaption, int nCategory, EAttributeType eType, string strEncryptionKey, string strDefaultValue)
		{
			OptionAttribute op = AddStringAttribute(strName, strCaption, nCategory, eType, strDefaultValue);
			
			op.encryptionKey = strEncryptionKey;
			if (op != null)
			{
				op.encrypt = true;
			}

			return op;
		}

		/// <summary>
		/// An existing name returns the stored entry untouched: the new caption, category, type and
		/// default are all ignored.
		/// </summary>
		public OptionAttribute AddStringAttribute(string strName, string strCaption, int nCategory, EAttributeType eType, string strDefaultValue)
		{
			OptionAttribute option = null;
			
			try
			{
				if (m_hash.Contains(strName))
				{
					option = (OptionAttribute)m_hash[strName];
				}
				else
				{
					option = new OptionAttribute();
					option.name = strName;
					option.caption = strCaption;
					option.category = nCategory;
					// A null default is stored as an empty string of type string; dataType later
					// chooses the branch LoadFromNode uses to read the XML.
					if (strDefaultValue != null)
					{
						option.dataType = strDefaultValue.GetType();
						option.val = strDefaultValue;
					}
					else
					{
						option.dataType = typeof(string);
						option.val = string.Empty;
					}
					option.attributeType = eType;
					m_hash.Add(strName, option);
				}
			}
			catch (Exception ex)
			{
				IsApp.m_evtLog.WriteException(ex, 0, "IsOptions");
			}

			return option;
		}

		/// <summary>
		/// Same find-or-create rule as AddStringAttribute; dataType becomes System.Boolean, which
		/// makes LoadFromNode read it with GetBoolAttribute.
		/// </summary>
		public OptionAttribute AddBoolAttribute(string strName, string strCaption, int nCategory, EAttributeType eType, bool bDefaultValue)
		{
			OptionAttribute option = null;
			
			try
			{
				if (m_hash.Contains(strName))
				{
					option = (OptionAttribute)m_hash[strName];
				}
				else
				{
					option = new OptionAttribute();
					option.name = strName;
					option.caption = strCaption;
					option.val = bDefaultValue;
					option.category = nCategory;
					option.attributeType = eType;
					m_hash.Add(strName, option);
					option.dataType = bDefaultValue.GetType();
				}
			}
			catch (Exception ex)
			{
				IsApp.m_evtLog.WriteException(ex, 0, "IsOptions");
			}

			return option;
		}

		/// <summary>
		/// Same find-or-create rule; dataType becomes System.Int32, so LoadFromNode reads it with
		/// GetInt32Attribute.
		/// </summary>
		public OptionAttribute AddIntAttribute(string strName, string strCaption, int nCategory, EAttributeType eType, int nDefaultValue)
		{
			OptionAttribute option = null;
			
			try
			{
				if (m_hash.Contains(strName))
				{
					option = (OptionAttribute)m_hash[strName];
				}
				else
				{
					option = new OptionAttribute();
					option.name = strName;
					option.caption = strCaption;
					option.val = nDefaultValue;
					option.category = nCategory;
					option.attributeType = eType;
					m_hash.Add(strName, option);
					option.dataType = nDefaultValue.GetType();
				}
			}
			catch (Exception ex)
			{
				IsApp.m_evtLog.WriteException(ex, 0, "IsOptions");
			}

			return option;
		}

		/// <summary>
		/// Returns the raw stored object, or null when the name is unknown or its value is null; a
		/// null name makes the Hashtable indexer throw, which is logged as information.
		/// </summary>
		public object GetAttributeValue(string strName)
		{
			try
			{
				OptionAttribute option = (OptionAttribute)m_hash[strName];
				if (option != null && option.val != null)
				{
					return option.val;
				}
			}
			catch (Exception ex)
			{
				IsApp.m_evtLog.WriteInformation(ex, "GetAttributeValue", 0, "IsOptions");
			}

			return null;
		}

		public bool GetAttributeValue(string strName, bool bDefault)
		{
			bool bRetVal = bDefault;
			
			try
			{
				OptionAttribute option = (OptionAttribute)m_hash[strName];
				if (option != null && option.val != null)
				{
					// Handles boxed bools, numbers (non-zero is true) and strings such as "True";
					// a string like "1" throws FormatException and the default is kept.
					bRetVal = Convert.ToBoolean(option.val);
				}
			}
			catch (Exception ex)
			{
				IsApp.m_evtLog.WriteInformation(ex, "GetAttributeValue", 0, "IsOptions");
			}
			return bRetVal;
		}

		public int GetAttributeValue(string strName, int nDefault)
		{
			int				 nRetVal = nDefault;
			
			try
			{
				OptionAttribute option = (OptionAttribute)m_hash[strName];
				if (option != null && option.val != null)
				{
					// Dispatch on the runtime type: "42" parses to 42, a bool becomes 1 or 0, and
					// any other value is unboxed as int, so a boxed long throws and leaves
					// nDefault.
					string strDataType = option.val.GetType().ToString();
					if (0 == string.Compare(strDataType, "System.String", true))
					{
						nRetVal = int.Parse(option.val.ToString());
					}
					else if (0 == string.Compare(strDataType, "System.Boolean", true))
					{
						nRetVal = Convert.ToInt32(option.val);
					}
					else
					{
                        nRetVal = (int)option.val;
					}
				}
			}
			catch (Exception ex)
			{
				IsApp.m_evtLog.WriteInformation(ex, "GetAttributeValue", 0, "IsOptions");
			}
			return nRetVal;
		}

		public string GetAttributeValue(string strName, string strDefault)
		{
			string			    sRetVal = strDefault;
			
			try
			{
				OptionAttribute option = (OptionAttribute)m_hash[strName];
				if (option != null && option.val != null)
				{
					// The cast throws for non-string values such as a boxed int, in which case the
					// default is returned after logging.
					sRetVal = (string)option.val;
				}
			}
			catch (Exception ex)
			{
				IsApp.m_evtLog.WriteInformation(ex, "GetAttributeValue", 0, "IsOptions");
			}

			// An empty stored string is also replaced by the default, so "" cannot be told apart
			// from a missing attribute.
			if (sRetVal == null || sRetVal.Length == 0)
			{
				sRetVal = strDefault;
			}

			return sRetVal;
		}		

		/// <summary>
		/// Set the value of an existing attribute.
		/// </summary>
		/// <param name="strName">Name of attribute.</param>
		/// <param name="val">Attribute value.</param>
		public void SetAttributeValue(string strName, object val)
		{
			try
			{
				OptionAttribute option = (OptionAttribute)m_hash[strName];
				// Unknown names are silently ignored, and no check is made against dataType, so a
				// string "5" on an int attribute is later parsed by the int getter.
				if (option != null)
					option.val = val;
			}
			catch (Exception ex)
			{
				IsApp.m_evtLog.WriteException(ex, 0, "IsOptions");
			}
		}

		/// <summary>
		/// Set attribute value.
		/// </summary>
		/// <param name="attributeName">Attribute name.</param>
		/// <param name="val">Attribute value.</param>
		/// <param name="create">
		/// If true and there is no attribute corresponding to the specified attribute name, a new attribute will be created.</param>
		public void SetAttributeValue(string attributeName, object val, bool create)
		{
			try
			{
				OptionAttribute option = (OptionAttribute)m_hash[attributeName];
				if (option == null)
                {
                    if (create)
					{
						// An attribute whose name equals this fixed identifier, compared
						// case-insensitively, is created as an encrypted attribute keyed with
						// IsApp.ISGUIDE; any other name becomes a plain client string attribute.
						if (0 == string.Compare(attributeName, "e4c43da8-4251-48fd-819d-6d7a6639f568", true))
						{
							option = AddPasswordAttribute(attributeName, attributeName, 
								0, EAttributeType.fsClient, IsApp.ISGUIDE, string.Empty);
						}
						else
						{
            				option = AddStringAttribute(attributeName, attributeName, 
								0, EAttributeType.fsClient, string.Empty);
						}
					}
				}

				// A newly created attribute keeps dataType string even when val is of another
				// type, so LoadFromNode treats it as a string.
				if (option != null)
					option.val = val;
			}
			catch (Exception ex)
			{
				IsApp.m_evtLog.WriteException(ex, 0, "IsOptions");
			}
		}

		/// <summary>
		/// Returns the live table, so edits through it change this node directly.
		/// </summary>
		public Hashtable Attributes { get { return m_hash; } }

		/// <summary>
		/// Builds a new table keyed by option.name holding the same OptionAttribute objects whose
		/// integer category equals nCategory; it is empty when none match.
		/// </summary>
		public Hashtable GetAttributes(int nCategory)
		{
			Hashtable ht = new Hashtable();

			try
			{
				IDictionaryEnumerator ide = m_hash.GetEnumerator();
				ide.Reset();
				while (ide.MoveNext())
				{
					OptionAttribute option = (OptionAttribute)ide.Value;

					if (option.category == nCategory)
						ht.Add(option.name, option);
				}
			}
			catch (Exception ex)
			{
				IsApp.m_evtLog.WriteException(ex, 0, "IsOptions");
			}

			return ht;
		}

		public void RemoveChild(IsOptions child)
		{
			// Removes the first matching entry; nothing happens if the child is not in the list.
			m_children.Remove(child);
		}

		/// <summary>
		/// Names are compared with culture-sensitive, case-sensitive string.Compare; the first
		/// match wins, or null when none exists.
		/// </summary>
		public IsOptions GetChild(string strName)
		{
			// Don't create a child if it does not exist
			IsOptions rchild = null;

			try
			{
				foreach (IsOptions child in m_children)
				{
					if (0 == string.Compare(child.Name, strName))
					{
						rchild = child;
						break;
					}
				}
			}
			catch (Exception exc)
			{
				IsApp.m_evtLog.WriteException(exc, 0, "IsOptions");
			}

			return rchild;
		}


		/// <summary>
		/// Returns the first same-named child whose attribute value is non-null and has a non-empty
		/// ToString; children lacking the attribute are skipped.
		/// </summary>
		public IsOptions GetChild(string strName, string attribute)
		{
			// Don't create a child if it does not exist
			try
			{
				foreach (IsOptions child in m_children)
				{
					if (child != null && (0 == string.Compare(child.Name, strName)))
					{
						object objAttr = child.GetAttributeValue(attribute);
						if (objAttr != null && objAttr.ToString().Length > 0)
						{
							return child;
						}
					}
				}
			}
			catch (Exception exc)
			{
				IsApp.m_evtLog.WriteException(exc, 0, "IsOptions");
			}

			return null;
		}

		/// <summary>
		/// The name must match case-sensitively while the value is compared case-insensitively, so
		/// val "Main" matches a stored "main".
		/// </summary>
		public IsOptions GetChild(string strName, string attribute, string val)
		{
			try
			{
				foreach (IsOptions child in m_children)
				{
					if (child != null && (0 == string.Compare(child.Name, strName)))
					{
						object objVal = child.GetAttributeValue(attribute);
						if (objVal != null && 0 == string.Compare(objVal.ToString(), val, true))
						{
							return child;
						}
					}
				}
			}
			catch (Exception exc)
			{
				IsApp.m_evtLog.WriteException(exc, 0, "IsOptions");
			}

			return null;
		}

		public List <IsOptions> Children { get { return m_children; } }

		public EOptionCategory Category { get { return m_category; } set { m_category = value; } }

		public string Caption { get { return m_caption; } }
		public string Name { get { return m_name; } }

		/// <summary>
		/// Only declares one string attribute per XML attribute, with an empty default;
		/// LoadFromNode fills the values afterwards. An attribute named PASSWORD_ATTRIBUTE, in any
		/// case, is declared as encrypted.
		/// </summary>
		private void ChildAttributesToAttributes(XmlNode node)
		{
			foreach (XmlAttribute attr in node.Attributes)
			{
				if (0 != string.Compare(attr.Name, Constants.PASSWORD_ATTRIBUTE, true))
				{
					AddStringAttribute(attr.Name, attr.Name, 0, EAttributeType.fsClient, string.Empty);
				}
				else
				{
					AddPasswordAttribute(attr.Name, attr.Name, 0, EAttributeType.fsClient, IsApp.ISGUIDE, string.Empty);
				}
			}
		}
		#endregion Public Methods 

		#region Public Methods (4)

		/// <summary>
		/// Load the plugin options from our reg key.
		/// </summary>
		public virtual void Load()
		{
            // Registry access is Windows-only; elsewhere every attribute keeps its current value.
            if (!OperatingSystem.IsWindows()) return;

            try
			{
				RegistryKey manroot = Registry.LocalMachine;
				// Path.Combine joins with a backslash on Windows, giving
				// SOFTWARE\<manufacturer>\<product>.
				string strKey = System.IO.Path.Combine(@"SOFTWARE\", IsApp.MANUFACTURER_NAME);
				strKey = System.IO.Path.Combine(strKey, IsApp.PRODUCT_NAME);
				using RegistryKey roots = manroot.OpenSubKey(strKey);

				// When the key is absent nothing is read, children included.
				if (roots != null)
				{
					IDictionaryEnumerator ide = m_hash.GetEnumerator();

					ide.Reset();

					while (ide.MoveNext())
					{
						OptionAttribute option = (OptionAttribute)ide.Value;

						object val = IsRegistryKey.GetValue(roots, option.name);

						if (val != null)
						{
							// For encrypted attributes the raw value is replaced by the decrypted
							// string, using the attribute's key or IsApp.ISGUIDE when that key is
							// empty.
							option.val = val;

							if (option.encrypt)
							{
								string strVal = IsRegistryKey.GetStringValue(roots, option.name);
								string strEncryptionKey = option.encryptionKey;
								if (strEncryptionKey.Length == 0)
								{
                                    strEncryptionKey = IsApp.ISGUIDE;
								}

								option.val = IsCrypt.Decrypt(strVal, strEncryptionKey);
							}
						}
					}
					// Each child opens the same key rather than a subkey, so attribute names
					// across the whole tree share one set of registry values.
					foreach (IsOptions child in m_children)
					{
						child.Load();
					}
				}
			}
			catch (Exception exc)
			{
				IsApp.m_evtLog.WriteException(exc, 0, "IsOptions");
				// Rethrown after logging, so callers see registry or decryption failures.
				throw exc;
			}

		}

		/// <summary>
		/// Save the plugin options to our reg key.
		/// </summary>
		public virtual bool Save(string strAttribute)
		{
			// Writes a single attribute and no children, whatever its attributeType; the result is
			// true even when the key or attribute is missing, and false off Windows or on an
			// exception.
			bool retVal = true;
            if (!OperatingSystem.IsWindows()) return false;

			try
			{
				RegistryKey manroot = Registry.LocalMachine;
				string strKey = System.IO.Path.Combine(@"SOFTWARE\", IsApp.MANUFACTURER_NAME);
				strKey = System.IO.Path.Combine(strKey, IsApp.PRODUCT_NAME);
				using RegistryKey roots = manroot.OpenSubKey(strKey, true);
				if (roots != null)
				{
					OptionAttribute option = (OptionAttribute)m_hash[strAttribute];

					if (option != null)
					{
						if (option.encrypt)
						{
							string strEncryptionKey = option.encryptionKey;
							if (strEncryptionKey.Length == 0)
							{
								strEncryptionKey = IsApp.ISGUIDE;
							}
							// Encryption needs a string value; any other type throws at the cast
							// and makes the method return false.
							string sNewvalue = IsCrypt.Encrypt((string)option.val, strEncryptionKey);

							IsRegistryKey.SetValue(roots, option.name, sNewvalue);
						}
						else
						{
							IsRegistryKey.SetValue(roots, option.name, option.val);
						}
					}
				}
			}
			catch (Exception exc)
			{
				IsApp.m_evtLog.WriteException(exc, 0, "IsOptions");

				retVal = false;
			}

			return retVal;
		}

		/// <summary>
		/// Save the plugin options to our reg key.
		/// </summary>
		public virtual void Save()
		{
            // Unlike Save(string), this writes only fsClient attributes, recurses into children
            // writing into the same key, and reports errors only to the log.
            if (!OperatingSystem.IsWindows()) return;
            try
			{
				RegistryKey manroot = Registry.LocalMachine;
				string strKey = System.IO.Path.Combine(@"SOFTWARE\", IsApp.MANUFACTURER_NAME);
				strKey = System.IO.Path.Combine(strKey, IsApp.PRODUCT_NAME);
				using RegistryKey roots = manroot.OpenSubKey(strKey, true);
				if (roots != null)
				{
					IDictionaryEnumerator ide = m_hash.GetEnumerator();

					ide.Reset();

					while (ide.MoveNext())
					{
						OptionAttribute option = (OptionAttribute)ide.Value;
						if ((int)option.attributeType == (int)EAttributeType.fsClient)
						{
							if (option.encrypt)
							{
								string strEncryptionKey = option.encryptionKey;
								if (strEncryptionKey.Length == 0)
								{
									strEncryptionKey = IsApp.ISGUIDE;
								}
								string sNewvalue = IsCrypt.Encrypt((string)option.val, strEncryptionKey);

								IsRegistryKey.SetValue(roots, option.name, sNewvalue);
							}
							else
							{
								IsRegistryKey.SetValue(roots, option.name, option.val);
							}
						}
					}
					foreach (IsOptions child in m_children)
					{
						child.Save();
					}
				}
			}
			catch (Exception exc)
			{
				IsApp.m_evtLog.WriteException(exc, 0, "IsOptions");
			}
		}

		/// <summary>
		/// Load the options from an XML file.
		/// </summary>
		public virtual bool LoadFromFile(string strFileName)
		{
			// Returns true on success; failures are logged and rethrown, so false is never
			// returned.
			bool	retVal = false;

			try
			{
				IsApp.m_evtLog.WriteInformation("Loading options from " + strFileName, 125, "IsOptions");

				// FileShare.ReadWrite lets other processes keep the file open for writing while it
				// is read.
				using (FileStream fs = new FileStream(strFileName,
                    System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
				{
                    var doc = new XmlDocument();

					doc.Load(fs);
					
                    // The document's root must be an options element, whose attributes and
                    // children map onto this node.
                    XmlNode xmlRoot = IsXmlUtils.SelectSingleNode(doc, doc, @"options", false);

					LoadFromNode(doc, xmlRoot);

					retVal = true;
				}
			}
			catch (Exception exc)
			{
                string strMessage = string.Format("An error occured while loading options from file {0}.", strFileName);
                
                IsApp.m_evtLog.WriteException(exc, strMessage, 0, "IsOptions");
                throw exc;
			}
            finally
			{
				IsApp.m_evtLog.WriteInformation("Finished loading options from " + strFileName, 125, "IsOptions");
			}

			return retVal;
		}

		/// <summary>
		/// Declared attributes are read by dataType: strings are overwritten only when the XML
		/// value is non-empty, while ints and bools are always overwritten, so an int default of 30
		/// becomes 0 when the XML lacks that attribute.
		/// </summary>
		public virtual void LoadFromNode(XmlDocument doc, XmlNode xmlNode)
		{
			try
			{
				var hashEnum = Attributes.GetEnumerator();
                hashEnum.Reset();

				while (hashEnum.MoveNext())
				{
					OptionAttribute aOption = (OptionAttribute)hashEnum.Value;
					var strTypeName = aOption.dataType.ToString();

					if (strTypeName == "System.String")
					{
						string value = IsXmlUtils.GetStringAttribute(xmlNode, aOption.name, "");

						if (value.Length > 0)
						{
							aOption.val = value;
							
							if (aOption.encrypt)
							{
								var strEncryptionKey = aOption.encryptionKey;
								
								if (strEncryptionKey.Length == 0)
								{
                                    strEncryptionKey = IsApp.ISGUIDE;
								}

								// Values read from XML are decrypted in place with the attribute's
								// key, or IsApp.ISGUIDE when that key is empty.
								aOption.val = IsCrypt.Decrypt(aOption.val.ToString(), strEncryptionKey);
							}
						}
						else
						{
							if (aOption.val == null)
							{
								aOption.val = string.Empty;
							}
						}
						continue;
					}

					if (strTypeName == "System.Int32")
					{
						aOption.val = IsXmlUtils.GetInt32Attribute(xmlNode, aOption.name, 0);

						continue;
					}

					if (strTypeName == "System.Boolean")
					{
						aOption.val = IsXmlUtils.GetBoolAttribute(xmlNode, aOption.name, false);
						continue;
					}
				}

				// Each element is paired with a child: if some same-named child has a non-empty
				// PARENT_ATTR, the one whose value matches the element's PARENT_ATTR
				// case-insensitively is used; otherwise the first same-named child is used.
				var xnChildren = xmlNode.ChildNodes.GetEnumerator();

				while (xnChildren.MoveNext())
				{
					XmlNode child = (XmlNode)xnChildren.Current;

					string str = IsXmlUtils.GetStringAttribute(child, Constants.PARENT_ATTR, string.Empty);
					IsOptions cChild = GetChild(child.Name, Constants.PARENT_ATTR);

					if (cChild == null)
						cChild = GetChild(child.Name);
					else
						cChild = GetChild(child.Name, Constants.PARENT_ATTR, str);

					// For <db parent="a"> with no child db having parent "a", a new child is
					// created, its attributes are declared from the element, and PARENT_ATTR is
					// set to "a" so a later load pairs it again.
					if (cChild == null)
					{
						// Attempt to add it
						cChild = AddChild(child.Name, child.Name);

						if (cChild != null)
						{
							cChild.ChildAttributesToAttributes(child); 
							cChild.AddStringAttribute(Constants.PARENT_ATTR, Constants.PARENT_ATTR, 0, EAttributeType.fsClient, str);
						}
					}

					// Recursion fills the child's attributes and its own nested elements from this
					// element.
					cChild.LoadFromNode(doc, child);
				}
			}
			catch (Exception exc)
			{
				IsApp.m_evtLog.WriteException(exc);
			}
		}
		
		/// <summary>
		/// Save the options to an XML file.
		/// </summary>
		public virtual bool SaveToFile(string strFileName)
		{
			// Writes the declaration, an options root holding this node's attributes, and the
			// children as nested elements; on error it returns false after logging, with the
			// writer still flushed and closed in finally.
			bool	retVal = false;
			XmlTextWriter xwriter = null;
			
			try
			{
				IsApp.m_evtLog.WriteInformation("Saving options to " + strFileName, 801, "IsOptions");

				xwriter = new XmlTextWriter(strFileName, System.Text.Encoding.UTF8);
				xwriter.Formatting = Formatting.Indented;
				xwriter.Indentation = 2;

				xwriter.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
				
				xwriter.WriteStartElement("options");
				SaveToWriter(xwriter);
				xwriter.WriteEndElement();
				
				retVal = true;
			}
			catch (Exception exc)
			{
				IsApp.m_evtLog.WriteException(exc, "An error occured while saving options to file " + strFileName, 800, "IsOptions");
			}
			finally
			{
				if (xwriter != null)
				{
					xwriter.Flush();
					xwriter.Close();
				}
				IsApp.m_evtLog.WriteInformation("Saving options to " + strFileName + " finished.", 50, "IsOptions");
			}
			return retVal;
		}

		/// <summary>
		/// Must be called right after WriteStartElement, because the attributes are written before
		/// any child element, as XmlWriter requires.
		/// </summary>
		public virtual void SaveToWriter(XmlTextWriter xwriter)
		{
			try
			{
				IDictionaryEnumerator ide = m_hash.GetEnumerator();
				ide.Reset();

				while (ide.MoveNext())
				{
					OptionAttribute option = (OptionAttribute)ide.Value;

					try
					{
                        // Only non-null fsClient values are written, and a failure on one
                        // attribute is logged without stopping the others.
                        if ((int)option.attributeType == (int)EAttributeType.fsClient)
                        {
							if (option.val != null)
							{
								if (option.encrypt)
								{
									// Encrypted with the attribute's own encryptionKey, or
									// IsApp.ISGUIDE when that key is empty.
									string strEncryptionKey = option.encryptionKey;
									if (strEncryptionKey.Length == 0)
									{
										strEncryptionKey = IsApp.ISGUIDE;
									}
									string val = IsCrypt.Encrypt((string)option.val, strEncryptionKey);

									xwriter.WriteAttributeString(option.name, val);
								}
								else
								{
									// Plain values are written through ToString, so bools appear
									// as True or False and ints as decimal text.
									xwriter.WriteAttributeString(option.name, option.val.ToString());
								}
							}
                        }
					}
					catch (Exception exc)
					{
						IsApp.m_evtLog.WriteException(exc, "Error on saving option " + option.name, 640, "IsOptions");
					}
				}

				// serialize the children...
				foreach (IsOptions child in m_children)
				{
					try
					{
						// Each child becomes an element named after child.Name, and its
						// PARENT_ATTR is written as an ordinary attribute, which is what
						// LoadFromNode matches on.
						xwriter.WriteStartElement(child.Name);
						child.SaveToWriter(xwriter);
						xwriter.WriteEndElement();
					}
					catch (Exception exc)
					{
						IsApp.m_evtLog.WriteException(exc, 640, "IsOptions");
					}
				}
			}
			catch (Exception exc)
			{
				IsApp.m_evtLog.WriteException(exc, 640, "IsOptions");
			}
		}

		#endregion Public Methods 
	}
}
