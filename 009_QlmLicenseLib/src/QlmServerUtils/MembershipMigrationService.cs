/*
 * Creates missing QlmProfile rows for users already stored in ASP.NET Core Identity, turns old
 * Membership password data into a value written straight into a user's PasswordHash, and reports
 * counts and previews of profile coverage. The profile routine and the query methods work the same
 * way: they load every profile UserId into a HashSet once, then test each Identity user against it
 * in memory. Profile inserts are staged on the shared QlmIdentityDbContext and saved in one
 * SaveChangesAsync call after the loop. The password conversion works on one user at a time,
 * through UserManager.UpdateAsync.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using QlmServerHelper.Data;

namespace QlmServerUtils
{
    /// <summary>
    /// Service for creating QlmProfile records for existing users during Membership to Identity migration
    /// </summary>
    public class MembershipMigrationService
    {
        private readonly UserManager<QlmIdentityUser> _userManager;
        private readonly RoleManager<IdentityRole> _roleManager;
        private readonly QlmIdentityDbContext _db;
        private readonly ILogger<MembershipMigrationService> _logger;

        /// <summary>
        /// The three data dependencies are required and throw ArgumentNullException when null; the
        /// logger is optional, so every log call below uses the null-conditional operator.
        /// </summary>
        public MembershipMigrationService(
            UserManager<QlmIdentityUser> userManager,
            RoleManager<IdentityRole> roleManager,
            QlmIdentityDbContext identityDbContext,
            ILogger<MembershipMigrationService>? logger = null)
        {
            _userManager = userManager ?? throw new ArgumentNullException(nameof(userManager));
            _roleManager = roleManager ?? throw new ArgumentNullException(nameof(roleManager));
            _db = identityDbContext ?? throw new ArgumentNullException(nameof(identityDbContext));
            _logger = logger;
        }

        #region Profile Migration (Recommended Approach)

        /// <summary>
        /// Ensures all users in AspNetUsers have corresponding QlmProfile records.
        /// This is the recommended approach to complement the existing profile-based roles system.
        /// </summary>
        /// <param name="options">Migration options</param>
        /// <returns>Result of the profile migration operation</returns>
        public async Task<MembershipMigrationResult> EnsureProfilesForAllUsersAsync(
            MembershipMigrationOptions? options = null)
        {
            // A null options argument falls back to default options.
            options ??= new MembershipMigrationOptions();
            var result = new MembershipMigrationResult { StartTime = DateTime.UtcNow };

            try
            {
                _logger?.LogInformation("Starting profile migration. DryRun: {DryRun}", options.DryRun);

                // Every Identity user is loaded into memory in one query, so memory use grows with
                // the size of the user table.
                var users = await _userManager.Users.ToListAsync();
                result.TotalUsersFound = users.Count;
                _logger?.LogInformation("Found {Count} users in AspNetUsers", users.Count);

                // Profile UserIds are fetched once into a HashSet, so each per-user check below is
                // an in-memory lookup and not a database query per user.
                var existingProfileIds = (await _db.QlmProfiles
                    .Select(p => p.UserId)
                    .ToListAsync())
                    .ToHashSet();

                foreach (var user in users)
                {
                    // A failure for one user is caught and recorded here, so the loop carries on
                    // with the remaining users.
                    try
                    {
                        // Check if profile already exists
                        if (existingProfileIds.Contains(user.Id))
                        {
                            _logger?.LogDebug("User {Username} already has a profile, skipping", user.UserName);
                            result.UsersSkipped++;
                            // Lists fall back to the user Id when UserName is null, so every entry
                            // stays identifiable.
                            result.SkippedUsernames.Add(user.UserName ?? user.Id);
                            continue;
                        }

                        // Create profile
                        if (options.DryRun)
                        {
                            // A dry run counts the user as migrated and lists the name, but adds
                            // nothing to the context, so the later save is skipped and the
                            // database is left unchanged.
                            _logger?.LogInformation("Would create profile for user: {Username}", user.UserName);
                            result.UsersMigrated++;
                            result.MigratedUsernames.Add(user.UserName ?? user.Id);
                        }
                        else
                        {
                            // The new profile takes its vendor and user type from the options, so
                            // every profile created in one run gets the same two values.
                            var profile = new QlmProfile
                            {
                                UserId = user.Id,
                                VendorID = options.DefaultVendorId,
                                UserType = options.DefaultUserType,
                                LastModified = DateTime.UtcNow
                            };

                            // Add only stages the row; nothing reaches the database until the
                            // single SaveChangesAsync after the loop.
                            _db.QlmProfiles.Add(profile);
                            result.UsersMigrated++;
                            result.MigratedUsernames.Add(user.UserName ?? user.Id);
                            _logger?.LogInformation("Created profile for user: {Username}", user.UserName);
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger?.LogError(ex, "Error creating profile for user {Username}", user.UserName);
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

                // Save all profile changes
                if (!options.DryRun)
                {
                    // This save sits outside the per-user try, so if it throws, the outer catch
                    // marks the whole run failed while the migrated counts already added stay in
                    // the result.
                    await _db.SaveChangesAsync();
                }

                // Success depends only on per-user failures; skipped users do not count against
                // it. Example: 10 users, 7 created, 3 skipped, 0 failed gives Success true.
                result.Success = result.UsersFailed == 0;
                result.Message = options.DryRun
                    ? $"Dry run completed. Would create {result.UsersMigrated} profiles, skip {result.UsersSkipped} existing."
                    : $"Profile migration completed. Created {result.UsersMigrated} profiles, skipped {result.UsersSkipped}, failed {result.UsersFailed}.";
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Profile migration failed with error");
                result.Success = false;
                result.Message = $"Profile migration failed: {ex.Message}";
                result.Errors.Add(new MembershipMigrationError
                {
                    ErrorMessage = "Fatal migration error",
                    ExceptionDetails = ex.ToString()
                });
            }
            finally
            {
                // The end time is set in finally, so it is recorded on both the normal and the
                // fatal path before the duration is logged.
                result.EndTime = DateTime.UtcNow;
                _logger?.LogInformation("Profile migration completed in {Duration}. Success: {Success}",
                    result.Duration, result.Success);
            }

            return result;
        }

        #endregion

        #region Password Hash Conversion Methods

        /// <summary>
        /// Converts a Membership password hash to ASP.NET Identity format and updates the user
        /// </summary>
        /// <param name="userId">The user ID to update</param>
        /// <param name="membershipPasswordHash">The Membership password hash</param>
        /// <param name="membershipPasswordSalt">The Membership password salt</param>
        /// <param name="passwordFormat">Membership password format (0=Clear, 1=Hashed, 2=Encrypted)</param>
        /// <returns>True if conversion successful</returns>
        public async Task<bool> ConvertUserPasswordAsync(
            string userId,
            string membershipPasswordHash,
            string? membershipPasswordSalt,
            int passwordFormat)
        {
            // An unknown userId is logged and returns false without touching any data.
            var user = await _userManager.FindByIdAsync(userId);
            if (user == null)
            {
                _logger?.LogWarning("User {UserId} not found", userId);
                return false;
            }

            // Convert password hash
            string newPasswordHash = ConvertPasswordHash(
                membershipPasswordHash,
                membershipPasswordSalt,
                passwordFormat);

            // Update user password hash directly
            user.PasswordHash = newPasswordHash;
            // The converted value is assigned to PasswordHash directly and saved with UpdateAsync,
            // so the usual password-setting path is not used for it.
            var updateResult = await _userManager.UpdateAsync(user);

            if (updateResult.Succeeded)
            {
                _logger?.LogInformation("Converted password hash for user {Username}", user.UserName);
                return true;
            }
            else
            {
                _logger?.LogError("Failed to update password hash for user {Username}: {Errors}",
                    user.UserName, string.Join(", ", updateResult.Errors.Select(e => e.Description)));
                return false;
            }
        }

        /// <summary>
        /// Converts Membership password hash to ASP.NET Core Identity format
        /// </summary>
        private string ConvertPasswordHash(
            string membershipPasswordHash,
            string? membershipPasswordSalt,
            int passwordFormat)
        {
            // The format code decides how the stored value is produced. Example: 0 hashes the
            // given text as a new Identity hash, 1 passes hash and salt to WrapMembershipHash, and
            // 2 or any other code such as 5 yields a reset marker from CreatePasswordResetMarker.
            switch (passwordFormat)
            {
                case 0: // Clear text
                    return CreateNewHash(membershipPasswordHash);

                case 1: // Hashed
                    return MembershipPasswordHasher<QlmIdentityUser>.WrapMembershipHash(
                        membershipPasswordHash,
                        membershipPasswordSalt);

                case 2: // Encrypted
                    return MembershipPasswordHasher<QlmIdentityUser>.CreatePasswordResetMarker();

                default:
                    return MembershipPasswordHasher<QlmIdentityUser>.CreatePasswordResetMarker();
            }
        }

        /// <summary>
        /// Creates a new secure hash for a password using Identity's format
        /// </summary>
        private string CreateNewHash(string password)
        {
            var hasher = new PasswordHasher<QlmIdentityUser>();
            // Null is passed for the user; the default Identity PasswordHasher does not read that
            // argument when hashing.
            return hasher.HashPassword(null, password);
        }

        #endregion

        #region Query Methods

        /// <summary>
        /// Gets count of users in Identity database
        /// </summary>
        public async Task<int> GetIdentityUserCountAsync()
        {
            // Counts every row in the Identity user set on the database side, without loading
            // users.
            return await _userManager.Users.CountAsync();
        }

        /// <summary>
        /// Gets count of QlmProfile records
        /// </summary>
        public async Task<int> GetUsersWithProfileCountAsync()
        {
            // Counts profile rows, not matched users, so profiles whose UserId has no Identity
            // user are included too.
            return await _db.QlmProfiles.CountAsync();
        }

        /// <summary>
        /// Gets count of users from AspNetUsers that don't have QlmProfile records
        /// </summary>
        public async Task<int> GetUsersWithoutProfileCountAsync()
        {
            // Both id lists are loaded into memory and compared there. Example: users a, b, c with
            // a single profile for b gives 2.
            var allUsers = await _userManager.Users.Select(u => u.Id).ToListAsync();
            var usersWithProfiles = (await _db.QlmProfiles.Select(p => p.UserId).ToListAsync()).ToHashSet();

            return allUsers.Count(userId => !usersWithProfiles.Contains(userId));
        }

        /// <summary>
        /// Gets a preview of users from AspNetUsers and their profile status
        /// </summary>
        public async Task<List<MembershipUserPreview>> GetProfileMigrationPreviewAsync(int maxUsers = 100)
        {
            // Take limits the preview to maxUsers rows; with no ordering, the database decides
            // which users are returned, and maxUsers of 0 gives an empty list.
            var users = await _userManager.Users.Take(maxUsers).ToListAsync();
            var existingProfileIds = (await _db.QlmProfiles.Select(p => p.UserId).ToListAsync()).ToHashSet();
            var preview = new List<MembershipUserPreview>();

            foreach (var user in users)
            {
                // EmailConfirmed is reported as the approval flag, while CreateDate, LastLoginDate
                // and PasswordFormat get fixed values that are not read from the user.
                var preview_user = new MembershipUserPreview
                {
                    Username = user.UserName ?? user.Id,
                    Email = user.Email ?? string.Empty,
                    IsApproved = user.EmailConfirmed,
                    IsLockedOut = user.LockoutEnd.HasValue && user.LockoutEnd.Value > DateTimeOffset.UtcNow,
                    CreateDate = DateTime.MinValue,
                    LastLoginDate = DateTime.MinValue,
                    PasswordFormat = -1
                };

                // Get roles from Identity
                var roles = await _userManager.GetRolesAsync(user);
                // GetRolesAsync is awaited once per user, so the number of role queries grows with
                // maxUsers.
                preview_user.Roles = roles.ToList();

                // This is always true, because every previewed user was read from Identity itself.
                preview_user.AlreadyExistsInIdentity = true;
                // Uses the same test as the skip check in EnsureProfilesForAllUsersAsync, so the
                // preview matches what a real run would create for these users.
                preview_user.WillBeMigrated = !existingProfileIds.Contains(user.Id);

                preview.Add(preview_user);
            }

            return preview;
        }

        #endregion
    }
}
