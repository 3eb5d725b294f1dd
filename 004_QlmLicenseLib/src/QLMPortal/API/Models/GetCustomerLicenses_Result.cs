/*
 * Holds one flat record that joins a license's key, activation, release, subscription and feature
 * fields with its product, vendor, order, organization, affiliate and customer contact details.
 * The class has only auto-properties and no logic, so nothing checks that the fields agree with
 * one another.
 */
using System;

namespace QLMPortal.API.Models
{
    public class GetCustomerLicenses_Result
    {
        /// <summary>
        /// This is a plain int, so an unset instance reads 0 rather than null, unlike the nullable
        /// IDs further down.
        /// </summary>
        public int LicenseID { get; set; }
        public string ActivationKey { get; set; }
        public string ComputerKey { get; set; }
        public string ComputerID { get; set; }
        /// <summary>
        /// The nullable value types here and below let a missing date, count or flag stay null
        /// instead of taking the type's default value.
        /// </summary>
        public int? UserID { get; set; }
        public string ProductName { get; set; }
        public string VendorName { get; set; }
        public string VendorID { get; set; }
        public string MajorVersion { get; set; }
        public string MinorVersion { get; set; }
        public string OrderID { get; set; }
        public DateTime? OrderDate { get; set; }
        public string OrderStatus { get; set; }
        public DateTime? ActivationDate { get; set; }
        public DateTime? LastAccessedDate { get; set; }
        public DateTime? CreationDate { get; set; }
        /// <summary>
        /// This is independent of ReleaseCount and MaxReleaseCount; the class stores the numbers as
        /// given without comparing them.
        /// </summary>
        public int? ActivationCount { get; set; }
        public string Comment { get; set; }
        public DateTime? MaintenanceRenewalDate { get; set; }
        public bool? MaintenancePlanNotification { get; set; }
        public bool? GenericLicense { get; set; }
        public int? ReleaseCount { get; set; }
        public DateTime? ReleaseDate { get; set; }
        /// <summary>
        /// NumLicenses and AvailableLicenses are set separately; nothing keeps AvailableLicenses at
        /// or below NumLicenses.
        /// </summary>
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
        /// <summary>
        /// Properties, Features and EnabledFeatures are free strings; any format inside them is up
        /// to whoever reads or writes them.
        /// </summary>
        public string Properties { get; set; }
        /// <summary>
        /// IP_Address and IPAddress are two separate properties, so setting one leaves the other
        /// unchanged.
        /// </summary>
        public string IP_Address { get; set; }
        public string Features { get; set; }
        public string BundleID { get; set; }
        public string LegacyKey { get; set; }
        public int? MaxReleaseCount { get; set; }
        public int? MaxReleasePeriodInDays { get; set; }
        /// <summary>
        /// OrganizationID is int? while CustomerOrganizationID is long?, so a value held in the
        /// second may not fit the first.
        /// </summary>
        public int? OrganizationID { get; set; }
        public DateTime? OfflineExpiryDate { get; set; }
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
        public string LoginName { get; set; }
        public int? ProductID { get; set; }
        public string ComputerType { get; set; }
        public string EnabledFeatures { get; set; }
    }
}
