using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace QlmLicenseLib
{
    /// <summary>
    /// This class holds information about a product used by licenses.
    /// </summary>
    [Guid("AFAE6599-CC35-41B1-8B92-32B2ED222F10")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    [ProgId("Bratelor.QlmProductInfo")]
    public class QlmProductInfo : IQlmProductInfo
    {
        private string productName;
        /// <summary>
        /// Zero until assigned, because the default constructor sets nothing.
        /// </summary>
        private int productID;
        private int majorVersion;
        private int minorVersion;
        /// <summary>
        /// Defaults to DateTime.MinValue when never set.
        /// </summary>
        private DateTime releaseDate;
        private string features;
        private string latestVersion;
        private string latestVersionUrl;
        private string latestVersionNotes;
        private string productData;

        /// <summary>
        /// Leaves every field at its default: null strings, zero IDs and versions, and
        /// DateTime.MinValue for the release date.
        /// </summary>
        public QlmProductInfo()
        {
        }

        /// <summary>
        /// Sets only name, ID and version. The release date, features and latest-version details
        /// stay at their defaults.
        /// </summary>
        public QlmProductInfo(string productName, int productID, int majorVersion, int minorVersion)
        {
            this.productName = productName;
            this.productID = productID;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
        }

        /// <summary>
        /// The name of the product given by software publisher.
        /// </summary>
        public string ProductName
        {
            get
            {
                return productName;
            }
            set
            {
                productName = value;
            }
        }
        /// <summary>
        /// The unique identifier of the product given as a number by software publisher.
        /// </summary>
        public int ProductID
        {
            get
            {
                return productID;
            }
            set
            {
                productID = value;
            }
        }
        /// <summary>
        /// The major version of the product.
        /// </summary>
        public int MajorVersion
        {
            get
            {
                return majorVersion;
            }
            set
            {
                majorVersion = value;
            }
        }
        /// <summary>
        /// The minor version of the product.
        /// </summary>
        public int MinorVersion
        {
            get
            {
                return minorVersion;
            }
            set
            {
                minorVersion = value;
            }
        }
        /// <summary>
        /// Date of the product.
        /// </summary>
        public DateTime ReleaseDate
        {
            get
            {
                return releaseDate;
            }
            set
            {
                releaseDate = value;
            }
        }
        /// <summary>
        /// A comma separated list of features in the product.
        /// </summary>
        public string Features
        {
            get
            {
                return features;
            }
            set
            {
                features = value;
            }
        }

        /// <summary>
        /// A string representing the latest version of product.
        /// </summary>
        public string LatestVersion
        {
            get
            {
                return latestVersion;
            }
            set
            {
                latestVersion = value;
            }
        }

        /// <summary>
        /// A Url for the latest version of product.
        /// </summary>
        public string LatestVersionUrl
        {
            get
            {
                return latestVersionUrl;
            }
            set
            {
                latestVersionUrl = value;
            }
        }

        /// <summary>
        /// Notes about the latest version of product.
        /// </summary>
        public string LatestVersionNotes
        {
            get
            {
                return latestVersionNotes;
            }
            set
            {
                latestVersionNotes = value;
            }
        }

        /// <summary>
        /// Any additional data associated with the product.
        /// </summary>
        public string ProductData
        {
            get
            {
                return productData;
            }
            set
            {
                productData = value;
            }
        }
    }
}
