using Microsoft.AspNetCore.DataProtection.EntityFrameworkCore;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;

namespace QlmServerHelper.Data;

/// <summary>Entity Framework database context for ASP.NET Core Identity and QLM user profiles.</summary>
public class ApplicationDbContext : IdentityDbContext<ApplicationUser>, IDataProtectionKeyContext
{
  public ApplicationDbContext(DbContextOptions<ApplicationDbContext> options)
    : base(options)
  {
  }

  /// <summary>Gets or sets collection of QLM user profiles containing display preferences.</summary>
  public DbSet<QlmProfile> QlmProfiles { get; set; }

  /// <summary>Gets or sets the DataProtectionKeys.</summary>
  /// <value>The DataProtectionKeys.</value>
  public DbSet<DataProtectionKey> DataProtectionKeys { get; set; }

  /// <summary>Configures the database schema and entity relationships.</summary>
  protected override void OnModelCreating(ModelBuilder builder)
  {
    // This runs first so the Identity tables exist before the profile relationship is added.
    base.OnModelCreating(builder);
    // This is a one-to-one link keyed on QlmProfile.UserId. Deleting a user also deletes their
    // profile.
    builder.Entity<ApplicationUser>().HasOne<QlmProfile>((ApplicationUser u) => u.Profile).WithOne((QlmProfile p) => p.User)
      .HasForeignKey<QlmProfile>((QlmProfile p) => p.UserId)
      .OnDelete(DeleteBehavior.Cascade);
    // The unique index lets the database reject a second profile for the same user.
    builder.Entity<QlmProfile>().HasIndex((QlmProfile p) => p.UserId).IsUnique();
  }
}
