/*
 * Holds one server setting as four strings (category, name, value and type) and writes it out as a
 * serverProperty XML element through IsXmlArgument.
 */
using QlmLicenseLib;

namespace QlmServerUtils
{
    public class QlmServerProperty
    {
        private static String csClass = "QlmServerProperty";

        private string category;
        private string name;
        private string value;
        private string type;

        /// <summary>
        /// Leaves all four fields null until the properties below assign them.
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

        /// <summary>
        /// Opens the element, adds the four fields as attributes in a fixed order, then closes it;
        /// the attributes must come between AddFullElement and EndFullElement.
        /// </summary>
        public void GenerateXmlFragment(IsXmlArgument arg)
        {
            arg.AddFullElement("serverProperty");

            arg.AddAttribute("category", this.category);
            arg.AddAttribute("name", this.name);
            arg.AddAttribute("value", this.value);
            arg.AddAttribute("type", this.type);

            arg.EndFullElement();
        }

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
            set { this.type = value; }
        }

    }
}
