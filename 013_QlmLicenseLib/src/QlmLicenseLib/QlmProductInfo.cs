/*
 * Carries the description of one product for COM clients: name, numeric ID, major and minor
 * version, release date, and free-form strings for features, latest-version details and extra
 * product data. Every property is a plain get/set over its own field, with no validation or
 * formatting, so callers decide what the strings contain.
 */
using System;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    [ComVisible(true),
    ProgId("Bratelor.QlmProductInfo"),
    Guid("AFAE6599-CC35-41B1-8B92-32B2ED222F10"),
    System.ComponentModel.ToolboxItem(false)]
    public class QlmProductInfo : IQlmProductInfo
    {
        private string _name;
        private int _id;
        private int _major;
        private int _minor;
        private DateTime _releaseDate;
        private string _features;
        private string _latestversion;
        private string _latestversionurl;
        private string _latestversionnotes;
        private string _productdata;

        /// <summary>
        /// COM activation by ProgId uses this public parameterless constructor; every field keeps
        /// its default, so strings are null, numbers 0 and ReleaseDate is DateTime.MinValue.
        /// </summary>
        public QlmProductInfo()
        {
        }

        /// <summary>
        /// Sets only the four identifying fields; ReleaseDate and the string properties stay at
        /// their defaults until assigned.
        /// </summary>
        public QlmProductInfo(string productName, int productID, int majorVersion, int minorVersion)
        {
            _name = productName;
            _id = productID;
            _major = majorVersion;
            _minor = minorVersion;
        }

        public string ProductName
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// No range checks: negative or zero IDs and versions are stored as given.
        /// </summary>
        public int ProductID
        {
            get { return _id; }
            set { _id = value; }
        }

        public int MajorVersion
        {
            get { return _major; }
            set { _major = value; }
        }

        public int MinorVersion
        {
            get { return _minor; }
            set { _minor = value; }
        }

        public DateTime ReleaseDate
        {
            get { return _releaseDate; }
            set { _releaseDate = value; }
        }

        public string Features
        {
            set { _features = value; }
            get { return _features; }
        }

        public string LatestVersion
        {
            set { _latestversion = value; }
            get { return _latestversion; }
        }

        public string LatestVersionUrl
        {
            set { _latestversionurl = value; }
            get { return _latestversionurl; }
        }

        public string LatestVersionNotes
        {
            set { _latestversionnotes = value; }
            get { return _latestversionnotes; }
        }

        public string ProductData
        {
            set { _productdata = value; }
            get { return _productdata; }
        }

    }
}
