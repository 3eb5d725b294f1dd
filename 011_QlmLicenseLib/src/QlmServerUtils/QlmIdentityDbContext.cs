/*
 * Entity Framework Core context for ASP.NET Identity with custom users, plus a QlmProfiles table
 * holding at most one profile per user.
 */
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using QlmServerHelper.Data;

namespace QlmServerUtils
{
	public class QlmIdentityDbContext : IdentityDbContext<QlmIdentityUser>
	{
		public DbSet<QlmProfile> QlmProfiles { get; set; }

		public QlmIdentityDbContext() { }
		
		// standard dependency injection constructor
		public QlmIdentityDbContext(DbContextOptions options) : base(options) { }
			
		protected override void OnModelCreating(ModelBuilder builder)
		{
			// The base call must run first so the Identity tables and keys exist before the
			// profile mappings are added.
			base.OnModelCreating(builder);

			builder.Entity<QlmProfile>().ToTable("QlmProfiles").HasKey(x => x.Id);
			// The unique index rejects a second profile row with the same UserId.
			builder.Entity<QlmProfile>().HasIndex(x => x.UserId).IsUnique(true);
			builder.Entity<QlmProfile>().Property(x => x.UserId).IsRequired(true);
		}
	}
}
