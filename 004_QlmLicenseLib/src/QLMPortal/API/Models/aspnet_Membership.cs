/*
 * Represents one membership record for one user within one application: credentials, contact
 * details, approval and lockout state, and timestamps, plus references to the related application
 * and user objects. Each member is a get/set property over a private field with no validation.
 * Keeping related values consistent is left to whoever assigns them, such as an email and its
 * lowered copy, or a failure count and its window start.
 */
namespace QLMPortal.API.Models
{
    using System;
    
    public class aspnet_Membership
    {
        /// <summary>
        /// Both IDs are Guids that read Guid.Empty when never assigned, and nothing here checks
        /// them against the aspnet_Applications and aspnet_Users references further down.
        /// </summary>
        private System.Guid _ApplicationId;
        public System.Guid ApplicationId
        {
            get { return _ApplicationId; }
            set { _ApplicationId = value; }
        }
        private System.Guid _UserId;
        public System.Guid UserId
        {
            get { return _UserId; }
            set { _UserId = value; }
        }
        private string _Password;
        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }
        /// <summary>
        /// Stored as a raw int; this class gives its values no meaning and does not use it to
        /// interpret Password or PasswordSalt.
        /// </summary>
        private int _PasswordFormat;
        public int PasswordFormat
        {
            get { return _PasswordFormat; }
            set { _PasswordFormat = value; }
        }
        private string _PasswordSalt;
        public string PasswordSalt
        {
            get { return _PasswordSalt; }
            set { _PasswordSalt = value; }
        }
        private string _MobilePIN;
        public string MobilePIN
        {
            get { return _MobilePIN; }
            set { _MobilePIN = value; }
        }
        private string _Email;
        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }
        /// <summary>
        /// Kept separately from Email; setting Email does not update this field, so both must be
        /// assigned together.
        /// </summary>
        private string _LoweredEmail;
        public string LoweredEmail
        {
            get { return _LoweredEmail; }
            set { _LoweredEmail = value; }
        }
        private string _PasswordQuestion;
        public string PasswordQuestion
        {
            get { return _PasswordQuestion; }
            set { _PasswordQuestion = value; }
        }
        private string _PasswordAnswer;
        public string PasswordAnswer
        {
            get { return _PasswordAnswer; }
            set { _PasswordAnswer = value; }
        }
        /// <summary>
        /// IsApproved and IsLockedOut are independent flags, and setting IsLockedOut does not touch
        /// LastLockoutDate.
        /// </summary>
        private bool _IsApproved;
        public bool IsApproved
        {
            get { return _IsApproved; }
            set { _IsApproved = value; }
        }
        private bool _IsLockedOut;
        public bool IsLockedOut
        {
            get { return _IsLockedOut; }
            set { _IsLockedOut = value; }
        }
        /// <summary>
        /// Every DateTime member in this class is non-nullable and reads DateTime.MinValue until
        /// assigned.
        /// </summary>
        private System.DateTime _CreateDate;
        public System.DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }
        private System.DateTime _LastLoginDate;
        public System.DateTime LastLoginDate
        {
            get { return _LastLoginDate; }
            set { _LastLoginDate = value; }
        }
        private System.DateTime _LastPasswordChangedDate;
        public System.DateTime LastPasswordChangedDate
        {
            get { return _LastPasswordChangedDate; }
            set { _LastPasswordChangedDate = value; }
        }
        private System.DateTime _LastLockoutDate;
        public System.DateTime LastLockoutDate
        {
            get { return _LastLockoutDate; }
            set { _LastLockoutDate = value; }
        }
        /// <summary>
        /// Each failure count is paired with the window-start date below it only by position, not
        /// by logic, so resetting one does not reset the other.
        /// </summary>
        private int _FailedPasswordAttemptCount;
        public int FailedPasswordAttemptCount
        {
            get { return _FailedPasswordAttemptCount; }
            set { _FailedPasswordAttemptCount = value; }
        }
        private System.DateTime _FailedPasswordAttemptWindowStart;
        public System.DateTime FailedPasswordAttemptWindowStart
        {
            get { return _FailedPasswordAttemptWindowStart; }
            set { _FailedPasswordAttemptWindowStart = value; }
        }
        private int _FailedPasswordAnswerAttemptCount;
        public int FailedPasswordAnswerAttemptCount
        {
            get { return _FailedPasswordAnswerAttemptCount; }
            set { _FailedPasswordAnswerAttemptCount = value; }
        }
        private System.DateTime _FailedPasswordAnswerAttemptWindowStart;
        public System.DateTime FailedPasswordAnswerAttemptWindowStart
        {
            get { return _FailedPasswordAnswerAttemptWindowStart; }
            set { _FailedPasswordAnswerAttemptWindowStart = value; }
        }
        private string _Comment;
        public string Comment
        {
            get { return _Comment; }
            set { _Comment = value; }
        }
        /// <summary>
        /// Virtual, so a derived type can override how the related object is read or set; in this
        /// class the reference starts as null until assigned.
        /// </summary>
        private aspnet_Applications _aspnet_Applications;
        public virtual aspnet_Applications aspnet_Applications
        {
            get { return _aspnet_Applications; }
            set { _aspnet_Applications = value; }
        }
        
        /// <summary>
        /// Holds the related user object, whose UserId is not compared with the UserId property
        /// above.
        /// </summary>
        private aspnet_Users _aspnet_Users;
        public virtual aspnet_Users aspnet_Users
        {
            get { return _aspnet_Users; }
            set { _aspnet_Users = value; }
        }
    }
}
