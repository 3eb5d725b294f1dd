/*
 * Holds one license key record as a flat set of get/set auto-properties with no logic of their
 * own. Callers read and write values straight through these properties. The class is partial, so
 * other parts of it may add members. LicenseKeysHistory declares the same properties with the same
 * names and types, so a record can be copied between the two classes property by property.
 */
using System;


namespace QLMPortal.API.Models
{
    public partial class LicenseKeys
    {
        /// <summary>
        /// ID is a plain int, so a new instance holds 0 until a value is assigned.
        /// </summary>
        public int ID { get; set; }

        public string ActivationKey { get; set; }

        public string ComputerKey { get; set; }

        public string ComputerID { get; set; }

        /// <summary>
        /// Nullable&lt;int&gt; lets UserID be null, which is distinct from 0. Readers should check
        /// HasValue first, because reading Value on null throws.
        /// </summary>
        public Nullable<int> UserID { get; set; }

        public Nullable<int> ProductID { get; set; }

        public string MajorVersion { get; set; }

        public string MinorVersion { get; set; }

        /// <summary>
        /// No DateTimeKind is set or checked here, so each date is kept exactly as assigned.
        /// </summary>
        public Nullable<System.DateTime> OrderDate { get; set; }

        public Nullable<System.DateTime> ActivationDate { get; set; }

        public Nullable<System.DateTime> LastAccessedDate { get; set; }

        public Nullable<System.DateTime> CreationDate { get; set; }

        public Nullable<int> ActivationCount { get; set; }

        public string OrderID { get; set; }

        public string Comment { get; set; }

        public Nullable<System.DateTime> MaintenanceRenewalDate { get; set; }

        public Nullable<bool> MaintenancePlanNotification { get; set; }

        public Nullable<System.DateTime> SubscriptionExpiryDate { get; set; }

        public Nullable<bool> GenericLicense { get; set; }

        public Nullable<int> ReleaseCount { get; set; }

        public Nullable<System.DateTime> ReleaseDate { get; set; }

        public Nullable<int> NumLicenses { get; set; }

        /// <summary>
        /// NumLicenses and AvailableLicenses are set independently, and nothing here keeps one
        /// within the other.
        /// </summary>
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

        public string Properties { get; set; }

        public string IP_Address { get; set; }

        public string Features { get; set; }

        public Nullable<int> SubscriptionDuration { get; set; }

        /// <summary>
        /// LicenseModel uses the same underlying long type as LicenseModels.LicenseModelID.
        /// </summary>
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
