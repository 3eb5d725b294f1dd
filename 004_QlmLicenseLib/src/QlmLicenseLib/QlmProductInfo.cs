using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace QlmLicenseLib
{
    /// <summary>
    /// QlmProductInfo
    /// </summary>
    [Guid("AFAE6599-CC35-41B1-8B92-32B2ED222F10")]
    [ProgId("Bratelor.QlmProductInfo")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public class QlmProductInfo : IQlmProductInfo
    {
        /// <summary>
        /// COM activation through the ProgId needs this public parameterless constructor.
        /// </summary>
        public QlmProductInfo()
        {
        }

        /// <summary>
        /// Only these four values are set. The string properties stay null and ReleaseDate stays
        /// DateTime.MinValue.
        /// </summary>
        public QlmProductInfo(String productName, Int32 productID, Int32 majorVersion, Int32 minorVersion)
        {
            ProductName = productName;
            ProductID = productID;
            MajorVersion = majorVersion;
            MinorVersion = minorVersion;
        }

        /// <summary>
        /// Gets or sets the product name.
        /// </summary>
        public String ProductName
        {
            // None of these properties validate or convert, so any value, including null, is
            // stored and returned unchanged.
            get { return productName; }
            set { productName = value; }
        }

        /// <summary>
        /// Gets or sets the product ID.
        /// </summary>
        public Int32 ProductID
        {
            get { return productID; }
            set { productID = value; }
        }

        /// <summary>
        /// Gets or sets the major version.
        /// </summary>
        public Int32 MajorVersion
        {
            get { return majorVersion; }
            set { majorVersion = value; }
        }

        /// <summary>
        /// Gets or sets the minor version.
        /// </summary>
        public Int32 MinorVersion
        {
            get { return minorVersion; }
            set { minorVersion = value; }
        }

        /// <summary>
        /// Gets or sets the Release Date.
        /// </summary>
        public DateTime ReleaseDate
        {
            // Returns DateTime.MinValue when never assigned, because that is the default of a
            // DateTime field.
            get { return releaseDate; }
            set { releaseDate = value; }
        }

        /// <summary>
        /// Gets or sets the Features.
        /// </summary>
        public String Features
        {
            get { return features; }
            set { features = value; }
        }

        /// <summary>
        /// Gets or sets the latest version.
        /// </summary>
        public String LatestVersion
        {
            get { return latestVersion; }
            set { latestVersion = value; }
        }

        /// <summary>
        /// Gets or sets the URL of the latest version.
        /// </summary>
        public String LatestVersionUrl
        {
            get { return latestVersionUrl; }
            set { latestVersionUrl = value; }
        }

        /// <summary>
        /// Gets or sets the notes of the latest version.
        /// </summary>
        public String LatestVersionNotes
        {
            get { return latestVersionNotes; }
            set { latestVersionNotes = value; }
        }

        /// <summary>
        /// Gets or sets the product data.
        /// </summary>
        public String ProductData
        {
            get { return productData; }
            set { productData = value; }
        }

        private String productName;
        private Int32 productID;
        private Int32 majorVersion;
        private Int32 minorVersion;
        private DateTime releaseDate;
        private String features;
        private String latestVersion;
        private String latestVersionUrl;
        private String latestVersionNotes;
        private String productData;
    }
}
