/*
 * Stores one user's portal preferences, saved grid layouts and session token as an Entity
 * Framework entity in the AspNet_QlmProfile table. It is tied to an ApplicationUser through
 * UserId, which EF's naming convention pairs with the User navigation property as its foreign key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Security.Claims;

namespace QlmServerHelper.Data;

[Table("AspNet_QlmProfile")]
public class QlmProfile
{
    /// <summary>
    /// Starts as an empty string so UserId is never null on a new profile.
    /// </summary>
    private string userId = string.Empty;

    /// <summary>
    /// The database fills Id on insert, so a new profile is added with Id left at zero.
    /// </summary>
    [Key]
    [DatabaseGenerated( DatabaseGeneratedOption.Identity )]
    public int Id { get; set; }

    /// <summary>
    /// Required also fails DataAnnotations validation for an empty string, so the default value
    /// must be replaced before a validated save.
    /// </summary>
    [Required]
    public string UserId
    {
        get => userId;
        set => userId = value;
    }

    public string? VendorID { get; set; }
    public int? UserType { get; set; }
    public string? Mobile { get; set; }
    public string? ClientLayoutLicenses { get; set; }
    public string? ClientLayoutCustomers { get; set; }
    public string? ClientLayoutSplitter { get; set; }
    public string? ClientFilterLicenses { get; set; }
    public string? ClientFilterCustomers { get; set; }
    public string? Theme { get; set; }
    public string? PreferredLanguage { get; set; }
    public string? DefaultCreateLicenseKeyProperties { get; set; }
    public string? DefaultSearch { get; set; }
    public string? Language { get; set; }
    public string? ClientLayoutLicenseDetails { get; set; }
    public string ClientLayoutOrganizations { get; set; }
    public string LayoutAnalyticsGrid { get; set; }
    public string ClientLayoutMailEditor { get; set; }
    public string ClientLayoutEditProductProperties { get; set; }
    public string ClientLayoutCreateProductProperties { get; set; }
    public string LayoutSettings { get; set; }
    public int? PageSize { get; set; }
    public DateTime? LastModified { get; set; }
    public string? SessionToken { get; set; }

    // Navigation property for FK
    public virtual ApplicationUser? User { get; set; }
}
