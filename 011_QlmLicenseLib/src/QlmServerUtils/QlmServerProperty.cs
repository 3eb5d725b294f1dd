/*
 * Holds one server setting as four strings (category, name, value and type) and can write itself
 * out as an XML element.
 */
using System;

namespace QlmServerUtils
{
    /// <summary>
    /// Class QlmServerProperty.
    /// </summary>
    public class QlmServerProperty
    {
        const string qlmClassName = "QlmServerProperty";

        string category;
        public string Category
        {
            get { return category; }
            set { category = value; }
        }

        string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        string val;
        public string Value
        {
            get { return val; }
            set { val = value; }
        }

        string type;
        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Leaves all four fields null until they are set through the properties.
        /// </summary>
        public QlmServerProperty() { }

        public QlmServerProperty(string category, string name, string value, string type)
        {
            this.category = category;
            this.name = name;
            this.val = value;
            this.type = type;
        }

        /// <summary>
        /// Writes into arg a ServerProperties element whose Category, Name, Value and Type child
        /// elements appear in that order. A null field is handed to WriteElementString as it is.
        /// </summary>
        public void GenerateXmlFragment(QlmLicenseLib.IsXmlArgument arg)
        {
            QlmLicenseLib.QuickXmlWriter.WriteStartElement(arg, "ServerProperties");
            QlmLicenseLib.QuickXmlWriter.WriteElementString(arg, "Category", this.category);
            QlmLicenseLib.QuickXmlWriter.WriteElementString(arg, "Name", this.name);
            QlmLicenseLib.QuickXmlWriter.WriteElementString(arg, "Value", this.val);
            QlmLicenseLib.QuickXmlWriter.WriteElementString(arg, "Type", this.type);
            QlmLicenseLib.QuickXmlWriter.WriteEndElement(arg);
        }
    }
}
