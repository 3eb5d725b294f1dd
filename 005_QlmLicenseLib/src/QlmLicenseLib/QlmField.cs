using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Serialization;
using Encoding = System.Text.Encoding;

using System.ComponentModel; //needed for ToolboxItem

namespace QlmLicenseLib
{
    /// <summary>
    /// Represent a QLM field - <c>Name</c>, <c>Value</c> and <c>DbType</c>
    /// </summary>
    [ProgId("Bratelor.QlmField")]
    [Guid("F40096B9-4732-40E1-996F-7DA6F89B23B7")] //this id must be unique
    [ComVisible(true)]
    [ToolboxItem(false)] //avoid showing class on ActiveX
    public class QlmField
    {
        /// <summary>
        /// All three values are plain strings. The type name is not checked against any database
        /// type list, and the value is not converted.
        /// </summary>
        private string name;
        private string dbtype;
        private string value;

        /// <summary>
        /// Returns or sets the field name
        /// </summary>
        public string Name { get { return name; } set { name = value; } }

        /// <summary>
        /// Returns or sets the field DbType
        /// </summary>
        public string DbType { get { return dbtype; } set { dbtype = value; } }

        /// <summary>
        /// Returns or sets the field value
        /// </summary>
        public string Value { get { return value; } set { this.value = value; } }
        /// <summary>
        /// The class has no parameterless constructor, so COM clients cannot create it through its
        /// ProgId. XmlSerializer cannot deserialize it either.
        /// </summary>
        public QlmField(string name, string dbtype, string value)
        {
            this.name = name;
            this.dbtype = dbtype;
            this.value = value;
        }

        /// <summary>
        /// The name, type and value are taken from the source field.
        /// </summary>
        public QlmField(QlmField fi)
        {
            // A null argument throws NullReferenceException here.
            this.name = fi.Name;
            this.dbtype = fi.DbType;
            this.value = fi.Value;
        }

        /// <summary>
        /// This returns only the name, so list displays show the field name. It returns null when
        /// no name is set.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }
}
