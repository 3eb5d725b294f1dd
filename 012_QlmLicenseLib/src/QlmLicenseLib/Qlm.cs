/*
 * Two COM-visible data classes hold licensing product details and named, typed field values; each
 * only stores and returns what callers assign, with no validation or conversion. QlmProductInfo
 * carries a product's name, numeric ID, version, release date, feature string, latest-version
 * details and free-form data, exposed through the IQlmProductInfo interface. QlmField pairs a name
 * with a database type label and a value, all kept as strings, and can be copied from another
 * instance.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    /// <summary>
    /// COM clients create this class by its ProgId and identify it by the fixed Guid, so changing
    /// either breaks existing registrations.
    /// </summary>
    [ProgId("Bratelor.QlmProductInfo")]
    [Guid("AFAE6599-CC35-41B1-8B92-32B2ED222F10")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public class QlmProductInfo : IQlmProductInfo
    {
        private string _productName;
        private int _productID;
        private int _majorVersion;
        private int _minorVersion;
        private DateTime _releaseDate;
        private string _features;
        private string _latestVersionNum;
        private string _latestVersionUrl;
        private string _latestVersionNotes;
        private string _productData;

        /// <summary>
        /// Leaves every field at its default: strings null, numbers zero and ReleaseDate at
        /// DateTime.MinValue until a setter runs.
        /// </summary>
        public QlmProductInfo()
        {
        }

        /// <summary>
        /// Sets only name, ID and version; release date, features, latest-version details and
        /// product data stay at their defaults.
        /// </summary>
        public QlmProductInfo(string productName, int productID, int majorVersion, int minorVersion)
        {
            _productName = productName;
            _productID = productID;
            _majorVersion = majorVersion;
            _minorVersion = minorVersion;
        }

        public string ProductName
        {
            get { return _productName; }
            set { _productName = value; }
        }
        public int ProductID
        {
            get { return _productID; }
            set { _productID = value; }
        }
        public int MajorVersion
        {
            get { return _majorVersion; }
            set { _majorVersion = value; }
        }

        public int MinorVersion
        {
            get { return _minorVersion; }
            set { _minorVersion = value; }
        }

        public DateTime ReleaseDate
        {
            get { return _releaseDate; }
            set { _releaseDate = value; }
        }
        public string Features
        {
            get { return _features; }
            set { _features = value; }
        }
        /// <summary>
        /// Reads and writes _latestVersionNum, so the property name and the backing field name
        /// differ.
        /// </summary>
        public string LatestVersion
        {
            get { return _latestVersionNum; }
            set { _latestVersionNum = value; }
        }

        public string LatestVersionUrl
        {
            get { return _latestVersionUrl; }
            set { _latestVersionUrl = value; }
        }

        public string LatestVersionNotes
        {
            get { return _latestVersionNotes; }
            set { _latestVersionNotes = value; }
        }
        public string ProductData
        {
            get { return _productData; }
            set { _productData = value; }
        }
    }

    [ProgId("Bratelor.QlmField")]
    [Guid("F40096B9-4732-40E1-996F-7DA6F89B23B7")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public class QlmField
    {
        private string _name;
        private string _dbType;
        private string _value;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string DbType
        {
            get { return _dbType; }
            set { _dbType = value; }
        }

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public QlmField(string name, string dbtype, string value)
        {
            _name = name;
            _dbType = dbtype;
            _value = value;
        }

        /// <summary>
        /// Copies the three string references; strings are immutable, so the copy shares no
        /// changeable state, and a null argument throws NullReferenceException.
        /// </summary>
        public QlmField(QlmField fi)
        {
            _name = fi.Name;
            _dbType = fi.DbType;
            _value = fi.Value;
        }

        /// <summary>
        /// Returns only the name, so a list showing a field named "Email" displays just "Email",
        /// without its type or value.
        /// </summary>
        public override string ToString()
        {
            return _name;
        }
    }
}
