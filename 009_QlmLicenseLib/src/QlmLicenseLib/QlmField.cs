/*
 * Holds a named value together with a database type string as a COM-visible object with a fixed
 * ProgId and GUID; beyond storage it offers only a copy constructor and a ToString that returns
 * the name.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace QlmLicenseLib
{
    [ProgIdAttribute(ProgId = "Bratelor.QlmField")]
    [GuidAttribute("F40096B9-4732-40E1-996F-7DA6F89B23B7")]
    [ComVisibleAttribute(true)]
    [ToolboxItem(false)]
    public class QlmField
    {
        // Fields

        private string name;
        private string dbtype;
        private string value;

        // Properties
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
                
        public string DbType
        {
            get { return dbtype; }
            set { dbtype = value; }
        }

        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        // Constructors

        public QlmField(string name, string dbtype, string value)
        {
            // Values are stored exactly as given, and null is accepted for each.
            this.name = name;
            this.dbtype = dbtype;
            this.value = value;
        }

        /// <summary>
        /// The copy takes the name, database type and value; a null source throws.
        /// </summary>
        public QlmField(QlmField fi)
        {
            name = fi.Name;
            dbtype = fi.DbType;
            value = fi.Value;
        }

        // Methods

        public override string ToString()
        {
            // Null when the field was constructed with a null name.
            return name;
        }
    }
}
