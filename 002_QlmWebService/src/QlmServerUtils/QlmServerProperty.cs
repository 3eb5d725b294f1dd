/*
 * Holds one server setting as four strings (category, name, value and type) and can write it as a
 * single XML element whose attributes carry those values. The parameterless constructor leaves all
 * four null until the properties set them.
 */
#region

using System;
using QlmLicenseLib;

#endregion

namespace QlmServerUtils
{
      public class QlmServerProperty
      {
            private const string MyName = "QlmServerProperty";

            private string categoryValue;
            private string name;
            private string value;
            private string type;

            public QlmServerProperty()
            {
            }

            public QlmServerProperty(string category, string name, string value, string type)
            {
                  categoryValue = category;
                  this.name = name;
                  this.value = value;
                  this.type = type;
            }

            /// <summary>
            /// The element and attribute names come from StringTable by numeric ID. Attributes are
            /// written in the order category, name, value, type, and EndFullElement must follow
            /// them to close the element that AddFullElement opened.
            /// </summary>
            public void GenerateXmlFragment(IsXmlArgument arg)
            {
                  arg.AddFullElement(StringTable.GetResourceString(81802));
                  arg.AddAttribute(StringTable.GetResourceString(81414), categoryValue);
                  arg.AddAttribute(StringTable.GetResourceString(81508), name);
                  arg.AddAttribute(StringTable.GetResourceString(81490), value);
                  arg.AddAttribute(StringTable.GetResourceString(81661), type);
                  arg.EndFullElement();
            }

            public string Category
            {
                  get { return categoryValue; }
                  set { categoryValue = value; }
            }

            public string Name
            {
                  get { return name; }
                  set { name = value; }
            }

            public string Value
            {
                  get { return this.value; }
                  set { this.value = value; }
            }

            public string Type
            {
                  get { return type; }
                  set { type = value; }
            }
      }
}
