/*
 * Declares three data classes that carry values and run no logic, validation or computation of
 * their own, since every member is a public auto-property with a getter and setter. The classes do
 * not reference one another. Names such as Email, ActivationKey or LicenseID recur across them as
 * separate properties with no shared state. Value-type properties declared with ? hold null when
 * never set, while non-nullable ones fall back to their type's default, such as 0 or
 * DateTime.MinValue.
 */
using System;

namespace QLMPortal.API.Models;

/// <summary>
/// Flat record mixing install, computer, customer and license values. InstalledDate is its only
/// property that cannot hold null.
/// </summary>
public class qryAnalyticsInstalls
{
    public string InstallID { get; set; }
    public string IPAddress { get; set; }
    public string SoftwareVersion { get; set; }
    public string OS { get; set; }
    public string Country { get; set; }
    public bool? Trial { get; set; }
    public string ComputerName { get; set; }
    /// <summary>
    /// This is non-nullable, so an instance created without setting it reports DateTime.MinValue
    /// rather than null, unlike UninstallDate below.
    /// </summary>
    public DateTime InstalledDate { get; set; }
    public DateTime? UninstallDate { get; set; }
    public string ActivationKey { get; set; }
    public string ComputerID { get; set; }
    public string ComputerKey { get; set; }
    public string ProductName { get; set; }
    public string ProductMajorVersion { get; set; }
    public string ProductMinorVersion { get; set; }
    public DateTime? LastAccessedDate { get; set; }
    public int? IdleDays { get; set; }
    public int? DaysInstalled { get; set; }
    /// <summary>
    /// This is typed long? while IdleDays and DaysInstalled are int?, so copying DaysUsed into
    /// either of them needs an explicit cast.
    /// </summary>
    public long? DaysUsed { get; set; }
    public string CustomData1 { get; set; }
    public string CustomData2 { get; set; }
    public string CustomData3 { get; set; }
    public DateTime? DaysUsedUpdated { get; set; }
    public string FullName { get; set; }
    public string Email { get; set; }
    public string Company { get; set; }
    public DateTime? ActivationDate { get; set; }
    public DateTime? SubscriptionExpiryDate { get; set; }
    public string ComputerType { get; set; }
    public bool? IncludeInMailList { get; set; }
    public string LicenseModel { get; set; }
    public DateTime? OrderDate { get; set; }
    public DateTime? MaintenanceRenewalDate { get; set; }
    public string Features { get; set; }
    public int? ProductID { get; set; }
    public bool? Disabled { get; set; }
    public int? LicenseID { get; set; }
    public string OrganizationName { get; set; }
    public string AffiliateID { get; set; }
}


/// <summary>
/// CustomerID and ID are both non-nullable int, so an unset instance holds 0 in each and cannot be
/// told apart from a real zero.
/// </summary>
public class qryCustomerInfo
{
    public string FullName { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
    public string Fax { get; set; }
    public string Mobile { get; set; }
    public string OrganizationName { get; set; }
    public string OrganizationNotes { get; set; }
    public string Company { get; set; }
    public string Address1 { get; set; }
    public string Address2 { get; set; }
    public string State { get; set; }
    public string Country { get; set; }
    public string Zip { get; set; }
    public string City { get; set; }
    public bool? IncludeInMailList { get; set; }
    public string Notes { get; set; }
    public int CustomerID { get; set; }
    public string CreatedByAffiliate { get; set; }
    public string IPAddress { get; set; }
    public bool? PrivacyConsent { get; set; }
    public DateTime? PrivacyConsentLastUpdate { get; set; }
    /// <summary>
    /// Unlike the int CustomerID and ID, this is a nullable long, so it can be absent and can hold
    /// values beyond the int range.
    /// </summary>
    public long? OrganizationID { get; set; }
    public int ID { get; set; }
    public DateTime? CreationDate { get; set; }
    public DateTime? ModifiedDate { get; set; }
    public string LoginName { get; set; }
    public string UserData1 { get; set; }
    public string ExternalID { get; set; }
}

/// <summary>
/// Unlike the other two classes, every string here carries the ? annotation, declaring null as an
/// expected value for each text field.
/// </summary>
public class qryIllegalComputers
{
    public string? FullName { get; set; }
    public string? Email { get; set; }
    public string? Company { get; set; }
    public string? ActivationKey { get; set; }
    public string? ComputerKey { get; set; }
    public string? ComputerID { get; set; }
    public string? ComputerName { get; set; }
    public string? ComputerType { get; set; }
    /// <summary>
    /// LastAccessedDate and ID are this class's only non-nullable members, so an unset instance
    /// holds DateTime.MinValue and 0 for them.
    /// </summary>
    public DateTime LastAccessedDate { get; set; }
    public string? ProductName { get; set; }
    public string? MajorVersion { get; set; }
    public string? MinorVersion { get; set; }
    public string? LicenseModel { get; set; }
    public int? NumLicenses { get; set; }
    public string? AffiliateID { get; set; }
    public int? AvailableLicenses { get; set; }
    public int? FloatingSeats { get; set; }
    public string? Notes { get; set; }
    public string? IPAddress { get; set; }
    public string? Country { get; set; }
    /// <summary>
    /// This is long here, while qryCustomerInfo declares its ID as int.
    /// </summary>
    public long ID { get; set; }
    public string? QlmVersion { get; set; }
    public int? ProductID { get; set; }
    public string? Features { get; set; }
    public string? Reason { get; set; }
    public int? LicenseID { get; set; }
}
