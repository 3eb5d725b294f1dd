/*
 * Holds one record with exactly the properties of LicenseKeys, with the same names, types and
 * order, as auto-properties without validation or behavior. Because the shapes match, values move
 * between the two classes one property at a time with no conversion. A property added to one class
 * does not appear in the other unless it is declared there too.
 */
using System;


namespace QLMPortal.API.Models
{
    public partial class LicenseKeysHistory
    {
        /// <summary>
        /// ID defaults to 0 on a new instance and gets no value from LicenseKeys unless code
        /// assigns it.
        /// </summary>
        public int ID { get; set; }

        public string ActivationKey { get; set; }

        public string ComputerKey { get; set; }

        public string ComputerID { get; set; }

        public Nullable<int> UserID { get; set; }

        public Nullable<int> ProductID { get; set; }

        public string MajorVersion { get; set; }

        public string MinorVersion { get; set; }

        public Nullable<System.DateTime> OrderDate { get; set; }

        public Nullable<System.DateTime> ActivationDate { get; set; }

        public Nullable<System.DateTime> LastAccessedDate { get; set; }

        public Nullable<System.DateTime> CreationDate { get; set; }

        public Nullable<int> ActivationCount { get; set; }

        public string OrderID { get; set; }

        public string Comment { get; set; }

        public Nullable<System.DateTime> MaintenanceRenewalDate { get; set; }

        /// <summary>
        /// Each Nullable&lt;bool&gt; here has three states (true, false and null), and the reader
        /// decides what null means.
        /// </summary>
        public Nullable<bool> MaintenancePlanNotification { get; set; }

        public Nullable<System.DateTime> SubscriptionExpiryDate { get; set; }

        public Nullable<bool> GenericLicense { get; set; }

        /// <summary>
        /// ReleaseCount and MaxReleaseCount are independent, so nothing here keeps the count at or
        /// below the maximum.
        /// </summary>
        public Nullable<int> ReleaseCount { get; set; }

        public Nullable<System.DateTime> ReleaseDate { get; set; }

        public Nullable<int> NumLicenses { get; set; }

        public Nullable<int> AvailableLicenses { get; set; }

        public string ComputerName { get; set; }

        public string ClientVersion { get; set; }

        public Nullable<bool> Disabled { get; set; }

        public string UserData1 { get; set; }

        public string AffiliateID { get; set; }

        public string ReceiptID { get; set; }

        public Nullable<int> OrderStatus { get; set; }

        public Nullable<int> FloatingSeats { get; set; }

        public string FloatingLicenseLocation { get; set; }

        /// <summary>
        /// Properties and Features accept null, empty or any text, since no format is parsed or
        /// enforced here.
        /// </summary>
        public string Properties { get; set; }

        public string IP_Address { get; set; }

        public string Features { get; set; }

        public Nullable<int> SubscriptionDuration { get; set; }

        public Nullable<long> LicenseModel { get; set; }

        public Nullable<int> ComputerType { get; set; }

        public string BundleID { get; set; }

        public string LegacyKey { get; set; }

        public Nullable<int> MaxReleaseCount { get; set; }

        public Nullable<int> MaxReleasePeriodInDays { get; set; }

        public Nullable<int> OrganizationID { get; set; }

        public Nullable<System.DateTime> OfflineExpiryDate { get; set; }

    }
}
