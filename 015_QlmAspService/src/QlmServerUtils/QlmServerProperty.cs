/*
 * Holds one server setting as four strings (category, name, value and type) and writes it out as a
 * single XML element through an IsXmlArgument writer.
 */
using System;

using QlmLicenseLib;

namespace QlmServerUtils
{
    public class QlmServerProperty
    {
        private const string mod_nme = "QlmServerProperty";          // this module name
        private string? category;
        private string? name;
        private string? value;
        private string? type;

        /// <summary>
        /// Leaves all four fields null until the properties are set.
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
        ///  For now fragment is limited to one level deep
        /// </summary>
        /// <param name="arg"></param>
        public void GenerateXmlFragment(IsXmlArgument arg)
        {
            // The four pushes sit between the opening and closing calls, so they become children
            // of this one QlmServerProperty element.
            arg.AppendSerializedElement(IsCls.QlmServerProperties.QlmServerProperty);
            arg.Push(IsCls.QlmServerProperties.QlmCategory, category);
            arg.Push(IsCls.QlmServerProperties.QlmName, name);
            arg.Push(IsCls.QlmServerProperties.QlmValue, value);
            arg.Push(IsCls.QlmServerProperties.QlmType, type);
            arg.AppendEndElement();
        }

        /// <summary>
        /// Declared non-nullable, but each getter returns null for an object made with the
        /// parameterless constructor and never assigned.
        /// </summary>
        public string Category { get => category; set => category = value; }
        public string Name { get => name; set => name = value; }
        public string Value { get => value; set => this.value = value; }
        public string Type { get => type; set => type = value; }


    } // class QlmServerProperty
} // namespace QlmServerUtils
