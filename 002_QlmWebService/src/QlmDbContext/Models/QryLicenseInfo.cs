namespace QlmDbContext.Models
{
    /// <summary>
    /// License view
    /// </summary>
    public class QryLicenseInfo
    {
        /// <summary>
        /// Gets or sets the value of LicenseId
        /// </summary>
        public int LicenseId { get; set; }

        /// <summary>
        /// Activation key for the license
        /// </summary>
        public string ActivationKey { get; set; }

        /// <summary>
        /// Shares its shape with QryLicenseHistoryInfo. A column added to one view class needs the
        /// same change in the other.
        /// </summary>
        public string ComputerKey { get; set; }

        /// <summary>
        /// Computer ID
        /// </summary>
        public string ComputerId { get; set; }

        public int? UserId { get; set; }

        /// <summary>
        /// Product name
        /// </summary>
        public string ProductName { get; set; }

        public string VendorName { get; set; }

        /// <summary>
        /// Gets or sets the value of VendorId
        /// </summary>
        public string VendorId { get; set; }

        /// <summary>
        /// Gets or sets the MajorVersion associated with this license
        /// </summary>
        public string MajorVersion { get; set; }

        /// <summary>
        /// Gets or sets the MinorVersion associated with this license
        /// </summary>
        public string MinorVersion { get; set; }

        /// <summary>
        /// Gets or sets the value of OrderId
        /// </summary>
        public string OrderId { get; set; }

        public System.DateTime? OrderDate { get; set; }

        public string OrderStatus { get; set; }

        /// <summary>
        /// Gets or sets the value of ActivationDate
        /// </summary>
        public System.DateTime? ActivationDate { get; set; }

        /// <summary>
        /// Gets or sets the value of LastAccessedDate
        /// </summary>
        public System.DateTime? LastAccessedDate { get; set; }

        public System.DateTime? CreationDate { get; set; }

        /// <summary>
        /// Number of times this activation key was activated
        /// </summary>
        public int? ActivationCount { get; set; }

        /// <summary>
        /// Comment
        /// </summary>
        public string Comment { get; set; }

        public System.DateTime? MaintenanceRenewalDate { get; set; }

        public bool? MaintenancePlanNotification { get; set; }

        public bool? GenericLicense { get; set; }

        public int? ReleaseCount { get; set; }

        /// <summary>
        /// Gets or sets the value of ReleaseDate
        /// </summary>
        public System.DateTime? ReleaseDate { get; set; }

        public int? NumLicenses { get; set; }

        public int? AvailableLicenses { get; set; }

        public string ComputerName { get; set; }

        public string ClientVersion { get; set; }

        public bool? Disabled { get; set; }

        public string UserData1 { get; set; }

        /// <summary>
        /// Gets or sets the value of SubscriptionExpiryDate
        /// </summary>
        public System.DateTime? SubscriptionExpiryDate { get; set; }

        public int? SubscriptionDuration { get; set; }

        public int? FloatingSeats { get; set; }

        public string FloatingLicenseLocation { get; set; }

        /// <summary>
        /// Gets or sets the value of ReceiptId
        /// </summary>
        public string ReceiptId { get; set; }

        public string Properties { get; set; }

        public string IpAddress { get; set; }

        public string Features { get; set; }

        public string BundleId { get; set; }

        public string LegacyKey { get; set; }

        public int? MaxReleaseCount { get; set; }

        public int? MaxReleasePeriodInDays { get; set; }

        public int? OrganizationId { get; set; }

        public System.DateTime? OfflineExpiryDate { get; set; }

        public string OrganizationName { get; set; }

        public string OrganizationNotes { get; set; }

        public string LicenseModel { get; set; }

        public string AffiliateName { get; set; }

        public string AffiliateId { get; set; }

        public string FullName { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        public string Fax { get; set; }

        public string Mobile { get; set; }

        public long? CustomerOrganizationId { get; set; }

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

        public int? CustomerId { get; set; }

        public string CreatedByAffiliate { get; set; }

        public string Ipaddress1 { get; set; }

        /// <summary>
        /// Gets/Sets the PrivacyConsent for PII data
        /// </summary>
        public bool? PrivacyConsent { get; set; }

        /// <summary>
        /// Gets or sets the LoginName of the Consumer/Customer
        /// </summary>
        public string LoginName { get; set; }

        /// <summary>
        /// Gets or sets the ProductId of the Product associated with a License
        /// </summary>
        public int? ProductId { get; set; }

        /// <summary>
        /// Gets or sets the ComputerType associated with this License
        /// </summary>
        public string ComputerType { get; set; }
    }
}
