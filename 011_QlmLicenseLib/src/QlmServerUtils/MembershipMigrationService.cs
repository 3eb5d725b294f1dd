/*
 * Creates missing QlmProfile rows for Identity users, writes converted Membership password data
 * into the Identity PasswordHash column, and offers read-only counts and a preview.
 * EnsureProfilesForAllUsersAsync loads every user and every profile UserId into memory, adds a
 * profile for each user without one, and saves them all in one call at the end.
 * ConvertUserPasswordAsync loads one user by id, builds a hash with ConvertPasswordHash, and
 * stores it through UserManager.UpdateAsync. The read methods compare the same two id sets in
 * memory to count users or preview them.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using QlmServerHelper.Data;

namespace QlmServerUtils;

/// <summary>
/// Core migration logic that converts ASP.NET Membership users into
/// ASP.NET Identity users + QLM profile records.
/// </summary>
public class MembershipMigrationService
{
    private readonly UserManager<QlmIdentityUser> _userManager;
    private readonly RoleManager<IdentityRole> _roleManager;
    /// <summary>
    /// Profile rows are added and saved only through this context, while users are always read
    /// through the user manager.
    /// </summary>
    private readonly QlmIdentityDbContext _identityDbContext;
    /// <summary>
    /// Every log call uses a null-conditional, so passing no logger just turns logging off.
    /// </summary>
    private readonly ILogger<MembershipMigrationService>? _logger;

    public MembershipMigrationService(
        UserManager<QlmIdentityUser> userManager,
        RoleManager<IdentityRole> roleManager,
        QlmIdentityDbContext identityDbContext,
        ILogger<MembershipMigrationService>? logger = null)
    {
        // A null dependency throws here. The logger is the only argument allowed to be null.
        _userManager = userManager ?? throw new ArgumentNullException(nameof(userManager));
        _roleManager = roleManager ?? throw new ArgumentNullException(nameof(roleManager));
        _identityDbContext = identityDbContext ?? throw new ArgumentNullException(nameof(identityDbContext));
        _logger = logger;
    }

    /// <summary>
    /// Ensures that every Identity user has a record in the QlmProfile table.
    /// </summary>
    public async Task<MembershipMigrationResult> EnsureProfilesForAllUsersAsync(MembershipMigrationOptions? options = null)
    {
        // A null argument falls back to a default options object, so callers can omit it.
        options ??= new MembershipMigrationOptions();
        // StartTimeUtc is set before the try, and EndTimeUtc is set in the finally, so Duration
        // covers runs that fail too.
        var result = new MembershipMigrationResult { StartTimeUtc = DateTime.UtcNow };

        try
        {
            _logger?.LogInformation("Starting migration - DryRun: {DryRun}", options.DryRun);

            // Get all identity users
            var identityUsers = await _userManager.Users.ToListAsync();
            // TotalUsers counts every user, not just those needing a profile. For example, with 10
            // users of whom 4 have profiles, TotalUsers is 10, ProfilesSkipped is 4 and
            // ProfilesCreated is 6.
            result.TotalUsers = identityUsers.Count;
            
            _logger?.LogInformation("Found {Total} users to migrate to profile table", identityUsers.Count);

            // Get existing profiles
            var existingProfileUserIds = await _identityDbContext.QlmProfiles
                .Select(p => p.UserId)
                .ToListAsync();
            // The HashSet turns each per-user lookup into a constant-time check instead of a scan
            // of the list, and duplicate UserIds collapse into one entry.
            var existingProfileIds = new HashSet<string>(existingProfileUserIds);

            // Process each user
            foreach (var user in identityUsers)
            {
                // Each user gets its own try, so a failure becomes an entry in Errors and the loop
                // moves on to the next user.
                try
                {
                    // Check if profile exists
                    if (existingProfileIds.Contains(user.Id))
                    {
                        _logger?.LogDebug("Profile already exists for {Username}", user.UserName);
                        result.ProfilesSkipped++;
                        // Users with a null UserName are reported by their Id instead.
                        result.SkippedUsers.Add(user.UserName ?? user.Id);
                        continue;
                    }

                    // A dry run counts the user as created, so its totals match what a real run
                    // would report, but nothing is added to the context.
                    if (options.DryRun)
                    {
                        _logger?.LogInformation("DryRun: Would create profile for {Username}", user.UserName);
                        result.ProfilesCreated++;
                        result.CreatedProfiles.Add(user.UserName ?? user.Id);
                        continue;
                    }

                    // Create QlmProfile
                    var profile = new QlmProfile
                    {
                        UserId = user.Id,
                        Notes = options.ProfileNotes,
                        OrganizationId = options.DefaultOrganizationId,
                        CreatedUtc = DateTime.UtcNow
                    };

                    // Add only tracks the entity, and no row is written until the SaveChangesAsync
                    // after the loop. As a result, a database failure on save is not caught per
                    // user.
                    _identityDbContext.QlmProfiles.Add(profile);

                    result.ProfilesCreated++;
                    result.CreatedProfiles.Add(user.UserName ?? user.Id);
                    _logger?.LogInformation("Created profile for {Username}", user.UserName);
                }
                catch (Exception ex)
                {
                    _logger?.LogError(ex, "Error creating profile for {Username}", user.UserName);
                    result.ErrorsEncountered++;
                    result.Errors.Add(new MembershipMigrationError
                    {
                        Username = user.UserName ?? user.Id,
                        Email = user.Email ?? string.Empty,
                        ErrorMessage = ex.Message,
                        StackTrace = ex.StackTrace
                    });
                }
            }

            // Save all profiles using the identity context (which owns the QlmProfile entity)
            if (!options.DryRun)
            {
                // All new profiles are saved in one call. If it throws, the outer catch marks the
                // run failed, but ProfilesCreated still counts the profiles that were tracked.
                await _identityDbContext.SaveChangesAsync();
            }

            // Success depends only on per-user errors. Skipped users do not count against it.
            result.Success = result.ErrorsEncountered == 0;
            result.ResultMessage = options.DryRun
                ? $"DryRun: Would create {result.ProfilesCreated} profiles, skip {result.ProfilesSkipped}"
                : $"Created {result.ProfilesCreated} profiles, skipped {result.ProfilesSkipped}, errors {result.ErrorsEncountered}";
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error during profile migration");
            result.Success = false;
            result.ResultMessage = "Unexpected error: " + ex.Message;
            // This error entry has no Username or Email because the failure is not tied to one
            // user.
            result.Errors.Add(new MembershipMigrationError { ErrorMessage = "Unexpected error during profile migration", StackTrace = ex.StackTrace });
        }
        finally
        {
            // Because this runs in the finally, the completion log always has an end time on both
            // the success and failure paths.
            result.EndTimeUtc = DateTime.UtcNow;
            _logger?.LogInformation("Profile migration completed. Success: {Success}, Duration: {Duration}",
                result.Success, result.Duration);
        }

        return result;
    }

    /// <summary>
    /// Converts a password from Membership format to Identity format.
    /// </summary>
    public async Task<bool> ConvertUserPasswordAsync(string userId, string? membershipPasswordHash, string? membershipPasswordSalt, int passwordFormat)
    {
        // A user id that is not found returns false instead of throwing.
        var user = await _userManager.FindByIdAsync(userId);
        if (user == null) { _logger?.LogWarning("User {UserId} not found", userId); return false; }

        var hashedPassword = ConvertPasswordHash(membershipPasswordHash, membershipPasswordSalt, passwordFormat);

        // The converted value is assigned straight to PasswordHash and persisted with UpdateAsync,
        // so no password rules are applied to it.
        user.PasswordHash = hashedPassword;
        var setResult = await _userManager.UpdateAsync(user);
        // On failure, the Identity error descriptions are joined into one comma-separated string
        // for the log.
        if (!setResult.Succeeded)
        {
            _logger?.LogError("Failed to set password for {Username}: {Errors}",
                user.UserName, string.Join(", ", setResult.Errors.Select(e => e.Description)));
            return false;
        }

        _logger?.LogInformation("Converted password for {Username}", user.UserName);
        return true;
    }

    /// <summary>
    /// Format 0 stores a plain password, which is hashed here, and format 1 is wrapped so that
    /// MembershipPasswordHasher verifies it. Formats 2 and up get 32 random bytes
    /// in Base64, so no typed password can match and the user has to reset it.
    /// </summary>
    private string ConvertPasswordHash(string? hash, string? salt, int format) => format switch
    {
        0 => HashValue(hash!),                                   // Clear → hash
        1 => MembershipPasswordHasher<QlmIdentityUser>.WrapMembershipHash(hash!, salt!), // Hashed → wrapped for MembershipPasswordHasher
        2 => Convert.ToBase64String(System.Security.Cryptography.RandomNumberGenerator.GetBytes(32)), // Encrypted → force reset
        _ => Convert.ToBase64String(System.Security.Cryptography.RandomNumberGenerator.GetBytes(32))
    };

    /// <summary>
    /// The default PasswordHasher salts each hash, so hashing the same clear password twice gives
    /// two different strings that both verify.
    /// </summary>
    private string HashValue(string value) => new PasswordHasher<QlmIdentityUser>().HashPassword(null!, value);

    #region Read Methods

    /// <summary>
    /// Gets the count of users in the new Identity system.
    /// </summary>
    public async Task<int> GetIdentityUserCountAsync() => await _userManager.Users.CountAsync();

    /// <summary>
    /// Gets the count of profiles in the QlmProfile table.
    /// </summary>
    public async Task<int> GetUsersWithProfileCountAsync() => await _identityDbContext.QlmProfiles.CountAsync();

    /// <summary>
    /// Gets the count of Identity users that have no record in the QlmProfile table.
    /// </summary>
    public async Task<int> GetUsersWithoutProfileCountAsync()
    {
        // Both id lists are loaded in full and compared in memory. For example, users {a, b, c}
        // with profiles for {b} return 2.
        var userIds = await _userManager.Users.Select(u => u.Id).ToListAsync();
        var profileUserIds = await _identityDbContext.QlmProfiles.Select(p => p.UserId).ToListAsync();
        var existingProfileIds = profileUserIds.ToHashSet();

        return userIds.Count(id => !existingProfileIds.Contains(id));
    }

    /// <summary>
    /// Gets a preview of users that need profile migration.
    /// </summary>
    public async Task<List<MembershipUserPreview>> GetProfileMigrationPreviewAsync(int maxUsers = 100)
    {
        var result = new List<MembershipUserPreview>();

        // maxUsers limits only the users loaded, while every profile UserId is still read. Users
        // that already have a profile are included and flagged through NeedsProfile.
        var identityUsers = await _userManager.Users.Take(maxUsers).ToListAsync();
        var existingProfileIds = (await _identityDbContext.QlmProfiles.Select(p => p.UserId).ToListAsync()).ToHashSet();

        foreach (var user in identityUsers)
        {
            var hasProfile = existingProfileIds.Contains(user.Id);

            // IsApproved is taken from EmailConfirmed. IsLockedOut is true only while LockoutEnd
            // lies in the future. CreateDate and LastLogin are set to DateTime.MinValue and
            // PasswordFormat to -1 rather than read from the user.
            var preview = new MembershipUserPreview
            {
                Username = user.UserName ?? user.Id,
                Email = user.Email ?? string.Empty,
                IsApproved = user.EmailConfirmed,
                IsLockedOut = user.LockoutEnd.HasValue && user.LockoutEnd > DateTimeOffset.UtcNow,
                CreateDate = DateTime.MinValue,
                LastLogin = DateTime.MinValue,
                PasswordFormat = -1,
                Roles = (await _userManager.GetRolesAsync(user)).ToList(),
                AlreadyMigrated = true,
                NeedsProfile = !hasProfile
            };

            result.Add(preview);
        }

        return result;
    }

    #endregion
}
