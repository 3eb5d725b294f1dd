/*
 * Backfills and inspects data for accounts moved from a legacy membership store into ASP.NET Core
 * Identity. The profile migration reads every Identity user and the user ids of existing
 * QlmProfile rows. It queues a profile for each user without one and saves them all in one
 * SaveChangesAsync call, or only counts them on a dry run, and reports the outcome in a
 * MembershipMigrationResult. The password migration turns a legacy hash, salt and format code into
 * the stored PasswordHash of one user. The remaining methods count users and profiles and build a
 * per-user preview, reading through both UserManager and the Identity DbContext.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using QlmServerHelper.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace QlmServerUtils
{
    /// <summary>
    /// Holds no state of its own beyond the injected services, so each call re-reads users and
    /// profiles from the store.
    /// </summary>
    public class MembershipMigrationService
    {
        private readonly UserManager<QlmIdentityUser> _userManager;
        private readonly RoleManager<IdentityRole> _roleManager;
        private readonly QlmIdentityDbContext _identityDbContext;
        private readonly ILogger<MembershipMigrationService> _logger;

        /// <summary>
        /// The user manager, role manager and DbContext are required and throw
        /// ArgumentNullException when null. The logger may be null because every logging call uses
        /// the null-conditional operator.
        /// </summary>
        public MembershipMigrationService(
            UserManager<QlmIdentityUser> userManager,
            RoleManager<IdentityRole> roleManager,
            QlmIdentityDbContext identityDbContext,
            ILogger<MembershipMigrationService> logger = null)
        {
            _userManager = userManager ?? throw new ArgumentNullException(nameof(userManager));
            _roleManager = roleManager ?? throw new ArgumentNullException(nameof(roleManager));
            _identityDbContext = identityDbContext ?? throw new ArgumentNullException(nameof(identityDbContext));
            _logger = logger;
        }

        #region Profile Migration

        public async Task<MembershipMigrationResult> EnsureProfilesForAllUsersAsync(MembershipMigrationOptions options = null)
        {
            // A null options argument falls back to a default MembershipMigrationOptions instance,
            // so the option reads below need no null checks.
            options ??= new MembershipMigrationOptions();
            var result = new MembershipMigrationResult
            {
                StartedUtc = DateTime.UtcNow
            };

            try
            {
                var users = await _userManager.Users.ToListAsync();
                result.TotalUsersFound = users.Count;

                _logger?.LogInformation("EnsureProfilesForAllUsersAsync started. DryRun={DryRun}, UsersFound={UsersFound}",
                    options.DryRun, users.Count);

                // Only the UserId column of the profile rows is loaded, into a hash set, so each
                // user's check is a lookup in memory rather than a query per user.
                var existingProfileUserIds = await _identityDbContext.Set<QlmProfile>()
                    .Select(p => p.UserId)
                    .ToListAsync();

                var existingSet = existingProfileUserIds.ToHashSet();

                foreach (var user in users)
                {
                    try
                    {
                        if (existingSet.Contains(user.Id))
                        {
                            // Users that already have a profile are counted and listed only when
                            // IncludeSkippedUsersInResult is set. Otherwise SkippedUsers stays 0
                            // even though they are skipped. For example, with 10 users of whom 7
                            // have profiles and the flag off, the result shows skipped=0 and
                            // missing=3.
                            if (options.IncludeSkippedUsersInResult)
                            {
                                _logger?.LogDebug("Skipping user {UserId} because profile already exists.", user.UserName ?? user.Id);
                                result.SkippedUsers++;
                                result.UsersWithExistingProfile.Add(user.UserName ?? user.Id);
                            }

                            continue;
                        }

                        _logger?.LogInformation("Profile missing for user {UserId}.", user.UserName ?? user.Id);

                        // On a dry run, MissingProfilesCreated counts profiles that would be
                        // created, and no entity is added to the context.
                        if (options.DryRun)
                        {
                            result.MissingProfilesCreated++;
                            result.MissingProfileUsers.Add(user.UserName ?? user.Id);
                            continue;
                        }

                        // The name and country come from the options, so every backfilled profile
                        // gets the same placeholder values. LastLoginDate is set to the time of
                        // the run.
                        var profile = new QlmProfile
                        {
                            UserId = user.Id,
                            UserName = user.UserName,
                            FirstName = options.DefaultFirstName,
                            LastName = options.DefaultLastName,
                            CountryId = options.DefaultCountryId,
                            LastLoginDate = DateTime.UtcNow
                        };

                       // Add only tracks the entity. Nothing is written until the single
                       // SaveChangesAsync after the loop.
                       _identityDbContext.Set<QlmProfile>().Add(profile);

                        result.MissingProfilesCreated++;
                        result.MissingProfileUsers.Add(user.UserName ?? user.Id);

                        _logger?.LogInformation("Created profile for user {UserId}.", user.Id);
                    }
                    catch (Exception ex)
                    {
                        // A failure for one user is recorded against that user, and the loop moves
                        // on to the next user.
                        _logger?.LogError(ex, "Error processing profile creation for user {UserId}.", user.Id);
                        result.Errors++;
                        result.Details.Add(new MembershipMigrationError
                        {
                            User = user.UserName ?? user.Id,
                            Message = ex.Message,
                            ExceptionType = ex.GetType().FullName,
                            TimestampUtc = DateTime.UtcNow
                        });
                    }
                }

                if (!options.DryRun)
                {
                    // A failure while saving escapes to the outer catch. The counters already
                    // incremented then stay in the result while Success becomes false.
                    var changed = await _identityDbContext.SaveChangesAsync();
                    _logger?.LogInformation("SaveChangesAsync completed. RowsChanged={RowsChanged}", changed);
                }

                // Success means no per-user errors. It is overwritten with false if the outer
                // catch runs.
                result.Success = result.Errors == 0;
                result.Message = options.DryRun
                    ? $"Profile migration dry run complete. Missing profiles found={result.MissingProfilesCreated}, skipped={result.SkippedUsers}, errors={result.Errors}"
                    : $"Profile migration complete. Missing profiles created={result.MissingProfilesCreated}, skipped={result.SkippedUsers}, errors={result.Errors}";
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "EnsureProfilesForAllUsersAsync failed.");
                result.Success = false;
                result.Message = $"Profile migration failed: {ex.Message}";
                // The placeholder user "<global>" marks an error that is not tied to a single
                // user, such as a failed load or save.
                result.Details.Add(new MembershipMigrationError
                {
                    User = "<global>",
                    Message = ex.Message,
                    ExceptionType = ex.GetType().FullName,
                    TimestampUtc = DateTime.UtcNow
                });
            }
            finally
            {
                // FinishedUtc is set in finally so it is recorded on both success and failure,
                // before Elapsed is logged.
                result.FinishedUtc = DateTime.UtcNow;
                _logger?.LogInformation("EnsureProfilesForAllUsersAsync finished. ElapsedMs={ElapsedMs}, Success={Success}",
                    result.Elapsed.TotalMilliseconds, result.Success);
            }

            return result;
        }

        #endregion

        #region Password Migration

        /// <summary>
        /// Converts a legacy membership password into the password hash stored for an Identity user.
        /// </summary>
        public async Task<bool> ConvertUserPasswordAsync(
            string userId,
            string membershipPasswordHash,
            string membershipPasswordSalt,
            int passwordFormat)
        {
            // An unknown id returns false without touching the store.
            var user = await _userManager.FindByIdAsync(userId);
            if (user == null)
            {
                _logger?.LogWarning("User not found for password conversion: {userId}", userId);
                return false;
            }

            // The converted value is assigned straight to PasswordHash instead of being set
            // through a password-setting call. The stored string is therefore exactly what
            // ConvertLegacyPasswordToken returns.
            string legacyToken = ConvertLegacyPasswordToken(
                membershipPasswordHash,
                membershipPasswordSalt,
                passwordFormat);

            // Update and save Identity password hash
            user.PasswordHash = legacyToken;
            // A failed update returns false and logs the Identity error descriptions joined with
            // commas.
            var updateResult = await _userManager.UpdateAsync(user);

            if (!updateResult.Succeeded)
            {
                _logger?.LogError(
                    "Password update failed for user {UserId}: {Errors}",
                    user.UserName,
                    string.Join(", ", updateResult.Errors.Select(e => e.Description)));
                return false;
            }

            _logger?.LogInformation("Password successfully migrated for user {UserId}", user.UserName);
            return true;
        }

        /// <summary>
        /// Converts a MembershipUser password into an ASP.NET Core Identity-compatible hash.
        /// </summary>
        private string ConvertLegacyTokenToIdentityHash(string legacyToken)
        {
            var passwordHasher = new PasswordHasher<QlmIdentityUser>();
            // A fresh PasswordHasher is created on each call, and null is passed as the user
            // argument.
            return passwordHasher.HashPassword(null, legacyToken);
        }

        private string ConvertLegacyPasswordToken(
            string passwordHash,
            string passwordSalt,
            int passwordFormat)
        {
            // Format 0 is run through the Identity password hasher and format 1 is wrapped so that
            // MembershipPasswordHasher verifies it. Format 2 and any other value get a marker
            // that forces a password reset.
            switch (passwordFormat)
            {
                case 1: // Hashed
                    return MembershipPasswordHasher<QlmIdentityUser>.WrapMembershipHash(passwordHash, passwordSalt);
                case 0: // Cleartext
                    return ConvertLegacyTokenToIdentityHash(passwordHash);
                case 2: // Encrypted
                default:
                    return MembershipPasswordHasher<QlmIdentityUser>.CreatePasswordResetMarker();
            }
        }
        #endregion

        #region User Counts

        /// <summary>
        /// Counts Identity users with a query on the store, without loading them into memory.
        /// </summary>
        public async Task<int> GetIdentityUserCountAsync()
        {
            return await _userManager.Users.CountAsync();
        }

        /// <summary>
        /// Counts profile rows, including any whose UserId matches no Identity user.
        /// </summary>
        public async Task<int> GetUsersWithProfileCountAsync()
        {
            return await _identityDbContext.Set<QlmProfile>()
                .CountAsync();
        }

        /// <summary>
        /// The result is not always the user count minus the profile count, because only user ids
        /// missing from the profile set are counted. For example, with 10 users and 8 profiles, one
        /// of which points at no user, this returns 3 while the difference is 2.
        /// </summary>
        public async Task<int> GetUsersWithoutProfileCountAsync()
        {
            var existingProfileUserIds = await _identityDbContext.Set<QlmProfile>()
                .Select(p => p.UserId)
                .ToListAsync();

            var existingSet = existingProfileUserIds.ToHashSet();

            // The in-memory id set is used inside the CountAsync predicate, so the count runs
            // against the users query.
            return await _userManager.Users.CountAsync(u =>
                !existingSet.Contains(u.Id));
        }

        public async Task<List<MembershipUserPreview>> GetProfileMigrationPreviewAsync(int maxUsers = 100)
        {
            var preview = new List<MembershipUserPreview>();
            // At most maxUsers users are taken. No ordering is applied before Take.
            var users = await _userManager.Users.Take(maxUsers).ToListAsync();

            var existingProfileUserIds = await _identityDbContext.Set<QlmProfile>()
                .Select(p => p.UserId)
                .ToListAsync();

            var existingSet = existingProfileUserIds.ToHashSet();

            foreach (var user in users)
            {
                var hasProfile = existingSet.Contains(user.Id);
                // Roles are fetched with a separate call for each previewed user.
                IList<string> roles = await _userManager.GetRolesAsync(user);

                // Missing values are replaced with placeholders: an empty email, DateTime.MinValue
                // for missing dates and -1 for an unknown failed-attempt count. A user counts as
                // locked out only when lockout is enabled and LockoutEnd lies in the future, so a
                // LockoutEnd in the past gives false.
                preview.Add(new MembershipUserPreview
                {
                    UserName = user.UserName ?? user.Id,
                    Email = user.Email ?? string.Empty,
                    Roles = roles.ToList(),
                    HasProfile = hasProfile,
                    LastActivityDate = user.LastActivityDate ?? DateTime.MinValue,
                    LastLockoutDate = user.LastLockoutDate ?? DateTime.MinValue,
                    LastLoginDate = user.LastLoginDate ?? DateTime.MinValue,
                    FailedPasswordAttemptCount = user.FailedPasswordAttemptCount ?? -1,
                    IsLockedOut = user.LockoutEnabled && user.LockoutEnd.HasValue && user.LockoutEnd.Value > DateTimeOffset.UtcNow
                });
            }

            return preview;
        }

        #endregion
    }
}
