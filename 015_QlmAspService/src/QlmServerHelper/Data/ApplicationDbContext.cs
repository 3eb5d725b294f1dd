/*
 * Entity Framework Core context that holds the ASP.NET Core Identity tables, a QlmProfile table
 * and the stored data-protection keys, and adds a one-to-one link between each user and its
 * profile.
 */
using Microsoft.AspNetCore.DataProtection.EntityFrameworkCore;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;

namespace QlmServerHelper.Data
{
    public class ApplicationDbContext : IdentityDbContext<ApplicationUser>, IDataProtectionKeyContext
    {
        public ApplicationDbContext(DbContextOptions<ApplicationDbContext> options)
            : base(options)
        { }

        public DbSet<QlmProfile> QlmProfiles { get; set; } = null!;
        public DbSet<DataProtectionKey> DataProtectionKeys { get; set; } = null!;

        protected override void OnModelCreating(ModelBuilder builder)
        {
            // The base call must run first so Identity maps its own tables and keys; the custom
            // rules below are layered on top of that mapping.
            base.OnModelCreating(builder);

            // Deleting a user also deletes its profile, and the unique index on UserId lets each
            // user have at most one profile row.
            builder.Entity<ApplicationUser>()
                .HasOne(user => user.Profile)
                .WithOne(u => u.User)
                .HasForeignKey<QlmProfile>(p => p.UserId)
                .OnDelete(DeleteBehavior.Cascade);

            builder.Entity<QlmProfile>()
                .HasIndex(p => p.UserId)
                .IsUnique(true);
        }
    }
}
