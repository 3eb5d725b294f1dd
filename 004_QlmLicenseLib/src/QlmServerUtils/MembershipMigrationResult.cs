using QlmPortal.Core;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Security.Cryptography;

namespace QlmServerUtils
{
    /// <summary>
    /// Result of the Membership migration operation.
    /// </summary>
    public class MembershipMigrationResult
    {
        /// <summary>
        /// Whether the migration completed successfully.
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// Total number of users found in Membership that need migration.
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
        /// Number of users skipped (because they already exist in Identity tables).
        /// </summary>
        public int UsersSkipped { get; set; }

        /// <summary>
        /// Number of roles migrated.
        /// </summary>
        public int RolesMigrated { get; set; }

        /// <summary>
        /// Number of user-role assignments migrated.
        /// </summary>
        public int RoleAssignmentsMigrated { get; set; }

        /// <summary>
        /// List of errors encountered during migration.
        /// </summary>
        public List<MembershipMigrationError> Errors { get; set; } = new List<MembershipMigrationError>();

        /// <summary>
        /// List of usernames that were successfully migrated.
        /// </summary>
        public List<string> MigratedUsernames { get; set; } = new List<string>();

        /// <summary>
        /// List of usernames that were skipped because they already exist.
        /// </summary>
        public List<string> SkippedUsernames { get; set; } = new List<string>();

        /// <summary>
        /// Start time of the migration.
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// End time of the migration.
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Duration of the migration.
        /// </summary>
        public TimeSpan Duration => EndTime - StartTime;

        /// <summary>
        /// Error message if the migration failed.
        /// </summary>
        public string Message { get; set; } = string.Empty;
    }
}
