/*
 * Maps Identity users, their profiles and data protection keys in one Entity Framework context,
 * and its model setup links each user to at most one profile by UserId and deletes the profile
 * along with its user.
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
        public DbSet<DataProtectionKey> DataProtectionKeys { get; set; } // Persist DataProtection keys to DB

        protected override void OnModelCreating(ModelBuilder builder)
        {
            // Runs first so the Identity tables and keys are mapped before the profile
            // relationship is added to ApplicationUser.
            base.OnModelCreating(builder);

            // Configure QlmProfile relationship
            builder.Entity<ApplicationUser>()
                .HasOne(u => u.Profile)
                .WithOne(p => p.User)
                .HasForeignKey<QlmProfile>(p => p.UserId)
                .OnDelete(DeleteBehavior.Cascade);

            // Ensure one profile per user
            builder.Entity<QlmProfile>()
                .HasIndex(p => p.UserId)
                .IsUnique();
        }
    }
}
