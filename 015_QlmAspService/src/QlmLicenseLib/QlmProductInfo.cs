/*
 * Carries a product's name and ID, its version and release details, its update information and
 * free-form data, as a COM-visible IQlmProductInfo; every property just reads or writes its own
 * field with no checks or conversions.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    [ProgId("Bratelor.QlmProductInfo")]
    [Guid("AFAE6599-CC35-41B1-8B92-32B2ED222F10")]
    [ComVisible(true)]
    [System.ComponentModel.ToolboxItem(false)]
    public class QlmProductInfo : IQlmProductInfo
    {
        private string productName;
        private int productID;
        private int majorVersion;
        private int minorVersion;
        private DateTime releaseDate;
        private string features;
        private string latestVersion;
        private string latestVersionUrl;
        private string latestVersionNotes;
        private string productData;

        /// <summary>
        /// Leaves the strings null, the numbers 0 and ReleaseDate at default(DateTime), which is
        /// DateTime.MinValue; COM creation through the ProgId needs a public parameterless
        /// constructor.
        /// </summary>
        public QlmProductInfo()
        {
        }

        /// <summary>
        /// Sets only the name, ID and both version numbers; the release date, features,
        /// latest-version fields and product data keep their defaults until assigned.
        /// </summary>
        public QlmProductInfo(string productName, int productID, int majorVersion, int minorVersion)
        {
            this.productName = productName;
            this.productID = productID;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
        }

        public string ProductName { get => productName; set => productName = value; }
        public int ProductID { get => productID; set => productID = value; }
        public int MajorVersion { get => majorVersion; set => majorVersion = value; }
        public int MinorVersion { get => minorVersion; set => minorVersion = value; }
        public DateTime ReleaseDate { get => releaseDate; set => releaseDate = value; }
        public string Features { get => features; set => features = value; }
        public string LatestVersion { get => latestVersion; set => latestVersion = value; }
        public string LatestVersionUrl { get => latestVersionUrl; set => latestVersionUrl = value; }
        public string LatestVersionNotes { get => latestVersionNotes; set => latestVersionNotes = value; }
        public string ProductData { get => productData; set => productData = value; }
    }
}
