/*
 * Exposes administrator-only HTTP endpoints that report on and drive the creation of profiles for
 * identity users, delegating all data work to the injected MembershipMigrationService. The status,
 * preview and per-user endpoints only read counts or a preview list. The dry-run and execute
 * endpoints both call EnsureProfilesForAllUsersAsync and differ only in the DryRun flag they force
 * onto the options. Every action catches any exception, logs it, and returns 500 with the
 * exception message.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Logging;
using QlmServerUtils;

namespace QlmPortalNetCore.Controllers
{
    /// <summary>
    /// The [controller] token makes the base route api/Migration, and the role requirement applies
    /// to every action in the class.
    /// </summary>
    [ApiController]
    [Route("api/[controller]")]
    [Authorize(Roles = "Administrator")]
    public class MigrationController : ControllerBase
    {
        private readonly MembershipMigrationService _migrationService;
        private readonly ILogger<MigrationController> _logger;
        
        public MigrationController(
            MembershipMigrationService migrationService,
            ILogger<MigrationController> logger)
        {
            _migrationService = migrationService;
            _logger = logger;
        }

        [HttpGet("status")]
        public async Task<IActionResult> GetMigrationStatus()
        {
            try
            {
                var totalUsers = await _migrationService.GetIdentityUserCountAsync();
                var usersWithProfile = await _migrationService.GetUsersWithProfileCountAsync();
                var usersWithoutProfile = await _migrationService.GetUsersWithoutProfileCountAsync();

                // MigrationRequired is true whenever at least one user lacks a profile. For
                // example, 3 without and 10 with gives the message "Migration required: 3 users
                // without profile, 10 with profile".
                return Ok(new
                {
                    TotalIdentityUsers = totalUsers,
                    UsersWithProfile = usersWithProfile,
                    UsersWithoutProfile = usersWithoutProfile,
                    MigrationRequired = usersWithoutProfile > 0,
                    Message = usersWithoutProfile > 0
                        ? $"Migration required: {usersWithoutProfile} users without profile, {usersWithProfile} with profile"
                        : "No migration required"
                });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to get migration status");
                return StatusCode(500, new { Error = ex.Message });
            }
        }

        [HttpGet("preview")]
        public async Task<IActionResult> GetMigrationPreview([FromQuery] int maxUsers = 100)
        {
            try
            {
                // maxUsers is passed through unchecked and defaults to 100 when the query string
                // omits it.
                var preview = await _migrationService.GetProfileMigrationPreviewAsync(maxUsers);
                
                // The two counts split the preview on WillBeMigrated, so they always sum to
                // PreviewCount. For example, 100 entries with 40 flagged gives 40 to migrate and
                // 60 already having a profile.
                return Ok(new
                {
                    PreviewCount = preview.Count,
                    WillMigrateCount = preview.Count(p => p.WillBeMigrated),
                    AlreadyHasProfileCount = preview.Count(p => !p.WillBeMigrated),
                    Preview = preview
                });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to get migration preview");
                return StatusCode(500, new { Error = ex.Message });
            }
        }

        [HttpPost("dry-run")]
        public async Task<IActionResult> PerformDryRun([FromBody] MembershipMigrationOptions? options = null)
        {
            try
            {
                // A missing body gives default options. DryRun is then forced to true whatever the
                // caller sent, so this endpoint runs the same routine as execute in its dry-run
                // mode.
                options ??= new MembershipMigrationOptions();
                options.DryRun = true;

                _logger.LogInformation("Starting migration dry run");
                var result = await _migrationService.EnsureProfilesForAllUsersAsync(options);
                
                return Ok(result);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to perform migration dry run");
                return StatusCode(500, new { Error = ex.Message });
            }
        }

        [HttpPost("execute")]
        public async Task<IActionResult> ExecuteMigration([FromBody] MembershipMigrationOptions? options = null)
        {
            try
            {
                options ??= new MembershipMigrationOptions();
                // This overrides any DryRun value supplied in the body, so posting here always
                // requests a real run.
                options.DryRun = false; // Force actual execution

                _logger.LogInformation("Starting actual migration execution");
                var result = await _migrationService.EnsureProfilesForAllUsersAsync(options);
                
                // Unlike dry-run, which always returns 200, a result with Success false is
                // returned as 400 with the full result as its body.
                return result.Success ? Ok(result) : BadRequest(result);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to execute migration");
                return StatusCode(500, new { Error = ex.Message });
            }
        }

        [HttpPost("convert-password")]
        public async Task<IActionResult> ConvertUserPassword([FromBody] PasswordConversionRequest request)
        {
            try
            {
                // Only UserId is validated here. The hash, salt and format values go to the
                // service as supplied.
                if (string.IsNullOrEmpty(request.UserId))
                    return BadRequest(new { Error = "UserId is required" });

                var success = await _migrationService.ConvertUserPasswordAsync(
                    request.UserId, 
                    request.MembershipPasswordHash, 
                    request.MembershipPasswordSalt, 
                    request.PasswordFormat);

                // A false result from the service is reported as 404, matching the service's
                // meaning of no user or no linked profile.
                return success 
                    ? Ok(new { Message = $"Password conversion successful for user: {request.UserId}" })
                    : NotFound(new { Error = $"User not found or no linked profile: {request.UserId}" });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to convert user password: {UserId}", request.UserId);
                return StatusCode(500, new { Error = ex.Message });
            }
        }

        [HttpGet("user/{username}")]
        public async Task<IActionResult> GetUserMigrationStatus(string username)
        {
            try
            {
                // The lookup only searches the first 1000 preview entries and matches usernames
                // case-insensitively. A user beyond that window gets 404 even if they exist.
                var preview = await _migrationService.GetProfileMigrationPreviewAsync(1000);
                var userPreview = preview.FirstOrDefault(p => 
                    string.Equals(p.Username, username, StringComparison.OrdinalIgnoreCase));

                if (userPreview == null)
                    return NotFound(new { Message = $"User '{username}' not found in first 1000 users" });

                return Ok(userPreview);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to get migration status for user: {Username}", username);
                return StatusCode(500, new { Error = ex.Message });
            }
        }
    }
}
