/*
 * Holds a product's identity (name, ID, major and minor version) and its update details as plain
 * fields behind read/write properties that implement IQlmProductInfo, and is exposed to COM
 * clients by ProgId and Guid. Values pass straight through with no validation or derived state, so
 * an instance carries only what a caller assigns.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    // QlmProductInfo is a ComVisible class that exposes all public properties and methods
    // to COM clients.
    [ProgId("Bratelor.QlmProductInfo")]
    [Guid("AFAE6599-CC35-41B1-8B92-32B2ED222F10")]
    [ComVisible(true)]
    [ToolboxItem(false),]
    public class QlmProductInfo : IQlmProductInfo
    {
        //general properties
        private string productName;
        private int productID;
        private int majorVersion;
        private int minorVersion;
        
        //update properties
        private DateTime releaseDate;
        private string features;
        private string latestVersion;
        private string latestVersionUrl;
        private string latestVersionNotes;
        
        private string productData;

        /// <summary>
        /// A public parameterless constructor is what lets COM clients create this class through
        /// its ProgId; every field starts at its type's default.
        /// </summary>
        public QlmProductInfo()
        {
        }

        /// <summary>
        /// Sets only the four identity fields; release date, features, latest-version details and
        /// product data keep their defaults until assigned through the properties.
        /// </summary>
        public QlmProductInfo(string productName, int productID
                            , int majorVersion, int minorVersion)
        {
            this.productName = productName;
            this.productID = productID;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
        }

        #region interface implementation
        /// <summary>
        /// Each property reads and writes its backing field directly, so null, empty or negative
        /// values are stored exactly as given.
        /// </summary>
        public string ProductName
        {
            get { return productName; }
            set { productName = value; }
        }
        public int ProductID
        {
            get { return productID; }
            set { productID = value; }
        }
        public int MajorVersion
        {
            get { return majorVersion; }
            set { majorVersion = value; }
        }
        public int MinorVersion
        {
            get { return minorVersion; }
            set { minorVersion = value; }
        }
        public DateTime ReleaseDate
        {
            get { return releaseDate; }
            set { releaseDate = value; }
        }
        public string Features
        {
            get { return features; }
            set { features = value; }
        }
        public string LatestVersion
        {
            get { return latestVersion; }
            set { latestVersion = value; }
        }
        public string LatestVersionUrl
        {
            get { return latestVersionUrl; }
            set { latestVersionUrl = value; }
        }
        public string LatestVersionNotes
        {
            get { return latestVersionNotes; }
            set { latestVersionNotes = value; }
        }
        public string ProductData
        {
            get { return productData; }
            set { productData = value; }
        }
    #endregion
    }
}
