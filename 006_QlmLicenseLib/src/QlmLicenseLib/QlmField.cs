using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace QlmLicenseLib
{
    /// <summary>
    /// This class encapsulates a field that is stored in the license.
    /// </summary>
    [Guid("F40096B9-4732-40E1-996F-7DA6F89B23B7")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    [ProgId("Bratelor.QlmField")]
    public class QlmField
    {
        private string name;
        private string dbtype;
        private string value;

        /// <summary>
        /// The name of the field.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// The type of the field as defined by the database.
        /// </summary>
        public string DbType
        {
            get
            {
                return this.dbtype;
            }

            set
            {
                this.dbtype = value;
            }
        }

        /// <summary>
        /// The value of the field.
        /// </summary>
        public string Value
        {
            get
            {
                return this.value;
            }

            set
            {
                this.value = value;
            }
        }

        public QlmField(string name, string dbtype, string value)
        {
            this.name = name;
            this.dbtype = dbtype;
            this.value = value;
        }

        /// <summary>
        /// Copies name, DbType and Value, so the copy describes the same field and holds the
        /// same data.
        /// </summary>
        public QlmField(QlmField fi)
        {
            this.name = fi.Name;
            this.dbtype = fi.DbType;
            this.value = fi.Value;
        }

        /// <summary>
        /// This function returns the name of the field that is used by the Graphical user interface to display information.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns the name, which can be null if it was never set.
            return this.name;
        }

    }
}
