/*
 * Extends the Identity user with extra string fields and a profile link, and defines an Entity
 * Framework Core context that stores Identity tables, QlmProfile rows and data protection keys.
 * OnModelCreating makes user and profile one-to-one through QlmProfile.UserId, with cascade delete
 * and a unique index on that column.
 */
using System;
using Microsoft.AspNetCore.DataProtection.EntityFrameworkCore;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;

namespace QlmServerHelper.Data
{
    public class ApplicationUser : IdentityUser
    {
        public String AffiliateID { get; set; }
        public String SecurityQuestion { get; set; }
        public String SecurityAnswer { get; set; }
        public virtual QlmProfile Profile { get; set; }
    }
    public class ApplicationDbContext : IdentityDbContext<ApplicationUser>, IDataProtectionKeyContext

    {
        public ApplicationDbContext(DbContextOptions<ApplicationDbContext> options)
            : base(options)
        {
        }

        public DbSet<QlmProfile> QlmProfiles { get; set; }
        /// <summary>
        /// The IDataProtectionKeyContext interface requires this set, so the data protection key
        /// ring is stored in this same database.
        /// </summary>
        public DbSet<DataProtectionKey> DataProtectionKeys { get; set; }

        protected override void OnModelCreating(ModelBuilder builder)
        {
            // The base call must run first so the Identity tables are mapped before the
            // relationship below refers to ApplicationUser.
            base.OnModelCreating(builder);

            builder.Entity<ApplicationUser>()
                .HasOne(u => u.Profile)
                .WithOne(p => p.User)
                .HasForeignKey<QlmProfile>(p => p.UserId) // Explicitly set the Foreign Key to point to QlmProfile.UserId
                .OnDelete(DeleteBehavior.Cascade);

            builder.Entity<QlmProfile>()
                .HasIndex(p => p.UserId)
                .IsUnique();
        }
    }
}
