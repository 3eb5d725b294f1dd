using System;
using QlmLicenseLib;

namespace QlmServerUtils
{
    /// <summary>
    /// Server property, describes name, value type and value
    /// </summary>
    public class QlmServerProperty
    {
        /// <summary>
        /// Class name, used for logging
        /// </summary>
        private const string CLASS = "QlmServerProperty";

        /// <summary>
        /// Category property
        /// </summary>
        private string _category;
        /// <summary>
        /// Groups related settings; GetServerProperty looks values up by category plus name.
        /// </summary>
        public string Category { 
            get { return _category; }
            set { _category = value; }
        }
        /// <summary>
        /// Name property
        /// </summary>
        private string _name;
        public string Name { 
            get { return _name; }
            set { _name = value; } 
        }
        /// <summary>
        /// Value property
        /// </summary>
        private string _value;
        /// <summary>
        /// Stored as text, so the reader has to convert it to the type named by Type.
        /// </summary>
        public string Value { 
            get { return _value; }
            set { _value = value; } 
        }
        /// <summary>
        /// Type property
        /// </summary>
        private string _type;
        /// <summary>
        /// Names the value's type as a string; this class never checks it against Value.
        /// </summary>
        public string Type { 
            get { return _type; }
            set { _type = value; } 
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public QlmServerProperty()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="category">Category string</param>
        /// <param name="name">Name string</param>
        /// <param name="value">Value string</param>
        /// <param name="type">Type string</param>
        public QlmServerProperty(string category, string name, string value, string type)
        {
            this._category = category;
            this._name = name;
            this._value = value;
            this._type = type;
        }

        /// <summary>
        /// Generate a XML fragment
        /// </summary>
        /// <param name="arg"></param>
        public void GenerateXmlFragment(IsXmlArgument arg)
        {
            // Writes one server_property element with four attributes. Any field may be null when
            // the parameterless constructor was used, and it is still written as is.
            IsXmlFile.BeginElement(arg, "server_property");
            IsXmlFile.WriteAttributeString(arg, "category", this._category);
            IsXmlFile.WriteAttributeString(arg, "name", this._name);
            IsXmlFile.WriteAttributeString(arg, "value", this._value);
            IsXmlFile.WriteAttributeString(arg, "type", this._type);
            IsXmlFile.EndElement(arg);
        }
    }
}
