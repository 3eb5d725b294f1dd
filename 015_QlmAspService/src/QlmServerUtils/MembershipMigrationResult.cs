/*
 * Holds the outcome of a membership migration run: a success flag, counts for users and roles,
 * start and end times, error records, the usernames migrated or skipped, and a message. The lists
 * and Message start non-null, so callers can add to them without null checks.
 */
using System;
using System.Collections.Generic;

namespace QlmServerUtils
{
    public class MembershipMigrationResult
    {
        public bool    Success            { get; set; }
        public int     TotalUsersFound    { get; set; }
        public int     UsersMigrated      { get; set; }
        public int     UsersFailed        { get; set; }
        public int     UsersSkipped       { get; set; }
        public int     RolesMigrated      { get; set; }
        public int     RoleAssignmentsMigrated { get; set; }
        public DateTime StartTime         { get; set; }
        public DateTime EndTime           { get; set; }
        /// <summary>
        /// Computed on every read, so it is negative if only StartTime is set and EndTime keeps its
        /// default value.
        /// </summary>
        public TimeSpan Duration          => EndTime - StartTime;
        public List<MembershipMigrationError> Errors { get; set; } = new List<MembershipMigrationError>();
        public List<string> MigratedUsernames { get; set; } = new List<string>();
        public List<string> SkippedUsernames  { get; set; } = new List<string>();
        public string  Message            { get; set; } = string.Empty;
    }
}
