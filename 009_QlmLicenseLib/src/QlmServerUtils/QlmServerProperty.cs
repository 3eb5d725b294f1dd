/*
 * Holds one server property as four strings (category, name, value, type) and writes it as a
 * single Property XML element through IsXmlArgument. The values are stored and written exactly as
 * set, with no checks.
 */
#region using directives

using System;
using QlmLicenseLib;

#endregion

namespace QlmServerUtils
{
    public class QlmServerProperty
    {
        #region variables

        private const string sourceConstant = "QlmServerProperty";
        private string category;
        private string name;
        private string value;
        private string type;


        #endregion

        #region constructors

        /// <summary>
        /// Leaves all four fields null until the properties assign them.
        /// </summary>
        public QlmServerProperty()
        {

        }

        public QlmServerProperty(string category, string name, string value, string type)
        {
            this.category = category;
            this.name = name;
            this.value = value;
            this.type = type;
        }

        #endregion

        #region methods

        /// <summary>
        /// Writes a Property element whose attributes follow the order category, name, val, type.
        /// The value goes under the attribute name "val", not "value". The element is closed before
        /// returning, so calls for several properties produce sibling elements.
        /// </summary>
        public void GenerateXmlFragment(IsXmlArgument arg)
        {
            arg.AddFullElement("Property");
            arg.AddAttribute("category", this.category);
            arg.AddAttribute("name", this.name);
            arg.AddAttribute("val", this.value);
            arg.AddAttribute("type", this.type);
            arg.EndFullElement();
        }

        #endregion

        #region properties

        public string Category
        {
            get { return category; }
            set { category = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }
        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        #endregion
    }

}
