/*
 * Keeps a bindable list of product property definitions and values, loads them from XML
 * (optionally after a signature check), writes them back to XML, and merges or checks them against
 * other property sets. Deserialize is the one parser: the string constructors, SetValues and
 * CheckEnforcedProperties all feed XML through it by building a temporary instance. Lookups are
 * linear scans that compare name, category or guid case-insensitively and return the first hit.
 * The list, XmlValue, ActivationKey and the two collection timestamps form the shared state, and
 * Serialize refreshes XmlValue each time it runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    /// <summary>
    /// The class is exposed to COM under a fixed ProgId and Guid, so COM clients registered against
    /// these identifiers depend on them staying unchanged.
    /// </summary>
    [ProgId("Bratelor.QlmProductProperties"), Guid("5F9C116C-E2B9-4E7E-9CC3-EE21C0E2A085"), ComVisible(true)]
    public class QlmProductProperties : IQlmProductProperties
    {
        /// <summary>
        /// Collection-level timestamp, set only by the copy constructor or its property;
        /// Deserialize fills the per-property timestamps, not this one.
        /// </summary>
        private DateTime m_LastDefinitionUpdate;
        private DateTime m_LastValueUpdate;
        /// <summary>
        /// Holds the XML text given to a string constructor or produced by the last Serialize call;
        /// Deserialize by itself never writes it.
        /// </summary>
        private string m_XmlValue;
        /// <summary>
        /// Filled from activationInfo/activationKey during Deserialize when that element is
        /// present.
        /// </summary>
        private string m_ActivationKey;        

        #region constructors
        /// <summary>
        /// Backing list for every operation here; the Properties setter can swap it out or set it
        /// to null, which is why Serialize and BuildPropertiesDisplay test it for null.
        /// </summary>
        private BindingList<IQlmProductProperty> m_ProductProperties = new BindingList<IQlmProductProperty>();

        public QlmProductProperties()
        {

        }

        /// <summary>
        /// Each source property is rewrapped in a new QlmProductProperty built from it, so the new
        /// list holds its own items, while the scalar fields are assigned directly.
        /// </summary>
        public QlmProductProperties(QlmProductProperties src)
        {
            foreach (IQlmProductProperty pp in src.m_ProductProperties)
            {
                QlmProductProperty item = new QlmProductProperty(pp);
                m_ProductProperties.Add(item);
            }
            m_LastDefinitionUpdate = src.m_LastDefinitionUpdate;
            m_LastValueUpdate = src.m_LastValueUpdate;            
            m_XmlValue = src.m_XmlValue;
            m_ActivationKey = src.m_ActivationKey;
        }

        /// <summary>
        /// XmlValue is assigned after parsing, so the original text is kept even when Deserialize
        /// gives up on malformed input and loads nothing.
        /// </summary>
        public QlmProductProperties(string xmlValue)
        {
            Deserialize(xmlValue);
            m_XmlValue = xmlValue;            
        }

        /// <summary>
        /// The signature is checked before any parsing; on failure an Exception is thrown whose
        /// message is the validator's error prefixed with the class name, and no properties are
        /// loaded.
        /// </summary>
        public QlmProductProperties(string xmlValue, string publicKey)
        {            
            string errorMessage;
            if (!ValidateSignature(xmlValue, publicKey, out errorMessage))
                throw new Exception("QlmProductProperties: " + errorMessage);

            Deserialize(xmlValue);
            this.m_XmlValue = xmlValue;            
        }
        #endregion        

        #region IQlmProductProperties Members

        /// <summary>
        /// Returns null, not an empty array, when the list is empty; ordering comes from the
        /// elements' own comparison used by Array.Sort.
        /// </summary>
        public IQlmProductProperty[] GetSortedList()
        {
            IQlmProductProperty[] value = null;

            if (m_ProductProperties.Count > 0)
            {
                value = new IQlmProductProperty[m_ProductProperties.Count];
                m_ProductProperties.CopyTo(value, 0);
                Array.Sort(value);
            }

            return value;
        }

        public bool ValidateSignature(string xmlValue, string publicKey, out string errorMessage)
        {
            bool result = false;

            // The check is handed to a throwaway QlmLicense built with blank arguments; the result
            // and error message are passed straight through.
            QlmLicense license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            result = license.ValidateSignature(xmlValue, publicKey, out errorMessage);

            return result;
        }

        /// <summary>
        /// Appends parsed properties to the current list without clearing it, so calling it twice
        /// on the same XML yields duplicate entries.
        /// </summary>
        public void Deserialize(string xmlContent)
        {
            // Null, empty or whitespace input returns at once and leaves the list and activation
            // key untouched.
            if (string.IsNullOrWhiteSpace(xmlContent))
                return;

            try
            {
                XmlDocument xmlDoc = new XmlDocument(); //* create an xml document object.
                // With no resolver, external resources referenced by the XML are not fetched while
                // it loads.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(xmlContent); //* load the XML document from the specified string.

                // Accepts either a full license document whose productProperties child is reloaded
                // as its own document, or a document that already holds productProperties.
                if (xmlDoc.DocumentElement.Name == "license")
                {
                    XmlNode productsNode = xmlDoc.DocumentElement.SelectSingleNode("productProperties");
                    if (productsNode != null)
                    {
                        xmlContent = productsNode.OuterXml;
                        xmlDoc.LoadXml(xmlContent);
                    }
                }

                // The descendant search takes the first productProperties element anywhere; if
                // there is none, root is null and the resulting exception is swallowed by the
                // outer catch, so nothing is added.
                XmlNode root = xmlDoc.SelectSingleNode("//productProperties");
                XmlNode infoNode = root.SelectSingleNode("activationInfo");
                if (infoNode != null)
                {
                    ActivationKey = (infoNode.SelectSingleNode("activationKey") != null ? infoNode.SelectSingleNode("activationKey").InnerText : "");
                }

                XmlNodeList productProperties = root.SelectNodes("property");
                foreach (XmlNode node in productProperties)
                {
                    QlmProductProperty product = new QlmProductProperty();
                    // IsLoading stays true while the fields are assigned and is cleared only after
                    // the item is in the list.
                    product.IsLoading = true;
                    product.PropertyGuid = (node.SelectSingleNode("guid") != null ? node.SelectSingleNode("guid").InnerText : string.Empty);
                    product.PropertyName = (node.SelectSingleNode("name") != null ? node.SelectSingleNode("name").InnerText : string.Empty);
                    product.PropertyCategory = (node.SelectSingleNode("category") != null ? node.SelectSingleNode("category").InnerText : string.Empty);
                    product.PropertyType = (node.SelectSingleNode("type") != null ? node.SelectSingleNode("type").InnerText : string.Empty);
                    string defaultValue = (node.SelectSingleNode("defaultValue") != null ? node.SelectSingleNode("defaultValue").InnerText : string.Empty);
                    string propertyValue = (node.SelectSingleNode("value") != null ? node.SelectSingleNode("value").InnerText : string.Empty);

                    // Type names are compared case-sensitively here, so only lowercase "int" and
                    // "bool" get typed values; any other spelling keeps the raw strings.
                    if (product.PropertyType == "int")
                    {
                        // A blank or non-numeric default or value is skipped silently and that
                        // field is simply not assigned.
                        try
                        {
                            if (!string.IsNullOrWhiteSpace(defaultValue))
                            {
                                product.DefaultPropertyValue = int.Parse(defaultValue);
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            if (!string.IsNullOrWhiteSpace(propertyValue))
                            {
                                product.PropertyValue = int.Parse(propertyValue);
                            }
                        }
                        catch
                        {
                        }
                    }
                    else if (product.PropertyType == "bool")
                    {
                        // Both fields always get a bool: blank or unrecognised text becomes false
                        // through ParseBooleanValue.
                        product.DefaultPropertyValue = ParseBooleanValue(defaultValue);
                        product.PropertyValue = ParseBooleanValue(propertyValue);
                    }
                    else
                    {
                        product.DefaultPropertyValue = defaultValue;
                        product.PropertyValue = propertyValue;
                    }

                    product.Help = (node.SelectSingleNode("help") != null ? node.SelectSingleNode("help").InnerText : string.Empty);

                    string dateTimeValue = (node.SelectSingleNode("definitionUpdate") != null ? node.SelectSingleNode("definitionUpdate").InnerText : string.Empty);
                    if (!string.IsNullOrWhiteSpace(dateTimeValue))
                    {
                        try
                        {
                            // The text must match "yyyy-MM-dd HH:mm:ss" exactly in the invariant
                            // culture; any other layout is ignored and the timestamp is left
                            // unassigned.
                            product.LastDefinitionUpdate = DateTime.ParseExact(dateTimeValue, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                        }
                    }

                    dateTimeValue = (node.SelectSingleNode("valueUpdate") != null ? node.SelectSingleNode("valueUpdate").InnerText : string.Empty);
                    if (!string.IsNullOrWhiteSpace(dateTimeValue))
                    {
                        try
                        {
                            product.LastValueUpdate = DateTime.ParseExact(dateTimeValue, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                        }
                    }

                    string operation = (node.SelectSingleNode("operation") != null ? node.SelectSingleNode("operation").InnerText : string.Empty);
                    if (!string.IsNullOrWhiteSpace(operation))
                    {
                        try
                        {
                            // Enum.Parse here is case-sensitive and accepts a member name or a
                            // numeric string; unknown text leaves Operation at its prior value.
                            product.Operation = (EProductPropertyOperation)Enum.Parse(typeof(EProductPropertyOperation), operation);
                        }
                        catch
                        {
                        }
                    }

                    dateTimeValue = (node.SelectSingleNode("expires") != null ? node.SelectSingleNode("expires").InnerText : string.Empty);
                    if (!string.IsNullOrWhiteSpace(dateTimeValue))
                    {
                        try
                        {
                            product.ExpiresOn = DateTime.ParseExact(dateTimeValue, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                        }
                    }

                    string enforce = (node.SelectSingleNode("enforce") != null ? node.SelectSingleNode("enforce").InnerText : string.Empty);
                    if (!string.IsNullOrWhiteSpace(enforce))
                    {
                        try
                        {
                            product.Enforce = (EProductPropertyEnforce)Enum.Parse(typeof(EProductPropertyEnforce), enforce);
                        }
                        catch
                        {
                        }
                    }

                    // The item is added only after every field is set; if the outer catch fires
                    // mid-loop, items already added stay in the list.
                    m_ProductProperties.Add(product);
                    product.IsLoading = false;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Matches a comma-separated list of actual values against an enforcement expression. If
        /// the expression contains '&amp;', it is split on '&amp;' and every element must match
        /// some actual value; otherwise it is split on '|' and one match is enough. Each element is
        /// used as a regular expression anchored to the whole item. Example: actual "A,B,C" with
        /// "A&amp;B" gives true, "A&amp;X" gives false, and "X|C" gives true.
        /// </summary>
        private bool IsValueListMatch(string actualValues, string enforcedValues)
        {
            string[] values = actualValues.Split(',');
            char condition = '&';
            if (!enforcedValues.Contains(condition))
                condition = '|';
            else
                condition = '&';
            string[] elements = enforcedValues.Split(condition);
            bool value = condition == '&'
                ? elements.All(element => values.Any(item => Regex.IsMatch(item, "^" + element + "$")))
                : elements.Any(element => values.Any(item => Regex.IsMatch(item, "^" + element + "$")));
            return value;
        }

        /// <summary>
        /// "0" and "1" are handled first so numeric flags work; other text goes through bool.Parse,
        /// which accepts "true" or "false" in any case; anything unparsable, blank or null yields
        /// false.
        /// </summary>
        private bool ParseBooleanValue(string propertyValue)
        {
            bool booleanResult = false;

            try
            {
                if (!string.IsNullOrWhiteSpace(propertyValue))
                {
                    if (propertyValue == "0")
                    {
                        booleanResult = false;
                    }
                    else if (propertyValue == "1")
                    {
                        booleanResult = true;
                    }
                    else
                    {
                        booleanResult = bool.Parse(propertyValue);
                    }
                }
            }
            catch
            {

            }

            return booleanResult;
        }

        /// <summary>
        /// An empty or null list clears XmlValue and returns an empty string rather than an empty
        /// productProperties element.
        /// </summary>
        public string Serialize()
        {
            string result = string.Empty;

            if (m_ProductProperties == null || m_ProductProperties.Count == 0)
            {
                XmlValue = string.Empty;
                result = string.Empty;
            }
            else
            {
                IsXmlArgument root = new IsXmlArgument();
                root.StartElement("productProperties");

                // The loop casts every item to QlmProductProperty, because the concrete type's
                // Serialize writes each property into the shared builder.
                foreach (QlmProductProperty pp in m_ProductProperties)
                {
                    // Properties without a guid get one assigned here, so serializing changes the
                    // objects themselves and a following Serialize emits the same guid.
                    if (string.IsNullOrWhiteSpace(pp.PropertyGuid))
                    {
                        pp.PropertyGuid = GetNewGuid();
                    }
                    pp.Serialize(root);
                }
                root.EndElement();

                // The built XML is cached in XmlValue as well as returned.
                XmlValue = root.ToString();
                result = XmlValue;
            }
            return result;
        }

        /// <summary>
        /// Tries the names Property1 through Property999 in the "Custom" category and adds a string
        /// property with a null value under the first name not already taken (compared
        /// case-insensitively); if all 999 are taken, nothing is added.
        /// </summary>
        public void AddNewProductProperty()
        {
            string namePrefix = "Property";
            string category = "Custom";
            for (int count = 1; count < 1000; count++)
            {
                string propertyName = string.Format("{0}{1}", namePrefix, count);
                if (!FindProperty(category, propertyName, null))
                {
                    QlmProductProperty pp = new QlmProductProperty(GetNewGuid(), propertyName, category, null, "string", "", EProductPropertyEnforce.None);
                    m_ProductProperties.Add(pp);
                    break;
                }
            }
        }

        public IQlmProductProperty AddProductProperty(string guid, string category, string name, string type, string help, string val)
        {
            return AddProductPropertyEx1(guid, category, name, type, help, val, EProductPropertyEnforce.None);
        }

        /// <summary>
        /// The type is lowercased, so "INT" or "Bool" are accepted; int.Parse and bool.Parse throw
        /// on unparsable or null text, and that exception reaches the caller with nothing added.
        /// The guid is not checked for blanks or duplicates.
        /// </summary>
        public IQlmProductProperty AddProductPropertyEx1(string guid, string category, string name, string type, string help, string val, EProductPropertyEnforce enforce)
        {
            type = type.ToLower();

            object value = null;
            if (type == "int")
            {
                value = int.Parse(val);
            }
            else if (type == "bool")
            {
                value = bool.Parse(val);
            }
            else
            {
                value = val;
            }

            IQlmProductProperty pp = new QlmProductProperty(guid, name, category, value, type, help, enforce);
            m_ProductProperties.Add(pp);
            return pp;
        }

        /// <summary>
        /// Only values are copied, and only onto properties whose guid already exists here; unknown
        /// guids are ignored and definitions stay as they are. Because parsing goes through a
        /// temporary instance, malformed XML results in no updates rather than an error.
        /// </summary>
        public void SetValues(string xmlValues)
        {
            if (string.IsNullOrWhiteSpace(xmlValues))
                return;

            QlmProductProperties userFields = new QlmProductProperties(xmlValues);
            foreach (QlmProductProperty pp in userFields.Properties)
            {
                IQlmProductProperty pp2 = GetPropertyByID(pp.PropertyGuid);
                if (pp2 != null)
                {
                    pp2.PropertyValue = pp.PropertyValue;
                }
            }
        }

        /// <summary>
        /// Overwrites every current value with its default, including with null when no default was
        /// set.
        /// </summary>
        public void SetValuesFromDefaultValues()
        {
            foreach (QlmProductProperty up in Properties)
            {
                if (up != null)
                {
                    up.PropertyValue = up.DefaultPropertyValue;
                }
            }
        }

        /// <summary>
        /// skipPP is excluded by reference, so an item can be compared against all the others
        /// without matching itself; name and category both must match, ignoring case.
        /// </summary>
        public bool FindProperty(string category, string name, QlmProductProperty skipPP)
        {
            foreach (QlmProductProperty up in m_ProductProperties)
            {
                if (skipPP != null && skipPP == up)
                {
                    continue;
                }
                if (string.Compare(up.PropertyName, name, true) == 0 && string.Compare(up.PropertyCategory, category, true) == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Guids are compared ignoring case; the first match wins and null means not found.
        /// </summary>
        public IQlmProductProperty GetPropertyByID(string id)
        {
            foreach (IQlmProductProperty up in m_ProductProperties)
            {
                if (string.Compare(up.PropertyGuid, id, true) == 0)
                    return up;
            }
            return null;
        }

        /// <summary>
        /// Matches on name alone, so with the same name in several categories the first one in list
        /// order is returned.
        /// </summary>
        public QlmProductProperty GetProperty(string name)
        {
            foreach (QlmProductProperty up in m_ProductProperties)
            {
                if (string.Compare(up.PropertyName, name, true) == 0)
                    return up;
            }
            return null;
        }

        public IQlmProductProperty GetProperty(string category, string name)
        {
            foreach (QlmProductProperty up in m_ProductProperties)
            {
				if (string.Compare(up.PropertyName, name, true) == 0 && string.Compare(up.PropertyCategory, category, true) == 0)
				{
				    return up;
				}
            }
            return null;
        }

        /// <summary>
        /// Incoming properties are matched by category and name, not guid; those with no match here
        /// are ignored. An incoming item counts unless alwaysMergeValue is false and either its
        /// value is null or its ExpiresOn lies more than 1000 days before now.
        /// </summary>
        public void MergeProperties(IQlmProductProperties mergeProperties, bool alwaysMergeValue)
        {
            if (mergeProperties == null || mergeProperties.Count == 0)
                return;

            DateTime now = DateTime.UtcNow;
            DateTime past = now.AddDays(-1000);

            foreach (QlmProductProperty pp in mergeProperties.Properties)
            {
                bool updatePropertyValue = alwaysMergeValue || (pp.PropertyValue != null && pp.ExpiresOn >= past);

                if (updatePropertyValue)
                {                    
                    IQlmProductProperty existingPP = this.GetProperty(pp.PropertyCategory, pp.PropertyName);
                    bool foundProperty = existingPP != null;
                    if (foundProperty)
                    {
                        // Counting applies when the local type is "int" and the incoming Operation
                        // is not None; the casts need both values to be boxed ints. Example:
                        // existing 5 with incoming 3 becomes 8 for Increment and 2 for Decrement.
                        bool isCountable = existingPP.PropertyType == "int" && pp.Operation != EProductPropertyOperation.None;
                        if (isCountable)
                        {
                            int value = (int)existingPP.PropertyValue;
                            int incrementValue = (int)pp.PropertyValue;
                            if (pp.Operation == EProductPropertyOperation.Increment)
                            {
                                existingPP.PropertyValue = value + incrementValue;
                            }
                            else if (pp.Operation == EProductPropertyOperation.Decrement)
                            {
                                existingPP.PropertyValue = value - incrementValue;
                            }
                        }
                        else
                        {
                            existingPP.PropertyValue = pp.PropertyValue;
                        }
                        // The incoming value timestamp is copied even when an operation other than
                        // Increment or Decrement left the value unchanged.
                        existingPP.LastValueUpdate = pp.LastValueUpdate;
                    }
                }
            }
        }

        public void AddProductProperty(IQlmProductProperty pp)
        {
            m_ProductProperties.Add(pp);
        }

        public void RemoveProductProperty(IQlmProductProperty pp)
        {
            m_ProductProperties.Remove(pp);
        }

        public void ClearProductProperties()
        {
            m_ProductProperties.Clear();
        }

        /// <summary>
        /// Exposes the live list itself, so callers edit the collection directly, and the setter
        /// replaces it wholesale.
        /// </summary>
        public BindingList<IQlmProductProperty> Properties
        {
            get
            {
                return m_ProductProperties;
            }
            set
            {
                m_ProductProperties = value;
            }
        }

        public int Count
        {
            get
            {
                return m_ProductProperties.Count;
            }
        }

        /// <summary>
        /// Unlike GetSortedList, this returns an empty array for an empty list and keeps list
        /// order.
        /// </summary>
        public IQlmProductProperty[] GetProperties()
        {
            IQlmProductProperty[] properties = null;

            properties = new IQlmProductProperty[m_ProductProperties.Count];
            int ii = 0;
            foreach (IQlmProductProperty pp in m_ProductProperties)
            {
                properties[ii] = pp;
                ii++;
            }

            return properties;
        }

        /// <summary>
        /// Builds one "Name:value" line per property, each ended with CRLF, skipping null entries,
        /// null names and null values; the result is empty when none qualify.
        /// </summary>
        public string BuildPropertiesDisplay()
        {
            string result = string.Empty;
            if (m_ProductProperties != null)
            {
                foreach (IQlmProductProperty pp in Properties)
                {
                    if (pp != null && pp.PropertyValue != null && pp.PropertyName != null)
                    {
                        result += string.Format("{0}:{1}\r\n", pp.PropertyName, pp.PropertyValue.ToString());
                    }
                } 
            }

            return result;
        }

        public DateTime LastDefinitionUpdate
        {
            get
            {
                return this.m_LastDefinitionUpdate;
            }
            set
            {
                this.m_LastDefinitionUpdate = value;
            }
        }

        public DateTime LastValueUpdate
        {
            get
            {
                return this.m_LastValueUpdate;
            }
            set
            {
                this.m_LastValueUpdate = value;
            }
        }

        public string XmlValue
        {
            get
            {
                return this.m_XmlValue;
            }
            set
            {
                this.m_XmlValue = value;
            }
        }

        public string ActivationKey
        {
            get
            {
                return this.m_ActivationKey;
            }
            set
            {
                this.m_ActivationKey = value;
            }
        }
        #endregion        

        /// <summary>
        /// Compares each enforced property whose Enforce level equals the given level against the
        /// local property with the same category and name; enforced items with no local counterpart
        /// pass. Returns false with a formatted message at the first mismatch and true otherwise,
        /// including for blank XML.
        /// </summary>
        public bool CheckEnforcedProperties(string enforceProductPropertiesXml, EProductPropertyEnforce enforce, out string errorMessage)
        {
            errorMessage = string.Empty;
            
            if (!string.IsNullOrWhiteSpace(enforceProductPropertiesXml))
            {
                IQlmProductProperties enforcedProductProperties = new QlmProductProperties(enforceProductPropertiesXml);
               
                foreach (IQlmProductProperty enforcedPP in enforcedProductProperties.Properties)
                {
                    IQlmProductProperty pp = GetProperty(enforcedPP.PropertyCategory, enforcedPP.PropertyName);
                    if (pp != null
                        && enforcedPP.Enforce == enforce)
                    {
                        bool conditionResult;
                        // The comparison style comes from the local property's type, ignoring
                        // case.
                        switch (pp.PropertyType.ToLower())
                        {
                            case "int":
                            case "bool":
                            case "double":
                                // object.Equals compares the stored objects, so an int value only
                                // equals another boxed int, and values loaded as text compare as
                                // exact strings.
                                conditionResult = object.Equals(pp.PropertyValue, enforcedPP.PropertyValue);
                                break;
                            case "hardware":
                                QlmHardware hardware = new QlmHardware();
                                // The enforced value is passed first and the local value second,
                                // both converted to strings.
                                conditionResult = hardware.IsHardwareMatch(Convert.ToString(enforcedPP.PropertyValue), Convert.ToString(pp.PropertyValue));
                                break;
                            case "list":
                                conditionResult = IsValueListMatch(Convert.ToString(pp.PropertyValue), Convert.ToString(enforcedPP.PropertyValue));
                                break;
                            default:
                                // Any other type compares the string forms ignoring case;
                                // Convert.ToString turns null into an empty string, so two null
                                // values count as equal.
                                conditionResult = string.Compare(Convert.ToString(pp.PropertyValue), Convert.ToString(enforcedPP.PropertyValue), true) == 0;
                                break;
                        }

                        if (!conditionResult)
                        {
                            errorMessage = string.Format(QlmLicenseTextResources.ProductPropert0, pp.PropertyName, enforcedPP.PropertyValue, pp.PropertyValue);
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        #region User Functions
        /// <summary>
        /// Removes all text enclosed by the given separators from the message.
        /// </summary>
        /// <param name="leftSeparator">The character that opens an unset product property</param>
        /// <param name="rightSeparator">The character that closes an unset product property</param>
        /// <param name="message">The string where the unset product properties should be removed</param>
        /// <returns>The clean string without unset product properties</returns>
        public static string ClearUnsetProductProperties(char leftSeparator, char rightSeparator, string message)
        {
            // Both separators are escaped with a backslash and the lazy quantifier stops at the
            // nearest right separator. Example with '{' and '}': "Hi {a} and {b}!" becomes "Hi
            // and !".
            string pattern = string.Format("\\{0}.*?\\{1}", leftSeparator, rightSeparator);
            Regex reg = new Regex(pattern);
            string cleanString = reg.Replace(message, string.Empty);
            return cleanString;
        }

        /// <summary>
        /// Generates a new guid for a product property.
        /// </summary>
        /// <returns>A new guid</returns>
        public static string GetNewGuid()
        {
            // The result is the fixed prefix, a standard hyphenated 36-character guid string, then
            // the fixed suffix, so each call gives a distinct value of the same length and shape.
            string header = "CIK-";
            string value = Guid.NewGuid().ToString();
            string result = header + value + "-INT";
            return result;
        }
        #endregion        
    }
}
