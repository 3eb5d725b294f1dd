/*
 * Creates the missing rows in QlmProfiles for identity users and rewrites stored legacy passwords
 * into a value saved as the user's PasswordHash. The profile pass loads every user and every
 * profile UserId and builds a set from those IDs. It queues a profile for each user whose ID is
 * not in the set, then saves them all in one call at the end unless the run is a dry run. The
 * count and preview methods repeat the same user-against-profile-ID comparison on their own, so
 * they can be called before or after a migration, in any order. Password conversion picks a value
 * from a legacy format code, stores it on the user and saves it through the user manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using QlmServerHelper.Data;

namespace QlmServerUtils
{
    /// <summary>
    /// Service for migrating legacy .NET Membership users to Core Identity
    /// </summary>
    public class MembershipMigrationService
    {
        private readonly UserManager<QlmIdentityUser> _userManager;
        private readonly RoleManager<IdentityRole> _roleManager;
        private readonly QlmIdentityDbContext _identityDbContext;
        /// <summary>
        /// This may be null, and every log call uses ?. on it, so a service built without a logger
        /// runs without logging.
        /// </summary>
        private readonly ILogger<MembershipMigrationService>? _logger;

        public MembershipMigrationService(
            UserManager<QlmIdentityUser> userManager,
            RoleManager<IdentityRole> roleManager,
            QlmIdentityDbContext identityDbContext,
            ILogger<MembershipMigrationService>? logger = null)
        {
            _userManager = userManager ?? throw new ArgumentNullException(nameof(userManager));
            _roleManager = roleManager ?? throw new ArgumentNullException(nameof(roleManager));
            _identityDbContext = identityDbContext ?? throw new ArgumentNullException(nameof(identityDbContext));
            _logger = logger;
        }

        /// <summary>
        /// Main method to ensure all users have profiles
        /// </summary>
        public async Task<MembershipMigrationResult> EnsureProfilesForAllUsersAsync(
            MembershipMigrationOptions options = null)
        {
            // A null argument gets a fresh options object, so DryRun, DefaultVendorId and
            // DefaultUserType take whatever defaults that class gives them.
            options ??= new MembershipMigrationOptions();

            var result = new MembershipMigrationResult
            {
                StartTime = DateTime.UtcNow
            };

            try
            {
                _logger?.LogInformation("Starting profile migration. Dry run: {DryRun}", options.DryRun);

                // Get all active users
                var allUsers = await _userManager.Users.ToListAsync();
                result.TotalUsersFound = allUsers.Count;

                _logger?.LogInformation("Found {Count} total users", allUsers.Count);

                // Get all existing profile user IDs
                var existingProfileUserIds = await _identityDbContext.QlmProfiles
                    .Select(p => p.UserId)
                    .ToListAsync();

                // The set makes each membership test a constant-time lookup and collapses
                // duplicate UserIds, so a user with two profile rows is still skipped once.
                // Profile IDs that match no user are never looked at.
                var profileUserIdSet = existingProfileUserIds.ToHashSet();

                // Find users without profiles
                foreach (var user in allUsers)
                {
                    try
                    {
                        // With 10 users of whom 7 already have profiles, 7 users are skipped here
                        // and 3 reach the creation branch, giving UsersMigrated 3 and UsersSkipped
                        // 7.
                        if (profileUserIdSet.Contains(user.Id))
                        {
                            _logger?.LogDebug("User {Username} already has a profile, skipping", user.UserName);
                            result.UsersSkipped++;
                            result.SkippedUsernames.Add(user.UserName ?? user.Id);
                            continue;
                        }

                        // In a dry run nothing is added to the context, but the user is still
                        // counted as migrated below, so a dry run reports the same counts a real
                        // run would.
                        if (!options.DryRun)
                        {
                            // Create profile
                            var profile = new QlmProfile
                            {
                                UserId = user.Id,
                                VendorID = options.DefaultVendorId,
                                UserType = options.DefaultUserType,
                                LastModified = DateTime.UtcNow
                            };

                            // Adding only tracks the profile. Nothing is written until the single
                            // SaveChangesAsync after the loop, so this per-user catch never sees
                            // database errors. A failed save reaches the outer catch, which clears
                            // the migrated count and names, as no profile was written.
                            _identityDbContext.QlmProfiles.Add(profile);

                            _logger?.LogInformation("Created profile for user: {Username}", user.UserName);
                        }
                        else
                        {
                            _logger?.LogInformation("[DRY RUN] Would create profile for user: {Username}", user.UserName);
                        }

                        result.UsersMigrated++;
                        result.MigratedUsernames.Add(user.UserName ?? user.Id);
                    }
                    catch (Exception ex)
                    {
                        _logger?.LogError(ex, "Error processing user {Username}", user.UserName);
                        result.UsersFailed++;
                        result.Errors.Add(new MembershipMigrationError
                        {
                            Username = user.UserName ?? user.Id,
                            Email = user.Email ?? string.Empty,
                            ErrorMessage = ex.Message,
                            ExceptionDetails = ex.ToString()
                        });
                    }
                }

                // Save changes if not a dry run
                if (!options.DryRun)
                {
                    // This is the only database write in the method. Dry runs skip it, so the
                    // context is left with no pending changes.
                    await _identityDbContext.SaveChangesAsync();
                }

                // Success depends only on per-user failures, so an empty user table gives Success
                // true with 0 found and 0 migrated.
                result.Success = result.UsersFailed == 0;
                result.Message = options.DryRun
                    ? $"[DRY RUN] Would migrate {result.UsersMigrated} users, skip {result.UsersSkipped} users with existing profiles"
                    : $"Successfully migrated {result.UsersMigrated} users, skipped {result.UsersSkipped} existing profiles, failed {result.UsersFailed}";
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Critical error during profile migration");
                // Only the migrated figures are reset. UsersSkipped, UsersFailed and
                // SkippedUsernames keep what they held when the exception was thrown, and
                // TotalUsersFound stays 0 if loading the users failed.
                result.UsersMigrated = 0;
                result.MigratedUsernames.Clear();
                result.Success = false;
                result.Message = $"Critical error during migration: {ex.Message}";
                result.Errors.Add(new MembershipMigrationError
                {
                    ErrorMessage = "Critical error",
                    ExceptionDetails = ex.ToString()
                });
            }
            finally
            {
                // This is set in finally so EndTime and the logged duration exist on every path,
                // including the critical-error path.
                result.EndTime = DateTime.UtcNow;

                _logger?.LogInformation(
                    "Profile migration completed in {Duration}. Success: {Success}",
                    result.Duration,
                    result.Success);
            }

            return result;
        }

        /// <summary>
        /// Convert legacy membership password to Core Identity format
        /// </summary>
        public async Task<bool> ConvertUserPasswordAsync(
            string userId,
            string membershipPasswordHash,
            string? membershipPasswordSalt,
            int passwordFormat) // 0=Clear, 1=Hashed, 2=Encrypted
        {
            try
            {
                // A userId that finds no user returns false with a warning instead of throwing.
                // Exceptions from the lookup fall to the catch at the bottom.
                var user = await _userManager.FindByIdAsync(userId);
                if (user == null)
                {
                    _logger?.LogWarning("User {UserId} not found for password conversion", userId);
                    return false;
                }

                string marker = ConvertLegacyPasswordToIdentity(
                    membershipPasswordHash,
                    membershipPasswordSalt,
                    passwordFormat);

                // The field is assigned directly rather than through the user manager's password
                // methods, so whatever the conversion returns is stored as is. Nothing is
                // persisted until UpdateAsync.
                user.PasswordHash = marker;

                var result = await _userManager.UpdateAsync(user);

                if (result.Succeeded)
                {
                    _logger?.LogInformation("Password conversion required for user {UserId}", user.UserName);
                    return true;
                }
                else
                {
                    // Identity errors are joined into one string, so two failures log as "first,
                    // second".
                    _logger?.LogError(
                        "Failed to update user {UserId}: {Errors}",
                        user.UserName,
                        string.Join(", ", result.Errors.Select(e => e.Description)));

                    return false;
                }
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error converting password for user {UserId}", userId);
                // Every failure path returns false, so a caller cannot tell a missing user from a
                // save error except through the logs.
                return false;
            }
        }

        private string ConvertLegacyPasswordToIdentity(
            string? password,
            string? passwordSalt,
            int passwordFormat)
        {
            // Format 2 and any unlisted value, such as 3 or -1, all go to
            // CreatePasswordResetMarker, so an unknown format code never throws here.
            switch (passwordFormat)
            {
                case 0: // Clear text
                    // For format 0 the parameter named password holds the clear-text password
                    // itself, which is hashed here with the standard identity hasher.
                    return HashClearPassword(password);

                case 1: // Hashed
                    // The stored hash and salt are passed straight to WrapMembershipHash, and a
                    // null salt is passed on unchanged.
                    return MembershipPasswordHasher<QlmIdentityUser>.WrapMembershipHash(
                        password,
                        passwordSalt);

                case 2: // Encrypted
                    return MembershipPasswordHasher<QlmIdentityUser>.CreatePasswordResetMarker();

                default:
                    return MembershipPasswordHasher<QlmIdentityUser>.CreatePasswordResetMarker();
            }
        }

        private string HashClearPassword(string? password)
        {
            var hasher = new PasswordHasher<QlmIdentityUser>();
            // No user is passed to the hasher. A null password makes HashPassword throw
            // ArgumentNullException, which ConvertUserPasswordAsync catches and turns into false.
            return hasher.HashPassword(null!, password!);
        }

        /// <summary>
        /// Gets count of identity users
        /// </summary>
        public async Task<int> GetIdentityUserCountAsync()
        {
            return await _userManager.Users.CountAsync();
        }

        /// <summary>
        /// Gets count of users with profiles
        /// </summary>
        public async Task<int> GetUsersWithProfileCountAsync()
        {
            // This counts profile rows, including rows whose UserId matches no identity user, so
            // it can differ from the number of users who actually have a profile.
            return await _identityDbContext.QlmProfiles.CountAsync();
        }

        /// <summary>
        /// Gets count of users without profiles
        /// </summary>
        /// <remarks>
        /// Some system users (such as System.Web.Administration) may have profiles but no matching
        /// user records in the Core.Identity system. These are excluded from the comparison.
        /// </remarks>
        public async Task<int> GetUsersWithoutProfileCountAsync()
        {
            try
            {
                // Get all user IDs from Identity
                var allUserIds = await _userManager.Users
                    .Select(u => u.Id)
                    .ToListAsync();

                // Get all profile user IDs
                var profileUserIds = await _identityDbContext.QlmProfiles
                    .Select(p => p.UserId)
                    .ToListAsync();

                // Convert to HashSet for O(1) lookup performance
                var profileUserIdSet = profileUserIds.ToHashSet();

                // Count users without profiles
                // Some system users (such as System.Web.Administration) may have profiles but no matching
                // user records in the Core.Identity system. These are excluded from the comparison.
                var usersWithoutProfiles = allUserIds.Count(id => !profileUserIdSet.Contains(id));

                // With users a, b and c and profiles for b and an orphan x, this returns 2 (a and
                // c). Subtracting the profile count from the user count would give 3 - 2 = 1,
                // which is why this method compares IDs instead.
                return usersWithoutProfiles;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error getting users without profiles count");
                // -1 marks a failure because a real count is never negative. Callers must check
                // for it before using the value in arithmetic.
                return -1;
            }
        }

        /// <summary>
        /// Gets a preview of users that would be migrated
        /// </summary>
        public async Task<List<MembershipUserPreview>> GetProfileMigrationPreviewAsync(int maxUsers = 100)
        {
            var preview = new List<MembershipUserPreview>();

            try
            {
                // Every user is loaded before the maxUsers cap applies, so the cost grows with the
                // whole table, not with the preview size.
                var allUsers = await _userManager.Users.ToListAsync();
                var existingProfileUserIds = await _identityDbContext.QlmProfiles
                    .Select(p => p.UserId)
                    .ToListAsync();

                var profileUserIdSet = existingProfileUserIds.ToHashSet();

                foreach (var user in allUsers)
                {
                    // Every user is listed, as the other copies list them (the controller counts those with a profile, finds any user).
                    {
                        // IsApproved is always true here, and WillBeMigrated applies the same test
                        // that decides skipping in EnsureProfilesForAllUsersAsync. Roles are
                        // fetched with one awaited GetRolesAsync call per listed user.
                        preview.Add(new MembershipUserPreview
                        {
                            UserId = user.Id,
                            Username = user.UserName ?? user.Id,
                            Email = user.Email,
                            EmailConfirmed = user.EmailConfirmed,
                            IsApproved = true,
                            WillBeMigrated = !profileUserIdSet.Contains(user.Id),
                            Roles = (await _userManager.GetRolesAsync(user)).ToList()
                        });
                    }

                    // The limit is checked after adding, so 250 users with maxUsers 100 give 100
                    // entries, but maxUsers 0 or less still gives one entry when any user exists.
                    if (preview.Count >= maxUsers)
                        break;
                }
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so a partial list comes back. If
                // GetRolesAsync fails on the 40th user, the first 39 entries are returned.
                _logger?.LogError(ex, "Error getting profile migration preview");
            }

            return preview;
        }
    }
}
