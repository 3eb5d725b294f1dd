using System;
using System.Collections.Generic;

namespace QlmServerUtils
{
    /// <summary>
    /// Unified result class for all membership migration operations.
    /// </summary>
    public class MembershipMigrationResult
    {
        /// <summary>
        /// Indicates whether the migration completed successfully.
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// Total number of users found in the source provider.
        /// </summary>
        public int TotalUsersFound { get; set; }

        /// <summary>
        /// Number of users successfully migrated.
        /// </summary>
        public int UsersMigrated { get; set; }

        /// <summary>
        /// Number of users that failed to migrate.
        /// </summary>
        public int UsersFailed { get; set; }

        /// <summary>
        /// Number of users skipped because they already exist on the target.
        /// </summary>
        public int UsersSkipped { get; set; }

        /// <summary>
        /// Number of roles successfully migrated to the target provider.
        /// </summary>
        public int RolesMigrated { get; set; }

        /// <summary>
        /// Number of role assignments (memberships) successfully migrated.
        /// </summary>
        public int RoleAssignmentsMigrated { get; set; }

        /// <summary>
        /// The time at which the migration process started.
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// The time at which the migration process completed.
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Calculated duration of the migration process.
        /// </summary>
        public TimeSpan Duration => EndTime - StartTime;

        /// <summary>
        /// Collection of user-level migration errors.
        /// </summary>
        public List<MembershipMigrationError> Errors { get; set; } = new();

        /// <summary>
        /// List of successfully migrated usernames.
        /// </summary>
        public List<string> MigratedUsernames { get; set; } = new();

        /// <summary>
        /// List of skipped usernames.
        /// </summary>
        public List<string> SkippedUsernames { get; set; } = new();

        /// <summary>
        /// Summary message about the migration result.
        /// </summary>
        public string Message { get; set; } = string.Empty;
    }
}
