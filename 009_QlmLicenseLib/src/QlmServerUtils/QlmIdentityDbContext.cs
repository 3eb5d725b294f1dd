using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using QlmServerHelper.Data;

namespace QlmServerUtils
{
    public class QlmIdentityDbContext : IdentityDbContext<QlmIdentityUser>
    {
        DbSet<QlmProfile> qlmProfiles;
        public DbSet<QlmProfile> QlmProfiles
        {
            get { return qlmProfiles; }
            set { qlmProfiles = value; }
        }
        public QlmIdentityDbContext() : base()
        {
        }
        public QlmIdentityDbContext(DbContextOptions options) : base(options)
        {
        }

        protected override void OnModelCreating(ModelBuilder builder)
        {
            base.OnModelCreating(builder);

            // Customize the ASP.NET Identity model and override the defaults if needed.
            // For example, you can rename the ASP.NET Identity table names and more.
            // Add your customizations after calling base.OnModelCreating(builder);

            builder.Entity<QlmProfile>()
                .ToTable("AspNet_QlmProfile")
                .HasKey(p => p.Id);

            builder.Entity<QlmProfile>().HasIndex(p => p.UserId).IsUnique();

            builder.Entity<QlmProfile>().Property(p => p.UserId).IsRequired();
        }

    }

}
