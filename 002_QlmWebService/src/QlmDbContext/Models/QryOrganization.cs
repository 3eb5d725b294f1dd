namespace QlmDbContext.Models
{
    /// <summary>
    /// Organization view. OrganizationId is a long here, so it matches CustomerOrganizationId but
    /// not the int? OrganizationId on license rows.
    /// </summary>
    public class QryOrganization
    {
        /// <summary>
        /// Gets or sets the value of OrganizationId
        /// </summary>
        public long OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the value of OrganizationName
        /// </summary>
        public string OrganizationName { get; set; }

        /// <summary>
        /// Gets or sets the value of PrimaryContactId
        /// </summary>
        public int? PrimaryContactId { get; set; }

        /// <summary>
        /// Gets or sets the value of SecondaryContactId
        /// </summary>
        public int? SecondaryContactId { get; set; }

        /// <summary>
        /// String contact value shown alongside the nullable PrimaryContactId.
        /// </summary>
        public string PrimaryContact { get; set; }

        public string SecondaryContact { get; set; }

        public string UserGroupId { get; set; }

        /// <summary>
        /// Domains are held in a single string, not a collection.
        /// </summary>
        public string Domains { get; set; }

        /// <summary>
        /// Gets or sets the value of Notes
        /// </summary>
        public string Notes { get; set; }

        /// <summary>
        /// Gets or sets the value of AllowOrganizationUsersToAcquireLicenses
        /// </summary>
        public bool? AllowOrganizationUsersToAcquireLicenses { get; set; }
    }
}
