/*
 * Keeps a tree of option nodes and saves it to the Windows registry or to an XML file. Each node
 * has a Hashtable of OptionAttribute entries keyed by attribute name, and a list of child nodes.
 * The Add*Attribute methods register attributes with a data type, category and default value. The
 * registry and XML loaders then fill values only into registered attributes, except that XML
 * loading also creates child nodes and string attributes for elements it does not know. Attributes
 * marked for encryption pass through Crypto when saved and loaded. Most errors are logged and
 * swallowed, so callers get null, false or a default; Load and LoadFromFile log and then rethrow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using System.Xml;

namespace IsUtils
{
	/// <summary>
	/// One node of the option tree: a name, a caption, its own attributes and its child nodes, each
	/// child being another IsOptions.
	/// </summary>
	public class IsOptions
	{
		const string TAG = "IsOptions";

		/// <summary>
		/// Keyed by attribute name, and each entry's name field equals its key. The Add methods
		/// never replace an entry; when a name is already present they return the existing one.
		/// </summary>
		Hashtable attributes;
		/// <summary>
		/// Children are kept in insertion order and may share a name; the GetChild lookups return
		/// the first match.
		/// </summary>
		List<IsOptions> Options;
		string strName = string.Empty;
		string strCaption = string.Empty;
		/// <summary>
		/// Only stored and exposed through Category; nothing in this class reads it when saving or
		/// loading.
		/// </summary>
		EOptionCategory category = EOptionCategory.Default;

		/// <summary>
		/// Appends a new empty node without checking for an existing child of the same name, so
		/// repeated calls create siblings with the same name.
		/// </summary>
		public IsOptions AddChild(string name, string caption)
		{
			IsOptions options = null;
			try
			{
				options = new IsOptions();
				this.Options.Add(options);
				options.strName = name;
				options.strCaption = caption;
			}
			catch (Exception x)
			{
				IsApp.m_evtLog.writeEntry(con.WSTR("AddOptionsObj"), x, clsEventLogMessageBox.ErrorLevel.Warning);
			}
			return options;
		}

		public EOptionCategory Category
		{
			set { category = value; }
			get { return category; }
		}


		/// <summary>
		/// Registers one attribute for each XML attribute on the node, so that the later
		/// LoadFromNode pass has slots to fill. The attribute named xmlns, compared
		/// case-insensitively, is registered as encrypted; every other one becomes a plain string
		/// with an empty default.
		/// </summary>
		void AddPasswordAttributes(XmlNode node)
		{
			foreach (XmlAttribute attribute in node.Attributes!)
			{
				if (string.Compare(attribute.Name, "xmlns", true).Equals(0))
				{
					this.AddPasswordAttribute(attribute.Name, attribute.Name, 0, EAttributeType.Default, IsApp.ISGUIDE, string.Empty);
				}
				else
				{
					this.AddStringAttribute(attribute.Name, attribute.Name, 0, EAttributeType.Default, string.Empty);
				}
			} // foreach (XmlAttribute attribute in node.Attributes)
		}

		/// <summary>
		/// If strName is already registered, the existing attribute is returned and is also
		/// switched to encrypted with the new key; its caption and value are left as they were.
		/// </summary>
		public OptionAttribute AddPasswordAttribute(string strName, string strCaption, int nCategory, EAttributeType eType, string strEncryptionKey, string strDefaultValue)
		{
			OptionAttribute attr = this.AddStringAttribute(strName, strCaption, nCategory, eType, strDefaultValue);
			attr.encryptionKey = strEncryptionKey;
			if (attr != null)
			{
				attr.encrypt = true;
			}
			return attr;
		}

		/// <summary>
		/// A string default gives dataType "String", which is what LoadFromNode matches to read the
		/// value back from XML. A null default stores an empty value but leaves dataType unset.
		/// </summary>
		public OptionAttribute AddStringAttribute(string strName, string strCaption, int nCategory, EAttributeType eType, string strDefaultValue)
		{
			OptionAttribute attr = null;
			try
			{
				if (!this.attributes.ContainsKey(strName))
				{
					attr = new OptionAttribute();
				}
				else
				{
					return (OptionAttribute)this.attributes[strName];
				}
				attr.caption = strCaption;
				attr.name = strName;
				if (strDefaultValue != null)
				{
					attr.dataType = strDefaultValue.GetType().Name;
					attr.val = strDefaultValue;
				}
				else
					attr.val = string.Empty;
				attr.category = nCategory;
				attr.attributeType = eType;

				this.attributes.Add(strName, attr);
			}
			catch (Exception x)
			{
				IsApp.m_evtLog.writeEntry(IsOptions.TAG, x);
			}
			return attr;
		}

		/// <summary>
		/// dataType becomes "Boolean", so LoadFromNode reads this attribute with
		/// XML.getAttriValueBool.
		/// </summary>
		public OptionAttribute AddBoolAttribute(string strName, string strCaption, int nCategory, EAttributeType eType, bool bDefaultValue)
		{
			OptionAttribute attr = null;

			try
			{
				if (!this.attributes.ContainsKey(strName))
				{
					attr = new OptionAttribute();
				}
				else
				{
					return (OptionAttribute)this.attributes[strName];
				}

				attr.name = strName;
				this.attributes.Add(strName, attr);
				attr.dataType = typeof(bool).Name;
				attr.category = nCategory;
				attr.attributeType = eType;
				attr.val = bDefaultValue;
				attr.caption = strCaption;
			}
			catch (Exception x)
			{
				IsApp.m_evtLog.writeEntry(con.WSTR("AddBoolAttribute"), x, clsEventLogMessageBox.ErrorLevel.Warning);
			}
			return attr;
		}

		/// <summary>
		/// dataType becomes "Int32", matched by LoadFromNode's Contains("Int32") branch.
		/// </summary>
		public OptionAttribute AddIntAttribute(string strName, string strCaption, int nCategory, EAttributeType eType, int nDefaultValue)
		{
			OptionAttribute attr = null;
			try
			{
				if (!this.attributes.ContainsKey(strName))
				{
					attr = new OptionAttribute();
				}
				else
				{
					return (OptionAttribute)this.attributes[strName];
				}
				attr.dataType = typeof(int).Name;
				attr.val = nDefaultValue;
				attr.name = strName;
				attr.category = nCategory;
				this.attributes.Add(strName, attr);
				attr.attributeType = eType;
				attr.caption = strCaption;
			}
			catch (Exception x)
			{
				IsApp.m_evtLog.writeEntry(con.WSTR("AddIntAttribute"), x, clsEventLogMessageBox.ErrorLevel.Warning);
			}
			return attr;
		}


		/// <summary>
		/// Only updates an attribute that already exists; unknown names are ignored. The value is
		/// stored as given with no type check, so a typed getter that later cannot convert it falls
		/// back to its default.
		/// </summary>
		public void SetAttributeValue(string strName, object val)
		{
			try
			{
				OptionAttribute optionAttribute = (OptionAttribute)attributes[strName];
				if (optionAttribute != null)
					optionAttribute.val = val;
			}
			catch (Exception x)
			{
				IsApp.m_evtLog.writeEntry(con.WSTR("SetAttributeValue"), x, clsEventLogMessageBox.ErrorLevel.Warning);
			}
		}

		/// <summary>
		/// With create set, a missing attribute is first registered with an empty default and then
		/// given val. The name PostEmailConfiguration, matched case-insensitively, is registered as
		/// encrypted; any other name becomes a plain string.
		/// </summary>
		public void SetAttributeValue(string attributeName, object val, bool create)
		{
			try
			{
				var optionAttribute = (OptionAttribute?)attributes[attributeName];


				if (optionAttribute == null)
				{
					if (create ? true : false)
					{
						if (string.Compare(attributeName, "PostEmailConfiguration", true) == 0)
							optionAttribute = AddPasswordAttribute(attributeName, attributeName, 0, EAttributeType.Default, IsApp.ISGUIDE, string.Empty);
						else
						{
							optionAttribute = AddStringAttribute(attributeName, attributeName, 0, EAttributeType.Default, string.Empty);
						}
					}
				}
				if (optionAttribute != null)
					optionAttribute.val = val;
			}
			catch (Exception x)
			{
				IsApp.m_evtLog.writeEntry(con.WSTR("SetAttributeValue"), x, clsEventLogMessageBox.ErrorLevel.Warning);
			}
		}

		/// <summary>
		/// Returns the raw stored object, or null when the name is unknown or its value is null.
		/// </summary>
		public object? GetAttributeValue(string strName)
		{
			try
			{
				OptionAttribute? attr = (OptionAttribute?)this.attributes[strName];
				if (attr != null && attr.val != null)
				{
					return attr.val;
				}
			}
			catch (Exception x)
			{
				IsApp.m_evtLog.writeEntry(IsOptions.TAG, x);
			}
			return null;
		}

		/// <summary>
		/// Convert.ToBoolean accepts a bool or the strings "true"/"false" in any case; a string
		/// such as "yes" throws FormatException, which is caught, and bDefault is returned.
		/// </summary>
		public bool GetAttributeValue(string strName, bool bDefault)
		{
			bool bResult = bDefault;
			try
			{
				OptionAttribute attr = (OptionAttribute)this.attributes[strName];
				if (attr != null && attr.val != null)
				{
					bResult = Convert.ToBoolean(attr.val);
				}
			}
			catch (Exception x)
			{
				IsApp.m_evtLog.writeEntry(con.WSTR("GetAttributeValue"), x, clsEventLogMessageBox.ErrorLevel.Warning, clsEventLogMessageBox.ErrorHandlingBehavior.ReturnDefaultValue);
			}
			return bResult;
		}

		/// <summary>
		/// Picks the conversion from the runtime type of the stored value: Boolean goes through
		/// Functions.BT on its string form, Char through Os.ToInt, and anything else is unboxed as
		/// int. So a stored string "5" or a boxed long throws InvalidCastException and nDefault is
		/// returned.
		/// </summary>
		public int GetAttributeValue(string strName, int nDefault)
		{
			int nResult = nDefault;

			try
			{
				OptionAttribute attr = (OptionAttribute)this.attributes[strName];

				if (attr != null && attr.val != null)
				{
					string dataType = Os.ToString(attr.val.GetType().Name);
					if (0 == string.Compare(dataType, "boolean", true))
						nResult = Functions.BT(Os.ToString(attr.val));
					else if (0 == string.Compare(dataType, "char", true))
						nResult = Os.ToInt(attr.val);
					else
						nResult = (int)attr.val;
				}
			}
			catch (Exception x)
			{
				IsApp.m_evtLog.writeEntry(con.WSTR("GetAttributeValue"), x, clsEventLogMessageBox.ErrorLevel.Warning, clsEventLogMessageBox.ErrorHandlingBehavior.ReturnDefaultValue);
			}
			return nResult;
		}

		/// <summary>
		/// A stored value that is not a string fails the cast, and strDefault is returned.
		/// </summary>
		public string GetAttributeValue(string strName, string strDefault)
		{
			string strResult = strDefault;

			try
			{
				OptionAttribute attr = (OptionAttribute)this.attributes[strName];
				if (attr != null && attr.val != null)
				{
					strResult = (string)attr.val;
				}
			}
			catch (Exception x)
			{
				IsApp.m_evtLog.writeEntry(con.WSTR("GetAttributeValue"), x, clsEventLogMessageBox.ErrorLevel.Warning, clsEventLogMessageBox.ErrorHandlingBehavior.ReturnDefaultValue);
			}
			// A stored empty string also yields strDefault, so a caller cannot tell an empty value
			// apart from a missing one.
			if (strResult == null || Str.GetStringLength(strResult).Equals(0))
				strResult = strDefault;
			return strResult;
		}


		/// <summary>
		/// Exposes the live table, so changes made through it act on this node directly.
		/// </summary>
		public Hashtable Attributes
		{
			get
			{
				return attributes;
			}
		}

		/// <summary>
		/// Builds a new table holding only the attributes whose category equals nCategory. The
		/// entries are the same OptionAttribute objects, not copies; the table is empty when none
		/// match.
		/// </summary>
		public Hashtable GetAttributes(int nCategory)
		{
			Hashtable attrs = new Hashtable();

			try
			{
				IDictionaryEnumerator enumerator = this.attributes.GetEnumerator();
				enumerator.Reset();
				while (enumerator.MoveNext())
				{
					OptionAttribute attr = (OptionAttribute)enumerator.Value;
					if (attr.category.Equals(nCategory))
					{
						attrs.Add(attr.name, attr);
					}
				}
			}
			catch (Exception x)
			{
				IsApp.m_evtLog.writeEntry(con.WSTR("GetAttributes"), x, clsEventLogMessageBox.ErrorLevel.Warning, clsEventLogMessageBox.ErrorHandlingBehavior.ReturnDefaultValue);
			}
			return attrs;
		}

		/// <summary>
		/// Removes by reference; a node that is not a child of this one leaves the list unchanged.
		/// </summary>
		public void RemoveChild(IsOptions child)
		{
			Options.Remove(child);
		}

		/// <summary>
		/// Returns the first child whose Name matches strName with case-sensitive comparison, or
		/// null if there is none.
		/// </summary>
		public IsOptions? GetChild(string strName)
		{
			IsOptions? optionsResult = null;

			try
			{
				var enumerator = Options.GetEnumerator();
				while (enumerator.MoveNext())
				{
					if (0 == string.Compare(enumerator.Current.Name, strName))
					{
						optionsResult = enumerator.Current;
						break;
					}
				} // while( enumerator.MoveNext() )
			}
			catch (Exception x)
			{
				IsApp.m_evtLog.writeEntry(con.WSTR("GetChild"), x, clsEventLogMessageBox.ErrorLevel.Warning, clsEventLogMessageBox.ErrorHandlingBehavior.ReturnDefaultValue);
			}
			return optionsResult;
		}


		/// <summary>
		/// Returns the first child named strName whose given attribute has a non-empty string form,
		/// or null; LoadFromNode uses it to find out whether same-named children are told apart by
		/// a "name" attribute.
		/// </summary>
		public IsOptions GetChild(string strName, string attribute)
		{
			IsOptions optionsResult = default(IsOptions);

			try
			{
				var enumerator = Options.GetEnumerator();
				while (enumerator.MoveNext())
				{
					IsOptions options = (IsOptions)enumerator.Current;
					if (options != null)
					{
						if (0 == string.Compare(options.Name, strName))
						{
							object? val = options.GetAttributeValue(attribute);
							if (val != null)
							{
								if (Str.GetStringLength(Os.ToString(val)) > 0)
								{
									optionsResult = options;
									break;
								}
							}

						}
					}
				} // while( enumerator.MoveNext() )

			}
			catch (Exception x)
			{
				IsApp.m_evtLog.writeEntry(con.WSTR("GetChild"), x, clsEventLogMessageBox.ErrorLevel.Warning, clsEventLogMessageBox.ErrorHandlingBehavior.ReturnDefaultValue);
			}
			return optionsResult;
		}


		/// <summary>
		/// The child name must match exactly, but the attribute value is compared
		/// case-insensitively, so a stored "Primary" matches val "primary".
		/// </summary>
		public IsOptions GetChild(string strName, string attribute, string val)
		{
			try
			{
				var enumerator = Options.GetEnumerator();
				while (enumerator.MoveNext())
				{
					IsOptions options = (IsOptions)enumerator.Current;
					if (options != null)
					{
						if (0 == string.Compare(options.Name, strName))
						{
							if (0 == string.Compare(Os.ToString(options.GetAttributeValue(attribute)), val, true))
							{
								return options;
							}

						}
					}
				} // while( enumerator.MoveNext() )

			}
			catch (Exception x)
			{
				IsApp.m_evtLog.writeEntry(TAG, x, EventLogMessageBox.ErrorLevel.Warning, EventLogMessageBox.ErrorHandlingBehavior.ReturnDefaultValue);
			}
			return null;
		}

		/// <summary>
		/// Returns the live child list, not a copy.
		/// </summary>
		public List<IsOptions> Children
		{
			get
			{
				return Options;
			}
		}


		public IsOptions()
		{
			attributes = new Hashtable();
			Options = new List<IsOptions>();
		}

		/// <summary>
		/// Reads values only for attributes already registered on this node; registry values with
		/// no matching attribute are ignored. If the key is missing, nothing is loaded and the
		/// children are not visited. Encrypted values are decrypted with the attribute's own key,
		/// or with IsApp.ISGUIDE when that key is empty.
		/// </summary>
		public virtual void Load()
		{
			if (!OperatingSystem.IsWindows())
				return;

			try
			{
				RegistryKey appKey = Registry.LocalMachine;
				string strKey = Path.Combine(@"SOFTWARE\", IsApp.MANUFACTURER_NAME);
				strKey = Path.Combine(strKey, IsApp.PRODUCT_NAME);

				using RegistryKey? key = appKey.OpenSubKey(strKey);
				if (key != null)
				{
					IDictionaryEnumerator enumerator = attributes.GetEnumerator();
					enumerator.Reset();
					while (enumerator.MoveNext())
					{
						OptionAttribute attr = (OptionAttribute)enumerator.Value;
						object? objVal = key.GetValue(attr.name);
						if (objVal != null)
						{
							attr.val = objVal;

							if (attr.encrypt)
							{
								string strVal = (string)key.GetValue(attr.name);
								string encryptionKey = attr.encryptionKey;
								if (Str.GetStringLength(encryptionKey) == 0)
									encryptionKey = IsApp.ISGUIDE;
								attr.val = Crypto.DecryptString(strVal, encryptionKey);
							}
						}
					}

					// Now loop thru all children
					var childEnumerator = Options.GetEnumerator();
					while (childEnumerator.MoveNext())
					{
						childEnumerator.Current.Load();
					} // while( childEnumerator.MoveNext() )
				}
			}
			catch (Exception x)
			{
				IsApp.m_evtLog.writeEntry(TAG, x, EventLogMessageBox.ErrorLevel.Warning);
				throw x;
			}
		}

		/// <summary>
		/// Writes a single attribute. It returns true even when the key or the attribute is
		/// missing, and false only off Windows or when an exception such as denied write access to
		/// HKLM is caught.
		/// </summary>
		public virtual bool Save(string strAttribute)
		{
			bool bResult = true;
			if (!OperatingSystem.IsWindows())
				return false;

			try
			{
				RegistryKey appKey = Registry.LocalMachine;
				string strKey = Path.Combine("SOFTWARE\\", IsApp.MANUFACTURER_NAME);
				strKey = Path.Combine(strKey, IsApp.PRODUCT_NAME);

				using RegistryKey? key = appKey.OpenSubKey(strKey, true);
				if (key != null)
				{
					OptionAttribute? attr = (OptionAttribute?)attributes[strAttribute];

					if (attr != null)
					{
						if (attr.encrypt)
						{
							string encryptionKey = attr.encryptionKey;
							if (Str.GetStringLength(encryptionKey) == 0)
								encryptionKey = IsApp.ISGUIDE;
							string encryptedValue = Crypto.EncryptString((string)attr.val, encryptionKey);
							key.SetValue(attr.name, encryptedValue);
						}
						else
							key.SetValue(attr.name, attr.val);
					}
				}
			}
			catch (Exception x)
			{
				IsApp.m_evtLog.writeEntry(TAG, x, EventLogMessageBox.ErrorLevel.Warning);
				bResult = false;
			}
			return bResult;
		}

		/// <summary>
		/// Writes only attributes of type Default, encrypting the marked ones with IsApp.ISGUIDE,
		/// and then recurses into the children. Errors are logged and not rethrown.
		/// </summary>
		public virtual void Save()
		{
			if (!OperatingSystem.IsWindows())
				return;

			try
			{
				RegistryKey appKey = Registry.LocalMachine;
				string strKey = Path.Combine(@"SOFTWARE\", IsApp.MANUFACTURER_NAME);
				strKey = Path.Combine(strKey, IsApp.PRODUCT_NAME);

				using RegistryKey? key = appKey.OpenSubKey(strKey, true);

				if (key != null)
				{

					IDictionaryEnumerator enumerator = attributes.GetEnumerator();
					enumerator.Reset();
					while (enumerator.MoveNext())
					{
						OptionAttribute attr = (OptionAttribute)enumerator.Value;

						if (attr.attributeType == EAttributeType.Default)
						{
							if (attr.encrypt)
							{
								string? strVal = Crypto.EncryptString((string)attr.val!, IsApp.ISGUIDE);

								key.SetValue(attr.name, strVal);
							}
							else
								key.SetValue(attr.name, attr.val);
						}
					}

					// Now loop thru all children
					var childEnumerator = Options.GetEnumerator();
					while (childEnumerator.MoveNext())
					{
						childEnumerator.Current.Save();
					} // while( childEnumerator.MoveNext() )
				}

			}
			catch (Exception x)
			{
				IsApp.m_evtLog.writeEntry(TAG, x, EventLogMessageBox.ErrorLevel.Warning);
			}
		}

		/// <summary>
		/// FileShare.ReadWrite lets the file be read while another handle holds it open for
		/// writing. A failure is logged and rethrown, so the method returns true or throws; the
		/// Exit entry is logged either way.
		/// </summary>
		public virtual bool LoadFromFile(string strFileName)
		{
			XmlNode? node = null;
			bool bResult = false;

			try
			{
				IsApp.m_evtLog.writeEntry(con.Cat2("IsOptions::LoadFromFile ", strFileName), EventLogMessageBox.ErrorLevel.Enter);
				using (FileStream fs = File.Open(strFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(fs);
					// Loading starts at the root IsOptions element, the same element that
					// SaveToFile writes.
					node = XML.selectSingleNode(doc, doc, "IsOptions", false);
					LoadFromNode(doc, node);
					bResult = true;
				}
			}
			catch (Exception x)
			{
				IsApp.m_evtLog.writeEntry(Str.Cat("IsOptions::LoadFromFile", strFileName), x, EventLogMessageBox.ErrorLevel.Warning);
				throw x;
			}
			finally
			{
				IsApp.m_evtLog.writeEntry(Str.Cat("IsOptions::LoadFromFile", strFileName), EventLogMessageBox.ErrorLevel.Exit);
			}
			return bResult;
		}

		/// <summary>
		/// Fills this node's registered attributes from the XML attributes of xmlNode, and then
		/// finds or creates a child for each child element and recurses into it.
		/// </summary>
		public virtual void LoadFromNode(XmlDocument doc, XmlNode xmlNode)
		{
			try
			{
				IDictionaryEnumerator enumerator = this.Attributes.GetEnumerator();
				enumerator.Reset();
				while (enumerator.MoveNext())
				{
					OptionAttribute attr = (OptionAttribute)enumerator.Value;
					// dataType is the CLR type name ("String", "Int32", "Boolean"), matched by the
					// case-sensitive Contains checks below.
					string strVal = Os.ToString(attr.dataType);

					if (strVal.Contains("String"))
					{
						string strValue = XML.getAttriValue(xmlNode, attr.name, "");

						// An empty or missing string attribute keeps the current value and only
						// turns null into an empty string. A missing Int32 or Boolean attribute,
						// by contrast, resets the value to 0 or false.
						if (Str.GetStringLength(strValue) > 0)
						{
							attr.val = strValue;
							if (attr.encrypt)
							{
								string encryptionKey = attr.encryptionKey;
								if (Str.GetStringLength(encryptionKey) == 0)
								{
									encryptionKey = IsApp.ISGUIDE;
								}
								attr.val = Crypto.DecryptString(Os.ToString(attr.val), encryptionKey);
							}
						}
						else
						{
							if (attr.val == null)
								attr.val = string.Empty;
						}
					}
					else if (strVal.Contains("Int32"))
						attr.val = XML.getAttriValueInt(xmlNode, attr.name, 0);
					else if (strVal.Contains("Boolean"))
						attr.val = XML.getAttriValueBool(xmlNode, attr.name, false);
				}

				// Now loop thru all children
				IsOptions? options;
				string strName;

				foreach (XmlNode childNode in xmlNode.ChildNodes)
				{
					strName = XML.getAttriValue(childNode, "name", "");

					// When children carry a non-empty "name" attribute, the child is looked up
					// by its element name and the "name" value read from the element.
					options = GetChild(childNode.Name, "name");
					// Example: for <Server name="A"/><Server name="B"/>, the first element finds
					// no child and a Server child named A is created. For the second, the
					// name-based lookup finds A, the lookup for value B returns null, and a second
					// Server child is created.
					if (options == null)
						options = GetChild(childNode.Name);
					else
						options = GetChild(childNode.Name, "name", strName);

					if (options == null)
					{
						// The new child gets a string attribute for each XML attribute on the
						// element, plus "name"; if "name" already exists, AddStringAttribute keeps
						// it, and the recursive call fills it.
						options = AddChild(childNode.Name, childNode.Name);
						if (options != null)
						{
							options.AddPasswordAttributes(childNode);
							options.AddStringAttribute("name", "name", 0, EAttributeType.Default, strName);
						}
					}
					// The recursive call catches its own errors, so a bad child element does not
					// stop its siblings from loading.
					options.LoadFromNode(doc, childNode);
				} // foreach (XmlNode childNode in xmlNode.ChildNodes)
			}
			catch (Exception x)
			{
				IsApp.m_evtLog.writeEntry(x);
			}
		}

		/// <summary>
		/// Creates or overwrites the file as indented UTF-8. It returns false on an exception, and
		/// the writer is still flushed and closed in finally, so a failure part-way leaves whatever
		/// had already been written.
		/// </summary>
		public virtual bool SaveToFile(string strFileName)
		{
			bool bResult = false;
			XmlTextWriter? writer = null;
			try
			{
				IsApp.m_evtLog.writeEntry(con.Cat2("IsOptions::SaveToFile ", strFileName), clsEventLogMessageBox.ErrorLevel.Enter);
				writer = new XmlTextWriter(strFileName, Encoding.UTF8)
				{
					Formatting = System.Xml.Formatting.Indented,
					Indentation = 4
				};
				// Writes the XML declaration through WriteProcessingInstruction before the root
				// element.
				writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
				XML.writeStartElement(writer, "IsOptions");
				SaveToWriter(writer);
				XML.writeEndElement(writer);
				bResult = true;

			}
			catch (Exception x)
			{
				IsApp.m_evtLog.writeEntry(con.Cat2("IsOptions::SaveToFile ", strFileName), x, EventLogMessageBox.ErrorLevel.Warning);
			}
			finally
			{
				if (writer != null)
				{
					writer.Flush();
					writer.Close();
				}
				IsApp.m_evtLog.writeEntry(con.Cat2("IsOptions::SaveToFile ", strFileName), EventLogMessageBox.ErrorLevel.Exit);
			}
			return bResult;
		}

		/// <summary>
		/// Writes this node's attributes before any child element, because XmlTextWriter accepts
		/// attributes only right after a start element. Only attributes of type Default with a
		/// non-null value are written, and encrypted ones use IsApp.ISGUIDE.
		/// </summary>
		public virtual void SaveToWriter(XmlTextWriter xwriter)
		{
			try
			{
				IDictionaryEnumerator enumerator = attributes.GetEnumerator();
				enumerator.Reset();
				while (enumerator.MoveNext())
				{
					OptionAttribute attr = (OptionAttribute)enumerator.Value;
					// The try around each attribute lets the remaining attributes be written when
					// one of them fails.
					try
					{
						if (attr.attributeType == EAttributeType.Default)
						{
							if (attr.val != null)
							{
								if (attr.encrypt)
								{
									string sEncrypt = string.Empty;
									if (attr.val != null)
									{
										sEncrypt = Crypto.EncryptString((string)attr.val, IsApp.ISGUIDE);
									}
									// Values are written as XML attributes, which LoadFromNode
									// reads via XML.getAttriValue.
									xwriter.WriteAttributeString(attr.name, sEncrypt);
								} // if( attr.encrypt )
								else
									xwriter.WriteAttributeString(attr.name, Os.ToString(attr.val));
							} // if( attr.val != null )
						}
					}
					catch (Exception x)
					{
						IsApp.m_evtLog.writeEntry(con.WSTR("SaveToFile") + attr.name, x, clsEventLogMessageBox.ErrorLevel.Warning);
					}
				} // while( enumerator.MoveNext() )
				// now process the children
				var childEnumerator = Options.GetEnumerator();
				while (childEnumerator.MoveNext())
				{
					IsOptions options = childEnumerator.Current;
					try
					{
						// Each child becomes a nested element named after the child; its "name"
						// attribute, if it has one, is what lets LoadFromNode tell same-named
						// siblings apart when reading back.
						XML.writeStartElement(xwriter, options.Name);
						options.SaveToWriter(xwriter);
						XML.writeEndElement(xwriter);
					}
					catch (Exception x)
					{
						IsApp.m_evtLog.writeEntry(con.WSTR("SaveToWriter"), x, clsEventLogMessageBox.ErrorLevel.Warning);
					}
				} // while( enumerator.MoveNext() )
			}
			catch (Exception x)
			{
				IsApp.m_evtLog.writeEntry(con.WSTR("SaveToWriter"), x, clsEventLogMessageBox.ErrorLevel.Warning);
			}
		}

		/// <summary>
		/// The caption is not written to XML; children that LoadFromNode creates get the element
		/// name as their caption.
		/// </summary>
		public string Caption
		{
			get
			{
				return strCaption;
			}
		}

		public string Name
		{
			get
			{
				return strName;
			}
		}

	} // public class IsOptions

}
