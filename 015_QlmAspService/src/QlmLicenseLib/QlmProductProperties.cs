/*
 * Holds a list of product properties that can be loaded from XML, optionally after checking an
 * enveloped signature, then edited, merged with another set, checked against enforced rules and
 * written back to XML. Deserialize builds QlmProductProperty items from the Property nodes and
 * appends them to m_Properties. It also picks up an ActivationKey and accepts a ProductProperties
 * block nested in a qlm document. Serialize writes the list back out, giving an ID to any item
 * without one, and caches the text in m_XmlValue. Lookups match names, categories and IDs
 * case-insensitively. MergeProperties and CheckEnforcedProperties both pair items by category plus
 * name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;
using QlmLicenseLib;
using QlmServerUtils;
using qlmCrypt;

namespace QlmLicenseLib
{
    /// <summary>
    /// Exposed to COM under a fixed ProgId and Guid, so the public members are reachable from COM
    /// clients as well as from .NET.
    /// </summary>
    [System.Runtime.InteropServices.ProgId("Bratelor.QlmProductProperties")]
    [System.Runtime.InteropServices.Guid("5F9C116C-E2B9-4E7E-9CC3-EE21C0E2A085")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class QlmProductProperties : IQlmProductProperties
    {
        /// <summary>
        /// Single store for every property; the getters, lookups, merge and serializer all walk
        /// this list in insertion order.
        /// </summary>
        private BindingList<IQlmProductProperty> m_Properties = new BindingList<IQlmProductProperty>();
        /// <summary>
        /// Collection-level timestamps that are only set through their properties or the copy
        /// constructor; Deserialize fills the per-item dates instead.
        /// </summary>
        private DateTime m_LastDefinitionUpdate;
        private DateTime m_LastValueUpdate;
        /// <summary>
        /// Holds either the raw XML given to a constructor or the last output of Serialize,
        /// whichever happened most recently.
        /// </summary>
        private string m_XmlValue;
        /// <summary>
        /// Filled from the License/ActivationKey node during Deserialize when that node exists.
        /// </summary>
        private String m_ActivationKey;

        #region Constructor / Destructor

        public QlmProductProperties()
        {
        }

        /// <summary>
        /// Deep-copies the items by building a new QlmProductProperty from each source item, which
        /// requires every source item to be that concrete type; scalar fields are copied as they
        /// are.
        /// </summary>
        public QlmProductProperties(QlmProductProperties src)
        {
            foreach (QlmProductProperty pp in src.m_Properties)
                m_Properties.Add(new QlmProductProperty(pp));
            m_LastDefinitionUpdate = src.m_LastDefinitionUpdate;
            m_LastValueUpdate = src.m_LastValueUpdate;
            m_XmlValue = src.m_XmlValue;
            m_ActivationKey = src.m_ActivationKey;
        }

        /// <summary>
        /// Keeps the raw XML and parses it with no signature check; malformed input leaves the list
        /// empty rather than throwing.
        /// </summary>
        public QlmProductProperties(string xmlValue)
        {
            m_XmlValue = xmlValue;
            Deserialize(xmlValue);
        }

        /// <summary>
        /// Validates input Xml string with input public key and creates a new instance of a class from the xml string.
        /// </summary>
        /// <param name="xmlValue">xml string</param>
        /// <param name="publicKey">public key</param>
        public QlmProductProperties(string xmlValue, string publicKey)
        {
            // The raw XML is stored before validation, but a failed check throws with the
            // validator's message before any item is parsed.
            m_XmlValue = xmlValue;
            string errorMessage;
            if (!ValidateSignature(xmlValue, publicKey, out errorMessage))
                throw new Exception(errorMessage);

            Deserialize(xmlValue);
        }



        #endregion

        #region Methods

        /// <summary>
        /// Returns properties list sorted by category and name
        /// </summary>
        /// <returns></returns>
        public IQlmProductProperty[] GetSortedList()
        {
            // this code could have be done with an IList<TQlmProductProperty>, however interops
            // do not recognize generic interfaces

            if (m_Properties.Count > 0)
            {
                // A copy is sorted so the live list order is left unchanged; the order comes from
                // the elements' own comparison.
                IQlmProductProperty[] ppList = new IQlmProductProperty[m_Properties.Count];

                m_Properties.CopyTo(ppList, 0);
                Array.Sort(ppList);

                return ppList;
            }

            // An empty collection yields null here, while GetProperties yields an empty array.
            return null;
        }

        public bool ValidateSignature(string xmlValue, string publicKey, out string errorMessage)
        {
            errorMessage = string.Empty;
            // Delegates the whole check to QlmXmlSignature, passing a certificate object built
            // from fixed arguments; errorMessage ends up holding whatever that call reports.
            return QlmXmlSignature.ValidateEnvelopedSignature(new X509SignedPrivateCertificate(false, string.Empty, string.Empty, string.Empty, false), xmlValue, publicKey, out errorMessage);
        }

        public void Deserialize(string xmlContent)
        {
            // Any exception ends parsing silently, so items already added stay in the list and
            // later ones are dropped. Items are appended, not replacing existing ones.
            try
            {
                if (string.IsNullOrEmpty(xmlContent))
                    return;

                System.Xml.XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, external references such as DTDs are not fetched while
                // loading.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(xmlContent);

                // the properties may come embedded in a <qlm> document
                if (xmlDoc.DocumentElement.Name == "qlm")
                {
                    // If the qlm root has no customer/ProductProperties child, the
                    // ProductProperties lookup below finds nothing, and the catch ends parsing
                    // with no items added.
                    var profXmlNode = xmlDoc.DocumentElement.SelectSingleNode("customer/ProductProperties");

                    if (profXmlNode != null)
                    {
                        xmlContent = profXmlNode.OuterXml;
                        xmlDoc.LoadXml(xmlContent);
                    }
                }

                var ppXmlNode = xmlDoc.SelectSingleNode("ProductProperties");
                XmlNode tmpNode = ppXmlNode.SelectSingleNode("License");

                if (tmpNode != null)
                {
                    // Missing ActivationKey text gives an empty string; a missing License node
                    // leaves the previous key as it was.
                    m_ActivationKey = NodeUtils.GetTextNodeValue(tmpNode, "ActivationKey", "");
                }

                var xmlList = ppXmlNode.SelectNodes("Property");

                string tmpDefaultValue = null;
                string tmpValue = null;

                foreach (XmlNode xmlNode in xmlList)
                {
                    QlmProductProperty pp = new QlmProductProperty();
                    pp.IsNew = true;
                    pp.ID = NodeUtils.GetTextNodeValue(xmlNode, "ID", string.Empty);
                    pp.Name = NodeUtils.GetTextNodeValue(xmlNode, "Name", string.Empty);
                    pp.Category = NodeUtils.GetTextNodeValue(xmlNode, "Category", string.Empty);
                    pp.Type = NodeUtils.GetTextNodeValue(xmlNode, "Type", string.Empty);

                    tmpDefaultValue = NodeUtils.GetTextNodeValue(xmlNode, "DefaultValue", string.Empty);
                    tmpValue = NodeUtils.GetTextNodeValue(xmlNode, "Value", string.Empty);

                    // Type is compared case-sensitively here, so only lowercase "int" and "bool"
                    // get converted; any other type keeps the raw text.
                    if (pp.Type == "int")
                    {
                        try
                        {
                            // Empty text leaves DefaultValue or Value unset. A parse failure is
                            // ignored, so a good default followed by a bad value keeps the default
                            // and leaves the value unset.
                            if (!string.IsNullOrEmpty(tmpDefaultValue))
                                pp.DefaultValue = StringUtils.StringToInt(tmpDefaultValue);
                            if (!string.IsNullOrEmpty(tmpValue))
                                pp.Value = StringUtils.StringToInt(tmpValue);
                        }
                        catch { }
                    }
                    else if (pp.Type == "bool")
                    {
                        // For bool, missing or empty text becomes false (see ParseBooleanString).
                        pp.DefaultValue = ParseBooleanString(tmpDefaultValue);
                        pp.Value = ParseBooleanString(tmpValue);
                    }
                    else
                    {
                        pp.DefaultValue = tmpDefaultValue;
                        pp.Value = tmpValue;
                    }

                    pp.Help = NodeUtils.GetTextNodeValue(xmlNode, "Help", string.Empty);

                    string LastValueUpdate = NodeUtils.GetTextNodeValue(xmlNode, "LastValueUpdate", string.Empty);

                    if (!string.IsNullOrEmpty(LastValueUpdate))
                    {
                        try
                        {
                            // Dates are read as UTC; unparsable text is ignored and leaves the
                            // item's date unchanged.
                            pp.LastValueUpdate = XmlConvert.ToDateTime(LastValueUpdate, XmlDateTimeSerializationMode.Utc);
                        }
                        catch { }
                    }

                    LastValueUpdate = NodeUtils.GetTextNodeValue(xmlNode, "LastDefinitionUpdate", string.Empty);

                    if (!string.IsNullOrEmpty(LastValueUpdate))
                    {
                        try
                        {
                            pp.LastDefinitionUpdate = XmlConvert.ToDateTime(LastValueUpdate, XmlDateTimeSerializationMode.Utc);
                        }
                        catch { }
                    }

                    string strOp = NodeUtils.GetTextNodeValue(xmlNode, "Operation", string.Empty);
                    if (!string.IsNullOrEmpty(strOp))
                    {
                        try
                        {
                            // Enum.Parse is case-sensitive and also accepts numeric text; any
                            // failure leaves the item's existing Operation.
                            pp.Operation = (EProductPropertyOperation)Enum.Parse(typeof(EProductPropertyOperation), strOp);
                        }
                        catch { }
                    }

                    LastValueUpdate = NodeUtils.GetTextNodeValue(xmlNode, "LastOperationTime", string.Empty);
                    if (!string.IsNullOrEmpty(LastValueUpdate))
                    {
                        try
                        {
                            pp.LastOperationTime = XmlConvert.ToDateTime(LastValueUpdate, XmlDateTimeSerializationMode.Utc);
                        }
                        catch { }
                    }

                    string strE = NodeUtils.GetTextNodeValue(xmlNode, "Enforce", string.Empty);
                    if (!string.IsNullOrEmpty(strE))
                    {
                        try
                        {
                            pp.Enforce = (EProductPropertyEnforce)Enum.Parse(typeof(EProductPropertyEnforce), strE);
                        }
                        catch { }
                    }

                    m_Properties.Add(pp);
                    // IsNew is true only while the fields are being filled and the item is added,
                    // then it is cleared.
                    pp.IsNew = false;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Returns true at once for empty rule XML. Otherwise each rule whose Enforce equals the
        /// requested level is paired with this set's item of the same category and name. Rules with
        /// no such item are skipped. The first mismatch sets errorMessage and returns false.
        /// </summary>
        public bool CheckEnforcedProperties(string enforceProductPropertiesXml, EProductPropertyEnforce enforce, out string errorMessage)
        {
            errorMessage = string.Empty;

            if (!string.IsNullOrEmpty(enforceProductPropertiesXml))
            {
                IQlmProductProperties enforcedProperties = new QlmProductProperties(enforceProductPropertiesXml);
                foreach (IQlmProductProperty ppEnforced in enforcedProperties.Properties)
                {
                    IQlmProductProperty ppServer = GetProperty(ppEnforced.Category, ppEnforced.Name);
                    if (ppServer != null && ppEnforced.Enforce == enforce)
                    {
                        switch (ppServer.Type.ToLowerInvariant())
                        {
                            case "int":
                            case "integer":
                            case "bool":
                                // object.Equals needs the same boxed type as well as the same
                                // value, so an int 5 does not equal a string "5".
                                if (object.Equals(ppServer.GetValue(), ppEnforced.GetValue()))
                                    continue;

                                errorMessage = string.Format(ProductPropertiesStrings.PropertyValueBreaksRules, ppServer.Name, ppEnforced.GetValue(), ppServer.GetValue());
                                return false;

                            case "datetime":
                                if (StringComparer.OrdinalIgnoreCase.Equals(ppEnforced.GetValue().ToString(), ppServer.GetValue().ToString()))
                                    continue;

                                errorMessage = string.Format(ProductPropertiesStrings.PropertyValueBreaksRules, ppServer.Name, ppEnforced.GetValue(), ppServer.GetValue());
                                return false;

                            case "csv":
                                // The stored value is the comma-separated list and the rule value
                                // carries the tokens, e.g. stored "[a],[b]" with rule "a&b"
                                // passes.
                                if (CompareStringWithTokens(ppServer.GetValue().ToString(), ppEnforced.GetValue().ToString()))
                                    continue;

                                errorMessage = string.Format(ProductPropertiesStrings.PropertyValueBreaksRules, ppServer.Name, ppEnforced.GetValue(), ppServer.GetValue());
                                return false;

                            default:
                                break;
                        }

                        // Types that match no case above fall through to a case-insensitive string
                        // comparison of both values.
                        if (string.Compare(ppServer.GetValue().ToString(), ppEnforced.GetValue().ToString(), true) != 0)
                        {
                            errorMessage = string.Format(ProductPropertiesStrings.PropertyValueBreaksRules, ppServer.Name, ppEnforced.GetValue(), ppServer.GetValue());
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// a is split on commas. b is split on '&amp;' if it contains one, otherwise on '|'. With
        /// '&amp;', every token must appear in a as "[token]". Otherwise at least one must appear
        /// as "|token|": a="|red|,|blue|", b="blue|green" gives tokens blue and green, and "|blue|"
        /// is found, so true. A plain "red" with no separator is one token checked the '|' way.
        /// </summary>
        private bool CompareStringWithTokens(string a, string b)
        {
            string[] l1 = null;
            SplitValueFilter sc = new SplitValueFilter();

            sc.splitValues = a.Split(new char[] { ',' });

            char l2 = b.Contains("&") ? '&' : '|';
            l1 = b.Split(new char[] { l2 });

            if (l2 == '&')
            {
                return l1.All(sc.MatchesKey);
            }

            return l1.Any(sc.MatchesValue);
        }

        /// <summary>
        /// "0" and "1" are handled directly. Other text goes to StringUtils.StringToBool, and if
        /// that throws the result is false, as it is for null or empty input.
        /// </summary>
        private bool ParseBooleanString(string strVal)
        {
            bool bRs = false;

            try
            {
                if (!string.IsNullOrEmpty(strVal))
                {
                    if (strVal == "0")
                        return false;

                    if (strVal == "1")
                        return true;

                    bRs = StringUtils.StringToBool(strVal);
                }
            }
            catch { }
            return bRs;
        }

        /// <summary>
        /// Serializes the current Properties object to XML.
        /// </summary>
        public string Serialize()
        {
            // An empty collection also clears the cached XmlValue so it cannot keep describing
            // older content.
            if (m_Properties == null || m_Properties.Count == 0)
            {
                XmlValue = string.Empty;
                return string.Empty;
            }

            IsXmlArgument isXmlArgument = new IsXmlArgument();

            isXmlArgument.AppendStartElement("ProductProperties");
            foreach (QlmProductProperty ppp in m_Properties)
            {
                if (string.IsNullOrEmpty(ppp.ID))
                {
                    // Items without an ID get a new braced GUID here, so serializing changes the
                    // items themselves.
                    ppp.ID = GetNewGuid();
                }
                ppp.Serialize(isXmlArgument);
            }
            isXmlArgument.AppendStopElement();

            // The output is cached in m_XmlValue as well as returned.
            return m_XmlValue = isXmlArgument.ToXmlString();
        }

        public void AddNewProductProperty()
        {
            string strPrefix = "New property";
            string strCategory = "New category";
            int counter = 1;
            string strName = null;

            // Tries "New property 1" up to "New property 999" in "New category" and adds the first
            // unused name as an empty string property. If all 999 are taken, nothing is added.
            while (counter < 1000)
            {
                strName = String.Format("{0} {1}", strPrefix, counter);

                if (!FindProperty(strCategory, strName, null))
                {
                    m_Properties.Add(new QlmProductProperty(GetNewGuid(), strName, strCategory, null, "string", "", EProductPropertyEnforce.None));
                    return;
                }

                counter++;
            }
        }

        public IQlmProductProperty AddProductProperty(string guid, string category, string name, string type, string help, string val)
        {
            return AddProductPropertyEx1(guid, category, name, type, help, val, EProductPropertyEnforce.None);
        }

        public IQlmProductProperty AddProductPropertyEx1(string guid, string category, string name, string type, string help, string val, EProductPropertyEnforce enforce)
        {
            // Lowercasing means type must not be null, and the stored type is always lowercase,
            // unlike items read by Deserialize.
            type = type.ToLowerInvariant();
            object objval = null;

            if (type.Equals("int"))
            {
                // The text is converted right away, so a value that StringUtils cannot convert
                // fails here, before anything is added.
                objval = StringUtils.StringToInt(val);
            }
            else if (type.Equals("bool"))
            {
                objval = StringUtils.StringToBool(val);
            }
            else
            {
                objval = val;
            }

            QlmProductProperty qpp = new QlmProductProperty(guid, name, category, objval, type, help, enforce);
            m_Properties.Add(qpp);

            return qpp;
        }

        /// <summary>
        /// Clear details on unset properties, useful for contacts, payment or license expiry dates.
        /// eg ",,," usually occurs when there is no expiry date set.
        /// </summary>
        public static string ClearUnsetProductProperties(char leftSeparator, char rightSeparator, string message)
        {
            // The two separators are placed into a fixed regex pattern and every match is removed
            // from message. Separators are used as given, so a character with regex meaning keeps
            // that meaning in the pattern.
            string removeString = string.Format("{0},{1},{0}{1},{0}{1}{1}{0}{1}{1}{0}", leftSeparator, rightSeparator);
            return new Regex(removeString).Replace(message, string.Empty);
        }

        public static String GetNewGuid()
        {
            // Produces the braced form of the default Guid string, e.g.
            // "{0f8fad5b-d9cb-469f-a165-70867728950e}".
            return "{" + Guid.NewGuid().ToString() + "}";
        }

        #endregion

        #region IQlmProductProperties methods



        public void SetValues(string xmlValues)
        {
            if (string.IsNullOrEmpty(xmlValues))
                return;

            // The incoming XML is parsed into a temporary collection. Only Value is copied, onto
            // existing items whose ID matches case-insensitively; unknown IDs are ignored and no
            // items are added.
            IEnumerator<IQlmProductProperty> valuesEnumerator = new QlmProductProperties(xmlValues).Properties.GetEnumerator();
            while (valuesEnumerator.MoveNext())
            {
                var ppValue = (QlmProductProperty)valuesEnumerator.Current;
                var pp = GetPropertyByID(ppValue.ID);

                if (pp != null)
                {
                    pp.SetValue(ppValue.Value);
                }
            }
        }

        public void SetValuesFromDefaultValues()
        {
            var e = Properties.GetEnumerator();

            while (e.MoveNext())
            {
                var pp = (QlmProductProperty)e.Current;
                if (pp != null)
                {
                    // Every item's current value is overwritten with its default, including when
                    // the default is null.
                    pp.Value = pp.GetDefaultValue();
                }
            }
        }

        /// <summary>
        /// Finds a properties with Name parameter.
        /// If the <skipPP> is not null the search will skip this product property
        /// and keeps looking for another product with the same name.
        /// This comes handy when user tries to change the name of a property and 
        /// want to be sure that the name isn't already in use
        /// </summary>
        /// <param name="category"></param>
        /// <param name="name"></param>
        /// <param name="skipPP"></param>
        /// <returns></returns>
        public bool FindProperty(string category, string name, QlmProductProperty skipPP)
        {
            var enumer = m_Properties.GetEnumerator();

            while(enumer.MoveNext())
            {

                var pp = (QlmProductProperty)enumer.Current;
                // skipPP is compared by reference, so only that exact instance is ignored, not
                // another item with equal fields.
                if (skipPP != null)
                {
                    if(skipPP == pp)
                        continue;
                }

                // Both name and category must match, ignoring case; the first such item ends the
                // search.
                if (string.Compare(pp.Name, name, true) == 0)
                {
                    if (string.Compare(pp.Category, category, true) == 0)
                        return true;
                }
            }

            return false;
        }

        public IQlmProductProperty GetPropertyByID(string id)
        {
            var enumer = m_Properties.GetEnumerator();

            while (enumer.MoveNext())
            {
                var pp = enumer.Current;
                if (string.Compare(pp.ID, id, true) == 0)
                    return pp;
            }

            return null;
        }

        /// <summary>
        /// Matches on name alone, so when several categories hold the same name the first one in
        /// list order wins.
        /// </summary>
        public QlmProductProperty GetProperty(string name)
        {
            var enumer = m_Properties.GetEnumerator();

            while (enumer.MoveNext())
            {
                var pp = (QlmProductProperty)enumer.Current;
                if (string.Compare(pp.Name, name, true) == 0)
                    return pp;
            }

            return null;
        }

        public IQlmProductProperty GetProperty(string category, string name)
        {
            var enumer = m_Properties.GetEnumerator();

            while (enumer.MoveNext())
            {
                var pp = (QlmProductProperty)enumer.Current;
                if (string.Compare(pp.Name, name, true) == 0)
                {
                    if (string.Compare(pp.Category, category, true) == 0)
                        return pp;
                }
            }

            return null;
        }

        public void MergeProperties(IQlmProductProperties mergeProperties, bool alwaysMergeValue)
        {
            if (mergeProperties == null || mergeProperties.Count == 0)
                return;

            // Unless alwaysMergeValue is set, an incoming item is used only if its value is
            // non-null and its LastValueUpdate is no more than one second older than now (UTC).
            // E.g. an update stamped two seconds ago is skipped.
            DateTime MaxDateTime;
            DateTime Now = DateTime.UtcNow;

            MaxDateTime = Now.AddMilliseconds(-1000);
            var e = mergeProperties.Properties.GetEnumerator();

            while (e.MoveNext())
            {
                var ppServer = e.Current as QlmProductProperty;

                if (!alwaysMergeValue && (ppServer.Value == null || ppServer.LastValueUpdate < MaxDateTime))
                    continue;

                var ppClient = GetProperty(ppServer.Category, ppServer.Name);

                if (ppClient != null)
                {
                    // For int items with an operation, the incoming value is a delta. Current 10
                    // with Increment 3 gives 13, and with Decrement 3 gives 7. Other operations
                    // leave the value alone. Both values must be boxed ints for the casts to work.
                    if (ppClient.Type == "int" && ppServer.Operation != EProductPropertyOperation.None)
                    {
                        int val = (int)ppClient.GetValue();

                        int imergeValue = (int)ppServer.Value;
                        if (ppServer.Operation == EProductPropertyOperation.Increment)
                        {
                            ppClient.SetValue(val + imergeValue);
                        }
                        else if (ppServer.Operation == EProductPropertyOperation.Decrement)
                        {
                            ppClient.SetValue(val - imergeValue);
                        }
                    }
                    else
                    {
                        // Without an operation the incoming value replaces the local one as is.
                        ppClient.SetValue(ppServer.Value);
                    }

                    // The operation time is copied for every matched item, including when the
                    // value was not changed.
                    ppClient.SetLastOperationTime(ppServer.LastOperationTime);
                }
            }
        }

        /// <summary>
        /// Adds the given instance as it is, with no check for duplicates or a missing ID.
        /// </summary>
        public void AddProductProperty(IQlmProductProperty pp)
        {
            m_Properties.Add(pp);
        }

        public void RemoveProductProperty(IQlmProductProperty pp)
        {
            // Removes the first element equal to pp as judged by the list's equality; if none
            // matches, nothing happens.
            m_Properties.Remove(pp);
        }

        public void ClearProductProperties()
        {
            m_Properties.Clear();
        }

        #endregion

        #region IQlmProductProperties properties

        public BindingList<IQlmProductProperty> Properties
        {
            get
            {
                return m_Properties;
            }
            // Replacing the list swaps the store used by every other member; items are not copied.
            set
            {
                m_Properties = value;
            }
        }

        public int Count
        {
            get
            {
                return m_Properties.Count;
            }
        }

        public IQlmProductProperty[] GetProperties()
        {
            // The array is filled in list order and is empty, not null, when there are no items.
            IQlmProductProperty[] array = new IQlmProductProperty[m_Properties.Count];

            int i = 0;
            IEnumerator<IQlmProductProperty> enumer = m_Properties.GetEnumerator();

            while (enumer.MoveNext())
            {
                IQlmProductProperty pp = enumer.Current;
                array[i] = pp;
                i++;
            }

            return array;
        }

        /// <summary>
        /// Builds one "Name - Value" line per item, e.g. "Seats - 5", joined with
        /// Environment.NewLine. Items with a null value or null name are left out.
        /// </summary>
        public string BuildPropertiesDisplay()
        {
            string displayString = string.Empty;
            if (m_Properties != null)
            {
                IEnumerator<IQlmProductProperty> enumer = m_Properties.GetEnumerator();
                while (enumer.MoveNext())
                {
                    var pp = enumer.Current;
                    if (pp != null && pp.GetValue() != null)
                    {
                        if (pp.Name != null)
                        {
                            if (displayString.Length > 0)
                                displayString += Environment.NewLine;
                            displayString += String.Format("{0} - {1}", pp.Name, pp.GetValue().ToString());
                        }
                    }
                }
            }
            return displayString;
        }

        public DateTime LastDefinitionUpdate
        {
            get
            {
                return m_LastDefinitionUpdate;
            }
            set
            {
                m_LastDefinitionUpdate = value;
            }
        }

        public DateTime LastValueUpdate
        {
            get
            {
                return m_LastValueUpdate;
            }
            set
            {
                m_LastValueUpdate = value;
            }
        }

        public string XmlValue
        {
            get
            {
                return m_XmlValue;
            }
            set
            {
                m_XmlValue = value;
            }
        }

        public String ActivationKey
        {
            get
            {
                return m_ActivationKey;
            }
            set
            {
                m_ActivationKey = value;
            }
        }

        #endregion

        /// <summary>
        /// Holds the comma-split stored values so MatchesKey and MatchesValue can be passed as
        /// predicates to All and Any.
        /// </summary>
        internal sealed class SplitValueFilter
        {
            public string[] splitValues;

            public SplitValueFilter() { }

            internal bool MatchesKey(string b)
            {
                // Exact, case-sensitive match against the token wrapped in square brackets.
                return splitValues.Any((string x) => { return x == "[" + b + "]"; });
            }

            internal bool MatchesValue(string b)
            {
                // Exact, case-sensitive match against the token wrapped in pipe characters.
                return splitValues.Any((string x) => { return x == "|" + b + "|"; });
            }
        }
    }
}
