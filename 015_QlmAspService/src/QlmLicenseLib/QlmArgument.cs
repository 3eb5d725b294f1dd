using System;

namespace QlmLicenseLib
{
    /// <summary>
    /// This represents an argument sent to a feature in the licensed software. The name, value and type
    /// are used to determine how to parse the type.
    /// </summary>
    [Serializable]
    public class QlmArgument : IQlmArgument
    {
        /// <summary>
        /// The parameterless constructor is needed by XmlSerializer when reading the list back.
        /// </summary>
        public QlmArgument() { }

        public QlmArgument(string name, string value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Type is only stored here; GetArgumentValue converts by its own type parameter and does
        /// not read it.
        /// </summary>
        public QlmArgument(string name, string value, string _type)
        {
            Name = name;
            Value = value;
            Type = _type;
        }

        /// <summary>
        /// The name of this argument. This name must be uniquely defined within the argument list that this argument will be a member of.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The type of this argument. The type uses the default .NET type names like "System.Int32" or "System.DateTime"
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// The value of this argument. This is represented as the string value of the argument, since
        /// this is a string based interface. When the argument is parsed, it is translated into the given System.Type
        /// </summary>
        public string Value { get; set; }
    }
}
