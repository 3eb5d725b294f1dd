/*
 * Keeps a list of product properties and moves it to and from XML. Deserialize reads the PPItem
 * elements of a QlmLicenseDefinition/TProductProperties document into QlmProductProperty objects,
 * first unwrapping a QlmLicenseSignature element if there is one. Serialize writes a
 * TProductProperties fragment and caches it in XmlValue. SetValues, MergeProperties and
 * CheckEnforcedProperties take a second set of properties, parsed from XML or passed in, and match
 * its items against this list by ID or by category and name. Every lookup is a linear,
 * case-insensitive scan, so the first match wins when names repeat.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml;

namespace QlmLicenseLib
{
	[ProgId("Bratelor.QlmProductProperties")]
	[Guid("5F9C116C-E2B9-4E7E-9CC3-EE21C0E2A085")]
	[ComVisible(true)]
	public class QlmProductProperties : IQlmProductProperties
	{
		/// <summary>
		/// Only set through its property or the copy constructor; Deserialize does not fill it.
		/// </summary>
		private DateTime _lastDefinitionUpdate;

		private DateTime _lastValueUpdate;

		/// <summary>
		/// Holds the XML passed to a constructor or the last Serialize output. Later changes to the
		/// list do not update it.
		/// </summary>
		private string _xmlValue;

		/// <summary>
		/// Filled by Deserialize from the ActivationKey attribute of the LastUpdates element.
		/// </summary>
		private string _activationKey;

		/// <summary>
		/// The setter replaces the list itself, so Count and every lookup then read the new list.
		/// </summary>
		private BindingList<IQlmProductProperty> _properties = new BindingList<IQlmProductProperty>();

		public BindingList<IQlmProductProperty> Properties
		{
			get
			{
				return _properties;
			}
			set
			{
				_properties = value;
			}
		}

		public int Count => _properties.Count;

		public DateTime LastDefinitionUpdate
		{
			get
			{
				return _lastDefinitionUpdate;
			}
			set
			{
				_lastDefinitionUpdate = value;
			}
		}

		public DateTime LastValueUpdate
		{
			get
			{
				return _lastValueUpdate;
			}
			set
			{
				_lastValueUpdate = value;
			}
		}

		public string XmlValue
		{
			get
			{
				return _xmlValue;
			}
			set
			{
				_xmlValue = value;
			}
		}

		public string ActivationKey
		{
			get
			{
				return _activationKey;
			}
			set
			{
				_activationKey = value;
			}
		}

		public QlmProductProperties()
		{
		}

		/// <summary>
		/// Copies each item through QlmProductProperty's copy constructor rather than sharing the
		/// source's item objects. The scalar fields are copied as they are.
		/// </summary>
		public QlmProductProperties(QlmProductProperties src)
		{
			foreach (IQlmProductProperty property in src._properties)
			{
				_properties.Add(new QlmProductProperty(property));
			}
			_lastDefinitionUpdate = src._lastDefinitionUpdate;
			_activationKey = src._activationKey;
			_lastValueUpdate = src._lastValueUpdate;
			_xmlValue = src._xmlValue;
		}

		/// <summary>
		/// Deserialize swallows every parse error, so malformed XML gives an empty list while
		/// XmlValue still holds the input.
		/// </summary>
		public QlmProductProperties(string xmlValue)
		{
			_xmlValue = xmlValue;
			Deserialize(xmlValue);
		}

		/// <summary>
		/// Checks the signature before parsing and throws if it fails, so no unsigned data is
		/// loaded through this constructor.
		/// </summary>
		public QlmProductProperties(string xmlValue, string publicKey)
		{
			_xmlValue = xmlValue;
			if (!ValidateSignature(xmlValue, publicKey, out string _))
			{
				throw new Exception("The product properties signature is not valid.");
			}
			Deserialize(xmlValue);
		}

		/// <summary>
		/// Returns null, not an empty array, when there are no items. Array.Sort orders the items
		/// through their IComparable implementation.
		/// </summary>
		public IQlmProductProperty[] GetSortedList()
		{
			if (_properties.Count > 0)
			{
				IQlmProductProperty[] array = new IQlmProductProperty[_properties.Count];
				_properties.CopyTo(array, 0);
				Array.Sort(array);
				return array;
			}
			return null;
		}

		public bool ValidateSignature(string xmlValue, string publicKey, out string errorMessage)
		{
			errorMessage = string.Empty;
			// A throwaway QlmLicense built from empty arguments, used only for its signature
			// check.
			QlmLicense qlmLicense = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
			return qlmLicense.ValidateSignature(xmlValue, publicKey, out errorMessage);
		}

		/// <summary>
		/// Appends to the current list without clearing it. The whole body sits in one try block,
		/// so a failure partway through keeps the items already added and drops the rest silently.
		/// </summary>
		public void Deserialize(string xmlContent)
		{
			try
			{
				if (string.IsNullOrEmpty(xmlContent))
				{
					return;
				}
				XmlDocument xmlDocument = new XmlDocument();
				// With no resolver, external entities and DTDs in the input are not fetched.
				xmlDocument.XmlResolver = null;
				xmlDocument.LoadXml(xmlContent);
				// In a signed document, the inner text of QlmLicenseSignature is itself the XML to
				// parse, and it replaces the outer document.
				if (xmlDocument.DocumentElement.Name == "QlmLicenseDefinition")
				{
					XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode("QlmLicenseSignature");
					if (xmlNode != null)
					{
						xmlContent = xmlNode.InnerText;
						xmlDocument.LoadXml(xmlContent);
					}
				}
				// When TProductProperties is missing, this is null and the next line throws into
				// the outer catch, leaving the list unchanged.
				XmlNode xmlNode2 = xmlDocument.SelectSingleNode("QlmLicenseDefinition/TProductProperties");
				XmlNode xmlNode3 = xmlNode2.SelectSingleNode("LastUpdates");
				if (xmlNode3 != null)
				{
					_activationKey = QlmXmlUtils.GetStringAttribute(xmlNode3, "ActivationKey", "");
				}
				foreach (XmlNode xmlNode4 in xmlNode2.SelectNodes("PPItem"))
				{
					QlmProductProperty qlmProductProperty = new QlmProductProperty();
					qlmProductProperty.SerializingInProgress = true;
					qlmProductProperty.ID = QlmXmlUtils.GetStringAttribute(xmlNode4, "ID", string.Empty);
					qlmProductProperty.Category = QlmXmlUtils.GetStringAttribute(xmlNode4, "Cat", string.Empty);
					qlmProductProperty.Name = QlmXmlUtils.GetStringAttribute(xmlNode4, "Name", string.Empty);
					qlmProductProperty.Type = QlmXmlUtils.GetStringAttribute(xmlNode4, "Type", string.Empty);
					string text = QlmXmlUtils.GetStringAttribute(xmlNode4, "Dv", string.Empty);
					string text2 = QlmXmlUtils.GetStringAttribute(xmlNode4, "Pv", string.Empty);
					// Values of type "DateTime" are read as Int32. Both reads share one try, so a
					// bad Dv also skips Pv.
					if (qlmProductProperty.Type == "DateTime")
					{
						try
						{
							if (!string.IsNullOrEmpty(text))
							{
								qlmProductProperty.DefaultValue = Convert.ToInt32(text);
							}
							if (!string.IsNullOrEmpty(text2))
							{
								qlmProductProperty.PropValue = Convert.ToInt32(text2);
							}
						}
						catch
						{
						}
					}
					else if (qlmProductProperty.Type == "Bool")
					{
						// ParseBool maps unreadable or empty text to false, so a Bool property
						// never gets a null value here.
						qlmProductProperty.DefaultValue = ParseBool(text);
						qlmProductProperty.PropValue = ParseBool(text2);
					}
					else
					{
						// Every other type, numeric ones included, keeps the raw attribute text as
						// a string.
						qlmProductProperty.DefaultValue = text;
						qlmProductProperty.PropValue = text2;
					}
					qlmProductProperty.Help = QlmXmlUtils.GetStringAttribute(xmlNode4, "Help", string.Empty);
					string stringAttribute = QlmXmlUtils.GetStringAttribute(xmlNode4, "LDU", string.Empty);
					if (!string.IsNullOrEmpty(stringAttribute))
					{
						try
						{
							// Dates must use the exact yyyy/MM/dd pattern under the invariant
							// culture. A value that does not fit leaves the property's date unset.
							qlmProductProperty.LastDefinitionUpdate = DateTime.ParseExact(stringAttribute, "yyyy/MM/dd", CultureInfo.InvariantCulture);
						}
						catch
						{
						}
					}
					stringAttribute = QlmXmlUtils.GetStringAttribute(xmlNode4, "ED", string.Empty);
					if (!string.IsNullOrEmpty(stringAttribute))
					{
						try
						{
							qlmProductProperty.ExpiryDate = DateTime.ParseExact(stringAttribute, "yyyy/MM/dd", CultureInfo.InvariantCulture);
						}
						catch
						{
						}
					}
					string stringAttribute2 = QlmXmlUtils.GetStringAttribute(xmlNode4, "Op", string.Empty);
					if (!string.IsNullOrEmpty(stringAttribute2))
					{
						try
						{
							// Enum.Parse accepts a member name or its number, and matches names
							// case-sensitively. Unknown text leaves Operation unchanged.
							qlmProductProperty.Operation = (EProductPropertyOperation)Enum.Parse(typeof(EProductPropertyOperation), stringAttribute2);
						}
						catch
						{
						}
					}
					stringAttribute = QlmXmlUtils.GetStringAttribute(xmlNode4, "LVU", string.Empty);
					if (!string.IsNullOrEmpty(stringAttribute))
					{
						try
						{
							qlmProductProperty.LastValueUpdate = DateTime.ParseExact(stringAttribute, "yyyy/MM/dd", CultureInfo.InvariantCulture);
						}
						catch
						{
						}
					}
					string stringAttribute3 = QlmXmlUtils.GetStringAttribute(xmlNode4, "Enf", string.Empty);
					if (!string.IsNullOrEmpty(stringAttribute3))
					{
						try
						{
							qlmProductProperty.Enforce = (EProductPropertyEnforce)Enum.Parse(typeof(EProductPropertyEnforce), stringAttribute3);
						}
						catch
						{
						}
					}
					_properties.Add(qlmProductProperty);
					// The flag is cleared only after the item is in the list. An exception earlier
					// in the loop leaves it set on an item that was never added.
					qlmProductProperty.SerializingInProgress = false;
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The enforcement XML is parsed into a temporary set. Only its items whose Enforce equals
		/// the requested level and that have a match here by category and name are checked. The
		/// first mismatch returns false with a formatted message, and items with no counterpart are
		/// skipped.
		/// </summary>
		public bool CheckEnforcedProperties(string enforceProductPropertiesXml, EProductPropertyEnforce enforce, out string errorMessage)
		{
			errorMessage = string.Empty;
			if (!string.IsNullOrEmpty(enforceProductPropertiesXml))
			{
				foreach (IQlmProductProperty item in new QlmProductProperties(enforceProductPropertiesXml).Properties)
				{
					IQlmProductProperty property = GetProperty(item.Category, item.Name);
					if (property == null || item.Enforce != enforce)
					{
						continue;
					}
					bool matches;
					string text = property.Type.ToLower();
					switch (text)
					{
					// object.Equals compares the stored values with their runtime types, so a
					// boxed int 5 does not equal the string "5".
					case "int":
					case "decimal":
					case "date":
						matches = property.PropValue.Equals(item.PropValue);
						break;
					case "datetime":
						// The enforced value goes in as the first argument and this list's value
						// as the second.
						matches = new QlmHardware().IsInSubnet(item.PropValue.ToString(), property.PropValue.ToString());
						break;
					case "csv":
						matches = MatchesPattern(property.PropValue.ToString(), item.PropValue.ToString());
						break;
					default:
						// Every type not listed above is compared as text, ignoring case.
						matches = string.Compare(property.PropValue.ToString(), item.PropValue.ToString(), ignoreCase: true) == 0;
						break;
					}
					if (!matches)
					{
						errorMessage = string.Format(Resources.Res_ProductPropertyEnforceError, property.Name, item.PropValue, property.PropValue);
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Splits this list's value on commas. The enforced text is split on '&amp;' if it contains
		/// any '&amp;', and otherwise on '|'. Each piece is a regex anchored to a whole value. For
		/// example, with dbProp "a,b", the text "a&amp;c" fails because nothing matches "c", while
		/// "a|c" passes. Pieces are not trimmed, so "a, b" yields " b".
		/// </summary>
		private bool MatchesPattern(string dbProp, string ppsToEnforce)
		{
			string[] dbProps = dbProp.Split(',');
			char andSeparator = (ppsToEnforce.Contains("&") ? '&' : '|');
			string[] ppsToEnforce2 = ppsToEnforce.Split(andSeparator);
			if (andSeparator == '&')
			{
				return ppsToEnforce2.All((string pattern) => dbProps.Any((string value) => Regex.IsMatch(value, "^" + pattern + "$")));
			}
			return ppsToEnforce2.Any((string pattern) => dbProps.Any((string value) => Regex.IsMatch(value, "^" + pattern + "$")));
		}

		/// <summary>
		/// "0" and "1" are handled directly, and other text goes through Convert.ToBoolean, which
		/// accepts "true" or "false" in any case. Empty or unreadable text gives false.
		/// </summary>
		private bool ParseBool(string value)
		{
			bool flag = false;
			try
			{
				if (!string.IsNullOrEmpty(value))
				{
					if (value == "0")
					{
						flag = false;
					}
					else if (value == "1")
					{
						flag = true;
					}
					else
					{
						flag = Convert.ToBoolean(value);
					}
				}
			}
			catch
			{
			}
			return flag;
		}

		public string Serialize()
		{
			// An empty list also clears the cached XmlValue, so it never holds stale XML in that
			// case.
			if (_properties == null || _properties.Count == 0)
			{
				XmlValue = string.Empty;
				return string.Empty;
			}
			IsXmlArgument isXmlArgument = new IsXmlArgument();
			isXmlArgument.AddFullElement("TProductProperties");
			// The foreach casts each item to QlmProductProperty, because AppendXmlValue and the ID
			// assignment need that class.
			foreach (QlmProductProperty item in _properties)
			{
				if (string.IsNullOrEmpty(item.ID))
				{
					// Assigns an ID to each item that lacks one, which changes the item itself, so
					// serializing twice yields the same IDs.
					item.ID = GetNewGuid();
				}
				item.AppendXmlValue(isXmlArgument);
			}
			isXmlArgument.EndFullElement();
			_xmlValue = isXmlArgument.GetStringFragment();
			return _xmlValue;
		}

		/// <summary>
		/// Tries "New Product Property 1" up to "… 999" in the empty category and adds the first
		/// free name as a String item. If all 999 names are taken, nothing is added.
		/// </summary>
		public void AddNewProductProperty()
		{
			string text = "New Product Property";
			int num = 1;
			string category = "";
			while (num < 1000)
			{
				string name = string.Format("{0} {1}", text, num);
				if (!FindProperty(category, name, null))
				{
					QlmProductProperty item = new QlmProductProperty(GetNewGuid(), name, category, null, "String", "", EProductPropertyEnforce.None);
					_properties.Add(item);
					return;
				}
				num++;
			}
		}

		public IQlmProductProperty AddProductProperty(string guid, string category, string name, string type, string help, string val)
		{
			return AddProductPropertyEx1(guid, category, name, type, help, val, EProductPropertyEnforce.None);
		}

		/// <summary>
		/// The type is lower-cased before it is stored, so items added here carry "int" or "bool".
		/// Deserialize keeps the XML's own casing. Convert.ToInt32 throws on non-numeric text, and
		/// Convert.ToBoolean throws on anything but "true" or "false". Duplicate names are not
		/// checked.
		/// </summary>
		public IQlmProductProperty AddProductPropertyEx1(string guid, string category, string name, string type, string help, string val, EProductPropertyEnforce enforce)
		{
			type = type.ToLower();
			object obj = null;
			if (type == "int")
			{
				obj = Convert.ToInt32(val);
			}
			else if (type == "bool")
			{
				obj = Convert.ToBoolean(val);
			}
			else
			{
				obj = val;
			}
			IQlmProductProperty qlmProductProperty = new QlmProductProperty(guid, name, category, obj, type, help, enforce);
			_properties.Add(qlmProductProperty);
			return qlmProductProperty;
		}

		/// <summary>
		/// \w also matches digits, so "{1}" is removed, while an empty "{}" and names containing
		/// spaces stay in the message.
		/// </summary>
		public static string ClearUnsetProductProperties(char leftSeparator, char rightSeparator, string message)
		{
			// Removes placeholders such as "{Name1}" when the separators are '{' and '}'. The
			// separators are escaped, so regex characters can serve as well.
			return new Regex(string.Format("{0}\\w[\\w\\d]*{1}", Regex.Escape(leftSeparator.ToString()), Regex.Escape(rightSeparator.ToString()))).Replace(message, string.Empty);
		}

		public static string GetNewGuid()
		{
			// Wraps a standard hyphenated GUID as "{PP…}".
			return "{PP" + Guid.NewGuid().ToString() + "}";
		}

		/// <summary>
		/// Copies only PropValue, matching items by ID case-insensitively. IDs that are not in this
		/// list are ignored.
		/// </summary>
		public void SetValues(string xmlValues)
		{
			if (string.IsNullOrEmpty(xmlValues))
			{
				return;
			}
			QlmProductProperties qlmProductProperties = new QlmProductProperties(xmlValues);
			foreach (IQlmProductProperty property in qlmProductProperties.Properties)
			{
				// The cast holds because the temporary set was filled by Deserialize, which
				// creates QlmProductProperty items.
				QlmProductProperty qlmProductProperty = (QlmProductProperty)property;
				IQlmProductProperty propertyByID = GetPropertyByID(qlmProductProperty.ID);
				if (propertyByID != null)
				{
					propertyByID.PropValue = qlmProductProperty.PropValue;
				}
			}
		}

		public void SetValuesFromDefaultValues()
		{
			foreach (QlmProductProperty item in Properties)
			{
				if (item != null)
				{
					item.PropValue = item.DefaultValue;
				}
			}
		}

		/// <summary>
		/// skipPP is excluded by reference, which lets a caller ask whether any other item already
		/// uses the category and name pair.
		/// </summary>
		public bool FindProperty(string category, string name, QlmProductProperty skipPP)
		{
			foreach (QlmProductProperty item in _properties)
			{
				if (skipPP != null && skipPP == item)
				{
					continue;
				}
				int num;
				if (string.Compare(item.Name, name, ignoreCase: true) == 0)
				{
					num = ((string.Compare(item.Category, category, ignoreCase: true) == 0) ? 1 : 0);
					if (num == 1)
					{
						return true;
					}
				}
			}
			return false;
		}

		public IQlmProductProperty GetPropertyByID(string id)
		{
			foreach (IQlmProductProperty item in _properties)
			{
				if (string.Compare(item.ID, id, ignoreCase: true) == 0)
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// Ignores category and returns the first item with the name.
		/// </summary>
		public QlmProductProperty GetProperty(string name)
		{
			foreach (QlmProductProperty item in _properties)
			{
				if (string.Compare(item.Name, name, ignoreCase: true) == 0)
				{
					return item;
				}
			}
			return null;
		}

		public IQlmProductProperty GetProperty(string category, string name)
		{
			foreach (QlmProductProperty item in _properties)
			{
				int num;
				if (string.Compare(item.Name, name, ignoreCase: true) == 0)
				{
					num = ((string.Compare(item.Category, category, ignoreCase: true) == 0) ? 1 : 0);
					if (num == 1)
					{
						return item;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Unless alwaysMergeValue is set, incoming items are skipped when their value is null or
		/// their LastValueUpdate is not later than one second before the current UTC time. Items
		/// with no target of the same category and name are skipped as well.
		/// </summary>
		public void MergeProperties(IQlmProductProperties mergeProperties, bool alwaysMergeValue)
		{
			if (mergeProperties == null || mergeProperties.Count <= 0)
			{
				return;
			}
			DateTime dateTime = DateTime.UtcNow.AddMilliseconds(-1000.0);
			foreach (QlmProductProperty property in mergeProperties.Properties)
			{
				if (!alwaysMergeValue)
				{
					if (property.PropValue == null)
					{
						continue;
					}
					if (property.LastValueUpdate <= dateTime)
					{
						continue;
					}
				}
				IQlmProductProperty property2 = GetProperty(property.Category, property.Name);
				if (property2 == null)
				{
					continue;
				}
				// The type test is case-sensitive "Int". Here Increment adds and Decrement
				// subtracts, so a target of 10 with an incoming 3 becomes 13 or 7. Both values
				// must be boxed ints to unbox. A non-default operation other than these two leaves
				// the value unchanged.
				if (property2.Type == "Int")
				{
					int num;
					if (property.Operation != default(EProductPropertyOperation))
					{
						if (property.Operation == EProductPropertyOperation.Increment)
						{
							num = (int)property2.PropValue;
							int num2 = (int)property.PropValue;
							property2.PropValue = num + num2;
						}
						else if (property.Operation == EProductPropertyOperation.Decrement)
						{
							num = (int)property2.PropValue;
							int num3 = (int)property.PropValue;
							int num4 = num - num3;
							property2.PropValue = num4;
						}
					}
					else
					{
						property2.PropValue = property.PropValue;
					}
				}
				else
				{
					property2.PropValue = property.PropValue;
				}
				// The expiry date is copied whenever an item is merged, whatever its type or
				// operation.
				property2.ExpiryDate = property.ExpiryDate;
			}
		}

		public void AddProductProperty(IQlmProductProperty pp)
		{
			_properties.Add(pp);
		}

		public void RemoveProductProperty(IQlmProductProperty pp)
		{
			_properties.Remove(pp);
		}

		public void ClearProductProperties()
		{
			_properties.Clear();
		}

		/// <summary>
		/// Returns a new array in list order, which is empty rather than null when there are no
		/// items, unlike GetSortedList.
		/// </summary>
		public IQlmProductProperty[] GetProperties()
		{
			IQlmProductProperty[] array = new IQlmProductProperty[_properties.Count];
			int num = 0;
			foreach (IQlmProductProperty property in _properties)
			{
				array[num] = property;
				num++;
			}
			return array;
		}

		/// <summary>
		/// Concatenates the Res_PropDisplay format for each item that has both a name and a value.
		/// The resource string sets the separators, and the result is an empty string when nothing
		/// qualifies.
		/// </summary>
		public string BuildPropertiesDisplay()
		{
			string text = string.Empty;
			if (_properties != null)
			{
				foreach (IQlmProductProperty property in _properties)
				{
					if (property != null && property.PropValue != null && property.Name != null)
					{
						text += string.Format(Resources.Res_PropDisplay, property.Name, property.PropValue.ToString());
					}
				}
				return text;
			}
			return text;
		}
	}
}
