using System;
using System.Collections.Generic;

namespace QlmDbContext.Models;

/// <summary>
/// An activation log with consolidated information on the properties. Each row represents a single unique 
/// activation key. To display a simple 2-column table that lists the properties and their values use: "Select 
/// Properties, Replace(Properties,Char(13)+Char(10),Char(13)) As Values From qryActivationLog"
/// </summary>
public class QryActivationLog
{
    /// <summary>
    /// Id
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Activation Key
    /// </summary>
    public string? ActivationKey { get; set; }

    /// <summary>
    /// Computer Key
    /// </summary>
    public string? ComputerKey { get; set; }

    /// <summary>
    /// Computer Name
    /// </summary>
    public string? ComputerName { get; set; }

    /// <summary>
    /// Computer id
    /// </summary>
    public string? ComputerId { get; set; }

    /// <summary>
    /// Activation Date
    /// </summary>
    public DateTime? ActivationDate { get; set; }

    /// <summary>
    /// Last Accessed Date
    /// </summary>
    public DateTime? LastAccessedDate { get; set; }

    /// <summary>
    /// Activation Count
    /// </summary>
    public int? ActivationCount { get; set; }

    /// <summary>
    /// User Data 1
    /// </summary>
    public string? UserData1 { get; set; }

    /// <summary>
    /// IP Address
    /// </summary>
    public string? IpAddress { get; set; }

    /// <summary>
    /// Privacy Consent
    /// </summary>
    public bool? PrivacyConsent { get; set; }

    /// <summary>
    /// Privacy Consent Last Update
    /// </summary>
    public DateTime? PrivacyConsentLastUpdate { get; set; }

    /// <summary>
    /// Client Version
    /// </summary>
    public string? ClientVersion { get; set; }

    /// <summary>
    /// Offline Expiry Date
    /// </summary>
    public DateTime? OfflineExpiryDate { get; set; }

    /// <summary>
    /// Computer Type
    /// </summary>
    public string? ComputerType { get; set; }

    /// <summary>
    /// Defines the id of the product or edition associated with the order
    /// </summary>
    public int? ProductId { get; set; }

    /// <summary>
    /// The name of the product
    /// </summary>
    public string? ProductName { get; set; }

    /// <summary>
    /// The major version, for example: 1, 2, 3  etc..
    /// </summary>
    public string? MajorVersion { get; set; }

    /// <summary>
    /// The minor version, for example: 00, 01, 02  etc..
    /// </summary>
    public string? MinorVersion { get; set; }

    /// <summary>
    /// Order Id
    /// </summary>
    public string? OrderId { get; set; }

    /// <summary>
    /// Order Date
    /// </summary>
    public DateTime? OrderDate { get; set; }

    /// <summary>
    /// Order Status
    /// </summary>
    public string? OrderStatus { get; set; }

    /// <summary>
    /// The date the order was created
    /// </summary>
    public DateTime? CreationDate { get; set; }

    /// <summary>
    /// Maintenance Renewal Date
    /// </summary>
    public DateTime? MaintenanceRenewalDate { get; set; }

    /// <summary>
    /// Release Count
    /// </summary>
    public int? ReleaseCount { get; set; }

    /// <summary>
    /// The release date associated with this order
    /// </summary>
    public DateTime? ReleaseDate { get; set; }

    /// <summary>
    /// The number of licenses, this should be the sum of (SUM(licenses) * Defaultseats)
    /// </summary>
    public int? NumLicenses { get; set; }

    /// <summary>
    /// The number of available seats
    /// </summary>
    public int? AvailableLicenses { get; set; }

    /// <summary>
    /// Order Disabled
    /// </summary>
    public bool? Disabled { get; set; }

    /// <summary>
    /// Subscription Expiry Date
    /// </summary>
    public DateTime? SubscriptionExpiryDate { get; set; }

    /// <summary>
    /// Subscription Duration
    /// </summary>
    public int? SubscriptionDuration { get; set; }

    /// <summary>
    /// Floating Seats
    /// </summary>
    public int? FloatingSeats { get; set; }

    /// <summary>
    /// The folder used to store floating license activations on the server
    /// </summary>
    public string? FloatingLicenseLocation { get; set; }

    /// <summary>
    /// Receipt Id
    /// </summary>
    public string? ReceiptId { get; set; }

    /// <summary>
    /// Defines the properties associated with this order
    /// </summary>
    public string? Properties { get; set; }

    /// <summary>
    /// Defines the features associated with this order
    /// </summary>
    public string? Features { get; set; }

    /// <summary>
    /// Defines the license model for this order
    /// </summary>
    public string? LicenseModel { get; set; }

    /// <summary>
    /// Affiliate Id
    /// </summary>
    public string? AffiliateId { get; set; }

    /// <summary>
    /// Full Name
    /// </summary>
    public string? FullName { get; set; }

    /// <summary>
    /// Email
    /// </summary>
    public string? Email { get; set; }

    /// <summary>
    /// Phone
    /// </summary>
    public string? Phone { get; set; }

    /// <summary>
    /// Fax
    /// </summary>
    public string? Fax { get; set; }

    /// <summary>
    /// Mobile
    /// </summary>
    public string? Mobile { get; set; }

    /// <summary>
    /// Company
    /// </summary>
    public string? Company { get; set; }

    /// <summary>
    /// Address1
    /// </summary>
    public string? Address1 { get; set; }

    /// <summary>
    /// Address2
    /// </summary>
    public string? Address2 { get; set; }

    /// <summary>
    /// Country
    /// </summary>
    public string? Country { get; set; }

    /// <summary>
    /// State
    /// </summary>
    public string? State { get; set; }

    /// <summary>
    /// Zip
    /// </summary>
    public string? Zip { get; set; }

    /// <summary>
    /// City
    /// </summary>
    public string? City { get; set; }

    /// <summary>
    /// Include In Mail List
    /// </summary>
    public bool? IncludeInMailList { get; set; }

    /// <summary>
    /// Notes
    /// </summary>
    public string? Notes { get; set; }

    /// <summary>
    /// Created By Affiliate
    /// </summary>
    public string? CreatedByAffiliate { get; set; }

    /// <summary>
    /// Master Activation Count
    /// </summary>
    public int? MasterActivationCount { get; set; }

    /// <summary>
    /// Main. Plan Notification
    /// </summary>
    public bool? MaintenancePlanNotification { get; set; }

    /// <summary>
    /// Generic License
    /// </summary>
    public bool? GenericLicense { get; set; }

    /// <summary>
    /// User Id
    /// </summary>
    public int? UserId { get; set; }

    /// <summary>
    /// Activation Email
    /// </summary>
    public string? ActivationEmail { get; set; }

    /// <summary>
    /// Activation Full Name
    /// </summary>
    public string? ActivationFullName { get; set; }
}
