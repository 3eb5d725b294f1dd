using System;
using System.Collections.Generic;

namespace QlmServerUtils
{
    /// <summary>
    /// Summary of one migration run. The counters are independent fields, so keeping UsersMigrated,
    /// UsersFailed and UsersSkipped consistent with TotalUsersFound is up to the code that fills
    /// them.
    /// </summary>
    public class MembershipMigrationResult
    {
        public bool Success { get; set; }
        public int TotalUsersFound { get; set; }
        public int UsersMigrated { get; set; }
        public int UsersFailed { get; set; }
        public int UsersSkipped { get; set; }
        public int RolesMigrated { get; set; }
        public int RoleAssignmentsMigrated { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        /// <summary>
        /// Derived on every read; holds a meaningful span only after both StartTime and EndTime are
        /// set, otherwise it can be negative or measured from DateTime.MinValue.
        /// </summary>
        public TimeSpan Duration => EndTime - StartTime;
        /// <summary>
        /// Initialized to empty lists so callers can append without a null check; a setter
        /// assigning null removes that guarantee.
        /// </summary>
        public List<MembershipMigrationError> Errors { get; set; } = new List<MembershipMigrationError>();
        public List<string> MigratedUsernames { get; set; } = new List<string>();
        public List<string> SkippedUsernames { get; set; } = new List<string>();
        public string Message { get; set; } = string.Empty;
    }

    public class MembershipMigrationError
    {
        public string Username { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public string ErrorMessage { get; set; } = string.Empty;
        public string ExceptionDetails { get; set; } = string.Empty;
        /// <summary>
        /// Stamped with local time when the error object is created, not when the failure happened,
        /// so set it explicitly if an error is built later.
        /// </summary>
        public DateTime Timestamp { get; set; } = DateTime.Now;
    }

    public class MembershipMigrationOptions
    {
        /// <summary>
        /// If true, skip users that already exist in AspNetUsers (by username or email)
        /// </summary>
        public bool SkipExistingUsers { get; set; } = true;

        /// <summary>
        /// If true, migrate roles to AspNetRoles
        /// </summary>
        public bool MigrateRoles { get; set; } = true;

        /// <summary>
        /// If true, migrate role assignments to AspNetUserRoles
        /// </summary>
        public bool MigrateRoleAssignments { get; set; } = true;

        /// <summary>
        /// If true, migrate security questions and answers
        /// </summary>
        public bool MigrateSecurityQuestions { get; set; } = true;

        /// <summary>
        /// If true, automatically confirm email for migrated users who were approved
        /// </summary>
        public bool ConfirmEmailForApprovedUsers { get; set; } = true;

        /// <summary>
        /// If true, preserve the original UserId as a custom claim or keep for tracking
        /// </summary>
        public bool PreserveOriginalUserId { get; set; } = false;

        /// <summary>
        /// The application name to migrate users from (should match web.config applicationName)
        /// </summary>
        public string ApplicationName { get; set; } = string.Empty;

        /// <summary>
        /// If true, don't actually commit changes (preview mode)
        /// </summary>
        public bool DryRun { get; set; } = false;

        /// <summary>
        /// Default vendor ID for migrated users
        /// </summary>
        public string DefaultVendorId { get; set; } = string.Empty;

        /// <summary>
        /// Default user type for migrated users
        /// </summary>
        public int DefaultUserType { get; set; }
    }

    /// <summary>
    /// Per-user view built before migrating; AlreadyExistsInIdentity and WillBeMigrated are stored
    /// separately, so the preview must set both.
    /// </summary>
    public class MembershipUserPreview
    {
        public string Username { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public bool IsApproved { get; set; }
        public bool IsLockedOut { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime LastLoginDate { get; set; }
        public int PasswordFormat { get; set; }
        public List<string> Roles { get; set; } = new List<string>();
        public bool AlreadyExistsInIdentity { get; set; }
        public bool WillBeMigrated { get; set; }
        /// <summary>
        /// Maps the stored format code to a label; any value outside 0 to 2 reads as "Unknown"
        /// rather than throwing.
        /// </summary>
        public string PasswordFormatDescription => PasswordFormat switch
        {
            0 => "Plain Text (Insecure!)",
            1 => "Hashed (SHA1 + Salt)",
            2 => "Encrypted",
            _ => "Unknown"
        };
    }
}
