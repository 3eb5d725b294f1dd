/*
 * Describes a product as flat auto-properties: Id is the only non-nullable member, while names,
 * version parts, key material and flags are all optional strings, bools or dates with no
 * validation here.
 */
namespace QlmDbContext.Models;

public class Product
{
    public int Id { get; set; }

    public string? ProductName { get; set; }

    /// <summary>
    /// Major and Minor are strings, so a numeric comparison needs parsing first.
    /// </summary>
    public string? Major { get; set; }

    public string? Minor { get; set; }

    public string? Key { get; set; }

    /// <summary>
    /// Guid is a string, not System.Guid, so no format is enforced.
    /// </summary>
    public string? Guid { get; set; }

    public string? Features { get; set; }

    public string? LatestVersion { get; set; }

    public string? LatestVersionUrl { get; set; }

    public string? LatestVersionNotes { get; set; }

    public DateTime? ReleaseDate { get; set; }

    public string? PrivateKey { get; set; }

    public string? PublicKey { get; set; }

    public string? VendorId { get; set; }

    public string? VendorProductId { get; set; }

    public string? MasterPrivateKey { get; set; }

    public string? MasterPublicKey { get; set; }

    public string? ProductData { get; set; }

    public string? ProductProperties { get; set; }

    public bool? IncludeInCheckForUpdates { get; set; }

    public bool? IncludeOnCustomerSite { get; set; }

    public DateTime? ModifiedDate { get; set; }

    public string? UniqueId { get; set; }

    public string? PreviousEncryptionKeys { get; set; }

    public string? PreviousMencryptionKeys { get; set; }
}
