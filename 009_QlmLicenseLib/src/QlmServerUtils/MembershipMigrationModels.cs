/*
 * Data-only types for a membership-to-identity user migration, holding values and doing no work
 * themselves: an options object carries the switches and defaults a run reads, a preview object
 * describes one source user with its roles and whether it would be moved, and a result object
 * gathers counters, username lists and error entries filled in by the code that performs the run.
 * The only computed members are the result's Duration and the preview's password format label, so
 * every other rule lives in the callers.
 */
using System;
using System.Collections.Generic;

namespace QlmServerUtils
{
	/// <summary>
	/// Counters and lists are independent fields; nothing here checks that migrated, failed and
	/// skipped add up to TotalUsersFound, so the code that fills them keeps that tally.
	/// </summary>
	public class MembershipMigrationResult
	{
		private bool success;
		private int totalUsersFound;
		private int usersMigrated;
		private int usersFailed;
		private int usersSkipped;
		private int rolesMigrated;
		private int roleAssignmentsMigrated;
		private DateTime startTime;
		private DateTime endTime;
		/// <summary>
		/// The lists start empty so a run can Add to them at once; the setters replace the whole
		/// list and accept null, after which those Adds would throw a NullReferenceException.
		/// </summary>
		private List<MembershipMigrationError> errors = new List<MembershipMigrationError>();
		private List<string> migratedUsernames = new List<string>();
		private List<string> skippedUsernames = new List<string>();
		private string message = string.Empty;

		public bool Success
		{
			get
			{
				return this.success;
			}
			set
			{
				this.success = value;
			}
		}

		public int TotalUsersFound
		{
			get
			{
				return this.totalUsersFound;
			}
			set
			{
				this.totalUsersFound = value;
			}
		}

		public int UsersMigrated
		{
			get
			{
				return this.usersMigrated;
			}
			set
			{
				this.usersMigrated = value;
			}
		}

		public int UsersFailed
		{
			get
			{
				return this.usersFailed;
			}
			set
			{
				this.usersFailed = value;
			}
		}

		public int UsersSkipped
		{
			get
			{
				return this.usersSkipped;
			}
			set
			{
				this.usersSkipped = value;
			}
		}

		public int RolesMigrated
		{
			get
			{
				return this.rolesMigrated;
			}
			set
			{
				this.rolesMigrated = value;
			}
		}

		public int RoleAssignmentsMigrated
		{
			get
			{
				return this.roleAssignmentsMigrated;
			}
			set
			{
				this.roleAssignmentsMigrated = value;
			}
		}

		public DateTime StartTime
		{
			get
			{
				return this.startTime;
			}
			set
			{
				this.startTime = value;
			}
		}

		public DateTime EndTime
		{
			get
			{
				return this.endTime;
			}
			set
			{
				this.endTime = value;
			}
		}

		/// <summary>
		/// Computed on every read as EndTime minus StartTime; if only StartTime has been set,
		/// EndTime is still default(DateTime) and the span comes out negative, so read it after
		/// both are assigned.
		/// </summary>
		public TimeSpan Duration => EndTime - StartTime;

		public List<MembershipMigrationError> Errors
		{
			get
			{
				return this.errors;
			}
			set
			{
				this.errors = value;
			}
		}

		public List<string> MigratedUsernames
		{
			get
			{
				return this.migratedUsernames;
			}
			set
			{
				this.migratedUsernames = value;
			}
		}

		public List<string> SkippedUsernames
		{
			get
			{
				return this.skippedUsernames;
			}
			set
			{
				this.skippedUsernames = value;
			}
		}

		public string Message
		{
			get
			{
				return this.message;
			}
			set
			{
				this.message = value;
			}
		}
	}
	public class MembershipMigrationError
	{
		private string username = string.Empty;
		private string email = string.Empty;
		private string errorMessage = string.Empty;
		private string exceptionDetails = string.Empty;
		/// <summary>
		/// Stamped in UTC when the error object is constructed, not when it is added to a result;
		/// assign Timestamp to record another moment.
		/// </summary>
		private DateTime timestamp = DateTime.UtcNow;

		public string Username
		{
			get
			{
				return this.username;
			}
			set
			{
				this.username = value;
			}
		}

		public string Email
		{
			get
			{
				return this.email;
			}
			set
			{
				this.email = value;
			}
		}

		public string ErrorMessage
		{
			get
			{
				return this.errorMessage;
			}
			set
			{
				this.errorMessage = value;
			}
		}

		public string ExceptionDetails
		{
			get
			{
				return this.exceptionDetails;
			}
			set
			{
				this.exceptionDetails = value;
			}
		}

		public DateTime Timestamp
		{
			get
			{
				return this.timestamp;
			}
			set
			{
				this.timestamp = value;
			}
		}
	}
	public class MembershipMigrationOptions
	{
		/// <summary>
		/// Five switches default to true, while preserving the original user id and dry-run default
		/// to false, so a bare instance asks for the full copy of roles, assignments and security
		/// questions with DryRun off.
		/// </summary>
		private bool skipExistingUsers = true;
		private bool migrateRoles = true;
		private bool migrateRoleAssignments = true;
		private bool migrateSecurityQuestions = true;
		private bool confirmEmailForApprovedUsers = true;
		private bool preserveOriginalUserId;
		/// <summary>
		/// Unlike the other string fields, ApplicationName starts as null rather than empty, so
		/// callers must test for null before using it.
		/// </summary>
		private string applicationName;
		private bool dryRun;
		private string defaultVendorId = string.Empty;
		private int defaultUserType;

		public bool SkipExistingUsers
		{
			get
			{
				return this.skipExistingUsers;
			}
			set
			{
				this.skipExistingUsers = value;
			}
		}

		public bool MigrateRoles
		{
			get
			{
				return this.migrateRoles;
			}
			set
			{
				this.migrateRoles = value;
			}
		}

		public bool MigrateRoleAssignments
		{
			get
			{
				return this.migrateRoleAssignments;
			}
			set
			{
				this.migrateRoleAssignments = value;
			}
		}

		public bool MigrateSecurityQuestions
		{
			get
			{
				return this.migrateSecurityQuestions;
			}
			set
			{
				this.migrateSecurityQuestions = value;
			}
		}

		public bool ConfirmEmailForApprovedUsers
		{
			get
			{
				return this.confirmEmailForApprovedUsers;
			}
			set
			{
				this.confirmEmailForApprovedUsers = value;
			}
		}

		public bool PreserveOriginalUserId
		{
			get
			{
				return this.preserveOriginalUserId;
			}
			set
			{
				this.preserveOriginalUserId = value;
			}
		}

		public string ApplicationName
		{
			get
			{
				return this.applicationName;
			}
			set
			{
				this.applicationName = value;
			}
		}

		public bool DryRun
		{
			get
			{
				return this.dryRun;
			}
			set
			{
				this.dryRun = value;
			}
		}

		public string DefaultVendorId
		{
			get
			{
				return this.defaultVendorId;
			}
			set
			{
				this.defaultVendorId = value;
			}
		}

		public int DefaultUserType
		{
			get
			{
				return this.defaultUserType;
			}
			set
			{
				this.defaultUserType = value;
			}
		}
	}
	public partial class MembershipUserPreview
	{
		private string username = string.Empty;
		private string email = string.Empty;
		private bool isApproved;
		private bool isLockedOut;
		private DateTime createDate;
		private DateTime lastLoginDate;
		/// <summary>
		/// Raw numeric format code; PasswordFormatDescription turns 0, 1 and 2 into labels and any
		/// other value into Unknown.
		/// </summary>
		private int passwordFormat;
		/// <summary>
		/// Starts empty; holds the role names listed for this user.
		/// </summary>
		private List<string> roles = new List<string>();
		/// <summary>
		/// AlreadyExistsInIdentity and WillBeMigrated are set independently by whoever builds the
		/// preview; no member here derives one from the other or from the options.
		/// </summary>
		private bool alreadyExistsInIdentity;
		private bool willBeMigrated;

		public string Username
		{
			get
			{
				return this.username;
			}
			set
			{
				this.username = value;
			}
		}

		public string Email
		{
			get
			{
				return this.email;
			}
			set
			{
				this.email = value;
			}
		}

		public bool IsApproved
		{
			get
			{
				return this.isApproved;
			}
			set
			{
				this.isApproved = value;
			}
		}

		public bool IsLockedOut
		{
			get
			{
				return this.isLockedOut;
			}
			set
			{
				this.isLockedOut = value;
			}
		}

		public DateTime CreateDate
		{
			get
			{
				return this.createDate;
			}
			set
			{
				this.createDate = value;
			}
		}

		public DateTime LastLoginDate
		{
			get
			{
				return this.lastLoginDate;
			}
			set
			{
				this.lastLoginDate = value;
			}
		}

		public int PasswordFormat
		{
			get
			{
				return this.passwordFormat;
			}
			set
			{
				this.passwordFormat = value;
			}
		}

		public List<string> Roles
		{
			get
			{
				return this.roles;
			}
			set
			{
				this.roles = value;
			}
		}

		public bool AlreadyExistsInIdentity
		{
			get
			{
				return this.alreadyExistsInIdentity;
			}
			set
			{
				this.alreadyExistsInIdentity = value;
			}
		}

		public bool WillBeMigrated
		{
			get
			{
				return this.willBeMigrated;
			}
			set
			{
				this.willBeMigrated = value;
			}
		}

		public string PasswordFormatDescription
		{
			get
			{
				string result;
				// Maps the stored code to a display label: 0 gives Clear, 1 gives Hashed (SHA1), 2
				// gives Encrypted, and any other number, including negatives, falls to Unknown;
				// the label is rebuilt on each read and cannot be set.
				switch (PasswordFormat)
				{
					case 0:
						result = "Clear";
						break;
					case 1:
						result = "Hashed (SHA1)";
						break;
					case 2:
						result = "Encrypted";
						break;
					default:
						result = "Unknown";
						break;
				}
				return result;
			}
		}
	}
}
