/*
 * Describes an organization with a long id, a name, two optional contact ids, a group id, notes, a
 * domains string and an optional flag. Each value is kept in a private field behind a plain
 * accessor.
 */
namespace QlmDbContext.Models
{
    public class CustomerOrganization
    {

        long organizationId;
        public long OrganizationId
        {
            get { return organizationId; }
            set { organizationId = value; }
        }


        string organizationName;
        public string OrganizationName
        {
            get { return organizationName; }
            set { organizationName = value; }
        }


        /// <summary>
        /// Nullable, so an organization can exist with no primary or secondary contact; the int
        /// type matches Customer.Id, and nothing here checks that the two contacts differ.
        /// </summary>
        int? primaryContactId;
        public int? PrimaryContactId
        {
            get { return primaryContactId; }
            set { primaryContactId = value; }
        }


        int? secondaryContactId;
        public int? SecondaryContactId
        {
            get { return secondaryContactId; }
            set { secondaryContactId = value; }
        }


        string userGroupId;
        public string UserGroupId
        {
            get { return userGroupId; }
            set { userGroupId = value; }
        }


        string notes;
        public string Notes
        {
            get { return notes; }
            set { notes = value; }
        }


        string domains;
        public string Domains
        {
            get { return domains; }
            set { domains = value; }
        }


        /// <summary>
        /// Null, true and false are all distinct, so code reading this flag must choose how null is
        /// treated.
        /// </summary>
        bool? allowOrganizationUsersToAcquireLicenses;
        public bool? AllowOrganizationUsersToAcquireLicenses
        {
            get { return allowOrganizationUsersToAcquireLicenses; }
            set { allowOrganizationUsersToAcquireLicenses = value; }
        }


    }

}
