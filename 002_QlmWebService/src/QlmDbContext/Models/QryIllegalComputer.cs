/*
 * Carries one flattened row describing a computer tied to an activation key, joining customer,
 * product, license-count and network fields with a Reason string, and has no behavior.
 */
using System;

namespace QlmDbContext.Models;

public class QryIllegalComputer
{
  public string FullName { get; set; }
  public string Email { get; set; }
  public string Company { get; set; }
  public string ActivationKey { get; set; }
  public string ComputerKey { get; set; }
  public string ComputerId { get; set; }
  public string ComputerName { get; set; }
  public string ComputerType { get; set; }
  /// <summary>
  /// Unlike the optional counts and ids here, this is non-nullable, so an unset value reads as
  /// DateTime.MinValue rather than null.
  /// </summary>
  public DateTime LastAccessedDate { get; set; }
  public string ProductName { get; set; }
  public string MajorVersion { get; set; }
  public string MinorVersion { get; set; }
  public string LicenseModel { get; set; }
  /// <summary>
  /// NumLicenses, AvailableLicenses and FloatingSeats are independent nullable counts; nothing here
  /// keeps available within the total.
  /// </summary>
  public int? NumLicenses { get; set; }
  public string AffiliateId { get; set; }
  public int? AvailableLicenses { get; set; }
  public int? FloatingSeats { get; set; }
  public int? LicenseId { get; set; }
  public string Notes { get; set; }
  public string Ipaddress { get; set; }
  public string Country { get; set; }
  /// <summary>
  /// Id is a long, while LicenseId and ProductId are nullable ints, so these keys differ in range
  /// and null handling.
  /// </summary>
  public long Id { get; set; }
  public string QlmVersion { get; set; }
  public int? ProductId { get; set; }
  public string Features { get; set; }
  public string Reason { get; set; }
}
