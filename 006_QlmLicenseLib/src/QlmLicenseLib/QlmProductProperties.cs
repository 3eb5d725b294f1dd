using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    [ProgId("Bratelor.QlmProductProperties")]
    [Guid("5F9C116C-E2B9-4E7E-9CC3-EE21C0E2A085")]
    [ComVisible(true)]
    public class QlmProductProperties : IQlmProductProperties
    {
        #region Members
        BindingList<IQlmProductProperty> m_list = new BindingList<IQlmProductProperty>();
        DateTime m_lastDefinitionUpdate;
        DateTime m_lastValueUpdate;
        string m_xmlValue;
        string m_activationKey;
        #endregion

        #region Constructors
        public QlmProductProperties()
        {
        }
        public QlmProductProperties(QlmProductProperties src)
        {
            foreach (IQlmProductProperty _item in src.m_list)
            {
                QlmProductProperty _newItem = new QlmProductProperty(_item);
                m_list.Add(_newItem);
            }
            m_lastDefinitionUpdate = src.m_lastDefinitionUpdate;
            m_lastValueUpdate = src.m_lastValueUpdate;
            m_xmlValue = src.m_xmlValue;
            m_activationKey = src.m_activationKey;
        }

        public QlmProductProperties(string xmlValue)
        {
            m_xmlValue = xmlValue;
            Deserialize(xmlValue);
        }

        public QlmProductProperties(string xmlValue, string publicKey)
        {
            m_xmlValue = xmlValue;
            string errorMessage;
            bool signatureOk = ValidateSignature(xmlValue, publicKey, out errorMessage);
            if (!signatureOk)
            {
                throw (new Exception("Failed to validate the signature of the product properties."));
            }
            Deserialize(xmlValue);
        }
        #endregion

        #region Public Methods

        public IQlmProductProperty[] GetSortedList()
        {
            IQlmProductProperty[] list;
            if (m_list.Count > 0)
            {
                list = new IQlmProductProperty[m_list.Count];
                m_list.CopyTo(list, 0);
                Array.Sort(list);
            }
            else
                list = null;
            return list;
        }

        public bool ValidateSignature(string xmlValue, string publicKey, out string errorMessage)
        {
            errorMessage = string.Empty;
            QlmLicense license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            bool signatureOk = license.ValidateSignature(xmlValue, publicKey, out errorMessage);
            return signatureOk;
        }

        /// <summary>
        /// Deserializes the product media xml string, loading the various properties
        /// of this object.
        /// </summary>
        /// <param name='xmlContent'>xml schema of the product media properties
        /// packet</param>
        /// <remarks>also refer to <see cref='Serialize()'/></remarks>
        public void Deserialize(string xmlContent)
        {
            try
            {
                if (string.IsNullOrEmpty(xmlContent))
                    return;
                XmlDocument _xmlDocument = new XmlDocument();
                _xmlDocument.XmlResolver = null; //explicitly set this due to System.Xml.XmlDocument updates in .NET Framework 4.5.2. (see also https://github.com/dotnet/corefx/issues/9519)
                _xmlDocument.LoadXml(xmlContent);
                if (_xmlDocument.DocumentElement.Name == "ZenvoTor")
                {
                    //if we are here then this is a ZenvoTor product media properties
                    var v = _xmlDocument.DocumentElement.SelectSingleNode("productProperties");
                    if (v != null)
                    {
                        xmlContent = v.InnerText;
                        _xmlDocument.LoadXml(xmlContent);
                    }
                }
                XmlNode _productPropertiesNode = _xmlDocument.SelectSingleNode("ProductProperties");
                var activationKeyNode = _productPropertiesNode.SelectSingleNode("LicenseInfo");
                if (activationKeyNode != null)
                    m_activationKey = QlmXmlUtils.GetStringAttribute(activationKeyNode, "ActivationKey", "");
                XmlNodeList _itemList = _productPropertiesNode.SelectNodes("Property");
                foreach (XmlNode _item in _itemList)
                {
                    QlmProductProperty _newItem = new QlmProductProperty();
                    _newItem.SerializingInProgress = true;
                    _newItem.ID = QlmXmlUtils.GetStringAttribute(_item, "ID", string.Empty);
                    _newItem.Name = QlmXmlUtils.GetStringAttribute(_item, "name", string.Empty);
                    _newItem.Category = QlmXmlUtils.GetStringAttribute(_item, "category", string.Empty);
                    _newItem.Type = QlmXmlUtils.GetStringAttribute(_item, "type", string.Empty);
                    string defaultValue = QlmXmlUtils.GetStringAttribute(_item, "defaultValue", string.Empty);
                    string value = QlmXmlUtils.GetStringAttribute(_item, "value", string.Empty);
                    if (_newItem.Type == "int")
                    {
                        try
                        {
                            if (!string.IsNullOrEmpty(defaultValue))
                                _newItem.DefaultValue = Convert.ToInt32(defaultValue);
                        }
                        catch { }
                        try
                        {
                            if (!string.IsNullOrEmpty(value))
                                _newItem.PropValue = Convert.ToInt32(value);
                        }
                        catch { }
                    }
                    else if (_newItem.Type == "bool")
                    {
                        _newItem.DefaultValue = StrToBool(defaultValue);
                        _newItem.PropValue = StrToBool(value);
                    }
                    else
                    {
                        _newItem.DefaultValue = defaultValue;
                        _newItem.PropValue = value;
                    }

                    _newItem.Help = QlmXmlUtils.GetStringAttribute(_item, "help", string.Empty);
                    string dt = QlmXmlUtils.GetStringAttribute(_item, "lastDefinitionUpdate", string.Empty);
                    if (!string.IsNullOrEmpty(dt))
                    {
                        try
                        {
                            _newItem.LastDefinitionUpdate = DateTime.ParseExact(dt, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }
                    dt = QlmXmlUtils.GetStringAttribute(_item, "expiryDate", string.Empty);
                    if (!string.IsNullOrEmpty(dt))
                    {
                        try
                        {
                            _newItem.ExpiryDate = DateTime.ParseExact(dt, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }
                    string op = QlmXmlUtils.GetStringAttribute(_item, "operation", string.Empty);
                    if (!string.IsNullOrEmpty(op))
                    {
                        try
                        {
                            _newItem.Operation = (EProductPropertyOperation)Enum.Parse(typeof(EProductPropertyOperation), op);
                        }
                        catch { }
                    }
                    dt = QlmXmlUtils.GetStringAttribute(_item, "lastValueUpdate", string.Empty);
                    if (!string.IsNullOrEmpty(dt))
                    {
                        try
                        {
                            _newItem.LastValueUpdate = DateTime.ParseExact(dt, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }
                    string enforce = QlmXmlUtils.GetStringAttribute(_item, "enforce", string.Empty);
                    if (!string.IsNullOrEmpty(enforce))
                    {
                        try
                        {
                            _newItem.Enforce = (EProductPropertyEnforce)Enum.Parse(typeof(EProductPropertyEnforce), enforce);
                        }
                        catch { }
                    }
                    m_list.Add(_newItem);
                    _newItem.SerializingInProgress = false;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Checks to see if the enforced product properties are matched
        /// </summary>
        /// <param name="enforceProductPropertiesXml">The product properties which will be enforced</param>
        /// <param name="enforce">The enforce level</param>
        /// <param name="errorMessage">The error message</param>
        /// <returns>true is the all the enforced properties are matched</returns>
        public bool CheckEnforcedProperties(string enforceProductPropertiesXml, EProductPropertyEnforce enforce, out string errorMessage)
        {
            errorMessage = string.Empty;
            if (!string.IsNullOrEmpty(enforceProductPropertiesXml))
            {
                IQlmProductProperties pp, epp;
                pp = new QlmProductProperties();
                epp = new QlmProductProperties(enforceProductPropertiesXml);
                foreach (IQlmProductProperty p in epp.Properties)
                {
                    IQlmProductProperty refProperty = this.GetProperty(p.Category, p.Name);
                    if (refProperty != null && p.Enforce == enforce)
                    {
                        string type;
                        type = refProperty.Type.ToLower();
                        switch (type)
                        {
                            case "int":
                            case "boolean":
                            case "bool":
                                if (!refProperty.PropValue.Equals(p.PropValue))
                                {
                                    errorMessage = string.Format(QlmLicenseLib.Resources.PropUnsetOrEqualToMismatch, refProperty.Name, p.PropValue, refProperty.PropValue);
                                    return false;
                                }
                                break;
                            case "ipsubnet":
                                {
                                    QlmHardware hardware = new QlmHardware();
                                    if (!hardware.IsInSubnet(p.PropValue.ToString(), refProperty.PropValue.ToString()))
                                    {
                                        errorMessage = string.Format(QlmLicenseLib.Resources.PropUnsetOrEqualToMismatch, refProperty.Name, p.PropValue, refProperty.PropValue);
                                        return false;
                                    }
                                }
                                break;
                            case "csv":
                                char[] separators = new char[] { ',', ';' };
                                string[] values = refProperty.PropValue.ToString().Split(separators);
                                if (!IsInCSV(refProperty.PropValue.ToString(), p.PropValue.ToString()))
                                {
                                    errorMessage = string.Format(QlmLicenseLib.Resources.PropUnsetOrEqualToMismatch, refProperty.Name, p.PropValue, refProperty.PropValue);
                                    return false;
                                }
                                break;
                            default:
                                if (string.Compare(refProperty.PropValue.ToString(), p.PropValue.ToString(), true) != 0)
                                {
                                    errorMessage = string.Format(QlmLicenseLib.Resources.PropUnsetOrEqualToMismatch, refProperty.Name, p.PropValue, refProperty.PropValue);
                                    return false;
                                }
                                break;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Chcks to see if the given string is in the csv list on translates to true
        /// Supports Expression types strings with an &amp;, and a |
        /// </summary>
        /// <param name="csv">The csv to look in</param>
        /// <param name="s">The string to look for</param>
        /// <returns>true is it exists in the csv</returns>
        private bool IsInCSV(string csv, string s)
        {
            string[] values = csv.Split(',');

            char oper = (s.Contains('&')) ? '&' : '|';
            string[] lookFor = s.Split(oper);

            // || result will be true if found            
            if (oper == '|')
            {
                // String formated as substringA|substringB|...|substringF
                // result true if csv has any of the substrings...
                return Array.Exists(lookFor, item => Array.Exists(values, val => System.Text.RegularExpressions.Regex.IsMatch(val, "^" + item + "$")));
            }
            else
            {
                // String formated as substringA&substringB&...&substringF
                // result true only if csv has all of the substrings...
                return Array.TrueForAll(lookFor, item => Array.Exists(values, val => System.Text.RegularExpressions.Regex.IsMatch(val, "^" + item + "$")));
            }
        }
        // <summary>
        // Converts a string to a boolean value, similiar to boolean.TryParse() except it will
        // set a value if it fails.  Also it understands "0" and "1".
        // </summary>
        // <param name='a'>a string, true, 1, false, 0</param>
        // <returns>the boolean value, false if not sure</returns>
        private bool StrToBool(string a)
        {
            bool _retValue = false;
            try
            {
                if (!string.IsNullOrEmpty(a))
                {
                    if (string.Compare(a, "0", false) == 0)
                    {
                        _retValue = false;
                    }
                    else if (string.Compare(a, "1", false) == 0)
                    {
                        _retValue = true;
                    }
                    else
                    {
                        _retValue = Convert.ToBoolean(a);
                    }
                }
            }
            catch { }
            return _retValue;
        }
        /// <summary>
        /// Serializes this object to an xml string
        /// </summary>
        /// <returns>the xml value</returns>
        public string Serialize()
        {
            if (m_list == null || m_list.Count == 0)
            {
                XmlValue = string.Empty;
                return string.Empty;
            }
            IsXmlArgument _xmlArgument = new IsXmlArgument();
            _xmlArgument.AddFullElement("ProductProperties");
            foreach (QlmProductProperty _item in m_list)
            {
                if (string.IsNullOrEmpty(_item.ID))
                {
                    _item.ID = GetNewGuid();
                }
                _item.AppendXmlValue(_xmlArgument);
            }
            _xmlArgument.EndFullElement();
            m_xmlValue = _xmlArgument.GetStringFragment();
            return m_xmlValue;
        }

        public void AddNewProductProperty()
        {
            const string name = "property";
            const string category = "category";
            for (int _counter = 1; _counter < 1000; _counter++)
            {
                string _uniqueName = string.Format("{0}_{1}", name, _counter);
                if (FindProperty(category, _uniqueName, null))
                    continue;
                QlmProductProperty _item = new QlmProductProperty(QlmProductProperties.GetNewGuid(), _uniqueName, category, null, "string", "", EProductPropertyEnforce.None);
                m_list.Add(_item);
                break;
            }
        }


        public IQlmProductProperty AddProductProperty(string guid, string category, string name, string type, string help, string val)
        {
            IQlmProductProperty productProperty = this.AddProductPropertyEx1(guid, category, name, type, help, val, EProductPropertyEnforce.None);
            return productProperty;
        }

        public IQlmProductProperty AddProductPropertyEx1(string guid, string category, string name, string type, string help, string val, EProductPropertyEnforce enforce)
        {
            type = type.ToLower();
            object v = null;
            IQlmProductProperty productProperty;
            if (type == "int")
                v = Convert.ToInt32(val);
            else if (type == "bool")
                v = Convert.ToBoolean(val);
            else
                v = (string)val;
            productProperty = new QlmProductProperty(guid, name, category, v, type, help, enforce);
            m_list.Add(productProperty);
            return productProperty;
        }

        /// <summary>
        /// Takes a message and finds substring that match a specific pattern and removes them
        /// Will match &lt;left-separator&gt;Properties\...&lt;right-separator&gt;
        /// </summary>
        /// <param name="leftSeparator">Character or string on the left of the Properties\...</param>
        /// <param name="rightSeparator">Character or string right after Properties\...</param>
        /// <param name="message">Message to process</param>
        /// <returns>processed message</returns>
        public static string ClearUnsetProductProperties(char leftSeparator, char rightSeparator, string message)
        {
            string pattern = string.Format(@"{0}Properties\\..+?(?={1}){1}", System.Text.RegularExpressions.Regex.Escape(leftSeparator.ToString()), System.Text.RegularExpressions.Regex.Escape(rightSeparator.ToString()));
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(pattern);
            string newMsg = regex.Replace(message, string.Empty);
            return newMsg;
        }

        /// <summary>
        /// Gets a new Guid
        /// </summary>
        /// <returns>Guid</returns>
        public static string GetNewGuid()
        {
            string guid = "{" + Guid.NewGuid().ToString() + "}";
            return guid;
        }

        /// <summary>
        /// Sets the Product Property values based on a xml string
        /// </summary>
        /// <param name="xmlValues">xml values</param>
        public void SetValues(string xmlValues)
        {
            if (string.IsNullOrEmpty(xmlValues))
                return;
            QlmProductProperties pp = new QlmProductProperties(xmlValues);
            foreach (QlmProductProperty _p in pp.Properties)
            {
                IQlmProductProperty p = this.GetPropertyByID(_p.ID);
                if (p != null)
                {
                    p.PropValue = _p.PropValue;
                }
            }
        }

        /// <summary>
        /// Set the Product Property values base on default product properties
        /// </summary>
        public void SetValuesFromDefaultValues()
        {
            foreach (QlmProductProperty _p in this.Properties)
            {
                if (_p != null)
                {
                    _p.PropValue = _p.DefaultValue;
                }
            }
        }

        /// <summary>
        /// Finds a name from the Properties collection
        /// </summary>
        /// <param name="category">category (case insensitive)</param>
        /// <param name="name">name (case insenstive)</param>
        /// <param name="skipPP">a product property to skip when looking</param>
        /// <returns>true if found</returns>
        public bool FindProperty(string category, string name, QlmProductProperty skipPP)
        {
            foreach (QlmProductProperty p in m_list)
            {
                if (skipPP != null && object.ReferenceEquals(skipPP, p))//must use reference equality test and skipPP must not be null
                    continue;
                if (string.Compare(p.Name, name, true) == 0 && string.Compare(p.Category, category, true) == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the Product Property object from its ID
        /// </summary>
        /// <param name="id">the Product Property ID</param>
        /// <returns>Product Property or null</returns>
        public IQlmProductProperty GetPropertyByID(string id)
        {
            foreach (IQlmProductProperty p in m_list)
            {
                if (string.Compare(p.ID, id, true) == 0)
                    return p;
            }
            return null;
        }

        /// <summary>
        /// Gets the Product Property from the list
        /// </summary>
        /// <param name="name">name (case insensitive)</param>
        /// <returns>Product Property or null</returns>
        public QlmProductProperty GetProperty(string name)
        {
            foreach (QlmProductProperty p in m_list)
            {
                if (string.Compare(p.Name, name, true) == 0)
                    return p;
            }
            return null;
        }

        /// <summary>
        /// Gets the Product Property from the list
        /// </summary>
        /// <param name="category">category (case insensitive)</param>
        /// <param name="name">name (case insenstive)</param>
        /// <returns>Product Property or null</returns>
        public IQlmProductProperty GetProperty(string category, string name)
        {
            foreach (QlmProductProperty p in m_list)
            {
                if (string.Compare(p.Name, name, true) == 0 && string.Compare(p.Category, category, true) == 0)
                    return p;
            }
            return null;
        }

        /// <summary>
        /// Merges the produce properties into this instance
        /// </summary>
        /// <param name="mergeProperties">the properties to merge</param>
        /// ///<param name="alwaysMergeValue">if true, always merge value</param>
        public void MergeProperties(IQlmProductProperties mergeProperties, bool alwaysMergeValue)
        {
            if (mergeProperties == null || mergeProperties.Count == 0)
                return;


            DateTime dt = DateTime.UtcNow.AddMilliseconds(-1000.0);//subtract some time from UtcNow
            foreach (QlmProductProperty p in mergeProperties.Properties)
            {
                if (alwaysMergeValue || (p.PropValue != null && p.LastValueUpdate > dt))
                {
                    //p.PropValue is only set when a value is set on the server.
                    //some time is subtracted from UtcNow because there may be server clock inconsistencies...
                    IQlmProductProperty targetProperty = GetProperty(p.Category, p.Name);
                    if (targetProperty != null)
                    {
                        if (targetProperty.Type == "int" && p.Operation != EProductPropertyOperation.Default)
                        {
                            int currentValue = (int)targetProperty.PropValue;
                            int newValue = (int)p.PropValue;
                            if (p.Operation == EProductPropertyOperation.Increment)
                            {
                                targetProperty.PropValue = currentValue + newValue;
                            }
                            else if (p.Operation == EProductPropertyOperation.Decrement)
                            {
                                int x = currentValue - newValue;
                                targetProperty.PropValue = x;
                            }
                        }
                        else
                            targetProperty.PropValue = p.PropValue;

                        targetProperty.ExpiryDate = p.ExpiryDate;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a new Product Property.  
        /// </summary>
        /// <param name="pp">The product property to add</param>
        public void AddProductProperty(IQlmProductProperty pp)
        {
            m_list.Add(pp);
        }

        /// <summary>
        /// Removes an existing Product Property.
        /// </summary>
        /// <param name="pp">the Product Property</param>
        public void RemoveProductProperty(IQlmProductProperty pp)
        {
            m_list.Remove(pp);
        }

        /// <summary>
        /// Clears the Product Property list. 
        /// </summary>
        public void ClearProductProperties()
        {
            m_list.Clear();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the list of properties
        /// </summary>
        public BindingList<IQlmProductProperty> Properties
        {
            get { return m_list; }
            set { m_list = value; }
        }

        /// <summary>
        /// Gets the number of properties in the list
        /// </summary>
        public int Count
        {
            get { return m_list.Count; }
        }

        public IQlmProductProperty[] GetProperties()
        {
            IQlmProductProperty[] arr = new IQlmProductProperty[m_list.Count];
            int index = 0;
            foreach (var item in m_list)
            {
                arr[index] = item;
                ++index;
            }
            return arr;
        }

        /// <summary>
        /// Constructs a string containing all the product properties
        /// </summary>
        /// <returns>string containing all properties</returns>
        public string BuildPropertiesDisplay()
        {
            string display = string.Empty;
            if (m_list != null)
            {
                foreach (IQlmProductProperty p in m_list)
                {
                    if (p != null && p.PropValue != null && p.Name != null)
                        display += string.Format("{0}:{1}\r\n", p.Name, p.PropValue.ToString());
                }
            }
            return display;
        }

        /// <summary>
        /// Gets the last date that the definition was updated
        /// </summary>
        public DateTime LastDefinitionUpdate
        {
            get { return m_lastDefinitionUpdate; }
            set { m_lastDefinitionUpdate = value; }
        }

        /// <summary>
        /// Gets the last date that the value was updated
        /// </summary>
        public DateTime LastValueUpdate
        {
            get { return m_lastValueUpdate; }
            set { m_lastValueUpdate = value; }
        }

        /// <summary>
        /// Gets or Sets the xml value
        /// </summary>
        public string XmlValue
        {
            get { return m_xmlValue; }
            set { m_xmlValue = value; }
        }

        /// <summary>
        /// Gets or sets the activation key
        /// </summary>
        public string ActivationKey
        {
            get { return m_activationKey; }
            set { m_activationKey = value; }
        }

        #endregion
    }
}
