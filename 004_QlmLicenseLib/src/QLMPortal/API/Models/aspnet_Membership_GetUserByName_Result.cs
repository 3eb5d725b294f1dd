/*
 * Holds one user lookup result: email, password question, comment, approval and lockout flags,
 * several dates, the user's Guid and one unnamed nullable date called Column1. All members are
 * plain properties over private fields, and nothing links or checks them.
 */
namespace QLMPortal.API.Models
{
    using System;
    
    public class aspnet_Membership_GetUserByName_Result
    {
        private string _Email;
        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }
        private string _PasswordQuestion;
        public string PasswordQuestion
        {
            get { return _PasswordQuestion; }
            set { _PasswordQuestion = value; }
        }
        private string _Comment;
        public string Comment
        {
            get { return _Comment; }
            set { _Comment = value; }
        }
        private bool _IsApproved;
        public bool IsApproved
        {
            get { return _IsApproved; }
            set { _IsApproved = value; }
        }
        /// <summary>
        /// These dates are non-nullable and read DateTime.MinValue when unset, unlike Column1
        /// below, which can be null.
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
        /// <summary>
        /// This is the only nullable member and the only one named by position; the class gives it
        /// no meaning, so its content depends on how the instance was filled.
        /// </summary>
        private Nullable<System.DateTime> _Column1;
        public Nullable<System.DateTime> Column1
        {
            get { return _Column1; }
            set { _Column1 = value; }
        }
        private System.DateTime _LastPasswordChangedDate;
        public System.DateTime LastPasswordChangedDate
        {
            get { return _LastPasswordChangedDate; }
            set { _LastPasswordChangedDate = value; }
        }
        /// <summary>
        /// Reads Guid.Empty when never assigned.
        /// </summary>
        private System.Guid _UserId;
        public System.Guid UserId
        {
            get { return _UserId; }
            set { _UserId = value; }
        }
        private bool _IsLockedOut;
        public bool IsLockedOut
        {
            get { return _IsLockedOut; }
            set { _IsLockedOut = value; }
        }
        /// <summary>
        /// Set independently of IsLockedOut; a false flag does not clear this date.
        /// </summary>
        private System.DateTime _LastLockoutDate;
        public System.DateTime LastLockoutDate
        {
            get { return _LastLockoutDate; }
            set { _LastLockoutDate = value; }
        }
    }
}
