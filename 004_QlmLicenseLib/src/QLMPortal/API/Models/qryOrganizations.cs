/*
 * Holds one organization record, with its contacts, domains and notes, as settable properties with
 * no logic.
 */
namespace QLMPortal.API.Models
{
    public class qryOrganizations
    {
        /// <summary>
        /// This is a non-nullable long, so an unset OrganizationID reads 0.
        /// </summary>
        public long OrganizationID { get; set; }
        public string OrganizationName { get; set; }
        public int? PrimaryContactID { get; set; }
        public int? SecondaryContactID { get; set; }
        public string PrimaryContact { get; set; }
        public string SecondaryContact { get; set; }
        public string UserGroupID { get; set; }
        public string Domains { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// Here null is a separate state from false.
        /// </summary>
        public bool? AllowOrganizationUsersToAcquireLicenses { get; set; }
    }
}
