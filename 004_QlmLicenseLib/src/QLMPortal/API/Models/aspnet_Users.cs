/*
 * Represents one user within one application, with name and activity data and references to the
 * related application, membership, profile and roles. The constructor starts aspnet_Roles as an
 * empty HashSet, and aspnet_Roles starts its aspnet_Users set the same way, so either side of the
 * many-to-many link can be filled on a new object. Adding to one side does not update the other.
 */
namespace QLMPortal.API.Models
{
    using System;
    using System.Collections.Generic;
    
    public class aspnet_Users
    {
        /// <summary>
        /// The set keeps one entry per equal role, and aspnet_Roles does not override Equals. So
        /// the same instance added twice is stored once, while two distinct instances with one
        /// RoleId are both kept.
        /// </summary>
        public aspnet_Users()
        {
            this.aspnet_Roles = new HashSet<aspnet_Roles>();
        }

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
        private string _UserName;
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }
        /// <summary>
        /// Not computed from UserName, so both must be assigned.
        /// </summary>
        private string _LoweredUserName;
        public string LoweredUserName
        {
            get { return _LoweredUserName; }
            set { _LoweredUserName = value; }
        }
        private string _MobileAlias;
        public string MobileAlias
        {
            get { return _MobileAlias; }
            set { _MobileAlias = value; }
        }
        private bool _IsAnonymous;
        public bool IsAnonymous
        {
            get { return _IsAnonymous; }
            set { _IsAnonymous = value; }
        }
        private System.DateTime _LastActivityDate;
        public System.DateTime LastActivityDate
        {
            get { return _LastActivityDate; }
            set { _LastActivityDate = value; }
        }
        private aspnet_Applications _aspnet_Applications;
        public virtual aspnet_Applications aspnet_Applications
        {
            get { return _aspnet_Applications; }
            set { _aspnet_Applications = value; }
        }
        private aspnet_Membership _aspnet_Membership;
        public virtual aspnet_Membership aspnet_Membership
        {
            get { return _aspnet_Membership; }
            set { _aspnet_Membership = value; }
        }
        private aspnet_Profile _aspnet_Profile;
        public virtual aspnet_Profile aspnet_Profile
        {
            get { return _aspnet_Profile; }
            set { _aspnet_Profile = value; }
        }
        /// <summary>
        /// The setter accepts any ICollection, including null, which replaces the empty set made by
        /// the constructor.
        /// </summary>
        private ICollection<aspnet_Roles> _aspnet_Roles;
        public virtual ICollection<aspnet_Roles> aspnet_Roles
        {
            get { return _aspnet_Roles; }
            set { _aspnet_Roles = value; }
        }
    }
}
