/*
 * Holds one product property as a COM-visible object: a definition (id, name, category, type,
 * default, help, enforce mode) and a value with an optional expiry. Definition setters stamp
 * LastDefinitionUpdate and value or expiry setters stamp LastValueUpdate with the current UTC
 * time. Setting SerializingInProgress first lets a loader restore fields without overwriting saved
 * timestamps. AppendXmlValue writes every field as one "property" element, and SetValue turns a
 * string into a typed value according to Type.
 */
using System;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Linq;
using QlmLicenseLib;


namespace QlmLicenseLib
{
    /// <summary>
    /// Reprents a product property which enables the developer to configure and enforce property values on the client side.
    /// </summary>
    [ProgId("Bratelor.QlmProductProperty")]
    [Guid("3654F0CF-DA1E-43E1-A8DE-079A4A0DED9C")]
    [ComVisible(true)]
	public class QlmProductProperty: IQlmProductProperty, IComparable<IQlmProductProperty>
    {
        private string _guid;
        private string _name;
        private string _category;
        private string _type;
        private object _defaultVal;
        private string _help;
        private object _propValue;

        /// <summary>
        /// Timestamps hold UTC times and start at DateTime.MinValue; an expiry left at MinValue
        /// means the property never expires.
        /// </summary>
        private DateTime _lastDefinitionUpdate;
        private DateTime _lastValueUpdate;
        private DateTime _expiryDate;

        private EProductPropertyOperation _operation = EProductPropertyOperation.None;
        private EProductPropertyEnforce _enforce = EProductPropertyEnforce.None;
        private bool _select;

        /// <summary>
        /// While true, UpdateDefinitionTimeStamp and UpdateValueTimeStamp do nothing, so the caller
        /// must set it before restoring fields and clear it afterwards.
        /// </summary>
        private bool _serializingInProgress = false;

        public QlmProductProperty() { }

        /// <summary>
        /// Fields are assigned directly rather than through the setters, so both timestamps stay at
        /// MinValue and DefaultValue stays null.
        /// </summary>
        public QlmProductProperty(string guid, string name, string  category, object val, string type, string help, EProductPropertyEnforce enforce)
        {
            _guid = guid;
            _name = name;
            _category = category;
            _type = type;
            _propValue = val;
            _help = help;
            _enforce = enforce;
        }

        /// <summary>
        /// Operation and Select are not copied, so the copy starts with None and false; timestamps
        /// are copied as they are, not refreshed.
        /// </summary>
        public QlmProductProperty(IQlmProductProperty src)
        {
            _guid = src.ID;
            _name = src.Name;
            _category = src.Category;
            _type = src.Type;
            _defaultVal = src.DefaultValue;
            _propValue = src.PropValue;
            _help = src.Help;

            _lastDefinitionUpdate = src.LastDefinitionUpdate;
            _lastValueUpdate = src.LastValueUpdate;
            _expiryDate = src.ExpiryDate;

            _enforce = src.Enforce;
        }

        public override string ToString()
        {
            // Name and category are joined with QlmLicense.S_DELIMIT_1 between them.
            var n = _name + QlmLicense.S_DELIMIT_1 + _category;
            return n;
        }

        public int CompareTo(IQlmProductProperty obj)
        {
            // Only names are compared, with the culture-sensitive, case-sensitive string.Compare,
            // so two properties that share a name but differ in category sort as equal; a null obj
            // throws.
            var n =  string.Compare(Name, obj.Name);
            return n;
        }

        public void AppendXmlValue(IsXmlArgument arg)
        {
            // The finally always closes the element, but the empty catch swallows any failure, so
            // an exception partway leaves an element missing its later fields.
            arg.AddValueStart("property");
            try
            {
                arg.AddValue("guid", _guid);
                arg.AddValue("name", _name);
                arg.AddValue("category", _category);
                arg.AddValue("defaultValue", _defaultVal);
                arg.AddValue("propValue", _propValue);
                arg.AddValue("type", _type);
                arg.AddValue("help", _help);
                // Invariant culture keeps the written dates independent of the machine's locale;
                // unset dates are written as MinValue.
                arg.AddValue("lastDefinitionUpdate", _lastDefinitionUpdate.ToString(QlmLicense.S_XML_DATETIME_FORMAT, CultureInfo.InvariantCulture));
                arg.AddValue("lastValueUpdate", _lastValueUpdate.ToString(QlmLicense.S_XML_DATETIME_FORMAT, CultureInfo.InvariantCulture));
                arg.AddValue("expiry", _expiryDate.ToString(QlmLicense.S_XML_DATETIME_FORMAT, CultureInfo.InvariantCulture));
                // Both enums are written by member name.
                arg.AddValue("operation", _operation.ToString());
                arg.AddValue("enforce", _enforce.ToString());
            }
            catch{}
            finally
            {
                arg.AddValueEnd();
            }
        }

        public string ID
        {
            get { return _guid; }
            set
            {
                _guid = value;
                UpdateDefinitionTimeStamp();
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                UpdateDefinitionTimeStamp();
            }
        }

        public string Category
        {
            get { return _category; }
            set
            {
                _category = value;
                UpdateDefinitionTimeStamp();
            }
        }

        public string Type
        {
            get { return _type; }
            set
            {
                _type = value;
                UpdateDefinitionTimeStamp();
            }
        }

        public object DefaultValue
        {
            get { return _defaultVal; }
            set
            {
                _defaultVal = value;
                UpdateDefinitionTimeStamp();
            }
        }

        public string Help
        {
            get { return _help; }
            set
            {
                _help = value;
                UpdateDefinitionTimeStamp();
            }
        }

        public object PropValue
        {
            get { return _propValue; }
            set
            {
                _propValue = value;
                // Unlike SetValue, assigning through this setter stamps LastValueUpdate.
                UpdateValueTimeStamp();
            }
        }

        public DateTime LastDefinitionUpdate
        {
            get { return _lastDefinitionUpdate; }
            // A plain setter, so stored timestamps can be restored without triggering another
            // stamp.
            set { _lastDefinitionUpdate = value; }
        }

        public DateTime LastValueUpdate
        {
            get { return _lastValueUpdate; }
            set { _lastValueUpdate = value; }
        }


        public DateTime ExpiryDate
        {
            get { return _expiryDate; }
            set
            {
                _expiryDate = value;
                // Changing the expiry counts as a value change, not a definition change.
                UpdateValueTimeStamp();
            }
        }

        public bool Expired
        {
            get
            {
                if (_expiryDate == DateTime.MinValue)
                {
                    return false;
                }

                // The current UTC time is compared with the stored expiry without regard to its
                // Kind; for an expiry of 12:00:00 and a UTC time of 12:00:01 the difference is 1
                // second and the property is expired, while at exactly 12:00:00 it is not.
                var d = DateTime.Now.ToUniversalTime().Subtract(_expiryDate);
                var e = d.TotalSeconds;
                return e > 0;
            }
        }

        public EProductPropertyOperation Operation
        {
            get { return _operation; }
            // Operation changes stamp no timestamp.
            set { _operation = value; }
        }

        public EProductPropertyEnforce Enforce
        {
            get { return _enforce; }
            set
            {
                _enforce = value;
                UpdateDefinitionTimeStamp();
            }
        }

        public bool Select
        {
            get { return _select; }
            set { _select = value; }
        }


		/// <summary>
		/// This flag prevents LastDefinitionUpdate and LastValueUpdate being updated.
		/// </summary>
        public bool SerializingInProgress
        {
            get { return _serializingInProgress; }
            set { _serializingInProgress = value; }
        }

        private void UpdateDefinitionTimeStamp()
        {
            if (_serializingInProgress == false)
            {
                _lastDefinitionUpdate = DateTime.Now.ToUniversalTime();
            }
        }

        private void UpdateValueTimeStamp()
        {
            if (_serializingInProgress == false)
            {
                _lastValueUpdate = DateTime.Now.ToUniversalTime();
            }
        }

#region PropValues

        /// <summary>
        /// Sets the property value from its string form, converting it according to the property type.
        /// </summary>
        public void SetValue(string val)
        {
            // A null Type throws here. For example, Type "Boolean" with val "true" stores the bool
            // true, while any unlisted type keeps val as a string. A parse failure throws
            // FormatException and leaves the old value in place. Writing _propValue directly means
            // LastValueUpdate is not stamped.
            switch (Type.ToLower())
            {
                case "int":
                    _propValue = int.Parse(val);
                    break;
                case "bool":
                case "boolean":
                    _propValue = bool.Parse(val);
                    break;
                default:
                    _propValue = val;
                    break;
            }
        }

#endregion

    }
}
