/*
 * Holds one user record that carries the UserName but no Guid, along with email, password
 * question, comment, approval and lockout flags, and five dates. Compared with
 * aspnet_Membership_GetUserByName_Result, it swaps UserId for UserName and the nullable Column1
 * for a non-nullable LastActivityDate. Every member is a plain property with no checks.
 */
namespace QLMPortal.API.Models
{
    using System;
    
    public class aspnet_Membership_GetUserByUserId_Result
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
        /// <summary>
        /// A plain flag; false is also its value on a new instance.
        /// </summary>
        private bool _IsApproved;
        public bool IsApproved
        {
            get { return _IsApproved; }
            set { _IsApproved = value; }
        }
        /// <summary>
        /// All five dates are non-nullable, so an unset one reads DateTime.MinValue and cannot be
        /// told apart from a stored minimum date.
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
        private System.DateTime _LastActivityDate;
        public System.DateTime LastActivityDate
        {
            get { return _LastActivityDate; }
            set { _LastActivityDate = value; }
        }
        private System.DateTime _LastPasswordChangedDate;
        public System.DateTime LastPasswordChangedDate
        {
            get { return _LastPasswordChangedDate; }
            set { _LastPasswordChangedDate = value; }
        }
        /// <summary>
        /// Null until assigned; no lookup or normalisation happens here.
        /// </summary>
        private string _UserName;
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }
        /// <summary>
        /// IsLockedOut and LastLockoutDate are set separately, and neither updates the other.
        /// </summary>
        private bool _IsLockedOut;
        public bool IsLockedOut
        {
            get { return _IsLockedOut; }
            set { _IsLockedOut = value; }
        }
        private System.DateTime _LastLockoutDate;
        public System.DateTime LastLockoutDate
        {
            get { return _LastLockoutDate; }
            set { _LastLockoutDate = value; }
        }
    }
}
