/*
 * Reconciles ASP.NET Core Identity users with QlmProfile rows, and rewrites legacy membership
 * password hashes into values Identity can store. Profile creation loads every user and every
 * existing profile user id into memory and compares them through a hash set. It queues new
 * profiles on the shared QlmIdentityDbContext and saves them in one call at the end, unless a dry
 * run is requested. The count and preview methods repeat the same id comparison without writing
 * anything. Password conversion finds a user by id, picks an encoding from the membership password
 * format, and persists it through UserManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using QlmServerHelper.Data;
using QlmServerHelper.Data.Models;

namespace QlmServerUtils
{
    /// <summary>
    /// Service for migrating data from the old ASP.NET Membership tables to ASP.NET Core Identity and
    /// the new <see cref="QlmProfile"/> entity.
    /// </summary>
    public class MembershipMigrationService
    {
        private readonly UserManager<QlmIdentityUser> _userManager;
        private readonly RoleManager<IdentityRole> _roleManager;
        /// <summary>
        /// Profiles are added to this context's change tracker and written only by
        /// SaveChangesAsync, so other changes pending on the same instance are saved in that call
        /// too.
        /// </summary>
        private readonly QlmIdentityDbContext _identityDbContext;
        /// <summary>
        /// Optional. Every log call uses the null-conditional operator, so passing no logger turns
        /// logging off rather than failing.
        /// </summary>
        private readonly Microsoft.Extensions.Logging.ILogger<MembershipMigrationService> _logger;

        public MembershipMigrationService(
            UserManager<QlmIdentityUser> userManager,
            RoleManager<IdentityRole> roleManager,
            QlmIdentityDbContext identityDbContext,
            Microsoft.Extensions.Logging.ILogger<MembershipMigrationService> logger = null)
        {
            // Missing required dependencies fail here at construction, not later inside a
            // migration call.
            _userManager = userManager ?? throw new ArgumentNullException(nameof(userManager));
            _roleManager = roleManager ?? throw new ArgumentNullException(nameof(roleManager));
            _identityDbContext = identityDbContext ?? throw new ArgumentNullException(nameof(identityDbContext));
            _logger = logger;
        }

        /// <summary>
        /// Creates <see cref="QlmProfile"/> records for all Identity users that don't already have one.
        /// Returns the migration result.
        /// </summary>
        public async Task<MembershipMigrationResult> EnsureProfilesForAllUsersAsync(
            MembershipMigrationOptions options = null)
        {
            // A null argument means every setting takes the defaults of
            // MembershipMigrationOptions.
            options ??= new MembershipMigrationOptions();

            var result = new MembershipMigrationResult
            {
                StartedAt = DateTime.UtcNow
            };

            try
            {
                _logger?.LogInformation("Starting migration preview. DryRun={DryRun}", options.DryRun);

                // The whole user table is materialized, so memory use grows with the number of
                // users.
                var identityUsers = await _userManager.Users.ToListAsync();
                result.TotalIdentityUsers = identityUsers.Count;

                _logger?.LogInformation("Found {Count} Identity users to evaluate.", identityUsers.Count);

                var existingProfileUserIds = await _identityDbContext.Profiles
                    .Select(p => p.UserId)
                    .ToListAsync();

                // The set gives a constant-time lookup per user, and duplicate UserIds in Profiles
                // collapse into one entry. Example: users A, B and C with a profile only for A
                // give ExistingProfiles 1 and ProfilesCreated 2.
                var existingSet = existingProfileUserIds.ToHashSet();

                foreach (var user in identityUsers)
                {
                    try
                    {
                        // A user who already has a profile is counted and listed in SkippedUsers
                        // by UserName, or by Id when UserName is null.
                        if (existingSet.Contains(user.Id))
                        {
                            _logger?.LogDebug("Skipping user {UserName} because a profile already exists.", user.UserName);
                            result.ExistingProfiles++;
                            result.SkippedUsers.Add(user.UserName ?? user.Id);
                            continue;
                        }

                        // A dry run increments the same counters as a real run, so ProfilesCreated
                        // means "would be created" and the summary message can read it either way.
                        if (options.DryRun)
                        {
                            _logger?.LogInformation("Will create profile for user {UserName} because no profile exists.", user.UserName);
                            result.ProfilesCreated++;
                            result.CreatedUsers.Add(user.UserName ?? user.Id);
                            continue;
                        }

                        var profile = new QlmProfile
                        {
                            UserId = user.Id,
                            ProfileData = options.DefaultProfileData,
                            ProfileVersion = options.ProfileVersion,
                            CreatedOnUtc = DateTime.UtcNow
                        };

                        // Add only tracks the entity. A database failure appears at
                        // SaveChangesAsync, outside this per-user try, and is caught by the outer
                        // handler after the counters have already been incremented.
                        _identityDbContext.Profiles.Add(profile);
                        result.ProfilesCreated++;
                        result.CreatedUsers.Add(user.UserName ?? user.Id);

                        _logger?.LogInformation("Created profile for user {UserName}.", user.UserName);
                    }
                    catch (Exception userEx)
                    {
                        // A failure for one user is recorded and the loop moves on to the next
                        // user.
                        _logger?.LogError(userEx, "Failed to create profile for user {UserName}.", user.UserName);
                        result.TotalErrors++;
                        result.Errors.Add(new MembershipMigrationError
                        {
                            UserName = user.UserName ?? user.Id,
                            Email = user.Email ?? string.Empty,
                            Message = userEx.Message,
                            Exception = userEx.ToString()
                        });
                    }
                }

                if (!options.DryRun)
                {
                    await _identityDbContext.SaveChangesAsync();
                }

                // Success depends only on per-user errors, since an exception from loading or
                // saving jumps to the outer catch instead.
                result.Success = result.TotalErrors == 0;
                result.Message = options.DryRun
                    ? $"Dry run: {result.ProfilesCreated} profiles would be created, {result.ExistingProfiles} already exist."
                    : $"Migration complete: {result.ProfilesCreated} profiles created, {result.ExistingProfiles} already existed, {result.TotalErrors} errors.";
            }
            catch (Exception ex)
            {
                // The outer handler does not increment TotalErrors, so that count reflects
                // per-user failures only. Its error entry carries no user name or email.
                _logger?.LogError(ex, "Migration preview failed.");
                result.Success = false;
                result.Message = $"Migration preview failed: {ex.Message}";
                result.Errors.Add(new MembershipMigrationError
                {
                    Message = "Migration failed.",
                    Exception = ex.ToString()
                });
            }
            finally
            {
                // Runs on success and on failure alike, so CompletedAt is always set.
                result.CompletedAt = DateTime.UtcNow;
                _logger?.LogInformation(
                    "Migration preview ended. Success={Success}, Message={Message}",
                    result.Success,
                    result.Message);
            }

            return result;
        }

        /// <summary>
        /// Converts a single old membership password to an ASP.NET Core Identity password hash
        /// and stores it on the user.
        /// Returns true if the password was successfully converted.
        /// </summary>
        public async Task<bool> ConvertUserPasswordAsync(
            string userId,
            string membershipPasswordHash,
            string membershipPasswordSalt,
            int passwordFormat)
        {
            // An unknown id returns false and changes nothing.
            var user = await _userManager.FindByIdAsync(userId);

            if (user == null)
            {
                _logger?.LogWarning("User {UserId} not found for password conversion.", userId);
                return false;
            }

            var identityPasswordHash = ConvertPasswordHash(
                membershipPasswordHash,
                membershipPasswordSalt,
                passwordFormat);

            // The hash is assigned directly instead of through a set-password call, so no password
            // rules are applied to it. It is stored only once UpdateAsync succeeds.
            user.PasswordHash = identityPasswordHash;

            var updateResult = await _userManager.UpdateAsync(user);

            // On failure, all IdentityError descriptions are joined into one log line and false is
            // returned. The loaded user object still holds the new hash in memory.
            if (!updateResult.Succeeded)
            {
                var errors = string.Join(", ", updateResult.Errors.Select(e => e.Description));
                _logger?.LogError(
                    "Failed to update password for user {UserName}: {Errors}",
                    user.UserName,
                    errors);
                return false;
            }

            _logger?.LogInformation("Successfully converted password for user {UserName}.", user.UserName);
            return true;
        }

        private string ConvertPasswordHash(
            string membershipPasswordHash,
            string membershipPasswordSalt,
            int passwordFormat)
        {
            // Format 0 is hashed anew and format 1 is wrapped so that MembershipPasswordHasher
            // verifies it; format 2 and any unknown value get a marker that forces a password reset.
            return passwordFormat switch
            {
                0 => EncodePassword(membershipPasswordHash), // Clear
                1 => MembershipPasswordHasher<QlmIdentityUser>.WrapMembershipHash(membershipPasswordHash, membershipPasswordSalt), // Hashed
                2 => MembershipPasswordHasher<QlmIdentityUser>.CreatePasswordResetMarker(), // Encrypted
                _ => MembershipPasswordHasher<QlmIdentityUser>.CreatePasswordResetMarker()
            };
        }

        private string EncodePassword(string password)
        {
            // Uses the default Identity hasher options. The default hasher does not read the user
            // argument, and it generates a random salt, so hashing the same text twice gives two
            // different strings.
            return new PasswordHasher<QlmIdentityUser>(null).HashPassword(null, password);
        }

        /// <summary>
        /// Gets the total count of users in the Identity context.
        /// </summary>
        public async Task<int> GetIdentityUserCountAsync()
        {
            // The count runs in the database and loads no user rows.
            return await _userManager.Users.CountAsync();
        }

        /// <summary>
        /// Gets the total count of profiles in the QlmProfiles context.
        /// </summary>
        public async Task<int> GetUsersWithProfileCountAsync()
        {
            // Counts profile rows, so profiles whose UserId matches no current user are included
            // as well.
            return await _identityDbContext.Profiles.CountAsync();
        }

        /// <summary>
        /// Gets the count of Identity users that don't have profiles yet.
        /// </summary>
        public async Task<int> GetUsersWithoutProfileCountAsync()
        {
            var identityUserIds = await _userManager.Users.Select(u => u.Id).ToListAsync();
            var profileUserIds = await _identityDbContext.Profiles.Select(p => p.UserId).ToListAsync();

            var profileSet = profileUserIds.ToHashSet();

            // Counts only users whose id is missing from the profile set. Example: users A, B and
            // C, with profiles for A and for a user X who no longer exists, give 2.
            return identityUserIds.Count(id => !profileSet.Contains(id));
        }

        /// <summary>
        /// Gets a preview of users that would be migrated, showing first N users.
        /// </summary>
        public async Task<List<MembershipUserPreview>> GetProfileMigrationPreviewAsync(int maxUsers = 100)
        {
            var previews = new List<MembershipUserPreview>();

            // No ordering is applied, so the database decides which users fill the first maxUsers
            // slots.
            var users = await _userManager.Users
                .Take(maxUsers)
                .ToListAsync();

            // Loads every profile's UserId, not only those belonging to the previewed users.
            var existingUserIds = await _identityDbContext.Profiles
                .Select(p => p.UserId)
                .ToListAsync();

            var existingSet = existingUserIds.ToHashSet();

            foreach (var user in users)
            {
                var hasProfile = existingSet.Contains(user.Id);

                // MembershipUserId is always -1 and both membership dates are always
                // DateTime.MinValue, because nothing in this method reads them.
                var preview = new MembershipUserPreview
                {
                    MembershipUserId = -1,
                    UserName = user.UserName ?? user.Id,
                    Email = user.Email ?? string.Empty
                };

                preview.EmailConfirmed = user.EmailConfirmed;
                // A user counts as locked out only while LockoutEnd lies in the future. A past
                // LockoutEnd, or a null one, counts as unlocked.
                preview.IsLockedOut = user.LockoutEnd.HasValue && user.LockoutEnd.Value > DateTimeOffset.UtcNow;
                preview.MembershipDateCreated = DateTime.MinValue;
                preview.MembershipLastLogin = DateTime.MinValue;

                // Makes one roles query per user, which adds up to maxUsers extra round trips.
                var roleNames = await _userManager.GetRolesAsync(user);

                preview.Roles = roleNames.ToList();
                // Always true, because every previewed user is read from Identity.
                preview.HasNewMembership = true;
                preview.NeedsProfile = !hasProfile;

                previews.Add(preview);
            }

            return previews;
        }
    }
}
