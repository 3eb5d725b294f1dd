using System;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    /// <summary>
    ///    This class represents a product property.
    /// </summary>
    [ProgId("Bratelor.QlmProductProperty")]
    [Guid("3654F0CF-DA1E-43E1-A8DE-079A4A0DED9C")]
    [ComVisible(true)]
    public class QlmProductProperty : IQlmProductProperty, IComparable<IQlmProductProperty>
    {
        private string _guid;
        private string _name;
        private string _category;
        private string _type;
        private object _val;
        private string _help;
        private object _default;
        private DateTime _expiry;
        private DateTime _lastPropDefUpdate;
        private DateTime _lastPropValUpdate;
        private bool _isSelected;
        private EProductPropertyOperation _operation = EProductPropertyOperation.None;
        private EProductPropertyEnforce _enforce = EProductPropertyEnforce.None;
        private bool serializingInProgress = false;

        /// <summary>
        ///    QlmProductProperty Constructor.
        /// </summary>
        public QlmProductProperty()
        {
        }

        /// <summary>
        ///    QlmProductProperty Constructor which allows you to specify initial values for the property.
        /// </summary>
        /// <param name="guid">PropertyGuid value.</param>
        /// <param name="name">PropertyName value.</param>
        /// <param name="category">PropertyCategory value.</param>
        /// <param name="val">PropertyValue value.</param>
        /// <param name="type">PropertyType value.</param>
        /// <param name="help">PropertyHelp value.</param>
        /// <param name="enforce">
        /// PropertyEnforce value.
        /// </param>
        public QlmProductProperty(string guid, string name, string category, object val, string type, string help, EProductPropertyEnforce enforce)
        {
            // The fields are set directly, so this constructor leaves both update timestamps and
            // the expiry at DateTime.MinValue, and the default value at null.
            _guid = guid;
            _name = name;
            _category = category;
            _val = val;
            _type = type;
            _help = help;
            _enforce = enforce;
        }

        /// <summary>
        ///    Copy constructor used to create clones.
        /// </summary>
        /// <param name="src"></param>
        public QlmProductProperty(IQlmProductProperty src)
        {
            // Copies through fields, not setters, so the source timestamps are kept rather than
            // reset to now. Operation and Select are not copied and start at their defaults.
            _guid = src.ID;
            _name = src.Name;
            _category = src.Category;
            _type = src.Type;
            _help = src.Help;
            // Value and default are object references copied as they stand.
            _val = src.PropValue;
            _default = src.DefaultValue;
            _expiry = src.ExpiryDate;
            _lastPropDefUpdate = src.LastDefinitionUpdate;
            _lastPropValUpdate = src.LastValueUpdate;
            _enforce = src.Enforce;
        }

        /// <summary>
        ///    Returns the category and the name of the property.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string label;

            // For example, category "Limits" and name "Seats" give "[Limits] Seats"; a null
            // category gives "[] Seats".
            label = string.Format("[{0}] {1}", _category, _name);

            return label;
        }

        public int CompareTo(IQlmProductProperty obj)
        {
            // Ordinal-free culture comparison on Name only; properties that share a name sort as
            // equal whatever their category. Throws if obj is null.
            return string.Compare(this.Name, obj.Name);
        }

        /// <summary>
        ///    Used to instruct the Property to serialize itself.
        /// </summary>
        /// <param name="arg"></param>
        public void AppendXmlValue(IsXmlArgument arg)
        {
            ResponseFieldWriter.CheckArgument(arg, nameof(arg));

            // Any exception from a single write is swallowed, so the XML may stop partway with
            // only the elements before the failing one.
            try
            {
                RequestFieldWriter.WriteElement(arg, "PropId", _guid);
                RequestFieldWriter.WriteElement(arg, "VarName", _name);
                RequestFieldWriter.WriteElement(arg, "VarCategory", _category);
                // Default and value go through the object writer because they are stored as object
                // rather than string.
                ObjectFieldWriter.WriteElement(arg, "VarDefault", _default);
                ObjectFieldWriter.WriteElement(arg, "VarValue", _val);
                RequestFieldWriter.WriteElement(arg, "VarType", _type);
                RequestFieldWriter.WriteElement(arg, "VarHelp", _help);
                // All three timestamps use the same format string and format provider, so they
                // read back consistently.
                RequestFieldWriter.WriteElement(arg, "VarLastDefinitionUpdated", _lastPropDefUpdate.ToString(StringResourceLookup.GetString(65146), ClockProvider.GetFormatProvider()));
                RequestFieldWriter.WriteElement(arg, "VarLastValueUpdated", _lastPropValUpdate.ToString(StringResourceLookup.GetString(65146), ClockProvider.GetFormatProvider()));
                RequestFieldWriter.WriteElement(arg, "VarExpiry", _expiry.ToString(StringResourceLookup.GetString(65146), ClockProvider.GetFormatProvider()));
                // Operation and Enforce are written as enum names, not numbers.
                RequestFieldWriter.WriteElement(arg, "VarOperation", _operation.ToString());
                RequestFieldWriter.WriteElement(arg, "VarEnforce", _enforce.ToString());
            }
            catch (Exception)
            {
            }
            finally
            {
                // The argument is released whether or not every element was written.
                ResponseReleaser.Release(arg);
            }
        }

        /// <summary>
        ///    A unique ID to identify the product property.
        /// </summary>
        public string ID
        {
            get { return _guid; }
            set
            {
                _guid = value;
                UpdateLastPropDef();
            }
        }

        /// <summary>
        ///    Name of the property.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                UpdateLastPropDef();
            }
        }

        /// <summary>
        ///    A group name that can be used to organize properties.
        /// </summary>
        public string Category
        {
            get { return _category; }
            set
            {
                _category = value;
                UpdateLastPropDef();
            }
        }

        /// <summary>
        ///    Type of the property.
        /// </summary>
        public string Type
        {
            get { return _type; }
            set
            {
                _type = value;
                UpdateLastPropDef();
            }
        }

        /// <summary>
        ///    Default value of the property.
        /// </summary>
        public object DefaultValue
        {
            get { return _default; }
            set
            {
                _default = value;
                UpdateLastPropDef();
            }
        }

        /// <summary>
        ///    Gets or sets the help string for the current property.
        /// </summary>
        public string Help
        {
            get { return _help; }
            set
            {
                _help = value;
                UpdateLastPropDef();
            }
        }

        /// <summary>
        ///    The value of the property.
        /// </summary>
        public object PropValue
        {
            get { return _val; }
            set
            {
                _val = value;
                UpdateLastPropVal();
            }
        }

        /// <summary>
        ///    Stores when the definition of the property was last updated.
        /// </summary>
        public DateTime LastDefinitionUpdate
        {
            get { return _lastPropDefUpdate; }
            // Direct assignment with no side effect, so a stored timestamp can be restored
            // exactly.
            set { _lastPropDefUpdate = value; }
        }

        /// <summary>
        ///    Stores when the value was last updated.
        /// </summary>
        public DateTime LastValueUpdate
        {
            get { return _lastPropValUpdate; }
            set { _lastPropValUpdate = value; }
        }

        /// <summary>
        ///    DateTime value when the property will expire.
        /// </summary>
        public DateTime ExpiryDate
        {
            get { return _expiry; }
            set
            {
                _expiry = value;
                // Changing the expiry counts as a value change, not a definition change, so it
                // moves LastValueUpdate.
                UpdateLastPropVal();
            }
        }

        /// <summary>
        ///    This convenience property provides quick compare whether or not the property is expired.
        /// </summary>
        public bool Expired
        {
            get
            {
                bool retVal = false;

                // DateTime.MinValue means no expiry, so a property created without an expiry date
                // never reports Expired.
                if (_expiry != DateTime.MinValue)
                {
                    // Compares local time with the stored expiry; a property is expired only once
                    // the current time is strictly later than ExpiryDate.
                    if (DateTime.Now.CompareTo(_expiry) > 0)
                        return true;
                }

                return retVal;
            }
        }

        /// <summary>
        /// Describes what this property does. 
        /// </summary>
        public EProductPropertyOperation Operation
        {
            get { return _operation; }
            // Operation and Select never touch either timestamp.
            set { _operation = value; }
        }

        /// <summary>
        /// Determines how this property is enforced.
        /// </summary>
        public EProductPropertyEnforce Enforce
        {
            get { return _enforce; }
            set
            {
                _enforce = value;
                // Enforcement is part of the definition, so changing it moves
                // LastDefinitionUpdate.
                UpdateLastPropDef();
            }
        }

        /// <summary>
        ///    Whether the property is selected.
        /// </summary>
        public bool Select
        {
            get { return _isSelected; }
            set { _isSelected = value; }
        }

        /// <summary>
        ///    Used to tell the Serializing method that someone is already serializing the property.
        /// </summary>
        public bool SerializingInProgress
        {
            get { return serializingInProgress; }
            set { serializingInProgress = value; }
        }

        /// <summary>
        ///    Flags the property as having been updated now.
        /// </summary>
        private void UpdateLastPropDef()
        {
            // While SerializingInProgress is true, setters leave the timestamps alone, so a
            // property rebuilt from stored data keeps the times it was saved with instead of the
            // load time.
            if (serializingInProgress == false)
            {
                _lastPropDefUpdate = DateTime.Now;
            }
        }

        /// <summary>
        ///    Flags the property as having been updated now.
        /// </summary>
        private void UpdateLastPropVal()
        {
            // Same rule as for the definition stamp: no timestamp change while
            // SerializingInProgress is true.
            if (serializingInProgress == false)
            {
                _lastPropValUpdate = DateTime.Now;
            }
        }

        /// <summary>
        ///    Updates the value of the property by directly setting the value without performing any validation on it.
        ///    The value is converted according to the type of the property.
        /// </summary>
        /// <param name="val"></param>
        public void SetValue(string val)
        {
            // The case labels match the converted type name, not the raw Type string; any name
            // that matches none of them keeps the incoming text unchanged.
            string typeName = ByteConverter.Convert(Type);
            // Only the stored value changes here: LastValueUpdate is not touched, unlike
            // assignments through PropValue.
            switch (typeName)
            {
                case "false":
                    _val = IntParser.Parse(val);
                    break;
                case "true":
                case "no":
                    _val = SingletonHolder443.Parse(val);
                    break;
                default:
                    _val = val;
                    break;
            }
        }
    }
}
