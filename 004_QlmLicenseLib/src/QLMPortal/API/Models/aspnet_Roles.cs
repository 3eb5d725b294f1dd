/*
 * Describes one role in one application and the users who hold it. The constructor fills
 * aspnet_Users with an empty HashSet so a new role can take members at once. The virtual
 * navigation members let a derived type override how they are read or set.
 */
namespace QLMPortal.API.Models
{
    using System;
    using System.Collections.Generic;
    
    public class aspnet_Roles
    {
        /// <summary>
        /// Without this, adding to aspnet_Users on a fresh instance would throw
        /// NullReferenceException. aspnet_Users does not override Equals, so the set compares by
        /// reference: the same instance added twice is stored once.
        /// </summary>
        public aspnet_Roles()
        {
            this.aspnet_Users = new HashSet<aspnet_Users>();
        }

        private System.Guid _ApplicationId;
        public System.Guid ApplicationId
        {
            get { return _ApplicationId; }
            set { _ApplicationId = value; }
        }
        private System.Guid _RoleId;
        public System.Guid RoleId
        {
            get { return _RoleId; }
            set { _RoleId = value; }
        }
        private string _RoleName;
        public string RoleName
        {
            get { return _RoleName; }
            set { _RoleName = value; }
        }
        /// <summary>
        /// Not derived from RoleName, so both must be set.
        /// </summary>
        private string _LoweredRoleName;
        public string LoweredRoleName
        {
            get { return _LoweredRoleName; }
            set { _LoweredRoleName = value; }
        }
        private string _Description;
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
        private aspnet_Applications _aspnet_Applications;
        public virtual aspnet_Applications aspnet_Applications
        {
            get { return _aspnet_Applications; }
            set { _aspnet_Applications = value; }
        }
        private ICollection<aspnet_Users> _aspnet_Users;
        public virtual ICollection<aspnet_Users> aspnet_Users
        {
            get { return _aspnet_Users; }
            set { _aspnet_Users = value; }
        }
    }
}
