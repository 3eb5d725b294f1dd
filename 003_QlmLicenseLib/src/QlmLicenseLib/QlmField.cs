/*
 * Holds one field as three mutable strings (name, type and value) and exposes it to COM. The copy
 * constructor builds an independent instance, and ToString returns only the name.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;


namespace QlmLicenseLib
{
    /// <summary>
    /// The fixed class id and prog id give COM callers a stable identity for this class, and
    /// ToolboxItem(false) keeps it out of the designer toolbox.
    /// </summary>
    [Guid("F40096B9-4732-40E1-996F-7DA6F89B23B7")]
    [ProgId("Bratelor.QlmField")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public class QlmField
    {
        #region Variables

        private string _name;
        private string _dbType;
        private string _value;

        #endregion

        #region Constructor, Destructor

        /// <summary>
        /// No argument is checked, so any of the three may be null.
        /// </summary>
        public QlmField(string name, string dbtype, string value)
        {
            _name = name;
            _dbType = dbtype;
            _value = value;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="fi"></param>
        public QlmField(QlmField fi)
        {
            // A null fi throws NullReferenceException here.
            _name = fi.Name;
            _dbType = fi.DbType;
            _value = fi.Value;
        }

        #endregion

        #region Properties

        public string Name
        {
            set { _name = value; }
            get { return _name; }
        }

        public string DbType
        {
            set { _dbType = value; }
            get { return _dbType; }
        }

        public string Value
        {
            set { _value = value; }
            get { return _value; }
        }

        #endregion

        #region Override functions

        /// <summary>
        /// Convert to a string representation (for debugging purpose)
        /// </summary>
        /// <returns>String</returns>
        public override string ToString()
        {
            string text;

            // Two fields that share a name but differ in type or value print the same, and a null
            // name gives null.
            text = _name;

            return text;
        }


        #endregion

    }
}
