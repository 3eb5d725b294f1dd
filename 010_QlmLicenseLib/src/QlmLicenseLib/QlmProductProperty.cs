/*
 * Holds one named, typed property of a licensed product (current and default value, category, help
 * text, expiry and enforcement) and writes it out as tagged values for XML. Setters for definition
 * fields (ID, Name, Category, Type, DefaultValue, Help, Enforce) store the value and call
 * SetNamedPropertyDirty. PropValue and ExpiryDate call SetPropertyValueDirty instead. Operation,
 * Select and the two timestamp setters only store the value. While SerializingInProgress is set,
 * the private timestamp helpers leave the recorded update times unchanged instead of stamping the
 * current time. SetValue turns a text value into an int, a bool or a string according to Type.
 */
namespace QlmLicenseLib
{
    using Bratelor.UtilityFunctions;
    using System.Runtime.InteropServices;
    using System;
    /// <summary>
    /// Qlm Named Product Property
    /// </summary>
    [Guid("3654F0CF-DA1E-43E1-A8DE-079A4A0DED9C"), ComVisible(true), ProgId("Bratelor.QlmProductProperty")]
    public class QlmProductProperty : IQlmProductProperty, IComparable<IQlmProductProperty>
    {
        /// <summary>
        /// Exposed as ID and written under the literal "QlmPropertyId" tag rather than a
        /// ProductPropertyConsts tag.
        /// </summary>
        private string id;
        private string name;
        private string category;
        private string type;
        /// <summary>
        /// The default and current values are untyped objects; SetValue stores an int, a bool or
        /// the raw string in val, while other assignments keep whatever object is given.
        /// </summary>
        private object defaultValue;
        private string help;
        private object val;
        /// <summary>
        /// Stays at DateTime.MinValue unless assigned, which Expired reads as never expiring.
        /// </summary>
        private DateTime expiryDate;
        private EProductPropertyOperation operation;
        private EProductPropertyEnforce enforce;
        private DateTime lastDefinitionUpdate;
        private DateTime lastValueUpdate;
        private bool select = false;
        /// <summary>
        /// While true, updateLastDefinitionUpdate and updateLastValueUpdate leave both timestamps
        /// untouched.
        /// </summary>
        private bool serializingInProgress;

        /// <summary>
        /// Creates Qlm Product Property
        /// </summary>
        public QlmProductProperty()
        {
        }

        /// <summary>
        /// Creates Qlm Product Property
        /// </summary>
        public QlmProductProperty(string guid, string name, string category,
                                  object val, string type, string help, EProductPropertyEnforce enforce)
        {
            // Fields are assigned directly, so no dirty method runs; default value, expiry,
            // operation and both timestamps keep their defaults (null, DateTime.MinValue and the
            // enum's zero value).
            this.id = guid;
            this.name = name;
            this.category = category;
            this.val = val;
            this.type = type;
            this.help = help;
            this.enforce = enforce;
        }

        /// <summary>
        /// Creates Qlm Product Property from another
        /// </summary>
        public QlmProductProperty(IQlmProductProperty src)
        {
            // Copies every value except operation and select, which stay at their defaults; a null
            // src throws NullReferenceException on the first read.
            id = src.ID;
            name = src.Name;
            category = src.Category;
            val = src.PropValue;
            type = src.Type;
            help = src.Help;
            defaultValue = src.DefaultValue;
            expiryDate = src.ExpiryDate;
            enforce = src.Enforce;
            lastDefinitionUpdate = src.LastDefinitionUpdate;
            lastValueUpdate = src.LastValueUpdate;
        }
        /// <summary>
        /// Object to String
        /// </summary>
        public override string ToString()
        {
            // A property named MaxUsers in category Features gives "Features/MaxUsers"; a null
            // category gives "/MaxUsers".
            return string.Format("{0}/{1}", category, name);
        }

        /// <summary>
        /// CompareTo by name
        /// </summary>
        public int CompareTo(IQlmProductProperty obj)
        {
            // Uses culture-sensitive string.CompareTo; throws if this Name or obj is null, while a
            // null obj.Name sorts before any non-null name.
            return this.Name.CompareTo(obj.Name);
        }


        /// <summary>
        /// Append Xml Value
        /// </summary>      
        public void AppendXmlValue(IsXmlArgument arg)
        {
            Guard.ArgumentNotNull(arg, "arg");
            // Any exception while writing is swallowed, so the remaining values are skipped, but
            // the finally block still calls arg.End.
            try
            {
                arg.PropertyValue("QlmPropertyId", id);
                arg.PropertyValue(ProductPropertyConsts.PropertyXmlNameTag, Name);
                arg.PropertyValue(ProductPropertyConsts.PropertyXmlCategoryTag, category);
                arg.PropertyValue(ProductPropertyConsts.PropertyXmlDefaultValueTag, defaultValue);
                arg.PropertyValue(ProductPropertyConsts.PropertyXmlPropValueCurrentTag, val);
                arg.PropertyValue(ProductPropertyConsts.PropertyXmlTypeTag, type);
                arg.PropertyValue(ProductPropertyConsts.PropertyXmlHelpTag, help);
                // Dates are written through ToQlmStr and the two enums through ToString, so enums
                // appear as their member names.
                arg.PropertyValue(ProductPropertyConsts.PropertyXmlLastDefinitionUpdateTag, lastDefinitionUpdate.ToQlmStr());
                arg.PropertyValue(ProductPropertyConsts.PropertyXmlLastValueUpdateTag, lastValueUpdate.ToQlmStr());
                arg.PropertyValue(ProductPropertyConsts.PropertyXmlExpiryDateTag, expiryDate.ToQlmStr());
                arg.PropertyValue(ProductPropertyConsts.PropertyXmlOperation, operation.ToString());
                arg.PropertyValue(ProductPropertyConsts.PropertyXmlEnforce, enforce.ToString());
            }
            catch
            {
            }
            finally
            {
                arg.End();
            }
        }

        /// <summary>
        /// Prop ID
        /// </summary>
        public string ID
        {
            get { return id; }
            set
            {
                id = value;
                // Every definition setter follows this pattern: store the value, then
                // SetNamedPropertyDirty.
                this.SetNamedPropertyDirty();
            }
        }

        /// <summary>
        /// Prop Name
        /// </summary>  
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                this.SetNamedPropertyDirty();
            }
        }

        /// <summary>
        /// Prop Category
        /// </summary>  
        public string Category
        {
            get { return category; }
            set
            {
                category = value;
                this.SetNamedPropertyDirty();
            }
        }

        /// <summary>
        /// Prop type
        /// </summary>
        public string Type
        {
            get { return type; }
            set
            {
                type = value;
                this.SetNamedPropertyDirty();
            }
        }

        /// <summary>
        /// Prop DefaultValue
        /// </summary>
        public object DefaultValue
        {
            get { return defaultValue; }
            set
            {
                defaultValue = value;
                this.SetNamedPropertyDirty();
            }
        }

        /// <summary>
        /// Prop Help
        /// </summary>  
        public string Help
        {
            get { return help; }
            set
            {
                help = value;
                this.SetNamedPropertyDirty();
            }
        }

        /// <summary>
        /// Prop Value
        /// </summary>

        public object PropValue
        {
            get { return val; }
            set
            {
                val = value;
                // A value change uses SetPropertyValueDirty rather than the definition-level call.
                this.SetPropertyValueDirty();
            }
        }

        /// <summary>
        /// Get the last time License definition was updated.
        /// </summary>
        /// <value>The last license definition update.</value>
        public DateTime LastDefinitionUpdate
        {
            get { return lastDefinitionUpdate; }
            set
            {
                // Assigns directly without calling either dirty method.
                lastDefinitionUpdate = value;
            }
        }

        private void updateLastDefinitionUpdate()
        {
            // The timestamp only moves to the current local time when no serialization is in
            // progress.
            if (!serializingInProgress)
            {
                this.lastDefinitionUpdate = System.DateTime.Now;
            }
        }

        /// <summary>
        /// Get the last time License Value was updated.
        /// </summary>
        /// <value>The last license value update.</value>
        public DateTime LastValueUpdate
        {
            get { return lastValueUpdate; }
            set
            {
                lastValueUpdate = value;
            }
        }

        private void updateLastValueUpdate()
        {
            if (!serializingInProgress)
            {
                this.lastValueUpdate = System.DateTime.Now;
            }
        }


        /// <summary>
        /// Prop Expiry Date
        /// </summary>  
        public DateTime ExpiryDate
        {
            get { return expiryDate; }
            set
            {
                expiryDate = value;
                // Expiry is grouped with the value, so it uses SetPropertyValueDirty.
                this.SetPropertyValueDirty();
            }
        }

        /// <summary>
        /// Returns if this prop is expired or not
        /// </summary>
        public bool Expired
        {
            get
            {
                // MinValue means no expiry was set, so the property never expires.
                if (expiryDate == DateTime.MinValue)
                    return false;

                // An expiry one day ago gives about -1 days and returns true; an expiry later
                // today gives a positive fraction and returns false.
                TimeSpan ts = expiryDate - DateTime.Now;
                return (ts.TotalDays < 0);
            }
        }

        /// <summary>
        /// Prop Operation
        /// </summary>  
        public EProductPropertyOperation Operation
        {
            get { return operation; }
            set
            {
                // Unlike most setters, Operation calls no dirty method.
                operation = value;
            }
        }

        /// <summary>
        /// Prop Enforce
        /// </summary>  
        public EProductPropertyEnforce Enforce
        {
            get { return enforce; }
            set
            {
                enforce = value;
                this.SetNamedPropertyDirty();
            }
        }

        /// <summary>
        /// Select/Checked in list
        /// </summary>  
        public bool Select
        {
            get { return select; }
            set
            {
                select = value;
            }
        }

        /// <summary>
        /// when serializing the update value shouldn be set
        /// </summary>  
        public bool SerializingInProgress
        {
            get { return serializingInProgress; }
            set
            {
                serializingInProgress = value;
            }
        }

        /// <summary>
        /// Converts text to the type named by Type and writes the field directly, bypassing the
        /// PropValue setter, so SetPropertyValueDirty is not called.
        /// </summary>
        public void SetValue(string val)
        {
            // Lowercasing lets "Int" or "BOOLEAN" match; a null Type throws
            // NullReferenceException.
            var type = Type.ToLower();

            switch (type)
            {
                case "int":
                    // "12" gives 12 and a null string gives 0; text such as "1.5" throws
                    // FormatException and values beyond 32 bits throw OverflowException.
                    this.val = Convert.ToInt32(val);
                    break;
                case "bool":
                case "boolean":
                    // Accepts "true" or "false" in any case and gives false for null; text such as
                    // "1" throws FormatException.
                    this.val = Convert.ToBoolean(val);
                    break;
                default:
                    // Any other Type keeps the raw string.
                    this.val = val;
                    break;
            }
        }
    }
}
