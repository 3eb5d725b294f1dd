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
    #region QlmProductProperties functions

    [ProgId("Bratelor.QlmProductProperties")]
    [Guid("5F9C116C-E2B9-4E7E-9CC3-EE21C0E2A085")]
    [ComVisible(true)]
    /// <summary>
    /// Represents a collection of product properties and exposes functions that operate on a product properties collection
    /// </summary>
    /// <example>
    /// <code>
    ///   QlmProductProperties pp = new QlmProductProperties();
    ///   pp.AddNewProductProperty();
    ///</code>
    ///</example>
    public class QlmProductProperties : IQlmProductProperties
    {
        private BindingList<IQlmProductProperty> propertyList = new BindingList<IQlmProductProperty>();

        #region Constructors

        /// <summary>
        /// Initializes a new instance of QlmProductProperties
        /// </summary>
        public QlmProductProperties()
        {
        }

        /// <summary>
        /// Initializes a new instance of QlmProductProperties based on an instance of QlmProductProperties
        /// </summary>
        /// <param name="src">A QlmProductProperties object to create the new instance from  </param>
        /// <example>
        /// <code>
        ///   QlmProductProperties pp = new QlmProductProperties();
        ///   QlmProductProperties pp1 = new QlmProductProperties(pp);
        ///   </code>
        ///</example>
        public QlmProductProperties(QlmProductProperties src)
        {
            foreach (IQlmProductProperty property in src.propertyList)
            {
                QlmProductProperty ppp = new QlmProductProperty(property);

                propertyList.Add(ppp);
            }

            this.LastDefinitionUpdate = src.LastDefinitionUpdate;
            this.LastValueUpdate = src.LastValueUpdate;
            this.XmlValue = src.XmlValue;
            this.ActivationKey = src.ActivationKey;
        }

        /// <summary>
        /// Initializes a new instance of QlmProductProperties from a serialized product properties collection
        /// </summary>
        /// <param name="xmlValue">The serialized product properties string loaded as an array of Bytes</param>
        /// <example>
        ///  The below sample can be used for reading properties from a .xml file. Please note that this sample is a stand alone program and that you must import:
        ///  System.IO;
        ///  System.Text;
        ///  <code> 
        ///    // for reading product properties from a serialized file
        ///      FileStream file = new FileStream(@"c:\temp\pp.qlm", FileMode.Open, FileAccess.Read);
        ///      int readCount = file.Read(buffer, 0, (int)file.Length);
        ///      string str = Encoding.UTF8.GetString(buffer);
        ///      file.Close();
        ///
        ///     QlmProductProperties props = new QlmProductProperties(str);
        ///</code>
        ///</example>
        public QlmProductProperties(string xmlValue)
        {
            XmlValue = xmlValue;
            Deserialize(xmlValue);
        }

        /// <summary>
        /// Initializes a new instance of QlmProductProperties and attempts to validate an embedded signature
        /// </summary>
        /// <param name="xmlValue">The serialized product properties string loaded as an array of Bytes</param>
        /// <param name="publicKey">Customer specific public key</param>
        /// <example> <code>qlmLicense = new QlmLicense(str, productPublicKey);</code></example>
        public QlmProductProperties(string xmlValue, string publicKey)
        {
            string errorMessage;

            XmlValue = xmlValue;

            //Validate the signature
            bool isSignatureVerified = ValidateSignature(xmlValue, publicKey, out errorMessage);

            //Reject the content when the signature is invalid
            if (!isSignatureVerified)
                throw new ArgumentException(ResourceStringLookup.GetString(20817));

            Deserialize(xmlValue);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the underlying list of product properties
        /// </summary>
        public BindingList<IQlmProductProperty> Properties
        {
            get { return propertyList; }
            set { propertyList = value; }
        }

        /// <summary>
        /// Gets the number of properties in the collection
        /// </summary>
        public int Count
        {
            get { return propertyList.Count; }
        }

        /// <summary>
        /// Gets or sets the date of the last definition update
        /// </summary>
        public DateTime LastDefinitionUpdate { get; set; }

        /// <summary>
        /// Gets or sets the date of the last value update
        /// </summary>
        public DateTime LastValueUpdate { get; set; }

        /// <summary>
        /// Gets or sets the serialized product properties collection
        /// </summary>
        public string XmlValue { get; set; }

        /// <summary>
        /// Gets or sets the activation key read from the serialized collection
        /// </summary>
        public string ActivationKey { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Gets all properties from the collection and returns them as a sorted array
        /// </summary>
        /// <returns>Array of properties sorted ascending by Category</returns>
        /// <example>
        /// <code>
        /// QlmProductProperties pp = new QlmProductProperties();<br></br>
        /// IQlmProductProperty[] sortedArrayOfProductProperties = pp.GetSortedList();<br></br>
        /// </code>
        /// </example>
        public IQlmProductProperty[] GetSortedList()
        {
            if (Count <= 0)
                return null;

            IQlmProductProperty[] properties = new IQlmProductProperty[this.Count];

            int i = 0;
            foreach (IQlmProductProperty property in propertyList)
            {
                properties[i] = property;
                i++;
            }

            Array.Sort(properties);

            return properties;
        }

        /// <summary>
        /// Gets all properties from the collection as an array
        /// </summary>
        /// <returns>Array of properties in collection order</returns>
        public IQlmProductProperty[] GetProperties()
        {
            IQlmProductProperty[] properties = new IQlmProductProperty[propertyList.Count];

            int i = 0;
            foreach (IQlmProductProperty property in propertyList)
            {
                properties[i] = property;
                i++;
            }

            return properties;
        }

        /// <summary>
        /// Builds a displayable text of all properties that have a name and a value
        /// </summary>
        /// <returns>The display text</returns>
        public string BuildPropertiesDisplay()
        {
            string display = String.Empty;

            if (propertyList != null)
            {
                foreach (IQlmProductProperty property in propertyList)
                {
                    bool canDisplay = property != null && property.Value != null && property.Name != null;
                    if (canDisplay)
                    {
                        display = display + string.Format(ResourceStringLookup.GetString(39350), property.Name, property.Value.ToString());
                    }
                }
            }

            return display;
        }

        /// <summary>
        /// Validates the digital signature of a serialized product properties collection 
        /// </summary>
        /// <param name="xmlValue">A serialized product properties collection</param>
        /// <param name="publicKey">The base-64 encoded public key</param>
        /// <param name="errorMessage">The error message if the signature is invalid</param>
        /// <returns>True is the signature is valid, false otherwise</returns>
        public bool ValidateSignature(string xmlValue, string publicKey, out string errorMessage)
        {
            errorMessage = String.Empty;
            QlmLicense dummyLicense = new(false, String.Empty, String.Empty, String.Empty, false);
            bool res = dummyLicense.ValidateSignature(xmlValue, publicKey, out errorMessage);

            return res;
        }

        /// <summary>
        /// Deserializes a valid XML string that represents a collection of product properties as returned by Serialize()
        /// </summary>
        /// <param name="xmlContent">The XML content</param>
        public void Deserialize(string xmlContent)
        {
            try
            {
                if (string.IsNullOrEmpty(xmlContent))
                    return;

                XmlDocument doc = new();
                doc.XmlResolver = null;
                doc.LoadXml(xmlContent);

                // Serialized content may arrive wrapped in an outer root element; when that root
                // matches, the inner branch is reloaded as the document so that the lookups below
                // see the same shape as a bare collection.
                if (doc.DocumentElement.Name == ResourceStringLookup.GetString(19127))
                {
                    XmlNode? branch = doc.DocumentElement.SelectSingleNode(ResourceStringLookup.GetString(19064));
                    if (branch is not null)
                    {
                        xmlContent = branch.OuterXml;
                        doc.LoadXml(xmlContent);
                    }
                }
                // If the expected node is absent, node is null and the next line throws; the outer
                // catch swallows it, so malformed content leaves the collection with whatever was
                // added before the failure.
                XmlNode node = doc.SelectSingleNode(ResourceStringLookup.GetString(18954));
                XmlNode productPropertiesNode = node.SelectSingleNode(ResourceStringLookup.GetString(18964));
                if (productPropertiesNode is not null)
                {
                    ActivationKey = productPropertiesNode.GetXmlNodeAttributeValue(ResourceStringLookup.GetString(18984), "");
                }

                // Each matching child becomes one new property appended to the list; existing
                // properties are never replaced, so calling Deserialize twice on the same object
                // duplicates every entry.
                XmlNodeList list = node.SelectNodes(ResourceStringLookup.GetString(19406));

                foreach (XmlNode item in list)
                {
                    QlmProductProperty ppropProduct = new ();

                    // HasValue is raised while the fields are filled and lowered again only after
                    // the property has been added to the list.
                    ppropProduct.HasValue = true;
                    ppropProduct.ID = item.GetXmlNodeAttributeValue(ResourceStringLookup.GetString(19339), String.Empty);
                    ppropProduct.Name = item.GetXmlNodeAttributeValue(ResourceStringLookup.GetString(18668), String.Empty);
                    ppropProduct.Category = item.GetXmlNodeAttributeValue(ResourceStringLookup.GetString(19409), String.Empty);
                    ppropProduct.Type = item.GetXmlNodeAttributeValue(ResourceStringLookup.GetString(19263), String.Empty);

                    string defaultValue = item.GetXmlNodeAttributeValue(ResourceStringLookup.GetString(19330), String.Empty);
                    string value = item.GetXmlNodeAttributeValue(ResourceStringLookup.GetString(19332), String.Empty);

                    // Integer values are converted only when the text is non-empty; a value such
                    // as "12x" or one beyond the Int32 range throws inside the try, and any value
                    // not yet assigned stays at the property's initial state.
                    if (ppropProduct.Type == ResourceStringLookup.GetString(18563))
                    {
                        try
                        {
                            // The default value and the value are converted separately, so a
                            // malformed one leaves the other set.
                            if (!string.IsNullOrEmpty(defaultValue))
                                ppropProduct.DefaultValue = Convert.ToInt32(defaultValue);
                        }
                        catch { }
                        try
                        {
                            if (!string.IsNullOrEmpty(value))
                                ppropProduct.Value = Convert.ToInt32(value);
                        }
                        catch { }
                    }
                    else if (ppropProduct.Type == ResourceStringLookup.GetString(18501))
                    {
                        // Boolean text that cannot be read becomes false rather than failing the
                        // whole property.
                        ppropProduct.DefaultValue = ParseBooleanValue(defaultValue);
                        ppropProduct.Value = ParseBooleanValue(value);
                    }
                    else
                    {
                        // Every other type keeps the raw attribute text, and an absent attribute
                        // becomes an empty string, not null.
                        ppropProduct.DefaultValue = defaultValue;
                        ppropProduct.Value = value;
                    }

                    ppropProduct.HelpText = item.GetXmlNodeAttributeValue(ResourceStringLookup.GetString(18547), String.Empty);

                    // The value variable is reused for each optional attribute below; each is
                    // parsed only when present, and a parse failure leaves that field untouched
                    // without aborting the property.
                    value = item.GetXmlNodeAttributeValue(ResourceStringLookup.GetString(18446), String.Empty);
                    if (!string.IsNullOrEmpty(value))
                    {
                        try
                        {
                            // Dates must match the resource format exactly, and they are read with
                            // the invariant culture so the result does not depend on the machine's
                            // regional settings.
                            ppropProduct.LastDefinitionUpdate = DateTime.ParseExact(value, ResourceStringLookup.GetString(18469), CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }

                    value = item.GetXmlNodeAttributeValue(ResourceStringLookup.GetString(18481), String.Empty);
                    if (!string.IsNullOrEmpty(value))
                    {
                        try
                        {
                            ppropProduct.LastValueUpdate = DateTime.ParseExact(value, ResourceStringLookup.GetString(18469), CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }

                    value = item.GetXmlNodeAttributeValue(ResourceStringLookup.GetString(18890), String.Empty);
                    if (!string.IsNullOrEmpty(value))
                    {
                        try
                        {
                            // Enum.Parse accepts either a member name or a numeric string; a
                            // numeric string outside the defined members is not rejected and is
                            // stored as is.
                            ppropProduct.Operation = (EProductPropertyOperation)Enum.Parse(typeof(EProductPropertyOperation), value);
                        }
                        catch { }
                    }

                    value = item.GetXmlNodeAttributeValue(ResourceStringLookup.GetString(18908), String.Empty);
                    if (!string.IsNullOrEmpty(value))
                    {
                        try
                        {
                            ppropProduct.LastEnforceUpdate = DateTime.ParseExact(value, ResourceStringLookup.GetString(18469), CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }

                    value = item.GetXmlNodeAttributeValue(ResourceStringLookup.GetString(18146), String.Empty);
                    if (!string.IsNullOrEmpty(value))
                    {
                        try
                        {
                            ppropProduct.Enforce = (EProductPropertyEnforce)Enum.Parse(typeof(EProductPropertyEnforce), value);
                        }
                        catch { }
                    }

                    // Adding before clearing HasValue means any list-change handlers observe the
                    // property while HasValue is still true.
                    propertyList.Add(ppropProduct);

                    ppropProduct.HasValue = false;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Enforces properties as per applicable enforce rules
        /// </summary>
        /// <param name="enforceProductPropertiesXml">Serialized product properties collection to enforce against this object</param>
        /// <param name="enforce">Enforce rule</param>
        /// <param name="errorMessage">Error message if any</param>
        /// <returns>True if all enforced properties are satisfied, false otherwise</returns>
        public bool CheckEnforcedProperties(string enforceProductPropertiesXml, EProductPropertyEnforce enforce, out string errorMessage)
        {
            errorMessage = String.Empty;

            if (!string.IsNullOrEmpty(enforceProductPropertiesXml))
            {
                // The enforce content is parsed without a signature check; this object is the side
                // whose values are tested.
                IQlmProductProperties eforceXmlProperties = new QlmProductProperties(enforceProductPropertiesXml);

                foreach (IQlmProductProperty property in eforceXmlProperties.Properties)
                {
                    // Properties in the enforce content with no matching category and name here
                    // are skipped, so only shared properties can cause a failure.
                    IQlmProductProperty enforceProperty = GetProperty(property.Category, property.Name);
                    // Only rules whose Enforce flag equals the requested rule are checked; others
                    // pass silently.
                    if (enforceProperty is not null && property.Enforce == enforce)
                    {
                        // The type comes from this object's property, not from the enforce
                        // content, so the local definition decides how the values are compared.
                        string propertyType = enforceProperty.Type.ToLower();
                        bool isValid;

                        if (propertyType == ResourceStringLookup.GetString(16706) ||
                            propertyType == ResourceStringLookup.GetString(16744) ||
                            propertyType == ResourceStringLookup.GetString(16667))
                        {
                            // These types compare by object equality, so an integer 5 and the
                            // string "5" are not equal.
                            isValid = Equals(enforceProperty.Value, property.Value);
                        }
                        else if (propertyType == ResourceStringLookup.GetString(16702))
                        {
                            QlmHardware hardware = new QlmHardware();
                            isValid = hardware.IsValueCompatible(property.Value.ToString(), enforceProperty.Value.ToString());
                        }
                        else if (propertyType == ResourceStringLookup.GetString(16689))
                        {
                            // Here the local value is the allowed list and the enforce value is
                            // the request; swapping the two arguments would change the result.
                            isValid = MatchesValueList(enforceProperty.Value.ToString(), property.Value.ToString());
                        }
                        else
                        {
                            // All remaining types compare as text, ignoring case.
                            isValid = string.Compare(enforceProperty.Value.ToString(), property.Value.ToString(), true) == 0;
                        }

                        if (!isValid)
                        {
                            errorMessage = string.Format(ErrorMessages.EnforcedPropertyMismatch, enforceProperty.Name, property.Value, enforceProperty.Value);
                            // The first mismatch stops the check, so errorMessage only ever names
                            // one property.
                            return false;
                        }
                    }
                }
            }

            // Empty or null enforce content is treated as satisfied.
            return true;
        }

        /// <summary>
        /// Gets the serialized product properties collection
        /// </summary>
        /// <returns>The serialized collection</returns>
        public string Serialize()
        {
            //We need at least one property
            if (propertyList == null || this.Count == 0)
            {
                // An empty collection also clears the cached XmlValue, so it never holds a stale
                // serialization.
                XmlValue = String.Empty;
                return ( String.Empty );
            }

            IsXmlArgument textWriter = new ();

            textWriter.WriteStartElement(ResourceStringLookup.GetString(28046));

            // The cast requires every entry to be a QlmProductProperty; any other
            // IQlmProductProperty implementation added through AddProductProperty makes this loop
            // throw.
            foreach (QlmProductProperty property in propertyList)
            {
                // Missing IDs are filled in on the live objects, so serializing changes the
                // collection; the IDs are later needed by SetValues, which matches on ID.
                if (string.IsNullOrEmpty(property.ID))
                    property.ID = GetNewGuid();

                property.Serialiseren(textWriter);
            }

            textWriter.WriteCloseAllElements();

            // The result is cached in XmlValue as well as returned.
            XmlValue = textWriter.ToString();

            return XmlValue;
        }

        /// <summary>
        /// Adds a new product property with a random GUID in this collection
        /// </summary>
        /// <example>
        /// <code>
        /// QlmProductProperties pp = new QlmProductProperties();<br></br>
        /// pp.AddNewProductProperty();
        /// </code>
        /// </example>
        public void AddNewProductProperty()
        {
            int i;

            string name = ResourceStringLookup.GetString(26666);
            string category = ResourceStringLookup.GetString(26687);

            // Tries default names numbered 1 through 999 and takes the first unused one in the
            // default category; when all 999 are taken, nothing is added and no error is raised.
            for (i = 1; i < 1000; i++)
            {
                string finalName = string.Format(ResourceStringLookup.GetString(26678), name, i);
                if (!FindProperty(category, finalName, null))
                {
                    string finalGuid = GetNewGuid();
                    // The new property starts with a null value and an empty help text.
                    IQlmProductProperty newProductProperty =
                        new QlmProductProperty(finalGuid, finalName, category, null, ResourceStringLookup.GetString(27086), "", EProductPropertyEnforce.None);

                    propertyList.Add(newProductProperty);
                    break;
                }
            }
        }

        /// <summary>
        /// Adds a new product property with a specific GUID in this collection
        /// </summary>
        /// <param name="guid">GUID of the new property</param>
        /// <param name="category">Category of the new property</param>
        /// <param name="name">Name of the new property</param>
        /// <param name="type">New property type</param>
        /// <param name="help">New property help</param>
        /// <param name="val">New property value</param>
        /// <returns>The new property</returns>
        /// <example>
        /// <code>
        /// QlmProductProperties pp = new QlmProductProperties();<br></br>
        /// IQlmProductProperty property = AddProductProperty("AB3905C9-1731-4c4b-B815-0E982066C578", "Client", "Guid", QlmProductPropertyType.PP_STRING, "The GUID of the client", Guid.NewGuid().ToString());
        /// </code>
        /// </example>
        public IQlmProductProperty AddProductProperty(string guid, string category, string name, string type, string help, string val)
        {
            return AddProductPropertyEx1(guid, category, name, type, help, val, EProductPropertyEnforce.None);
        }

        /// <summary>
        /// Adds a new product property with a specific GUID in this collection
        /// </summary>
        /// <param name="guid">GUID of the new property</param>
        /// <param name="category">Category of the new property</param>
        /// <param name="name">Name of the new property</param>
        /// <param name="type">New property type</param>
        /// <param name="help">New property help</param>
        /// <param name="val">New property value</param>
        /// <param name="enforce">Enforcement rule on licenses applicable to the new property value</param>
        /// <returns>The new property</returns>
        /// <example>
        /// <code>
        /// QlmProductProperties pp = new QlmProductProperties();<br></br>
        /// IQlmProductProperty property = AddProductPropertyEx1("AB3905C9-1731-4c4b-B815-0E982066C578", "Client", "Guid", "PP_STRING", "The GUID of the client", Guid.NewGuid().ToString());
        /// </code>
        /// </example>
        public IQlmProductProperty AddProductPropertyEx1(string guid, string category, string name, string type, string help, string val,
            EProductPropertyEnforce enforce)
        {
            object value;

            // The type is lower-cased before the comparisons below, so the resource type names it
            // is checked against must also be lower case.
            type = type.ToLower();

            value = null;

            bool isInteger = type == ResourceStringLookup.GetString(27007);
            if (isInteger)
            {
                // Convert.ToInt32 returns 0 for null text and throws on non-numeric or
                // out-of-range text; nothing is added when it throws.
                value = Convert.ToInt32(val);
            }
            else
            {
                // Convert.ToBoolean accepts only "True" or "False" in any letter case, returns
                // false for null, and throws on anything else.
                if (type == ResourceStringLookup.GetString(26895))
                    value = Convert.ToBoolean(val);
                else
                    value = val;
            }

            QlmProductProperty pp = new (guid, name, category, value, type, help, enforce);

            propertyList.Add(pp);

            return pp;
        }

        /// <summary>
        /// Clears product properties that have no value
        /// </summary>
        /// <param name="leftSeparator">The left character to surround clear text</param>
        /// <param name="rightSeparator">The right character to surround clear text</param>
        /// <param name="message">The text to normalize</param>
        /// <returns>The normalized text</returns>
        /// <example>
        /// <code>
        /// string msg = "Product properties {Category.PropertyName} and {PropertyName}.";<br></br>
        /// QlmProductProperties.ClearUnsetProductProperties('{', '}', msg);  // Message is now 'Product properties and .'
        /// </code>
        /// </example>
        public static string ClearUnsetProductProperties(char leftSeparator, char rightSeparator, string message)
        {
            // The separator characters are placed directly into the pattern without escaping, so
            // characters that are special in regular expressions, such as '(' or '[', change its
            // meaning.
            string regexStr = string.Format(ResourceStringLookup.GetString(26117), leftSeparator, rightSeparator);

            Regex regex = new (regexStr);

            // Every match is removed, not only unset placeholders, so callers must substitute
            // known values before calling this.
            string finalString = regex.Replace(message, string.Empty);

            return finalString;
        }

        /// <summary>
        /// Generate a new globally unique ID (GUID)
        /// </summary>
        /// <returns>The new GUID as a string</returns>
        /// <example>
        /// <code>
        /// string GUID = QlmProductProperties.GetNewGuid();
        /// </code>
        /// </example>
        public static string GetNewGuid()
        {
            Guid guid = Guid.NewGuid();
            // The GUID text is wrapped between two resource-defined strings, so IDs made here are
            // not bare GUID strings.
            string finalGuid = ResourceStringLookup.GetString(40541) + guid.ToString() + ResourceStringLookup.GetString(39715);

            return finalGuid;
        }

        /// <summary>
        /// Sets all properties' value from an xml string
        /// </summary>
        /// <param name="xmlValues">The implementation-specific xml string as generated from GetXmlValues() method</param>
        public void SetValues(string xmlValues)
        {
            if (string.IsNullOrEmpty(xmlValues))
            {
                return;
            }

            // The incoming XML is parsed into a temporary collection, and only values are copied,
            // matched by ID ignoring case; definitions, types and properties with unknown IDs are
            // ignored.
            QlmProductProperties tmpPP = new QlmProductProperties(xmlValues);

            foreach (QlmProductProperty property in tmpPP.Properties)
            {
                IQlmProductProperty ppp = GetPropertyByID(property.ID);

                bool hasItem = ppp is not null;
                if (hasItem)
                    ppp.Value = property.Value;
            }
        }

        /// <summary>
        /// Forces all product properties to their default values
        /// </summary>
        public void SetValuesFromDefaultValues()
        {
            // This replaces every current value, including values that were set explicitly.
            foreach (QlmProductProperty property in Properties)
            {
                // Set values from all properties
                if (property != null)
                    property.Value = property.DefaultValue;
            }
        }

        /// <summary>
        /// Returns true if this object contains a property with the given name
        /// </summary>
        /// <param name="category">Category to search for</param>
        /// <param name="name">Name to search for</param>
        /// <param name="skipPP">A property to leave out of the search</param>
        /// <returns>True if found false otherwise</returns>
        /// <example>
        /// <code>
        /// QlmProductProperties pp = new QlmProductProperties();<br></br>
        /// bool found = pp.FindProperty("Client", "Version", null);
        /// </code>
        /// </example>
        public bool FindProperty(string category, string name, QlmProductProperty skipPP)
        {
            foreach (QlmProductProperty property in propertyList)
            {
                // skipPP is compared by reference, so the exact instance under edit can be left
                // out of a uniqueness check without also hiding a different property with the same
                // name.
                if (skipPP is not null && ReferenceEquals(skipPP, property))
                {
                    continue;
                }

                // Name and category both compare ignoring case, so "Client" and "client" are
                // treated as duplicates.
                bool hasItem = 0 == string.Compare(property.Name, name, true) && 0 == string.Compare(property.Category, category, true);
                if (hasItem)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Retrieves a property based upon its ID
        /// </summary>
        /// <param name="id">The ID of the property</param>
        /// <returns>Property found, otherwise null</returns>
        /// <example>
        /// <code>
        /// QlmProductProperties pp = new QlmProductProperties();<br></br>
        /// IQlmProductProperty property = pp.GetPropertyByID("AB3905C9-1731-4c4b-B815-0E982066C578");
        /// </code>
        /// </example>
        public IQlmProductProperty GetPropertyByID(string id)
        {
            foreach (IQlmProductProperty property in propertyList)
            {
                bool isEqual = 0 == string.Compare(property.ID, id, true);
                if (isEqual)
                    return property;
            }

            return null;
        }

        /// <summary>
        /// Retrieves a property based upon its name
        /// </summary>
        /// <param name="name">The name of the property</param>
        /// <returns>Property found, otherwise null</returns>
        /// <example>
        /// <code>
        /// QlmProductProperties pp = new QlmProductProperties();<br></br>
        /// QlmProductProperty property = pp.GetProperty("Build Version");
        /// </code>
        /// </example>
        public QlmProductProperty GetProperty(string name)
        {
            // Only the name is compared, so when several categories share a name, the first one in
            // list order is returned.
            foreach (QlmProductProperty property in propertyList)
            {
                bool hasEqual = 0 == string.Compare(property.Name, name, true);
                if (hasEqual)
                    return property;
            }

            return null;
        }

        /// <summary>
        /// Gets a product property based upon its category ID and name
        /// </summary>
        /// <param name="category">Product property category</param>
        /// <param name="name">Product property name</param>
        /// <returns>The property</returns>
        /// <example>
        /// <code>
        /// QlmProductProperties pp = new QlmProductProperties();<br></br>
        /// IQlmProductProperty property = pp.GetProperty("Client", "Build Version");
        /// </code>
        /// </example>
        public IQlmProductProperty GetProperty(string category, string name)
        {
            foreach (QlmProductProperty property in propertyList)
            {
                bool hasEqual = 0 == string.Compare(property.Name, name, true) && 0 == string.Compare(property.Category, category, true);
                if ( hasEqual)
                    return property;
            }

            return null;
        }

        /// <summary>
        /// Merges a list of product properties with this object
        /// </summary>
        /// <param name="mergeProperties">The collection of properties to merge. Properties that exist in mergeProperties and in this object are updated; others are left untouched</param>
        /// <param name="alwaysMergeValue">True to merge every value, false to merge only recently updated values</param>
        public void MergeProperties(IQlmProductProperties mergeProperties, bool alwaysMergeValue)
        {
            if (mergeProperties == null || mergeProperties.Count == 0)
                return;

            // Without alwaysMergeValue, only source values updated within the last 1000 seconds of
            // local time and not null are merged; a source stamped by a clock more than 1000
            // seconds behind is skipped.
            DateTime minTime = DateTime.Now.AddSeconds(-1000);

            foreach (QlmProductProperty sourceProperty in mergeProperties.Properties)
            {
                // When alwaysMergeValue is true, null source values are also merged and overwrite
                // the destination.
                bool checkFallTimes = alwaysMergeValue ? true :
                    sourceProperty.Value != null && (sourceProperty.LastValueUpdate >= minTime );

                if (checkFallTimes)
                {
                    IQlmProductProperty destProperty = GetProperty(sourceProperty.Category, sourceProperty.Name);
                    bool hasItem = null != destProperty;

                    if (hasItem)
                    {
                        // Counter properties apply the source value as a delta instead of
                        // replacing the value; with destination 10 and source 3, Increment gives
                        // 13 and Decrement gives 7.
                        bool isCounterOperation = destProperty.Type == ResourceStringLookup.GetString(39104)
                            && sourceProperty.Operation != EProductPropertyOperation.None;

                        if (isCounterOperation)
                        {
                            // Both casts require boxed Int32 values; a null or non-integer value
                            // throws here and stops the merge partway, leaving earlier properties
                            // already changed.
                            int iValue = (int)destProperty.Value;
                            int iValueB = (int)sourceProperty.Value;
                            switch (sourceProperty.Operation)
                            {
                                case EProductPropertyOperation.Increment:
                                    // The addition is unchecked by default, so a result past
                                    // Int32.MaxValue wraps to a negative number.
                                    destProperty.Value = iValue + iValueB;
                                    break;
                                case EProductPropertyOperation.Decrement:
                                    destProperty.Value = iValue - iValueB;
                                    break;
                            }
                        }
                        else
                        {
                            destProperty.Value = sourceProperty.Value;
                        }

                        // The enforce rule is copied for every merged property, including counter
                        // updates.
                        destProperty.Enforce = sourceProperty.Enforce;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a property to this object
        /// </summary>
        /// <param name="pp">A new property to add</param>
        public void AddProductProperty(IQlmProductProperty pp)
        {
            propertyList.Add(pp);
        }

        /// <summary>
        /// Removes a product property from a collection
        /// </summary>
        /// <param name="pp">The product property to remove</param>
        public void RemoveProductProperty(IQlmProductProperty pp)
        {
            propertyList.Remove(pp);
        }

        /// <summary>
        /// Empties the entire collection
        /// </summary>
        public void ClearProductProperties()
        {
            propertyList.Clear();
        }
        #endregion

        #region PrivateMethods

        /// <summary>
        /// Checks the requested values against a comma separated list of allowed values.
        /// Requested values separated by '&amp;' must all match; values separated by '|' need one match.
        /// </summary>
        private bool MatchesValueList(string allowedValues, string requestedValues)
        {
            // Allowed values are split on commas with no trimming, so spaces around entries remain
            // part of each alternative.
            string[] alternatives = allowedValues.Split(',', StringSplitOptions.None);
            // A request that contains '&' is split only on '&'; any '|' inside it stays part of an
            // item.
            char separator = requestedValues.Contains('&') ? '&' : '|';
            string[] requestedItems = requestedValues.Split(separator, StringSplitOptions.None);
            bool requireAll = separator == '&';

            if (requireAll)
            {
                // Each requested item is escaped before it goes into the pattern, so the request
                // is matched as literal text.
                return requestedItems.All(requested => alternatives.Any(alternative =>
                    Regex.IsMatch(alternative, ResourceStringLookup.GetString(20011) + Regex.Escape(requested) + ResourceStringLookup.GetString(20452))));
            }

            return requestedItems.Any(requested => alternatives.Any(alternative =>
                Regex.IsMatch(alternative, ResourceStringLookup.GetString(20227) + Regex.Escape(requested) + ResourceStringLookup.GetString(20241))));
        }

        /// <summary>
        /// Converts a serialized boolean value, returning false when it cannot be read
        /// </summary>
        private bool ParseBooleanValue(string value)
        {
            // Empty, null or unreadable text gives false; the two resource strings are checked
            // before the general conversion so those spellings are accepted as well.
            bool result = false;

            try
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (value == ResourceStringLookup.GetString(32099))
                        result = false;
                    else if (value == ResourceStringLookup.GetString(28477))
                        result = true;
                    else
                        result = Convert.ToBoolean(value);
                }
            }
            catch
            {
            }

            return result;
        }
        #endregion        
    }

    #endregion //QlmProductProperties functions
}
