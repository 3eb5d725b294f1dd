/*
 * Holds one user row as seven plain fields: application and user GUIDs, the name and a lowered
 * copy of it, a mobile alias, an anonymous flag and a last-activity time. Every property only
 * reads or writes its backing field, with no validation, trimming or defaults beyond the CLR ones.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;

namespace QlmDbContext.Models
{
    public class VwAspnetUser
    {
        private Guid applicationId;
        
        private Guid userId;
        
        private String userName;
        
        /// <summary>
        /// Set independently of userName; nothing here lowers the name, so whoever fills the object
        /// must keep the two consistent.
        /// </summary>
        private String loweredUserName;
        
        private String mobileAlias;
        
        private Boolean isAnonymous;
        
        /// <summary>
        /// Not nullable, so an unset value reads as DateTime.MinValue rather than null.
        /// </summary>
        private DateTime lastActivityDate;
        
        public Guid ApplicationId
        {
            get
            {
                return applicationId;
            }
            set
            {
                applicationId = value;
            }
        }
        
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
        
        public String UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
            }
        }
        
        public String LoweredUserName
        {
            get
            {
                return loweredUserName;
            }
            set
            {
                loweredUserName = value;
            }
        }
        
        public String MobileAlias
        {
            get
            {
                return mobileAlias;
            }
            set
            {
                mobileAlias = value;
            }
        }
        
        public Boolean IsAnonymous
        {
            get
            {
                return isAnonymous;
            }
            set
            {
                isAnonymous = value;
            }
        }
        
        public DateTime LastActivityDate
        {
            get
            {
                return lastActivityDate;
            }
            set
            {
                lastActivityDate = value;
            }
        }
        
        /// <summary>
        /// Leaves the fields at Guid.Empty, null, false and DateTime.MinValue until the properties
        /// are assigned.
        /// </summary>
        public VwAspnetUser()
        {
        }
    }
}
