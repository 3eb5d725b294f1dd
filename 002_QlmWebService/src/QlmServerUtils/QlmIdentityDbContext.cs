/*
 * Sets up the Entity Framework Core store for ASP.NET Core Identity with the custom user type and
 * adds a profile table keyed by Id that holds at most one row for each user.
 */
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using QlmServerHelper.Data;
namespace QlmServerUtils;
public class QlmIdentityDbContext : IdentityDbContext<QlmIdentityUser>
{
    public QlmIdentityDbContext()
    {
    }

    public QlmIdentityDbContext(DbContextOptions options) : base(options)
    {
    }

    public DbSet<QlmProfile> QlmProfiles { get; set; }

    protected override void OnModelCreating(ModelBuilder builder)
    {
        // The base call must run first, since it maps the Identity tables that this model builds
        // on.
        base.OnModelCreating(builder);

        builder.Entity<QlmProfile>().ToTable(@"AspNet_QlmProfile").HasKey(p => p.Id);
        // The unique index limits each UserId to at most one profile row; a second insert for the
        // same user fails in the database.
        builder.Entity<QlmProfile>().HasIndex(p => p.UserId).IsUnique();
        builder.Entity<QlmProfile>().Property(p => p.UserId).IsRequired();
    }
}
