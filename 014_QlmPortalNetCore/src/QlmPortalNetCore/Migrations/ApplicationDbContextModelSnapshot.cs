/*
 * Describes the database model for EF Core migrations: the ASP.NET Core Identity tables, an
 * extended user table and a per-user profile table, all mapped to SQL Server column types. The
 * first part configures each entity's columns, keys, indexes and table name. A second part
 * revisits entities by name to add foreign keys and navigations. The resulting model is what the
 * next migration is compared against, so this file must keep matching the real entity classes. It
 * defines eight entity types. Every relationship defined here is required and cascades on delete
 * from its principal.
 */
namespace QlmPortalNetCore.Migrations {

    #region usings

    using System;

    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Metadata;
    using Microsoft.EntityFrameworkCore.Migrations;
    using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
    #endregion

    /// <summary>
    /// Links the snapshot to this context type so the migrations tooling picks it for that context
    /// and not for another one.
    /// </summary>
    [DbContext(typeof(QlmServerHelper.Data.ApplicationDbContext))]
    class ApplicationDbContextModelSnapshot : ModelSnapshot {
        /// <summary>
        /// Refers to entities by full type-name strings, not by CLR types. Calling Entity again
        /// with a name already used returns the same entity's builder, which is how the later
        /// relationship blocks extend earlier definitions.
        /// </summary>
        protected override void BuildModel(ModelBuilder modelBuilder) {
            // The 128 limit matches the SQL Server identifier length, so names EF builds for keys
            // and indexes are shortened to fit it.
            modelBuilder.HasAnnotation("ProductVersion", "8.0.22").HasAnnotation("Relational:MaxIdentifierLength", 128);
            // Sets the model-wide default for generated keys to SQL Server IDENTITY, with seed 1
            // and increment 1.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder, 1L, 1);
            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityRole", b => {
                // The 450-character string key gives 450 × 2 bytes = 900 bytes, which stays within
                // the SQL Server index key size limit for a clustered key.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Id"), "nvarchar(450)");
                // As a concurrency token, the stamp goes into the WHERE clause of updates and
                // deletes. If another write has changed it, zero rows match and EF raises a
                // concurrency exception.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("ConcurrencyStamp").IsConcurrencyToken(true), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Name").HasMaxLength(256),
                    "nvarchar(256)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("NormalizedName").HasMaxLength(256), "nvarchar(256)");
                b.HasKey("Id");
                // The filter makes the index unique only among non-null names. Several roles may
                // have a null NormalizedName, but two equal non-null names are rejected.
                RelationalIndexBuilderExtensions.HasFilter(
                    RelationalIndexBuilderExtensions.HasDatabaseName(
                        b.HasIndex("NormalizedName")
                            .IsUnique(true), "RoleNameIndex"), "[NormalizedName] IS NOT NULL");
                // A null schema leaves the table in the database's default schema.
                RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetRoles", (string)null);
            });
            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityRoleClaim<string>", b => {
                // The database generates the int key on insert, and EF reads the new value back
                // into the entity after SaveChanges.
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                    .ValueGeneratedOnAdd(), "int");
                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"), 1L, 1);
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ClaimType"),
                    "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ClaimValue"),
                    "nvarchar(max)");
                // RoleId is required and matches the nvarchar(450) type of the role key, so the
                // foreign key added further down lines up column for column.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("RoleId")
                        .IsRequired(true), "nvarchar(450)");
                b.HasKey("Id");
                // This non-unique index supports looking up claims by role and the cascading
                // delete when a role is removed.
                b.HasIndex("RoleId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetRoleClaims", (string)null);
            });
            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserClaim<string>", b => {
                // Same identity-key pattern as the role claims, with this table keyed to users
                // instead of roles.
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                    .ValueGeneratedOnAdd(), "int");
                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"), 1L, 1);
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ClaimType"),
                    "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ClaimValue"),
                    "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("UserId")
                        .IsRequired(true), "nvarchar(450)");
                b.HasKey("Id");
                b.HasIndex("UserId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetUserClaims", (string)null);
            });
            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserLogin<string>", b => {
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("LoginProvider"), "nvarchar(450)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ProviderKey"),
                    "nvarchar(450)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("ProviderDisplayName"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("UserId")
                        .IsRequired(true), "nvarchar(450)");
                // The composite key lets each provider-and-key pair appear at most once, so an
                // external login is bound to only one user.
                b.HasKey("LoginProvider", "ProviderKey");
                // The key starts with LoginProvider, so finding all logins of a user needs its own
                // index on UserId.
                b.HasIndex("UserId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetUserLogins", (string)null);
            });
            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserRole<string>", b => {
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("UserId"),
                    "nvarchar(450)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("RoleId"),
                    "nvarchar(450)");
                // The composite key stops the same role from being assigned twice to a user. It
                // leads with UserId, so the separate RoleId index below serves role-first lookups.
                b.HasKey("UserId", "RoleId");
                b.HasIndex("RoleId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetUserRoles", (string)null);
            });
            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserToken<string>", b => {
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("UserId"),
                    "nvarchar(450)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("LoginProvider"), "nvarchar(450)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Name"),
                    "nvarchar(450)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Value"),
                    "nvarchar(max)");
                // UserId leads this three-part key, so the key index already covers lookups by
                // user and no extra UserId index is declared.
                b.HasKey("UserId", "LoginProvider", "Name");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetUserTokens", (string)null);
            });
            // Identity's user table extended with extra string columns. Its Id has the same
            // nvarchar(450) type as every foreign key that points to it.
            modelBuilder.Entity("QlmPortalNetCore.Data.ApplicationUser", b => {
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Id"),
                    "nvarchar(450)");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("AccessFailedCount"),
                    "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("AffiliateID"),
                    "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("ConcurrencyStamp").IsConcurrencyToken(true), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Email").HasMaxLength(256), "nvarchar(256)");
                RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("EmailConfirmed"),
                    "bit");
                RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("LockoutEnabled"),
                    "bit");
                // Nullable, so a user can have no stored lockout end time.
                RelationalPropertyBuilderExtensions.HasColumnType<DateTimeOffset?>(
                    b.Property<DateTimeOffset?>("LockoutEnd"), "datetimeoffset");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("NormalizedEmail").HasMaxLength(256), "nvarchar(256)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("NormalizedUserName").HasMaxLength(256), "nvarchar(256)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("PasswordHash"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("PhoneNumber"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("PhoneNumberConfirmed"),
                    "bit");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("SecurityAnswer"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("SecurityQuestion"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("SecurityStamp"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("TwoFactorEnabled"),
                    "bit");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("UserName").HasMaxLength(256), "nvarchar(256)");
                b.HasKey("Id");
                // This email index is not unique, so the database itself allows two users with the
                // same normalized email.
                RelationalIndexBuilderExtensions.HasDatabaseName(b.HasIndex("NormalizedEmail"), "EmailIndex");
                // The same filtered-unique pattern as the role name: user names must be distinct,
                // but rows with a null normalized user name are allowed.
                RelationalIndexBuilderExtensions.HasFilter(
                    RelationalIndexBuilderExtensions.HasDatabaseName(
                        b.HasIndex("NormalizedUserName")
                            .IsUnique(true), "UserNameIndex"), "[NormalizedUserName] IS NOT NULL");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetUsers", (string)null);
            });
            // Holds per-user portal settings such as layouts, filters, theme and language, mostly
            // as free-length strings.
            modelBuilder.Entity("QlmServerHelper.Data.QlmProfile", b => {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                    .ValueGeneratedOnAdd(), "int");
                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"), 1L, 1);
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("ActiveTabIndex"),
                    "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("ClientFilterCustomers"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("ClientFilterLicenses"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("ClientLayoutCustomers"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("ClientLayoutLicenses"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("ClientLayoutSplitter"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("DefaultCreateLicenseKeyProperties"), "nvarchar(max)");
                // datetime2 stores the nullable DateTime with a wider range and more precision
                // than the older datetime type.
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(
                    b.Property<DateTime?>("LastModified"), "datetime2");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("SessionToken"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Mobile"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("PreferredLanguage"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Theme"), "nvarchar(max)");
                // Required and sized to the user key, this column is the foreign key of the
                // one-to-one link configured near the end.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("UserId")
                        .IsRequired(true), "nvarchar(450)");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("UserType"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("VendorID"), "nvarchar(max)");
                b.HasKey("Id");
                // The unique index on UserId lets each user have at most one profile row. This is
                // how the database enforces the one-to-one relationship.
                b.HasIndex("UserId")
                    .IsUnique(true);
                // No schema argument is passed, so this table also lands in the default schema.
                RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNet_QlmProfile");
            });
            // Relationship configuration starts here. The null navigation name means there is no
            // property on the claim pointing back to its role. Deleting a role deletes its claims.
            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityRoleClaim<string>", b => {
                b.HasOne("Microsoft.AspNetCore.Identity.IdentityRole", null)
                    .WithMany()
                    .HasForeignKey("RoleId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired(true);
            });
            // Deleting a user removes that user's claims along with it.
            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserClaim<string>", b => {
                b.HasOne("QlmPortalNetCore.Data.ApplicationUser", null)
                    .WithMany()
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired(true);
            });
            // External logins are removed together with their user.
            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserLogin<string>", b => {
                b.HasOne("QlmPortalNetCore.Data.ApplicationUser", null)
                    .WithMany()
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired(true);
            });
            // A user-role row depends on both sides, so deleting either the user or the role
            // removes the assignment.
            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserRole<string>", b => {
                b.HasOne("Microsoft.AspNetCore.Identity.IdentityRole", null)
                    .WithMany()
                    .HasForeignKey("RoleId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired(true);
                b.HasOne("QlmPortalNetCore.Data.ApplicationUser", null)
                    .WithMany()
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired(true);
            });
            // Tokens are removed together with their user.
            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserToken<string>", b => {
                b.HasOne("QlmPortalNetCore.Data.ApplicationUser", null)
                    .WithMany()
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired(true);
            });
            // One-to-one relationship with navigations on both sides. The foreign key is on the
            // profile's UserId, and deleting a user deletes the profile.
            modelBuilder.Entity("QlmServerHelper.Data.QlmProfile", b => {
                b.HasOne("QlmPortalNetCore.Data.ApplicationUser", "User")
                    .WithOne("Profile")
                    .HasForeignKey("QlmServerHelper.Data.QlmProfile", "UserId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired(true);
                b.Navigation("User");
            });
            // Declares the user-side Profile navigation, so a user can reach their profile
            // directly.
            modelBuilder.Entity("QlmPortalNetCore.Data.ApplicationUser", b => { b.Navigation("Profile"); });
        }
    }
}
