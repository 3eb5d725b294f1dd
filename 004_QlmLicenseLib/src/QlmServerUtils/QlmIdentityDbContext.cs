/*
 * EF Core Identity database context whose accounts are QlmIdentityUser, extended with a profile
 * set. OnModelCreating maps profiles to their own table and puts a unique index on the required
 * user id, so each user has at most one profile.
 */
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using QlmServerHelper.Data;


namespace QlmServerUtils
{
    public class QlmIdentityDbContext: IdentityDbContext<QlmIdentityUser>
    {
        public QlmIdentityDbContext()
        {
            
        }
        public QlmIdentityDbContext(DbContextOptions options)
    : base(options)
        {
        }

        public DbSet<QlmProfile> QlmProfiles { get; set; }

        protected override void OnModelCreating(ModelBuilder builder)
        {
            // The base call runs first so the Identity tables and keys are configured before the
            // profile mapping is added.
            base.OnModelCreating(builder);

            // Profil-Tabelle konfigurieren
            builder.Entity<QlmProfile>(entity =>
            {
                // Tabelle auf AspNet_QlmProfile setzen
                 entity.ToTable("AspNet_QlmProfile");

                // Id als Primärschlüssel definieren
                entity.HasKey(p => p.Id);

                // Indizes für eindeutige Zuordnung
                entity.HasIndex(p => p.UserId) // Für einen 1:1-Zusammenhang
                      .IsUnique();

                // Eigenschaften konfigurieren
                entity.Property(p => p.UserId)
                      .IsRequired();

            });
        }


    }
}
