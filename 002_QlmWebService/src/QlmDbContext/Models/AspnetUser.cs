/*
 * Holds one user record as plain get/set properties over private fields, with no validation or
 * derived values in any accessor. Scalar members carry identity, names and activity data. The
 * virtual members link the user to an application, a membership, a profile and a set of roles. The
 * class does not fill in these links itself, so they stay null, or empty for roles, until
 * something assigns them.
 */
using System;
using System.Collections.Generic;

namespace QlmDbContext.Models
{

    public class AspnetUser
    {

        Guid applicationId;
        public Guid ApplicationId
        {
            get { return applicationId; }
            set { applicationId = value; }
        }


        Guid userId;
        public Guid UserId
        {
            get { return userId; }
            set { userId = value; }
        }


        string userName;
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }


        /// <summary>
        /// Stored on its own: setting UserName leaves this value unchanged, so both must be
        /// assigned for them to agree.
        /// </summary>
        string loweredUserName;
        public string LoweredUserName
        {
            get { return loweredUserName; }
            set { loweredUserName = value; }
        }


        string mobileAlias;
        public string MobileAlias
        {
            get { return mobileAlias; }
            set { mobileAlias = value; }
        }


        bool isAnonymous;
        public bool IsAnonymous
        {
            get { return isAnonymous; }
            set { isAnonymous = value; }
        }


        /// <summary>
        /// A non-nullable DateTime, so an unset value reads as DateTime.MinValue rather than null.
        /// </summary>
        DateTime lastActivityDate;
        public DateTime LastActivityDate
        {
            get { return lastActivityDate; }
            set { lastActivityDate = value; }
        }



        /// <summary>
        /// The collection expression gives each new instance its own empty collection, so roles can
        /// be added at once without a null check; the setter can still replace it.
        /// </summary>
        public virtual ICollection<AspnetRole> Roles { get; set; } = [];



        AspnetApplication application;
        public virtual AspnetApplication Application
        {
            get { return application; }
            set { application = value; }
        }


        AspnetMembership aspnetMembership;
        public virtual AspnetMembership AspnetMembership
        {
            get { return aspnetMembership; }
            set { aspnetMembership = value; }
        }


        AspnetProfile aspnetProfile;
        public virtual AspnetProfile AspnetProfile
        {
            get { return aspnetProfile; }
            set { aspnetProfile = value; }
        }


    }

}
