namespace QlmLicenseLib
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Represents a property in a system configuration.
    /// Each property has a unique identifier (GUID), a name, a value, a type, and a category.
    /// It also maintains metadata about its definition and value last updates.
    /// An instance of this class can be serialized to XML format.
    /// It implements the IQlmProductProperty interface, which provides a standardized way to access and manipulate product properties in an licensing context.
    /// </summary>
    [ComVisible(true)]
    [Guid("3654F0CF-DA1E-43E1-A8DE-079A4A0DED9C")]
    [ProgId("Bratelor.QlmProductProperty")]
    public class QlmProductProperty : IQlmProductProperty, System.IComparable<IQlmProductProperty>
    {
        /// <summary>
        /// Backing field for PropValue, kept explicit so SetValue can assign it directly without
        /// going through the setter.
        /// </summary>
        private object propValue;

        /// <summary>
        /// Parameterless constructor leaves every string null and every date at DateTime.MinValue,
        /// so ExpiryDate reads as not set and Expired returns false.
        /// </summary>
        public QlmProductProperty()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmProductProperty" /> class.
        /// </summary>
        /// <param name="guid">Unique Id of the property.</param>
        /// <param name="name">Name of the property.</param>
        /// <param name="category">The category of the property. Usually Qlm, Configuration or Product.</param>
        /// <param name="val">The value of the property. This will be assigned to PropValue.</param>
        /// <param name="type">Type of property. Can be string, boolean, number, etc.</param>
        /// <param name="help">An optional help message for the property.</param>
        /// <param name="enforce">Specifies an optional action to carry out each time the product property is processed.</param>
        public QlmProductProperty(string guid, string name, string category, object val, string type,
            string help, EProductPropertyEnforce enforce)
        {
            // Suppress update timestamps while initializing.
            SerializingInProgress = true;

            // Each of these setters stamps LastDefinitionUpdate unless SerializingInProgress is
            // true, which is why the flag is raised first.
            ID = guid;
            Name = name;

            Category = category;

            Help = help;
            Enforce = enforce;

            // The value is assigned without touching the timestamps, so LastValueUpdate stays at
            // DateTime.MinValue until a later change.
            PropValue = val;
            Type = type;

            // From here on, any setter call records the current UTC time again.
            SerializingInProgress = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmProductProperty" /> class.
        /// </summary>
        /// <param name="src">The source.</param>
        public QlmProductProperty(IQlmProductProperty src)
        {
            // Suppress update timestamps while copying.
            SerializingInProgress = true;

            // Every field is copied with timestamps frozen, so the copy keeps the source's
            // LastDefinitionUpdate and LastValueUpdate.
            ID = src.ID;
            Name = src.Name;
            Category = src.Category;

            Type = src.Type;

            PropValue = src.PropValue;

            // ExpiryDate is set before the two timestamps, and its setter would stamp
            // LastValueUpdate if the flag were not raised.
            ExpiryDate = src.ExpiryDate;
            // The timestamps are copied after every stamping setter has run, so nothing later
            // overwrites them.
            LastDefinitionUpdate = src.LastDefinitionUpdate;
            LastValueUpdate = src.LastValueUpdate;
            Help = src.Help;

            Enforce = src.Enforce;
            DefaultValue = src.DefaultValue;

            SerializingInProgress = false;
        }

        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Example: Category "Qlm" and Name "Seats" give "[Qlm]Seats".
            return $@"[{Category}]{Name}";
        }

        /// <summary>
        /// Compares to.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        public int CompareTo(IQlmProductProperty obj)
        {
            // Orders by Name alone, so two properties in different categories with the same name
            // compare equal; a null Name on this instance throws.
            return Name.CompareTo(obj.Name);
        }

        /// <summary>
        /// Serializes the Qlm platform value.
        /// </summary>
        /// <param name="arg">The argument.</param>
        public void AppendXmlValue(IsXmlArgument arg)
        {
            // The element is opened before the try so the finally can always close it, leaving the
            // XML balanced even if an attribute fails.
            arg.AddFullElement("PropertyValue");
            try
            {
                arg.AddAttribute("ID", ID);
                // PropValue and DefaultValue are passed as objects, so their text form depends on
                // AddAttribute.
                arg.AddAttribute("Value", PropValue);
                arg.AddAttribute("Category", Category);
                arg.AddAttribute("Help", Help);
                arg.AddAttribute("Name", Name);
                arg.AddAttribute("Type", Type);
                // Dates use the round-trip "O" format with the invariant culture, so the text does
                // not change with the machine's locale.
                arg.AddAttribute("LastValueUpdate", LastValueUpdate.ToString("O", System.Globalization.CultureInfo.InvariantCulture));
                arg.AddAttribute("DefaultValue", DefaultValue);
                arg.AddAttribute("Enforce", Enforce.ToString());
                // Operation is written out, but no setter here stamps either update time when it
                // changes.
                arg.AddAttribute("Operation", Operation.ToString());
                arg.AddAttribute("LastDefinitionUpdate", LastDefinitionUpdate.ToString("O", System.Globalization.CultureInfo.InvariantCulture));
                arg.AddAttribute("ExpiryDate", ExpiryDate.ToString("O", System.Globalization.CultureInfo.InvariantCulture));
            }
            catch { }
            finally
            {
                arg.EndFullElement();
            }
        }

        /// <summary>
        /// Gets or sets the unique ID which identifies this property.
        /// </summary>
        public string ID
        {
            get; set
            {
                // Assigning the same value still counts as a change and moves
                // LastDefinitionUpdate.
                field = value;
                UpdateDefinition();
            }
        }

        /// <summary>
        /// Gets or sets the name of this property.
        /// </summary>
        /// <value>
        /// The name of the property.
        /// </value>
        public string Name
        {
            get; set
            {
                field = value;
                UpdateDefinition();
            }
        }

        /// <summary>
        /// Gets or sets the property category.
        /// </summary>
        /// <value>
        /// The category.
        /// </value>
        public string Category
        {
            get; set
            {
                field = value;
                UpdateDefinition();
            }
        }

        /// <summary>
        /// Gets or sets the type of this property. Can be string, boolean, number, etc.
        /// </summary>
        public string Type
        {
            get; set
            {
                field = value;
                UpdateDefinition();
            }
        }

        /// <summary>
        /// Gets or sets an optional default value for this property. E.g. True, 5, etc.
        /// </summary>
        public object DefaultValue
        {
            get; set
            {
                field = value;
                UpdateDefinition();
            }
        }

        /// <summary>
        /// Gets or sets an optional help message for this property.
        /// </summary>
        public string Help
        {
            get; set
            {
                field = value;
                UpdateDefinition();
            }
        }

        /// <summary>
        /// Gets or sets the value of the property.
        /// </summary>
        /// <value>
        /// The property value.
        /// This can be stored as a native type. E.g. Int32, Bool, UInt16, DateTime, etc.
        /// </value>
        public object PropValue
        {
            // Reading the value never touches the timestamps; only the setter does.
            get => propValue;
            set
            {
                // SetValue writes this field directly and so does not update LastValueUpdate.
                propValue = value;
                UpdateValue();
            }
        }

        /// <summary>
        /// Gets or sets the last time this product property's definition was updated.
        /// </summary>
        /// <value>
        /// The last properties' definition update.
        /// </value>
        public System.DateTime LastDefinitionUpdate { get => field; set => field = value; }

        /// <summary>
        /// Gets or sets the last time this product's value was updated.
        /// </summary>
        /// <value>
        /// The last value update.
        /// </value>
        public System.DateTime LastValueUpdate { get => field; set => field = value; }

        /// <summary>
        /// Gets or sets an optional expiry date for this property value.
        /// </summary>
        /// <value>
        /// The expiry date.
        /// </value>
        public System.DateTime ExpiryDate
        {
            get; set
            {
                // An expiry change counts as a value change, not a definition change.
                field = value;
                UpdateValue();
            }
        }

        /// <summary>
        /// Gets a value indicating whether property value has expired or not.
        /// This is only meaningful if ExpiryDate is set and valid.
        /// </summary>
        public bool Expired
        {
            get
            {
                // DateTime.MinValue means no expiry, so the property never expires.
                if (ExpiryDate == System.DateTime.MinValue)
                {
                    return false;
                }

                // Expired once ExpiryDate is earlier than the current UTC time. Example: expiry
                // one hour ago gives TotalDays of about -0.04, so the result is true. A local-time
                // ExpiryDate is compared as if it were UTC.
                return !((ExpiryDate - System.DateTime.UtcNow).TotalDays >= 0);
            }
        }

        /// <summary>
        /// Denotes this property operation.
        /// </summary>
        /// <value>
        /// The operation.
        /// </value>
        public EProductPropertyOperation Operation { get => field; set => field = value; }

        /// <summary>
        /// Gets or sets the current property Enforce state.
        /// </summary>
        public EProductPropertyEnforce Enforce
        {
            get; set
            {
                field = value;
                UpdateDefinition();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this property is selected.
        /// It is not exported to xml.
        /// </summary>
        /// <value>
        ///   <c>true</c> if select; otherwise, <c>false</c>.
        /// </value>
        public bool Select { get => field; set => field = value; }

        /// <summary>
        /// Gets or sets a value indicating whether [Serializing or Deserializing XML value in progress].
        /// It is not exported to xml. While set, update times are not changed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [serializing in progress]; otherwise, <c>false</c>.
        /// </value>
        public bool SerializingInProgress { get => field; set => field = value; }

        /// <summary>
        /// Called by 'setter' properties to update the definition update time
        /// </summary>
        private void UpdateDefinition()
        {
            // Every stamp is UTC, so stored times compare across time zones.
            if (!SerializingInProgress)
            {
                LastDefinitionUpdate = System.DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Called by 'setter' properties to update the value update time
        /// </summary>
        private void UpdateValue()
        {
            if (!SerializingInProgress)
            {
                LastValueUpdate = System.DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Converts a string value to the native type representative of this property value and sets PropValue
        /// based on the Type property.
        /// </summary>
        /// <param name="val">The new property value as a string.</param>
        public void SetValue(string val)
        {
            // A null Type throws here; ToLower uses the current culture for the comparison.
            switch (Type.ToLower())
            {
                case "int32":
                    propValue = System.Convert.ToInt32(val);
                    break;
                // UInt16, UInt32 and Int16 are all parsed to Int32, so the stored value is always
                // an Int32. For example "65535" gives Int32 65535, and a value above
                // Int32.MaxValue throws OverflowException.
                case "uint16":
                    propValue = System.Convert.ToInt32(val);
                    break;
                case "uint32":
                    propValue = System.Convert.ToInt32(val);
                    break;
                case "int16":
                    propValue = System.Convert.ToInt32(val);
                    break;
                // Convert.ToBoolean accepts only "True" or "False", ignoring case; any other text
                // throws FormatException.
                case "boolean":
                    propValue = System.Convert.ToBoolean(val);
                    break;
                case "datetime":
                    // Dates are kept as the given string, not parsed.
                    propValue = val;
                    break;
                default:
                    // Unknown types keep the raw string.
                    propValue = val;
                    break;
            }
        }
    }
}
