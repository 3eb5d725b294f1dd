/*
 * Holds one product property as a COM-creatable object: its definition (ID, name, category, type,
 * help, default, enforcement), its current value and three dates. Setters of definition fields
 * restamp LastDefinitionUpdate with the local time, and setters of the value and the expiry
 * restamp LastValueUpdate, unless SerializingInProgress is set, which lets stored dates survive a
 * load. SetValue converts text by the declared Type, Expired compares the expiry with now, and
 * AppendXmlValue writes the fields as children of one enclosing element.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using QlmLicenseLib.Properties;

namespace QlmLicenseLib
{
    [Guid("3654F0CF-DA1E-43E1-A8DE-079A4A0DED9C")]
    [ProgId("Bratelor.QlmProductProperty")]
    [ComVisible(true)]
    public class QlmProductProperty : IQlmProductProperty, IComparable<IQlmProductProperty>
    {
        private string _id;
        private string _name;
        private string _category;
        private string _type;
        private object _defaultval;
        private string _help;
        private object _propVal;
        private DateTime _lastDefUpdate;
        private DateTime _lastValUpdate;
        /// <summary>
        /// DateTime.MinValue, the default, means no expiry has been set; Expired relies on this.
        /// </summary>
        private DateTime _expiryDate;

        /// <summary>
        /// Operation and Select are set by no constructor and never restamp a date.
        /// </summary>
        private EProductPropertyOperation _operation = EProductPropertyOperation.None;
        private EProductPropertyEnforce _enforce = EProductPropertyEnforce.None;
        private bool _select;

        private bool _serializing = false;

        public QlmProductProperty()
        { }

        /// <summary>
        /// Assigns fields directly rather than through the setters, so both update dates and the
        /// expiry stay at DateTime.MinValue and the default value stays null.
        /// </summary>
        public QlmProductProperty(string guid, string name, string category, object val, string type, string help,
            EProductPropertyEnforce enforce)
        {
            _id = guid;
            _category = category;
            _name = name;
            _type = type;
            _help = help;
            _propVal = val;
            _enforce = enforce;
        }

        /// <summary>
        /// Copies fields directly, keeping the source's dates instead of restamping them;
        /// Operation, Select and SerializingInProgress are not copied, so they start as None, false
        /// and false.
        /// </summary>
        public QlmProductProperty(IQlmProductProperty src)
        {
            _id = src.ID;
            _name = src.Name;
            _defaultval = src.DefaultValue;
            _expiryDate = src.ExpiryDate;
            _lastDefUpdate = src.LastDefinitionUpdate;
            _lastValUpdate = src.LastValueUpdate;
            _category = src.Category;
            _propVal = src.PropValue;
            _type = src.Type;
            _help = src.Help;
            _enforce = src.Enforce;
        }

        public override string ToString()
        {
            return string.Format(Resources.FmtProductProperties, _category, _name);
        }

        /// <summary>
        /// Orders properties by name alone, using string.CompareTo, which compares with the current
        /// culture.
        /// </summary>
        public int CompareTo(IQlmProductProperty obj)
        {
            var result = Name.CompareTo(obj.Name);
            return result;
        }

        /// <summary>
        /// Writes the fields in a fixed order inside one element opened here; if an AddElement call
        /// throws, the remaining fields are skipped but the finally block still closes the element,
        /// keeping the output balanced. Dates use the invariant culture so the text does not depend
        /// on the machine's locale, and the two enums are written by name.
        /// </summary>
        public void AppendXmlValue(IsXmlArgument arg)
        {
            arg.Open(Resources.ProductProperty);
            try
            {
                arg.AddElement(Resources.ProductPropertyId, _id);
                arg.AddElement(Resources.ProductPropertyName, _name);
                arg.AddElement(Resources.ProductPropertyCategory, _category);
                arg.AddElement(Resources.ProductPropertyDefaultValue, _defaultval);
                arg.AddElement(Resources.ProductPropertyValue, _propVal);
                arg.AddElement(Resources.ProductPropertyType, _type);
                arg.AddElement(Resources.ProductPropertyHelp, _help);
                arg.AddElement(Resources.ProductPropertyLastDefinitionUpdate,
                    _lastDefUpdate.ToString(Resources.FmtDateInstall, CultureInfo.InvariantCulture));
                arg.AddElement(Resources.ProductPropertyLastValUpdate, _lastValUpdate.ToString(Resources.FmtDateInstall, CultureInfo.InvariantCulture));
                arg.AddElement(Resources.ProductPropertyExpiredy, _expiryDate.ToString(Resources.FmtDateInstall, CultureInfo.InvariantCulture));
                arg.AddElement(Resources.ProductPropertyOperation, _operation.ToString());
                arg.AddElement(Resources.ProductPropertyEnforce, _enforce.ToString());
            }
            catch { }
            finally
            { arg.Close();  }
        }

        public string ID { get { return _id; } set { _id = value; SetUpdateDefinitionDate(); } }
        public string Name { get { return _name; } set { _name = value; SetUpdateDefinitionDate(); } }

        public string Category
        { get { return _category; } set { _category = value; SetUpdateDefinitionDate(); } }

        public string Type { get { return _type; } set { _type = value; SetUpdateDefinitionDate(); } }
        public object DefaultValue
        { get { return _defaultval; } set { _defaultval = value; SetUpdateDefinitionDate(); } }

        public string Help { get { return _help; } set { _help = value; SetUpdateDefinitionDate(); } }
        public object PropValue
        { get { return _propVal; } set { _propVal = value; SetUpdateValueDate(); } }

        public DateTime LastDefinitionUpdate
        { get { return _lastDefUpdate; } set { _lastDefUpdate = value; } }

        public DateTime LastValueUpdate { get { return _lastValUpdate; } set { _lastValUpdate = value; } }
        public DateTime ExpiryDate { get { return _expiryDate; } set { _expiryDate = value; SetUpdateValueDate(); } }

        /// <summary>
        /// An expiry of DateTime.MinValue never expires; otherwise the full expiry time, including
        /// time of day, is compared with the local clock, so an expiry six hours ago gives
        /// TotalDays of -0.25 and counts as expired.
        /// </summary>
        public bool Expired
        {
            get
            {
                var expired = false;
                if (_expiryDate != DateTime.MinValue)
                {
                    TimeSpan days;
                    if ((days = _expiryDate - DateTime.Now).TotalDays < 0)
                        expired = true;
                }
                return expired;
            }
        }

        public EProductPropertyOperation Operation
        { get { return _operation; } set { _operation = value; } }

        public EProductPropertyEnforce Enforce
        { get { return _enforce; } set { _enforce = value; SetUpdateDefinitionDate(); } }

        public bool Select { get { return _select; } set { _select = value; } }

        /// <summary>
        /// While true, no setter changes either update date, so values assigned during loading keep
        /// the dates read with them.
        /// </summary>
        public bool SerializingInProgress { get { return _serializing; } set { _serializing = value; } }

        void SetUpdateDefinitionDate()
        {
            if (!_serializing)
            {
                _lastDefUpdate = DateTime.Now;
            }
        }

        void SetUpdateValueDate()
        {
            if (!_serializing)
                _lastValUpdate = DateTime.Now;
        }

        /// <summary>
        /// Parses text by Type, lower-cased before matching the type constants: boolean types go
        /// through Convert.ToBoolean, which accepts "true" or "false" in any case, the integer type
        /// through Convert.ToInt32, and any other type keeps the string. It writes the field
        /// directly, so unlike the PropValue setter it does not restamp LastValueUpdate.
        /// </summary>
        public void SetValue(string val)
        {
            switch (Type.ToLower())
            {
                case QlmConstants.ProductPropertySettingsTypeBoolean:
                case QlmConstants.ProductPropertySettingsTypeBool:
                    _propVal = Convert.ToBoolean(val);
                    break;

                case QlmConstants.ProductPropertySettingsTypeInteger:
                    _propVal = Convert.ToInt32(val);
                    break;

                default:
                    _propVal = val;
                    break;
            }

        }
    }
}
