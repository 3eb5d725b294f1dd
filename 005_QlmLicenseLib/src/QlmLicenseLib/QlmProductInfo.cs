using System;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

using System.ComponentModel; //needed for ToolboxItem

namespace QlmLicenseLib
{
    /// <summary>
    /// Represent QLM product info. This class is normally not intialized manually, rather it is
    /// intialized by the class QlmApp method GetCustomerProducts.
    /// </summary>
    [ProgId("Bratelor.QlmProductInfo")]
    [Guid("AFAE6599-CC35-41B1-8B92-32B2ED222F10")] //this id must be unique
    [ComVisible(true)]
    [ToolboxItem(false)] //avoid showing class on ActiveX
    public class QlmProductInfo : IQlmProductInfo
    {
        /// <summary>
        /// The fields stay null or zero until set, because nothing here validates or defaults them.
        /// Callers should expect a null name, features or latest-version string on an instance that
        /// was filled only in part.
        /// </summary>
        private string productName;
        private int productID;
        private int majorVersion;
        private int minorVersion;
        /// <summary>
        /// An unset release date stays at DateTime.MinValue, so readers cannot tell a missing date
        /// apart from a real date.
        /// </summary>
        private DateTime releaseDate;
        /// <summary>
        /// Features is kept as one opaque string, and this class does not parse or split it.
        /// </summary>
        private string features;

        /// <summary>
        /// The three latest-version values are filled only when that option is on. Otherwise they
        /// stay null.
        /// </summary>
        private string latestVersion;
        private string latestVersionUrl;
        private string latestVersionNotes;
        /// <summary>
        /// Custom product data is kept as given, and its format is up to whoever set it.
        /// </summary>
        private string productData;

        /// <summary>
        /// Create a new instance of the propduct info class.
        /// </summary>
        public QlmProductInfo() { }

        /// <summary>
        /// Create a new instance of the product info class.
        /// </summary>
        /// <param name="productName">Product name</param>
        /// <param name="productID">Product id</param>
        /// <param name="majorVersion">Product major version</param>
        /// <param name="minorVersion">Product minor version</param>
        public QlmProductInfo(string productName, int productID, int majorVersion, int minorVersion)
        {
            // This constructor sets only the identity and version. The release date stays at
            // DateTime.MinValue, and features, latest-version details and product data stay null.
            // A COM client creating the class by ProgId gets the empty constructor instead and
            // must set every property.
            this.productName = productName;
            this.productID = productID;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
        }

        /// <summary>
        /// Returns or sets the product name. Corresponds to the $PRODUCT_NAME wizard variable.
        /// </summary>
        public string ProductName { get { return productName; } set { productName = value; } }

        /// <summary>
        /// Returns or sets the product id. Corresponds to the $PRODUCT_ID wizard variable
        /// </summary>
        public int ProductID { get { return productID; } set { productID = value; } }

        /// <summary>
        /// Returns or sets the product's major version number. Corresponds to the $PRODUCT_MAJOR_VERSION variable.
        /// </summary>
        public int MajorVersion { get { return majorVersion; } set { majorVersion = value; } }

        /// <summary>
        /// Returns or sets the product's minor version number. Corresponds to the $PRODUCT_MINOR_VERSION variable.
        /// </summary>
        public int MinorVersion { get { return minorVersion; } set { minorVersion = value; } }

        /// <summary>
        /// Returns or sets the product's release date. Corresponds to the $PRODUCT_RELEASE_DATE variable.
        /// </summary>
        public DateTime ReleaseDate { get { return releaseDate; } set { releaseDate = value; } }

        /// <summary>
        /// Returns or sets the product features. A string containing a list of features
        /// that were enabled for this product. Corresponds to the PRODUCT_FEATURES variable.
        /// </summary>
        public string Features { get { return features; } set { features = value; } }

        /// <summary>
        /// Gets or sets the product's latest version - Available if corresponding option
        /// was enabled in the QLM Manager.
        /// </summary>
        public string LatestVersion { get { return latestVersion; } set { latestVersion = value; } }

        /// <summary>
        /// Gets or sets the product's latest version URL - Available if corresponding option
        /// was enabled in the QLM Manager.
        /// </summary>
        public string LatestVersionUrl { get { return latestVersionUrl; } set { latestVersionUrl = value; } }

        /// <summary>
        /// Gets or sets the product's latest version notes - Available if corresponding option
        /// was enabled in the QLM Manager.
        /// </summary>
        public string LatestVersionNotes { get { return latestVersionNotes; } set { latestVersionNotes = value; } }

        /// <summary>
        /// Gets or sets the product's user defined data.
        /// </summary>
        public string ProductData { get { return productData; } set { productData = value; } }
    }
}
