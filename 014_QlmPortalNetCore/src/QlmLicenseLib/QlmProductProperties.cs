/*
 * Holds a list of product properties and converts it to and from XML. Deserialize reads a root
 * "ProductProperties" element, which may first be unwrapped from the "Unsigned" child of a
 * "QlmLicenseObject" document. It turns each "ProductProperty" node into a QlmProductProperty with
 * typed default and current values. Serialize writes the list back and caches the text in
 * XmlValue. The other methods find properties by ID or by case-insensitive category and name, copy
 * values in from other XML or collections, and check values against an enforcement XML;
 * Deserialize appends to the existing list and never clears it.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Linq;

namespace QlmLicenseLib;

[ComVisible(true)]
[ProgId("Bratelor.QlmProductProperties")]
[Guid("5F9C116C-E2B9-4E7E-9CC3-EE21C0E2A085")]
public class QlmProductProperties : IQlmProductProperties
{
    /// <summary>
    /// The lookups cast each entry to QlmProductProperty with as and then read Name, so entries are
    /// expected to be of that class. The Properties setter swaps this whole list, so later calls
    /// work on the caller's list.
    /// </summary>
    private BindingList<IQlmProductProperty> _ppList = new BindingList<IQlmProductProperty>();
    /// <summary>
    /// Set only through LastDefinitionUpdate and the copy constructor; Deserialize stores dates on
    /// each property, not here.
    /// </summary>
    private DateTime _lastDefinitionUpdate;
    private DateTime _lastValueUpdate;
    /// <summary>
    /// Holds the XML passed to a constructor, or the last Serialize output; an empty list
    /// serializes to an empty string.
    /// </summary>
    private string _xmlValue;
    private string _activationKey;

    public QlmProductProperties()
    {
    }
    /// <summary>
    /// Each source entry goes through the QlmProductProperty(srcPP) constructor, so the new list
    /// holds new property objects rather than the source's list.
    /// </summary>
    public QlmProductProperties(QlmProductProperties src)
    {
        foreach (IQlmProductProperty srcPP in src._ppList)
        {
            this._ppList.Add(new QlmProductProperty(srcPP));
        }

        this._lastDefinitionUpdate = src._lastDefinitionUpdate;
        this._lastValueUpdate = src._lastValueUpdate;
        this._xmlValue = src._xmlValue;
        this._activationKey = src._activationKey;
    }
    /// <summary>
    /// The text is stored even if parsing fails; Deserialize swallows errors, so malformed input
    /// just leaves the list empty.
    /// </summary>
    public QlmProductProperties(string xmlValue)
    {
        this._xmlValue = xmlValue;
        Deserialize(xmlValue);
    }
    /// <summary>
    /// The signature is checked before parsing; on failure the error text is dropped, a plain
    /// Exception is thrown and no properties are loaded.
    /// </summary>
    public QlmProductProperties(string xmlValue, string publicKey)
    {
        this._xmlValue = xmlValue;
        string errorMsg;
        if (!ValidateSignature(xmlValue, publicKey, out errorMsg))
        {
            throw new Exception("Cannot Validate Signature");
        }

        Deserialize(xmlValue);
    }
    /// <summary>
    /// Returns null, not an empty array, when there are no properties. Array.Sort uses the default
    /// comparer, so the entries must implement IComparable or it throws InvalidOperationException.
    /// </summary>
    public IQlmProductProperty[] GetSortedList()
    {
        if (_ppList.Count > 0)
        {
            IQlmProductProperty[] resultPPSortedArray = new IQlmProductProperty[_ppList.Count];
            _ppList.CopyTo(resultPPSortedArray, 0);
            Array.Sort(resultPPSortedArray);
            return resultPPSortedArray;
        }
        return null;
    }
    /// <summary>
    /// Hands the check to a short-lived QlmLicense built with fixed arguments; errorMessage is
    /// overwritten by that call.
    /// </summary>
    public bool ValidateSignature(string xmlValue, string publicKey, out string errorMessage)
    {
        errorMessage = string.Empty;
        QlmLicense lic = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
        return lic.ValidateSignature(xmlValue, publicKey, out errorMessage);
    }
    /// <summary>
    /// Any exception, such as malformed XML or a missing ProductProperties root, is caught and
    /// ignored. Properties already added before the failure stay in the list, and new ones are
    /// appended after any existing entries.
    /// </summary>
    public void Deserialize(string xmlContent)
    {
        try
        {
            if (String.IsNullOrEmpty(xmlContent))
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            {
                // With no resolver, the document does not fetch external DTDs or entities while
                // loading.
                doc.XmlResolver = null;
                doc.LoadXml(xmlContent);
                // When the root is a license wrapper, the text of its Unsigned child is itself XML
                // and is reloaded into the same document. Without that child the wrapper stays
                // loaded, the ProductProperties lookup below finds nothing, and the null access is
                // caught.
                if (doc.DocumentElement.Name == "QlmLicenseObject")
                {

                    XmlNode unsignedNode = doc.DocumentElement.SelectSingleNode("Unsigned");
                    if (unsignedNode != null)
                    {
                        xmlContent = unsignedNode.InnerText;
                        doc.LoadXml(xmlContent);
                    }
                }

            }
        
            // A relative path on the document node matches only a root element named
            // ProductProperties.
            XmlNode productPropertiesNode = doc.SelectSingleNode("ProductProperties");

            XmlNode activationKeyNode = productPropertiesNode.SelectSingleNode("ActivationKey");
            if (activationKeyNode != null)
            {
                _activationKey = QlmXmlUtils.GetStringAttribute(activationKeyNode, "Value", "");
            }

            foreach (XmlNode currentPPNode in productPropertiesNode.SelectNodes("ProductProperty"))
            {
                QlmProductProperty currentPP = new QlmProductProperty();
                currentPP.SerializingInProgress = true;
                currentPP.Type = QlmXmlUtils.GetStringAttribute(currentPPNode, "Type", string.Empty);
                string defaultValue = QlmXmlUtils.GetStringAttribute(currentPPNode, "DefaultValue", string.Empty);
                string propValue = QlmXmlUtils.GetStringAttribute(currentPPNode, "PropValue", string.Empty);
                // These type checks are case-sensitive. A node whose Type is "numeric" (as
                // AddProductPropertyEx1 stores it) falls to the else branch and keeps string
                // values.
                if (currentPP.Type == "Numeric")
                {
                    // Each number has its own try, so a bad DefaultValue leaves PropValue
                    // parsed. Overflow and format errors are ignored.
                    try
                    {
                        if (!string.IsNullOrEmpty(defaultValue))
                        {
                            currentPP.DefaultValue = Convert.ToInt32(defaultValue);
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (!string.IsNullOrEmpty(propValue))
                        {
                            currentPP.PropValue = Convert.ToInt32(propValue);
                        }
                    }
                    catch
                    {

                    }
                }
                else if (currentPP.Type == "Boolean")
                {
                    // ParseBooleanValue never throws; an empty or unreadable value becomes false.
                    currentPP.DefaultValue = ParseBooleanValue(defaultValue);
                    currentPP.PropValue = ParseBooleanValue(propValue);
                }
                else
                {
                    currentPP.DefaultValue = defaultValue;
                    currentPP.PropValue = propValue;
                }

                currentPP.ID = QlmXmlUtils.GetStringAttribute(currentPPNode, "ID", string.Empty);
                currentPP.Name = QlmXmlUtils.GetStringAttribute(currentPPNode, "Name", string.Empty);
                currentPP.Category = QlmXmlUtils.GetStringAttribute(currentPPNode, "Category", string.Empty);
                currentPP.Help = QlmXmlUtils.GetStringAttribute(currentPPNode, "Help", string.Empty);

                string operationDate = QlmXmlUtils.GetStringAttribute(currentPPNode, "LastDefinitionUpdate", string.Empty);

                if (!string.IsNullOrEmpty(operationDate))
                {
                    try
                    {
                        // The text must match this layout exactly in the invariant culture. A
                        // value with a T separator or fractional seconds throws, and the property
                        // keeps its default date.
                        currentPP.LastDefinitionUpdate = DateTime.ParseExact(operationDate, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    }
                    catch
                    {

                    }
                }

                operationDate = QlmXmlUtils.GetStringAttribute(currentPPNode, "ExpiryDate", string.Empty);
                if (!string.IsNullOrEmpty(operationDate))
                {
                    try
                    {
                        currentPP.ExpiryDate = DateTime.ParseExact(operationDate, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    }
                    catch
                    {

                    }
                }


                string operation = QlmXmlUtils.GetStringAttribute(currentPPNode, "Operation", string.Empty);
                if (!string.IsNullOrEmpty(operation))
                {
                    try
                    {
                        // This Enum.Parse overload is case-sensitive and also accepts numeric
                        // strings; an unknown name throws and the operation is left unset.
                        currentPP.Operation = (EProductPropertyOperation)Enum.Parse(typeof(EProductPropertyOperation), operation);
                    }
                    catch
                    {

                    }
                }
                operationDate = QlmXmlUtils.GetStringAttribute(currentPPNode, "LastValueUpdate", string.Empty);
                if (!string.IsNullOrEmpty(operationDate))
                {
                    try
                    {
                        currentPP.LastValueUpdate = DateTime.ParseExact(operationDate, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    }
                    catch
                    {

                    }
                }
                string enforce = QlmXmlUtils.GetStringAttribute(currentPPNode, "Enforce", string.Empty);
                if (!string.IsNullOrEmpty(enforce))
                {
                    try
                    {
                        currentPP.Enforce = (EProductPropertyEnforce)Enum.Parse(typeof(EProductPropertyEnforce), enforce);
                    }
                    catch
                    {

                    }
                }
                _ppList.Add(currentPP);
                currentPP.SerializingInProgress = false;
            }
        }
        catch (Exception)
        {
        }
    }
    /// <summary>
    /// Parses the enforcement XML into a temporary collection. It compares only entries whose
    /// Enforce equals the requested mode and that match one of this list's properties by category
    /// and name; enforced entries with no match are skipped. It returns false with a formatted
    /// message at the first mismatch, and true for empty XML.
    /// </summary>
    public bool CheckEnforcedProperties(string enforceProductPropertiesXml, EProductPropertyEnforce enforce, out string errorMessage)
    {
        errorMessage = string.Empty;
        if (!string.IsNullOrEmpty(enforceProductPropertiesXml))
        {
            QlmProductProperties enforcePPS = new QlmProductProperties(enforceProductPropertiesXml);
            foreach (var currentPP in enforcePPS.Properties)
            {
                IQlmProductProperty pp = GetProperty(currentPP.Category, currentPP.Name);
                if (pp != null && currentPP.Enforce == enforce)
                {
                    // Lower-casing lets "Boolean" and "boolean" hit the same case. Types not
                    // listed, such as numeric or string, skip the switch and use the
                    // case-insensitive text comparison after it; each case ends with continue so
                    // that comparison is not repeated.
                    string ty = pp.Type.ToLower();
                    if (ty != null)
                    {
                        switch (ty)
                        {
                            case "boolean":
                            case "list":
                            case "x":
                                // Equals compares the stored objects, so the runtime types must
                                // agree as well as the values: a boxed Int32 5 does not equal the
                                // string "5".
                                if (!pp.PropValue.Equals(currentPP.PropValue))
                                {
                                    errorMessage = string.Format(Resources.Res_ProductPropertyEnforceError, pp.Name, currentPP.PropValue, pp.PropValue);
                                    return false;
                                }
                                continue;
                            case "ipaddress":
                                // The enforced value goes first and this list's value second, the
                                // reverse of the order passed to IsCorrectSubnet below.
                                if (!new QlmHardware().IsInSubnet(currentPP.PropValue.ToString(), pp.PropValue.ToString()))
                                {
                                    errorMessage = string.Format(Resources.Res_ProductPropertyEnforceError, pp.Name, currentPP.PropValue, pp.PropValue);
                                    return false;
                                }
                                continue;
                            case "subnets":
                                if (!IsCorrectSubnet(pp.PropValue.ToString(), currentPP.PropValue.ToString()))
                                {
                                    errorMessage = string.Format(Resources.Res_ProductPropertyEnforceError, pp.Name, currentPP.PropValue, pp.PropValue);
                                    return false;
                                }
                                continue;
                        }
                    }
                    // Reached for any type not handled in the switch; ToString on both values is
                    // compared ignoring case, so "ABC" equals "abc".
                    if (String.Compare(pp.PropValue.ToString(), currentPP.PropValue.ToString(), true) != 0)
                    {
                        errorMessage = string.Format(Resources.Res_ProductPropertyEnforceError, pp.Name, currentPP.PropValue, pp.PropValue);
                        return false;
                    }
                }
            }
        }
        return true;
    }

    bool IsCorrectSubnet(string dbProp, string ppsToEnforce)
    {
        string[] dbSubnets = dbProp.Split('|');

        char enforceSeperator = (ppsToEnforce.Contains('*')) ? '*' : ':';
        
        string[] enforceSubnets = ppsToEnforce.Split(enforceSeperator);

        if (enforceSeperator == '*')
        {
            return enforceSubnets.All(pattern => dbSubnets.Any(value => System.Text.RegularExpressions.Regex.IsMatch(value, @"^" + pattern + @"([0-9]{1,3})$")));
        }
        else
        {
            return enforceSubnets.Any(pattern => dbSubnets.Any(value => System.Text.RegularExpressions.Regex.IsMatch(value, @"^" + pattern + @"(:[0-9]+)?$")));
        }

    }

    /// <summary>
    /// "Yes" and "No" must match case exactly. Other text goes through Convert.ToBoolean, which
    /// accepts "true" or "false" in any case; anything else throws, is caught, and yields false.
    /// </summary>
    private bool ParseBooleanValue(string dbValue)
    {
        bool val1 = false;
        try
        {
            if (!String.IsNullOrEmpty(dbValue))
            {
                if (dbValue == "Yes")
                    val1 = true;
                else if (dbValue == "No")
                    val1 = false;
                else
                    val1 = Convert.ToBoolean(dbValue);
            }

        }
        catch
        {
        }
        return val1;
    }

    /// <summary>
    /// An empty list clears XmlValue and returns an empty string. The foreach casts each entry to
    /// QlmProductProperty, so an entry of another IQlmProductProperty class throws
    /// InvalidCastException.
    /// </summary>
    public string Serialize()
    {
        if (_ppList == null || _ppList.Count == 0)
        {
            XmlValue = string.Empty;
            return string.Empty;

        }

        IsXmlArgument argument = new IsXmlArgument();

        argument.AddFullElement("ProductProperties");

        foreach (QlmProductProperty currentProductProperty in _ppList)
        {
            // The missing ID is written back into the stored property, so Serialize changes the
            // list it writes out.
            if (string.IsNullOrEmpty(currentProductProperty.ID))
            {
                //make sure we always have a valid guid
                currentProductProperty.ID = GetNewGuid();
            }
            currentProductProperty.AppendXmlValue(argument);
        }
        argument.EndFullElement();
        // The output is cached so XmlValue matches the last serialization.
        _xmlValue = argument.GetStringFragment();
        return _xmlValue;
    }


    /// <summary>
    /// Tries NewProperty1 through NewProperty15 in the General category and adds the first name not
    /// yet used, compared without case. If NewProperty1 and NewProperty2 exist, NewProperty3 is
    /// added; if all fifteen exist, nothing is added and no error is raised.
    /// </summary>
    public void AddNewProductProperty()
    {
        string category = "General";
        string name;
        string basename = "NewProperty";

        for (int i = 1; i < 16; ++i)
        {
            name = String.Format("{0}{1}", basename, i);
            if (!FindProperty(category, name, null))
            {
                QlmProductProperty dev = new QlmProductProperty(GetNewGuid(), name, category, null, "String", "", EProductPropertyEnforce.Equal);
                _ppList.Add(dev);
                return;
            }
        }
    }
    public IQlmProductProperty AddProductProperty(string guid, string category, string name, string type, string help, string val)
    {
        return AddProductPropertyEx1(guid, category, name, type, help, val, EProductPropertyEnforce.Equal);
    }
    /// <summary>
    /// The type is lower-cased before it is stored, so Deserialize's case-sensitive "Numeric" and
    /// "Boolean" checks will not match it later. Convert throws FormatException on bad text, unlike
    /// Deserialize, while a null val becomes 0 or false. A null type throws, and duplicates are not
    /// checked.
    /// </summary>
    public IQlmProductProperty AddProductPropertyEx1(string guid, string category, string name, string type, string help, string val, EProductPropertyEnforce enforce)
    {
        type = type.ToLower();
        object value = null;
        if (type == "numeric")
        {
            value = Convert.ToInt32(val);
        }
        else if (type == "boolean")
        {
            value = Convert.ToBoolean(val);
        }
        else
        {
            value = val;
        }
        IQlmProductProperty dev = new QlmProductProperty(guid, name, category, value, type, help, enforce);
        _ppList.Add(dev);
        return dev;
    }


    #region Helper Functions
    /// <summary>
    /// Removes each shortest span from a left separator to the next right separator, both included;
    /// '.' does not cross newlines. With '{' and '}', "Dear {Name}, id {Id}." becomes "Dear , id
    /// .".
    /// </summary>
    public static string ClearUnsetProductProperties(char leftSeparator, char rightSeparator, string message)
    {
        System.Text.RegularExpressions.Regex regexPP = new System.Text.RegularExpressions.Regex(string.Format("[{0}].*?[{1}]", leftSeparator, rightSeparator));
        return regexPP.Replace(message, string.Empty);
    }
    public static string GetNewGuid()
    {
        // The default GUID format inside braces, 38 characters in all.
        return "{" + System.Guid.NewGuid().ToString() + "}";
    }
    /// <summary>
    /// Only PropValue is copied, onto properties whose ID matches ignoring case. IDs not found here
    /// are ignored, and unparsable XML changes nothing.
    /// </summary>
    public void SetValues(string xmlValues)
    {
        if (string.IsNullOrEmpty(xmlValues))
        {
            return;
        }
        QlmProductProperties newValues = new QlmProductProperties(xmlValues);
        foreach (var k in newValues.Properties)
        {
            QlmProductProperty currentValue = k as QlmProductProperty;
            IQlmProductProperty pp = GetPropertyByID(currentValue.ID);
            if (pp != null)
            {
                pp.PropValue = currentValue.PropValue;
            }
        }
    }
    /// <summary>
    /// Entries that are not QlmProductProperty instances are skipped by the as cast.
    /// </summary>
    public void SetValuesFromDefaultValues()
    {
        foreach (var p in Properties)
        {
            QlmProductProperty pp = p as QlmProductProperty;
            if (pp != null)
            {
                pp.PropValue = pp.DefaultValue;
            }
        }
    }
    /// <summary>
    /// Name and category are compared without case. skipPP is excluded by reference, so a caller
    /// can ask whether some other entry already uses a category and name.
    /// </summary>
    public bool FindProperty(string category, string name, QlmProductProperty skipPP)
    {
        foreach (var p in _ppList)
        {
            QlmProductProperty pp = p as QlmProductProperty;
            if (skipPP != null)
            {
                if (pp == skipPP)
                {
                    continue;
                }
            }
            if (String.Compare(pp.Name, name, true) == 0)
            {
                if (String.Compare(pp.Category, category, true) == 0)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Returns the first case-insensitive match. A braced and an unbraced form of the same GUID do
    /// not match.
    /// </summary>
    public IQlmProductProperty GetPropertyByID(string id)
    {
        foreach (var p in _ppList)
        {
            if (String.Compare(p.ID, id, true) == 0)
            {
                return p;
            }
        }
        return null;
    }
    /// <summary>
    /// Matches on name alone and returns the first hit, whatever its category.
    /// </summary>
    public QlmProductProperty GetProperty(string name)
    {
        foreach (var p in _ppList)
        {
            QlmProductProperty pp = p as QlmProductProperty;
            if (String.Compare(pp.Name, name, true) == 0)
            {
                return pp;
            }
        }
        return null;
    }
    public IQlmProductProperty GetProperty(string category, string name)
    {
        foreach (var p in _ppList)
        {
            QlmProductProperty pp = p as QlmProductProperty;
            if (String.Compare(pp.Name, name, true) == 0)
            {
                if (String.Compare(pp.Category, category, true) == 0)
                {
                    return pp;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// With alwaysMergeValue false, an incoming entry is used only if its value is non-null and its
    /// LastValueUpdate is later than now (UTC) plus 10 seconds. Incoming entries with no matching
    /// category and name here are ignored, so no new properties are added.
    /// </summary>
    public void MergeProperties(IQlmProductProperties mergeProperties, bool alwaysMergeValue)
    {
        if (mergeProperties == null || mergeProperties.Count == 0)
        {
            return;
        }
        DateTime currentUTC = DateTime.UtcNow.AddSeconds(10);
        /* Merge 2 properties */
        foreach (var p in mergeProperties.Properties)
        {
            QlmProductProperty pp = p as QlmProductProperty;
            if (!alwaysMergeValue)
            {
                if (pp.PropValue == null)
                {
                    continue;
                }
                else if (pp.LastValueUpdate <= currentUTC)
                {
                    continue;
                }
            }
            IQlmProductProperty ppTarget = GetProperty(pp.Category, pp.Name);
            if (ppTarget != null)
            {
                // Numeric targets with an operation apply it as a delta: target 10 with Subtract 3
                // becomes 7. Both values must be boxed ints, or the casts throw. An operation
                // other than Add or Subtract leaves the value unchanged.
                if (string.Equals(ppTarget.Type, "Numeric", StringComparison.OrdinalIgnoreCase) && pp.Operation != EProductPropertyOperation.None)
                {
                    int currentValue = (int)ppTarget.PropValue;
                    int deltaValue = (int)pp.PropValue;
                    if (pp.Operation == EProductPropertyOperation.Add)
                    {
                        ppTarget.PropValue = currentValue + deltaValue;
                    }
                    else if (pp.Operation == EProductPropertyOperation.Subtract)
                    {
                        int resultValue = currentValue - deltaValue;
                        ppTarget.PropValue = resultValue;
                    }
                }
                else
                {
                    ppTarget.PropValue = pp.PropValue;
                }
                // ExpiryDate is copied for every matched entry, in the delta branch as well.
                ppTarget.ExpiryDate = pp.ExpiryDate;
            }
        }
    }
    /// <summary>
    /// Appends without checking for an existing category and name.
    /// </summary>
    public void AddProductProperty(IQlmProductProperty pp)
    {
        _ppList.Add(pp);
    }
    public void RemoveProductProperty(IQlmProductProperty pp)
    {
        _ppList.Remove(pp);
    }
    public void ClearProductProperties()
    {
        _ppList.Clear();
    }
    public BindingList<IQlmProductProperty> Properties
    {
        get { return _ppList; }
        set { _ppList = value; }
    }
    public int Count
    {
        get { return _ppList.Count; }
    }
    /// <summary>
    /// Returns a fresh array in list order, empty rather than null when there are no properties,
    /// unlike GetSortedList.
    /// </summary>
    public IQlmProductProperty[] GetProperties()
    {
        IQlmProductProperty[] properties = new IQlmProductProperty[_ppList.Count];
        int i = 0;
        foreach (var p in _ppList)
        {
            properties[i] = p as IQlmProductProperty;
            i++;
        }
        return properties;
    }
    /// <summary>
    /// Entries with a null value or name are skipped. Seats=5 and Pro=True give "[[Seats: 5]]
    /// [[Pro: True]] ", with a trailing space.
    /// </summary>
    public string BuildPropertiesDisplay()
    {
        string displayValue = string.Empty;
        if (_ppList != null)
        {
            foreach (var pp in _ppList)
            {
                if (pp != null && pp.PropValue != null && pp.Name != null)
                {
                    displayValue += "[[" + pp.Name + ": " + pp.PropValue.ToString() + "]] ";
                }
            }
        }
        return displayValue;
    }
    #endregion


    /// <summary>
    /// Neither timestamp is read or written by Deserialize or Serialize.
    /// </summary>
    public DateTime LastDefinitionUpdate
    {
        get { return _lastDefinitionUpdate; }
        set { _lastDefinitionUpdate = value; }
    }
    public DateTime LastValueUpdate
    {
        get { return _lastValueUpdate; }
        set { _lastValueUpdate = value; }
    }
    public string XmlValue
    {
        get { return _xmlValue; }
        set { _xmlValue = value; }
    }
    /// <summary>
    /// Filled from the Value attribute of an ActivationKey element during Deserialize; Serialize
    /// adds no ActivationKey element of its own.
    /// </summary>
    public string ActivationKey
    {
        get { return _activationKey; }
        set { _activationKey = value; }
    }
}
