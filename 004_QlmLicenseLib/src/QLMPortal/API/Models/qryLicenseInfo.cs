/*
 * Holds one flat record that joins license, product, order, organization, customer and computer
 * details, with no logic beyond auto-implemented getters and setters. Callers fill and read the
 * public properties directly, and nothing here validates them or sets defaults beyond what C#
 * provides. Most value-type members are nullable, so null can mark a missing value, while
 * LicenseID reads 0 when it was never set. The System import supplies DateTime for the date
 * fields.
 */
using System;

namespace QLMPortal.API.Models
{
    public class qryLicenseInfo
    {
        /// <summary>
        /// LicenseID is the only non-nullable value here, so an unset one reads 0 and cannot be
        /// told apart from a stored 0.
        /// </summary>
        public int LicenseID { get; set; }
        public string ActivationKey { get; set; }
        public string ComputerKey { get; set; }
        public string ComputerID { get; set; }
        public int? UserID { get; set; }
        public string ProductName { get; set; }
        public string VendorName { get; set; }
        public string VendorID { get; set; }
        /// <summary>
        /// Versions are strings, so an ordinal comparison is textual: "10" sorts before "9" unless
        /// callers parse the values first.
        /// </summary>
        public string MajorVersion { get; set; }
        public string MinorVersion { get; set; }
        public string OrderID { get; set; }
        public DateTime? OrderDate { get; set; }
        public string OrderStatus { get; set; }
        public DateTime? ActivationDate { get; set; }
        public DateTime? LastAccessedDate { get; set; }
        public DateTime? CreationDate { get; set; }
        public int? ActivationCount { get; set; }
        public string Comment { get; set; }
        public DateTime? MaintenanceRenewalDate { get; set; }
        /// <summary>
        /// Nullable bools like this one have three states, so false and null are separate answers.
        /// </summary>
        public bool? MaintenancePlanNotification { get; set; }
        public bool? GenericLicense { get; set; }
        public int? ReleaseCount { get; set; }
        public DateTime? ReleaseDate { get; set; }
        public int? NumLicenses { get; set; }
        public int? AvailableLicenses { get; set; }
        public string ComputerName { get; set; }
        public string ClientVersion { get; set; }
        public bool? Disabled { get; set; }
        public string UserData1 { get; set; }
        public DateTime? SubscriptionExpiryDate { get; set; }
        public int? SubscriptionDuration { get; set; }
        public int? FloatingSeats { get; set; }
        public string FloatingLicenseLocation { get; set; }
        public string ReceiptID { get; set; }
        public string Properties { get; set; }
        /// <summary>
        /// IP_Address and IPAddress further down are two independent properties, and assigning one
        /// leaves the other unchanged.
        /// </summary>
        public string IP_Address { get; set; }
        public string Features { get; set; }
        public string BundleID { get; set; }
        public string LegacyKey { get; set; }
        public int? MaxReleaseCount { get; set; }
        public int? MaxReleasePeriodInDays { get; set; }
        /// <summary>
        /// OrganizationID is int? here while CustomerOrganizationID is long?, so comparing the two
        /// converts the int value to long.
        /// </summary>
        public int? OrganizationID { get; set; }
        public string OrganizationName { get; set; }
        public string OrganizationNotes { get; set; }
        public string LicenseModel { get; set; }
        public string AffiliateName { get; set; }
        public string AffiliateID { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string Mobile { get; set; }
        public long? CustomerOrganizationID { get; set; }
        public string CustomerOrganizationName { get; set; }
        public string CustomerOrganizationNotes { get; set; }
        public string Company { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
        public bool? IncludeInMailList { get; set; }
        public string Notes { get; set; }
        public int? CustomerID { get; set; }
        public string CreatedByAffiliate { get; set; }
        public string IPAddress { get; set; }
        public bool? PrivacyConsent { get; set; }
        public int? ProductID { get; set; }
        public string ComputerType { get; set; }
        /// <summary>
        /// Like the other DateTime? fields, this one carries whatever DateTimeKind the setter
        /// supplies, since nothing here converts it.
        /// </summary>
        public DateTime? OfflineExpiryDate { get; set; }
        public string LoginName { get; set; }
    }
}
