/*
 * Holds one named field as three strings, a name, a database type and a value, and exposes it to
 * COM. Properties read and write the backing fields without checks, and a second constructor
 * copies an existing instance.
 */
using System;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    [ComVisible(true),
    ProgId("Bratelor.QlmField"),
    Guid("F40096B9-4732-40E1-996F-7DA6F89B23B7"),
    System.ComponentModel.ToolboxItem(false)]
    public class QlmField
    {
        private string _name;
        private string _dbtype;
        private string _value;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string DbType
        {
            get { return _dbtype; }
            set { _dbtype = value; }
        }

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public QlmField(string name, string dbtype, string value)
        {
            this._name = name;
            this._dbtype = dbtype;
            this._value = value;
        }

        /// <summary>
        /// Copies Name, DbType and Value from fi.
        /// </summary>
        public QlmField(QlmField fi)
        {
            // Throws NullReferenceException if fi is null; later property changes on either
            // instance do not affect the other.
            this._name = fi.Name;
            this._dbtype = fi.DbType;
            this._value = fi.Value;
        }

        public override string ToString()
        {
            // A null name makes this return null.
            return this._name;
        }

    }
}
