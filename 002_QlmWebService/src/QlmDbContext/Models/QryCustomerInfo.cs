/*
 * Holds one customer's contact, address, organization, privacy-consent and audit fields as plain
 * settable properties, with no logic or validation.
 */
using System;

namespace QlmDbContext.Models;

public class QryCustomerInfo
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
  /// <summary>
  /// Nullable, so a customer can have no recorded answer, which callers must treat as distinct from
  /// false.
  /// </summary>
  public bool? IncludeInMailList { get; set; }
  public string Notes { get; set; }
  /// <summary>
  /// CustomerId and Id are two independent int properties; nothing in this class keeps them equal
  /// or links them.
  /// </summary>
  public int CustomerId { get; set; }
  public string CreatedByAffiliate { get; set; }
  public string Ipaddress { get; set; }
  public bool? PrivacyConsent { get; set; }
  /// <summary>
  /// Nullable, and setting PrivacyConsent does not update it, so any code that changes consent must
  /// set this too.
  /// </summary>
  public DateTime? PrivacyConsentLastUpdate { get; set; }
  public long? OrganizationId { get; set; }
  public int Id { get; set; }
  public DateTime? CreationDate { get; set; }
  public DateTime? ModifiedDate { get; set; }
  public string LoginName { get; set; }
  public string UserData1 { get; set; }
  public string ExternalId { get; set; }
  public string EmailDistributionList { get; set; }
}
