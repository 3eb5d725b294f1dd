using QlmAspService;
using QlmCommonLib;
using QlmLicenseLib.Interops;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Runtime.InteropServices;

using QlmRegistryLib;
using System.Globalization;
using System.Text.RegularExpressions;

namespace QlmLicenseLib
{
    [ProgId("Bratelor.QlmProductProperties")] // Programmatic identifier (ProgID) is a human readable, shortened string  form of a GUID (example: Bratelor.QlmProductProperties), used to identify registered class.
    [Guid("5F9C116C-E2B9-4E7E-9CC3-EE21C0E2A085")]
    [ComVisible(true)]
    public class QlmProductProperties : IQlmProductProperties
    {
        #region private vars

        /// <summary>
        /// List of properties within this class.
        /// </summary>
        private BindingList<IQlmProductProperty> _properties = new BindingList<IQlmProductProperty>();

        /// <summary>
        /// Indicates the last time this object was updated.
        /// </summary>
        private DateTime _lastDefinitionUpdate;

        /// <summary>
        /// Indicates the last time the values this object was updated.
        /// </summary>
        private DateTime _lastValueUpdate;

        /// <summary>
        /// Xml value of the properties.
        /// </summary>
        private string _xmlValue;

        /// <summary>
        /// Activation key.
        /// </summary>
        private string _activationKey;

        #endregion private vars

        #region constructors

        public QlmProductProperties()
        {

        }

        /// <summary>
        /// Copy constructor that wraps each entry in a new QlmProductProperty, so later edits to
        /// the copy's entries do not reach the source's entries.
        /// </summary>
        public QlmProductProperties(QlmProductProperties src)
        {
            foreach (IQlmProductProperty pp in src._properties)
            {
                var c = new QlmProductProperty(pp);
                _properties.Add(c);
            }

            LastDefinitionUpdate = src.LastDefinitionUpdate;
            LastValueUpdate = src.LastValueUpdate;
            XmlValue = src.XmlValue;
            _activationKey = src._activationKey;
        }

        /// <summary>
        /// Parses xmlValue without any signature check. Malformed XML yields an empty or partly
        /// filled list rather than an exception, because Deserialize swallows errors.
        /// </summary>
        public QlmProductProperties(string xmlValue)
        {
            XmlValue = xmlValue;
            Deserialize(XmlValue);
        }

        public QlmProductProperties(string xmlValue, string publicKey)
        {
            string errMsg;

            // XmlValue is assigned before the check, but a failed check throws, so the caller
            // never receives the half-built object.
            XmlValue = xmlValue;
            // The signature is verified against the raw text before anything is parsed, so
            // properties never come from unverified XML through this constructor.
            if (!this.ValidateSignature(xmlValue, publicKey, out errMsg))
                throw new SignatureVerificationException(StringResources.__QlmProductProperties_SignatureVerificationFailed);

            Deserialize(XmlValue);
        }

        #endregion constructors

        #region methods

        /// <summary>
        /// Returns an array of properties sorted by their display order property.
        /// </summary>
        /// <returns></returns>
        public IQlmProductProperty[] GetSortedList()
        {
            if (_properties.Count <= 0)
                return null;

            var array = new IQlmProductProperty[_properties.Count];
            _properties.CopyTo(array, 0);
            Array.Sort(array);

            return array;
        }

        /// <summary>
        /// This function validates this Product Properties signature. 
        /// </summary>
        /// <param name="xmlValue"></param>
        /// <param name="publicKey"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool ValidateSignature(string xmlValue, string publicKey, out string errorMessage)
        {
            errorMessage = string.Empty;

            QlmLicense license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            return license.LoadAppSettings(xmlValue, publicKey, out errorMessage);
        }

        /// <summary>
        /// Deserializes xml.
        /// </summary>
        /// <param name="xmlContent"></param>
        public void Deserialize(string xmlContent)
        {
            try
            {
                if (string.IsNullOrEmpty(xmlContent))
                    return;

                var xmlDoc = new XmlDocument();
                // With no resolver, DTDs and external entities in the input are not fetched while
                // loading.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(xmlContent);

                // unwrap the properties if they are held by a wrapper node
                if (xmlDoc.DocumentElement.Name == StringResourceLookup.GetString(51021))
                {
                    // When the root is the wrapper element, the XML is reloaded from the inner
                    // content of the selected child. If that child is missing, the wrapper
                    // document itself is searched and the next lookup finds nothing.
                    var contentNode = xmlDoc.DocumentElement.SelectSingleNode(StringResourceLookup.GetString(51061));
                    if (contentNode != null)
                    {
                        xmlContent = contentNode.InnerXml;
                        xmlDoc.LoadXml(xmlContent);
                    }
                }

                // If this path is missing, the result is null and the next call throws. The outer
                // catch turns that into "no properties loaded".
                var nodeQlmProductProperties = xmlDoc.SelectSingleNode("Root/QlmProductProperties");

                var nodeQlmProductProperty = nodeQlmProductProperties.SelectSingleNode("QlmProductProperty");
                if (nodeQlmProductProperty != null)
                {
                    // The activation key is read from a single QlmProductProperty node directly
                    // under QlmProductProperties, not from the entries under Properties.
                    _activationKey = nodeQlmProductProperty.SelectValue("XmlValue", string.Empty);
                }

                XmlNodeList propertyNodes = nodeQlmProductProperties.SelectNodes("Properties/QlmProductProperty");

                foreach (XmlNode node in propertyNodes)
                {
                    var pp = new QlmProductProperty();
                    // IsLoading stays true while fields are assigned and is cleared only after the
                    // entry is added to the list.
                    pp.IsLoading = true;

                    pp.ID = node.SelectValue("Guid", string.Empty);
                    pp.Name = node.SelectValue("Name", string.Empty);
                    pp.Category = node.SelectValue("Category", string.Empty);
                    pp.PropertyType = node.SelectValue("Type", string.Empty);
                    var strDefaultValue = node.SelectValue(StringResourceLookup.GetString(50785), string.Empty);
                    var strValue = node.SelectValue("Value", string.Empty);

                    if (pp.PropertyType == StringResourceLookup.GetString(50872))
                    {
                        // Parsing uses the current culture. If the default value fails to parse,
                        // the value is not attempted, and both keep their initial contents.
                        try
                        {
                            if (!string.IsNullOrEmpty(strDefaultValue))
                                pp.DefaultValue = Convert.ToInt32(strDefaultValue, CultureInfo.CurrentCulture);

                            if (!string.IsNullOrEmpty(strValue))
                                pp.Value = Convert.ToInt32(strValue, CultureInfo.CurrentCulture);
                        }
                        catch
                        {
                        }
                    }
                    else if (pp.PropertyType == StringResourceLookup.GetString(50796))
                    {
                        // ToBoolean never throws, so an empty or unrecognised text loads as false.
                        pp.DefaultValue = ToBoolean(strDefaultValue);
                        pp.Value = ToBoolean(strValue);
                    }
                    else
                    {
                        pp.DefaultValue = strDefaultValue;
                        pp.Value = strValue;
                    }

                    string help = node.SelectValue("Help", string.Empty);
                    pp.Help = help;

                    var dateValue = node.SelectValue(StringResourceLookup.GetString(50701), string.Empty);
                    if (!string.IsNullOrEmpty(dateValue))
                    {
                        try
                        {
                            // Dates must match the stored format exactly, using the invariant
                            // culture. A date that does not parse is skipped silently.
                            pp.DateCreated = DateTime.ParseExact(dateValue, StringResourceLookup.GetString(50720), CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                        }
                    }

                    dateValue = node.SelectValue(StringResourceLookup.GetString(49623), string.Empty);
                    if (!string.IsNullOrEmpty(dateValue))
                    {
                        try
                        {
                            pp.LastDefinitionUpdate = DateTime.ParseExact(dateValue, StringResourceLookup.GetString(50720), CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                        }
                    }

                    var declareOperation = node.SelectValue("Operation", string.Empty);
                    if (!string.IsNullOrEmpty(declareOperation))
                    {
                        try
                        {
                            // Enum.Parse is case-sensitive here and accepts names or numbers.
                            // Unknown text leaves Operation unchanged.
                            pp.Operation = (EProductPropertyOperation)Enum.Parse(typeof(EProductPropertyOperation), declareOperation);
                        }
                        catch
                        {
                        }
                    }

                    dateValue = node.SelectValue(StringResourceLookup.GetString(49642), string.Empty);
                    if (!string.IsNullOrEmpty(dateValue))
                    {
                        try
                        {
                            pp.LastValueUpdate = DateTime.ParseExact(dateValue, StringResourceLookup.GetString(50720), CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                        }
                    }

                    var enforcePropertyOperation = node.SelectValue("EnforceProperty", string.Empty);
                    if (!string.IsNullOrEmpty(enforcePropertyOperation))
                    {
                        try
                        {
                            pp.Enforce = (EProductPropertyEnforce)Enum.Parse(typeof(EProductPropertyEnforce), enforcePropertyOperation);

                        }
                        catch
                        {
                        }
                    }

                    // An entry is added even if some of its fields failed to parse, so it keeps
                    // the defaults for those fields.
                    _properties.Add(pp);
                    pp.IsLoading = false;
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Checks the enforced properties passed as xmlformat.
        /// </summary>
        /// <param name="enforceProductPropertiesXml">The enforce product properties XML.</param>
        /// <param name="enforce"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool CheckEnforcedProperties(string enforceProductPropertiesXml, EProductPropertyEnforce enforce, out string errorMessage)
        {
            errorMessage = string.Empty;

            if (!string.IsNullOrWhiteSpace(enforceProductPropertiesXml))
            {
                // Enforced XML is parsed without a signature check.
                IQlmProductProperties ePValue = new QlmProductProperties(enforceProductPropertiesXml);

                //define the values in the enforce definitions...
                foreach (IQlmProductProperty pp in ePValue.Properties)
                {
                    IQlmProductProperty pp1 = GetProperty(pp.Category, pp.Name);

                    //is this a definition we want to enforce
                    if (pp1 != null && pp.Enforce == enforce)
                    {
                        //get property value types
                        string valueType = pp1.PropertyType.Trim();

                        switch (valueType)
                        {
                            case "System.String":
                            case "System.Char":
                            case "System.Boolean":
                                {
                                    // object.Equals compares the boxed values, so a string and a
                                    // boolean holding the "same" text count as a mismatch.
                                    if (!object.Equals(pp1.Value, pp.Value))
                                    {
                                        errorMessage = string.Format(StringResources.__CheckEnforcedProperties_Property_MisMatch, pp1.Name, pp.Value, pp1.Value);
                                        return false;
                                    }
                                    break;
                                }

                            case "System.DateTime":
                                {
                                    var hardware = new QlmHardware();
                                    // Dates are compared as strings through
                                    // QlmHardware.AreDatesEqual, not as DateTime values.
                                    if (!hardware.AreDatesEqual(Convert.ToString(pp.Value), Convert.ToString(pp1.Value)))
                                    {
                                        errorMessage = string.Format(StringResources.__CheckEnforcedProperties_Property_MisMatch, pp1.Name, pp.Value, pp1.Value);
                                        return false;
                                    }
                                    break;
                                }

                            case "Bratelor.QlmLicenseLib.QlmProductProperty":
                                {
                                    // The local value is treated as a comma list, and the enforced
                                    // value as an &-list or |-list of items to look for.
                                    if (!this.IsValueFound(Convert.ToString(pp1.Value), Convert.ToString(pp.Value)))
                                    {
                                        errorMessage = string.Format(StringResources.__CheckEnforcedProperties_Property_MisMatch, pp1.Name, pp.Value, pp1.Value);
                                        return false;
                                    }
                                    break;
                                }

                            default:
                                {
                                    // The fallback is a case-insensitive text comparison in the
                                    // current culture. For example, 5 and "5" match.
                                    int result = string.Compare(Convert.ToString(pp1.Value), Convert.ToString(pp.Value), true, CultureInfo.CurrentCulture);

                                    if (result != 0)
                                    {
                                        errorMessage = string.Format(StringResources.__CheckEnforcedProperties_Property_MisMatch, pp1.Name, pp.Value, pp1.Value);
                                        return false;
                                    }
                                    break;
                                }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// If pVal contains any '&amp;', every part must match some item (AND). Otherwise the parts
        /// are split on '|' and one match is enough (OR). Each part is placed into a regular
        /// expression as pattern text, so regex metacharacters in a part act as pattern syntax. A
        /// value with no separator behaves as a single-item OR.
        /// </summary>
        private bool IsValueFound(string pItems, string pVal)
        {
            // Split keeps empty entries, so "a,,b" yields three items, one of them empty.
            string[] items = pItems.Split(',', StringSplitOptions.None);

            char delimiter = pVal.Contains('&') ? '&' : '|';
            string[] properties = pVal.Split(delimiter, StringSplitOptions.None);

            if (delimiter == '&')
            {
                //AND Logic
                return properties.All(s => items.Any(e => Regex.IsMatch(e, string.Concat(StringResourceLookup.GetString(5062), s, StringResourceLookup.GetString(5046)))));
            }
            else
            {
                //OR logic
                return properties.Any(s => items.Any(e => Regex.IsMatch(e, string.Concat(StringResourceLookup.GetString(60786), s, StringResourceLookup.GetString(60651)))));
            }
        }

        /// <summary>
        /// Converts a value to a boolean. Returns false if the value is empty or cannot be converted.
        /// </summary>
        /// <returns></returns>
        private bool ToBoolean(string pValue)
        {
            bool retVal = false;

            try
            {
                if (!string.IsNullOrEmpty(pValue))
                {
                    if (pValue == StringResourceLookup.GetString(55613))
                        retVal = false;
                    else if (pValue == StringResourceLookup.GetString(53616))
                        retVal = true;
                    else
                        retVal = Convert.ToBoolean(pValue);
                }
            }
            catch
            {
            }

            return retVal;
        }

        /// <summary>
        /// Serializes the properties to xml.
        /// </summary>
        /// <returns></returns>
        public string Serialize()
        {
            // Clears XmlValue when the list is empty. Otherwise it caches the produced XML in
            // _xmlValue, so XmlValue reflects the last serialization.
            string retVal;

            if (_properties == null || _properties.Count == 0)
            {
                retVal = string.Empty;
                XmlValue = string.Empty;
            }
            else
            {
                var xml = new IsXmlArgument();
                xml.CreateNode("Root");

                // write out all the data... 
                foreach (QlmProductProperty pp in _properties)
                {
                    // make sure every property has an identifier
                    if (string.IsNullOrEmpty(pp.ID))
                    {
                        // This changes the entry itself, so its new ID persists after
                        // serialization and later ID lookups can find it.
                        pp.ID = GetNewGuid();
                    }

                    pp.Serialize(xml);
                }

                xml.Close();
                retVal = _xmlValue = xml.GetOutPutXml();
            }
            return retVal;
        }

        #region Product Properties

        /// <summary>
        /// Add a Product Property.
        /// </summary>
        public void AddNewProductProperty()
        {
            var category = StringResourceLookup.GetString(54099);
            var prefix = StringResourceLookup.GetString(54119);

            for (var i = 1; i < 1000; i++)
            {
                var name = string.Format(CultureInfo.CurrentUICulture, StringResourceLookup.GetString(54072), prefix, i);

                var exists = FindProperty(category, name, null);
                if (exists)
                    continue;

                var pp = new QlmProductProperty(GetNewGuid(), name, category, null, StringResourceLookup.GetString(43365), "", EProductPropertyEnforce.None);
                _properties.Add(pp);
                break;
            }
        }

        /// <summary>
        /// Adds a new user product property to the list or properties. Returns the newly added property.
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="category"></param>
        /// <param name="name"></param>
        /// <param name="type">.NET Type</param>
        /// <param name="help"></param>
        /// <param name="val"></param>
        public IQlmProductProperty AddProductProperty(string guid, string category, string name, string type, string help, string val)
        {
            return AddProductPropertyEx1(guid, category, name, type, help, val, EProductPropertyEnforce.None);
        }

        /// <summary>
        /// Adds a new user product property to the list or properties. Returns the newly added property.
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="category"></param>
        /// <param name="name"></param>
        /// <param name="type">.NET Type</param>
        /// <param name="help"></param>
        /// <param name="val"></param>
        /// <param name="enforce"></param>
        public IQlmProductProperty AddProductPropertyEx1(string guid, string category, string name, string type, string help, string val, EProductPropertyEnforce enforce)
        {
            IQlmProductProperty newProductProperty = null;
            object valToUse;

            type = type.Trim();

            var isType = type == QlmResources.__QlmLicense_Type;
            if (isType)
            {
                valToUse = Convert.ToInt32(val, CultureInfo.CurrentCulture);
            }
            else
            {
                if (type == StringResourceLookup.GetString(43066))
                {
                    valToUse = Convert.ToBoolean(val);
                }
                else
                {
                    valToUse = val;
                }
            }

            newProductProperty = new QlmProductProperty(guid, name, category, valToUse, type, help, enforce);
            _properties.Add(newProductProperty);

            return newProductProperty;
        }

        /// <summary>
        /// Clears the unset product properties.
        /// </summary>
        public static string ClearUnsetProductProperties(char leftSeparator, char rightSeparator, string message)
        {
            var searchString = string.Format(CultureInfo.CurrentCulture, "{0}.*?{1}", Regex.Escape(leftSeparator.ToString()), Regex.Escape(rightSeparator.ToString()));
            var regEx = new Regex(searchString);
            var retVal = regEx.Replace(message, string.Empty);
            return retVal;
        }

        /// <summary>
        /// Retrieves a new guid.
        /// </summary>
        /// <returns></returns>
        public static string GetNewGuid()
        {
            var guid = Guid.NewGuid();
            // The GUID text is wrapped between two resource strings. Lookups by ID compare the
            // whole wrapped text.
            return string.Concat(StringResourceLookup.GetString(43605), guid.ToString(), StringResourceLookup.GetString(41847));
        }

        /// <summary>
        /// Populates the properties with new values from passed xml.
        /// </summary>
        /// <param name="xmlValues"></param>
        public void SetValues(string xmlValues)
        {
            if (string.IsNullOrWhiteSpace(xmlValues))
                return;

            var pdp = new QlmProductProperties(xmlValues);
            foreach (QlmProductProperty pp in pdp.Properties)
            {
                var prop = GetPropertyByID(pp.ID);
                var wasFound = prop != null;

                // if property was found then overwrite its value
                if (wasFound)
                {
                    prop.Value = pp.Value;
                }
            }
        }

        /// <summary>
        /// Sets the default values of properties based on what is defined in this product.
        /// </summary>
        public void SetValuesFromDefaultValues()
        {
            // Casts each entry to QlmProductProperty. Null entries are skipped.
            foreach (QlmProductProperty pp in this.Properties)
            {
                // get the new value of this property...
                if (pp != null)
                {
                    // set the value of the property.
                    pp.Value = pp.DefaultValue;
                }
            }

        }

        /// <summary>
        /// Find a property by name and category. Optionally you can skip one product propety -usually the latest we added
        /// </summary>
        /// <param name="category">Category of the property</param>
        /// <param name="name">Name of the property</param>
        /// <param name="skipPP">Property to skip</param>
        public bool FindProperty(string category, string name, QlmProductProperty skipPP)
        {
            bool foundIt = false;

            foreach (QlmProductProperty prop in _properties)
            {
                if (skipPP != null && object.ReferenceEquals(skipPP, prop))
                    continue;// we skip this property

                if (string.Compare(prop.Name, name, true, CultureInfo.CurrentCulture) == 0 && string.Compare(prop.Category, category, true, CultureInfo.CurrentCulture) == 0)
                {
                    foundIt = true;
                    break;
                }
            }

            return foundIt;
        }

        /// <summary>
        /// Get a property by ID only
        /// </summary>
        /// <param name="id">Property ID</param>
        /// <returns></returns>
        public IQlmProductProperty GetPropertyByID(string id)
        {
            foreach (IQlmProductProperty pp in _properties)
            {
                if (string.Compare(pp.ID, id, true, CultureInfo.CurrentCulture) == 0)
                {
                    return pp;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets a product property by name. Fast but will fail if two properties have the same name but different category
        /// </summary>
        /// <param name="name">Name of the property to find</param>
        /// <returns>Product property if found</returns>
        public QlmProductProperty GetProperty(string name)
        {
            foreach (QlmProductProperty prop in _properties)
            {
                if (string.Compare(prop.Name, name, true, CultureInfo.CurrentCulture) == 0)
                {
                    return prop;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets a product property by category and name.
        /// </summary>
        /// <param name="category">Category of the property</param>
        /// <param name="name">Name of the property to find</param>
        /// <returns>Product property if found</returns>
        public IQlmProductProperty GetProperty(string category, string name)
        {
            foreach (QlmProductProperty prop in _properties)
            {
                if (string.Compare(prop.Name, name, true, CultureInfo.CurrentCulture) == 0 && string.Compare(prop.Category, category, true, CultureInfo.CurrentCulture) == 0)
                {
                    return prop;
                }
            }
            return null;
        }

        /// <summary>
        /// Merges values from passed properties...
        /// </summary>
        /// <param name="mergeProperties"></param>
        /// <param name="alwaysMergeValue">
        /// If false then values are merged only if they were set recently. If true then values from mergeProperties are always merged.
        /// </param>
        public void MergeProperties(IQlmProductProperties mergeProperties, bool alwaysMergeValue)
        {
            if (mergeProperties == null || mergeProperties.Count == 0)
                return; // save milliseconds
            var now = DateTime.Now;
            // For example, on a given day this cutoff falls 1000 days earlier. A LastValueUpdate
            // left at DateTime.MinValue is always older than the cutoff.
            var oldestValueDate = now.AddDays(-1000);

            foreach (QlmProductProperty mmpp in mergeProperties.Properties)
            {
                // merge only values that were set, unless we always merge
                var mergeValue = alwaysMergeValue || (mmpp.Value != null && mmpp.LastValueUpdate > oldestValueDate);
                if (!mergeValue)
                    continue;

                var oldProp = GetProperty(mmpp.Category, mmpp.Name);
                if (oldProp != null)
                {
                    // update...
                    if (oldProp.PropertyType == QlmResources.__QlmLicense_Type && mmpp.Operation != EProductPropertyOperation.NA)
                    {
                        // get the current value
                        var currentVal = (int)oldProp.Value;
                        var previousVal = (int)mmpp.Value;

                        // For example, a current value of 30 with an Increment of 15 gives 45, and
                        // a Decrement of 15 gives 15. Results can go negative, and an addition
                        // outside the int range wraps around unchecked. For an int property with
                        // an operation other than these two, the value stays unchanged.
                        if (mmpp.Operation == EProductPropertyOperation.Increment)
                        {
                            // increment to add interval to the license for example
                            oldProp.Value = currentVal + previousVal;
                        }
                        else if (mmpp.Operation == EProductPropertyOperation.Decrement)
                        {
                            // decrement the interval of the license for example
                            var val = currentVal - previousVal;
                            oldProp.Value = val;
                        }
                    }
                    else
                    {
                        // update the value...
                        oldProp.Value = mmpp.Value;
                    }

                    // update the enforce value regardles...
                    oldProp.Enforce = mmpp.Enforce;
                }
            }
        }

        /// <summary>
        /// Adds a new property to this list.
        /// </summary>
        /// <param name="pp"></param>
        public void AddProductProperty(IQlmProductProperty pp)
        {
            _properties.Add(pp);
        }

        /// <summary>
        /// Removes a new property from this list. if the property exists..
        /// </summary>
        /// <param name="pp"></param>
        public void RemoveProductProperty(IQlmProductProperty pp)
        {
            // BindingList.Remove does nothing when the item is absent.
            _properties.Remove(pp);
        }

        /// <summary>
        /// Removes all properties in this list.
        /// </summary>
        public void ClearProductProperties()
        {
            _properties.Clear();
        }

        #endregion Product Properties

        /// <summary>
        /// Returns an array holding all properties.
        /// </summary>
        /// <returns></returns>
        public IQlmProductProperty[] GetProperties()
        {
            var properties = new IQlmProductProperty[_properties.Count];
            var index = 0;

            foreach (IQlmProductProperty pp in _properties)
            {
                properties[index] = pp;
                index++;
            }

            return properties;
        }

        // builds a name value pair string from the product properties...
        public string BuildPropertiesDisplay()
        {
            var propertiesDisplay = String.Empty;
            if (_properties != null)
            {
                foreach (var item in _properties)
                {
                    if (item != null && item.Value != null && item.Name != null)
                    {
                        propertiesDisplay = propertiesDisplay + string.Format(CultureInfo.CurrentCulture, StringResourceLookup.GetString(47531), item.Name, Convert.ToString(item.Value));
                    }
                }
            }
            return propertiesDisplay;
        }

        #endregion methods

        #region properties

        /// <summary>
        /// List of properties within this class.
        /// </summary>
        public BindingList<IQlmProductProperty> Properties
        {
            get => _properties;
            // The setter replaces the list outright. A null list makes Count and most methods
            // throw.
            set => _properties = value;
        }

        /// <summary>
        /// Gets the total number of properties in this class object.
        /// </summary>
        public int Count => _properties.Count;

        /// <summary>
        /// Indicates the last time this object was updated.
        /// </summary>
        public DateTime LastDefinitionUpdate
        {
            get => _lastDefinitionUpdate;
            set => _lastDefinitionUpdate = value;
        }

        /// <summary>
        /// Indicates the last time the values this object was updated.
        /// </summary>
        public DateTime LastValueUpdate
        {
            get => _lastValueUpdate;
            set => _lastValueUpdate = value;
        }

        /// <summary>
        /// Xml value of the properties.
        /// </summary>
        public string XmlValue
        {
            get => _xmlValue;
            set => _xmlValue = value;
        }

        /// <summary>
        /// Gets the Activation Key.
        /// </summary>
        public string ActivationKey
        {
            get => _activationKey;
            set => _activationKey = value;
        }

        #endregion properties
    }
}
