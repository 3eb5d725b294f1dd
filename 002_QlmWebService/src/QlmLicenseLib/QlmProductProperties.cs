/*
 * Keeps a bindable list of product property entries and converts it to and from an XML fragment.
 * Deserialize parses the XML, unwrapping an inner content node when the root matches a resource
 * name, converts each entry's default and value by its declared type, and records an activation
 * key attribute. Serialize writes the list back out and caches the text in m_sXmlValue. Lookups by
 * id, name, or category plus name compare case-insensitively. MergeProperties and SetValues copy
 * values in from another collection. CheckEnforcedProperties tests this collection against a
 * second XML list, using pattern, subnet or plain comparisons chosen by type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml;

namespace QlmLicenseLib
{
    #region QlmProductProperties

    /// <summary>
    /// Exposed to COM under a fixed ProgId and Guid, which COM clients use to locate the class, so
    /// changing either breaks existing registrations.
    /// </summary>
    [ComVisible(true)]
    [ProgId("Bratelor.QlmProductProperties")]
    [Guid("5F9C116C-E2B9-4E7E-9CC3-EE21C0E2A085")]
    public class QlmProductProperties : IQlmProductProperties
    {
        /// <summary>
        /// Collection-level timestamps, set only through their properties and the copy constructor.
        /// Deserialize fills the per-entry dates instead.
        /// </summary>
        private DateTime m_LastDefinitionUpdate;
        private DateTime m_LastValueUpdate;
        /// <summary>
        /// Every lookup, merge and serialize pass works on this list. BindingList raises change
        /// notifications for bound controls, and the Properties setter can swap the whole list out.
        /// </summary>
        private BindingList<IQlmProductProperty> m_Properties = new BindingList<IQlmProductProperty>();
        /// <summary>
        /// Raw XML text, taken from the constructor input or from the last Serialize call.
        /// Serialize empties it when there are no entries.
        /// </summary>
        private string m_sXmlValue;
        /// <summary>
        /// Filled by Deserialize from an optional node's attribute. It stays null when that node is
        /// absent.
        /// </summary>
        private string m_ActivationKey;

        #region constructors

        /// <summary>
        ///     Constructor
        /// </summary>
        public QlmProductProperties()
        {
        }

        /// <summary>
        ///     Copy constructor.
        /// </summary>
        public QlmProductProperties(QlmProductProperties src)
        {
            // Each entry is rebuilt through the QlmProductProperty constructor that takes an
            // existing property, so the new list does not share the source list object.
            using (var iter = src.m_Properties.GetEnumerator())
            {
                while (iter.MoveNext())
                {
                    var pp = new QlmProductProperty(iter.Current);
                    m_Properties.Add(pp);
                }
            }
            m_LastDefinitionUpdate = src.m_LastDefinitionUpdate;
            m_LastValueUpdate = src.m_LastValueUpdate;
            m_sXmlValue = src.m_sXmlValue;
            m_ActivationKey = src.m_ActivationKey;
        }

        /// <summary>
        /// The raw text is stored before parsing. Deserialize catches every error, so malformed XML
        /// gives an empty collection with XmlValue still set, not an exception.
        /// </summary>
        public QlmProductProperties(string xmlValue)
        {
            m_sXmlValue = xmlValue;
            Deserialize(xmlValue);
        }

        /// <summary>
        /// The signature is checked before any parsing. On failure, a plain Exception carrying a
        /// resource message is thrown, and the detailed error text is not passed on.
        /// </summary>
        public QlmProductProperties(string xmlValue, string publicKey)
        {
            m_sXmlValue = xmlValue;

            string error;
            if (!ValidateSignature(xmlValue, publicKey, out error))
                throw new Exception(StringTable.GetResourceString(496022));

            Deserialize(xmlValue);
        }

        /// <summary>
        /// Returns null rather than an empty array when there are no entries. Array.Sort uses the
        /// default comparer, so the entries must implement IComparable or Sort throws
        /// InvalidOperationException. Only the copied array is reordered, not m_Properties.
        /// </summary>
        public IQlmProductProperty[] GetSortedList()
        {
            if (m_Properties.Count <= 0)
                return null;
            var list = new IQlmProductProperty[m_Properties.Count];
            m_Properties.CopyTo(list, 0);
            Array.Sort(list);
            return list;
        }

        #endregion

        #region xml signature

        /// <summary>
        /// The result and message come entirely from a temporary QlmLicense built with fixed empty
        /// arguments. The leading assignment only satisfies the out parameter.
        /// </summary>
        public bool ValidateSignature(string xmlValue, string publicKey, out string errorMessage)
        {
            errorMessage = string.Empty;

            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            return license.ValidateSignature(xmlValue, publicKey, out errorMessage);
        }

        #endregion

        #region Deserialize helpers

        /// <summary>
        /// Entries are appended to the existing list, not swapped in, so calling this twice on the
        /// same text doubles every entry. A failure caught by the outer handler stops the loop and
        /// keeps the entries added so far.
        /// </summary>
        public void Deserialize(string xmlContent)
        {
            try
            {
                // Null or empty input leaves the collection unchanged.
                if (string.IsNullOrEmpty(xmlContent))
                    return;

                var doc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the XML are not
                // fetched.
                doc.XmlResolver = null;
                doc.LoadXml(xmlContent);

                // When the root has this name, the selected child node is reloaded as the whole
                // document, so the XPath queries below run against it. If the child is missing,
                // the original document is used.
                if (doc.DocumentElement.Name == StringTable.GetResourceString(495847))
                {
                    XmlNode xnodeContent = doc.DocumentElement.SelectSingleNode(StringTable.GetResourceString(495745));
                    if (xnodeContent != null)
                    {
                        xmlContent = xnodeContent.OuterXml;
                        doc.LoadXml(xmlContent);
                    }
                }

                // If the host node is absent, the call on the next line throws and the outer catch
                // ends parsing with nothing added.
                XmlNode xnodeHost = doc.SelectSingleNode(StringTable.GetResourceString(497119));
                var xnode = xnodeHost.SelectSingleNode(StringTable.GetResourceString(497101));

                if (xnode != null)
                    m_ActivationKey = QlmXmlUtils.GetStringAttribute(xnode, StringTable.GetResourceString(497089), "");

                // Each node selected here becomes one entry, in document order.
                IEnumerable iter = xnodeHost.SelectNodes(StringTable.GetResourceString(497075));
                var enumerator = iter.GetEnumerator();
                using (enumerator as IDisposable)
                {
                    while (enumerator.MoveNext())
                    {
                        var node = (XmlNode) enumerator.Current;

                        var pp = new QlmProductProperty();
                        // The flag stays set while fields are assigned and is cleared only after
                        // the entry is in the list.
                        pp.SerializingInProgress = true;

                        pp.ID = QlmXmlUtils.GetStringAttribute(node, StringTable.GetResourceString(492213), string.Empty);
                        pp.Name = QlmXmlUtils.GetStringAttribute(node, StringTable.GetResourceString(492218), string.Empty);
                        pp.Category = QlmXmlUtils.GetStringAttribute(node, StringTable.GetResourceString(497066), string.Empty);
                        pp.Type = QlmXmlUtils.GetStringAttribute(node, StringTable.GetResourceString(497057), string.Empty);
                        // The default and the value are read as strings first, then converted
                        // below according to Type.
                        string defaultVal = QlmXmlUtils.GetStringAttribute(node, StringTable.GetResourceString(497046), string.Empty);
                        string val = QlmXmlUtils.GetStringAttribute(node, StringTable.GetResourceString(492210), string.Empty);

                        // For this type, "12" becomes the int 12. Empty text skips the conversion
                        // entirely, so the property keeps whatever QlmProductProperty starts with.
                        if (pp.Type == StringTable.GetResourceString(492245))
                        {
                            // Each conversion has its own try, so a bad default or value leaves
                            // only that one unset.
                            try
                            {
                                if (string.IsNullOrEmpty(defaultVal) == false)
                                    pp.DefaultValue = Convert.ToInt32(defaultVal);
                            }
                            catch
                            {
                            }
                            try
                            {
                                if (string.IsNullOrEmpty(val) == false)
                                    pp.PropValue = Convert.ToInt32(val);
                            }
                            catch
                            {
                            }
                        }
                        else if (pp.Type == StringTable.GetResourceString(492204))
                        {
                            // ConvertToBoolean never throws, and it yields false for empty or
                            // unrecognized text.
                            pp.DefaultValue = ConvertToBoolean(defaultVal);
                            pp.PropValue = ConvertToBoolean(val);
                        }
                        else
                        {
                            // All other types keep the attribute strings as they are, with empty
                            // string for missing attributes.
                            pp.DefaultValue = defaultVal;
                            pp.PropValue = val;
                        }

                        pp.Help = QlmXmlUtils.GetStringAttribute(node, StringTable.GetResourceString(493544), string.Empty);

                        string s = QlmXmlUtils.GetStringAttribute(node, StringTable.GetResourceString(493539), string.Empty);
                        if (string.IsNullOrEmpty(s) == false)
                        {
                            try
                            {
                                // All three dates use the same exact format under the invariant
                                // culture. Text in any other format leaves that date at its
                                // initial value.
                                pp.LastDefinitionUpdate = DateTime.ParseExact(s, StringTable.GetResourceString(493518),
                                    CultureInfo.InvariantCulture);
                            }
                            catch
                            {
                            }
                        }

                        s = QlmXmlUtils.GetStringAttribute(node, StringTable.GetResourceString(493498), string.Empty);
                        if (string.IsNullOrEmpty(s) == false)
                        {
                            try
                            {
                                pp.ExpiryDate = DateTime.ParseExact(s, StringTable.GetResourceString(493518),
                                    CultureInfo.InvariantCulture);
                            }
                            catch
                            {
                            }
                        }

                        string operation = QlmXmlUtils.GetStringAttribute(node, StringTable.GetResourceString(493470), string.Empty);
                        if (string.IsNullOrEmpty(operation) == false)
                        {
                            try
                            {
                                // This Enum.Parse overload is case-sensitive and also accepts
                                // numeric text, so "1" gives the member whose value is 1. Unknown
                                // names leave Operation unchanged.
                                pp.Operation =
                                    (EProductPropertyOperation) Enum.Parse(typeof (EProductPropertyOperation), operation);
                            }
                            catch
                            {
                            }
                        }

                        s = QlmXmlUtils.GetStringAttribute(node, StringTable.GetResourceString(493460), string.Empty);
                        if (string.IsNullOrEmpty(s) == false)
                        {
                            try
                            {
                                pp.LastValueUpdate = DateTime.ParseExact(s, StringTable.GetResourceString(493518),
                                    CultureInfo.InvariantCulture);
                            }
                            catch
                            {
                            }
                        }

                        string enforce = QlmXmlUtils.GetStringAttribute(node, StringTable.GetResourceString(493444), string.Empty);
                        if (string.IsNullOrEmpty(enforce) == false)
                        {
                            try
                            {
                                pp.Enforce = (EProductPropertyEnforce) Enum.Parse(typeof (EProductPropertyEnforce), enforce);
                            }
                            catch
                            {
                            }
                        }

                        // The entry is added only after all its fields are assigned.
                        m_Properties.Add(pp);
                        pp.SerializingInProgress = false;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region validation

        /// <summary>
        /// The enforce XML is parsed into a temporary collection. For each enforced entry whose
        /// Enforce equals the requested level and whose category and name exist here, the values
        /// are compared. The first mismatch returns false with a message built from the name, the
        /// required value and the actual value. Enforced entries with no counterpart here are
        /// skipped, and empty enforce XML returns true.
        /// </summary>
        public bool CheckEnforcedProperties(string enforceProductPropertiesXml,
            EProductPropertyEnforce enforce, out string errorMessage)
        {
            errorMessage = string.Empty;

            if (string.IsNullOrEmpty(enforceProductPropertiesXml) == false)
            {
                var pps = new QlmProductProperties(enforceProductPropertiesXml);

                using (var enumerator = pps.Properties.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        var enforcePP = enumerator.Current;
                        var pp = GetProperty(enforcePP.Category, enforcePP.Name);
                        if ((pp != null) && (enforcePP.Enforce == enforce))
                        {
                            // The type is normalized first, then selects the comparison. Three
                            // types use IsMatchingPattern on the raw values, one checks the local
                            // value against the enforced subnet, one uses DoPatternStringMatch,
                            // and all others use case-insensitive equality.
                            string typeString = QlmHardware.ConvertBackCILVarType(pp.Type);

                            if (typeString == StringTable.GetResourceString(492900) ||
                                typeString == StringTable.GetResourceString(492718) ||
                                typeString == StringTable.GetResourceString(492710))
                            {
                                if (!LibraryHelper.IsMatchingPattern(pp.PropValue,
                                    enforcePP.PropValue))
                                {
                                    errorMessage = string.Format(Resources.LocalizedString77, pp.Name,
                                        enforcePP.PropValue, pp.PropValue);
                                    return false;
                                }
                            }
                            else if (typeString == StringTable.GetResourceString(492682))
                            {
                                var qlmHardware = new QlmHardware();
                                // The enforced value is passed as the network and the local value
                                // as the address being tested.
                                if (
                                    !qlmHardware.IsInSubnet(enforcePP.PropValue.ToString(),
                                        pp.PropValue.ToString()))
                                {
                                    errorMessage = string.Format(Resources.LocalizedString77, pp.Name,
                                        enforcePP.PropValue, pp.PropValue);
                                    return false;
                                }
                            }
                            else if (typeString == StringTable.GetResourceString(492722))
                            {
                                if (!DoPatternStringMatch(pp.PropValue.ToString(), enforcePP.PropValue.ToString()))
                                {
                                    errorMessage = string.Format(Resources.LocalizedString77, pp.Name,
                                        enforcePP.PropValue, pp.PropValue);
                                    return false;
                                }
                            }
                            else
                            {
                                // This is a case-insensitive, culture-sensitive comparison, so a
                                // local "ABC" satisfies an enforced "abc".
                                int comp = String.Compare(pp.PropValue.ToString(), enforcePP.PropValue.ToString(), true);
                                if (comp != 0)
                                {
                                    errorMessage = string.Format(Resources.LocalizedString77, pp.Name,
                                        enforcePP.PropValue, pp.PropValue);
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The local value is split on commas. The enforced text is split on '&amp;' if it contains
        /// one, otherwise on '|'. For "a&amp;b|c", the patterns are "a" and "b|c", because only
        /// '&amp;' is used as the separator. Text with neither character becomes a single pattern
        /// and takes the any-branch.
        /// </summary>
        private bool DoPatternStringMatch(string dbProp, string ppsToEnforce)
        {
            string[] values = dbProp.Split(',');
            char separator = ppsToEnforce.Contains('&') ? '&' : '|';
            string[] enforcePP = ppsToEnforce.Split(separator);

            // With '&', every pattern must match at least one local value. Each pattern is wrapped
            // in a resource prefix and suffix before IsMatchingPattern runs.
            if (separator == '&')
            {
                // all
                return enforcePP.All(pattern => values.Any(value => LibraryHelper.IsMatchingPattern(value,
                    string.Concat(StringTable.GetResourceString(507459), pattern, StringTable.GetResourceString(507416)))));
            }

            // any
            return enforcePP.Any(pattern => values.Any(value => LibraryHelper.IsMatchingPattern(value,
                string.Concat(StringTable.GetResourceString(507632), pattern, StringTable.GetResourceString(502122)))));
        }

        /// <summary>
        /// Two resource strings are checked first by exact, case-sensitive equality. Other text
        /// goes to Convert.ToBoolean, which accepts "true" or "false" in any case with surrounding
        /// white space. Anything else throws inside the try and leaves false.
        /// </summary>
        private bool ConvertToBoolean(string dv)
        {
            bool res = false;

            try
            {
                if (!string.IsNullOrEmpty(dv))
                {
                    if (dv == StringTable.GetResourceString(494563))
                        res = false;
                    else if (dv == StringTable.GetResourceString(494556))
                        res = true;
                    else
                        res = Convert.ToBoolean(dv);
                }
            }
            catch
            {
            }

            return res;
        }

        #endregion

        #region Serialize / Deserialize

        /// <summary>
        /// An empty or null list clears XmlValue and returns an empty string. Otherwise one
        /// wrapping element is written, each entry appends its own XML, and the result is cached
        /// and returned.
        /// </summary>
        public string Serialize()
        {
            if ((m_Properties == null) || (m_Properties.Count == 0))
            {
                XmlValue = string.Empty;
                return string.Empty;
            }

            var ixa = new IsXmlArgument();
            ixa.AddFullElement(StringTable.GetResourceString(505783));

            using (var iter = m_Properties.GetEnumerator())
            {
                while (iter.MoveNext())
                {
                    // The cast requires every entry to be a QlmProductProperty. An entry of
                    // another IQlmProductProperty type, added through
                    // AddProductProperty(IQlmProductProperty), throws InvalidCastException here.
                    var pp = (QlmProductProperty) iter.Current;

                    // Entries without an ID get a new one assigned in place, so serializing
                    // changes the entries themselves.
                    if (string.IsNullOrEmpty(pp.ID))
                        pp.ID = GetNewGuid();

                    pp.AppendXmlValue(ixa);
                }
            }

            ixa.EndFullElement();
            m_sXmlValue = ixa.GetStringFragment();

            return m_sXmlValue;
        }

        #endregion

        #region manages properties

        /// <summary>
        /// Builds candidate names from a base name and an index from 1 to 999. The first name not
        /// already in the default category is added with a new id, a null value, empty help and no
        /// enforcement. If all 999 names are taken, nothing is added and nothing signals it.
        /// </summary>
        public void AddNewProductProperty()
        {
            string name = StringTable.GetResourceString(505765);
            string category = StringTable.GetResourceString(505748);
            int index = 1;
            string type = StringTable.GetResourceString(505739);

            while (index < 1000)
            {
                QlmProductProperty attr;

                string sTmpName = string.Format(StringTable.GetResourceString(505756), name, index);

                if (!FindProperty(category, sTmpName, null))
                {
                    attr = new QlmProductProperty(GetNewGuid(), sTmpName, category, null, type, "",
                        EProductPropertyEnforce.None);
                    m_Properties.Add(attr);
                    return;
                }

                index++;
            }
        }

        /// <summary>
        ///     Add new property. Provided values will be used.
        /// </summary>
        /// <param name="guid">unique identifier</param>
        /// <param name="category">category value</param>
        /// <param name="name">name value</param>
        /// <param name="type">type value</param>
        /// <param name="help">help value</param>
        /// <param name="val">any value</param>
        public IQlmProductProperty AddProductProperty(string guid, string category, string name,
            string type, string help, string val)
        {
            return AddProductPropertyEx1(guid, category, name, type, help, val, EProductPropertyEnforce.None);
        }

        public IQlmProductProperty AddProductPropertyEx1(string guid, string category, string name,
            string type, string help, string val, EProductPropertyEnforce enforce)
        {
            // The type is normalized before the comparisons below, and the normalized form is what
            // gets stored on the entry.
            type = QlmHardware.ConvertBackCILVarType(type);

            object obj = null;
            // For the integer type, "42" becomes a boxed 42. Unlike Deserialize, bad text such as
            // "x" throws FormatException here, and no entry is added.
            if (type == StringTable.GetResourceString(505470))
                obj = Convert.ToInt32(val);
            else if (type == StringTable.GetResourceString(505452))
                obj = Convert.ToBoolean(val);
            else
                obj = val;

            IQlmProductProperty pp = new QlmProductProperty(guid, name, category, obj, type, help, enforce);

            m_Properties.Add(pp);

            return pp;
        }

        /// <summary>
        /// The XML is parsed into a temporary collection. PropValue is copied onto each entry here
        /// whose ID matches, compared case-insensitively. Unmatched entries are ignored, nothing is
        /// added, and dates and expiry are left as they were.
        /// </summary>
        public void SetValues(string xmlValues)
        {
            if (string.IsNullOrEmpty(xmlValues))
                return;

            var pps = new QlmProductProperties(xmlValues);
            using (var iter = pps.Properties.GetEnumerator())
            {
                while (iter.MoveNext())
                {
                    var pp = (QlmProductProperty) iter.Current;
                    IQlmProductProperty ppFound = GetPropertyByID(pp.ID);
                    if (ppFound != null)
                        ppFound.PropValue = pp.PropValue;
                }
            }
        }

        /// <summary>
        /// Overwrites every entry's value with its default. Null entries are skipped.
        /// </summary>
        public void SetValuesFromDefaultValues()
        {
            using (var iter = Properties.GetEnumerator())
            {
                while (iter.MoveNext())
                {
                    var pp = (QlmProductProperty) iter.Current;
                    if (pp != null)
                    {
                        pp.PropValue = pp.DefaultValue;
                    }
                }
            }
        }

        /// <summary>
        ///     Find if current table contains a category and name match.
        /// </summary>
        /// <param name="category">the category to look for</param>
        /// <param name="name">the name to look for</param>
        /// <param name="skipPP">skip this propertyValue from search</param>
        /// <returns>return true if found, otherwise false.</returns>
        public bool FindProperty(string category, string name, QlmProductProperty skipPP)
        {
            // Name and category are both compared case-insensitively. skipPP is excluded by
            // reference, so an entry can be tested against all the others without matching itself.
            using (var iter = m_Properties.GetEnumerator())
            {
                while (iter.MoveNext())
                {
                    var pp = (QlmProductProperty) iter.Current;
                    if (skipPP != null)
                        if (ReferenceEquals(skipPP, pp))
                            continue;

                    if ((String.Compare(pp.Name, name, true) == 0) &&
                        (String.Compare(pp.Category, category, true) == 0))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Ids are compared case-insensitively, so upper- and lower-case GUID text match. The first
        /// match in list order is returned.
        /// </summary>
        public IQlmProductProperty GetPropertyByID(string id)
        {
            using (var iter = m_Properties.GetEnumerator())
            {
                while (iter.MoveNext())
                {
                    var pp = iter.Current;
                    if (String.Compare(pp.ID, id, true) == 0)
                        return pp;
                }
            }
            return null;
        }

        /// <summary>
        /// Ignores category, so when two categories hold the same name, the earlier entry in the
        /// list wins.
        /// </summary>
        public QlmProductProperty GetProperty(string name)
        {
            using (var iter = m_Properties.GetEnumerator())
            {
                while (iter.MoveNext())
                {
                    var pp = (QlmProductProperty) iter.Current;
                    if (String.Compare(pp.Name, name, true) == 0)
                        return pp;
                }
            }
            return null;
        }

        public IQlmProductProperty GetProperty(string category, string name)
        {
            using (var iter = m_Properties.GetEnumerator())
            {
                while (iter.MoveNext())
                {
                    var pp = (QlmProductProperty) iter.Current;
                    if ((String.Compare(pp.Name, name, true) == 0) &&
                        (String.Compare(pp.Category, category, true) == 0))
                        return pp;
                }
            }
            return null;
        }

        /// <summary>
        ///     Merge properties from another source, in and out of this propertyValue collection.
        ///     Note: This action doesn't handle deletion of properties.
        /// </summary>
        /// <param name="mergeProperties">the propertyValue collection to merge</param>
        /// <param name="alwaysMergeValue">forces merging the value</param>
        public void MergeProperties(IQlmProductProperties mergeProperties, bool alwaysMergeValue)
        {
            // Entries are matched by category and name. Source entries with no match here are not
            // added, and entries here are never removed.
            if ((mergeProperties == null) || (mergeProperties.Count <= 0))
                return;

            // Unless alwaysMergeValue is set, source entries with a null value are skipped, and so
            // are entries last updated before a cutoff 1000 days before the current UTC time. For
            // example, a value updated 1001 days ago is not merged.
            DateTime dtOld = DateTime.UtcNow.AddDays(-1000);
            using (var iter = mergeProperties.Properties.GetEnumerator())
            {
                while (iter.MoveNext())
                {
                    var src = (QlmProductProperty) iter.Current;
                    if (alwaysMergeValue == false)
                    {
                        if (src.PropValue == null)
                            continue;
                        if (DateTime.Compare(src.LastValueUpdate, dtOld) < 0)
                            continue;
                    }

                    IQlmProductProperty dest = GetProperty(src.Category, src.Name);
                    if (dest != null)
                    {
                        // For the integer type with an operation, both values must be boxed ints
                        // for the unboxing casts to work. With a destination of 10 and a source of
                        // 3, Increment gives 13 and Decrement gives 7. Any other operation leaves
                        // the value unchanged.
                        if ((dest.Type == StringTable.GetResourceString(507903)) &&
                            (src.Operation != EProductPropertyOperation.None))
                        {
                            int iDest = (int) dest.PropValue;
                            int iSrc = (int) src.PropValue;

                            if (src.Operation == EProductPropertyOperation.Increment)
                                dest.PropValue = iDest + iSrc;
                            else if (src.Operation == EProductPropertyOperation.Decrement)
                            {
                                var val = iDest - iSrc;
                                dest.PropValue = val;
                            }
                        }
                        else
                        {
                            dest.PropValue = src.PropValue;
                        }
                        // Expiry is copied for every matched entry, including those changed by an
                        // operation.
                        dest.ExpiryDate = src.ExpiryDate;
                    }
                }
            }
        }

        public void AddProductProperty(IQlmProductProperty pp)
        {
            m_Properties.Add(pp);
        }

        public void RemoveProductProperty(IQlmProductProperty pp)
        {
            // Removes the first entry equal to pp. Nothing happens if it is absent.
            m_Properties.Remove(pp);
        }

        public void ClearProductProperties()
        {
            m_Properties.Clear();
        }

        /// <summary>
        ///     Get value.
        /// </summary>
        public BindingList<IQlmProductProperty> Properties
        {
            get { return m_Properties; }
            // Replacing the list drops all current entries. Serialize and BuildPropertiesDisplay
            // handle a null list, but the other members expect one to be set.
            set { m_Properties = value; }
        }

        /// <summary>
        ///     indicates the number of properties.
        /// </summary>
        public int Count
        {
            get { return m_Properties.Count; }
        }

        /// <summary>
        /// Unlike GetSortedList, an empty collection gives an empty array, and the entries stay in
        /// list order.
        /// </summary>
        public IQlmProductProperty[] GetProperties()
        {
            var properties = new IQlmProductProperty[m_Properties.Count];

            int i = 0;
            using (var iter = m_Properties.GetEnumerator())
            {
                while (iter.MoveNext())
                {
                    IQlmProductProperty pp = iter.Current;
                    properties[i] = pp;
                    i++;
                }
            }
            return properties;
        }

        /// <summary>
        /// Concatenates one resource-formatted name and value pair for each entry. Entries with a
        /// null name or a null value are left out, and an empty list gives an empty string.
        /// </summary>
        public string BuildPropertiesDisplay()
        {
            string s = string.Empty;

            if (m_Properties != null)
            {
                using (var iter = m_Properties.GetEnumerator())
                {
                    while (iter.MoveNext())
                    {
                        IQlmProductProperty pp = iter.Current;
                        if (pp != null)
                            if (pp.PropValue != null)
                                if (pp.Name != null)
                                    s = string.Concat(s,
                                        String.Format(StringTable.GetResourceString(507788), pp.Name, pp.PropValue.ToString()));
                    }
                }
            }
            return s;
        }

        /// <summary>
        ///     returns the last modification date of the definition
        /// </summary>
        public DateTime LastDefinitionUpdate
        {
            get { return m_LastDefinitionUpdate; }
            set { m_LastDefinitionUpdate = value; }
        }

        /// <summary>
        ///     returns the last modification date of the values
        /// </summary>
        public DateTime LastValueUpdate
        {
            get { return m_LastValueUpdate; }
            set { m_LastValueUpdate = value; }
        }

        public string XmlValue
        {
            get { return m_sXmlValue; }
            set { m_sXmlValue = value; }
        }

        public string ActivationKey
        {
            get { return m_ActivationKey; }
            set { m_ActivationKey = value; }
        }

        /// <summary>
        /// Wraps the GUID's default hyphenated text in a resource prefix and suffix. Serialize and
        /// AddNewProductProperty use it for new ids.
        /// </summary>
        public static string GetNewGuid()
        {
            return string.Concat(StringTable.GetResourceString(507651), Guid.NewGuid().ToString(),
                StringTable.GetResourceString(507649));
        }

        /// <summary>
        /// The two separators are inserted into a resource regex template without escaping, so any
        /// regex meaning they carry applies. Every match is then removed from the message.
        /// </summary>
        public static string ClearUnsetProductProperties(char leftSeparator, char rightSeparator, string message)
        {
            string pattern = string.Format(StringTable.GetResourceString(505927), leftSeparator, rightSeparator);

            string sResult = new Regex(pattern).Replace(message, string.Empty);

            return sResult;
        }

        #endregion
    }

        #endregion
}
