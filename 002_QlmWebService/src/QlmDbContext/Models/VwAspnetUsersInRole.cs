/*
 * Pairs one user id with one role id, each stored and returned through a plain property without
 * checks.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;

namespace QlmDbContext.Models
{
    public class VwAspnetUsersInRole
    {
        private Guid userId;
        
        private Guid roleId;
        
        public Guid UserId
        {
            get
            {
                return userId;
            }
            set
            {
                userId = value;
            }
        }
        
        public Guid RoleId
        {
            get
            {
                return roleId;
            }
            set
            {
                roleId = value;
            }
        }
        
        /// <summary>
        /// Both ids start as Guid.Empty; nothing here rejects an empty or duplicate pair.
        /// </summary>
        public VwAspnetUsersInRole()
        {
        }
    }
}
