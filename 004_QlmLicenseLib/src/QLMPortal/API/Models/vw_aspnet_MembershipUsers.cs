/*
 * Mirrors one membership user with account flags, login and lockout dates and failed-attempt
 * counters; the class only stores these values.
 */
namespace QLMPortal.API.Models
{
    public class vw_aspnet_MembershipUsers
    {
        public Guid UserId { get; set; }
        /// <summary>
        /// PasswordFormat is an int with no enum or range check, so any number can be stored.
        /// </summary>
        public int PasswordFormat { get; set; }
        public string? MobilePIN { get; set; }
        public string? Email { get; set; }
        public string? LoweredEmail { get; set; }
        public string? PasswordQuestion { get; set; }
        public string? PasswordAnswer { get; set; }
        public bool IsApproved { get; set; }
        public bool IsLockedOut { get; set; }
        /// <summary>
        /// These dates are non-nullable, so any left unset read as DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime CreateDate { get; set; }
        public DateTime LastLoginDate { get; set; }
        public DateTime LastPasswordChangedDate { get; set; }
        public DateTime LastLockoutDate { get; set; }
        /// <summary>
        /// Each counter sits beside its own window-start date; the class neither updates nor checks
        /// either value.
        /// </summary>
        public int FailedPasswordAttemptCount { get; set; }
        public DateTime FailedPasswordAttemptWindowStart { get; set; }
        public int FailedPasswordAnswerAttemptCount { get; set; }
        public DateTime FailedPasswordAnswerAttemptWindowStart { get; set; }
        public string? Comment { get; set; }
        public Guid ApplicationId { get; set; }
        public string? UserName { get; set; }
        public string? MobileAlias { get; set; }
        public bool IsAnonymous { get; set; }
        public DateTime LastActivityDate { get; set; }
    }
}
