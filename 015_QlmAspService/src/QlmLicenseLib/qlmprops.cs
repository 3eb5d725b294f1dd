using System;
using System.Xml;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    /// <summary>
    /// A fixed Guid and ProgId keep the COM identity stable for COM clients, so changing either
    /// breaks existing registrations.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("3654F0CF-DA1E-43E1-A8DE-079A4A0DED9C")]
    [System.Runtime.InteropServices.ProgId("Bratelor.QlmProductProperty")]
    
    public class QlmProductProperty : IQlmProductProperty, IComparable<IQlmProductProperty>
    {
        /// <summary>
        /// Property Id
        /// </summary>
        private string _id;

        /// <summary>
        /// Property name
        /// </summary>
        private string _name;

        /// <summary>
        /// Property category
        /// </summary>
        private string _category;

        /// <summary>
        /// Property type
        /// </summary>
        private string _type;

        /// <summary>
        /// Property default value
        /// </summary>
        private Object _defaultValue;

        /// <summary>
        /// Property displayname/help
        /// </summary>
        private string _help;

        /// <summary>
        /// Current property value
        /// </summary>
        private Object _propValue;

        /// <summary>
        /// Propery expiry date
        /// </summary>
        private DateTime _expiryDate;

        /// <summary>
        /// Property operation to execute on import
        /// </summary>
        private EProductPropertyOperation _operation;

        /// <summary>
        /// Property enforcement type
        /// </summary>
        private EProductPropertyEnforce _enforce;

        /// <summary>
        /// Property last definition update
        /// </summary>
        private DateTime _lastDefinitionUpdate;

        /// <summary>
        /// Property last value update
        /// </summary>
        private DateTime _lastValueUpdate;

        /// <summary>
        /// Xml serialization in progress
        /// </summary>
        private bool _xmlSerializing = false;

        /// <summary>
        /// Constructor
        /// </summary>
        public QlmProductProperty()
        {
        }

        /// <summary>
        /// Constructor that initializes properties from parameters
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="name"></param>
        /// <param name="category"></param>
        /// <param name="val"></param>
        /// <param name="type"></param>
        /// <param name="help"></param>
        /// <param name="enforce"></param>
        public QlmProductProperty(string guid, string name, string category, Object val, string type, string help, EProductPropertyEnforce enforce)
        {
            // Fields are set directly, so neither update timestamp is stamped; both stay
            // DateTime.MinValue. DefaultValue and ExpiryDate also stay at their defaults, and a
            // MinValue expiry means the property never expires.
            _id = guid;
            _name = name;
            _category = category;
            _type = type;
            _help = help;
            _propValue = val;
            _enforce = enforce;
        }

        /// <summary>
        /// Constructor that initializes properties from an object that
        /// inherits product-properties interface
        /// </summary>
        /// <param name="src"></param>
        public QlmProductProperty(IQlmProductProperty src)
        {
            // Fields are assigned directly here. Going through the ID, Name or other setters would
            // stamp LastDefinitionUpdate or LastValueUpdate with DateTime.Now and overwrite the
            // dates copied below.
            _id = src.ID;
            _name = src.Name;
            _category = src.Category;
            _type = src.Type;
            _defaultValue = src.DefaultValue;
            _help = src.Help;
            _propValue = src.PropValue;
            _enforce = src.Enforce;
            _expiryDate = src.ExpiryDate;
            // These two go through the property setters, which never touch the timestamps, so the
            // source's update dates are copied unchanged rather than restamped with the current
            // time.
            LastDefinitionUpdate = src.LastDefinitionUpdate;
            LastValueUpdate = src.LastValueUpdate;
        }

        /// <summary>
        /// Property name as string
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            // For example, category "Features" and name "MaxUsers" give "Features:MaxUsers".
            return _category + ":" + _name;
        }

        /// <summary>
        /// Return compare result to other product-property
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(IQlmProductProperty obj)
        {
            // string.Compare is culture-sensitive and sorts a null Name before any other name. A
            // null obj throws here.
            return string.Compare(this.Name, obj.Name);
        }

        /// <summary>
        /// Xml serialization, append product-properties value contents
        /// to the xml argument
        /// </summary>
        /// <param name="arg"></param>
        public void AppendXmlValue(IsXmlArgument arg)
        {
            // Validation runs before the try, so ExitXmlArgument in the finally block is only
            // reached for an argument that passed validation.
            QlmXml.ValidateXmlArgument(arg, "AppendXmlValue");

            // If any append throws, the remaining fields are skipped and the exception is not
            // rethrown. The argument is still exited in the finally block.
            try
            {
                QlmXml.AppendXmlArg(arg, "ID", _id);
                QlmXml.AppendXmlArg(arg, "Help", _help);
                QlmXml.AppendXmlArg(arg, "Type", _type);
                QlmXml.AppendXmlArg(arg, "Operation", _operation.ToString());
                // All three dates use QlmXml._dateFormat, so a reader must parse them with the
                // same format. An unset date is written as DateTime.MinValue in that format.
                QlmXml.AppendXmlArg(arg, "LastDefinitionUpdate", _lastDefinitionUpdate.ToString(QlmXml._dateFormat));
                QlmXml.AppendXmlArg(arg, "LastValueUpdate", _lastValueUpdate.ToString(QlmXml._dateFormat));
                // PropValue and DefaultValue are objects, so they go through AppendXmlArgObj
                // instead of the string overload.
                QlmXml.AppendXmlArgObj(arg, "PropValue", _propValue);
                QlmXml.AppendXmlArg(arg, "ExpiryDate", _expiryDate.ToString(QlmXml._dateFormat));
                QlmXml.AppendXmlArg(arg, "Category", _category);
                QlmXml.AppendXmlArgObj(arg, "DefaultValue", _defaultValue);
                QlmXml.AppendXmlArg(arg, "Enforce", _enforce.ToString());
                QlmXml.AppendXmlArg(arg, "Name", _name);
            }
            catch (Exception)
            {
            }
            finally
            {
                // This runs on every exit path after validation, so each successful
                // ValidateXmlArgument call is paired with an exit.
                QlmXml.ExitXmlArgument(arg);
            }
        }

        /// <summary>
        /// Property id
        /// </summary>
        public string ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
                this.SetLastDefinitionUpdate();
            }
        }

        /// <summary>
        /// Property name
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                this.SetLastDefinitionUpdate();
            }
        }

        /// <summary>
        /// Property category
        /// </summary>
        public string Category
        {
            get
            {
                return _category;
            }
            set
            {
                _category = value;
                this.SetLastDefinitionUpdate();
            }
        }

        /// <summary>
        /// Property type
        /// </summary>
        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
                this.SetLastDefinitionUpdate();
            }
        }

        /// <summary>
        /// Property default value
        /// </summary>
        public Object DefaultValue
        {
            get
            {
                return _defaultValue;
            }
            set
            {
                _defaultValue = value;
                this.SetLastDefinitionUpdate();
            }
        }

        /// <summary>
        /// Property displayname/help
        /// </summary>
        public string Help
        {
            get
            {
                return _help;
            }
            set
            {
                _help = value;
                this.SetLastDefinitionUpdate();
            }
        }

        /// <summary>
        /// Property value
        /// </summary>
        public Object PropValue
        {
            get
            {
                return _propValue;
            }
            set
            {
                _propValue = value;
                // Only value changes stamp LastValueUpdate; SetValue writes the field directly and
                // leaves this timestamp as it was.
                this.SetLastValueUpdate();
            }
        }

        /// <summary>
        /// Property last definition update (db)
        /// </summary>
        public DateTime LastDefinitionUpdate
        {
            get
            {
                return _lastDefinitionUpdate;
            }
            // Plain assignment with no stamping, so callers and the copy constructor can set a
            // stored date.
            set
            {
                _lastDefinitionUpdate = value;
            }
        }

        /// <summary>
        /// Property last value update
        /// </summary>
        public DateTime LastValueUpdate
        {
            get
            {
                return _lastValueUpdate;
            }
            set
            {
                _lastValueUpdate = value;
            }
        }

        /// <summary>
        /// Property expiry date
        /// </summary>
        public DateTime ExpiryDate
        {
            get
            {
                return _expiryDate;
            }
            set
            {
                _expiryDate = value;
                // A new expiry date counts as a value change, not a definition change, so it
                // stamps LastValueUpdate.
                this.SetLastValueUpdate();
            }
        }

        /// <summary>
        /// Returns whether or not the property had expired
        /// </summary>
        public bool Expired
        {
            get
            {
                // DateTime.MinValue means no expiry. Otherwise the property counts as expired only
                // once the expiry is strictly before the local DateTime.Now, so an expiry equal to
                // now is not yet expired.
                return (_expiryDate != DateTime.MinValue) && ((_expiryDate - DateTime.Now).TotalMilliseconds < 0);
            }
        }

        /// <summary>
        /// Get/set the property operation
        /// </summary>
        public EProductPropertyOperation Operation
        {
            get
            {
                return _operation;
            }
            // Unlike the other setters, changing Operation stamps neither timestamp.
            set
            {
                _operation = value;
            }
        }

        /// <summary>
        /// Property enforce (install/runtime)
        /// </summary>
        public EProductPropertyEnforce Enforce
        {
            get
            {
                return _enforce;
            }
            set
            {
                _enforce = value;
                // Enforcement mode is part of the definition, so changing it stamps
                // LastDefinitionUpdate.
                this.SetLastDefinitionUpdate();
            }
        }

        /// <summary>
        /// Select is not written by AppendXmlValue and changing it stamps neither timestamp.
        /// </summary>
        private bool _select = false;

        public bool Select
        {
            get
            {
                return _select;
            }
            set
            {
                _select = value;
            }
        }

        /// <summary>
        /// Xml serialization in progress
        /// </summary>
        public bool SerializingInProgress
        {
            get
            {
                return _xmlSerializing;
            }
            set
            {
                _xmlSerializing = value;
            }
        }

        /// <summary>
        /// Set the last update of the property's definition last update to the current time
        /// </summary>
        private void SetLastDefinitionUpdate()
        {
            // While SerializingInProgress is set, the setters leave the timestamps alone. This
            // lets values read back from XML keep their stored dates instead of taking the load
            // time.
            if (!this.SerializingInProgress)
            {
                _lastDefinitionUpdate = DateTime.Now;
            }
        }

        /// <summary>
        /// Set the last update of the property's valud to the current time
        /// </summary>
        private void SetLastValueUpdate()
        {
            // Same rule as SetLastDefinitionUpdate: no stamping while serialization is in
            // progress.
            if (!this.SerializingInProgress)
            {
                _lastValueUpdate = DateTime.Now;
            }
        }

        /// <summary>
        /// Sets the property's value
        /// </summary>
        /// <param name="val"></param>
        public void SetValue(string val)
        {
            // The type match ignores case, so "INT", "Int" and "int" all convert. A null Type
            // throws here before any conversion.
            string type = this.Type.ToLower();

            switch (type)
            {
                case "int":
                    // Convert.ToInt32 returns 0 for a null string and throws for text such as
                    // "abc" or a value outside the Int32 range.
                    _propValue = Convert.ToInt32(val);
                    break;
                case "boolean":
                case "bool":
                    // Convert.ToBoolean accepts only "true" or "false" in any case, with
                    // surrounding white space allowed. It returns false for null and throws for
                    // "1" or "yes".
                    _propValue = Convert.ToBoolean(val);
                    break;
                default:
                    // Any other type, including "string", stores the text unchanged.
                    _propValue = val;
                    break;
            }
        }
    };

    /// <summary>
    /// Proxy settings 
    /// </summary>
    public class QlmProxyData
    {
        /// <summary>
        /// Whether or not to use a client proxy
        /// </summary>
        private bool _useProxy;

        /// <summary>
        /// Proxy user
        /// </summary>
        private string _proxyUser;

        /// <summary>
        /// Proxy domain
        /// </summary>
        private string _proxyDomain;

        /// <summary>
        /// Proxy password
        /// </summary>
        private string _proxyPwd;

        /// <summary>
        /// Whether or not to use a client proxy host/port
        /// </summary>
        private bool _useProxyHost;

        /// <summary>
        /// Proxy host
        /// </summary>
        private string _proxyHost;

        /// <summary>
        /// Proxy port
        /// </summary>
        private string _proxyPort;

        /// <summary>
        /// Proxy data singleton
        /// </summary>
        public static QlmProxyData proxyData = new QlmProxyData();

        /// <summary>
        /// Constructor
        /// </summary>
        public QlmProxyData()
        {
        }

        /// <summary>
        /// Constructor; initializes proxy settings from parameters
        /// </summary>
        /// <param name="useProxy"></param>
        /// <param name="proxyUser"></param>
        /// <param name="proxyDomain"></param>
        /// <param name="proxyPwd"></param>
        /// <param name="useProxyHost"></param>
        /// <param name="proxyHost"></param>
        /// <param name="proxyPort"></param>
        public QlmProxyData(bool useProxy, string proxyUser, string proxyDomain, string proxyPwd, bool useProxyHost, string proxyHost, string proxyPort)
        {
            // All seven settings are stored exactly as given; nothing here checks the host, port
            // or credentials.
            _useProxy = useProxy;
            _proxyUser = proxyUser;
            _proxyDomain = proxyDomain;
            _proxyPwd = proxyPwd;
            _useProxyHost = useProxyHost;
            _proxyHost = proxyHost;
            _proxyPort = proxyPort;
        }

        /// <summary>
        /// Whether or not to use a client proxy
        /// </summary>
        public bool UseProxy
        {
            get
            {
                return _useProxy;
            }
            set
            {
                _useProxy = value;
            }
        }

        /// <summary>
        /// Proxy user
        /// </summary>
        public string ProxyUser
        {
            get
            {
                return _proxyUser;
            }
            set
            {
                _proxyUser = value;
            }
        }

        /// <summary>
        /// Proxy domain
        /// </summary>
        public string ProxyDomain
        {
            get
            {
                return _proxyDomain;
            }
            set
            {
                _proxyDomain = value;
            }
        }

        /// <summary>
        /// Proxy password
        /// </summary>
        public string ProxyPwd
        {
            get
            {
                return _proxyPwd;
            }
            set
            {
                _proxyPwd = value;
            }
        }

        /// <summary>
        /// Whether or not to use a client proxy host/port
        /// </summary>
        public bool UseProxyHost
        {
            get
            {
                return _useProxyHost;
            }
            set
            {
                _useProxyHost = value;
            }
        }

        /// <summary>
        /// Proxy host
        /// </summary>
        public string ProxyHost
        {
            get
            {
                return _proxyHost;
            }
            set
            {
                _proxyHost = value;
            }
        }

        /// <summary>
        /// Proxy port
        /// </summary>
        public string ProxyPort
        {
            get
            {
                // The port is kept as a string and is never parsed or range-checked in this class.
                return _proxyPort;
            }
            set
            {
                _proxyPort = value;
            }
        }
    };
};
