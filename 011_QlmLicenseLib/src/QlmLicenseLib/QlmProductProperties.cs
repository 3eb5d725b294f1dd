/*
 * Keeps a license's product properties in one list, reading them from a "Values" XML document and
 * writing them back to one. A property's default and value become an int, a bool or plain text,
 * depending on its type name. Loading can first check a signature, and it can unwrap a document
 * nested in a "data" element. After loading, callers look properties up by ID, by name, or by
 * category and name, all compared case-insensitively. They can overwrite values from another XML
 * set, merge values sent in with increment or decrement operations, and check enforced properties
 * against a reference set.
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
    #region Helper Class

    /// <summary>
    /// Exposed to COM through these attributes, so the Guid must stay fixed for clients that are
    /// already registered against it.
    /// </summary>
    [ComVisible(true),
     ProgId("Bratelor.QlmProductProperties"),
     GuidAttribute("5F9C116C-E2B9-4E7E-9CC3-EE21C0E2A085")]
    public class QlmProductProperties : IQlmProductProperties
    {
        #region Variables

        /// <summary>
        /// The single store behind every lookup, edit and serialization; Properties hands out this
        /// same list, and its setter can replace it entirely.
        /// </summary>
        private BindingList<IQlmProductProperty> _Properties = new BindingList<IQlmProductProperty>();
        /// <summary>
        /// Deserialize never fills this field or _LastValueUpdate; only the copy constructor and
        /// the matching properties set them.
        /// </summary>
        private DateTime _LastDefUpdate;
        private DateTime _LastValueUpdate;
        /// <summary>
        /// Holds the raw XML given to a constructor, or the last output of Serialize; Deserialize
        /// never writes it, so it keeps the outer text even when the content was wrapped.
        /// </summary>
        private string _XmlVal;
        /// <summary>
        /// Read from the Properties node during Deserialize; it is empty when that node lacks the
        /// value.
        /// </summary>
        private string _ActivationKey;

        #endregion Variables

        #region Constructors

        public QlmProductProperties()
        {
        }

        /// <summary>
        /// Builds a new QlmProductProperty from each source item, so this list holds new instances
        /// rather than the source's references; the scalar fields are copied straight across.
        /// </summary>
        public QlmProductProperties(QlmProductProperties src)
        {
            foreach (IQlmProductProperty pp in src._Properties)
            {
                _Properties.Add(new QlmProductProperty(pp));
            }

            _LastDefUpdate = src._LastDefUpdate;
            _LastValueUpdate = src._LastValueUpdate;
            _XmlVal = src._XmlVal;
            _ActivationKey = src._ActivationKey;
        }

        /// <summary>
        /// Stores the raw text and then parses it; empty text yields an empty set, and malformed
        /// XML is absorbed inside Deserialize.
        /// </summary>
        public QlmProductProperties(string xmlValue)
        {
            this._XmlVal = xmlValue;
            Deserialize(xmlValue);
        }

        /// <summary>
        /// The signature is checked before any parsing, so a failed check throws and no properties
        /// are loaded; the detailed error text from the check is dropped.
        /// </summary>
        public QlmProductProperties(string xmlValue, string publicKey)
        {
            this._XmlVal = xmlValue;

            string error;
            if (!ValidateSignature(xmlValue, publicKey, out error))
            {
                throw new Exception("XML File has been modified");
            }

            Deserialize(xmlValue);
        }

        #endregion Constructors

        #region METHODS

        /// <summary>
        /// Returns null, not an empty array, when there are no properties; otherwise it sorts a
        /// copy using the elements' own comparison, which leaves the list order as it was.
        /// </summary>
        public IQlmProductProperty[] GetSortedList()
        {
            IQlmProductProperty[] properties = null;

            if (_Properties.Count > 0)
            {
                properties = new IQlmProductProperty[_Properties.Count];
                _Properties.CopyTo(properties, 0);
                Array.Sort(properties);
            }

            return properties;
        }

        /// <summary>
        /// Turns any exception thrown by the structure check into a false result, with the
        /// exception message as errorMessage, so callers only ever see a bool.
        /// </summary>
        public bool ValidateSignature(string xmlValue, string publicKey, out string errorMessage)
        {
            bool retVal = false;

            try
            {
                QlmLicense _Lic = new QlmLicense();

                retVal = _Lic.ValidateQlmStructure(xmlValue, publicKey, out errorMessage);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return retVal;
        }

        /// <summary>
        /// Appends to the existing list without clearing it, so calling it twice on the same set
        /// duplicates entries. The outer catch absorbs every failure, including a missing "Values"
        /// root, and keeps whatever properties were added before the failure.
        /// </summary>
        public void Deserialize(string xmlContent)
        {
            XmlNodeList _propertyList = null;

            try
            {
                //first make sure that there is a value to deserialize...
                if (String.IsNullOrEmpty(xmlContent))
                {
                    // Empty input leaves the set unchanged rather than clearing it.
                    return;
                }

                XmlDocument _xmlDocument = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities referenced by
                // the document.
                _xmlDocument.XmlResolver = null;
                _xmlDocument.LoadXml(xmlContent);

                //
                // If the content is wrapped in another document, load the wrapped content instead...
                //
                if (_xmlDocument.DocumentElement.Name == StringTable.Lookup(114776))
                {
                    // The wrapped content is the inner text of "data", which is parsed again as a
                    // new XML document; with no "data" child the outer document is used as it is.
                    XmlNode el = _xmlDocument.DocumentElement.SelectSingleNode("data");
                    if (el != null)
                    {
                        xmlContent = el.InnerText;
                        _xmlDocument.LoadXml(xmlContent);
                    }
                }

                //first find start of properties
                XmlNode _xmlProperties = _xmlDocument.SelectSingleNode("Values");
                // When there is no Values element, _xmlProperties is null and this call throws, so
                // the outer catch ends parsing with nothing added.
                XmlNode _xmlPropNode = _xmlProperties.SelectSingleNode("Properties");
                if (_xmlPropNode != null)
                    _ActivationKey = StringServices.GetNodeValue(_xmlPropNode, StringTable.Lookup(116341), "");

                _propertyList = _xmlProperties.SelectNodes("ProductProperty");

                foreach (XmlNode propertyNode in _propertyList)
                {
                    QlmProductProperty pp = new QlmProductProperty();
                    // IsLoading stays set while the fields are assigned and is cleared only once
                    // the property is in the list.
                    pp.IsLoading = true;
                    pp.ID = StringServices.GetNodeValue(propertyNode, StringTable.Lookup(112988), String.Empty);
                    pp.CategoryName = StringServices.GetNodeValue(propertyNode, StringTable.Lookup(113137), String.Empty);
                    pp.PropertyName = StringServices.GetNodeValue(propertyNode, StringTable.Lookup(112915), String.Empty);
                    pp.TypeName = StringServices.GetNodeValue(propertyNode, StringTable.Lookup(112904), String.Empty);

                    string defaultValue = StringServices.GetNodeValue(propertyNode, StringTable.Lookup(116358), String.Empty);
                    string value = StringServices.GetNodeValue(propertyNode, StringTable.Lookup(116412), String.Empty);

                    if (pp.TypeName == StringTable.Lookup(113021))
                    {
                        // A non-numeric integer default or value is ignored, so the property keeps
                        // whatever it had; the default and the value are parsed separately.
                        try
                        {
                            if (!String.IsNullOrEmpty(defaultValue))
                            {
                                pp.DefaultPropertyValue = Convert.ToInt32(defaultValue);
                            }
                        }
                        catch
                        {
                        }

                        try
                        {
                            if (!String.IsNullOrEmpty(value))
                            {
                                pp.Value = Convert.ToInt32(value);
                            }
                        }
                        catch
                        {
                        }
                    }
                    else if (pp.TypeName == StringTable.Lookup(113090))
                    {
                        // Default and value are converted separately, and any text that cannot be
                        // read as a boolean becomes false.
                        pp.DefaultPropertyValue = ToBooleanValue(defaultValue);
                        pp.Value = ToBooleanValue(value);
                    }
                    else
                    {
                        // Every other type keeps both the default and the value as the raw text,
                        // with empty text when the node is absent.
                        pp.DefaultPropertyValue = defaultValue;
                        pp.Value = value;
                    }

                    pp.Help = StringServices.GetNodeValue(propertyNode, StringTable.Lookup(113024), String.Empty);

                    string dateValue = StringServices.GetNodeValue(propertyNode, StringTable.Lookup(112722), String.Empty);
                    if (!String.IsNullOrEmpty(dateValue))
                    {
                        try
                        {
                            // Dates must match the fixed format exactly under the invariant
                            // culture; a date that does not parse leaves the property's own value
                            // untouched.
                            pp.LastUpdate = DateTime.ParseExact(dateValue, StringTable.Lookup(112685), CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                        }
                    }

                    dateValue = StringServices.GetNodeValue(propertyNode, StringTable.Lookup(112697), String.Empty);
                    if (!String.IsNullOrEmpty(dateValue))
                    {
                        try
                        {
                            pp.LastValueUpdate = DateTime.ParseExact(dateValue, StringTable.Lookup(112685), CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                        }
                    }

                    string operation = StringServices.GetNodeValue(propertyNode, StringTable.Lookup(112864), String.Empty);
                    if (!String.IsNullOrEmpty(operation))
                    {
                        try
                        {
                            // Enum.Parse takes a member name, case-sensitive, or a numeric string;
                            // any other text leaves Operation as it was.
                            pp.Operation = (EProductPropertyOperation)Enum.Parse(typeof(EProductPropertyOperation), operation);
                        }
                        catch
                        {
                        }
                    }

                    dateValue = StringServices.GetNodeValue(propertyNode, StringTable.Lookup(112880), String.Empty);
                    if (!String.IsNullOrEmpty(dateValue))
                    {
                        try
                        {
                            pp.LastDefinitionUpdate = DateTime.ParseExact(dateValue, StringTable.Lookup(112685), CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                        }
                    }

                    string enforceValue = StringServices.GetNodeValue(propertyNode, StringTable.Lookup(112832), String.Empty);
                    if (!String.IsNullOrEmpty(enforceValue))
                    {
                        try
                        {
                            pp.Enforce = (EProductPropertyEnforce)Enum.Parse(typeof(EProductPropertyEnforce), enforceValue);
                        }
                        catch
                        {
                        }
                    }

                    // Added before IsLoading is cleared; if a later property throws, the outer
                    // catch keeps the properties already added.
                    _Properties.Add(pp);
                    pp.IsLoading = false;
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Returns true for empty XML, for reference properties with a different enforcement, and
        /// for reference properties with no local match, so only present, matching-enforcement
        /// properties can fail. It stops at the first mismatch, and errorMessage then names the
        /// property with the expected and actual values.
        /// </summary>
        public bool CheckEnforcedProperties(string enforceProductPropertiesXml, EProductPropertyEnforce enforce, out string errorMessage)
        {
            errorMessage = String.Empty;

            if (!String.IsNullOrEmpty(enforceProductPropertiesXml))
            {
                // The reference set is parsed with the single-argument constructor, so empty or
                // unreadable XML simply gives no properties to check.
                IQlmProductProperties enforceProperties = new QlmProductProperties(enforceProductPropertiesXml);

                foreach (IQlmProductProperty etalon in enforceProperties.Properties)
                {
                    // Check if exists on device...
                    IQlmProductProperty local = GetProperty(etalon.CategoryName, etalon.PropertyName);

                    // Checked only properties with the requested enforcement...
                    if (local != null && etalon.Enforce == enforce)
                    {
                        // Check types...
                        string typeName = local.TypeName.Trim();

                        // The comparison is chosen by the local property's trimmed type name, not
                        // by the reference's type name.
                        if (typeName == StringTable.Lookup(114164) ||
                            typeName == StringTable.Lookup(109630) ||
                            typeName == StringTable.Lookup(109729))
                        {
                            // Checking value must be as is...
                            if (Equals(local.Value, etalon.Value) == false)
                            {
                                errorMessage = String.Format(Resources.InvalidProperty, local.PropertyName,
                                                             etalon.Value, local.Value);
                                return false;
                            }
                        }
                        else if (typeName == StringTable.Lookup(109751))
                        {
                            // Both values are turned into strings and compared by QlmHardware,
                            // with the reference value as the first argument.
                            QlmHardware hardware = new QlmHardware();
                            if (!hardware.CompareValues(Convert.ToString(etalon.Value), Convert.ToString(local.Value)))
                            {
                                errorMessage = String.Format(Resources.InvalidProperty, local.PropertyName,
                                                             etalon.Value, local.Value);
                                return false;
                            }
                        }
                        else if (typeName == StringTable.Lookup(109758))
                        {
                            // The local value is the comma list searched, and the reference value
                            // gives the items that must be found.
                            if (ListAContainsListB(Convert.ToString(local.Value), Convert.ToString(etalon.Value)) == false)
                            {
                                errorMessage = String.Format(Resources.InvalidProperty, local.PropertyName,
                                                             etalon.Value, local.Value);
                                return false;
                            }
                        }
                        else
                        {
                            // don't check types but do a simple text comparison...
                            int res = String.Compare(Convert.ToString(local.Value), Convert.ToString(etalon.Value), true);
                            if (res != 0)
                            {
                                errorMessage = String.Format(Resources.InvalidProperty, local.PropertyName,
                                                             etalon.Value, local.Value);
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// listB uses '&amp;' as its separator when it contains one; then every item must match
        /// some entry of listA. Otherwise it is split on '|' and any single match is enough.
        /// Example: listA "a,b,c" with listB "a&amp;c" checks both "a" and "c", while "x|b" needs
        /// only one of them. Each item of listB is inserted into a regex pattern, so regex
        /// characters in it act as pattern syntax.
        /// </summary>
        private bool ListAContainsListB(string listA, string listB)
        {
            string[] valuesA = listA.Split(',', StringSplitOptions.None);
            char valueSep = listB.Contains('&') ? '&' : '|';
            string[] valuesB = listB.Split(valueSep, StringSplitOptions.None);
            bool checkAllValues = valueSep == '&';

            if (checkAllValues)
            {
                // Should match all value-items
                return valuesB.All(valueB => valuesA.Any(valueA =>
                    Regex.IsMatch(valueA, String.Concat(StringTable.Lookup(105231), valueB, StringTable.Lookup(105456)))));
            }

            // Should match any value-item
            return valuesB.Any(valueB => valuesA.Any(valueA =>
                Regex.IsMatch(valueA, String.Concat(StringTable.Lookup(105389), valueB, StringTable.Lookup(105387)))));
        }

        /// <summary>
        /// Empty text gives false, and two looked-up strings map straight to false and true.
        /// Anything else goes through Convert.ToBoolean, which accepts "True" or "False" in any
        /// case, and any failure also gives false.
        /// </summary>
        private bool ToBooleanValue(string value)
        {
            bool retval = false;
            try
            {
                if (!String.IsNullOrEmpty(value))
                {
                    if (value == StringTable.Lookup(106902))
                        retval = false;
                    else if (value == StringTable.Lookup(106900))
                        retval = true;
                    else
                        retval = Convert.ToBoolean(value);
                }
            }
            catch (Exception)
            {
            }
            return retval;
        }

        /// <summary>
        /// Returns an empty string and clears XmlValue when there are no properties; otherwise it
        /// also stores the result in XmlValue.
        /// </summary>
        public string Serialize()
        {
            string retVal = "";

            if (_Properties != null && _Properties.Count > 0)
            {
                //use an XML XmlStringWriter to build the XML document.         
                IsXmlArgument m_xmlWriter = IsXmlArgument.GetWriter();
                m_xmlWriter.WriteStartElement("Values");

                // Each item must be a QlmProductProperty, because the foreach casts every element
                // and any other implementation throws.
                foreach (QlmProductProperty pp in _Properties)
                {
                    //make sure every property has an ID
                    if (String.IsNullOrEmpty(pp.ID))
                    {
                        // Missing IDs are filled in here, so serializing changes the properties
                        // themselves, and later ID lookups can find them.
                        pp.ID = GetNewGuid();
                    }

                    pp.WriteXml(m_xmlWriter);
                }

                m_xmlWriter.WriteEndElement();

                _XmlVal = m_xmlWriter.Text;
                retVal = _XmlVal;
            }
            else
            {
                XmlValue = String.Empty;
                retVal = String.Empty;
            }

            return retVal;
        }

        /// <summary>
        /// Add a new product property with a unique default name.
        /// </summary>
        public void AddNewProductProperty()
        {
            const string categoryName = "My category";
            const string propertyName = "My property";

            int iChar = 0;
            string _newName = null;

            while ((++iChar) < 1000)
            {
                // The format string from the table combines the base name and the counter, so the
                // candidate changes on each pass.
                _newName = String.Format(StringTable.Lookup(106689), propertyName, iChar);

                if (FindProperty(categoryName, _newName, null) == false)
                {
                    QlmProductProperty _newNode = new QlmProductProperty(GetNewGuid(), _newName, categoryName, null, 
                                                                         StringTable.Lookup(107339), 
                                                                         "",
                                                                         EProductPropertyEnforce.None);

                    _Properties.Add(_newNode);

                    break;
                }
            }
        }

        /// <summary>
        /// Add new product property.
        /// </summary>
        /// <param name="guid">Product property Guid</param>
        /// <param name="category">Category of product property</param>
        /// <param name="name">Product property name</param>
        /// <param name="type">Product property Type</param>
        /// <param name="help">Product property Help</param>
        /// <param name="val">Current value of product property</param>
        /// <returns>New product property node.</returns>
        public IQlmProductProperty AddProductProperty(string guid, 
                                                      string category, 
                                                      string name, 
                                                      string type, 
                                                      string help,
                                                      string val)
        {
            IQlmProductProperty newProp = null;

            newProp = AddProductPropertyEx1(guid, category, name, type, help, val, EProductPropertyEnforce.None);

            return newProp;
        }

        /// <summary>
        /// Add new product property with enforcement.
        /// </summary>
        /// <param name="guid">Product property Guid</param>
        /// <param name="category">Category of product property</param>
        /// <param name="name">Product property name</param>
        /// <param name="type">Product property Type</param>
        /// <param name="help">Product property Help</param>
        /// <param name="val">Current value of product property</param>
        /// <returns>New product property node.</returns>
        public IQlmProductProperty AddProductPropertyEx1(string guid,
                                                         string category,
                                                         string name,
                                                         string type,
                                                         string help,
                                                         string val,
                                                         EProductPropertyEnforce enforce)
        {
            // The value is converted by the trimmed type name. For the integer type, non-numeric
            // text throws FormatException, while null gives 0 through Convert.ToInt32. For the
            // boolean type, text other than "true" or "false" throws. Any other type keeps the
            // text as given.
            IQlmProductProperty newProp = null;

            // Remove spaces...
            type = type.Trim();

            object value = null;

            if (type == StringTable.Lookup(107180))
            {
                value = Convert.ToInt32(val);
            }
            else
            {
                if (type == StringTable.Lookup(107844))
                    value = Convert.ToBoolean(val);
                else
                    value = val;
            }

            newProp = new QlmProductProperty(guid, name, category, value, type, help, enforce);

            // Names are not checked for duplicates here, unlike AddNewProductProperty, so an
            // existing category and name pair can be added twice.
            _Properties.Add(newProp);

            return newProp;
        }
        #endregion METHODS

        #region Utils

        /// <summary>
        /// Generate new Guid value.
        /// </summary>
        public static string GetNewGuid()
        {
            string retStr;

            var _newGUID = System.Guid.NewGuid();

            // The GUID in its default hyphenated form is wrapped between a prefix and a suffix
            // taken from the string table.
            retStr = String.Concat(StringTable.Lookup(107584), _newGUID.ToString(), StringTable.Lookup(107570));

            return retStr;
        }

        /// <summary>
        /// Removes every run that starts with leftSeparator, continues with non-whitespace
        /// characters and ends with rightSeparator. With '{' and '}', "Hi {Name} there" becomes "Hi
        /// there". Because \S* is greedy, "{a}{b}" is removed as a single run. Each separator gets
        /// a backslash in front of it, so they should be punctuation characters.
        /// </summary>
        public static string ClearUnsetProductProperties(char leftSeparator, char rightSeparator, string message)
        {
            string pattern = String.Format(@"(\{0})(\S*)(\{1})", leftSeparator, rightSeparator);
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(pattern);
            return regex.Replace(message, String.Empty);
        }
        #endregion Utils

        /// <summary>
        /// Sets product properties values.
        /// </summary>
        public void SetValues(string xmlValues)
        {
            // Only the values of properties whose ID already exists locally are copied, compared
            // case-insensitively; unknown IDs are ignored, and names, types and defaults stay as
            // they are.
            if (!String.IsNullOrEmpty(xmlValues))
            {
                var properties = new QlmProductProperties(xmlValues);

                // Set override values...
                foreach (QlmProductProperty aProperty in properties.Properties)
                {
                    var pp = GetPropertyByID(aProperty.ID);
                    if (pp != null)
                    {
                        pp.Value = aProperty.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Set the property values using the defaults for all properties.
        /// </summary>
        public void SetValuesFromDefaultValues()
        {
            // Overwrites every current value, including values merged in or set earlier.
            foreach (QlmProductProperty pp in Properties)
            {
                if (pp != null)
                {
                    pp.Value = pp.DefaultPropertyValue;
                }
            }
        }

        /// <summary>
        /// Search for category && name properties.
        /// </summary>
        public bool FindProperty(string category, string name, QlmProductProperty skipPP)
        {
            // Matches on name and category, both case-insensitively, and ignores the instance
            // passed as skipPP, so that instance's own name does not count as a clash.
            foreach (QlmProductProperty pp in _Properties)
            {
                // Find property for specified name & category...
                if (!(skipPP != null && skipPP == pp) &&
                    !(String.Compare(pp.PropertyName, name, true) != 0 || String.Compare(pp.CategoryName, category, true) != 0))
                {
                    return true;
                }
            }

            return false;
        }

        public IQlmProductProperty GetPropertyByID(string id)
        {
            foreach (IQlmProductProperty pp in _Properties)
            {
                // Case-insensitive, and the first match wins if IDs repeat.
                if (String.Compare(pp.ID, id, true) == 0)
                {
                    return pp;
                }
            }
            return null;
        }

        /// <summary>
        /// Ignores the category, so when the same name exists in several categories the first one
        /// in list order is returned.
        /// </summary>
        public QlmProductProperty GetProperty(string name)
        {
            foreach (QlmProductProperty pp in _Properties)
            {
                if (String.Compare(pp.PropertyName, name, true) == 0)
                {
                    return pp;
                }
            }
            return null;
        }

        /// <summary>
        /// Get original product property for specified category & name.
        /// </summary>
        /// <param name="category"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public IQlmProductProperty GetProperty(string category, string name)
        {
            foreach (QlmProductProperty pp in _Properties)
            {
                if (String.Compare(pp.PropertyName, name, true) == 0 &&
                    String.Compare(pp.CategoryName, category, true) == 0
                    )
                {
                    return pp;
                }
            }
            return null;
        }

        /// <summary>
        /// Merge the values of the specified properties into the local properties.
        /// </summary>
        public void MergeProperties(IQlmProductProperties mergeProperties, bool alwaysMergeValue)
        {
            if (mergeProperties != null && mergeProperties.Count > 0)
            {
                DateTime limitDateTime = DateTime.Now.AddDays(-1000);

                foreach (QlmProductProperty ppkey in mergeProperties.Properties)
                {
                    var skipOldProperty = true;

                    if (alwaysMergeValue == false)
                    {
                        // Despite its name, skipOldProperty is true when the property should be
                        // merged.
                        skipOldProperty = ppkey.Value != null && ppkey.LastUpdate > limitDateTime;
                    }

                    if (skipOldProperty)
                    {
                        var localProperty = GetProperty(ppkey.CategoryName, ppkey.PropertyName);
                        if (localProperty != null)
                        {
                            // For the looked-up integer type with a non-default operation, both
                            // values are unboxed as int, so a value that is not a boxed int throws
                            // InvalidCastException.
                            if (localProperty.TypeName == StringTable.Lookup(107660) &&
                                ppkey.Operation != default(EProductPropertyOperation))
                            {
                                int oldValue = (int)localProperty.Value;
                                int newValue = (int)ppkey.Value;

                                if (ppkey.Operation == EProductPropertyOperation.Increment)
                                {
                                    // Example: a local value of 10 with an incoming 3 becomes 13
                                    // on Increment and 7 on Decrement; any other non-default
                                    // operation leaves the value as it is.
                                    localProperty.Value = oldValue + newValue;
                                }
                                else if (ppkey.Operation == EProductPropertyOperation.Decrement)
                                {
                                    int subValue = oldValue - newValue;

                                    localProperty.Value = subValue;
                                }
                            }
                            else
                            {
                                //
                                // Always replace to a value provided by server...
                                //
                                localProperty.Value = ppkey.Value;
                            }

                            // The incoming operation is recorded on every merged property,
                            // whichever branch ran.
                            localProperty.Operation = ppkey.Operation;
                        }
                    }
                }
            }
        }

        public void AddProductProperty(IQlmProductProperty pp)
        {
            // Added as it is, without an ID or name check.
            _Properties.Add(pp);
        }

        public void RemoveProductProperty(IQlmProductProperty pp)
        {
            _Properties.Remove(pp);
        }

        public void ClearProductProperties()
        {
            _Properties.Clear();
        }

        
        public BindingList<IQlmProductProperty> Properties { get { return _Properties;} set{ _Properties = value; } }

        public int Count { get { return _Properties.Count; } }

        public IQlmProductProperty[] GetProperties()
        {
            // The array is new, but it holds the same property objects, so changes made through it
            // reach this set.
            var properties = new IQlmProductProperty[_Properties.Count];
            int i = 0;
            foreach (var pp in _Properties)
            {
                properties[i] = pp;
                i++;
            }
            return properties;
        }

        /// <summary>
        /// Builds one "Name:Value" line per property, each ending in CRLF, for example
        /// "Seats:5\r\n", and skips entries with a null value or name; the result is empty when
        /// nothing qualifies.
        /// </summary>
        public string BuildPropertiesDisplay()
        {
            string retVal = String.Empty;

            if (_Properties != null)
            {
                foreach (var aProp in _Properties)
                {
                    if (aProp != null)
                    {
                        if (aProp.Value != null && aProp.PropertyName != null)
                        {
                            retVal += String.Format("{0}:{1}\r\n", aProp.PropertyName, Convert.ToString(aProp.Value));
                        }
                    }
                }
            }

            return retVal;
        }

        #region Properties

        public DateTime LastDefinitionUpdate
        {
            get { return _LastDefUpdate; }
            set { _LastDefUpdate = value; }
        }

        public DateTime LastValueUpdate
        {
            get { return _LastValueUpdate; }
            set { _LastValueUpdate = value; }
        }

        public string XmlValue
        {
            get { return _XmlVal; }
            set { _XmlVal = value; }
        }

        public string ActivationKey
        {
            get { return _ActivationKey; }
            set { _ActivationKey = value; }
        }

        #endregion Properties
    }

    #endregion Helper Class
}
