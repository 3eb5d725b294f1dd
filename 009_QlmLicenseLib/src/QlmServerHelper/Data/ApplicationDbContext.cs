/*
 * Entity Framework Core context that keeps Identity users, their one-to-one QLM profiles and
 * ASP.NET Core data-protection keys in the same database.
 */
using Microsoft.AspNetCore.DataProtection.EntityFrameworkCore;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;

namespace QlmServerHelper.Data
{
    public class ApplicationDbContext : IdentityDbContext<ApplicationUser>, IDataProtectionKeyContext
    {
        public ApplicationDbContext(DbContextOptions<ApplicationDbContext> options)
            : base(options)
        {
        }

        public DbSet<QlmProfile> QlmProfiles { get; set; }
        public DbSet<Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey> DataProtectionKeys { get; set; }

        protected override void OnModelCreating(ModelBuilder builder)
        {
            // The base call runs first so that the Identity user entity is configured before the
            // profile relationship is added to it.
            base.OnModelCreating(builder);

            // Deleting a user also deletes that user's profile row.
            builder.Entity<ApplicationUser>()
                .HasOne(u => u.Profile)
                .WithOne(p => p.User)
                .HasForeignKey<QlmProfile>(p => p.UserId)
                .OnDelete(DeleteBehavior.Cascade);

            // The unique index makes the database reject a second profile for the same user.
            builder.Entity<QlmProfile>()
                .HasIndex(p => p.UserId)
                .IsUnique();
        }
    }
}
