/*
 * Describes an organization for API clients, with its ID, name, optional primary and secondary
 * contacts, edit permission and contact list.
 */
using QlmLicenseLib;
using System.Collections.Generic;

namespace QLMPortal.API.ViewModels
{
    public class OrganizationModel
    {
        public int OrganizationID { get; set; }
        public string OrganizationName { get; set; }
        /// <summary>
        /// Nullable, so the contact can be left unset.
        /// </summary>
        public int? PrimaryContactID { get; set; }
        public int? SecondaryContactID { get; set; }
        public bool HasEditPermission { get; set; }
        public List<Customer> Contacts { get; set; }
    }

    public class Customer
    {
        public string CustomerID { get; set; }
        public string FullName { get; set; }
    }
}
