/*
 * Sets up an Entity Framework Core Identity database whose users carry three extra string fields,
 * defaulting to empty, and adds a QlmProfiles table mapped in OnModelCreating.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using QlmServerHelper;
using QlmServerHelper.Data;

namespace QlmServerUtils
{
    public class QlmIdentityDbContext : IdentityDbContext<QlmIdentityUser>
    {
        public DbSet<QlmProfile> QlmProfiles { get; set; }

        public QlmIdentityDbContext() : base()
        {
        }

        public QlmIdentityDbContext(DbContextOptions options) : base(options)
        {
        }

        protected override void OnModelCreating(ModelBuilder builder)
        {
            // The base call maps the Identity tables first; the profile mapping is then added to
            // that same model.
            base.OnModelCreating(builder);

            builder.Entity<QlmProfile>().ToTable("QlmProfiles").HasKey(e => e.Id);
            builder.Entity<QlmProfile>().Property(e => e.UserId).IsRequired(true);
            // UserId is required and uniquely indexed, so each user can have at most one profile
            // row.
            builder.Entity<QlmProfile>().HasIndex(e => e.UserId).IsUnique(true);
        }
    }

    public class QlmIdentityUser : IdentityUser
    {
        public string SecurityQuestion { get; set; } = "";
        public string SecurityAnswer { get; set; } = "";
        public string AffiliateID { get; set; } = "";
    }
}
