/*
 * Keeps a bindable list of product properties and converts it to and from XML. The constructors
 * copy another container or parse XML through Deserialize, and one of them first checks a
 * signature with a public key through QlmLicense. Deserialize can unwrap an outer root element. It
 * reads the activation key and one property per node, typing each value by its Type string.
 * Serialize writes the list back and caches the text that XmlValue exposes.
 * CheckEnforcedProperties, SetValues and MergeProperties compare or copy values from a second
 * container, matched by category and name or by Guid.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml;

namespace QlmLicenseLib
{
	/// <summary>
	/// Product properties container.
	/// </summary>
	[Guid("5F9C116C-E2B9-4E7E-9CC3-EE21C0E2A085")]
	[ProgId("Bratelor.QlmProductProperties")]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class QlmProductProperties : IQlmProductProperties
	{
		#region Private Members

		/// <summary>
		/// Properties returns this list itself and its setter replaces it, so lookups, Serialize
		/// and callers all work on whatever list was assigned last.
		/// </summary>
		private BindingList<IQlmProductProperty> propertyList = new BindingList<IQlmProductProperty>();
		private DateTime lastDefinitionUpdate;
		private DateTime lastValueUpdate;
		/// <summary>
		/// Set by the XML constructors and by Serialize, but not by Deserialize, so after a
		/// separate Deserialize call it need not match the list.
		/// </summary>
		private string xmlValueText;
		private string activationKey;


		#endregion

		#region Public Methods

		/// <summary>
		/// Initializes a new instance of the <see cref="QlmProductProperties"/> class.
		/// </summary>
		public QlmProductProperties()
		{
		}

		/// <summary>
		/// Each property is rebuilt through QlmProductProperty's copy constructor, so every entry
		/// in src must be a QlmProductProperty for the cast to succeed. The remaining fields are
		/// assigned directly.
		/// </summary>
		public QlmProductProperties( QlmProductProperties src )
		{
			foreach( var pp in src.propertyList )
				propertyList.Add( new QlmProductProperty( (QlmProductProperty)pp ) );
			lastDefinitionUpdate = src.lastDefinitionUpdate;
			lastValueUpdate = src.lastValueUpdate;
			xmlValueText = src.xmlValueText;
			activationKey = src.activationKey;
		}


		/// <summary>
		/// No signature is checked here. Because Deserialize catches its own errors, malformed XML
		/// leaves an empty or partial list rather than throwing.
		/// </summary>
		public QlmProductProperties(String xmlValue)
		{
			xmlValueText = xmlValue;

			Deserialize(xmlValue);
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="QlmProductProperties"/> class.
		/// </summary>
		/// <param name="xmlValue">Xml encoded value of <see cref="QlmProductProperties"/>.</param>
		/// <param name="publicKey"></param>
		public QlmProductProperties(String xmlValue, string publicKey)
		{
			var errMessage = String.Empty;
			xmlValueText = xmlValue;
			// The signature is checked before any parsing, so a rejected document never fills the
			// list. The detail in errMessage is not carried into the thrown exception.
			bool invalidSignature = !ValidateSignature(xmlValue, publicKey, out errMessage);
			if (invalidSignature)
				throw new Exception(MessageKeys.Resolve(190886));
			Deserialize(xmlValue);
		}



		/// <summary>
		/// Returns null rather than an empty array when there are no properties. Otherwise ret and
		/// prodProps are the same array, so sorting prodProps after the assignment still sorts the
		/// result, using the elements' own comparison.
		/// </summary>
		public IQlmProductProperty[] GetSortedList()
		{
			IQlmProductProperty[] ret = null;
			if (propertyList.Count > 0)
			{
				IQlmProductProperty[] prodProps = new IQlmProductProperty[propertyList.Count];
				propertyList.CopyTo( prodProps, 0 );
				ret = prodProps;
				Array.Sort( prodProps );
			}
			return ret;
		}


		/// <summary>
		/// Compare the object properties against a xml content to check the signature.
		/// </summary>
		/// <param name="xmlValue">Valid product properties xml value encoded in xml, where properties is root element.</param>
		/// <param name="publicKey">Public key used to verify the signature.</param>
		/// <param name="errorMessage">On return, if signature fails, will contain a error message.</param>
		/// <returns></returns>
		public bool ValidateSignature (string xmlValue, string publicKey, out string errorMessage)
		{
			errorMessage = string.Empty;
			// A temporary QlmLicense is built only to reach its ValidateSignature. Both the result
			// and errorMessage come straight from that call.
			QlmLicense lic = new QlmLicense( false, string.Empty, string.Empty, string.Empty, false );
			return lic.ValidateSignature( xmlValue, publicKey, out errorMessage );
		}


		/// <summary>
		/// Deserialize the xml properties into the container.
		/// </summary>
		/// <param name="xmlContent">String containing xml properties, where properties is root element.</param>
		public void Deserialize(String xmlContent)
		{
			try
			{
				if (string.IsNullOrEmpty(xmlContent))
					return;

				XmlDocument doc = new XmlDocument();
				// With no resolver, the parser does not fetch external DTDs or entities referenced
				// by the XML.
				doc.XmlResolver = null;
				doc.LoadXml(xmlContent);

				// When the root has one particular name, its nested properties element is lifted
				// out and reparsed, so the code below sees that element as the root. If the child
				// is missing, the original document is used.
				if (doc.DocumentElement.Name == MessageKeys.Resolve(190687))
				{
					XmlNode nodeQlmProductProperties = doc.DocumentElement.SelectSingleNode(MessageKeys.Resolve(190659));
					if (nodeQlmProductProperties != null)
					{
						xmlContent = nodeQlmProductProperties.OuterXml;
						doc.LoadXml(xmlContent);
					}
				}

				// If the expected root is absent, root is null and the next line throws. The outer
				// catch absorbs this and the list is left unchanged.
				XmlNode root = doc.SelectSingleNode(MessageKeys.Resolve(191281));
				XmlNode nodeActivationKey = root.SelectSingleNode(MessageKeys.Resolve(191271));
				if (nodeActivationKey != null)
					activationKey = nodeActivationKey.Select(MessageKeys.Resolve(191251), "");

				// Properties are appended, so calling Deserialize on a filled container adds
				// entries rather than replacing them. Field-level parse errors are caught locally,
				// so a property is still added with defaults for that field.
				XmlNodeList nl = root.SelectNodes(MessageKeys.Resolve(191245));
				foreach (XmlNode node in nl)
				{
					QlmProductProperty pp = new QlmProductProperty();
					// IsNew stays true while fields are assigned and is cleared only after the
					// property has been added to the list.
					pp.IsNew = true;
					pp.Guid = node.Select(MessageKeys.Resolve(191347), string.Empty);
					pp.Name = node.Select(MessageKeys.Resolve(191324), string.Empty);
					pp.Category = node.Select(MessageKeys.Resolve(191236), string.Empty);
					pp.Type = node.Select(MessageKeys.Resolve(191344), string.Empty);

					var valDef = node.Select(MessageKeys.Resolve(191339), string.Empty);
					var val = node.Select(MessageKeys.Resolve(191322), string.Empty);

					// One type string gives int values, another gives bool values through
					// ParseBool, and anything else stays a string. In the int branch, a bad
					// default throws before Value is parsed, so neither is set: a default of "x"
					// with a value of "5" leaves Value unset.
					if (pp.Type == MessageKeys.Resolve(191334))
					{
						try
						{
							if (!string.IsNullOrEmpty(valDef))
								pp.ValueDefault = int.Parse(valDef);

							if (!string.IsNullOrEmpty(val))
								pp.Value = int.Parse(val);
						}
						catch
						{
						}
					}
					else if (pp.Type == MessageKeys.Resolve(191319))
					{
						pp.ValueDefault = ParseBool(valDef);
						pp.Value = ParseBool(val);
					}
					else
					{
						pp.ValueDefault = valDef;
						pp.Value = val;
					}

					pp.Help = node.Select(MessageKeys.Resolve(191306), string.Empty);

					var dateText = node.Select(MessageKeys.Resolve(191309), string.Empty);
					if (!string.IsNullOrEmpty(dateText))
					{
						try
						{
							// The text must match the single format exactly under the invariant
							// culture. Otherwise the property keeps its default date.
							pp.LastDefinitionUpdate = DateTime.ParseExact(dateText, MessageKeys.Resolve(191408), CultureInfo.InvariantCulture);
						}
						catch
						{
						}
					}

					dateText = node.Select(MessageKeys.Resolve(191382), string.Empty);
					if (!string.IsNullOrEmpty(dateText))
					{
						try
						{
							pp.LastValueUpdate = DateTime.ParseExact(dateText, MessageKeys.Resolve(191408), CultureInfo.InvariantCulture);
						}
						catch
						{
						}
					}

					var operation = node.Select(MessageKeys.Resolve(191093), string.Empty);
					if (!string.IsNullOrEmpty(operation))
					{
						try
						{
							// Enum.Parse here is case-sensitive and also accepts numeric text.
							// Unrecognised text leaves the operation at its default.
							pp.PropertyOperationType = (EProductPropertyOperation)Enum.Parse(typeof(EProductPropertyOperation), operation);
						}
						catch
						{
						}
					}

					dateText = node.Select(MessageKeys.Resolve(191075), string.Empty);
					if (!string.IsNullOrEmpty(dateText))
					{
						try
						{
							pp.LastOperationUpdate = DateTime.ParseExact(dateText, MessageKeys.Resolve(191408), CultureInfo.InvariantCulture);
						}
						catch
						{
						}
					}

					var enforceText = node.Select(MessageKeys.Resolve(191059), string.Empty);
					if (!string.IsNullOrEmpty(enforceText))
					{
						try
						{
							pp.Enforce = (EProductPropertyEnforce)Enum.Parse(typeof(EProductPropertyEnforce), enforceText);
						}
						catch
						{
						}
					}

					// If a later node throws outside the inner catches, the properties already
					// added stay in the list.
					propertyList.Add(pp);
					pp.IsNew = false;
				}
			}
			catch (Exception)
			{
				//eat any exceptions
			}
		}


		/// <summary>
		/// Returns true when the XML is null or empty, when no entry has the requested enforce
		/// level, or when an enforced entry has no local property with the same category and name.
		/// It stops at the first mismatch and puts the name, the expected value and the actual
		/// value into errorMessage.
		/// </summary>
		public bool CheckEnforcedProperties(string enforceProductPropertiesXml, EProductPropertyEnforce enforce, out string errorMessage)
		{
			bool ret = true;
			errorMessage = string.Empty;

			if (!string.IsNullOrEmpty(enforceProductPropertiesXml))
			{
				IQlmProductProperties enforceProductProperties = new QlmProductProperties(enforceProductPropertiesXml);

				foreach (var ppEnforce in enforceProductProperties.Properties)
				{
					//skip null properties
					var ppVal = GetProperty(ppEnforce.Category, ppEnforce.Name);
					if (ppVal == null)
						continue;


					if (ppEnforce.Enforce != enforce)
						continue;


					// The local type, lowercased, selects the comparison. Three types use
					// object.Equals, so a boxed int 5 and the string "5" differ. One type uses
					// QlmHardware.IsMatch, one uses wildcard matching, and every other type uses a
					// case-insensitive string compare.
					string type = ppVal.Type.ToLower();
					if (type == MessageKeys.Resolve(189781) || type == MessageKeys.Resolve(189769) || type == MessageKeys.Resolve(189761))
					{
						if (!object.Equals(ppVal.Value, ppEnforce.Value))
						{
							errorMessage = String.Format( AppResources.ProductPropertyEnforceWarning, ppVal.Name, ppEnforce.Value,
								ppVal.Value );
							return false;
						}
					}
					else if (type == MessageKeys.Resolve(189764))
					{
						QlmHardware hardware = new QlmHardware();
						if (!hardware.IsMatch(ppEnforce.Value.ToString(), ppVal.Value.ToString()))
						{
							errorMessage = String.Format(AppResources.ProductPropertyEnforceWarning, ppVal.Name, ppEnforce.Value,
								ppVal.Value);
							return false;
						}
					}
					else if (type == MessageKeys.Resolve(189875))
					{
						if (!IsMatchForWildcards(ppVal.Value.ToString(), ppEnforce.Value.ToString()))
						{
							errorMessage = String.Format(AppResources.ProductPropertyEnforceWarning, ppVal.Name, ppEnforce.Value,
								ppVal.Value);
							return false;
						}
					}
					else
					{
						if (String.Compare(ppVal.Value.ToString(), ppEnforce.Value.ToString(), true) != 0)
						{
							errorMessage = String.Format(AppResources.ProductPropertyEnforceWarning, ppVal.Name, ppEnforce.Value,
								ppVal.Value);
							return false;
						}
					}
				}
			}

			return ret;
		}


		/// <summary>
		/// The product value is split on commas into tokens. Each enforce part is wrapped in two
		/// strings from MessageKeys and searched for with Contains in each token. For "a&amp;b",
		/// both parts must each appear in some token; for "a|b" or a plain "a", one match is
		/// enough.
		/// </summary>
		private bool IsMatchForWildcards(string productValue, string enforceValue)
		{
			var tokens = productValue.Split(new char[] { ',' }, StringSplitOptions.None);
			// A value that contains both '&' and '|' is split only on '&', so any '|' stays inside
			// the parts.
			char separator = enforceValue.Contains('&') ? '&' : '|';
			var parts = enforceValue.Split(new char[] { separator }, StringSplitOptions.None);
			bool all = (separator == '&');

			if (all)
			{
				return parts.All(part => tokens.Any(token => token.Contains(MessageKeys.Resolve(188786) + part + MessageKeys.Resolve(188788))));
			}
			else
			{
				return parts.Any(part => tokens.Any(token => token.Contains(MessageKeys.Resolve(188778) + part + MessageKeys.Resolve(188776))));
			}
		}


		/// <summary>
		/// Two specific strings map to false and true. Anything else goes through
		/// Convert.ToBoolean, which accepts "true" or "false" in any case. Null, empty or
		/// unparseable text yields false.
		/// </summary>
		private bool ParseBool(string val)
		{
			bool ret = false;
			try
			{
				if (!string.IsNullOrEmpty(val))
				{
					if (val == MessageKeys.Resolve(189461))
					{
						ret = false;
					}
					else if (val == MessageKeys.Resolve(189448))
					{
						ret = true;
					}
					else
					{
						ret = Convert.ToBoolean(val);
					}
				}
			}
			catch
			{
			}

			return ret;
		}


		/// <summary>
		/// Serialize the properties into xml.
		/// </summary>
		/// <returns></returns>
		public string Serialize()
		{
			string ret;
			// An empty list clears the cached XmlValue and returns an empty string, not an empty
			// root element.
			if (propertyList == null || propertyList.Count == 0)
			{
				XmlValue = string.Empty;
				ret = string.Empty;
			}
			else
			{
				IsXmlArgument xml = new IsXmlArgument();
				xml.StartElement(MessageKeys.Resolve(189630));
				foreach (QlmProductProperty pp in propertyList)
				{
					// Serializing gives a new Guid to each property that has none, so it changes
					// the list entries as a side effect.
					if (string.IsNullOrEmpty(pp.Guid))
						pp.Guid = GetNewGuid();

					pp.Serialize(xml);
				}
				xml.EndElement();
				// Caching the text here keeps XmlValue equal to the last Serialize output.
				xmlValueText = xml.GetXml();
				ret = xmlValueText;
			}
			return ret;
		}


		/// <summary>
		/// Add a new product property with a default name that is not in use yet.
		/// </summary>
		public void AddNewProductProperty()
		{
			// Builds names from a base name and a counter from 1 to 999 in a fixed category, and
			// adds the first name not yet taken. If all 999 are taken, nothing is added.
			String pname = MessageKeys.Resolve(189684);
			String pcat = MessageKeys.Resolve(189690);

			for (int i = 1; i < 1000; i++)
			{
				var pn = String.Format(MessageKeys.Resolve(189661), pname, i);
				if (!FindProperty(pcat, pn, null))
				{
					// The new property starts with a null value, a fixed type and empty help.
					var npp = new QlmProductProperty(GetNewGuid(), pn, pcat, null, MessageKeys.Resolve(190249),
						"", EProductPropertyEnforce.None);
					propertyList.Add(npp);
					return;
				}
			}
		}


		/// <summary>
		/// Add a product property.
		/// </summary>
		public IQlmProductProperty AddProductProperty(string guid, string category, string name, string type, string help, string val)
		{
			IQlmProductProperty ret = null;

			// Same as AddProductPropertyEx1 with enforce set to None.
			ret = this.AddProductPropertyEx1(guid, category, name, type, help, val, EProductPropertyEnforce.None);

			return ret;
		}


		/// <summary>
		/// The type is lowercased and stored that way. int.Parse and Convert.ToBoolean are not
		/// guarded, so bad text throws and nothing is added. The guid, category and name are stored
		/// as given, with no duplicate check.
		/// </summary>
		public IQlmProductProperty AddProductPropertyEx1(string guid, string category, string name, string type, string help, string val, EProductPropertyEnforce enforce)
		{
			IQlmProductProperty ret = null;
			object value = null;
			type = type.ToLower();
			bool isNumber = string.Equals(type, MessageKeys.Resolve(190300));
			if (isNumber)
			{
				value = int.Parse(val);
			}
			else if (string.Equals(type, MessageKeys.Resolve(190288)))
			{
				value = Convert.ToBoolean(val);
			}
			else
			{
				value = val;
			}

			var npp = new QlmProductProperty(guid, name, category, value, type, help, enforce);
			propertyList.Add(npp);

			ret = npp;
			return ret;
		}

		/// <summary>
		/// Remove special characters.
		/// </summary>
		/// <param name="message"></param>
		/// <returns></returns>
		public static string ClearUnsetProductProperties(char leftSeparator, char rightSeparator, string message)
		{
			// For example, with '[' and ']' the text "[abc] [d]" becomes "abc d". Escaping lets
			// regex metacharacters be used as separators.
			string ret = message;
			// Both characters are escaped and matched as alternatives, so every occurrence of
			// either is removed.
			var regexPattern = string.Format("{0}|{1}", Regex.Escape(leftSeparator.ToString()), Regex.Escape(rightSeparator.ToString()));
			var regex = new Regex( regexPattern );
			ret = regex.Replace( ret, string.Empty );
			return ret;
		}


		/// <summary>
		/// Wraps the hyphenated text of a fresh Guid in braces, the same shape that
		/// Guid.ToString("B") gives.
		/// </summary>
		public static string GetNewGuid()
		{
			string ret = null;
			Guid guid = Guid.NewGuid();
			ret = "{" + guid.ToString() + "}";
			return ret;
		}

		/// <summary>
		/// Set the values of the existing properties from the supplied xml.
		/// </summary>
		/// <param name="xmlValues"></param>
		public void SetValues(string xmlValues)
		{
			// Only values are copied, matched by Guid without regard to case. Incoming entries
			// with no local Guid are ignored and no properties are created. The XML is parsed
			// without a signature check.
			if (!String.IsNullOrEmpty(xmlValues))
			{
				QlmProductProperties newPPs = new QlmProductProperties(xmlValues);

				foreach (QlmProductProperty pp in newPPs.Properties)
				{
					bool found = false;
					IQlmProductProperty ppfound = GetPropertyByID(pp.Guid);
					if (ppfound != null)
						found = true;

					if (found)
					{
						ppfound.Value = pp.Value;
					}
				}
			}
		}


		/// <summary>
		/// Fill in the properties with valid defined defaults.
		/// </summary>
		public void SetValuesFromDefaultValues()
		{
			// Every non-null entry has its default copied over its current value, even when that
			// default is null.
			foreach (QlmProductProperty pp in this.Properties)
			{
				bool found = false;
				if (pp != null)
					found = true;

				if (found)
				{
					pp.Value = pp.ValueDefault;
				}
			}
		}


		/// <summary>
		/// Find a specific property of category and name.
		/// </summary>
		/// <param name="category"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public bool FindProperty(string category, string name, QlmProductProperty skipPP)
		{
			// Name and category are compared without regard to case. skipPP excludes one instance,
			// compared by reference, so a caller can test for a clash while ignoring that
			// instance.
			bool ret = false;

			foreach (QlmProductProperty pp in propertyList)
			{
				if (skipPP != null && skipPP == pp)
					continue;

				if (string.Compare(pp.Name, name, true) == 0 && string.Compare(pp.Category, category, true) == 0)
				{
					ret = true;
					break;
				}
			}
			return ret;
		}


		/// <summary>
		/// Find a product property by Guid.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public IQlmProductProperty GetPropertyByID(string id)
		{
			// The Guid is compared without regard to case, and the first match wins, so any later
			// entries with the same Guid are never returned.
			foreach (var pp in propertyList)
				if (string.Compare(pp.Guid, id, true) == 0)
					return pp;

			return null;
		}


		/// <summary>
		/// Find the product property object represented by the name supplied.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public QlmProductProperty GetProperty( string name )
		{
			// Only the name is compared and the category is ignored, so if two categories share a
			// name, the first one in list order is returned.
			foreach( QlmProductProperty pp in propertyList )
				if( string.Compare( pp.Name, name, true ) == 0 )
					return pp;

			return null;
		}


		/// <summary>
		/// Request product property using supplied category and name.
		/// </summary>
		/// <param name="category"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public IQlmProductProperty GetProperty(String category, String name)
		{
			IQlmProductProperty ret = null;

			foreach (QlmProductProperty pp in propertyList)
			{
				// Both parts must match without regard to case under the current culture. The
				// first match wins, and null is returned if there is none.
				if (string.Compare(pp.Name, name, StringComparison.CurrentCultureIgnoreCase) == 0
					&& string.Compare(pp.Category, category, StringComparison.CurrentCultureIgnoreCase) == 0)
				{
					ret = pp;
					break;
				}
			}
			return ret;
		}

		/// <summary>
		/// Loop through the properties in mergeProperties and update the matching local properties.
		/// </summary>
		/// <param name="mergeProperties"></param>
		/// <param name="alwaysMergeValue"></param>
		public void MergeProperties(IQlmProductProperties mergeProperties, bool alwaysMergeValue)
		{
			if (mergeProperties != null && mergeProperties.Count != 0)
			{
				// The cutoff is 1000 seconds before the current UTC time. Without
				// alwaysMergeValue, an incoming value last updated 1200 seconds ago is skipped,
				// and so is a null value.
				DateTime date = DateTime.UtcNow;
				date = date.AddSeconds(-1000);
				foreach (QlmProductProperty pp in mergeProperties.Properties)
				{
					// This is equivalent to alwaysMergeValue || (pp.Value != null &&
					// pp.LastValueUpdate > date).
					var merge = (!alwaysMergeValue && (pp.Value != null && pp.LastValueUpdate > date)) || (alwaysMergeValue);
					if (merge)
					{
						var ppoepp = GetProperty(pp.Category, pp.Name);
						// Only properties that already exist locally are updated; incoming
						// properties with no local match by category and name are passed over.
						var needsCreation = ppoepp == null;

						if (!needsCreation)
						{
							// The type is compared with case. For that type, when an operation is
							// set, the values are combined rather than copied: local 10 and
							// incoming 3 give 13 for Increment and 7 for Decrement. Both values
							// are cast to int, and any other operation leaves the value unchanged.
							if (String.Equals(ppoepp.Type, MessageKeys.Resolve(190424)) && pp.PropertyOperationType != EProductPropertyOperation.None)
							{
								var doIncrement = (pp.PropertyOperationType == EProductPropertyOperation.Increment);
								var curVal = (int)ppoepp.Value;
								var btVal = (int)pp.Value;
								if (doIncrement)
								{
									ppoepp.Value = (object)(curVal + btVal);
								}
								else if (pp.PropertyOperationType == EProductPropertyOperation.Decrement)
								{
									ppoepp.Value = (object)(curVal - btVal);
								}
							}
							else
							{
								ppoepp.Value = pp.Value;
							}
							// The operation is copied after the value in every matched case,
							// including plain copies.
							ppoepp.PropertyOperation = pp.PropertyOperation;
						}
					}
				}
			}
		}


		/// <summary>
		/// Appends as given, with no check for duplicates.
		/// </summary>
		public void AddProductProperty(IQlmProductProperty pp)
		{
			propertyList.Add(pp);
		}

		public void RemoveProductProperty(IQlmProductProperty pp)
		{
			// Removes only the first entry equal to pp and does nothing if pp is absent.
			propertyList.Remove(pp);
		}


		/// <summary>
		/// Clear all properties.
		/// </summary>
		public void ClearProductProperties()
		{
			propertyList.Clear();
		}


		/// <summary>
		/// Hands out the live list, so changes made through it change this container directly.
		/// </summary>
		public BindingList<IQlmProductProperty> Properties
		{
			get
			{
				return propertyList;
			}
			set
			{
				propertyList = value;
			}
		}


		public int Count
		{
			get
			{
				return propertyList.Count;
			}
		}

		/// <summary>
		/// Copies references into a new array in list order. Unlike GetSortedList, this returns an
		/// empty array when the list is empty.
		/// </summary>
		public IQlmProductProperty[] GetProperties()
		{
			IQlmProductProperty[] pps = new IQlmProductProperty[propertyList.Count];

			int i = 0;
			foreach (var pp in propertyList)
			{
				pps[i] = pp;
				i++;
			}
			return pps;
		}

		public string BuildPropertiesDisplay()
		{
			string ret = string.Empty;

			if (propertyList != null)
				foreach (var pp in propertyList)
					if (pp != null && pp.Name != null && pp.Value != null)
					{
						// One formatted entry per property with a non-null name and value is
						// appended in list order. The result is empty if none qualify.
						ret = string.Concat( ret, string.Format(MessageKeys.Resolve(188719), pp.Name, pp.Value.ToString()) );
					}
			return ret;
		}

		#endregion


		#region Properties

		/// <summary>
		/// Only the copy constructor fills this. Deserialize sets the per-property dates, not this
		/// container-level one.
		/// </summary>
		public DateTime LastDefinitionUpdate
		{
			get { return lastDefinitionUpdate; }
			set { lastDefinitionUpdate = value; }
		}


		/// <summary>
		/// Gets or sets the last value update.
		/// </summary>
		/// <value>
		/// The last value update.
		/// </value>
		public DateTime LastValueUpdate
		{
			get { return lastValueUpdate; }
			set { lastValueUpdate = value; }
		}


		public String XmlValue
		{
			get
			{
				return xmlValueText;
			}
			set
			{
				xmlValueText = value;
			}
		}


		/// <summary>
		/// Filled by Deserialize when an activation key node is present, and copied by the copy
		/// constructor. Serialize does not write it.
		/// </summary>
		public String ActivationKey
		{
			get
			{
				return activationKey;
			}
			set
			{
				activationKey = value;
			}
		}

		#endregion

	}
}
