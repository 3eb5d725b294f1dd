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
    /// <summary>
    /// Represents a collection of product properties.
    /// In a license file, the product properties section is a serialized collection of
    /// this class, containing 'master' permission and usage numbers.
    /// </summary>
    [Guid("5F9C116C-E2B9-4E7E-9CC3-EE21C0E2A085")]
    [ProgId("Bratelor.QlmProductProperties")]
    [ComVisible(true)]
    public class QlmProductProperties : IQlmProductProperties
    {
        BindingList<IQlmProductProperty> _properties = new BindingList<IQlmProductProperty>();
        DateTime _lastDefinitionUpdate;
        DateTime _lastValueUpdate;
        string _xmlValue;
        string _activationKey;

        /// <summary>
        /// Constructor.
        /// </summary>
        public QlmProductProperties()
        {
        }
        /// <summary>
        /// Copy constructor.
        /// </summary>
        public QlmProductProperties(QlmProductProperties src)
        {
            foreach (IQlmProductProperty p in src._properties)
            {
                QlmProductProperty pnew = new QlmProductProperty(p);
                _properties.Add(pnew);
            }
            _lastDefinitionUpdate = src._lastDefinitionUpdate;
            _lastValueUpdate = src._lastValueUpdate;
            _xmlValue = src._xmlValue;
            _activationKey = src._activationKey;
        }
        /// <summary>
        /// Unmarshall the specified xmlValue to create an object.
        /// </summary>
        public QlmProductProperties(string xmlValue)
        {
            _xmlValue = xmlValue;
            Deserialize(xmlValue);
        }
        /// <summary>
        /// Unmarshall the specified xmlValue to create an object. Validate the signature.
        /// </summary>
        public QlmProductProperties(string xmlValue, string publicKey)
        {
            _xmlValue = xmlValue;
            string message;
            if (!ValidateSignature(xmlValue, publicKey, out message))
            {
                throw new Exception("Failed to validate the signature of the product properties.");
            }
            Deserialize(xmlValue);
        }
        /// <summary>
        /// Return the list of properties sorted.
        /// </summary>

        public IQlmProductProperty[] GetSortedList()
        {
            if (_properties.Count > 0)
            {
                IQlmProductProperty[] arr = new IQlmProductProperty[_properties.Count];

                _properties.CopyTo(arr, 0);

                Array.Sort(arr);

                return arr;
            }

            return null;
        }
        /// <summary>
        /// Verify that a signed Xml string matches the specified public RSA key.
        /// </summary>
        /// <returns>True if ok; else false</returns>
        public bool ValidateSignature(string xmlValue, string publicKey, out string errorMessage)
        {
            errorMessage = string.Empty;
            QlmLicense license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false); //used to verify signature.
            return license.ValidateSignature(xmlValue, publicKey, out errorMessage);
        }
        /// <summary>
        /// Unmarshall the specified string to create an object.
        /// </summary>
        public void Deserialize(string xmlContent)
        {
            try
            {
                if (string.IsNullOrEmpty(xmlContent))
                    return;

                XmlDocument xml = new XmlDocument();
                xml.XmlResolver = null; //don't resolve including any external XSD's

                xml.LoadXml(xmlContent);

                if (xml.DocumentElement.Name == "ZenvoTor")
                {
                    XmlNode pp = xml.DocumentElement.SelectSingleNode("productProperties");

                    if (pp != null)
                    {
                        xmlContent = pp.InnerText;
                        xml.LoadXml(xmlContent);
                    }
                }

                XmlNode root = xml.SelectSingleNode("ProductProperties");

                XmlNode n = root.SelectSingleNode("LicenseInfo");
                if (n != null)
                {
                    _activationKey = QlmXmlUtils.GetStringAttribute(n, "ActivationKey", "");
                }

                XmlNodeList nodes = root.SelectNodes("Property");
                foreach (XmlNode pNode in nodes)
                {
                    QlmProductProperty pprop = new QlmProductProperty();
                    pprop.SerializingInProgress = true;
                    pprop.ID = QlmXmlUtils.GetStringAttribute(pNode, "ID", string.Empty);
                    pprop.Name = QlmXmlUtils.GetStringAttribute(pNode, "name", string.Empty);
                    pprop.Category = QlmXmlUtils.GetStringAttribute(pNode, "category", string.Empty);
                    pprop.Type = QlmXmlUtils.GetStringAttribute(pNode, "type", string.Empty);
                    string defaultValue = QlmXmlUtils.GetStringAttribute(pNode, "defaultValue", string.Empty);
                    string propValue = QlmXmlUtils.GetStringAttribute(pNode, "value", string.Empty);

                    if (pprop.Type == "int")
                    {
                        try
                        {
                            if (!string.IsNullOrEmpty(defaultValue))
                                pprop.DefaultValue = Convert.ToInt32(defaultValue);
                        }
                        catch { }
                        try
                        {
                            if (!string.IsNullOrEmpty(propValue))
                                pprop.PropValue = Convert.ToInt32(propValue);
                        }
                        catch { }
                    }
                    else if (pprop.Type == "bool")
                    {
                        pprop.DefaultValue = LicenseBoolParse(defaultValue);
                        pprop.PropValue = LicenseBoolParse(propValue);
                    }
                    else
                    {
                        pprop.DefaultValue = defaultValue;
                        pprop.PropValue = propValue;
                    }
                    pprop.Help = QlmXmlUtils.GetStringAttribute(pNode, "help", string.Empty);

                    string strDt = QlmXmlUtils.GetStringAttribute(pNode, "lastDefinitionUpdate", string.Empty);
                    if (!string.IsNullOrEmpty(strDt))
                    {
                        try
                        {
                            pprop.LastDefinitionUpdate = DateTime.ParseExact(strDt, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }

                    strDt = QlmXmlUtils.GetStringAttribute(pNode, "expiryDate", string.Empty);
                    if (!string.IsNullOrEmpty(strDt))
                    {
                        try
                        {
                            pprop.ExpiryDate = DateTime.ParseExact(strDt, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }

                    string strOperation = QlmXmlUtils.GetStringAttribute(pNode, "operation", string.Empty);
                    if (!string.IsNullOrEmpty(strOperation))
                    {
                        try
                        {
                            pprop.Operation = (EProductPropertyOperation)Enum.Parse(typeof(EProductPropertyOperation), strOperation);
                        }
                        catch { }
                    }

                    strDt = QlmXmlUtils.GetStringAttribute(pNode, "lastValueUpdate", string.Empty);
                    if (!string.IsNullOrEmpty(strDt))
                    {
                        try
                        {
                            pprop.LastValueUpdate = DateTime.ParseExact(strDt, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }

                    string strEnforce = QlmXmlUtils.GetStringAttribute(pNode, "enforce", string.Empty);
                    if (!string.IsNullOrEmpty(strEnforce))
                    {
                        try
                        {
                            pprop.Enforce = (EProductPropertyEnforce)Enum.Parse(typeof(EProductPropertyEnforce), strEnforce);
                        }
                        catch { }
                    }

                    _properties.Add(pprop);
                    pprop.SerializingInProgress = false;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Check the current product properties against the passed enforceProductPropertiesXml.
        /// </summary>
        /// <param name="enforceProductPropertiesXml">The xml collection listing the product properties. This can be a subset if only enforcing specific values.</param>
        /// <param name="enforce">The enforce value used to select only properties that need to be enforced at a specific level.</param>
        /// <param name="errorMessage">The error message.</param>
        public bool CheckEnforcedProperties(string enforceProductPropertiesXml, EProductPropertyEnforce enforce, out string errorMessage)
        {
            errorMessage = string.Empty;
            if (!string.IsNullOrEmpty(enforceProductPropertiesXml))
            {
                QlmProductProperties ppEnforce = new QlmProductProperties();
                ppEnforce.Deserialize(enforceProductPropertiesXml);
                foreach (IQlmProductProperty epp in ppEnforce.Properties)
                {
                    IQlmProductProperty currentPP = GetProperty(epp.Category, epp.Name);

                    if (currentPP != null && epp.Enforce == enforce)
                    {
                        switch (currentPP.Type.ToLower())
                        {
                            case "int":
                            case "boolean":
                            case "bool":
                                if (!currentPP.PropValue.Equals(epp.PropValue))
                                {
                                    errorMessage = string.Format(Resources.ResProductPropertyEnforceError, currentPP.Name, epp.PropValue, currentPP.PropValue);
                                    return false;
                                }
                                break;
                            case "ipsubnet":
                                QlmHardware qhw = new QlmHardware();
                                if (!qhw.IsInSubnet(epp.PropValue.ToString(), currentPP.PropValue.ToString()))
                                {
                                    errorMessage = string.Format(Resources.ResProductPropertyEnforceError, currentPP.Name, epp.PropValue, currentPP.PropValue);
                                    return false;
                                }
                                break;
                            case "csv":
                                char[] charSeparators = new char[] { ',', ';' };
                                var curValues = currentPP.PropValue.ToString().Split(charSeparators);

                                if (!IsInSelectionForCsv(currentPP.PropValue.ToString(), epp.PropValue.ToString()))
                                {
                                    errorMessage = string.Format(Resources.ResProductPropertyEnforceError, currentPP.Name, epp.PropValue, currentPP.PropValue);
                                    return false;
                                }
                                break;
                            default: //string
                                if (string.Compare(currentPP.PropValue.ToString(), epp.PropValue.ToString(), true) != 0)
                                {
                                    errorMessage = string.Format(Resources.ResProductPropertyEnforceError, currentPP.Name, epp.PropValue, currentPP.PropValue);
                                    return false;
                                }
                                break;
                        }
                    }
                }
            }

            return true;
        }
        private bool IsInSelectionForCsv(string a, string b)
        {
            string[] aVals = a.Split(',');
            char splitChar = b.Contains('&') ? '&' : '|';
            string[] bVals = b.Split(splitChar);

            if(splitChar == '&')
                return bVals.All(bVal => aVals.Any(aVal => Regex.IsMatch(aVal, "^" + bVal + "$")));
            else
                return bVals.Any(bVal => aVals.Any(aVal => Regex.IsMatch(aVal, "^" + bVal + "$")));
        }

        private bool LicenseBoolParse(string s)
        {
            bool b = false;
            try
            {
                if (!string.IsNullOrEmpty(s))
                {
                    if (s == "0")
                        b = false;
                    else if (s == "1")
                        b = true;
                    else
                        b = Convert.ToBoolean(s);
                }
            }
            catch { }
            return b;
        }
        /// <summary>
        /// Mashall the ProductPropeties object into an xml string.
        /// </summary>
        public string Serialize()
        {
            if (_properties == null)
            {
                _xmlValue = string.Empty;
                return string.Empty;
            }
            else if (_properties.Count == 0)
            {
                _xmlValue = string.Empty;
                return string.Empty;
            }

            IsXmlArgument ix = new IsXmlArgument();
            ix.AddFullElement("ProductProperties");

            foreach (QlmProductProperty prop in _properties)
            {
                if (string.IsNullOrEmpty(prop.ID))
                    prop.ID = GetNewGuid();

                prop.AppendXmlValue(ix);
            }

            ix.EndFullElement();

            _xmlValue = ix.GetStringFragment();

            return _xmlValue;
        }
        /// <summary>
        /// Add a new product property to the collection.
        /// </summary>
        public void AddNewProductProperty()
        {
            string defaultName = "property";
            string category = "category";
            int index = 1;
            do
            {
                string name = string.Format("{0}_{1}", defaultName, index);
                if (!FindProperty(category, name, null))
                {
                    QlmProductProperty pp = new QlmProductProperty(GetNewGuid(), name, category, null, "string", "", EProductPropertyEnforce.None);
                    _properties.Add(pp);
                    return;
                }
                index++;
            } while (index < 1000);
        }
        /// <summary>
        /// Add a new product property to the collection.
        /// </summary>
        /// <param name="guid">guid</param>
        /// <param name="category">category</param>
        /// <param name="name">name</param>
        /// <param name="type">One of int, string, timespan, bool</param>
        /// <param name="help">helpful hints</param>
        /// <param name="val">value</param>
        /// <returns>An IQlmProductProperty instance.</returns>
        public IQlmProductProperty AddProductProperty(string guid, string category, string name, string type, string help, string val)
        {
            return AddProductPropertyEx1(guid, category, name, type, help, val, EProductPropertyEnforce.None);
        }
        /// <summary>
        /// Add a new product property to the collection.
        /// </summary>
        /// <param name="guid">guid</param>
        /// <param name="category">category</param>
        /// <param name="name">name</param>
        /// <param name="type">One of int, string, timespan, bool</param>
        /// <param name="help">helpful hints</param>
        /// <param name="val">value</param>
        /// <param name="enforce">value</param>
        /// <returns>An IQlmProductProperty instance.</returns>
        public IQlmProductProperty AddProductPropertyEx1(string guid, string category, string name, string type, string help, string val, EProductPropertyEnforce enforce)
        {
            type = type.ToLower();
            object value = null;

            if (type == "int")
            {
                value = Convert.ToInt32(val);
            }
            else if (type == "bool")
            {
                value = Convert.ToBoolean(val);
            }
            else
            {
                value = val;
            }

            IQlmProductProperty newProperty = new QlmProductProperty(guid, name, category, value, type, help, enforce);
            _properties.Add(newProperty);
            return newProperty;
        }

        /// <summary>
        /// Remove all unset product properties from a string that contain {Properties.*} values
        /// </summary>
        /// <param name="leftSeparator">The left separator character</param>
        /// <param name="rightSeparator">The right separator character</param>
        /// <param name="message">The message for which the unset properties need to be removed</param>
        public static string ClearUnsetProductProperties(char leftSeparator, char rightSeparator, string message)
        {
            var properties = new Regex(string.Format(@"{0}Properties\..+?(?={1}){1}", Regex.Escape(leftSeparator.ToString()), Regex.Escape(rightSeparator.ToString())));

            // Remove the items
            return properties.Replace(message, string.Empty);
        }
        /// <summary>
        /// Return a new guid as a string.
        /// </summary>
        public static string GetNewGuid()
        {
            return "{" + Guid.NewGuid().ToString() + "}";
        }
        /// <summary>
        /// Set updated property values from an xml string.
        /// </summary>
        public void SetValues(string xmlValues)
        {
            if (string.IsNullOrEmpty(xmlValues))
                return;

            QlmProductProperties xprop = new QlmProductProperties(xmlValues);

            foreach (QlmProductProperty p in xprop.Properties)
            {
                IQlmProductProperty p1 = GetPropertyByID(p.ID);

                if (p1 != null)
                    p1.PropValue = p.PropValue;
            }
        }
        /// <summary>
        /// Set the current property values from the Default values.
        /// </summary>
        public void SetValuesFromDefaultValues()
        {
            foreach (QlmProductProperty p in this.Properties)
            {
                if (p != null)
                    p.PropValue = p.DefaultValue;
            }
        }
        /// <summary>
        /// Check for duplicate properties.
        /// </summary>
        public bool FindProperty(string category, string name, QlmProductProperty skipPP)
        {
            foreach (QlmProductProperty prop in _properties)
            {
                if (skipPP == null || (object)skipPP != (object)prop)
                {
                    if (string.Compare(prop.Name, name, true) == 0 && string.Compare(prop.Category, category, true) == 0)
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Get a property by it's ID.
        /// </summary>
        public IQlmProductProperty GetPropertyByID(string id)
        {
            foreach (IQlmProductProperty prop in _properties)
            {
                if (string.Compare(prop.ID, id, true) == 0)
                    return prop;
            }
            return null;
        }
        /// <summary>
        /// Get a property by it's name.
        /// </summary>
        public QlmProductProperty GetProperty(string name)
        {
            foreach (QlmProductProperty prop in _properties)
            {
                if (string.Compare(prop.Name, name, true) == 0)
                    return prop;
            }
            return null;
        }
        /// <summary>
        /// Get a property by it's category and name.
        /// </summary>
        public IQlmProductProperty GetProperty(string category, string name)
        {
            foreach (QlmProductProperty prop in _properties)
            {
                if (string.Compare(prop.Name, name, true) == 0 && string.Compare(prop.Category, category, true) == 0)
                    return prop;
            }
            return null;
        }
        /// <summary>
        /// Merge properties with this object.
        /// </summary>
        /// <param name="mergeProperties">PP's to Merge</param>
        /// <param name="alwaysMergeValue">Always merge the values; otherwise only values set recently with a value are merged</param>
        public void MergeProperties(IQlmProductProperties mergeProperties, bool alwaysMergeValue)
        {
            if (mergeProperties == null || mergeProperties.Count == 0)
                return;

            DateTime valuesNotSetSinceTime = DateTime.UtcNow.AddMilliseconds(-1000); //this allows for timing delays between client and server.
            foreach (QlmProductProperty prop in mergeProperties.Properties)
            {
                if (alwaysMergeValue || (prop.PropValue != null && prop.LastValueUpdate > valuesNotSetSinceTime))  //only update values set since...
                {
                    IQlmProductProperty propthis = GetProperty(prop.Category, prop.Name);
                    if (propthis != null)
                    {
                        //special case to increment or decrement an int property by the passed amount.
                        if (propthis.Type == "int" && ((int)prop.Operation) != 0)
                        {
                            int current = (int)propthis.PropValue;
                            int incr = (int)prop.PropValue; //incr by amount.

                            if (prop.Operation == EProductPropertyOperation.Increment)
                                propthis.PropValue = current + incr;
                            else if (prop.Operation == EProductPropertyOperation.Decrement)
                            {
                                int newValue = current - incr;
                                propthis.PropValue = newValue;
                            }
                        }
                        else
                            propthis.PropValue = prop.PropValue;

                        propthis.ExpiryDate = prop.ExpiryDate;
                    }
                }
            }
        }
        /// <summary>
        /// Add a new property.
        /// </summary>
        public void AddProductProperty(IQlmProductProperty pp)
        {
            _properties.Add(pp);
        }
        /// <summary>
        /// Remove a property.
        /// </summary>
        public void RemoveProductProperty(IQlmProductProperty pp)
        {
            _properties.Remove(pp);
        }
        /// <summary>
        /// Clear all properties.
        /// </summary>
        public void ClearProductProperties()
        {
            _properties.Clear();
        }
        /// <summary>
        /// Get or set the list of properties.
        /// </summary>
        public BindingList<IQlmProductProperty> Properties
        {
            get { return _properties; }
            set { _properties = value; }
        }
        /// <summary>
        /// Get the total count of properties.
        /// </summary>
        public int Count
        {
            get { return _properties.Count; }
        }
        /// <summary>
        /// Return the list of properties.
        /// </summary>
        public IQlmProductProperty[] GetProperties()
        {
            IQlmProductProperty[] rval = new IQlmProductProperty[_properties.Count];
            int index = 0;
            foreach (IQlmProductProperty p in _properties)
            {
                rval[index++] = p;
            }
            return rval;
        }
        /// <summary>
        /// Produce a display string in the format of "Name:Value\r\n".
        /// </summary>
        public string BuildPropertiesDisplay()
        {
            string properties = string.Empty;
            if (_properties != null)
            {
                foreach (IQlmProductProperty qp in _properties)
                {
                    if (qp != null && qp.PropValue != null && qp.Name != null)
                        properties += string.Format("{0}:{1}\r\n", qp.Name, qp.PropValue.ToString());
                }
            }
            return properties;
        }
        /// <summary>
        /// Get or set the last definition update time.
        /// </summary>
        public DateTime LastDefinitionUpdate
        {
            get { return _lastDefinitionUpdate; }
            set { _lastDefinitionUpdate = value; }
        }
        /// <summary>
        /// Get or set the last value update time.
        /// </summary>
        public DateTime LastValueUpdate
        {
            get { return _lastValueUpdate; }
            set { _lastValueUpdate = value; }
        }
        /// <summary>
        /// Get or set the raw xml string.
        /// </summary>
        public string XmlValue
        {
            get { return _xmlValue; }
            set { _xmlValue = value; }
        }
        /// <summary>
        /// Get or set the Activation key.. e.g. XXXX-XXXX-XXXXX-XXXX
        /// </summary>
        public string ActivationKey
        {
            get { return _activationKey; }
            set { _activationKey = value; }
        }
    }
}
