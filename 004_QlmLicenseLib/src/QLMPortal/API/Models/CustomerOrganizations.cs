/*
 * Plain data record for a customer organization, keyed by a long ID, with nullable int references
 * to contacts.
 */
#nullable disable

namespace QLMPortal.API.Models
{
    public class CustomerOrganizations
    {
        public long OrganizationID { get; set; }
        public string OrganizationName { get; set; }
        public int? PrimaryContactID { get; set; }
        public int? SecondaryContactID { get; set; }
        public string UserGroupID { get; set; }
        public string Notes { get; set; }
        public string Domains { get; set; }
        /// <summary>
        /// Nullable bool, so null is a third state besides true and false.
        /// </summary>
        public bool? AllowOrganizationUsersToAcquireLicenses { get; set; }
    }
}
