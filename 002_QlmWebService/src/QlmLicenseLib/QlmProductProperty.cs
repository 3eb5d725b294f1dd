/*
 * Represents one licensed product property as two groups of data: its definition (id, name,
 * category, type, default value, help, enforce mode) and its value (value, expiry date). Each
 * group has its own last-update timestamp, which a setter refreshes whenever it changes a field in
 * that group, unless SerializingInProgress is set. A property can be created empty, from explicit
 * arguments, or copied from another IQlmProductProperty. Properties sort by name and write
 * themselves as one PRODPROP element into an IsXmlArgument. A second class holds proxy settings
 * and exposes one shared static instance.
 */
namespace QlmLicenseLib
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The fixed ProgId and Guid identify this class to COM clients, so changing them breaks
    /// existing registrations.
    /// </summary>
    [ProgId("Bratelor.QlmProductProperty"), ComVisible(true), Guid("3654F0CF-DA1E-43E1-A8DE-079A4A0DED9C")]
    public class QlmProductProperty : IQlmProductProperty, IComparable<IQlmProductProperty>
    {
        private string id;
        private string name;
        private string category;
        private string type;
        /// <summary>
        /// defaultValue and propValue are untyped, and their content depends on Type; SetValue may
        /// store a converted value here rather than a string.
        /// </summary>
        private object defaultValue;
        private string help;
        private object propValue;
        private DateTime expiryDate;
        private EProductPropertyOperation operation;
        private EProductPropertyEnforce enforce;
        private DateTime lastDefinitionUpdate;
        private DateTime lastValueUpdate;
        private bool select;
        /// <summary>
        /// When true, setters still assign their fields but leave both timestamps unchanged.
        /// </summary>
        private bool serializingInProgress;

        public QlmProductProperty()
        {
        }

        // Constructors
        public QlmProductProperty(string guid, string name, string category, object val, string type, string help, EProductPropertyEnforce enforce)
        {
            // Fields are assigned directly rather than through the setters, so both timestamps and
            // expiryDate stay at DateTime.MinValue, which Expired treats as never expiring.
            this.id = guid;
            this.name = name;
            this.category = category;
            this.type = type;
            this.enforce = enforce;
            this.help = help;
            this.propValue = val;
        }

        public QlmProductProperty(IQlmProductProperty src)
        {
            // The source's timestamps are copied as they are, so the copy keeps the same update
            // times. Operation, Select and SerializingInProgress are not copied and start at their
            // defaults.
            this.id = src.ID;
            this.name = src.Name;
            this.category = src.Category;
            this.type = src.Type;
            this.lastDefinitionUpdate = src.LastDefinitionUpdate;
            this.propValue = src.PropValue;
            this.expiryDate = src.ExpiryDate;
            this.defaultValue = src.DefaultValue;
            this.lastValueUpdate = src.LastValueUpdate;
            this.help = src.Help;
            this.enforce = src.Enforce;
        }

        // Returns the category and name of the product property
        public override string ToString()
        {
            // For category Features and name Pro, this returns "Features"."Pro" including the
            // quotes; a null part formats as empty.
            return string.Format("\"{0}\".\"{1}\"", this.category, this.name);
        }

        // IComparable interface methods:
        public int CompareTo(IQlmProductProperty obj)
        {
            // Uses string.Compare, which is culture-sensitive and case-sensitive and sorts a null
            // name before any non-null name; a null obj throws.
            return string.Compare(this.Name, obj.Name);
        }

        // IQlmProductProperty interface methods
        public void AppendXmlValue(IsXmlArgument arg)
        {
            // The element is opened before the try block and closed in finally, so it is always
            // ended. An attribute that throws is swallowed, which leaves the element with only the
            // attributes written up to that point.
            arg.AddFullElement("PRODPROP");
            try
            {
                arg.AddAttribute("PROPID", this.id);
                // Dates are written as yyyyMMdd, so the time of day is dropped; an unset date is
                // written as 00010101.
                arg.AddAttribute("EXPIRYDATE", this.expiryDate.ToString("yyyyMMdd"));
                arg.AddAttribute("LASTDEFUPDATE", this.lastDefinitionUpdate.ToString("yyyyMMdd"));
                arg.AddAttribute("DEFAULTVALUE", this.defaultValue);
                arg.AddAttribute("ENFORCE", this.enforce.ToString());
                arg.AddAttribute("NAME", this.name);
                arg.AddAttribute("CATEGORY", this.category);
                arg.AddAttribute("HELP", this.help);
                arg.AddAttribute("VALUE", this.propValue);
                arg.AddAttribute("TYPE", this.type);
                arg.AddAttribute("OPERATION", this.operation.ToString());
                arg.AddAttribute("LASTVALUEUPDATE", this.lastValueUpdate.ToString("yyyyMMdd"));
            }
            catch
            {
            }
            finally
            {
                arg.EndFullElement();
            }
        }

        // Properties
        public string ID
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
                // Every definition setter refreshes lastDefinitionUpdate in the same way as this
                // one.
                this.UpdateDefinitionTimestamp();
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
                this.UpdateDefinitionTimestamp();
            }
        }

        public string Category
        {
            get
            {
                return this.category;
            }
            set
            {
                this.category = value;
                this.UpdateDefinitionTimestamp();
            }
        }

        public string Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
                this.UpdateDefinitionTimestamp();
            }
        }

        public object DefaultValue
        {
            get
            {
                return this.defaultValue;
            }
            set
            {
                this.defaultValue = value;
                this.UpdateDefinitionTimestamp();
            }
        }

        public string Help
        {
            get
            {
                return this.help;
            }
            set
            {
                this.help = value;
                this.UpdateDefinitionTimestamp();
            }
        }

        public object PropValue
        {
            get
            {
                return this.propValue;
            }
            set
            {
                this.propValue = value;
                // Changing the value refreshes lastValueUpdate, not lastDefinitionUpdate.
                this.UpdateValueTimestamp();
            }
        }

        public DateTime LastDefinitionUpdate
        {
            get
            {
                return this.lastDefinitionUpdate;
            }
            set
            {
                // The timestamp setters do no stamping of their own, so a stored time can be
                // restored exactly.
                this.lastDefinitionUpdate = value;
            }
        }

        public DateTime LastValueUpdate
        {
            get
            {
                return this.lastValueUpdate;
            }
            set
            {
                this.lastValueUpdate = value;
            }
        }

        public DateTime ExpiryDate
        {
            get
            {
                return this.expiryDate;
            }
            set
            {
                this.expiryDate = value;
                // The expiry date counts as part of the value, so it refreshes lastValueUpdate.
                this.UpdateValueTimestamp();
            }
        }

        /// <summary>
        /// Indicates if the property has expired
        /// </summary>
        public bool Expired
        {
            get
            {
                // MinValue marks a property with no expiry date.
                if (this.expiryDate == DateTime.MinValue)
                    return false;
                // Compares against local time; an expiry one hour in the past gives a negative
                // difference, so the property reports true.
                TimeSpan diff = this.expiryDate - DateTime.Now;
                return diff.TotalMilliseconds < 0;  
            }
        }

        public EProductPropertyOperation Operation
        {
            get
            {
                return this.operation;
            }
            set
            {
                // Operation, like Select, is not stamped, and changing it leaves both timestamps
                // as they are.
                this.operation = value;
            }
        }

        public EProductPropertyEnforce Enforce
        {
            get
            {
                return this.enforce;
            }
            set
            {
                this.enforce = value;
                this.UpdateDefinitionTimestamp();
            }
        }

        public bool Select
        {
            get
            {
                return this.select;
            }
            set
            {
                this.select = value;
            }
        }

        public bool SerializingInProgress
        {
            get
            {
                return this.serializingInProgress;
            }
            set
            {
                // Set this to true before loading stored fields through the setters and false
                // afterwards, or loading overwrites the stored timestamps with the current time.
                this.serializingInProgress = value;
            }
        }

        private void UpdateDefinitionTimestamp()
        {
            if (!this.serializingInProgress)
            {
                this.lastDefinitionUpdate = DateTime.Now;
            }
        }

        private void UpdateValueTimestamp()
        {
            if (!this.serializingInProgress)
            {
                this.lastValueUpdate = DateTime.Now;
            }
        }

        public void SetValue(string val)
        {
            // The type is lowercased so that, for example, Integer[] matches. A null Type throws
            // here.
            string a = this.Type.ToLower();
            switch (a)
            {
                case "integer[]":
                    // SetValue writes the field directly, so unlike the PropValue setter it leaves
                    // lastValueUpdate unchanged.
                    this.propValue = val.ToInt32();
                    break;

                case "datetime[]":
                    this.propValue = val.ToDateTime();
                    break;

                default:
                    // Any other type stores the string without conversion.
                    this.propValue = val;
                    break;
            }
        }
    }
    public class QlmProxyData
    {
        /// <summary>
        /// A single public static instance that is shared across the process; replacing it or its
        /// properties affects every reader.
        /// </summary>
        public static QlmProxyData proxyData = new QlmProxyData();

        public QlmProxyData()
        {
        }

        public QlmProxyData(bool useProxy, string proxyUser, string proxyDomain, string proxyPwd, bool useProxyHost, string proxyHost, string proxyPort)
        {
            this.UseProxy = useProxy;
            this.ProxyUser = proxyUser;
            this.ProxyDomain = proxyDomain;
            this.ProxyPwd = proxyPwd;
            this.UseProxyHost = useProxyHost;
            this.ProxyHost = proxyHost;
            this.ProxyPort = proxyPort;
        }

        // Properties
        public bool UseProxy { get; set; }
        public string ProxyUser { get; set; }
        public string ProxyDomain { get; set; }
        public string ProxyPwd { get; set; }
        public bool UseProxyHost { get; set; }
        public string ProxyHost { get; set; }
        public string ProxyPort { get; set; }
    }
}
