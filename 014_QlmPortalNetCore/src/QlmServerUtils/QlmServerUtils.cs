using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using QlmServerHelper.Data;

namespace QlmServerUtils
{
    // Add profile data for application users by adding properties to the QlmIdentityUser class
    public class QlmIdentityUser : IdentityUser
    {
        /// <summary>Вопрос для секретного ответа на который знает только пользователь</summary>
        public string SecurityQuestion { get; set; } = "";

        /// <summary>Ответ на секретный вопрос</summary>
        public string SecurityAnswer { get; set; } = "";

        /// <summary>Аффилиированный идентификатор</summary>
        public string AffiliateID { get; set; } = "";
    }

    /// <summary>
    /// The Identity store plus one profile table keyed by Id.
    /// </summary>
    public class QlmIdentityDbContext : IdentityDbContext<QlmIdentityUser>
    {
        public QlmIdentityDbContext()
        {
        }

        public QlmIdentityDbContext(DbContextOptions options)
            : base(options)
        {
        }

        // Create one table in Db per entity type / property in the Profiles property
        public DbSet<QlmProfile> QlmProfiles { get; set; }

        protected override void OnModelCreating(ModelBuilder builder)
        {
            // Base maps the Identity tables and must run first so the profile mapping is added
            // next to them.
            base.OnModelCreating(builder);

            builder.Entity<QlmProfile>().ToTable("AspNet_QlmProfile").HasKey(p => p.Id);

            // Allows one profile per user; saving a second profile with the same UserId fails in
            // the database.
            builder.Entity<QlmProfile>().HasIndex(p => p.UserId).IsUnique();
            builder.Entity<QlmProfile>().Property(p => p.UserId).IsRequired();
        }
    }
}
