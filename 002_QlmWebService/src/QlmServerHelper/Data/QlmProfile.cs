namespace QlmServerHelper.Data;

using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// The table name is AspNet_QlmProfile because Identity named the corresponding table aspnet_Profile.
/// </summary>
[Table("AspNet_QlmProfile")]
public class QlmProfile
{
	/// <summary>
	/// An integer identifier is the primary key of this table
	/// </summary>
	[Key]
	[DatabaseGenerated(DatabaseGeneratedOption.Identity)]
	public int Id { get; set; }

	/// <summary>
	/// A foreign key is added to profile that will identify single user.
	/// </summary>
	[Required]
	public string UserId { get; set; } = string.Empty;

	/// <summary>
	/// Vendor ID.
	/// </summary>
	public string? VendorID { get; set; } = default!;

	/// <summary>
	/// User type.
	/// </summary>
	public int? UserType { get; set; }

	/// <summary>
	/// Mobile.
	/// </summary>
	public string? Mobile { get; set; } = default!;

	/// <summary>
	/// Client layout licenses.
	/// </summary>
	public string? ClientLayoutLicenses { get; set; } = default!;

	/// <summary>
	/// Client layout customers.
	/// </summary>
	public string? ClientLayoutCustomers { get; set; } = default!;

	/// <summary>
	/// Client layout splitter.
	/// </summary>
	public string? ClientLayoutSplitter { get; set; } = default!;

	/// <summary>
	/// Client filter licenses.
	/// </summary>
	public string? ClientFilterLicenses { get; set; } = default!;

	/// <summary>
	/// Client filter customers.
	/// </summary>
	public string? ClientFilterCustomers { get; set; } = default!;

	/// <summary>
	/// The theme.
	/// </summary>
	public string? Theme { get; set; } = default!;

	/// <summary>
	/// Preferred language.
	/// </summary>
	public string? PreferredLanguage { get; set; } = default!;

	/// <summary>
	/// Default create license key properties.
	/// </summary>
	public string? DefaultCreateLicenseKeyProperties { get; set; } = default!;

	/// <summary>
	/// Default search.
	/// </summary>
	public string? DefaultSearch { get; set; } = default!;

	/// <summary>
	/// The language.
	/// </summary>
	public string? Language { get; set; } = default!;

	/// <summary>
	/// Client layout license details.
	/// </summary>
	public string? ClientLayoutLicenseDetails { get; set; } = default!;

	/// <summary>
	/// Client layout organizations.
	/// </summary>
	public string? ClientLayoutOrganizations { get; set; } = default!;

	/// <summary>
	/// Layout analytics grid.
	/// </summary>
	public string? LayoutAnalyticsGrid { get; set; } = default!;

	/// <summary>
	/// Client layout mail editor.
	/// </summary>
	public string? ClientLayoutMailEditor { get; set; } = default!;

	/// <summary>
	/// Client layout edit product properties.
	/// </summary>
	public string? ClientLayoutEditProductProperties { get; set; } = default!;

	/// <summary>
	/// Client layout create product properties.
	/// </summary>
	public string? ClientLayoutCreateProductProperties { get; set; } = default!;

	/// <summary>
	/// The layout settings.
	/// </summary>
	public string? LayoutSettings { get; set; } = default!;

	/// <summary>
	/// The page size.
	/// </summary>
	public int? PageSize { get; set; }

	/// <summary>
	/// The last modified date.
	/// </summary>
	public DateTime? LastModified { get; set; }

	/// <summary>
	/// The session token.
	/// </summary>
	public string? SessionToken { get; set; } = default!;

	/// <summary>
	/// Every profile must be related to an ApplicationUser, here we define the User property.
	/// </summary>
	public virtual ApplicationUser? User { get; set; } = default!;
}
