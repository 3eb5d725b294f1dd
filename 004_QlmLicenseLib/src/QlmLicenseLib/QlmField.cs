/*
 * Holds one named field as three strings (name, database type and value) and exposes it to COM
 * under a fixed GUID and ProgID. The properties read and write the private fields directly with no
 * checks, so null or empty strings are kept as given.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.ComponentModel;

namespace QlmLicenseLib
{
    [Guid("F40096B9-4732-40E1-996F-7DA6F89B23B7")]
    [ProgId("Bratelor.QlmField")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public class QlmField
    {
        public String Name
        {
            get { return name; }
            set { name = value; }
        }

        public String DbType
        {
            get { return dbType; }
            set { dbType = value; }
        }

        public String Value
        {
            get { return qlmValue; }
            set { qlmValue = value; }
        }

        public QlmField(String name, String dbtype, String value)
        {
            this.name = name;
            this.dbType = dbtype;
            this.qlmValue = value;
        }

        /// <summary>
        /// Copies Name, DbType and Value. A null fi throws NullReferenceException.
        /// </summary>
        public QlmField(QlmField fi)
        {
            this.name = fi.Name;
            this.dbType = fi.DbType;
            this.qlmValue = fi.Value;
        }

        /// <summary>
        /// Returns only the name, so a list or combo box showing fields displays their names; a
        /// null name yields null.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        private string name;
        private string dbType;
        private string qlmValue;
    }
}
