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
    /// Service for migrating users from legacy QLM credentials to ASP.NET Core Identity.
    /// Creates missing QlmProfile records for Identity users and converts legacy
    /// membership password hashes.
    /// </summary>
    public class MembershipMigrationService
    {
        private readonly UserManager<QlmIdentityUser> _userManager;
        private readonly RoleManager<IdentityRole> _roleManager;
        private readonly QlmIdentityDbContext _identityDbContext;
        private readonly ILogger<MembershipMigrationService> _logger;

        public MembershipMigrationService(
            UserManager<QlmIdentityUser> userManager,
            RoleManager<IdentityRole> roleManager,
            QlmIdentityDbContext identityDbContext,
            ILogger<MembershipMigrationService> logger = null)
        {
            // The three dependencies are required, and missing ones fail at construction rather
            // than on first use.
            _userManager = userManager ?? throw new ArgumentNullException(nameof(userManager));
            _roleManager = roleManager ?? throw new ArgumentNullException(nameof(roleManager));
            _identityDbContext = identityDbContext ?? throw new ArgumentNullException(nameof(identityDbContext));
            // The logger is optional. Every logging call uses ?. so a null logger silently
            // disables logging.
            _logger = logger;
        }

        /// <summary>
        /// Ensures all existing IdentityUsers have corresponding QlmProfiles.
        /// 
        /// Users that already have a profile are skipped, so running it multiple times is safe.
        /// </summary>
        public async Task<MembershipMigrationResult> EnsureProfilesForAllUsersAsync(
            MembershipMigrationOptions options = null)
        {
            // A null options argument runs with the defaults in MembershipMigrationOptions.
            options = options ?? new MembershipMigrationOptions();
            var result = new MembershipMigrationResult
            {
                StartTime = DateTime.UtcNow
            };

            try
            {
                _logger?.LogInformation(
                    "Starting profile creation for all users. DryRun: {DryRun}", 
                    options.DryRun);

                // Get all Identity users
                var allIdentityUsers = await _userManager.Users.ToListAsync();
                // For a run that finishes without an outer error, TotalUsersFound equals
                // UsersMigrated + UsersSkipped + UsersFailed. Each user lands in exactly one
                // bucket.
                result.TotalUsersFound = allIdentityUsers.Count;

                _logger?.LogInformation("Found {Count} Identity users to process", allIdentityUsers.Count);

                // Get all user ids with profiles at once for efficient lookups
                var existingProfileUserIds = await _identityDbContext.QlmProfiles
                    .Select(q => q.UserId)
                    .ToListAsync();
                
                // The set gives constant-time lookups per user instead of a scan of the list.
                // Profile rows whose UserId matches no Identity user are loaded here but never
                // touched.
                var profileUserIdSet = existingProfileUserIds.ToHashSet();

                // Process each user
                foreach (var user in allIdentityUsers)
                {
                    try
                    {
                        // Check if profile already exists
                        if (profileUserIdSet.Contains(user.Id))
                        {
                            _logger?.LogDebug("Profile already exists for user: {Username}", user.UserName);
                            result.UsersSkipped++;
                            // When UserName is null the Id is recorded instead, so every list
                            // entry stays non-null.
                            result.SkippedUsernames.Add(user.UserName ?? user.Id);
                            continue;
                        }

                        // The dry-run check comes after the skip check. Users who already have
                        // profiles are reported as skipped in both modes, and the dry-run migrated
                        // count matches what a real run would queue.
                        if (options.DryRun)
                        {
                            // In dry run mode, just count but don't create
                            _logger?.LogInformation("[DRY RUN] Would create profile for user: {Username}", user.UserName);
                            // In dry-run mode nothing is added to the context, so the save below
                            // is also skipped.
                            result.UsersMigrated++;
                            result.MigratedUsernames.Add(user.UserName ?? user.Id);
                            continue;
                        }

                        // Create profile
                        var profile = new QlmProfile
                        {
                            UserId = user.Id,
                            VendorID = options.DefaultVendorId,
                            UserType = options.DefaultUserType,
                            LastModified = DateTime.UtcNow
                        };

                        // Add only tracks the profile. Nothing reaches the database until the
                        // single save after the loop.
                        _identityDbContext.QlmProfiles.Add(profile);
                        result.UsersMigrated++;
                        result.MigratedUsernames.Add(user.UserName ?? user.Id);

                        _logger?.LogDebug("Created profile for user: {Username}", user.UserName);
                    }
                    catch (Exception ex)
                    {
                        _logger?.LogError(ex, "Failed to create profile for user: {Username}", user.UserName);
                        // A failure for one user is recorded and the loop continues with the rest.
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

                // Save profile changes (unless dry run)
                if (!options.DryRun)
                {
                    // All new profiles are written in this one save, after the loop. If it throws,
                    // the outer catch sets Success to false, but UsersMigrated and
                    // MigratedUsernames still list the profiles that were queued.
                    await _identityDbContext.SaveChangesAsync();
                }

                // Skipped users do not affect Success; only per-user failures do.
                result.Success = result.UsersFailed == 0;
                result.Message = options.DryRun 
                    ? $"Dry run complete. Would have migrated {result.UsersMigrated} users, skipped {result.UsersSkipped}."
                    : $"Migration complete. Successfully migrated {result.UsersMigrated} users, skipped {result.UsersSkipped}, failed {result.UsersFailed}.";
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Unexpected error during profile migration");
                result.Success = false;
                result.Message = $"Migration failed with error: {ex.Message}";
                result.Errors.Add(new MembershipMigrationError
                {
                    ErrorMessage = "Unexpected migration error",
                    ExceptionDetails = ex.ToString()
                });
            }
            finally
            {
                // EndTime is set in finally, so Duration is available even when the run failed.
                result.EndTime = DateTime.UtcNow;
                _logger?.LogInformation("Profile migration completed in {Duration}. Success: {Success}", 
                    result.Duration, result.Success);
            }

            return result;
        }

        /// <summary>
        /// Converts a legacy QLM password to an Identity password hash and stores it on the user.
        /// Clear passwords are hashed, hashed passwords are wrapped, and any other format
        /// gets a marker that forces a password reset.
        /// </summary>
        public async Task<bool> ConvertUserPasswordAsync(
            string userId,
            string membershipPasswordHash,
            string membershipPasswordSalt,
            int passwordFormat)
        {
            var user = await _userManager.FindByNameAsync(userId);
            // An unknown user changes nothing and returns false, the same result as a failed
            // update. Callers cannot tell the two cases apart from the return value.
            if (user == null)
            {
                _logger?.LogWarning("User not found for password conversion: {UserId}", userId);
                return false;
            }

            // Convert the legacy hash to the Identity format
            var forcedResetHash = ConvertMembershipHash(
                membershipPasswordHash,
                membershipPasswordSalt,
                passwordFormat);

            // Set the user's password hash
            user.PasswordHash = forcedResetHash;
            // UpdateAsync writes the new hash straight away. It does not wait for any later
            // SaveChangesAsync on the context.
            var result = await _userManager.UpdateAsync(user);

            if (result.Succeeded)
            {
                _logger?.LogInformation("Password marked for reset for user: {UserId}", user.UserName);
                return true;
            }
            else
            {
                var errors = string.Join("; ", result.Errors.Select(e => e.Description));
                _logger?.LogWarning("Failed to mark password for reset for user {UserId}: {Errors}", 
                    user.UserName, errors);
                return false;
            }
        }

        /// <summary>
        /// Converts legacy MembershipUsers hash to Identity password hash or reset marker.
        /// </summary>
        private string ConvertMembershipHash(string password, string passwordSalt, int passwordFormat)
        {
            // The format arrives as a raw int. Any value outside the three known formats, such as
            // a negative or unexpected number, falls to the default arm and gets a reset marker,
            // never an exception.
            return passwordFormat switch
            {
                // Clear password - hash it
                (int)MembershipPasswordFormat.Clear => HashClearPassword(password),
                
                // Already hashed - wrap it
                (int)MembershipPasswordFormat.Hashed => MembershipPasswordHasher<QlmIdentityUser>
                    .WrapMembershipHash(password, passwordSalt),
                
                // Encrypted - force reset
                (int)MembershipPasswordFormat.Encrypted => MembershipPasswordHasher<QlmIdentityUser>
                    .CreatePasswordResetMarker(),
                
                // Default - force reset
                _ => MembershipPasswordHasher<QlmIdentityUser>.CreatePasswordResetMarker()
            };
        }

        /// <summary>
        /// Hashes a clear text password using ASP.NET Core Identity's password hasher.
        /// </summary>
        private string HashClearPassword(string password)
        {
            // With null options the hasher uses its default settings. The default hasher does not
            // read the user argument, so passing null below is accepted.
            var passwordHasher = new PasswordHasher<QlmIdentityUser>(null);
            return passwordHasher.HashPassword(null, password);
        }

        /// <summary>
        /// Gets the number of Identity users in the system.
        /// Useful for monitoring migration progress and verifying profile creation.
        /// </summary>
        public async Task<int> GetIdentityUserCountAsync()
        {
            return await _userManager.Users.CountAsync();
        }

        /// <summary>
        /// Gets the number of QlmProfile records.
        /// When this reaches parity with total Identity users, migration is complete.
        /// </summary>
        public async Task<int> GetUsersWithProfileCountAsync()
        {
            // This counts every profile row, orphans included. It can equal the user count while
            // some users still have no profile.
            return await _identityDbContext.QlmProfiles.CountAsync();
        }

        /// <summary>
        /// Gets the number of Identity users who don't have QlmProfile records yet.
        /// These users are candidates for profile creation during migration.
        /// </summary>
        public async Task<int> GetUsersWithoutProfileCountAsync()
        {
            var identityUserIds = await _userManager.Users
                .Select(u => u.Id)
                .ToListAsync();
            var profileUserIds = await _identityDbContext.QlmProfiles
                .Select(q => q.UserId)
                .ToListAsync();

            var profileUserIdSet = profileUserIds.ToHashSet();
            // Example: 5 users, where 2 have profiles and 1 orphan profile row exists, gives 5 - 2
            // = 3. Orphan rows never reduce this count.
            return identityUserIds.Count(id => !profileUserIdSet.Contains(id));
        }

        /// <summary>
        /// Gets a preview of users that would be affected by profile migration.
        /// Useful for understanding the scale of migration before running it.
        /// </summary>
        public async Task<List<MembershipUserPreview>> GetProfileMigrationPreviewAsync(int maxUsers = 100)
        {
            var previews = new List<MembershipUserPreview>();

            // Get sample Identity users
            var identityUsers = await _userManager.Users.Take(maxUsers).ToListAsync();
            var existingProfileUserIds = await _identityDbContext.QlmProfiles
                .Select(q => q.UserId)
                .ToListAsync();
            
            var profileUserIdSet = existingProfileUserIds.ToHashSet();

            foreach (var user in identityUsers)
            {
                var hasProfile = profileUserIdSet.Contains(user.Id);

                previews.Add(new MembershipUserPreview
                {
                    Username = user.UserName ?? user.Id,
                    Email = user.Email ?? string.Empty,
                    IsApproved = user.IsApproved,
                    IsLockedOut = user.LockoutEnd.HasValue && user.LockoutEnd.Value > DateTimeOffset.UtcNow,
                    CreateDate = DateTime.MinValue, // Identity doesn't track this directly
                    LastLoginDate = DateTime.MinValue,
                    PasswordFormat = -1, // Not applicable for Identity
                    Roles = (await _userManager.GetRolesAsync(user)).ToList(),
                    AlreadyExistsInIdentity = true,
                    WillBeMigrated = !hasProfile
                });
            }

            return previews;
        }
    }
}
