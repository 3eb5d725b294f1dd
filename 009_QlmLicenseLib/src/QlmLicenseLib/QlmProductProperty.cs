using System;
using System.Runtime.InteropServices;
using QlmLicenseLib;

namespace QlmLicenseLib
{
    /// <summary>
    /// COM-visible class; the ProgId and Guid identify it to COM clients, so changing either breaks
    /// existing registrations.
    /// </summary>
    [ComVisible(true)]
    [ProgId("Bratelor.QlmProductProperty")]
    [Guid("3654F0CF-DA1E-43E1-A8DE-079A4A0DED9C")]
    public class QlmProductProperty : QlmLicenseLib.IQlmProductProperty, System.IComparable<QlmLicenseLib.IQlmProductProperty>
    {
        string _id;
        string _name;
        string _category;
        string _type;
        object _defaultValue;
        string _help;
        object _propValue;
        DateTime _expiryDate;
        EProductPropertyOperation _operation;
        EProductPropertyEnforce _enforce;
        DateTime _ldu;
        DateTime _lvu;
        bool _select;
        bool _serializingInProgress;

        public QlmProductProperty()
        {
        }

        /// <summary>
        /// Leaves the definition and value timestamps at DateTime.MinValue because the fields are
        /// assigned directly rather than through the setters.
        /// </summary>
        public QlmProductProperty(string guid, string name, string category, object val, string type, string help, EProductPropertyEnforce enforce)
        {
            _id = guid;
            _name = name;
            _category = category;
            _propValue = val;
            _type = type;
            _help = help;
            _enforce = enforce;
        }

        /// <summary>
        /// Create a duplicate copy of the <paramref name="src"/> object.
        /// </summary>
        /// <param name="src">The source object to duplicate.</param>
        public QlmProductProperty(IQlmProductProperty src)
        {
            _id = src.ID;
            this._name = src.Name;
            this._defaultValue = src.DefaultValue;
            this._expiryDate = src.ExpiryDate;
            this._ldu = src.LastDefinitionUpdate;
            this._lvu = src.LastValueUpdate;
            this._category = src.Category;
            this._propValue = src.PropValue;
            this._type = src.Type;
            this._help = src.Help;
            this._enforce = src.Enforce;
        }

        public override string ToString()
        {
            return String.Format("{0}.{1}", _category, _name);
        }

        #region IQlmProductProperty Members

        /// <summary>
        /// Compares by Name only, so two properties with the same name in different categories sort
        /// as equal. Throws if this Name is null.
        /// </summary>
        public int CompareTo(IQlmProductProperty obj)
        {
            return this.Name.CompareTo(obj.Name);
        }

        /// <summary>
        /// Always closes the Property element in finally, even when an attribute write throws, so
        /// the surrounding XML stays balanced. The empty catch drops any attributes that had not
        /// yet been written.
        /// </summary>
        public void AppendXmlValue(IsXmlArgument arg)
        {
            arg.AddFullElement("Property");
            try
            {
                arg.AddAttribute("ID", _id);
                arg.AddAttribute("name", _name);
                arg.AddAttribute("category", _category);

                arg.AddAttribute("defaultValue", this._defaultValue);
                arg.AddAttribute("value", this._propValue);
                arg.AddAttribute("type", _type);
                arg.AddAttribute("help", this._help);

                // Dates use a fixed invariant pattern so the output does not depend on the
                // server's culture. For example, 5 March 2024 14:07:09 becomes "2024-03-05
                // 14:07:09".
                arg.AddAttribute("lastDefinitionUpdate", this._ldu.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
                arg.AddAttribute("lastValueUpdate", this._lvu.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
                arg.AddAttribute("expiryDate", this._expiryDate.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
                arg.AddAttribute("operation", this._operation.ToString());
                arg.AddAttribute("enforce", this._enforce.ToString());
            }
            catch
            {
            }
            finally
            {
                arg.EndFullElement();
            }
        }

        /// <summary>
        /// Get the id of the property
        /// </summary>
        public string ID
        {
            set
            {
                _id = value;
                // Changing the definition stamps LastDefinitionUpdate unless serialization is in
                // progress.
                FireUpdateLDU();
            }

            get
            {
                return _id;
            }
        }

        /// <summary>
        /// Get and Set the name of the property
        /// </summary>
        public string Name
        {
            set
            {
                _name = value;
                FireUpdateLDU();
            }

            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Get and Set the category of the property
        /// </summary>
        public string Category
        {
            set
            {
                _category = value;
                FireUpdateLDU();
            }

            get
            {
                return _category;
            }
        }

        /// <summary>
        /// Get and Set the type of the property
        /// </summary>
        public string Type
        {
            set
            {
                _type = value;
                FireUpdateLDU();
            }

            get
            {
                return _type;
            }
        }

        /// <summary>
        /// Get and Set the default value of the property
        /// </summary>
        public object DefaultValue
        {
            set
            {
                _defaultValue = value;
                FireUpdateLDU();

            }
            get
            {
                return _defaultValue;
            }
        }


        /// <summary>
        /// Get and Set the help associated with the property
        /// </summary>
        public string Help
        {
            set
            {
                _help = value;
                FireUpdateLDU();
            }

            get
            {
                return _help;
            }
        }

        /// <summary>
        /// Get and Set the value assigned for the property
        /// </summary>
        public object PropValue
        {
            set
            {
                _propValue = value;
                // A value change stamps LastValueUpdate, not LastDefinitionUpdate.
                FireUpdateTimestamp();
            }

            get
            {
                return _propValue;
            }
        }

        /// <summary>
        /// Get and Set the timestamp of when the property info was last updated.
        /// </summary>
        public DateTime LastDefinitionUpdate
        {
            set
            {
                _ldu = value;
            }

            get
            {
                return _ldu;
            }
        }

        /// <summary>
        /// Get and Set the timestamp of when the property value was last updated.
        /// </summary>
        public DateTime LastValueUpdate
        {
            set
            {
                _lvu = value;
            }

            get
            {
                return _lvu;
            }
        }

        /// <summary>
        /// Get and Set the expiry date for the property
        /// </summary>
        public DateTime ExpiryDate
        {
            set
            {
                _expiryDate = value;
                // The expiry date counts as part of the value, so it stamps LastValueUpdate.
                FireUpdateTimestamp();
            }

            get
            {
                return _expiryDate;
            }
        }

        /// <summary>
        /// Returns true if the property has expired, false otherwise.
        /// </summary>
        public bool Expired
        {
            get
            {
                // MinValue means there is no expiry, so the property never expires.
                if (_expiryDate == DateTime.MinValue)
                    return false;

                // Compares against UTC, so the expiry date is meant to be held in UTC. A property
                // expires as soon as the current time passes the expiry instant, not at the end of
                // that day.
                TimeSpan span = _expiryDate - DateTime.UtcNow;
                return !(span.TotalDays >= 0);
            }
        }


        /// <summary>
        /// Get and Set the Network operation to be performed for the property.
        /// </summary>
        public EProductPropertyOperation Operation
        {
            // Unlike the other definition setters, this one stamps no timestamp.
            set
            {
                _operation = value;
            }

            get
            {
                return _operation;
            }
        }

        /// <summary>
        /// Get and Set the enforcement type for the property to either in the application, the network or both.
        /// </summary>
        public EProductPropertyEnforce Enforce
        {
            set
            {
                _enforce = value;
                FireUpdateLDU();
            }

            get
            {
                return _enforce;
            }
        }

        /// <summary>
        /// Get and Set the property to reflect whether the Property item has been selected or not
        /// </summary>
        public bool Select
        {
            set
            {
                _select = value;
            }

            get
            {
                return _select;
            }
        }

        /// <summary>
        /// Get and Set if XML serializing is in progress. Normally clients have no reason to use this.
        /// </summary>
        public bool SerializingInProgress
        {
            // Set this to true while loading from XML so that assigning the stored values does not
            // overwrite the stored timestamps with the current time.
            set
            {
                _serializingInProgress = value;
            }

            get
            {
                return _serializingInProgress;
            }
        }

        #endregion

        /// <summary>
        /// Skipped during serialization so that the loaded timestamps are preserved.
        /// </summary>
        private void FireUpdateLDU()
        {
            if (_serializingInProgress == false)
            {
                _ldu = DateTime.UtcNow;
            }
        }

        private void FireUpdateTimestamp()
        {
            if (_serializingInProgress == false)
            {
                _lvu = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Set the Value based on the type of the property.
        /// </summary>
        /// <param name="val"></param>
        public void SetValue(string val)
        {
            switch (Type.ToLower())
            {
                case "int":
                    _propValue = Convert.ToInt32(val);
                    break;

                case "bool":
                case "boolean":
                    _propValue = Convert.ToBoolean(val);
                    break;

                default:
                    _propValue = val;
                    break;
            }
        }
    }
}
