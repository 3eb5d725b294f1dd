/*
 * Gives every ASP.NET Identity user a QlmProfile record and rewrites stored legacy Membership
 * passwords into values kept in the Identity PasswordHash column. EnsureProfilesForAllUsersAsync
 * reads every user and every existing profile user ID, queues a profile for each user without one,
 * and saves them together unless the run is a dry run, returning a MembershipMigrationResult with
 * counts, names and errors instead of throwing. ConvertUserPasswordAsync loads one user, turns the
 * Membership hash, salt and format into a new PasswordHash through
 * ConvertPasswordToIdentityFormat, and saves it with UserManager. The count and preview methods
 * read the same two sets, users and profile user IDs, to report progress without changing data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using QlmLicenseLib;
using QlmServerHelper.Data;

namespace QlmServerUtils
{
    /// <summary>
    /// Service to migrate users from ASP.NET Membership (aspnet_Membership tables)
    /// to ASP.NET Identity (AspNetUsers tables)
    /// </summary>
    public class MembershipMigrationService
    {
        /// <summary>
        /// Used to read the user set, look up single users, read their roles and save password
        /// changes.
        /// </summary>
        private readonly UserManager<QlmIdentityUser> _userManager;
        private readonly RoleManager<IdentityRole> _roleManager;
        /// <summary>
        /// Holds the QlmProfiles set; profiles added in the migration loop stay tracked here until
        /// SaveChangesAsync.
        /// </summary>
        private readonly QlmIdentityDbContext _identityDbContext;
        private readonly ILogger<MembershipMigrationService> _logger;

        public MembershipMigrationService(
            UserManager<QlmIdentityUser> userManager,
            RoleManager<IdentityRole> roleManager,
            QlmIdentityDbContext identityDbContext,
            ILogger<MembershipMigrationService> logger = null)
        {
            _userManager = userManager ?? throw new ArgumentNullException(nameof(userManager));
            _roleManager = roleManager ?? throw new ArgumentNullException(nameof(roleManager));
            _identityDbContext = identityDbContext ?? throw new ArgumentNullException(nameof(identityDbContext));
            // The logger may be null, so every log call uses the null-conditional operator and
            // logging is then simply skipped.
            _logger = logger;
        }

        /// <summary>
        /// Main migration method - ensures all Identity users have QlmProfile records
        /// </summary>
        public async Task<MembershipMigrationResult> EnsureProfilesForAllUsersAsync(MembershipMigrationOptions options = null)
        {
            // A null options argument means a real run with the default vendor ID and user type
            // from a new MembershipMigrationOptions.
            if (options is null)
            {
                options = new MembershipMigrationOptions();
            }

            MembershipMigrationResult result = new MembershipMigrationResult
            {
                StartTime = DateTime.UtcNow
            };

            try
            {
                _logger?.LogInformation("MembershipMigrationService: Starting migration, DryRun={DryRun}", options.DryRun);

                // Load all Identity users
                List<QlmIdentityUser> identityUsers = await _userManager.Users.ToListAsync();
                // TotalUsersFound counts every user read, so it equals UsersSkipped plus
                // UsersMigrated plus UsersFailed when the loop finishes.
                result.TotalUsersFound = identityUsers.Count;

                _logger?.LogInformation("MembershipMigrationService: Found {Count} Identity users", identityUsers.Count);

                // Profile user IDs are read once into a HashSet so each user is checked in memory
                // instead of with one query per user; duplicate profile rows for one user collapse
                // to a single entry.
                var existingProfileUserIds = (await _identityDbContext.QlmProfiles.Select(p => p.UserId).ToListAsync()).ToHashSet();

                // Migrate each user who doesn't have a profile
                foreach (var identityUser in identityUsers)
                {
                    // The per-user try lets one failing user be recorded and the loop go on to the
                    // next user.
                    try
                    {
                        if (existingProfileUserIds.Contains(identityUser.Id))
                        {
                            _logger?.LogDebug("MembershipMigrationService: User {Username} already has profile, skipping", identityUser.UserName);
                            result.UsersSkipped++;
                            // Falls back to the user ID when UserName is null so the reported name
                            // lists never hold null entries.
                            result.SkippedUsernames.Add(identityUser.UserName ?? identityUser.Id);
                            continue;
                        }

                        // A dry run counts the user as migrated without adding anything, so the
                        // dry-run message reports how many profiles a real run would create.
                        if (options.DryRun)
                        {
                            _logger?.LogInformation("MembershipMigrationService: [DRY RUN] Would create profile for user {Username}", identityUser.UserName);
                            result.UsersMigrated++;
                            result.MigratedUsernames.Add(identityUser.UserName ?? identityUser.Id);
                            continue;
                        }

                        // Create the profile
                        QlmProfile profile = new QlmProfile
                        {
                            UserId = identityUser.Id,
                            VendorID = options.DefaultVendorId,
                            UserType = options.DefaultUserType,
                            LastModified = DateTime.UtcNow
                        };

                        _identityDbContext.QlmProfiles.Add(profile);
                        result.UsersMigrated++;
                        result.MigratedUsernames.Add(identityUser.UserName ?? identityUser.Id);

                        _logger?.LogInformation("MembershipMigrationService: Created profile for user {Username}", identityUser.UserName);
                    }
                    catch (Exception ex)
                    {
                        _logger?.LogError(ex, "MembershipMigrationService: Error migrating user {Username}",
                            identityUser.UserName);

                        // Example: 10 users where 3 already have profiles and 1 throws gives 3
                        // skipped, 6 migrated and 1 failed, and Success is false below.
                        result.UsersFailed++;
                        result.Errors.Add(new MembershipMigrationError
                        {
                            Username = identityUser.UserName ?? identityUser.Id,
                            Email = identityUser.Email ?? string.Empty,
                            ErrorMessage = ex.Message,
                            ExceptionDetails = ex.ToString()
                        });
                    }
                }

                // Save all changes
                if (!options.DryRun)
                {
                    // Profiles are only queued in the loop and written in one SaveChangesAsync
                    // call; if this save throws, the migrated count and names are cleared and
                    // the outer catch reports a critical error.
                    try
                    {
                        await _identityDbContext.SaveChangesAsync();
                    }
                    catch
                    {
                        result.UsersMigrated = 0;
                        result.MigratedUsernames.Clear();
                        throw;
                    }
                }

                // Success needs zero per-user failures; skipped users do not count against it.
                result.Success = result.UsersFailed == 0;
                result.Message = options.DryRun
                    ? $"Dry run completed. {result.UsersMigrated} users would be migrated, {result.UsersSkipped} would be skipped."
                    : $"Migration completed successfully. {result.UsersMigrated} users migrated, " +
                      $"{result.UsersSkipped} users skipped, {result.UsersFailed} users failed.";
            }
            catch (Exception ex)
            {
                // Reached on a failure outside the per-user handling, such as loading users or
                // profiles or the final save, so the error entry carries no username or email and
                // the message replaces the normal summary.
                _logger?.LogError(ex, "MembershipMigrationService: Critical error during migration");
                result.Success = false;
                result.Errors.Add(new MembershipMigrationError
                {
                    ErrorMessage = "Critical error during migration",
                    ExceptionDetails = ex.ToString()
                });
                result.Message = $"Migration failed with critical error: {ex.Message}";
            }
            finally
            {
                // Runs on both paths, so EndTime is set even after a critical error.
                result.EndTime = DateTime.UtcNow;
                _logger?.LogInformation("MembershipMigrationService: Migration completed in {Duration}, Success={Success}",
                    result.Duration, result.Success);
            }

            // Failures are reported through Success, Errors and Message rather than rethrown, so
            // callers must check Success.
            return result;
        }

        /// <summary>
        /// Convert a single ASP.NET Membership password to ASP.NET Identity format
        /// </summary>
        public async Task<bool> ConvertUserPasswordAsync(
            string userId,
            string? membershipPasswordHash,
            string? membershipPasswordSalt,
            int passwordFormat)
        {
            try
            {
                // Returns false for an unknown user, a failed update or any exception, so a false
                // result gives no reason; the reason only reaches the log.
                QlmIdentityUser? user = await _userManager.FindByIdAsync(userId);
                if (user is null)
                {
                    _logger?.LogWarning("MembershipMigrationService: User {UserId} not found for password conversion", userId);
                    return false;
                }

                string identityPasswordHash = ConvertPasswordToIdentityFormat(
                    membershipPasswordHash,
                    membershipPasswordSalt,
                    passwordFormat);

                // The hash is set on the loaded entity and only stored when UpdateAsync succeeds
                // below.
                user.PasswordHash = identityPasswordHash;

                IdentityResult updateResult = await _userManager.UpdateAsync(user);

                if (updateResult.Succeeded)
                {
                    _logger?.LogInformation("MembershipMigrationService: Successfully converted password for user {Username}", user.UserName);
                    return true;
                }

                _logger?.LogError("MembershipMigrationService: Failed to convert password for user {Username}. Errors: {Errors}",
                    user.UserName,
                    string.Join(", ", updateResult.Errors.Select(e => e.Description)));

                return false;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "MembershipMigrationService: Error converting password for user {UserId}", userId);
                return false;
            }
        }

        /// <summary>
        /// Convert ASP.NET Membership password hash to ASP.NET Identity format
        /// </summary>
        private string ConvertPasswordToIdentityFormat(
            string? membershipHash,
            string? membershipSalt,
            int passwordFormat)
        {
            /*
            PasswordFormat values in Membership:
            0 = Clear (plain text)
            1 = Hashed (SHA1 + salt)
            2 = Encrypted (not supported in this conversion)
            */

            switch (passwordFormat)
            {
                case 0: // Clear
                    // In format 0 the hash column holds the plain password, so that value is
                    // hashed afresh with Identity's PasswordHasher.
                    return HashPasswordWithIdentity(membershipHash);

                // The existing hash and salt are passed together to
                // MembershipPasswordHasher.WrapMembershipHash, which builds the value kept as
                // PasswordHash.
                case 1: // Hashed (SHA1 + salt)
                    // Store for lazy verification - legacy system will verify first time
                    return MembershipPasswordHasher<QlmIdentityUser>.WrapMembershipHash(
                        membershipHash,
                        membershipSalt);

                case 2: // Encrypted
                    // Cannot decrypt without the original machine key
                    // Force password reset
                    return MembershipPasswordHasher<QlmIdentityUser>.CreatePasswordResetMarker();

                // Any format other than 0, 1 or 2, such as 3 or -1, is handled like the encrypted
                // case and gets a reset marker.
                default:
                    return MembershipPasswordHasher<QlmIdentityUser>.CreatePasswordResetMarker();
            }
        }

        /// <summary>
        /// Hash a password using ASP.NET Identity's hasher (secure standard)
        /// </summary>
        private string HashPasswordWithIdentity(string password)
        {
            // A new hasher with default options is built per call, and HashPassword is given a
            // null user.
            PasswordHasher<QlmIdentityUser> hasher = new PasswordHasher<QlmIdentityUser>();
            return hasher.HashPassword(null, password);
        }

        /// <summary>
        /// Get count of users in Identity (useful for tracking migration progress)
        /// </summary>
        public async Task<int> GetIdentityUserCountAsync()
        {
            return await _userManager.Users.CountAsync();
        }

        /// <summary>
        /// Get count of users that have QlmProfile records
        /// </summary>
        public async Task<int> GetUsersWithProfileCountAsync()
        {
            // Counts profile rows rather than distinct users, so rows whose user no longer exists
            // are included and the result can differ from the users-with-profile figure.
            return await _identityDbContext.QlmProfiles.CountAsync();
        }

        /// <summary>
        /// Get count of users that need profiles
        /// </summary>
        public async Task<int> GetUsersWithoutProfileCountAsync()
        {
            // Only user IDs are read here, not whole user entities.
            List<string> userIds = await _userManager.Users.Select(u => u.Id).ToListAsync();
            var existingProfileUserIds = (await _identityDbContext.QlmProfiles.Select(p => p.UserId).ToListAsync()).ToHashSet();
            // Example: 5 users and 4 profiles, one of them for a user who no longer exists, gives
            // 2, whereas 5 minus 4 would give 1.
            return userIds.Count(id => !existingProfileUserIds.Contains(id));
        }

        /// <summary>
        /// Get a preview of users that will be migrated (for UI display)
        /// </summary>
        public async Task<List<MembershipUserPreview>> GetProfileMigrationPreviewAsync(int maxUsers = 100)
        {
            // maxUsers caps the users read before the profile check, so the list may hold users
            // who already have profiles, each flagged through WillBeMigrated.
            List<MembershipUserPreview> preview = new List<MembershipUserPreview>();

            // Get identity users
            List<QlmIdentityUser> identityUsers = await _userManager.Users
                .Take(maxUsers)
                .ToListAsync();

            var existingProfileUserIds = (await _identityDbContext.QlmProfiles.Select(p => p.UserId).ToListAsync()).ToHashSet();

            foreach (var user in identityUsers)
            {
                // Roles are read with a separate query for each user, so the number of queries
                // grows with maxUsers.
                var roles = await _userManager.GetRolesAsync(user);
                bool alreadyHasProfile = existingProfileUserIds.Contains(user.Id);

                // IsApproved comes from EmailConfirmed, and AlreadyExistsInIdentity is always true
                // because every entry comes from the Identity user set.
                preview.Add(new MembershipUserPreview
                {
                    Username = user.UserName ?? user.Id,
                    Email = user.Email ?? string.Empty,
                    IsApproved = user.EmailConfirmed,
                    IsLockedOut = user.LockoutEnd.HasValue && user.LockoutEnd.Value > DateTimeOffset.UtcNow,
                    Roles = roles.ToList(),
                    AlreadyExistsInIdentity = true,
                    WillBeMigrated = !alreadyHasProfile,
                    CreateDate = DateTime.MinValue,
                    LastLoginDate = DateTime.MinValue,
                    PasswordFormat = -1
                });
            }

            return preview;
        }
    }
}
